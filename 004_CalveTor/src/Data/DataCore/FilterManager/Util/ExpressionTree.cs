/*
 * Turns a filter formula into a binary expression tree, type-checks it, and then tests data rows
 * against it. GetMarksNotTolerant (strict) or GetMarks (lenient) splits text into Mark tokens.
 * ValidateMarks checks each token's neighbours, GetRoot folds the tokens into ExpTreeNode subtrees
 * on a stack by comparing Priority(), and Simplify merges a unary minus into a positive number.
 * Validate(List<Mark>, …) stores the tree in the public root field after a dry run with sample
 * indicator values, and Matching evaluates that same root against a DataRow, so Validate must run
 * first. RepalceAlgebra and VerifyHasOperators work on token lists, and ShowTree draws a tree as
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CalveTor.Global;
using System.Diagnostics;
using System.Data;
using CalveTor.Data.DataCore.FilterManager.Entity;

namespace CalveTor.Data.DataCore.FilterManager.Util
{
    /// <summary>
    /// 表达式树 类
    /// </summary>
    public class ExpressionTree
    {
        /// <summary>
        /// 树根节点
        /// </summary>
        public ExpTreeNode root;

        /// <summary>
        /// Recursively reports whether this node or one of its descendants holds an ALGEBRA mark,
        /// which is the kind of mark the evaluators look up in filterDict. The node itself is
        /// tested first. Children are searched only when a left child exists, and the right child
        /// is tried only after the left subtree returned false. The argument must not be null,
        /// because node.value is read at once.
        /// </summary>
        public bool HasALGEBRA(ExpTreeNode node)
        {
            // tempbool first records the node's own kind. The nested child checks below run only
            // when that test was false.
            bool tempbool = false;
            if (node.value.Type() == MarkType.ALGEBRA)
            {
                tempbool = true;
            }
            if (tempbool)
            {
                return true;
            }
            else
            {
                // The right-child search sits inside this block, so a node whose left is null
                // never has its right subtree examined.
                if (node.left != null)
                {
                    // The left subtree is searched first, and a true result returns immediately
                    // without visiting the right subtree.
                    tempbool = HasALGEBRA(node.left);
                    if (tempbool)
                    {
                        return true;
                    }
                    if (node.right != null)
                    {
                        tempbool = HasALGEBRA(node.right);
                        if (tempbool)
                        {
                            return true;
                        }
                        return false;
                    }
                    return tempbool;
                }
                else
                {
                    return tempbool;
                }
            }
        }

        /// <summary>
        /// 验证公式
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public bool Validate(string exp, out StringBuilder sbOut)
        {
            // Diagnostic variant. It tokenizes strictly, builds a tree, and writes into sbOut the
            // evaluation result, the drawn tree and every token's text, separated by '---'
            // markers. It returns true whenever no exception escapes, and false with the exception
            // text appended otherwise. The local root shadows the field, so the stored tree used
            // by Matching is left untouched.
            List<Mark> marks = null;
            ExpTreeNode root = null;
            sbOut = new StringBuilder();
            try
            {
                // GetMarksNotTolerant returns null for an empty formula or for one holding the
                // bracketed ask-at-query marker. GetRoot then reads marks.Count on null, and the
                // exception this raises is caught below, so such input returns false with that
                // exception message.
                marks = GetMarksNotTolerant(exp, sbOut);
                root = GetRoot(marks);
                if (root != null)
                {
                    // Calculate(ExpTreeNode) always returns null, and AppendLine(null) adds only a
                    // line break, so the result slot in the output stays empty.
                    sbOut.AppendLine(Calculate(root));
                    sbOut.AppendLine("---");
                    sbOut.Append(ShowTree(root));
                    sbOut.AppendLine("---");
                }
                if (marks != null)
                {
                    // Token texts follow the tree drawing in input order, one per output row, so
                    // the tokenizer's view of the formula can be compared with the tree.
                    foreach (Mark m in marks)
                    {
                        sbOut.AppendLine(m.Value());
                    }
                    sbOut.AppendLine("---");
                }
                return true;
            }
            catch (Exception ex)
            {
                sbOut.AppendLine(ex.Message);
                return false;
            }

        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="marks"></param>
        /// <param name="sbOut"></param>
        /// <returns></returns>
        public bool Validate(List<Mark> marks, StringBuilder sbOut, Dictionary<string, ExpressionFilterEntity> filterDict)
        {
            // The shared root is cleared first. Once GetRoot succeeds, the field holds the new
            // tree even if a later type check returns false, and Matching will use whatever is
            // stored here.
            root = null;
            try
            {
                // ValidateMarks throws one exception carrying every neighbour and
                // parenthesis-count message. It is caught below and its text copied into sbOut, so
                // GetRoot never runs on a list with those problems.
                ValidateMarks(marks);
                root = GetRoot(marks);
                if (root != null)
                {
                    // Simplify runs before the dry run and before Matching reads root, so a minus
                    // written directly before a positive number is already a negative Number leaf
                    // at both stages. The returned node must be kept because the root itself can
                    // be replaced.
                    root = Simplify(root);

                    string resultType = "";
                    // CalculateForValidate substitutes a sample value for each indicator (the
                    // current time or '1') and appends every type mismatch to sbOut instead of
                    // throwing. The resultType it reports is not read afterwards.
                    string str = CalculateForValidate(root, filterDict,out resultType,sbOut);
                    // Any text in sbOut counts as a failure here, including text the caller put
                    // there beforehand, so the caller must pass an empty builder.
                    if(sbOut.Length>0)
                    {
                        return false;
                    }
                    bool bResult = false;
                    // The whole formula must reduce to text that bool.TryParse accepts. '#1 + 2'
                    // with a DECIMAL indicator evaluates to '3' ('1' plus '2') and is rejected
                    // here as not boolean. '#1 > 2' evaluates to 'False' and passes.
                    if (str == null || !bool.TryParse(str, out bResult))
                    {
                        sbOut.AppendLine("运算结果不是布尔型");
                        return false;
                    }
                    // On success sbOut ends up holding the dry-run result, the tree drawing and
                    // the token texts, in that order.
                    sbOut.AppendLine(str);
                    sbOut.AppendLine("---");
                    sbOut.Append(ShowTree(root));
                    sbOut.AppendLine("---");
                }
                else
                {
                    // GetRoot returns null when only a parenthesis, or an operator with no
                    // operands, remains; this is reported as not a valid expression.
                    sbOut.AppendLine("不是有效表达式");
                    return false;
                }
              
                if (marks != null)
                {
                    foreach (Mark m in marks)
                    {
                        sbOut.AppendLine(m.Value());
                    }
                    sbOut.AppendLine("---");
                }

                return true;
            }
            catch (Exception ex)
            {
                // Messages from ValidateMarks and from the tree builder arrive here as the
                // exception text, so the caller sees them in sbOut exactly like type-check
                // messages.
                sbOut.AppendLine(ex.Message);
                return false;
            }            
        }

        /// <summary>
        /// Checks each token only against its immediate predecessor and successor, counting '(' and
        /// ')' as it goes. It collects messages instead of stopping at the first problem, and
        /// throws all of them as one Exception at the end, with the unequal-parenthesis message
        /// placed first. Mark kinds without a case, such as NULLVALUE, pass unchecked. Only the
        /// totals of '(' and ')' are compared, not their nesting.
        /// </summary>
        private void ValidateMarks(List<Mark> marks)
        {
            // index starts at -1 because the loop pre-increments it. le counts '(' and ri counts
            // ')'. sb accumulates the messages.
            int index = -1;
            int ri = 0;
            int le = 0;
            StringBuilder sb = new StringBuilder();
            while (++index < marks.Count)
            {
                switch (marks[index].Type())
                {

                    // Operators are split three ways: '-', which may be unary; RA and RD, which
                    // must open a parenthesis; and every other binary operator.
                    case MarkType.OPER:
                        bool isRight = true;                        
                        // '-' is accepted when the next token is a number, or when the next token
                        // is an indicator or '(' and the previous token is an indicator, ')' or a
                        // number. A leading '-' before a number passes ('-3 > #1'). A leading '-'
                        // before an indicator or '(' fails, because there is no previous token to
                        // approve it. A trailing '-' also fails, because the look-ahead never runs
                        // and isRight stays false.
                        if (marks[index].Value() == "-")
                        {
                            isRight = false;
                            int next = index;
                            int pre = index;
                            // This while loop, like the look-ahead and look-behind loops below,
                            // always breaks after one pass, so it means "if a next token exists,
                            // test it". When no such token exists, the value preset before the
                            // loop decides the outcome.
                            while (++next < marks.Count)
                            {
                                if (marks[next].Type() == MarkType.NUM)
                                {
                                    isRight = true;
                                }
                                else if (marks[next].Type() == MarkType.ALGEBRA || (marks[next].Type() == MarkType.LRP && marks[next].Value() == "("))
                                {
                                    isRight = false;
                                    // The backward look is a single step as well. With no previous
                                    // token, isRight keeps the false set just before, so the minus
                                    // is reported.
                                    while (--pre >=0)
                                    {
                                        if (marks[pre].Type() == MarkType.ALGEBRA || (marks[pre].Type() == MarkType.LRP && marks[pre].Value() == ")") || marks[pre].Type() == MarkType.NUM)
                                        {
                                            isRight = true;
                                        }
                                        else
                                        {
                                            isRight = false;
                                        }
                                        break;
                                    }
                                }
                                else
                                {
                                    isRight = false;
                                }
                                break;
                            }
                            if (!isRight)
                            {
                                sb.AppendLine("-缺少有效减数");
                            }
                        }
                        else if (marks[index].Value() == "RA" || marks[index].Value() == "RD")
                        {
                            // RA and RD must be followed directly by '('. Any other next token, or
                            // the end of the list, produces the missing-expression message.
                            isRight = false;
                            int next = index;
                            while (++next < marks.Count)
                            {
                                if (marks[next].Type() == MarkType.LRP && marks[next].Value() == "(")
                                {
                                    isRight = true;
                                }
                                else
                                {
                                    isRight = false;
                                }
                                break;
                            }
                            if (!isRight)
                            {
                                sb.AppendLine(marks[index].Value() + "之后没有有效表达式");
                            }
                        }
                        else
                        {
                            // Other operators need a next token that is RA or RD, '-', or any
                            // non-operator; ')' also passes this step. So '#1 > -3' passes, while
                            // in '#1 > > 3' the first '>' is reported for what follows it. An
                            // operator at the end of the list fails because isRight stays false.
                            isRight = false;
                            int next = index;
                            while (++next < marks.Count)
                            {
                                if (marks[next].Type() == MarkType.OPER && (marks[next].Value() == "RA" || marks[next].Value() == "RD"))
                                {
                                    isRight = true;
                                }
                                else if (marks[next].Type() == MarkType.OPER && marks[next].Value() != "-")
                                {
                                    isRight = false;
                                }
                                else
                                {
                                    isRight = true;
                                }
                                break;
                            }
                            if (!isRight)
                            {
                                sb.AppendLine(marks[index].Value() + " 之后没有有效表达式 ");
                            }

                            // The previous token must exist and be neither an operator nor '(' .
                            // An operator at the start fails, and in '#1 > > 3' the second '>' is
                            // reported for what precedes it.
                            isRight = false;
                            int pre = index;
                            while (--pre >= 0)
                            {
                                if (marks[pre].Type() == MarkType.OPER || (marks[pre].Type() == MarkType.LRP && marks[pre].Value() == "("))
                                {
                                    isRight = false;
                                }
                                else
                                {
                                    isRight = true;
                                }
                                break;
                            }
                            if (!isRight)
                            {
                                sb.AppendLine(marks[index].Value() + " 之前没有有效表达式 ");
                            }
                        }                        
                        break;

                    // A number must be followed by an operator, ')' or nothing. At the end of the
                    // list isRight keeps its preset true value.
                    case MarkType.NUM:
                        isRight = true;
                        int next1 = index;
                        while (++next1 < marks.Count)
                        {
                            if (marks[next1].Type() == MarkType.OPER || (marks[next1].Type() == MarkType.LRP && marks[next1].Value() == ")"))
                            {
                                isRight = true;
                            }
                            else
                            {
                                isRight = false;
                            }
                            break;
                        }
                        if (!isRight)
                        {
                            sb.AppendLine(marks[index].Value() + " 之后没有有效的表达式 ");
                        }

                        // The look-behind for a number rejects only ')', so ') 2' is reported
                        // here. A number right after another operand, as in '#1 3', is caught by
                        // the other token's after-check instead.
                        isRight = true;
                        int pre1 = index;
                        while (--pre1 >= 0)
                        {
                            if (marks[pre1].Type() == MarkType.LRP && marks[pre1].Value() == ")")
                            {
                                isRight = false;
                            }
                            else
                            {
                                isRight = true;
                            }
                            break;
                        }
                        if (!isRight)
                        {
                            sb.AppendLine(marks[index].Value() + " 之前没有有效表达式 ");
                        }
                        break;
                    // '(' increments le. It must not be followed by an operator other than '-',
                    // and it must not be the last token, since pass starts false. It must be
                    // preceded by an operator, a parenthesis that is not ')', a mark whose Type()
                    // is RA or RD, or nothing. So '#1 (' fails and '#1 * (-3)' passes.
                    case MarkType.LRP:
                        bool pass = true;
                        if (marks[index].Value() == "(")
                        {
                            le++;
                            pass = false;
                            int next2 = index;
                            while (++next2 < marks.Count)
                            {
                                if (marks[next2].Type() == MarkType.OPER && marks[next2].Value() != "-")
                                {
                                    pass = false;
                                }
                                else
                                {
                                    pass = true;
                                }
                                break;
                            }
                            if (!pass)
                            {
                                sb.AppendLine(marks[index].Value() + " 之后没有有效的表达式 ");
                            }

                            // pass is reset to true so that a '(' at the very start of the list is
                            // accepted when there is no previous token.
                            pass = true;
                            int pre2 = index;
                            while (--pre2 >= 0)
                            {
                                if (marks[pre2].Type() == MarkType.OPER || (marks[pre2].Type() == MarkType.LRP && marks[pre2].Value() != ")") || (marks[pre2].Type() == MarkType.RA && marks[pre2].Value() != ")") || (marks[pre2].Type() == MarkType.RD && marks[pre2].Value() != ")"))
                                {
                                    pass = true;
                                }
                                else
                                {
                                    pass = false;
                                }
                                break;
                            }
                            if (!pass)
                            {
                                sb.AppendLine(marks[index].Value() + " 之前没有有效表达式 ");
                            }
                        }
                        else
                        {
                            // ')' increments ri. It may be followed only by an operator, another
                            // ')' or nothing. Any parenthesis mark that is not '(' lands here,
                            // including the ',' mark that GetMarks can produce.
                            ri++;
                            pass = true;
                            int next2 = index;
                            while (++next2 < marks.Count)
                            {
                                if (marks[next2].Type() == MarkType.OPER || (marks[next2].Type() == MarkType.LRP && marks[next2].Value() == ")"))
                                {
                                    pass = true;
                                }
                                else
                                {
                                    pass = false;
                                }
                                break;
                            }
                            if (!pass)
                            {
                                sb.AppendLine(marks[index].Value() + " 之后没有有效的表达式 ");
                            }

                            // The previous token must exist and be neither an operator nor '(' .
                            // An empty pair '()' and a ')' at the very start are therefore both
                            // reported.
                            pass = false;
                            int pre2 = index;
                            while (--pre2 >= 0)
                            {
                                if (marks[pre2].Type() == MarkType.OPER || (marks[pre2].Type() == MarkType.LRP && marks[pre2].Value() == "("))
                                {
                                    pass = false;
                                }
                                else
                                {
                                    pass = true;
                                }
                                break;
                            }
                            if (!pass)
                            {
                                sb.AppendLine(marks[index].Value() + " 之前没有有效表达式 ");
                            }
                        }
                        break;
                    // Indicators, booleans and strings share one rule: the next token is an
                    // operator, ')' or nothing, and the previous token is an operator, '(' or
                    // nothing. Two operands side by side, as in '#1 #2', report #1 for what
                    // follows it and #2 for what precedes it.
                    case MarkType.ALGEBRA:
                    case MarkType.BOOL:
                    case MarkType.STRING:
                        isRight = true;
                        int next3 = index;
                        while (++next3 < marks.Count)
                        {
                            if (marks[next3].Type() == MarkType.OPER || (marks[next3].Type() == MarkType.LRP && marks[next3].Value() == ")"))
                            {
                                isRight = true;
                            }
                            else
                            {
                                isRight = false;
                            }
                            break;
                        }
                        if (!isRight)
                        {
                            sb.AppendLine(marks[index].Value() + " 之后没有有效的表达式 ");
                        }

                        isRight = true;
                        int pre3 = index;
                        while (--pre3 >= 0)
                        {
                            if (marks[pre3].Type() == MarkType.OPER || (marks[pre3].Type() == MarkType.LRP && marks[pre3].Value() == "("))
                            {
                                isRight = true;
                            }
                            else
                            {
                                isRight = false;
                            }
                            break;
                        }
                        if (!isRight)
                        {
                            sb.AppendLine(marks[index].Value() + " 之前没有有效表达式 ");
                        }
                        break;
                }
            }

            // Only the totals are compared. A formula with one extra '(' gets this message
            // prepended even when every neighbour check passed.
            if (le != ri)
            {
                // Inserting at position 0 puts the count message ahead of the neighbour messages
                // in the thrown text.
                sb.Insert(0, "左括号和右括号数量不同" + Environment.NewLine);
            }
            if (sb.Length > 0)
            {
                // All messages leave through a single exception, so callers such as Validate show
                // them together instead of one per call.
                throw new Exception(sb.ToString());
            }
        }
        /// <summary>
        /// 获取表达式的标记 不容错
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public List<Mark> GetMarksNotTolerant(string exp, StringBuilder sbOut)
        {
            // Strict tokenizer. It scans the formula one character at a time, and each branch
            // below consumes a whole token and sets i to that token's last character, so the
            // loop's i++ lands on the next one. Illegal text throws at once with the characters
            // read so far plus an illegal-character note. Misplaced spaces inside a token only add
            // a message to sbOut, and after the scan any text in sbOut, including text the caller
            // left there, is thrown as one exception. A null formula fails at exp.Length.
            if (exp == string.Empty)
            {
                return null;
            }
            // A formula carrying the bracketed ask-at-query marker is not tokenized at all and
            // yields null, exactly like an empty one. Callers must handle the null.
            if (exp.Contains("【查询时询问】"))
            {
                return null;
            }
         
            // Every character becomes a one-character string, so the branches can compare against
            // string literals and call int.TryParse on single digits.
            string[] arrExp = new string[exp.Length];
            // sbNumber gathers a number's characters without spaces, sbIndex gathers a '#'
            // reference, and sbCharacter holds the inside of a quoted string. sbCT holds the token
            // as typed, including inner spaces, for the spacing check. sb holds the raw text
            // quoted in illegal-character exceptions.
            StringBuilder sbNumber = new StringBuilder();
            StringBuilder sbIndex = new StringBuilder();
            StringBuilder sbCharacter = new StringBuilder();
            StringBuilder sbCT = new StringBuilder();
            List<Mark> marks = new List<Mark>();
            StringBuilder sb = new StringBuilder();
            // numPoint counts decimal points in the current number. Two or more make the number
            // illegal after its run ends.
            int numPoint = 0;
            for (int i = 0; i < exp.Length; i++)
            {
                arrExp[i] = exp[i].ToString();
            }

            for (int i = 0; i < arrExp.Length; i++)
            {
                if (arrExp[i] == " ")
                {
                    continue;
                }

                int digit = 0;
                // A digit or '.' starts a number. int.TryParse on one character succeeds for a
                // digit, while a lone sign or letter does not parse, so signs are never part of a
                // number's start.
                if (int.TryParse(arrExp[i], out digit) || arrExp[i] == ".")
                {
                    sb.Append(arrExp[i]);
                    sbNumber.Append(arrExp[i]);
                    sbCT.Append(arrExp[i]);
                    if (arrExp[i] == ".")
                    {
                        numPoint++;
                    }
                    int j = i;

                    // Spaces inside a number are left out of sbNumber but kept in sbCT. That is
                    // how '1 2' gets flagged later: the trimmed sbCT '1 2' does not contain the
                    // sbNumber '12'.
                    while (++j < arrExp.Length)
                    {
                        sb.Append(arrExp[j]);
                        if (arrExp[j] == " ")
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        if (int.TryParse(arrExp[j], out digit))
                        {
                            sbNumber.Append(arrExp[j]);
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        // 科学计数法相关处理
                        // 如果J角标位置上是+-符号，角标J上一位必须是E
                        if (arrExp[j] == "E" || arrExp[j]=="+"||arrExp[j]=="-")
                        {                           
                            // 'E' is taken anywhere in the run, but '+' or '-' only directly after
                            // 'E'. So '1.5E-3' becomes 0.0015, while in '3-2' the '-' stops the
                            // number and becomes an operator. Only uppercase 'E' is recognised,
                            // and a space between 'E' and its sign ends the number.
                            if (arrExp[j] == "+" && j >= 1 && arrExp[j - 1] != "E")
                            {
                                break;
                            }
                            if (arrExp[j] == "-" && j >= 1 && arrExp[j - 1] != "E")
                            {
                                break;
                            }
                            sbNumber.Append(arrExp[j]);
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        
                        // A second '.' is still collected. The numPoint test after the loop then
                        // rejects the whole run.
                        if (arrExp[j] == ".")
                        {
                            numPoint++;
                            sbNumber.Append(arrExp[j]);
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }

                    // i points at the last character consumed, so the character that ended the
                    // number is read again by the next outer iteration and tokenized on its own.
                    i = j = j - 1;
                    // A number with two or more points, e.g. '1.2.3+', throws with sb, which by
                    // now holds the run plus the character that stopped it.
                    if (numPoint < 2 && sbNumber.Length > 0)
                    {
                        // The spacing check only records a message; tokenizing continues, and the
                        // number is still added so later tokens are checked too.
                        if (sbCT.ToString().Trim().Contains(sbNumber.ToString()) == false)
                        {
                            sbOut.AppendLine(sbCT.ToString().Trim() + "不能包含空格");
                        }
                        sbCT.Length = 0;
                        // A bare leading or trailing point is padded with 0, so '.5' parses as 0.5
                        // and '5.' as 5.0.
                        if (sbNumber[0].ToString() == ".")
                        {
                            sbNumber.Insert(0, "0");
                        }
                        if (sbNumber[sbNumber.Length - 1].ToString() == ".")
                        {
                            sbNumber.Append("0");
                        }
                        double resultValue;
                        // Text that still fails double.TryParse, such as '2E', adds no mark and no
                        // message, unless it equals the string form of double.MinValue or
                        // double.MaxValue. In that case a Number holding double.MaxValue is added.
                        if (double.TryParse(sbNumber.ToString(), out resultValue))
                        {
                            Number number = new Number();
                            number.value = resultValue;
                            marks.Add(number);
                        }
                        else
                        {
                             if(sbNumber.ToString() == double.MinValue.ToString() || sbNumber.ToString() == double.MaxValue.ToString())
                             {
                                  Number number = new Number();
                                  number.value = double.MaxValue;
                                  marks.Add(number);
                             }
                        }

                        // Both buffers are reset per number so the next number starts clean. sbCT
                        // was already cleared above.
                        sbNumber.Length = 0;
                        numPoint = 0;
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }

                // Single-character operators become marks immediately. Whether a '-' is unary or
                // binary is decided later by ValidateMarks and GetRoot, not here.
                if (arrExp[i] == "+" || arrExp[i] == "-" || arrExp[i] == "*" || arrExp[i] == "/" || arrExp[i] == "=")
                {
                    Operator op = new Operator();
                    op.value = arrExp[i];
                    marks.Add(op);
                    continue;
                }

                // '<' may combine with the first non-space character after it: '=' gives '<=' and
                // '>' gives '<>'. Spaces between the two characters are accepted by the scan but
                // recorded in sbCT, so '< =' adds a spacing message.
                if (arrExp[i] == "<")
                {
                    sbCT.Append(arrExp[i]);
                    Operator op = new Operator();   //<  <= <> 
                    op.value = arrExp[i];
                    int j = i;
                    int nextCharNo = 0;
                    while (++j < arrExp.Length)
                    {
                        if (arrExp[j] == " ")
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        // nextCharNo counts only non-space characters. Only the first one can
                        // extend the operator, and the second always ends the loop, leaving i on
                        // the last character consumed.
                        nextCharNo++;
                        if (nextCharNo == 1 && (arrExp[j] == "=" || arrExp[j] == ">"))
                        {
                            sbCT.Append(arrExp[j]);
                            op.value += arrExp[j];
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    // Trimming removes spaces that were read after the operator while looking
                    // ahead, so only spaces inside the operator are reported.
                    if (sbCT.ToString().Trim().Contains(" "))
                    {
                        sbOut.AppendLine(sbCT.ToString().Trim() + "不能包含空格");
                    }
                    sbCT.Length = 0;
                    marks.Add(op);
                    continue;
                }

                // '>' combines only with '=' to form '>='. A following '<' is left for the next
                // iteration.
                if (arrExp[i] == ">")
                {
                    sbCT.Append(arrExp[i]);
                    Operator op = new Operator();   //  > >=
                    op.value = arrExp[i];
                    int j = i;
                    int nextCharNo = 0;
                    while (++j < arrExp.Length)
                    {
                        if (arrExp[j] == " ")
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        nextCharNo++;
                        if (nextCharNo == 1 && arrExp[j] == "=")
                        {
                            sbCT.Append(arrExp[j]);
                            op.value += arrExp[j];
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    if (sbCT.ToString().Trim().Contains(" "))
                    {
                        sbOut.AppendLine(sbCT.ToString().Trim() + "不能包含空格");
                    }
                    sbCT.Length = 0;
                    marks.Add(op);
                    continue;
                }

                // AND is matched letter by letter, case-insensitively, skipping spaces. An 'A' not
                // followed by N and D throws as illegal, and 'A N D' is accepted but adds a
                // spacing message.
                if (arrExp[i] == "A" || arrExp[i] == "a")
                {
                    sb.Append(arrExp[i]);
                    sbCT.Append(arrExp[i]);
                    Operator op = new Operator();   //  AND
                    int j = i;
                    int nextCharNo = 0;
                    bool isOpValue = false;
                    while (++j < arrExp.Length)
                    {
                        sb.Append(arrExp[j]);
                        if (arrExp[j] == " ")
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        nextCharNo++;
                        if (nextCharNo == 1 && (arrExp[j] == "N" || arrExp[j] == "n"))
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (nextCharNo == 2 && (arrExp[j] == "D" || arrExp[j] == "d"))
                        {
                            sbCT.Append(arrExp[j]);
                            op.value = "AND";
                            isOpValue = true;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // After 'D', the next non-space character has nextCharNo 3 and ends the loop,
                    // so i lands on 'D' and that character is tokenized next.
                    i = j = j - 1;
                    if (isOpValue)
                    {
                        if (sbCT.ToString().Trim().Contains(" "))
                        {
                            sbOut.AppendLine(sbCT.ToString().Trim() + "不能包含空格");
                        }
                        sbCT.Length = 0;
                        marks.Add(op);
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }

                // OR: after 'O', every following 'R' or space is consumed, so 'ORR' yields a
                // single OR mark and 'O R' yields OR plus a spacing message. No letter count is
                // kept here, unlike the AND branch.
                if (arrExp[i] == "O" || arrExp[i] == "o")
                {
                    sb.Append(arrExp[i]);
                    sbCT.Append(arrExp[i]);
                    Operator op = new Operator();   //  OR
                    int j = i;
                    bool isOpValue = false;
                    while (++j < arrExp.Length)
                    {
                        sb.Append(arrExp[j]);
                        if (arrExp[j] == " ")
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (arrExp[j] == "R" || arrExp[j] == "r")
                        {
                            sbCT.Append(arrExp[j]);
                            op.value = "OR";
                            isOpValue = true;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    if (isOpValue)
                    {
                        if (sbCT.ToString().Trim().Contains(" "))
                        {
                            sbOut.AppendLine(sbCT.ToString().Trim() + "不能包含空格");
                        }
                        sbCT.Length = 0;
                        marks.Add(op);
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }

                // Full-width parentheses are normalised to the ASCII values, so later code
                // compares only '(' and ')'. A comma has no branch in this tokenizer and throws as
                // illegal, unlike in GetMarks.
                if (arrExp[i] == "(" || arrExp[i] == "（")
                {
                    Parenthesis p = new Parenthesis();
                    p.value = "(";
                    marks.Add(p);
                    continue;
                }
                else if (arrExp[i] == ")" || arrExp[i] == "）")
                {
                    Parenthesis p = new Parenthesis();
                    p.value = ")";
                    marks.Add(p);
                    continue;
                }

                // '#' followed by digits, with spaces skipped, forms an indicator reference whose
                // value keeps the '#', e.g. '#12'. This value is the key later looked up in
                // filterDict and matched by RepalceAlgebra and VerifyHasOperators.
                if (arrExp[i] == "#")
                {
                    sb.Append(arrExp[i]);
                    sbIndex.Append(arrExp[i]);
                    sbCT.Append(arrExp[i]);
                    int j = i;
                    while (++j < arrExp.Length)
                    {
                        sb.Append(arrExp[j]);
                        if (arrExp[j] == " ")
                        { 
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        int temp;
                        if (int.TryParse(arrExp[j], out temp))
                        {                            
                            sbIndex.Append(arrExp[j]);
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    // A length above 1 means at least one digit followed '#'; a bare '#' throws.
                    // '# 12' is accepted with a spacing message, because the trimmed sbCT '# 12'
                    // does not contain '#12'.
                    if (sbIndex.Length > 1)
                    {
                        if (sbCT.ToString().Trim().Contains(sbIndex.ToString()) == false)
                        {
                            sbOut.AppendLine(sbCT.ToString().Trim() + "不能包含空格");
                        }
                        sbCT.Length = 0;
                        ALGEBRA algebra = new ALGEBRA();
                        algebra.value = sbIndex.ToString();
                        marks.Add(algebra);
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    sbIndex.Length = 0;
                    continue;
                }

                // TRUE is matched case-insensitively. Only the complete word produces a BOOL mark
                // with value true; anything shorter, such as 'TRU', throws.
                if (arrExp[i] == "T" || arrExp[i] == "t")
                {
                    sb.Append(arrExp[i]);
                    sbCT.Append(arrExp[i]);
                    BOOL boolValue = new BOOL();
                    int j = i;
                    int temp = 0;
                    bool isBoolValue = false;
                    while (++j < arrExp.Length)
                    {
                        sb.Append(arrExp[j]);
                        if (arrExp[j] == " ")
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        temp++;
                        if (temp == 1 && (arrExp[j] == "r" || arrExp[j] == "R"))
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (temp == 2 && (arrExp[j] == "u" || arrExp[j] == "U"))
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (temp == 3 && (arrExp[j] == "e" || arrExp[j] == "E"))
                        {
                            sbCT.Append(arrExp[j]);
                            boolValue.value = true;
                            isBoolValue = true;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // As in the other keyword branches, i is set to the last character read, and
                    // the character that stopped the word is handled by the next iteration.
                    i = j = j - 1;
                    if (isBoolValue)
                    {
                        if (sbCT.ToString().Trim().Contains(" "))
                        {
                            sbOut.AppendLine(sbCT.ToString().Trim() + "不能包含空格");
                        }
                        sbCT.Length = 0;
                        marks.Add(boolValue);
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }

                // FALSE is matched like TRUE, needing all five letters before a BOOL mark with
                // value false is produced.
                if (arrExp[i] == "F" || arrExp[i] == "f")
                {
                    sb.Append(arrExp[i]);
                    sbCT.Append(arrExp[i]);
                    BOOL boolValue = new BOOL();
                    int j = i;
                    int temp = 0;
                    bool isBoolValue = false;
                    while (++j < arrExp.Length)
                    {
                        sb.Append(arrExp[j]);
                        if (arrExp[j] == " ")
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        temp++;
                        if (temp == 1 && (arrExp[j] == "a" || arrExp[j] == "A"))
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (temp == 2 && (arrExp[j] == "l" || arrExp[j] == "L"))
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (temp == 3 && (arrExp[j] == "s" || arrExp[j] == "S"))
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (temp == 4 && (arrExp[j] == "e" || arrExp[j] == "E"))
                        {
                            sbCT.Append(arrExp[j]);
                            boolValue.value = false;
                            isBoolValue = true;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    if (isBoolValue)
                    {
                        if (sbCT.ToString().Trim().Contains(" "))
                        {
                            sbOut.AppendLine(sbCT.ToString().Trim() + "不能包含空格");
                        }
                        sbCT.Length = 0;
                        marks.Add(boolValue);
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }

                // The Chinese word for 'contain' becomes the CONTAIN operator, the same mark the
                // Latin keyword produces below, so both spellings evaluate identically.
                if (arrExp[i] == "包")
                {
                    sb.Append(arrExp[i]);
                    sbCT.Append(arrExp[i]);

                    Operator op = new Operator();   //  CONTAIN
                    int j = i;
                    int temp = 0;
                    bool isOpValue = false;
                    while (++j < arrExp.Length)
                    {
                        sb.Append(arrExp[j]);
                        if (arrExp[j] == " ")
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        temp++;
                        if (temp == 1 && arrExp[j] == "含")
                        {
                            sbCT.Append(arrExp[j]);
                            op.value = "CONTAIN";
                            isOpValue = true;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    if (isOpValue)
                    {
                        if (sbCT.ToString().Trim().Contains(" "))
                        {
                            sbOut.AppendLine(sbCT.ToString().Trim() + "不能包含空格");
                        }
                        sbCT.Length = 0;
                        marks.Add(op);
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }

                // CONTAIN spelled in Latin letters. Here the spacing check runs only when the word
                // is incomplete, just before the exception, so 'CON TAIN' is accepted without a
                // message. sb is not extended inside this loop, so the exception text shows only
                // the first character.
                if (arrExp[i] == "C" || arrExp[i] == "c")
                {
                    sb.Append(arrExp[i]);
                    sbCT.Append(arrExp[i]);

                    Operator op = new Operator();   //  CONTAIN
                    int j = i;
                    int temp = 0;
                    bool isOpValue = false;
                    while (++j < arrExp.Length)
                    {
                        if (arrExp[j] == " ")
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        temp++;
                        if (temp == 1 && (arrExp[j] == "O" || arrExp[j] == "o"))
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (temp == 2 && (arrExp[j] == "N" || arrExp[j] == "n"))
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (temp == 3 && (arrExp[j] == "T" || arrExp[j] == "t"))
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (temp == 4 && (arrExp[j] == "A" || arrExp[j] == "a"))
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (temp == 5 && (arrExp[j] == "I" || arrExp[j] == "i"))
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (temp == 6 && (arrExp[j] == "N" || arrExp[j] == "n"))
                        {
                            sbCT.Append(arrExp[j]);
                            op.value = "CONTAIN";
                            isOpValue = true;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    // On success sbCT is cleared without being inspected, which is what lets inner
                    // spaces through in this branch.
                    if (isOpValue)
                    {
                        sbCT.Length = 0;
                        marks.Add(op);
                    }
                    else
                    {
                        if (sbCT.ToString().Trim().Contains(" "))
                        {
                            sbOut.AppendLine(sbCT.ToString().Trim() + "不能包含空格");
                        }
                        sbCT.Length = 0;
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }


                // The Chinese word for 'does not contain' becomes NOTCONTAIN, mirroring the Latin
                // NOTCONTAIN keyword.
                if (arrExp[i] == "不")
                {
                    sb.Append(arrExp[i]);
                    sbCT.Append(arrExp[i]);

                    Operator op = new Operator();   //  NOTCONTAIN
                    int j = i;
                    int temp = 0;
                    bool isOpValue = false;
                    while (++j < arrExp.Length)
                    {
                        sb.Append(arrExp[j]);
                        if (arrExp[j] == " ")
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        temp++;
                        if (temp == 1 && arrExp[j] == "包")
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (temp == 2 && arrExp[j] == "含")
                        {
                            sbCT.Append(arrExp[j]);
                            op.value = "NOTCONTAIN";
                            isOpValue = true;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    if (isOpValue)
                    {
                        if (sbCT.ToString().Trim().Contains(" "))
                        {
                            sbOut.AppendLine(sbCT.ToString().Trim() + "不能包含空格");
                        }
                        sbCT.Length = 0;
                        marks.Add(op);
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }

                // 'N' starts either NULL or NOTCONTAIN. The letter positions are checked
                // independently for both words, so the loop follows whichever letters match at
                // each position.
                if (arrExp[i] == "N" || arrExp[i] == "n")
                {
                    sb.Append(arrExp[i]);
                    sbCT.Append(arrExp[i]);

                    Operator op = new Operator();   //  NOTCONTAIN
                    int j = i;
                    int temp = 0;
                    bool isOpValue = false;
                    // isopNull decides which outcome below applies. It is set on the second letter
                    // of NULL, before the third is checked.
                    bool isopNull = false;// 查询条件值输入 null 非null 判断 
                    while (++j < arrExp.Length)
                    {
                        if (arrExp[j] == " ")
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        temp++;
                        if (temp == 1 && (arrExp[j] == "U" || arrExp[j] == "u"))
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (temp == 2 && (arrExp[j] == "L" || arrExp[j] == "l"))
                        {
                            sbCT.Append(arrExp[j]);
                            // Once the second L is read, the token is committed to the NULL path
                            // even if the third letter turns out to be something else.
                            isopNull = true;
                            continue;
                        }
                        else if (temp == 3 && (arrExp[j] == "L" || arrExp[j] == "l"))
                        {
                            // The third L breaks without advancing j, so i lands on the second L
                            // and is moved onto the third by the i++ below.
                            sbCT.Append(arrExp[j]);                            
                            break;
                        }
                        else if (temp == 1 && (arrExp[j] == "O" || arrExp[j] == "o"))
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (temp == 2 && (arrExp[j] == "T" || arrExp[j] == "t"))
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (temp == 3 && (arrExp[j] == "C" || arrExp[j] == "c"))
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (temp == 4 && (arrExp[j] == "O" || arrExp[j] == "o"))
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (temp == 5 && (arrExp[j] == "N" || arrExp[j] == "n"))
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (temp == 6 && (arrExp[j] == "T" || arrExp[j] == "t"))
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (temp == 7 && (arrExp[j] == "A" || arrExp[j] == "a"))
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (temp == 8 && (arrExp[j] == "I" || arrExp[j] == "i"))
                        {
                            sbCT.Append(arrExp[j]);
                            continue;
                        }
                        else if (temp == 9 && (arrExp[j] == "N" || arrExp[j] == "n"))
                        {
                            sbCT.Append(arrExp[j]);
                            op.value = "NOTCONTAIN";
                            isOpValue = true;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    // The NULL path requires sbCT to equal 'null' ignoring case, with no spaces.
                    // Otherwise only the spacing message is recorded, and because i is still
                    // advanced, the character after the second L is skipped: for 'NUL)' the ')' is
                    // never tokenized. The recorded message makes the final check throw anyway.
                    if (isopNull)
                {                        
                        i++;
                        if (sbCT.ToString().ToLower() == "null")
                        {
                            NULLVALUE nullvalue = new NULLVALUE();
                            nullvalue.value = "null";
                            marks.Add(nullvalue);
                        }
                        else
                        {
                            sbOut.AppendLine(sbCT.ToString().Trim() + "不能包含空格");
                        }
                        sbCT.Length = 0;                    
                }
                    else if (isOpValue)
                    {
                        if (sbCT.ToString().Trim().Contains(" "))
                        {
                            sbOut.AppendLine(sbCT.ToString().Trim() + "不能包含空格");
                        }
                        sbCT.Length = 0;
                        marks.Add(op);
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }

                // A quoted string runs from ' or ’ to the next ' or ’, and either form closes
                // either. An empty '' and a missing closing quote both throw as illegal.
                if (arrExp[i] == "'" || arrExp[i] == "’")
                {
                    sb.Append(arrExp[i]);
                    STRING str = new STRING();
                    int j = i;
                    bool isStr = false;
                    while (++j < arrExp.Length)
                    {
                        sb.Append(arrExp[j]);
                        if (arrExp[j] == "'" || arrExp[j] == "’")
                        {
                            // The text between the quotes is stored as typed, with no trimming and
                            // no escape handling, so inner spaces take part in comparisons and
                            // CONTAIN tests.
                            str.value = sbCharacter.ToString();
                            if (str.value != string.Empty)
                            {
                                isStr = true;
                            }
                            break;
                        }
                        else
                        {
                            sbCharacter.Append(arrExp[j]);
                        }

                    }
                    // i is set to the closing quote itself, not one before it, because that quote
                    // belongs to this token.
                    i = j;
                    if (isStr)
                    {
                        marks.Add(str);
                        sbCharacter.Length = 0;
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }

                // RA and RD (case-insensitive) become prefix operators. Spaces between the two
                // letters are accepted without any message, since this branch keeps no sbCT.
                if (arrExp[i] == "R" || arrExp[i] == "r")
                {
                    // RD RA
                    sb.Append(arrExp[i]);
                    Operator op = new Operator();
                    int j = i;
                    int nextCharNo = 0;
                    bool isop = false;
                    while (++j < arrExp.Length)
                    {
                        sb.Append(arrExp[j]);
                        if (arrExp[j] == " ")
                        {
                            continue;
                        }
                        nextCharNo++;
                        // The first non-space character after R chooses RA or RD. The next
                        // non-space character then ends the loop.
                        if (nextCharNo == 1 && (arrExp[j] == "a" || arrExp[j] == "A"))
                        {
                            op.value = "RA";
                            isop = true;
                            continue;
                        }
                        else if (nextCharNo == 1 && (arrExp[j] == "D" || arrExp[j] == "d"))
                        {
                            op.value = "RD";
                            isop = true;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    if (isop)
                    {
                        marks.Add(op);
                        sb.Length = 0;
                        continue;
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                }
                // Any character matched by no branch throws at once, reporting that character.
                sb.Append(arrExp[i]);
                sb.Append("是非法字符 ");
                throw new Exception(sb.ToString());
            }
            // Spacing problems were only collected during the scan. They surface here as one
            // exception, so a formula with a misplaced space never yields a token list.
            if (sbOut.Length > 0)
            {
                throw new Exception(sbOut.ToString());
            }
            // The list mirrors the formula left to right. No parenthesis balancing or operator
            // placement has been checked yet; that is ValidateMarks' job.
            return marks;
        }

        /// <summary>
        /// 获取表达式的标记 容错
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public List<Mark> GetMarks(string exp)
        {
            // Lenient tokenizer using the same scanning scheme as GetMarksNotTolerant but without
            // spacing checks: spaces inside a token are simply skipped, so '1 2' becomes 12 and 'A
            // N D' becomes AND. It has no scientific notation ('1E5' throws at the 'E'). A comma
            // or full-width comma becomes a Parenthesis mark with value ','. The ask-at-query
            // marker gets no special treatment. An empty formula returns null.
            if (exp == string.Empty)
            {
                return null;
            }
            string[] arrExp = new string[exp.Length];
            StringBuilder sbNumber = new StringBuilder();
            StringBuilder sbIndex = new StringBuilder();
            StringBuilder sbCharacter = new StringBuilder();
            List<Mark> marks = new List<Mark>();
            StringBuilder sb = new StringBuilder();
            int numPoint = 0;
            for (int i = 0; i < exp.Length; i++)
            {
                arrExp[i] = exp[i].ToString();
            }

            for (int i = 0; i < arrExp.Length; i++)
            {
                if (arrExp[i] == " ")
                {
                    continue;
                }

                int digit = 0;
                // Numbers are read as in the strict tokenizer, minus the exponent handling and the
                // sbCT bookkeeping.
                if (int.TryParse(arrExp[i], out digit) || arrExp[i] == ".")
                {
                    sb.Append(arrExp[i]);
                    sbNumber.Append(arrExp[i]);
                    if (arrExp[i] == ".")
                    {
                        numPoint++;
                    }
                    int j = i;

                    // Spaces between digits are dropped from sbNumber without any record, so '1 2'
                    // quietly becomes the single number 12.
                    while (++j < arrExp.Length)
                    {
                        sb.Append(arrExp[j]);
                        if (arrExp[j] == " ")
                        {
                            continue;
                        }
                        if (int.TryParse(arrExp[j], out digit))
                        {
                            sbNumber.Append(arrExp[j]);
                            continue;
                        }
                        if (arrExp[j] == ".")
                        {
                            numPoint++;
                            sbNumber.Append(arrExp[j]);
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }

                    i = j = j - 1;
                    // Two or more points still throw as illegal.
                    if (numPoint < 2 && sbNumber.Length > 0)
                    {
                        if (sbNumber[0].ToString() == ".")
                        {
                            sbNumber.Insert(0, "0");
                        }
                        if (sbNumber[sbNumber.Length - 1].ToString() == ".")
                        {
                            sbNumber.Append("0");
                        }
                        double resultValue;
                        // Text that double.TryParse rejects adds no mark and no message; there is
                        // no MaxValue fallback here.
                        if (double.TryParse(sbNumber.ToString(), out resultValue))
                        {
                            Number number = new Number();
                            number.value = resultValue;
                            marks.Add(number);
                        }
                        sbNumber.Length = 0;
                        numPoint = 0;
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }

                if (arrExp[i] == "+" || arrExp[i] == "-" || arrExp[i] == "*" || arrExp[i] == "/" || arrExp[i] == "=")
                {
                    Operator op = new Operator();
                    op.value = arrExp[i];
                    marks.Add(op);
                    continue;
                }

                // '<' combines with '=' or '>' as in the strict tokenizer, but spaces between the
                // characters are silently accepted.
                if (arrExp[i] == "<")
                {
                    Operator op = new Operator();   //<  <= <> 
                    op.value = arrExp[i];
                    int j = i;
                    int nextCharNo = 0;
                    while (++j < arrExp.Length)
                    {
                        if (arrExp[j] == " ")
                        {
                            continue;
                        }
                        nextCharNo++;
                        if (nextCharNo == 1 && (arrExp[j] == "=" || arrExp[j] == ">"))
                        {
                            op.value += arrExp[j];
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    marks.Add(op);
                    continue;
                }

                if (arrExp[i] == ">")
                {
                    Operator op = new Operator();   //  > >=
                    op.value = arrExp[i];
                    int j = i;
                    int nextCharNo = 0;
                    while (++j < arrExp.Length)
                    {
                        if (arrExp[j] == " ")
                        {
                            continue;
                        }
                        nextCharNo++;
                        if (nextCharNo == 1 && arrExp[j] == "=")
                        {
                            op.value += arrExp[j];
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    marks.Add(op);
                    continue;
                }

                // AND without spacing checks. An incomplete word still throws as illegal.
                if (arrExp[i] == "A" || arrExp[i] == "a")
                {
                    sb.Append(arrExp[i]);
                    Operator op = new Operator();   //  AND
                    int j = i;
                    int nextCharNo = 0;
                    bool isOpValue = false;
                    while (++j < arrExp.Length)
                    {
                        sb.Append(arrExp[j]);
                        if (arrExp[j] == " ")
                        {
                            continue;
                        }
                        nextCharNo++;
                        if (nextCharNo == 1 && (arrExp[j] == "N" || arrExp[j] == "n"))
                        {
                            continue;
                        }
                        if (nextCharNo == 2 && (arrExp[j] == "D" || arrExp[j] == "d"))
                        {
                            op.value = "AND";
                            isOpValue = true;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    if (isOpValue)
                    {
                        marks.Add(op);
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }

                // OR absorbs every following 'R' and space, as in the strict tokenizer.
                if (arrExp[i] == "O" || arrExp[i] == "o")
                {
                    sb.Append(arrExp[i]);
                    Operator op = new Operator();   //  OR
                    int j = i;
                    bool isOpValue = false;
                    while (++j < arrExp.Length)
                    {
                        sb.Append(arrExp[j]);
                        if (arrExp[j] == " ")
                        {
                            continue;
                        }
                        if (arrExp[j] == "R" || arrExp[j] == "r")
                        {
                            op.value = "OR";
                            isOpValue = true;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    if (isOpValue)
                    {
                        marks.Add(op);
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }

                // Full-width parentheses are normalised to ASCII, as in the strict tokenizer.
                if (arrExp[i] == "(" || arrExp[i] == "（")
                {
                    Parenthesis p = new Parenthesis();
                    p.value = "(";
                    marks.Add(p);
                    continue;
                }
                // Both ValidateMarks and GetRoot treat any parenthesis mark that is not '(' as
                // ')', so a ',' mark is counted and placed there exactly like a closing
                // parenthesis.
                if (arrExp[i] == "," || arrExp[i] == "，")
                {
                    Parenthesis p = new Parenthesis();
                    p.value = ",";
                    marks.Add(p);
                    continue;
                }
                else if (arrExp[i] == ")" || arrExp[i] == "）")
                {
                    Parenthesis p = new Parenthesis();
                    p.value = ")";
                    marks.Add(p);
                    continue;
                }

                // Indicator references: spaces between the digits are dropped, so '# 1 2' becomes
                // '#12'. A bare '#' still throws.
                if (arrExp[i] == "#")
                {
                    sb.Append(arrExp[i]);
                    sbIndex.Append(arrExp[i]);
                    int j = i;
                    while (++j < arrExp.Length)
                    {
                        sb.Append(arrExp[j]);
                        if (arrExp[j] == " ")
                        {
                            continue;
                        }
                        int temp;
                        if (int.TryParse(arrExp[j], out temp))
                        {
                            sbIndex.Append(arrExp[j]);
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;

                    if (sbIndex.Length > 1)
                    {
                        ALGEBRA algebra = new ALGEBRA();
                        algebra.value = sbIndex.ToString();
                        marks.Add(algebra);
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    sbIndex.Length = 0;
                    continue;
                }

                // TRUE and FALSE need their complete words, as in the strict tokenizer, but spaces
                // between letters pass silently.
                if (arrExp[i] == "T" || arrExp[i] == "t")
                {
                    sb.Append(arrExp[i]);
                    BOOL boolValue = new BOOL();
                    int j = i;
                    int temp = 0;
                    bool isBoolValue = false;
                    while (++j < arrExp.Length)
                    {
                        sb.Append(arrExp[j]);
                        if (arrExp[j] == " ")
                        {
                            continue;
                        }
                        temp++;
                        if (temp == 1 && (arrExp[j] == "r" || arrExp[j] == "R"))
                        {
                            continue;
                        }
                        else if (temp == 2 && (arrExp[j] == "u" || arrExp[j] == "U"))
                        {
                            continue;
                        }
                        else if (temp == 3 && (arrExp[j] == "e" || arrExp[j] == "E"))
                        {
                            boolValue.value = true;
                            isBoolValue = true;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    if (isBoolValue)
                    {
                        marks.Add(boolValue);
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }

                if (arrExp[i] == "F" || arrExp[i] == "f")
                {
                    sb.Append(arrExp[i]);
                    BOOL boolValue = new BOOL();
                    int j = i;
                    int temp = 0;
                    bool isBoolValue = false;
                    while (++j < arrExp.Length)
                    {
                        sb.Append(arrExp[j]);
                        if (arrExp[j] == " ")
                        {
                            continue;
                        }
                        temp++;
                        if (temp == 1 && (arrExp[j] == "a" || arrExp[j] == "A"))
                        {
                            continue;
                        }
                        else if (temp == 2 && (arrExp[j] == "l" || arrExp[j] == "L"))
                        {
                            continue;
                        }
                        else if (temp == 3 && (arrExp[j] == "s" || arrExp[j] == "S"))
                        {
                            continue;
                        }
                        else if (temp == 4 && (arrExp[j] == "e" || arrExp[j] == "E"))
                        {
                            boolValue.value = false;
                            isBoolValue = true;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    if (isBoolValue)
                    {
                        marks.Add(boolValue);
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }

                // The Chinese 'contain' word becomes CONTAIN, with any spaces between its two
                // characters ignored.
                if (arrExp[i] == "包")
                {
                    sb.Append(arrExp[i]);

                    Operator op = new Operator();   //  CONTAIN
                    int j = i;
                    int temp = 0;
                    bool isOpValue = false;
                    while (++j < arrExp.Length)
                    {
                        sb.Append(arrExp[j]);
                        if (arrExp[j] == " ")
                        {
                            continue;
                        }
                        temp++;
                        if (temp == 1 && arrExp[j] == "含")
                        {
                            op.value = "CONTAIN";
                            isOpValue = true;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    if (isOpValue)
                    {
                        marks.Add(op);
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }

                // Latin CONTAIN. Spaces between letters are ignored, and an incomplete word
                // throws.
                if (arrExp[i] == "C" || arrExp[i] == "c")
                {
                    sb.Append(arrExp[i]);

                    Operator op = new Operator();   //  CONTAIN
                    int j = i;
                    int temp = 0;
                    bool isOpValue = false;
                    while (++j < arrExp.Length)
                    {
                        if (arrExp[j] == " ")
                        {
                            continue;
                        }
                        temp++;
                        if (temp == 1 && (arrExp[j] == "O" || arrExp[j] == "o"))
                        {
                            continue;
                        }
                        else if (temp == 2 && (arrExp[j] == "N" || arrExp[j] == "n"))
                        {
                            continue;
                        }
                        else if (temp == 3 && (arrExp[j] == "T" || arrExp[j] == "t"))
                        {
                            continue;
                        }
                        else if (temp == 4 && (arrExp[j] == "A" || arrExp[j] == "a"))
                        {
                            continue;
                        }
                        else if (temp == 5 && (arrExp[j] == "I" || arrExp[j] == "i"))
                        {
                            continue;
                        }
                        else if (temp == 6 && (arrExp[j] == "N" || arrExp[j] == "n"))
                        {
                            op.value = "CONTAIN";
                            isOpValue = true;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    if (isOpValue)
                    {
                        marks.Add(op);
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }

                // The Chinese 'does not contain' word becomes NOTCONTAIN.
                if (arrExp[i] == "不")
                {
                    sb.Append(arrExp[i]);

                    Operator op = new Operator();   //  NOTCONTAIN
                    int j = i;
                    int temp = 0;
                    bool isOpValue = false;
                    while (++j < arrExp.Length)
                    {
                        sb.Append(arrExp[j]);
                        if (arrExp[j] == " ")
                        {
                            continue;
                        }
                        temp++;
                        if (temp == 1 && arrExp[j] == "包")
                        {
                            continue;
                        }
                        else if (temp == 2 && arrExp[j] == "含")
                        {
                            op.value = "NOTCONTAIN";
                            isOpValue = true;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    if (isOpValue)
                    {
                        marks.Add(op);
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }

                // 'N' starts NULL or NOTCONTAIN. Unlike the strict tokenizer, NULL is recognised
                // only once the third L is read, so an incomplete 'NUL' throws as illegal instead
                // of skipping a character.
                if (arrExp[i] == "N" || arrExp[i] == "n")
                {
                    sb.Append(arrExp[i]);

                    Operator op = new Operator();   //  NOTCONTAIN
                    int j = i;
                    int temp = 0;
                    bool isOpValue = false;
                    bool isNull = false;
                    while (++j < arrExp.Length)
                    {
                        if (arrExp[j] == " ")
                        {
                            continue;
                        }
                        temp++;
                        if (temp == 1 && (arrExp[j] == "U" || arrExp[j] == "u"))
                        {
                            continue;
                        }
                        else if (temp == 2 && (arrExp[j] == "L" || arrExp[j] == "l"))
                        {
                            continue;
                        }
                        else if (temp == 3 && (arrExp[j] == "L" || arrExp[j] == "l"))
                        {
                            // Breaking without advancing j leaves i on the second L after i = j -
                            // 1; the i++ below moves it onto the third so the loop continues after
                            // the word.
                            isNull = true;
                            break;
                        }
                        else if (temp == 1 && (arrExp[j] == "O" || arrExp[j] == "o"))
                        {
                            continue;
                        }
                        else if (temp == 2 && (arrExp[j] == "T" || arrExp[j] == "t"))
                        {
                            continue;
                        }
                        else if (temp == 3 && (arrExp[j] == "C" || arrExp[j] == "c"))
                        {
                            continue;
                        }
                        else if (temp == 4 && (arrExp[j] == "O" || arrExp[j] == "o"))
                        {
                            continue;
                        }
                        else if (temp == 5 && (arrExp[j] == "N" || arrExp[j] == "n"))
                        {
                            continue;
                        }
                        else if (temp == 6 && (arrExp[j] == "T" || arrExp[j] == "t"))
                        {
                            continue;
                        }
                        else if (temp == 7 && (arrExp[j] == "A" || arrExp[j] == "a"))
                        {
                            continue;
                        }
                        else if (temp == 8 && (arrExp[j] == "I" || arrExp[j] == "i"))
                        {
                            continue;
                        }
                        else if (temp == 9 && (arrExp[j] == "N" || arrExp[j] == "n"))
                        {
                            op.value = "NOTCONTAIN";
                            isOpValue = true;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    // The NULL literal becomes a NULLVALUE mark whose text is 'null'. Both
                    // evaluators recognise a null operand by that exact text.
                    if (isNull)
                    {
                        NULLVALUE nullvalue = new NULLVALUE();
                        nullvalue.value = "null";
                        marks.Add(nullvalue);
                        i++;
                    }
                    else if (isOpValue)
                    {
                        marks.Add(op);
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }

                // Quoted strings behave as in the strict tokenizer: either quote form closes
                // either, and empty or unterminated strings throw.
                if (arrExp[i] == "'" || arrExp[i] == "’")
                {
                    sb.Append(arrExp[i]);
                    STRING str = new STRING();
                    int j = i;
                    bool isStr = false;
                    while (++j < arrExp.Length)
                    {
                        sb.Append(arrExp[j]);
                        if (arrExp[j] == "'" || arrExp[j] == "’")
                        {
                            str.value = sbCharacter.ToString();
                            if (str.value != string.Empty)
                            {
                                isStr = true;
                            }
                            break;
                        }
                        else
                        {
                            sbCharacter.Append(arrExp[j]);
                        }

                    }
                    i = j;
                    if (isStr)
                    {
                        marks.Add(str);
                        sbCharacter.Length = 0;
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }

                // RA and RD are read as in the strict tokenizer.
                if (arrExp[i] == "R" || arrExp[i] == "r")
                {
                    // RD RA
                    sb.Append(arrExp[i]);
                    Operator op = new Operator();
                    int j = i;
                    int nextCharNo = 0;
                    bool isop = false;
                    while (++j < arrExp.Length)
                    {
                        sb.Append(arrExp[j]);
                        if (arrExp[j] == " ")
                        {
                            continue;
                        }
                        nextCharNo++;
                        if (nextCharNo == 1 && (arrExp[j] == "a" || arrExp[j] == "A"))
                        {
                            op.value = "RA";
                            isop = true;
                            continue;
                        }
                        else if (nextCharNo == 1 && (arrExp[j] == "D" || arrExp[j] == "d"))
                        {
                            op.value = "RD";
                            isop = true;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    i = j = j - 1;
                    if (isop)
                    {
                        marks.Add(op);
                    }
                    else
                    {
                        sb.Append("是非法字符 ");
                        throw new Exception(sb.ToString());
                    }
                    sb.Length = 0;
                    continue;
                }
                // Any unmatched character throws immediately, with the character in the message.
                sb.Append(arrExp[i]);
                sb.Append("是非法字符 ");
                throw new Exception(sb.ToString());
            }
            // Nothing is collected for a final check, so the list is returned exactly as scanned.
            return marks;
        }
        /// <summary>
        /// 获取表达式树
        /// </summary>
        /// <param name="marks"></param>
        /// <returns></returns>
        public ExpTreeNode GetRoot(List<Mark> marks)
        {
            // Builds the tree in one left-to-right pass, using a stack of partial subtrees and '('
            // placeholders and deciding where each operator goes by comparing Priority() values.
            // An incoming operator either adopts the subtree below as its left child, or steals
            // that subtree's right operand when the node below has a lower Priority(). bdLeft says
            // a '(' was just pushed, so the next token starts afresh above it. bdRight says a
            // closed group stands alone on top, waiting for the next operator to adopt it.
            // Whatever remains on the stack is merged at the end.
            Stack<ExpTreeNode> stackExp = new Stack<ExpTreeNode>();
            bool bdLeft = false;
            bool bdRight = false;
            for (int i = 0; i < marks.Count; i++)
            {
                switch (marks[i].Type())
                {
                    case MarkType.OPER:
                        // Every token becomes its own node holding the Mark. The steps below
                        // rewire left and right references between these nodes rather than copying
                        // them.
                        ExpTreeNode oper1 = new ExpTreeNode();
                        oper1.value = marks[i];

                        // With an empty stack, or straight after '(', an operator has no left
                        // operand yet and is pushed alone. A leading unary '-' starts this way and
                        // later receives its operand as its right child.
                        if (stackExp.Count == 0 | bdLeft)
                        {
                            stackExp.Push(oper1);
                            bdLeft = false;
                        }
                        else
                        {
                            // A parenthesised group closed just before becomes this operator's
                            // left child as a whole. In '(a + b) * c', the '+' subtree becomes the
                            // left of '*'.
                            if (bdRight)
                            {
                                ExpTreeNode oper2 = stackExp.Pop();
                                oper1.left = oper2;
                                stackExp.Push(oper1);
                                bdRight = false;
                            }
                            else
                            {
                                ExpTreeNode oper2 = stackExp.Pop();
                                // A '(' on top is kept underneath, so the operator stays inside
                                // its group.
                                if (oper2.value.Type() == MarkType.LRP && oper2.value.Value() == "(")
                                {
                                    stackExp.Push(oper2);
                                    stackExp.Push(oper1);
                                }
                                else if (oper2.value.Type() == MarkType.OPER && oper2.value.Value() == "-" && oper2.left == null)
                                {
                                    // A unary minus (a '-' with no left child) is taken whole as
                                    // the left operand. In '-3 * 2', the tree is '*' over '-3' and
                                    // 2, so the minus applies to 3 before the multiplication.
                                    oper1.left = oper2;
                                    stackExp.Push(oper1);
                                }
                                else
                                {
                                    // Only operator and operand nodes reach this comparison. A
                                    // parenthesis below is put back under the operator instead
                                    // (see the else branch).
                                    if (oper2.value.Type() != MarkType.LRP)
                                    {
                                        // The node below binds looser (lower Priority()) than the
                                        // incoming operator. If '*' ranks above '+', then in 'a +
                                        // b * c' the '*' takes b as its left, and the '+' is left
                                        // with an empty right that the final merge fills with the
                                        // '*' subtree.
                                        if (oper2.value.Priority() < oper1.value.Priority())
                                        {
                                            if (oper2.left == null && oper2.value.Type() == MarkType.OPER && oper2.value.Value() == "-" && oper2.right != null && oper2.right.value.Type() == MarkType.NUM)
                                            {
                                                oper1.left = oper2;
                                                stackExp.Push(oper1);
                                            }
                                            else
                                            {
                                                // oper2 keeps its left operand and gives its right
                                                // one to oper1. Pushing oper2 first keeps it
                                                // underneath, so the final merge or a later ')' can
                                                // reattach oper1 as its right child.
                                                oper1.left = oper2.right;
                                                oper2.right = null;
                                                stackExp.Push(oper2);
                                                stackExp.Push(oper1);
                                            }
                                        }
                                        else
                                        {
                                            // Special case for a minus after a binary operator
                                            // that still lacks its right operand, as in '#1 * -3'.
                                            // When the very next token is a number, a unary-minus
                                            // node over that number becomes the operator's right
                                            // child at once. Any other next token falls through to
                                            // the general handling below.
                                            if (oper1.value.Type() == MarkType.OPER && oper1.value.Value() == "-" && oper2.right == null && oper2.value.Type() == MarkType.OPER && oper2.value.Value() != "-" && oper2.left != null)
                                            {
                                                int temp = i;
                                                bool isOper = false;
                                                while (++temp < marks.Count)
                                                {
                                                    if (marks[temp].Type() == MarkType.NUM)
                                                    {
                                                        ExpTreeNode tempNum = new ExpTreeNode();
                                                        tempNum.value = marks[temp];
                                                        oper1.right = tempNum;
                                                        oper2.right = oper1;
                                                        stackExp.Push(oper2);
                                                        // i jumps to the number, so the for loop's increment
                                                        // moves past it and the number is not processed
                                                        // again as an operand.
                                                        i = temp;
                                                        isOper = true;
                                                        break;
                                                    }
                                                    break;
                                                }
                                                if (isOper)
                                                {
                                                    // This break leaves the switch, because the operator
                                                    // and its negated number are already placed.
                                                    break;
                                                }
                                            }
                                            // General case: the incoming operator does not bind
                                            // tighter than the node below. Further nodes are
                                            // popped down to the nearest '(' or the bottom and
                                            // folded into oper2, so that oper2 ends up as the
                                            // whole completed left operand. A popped node with a
                                            // lower Priority() than the incoming operator stops
                                            // the fold: it stays on the stack and the operator is
                                            // pushed above it with oper2 as its left.
                                            ExpTreeNode tempNode = null;
                                            bool isPush = false;
                                            while (stackExp.Count > 0)
                                            {
                                                ExpTreeNode tempOper2 = stackExp.Pop();
                                                if (tempOper2.value.Type() != MarkType.LRP)
                                                {
                                                    // Finding such a looser node means everything folded
                                                    // so far belongs to the incoming operator, while
                                                    // that node still waits for its right operand.
                                                    if (tempOper2.value.Priority() < oper1.value.Priority())
                                                    {
                                                        stackExp.Push(tempOper2);
                                                        oper1.left = oper2;
                                                        stackExp.Push(oper1);
                                                        isPush = true;
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        // A popped node that binds looser than oper2 takes
                                                        // oper2 as its right child and becomes the new
                                                        // oper2. If '+' and '-' share a Priority() below
                                                        // that of '*', then 'a + b * c - d' folds to '+'
                                                        // over a and 'b * c' before '-' adopts it as its
                                                        // left.
                                                        if (tempOper2.value.Priority() < oper2.value.Priority())
                                                        {
                                                            tempOper2.right = oper2;
                                                            oper2 = tempOper2;
                                                        }
                                                        else
                                                        {
                                                            // A node that binds at least as tightly as oper2 is
                                                            // threaded into oper2's left spine instead, taking
                                                            // the current left subtree as its right child.
                                                            // tempNode remembers the last node placed, so the
                                                            // next one goes beneath it.
                                                            if (tempNode != null)// 从后往前递归过程中 主体变动 
                                                            {
                                                                if (tempOper2.value.Priority() < tempNode.value.Priority())
                                                                {
                                                                    // When the next node binds looser than the last one
                                                                    // placed, top walks down the left spine to the first
                                                                    // node that binds no tighter than it and whose left
                                                                    // child binds tighter, and splices the node in
                                                                    // there.
                                                                    ExpTreeNode top = oper2;
                                                                    while (top != null && top.left != null)
                                                                    {
                                                                        if (top.value.Priority() <= tempOper2.value.Priority() && top.left.value.Priority() > tempOper2.value.Priority())
                                                                        {
                                                                            break;
                                                                        }
                                                                        else
                                                                        {
                                                                            top = top.left;
                                                                        }
                                                                    }
                                                                    tempOper2.right = top.left;
                                                                    top.left = tempOper2;
                                                                }
                                                                else
                                                                {
                                                                    tempOper2.right = tempNode.left;
                                                                    tempNode.left = tempOper2;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // The first node threaded in takes oper2's current
                                                                // left subtree as its right child and becomes
                                                                // oper2's new left child.
                                                                tempOper2.right = oper2.left;
                                                                oper2.left = tempOper2;
                                                            }
                                                            tempNode = tempOper2;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // A '(' ends the fold and is restored, so its group
                                                    // stays open for the later ')'.
                                                    stackExp.Push(tempOper2);
                                                    break;
                                                }
                                            }
                                            // Without an early stop, the operator simply adopts
                                            // the folded oper2 as its left child and goes on top.
                                            if (!isPush)
                                            {
                                                oper1.left = oper2;
                                                stackExp.Push(oper1);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A parenthesis that was popped is put back beneath the
                                        // operator.
                                        stackExp.Push(oper2);
                                        stackExp.Push(oper1);
                                    }
                                }
                            }
                        }
                        break;
                    case MarkType.NUM:
                    // An operand is pushed alone when it opens a group or starts the formula.
                    // Otherwise it becomes the right child of the operator on top, replacing any
                    // right child already there.
                    case MarkType.ALGEBRA:
                    case MarkType.BOOL:
                    case MarkType.NULLVALUE:
                    case MarkType.STRING:
                        ExpTreeNode other1 = new ExpTreeNode();
                        other1.value = marks[i];
                        // bdLeft is consumed by the first token after '(', so only that token
                        // starts a new stack entry.
                        if (bdLeft)
                        {
                            stackExp.Push(other1);
                            bdLeft = false;
                        }
                        else
                        {
                            if (stackExp.Count == 0)
                            {
                                // The first operand of the formula starts the stack; the operator
                                // that follows adopts it as its left child.
                                stackExp.Push(other1);
                            }
                            else
                            {
                                // The top is expected to be an operator waiting for its right
                                // operand. It is popped, completed and pushed back, so '3 > 1'
                                // ends as a single '>' node with both children.
                                ExpTreeNode other2 = stackExp.Pop();
                                other2.right = other1;
                                stackExp.Push(other2);
                            }
                        }
                        break;
                    case MarkType.LRP:
                        // '(' is pushed as a placeholder node. bdLeft makes the next token start
                        // above it instead of attaching to the operator below.
                        if (marks[i].Value() == "(")
                        {
                            ExpTreeNode leftParenthesis = new ExpTreeNode();
                            leftParenthesis.value = marks[i];
                            stackExp.Push(leftParenthesis);
                            bdLeft = true;
                        }
                        else
                        {                            
                            // ')' pops subtrees until the matching '(' and combines them into one,
                            // using the same Priority() comparisons as the operator case. The '('
                            // placeholder itself is discarded.
                            while (stackExp.Count > 0)
                            {
                                ExpTreeNode tempNode = stackExp.Pop();
                                // An empty group '()' only drops its placeholder. ValidateMarks
                                // rejects that form on the validation path.
                                if (tempNode.value.Value() == "(")
                                {
                                    break;
                                }

                                if (stackExp.Count > 0)
                                {
                                    ExpTreeNode node = stackExp.Pop();
                                    // A single subtree directly above '(' is the whole group: it
                                    // is pushed back without the placeholder.
                                    if (node.value.Value() == "(")
                                    {
                                        stackExp.Push(tempNode);
                                        break;
                                    }
                                    else if (node.value.Priority() < tempNode.value.Priority())
                                    {
                                        // A looser operator below takes the group's content as its
                                        // right child, and the loop repeats with that larger
                                        // subtree on top.
                                        node.right = tempNode;
                                        stackExp.Push(node);
                                    }
                                    else if (stackExp.Count > 0)
                                    {
                                        // Several nodes with equal or tighter binding lie below.
                                        // They are unwound one at a time: each is attached either
                                        // as a new root above (when it binds looser) or into
                                        // node's left spine (tempNode2 remembers the last
                                        // insertion). This continues until the '(' is reached or a
                                        // node binding looser than the group's top is found.
                                        bool isPush = false;
                                        bool isnewPush = false;
                                        ExpTreeNode tempNode2 = null;
                                        while (stackExp.Count > 0)
                                        {
                                            ExpTreeNode tempNode3 = stackExp.Pop();
                                            // Reaching '(' finishes the group. node and tempNode
                                            // are joined by Priority(), and the result becomes the
                                            // right child of an operator directly below the
                                            // placeholder if there is one; otherwise it is pushed
                                            // alone.
                                            if (tempNode3.value.Value() == "(")
                                            {
                                                if (node.value.Priority() < tempNode.value.Priority())
                                                {
                                                    node.right = tempNode;
                                                    tempNode = node;
                                                }
                                                else
                                                {
                                                    if (node.right == null)
                                                    {
                                                        node.right = tempNode.left;
                                                    }
                                                    tempNode.left = node;
                                                }
                                                // An operator under the group takes it as its right
                                                // operand right away. A non-operator there, such as
                                                // another '(', keeps the group as a separate stack
                                                // entry.
                                                if (stackExp.Count > 0)
                                                {
                                                    ExpTreeNode tempNode4 = stackExp.Pop();
                                                    if (tempNode4.value.Type() == MarkType.OPER)
                                                    {
                                                        tempNode4.right = tempNode;
                                                        stackExp.Push(tempNode4);
                                                    }
                                                    else
                                                    {
                                                        stackExp.Push(tempNode4);
                                                        stackExp.Push(tempNode);
                                                    }
                                                }
                                                else
                                                {
                                                    stackExp.Push(tempNode);
                                                }
                                                isnewPush = true;
                                                isPush = true;
                                                break;
                                            }
                                            else if (tempNode3.value.Priority() < tempNode.value.Priority())
                                            {
                                                // Found a node looser than the group's top: the
                                                // chain built so far becomes that top's left side,
                                                // and the looser node takes the top as its right
                                                // child.
                                                if (node.right == null)
                                                {
                                                    node.right = tempNode.left;
                                                }
                                                tempNode.left = node;
                                                tempNode3.right = tempNode;
                                                tempNode = tempNode3;
                                                stackExp.Push(tempNode);
                                                isnewPush = true;
                                                break;
                                            }
                                            else if (tempNode3.value.Priority() < node.value.Priority())
                                            {
                                                // A node looser than node but not than the group's
                                                // top becomes the new root of the chain, with node
                                                // as its right child.
                                                tempNode3.right = node;
                                                node = tempNode3;
                                                tempNode2 = tempNode3;
                                            }
                                            else
                                            {
                                                // Nodes that bind at least as tightly go into the
                                                // left spine, using the same descent as in the
                                                // operator case.
                                                if (tempNode2 != null)
                                                {

                                                    if (tempNode3.value.Priority() < tempNode2.value.Priority())
                                                    {
                                                        ExpTreeNode top = node;
                                                        while (top != null && top.left != null)
                                                        {
                                                            if (top.value.Priority() <= tempNode3.value.Priority() && top.left.value.Priority() > tempNode3.value.Priority())
                                                            {
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                top = top.left;
                                                            }
                                                        }
                                                        if (tempNode3.right == null)
                                                        {
                                                            tempNode3.right = top.left;
                                                        }
                                                        top.left = tempNode3;
                                                        tempNode2 = tempNode3;
                                                    }
                                                    else
                                                    {
                                                        if (tempNode3.right == null)
                                                        {
                                                            tempNode3.right = tempNode2.left;
                                                        }
                                                        tempNode2.left = tempNode3;
                                                        tempNode2 = tempNode3;
                                                    }
                                                }
                                                else
                                                {
                                                    if (tempNode3.right == null)
                                                    {
                                                        tempNode3.right = node.left;
                                                    }
                                                    node.left = tempNode3;
                                                    tempNode2 = tempNode3;
                                                }
                                            }
                                        }
                                        if (isPush)
                                        {
                                            break;
                                        }
                                        // When the unwinding ran out of stack without finding '('
                                        // or a looser node, node is joined under tempNode's left
                                        // and the result is pushed.
                                        if (!isnewPush)
                                        {
                                            if (node.right == null)
                                            {
                                                node.right = tempNode.left;
                                            }
                                            tempNode.left = node;
                                            stackExp.Push(tempNode);
                                        }
                                    }
                                    else
                                    {
                                        // With nothing else below, node takes the content as its
                                        // right child and the search ends.
                                        node.right = tempNode;
                                        stackExp.Push(node);
                                        break;
                                    }
                                }
                                else
                                {
                                    // Only one subtree is left and no '(' was found, so it is
                                    // pushed back as is.
                                    stackExp.Push(tempNode);
                                    break;
                                }
                            }
                            // After the close, an operator sitting directly under the group takes
                            // the group as its right operand, as in 'a * (b + c)'. Otherwise, for
                            // example with another '(' below in '((a + b) * c)', the group stays
                            // on the stack and bdRight tells the next operator to adopt it as its
                            // left child. A group alone on the stack sets bdRight too.
                            if (stackExp.Count > 1)
                            {
                                ExpTreeNode right = stackExp.Pop();
                                ExpTreeNode left = stackExp.Pop();
                                if (left.value.Type() == MarkType.OPER)
                                {
                                    bdRight = false;
                                    left.right = right;
                                    stackExp.Push(left);
                                }
                                else
                                {
                                    stackExp.Push(left);
                                    stackExp.Push(right);
                                    bdRight = true;
                                }
                            }
                            else
                            {
                                bdRight = true;
                            }
                        }
                        break;
                }
            }
            // Final merge: while more than one entry remains, the top two are joined. Unclosed '('
            // placeholders are skipped. head remembers the last node threaded into a left spine,
            // playing the role tempNode plays in the operator case.
            ExpTreeNode head = null;
            while (stackExp.Count > 1)
            {
                ExpTreeNode right = stackExp.Pop();
                // A leftover '(' on top is simply dropped.
                if (right.value.Value() == "(")
                {
                    continue;
                }
                ExpTreeNode left = stackExp.Pop();
                if (left.value.Value() == "(")
                {
                    stackExp.Push(right);
                    continue;
                }
                // A trailing ')' left bdRight set, so the top simply becomes the right child of
                // the entry below.
                if (bdRight)
                {
                    left.right = right;
                    bdRight = false;
                    stackExp.Push(left);
                }
                else
                {
                    // An entry below that binds looser takes the top as its right child. This is
                    // how '+' in 'a + b * c' receives the '*' subtree.
                    if (left.value.Priority() < right.value.Priority())
                    {
                        left.right = right;
                        stackExp.Push(left);
                    }
                    else
                    {
                        // Before unwinding, left takes the top's left subtree as its right operand
                        // if it has none yet.
                        if (left.right == null)
                        {
                            left.right = right.left;
                        }
                        bool isPush = false;
                        while (stackExp.Count > 0)
                        {
                            ExpTreeNode tempNode3 = stackExp.Pop();
                            if (tempNode3.value.Type() != MarkType.LRP)
                            {
                                // A deeper entry looser than the top ends the merge of this pair:
                                // the top adopts left, and that entry adopts the top as its right
                                // child.
                                if (tempNode3.value.Priority() < right.value.Priority())
                                {
                                    right.left = left;
                                    tempNode3.right = right;
                                    stackExp.Push(tempNode3);
                                    isPush = true;
                                    break;
                                }
                                else if (tempNode3.value.Priority() < left.value.Priority())
                                {
                                    tempNode3.right = left;
                                    left = tempNode3;
                                }
                                else
                                {
                                    if (head != null)// 从后往前递归过程中 主体变动
                                    {
                                        if (tempNode3.value.Priority() < head.value.Priority())
                                        {
                                            ExpTreeNode top = left;
                                            while (top != null && top.left != null)
                                            {
                                                if (top.value.Priority() <= tempNode3.value.Priority() && top.left.value.Priority() > tempNode3.value.Priority())
                                                {
                                                    break;
                                                }
                                                else
                                                {
                                                    top = top.left;
                                                }
                                            }
                                            tempNode3.right = top.left;
                                            top.left = tempNode3;
                                        }
                                        else
                                        {
                                            tempNode3.right = head.left;
                                            head.left = tempNode3;
                                        }
                                    }
                                    else
                                    {
                                        tempNode3.right = left.left;
                                        left.left = tempNode3;
                                    }
                                    head = tempNode3;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }                        
                        // If nothing looser was found, the unwound chain becomes right's left
                        // child, and right stays on top.
                        if (!isPush)
                        {
                            if (left.right == null)
                            {
                                left.right = right.left;
                            }
                            right.left = left;
                            stackExp.Push(right);
                        }                        
                    }
                }
            }

            // With an empty token list the stack is empty and Pop throws
            // InvalidOperationException; a null list has already failed at marks.Count. A leftover
            // placeholder as the result gives null.
            ExpTreeNode root = stackExp.Pop();
            if (root.value.Type() == MarkType.LRP)
            {
                return null;
            }

            // A formula that is just an operator has no operands. Returning null lets Validate
            // report an invalid expression instead of evaluating it.
            if (root.value.Type() == MarkType.OPER && root.left == null && root.right == null)
            {
                return null;
            }

            return root;
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public string Calculate(ExpTreeNode node)
        {
            // Always returns null. Validate(string) appends this result, which yields just a line
            // break.
            return null;
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public string CalculateForValidate(ExpTreeNode node, Dictionary<string, ExpressionFilterEntity> filterDict,out string type,StringBuilder sbOut)
        {
            // Dry-runs the tree to find type errors without data. Leaves return their literal
            // text, or for indicators a sample value chosen by the indicator's data type, and each
            // operator combines its children through the private overload. The result text is
            // returned, and the result kind is reported through type ('DECIMAL', 'STRING',
            // 'DATETIME', 'BOOL' or ''). Problems are appended to sbOut rather than thrown; a null
            // result with no message means some child could not be evaluated.
            type = "";
            switch (node.value.Type())
            {
                case MarkType.OPER:
                    // Children are evaluated first, so messages appear bottom-up, and a child that
                    // fails leaves left or right null.
                    string left = null;
                    string right = null;
                    string type1 = "";
                    string type2 = "";
                    if (node.left != null)
                    {
                        left = CalculateForValidate(node.left, filterDict, out type1, sbOut);
                    }

                    if (node.right != null)
                    {
                        right = CalculateForValidate(node.right, filterDict, out type2, sbOut);
                    }
                    // With no left operand, RA and RD behave like a unary minus: a numeric right
                    // value is returned negated, as a DECIMAL.
                    if ((node.value.Value() == "RA" || node.value.Value() == "RD") && right != null)
                    {
                        if (left == null)
                        {
                            type1 = "DECIMAL";
                            double resutDouble = 0;
                            if (double.TryParse(right, out resutDouble))
                            {
                                type = "DECIMAL";
                                return (0 - resutDouble).ToString();
                            }
                        }                        
                    }
                    // A unary minus over a numeric result returns its negation; for example, right
                    // '1' gives '-1'. Simplify already folded a minus placed before a positive
                    // literal, so this path serves a minus before an indicator or a group.
                    if (node.value.Value() == "-" && right != null)
                    {
                        if (left == null)
                        {
                            type1 = "DECIMAL";
                            double resutDouble = 0;
                            if (double.TryParse(right, out resutDouble))
                            {
                                type = "DECIMAL";
                                return (0 - resutDouble).ToString();
                            }
                        }
                    }
                    // A binary operator is evaluated only when both children exist and produced
                    // text. Equal kinds go straight through. An untyped side, such as a null
                    // literal or an indicator of unrecognised data type, is checked with
                    // CanTransfer against the typed side. A date mixed with a string or number is
                    // checked for date compatibility. Any other mix appends a message naming both
                    // sides, their kinds and the operation, and returns null.
                    if (left != null && right != null && node.left != null && node.right != null)
                    {                        
                        // Two comparisons joined by AND both report BOOL, so they meet here; their
                        // 'True'/'False' texts then reach the AND case of the overload.
                        if (type1 == type2)
                        {
                            type = type1;
                            return CalculateForValidate(left, node.left.value, node.value.Value(), right, node.right.value, ref type, type1, type2,sbOut);
                        }
                        else if (type1 != "" && type2 == "")
                        {
                            // type2 is replaced by the kind of the right leaf's mark, so the
                            // overload sees 'NULLVALUE' for 'null'. For '#1 = null' with a DECIMAL
                            // indicator, CanTransfer accepts because '1' parses, and then '='
                            // under DECIMAL turns 'null' into the double.MinValue text and yields
                            // 'False', a valid boolean.
                            if (CanTransfer(type1, left, node.left.value, node.right.value.Type(), right, node.right.value,sbOut))
                            {
                                type = type1;
                                type2 = GetTypeValue(node.right.value.Type());
                                return CalculateForValidate(left, node.left.value, node.value.Value(), right, node.right.value, ref type, type1, type2,sbOut);
                            }
                        }
                        else if (type1 == "" && type2 != "")
                        {
                            if (CanTransfer(type2, right, node.right.value, node.left.value.Type(), left, node.left.value,sbOut))
                            {
                                type = type2;
                                type1 = GetTypeValue(node.left.value.Type());
                                return CalculateForValidate(left, node.left.value, node.value.Value(), right, node.right.value, ref type, type1, type2,sbOut);
                            }
                        }
                        else if ((type1 == "DATETIME" && type2 == "STRING") || (type1 == "DATETIME" && type2 == "DECIMAL"))
                        {
                            // A date against a string or number: CanTransfer checks that the
                            // sample values parse as a date and as a date or a number
                            // respectively, before the pair is evaluated under DATETIME.
                            if (CanTransfer(type1, left, node.left.value, type2, right, node.right.value,sbOut))
                            {
                                type = type1;
                                return CalculateForValidate(left, node.left.value, node.value.Value(), right, node.right.value, ref type, type1, type2,sbOut);
                            }
                        }
                        else if ((type1 == "STRING" && type2 == "DATETIME") || (type1 == "DECIMAL" && type2 == "DATETIME"))
                        {
                            if (CanTransfer(type2, right, node.right.value, type1, left, node.left.value,sbOut))
                            {
                                type = type2;
                                return CalculateForValidate(left, node.left.value, node.value.Value(), right, node.right.value, ref type, type1, type2,sbOut);
                            }
                        }
                        else
                        {
                            // GetTypeValueC and GetOpValueC turn the kinds and the operator into
                            // the Chinese phrases of the message. An operator operand is described
                            // as that operator's result rather than by its value.
                            type1 = GetTypeValueC(type1);
                            type2 = GetTypeValueC(type2);
                            string op = GetOpValueC(node.value.Value());
                            if (node.left.value.Type() == MarkType.OPER)
                            {
                                left = node.left.value.Value() + "的运算结果";
                            }
                            else
                            {
                                left = node.left.value.Value();
                            }
                            if (node.right.value.Type() == MarkType.OPER)
                            {
                                right = node.right.value.Value() + "的运算结果";
                            }
                            else
                            {
                                right = node.right.value.Value();
                            }
                            sbOut.AppendLine(left + type1 + right + type2 + "不能" + op);
                        }
                    }
                    // Reaching here means an operand was missing or incompatible, so null is
                    // returned with type left at ''.
                    break;
                // Numeric literals are DECIMAL and keep their text, to be parsed again by the
                // overload.
                case MarkType.NUM:
                    type = "DECIMAL";
                    return node.value.Value();
                // A parenthesis leaf has no value and yields null.
                case MarkType.LRP:
                    return null;
                // Indicators are looked up by their '#n' text. A missing key adds a 'does not
                // exist' message, while a present key with a null entry or a null Indicator
                // returns null silently.
                case MarkType.ALGEBRA:
                    ExpressionFilterEntity filter = null;
                    if (filterDict.TryGetValue(node.value.Value(), out filter))
                    {
                        if (filter != null && filter.Indicator != null)
                        {
                            // The sample values make the dry run type-driven. DATETIME samples the
                            // current time. DECIMAL, LONG, DOUBLE and BOOL sample '1' as DECIMAL.
                            // STRING or an empty type samples '1' as STRING. Any other data type
                            // samples '1' untyped.
                            switch (filter.Indicator.IndDataType.ToString().ToUpper().Trim())
                            {
                                case "DATETIME":
                                    type = "DATETIME";
                                    return System.DateTime.Now.ToString();
                                case "DECIMAL":
                                case "LONG":
                                case "DOUBLE":
                                case "BOOL":
                                    type = "DECIMAL";
                                    return "1";
                                case "STRING":
                                case "":
                                    type = "STRING";
                                    return "1";
                                default:
                                    type = "";
                                    return "1";
                            }
                        }                        
                    }
                    else
                    {
                        // The message names the missing reference. Evaluation goes on, so further
                        // problems in the same formula are reported too.
                        sbOut.AppendLine(node.value.Value() + "不存在 ");
                    }
                    break;
                // BOOL and STRING literals keep their text together with the matching kind.
                case MarkType.BOOL:
                    type = "BOOL";
                    return node.value.Value();
                case MarkType.STRING:
                    type = "STRING";
                    return node.value.Value();
                // The null literal returns its text 'null' with no kind; the overload recognises a
                // null operand by that exact text.
                case MarkType.NULLVALUE:
                    return node.value.Value();
                default:
                    return null;
            }
            // Reached after an indicator with a null entry; null then propagates upward.
            return null;
        }

        /// <summary>
        /// Decides whether the typed side (kind type1, sample value1) can be combined with a
        /// literal of kind markType2 and text value2, appending two message lines when it cannot.
        /// Accepted pairs: a date with a string that also parses as a date, a date with a number, a
        /// date with null, a number with a number, a number with null, a string with a string, and
        /// a string with null. Any other pair fails, including an operator or a BOOL on the right.
        /// </summary>
        private bool CanTransfer(string type1, string value1, Mark mark1, MarkType markType2, string value2, Mark mark2,StringBuilder sbOut)
        {
            string strType1 = string.Empty;
            string strType2 = string.Empty;
            if(type1 == "DATETIME")
            {
                strType1 = "是日期类型 ";
            }
            else if(type1 =="DECIMAL")
            {
                strType1 = "是数字 ";
            }
            else if(type1 == "STRING")
            {
                strType1 = "是字符串 ";
            }

            if (markType2 == MarkType.BOOL)
            {
                strType2 = "是布尔型 ";
            }
            else if (markType2 == MarkType.NUM)
            {
                strType2 = "是数字 ";
            }
            else if (markType2 == MarkType.STRING)
            {
                strType2 = "是字符串 ";
            }
            else 
            {
                // For kinds without their own phrase, the second half of the message reads as the
                // negation of the first side's phrase.
                strType2 = "不" + strType1; 
            }

            // Dates are accepted through DateTime.TryParse or, failing that, one of the exact
            // dateFormat patterns, on both sides.
            if (type1 == "DATETIME" && markType2 == MarkType.STRING)
            {
                DateTime date1;
                DateTime date2;
                if ((DateTime.TryParse(value1, out date1) || DateTime.TryParseExact(value1, dateFormat, null, System.Globalization.DateTimeStyles.None, out date1)) && (DateTime.TryParse(value2, out date2) || DateTime.TryParseExact(value2, dateFormat, null, System.Globalization.DateTimeStyles.None, out date2)))
                {
                    return true;
                }
                else 
                {
                    sbOut.AppendLine(mark1.Value() + "和" +value2+ "是不同的类型");
                    sbOut.AppendLine(mark1.Value() + strType1 + value2 + strType2);
                    return false;
                }
            }
            else if (type1 == "DATETIME" && markType2 == MarkType.NUM)
            {
                DateTime date1;
                double value;
                if ((DateTime.TryParse(value1, out date1) || DateTime.TryParseExact(value1, dateFormat, null, System.Globalization.DateTimeStyles.None, out date1)) && double.TryParse(value2, out value))
                {
                    return true;
                }
                else 
                {
                    if (!(DateTime.TryParse(value1, out date1) || DateTime.TryParseExact(value1, dateFormat, null, System.Globalization.DateTimeStyles.None, out date1)))
                    {
                        sbOut.AppendLine(mark1.Value() + "不是有效日期");
                    }
                    if (!double.TryParse(value2, out value))
                    {
                        sbOut.AppendLine(value2 + "不是有效数字");
                    }
                    return false;
                }
            }
            else if (type1 == "DATETIME" && markType2 == MarkType.NULLVALUE)
            {
                // The null pairing for dates accepts value1 only through DateTime.TryParse,
                // without the exact-format fallback.
                DateTime date1;
                if (DateTime.TryParse(value1, out date1))
                {
                    return true;
                }
                else
                {
                    sbOut.AppendLine(mark1.Value() + "和" + value2 + "是不同的类型");
                    sbOut.AppendLine(mark1.Value() + strType1 + value2 + strType2);
                    return false;
                }
            }
            else if (type1 == "DECIMAL" && markType2 == MarkType.NUM)
            {
                double number1;
                double number2;
                if (double.TryParse(value1, out number1) && double.TryParse(value2, out number2))
                {
                    return true;
                }
                else 
                {
                    sbOut.AppendLine(mark1.Value() + "和" + value2 + "是不同的类型");
                    sbOut.AppendLine(mark1.Value() + strType1 + value2 + strType2);
                    return false;
                }
            }
            else if (type1 == "DECIMAL" && markType2 == MarkType.NULLVALUE)
            {
                double number1;
                if (double.TryParse(value1, out number1))
                {
                    return true;
                }
                else
                {
                    sbOut.AppendLine(mark1.Value() + "和" + value2 + "是不同的类型");
                    sbOut.AppendLine(mark1.Value() + strType1 + value2 + strType2);
                    return false;
                }
            }
            else if (type1 == "STRING" && markType2 == MarkType.STRING)
            {
                return true;
            }
            else if (type1 == "STRING" && markType2 == MarkType.NULLVALUE)
            {
                return true;
            }
            else
            {
                // An operator on the left is named as that operator's result in the message,
                // because its sample value would mean nothing to a reader.
                if (mark1.Type() == MarkType.OPER)
                {
                    value1 = mark1.Value() + "的运算结果";
                }
                else
                {
                    value1 = mark1.Value();
                }

                sbOut.AppendLine(value1 + "和" + value2 + "是不同的类型");
                sbOut.AppendLine(value1 + strType1 + value2 + strType2);
                return false;
            }
        }

        /// <summary>
        /// The same test as the overload above, but the other side's kind arrives as a type name
        /// instead of a MarkType. It serves the date-versus-string and date-versus-number branches,
        /// where both sides are already typed. Accepted pairs: a date with a date-parsable string,
        /// a date with a number, a number with a number, and a string with a string.
        /// </summary>
        private bool CanTransfer(string type1, string value1, Mark mark1, string markType2, string value2, Mark mark2, StringBuilder sbOut)
        {
            string strType1 = string.Empty;
            string strType2 = string.Empty;
            if (type1 == "DATETIME")
            {
                strType1 = "是日期类型 ";
            }
            else if (type1 == "DECIMAL")
            {
                strType1 = "是数字 ";
            }
            else if (type1 == "STRING")
            {
                strType1 = "是字符串 ";
            }

            if (markType2 == "BOOL")
            {
                strType2 = "是布尔型 ";
            }
            else if (markType2 == "DECIMAL")
            {
                strType2 = "是数字 ";
            }
            else if (markType2 == "STRING")
            {
                strType2 = "是字符串 ";
            }
            else
            {
                strType2 = "不" + strType1;
            }

            // Both sides must parse as dates, each through DateTime.TryParse or the dateFormat
            // patterns.
            if (type1 == "DATETIME" && markType2 == "STRING")
            {
                DateTime date1;
                DateTime date2;
                if ((DateTime.TryParse(value1, out date1) || DateTime.TryParseExact(value1, dateFormat, null, System.Globalization.DateTimeStyles.None, out date1)) && (DateTime.TryParse(value2, out date2) || DateTime.TryParseExact(value2, dateFormat, null, System.Globalization.DateTimeStyles.None, out date2)))
                {
                    return true;
                }
                else
                {
                    sbOut.AppendLine(mark1.Value() + "和" + value2 + "是不同的类型");
                    sbOut.AppendLine(mark1.Value() + strType1 + value2 + strType2);
                    return false;
                }
            }
            else if (type1 == "DATETIME" && markType2 == "DECIMAL")
            {
                DateTime date1;
                double value;
                if ((DateTime.TryParse(value1, out date1) || DateTime.TryParseExact(value1, dateFormat, null, System.Globalization.DateTimeStyles.None, out date1)) && double.TryParse(value2, out value))
                {
                    return true;
                }
                else
                {
                    if (!DateTime.TryParse(value1, out date1) && !DateTime.TryParseExact(value1, dateFormat, null, System.Globalization.DateTimeStyles.None, out date1))
                    {
                        sbOut.AppendLine(mark1.Value() + "不是有效日期");
                    }
                    if (!double.TryParse(value2, out value))
                    {
                        sbOut.AppendLine(value2 + "不是有效数字");
                    }
                    return false;
                }
            }
            else if (type1 == "DECIMAL" && markType2 == "DECIMAL")
            {
                double number1;
                double number2;
                if (double.TryParse(value1, out number1) && double.TryParse(value2, out number2))
                {
                    return true;
                }
                else
                {
                    sbOut.AppendLine(mark1.Value() + "和" + value2 + "是不同的类型");
                    sbOut.AppendLine(mark1.Value() + strType1 + value2 + strType2);
                    return false;
                }
            }
            else if (type1 == "STRING" && markType2 == "STRING")
            {
                return true;
            }
            else
            {
                if (mark1.Type() == MarkType.OPER)
                {
                    value1 = mark1.Value() + "的运算结果";
                }
                else
                {
                    value1 = mark1.Value();
                }

                sbOut.AppendLine(value1 + "和" + value2 + "是不同的类型");
                sbOut.AppendLine(value1 + strType1 + value2 + strType2);
                return false;
            }
        }

        /// <summary>
        /// Applies one operator to two already-evaluated texts under the common kind in type. It
        /// appends a message for combinations that cannot be evaluated and returns the result text,
        /// or null when there is none. Each side is probed as a number, a date and a boolean up
        /// front, and the switch then decides by operator and kind. Comparisons, AND, OR, CONTAIN
        /// and NOTCONTAIN set type to 'BOOL', and subtracting two dates sets it to 'DECIMAL'.
        /// </summary>
        private string CalculateForValidate(string left, Mark leftMark, string op, string right, Mark rightMark, ref string type,string leftType,string rightType, StringBuilder sbOut)
        {
            // A missing operand gives null without a message; the public overload has already
            // reported why.
            if (left == null || right == null)
            {
                return null;
            }
            else
            {
                try
                {
                    double leftValue, rightValue;
                    // Both times start at the current time, but the TryParse calls below overwrite
                    // them, with DateTime.MinValue when parsing fails.
                    System.DateTime leftTime = System.DateTime.Now;
                    System.DateTime rightTime = System.DateTime.Now;
                    bool bTemp = false;

                    bool btempL = false;
                    bool btempR = false;
                    bool btempDate1 = false;
                    bool btempDate2 = false;
                    bool btempDate = false;
                    bool btemp = false;

                    bool bln1 = false;
                    bool bln2 = false;
                    bool btemp1 = false;
                    bool btemp2 = false;
                    // When the left side is numeric, a right 'null' is replaced by the text of
                    // double.MinValue. That text then counts as a number and marks null in the '='
                    // and '<>' branches.
                    btempL = double.TryParse(left, out leftValue);
                    if (btempL)
                    {
                        if (right == "null")
                            right = double.MinValue.ToString();
                    }
                    // The marker is recognised by its text rather than parsed, and is taken as
                    // double.MinValue.
                    if (right == double.MinValue.ToString())
                    {
                        btempR = true;
                        rightValue = double.MinValue;
                    }
                    else
                    {
                        btempR = double.TryParse(right, out rightValue);
                    }

                    bTemp = btempL & btempR;

                    // A side parses as a date through DateTime.TryParse or, failing that, one of
                    // the dateFormat patterns, so a bare four-digit number also counts as a date
                    // under 'yyyy'. A date on the left turns a right 'null' into DateTime.MinValue
                    // in yyyy-MM-dd form; if the left was also numeric, right is no longer 'null'
                    // at this point.
                    btempDate1 = DateTime.TryParse(left, out leftTime);
                    btempDate1 = (btempDate1 ? btempDate1 : DateTime.TryParseExact(left, dateFormat, null, System.Globalization.DateTimeStyles.None, out leftTime));
                    if (btempDate1)
                    {
                        if (right == "null")
                        {
                            right = System.DateTime.MinValue.ToString("yyyy-MM-dd");
                        }
                    }
                    btempDate2 = System.DateTime.TryParse(right, out rightTime);
                    btempDate2 = (btempDate2 ? btempDate2 : DateTime.TryParseExact(right, dateFormat, null, System.Globalization.DateTimeStyles.None, out rightTime));
                    btempDate = btempDate1 & btempDate2;

                    // bool.TryParse accepts 'True' or 'False' in any letter case. This is how the
                    // texts produced by comparisons feed AND and OR.
                    btemp1 = bool.TryParse(left, out bln1);
                    btemp2 = bool.TryParse(right, out bln2);

                    btemp = btemp1 & btemp2;

                    string result = null;


                    // A kind with no branch for the operator, such as BOOL under '+', leaves
                    // result null without a message. The boolean check in Validate then rejects
                    // the formula.
                    switch (op)
                    {
                        // '+' adds numbers under '' or DECIMAL, adds a day count to a date (in
                        // either order) under DATETIME, and rejects strings.
                        case "+":
                            if (type == "")
                            {
                                if (bTemp)
                                {
                                    result = (double.Parse(left) + double.Parse(right)).ToString();
                                }
                                else
                                {
                                    // In failure messages, indicators are named by their '#n' text
                                    // instead of their sample value, and operator operands are
                                    // named as that operator's result.
                                    if(leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if(leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if(rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if(rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    if (btempL == false)
                                    {
                                        sbOut.Append(left + "不是数字 ");
                                    }
                                    if (btempR == false)
                                    {
                                        sbOut.Append(right + "不是数字 ");
                                    }
                                    sbOut.AppendLine("不能加");
                                }
                            }
                            else if (type == "STRING")
                            {
                                if (leftMark.Type() == MarkType.ALGEBRA)
                                {
                                    left = leftMark.Value();
                                }
                                else if (leftMark.Type() == MarkType.OPER)
                                {
                                    left = leftMark.Value() + "的结果";
                                }
                                if (rightMark.Type() == MarkType.ALGEBRA)
                                {
                                    right = rightMark.Value();
                                }
                                else if (rightMark.Type() == MarkType.OPER)
                                {
                                    right = rightMark.Value() + "的结果";
                                }
                                sbOut.Append(left + "是字符串 ");
                                sbOut.Append(right + "是字符串 ");
                                sbOut.AppendLine("不能加");
                            }
                            else if (type == "DATETIME")
                            {
                                // Date arithmetic needs both the declared kind and a successful
                                // parse on each side: the date side must be DATETIME and parse as
                                // a date, and the other side must be DECIMAL and numeric.
                                if (leftType == "DATETIME" && btempDate1 && rightType == "DECIMAL" && btempR)
                                {
                                    result = (leftTime.AddDays(rightValue)).ToString();
                                }
                                else if(leftType == "DECIMAL" && btempL && rightType == "DATETIME" && btempDate2)
                                {
                                    result = (rightTime.AddDays(leftValue)).ToString();
                                }
                                else
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if (leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if (rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    sbOut.Append(left + GetTypeValueC(leftType));
                                    sbOut.Append(right + GetTypeValueC(rightType));
                                    sbOut.AppendLine("不能相加");
                                }
                            }
                            else if (type == "DECIMAL")
                            {
                                if (bTemp)
                                {
                                    result = (double.Parse(left) + double.Parse(right)).ToString();
                                }
                                else
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if (leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if (rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    if (btempL == false)
                                    {
                                        sbOut.Append(left + "不是数字 ");
                                    }
                                    if (btempR == false)
                                    {
                                        sbOut.Append(right + "不是数字 ");
                                    }
                                    sbOut.AppendLine("不能加");
                                }
                            }
                            break;
                        // '-' mirrors '+', except that under DATETIME a date minus a date is also
                        // allowed.
                        case "-":
                            if (type == "")
                            {
                                if (bTemp)
                                {
                                    result = (double.Parse(left) - double.Parse(right)).ToString();
                                }
                                else
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if (leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if (rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    if (btempL == false)
                                    {
                                        sbOut.Append(left + "不是数字 ");
                                    }
                                    if (btempR == false)
                                    {
                                        sbOut.Append(right + "不是数字 ");
                                    }
                                    sbOut.AppendLine("不能减");
                                }
                            }
                            else if (type == "STRING")
                            {
                                if (leftMark.Type() == MarkType.ALGEBRA)
                                {
                                    left = leftMark.Value();
                                }
                                else if (leftMark.Type() == MarkType.OPER)
                                {
                                    left = leftMark.Value() + "的结果";
                                }
                                if (rightMark.Type() == MarkType.ALGEBRA)
                                {
                                    right = rightMark.Value();
                                }
                                else if (rightMark.Type() == MarkType.OPER)
                                {
                                    right = rightMark.Value() + "的结果";
                                }
                                sbOut.Append(left + "是字符串 ");
                                sbOut.Append(right + "是字符串 ");
                                sbOut.AppendLine("不能减");
                            }
                            else if (type == "DATETIME")
                            {
                                if (leftType == "DATETIME" && btempDate1 && rightType == "DECIMAL" && btempR)
                                {
                                    result = (leftTime.AddDays(-1 * rightValue)).ToString();
                                }
                                else if (leftType == "DATETIME" && btempDate1 && rightType == "DATETIME" && btempDate2)
                                {
                                    // Subtracting two dates gives the difference in days and
                                    // switches the working type to DECIMAL, so the parent sees a
                                    // number.
                                    result = (leftTime - rightTime).TotalDays.ToString();
                                    type = "DECIMAL";
                                }
                                else
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    sbOut.Append(left + GetTypeValueC(leftType));
                                    sbOut.Append(right + GetTypeValueC(rightType));
                                    sbOut.AppendLine("不能减");
                                }
                            }
                            else if (type == "DECIMAL")
                            {
                                if (bTemp)
                                {
                                    result = (double.Parse(left) - double.Parse(right)).ToString();
                                    // Every numeric indicator samples as '1', so the difference of
                                    // two indicators would be 0. Turning 0 into 1 keeps an
                                    // expression such as '#1 / (#2 - #3)' from reporting a zero
                                    // divisor during the dry run.
                                    if (result == "0") result = "1";
                                }
                                else
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if (leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if (rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    if (btempL == false)
                                    {
                                        sbOut.Append(left + "不是数字 ");
                                    }
                                    if (btempR == false)
                                    {
                                        sbOut.Append(right + "不是数字 ");
                                    }
                                    sbOut.AppendLine("不能减");
                                }
                            }
                            break;
                        // '*' works only on numbers; strings and dates are rejected with a
                        // message.
                        case "*":
                            if (type == "")
                            {
                                if (bTemp)
                                {
                                    result = (double.Parse(left) * double.Parse(right)).ToString();
                                }
                                else
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if (leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if (rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    if (btempL == false)
                                    {
                                        sbOut.Append(left + "不是数字 ");
                                    }
                                    if (btempR == false)
                                    {
                                        sbOut.Append(right + "不是数字 ");
                                    }
                                    sbOut.AppendLine("不能乘");
                                }
                            }
                            else if (type == "STRING")
                            {
                                if (leftMark.Type() == MarkType.ALGEBRA)
                                {
                                    left = leftMark.Value();
                                }
                                else if (leftMark.Type() == MarkType.OPER)
                                {
                                    left = leftMark.Value() + "的结果";
                                }
                                if (rightMark.Type() == MarkType.ALGEBRA)
                                {
                                    right = rightMark.Value();
                                }
                                else if (rightMark.Type() == MarkType.OPER)
                                {
                                    right = rightMark.Value() + "的结果";
                                }
                                sbOut.Append(left + "是字符串 ");
                                sbOut.Append(right + "是字符串 ");
                                sbOut.AppendLine("不能乘");
                            }
                            else if (type == "DATETIME")
                            {
                                // Dates cannot be multiplied. Here indicator sides are renamed to
                                // their '#n' text, while operator sides keep their value.
                                if (leftMark.Type() == MarkType.ALGEBRA)
                                {
                                    left = leftMark.Value();
                                }
                                if (rightMark.Type() == MarkType.ALGEBRA)
                                {
                                    right = rightMark.Value();
                                }
                                sbOut.Append(left + GetTypeValueC(leftType));
                                sbOut.Append(right + GetTypeValueC(rightType));
                                sbOut.AppendLine("不能乘");
                            }
                            else if (type == "DECIMAL")
                            {
                                if (bTemp)
                                {
                                    result = (double.Parse(left) * double.Parse(right)).ToString();
                                }
                                else
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if (leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if (rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    if (btempL == false)
                                    {
                                        sbOut.Append(left + "不是数字 ");
                                    }
                                    if (btempR == false)
                                    {
                                        sbOut.Append(right + "不是数字 ");
                                    }
                                    sbOut.AppendLine("不能乘");
                                }
                            }
                            break;
                        // '/' also reports a zero divisor. Since indicators sample as '1', only a
                        // literal 0 or an expression that evaluates to 0 triggers it, e.g. '#1 /
                        // 0'.
                        case "/":
                            if (type == "")
                            {
                                if (bTemp && double.Parse(right) != 0)
                                {
                                    result = (double.Parse(left) / double.Parse(right)).ToString();
                                }
                                else if (!bTemp)
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if (leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if (rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    if (btempL == false)
                                    {
                                        sbOut.Append(left + "不是数字 ");
                                    }
                                    if (btempR == false)
                                    {
                                        sbOut.Append(right + "不是数字 ");
                                    }
                                    sbOut.AppendLine("不能除");
                                }
                                else if (double.Parse(right) == 0)
                                {
                                    // The divisor is named when it is an indicator; otherwise a
                                    // generic zero-divisor message is used.
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                        sbOut.AppendLine(right + "是0不能做除数");
                                    }
                                    else
                                    {
                                        sbOut.AppendLine("0不能做除数");
                                    }
                                }
                            }
                            else if (type == "STRING")
                            {
                                if (leftMark.Type() == MarkType.ALGEBRA)
                                {
                                    left = leftMark.Value();
                                }
                                else if (leftMark.Type() == MarkType.OPER)
                                {
                                    left = leftMark.Value() + "的结果";
                                }
                                if (rightMark.Type() == MarkType.ALGEBRA)
                                {
                                    right = rightMark.Value();
                                }
                                else if (rightMark.Type() == MarkType.OPER)
                                {
                                    right = rightMark.Value() + "的结果";
                                }
                                sbOut.Append(left + "是字符串 ");
                                sbOut.Append(right + "是字符串 ");
                                sbOut.AppendLine("不能除");
                            }
                            else if (type == "DATETIME")
                            {
                                if (leftMark.Type() == MarkType.ALGEBRA)
                                {
                                    left = leftMark.Value();
                                }
                                if (rightMark.Type() == MarkType.ALGEBRA)
                                {
                                    right = rightMark.Value();
                                }
                                sbOut.Append(left + GetTypeValueC(leftType));
                                sbOut.Append(right + GetTypeValueC(rightType));
                                sbOut.AppendLine("不能除");
                            }
                            else if (type == "DECIMAL")
                            {
                                if (bTemp && double.Parse(right) != 0)
                                {
                                    result = (double.Parse(left) / double.Parse(right)).ToString();
                                }
                                else if (!bTemp)
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if (leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if (rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    if (btempL == false)
                                    {
                                        sbOut.Append(left + "不是数字 ");
                                    }
                                    if (btempR == false)
                                    {
                                        sbOut.Append(right + "不是数字 ");
                                    }
                                    sbOut.AppendLine("不能除");
                                }
                                else if (double.Parse(right) == 0)
                                {
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                        sbOut.AppendLine(right + "是0不能做除数");
                                    }
                                    else
                                    {
                                        sbOut.AppendLine("0不能做除数");
                                    }
                                }
                            }
                            break;
                        // Under '' or STRING, non-numeric texts are compared with
                        // string.CompareTo, which is culture-sensitive, and the result is tested
                        // against -1. Under DATETIME, two parsed dates are compared by OLE
                        // Automation date, but only when neither side's kind is DECIMAL.
                        case "<":
                            if (type == "")
                            {
                                if (bTemp)
                                {
                                    result = (double.Parse(left) < double.Parse(right)).ToString();
                                }
                                else
                                {
                                    result = (left.CompareTo(right) == -1 ? true : false).ToString();
                                }
                            }
                            else if (type == "STRING")
                            {
                                result = (left.CompareTo(right) == -1 ? true : false).ToString();
                            }
                            else if (type == "DATETIME")
                            {
                                // A DECIMAL-kinded side is rejected under DATETIME even when its
                                // text happens to parse as a date, so a number is never compared
                                // with a date.
                                if (btempDate && leftType != "DECIMAL" && rightType != "DECIMAL")
                                {
                                    result = (leftTime.ToOADate() < rightTime.ToOADate()).ToString();
                                }
                                else
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if (leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if (rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    sbOut.Append(left + GetTypeValueC(leftType));
                                    sbOut.Append(right + GetTypeValueC(rightType));
                                    sbOut.AppendLine("不能比较");
                                }
                            }
                            else if (type == "DECIMAL")
                            {
                                if (bTemp)
                                {
                                    result = (double.Parse(left) < double.Parse(right)).ToString();
                                }
                                else
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if (leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if (rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    if (btempL == false)
                                    {
                                        sbOut.Append(left + "不是数字 ");
                                    }
                                    if (btempR == false)
                                    {
                                        sbOut.Append(right + "不是数字 ");
                                    }
                                    sbOut.AppendLine("不能比较");
                                }
                            }
                            // Every comparison reports BOOL, even when a message was appended and
                            // result is null; the message is what makes validation fail.
                            type = "BOOL";
                            break;
                        // For strings, '<=' is true unless CompareTo returns something other than
                        // -1 and 0.
                        case "<=":
                            if (type == "")
                            {
                                if (bTemp)
                                {
                                    result = (double.Parse(left) <= double.Parse(right)).ToString();
                                }
                                else
                                {
                                    result = ((left.CompareTo(right) != -1 && left.CompareTo(right) != 0) ? false : true).ToString();
                                }
                            }
                            else if (type == "STRING")
                            {
                                result = ((left.CompareTo(right) != -1 && left.CompareTo(right) != 0) ? false : true).ToString();
                            }
                            else if (type == "DATETIME")
                            {
                                if (btempDate && leftType != "DECIMAL" && rightType != "DECIMAL")
                                {
                                    result = (leftTime.ToOADate() <= rightTime.ToOADate()).ToString();
                                }
                                else
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if (leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if (rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    sbOut.Append(left + GetTypeValueC(leftType));
                                    sbOut.Append(right + GetTypeValueC(rightType));
                                    sbOut.AppendLine("不能比较");
                                }
                            }
                            else if (type == "DECIMAL")
                            {
                                if (bTemp)
                                {
                                    result = (double.Parse(left) <= double.Parse(right)).ToString();
                                }
                                else
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if (leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if (rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    if (btempL == false)
                                    {
                                        sbOut.Append(left + "不是数字 ");
                                    }
                                    if (btempR == false)
                                    {
                                        sbOut.Append(right + "不是数字 ");
                                    }
                                    sbOut.AppendLine("不能比较");
                                }
                            }
                            type = "BOOL";
                            break;
                        // For strings, '>' tests CompareTo against exactly 1.
                        case ">":
                            if (type == "")
                            {
                                if (bTemp)
                                {
                                    result = (double.Parse(left) > double.Parse(right)).ToString();
                                }
                                else
                                {
                                    result = (left.CompareTo(right) == 1 ? true : false).ToString();
                                }
                            }
                            else if (type == "STRING")
                            {
                                result = (left.CompareTo(right) == 1 ? true : false).ToString();
                            }
                            else if (type == "DATETIME")
                            {
                                if (btempDate && leftType != "DECIMAL" && rightType != "DECIMAL")
                                {
                                    result = (leftTime.ToOADate() > rightTime.ToOADate()).ToString();
                                }
                                else
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if (leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if (rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    sbOut.Append(left + GetTypeValueC(leftType));
                                    sbOut.Append(right + GetTypeValueC(rightType));
                                    sbOut.AppendLine("不能比较");
                                }
                            }
                            else if (type == "DECIMAL")
                            {
                                if (bTemp)
                                {
                                    result = (double.Parse(left) > double.Parse(right)).ToString();
                                }
                                else
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if (leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if (rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    if (btempL == false)
                                    {
                                        sbOut.Append(left + "不是数字 ");
                                    }
                                    if (btempR == false)
                                    {
                                        sbOut.Append(right + "不是数字 ");
                                    }
                                    sbOut.AppendLine("不能比较");
                                }
                            }
                            type = "BOOL";
                            break;
                        // For strings, '>=' is true when CompareTo returns 0 or 1.
                        case ">=":
                            if (type == "")
                            {
                                if (bTemp)
                                {
                                    result = (double.Parse(left) >= double.Parse(right)).ToString();
                                }
                                else
                                {
                                    result = ((left.CompareTo(right) != 0 && left.CompareTo(right) != 1) ? false : true).ToString();
                                }
                            }
                            else if (type == "STRING")
                            {
                                result = ((left.CompareTo(right) != 0 && left.CompareTo(right) != 1) ? false : true).ToString();
                            }
                            else if (type == "DATETIME")
                            {
                                if (btempDate && leftType != "DECIMAL" && rightType != "DECIMAL")
                                {
                                    result = (leftTime.ToOADate() >= rightTime.ToOADate()).ToString();
                                }
                                else
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if (leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if (rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    sbOut.Append(left + GetTypeValueC(leftType));
                                    sbOut.Append(right + GetTypeValueC(rightType));
                                    sbOut.AppendLine("不能比较");
                                }
                            }
                            else if (type == "DECIMAL")
                            {
                                if (bTemp)
                                {
                                    result = (double.Parse(left) >= double.Parse(right)).ToString();
                                }
                                else
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if (leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if (rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    if (btempL == false)
                                    {
                                        sbOut.Append(left + "不是数字 ");
                                    }
                                    if (btempR == false)
                                    {
                                        sbOut.Append(right + "不是数字 ");
                                    }
                                    sbOut.AppendLine("不能比较");
                                }
                            }
                            type = "BOOL";
                            break;
                        // '=' compares numbers by value when both parse, and otherwise compares
                        // text with CompareTo.
                        case "=":
                            if (type == "")
                            {
                                if (bTemp)
                                {
                                    result = (double.Parse(left) == double.Parse(right)).ToString();
                                }
                                else
                                {
                                    result = (left.CompareTo(right) != 0 ? false : true).ToString();
                                }
                            }
                            else if (type == "STRING")
                            {
                                result = (left.CompareTo(right) != 0 ? false : true).ToString();
                            }
                            else if (type == "DATETIME")
                            {
                                if (btempDate && leftType != "DECIMAL" && rightType != "DECIMAL")
                                {
                                    // A right side of DateTime.MinValue, which comes from a null
                                    // literal, equals only a left side that is also
                                    // DateTime.MinValue. A date indicator samples as the current
                                    // time, so '#1 = null' gives 'false', which bool.TryParse
                                    // accepts like 'False'.
                                    if (rightTime == System.DateTime.MinValue)
                                    {
                                        if (leftTime == System.DateTime.MinValue)
                                            result = "true";
                                        else
                                            result = "false";
                                    }
                                    else
                                        result = (leftTime.ToOADate() == rightTime.ToOADate()).ToString();
                                }
                                else
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if (leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if (rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    sbOut.Append(left + GetTypeValueC(leftType));
                                    sbOut.Append(right + GetTypeValueC(rightType));
                                    sbOut.AppendLine("不能比较");
                                }
                            }
                            else if (type == "DECIMAL")
                            {
                                if (bTemp)
                                {
                                    // With the numeric null marker on the right, '=' is true only
                                    // when the left value is double.MinValue.
                                    if (right == double.MinValue.ToString())
                                        result = (double.Parse(left) == double.MinValue).ToString();
                                    else
                                        result = (double.Parse(left) == double.Parse(right)).ToString();
                                }
                                else
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if (leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if (rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    if (btempL == false)
                                    {
                                        sbOut.Append(left + "不是数字 ");
                                    }
                                    if (btempR == false)
                                    {
                                        sbOut.Append(right + "不是数字 ");
                                    }
                                    sbOut.AppendLine("不能比较");
                                }
                            }
                            type = "BOOL";
                            break;
                        // '<>' for non-numeric text is true whenever CompareTo is not 0.
                        case "<>":
                            if (type == "")
                            {
                                if (bTemp)
                                {
                                    result = (double.Parse(left) != double.Parse(right)).ToString();
                                }
                                else
                                {
                                    result = left.CompareTo(right) != 0 ? "true" : "false";
                                }
                            }
                            else if (type == "STRING")
                            {
                                result = left.CompareTo(right) != 0 ? "true" : "false";
                            }
                            else if (type == "DATETIME")
                            {
                                if (btempDate && leftType != "DECIMAL" && rightType != "DECIMAL")
                                {
                                    result = (leftTime.ToOADate() != rightTime.ToOADate()).ToString();
                                }
                                else
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if (leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if (rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    sbOut.Append(left + GetTypeValueC(leftType));
                                    sbOut.Append(right + GetTypeValueC(rightType));
                                    sbOut.AppendLine("不能比较");
                                }
                            }
                            else if (type == "DECIMAL")
                            {
                                if (bTemp)
                                {
                                    // With null on the right, '<>' is true for every left text
                                    // except the MinValue text itself.
                                    if (right == double.MinValue.ToString())
                                    {
                                        if (left != double.MinValue.ToString())
                                            result = "true";
                                        else
                                            result = "false";
                                    }
                                    else
                                        result = (double.Parse(left) != double.Parse(right)).ToString();
                                }
                                else
                                {
                                    if (leftMark.Type() == MarkType.ALGEBRA)
                                    {
                                        left = leftMark.Value();
                                    }
                                    else if (leftMark.Type() == MarkType.OPER)
                                    {
                                        left = leftMark.Value() + "的结果";
                                    }
                                    if (rightMark.Type() == MarkType.ALGEBRA)
                                    {
                                        right = rightMark.Value();
                                    }
                                    else if (rightMark.Type() == MarkType.OPER)
                                    {
                                        right = rightMark.Value() + "的结果";
                                    }
                                    if (btempL == false)
                                    {
                                        sbOut.Append(left + "不是数字 ");
                                    }
                                    if (btempR == false)
                                    {
                                        sbOut.Append(right + "不是数字 ");
                                    }
                                    sbOut.AppendLine("不能比较");
                                }
                            }
                            type = "BOOL";
                            break;
                        // AND and OR need both texts to parse as booleans, that is, both sides
                        // must be comparisons, logical results or boolean literals. Otherwise each
                        // side that is not boolean is named in the message.
                        case "AND":
                            if (btemp)
                            {
                                result = (bool.Parse(left) && bool.Parse(right)).ToString();
                            }
                            else
                            {
                                if (leftMark.Type() == MarkType.ALGEBRA)
                                {
                                    left = leftMark.Value();
                                }
                                else if (leftMark.Type() == MarkType.OPER)
                                {
                                    left = leftMark.Value() + "的结果";
                                }
                                if (rightMark.Type() == MarkType.ALGEBRA)
                                {
                                    right = rightMark.Value();
                                }
                                else if (rightMark.Type() == MarkType.OPER)
                                {
                                    right = rightMark.Value() + "的结果";
                                }
                                if (btemp1 == false)
                                {
                                    sbOut.Append(left + "不是布尔型 ");
                                }
                                if (btemp2 == false)
                                {
                                    sbOut.Append(right + "不是布尔型 ");
                                }
                                sbOut.AppendLine("不能与运算");
                            }
                            type = "BOOL"; 
                            break;
                        case "OR":
                            if (btemp)
                            {
                                result = (bool.Parse(left) || bool.Parse(right)).ToString();
                            }
                            else
                            {
                                if (leftMark.Type() == MarkType.ALGEBRA)
                                {
                                    left = leftMark.Value();
                                }
                                else if (leftMark.Type() == MarkType.OPER)
                                {
                                    left = leftMark.Value() + "的结果";
                                }
                                if (rightMark.Type() == MarkType.ALGEBRA)
                                {
                                    right = rightMark.Value();
                                }
                                else if (rightMark.Type() == MarkType.OPER)
                                {
                                    right = rightMark.Value() + "的结果";
                                }
                                if (btemp1 == false)
                                {
                                    sbOut.Append(left + "不是布尔型 ");
                                }
                                if (btemp2 == false)
                                {
                                    sbOut.Append(right + "不是布尔型 ");
                                }
                                sbOut.AppendLine("不能或运算");
                            }
                            type = "BOOL"; 
                            break;
                        // CONTAIN and NOTCONTAIN are plain ordinal substring tests on the sample
                        // texts, with no kind check.
                        case "CONTAIN":
                            result = left.Contains(right).ToString();
                            type = "BOOL";
                            break;
                        case "NOTCONTAIN":
                            result = (!left.Contains(right)).ToString();
                            type = "BOOL";
                            break;
                        // An operator with no case leaves result null; the caller's boolean check
                        // then rejects the formula.
                        default:
                            result = null;
                            break;
                    }
                    return result;
                }
                catch (Exception ex)
                {
                    // Parsing exceptions from double.Parse or bool.Parse are passed on to the
                    // caller's catch, where they become the validation message.
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Exact formats tried after DateTime.TryParse fails. They cover compact digit forms
        /// ('yyyy' up to 'yyyyMMdd') and dash or slash forms with or without leading zeros. The
        /// compact forms mean that some plain numbers, such as any four-digit value, also parse as
        /// dates.
        /// </summary>
        private string[] dateFormat = new string[] { "yyyy", "yyyyM", "yyyyMM", "yyyyMMdd", "yyyy-MM-dd", "yyyy-M-d", "yyyy/MM/dd", "yyyy/M/d" };
        /// <summary>
        /// Maps a leaf's MarkType to the kind names used by the overloads. Operators map to ''
        /// because their kind depends on their result.
        /// </summary>
        private string GetTypeValue(MarkType markType)
        {
            switch (markType)
            {
                case MarkType.OPER:
                    return "";
                case MarkType.NUM:
                    return "DECIMAL";
                case MarkType.LRP:
                    return "LRP";
                case MarkType.ALGEBRA:
                    return "ALGEBRA";
                case MarkType.BOOL:
                    return "BOOL";
                case MarkType.STRING:
                    return "STRING";
                case MarkType.NULLVALUE:
                    return "NULLVALUE";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Chinese phrase for a kind, used in messages. Anything other than DECIMAL, BOOL or
        /// DATETIME, including '' and ALGEBRA, is described as a string.
        /// </summary>
        private string GetTypeValueC(string type)
        {
            switch (type)
            {
                case "DECIMAL":
                    return "是数字 ";
                case "BOOL":
                    return "是布尔型 ";
                case "DATETIME":
                    return "是日期类型 ";
                case "STRING":
                case "":
                case "ALGEBRA":
                default:
                    return "是字符串 ";              
            }
        }

        /// <summary>
        /// Chinese word naming an operator in messages. '&lt;&gt;', CONTAIN, NOTCONTAIN and unknown
        /// operators fall back to the generic word for an operation.
        /// </summary>
        private string GetOpValueC(string op)
        {
            string result = "运算";
            switch (op)
            {
                case "+":
                    result = "加";
                    break;
                case "-":
                    result = "减";
                    break;
                case "*":
                    result = "乘";
                    break;
                case "/":
                    result = "除";
                    break;
                case "<":
                case "<=":
                case ">":
                case ">=":
                case "=":
                    result = "比较";
                    break;
                case "AND":
                    result = "AND";
                    break;
                case "OR":
                    result = "OR";
                    break;
            }
            return result;
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <param name="left"></param>
        /// <param name="p"></param>
        /// <param name="right"></param>
        /// <param name="type"></param>
        /// <param name="resultType"></param>
        /// <returns></returns>
        private string Calculate(string left, string p, string right, string type, ref string resultType)
        {
            // Runtime counterpart of the dry-run overload. It applies operator p to two texts
            // derived from row cells under kind type, and reports the result kind through
            // resultType. It never writes messages: combinations it cannot handle give 'false'
            // with BOOL. A null on either side returns null, which Matching treats as no match.
            if (left == null || right == null)
            {
                return null;
            }
            else
            {
                // An empty text comes from an empty cell, since DBNull's text is empty.
                // Comparisons with it are false. '+', '-' and '*' treat it as 0. '/' replaces only
                // an empty dividend with 0, so an empty divisor makes the division fall through to
                // 'false'.
                if (string.IsNullOrEmpty(left) || string.IsNullOrEmpty(right))
                {
                    switch (p)
                    {
                        case ">":
                        case ">=":
                        case "<":
                        case "<=":
                        case "=":
                        case "<>":
                            return false.ToString();
                        case "-":
                        case "+":
                        case "*":
                            left = string.IsNullOrEmpty(left) ? "0" : left;
                            right = string.IsNullOrEmpty(right) ? "0" : right;
                            break;
                        case "/":
                            left = string.IsNullOrEmpty(left) ? "0" : left;
                            break;
                    }
                }
                try
                {
                    double leftValue, rightValue;
                    System.DateTime leftTime = System.DateTime.Now;
                    System.DateTime rightTime = System.DateTime.Now;
                    bool bTemp = false;

                    bool btempL = false;
                    bool btempR = false;
                    bool btempDate1 = false;
                    bool btempDate2 = false;
                    bool btempDate = false;
                    bool btemp = false;

                    bool bln1 = false;
                    bool bln2 = false;
                    bool btemp1 = false;
                    bool btemp2 = false;

                    // The text of double.MinValue is the null marker. It is recognised by its text
                    // before parsing and counts as a number.
                    if (left == double.MinValue.ToString())
                    {
                        btempL = true;
                        leftValue = double.MinValue;
                    }
                    else
                    {
                        btempL = double.TryParse(left, out leftValue);
                    }

                    // btempL 只有为true才可判断是否含有null值
                    if (btempL)
                    {
                        // Only a numeric left side turns a right 'null' into the marker, so string
                        // and date comparisons still see 'null' itself.
                        if (right == "null")
                            right = double.MinValue.ToString();
                    }
                    // The marker is taken as double.MinValue without parsing, whether it came from
                    // the cell or from the replacement just above.
                    if (right == double.MinValue.ToString())
                    {
                        btempR = true;
                        rightValue = double.MinValue;
                    }
                    else
                    {
                        btempR = double.TryParse(right, out rightValue);
                    }

                    bTemp = btempL & btempR;

                    // 传空值进来的，说明指标值是为空的。
                    // 这时要使时间最小值格式化为默认格式的
                    // 'yyyy-MM-dd' 不是 DateTime.MinValue.ToString()
                    // 如果需要分钟级则使用DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss"))
                    if (type == "DATETIME")
                    {
                        // A left '--' and a right 'null' both become the earliest date, so a
                        // comparison with an empty date cell still has two parsable dates.
                        if (left == "--")
                        {
                            left = System.DateTime.MinValue.ToString("yyyy-MM-dd");
                        }
                        if (right == "null")
                        {
                            right = System.DateTime.MinValue.ToString("yyyy-MM-dd");
                        }
                    }

                    // Dates are probed on both sides whatever type is, because '+' and '-' use
                    // these flags to choose date arithmetic.
                    btempDate2 = System.DateTime.TryParse(right, out rightTime);
                    btempDate2 = (btempDate2 ? btempDate2 : DateTime.TryParseExact(right, dateFormat, null, System.Globalization.DateTimeStyles.None, out rightTime));
                
                    btempDate1 = System.DateTime.TryParse(left, out leftTime);
                    btempDate1 = (btempDate1 ? btempDate1 : DateTime.TryParseExact(left, dateFormat, null, System.Globalization.DateTimeStyles.None, out leftTime));
                    btempDate = btempDate1 & btempDate2;

                    // Boolean probing decides AND and OR. Texts such as 'True' from nested
                    // comparisons parse here.
                    btemp1 = bool.TryParse(left, out bln1);
                    btemp2 = bool.TryParse(right, out bln2);

                    btemp = btemp1 & btemp2;

                    string result = "false"; // 无法转型时，默认返回false
                    // resultType starts as BOOL and is switched to DECIMAL or DATETIME only by
                    // successful arithmetic, so a failed '+' reports BOOL 'false'.
                    resultType = "BOOL";
                    switch (p)
                    {
                        case "+":


                            // Arithmetic with the null marker on either side yields the marker
                            // again, so null propagates through whole expressions. Otherwise the
                            // result is formatted with ten decimals ('F10'): 1 + 2 gives
                            // '3.0000000000' (separator per current culture), which still parses
                            // as 3 in later comparisons.
                            if (bTemp)
                            {
                                if (left == double.MinValue.ToString() || right == double.MinValue.ToString())
                                    result = double.MinValue.ToString();
                                else
                                    result = (double.Parse(left) + double.Parse(right)).ToString("F10");

                                resultType = "DECIMAL";
                            }
                            else if (btempDate1 & btempR)
                            {
                                // A date plus a number adds that many days, fractions included. A
                                // number plus a date does the same below.
                                result = (leftTime.AddDays(rightValue)).ToString();
                                resultType = "DATETIME";
                            }
                            else if (btempDate2 && btempL)
                            {
                                // btempL is true for the null marker too, so a date plus a null
                                // number still takes this path with double.MinValue days.
                                result = (rightTime.AddDays(leftValue)).ToString();
                                resultType = "DATETIME";
                            }
                            break;
                        case "-":
                            if (bTemp)
                            {
                                if (left == double.MinValue.ToString() || right == double.MinValue.ToString())
                                    result = double.MinValue.ToString();
                                else
                                    result = (double.Parse(left) - double.Parse(right)).ToString("F10");

                                resultType = "DECIMAL";
                            }
                            else if (btempDate1 & btempR)
                            {
                                result = (leftTime.AddDays(-1 * rightValue)).ToString();
                                resultType = "DATETIME";
                            }
                            else if (btempDate1 && btempDate2)
                            {
                                // A date minus a date gives the difference in days, e.g. 1.5 for
                                // one day and twelve hours.
                                result = (leftTime - rightTime).TotalDays.ToString();
                                resultType = "DECIMAL";
                            }
                            break;
                        case "*":
                            // '*' and '/' work only on numbers; any other operands leave the
                            // default 'false'.
                            if (bTemp)
                            {
                                if (left == double.MinValue.ToString() || right == double.MinValue.ToString())
                                    result = double.MinValue.ToString();
                                else
                                    result = (double.Parse(left) * double.Parse(right)).ToString("F10");

                                resultType = "DECIMAL";
                            }
                            break;
                        case "/":
                            if (bTemp)
                            {
                                if (left == double.MinValue.ToString() || right == double.MinValue.ToString())
                                {
                                    result = double.MinValue.ToString();
                                }
                                else
                                {
                                    // Division by zero breaks out with the default 'false' text
                                    // and BOOL kind.
                                    if (double.Parse(right) == 0)
                                    {
                                        break;
                                    }
                                    result = (double.Parse(left) / double.Parse(right)).ToString("F10");
                                }
                                resultType = "DECIMAL";
                            }
                            break;
                        // '<' compares as numbers when both sides parse, reading the null marker
                        // as double.MinValue, and otherwise uses CompareTo under ''. DATETIME
                        // needs both sides to parse as dates, or the default 'false' stays.
                        case "<":
                            if (type == "")
                            {
                                if (bTemp)
                                {
                                    double leftvalue = left == double.MinValue.ToString() ? double.MinValue : double.Parse(left);
                                    double rightValue2 = right == double.MinValue.ToString() ? double.MinValue : double.Parse(right);
                                    result = (leftvalue < rightValue2).ToString();
                                }
                                else
                                {
                                    result = (left.CompareTo(right) == -1 ? true : false).ToString();
                                }
                            }
                            else if (type == "STRING")
                            {
                                result = (left.CompareTo(right) == -1 ? true : false).ToString();
                            }
                            else if (type == "DATETIME")
                            {
                                if (btempDate)
                                {
                                    result = (leftTime.ToOADate() < rightTime.ToOADate()).ToString();
                                }
                            }
                            else if (type == "DECIMAL")
                            {
                                if (bTemp)
                                {
                                    double leftvalue = left == double.MinValue.ToString() ? double.MinValue : double.Parse(left);
                                    double rightValue2 = right == double.MinValue.ToString() ? double.MinValue : double.Parse(right);
                                    // Under DECIMAL, any MinValue or MaxValue operand makes '<'
                                    // false, so a null cell is never less than anything.
                                    if (leftvalue == double.MinValue || leftvalue == double.MaxValue || rightValue2 == double.MinValue || rightValue2 == double.MaxValue)
                                    {
                                        result = false.ToString();
                                    }
                                    else
                                        result = (leftvalue < rightValue2).ToString();
                                }
                            }
                            break;
                        case "<=":
                            if (type == "")
                            {
                                if (bTemp)
                                {
                                    double leftvalue = left == double.MinValue.ToString() ? double.MinValue : double.Parse(left);
                                    double rightValue2 = right == double.MinValue.ToString() ? double.MinValue : double.Parse(right);
                                    result = (leftvalue <= rightValue2).ToString();
                                }
                                else
                                {
                                    result = ((left.CompareTo(right) != -1 && left.CompareTo(right) != 0) ? false : true).ToString();
                                }
                            }
                            else if (type == "STRING")
                            {
                                result = ((left.CompareTo(right) != -1 && left.CompareTo(right) != 0) ? false : true).ToString();
                            }
                            else if (type == "DATETIME")
                            {
                                if (btempDate)
                                {
                                    result = (leftTime.ToOADate() <= rightTime.ToOADate()).ToString();
                                }
                            }
                            else if (type == "DECIMAL")
                            {
                                if (bTemp)
                                {
                                    double leftvalue = left == double.MinValue.ToString() ? double.MinValue : double.Parse(left);
                                    double rightValue2 = right == double.MinValue.ToString() ?double.MinValue : double.Parse(right);
                                    // Under DECIMAL, a left side that is MinValue or MaxValue is
                                    // not compared numerically; the inner test on the right value
                                    // decides instead.
                                    if (leftvalue == double.MinValue || leftvalue == double.MaxValue)
                                    {
                                        if (rightValue2 == double.MinValue && rightValue2 == double.MaxValue)
                                            result = true.ToString();
                                        else
                                            result = false.ToString();
                                    }
                                    else
                                        result = (leftvalue <= rightValue2).ToString();
                                }
                            }
                            break;
                        case ">":
                            if (type == "")
                            {
                                if (bTemp)
                                {
                                    double leftvalue = left == double.MinValue.ToString() ? double.MinValue : double.Parse(left);
                                    double rightValue2 = right == double.MinValue.ToString() ? double.MinValue : double.Parse(right);
                                    result = (leftvalue > rightValue2).ToString();
                                }
                                else
                                {
                                    result = (left.CompareTo(right) == 1 ? true : false).ToString();
                                }
                            }
                            else if (type == "STRING")
                            {
                                result = (left.CompareTo(right) == 1 ? true : false).ToString();
                            }
                            else if (type == "DATETIME")
                            {
                                if (btempDate)
                                {
                                    result = (leftTime.ToOADate() > rightTime.ToOADate()).ToString();
                                }
                            }
                            else if (type == "DECIMAL")
                            {
                                if (bTemp)
                                {
                                    double leftvalue = left == double.MinValue.ToString() ? double.MinValue : double.Parse(left);
                                    double rightValue2 = right == double.MinValue.ToString() ? double.MinValue : double.Parse(right);
                                    if (leftvalue == double.MinValue || leftvalue == double.MaxValue || rightValue2 == double.MinValue || rightValue2 == double.MaxValue)
                                    {
                                        result = false.ToString();
                                    }
                                    else
                                        result = (leftvalue > rightValue2).ToString();
                                }
                            }
                            break;
                        case ">=":
                            if (type == "")
                            {
                                if (bTemp)
                                {
                                    double leftvalue = left == double.MinValue.ToString() ? double.MinValue : double.Parse(left);
                                    double rightValue2 = right == double.MinValue.ToString() ? double.MinValue : double.Parse(right);
                                    result = (leftvalue >= rightValue2).ToString();
                                }
                                else
                                {
                                    result = ((left.CompareTo(right) != 0 && left.CompareTo(right) != 1) ? false : true).ToString();
                                }
                            }
                            else if (type == "STRING")
                            {
                                result = ((left.CompareTo(right) != 0 && left.CompareTo(right) != 1) ? false : true).ToString();
                            }
                            else if (type == "DATETIME")
                            {
                                if (btempDate)
                                {
                                    result = (leftTime.ToOADate() >= rightTime.ToOADate()).ToString();
                                }
                            }
                            else if (type == "DECIMAL")
                            {
                                if (bTemp)
                                {
                                    double leftvalue = left == double.MinValue.ToString() ? double.MinValue : double.Parse(left);
                                    double rightValue2 = right == double.MinValue.ToString() ?double.MinValue : double.Parse(right);
                                    if (leftvalue == double.MinValue || leftvalue == double.MaxValue)
                                    {
                                        if (rightValue2 == double.MinValue && rightValue2 == double.MaxValue)
                                            result = true.ToString();
                                        else
                                            result = false.ToString();
                                    }
                                    else
                                        result = (leftvalue >= rightValue2).ToString();
                                }
                            }
                            break;
                        case "=":
                            // '=' under '' compares numbers by value and other texts with
                            // CompareTo. DECIMAL needs both sides numeric, and DATETIME both sides
                            // parsable as dates.
                            if (type == "")
                            {
                                if (bTemp)
                                {
                                    double leftvalue = left == double.MinValue.ToString() ? double.MinValue : double.Parse(left);
                                    double rightValue2 = right == double.MinValue.ToString() ? double.MinValue : double.Parse(right);
                                    result = (leftvalue == rightValue2).ToString();
                                }
                                else
                                {
                                    result = left.CompareTo(right) == 0 ? "true" : "false";
                                }
                            }
                            else if (type == "STRING")
                            {
                                // A left '--' equals the null literal and '--' itself. All other
                                // strings compare case-insensitively after ToLower, so 'ABC' =
                                // 'abc' is true.
                                if (left == "--")
                                {
                                    if (right == "null" || right == "--")
                                        result = "true";
                                    else
                                        result = "false";
                                }
                                else
                                    result = left.ToLower().CompareTo(right.ToLower()) == 0 ? "true" : "false";
                            }
                            else if (type == "DATETIME")
                            {
                                if (btempDate)
                                {
                                    result = (leftTime.ToOADate() == rightTime.ToOADate()).ToString();
                                }
                            }
                            else if (type == "DECIMAL")
                            {
                                if (bTemp)
                                {
                                    double leftvalue = left == double.MinValue.ToString() ? double.MinValue : double.Parse(left);
                                    double rightValue2 = right == double.MinValue.ToString() ? double.MinValue : double.Parse(right);
                                    result = (leftvalue == rightValue2).ToString();
                                }
                            }
                            break;
                        case "<>":
                            if (type == "")
                            {
                                if (bTemp)
                                {
                                    double leftvalue = left == double.MinValue.ToString() ? double.MinValue : double.Parse(left);
                                    double rightValue2 = right == double.MinValue.ToString() ? double.MinValue : double.Parse(right);
                                    result = (leftvalue != rightValue2).ToString();
                                }
                                else
                                {
                                    result = left.CompareTo(right) != 0 ? "true" : "false";
                                }
                            }
                            else if (type == "STRING")
                            {
                                // For '<>', a right null literal is rewritten to '--' before the
                                // case-insensitive compare, so a '--' cell is not different from
                                // null.
                                if (right == "null")
                                    right = "--";
                                result = left.ToLower().CompareTo(right.ToLower()) != 0 ? "true" : "false";
                            }
                            else if (type == "DATETIME")
                            {
                                if (btempDate)
                                {
                                    result = (leftTime.ToOADate() != rightTime.ToOADate()).ToString();
                                }
                            }
                            else if (type == "DECIMAL")
                            {
                                if (bTemp)
                                {
                                    double leftvalue = left == double.MinValue.ToString() ? double.MinValue : double.Parse(left);
                                    double rightValue2 = right == double.MinValue.ToString() ? double.MinValue : double.Parse(right);
                                    // A null cell compared with 0 by '<>' is treated as 0, so it
                                    // is not different from 0. Against any other number, the
                                    // marker makes it different.
                                    if (rightValue2 == 0 && leftvalue == double.MinValue)
                                        leftvalue = 0;
                                    result = (leftvalue != rightValue2).ToString();
                                }
                            }
                            break;
                        // AND and OR parse both sides as booleans. If either side is not boolean
                        // text, the default 'false' remains.
                        case "AND":
                            if (btemp)
                            {
                                result = (bool.Parse(left) && bool.Parse(right)).ToString();
                            }
                            break;
                        case "OR":
                            if (btemp)
                            {
                                result = (bool.Parse(left) || bool.Parse(right)).ToString();
                            }
                            break;
                        // CONTAIN and NOTCONTAIN lower-case both texts and pass them to
                        // Result_filter, which also understands '&' and '|' lists on the right.
                        case "CONTAIN":
                            result = Result_filter(left.ToLower(), right.ToLower(), "CONTAIN");
                            break;
                        case "NOTCONTAIN":
                            result = Result_filter(left.ToLower(), right.ToLower(), "NOTCONTAIN");
                            break;
                        // An unknown operator gives null rather than 'false', which Matching also
                        // treats as no match.
                        default:
                            result = null;
                            break;
                    }
                    
                    return result;
                }
                catch (Exception ex)
                {
                    
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Substring test with a simple list syntax on the right: 'a&amp;b' requires every part,
        /// 'a|b' any part. NOTCONTAIN with '&amp;' is true only if no part occurs, and with '|' it
        /// is true as soon as one part is missing. Mixed '&amp;' and '|', or a '||', fall back to
        /// the plain whole-text test. With left 'abc': CONTAIN 'a&amp;x' is False, CONTAIN 'x|b' is
        /// True, and NOTCONTAIN 'a|x' is True.
        /// </summary>
        private static string Result_filter(string left, string right, string p)
        {
            string result = "false";
            if (p == "CONTAIN") result = (left.Contains(right)).ToString();
            if (p == "NOTCONTAIN") result = (!left.Contains(right)).ToString();

            if ((right.Contains("&") && right.Contains("|")) || (right.Contains("||"))) return result; // 处理同时包含&和|的情况，以及无法解析的字符, 如"|||"

            if (right.Contains("&")) //将最终结果转化为按&进行分割，如果分割项未包含在<left>中，则直接返回false，否则返回true
            {

                // Leading and trailing separators are trimmed before splitting, so '&a&b&' is read
                // as the parts a and b.
                string[] arr = right.Trim(new char[] { '&' }).Split(new char[] { '&' });
                if (arr.Length != 0)
                {
                    foreach (string inValue in arr)
                    {
                        // Under '&', CONTAIN stops at the first missing part with False, and
                        // NOTCONTAIN stops at the first present part with False. If the loop
                        // completes, every part agreed and the last outcome stands.
                        if (p == "CONTAIN")
                        {
                            if (!left.Contains(inValue))
                            {
                                result = left.Contains(inValue).ToString();
                                break;
                            }
                            else
                            {
                                result = left.Contains(inValue).ToString();
                            }
                        }
                        else if (p == "NOTCONTAIN")
                        {
                            if (left.Contains(inValue))
                            {
                                result = (!left.Contains(inValue)).ToString();
                                break;
                            }
                            else
                            {
                                result = (!left.Contains(inValue)).ToString();
                            }
                        }
                    }
                }
            }
            else if (right.Contains("|"))
            {
                // Separators are trimmed here too, so '|a|b' is read as the parts a and b.
                string[] arr = right.Trim(new char[] { '|' }).Split(new char[] { '|' });
                if(arr.Length != 0)
                {
                    foreach (string inValue in arr)
                    {
                        // Under '|', NOTCONTAIN stops at the first missing part with True, and
                        // CONTAIN stops at the first present part with True. If the loop
                        // completes, the last part's outcome stays.
                        if (p == "NOTCONTAIN")
                        {
                            if (!left.Contains(inValue))
                            {
                                result = (!left.Contains(inValue)).ToString();
                                break;
                            }
                            else
                            {
                                result = (!left.Contains(inValue)).ToString();
                            }
                        }
                        else if (p == "CONTAIN")
                        {
                            if (left.Contains(inValue))
                            {
                                result = (left.Contains(inValue)).ToString();
                                break;
                            }
                            else
                            {
                                result = (left.Contains(inValue)).ToString();
                            }
                        }

                    }
                }
            }

            return result;

        }

        /// <summary>
        /// Draws the tree as text. Nodes are placed in a grid with one row per level and 2^level -
        /// 1 columns, each node in the middle of its parent's half, and multi-character values are
        /// spread across extra columns. Trees deeper than 16 levels return a short notice instead
        /// of a drawing. Depth 3 gives 7 columns: the root in column 3, its children in 1 and 5,
        /// and grandchildren in 0, 2, 4 and 6.
        /// </summary>
        public string ShowTree(ExpTreeNode root)
        {
            StringBuilder sbString = new StringBuilder();
            // GetLevel needs a non-null root, so a null tree fails here.
            int level = GetLevel(root);
            int with = 2;
            for (int i = 1; i < level; i++)
            {
                with *= 2;
            }
            with--;
            // The depth limit is checked after the width is computed but before the grid is
            // allocated, so deep trees never allocate the grid.
            if (level > 16)
            {
                return "level > 16,";
            }
            // The grid holds node references only; unfilled cells stay null and are drawn as
            // blanks.
            ExpTreeNode[,] node2D = new ExpTreeNode[level, with];
            SetNodeToArray(root, node2D, with);
            List<List<string>> pixel2D = new List<List<string>>();
            SetNodeValueToPixel2D(node2D, pixel2D, with);
            foreach (List<string> row in pixel2D)
            {
                foreach (string col in row)
                {
                    sbString.Append(col);
                }
                sbString.AppendLine();
            }
            return sbString.ToString();
        }

        /// <summary>
        /// Flattens the grid row by row. foreach over a rectangular array walks it in row-major
        /// order, so every `with` cells close one row. Empty cells become a single space.
        /// </summary>
        private void SetNodeValueToPixel2D(ExpTreeNode[,] node2D, List<List<string>> pixel2D, int with)
        {
            List<string> listValue = new List<string>();
            int numValue = 0;
            // numValue counts cells across the whole grid, so numValue % with == 0 marks the end
            // of each grid row.
            foreach (ExpTreeNode node in node2D)
            {
                numValue++;
                if (node == null)
                {
                    listValue.Add(" ");
                }
                else
                {
                    listValue.Add(node.value.Value());
                }
                if (numValue % with == 0)
                {
                    pixel2D.Add(listValue);
                    listValue = new List<string>();
                }
            }

            for (int row = 0; row < pixel2D.Count; row++)
            {
                for (int col = 0; col < pixel2D[row].Count; col++)
                {
                    // A value longer than one character keeps its first character in its cell, and
                    // the rest is inserted after it. Every other row gets the same number of
                    // blanks inserted at that column, so the columns stay aligned; drawing 'AND'
                    // widens every row by two.
                    if (pixel2D[row][col].Length > 1)
                    {
                        string temp = pixel2D[row][col];
                        int length = pixel2D[row][col].Length;
                        pixel2D[row][col] = temp[0].ToString();
                        for (int i = 1; i < length; i++)
                        {
                            pixel2D[row].Insert(col + i, temp[i].ToString());
                        }
                        // Blanks go into all rows except the current one, including rows already
                        // processed, so earlier expansions keep their alignment.
                        for (int j = 0; j < pixel2D.Count; j++)
                        {
                            if (j != row)
                            {
                                for (int k = 1; k < length; k++)
                                {
                                    pixel2D[j].Insert(col + k, " ");
                                }
                            }
                        }
                    }
                }
            }
        }

        private void SetNodeToArray(ExpTreeNode node, ExpTreeNode[,] node2D, int with)
        {
            // The root's column range is the full width, 0 to with - 1.
            Traversal(node, node2D, 0, 0, with - 1);
        }

        private void Traversal(ExpTreeNode node, ExpTreeNode[,] node2D, int rowIdx, int startP, int endP)
        {
            // numP is the midpoint of the column range. The left subtree gets the columns before
            // it and the right subtree those after, one row lower. With the range 0..6 the root
            // lands in 3 and its children in 1 and 5.
            int numP = (startP + endP) / 2;
            node2D[rowIdx, numP] = node;
            rowIdx++;
            if (node.left != null)
            {
                Traversal(node.left, node2D, rowIdx, startP, numP - 1);
            }
            if (node.right != null)
            {
                Traversal(node.right, node2D, rowIdx, numP + 1, endP);
            }
        }

        private int GetLevel(ExpTreeNode node)
        {
            // Height counted in nodes: a leaf is 1, and a node whose deepest child has height 2 is
            // 3. The node must not be null.
            int level = 0;
            int level2 = 0;
            if (node.left != null)
            {
                level += GetLevel(node.left);
            }
            if (node.right != null)
            {
                level2 += GetLevel(node.right);
            }
            return Math.Max(level, level2) + 1;
        }

        /// <summary>
        /// 验证 marks中是否包含了operators使用的指标
        /// </summary>
        /// <param name="marks"></param>
        /// <returns></returns>
        public bool VerifyHasOperators(ref List<Mark> marks, string algebra)
        {
            // Reports whether the named indicator takes part in an operation other than AND or OR.
            // For every occurrence, the nearest operator after it and the nearest before it are
            // inspected, skipping operands and parentheses, and the first one that is neither AND
            // nor OR makes the result true. A null list gives false, and marks itself is not
            // modified.
            int index = -1;
            if (marks == null)
                return false;
            while (++index < marks.Count)
            {
                // In '#1 > 3 AND #2', '#1' gives true through '>'. For '#2', the nearest operator
                // before it is AND and none follows, so it gives false.
                if (marks[index].Type() == MarkType.ALGEBRA && marks[index].Value() == algebra)
                {
                    int next = index;
                    while (++next < marks.Count)
                    {
                        if (marks[next].Type() == MarkType.OPER)
                        {
                            if (marks[next].Value() != "AND" && marks[next].Value() != "OR")
                            {
                                return true;
                            }
                            break;
                        }
                    }

                    // If the operator after an occurrence was AND or OR, the one before it is
                    // still checked, so either neighbour can make the result true.
                    int pre = index;
                    while (--pre >= 0)
                    {
                        if (marks[pre].Type() == MarkType.OPER)
                        {
                            if (marks[pre].Value() != "AND" && marks[pre].Value() != "OR")
                            {
                                return true;
                            }
                            break;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 替换指标
        /// </summary>
        /// <param name="marks"></param>
        /// <param name="algebra"></param>
        /// <param name="algebraValue"></param>
        public bool RepalceAlgebra(ref List<Mark> marks, string algebra, string algebraValue)
        {
            // Replaces every occurrence of the indicator text with the tokens of algebraValue, and
            // reports whether any occurrence was found. The value is tokenized strictly, so an
            // illegal or badly spaced value throws out of this method, while an empty value yields
            // no tokens and leaves marks unchanged. A multi-token value is wrapped in parentheses
            // so it keeps its grouping inside the larger expression.
            bool flag = false;
            StringBuilder sb = new StringBuilder();
            // A fresh builder is passed, so only spacing problems in the value itself can trigger
            // the tokenizer's final exception.
            List<Mark> listOne = GetMarksNotTolerant(algebraValue, sb);
            if (listOne != null && listOne.Count > 0 && marks != null)
            {
                if (listOne.Count > 1)
                {
                    int index = -1;
                    while (++index < marks.Count)
                    {
                        if (marks[index].Type() == MarkType.ALGEBRA && marks[index].Value() == algebra)
                        {
                            flag = true;
                            // For a replacement of n tokens, the occurrence is removed, '(' is
                            // inserted at index, the tokens go in after it, index then points just
                            // past them where ')' is inserted, and the loop's ++index resumes
                            // after the ')'. Replacing '#1' in '#1 > 3' with '#2 + #3' gives '( #2
                            // + #3 ) > 3', and the scan resumes at '>'. A value that mentions the
                            // indicator itself is therefore not expanded again.
                            marks.RemoveAt(index);
                            Parenthesis parenthesisLeft = new Parenthesis();
                            parenthesisLeft.value = "(";
                            Parenthesis parenthesisRight = new Parenthesis();
                            parenthesisRight.value = ")";
                            marks.Insert(index, parenthesisLeft);
                            // Every occurrence receives the same Mark instances from listOne, not
                            // copies.
                            marks.InsertRange(++index, listOne);
                            index += listOne.Count;
                            marks.Insert(index, parenthesisRight);
                        }

                    }
                }
                else
                {
                    int index = -1;
                    while (++index < marks.Count)
                    {
                        if (marks[index].Type() == MarkType.ALGEBRA && marks[index].Value() == algebra)
                        {
                            flag = true;
                            marks.RemoveAt(index);
                            // A single-token value replaces the occurrence in place. index += 0
                            // leaves the scan on the inserted token, and the next ++index moves
                            // past it.
                            marks.InsertRange(index, listOne);
                            index += listOne.Count - 1;
                        }
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// 匹配
        /// </summary>
        /// <returns></returns>
        internal bool Matching(System.Data.DataRow dr, Dictionary<string, ExpressionFilterEntity> filterDict)
        {
            // Evaluates the stored root, built by Validate(List<Mark>, …), against one data row.
            // root must be set before the call; otherwise Calculate dereferences null.
            string type = "";
            string str = Calculate(root, dr, filterDict, out type);
            bool bResult = false;
            // Any result that bool.TryParse rejects, including null from a missing indicator or an
            // unknown operator, leaves bResult false, which means no match.
            bool.TryParse(str, out bResult);
            return bResult;
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private string Calculate(ExpTreeNode node, System.Data.DataRow dr, Dictionary<string, ExpressionFilterEntity> filterDict, out string type)
        {
            // Evaluates the tree bottom-up on real row values, mirroring the dry run. Leaves
            // return cell text or literal text with a kind, and operators pass both texts and a
            // common kind to the five-argument Calculate. Unlike the dry run it never writes
            // messages: unknown indicators and missing operands simply produce null.
            type = "";
            switch (node.value.Type())
            {
                case MarkType.OPER:
                    string left = null;
                    string right = null;
                    string type1 = "";
                    string type2 = "";
                    if (node.left != null)
                    {
                        left = Calculate(node.left, dr, filterDict, out type1);
                    }

                    if (node.right != null)
                    {
                        right = Calculate(node.right, dr, filterDict, out type2);
                    }

                    // A unary minus gets '0' as its left operand, so '-#1' computes 0 minus the
                    // cell value through the ordinary '-' case.
                    if (node.value.Value() == "-")
                    {
                        if (left == null)
                        {
                            left = "0";
                        }
                    }

                    // A missing operand on either side skips evaluation, and the method returns
                    // null from below.
                    if (left != null && right != null)
                    {
                        // Choosing the common kind: equal kinds pass unchanged, an untyped side
                        // adopts the other side's kind, any DATETIME side makes the pair DATETIME,
                        // and any other mix (such as DECIMAL against STRING) is simply 'false'.
                        if (type1 == type2)
                        {
                            return Calculate(left, node.value.Value(), right, type1, ref type);
                        }
                        else if (type1 != "" && type2 == "")
                        {
                            return Calculate(left, node.value.Value(), right, type1, ref type);
                        }
                        else if (type1 == "" && type2 != "")
                        {
                            return Calculate(left, node.value.Value(), right, type2, ref type);
                        }
                        else if (type1 == "DATETIME" || type2 == "DATETIME")
                        {
                            return Calculate(left, node.value.Value(), right, "DATETIME", ref type);
                        }
                        else
                        {
                            // The mixed-kind result is marked BOOL, so it can still feed AND and
                            // OR.
                            type = "BOOL";
                            return "false";
                        }
                    }

                    break;
                case MarkType.NUM:
                    type = "DECIMAL";
                    return node.value.Value();
                case MarkType.LRP:
                    return null;
                case MarkType.ALGEBRA:
                    ExpressionFilterEntity filter = null;
                    // '#5 > 3' with a DECIMAL indicator whose cell reads '5' becomes
                    // Calculate('5', '>', '3', 'DECIMAL'), which yields 'True'.
                    if (filterDict.TryGetValue(node.value.Value(), out filter))
                    {
                        string indDataType = "";
                        try
                        {
                            indDataType = filter.Indicator.IndDataType.ToString();
                            indDataType = indDataType.ToUpper().Trim();
                        }
                        catch (Exception ex)
                        {
                            LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace + " ilr.Indicator=" + filter.Indicator.CategoryName + " indDataType=" + indDataType);
                        }
                        // A failure reading the data type is logged above and leaves the type text
                        // empty, which maps to STRING. Only DECIMAL and LONG map to DECIMAL here,
                        // so DOUBLE and BOOL indicators fall to the default and stay untyped.
                        switch (indDataType)
                        {
                            case "DATETIME":
                                type = "DATETIME";
                                break;
                            case "DECIMAL":
                            case "LONG":
                                type = "DECIMAL";
                                break;
                            case "STRING":
                            case "":
                                type = "STRING";
                                break;
                            default:
                                type = "";
                                break;
                        }
                        // The cell is read through the filter's No and converted with ToString. An
                        // empty database value therefore arrives as an empty string, which the
                        // five-argument Calculate treats as a missing value.
                        return dr[filter.No].ToString();
                    }
                    // An indicator missing from filterDict yields null, which makes its parent
                    // operator, and finally Matching, report no match.
                    return null;
                case MarkType.BOOL:
                    // BOOL literals carry no kind at runtime. A pair of comparison results still
                    // meets as BOOL, because comparisons set that kind through resultType.
                    return node.value.Value();
                case MarkType.STRING:
                    type = "STRING";
                    return node.value.Value();
                case MarkType.NULLVALUE:
                    return node.value.Value();

                default:
                    return null;
            }
            return null;
        }

        /// <summary>
        /// 简化
        /// </summary>
        /// <param name="node"></param>
        public ExpTreeNode Simplify(ExpTreeNode node)
        {
            // Post-order rewrite applied once after GetRoot. A unary minus whose only child is a
            // positive number is replaced by that number node, with its value negated in place, so
            // '-3 > #1' ends with -3 as a single Number leaf. A minus over 0 is dropped without
            // changing the value. Other nodes come back unchanged, and the caller must store the
            // returned node because the root itself may be replaced.
            if (node.left != null)
            {
                node.left = Simplify(node.left);
            }

            if (node.right != null)
            {
                node.right = Simplify(node.right);
            }

            switch (node.value.Type())
            {
                case MarkType.OPER:
                    if (node.value.Type() == MarkType.OPER && node.value.Value() == "-")
                    {
                        // Only a '-' with no left child and a numeric right child qualifies; a
                        // minus before an indicator or a group stays a node.
                        if (node.left == null && node.right != null && node.right.value.Type() == MarkType.NUM)
                        {
                            bool b = false;
                            double d;
                            if (double.TryParse(node.right.value.Value(), out d))
                            {
                                b = d > 0;
                            }
                            // The text of double.MaxValue counts as positive too. Calculate maps
                            // '0 - MaxValue' to the text of double.MinValue, which is then stored
                            // as double.MinValue.
                            if (node.right.value.Value() == double.MaxValue.ToString())
                            {
                                b = true;
                            }
                            if (b)
                            {
                                string temp = Calculate("0", "-", node.right.value.Value());
                                // The value is overwritten inside the existing Mark, so every list
                                // or tree that holds this Mark sees the negated value.
                                if (temp == double.MinValue.ToString())
                                    ((CalveTor.Data.DataCore.FilterManager.Util.Number) node.right.value).value = double.MinValue;
                                else if (temp == double.MaxValue.ToString())
                                    ((CalveTor.Data.DataCore.FilterManager.Util.Number) node.right.value).value = double.MaxValue;
                                else
                                ((CalveTor.Data.DataCore.FilterManager.Util.Number)node.right.value).value = double.Parse(temp);
                            }
                            // The minus node is dropped from the tree whether or not negation
                            // happened; its parent now points straight at the number.
                            node = node.right;
                        }
                    }
                    break;
                case MarkType.NUM:
                    break;
                case MarkType.LRP:
                    break;
                case MarkType.ALGEBRA:
                    break;
                case MarkType.BOOL:
                    break;
                case MarkType.STRING:
                    break;
            }
            return node;
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <param name="left"></param>
        /// <param name="p"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        private string Calculate(string left, string p, string right)
        {
            // Minimal evaluator that Simplify calls with '0' and a positive number, e.g. '0' - '5'
            // gives '-5'. With one side null it returns the other side. Arithmetic uses
            // double.Parse, so non-numeric text throws, and the exception goes to the caller.
            if (left == null || right == null)
            {
                if (left != null)
                {
                    return left;
                }
                else if (right != null)
                {
                    return right;
                }
            }
            try
            {
                double leftValue, rightValue;
                bool bTemp = false;

                // bTemp only selects numeric versus text comparison. The arithmetic cases parse
                // regardless of it.
                if (double.TryParse(left, out leftValue) && double.TryParse(right, out rightValue))
                {
                    bTemp = true;
                }
                string result = null;

                switch (p)
                {
                    case "+":
                        result = (double.Parse(left) + double.Parse(right)).ToString();
                        break;
                    case "-":
                        // The double.MaxValue text is not parsed. It maps straight to the
                        // double.MinValue text, which Simplify recognises.
                        if (right == double.MaxValue.ToString())
                            result = double.MinValue.ToString();
                        else
                            result = (double.Parse(left) - double.Parse(right)).ToString();
                        break;
                    case "*":
                        result = (double.Parse(left) * double.Parse(right)).ToString();
                        break;
                    case "/":
                        // Division by zero is not checked here; double division yields an infinity
                        // or NaN text instead of throwing.
                        result = (double.Parse(left) / double.Parse(right)).ToString();
                        break;
                    case "<":
                        if (bTemp)
                        {
                            result = (double.Parse(left) < double.Parse(right)).ToString();
                        }
                        else
                        {
                            result = (left.CompareTo(right) == -1 ? true : false).ToString();
                        }
                        break;
                    case "<=":
                        if (bTemp)
                        {
                            result = (double.Parse(left) <= double.Parse(right)).ToString();
                        }
                        else
                        {
                            result = ((left.CompareTo(right) != -1 && left.CompareTo(right) != 0) ? false : true).ToString();
                        }
                        break;
                    case ">":
                        if (bTemp)
                        {
                            result = (double.Parse(left) > double.Parse(right)).ToString();
                        }
                        else
                        {
                            result = (left.CompareTo(right) == 1 ? true : false).ToString();
                        }
                        break;
                    case ">=":
                        if (bTemp)
                        {
                            result = (double.Parse(left) >= double.Parse(right)).ToString();
                        }
                        else
                        {
                            result = ((left.CompareTo(right) != 0 && left.CompareTo(right) != 1) ? false : true).ToString();
                        }
                        break;
                    case "=":
                        if (bTemp)
                        {
                            result = (double.Parse(left) == double.Parse(right)).ToString();
                        }
                        else
                        {
                            result = (left.CompareTo(right) != 0 ? false : true).ToString();
                        }
                        break;
                    case "<>":
                        if (bTemp)
                        {
                            result = (double.Parse(left) != double.Parse(right)).ToString();
                        }
                        else
                        {
                            result = (left.CompareTo(right) == 0 ? false : true).ToString();
                        }
                        break;
                    case "AND":
                        // AND and OR use bool.Parse, so both texts must read as booleans or a
                        // FormatException reaches the caller.
                        result = (bool.Parse(left) && bool.Parse(right)).ToString();
                        break;
                    case "OR":
                        result = (bool.Parse(left) || bool.Parse(right)).ToString();
                        break;
                    case "CONTAIN":
                        result = left.Contains(right).ToString();
                        break;
                    case "NOTCONTAIN":
                        result = (!left.Contains(right)).ToString();
                        break;
                    default:
                        result = null;   
                        break;
                }
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
