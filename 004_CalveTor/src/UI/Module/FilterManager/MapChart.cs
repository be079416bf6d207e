/*
 * Draws a range filter on a parent control: bars of per-bucket counts, a slider track with a start
 * and an end needle, two value boxes, an OK button and a hidden close button. Callers give a
 * default range through SetNumberDefultValue, SetDateTimeDefultValue or SetDefultValue, which
 * create currentMapValue, before assigning DicSource. The DicSource setter lays out bar positions
 * in pointXList and dicPointLine and then places both needles. Mouse handlers drag the needles
 * onto bar positions and copy bucket values into currentMapValue, and an inline editor takes typed
 * values. DrawBackground reads all of this shared state, and OK raises ButtonClick.
 */
using System;
using System.Drawing.Printing;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Resources;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.FilterManager.FilterForm;

namespace CalveTor.UI.Module.FilterManager
{
    /// <summary>
    /// 分布图控件类
    /// </summary>
    public class MapChart : ChartBase
    {
        #region 字段
        /// <summary>
        /// 关闭按钮控件
        /// </summary>
        private ButtonExChart close_button_control;
        /// <summary>
        /// 指针矩形
        /// </summary>
        private Rectangle btnRect = new Rectangle();
        /// <summary>
        /// Overall minimum, maximum and unit data for the current column, fetched from
        /// MapDataHelper.Intance.MapMinMaxValue each time DicSource is assigned; the needle
        /// placement methods clamp defaults against it.
        /// </summary>
        private MapValue minMaxMapValue = null;

        /// <summary>
        /// 开始图标
        /// </summary>
        private Rectangle start_drap_map_rect=new Rectangle();

        /// <summary>
        /// 结束图标
        /// </summary>
        private Rectangle end_drap_map_rect=new Rectangle();
        /// <summary>
        /// 正在移动的图标
        /// </summary>
        private Rectangle current_moving_rect=new Rectangle();

        /// <summary>
        /// 图片图标
        /// </summary>
        private Image drap_image=null;
        /// <summary>
        /// Which needle a drag is moving; None means no needle drag is in progress, and mouse moves
        /// are then ignored.
        /// </summary>
        enum MovingRect
        {
            Start,
            End,
            None
        }
        /// <summary>
        /// Chosen in OnMouseDown by hit-testing the needle rectangles and reset to None in
        /// OnMouseUp; while it is not None, DrawBackground copies current_moving_rect into the
        /// matching needle rectangle.
        /// </summary>
        private MovingRect moving_rect=MovingRect.None;
        /// <summary>
        /// 地图矩形
        /// </summary>
        private Rectangle map_rect=new Rectangle();
        /// <summary>
        /// 默认按钮矩形
        /// </summary>
        private Rectangle stringRect = new Rectangle();
        /// <summary>
        /// 开始字符串矩形
        /// </summary>
        private Rectangle startTimeRect = new Rectangle();
        /// <summary>
        /// 结束字符串矩形
        /// </summary>
        private Rectangle endTimeRect = new Rectangle();
        /// <summary>
        /// 滚动矩形
        /// </summary>
        private Rectangle image_back_rectangle = new Rectangle();
        /// <summary>
        /// 字典集合
        /// 键：x坐标、
        /// 集合：X轴值
        /// </summary>
        private Dictionary<MapValue, int> dicSource = null;

        /// <summary>
        /// 字典集合
        /// 键：x坐标、
        /// 最大最小值
        /// </summary>
        private Dictionary<int, MapValue> dicPointLine = new Dictionary<int, MapValue>();
        /// <summary>
        /// 鼠标移入移出
        /// </summary>
        private bool isMouseDown=false;
        /// <summary>
        /// Inline editor that OnMouseDown shows over the start or end value box; which box it
        /// serves is recognised only by comparing its Left with startTimeRect.Left or
        /// endTimeRect.Left, and its Result[0] is committed when a later mouse-down hides it.
        /// </summary>
        private BetweenUserControl between_user_control =null;

        /// <summary>
        /// 每个点对应的X坐标集合
        /// </summary>
        private List<int> pointXList = new List<int>();
        /// <summary>
        /// 最后X坐标
        /// </summary>
        private int lastX = 0;

        /// <summary>
        /// 指针按钮是否移入
        /// </summary>
        private bool isMouseHoverBtnOk = false;

        /// <summary>
        /// 指针按钮是否点击
        /// </summary>
        private bool isMouseClickBtnOk = false;
        /// <summary>
        /// 每列数据类型
        /// </summary>
        private Type colDataType;
        /// <summary>
        /// 小数位
        /// </summary>
        private int decPlace = 0;
        /// <summary>
        /// 是否为时间类型
        /// </summary>
        private bool isDate = false;
        /// <summary>
        /// 是否存在默认值
        /// </summary>
        private bool isHasDefaultValue = false;

        /// <summary>
        /// 当前默认选中值对象
        /// </summary>
        private MapValue currentMapValue = null;

        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pControl">显示容器</param>
        public MapChart(Control pControl)
        {
            // The parent is used at once, with no null check: it hosts the inline editor and the
            // close button, and the Contains check keeps the editor from being added to it twice.
            ParentControl = pControl;
            drap_image = ImageIconManager.Drap_Needle_Image;
            between_user_control = new BetweenUserControl()
            {
                Visible = false
            };
            // The starting editor size scales with DPI; OnMouseDown resizes it later to fit the
            // clicked value box.
            between_user_control.Size = new Size(DPIHelper.Instance.GetDPIValue(110), DPIHelper.Instance.GetDPIValue(21));
            // Showing or hiding the editor triggers a redraw through this handler, and Tab
            // notifications from it are forwarded to TabKeys.
            between_user_control.VisibleChanged += between_user_control_VisibleChanged;
            between_user_control.TabKeyChanged += between_user_control_TabKeyChanged;
            if (!ParentControl.Contains(between_user_control))
                ParentControl.Controls.Add(between_user_control);
            
            IniCloseBtn();
        }
        /// <summary>
        /// 关闭按钮
        /// </summary>
        private void IniCloseBtn()
        {
            // The close button starts hidden, uses the Map images for its normal, hover and click
            // states and is added to the base class's Charts collection; SetCloseBtnVisible shows
            // it and OnSizeChanged positions it.
            close_button_control = new ButtonExChart(ParentControl)
            {
                ID = "close",
                BackImage = ImageIconManager.Map_normal_Image,
                MouseClickImage = ImageIconManager.Map_Click_Image,
                MouseHoverImage = ImageIconManager.Map_Click_Image,
                Visible = false
            };
            close_button_control.Size = new Size(15, 15);
            close_button_control.ButtonClick += buttonContainer_ButtonClick;
            Charts.Add(close_button_control);
        }

        private void buttonContainer_ButtonClick(object sender, MouseEventArgs e)
        {
            // Raised with no arguments; nothing happens when no handler is attached.
            if (null != CloseClickEvent)
                CloseClickEvent();
        }
        #endregion

