/*
 * Picks the smaller of two numeric parameters, for single values and for keyed series whose keys
 * share a 10-character prefix. Unlike Max, the single value is set only when both sides parse, so
 * an empty side leaves value empty. A NULL first parameter with a NUM second returns the second's
 * value. Any other type combination gives an ERROR carrying both parameters' messages.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress
{
    //最小值：min(A,B)
    public sealed class Min : Function
    {

        /// <summary>
        /// 构造函数
        /// </summary>
        public Min()
        {
            this.value = MarkValue.Min;
            this.factorCount = 2;
            this.priority = 40;
        }
        /// <summary>
        /// 获取计算结果
        /// </summary>
        /// <param name="pars">参数</param>
        /// <returns>结果</returns>
        public override Parameter CalCulate(params Parameter[] pars)
        {
            Parameter result = new Parameter();
            result.operName = MarkValue.Min;
            double par0;
            #region 数据
            if (pars[0].type == ParaType.NUM && pars[1].type == ParaType.NUM)
            {
                //为空
                if ((string.IsNullOrEmpty(pars[0].value) || string.IsNullOrEmpty(pars[1].value)))
                {
                    // This only sets the type; with an empty side the TryParse pair below fails
                    // and value stays empty.
                    result.type = ParaType.NUM;
                }

                double par1;
                // min("3", "7") gives "3", while min("3", "") and min("", "7") both leave value
                // empty.
                if (double.TryParse(pars[0].value, out par0) && Double.TryParse(pars[1].value, out par1))
                {
                    result.type = ParaType.NUM;
                    result.value = Math.Min(par0, par1).ToString();
                }
                if (pars[0].valueDict != null && pars[0].valueDict.Count > 0)
                {
                    Dictionary<string, double> dict = new Dictionary<string, double>();

                    foreach (string key in pars[0].valueDict.Keys)
                    {
                        // Keys must be at least 10 characters long, and the prefix names the
                        // output entry.
                        string temp = key.Substring(0, 10);
                        par0 = pars[0].valueDict[key];

                        // Without a second series the loop ends at the first key, so result still
                        // gets an empty dict and type NUM.
                        if (pars[1].valueDict == null)
                            break;

                        foreach (string otherKey in pars[1].valueDict.Keys)
                        {
                            // A pars[1] key matches when it starts with the prefix. Only the first
                            // match in enumeration order is used, and unmatched pars[0] keys are
                            // dropped.
                            if (otherKey.StartsWith(temp))
                            {
                                par1 = pars[1].valueDict[otherKey];
                                // double.MinValue on either side yields double.MinValue rather
                                // than being chosen by Math.Min, which would pick it anyway.
                                if (par0 == double.MinValue || par1 == double.MinValue)
                                    dict[temp] = double.MinValue;
                                else
                                    dict[temp] = Math.Min(par0, par1);

                                break;
                            }
                        }

                    }

                    result.valueDict = dict;
                    result.type = ParaType.NUM;
                }
            }
            else
                #endregion
                #region 数据
                if (pars[0].type == ParaType.NULL && pars[1].type == ParaType.NUM)
                {
                    //为空
                    if ((string.IsNullOrEmpty(pars[1].value)))
                    {
                        result.type = ParaType.NUM;
                    }

                    double par1;
                    // The second parameter is parsed and printed again as the result, and its
                    // series is ignored.
                    if (Double.TryParse(pars[1].value, out par1))
                    {
                        result.type = ParaType.NUM;
                        result.value = par1.ToString();
                    }
                }
                #endregion
            #region 数据
                else
                {
                    // The text base.GetErrorMessage writes for each parameter is collected before
                    // the fixed line.
                    StringBuilder exceptionInfo = new StringBuilder();
                    base.GetErrorMessage(pars[0], exceptionInfo);
                    base.GetErrorMessage(pars[1], exceptionInfo);
                    exceptionInfo.AppendLine("不能min");
                    result.type = ParaType.ERROR;
                    result.value = exceptionInfo.ToString();
                }
                #endregion

            return result;
        }

    }
}
