/*
 * Loads a saved user module file and exposes its parts: a stock filter helper, a list of category
 * codes and a set of added stocks. GetIndicatorEntities has to run first, because it fills the
 * fields that the other methods read. Indicator customer ids and string values come from the
 * shared DataCore instance.
 */
using System.Collections;
using System.Collections.Generic;
using CalveTor.Data.Define;

namespace CalveTor.DataInterface
{
    /// <summary>
    /// 文件名：TemplateInterface.cs
    /// 文件功能描述：数据中心模板接口
    /// </summary>
    public class TemplateInterface
    {
        /// <summary>
        /// Assigned only when a loaded file holds a filter, so a file without one keeps the helper
        /// from an earlier load.
        /// </summary>
        private UI.Module.FilterManager.StockFilterHelper stockFilterHelper;
        private List<string> pCategoryCodeList = new List<string>();
        /// <summary>
        /// Appended to on every load and not cleared in this class, so stocks from several loads
        /// accumulate.
        /// </summary>
        private List<StockEntity> addStockEntityList = new List<StockEntity>();
        /// <summary>
        /// The indicator of each filter entry, keyed like FilterDict. It is cleared at the start of
        /// every load.
        /// </summary>
        private Dictionary<string, IndicatorEntity> indicatorDict = new Dictionary<string, IndicatorEntity>();

        /// <summary>
        /// 方法名：GetIndicatorEntities
        /// 功能描述：获取数据文件中的指标列表
        /// </summary>
        /// <param name="dataFile">数据文件名</param>
        /// <returns>指标列表</returns>
        public Dictionary<string, IndicatorEntity> GetIndicatorEntities(string dataFile)
        {
            indicatorDict.Clear();

            // The file is read into a Hashtable keyed by Global.ModuleDataType values, and each
            // part is taken only if its key is present.
            Hashtable ht = Global.SerializeFormatHelper.ReadUserModuleData(dataFile);

            if (ht.ContainsKey(Global.ModuleDataType.Filter))
                stockFilterHelper = ht[Global.ModuleDataType.Filter] as UI.Module.FilterManager.StockFilterHelper;

            if (ht.ContainsKey(Global.ModuleDataType.StockCategoryCode))
            {
                pCategoryCodeList = ht[Global.ModuleDataType.StockCategoryCode] as List<string>;
            }

            if (ht.ContainsKey(Global.ModuleDataType.AddStockEntity))
            {
                Dictionary<string, StockEntity> dict = ht[Global.ModuleDataType.AddStockEntity] as Dictionary<string, StockEntity>;
                foreach (StockEntity sEntity in dict.Values)
                {
                    addStockEntityList.Add(sEntity);
                }
            }

            ht = null;

            // Without a filter helper, the empty dictionary is returned.
            if (stockFilterHelper == null)
                return indicatorDict;

            // The caller receives this field itself, so a later load clears and refills the same
            // dictionary.
            foreach (string key in stockFilterHelper.FilterDict.Keys)
            {
                indicatorDict.Add(key, stockFilterHelper.FilterDict[key].Indicator);
            }

            return indicatorDict;
        }

        /// <summary>
        /// 方法名：UpdateIndicatorEntity
        /// 功能描述：更新指标
        /// </summary>
        /// <param name="no">指标编号</param>
        /// <param name="indicator">指标实例</param>
        /// <returns></returns>
        public IndicatorEntity UpdateIndicatorEntity(string no, IndicatorEntity indicator)
        {
            // Only numbers from the last loaded dictionary are accepted; any other number returns
            // null and changes nothing.
            if (!indicatorDict.ContainsKey(no))
                return null;

            // The CustomerId comes from DataCore before the indicator replaces the one in the
            // filter entry. indicatorDict still holds the earlier instance.
            indicator.CustomerId = Data.DataCore.DataCore.CreateInstance().GetIndicatorCusotmerId(indicator);

            if (stockFilterHelper.FilterDict.ContainsKey(no))
                stockFilterHelper.FilterDict[no].Indicator = indicator;

            return indicator;
        }

        /// <summary>
        /// 方法名：GetBlockCodeList
        /// 功能描述：获取需要统计的板块
        /// </summary>
        /// <returns>板块代码列表</returns>
        public List<string> GetBlockCodeList()
        {
            return pCategoryCodeList;
        }

        /// <summary>
        /// 方法名：GetAddStockEntityList
        /// 功能描述：获取自定义加入的股票列表
        /// </summary>
        /// <returns>自定义加入的股票列表</returns>
        public List<StockEntity> GetAddStockEntityList()
        {
            return addStockEntityList;
        }

        /// <summary>
        /// 方法名：Filter
        /// 功能描述：选股器选股
        /// </summary>
        /// <param name="browserType">浏览器类型</param>
        /// <param name="stockCodeList">自选股代码列表</param>
        /// <returns>股票代码列表</returns>
        public List<string> Filter(Global.BrowserType browserType, List<string> stockCodeList)
        {
            // With no filter loaded, no stock passes.
            if (stockFilterHelper == null)
                return new List<string>();

            return stockFilterHelper.Filter(browserType, stockCodeList, null, null, null);
        }

        /// <summary>
        /// 方法名：GetStringValue
        /// 功能描述：获取本地的字符串指标值
        /// </summary>
        /// <param name="securityCode">证券代码</param>
        /// <param name="indicator">指标类</param>
        /// <returns>获取的字符串指标值</returns>
        public string GetStringValue(string securityCode, IndicatorEntity indicator)
        {
            // Looks the value up by the indicator's CustomerId, the same id that
            // UpdateIndicatorEntity assigns.
            return Data.DataCore.DataCore.CreateInstance().GetIndicatorStringValue(securityCode, indicator.CustomerId);
        }
    }
}