        #region 事件
        /// <summary>
        /// Forwards the editor's Tab key notification to TabKeys.
        /// </summary>
        void between_user_control_TabKeyChanged()
        {
            TabKeys();
        }

        /// <summary>
        /// The redraw is skipped while a needle is being dragged, since OnMouseMove already
        /// invalidates on every move.
        /// </summary>
        void between_user_control_VisibleChanged(object sender, EventArgs e)
        {
            if (isMouseDown && moving_rect != MovingRect.None)
                return;
            InvalidateRegion(this);
        }

        /// <summary>
        /// 关闭鼠标扫过的输入框 
        /// </summary>
        public void CloseControl(Point location)
        {
            // The bounds test uses strict comparisons, so a point lying exactly on the editor's
            // edge counts as outside and hides it; a point strictly inside keeps it open.
            if (between_user_control != null && between_user_control.Visible)
            {
                if (location.X > between_user_control.Left && location.X < between_user_control.Right && location.Y < between_user_control.Bottom && location.Y > between_user_control.Top)
                {

                }
                else
                {

                    between_user_control.Visible = false;
                }
            }
        }
        /// <summary>
        /// TAB键获得想像 
        /// </summary>
        public void TabKeys()
        {
        }
        #endregion

        #region 数据处理
        /// <summary>
        /// 通过数值返回X起始点坐标
        /// </summary>
        private int GetStartXForNumeric(double strValue)
        {
            // Maps a raw numeric value to a needle left x using the bar layout from DicSource.
            // Without laid-out buckets, as after an empty DicSource, it falls back to the left
            // edge of the start value box; minMaxMapValue must be set for the other cases.
            int startX = 0;

            //点击后清除了数据
            if (dicPointLine.Count == 0)
                return startTimeRect.Left;
            //小于最小值返回最小位置
            if (strValue <= minMaxMapValue.MinDouble)
            {
                // At or below the minimum the needle is centred on the first bar by subtracting
                // half the hover needle image width.
                startX = pointXList[0] - ImageIconManager.Drap_Needle_Hover_Image.Width / 2;
            }
            //大于最大值返回最大值位置
            else if (strValue >= minMaxMapValue.MaxDouble)
            {
                // At or above the maximum the last bar x is returned without the half-width
                // offset; SetDefultRectForNumeric subtracts it afterwards for the end needle when
                // that needle is not clamped to an edge.
                startX = pointXList[pointXList.Count - 1];
            }
            else
            {
                bool isFindRight = false;
                // The first bucket whose range holds the value wins, with both bounds inclusive,
                // so a value on a shared boundary goes to the lower bucket: with buckets 0–10 at x
                // 10 and 10–20 at x 39, the value 10 lands at x 10 and 15 at x 39, each minus half
                // the needle width.
                foreach (int point in dicPointLine.Keys)
                {
                    // Bucket bounds are compared after rounding them to two decimals through N2
                    // formatting.
                    double value = Convert.ToDouble(dicPointLine[point].SDouble.ToString("N2"));
                    double value2 = Convert.ToDouble(dicPointLine[point].EDouble.ToString("N2"));
                    if (strValue < value || strValue > value2)
                        continue;
                    startX = point - ImageIconManager.Drap_Needle_Hover_Image.Width / 2;
                    isFindRight = true;
                    break;
                }
                // A value inside the overall range that no bucket holds, such as one in a gap
                // between bucket ranges, is placed at the last bar x.
                if (!isFindRight)
                    startX = pointXList[pointXList.Count - 1];
            }
            return startX;
        }

