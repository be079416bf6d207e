/*
 * Building blocks for a filter-expression evaluator: a binary tree node, a family of token
 * ("mark") classes, and string constants for operators, keywords, data-type names and error
 * messages. Each token subclass reports its kind through Type(), its text through Value() and a
 * precedence through Priority(). Only Operator works out a precedence; every other subclass
 * returns the base default of 100. Operator compares its text against MarkValue constants with
 * exact, case-sensitive matching, so operator text must equal one of those constants to get a real
 * priority.
 */
using System;


namespace CalveTor.Data.DataCore.FilterManager.Util
{
    /// <summary>
    /// Binary tree node that pairs an expression string (exp) with its token (value), with left and
    /// right as its two child subtrees.
    /// </summary>
    public class ExpTreeNode
    {
        /// <summary>
        /// 左表达式
        /// </summary>
        public ExpTreeNode left;
        /// <summary>
        /// 右表达式
        /// </summary>
        public ExpTreeNode right;
        /// <summary>
        /// 表达式
        /// </summary>
        public string exp;
        /// <summary>
        /// 符号对象
        /// </summary>
        public Mark value;
    }

    /// <summary>
    /// 符号基类
    /// </summary>
    public abstract class Mark
    {
        public abstract MarkType Type();
        public abstract string Value();
        public abstract int Priority();
        /// <summary>
        /// Default precedence for all subclasses. Operator overwrites it in its setter, and every
        /// other subclass returns this 100 unchanged.
        /// </summary>
        protected int _priority = 100;
    }

    /// <summary>
    /// 运算符
    /// </summary>
    class Operator:Mark
    {
        /// <summary>
        /// Priority is recomputed on each assignment to value, so an Operator that is never
        /// assigned reports null text and priority 100.
        /// </summary>
        private string _value;
        public string value//运算符
        {
            get { return _value; }
            set {
                this._value = value;
                // Precedence ladder: AND/OR get 1, the comparisons 2, + and - get 3, * and / get
                // 4, and CONTAIN/NOTCONTAIN 5. For example, assigning "<=" sets 2, while "and" or
                // the Chinese 包含 falls to the default 100.
                switch (value)
                {
                    case MarkValue.AND:
                    case MarkValue.OR:
                        _priority = 1;
                        break;
                    //基本数字跟字符的判断运算符级别平级
                    case MarkValue.EQ:
                    case MarkValue.LESS:
                    case MarkValue.LESSEQ:
                    case MarkValue.BIG:
                    case MarkValue.BIGEQ:
                    case MarkValue.NOTEQ:
                        _priority = 2;
                        break;
                    case MarkValue.ADD:
                    case MarkValue.SUB:
                        _priority = 3;
                        break;
                    case MarkValue.MUL:
                    case MarkValue.DIV:
                        _priority = 4;
                        break;
                    case MarkValue.CONTAIN:
                    case MarkValue.NOTCONTAIN:
                        _priority = 5;
                        break;
                    default:
                        _priority = 100;
                        break;
                }
                
            }
        }
        public override MarkType Type()
        {
            return MarkType.OPER;
        }

        public override string Value()
        {
            // Returns the property, that is, the last assigned operator text.
            return this.value;
        }
        public override int Priority()
        {
            return _priority;
        }
    }

    /// <summary>
    /// 数字符号
    /// </summary>
    class Number:Mark
    {
        
        /// <summary>
        /// Value() formats this with double.ToString(), which follows the current culture, so the
        /// text may use a comma rather than DOT as the decimal separator.
        /// </summary>
        public double value;
        public override MarkType Type()
        {
            return MarkType.NUM;
        }
        public override string Value()
        {
            return value.ToString();
        }
        public override int Priority()
        {
            return _priority;
        }
    }

    /// <summary>
    /// 括号
    /// </summary>
    class Parenthesis:Mark
    {
        /// <summary>
        /// Holds the bracket text itself; one Type, LRP, covers both left and right brackets.
        /// </summary>
        public string value;
        public override MarkType Type()
        {
            return MarkType.LRP;
        }

        public override string Value()
        {
            return value;
        }
        public override int Priority()
        {
            return _priority;
        }
    }

    /// <summary>
    /// 代数
    /// </summary>
    class ALGEBRA : Mark
    {
        public string value;
        public override MarkType Type()
        {
            return MarkType.ALGEBRA;
        }
        public override string Value()
        {
            return value;
        }
        public override int Priority()
        {
            return _priority;
        }
    }

    /// <summary>
    /// 字符
    /// </summary>
    class STRING : Mark
    {
        public string value;
        public override MarkType Type()
        {
            return MarkType.STRING;
        }

        public override string Value()
        {
            return value;
        }
        public override int Priority()
        {
            return _priority;
        }
    }

    /// <summary>
    /// 布尔
    /// </summary>
    class BOOL : Mark
    {
        public bool value;
        public override MarkType Type()
        {
            return MarkType.BOOL;
        }
        public override string Value()
        {
            // bool.ToString() gives "True" or "False" with a capital letter, unlike the lower-case
            // TRUE and FALSE constants in MarkValue.
            return value.ToString();
        }
        public override int Priority()
        {
            return _priority;
        }
    }

