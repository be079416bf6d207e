using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.BlockBrowser;
using EmChart;
using EmChart.ChartControl;

namespace CalveTor.UI.ChartModel
{
    /// <summary>
    /// Helpers of the macro chart container for the cross (area × indicator) trees, the right Y
    /// axis, the date unit of the X axis, saving and the host window.
    /// </summary>
    public partial class MacroChartContainter
    {
        /// <summary>
        /// Longest wait, in milliseconds, for the quote replies before the controls are enabled
        /// again anyway (a failed reply never arrives).
        /// </summary>
        private const int EnableWaitMilliseconds = 10000;

        #region 交叉树

        /// <summary>
        /// Copy of the trees, children included, so each pane checks nodes in its own copy.
        /// </summary>
        private List<Node> copyNodeList(List<Node> nodeList)
        {
            if (nodeList == null)
                return null;
            List<Node> list = new List<Node>(nodeList.Count);
            foreach (Node node in nodeList)
                list.Add(node == null ? null : node.Copy(true));
            return list;
        }

        /// <summary>
        /// Ids of the cross series the template saved for a pane: the nodes checked in its tree.
        /// </summary>
        private List<string> getTemplateCheckCorssIdList(PanelLoc panelLoc)
        {
            List<string> idList = new List<string>();
            MacroSetInfo setInfo = getMacroSetInfoByLoc(panelLoc);
            if (setInfo == null || setInfo.CrossInfoList == null)
                return idList;
            foreach (SeriesInfo info in setInfo.CrossInfoList)
            {
                if (info != null && !string.IsNullOrEmpty(info.Id) && !idList.Contains(info.Id))
                    idList.Add(info.Id);
            }
            return idList;
        }

        /// <summary>
        /// Gives the pane's legend the current names of its series and cross series.
        /// </summary>
        private void updateLegendName(PanelLoc panelLoc)
        {
            List<SeriesInfo> infos;
            if (chartManger.PanlSeriesInfoDict.TryGetValue(panelLoc, out infos) && infos != null)
            {
                foreach (SeriesInfo info in infos)
                    chartManger.SetLegendText(panelLoc, info.Id, info.LegendName);
            }
            if (chartManger.CrossPnelSeriesInfoDict.TryGetValue(panelLoc, out infos) && infos != null)
            {
                foreach (SeriesInfo info in infos)
                    chartManger.SetCrossLegendText(panelLoc, info.Id, info.LegendName);
            }
        }

        /// <summary>
        /// The areas shown in the pane's time panel (table, labels, cross points) are the areas
        /// checked in its tree.
        /// </summary>
        private void setCrossShowLabelList(PanelLoc panelLoc)
        {
            GraphPane pane = getPanelByLoc(panelLoc);
            if (pane != null)
                pane.CrossShowLabelList = getMacroSetByPanelLoc(panelLoc).CrossAreaCheckNodeTextDic;
        }

        /// <summary>
        /// Gives the pane the cross table of the month it shows.
        /// </summary>
        private void setCrossData(PanelLoc panelLoc)
        {
            GraphPane pane = getPanelByLoc(panelLoc);
            MacroSetInfo setInfo = getMacroSetInfoByLoc(panelLoc);
            if (pane == null || setInfo == null)
                return;
            DataTable table = null;
            lock (lockCrossDataDic)
            {
                if (crossDataTableDic != null && !string.IsNullOrEmpty(setInfo.Pie_DateTime) && crossDataTableDic.ContainsKey(setInfo.Pie_DateTime))
                    table = crossDataTableDic[setInfo.Pie_DateTime];
            }
            chartManger.UpdateCrossData(pane, table);
        }

        #endregion 交叉树

        #region 右轴

        /// <summary>
        /// The right Y axis shows when a series of the pane is drawn against it.
        /// </summary>
        private void SetY2AxiesStatus(MacroSet macroSet, GraphPane graphPane, List<SeriesInfo> seriesInfoList)
        {
            bool isY2Axis = false;
            if (seriesInfoList != null)
            {
                foreach (SeriesInfo info in seriesInfoList)
                {
                    if (info != null && info.IsY2Axis)
                    {
                        isY2Axis = true;
                        break;
                    }
                }
            }
            if (graphPane != null)
                graphPane.Y2Axis.IsVisible = isY2Axis;
            if (macroSet != null && macroSet.SetInfo != null)
                macroSet.SetInfo.XYAxis.IsHasY2Axixs = isY2Axis;
        }