        /// <summary>
        /// 默认矩形位置
        /// </summary>
        private void SetDefultRectForNumeric()
        {
            //默认值
            if (isHasDefaultValue)
            {
                // With a caller default, a start that is the double.MinValue sentinel or lies
                // below the rounded minimum takes the minimum's unit; only the sentinel is
                // replaced by the minimum itself, so a too-small explicit start keeps its value
                // while its needle goes to the first bar. SuDouble is the raw start divided by the
                // unit value, or 0 when the unit value is 0.
                if (currentMapValue.SDouble == double.MinValue ||
                    currentMapValue.SDouble < Math.Round(minMaxMapValue.MinDouble, 2))
                {//存储开始值小于最小值时，取最小值
                    if (currentMapValue.SDouble == double.MinValue)
                        currentMapValue.SDouble = minMaxMapValue.MinDouble;
                    currentMapValue.UnitString = minMaxMapValue.UnitString;
                    currentMapValue.UnitValue = minMaxMapValue.UnitValue;
                    currentMapValue.SuDouble = currentMapValue.UnitValue == 0 ? 0 : currentMapValue.SDouble / currentMapValue.UnitValue;
                }
                // The end side mirrors this: a double.MinValue or double.MaxValue sentinel becomes
                // the maximum, and any end at or above the rounded maximum takes the maximum's end
                // unit.
                if (currentMapValue.EDouble == double.MinValue ||
                    currentMapValue.EDouble >= Math.Round(minMaxMapValue.MaxDouble, 2))
                {//存储结束值大于最大值时，取最大值
                    if (currentMapValue.EDouble == double.MinValue ||
                        currentMapValue.EDouble == double.MaxValue)
                        currentMapValue.EDouble = minMaxMapValue.MaxDouble;
                    currentMapValue.EndUnitValue = minMaxMapValue.EndUnitValue;
                    currentMapValue.EndUnitString = minMaxMapValue.EndUnitString;
                    currentMapValue.EuDouble = currentMapValue.EndUnitValue == 0 ? 0 : currentMapValue.EDouble / currentMapValue.EndUnitValue;
                }
            }
            else
            {//没有默认值取最大最小值
                // Without a default the full range is selected; display values are raw values
                // divided by the unit value, or the raw value itself when the unit value is 0, so
                // a unit value of 10000 shows a raw maximum of 25000 as 2.50.
                currentMapValue.UnitString = minMaxMapValue.UnitString;
                currentMapValue.UnitValue = minMaxMapValue.UnitValue;
                currentMapValue.EndUnitString = minMaxMapValue.EndUnitString;
                currentMapValue.EndUnitValue = minMaxMapValue.EndUnitValue;
                currentMapValue.SDouble = minMaxMapValue.MinDouble;
                currentMapValue.EDouble = minMaxMapValue.MaxDouble;
                currentMapValue.SuDouble = minMaxMapValue.UnitValue == 0 ? currentMapValue.SDouble : currentMapValue.SDouble / currentMapValue.UnitValue;
                currentMapValue.EuDouble = minMaxMapValue.EndUnitValue == 0 ? currentMapValue.EDouble : currentMapValue.EDouble / currentMapValue.EndUnitValue;
            }

            int startX = GetStartXForNumeric(currentMapValue.SDouble);
            // Needles sit on the slider track: their top is the track bottom minus the image
            // height plus 6, and the end needle reuses this top and size.
            start_drap_map_rect = new Rectangle(startX, image_back_rectangle.Bottom - drap_image.Height + 6, drap_image.Width, drap_image.Height);

            // An end below the start is reset to the maximum before the end needle is placed.
            if (currentMapValue.EDouble < currentMapValue.SDouble)
            {
                currentMapValue.EDouble = minMaxMapValue.MaxDouble;
                currentMapValue.EuDouble = minMaxMapValue.EndUnitValue == 0 ? 0 : currentMapValue.EDouble / currentMapValue.EndUnitValue;
            }

            // The end needle left is found the same way, then forced to the last bar if it would
            // lie left of the start needle.
            int endX = GetStartXForNumeric(currentMapValue.EDouble);
            if (endX < startX)
                endX = pointXList[pointXList.Count - 1];
            // isFirstEndX records that endX was clamped to the right or left edge; only an
            // unclamped endX has half the needle width subtracted. Example with lastX 290, a 12 px
            // hover image and 290 inside the right bound: an end at the maximum gives 290, minus 6
            // is 284, and GetLastLeft keeps 284.
            bool isFirstEndX = false;
            int imageStartX = ImageIconManager.Drap_Needle_Hover_Image.Width / 2;
            //第二根针超出图的右边界
            if (endX > Right - imageStartX)
            {
                isFirstEndX = true;
                endX = Right - imageStartX;
            }
            //超出图的左边界
            if (endX < imageStartX)
            {
                isFirstEndX = true;
                endX = DPIHelper.Instance.GetDPIValue(-2);
            }
            if (!isFirstEndX)
                endX -= imageStartX;
           
            endX =GetLastLeft(endX);

            end_drap_map_rect = new Rectangle(endX, start_drap_map_rect.Top, start_drap_map_rect.Width, start_drap_map_rect.Height);
        }
        /// <summary>
        /// 最后一个X坐标位置
        /// </summary>
        /// <param name="endX"></param>
        /// <returns></returns>
        private int GetLastLeft(int endX)
        {
            // Caps a needle left edge so the needle centres no further right than the last bar:
            // with lastX 290 and a 12 px hover image the cap is 284, so 300 becomes 284 while 250
            // is returned unchanged.
            int lastLeft = lastX - ImageIconManager.Drap_Needle_Hover_Image.Width / 2;
            return endX > lastLeft ? lastLeft : endX;
        }
        /// <summary>
        /// 通过时间返回X起始点坐标
        /// </summary>
        private int GetLeftXForDateTime(DateTime strValue)
        {
            // Date counterpart of GetStartXForNumeric, with the same empty, minimum and maximum
            // cases and inclusive bucket bounds; unlike the numeric version, a date inside the
            // range that no bucket holds leaves the result at 0.
            int startX = 0;
            //点击后清除了数据
            if (dicPointLine.Count == 0)
                return startTimeRect.Left;
            DateTime minValue = minMaxMapValue.MinDateTime;
            DateTime maxValue = minMaxMapValue.MaxDateTime;

            if (strValue <= minValue)
            {
                startX = pointXList[0] - ImageIconManager.Drap_Needle_Hover_Image.Width / 2;
            }
            else if (strValue >= maxValue)
            {
                startX = pointXList[pointXList.Count - 1];
            }
            else
            {
                foreach (int point in dicPointLine.Keys)
                {
                    DateTime value = dicPointLine[point].SDateTime;
                    DateTime value2 = dicPointLine[point].EDateTime;
                    if (strValue >= value && strValue <= value2)
                    {
                        startX = point - ImageIconManager.Drap_Needle_Hover_Image.Width / 2;
                        break;
                    }
                }
            }
            return startX;
        }

        /// <summary>
        /// 时间初始位置
        /// </summary>
        private void SetDefultRectForDate()
        {
            // Without a caller default the needles span the full date range. With one, a date
            // whose Year is 1, as default(DateTime) or a failed DateTime.TryParse in
            // SetDefultValue leaves it, is treated as unset and replaced by the minimum or
            // maximum.
            if (!isHasDefaultValue)
            {
                //最小最大值，初始化默认显示值
                currentMapValue.SDateTime = minMaxMapValue.MinDateTime;
                currentMapValue.EDateTime = minMaxMapValue.MaxDateTime;
            }
            else
            {
                if (currentMapValue.SDateTime.Year == 1)
                    currentMapValue.SDateTime = minMaxMapValue.MinDateTime;
                if (currentMapValue.EDateTime.Year == 1)
                    currentMapValue.EDateTime = minMaxMapValue.MaxDateTime;
            }

            int startX = GetLeftXForDateTime(currentMapValue.SDateTime);

            // The start needle is put at -2 when its computed left is less than half a needle
            // width; its top uses a DPI-scaled offset, unlike the fixed offset in the numeric
            // layout.
            start_drap_map_rect = new Rectangle(startX < ImageIconManager.Drap_Needle_Hover_Image.Width / 2 ? -2 : startX,
                                                image_back_rectangle.Bottom - drap_image.Height + DPIHelper.Instance.GetDPIValue(2)+4,
                                                drap_image.Width,
                                                drap_image.Height);
            //结束值小于开始值优化为最大值
            if (currentMapValue.EDateTime < currentMapValue.SDateTime)
                currentMapValue.EDateTime = minMaxMapValue.MaxDateTime;
            // The end date is capped by GetLastLeft, which also centres a maximum date on the last
            // bar, since GetLeftXForDateTime returns the last bar x unadjusted in that case.
            int endX = GetLeftXForDateTime(currentMapValue.EDateTime);
            endX = GetLastLeft(endX);
            end_drap_map_rect = new Rectangle(endX, start_drap_map_rect.Top, start_drap_map_rect.Width, start_drap_map_rect.Height);
        }

