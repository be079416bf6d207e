/*
 * Serializable data holders and string constants used when building filter expressions, with no
 * logic of their own. StockFilterHelperJson holds a filter dictionary, the expression text, and
 * lookups between string keys and integer column numbers. OperateEnum supplies the operator words
 * and symbols. RaRdExpress and RankFilter hold rank expressions together with per-key null-value
 * handling.
 */
using System;
using System.Collections.Generic;
using CalveTor.Global;
using Newtonsoft.Json;
using System.Windows.Forms;
using CalveTor.Data.Define;
using CalveTor.UI.Controls;
using EmAppBase;
using CalveTor.UI.Base;

namespace CalveTor.UI.Module.FilterManager
{
    [Serializable]
    public class StockFilterHelperJson
    {
        /// <summary>
        /// Both dictionaries start null and nothing in this class creates them, so readers must
        /// check for null before use.
        /// </summary>
        private Dictionary<string, StockFilter> dicFileter = null;

        private Dictionary<string, CalveTor.Data.DataCore.FilterManager.Entity.ExpressionFilterEntity> filterDict = null;

        public Dictionary<string, StockFilter> DictFilter
        {
            get { return dicFileter; }
            set { dicFileter = value; }
        }

        private string fileterExpress;
        public string Express
        {
            get { return fileterExpress; }
            set { fileterExpress = value; }
        }

        public string ValidExpress { get; set; }

        private bool isHasOperator;
        public bool IsHasOperator
        {
            get { return isHasOperator; }
            set { isHasOperator = value; }
        }

        /// <summary>
        /// Nothing in this class keeps DictNoColNo and DictColNoNo in step with each other; each
        /// one is assigned independently through its setter.
        /// </summary>
        private Dictionary<string, int> dictNoColNo;

        public Dictionary<string, int> DictNoColNo
        {
            get { return dictNoColNo; }
            set { dictNoColNo = value; }
        }

        private Dictionary<int, string> dictColNoNo;

        public Dictionary<int, string> DictColNoNo
        {
            get { return dictColNoNo; }
            set { dictColNoNo = value; }
        }

        public Dictionary<string, CalveTor.Data.DataCore.FilterManager.Entity.ExpressionFilterEntity> FilterDict { get => filterDict; set => filterDict = value; }
        public bool IsFromNewSanBan { get; set; }
    }


    /// <summary>
    /// Holds only const strings, not an enum. Their values are compiled into each caller, so
    /// changing one requires rebuilding every assembly that uses it.
    /// </summary>
    public class OperateEnum
    {
        public const string EqualString = "等于";
        public const string MoreString = "大于";
        public const string MoreEqualString = "大于等于";
        public const string LessString = "小于";
        public const string LessEqualString = "小于等于";
        public const string NotEqualString = "不等于";

        public const string Equal = "=";
        public const string More = ">";
        public const string MoreEqual = ">=";
        public const string Less = "<";
        public const string LessEqual = "<=";
        public const string NotEqual = "<>";
        public const string Contain = "包含";
        public const string NotContain = "不包含";
        /// <summary>
        /// And carries surrounding spaces so it can be joined directly between terms; Or is bare,
        /// so callers must add their own spacing.
        /// </summary>
        public const string And = " and ";
        public const string Or = "OR";
        public const string Add = "+";
        public const string Sub = "-";
        public const string Multiply = "*";
        public const string Divide = "/";
        public const string HashKey = "#";
        public const string Quotes = "'";

        public const string RD = "RD";

        public const string RA = "RA";

        /// <summary>
        /// These are upper-case ASCII counterparts of the Chinese Contain and NotContain words
        /// above.
        /// </summary>
        public const string Contains = "CONTAIN";
        public const string NotContains = "NOTCONTAIN";


    }


    /// <summary>
    /// ColumnNoExpress is written over column numbers, and ColNoIndDict maps each column number to
    /// the IndicatorEntity it stands for.
    /// </summary>
    [Serializable]
    public class RaRdExpress
    {
        public string ColumnNoExpress { get; set; }

        public Dictionary<int, IndicatorEntity> ColNoIndDict { get; set; }

        public string Header { get; set; }
    }


    /// <summary>
    /// Groups several rank expressions, with NullTypeDict giving a NullValueType for each string
    /// key.
    /// </summary>
    [Serializable]
    public class RankFilter
    {
        public List<RaRdExpress> RaRdList { get; set; }

        public Dictionary<string, CalveTor.UI.Module.BackAnalysis.NullValueType> NullTypeDict { get; set; }
    }



}
