using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EmAppBase;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;

namespace CalveTor.UI.Module.Analysis.CenterControl
{
    /// <summary>
    /// Dialog in which the user puts the table's columns in a new order; it closes with the
    /// result the sort panel gives.
    /// </summary>
    public class IndicatorSortForm : EMBaseForm
    {
        private IndicatorSortUserForm sortUserForm;

        public IndicatorSortForm()
        {
            this.Style = EMBaseFormStyle.NoChangeStyleAndBorder;
            this.Text = "指标排序";
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new Size(DPIHelper.Instance.GetDPIValue(602), DPIHelper.Instance.GetDPIValueFix(440));
            sortUserForm = new IndicatorSortUserForm();
            sortUserForm.Dock = DockStyle.Fill;
            sortUserForm.CloseEvent += sortUserForm_CloseEvent;
            this.Controls.Add(sortUserForm);
        }

        /// <summary>
        /// The columns, in the order shown; read after OK for the new order.
        /// </summary>
        public List<CyviRa> ColList
        {
            get { return sortUserForm.ColList; }
            set { sortUserForm.ColList = value; }
        }

        private void sortUserForm_CloseEvent(DialogResult result)
        {
            this.DialogResult = result;
        }
    }
}
