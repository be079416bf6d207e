/*
 * Draws the option risk greeks Delta, Gamma, Vega, Theta and Rho, each in its own DrawCurveChart
 * placed in a grid. Callers add or remove options by id, and every change rebuilds all five charts
 * through OperatorData. For each chart, OperatorDeltaData pulls each option's risk points from
 * DataCore by id. A checked chart sums the greek across options at equal prices into one line, and
 * an unchecked one draws a line per option. Bounds gathered by SetMaxMinValue are turned into an
 * AxisType by JudgeAxisType. Mouse presses on the panel or any sub-chart are relayed through
 * OnMouseDownEvent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CalveTor.UI.Base;
using System.Windows.Forms;
using CalveTor.UI.Controls.SolveZa.CommonControls.Curve;
using CalveTor.Data.Define;
using CalveTor.Data.DataCore;
using CalveTor.Global;

namespace CalveTor.UI.Module.Analysis.OptionCalc
{
    public class RiskAnalysis : ChartBase
    {
        /// <summary>
        /// One sub-chart per greek; riskType 0 to 4 in OperatorDeltaData and BulitPoint maps to
        /// them in declaration order.
        /// </summary>
        DrawCurveChart deltaChart;
        DrawCurveChart gammaChart;
        DrawCurveChart vegaChart;
        DrawCurveChart thetaChart;
        DrawCurveChart rhoChart;

        /// <summary>
        ///  存储期权的合约编号，当前价格
        /// </summary>
        Dictionary<string, OptionInfo> optionInfoDict = null;

        public string Code { set; get; }

        /// <summary>
        /// Copied into TargetPrice of every CurveData built by SetCurveData, so set it before
        /// AddChartData or UpdateData for new curves to carry it.
        /// </summary>
        public double ExcePrice { set; get; }

        /// <summary>
        /// 全局事件监听器
        /// </summary>
        public event EventHandler OnMouseDownEvent;

        /// <summary>
        /// Builds the five sub-charts on con. All start checked, so each first shows the summed
        /// curve, and all share the same mouse and checkbox handlers.
        /// </summary>
        public RiskAnalysis(Control con)
        {
            ParentControl = con;
            deltaChart = new DrawCurveChart() { ParentControl = con, ChartName = "Delta", Title = "Delta", IsShowScale = true, IsChecked = true,BorderStyle = ChartBorder.Left };
            deltaChart.MouseDown += DeltaChart_MouseDown;
            deltaChart.CheckeBoxExchange += DeltaChart_CheckeBoxExchange;
            Charts.Add(deltaChart);

            gammaChart = new DrawCurveChart() { ParentControl = con, ChartName = "Gamma", Title = "Gamma", IsShowScale = true, IsChecked = true, BorderStyle = ChartBorder.Left };
            gammaChart.MouseDown += DeltaChart_MouseDown;
            gammaChart.CheckeBoxExchange += DeltaChart_CheckeBoxExchange;
            Charts.Add(gammaChart);

            vegaChart = new DrawCurveChart() { ParentControl = con, ChartName = "Vega", Title = "Vega", IsShowScale = true, IsChecked = true, BorderStyle = ChartBorder.Left | ChartBorder.Right | ChartBorder.Bottom };
            vegaChart.MouseDown += DeltaChart_MouseDown;
            vegaChart.CheckeBoxExchange += DeltaChart_CheckeBoxExchange;
            Charts.Add(vegaChart);

            thetaChart = new DrawCurveChart() { ParentControl = con, ChartName = "Theta", Title = "Theta", IsShowScale = true, IsChecked = true, BorderStyle = ChartBorder.Left | ChartBorder.Top | ChartBorder.Bottom };
            thetaChart.MouseDown += DeltaChart_MouseDown;
            thetaChart.CheckeBoxExchange += DeltaChart_CheckeBoxExchange;
            Charts.Add(thetaChart);

            rhoChart = new DrawCurveChart() { ParentControl = con, ChartName = "Rho", Title = "Rho", IsShowScale = true, IsChecked = true };
            rhoChart.MouseDown += DeltaChart_MouseDown;
            rhoChart.CheckeBoxExchange += DeltaChart_CheckeBoxExchange;
            Charts.Add(rhoChart);

            // Must exist before SetCheckboxStatus, which reads its Count.
            optionInfoDict = new Dictionary<string, OptionInfo>();
            SetCheckboxStatus();
        }

        /// <summary>
        /// Redraws only the toggled chart. The isChecked argument is not read, because
        /// OperatorDeltaData reads curveChart.IsChecked itself.
        /// </summary>
        private void DeltaChart_CheckeBoxExchange(string chartName, bool isChecked)
        {
            switch (chartName)
            {
                case "Delta":
                    OperatorDeltaData(deltaChart, 0);
                    break;
                case "Gamma":
                    OperatorDeltaData(gammaChart, 1);
                    break;
                case "Vega":
                    OperatorDeltaData(vegaChart, 2);
                    break;
                case "Theta":
                    OperatorDeltaData(thetaChart, 3);
                    break;
                case "Rho":
                    OperatorDeltaData(rhoChart, 4);
                    break;
                case "Test":
                    OperatorDeltaData(rhoChart, 5);
                    break;
            }
        }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            // Fills the ClientRectangle white after the base background is drawn.
            graphics.FillRectangle(BrushManager.Brush_255_255_255, ClientRectangle);
        }
        /// <summary>
        /// 设置复选框的状态,根据策略条数设置是否显示复选框
        /// </summary>
        private void SetCheckboxStatus()
        {
            // Checkboxes appear only with two or more options, because a single option has nothing
            // to sum.
            bool isShow = optionInfoDict.Count > 1;
            deltaChart.IsShowCheckBox = isShow;
            gammaChart.IsShowCheckBox = isShow;
            vegaChart.IsShowCheckBox = isShow;
            thetaChart.IsShowCheckBox = isShow;
            rhoChart.IsShowCheckBox = isShow;
        }

        /// <summary>
        /// Rebuilds all five charts from optionInfoDict; called after each change to the option
        /// set.
        /// </summary>
        private void OperatorData()
        {
            OperatorDeltaData(deltaChart, 0);
            OperatorDeltaData(gammaChart, 1);
            OperatorDeltaData(vegaChart, 2);
            OperatorDeltaData(thetaChart, 3);
            OperatorDeltaData(rhoChart, 4);
        }

        /// <summary>
        /// 根据选择的期权 价格信息
        /// </summary>
        /// <param name="curveChart"></param>
        /// <param name="riskType"></param>
        /// Delta = 0,
        /// Gamma = 1,
        /// Vega = 2,
        /// Theta = 3,
        /// Rho = 4,
        private void OperatorDeltaData(DrawCurveChart curveChart, int riskType)
        {
            // With no options, or none with risk data, this empty CurveData is assigned unchanged
            // at the end, which clears the chart.
            CurveData curveData = new CurveData();
            if (optionInfoDict.Count > 0)
            {
                // double.MinValue marks a bound as not yet set; SetMaxMinValue replaces it with
                // the first point seen.
                double xMin = double.MinValue;
                double xMax = double.MinValue;
                double yMin = double.MinValue;
                double yMax = double.MinValue;
                // Checked: the greek of all options is summed per price into one dict. For
                // example, option A with Delta 0.6 and option B with Delta -0.2 at price 10 give
                // the point (10, 0.4).
                if (curveChart.IsChecked)//选中
                {
                    bool available = false;//该期权是否可用
                    Dictionary<double, double> dict = new Dictionary<double, double>();
                    foreach (string key in optionInfoDict.Keys)
                    {
                        OptionRiskIndicatorInfo indInfo = DataCore.CreateInstance().GetOptionRiskIndicatorData(key);
                        if (indInfo == null || indInfo.RiskIndicatorDataList == null)
                            continue;
                        available = true;
                        foreach (OptionRiskIndicatorData indData in indInfo.RiskIndicatorDataList)
                        {
                            BulitPoint(indData, riskType, curveChart.IsChecked, dict, ref xMin, ref xMax, ref yMin, ref yMax);
                        }
                    }
                    if (available)
                    {
                        // The bounds gathered in BulitPoint saw running partial sums, not final
                        // totals, so they are reset and recomputed from the finished dict.
                        xMin = double.MinValue;
                        xMax = double.MinValue;
                        yMin = double.MinValue;
                        yMax = double.MinValue;
                        //开始赋值
                        foreach (double xdouble in dict.Keys)
                        {
                            SetMaxMinValue(xdouble, dict[xdouble], ref xMin, ref xMax, ref yMin, ref yMax);
                        }
                        SetCurveData(curveData, dict, xMin, xMax, yMin, yMax);
                    }
                }
                else//未选中
                {
                    // Unchecked: one line per option, each built from its own dict.
                    bool available = false;
                    foreach (string key in optionInfoDict.Keys)//单个期权
                    {
                        OptionRiskIndicatorInfo indInfo = DataCore.CreateInstance().GetOptionRiskIndicatorData(key);
                        if (indInfo == null || indInfo.RiskIndicatorDataList == null)
                            continue;
                        available = true;
                        Dictionary<double, double> dict = new Dictionary<double, double>();
                        foreach (OptionRiskIndicatorData indData in indInfo.RiskIndicatorDataList)
                        {
                            BulitPoint(indData, riskType, curveChart.IsChecked, dict, ref xMin, ref xMax, ref yMin, ref yMax);
                        }
                        // Bounds are not reset between options. Each SetCurveData call therefore
                        // sets the axis from every option read so far, and the last call covers
                        // them all.
                        if (available)
                            SetCurveData(curveData, dict, xMin, xMax, yMin, yMax);
                    }
                }
            }

            curveChart.CurveDataList = curveData;
        }

        /// <summary>
        /// Picks the greek chosen by riskType from one data point, stores it under its Price in
        /// dict and widens the bounds. A riskType outside 0 to 4 yields 0.
        /// </summary>
        private void BulitPoint(OptionRiskIndicatorData indData, int riskType, bool isChecked, Dictionary<double, double> dict, ref double xMin, ref double xMax, ref double yMin, ref double yMax)
        {
            double price = indData.Price;
            double riskValue = 0;

            switch (riskType)
            {
                case 0:
                    riskValue = indData.Delta;
                    break;
                case 1:
                    riskValue = indData.Gamma;
                    break;
                case 2:
                    riskValue = indData.Vega;
                    break;
                case 3:
                    riskValue = indData.Theta;
                    break;
                case 4:
                    riskValue = indData.Rho;
                    break;
            }
            // Checked mode adds values at equal prices so options are summed. Unchecked mode
            // overwrites, so a repeated price within one option keeps its last value.
            if (isChecked)
            {
                if (dict.ContainsKey(price))
                    dict[price] += riskValue;
                else
                    dict[price] = riskValue;
            }
            else
            {
                dict[price] = riskValue;
            }
            // Bounds use dict[price] after the update, which in summed mode is only a partial sum.
            SetMaxMinValue(price, dict[price], ref xMin, ref xMax, ref yMin, ref yMax);
        }

        /// <summary>
        /// Widens running bounds to include (xdouble, ydouble). Example: from unset bounds, (10,
        /// 0.5) sets xMin=xMax=10 and yMin=yMax=0.5; then (12, -0.2) gives xMax=12 and yMin=-0.2.
        /// </summary>
        private void SetMaxMinValue(double xdouble, double ydouble, ref double xMin, ref double xMax, ref double yMin, ref double yMax)
        {
            // Each unset bound first takes the current point, so the comparisons below start from
            // real data.
            if (xMin == double.MinValue)
                xMin = xdouble;
            if (xMax == double.MinValue)
                xMax = xdouble;
            if (yMin == double.MinValue)
                yMin = ydouble;
            if (yMax == double.MinValue)
                yMax = ydouble;

            if (xdouble > xMax)
                xMax = xdouble;
            if (xdouble < xMin)
                xMin = xdouble;
            if (ydouble > yMax)
                yMax = ydouble;
            if (ydouble < yMin)
                yMin = ydouble;
        }

        /// <summary>
        /// Turns dict into one curve line, appends it to curveData and sets the axis from the given
        /// bounds. Calling it again on the same curveData adds another line and overwrites the axis
        /// values.
        /// </summary>
        private void SetCurveData(CurveData curveData, Dictionary<double, double> dict, double xMin, double xMax, double yMin, double yMax)
        {
            List<PointValue> pointValue = new List<PointValue>();
            LineData lineData;
            foreach (double doubleX in dict.Keys)
            {
                PointValue pv = new PointValue();
                pv.XValue = doubleX;
                pv.YValue = dict[doubleX];
                pointValue.Add(pv);
            }
            curveData.TargetPrice = ExcePrice;
            lineData = new LineData();
            lineData.LineType = LineType.Curve;
            lineData.PointValue = pointValue;
            curveData.LineData.Add(lineData);
            JudgeAxisType(curveData, xMin, xMax, yMin, yMax);
        }

        /// <summary>
        /// Chooses the AxisType from the signs of the bounds. x is either spanning zero, wholly
        /// negative, or non-negative, and each case is split by whether y is all non-negative,
        /// mixed, or all negative. Example: x from -1 to 2 with y from -0.3 to 0.5 gives TwoMore; x
        /// from 5 to 20 with y from 0.1 to 0.9 gives OneRightUp.
        /// </summary>
        private void JudgeAxisType(CurveData curveData, double xMin, double xMax, double yMin, double yMax)
        {
            AxisType type = AxisType.Na;
            if (xMin < 0)
            {
                if (xMax >= 0)
                {
                    if (yMin >= 0)
                    {
                        type = AxisType.TwoUp;
                    }
                    else
                    {
                        type = (yMax >= 0) ? AxisType.TwoMore : AxisType.TwoDown;
                    }
                }
                else
                {
                    if (yMin >= 0)
                    {
                        type = AxisType.OneRightUp;
                    }
                    else
                    {
                        type = (yMax >= 0) ? AxisType.OneRightDown : AxisType.OneDownUp;
                    }
                }
            }
            else
            {
                if (yMin >= 0)
                {
                    type = AxisType.OneRightUp;
                }
                else
                {
                    type = (yMax >= 0) ? AxisType.OneRightAll : AxisType.OneRightLeft;
                }
            }
            // The y bounds become the value range, and the x bounds become the start and end of
            // the horizontal axis.
            curveData.AxisType = type;
            curveData.MinValue = yMin;//坐标系最小值
            curveData.MaxValue = yMax;//坐标系最大值
            curveData.StartValue = xMin;
            curveData.EndValue = xMax;
        }

        /// <summary>
        /// Adds or replaces options by Id, skipping entries with IsSum set, then redraws all
        /// charts. If the set is still empty nothing is redrawn. Any exception is logged, not
        /// thrown.
        /// </summary>
        public void AddChartData(List<OptionInfo> infoIdList)
        {
            try
            {
                foreach (OptionInfo item in infoIdList)
                {
                    if (item.IsSum)//累计风险不处理
                        continue;
                    // Indexer assignment, so an Id already present is replaced instead of
                    // throwing.
                    optionInfoDict[item.Id] = item;
                }
                if (optionInfoDict.Count == 0)
                    return;
                SetCheckboxStatus();
                OperatorData();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("期权计算器：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Ids not present are ignored. Removing the last option leaves every chart with an empty
        /// CurveData after UpdateData.
        /// </summary>
        public void RemoveOptionInfo(List<string> idList)
        {
            foreach (var id in idList)
            {
                optionInfoDict.Remove(id);
            }
            UpdateData();
        }

        /// <summary>
        /// Recomputes checkbox visibility and all five charts from the current option set and
        /// DataCore's current risk data. Exceptions are logged, not thrown.
        /// </summary>
        public void UpdateData()
        {
            try
            {
                SetCheckboxStatus();
                OperatorData();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("期权计算器：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Empties the option set and gives each chart a blank CurveData without recomputing.
        /// Checkbox visibility stays as it was.
        /// </summary>
        public void Clear()
        {
            optionInfoDict.Clear();
            deltaChart.CurveDataList = new CurveData();
            gammaChart.CurveDataList = new CurveData();
            vegaChart.CurveDataList = new CurveData();
            thetaChart.CurveDataList = new CurveData();
            rhoChart.CurveDataList = new CurveData();
            rhoChart.CurveDataList = new CurveData();
        }

        /// <summary>
        /// Shared MouseDown handler for all five sub-charts; the sub-chart is passed on as sender.
        /// </summary>
        private void DeltaChart_MouseDown(object sender, EventArgs e)
        {
            if (OnMouseDownEvent != null)
                OnMouseDownEvent(sender, e);
        }

        /// <summary>
        /// Presses on this panel itself are relayed too, after the base handling.
        /// </summary>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            if (OnMouseDownEvent != null)
                OnMouseDownEvent(sender, e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Lays out three columns of Width/3 and two rows of Height/2: Delta, Gamma, Vega on
            // top, Theta and Rho below, with the sixth cell empty. Example: a 900 by 600 panel
            // gives 300 by 300 cells, with Gamma 300 and Vega 600 to the right of Left.
            int width = Width / 3;
            //start position(left top)  width  height
            deltaChart.ClientRectangle = new Rectangle(Left, Top, width, Height > 0 ? Height / 2 : 0);
            gammaChart.ClientRectangle = new Rectangle(deltaChart.Right, deltaChart.Top, deltaChart.Width, deltaChart.Height);
            vegaChart.ClientRectangle = new Rectangle(gammaChart.Right, deltaChart.Top, deltaChart.Width, deltaChart.Height);
            thetaChart.ClientRectangle = new Rectangle(Left, deltaChart.Bottom, deltaChart.Width, deltaChart.Height);
            rhoChart.ClientRectangle = new Rectangle(thetaChart.Right, thetaChart.Top, deltaChart.Width, deltaChart.Height);
        }

        /// <summary>
        /// Drops subscribers and all references. The panel must not be used afterwards, since its
        /// members would hit null fields.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            OnMouseDownEvent = null;
            optionInfoDict = null;
            deltaChart = null;
            gammaChart = null;
            vegaChart = null;
            thetaChart = null;
            rhoChart = null;
        }
    }
}
