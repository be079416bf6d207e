/*
 * Defines the expression tokens as Mark subclasses, each fixing its MarkType and, for operators, a
 * priority, plus the binary operators that evaluate them. Each shown CalCulate reads two Parameter
 * operands, picks a branch from their ParaType pair, and returns a new Parameter whose value is
 * text: numbers, booleans and dates are parsed from strings and written back with ToString under
 * the current culture. Unsupported type pairs return an ERROR Parameter whose message
 * GetErrorMessage builds. The arithmetic operators also combine per-key valueDict series by
 * matching 10-character key prefixes, carrying double.MinValue through as a marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress
{
    /// <summary>
    /// Base token: value holds the token text and type its MarkType. Among the shown types, only
    /// Comma and the operators lower priority from 100. ALGEBRA, both parenthesis classes, Number
    /// and the literal tokens all keep 100.
    /// </summary>
    public abstract class Mark
    {
        /// <summary>
        /// 符号的值
        /// </summary>
        public string value;

        /// <summary>
        /// 符号的类型
        /// </summary>
        public MarkType type;

        /// <summary>
        /// Shown values, lowest to highest: AND and OR 0, comparisons and CONTAIN/NOTCONTAIN 10,
        /// Comma 15, + and - 20, * and / 30, ^ 40, and every other shown token 100.
        /// </summary>
        public int priority = 100;
    }

    /// <summary>
    /// 费用花括号表达式
    /// </summary>
    public class ALGEBRA : Mark
    {
        public ALGEBRA()
        {
            this.type = MarkType.ALGEBRA;
        }

        /// <summary>
        /// 获取费用花括号中的字符串
        /// </summary>
        /// <param name="characters"></param>
        /// <param name="i"></param>
        /// <param name="marks"></param>
        /// <returns></returns>
        public static bool GetAlgebra(ref string[] characters, ref int i, ref List<Mark> marks)
        {
            // Only a token that is exactly "{" starts a block. For any other token the method
            // returns false and leaves both i and marks unchanged.
            if (characters[i] == "{")
            {
                StringBuilder algebra = new StringBuilder();
                algebra.Append(characters[i]);
                int j = i;
                // Copies every token after the opening brace, up to and including the first "}".
                // Braces are not counted for nesting, so tokens {, a, {, b, }, c, } stop at the
                // first "}" and yield "{a{b}".
                while (++j < characters.Length)
                {
                    algebra.Append(characters[j]);
                    if (characters[j] == "}")
                    {
                        break;
                    }
                }

                // i is left on the closing brace, not after it. Example: tokens {, x, }, + with i
                // = 0 give the value "{x}" and i = 2. When no "}" is found, j ends at
                // characters.Length and i takes that value before the throw below.
                i = j;
                // If the scan ran out of tokens, the text ends with whatever the last token was.
                // This check turns that case into an exception whose message carries the collected
                // text.
                if (!algebra.ToString().EndsWith("}"))
                {
                    throw new Exception(algebra + " 是非法字符");
                }

                // The whole block, braces included, becomes the value of a single ALGEBRA mark
                // appended to marks.
                ALGEBRA markAlge = new ALGEBRA();
                markAlge.value = algebra.ToString();
                marks.Add(markAlge);
                return true;
            }

            return false;
        }
    }


    public class Parentheses : Mark
    {
        /// <summary>
        /// Sets only the LRP type and leaves value unset. Parenthesis below sets the same type and
        /// also takes the bracket text.
        /// </summary>
        public Parentheses()
        {
            this.type = MarkType.LRP;
        }
    }


    public class Comma : Mark
    {
        public Comma()
        {
            // Comma's value is fixed to ",". Its priority of 15 sits between the comparisons at 10
            // and + and - at 20.
            this.type = MarkType.COMMA;
            this.value = ",";
            this.priority = 15;
        }
    }

    public class Number : Mark
    {
        /// <summary>
        /// The double is stored as text through ToString under the current culture. That is the
        /// same form the operators later read back with double.TryParse.
        /// </summary>
        public Number(double value)
        {
            base.type = MarkType.NUM;
            base.value = value.ToString();
        }
    }


    /// <summary>
    /// STRING, DATETIME, BOOL and NULLVALUE only set their MarkType in the constructor. Their value
    /// is left for the creating code to assign.
    /// </summary>
    public class STRING : Mark
    {
        public STRING()
        {
            this.type = MarkType.STRING;
        }
    }

    public class DATETIME : Mark
    {
        public DATETIME()
        {
            this.type = MarkType.DATETIME;
        }
    }

    public class BOOL : Mark
    {
        public BOOL()
        {
            this.type = MarkType.BOOL;
        }
    }

    public class NULLVALUE : Mark
    {
        public NULLVALUE()
        {
            this.type = MarkType.NULLVALUE;
        }
    }

    public class Parenthesis : Mark
    {
        /// <summary>
        /// Same LRP type as Parentheses, but the bracket text is passed in and kept as value.
        /// </summary>
        public Parenthesis(string value)
        {
            this.type = MarkType.LRP;
            this.value = value;
        }
    }

    /// <summary>
    /// Base of every shown operator and of Function. The constructor sets type to OPER, and
    /// subclasses set value, factorCount and priority in their own constructors.
    /// </summary>
    public abstract class Operator : Mark
    {
        /// <summary>
        /// 假设操作数有两个
        /// AND OR LESS LESSEQ BIG BIGEQ EQ NOTEQ ADD SUB MUL DIV
        /// COMPARE CONTAIN NOTCONTAIN
        /// </summary>
        public int factorCount = 2;

        /// <summary>
        /// Shown implementations index pars[0] and pars[1] directly, so fewer than two arguments
        /// throws IndexOutOfRangeException. Type mismatches are not thrown; they come back as a
        /// Parameter of type ERROR.
        /// </summary>
        public abstract Parameter CalCulate(params Parameter[] pars);

        public Operator()
        {
            // Base constructors run first, so Function's constructor later overwrites this with
            // FUNC.
            this.type = MarkType.OPER;
        }

        /// <summary>
        /// Appends nothing when the operand already has the expected type. Otherwise the line names
        /// the operand's producer when operName is not empty: an operand produced by "&lt;" gives
        /// "&lt;的结果不是BOOL类型". A plain operand 5 gives "5不是BOOL类型" instead.
        /// </summary>
        protected void GetErrorMessage(Parameter para, ParaType paratype, StringBuilder sb)
        {
            if (para.type == paratype)
                return;

            if (para.operName != string.Empty)
            {
                sb.AppendLine(para.operName + "的结果不是" + paratype.ToString() + "类型");
            }
            else
            {
                sb.AppendLine(para.value + "不是" + paratype.ToString() + "类型");
            }
        }

        /// <summary>
        /// Unlike the overload above, this one always appends a line, stating the operand's actual
        /// type. Callers use it for both operands even when only one of them mismatches.
        /// </summary>
        protected void GetErrorMessage(Parameter para, StringBuilder sb)
        {
            if (para.operName != string.Empty)
            {
                sb.AppendLine(para.operName + "的结果是" + para.type.ToString() + "类型");
            }
            else
            {
                sb.AppendLine(para.value + "是" + para.type.ToString() + "类型");
            }
        }
    }

    public abstract class Function : Operator
    {
        public Function()
        {
            // Runs after Operator's constructor, so FUNC replaces OPER as the final type.
            base.type = MarkType.FUNC;
        }
    }

    /// <summary>
    /// 且运算，左右操作数为BOOL类型
    /// </summary>
    public sealed class AND : Operator
    {
        public AND()
        {
            this.value = "AND";
            this.factorCount = 2;
            this.priority = 0;
        }

        public override Parameter CalCulate(params Parameter[] pars)
        {
            // operName is set before branching, so an error result still carries "AND". An
            // enclosing operator's GetErrorMessage can then report "AND的结果…" for it.
            Parameter returnPara = new Parameter();
            returnPara.operName = "AND";
            if (pars[0].type == ParaType.BOOL && pars[1].type == ParaType.BOOL)
            {
                bool boolLeft, boolRight;
                // bool.TryParse accepts "True" and "False" in any letter case, which matches the
                // bool.ToString output written back here. If either value fails to parse, only
                // operName is set on the result.
                if (bool.TryParse(pars[0].value, out boolLeft) && bool.TryParse(pars[1].value, out boolRight))
                {
                    returnPara.type = ParaType.BOOL;
                    returnPara.value = (boolLeft && boolRight).ToString();
                }
            }
            else
            {
                // Lists a line for each operand that is not BOOL, then the line "不能AND", and
                // returns the whole text as the ERROR value.
                StringBuilder sb = new StringBuilder();
                GetErrorMessage(pars[0], ParaType.BOOL, sb);
                GetErrorMessage(pars[1], ParaType.BOOL, sb);
                sb.AppendLine("不能AND");
                returnPara.type = ParaType.ERROR;
                returnPara.value = sb.ToString();
            }

            return returnPara;
        }
    }

    /// <summary>
    /// 或运算，左右操作数为BOOL类型
    /// </summary>
    public sealed class OR : Operator
    {
        public OR()
        {
            this.value = "OR";
            this.factorCount = 2;
            this.priority = 0;
        }

        public override Parameter CalCulate(params Parameter[] pars)
        {
            // Same shape as AND: both operands must be BOOL and parse with bool.TryParse, and any
            // other type pair yields ERROR with a per-operand explanation.
            Parameter returnPara = new Parameter();
            returnPara.operName = "OR";
            if (pars[0].type == ParaType.BOOL && pars[1].type == ParaType.BOOL)
            {
                bool boolLeft, boolRight;
                if (bool.TryParse(pars[0].value, out boolLeft) && bool.TryParse(pars[1].value, out boolRight))
                {
                    returnPara.type = ParaType.BOOL;
                    returnPara.value = (boolLeft || boolRight).ToString();
                }
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                GetErrorMessage(pars[0], ParaType.BOOL, sb);
                GetErrorMessage(pars[1], ParaType.BOOL, sb);
                sb.AppendLine("不能OR");
                returnPara.type = ParaType.ERROR;
                returnPara.value = sb.ToString();
            }

            return returnPara;
        }
    }

    /// <summary>
    /// 小于运算。左右操作数必须同时为STRING类型或者同时为NUMBER类型。
    /// 比较STRING类型时，使用字符串的字典排序方法，这与VD的比较是不一样的。
    /// </summary>
    public sealed class LESS : Operator
    {
        public LESS()
        {
            this.value = "<";
            this.factorCount = 2;
            this.priority = 10;
        }

        public override Parameter CalCulate(params Parameter[] pars)
        {
            Parameter returnPara = new Parameter();
            returnPara.operName = "<";
            // Strings are ordered with string.CompareTo, which is culture-sensitive. The result is
            // True only when CompareTo returns -1.
            if (pars[0].type == ParaType.STRING && pars[1].type == ParaType.STRING)
            {
                string left = pars[0].value;
                string right = pars[1].value;
                returnPara.type = ParaType.BOOL;
                returnPara.value = (left.CompareTo(right) == -1).ToString();
            }
            else if (pars[0].type == ParaType.NUM && pars[1].type == ParaType.NUM)
            {
                double doubleLeft, doubleRight;
                // Both NUM values must parse. If either fails, type and value are left as the new
                // Parameter set them, with only operName filled.
                if (double.TryParse(pars[0].value, out doubleLeft) && double.TryParse(pars[1].value, out doubleRight))
                {
                    returnPara.type = ParaType.BOOL;
                    returnPara.value = (doubleLeft < doubleRight).ToString();
                }
            }
            else
            {
                // Any other pair, including mixed STRING and NUM, reports the actual type of both
                // operands followed by "不能<".
                StringBuilder sb = new StringBuilder();
                GetErrorMessage(pars[0], sb);
                GetErrorMessage(pars[1], sb);
                sb.AppendLine("不能<");
                returnPara.type = ParaType.ERROR;
                returnPara.value = sb.ToString();
            }

            return returnPara;
        }
    }


    /// <summary>
    /// 小于等于运算。左右操作数必须同时为STRING类型或者同时为NUMBER类型。
    /// 比较STRING类型时，使用字符串的字典排序方法，这与VD的比较是不一样的。
    /// </summary>
    public sealed class LESSEQ : Operator
    {
        public LESSEQ()
        {
            this.value = "<=";
            this.factorCount = 2;
            this.priority = 10;
        }

        public override Parameter CalCulate(params Parameter[] pars)
        {
            Parameter returnPara = new Parameter();
            returnPara.operName = "<=";
            if (pars[0].type == ParaType.STRING && pars[1].type == ParaType.STRING)
            {
                string left = pars[0].value;
                string right = pars[1].value;
                returnPara.type = ParaType.BOOL;
                // True unless CompareTo returns 1, so equal strings give True.
                returnPara.value = (left.CompareTo(right) == 1 ? false : true).ToString();
            }
            else if (pars[0].type == ParaType.NUM && pars[1].type == ParaType.NUM)
            {
                double doubleLeft, doubleRight;
                if (double.TryParse(pars[0].value, out doubleLeft) && double.TryParse(pars[1].value, out doubleRight))
                {
                    returnPara.type = ParaType.BOOL;
                    // Numeric branch mirrors LESS, with <= on the parsed doubles.
                    returnPara.value = (doubleLeft <= doubleRight).ToString();
                }
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                GetErrorMessage(pars[0], sb);
                GetErrorMessage(pars[1], sb);
                sb.AppendLine("不能<=");
                returnPara.type = ParaType.ERROR;
                returnPara.value = sb.ToString();
            }

            return returnPara;
        }
    }

    /// <summary>
    /// 大于运算。左右操作数必须同时为STRING类型或者同时为NUMBER类型。
    /// 比较STRING类型时，使用字符串的字典排序方法，这与VD的比较是不一样的。
    /// </summary>
    public sealed class BIG : Operator
    {
        public BIG()
        {
            this.value = ">";
            this.factorCount = 2;
            this.priority = 10;
        }

        public override Parameter CalCulate(params Parameter[] pars)
        {
            Parameter returnPara = new Parameter();
            returnPara.operName = ">";
            if (pars[0].type == ParaType.STRING && pars[1].type == ParaType.STRING)
            {
                string left = pars[0].value;
                string right = pars[1].value;
                returnPara.type = ParaType.BOOL;
                // True only when CompareTo returns 1, so equal strings give False.
                returnPara.value = (left.CompareTo(right) == 1 ? true : false).ToString();
            }
            else if (pars[0].type == ParaType.NUM && pars[1].type == ParaType.NUM)
            {
                double doubleLeft, doubleRight;
                if (double.TryParse(pars[0].value, out doubleLeft) && double.TryParse(pars[1].value, out doubleRight))
                {
                    returnPara.type = ParaType.BOOL;
                    returnPara.value = (doubleLeft > doubleRight).ToString();
                }
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                GetErrorMessage(pars[0], sb);
                GetErrorMessage(pars[1], sb);
                sb.AppendLine("不能>");
                returnPara.type = ParaType.ERROR;
                returnPara.value = sb.ToString();
            }

            return returnPara;
        }
    }

    /// <summary>
    /// 大于等于运算。左右操作数必须同时为STRING类型或者同时为NUMBER类型。
    /// 比较STRING类型时，使用字符串的字典排序方法，这与VD的比较是不一样的。
    /// </summary>
    public sealed class BIGEQ : Operator
    {
        public BIGEQ()
        {
            this.value = ">=";
            this.factorCount = 2;
            this.priority = 10;
        }

        public override Parameter CalCulate(params Parameter[] pars)
        {
            Parameter returnPara = new Parameter();
            returnPara.operName = ">=";
            if (pars[0].type == ParaType.STRING && pars[1].type == ParaType.STRING)
            {
                string left = pars[0].value;
                string right = pars[1].value;
                returnPara.type = ParaType.BOOL;
                // True unless CompareTo returns -1, so equal strings give True.
                returnPara.value = (left.CompareTo(right) == -1 ? false : true).ToString();
            }
            else if (pars[0].type == ParaType.NUM && pars[1].type == ParaType.NUM)
            {
                double doubleLeft, doubleRight;
                if (double.TryParse(pars[0].value, out doubleLeft) && double.TryParse(pars[1].value, out doubleRight))
                {
                    returnPara.type = ParaType.BOOL;
                    returnPara.value = (doubleLeft >= doubleRight).ToString();
                }
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                GetErrorMessage(pars[0], sb);
                GetErrorMessage(pars[1], sb);
                sb.AppendLine("不能>=");
                returnPara.type = ParaType.ERROR;
                returnPara.value = sb.ToString();
            }

            return returnPara;
        }
    }

    /// <summary>
    /// 相等运算。左右操作数必须同时为NUMBER类型，或者同时为STRING类型，这与VD的比较是不一样的。
    /// </summary>
    public sealed class EQ : Operator
    {
        public EQ()
        {
            this.value = "=";
            this.factorCount = 2;
            this.priority = 10;
        }

        public override Parameter CalCulate(params Parameter[] pars)
        {
            Parameter returnPara = new Parameter();
            returnPara.operName = "=";
            if (pars[0].type == ParaType.STRING && pars[1].type == ParaType.STRING)
            {
                string left = pars[0].value;
                string right = pars[1].value;
                returnPara.type = ParaType.BOOL;
                // Strings compare with ordinal == here, not CompareTo. Numbers compare as parsed
                // doubles, so "1" and "1.0" are equal as NUM but not as STRING.
                returnPara.value = (left == right).ToString();
            }
            else if (pars[0].type == ParaType.NUM && pars[1].type == ParaType.NUM)
            {
                double doubleLeft, doubleRight;
                if (double.TryParse(pars[0].value, out doubleLeft) && double.TryParse(pars[1].value, out doubleRight))
                {
                    returnPara.type = ParaType.BOOL;
                    returnPara.value = (doubleLeft == doubleRight).ToString();
                }
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                GetErrorMessage(pars[0], sb);
                GetErrorMessage(pars[1], sb);
                sb.AppendLine("不能=");
                returnPara.type = ParaType.ERROR;
                returnPara.value = sb.ToString();
            }

            return returnPara;
        }
    }


    /// <summary>
    /// 不等运算。左右操作数必须同时为NUMBER类型，或者同时为STRING类型，这与VD的比较是不一样的。
    /// </summary>
    public sealed class NOTEQ : Operator
    {
        public NOTEQ()
        {
            this.value = "<>";
            this.factorCount = 2;
            this.priority = 10;
        }

        public override Parameter CalCulate(params Parameter[] pars)
        {
            Parameter returnPara = new Parameter();
            returnPara.operName = "<>";
            if (pars[0].type == ParaType.STRING && pars[1].type == ParaType.STRING)
            {
                string left = pars[0].value;
                string right = pars[1].value;
                returnPara.type = ParaType.BOOL;
                // Exact negation of EQ for strings, using ordinal !=.
                returnPara.value = (left != right).ToString();
            }
            else if (pars[0].type == ParaType.NUM && pars[1].type == ParaType.NUM)
            {
                double doubleLeft, doubleRight;
                if (double.TryParse(pars[0].value, out doubleLeft) && double.TryParse(pars[1].value, out doubleRight))
                {
                    returnPara.type = ParaType.BOOL;
                    // Parsed doubles compare with !=. If either value fails to parse, the result
                    // carries no type or value.
                    returnPara.value = (doubleLeft != doubleRight).ToString();
                }
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                GetErrorMessage(pars[0], sb);
                GetErrorMessage(pars[1], sb);
                sb.AppendLine("不能<>");
                returnPara.type = ParaType.ERROR;
                returnPara.value = sb.ToString();
            }

            return returnPara;
        }
    }


    /// <summary>
    /// Contain关键字。左右操作数必须同时为字符类型，这与VD的Like操作符含义是类似的。
    /// </summary>
    public sealed class CONTAIN : Operator
    {
        public CONTAIN()
        {
            this.value = "CONTAIN";
            this.factorCount = 2;
            this.priority = 10;
        }

        public override Parameter CalCulate(params Parameter[] pars)
        {
            Parameter returnPara = new Parameter();
            returnPara.operName = "CONTAIN";
            if (pars[0].type == ParaType.STRING && pars[1].type == ParaType.STRING)
            {
                string left = pars[0].value;
                string right = pars[1].value;
                returnPara.type = ParaType.BOOL;
                // string.Contains is ordinal and case-sensitive, so an empty right operand gives
                // True for any left string.
                returnPara.value = (left.Contains(right)).ToString();
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                GetErrorMessage(pars[0], sb);
                GetErrorMessage(pars[1], sb);
                sb.AppendLine("不能CONTAIN");
                returnPara.type = ParaType.ERROR;
                returnPara.value = sb.ToString();
            }

            return returnPara;
        }
    }


    /// <summary>
    /// NotContain关键字。左右操作数必须同时为字符类型，这与VD的NotLike操作符含义是类似的。
    /// </summary>
    public sealed class NOTCONTAIN : Operator
    {
        public NOTCONTAIN()
        {
            this.value = "NOTCONTAIN";
            this.factorCount = 2;
            this.priority = 10;
        }

        public override Parameter CalCulate(params Parameter[] pars)
        {
            Parameter returnPara = new Parameter();
            returnPara.operName = "NOTCONTAIN";
            if (pars[0].type == ParaType.STRING && pars[1].type == ParaType.STRING)
            {
                string left = pars[0].value;
                string right = pars[1].value;
                returnPara.type = ParaType.BOOL;
                // Negation of CONTAIN, so an empty right operand gives False.
                returnPara.value = (!left.Contains(right)).ToString();
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                GetErrorMessage(pars[0], sb);
                GetErrorMessage(pars[1], sb);
                sb.AppendLine("不能NOTCONTAIN");
                returnPara.type = ParaType.ERROR;
                returnPara.value = sb.ToString();
            }

            return returnPara;
        }
    }


    /// <summary>
    /// 加法运算。左右操作数必须同时为NUMBER类型或者日期类型，这与VD的类似操作不成立的。
    /// 字符串操作数会尝试按日期解析后与数值相加。
    /// </summary>
    public sealed class ADD : Operator
    {
        /// <summary>
        /// Exact formats tried only after DateTime.TryParse fails; the null provider means the
        /// current culture. They let compact digit forms parse, such as a bare four-digit year or
        /// yyyyMMdd digits. A bare year resolves to the first day of that year.
        /// </summary>
        private string[] dateFormat = { "yyyy", "yyyyM", "yyyyMM", "yyyyMMdd", "yyyy-MM-dd", "yyyy-M-d", "yyyy/MM/dd", "yyyy/M/d" };

        public ADD()
        {
            this.value = "+";
            this.factorCount = 2;
            this.priority = 20;
        }

        public override Parameter CalCulate(params Parameter[] pars)
        {
            Parameter returnPara = new Parameter();
            returnPara.operName = "+";
            // DATETIME plus NUM adds possibly fractional days, so 1.5 moves the date forward 36
            // hours. The result is DateTime.ToString in the current culture. If either side fails
            // to parse, type and value are left unset.
            if (pars[0].type == ParaType.DATETIME && pars[1].type == ParaType.NUM)
            {
                DateTime dateLeft;
                double dateNumber;
                if (DateTime.TryParse(pars[0].value, out dateLeft) && double.TryParse(pars[1].value, out dateNumber))
                {
                    returnPara.type = ParaType.DATETIME;
                    returnPara.value = dateLeft.AddDays(dateNumber).ToString();
                }
            }
            else if (pars[0].type == ParaType.NUM && pars[1].type == ParaType.DATETIME)
            {
                // Operand order does not matter here: NUM plus DATETIME gives the same shifted
                // date as the branch above.
                DateTime dateRight;
                double dateNumber;
                if (double.TryParse(pars[0].value, out dateNumber) && DateTime.TryParse(pars[1].value, out dateRight))
                {
                    returnPara.type = ParaType.DATETIME;
                    returnPara.value = dateRight.AddDays(dateNumber).ToString();
                }
            }
            else if (pars[0].type == ParaType.NUM && pars[1].type == ParaType.NUM)
            {
                //pars[0].value 为 NULL时
                if (string.IsNullOrEmpty(pars[0].value) && string.IsNullOrEmpty(pars[1].value))
                {
                    // When both values are empty, the result is NUM with no value.
                    returnPara.type = ParaType.NUM;
                }
                else
                {
                    // An empty side counts as 0. A non-empty value that fails to parse also ends
                    // up 0, because double.TryParse writes 0 to its out argument on failure.
                    // Example: "" + "2.5" gives "2.5000000000".
                    double doubleLeft = 0;
                    double doubleRight = 0;
                    if (string.IsNullOrEmpty(pars[0].value))
                        doubleLeft = 0;
                    else
                        double.TryParse(pars[0].value, out doubleLeft);
                    if (string.IsNullOrEmpty(pars[1].value))
                        doubleRight = 0;
                    else
                        double.TryParse(pars[1].value, out doubleRight);

                    returnPara.type = ParaType.NUM;
                    // "F10" writes ten decimal places, so 1 + 2 gives "3.0000000000", with the
                    // current culture's decimal separator.
                    returnPara.value = (doubleLeft + doubleRight).ToString("F10");
                }
                // When the left operand carries a series, the first 10 characters of each left key
                // become a prefix. The first right key, in enumeration order, that starts with the
                // prefix supplies the right value, and the sum is stored under the prefix.
                // Example: left {"0123456789-a": 2} and right {"0123456789-b": 3} give
                // {"0123456789": 5}.
                if (pars[0].valueDict != null && pars[0].valueDict.Count > 0)
                {
                    Dictionary<string, double> tmpvalueDict = new Dictionary<string, double>();
                    foreach (string keystr in pars[0].valueDict.Keys)
                    {
                        // Substring throws ArgumentOutOfRangeException for left keys shorter than
                        // 10 characters. pars[1].valueDict is read here without a null check, so
                        // the right side needs a series whenever the left has one.
                        string tmpkeystr = keystr.Substring(0, 10);
                        double left = pars[0].valueDict[keystr];
                        // Left keys with no matching right key are dropped from the result. Left
                        // keys that share a prefix write to the same entry, and the later one
                        // wins.
                        foreach (string key in pars[1].valueDict.Keys)
                        {
                            if (key.StartsWith(tmpkeystr))
                            {
                                double right = pars[1].valueDict[key];
                                // double.MinValue marks a missing point and overrides the
                                // arithmetic, so MinValue plus 3 stays MinValue rather than
                                // becoming a large negative number.
                                if (left == double.MinValue || right == double.MinValue)
                                    tmpvalueDict[tmpkeystr] = double.MinValue;
                                else
                                    tmpvalueDict[tmpkeystr] = left + right;
                                break;
                            }
                        }
                    }
                    // The series is attached next to the scalar value computed above, and type is
                    // set to NUM again.
                    returnPara.valueDict = tmpvalueDict;
                    returnPara.type = ParaType.NUM;
                }
            }
            else if (pars[0].type == ParaType.STRING && pars[1].type == ParaType.NUM)
            {
                DateTime dateLeft;
                double dateNumber;
                // A STRING left operand is read as a date, first with DateTime.TryParse and then
                // against dateFormat. Example: yyyyMMdd-style digits plus 7 give a DATETIME one
                // week later. A string that is not a date yields ERROR.
                if ((DateTime.TryParse(pars[0].value, out dateLeft) || DateTime.TryParseExact(pars[0].value, dateFormat, null, System.Globalization.DateTimeStyles.None, out dateLeft)) && double.TryParse(pars[1].value, out dateNumber))
                {
                    returnPara.type = ParaType.DATETIME;
                    returnPara.value = dateLeft.AddDays(dateNumber).ToString();
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    GetErrorMessage(pars[0], sb);
                    GetErrorMessage(pars[1], sb);
                    sb.AppendLine("不能+");
                    returnPara.type = ParaType.ERROR;
                    returnPara.value = sb.ToString();
                }
            }
            else if (pars[0].type == ParaType.NUM && pars[1].type == ParaType.STRING)
            {
                double dateNumber;
                DateTime dateRight;
                // Mirror of the branch above with the number on the left. Both the number and the
                // date string must parse, or the result is ERROR.
                if (double.TryParse(pars[0].value, out dateNumber) && (DateTime.TryParse(pars[1].value, out dateRight) || DateTime.TryParseExact(pars[1].value, dateFormat, null, System.Globalization.DateTimeStyles.None, out dateRight)))
                {
                    returnPara.type = ParaType.DATETIME;
                    returnPara.value = dateRight.AddDays(dateNumber).ToString();
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    GetErrorMessage(pars[0], sb);
                    GetErrorMessage(pars[1], sb);
                    sb.AppendLine("不能+");
                    returnPara.type = ParaType.ERROR;
                    returnPara.value = sb.ToString();
                }
            }
            else if (pars[0].type == ParaType.DATETIME && pars[1].type == ParaType.DATETIME)
            {
                StringBuilder sb = new StringBuilder();
                // DATETIME plus DATETIME gets a fixed explanatory message instead of the
                // per-operand type lines.
                sb.AppendLine("日期类型指标之间只支持相减运算，其他运算不支持。");
                returnPara.type = ParaType.ERROR;
                returnPara.value = sb.ToString();
            }
            else
            {
                // Remaining pairs, for example BOOL with NUM, report both operands' actual types
                // and then "不能+".
                StringBuilder sb = new StringBuilder();
                GetErrorMessage(pars[0], sb);
                GetErrorMessage(pars[1], sb);
                sb.AppendLine("不能+");
                returnPara.type = ParaType.ERROR;
                returnPara.value = sb.ToString();
            }

            return returnPara;
        }
    }

    /// <summary>
    /// 减法运算。左右操作数必须同时为NUMBER类型或者日期类型。
    /// 1、左右两个操作数均为日期，则结果为两个日期之间的天数差。
    /// 2、左操作数为日期，右操作数为数值，则结果为指定日期减去几天的日期。
    /// </summary>
    public sealed class SUB : Operator
    {
        /// <summary>
        /// Same fallback formats as ADD; see the note on ADD.dateFormat.
        /// </summary>
        private string[] dateFormat = { "yyyy", "yyyyM", "yyyyMM", "yyyyMMdd", "yyyy-MM-dd", "yyyy-M-d", "yyyy/MM/dd", "yyyy/M/d" };

        public SUB()
        {
            this.value = "-";
            this.factorCount = 2;
            this.priority = 20;
        }

        public override Parameter CalCulate(params Parameter[] pars)
        {
            Parameter returnPara = new Parameter();
            returnPara.operName = "-";
            if (pars[0].type == ParaType.DATETIME && pars[1].type == ParaType.NUM)
            {
                DateTime dateLeft;
                double dateNumber;
                // Subtracts days by adding the negated number, so 2 moves the date back 48 hours.
                // A parse failure leaves type and value unset.
                if (DateTime.TryParse(pars[0].value, out dateLeft) && double.TryParse(pars[1].value, out dateNumber))
                {
                    returnPara.type = ParaType.DATETIME;
                    returnPara.value = dateLeft.AddDays(-1 * dateNumber).ToString();
                }
            }
            else if (pars[0].type == ParaType.DATETIME && pars[1].type == ParaType.DATETIME)
            {
                DateTime dateLeft, dateRight;
                // Two dates give their difference in days as TotalDays, which can be fractional:
                // two instants 36 hours apart give "1.5". The result is negative when the left
                // date is earlier.
                if (DateTime.TryParse(pars[0].value, out dateLeft) && DateTime.TryParse(pars[1].value, out dateRight))
                {
                    returnPara.type = ParaType.NUM;
                    returnPara.value = (dateLeft - dateRight).TotalDays.ToString();
                }
            }
            else if (pars[0].type == ParaType.DATETIME && pars[1].type == ParaType.STRING)
            {
                DateTime dateLeft, dateRight;
                // In mixed DATETIME and STRING, each side is tried with TryParse and then with
                // dateFormat, the DATETIME side included. The result is a day count, as for two
                // DATETIME operands.
                if ((DateTime.TryParse(pars[0].value, out dateLeft) || DateTime.TryParseExact(pars[0].value, dateFormat, null, System.Globalization.DateTimeStyles.None, out dateLeft)) &&
                    (DateTime.TryParse(pars[1].value, out dateRight) || DateTime.TryParseExact(pars[1].value, dateFormat, null, System.Globalization.DateTimeStyles.None, out dateRight)))
                {
                    returnPara.type = ParaType.NUM;
                    returnPara.value = (dateLeft - dateRight).TotalDays.ToString();
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    GetErrorMessage(pars[0], sb);
                    GetErrorMessage(pars[1], sb);
                    sb.AppendLine("不能-");
                    returnPara.type = ParaType.ERROR;
                    returnPara.value = sb.ToString();
                }
            }
            else if (pars[0].type == ParaType.STRING && pars[1].type == ParaType.DATETIME)
            {
                DateTime dateLeft, dateRight;
                // Mirror of the branch above with the STRING on the left.
                if ((DateTime.TryParse(pars[0].value, out dateLeft) || DateTime.TryParseExact(pars[0].value, dateFormat, null, System.Globalization.DateTimeStyles.None, out dateLeft)) &&
                    (DateTime.TryParse(pars[1].value, out dateRight) || DateTime.TryParseExact(pars[1].value, dateFormat, null, System.Globalization.DateTimeStyles.None, out dateRight)))
                {
                    returnPara.type = ParaType.NUM;
                    returnPara.value = (dateLeft - dateRight).TotalDays.ToString();
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    GetErrorMessage(pars[0], sb);
                    GetErrorMessage(pars[1], sb);
                    sb.AppendLine("不能-");
                    returnPara.type = ParaType.ERROR;
                    returnPara.value = sb.ToString();
                }
            }
            else if (pars[0].type == ParaType.STRING && pars[1].type == ParaType.STRING)
            {
                DateTime dateLeft, dateRight;
                // Two strings subtract only when both read as dates, giving a day count. Any other
                // pair of strings yields ERROR.
                if ((DateTime.TryParse(pars[0].value, out dateLeft) || DateTime.TryParseExact(pars[0].value, dateFormat, null, System.Globalization.DateTimeStyles.None, out dateLeft)) &&
                    (DateTime.TryParse(pars[1].value, out dateRight) || DateTime.TryParseExact(pars[1].value, dateFormat, null, System.Globalization.DateTimeStyles.None, out dateRight)))
                {
                    returnPara.type = ParaType.NUM;
                    returnPara.value = (dateLeft - dateRight).TotalDays.ToString();
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    GetErrorMessage(pars[0], sb);
                    GetErrorMessage(pars[1], sb);
                    sb.AppendLine("不能-");
                    returnPara.type = ParaType.ERROR;
                    returnPara.value = sb.ToString();
                }
            }
            else if (pars[0].type == ParaType.NUM && pars[1].type == ParaType.NUM)
            {
                //pars[0].value 为 NULL时
                if (string.IsNullOrEmpty(pars[0].value) && string.IsNullOrEmpty(pars[1].value))
                {
                    // Same empty-value rules as ADD: both empty gives NUM with no value, and one
                    // empty side counts as 0.
                    returnPara.type = ParaType.NUM;
                }
                else
                {
                    double doubleLeft = 0, doubleRight = 0;
                    if (string.IsNullOrEmpty(pars[0].value))
                        doubleLeft = 0;
                    else
                        double.TryParse(pars[0].value, out doubleLeft);
                    if (string.IsNullOrEmpty(pars[1].value))
                        doubleRight = 0;
                    else
                        double.TryParse(pars[1].value, out doubleRight);

                    returnPara.type = ParaType.NUM;
                    // The order is left minus right: "5" - "" gives "5.0000000000".
                    returnPara.value = (doubleLeft - doubleRight).ToString("F10");
                }
                // Series handling matches ADD, storing left minus right under the 10-character
                // prefix, with double.MinValue propagated.
                if (pars[0].valueDict != null && pars[0].valueDict.Count > 0)
                {
                    Dictionary<string, double> tmpvalueDict = new Dictionary<string, double>();
                    foreach (string keystr in pars[0].valueDict.Keys)
                    {
                        string tmpkeystr = keystr.Substring(0, 10);
                        double left = pars[0].valueDict[keystr];
                        foreach (string key in pars[1].valueDict.Keys)
                        {
                            if (key.StartsWith(tmpkeystr))
                            {
                                double right = pars[1].valueDict[key];
                                if (left == double.MinValue || right == double.MinValue)
                                    tmpvalueDict[tmpkeystr] = double.MinValue;
                                else
                                    tmpvalueDict[tmpkeystr] = left - right;
                                break;
                            }
                        }
                    }
                    returnPara.valueDict = tmpvalueDict;
                    returnPara.type = ParaType.NUM;
                }
            }
            else if (pars[0].type == ParaType.NUM && pars[1].type == ParaType.DATETIME)
            {
                DateTime dateRight;
                double dateNumber;
                // Gives the same result as DATETIME minus NUM: the date moved back by the number,
                // regardless of operand order.
                if (double.TryParse(pars[0].value, out dateNumber) && DateTime.TryParse(pars[1].value, out dateRight))
                {
                    returnPara.type = ParaType.DATETIME;
                    returnPara.value = dateRight.AddDays(-1 * dateNumber).ToString();
                }
            }
            else if (pars[0].type == ParaType.NULL && pars[1].type == ParaType.NUM)
            {
                double doubleRight;
                // A NULL left side is treated as 0, so NULL - 4 gives "-4.0000000000". NUM minus
                // NULL does not match this branch and falls through to ERROR.
                if (double.TryParse(pars[1].value, out doubleRight))
                {
                    returnPara.type = ParaType.NUM;
                    returnPara.value = (0 - doubleRight).ToString("F10");
                }
            }
            else
            {
                // Remaining pairs, for example NUM minus STRING, report both operands' actual
                // types and then "不能-".
                StringBuilder sb = new StringBuilder();
                GetErrorMessage(pars[0], sb);
                GetErrorMessage(pars[1], sb);
                sb.AppendLine("不能-");
                returnPara.type = ParaType.ERROR;
                returnPara.value = sb.ToString();
            }

            return returnPara;
        }
    }


    /// <summary>
    /// 左右操作数必须同时为NUMBER类型，这与VD的类似操作不成立的。
    /// 后续版本有可能会加入更多的支持。
    /// </summary>
    public sealed class MUL : Operator
    {
        public MUL()
        {
            this.value = "*";
            this.factorCount = 2;
            this.priority = 30;
        }

        public override Parameter CalCulate(params Parameter[] pars)
        {
            Parameter returnPara = new Parameter();
            returnPara.operName = "*";
            if (pars[0].type == ParaType.NUM && pars[1].type == ParaType.NUM)
            {
                //pars[0].value 为 NULL时
                if (string.IsNullOrEmpty(pars[0].value) || string.IsNullOrEmpty(pars[1].value))
                {
                    // Unlike + and -, an empty value on either side makes the scalar result NUM
                    // with no value, instead of treating the empty side as 0.
                    returnPara.type = ParaType.NUM;
                }
                else
                {
                    double doubleLeft = 0, doubleRight = 0;
                    double.TryParse(pars[0].value, out doubleLeft);
                    // A non-empty value that fails to parse becomes 0, since TryParse writes 0 on
                    // failure. Example: "2.5" * "4" gives "10.0000000000".
                    double.TryParse(pars[1].value, out doubleRight);

                    returnPara.type = ParaType.NUM;
                    returnPara.value = (doubleLeft * doubleRight).ToString("F10");
                }
                // Series multiply entry by entry under the same prefix-matching and
                // double.MinValue rules as ADD.
                if (pars[0].valueDict != null && pars[0].valueDict.Count > 0)
                {
                    Dictionary<string, double> tmpvalueDict = new Dictionary<string, double>();
                    foreach (string keystr in pars[0].valueDict.Keys)
                    {
                        string tmpkeystr = keystr.Substring(0, 10);
                        double left = pars[0].valueDict[keystr];
                        foreach (string key in pars[1].valueDict.Keys)
                        {
                            if (key.StartsWith(tmpkeystr))
                            {
                                double right = pars[1].valueDict[key];
                                if (left == double.MinValue || right == double.MinValue)
                                    tmpvalueDict[tmpkeystr] = double.MinValue;
                                else
                                    tmpvalueDict[tmpkeystr] = left * right;
                                break;
                            }
                        }
                    }
                    returnPara.valueDict = tmpvalueDict;
                    returnPara.type = ParaType.NUM;
                }
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                GetErrorMessage(pars[0], sb);
                GetErrorMessage(pars[1], sb);
                sb.AppendLine("不能*");
                returnPara.type = ParaType.ERROR;
                returnPara.value = sb.ToString();
            }

            return returnPara;
        }
    }


    /// <summary>
    /// 除运算。左右操作数必须同时为NUMBER类型，这与VD的类似操作不成立的。
    /// 后续版本有可能会加入更多的支持。
    /// 这其中有一个问题是，VD的/操作符只给出一位小数，而心里和这个计算都会有很多。
    /// </summary>
    public sealed class DIV : Operator
    {
        public DIV()
        {
            this.value = "/";
            this.factorCount = 2;
            this.priority = 30;
        }

        public override Parameter CalCulate(params Parameter[] pars)
        {
            Parameter returnPara = new Parameter();
            returnPara.operName = "/";
            // The left operand may also be of type NULL. An empty value on either side leaves the
            // result as NUM with no value.
            if ((pars[0].type == ParaType.NULL || pars[0].type == ParaType.NUM) && pars[1].type == ParaType.NUM)
            {
                //pars[0].value 为 NULL时
                if (string.IsNullOrEmpty(pars[0].value) || string.IsNullOrEmpty(pars[1].value))
                {
                    returnPara.type = ParaType.NUM;
                }
                else
                {
                    double doubleLeft = 0, doubleRight = 0;
                    double.TryParse(pars[0].value, out doubleLeft);
                    double.TryParse(pars[1].value, out doubleRight);

                    returnPara.type = ParaType.NUM;
                    // A zero divisor leaves value unset while type is already NUM. Example: 1 / 3
                    // gives "0.3333333333".
                    if (doubleRight != 0)
                        returnPara.value = (doubleLeft / doubleRight).ToString("F10");
                }
                if (pars[0].valueDict != null && pars[0].valueDict.Count > 0)
                {
                    Dictionary<string, double> tmpvalueDict = new Dictionary<string, double>();
                    foreach (string keystr in pars[0].valueDict.Keys)
                    {
                        string tmpkeystr = keystr.Substring(0, 10);
                        double left = pars[0].valueDict[keystr];
                        foreach (string key in pars[1].valueDict.Keys)
                        {
                            if (key.StartsWith(tmpkeystr))
                            {
                                double right = pars[1].valueDict[key];
                                // In the series, a zero right entry produces the double.MinValue
                                // marker, the same as a missing point.
                                if (right == 0 || left == double.MinValue || right == double.MinValue)
                                    tmpvalueDict[tmpkeystr] = double.MinValue;
                                else
                                    tmpvalueDict[tmpkeystr] = left / right;
                                break;
                            }
                        }
                    }
                    returnPara.valueDict = tmpvalueDict;
                    returnPara.type = ParaType.NUM;
                }
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                GetErrorMessage(pars[0], sb);
                GetErrorMessage(pars[1], sb);
                sb.AppendLine("不能/");
                returnPara.type = ParaType.ERROR;
                returnPara.value = sb.ToString();
            }

            return returnPara;
        }
    }

    /// <summary>
    /// 幂次运算。左右操作数必须同时为NUMBER类型，这与VD的类似操作不成立的。
    /// 后续版本有可能会加入更多的支持。
    /// </summary>
    public sealed class Pow : Operator
    {
        public Pow()
        {
            this.value = "^";
            this.factorCount = 2;
            this.priority = 40;
        }

        public override Parameter CalCulate(params Parameter[] pars)
        {
            Parameter returnPara = new Parameter();
            returnPara.operName = "^";
            if (pars[0].type == ParaType.NUM && pars[1].type == ParaType.NUM)
            {
                double doubleLeft, doubleRight;
                // Both values must parse. If either fails, no scalar type or value is set, and the
                // series step below still runs on its own checks.
                if (double.TryParse(pars[0].value, out doubleLeft) && double.TryParse(pars[1].value, out doubleRight))
                {
                    returnPara.type = ParaType.NUM;

                    // A negative base with a non-integer exponent is raised by its absolute value
                    // and the sign is put back on the result. For example, -8 ^ (1/3) gives -2
                    // instead of NaN, and -2 ^ 2 gives 4. The result uses plain ToString, not "F10".
                    if (doubleLeft < 0 && doubleRight != Math.Floor(doubleRight))
                        returnPara.value = (-Math.Pow(-doubleLeft, doubleRight)).ToString();
                    else
                        returnPara.value = Math.Pow(doubleLeft, doubleRight).ToString();
                }
                // The series path uses only the scalar exponent from pars[1].value for every left
                // entry; any right series is not read. If that value does not parse, no series is
                // produced.
                if (pars[0].valueDict != null && pars[0].valueDict.Count > 0 && double.TryParse(pars[1].value, out doubleRight))
                {
                    Dictionary<string, double> tmpvalueDict = new Dictionary<string, double>();
                    foreach (string keystr in pars[0].valueDict.Keys)
                    {
                        string tmpkeystr = keystr.Substring(0, 10);
                        double left = pars[0].valueDict[keystr];
                        // A double.MinValue marker passes through unchanged instead of being
                        // raised to the power.
                        if (left == double.MinValue)
                            tmpvalueDict[tmpkeystr] = double.MinValue;
                        else
                        {
                            // Same sign rule as the scalar result: -27 with exponent 1/3 gives -3.
                            if (left < 0 && doubleRight != Math.Floor(doubleRight))
                                tmpvalueDict[tmpkeystr] = -Math.Pow(-left, doubleRight);
                            else
                                tmpvalueDict[tmpkeystr] = Math.Pow(left, doubleRight);
                        }
                    }
                    returnPara.valueDict = tmpvalueDict;
                    returnPara.type = ParaType.NUM;
                }
            }
            else
            {
                // Any non-NUM operand reports both operands' actual types and then "不能^".
                StringBuilder sb = new StringBuilder();
                GetErrorMessage(pars[0], sb);
                GetErrorMessage(pars[1], sb);
                sb.AppendLine("不能^");
                returnPara.type = ParaType.ERROR;
                returnPara.value = sb.ToString();
            }

            return returnPara;
        }
    }
}