        /// <summary>
        /// Bucket counts keyed by bucket: each MapValue key is one bar and its int value is the
        /// count that sets the bar height. Assigning it lays out the bars and places both needles,
        /// so the rectangles from OnSizeChanged and a currentMapValue from a Set...DefultValue call
        /// must already exist; a later resize does not move the stored bar positions.
        /// </summary>
        public Dictionary<MapValue, int> DicSource
        {
            get
            {
                return dicSource;
            }
            set
            {
                // The min/max snapshot is refreshed before the null check, so even assigning null
                // replaces it; null then keeps the previous bar positions and needles.
                minMaxMapValue = MapDataHelper.Intance.MapMinMaxValue;
                dicSource = value;
                if (value == null)
                    return;
                // Bar spacing is the bar area width divided by the number of gaps, at least 2 px.
                // Example: map_rect.Left 10, map_rect.Width 290, chart Width 300 and 11 buckets
                // give a step of 290 / 10 = 29, starting from 10 / 2 = 5.
                int startX = map_rect.Left / 2;
                int width = 0;

                //数据比宽度少取默认最小宽度
                if (dicSource.Count - 1 > 0)
                    width = map_rect.Width / (dicSource.Count - 1);
                if (width == 0)
                    width = 2;
                if (width == 1)
                    width++;
                //移除多余项
                dicPointLine.Clear();
                pointXList.Clear();
                // When the bars fit well inside the chart the start is shifted right by half the
                // free space to centre them; in the example 5 + 29 * 11 = 324 is not below 300 -
                // 20, so there is no shift, and the start is then raised to map_rect.Left, 10.
                int lastStartX = startX + width * dicSource.Count;
                //计算起始X坐标
                if (lastStartX < Width - map_rect.Left * 2)
                {
                    int supplementWidth = (Width - lastStartX) / 2;
                    startX += supplementWidth;
                }
                if (startX < map_rect.Left)
                    startX = map_rect.Left;
                // Positions advance by the step and are clamped at Width - map_rect.Left, giving
                // 10, 39, 68 … 271 and then 290 in the example. When many buckets overflow,
                // several share the clamped x: pointXList keeps every x, but dicPointLine keeps
                // only the first bucket at each x.
                foreach (MapValue point in dicSource.Keys)
                {
                    pointXList.Add(startX);
                    //X点位置保存
                    if (!dicPointLine.ContainsKey(startX))
                        dicPointLine.Add(startX, point);
                    startX += width;
                    //X坐标最大值
                    if (startX > Width - map_rect.Left)
                        startX = Width - map_rect.Left;

                }
                //最后X坐标
                if (pointXList.Count > 0)
                    lastX = pointXList[pointXList.Count - 1];
                //指针默认值
                if (isDate)
                    SetDefultRectForDate();
                else
                    SetDefultRectForNumeric();
                InvalidateRegion(this);

            }
        }
        #endregion

        #region 外部方法
        /// <summary>
        /// 设定默认值
        /// </summary>
        /// <param name="startNum">最小值</param>
        /// <param name="endNum">最大值</param>
        public void SetNumberDefultValue(double startNum, double endNum,bool isHasDefualtValue)
        {
            // Hides an open editor without committing its value, reuses or creates currentMapValue
            // and switches to numeric mode. The stored values move the needles only at the next
            // DicSource assignment, where the layout methods read them; without a default the
            // stored start and end are left as they were.
            if (between_user_control.Visible)
                between_user_control.Visible = false;
            if (currentMapValue == null)
                currentMapValue = new MapValue();
            isDate = false;
            isHasDefaultValue = isHasDefualtValue;
            if (isHasDefaultValue)
            {
                currentMapValue.SDouble = startNum;
                currentMapValue.EDouble = endNum;
                MapDataHelper.Intance.SetUnit(currentMapValue);
            }
        }

        /// <summary>
        /// 设定默认值
        /// </summary>
        /// <param name="startDateTime">开始时间</param>
        /// <param name="endDateTime">结束时间</param>
        /// <param name="isHasDefualtValue">是否有默认值</param>
        public void SetDateTimeDefultValue(DateTime startDateTime, DateTime endDateTime, bool isHasDefualtValue)
        {
            // Date counterpart: hides the editor, switches to date mode and stores the dates only
            // when a default is given; no unit handling applies to dates.
            if (between_user_control.Visible)
                between_user_control.Visible = false;
            if (currentMapValue == null)
                currentMapValue = new MapValue();
            isDate = true;
            isHasDefaultValue = isHasDefualtValue;
            if (isHasDefualtValue)
            {
                currentMapValue.SDateTime = startDateTime;
                currentMapValue.EDateTime = endDateTime;
            }
        }

        /// <summary>
        /// 用于初始化，设定默认值
        /// </summary>
        public void SetDefultValue(string strStart, string strEnd, bool isDateTime = false)
        {
            // Always starts from a fresh MapValue, dropping earlier unit fields, and leaves
            // isHasDefaultValue at its previous setting. A string that fails to parse leaves 0 for
            // numbers, which is not the double.MinValue sentinel, or a Year-1 date, which
            // SetDefultRectForDate treats as unset.
            isDate = isDateTime;
            currentMapValue = new MapValue();
            if (isDate)
            {
                DateTime startDate = new DateTime();
                DateTime.TryParse(strStart, out startDate);
                DateTime endDate = new DateTime();
                DateTime.TryParse(strEnd, out endDate);
                currentMapValue.SDateTime = startDate;
                currentMapValue.EDateTime = endDate;
            }
            else
            {
                double start = 0;
                double end = 0;
                // The parsed numbers are stored as the start and end values of currentMapValue.
                double.TryParse(strStart, out start);
                double.TryParse(strEnd, out end);
                currentMapValue.SDouble = start;
                currentMapValue.EDouble = end;
            }
            //输入框关闭
            if (between_user_control.Visible)
            {
                between_user_control.Visible = false;

            }

        }
        /// <summary>
        /// 最大最小值集合
        /// </summary>
        public List<MapValue> MinMaxList { get; set; }
        /// <summary>
        /// 设定数据类型及小数位
        /// </summary>
        public Type ColDataType
        {
            get
            {
                return colDataType;
            }
            set
            {
                // double and float columns get 4 decimal places in the editor; any other type
                // leaves decPlace as it was, which is 0 unless an earlier assignment set 4.
                colDataType = value;
                if (colDataType == typeof(double) || colDataType == typeof(float))
                    decPlace = 4;
                between_user_control.SetDecimalPlaces(decPlace);
            }
        }
        /// <summary>
        /// 设定关闭按钮可见性
        /// </summary>
        /// <param name="isVisible"></param>
        public void SetCloseBtnVisible(bool isVisible)
        {
            // Only toggles visibility; the button's position comes from OnSizeChanged.
            close_button_control.Visible = isVisible;
        }
        #endregion

        #region 绘图

        /// <summary>
        /// 绘制分布图
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            //背景
            base.DrawBackground(graphics);
            // Paints in layers: title strip and caption, slider track gradient, lower panel, value
            // boxes and their text, OK button, then, only with at least two buckets, the bars,
            // needles and the dark range strip between the needles. In numeric mode
            // currentMapValue must be non-null, because its unit strings are read before any data
            // check.
            Pen borderPen = PenManager.Pen_153_153_153;
            graphics.DrawLine(borderPen, Left, Top, Right, Top);
            graphics.DrawLine(borderPen, Left, Top, Left, Bottom);
            //左上分布
            Rectangle rect = new Rectangle(Left+1, Top+1, Width-1, DPIHelper.Instance.GetDPIValue(28));
            graphics.FillRectangle(BrushManager.Brush_247_247_247, rect);

            //分布图字符串
            graphics.DrawString("分布图", FontManager.CurrentFont.Font12B, BrushManager.Brush_73_73_73, stringRect, FontHelper.GetStringFormat(FontHelper.Anthor.Center));

            //下边
            graphics.DrawLine(borderPen, Left, stringRect.Height, Right, stringRect.Height);

