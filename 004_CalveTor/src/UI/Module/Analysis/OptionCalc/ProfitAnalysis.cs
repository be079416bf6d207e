/*
 * Builds an option profit-and-loss view with three panels: a payoff chart, a probability-density
 * chart of the underlying price, and a table of payoff by underlying price, plus a summary row of
 * extreme values and break-even points. BuiltProfitChart drives the flow: it keeps the non-sum
 * positions, ProfitData sums per-price end and current profit and fills idList, the table is sized
 * and filled from idList, and BuiltChart fits a normal distribution to log close prices to draw
 * the density curve. The curProFit result is shared by the table filler, the summary painter, the
 * density range builder and the hover tooltips.
 */
using CalveTor.UI.Base;
using CalveTor.UI.Controls.SolveZa.CommonControls.Curve;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Numerics;
using CalveTor.UI.Numerics.Distributions;
using EmCore.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using CalveTor.DataInterface;
using CalveTor.Data.Define;
using CalveTor.Data.DataCore;
using CalveTor.UI.Numerics.Integration;
using CalveTor.Global;

namespace CalveTor.UI.Module.Analysis.OptionCalc
{
    /// <summary>
    /// 盈亏分析
    /// </summary>
    public class ProfitAnalysis : CalveTor.UI.Base.ChartBase
    {
        /// <summary>
        /// 代码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 目标行权价
        /// </summary>
        public double ExcePrice
        {
            // Setting the target price only repaints; the density curve and the table highlight
            // pick up the new value on the next BuiltChart or FillData run.
            get { return excePrice; }
            set
            {
                // The stored value is compared with exact double equality against each table price
                // in FillData, so only a row whose parsed price equals it bit for bit is
                // highlighted.
                excePrice = value;
                base.InvalidateRegion(this);
            }
        }

        /// <summary>
        /// 日期
        /// </summary>
        public DateTime StartDateTime { get; set; }

        /// <summary>
        /// 显示盈亏平衡点
        /// </summary>
        public bool IsShowBalance
        {
            // The getter reports the last computed flag; BuiltProfitChart overwrites it from the
            // option dates before any setter value is used.
            get { return isShowBalance; }
            set
            {
                // While false, DrawBackground stops right after the white fill, so the summary row
                // of risk, profit and break-even text is not painted at all.
                isShowBalance = value;
                base.InvalidateRegion(this);
            }
        }

        #region 私有字段
        /// <summary>
        /// Value box of the first summary slot; OnSizeChanged places it to the right of
        /// maxRiskStringRect, two pixels higher than the label.
        /// </summary>
        Rectangle maxRiskRect = new Rectangle();
        /// <summary>
        /// Label box for the first summary slot; when the profit side is unbounded below,
        /// DrawBackground also draws the value with this box's top and height.
        /// </summary>
        Rectangle maxRiskStringRect = new Rectangle();
        /// <summary>
        /// Value box of the second summary slot, laid out right after maxProfitStringRect with the
        /// same size as maxRiskRect.
        /// </summary>
        Rectangle maxProfitRect = new Rectangle();
        Rectangle maxProfitStringRect = new Rectangle();
        /// <summary>
        /// Value box for the break-even list; its width decides whether the hover tooltip is
        /// enabled for long lists.
        /// </summary>
        Rectangle balanceRect = new Rectangle();
        Rectangle balanceStringRect = new Rectangle();

        /// <summary>
        /// Payoff chart whose first line is the end-of-period profit curve; DensityBalance reads
        /// that line to place break-even markers.
        /// </summary>
        private CalveTor.UI.Controls.SolveZa.CommonControls.Curve.DrawCurveChart profitChart;
        /// <summary>
        /// Density chart; its custom mouse-move handler turns a hovered price into a percentage
        /// using normalDistribution.
        /// </summary>
        private CalveTor.UI.Controls.SolveZa.CommonControls.Curve.DrawCurveChart probabilityChart;
        /// <summary>
        /// Table whose rows are bound to idList through SetDataSource and filled lazily through the
        /// FillDataChanged callback.
        /// </summary>
        private CalveTor.UI.Module.Analysis.TableNew.TableChart tableChart;

        /// <summary>
        /// Holds only the non-sum positions accepted by BuiltProfitChart; ProfitData,
        /// GetProfitAnysis and GetProfitPriceList all iterate it.
        /// </summary>
        private Dictionary<string, OptionInfo> optionInfoDict = null;
        /// <summary>
        /// Cache of mean log price per Code plus date key; BuiltChart reads it before falling back
        /// to recomputing from close prices.
        /// </summary>
        private Dictionary<string, double> avgDict = null;
        /// <summary>
        /// Cache of log-price standard deviation with the same key scheme as avgDict.
        /// </summary>
        private Dictionary<string, double> bzcDict = null;

        /// <summary>
        /// Price strings that act both as the table's code list and as the row source; FillData
        /// parses each back to a double to look up profits.
        /// </summary>
        private List<string> idList = null;

        /// <summary>
        /// Shared result: summed end and current profit per price, extremes, infinity flags and
        /// break-even points; stays null until the first non-empty ProfitData call.
        /// </summary>
        private Profit curProFit;
        /// <summary>
        /// Visible row window reported by the table; FillData fills rows firstRowIndex up to, but
        /// excluding, lastRowIndex.
        /// </summary>
        private int firstRowIndex;
        private int lastRowIndex;
        /// <summary>
        /// Row objects for the visible window only, so rowList index i corresponds to idList index
        /// firstRowIndex + i.
        /// </summary>
        private List<GarmeRia> rowList;

        /// <summary>
        /// Mean of the log close prices; together with sigma it fixes the density curve and its x
        /// range.
        /// </summary>
        private double avg;

        /// <summary>
        /// Sample standard deviation of the log close prices; zero when only one price survives
        /// filtering.
        /// </summary>
        private double sigma;

        /// <summary>
        /// Rebuilt on each CaclDensity call and later read by the density chart's mouse-move
        /// handler, so hovering before the first build has no distribution to use.
        /// </summary>
        private NormalDistribution normalDistribution;
        private ToolTip toolTip = null;

        private double excePrice;

        /// <summary>
        /// Computes extremes, infinity flags and break-even points from the position list and the
        /// price grid.
        /// </summary>
        private ProfitService profitService = new ProfitService();

