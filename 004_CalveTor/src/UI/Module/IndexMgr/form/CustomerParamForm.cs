/*
 * Grid row i edits rows[i], because the rows are added in list order and Accept reads them back by
 * the same index. Accept walks the rows in order, clears each one's mode fields, writes the chosen
 * mode and value, and stops at the first invalid row. The row objects are edited in place, so rows
 * written before a refusal keep their new values. Only when every row passes are they passed to
 * CombineParameter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Data.Define;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using EmAppBase;

namespace CalveTor.UI.Module.IndexMgr.form
{
    /// <summary>
    /// Decides, for each parameter of the indicators a calculated indicator uses, whether it
    /// becomes a constant, a parameter of the new indicator (under a new name) or is merged into
    /// another row's new parameter. OK gives the edited rows in bind_paramterspList and the
    /// resulting parameters in MeParamterObjects.
    /// </summary>
    public class CustomerParamForm : EMBaseForm
    {
        /// <summary>
        /// These are the indexes of the mode and value columns, and they must match the order in
        /// which the columns are added below.
        /// </summary>
        private const int ColMode = 2, ColValue = 3;

        private readonly DataGridView grid;
        private readonly List<BindParamter> rows;

        /// <summary>
        /// The rows as edited.
        /// </summary>
        public List<BindParamter> bind_paramterspList;

        /// <summary>
        /// The parameters of the new indicator built from the rows.
        /// </summary>
        public List<ParamterObject> MeParamterObjects;

        public CustomerParamForm(Dictionary<string, IndicatorEntity> dicIndicator, List<BindParamter> bindParamterList)
        {
            // A null list gives an empty grid; otherwise the caller's own list object is kept, not
            // a copy.
            rows = bindParamterList ?? new List<BindParamter>();
            bind_paramterspList = rows;

            grid = new DataGridView();
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.RowHeadersVisible = false;
            grid.BackgroundColor = Color.White;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "序号", ReadOnly = true, FillWeight = 12 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "指标参数", ReadOnly = true, FillWeight = 40 });
            DataGridViewComboBoxColumn modeColumn = new DataGridViewComboBoxColumn { HeaderText = "设置方式", FillWeight = 28 };
            modeColumn.Items.AddRange(CalculateIndicatorManager.SETNEWPARA, CalculateIndicatorManager.SETASCONST, CalculateIndicatorManager.MERGETONEWPARA);
            grid.Columns.Add(modeColumn);
            grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "常量值/新参数名称/合并至(序号)", FillWeight = 40 });
            foreach (BindParamter row in rows)
            {
                // A row with no mode yet is shown as a new parameter.
                string mode = string.IsNullOrEmpty(row.ConstParmValue) ? CalculateIndicatorManager.SETNEWPARA : row.ConstParmValue;
                // For a constant the cell shows ConstValue, for a merge the target row's No, and
                // for a new parameter its chosen name, falling back to Description.
                string value;
                if (mode == CalculateIndicatorManager.SETASCONST)
                    value = row.ConstValue;
                else if (mode == CalculateIndicatorManager.MERGETONEWPARA)
                    value = row.MergeBindParamter != null ? row.MergeBindParamter.No : "";
                else
                    value = string.IsNullOrEmpty(row.ShowNewParamterName) ? row.Description : row.ShowNewParamterName;
                grid.Rows.Add(row.No, row.IndicatorName, mode, value);
            }
            this.Controls.Add(grid);
            FilterManager.FormFilterDes.Frame(this, "参数设置", 640, 360, ButtonControlExChart.ButtonType.OKANDCANCEL, Accept);
            // This must follow Frame, which sets CenterScreen.
            this.StartPosition = FormStartPosition.CenterParent;
            // The bounds are set after Frame because Frame fixes ClientSize. The 56-pixel gap
            // leaves room for the 36-pixel button row.
            grid.Bounds = new Rectangle(DPIHelper.Instance.GetDPIValue(10), DPIHelper.Instance.GetDPIValue(10),
                ClientSize.Width - DPIHelper.Instance.GetDPIValue(20), ClientSize.Height - DPIHelper.Instance.GetDPIValue(56));
        }

        private bool Accept()
        {
            // EndEdit commits a cell still being edited, so its value is read below.
            grid.EndEdit();
            for (int i = 0; i < rows.Count; i++)
            {
                BindParamter row = rows[i];
                string mode = Convert.ToString(grid.Rows[i].Cells[ColMode].Value);
                string value = Convert.ToString(grid.Rows[i].Cells[ColValue].Value).Trim();
                row.ConstParmValue = mode;
                // Clearing every mode-specific field keeps a row switched, for example, from merge
                // to constant from carrying a stale target.
                row.MergeBindParamter = null;
                row.ConstValue = "";
                row.ShowNewParamterName = "";
                row.ShowMergedParam = "";
                if (mode == CalculateIndicatorManager.SETASCONST)
                {
                    if (value.Length == 0)
                    {
                        MessageHelper.MessageShow("提示", "请输入第" + row.No + "行的常量值！", ButtonControlExChart.ButtonType.OK);
                        return false;
                    }
                    row.ConstValue = value;
                }
                else if (mode == CalculateIndicatorManager.MERGETONEWPARA)
                {
                    // The value cell holds the No of the target row, and a row may not merge into
                    // itself.
                    BindParamter target = rows.Find(t => t != row && t.No == value);
                    // The target must come earlier and already be set in this pass as a new
                    // parameter. So with rows 1 to 3, row 3 may merge into 1 only if row 1 is a
                    // new parameter. A row that is itself merged cannot be a target.
                    if (target == null || target.ConstParmValue != CalculateIndicatorManager.SETNEWPARA || rows.IndexOf(target) > i)
                    {
                        MessageHelper.MessageShow("提示", "第" + row.No + "行只能合并至之前设置为新指标参数的行！", ButtonControlExChart.ButtonType.OK);
                        return false;
                    }
                    row.MergeBindParamter = target;
                    // The target's name was already written earlier in this pass, so the merged
                    // name is current.
                    row.ShowMergedParam = string.IsNullOrEmpty(target.ShowNewParamterName) ? target.Description : target.ShowNewParamterName;
                }
                else
                {
                    row.ShowNewParamterName = value.Length == 0 ? row.Description : value;
                }
            }
            bind_paramterspList = rows;
            // This runs only after all rows pass, building the new indicator's parameters from the
            // edited rows.
            MeParamterObjects = CalculateIndicatorManager.Instance.CombineParameter(rows);
            return true;
        }
    }
}
