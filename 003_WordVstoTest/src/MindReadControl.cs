/*
 * Clickable tile that shows the clipboard source held in FileInfo, either as a file name or as
 * sheet!area, with a fixed 剪切板 caption below it. A click on the tile or on either label goes
 * through DoAdd, which raises AddFileInfoHandle with the current FileInfo only when one is set.
 * IsSelect changes nothing but drawing: when it is true, OnPaint adds a one-pixel border. The
 * control does not read the clipboard itself; whoever owns it sets FileInfo.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WordVstoTest.Entity;

namespace WordVstoTest
{
    /// <summary>
    /// 剪切板来源：显示剪切板当前内容，点击后把它加入关联文件
    /// </summary>
    public class MindReadControl : UserControl
    {
        private SourceInfoEntity fileInfo;
        private bool isSelect;
        private Label lblTitle;
        private Label lblContent;

        /// <summary>
        /// 把剪切板内容加入关联文件
        /// </summary>
        public event Action<SourceInfoEntity> AddFileInfoHandle;

        public MindReadControl()
        {
            lblContent = new Label();
            lblContent.Dock = DockStyle.Fill;
            lblContent.TextAlign = ContentAlignment.MiddleCenter;
            lblContent.AutoEllipsis = true;
            lblContent.Text = "剪切板无内容";
            lblTitle = new Label();
            lblTitle.Dock = DockStyle.Bottom;
            lblTitle.Height = 24;
            lblTitle.TextAlign = ContentAlignment.BottomCenter;
            lblTitle.Font = new Font("微软雅黑", 12f);
            lblTitle.Text = "剪切板";
            Controls.Add(lblContent);
            Controls.Add(lblTitle);
            Cursor = Cursors.Hand;
            // The labels cover the whole surface and take clicks themselves, so each one gets the
            // same handler.
            Click += (s, e) => DoAdd();
            lblContent.Click += (s, e) => DoAdd();
            lblTitle.Click += (s, e) => DoAdd();
        }

        /// <summary>
        /// 剪切板当前内容
        /// </summary>
        public SourceInfoEntity FileInfo
        {
            get { return fileInfo; }
            set
            {
                fileInfo = value;
                // A SheetName marks a range from a workbook and is shown as Sheet1!A1:B2, for
                // example; otherwise only the file name is shown.
                lblContent.Text = value == null ? "剪切板无内容" : (string.IsNullOrEmpty(value.SheetName) ? Path.GetFileName(value.Path) : value.SheetName + "!" + value.Area);
            }
        }

        /// <summary>
        /// 选中标识
        /// </summary>
        public bool IsSelect
        {
            get { return isSelect; }
            set
            {
                isSelect = value;
                // Invalidate forces a repaint, so the border appears or disappears right away.
                this.Invalidate();
            }
        }

        /// <summary>
        /// 加入当前剪切板内容；剪切板无内容时不做任何事
        /// </summary>
        public void DoAdd()
        {
            if (FileInfo != null)
            {
                AddFileInfoHandle?.Invoke(FileInfo);
            }
        }

        /// <summary>
        /// 绘制：选中时画蓝色边框
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (IsSelect)
            {
                using (Pen pen = new Pen(Color.FromArgb(119, 147, 189)))
                {
                    // Width - 1 and Height - 1 keep the right and bottom edges inside the control,
                    // because DrawRectangle draws one pixel past the given size.
                    e.Graphics.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
                }
            }
        }
    }
}
