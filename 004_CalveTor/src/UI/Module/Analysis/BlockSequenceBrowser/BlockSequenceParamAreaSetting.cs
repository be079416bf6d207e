/*
 * Builds the parameter bar for the block sequence browser: four date-range radio buttons, start
 * and end date pickers, a time-cycle combo box and a style combo box, all added to the inherited
 * Charts list and laid out by OnSizeChanged. Choosing a range or a cycle writes into one shared
 * BlockIndicatorParams object and starts an asynchronous trade-date query. The query result comes
 * back through CommonDataReceiveHandler and is passed on as the ParamterChanged event. Style
 * changes bypass the query and go straight out through SelelctedItemChanged with the item Id.
 * IniUI restores all these controls from a saved BlockTemplateInfo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataPacket;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Controls.BC;

namespace CalveTor.UI.Module.Analysis.BlockSequenceBrowser
{
    public class BlockSequenceParamAreaSetting : ChartBase
    {
        #region 控件
        RadioButtonChart rbOneYearChart;
        RadioButtonChart rbThreeYearChart;
        RadioButtonChart rbFiveYearChart;
        RadioButtonChart rbDateBetweenChart;
        DateTimeChart startDateTimeChart;
        DateTimeChart endDateTimeChart;
        ComboxExChart timeCombox;
        ComboxExChart styleCombox;
        #endregion

        #region 私有字段
        /// <summary>
        /// ID of the radio button last handled ("oneyear", "threeyear", "fiveyear" or "between"),
        /// kept in step by the shared CheckedChanged handler and the SelectedParamDateTime setter.
        /// </summary>
        string selectedParamDateTime;
        /// <summary>
        /// Label areas for DrawBackground; they start empty and get their bounds only in
        /// OnSizeChanged, so labels draw nowhere until the first resize.
        /// </summary>
        Rectangle timeRect = new Rectangle();
        Rectangle timeCycleRect = new Rectangle();
        Rectangle styleSeletedRect = new Rectangle();
        /// <summary>
        /// Id of the selected time-cycle item (1 to 4); GetDateCycle turns it into a DateCycle
        /// value.
        /// </summary>
        int timeCycle = 1;
        /// <summary>
        /// Shared query parameters; null until the first SwitchDate call or the first time-cycle
        /// change, after which the same object is updated in place.
        /// </summary>
        BlockIndicatorParams blockIndicatorParams = null;
        /// <summary>
        /// Copied into the query parameters only when SwitchDate updates an existing object;
        /// setting it does not start a query by itself.
        /// </summary>
        CommonEnumerators.SortMode sortMode = CommonEnumerators.SortMode.Desc;
        /// <summary>
        /// Cached result of the last GetDateCycle call, exposed by the DateCycle property.
        /// </summary>
        CommonEnumerators.DateCycle dateCycle = CommonEnumerators.DateCycle.Day;
        #endregion

        #region 构造函数
        public BlockSequenceParamAreaSetting(Control pControl)
        {
            ParentControl = pControl;
            // Radios are created first, then the date pickers, then the combo boxes, which sets
            // their order in Charts. The start picker defaults to one year before now.
            IniRadio();
            startDateTimeChart = new DateTimeChart(pControl);
            startDateTimeChart.Value = DateTime.Now.AddYears(-1);
            Charts.Add(startDateTimeChart);

            endDateTimeChart = new DateTimeChart(pControl);
            Charts.Add(endDateTimeChart);
            IniCombox();
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 初始化单选按钮
        /// </summary>
        private void IniRadio()
        {
            // All four radios share one MouseUp and one CheckedChanged handler; the handler tells
            // them apart by the ID string set here.
            rbOneYearChart = new RadioButtonChart(ParentControl);
            rbOneYearChart.Text = "近一年";
            rbOneYearChart.ID = "oneyear";
            rbOneYearChart.MouseUp += rbOneYearChart_MouseUp;
            rbOneYearChart.CheckedChanged += rbOneYearChart_CheckedChanged;
            Charts.Add(rbOneYearChart);

            rbThreeYearChart = new RadioButtonChart(ParentControl);
            rbThreeYearChart.Text = "近三年";
            rbThreeYearChart.ID = "threeyear";
            rbThreeYearChart.MouseUp += rbOneYearChart_MouseUp;
            rbThreeYearChart.CheckedChanged += rbOneYearChart_CheckedChanged;
            Charts.Add(rbThreeYearChart);

            rbFiveYearChart = new RadioButtonChart(ParentControl);
            rbFiveYearChart.Text = "近五年";
            rbFiveYearChart.ID = "fiveyear";
            rbFiveYearChart.MouseUp += rbOneYearChart_MouseUp;
            rbFiveYearChart.CheckedChanged += rbOneYearChart_CheckedChanged;
            Charts.Add(rbFiveYearChart);

            // The "between" radio has no text; in OnSizeChanged it is only 20 units wide and sits
            // right before the two date pickers, which serve as its label.
            rbDateBetweenChart = new RadioButtonChart(ParentControl);
            rbDateBetweenChart.ID = "between";
            rbDateBetweenChart.MouseUp += rbOneYearChart_MouseUp;
            rbDateBetweenChart.CheckedChanged += rbOneYearChart_CheckedChanged;
            Charts.Add(rbDateBetweenChart);
        }

        /// <summary>
        /// 初始化下拉菜单
        /// </summary>
        private void IniCombox()
        {
            #region 时间循环
            timeCombox = new ComboxExChart(ParentControl);
            timeCombox.MenuItemHeight = 91;
            Charts.Add(timeCombox);
            timeCombox.BackImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", 64, new Point(0, 0), 210, 20);
            timeCombox.MouseHoverImage = timeCombox.BackImage;
            timeCombox.MouseClickImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", 64, new Point(210, 0), 210, 20);
            List<Item> timeCycleList = new List<Item>();
            Item timeCycleItem = new Item() { Id = 1, Name = "day", ItemText = "日" };
            timeCycleList.Add(timeCycleItem);
            timeCycleItem = new Item() { Id = 2, Name = "week", ItemText = "周" };
            timeCycleList.Add(timeCycleItem);
            timeCycleItem = new Item() { Id = 3, Name = "month", ItemText = "月" };
            timeCycleList.Add(timeCycleItem);
            timeCycleItem = new Item() { Id = 4, Name = "year", ItemText = "年" };
            timeCycleList.Add(timeCycleItem);
            timeCombox.ItemList = timeCycleList;
            // The handler is attached before the first item is assigned, so that assignment
            // reaches timeCombox_SelectedItemChanged if the control raises the event on
            // assignment. The style combo below attaches its handler only after its first item is
            // assigned.
            timeCombox.SelectedItemChanged += timeCombox_SelectedItemChanged;
            timeCombox.SelectedItem = timeCycleList[0];
            #endregion

            #region 样式选择
            styleCombox = new ComboxExChart(ParentControl);
            styleCombox.MenuItemHeight = 47;
            Charts.Add(styleCombox);
            styleCombox.BackImage = timeCombox.BackImage;
            styleCombox.MouseHoverImage = timeCombox.BackImage;
            styleCombox.MouseClickImage = timeCombox.MouseClickImage;
            List<Item> styleSelectedList = new List<Item>();
            // Ids 5 and 6 are the values passed out through SelelctedItemChanged; they never reach
            // timeCycle.
            Item styleItem = new Item() { Id = 5, Name = "style1", ItemText = "按指标" };
            styleSelectedList.Add(styleItem);
            styleItem = new Item() { Id = 6, Name = "style2", ItemText = "按板块" };
            styleSelectedList.Add(styleItem);
            styleCombox.ItemList = styleSelectedList;
            styleCombox.SelectedItem = styleSelectedList[0];
            styleCombox.SelectedItemChanged += styleCombox_SelectedItemChanged;
            #endregion
        }
        #endregion

        #region 属性
        public bool IsOneYearChecked
        {
            get { return rbOneYearChart.Checked; }
            // Setting true calls the shared handler directly, so the one-year range is recomputed
            // and a trade-date query starts. Setting false only clears the radio.
            set { rbOneYearChart.Checked = value; if (value) rbOneYearChart_CheckedChanged(rbOneYearChart.ID, rbOneYearChart.Checked); }
        }

        public CommonEnumerators.SortMode SortMode
        {
            get { return sortMode; }
            set { sortMode = value; }
        }

        public BlockIndicatorParams FilterInfo
        {
            get { return blockIndicatorParams; }
        }

        public string SelectedParamDateTime
        {
            get { return selectedParamDateTime; }
            set
            {
                // Only checks the matching radio; any unknown ID falls back to one year. It
                // neither clears the other radios nor calls SwitchDate itself.
                selectedParamDateTime = value;
                switch (value)
                {
                    case "threeyear":
                        rbThreeYearChart.Checked = true;
                        break;
                    case "fiveyear":
                        rbFiveYearChart.Checked = true;
                        break;
                    case "between":
                        rbDateBetweenChart.Checked = true;
                        break;
                    default:
                        rbOneYearChart.Checked = true;
                        break;
                }
            }
        }
        /// <summary>
        /// 获取或者设置开始时间
        /// </summary>
        public DateTime StartDateTime
        {
            get { return startDateTimeChart.Value; }
            set
            {
                startDateTimeChart.Value = value;
            }
        }

        /// <summary>
        /// 获取或者设置结束时间
        /// </summary>
        public DateTime EndDateTime
        {
            get { return endDateTimeChart.Value; }
            set
            {
                endDateTimeChart.Value = value;
            }
        }

        /// <summary>
        /// 获取时间周期
        /// </summary>
        public CommonEnumerators.DateCycle DateCycle
        {
            // Holds Day until GetDateCycle first runs, which happens only once query parameters
            // exist.
            get { return dateCycle; }
        }
        #endregion

        #region 函数
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            //绘制分割区域
            graphics.FillRectangle(BrushManager.Brush_235_235_235, ClientRectangle);
            //绘制文字
            graphics.DrawLine(PenManager.Pen_153_153_153, Left, Bottom, Right, Bottom);
            // The label rectangles come from OnSizeChanged. The "至" text fills the 20-unit gap
            // between the start and end pickers, from two units past the start picker's right
            // edge.
            graphics.DrawString("时间区间：", FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_73_73_73, timeRect, FontHelper.GetStringFormat(FontHelper.Anthor.Right));
            Rectangle rect = new Rectangle(startDateTimeChart.Right + 2, timeRect.Top, endDateTimeChart.Left - startDateTimeChart.Right, Height);
            graphics.DrawString("至", FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_73_73_73, rect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
            graphics.DrawString("时间周期：", FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_73_73_73, timeCycleRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
            graphics.DrawString("样式选择：", FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_73_73_73, styleSeletedRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
        }
        /// <summary>
        /// 根据数据更新界面
        /// </summary>
        /// <param name="blockTemplate"></param>
        public void IniUI(BlockTemplateInfo blockTemplate)
        {
            try
            {
                // A ColumnStyle of 0 selects the first style item; any other value selects the
                // second.
                styleCombox.SelectedItem = blockTemplate.ColumnStyle == 0 ? styleCombox.ItemList[0] : styleCombox.ItemList[1];
                // All radios are cleared before one is checked, so exactly one ends up checked.
                // Only the "between" case copies the template's dates into the pickers; the other
                // ranges are computed later in the CheckedChanged handler.
                rbOneYearChart.Checked = false;
                rbThreeYearChart.Checked = false;
                rbFiveYearChart.Checked = false;
                rbDateBetweenChart.Checked = false;
                switch (blockTemplate.RadioType)
                {
                    case "threeyear":
                        rbThreeYearChart.Checked = true;
                        break;
                    case "fiveyear":
                        rbFiveYearChart.Checked = true;
                        break;
                    case "between":
                        rbDateBetweenChart.Checked = true;
                        startDateTimeChart.Value = blockTemplate.StartDateTime;
                        endDateTimeChart.Value = blockTemplate.EndDateTime;
                        break;
                    default:
                        rbOneYearChart.Checked = true;
                        break;
                }
                // Cycle maps to fixed positions in the time list built in IniCombox (Week 1, Month
                // 2, Year 3); any other value, Day included, selects the first item.
                switch (blockTemplate.Cycle)
                {
                    case CommonEnumerators.DateCycle.Week:
                        timeCombox.SelectedItem = timeCombox.ItemList[1];
                        break;
                    case CommonEnumerators.DateCycle.Month:
                        timeCombox.SelectedItem = timeCombox.ItemList[2];
                        break;
                    case CommonEnumerators.DateCycle.Year:
                        timeCombox.SelectedItem = timeCombox.ItemList[3];
                        break;
                    default:
                        timeCombox.SelectedItem = timeCombox.ItemList[0];
                        break;
                }
            }
            catch (Exception exception)
            {
                //日志
                LogUtility.LogTableMessage("板块时序数据：添加模板数据信息 " + exception.Message + exception.StackTrace);
            }
        }


        /// <summary>
        /// 更新开始和结束时间
        /// </summary>
        public void UpdateBetweenDate()
        {
            // Acts only in "between" mode, and skips the query when the stored parameters already
            // hold the same two picker dates, so repeated calls without edits do not query again.
            if (!rbDateBetweenChart.Checked) return;
            if (blockIndicatorParams != null && blockIndicatorParams.StartDate == startDateTimeChart.Value && blockIndicatorParams.EndDate == endDateTimeChart.Value)
                return;
            SwitchDate(startDateTimeChart.Value, endDateTimeChart.Value);
        }

        /// <summary>
        /// Maps combo Ids 2, 3 and 4 to Week, Month and Year; Id 1 or any other value gives Day. It
        /// also writes the dateCycle field, so the DateCycle property follows.
        /// </summary>
        private CommonEnumerators.DateCycle GetDateCycle()
        {
            dateCycle = CommonEnumerators.DateCycle.Day;
            switch (timeCycle)
            {
                case 2:
                    dateCycle = CommonEnumerators.DateCycle.Week;
                    break;
                case 3:
                    dateCycle = CommonEnumerators.DateCycle.Month;
                    break;
                case 4:
                    dateCycle = CommonEnumerators.DateCycle.Year;
                    break;
            }

            return dateCycle;
        }

        /// <summary>
        /// 数据获取
        /// </summary>
        /// <param name="data"></param>
        private void CommonDataReceiveHandler(object data)
        {
            try
            {
                // Callback for QueryTradeDateAsync. A result that is not a List<string> becomes
                // null and is still passed to ParamterChanged subscribers.
                List<string> dateTimeList = data as List<string>;
                if (ParamterChanged != null) ParamterChanged(dateTimeList);
            }
            catch (Exception exception)
            {
                //日志
                LogUtility.LogTableMessage("板块时序行情：获取交易日期 " + exception.Message + exception.StackTrace);
            }
        }

        /// <summary>
        /// 切换时间
        /// </summary>
        /// <param name="startDateTime"></param>
        /// <param name="endDateTime"></param>
        private void SwitchDate(DateTime startDateTime, DateTime endDateTime)
        {
            // A new object is given only the two dates; Sort and Cycle are copied from sortMode
            // and timeCycle only when an existing object is updated.
            if (blockIndicatorParams == null) blockIndicatorParams = new BlockIndicatorParams(startDateTime, endDateTime);
            else
            {
                blockIndicatorParams.StartDate = startDateTime;
                blockIndicatorParams.EndDate = endDateTime;
                blockIndicatorParams.Sort = sortMode;
                blockIndicatorParams.Cycle = GetDateCycle();
            }
            // The query is asynchronous; its answer arrives through CommonDataReceiveHandler, not
            // as a return value.
            DataCore.CreateInstance().QueryTradeDateAsync(blockIndicatorParams, CommonDataReceiveHandler);
        }
        #endregion

        #region 事件
        private void rbOneYearChart_MouseUp(object sender, EventArgs e)
        {
        }

        private void rbOneYearChart_CheckedChanged(string id, bool isChecked)
        {
            // The default start is January 1 of the current year and the default end is now. An
            // unknown ID keeps both defaults and leaves every radio unchecked.
            DateTime startDateTime = new DateTime(DateTime.Now.Year, 1, 1);
            DateTime endDateTime = DateTime.Now;
            // Clearing all four radios first gives exclusive selection. Only the radio named by id
            // is then set, and it is set to isChecked, so a false call leaves none checked but
            // still queries.
            rbOneYearChart.Checked = false;
            rbThreeYearChart.Checked = false;
            rbFiveYearChart.Checked = false;
            rbDateBetweenChart.Checked = false;
            selectedParamDateTime = id;
            switch (id)
            {
                case "oneyear":
                    rbOneYearChart.Checked = isChecked;
                    // One year is a rolling window, now minus one year. Three and five years count
                    // from January 1: if the current year is Y, three years starts on January 1 of
                    // Y-3.
                    startDateTime = endDateTime.AddYears(-1);
                    break;
                case "threeyear":
                    rbThreeYearChart.Checked = isChecked;
                    startDateTime = startDateTime.AddYears(-3);
                    break;
                case "fiveyear":
                    rbFiveYearChart.Checked = isChecked;
                    startDateTime = startDateTime.AddYears(-5);
                    break;
                case "between":
                    rbDateBetweenChart.Checked = isChecked;
                    // In "between" mode both ends come from the pickers, so the query uses
                    // whatever the user entered.
                    startDateTime = startDateTimeChart.Value;
                    endDateTime = endDateTimeChart.Value;
                    break;
            }
            // Every call ends in a new trade-date query, whatever id or isChecked is.
            SwitchDate(startDateTime, endDateTime);
        }

        private void timeCombox_SelectedItemChanged(Item item)
        {
            timeCycle = item.Id;
            // With existing parameters, only the cycle changes and the query reruns over the same
            // dates. Otherwise a placeholder with default dates is created and no query runs; the
            // next SwitchDate then updates it with real dates, sort and cycle.
            if (blockIndicatorParams != null)
            {
                blockIndicatorParams.Cycle = GetDateCycle();
                DataCore.CreateInstance().QueryTradeDateAsync(blockIndicatorParams, CommonDataReceiveHandler);
            }
            else
                blockIndicatorParams = new BlockIndicatorParams(default(DateTime), default(DateTime));
        }

        private void styleCombox_SelectedItemChanged(Item item)
        {
            // Passes the style item Id (5 or 6) to subscribers; no query is made.
            if (SelelctedItemChanged != null) SelelctedItemChanged(item.Id);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Lays out left to right: label, three radios 60 units wide with 10-pixel gaps, the
            // 20-unit "between" radio, the two pickers 20 pixels apart, then the cycle and style
            // label and combo pairs. Widths go through DPIHelper, but the gaps are raw pixels.
            timeRect = new Rectangle(Left, Top + 2, DPIHelper.Instance.GetDPIValue(80), Height);
            // Centres 22-unit controls vertically; for example, with Height 30 and a DPI factor of
            // 1, top = Top + (30 - 22) / 2 = Top + 4.
            int top = Top + (Height - DPIHelper.Instance.GetDPIValue(22)) / 2;
            // Controls get zero height while the bar has no height, so they do not overflow a
            // collapsed area.
            rbOneYearChart.ClientRectangle = new Rectangle(timeRect.Right, top, DPIHelper.Instance.GetDPIValue(60), Height <= 0 ? 0 : DPIHelper.Instance.GetDPIValue(22));
            rbThreeYearChart.ClientRectangle = new Rectangle(rbOneYearChart.Right + 10, rbOneYearChart.Top, rbOneYearChart.Width, rbOneYearChart.Height);
            rbFiveYearChart.ClientRectangle = new Rectangle(rbThreeYearChart.Right + 10, rbOneYearChart.Top, rbOneYearChart.Width, rbOneYearChart.Height);
            rbDateBetweenChart.ClientRectangle = new Rectangle(rbFiveYearChart.Right + 10, rbOneYearChart.Top, DPIHelper.Instance.GetDPIValue(20), rbOneYearChart.Height);
            startDateTimeChart.ClientRectangle = new Rectangle(rbDateBetweenChart.Right, top, DPIHelper.Instance.GetDPIValue(116), Height > 0 ? DPIHelper.Instance.GetDPIValue(20) : 0);
            endDateTimeChart.ClientRectangle = new Rectangle(startDateTimeChart.Right + 20, startDateTimeChart.Top, startDateTimeChart.Width, startDateTimeChart.Height);
            timeCycleRect = new Rectangle(endDateTimeChart.Right + 16, timeRect.Top, DPIHelper.Instance.GetDPIValue(80), Height);
            // Each combo starts 10 pixels before the right edge of its 80-unit label area,
            // overlapping the left-aligned label's spare space.
            timeCombox.ClientRectangle = new Rectangle(timeCycleRect.Right - 10, top, DPIHelper.Instance.GetDPIValue(64), Height>0?DPIHelper.Instance.GetDPIValue(22):0);
            styleSeletedRect = new Rectangle(timeCombox.Right + 16, timeRect.Top, timeCycleRect.Width, Height);
            styleCombox.ClientRectangle = new Rectangle(styleSeletedRect.Right - 10, timeCombox.Top, timeCombox.Width, timeCombox.Height);
        }

        public override void Dispose()
        {
            try
            {
                //解除事件绑定
                rbOneYearChart.MouseUp -= rbOneYearChart_MouseUp;
                rbOneYearChart.CheckedChanged -= rbOneYearChart_CheckedChanged;
                rbThreeYearChart.MouseUp -= rbOneYearChart_MouseUp;
                rbThreeYearChart.CheckedChanged -= rbOneYearChart_CheckedChanged;
                rbFiveYearChart.MouseUp -= rbOneYearChart_MouseUp;
                rbFiveYearChart.CheckedChanged -= rbOneYearChart_CheckedChanged;
                rbDateBetweenChart.MouseUp -= rbOneYearChart_MouseUp;
                rbDateBetweenChart.CheckedChanged -= rbOneYearChart_CheckedChanged;
                styleCombox.SelectedItemChanged -= styleCombox_SelectedItemChanged;
                timeCombox.SelectedItemChanged -= timeCombox_SelectedItemChanged;
                this.SelelctedItemChanged = null;
                this.ParamterChanged = null;
                base.Dispose();
            }
            catch
            {
            }
        }
        #endregion

        #region 委托和事件
        /// <summary>
        /// 样式选择委托
        /// </summary>
        /// <param name="id"></param>
        public delegate void SelelctedItemChangedHandler(int id);

        /// <summary>
        /// 样式选择委托事件
        /// </summary>
        public event SelelctedItemChangedHandler SelelctedItemChanged;

        /// <summary>
        /// 参数发生变化委托
        /// </summary>
        /// <param name="dateTimeList"></param>
        public delegate void ParamterChangedHandler(List<string>  dateTimeList);

        /// <summary>
        /// 参数发生变化事件
        /// </summary>
        public event ParamterChangedHandler ParamterChanged;
        #endregion
    }
}
