// Stand-in for the terminal's data server (part of DorsaTec.DataService): the data set the server
// answers from, read from the files shipped in the Data folder beside this assembly (or the folder
// the setting EmDataServiceData names): securities, daily prices, report-period values, quote
// snapshot fields, trade dates, SHIBOR rates, block tree, indicator catalogue and fixed reports; the
// names of a user's portfolios and the user's own blocks from the user's lists in the terminal folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace DorsaTec.DataService
{
    /// <summary>A security, block or issuer as the data set knows it.</summary>
    public class SecurityInfo
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Kind { get; set; }
        public int Category { get; set; }
        public int PublishCode { get; set; }
        public int InnerCode { get; set; }
        public string Exchange { get; set; }
        public string ListingDate { get; set; }
        public string Industry { get; set; }
        /// <summary>Board code -> member since (DateTime.MinValue when always).</summary>
        public Dictionary<string, DateTime> Blocks = new Dictionary<string, DateTime>();
        public Dictionary<string, string> Attrs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string Attr(string key)
        {
            string value;
            return Attrs.TryGetValue(key, out value) ? value : null;
        }
    }

    /// <summary>One trade date of one security.</summary>
    public class DailyRow
    {
        public DateTime Date;
        public double Open, High, Low, Close, Volume;
        public double Extra = double.NaN;
    }

    /// <summary>One node of the block tree.</summary>
    public class BlockNode
    {
        public string Code, Name, Parent, SecuCode, TypeCode, Category, Explain;
        public bool Lazy;
        public int PublishCode;
    }

    public class DataStore
    {
        public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public readonly List<SecurityInfo> Securities = new List<SecurityInfo>();
        public readonly Dictionary<string, SecurityInfo> ByCode = new Dictionary<string, SecurityInfo>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, List<DailyRow>> Daily = new Dictionary<string, List<DailyRow>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Code -> report type -> report date -> field -> value (text).</summary>
        public readonly Dictionary<string, Dictionary<int, Dictionary<DateTime, Dictionary<string, string>>>> Finance = new Dictionary<string, Dictionary<int, Dictionary<DateTime, Dictionary<string, string>>>>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, Dictionary<string, double>> QuoteFields = new Dictionary<string, Dictionary<string, double>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Market -> its trade dates, ascending.</summary>
        public readonly Dictionary<string, List<DateTime>> TradeDates = new Dictionary<string, List<DateTime>>(StringComparer.OrdinalIgnoreCase);
        public readonly List<string> ShiborTenors = new List<string>();
        public readonly SortedDictionary<DateTime, double[]> Shibor = new SortedDictionary<DateTime, double[]>();
        public readonly List<BlockNode> Blocks = new List<BlockNode>();
        public readonly Dictionary<string, BlockNode> BlockByCode = new Dictionary<string, BlockNode>(StringComparer.OrdinalIgnoreCase);
        public JArray Catalogs;
        public JArray Indicators;
        /// <summary>Fixed reports by name: header, rows, filter aliases.</summary>
        public readonly Dictionary<string, CsvTable> Reports = new Dictionary<string, CsvTable>(StringComparer.OrdinalIgnoreCase);

        public static string DataFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("EmDataServiceData");
                if (!string.IsNullOrEmpty(folder)) return folder;
                string dir = Path.GetDirectoryName(typeof(DataStore).Assembly.Location);
                return Path.Combine(Path.Combine(dir, "DataService"), "Data");
            }
        }

        public DataStore(string folder)
        {
            LoadSecurities(Path.Combine(folder, "securities.csv"));
            LoadDaily(Path.Combine(folder, "daily.csv"));
            LoadFinance(Path.Combine(folder, "finance.csv"));
            foreach (string[] f in ReadCsv(Path.Combine(folder, "quotes.csv")))
                QuoteFields[f[0]] = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase) { { "BID1", Num(f[1]) }, { "ASK1", Num(f[2]) } };
            LoadTradeDates(Path.Combine(folder, "tradedates.csv"));
            LoadShibor(Path.Combine(folder, "shibor.csv"));
            foreach (string[] f in ReadCsv(Path.Combine(folder, "blocks.csv")))
            {
                var node = new BlockNode { Code = f[0], Name = f[1], Parent = f[2], Lazy = f[3] == "1", SecuCode = f[4], TypeCode = f[5], Category = f[6], Explain = f[8] };
                int pub;
                if (int.TryParse(f[7], out pub)) node.PublishCode = pub;
                Blocks.Add(node);
                BlockByCode[node.Code] = node;
            }
            JObject catalogue = JObject.Parse(File.ReadAllText(Path.Combine(folder, "catalogue.json")));
            Catalogs = (JArray)catalogue["catalogs"];
            Indicators = (JArray)catalogue["indicators"];
            string reports = Path.Combine(folder, "reports");
            if (Directory.Exists(reports))
                foreach (string file in Directory.GetFiles(reports, "*.csv"))
                    Reports[Path.GetFileNameWithoutExtension(file)] = CsvTable.Read(file);
        }

        #region reading
        /// <summary>The data lines of a CSV file (comment lines start with '#'), split on commas
        /// outside quotes.</summary>
        public static IEnumerable<string[]> ReadCsv(string file)
        {
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.Length == 0 || line[0] == '#') continue;
                yield return Split(line);
            }
        }

        public static string[] Split(string line)
        {
            var fields = new List<string>();
            var current = new System.Text.StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '"')
                {
                    if (quoted && i + 1 < line.Length && line[i + 1] == '"') { current.Append('"'); i++; }
                    else quoted = !quoted;
                }
                else if (c == ',' && !quoted) { fields.Add(current.ToString()); current.Length = 0; }
                else current.Append(c);
            }
            fields.Add(current.ToString());
            return fields.ToArray();
        }

        public static double Num(string text)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, Inv, out value) ? value : double.NaN;
        }

        public static bool TryDate(string text, out DateTime date)
        {
            return DateTime.TryParseExact(text, new[] { "yyyy-MM-dd", "yyyyMMdd", "yyyy/MM/dd", "yyyy-M-d", "yyyy/M/d", "yyyy-MM-dd HH:mm:ss", "yyyy/M/d H:mm:ss" }, Inv, DateTimeStyles.None, out date);
        }

        private void LoadSecurities(string file)
        {
            foreach (string[] f in ReadCsv(file))
            {
                var s = new SecurityInfo { Code = f[0], Name = f[1], Kind = f[2], Category = int.Parse(f[3]), PublishCode = int.Parse(f[4]), InnerCode = int.Parse(f[5]), Exchange = f[6], ListingDate = f[7], Industry = f[8] };
                foreach (string block in f[9].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] parts = block.Split('@');
                    DateTime since = DateTime.MinValue;
                    if (parts.Length > 1) TryDate(parts[1], out since);
                    s.Blocks[parts[0]] = since;
                }
                foreach (string kv in f[10].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = kv.IndexOf('=');
                    if (eq > 0) s.Attrs[kv.Substring(0, eq)] = kv.Substring(eq + 1);
                }
                Securities.Add(s);
                ByCode[s.Code] = s;
            }
        }

        private void LoadDaily(string file)
        {
            List<DailyRow> rows = null;
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.Length == 0 || line[0] == '#') continue;
                if (line[0] == '=')
                {
                    rows = new List<DailyRow>();
                    Daily[line.Substring(1)] = rows;
                    continue;
                }
                string[] f = line.Split(',');
                var row = new DailyRow { Date = DateTime.ParseExact(f[0], "yyyyMMdd", Inv), Open = Num(f[1]), High = Num(f[2]), Low = Num(f[3]), Close = Num(f[4]), Volume = Num(f[5]) };
                if (f.Length > 6 && f[6].Length > 0) row.Extra = Num(f[6]);
                rows.Add(row);
            }
        }

        private void LoadFinance(string file)
        {
            string[] names = { "REVENUE", "NET_PROFIT", "TOTAL_ASSETS", "TOTAL_EQUITY", "OPER_CASHFLOW", "NOTICE_DATE" };
            foreach (string[] f in ReadCsv(file))
            {
                Dictionary<int, Dictionary<DateTime, Dictionary<string, string>>> byType;
                if (!Finance.TryGetValue(f[0], out byType)) Finance[f[0]] = byType = new Dictionary<int, Dictionary<DateTime, Dictionary<string, string>>>();
                int type = int.Parse(f[2]);
                Dictionary<DateTime, Dictionary<string, string>> byDate;
                if (!byType.TryGetValue(type, out byDate)) byType[type] = byDate = new Dictionary<DateTime, Dictionary<string, string>>();
                var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < names.Length; i++) values[names[i]] = f[3 + i];
                DateTime date;
                TryDate(f[1], out date);
                byDate[date] = values;
            }
        }

        private void LoadTradeDates(string file)
        {
            string[] markets = { "Other", "GangGuMeiGu", "QiHuo", "ZhaiQuan" };
            foreach (string m in markets) TradeDates[m] = new List<DateTime>();
            foreach (string[] f in ReadCsv(file))
            {
                DateTime date;
                if (!TryDate(f[0], out date)) continue;
                for (int i = 0; i < markets.Length; i++)
                    if (f[1 + i] == "1") TradeDates[markets[i]].Add(date);
            }
        }

        private void LoadShibor(string file)
        {
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.StartsWith("# DATE,"))
                {
                    string header = line.Substring(2).Split(' ')[0];
                    ShiborTenors.AddRange(header.Split(',').Skip(1));
                    continue;
                }
                if (line.Length == 0 || line[0] == '#') continue;
                string[] f = line.Split(',');
                DateTime date;
                if (TryDate(f[0], out date)) Shibor[date] = f.Skip(1).Select(Num).ToArray();
            }
        }
        #endregion

        #region looking up
        /// <summary>The trade dates of the A-share market, ascending.</summary>
        public List<DateTime> Calendar { get { return TradeDates["Other"]; } }

        /// <summary>The last date the data set has prices for: the server's "latest trade date".</summary>
        public DateTime LastDate { get { return Calendar[Calendar.Count - 1]; } }

        /// <summary>Members of the block (or portfolio) on the date.</summary>
        public List<SecurityInfo> Members(string blockCode, DateTime date)
        {
            var list = new List<SecurityInfo>();
            foreach (SecurityInfo s in Securities)
            {
                DateTime since;
                if (s.Blocks.TryGetValue(blockCode, out since) && since <= date) list.Add(s);
            }
            if (list.Count == 0)
            {
                CsvTable holdings;
                if (Reports.TryGetValue("RPT_PORTFOLIO_HOLDING", out holdings))
                    foreach (string[] row in holdings.Rows)
                        if (row[holdings.Index("PORTFOLIO_ID")] == blockCode && ByCode.ContainsKey(row[holdings.Index("SECUCODE")]))
                            list.Add(ByCode[row[holdings.Index("SECUCODE")]]);
            }
            return list;
        }

        /// <summary>The block of the code: board code, its inner code or its publish code.</summary>
        public BlockNode FindBlock(string code)
        {
            BlockNode node;
            if (string.IsNullOrEmpty(code)) return null;
            if (BlockByCode.TryGetValue(code, out node)) return node;
            foreach (BlockNode b in Blocks)
                if (string.Equals(b.SecuCode, code, StringComparison.OrdinalIgnoreCase) || (b.PublishCode != 0 && b.PublishCode.ToString() == code))
                    return b;
            return null;
        }

        /// <summary>The name of the user's portfolio in the list the terminal shows the user: portfolios.json
        /// in the user's folder of the terminal (EmTerminalHome, else "terminal" beside the program).</summary>
        public string PortfolioName(string user, string id)
        {
            string file = Path.Combine(UserFileStore.TerminalHome, "users", user, "portfolios.json");
            JToken entry = File.Exists(file) ? JArray.Parse(File.ReadAllText(file)).FirstOrDefault(t => (string)t["id"] == id) : null;
            return entry == null ? null : (string)entry["name"];
        }

        /// <summary>The user's own blocks under 我的板块 (-100.U) with their codes, from the list the block manager keeps by
        /// name in the user's folder of the terminal (userblocks.json; the user is the setting EmUserID, else localuser).
        /// A block named as one of the data set's under 我的板块 (自选股) is that one; another is numbered by its place.</summary>
        public List<KeyValuePair<BlockNode, List<string>>> UserBlocks()
        {
            string file = Path.Combine(UserFileStore.TerminalHome, "users", Environment.GetEnvironmentVariable("EmUserID") ?? "localuser", "userblocks.json");
            var list = new List<KeyValuePair<BlockNode, List<string>>>();
            JArray blocks = File.Exists(file) ? JArray.Parse(File.ReadAllText(file)) : new JArray();
            for (int i = 0; i < blocks.Count; i++)
            {
                string name = (string)blocks[i]["Name"], code = string.Format("U{0:D5}.U", 100 + i);
                BlockNode node = Blocks.FirstOrDefault(b => b.Parent == "-100.U" && b.Name == name)
                    ?? new BlockNode { Code = code, Name = name, Parent = "-100.U", SecuCode = code, TypeCode = "0", Category = "-100.U" };
                list.Add(new KeyValuePair<BlockNode, List<string>>(node, blocks[i]["Codes"].ToObject<List<string>>()));
            }
            return list;
        }

        /// <summary>Whether the code names a portfolio of the holdings report.</summary>
        public bool IsPortfolio(string code)
        {
            CsvTable holdings;
            if (!Reports.TryGetValue("RPT_PORTFOLIO_HOLDING", out holdings)) return false;
            int index = holdings.Index("PORTFOLIO_ID");
            return holdings.Rows.Any(r => r[index] == code);
        }
        #endregion
    }

    /// <summary>A fixed report read from a CSV file: header line, rows, and "# alias a=B" lines
    /// naming the column a filter field stands for.</summary>
    public class CsvTable
    {
        public string[] Header;
        public readonly List<string[]> Rows = new List<string[]>();
        public readonly Dictionary<string, string> Aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static CsvTable Read(string file)
        {
            var table = new CsvTable();
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.Length == 0) continue;
                if (line[0] == '#')
                {
                    if (line.StartsWith("# alias "))
                        foreach (string kv in line.Substring(8).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            int eq = kv.IndexOf('=');
                            if (eq > 0) table.Aliases[kv.Substring(0, eq)] = kv.Substring(eq + 1);
                        }
                    continue;
                }
                if (table.Header == null) table.Header = DataStore.Split(line);
                else table.Rows.Add(DataStore.Split(line));
            }
            return table;
        }

        public int Index(string column)
        {
            for (int i = 0; i < Header.Length; i++)
                if (string.Equals(Header[i], column, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }
    }
}