            //滚动条背景色
            LinearGradientBrush linearBrush = new LinearGradientBrush(image_back_rectangle, ColorThemeManager.CurrentColorTheme.Color_232_232_232, ColorThemeManager.CurrentColorTheme.Color_214_214_214, LinearGradientMode.Vertical);
            graphics.FillRectangle(linearBrush, image_back_rectangle);
            graphics.DrawLine(PenManager.Pen_153_153_153, image_back_rectangle.Left, image_back_rectangle.Top, image_back_rectangle.Right, image_back_rectangle.Top);
            graphics.DrawLine(PenManager.Pen_153_153_153, image_back_rectangle.Left, image_back_rectangle.Bottom, image_back_rectangle.Right, image_back_rectangle.Bottom);

            Rectangle rect1 = new Rectangle(Left + 1, image_back_rectangle.Bottom + 1, Width - 1, Height - image_back_rectangle.Bottom);
            graphics.FillRectangle(BrushManager.Brush_247_247_247, rect1);


            // Numeric value boxes lose 16 px on the right when a unit string exists, leaving room
            // for the unit label drawn beside them; date boxes keep the full width.
            Rectangle startBtnRect = startTimeRect;
            Rectangle endBtnRect = endTimeRect;
            if (!isDate)
            {
                if (!string.IsNullOrEmpty(currentMapValue.UnitString))
                    startBtnRect = new Rectangle(startTimeRect.Left, startTimeRect.Top, startTimeRect.Width - 16, startTimeRect.Height);
                if (!string.IsNullOrEmpty(currentMapValue.EndUnitString))
                    endBtnRect = new Rectangle(endTimeRect.Left, endTimeRect.Top, endTimeRect.Width - 16, endTimeRect.Height);
            }

            if (isDate)
            {
                graphics.DrawRectangle(borderPen, startTimeRect);
                graphics.DrawRectangle(borderPen, endTimeRect);
            }
            else
            {
                graphics.DrawRectangle(borderPen, startBtnRect);
                graphics.DrawRectangle(borderPen, endBtnRect);
            }
            //时间
            if (dicSource != null && dicSource.Count > 0)
            {
                // Dates show as yyyy-MM-dd aligned left; numbers show the unit-scaled SuDouble and
                // EuDouble, not the raw values, with two decimals aligned right.
                graphics.DrawString(isDate ? currentMapValue.SDateTime.ToString("yyyy-MM-dd") : currentMapValue.SuDouble.ToString("N2"),//格式化
                                    FontHelper.GetCurrentFont(), BrushManager.Brush_73_73_73, startBtnRect, FontHelper.GetStringFormat(isDate ? FontHelper.Anthor.Left : FontHelper.Anthor.Right));
                graphics.DrawString(isDate ? currentMapValue.EDateTime.ToString("yyyy-MM-dd") : currentMapValue.EuDouble.ToString("N2"),//格式化
                                    FontHelper.GetCurrentFont(), BrushManager.Brush_73_73_73, endBtnRect, FontHelper.GetStringFormat(isDate ? FontHelper.Anthor.Left : FontHelper.Anthor.Right));
                if (!isDate)
                {
                    if (!string.IsNullOrEmpty(currentMapValue.UnitString))
                    {
                        // The unit label sits 2 px right of the narrowed box in a DPI-scaled 16 px
                        // slot.
                        Rectangle rect2 = new Rectangle(startBtnRect.Right +2,startBtnRect.Top+1, DPIHelper.Instance.GetDPIValue(16), startBtnRect.Height);
                        graphics.DrawString(currentMapValue.UnitString, FontHelper.GetCurrentFont(), BrushManager.Brush_73_73_73, rect2, FontHelper.GetStringFormat(FontHelper.Anthor.Right));
                    }
                    if (!string.IsNullOrEmpty(currentMapValue.EndUnitString))
                    {
                        Rectangle rect2 = new Rectangle(endBtnRect.Right + 2, endBtnRect.Top + 1, DPIHelper.Instance.GetDPIValue(16), endBtnRect.Height);
                        graphics.DrawString(currentMapValue.EndUnitString, FontHelper.GetCurrentFont(), BrushManager.Brush_73_73_73, rect2, FontHelper.GetStringFormat(FontHelper.Anthor.Right));
                    }
                }
            }

            //按钮
            Image btnImage = isMouseHoverBtnOk ? ImageIconManager.Button_Moving_Image : ImageIconManager.Button_Normal_Image;
            // The pressed image outranks the hover image for the OK button; OnMouseUp clears both
            // flags.
            if (isMouseClickBtnOk)
                btnImage = ImageIconManager.Button_Click_Image;
            graphics.DrawImage(btnImage, btnRect);
            graphics.DrawString("确定", FontHelper.GetCurrentFont(false, true), BrushManager.Brush_73_73_73, new Rectangle(btnRect.Left, btnRect.Top+1, btnRect.Width, btnRect.Height), FontHelper.GetStringFormat(FontHelper.Anthor.Center));

            graphics.DrawLine(borderPen, Right - 1, Top, Right - 1, Bottom);

            //没图像数据返回
            if (dicSource == null || dicSource.Count < 2)
                return;
            //数据比宽度少取默认最小宽度
            int width = map_rect.Width / (dicSource.Count - 1);
            if (width == 0)
                width = 1;
            if (width == 1)
                width++;
            // One vertical line per entry of pointXList; positions clamped together look up the
            // same bucket through dicPointLine and draw the same line again.
            for (int i = 0; i < pointXList.Count; i++)
            {
                int x = pointXList[i];
                MapValue point = dicPointLine[x];

                // Bar height is the count minus a third of it in integer math, so 90 gives 90 - 30
                // = 60 px up from map_rect.Bottom; anything taller than the bar area is drawn up
                // to its top.
                int height = dicSource[point] - dicSource[point] / 3;///3是底部宽度
                int pointHeight = height > map_rect.Height ? map_rect.Top : map_rect.Bottom - height;
                graphics.DrawLine(PenManager.Pen_79_135_222, new Point(x, pointHeight), new Point(x, map_rect.Bottom));
            }

            Image startImage = ImageIconManager.Drap_Needle_Image;
            Image endImage = ImageIconManager.Drap_Needle_Image;
            // During a drag the moving needle's rectangle is committed here from
            // current_moving_rect, and that needle uses the click image while the button is held
            // or the hover image otherwise.
            switch (moving_rect)
            {
                case MovingRect.Start:
                    start_drap_map_rect = current_moving_rect;
                    startImage = isMouseDown ? ImageIconManager.Drap_Needle_Click_Image : ImageIconManager.Drap_Needle_Hover_Image;
                    break;
                case MovingRect.End:
                    end_drap_map_rect = current_moving_rect;
                    endImage = isMouseDown ? ImageIconManager.Drap_Needle_Click_Image : ImageIconManager.Drap_Needle_Hover_Image;
                    break;
            }
            graphics.DrawImage(startImage, start_drap_map_rect);
            graphics.DrawImage(endImage, end_drap_map_rect);

