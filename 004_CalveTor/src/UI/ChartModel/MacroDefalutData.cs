/*
 * This class holds a macro template's chart settings for every layout as separate MacroSetInfo
 * objects: one single-chart set, plus the panes of the up/down, left/right and four-way split
 * layouts. The constructor creates all nine sets empty. It also records a default selected pane
 * per layout in CurrentSelectSetDic, and sets the flags that mark each layout's first load.
 * SwitchIdOldToNew and VerifyData walk every non-null pane, either delegating the ID remapping or
 * rewriting per-series drawing styles. Copy builds a fresh instance and copies each pane into the
 * sets its constructor created.
 */
using EmChart;
using EmChart.ChartControl;
using CalveTor.Global;
using System;
using System.Collections.Generic;

namespace CalveTor.UI.ChartModel
{
    /// <summary>
    /// 宏观界面数据
    /// 【规则】：当单一表格，只有表格1有数据，双表格切换另一个表格时默认加上表格1的数据生成ChartSetInfo_表格；切换的过程中修改不会影响另一个表格；
    /// 切换到双表格分屏的数据加载规则是进去加载表格1的上下/左右；退出到单图设置之前的HtmlChart显示，返回到上次的表格布局
    /// </summary>
    public class MacroDefalutData
    {
        /// <summary>
        /// This is the backing field for DoubleChartType. Assigning through the property can also
        /// seed that layout's panes, while writing this field directly does not.
        /// </summary>
        private DoubleChartType _doubleChartType;

        public MacroDefalutData()
        {
            // All nine sets are created here. Because of that, the seeding in the DoubleChartType
            // setter and the null checks in the other methods only come into play after a caller
            // assigns null to a pane.
            this.ChartSetInfo = new MacroSetInfo();
            // Each layout gets a starting pane here: Up for the single layout, Down for up/down,
            // Left for left/right, and DownRight for the four-way layout.
            CurrentSelectSetDic = new Dictionary<DoubleChartType, PanelLoc>();
            CurrentSelectSetDic[DoubleChartType.None] = PanelLoc.Up;
            CurrentSelectSetDic[DoubleChartType.UpDown] = PanelLoc.Down;
            CurrentSelectSetDic[DoubleChartType.LeftRight] = PanelLoc.Left;
            CurrentSelectSetDic[DoubleChartType.Four] = PanelLoc.DownRight;
            this.UpChartSetInfo = new MacroSetInfo();
            this.DownChartSetInfo = new MacroSetInfo();
            this.LeftChartSetInfo = new MacroSetInfo();
            this.RightChartSetInfo = new MacroSetInfo();
            this.UpLeftChartSetInfo = new MacroSetInfo();
            this.UpRightChartSetInfo = new MacroSetInfo();
            this.DownLeftChartSetInfo = new MacroSetInfo();
            this.DownRightChartSetInfo = new MacroSetInfo();
            this.IsNewTemplate = false;
            IsFirstLoadSingle = true;
            IsFirstLoadLeftRight = true;
            IsFirstLoadUpDown = true;
            IsFirstLoadFour = true;
        }

        /// <summary>
        /// 是否双图设置格式
        /// </summary>
        public bool IsDoubleChart { get; set; }

        /// <summary>
        /// 是否第一次加载显示四图数据
        /// </summary>
        public bool IsFirstLoadFour { get; set; }

        /// <summary>
        /// 是否第一次加载显示上下图数据
        /// </summary>
        public bool IsFirstLoadUpDown { get; set; }

        /// <summary>
        /// 是否第一次加载显示左右图数据
        /// </summary>
        public bool IsFirstLoadLeftRight { get; set; }

        /// <summary>
        /// 是否第一次加载显示单图数据
        /// </summary>
        public bool IsFirstLoadSingle { get; set; }

        /// <summary>
        /// 是否是新建模版，如果没有更改图表样式（单图/双图等），则修改界面展示都是新建模版，否则是修改模版
        /// </summary>
        public bool IsNewTemplate { get; set; }


