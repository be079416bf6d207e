/*
 * Rounds pars[0] to the number of decimals given by pars[1]. The single value is printed with the
 * "N" format, while each series entry goes through Math.Round with banker's rounding, so the two
 * can differ in text and in how midpoints round. When pars[0] is NULL, the result is pars[1]
 * itself rounded to a whole number. Any other type combination is an ERROR listing both
 * parameters.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress
{
    //四舍五入 : Round(x,Num) 
    public sealed class Round : Function
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public Round()
        {
            this.value = MarkValue.Round;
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
            result.operName = MarkValue.Round;
            double par0;

            if (pars[0].type == ParaType.NUM && pars[1].type == ParaType.NUM)
            {
                //为空
                if ((string.IsNullOrEmpty(pars[0].value) || string.IsNullOrEmpty(pars[1].value)))
                {
                    result.type = ParaType.NUM;
                }

                double par1;
                if (double.TryParse(pars[0].value, out par0) && Double.TryParse(pars[1].value, out par1))
                {
                    // The digit count must be between 0 and 15 inclusive. Otherwise the method
                    // returns at once with the error and skips the series branch.
                    if (par1 < 0 || par1 > 15)
                    {
                        result.type = ParaType.ERROR;
                        result.value = "舍入位数必须在 0 和 15 之间（包括0 和 15）。";
                        return result;
                    }
                    result.type = ParaType.NUM;
                    // "N" formatting rounds and inserts the current culture's group separators, so
                    // 1234.567 with 2 digits prints as "1,234.57" under an English culture. The
                    // int cast drops any fraction of the digit count, so 2.9 means 2.
                    result.value = par0.ToString("N" + ((int)par1).ToString());
                }
                // The 0 to 15 check above runs only when pars[0].value parses. With an empty
                // pars[0].value the digit count reaches Math.Round unchecked, and Math.Round
                // throws ArgumentOutOfRangeException outside that range.
                if (pars[0].valueDict != null && pars[0].valueDict.Count > 0
                    && Double.TryParse(pars[1].value, out par1))
                {
                    Dictionary<string, double> dict = new Dictionary<string, double>();

                    foreach (string key in pars[0].valueDict.Keys)
                    {
                        string temp = key.Substring(0, 10);
                        par0 = pars[0].valueDict[key];

                        if (par0 == double.MinValue)
                            dict[temp] = double.MinValue;
                        else
                        {
                            // ToEven sends midpoints to the even neighbour: 2.5 with 0 digits
                            // gives 2, and 3.5 gives 4.
                            dict[temp] = (double)Math.Round(par0, (int)par1, MidpointRounding.ToEven);

                        }
                    }

                    result.valueDict = dict;
                    result.type = ParaType.NUM;
                }
            }
            else if (pars[0].type == ParaType.NULL && pars[1].type == ParaType.NUM)
            {
                //为空
                if ((string.IsNullOrEmpty(pars[1].value)))
                {
                    result.type = ParaType.NUM;
                }

                double par1;
                if (Double.TryParse(pars[1].value, out par1))
                {
                    result.type = ParaType.NUM;
                    // Math.Round without digits also rounds to even, so a second parameter of 2.5
                    // gives "2".
                    result.value = Math.Round(par1).ToString();
                }
            }

            else
            {
                StringBuilder exceptionInfo = new StringBuilder();
                base.GetErrorMessage(pars[0], exceptionInfo);
                base.GetErrorMessage(pars[1], exceptionInfo);
                exceptionInfo.AppendLine("不能round");
                result.type = ParaType.ERROR;
                result.value = exceptionInfo.ToString();
            }
            return result;
        }
    }
}
