using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.Data.Define;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Global;
using CalveTor.Unit;
using CalveTor.UI.Module.Analysis.Tree;
using EmCore.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CalveTor.Data.DataCore
{
    /// <summary>
    /// The data centre's shared data layer: indicator definitions, the values the packets brought
    /// in, formats, blocks, statistics, filters and sorts, options, permissions and export. One
    /// instance serves every screen; its caches live in IndicatorDataCore and IndicatorTableDataCore.
    /// </summary>
    public partial class DataCore : IDisposable
    {
        private static DataCore _instance;
        private static readonly object _instanceLock = new object();

        /// <summary>
        /// First trace-back type seen for each indicator code.
        /// </summary>
        public Dictionary<string, string> traceCodeTypeDict = new Dictionary<string, string>();

        /// <summary>
        /// API name and function name of each indicator code, for indicators saved without them.
        /// </summary>
        public Dictionary<string, string> apiDict = new Dictionary<string, string>();

        public Dictionary<string, string> eoifunctionDict = new Dictionary<string, string>();

        /// <summary>
        /// Raised when indicators with new parameters are set on a chart.
        /// </summary>
        public event EventHandler<IndicatorEntityEventArgs> CustomerIndicatorEntityGenerated;

        private DataCore()
        {
            IniDeplace();
            // The block service's push of a changed block tree makes the trees kept per browser stale: the page's reload asks anew.
            EmAppBase.ServiceHelper.GetService<EmBlockService.IBlockService>().OnBlockTreeUpdated += delegate
            {
                foreach (BrowserType browser in Enum.GetValues(typeof(BrowserType)))
                    IndicatorDataCore.SetBlockCategoryValue(browser, null);
            };
        }

        public static DataCore CreateInstance()
        {
            lock (_instanceLock)
            {
                if (_instance == null)
                    _instance = new DataCore();
                return _instance;
            }
        }

        #region 指标
        public IndicatorEntity GetIndicatorEntityByCustomerId(int customerId)
        {
            return GetIndicatorEntityByCustomerId(customerId, true);
        }

        /// <summary>
        /// The indicator held under the customer id; a copy when isCopy, so the caller may change it.
        /// </summary>
        public IndicatorEntity GetIndicatorEntityByCustomerId(int customerId, bool isCopy)
        {
            return IndicatorDataCore.GetIndicatorEntityByCustomerId(customerId, isCopy);
        }

        public IndicatorEntity GetIndicatorEntityByCategoryCode(string categoryCode)
        {
            return GetIndicatorEntityByCategoryCode(categoryCode, true);
        }

        public IndicatorEntity GetIndicatorEntityByCategoryCode(string categoryCode, bool isCopy)
        {
            return IndicatorDataCore.GetIndicatorEntityByCategoryCode(categoryCode, isCopy);
        }

        /// <summary>
        /// Definitions held for the category codes, by code; null unless all of them are held, so
        /// the caller requests the list.
        /// </summary>
        public Dictionary<string, IndicatorEntity> GetIndicatorEntityListByCategoryCodes(List<string> categoryCodeList)
        {
            return GetIndicatorEntityListByCategoryCodes(categoryCodeList, true);
        }

        public Dictionary<string, IndicatorEntity> GetIndicatorEntityListByCategoryCodes(List<string> categoryCodeList, bool isCopy)
        {
            if (categoryCodeList == null)
                return null;
            Dictionary<string, IndicatorEntity> dict = new Dictionary<string, IndicatorEntity>();
            foreach (string code in categoryCodeList)
            {
                IndicatorEntity entity = IndicatorDataCore.GetIndicatorEntityByCategoryCode(code, isCopy);
                if (entity == null)
                    return null;
                dict[code] = entity;
            }
            return dict;
        }

        /// <summary>
        /// The customer id of the indicator's code, parameters and formula; the same set always gets
        /// the same id.
        /// </summary>
        public int GetIndicatorCusotmerId(IndicatorEntity indicator)
        {
            return IndicatorDataCore.GetIndicatorCustomerId(indicator);
        }

        public void SaveIndicatorEntityCustomer(IndicatorEntity indicator)
        {
            IndicatorDataCore.SaveIndicatorEntityCustomer(indicator);
        }

        /// <summary>
        /// Gives the indicator its customer id and tells the chart, with the column it belongs to
        /// (-1 for a new column).
        /// </summary>
        public void SetCustomerIndicatorEntity(IndicatorEntity indicator, int indicatorIndex, uint chartId)
        {
            if (indicator == null)
                return;
            indicator.CustomerId = GetIndicatorCusotmerId(indicator);
            RaiseIndicatorGenerated(chartId, new List<IndicatorEntityEx>() { NewEntityEx(indicator, indicatorIndex) });
        }

        /// <summary>
        /// Like SetCustomerIndicatorEntity, for an indicator that keeps the customer id it has.
        /// </summary>
        public void SetCustomerIndicatorEntityEx(IndicatorEntity indicator, int indicatorIndex, uint chartId)
        {
            if (indicator == null)
                return;
            if (indicator.CustomerId <= 0)
                indicator.CustomerId = GetIndicatorCusotmerId(indicator);
            else
                SaveIndicatorEntityCustomer(indicator);
            RaiseIndicatorGenerated(chartId, new List<IndicatorEntityEx>() { NewEntityEx(indicator, indicatorIndex) });
        }

        public void SetManyCustomerIndicatorEntity(List<IndicatorEntityEx> indicatorList, uint chartId)
        {
            if (indicatorList == null || indicatorList.Count == 0)
                return;
            foreach (IndicatorEntityEx item in indicatorList)
            {
                if (item.CustomerIndicatorEntity == null)
                    continue;
                item.CustomerIndicatorEntity.CustomerId = GetIndicatorCusotmerId(item.CustomerIndicatorEntity);
                item.CustomerIndicatorId = item.CustomerIndicatorEntity.CustomerId;
            }
            RaiseIndicatorGenerated(chartId, indicatorList);
        }

        private static IndicatorEntityEx NewEntityEx(IndicatorEntity indicator, int indicatorIndex)
        {
            IndicatorEntityEx ex = new IndicatorEntityEx();
            ex.IndicatorIndex = indicatorIndex;
            ex.CustomerIndicatorId = indicator.CustomerId;
            ex.CustomerIndicatorEntity = indicator;
            return ex;
        }

        private void RaiseIndicatorGenerated(uint chartId, List<IndicatorEntityEx> list)
        {
            EventHandler<IndicatorEntityEventArgs> handler = CustomerIndicatorEntityGenerated;
            if (handler != null)
                handler(this, new IndicatorEntityEventArgs(chartId, list));
        }

        /// <summary>
        /// Same indicator code and the same parameter values.
        /// </summary>
        public bool IsSameIndicatorParamter(IndicatorEntity indicator, IndicatorEntity compareIndicator)
        {
            if (indicator == null || compareIndicator == null)
                return false;
            return indicator.IndicatorCode == compareIndicator.IndicatorCode
                && (indicator.Parameters ?? string.Empty) == (compareIndicator.Parameters ?? string.Empty);
        }

        /// <summary>
        /// Technical indicators: those the catalogue files under a "技术指标" node (the indicator's
        /// category or one of its parents, among the catalogue nodes received).
        /// </summary>
        public bool IsTechIndicator(IndicatorEntity indicator)
        {
            if (indicator == null)
                return false;
            string code = IndicatorDataCore.FindCategoryNode(indicator.CategoryCode) != null ? indicator.CategoryCode : indicator.PCategoryCode;
            HashSet<string> seen = new HashSet<string>();
            while (!string.IsNullOrEmpty(code) && seen.Add(code))
            {
                NodeData node = IndicatorDataCore.FindCategoryNode(code);
                if (node == null)
                    return false;
                if (node.Name != null && node.Name.Contains("技术指标"))
                    return true;
                code = node.ParentId;
            }
            return false;
        }

        /// <summary>
        /// Whether the parameters ask for the latest value (date parameter left at the latest trade
        /// date, "0" or empty); isFuture when a date lies after it.
        /// </summary>
        public bool IsCurrentIndicator(string parameters, out bool isFuture)
        {
            isFuture = false;
            if (string.IsNullOrEmpty(parameters))
                return true;
            bool hasDate = false;
            DateTime latest;
            if (!DateTime.TryParse(Parameter.DataService.DataServiceHelper.Instance.GetLastTradeDate(Parameter.DataService.DataServiceHelper.NewTradeDateType.Other, DateTime.Today), out latest))
                latest = DateTime.Today;
            foreach (Match m in Regex.Matches(parameters, @"\d{4}[-/]\d{1,2}[-/]\d{1,2}"))
            {
                DateTime date;
                if (!DateTime.TryParse(m.Value, out date))
                    continue;
                hasDate = true;
                if (date.Date > latest)
                    isFuture = true;
                else if (date.Date < latest)
                    return false;
            }
            return !hasDate || !isFuture;
        }

        /// <summary>
        /// Replaces in the expression each token that is a key of the dictionary by its value, in
        /// one pass; a key matches only as a whole token ("#1" does not match inside "#12").
        /// </summary>
        public string ParseExpress(string express, Dictionary<string, string> dict)
        {
            if (string.IsNullOrEmpty(express) || dict == null || dict.Count == 0)
                return express;
            var keys = dict.Keys.Where(k => !string.IsNullOrEmpty(k)).OrderByDescending(k => k.Length).Select(k => Regex.Escape(k)).ToArray();
            if (keys.Length == 0)
                return express;
            Regex regex = new Regex("(" + string.Join("|", keys) + @")(?![0-9A-Za-z_])");
            return regex.Replace(express, m => dict[m.Value]);
        }

        /// <summary>
        /// ParseExpress for the expressions of calculated indicators.
        /// </summary>
        public string ParseExpressForCalc(string express, Dictionary<string, string> dict)
        {
            return ParseExpress(express, dict);
        }
        #endregion

        #region 单位
        /// <summary>
        /// Name of the unit chosen in the unit parameter ("261"), empty when there is none.
        /// </summary>
        public string GetIndicatorUnit(List<ParamterObject> parameterList)
        {
            if (parameterList == null)
                return string.Empty;
            foreach (ParamterObject param in parameterList)
            {
                if (param == null || param.Type != "261" || param.DefaultValue == null)
                    continue;
                UnitNameValue unit = UnitDataHandle.GetUnit(param.DefaultValue.ToString());
                return unit == null ? string.Empty : unit.Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// The divisor of the unit named (万元 gives 10000); 1 for an unknown unit.
        /// </summary>
        public double GetUnitValue(string unitName)
        {
            if (string.IsNullOrEmpty(unitName))
                return 1;
            foreach (UnitItem item in UnitDataHandle.UnitItems)
            {
                foreach (UnitNameValue unit in item.Units)
                {
                    if (unit.Name == unitName)
                    {
                        double value = unit.GetValue();
                        return value == 0 ? 1 : value;
                    }
                }
            }
            return 1;
        }

        /// <summary>
        /// The unit parameter value "code:unit:chosen" for a chosen unit name, from the parameter's
        /// original value "code:unit".
        /// </summary>
        public string GetUnitString(string oldDefaultValue, string defaultValue)
        {
            if (string.IsNullOrEmpty(defaultValue) || defaultValue.Contains(":"))
                return defaultValue;
            if (string.IsNullOrEmpty(oldDefaultValue))
                return defaultValue;
            string[] parts = oldDefaultValue.Split(':');
            string baseUnit = parts.Length > 1 ? parts[1] : defaultValue;
            return parts[0] + ":" + baseUnit + ":" + defaultValue;
        }
        #endregion

        public void Dispose()
        {
            traceCodeTypeDict.Clear();
            apiDict.Clear();
            eoifunctionDict.Clear();
            CustomerIndicatorEntityGenerated = null;
            SearchIndicatorDataReceived = null;
            BlockElementsDataReceived = null;
            TemlpateBlockElementsReceived = null;
            FilterBlockElementsCompleted = null;
            QueryBrokerReceived = null;
            PictureUploadCompleted = null;
            lock (_instanceLock)
                _instance = null;
        }
    }
}
