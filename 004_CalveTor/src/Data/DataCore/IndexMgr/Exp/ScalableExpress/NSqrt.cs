/*
 * Takes a root of pars[0] whose degree comes from pars[1], by raising the base to 1 / degree after
 * the degree is rounded to one decimal. This is done for the single value and for each entry of a
 * keyed series. A negative base is allowed only for an odd whole degree: the sign is removed, the
 * root taken and the sign put back. A negative base with any other degree, or zero with a negative
 * degree, gives an ERROR with a fixed message. IsNum supplies the whole-number test. If either
 * parameter is not NUM, the result is an ERROR with both parameters' messages.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress
{
    //开根号 :nSqrt(X,num)表示开X的num次方。  有异义。

    public sealed class NSqrt : Function
    {

        /// <summary>
        /// 构造函数
        /// </summary>
        public NSqrt()
        {
            this.value = MarkValue.NSqrt;
            this.factorCount = 1;
            this.priority = 40;
        }
        //IsNum
        private static bool IsNum(string str)
        {
            // This returns true only when int.Parse accepts the text. par1.ToString() gives "3"
            // for 3, which passes, and "2.5" for 2.5, which fails. With the modulo test, the
            // degree must therefore be an odd whole number within int range.
            bool bl = true;
            try
            {
                int a = int.Parse(str);
            }
            catch (Exception e)
            {
                bl = false;
            }
            return bl;
        }
        /// <summary>
        /// 获取计算结果
        /// </summary>
        /// <param name="pars">参数</param>
        /// <returns>结果</returns>
        public override Parameter CalCulate(params Parameter[] pars)
        {
            Parameter result = new Parameter();
            result.operName = MarkValue.NSqrt;

            if (pars[0].type == ParaType.NUM && pars[1].type == ParaType.NUM)
            {
                //为空
                if ((string.IsNullOrEmpty(pars[0].value) || string.IsNullOrEmpty(pars[1].value)))
                {
                    // With an empty side the type stays NUM but the TryParse pair below fails, so
                    // no single value is computed.
                    result.type = ParaType.NUM;
                }
                double par0, par1;

                if (double.TryParse(pars[0].value, out par0) && Double.TryParse(pars[1].value, out par1))
                {

                    //看根号内的数是否为负数
                    #region 开根号数据
                    if (par0 < 0.0)
                    {


                        // For example, nsqrt(-8, 3): 3 % 2 is 1 and "3" parses, so the exponent is
                        // 1/3 and the value is -(8^(1/3)) = -2. nsqrt(-8, 2) fails the test and
                        // gets the error text.
                        if ((par1 % 2 != 0.0) && IsNum(par1.ToString()))//,且开奇次根
                        {
                            result.type = ParaType.NUM;
                            // Math.Round(par1, 1) keeps one decimal, so a degree of 2.04 becomes
                            // 2.0 and the exponent 0.5. A degree that rounds to 0 makes the
                            // exponent infinite.
                            double par1x = 1 / Math.Round(par1, 1);
                            result.value = (-Math.Pow(-par0, par1x)).ToString();

                        }
                        else
                        {
                            result.type = ParaType.ERROR;
                            result.value = "负数只能开奇数根";
                        }

                    }
                    else
                    {
                        // Zero to a negative degree would be infinite, so it is rejected. Any
                        // other non-negative base goes straight to Math.Pow: nsqrt(16, 2) is
                        // 16^0.5 = 4, and nsqrt(0, 3) is 0.
                        if (par0 == 0.0 && par1 < 0.0)
                        {
                            result.type = ParaType.ERROR;
                            result.value = "零不能开负根";

                        }
                        else
                        {
                            result.type = ParaType.NUM;
                            double par1x = 1 / Math.Round(par1, 1);
                            result.value = Math.Pow(par0, par1x).ToString();
                        }
                    }


                    #endregion

                }
                // Only the degree must parse here, so the series is processed even when
                // pars[0].value is empty, using the same rules as the single value.
                if (pars[0].valueDict != null
                    && pars[0].valueDict.Count > 0
                    && Double.TryParse(pars[1].value, out par1))
                {
                    Dictionary<string, double> dict = new Dictionary<string, double>();

                    #region 开根号数据

                    foreach (string key in pars[0].valueDict.Keys)
                    {
                        string temp = key.Substring(0, 10);
                        par0 = pars[0].valueDict[key];

                        // double.MinValue is negative, so a marker entry lands in this branch. It
                        // is kept only when the degree is odd and whole; otherwise it triggers the
                        // negative-base error.
                        if (par0 < 0.0)
                        {
                            if ((par1 % 2 != 0.0) && IsNum(par1.ToString()))//,且开奇次根
                            {

                                result.type = ParaType.NUM;
                                double par1x = 1 / Math.Round(par1, 1);
                                if (par0 == double.MinValue)
                                    dict[temp] = double.MinValue;
                                else
                                    dict[temp] = -Math.Pow(-par0, par1x);

                            }
                            else
                            {
                                result.type = ParaType.ERROR;
                                result.value = "负数只能开奇数根";
                                // The first failing entry stops the loop. Entries computed before
                                // it stay in dict, the result becomes ERROR with the message, and
                                // valueDict is still assigned below.
                                break;
                            }

                        }
                        else
                        {
                            if (par0 == 0.0 && par1 < 0.0)
                            {
                                result.type = ParaType.ERROR;
                                result.value = "零不能开负根";
                                break;
                            }
                            else
                            {
                                // The type is written for every entry, so the loop ends with NUM
                                // unless an entry broke out with ERROR. Either way, it replaces
                                // whatever type the single-value part set.
                                result.type = ParaType.NUM;
                                double par1x = 1 / Math.Round(par1, 1);
                                if (par0 == double.MinValue)
                                    dict[temp] = double.MinValue;
                                else
                                    dict[temp] = Math.Pow(par0, par1x);
                            }
                        }

                    }

                    result.valueDict = dict;

                    #endregion
                }
            }
            else
            {
                StringBuilder exceptionInfo = new StringBuilder();
                base.GetErrorMessage(pars[0], exceptionInfo);
                base.GetErrorMessage(pars[1], exceptionInfo);
                exceptionInfo.AppendLine("不能nsqrt");
                result.type = ParaType.ERROR;
                result.value = exceptionInfo.ToString();
            }

            return result;
        }
    }
}
