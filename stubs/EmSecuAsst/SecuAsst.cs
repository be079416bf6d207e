// Stand-in for the terminal's EmSecuAsst library (the security assistant that pops up under a
// code box): Enter hands the caller's ISecurityCallBack the data service's security best matching
// what was typed (code, name or pinyin initials) among the kinds of the block types the box was
// shown for; its callers read only the code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BlockType = EmSecuAsst.Data.SecuAsstBlockType;

namespace EmSecuAsst
{
    public interface ISecurityCallBack
    {
        void SecurityCallBack(EmCore.Security security);
    }

    public static class SecuAsstAPI
    {
        private static readonly Dictionary<TextBox, ISecurityCallBack> boxes = new Dictionary<TextBox, ISecurityCallBack>();
        private static readonly Dictionary<TextBox, BlockType> blockTypes = new Dictionary<TextBox, BlockType>();

        /// <summary>The data set's kind of the securities of each block type its callers pass (SignalPackage: the
        /// listed companies' stocks its parameter asks for).</summary>
        private static readonly Dictionary<BlockType, string> KindOfType = new Dictionary<BlockType, string> { { BlockType.SignalPackage, "STOCK" } };

        /// <summary>Ties the box to its callback, for the block types given.</summary>
        public static void Show(TextBox box, Control owner, ISecurityCallBack callBack, Data.SecuAsstBlockType blockType)
        {
            if (box == null || callBack == null) return;
            boxes[box] = callBack;
            blockTypes[box] = blockType;
            box.Disposed -= Box_Disposed;
            box.Disposed += Box_Disposed;
        }

        /// <summary>Enter in a box that Show tied picks the security found for the text typed.</summary>
        public static void KeyDownEvent(TextBox box, KeyEventArgs e)
        {
            ISecurityCallBack callBack;
            if (box == null || e.KeyCode != Keys.Enter || !boxes.TryGetValue(box, out callBack)) return;
            string kind;
            var found = DorsaTec.DataService.DataServer.Default.SearchSecurities(box.Text)
                .FirstOrDefault(s => blockTypes[box] == BlockType.All || KindOfType.TryGetValue(blockTypes[box], out kind) && s.Kind == kind);
            if (found != null) callBack.SecurityCallBack(new EmCore.Security { EmCode = found.Code });
        }

        private static void Box_Disposed(object sender, EventArgs e)
        {
            boxes.Remove((TextBox)sender);
            blockTypes.Remove((TextBox)sender);
        }
    }
}

namespace EmSecuAsst.Data
{
    [Flags]
    public enum SecuAsstBlockType : long
    {
        A = 1L << 0,
        B = 1L << 1,
        BABS = 1L << 2,
        ST = 1L << 3,
        BreakTreatyShare = 1L << 4,
        FinancialCompare = 1L << 5,
        Hsgt = 1L << 6,
        MainNew = 1L << 7,
        RecentNew = 1L << 8,
        Index = 1L << 9,
        Close = 1L << 10,
        LOF = 1L << 11,
        Texistopics = 1L << 12,
        Bond = 1L << 13,
        Convertible = 1L << 14,
        Option = 1L << 15,
        MainSymbol = 1L << 16,
        NextMainSymbol = 1L << 17,
        BankFinancial = 1L << 18,
        BrokerageFinancial = 1L << 19,
        InsuranceFinancial = 1L << 20,
        TrustFinancial = 1L << 21,
        SunshinePrivate = 1L << 22,
        Issuer = 1L << 23,
        SignalPackage = 1L << 24,
        All = ~0L
    }

    /// <summary>The kinds of product the assistant searches, as the codes the search takes.</summary>
    public static class SecuAsstSearchType
    {
        public const string JJ = "JJ";
        public const string LC = "LC";
        public const string QQJJ = "QQJJ";
        public const string YHLC = "YHLC";
        public const string QSZG = "QSZG";
        public const string BXLC = "BXLC";
        public const string YGSM = "YGSM";
        public const string XTLC = "XTLC";
        public const string QS = "QS";
    }
}
