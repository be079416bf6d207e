/*
 * Builds rows of WinForms input controls on a caller's container, each row led by a radio button,
 * and binds them to a ParamterObject. AddTxtTradeDate, AddFrontReport and AddSingleFrontReport
 * encode what the user types as a prefixed string in DefaultValue ("NP<n>", "PY<n>|<id>", or
 * "PB<n>"/"PR<n>"). AddCombox stores the chosen ReferenceParamInfo object instead. Each builder
 * restores its widgets from the current value and wires handlers that post a synchronous
 * "ReferenceParamInfo" event through EventBus with true or false as the user edits. SetKeyPress
 * and CreateCombox are shared by the builders for digit-filtered text boxes and image-skinned
 * drop-downs.
 */
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Global;
using CalveTor.ParameterForm;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Parameter;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl
{
    internal static class ParamControlExp
    {
        public const int Height = 26;

        /// <summary>
        /// Lays out radio "前", a digit-filtered text box (default "5") and a label showing labtext,
        /// and stores the count as "NP" plus the text. DefaultValue must be non-null, since
        /// ToString is called on it.
        /// </summary>
        public static TupleNew<RadioButton, UCTextBoxChar> AddTxtTradeDate(Control c, ParamterObject paramterObject, Point loca1, String labtext)
        {
            //前
            RadioButton rbTradeDate = new RadioButton();
            Label lblTradeLabe = new Label();

            // The radio has to be in c before the text box is added, because the box is added
            // through rbTradeDate.Parent, which is c only after this call.
            c.Controls.Add(lblTradeLabe);
            c.Controls.Add(rbTradeDate);


            rbTradeDate.AutoSize = true;
            rbTradeDate.Location = loca1;
            rbTradeDate.Name = "rbTradeDate";
            rbTradeDate.Size = new System.Drawing.Size(35, 16);
            rbTradeDate.TabIndex = 39;
            rbTradeDate.Tag = "";
            rbTradeDate.Text = "前";
            rbTradeDate.AutoSize = true;
            rbTradeDate.UseVisualStyleBackColor = false;
            rbTradeDate.Font = new System.Drawing.Font("微软雅黑", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            lblTradeLabe.AutoSize = true;
            lblTradeLabe.Location = new System.Drawing.Point(loca1.X + DPIHelper.Instance.GetDPIValue(158), loca1.Y + DPIHelper.Instance.GetDPIValue(2));
            lblTradeLabe.Name = "lblTradeLabe";
            lblTradeLabe.Size = new System.Drawing.Size(53, 12);
            lblTradeLabe.Font = new System.Drawing.Font("微软雅黑", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            lblTradeLabe.TabIndex = 40;
            lblTradeLabe.Text = labtext;

            var txt = new UCTextBoxChar();
            txt.Name = "cbList";
            txt.Text = "5";
            txt.BackColor = System.Drawing.Color.White;
            txt.Location = new System.Drawing.Point(rbTradeDate.Right, rbTradeDate.Top + DPIHelper.Instance.GetDPIValue(2));
            txt.Margin = new System.Windows.Forms.Padding(0);
            txt.Name = "txtIndicatorDes";
            // The box fills the gap up to the label, placed a DPI-scaled 158 px right of loca1:
            // with loca1.X 10 at 100% scaling and a radio right edge of 45, the width is 168 - 45
            // - 2 = 121 px.
            txt.Size = new System.Drawing.Size(lblTradeLabe.Left -rbTradeDate.Right-2,DPIHelper.Instance.GetDPIValue(20));
            rbTradeDate.Parent.Controls.Add(txt);
            SetKeyPress(txt);


            // Restoring runs before the handlers are attached, so "NP20" puts "20" in the box and
            // checks the radio without rewriting DefaultValue or posting an event.
            if (paramterObject.DefaultValue.ToString().StartsWith("NP"))
            {
                txt.TextBox.Text = paramterObject.DefaultValue.ToString().Substring(2);
                rbTradeDate.Checked = true;
            }

            txt.TextBox.TextChanged += delegate (Object sender, EventArgs args)
            {
                // An emptied box keeps the previous "NP" value rather than writing a bare prefix.
                if (txt.TextBox.Text.Length == 0)
                    return;
                rbTradeDate.Checked = true;
                paramterObject.DefaultValue = "NP" + txt.TextBox.Text;
                // Only these two label texts post the event; with any other labtext DefaultValue
                // changes but nothing is posted.
                if ((lblTradeLabe.Text == @"个交易日") || (lblTradeLabe.Text == "日"))
                    EventBus.GetInstance().OnPostEvent("ReferenceParamInfo", EventOn.Sync, true);
            };


            rbTradeDate.CheckedChanged += delegate (Object sender, EventArgs args)
            {
                // Unchecking, or checking with an empty box, posts false and leaves DefaultValue
                // as it was.
                if (rbTradeDate.Checked && txt.TextBox.Text.Length > 0)
                {
                    paramterObject.DefaultValue = "NP" + txt.TextBox.Text;
                    if ((lblTradeLabe.Text == @"个交易日")||(lblTradeLabe.Text=="日"))
                        EventBus.GetInstance().OnPostEvent("ReferenceParamInfo", EventOn.Sync, true);
                }
                else
                {
                    EventBus.GetInstance().OnPostEvent("ReferenceParamInfo", EventOn.Sync, false);
                }
            };
            return new TupleNew<RadioButton, UCTextBoxChar>(rbTradeDate, txt);
        }

        /// <summary>
        /// Lays out radio "引用指标" and a DPI-scaled 150 px drop-down listing the text of each
        /// ReferenceParamInfo, with the object itself kept in the item's Tag. A null
        /// referenceParamInfos yields an empty list. Choosing an entry checks the radio, stores
        /// that object and posts true.
        /// </summary>
        public static TupleNew<RadioButton, ComboxControlEx> AddCombox(Control c, Point loca, ParamterObject paramterObject, List<ReferenceParamInfo> referenceParamInfos)
        {
            //引用指标
            RadioButton rbRef = new RadioButton();
            c.Controls.Add(rbRef);
            rbRef.AutoSize = true;
            rbRef.Location = loca;
            rbRef.Name = "rbRef";
            rbRef.Size = new Size(71, 16);
            rbRef.TabIndex = 41;
            rbRef.Tag = "GetLastTradingDate";
            rbRef.Text = "引用指标";
            rbRef.UseVisualStyleBackColor = true;
            rbRef.Font = new System.Drawing.Font("微软雅黑", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));


            var b = CreateCombox(new Point(rbRef.Right, rbRef.Top),DPIHelper.Instance.GetDPIValue(150));
            c.Controls.Add(b);
            //下拉框
            List<Item> list = new List<Item>();
            Item item;
            if (referenceParamInfos != null)
            {
                foreach (var info in referenceParamInfos)
                {
                    item = new Item();
                    item.Item_Type = Item.ItemType.Text;
                    item.ItemText = info.Text;
                    item.Tag = info;
                    list.Add(item);
                }
            }

            b.ItemList = list;

            b.SelectedItemChanged += delegate (Item selectedItem)
            {
                rbRef.Checked = true;
                paramterObject.ReferenceParamInfo = (selectedItem.Tag as ReferenceParamInfo);
                EventBus.GetInstance().OnPostEvent("ReferenceParamInfo", EventOn.Sync, true);
            };

            // Posts false on every change, including when the radio becomes checked; unchecking
            // also clears the stored reference.
            rbRef.CheckedChanged += delegate (Object sender, EventArgs args)
            {
                if (!rbRef.Checked)
                    paramterObject.ReferenceParamInfo = null;
                EventBus.GetInstance().OnPostEvent("ReferenceParamInfo", EventOn.Sync, false);
            };

            // Runs only when a reference is already stored. It matches entries by comparing their
            // text with DefaultValue.ToString(), not with the stored object. If no text matches,
            // nothing is selected.
            if (paramterObject.ReferenceParamInfo != null)
            {
                foreach (var item1 in b.ItemList)
                {
                    if (item1.ItemText == paramterObject.DefaultValue.ToString())
                    {
                        b.SelectedItem = item1;
                        break;
                    }
                }

                // With at least one entry the radio is checked even when nothing matched; the
                // CheckedChanged handler is already attached, so this change posts false.
                if (b.ItemList.Count > 0)
                {
                    if (!rbRef.Checked)
                        rbRef.Checked = true;
                }
            }

            return new TupleNew<RadioButton, ComboxControlEx>(rbRef, b);
        }

        /// <summary>
        /// Lays out an unlabeled radio, a digit-filtered year-count box (default "2"), a "年前" label
        /// and a 75 px drop-down of four report periods with Ids 1 to 4. It stores the pair as
        /// "PY&lt;count&gt;|&lt;id&gt;".
        /// </summary>
        public static TupleNew<RadioButton, UCTextBoxChar, ComboxControlEx> AddFrontReport(Control c, Point loac, ParamterObject paramterObject)
        {
           
            //前
            RadioButton rbTradeDate = new RadioButton();
            Label lblTradeLabe = new Label();

            c.Controls.Add(lblTradeLabe);
            c.Controls.Add(rbTradeDate);
            rbTradeDate.AutoSize = true;
            rbTradeDate.Location = loac;
            rbTradeDate.Name = "rbTradeDate";
            rbTradeDate.TabIndex = 39;
            rbTradeDate.UseVisualStyleBackColor = true;
            rbTradeDate.Font = new System.Drawing.Font("微软雅黑", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));


            var txt = new UCTextBoxChar();
            txt.Text = "2";
            txt.Name = "cbList";
            txt.BackColor = System.Drawing.Color.White;
            txt.Location = new System.Drawing.Point(rbTradeDate.Right + 3, rbTradeDate.Top - 2);
            txt.Margin = new System.Windows.Forms.Padding(0);
            txt.Name = "txtIndicatorDes";
            txt.Size = new System.Drawing.Size(70,DPIHelper.Instance.GetDPIValue(20));
            rbTradeDate.Parent.Controls.Add(txt);
            SetKeyPress(txt);

            //lblTradeLabe
            lblTradeLabe.AutoSize = true;
            lblTradeLabe.Location = new System.Drawing.Point(txt.Right + 4, txt.Top);
            lblTradeLabe.Name = "lblTradeLabe";
            lblTradeLabe.Size = new System.Drawing.Size(53, 12);
            lblTradeLabe.TabIndex = 40;
            lblTradeLabe.Text = @"年前";
            lblTradeLabe.Font = new System.Drawing.Font("微软雅黑", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));

            ComboxControlEx combox = CreateCombox(new Point(lblTradeLabe.Right + 12, txt.Top-DPIHelper.Instance.GetDPIValue(1)),DPIHelper.Instance.GetDPIValue(75));
            c.Controls.Add(combox);

            // Restore maps a stored Id n back to index n - 1, so the list must keep this order.
            List<Item> list = new List<Item>();
            Item item = new Item();
            item.Item_Type = Item.ItemType.Text;
            item.ItemText = "一季";
            item.Id = 1;
           
            list.Add(item);
            item = new Item();
            item.Item_Type = Item.ItemType.Text;
            item.ItemText = "中报";
            item.Id = 2;
            list.Add(item);
            item = new Item();
            item.Item_Type = Item.ItemType.Text;
            item.ItemText = "三季";
            item.Id = 3;
            list.Add(item);
            item = new Item();
            item.Item_Type = Item.ItemType.Text;
            item.ItemText = "年报";
            item.Id = 4;
            list.Add(item);

            combox.ItemList = list;
            combox.FontBrush = BrushManager.Brush_0_0_0;
            // The Id 4 entry is selected before any handler is attached, so this default writes
            // nothing, and SelectedItem already has a value when the handlers read its Id.
            combox.SelectedItem = list[3];


            // "PY3|2" puts "3" in the box and selects ItemList[1], the Id 2 entry. A value without
            // '|' throws IndexOutOfRangeException, a non-numeric id throws FormatException, and an
            // id outside 1 to 4 indexes past the list. Unlike AddTxtTradeDate, restoring here
            // posts true.
            if (paramterObject.DefaultValue.ToString().StartsWith("PY"))
            {
                string[] strs = paramterObject.DefaultValue.ToString().Substring(2).Split(new char[] { '|' });
                txt.TextBox.Text = strs[0];
                combox.SelectedItem = combox.ItemList[Convert.ToInt32(strs[1]) - 1];
                rbTradeDate.Checked = true;
                EventBus.GetInstance().OnPostEvent("ReferenceParamInfo", EventOn.Sync, true);
            }


            // With an empty count box a selection changes nothing; otherwise both parts are
            // re-encoded.
            combox.SelectedItemChanged += delegate (Item sItem)
            {
                if (txt.TextBox.Text.Length > 0)
                {
                    rbTradeDate.Checked = true;
                    paramterObject.DefaultValue = string.Format("PY{0}|{1}", txt.TextBox.Text, sItem.Id);
                    EventBus.GetInstance().OnPostEvent("ReferenceParamInfo", EventOn.Sync, true);
                }
            };

            txt.TextBox.TextChanged += delegate (Object sender, EventArgs args)
            {
                if (txt.TextBox.Text.Length == 0)
                    return;
                rbTradeDate.Checked = true;
                paramterObject.DefaultValue = string.Format("PY{0}|{1}", txt.TextBox.Text, combox.SelectedItem.Id);
                EventBus.GetInstance().OnPostEvent("ReferenceParamInfo", EventOn.Sync, true);
            };


            rbTradeDate.CheckedChanged += delegate (Object sender, EventArgs args)
            {
                if (rbTradeDate.Checked && txt.TextBox.Text.Length > 0)
                {
                    paramterObject.DefaultValue = string.Format("PY{0}|{1}", txt.TextBox.Text, combox.SelectedItem.Id);
                    EventBus.GetInstance().OnPostEvent("ReferenceParamInfo", EventOn.Sync, true);
                }
                else
                {
                    EventBus.GetInstance().OnPostEvent("ReferenceParamInfo", EventOn.Sync, false);
                }
            };

            return new TupleNew<RadioButton, UCTextBoxChar, ComboxControlEx>(rbTradeDate, txt, combox);
        }

        /// <summary>
        /// Lays out radio "前", a digit-filtered box (default "1") and a "个报告期" label 172 px right
        /// of loca1, not DPI-scaled. It stores the count with prefix "PB" when Type is "501" or
        /// "611" and "PR" otherwise, so Type "611" with text "4" gives "PB4".
        /// </summary>
        public static TupleNew<RadioButton, UCTextBoxChar> AddSingleFrontReport(Control c, Point loca1, ParamterObject paramterObject)
        {
            //前
            RadioButton rbTradeDate = new RadioButton();
            Label lblTradeLabe = new Label();

            c.Controls.Add(lblTradeLabe);
            c.Controls.Add(rbTradeDate);


            rbTradeDate.AutoSize = true;
            rbTradeDate.Location = loca1;
            rbTradeDate.Name = "rbTradeDate";
            rbTradeDate.Size = new System.Drawing.Size(35, 16);
            rbTradeDate.TabIndex = 39;
            rbTradeDate.Tag = "";
            rbTradeDate.Text = "前";
            rbTradeDate.UseVisualStyleBackColor = true;
            rbTradeDate.Font = new System.Drawing.Font("微软雅黑", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));

            //lblTradeLabe
            lblTradeLabe.Font = new System.Drawing.Font("微软雅黑", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            lblTradeLabe.AutoSize = true;
            lblTradeLabe.Location = new System.Drawing.Point(loca1.X + 172, loca1.Y + 2);
            lblTradeLabe.Name = "lblTradeLabe";
            lblTradeLabe.Size = new System.Drawing.Size(53, 12);
            lblTradeLabe.TabIndex = 40;
            lblTradeLabe.Text = @"个报告期";

            var txt = new UCTextBoxChar();
            txt.Name = "cbList";
            txt.Text = "1";
            txt.BackColor = System.Drawing.Color.White;
            txt.Location = new System.Drawing.Point(rbTradeDate.Right, rbTradeDate.Top + 2);
            txt.Margin = new System.Windows.Forms.Padding(0);
            txt.Name = "txtIndicatorDes";
            txt.Size = new System.Drawing.Size(lblTradeLabe.Left - rbTradeDate.Right - 2, DPIHelper.Instance.GetDPIValue(20));
            rbTradeDate.Parent.Controls.Add(txt);
            SetKeyPress(txt);

            // This handler is attached before the restore below, so restoring a count that differs
            // from the box's text fires it and re-encodes the prefix from Type, which can turn a
            // stored "PR" into "PB" or back.
            txt.TextBox.TextChanged += delegate (Object sender, EventArgs args)
            {
                if (txt.TextBox.Text.Length == 0)
                    return;
                rbTradeDate.Checked = true;
                paramterObject.DefaultValue = (paramterObject.Type == "501" || paramterObject.Type == "611") ? "PB" + txt.TextBox.Text : "PR" + txt.TextBox.Text;

                EventBus.GetInstance().OnPostEvent("ReferenceParamInfo", EventOn.Sync, true);
            };



            // The radio's CheckedChanged handler is not attached yet, so checking it here posts
            // nothing by itself; the explicit post sends true.
            if (paramterObject.DefaultValue.ToString().StartsWith("PR")
                                    ||
                                    paramterObject.DefaultValue.ToString().StartsWith("PB")
                                    )
            {
                rbTradeDate.Checked = true;
                txt.TextBox.Text = paramterObject.DefaultValue.ToString().Substring(2);
                EventBus.GetInstance().OnPostEvent("ReferenceParamInfo", EventOn.Sync, true);
            }



            // Unlike the other rows, checking writes even with an empty box, leaving just "PB" or
            // "PR".
            rbTradeDate.CheckedChanged += delegate (Object sender, EventArgs args)
            {
                if (rbTradeDate.Checked)
                {
                    paramterObject.DefaultValue = (paramterObject.Type == "501" || paramterObject.Type == "611") ? "PB" + txt.TextBox.Text : "PR" + txt.TextBox.Text;
                    EventBus.GetInstance().OnPostEvent("ReferenceParamInfo", EventOn.Sync, true);
                }
                else
                {
                    EventBus.GetInstance().OnPostEvent("ReferenceParamInfo", EventOn.Sync, false);

                }
            };
            return new TupleNew<RadioButton, UCTextBoxChar>(rbTradeDate, txt);
        }

        /// <summary>
        /// Backspace (code 8) always passes; '0' is refused while the box is empty; anything
        /// Char.IsNumber rejects is refused. Char.IsNumber also accepts non-ASCII numeric
        /// characters, not only '0' to '9'.
        /// </summary>
        public static void SetKeyPress(UCTextBoxChar txt)
        {
            txt.TextBox.KeyPress += delegate (Object sender, KeyPressEventArgs args)
            {
                if (args.KeyChar == 8)
                {
                }
                else if (args.KeyChar == '0' && txt.TextBox.Text.Length == 0)
                {
                    args.Handled = true;
                }
                else if (!Char.IsNumber(args.KeyChar))
                    args.Handled = true;
            };
        }

        /// <summary>
        /// Both images come from big_combox.png: the one at origin (0, 0) serves normal and hover,
        /// the one at (210, 0) serves pressed. Only the height is DPI-scaled; menu item height and
        /// scrollbar minimum are fixed.
        /// </summary>
        private static ComboxControlEx CreateCombox(Point location, int width)
        {
            Image image = ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", width, new Point(0, 0), 210, 20);
            Image image1 = ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", width, new Point(210, 0), 210, 20);
            var combox = new ComboxControlEx();
            combox.BackImage = image;
            combox.MouseHoverImage = image;
            combox.MouseClickImage = image1;
            combox.Location = location;
            combox.Size = new Size(width, DPIHelper.Instance.GetDPIValue(20));
            combox.MenuItemHeight = 110;
            combox.VscrollBarMinHeight = 15;
            return combox;
        }
    }
}
