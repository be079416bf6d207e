using CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress;
using CalveTor.Data.Define;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Global;
using CalveTor.UI.Module.BackAnalysis;
using EmCore.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ExpParameter = CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress.Parameter;

namespace CalveTor.Data.DataCore
{
    /// <summary>
    /// Calculated indicators: their parameters handed down to the indicators they are made of,
    /// and their values computed per security by the formula engine
    /// (IndexMgr.Exp.ScalableExpress.ExpTree) from the values held for those indicators.
    /// </summary>
    public class CustomerIndicatorDataHelper
    {
        private static CustomerIndicatorDataHelper _intance;

        public static CustomerIndicatorDataHelper Intance
        {
            get { return _intance ?? (_intance = new CustomerIndicatorDataHelper()); }
            set { _intance = value; }
        }

        /// <summary>
        /// Numbers (the values the engine and the statistics treat as numbers).
        /// </summary>
        public bool IsDouble(DataType dataType)
        {
            Type type = CommonEnumerators.GetMappingDataType(dataType);
            return type == typeof(double) || type == typeof(float) || type == typeof(int) || type == typeof(long);
        }

        /// <summary>
        /// A parameter that takes its value from another indicator.
        /// </summary>
        public bool IsReferenceInd(ParamterObject paramter)
        {
            return paramter != null && paramter.ReferenceParamInfo != null;
        }

        /// <summary>
        /// Hands each parameter of the calculated indicator to the indicators it was merged from
        /// (those whose NO is in its IndicatorNo, by type and name).
        /// </summary>
        public void SetIndicatorParam(IndicatorEntity indicator)
        {
            if (indicator == null || indicator.CustomIndicator == null || indicator.CustomIndicator.IndicatorList == null)
                return;
            List<ParamterObject> merged = indicator.ParameterList;
            foreach (IndicatorEntity member in indicator.CustomIndicator.IndicatorList)
            {
                if (member == null || string.IsNullOrEmpty(member.NO))
                    continue;
                List<ParamterObject> list = member.ParameterList;
                bool changed = false;
                foreach (ParamterObject param in merged)
                {
                    if (string.IsNullOrEmpty(param.IndicatorNo) || !param.IndicatorNo.Contains(member.NO))
                        continue;
                    foreach (ParamterObject own in list)
                    {
                        if (own.Type != param.Type || own.Name != param.Name)
                            continue;
                        own.DefaultValue = param.DefaultValue;
                        own.ReferenceParamInfo = param.ReferenceParamInfo;
                        changed = true;
                    }
                }
                if (changed)
                    member.Parameters = JsonConvert.SerializeObject(list);
            }
        }

        /// <summary>
        /// The waterfall column: the expression of column numbers ("#n", with ra()/rd() ranks) for
        /// every row id of codeDict (row id to code); rows without a result are left out.
        /// </summary>
        public Dictionary<string, double> GetRaRdData(BrowserType browserType, string expression, Dictionary<string, IndicatorEntity> indicatorDict,
            Dictionary<string, string> codeDict, Dictionary<string, NullValueType> nullTypeDict)
        {
            Dictionary<string, double> result = new Dictionary<string, double>();
            foreach (var kv in Calculate(expression, indicatorDict, codeDict, nullTypeDict))
            {
                double value;
                if (kv.Value != null && kv.Value.type == ParaType.NUM && double.TryParse(kv.Value.value, out value))
                    result[kv.Key] = value;
            }
            return result;
        }

