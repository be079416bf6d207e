// Stand-in for the terminal's data server (part of DorsaTec.DataService): the indicator service
// ("1001◎UniqueId◎IndicatorService◎...◎<command>") and the block service ("...◎BlockService◎...◎
// desc,<block>"), answered in JSON from the catalogue and block tree of the data set.
//   5,<browser>@<root>   the catalogues under the root of the browser's tree, every level (root ids may be "a|b")
//   6,<browser>@<node>   the children (catalogues and indicators) of a node
//   7,<code>[@<parent>]  one indicator definition
//   8,<code>[@<parent>],... the definitions, in the order asked
//   9,<browser>@<code,code> every level on the path from the root to each code
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DorsaTec.DataService
{
    public class IndicatorService
    {
        private readonly DataStore store;
        public readonly Dictionary<string, IndicatorDef> Indicators = new Dictionary<string, IndicatorDef>(StringComparer.OrdinalIgnoreCase);

        public IndicatorService(DataStore store)
        {
            this.store = store;
            foreach (JObject o in store.Indicators)
            {
                var def = new IndicatorDef
                {
                    Code = (string)o["code"], Name = (string)o["name"], Catalog = (string)o["catalog"], Type = (string)o["type"],
                    Source = (string)o["source"], Format = (string)o["format"], Unit = (string)o["unit"], Desc = (string)o["desc"],
                    Quote = (bool)o["quote"], Seq = (int)o["seq"], Authority = (int?)o["authority"] ?? 0, Params = (JArray)o["params"]
                };
                Indicators[def.Code] = def;
            }
        }

        /// <summary>Browser type names as the page writes them (an enum name, any of its aliases).</summary>
        public static string Browser(string name)
        {
            switch ((name ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "STOCK": case "A": return "STOCK";
                case "INDEX": return "INDEX";
                case "BOND": case "BONDS": return "BOND";
                case "FUND": return "FUND";
                case "FUTURE": return "FUTURE";
                case "OPTION": return "Option";
                case "NEW3BOARD": return "New3Board";
                default: return (name ?? string.Empty).Trim();
            }
        }

        private static bool ForBrowser(JToken catalog, string browser)
        {
            return ((JArray)catalog["browsers"]).Any(b => string.Equals((string)b, browser, StringComparison.OrdinalIgnoreCase));
        }

        private JToken Catalog(string code)
        {
            return store.Catalogs.FirstOrDefault(c => (string)c["code"] == code);
        }

        /// <summary>The root of the market the page files an indicator of the browser's tree by when it is
        /// collected (CollectIndicator.GetNodeId: stocks 101001, their real-time quotes 106006, bonds 103001,
        /// funds 102001, the financial compare's stock data 101001); none in other trees. The catalogues and
        /// indicators of such a tree have their codes under it as category codes, in the tree and in the definitions.</summary>
        public static string Root(string browser, bool quote)
        {
            switch (browser)
            {
                case "STOCK": return quote ? "106006" : "101001";
                case "BOND": return "103001";
                case "FUND": return "102001";
                case "FinancialCompare": return "101001";
                default: return string.Empty;
            }
        }

        /// <summary>The category code of a catalogue in the browser's tree (a catalogue of quotes is under their root).</summary>
        private string CatalogCode(string browser, string code)
        {
            return Root(browser, Indicators.Values.Any(i => i.Catalog == code && i.Quote)) + code;
        }

        /// <summary>The catalogue code of a category code, with or without its market root.</summary>
        private string Plain(string code)
        {
            return Catalog(code) == null && code.Length > 6 && Catalog(code.Substring(6)) != null ? code.Substring(6) : code;
        }

        /// <summary>The indicator of a category code, or of its own code.</summary>
        private IndicatorDef Find(string code)
        {
            IndicatorDef ind;
            return Indicators.TryGetValue(code, out ind) || code.Length > 6 && Indicators.TryGetValue(code.Substring(6), out ind) ? ind : null;
        }

        public byte[] Answer(string command)
        {
            int comma = command.IndexOf(',');
            if (comma < 0) return null;
            string verb = command.Substring(0, comma), rest = command.Substring(comma + 1);
            object reply;
            switch (verb)
            {
                case "5":
                case "6":
                case "9":
                    int at = rest.IndexOf('@');
                    string browser = Browser(at < 0 ? rest : rest.Substring(0, at));
                    string node = at < 0 ? string.Empty : rest.Substring(at + 1);
                    if (verb == "5") reply = Levels(browser, node);
                    else if (verb == "6") reply = new List<object> { Children(browser, node, false, node) };
                    else reply = Paths(browser, node);
                    break;
                case "7":
                    reply = Entity(rest);
                    break;
                case "8":
                    reply = rest.Split(',').Where(x => x.Length > 0).Select(Entity).ToList();
                    break;
                default:
                    return null;
            }
            return reply == null ? null : Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
        }

        /// <summary>The catalogue levels under the root: the root's catalogues, then the catalogues
        /// under each of them, one collection per parent that has any.</summary>
        private List<object> Levels(string browser, string root)
        {
            var levels = new List<object>();
            var parents = new Queue<string>();
            parents.Enqueue(root);
            while (parents.Count > 0)
            {
                string parent = parents.Dequeue();
                Dictionary<string, object> level = Children(browser, parent, true, parent == root ? root.Split('|')[0] : parent);
                var children = (List<Dictionary<string, object>>)level["Children"];
                if (children.Count == 0 && parent != root) continue;
                levels.Add(level);
                foreach (Dictionary<string, object> child in children) parents.Enqueue((string)child["CATEGORYCODE"]);
            }
            return levels;
        }

        /// <summary>The children of a node of the browser's tree: catalogues first, then (unless
        /// only catalogues are asked) the indicators. The root's children are the catalogues with
        /// no parent, whatever the root's id.</summary>
        private Dictionary<string, object> Children(string browser, string node, bool catalogsOnly, string parentShown)
        {
            node = Plain(node);
            bool root = Catalog(node) == null;
            var children = new List<Dictionary<string, object>>();
            int order = 0;
            foreach (JToken c in store.Catalogs)
            {
                string parent = (string)c["parent"];
                if (!ForBrowser(c, browser) || (root ? parent.Length > 0 : parent != node)) continue;
                children.Add(Node(CatalogCode(browser, (string)c["code"]), parentShown, (string)c["name"], ++order, true, null, null));
            }
            if (!catalogsOnly && !root)
                foreach (IndicatorDef ind in Indicators.Values.Where(i => i.Catalog == node))
                    children.Add(Node(Root(browser, ind.Quote) + ind.Code, parentShown, ind.Name, ++order, false, ind.Code, TypeName(ind.Type)));
            return new Dictionary<string, object> { { "PCATEGORYCODE", parentShown }, { "Children", children } };
        }

        private static Dictionary<string, object> Node(string code, string parent, string name, int order, bool catalog, string indicator, string type)
        {
            return new Dictionary<string, object>
            {
                { "CATEGORYCODE", code }, { "PCATEGORYCODE", parent }, { "CATEGORYNAME", name }, { "ORDERNUM", order },
                { "ISPCODE", catalog ? 1 : 0 }, { "VERSION", 1 }, { "INDICATORCODE", indicator ?? string.Empty },
                { "INDDATATYPE", type ?? string.Empty }, { "ISVISIBLE", "1" }
            };
        }

        /// <summary>A definition's data type under the names the module's filter engine reads.</summary>
        private static string EntityType(string type)
        {
            switch (type)
            {
                case "DT_Double": return "DOUBLE";
                case "DT_Int": return "Long";
                case "DT_Date": return "DATETIME";
                case "DT_Text": return "STRING";
                default: return type;
            }
        }

        private static string TypeName(string type)
        {
            switch (type)
            {
                case "DT_Double": return "double";
                case "DT_Float": return "float";
                case "DT_Int": return "int";
                case "DT_Long": return "long";
                case "DT_Short": return "short";
                case "DT_Date": return "datetime";
                default: return "string";
            }
        }

        /// <summary>For each code (catalogue or indicator), the children of every catalogue on its
        /// path from the root, the root's first.</summary>
        private List<object> Paths(string browser, string codes)
        {
            var list = new List<object>();
            var done = new HashSet<string>();
            foreach (string code in codes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var path = new List<string>();
                IndicatorDef ind = Find(code);
                string current = ind != null ? ind.Catalog : Plain(code);
                while (!string.IsNullOrEmpty(current) && Catalog(current) != null)
                {
                    path.Insert(0, current);
                    current = (string)Catalog(current)["parent"];
                }
                if (path.Count == 0 || !ForBrowser(Catalog(path[0]), browser)) continue;
                if (done.Add("")) list.Add(Children(browser, string.Empty, true, "0"));
                foreach (string node in path)
                    if (done.Add(node)) list.Add(Children(browser, node, false, CatalogCode(browser, node)));
            }
            return list;
        }

        /// <summary>The definition of the indicator, as the page reads it (IndicatorEntity).</summary>
        private Dictionary<string, object> Entity(string item)
        {
            string[] parts = item.Split('@');
            IndicatorDef ind = Find(parts[0]);
            if (ind == null) return null;
            string parent = parts.Length > 1 ? parts[1] : ind.Catalog;
            // Asked by its own code (我的指标 asks so, with the catalogue it was collected from), the
            // indicator takes the market root of that catalogue.
            string category = parts[0] != ind.Code ? parts[0] : parent.Substring(0, parent.Length - Plain(parent).Length) + ind.Code;
            JToken catalog = Catalog(ind.Catalog);
            JToken unit = ind.Params.FirstOrDefault(x => (string)x["Type"] == "261");
            return new Dictionary<string, object>
            {
                { "CustomerId", 0 }, { "ID", long.Parse(ind.Code) }, { "IndicatorCode", ind.Code }, { "IndicatorName", ind.Name },
                { "CategoryName", ind.Name }, { "CategoryCode", category }, { "PCategoryCode", parent },
                { "IndicatorType", ind.Quote ? 1 : 0 }, { "IndDataType", EntityType(ind.Type) },
                { "IndicatorDesc", ind.Desc + (catalog == null ? "" : "（" + (string)catalog["name"] + "）") },
                { "FieldName", ind.Field }, { "EMFunction", ind.Code }, { "TraceBackType", ind.Seq == 2 ? "0002" : "0001" },
                { "IsQuoteIndicator", ind.Quote }, { "IsTemporalSeq", ind.Seq }, { "AuthorityType", ind.Authority == 0 ? (int?)null : ind.Authority },
                { "ShowFormat", ind.Format ?? string.Empty },
                { "UnitName", ind.Unit ?? string.Empty }, { "UnitCOEfficient", "1" }, { "OriginalUnitCode", ind.Unit ?? string.Empty },
                { "ShowUnitCode", ind.Unit ?? string.Empty },
                { "UnitType", unit == null ? null : ((string)unit["DefaultValue"]).Split(':')[0] },
                { "Parameters", ind.Params.Count == 0 ? null : ind.Params.ToString(Formatting.None) }
            };
        }

        /// <summary>desc,<block>: {"Status":true,"Data":[{"Explain":...,"PublishCode":...}]}.</summary>
        public byte[] BlockDesc(string command)
        {
            string[] parts = command.Split(',');
            if (parts.Length < 2 || parts[0] != "desc") return null;
            BlockNode block = store.FindBlock(parts[1]);
            object reply = block == null || string.IsNullOrEmpty(block.Explain)
                ? new Dictionary<string, object> { { "Status", false }, { "Reason", "no description" }, { "Data", null } }
                : new Dictionary<string, object> { { "Status", true }, { "Reason", "" }, { "Data", new List<object> { new Dictionary<string, object> { { "Explain", block.Explain }, { "PublishCode", block.PublishCode } } } } };
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
        }
    }
}
