/*
 * Hosts a ListControlChart in a CtrlCommon control and raises the chart's SelectedItemChanged and
 * CheckedChanged events again under the same names, with the same Item. The public methods pass
 * updating, refreshing, text editing and check-state changes straight to the chart, which
 * ListControl also exposes. The constructor calls CreateControl before building the chart.
 * Repaints go through ControlRefresh, which invalidates only once the instance flag is set and a
 * window handle exists.
 */
#region
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using System.Drawing;
#endregion

namespace CalveTor.UI.Controls
{
    /// <summary>
    /// 文件管理
    /// </summary>
    public partial class ListControlEx : CtrlCommon
    {
         ListControlChart listControlChart;
         public delegate void SelectedItemChangedHandler(Item item);
         public event SelectedItemChangedHandler SelectedItemChanged;

        public delegate void CheckedChangedHandler(Item item);

        public event CheckedChangedHandler CheckedChanged;
        public ListControlEx()
        {
            InitializeComponent();
            IsInstanceCreated = true;
            this.CreateControl();
            listControlChart = new ListControlChart(this);
            listControlChart.SelectedItemChanged += new ListControlChart.SelectedItemChangedHandler(listControlChart_SelectedItemChanged);
            listControlChart.CheckedChanged += new ListControlChart.CheckedChangedHandler(listControlChart_CheckedChanged);
            ControlBases.Add(listControlChart);
        }

        void listControlChart_CheckedChanged(Item item)
        {
            if (CheckedChanged != null)
                CheckedChanged(item);
        }

        void listControlChart_SelectedItemChanged(Item item)
        {
            if (SelectedItemChanged != null)
                SelectedItemChanged(item);
        }

        public void ListUpdate()
        {
            listControlChart.Update();
        }

        public void ListControlRefresh()
        {
            listControlChart.Refresh();
        }
        /// <summary>
        /// 编辑文本框
        /// </summary>
        /// <param name="editMode">编辑方式</param>
        public void EditText(ListControlChart.EditMode editMode)
        {
            listControlChart.EditText(editMode);
        }
        /// <summary>
        /// 指定用户是否选中
        /// </summary>
        /// <param name="item">项</param>
        /// <param name="isChecked">true-选中 false非选中</param>
        public void SetCheck(Item item, bool isChecked)
        {
            // Any exception from SetChecked is swallowed, so the caller gets no sign of a failed
            // change.
            try
            {
                listControlChart.SetChecked(item, isChecked);
            }
            catch
            {
            }
        }

        public ListControlChart ListControl
        {
            get { return listControlChart; }
        } 

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            // The chart is one pixel narrower and shorter than the control: at the default 221×206
            // it gets (0, 0, 220, 205).
            if (listControlChart != null) listControlChart.ClientRectangle = new Rectangle(0, 0, Width - 1, Height - 1);
            ControlRefresh();
        }

        protected override void DoDispose()
        {
            // Outside subscribers are cleared before the base cleanup; the chart is then disposed,
            // and the null check stops this from happening twice.
            SelectedItemChanged = null;
            CheckedChanged = null;
            base.DoDispose();
            if (listControlChart != null)
            {
               
                listControlChart.Dispose();
                listControlChart = null;
            }
        }

        private void ControlRefresh()
        {
            // During the Size change raised by InitializeComponent, IsInstanceCreated is still
            // false, so no invalidate is attempted then.
            if (IsInstanceCreated&&this.IsHandleCreated) InvalidateAll();
        }

    }
}