            //滚动条背景色
            LinearGradientBrush linearBrush1 = new LinearGradientBrush(image_back_rectangle, ColorThemeManager.CurrentColorTheme.Color_83_83_83, ColorThemeManager.CurrentColorTheme.Color_70_70_70, LinearGradientMode.Vertical);
            // The range strip runs from 2 px left of the start needle's right edge to 3 px past
            // the end needle's left edge and is 4 px tall: start right 40 and end left 100 give x
            // 38 and width 65.
            Rectangle rect3 = new Rectangle(start_drap_map_rect.Right - 2, image_back_rectangle.Top + DPIHelper.Instance.GetDPIValue(3), end_drap_map_rect.Left - start_drap_map_rect.Right + 5, 4);
            graphics.FillRectangle(linearBrush1, rect3);

        }
        #endregion

        #region 鼠标事件
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            isMouseDown = true;
            moving_rect = MovingRect.None;

            // The start needle is hit-tested first and the end needle second, so where they
            // overlap the end needle is picked, unless the press is at or right of lastX, which
            // picks the start needle, or at or left of map_rect.Left, which picks the end needle.
            bool isStartHover = false;
            //标记是否在移动最小点
            if (e.X >= start_drap_map_rect.Left && e.X <= start_drap_map_rect.Right && e.Y >= start_drap_map_rect.Top && e.Y <= start_drap_map_rect.Bottom)
            {
                isStartHover = true;
                moving_rect = MovingRect.Start;
                current_moving_rect = start_drap_map_rect;
            }
            bool isEndHover = false;
            if (e.X >= end_drap_map_rect.Left && e.X <= end_drap_map_rect.Right && e.Y >= end_drap_map_rect.Top && e.Y <= end_drap_map_rect.Bottom)
            {
                isEndHover = true;
                moving_rect = MovingRect.End;
                current_moving_rect = end_drap_map_rect;
            }
            if (isStartHover && isEndHover)
            {
                if (e.X >= lastX)
                {
                    moving_rect = MovingRect.Start;
                    current_moving_rect = start_drap_map_rect;
                }
                if (e.X <= map_rect.Left)
                {
                    moving_rect = MovingRect.End;
                    current_moving_rect = end_drap_map_rect;
                }

            }
            // An open editor is committed before the click is handled: it is hidden, and its
            // Result[0] becomes the start or end value depending on which box its Left matches.
            // Numbers typed in display units are multiplied back by the unit value, so 2.5 with a
            // unit value of 10000 stores 25000, and the matching needle moves to the new value.
            if (between_user_control.Visible)
            {
                between_user_control.Visible = false;
                if (between_user_control.Left == startTimeRect.Left)
                {
                    if (isDate)
                    {
                        currentMapValue.SDateTime = Convert.ToDateTime(between_user_control.Result[0]);

                        int imageStartX = GetLeftXForDateTime(currentMapValue.SDateTime);
                        start_drap_map_rect = new Rectangle(imageStartX,
                                                            start_drap_map_rect.Top,
                                                            start_drap_map_rect.Width,
                                                            start_drap_map_rect.Height);
                    }
                    else
                    {
                        currentMapValue.SuDouble = Convert.ToDouble(between_user_control.Result[0]);
                        currentMapValue.SDouble = currentMapValue.UnitValue == 0 ? currentMapValue.SuDouble : currentMapValue.SuDouble * currentMapValue.UnitValue;
                        int imageStartX = GetStartXForNumeric(currentMapValue.SDouble);
                        start_drap_map_rect = new Rectangle(imageStartX < ImageIconManager.Drap_Needle_Hover_Image.Width / 2 ? -2 : imageStartX,
                                                            start_drap_map_rect.Top,
                                                            start_drap_map_rect.Width,
                                                            start_drap_map_rect.Height);
                    }
                }
                if (between_user_control.Left == endTimeRect.Left)
                {

                    if (isDate)
                    {
                        currentMapValue.EDateTime = Convert.ToDateTime(between_user_control.Result[0]);

                        int imageStartX = GetLeftXForDateTime(currentMapValue.EDateTime);
                        // An end needle set from a typed value is capped by GetLastLeft and put at
                        // -2 when its left would be less than half a needle width.
                        imageStartX=GetLastLeft(imageStartX);

                        end_drap_map_rect = new Rectangle(imageStartX < ImageIconManager.Drap_Needle_Hover_Image.Width / 2 ? -2 : imageStartX,
                                                            start_drap_map_rect.Top,
                                                            start_drap_map_rect.Width,
                                                            start_drap_map_rect.Height);
                    }
                    else
                    {
                        currentMapValue.EuDouble = Convert.ToDouble(between_user_control.Result[0]);
                        currentMapValue.EDouble = currentMapValue.EndUnitValue == 0 ? currentMapValue.EuDouble : currentMapValue.EuDouble * currentMapValue.EndUnitValue;
                        int imageStartX = GetStartXForNumeric(currentMapValue.EDouble);
                        imageStartX = GetLastLeft(imageStartX);
                        end_drap_map_rect = new Rectangle(imageStartX < ImageIconManager.Drap_Needle_Hover_Image.Width / 2 ? -2 : imageStartX,
                                                            start_drap_map_rect.Top,
                                                            start_drap_map_rect.Width,
                                                            start_drap_map_rect.Height);
                    }
                }
            }

