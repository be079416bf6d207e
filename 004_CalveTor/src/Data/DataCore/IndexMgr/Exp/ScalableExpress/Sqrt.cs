/*
 * Takes the square root of one numeric parameter, for a single value and for each entry of a keyed
 * series. A negative single value gives an ERROR with a fixed message. In a series, negative
 * entries are left out, the other entries are still computed, and the result type becomes ERROR. A
 * non-NUM pars[0] gives an ERROR from base.GetErrorMessage and a fixed line.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress
{
    //开平方：sqrt
    public sealed class Sqrt : Function
    {

        /// <summary>
        /// 构造函数
        /// </summary>
        public Sqrt()
        {
            this.value = MarkValue.Sqrt;
            this.factorCount = 1;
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
            result.operName = MarkValue.Sqrt;

            if (pars[0].type == ParaType.NUM)
            {
                //为空
                if (string.IsNullOrEmpty(pars[0].value))
                {
                    // An empty value marks the result NUM with an empty value, since TryParse
                    // fails below.
                    result.type = ParaType.NUM;
                }
                double par0;

                #region 数字
                if (double.TryParse(pars[0].value, out par0))
                {
                    // sqrt(9) gives "3", while sqrt(-4) gives the error text instead of a value.
                    if (par0 < 0.0)
                    {
                        result.type = ParaType.ERROR;
                        result.value = "负数不能开平方";
                    }
                    else
                    {
                        result.type = ParaType.NUM;
                        result.value = (System.Math.Sqrt(par0)).ToString();
                    }
                }
                #endregion

                #region 数据

                if (pars[0].valueDict != null && pars[0].valueDict.Count > 0)
                {
                    Dictionary<string, double> dict = new Dictionary<string, double>();
                    bool negative = false;

                    foreach (string key in pars[0].valueDict.Keys)
                    {
                        // Keys must be at least 10 characters long, and keys sharing those 10
                        // characters overwrite each other.
                        string temp = key.Substring(0, 10);
                        par0 = pars[0].valueDict[key];

                        // The marker test must come before the negative test, because
                        // double.MinValue is itself negative and would otherwise raise the error.
                        if (par0 == double.MinValue)
                            dict[temp] = double.MinValue;
                        else if (par0 < 0.0)
                        {
                            // A negative entry gets no output key, but the loop continues. For
                            // example, {"K000000001": 4, "K000000002": -1} becomes {"K000000001":
                            // 2} with type ERROR.
                            negative = true;
                            result.type = ParaType.ERROR;
                            result.value = "负数不能开平方";
                        }
                        else
                            dict[temp] = System.Math.Sqrt(par0);

                    }

                    result.valueDict = dict;
                    // The flag keeps the ERROR set inside the loop; otherwise the type becomes
                    // NUM, which also replaces an ERROR left by a negative single value.
                    if (!negative)
                        result.type = ParaType.NUM;
                }

                #endregion
            }
            else
            {
                StringBuilder exceptionInfo = new StringBuilder();
                base.GetErrorMessage(pars[0], exceptionInfo);
                exceptionInfo.AppendLine("不能sqrt");
                result.type = ParaType.ERROR;
                result.value = exceptionInfo.ToString();
            }

            return result;
        }
    }
}
