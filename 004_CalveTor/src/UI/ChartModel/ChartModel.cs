/*
 * Holds the saved settings for a macro-indicator chart and two WinForms pieces of its color
 * picker. MacroSetInfo gathers fonts, an XYAxis, the date window, the selected series lists and
 * two dictionaries of per-indicator styles (MacroIndicatorDataSet): one for the main area and one
 * for the cross area. Setting MacroSetInfo.ChartType pushes the type to every indicator in both
 * dictionaries, while SetChartType and Copy change only the chart-level value. Copy builds new
 * font, series and indicator objects from a source, and SwitchIdOldToNew rewrites the stored ids
 * through a mapping. ColorRadioButton draws a single color swatch, and PopupWindow hosts a
 * ColorPopup in a drop-down and passes on its ColorChanged events.
 */
using EmChart;
using EmChart.ChartControl;
using EmChart.Graph;
using CalveTor.UI.Controls.BC;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Base;

namespace CalveTor.UI.ChartModel
{    
    /// <summary>
    /// 保存宏指标配置信息
    /// </summary>
    public class MacroSetInfo
    {
        /// <summary>
        /// Both indicator dictionaries, CrossAreaCheckIDList, the series lists and the five
        /// auxiliary object lists start empty. ItemList and the three text lists are not created
        /// here, so they stay null until a caller assigns them.
        /// </summary>
        public MacroSetInfo()
        {
            IndiatorSetInfoDict = new Dictionary<string, MacroIndicatorDataSet>();
            CrossIndiatorSetInfoDict = new Dictionary<string, MacroIndicatorDataSet>();
            CrossAreaCheckIDList = new List<string>();
            legendPos = LegendPos.top_right;
            titlePos = TitlePos.center;
            GridLineShowType_X = "none";
            GridLineShowType_Y = "none";
            DefaultColor = 0;
            charType = ChartType.line;
            // EndDateTime is midnight on January 1 of the current year, and StartDateTime is five
            // years earlier, which matches Years = 5. For a current year N, the window runs from
            // January 1 of N-5 to January 1 of N.
            EndDateTime = new DateTime(DateTime.Now.Year, 1, 1, 0, 0, 0);
            StartDateTime = EndDateTime.AddYears(-5);
            PieDataTagType = PieLabelType.TagType;
            PieDataPostion = PieDataPostion.DataInner;
            Years = 5;
            XYAxis = new XYAxis();
            // ResetFont runs before anything can read the fonts, so all six FontClass properties
            // are non-null after construction; SetAllFont and Copy both need that.
            ResetFont();
            ArrowObjList = new List<ArrowObj>();
            BoxObjList = new List<BoxObj>();
            LineObjList = new List<LineObj>();
            RoundedRectangleObjList = new List<RoundedRectangleObj>();
            LableObjList = new List<LableObj>();
            InfoList = new List<SeriesInfo>();
            CrossInfoList = new List<SeriesInfo>();
            IsChangeTitle = true;
            IsSwitchChartType = false;
        }

        public bool IsSwitchChartType { get; set; }

        /// <summary>
        /// 选择的指标的集合
        /// </summary>
        public List<SeriesInfo> InfoList { get; set; }
        /// <summary>
        /// 穿透选择的指标的集合
        /// </summary>
        public List<SeriesInfo> CrossInfoList { get; set; }
        /// <summary>
        /// 保存当前交叉区域中被选中的ID
        /// </summary>
        public List<string> CrossAreaCheckIDList { get; set; }

        /// <summary>
        /// 重置为系统默认字体
        /// </summary>
        public void ResetFont()
        {
            // Puts a new instance into each of the six font properties, using the given family,
            // size 10 and the FontClass defaults (black text, white fill, no bold, italic or
            // underline). Any reference still held to an old font object keeps its old settings.
            Font = new FontClass("微软雅黑", 10);
            TitleFont = new FontClass("微软雅黑", 10);
            SourceTitleFont = new FontClass("微软雅黑", 10);
            LegendFont = new FontClass("微软雅黑", 10);
            XYFont = new FontClass("微软雅黑", 10);
            DataTagFont = new FontClass("微软雅黑", 10);
        }
        /// <summary>
        /// Makes Font the master style: its seven fields are copied onto the title, source-title,
        /// legend, axis and data-tag fonts, which overwrites any settings made on those five. Font
        /// itself is not changed.
        /// </summary>
        public void SetAllFont()
        {
            SetFont(TitleFont);
            SetFont(SourceTitleFont);
            SetFont(LegendFont);
            SetFont(XYFont);
            SetFont(DataTagFont);
        }
        /// <summary>
        /// 这何保存的值直接覆盖TtitleFont、SourceTitleFont、LegendFont、XYFont、DataTagFont里的值
        /// </summary>
        /// <param name="fontClass">目需要设置的字体</param>
        private void SetFont(FontClass fontClass)
        {
            // The fields are written into the existing target instance rather than a new one, so
            // code that already holds, for example, TitleFont sees the new values.
            fontClass.FontFamily = Font.FontFamily;
            fontClass.FontSize = Font.FontSize;
            fontClass.Bold = Font.Bold;
            fontClass.Italic = Font.Italic;
            fontClass.UnderLine = Font.UnderLine;
            fontClass.FillColor = Font.FillColor;
            fontClass.FontColor = Font.FontColor;
        }

        public bool IsQuartile { get; set; }