        private void SetY2AxiesStatusCross(MacroSet macroSet, GraphPane graphPane, List<SeriesInfo> crossSeriesInfoList)
        {
            SetY2AxiesStatus(macroSet, graphPane, crossSeriesInfoList);
        }

        /// <summary>
        /// The right axis scales itself again and shows only when a series still uses it.
        /// </summary>
        private void ResetY2Axies(MacroSet macroSet, GraphPane graphPane, List<SeriesInfo> seriesInfoList)
        {
            if (graphPane != null)
            {
                graphPane.Y2Axis.Scale.MaxAuto = true;
                graphPane.Y2Axis.Scale.MinAuto = true;
                graphPane.Y2Axis.Scale.MajorStepAuto = true;
            }
            if (macroSet != null && macroSet.SetInfo != null)
                macroSet.SetInfo.XYAxis.Y_R_IsAuto = true;
            SetY2AxiesStatus(macroSet, graphPane, seriesInfoList);
        }

        private void ResetY2AxiesCross(MacroSet macroSet, GraphPane graphPane, List<SeriesInfo> crossSeriesInfoList)
        {
            ResetY2Axies(macroSet, graphPane, crossSeriesInfoList);
        }

        #endregion 右轴

        #region X轴日期

        private IEnumerable<GraphPane> GetPanes()
        {
            GraphPane[] panes =
            {
                chartManger.MainPane, chartManger.UpGraphPane, chartManger.DownGraphPane, chartManger.LeftGraphPane,
                chartManger.RightGraphPane, chartManger.UpLeftGraphPane, chartManger.UpRightGraphPane,
                chartManger.DownLeftGraphPane, chartManger.DownRightGraphPane
            };
            foreach (GraphPane pane in panes)
            {
                if (pane != null)
                    yield return pane;
            }
        }

        private static ZedGraph.DateUnit ToZedDateUnit(DateUnit unit)
        {
            switch (unit)
            {
                case DateUnit.Year:
                    return ZedGraph.DateUnit.Year;
                case DateUnit.Month:
                    return ZedGraph.DateUnit.Month;
                default:
                    return ZedGraph.DateUnit.Day;
            }
        }

        /// <summary>
        /// The X axes of every pane step in the unit of the data (year, month or day).
        /// </summary>
        private void SetFormat(DateUnit unit)
        {
            foreach (GraphPane pane in GetPanes())
            {
                pane.XAxis.Scale.MajorUnit = ToZedDateUnit(unit);
                pane.XAxis.Scale.MinorUnit = ToZedDateUnit(unit);
            }
        }

        /// <summary>
        /// As SetFormat, and the labels of the data centre's series show only the parts the data
        /// have (yyyy, yyyy-MM or yyyy-MM-dd).
        /// </summary>
        private void SetFormatDataCenter(DateUnit unit)
        {
            SetFormat(unit);
            string format = unit == DateUnit.Year ? "yyyy" : unit == DateUnit.Month ? "yyyy-MM" : "yyyy-MM-dd";
            foreach (GraphPane pane in GetPanes())
                chartManger.DateFormat(pane, format);
        }

        #endregion X轴日期

        #region 保存、窗口

        /// <summary>
        /// A copy of the settings as they are now, with the objects drawn on each pane, for saving,
        /// so later edits do not change what was saved.
        /// </summary>
        public MacroDefalutData GetMacroDefaultDataSave()
        {
            MacroDefalutData data = MacroDefalutData;
            if (data == null) return null;
            data = data.Copy();
            saveDrawInfo(chartManger.MainPane, data.ChartSetInfo);
            saveDrawInfo(chartManger.UpGraphPane, data.UpChartSetInfo);
            saveDrawInfo(chartManger.DownGraphPane, data.DownChartSetInfo);
            saveDrawInfo(chartManger.LeftGraphPane, data.LeftChartSetInfo);
            saveDrawInfo(chartManger.RightGraphPane, data.RightChartSetInfo);
            saveDrawInfo(chartManger.UpLeftGraphPane, data.UpLeftChartSetInfo);
            saveDrawInfo(chartManger.UpRightGraphPane, data.UpRightChartSetInfo);
            saveDrawInfo(chartManger.DownLeftGraphPane, data.DownLeftChartSetInfo);
            saveDrawInfo(chartManger.DownRightGraphPane, data.DownRightChartSetInfo);
            return data;
        }

