/*
 * Acts as a combo-box-like chart element. It draws an image background and a caption, and on click
 * it opens a FinancialComCheckDrop popup under itself. The popup's table raises CellCheck on each
 * mouse down. This class answers by reading the checked rows and calling SetCation. SetCation
 * joins the checked names into the caption and writes the same set back into the table, so a
 * caption set from outside also updates the checkboxes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.ParameterForm;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
namespace CalveTor.UI.Module.Analysis.FinancialCompare {
    public class ComBoxTreeCheckedBoxNew : ChartBase {
        #region 变量
        string caption;
        /// <summary>
        /// Created once in the constructor and kept for the life of this element; its table is
        /// exposed through TableComCheck.
        /// </summary>
        private FinancialComCheckDrop drop;
        #endregion
        #region 拖出默认属性
        private bool isMouseHover = false;
        private bool isMouseClick = false;
        #endregion

        public ComBoxTreeCheckedBoxNew(Control pcon) {
            this.ParentControl = pcon;
            drop = new FinancialComCheckDrop();
            this.BackImage = ImageIconManager.Big_Combox_Image;
            this.MouseHoverImage = ImageIconManager.Big_Combox_Image;
            this.MouseClickImage = ImageIconManager.Big_Combox_Click_Image;
            drop.TableComCheck.CellCheck += TableComCheck_CellCheck;
        }
        /// <summary>
        /// Runs on each mouse down inside the popup table; NameIdDict is rebuilt from the current
        /// check state, keyed by row tag with the row text as value.
        /// </summary>
        private void TableComCheck_CellCheck() {
            var dict = drop.TableComCheck.NameIdDict;
            SetCation(dict);
        }
        public string ID { get; set; }
        public string Caption {
            get { return this.caption; }
            set {
                this.caption = value;
                InvalidateRegion(this);
            }
        }
        public Image BackImage { get; set; }
        public Image MouseHoverImage { get; set; }
        public Image MouseClickImage { get; set; }
        public TableComCheckChart TableComCheck {
            get {
                return drop.TableComCheck;
            }
        }
        /// <summary>
        /// Builds the caption from the dictionary values in their enumeration order, separated by
        /// commas, so values "A" and "B" give "A,B". Null or empty input only clears the caption
        /// and leaves the table's checkboxes as they are. Otherwise the keys are applied to the
        /// table as the checked tags. Any exception is swallowed.
        /// </summary>
        public void SetCation(Dictionary<string, string> idNameDict) {
            try {
                if (idNameDict == null || idNameDict.Count == 0) {
                    if (!string.IsNullOrEmpty(caption))
                        Caption = "";
                    return;
                }
                string cap = "";
                foreach (string key in idNameDict.Keys) {
                    if (!string.IsNullOrEmpty(cap))
                        cap += ",";
                    cap += idNameDict[key];
                }
                // Assigning Caption repaints, so the assignment is skipped when the text is
                // unchanged.
                if (cap != caption) Caption = cap;
                drop.TableComCheck.SetIdNameDict(idNameDict);
            } catch {
            }
        }
        #region 事件重载
        public override void DrawBackground(Graphics graphics) {
            base.DrawBackground(graphics);
            // The click image wins over the hover image, which wins over the normal image; a
            // missing image just skips drawing.
            if (this.isMouseClick) {
                if (MouseClickImage != null)
                    graphics.DrawImage(this.MouseClickImage, this.ClientRectangle);
            } else if (this.isMouseHover) {
                if (MouseHoverImage != null)
                    graphics.DrawImage(this.MouseHoverImage, this.ClientRectangle);
            } else {
                if (BackImage != null)
                    graphics.DrawImage(this.BackImage, this.ClientRectangle);
            }
            // The caption box starts 2 pixels right of and below the element's top-left corner and
            // keeps the full width and height.
            Rectangle rect = new Rectangle(this.Left + 2, this.Top + 2, this.Width, this.Height);
            graphics.DrawString(caption, FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_56_56_56, rect, StringFormatManager.StringFormat_VCenter_HLeft);
        }
        public override void OnMouseDown(object sender, MouseEventArgs e) {
            base.OnMouseDown(sender, e);
            // Subscribers to this element's MouseDown event are called after the base handling.
            if (MouseDown != null)
                this.MouseDown(sender, e);
        }
        public override void OnMouseClick(object sender, MouseEventArgs e) {
            base.OnMouseClick(sender, e);
            if (ParentControl != null)
                SetControlPos(ParentControl);
            Point point = ParentControl.PointToScreen(new Point(this.Left, this.Bottom));
            DPIHelper.RECT rectw1 = DPIHelper.Instance.GetCurMainRect(this.ParentControl);
            // The popup opens at this element's bottom-left corner in parent coordinates, with
            // SetControlPos applied to the parent both before and after.
            drop.Show(this.ParentControl, new Point(this.Left, this.Bottom));
            if (ParentControl != null)
                SetControlPos(ParentControl);
        }

        /// <summary>
        /// Changes only the window's z-order. The -2 insert-after handle is the Win32
        /// HWND_NOTOPMOST value, and the flags keep position and size and avoid activating the
        /// window.
        /// </summary>
        public void SetControlPos(Control c) {
            IntPtr hWinPosInfo = PopupControlHostNew.BeginDeferWindowPos(0);
            hWinPosInfo = PopupControlHostNew.DeferWindowPos(hWinPosInfo, c.Handle, new IntPtr(-2), 0, 0, 0, 0, (PopupControlHostNew.SetWindowPosFlags.SWP_NOMOVE | PopupControlHostNew.SetWindowPosFlags.SWP_NOSIZE | PopupControlHostNew.SetWindowPosFlags.SWP_NOACTIVATE));
            PopupControlHostNew.EndDeferWindowPos(hWinPosInfo);
        }
        protected override void OnSizeChanged(EventArgs e) {
            try {
                base.OnSizeChanged(e);
                // Width is DPI-scaled from 150 and height stays 201. The drop applies the size
                // through Invoke, and any failure here is ignored.
                this.drop.Size = new Size(DPIHelper.Instance.GetDPIValue(150), 201);
                InvalidateRegion(this);
            } catch {
            }
        }
        /// <summary>
        /// OnMouseDown
        /// </summary>
        public event MouseEventHandler MouseDown;
        public override void Dispose() {
            base.Dispose();
            this.MouseDown = null;
        }
        #endregion
    }
}
