// Stand-in for the terminal's data server (DorsaTec.DataService): what DataQuery hands each request
// to when no other server is set. It answers from the data set shipped in DataService/Data:
//   indicator service and block service requests ("1001◎...◎IndicatorService◎...") in JSON;
//   indicator commands ("$-fun", "$-blk", "$-combina", "$-filter", "$-rpt", "$-CFun", "$-gop") in the
//   binary value tables or, for the reports read as tables, a DataSet;
//   report queries ("reportName=RPT_..." / "type=RPT_...") as a DataSet, or JSON through QueryHttp.
// It also answers live quotes and security look-ups from the same data set (GetQuotes,
// FindSecurities, FindBlock) for the quote feed and the terminal's security table.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DorsaTec.DataService
{
    /// <summary>An indicator command: "$-cmd", header lines "$key=value", indicator lines
    /// ("$TableName=id,key=value,..." or "$key=value,...,TableName=id,IndCode=code").</summary>
    public class IndicatorRequest
    {
        public string Command;
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly List<Dictionary<string, string>> Lines = new List<Dictionary<string, string>>();
        public readonly List<Dictionary<string, string>> Formulas = new List<Dictionary<string, string>>();

        public IndicatorRequest(string text)
        {
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            Command = lines[0].Trim().Substring(2);
            for (int i = 1; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0) continue;
                if (line[0] == '$') line = line.Substring(1);
                if (line.StartsWith("#"))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0) Formulas.Add(new Dictionary<string, string> { { "id", line.Substring(1, eq - 1) }, { "expr", line.Substring(eq + 1) } });
                    continue;
                }
                if (line.StartsWith("TableName=", StringComparison.OrdinalIgnoreCase) || line.IndexOf(",TableName=", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    Lines.Add(Pairs(line));
                    continue;
                }
                int at = line.IndexOf('=');
                if (at > 0) Headers[line.Substring(0, at).Trim()] = line.Substring(at + 1).Trim();
            }
        }

        /// <summary>"k=v,k=v": a piece without '=' belongs to the value before it.</summary>
        public static Dictionary<string, string> Pairs(string text)
        {
            var dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string last = null;
            foreach (string piece in text.Split(','))
            {
                int eq = piece.IndexOf('=');
                if (eq > 0)
                {
                    last = piece.Substring(0, eq).Trim();
                    dict[last] = piece.Substring(eq + 1).Trim();
                }
                else if (last != null) dict[last] += "," + piece.Trim();
            }
            return dict;
        }

        public string Header(string key)
        {
            string value;
            return Headers.TryGetValue(key, out value) ? value : null;
        }

        public List<string> Names
        {
            get { return (Header("name") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Trim()).ToList(); }
        }
    }

    public class DataServer : IDataServer
    {
        private static DataServer defaultServer;
        private static readonly object sync = new object();

        /// <summary>The server over the data set beside this assembly, read on first use.</summary>
        public static DataServer Default
        {
            get
            {
                lock (sync)
                {
                    if (defaultServer == null) defaultServer = new DataServer(DataStore.DataFolder);
                    return defaultServer;
                }
            }
        }

        public DataStore Store { get; private set; }
        private readonly IndicatorService indicators;
        private readonly ValueEngine values;
        private readonly OptionPricing options;
        private readonly FormulaEngine formulas;
        /// <summary>"account|strategy id" -> its template address, as the page last stored them.</summary>
        private readonly Dictionary<string, string> strategyUrls = new Dictionary<string, string>();

        public DataServer(string folder)
        {
            Store = new DataStore(folder);
            indicators = new IndicatorService(Store);
            values = new ValueEngine(Store);
            options = new OptionPricing(Store);
            formulas = new FormulaEngine(Store, indicators, values);
        }

        #region IDataServer
        public byte[] QueryBytes(string request)
        {
            if (string.IsNullOrEmpty(request)) return null;
            if (request.Contains("◎"))
            {
                string[] parts = request.Split('◎');
                string command = parts[parts.Length - 1];
                if (parts.Length > 2 && parts[2] == "IndicatorService") return indicators.Answer(command);
                if (parts.Length > 2 && parts[2] == "BlockService") return indicators.BlockDesc(command);
                return null;
            }
            if (!request.StartsWith("$-")) return null;
            var req = new IndicatorRequest(request);
            switch (req.Command.ToLowerInvariant())
            {
                case "rpt": return RptBytes(req);
                case "gop": return Gop(req);
                default: return ValueReply(req);
            }
        }

        public DataSet QueryDataSet(string request)
        {
            if (string.IsNullOrEmpty(request)) return null;
            if (ReportQuery.IsReport(request))
            {
                int pages;
                DataTable table = new ReportQuery(Store, request).Run(out pages);
                if (table == null) return null;
                var set = new DataSet();
                set.Tables.Add(table);
                return set;
            }
            if (!request.StartsWith("$-")) return null;
            var req = new IndicatorRequest(request);
            if (req.Command.Equals("CFun", StringComparison.OrdinalIgnoreCase)) return formulas.Run(req);
            string name = req.Names.FirstOrDefault() ?? string.Empty;
            var all = IndicatorRequest.Pairs(string.Join(",", req.Headers.Select(kv => kv.Key + "=" + kv.Value).ToArray()));
            switch (name)
            {
                case "OptionClosePrice": return options.ClosePrices(all);
                case "OptionSingleInfo": return options.SingleInfo(req.Header("Parameters") ?? string.Empty);
                case "OptionRiskAnalysis":
                    var risk = IndicatorRequest.Pairs("Parameters=" + (req.Header("Parameters") ?? string.Empty));
                    return options.RiskAnalysis(risk["Parameters"], risk);
                case "EM_Stock_BLKCOMPARE": return BlockCompare(req);
                case "EM_Stock_FINACOMPARE": return VerticalCompare(req);
            }
            return null;
        }

        public DataSet Query(List<DataTransmission> tables)
        {
            var set = new DataSet();
            foreach (DataTransmission t in tables ?? new List<DataTransmission>())
            {
                int pages;
                DataTable table = new ReportQuery(Store, "reportName=" + t.DataTableName).Run(out pages);
                if (table != null) set.Tables.Add(Typed(table));
            }
            return set;
        }

        /// <summary>A whole table with the columns holding only whole numbers typed as Int32.</summary>
        private static DataTable Typed(DataTable table)
        {
            var typed = new DataTable(table.TableName);
            int n;
            foreach (DataColumn c in table.Columns)
            {
                bool whole = table.Rows.Count > 0 && table.Rows.Cast<DataRow>().All(r => r[c] != DBNull.Value && int.TryParse((string)r[c], out n));
                typed.Columns.Add(c.ColumnName, whole ? typeof(int) : typeof(string));
            }
            foreach (DataRow r in table.Rows)
                typed.Rows.Add(r.ItemArray.Select((v, i) => v == DBNull.Value || typed.Columns[i].DataType == typeof(string) ? v : int.Parse((string)v)).ToArray());
            return typed;
        }

        public byte[] QueryHttp(string url)
        {
            if (string.IsNullOrEmpty(url) || url.IndexOf("reportName=", StringComparison.OrdinalIgnoreCase) < 0) return null;
            return new ReportQuery(Store, url).RunJson();
        }
        #endregion

        #region look-ups for the quote feed and the security table
        /// <summary>The latest value of each quote indicator (by indicator code) for each security
        /// (by publish or inner code); SHIBOR tenors answer their latest rate as the last price.</summary>
        public Dictionary<int, List<KeyValuePair<string, double>>> GetQuotes(List<int> innerCodes, List<string> indicatorCodes)
        {
            var result = new Dictionary<int, List<KeyValuePair<string, double>>>();
            if (innerCodes == null || indicatorCodes == null) return result;
            foreach (int id in innerCodes.Distinct())
            {
                var list = new List<KeyValuePair<string, double>>();
                int tenor = id - ReportQuery.ShiborInnerCode;
                if (tenor >= 0 && tenor < Store.ShiborTenors.Count && Store.Shibor.Count > 0)
                {
                    double rate = Store.Shibor.Last().Value[tenor];
                    foreach (string code in indicatorCodes)
                    {
                        IndicatorDef def;
                        if (indicators.Indicators.TryGetValue(code, out def) && def.Source == "quote:LAST") list.Add(new KeyValuePair<string, double>(code, rate));
                    }
                    result[id] = list;
                    continue;
                }
                SecurityInfo sec = Store.Securities.FirstOrDefault(s => s.PublishCode == id || s.InnerCode == id);
                BlockNode block = sec == null ? Store.Blocks.FirstOrDefault(b => b.PublishCode == id) : null;
                if (sec == null && block == null) continue;
                foreach (string code in indicatorCodes)
                {
                    IndicatorDef def;
                    if (!indicators.Indicators.TryGetValue(code, out def) || def.Kind != "quote") continue;
                    double v = values.QuoteValue(sec, block, false, sec != null ? sec.Code : block.Code, def.Field);
                    list.Add(new KeyValuePair<string, double>(code, double.IsNaN(v) ? double.MaxValue : v));
                }
                result[id] = list;
            }
            return result;
        }

        /// <summary>The securities of the codes known, in the order asked.</summary>
        public List<SecurityInfo> FindSecurities(List<string> codes)
        {
            var list = new List<SecurityInfo>();
            foreach (string code in codes ?? new List<string>())
            {
                SecurityInfo sec;
                if (code != null && Store.ByCode.TryGetValue(code.Trim(), out sec)) list.Add(sec);
            }
            return list;
        }

        /// <summary>The block of the board, inner or publish code, as a SecurityInfo (Code the board
        /// code, PublishCode its publish code, attribute SECUCODE its inner code); null when unknown.</summary>
        public SecurityInfo FindBlock(string code)
        {
            BlockNode b = Store.FindBlock(code);
            if (b == null) return null;
            var info = new SecurityInfo { Code = b.Code, Name = b.Name, Kind = "Block", Category = 283, PublishCode = b.PublishCode, InnerCode = b.PublishCode };
            info.Attrs["SECUCODE"] = string.IsNullOrEmpty(b.SecuCode) ? b.Code : b.SecuCode;
            return info;
        }
        /// <summary>The securities whose code (with or without its market) begins with the text, whose
        /// name holds it or whose pinyin initials (PINYIN) begin with it; a code met exactly first.</summary>
        public List<SecurityInfo> SearchSecurities(string text)
        {
            text = (text ?? string.Empty).Trim();
            if (text.Length == 0) return new List<SecurityInfo>();
            return Store.Securities.Where(s => s.Code.StartsWith(text, StringComparison.OrdinalIgnoreCase) || s.Name.Contains(text)
                    || (s.Attr("PINYIN") ?? string.Empty).StartsWith(text, StringComparison.OrdinalIgnoreCase))
                .OrderBy(s => s.Code.Equals(text, StringComparison.OrdinalIgnoreCase) || s.Code.Split('.')[0] == text ? 0 : 1).ToList();
        }

        /// <summary>The blocks of the code or whose name holds the text, the name met exactly first,
        /// each with its path of codes from its root ("1/BKI1/BKI1001").</summary>
        public List<KeyValuePair<BlockNode, string>> SearchBlocks(string text)
        {
            text = (text ?? string.Empty).Trim();
            var list = new List<KeyValuePair<BlockNode, string>>();
            if (text.Length == 0) return list;
            foreach (BlockNode b in Store.Blocks.Where(b => b.Code.Equals(text, StringComparison.OrdinalIgnoreCase) || b.Name.Contains(text)).OrderBy(b => b.Name == text ? 0 : 1))
            {
                string path = b.Code;
                BlockNode parent;
                for (BlockNode n = b; !string.IsNullOrEmpty(n.Parent) && Store.BlockByCode.TryGetValue(n.Parent, out parent); n = parent)
                    path = parent.Code + "/" + path;
                list.Add(new KeyValuePair<BlockNode, string>(b, path));
            }
            return list;
        }

        /// <summary>The indicators of the code or whose name holds the text, the name met exactly first.</summary>
        public List<IndicatorDef> SearchIndicators(string text)
        {
            text = (text ?? string.Empty).Trim();
            if (text.Length == 0) return new List<IndicatorDef>();
            return indicators.Indicators.Values.Where(i => i.Code == text || i.Name.Contains(text)).OrderBy(i => i.Name == text ? 0 : 1).ToList();
        }
        #endregion

        #region indicator values
        /// <summary>The codes of the request with their category: "$secucode=1:A,B#2:C", a plain
        /// list, or "$publishcode=..." for blocks; the portfolios of "$-combina" as "id-level".</summary>
        private static List<KeyValuePair<string, string>> Codes(IndicatorRequest req)
        {
            var list = new List<KeyValuePair<string, string>>();
            string text = req.Header("secucode");
            if (string.IsNullOrEmpty(text))
            {
                text = req.Header("publishcode") ?? string.Empty;
                foreach (string code in text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    list.Add(new KeyValuePair<string, string>("blk", code.Trim()));
                return list;
            }
            foreach (string group in text.Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = group.IndexOf(':');
                string category = colon > 0 ? group.Substring(0, colon) : "0";
                foreach (string code in (colon > 0 ? group.Substring(colon + 1) : group).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    list.Add(new KeyValuePair<string, string>(category, req.Command == "combina" ? code.Split('-')[0].Trim() : code.Trim()));
            }
            return list;
        }

        /// <summary>Values of the named indicators: a table per indicator, named by its TableName, the
        /// code and a column named by the TableName; or, when the request names dates (startdate/
        /// enddate, startmonth/endmonth, ReportDate), one table of the values on each date, the
        /// columns named "TableName_date".</summary>
        private byte[] ValueReply(IndicatorRequest req)
        {
            if (NeedsRight(req)) return ReplyWriter.Write(new ReplyWriter.Table[0]);
            List<string> names = req.Names;
            List<KeyValuePair<string, string>> codes = Codes(req);
            var defs = new List<KeyValuePair<IndicatorDef, Dictionary<string, string>>>();
            for (int i = 0; i < names.Count && i < req.Lines.Count; i++)
            {
                IndicatorDef def;
                if (indicators.Indicators.TryGetValue(names[i], out def)) defs.Add(new KeyValuePair<IndicatorDef, Dictionary<string, string>>(def, req.Lines[i]));
            }
            List<DateTime> dates;
            string dateFormat;
            if (SeriesDates(req, out dates, out dateFormat))
                return ReplyWriter.Write(new[] { SeriesTable(req, codes, defs, dates, dateFormat) });

            var tables = new List<ReplyWriter.Table>();
            foreach (var d in defs)
            {
                var table = new ReplyWriter.Table(d.Value["TableName"], "SECUCODE");
                table.Columns.Add(new KeyValuePair<string, byte>(d.Value["TableName"], d.Key.WireType));
                foreach (var code in codes.Where(c => Known(c.Value)))
                    table.Rows.Add(new[] { code.Value, values.Evaluate(code.Value, d.Key, d.Value, null, PortfolioUser(req)) });
                tables.Add(table);
            }
            return ReplyWriter.Write(tables);
        }

        /// <summary>Indicators behind a paid data right ($authorityType): the account the terminal
        /// signs in with holds none, so they get no values.</summary>
        private static bool NeedsRight(IndicatorRequest req)
        {
            int type;
            return int.TryParse(req.Header("authorityType"), out type) && type > 0;
        }

        /// <summary>The user whose portfolios the codes of a "$-combina" request are (userid, on its last
        /// indicator line); null for other requests.</summary>
        private static string PortfolioUser(IndicatorRequest req)
        {
            string user;
            return req.Command != "combina" ? null : req.Lines.Count > 0 && req.Lines[req.Lines.Count - 1].TryGetValue("userid", out user) ? user : "";
        }

        private bool Known(string code)
        {
            return Store.ByCode.ContainsKey(code) || Store.FindBlock(code) != null || Store.IsPortfolio(code);
        }

        private bool SeriesDates(IndicatorRequest req, out List<DateTime> dates, out string format)
        {
            dates = null;
            format = "yyyy-MM-dd";
            DateTime start, end;
            string reportDates = req.Header("ReportDate");
            if (!string.IsNullOrEmpty(reportDates))
            {
                dates = reportDates.Split(new[] { '|', ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(t => values.ResolveDate(t, null)).Where(d => d.HasValue).Select(d => d.Value).Distinct().OrderBy(d => d).ToList();
                return true;
            }
            string startMonth = req.Header("startmonth"), endMonth = req.Header("endmonth");
            if (startMonth != null || endMonth != null)
            {
                format = "yyyy-MM";
                DateTime.TryParseExact(startMonth ?? "1900-01", "yyyy-MM", DataStore.Inv, System.Globalization.DateTimeStyles.None, out start);
                if (!DateTime.TryParseExact(endMonth ?? "", "yyyy-MM", DataStore.Inv, System.Globalization.DateTimeStyles.None, out end)) end = DateTime.MaxValue.AddMonths(-1);
                dates = values.SeriesDates(start, end.AddMonths(1).AddDays(-1), "3");
                return true;
            }
            string s = req.Header("startdate"), e = req.Header("enddate");
            if (s == null && e == null) return false;
            DateTime? from = values.ResolveDate(s ?? Store.Calendar[0].ToString("yyyy-MM-dd"), null), to = values.ResolveDate(e ?? "N", null);
            dates = values.SeriesDates(from ?? Store.Calendar[0], to ?? Store.LastDate, req.Header("period") ?? req.Header("cycle") ?? "1");
            return true;
        }

        private ReplyWriter.Table SeriesTable(IndicatorRequest req, List<KeyValuePair<string, string>> codes, List<KeyValuePair<IndicatorDef, Dictionary<string, string>>> defs, List<DateTime> dates, string format)
        {
            var table = new ReplyWriter.Table("series", "SECUCODE");
            string type = req.Header("type");
            foreach (var d in defs)
            {
                if (type != null) d.Value["type"] = type;
                foreach (DateTime date in dates)
                    table.Columns.Add(new KeyValuePair<string, byte>(d.Value["TableName"] + "_" + date.ToString(format), d.Key.WireType == ReplyWriter.TypeString || d.Key.WireType == ReplyWriter.TypeDateTime ? ReplyWriter.TypeString : ReplyWriter.TypeDouble));
            }
            foreach (var code in codes)
            {
                if (!Known(code.Value)) continue;
                var row = new List<object> { code.Value };
                foreach (var d in defs)
                    foreach (DateTime date in dates)
                    {
                        object v = values.Evaluate(code.Value, d.Key, d.Value, d.Key.Kind == "info" || d.Key.Kind == "quote" ? (DateTime?)null : date, PortfolioUser(req));
                        row.Add(v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd") : v);
                    }
                table.Rows.Add(row.ToArray());
            }
            return table;
        }
        #endregion

        #region $-rpt commands read as bytes
        private byte[] RptBytes(IndicatorRequest req)
        {
            string name = req.Names.FirstOrDefault() ?? string.Empty;
            switch (name)
            {
                case "EM_EDE_DATE": return RefValues(req);
                case "EM_Stock_Info_Block": return SecurityBlocks(req);
                case "GetFilterCommand":
                    // The user's back-test strategies with the template address stored for each.
                    var table = new ReplyWriter.Table("GetFilterCommand", "STRATEGY_ID");
                    table.Columns.Add(new KeyValuePair<string, byte>("TEMPLATE_URL", ReplyWriter.TypeString));
                    lock (strategyUrls)
                        foreach (var kv in strategyUrls.Where(kv => kv.Key.StartsWith(req.Header("UID") + "|")))
                            table.Rows.Add(new object[] { kv.Key.Substring(kv.Key.IndexOf('|') + 1), kv.Value });
                    return ReplyWriter.Write(new[] { table });
            }
            return null;
        }

        /// <summary>Each indicator line ("...,TableName=id,IndCode=code[,PublishCode=a,b]") as its own
        /// table named by the id: code column and a column named by the id.</summary>
        private byte[] RefValues(IndicatorRequest req)
        {
            if (NeedsRight(req)) return ReplyWriter.Write(new ReplyWriter.Table[0]);
            var tables = new List<ReplyWriter.Table>();
            List<string> secCodes = (req.Header("secuCode") ?? req.Header("secucode") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).ToList();
            foreach (Dictionary<string, string> line in req.Lines)
            {
                IndicatorDef def;
                string indCode, tableName, publish;
                if (!line.TryGetValue("IndCode", out indCode) || !line.TryGetValue("TableName", out tableName) || !indicators.Indicators.TryGetValue(indCode, out def)) continue;
                List<string> codes = line.TryGetValue("PublishCode", out publish) ? publish.Split(',').Select(c => c.Trim()).ToList() : secCodes;
                var table = new ReplyWriter.Table(tableName, "SECUCODE");
                table.Columns.Add(new KeyValuePair<string, byte>(tableName, def.WireType));
                foreach (string code in codes.Where(Known))
                    table.Rows.Add(new[] { code, values.Evaluate(code, def, line, null) });
                tables.Add(table);
            }
            return ReplyWriter.Write(tables);
        }

        /// <summary>The industry blocks of the security, once for each classification asked
        /// ($BLKTYPE): block code, its inner code, name, classification.</summary>
        private byte[] SecurityBlocks(IndicatorRequest req)
        {
            var table = new ReplyWriter.Table("EM_Stock_Info_Block", "BOARD_CODE");
            table.Columns.Add(new KeyValuePair<string, byte>("SECUCODE", ReplyWriter.TypeString));
            table.Columns.Add(new KeyValuePair<string, byte>("BOARD_NAME", ReplyWriter.TypeString));
            table.Columns.Add(new KeyValuePair<string, byte>("BLKTYPE", ReplyWriter.TypeString));
            SecurityInfo sec;
            if (Store.ByCode.TryGetValue(req.Header("secucode") ?? string.Empty, out sec))
                foreach (string type in (req.Header("BLKTYPE") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    foreach (string board in sec.Blocks.Keys)
                    {
                        BlockNode b;
                        if (Store.BlockByCode.TryGetValue(board, out b) && b.Category == "1")
                            table.Rows.Add(new object[] { b.Code, b.SecuCode, b.Name, type.Trim() });
                    }
            return ReplyWriter.Write(new[] { table });
        }

        /// <summary>Group_UpdateBackTestTemplateUrl: keeps each strategy's template address for the
        /// account (GetFilterCommand gives them back); "1|" when stored.</summary>
        private byte[] Gop(IndicatorRequest req)
        {
            string style = req.Header("combinStyle") ?? string.Empty;
            int at = style.IndexOf("strategyIdsData=", StringComparison.Ordinal);
            if (req.Names.FirstOrDefault() != "Group_UpdateBackTestTemplateUrl" || at < 0) return Encoding.UTF8.GetBytes("0|unknown command");
            string account;
            if (!IndicatorRequest.Pairs(style.Substring(0, at)).TryGetValue("userAccount", out account)) account = string.Empty;
            lock (strategyUrls)
                foreach (string item in style.Substring(at + 16).Split('◇'))
                {
                    int bar = item.IndexOf('|');
                    if (bar > 0) strategyUrls[account + "|" + item.Substring(0, bar)] = Uri.UnescapeDataString(item.Substring(bar + 1));
                }
            return Encoding.UTF8.GetBytes("1|");
        }
        #endregion

        #region comparisons
        /// <summary>"$Parameters=IndCode:X&TableName:T&k:v|...": each group's indicator and parameters.</summary>
        private List<KeyValuePair<IndicatorDef, Dictionary<string, string>>> CompareParameters(IndicatorRequest req)
        {
            var list = new List<KeyValuePair<IndicatorDef, Dictionary<string, string>>>();
            foreach (string group in (req.Header("Parameters") ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var p = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string kv in group.Split('&'))
                {
                    int colon = kv.IndexOf(':');
                    if (colon > 0) p[kv.Substring(0, colon)] = kv.Substring(colon + 1);
                }
                IndicatorDef def;
                string code;
                if (p.TryGetValue("IndCode", out code) && indicators.Indicators.TryGetValue(code, out def)) list.Add(new KeyValuePair<IndicatorDef, Dictionary<string, string>>(def, p));
            }
            return list;
        }

        private static DateTime? ParamReportDate(Dictionary<string, string> p)
        {
            string text;
            DateTime date;
            foreach (string key in new[] { "ReportDate", "EndDate", "TradeDate" })
                if (p.TryGetValue(key, out text) && DataStore.TryDate(text, out date)) return date;
            return null;
        }

        private double Number(string code, IndicatorDef def, Dictionary<string, string> p, DateTime? date)
        {
            object v = values.Evaluate(code, def, p, date);
            return v is double ? (double)v : double.NaN;
        }

        /// <summary>EM_Stock_BLKCOMPARE: for each block and indicator, the sum and mean of the
        /// members' values on the report date, with their change on a year before (YOY), on the
        /// period before (QOQ) and on the base date ($BaseDate).</summary>
        private DataSet BlockCompare(IndicatorRequest req)
        {
            var table = new DataTable("EM_Stock_BLKCOMPARE");
            string[] stats = { "SUM", "AVG" };
            table.Columns.Add("INDICATOR_CODE", typeof(string));
            table.Columns.Add("REPORT_DATE", typeof(string));
            table.Columns.Add("PUBLISH_CODE", typeof(string));
            foreach (string s in stats)
                foreach (string suffix in new[] { "", "YOYVALUE", "YOYRATE", s == "SUM" ? "QOQADDVALUE" : "QOQVALUE", "QOQRATE", "BASEGROWTH", "BASEGROWTHRATE" })
                    table.Columns.Add(s + suffix, typeof(string));
            DateTime baseDate;
            bool hasBase = DataStore.TryDate(req.Header("BaseDate") ?? string.Empty, out baseDate);
            foreach (string publish in (req.Header("PublishCode") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                BlockNode block = Store.FindBlock(publish.Trim());
                if (block == null) continue;
                foreach (var d in CompareParameters(req))
                {
                    DateTime? date = ParamReportDate(d.Value) ?? (d.Key.Kind == "report" ? (DateTime?)null : Store.LastDate);
                    if (date == null) continue;
                    Func<DateTime, double[]> agg = at =>
                    {
                        var xs = Store.Members(block.Code, at).Select(m => Number(m.Code, d.Key, d.Value, at)).Where(x => !double.IsNaN(x)).ToList();
                        return xs.Count == 0 ? new[] { double.NaN, double.NaN } : new[] { xs.Sum(), xs.Average() };
                    };
                    double[] now = agg(date.Value), yoy = agg(date.Value.AddYears(-1)), qoq = agg(PeriodBefore(date.Value, d.Key)), based = hasBase ? agg(baseDate) : new[] { double.NaN, double.NaN };
                    var row = new List<object> { d.Key.Code, date.Value.ToString("yyyy-MM-dd"), publish.Trim() };
                    for (int i = 0; i < stats.Length; i++)
                        row.AddRange(new object[] { N(now[i]), N(now[i] - yoy[i]), N(Rate(now[i], yoy[i])), N(now[i] - qoq[i]), N(Rate(now[i], qoq[i])), N(now[i] - based[i]), N(Rate(now[i], based[i])) });
                    table.Rows.Add(row.ToArray());
                }
            }
            var set = new DataSet();
            set.Tables.Add(table);
            return set;
        }

        private DateTime PeriodBefore(DateTime date, IndicatorDef def)
        {
            if (def.Kind == "report")
            {
                DateTime q = new DateTime(date.Year, date.Month, 1).AddMonths(-2).AddDays(-1);
                return q;
            }
            int i = Store.Calendar.BinarySearch(date);
            if (i < 0) i = ~i;
            return i > 0 ? Store.Calendar[i - 1] : date;
        }

        private static double Rate(double now, double before)
        {
            return double.IsNaN(now) || double.IsNaN(before) || before == 0 ? double.NaN : (now - before) / Math.Abs(before) * 100;
        }

        private static string N(double value)
        {
            return double.IsNaN(value) || double.IsInfinity(value) ? null : value.ToString("R", DataStore.Inv);
        }

        /// <summary>EM_Stock_FINACOMPARE: each security's share (RATIO, %) of its industry block's
        /// total and its rank (RANK, 1 the largest) among the block's members.</summary>
        private DataSet VerticalCompare(IndicatorRequest req)
        {
            var table = new DataTable("EM_Stock_FINACOMPARE");
            foreach (string c in new[] { "SECUCODE", "INDICATOR_CODE", "REPORT_DATE", "RATIO", "RANK" })
                table.Columns.Add(c, typeof(string));
            foreach (string code in (req.Header("secucode") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()))
            {
                SecurityInfo sec;
                if (!Store.ByCode.TryGetValue(code, out sec)) continue;
                string board = sec.Blocks.Keys.FirstOrDefault(b => Store.BlockByCode.ContainsKey(b) && Store.BlockByCode[b].Category == "1");
                foreach (var d in CompareParameters(req))
                {
                    DateTime? date = ParamReportDate(d.Value);
                    if (date == null) continue;
                    double mine = Number(code, d.Key, d.Value, date);
                    if (double.IsNaN(mine)) continue;
                    var peers = (board == null ? new List<SecurityInfo> { sec } : Store.Members(board, date.Value))
                        .Select(m => Number(m.Code, d.Key, d.Value, date)).Where(x => !double.IsNaN(x)).ToList();
                    double sum = peers.Sum();
                    int rank = 1 + peers.Count(x => x > mine);
                    table.Rows.Add(code, d.Key.Code, date.Value.ToString("yyyy-MM-dd"), N(sum == 0 ? double.NaN : mine / sum * 100), rank.ToString());
                }
            }
            var set = new DataSet();
            set.Tables.Add(table);
            return set;
        }
        #endregion
    }
}
