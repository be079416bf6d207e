/*
 * Keeps indicator definitions, customer ids, catalogue and block tree node lists and option
 * pricing data in static dictionaries that the whole process shares, all guarded by one lock
 * object. Setters store under a key, with a null string key turned into the empty string in most
 * maps. Getters look the key up under the same lock and return null, an empty list or
 * double.MinValue when nothing is held. GetIndicatorCustomerId maps the code, parameters and
 * serialized formula of an indicator to a counter-issued id and stores the entity under it.
 * OptionInfoDispose clears only the option maps; Dispose clears the rest and then calls it.
 */
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.Tree;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalveTor.Data.DataCore.Analysis
{
    /// <summary>
    /// Indicator definitions, catalogue trees and option data that the packets bring in, kept
    /// until Dispose. Every indicator with its own parameter set gets a customer id.
    /// </summary>
    public class IndicatorDataCore
    {
        /// <summary>
        /// One lock serves every dictionary here, so calls on different maps still wait for each
        /// other; the two getters by key run Copy after releasing it.
        /// </summary>
        private static readonly object _lock = new object();

        // Definitions as the indicator service returned them, by category code.
        private static Dictionary<string, IndicatorEntity> _categoryEntityDict = new Dictionary<string, IndicatorEntity>();
        // Indicators with their parameters, by customer id, and the id of each parameter set.
        private static Dictionary<int, IndicatorEntity> _customerEntityDict = new Dictionary<int, IndicatorEntity>();
        /// <summary>
        /// Maps the key built by GetCustomerKey to its id, so an equal code, parameter and formula
        /// set always maps back to the same id.
        /// </summary>
        private static Dictionary<string, int> _customerIdDict = new Dictionary<string, int>();
        /// <summary>
        /// Last id issued or saved. It is pre-incremented from 0, so the first id is 1 and 0 can
        /// mean "no id".
        /// </summary>
        private static int _lastCustomerId;

        /// <summary>
        /// Catalogue trees per browser type; the leaf lists under them are kept by parent code in
        /// the next map.
        /// </summary>
        private static Dictionary<BrowserType, List<NodeData>> _categoryListDict = new Dictionary<BrowserType, List<NodeData>>();
        private static Dictionary<string, List<NodeData>> _categoryLeafDict = new Dictionary<string, List<NodeData>>();
        /// <summary>
        /// Block trees per browser type, and block leaf lists by parent node id, both copied on the
        /// way in and out.
        /// </summary>
        private static Dictionary<BrowserType, List<NodeData>> _blockCategoryDict = new Dictionary<BrowserType, List<NodeData>>();
        private static Dictionary<string, List<NodeData>> _blockTreeLeafDict = new Dictionary<string, List<NodeData>>();
        private static Dictionary<string, string> _bondProfitDict = new Dictionary<string, string>();

        /// <summary>
        /// Option data caches keyed by code or by a caller-built key; OptionInfoDispose empties
        /// them as a group.
        /// </summary>
        private static Dictionary<string, Dictionary<string, OptionHistoryInfo>> _optionHistoryDict = new Dictionary<string, Dictionary<string, OptionHistoryInfo>>();
        private static Dictionary<string, Dictionary<DateTime, Dictionary<string, OptionInfo>>> _optionContractDict = new Dictionary<string, Dictionary<DateTime, Dictionary<string, OptionInfo>>>();
        private static Dictionary<DateTime, List<OptionRate>> _optionRateDict = new Dictionary<DateTime, List<OptionRate>>();
        private static Dictionary<string, List<double>> _optionClosePriceDict = new Dictionary<string, List<double>>();
        private static Dictionary<string, double> _optionHistoryClosePriceDict = new Dictionary<string, double>();
        private static Dictionary<string, OptionRiskIndicatorInfo> _optionRiskDict = new Dictionary<string, OptionRiskIndicatorInfo>();

        #region 指标
        public static void SetIndicatorEntity(string categoryCode, IndicatorEntity entity)
        {
            // A null or empty code or a null entity is ignored, and any entry already held stays.
            if (string.IsNullOrEmpty(categoryCode) || entity == null)
                return;
            lock (_lock)
                _categoryEntityDict[categoryCode] = entity;
        }

        public static IndicatorEntity GetIndicatorEntityByCategoryCode(string categoryCode, bool isCopy)
        {
            if (string.IsNullOrEmpty(categoryCode))
                return null;
            IndicatorEntity entity;
            lock (_lock)
                _categoryEntityDict.TryGetValue(categoryCode, out entity);
            if (entity == null)
                return null;
            // With isCopy false the stored object itself is returned, so a caller's changes to it
            // are seen by every later caller.
            return isCopy ? entity.Copy() : entity;
        }

        public static IndicatorEntity GetIndicatorEntityByCustomerId(int customerId, bool isCopy)
        {
            IndicatorEntity entity;
            lock (_lock)
                _customerEntityDict.TryGetValue(customerId, out entity);
            if (entity == null)
                return null;
            return isCopy ? entity.Copy() : entity;
        }

        /// <summary>
        /// The customer id of the indicator's code, parameters and formula. A set seen before keeps
        /// its id; a new one gets the next id. The entity is stored under the id.
        /// </summary>
        public static int GetIndicatorCustomerId(IndicatorEntity entity)
        {
            if (entity == null)
                return 0;
            // The key is built outside the lock, since it only reads the entity.
            string key = GetCustomerKey(entity);
            lock (_lock)
            {
                int id;
                // The first entity with key K gets id 1, one with other parameters gets 2, and a
                // later entity equal to the first gets 1 again and replaces the stored entity.
                if (!_customerIdDict.TryGetValue(key, out id))
                {
                    id = ++_lastCustomerId;
                    _customerIdDict[key] = id;
                }
                // The id is written onto the caller's entity as well as used as the store key.
                entity.CustomerId = id;
                _customerEntityDict[id] = entity.Copy();
                return id;
            }
        }

        /// <summary>
        /// Stores the entity under its own customer id, replacing the one held.
        /// </summary>
        public static void SaveIndicatorEntityCustomer(IndicatorEntity entity)
        {
            if (entity == null)
                return;
            // With no positive id, an id is issued instead; GetIndicatorCustomerId stores the
            // entity itself, and the return keeps it from being stored under 0 or a negative id.
            if (entity.CustomerId <= 0)
            {
                GetIndicatorCustomerId(entity);
                return;
            }
            lock (_lock)
            {
                _customerEntityDict[entity.CustomerId] = entity.Copy();
                // Points the current key at this id, so later lookups of the same set return it; a
                // key this id had before stays mapped to it.
                _customerIdDict[GetCustomerKey(entity)] = entity.CustomerId;
                // Raises the counter past a saved id so new ids cannot reuse it: with a saved id
                // of 10 and the counter at 3, the next new id is 11.
                if (entity.CustomerId > _lastCustomerId)
                    _lastCustomerId = entity.CustomerId;
            }
        }

        private static string GetCustomerKey(IndicatorEntity entity)
        {
            // The formula is serialized with Json.NET so that entities with equal formula content
            // give the same key; a missing formula adds an empty part.
            string custom = entity.CustomIndicator == null ? string.Empty : JsonConvert.SerializeObject(entity.CustomIndicator);
            // Parts are joined with '|': code "A", parameters "p" and no formula give "A|p|".
            return entity.IndicatorCode + "|" + entity.Parameters + "|" + custom;
        }
        #endregion

        #region 分类树
        // The lists are kept and handed out as copies: a tree empties the list it is given.
        public static void SetCategoryList(BrowserType browserType, List<NodeData> list)
        {
            // The list is stored as given; the getter hands out a new list each time.
            lock (_lock)
                _categoryListDict[browserType] = list;
        }

        public static List<NodeData> GetCategoryList(BrowserType browserType)
        {
            List<NodeData> list;
            lock (_lock)
                _categoryListDict.TryGetValue(browserType, out list);
            // The new list holds the same node objects, so only the list itself is separate.
            return list == null ? null : new List<NodeData>(list);
        }

        public static void SetCategoryLeafList(string pCategoryCode, List<NodeData> list)
        {
            // A null code is stored under the empty string, and the getter maps it the same way.
            lock (_lock)
                _categoryLeafDict[pCategoryCode ?? string.Empty] = list;
        }

        public static List<NodeData> GetCategoryLeafList(string pCategoryCode)
        {
            List<NodeData> list;
            lock (_lock)
                _categoryLeafDict.TryGetValue(pCategoryCode ?? string.Empty, out list);
            // Unlike the other list getters, a missing entry gives an empty list rather than null.
            return list == null ? new List<NodeData>() : new List<NodeData>(list);
        }

        /// <summary>
        /// The catalogue node of the code among those received (catalogues and their children).
        /// </summary>
        public static NodeData FindCategoryNode(string code)
        {
            if (string.IsNullOrEmpty(code))
                return null;
            lock (_lock)
            {
                // Catalogue lists are searched first, then the leaf lists, and the first node with
                // the id is returned.
                foreach (List<NodeData> list in _categoryListDict.Values.Concat(_categoryLeafDict.Values))
                {
                    if (list == null)
                        continue;
                    NodeData node = list.Find(n => n != null && n.Id == code);
                    if (node != null)
                        return node;
                }
            }
            return null;
        }

        public static void SetBlockCategoryValue(BrowserType browserType, List<NodeData> list)
        {
            // Unlike SetCategoryList this copies on the way in too, so later changes to the
            // caller's list are not seen.
            lock (_lock)
                _blockCategoryDict[browserType] = list == null ? null : new List<NodeData>(list);
        }

        public static List<NodeData> GetBlockCategoryValue(BrowserType browserType)
        {
            List<NodeData> list;
            lock (_lock)
                _blockCategoryDict.TryGetValue(browserType, out list);
            return list == null ? null : new List<NodeData>(list);
        }

        public static void SetBlockTreeLeafValue(string parentId, List<NodeData> list)
        {
            lock (_lock)
                _blockTreeLeafDict[parentId ?? string.Empty] = list == null ? null : new List<NodeData>(list);
        }

        public static List<NodeData> GetBlockTreeLeafValue(string parentId)
        {
            List<NodeData> list;
            lock (_lock)
                _blockTreeLeafDict.TryGetValue(parentId ?? string.Empty, out list);
            return list == null ? null : new List<NodeData>(list);
        }

        /// <summary>
        /// Bond yield curves, code to name.
        /// </summary>
        public static Dictionary<string, string> GetBondProfit()
        {
            // Returned without the lock and without a copy, so every caller shares the same
            // dictionary.
            return _bondProfitDict;
        }
        #endregion

        #region 期权
        public static Dictionary<string, OptionHistoryInfo> GetOptionHistory(string code)
        {
            Dictionary<string, OptionHistoryInfo> dict;
            lock (_lock)
                _optionHistoryDict.TryGetValue(code ?? string.Empty, out dict);
            // The stored dictionary itself is returned, not a copy.
            return dict;
        }

        public static void SetOptionHistory(string code, Dictionary<string, OptionHistoryInfo> dict)
        {
            lock (_lock)
                _optionHistoryDict[code ?? string.Empty] = dict;
        }

        public static Dictionary<DateTime, Dictionary<string, OptionInfo>> GetOptionContract(string code)
        {
            Dictionary<DateTime, Dictionary<string, OptionInfo>> dict;
            lock (_lock)
                _optionContractDict.TryGetValue(code ?? string.Empty, out dict);
            return dict;
        }

        public static void SetOptionContract(string code, Dictionary<DateTime, Dictionary<string, OptionInfo>> dict)
        {
            lock (_lock)
                _optionContractDict[code ?? string.Empty] = dict;
        }

        public static List<OptionRate> GetOptionRate(DateTime date)
        {
            List<OptionRate> list;
            // Only the date part is the key, so any time of day on the same day finds the same
            // list.
            lock (_lock)
                _optionRateDict.TryGetValue(date.Date, out list);
            return list;
        }

        public static void SetOptionRate(DateTime date, List<OptionRate> list)
        {
            lock (_lock)
                _optionRateDict[date.Date] = list;
        }

        public static List<double> GetOptionClosePriceData(string key)
        {
            List<double> list;
            lock (_lock)
                _optionClosePriceDict.TryGetValue(key ?? string.Empty, out list);
            return list;
        }

        public static void SetOptionClosePriceData(string key, List<double> list)
        {
            lock (_lock)
                _optionClosePriceDict[key ?? string.Empty] = list;
        }

        /// <summary>
        /// Close price under code + yyyy-MM-dd; double.MinValue when none was received.
        /// </summary>
        public static double GetOptionHistoryClosePrice(string key)
        {
            double value;
            lock (_lock)
                if (_optionHistoryClosePriceDict.TryGetValue(key ?? string.Empty, out value))
                    return value;
            return double.MinValue;
        }

        public static void SetOptionHistoryClosePrice(string key, double value)
        {
            lock (_lock)
                _optionHistoryClosePriceDict[key ?? string.Empty] = value;
        }

        public static OptionRiskIndicatorInfo GetOptionRiskIndicator(string key)
        {
            OptionRiskIndicatorInfo info;
            lock (_lock)
                _optionRiskDict.TryGetValue(key ?? string.Empty, out info);
            return info;
        }

        public static void SetOptionRiskIndicator(string key, OptionRiskIndicatorInfo info)
        {
            lock (_lock)
                _optionRiskDict[key ?? string.Empty] = info;
        }

        /// <summary>
        /// Drops the option data, so the calculator fetches it again.
        /// </summary>
        public static void OptionInfoDispose()
        {
            lock (_lock)
            {
                _optionHistoryDict.Clear();
                _optionContractDict.Clear();
                _optionRateDict.Clear();
                _optionClosePriceDict.Clear();
                _optionHistoryClosePriceDict.Clear();
                _optionRiskDict.Clear();
            }
        }
        #endregion

        public static void Dispose()
        {
            // _lastCustomerId is not reset, so ids issued after Dispose continue above the ones
            // already used.
            lock (_lock)
            {
                _categoryEntityDict.Clear();
                _customerEntityDict.Clear();
                _customerIdDict.Clear();
                _categoryListDict.Clear();
                _categoryLeafDict.Clear();
                _blockCategoryDict.Clear();
                _blockTreeLeafDict.Clear();
                _bondProfitDict.Clear();
            }
            // The option maps are cleared under a second lock taken after the first is released,
            // so the two clears are not one step.
            OptionInfoDispose();
        }
    }
}