    /// <summary>
    /// 空值
    /// </summary>
    class NULLVALUE : Mark
    {
        public string value;
        public override MarkType Type()
        {
            return MarkType.NULLVALUE;
        }
        public override string Value()
        {
            return value;
        }
        public override int Priority()
        {
            return _priority;
        }
    }

    /// <summary>
    /// 符号常量枚举
    /// </summary>
    public class MarkValue
    {
        /// <summary>
        /// Plain const strings, matched by exact string equality, as in Operator's switch.
        /// </summary>
        public const string SPA = " "; //空格
        public const string DOT = "."; //点

        public const string SHARP = "#";
        public const string ZERO = "0";

        /// <summary>
        /// LQUOTES and RQUOTES hold the same straight double quote, and LSQUOTES and RSQUOTES the
        /// same single quote; only the Chinese forms differ between opening and closing.
        /// </summary>
        public const string LQUOTES = "\""; //英文左引号
        public const string LQUOTES_C = "“"; //中文左引号
        public const string RQUOTES = "\""; //英文右引号
        public const string RQUOTES_C = "”"; //中文右引号

        public const string LSQUOTES = "'"; //英文单左引号
        public const string LSQUOTES_C = "‘"; //中文单左引号
        public const string RSQUOTES = "'"; //英文单右引号
        public const string RSQUOTES_C = "’"; //中文单右引号

        //数据类型
        public const string DATETIME = "DATETIME";//日期类型
        public const string STRING = "STRING";//字符类型
        public const string DECIMAL = "DECIMAL";//数字小数类型
        public const string DOUBLE = "DOUBLE";//双精度类型
        public const string LONG = "LONG";//长整型类型
        public const string EMPTY = "";

        public const string LRP = "LRP";//左右括号
        public const string ALGEBRA = "ALGEBRA";//代数类型
        public const string BOOL = "BOOL";//布尔值
        public const string TRUE = "true";//true
        public const string FALSE = "false";//false

        /// <summary>
        /// "F10" is a standard .NET numeric format string meaning fixed-point with ten decimals;
        /// for example, 1.5.ToString("F10") gives 1.5000000000.
        /// </summary>
        public const string Accuracy = "F10"; //标记计算精度

        public const string NULLVALUE = "NULLVALUE";//空值

        public const string RA = "RA"; //四舍五入精度
        public const string RD = "RD";//四舍五入精度

        /// <summary>
        /// Both hold commas: the ASCII one and the full-width Chinese one.
        /// </summary>
        public const string QUOTE = ",";//英文逗号
        public const string QUOTE_C = "，";//中文逗号
        public const string AND = "AND";//且运算符
        public const string OR = "OR";//或运算符
        public const string ADD = "+";//数学加
        public const string SUB = "-";//数学减
        public const string MUL = "*";//数学乘
        public const string DIV = "/";//数学除
        public const string LESS = "<";//小于号
        public const string LESSEQ = "<=";//小于等于号
        public const string BIG = ">";//大于号
        public const string BIGEQ = ">=";//大于等于号
        public const string NOTEQ = "<>";//不等于号
        public const string EQ = "=";//等于符号
        public const string LP = "(";//英文左括号
        public const string RP = ")";//英文右括号
        /// <summary>
        /// Full-width Chinese parentheses that correspond to the ASCII LP and RP.
        /// </summary>
        public const string LP_C = "（";//中文左括号
        public const string RP_C = "）";//中文右括号

        /// <summary>
        /// Only the English forms are matched by Operator's precedence switch.
        /// </summary>
        public const string CONTAIN = "CONTAIN";//英文运算符：包含
        public const string CONTAIN_C = "包含";//中文运算符：包含
        public const string NOTCONTAIN = "NOTCONTAIN";//英文运算符：不包含
        public const string NOTCONTAIN_C = "不包含";//中文运算符：不包含

        /// <summary>
        /// Each letter appears in both upper-case and lower-case form.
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


        /*中文翻译*/
        public const string NOT_C = "不";
        /// <summary>
        /// Together with NOT_C, these are the single characters that spell CONTAIN_C and
        /// NOTCONTAIN_C.
        /// </summary>
        public const string BAO_C = "包";
        public const string HAN_C = "含";
    }

    /// <summary>
    /// 报错枚举
    /// </summary>
    public class ErrorType
    {
        /// <summary>
        /// User-facing message fragments; all but INVALIDBLANK end with a space, so more text can
        /// follow them when they are concatenated.
        /// </summary>
        public const string INVALIDBLANK = "不能包含空格";//非法字符
        public const string INVALID = "是非法字符 ";//非法字符
        public const string NOTEXIST = "不存在 ";//不存在
        public const string OPCONFLICT = "运算符冲突 ";//运算符冲突
        public const string NOTDATE = "不是日期 ";//计算判断值不是日期
        public const string ISDATE = "是日期类型 ";//计算指标值不是日期
        public const string DISCONNECT = "缺少运算符与前面相连 ";//数值和值分开书写
    }
}
