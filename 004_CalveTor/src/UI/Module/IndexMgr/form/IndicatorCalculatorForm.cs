/*
 * Dialog that hosts the indicator calculator control for one browser type and passes its activity
 * on to the caller. The control's save and delete events are re-raised as this form's own events,
 * and its OK and Cancel buttons set the dialog result. Data goes in through SetDataSouce and comes
 * back through GetIndicators. On disposal the form drops its subscribers and disposes the control.
 */
using System.Collections.Generic;
using CalveTor.Data.Define;
using System.Windows.Forms;
using CalveTor.ParameterForm;
using System.Drawing;
using CalveTor.UI.Base;
using EmAppBase;
using CalveTor.Global;

namespace CalveTor.UI.Module.IndexMgr.form
{
    /// <summary>
    /// 指标计算
    /// </summary>
    public class IndicatorCalculatorForm : BaseForm
    {
        private IndicatorCalculatorUserControl _indicatorCalculatorUserControl;
        private BrowserType browser_type;

        private System.ComponentModel.IContainer components = null;

        public IndicatorCalculatorForm(BrowserType browserType)
        {
            // Stored before the panel is built, because the hosted control is constructed with
            // this browser type.
            this.browser_type = browserType;
            InitializeComponent();

            Style = EMBaseFormStyle.Win7Dialog;

            InitIndicatorPanel();
        }

        /// <summary>
        /// 初始化计算器界面
        /// </summary>
        private void InitIndicatorPanel()
        {
            // Replaces the client size set in InitializeComponent. The control is then sized from
            // the form's outer Width and Height as they stand after this line.
            ClientSize = new System.Drawing.Size( DPIHelper.Instance.GetDPIValue(874), DPIHelper.Instance.GetDPIValueFix(500));

            _indicatorCalculatorUserControl = new IndicatorCalculatorUserControl(browser_type);

            _indicatorCalculatorUserControl.Location = new Point(0, 0);

            _indicatorCalculatorUserControl.Size = new Size(this.Width, this.Height);

            _indicatorCalculatorUserControl.Margin = new Padding(0);

            // Each handler below forwards one control event, so callers subscribe to the form
            // instead of the inner control.
            _indicatorCalculatorUserControl.OnBtnClick += new IndicatorCalculatorUserControl.DbtnClick(_indicatorCalculatorUserControl_OnBtnClick);
            _indicatorCalculatorUserControl.SavedCustomerIndicatorEvent += new IndicatorCalculatorUserControl.SavedCustomerIndicatorEventHandler(IndicatorCalculatorUserControlSavedCustomerIndicatorEvent);
            _indicatorCalculatorUserControl.DeleteCustomerIndicatorEvent += new IndicatorCalculatorUserControl.DeleteCustomerIndicatorEventHandler(IndicatorCalculatorUserControlDeleteCustomerIndicatorEvent);
            this.Controls.Add(_indicatorCalculatorUserControl);
        }

        /// <summary>
        /// Forwards the ids and codes unchanged; with no subscriber the notification is dropped.
        /// </summary>
        private void IndicatorCalculatorUserControlDeleteCustomerIndicatorEvent(List<int> customerIndicatorIdList, List<string> delIndCodeList)
        {
            if (DeleteCustomerIndicatorEvent != null)
            {
                DeleteCustomerIndicatorEvent(customerIndicatorIdList, delIndCodeList);
            }
        }

        private void IndicatorCalculatorUserControlSavedCustomerIndicatorEvent(IndicatorEntity indicator)
        {
            if (SavedCustomerIndicatorEvent != null)
            {
                SavedCustomerIndicatorEvent(indicator);
            }
        }

        /// <summary>
        /// 关闭计算器界面
        /// </summary>
        /// <param name="btnType"></param>
        private void _indicatorCalculatorUserControl_OnBtnClick(IndicatorCalculatorUserControl.BtnType btnType)
        {
            // Any button type other than OK or Cancel leaves DialogResult untouched.
            switch (btnType)
            {
                case IndicatorCalculatorUserControl.BtnType.OK:
                    DialogResult = System.Windows.Forms.DialogResult.OK;
                    break;
                case IndicatorCalculatorUserControl.BtnType.Cancel:
                    DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    break;
            }
        }

            public delegate void SavedCustomerIndicatorEventHandler(IndicatorEntity indicator);
            /// <summary>
            /// Raised when the hosted control reports a saved custom indicator; cleared on
            /// disposal.
            /// </summary>
            public event SavedCustomerIndicatorEventHandler SavedCustomerIndicatorEvent;

            public delegate void DeleteCustomerIndicatorEventHandler(List<int> customerIndicatorIdList, List<string> delIndCodeList);
            /// <summary>
            /// Raised when the hosted control reports deleted custom indicators, with their ids and
            /// codes; cleared on disposal.
            /// </summary>
            public event DeleteCustomerIndicatorEventHandler DeleteCustomerIndicatorEvent;

            /// <summary>
            /// Does nothing once disposal has released the control.
            /// </summary>
            public void SetDataSouce(Dictionary<int, IndicatorEntity> indicatorDict)
            {
                if (_indicatorCalculatorUserControl != null)
                {
                    _indicatorCalculatorUserControl.SetDataSouce(indicatorDict);
                }
            }

            /// <summary>
            /// Returns null when the control is gone or has no indicator list. Otherwise it returns
            /// a new list holding each calculated entry's Indicator in enumeration order, which is
            /// empty when the control's list is empty.
            /// </summary>
            public List<IndicatorEntity> GetIndicators()
            {
                if (_indicatorCalculatorUserControl != null && _indicatorCalculatorUserControl.AllCalculateIndicators != null)
                {
                    List<IndicatorEntity> indicators = new List<IndicatorEntity>();
                    foreach (MyCalculateIndicator cal in _indicatorCalculatorUserControl.AllCalculateIndicators)
                    {
                        indicators.Add(cal.Indicator);
                    }
                    return indicators;
                }

                return null;
            }

            /// <summary>
            /// Clearing both events releases the caller's handlers. The control is disposed and the
            /// field nulled, so later SetDataSouce and GetIndicators calls take their no-control
            /// paths.
            /// </summary>
            private void DoDipose()
            {
                SavedCustomerIndicatorEvent = null;
                DeleteCustomerIndicatorEvent = null;

                if (_indicatorCalculatorUserControl != null)
                {
                    _indicatorCalculatorUserControl.Dispose();
                    _indicatorCalculatorUserControl = null;
                }
            }


        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);

            // Runs after the base disposal, so the subscribers and the hosted control are released
            // last.
            DoDipose();
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // IndicatorCalculatorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(880), 550);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "IndicatorCalculatorForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "指标计算";
            this.ResumeLayout(false);

        }
    }
}