        /// <summary>
        /// 代表当前设置的指标ID
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 是否选择用户设置的颜色
        /// </summary>
        public bool IsCustomerColor { get; set; }
        /// <summary>
        /// 默认颜色
        /// </summary>
        public int DefaultColor { get; set; }
        /// <summary>
        /// 通常默认的字体索引
        /// </summary>
        public int SelectedFontText { get; set; }
        /// <summary>
        /// 图形的Font字体
        /// </summary>
        public FontClass Font { get; set; }
        /// <summary>
        /// 标题字体
        /// </summary>
        public FontClass TitleFont { get; set; }
        /// <summary>
        /// 副标题字体
        /// </summary>
        public FontClass SourceTitleFont { get; set; }
        /// <summary>
        /// 图例字体
        /// </summary>
        public FontClass LegendFont { get; set; }
        /// <summary>
        /// XY轴字体
        /// </summary>
        public FontClass XYFont { get; set; }
        /// <summary>
        /// 数据标签字体
        /// </summary>
        public FontClass DataTagFont { get; set; }
        /// <summary>
        /// 图形类型枚举
        /// </summary>
        private ChartType charType;
        /// <summary>
        /// Assigning this property rewrites every indicator in both dictionaries. Use SetChartType
        /// to change only the chart-level type.
        /// </summary>
        public ChartType ChartType
        {
            get
            {
                return charType;
            }
            set
            {
                // The field must be set before the two helpers run, because they read charType
                // rather than the incoming value.
                charType = value;
                // Besides the type, both helpers reset every indicator's bar tag position to
                // TagDown and its line tag position to RB, so per-indicator tag placement is lost.
                SetIndicatorChartType();
                CrossSetIndicatorChartType();
            }
        }

