/*
 * Turns a formula string into a tree of ExpTreeNode objects and evaluates that tree in several
 * modes. GetMarks scans the text into Mark tokens, ValidateMarks checks each token against its
 * immediate neighbours and the parenthesis totals, and GetRoot folds the tokens into a tree on a
 * stack by operator priority, calling BackTrackingByRP at each closing parenthesis and
 * BackTrackingByComma at separating commas. Recursive walkers then evaluate the tree, either with
 * placeholder indicator values to learn the result type (ValidateCalculate,
 * ValidateCalculateForQuote) or with real or supplied values (the Calculate overloads,
 * CalculateForFinacial, CalculateForQuote). Validate, ValidateForQuote, GetParameterType and
 * GetRoot(string) store the built tree in root, which ShowTree draws as a text grid. GetMarks
 * rebuilds the operator lookup dictionaries from baseOps and custOps on every call, so operator
 * matching depends on GetMarks running first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CalveTor.Data.Define;
using System.Data;

namespace CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress
{
    /// <summary>
    /// pp
    /// </summary>
    internal class ExpTree : IDisposable
    {
        /// <summary>
        /// The tree built by the latest call to Validate, ValidateForQuote, GetParameterType or
        /// GetRoot(string). Each of these calls replaces it, with null when building fails, and
        /// ShowTree places nodes from it.
        /// </summary>
        public ExpTreeNode root;
        /// <summary>
        /// pp
        /// </summary>
        public List<Operator> baseOps = null;
        /// <summary>
        /// pp
        /// </summary>
        public List<Operator> custOps = null;
        /// <summary>
        /// Generic syntax-error message. ValidateMarks adds it at most once per run by first
        /// testing whether the builder already contains it. The comma check in Validate and
        /// ValidateForQuote reports it on its own, and so does GetRoot for a comma with nothing
        /// before it.
        /// </summary>
        private const string strMsg = "语法错误，请修改表达式！";

        /// <summary>
        /// pp
        /// </summary>
        public ExpTree()
        {
            // The two lists are filled here, but the dictionaries that operator matching reads
            // stay empty until GetOps copies the lists into them at the start of GetMarks.
            // Operators added to baseOps or custOps after construction are therefore picked up by
            // the next parse. Each Operator instance in these lists is shared by every token that
            // matches it, in every tree this object builds.
            baseOps = new List<Operator>();
            custOps = new List<Operator>();
            dicBaseOps = new Dictionary<string, Operator>();
            dicCustOps = new Dictionary<string, Operator>();
            // Each operator's value becomes its dictionary key in GetOps, so two entries with the
            // same value make Dictionary.Add throw there and every later parse fail.
            baseOps.Add(new ADD());
            baseOps.Add(new SUB());
            baseOps.Add(new MUL());
            baseOps.Add(new DIV());
            baseOps.Add(new LESS());
            baseOps.Add(new LESSEQ());
            baseOps.Add(new BIG());
            baseOps.Add(new BIGEQ());
            baseOps.Add(new EQ());
            baseOps.Add(new NOTEQ());
            baseOps.Add(new AND());
            baseOps.Add(new OR());

            // Custom operators are tried by GetOper when the base prefix scan does not end on a
            // base key. The walkers give the node whose mark value is "nsqrt" a second argument
            // taken from ExpTreeNode.nsqrtParam rather than from its child list.
            custOps.Add(new CONTAIN());
            custOps.Add(new NOTCONTAIN());
            custOps.Add(new Pow());
            custOps.Add(new Abs());
            custOps.Add(new Sqr());
            custOps.Add(new Sqrt());
            custOps.Add(new NSqrt());
            custOps.Add(new Round());
            custOps.Add(new Log());
            custOps.Add(new Ln());
            custOps.Add(new Exp());
            custOps.Add(new Sin());
            custOps.Add(new Cos());
            custOps.Add(new Tan());
            custOps.Add(new Cot());
            custOps.Add(new Ra());
            custOps.Add(new Rd());
            custOps.Add(new Max());
            custOps.Add(new Min());
        }

        /// <summary>
        /// Full check with no expected type: tokenize, check neighbours, build the tree into root,
        /// then dry-run ValidateCalculate with placeholder indicator values. On success the dry-run
        /// result's value text is written to sbOut and true is returned. On any failure sbOut holds
        /// the message and the result is false. Exceptions thrown anywhere in the pipeline, such as
        /// an illegal character in GetMarks or an unknown indicator in ValidateCalculate, are
        /// caught and their Message becomes the output.
        /// </summary>
        public bool Validate(string exp, Dictionary<string, IndicatorEntity> dicIndicators, out StringBuilder sbOut)
        {
            sbOut = new StringBuilder();
            try
            {
                List<Mark> marks = GetMarks(exp);
                // GetMarks returns null only for a null or empty string. An all-space string
                // instead yields an empty list, which passes ValidateMarks with no message.
                // GetRoot's Pop on the empty stack then throws InvalidOperationException, and the
                // catch below reports it.
                if (marks == null)
                {
                    sbOut.Append("表达式为空");
                    return false;
                }
                // ValidateMarks returns every problem it found, joined into one string. Any
                // non-empty text stops here before a tree is built, so GetRoot only sees token
                // sequences whose neighbour rules all passed.
                string str = ValidateMarks(marks);
                if (str.Length > 0)
                {
                    sbOut.Append(str);
                    return false;
                }
                string marksError = "";
                // GetRoot signals failure by returning null. marksError is filled only for a comma
                // with nothing usable before it, so any other null root returns false with nothing
                // added to sbOut.
                this.root = GetRoot(marks, out marksError);
                if (this.root != null)
                {
                    // The dry run both type-checks operator arguments and throws for indicator
                    // keys missing from dicIndicators. Its value text comes from placeholders: a
                    // lone numeric indicator, for example, gives "1".
                    sbOut.AppendLine(ValidateCalculate(this.root, dicIndicators).value);
                    return true;
                }
                else
                {
                    if (!string.IsNullOrEmpty(marksError))
                        sbOut.Append(marksError);
                    return false;
                }
            }

            catch (Exception ex)
            {
                sbOut.AppendLine(ex.Message);
                return false;
            }
        }


        /// <summary>
        /// Same pipeline as the other Validate overload, plus two more rules. A comma is accepted
        /// only in formulas that mention max, min, round or nsqrt, and the dry-run result type must
        /// equal desiredType. On success sbOut holds only a line break.
        /// </summary>
        public bool Validate(string exp, Dictionary<string, IndicatorEntity> dicIndicators, ParaType desiredType, out StringBuilder sbOut)
        {
            sbOut = new StringBuilder();
            try
            {
                List<Mark> marks = GetMarks(exp);
                if (marks == null)
                {
                    sbOut.Append("表达式为空");
                    return false;
                }

                // The comma test is a plain substring search on the lowered text, not a token
                // check. "pow(2,3)" is rejected with the syntax message because none of the four
                // names occur, while "max(1,2)" passes on to ValidateMarks. A name that appears
                // inside another word or inside a quoted string also counts as present.
                var lowerExp = exp.ToLower();
                if (lowerExp.Contains(",") == true &&
                    lowerExp.Contains("max") == false &&
                    lowerExp.Contains("min") == false &&
                    lowerExp.Contains("round") == false &&
                    lowerExp.Contains("nsqrt") == false)

                {
                    sbOut.Append(strMsg);
                    return false;
                }


                string str = ValidateMarks(marks);
                if (str.Length > 0)
                {
                    sbOut.Append(str);
                    return false;
                }
                string marksError = "";
                this.root = GetRoot(marks, out marksError);
                if (this.root == null)
                {
                    if (!string.IsNullOrEmpty(marksError))
                        sbOut.Append(marksError);
                    return false;
                }
                // ValidateCalculate throws rather than returning an error type, so reaching this
                // comparison means the whole tree evaluated. For example, a root whose operator
                // yields ParaType.BOOL fails here when desiredType is NUM, and the message names
                // both types.
                var type = ValidateCalculate(this.root, dicIndicators);
                if (desiredType != type.type)
                {
                    sbOut.AppendLine("类型不符：表达式结果是" + type.type.ToString() + "类型, 您选择的类型为" + desiredType.ToString());
                    return false;
                }
                sbOut.AppendLine();
                return true;
            }

            catch (Exception ex)
            {
                sbOut.AppendLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// pp
        /// </summary>
        /// <param name="exp"></param>
        /// <param name="dicIndicators"></param>
        /// <returns></returns>
        public Parameter GetParameterType(string exp, Dictionary<string, IndicatorEntity> dicIndicators)
        {
            // Returns the dry-run Parameter (its type plus a placeholder value) for the formula.
            // It returns null when the text is empty, when no tree is built, or when any step
            // throws. Unlike Validate, it goes on to build the tree whatever text ValidateMarks
            // returned. A formula with neighbour problems can therefore still yield a type if
            // GetRoot manages to build a tree.
            try
            {
                List<Mark> marks = GetMarks(exp);
                if (marks == null)
                {
                    return null;
                }
                string str = ValidateMarks(marks);
                string marksError = "";
                this.root = GetRoot(marks, out marksError);
                if (this.root == null)
                    return null;
                return ValidateCalculate(this.root, dicIndicators);

            }

            catch
            {
                return null;
            }
        }

        /// <summary>
        /// pp
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public bool GetRoot(string exp)
        {
            // Builds and stores root without any type evaluation, for callers that evaluate later
            // with one of the Calculate methods. Returns true when a tree was built. As in
            // GetParameterType, the ValidateMarks text is not consulted, and exceptions from
            // tokenizing become false.
            try
            {
                List<Mark> marks = GetMarks(exp);
                if (marks == null)
                {
                    return false;
                }
                string str = ValidateMarks(marks);
                string marksError = "";
                this.root = GetRoot(marks, out marksError);
                if (this.root != null)
                {

                    return true;
                }
                else
                {

                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// pp
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public List<Mark> GetMarks(string exp)
        {
            // GetOps must run before any operator lookup below, because GetOper reads only the
            // dictionaries. Calling it here makes each parse see the current contents of baseOps
            // and custOps.
            GetOps();
            if (string.IsNullOrEmpty(exp))
            {
                return null;
            }

            // The text is split into one-character strings so each branch can compare against
            // string literals and use Int32.TryParse as a single-digit test. The index i is shared
            // with the helper methods by ref, and they advance it past what they consume.
            string[] strs = new string[exp.Length];
            StringBuilder sbNumber = new StringBuilder();
            StringBuilder sbSelStr = new StringBuilder();
            StringBuilder sbSpace = new StringBuilder();
            List<Mark> marks = new List<Mark>();
            // msg collects the characters of the current token so a thrown exception can quote
            // them. It is reset after each finished number, indicator or quoted string.
            StringBuilder msg = new StringBuilder();
            //判定是否是数字用
            int count = 0;
            // count holds the number of '.' characters seen in the current number; digit only
            // receives TryParse output.
            int digit = 0;
            //单个字母定义
            for (int ii = 0; ii < exp.Length; ii++)
            {
                strs[ii] = exp[ii].ToString();
            }
            for (int i = 0; i < strs.Length; i++)
            {
                //数值型
                if (strs[i] == " ")
                {
                }
                else if (Int32.TryParse(strs[i], out digit) || strs[i] == ".")
                {
                    msg.Append(strs[i]);
                    sbNumber.Append(strs[i]);
                    if (strs[i] == ".")
                    {
                        count++;
                    }

                    int ii = i;
                    // Extends the number over the following digits and dots; a space or any other
                    // character ends it. msg also receives the stopping character, so the error
                    // for "1.2.3+" quotes "1.2.3+" before the illegal-character text.
                    for (; (ii = ii + 1) < strs.Length; )
                    {
                        msg.Append(strs[ii]);
                        if (strs[ii] == " ")
                        {
                            break;
                        }
                        if (Int32.TryParse(strs[ii], out digit))
                        {
                            sbNumber.Append(strs[ii]);
                        }
                        else if (strs[ii] == ".")
                        {
                            count++;
                            sbNumber.Append(strs[ii]);
                        }
                        else
                        {
                            break;
                        }
                    }
                    // i is set to one before the stopping character so the outer loop's i++ scans
                    // that character next. When the number runs to the end of the text, ii equals
                    // strs.Length and i becomes the last index, which ends the scan.
                    i = ((ii = ii - 1));
                    // Two or more dots make the token illegal: "1.2.3" reaches count 2 and throws.
                    // A dot at either end is padded with zero, so ".5" becomes "0.5", "3." becomes
                    // "3.0", and a lone "." becomes "0.0".
                    if (count < 2 && sbNumber.Length > 0)
                    {
                        if (sbNumber[0].ToString() == ".")
                        {
                            sbNumber.Insert(0, "0");
                        }
                        if (sbNumber[sbNumber.Length - 1].ToString() == ".")
                        {
                            sbNumber.Append("0");
                        }
                        double d = 0;
                        if (double.TryParse(sbNumber.ToString(), out d))
                        {
                            Number num = new Number(Convert.ToDouble(sbNumber.ToString()));
                            marks.Add(num);
                        }
                        //重置
                        sbNumber.Length = 0;
                        count = 0;
                    }
                    else
                    {
                        msg.Append(" 是非法字符");
                        throw new Exception(msg.ToString());
                    }
                    msg.Length = 0;
                }
                else if (strs[i] == "(")
                {
                    // Both brackets become Parenthesis marks whose value is the bracket text.
                    // ValidateMarks, GetRoot and the backtracking helpers tell them apart by
                    // comparing that value with "(" or ")".
                    Parenthesis p = new Parenthesis("(");
                    marks.Add(p);
                }
                else if (strs[i] == ")")
                {
                    Parenthesis p = new Parenthesis(")");
                    marks.Add(p);
                }
                else if (GetBOOL(ref strs, ref i, ref marks))
                { }
                else if (strs[i] == ",")
                {
                    // A Comma mark is later either consumed by GetRoot as the degree separator of
                    // an nsqrt call or kept on the stack as an argument separator.
                    Comma p = new Comma();
                    marks.Add(p);
                }
                //指标
                else if (strs[i] == "#")
                {
                    // An indicator reference is '#' followed by digits, and spaces between the
                    // digits are skipped. sbSelStr keeps '#' and the digits, while sbSpace keeps
                    // them with the spaces. For "#12 3+" the token becomes "#123" and scanning
                    // resumes at '+'.
                    msg.Append(strs[i]);
                    sbSelStr.Append(strs[i]);
                    sbSpace.Append(strs[i]);
                    int ii = i;
                    for (; (ii = ii + 1) < strs.Length; )
                    {
                        msg.Append(strs[ii]);
                        if (strs[ii] == " ")
                        {
                            sbSpace.Append(strs[ii]);
                            continue;
                        }
                        int iii = 0;
                        if (Int32.TryParse(strs[ii], out iii))
                        {
                            sbSelStr.Append(strs[ii]);
                            sbSpace.Append(strs[ii]);
                        }
                        else
                            break;
                    }
                    // As with numbers, i lands on the last consumed character, so the character
                    // that ended the reference is scanned next. A trailing space before that
                    // character has already been consumed.
                    i = ((ii = ii - 1));
                    // A '#' with no digit after it, such as "#a", leaves sbSelStr at length 1 and
                    // throws with the quoted text.
                    if (sbSelStr.Length > 1)
                    {
                        if (sbSpace.ToString().Trim().Contains(sbSelStr.ToString()) == false)
                        {
                            msg.AppendLine(sbSpace.ToString().Trim() + "不能包含空格");
                        }
                        sbSpace.Length = 0;

                        // The mark keeps the '#'-prefixed digit string. The evaluators use that
                        // same text as the key into dicIndicators, dictNew or dicNoValue and as a
                        // DataRow column name.
                        ALGEBRA algebra = new ALGEBRA();
                        algebra.value = sbSelStr.ToString();
                        marks.Add(algebra);
                    }
                    else
                    {
                        msg.Append(" 是非法字符");
                        throw new Exception(msg.ToString());
                    }
                    msg.Length = 0;
                    sbSelStr.Length = 0;

                }
                else if (strs[i] == "'")
                {
                    // A quoted string runs to the next single quote with no escape, so a quote
                    // cannot appear inside one. i is set to the closing quote itself, because the
                    // outer loop's i++ must step past it.
                    msg.Append(strs[i]);
                    bool found = false;
                    int ii = i;
                    for (; (ii = ii + 1) < strs.Length; )
                    {
                        msg.Append(strs[ii]);
                        if (strs[ii] == "'")
                        {
                            found = true;
                            break;
                        }

                        sbSelStr.Append(strs[ii]);

                    }
                    i = ii;

                    // Both an unterminated string ("'abc") and an empty one ("''") throw. A STRING
                    // mark carries the text without its quotes.
                    if (found && sbSelStr.Length > 0)
                    {
                        STRING algebra = new STRING();
                        algebra.value = sbSelStr.ToString();
                        marks.Add(algebra);
                    }
                    else
                    {
                        msg.Append(" 是非法字符");
                        throw new Exception(msg.ToString());
                    }
                    sbSelStr.Length = 0;
                    msg.Length = 0;
                }
                else if (GetOper(ref strs, ref i, ref marks))
                {
                }
                else if (GetAlgebra(ref strs, ref i, ref marks))
                {
                }
                else if (GetNullValue(ref strs, ref i, ref marks))
                {
                }
                else
                {
                    // Reached only when no branch claimed the character. The message names the
                    // character and says whether it is a full-width symbol, which helps users spot
                    // a look-alike typed with a full-width input mode.
                    msg.Append(strs[i]);
                    //是否全角符号
                    msg.Append(IsFullWidthSymbol(strs[i][0]) ? " 是全角符号" : " 是非法字符");
                    throw new Exception(msg.ToString());
                }
            }
            return marks;
        }


        /// <summary>
        /// U+FF01 to U+FF5E is the Unicode range of full-width forms of the printable ASCII
        /// characters, and U+3000 is the ideographic space.
        /// </summary>
        private bool IsFullWidthSymbol(char c)
        {
            if ((c >= 0xFF01 && c <= 0xFF5E)
               || (c == 0x3000))
            {
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Recognizes the literals false and true in any letter case, scanning forward until a
        /// space or a character that does not continue the word. For "false)" the value is set at
        /// 'e', the scan stops at ')', and i is left on 'e', so ')' is scanned next. The word needs
        /// no separator after it: "falsex" yields false, and scanning continues at "x".
        /// </summary>
        private bool GetBOOL(ref string[] characters, ref int i, ref List<Mark> marks)
        {
            if (characters[i] == "F" || characters[i] == "f")
            {
                BOOL value = new BOOL();
                int j = i;
                int len = 0;
                bool isF = false;
                while ((j = j + 1) < characters.Length)
                {
                    if (characters[j] == " ")
                    {
                        break;
                    }
                    len++;
                    if (len == 1 && (characters[j] == "a" || characters[j] == "A"))
                    {
                        continue;
                    }
                    else if (len == 2 && (characters[j] == "l" || characters[j] == "L"))
                    {
                        continue;
                    }
                    else if (len == 3 && (characters[j] == "s" || characters[j] == "S"))
                    {
                        continue;
                    }
                    else if (len == 4 && (characters[j] == "e" || characters[j] == "E"))
                    {
                        value.value = "false";
                        isF = true;
                    }
                    else
                        break;
                }
                i = ((j = j - 1));
                if (isF == true)
                {
                    marks.Add(value);
                    return true;
                }
            }
            else

                if (characters[i] == "T" || characters[i] == "t")
                {
                    BOOL value = new BOOL();
                    int j = i;
                    int len = 0;
                    bool isT = false;
                    while ((j = j + 1) < characters.Length)
                    {
                        if (characters[j] == " ")
                        {
                            break;
                        }
                        len++;
                        if (len == 1 && (characters[j] == "r" || characters[j] == "R"))
                        {
                            continue;
                        }
                        else if (len == 2 && (characters[j] == "u" || characters[j] == "U"))
                        {
                            continue;
                        }
                        else if (len == 3 && (characters[j] == "e" || characters[j] == "E"))
                        {
                            value.value = "true";
                            isT = true;
                        }
                        else
                            break;
                    }
                    i = ((j = j - 1));
                    if (isT == true)
                    {
                        marks.Add(value);
                        return true;
                    }
                }
            return false;
        }
        /// <summary>
        /// Delegates to ALGEBRA.GetAlgebra with the same character array, index and mark list by
        /// ref, so that method can add marks and move i just as the other helpers in this chain do.
        /// </summary>
        private bool GetAlgebra(ref string[] characters, ref int i, ref List<Mark> marks)
        {
            return ALGEBRA.GetAlgebra(ref characters, ref i, ref marks);
        }
        /// <summary>
        /// Recognizes null in any letter case the same way GetBOOL recognizes true, and produces a
        /// NULLVALUE mark whose value is "NULLVALUE". The scan stops at a space or at the first
        /// character that does not continue the word, and on a match i ends on the last letter.
        /// </summary>
        private bool GetNullValue(ref string[] characters, ref int i, ref List<Mark> marks)
        {
            if (characters[i] == "N" || characters[i] == "n")
            {
                NULLVALUE Null = new NULLVALUE();
                int j = i;
                int len = 0;
                bool isNull = false;
                while ((j = j + 1) < characters.Length)
                {
                    if (characters[j] == " ")
                    {
                        break;
                    }
                    len++;
                    if (len == 1 && (characters[j] == "U" || characters[j] == "u"))
                    {
                        continue;
                    }
                    else if (len == 2 && (characters[j] == "L" || characters[j] == "l"))
                    {
                        continue;
                    }
                    else if (len == 3 && (characters[j] == "L" || characters[j] == "l"))
                    {
                        Null.value = "NULLVALUE";
                        isNull = true;
                    }
                    else
                        break;
                }
                i = ((j = j - 1));
                if (isNull == true)
                {
                    marks.Add(Null);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Matches an operator by greedy prefix. It extends the text one character at a time while
        /// some base key still starts with it (ignoring case), then requires the result to equal a
        /// key. If base keys "&lt;" and "&lt;=" existed, input "&lt;=3" would grow to "&lt;=" and
        /// stop at '3'. The growth never backs up, so when the longest prefix is not itself a key,
        /// the base lookup fails and the same start is retried against the custom keys.
        /// </summary>
        private bool GetOper(ref string[] characters, ref int i, ref List<Mark> marks)
        {
            if (IsBaseOperStartWith(characters[i]))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(characters[i]);

                int j = i;
                while ((j = j + 1) < characters.Length)
                {
                    // Each step appends before testing, so on a failed test the last character is
                    // removed again. That leaves j on the character that will be scanned next once
                    // i = j - 1 is applied.
                    if (IsBaseOperStartWith(sb.Append(characters[j]).ToString()))
                    { }
                    else
                    {
                        sb.Remove(sb.Length - 1, 1);
                        break;
                    }
                }

                Operator op;
                if (IsBaseOper(sb.ToString(), out op))
                {
                    // i moves to the last character of the operator. If the scan reached the end
                    // of the text, j is strs.Length and i becomes the final index.
                    i = ((j = j - 1));
                    marks.Add(op);
                    return true;
                }
                else
                {
                    //实例化新运算符的值+字母
                    if (IsCustOperStartWith(characters[i]))
                    {
                        sb.Length = 0;
                        sb.Append(characters[i]);

                        j = i;
                        while ((j = j + 1) < characters.Length)
                        {
                            if (IsCustOperStartWith(sb.Append(characters[j]).ToString()))
                            { }
                            else
                            {
                                sb.Remove(sb.Length - 1, 1);
                                break;
                            }
                        }
                        if (IsCustOper(sb.ToString(), out op))
                        {
                            // The Operator added is the shared instance from custOps, so every
                            // occurrence of the same function in a formula refers to one object.
                            marks.Add(op);
                            i = ((j = j - 1));
                            return true;
                        }
                        else
                        {
                            sb.Append(" 是非法字符");
                            sb.Length = 0;
                        }
                    }
                    else
                    {
                        sb.Append(" 是非法字符");
                    }

                    sb.Length = 0;
                }
            }
            else if (IsCustOperStartWith(characters[i]))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(characters[i]);

                int j = i;
                while ((j = j + 1) < characters.Length)
                {
                    if (IsCustOperStartWith(sb.Append(characters[j]).ToString()))
                    { }
                    else
                    {
                        sb.Remove(sb.Length - 1, 1);
                        break;
                    }
                }
                Operator op;
                if (IsCustOper(sb.ToString(), out op))
                {
                    marks.Add(op);
                    i = ((j = j - 1));
                    return true;
                }
                else
                {
                    sb.Append(" 是非法字符");
                    sb.Length = 0;
                }
            }
            // On false no mark has been added and i is unchanged, so GetMarks goes on to try
            // GetAlgebra and GetNullValue.
            return false;
        }

        /// <summary>
        /// Lookup tables keyed by Operator.value. GetOps rebuilds them from baseOps and custOps at
        /// the start of every GetMarks. Dispose sets them to null, after which GetMarks throws
        /// NullReferenceException from GetOps.
        /// </summary>
        private Dictionary<string, Operator> dicBaseOps = null;
        private Dictionary<string, Operator> dicCustOps = null;

        /// <summary>
        /// Linear scan over all keys that upper-cases both sides each time, so matching ignores
        /// case. Returns true as soon as any key starts with p.
        /// </summary>
        private bool IsBaseOperStartWith(string p)
        {
            foreach (string skey in dicBaseOps.Keys)
            {
                if (skey.ToUpper().StartsWith(p.ToUpper()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same case-insensitive prefix test as IsBaseOperStartWith, run over the custom keys.
        /// </summary>
        private bool IsCustOperStartWith(string p)
        {
            foreach (string skey in dicCustOps.Keys)
            {
                if (skey.ToUpper().StartsWith(p.ToUpper()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Case-insensitive exact match. It returns the stored instance, so all tokens and tree
        /// nodes for one operator share it, together with any state kept on it.
        /// </summary>
        private bool IsBaseOper(string p, out Operator op)
        {
            op = null;
            foreach (string skey in dicBaseOps.Keys)
            {
                if (skey.ToUpper().Equals(p.ToUpper()))
                {
                    op = dicBaseOps[skey];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same case-insensitive exact match as IsBaseOper, over the custom keys, returning the
        /// shared instance.
        /// </summary>
        private bool IsCustOper(string p, out Operator op)
        {
            op = null;
            foreach (string skey in dicCustOps.Keys)
            {
                if (skey.ToUpper().Equals(p.ToUpper()))
                {
                    op = dicCustOps[skey];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// pp
        /// </summary>
        private void GetOps()
        {
            // Clearing first lets the rebuild run on every parse. Dictionary.Add throws
            // ArgumentException if two operators in one list share a value, and that exception
            // would make every GetMarks call fail.
            dicBaseOps.Clear();
            dicCustOps.Clear();
            foreach (Operator op in baseOps)
            {
                dicBaseOps.Add(op.value, op);
            }
            foreach (Operator op in custOps)
            {
                dicCustOps.Add(op.value, op);
            }
        }

        /// <summary>
        /// pp
        /// </summary>
        /// <param name="marks"></param>
        /// <returns></returns>
        private string ValidateMarks(List<Mark> marks)
        {

            // Checks each mark only against its immediate neighbours: every inner for loop looks
            // at index i+1 or i-1 once and then breaks, and its bound serves as the range check.
            // Problems are collected rather than thrown. The generic syntax message is added at
            // most once, and a parenthesis count mismatch is put at the front of the result.
            int i = -1;
            // leftp and rightp count '(' and ')' over the whole list. Only the totals are
            // compared, so order is left to the neighbour checks.
            int leftp = 0;
            int rightp = 0;
            StringBuilder sb = new StringBuilder();
            while ((i = i + 1) < marks.Count)
            {
                switch (marks[i].type)
                {
                    case MarkType.OPER:
                        bool isTrue = true;
                        //验证减号是否含有验证
                        if (marks[i].value == "-")
                        {
                            // A minus is accepted when a number follows it. It is also accepted
                            // when an indicator, '(', function, date or string follows and the
                            // mark before it ends an operand (indicator, ')', number, function,
                            // date or string). So "-5" and "1-#12" pass. "-#12" at the start,
                            // "-(1+2)" at the start and "(-#12" get the missing-operand message,
                            // and so does a minus at the end of the list.
                            isTrue = false;
                            for (int j = i; (j = j + 1) < marks.Count; )
                            {
                                if (marks[j].type == MarkType.NUM)
                                {
                                    isTrue = true;
                                }
                                else if (marks[j].type == MarkType.ALGEBRA
                                    || (marks[j].type == MarkType.LRP && marks[j].value == "(")
                                    || marks[j].type == MarkType.FUNC
                                    || marks[j].type == MarkType.DATETIME
                                    || marks[j].type == MarkType.STRING)//时间计算
                                {
                                    isTrue = false;
                                    for (int k = i; (k = k - 1) >= 0; )
                                    {
                                        if (marks[k].type == MarkType.ALGEBRA
                                        || (marks[k].type == MarkType.LRP && marks[k].value == ")")
                                        || marks[k].type == MarkType.NUM
                                        || marks[k].type == MarkType.FUNC
                                        || marks[k].type == MarkType.DATETIME
                                        || marks[k].type == MarkType.STRING)//时间计算
                                        {
                                            isTrue = true;
                                        }
                                        else
                                        {
                                            isTrue = false;
                                        }
                                        break;
                                    }
                                }
                                else
                                {
                                    isTrue = false;
                                }
                                break;
                            }
                            if (isTrue == false)
                            {
                                sb.AppendLine("-缺少有效减数");
                            }
                        }
                        else
                        {
                            // Any other operator needs a following mark that is neither a comma
                            // nor an operator other than minus. It also needs a preceding mark
                            // that is neither an operator nor '('. Thus "1*-2" passes, while "*2",
                            // "(+2" and "1+" each get the syntax message.
                            isTrue = false;
                            for (int j = i; (j = j + 1) < marks.Count; )
                            {
                                if (marks[j].type == MarkType.OPER && marks[j].value != "-"
                                    || marks[j].type == MarkType.COMMA)
                                {
                                    isTrue = false;
                                }
                                else
                                {
                                    isTrue = true;
                                }
                                break;
                            }
                            if (isTrue == false)
                            {
                                if (!sb.ToString().Contains(strMsg))
                                    sb.AppendLine(strMsg);
                            }

                            isTrue = false;
                            for (int j = i; (j = j - 1) >= 0; )
                            {
                                if (marks[j].type == MarkType.OPER
                                     || (marks[j].type == MarkType.LRP && marks[j].value == "("))
                                {
                                    isTrue = false;
                                }
                                else
                                {
                                    isTrue = true;
                                }
                                break;
                            }
                            if (isTrue == false)
                            {
                                if (!sb.ToString().Contains(strMsg))
                                    sb.AppendLine(strMsg);
                            }
                        }
                        break;
                    case MarkType.FUNC:
                        // A function mark must be followed directly by '('. The mark before it,
                        // when examined, must be '(', a comma or an operator.
                        isTrue = false;
                        for (int j = i; (j = j + 1) < marks.Count; )
                        {
                            if (marks[j].type == MarkType.LRP && marks[j].value == "(")
                            {
                                isTrue = true;
                            }
                            else
                            {
                                isTrue = false;
                            }
                            break;
                        }
                        if (isTrue == false)
                        {
                            if (!sb.ToString().Contains(strMsg))
                                sb.Append(strMsg);
                        }
                        isTrue = true;
                        for (int j = i; (j = j - 1) > 0; )
                        {
                            if ((marks[j].type == MarkType.LRP && marks[j].value == "(") || marks[j].type == MarkType.COMMA || marks[j].type == MarkType.OPER)
                            {
                                isTrue = true;
                            }
                            else
                            {
                                isTrue = false;
                            }
                            break;
                        }
                        if (isTrue == false)
                        {
                            if (!sb.ToString().Contains(strMsg))
                                sb.Append(strMsg);
                        }
                        break;
                    case MarkType.COMMA:
                        // A comma must be followed by something other than another comma or ')',
                        // and preceded by something other than a comma or '('. The mark two places
                        // back is also tested, and the check fails if it is a comma. In max(1,2,3)
                        // the second comma, whose argument "2" is one mark long, is refused, while
                        // max(1+2,3) passes.
                        isTrue = false;
                        for (int j = i; (j = j + 1) < marks.Count; )
                        {
                            if (marks[j].type == MarkType.COMMA || (marks[j].type == MarkType.LRP && marks[j].value == ")"))
                            {
                                isTrue = false;
                            }
                            else
                            {
                                isTrue = true;
                            }
                            break;
                        }
                        if (isTrue == false)
                        {
                            if (!sb.ToString().Contains(strMsg))
                                sb.AppendLine(strMsg);
                        }
                        isTrue = false;
                        for (int j = i; (j = j - 1) > 0; )
                        {
                            if (marks[j].type == MarkType.COMMA || (marks[j].type == MarkType.LRP && marks[j].value == "("))
                            {
                                isTrue = false;
                            }
                            else
                            {
                                if ((j = j - 1) > 0)
                                {
                                    if (marks[j].type == MarkType.COMMA)
                                    {
                                        isTrue = false;
                                        break;
                                    }
                                }
                                isTrue = true;
                            }
                            break;
                        }
                        if (isTrue == false)
                        {
                            if (!sb.ToString().Contains(strMsg))
                                sb.AppendLine(strMsg);
                        }
                        break;
                    case MarkType.NUM:
                    case MarkType.ALGEBRA:
                    case MarkType.BOOL:
                    case MarkType.STRING://时间计算
                        // An operand (number, indicator, boolean or string) must be followed by an
                        // operator, ')' or a comma, or end the list. It must not come directly
                        // after ')'. So "2 3", "#1(" and "(1)2" are each refused.
                        isTrue = true;
                        for (int j = i; (j = j + 1) < marks.Count; )
                        {
                            if (marks[j].type == MarkType.OPER || (marks[j].type == MarkType.LRP && marks[j].value == ")") || marks[j].type == MarkType.COMMA)
                            {
                                isTrue = true;
                            }
                            else
                            {
                                isTrue = false;
                            }
                            break;
                        }
                        if (isTrue == false)
                        {
                            if (!sb.ToString().Contains(strMsg))
                                sb.AppendLine(strMsg);
                        }
                        isTrue = true;
                        for (int j = i; (j = j - 1) >= 0; )
                        {
                            if (marks[j].type == MarkType.LRP && marks[j].value == ")")
                            {
                                isTrue = false;
                            }
                            else
                            {
                                isTrue = true;
                            }
                            break;
                        }
                        if (isTrue == false)
                        {
                            if (!sb.ToString().Contains(strMsg))
                                sb.AppendLine(strMsg);
                        }
                        break;
                    case MarkType.LRP:
                        isTrue = true;
                        if (marks[i].value == "(")
                        {
                            // An opening parenthesis must be followed by a mark that is not an
                            // operator other than minus: "(-1)" passes and "(*1)" does not. An
                            // opening parenthesis at the very end also fails, because isTrue stays
                            // false. The mark before it, if any, must be an operator, '(', a
                            // function or a comma, so "2(3)" is refused.
                            leftp++;

                            isTrue = false;
                            for (int j = i; (j = j + 1) < marks.Count; )
                            {
                                if (marks[j].type == MarkType.OPER && marks[j].value != "-")
                                {
                                    isTrue = false;
                                }
                                else
                                {
                                    isTrue = true;
                                }
                                break;
                            }
                            if (isTrue == false)
                            {
                                if (!sb.ToString().Contains(strMsg))
                                    sb.AppendLine(strMsg);
                            }
                            isTrue = true;
                            for (int j = i; (j = j - 1) >= 0; )
                            {
                                if (marks[j].type == MarkType.OPER
                                        || (marks[j].type == MarkType.LRP && marks[j].value == "(")
                                        || marks[j].type == MarkType.FUNC
                                        || marks[j].type == MarkType.COMMA)
                                {
                                    isTrue = true;
                                }
                                else
                                {
                                    isTrue = false;
                                }
                                break;
                            }
                            if (isTrue == false)
                            {
                                if (!sb.ToString().Contains(strMsg))
                                    sb.AppendLine(strMsg);
                            }
                        }
                        else
                        {
                            // A closing parenthesis must be followed by an operator, ')', a comma
                            // or nothing. It must be preceded by something other than an operator,
                            // '(' or a comma, and with nothing before it isTrue stays false. So a
                            // leading ')' and the pair "()" are refused.
                            rightp++;

                            isTrue = true;
                            for (int j = i; (j = j + 1) < marks.Count; )
                            {
                                if (marks[j].type == MarkType.OPER
                                     || (marks[j].type == MarkType.LRP && marks[j].value == ")")
                                     || marks[j].type == MarkType.COMMA)
                                {
                                    isTrue = true;
                                }
                                else
                                {
                                    isTrue = false;
                                }
                                break;
                            }
                            if (isTrue == false)
                            {
                                if (!sb.ToString().Contains(strMsg))
                                    sb.AppendLine(strMsg);
                            }
                            isTrue = false;
                            for (int j = i; (j = j - 1) >= 0; )
                            {
                                if (marks[j].type == MarkType.OPER
                                        || (marks[j].type == MarkType.LRP && marks[j].value == "(")
                                        || marks[j].type == MarkType.COMMA)
                                {
                                    isTrue = false;
                                }
                                else
                                {
                                    isTrue = true;
                                }
                                break;
                            }
                            if (isTrue == false)
                            {
                                if (!sb.ToString().Contains(strMsg))
                                    sb.AppendLine(strMsg);
                            }
                        }
                        break;
                }
            }
            // Only totals are compared here: "1)+(2" has one of each and passes this test.
            if (leftp != rightp)
            {
                sb.Insert(0, "左括号和右括号数量不同" + Environment.NewLine);
            }
            return sb.ToString();
        }

        /// <summary>
        /// pp
        /// </summary>
        /// <param name="marks"></param>
        /// <returns></returns>
        public ExpTreeNode GetRoot(List<Mark> marks, out string msg)
        {

            // Builds the tree with a stack of partial subtrees. Operands fill the right slot (slot
            // 1) of the node on top, operators take their left child (slot 0) by popping, and a
            // larger priority value binds more tightly. lastMarkIsFunc means the next mark begins
            // a fresh group after a function, '(' or comma. lastMarkIsRP means a group closed by
            // ')' sits on top as a finished operand. lastMarkIsComma is threaded through
            // BackTrackingByComma. The examples here take operands to rank at least as high as
            // every operator, and '*' to rank above '+' and '-'.
            msg = "";


            Stack<ExpTreeNode> stacks = new Stack<ExpTreeNode>();
            bool lastMarkIsFunc = false;
            bool lastMarkIsRP = false;
            bool lastMarkIsComma = false;
            for (int i = 0; i < marks.Count; i++)
            {
                switch (marks[i].type)
                {
                    case MarkType.OPER:
                        ExpTreeNode opnode = new ExpTreeNode();
                        opnode.value = marks[i];
                        // An operator at the start, or right after a function, '(' or comma, is
                        // pushed without a left child. This is how a leading minus becomes unary:
                        // in "-5" the minus node gets 5 in slot 1 and slot 0 stays null.
                        if (stacks.Count == 0 || lastMarkIsFunc == true)
                        {
                            stacks.Push(opnode);
                            lastMarkIsFunc = false;
                        }
                        else
                        {
                            // Right after ')', the closed group on top becomes the new operator's
                            // left operand whatever the priorities, since the parentheses already
                            // fixed its grouping. In "(1+2)*3" the ')' leaves the '+' subtree
                            // alone on the stack with lastMarkIsRP set, and '*' takes it as its
                            // left child.
                            if (lastMarkIsRP == true)
                            {
                                //存在）  ++的情况，所以在右括号后，++需要作为右儿子，而非根，当；以及逗号存在时出栈并视之为新的树
                                ExpTreeNode leftTop = stacks.Pop();
                                opnode.childs[0] = leftTop;
                                stacks.Push(opnode);
                                lastMarkIsRP = false;
                            }
                            else
                            {
                                ExpTreeNode lastTop = stacks.Pop();
                                // An operator directly above an open-parenthesis marker starts its
                                // own group: the marker is put back underneath it, and the
                                // operator waits for its operands.
                                if (lastTop.value.type == MarkType.LRP && lastTop.value.value == "(")
                                {

                                    stacks.Push(lastTop);
                                    stacks.Push(opnode);
                                }
                                else
                                {
                                    //-1.2.31这种异常情况解决
                                    if ((lastTop.value.type == MarkType.OPER && lastTop.value.value == "-") && lastTop.childs[0] == null)
                                    {
                                        // A unary minus whose slot 0 is still empty becomes the
                                        // left operand of the next operator. "-2*3" therefore
                                        // builds '*' over (-2) and 3 rather than negating 2*3.
                                        opnode.childs[0] = lastTop;
                                        stacks.Push(opnode);
                                        break;
                                    }
                                    if (lastTop.value.type != MarkType.LRP)
                                    {
                                        // When the top node binds more loosely than the new
                                        // operator, the new one takes the top's right operand as
                                        // its own left child, and both stay on the stack. "1+2*3"
                                        // leaves '+'(1, empty) below '*'(2, empty). The 3 then
                                        // fills the '*' node, and the final fold makes '*' the
                                        // right child of '+'.
                                        if (lastTop.value.priority < opnode.value.priority)
                                        {
                                            //类似 -++1这种在++节点后，为负的情况正确性
                                            if (lastTop.childs[0] == null && (lastTop.value.type == MarkType.OPER && lastTop.value.value == "-") && lastTop.childs[1] != null && lastTop.childs[1].value.type == MarkType.NUM)
                                            {
                                                opnode.childs[0] = lastTop;
                                                stacks.Push(opnode);
                                            }
                                            else
                                            {
                                                opnode.childs[0] = lastTop.childs[1];
                                                lastTop.childs[1] = null;
                                                stacks.Push(lastTop);
                                                stacks.Push(opnode);
                                            }
                                        }
                                        else
                                        {

                                            //1 * 伪-2*3这种情况处理
                                            if (opnode.value.type == MarkType.OPER && opnode.value.value == "-" && lastTop.childs[1] == null
                                            && (lastTop.value.type == MarkType.OPER && lastTop.value.value != "-")
                                            && lastTop.childs[0] != null)
                                            {
                                                // This branch handles a minus arriving right after a
                                                // binary operator that binds at least as tightly and
                                                // whose right slot is still empty, as in "1*-2*3".
                                                // The minus is read as the sign of the following
                                                // number. If the next mark is a number, '-'(empty,
                                                // number) becomes that operator's right child, and
                                                // the number is skipped by setting i = j. Otherwise
                                                // this shortcut does nothing and the general
                                                // handling below runs.
                                                bool lastMarkIsNum = false;
                                                for (int j = i; (j = j + 1) < marks.Count; )
                                                {
                                                    if (marks[j].type == MarkType.NUM)
                                                    {
                                                        ExpTreeNode node2 = new ExpTreeNode();
                                                        node2.value = marks[j];

                                                        opnode.childs[1] = node2;
                                                        lastTop.childs[1] = opnode;
                                                        stacks.Push(lastTop);
                                                        i = j;
                                                        lastMarkIsNum = true;
                                                    }
                                                    break;
                                                }
                                                if (lastMarkIsNum == true)
                                                {
                                                    break;
                                                }
                                            }

                                            //如果两个为同一优先级，这推进栈，当遇到低优先级时在出栈
                                            ExpTreeNode backupNode = null;
                                            // General case, where the new operator binds no more
                                            // tightly than the top node. The loop pops older nodes
                                            // down to a '(' marker, or to one that binds more
                                            // loosely than the new operator. Every node that binds
                                            // more loosely than lastTop is folded in, so the left
                                            // side ends up as the new operator's left child.
                                            // "1+2*3-4" folds '*' into '+' and hangs the '+' tree
                                            // under '-', giving (1+(2*3))-4.
                                            bool pushBack = false;
                                            while (stacks.Count > 0)
                                            {
                                                ExpTreeNode peekNode = stacks.Pop();
                                                if (peekNode.value.type != MarkType.LRP)
                                                {
                                                    // A node binding more loosely than the new operator
                                                    // must stay its ancestor. It goes back on the stack,
                                                    // the new operator is pushed above it holding
                                                    // lastTop as its left child, and pushBack suppresses
                                                    // the push at the end.
                                                    if (peekNode.value.priority < opnode.value.priority)
                                                    {
                                                        stacks.Push(peekNode);
                                                        opnode.childs[0] = lastTop;
                                                        stacks.Push(opnode);
                                                        pushBack = true;
                                                        break;
                                                    }
                                                    else if (peekNode.value.priority < lastTop.value.priority)
                                                    {
                                                        // lastTop becomes the right operand of the older,
                                                        // looser node, and that node becomes the subtree
                                                        // carried on.
                                                        peekNode.childs[1] = lastTop;
                                                        lastTop = peekNode;
                                                    }
                                                    else
                                                    {
                                                        //实现了+——-1*3
                                                        if (backupNode != null)
                                                        {
                                                            // Reached when the older node binds at least as
                                                            // tightly as both the new operator and lastTop, so
                                                            // it belongs low on lastTop's left spine. Without an
                                                            // earlier insertion, it takes lastTop's left child
                                                            // as its right operand and takes that place. After
                                                            // an insertion (backupNode), it goes under
                                                            // backupNode, or further down the left spine when it
                                                            // binds more loosely than backupNode.
                                                            if (peekNode.value.priority < backupNode.value.priority)
                                                            {
                                                                ExpTreeNode tempNode = lastTop;
                                                                // The walk follows left children from lastTop. It
                                                                // stops at the node whose own priority is at most
                                                                // the older node's while its left child's is higher,
                                                                // or at the end of the spine, and the older node is
                                                                // spliced into that node's left slot.
                                                                while (tempNode != null && tempNode.childs[0] != null)
                                                                {
                                                                    if (tempNode.value.priority <= peekNode.value.priority
                                                                        && tempNode.childs[0].value.priority > peekNode.value.priority)
                                                                    {
                                                                        break;
                                                                    }
                                                                    tempNode = tempNode.childs[0];
                                                                }
                                                                peekNode.childs[1] = tempNode.childs[0];
                                                                tempNode.childs[0] = peekNode;
                                                            }
                                                            else
                                                            {
                                                                peekNode.childs[1] = backupNode.childs[0];
                                                                backupNode.childs[0] = peekNode;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            peekNode.childs[1] = lastTop.childs[0];
                                                            lastTop.childs[0] = peekNode;
                                                        }
                                                        // backupNode remembers the node just spliced in, so
                                                        // the next such node found deeper in the stack is
                                                        // placed relative to it.
                                                        backupNode = peekNode;
                                                    }
                                                }
                                                else
                                                {
                                                    stacks.Push(peekNode);
                                                    break;
                                                }
                                            }
                                            // Unless a looser ancestor was found and the new
                                            // operator already pushed, the folded tree becomes its
                                            // left child and it is pushed alone for this group.
                                            if (pushBack == false)
                                            {
                                                opnode.childs[0] = lastTop;
                                                stacks.Push(opnode);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        stacks.Push(lastTop);
                                        stacks.Push(opnode);
                                    }
                                }
                            }
                        }
                        break;
                    case MarkType.FUNC:
                        // Function nodes are pushed as their own group and filled later by
                        // BackTrackingByRP. A single argument lands in slot 1, while several
                        // arguments replace the child list in source order.
                        ExpTreeNode fcnode = new ExpTreeNode();
                        fcnode.value = marks[i];
                        stacks.Push(fcnode);
                        lastMarkIsFunc = true;

                        break;
                    case MarkType.COMMA:
                        ExpTreeNode comma = new ExpTreeNode();
                        comma.value = marks[i];
                        // After a comma the next operand must start a fresh argument instead of
                        // filling the right slot of whatever is on top, which is why
                        // lastMarkIsFunc is set.
                        lastMarkIsFunc = true;
                        bool isfind = false;

                        //先进do 2次，然后nsqrt的recFu Fac 2次来到这里			
                        foreach (ExpTreeNode item in stacks)
                        {
                            // Stack enumeration runs from top to bottom, so the innermost nsqrt
                            // without a degree takes this comma. The mark after the comma is
                            // parsed with Double.Parse as the degree, i skips over it, and in that
                            // case the comma node is not pushed. In "nsqrt(8,3)" the degree
                            // becomes 3 and 8 stays the only child. Double.Parse throws when that
                            // mark's text is not numeric, and the caller's catch reports it.
                            isfind = (item.value.value == "nsqrt");
                            if (isfind && item.isUsed == false)
                            {
                                i += 1;
                                item.nsqrtParam = Double.Parse(marks[i].value);
                                item.isUsed = true;
                                break;
                            }
                        }
                        if (!isfind)
                        {
                            // A separating comma needs at least one item under the current
                            // argument. With one item or none, GetRoot gives up and returns null
                            // with the syntax message in msg.
                            if (stacks.Count <= 1)
                            {
                                msg = strMsg;
                                return null;
                            }
                            // BackTrackingByComma folds the current argument into one subtree and
                            // pushes the comma node above it as a separator.
                            lastMarkIsComma = BackTrackingByComma(stacks, comma, lastMarkIsComma);
                        }

                        break;
                    case MarkType.NUM:
                    case MarkType.ALGEBRA:
                    case MarkType.BOOL:
                    case MarkType.STRING://时间计算
                        ExpTreeNode node = new ExpTreeNode();
                        node.value = marks[i];
                        // After a function, '(' or comma, the operand starts a new group.
                        // Otherwise it goes into the top node's slot 1, which for an operator is
                        // its pending right operand: in "1+2", '+'(1, empty) receives 2.
                        if (lastMarkIsFunc == true)
                        {
                            stacks.Push(node);
                            lastMarkIsFunc = false;
                        }
                        else
                        {
                            if (stacks.Count == 0)
                            {
                                stacks.Push(node);
                            }
                            else
                            {
                                ExpTreeNode topNode = stacks.Pop();
                                topNode.childs[1] = node;
                                stacks.Push(topNode);
                            }
                        }
                        break;
                    case MarkType.LRP:
                        if (marks[i].value == "(")
                        {
                            // The marker stays on the stack until BackTrackingByRP removes it, and
                            // lastMarkIsFunc makes the first item inside start fresh.
                            ExpTreeNode lpnode = new ExpTreeNode();
                            lpnode.value = marks[i];
                            stacks.Push(lpnode);
                            lastMarkIsFunc = true;
                        }
                        else
                        {
                            // The ')' itself is never pushed. The helper folds everything down to
                            // the matching marker and reports whether the result should be treated
                            // as a finished operand by the next operator.
                            lastMarkIsRP = BackTrackingByRP(stacks, lastMarkIsRP);
                        }
                        break;
                }
            }
            ExpTreeNode backToken = null;
            // Folds what remains after the last mark, two items at a time, until one node is left.
            // A '(' marker found on top is dropped, and a marker just below the top item is
            // removed while the item is put back. The same rotation scheme as in the operator case
            // runs here, with the top item pagePeakToken in the role of the new operator.
            while (stacks.Count > 1)
            {
                ExpTreeNode pagePeakToken = stacks.Pop();
                if (pagePeakToken.value.value == "(")
                {
                    continue;
                }
                ExpTreeNode pageLastToken = stacks.Pop();
                if (pageLastToken.value.value == "(")
                {
                    stacks.Push(pagePeakToken);
                }
                else if (lastMarkIsRP == true)
                {
                    // When the last mark closed a group that BackTrackingByRP left beside another
                    // node, the group becomes that node's right child.
                    pageLastToken.childs[1] = pagePeakToken;
                    lastMarkIsRP = false;
                    stacks.Push(pageLastToken);
                }
                else
                {
                    // If the lower item binds more loosely than the top one, the top subtree is
                    // simply its right operand; this finishes "1+2*3" as +(1, *(2,3)).
                    if (pageLastToken.value.priority < pagePeakToken.value.priority)
                    {
                        pageLastToken.childs[1] = pagePeakToken;
                        stacks.Push(pageLastToken);
                    }
                    else
                    {
                        // Otherwise the top item will become the parent, so the lower one first
                        // takes the top item's left operand as its missing right operand. The loop
                        // below then searches further down for nodes that bind more loosely.
                        if (pageLastToken.childs[1] == null)
                        {
                            pageLastToken.childs[1] = pagePeakToken.childs[0];
                        }

                        //如果pageLastToken优先级小于stacks里面的第一个并且大于pagePeakToken(相等的情况特殊),还要位移
                        //首先用栈推进，如果遇到pageLastToken < 栈的 stacksDown break;如果遇到相等的，backToken为比较++
                        bool pushBack = false;
                        while (stacks.Count > 0)
                        {
                            ExpTreeNode peekNode = stacks.Pop();
                            if (peekNode.value.type != MarkType.LRP)
                            {
                                // A node below that binds more loosely than the top item must stay
                                // above both. The top item adopts the lower one as its left child
                                // and becomes the looser node's right child, which is pushed back
                                // before the outer loop continues.
                                if (peekNode.value.priority < pagePeakToken.value.priority)
                                {
                                    pagePeakToken.childs[0] = pageLastToken;
                                    peekNode.childs[1] = pagePeakToken;
                                    stacks.Push(peekNode);
                                    pushBack = true;
                                    break;
                                }
                                else if (peekNode.value.priority < pageLastToken.value.priority)
                                {
                                    peekNode.childs[1] = pageLastToken;
                                    pageLastToken = peekNode;
                                }
                                else
                                {
                                    if (backToken != null)
                                    {
                                        if (peekNode.value.priority < backToken.value.priority)
                                        {
                                            ExpTreeNode tempNode = pageLastToken;
                                            while (tempNode != null && tempNode.childs[0] != null)
                                            {
                                                if (tempNode.value.priority <= peekNode.value.priority
                                                     && tempNode.childs[0].value.priority > peekNode.value.priority)
                                                {
                                                    break;
                                                }
                                                tempNode = tempNode.childs[0];
                                            }
                                            peekNode.childs[1] = tempNode.childs[0];
                                            tempNode.childs[0] = peekNode;
                                        }
                                        else
                                        {
                                            peekNode.childs[1] = backToken.childs[0];
                                            backToken.childs[0] = peekNode;
                                        }
                                    }
                                    else
                                    {
                                        peekNode.childs[1] = pageLastToken.childs[0];
                                        pageLastToken.childs[0] = peekNode;
                                    }
                                    backToken = peekNode;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        // With pushBack the folded tree is already on the stack. Otherwise the top
                        // item becomes the parent of the folded lower tree and is pushed back for
                        // the next round.
                        if (pushBack == true)
                        {
                            continue;
                        }
                        if (pageLastToken.childs[1] == null)
                        {
                            pageLastToken.childs[1] = pagePeakToken.childs[0];
                        }
                        pagePeakToken.childs[0] = pageLastToken;

                        stacks.Push(pagePeakToken);
                    }
                }
            }
            // Pop throws InvalidOperationException on an empty stack, which happens for an empty
            // token list, and the callers catch it. A root that is a '(' marker, or an operator
            // with neither child, means nothing usable was built and is reported as null with msg
            // left empty.
            ExpTreeNode _rootNode = stacks.Pop();
            if (_rootNode.value.type == MarkType.LRP)
            {
                return null;
            }
            else if (_rootNode.value.type == MarkType.OPER && _rootNode.childs[0] == null
                      && _rootNode.childs[1] == null)
            {
                return null;
            }
            return _rootNode;
        }

        /// <summary>
        /// pp
        /// </summary>
        /// <param name="stacks"></param>
        /// <param name="lastMarkIsRP"></param>
        /// <returns></returns>
        private static bool BackTrackingByRP(Stack<ExpTreeNode> stacks, bool lastMarkIsRP)
        {
            // Folds the stack down to the matching '(' when a ')' arrives. The top two items are
            // combined by priority until the marker is reached and discarded, or until a comma
            // marker is met. At a comma, lastMarkIsComma is set and the arguments are gathered for
            // the function below. Returns the new lastMarkIsRP: true when the closed group stays
            // on the stack as a separate operand, false when it was attached to an operator or
            // function underneath.
            bool lastMarkIsComma = false;
            while (stacks.Count > 0)
            {
                ExpTreeNode pageLastToken = stacks.Pop();

                // An empty group: the marker itself is on top and is simply discarded.
                if (pageLastToken.value.value == "(")
                {
                    break;
                }
                // A comma marker on top is left in place, and folding switches to gathering
                // arguments below.
                if (pageLastToken.value.value == ",")
                {
                    lastMarkIsComma = true;
                    stacks.Push(pageLastToken);
                    break;
                }
                if (stacks.Count > 0)
                {
                    ExpTreeNode pagePeakToken = stacks.Pop();

                    // A single item directly above the marker: the marker is discarded and the
                    // item remains as the group's result, as with "(1+2)", whose '+' subtree
                    // stays.
                    if (pagePeakToken.value.value == "(")
                    {
                        stacks.Push(pageLastToken);
                        break;
                    }
                    // An argument directly above a comma marker stays above the comma, where the
                    // gathering step below collects it.
                    if (pagePeakToken.value.value == ",")
                    {
                        stacks.Push(pagePeakToken);
                        stacks.Push(pageLastToken);
                        lastMarkIsComma = true;
                        break;
                    }

                    // As in GetRoot, a looser lower node takes the top subtree as its right
                    // operand, and the loop continues toward the marker.
                    if (pagePeakToken.value.priority < pageLastToken.value.priority)
                    {
                        pagePeakToken.childs[1] = pageLastToken;
                        stacks.Push(pagePeakToken);
                    }
                    else if (stacks.Count > 0)
                    {
                        //如果pageLastToken优先级大于stacks里面的第一个,还要位移，几种情况
                        //首先用栈推进，如果遇到pageLastToken〉= 栈的 stacksDown break;如果遇到相等的，backToken为比较++

                        bool isLastMarkIsPriority = false;
                        // Otherwise the top subtree must become an ancestor. The inner loop pops
                        // further nodes until it reaches the marker, a comma, or a node that binds
                        // more loosely than the top, and rotates equal-or-tighter nodes into the
                        // left spine as GetRoot does.
                        bool pushBack = false;
                        ExpTreeNode backToken = null;
                        while (stacks.Count > 0)
                        {
                            ExpTreeNode peekNode = stacks.Pop();
                            if (peekNode.value.value == "(")
                            {
                                // At the marker the two pending subtrees are joined and the marker
                                // is dropped. The joined group becomes the right child of an
                                // operator just outside the parenthesis, or is pushed as a
                                // separate item otherwise. isLastMarkIsPriority then ends the
                                // outer loop.
                                if (pagePeakToken.value.priority < pageLastToken.value.priority)
                                {
                                    pagePeakToken.childs[1] = pageLastToken;
                                    pageLastToken = pagePeakToken;
                                }
                                else
                                {
                                    if (pagePeakToken.childs[1] == null)
                                    {
                                        pagePeakToken.childs[1] = pageLastToken.childs[0];
                                    }
                                    pageLastToken.childs[0] = pagePeakToken;
                                }
                                if (stacks.Count > 0)
                                {
                                    ExpTreeNode outerToken = stacks.Pop();
                                    if (outerToken.value.type == MarkType.OPER)
                                    {
                                        outerToken.childs[1] = pageLastToken;
                                        stacks.Push(outerToken);
                                    }
                                    else
                                    {
                                        stacks.Push(outerToken);
                                        stacks.Push(pageLastToken);
                                    }
                                }
                                else
                                {
                                    stacks.Push(pageLastToken);
                                }
                                pushBack = true;
                                isLastMarkIsPriority = true;
                                break;
                            }
                            // At a comma the joined argument is pushed above the comma, and
                            // lastMarkIsComma requests gathering.
                            if (peekNode.value.value == ",")
                            {
                                if (pagePeakToken.value.priority < pageLastToken.value.priority)
                                {
                                    pagePeakToken.childs[1] = pageLastToken;
                                    pageLastToken = pagePeakToken;
                                }
                                else
                                {
                                    if (pagePeakToken.childs[1] == null)
                                    {
                                        pagePeakToken.childs[1] = pageLastToken.childs[0];
                                    }
                                    pageLastToken.childs[0] = pagePeakToken;
                                }
                                stacks.Push(pageLastToken);
                                pushBack = true;
                                lastMarkIsComma = true;
                                break;
                            }
                            else if (peekNode.value.priority < pageLastToken.value.priority)
                            {
                                // A node binding more loosely than pageLastToken becomes the
                                // parent of the joined pair and is pushed back, and the outer loop
                                // continues toward the marker.
                                if (pagePeakToken.childs[1] == null)
                                {
                                    pagePeakToken.childs[1] = pageLastToken.childs[0];
                                }
                                pageLastToken.childs[0] = pagePeakToken;
                                peekNode.childs[1] = pageLastToken;
                                pageLastToken = peekNode;
                                stacks.Push(pageLastToken);
                                pushBack = true;
                                break;
                            }
                            else if (peekNode.value.priority < pagePeakToken.value.priority)
                            {
                                // A node that binds at least as tightly as pageLastToken but more
                                // loosely than pagePeakToken takes pagePeakToken as its right
                                // operand and replaces it. backToken records it for later splices.
                                peekNode.childs[1] = pagePeakToken;
                                pagePeakToken = peekNode;
                                backToken = peekNode;
                            }
                            else if (backToken != null)
                            {
                                if (peekNode.value.priority < backToken.value.priority)
                                {
                                    ExpTreeNode tempNode = pagePeakToken;
                                    while (tempNode != null && tempNode.childs[0] != null)
                                    {
                                        if (tempNode.value.priority <= peekNode.value.priority
                                             && tempNode.childs[0].value.priority > peekNode.value.priority)
                                        {
                                            break;
                                        }
                                        tempNode = tempNode.childs[0];
                                    }
                                    // A popped node keeps any right operand it already has; only
                                    // an empty right slot receives the displaced left child.
                                    if (peekNode.childs[1] == null)
                                    {
                                        peekNode.childs[1] = tempNode.childs[0];
                                    }
                                    tempNode.childs[0] = peekNode;
                                    backToken = peekNode;
                                }
                                else
                                {
                                    if (peekNode.childs[1] == null)
                                    {
                                        peekNode.childs[1] = backToken.childs[0];
                                    }
                                    backToken.childs[0] = peekNode;
                                    backToken = peekNode;
                                }
                            }
                            else
                            {
                                if (peekNode.childs[1] == null)
                                {
                                    peekNode.childs[1] = pagePeakToken.childs[0];
                                }
                                pagePeakToken.childs[0] = peekNode;
                                backToken = peekNode;
                            }
                        }
                        // Once the marker or a comma has been handled, folding stops. After a
                        // plain pushBack the outer loop continues with the new top pair.
                        if (isLastMarkIsPriority == true || lastMarkIsComma == true)
                        {
                            break;
                        }
                        if (pushBack == true)
                        {
                            continue;
                        }
                        if (pagePeakToken.childs[1] == null)
                        {
                            pagePeakToken.childs[1] = pageLastToken.childs[0];
                        }
                        pageLastToken.childs[0] = pagePeakToken;
                        stacks.Push(pageLastToken);
                    }
                    else
                    {
                        // The lower item is the last one on the stack, so it becomes the parent
                        // with the top item as its right operand, and folding ends.
                        pagePeakToken.childs[1] = pageLastToken;
                        stacks.Push(pagePeakToken);
                        break;
                    }
                }
                else
                {
                    // A single item with nothing under it ends folding, since there is nothing
                    // left to combine.
                    stacks.Push(pageLastToken);
                    break;
                }
            }

            // With more than one item left, the group either feeds a multi-argument function or
            // becomes an operand of the node below it.
            if (stacks.Count > 1)
            {
                if (lastMarkIsComma == true)
                {
                    // Gathering pops subtrees down to the '(' marker, discarding the marker and
                    // any commas, so the subtrees arrive in reverse order. If the node under the
                    // marker is a function, its child list is replaced by the arguments, reversed
                    // back into source order. For "max(1,2)" the stack max ( 1 , 2 becomes max
                    // with children [1, 2], and childs.Count then equals the number of arguments
                    // that the evaluators compare with factorCount.
                    List<ExpTreeNode> childs = new List<ExpTreeNode>();
                    while (stacks.Count > 0)
                    {
                        ExpTreeNode peekToken = stacks.Pop();
                        if (peekToken.value.type == MarkType.LRP)
                        {
                            break;
                        }
                        if (peekToken.value.type == MarkType.COMMA)
                        {
                            continue;
                        }
                        else
                            childs.Add(peekToken);
                    }
                    if (stacks.Count > 0)
                    {
                        ExpTreeNode peekToken = stacks.Pop();
                        // Only a function node receives the gathered arguments. The node is pushed
                        // back either way, and lastMarkIsRP is cleared.
                        if (peekToken.value.type == MarkType.FUNC && childs.Count > 0)
                        {
                            peekToken.childs.Clear();
                            //childs的数量是变化的			
                            for (int i = childs.Count - 1; i >= 0; i--)
                            {
                                peekToken.childs.Add(childs[i]);
                            }

                        }
                        stacks.Push(peekToken);
                        lastMarkIsRP = false;
                    }
                }
                else
                {
                    // Without commas, the closed group becomes the right child of an operator or
                    // single-argument function below it. A one-argument call thus ends with slot 0
                    // empty and its argument in slot 1, the layout the evaluators require when
                    // factorCount is 1. Under any other node the group stays separate, and
                    // lastMarkIsRP is set.
                    ExpTreeNode rightToken = stacks.Pop();
                    ExpTreeNode leftToken = stacks.Pop();
                    switch (leftToken.value.type)
                    {
                        case MarkType.OPER:
                            lastMarkIsRP = false;
                            leftToken.childs[1] = rightToken;
                            stacks.Push(leftToken);
                            break;
                        case MarkType.FUNC:
                            lastMarkIsRP = false;
                            leftToken.childs[1] = rightToken;
                            stacks.Push(leftToken);
                            break;

                        default:
                            stacks.Push(leftToken);
                            stacks.Push(rightToken);
                            lastMarkIsRP = true;
                            break;
                    }
                }
            }
            else
            {
                // A single remaining item is a finished operand with nothing to attach to, so the
                // next operator will take it as its left child.
                lastMarkIsRP = true;
            }
            return lastMarkIsRP;
        }

        /// <summary>
        /// pp
        /// </summary>
        /// <param name="stacks"></param>
        /// <param name="node"></param>
        /// <param name="lastMarkIsComma"></param>
        /// <returns></returns>
        private static bool BackTrackingByComma(Stack<ExpTreeNode> stacks, ExpTreeNode node, bool lastMarkIsComma)
        {
            // Called at a separating comma. It folds the current argument, everything above the
            // nearest '(' or earlier comma marker, into one subtree and pushes the comma node
            // above it; the markers stay for BackTrackingByRP. The rotation steps mirror
            // BackTrackingByRP. Returns the comma flag that GetRoot passes back in at the next
            // comma.
            while (stacks.Count > 0)
            {
                ExpTreeNode pageLastToken = stacks.Pop();
                // An argument that is already a single item above a marker or an earlier comma is
                // left as it is, with the comma node pushed above it.
                if (pageLastToken.value.value == "(" || pageLastToken.value.value == ",")
                {
                    stacks.Push(pageLastToken);
                    stacks.Push(node);
                    break;
                }
                if (stacks.Count > 0)
                {
                    ExpTreeNode pagePeakToken = stacks.Pop();

                    if (pagePeakToken.value.value == "(" || pagePeakToken.value.value == ",")
                    {
                        stacks.Push(pagePeakToken);
                        stacks.Push(pageLastToken);
                        stacks.Push(node);
                        break;
                    }

                    if (pagePeakToken.value.priority < pageLastToken.value.priority)
                    {
                        pagePeakToken.childs[1] = pageLastToken;
                        stacks.Push(pagePeakToken);
                    }
                    else if (stacks.Count > 0)
                    {
                        //如果pageLastToken优先级大于stacks里面的第一个,还要位移，几种情况
                        //首先用栈推进，如果遇到pageLastToken〉= 栈的 stacksDown break;如果遇到相等的，backToken为比较++
                        bool isLastMarkIsPriority = false;
                        bool pushBack = false;
                        ExpTreeNode backToken = null;
                        while (stacks.Count > 0)
                        {
                            ExpTreeNode peekNode = stacks.Pop();
                            if (peekNode.value.value == "(" || peekNode.value.value == ",")
                            {
                                // Mirrors the marker case in BackTrackingByRP, except that the
                                // marker or comma found is put back, so the argument boundary
                                // stays on the stack beneath the joined argument.
                                stacks.Push(peekNode);
                                if (pagePeakToken.value.priority < pageLastToken.value.priority)
                                {
                                    pagePeakToken.childs[1] = pageLastToken;
                                    pageLastToken = pagePeakToken;
                                }
                                else
                                {
                                    if (pagePeakToken.childs[1] == null)
                                    {
                                        pagePeakToken.childs[1] = pageLastToken.childs[0];
                                    }
                                    pageLastToken.childs[0] = pagePeakToken;
                                }
                                stacks.Push(pageLastToken);
                                pushBack = true;
                                isLastMarkIsPriority = true;
                                break;
                            }
                            else if (peekNode.value.priority < pageLastToken.value.priority)
                            {
                                if (pagePeakToken.childs[1] == null)
                                {
                                    pagePeakToken.childs[1] = pageLastToken.childs[0];
                                }
                                pageLastToken.childs[0] = pagePeakToken;
                                peekNode.childs[1] = pageLastToken;
                                pageLastToken = peekNode;

                                stacks.Push(pageLastToken);
                                pushBack = true;
                                break;
                            }
                            else if (peekNode.value.priority < pagePeakToken.value.priority)
                            {
                                peekNode.childs[1] = pagePeakToken;
                                pagePeakToken = peekNode;
                                backToken = peekNode;
                            }
                            else if (backToken != null)
                            {
                                if (peekNode.value.priority < backToken.value.priority)
                                {
                                    ExpTreeNode tempNode = pagePeakToken;
                                    while (tempNode != null && tempNode.childs[0] != null)
                                    {
                                        if (tempNode.value.priority <= peekNode.value.priority
                                            && tempNode.childs[0].value.priority > peekNode.value.priority)
                                        {
                                            break;
                                        }
                                        tempNode = tempNode.childs[0];
                                    }
                                    if (peekNode.childs[1] == null)
                                    {
                                        peekNode.childs[1] = tempNode.childs[0];
                                    }
                                    tempNode.childs[0] = peekNode;
                                    backToken = peekNode;
                                }
                                else
                                {
                                    if (peekNode.childs[1] == null)
                                    {
                                        peekNode.childs[1] = backToken.childs[0];
                                    }
                                    backToken.childs[0] = peekNode;
                                    backToken = peekNode;
                                }
                            }
                            else
                            {
                                if (peekNode.childs[1] == null)
                                {
                                    peekNode.childs[1] = pagePeakToken.childs[0];
                                }
                                pagePeakToken.childs[0] = peekNode;
                                backToken = peekNode;
                            }
                        }
                        if (isLastMarkIsPriority == true)
                        {
                            break;
                        }
                        if (pushBack == true)
                        {
                            continue;
                        }
                        if (pagePeakToken.childs[1] == null)
                        {
                            pagePeakToken.childs[1] = pageLastToken.childs[0];
                        }
                        pageLastToken.childs[0] = pagePeakToken;
                        stacks.Push(pageLastToken);
                        stacks.Push(node);
                    }
                    else
                    {
                        pagePeakToken.childs[1] = pageLastToken;
                        stacks.Push(pagePeakToken);
                        break;
                    }
                }
                else
                {
                    stacks.Push(pageLastToken);
                    break;
                }
            }
            // When two items remain and the lower one is an operator with no children, it takes
            // the top item as its right operand and the flag is cleared. Otherwise both items stay
            // and the flag is set.
            if (stacks.Count > 1)
            {
                ExpTreeNode rightToken = stacks.Pop();
                ExpTreeNode leftToken = stacks.Pop();
                try
                {
                    if ((leftToken.value.type == MarkType.OPER && leftToken.childs[0] == null && leftToken.childs[1] == null))
                    {
                        lastMarkIsComma = false;
                        leftToken.childs[1] = rightToken;
                        stacks.Push(leftToken);
                    }
                    else
                    {
                        stacks.Push(leftToken);
                        stacks.Push(rightToken);
                        lastMarkIsComma = true;
                    }
                }
                catch
                {
                }
            }
            else
            {
                lastMarkIsComma = true;
            }
            return lastMarkIsComma;
        }

        /// <summary>
        /// pp
        /// </summary>
        /// <param name="node"></param>
        /// <param name="dicIndicators"></param>
        /// <returns></returns>
        public Parameter ValidateCalculate(ExpTreeNode node, Dictionary<string, IndicatorEntity> dicIndicators)
        {
            // Dry-run evaluator used for validation. Numbers, booleans and strings carry their own
            // text, each indicator is replaced by a placeholder of its data type, and operators
            // run their real CalCulate so argument-type errors surface. An ERROR result is thrown
            // as an exception whose text shows each indicator key replaced by its category name in
            // 【】 brackets.
            Parameter result = new Parameter();
            switch (node.value.type)
            {
                case MarkType.OPER:
                case MarkType.FUNC:
                    int factorCount = ((Operator)node.value).factorCount;
                    Parameter[] paras = new Parameter[factorCount];
                    // factorCount comes from the shared Operator, so it fixes the argument count
                    // for every use of that operator. One-argument operators require slot 0 empty
                    // and slot 1 filled, the layout GetRoot gives a unary minus and a
                    // single-argument call. Any other layout throws the argument-count message.
                    if (factorCount == 1)
                    {
                        if (node.childs[0] == null && node.childs[1] != null)
                        {
                            paras[0] = ValidateCalculate(node.childs[1], dicIndicators);
                        }
                        //负～号,假设是2个参数，这里也当成一个参数处理
                        else
                        {
                            throw new Exception(node.value.value + " 的参数个数不符 ");
                        }
                    }
                    else
                    {
                        // Other operators need exactly factorCount child slots. An empty slot
                        // becomes a ParaType.NULL parameter instead of failing, and that parameter
                        // is passed on to CalCulate.
                        if (factorCount == node.childs.Count)
                        {
                            for (int i = 0; i < node.childs.Count; i++)
                            {
                                if (node.childs[i] != null)
                                    paras[i] = ValidateCalculate(node.childs[i], dicIndicators);
                                else
                                {
                                    paras[i] = new Parameter();
                                    paras[i].type = ParaType.NULL;
                                }
                            }
                        }
                        else
                        {
                            throw new Exception(node.value.value + " 的参数个数不符 ");
                        }
                    }

                    // nsqrt receives two parameters: its argument, and the degree that GetRoot
                    // stored on the node, turned back into text with the current culture. The
                    // array has factorCount + 1 slots, so with factorCount 1 it is exactly
                    // [argument, degree]. With factorCount 0 nothing is called and the default
                    // Parameter is returned.
                    if (node.value.value == "nsqrt")
                    {
                        Parameter[] nsqrParas = new Parameter[factorCount + 1];
                        if (paras.Length != 0)
                        {
                            nsqrParas[0] = paras[0];
                            var nsqrtParam = new Parameter { type = ParaType.NUM, value = node.nsqrtParam.ToString() };
                            nsqrParas[1] = nsqrtParam;
                            result = ((Operator)node.value).CalCulate(nsqrParas);
                        }
                    }
                    else

                        result = ((Operator)node.value).CalCulate(paras);
                    if (result.type == ParaType.ERROR)
                    {
                        string value = result.value;
                        // Each indicator key found in the error text is replaced by its category
                        // name, so the message shows readable names instead of '#' keys.
                        foreach (string skey in dicIndicators.Keys)
                        {
                            if (value.Contains(skey))
                                value = value.Replace(skey, "【" + dicIndicators[skey].CategoryName + "】");
                        }
                        throw new Exception(value);
                    }
                    return result;
                case MarkType.NUM:
                    result.type = ParaType.NUM;
                    result.value = node.value.value;
                    return result;
                case MarkType.LRP:
                    return null;
                case MarkType.ALGEBRA:
                    IndicatorEntity expIndicator;
                    // Indicators missing from dicIndicators throw the invalid-indicator message.
                    // Placeholders follow the data type: dates become DATETIME with the current
                    // time, integer and floating types become NUM "1", and text or any other type
                    // becomes STRING "1". Only the result type of the tree is therefore
                    // meaningful.
                    if (dicIndicators.TryGetValue(node.value.value, out expIndicator))
                    {
                        result.operName = node.value.value;
                        switch (expIndicator.IndDataType)
                        {
                            case EmCore.Utils.DataType.DT_Date:
                                {
                                    result.type = ParaType.DATETIME;
                                    result.value = DateTime.Now.ToString();
                                    break;
                                }
                            case EmCore.Utils.DataType.DT_Int:
                            case EmCore.Utils.DataType.DT_Long:
                            case EmCore.Utils.DataType.DT_Short:
                            case EmCore.Utils.DataType.DT_Float:
                            case EmCore.Utils.DataType.DT_Double:
                                {
                                    result.type = ParaType.NUM;
                                    result.value = "1";
                                    break;
                                }
                            case EmCore.Utils.DataType.DT_Text:
                                {
                                    result.type = ParaType.STRING;
                                    result.value = "1";
                                    break;
                                }
                            default:
                                {
                                    result.type = ParaType.STRING;
                                    result.value = "1";
                                    break;
                                }
                        }
                        return result;
                    }
                    else
                    {
                        throw new Exception("变量" + node.value.value + "不是有效的指标名称");
                    }
                case MarkType.BOOL:
                    result.type = ParaType.BOOL;
                    result.value = node.value.value;
                    return result;
                case MarkType.STRING:
                    result.type = ParaType.STRING;
                    result.value = node.value.value;
                    return result;
                default:
                    return null;
            }
        }

        /// <summary>
        /// pp
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public Parameter Calculate(ExpTreeNode node)
        {
            // Evaluates the tree without any indicator data, with every indicator counted as the
            // number 1. Unlike ValidateCalculate, an ERROR result from an operator is returned
            // rather than thrown. Arity rules and the nsqrt call are the same as in
            // ValidateCalculate.
            Parameter result = new Parameter();
            switch (node.value.type)
            {
                case MarkType.OPER:
                case MarkType.FUNC:
                    int factorCount = ((Operator)node.value).factorCount;
                    Parameter[] paras = new Parameter[factorCount];
                    if (factorCount == 1)
                    {
                        if (node.childs[0] == null && node.childs[1] != null)
                        {
                            paras[0] = Calculate(node.childs[1]);
                        }
                        //负～号,假设是2个参数，这里也当成一个参数处理
                        else
                        {
                            throw new Exception(node.value.value + " 的参数个数不符 ");
                        }
                    }
                    else
                    {
                        if (factorCount == node.childs.Count)
                        {
                            for (int i = 0; i < node.childs.Count; i++)
                            {
                                if (node.childs[i] != null)
                                    paras[i] = Calculate(node.childs[i]);
                                else
                                {
                                    paras[i] = new Parameter();
                                    paras[i].type = ParaType.NULL;
                                }
                            }
                        }
                        else
                        {
                            throw new Exception(node.value.value + " 的参数个数不符 ");
                        }
                    }
                    if (node.value.value == "nsqrt")
                    {
                        Parameter[] nsqrParas = new Parameter[factorCount + 1];
                        if (paras.Length != 0)
                        {
                            nsqrParas[0] = paras[0];
                            var nsqrtParam = new Parameter { type = ParaType.NUM, value = node.nsqrtParam.ToString() };
                            nsqrParas[1] = nsqrtParam;
                            result = ((Operator)node.value).CalCulate(nsqrParas);
                        }
                    }
                    else
                        result = ((Operator)node.value).CalCulate(paras);

                    return result;
                case MarkType.NUM:
                    result.type = ParaType.NUM;
                    result.value = node.value.value;
                    return result;
                case MarkType.LRP:
                    return null;
                case MarkType.ALGEBRA:
                    result.type = ParaType.NUM;
                    result.value = "1";
                    return result;
                case MarkType.BOOL:
                    result.type = ParaType.BOOL;
                    result.value = node.value.value;
                    return result;
                case MarkType.STRING:
                    result.type = ParaType.STRING;
                    result.value = node.value.value;
                    return result;

                default:
                    return null;
            }
        }

        /// <summary>
        /// pp
        /// </summary>
        /// <param name="rootNode"></param>
        /// <returns></returns>
        public string ShowTree(ExpTreeNode rootNode)
        {
            // Draws the tree as text rows, one row per level. The width is maxChilds^(level-1)*2-1
            // columns, enough for a full tree of that fan-out. A binary tree three levels deep
            // gets 2^2*2-1 = 7 columns, with the top node in column 3 and its children in columns
            // 1 and 5. Node values longer than one character are then widened into one column per
            // character.
            StringBuilder sb = new StringBuilder();

            //知道子节点，算层数
            int level = GetLevel(rootNode);
            int maxChilds = GetMaxChildCount(rootNode);
            if (maxChilds == 0)
            {
                maxChilds = 1;
            }
            //知道子节点，算宽幅,整个图的宽度			
            int width = (int)(Math.Pow(maxChilds, level - 1) * 2 - 1);
            ExpTreeNode[,] node2D = new ExpTreeNode[level, width];
            //把节点放水平布置
            SetNodeToArray(this.root, node2D, width);

            //inspect node values
            List<List<string>> pixel2D = new List<List<string>>();
            SetNodeValueToPixel2D(node2D, pixel2D, width);

            //inspect pixel2D
            foreach (List<string> r in pixel2D)
            {
                foreach (string c in r)
                {
                    sb.Append(c);
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }

        /// <summary>
        /// pp
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private int GetMaxChildCount(ExpTreeNode node)
        {

            // Largest child-slot count of any node, counting empty slots too, so a unary minus
            // with [empty, x] counts 2. A node whose first two slots are both empty counts as a
            // leaf (0).
            int maxChilds = 0;

            if (node.childs.Count <= 0 || (node.childs[0] == null && node.childs[1] == null))
                return maxChilds;

            foreach (ExpTreeNode item in node.childs)
            {
                maxChilds++;
            }

            foreach (ExpTreeNode item in node.childs)
            {
                if (item != null)
                    maxChilds = Math.Max(maxChilds, GetMaxChildCount(item));
            }
            return maxChilds;
        }

        /// <summary>
        /// pp
        /// </summary>
        /// <param name="node2D"></param>
        /// <param name="pixel2D"></param>
        /// <param name="with"></param>
        private void SetNodeValueToPixel2D(ExpTreeNode[,] node2D, List<List<string>> pixel2D, int with)
        {
            // Walks the grid in row-major order, which is how foreach enumerates a rectangular
            // array, and starts a new row every with cells. Empty cells become a space and others
            // their value text. Each value longer than one character is then spread over extra
            // columns, with spaces inserted at the same position in every other row so columns
            // stay aligned: a "#12" adds two columns to the whole picture.
            List<string> pixelRow = new List<string>();
            int count = 0;
            foreach (ExpTreeNode node in node2D)
            {
                count++;
                // Empty cells are one character wide, so before widening every row has exactly
                // with entries and matching column positions.
                pixelRow.Add(node == null ? " " : node.value.value);
                if (count % with != 0) continue;

                pixel2D.Add(pixelRow);
                pixelRow = new List<string>();
            }
            for (int rowIdx = 0; rowIdx < pixel2D.Count; rowIdx++)
            {
                for (int colIdx = 0; colIdx < pixel2D[rowIdx].Count; colIdx++)
                {
                    if (pixel2D[rowIdx][colIdx].Length > 1)
                    {
                        string str = pixel2D[rowIdx][colIdx];
                        int strLength = pixel2D[rowIdx][colIdx].Length;
                        // Inserted characters shift the rest of the row, and colIdx then passes
                        // over them; being one character long, they fail the length test and are
                        // left alone.
                        pixel2D[rowIdx][colIdx] = str[0].ToString();//第一个字母赋给原来的
                        for (int idx = 1; idx < strLength; idx++)
                        {
                            pixel2D[rowIdx].Insert(colIdx + idx, str[idx].ToString());
                        }
                        for (int row = 0; row < pixel2D.Count; row++)
                        {
                            if (row != rowIdx)
                            {
                                for (int i = 1; i < strLength; i++)
                                {
                                    pixel2D[row].Insert(colIdx + i, " ");
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// pp
        /// </summary>
        /// <param name="node"></param>
        /// <param name="node2D"></param>
        /// <param name="with"></param>
        private void SetNodeToArray(ExpTreeNode node, ExpTreeNode[,] node2D, int with)
        {
            // Placement starts at row 0 over the full column range 0 to with - 1.
            Traversal(node, node2D, 0, 0, with - 1);
        }


        /// <summary>
        /// pp
        /// </summary>
        /// <param name="node"></param>
        /// <param name="node2D"></param>
        /// <param name="rowIdx"></param>
        /// <param name="startP"></param>
        /// <param name="endP"></param>
        private void Traversal(ExpTreeNode node, ExpTreeNode[,] node2D, int rowIdx, int startP, int endP)
        {
            // Places a node in the middle column of its range and recurses one row down, and empty
            // slots place nothing. Two children split the range at the middle column. Any other
            // number of children divides the range into equal parts: three children over 0..6 get
            // 0..2, 2..4 and 4..6, with middle columns 1, 3 and 5.
            if (node == null) return;
            int midIdx = (startP + endP) / 2;
            node2D[rowIdx, midIdx] = node;
            rowIdx++;
            if (node.childs.Count > 0)
            {
                if (node.childs.Count == 2)
                {
                    Traversal(node.childs[0], node2D, rowIdx, startP, midIdx - 1);
                    Traversal(node.childs[1], node2D, rowIdx, midIdx + 1, endP);
                }
                else
                {
                    // Integer division can leave columns unused: four children over 0..6 get 0..1,
                    // 1..2, 2..3 and 3..4, and columns 5 and 6 stay empty.
                    int tempWith = (endP - startP) / node.childs.Count;
                    int i = 0;
                    foreach (ExpTreeNode item in node.childs)
                    {
                        Traversal(item, node2D, rowIdx, startP + i * tempWith, startP + (++i) * tempWith);
                    }
                }

            }
        }

        /// <summary>
        /// pp
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private int GetLevel(ExpTreeNode node)
        {
            // Depth counting the node itself, ignoring empty slots: a leaf is 1 and a unary minus
            // over a number is 2.
            int level = 0;
            if (node != null)
            {
                if (node.childs.Count > 0)
                {
                    foreach (ExpTreeNode item in node.childs)
                    {
                        if (item != null)
                            level = Math.Max(GetLevel(item), level);
                    }
                }
            }
            return level + 1;
        }

        /// <summary>
        /// Evaluates the tree against one DataRow. A key found in dictNew reads the column that
        /// dictNew names and is typed NUM. Other keys must be in dicIndicators, which supplies the
        /// type, and are read from the column named by the key itself. A missing column makes the
        /// DataRow indexer throw ArgumentException, and an unknown key throws the invalid-indicator
        /// message. Arity rules and nsqrt are as in ValidateCalculate, but ERROR results are
        /// returned, not thrown.
        /// </summary>
        internal Parameter Calculate(ExpTreeNode node, DataRow drTemp, Dictionary<string, IndicatorEntity> dicIndicators, Dictionary<string, string> dictNew = null)
        {
            Parameter result = new Parameter();
            switch (node.value.type)
            {
                case MarkType.OPER:
                case MarkType.FUNC:
                    int factorCount = ((Operator)node.value).factorCount;
                    Parameter[] paras = new Parameter[factorCount];
                    if (factorCount == 1)
                    {
                        if (node.childs[0] == null && node.childs[1] != null)
                        {
                            paras[0] = Calculate(node.childs[1], drTemp, dicIndicators, dictNew);
                            // ra and rd applied to an indicator do not use the indicator's own
                            // value. They read the column "RA(key)" or "RD(key)" from the same
                            // row, so ra(#12) reads column "RA(#12)". A DBNull cell yields an
                            // empty string through ToString. For rd the cell must parse as an
                            // integer; otherwise the parameter keeps the indicator's own value
                            // text, now typed NUM.
                            if (node.childs[1].value.type == MarkType.ALGEBRA)
                            {
                                switch (node.value.value.Trim().ToLower())
                                {
                                    case "ra":
                                        paras[0].type = ParaType.NUM;
                                        paras[0].value = drTemp["RA(" + node.childs[1].value.value + ")"] != null ? drTemp["RA(" + node.childs[1].value.value + ")"].ToString() : "";
                                        break;
                                    case "rd":
                                        paras[0].type = ParaType.NUM;
                                        if (drTemp["RD(" + node.childs[1].value.value + ")"] != null)
                                        {
                                            int valueValue = 0;
                                            if (int.TryParse(drTemp["RD(" + node.childs[1].value.value + ")"].ToString(), out valueValue))
                                                paras[0].value = valueValue.ToString();
                                        }
                                        break;
                                }
                            }
                            else if (node.childs[1].value.type == MarkType.FUNC)
                            {
                                // ra or rd applied to a function result treats that result as a
                                // position and maps index n to Rows.Count - n + 1: with 10 rows in
                                // the table, an index of 3 becomes 10 - 3 + 1 = 8. Text that is
                                // not an integer is passed on unchanged.
                                switch (node.value.value)
                                {
                                    case "ra":
                                    case "rd":
                                        int index = 0;
                                        if (int.TryParse(paras[0].value, out index))
                                            paras[0].value = (drTemp.Table.Rows.Count - index + 1).ToString();
                                        break;
                                }
                            }
                        }
                        else
                        {
                            throw new Exception(node.value.value + " 的参数个数不符 ");
                        }
                    }
                    else
                    {
                        if (factorCount == node.childs.Count)
                        {
                            for (int i = 0; i < node.childs.Count; i++)
                            {
                                if (node.childs[i] != null)
                                    paras[i] = Calculate(node.childs[i], drTemp, dicIndicators, dictNew);
                                else
                                {
                                    paras[i] = new Parameter();
                                    paras[i].type = ParaType.NULL;
                                }
                            }
                        }
                        else
                        {
                            throw new Exception(node.value.value + " 的参数个数不符 ");
                        }
                    }
                    if (node.value.value == "nsqrt")
                    {
                        Parameter[] nsqrParas = new Parameter[factorCount + 1];
                        if (paras.Length != 0)
                        {
                            nsqrParas[0] = paras[0];
                            var nsqrtParam = new Parameter { type = ParaType.NUM, value = node.nsqrtParam.ToString() };
                            nsqrParas[1] = nsqrtParam;
                            result = ((Operator)node.value).CalCulate(nsqrParas);
                        }
                    }
                    else
                        result = ((Operator)node.value).CalCulate(paras);
                    return result;
                case MarkType.NUM:
                    result.type = ParaType.NUM;
                    result.value = node.value.value;
                    return result;
                case MarkType.LRP:
                    return null;
                case MarkType.ALGEBRA:
                    if (dictNew != null && dictNew.ContainsKey(node.value.value))
                    {
                        // dictNew lets a key point at a column with another name; such values are
                        // typed NUM and dicIndicators is not consulted.
                        result.type = ParaType.NUM;
                        result.operName = node.value.value;
                        result.value = drTemp[dictNew[node.value.value]].ToString();
                        return result;
                    }
                    IndicatorEntity expIndicator;
                    if (dicIndicators.TryGetValue(node.value.value, out expIndicator))
                    {
                        result.operName = node.value.value;
                        // The cell is read as text through ToString, so a DBNull cell becomes an
                        // empty string; the data type from dicIndicators only sets the parameter
                        // type.
                        result.value = drTemp[node.value.value].ToString();
                        switch (expIndicator.IndDataType)
                        {
                            case EmCore.Utils.DataType.DT_Date:
                                {
                                    result.type = ParaType.DATETIME;
                                    break;
                                }
                            case EmCore.Utils.DataType.DT_Int:
                            case EmCore.Utils.DataType.DT_Long:
                            case EmCore.Utils.DataType.DT_Short:
                            case EmCore.Utils.DataType.DT_Float:
                            case EmCore.Utils.DataType.DT_Double:

                                {
                                    result.type = ParaType.NUM;
                                    break;
                                }
                            case EmCore.Utils.DataType.DT_Text:
                                {
                                    result.type = ParaType.STRING;
                                    break;
                                }
                            default:
                                {
                                    result.type = ParaType.STRING;
                                    break;
                                }
                        }
                        return result;
                    }
                    else
                    {
                        throw new Exception("变量" + node.value.value + "不是有效的指标名称");
                    }
                case MarkType.BOOL:
                    result.type = ParaType.BOOL;
                    result.value = node.value.value;
                    return result;
                case MarkType.STRING:
                    result.type = ParaType.STRING;
                    result.value = node.value.value;
                    return result;
                default:
                    return null;
            }
        }

        /// <summary>
        /// pp
        /// </summary>
        /// <param name="node"></param>
        /// <param name="drTemp"></param>
        /// <param name="dicIndicators"></param>
        /// <returns></returns>
        internal Parameter CalculateForFinacial(ExpTreeNode node, DataRow drTemp, Dictionary<string, List<string>> dicIndicators)
        {
            // Evaluates against a DataRow for indicators that each stand for several columns.
            // dicIndicators maps each key to a list of column names, and the indicator's parameter
            // carries those columns' values in valueDict rather than in value. Operator ERROR
            // results throw with the raw message. Arity rules and nsqrt match ValidateCalculate.
            Parameter result = new Parameter();
            switch (node.value.type)
            {
                case MarkType.OPER:
                case MarkType.FUNC:
                    int factorCount = ((Operator)node.value).factorCount;
                    Parameter[] paras = new Parameter[factorCount];
                    if (factorCount == 1)
                    {
                        if (node.childs[0] == null && node.childs[1] != null)
                        {
                            paras[0] = CalculateForFinacial(node.childs[1], drTemp, dicIndicators);
                        }
                        //负～号,假设是2个参数，这里也当成一个参数处理
                        else
                        {
                            throw new Exception(node.value.value + " 的参数个数不符 ");
                        }
                    }
                    else
                    {
                        if (factorCount == node.childs.Count)
                        {
                            for (int i = 0; i < node.childs.Count; i++)
                            {
                                if (node.childs[i] != null)
                                    paras[i] = CalculateForFinacial(node.childs[i], drTemp, dicIndicators);
                                else
                                {
                                    paras[i] = new Parameter();
                                    paras[i].type = ParaType.NULL;
                                }
                            }
                        }
                        else
                        {
                            throw new Exception(node.value.value + " 的参数个数不符 ");
                        }
                    }
                    if (node.value.value == "nsqrt")
                    {
                        Parameter[] nsqrParas = new Parameter[factorCount + 1];
                        if (paras.Length != 0)
                        {
                            nsqrParas[0] = paras[0];
                            var nsqrtParam = new Parameter { type = ParaType.NUM, value = node.nsqrtParam.ToString() };
                            nsqrParas[1] = nsqrtParam;
                            result = ((Operator)node.value).CalCulate(nsqrParas);
                        }
                    }
                    else
                        result = ((Operator)node.value).CalCulate(paras);

                    if (result.type == ParaType.ERROR)
                    {
                        throw new Exception(result.value);
                    }
                    return result;
                case MarkType.NUM:
                    result.type = ParaType.NUM;
                    result.value = node.value.value;
                    return result;
                case MarkType.LRP:
                    return null;
                case MarkType.ALGEBRA:
                    if (dicIndicators.ContainsKey(node.value.value))
                    {
                        result.operName = node.value.value;
                        result.type = ParaType.NUM;
                        List<string> varList = dicIndicators[node.value.value];
                        Dictionary<string, double> valueDict = new Dictionary<string, double>();
                        // Each listed column is parsed as a double with the current culture. Cells
                        // that do not parse, including DBNull (whose text is empty), become 0. A
                        // column named twice in the list overwrites the same entry.
                        varList.ForEach(t =>
                        {
                            double value;
                            if (double.TryParse(drTemp[t].ToString(), out value))
                            {
                                valueDict[t] = value;
                            }
                            else
                            {
                                valueDict[t] = 0;
                            }
                        });
                        result.valueDict = valueDict;
                        return result;
                    }
                    else
                    {
                        throw new Exception("变量" + node.value.value + "不是有效的指标名称");
                    }
                case MarkType.BOOL:
                    result.type = ParaType.BOOL;
                    result.value = node.value.value;
                    return result;
                case MarkType.STRING:
                    result.type = ParaType.STRING;
                    result.value = node.value.value;
                    return result;
                default:
                    return null;
            }
        }

        /// <summary>
        /// 验证四则已经明需要用到的
        /// </summary>
        /// <param name="exp"></param>
        /// <param name="sbOut"></param>
        /// <param name="desiredType"></param>
        /// <returns></returns>
        public bool ValidateForQuote(string exp, out StringBuilder sbOut, ParaType desiredType = ParaType.NUM)
        {
            // Validation for formulas whose indicators have no metadata. It runs the same steps
            // and messages as Validate with a desired type, but the dry run uses
            // ValidateCalculateForQuote, where every indicator counts as the number 1. A formula
            // is therefore checked only by structure and operator argument types. The expected
            // type defaults to NUM.
            sbOut = new StringBuilder();
            try
            {
                List<Mark> marks = GetMarks(exp);
                if (marks == null)
                {
                    sbOut.Append("表达式为空");
                    return false;
                }

                var lowerExp = exp.ToLower();
                if (lowerExp.Contains(",") == true &&
                    lowerExp.Contains("max") == false &&
                    lowerExp.Contains("min") == false &&
                    lowerExp.Contains("round") == false &&
                    lowerExp.Contains("nsqrt") == false)
                {
                    sbOut.Append(strMsg);
                    return false;
                }
                string str = ValidateMarks(marks);
                if (str.Length > 0)
                {
                    sbOut.Append(str);
                    return false;
                }
                string marksError = "";
                this.root = GetRoot(marks, out marksError);
                if (this.root == null)
                {
                    if (!string.IsNullOrEmpty(marksError))
                        sbOut.Append(marksError);
                    return false;
                }
                // This dry run never looks indicators up, so any '#' key passes here. A key that
                // dicNoValue lacks only fails later, when CalculateForQuote reads it.
                var type = ValidateCalculateForQuote(this.root);
                if (desiredType != type.type)
                {
                    sbOut.AppendLine("类型不符：表达式结果是" + type.type.ToString() + "类型, 您选择的类型为" + desiredType.ToString());
                    return false;
                }
                sbOut.AppendLine();
                return true;
            }

            catch (Exception ex)
            {
                sbOut.AppendLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Dry run in which every indicator is NUM "1" and no dictionary is needed. Unlike
        /// ValidateCalculate, a one-argument operator with another slot layout does not throw here:
        /// its parameter stays null and is passed to CalCulate as it is. ERROR results are thrown.
        /// </summary>
        public Parameter ValidateCalculateForQuote(ExpTreeNode node)
        {
            Parameter result = new Parameter();
            switch (node.value.type)
            {
                case MarkType.OPER:
                case MarkType.FUNC:
                    int factorCount = ((Operator)node.value).factorCount;
                    Parameter[] paras = new Parameter[factorCount];
                    if (factorCount == 1)
                    {
                        if (node.childs[0] == null && node.childs[1] != null)
                        {
                            paras[0] = ValidateCalculateForQuote(node.childs[1]);
                        }
                    }
                    else
                    {
                        if (factorCount == node.childs.Count)
                        {
                            for (int i = 0; i < node.childs.Count; i++)
                            {
                                if (node.childs[i] != null)
                                    paras[i] = ValidateCalculateForQuote(node.childs[i]);
                                else
                                {
                                    paras[i] = new Parameter();
                                    paras[i].type = ParaType.NULL;
                                }
                            }
                        }
                        else
                        {
                            throw new Exception(node.value.value + " 的参数个数不符 ");
                        }
                    }

                    if (node.value.value == "nsqrt")
                    {
                        Parameter[] nsqrParas = new Parameter[factorCount + 1];
                        if (paras.Length != 0)
                        {
                            nsqrParas[0] = paras[0];
                            var nsqrtParam = new Parameter { type = ParaType.NUM, value = node.nsqrtParam.ToString() };
                            nsqrParas[1] = nsqrtParam;
                            result = ((Operator)node.value).CalCulate(nsqrParas);
                        }
                    }
                    else

                        result = ((Operator)node.value).CalCulate(paras);
                    if (result.type == ParaType.ERROR)
                    {
                        string value = result.value;
                        throw new Exception(value);
                    }
                    return result;
                case MarkType.NUM:
                    result.type = ParaType.NUM;
                    result.value = node.value.value;
                    return result;
                case MarkType.LRP:
                    return null;
                case MarkType.ALGEBRA:
                    result.operName = node.value.value;
                    result.type = ParaType.NUM;
                    result.value = "1";
                    return result;
                case MarkType.BOOL:
                    result.type = ParaType.BOOL;
                    result.value = node.value.value;
                    return result;
                case MarkType.STRING:
                    result.type = ParaType.STRING;
                    result.value = node.value.value;
                    return result;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Evaluates with indicator values taken from dicNoValue by key; a missing key makes the
        /// dictionary indexer throw KeyNotFoundException. Arity mismatches do not throw here: the
        /// affected parameters stay null when passed to CalCulate. ERROR results are returned
        /// rather than thrown.
        /// </summary>
        internal Parameter CalculateForQuote(ExpTreeNode node, Dictionary<string, double> dicNoValue)
        {
            Parameter result = new Parameter();
            switch (node.value.type)
            {
                case MarkType.OPER:
                case MarkType.FUNC:
                    int factorCount = ((Operator)node.value).factorCount;
                    Parameter[] paras = new Parameter[factorCount];
                    if (factorCount == 1)
                    {
                        if (node.childs[0] == null && node.childs[1] != null)
                        {
                            paras[0] = CalculateForQuote(node.childs[1], dicNoValue);
                        }
                    }
                    else
                    {
                        if (factorCount == node.childs.Count)
                        {
                            for (int i = 0; i < node.childs.Count; i++)
                            {
                                if (node.childs[i] != null)
                                    paras[i] = CalculateForQuote(node.childs[i], dicNoValue);
                                else
                                {
                                    paras[i] = new Parameter();
                                    paras[i].type = ParaType.NULL;
                                }
                            }
                        }
                    }
                    if (node.value.value == "nsqrt")
                    {
                        Parameter[] nsqrParas = new Parameter[factorCount + 1];
                        if (paras.Length != 0)
                        {
                            nsqrParas[0] = paras[0];
                            var nsqrtParam = new Parameter { type = ParaType.NUM, value = node.nsqrtParam.ToString() };
                            nsqrParas[1] = nsqrtParam;
                            result = ((Operator)node.value).CalCulate(nsqrParas);
                        }
                    }
                    else
                        result = ((Operator)node.value).CalCulate(paras);
                    return result;
                case MarkType.NUM:
                    result.type = ParaType.NUM;
                    result.value = node.value.value;
                    return result;
                case MarkType.LRP:
                    return null;
                case MarkType.ALGEBRA:
                    result.operName = node.value.value;

                    // The double is turned into text with the current culture, since all the
                    // walkers carry values as strings in Parameter.value.
                    result.value = dicNoValue[node.value.value].ToString();
                    result.type = ParaType.NUM;

                    return result;
                case MarkType.BOOL:
                    result.type = ParaType.BOOL;
                    result.value = node.value.value;
                    return result;
                case MarkType.STRING:
                    result.type = ParaType.STRING;
                    result.value = node.value.value;
                    return result;
                default:
                    return null;
            }
        }
        /// <summary>
        /// Drops the references to the tree, the operator lists and the lookup tables. The object
        /// cannot parse afterwards, because GetOps would dereference the null dictionaries at the
        /// start of GetMarks.
        /// </summary>
        public void Dispose()
        {
            root = null;
            baseOps = null;
            custOps = null;
            dicBaseOps = null;
            dicCustOps = null;
        }
    }
}