        /// <summary>
        /// The expression for every row id. References are renamed "#1", "#2"... (the form the
        /// engine reads) and each gets a column of the referenced indicator's values, with the
        /// "RA(#k)"/"RD(#k)" rank columns ra and rd read.
        /// </summary>
        internal Dictionary<string, ExpParameter> Calculate(string expression, Dictionary<string, IndicatorEntity> indicatorDict,
            Dictionary<string, string> codeDict, Dictionary<string, NullValueType> nullTypeDict)
        {
            Dictionary<string, ExpParameter> result = new Dictionary<string, ExpParameter>();
            if (string.IsNullOrEmpty(expression) || indicatorDict == null || codeDict == null || codeDict.Count == 0)
                return result;
            DataCore dataCore = DataCore.CreateInstance();
            Dictionary<string, string> alias = new Dictionary<string, string>();
            Dictionary<string, IndicatorEntity> aliasIndicators = new Dictionary<string, IndicatorEntity>();
            foreach (var kv in indicatorDict)
            {
                string name = "#" + (alias.Count + 1);
                alias[kv.Key] = name;
                aliasIndicators[name] = kv.Value;
            }
            string exp = dataCore.ParseExpress(expression, alias);
            ExpTree tree = new ExpTree();
            if (!tree.GetRoot(exp))
                return result;

            DataTable table = new DataTable();
            table.Columns.Add("Code", typeof(string));
            foreach (string name in aliasIndicators.Keys)
            {
                table.Columns.Add(name, typeof(string));
                table.Columns.Add("RA(" + name + ")", typeof(string));
                table.Columns.Add("RD(" + name + ")", typeof(string));
            }
            foreach (var kv in codeDict)
            {
                DataRow row = table.NewRow();
                row[0] = kv.Key;
                foreach (var ind in aliasIndicators)
                {
                    string text = ValueText(dataCore, kv.Value, ind.Value);
                    NullValueType nullType;
                    string key = alias.First(a => a.Value == ind.Key).Key;
                    if (text == null && nullTypeDict != null && nullTypeDict.TryGetValue(key, out nullType) && nullType == NullValueType.Zero)
                        text = "0";
                    row[ind.Key] = text ?? string.Empty;
                }
                table.Rows.Add(row);
            }
            foreach (var ind in aliasIndicators)
            {
                NullValueType nullType = NullValueType.Bottom;
                if (nullTypeDict != null)
                    nullTypeDict.TryGetValue(alias.First(a => a.Value == ind.Key).Key, out nullType);
                SetRank(table, ind.Key, nullType);
            }
            foreach (DataRow row in table.Rows)
            {
                try
                {
                    result[row[0].ToString()] = tree.Calculate(tree.root, row, aliasIndicators);
                }
                catch (Exception ex)
                {
                    LogUtility.LogTableMessage("数据中心：计算指标 " + ex.Message);
                }
            }
            return result;
        }

        /// <summary>
        /// The indicator's value for the code as the engine reads it; null when missing.
        /// </summary>
        private string ValueText(DataCore dataCore, string code, IndicatorEntity indicator)
        {
            if (indicator == null)
                return null;
            if (IsDouble(indicator.IndDataType) || indicator.CustomIndicator != null)
            {
                double value = dataCore.GetIndicatorDoubleValueEx(code, indicator);
                if (value != double.MinValue)
                    return value.ToString("R");
            }
            string text = dataCore.GetIndicatorStringValue(code, indicator.CustomerId);
            return string.IsNullOrEmpty(text) ? null : text;
        }

        /// <summary>
        /// Ranks of the column: RA ascending, RD descending, ties sharing the lower rank; missing
        /// values rank first (Top) or last (Bottom).
        /// </summary>
        private static void SetRank(DataTable table, string column, NullValueType nullType)
        {
            List<KeyValuePair<DataRow, double>> valued = new List<KeyValuePair<DataRow, double>>();
            List<DataRow> missing = new List<DataRow>();
            foreach (DataRow row in table.Rows)
            {
                double value;
                if (double.TryParse(row[column].ToString(), out value))
                    valued.Add(new KeyValuePair<DataRow, double>(row, value));
                else
                    missing.Add(row);
            }
            SetRank(valued.OrderBy(p => p.Value).ToList(), missing, "RA(" + column + ")", nullType);
            SetRank(valued.OrderByDescending(p => p.Value).ToList(), missing, "RD(" + column + ")", nullType);
        }

        private static void SetRank(List<KeyValuePair<DataRow, double>> ordered, List<DataRow> missing, string rankColumn, NullValueType nullType)
        {
            int offset = nullType == NullValueType.Top ? missing.Count : 0;
            for (int i = 0; i < ordered.Count; i++)
            {
                int rank = i > 0 && ordered[i].Value == ordered[i - 1].Value
                    ? int.Parse(ordered[i - 1].Key[rankColumn].ToString())
                    : i + 1 + offset;
                ordered[i].Key[rankColumn] = rank.ToString();
            }
            int missingRank = nullType == NullValueType.Top ? 1 : ordered.Count + 1;
            foreach (DataRow row in missing)
                row[rankColumn] = missingRank.ToString();
        }
    }
}