        /// <summary>
        /// 双图格式
        /// </summary>
        public DoubleChartType DoubleChartType
        {
            get { return _doubleChartType; }
            // The setter stores the layout first. It then seeds that layout's panes from
            // ChartSetInfo, but only when all of them are null. For example, switching to
            // LeftRight with Left and Right both null creates two new sets, each copied from
            // ChartSetInfo. If even one pane is non-null, nothing is created and existing pane
            // edits are kept. None never creates anything.
            set
            {
                _doubleChartType = value;
                switch (value)
                {
                    case DoubleChartType.None:
                        break;
                    case DoubleChartType.LeftRight:
                        if (this.LeftChartSetInfo == null && this.RightChartSetInfo == null)
                        {
                            this.LeftChartSetInfo = new MacroSetInfo();
                            this.RightChartSetInfo = new MacroSetInfo();
                            this.LeftChartSetInfo.Copy(this.ChartSetInfo);
                            this.RightChartSetInfo.Copy(this.ChartSetInfo);
                        }
                        break;
                    case DoubleChartType.UpDown:
                        if (this.UpChartSetInfo == null && this.DownChartSetInfo == null)
                        {
                            this.UpChartSetInfo = new MacroSetInfo();
                            this.DownChartSetInfo = new MacroSetInfo();
                            this.UpChartSetInfo.Copy(this.ChartSetInfo);
                            this.DownChartSetInfo.Copy(this.ChartSetInfo);
                        }
                        break;
                    case DoubleChartType.Four:
                        // The four-way layout is seeded only when all four corner panes are null
                        // at once.
                        if (this.UpLeftChartSetInfo == null && this.UpRightChartSetInfo == null &&
                            this.DownLeftChartSetInfo == null && this.DownRightChartSetInfo == null)
                        {
                            this.UpLeftChartSetInfo = new MacroSetInfo();
                            this.UpRightChartSetInfo = new MacroSetInfo();
                            this.DownLeftChartSetInfo = new MacroSetInfo();
                            this.DownRightChartSetInfo = new MacroSetInfo();
                            this.UpLeftChartSetInfo.Copy(this.ChartSetInfo);
                            this.UpRightChartSetInfo.Copy(this.ChartSetInfo);
                            this.DownLeftChartSetInfo.Copy(this.ChartSetInfo);
                            this.DownRightChartSetInfo.Copy(this.ChartSetInfo);
                        }
                        break;
                }
            }

        }

        /// <summary>
        /// 图表显示内容
        /// 单图显示
        /// </summary>
        public MacroSetInfo ChartSetInfo { get; set; }

        /// <summary>
        /// 上下布局,在双图时才使用,这里是上图
        /// </summary>
        public MacroSetInfo UpChartSetInfo { get; set; }
        /// <summary>
        /// 上下布局，在双图时才使用，这里是下图
        /// </summary>
        public MacroSetInfo DownChartSetInfo { get; set; }

        /// <summary>
        /// 左右布局，在双图时才使用，这里是左图
        /// </summary>
        public MacroSetInfo LeftChartSetInfo { get; set; }
        /// <summary>
        /// 左右布局,在双图时才使用,这里是右图
        /// </summary>
        public MacroSetInfo RightChartSetInfo { get; set; }

        /// <summary>
        /// 四图布局使用
        /// </summary>
        public MacroSetInfo UpLeftChartSetInfo { get; set; }
        public MacroSetInfo UpRightChartSetInfo { get; set; }
        public MacroSetInfo DownLeftChartSetInfo { get; set; }
        public MacroSetInfo DownRightChartSetInfo { get; set; }

        /// <summary>
        /// This public field maps each layout to the pane treated as selected. The defaults come
        /// from the constructor, and Copy replaces them with a copy of the source's mapping.
        /// </summary>
        public Dictionary<DoubleChartType, PanelLoc> CurrentSelectSetDic;

