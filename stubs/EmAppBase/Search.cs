// Stand-in for the terminal's EmAppBase search boxes (indicator search and block/security
// search). The terminal's search index is not here: Enter hands what was typed to the
// registered callback, in the form the callback reads.
using System;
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

    /// <summary>Indicator search: Enter gives the typed category path code to the callback.</summary>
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
            if (e.KeyCode == Keys.Enter && text.Length > 0 && callBack != null)
                callBack(text, text, string.Empty, text, string.Empty, SearchType ?? string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Block or security search: Enter gives the callback a JSON result, a block node when the text
    /// is a block path ("01/0101"), else a security element with the text as its code.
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

        public void RegisterSearchCallBack(Action<string> handler)
        {
            callBack = handler;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            string text = Text.Trim();
            if (e.KeyCode != Keys.Enter || text.Length == 0 || callBack == null) return;
            object result;
            if (text.Contains("/"))
                result = new { BkNode = new { Pathcode = text } };
            else
                result = new { BkElement = new { Code = text, Name = text, Type = "0", InnerCode = "0" } };
            callBack(JsonConvert.SerializeObject(result));
        }
    }
}
