/*
 * Holds the string constants that the expression code compares against and stores: separators,
 * quote marks, type names, operators, the Chinese contain words, and the names the function
 * classes here put into value and operName. LQUOTES and RQUOTES hold the same straight double
 * quote, as LSQUOTES and RSQUOTES hold the same straight single quote, so only the _C full-width
 * curly forms differ between opening and closing. Accuracy holds "F10", the standard fixed-point
 * format with ten decimals, under which 1.5 prints as "1.5000000000". EMPTY is the empty string
 * that Parameter.value starts with, while NULLVALUE is a separate literal word.
 */
namespace CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress
{
    /// <summary>
    /// 标记类
    /// </summary>
    public class MarkValue
    {
        /// <summary>
        /// 空格
        /// </summary>
        public const string SPA = " ";
        /// <summary>
        /// 分割符
        /// </summary>
        public const string COMMA = ",";
        /// <summary>
        /// 点
        /// </summary>
        public const string DOT = ".";

        /// <summary>
        /// SHARP and the digit constants below hold single characters as strings rather than as
        /// char values.
        /// </summary>
        public const string SHARP = "#";
        public const string ZERO = "0";
        public const string ONE = "1";
        public const string TWO = "2";
        /// <summary>
        /// Only the digits 0, 1, 2 and 9 have constants.
        /// </summary>
        public const string NINE = "9";
        /// <summary>
        /// 引号开始
        /// </summary>
        public const string LQUOTES = "\"";
        /// <summary>
        /// 引号开始
        /// </summary>
        public const string LQUOTES_C = "“";
        /// <summary>
        /// 引号结束
        /// </summary>
        public const string RQUOTES = "\"";
        /// <summary>
        /// 引号结束
        /// </summary>
        public const string RQUOTES_C = "”";
        /// <summary>
        /// 单引号开始
        /// </summary>
        public const string LSQUOTES = "'";
        /// <summary>
        /// 单引号开始
        /// </summary>
        public const string LSQUOTES_C = "‘";
        /// <summary>
        /// 单引号结束
        /// </summary>
        public const string RSQUOTES = "'";
        /// <summary>
        /// 单引号结束
        /// </summary>
        public const string RSQUOTES_C = "’";
        /// <summary>
        /// 下划线
        /// </summary>
        public const string Underline = "_";
        /// <summary>
        /// 正确
        /// </summary>
        public const string TRUE = "true";
        /// <summary>
        /// 错误
        /// </summary>
        public const string FALSE = "false";
        /// <summary>
        /// 精确
        /// </summary>
        public const string Accuracy = "F10";
        /// <summary>
        /// 日期
        /// </summary>
        public const string DATETIME = "DATETIME";
        /// <summary>
        /// 字符串
        /// </summary>
        public const string STRING = "STRING";
        /// <summary>
        /// 高精度小数
        /// </summary>
        public const string DECIMAL = "DECIMAL";
        /// <summary>
        /// 长整数
        /// </summary>
        public const string LONG = "LONG";
        /// <summary>
        /// 为空
        /// </summary>
        public const string EMPTY = "";
        /// <summary>
        /// 为空
        /// </summary>
        public const string NULLVALUE = "NULLVALUE";

        /// <summary>
        /// 操作符
        /// </summary>
        public const string AND = "AND";
        /// <summary>
        /// AND and OR are upper-case words, while every other operator below is one or two symbol
        /// characters.
        /// </summary>
        public const string OR = "OR";
        public const string ADD = "+";
        public const string SUB = "-";
        public const string MUL = "*";
        public const string DIV = "/";
        public const string LESS = "<";
        /// <summary>
        /// LESSEQ, BIGEQ and NOTEQ are two characters long and start with the same character as
        /// LESS or BIG.
        /// </summary>
        public const string LESSEQ = "<=";
        public const string BIG = ">";
        public const string BIGEQ = ">=";
        public const string NOTEQ = "<>";
        public const string EQ = "=";
        public const string LP = "(";
        public const string RP = ")";
        /// <summary>
        /// These are the full-width parentheses, kept next to the ASCII LP and RP.
        /// </summary>
        public const string LP_C = "（";
        public const string RP_C = "）";
        /// <summary>
        /// 栏位
        /// </summary>
        public const string CONTAIN = "CONTAIN";
        /// <summary>
        /// CONTAIN_C and NOTCONTAIN_C are the Chinese forms of CONTAIN and NOTCONTAIN.
        /// </summary>
        public const string CONTAIN_C = "包含";
        public const string NOTCONTAIN = "NOTCONTAIN";
        public const string NOTCONTAIN_C = "不包含";
        /// <summary>
        /// These lower-case names are what the function classes set as both value and operName. For
        /// example, Abs stores "abs" and Round stores "round".
        /// </summary>
        public const string Abs = "abs";
        public const string Sqr = "sqr";
        public const string Sqrt = "sqrt";
        public const string NSqrt = "nsqrt";
        public const string Round = "round";
        public const string Log = "log";
        public const string Ln = "ln";
        public const string Exp = "exp";
        public const string Sin = "sin";
        public const string Cos = "cos";
        public const string Tan = "tan";
        public const string Cot = "cot";
        /// <summary>
        /// Ra and Rd name the two pass-through functions that copy their argument's text.
        /// </summary>
        public const string Ra = "ra";
        public const string Rd = "rd";
        public const string Max = "max";
        public const string Min = "min";
        /// <summary>
        /// Pow is the symbol "^" rather than a word, unlike the other function names.
        /// </summary>
        public const string Pow = "^";
        /// <summary>
        /// Each letter below is defined as an upper and lower case pair, each holding the letter
        /// itself.
        /// </summary>
        public const string A = "A";
        public const string a = "a";
        public const string N = "N";
        public const string n = "n";
        public const string D = "D";
        public const string d = "d";
        public const string O = "O";
        public const string o = "o";
        public const string R = "R";
        public const string r = "r";
        public const string T = "T";
        public const string t = "t";
        public const string U = "U";
        public const string u = "u";
        public const string E = "E";
        public const string e = "e";
        public const string F = "F";
        public const string f = "f";
        public const string L = "L";
        public const string l = "l";
        public const string S = "S";
        public const string s = "s";
        public const string C = "C";
        public const string c = "c";
        public const string I = "I";
        public const string i = "i";
        /// <summary>
        /// These three characters are the pieces of CONTAIN_C and NOTCONTAIN_C: BAO_C followed by
        /// HAN_C spells CONTAIN_C, and NOT_C before both spells NOTCONTAIN_C.
        /// </summary>
        public const string NOT_C = "不";
        public const string BAO_C = "包";
        public const string HAN_C = "含";
        /// <summary>
        /// This pair lists lower case first, unlike the pairs above.
        /// </summary>
        public const string z = "z";
        public const string Z = "Z";
        public const string M = "M";
        public const string m = "m";
        public const string X = "X";
        public const string x = "x";
    }
}
