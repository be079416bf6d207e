/*
 * Shows a single stock-code box that opens a search input when clicked. textBoxChart draws the box
 * and shows either a placeholder or the chosen stock's code. newSearchTextBoxControl is the hidden
 * input that becomes visible on a press inside the box and is hidden again by a press outside it.
 * When it reports a stock through AddBlockEvent, the control stores the stock, shows its code and
 * hides the input. OnSizeChanged keeps both parts fitted to the control, and disposal unhooks all
 * three handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.SearchControl;

namespace CalveTor.UI.Controls
{
    /// <summary>
    /// 证券搜索
    /// </summary>
    public class SearchCodeControl : CtrlCommon
    {
        /// <summary>
        /// 证券搜索相关的控件类
        /// </summary>
        SearchTextBoxChart textBoxChart;
        /// <summary>
        /// 证券搜索框
        /// </summary>
        NewSearchTextBoxControl newSearchTextBoxControl;
        /// <summary>
        /// 股票对象
        /// </summary>
        StockEntity stock;
        /// <summary>
        /// 设计器组件容器
        /// </summary>
        private IContainer components = null;

        #region 对象属性
        /// <summary>
        /// 股票对象
        /// </summary>
        public StockEntity Stock
        {
            get { return stock; }
            set
            {
                stock = value;
                // Assigning null clears the stored stock but leaves the previously shown code in
                // the box.
                if (stock != null) textBoxChart.Context = stock.StockCode;
            }
        }
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="browser_type">当前浏览器类型</param>
        public SearchCodeControl(CalveTor.Global.BrowserType browser_type)
        {
            InitializeComponent();
            // IsInstanceCreated is set before the child parts are built, and both children receive
            // this control in their constructors.
            this.IsInstanceCreated = true;
            textBoxChart = new SearchTextBoxChart(this); //生成搜索控件相关属性和方法
            textBoxChart.IsHasImage = false;
            // This placeholder is replaced by a stock code once Stock is set or a stock is picked.
            textBoxChart.Context = "输入个股名称或拼音";
            textBoxChart.MouseDownClick += new SearchTextBoxChart.MouseDownClickHandler(TextBoxChart_MouseDownClick);
            textBoxChart.GuideMouseDown += new SearchTextBoxChart.GuideMouseDownHandler(TextBoxChart_GuideMouseDown);
            // Only textBoxChart is added to ControlBases; the selection control is not added to it
            // here.
            ControlBases.Add(textBoxChart);

            newSearchTextBoxControl = new NewSearchTextBoxControl(this, browser_type); //生成证券选择控件和方法     
            newSearchTextBoxControl.ContentType = EmAppBase.SearchContentType.Stock;
            // The input starts hidden and is shown only by a press inside textBoxChart.
            newSearchTextBoxControl.TextBoxVisible = false;
            newSearchTextBoxControl.AddBlockEvent += new NewSearchTextBoxControl.AddBlockHandler(securityCode_box_AddBlockEvent);
        }
        /// <summary>
        /// 使得文本控件不可见
        /// </summary>
        public void HideTextBox()
        {
            newSearchTextBoxControl.TextBoxVisible = false;
        }

        /// <summary>
        /// 使证券搜索控件不可见（点击下拉框外将控件不可见)
        /// </summary>
        /// <param name="location">鼠标按下位置</param>
        private void TextBoxChart_GuideMouseDown(Point location)
        {
            // A press inside the box is handled by TextBoxChart_MouseDownClick, which shows the
            // input, so only presses outside the box hide it.
            if (textBoxChart.ClientRectangle.Contains(location)) return;
            newSearchTextBoxControl.TextBoxVisible = false;
        }
        /// <summary>
        /// 控件框的显示(点击下拉框)
        /// </summary>
        /// <param name="location">鼠标位置</param>
        private void TextBoxChart_MouseDownClick(Point location)
        {
            newSearchTextBoxControl.TextBoxVisible = true;
        }
        /// <summary>
        /// 处理当前选中股票并将文本控件不可见
        /// </summary>
        /// <param name="stockEntity">股票对象</param>
        private void securityCode_box_AddBlockEvent(StockEntity stockEntity)
        {
            stock = stockEntity;
            // stockEntity must not be null here, because its StockCode is read without a check.
            textBoxChart.Context = stock.StockCode;
            newSearchTextBoxControl.TextBoxVisible = false;
        }

        /// <summary>
        /// 窗口位置、大小改变
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // For example, at a scale where GetDPIValue returns its argument, a 200x30 control
            // gives a box at (0,1) that is 199x28.
            textBoxChart.ClientRectangle = new Rectangle(0, 1, this.Width - DPIHelper.Instance.GetDPIValue(1), this.Height - DPIHelper.Instance.GetDPIValue(2));
            // x is a fixed 3 pixels while y and the size scale with DPI; y is measured from the
            // control's own top, leaving the same margin above the box as below it.
            newSearchTextBoxControl.Location = new Point(3, DPIHelper.Instance.GetDPIValue(2));
            // With the same 200x30 control, the input is 194x26. The height guard keeps the size
            // at 0 rather than negative when the control has no height.
            newSearchTextBoxControl.Size = new Size(this.Width - DPIHelper.Instance.GetDPIValue(6), this.Height > 0 ? this.Height - DPIHelper.Instance.GetDPIValue(4) : 0);
        }
        /// <summary>
        /// 资源回收
        /// </summary>
        private void Dispose1()
        {
            try
            {
                if (textBoxChart != null)
                {
                    textBoxChart.MouseDownClick -= new SearchTextBoxChart.MouseDownClickHandler(TextBoxChart_MouseDownClick);
                    textBoxChart.GuideMouseDown -= new SearchTextBoxChart.GuideMouseDownHandler(TextBoxChart_GuideMouseDown);
                    textBoxChart = null;
                }
                if (newSearchTextBoxControl != null)
                {
                    newSearchTextBoxControl.AddBlockEvent -= new NewSearchTextBoxControl.AddBlockHandler(securityCode_box_AddBlockEvent);
                    newSearchTextBoxControl = null;
                }
                stock = null;
            }
            catch (Exception ex)
            {
                // Failures while unhooking are written to the log with their message and stack
                // trace instead of being thrown.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // Dispose1 runs after base.Dispose and removes the three event handlers that were
            // attached in the constructor.
            Dispose1();
        }
        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