        /// <summary>
        /// The chart drawn at the given size.
        /// </summary>
        public Image GetImage(int width, int height)
        {
            Image image = chartManger.GetImage();
            if (image == null || width <= 0 || height <= 0 || (image.Width == width && image.Height == height))
                return image;
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, new Rectangle(0, 0, width, height));
            }
            image.Dispose();
            return bitmap;
        }

        /// <summary>
        /// The tool bar's full screen button follows the host window's state.
        /// </summary>
        public void SetWindowState(bool isMax)
        {
            if (tool != null)
                tool.UpdateWindowState(isMax);
        }

        /// <summary>
        /// Stops (or restarts) the point values the chart shows under the moving mouse.
        /// </summary>
        public void ForbitMouseMove(bool isForbit)
        {
            if (ParentControl == null)
                return;
            foreach (Control control in ParentControl.Controls)
            {
                ZedGraph.ZedGraphControl chart = control as ZedGraph.ZedGraphControl;
                if (chart == null)
                    continue;
                chart.IsShowPointValues = !isForbit;
                if (isForbit)
                    chart.IsShowCursorValues = false;
            }
        }

        /// <summary>
        /// Swaps old indicator ids of a loaded template for the new ones.
        /// </summary>
        public void SwitchIdOldToNew(Dictionary<string, string> oldNewIdDic, Dictionary<string, int> otherIdDic)
        {
            if (macroDefalutData != null)
                macroDefalutData.SwitchIdOldToNew(oldNewIdDic, otherIdDic);
        }

        /// <summary>
        /// Runs on its own thread after a load: once every quote reply is in, or after
        /// EnableWaitMilliseconds, the container and its setting panels are enabled again.
        /// </summary>
        private void setEanble()
        {
            try
            {
                int waited = 0;
                while (waited < EnableWaitMilliseconds)
                {
                    lock (lockQuoteList)
                    {
                        if (_quoteSeriesIdList == null || _quoteSeriesIdList.Count == 0)
                            break;
                    }
                    Thread.Sleep(200);
                    waited += 200;
                }
                if (Enable || ParentControl == null || ParentControl.IsDisposed)
                    return;
                ParentControl.BeginInvoke(new MethodInvoker(EnablePanels));
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("地方债务：恢复可用：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Enables the container and its nine setting panels.
        /// </summary>
        private void EnablePanels()
        {
            Enable = true;
            singleChartSet.SetEnable(true);
            upChartSet.SetEnable(true);
            downChartSet.SetEnable(true);
            leftChartSet.SetEnable(true);
            rightChartSet.SetEnable(true);
            upLeftChartSet.SetEnable(true);
            upRightChartSet.SetEnable(true);
            downLeftChartSet.SetEnable(true);
            downRightChartSet.SetEnable(true);
        }

        #endregion 保存、窗口

        #region 代码列表

        /// <summary>
        /// Ids of all the series drawn in the panes, cross series included.
        /// </summary>
        public List<string> IdList()
        {
            List<string> idList = new List<string>();
            foreach (Dictionary<PanelLoc, List<SeriesInfo>> dict in new[] { chartManger.PanlSeriesInfoDict, chartManger.CrossPnelSeriesInfoDict })
            {
                if (dict == null)
                    continue;
                foreach (List<SeriesInfo> infos in dict.Values)
                {
                    if (infos == null)
                        continue;
                    foreach (SeriesInfo info in infos)
                    {
                        if (info != null && !string.IsNullOrEmpty(info.Id) && !idList.Contains(info.Id))
                            idList.Add(info.Id);
                    }
                }
            }
            return idList;
        }

        /// <summary>
        /// Codes of the indicators in the cross indicator tree.
        /// </summary>
        public List<string> IndList()
        {
            return GetCodes(singleChartSet == null ? null : singleChartSet.CrossIndTreeNodeList);
        }

        /// <summary>
        /// Codes of the areas in the cross area tree.
        /// </summary>
        public List<string> AraeList()
        {
            return GetCodes(singleChartSet == null ? null : singleChartSet.CrossAreaTreeNodeList);
        }

        private static List<string> GetCodes(List<Node> nodeList)
        {
            List<string> codes = new List<string>();
            if (nodeList == null)
                return codes;
            foreach (Node node in nodeList)
            {
                if (node == null)
                    continue;
                string code = string.IsNullOrEmpty(node.Code) ? node.Id : node.Code;
                if (!string.IsNullOrEmpty(code) && !codes.Contains(code))
                    codes.Add(code);
            }
            return codes;
        }

        #endregion 代码列表
    }
}
