// Stand-in for the terminal's data server (part of DorsaTec.DataService): indicator values. Each
// indicator of the catalogue names where its value comes from (info:, daily:, range:, report:,
// quote:, block:); the value of a security, block or portfolio is worked out from the data set
// for the dates and parameters the request names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace DorsaTec.DataService
{
    /// <summary>An indicator of the catalogue.</summary>
    public class IndicatorDef
    {
        public string Code, Name, Catalog, Type, Source, Format, Unit, Desc;
        public bool Quote;
        public int Seq, Authority;
        public JArray Params;

        public string Kind { get { return Source.Split(':')[0]; } }
        public string Field { get { return Source.Split(':')[1]; } }

        /// <summary>The wire type of its values: 7 double, 9 int, 5 date, 12 text.</summary>
        public byte WireType
        {
            get
            {
                switch (Type)
                {
                    case "DT_Double": case "DT_Float": return ReplyWriter.TypeDouble;
                    case "DT_Int": case "DT_Long": case "DT_Short": return ReplyWriter.TypeInt;
                    case "DT_Date": return ReplyWriter.TypeDateTime;
                    default: return ReplyWriter.TypeString;
                }
            }
        }
    }

    public class ValueEngine
    {
        private readonly DataStore store;
        private readonly Dictionary<string, List<DailyRow>> blockSeries = new Dictionary<string, List<DailyRow>>(StringComparer.OrdinalIgnoreCase);

        public ValueEngine(DataStore store)
        {
            this.store = store;
        }

        #region dates
        /// <summary>The row of the security on the date, or the last one before it.</summary>
        public static DailyRow RowOn(DataStore store, string code, DateTime date)
        {
            List<DailyRow> rows;
            if (code == null || !store.Daily.TryGetValue(code, out rows)) return null;
            return RowOn(rows, date);
        }

        public static DailyRow RowOn(List<DailyRow> rows, DateTime date)
        {
            int lo = 0, hi = rows.Count - 1, found = -1;
            while (lo <= hi)
            {
                int mid = (lo + hi) / 2;
                if (rows[mid].Date <= date) { found = mid; lo = mid + 1; }
                else hi = mid - 1;
            }
            return found < 0 ? null : rows[found];
        }

        public static IEnumerable<DateTime> QuarterEnds(DateTime from, DateTime to)
        {
            for (DateTime q = new DateTime(from.Year, 3, 31); q <= to; q = QuarterAfter(q))
                if (q >= from) yield return q;
        }

        private static DateTime QuarterAfter(DateTime q)
        {
            DateTime next = new DateTime(q.Year, q.Month, 1).AddMonths(4).AddDays(-1);
            return next;
        }

        /// <summary>Modified duration of a bond paying once a year, priced at its yield (%).</summary>
        public static double ModifiedDuration(double years, double yieldPercent)
        {
            if (double.IsNaN(years) || double.IsNaN(yieldPercent) || years <= 0) return double.NaN;
            double y = yieldPercent / 100, pv = 0, weighted = 0;
            for (double t = years - Math.Floor(years); t <= years + 1e-9; t += 1)
            {
                if (t <= 0) continue;
                double cf = (t >= years - 1e-9 ? 1 + y : y) / Math.Pow(1 + y, t);
                pv += cf;
                weighted += t * cf;
            }
            return pv == 0 ? double.NaN : weighted / pv / (1 + y);
        }

        private DateTime LastTradeOnOrBefore(DateTime date)
        {
            List<DateTime> cal = store.Calendar;
            int i = cal.BinarySearch(date);
            if (i >= 0) return cal[i];
            i = ~i - 1;
            return i >= 0 ? cal[i] : date;
        }

        private DateTime FirstTradeOnOrAfter(DateTime date)
        {
            List<DateTime> cal = store.Calendar;
            int i = cal.BinarySearch(date);
            if (i >= 0) return cal[i];
            i = ~i;
            return i < cal.Count ? cal[i] : date;
        }

        /// <summary>A date parameter: a date, or the codes the page sends for the latest trade date
        /// (N), the one before (P, EP), the listing date (S), period starts and ends (YS, MS, WS, YE,
        /// ME, WE, HYS, HYE), spans back from the latest (E1W, E3M, E1Y, B6M...) and report periods
        /// (TY1..TY3, LY1..LY4), and the first of the N trade days ending on end (NP5: the last five
        /// to end, or to the latest). "Latest" is the last trade date of the data set.</summary>
        public DateTime? ResolveDate(string text, SecurityInfo sec, DateTime? end = null)
        {
            DateTime last = store.LastDate;
            if (string.IsNullOrEmpty(text)) return last;
            text = text.Trim().Trim('\'', '"');
            DateTime date;
            if (DataStore.TryDate(text, out date)) return date;
            string code = text.ToUpperInvariant();
            switch (code)
            {
                case "N": return last;
                case "P":
                case "EP": return LastTradeOnOrBefore(last.AddDays(-1));
                case "S":
                    if (sec != null && DataStore.TryDate(sec.ListingDate, out date)) return date;
                    return store.Calendar[0];
                case "YS": return FirstTradeOnOrAfter(new DateTime(last.Year, 1, 1));
                case "MS": return FirstTradeOnOrAfter(new DateTime(last.Year, last.Month, 1));
                case "WS": return FirstTradeOnOrAfter(last.AddDays(-(((int)last.DayOfWeek + 6) % 7)));
                case "YE": return LastTradeOnOrBefore(new DateTime(last.Year, 1, 1).AddDays(-1));
                case "ME": return LastTradeOnOrBefore(new DateTime(last.Year, last.Month, 1).AddDays(-1));
                case "WE": return LastTradeOnOrBefore(last.AddDays(-(((int)last.DayOfWeek + 6) % 7) - 1));
                case "HYS": return FirstTradeOnOrAfter(new DateTime(last.Year, 7, 1));
                case "HYE": return FirstTradeOnOrAfter(new DateTime(last.Year - 1, 1, 1));
            }
            int days;
            if (code.StartsWith("NP") && int.TryParse(code.Substring(2), out days))
            {
                int first = store.Calendar.IndexOf(LastTradeOnOrBefore(end ?? last)) - days + 1;
                return first < store.Calendar.Count ? store.Calendar[Math.Max(0, first)] : (DateTime?)null;
            }
            if ((code.StartsWith("TY") || code.StartsWith("LY")) && code.Length == 3 && char.IsDigit(code[2]))
            {
                int year = code[0] == 'T' ? last.Year : last.Year - 1;
                int quarter = code[2] - '0';
                return new DateTime(year, quarter * 3, 1).AddMonths(1).AddDays(-1);
            }
            if (code.Length >= 3 && (code[0] == 'E' || code[0] == 'B') && char.IsDigit(code[1]))
            {
                int n;
                if (int.TryParse(code.Substring(1, code.Length - 2), out n))
                {
                    DateTime back;
                    switch (code[code.Length - 1])
                    {
                        case 'D': back = last.AddDays(-n); break;
                        case 'W': back = last.AddDays(-7 * n); break;
                        case 'M': back = last.AddMonths(-n); break;
                        case 'Y': back = last.AddYears(-n); break;
                        default: return null;
                    }
                    return LastTradeOnOrBefore(back);
                }
            }
            return null;
        }

        /// <summary>Trade dates from start to end, one a day (1), the last of each week (2) or of
        /// each month (3, Month), or of each year (Year).</summary>
        public List<DateTime> SeriesDates(DateTime start, DateTime end, string period)
        {
            List<DateTime> days = store.Calendar.Where(d => d >= start && d <= end).ToList();
            Func<DateTime, int> group;
            switch ((period ?? "1").Trim().ToLowerInvariant())
            {
                case "2": case "week": group = d => (int)((d - new DateTime(2000, 1, 3)).TotalDays / 7); break;
                case "3": case "month": group = d => d.Year * 100 + d.Month; break;
                case "4": case "year": group = d => d.Year; break;
                default: return days;
            }
            var result = new List<DateTime>();
            for (int i = 0; i < days.Count; i++)
                if (i == days.Count - 1 || group(days[i + 1]) != group(days[i])) result.Add(days[i]);
            return result;
        }
        #endregion

        #region values
        /// <summary>The value of the indicator for the code: double (NaN when missing), string (null
        /// when missing) or DateTime? by its type. at overrides the indicator's date parameter.
        /// With user (a "$-combina" request) the code is the id of one of the user's portfolios, not a
        /// security's or block's, and its name is the one of the user's list.</summary>
        public object Evaluate(string code, IndicatorDef ind, IDictionary<string, string> p, DateTime? at, string user = null)
        {
            SecurityInfo sec = null;
            if (user == null) store.ByCode.TryGetValue(code ?? "", out sec);
            BlockNode block = sec == null && user == null ? store.FindBlock(code) : null;
            bool portfolio = sec == null && block == null && store.IsPortfolio(code);
            object value;
            switch (ind.Kind)
            {
                case "info": value = portfolio && user != null && ind.Field == "NAME" ? store.PortfolioName(user, code) : Info(sec, block, code, ind.Field); break;
                case "daily": value = DailyValue(Series(sec, block, portfolio, code), sec, ind.Field, at ?? ParamDate(p, sec, "TradeDate", "EndDate", "Date")); break;
                case "range":
                    DateTime? end = at ?? ParamDate(p, sec, "EndDate");
                    string start = null;
                    if (p != null) p.TryGetValue("StartDate", out start);
                    value = RangeValue(Series(sec, block, portfolio, code), sec, ind.Field, ResolveDate(start, sec, end), end); break;
                case "report": value = sec == null ? double.NaN : (object)ReportValue(sec, ind.Field, at ?? ReportDate(p, sec), ReportType(p)); break;
                case "quote": value = QuoteValue(sec, block, portfolio, code, ind.Field); break;
                case "block": value = BlockValue(block != null ? block.Code : code, ind.Field, at ?? ParamDate(p, sec, "TradeDate", "EndDate")); break;
                default: value = null; break;
            }
            return Typed(ind, value, p);
        }

        /// <summary>The value in the indicator's type; a numeric value divided by the divisor asked.</summary>
        private static object Typed(IndicatorDef ind, object value, IDictionary<string, string> p)
        {
            byte wire = ind.WireType;
            if (wire == ReplyWriter.TypeDouble || wire == ReplyWriter.TypeInt)
            {
                double d = value is double ? (double)value : value is string ? DataStore.Num((string)value) : double.NaN;
                string divisor;
                if (p != null && p.TryGetValue("divisor", out divisor))
                {
                    double div = DataStore.Num(divisor);
                    if (!double.IsNaN(div) && div != 0) d /= div;
                }
                return d;
            }
            if (wire == ReplyWriter.TypeDateTime)
            {
                DateTime date;
                if (value is DateTime) return (DateTime?)value;
                if (value is string && DataStore.TryDate((string)value, out date)) return (DateTime?)date;
                return null;
            }
            if (value is double) return double.IsNaN((double)value) ? null : ((double)value).ToString("R", DataStore.Inv);
            return value as string;
        }

        private DateTime? ParamDate(IDictionary<string, string> p, SecurityInfo sec, params string[] names)
        {
            if (p != null)
                foreach (string name in names)
                {
                    string text;
                    if (p.TryGetValue(name, out text)) return ResolveDate(text, sec);
                }
            return store.LastDate;
        }

        private DateTime? ReportDate(IDictionary<string, string> p, SecurityInfo sec)
        {
            string text;
            if (p == null || !p.TryGetValue("ReportDate", out text) || string.IsNullOrEmpty(text) || text == "N")
                return LatestReport(sec);
            return ResolveDate(text, sec);
        }

        private DateTime? LatestReport(SecurityInfo sec)
        {
            Dictionary<int, Dictionary<DateTime, Dictionary<string, string>>> byType;
            if (sec == null || !store.Finance.TryGetValue(sec.Code, out byType) || byType.Count == 0) return null;
            return byType.Values.SelectMany(d => d.Keys).Max();
        }

        private static int ReportType(IDictionary<string, string> p)
        {
            string text;
            int type;
            if (p != null && p.TryGetValue("type", out text) && int.TryParse(text, out type)) return type;
            return 1;
        }

        private object Info(SecurityInfo sec, BlockNode block, string code, string field)
        {
            if (sec == null)
            {
                if (block == null) return null;
                switch (field)
                {
                    case "NAME": return block.Name;
                    case "CODE": return block.Code;
                    case "KIND_NAME": return "板块";
                    default: return null;
                }
            }
            switch (field)
            {
                case "NAME": return sec.Name;
                case "CODE": return sec.Code;
                case "EXCHANGE": return sec.Exchange;
                case "LISTING_DATE": return sec.ListingDate;
                case "INDUSTRY": return string.IsNullOrEmpty(sec.Industry) ? null : sec.Industry;
                case "KIND_NAME": return KindName(sec.Kind);
                default: return sec.Attr(field);
            }
        }

        public static string KindName(string kind)
        {
            switch (kind)
            {
                case "STOCK": return "A股";
                case "New3Board": return "新三板";
                case "FUND": return "基金";
                case "BOND": return "债券";
                case "FUTURE": return "期货";
                case "INDEX": return "指数";
                case "Option": return "期权";
                case "BankFinancial": return "银行理财";
                case "BrokerageFinancial": return "券商资管";
                case "InsuranceFinancial": return "保险资管";
                case "TrustFinancial": return "信托";
                case "SunshinePrivate": return "阳光私募";
                default: return kind;
            }
        }

        /// <summary>The daily rows of a security, or of a block or portfolio: an index of its
        /// members, 1000 on the first date, moving with the mean of their closes relative to their
        /// first close; volume the members' sum.</summary>
        public List<DailyRow> Series(SecurityInfo sec, BlockNode block, bool portfolio, string code)
        {
            List<DailyRow> rows;
            if (sec != null) return store.Daily.TryGetValue(sec.Code, out rows) ? rows : null;
            if (block == null && !portfolio) return null;
            string key = block != null ? block.Code : code;
            lock (blockSeries)
            {
                if (blockSeries.TryGetValue(key, out rows)) return rows;
                rows = new List<DailyRow>();
                List<SecurityInfo> members = store.Members(key, DateTime.MaxValue).Where(m => store.Daily.ContainsKey(m.Code)).ToList();
                if (members.Count > 0)
                {
                    var firsts = members.ToDictionary(m => m.Code, m => store.Daily[m.Code][0].Close);
                    foreach (DateTime d in store.Calendar)
                    {
                        double open = 0, high = 0, low = 0, close = 0, volume = 0;
                        int n = 0;
                        foreach (SecurityInfo m in members)
                        {
                            DailyRow r = RowOn(store.Daily[m.Code], d);
                            if (r == null) continue;
                            double f = firsts[m.Code];
                            open += r.Open / f; high += r.High / f; low += r.Low / f; close += r.Close / f;
                            if (r.Date == d) volume += r.Volume;
                            n++;
                        }
                        if (n == 0) continue;
                        rows.Add(new DailyRow { Date = d, Open = 1000 * open / n, High = 1000 * high / n, Low = 1000 * low / n, Close = 1000 * close / n, Volume = volume });
                    }
                }
                blockSeries[key] = rows;
                return rows;
            }
        }

        private object DailyValue(List<DailyRow> rows, SecurityInfo sec, string field, DateTime? date)
        {
            if (rows == null || rows.Count == 0 || date == null) return double.NaN;
            DailyRow row = RowOn(rows, date.Value);
            if (row == null) return double.NaN;
            switch (field)
            {
                case "OPEN": return row.Open;
                case "HIGH": return row.High;
                case "LOW": return row.Low;
                case "CLOSE": return row.Close;
                case "VOLUME": return row.Volume;
                case "YTM": return sec != null && sec.Kind == "BOND" ? row.Extra : double.NaN;
                case "IV": return sec != null && sec.Kind == "Option" ? row.Extra : double.NaN;
                case "PCT":
                    int i = rows.IndexOf(row);
                    return i > 0 ? (row.Close / rows[i - 1].Close - 1) * 100 : double.NaN;
                case "MKTCAP":
                    double shares = sec == null ? double.NaN : DataStore.Num(sec.Attr("SHARES"));
                    return row.Close * shares;
            }
            return double.NaN;
        }

        private object RangeValue(List<DailyRow> rows, SecurityInfo sec, string field, DateTime? start, DateTime? end)
        {
            if (rows == null || start == null || end == null) return double.NaN;
            List<DailyRow> inside = rows.Where(r => r.Date >= start.Value && r.Date <= end.Value).ToList();
            if (inside.Count == 0) return field == "DAYS" ? 0.0 : double.NaN;
            switch (field)
            {
                case "PCT":
                    int first = rows.IndexOf(inside[0]);
                    double before = first > 0 ? rows[first - 1].Close : inside[0].Open;
                    return (inside[inside.Count - 1].Close / before - 1) * 100;
                case "HIGH": return inside.Max(r => r.High);
                case "LOW": return inside.Min(r => r.Low);
                case "AVGVOL": return inside.Average(r => r.Volume);
                case "DAYS": return (double)inside.Count;
            }
            return double.NaN;
        }

        public object ReportValue(SecurityInfo sec, string field, DateTime? date, int type)
        {
            Dictionary<int, Dictionary<DateTime, Dictionary<string, string>>> byType;
            Dictionary<DateTime, Dictionary<string, string>> byDate;
            Dictionary<string, string> values;
            // A day that ends no period (as the screener's date picker gives) is answered with the latest report on or before it.
            if (date == null || !store.Finance.TryGetValue(sec.Code, out byType) || !byType.TryGetValue(type, out byDate)
                || !byDate.TryGetValue(byDate.Keys.Where(d => d <= date.Value).DefaultIfEmpty(date.Value).Max(), out values))
                return field == "NOTICE_DATE" ? null : (object)double.NaN;
            switch (field)
            {
                case "ROE": return DataStore.Num(values["NET_PROFIT"]) / DataStore.Num(values["TOTAL_EQUITY"]) * 100;
                case "EPS": return DataStore.Num(values["NET_PROFIT"]) / DataStore.Num(sec.Attr("SHARES"));
                case "NOTICE_DATE": return values[field];
                default:
                    string text;
                    return values.TryGetValue(field, out text) ? DataStore.Num(text) : double.NaN;
            }
        }

        /// <summary>The live quote: the last trade date's row (and the best bid and offer of the
        /// snapshot); HV the annualised deviation of the last 20 daily log returns.</summary>
        public double QuoteValue(SecurityInfo sec, BlockNode block, bool portfolio, string code, string field)
        {
            List<DailyRow> rows = Series(sec, block, portfolio, code);
            if (rows == null || rows.Count == 0) return double.NaN;
            DailyRow last = rows[rows.Count - 1];
            switch (field)
            {
                case "LAST": return last.Close;
                case "OPEN": return last.Open;
                case "HIGH": return last.High;
                case "LOW": return last.Low;
                case "VOLUME": return last.Volume;
                case "PCT": return rows.Count > 1 ? (last.Close / rows[rows.Count - 2].Close - 1) * 100 : double.NaN;
                case "IV": return sec != null && sec.Kind == "Option" ? last.Extra : double.NaN;
                case "HV":
                    // An option's historical volatility is its underlying's.
                    SecurityInfo target;
                    if (sec != null && sec.Kind == "Option" && store.ByCode.TryGetValue(sec.Attr("TARGET"), out target))
                        return QuoteValue(target, null, false, target.Code, field);
                    if (rows.Count < 21) return double.NaN;
                    var returns = Enumerable.Range(rows.Count - 20, 20).Select(i => Math.Log(rows[i].Close / rows[i - 1].Close)).ToList();
                    double mean = returns.Average();
                    return Math.Sqrt(returns.Sum(r => (r - mean) * (r - mean)) / (returns.Count - 1) * 252);
                case "BID1":
                case "ASK1":
                    Dictionary<string, double> fields;
                    return sec != null && store.QuoteFields.TryGetValue(sec.Code, out fields) && fields.ContainsKey(field) ? fields[field] : double.NaN;
            }
            return double.NaN;
        }

        private object BlockValue(string code, string field, DateTime? date)
        {
            if (date == null) return double.NaN;
            List<SecurityInfo> members = store.Members(code, date.Value);
            switch (field)
            {
                case "COUNT": return (double)members.Count;
                case "MKTCAP":
                    double sum = 0;
                    bool any = false;
                    foreach (SecurityInfo m in members)
                    {
                        object v = DailyValue(Series(m, null, false, m.Code), m, "MKTCAP", date);
                        if (v is double && !double.IsNaN((double)v)) { sum += (double)v; any = true; }
                    }
                    return any ? sum : double.NaN;
            }
            return double.NaN;
        }
        #endregion
    }
}
