/*
 * Dialog for saving custom calculated indicators, wrapping a save user control that fills the
 * client area. The constructor records the browser type, builds the control with it, then applies
 * the form settings. The second constructor also stores a given indicator list and loads it into
 * the control. Button clicks in the control are mapped to DialogResult values, and on OK the
 * control's current list replaces the one exposed by CIndicatorList.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.ParameterForm;
using CalveTor.UI.Base;

namespace CalveTor.UI.Module.IndexMgr.form
{
    /// <summary>
    /// 保存自定义指标窗体
    /// </summary>
    public class SaveCalculateIndicatorForm : BaseForm
    {
        //begin===========2016-03-01添加保存indicator===========
        /// <summary>
        /// 保存自定义指标事件
        /// </summary>
        /// <param name="indicator"></param>
        public delegate void SaveCustmoerIndicatorEventHandler(IndicatorEntity indicator);
        //end=============2016-03-01添加保存indicator===========

        public event SaveCustmoerIndicatorEventHandler SaveCustmoerIndicatorEvent;

        private readonly BrowserType browser_type;
        private List<MyCalculateIndicator> cIndicatorList;
        private SaveCalculateIndicatorUserControl _saveIndicatorUserControl;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// 新建自定义指标窗体
        /// </summary>
        /// <param name="browserType">窗体来源类型</param>
        /// <returns></returns>
        public SaveCalculateIndicatorForm(BrowserType browserType)
        {
            // Assigned first because InitIndicatorPanel passes browser_type to the user control's
            // constructor.
            browser_type = browserType;
            InitIndicatorPanel();
            InitializeComponent();
        }

        /// <summary>
        /// 修改自定义指标窗体，指标信息以列表的形式传递
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="customerIndicatorsSource"></param>
        public SaveCalculateIndicatorForm(BrowserType browserType,
            List<MyCalculateIndicator> customerIndicatorsSource)
            : this(browserType)
        {
            cIndicatorList = customerIndicatorsSource;
            // Pushes the supplied list into the control; the field keeps this same list reference
            // until OK replaces it.
            SetData(cIndicatorList);
        }

        /// <summary>
        /// 面板上指标列表
        /// </summary>
        public List<MyCalculateIndicator> CIndicatorList
        {
            get
            {
                // Null after the single-argument constructor until OK is clicked; otherwise the
                // supplied list, or the control's list once OK has been clicked.
                return cIndicatorList;
            }
        }

        private void SetData(List<MyCalculateIndicator> customerIndicatorsSource)
        {
            _saveIndicatorUserControl.SetData(customerIndicatorsSource);
        }

        private void InitIndicatorPanel()
        {
            // ClientSize is set here before the control is sized from it, so the control covers
            // the whole client area; InitializeComponent runs later and does not change it.
            this.ClientSize = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(890), DPIHelper.Instance.GetDPIValueFix(550));

            _saveIndicatorUserControl = new SaveCalculateIndicatorUserControl(browser_type);
            _saveIndicatorUserControl.Location = new System.Drawing.Point(0, 0);
            _saveIndicatorUserControl.Margin = new Padding(0);
            _saveIndicatorUserControl.Size = this.ClientSize;
            this.Controls.Add(_saveIndicatorUserControl);
            _saveIndicatorUserControl.OnBtnClick += new SaveCalculateIndicatorUserControl.DbtnClick(_saveIndicatorUserControl_OnBtnClick);
        }

        private void _saveIndicatorUserControl_OnBtnClick(IndicatorCalculatorUserControl.BtnType btnType)
        {
            switch (btnType)
            {
                case IndicatorCalculatorUserControl.BtnType.OK:
                    // Only OK copies the control's list back; Cancel and Quit leave CIndicatorList
                    // as it was.
                    cIndicatorList = _saveIndicatorUserControl.CIndicatorList;
                    this.DialogResult = DialogResult.OK;
                    break;
                case IndicatorCalculatorUserControl.BtnType.Cancel:
                    this.DialogResult = DialogResult.Cancel;
                    break;
                case IndicatorCalculatorUserControl.BtnType.Quit:
                    // Quit yields DialogResult.No so callers can tell it apart from Cancel.
                    this.DialogResult = DialogResult.No;
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.Style = EmAppBase.EMBaseFormStyle.Script;
            this.AutoScaleMode = AutoScaleMode.Font;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = "保存自定义指标";
        }
    }
}