        /// <summary>
        /// 更新Id:所有引用自定义模版Id;指标Id;宏观模版Id等
        /// 需要更新如下内容：
        /// 1.加载编辑绘图格式：ChartSetInfo
        /// 2.双图编辑时双图数据：UpChartSetInfo；DownChartSetInfo；LeftChartSetInfo；RightChartSetInfo
        /// 3.ResultView分组显示内容：CrossTabulationDatas；
        /// 4.指标相关id：FormulaName;LineID;RefWindID;LEFTSERIESNAME{}系列：MarkID(指标如果有指标标记，MarkID是自定义模版Id)
        /// 5.ModelId
        /// </summary>
        /// <param name="oldNewIdDic">Old->New</param>
        /// <param name="otherIdDic">需要根据Id判断的id是None-->-1,颜色--->-2,Symbol-->-3</param>
        public void SwitchIdOldToNew(Dictionary<string, string> oldNewIdDic, Dictionary<string, int> otherIdDic)
        {
            // Every pane, including the single-chart set, is remapped with the same two
            // dictionaries, and null panes are skipped. The work per pane happens in
            // MacroSetInfo.SwitchIdOldToNew.
            if (ChartSetInfo != null)
                ChartSetInfo.SwitchIdOldToNew(oldNewIdDic, otherIdDic);
            if (LeftChartSetInfo != null)
                LeftChartSetInfo.SwitchIdOldToNew(oldNewIdDic, otherIdDic);
            if (RightChartSetInfo != null)
                RightChartSetInfo.SwitchIdOldToNew(oldNewIdDic, otherIdDic);
            if (UpChartSetInfo != null)
                UpChartSetInfo.SwitchIdOldToNew(oldNewIdDic, otherIdDic);
            if (DownChartSetInfo != null)
                DownChartSetInfo.SwitchIdOldToNew(oldNewIdDic, otherIdDic);
            if (UpLeftChartSetInfo != null)
                UpLeftChartSetInfo.SwitchIdOldToNew(oldNewIdDic, otherIdDic);
            if (UpRightChartSetInfo != null)
                UpRightChartSetInfo.SwitchIdOldToNew(oldNewIdDic, otherIdDic);
            if (DownLeftChartSetInfo != null)
                DownLeftChartSetInfo.SwitchIdOldToNew(oldNewIdDic, otherIdDic);
            if (DownRightChartSetInfo != null)
                DownRightChartSetInfo.SwitchIdOldToNew(oldNewIdDic, otherIdDic);
        }

        /// <summary>
        /// 指标设置与指标显示模式变化特殊性,需要校验更新图表数据
        /// </summary>
        public void VerifyData()
        {
            // One try block covers all nine panes, so an exception in one pane is logged and every
            // pane after it in this order stays unverified.
            try
            {
                verifySingleData(this.ChartSetInfo);
                verifySingleData(this.UpChartSetInfo);
                verifySingleData(this.DownChartSetInfo);
                verifySingleData(this.LeftChartSetInfo);
                verifySingleData(this.RightChartSetInfo);
                verifySingleData(this.UpLeftChartSetInfo);
                verifySingleData(this.UpRightChartSetInfo);
                verifySingleData(this.DownLeftChartSetInfo);
                verifySingleData(this.DownRightChartSetInfo);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage($"宏观模板数据校验异常：{ex.ToString()}");
            }
        }

