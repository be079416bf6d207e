/*
 * A user control that shows a one-column tree table as drop-down content. The constructor builds
 * an EMTable with a single TreeColumn, binds it to a TableControl and hosts that control at the
 * origin. AddItem appends a row to that column and refreshes the view. SetSize keeps the user
 * control, the column width and the inner TableControl at the same size. Dispose releases the
 * table and the table control and clears both fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using CalveTor.UI;
using CalveTor.UI.Base;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.Table;

namespace CalveTor.UI.Controls
{
    public class TableDropDown : UserControl
    {
        /// <summary>
        /// Inner control that displays `table`; it is created in the constructor and is the only
        /// child control added here.
        /// </summary>
        private TableControl tableControl;
        private EMTable table;

        private System.ComponentModel.IContainer components = null;

        public TableDropDown()
        {
            InitializeComponent();

            // The control starts with zero size and stays invisible in layout until SetSize gives
            // it real dimensions.
            this.Size = new Size(0, 0);
            table = new EMTable();
            table.IsHideParamter = true;
            table.HideParamterColHeight = 0;
            table.IsDrawBoder = true;
            table.IsForbiddenHScrollBar = true;
            table.EmTableStyle.TableBorderPen = PenManager.Pen_171_171_171;
            // This is the table's only column, at index 0. AddItem writes to CellList[0] and
            // SetSize resizes Columns[0], so both depend on it staying first.
            CyviRa cyviRa1 = table.AddColumn(0, "", null, true, ColumnMode.TreeColumn, false);
            cyviRa1.Width = 120;

            tableControl = new TableControl();
            tableControl.DataSource = table;
            // DataSource is assigned before UpdateTable so the control is built from the column
            // just added.
            tableControl.UpdateTable();
            tableControl.Location = new Point(0, 0);
            this.Controls.Add(tableControl);
        }


        /// <summary>
        /// 添加子项
        /// </summary>
        /// <param name="text"></param>
        /// <param name="level"></param>
        /// <param name="pid"></param>
        public GarmeRia AddItem(string text, int level, string pid)
        {
            GarmeRia aRow = table.NewRow();
            aRow.CellList[0].CellValue = text;
            // Each row gets a new GUID as its Id. Callers can read CellList[0].Id from the
            // returned row and pass it as the pid of later rows.
            aRow.CellList[0].Id = Guid.NewGuid().ToString();
            aRow.CellList[0].Pid = pid;
            aRow.CellList[0].Level = level;
            // The child list starts empty; AddItem never adds to it.
            aRow.CellList[0].ChildRowList = new List<GarmeRia>();
            table.Rows.Add(aRow);

            // The control is updated on every call, so adding n items updates it n times.
            tableControl.UpdateTable();
            return aRow;
        }


        /// <summary>
        /// 获取记录总数
        /// </summary>
        public int Count
        {
            get { return table.Rows.Count; }
        }


        /// <summary>
        /// 清空子项
        /// </summary>
        public void RowClear()
        {
            // Only the row list is cleared here; unlike AddItem, no UpdateTable call follows.
            table.Rows.Clear();
        }


        /// <summary>
        /// 暴露Table
        /// </summary>
        public EMTable Table
        {
            get { return table; }
        }


        /// <summary>
        /// 设置下拉框大小
        /// </summary>
        /// <param name="size"></param>
        public void SetSize(Size size)
        {
            this.Size = size;
            // The single column is as wide as the control. For example, SetSize(new Size(200,
            // 300)) gives a column width of 200.
            table.Columns[0].Width = size.Width;
            tableControl.Size = size;
        }


        /// <summary>
        /// 滚动到顶部
        /// </summary>
        public void ScrollToUp()
        {
            tableControl.ScrollToUp();
        }


        /// <summary>
        /// 滚动到底部
        /// </summary>
        public void ScrollToDown()
        {
            tableControl.ScrollToDown();
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();

            }
            // Exceptions raised while disposing the table or the table control are swallowed, so
            // base.Dispose still runs.
            try
            {
                if (table != null)
                {
                    table.Dispose();
                    // The field is set to null, so a second Dispose call skips this block.
                    table = null;
                }
                if (tableControl != null)
                {
                    tableControl.Dispose();
                    tableControl = null;
                }
            }
            catch { }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TableDropDown
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TableDropDown";
            this.ResumeLayout(false);
        }
    }
}