        //最大风险是否显示省略号
        bool isShowEllipsisMaxRisk = false;
        //最大收益是否显示省略号
        bool isShowEllipsisMaxProfit = false;
        //盈亏平衡点是否显示省略号
        bool isShowEllipsisBalance = false;
        //是否有数据
        bool isHasData = false;
        //是否显示盈亏平衡点
        bool isShowBalance = false;
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="con"></param>
        public ProfitAnalysis(System.Windows.Forms.Control con)
        {
            // Both charts and the table get the same parent control, which is also the control the
            // tooltips attach to.
            ParentControl = con;
            optionInfoDict = new Dictionary<string, OptionInfo>();
            idList = new List<string>();

            #region 收益Chart
            profitChart = new CalveTor.UI.Controls.SolveZa.CommonControls.Curve.DrawCurveChart();
            profitChart.ParentControl = con;
            // Internal identifier; the visible caption comes from Title.
            profitChart.ChartName = "zichansunyi";
            profitChart.Title = "资产损益";
            profitChart.IsShowScale = true;
            // Mouse presses on either chart, the table and this view itself are all forwarded to
            // OnMouseDownEvent.
            profitChart.MouseDown += new EventHandler(ProfitChart_MouseDown);
            profitChart.ProfitAndLoss = true;
            profitChart.IsShowCheckBox = false;
            this.Charts.Add(profitChart);
            #endregion

            #region 概率Chart
            probabilityChart = new CalveTor.UI.Controls.SolveZa.CommonControls.Curve.DrawCurveChart();
            probabilityChart.ParentControl = con;
            probabilityChart.ChartName = "gailv";
            probabilityChart.Title = "概率";
            probabilityChart.IsShowScale = true;
            probabilityChart.MouseDown += new EventHandler(ProfitChart_MouseDown);
            // The handler returns a percentage that the chart shows for the hovered x value.
            probabilityChart.OnCustomMouseMove+=new DrawCurveChart.OnMouseMoveEvent(ProbabilityChart_OnCustomMouseMove);
            probabilityChart.Probability = true;
            probabilityChart.IsShowCheckBox = false;
            this.Charts.Add(probabilityChart);
            #endregion

            #region 表格
            // The table receives this.ParentControl, assigned above, so it must be created after
            // ParentControl is set.
            tableChart = new TableChart(this.ParentControl);

            //条纹显示偶数行
            tableChart.Property.IsDistinguishOddRow = true;
            //选择列功能
            tableChart.Property.IsAllowSelectedColumn = false;
            //绘制单元格边框
            tableChart.Property.IsDrawCellBorder = true;
            //绘制表格边框
            tableChart.Property.IsDrawBoder = true;
            //多选行功能
            tableChart.Property.IsMultiSelectRows = false;
            //允许冻结
            tableChart.Property.IsHasFrozenLine = true;
            //允许拖拽列头
            tableChart.Property.IsAllowDropColumn = false;
            //冻结列功能
            tableChart.Property.IsAllowEditFrozenColumnWidth = false;
            //点击行功能
            tableChart.Property.IsAllowSelectedRow = false;
            //允许调整列宽
            tableChart.Property.IsAllowEditColumnWidth = false;
            // Lets cells with no value show a default instead of being treated as errors, which
            // matters because FillData writes empty strings for prices without profit.
            tableChart.Property.IsHasNullDefaultValue = true;
            //表头高度
            tableChart.Property.HeadHeight = DPIHelper.Instance.GetDPIValue(30);
            //参数面板
            tableChart.Property.IsHideParamter = true;
            //指标控件边框色
            tableChart.Style.TableBorderPen = PenManager.Pen_153_153_153;
            tableChart.Property.IsAllowSetCellBackBrush = true;
            //序号
            CyviRa column = tableChart.AddColumn("序号", null, true, ColumnMode.NumberColumn, false, -1, true);
            // Width zero keeps the sequence and code columns in the table's data model but off
            // screen.
            column.Width = 0;
            column.ShowParam = false;
            //id
            column = tableChart.AddColumn("code", null, true, ColumnMode.TextColumn, false, -1, true);
            column.Width = 0;
            column.ShowParam = false;
            //标的价格
            column = tableChart.AddColumn("标的价格", null, true, ColumnMode.TextColumn, false, -1, true);
            column.ShowParam = false;
            column.Width = DPIHelper.Instance.GetDPIValue(182);
            column.DataType = DataType.Price;
            column.IsAllowSetCellBackBrush = true;
            // Negative indicator ids mark the three visible columns as local columns rather than
            // ones bound to an external indicator.
            column.IndicatorId = -1;
            //到期损益
            column = tableChart.AddColumn("到期损益", null, true, ColumnMode.TextColumn, false, -1, true);
            column.ShowParam = false;
            column.Width = DPIHelper.Instance.GetDPIValue(200);
            column.DataType = DataType.Price;
            column.IsAllowSetCellBackBrush = true;
            column.IndicatorId = -2;
            //当日损益
            column = tableChart.AddColumn("当日损益", null, true, ColumnMode.TextColumn, false, -1, true);
            column.ShowParam = false;
            column.Width = DPIHelper.Instance.GetDPIValue(200);
            column.IsAllowSetCellBackBrush = true;
            column.DataType = DataType.Price;
            column.IndicatorId = -3;

            this.Charts.Add(tableChart);
            // The table pulls data through this callback whenever its visible window changes, for
            // example on scroll or resize.
            tableChart.FillDataChanged += new TableChart.FillDataChangedHandler(TableChart_FillDataChanged);
            tableChart.GuideMouseDown += new TableChart.GuideMouseDownHandler(TableChart_GuideMouseDown);
            tableChart.TableMouseDown += new TableChart.TableMouseDownHandler(TableChart_TableMouseDown);
            #endregion


            toolTip = new ToolTip();
            // Delays are in milliseconds: the tip appears after 50 ms and hides after 2 s.
            toolTip.AutoPopDelay = 2000;
            toolTip.InitialDelay = 50;
            toolTip.ReshowDelay = 0;
        }

        /// <summary>
        /// Converts the hovered underlying price to a log coordinate, integrates the fitted
        /// log-price density from 0 up to that coordinate, and returns it as a percent. For example
        /// a hovered price of 2.718 gives an upper bound of about 1; a price below 1 gives a
        /// negative bound, so the interval runs backwards from 0.
        /// </summary>
        private double ProbabilityChart_OnCustomMouseMove(double value)
        {
            double coordinateValue = Math.Log(value);
            double result = Integrate.OnClosedInterval(normalDistribution.ProbabilityDensity, 0, coordinateValue);
            // Scaling by 100 turns a probability such as 0.3413 into 34.13 for display.
            return result*100;
        }

        /// <summary>
        /// Shared by both charts; passes the chart itself as sender to subscribers of
        /// OnMouseDownEvent.
        /// </summary>
        void ProfitChart_MouseDown(object sender, EventArgs e)
        {
            if (OnMouseDownEvent != null)
                OnMouseDownEvent(sender, e);
        }

