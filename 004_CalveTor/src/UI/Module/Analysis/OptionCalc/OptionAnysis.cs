/*
 * Lays out and draws an option analysis view with two tabs, profit and risk, stacked under a drag
 * splitter and a strip of check boxes with one box per option entry. Sizing runs top to bottom:
 * OnSizeChanged places the splitter, the tab rectangles and the check box panel. SetClient then
 * gives the remaining height to the chart for the selected tab and an empty rectangle to the
 * other. Three dictionaries keyed by option id are kept in step: the check boxes, every known
 * OptionInfo, and only the checked ones. UpdateCheckBox and the check box handler feed the risk
 * chart entry by entry, while the profit chart is rebuilt from the whole checked set each time.
 */
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Module.Analysis.OptionCalc
{
    /// <summary>
    /// 期权分析
    /// </summary>
    public class OptionAnysis : ChartBase
    {
        /// <summary>
        /// Raised after any mouse press on this view, and re-raised with the original sender for
        /// presses on the profit or risk chart.
        /// </summary>
        public event EventHandler OnMouseDownEvent;

        /// <summary>
        /// Child charts are added to Charts in this order: splitter, profit chart, risk chart,
        /// check box panel. Both analysis charts share one handler, so their presses surface
        /// through OnMouseDownEvent.
        /// </summary>
        public OptionAnysis(Control con)
            : base()
        {
            this.ParentControl = con;
            this.checkBoxIdDict = new Dictionary<string, CheckBoxExChart>();
            this.checkedInfoDict = new Dictionary<string, OptionInfo>();
            this.idInfoDict = new Dictionary<string, OptionInfo>();

            this.hSplit = new HSplit()
            {
                BottomLine = true,
                ParentControl = this.ParentControl
            };
            this.Charts.Add(this.hSplit);

            //损益
            this.profitAnaly = new ProfitAnalysis(con);
            this.Charts.Add(this.profitAnaly);

            //风险
            this.riskAnaly = new RiskAnalysis(con);
            this.Charts.Add(this.riskAnaly);
            this.profitAnaly.OnMouseDownEvent += ProfitAnaly_OnMouseDownEvent;
            this.riskAnaly.OnMouseDownEvent += ProfitAnaly_OnMouseDownEvent;

            this.panel = new PanlChart(this.ParentControl)
            {
                Background = BrushManager.Brush_235_235_235,
                BorderPen = PenManager.Pen_135_135_135
            };
            this.panel.PanelHeightChanged += Panel_PanelHeightChanged;
            this.Charts.Add(this.panel);
        }

        #region 属性
        /// <summary>
        /// Write-only; the same code goes to both analysis charts so they work on the same value.
        /// </summary>
        public string Code
        {
            set
            {
                this.riskAnaly.Code = value;
                this.profitAnaly.Code = value;
            }
        }

        /// <summary>
        /// Write-only and forwarded to both charts, like Code.
        /// </summary>
        public double ExcePrice
        {
            set
            {
                this.riskAnaly.ExcePrice = value;
                this.profitAnaly.ExcePrice = value;
            }
        }

        /// <summary>
        /// Only the profit chart takes a start time; the risk chart is not given one.
        /// </summary>
        public DateTime StartDateTime
        {
            set
            {
                this.profitAnaly.StartDateTime = value;
            }
        }
        #endregion

        /// <summary>
        /// Paints the tab strip: the selected tab gets the gray fill, the font from
        /// GetCurrentFont(true, ...) and the darker text brush, while the other tab sits on white.
        /// A vertical line closes each tab's right edge.
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.FillRectangle(BrushManager.Brush_255_255_255, this.ClientRectangle);

            graphics.FillRectangle(BrushManager.Brush_235_235_235, this.isClickSunYi ? this.sunYiRect : this.fengXianRect);

            StringFormat format = StringFormatManager.StringFormat_VCenter_HCenter;
            // The profit label sits 2 px below the top of its rectangle and the risk label 1 px
            // below, shifting the text inside the tab without moving the tab itself.
            var rect = new Rectangle(this.sunYiRect.Left, this.sunYiRect.Top + 2, this.sunYiRect.Width, this.sunYiRect.Height);

            //绘制文字
            graphics.DrawString("损益分析", FontHelper.GetCurrentFont(this.isClickSunYi, true, false),
                this.isClickSunYi ? BrushManager.Brush_56_56_56 : BrushManager.Brush_73_73_73,
                rect,
                format);

            rect = new Rectangle(this.fengXianRect.Left, this.fengXianRect.Top + 1, this.fengXianRect.Width, this.fengXianRect.Height);
            graphics.DrawString("风险分析", FontHelper.GetCurrentFont(!this.isClickSunYi, true, false),
                this.isClickSunYi ? BrushManager.Brush_73_73_73 : BrushManager.Brush_56_56_56,
                rect,
                format);

            graphics.DrawLine(PenManager.Pen_153_153_153, this.sunYiRect.Right, this.sunYiRect.Top,
                this.sunYiRect.Right, this.sunYiRect.Bottom - 1);

            graphics.DrawLine(PenManager.Pen_153_153_153, this.fengXianRect.Right, this.fengXianRect.Top,
                this.fengXianRect.Right, this.fengXianRect.Bottom - 1);

            //绘制底线
            if (this.isClickSunYi)
            {
                graphics.DrawLine(PenManager.Pen_153_153_153, this.fengXianRect.Left,
                    this.fengXianRect.Bottom - 1, this.fengXianRect.Right, this.fengXianRect.Bottom - 1);
            }
            else
            {
                graphics.DrawLine(PenManager.Pen_153_153_153, this.sunYiRect.Left,
                    this.sunYiRect.Bottom - 1, this.sunYiRect.Right, this.sunYiRect.Bottom - 1);
            }

            graphics.DrawLine(PenManager.Pen_153_153_153, this.fengXianRect.Right, this.fengXianRect.Bottom - 1,
                this.Right, this.fengXianRect.Bottom - 1);
        }

        /// <summary>
        /// Tab hit areas, recomputed in OnSizeChanged; the risk tab starts exactly where the profit
        /// tab ends.
        /// </summary>
        private Rectangle sunYiRect = new Rectangle();
        private Rectangle fengXianRect = new Rectangle();
        /// <summary>
        /// True shows the profit chart and false the risk chart; the view starts on profit.
        /// </summary>
        private bool isClickSunYi = true;

        /// <summary>
        /// Passes the drag position to the splitter, repaints, and returns whatever offset the
        /// splitter reports so the caller can resize around it.
        /// </summary>
        public int ModifySize(int y)
        {
            var offsetY = this.hSplit.DrapSplit(y);
            InvalidateRegion(this);
            return offsetY;
        }

        /// <summary>
        /// True while the splitter holds a pressed mouse; OnMouseMove uses the same flag to show
        /// the resize cursor.
        /// </summary>
        public bool IsSplitMouseDown
        {
            get { return this.hSplit.IsMouseDown; }
        }

        /// <summary>
        /// Ends a splitter drag; OnMouseUp calls this on every release.
        /// </summary>
        public void CancelModifySize()
        {
            this.hSplit.CancelDrapSplit();
        }

        /// <summary>
        /// 更新CheckBox
        /// </summary>
        /// <param name="infoDict"></param>
        public void UpdateCheckBox(Dictionary<string, OptionInfo> infoDict)
        {
            // Syncs the boxes with infoDict: ids no longer present are removed, known ids are
            // renamed, and each new non-sum entry gets a box that starts checked, laid left to
            // right. Width is text width plus 16, raised to 150 when smaller: a 100 px name gives
            // 150 and a 200 px name gives 216. x restarts at 0 on every call, so new boxes start
            // at the panel's left edge.
            const int maxWidth = 150, minWidth = 150;
            var x = 0;
            var y = 2;

            List<string> idList = new List<string>();
            // Every box id is compared here, checked or not.
            foreach (string key in this.checkBoxIdDict.Keys)
            {
                if (!infoDict.ContainsKey(key))
                    idList.Add(key);
            }
            // Removal runs first so the later passes only see ids that are still in infoDict.
            if (idList.Count > 0)
                this.DeleteCheckBox(idList);

            List<OptionInfo> infoList = new List<OptionInfo>();
            foreach (var info in infoDict.Values)
            {
                // Sum entries never get a box and never reach the risk chart.
                if (info.IsSum)
                    continue;

                // Known ids only get their caption refreshed, whether checked or not.
                if (this.checkBoxIdDict.ContainsKey(info.Id))
                {
                    //检查名称是否发生了更改
                    if (this.checkBoxIdDict[info.Id].Caption != info.DisplayName)
                        this.checkBoxIdDict[info.Id].Caption = info.DisplayName;
                }
                else
                {
                    // Collected so the risk chart receives every new entry in one AddChartData
                    // call after the loop.
                    infoList.Add(info);

                    var strSize = FontHelper.GetChineseMessString(info.DisplayName);
                    int width = (int)strSize.Width + 16;
                    if (width < maxWidth)
                        width = minWidth;

                    // A new entry starts checked, so it counts at once toward checkedInfoDict and
                    // the profit chart's next build.
                    this.checkedInfoDict[info.Id] = info;
                    this.idInfoDict[info.Id] = info;

                    CheckBoxExChart chart = new CheckBoxExChart(this.ParentControl)
                    {
                        Check_Image = ImageIconManager.Check_Image,
                        Check_Image_Hover = ImageIconManager.Check_Image,
                        Checked_Image = ImageIconManager.Checked_Image,
                        Checked_Image_Hover = ImageIconManager.Checked_Image,
                        Caption = info.DisplayName,
                        ID = info.Id,
                        BackColorBrush = this.panel.Background,
                        IsChecked = true,
                    };
                    // Handler for this new box; if the panel already holds a box with the same id,
                    // that box takes this one's place in checkBoxIdDict below.
                    chart.CheckBoxCheckedChanged += Chart_CheckBoxCheckedChanged;

                    var isAdded = false;
                    // If the panel already holds a box with this id, it is checked again and kept
                    // in checkBoxIdDict instead of a second box being added.
                    foreach (var childChart in this.panel.Charts)
                    {
                        if (childChart is CheckBoxExChart)
                        {
                            var tmpChart = childChart as CheckBoxExChart;
                            if (tmpChart.ID != info.Id)
                                continue;

                            if (!tmpChart.IsChecked)
                                tmpChart.IsChecked = true;
                            chart = tmpChart;
                            isAdded = true;
                            break;
                        }
                    }

                    // Holds the panel's existing box when one was found, otherwise the new one; x
                    // still advances by width either way.
                    this.checkBoxIdDict[info.Id] = chart;

                    if (!isAdded)
                    {
                        //添加    
                        this.panel.AddChart(chart, x, y, width, 20);
                    }

                    x += width;
                }
            }

            if (infoList.Count > 0)
            {
                this.riskAnaly.AddChartData(infoList);
            }

            // The strip is shown only when more than one entry is checked; with a single checked
            // entry it stays hidden.
            this.panel.IsShowChildChart = this.checkedInfoDict.Count > 1;
        }

        /// <summary>
        /// 删除CheckBox
        /// </summary>
        /// <param name="idList"></param>
        public void DeleteCheckBox(List<string> idList)
        {
            // Unknown ids are skipped here, but the full list still goes to the risk chart below.
            foreach (var id in idList)
            {
                if (!this.checkBoxIdDict.ContainsKey(id))
                    continue;

                this.Delete(id);
            }
            this.riskAnaly.RemoveOptionInfo(idList);
            this.panel.IsShowChildChart = this.checkedInfoDict.Count > 1;
        }

        /// <summary>
        /// Expects id to be in checkBoxIdDict, whose indexer throws otherwise; DeleteCheckBox
        /// checks that first. The box is unchecked before its handler is detached and it leaves the
        /// panel.
        /// </summary>
        private void Delete(string id)
        {
            var chart = this.checkBoxIdDict[id];
            chart.IsChecked = false;
            if (this.checkedInfoDict.ContainsKey(id))
                this.checkedInfoDict.Remove(id);
            chart.CheckBoxCheckedChanged -= Chart_CheckBoxCheckedChanged;
            this.panel.RemoveChart(chart);
            this.checkBoxIdDict.Remove(id);
            this.idInfoDict.Remove(id);
        }

        /// <summary>
        /// Drops every box and both charts' data; unlike Delete, it leaves each box's checked state
        /// alone. checkBoxIdDict is emptied after the loop because removing keys while enumerating
        /// it throws InvalidOperationException. Any exception in here is swallowed, and the state
        /// stays as far as the loop got.
        /// </summary>
        public void Clear()
        {
            try
            {
                this.panel.IsShowChildChart = false;
                List<string> idList = new List<string>();
                foreach (var id in this.checkBoxIdDict.Keys)
                {
                    idList.Add(id);
                    var chart = this.checkBoxIdDict[id];
                    if (this.checkedInfoDict.ContainsKey(id))
                        this.checkedInfoDict.Remove(id);
                    chart.CheckBoxCheckedChanged -= Chart_CheckBoxCheckedChanged;
                    this.panel.RemoveChart(chart);
                    this.idInfoDict.Remove(id);
                }
                this.checkBoxIdDict.Clear();
                this.riskAnaly.Clear();
                this.profitAnaly.Clear();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Refreshes captions from idInfoDict, which must hold every id in checkBoxIdDict or the
        /// indexer throws. The risk chart then updates itself, and the profit chart is rebuilt from
        /// the checked set.
        /// </summary>
        public void UpdateData()
        {
            foreach (var id in this.checkBoxIdDict.Keys)
            {
                this.checkBoxIdDict[id].Caption = this.idInfoDict[id].DisplayName;
            }

            this.riskAnaly.UpdateData();

            this.profitAnaly.BuiltProfitChart(this.checkedInfoDict);
        }

        /// <summary>
        /// Builds through the profit chart's BuiltChart without passing the checked set, unlike
        /// BuiltProfitChart.
        /// </summary>
        public void BuiltDensityChart()
        {
            this.profitAnaly.BuiltChart();
        }

        public void BuiltProfitChart()
        {
            this.profitAnaly.BuiltProfitChart(this.checkedInfoDict);
        }

        /// <summary>
        /// 是否无数据
        /// </summary>
        /// <returns></returns>
        public bool IsNoData()
        {
            // Answers from the profit chart alone; the risk chart is not consulted.
            return this.profitAnaly.IsNoData();
        }

        /// <summary>
        /// Resets the panel to zero height at its current position, then lays out the charts again
        /// from the panel's bottom.
        /// </summary>
        private void Panel_PanelHeightChanged()
        {
            this.panel.ClientRectangle = new Rectangle(this.panel.Left, this.panel.Top, this.panel.Width, 0);
            this.SetClient();
        }

        /// <summary>
        /// Keeps checkedInfoDict and the risk chart in step with one box: checking adds its
        /// OptionInfo from idInfoDict, and unchecking removes it. In both cases the profit chart is
        /// rebuilt from the whole checked set.
        /// </summary>
        private void Chart_CheckBoxCheckedChanged(string id, bool isChecked)
        {
            //更新数据
            if (isChecked)
            {
                OptionInfo info = this.idInfoDict[id];
                this.checkedInfoDict[id] = info;

                this.riskAnaly.AddChartData(new List<OptionInfo>() { info });
            }
            else
            {
                if (this.checkedInfoDict.ContainsKey(id))
                    this.checkedInfoDict.Remove(id);

                this.riskAnaly.RemoveOptionInfo(new List<string>() { id });
            }
            this.profitAnaly.BuiltProfitChart(this.checkedInfoDict);
        }

        /// <summary>
        /// Shared by both analysis charts and by OnMouseDown to re-raise a press; the null check
        /// covers the case where nobody has subscribed.
        /// </summary>
        private void ProfitAnaly_OnMouseDownEvent(object sender, EventArgs e)
        {
            if (this.OnMouseDownEvent != null)
                this.OnMouseDownEvent(sender, e);
        }

        private HSplit hSplit;
        private ProfitAnalysis profitAnaly;
        private RiskAnalysis riskAnaly;
        private PanlChart panel;
        /// <summary>
        /// checkBoxIdDict and idInfoDict are filled and emptied together, so they share keys;
        /// checkedInfoDict only receives ids that also get a box.
        /// </summary>
        private Dictionary<string, CheckBoxExChart> checkBoxIdDict;
        private Dictionary<string, OptionInfo> checkedInfoDict;
        private Dictionary<string, OptionInfo> idInfoDict;

        #region MOUSE

        /// <summary>
        /// While the splitter is pressed, the cursor shows vertical resizing.
        /// </summary>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            if (this.hSplit.IsMouseDown)
            {
                this.ParentControl.Cursor = Cursors.SizeNS;
                return;
            }
        }

        /// <summary>
        /// The tab rectangles touch but do not overlap, because Rectangle.Contains excludes the
        /// right edge, so at most one tab matches. A hit records the choice with ModuleStatical and
        /// lays the view out again; every press is then forwarded through OnMouseDownEvent.
        /// </summary>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            bool update = false;
            if (this.sunYiRect.Contains(e.Location))
            {
                update = true;
                this.isClickSunYi = true;
                ModuleStatical.Instance.OptionCalcBuringPoint(OptionCalcModuleType.Profit, null);
            }
            if (this.fengXianRect.Contains(e.Location))
            {
                update = true;
                this.isClickSunYi = false;
                ModuleStatical.Instance.OptionCalcBuringPoint(OptionCalcModuleType.Risk, null);
            }
            if (update) this.SetClient();

            this.ProfitAnaly_OnMouseDownEvent(sender, e);
        }

        /// <summary>
        /// Any mouse release ends a splitter drag.
        /// </summary>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);
            this.CancelModifySize();
        }

        /// <summary>
        /// Stacks from the top: a splitter 5 px tall after DPI scaling, an 80 by 24 px tab pair one
        /// pixel below it, then the check box panel at height 0. With Height 0, the splitter and
        /// tabs also collapse to zero height.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.hSplit.ClientRectangle = new Rectangle(this.Left, this.Top, this.Width, this.Height > 0 ? DPIHelper.Instance.GetDPIValue(5) : 0);
            this.sunYiRect = new Rectangle(this.Left, this.hSplit.Bottom + 1, DPIHelper.Instance.GetDPIValue(80), this.Height > 0 ? DPIHelper.Instance.GetDPIValue(24) : 0);
            this.fengXianRect = new Rectangle(this.sunYiRect.Right, this.sunYiRect.Top, this.sunYiRect.Width, this.sunYiRect.Height);

            var checkBoxHeight = 0;
            if (this.Height <= 0)
                checkBoxHeight = 0;
            this.panel.ClientRectangle = new Rectangle(this.Left, this.sunYiRect.Bottom + 1, this.Width, checkBoxHeight);
            this.SetClient();
        }

        /// <summary>
        /// The visible chart starts one pixel below the panel and runs to this view's bottom:
        /// Bottom 400 with a panel bottom of 60 gives a top of 61 and a height of 339. The hidden
        /// chart gets an empty rectangle.
        /// </summary>
        private void SetClient()
        {
            var rectTop = this.panel.Bottom + 1;
            if (this.isClickSunYi)
            {
                this.profitAnaly.ClientRectangle = new Rectangle(this.Left, rectTop, this.Width, this.Height > 0 ? this.Bottom - rectTop : 0);
                this.riskAnaly.ClientRectangle = new Rectangle();
            }
            else
            {
                this.riskAnaly.ClientRectangle = new Rectangle(this.Left, rectTop, this.Width, this.Height > 0 ? this.Bottom - rectTop : 0);
                this.profitAnaly.ClientRectangle = new Rectangle();
            }

            this.InvalidateAll();
        }
        #endregion

        /// <summary>
        /// Clears the event and every reference after the base dispose; any later call that reaches
        /// a child chart or a dictionary throws NullReferenceException.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.OnMouseDownEvent = null;
            this.hSplit = null;
            this.profitAnaly = null;
            this.riskAnaly = null;
            this.panel = null;
            this.checkBoxIdDict = null;
            this.checkedInfoDict = null;
            this.idInfoDict = null;
        }
    }
}
