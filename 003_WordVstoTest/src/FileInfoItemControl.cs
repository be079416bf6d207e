/*
 * One row of an associated-file list, made of a link with the file name, an optional grey second
 * line with sheet and area, and a delete button on the right. Setting FileInfo fills the labels
 * and resizes the row. Both clicks raise events that carry the current FileInfo, and the work of
 * opening or deleting is left to whoever subscribes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WordVstoTest.Entity;

namespace WordVstoTest
{
    /// <summary>
    /// 关联文件列表中的一项：文件名（工作表文件另起一行显示表名和区域）、打开链接、删除按钮
    /// </summary>
    public class FileInfoItemControl : UserControl
    {
        private SourceInfoEntity fileInfo;
        private LinkLabel lblName;
        private Label lblSheet;
        private CustomButton btnDel;

        /// <summary>
        /// 删除本项
        /// </summary>
        public event Action<SourceInfoEntity> DelHandle;

        /// <summary>
        /// 打开本项的文件（工作表文件跳到表和区域）
        /// </summary>
        public event Action<SourceInfoEntity> LinkExcelHandle;

        public FileInfoItemControl()
        {
            BackColor = Color.White;
            Margin = new Padding(3, 2, 3, 2);
            btnDel = new CustomButton();
            btnDel.Text = "删除";
            btnDel.Dock = DockStyle.Right;
            btnDel.Width = 50;
            btnDel.FlatStyle = FlatStyle.Flat;
            btnDel.FlatAppearance.BorderSize = 0;
            btnDel.BackColor = Color.FromArgb(242, 242, 242);
            btnDel.Cursor = Cursors.Hand;
            // FileInfo is read at click time, so the event gets whatever entity was set last,
            // which can be null.
            btnDel.Click += (s, e) => DelHandle?.Invoke(FileInfo);
            lblSheet = new Label();
            lblSheet.Dock = DockStyle.Bottom;
            lblSheet.Height = 20;
            lblSheet.ForeColor = Color.FromArgb(128, 128, 128);
            lblName = new LinkLabel();
            lblName.Dock = DockStyle.Fill;
            lblName.AutoEllipsis = true;
            lblName.TextAlign = ContentAlignment.MiddleLeft;
            lblName.LinkClicked += (s, e) => LinkExcelHandle?.Invoke(FileInfo);
            // The fill label is added first because docking lays out the controls added later
            // first; the right and bottom controls take their space and the link gets what
            // remains.
            Controls.Add(lblName);
            Controls.Add(lblSheet);
            Controls.Add(btnDel);
            Height = 30;
        }

        /// <summary>
        /// 显示的文件信息
        /// </summary>
        public SourceInfoEntity FileInfo
        {
            get { return fileInfo; }
            set
            {
                fileInfo = value;
                // Path.GetFileName keeps only the last path segment, so C:\a\b.xlsx shows as
                // b.xlsx.
                lblName.Text = value == null ? string.Empty : Path.GetFileName(value.Path);
                // A file from a workbook also shows its sheet and area on a second line.
                bool hasSheet = value != null && !string.IsNullOrEmpty(value.SheetName);
                lblSheet.Text = hasSheet ? value.SheetName + "!" + value.Area : string.Empty;
                lblSheet.Visible = hasSheet;
                // The row is 50 pixels tall with the sheet line, 20 of which are that line, and 30
                // pixels without it.
                Height = hasSheet ? 50 : 30;
            }
        }
    }
}
