// Stand-in for the terminal's data server (part of DorsaTec.DataService): the report queries
// ("reportName=RPT_...&columns=...&filter=(...)(...)&sortColumns=...&pageNumber=..."), answered from
// the data set as a table of the named columns, filtered, sorted and paged as the request names.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace DorsaTec.DataService
{
    public class ReportQuery
    {
        /// <summary>The rows of a report before selection: column names, rows, filter aliases.</summary>
        private class Source
        {
            public List<string> Columns = new List<string>();
            public List<string[]> Rows = new List<string[]>();
            public Dictionary<string, string> Aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            /// <summary>Filter fields that test a row otherwise than by one column.</summary>
            public Dictionary<string, Func<string[], string, List<string>, bool>> Special = new Dictionary<string, Func<string[], string, List<string>, bool>>(StringComparer.OrdinalIgnoreCase);

            public int Index(string column)
            {
                for (int i = 0; i < Columns.Count; i++)
                    if (string.Equals(Columns[i], column, StringComparison.OrdinalIgnoreCase)) return i;
                return -1;
            }

            public void Add(params object[] cells)
            {
                Rows.Add(cells.Select(c => Text(c)).ToArray());
            }
        }

        private class Condition
        {
            public string Field, Op;
            public List<string> Values;
        }

        private readonly DataStore store;
        public string ReportName { get; private set; }
        private readonly Dictionary<string, string> args = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public ReportQuery(DataStore store, string request)
        {
            this.store = store;
            int q = request.IndexOf('?');
            if (q >= 0 && request.IndexOf("reportName=", StringComparison.OrdinalIgnoreCase) > q) request = request.Substring(q + 1);
            foreach (string part in request.Split('&'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0) args[part.Substring(0, eq).Trim()] = part.Substring(eq + 1);
            }
            string name;
            if (!args.TryGetValue("reportName", out name)) args.TryGetValue("type", out name);
            ReportName = name;
        }

        public static bool IsReport(string request)
        {
            return request.StartsWith("reportName=", StringComparison.OrdinalIgnoreCase) || request.StartsWith("type=RPT_", StringComparison.OrdinalIgnoreCase);
        }

        private string Arg(string key)
        {
            string value;
            return args.TryGetValue(key, out value) ? value : string.Empty;
        }

        /// <summary>The selected rows, with the columns asked (every column when none are named).</summary>
        public DataTable Run(out int pages)
        {
            pages = 0;
            Source source = Build(ReportName);
            if (source == null) return null;
            List<Condition> conditions = ParseFilter(Arg("filter"));
            // A date past the data set's last day is asked as of that day, the last one it knows.
            DateTime asked;
            foreach (Condition c in conditions)
                c.Values = c.Values.Select(v => v.Contains("-") && DataStore.TryDate(v, out asked) && asked > store.LastDate ? store.LastDate.ToString("yyyy-MM-dd") : v).ToList();
            IEnumerable<string[]> rows = source.Rows.Where(r => conditions.All(c => Match(source, r, c)));
            rows = Sort(source, rows.ToList());
            List<string[]> list = rows.ToList();
            int size, number;
            if (int.TryParse(Arg("pageSize"), out size) && size > 0)
            {
                pages = (list.Count + size - 1) / size;
                if (!int.TryParse(Arg("pageNumber"), out number) || number < 1) number = 1;
                list = list.Skip((number - 1) * size).Take(size).ToList();
            }
            else pages = list.Count > 0 ? 1 : 0;

            List<string> columns = Arg("columns").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).ToList();
            if (columns.Count == 0) columns = source.Columns.ToList();
            var table = new DataTable(ReportName);
            foreach (string column in columns)
                if (!table.Columns.Contains(column)) table.Columns.Add(column, typeof(string));
            foreach (string[] row in list)
            {
                DataRow dr = table.NewRow();
                foreach (DataColumn column in table.Columns)
                {
                    int index = source.Index(column.ColumnName);
                    if (index >= 0 && index < row.Length && row[index] != null && row[index].Length > 0) dr[column] = row[index];
                }
                table.Rows.Add(dr);
            }
            return table;
        }

        /// <summary>The HTTP report form: {"result":{"pages":n,"count":n,"data":[{...}]},"success":true}.</summary>
        public byte[] RunJson()
        {
            int pages;
            DataTable table = Run(out pages);
            var result = new Dictionary<string, object>();
            if (table == null)
            {
                result["result"] = null;
                result["success"] = false;
                result["message"] = "返回数据为空";
            }
            else
            {
                var data = new List<Dictionary<string, object>>();
                foreach (DataRow row in table.Rows)
                {
                    var item = new Dictionary<string, object>();
                    foreach (DataColumn column in table.Columns)
                        item[column.ColumnName] = row[column] == DBNull.Value ? null : row[column];
                    data.Add(item);
                }
                result["result"] = new Dictionary<string, object> { { "pages", pages }, { "count", data.Count }, { "data", data.Count == 0 ? null : data } };
                result["success"] = true;
                result["message"] = "ok";
            }
            result["code"] = 0;
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(result));
        }

        #region filter and sort
        private static List<Condition> ParseFilter(string filter)
        {
            var list = new List<Condition>();
            int depth = 0, start = -1;
            for (int i = 0; i < filter.Length; i++)
            {
                if (filter[i] == '(') { if (depth++ == 0) start = i + 1; }
                else if (filter[i] == ')' && depth > 0 && --depth == 0)
                {
                    Condition c = ParseCondition(filter.Substring(start, i - start));
                    if (c != null) list.Add(c);
                }
            }
            return list;
        }

        private static readonly Regex ConditionRegex = new Regex(@"^\s*@?([A-Za-z0-9_\.]+)\s*(>=|<=|<>|!=|=|>|<|\s[iI][nN]\s*)\s*(.*?)\s*$", RegexOptions.Singleline);

        private static Condition ParseCondition(string text)
        {
            Match m = ConditionRegex.Match(text);
            if (!m.Success) return null;
            var c = new Condition { Field = m.Groups[1].Value, Op = m.Groups[2].Value.Trim().ToLowerInvariant() };
            string value = m.Groups[3].Value;
            if (c.Op == "in")
                value = value.Trim().TrimStart('(').TrimEnd(')');
            c.Values = value.Split(',').Select(v => v.Trim().Trim('"', '\'')).Where(v => v.Length > 0).ToList();
            if (c.Values.Count == 0) c.Values.Add(string.Empty);
            if (c.Op == "=" && c.Values.Count > 1) c.Op = "in";
            return c;
        }

        private static bool Match(Source source, string[] row, Condition c)
        {
            Func<string[], string, List<string>, bool> special;
            if (source.Special.TryGetValue(c.Field, out special)) return special(row, c.Op, c.Values);
            string column;
            if (!source.Aliases.TryGetValue(c.Field, out column)) column = c.Field;
            int index = source.Index(column);
            if (index < 0) return false;
            return Test(index < row.Length ? row[index] : null, c.Op, c.Values);
        }

        private static bool Test(string cell, string op, List<string> values)
        {
            cell = cell ?? string.Empty;
            if (values.Count == 1 && values[0].Equals("NULL", StringComparison.OrdinalIgnoreCase))
                return op == "<>" || op == "!=" ? cell.Length > 0 : cell.Length == 0;
            switch (op)
            {
                case "in":
                case "=":
                    return values.Any(v => Compare(cell, v) == 0);
                case "<>":
                case "!=":
                    return values.All(v => Compare(cell, v) != 0);
                case ">=": return Compare(cell, values[0]) >= 0;
                case "<=": return Compare(cell, values[0]) <= 0;
                case ">": return Compare(cell, values[0]) > 0;
                case "<": return Compare(cell, values[0]) < 0;
            }
            return true;
        }

        /// <summary>Dates as dates, numbers as numbers, else text ignoring case.</summary>
        public static int Compare(string a, string b)
        {
            DateTime da, db;
            if (DataStore.TryDate(a, out da) && DataStore.TryDate(b, out db)) return da.CompareTo(db);
            double na, nb;
            if (double.TryParse(a, NumberStyles.Float, DataStore.Inv, out na) && double.TryParse(b, NumberStyles.Float, DataStore.Inv, out nb)) return na.CompareTo(nb);
            return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private IEnumerable<string[]> Sort(Source source, List<string[]> rows)
        {
            string[] columns = Arg("sortColumns").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string[] types = Arg("sortTypes").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (columns.Length == 0) return rows;
            IOrderedEnumerable<string[]> ordered = null;
            for (int i = 0; i < columns.Length; i++)
            {
                int index = source.Index(columns[i].Trim());
                if (index < 0) continue;
                bool desc = i < types.Length && types[i].Trim() == "-1";
                Func<string[], string> key = r => index < r.Length ? r[index] : string.Empty;
                var comparer = Comparer<string>.Create(Compare);
                ordered = ordered == null
                    ? (desc ? rows.OrderByDescending(key, comparer) : rows.OrderBy(key, comparer))
                    : (desc ? ordered.ThenByDescending(key, comparer) : ordered.ThenBy(key, comparer));
            }
            return ordered ?? (IEnumerable<string[]>)rows;
        }
        #endregion

        #region the reports
        private static string Text(object value)
        {
            if (value == null) return string.Empty;
            if (value is double)
            {
                double d = (double)value;
                return double.IsNaN(d) || double.IsInfinity(d) ? string.Empty : d.ToString("R", DataStore.Inv);
            }
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd");
            return Convert.ToString(value, DataStore.Inv);
        }

        private Source Build(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            switch (name.ToUpperInvariant())
            {
                case "RPT_TRADE_DATE": return TradeDates();
                case "RPT_BLOCK_TREE": return BlockTree();
                case "RPT_BLOCK_ELEMENT":
                case "RPT_BLOCK_ELEMENT_HISTORY": return BlockElements();
                case "RPT_OPTIONINFO": return OptionInfo();
                case "RPT_OPTION_DAILYHIS": return OptionDaily();
                case "RPT_SHIBOR_CLOSERATE": return ShiborRates();
                case "RPT_FUND_ACHIEVEMENT_PICTURE": return FundAchievement();
                case "RPT_FUND_SCA_SHARE": return FundShare();
                case "RPT_FUNDBASICINFO": return FundBasic();
                case "RPT_ISSUER_BOND_NEWEST": return IssuerBonds();
                case "RPT_ISSUER_HISTOR_VALUATION": return BondValuation();
                case "RPT_ISSUER_SELF_SELECTED": return IssuerOfBonds();
            }
            CsvTable fixedTable;
            if (!store.Reports.TryGetValue(name, out fixedTable)) return null;
            return FromCsv(fixedTable);
        }

        /// <summary>A fixed report; a SECUCODE column brings the security's names and codes.</summary>
        private Source FromCsv(CsvTable table)
        {
            var s = new Source();
            s.Columns.AddRange(table.Header);
            foreach (var kv in table.Aliases) s.Aliases[kv.Key] = kv.Value;
            int code = table.Index("SECUCODE");
            string[] joined = { "SECURITY_NAME_ABBR", "SECURITY_NAME", "SECURITY_CODE", "CATEGORY_CODE", "PUBLISH_CODE", "INNER_CODE", "SECURITY_INNER_CODE" };
            var added = code < 0 ? new string[0] : joined.Where(j => table.Index(j) < 0).ToArray();
            s.Columns.AddRange(added);
            foreach (string[] row in table.Rows)
            {
                var cells = new List<string>(row);
                while (cells.Count < table.Header.Length) cells.Add(string.Empty);
                SecurityInfo sec = null;
                if (code >= 0) store.ByCode.TryGetValue(row[code], out sec);
                foreach (string column in added)
                    cells.Add(sec == null ? string.Empty : SecurityField(sec, column));
                s.Rows.Add(cells.ToArray());
            }
            return s;
        }

        private static string SecurityField(SecurityInfo sec, string column)
        {
            switch (column)
            {
                case "SECURITY_NAME_ABBR":
                case "SECURITY_NAME": return sec.Name;
                case "SECURITY_CODE": return sec.Code.Split('.')[0];
                case "CATEGORY_CODE": return sec.Category.ToString();
                case "PUBLISH_CODE": return sec.PublishCode.ToString();
                default: return sec.InnerCode.ToString();
            }
        }

        private Source TradeDates()
        {
            var s = new Source();
            s.Columns.AddRange(new[] { "MARKET", "TRADE_DATE" });
            foreach (var kv in store.TradeDates)
                foreach (DateTime d in kv.Value) s.Add(kv.Key, d);
            return s;
        }

        /// <summary>The block tree, its roots under PARENT_CODE "0". Asked by CATEGORY, a catalogue
        /// marked to give its children on asking (IS_LEAFTYPE 1) comes without them; asked by
        /// PARENT_CODE, the children come.</summary>
        private Source BlockTree()
        {
            var s = new Source();
            s.Columns.AddRange(new[] { "BOARD_NAME", "BOARD_CODE", "PARENT_CODE", "IS_LEAFTYPE", "SECUCODE", "TYPE_CODE", "CATEGORY", "PUBLISH_CODE", "EXPLAIN", "CATEGORY_EAGER" });
            foreach (BlockNode b in store.Blocks)
            {
                BlockNode parent;
                bool underLazy = !string.IsNullOrEmpty(b.Parent) && store.BlockByCode.TryGetValue(b.Parent, out parent) && parent.Lazy;
                s.Add(b.Name, b.Code, string.IsNullOrEmpty(b.Parent) ? "0" : b.Parent, b.Lazy ? "1" : "0", b.SecuCode, b.TypeCode, b.Category, b.PublishCode == 0 ? "" : b.PublishCode.ToString(), b.Explain, underLazy ? "" : b.Category);
            }
            // The user's own blocks under 我的板块.
            foreach (BlockNode b in store.UserBlocks().Select(u => u.Key).Where(b => !store.BlockByCode.ContainsKey(b.Code)))
                s.Add(b.Name, b.Code, b.Parent, "0", b.SecuCode, b.TypeCode, b.Category, "", "", b.Category);
            s.Aliases["CATEGORY"] = "CATEGORY_EAGER";
            return s;
        }

        /// <summary>Block members, under the block's board code and under its inner code, and the
        /// user's own blocks' codes; TRADE_DATE selects the members on that date.</summary>
        private Source BlockElements()
        {
            var s = new Source();
            s.Columns.AddRange(new[] { "BOARD_CODE", "SECUCODE", "SECURITY_NAME_ABBR", "CATEGORY_CODE", "PUBLISH_CODE", "INNER_CODE", "IN_DATE" });
            var seen = new HashSet<string>();
            foreach (SecurityInfo sec in store.Securities)
                foreach (var kv in sec.Blocks)
                {
                    BlockNode block;
                    var codes = new List<string> { kv.Key };
                    if (store.BlockByCode.TryGetValue(kv.Key, out block) && !string.IsNullOrEmpty(block.SecuCode) && block.SecuCode != kv.Key) codes.Add(block.SecuCode);
                    // A catalogue (a board with no SECUCODE of its own) holds the members of the boards under it.
                    for (BlockNode up = block; up != null && store.BlockByCode.TryGetValue(up.Parent, out up) && string.IsNullOrEmpty(up.SecuCode); )
                        if (seen.Add(up.Code + "|" + sec.Code)) codes.Add(up.Code);
                    foreach (string code in codes)
                        s.Add(code, sec.Code, sec.Name, sec.Category, sec.PublishCode, sec.InnerCode, kv.Value == DateTime.MinValue ? "" : kv.Value.ToString("yyyy-MM-dd"));
                }
            // The user's own blocks: their codes, added to the members a block of the data set has.
            foreach (var user in store.UserBlocks())
                foreach (string code in user.Value)
                {
                    SecurityInfo sec;
                    if (store.ByCode.TryGetValue(code, out sec) && !sec.Blocks.ContainsKey(user.Key.Code))
                        s.Add(user.Key.Code, sec.Code, sec.Name, sec.Category, sec.PublishCode, sec.InnerCode, "");
                }
            int inDate = s.Index("IN_DATE");
            s.Special["TRADE_DATE"] = (row, op, values) => row[inDate].Length == 0 || Compare(row[inDate], values[0]) <= 0;
            return s;
        }

        private Source OptionInfo()
        {
            var s = new Source();
            s.Columns.AddRange(new[] { "SECUCODE", "SECURITY_CODE", "SECURITY_NAME_ABBR", "TARGET_SECURITY_CODE", "TARGET_SECURITY_NAME", "LISTING_DATE", "EXPIRE_DATE", "OPTION_TYPE", "EXERCISE_WAY", "OPTION_PRICE", "CONTRACT_UNIT", "SECURITY_INNER_CODE" });
            foreach (SecurityInfo o in store.Securities.Where(x => x.Kind == "Option"))
            {
                SecurityInfo target;
                store.ByCode.TryGetValue(o.Attr("TARGET") ?? "", out target);
                s.Add(o.Code, o.Code.Split('.')[0], o.Name, o.Attr("TARGET"), target == null ? "" : target.Name, o.ListingDate, o.Attr("EXPIRE"), o.Attr("OPTION_TYPE"), o.Attr("EXERCISE_WAY"), o.Attr("STRIKE"), o.Attr("UNIT"), o.InnerCode);
            }
            return s;
        }

        /// <summary>Daily option prices with the underlying's close and the implied volatility, and
        /// its mean over the last 60 trade dates.</summary>
        private Source OptionDaily()
        {
            var s = new Source();
            s.Columns.AddRange(new[] { "SECUCODE", "TARGET_SECURITY_CODE", "TRADE_DATE", "CLOSE", "TARGET_CLOSE", "IMPLIED_VOLATILITY", "IMPLIED_VOLATILITY_60DAY", "IS_SHARE", "SECURITY_INNER_CODE" });
            foreach (SecurityInfo o in store.Securities.Where(x => x.Kind == "Option"))
            {
                List<DailyRow> rows;
                if (!store.Daily.TryGetValue(o.Code, out rows)) continue;
                string target = o.Attr("TARGET");
                for (int i = 0; i < rows.Count; i++)
                {
                    DailyRow t = ValueEngine.RowOn(store, target, rows[i].Date);
                    double mean = rows.Skip(Math.Max(0, i - 59)).Take(Math.Min(60, i + 1)).Average(r => r.Extra);
                    s.Add(o.Code, target, rows[i].Date, rows[i].Close, t == null ? double.NaN : t.Close, rows[i].Extra, mean, "False", o.InnerCode);
                }
            }
            return s;
        }

        /// <summary>SHIBOR closing rates by tenor; the tenors' inner codes follow the overnight
        /// rate's (1000162901) in tenor order.</summary>
        private Source ShiborRates()
        {
            var s = new Source();
            s.Columns.AddRange(new[] { "SECUCODE", "SECURITY_NAME_ABBR", "SECURITY_INNER_CODE", "TRADE_DATE", "CLOSE_RATE" });
            foreach (var kv in store.Shibor)
                for (int i = 0; i < store.ShiborTenors.Count; i++)
                    s.Add(ShiborCode(store.ShiborTenors[i]), "Shibor" + ShiborName(store.ShiborTenors[i]), ShiborInnerCode + i, kv.Key, kv.Value[i]);
            return s;
        }

        public const int ShiborInnerCode = 1000162901;

        public static string ShiborCode(string tenor)
        {
            return "SHIBOR" + tenor + ".IR";
        }

        private static string ShiborName(string tenor)
        {
            switch (tenor)
            {
                case "ON": return "隔夜";
                case "1W": return "1周";
                case "2W": return "2周";
                case "1M": return "1月";
                case "3M": return "3月";
                case "6M": return "6月";
                case "9M": return "9月";
                default: return "1年";
            }
        }

        /// <summary>Daily growth of each fund's net value beside its benchmark index's change.</summary>
        private Source FundAchievement()
        {
            var s = new Source();
            s.Columns.AddRange(new[] { "SECUCODE", "SECURITY_NAME_ABBR", "INDEX_SECUCODE", "SECURITY_NAME", "END_DATE", "DAY_ADJNAV_GR", "PCT_CHANGE_JZ" });
            foreach (SecurityInfo f in store.Securities.Where(x => x.Kind == "FUND"))
            {
                List<DailyRow> rows;
                if (!store.Daily.TryGetValue(f.Code, out rows)) continue;
                SecurityInfo index;
                store.ByCode.TryGetValue(f.Attr("INDEX") ?? "", out index);
                for (int i = 1; i < rows.Count; i++)
                {
                    double indexChange = double.NaN;
                    if (index != null)
                    {
                        DailyRow a = ValueEngine.RowOn(store, index.Code, rows[i - 1].Date), b = ValueEngine.RowOn(store, index.Code, rows[i].Date);
                        if (a != null && b != null) indexChange = (b.Close / a.Close - 1) * 100;
                    }
                    s.Add(f.Code, f.Name, index == null ? "" : index.Code, index == null ? "" : index.Name, rows[i].Date, (rows[i].Close / rows[i - 1].Close - 1) * 100, indexChange);
                }
            }
            s.Aliases["startdate"] = "END_DATE";
            s.Aliases["enddate"] = "END_DATE";
            return s;
        }

        /// <summary>Quarter-end net value and shares (scale over net value) of each fund.</summary>
        private Source FundShare()
        {
            var s = new Source();
            s.Columns.AddRange(new[] { "SECUCODE", "SECURITY_NAME_ABBR", "END_DATE", "NAV", "END_FUND_SHARE", "TYPE3" });
            foreach (SecurityInfo f in store.Securities.Where(x => x.Kind == "FUND"))
                foreach (DateTime q in ValueEngine.QuarterEnds(store.Calendar[0], store.LastDate))
                {
                    DailyRow row = ValueEngine.RowOn(store, f.Code, q);
                    if (row == null) continue;
                    s.Add(f.Code, f.Name, q, row.Close, DataStore.Num(f.Attr("SCALE")) / row.Close, "季报");
                }
            s.Aliases["startdate"] = "END_DATE";
            s.Aliases["enddate"] = "END_DATE";
            return s;
        }

        /// <summary>The funds each manager (the manager blocks FMxxx) runs, with their returns to
        /// the last trade date.</summary>
        private Source FundBasic()
        {
            var s = new Source();
            s.Columns.AddRange(new[] { "SECUCODE", "DERIVE_SECURITY_CODE", "SECURITY_NAME_ABBR", "END_DATE", "CHANGE_DATE", "INCUMBENT_RETURN", "INCUMBENT_ANNU_RETURN", "DIMISSION_DATE", "SECURITY_CODE", "EMCLASSIFY_CODE", "EMCLASSIFY", "TYPE", "NAV", "DEC_YEARBDL", "MAXFALL", "FOUND_DATE", "ANNU_TOTAL_RETURN", "YIELD_1W", "YIELD_1M", "YIELD_1Q", "YIELD_TY", "YIELD_3Y" });
            DateTime last = store.LastDate;
            foreach (SecurityInfo f in store.Securities.Where(x => x.Kind == "FUND"))
            {
                List<DailyRow> rows;
                if (!store.Daily.TryGetValue(f.Code, out rows) || rows.Count == 0) continue;
                DailyRow end = rows[rows.Count - 1], first = rows[0];
                Func<DateTime, double> since = d => { DailyRow r = ValueEngine.RowOn(store, f.Code, d); return r == null ? double.NaN : (end.Close / r.Close - 1) * 100; };
                Func<DailyRow, double> annual = r => (Math.Pow(end.Close / r.Close, 365.0 / (end.Date - r.Date).TotalDays) - 1) * 100;
                double peak = 0, fall = 0;
                foreach (DailyRow r in rows.Where(r => r.Date > last.AddYears(-1)))
                {
                    peak = Math.Max(peak, r.Close);
                    fall = Math.Max(fall, 1 - r.Close / peak);
                }
                // The annualised deviation of the daily returns of the last year, as a fraction like MAXFALL.
                List<double> returns = Enumerable.Range(1, rows.Count - 1).Where(i => rows[i].Date > last.AddYears(-1)).Select(i => rows[i].Close / rows[i - 1].Close - 1).ToList();
                double mean = returns.Count > 1 ? returns.Average() : double.NaN;
                double volatility = Math.Sqrt(returns.Sum(x => (x - mean) * (x - mean)) / (returns.Count - 1) * 252);
                DateTime yearStart = new DateTime(last.Year, 1, 1).AddDays(-1);
                // The manager's returns run from the fund's joining the manager's board (its first day when always).
                foreach (string manager in f.Blocks.Keys.Where(k => k.StartsWith("FM")))
                {
                    DailyRow start = rows.First(r => r.Date >= f.Blocks[manager] || r == end);
                    s.Add(manager, f.Code, f.Name, end.Date, start.Date, (end.Close / start.Close - 1) * 100, annual(start), "", f.Code.Split('.')[0], f.Category, f.Attr("FUND_TYPE"), "00", end.Close, volatility, fall, f.ListingDate, annual(first),
                        since(last.AddDays(-7)), since(last.AddMonths(-1)), since(last.AddMonths(-3)), since(yearStart), since(last.AddYears(-3)));
                }
            }
            return s;
        }

        /// <summary>The bonds of each issuer (ORG_CODE) with their latest valuation.</summary>
        private Source IssuerBonds()
        {
            var s = new Source();
            s.Columns.AddRange(new[] { "BOND_NAME_ABBR", "SECUCODE", "VALYTM", "GJSYLZZZSYXGS", "MRTYDATE", "STR_ISSUESDATE", "STR_DCZCYJFL", "DEC_TOMRTYYEAR2", "REMAINVOL", "DEC_NEWRATE", "ZDRZXPJ", "ORG_CODE", "ISSUESDATE" });
            foreach (SecurityInfo b in store.Securities.Where(x => x.Kind == "BOND"))
            {
                List<DailyRow> rows;
                store.Daily.TryGetValue(b.Code, out rows);
                DailyRow end = rows == null || rows.Count == 0 ? null : rows[rows.Count - 1];
                DateTime maturity;
                DataStore.TryDate(b.Attr("MATURITY"), out maturity);
                double years = end == null ? double.NaN : (maturity - end.Date).TotalDays / 365.0;
                s.Add(b.Name, b.Code, end == null ? double.NaN : end.Extra, end == null ? double.NaN : ValueEngine.ModifiedDuration(years, end.Extra), b.Attr("MATURITY"), b.ListingDate, b.Attr("RATING"), years, b.Attr("SIZE"), b.Attr("COUPON"), b.Attr("RATING"), b.Attr("ORG_CODE"), b.ListingDate);
            }
            return s;
        }

        /// <summary>Daily valuation of a bond: yield, modified duration, clean and dirty price.</summary>
        private Source BondValuation()
        {
            var s = new Source();
            s.Columns.AddRange(new[] { "SECUCODE", "VALUE_DATE", "VALYTM", "GJSYLZZZSYXGS", "GZSYLWHJYZX", "GJSYLSHQSS" });
            foreach (SecurityInfo b in store.Securities.Where(x => x.Kind == "BOND"))
            {
                List<DailyRow> rows;
                if (!store.Daily.TryGetValue(b.Code, out rows)) continue;
                DateTime maturity, listing;
                DataStore.TryDate(b.Attr("MATURITY"), out maturity);
                DataStore.TryDate(b.ListingDate, out listing);
                double coupon = DataStore.Num(b.Attr("COUPON"));
                foreach (DailyRow r in rows)
                {
                    double years = (maturity - r.Date).TotalDays / 365.0;
                    DateTime lastCoupon = listing;
                    while (lastCoupon.AddYears(1) <= r.Date) lastCoupon = lastCoupon.AddYears(1);
                    double accrued = coupon * (r.Date - lastCoupon).TotalDays / 365.0;
                    s.Add(b.Code, r.Date, r.Extra, ValueEngine.ModifiedDuration(years, r.Extra), r.Close, r.Close + accrued);
                }
            }
            s.Aliases["startdate"] = "VALUE_DATE";
            s.Aliases["enddate"] = "VALUE_DATE";
            return s;
        }

        private Source IssuerOfBonds()
        {
            var s = new Source();
            s.Columns.AddRange(new[] { "SECUCODE", "ISSUE_SECUCODE", "ORG_NAME" });
            foreach (SecurityInfo b in store.Securities.Where(x => x.Kind == "BOND"))
                s.Add(b.Code, b.Attr("ORG_CODE"), b.Attr("ISSUER"));
            return s;
        }
        #endregion
    }
}
