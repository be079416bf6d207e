/*
 * Computes per-indicator statistics, grouped summaries, filter matches and sort orders over a set
 * of securities, reading indicator values through GetIndicatorDoubleValueEx,
 * GetIndicatorStringValue, ReadDouble and ReadString, where double.MinValue or an empty text means
 * no value. Statitcal and GetStaticalForRaRd gather each column's present numbers into a
 * dictionary keyed by code and hand it, with weights from GetWeights, to Statistic, which renders
 * twelve texts. StatisticWithGroup first maps each row id to its group value, then tests it
 * against the predicates GetGroups builds, and fills one DataTable row per group through
 * GroupValue. Filters come in two forms: a text expression that WithOperations rewrites and the
 * ExpressionTree checks and evaluates, or a FilterEntity tree walked by IsMatch. Sorting ranks the
 * row ids that have a value, and Complete then appends the rest.
 */
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.Data.DataCore.FilterManager.Entity;
using CalveTor.Data.DataCore.FilterManager.Util;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.BlockBrowser;
using EmCore.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using static CalveTor.Data.Define.CommonEnumerators;

namespace CalveTor.Data.DataCore
{
    /// <summary>
    /// Statistics, group statistics, filters and sorts over the values held for the table's
    /// securities. Filter expressions are checked and matched by the filter engine
    /// (FilterManager.Util.ExpressionTree).
    /// </summary>
    public partial class DataCore
    {
        #region 统计
        /// <summary>
        /// The statistics of each indicator over the securities, by indicator id. Numbers give 12
        /// texts: sum, max, min, count, mean, median, sample variance, sample deviation, population
        /// variance, population deviation, mean weighted by weightedIndicator, smallest above zero.
        /// Other types give two: "--" and the count of securities with a value.
        /// </summary>
        public Dictionary<int, List<string>> Statitcal(BrowserType browserType, List<string> codeList, List<int> indIdList, List<DataType> typeList,
            List<string> formatList, List<IndicatorEntity> indicatorList, IndicatorEntity weightedIndicator, Dictionary<string, StockEntity> blockDict, bool isRaw)
        {
            Dictionary<int, List<string>> result = new Dictionary<int, List<string>>();
            if (indIdList == null || codeList == null)
                return result;
            for (int i = 0; i < indIdList.Count; i++)
            {
                // indicatorList, typeList and formatList run parallel to indIdList. When one of
                // them is null or shorter than indIdList, this falls back to a lookup by customer
                // id. Below it likewise falls back to the indicator's own data type (String when
                // no indicator is found) and to the default format.
                IndicatorEntity indicator = indicatorList != null && i < indicatorList.Count ? indicatorList[i] : null;
                if (indicator == null)
                    indicator = GetIndicatorEntityByCustomerId(indIdList[i], false);
                DataType type = typeList != null && i < typeList.Count ? typeList[i] : (indicator == null ? DataType.String : indicator.IndDataType);
                string format = formatList != null && i < formatList.Count ? formatList[i] : null;
                Dictionary<string, double> values = new Dictionary<string, double>();
                int textCount = 0;
                foreach (string code in codeList)
                {
                    // Without an indicator no value is read. A number column then gets the empty
                    // result of Statistic (count "0"), and any other column gets "--" and "0".
                    if (indicator == null)
                        break;
                    if (IsNumberType(type))
                    {
                        // Numbers are keyed by code, so a code listed twice counts once in the
                        // statistics. Texts are only counted, and each listing of a code adds one.
                        double value = GetIndicatorDoubleValueEx(code, indicator);
                        if (value != double.MinValue)
                            values[code] = value;
                    }
                    else if (!string.IsNullOrEmpty(GetIndicatorStringValue(code, indicator.CustomerId)))
                        textCount++;
                }
                // Example: a text column whose indicator has a value for 3 of 5 codes gives ["--",
                // "3"].
                result[indIdList[i]] = IsNumberType(type)
                    ? Statistic(values, GetWeights(codeList, weightedIndicator), format, isRaw)
                    : new List<string>() { DefaultString, textCount.ToString() };
            }
            return result;
        }

