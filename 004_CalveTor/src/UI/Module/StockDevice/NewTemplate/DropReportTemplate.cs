/*
 * Hosts a ReportTemplate control in a PopupControlHostNew so a report-period picker can be dropped
 * down at a chosen point. The host is sized from the content at construction, and again whenever
 * the text edit box is toggled, because the content changes its own height then. A selection in
 * the content arrives as CustoemrSelectedFilter with a report date string, the chosen item and a
 * flag. It is passed on to subscribers, and then the popup is closed if IsAutoClose is set. The
 * popup's Closed event is passed on as ClosedEvent, and the other properties forward to the
 * content.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Controls.BC;
using CalveTor.ParameterForm;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    /// <summary>
    /// 报告期模板
    /// </summary>
    public class DropReportTemplate:IDisposable
    {
        #region 外部事件

        /// <summary>
        /// 关闭事件
        /// </summary>
        public event EventHandler ClosedEvent;

        /// <summary>
        /// 选择项目事件
        /// </summary>
        /// <param name="startReportDate"></param>
        /// <param name="selectedTabText"></param>
        public delegate void CustoemrSelectedFilterHandler(string startReportDate, TabText selectedTabText, bool isCustomer = false);

        /// <summary>
        /// 选择项目事件
        /// </summary>
        public event CustoemrSelectedFilterHandler CustoemrSelectedFilter;

        #endregion

        #region 内部对象

        /// <summary>
        /// 下拉框内容
        /// </summary>
        ReportTemplate reportTemplate;

        /// <summary>
        /// 弹出窗口
        /// </summary>
        PopupControlHostNew controlHost;

        #endregion

        #region 构造函数

        public DropReportTemplate()
        {
            this.reportTemplate = new ReportTemplate();
            this.controlHost = new PopupControlHostNew(this.reportTemplate);
            // Copies the size the content set in its own constructor, 802 by 74, onto the popup.
            this.controlHost.Size = new Size(this.reportTemplate.Width, this.reportTemplate.Height);
            this.controlHost.Closed += new ToolStripDropDownClosedEventHandler(controlHost_Closed);
            this.reportTemplate.CustoemrSelectedFilter += reportTemplate_CustoemrSelectedFilter;
        }

        /// <summary>
        /// 选择
        /// </summary>
        /// <param name="startReportDate">参数1</param>
        /// <param name="selectedTabText">参数2</param>
        private void reportTemplate_CustoemrSelectedFilter(string startReportDate, TabText selectedTabText, bool isCustomer = false)
        {
            // Subscribers are notified before the popup closes, which is the opposite order to
            // DropNodeTemplate, so handlers run while the popup is still open. All three arguments
            // are passed on as received; the value row in ReportTemplateChart always sends false
            // for isCustomer.
            if (this.CustoemrSelectedFilter != null)
                this.CustoemrSelectedFilter(startReportDate, selectedTabText, isCustomer);
            // IsAutoClose reads through ReportTemplate to ReportTemplateChart, which sets it to
            // true before raising a value selection. So once a value item has been clicked, this
            // closes the popup.
            if (this.IsAutoClose) this.controlHost.Close();
        }

        /// <summary>
        /// 自动关闭时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void controlHost_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (this.ClosedEvent != null) this.ClosedEvent(sender, e);
        }

        #endregion


        #region 属性

        /// <summary>
        /// 获取或设置
        /// </summary>
        public string Header
        {
            // Header, ReportTabTextList and ValueTabTextList pass through to the two rows of
            // ReportTemplateChart: the report row's header and items, and the value row's items.
            get
            {
                return this.reportTemplate.Header;
            }
            set
            {
                this.reportTemplate.Header = value;
            }
        }

        /// <summary>
        /// 获取或设置
        /// </summary>
        public List<TabText> ReportTabTextList
        {
            get
            {
                return this.reportTemplate.ReportTabTextList;
            }
            set
            {
                this.reportTemplate.ReportTabTextList = value;
            }
        }

        /// <summary>
        /// 获或设置
        /// </summary>
        public List<TabText> ValueTabTextList
        {
            get
            {
                return this.reportTemplate.ValueTabTextList;
            }
            set
            {
                this.reportTemplate.ValueTabTextList = value;
            }
        }

        /// <summary>
        /// 选择区域
        /// </summary>
        public Rectangle BreadRect
        {
            set
            {
                // Write-only: the rectangle ends up in ReportTemplateChart, where DrawBackground
                // leaves a gap in the top border between its Left and Right.
                this.reportTemplate.BreadRect = value;
            }
        }

        /// <summary>
        /// 是否自动关闭
        /// </summary>
        public bool IsAutoClose
        {
            get
            {
                return this.reportTemplate.IsAutoClose;
            }
            set
            {
                this.reportTemplate.IsAutoClose = value;
            }
        }

        /// <summary>
        /// 获取或设置单位
        /// </summary>
        public string Unit
        {
            get
            {
                return this.reportTemplate.Unit;
            }
            set
            {
                this.reportTemplate.Unit = value;
            }
        }

      
        /// <summary>
        /// 数值
        /// </summary>
        public TabText SelectedTabText
        {
            get
            {
                return this.reportTemplate.SelectedTabText;
            }
            set
            {
                this.reportTemplate.SelectedTabText = value;
            }
        }

        /// <summary>
        /// 当前报告
        /// </summary>
        public TabText SelctedReportTabText
        {
            get
            {
                // Setting the current report also makes ReportTemplateChart remember it as the
                // report whose saved start and end inputs come back when it is clicked again. The
                // chart also takes the report's Tag as the date string, so a non-null value needs
                // a non-null Tag.
                return this.reportTemplate.SelctedReportTabText;
            }
            set
            {
                this.reportTemplate.SelctedReportTabText = value;
            }
        }

        /// <summary>
        /// 起始输入文本
        /// </summary>
        public string InputStartValue
        {
            get
            {
                // Start and end inputs set here are also remembered by ReportTemplateChart. It
                // puts them back when the current report is clicked again and clears them for any
                // other report.
                return this.reportTemplate.InputStartValue;
            }
            set
            {
                this.reportTemplate.InputStartValue = value;
            }
        }

        /// <summary>
        /// 结尾输入文本
        /// </summary>
        public string InputEndValue
        {
            get
            {
                return this.reportTemplate.InputEndValue;
            }
            set
            {
                this.reportTemplate.InputEndValue = value;
            }
        }


        /// <summary>
        /// 宽度
        /// </summary>
        public int Width
        {
            get
            {
                // Returns the popup's width, which follows the content through the resizes in the
                // constructor and in IsShowTextEditBox.
                return this.controlHost.Width;
            }
        }

        /// <summary>
        /// 是否显示文本编辑框
        /// </summary>
        public bool IsShowTextEditBox
        {
            get
            {
                return this.reportTemplate.IsShowTextEditBox;
            }
            set
            {
                // Setting this makes the content resize itself to 802 by 104, whichever value is
                // given. The popup is then resized from the content so the two stay equal.
                this.reportTemplate.IsShowTextEditBox = value;
                this.controlHost.Size = new Size(this.reportTemplate.Width, this.reportTemplate.Height);

            }
        }

        /// <summary>
        /// 标签文本
        /// </summary>
        public string LabelText
        {
            set
            {
                // Write-only: sets the label to the left of the text edit box, which only has
                // height while IsShowTextEditBox is true.
                this.reportTemplate.LabelText = value;
            }
        }

        /// <summary>
        /// 获取或设置文本编辑框文本
        /// </summary>
        public string TextEditText
        {
            get
            {
                return this.reportTemplate.TextEditText;
            }
            set
            {
                this.reportTemplate.TextEditText = value;
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 显示窗口
        /// </summary>
        /// <param name="control"></param>
        /// <param name="location"></param>
        public void Show(Control control, Point location)
        {
            // The same host and content are reused on every call, so earlier selections and inputs
            // remain.
            this.controlHost.Show(control, location);
        }


        #endregion

        #region 销毁

        /// <summary>
        /// 销毁
        /// </summary>
        public void Dispose()
        {
            // Subscribers are cleared before the inner objects are released, and the null checks
            // make repeat calls do nothing. Any other member used afterwards would dereference a
            // null field.
            this.ClosedEvent = null;
            this.CustoemrSelectedFilter = null;
            if (this.reportTemplate != null)
            {
                this.reportTemplate.Dispose();
                this.reportTemplate = null;
            }
            if (this.controlHost != null)
            {
                this.controlHost.Dispose();
                this.controlHost = null;
            }
        }

        #endregion
    }
}