        /// <summary>
        /// Forwards table clicks with a null sender, so subscribers cannot tell which panel was
        /// clicked from sender alone.
        /// </summary>
        void TableChart_TableMouseDown(MouseEventArgs e, int colIndex, int rowIndex, string code, bool isTriggerSequce)
        {
            if (OnMouseDownEvent != null)
                OnMouseDownEvent(null, e);
        }

        void TableChart_GuideMouseDown(Point location)
        {
            // The guide event only gives a location, so a button-less MouseEventArgs with zero
            // clicks and zero wheel delta is built around it.
            MouseEventArgs e = new MouseEventArgs(MouseButtons.None, 0, location.X, location.Y, 0);
            if (OnMouseDownEvent != null)
                OnMouseDownEvent(null, e);
        }

        /// <summary>
        /// Raised for presses on the view, either chart, the table body and the table guide.
        /// </summary>
        public event EventHandler OnMouseDownEvent;

        void TableChart_FillDataChanged(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex, uint chartId, bool isScrollBar)
        {
            // The window is stored before filling so later direct FillData calls, from
            // BuiltProfitChart or Clear, reuse the last window the table reported.
            this.firstRowIndex = firstRowIndex;
            this.lastRowIndex = lastRowIndex;
            this.rowList = rowList;

            FillData();
        }