        /// <summary>
        /// The statistics of the waterfall columns (values held by column number), by column number.
        /// </summary>
        public Dictionary<int, List<string>> GetStaticalForRaRd(BrowserType browserType, Dictionary<int, int> colIndexColNoRaRdDict, List<string> codeList,
            Dictionary<int, Dictionary<string, double>> colNoRaRdDataDict, IndicatorEntity weightedIndicator, Dictionary<string, string> selfDict, bool isRaw, Dictionary<string, Node> nodeDict)
        {
            Dictionary<int, List<string>> result = new Dictionary<int, List<string>>();
            if (colIndexColNoRaRdDict == null || colNoRaRdDataDict == null || codeList == null)
                return result;
            // Weights are keyed by the parsed codes so that they line up with the keys of values
            // below, which are parsed the same way. The raw code is still the key into the
            // column's data.
            Dictionary<string, double> weights = GetWeights(codeList.Select(c => ParseCode(browserType, c, nodeDict, selfDict)).ToList(), weightedIndicator);
            // Several column indexes may point at one column number, so Distinct computes each
            // column once. A column number without data gets no entry in the result.
            foreach (int colNo in colIndexColNoRaRdDict.Values.Distinct())
            {
                Dictionary<string, double> data;
                if (!colNoRaRdDataDict.TryGetValue(colNo, out data) || data == null)
                    continue;
                Dictionary<string, double> values = new Dictionary<string, double>();
                foreach (string code in codeList)
                {
                    double value;
                    if (data.TryGetValue(code, out value) && value != double.MinValue)
                        values[ParseCode(browserType, code, nodeDict, selfDict)] = value;
                }
                // A null format makes Statistic use the user's format or the default number
                // format.
                result[colNo] = Statistic(values, weights, null, isRaw);
            }
            return result;
        }

        /// <summary>
        /// Builds the weight for each code from weightedIndicator, leaving out codes with no
        /// weight. A null indicator gives no weights, which makes the weighted mean print as "--".
        /// </summary>
        private Dictionary<string, double> GetWeights(List<string> codeList, IndicatorEntity weightedIndicator)
        {
            Dictionary<string, double> weights = new Dictionary<string, double>();
            if (weightedIndicator == null || codeList == null)
                return weights;
            foreach (string code in codeList)
            {
                double weight = GetIndicatorDoubleValueEx(code, weightedIndicator);
                if (weight != double.MinValue)
                    weights[code] = weight;
            }
            return weights;
        }

        private List<string> Statistic(Dictionary<string, double> values, Dictionary<string, double> weights, string format, bool isRaw)
        {
            if (string.IsNullOrEmpty(format))
                format = IsUserFormatString ? userFormatString : FormatString;
            // NaN or infinity print as "--". isRaw prints the plain ToString of the double instead
            // of the format, e.g. 1234.5 stays "1234.5" rather than "1,234.5000".
            Func<double, string> text = v => double.IsNaN(v) || double.IsInfinity(v) ? DefaultString : (isRaw ? v.ToString() : v.ToString(format));
            List<double> list = values.Values.ToList();
            int n = list.Count;
            // With no values the result is three "--", the count "0" and eight "--", which keeps
            // the twelve-entry layout.
            if (n == 0)
                return Enumerable.Repeat(DefaultString, 3).Concat(new string[] { "0" }).Concat(Enumerable.Repeat(DefaultString, 8)).ToList();
            // Sorting makes list[0] the min and list[n-1] the max. It also puts the median in the
            // middle and makes the first positive value the smallest above zero.
            list.Sort();
            double sum = list.Sum();
            double mean = sum / n;
            // Example: values 1, 2, 3, 4 give sum 10, mean 2.5 and median (2+3)/2 = 2.5. The
            // squared deviations total 5, so the sample variance is 5/3 ≈ 1.6667 and the
            // population variance is 1.25.
            double median = n % 2 == 1 ? list[n / 2] : (list[n / 2 - 1] + list[n / 2]) / 2;
            double squares = list.Sum(v => (v - mean) * (v - mean));
            // A single value has no sample variance. The NaN makes both the sample variance and
            // its root print as "--".
            double sampleVariance = n > 1 ? squares / (n - 1) : double.NaN;
            double populationVariance = squares / n;
            double weightSum = 0, weighted = 0;
            // Only values whose code has a weight take part. For example, A=10 with weight 1 and
            // B=20 with weight 3 give (10+60)/4 = 17.5, and a total weight of 0 gives "--".
            foreach (var kv in values)
            {
                double weight;
                if (!weights.TryGetValue(kv.Key, out weight))
                    continue;
                weightSum += weight;
                weighted += kv.Value * weight;
            }
            // This is NaN, and so prints as "--", when no value is above zero.
            double positiveMin = list.Where(v => v > 0).DefaultIfEmpty(double.NaN).First();
            return new List<string>()
            {
                text(sum), text(list[n - 1]), text(list[0]), n.ToString(), text(mean), text(median),
                text(sampleVariance), text(Math.Sqrt(sampleVariance)), text(populationVariance), text(Math.Sqrt(populationVariance)),
                text(weightSum == 0 ? double.NaN : weighted / weightSum), text(positiveMin)
            };
        }
        #endregion

