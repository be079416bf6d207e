/*
 * Presents a dialog that groups rows by one indicator and computes a statistic over them, in one
 * of three modes: text, number or date. The caller supplies column-to-indicator pairs through
 * IndIdColNoList, record codes through CodeDict, the two RaRd dictionaries and TableContainer,
 * then calls SetData to pick the mode. SetData shows the matching category selector and range or
 * filter editor. Choosing a category indicator raises an event whose handler gathers that
 * indicator's distinct values over the codes, caches them per indicator id and hands them to the
 * editor. Apply or OK validates the input; Excute copies the editor's ranges or text filters into
 * groupStatisEntity, UpdateData runs DataCore.StatisticWithGroup, and the resulting DataTable is
 * raised through ButtonExcute.
 */
using EmAppBase;
using EmCore.Utils;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Module.Analysis.Statistics
{
    /// <summary>
    /// The form keeps one GroupStatisEntity for its whole life. SetData and Excute overwrite its
    /// fields rather than creating a new one, so state from an earlier run, such as
    /// GroupEntityList, stays until it is replaced.
    /// </summary>
    public class GroupStatisticForm : EMBaseForm
    {
        /// <summary>
        /// Category candidates split by data type, filled by IndIdColNoList; SetData hands the list
        /// for the active mode to that mode's category selector.
        /// </summary>
        private List<Item> strCategoryItemList = new List<Item>();
        private List<Item> numCategoryItemList = new List<Item>();
        private List<Item> dateCategoryItemList = new List<Item>();
        private StringTypeControl stringTypeControl;
        private DateTypeControl dateTypeControl;
        private NumTypeControl numTypeControl;
        private ButtonControlEx buttonControlEx;
        private GroupStatisEntity groupStatisEntity;
        /// <summary>
        /// Passed on to the indicator format lookup, the custom value lookup and
        /// StatisticWithGroup.
        /// </summary>
        private BrowserType browser_type;
        /// <summary>
        /// Holds distinct indicator ids in first-seen order, while typeList, formatList and indList
        /// hold one entry per column in column order. Two columns mapped to one indicator therefore
        /// give one id here but two entries in each of the other three lists.
        /// </summary>
        private List<int> indIdList;
        private List<DataType> typeList;
        private List<string> formatList;
        private List<IndicatorEntity> indList;
        /// <summary>
        /// Per-indicator caches of distinct values for the number, date and text editors, keyed by
        /// customer indicator id and filled lazily by the selection-changed handlers.
        /// </summary>
        private Dictionary<int, List<double>> numDictionary = new Dictionary<int, List<double>>();
        private Dictionary<int, List<DateTime>> dateDictionary= new Dictionary<int, List<DateTime>>();
        private Dictionary<int, List<string>> strDictionary= new Dictionary<int, List<string>>();
        /// <summary>
        /// Distinct codes taken from CodeDict's values. Every value lookup walks this list, so an
        /// empty CodeDict yields empty value lists.
        /// </summary>
        private List<string> noReatCodeList = new List<string>();
        private Dictionary<string, string> cDict;
        /// <summary>
        /// Mode chosen by the latest SetData; Excute and the button handler branch on it.
        /// </summary>
        private CommonEnumerators.StatisticDataType cType;

        /// <summary>
        /// Builds the three editors at the same spot below the category selector, all hidden;
        /// SetData later shows only the one for the active mode. Positions go through DPIHelper so
        /// they scale with the screen DPI.
        /// </summary>
        public GroupStatisticForm(BrowserType _browser_type)
        {
            InitializeComponent();
            browser_type = _browser_type;
            this.Style = EMBaseFormStyle.Child;
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;
            numDictionary.Clear();
            dateDictionary.Clear();
            strDictionary.Clear();

            int x=DPIHelper.Instance.GetDPIValue(10);
            int y=DPIHelper.Instance.GetDPIValue(107);
            stringTypeControl = new StringTypeControl();
            stringTypeControl.Location=new Point(x, y);
            this.Controls.Add(stringTypeControl);
            stringTypeControl.Visible = false;

            dateTypeControl = new DateTypeControl();
            dateTypeControl.ComBoxParentControl = this;
            dateTypeControl.Location = new Point(x, y);
            this.Controls.Add(dateTypeControl);
            dateTypeControl.Visible = false;

            numTypeControl =new NumTypeControl();
            numTypeControl.Location = new Point(x, y);
            this.Controls.Add(numTypeControl);
            numTypeControl.Visible = false;   

            // The button bar raises a single ButtonClick carrying an id string. SetData sets its
            // position and width again for each mode.
            buttonControlEx = new ButtonControlEx(ButtonControlExChart.ButtonType.APPLYOKCANCEL);
            buttonControlEx.Location=new Point(DPIHelper.Instance.GetDPIValue(1),DPIHelper.Instance.GetDPIValue(351));
            buttonControlEx.Size = new System.Drawing.Size(this.Width-2, DPIHelper.Instance.GetDPIValue(34));
            buttonControlEx.ButtonClick += new ButtonControlEx.ButtonCLickHandler(buttonControlEx_ButtonClick);
            this.Controls.Add(buttonControlEx);

            // The CategoryInfo object is created once here, and Excute overwrites its fields on
            // each run.
            groupStatisEntity = new GroupStatisEntity();
            groupStatisEntity.CategoryInfo = new GroupCategoryInfo();
            strStatisticCategoryControl.ComBoxParentControl = this;
            numStatisticCategoryControl.ComBoxParentControl = this;
            dateStatisticCategoryControl.ComBoxParentControl = this;
            // These handlers fill the editors with the chosen indicator's values; without them the
            // editors receive no value lists.
            strStatisticCategoryControl.CategorySelectedItemChanged += strStatisticCategoryControl_CategorySelectedItemChanged;
            numStatisticCategoryControl.CategorySelectedItemChanged += numStatisticCategoryControl_CategorySelectedItemChanged;
            dateStatisticCategoryControl.CategorySelectedItemChanged += dateStatisticCategoryControl_CategorySelectedItemChanged;
            Point p = new Point(DPIHelper.Instance.GetDPIValue(10), DPIHelper.Instance.GetDPIValue(4));
            strStatisticCategoryControl.Location = p;
            numStatisticCategoryControl.Location = p;
            dateStatisticCategoryControl.Location = p;
        }

        /// <summary>
        /// Keys are column numbers and values are customer indicator ids. Each column looks up its
        /// IndicatorEntity and adds one Item (Id = indicator id, OutId = column number, Tag =
        /// entity) to the weight list and to exactly one of the three category lists, chosen by
        /// data type.
        /// </summary>
        public Dictionary<int, int> IndIdColNoList
        {
            set
            {
                if (indIdList == null)
                    indIdList = new List<int>();
                indIdList.Clear();
                dateCategoryItemList.Clear();
                strCategoryItemList.Clear();
                numCategoryItemList.Clear();
                // On null or empty input the id list and category lists end up empty, while
                // typeList, formatList and indList keep whatever a previous call left in them.
                if (value == null || value.Count == 0)
                    return;
               
                if(typeList==null)
                    typeList = new List<DataType>(0);
                if (formatList == null)
                    formatList = new List<string>(0);
                if (indList == null)
                    indList = new List<IndicatorEntity>(0);
                typeList.Clear();
                formatList.Clear();
                indList.Clear();
                var weightList = new List<Item>();
                foreach (var colno in value.Keys)
                {
                    var indicatorId = value[colno];
                    if (!indIdList.Contains(indicatorId))
                        indIdList.Add(indicatorId);
                    var entity = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(indicatorId, false);
                    typeList.Add(entity.IndDataType);
                    formatList.Add(CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorFormat(browser_type, entity));
                    var item=new Item();
                    item.Id = entity.CustomerId;
                    item.Item_Type = Item.ItemType.Text;
                    item.ItemText = entity.CategoryName;
                    item.Tag = entity;
                    item.OutId = colno;
                    weightList.Add(item);
                    indList.Add(entity);

                    // CHAR and STRING go to the text list and DATE and TIME to the date list.
                    // Every other type, TIMESTAMP and TIMETZ included, goes to the number list.
                    switch (entity.IndDataType)
                    {
                        case DataType.CHAR:
                        case DataType.STRING:
                            strCategoryItemList.Add(item); 
                            break;
                        case DataType.DATE:
                        case DataType.TIME:
                            dateCategoryItemList.Add(item);
                            break;
                        default:
                            numCategoryItemList.Add(item);
                            break;
                    }
                }
                // The weight list holds every column whatever its type, and the same list instance
                // goes to all three category selectors.
                strStatisticCategoryControl.WeightItemList = weightList;
                numStatisticCategoryControl.WeightItemList =weightList;
                dateStatisticCategoryControl.WeightItemList = weightList;
            }
        }

        /// <summary>
        /// The getter never returns null; it creates an empty dictionary on first read.
        /// </summary>
        public Dictionary<string, string> CodeDict
        {
            get
            {
                if (cDict == null)
                    cDict = new Dictionary<string, string>();
                return cDict;
            }
            // Builds noReatCodeList from the distinct values in key enumeration order; for example
            // {a: X, b: Y, c: X} gives [X, Y]. Null is replaced with an empty dictionary. The
            // value caches are not cleared here; the handlers rebuild them when their count
            // differs from CodeDict.Count.
            set
            {
                cDict = value;
                if (cDict == null)
                    cDict = new Dictionary<string, string>();
                noReatCodeList = new List<string>();
                var codeDic = new Dictionary<string, int>();
                foreach (var key in cDict.Keys)
                {
                    var code = cDict[key];
                    if (codeDic.ContainsKey(code))
                        continue;
                    codeDic[code] = 1;
                    noReatCodeList.Add(code);
                }
            }
        }

        /// <summary>
        /// Passed unchanged to StatisticWithGroup, together with ColNoRaRdDataDict.
        /// </summary>
        public Dictionary<int, int> ColIndexColNoRaRdDict { get; set; }

        public Dictionary<int, Dictionary<string, double>> ColNoRaRdDataDict { get;  set; }

        /// <summary>
        /// Must be set before UpdateData runs, because UpdateData reads its BlockDict.
        /// </summary>
        public BrowserTableContainer TableContainer { get; set; }

        /// <summary>
        /// 获取分类指标
        /// </summary>
        /// <param name="statisticCategory"></param>
        private void GetOperatorType(StatisticCategoryControl statisticCategory)
        {
            // Copies the given selector's current selection into groupStatisEntity. The weight
            // indicator is reset to 0 and is filled only when the calculation type is
            // RightAverage, so other types never carry a leftover weight column.
            groupStatisEntity.GroupIndicatorId = statisticCategory.SelectedCatetoryId;
            groupStatisEntity.GroupIndicatorColNo = statisticCategory.SelectedCatetoryColNo;
            groupStatisEntity.RightIndicatorId = 0;
            groupStatisEntity.RightIndicatorColNo = 0;
            groupStatisEntity.CalcType = statisticCategory.OpType;
            if (groupStatisEntity.CalcType == CommonEnumerators.CalculateType.RightAverage)
            {
                groupStatisEntity.RightIndicatorId = statisticCategory.SelectedWeightId;
                groupStatisEntity.RightIndicatorColNo = statisticCategory.SelectedWeightColNo;
            }
        }

        /// <summary>
        /// 获取指标唯一数据 升序排序
        /// </summary>
        /// <param name="browserType">浏览器模块类型</param>
        /// <param name="indicatorId">客户指标ID</param>
        private void GetIndicatorDataNoRepeat(BrowserType browserType, int indicatorId)
        {
            // The result is stored in numDictionary even when it is empty, so the caller can index
            // the dictionary right after this call.
            List<double> values = new List<double>();
            if (noReatCodeList.Count == 0)
            {
                numDictionary[indicatorId]=values;
                return;
            }
            var categoryEntity = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(indicatorId, false);
            // Custom indicators are read by a key made by joining the code and the customer id as
            // text. Double.MinValue marks a missing value and is skipped. This branch does not
            // check for repeats, so equal values from different codes are all kept.
            if (categoryEntity.CustomIndicator != null)
            {
                foreach (var code in noReatCodeList)
                {
                    var key = code + categoryEntity.CustomerId;
                    var value = CalveTor.Data.DataCore.DataCore.CreateInstance().GetCustomerIndicatorValueByKey(browserType, key, false);
                    if (value == Double.MinValue)
                        continue;
                    values.Add(value);
                }
                values.Sort();
                numDictionary[indicatorId] = values;
            }
            else
            {

                // Text and date types, and any type not listed, leave the list empty. Integer
                // types are read through the Int64 reader and stored as double. Repeats and the
                // Double.MinValue marker are skipped.
                switch (categoryEntity.IndDataType)
                {
                    case DataType.CHAR:
                    case DataType.STRING:
                    case DataType.DATE:
                    case DataType.TIME:
                    case DataType.TIMESTAMP:
                    case DataType.TIMETZ:
                        break;
                    case DataType.INT:
                    case DataType.LONG:
                    case DataType.SHORT:
                    case DataType.TINYINT:
                    case DataType.BIGINT:
                    case DataType.UINT:
                        foreach (var code in noReatCodeList)
                        {
                            double value = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorInt64Value(code, categoryEntity);
                            if (value == Double.MinValue || values.Contains(value))
                                continue;
                            values.Add(value);
                        }
                        break;
                    case DataType.DOUBLE:
                    case DataType.FLOAT:
                    case DataType.DECIMAL:
                        foreach (var code in noReatCodeList)
                        {
                            var value = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorDoubleValue(code, categoryEntity);
                            if (value == Double.MinValue || values.Contains(value))
                                continue;
                            values.Add(value);
                        }
                        break;
                }
                // Sorted ascending, so the first and last entries serve as the minimum and maximum
                // for the number editor.
                values.Sort();
                numDictionary[indicatorId] = values;
            }
        }

        /// <summary>
        /// Does nothing unless ButtonExcute has a subscriber. For the active mode it reads the
        /// editor's groups into groupStatisEntity and refreshes the category selection with
        /// GetOperatorType. It stops without raising the event when the user declines a prompt or
        /// no groups remain.
        /// </summary>
        public void Excute()
        {
            if (ButtonExcute != null)
            {
                DataTable result;
                switch (cType)
                {
                    case CommonEnumerators.StatisticDataType.Number:
                        string errorMsg;
                        // A non-empty errorMsg is shown with OK and Cancel. OK continues with
                        // whatever filterList came back; Cancel clears the previous group list and
                        // stops.
                        var filterList = numTypeControl.GetRangeEntityFilter(out errorMsg);
                        if (!string.IsNullOrEmpty(errorMsg))
                        {
                            if (MessageHelper.MessageShow("提示", errorMsg, ButtonControlExChart.ButtonType.OKANDCANCEL) != DialogResult.OK)
                            {
                                if (groupStatisEntity.GroupEntityList != null)
                                    groupStatisEntity.GroupEntityList.Clear();
                                return;
                            }
                        }
                        groupStatisEntity.GroupEntityList = filterList;
                        groupStatisEntity.CategoryInfo.Start = numTypeControl.MinValue;
                        groupStatisEntity.CategoryInfo.End = numTypeControl.MaxValue;
                        groupStatisEntity.CategoryInfo.Step = numTypeControl.Step;
                        groupStatisEntity.CategoryInfo.IsCustomer = numTypeControl.IsCustomer;
                        groupStatisEntity.CategoryInfo.ItemList = numTypeControl.CustomerItemList;
                        GetOperatorType(numStatisticCategoryControl);
                        if (groupStatisEntity.GroupEntityList == null || groupStatisEntity.GroupEntityList.Count == 0)
                            return;
                        break;
                    case CommonEnumerators.StatisticDataType.Text:
                        var filterListStr = stringTypeControl.FileterList;
                        var isOk = false;
                        // More than 300 text groups triggers a prompt. On OK the list is trimmed
                        // from the end in place, so 350 groups lose the last 50. On Cancel
                        // GroupEntityList is cleared, while GroupTextList keeps its previous
                        // value.
                        if (filterListStr != null && filterListStr.Count > 300)
                        {
                            if (MessageHelper.MessageShow("提示", "分组数超过了300组，会自动截取前300组参与统计，是否继续？", ButtonControlExChart.ButtonType.OKANDCANCEL) == DialogResult.OK)
                            {
                                isOk = true;
                                while (filterListStr.Count > 300)
                                {
                                    filterListStr.RemoveAt(filterListStr.Count - 1); 
                                }
                            }

                        }
                        else
                        {
                            isOk = true;
                        }
                        if (isOk)
                        {
                            groupStatisEntity.GroupTextList = filterListStr;
                            groupStatisEntity.CategoryInfo.IsCustomer = stringTypeControl.IsCustomer;
                            GetOperatorType(strStatisticCategoryControl);
                            if (groupStatisEntity.GroupTextList == null || groupStatisEntity.GroupTextList.Count == 0)
                                return;
                        }
                        else
                        {
                            if (groupStatisEntity.GroupEntityList != null)
                                groupStatisEntity.GroupEntityList.Clear();
                            return;
                        }
                        break;
                    case CommonEnumerators.StatisticDataType.Date:
                        var filterListDate = dateTypeControl.RangeEntityList;
                        var isOkDate = false;
                        // For dates the editor's IsMore flag drives the same 300-group prompt, but
                        // no trimming happens here; the list is passed on as it is.
                        if (dateTypeControl.IsMore)
                        {
                            if (MessageHelper.MessageShow("提示", "分组数超过了300组，会自动截取前300组参与统计，是否继续？", ButtonControlExChart.ButtonType.OKANDCANCEL) == DialogResult.OK)
                            {
                                isOkDate = true;
                            }
                        }
                        else
                        {
                            isOkDate = true;
                        }
                        if (isOkDate)
                        {
                            groupStatisEntity.GroupEntityList = filterListDate;
                            // Date bounds are stored as text in yyyy-MM-dd form, so any time of
                            // day is dropped from Start and End.
                            groupStatisEntity.CategoryInfo.Start = dateTypeControl.MinDateTime.ToString("yyyy-MM-dd");
                            groupStatisEntity.CategoryInfo.End = dateTypeControl.MaxDateTime.ToString("yyyy-MM-dd");
                            groupStatisEntity.CategoryInfo.Step = dateTypeControl.Step;
                            groupStatisEntity.CategoryInfo.IsCustomer = dateTypeControl.IsCustomer;
                            groupStatisEntity.CategoryInfo.ItemList = dateTypeControl.CustomerItemList;
                            GetOperatorType(dateStatisticCategoryControl);
                            if (groupStatisEntity.GroupEntityList == null || groupStatisEntity.GroupEntityList.Count == 0)
                                return;
                        }
                        else
                        {
                            if (groupStatisEntity.GroupEntityList != null)
                                groupStatisEntity.GroupEntityList.Clear();
                            return;
                        }
                        break;
                }
                // Runs the statistic synchronously, then hands the table and the entity to the
                // subscribers.
                result = UpdateData();
                ButtonExcute(result, groupStatisEntity);
            }
        }

        private void GetStringDict(int indicatorId)
        {
            // Collects the indicator's distinct non-empty string values over the distinct codes,
            // in code order. Unlike the number and date lists, this list is not sorted.
            List<string> sortItems = new List<string>();
            foreach (var code in noReatCodeList)
            {
                var value = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorStringValue(code, indicatorId);
                if (!sortItems.Contains(value)&&!string.IsNullOrEmpty(value))
                    sortItems.Add(value);
            }
            strDictionary[indicatorId] = sortItems;
        }

        /// <summary>
        /// 获取时间去重复排序数据
        /// </summary>
        /// <param name="indicatorId"></param>
        private void  GetDateDict(int indicatorId)
        {
            // Values that are empty, or that DateTime.TryParse rejects under the current culture,
            // are skipped. The rest are deduplicated and sorted ascending, so the first and last
            // entries give the range.
            List<DateTime> sortItems = new List<DateTime>();
            foreach (var code in noReatCodeList)
            {
                string newValue = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorStringValue(code, indicatorId);
                if (string.IsNullOrEmpty(newValue))
                    continue;
                DateTime newDate;
                if (DateTime.TryParse(newValue, out newDate))
                {
                    if (sortItems.Contains(newDate))
                        continue;

                    sortItems.Add(newDate);
                }
            }
            sortItems.Sort();
            dateDictionary[indicatorId] = sortItems;
        }

        /// <summary>
        /// Raised by Excute with the table from StatisticWithGroup and the live groupStatisEntity;
        /// subscribers receive the same instance the form keeps modifying.
        /// </summary>
        public event ExcuteHandler ButtonExcute;
        public delegate void ExcuteHandler(DataTable dateDict, GroupStatisEntity groupEntity);
        /// <summary>
        /// 数据及界面展示
        /// </summary>
        /// <param name="statisEntity"></param>
        /// <param name="statisticDataType"></param>
        public void SetData(GroupStatisEntity statisEntity, CommonEnumerators.StatisticDataType statisticDataType)
        {
            // Hides all six mode controls first, then shows only the selector and editor for the
            // given type, sizes the form and places the button bar. Width must be set before the
            // child sizes, because they are computed as Width minus 20 or minus 2.
            cType = statisticDataType;
            Width = DPIHelper.Instance.GetDPIValue(460);            
            numTypeControl.Visible = false;
            dateTypeControl.Visible = false;
            stringTypeControl.Visible = false;
            strStatisticCategoryControl.Visible = false;
            dateStatisticCategoryControl.Visible = false;
            numStatisticCategoryControl.Visible = false;
            // True only when the DPI scale is exactly 1; that case uses a form 11 units shorter,
            // for example 410 instead of 421 in text mode.
            var dpi = DPIHelper.Instance.DPI == 1;

            switch (cType)
            {
                case CommonEnumerators.StatisticDataType.Text:
                    Height = DPIHelper.Instance.GetDPIValue(dpi ? 410 : 421);                 
                    strStatisticCategoryControl.Size = new System.Drawing.Size(Width-20, DPIHelper.Instance.GetDPIValue(94));
                    buttonControlEx.Size = new System.Drawing.Size(Width - 2, DPIHelper.Instance.GetDPIValue(34));
                    stringTypeControl.Visible = true;
                    strStatisticCategoryControl.Visible = true;
                    // Hands this mode's candidates to the selector. GetOperatorType then copies
                    // the selector's current selection, so the later GroupIndicatorId check has a
                    // value to test.
                    strStatisticCategoryControl.CategoryItemList = strCategoryItemList;
                    buttonControlEx.Location =  new Point(DPIHelper.Instance.GetDPIValue(1),DPIHelper.Instance.GetDPIValue(355));
                    groupStatisEntity.StatisticType = CommonEnumerators.StatisticDataType.Text;
                    GetOperatorType(strStatisticCategoryControl);
                    // When a saved entity is given, the selector and editor restore their state
                    // from it; null leaves both as they are.
                    if (statisEntity != null)
                    {
                        strStatisticCategoryControl.SetUI(statisEntity);
                        stringTypeControl.SetUI(statisEntity);
                    }
                    break;
                case CommonEnumerators.StatisticDataType.Number:
                    Height = DPIHelper.Instance.GetDPIValue(dpi ? 410 : 421);
                    Width = DPIHelper.Instance.GetDPIValue(533);
                    numStatisticCategoryControl.Size = new System.Drawing.Size(Width-20, DPIHelper.Instance.GetDPIValue(94));
                    buttonControlEx.Size = new System.Drawing.Size(Width - 2, DPIHelper.Instance.GetDPIValue(34));
                    numTypeControl.Visible = true;
                    numStatisticCategoryControl.Visible = true;
                    numStatisticCategoryControl.CategoryItemList = numCategoryItemList;
                    buttonControlEx.Location = new Point(DPIHelper.Instance.GetDPIValue(1), DPIHelper.Instance.GetDPIValue(355));
                    groupStatisEntity.StatisticType = CommonEnumerators.StatisticDataType.Number;
                    GetOperatorType(numStatisticCategoryControl);
                    if (statisEntity != null)
                    {
                        numStatisticCategoryControl.SetUI(statisEntity);
                        numTypeControl.SetUI(statisEntity);
                    }
                    break;
                case CommonEnumerators.StatisticDataType.Date:
                    // Date mode is 40 units taller than the other modes, and its button bar sits
                    // at 395 instead of 355 to make room.
                    Height = DPIHelper.Instance.GetDPIValue(dpi ? 450 : 461);
                    Width = DPIHelper.Instance.GetDPIValue(533);
                    buttonControlEx.Size = new System.Drawing.Size(Width - 2, DPIHelper.Instance.GetDPIValue(34));
                    dateStatisticCategoryControl.Size = new System.Drawing.Size(Width-20, DPIHelper.Instance.GetDPIValue(94));
                    dateTypeControl.Visible = true;
                    dateStatisticCategoryControl.Visible = true;
                    dateStatisticCategoryControl.CategoryItemList = dateCategoryItemList;
                    buttonControlEx.Location = new Point(DPIHelper.Instance.GetDPIValue(1), DPIHelper.Instance.GetDPIValue(395));
                    groupStatisEntity.StatisticType = CommonEnumerators.StatisticDataType.Date;
                    GetOperatorType(dateStatisticCategoryControl);
                    if (statisEntity != null)
                    {
                        dateStatisticCategoryControl.SetUI(statisEntity);
                        dateTypeControl.SetUI(statisEntity);
                    }
                    break;
            }            
        }

        /// <summary>
        /// 获取分组统计数据
        /// </summary>
        public DataTable UpdateData()
        {
            // Forwards all caller-supplied state and the prepared groupStatisEntity to
            // DataCore.StatisticWithGroup and returns its table unchanged. TableContainer and the
            // id, type, format and indicator lists must already be set.
            var groupStaisticsList = CalveTor.Data.DataCore.DataCore.CreateInstance().StatisticWithGroup(browser_type, CodeDict, indIdList, typeList, formatList, groupStatisEntity, ColIndexColNoRaRdDict, ColNoRaRdDataDict, indList, TableContainer.BlockDict);
            return groupStaisticsList;
        }

        void dateStatisticCategoryControl_CategorySelectedItemChanged(int indicatorId)
        {
            // The cached list is reused only when its count equals CodeDict.Count; otherwise it is
            // rebuilt. With 100 codes and 20 distinct dates the counts differ, so the list is
            // rebuilt on every selection.
            if (dateDictionary.ContainsKey(indicatorId))
            {
                if (dateDictionary[indicatorId].Count != CodeDict.Count)
                {
                    GetDateDict(indicatorId);
                }
            }
            else
            {
                GetDateDict(indicatorId);
            }

            var dateList = dateDictionary[indicatorId];
            dateTypeControl.StockValueList = dateList;
            // Minimum and maximum are set only when at least one date exists; an empty list leaves
            // the editor's previous bounds in place.
            if (dateList.Count > 0)
            {
                dateTypeControl.MinDateTime = dateList[0];
                dateTypeControl.MaxDateTime = dateList[dateList.Count - 1];
            }
        }

        void numStatisticCategoryControl_CategorySelectedItemChanged(int indicatorId)
        {
            // Uses the same reuse rule as the date handler: the cache is kept only when its count
            // matches CodeDict.Count.
            if (numDictionary.ContainsKey(indicatorId))
            {
                if (numDictionary[indicatorId].Count != CodeDict.Count)
                {
                    GetIndicatorDataNoRepeat(browser_type, indicatorId);
                }
            }
            else
            {
                GetIndicatorDataNoRepeat(browser_type, indicatorId);
            }          

            var numList = numDictionary[indicatorId];
            numTypeControl.StockValueList = numList;
            if (numList.Count > 0)
            {
                // The list is ascending, so the last entry is the maximum and the first is the
                // minimum.
                numTypeControl.MaxValue = numList[numList.Count - 1].ToString() ?? "";
                numTypeControl.MinValue = numList[0].ToString() ?? "";
            }
        }

        void strStatisticCategoryControl_CategorySelectedItemChanged(int indicatorId)
        {
            // Existing text filters are cleared first, so filters chosen for the previous
            // indicator do not carry over.
            stringTypeControl.ClearFilter();
            if (strDictionary.ContainsKey(indicatorId))
            {
                if (strDictionary[indicatorId].Count != CodeDict.Count)
                {
                    GetStringDict(indicatorId);
                }
            }
            else
            {
                GetStringDict(indicatorId);
            }           

            stringTypeControl.CategoryFiledList = strDictionary[indicatorId];
        }

        /// <summary>
        /// 常用组件回调方法
        /// </summary>
        /// <param name="id"></param>
        void buttonControlEx_ButtonClick(string id)
        {
            // "apply" runs the statistic and leaves the form open. "ok" sets DialogResult to OK
            // and then runs it. Any other id, cancel included, only sets DialogResult to Cancel.
            switch (id)
            {
                case "apply":
                    switch (cType)
                    {
                        case CommonEnumerators.StatisticDataType.Date:
                        case CommonEnumerators.StatisticDataType.Text:
                            break;
                        case CommonEnumerators.StatisticDataType.Number:
                            // A failed check on the number editor is reported to the user as a
                            // step that must be greater than 0.
                            if (!numTypeControl.Valid())
                            {
                                MessageHelper.MessageShow("提示", "步长必须大于0！");
                                return;
                            }                               
                            break;
                    }
                    // GroupIndicatorId comes from the last GetOperatorType call, made in SetData
                    // or in a previous Excute; a value of 0 or below means no category indicator
                    // is set.
                    if (groupStatisEntity.GroupIndicatorId <= 0)
                    {
                        MessageHelper.MessageShow("提示", "请选择分类指标！");
                        return;
                    }
                    Excute();
                    break;
                case "ok":
                    if (cType == CommonEnumerators.StatisticDataType.Number)
                    {
                        if (!numTypeControl.Valid())
                        {
                            MessageHelper.MessageShow("提示", "步长必须大于0！");
                            return;
                        }
                    }
                    if (groupStatisEntity.GroupIndicatorId <= 0)
                    {
                        MessageHelper.MessageShow("提示", "请选择分类指标！");
                        return;
                    }
                    // DialogResult is set before Excute, and Excute still runs fully inside this
                    // handler. If Excute returns early, because a prompt was declined or no groups
                    // remain, the result stays OK.
                    DialogResult = DialogResult.OK;
                    Excute();
                    break;
                default:
                    DialogResult = DialogResult.Cancel;
                    break;
            }           
        }

        /// <summary>
        /// One selector per mode, created in InitializeComponent and placed at the same location;
        /// only one is visible at a time.
        /// </summary>
        private StatisticCategoryControl strStatisticCategoryControl;
        private StatisticCategoryControl numStatisticCategoryControl;
        private StatisticCategoryControl dateStatisticCategoryControl;

        #region 组件dispose
        /// <summary>
        /// Drops references to the caches, dictionaries and lists and disposes the four controls
        /// the constructor created. Any exception is swallowed, so disposal always reaches the end.
        /// Setting ButtonExcute to null removes every subscriber.
        /// </summary>
        private void FormDispose()
        {
            try
            {
                ButtonExcute = null;
                numDictionary = null;
                dateDictionary = null;
                strDictionary = null;
                noReatCodeList = null;
                cDict = null;
                ColIndexColNoRaRdDict = null;
                ColNoRaRdDataDict = null;
                ListItemDispose(strCategoryItemList);
                ListItemDispose(numCategoryItemList);
                ListItemDispose(dateCategoryItemList);
                if (formatList != null)
                {
                    formatList.Clear();
                    formatList.TrimExcess();
                    formatList = null;
                }

                if (indList != null)
                {
                    indList.Clear();
                    indList.TrimExcess();
                    indList = null;
                }

                if (typeList != null)
                {
                    typeList.Clear();
                    typeList.TrimExcess();
                    typeList = null;
                }
                if (indIdList != null)
                {
                    indIdList.Clear();
                    indIdList.TrimExcess();
                    indIdList = null;
                }
                if (buttonControlEx != null)
                {
                    buttonControlEx.Dispose();
                    buttonControlEx = null;
                }
                if (numTypeControl != null)
                {
                    numTypeControl.Dispose();
                    numTypeControl = null;
                }
                if (dateTypeControl != null)
                {
                    dateTypeControl.Dispose();
                    dateTypeControl = null;
                }
                if (stringTypeControl != null)
                {
                    stringTypeControl.Dispose();
                    stringTypeControl = null;
                }
            }
            catch { }
        }

        /// <summary>
        /// Empties the list and releases its capacity. Setting the parameter to null affects only
        /// the local copy, so the field still points at the now-empty list.
        /// </summary>
        private void ListItemDispose(List<Item> intList)
        {
            if (intList == null)
                return;

            intList.Clear();
            intList.TrimExcess();
            intList = null;
        }

        
        private System.ComponentModel.IContainer components = null;

      
        /// <summary>
        /// FormDispose runs after base.Dispose on both the disposing and the finalizer paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            FormDispose();
        }


        /// <summary>
        /// Creates the three category selectors at fixed, unscaled sizes and sets the window to
        /// open centered on screen without maximize or minimize boxes. The constructor then moves
        /// the selectors to DPI-scaled positions, and SetData resizes them for each mode.
        /// </summary>
        private void InitializeComponent()
        {
            this.strStatisticCategoryControl = new CalveTor.UI.Module.Analysis.Statistics.StatisticCategoryControl();
            this.numStatisticCategoryControl = new CalveTor.UI.Module.Analysis.Statistics.StatisticCategoryControl();
            this.dateStatisticCategoryControl = new CalveTor.UI.Module.Analysis.Statistics.StatisticCategoryControl();
            this.SuspendLayout();
            // 
            // strStatisticCategoryControl
            // 
            this.strStatisticCategoryControl.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            this.strStatisticCategoryControl.CategoryItemList = null;
            this.strStatisticCategoryControl.Location = new System.Drawing.Point(10, 4);
            this.strStatisticCategoryControl.Name = "strStatisticCategoryControl";
            this.strStatisticCategoryControl.Size = new System.Drawing.Size(440, 94);
            this.strStatisticCategoryControl.TabIndex = 0;
            this.strStatisticCategoryControl.WeightItemList = null;
            // 
            // numStatisticCategoryControl
            // 
            this.numStatisticCategoryControl.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            this.numStatisticCategoryControl.CategoryItemList = null;
            this.numStatisticCategoryControl.Location = new System.Drawing.Point(10, 4);
            this.numStatisticCategoryControl.Name = "numStatisticCategoryControl";
            this.numStatisticCategoryControl.Size = new System.Drawing.Size(511, 94);
            this.numStatisticCategoryControl.TabIndex = 1;
            this.numStatisticCategoryControl.WeightItemList = null;
            // 
            // dateStatisticCategoryControl
            // 
            this.dateStatisticCategoryControl.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            this.dateStatisticCategoryControl.CategoryItemList = null;
            this.dateStatisticCategoryControl.Location = new System.Drawing.Point(10, 4);
            this.dateStatisticCategoryControl.Name = "dateStatisticCategoryControl";
            this.dateStatisticCategoryControl.Size = new System.Drawing.Size(511, 94);
            this.dateStatisticCategoryControl.TabIndex = 2;
            this.dateStatisticCategoryControl.WeightItemList = null;
            // 
            // GroupStatisticForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(460, 461);
            this.Controls.Add(this.dateStatisticCategoryControl);
            this.Controls.Add(this.numStatisticCategoryControl);
            this.Controls.Add(this.strStatisticCategoryControl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GroupStatisticForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "分组统计";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