        /// <summary>
        /// For each series in InfoList whose Id has an entry in IndiatorSetInfoDict, this
        /// overwrites the series' drawing style from that entry: chart type, dash settings, fill,
        /// symbol, Y2 axis and data-tag settings. Series without an entry are left untouched. A
        /// null set, list or dictionary skips that part.
        /// </summary>
        private void verifySingleData(MacroSetInfo macroSetInfo)
        {
            if (macroSetInfo != null)
            {
                if (macroSetInfo.IndiatorSetInfoDict != null && macroSetInfo.InfoList != null)
                {
                    foreach (SeriesInfo series in macroSetInfo.InfoList)
                    {
                        if (macroSetInfo.IndiatorSetInfoDict.ContainsKey(series.Id))
                        {
                            MacroIndicatorDataSet info = macroSetInfo.IndiatorSetInfoDict[series.Id];
                            //这里只更新图表不会发生Dispose性质的值
                            series.ChartType = info.ChartType;
                            series.DashOn = info.DashOn;
                            series.DashOff = info.DashOff;
                            series.DashStyle = info.DashStyle;
                            series.IsSymbolFill = info.IsSymbolFill;
                            series.IsFill = info.IsFillColor;
                            series.IsY2Axis = info.IsY2Axis;
                            series.SymbolType = info.SymbolType;
                            series.IsShowOnlyMaxMin = info.IsOnlyMaxMin;
                            series.IsShowDataTag = info.IsShowDataTag;
                            series.LineTagPosition = info.LineDataTagType;
                            series.BarDataTagPosition = info.BarDataTagPosition;
                            // Pie charts override the two tag flags just copied: both become true
                            // unless PieTagPostion is Mouse. For example, a Pie series with Mouse
                            // position ends with IsShowDataTag and IsShowOnlyMaxMin both false,
                            // whatever its indicator entry held.
                            if (series.ChartType == ChartType.Pie || series.ChartType == ChartType.PieK)
                            {
                                series.IsShowDataTag = series.PieTagPostion != PieDataPostion.Mouse;
                                series.IsShowOnlyMaxMin = series.PieTagPostion != PieDataPostion.Mouse;
                            }
                        }
                    }
                }
                // The cross list gets the same style refresh, matched against its own dictionary
                // rather than IndiatorSetInfoDict.
                if (macroSetInfo.CrossIndiatorSetInfoDict != null && macroSetInfo.CrossInfoList != null)
                {
                    foreach (SeriesInfo series in macroSetInfo.CrossInfoList)
                    {
                        if (macroSetInfo.CrossIndiatorSetInfoDict.ContainsKey(series.Id))
                        {
                            MacroIndicatorDataSet info = macroSetInfo.CrossIndiatorSetInfoDict[series.Id];
                            //这里只更新图表不会发生Dispose性质的值
                            series.ChartType = info.ChartType;
                            series.DashOn = info.DashOn;
                            series.DashOff = info.DashOff;
                            series.DashStyle = info.DashStyle;
                            series.IsSymbolFill = info.IsSymbolFill;
                            series.IsFill = info.IsFillColor;
                            series.IsY2Axis = info.IsY2Axis;
                            series.SymbolType = info.SymbolType;
                            series.IsShowOnlyMaxMin = info.IsOnlyMaxMin;
                            series.IsShowDataTag = info.IsShowDataTag;
                            series.LineTagPosition = info.LineDataTagType;
                            series.BarDataTagPosition = info.BarDataTagPosition;
                            if (series.ChartType == ChartType.Pie || series.ChartType == ChartType.PieK)
                            {
                                series.IsShowDataTag = series.PieTagPostion != PieDataPostion.Mouse;
                                series.IsShowOnlyMaxMin = series.PieTagPostion != PieDataPostion.Mouse;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This returns a new instance whose constructor has already created all nine sets and the
        /// default pane mapping. The flags, the mapping and each pane's contents are then taken
        /// from this instance.
        /// </summary>
        public MacroDefalutData Copy()
        {
            MacroDefalutData macroCopy = new MacroDefalutData();
            macroCopy.IsDoubleChart = this.IsDoubleChart;
            macroCopy.IsFirstLoadFour = this.IsFirstLoadFour;
            macroCopy.IsFirstLoadLeftRight = this.IsFirstLoadLeftRight;
            macroCopy.IsFirstLoadSingle = this.IsFirstLoadSingle;
            macroCopy.IsFirstLoadUpDown = this.IsFirstLoadUpDown;
            macroCopy.IsNewTemplate = this.IsNewTemplate;
            // The constructor's default mapping is replaced with the result of calling Copy on
            // this instance's dictionary.
            macroCopy.CurrentSelectSetDic = CurrentSelectSetDic.Copy();
            // The layout is assigned after construction, so the setter finds the panes non-null
            // and seeds nothing. The pane contents come only from the Copy calls that follow.
            macroCopy.DoubleChartType = DoubleChartType;
            // Each pane is copied into the matching set of the new instance, so the new object
            // ends with its own MacroSetInfo objects rather than shared references to this
            // instance's panes.
            macroCopy.ChartSetInfo.Copy(this.ChartSetInfo);
            macroCopy.UpChartSetInfo.Copy(this.UpChartSetInfo);
            macroCopy.DownChartSetInfo.Copy(this.DownChartSetInfo);
            macroCopy.LeftChartSetInfo.Copy(this.LeftChartSetInfo);
            macroCopy.RightChartSetInfo.Copy(this.RightChartSetInfo);
            macroCopy.UpLeftChartSetInfo.Copy(this.UpLeftChartSetInfo);
            macroCopy.UpRightChartSetInfo.Copy(this.UpRightChartSetInfo);
            macroCopy.DownLeftChartSetInfo.Copy(this.DownLeftChartSetInfo);
            macroCopy.DownRightChartSetInfo.Copy(this.DownRightChartSetInfo);
            return macroCopy;
        }
    }
}