        #region 分组统计
        /// <summary>
        /// Groups the securities by the group indicator (number or date ranges, or texts; "其他"
        /// for the rest) and computes the sum, count, mean or weighted mean of every indicator in
        /// each group. Column 0 holds the group; the indicator columns are named by customer id,
        /// the waterfall columns "<column number>_rard".
        /// </summary>
        public DataTable StatisticWithGroup(BrowserType browserType, Dictionary<string, string> codeDict, List<int> indIdList, List<DataType> typeList,
            List<string> formatList, GroupStatisEntity groupEntity, Dictionary<int, int> colIndexColNoRaRdDict,
            Dictionary<int, Dictionary<string, double>> colNoRaRdDataDict, List<IndicatorEntity> indList, Dictionary<string, StockEntity> blockDict)
        {
            // Column 0 is added first, so even the early return gives a one-column table.
            DataTable table = new DataTable();
            table.Columns.Add("Group", typeof(string));
            if (groupEntity == null || codeDict == null)
                return table;
            List<int> rardColNos = colIndexColNoRaRdDict == null ? new List<int>() : colIndexColNoRaRdDict.Values.Distinct().ToList();
            // Indicator columns are text columns named by customer id. A repeated id gets one
            // column, and the later value written to it replaces the earlier one.
            foreach (int id in indIdList ?? new List<int>())
                if (!table.Columns.Contains(id.ToString()))
                    table.Columns.Add(id.ToString(), typeof(string));
            foreach (int colNo in rardColNos)
                table.Columns.Add(colNo + "_rard", typeof(string));

            // The value of the group indicator for every row id.
            Dictionary<string, string> groupValue = new Dictionary<string, string>();
            // The group indicator decides each row's group. When it is not found, the waterfall
            // column GroupIndicatorColNo, keyed by row id, is used instead.
            IndicatorEntity groupIndicator = GetIndicatorEntityByCustomerId(groupEntity.GroupIndicatorId, false);
            Dictionary<string, double> groupRaRd = null;
            if (colNoRaRdDataDict != null)
                colNoRaRdDataDict.TryGetValue(groupEntity.GroupIndicatorColNo, out groupRaRd);
            foreach (var kv in codeDict)
            {
                if (groupIndicator != null)
                {
                    // Numbers are stored as round-trip text so the range predicates of GetGroups
                    // can parse them back without loss. Rows without a value get no entry and can
                    // only land in "其他".
                    if (groupEntity.StatisticType == StatisticDataType.Number)
                    {
                        double value = GetIndicatorDoubleValueEx(kv.Value, groupIndicator);
                        if (value != double.MinValue)
                            groupValue[kv.Key] = value.ToString("R");
                    }
                    else
                    {
                        string text = GetIndicatorStringValue(kv.Value, groupIndicator.CustomerId);
                        if (!string.IsNullOrEmpty(text))
                            groupValue[kv.Key] = text;
                    }
                }
                else if (groupRaRd != null)
                {
                    double value;
                    if (groupRaRd.TryGetValue(kv.Key, out value) && value != double.MinValue)
                        groupValue[kv.Key] = value.ToString("R");
                }
            }

            // Groups are not exclusive: a row whose value satisfies two predicates is counted in
            // both groups.
            List<KeyValuePair<string, Func<string, bool>>> groups = GetGroups(groupEntity);
            HashSet<string> grouped = new HashSet<string>();
            List<KeyValuePair<string, List<string>>> members = new List<KeyValuePair<string, List<string>>>();
            foreach (var group in groups)
            {
                List<string> ids = codeDict.Keys.Where(id => groupValue.ContainsKey(id) && group.Value(groupValue[id])).ToList();
                ids.ForEach(id => grouped.Add(id));
                members.Add(new KeyValuePair<string, List<string>>(group.Key, ids));
            }
            // The "其他" row appears only when a range entry is flagged IsOther, and this holds for
            // text grouping too. It takes every row that is in no group, including rows without a
            // group value.
            if (groupEntity.GroupEntityList != null && groupEntity.GroupEntityList.Any(r => r.IsOther))
                members.Add(new KeyValuePair<string, List<string>>("其他", codeDict.Keys.Where(id => !grouped.Contains(id)).ToList()));

            // RightIndicatorId supplies the weights, which only the weighted average uses.
            IndicatorEntity weightIndicator = GetIndicatorEntityByCustomerId(groupEntity.RightIndicatorId, false);
            foreach (var group in members)
            {
                DataRow row = table.NewRow();
                row[0] = group.Key;
                for (int i = 0; indIdList != null && i < indIdList.Count; i++)
                {
                    // indList runs parallel to indIdList. A null or missing entry falls back to a
                    // lookup by customer id.
                    IndicatorEntity indicator = indList != null && i < indList.Count && indList[i] != null ? indList[i] : GetIndicatorEntityByCustomerId(indIdList[i], false);
                    Dictionary<string, double> values = new Dictionary<string, double>();
                    int count = 0;
                    foreach (string id in group.Value)
                    {
                        if (indicator == null)
                            break;
                        // Values are keyed by code, the same key GroupValue uses to look up
                        // weights.
                        string code = codeDict[id];
                        if (IsNumberType(indicator.IndDataType))
                        {
                            double value = GetIndicatorDoubleValueEx(code, indicator);
                            if (value != double.MinValue)
                                values[code] = value;
                        }
                        else if (!string.IsNullOrEmpty(GetIndicatorStringValue(code, indicator.CustomerId)))
                            count++;
                    }
                    row[indIdList[i].ToString()] = GroupValue(groupEntity.CalcType, values, count, weightIndicator);
                }
                foreach (int colNo in rardColNos)
                {
                    Dictionary<string, double> data;
                    if (!colNoRaRdDataDict.TryGetValue(colNo, out data) || data == null)
                        continue;
                    Dictionary<string, double> values = new Dictionary<string, double>();
                    foreach (string id in group.Value)
                    {
                        double value;
                        // Waterfall data is keyed by row id, but each value is stored under the
                        // row's code so that GroupValue can weigh it. No texts are counted here,
                        // hence the 0 passed below.
                        if (data.TryGetValue(id, out value) && value != double.MinValue)
                            values[codeDict[id]] = value;
                    }
                    row[colNo + "_rard"] = GroupValue(groupEntity.CalcType, values, 0, weightIndicator);
                }
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// The groups of the entity: its ranges (numbers or dates, Start included, End excluded
        /// except for the last) or its texts.
        /// </summary>
        private static List<KeyValuePair<string, Func<string, bool>>> GetGroups(GroupStatisEntity groupEntity)
        {
            var groups = new List<KeyValuePair<string, Func<string, bool>>>();
            // Text groups match a value exactly with ordinal ==. Each text gets its own copy t to
            // capture in its predicate.
            if (groupEntity.StatisticType == StatisticDataType.Text)
            {
                foreach (string text in groupEntity.GroupTextList ?? new List<string>())
                {
                    string t = text;
                    groups.Add(new KeyValuePair<string, Func<string, bool>>(t, v => v == t));
                }
                return groups;
            }
            // Ranges flagged IsOther are left to the caller's "其他" row.
            List<RangeEntity> ranges = (groupEntity.GroupEntityList ?? new List<RangeEntity>()).Where(r => !r.IsOther).ToList();
            for (int i = 0; i < ranges.Count; i++)
            {
                RangeEntity range = ranges[i];
                // isLast lets the last numeric range also take its End value.
                bool isLast = i == ranges.Count - 1;
                // The group cell gets a label such as "最小值~10" or "10~最大值".
                string name = (range.IsStartMin ? "最小值" : range.Start) + "~" + (range.IsEndMax ? "最大值" : range.End);
                if (groupEntity.StatisticType == StatisticDataType.Date)
                {
                    DateTime start, end;
                    // A Start or End that does not parse leaves that side open, just as IsStartMin
                    // or IsEndMax do.
                    bool hasStart = DateTime.TryParse(range.Start, out start);
                    bool hasEnd = DateTime.TryParse(range.End, out end);
                    groups.Add(new KeyValuePair<string, Func<string, bool>>(name, v =>
                    {
                        DateTime d;
                        if (!DateTime.TryParse(v, out d))
                            return false;
                        // Date ranges compare whole days and include End. A date equal to a shared
                        // boundary therefore matches both neighbouring ranges.
                        return (range.IsStartMin || !hasStart || d.Date >= start.Date) && (range.IsEndMax || !hasEnd || d.Date <= end.Date);
                    }));
                }
                else
                {
                    double start, end;
                    bool hasStart = double.TryParse(range.Start, out start);
                    bool hasEnd = double.TryParse(range.End, out end);
                    groups.Add(new KeyValuePair<string, Func<string, bool>>(name, v =>
                    {
                        double d;
                        if (!double.TryParse(v, out d))
                            return false;
                        // Example: with ranges 0~10 and 10~20, the value 10 goes in the second
                        // range. So does 20, as the End of the last range, while 25 is in neither.
                        return (range.IsStartMin || !hasStart || d >= start)
                            && (range.IsEndMax || !hasEnd || d < end || (isLast && d == end));
                    }));
                }
            }
            return groups;
        }

        /// <summary>
        /// Reduces one group's values to the text of a cell, printing numbers as round-trip ("R")
        /// text. Sum and Average give empty text when no number is present.
        /// </summary>
        private string GroupValue(CalculateType calcType, Dictionary<string, double> values, int textCount, IndicatorEntity weightIndicator)
        {
            switch (calcType)
            {
                case CalculateType.Count:
                    // Count adds the numeric values and the non-empty texts.
                    return (values.Count + textCount).ToString();
                case CalculateType.Sum:
                    return values.Count == 0 ? string.Empty : values.Values.Sum().ToString("R");
                case CalculateType.Average:
                    return values.Count == 0 ? string.Empty : values.Values.Average().ToString("R");
                case CalculateType.RightAverage:
                    // Weights are read for the group's codes, and codes without a weight take no
                    // part. With no weight indicator, or only zero weights, the total is 0 and the
                    // cell is empty.
                    Dictionary<string, double> weights = GetWeights(values.Keys.ToList(), weightIndicator);
                    double weightSum = weights.Values.Sum();
                    if (weightSum == 0)
                        return string.Empty;
                    return (values.Where(kv => weights.ContainsKey(kv.Key)).Sum(kv => kv.Value * weights[kv.Key]) / weightSum).ToString("R");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The group table sorted by the indicator's column; empty cells last.
        /// </summary>
        public DataTable SortStatisticWithGroup(DataTable table, int indicatorId, SortMode sortMode)
        {
            string column = indicatorId.ToString();
            // A null table, an unknown column or Normal order returns the same table object.
            // Otherwise a new table is built.
            if (table == null || !table.Columns.Contains(column) || sortMode == SortMode.Normal)
                return table;
            List<DataRow> rows = table.Rows.Cast<DataRow>().ToList();
            // Cells that do not parse as numbers, such as the empty texts from GroupValue, get
            // NaN. They are then placed after the sorted rows, in their old order.
            Func<DataRow, double> key = r => { double v; return double.TryParse(r[column].ToString(), out v) ? v : double.NaN; };
            List<DataRow> valued = rows.Where(r => !double.IsNaN(key(r))).ToList();
            valued = sortMode == SortMode.Asc ? valued.OrderBy(key).ToList() : valued.OrderByDescending(key).ToList();
            // Clone copies only the columns; ImportRow then copies each row into the new table.
            DataTable sorted = table.Clone();
            foreach (DataRow row in valued.Concat(rows.Where(r => double.IsNaN(key(r)))))
                sorted.ImportRow(row);
            return sorted;
        }
        #endregion

        #region 筛选
        /// <summary>
        /// Checks the filter expression with the filter engine; tree holds it when valid, sb the
        /// errors when not.
        /// </summary>
        public bool ValidateExpression(string expression, Dictionary<string, ExpressionFilterEntity> filterDict, StringBuilder sb, out ExpressionTree expressionTree)
        {
            // The out tree is a new instance even when the expression fails, so callers must go by
            // the return value.
            expressionTree = new ExpressionTree();
            try
            {
                // First, condition numbers whose operation sits on their filter entry are written
                // out in full. A null expression is read as empty.
                List<Mark> marks = expressionTree.GetMarksNotTolerant(WithOperations(expression ?? string.Empty, filterDict), sb);
                if (marks == null)
                {
                    sb.AppendLine("不是有效表达式");
                    return false;
                }
                return expressionTree.Validate(marks, sb, filterDict);
            }
            catch (Exception ex)
            {
                // Any exception, including one from the rewrite, becomes an error line and a false
                // result.
                sb.AppendLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The expression with each bare condition number whose operation travels on its filter
        /// entry written out as "(#n op value)", the form the filter engine reads.
        /// </summary>
        private static string WithOperations(string expression, Dictionary<string, ExpressionFilterEntity> filterDict)
        {
            if (filterDict == null)
                return expression;
            // The pattern takes "#" plus digits that stand alone: not preceded by <, > or =, and
            // not followed by an operator, a contain keyword or another digit. The digit check
            // stops "#1" being taken from inside "#12". Example: "#1 AND #2", with #1 carrying ">"
            // and "5", becomes "(#1 > 5) AND #2" when #2 has no operation.
            return System.Text.RegularExpressions.Regex.Replace(expression, @"(?<![<>=]\s*)#\d+(?!\d|\s*(?:[<>=]|CONTAIN|NOTCONTAIN|包含|不包含))", m =>
            {
                ExpressionFilterEntity filter;
                // Numbers without a filter entry or without an operation stay as written.
                if (!filterDict.TryGetValue(m.Value, out filter) || string.IsNullOrEmpty(filter.Operation))
                    return m.Value;
                double number;
                // Numbers, the text of double.MinValue and values already starting with a quote
                // are kept as they are. Any other value is put in single quotes, e.g. abc becomes
                // 'abc'.
                string value = double.TryParse(filter.OperationValue, out number) || filter.OperationValue == double.MinValue.ToString() || filter.OperationValue.StartsWith("'") ? filter.OperationValue : "'" + filter.OperationValue + "'";
                return "(" + m.Value + " " + filter.Operation + " " + value + ")";
            });
        }

        /// <summary>
        /// The securities for which the checked expression is true: each filter's indicator value
        /// is put in a row under the filter's number and handed to the filter engine.
        /// </summary>
        public List<string> Matching(BrowserType browserType, List<string> codeList, Dictionary<string, ExpressionFilterEntity> filterDict, ExpressionTree expressionTree,
            Dictionary<string, string> selfDict, Dictionary<string, Node> nodeDict, Dictionary<string, StockEntity> stockEntityDict)
        {
            List<string> result = new List<string>();
            if (codeList == null || filterDict == null || expressionTree == null || expressionTree.root == null)
                return result;
            DataTable table = new DataTable();
            // Each filter number gets one text column; filters without a number take no part.
            foreach (ExpressionFilterEntity filter in filterDict.Values)
                if (!string.IsNullOrEmpty(filter.No) && !table.Columns.Contains(filter.No))
                    table.Columns.Add(filter.No, typeof(string));
            foreach (string id in codeList)
            {
                // Values are read under the parsed code, but the row id is what gets returned.
                string code = ParseCode(browserType, id, nodeDict, selfDict);
                // The row is never added to the table; it only borrows the table's columns to
                // carry values to the engine.
                DataRow row = table.NewRow();
                foreach (ExpressionFilterEntity filter in filterDict.Values)
                {
                    if (filter.Indicator == null || string.IsNullOrEmpty(filter.No))
                        continue;
                    string value = IndicatorText(code, filter.Indicator);
                    // A missing number is written as the text of double.MinValue, which
                    // WithOperations also leaves unquoted. A missing text is written as "--".
                    row[filter.No] = value ?? (IsNumberType(filter.Indicator.IndDataType) ? double.MinValue.ToString() : "--");
                }
                if (expressionTree.Matching(row, filterDict))
                    result.Add(id);
            }
            return result;
        }

        /// <summary>
        /// The value as the filter engine reads it: a number, a date yyyy-MM-dd or a text; null
        /// when missing.
        /// </summary>
        private string IndicatorText(string code, IndicatorEntity indicator)
        {
            if (IsNumberType(indicator.IndDataType))
            {
                double value = GetIndicatorDoubleValueEx(code, indicator);
                // Round-trip text lets IsMatch and SortIds parse the number back unchanged.
                return value == double.MinValue ? null : value.ToString("R");
            }
            string text = GetIndicatorStringValue(code, indicator.CustomerId);
            return string.IsNullOrEmpty(text) ? null : text;
        }

        /// <summary>
        /// The securities for which the filter (a tree of conditions joined by And/Or) holds.
        /// </summary>
        public List<string> Matching(BrowserType browserType, List<string> codeList, FilterEntity filter, Dictionary<string, Node> nodeDict, Dictionary<string, string> selfDict)
        {
            List<string> result = new List<string>();
            if (codeList == null || filter == null)
                return result;
            // Each row id is parsed to a code for reading values, and the id itself is returned.
            foreach (string id in codeList)
                if (IsMatch(ParseCode(browserType, id, nodeDict, selfDict), filter))
                    result.Add(id);
            return result;
        }

        private bool IsMatch(string code, FilterEntity filter)
        {
            // And and Or nodes treat a missing side as true. And stops on a false left, and Or
            // stops on a true left that exists. Otherwise the right side decides, or the left side
            // when there is no right.
            if (filter.Operate == FilterOperate.And || filter.Operate == FilterOperate.Or)
            {
                FilterEntity left = filter.LeftPart as FilterEntity;
                FilterEntity right = filter.RightPart as FilterEntity;
                bool l = left == null || IsMatch(code, left);
                if (filter.Operate == FilterOperate.And && !l)
                    return false;
                if (filter.Operate == FilterOperate.Or && l && left != null)
                    return true;
                return right == null ? l : IsMatch(code, right);
            }
            int indicatorId;
            // A leaf's LeftPart holds, as text, the customer id of its indicator. A leaf that does
            // not name a found indicator never matches.
            if (filter.LeftPart == null || !int.TryParse(filter.LeftPart.ToString(), out indicatorId))
                return false;
            IndicatorEntity indicator = GetIndicatorEntityByCustomerId(indicatorId, false);
            if (indicator == null)
                return false;
            string value = IndicatorText(code, indicator);
            // A missing value fails every operation, NotEq and NotContains included.
            if (value == null)
                return false;
            string operand = filter.RightPart == null ? string.Empty : filter.RightPart.ToString();
            // For GtIndicator and LtIndicator, RightPart names a second indicator. The same
            // security's value of that indicator becomes the operand.
            if (filter.Operate == FilterOperate.GtIndicator || filter.Operate == FilterOperate.LtIndicator)
            {
                int otherId;
                IndicatorEntity other = int.TryParse(operand, out otherId) ? GetIndicatorEntityByCustomerId(otherId, false) : null;
                if (other == null)
                    return false;
                operand = IndicatorText(code, other);
                if (operand == null)
                    return false;
            }
            int compare;
            double a, b;
            DateTime da, db;
            // Values compare as numbers first, then as dates by day, then as ordinal text. For
            // example, "9" against "10" compares as 9 < 10, whereas ordinal text would put "9"
            // after "10".
            if (double.TryParse(value, out a) && double.TryParse(operand, out b))
                compare = a.CompareTo(b);
            else if (DateTime.TryParse(value, out da) && DateTime.TryParse(operand, out db))
                compare = da.Date.CompareTo(db.Date);
            else
                compare = string.CompareOrdinal(value, operand);
            switch (filter.Operate)
            {
                case FilterOperate.Gt:
                case FilterOperate.GtIndicator:
                    return compare > 0;
                case FilterOperate.Gte:
                    return compare >= 0;
                case FilterOperate.Lt:
                case FilterOperate.LtIndicator:
                    return compare < 0;
                case FilterOperate.Lte:
                    return compare <= 0;
                case FilterOperate.Eq:
                    return compare == 0;
                case FilterOperate.NotEq:
                    return compare != 0;
                // These text operations use the raw value text, not the comparison result.
                case FilterOperate.Contains:
                    return value.Contains(operand);
                case FilterOperate.NotContains:
                    return !value.Contains(operand);
                case FilterOperate.StartWith:
                    return value.StartsWith(operand);
                case FilterOperate.EndWith:
                    return value.EndsWith(operand);
                default:
                    return false;
            }
        }
        #endregion

        #region 排序
        /// <summary>
        /// The row ids (keys of sortCodeDict, whose values are the codes) sorted by the indicator;
        /// ids without a value follow in their order. orderIdList holds the sorted ids with a value,
        /// totalCount their number.
        /// </summary>
        public List<string> SortIndicator(Dictionary<string, string> sortCodeDict, int indicatorId, SortMode sortMode, out int totalCount, out List<string> orderIdList)
        {
            IndicatorEntity indicator = GetIndicatorEntityByCustomerId(indicatorId, false);
            // Only numeric indicators compare as numbers; text values compare ordinally. With no
            // indicator every value is null, so nothing is ranked, totalCount is 0 and the ids
            // keep the dictionary's order.
            orderIdList = SortIds(sortCodeDict, sortMode, code => indicator == null ? null : IndicatorText(code, indicator), indicator != null && IsNumberType(indicator.IndDataType));
            totalCount = orderIdList.Count;
            return Complete(sortCodeDict, orderIdList);
        }

        /// <summary>
        /// SortIndicator for a calculated indicator, whose values are held under code + id.
        /// </summary>
        public List<string> SortCustomIndicator(Dictionary<string, string> sortCodeDict, int indicatorId, SortMode sortMode, ref List<string> orderIdList)
        {
            // The number under code + indicatorId is taken first, and the text there only when no
            // number is stored. Numeric comparison is always requested, so a text compares
            // ordinally with other texts and with numbers.
            orderIdList = SortIds(sortCodeDict, sortMode, code =>
            {
                double value = ReadDouble(code + indicatorId);
                if (value != double.MinValue)
                    return value.ToString("R");
                return ReadString(code + indicatorId);
            }, true);
            return Complete(sortCodeDict, orderIdList);
        }

        private static List<string> SortIds(Dictionary<string, string> sortCodeDict, SortMode sortMode, Func<string, string> valueOf, bool isNumber)
        {
            List<KeyValuePair<string, string>> valued = new List<KeyValuePair<string, string>>();
            if (sortCodeDict == null)
                return new List<string>();
            foreach (var kv in sortCodeDict)
            {
                string value = valueOf(kv.Value);
                // Ids whose value is null or empty are left out of the ranking.
                if (!string.IsNullOrEmpty(value))
                    valued.Add(new KeyValuePair<string, string>(kv.Key, value));
            }
            Comparison<KeyValuePair<string, string>> comparison = (x, y) =>
            {
                double a, b;
                if (isNumber && double.TryParse(x.Value, out a) && double.TryParse(y.Value, out b))
                    return a.CompareTo(b);
                return string.CompareOrdinal(x.Value, y.Value);
            };
            // OrderBy keeps equal values in dictionary order. Reversing for Desc then puts equal
            // values in reverse dictionary order.
            List<KeyValuePair<string, string>> sorted = valued.OrderBy(kv => kv, Comparer<KeyValuePair<string, string>>.Create(comparison)).ToList();
            if (sortMode == SortMode.Desc)
                sorted.Reverse();
            return sorted.Select(kv => kv.Key).ToList();
        }

        private static List<string> Complete(Dictionary<string, string> sortCodeDict, List<string> orderIdList)
        {
            // Returns the ranked ids first, then every other key of sortCodeDict in dictionary
            // order. For example, ranked [b, a] over keys a, b, c gives [b, a, c].
            List<string> result = new List<string>(orderIdList);
            HashSet<string> set = new HashSet<string>(orderIdList);
            if (sortCodeDict != null)
                result.AddRange(sortCodeDict.Keys.Where(k => !set.Contains(k)));
            return result;
        }
        #endregion
    }
}
