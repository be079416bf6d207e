/*
 * Works out the next free numeric suffix for a name in a formula. It collects every number written
 * right after the name and an underscore, then returns the name with the largest such number plus
 * one appended. Names that hold operator, parenthesis or underscore characters are matched as a
 * run of tokens; other names are matched as one token.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalveTor.UI.Module.IndexMgr
{
    /// <summary>
    /// 参数名称助手
    /// </summary>
    public class StringContainsKey
    {
        #region *解析表达式是传入传出相对应掩码后面的数*

        /// <summary>
        /// 解析表达式是传入传出相对应掩码后面的数
        /// </summary>
        public static string Analyticalexpression(string showtextname, string expression)
        {
            if (expression.Contains(showtextname + "_"))
            {
                // Braces become spaces and the text is cut at operators, parentheses, spaces and
                // underscores. For example, "{MA_1}+{MA_3}*2" gives MA, 1, MA, 3, 2. A minus sign
                // is a separator, so no suffix is read as negative.
                string[] str = expression.Replace('{', ' ').Replace('}', ' ').Split(new char[] { '+', '-', '*', '/', '(', ')', ' ', '_' }, StringSplitOptions.RemoveEmptyEntries);

                List<int> templst = new List<int>();
                string[] showtextnames = showtextname.Split(new char[] { '+', '-', '*', '/', '(', ')', ' ', '_' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < str.Length; i++)
                {
                    if (showtextname.Contains("/") || showtextname.Contains("(") || showtextname.Contains(")") || showtextname.Contains("_") || showtextname.Contains("+") || showtextname.Contains("-") || showtextname.Contains("*"))
                    {
                        if (showtextnames.Length > 0)
                        {
                                if (str[i] == showtextnames[0])
                                {
                                    // After a first-token match the index walks through the
                                    // remaining name tokens, and the token after a full run must
                                    // be numeric to count. For example, "{A+B_2}" yields 2, giving
                                    // the result "A+B_3".
                                    i++;
                                    bool ifTrue = true;
                                    for (int n = 1; n < showtextnames.Length; n++)
                                    {
                                        if (i < str.Length && showtextnames[n] == str[i])
                                        {
                                            i++;
                                        }
                                        else
                                        {
                                            ifTrue = false;
                                            break;
                                        }
                                    }
                                    if (ifTrue && i < str.Length && CalveTor.Data.Define.CustomIndicator.Data.Normal.IsNumeric(str[i]))
                                    templst.Add(int.Parse(str[i]));
                                }
                        }
                    }
                    else
                    {
                        if (i > 0)
                        {
                            // A simple name counts only when it sits directly before a number. In
                            // the example above 1 and 3 are collected, while 2 follows 3 and is
                            // skipped.
                            if (str[i - 1].Equals(showtextname))
                            {
                                if (!string.IsNullOrEmpty(str[i]) && CalveTor.Data.Define.CustomIndicator.Data.Normal.IsNumeric(str[i]))
                                {
                                    templst.Add(int.Parse(str[i]));
                                }

                            }
                        }
                    }
                }
                // The maximum starts at 0, so the result is name_1 when nothing was collected and
                // name_4 when 1 and 3 were collected.
                int numReturn = 0;

                foreach (int num in templst)
                {
                    if (numReturn < num)
                    {
                        numReturn = num;
                    }
                }

                showtextname = showtextname + "_" + (numReturn + 1);
            }
            else
            {
                showtextname = showtextname + "_" + (1);
            }
            return showtextname;
        }
        #endregion
    }
}