        #region 表格
        /// <summary>
        /// Copies price, end profit and current profit for the visible rows out of curProFit into
        /// the table cells, highlights the row equal to ExcePrice, then refreshes. Errors are
        /// logged rather than thrown so a bad row cannot break the paint cycle.
        /// </summary>
        private void FillData()
        {
            try
            {
                // Nothing has been computed yet, so there is nothing to show; rows keep whatever
                // they held.
                if (curProFit == null)
                    return;

                // Example: window 10 to 25 fills 15 rows, reading idList[10] to idList[24]; the
                // loop stops early when idList is shorter.
                int count = lastRowIndex - firstRowIndex;
                int dateIndex = firstRowIndex;
                for (int i = 0; i < count; i++)
                {
                    //超出数据范围
                    if (dateIndex > (idList.Count - 1))
                    {
                        break;
                    }
                    // idList holds decimal strings from ProfitData; parsing back to double gives
                    // the same key form used by EndProfit and CurProfit.
                    double id = double.Parse(idList[dateIndex]);
                    // N3 fixes three decimals, so 2.45 shows as 2.450.
                    string name = id.ToString("N3");

                    //序列
                    rowList[i].CellList[0].CellValue = (dateIndex + 1).ToString();
                    //id
                    rowList[i].CellList[1].CellValue = name;
                    //标的价格
                    rowList[i].CellList[2].CellValue = name;
                    //到期损益
                    rowList[i].CellList[3].CellValue = curProFit.EndProfit.ContainsKey(id) ? curProFit.EndProfit[id].ToString("N4") : "";
                    //当日损益
                    rowList[i].CellList[4].CellValue = curProFit.CurProfit.ContainsKey(id) ? curProFit.CurProfit[id].ToString("N4") : "";

                    //背景设置
                    bool isExceRow = ExcePrice == id;
                    // Only the three visible columns are coloured; a null brush falls back to the
                    // table's default font colour.
                    rowList[i].CellList[2].FontBrush = isExceRow ? BrushManager.Brush_249_107_39 : null;
                    rowList[i].CellList[3].FontBrush = isExceRow ? BrushManager.Brush_249_107_39 : null;
                    rowList[i].CellList[4].FontBrush = isExceRow ? BrushManager.Brush_249_107_39 : null;

                    // With IsAllowSelectedRow set to false in the constructor, this flag does not
                    // change the background in SetCellBackground.
                    bool isSelelcedRow = tableChart.SelectedCodeList != null && tableChart.SelectedCodeList.Contains(idList[dateIndex]);

                    for (int j = 2; j < 5; j++)
                    {
                        // Stripe parity comes from the position in the visible window, not from
                        // the data index.
                        SetCellBackground(rowList[i].CellList[j], i % 2 == 0, isSelelcedRow);
                    }
                    dateIndex++;
                }
                // One refresh after all rows are written avoids repainting per cell.
                tableChart.Refresh();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("期权计算器：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 设置单元格底色
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="isEven">是否是偶数行</param>
        /// <param name="isSelelcedRow">是否选中的行</param>
        private void SetCellBackground(EllaDex cell, bool isEven, bool isSelelcedRow)
        {
            if (tableChart.Property.IsAllowSelectedRow && isSelelcedRow)
                cell.CellBackground = tableChart.IsAction ? tableChart.Style.LostActionBackground : tableChart.Style.RowSelectedBackground;
            else
            {
                if (tableChart.Property.IsDistinguishOddRow)
                    cell.CellBackground = isEven ? tableChart.Style.RowEvenBackground : tableChart.Style.RowOddBackground;
                else
                    cell.CellBackground = tableChart.Style.RowBackground;
            }
        }

        /// <summary>
        /// 设置数据源
        /// </summary>
        private void SetDataSource()
        {
            tableChart.CodeList = idList;

            if (tableChart.RowCount != idList.Count)
                tableChart.RowCount = idList.Count;
        }
        #endregion

        /// <summary>
        /// 重绘背景
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawBackground(System.Drawing.Graphics graphics)
        {
            base.DrawBackground(graphics);

            // Covers the whole client area, so this must run before any text is drawn on top.
            graphics.FillRectangle(BrushManager.Brush_255_255_255, this.ClientRectangle);

            if (!isShowBalance)
                return;

            //字体12号字
            Font titleFont = FontHelper.GetCurrentFont(false,true,false);
            Font valueFont = FontHelper.GetCurrentFont(false, false, false);
            StringFormat stringFormat = StringFormatManager.StringFormat_VCenter_HCenter;
            StringFormat stringValueFormat = StringFormatManager.StringFormat_VCenter_HLeft;
            // Empty strings stand for unknown values; double.MinValue in Max or Min marks no value
            // and leaves the text empty.
            string maxRisk = "";
            string maxProfit = "";
            string balance = "";
            bool isHasEnable = false;
            bool isPN = false;
            bool isPP = false;
            bool isNN = false;

            if (curProFit != null)
            {
                //最大风险
                if (curProFit.Max != double.MinValue)
                {
                    // maxRisk holds the formatted Max and is drawn in the second value slot
                    // further down.
                    maxRisk = curProFit.Max.ToString("N2");
                    isHasEnable = true;
                }
                //最大收益
                if (curProFit.Min != double.MinValue)
                {
                    isHasEnable = true;
                    maxProfit = curProFit.Min.ToString("N2");
                }
                //盈亏平衡点
                if (curProFit.BalancePointList != null)
                {
                    foreach (double d in curProFit.BalancePointList)
                    {
                        if (!string.IsNullOrEmpty(balance))
                            balance += ", ";
                        // Break-even points are joined with a comma and space and four decimals,
                        // for example 2.3500, 2.6500.
                        balance += d.ToString("N4");
                        isHasEnable = true;
                    }
                }
                // Unbounded upside replaces the Max text with +∞ and switches to the bold font,
                // because the symbol is shown instead of a number.
                if (curProFit.IsPositiveInfinity)
                {
                    isPP = true;
                    isHasEnable = true;
                    maxRisk = "+∞";
                    valueFont = FontHelper.GetCurrentFont(false, true, false);
                }
                if (curProFit.IsNegativeInfinity)
                {
                    isPN = true;
                    isHasEnable = true;
                    maxProfit = "-∞";
                    valueFont = FontHelper.GetCurrentFont(false, true, false);
                }
            }

            // When the other side is unbounded the value box takes the label's top and height, so
            // the text lines up with the label instead of sitting two pixels higher.
            Rectangle tmpMaxRisk = new Rectangle(maxRiskRect.Left, isPN ? maxRiskStringRect.Top : maxRiskRect.Top, maxRiskRect.Width, isPN ? maxRiskStringRect.Height : maxRiskRect.Height);
            Rectangle tmpMaxProfit = new Rectangle(maxProfitRect.Left, isPP ? maxProfitStringRect.Top : maxProfitRect.Top, maxProfitRect.Width, isPP ? maxProfitStringRect.Height : maxProfitRect.Height);
            bool isDesc = false;
            // The word for none is shown only when positions exist and at least one other summary
            // value is known, so an empty view shows a blank rather than this word.
            if(string.IsNullOrEmpty(balance) && isHasData && isHasEnable)
            {
                isDesc = true;
                balance = "无";
            }
            Rectangle tmpBalance = new Rectangle(balanceRect.Left, isDesc? balanceStringRect.Top : balanceRect.Top, balanceRect.Width, isDesc ? balanceStringRect.Height : balanceRect.Height);

            // Each text is measured with the bold title font against the box it is drawn into, so
            // a flag is true when the text would not fit and the hover tooltip should show it in
            // full.
            SizeF sizeF = FontManager.CurrentFont.MeasureString(maxProfit, titleFont);
            isShowEllipsisMaxRisk = sizeF.Width > maxRiskRect.Width || sizeF.Height > maxRiskRect.Height;

            sizeF = FontManager.CurrentFont.MeasureString(maxRisk, titleFont);
            isShowEllipsisMaxProfit = sizeF.Width > maxProfitRect.Width || sizeF.Height > maxProfitRect.Height;

            sizeF = FontManager.CurrentFont.MeasureString(balance, titleFont);
            isShowEllipsisBalance = sizeF.Width > balanceRect.Width || sizeF.Height > balanceRect.Height;

            graphics.DrawString("最大风险：", titleFont, BrushManager.Brush_73_73_73, maxRiskStringRect, stringFormat);
            graphics.DrawString(maxProfit, valueFont, BrushManager.Brush_73_73_73, tmpMaxRisk, stringValueFormat);

            graphics.DrawString("最大收益：", titleFont, BrushManager.Brush_73_73_73, maxProfitStringRect, stringFormat);
            graphics.DrawString(maxRisk, valueFont, BrushManager.Brush_73_73_73, tmpMaxProfit, stringValueFormat);

            graphics.DrawString("盈亏平衡点：", titleFont, BrushManager.Brush_73_73_73, balanceStringRect, stringFormat);
            // The none word uses the title font to match its label; real break-even numbers use
            // the value font.
            graphics.DrawString(balance, isDesc ? titleFont : valueFont, BrushManager.Brush_73_73_73, tmpBalance, stringValueFormat);
        }

        /// <summary>
        /// 画概率分布
        /// </summary>
        public void BuiltChart()
        {
            try
            {
                if (avgDict == null)
                    avgDict = new Dictionary<string, double>();
                if (bzcDict == null)
                    bzcDict = new Dictionary<string, double>();

                // No positions means no density; the chart is cleared and the cached mean and
                // deviation are left untouched.
                if (optionInfoDict == null || optionInfoDict.Count == 0)
                {
                    probabilityChart.CurveDataList = new CurveData();
                    return;
                }

                //需要求标的的均值跟标准差，而不是价格盈亏的均值跟标准差
                string key = Code + StartDateTime.ToString("yyyy-MM-dd");

                // double.MinValue marks not yet known, so any cache miss on either value triggers
                // a full recomputation of both.
                avg = double.MinValue;
                sigma = double.MinValue;
                if (avgDict.ContainsKey(key))
                    avg = avgDict[key];
                if (bzcDict.ContainsKey(key))
                    sigma = bzcDict[key];

                if (avg == double.MinValue || sigma == double.MinValue)
                {
                    List<double> priceList = DataCore.CreateInstance().GetOptionClosePriceData(key);

                    // Without price history the method returns early and the density chart keeps
                    // its previous curve.
                    if (priceList == null || priceList.Count == 0)
                        return;
                    priceList = GetLogPriceList(priceList);
                    double allValue = 0;
                    foreach (double d in priceList)
                    {
                        allValue += d;
                    }
                    // Example: log prices 0 and 0.2 give a mean of 0.1.
                    avg = allValue / priceList.Count;

                    double sigmaA = 0;
                    foreach (double d in priceList)
                    {
                        sigmaA += Math.Pow(d - avg, 2);
                    }

                    //样本数量为1时分母为零，故进行判断
                    double avgDouble = priceList.Count == 1 ? 0 : sigmaA / (priceList.Count - 1);

                    sigma = Math.Sqrt(avgDouble);
                }

                // The density curve must be built before DensityBalance, which adds marker lines
                // to that curve's data.
                CaclDensity();

                DensityBalance();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 构建盈亏分析表
        /// </summary>
        /// <param name="infoDict"></param>
        public void BuiltProfitChart(Dictionary<string, OptionInfo> infoDict)
        {
            // Counts sum entries too, so isHasData can be true even if every entry is skipped
            // below.
            isHasData = infoDict != null && infoDict.Count > 0;
            optionInfoDict.Clear();
            //是否同一天
            DateTime tmpDateTime = DateTime.MinValue;
            isShowBalance = true;
            if (infoDict != null)
            foreach (string key in infoDict.Keys)
            {
                OptionInfo tmpOptionInfo = infoDict[key];
                // Sum entries are skipped and take no part in the profit calculation or the date
                // check.
                if (tmpOptionInfo.IsSum)
                {

                }
                else
                {
                    optionInfoDict[key] = tmpOptionInfo;
                    if (tmpDateTime == DateTime.MinValue)
                    {
                        tmpDateTime = tmpOptionInfo.Date;
                    }
                    else
                        if (tmpDateTime != tmpOptionInfo.Date)
                            isShowBalance = false;
                }
            }

            ProfitData();
            SetDataSource();
            FillData();
            InvalidateRegion(this);

            BuiltChart();
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            isHasData = false;
            optionInfoDict.Clear();
            idList.Clear();
            if (curProFit != null)
            {
                // double.MinValue is the no-value marker read by DrawBackground and OnMouseHover.
                curProFit.Max = double.MinValue;
                curProFit.Min = double.MinValue;
                curProFit.EndProfit.Clear();
                curProFit.CurProfit.Clear();
                curProFit.BalancePointList.Clear();
            }
            profitChart.CurveDataList = new CurveData();

            probabilityChart.CurveDataList = new CurveData();
            SetDataSource();
            FillData();
            InvalidateRegion(this);
        }

        /// <summary>
        /// 是否没有数据
        /// </summary>
        /// <returns></returns>
        public bool IsNoData()
        {
            bool result = true;
            if (optionInfoDict == null || optionInfoDict.Count == 0)
                return false;

            foreach (string key in optionInfoDict.Keys)
            {
                OptionInfo optionInfo = optionInfoDict[key];
                OptionRiskIndicatorInfo indicatorInfo = DataCore.CreateInstance().GetOptionRiskIndicatorData(optionInfo.Id);
                // Any single position with indicator data is enough to report that data exists.
                if (indicatorInfo == null || indicatorInfo.RiskIndicatorDataList == null)
                {
                }
                else
                    result = false;
            }
            return result;
        }

        /// <summary>
        /// Drops zero prices and takes the natural log of the absolute value of the rest, so the
        /// output can be shorter than the input; for example 0, 1 and 2.718 give 0 and about 1.
        /// </summary>
        private List<double> GetLogPriceList(List<double> priceList)
        {
            List<double> tmpPriceList = new List<double>();
            for (int i = 0; i < priceList.Count; i++)
            {
                double d = priceList[i];
                if (d == 0)
                    continue;
                tmpPriceList.Add(Math.Log(Math.Abs(d)));
            }
            return tmpPriceList;
        }

        /// <summary>
        /// Builds the x grid for the density curve as a map from log price to price. The range
        /// spans the mean log price ± 3 sigma, back in price terms, widened to cover every
        /// break-even point and ExcePrice and floored at zero. Steps of 0.01 fill it, with
        /// ExcePrice and each break-even point inserted when the walk first passes them so the
        /// curve has exact points there.
        /// </summary>
        private Dictionary<double, double> CreateLogPriceList(double price)
        {
            Dictionary<double, double> logPriceDict = new Dictionary<double, double>();
            try
            {
                if (curProFit == null)
                    return logPriceDict;

                // Example: avg = ln 10 ≈ 2.3026 and sigma = 0.1 give min ≈ 7.408 and max ≈ 13.499.
                double min = Math.Exp(avg - 3 * sigma);
                double max = Math.Exp(avg + 3 * sigma);
                //计算价格列表
                if (curProFit.BalancePointList == null)
                    curProFit.BalancePointList = new List<double>();

                // A sorted working copy is consumed as the walk passes each point, leaving
                // curProFit's own list intact.
                List<double> tmpBalancePointList = new List<double>();
                foreach (double d in curProFit.BalancePointList)
                {
                    tmpBalancePointList.Add(d);

                    if (d > max)
                        max = d;

                    if (d < min)
                        min = d;
                }
                tmpBalancePointList.Sort();
                // With ExcePrice 15 and the range above, max grows to 15 so the target price is
                // always inside the grid.
                if (min > ExcePrice)
                    min = ExcePrice;
                if (max < ExcePrice)
                    max = ExcePrice;

                // Prices cannot be negative; a negative lower bound from a wide break-even spread
                // is lifted to zero.
                if (min < 0)
                    min = 0;

                //标识是否插入过当前行权价
                bool isAdd = false;
                // The step is repeatedly added as a double, so i accumulates rounding error and
                // exact matches against ExcePrice or break-even points may not occur.
                for (double i = min; i <= max; i = i + 0.01)
                {
                    // The log of zero is undefined, so a grid point at exactly zero is stored with
                    // key zero instead.
                    if (i == 0)
                    {
                        logPriceDict[i] = i;
                        continue;
                    }
                    if (i == ExcePrice)
                        isAdd = true;

                    // Until an exact match is seen, every step above ExcePrice writes it again
                    // under the same log key, so the dictionary keeps a single entry for it.
                    if (!isAdd)
                    {
                        if (i > ExcePrice)
                        {
                            double logd = Math.Log(Math.Abs(ExcePrice));
                            logPriceDict[logd] = ExcePrice;
                        }
                    }

                    // A break-even point hit exactly by the grid is dropped from the working list,
                    // since the regular grid entry below covers it.
                    if (tmpBalancePointList.Contains(i))
                        tmpBalancePointList.Remove(i);

                    for (int j = 0; j < tmpBalancePointList.Count; j++)
                    {
                        double tmpBalance = tmpBalancePointList[j];
                        // Every pending break-even point below the current step is inserted now
                        // and removed; j-- keeps the index valid after the removal shifts the
                        // list.
                        if (i > tmpBalance)
                        {
                            double logd = Math.Log(Math.Abs(tmpBalance));
                            logPriceDict[logd] = tmpBalance;
                            tmpBalancePointList.Remove(tmpBalance);
                            j--;
                        }
                    }

                    double logP = Math.Log(Math.Abs(i));
                    logPriceDict[logP] = i;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("期权计算器：" + ex.Message + ex.StackTrace);
            }
            // On an exception the partially built map is still returned, so the curve may cover
            // only part of the range.
            return logPriceDict;
        }

        /// <summary>
        /// 计算概率密度
        /// </summary>
        private void CaclDensity()
        {
            try
            {
                CurveData curveData = new CurveData();
                // double.MinValue marks the four extremes as unset so JudgeMaxMin seeds them from
                // the first point.
                curveData.MinValue = double.MinValue;
                curveData.MaxValue = double.MinValue;
                curveData.StartValue = double.MinValue;
                curveData.EndValue = double.MinValue;

                Dictionary<double, double> priceDict = CreateLogPriceList(ExcePrice);
                List<PointValue> pointValueList = new List<PointValue>();

                // Stored in a field so the chart's mouse-move handler can integrate the same
                // distribution later.
                normalDistribution = new NormalDistribution(avg, sigma);

                foreach (double logPrice in priceDict.Keys)
                {
                    // The density is taken in log space while x is plotted in price space, so the
                    // shape is a lognormal view of the price.
                    double d = normalDistribution.ProbabilityDensity(logPrice);
                    JudgeMaxMin(curveData, priceDict[logPrice], d);
                    PointValue p = new PointValue();
                    p.XValue = priceDict[logPrice];
                    p.YValue = d;
                    pointValueList.Add(p);
                }

                LineData lineData = new LineData();
                lineData.LineType = LineType.Curve;
                lineData.PointValue = pointValueList;
                lineData.IsShadowLine = true;
                curveData.LineData.Add(lineData);

                curveData.TargetPrice = ExcePrice;
                JudgeAxisType(curveData);

                probabilityChart.CurveDataList = curveData;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("期权计算器：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 标注盈亏平衡点
        /// </summary>
        private void DensityBalance()
        {
            // Old markers are cleared so a rebuild never shows stale break-even lines.
            if (probabilityChart.CurveDataList.DrawPriceLines == null)
                probabilityChart.CurveDataList.DrawPriceLines = new Dictionary<double, DrawSepcicalPrice>();
            else
                probabilityChart.CurveDataList.DrawPriceLines.Clear();

            if (curProFit != null && curProFit.BalancePointList != null && profitChart.CurveDataList.LineData.Count > 0)
            {
                List<PointValue> pvList = profitChart.CurveDataList.LineData[0].PointValue;
                Dictionary<double, int> balancePointList = new Dictionary<double, int>();
                Dictionary<double, double> resultA = new Dictionary<double, double>();
                Dictionary<double, int> resultB = new Dictionary<double, int>();
                foreach (double key in curProFit.BalancePointList)
                {
                    balancePointList[key] = 0;

                    // double.MinValue marks that no distance has been recorded yet for this
                    // break-even point.
                    resultA[key] = double.MinValue;
                }
                for (int i = 0; i < pvList.Count; i++)
                {
                    PointValue pointValue = pvList[i];

                    foreach (double key in balancePointList.Keys)
                    {
                        // Distance uses the absolute x, for example key 2.5 against x 2.48 gives
                        // 0.02; a smaller distance later replaces the stored index.
                        double value = Math.Abs(key - Math.Abs(pointValue.XValue));
                        if (resultA[key] == double.MinValue)
                        {
                            resultA[key] = value;
                            resultB[key] = i;
                        }
                        else
                        {
                            if (resultA[key] > value)
                            {
                                resultA[key] = value;
                                resultB[key] = i;
                            }
                        }
                    }
                }
                // resultB has entries only when the payoff line has points, so an empty line adds
                // no markers.
                foreach (double key in resultB.Keys)
                {
                    int index = resultB[key];

                    PointValue pointValue = pvList[index];
                    bool isLeft = false;
                    bool isRight = false;
                    int indexLeft = GetIndex(pvList, index - 1);
                    // Values are rounded to four decimals so tiny differences do not flip the
                    // flags; a neighbour at least as high sets the flag.
                    double valueLeft = Math.Round(pointValue.YValue, 4);
                    double valueLeftA = Math.Round(pvList[indexLeft].YValue, 4);
                    // Example: y −0.5 at the match with −1.2 on the left and 0.3 on the right
                    // gives Left false and Right true.
                    if (valueLeftA >= valueLeft)
                        isLeft = true;
                    int indexRight = GetIndex(pvList, index + 1);
                    double valueRight = Math.Round(pointValue.YValue, 4);
                    double valueRightA = Math.Round(pvList[indexRight].YValue, 4);
                    if (valueRightA >= valueRight)
                        isRight = true;
                    // One marker per break-even point; the keys come from a dictionary, so Add
                    // cannot meet a duplicate key here.
                    probabilityChart.CurveDataList.DrawPriceLines.Add(key, new DrawSepcicalPrice() { DrawType = DrawType.PointX, DrawColor = Color.Empty, Left = isLeft, Right = isRight });
                }
            }
        }

        /// <summary>
        /// Clamps an index to the list bounds, so at either end the neighbour is the point itself,
        /// its rounded values are equal and the flag for that side becomes true.
        /// </summary>
        private int GetIndex(List<PointValue> pvList, int index)
        {
            int result = index;
            if (result < 0)
                result = 0;
            if (result > pvList.Count - 1)
                result = pvList.Count - 1;

            return result;
        }

        /// <summary>
        /// 判断坐标轴类型
        /// </summary>
        /// <param name="curveData"></param>
        private void JudgeAxisType(CurveData curveData)
        {
            AxisType axisType = AxisType.Na;
            if (curveData.StartValue < 0)
            {
                if (curveData.EndValue >= 0)
                {
                    if (curveData.MinValue >= 0)
                    {
                        axisType = AxisType.TwoUp;
                    }
                    else
                    {
                        if (curveData.MaxValue >= 0)
                            axisType = AxisType.RightUp;
                        else
                            axisType = AxisType.RightDown;
                    }
                }
                else
                {
                    if (curveData.MinValue >= 0)
                    {
                        axisType = AxisType.OneRightUp;
                    }
                    else
                    {
                        if (curveData.MaxValue >= 0)
                            axisType = AxisType.LeftUp;
                        else
                            axisType = AxisType.LeftDown;
                    }
                }
            }
            else
            {
                if (curveData.MinValue >= 0)
                {
                    axisType = AxisType.OneRightUp;
                }
                else
                {
                    if (curveData.MaxValue >= 0)
                        axisType = AxisType.OneRightOne;
                    else
                        axisType = AxisType.OneRightDown;
                }
            }

            curveData.AxisType = axisType;
        }

        /// <summary>
        /// 设置最大最小坐标
        /// </summary>
        /// <param name="curveData"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private void JudgeMaxMin(CurveData curveData, double x, double y)
        {
            if (curveData.StartValue == double.MinValue)
                curveData.StartValue = x;
            if (curveData.EndValue == double.MinValue)
                curveData.EndValue = x;
            if (curveData.MinValue == double.MinValue)
                curveData.MinValue = y;
            if (curveData.MaxValue == double.MinValue)
                curveData.MaxValue = y;


            if (x > curveData.EndValue)
                curveData.EndValue = x;
            if (x < curveData.StartValue)
                curveData.StartValue = x;
            if (y > curveData.MaxValue)
                curveData.MaxValue = y;
            if (y < curveData.MinValue)
                curveData.MinValue = y;
        }

        /// <summary>
        /// 计算盈亏
        /// </summary>
        private void ProfitData()
        {
            if (optionInfoDict == null || optionInfoDict.Count == 0)
            {
                if (curProFit != null)
                {
                    curProFit.Max = double.MinValue;
                    curProFit.Min = double.MinValue;
                    curProFit.IsNegativeInfinity = false;
                    curProFit.IsPositiveInfinity = false;
                    curProFit.BalancePointList = new List<double>();
                }
                profitChart.CurveDataList = new CurveData();
                idList.Clear();
                return;
            }

            // The profit maps must exist before GetProfitPriceList, which sums profits into them
            // while collecting prices.
            curProFit = new Profit();
            curProFit.EndProfit = new Dictionary<double, double>();
            curProFit.CurProfit = new Dictionary<double, double>();

            List<decimal> priceList = this.GetProfitPriceList();

            ProfitInfo tmpProfit = profitService.GetProfitInfo(GetProfitAnysis(), priceList);

            // new decimal(-1, -1, -1, true, 0) equals decimal.MinValue, the service's no-value
            // marker; it is mapped to double.MinValue, the marker this class uses.
            curProFit.Max = tmpProfit.Max == new decimal(-1, -1, -1, true, 0) ? double.MinValue : Convert.ToDouble(tmpProfit.Max);
            curProFit.Min = tmpProfit.Min == new decimal(-1, -1, -1, true, 0) ? double.MinValue : Convert.ToDouble(tmpProfit.Min);
            curProFit.BalancePointList = new List<double>();
            // Break-even points are kept only when all positions share one date; otherwise the
            // list stays empty.
            if (isShowBalance)
            {
                foreach (decimal d in tmpProfit.BalnaceList)
                {
                    curProFit.BalancePointList.Add(System.Convert.ToDouble(d));
                }
            }
            curProFit.IsNegativeInfinity = tmpProfit.IsNegativeInfinity;
            curProFit.IsPositiveInfinity = tmpProfit.IsPositiveInfinity;

            // Draws the payoff lines from the maps filled above; with no summed profit it also
            // empties idList, but the loop below refills it from priceList.
            CreatePorfitPoint();

            profitChart.CurveDataList.TargetPrice = ExcePrice;

            idList.Clear();
            foreach (decimal d in priceList)
            {
                // Decimal strings such as 2.45 become the table's row codes and are parsed back to
                // double in FillData.
                idList.Add(d.ToString());
            }
        }

        /// <summary>
        /// Converts each held position into the service's input. The premium is the absolute single
        /// price, else the absolute theoretical price, else the decimal.MinValue marker, and size
        /// is unit times lot count, for example 10000 × 3 = 30000.
        /// </summary>
        private List<ProfitAnysis> GetProfitAnysis()
        {
            List<ProfitAnysis> profitAnysisList = new List<ProfitAnysis>();
            foreach (string di in optionInfoDict.Keys)
            {
                OptionInfo optionInfo = optionInfoDict[di];
                double price = double.MinValue;
                if (optionInfo.Price_Single == double.MinValue)
                {
                    if (optionInfo.Price_Theory_Single != double.MinValue)
                        price = Math.Abs(optionInfo.Price_Theory_Single);
                }
                else
                {
                    price = Math.Abs(optionInfo.Price_Single);
                }
                ProfitAnysis anysisInfo = new ProfitAnysis
                {
                    BuySellType = optionInfo.BuySellType,
                    GouGuType = optionInfo.GouGuType,
                    Id = optionInfo.Id,
                    ExcePrice = (decimal)optionInfo.Price,
                    Price = price == double.MinValue ? new decimal(-1, -1, -1, true, 0) : (decimal)price,
                    Unit = (decimal)(optionInfo.Unit * optionInfo.ShouCount),
                };
                profitAnysisList.Add(anysisInfo);
            }
            return profitAnysisList;
        }

        /// <summary>
        /// Sums end and current profit per underlying price across all positions with indicator
        /// data, and returns the distinct price grid. The grid comes only from the first such
        /// position; later positions still add their profits, so prices unique to them are plotted
        /// but get no table row.
        /// </summary>
        private List<decimal> GetProfitPriceList()
        {
            List<decimal> priceList = new List<decimal>();
            bool isFirstCaclPrice = false;
            foreach (string di in optionInfoDict.Keys)
            {
                OptionInfo optionInfo = optionInfoDict[di];
                OptionRiskIndicatorInfo indicatorInfo = DataCore.CreateInstance().GetOptionRiskIndicatorData(optionInfo.Id);
                if (indicatorInfo == null || indicatorInfo.RiskIndicatorDataList == null)
                    continue;

                foreach (OptionRiskIndicatorData riskIndicatorData in indicatorInfo.RiskIndicatorDataList)
                {
                    double key = riskIndicatorData.Price;
                    // Example: two positions that both report price 2.5 with end profits 100 and
                    // −40 leave EndProfit[2.5] = 60.
                    if (curProFit.EndProfit.ContainsKey(key))
                        curProFit.EndProfit[key] = curProFit.EndProfit[key] + riskIndicatorData.EndProfit;
                    else
                        curProFit.EndProfit[key] = riskIndicatorData.EndProfit;

                    if (curProFit.CurProfit.ContainsKey(key))
                        curProFit.CurProfit[key] = curProFit.CurProfit[key] + riskIndicatorData.CurrentProfit;
                    else
                        curProFit.CurProfit[key] = riskIndicatorData.CurrentProfit;

                    if (isFirstCaclPrice)
                        continue;
                    key = riskIndicatorData.Price;
                    decimal d = 0;
                    // The double price passes through its string form to become a decimal, so 2.45
                    // becomes 2.45m; a price that fails to parse is left out of the grid.
                    if (decimal.TryParse(key.ToString(), out d))
                    {
                        // Contains keeps the grid free of duplicates in first-seen order.
                        if (!priceList.Contains(d))
                            priceList.Add(d);
                    }
                }
                // Set only after a position with data, so positions without data do not use up the
                // price-grid slot.
                isFirstCaclPrice = true;
            }
            return priceList;
        }

        /// <summary>
        /// Builds the payoff chart from the summed profits: end profit as the first line, which
        /// DensityBalance relies on, then current profit, sharing one set of extremes so both fit
        /// the same axes.
        /// </summary>
        private void CreatePorfitPoint()
        {
            if (curProFit.EndProfit.Count == 0)
            {
                profitChart.CurveDataList = new CurveData();
                idList.Clear();
                return;
            }
            CurveData curveData = new CurveData();
            curveData.MinValue = double.MinValue;
            curveData.MaxValue = double.MinValue;
            curveData.StartValue = double.MinValue;
            curveData.EndValue = double.MinValue;

            // Must be added first; DensityBalance reads LineData[0] as the end-profit curve.
            CreatePorfitPoint(curveData, curProFit.EndProfit, true, "到期损益");
            CreatePorfitPoint(curveData, curProFit.CurProfit, false, "当日损益");

            JudgeAxisType(curveData);

            profitChart.CurveDataList = curveData;
        }

        /// <summary>
        /// Appends one line with a point per price, widening the shared extremes as it goes. End
        /// profit is drawn in red, current profit in royal blue, and the shadow fill is chosen by
        /// the line name.
        /// </summary>
        private void CreatePorfitPoint(CurveData curveData, Dictionary<double, double> pointDict, bool isEndProfit, string name)
        {
            List<PointValue> pointValueList = new List<PointValue>();
            foreach (double d in pointDict.Keys)
            {
                PointValue pointValue = new PointValue();
                pointValue.XValue = d;
                pointValue.YValue = pointDict[d];
                pointValueList.Add(pointValue);

                JudgeMaxMin(curveData, pointValue.XValue, pointValue.YValue);
            }
            LineData lineData = new LineData();
            lineData.LineType = LineType.Curve;
            lineData.LinePen = isEndProfit ? System.Drawing.Pens.Red : System.Drawing.Pens.RoyalBlue;
            lineData.PointValue = pointValueList;
            lineData.QuoteName = name;
            lineData.IsShadowLine = name == "到期损益";
            curveData.LineData.Add(lineData);
        }

        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            // The base class handles its own press logic before subscribers are told.
            base.OnMouseDown(sender, e);

            if (OnMouseDownEvent != null)
                OnMouseDownEvent(sender, e);
        }

        /// <summary>
        /// 鼠标悬停
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMouseHover(object sender, MouseEventArgs e)
        {
            base.OnMouseHover(sender, e);

            if(isShowEllipsisMaxRisk && maxRiskRect.Contains(e.Location))
            {
                string tmpStr = "";
                if (curProFit != null)
                {
                    //最大风险
                    if (curProFit.Min != double.MinValue)
                    {
                        // The first slot shows Min, so the tooltip reads Min here.
                        tmpStr = curProFit.Min.ToString("N2");
                    }
                }
                if (string.IsNullOrEmpty(tmpStr))
                    HideToolTip();
                else
                {
                    toolTip.SetToolTip(ParentControl, tmpStr);
                    toolTip.Active = true;
                }
            }
            else if(isShowEllipsisMaxProfit && maxProfitRect.Contains(e.Location))
            {
                string tmpStr = "";
                if (curProFit != null)
                {
                    //最大收益
                    if (curProFit.Max != double.MinValue)
                    {
                        tmpStr = curProFit.Max.ToString("N2");
                    }
                }
                if (string.IsNullOrEmpty(tmpStr))
                    HideToolTip();
                else
                {
                    toolTip.SetToolTip(ParentControl, tmpStr);
                    toolTip.Active = true;
                }
            }
            else if (isShowEllipsisBalance && balanceRect.Contains(e.Location))
            {
                string tmpStr = "";
                if (curProFit != null)
                {
                    //盈亏平衡点
                    foreach (double d in curProFit.BalancePointList)
                    {
                        if (!string.IsNullOrEmpty(tmpStr))
                            tmpStr += ",";
                        tmpStr += d.ToString("N4");
                    }
                }
                if (string.IsNullOrEmpty(tmpStr))
                    HideToolTip();
                else
                {
                    toolTip.SetToolTip(ParentControl, tmpStr);
                    toolTip.Active = true;
                }
            }
            else
            {
                HideToolTip();
            }
        }

        /// <summary>
        /// 隐藏提示
        /// </summary>
        private void HideToolTip()
        {
            // Deactivating rather than disposing lets the same tooltip be reused on the next
            // hover.
            if (toolTip != null && toolTip.Active)
                toolTip.Active = false;
        }

        /// <summary>
        /// 鼠标离开
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            HideToolTip();
        }

        /// <summary>
        /// 改变客户区
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            int margin = 24;
            // A non-positive height collapses the charts to zero height rather than giving a
            // negative size.
            profitChart.ClientRectangle = new Rectangle(Left, Top, Width / 3, (this.Height > 0 ? this.Height / 2 : 0));
            probabilityChart.ClientRectangle = new Rectangle(Left, profitChart.Bottom, profitChart.Width, profitChart.Height);
            maxRiskStringRect = new Rectangle(probabilityChart.Right + margin, Top, DPIHelper.Instance.GetDPIValue(80), (this.Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0));
            // Value boxes sit two pixels above their labels; DrawBackground swaps in the label box
            // when an infinity flag is set.
            maxRiskRect = new Rectangle(maxRiskStringRect.Right, Top - 2, DPIHelper.Instance.GetDPIValue(120), maxRiskStringRect.Height);
            maxProfitStringRect = new Rectangle(maxRiskRect.Right, maxRiskStringRect.Top, maxRiskStringRect.Width, maxRiskStringRect.Height);
            maxProfitRect = new Rectangle(maxProfitStringRect.Right, maxRiskRect.Top, maxRiskRect.Width, maxRiskRect.Height);
            balanceStringRect = new Rectangle(maxProfitRect.Right, maxRiskStringRect.Top, DPIHelper.Instance.GetDPIValue(100), maxRiskStringRect.Height);
            balanceRect = new Rectangle(balanceStringRect.Right, maxRiskRect.Top, DPIHelper.Instance.GetDPIValue(260), maxRiskRect.Height);

            // The table fills the height left below the summary row, less two pixels.
            int tableHeight = this.Height - 2 - maxRiskStringRect.Height;
            tableChart.ClientRectangle = new Rectangle(maxRiskStringRect.Left, maxRiskStringRect.Bottom, DPIHelper.Instance.GetDPIValue(600), this.Height > 0 ? tableHeight : 0);
        }

        /// <summary>
        /// 释放
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // Detaching subscribers first stops forwarded presses from reaching them during
            // teardown.
            this.OnMouseDownEvent = null;
            optionInfoDict = null;
            avgDict = null;
            bzcDict = null;
            if (idList != null)
            {
                idList.Clear();
                idList.TrimExcess();
                idList = null;
            }
            if (toolTip != null)
            {
                toolTip.Dispose();
                toolTip = null;
            }

            if (rowList != null)
            {
                rowList.Clear();
                rowList.TrimExcess();
                rowList = null;
            }
            if (profitService != null)
            {
                profitService.Dispose();
                profitService = null;
            }

            normalDistribution = null;
            profitChart = null;
            probabilityChart = null;
            tableChart = null;
            curProFit = null;
        }
    }
}