            // A press inside a value box opens the editor over it, narrowed by 16 px when a unit
            // label is shown, and seeds it with the current display value: the date as yyyy-MM-dd
            // or the unit-scaled number.
            if (e.X >= startTimeRect.Left && e.X <= startTimeRect.Right && e.Y >= startTimeRect.Top && e.Y <= startTimeRect.Bottom)
            {
                between_user_control.Location = new Point(startTimeRect.Left, startTimeRect.Top);
                between_user_control.Visible = true;
                int reWidth = string.IsNullOrEmpty(currentMapValue.UnitString) ? 0 : 16;
                between_user_control.Size = new Size(startTimeRect.Width + 1 - reWidth, startTimeRect.Height + 1);
                if (isDate)
                {
                    between_user_control.SetControlType(BetweenUserControl.ShowControlType.DateTime, currentMapValue.SDateTime.ToString("yyyy-MM-dd"));
                }
                else
                {
                    between_user_control.SetControlType(BetweenUserControl.ShowControlType.NumericUp, currentMapValue.SuDouble.ToString());
                }
                
            }
            else if (e.X >= endTimeRect.Left && e.X <= endTimeRect.Right && e.Y >= endTimeRect.Top && e.Y <= endTimeRect.Bottom)
            {
                between_user_control.Location = new Point(endTimeRect.Left, endTimeRect.Top);
                between_user_control.Visible = true;
                int reWidth = string.IsNullOrEmpty(currentMapValue.EndUnitString) ? 0 : 16;
                between_user_control.Size = new Size(endTimeRect.Width + 1 - reWidth, endTimeRect.Height + 1);
                if (isDate)
                {
                    between_user_control.SetControlType(BetweenUserControl.ShowControlType.DateTime, currentMapValue.EDateTime.ToString("yyyy-MM-dd"));
                }
                else
                {
                    between_user_control.SetControlType(BetweenUserControl.ShowControlType.NumericUp, currentMapValue.EuDouble.ToString());
                }
                
            }
            else
            {
                if (between_user_control.Visible)
                {
                    if (between_user_control.Left == endTimeRect.Left)
                    {
                        //裁断三个点的位置
                        if (isDate)
                        {
                            currentMapValue.EDateTime = Convert.ToDateTime(between_user_control.Result[0]);
                        }
                        else
                        {
                            currentMapValue.EuDouble = Convert.ToDouble(between_user_control.Result[0]);
                            currentMapValue.EDouble = currentMapValue.EndUnitValue == 0 ? currentMapValue.EuDouble : currentMapValue.EuDouble * currentMapValue.EndUnitValue;
                        }

                    }
                    if (between_user_control.Left == startTimeRect.Left)
                    {
                        if (isDate)
                            currentMapValue.SDateTime = Convert.ToDateTime(between_user_control.Result[0]);
                        else
                        {
                            currentMapValue.SuDouble = Convert.ToDouble(between_user_control.Result[0]);
                            currentMapValue.SDouble = currentMapValue.UnitValue == 0 ? currentMapValue.SuDouble : currentMapValue.SuDouble * currentMapValue.UnitValue;
                        }

                    }

                    between_user_control.Visible = false;
                }

            }
            // A press on the OK button marks it pressed for drawing and raises ButtonClick at
            // once, on press rather than on release.
            if (btnRect.Contains(e.Location))
            {
                isMouseClickBtnOk = true;
                ButtonOkClick();
            }
            InvalidateRegion(this);
        }

        /// <summary>
        /// Reports the range to the ButtonClick handler, if any: dates as yyyy-MM-dd strings,
        /// numbers as raw values rounded to two decimals. An end that rounds below the start gets
        /// 0.01 added, so start 3.00 and end 2.99 report an end of about 3.00.
        /// </summary>
        private void ButtonOkClick()
        {
            if (null != ButtonClick)
            {
                object start = null;
                object end = null;
                if (isDate)
                {
                    start = currentMapValue.SDateTime.ToString("yyyy-MM-dd");
                    end = currentMapValue.EDateTime.ToString("yyyy-MM-dd");
                }
                else
                {
                    double startValue = Math.Round(currentMapValue.SDouble, 2);
                    double endValue = Math.Round(currentMapValue.EDouble, 2);
                    if (endValue < startValue)
                        endValue = endValue + 0.01;
                    start = startValue;
                    end = endValue;
                }
                ButtonClick(start, end, isDate);
            }
        }

        /// <summary>
        /// The third argument carries isDate, telling the handler whether the values are date
        /// strings or doubles.
        /// </summary>
        public delegate void ButtonClickHandler(object startValue, object endValue, bool isData);
        public event ButtonClickHandler ButtonClick;
        public delegate void CloseHandler();
        public event CloseHandler CloseClickEvent;
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);

            // Moves are handled only while a needle was picked in OnMouseDown and the button is
            // still held.
            if (moving_rect == MovingRect.None)
                return;
            if (!isMouseDown)
                return;
            try
            {
                //如果X不是图片下标位置，找针脚的边界
                int curx = e.X;
                // The pointer x is snapped down to a bar position: outside the bars it goes to the
                // first or last bar, otherwise to the bar at or left of it, so with bars at 10, 39
                // and 68 a pointer at 50 snaps to 39.
                if (!dicPointLine.ContainsKey(curx))
                {
                    //小于最小(如果大于起始位置，移动的是结束针脚，屏蔽)
                    if (curx <= pointXList[0])
                        curx = pointXList[0];
                    else if (curx >= pointXList[pointXList.Count - 1])//大于最大
                        curx = pointXList[pointXList.Count - 1];

                    else
                    {
                        for (int i = 0; i < pointXList.Count; i++)
                        {
                            if (i < pointXList.Count - 1)
                            {
                                if (curx >= pointXList[i] && curx < pointXList[i + 1])
                                {
                                    curx = pointXList[i];
                                    break;
                                }
                            }
                            else
                                curx = pointXList[i];
                        }
                    }
                }
                // Dragging the start needle past the end needle's right edge parks it at the end
                // needle's left x and copies the end values into the start, collapsing the range
                // onto the end value; the handler redraws and returns early there.
                if (moving_rect == MovingRect.Start)
                {
                    if (e.X >= end_drap_map_rect.Left + end_drap_map_rect.Width)
                    {
                        //如果超出两针的边界，交换位置
                        curx = end_drap_map_rect.Location.X;
                        MapValue value = GetMapValueByKey(curx);
                        if (value != null)
                        {
                            currentMapValue.UnitString = value.UnitString;
                            currentMapValue.UnitValue = value.UnitValue;
                        }
                        if (isDate)
                            currentMapValue.SDateTime = currentMapValue.EDateTime;
                        else
                        {
                            currentMapValue.SDouble = currentMapValue.EDouble;
                            currentMapValue.SuDouble = currentMapValue.EuDouble;
                        }
                        current_moving_rect = new Rectangle(curx, current_moving_rect.Top, current_moving_rect.Width, current_moving_rect.Height);
                        InvalidateRegion(this);
                        return;
                    }
                    else
                    {
                        // Otherwise the needle is centred on the snapped bar, or put at -2 near
                        // the left edge, and the start takes that bucket's start value, unit and
                        // unit-scaled value; when no bucket is found at that x the values stay
                        // unchanged and only the needle moves.
                        if (e.X < pointXList[0])
                        {
                            curx = pointXList[0];
                        }
                        MapValue value = GetMapValueByKey(curx);
                        if (value != null)
                        {
                            currentMapValue.UnitString = value.UnitString;
                            currentMapValue.UnitValue = value.UnitValue;
                        }
                        int imageStartX = curx <= ImageIconManager.Drap_Needle_Hover_Image.Width / 2 ? -2 : curx - ImageIconManager.Drap_Needle_Hover_Image.Width / 2;
                        if (isDate)
                        {
                            if (value != null)
                                currentMapValue.SDateTime = value.SDateTime;
                            current_moving_rect = new Rectangle(imageStartX, current_moving_rect.Top, current_moving_rect.Width, current_moving_rect.Height);
                        }
                        else
                        {
                            if (value != null)
                            {
                                currentMapValue.SDouble = value.SDouble;
                                currentMapValue.SuDouble = value.SuDouble;
                            }

                            current_moving_rect = new Rectangle(imageStartX, current_moving_rect.Top, current_moving_rect.Width, current_moving_rect.Height);
                        }
                    }

                }
                else
                {
                    // The end needle mirrors the start: dragging to or left of the start needle's
                    // left edge parks it there with the start values copied into the end, and
                    // otherwise it snaps to a bar and takes that bucket's end value and unit.
                    if (e.X <= start_drap_map_rect.Left)
                    {                       
                        //如果超出两针的边界，交换位置
                        curx = start_drap_map_rect.Location.X;
                        MapValue value = GetMapValueByKey(curx);
                        if (value != null)
                        {
                            currentMapValue.EndUnitString = value.UnitString;
                            currentMapValue.EndUnitValue = value.UnitValue;
                        }
                        if (isDate)
                            currentMapValue.EDateTime = currentMapValue.SDateTime;
                        else {
                            currentMapValue.EDouble = currentMapValue.SDouble;
                            currentMapValue.EuDouble = currentMapValue.SuDouble;
                        }
                        current_moving_rect = new Rectangle(curx, current_moving_rect.Top, current_moving_rect.Width, current_moving_rect.Height);
                        InvalidateRegion(this);
                        return;
                    }
                    else
                    {
                        //最后一个
                        if (e.X >= lastX)
                        {
                            // Past the last bar the end needle is held at lastX.
                            curx = lastX == btnRect.Right ? btnRect.Location.X + btnRect.Width : lastX;
                        }
                        MapValue value = GetMapValueByKey(curx);
                        if (value != null)
                        {
                            currentMapValue.EndUnitString = value.UnitString;
                            currentMapValue.EndUnitValue = value.UnitValue;
                        }
                        //超出左边临界屏蔽左边间距
                        current_moving_rect = new Rectangle(curx <= ImageIconManager.Drap_Needle_Hover_Image.Width / 2 ? -2 : curx - ImageIconManager.Drap_Needle_Hover_Image.Width / 2, current_moving_rect.Top, current_moving_rect.Width, current_moving_rect.Height);
                        if (isDate)
                        {
                            if (value != null)
                                currentMapValue.EDateTime = value.EDateTime;
                        }
                        else
                        {
                            if (value != null)
                            {
                                currentMapValue.EDouble = value.EDouble;
                                currentMapValue.EuDouble = value.EuDouble;
                            }
                        }

                    }


                }

                // The OK button hover state is set only here, during a needle drag, and cleared in
                // OnMouseUp.
                if (btnRect.Contains(e.Location))
                    isMouseHoverBtnOk = true;
                InvalidateRegion(this);
            }
            catch (Exception exc)
            {
                // Any exception during a drag, such as indexing an empty pointXList, is logged and
                // that move is dropped.
                LogUtility.LogTableMessage("_timerMouseMove:" + exc);
            }
        }

        /// <summary>
        /// 根据X轴的坐标得到该X轴的对象
        /// </summary>
        /// <param name="curx"></param>
        /// <returns></returns>
        private MapValue GetMapValueByKey(int curx)
        {
            // Finds the bucket for an x that is either a bar position or a needle left edge: it
            // tries x itself, then x plus half the hover needle width, so a needle at 33 with a 12
            // px image finds the bar at 39. An x matching neither, such as a needle parked at -2,
            // can give null.
            MapValue mapValue = null;
            if (dicPointLine.ContainsKey(curx))
                mapValue = dicPointLine[curx];
            else
            {
                int comparx = curx + ImageIconManager.Drap_Needle_Hover_Image.Width / 2;
                if (dicPointLine.ContainsKey(comparx)) mapValue = dicPointLine[comparx];
            }
            return mapValue;
        }

        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);
            switch (moving_rect)
            {
                case MovingRect.Start:
                    break;
                case MovingRect.End:
                    break;
            }
            // Releasing the button clears the drag and OK button states; the needle rectangles
            // keep the positions last committed in DrawBackground.
            isMouseDown = false;
            isMouseHoverBtnOk = false;
            isMouseClickBtnOk = false;
            moving_rect = MovingRect.None;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Recomputes every layout rectangle from the new size, top to bottom: title strip, bar
            // area, slider track, the two value boxes side by side with a 9 px gap, and the OK
            // button 5 px from the right. Bar positions in pointXList are not recomputed here;
            // they change only when DicSource is assigned.
            base.OnSizeChanged(e);

            //分布图矩形
            stringRect = new Rectangle(Left, Top + 2, Width, DPIHelper.Instance.GetDPIValue(28));
            // The close button sits 17 px from the right edge, vertically centred in the title
            // strip.
            close_button_control.Location = new Point(Width - 17, (stringRect.Height - close_button_control.Height) / 2);
            // The bar area starts half a hover needle width in from the left, less 2, is 10 px
            // narrower than the chart and has a DPI-scaled height.
            map_rect = new Rectangle(Left + ImageIconManager.Drap_Needle_Hover_Image.Width / 2 - 2, stringRect.Bottom + 1, Width - 10, DPIHelper.Instance.GetDPIValue(87));
            //滚动条矩形
            image_back_rectangle = new Rectangle(Left + 1, map_rect.Bottom + 2, Width - 1, DPIHelper.Instance.GetDPIValue(10));
            //开始值矩形
            startTimeRect = new Rectangle(Left + 5, image_back_rectangle.Bottom + 13, DPIHelper.Instance.GetDPIValue(116), DPIHelper.Instance.GetDPIValue(20));
            //结束值矩形
            endTimeRect = new Rectangle(startTimeRect.Right + 9, startTimeRect.Top, startTimeRect.Width, startTimeRect.Height);
            //指针矩形
            int btnWidth = DPIHelper.Instance.GetDPIValue(55);
            btnRect = new Rectangle(Width - btnWidth - 5, startTimeRect.Top, btnWidth, DPIHelper.Instance.GetDPIValue(21));
        }

        /// <summary>
        /// Detaches the public events before the base disposal, then empties and drops the
        /// collections and unsubscribes from the editor before disposing it; afterwards the chart
        /// cannot be drawn or given data, since its lists are null.
        /// </summary>
        public override void Dispose()
        {
            ButtonClick = null;
            CloseClickEvent = null;
            base.Dispose();
            drap_image = null;
            minMaxMapValue = null;
            currentMapValue = null;
            close_button_control = null;
            if (dicSource != null)
            {
                dicSource.Clear();
                dicSource = null;
            }
            if (MinMaxList != null)
            {
                MinMaxList.Clear();
                MinMaxList = null;
            }
            if (dicPointLine != null)
            {
                dicPointLine.Clear();
                dicPointLine = null;
            }
            if (pointXList != null)
            {
                pointXList.Clear();
                pointXList = null;
            }
            if (between_user_control != null)
            {
                between_user_control.VisibleChanged -= between_user_control_VisibleChanged;
                between_user_control.TabKeyChanged -= between_user_control_TabKeyChanged;
                between_user_control.Dispose();
                between_user_control = null;
            }
        }
        #endregion
    }

}