        /// <summary>
        /// 图形查看类型枚举，代图形图例出现的位置
        /// </summary>
        public LegendPos legendPos { get; set; }
        /// <summary>
        /// 标题的位置
        /// </summary>
        public TitlePos titlePos { get; set; }
        /// <summary>
        /// X网格显示类型
        /// </summary>
        public string GridLineShowType_X { get; set; }
        /// <summary>
        /// Y网格显示类型 
        /// </summary>
        public string GridLineShowType_Y { get; set; }
        /// <summary>
        /// 是否变更标题
        /// </summary>
        public bool IsChangeTitle;
        /// <summary>
        /// 展示的数据类型
        /// </summary>
        public ShowDataType ShowDataType;
        /// <summary>
        /// 辅助线集合
        /// </summary>
        public List<Item> ItemList { get; set; }
        /// <summary>
        /// 箭头辅助元素集合
        /// </summary>
        public List<ArrowObj> ArrowObjList { get; set; }
        /// <summary>
        /// 矩形辅助元素集合
        /// </summary>
        public List<BoxObj> BoxObjList { get; set; }
        /// <summary>
        /// BoxTextList, RoundRectTextList and lableObjText are not created by the constructor and
        /// are not touched by Copy. They are null unless a caller sets them.
        /// </summary>
        public List<string> BoxTextList { get; set; }
        /// <summary>
        /// 线条辅助元素集合
        /// </summary>
        public List<LineObj> LineObjList { get; set; }
        /// <summary>
        /// 文本框辅助元素集合
        /// </summary>
        public List<RoundedRectangleObj> RoundedRectangleObjList { get; set; }
        public List<string> RoundRectTextList { get; set; }
        /// <summary>
        /// 文本框辅助元素集合
        /// </summary>
        public List<LableObj> LableObjList { get; set; }
        public List<string> lableObjText { get; set; }
        /// <summary>
        /// 是否区间时间
        /// </summary>
        public bool IsBetween { get; set; }
        /// <summary>
        /// 时间段年
        /// </summary>
        public int Years { get; set; }
        /// <summary>
        /// 图形开始时间
        /// </summary>
        public DateTime StartDateTime { get; set; }
        /// <summary>
        /// 图形结束时间
        /// </summary>
        public DateTime EndDateTime { get; set; }
        /// <summary>
        /// 数据开始时间
        /// </summary>
        public DateTime DataStartDateTime { get; set; }
        /// <summary>
        /// 数据结束时间
        /// </summary>
        public DateTime DataEndDateTime { get; set; }
        /// <summary>
        /// 当前选择的指标的ID
        /// </summary>
        public string SelectedIndicatorId { get; set; }
        /// <summary>
        /// 饼图具体某年月日
        /// </summary>
        public string Pie_DateTime { get; set; }
        /// <summary>
        /// 饼图数据专签
        /// </summary>
        public PieDataPostion PieDataPostion { get; set; }
        /// <summary>
        /// 饼图数据名称枚举
        /// </summary>
        public PieLabelType PieDataTagType { get; set; }
        /// <summary>
        /// 当前选择的季节性数据类型，如第一季度
        /// </summary>
        public string SeasonSelectedItemName { get; set; }
        /// <summary>
        /// 当前XY轴信息
        /// </summary>
        public XYAxis XYAxis { get; set; }
        /// <summary>
        /// 零级指标信息集合：缩放区滚动
        /// </summary>
        public Dictionary<string, MacroIndicatorDataSet> IndiatorSetInfoDict { get; set; }
        /// <summary>
        /// 穿透区域的指标设置信息：缩放区滚动
        /// </summary>
        public Dictionary<string, MacroIndicatorDataSet> CrossIndiatorSetInfoDict { get; set; }
        /// <summary>
        /// id转，用在模板跳转触发+穿透去重时id转换
        /// </summary>
        /// <param name="oldNewIdDic">要转换的id 和 新id的对应关系</param>
        public void SwitchIdOldToNew(Dictionary<string, string> oldNewIdDic, Dictionary<string, int> otherIdDic)
        {
            // Any exception is logged and ends the method early. Steps that already finished, such
            // as a dictionary that was already swapped, stay in place.
            try
            {
                // Main-area keys have the form prefix©id, and only the part after © is looked up
                // in oldNewIdDic.
                if (IndiatorSetInfoDict != null && IndiatorSetInfoDict.Count > 0)
                {
                    // A new dictionary is filled and then swapped in, so keys that are not
                    // remapped are dropped. For example, with the map {"1":"9"}, the key "A©1"
                    // becomes "A©9", and "A©2" disappears.
                    Dictionary<string, MacroIndicatorDataSet> newIdDic = new Dictionary<string, MacroIndicatorDataSet>(IndiatorSetInfoDict.Count);
                    foreach (string key in IndiatorSetInfoDict.Keys)
                    {
                        // A key with no ©, or with more than one, splits into a number of parts
                        // other than 2 and is left out of the new dictionary.
                        string[] idArr = key.Split('©');
                        if (idArr != null && idArr.Length == 2)
                        {
                            if (oldNewIdDic.ContainsKey(idArr[1]))
                            {
                                idArr[1] = oldNewIdDic[idArr[1]];
                                // If two old keys map to the same new key, the one enumerated
                                // later wins, because the indexer overwrites.
                                newIdDic[idArr[0] + "©" + idArr[1]] = IndiatorSetInfoDict[key];
                            }
                        }
                    }
                    IndiatorSetInfoDict = newIdDic;
                }
                // Cross-area keys are bare ids, so the whole key is remapped. Here too, unmapped
                // keys are dropped.
                if (CrossIndiatorSetInfoDict != null && CrossIndiatorSetInfoDict.Count > 0)
                {
                    Dictionary<string, MacroIndicatorDataSet> newIdDic = new Dictionary<string, MacroIndicatorDataSet>(CrossIndiatorSetInfoDict.Count);
                    foreach (string key in CrossIndiatorSetInfoDict.Keys)
                    {
                        if (oldNewIdDic.ContainsKey(key))
                            newIdDic[oldNewIdDic[key]] = CrossIndiatorSetInfoDict[key];
                    }
                    CrossIndiatorSetInfoDict = newIdDic;
                }
                // Unlike the dictionaries, the series lists are edited in place, so entries whose
                // id is not in the map stay unchanged and are kept.
                if (InfoList != null && InfoList.Count > 0)
                {
                    foreach (var seriesInfo in InfoList)
                    {
                        string[] idArr = seriesInfo.Id.Split('©');
                        if (idArr != null && idArr.Length == 2)
                        {
                            if (oldNewIdDic.ContainsKey(idArr[1]))
                            {
                                idArr[1] = oldNewIdDic[idArr[1]];
                                seriesInfo.Id = idArr[0] + "©" + idArr[1];
                                // YFileName is kept equal to the rewritten Id.
                                seriesInfo.YFileName = seriesInfo.Id;
                            }
                        }
                    }
                }
                // Cross-area series ids are bare ids with no prefix, matching the cross dictionary
                // keys.
                if (CrossInfoList != null && CrossInfoList.Count > 0)
                {
                    foreach (var seriesInfo in CrossInfoList)
                    {
                        if (oldNewIdDic.ContainsKey(seriesInfo.Id))
                        {
                            seriesInfo.Id = oldNewIdDic[seriesInfo.Id];
                            seriesInfo.YFileName = seriesInfo.Id;
                        }
                    }
                }
                if (ItemList != null && ItemList.Count > 0)
                {
                    foreach (var item in ItemList)
                    {
                        // The old id is saved before remapping so that the lookup in otherIdDic
                        // below uses the old id, not the new one.
                        string id = item.IndID;
                        if (oldNewIdDic.ContainsKey(id)) item.IndID = oldNewIdDic[id];
                        
                        if (otherIdDic.ContainsKey(id)) item.OtherId = otherIdDic[id];

                        // Name is rebuilt as Code©IndID for every item, including items whose id
                        // was not remapped.
                        item.Name = item.Code + "©" + item.IndID;
                    }
                
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("模板ID转换异常：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 对象复制
        /// </summary>
        /// <param name="setInfo">要复制的对象</param>
        public void Copy(MacroSetInfo setInfo)
        {
            // New font objects are made first so this object shares no FontClass with setInfo. All
            // six of setInfo's fonts must be non-null.
            Font = new FontClass();
            TitleFont = new FontClass();
            SourceTitleFont = new FontClass();
            LegendFont = new FontClass();
            XYFont = new FontClass();
            DataTagFont = new FontClass();

            Font.Copy(setInfo.Font);
            TitleFont.Copy(setInfo.TitleFont);
            SourceTitleFont.Copy(setInfo.SourceTitleFont);
            LegendFont.Copy(setInfo.LegendFont);
            XYFont.Copy(setInfo.XYFont);
            DataTagFont.Copy(setInfo.DataTagFont);

            IsChangeTitle = setInfo.IsChangeTitle;
            IsSwitchChartType = setInfo.IsSwitchChartType;
            IsCustomerColor = setInfo.IsCustomerColor;
            DefaultColor = setInfo.DefaultColor;
            SelectedFontText = setInfo.SelectedFontText;
            // Assigning the field skips the ChartType setter, so no indicator is overwritten with
            // this type or has its tag positions reset. The dictionaries copied below keep each
            // indicator's own type from setInfo.
            charType = setInfo.ChartType;
            legendPos = setInfo.legendPos;
            titlePos = setInfo.titlePos;
            GridLineShowType_X = setInfo.GridLineShowType_X;
            GridLineShowType_Y = setInfo.GridLineShowType_Y;
            Pie_DateTime = setInfo.Pie_DateTime;
            IsBetween = setInfo.IsBetween;
            Years = setInfo.Years;
            StartDateTime = setInfo.StartDateTime;
            EndDateTime = setInfo.EndDateTime;
            DataStartDateTime = setInfo.DataStartDateTime;
            DataEndDateTime = setInfo.DataEndDateTime;
            PieDataTagType = setInfo.PieDataTagType;
            PieDataPostion = setInfo.PieDataPostion;
            SeasonSelectedItemName = setInfo.SeasonSelectedItemName;
            // Copies into this object's existing XYAxis; both this.XYAxis and setInfo.XYAxis must
            // be non-null.
            XYAxis.Copy(setInfo.XYAxis);

            // Each list is cleared and refilled with new SeriesInfo objects filled by
            // SeriesInfo.Copy, so later edits here do not change the entries in setInfo.
            if (InfoList == null) InfoList = new List<SeriesInfo>();
            InfoList.Clear();
            if (setInfo.InfoList != null && setInfo.InfoList.Count > 0)
            {
                foreach (var item in setInfo.InfoList)
                {
                    SeriesInfo seriesInfo = new SeriesInfo();
                    seriesInfo.Copy(item);
                    InfoList.Add(seriesInfo);
                }
            }
            if (CrossInfoList == null) CrossInfoList = new List<SeriesInfo>();
            CrossInfoList.Clear();
            if (setInfo.CrossInfoList != null && setInfo.CrossInfoList.Count > 0)
            {
                foreach (var item in setInfo.CrossInfoList)
                {
                    SeriesInfo seriesInfo = new SeriesInfo();
                    seriesInfo.Copy(item);
                    CrossInfoList.Add(seriesInfo);
                }
            }
            // Keys are reused as they are; each value is a new MacroIndicatorDataSet filled from
            // the source entry.
            if (IndiatorSetInfoDict == null) IndiatorSetInfoDict = new Dictionary<string, MacroIndicatorDataSet>();
            IndiatorSetInfoDict.Clear();
            if (setInfo.IndiatorSetInfoDict != null && setInfo.IndiatorSetInfoDict.Count > 0)
            {
                foreach (string key in setInfo.IndiatorSetInfoDict.Keys)
                {
                    MacroIndicatorDataSet macroInd = new MacroIndicatorDataSet();
                    macroInd.Copy(setInfo.IndiatorSetInfoDict[key]);
                    IndiatorSetInfoDict[key] = macroInd;
                }
            }
            if (CrossIndiatorSetInfoDict == null) CrossIndiatorSetInfoDict = new Dictionary<string, MacroIndicatorDataSet>();
            CrossIndiatorSetInfoDict.Clear();
            if (setInfo.CrossIndiatorSetInfoDict != null && setInfo.CrossIndiatorSetInfoDict.Count > 0)
            {
                foreach (string key in setInfo.CrossIndiatorSetInfoDict.Keys)
                {
                    MacroIndicatorDataSet macroInd = new MacroIndicatorDataSet();
                    macroInd.Copy(setInfo.CrossIndiatorSetInfoDict[key]);
                    CrossIndiatorSetInfoDict[key] = macroInd;
                }
            }
            // The list is cleared, and if the source has ids, it is replaced by a new list. So the
            // reference stays the same only when the source list is empty or null.
            if (CrossAreaCheckIDList == null) CrossAreaCheckIDList = new List<string>();
            CrossAreaCheckIDList.Clear();
            if (setInfo.CrossAreaCheckIDList != null && setInfo.CrossAreaCheckIDList.Count > 0)
            {
                List<string> dataList = new List<string>();
                dataList.AddRange(setInfo.CrossAreaCheckIDList);
                CrossAreaCheckIDList = dataList;
            }
            // Id, SelectedIndicatorId, ItemList and the arrow, box, line, rounded-rectangle and
            // label lists are not copied; they keep this object's current values.
            ShowDataType = setInfo.ShowDataType;
            IsQuartile = setInfo.IsQuartile;
        }
        /// <summary>
        /// 重置Tag显示与否
        /// </summary>
        public void ResetDataTag()
        {
            // Returns at once on a null or empty dictionary. Otherwise only bar and seasonal types
            // can keep their data tag: a bar keeps it only if IsOnlyMaxMin is set, and every other
            // non-seasonal type loses it.
            if (IndiatorSetInfoDict == null || IndiatorSetInfoDict.Count == 0) return;

            foreach (MacroIndicatorDataSet macroDataSet in IndiatorSetInfoDict.Values)
            {
                // For example, a histogram with IsOnlyMaxMin = true keeps IsShowDataTag, while the
                // same histogram with it false has the tag switched off.
                if (IsBar(macroDataSet.ChartType))
                {
                    if (!macroDataSet.IsOnlyMaxMin) macroDataSet.IsShowDataTag = false;
                }
                else if (!IsSeason(macroDataSet.ChartType))
                {
                    // This branch covers line, pie and any other type that is neither a bar nor
                    // seasonal; lineofseason and histogramofseason fall through untouched.
                    macroDataSet.IsShowDataTag = false;
                }
            }
        }

        /// <summary>
        /// Applies the same bar, seasonal and other rules as ResetDataTag, but to the cross-area
        /// dictionary.
        /// </summary>
        public void CrossResetDataTag()
        {
            if (CrossIndiatorSetInfoDict == null || CrossIndiatorSetInfoDict.Count == 0) return;

            foreach (MacroIndicatorDataSet macroDataSet in CrossIndiatorSetInfoDict.Values)
            {
                if (IsBar(macroDataSet.ChartType))
                {
                    if (!macroDataSet.IsOnlyMaxMin) macroDataSet.IsShowDataTag = false;
                }
                else if (!IsSeason(macroDataSet.ChartType))
                {
                    macroDataSet.IsShowDataTag = false;
                }
            }
        }
        /// <summary>
        /// 判断是否线图
        /// </summary>
        /// <param name="cType">图形枚举</param>
        /// <returns>是否</returns>
        public bool IsLine(ChartType cType)
        {
            // The combined column-line types and the two stacked line types count as lines here.
            // None of these seven types is in IsBar's list.
            return cType == ChartType.line || cType == ChartType.curve || cType == ChartType.horizontalline
                || cType == ChartType.columnline_hor || cType == ChartType.columnline_vir
                || cType == ChartType.linestacked || cType == ChartType.linestacked100;
        }
        /// <summary>
        /// Only the two seasonal types. ResetDataTag and CrossResetDataTag use this to leave their
        /// data tags alone.
        /// </summary>
        public bool IsSeason(ChartType cType)
        {
            return cType == ChartType.histogramofseason || cType == ChartType.lineofseason;
        }
        /// <summary>
        /// 判断是否柱图
        /// </summary>
        /// <param name="cType">图形枚举</param>
        /// <returns>是否</returns>
        public bool IsBar(ChartType cType)
        {
            // Six types: vertical and horizontal histograms, bar_hor and the three stacked bars.
            // Histograms count as bars here.
            return cType == ChartType.barstacked || cType == ChartType.barstacked100 ||
                   cType == ChartType.bar_hor || cType == ChartType.histogram_hor || cType == ChartType.histogram ||
                   cType == ChartType.barstacked_hor;
        }
        /// <summary>
        /// 判断是否横向柱图
        /// </summary>
        /// <param name="cType">图形类型枚举</param>
        /// <returns>是否</returns>
        public bool IsHorBar(ChartType cType)
        {
            // Every type listed here is also in IsBar.
            return cType == ChartType.bar_hor || cType == ChartType.histogram_hor || cType == ChartType.barstacked_hor;
        }
        /// <summary>
        /// 判断是否饼图
        /// </summary>
        /// <param name="cType">图形类型枚举</param>
        /// <returns>是否</returns>
        public bool IsPie(ChartType cType)
        {
            // Ring charts are grouped with pie charts.
            return cType == ChartType.pie || cType == ChartType.ring;
        }
        /// <summary>
        /// 手动设置图形类型，避免了setter方法，设置某些属性
        /// </summary>
        /// <param name="cType"></param>
        public void SetChartType(ChartType cType)
        {
            // Changes only the chart-level type; indicators in both dictionaries keep their own
            // chart type and tag positions.
            charType = cType;
        }
        /// <summary>
        /// 重置指标的图形类型
        /// </summary>
        private void SetIndicatorChartType()
        {
            // Only a null dictionary returns early; an empty one simply runs no loop. Each entry
            // gets the same type plus TagDown and RB.
            if (IndiatorSetInfoDict == null) return;
            foreach (string str in IndiatorSetInfoDict.Keys)
            {
                IndiatorSetInfoDict[str].ChartType = charType;
                IndiatorSetInfoDict[str].BarDataTagPosition = BarDataTagPostion.TagDown;
                IndiatorSetInfoDict[str].LineDataTagType = LineDataTagPosition.RB;
            }
        }
        /// <summary>
        /// Cross-area counterpart of SetIndicatorChartType, called by the ChartType setter right
        /// after it.
        /// </summary>
        private void CrossSetIndicatorChartType()
        {
            if (CrossIndiatorSetInfoDict == null) return;
            foreach (string str in CrossIndiatorSetInfoDict.Keys)
            {
                CrossIndiatorSetInfoDict[str].ChartType = charType;
                CrossIndiatorSetInfoDict[str].BarDataTagPosition = BarDataTagPostion.TagDown;
                CrossIndiatorSetInfoDict[str].LineDataTagType = LineDataTagPosition.RB;
            }
        }
    }
    /// <summary>
    /// 字体实体类
    /// </summary>
    public class FontClass
    {
        /// <summary>
        /// The parameterless form gives the same family and size 10 that ResetFont uses, with black
        /// text on a white fill.
        /// </summary>
        public FontClass()
        {
            FontFamily = "微软雅黑";
            FontSize = 10;
            FontColor = Color.Black;
            FillColor = Color.White;
        }
        /// <summary>
        /// Chains to the default constructor, so the colors are set first and only the family and
        /// size are replaced.
        /// </summary>
        public FontClass(string family, float size) : this()
        {
            FontFamily = family;
            FontSize = size;
        }
        /// <summary>
        /// 字体family信息
        /// </summary>
        public string FontFamily { get; set; }
        /// <summary>
        /// 字体大小
        /// </summary>
        public float FontSize { get; set; }
        /// <summary>
        /// 字体是否加粗
        /// </summary>
        public bool Bold { get; set; }
        /// <summary>
        /// 字体是否斜体
        /// </summary>
        public bool Italic { get; set; }
        /// <summary>
        /// 字体是否有下划线
        /// </summary>
        public bool UnderLine { get; set; }
        /// <summary>
        /// 字体颜色
        /// </summary>
        public Color FontColor { get; set; }
        /// <summary>
        /// 字体的填充颜色
        /// </summary>
        public Color FillColor { get; set; }
        /// <summary>
        /// 对对象进行复制
        /// </summary>
        public void Copy(FontClass fc)
        {
            // fc must be non-null. All seven fields are copied, so afterwards this instance
            // matches fc.
            FontFamily = fc.FontFamily;
            FontSize = fc.FontSize;
            Bold = fc.Bold;
            Italic = fc.Italic;
            UnderLine = fc.UnderLine;
            FontColor = fc.FontColor;
            FillColor = fc.FillColor;
        }
    }
    /// <summary>
    /// 自己定义的指标市局模型
    /// </summary>
    public class MacroIndicatorDataSet
    {
        /// <summary>
        /// Line_Type = 0 goes through its setter, so SetLineType sets DashStyle to Solid. The
        /// DashOff = 3 and DashOn = 1 assigned afterwards are the defaults for a solid line.
        /// </summary>
        public MacroIndicatorDataSet()
        {
            chartType = ChartType.line;
            Line_Type = 0;
            SymbolType = SymbolType.none;
            Line_Width = 2;
            DashStyle = DashStyle.Solid;
            DashOff = 3;
            DashOn = 1;
            LineDataTagType = LineDataTagPosition.RB;
            BarDataTagPosition = BarDataTagPostion.TagDown;
        }
        /// <summary>
        /// 设置图形类型
        /// </summary>
        private ChartType chartType;
        /// <summary>
        /// A plain property with no side effects, unlike MacroSetInfo.ChartType, which spreads its
        /// value to the indicators.
        /// </summary>
        public ChartType ChartType
        {
            get
            {
                return chartType;
            }
            set
            {
                chartType = value;
            }
        }
        /// <summary>
        /// 是否Y2轴
        /// </summary>
        public bool IsY2Axis { get; set; }
        /// <summary>
        /// 线条颜色
        /// </summary>
        public Color Line_Color { get; set; }
        /// <summary>
        /// 颜色索引，颜色到索引的查找
        /// </summary>
        public int ColorIndex { get; set; }
        /// <summary>
        /// 是否填充颜色
        /// </summary>
        public bool IsFillColor { get; set; }
        /// <summary>
        /// 线条宽
        /// </summary>
        public float Line_Width { get; set; }
        /// <summary>
        /// 保存线条样式对应的lineType值索引
        /// </summary>
        private int line_Type;
        /// <summary>
        /// The setter also runs SetLineType, so setting this index can overwrite DashStyle, DashOn
        /// and DashOff.
        /// </summary>
        public int Line_Type
        {
            get
            {
                return line_Type;
            }
            set
            {
                line_Type = value;
                SetLineType();
            }
        }
        /// <summary>
        /// 线条样式DashStyle
        /// </summary>
        public DashStyle DashStyle { get; set; }
        /// <summary>
        /// 点间距
        /// </summary>
        public float DashOn { get; set; }
        /// <summary>
        /// 线条间距
        /// </summary>
        public float DashOff { get; set; }
        /// <summary>
        /// 标记样式
        /// </summary>
        public SymbolType SymbolType { get; set; }
        /// <summary>
        /// 是否实心
        /// </summary>
        public bool IsSymbolFill { get; set; }
        /// <summary>
        /// 代表显示的名字
        /// </summary>
        public string LegedName { get; set; }
        /// <summary>
        /// 是否显示DataTag图形类型
        /// </summary>
        public bool IsShowDataTag { get; set; }
        /// <summary>
        /// dataTag的位置枚举
        /// </summary>
        public LineDataTagPosition LineDataTagType { get; set; }
        /// <summary>
        /// 是否只显示最大最小
        /// </summary>
        private bool isOnlyMaxMin;
        public bool IsOnlyMaxMin
        {
            get
            {
                return isOnlyMaxMin;
            }
            set
            {
                isOnlyMaxMin = value;
            }
        }
        /// <summary>
        /// 柱图tag的位置枚举
        /// </summary>
        public BarDataTagPostion BarDataTagPosition { get; set; }
        /// <summary>
        /// 对象复制
        /// </summary>
        /// <param name="set">要复制的对象</param>
        public void Copy(MacroIndicatorDataSet set)
        {
            // Assigning the field matches the property, since its setter does nothing more.
            chartType = set.ChartType;
            IsY2Axis = set.IsY2Axis;
            Line_Color = set.Line_Color;
            ColorIndex = set.ColorIndex;
            IsFillColor = set.IsFillColor;
            Line_Width = set.Line_Width;
            DashStyle = set.DashStyle;
            DashOn = set.DashOn;
            DashOff = set.DashOff;
            SymbolType = set.SymbolType;
            IsSymbolFill = set.IsSymbolFill;
            LegedName = set.LegedName;
            IsShowDataTag = set.IsShowDataTag;
            LineDataTagType = set.LineDataTagType;
            IsOnlyMaxMin = set.IsOnlyMaxMin;
            BarDataTagPosition = set.BarDataTagPosition;
            // Line_Type is assigned last, so its setter overwrites the DashStyle copied above and,
            // for indices 1 to 3, DashOn and DashOff as well. For example, a source with Line_Type
            // 1 and DashOn 5 ends up with DashOn 12 and DashOff 2. For 0 and 4 to 7 the copied
            // dash lengths stay, and any index outside 0 to 7 leaves everything as copied.
            Line_Type = set.Line_Type;
        }
        /// <summary>
        /// 设置线条样式
        /// </summary>
        private void SetLineType()
        {
            // Indices 1 to 3 use custom dashes with (on, off) lengths of (12, 2), (6, 2) and (3,
            // 1). Indices 4 and 6 both give DashDot, and any index not listed changes nothing.
            switch (line_Type)
            {
                case 0: DashStyle = DashStyle.Solid; break;
                case 1: DashStyle = DashStyle.Custom; DashOn = 12; DashOff = 2; break;
                case 2: DashStyle = DashStyle.Custom; DashOn = 6; DashOff = 2; break;
                case 3: DashStyle = DashStyle.Custom; DashOn = 3; DashOff = 1; break;
                case 4: DashStyle = DashStyle.DashDot; break;
                case 5: DashStyle = DashStyle.DashDotDot; break;
                case 6: DashStyle = DashStyle.DashDot; break;
                case 7: DashStyle = DashStyle.Dot; break;
            }
        }
    }

    /// <summary>
    /// Holds the title texts, the X-axis date format, the left and right Y-axis range and line
    /// settings, and the grid color. MacroSetInfo keeps one instance and copies into it.
    /// </summary>
    public class XYAxis
    {
        public XYAxis()
        {
            // All four line colors start from EmChart's BaseLineColor constant.
            X_Color = EmChart.ChartControl.ConstValue.BaseLineColor;
            Y_Color = EmChart.ChartControl.ConstValue.BaseLineColor;
            Y_R_Color = EmChart.ChartControl.ConstValue.BaseLineColor;
            Grid_Line_Color = EmChart.ChartControl.ConstValue.BaseLineColor;
            Title = "图表标题";
            SourceTitle = "数据来源：Choice数据";
            // The right axis starts off, and both Y axes start in automatic mode. The numeric max,
            // min and span values for both sides are left at 0.
            IsHasY2Axixs = false;
            X_Line_Type = "xouter";
            Y_Line_Type = "youter";
            Y_R_Line_Type = "yrightouter";
            X_Format = "yyyy-MM-dd";
            Y_IsAuto = true;
            Y_R_IsAuto = true;
        }
        /// <summary>
        /// 标题文本
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 副标题文本
        /// </summary>
        public string SourceTitle { get; set; }
        /// <summary>
        /// X轴日期的显示格式
        /// </summary>
        public string X_Format { get; set; }
        /// <summary>
        /// X轴线条样式
        /// </summary>
        public string X_Line_Type { get; set; }
        /// <summary>
        /// X轴线条颜色
        /// </summary>
        public Color X_Color { get; set; }
        /// <summary>
        /// Y轴左侧是否自动取值
        /// </summary>
        public bool Y_IsAuto { get; set; }
        /// <summary>
        /// Y轴左侧最大值
        /// </summary>
        public double Y_Max { get; set; }
        /// <summary>
        /// Y轴左侧最小值
        /// </summary>
        public double Y_Min { get; set; }
        /// <summary>
        /// Y轴左侧刻度间距
        /// </summary>
        public double Y_Span { get; set; }
        /// <summary>
        /// Y轴左侧线条样式
        /// </summary>
        public string Y_Line_Type { get; set; }
        /// <summary>
        /// Y轴左侧线条颜色
        /// </summary>
        public Color Y_Color { get; set; }
        /// <summary>
        /// Y轴右侧是否自动取值
        /// </summary>
        public bool Y_R_IsAuto { get; set; }
        /// <summary>
        /// 是否右侧Y轴
        /// </summary>
        public bool IsHasY2Axixs { get; set; }
        /// <summary>
        /// Y轴右侧
        /// </summary>
        public double Y_R_Max { get; set; }
        public double Y_R_Min { get; set; }
        public double Y_R_Span { get; set; }
        public string Y_R_Line_Type { get; set; }
        public Color Y_R_Color { get; set; }
        /// <summary>
        /// 网格线颜色
        /// </summary>
        public Color Grid_Line_Color { get; set; }
        /// <summary>
        /// Copies every property of xYAxis, which must be non-null; the result takes all its values
        /// from xYAxis.
        /// </summary>
        public void Copy(XYAxis xYAxis)
        {
            Title = xYAxis.Title;
            SourceTitle = xYAxis.SourceTitle;
            X_Format = xYAxis.X_Format;
            X_Line_Type = xYAxis.X_Line_Type;
            X_Color = xYAxis.X_Color;
            Y_IsAuto = xYAxis.Y_IsAuto;
            Y_Max = xYAxis.Y_Max;
            Y_Min = xYAxis.Y_Min;
            Y_Span = xYAxis.Y_Span;
            Y_Line_Type = xYAxis.Y_Line_Type;
            Y_Color = xYAxis.Y_Color;
            Y_R_IsAuto = xYAxis.Y_R_IsAuto;
            Y_R_Max = xYAxis.Y_R_Max;
            Y_R_Min = xYAxis.Y_R_Min;
            Y_R_Span = xYAxis.Y_R_Span;
            Y_R_Line_Type = xYAxis.Y_R_Line_Type;
            Y_R_Color = xYAxis.Y_R_Color;
            IsHasY2Axixs = xYAxis.IsHasY2Axixs;
            Grid_Line_Color = xYAxis.Grid_Line_Color;
        }
    }

    /// <summary>
    /// 颜色选择类
    /// </summary>
    public class ColorRadioButton : RadioButton
    {
        /// <summary>
        /// color becomes ForeColor, which is the swatch color drawn in OnPaintButton.
        /// </summary>
        public ColorRadioButton(Color color, Color backColor)
        {
            // The 21-pixel square is scaled by DPIHelper so the swatch keeps its size on high-DPI
            // screens.
            ClientSize = new Size(DPIHelper.Instance.GetDPIValue(21), DPIHelper.Instance.GetDPIValue(21));
            Appearance = Appearance.Button;
            Name = "button";
            Visible = true;
            ForeColor = color;
            FlatAppearance.BorderColor = backColor;
            FlatAppearance.BorderSize = 0;
            FlatStyle = FlatStyle.Flat;
            // Drawing is done in a Paint handler, which runs after the button's own painting, so
            // the swatch is drawn on top.
            this.Paint += new PaintEventHandler(OnPaintButton);
        }
        private void OnPaintButton(object sender, PaintEventArgs e)
        {
            // The swatch is inset 5 pixels at the left and top. On a 21 by 21 client area it is
            // the rectangle (5, 5, 12, 12), and its outline reaches pixel 17, which leaves a
            // 3-pixel margin on the right and bottom.
            var rc = new Rectangle(ClientRectangle.Left + 5, ClientRectangle.Top + 5, ClientRectangle.Width - 9, ClientRectangle.Height - 9);
            e.Graphics.FillRectangle(new SolidBrush(ForeColor), rc);
            e.Graphics.DrawRectangle(Pens.DarkGray, rc);
        }
    }

    /// <summary>
    /// A drop-down that shows a ColorPopup inside a ToolStripControlHost and passes on the popup's
    /// color changes.
    /// </summary>
    public class PopupWindow : ToolStripDropDown
    {
        private ToolStripControlHost host;
        private ColorPopup content;
        /// <summary>
        /// 记录你选择的颜色
        /// </summary>
        public Color SelectedColor
        {
            // Reads straight from the hosted ColorPopup, which is set to null once the window is
            // disposed.
            get
            {
                return content.SelectedColor;
            }
        }

        public PopupWindow()
        {
            // AutoSize is turned off so the fixed sizes set below are not recalculated from the
            // hosted item.
            AutoSize = false;
            DoubleBuffered = true;
            ResizeRedraw = true;
            content = new ColorPopup();
            content.ColorChanged += new ColorPopup.ColorChangedHandler(Content_ColorChanged);
            content.ButtonClick += new ColorPopup.ButtonClickHandler(Content_ButtonClick);
            host = new ToolStripControlHost(content);
            // The chained assignment sets all four values to Padding.Empty, so the ColorPopup sits
            // flush against the drop-down's edges.
            host.Padding = host.Margin = Padding = Margin = Padding.Empty;
            // The order matters: the window's minimum is taken from the content's original minimum
            // before the content's minimum is pinned to its current size.
            MinimumSize = content.MinimumSize;
            content.MinimumSize = content.Size;
            // Both maxima are one pixel larger than the content. For example, content of 200 by
            // 150 gives a maximum of 201 by 151 and a window size of 200 by 151.
            MaximumSize = new Size(content.Size.Width + 1, content.Size.Height + 1);
            content.MaximumSize = new Size(content.Size.Width + 1, content.Size.Height + 1);
            Size = new Size(content.Size.Width, content.Size.Height + 1);
            content.Location = Point.Empty;
            Items.Add(host);
            // The Disposed handler detaches the handlers and releases the hosted controls.
            Disposed += new EventHandler(PopupWindow_Disposed);
        }
        void PopupWindow_Disposed(object sender, EventArgs e)
        {
            // Setting the event to null drops every external subscriber, so no handler keeps the
            // window reachable.
            ColorChanged = null;
            if (content != null)
            {
                // Removing with a new delegate works because delegates with the same target and
                // method compare equal.
                content.ColorChanged -= new ColorPopup.ColorChangedHandler(Content_ColorChanged);
                content.ButtonClick -= new ColorPopup.ButtonClickHandler(Content_ButtonClick);
                // The content and host are disposed and their fields set to null, so any later
                // call to SelectedColor meets a null content.
                content.Dispose();
                content = null;
            }
            if (host != null)
            {
                host.Dispose();
                host = null;
            }
        }
        void Content_ButtonClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Passes on each color change from the ColorPopup to this window's subscribers, if there
        /// are any.
        /// </summary>
        void Content_ColorChanged(Color color)
        {
            if (ColorChanged != null) ColorChanged(color);
        }

        public delegate void ColorChangedHandler(Color color);
        public event ColorChangedHandler ColorChanged;
    }
}
