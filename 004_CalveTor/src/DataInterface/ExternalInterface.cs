using EmAppBase;
using EmBlockMag.Comm;
using System;
using System.Collections.Generic;
using System.Web;

namespace CalveTor.DataInterface
{
    /// <summary>
    /// The data centre's calls into the terminal: open a security's quote trend or depth data page,
    /// add codes to one of the user's own blocks.
    /// </summary>
    public static class ExternalInterface
    {
        /// <summary>
        /// True while the terminal itself has asked the data centre for data (not a page of it being
        /// open); set by the terminal.
        /// </summary>
        public static bool IsRequest { get; set; }

        /// <summary>
        /// Adds the codes to the user's block with the id given, after the codes it already holds.
        /// </summary>
        public static void AddSeftSelectedStock(string blockId, List<string> codeList)
        {
            if (string.IsNullOrEmpty(blockId) || codeList == null || codeList.Count == 0) return;
            UserBlock.Add(blockId, codeList, null);
        }

        /// <summary>
        /// Opens the terminal's quote trend page (F5) of the security; codeList ("a,b,c") is the list
        /// the page steps through. isBlock opens the trend of a block.
        /// </summary>
        public static void QuoteMarketTrend(int categoryCode, int publishCode, string code, string name, string codeList, bool isBlock)
        {
            string url = string.Format("EM://quoteloader?view=quotemainview&code={0}&categorycode={1}&publishcode={2}&codelist={3}&isblock={4}",
                HttpUtility.UrlEncode(code), categoryCode, publishCode, HttpUtility.UrlEncode(codeList ?? string.Empty), isBlock ? 1 : 0);
            ServiceHelper.GetService<IApp>().OpenPage(string.IsNullOrEmpty(name) ? code : name, url, false);
        }

        /// <summary>Opens the terminal's depth data page (F9) of the security.</summary>
        public static void DepthData(string code, string title = null)
        {
            string url = "EM://depthdata?code=" + HttpUtility.UrlEncode(code);
            ServiceHelper.GetService<IApp>().OpenPage(string.IsNullOrEmpty(title) ? code + "-深度资料" : title, url, false);
        }
    }
}
