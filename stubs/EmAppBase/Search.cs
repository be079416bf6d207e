// Stand-in for the terminal's EmAppBase search boxes (indicator search and block/security
// search), over the data service's securities, blocks and indicators: Enter hands the best match
// of what was typed to the registered callback, in the form the callback reads; no match, no call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace EmAppBase
{
    public enum SearchContentType { Stock, Block, BlockOrStock, Secu, Fund, TempFund, Custom, Ad }

    public static class BaseConstCmn
    {
        public enum TypeToSort { JJJL }
    }

    public delegate void SearchIndicatorCallBack(string label, string name, string path, string pathCode, string topicIndicator, string typeName, string url);

    /// <summary>Indicator search: Enter gives the callback the indicator of the code or name typed, its category code as the path.</summary>
    public class SearchIndicatorTextBox : TextBox
    {
        private SearchIndicatorCallBack callBack;

        public IntPtr ParentPtr { get; set; }
        public string SearchType { get; set; }
        public string ParentCode { get; set; }
        public string IsVisible { get; set; }
        public string FilterCategory { get; set; }
        public int Limit { get; set; }
        public bool Classify { get; set; }

        public void RegisterSearchCallBack(SearchIndicatorCallBack handler)
        {
            callBack = handler;
        }

        /// <summary>The list of past searches under the box; none is kept here.</summary>
        public void ShowHistoryDetails(bool show)
        {
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            string text = Text.Trim();
            if (e.KeyCode != Keys.Enter || callBack == null) return;
            var found = DorsaTec.DataService.DataServer.Default.SearchIndicators(text).FirstOrDefault();
            // The path is the indicator's category code in the tree of the browser the search type is set for.
            string browser = !string.IsNullOrEmpty(ParentCode) ? "" : SearchType == "001001001" ? "STOCK" : SearchType == "002001001" ? "BOND" : SearchType == "005001001" ? "FUND" : SearchType == "012001007" ? "FinancialCompare" : "";
            if (found != null)
                callBack(found.Name, found.Name, string.Empty, DorsaTec.DataService.IndicatorService.Root(browser, found.Quote) + found.Code, string.Empty, SearchType ?? string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Block or security search: Enter gives the callback a JSON result, the block node (its path of
    /// codes) when a block's code or name is met exactly or no security of the box's kinds matches,
    /// else the first matching security's element.
    /// </summary>
    public class SearchBlockTextBox : TextBox
    {
        private Action<string> callBack;

        public string Searchtype { get; set; }
        public string SecuAsstSearchType { get; set; }
        public EmSecuAsst.Data.SecuAsstBlockType SecuAsstBlockType { get; set; }
        public BaseConstCmn.TypeToSort TypeToSort { get; set; }
        public string Ordertypes { get; set; }
        public string BkSearchtypes { get; set; }
        public string BkSearchcodes { get; set; }
        public string BkOrdertypes { get; set; }
        public string PortfolioName { get; set; }
        public string PortfolioId { get; set; }

        /// <summary>The kind of security of the data set each search type (BkSearchtypes, or BkSearchcodes
        /// of the wealth products) stands for; the box searches every kind when none is known.</summary>
        private static readonly Dictionary<string, string> KindOfType = new Dictionary<string, string>
        {
            { "0", "New3Board" }, { "1", "STOCK" }, { "2", "STOCK" }, { "4", "STOCK" }, { "3", "FUND" }, { "5", "FUND" }, { "13", "FUND" },
            { "19", "FUND" }, { "6", "BOND" }, { "7", "FUTURE" }, { "9", "INDEX" }, { "12", "Option" }, { "14", "Broker" }, { "15", "Issuer" },
            { "16", "FundManager" }, { "301", "BrokerageFinancial" }, { "302", "SunshinePrivate" }, { "303", "TrustFinancial" },
            { "304", "InsuranceFinancial" }, { "305", "BankFinancial" }
        };

        public void RegisterSearchCallBack(Action<string> handler)
        {
            callBack = handler;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            string text = Text.Trim();
            if (e.KeyCode != Keys.Enter || callBack == null) return;
            var server = DorsaTec.DataService.DataServer.Default;
            var kinds = (BkSearchcodes ?? string.Empty).StartsWith("30") ? BkSearchcodes : BkSearchtypes ?? string.Empty;
            var kindNames = kinds.Split(',').Where(k => KindOfType.ContainsKey(k.Trim())).Select(k => KindOfType[k.Trim()]).ToList();
            var securities = server.SearchSecurities(text).Where(sec => kindNames.Count == 0 || kindNames.Contains(sec.Kind)).ToList();
            var blocks = server.SearchBlocks(text);
            object result;
            if (blocks.Count > 0 && (securities.Count == 0 || blocks[0].Key.Name == text || blocks[0].Key.Code.Equals(text, StringComparison.OrdinalIgnoreCase)))
                result = new { BkNode = new { Pathcode = blocks[0].Value } };
            else if (securities.Count > 0)
                result = new { BkElement = new { Code = securities[0].Code, Name = securities[0].Name, Type = securities[0].Category.ToString(), InnerCode = securities[0].PublishCode.ToString() } };
            else return;
            callBack(JsonConvert.SerializeObject(result));
        }
    }
}
