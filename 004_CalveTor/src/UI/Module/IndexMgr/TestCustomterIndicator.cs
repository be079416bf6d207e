/*
 * Builds the list of parameter entries to show in the UI for a custom indicator by walking each
 * sub-indicator's parameters in order. Parameters sharing the same type and default value become
 * one entry whose IndicatorNo also takes in each later sub-indicator's NO; hidden non-constant
 * parameters are skipped. A single shared instance serves callers.
 */
using CalveTor.Data.Define.CustomIndicator.Entity;
using System.Collections.Generic;

namespace CalveTor.UI.Module.IndexMgr
{
    /// <summary>
    /// 测试自定义指标功能
    /// </summary>
    public class TestCustomterIndicator
    {
        public static TestCustomterIndicator Instance = new TestCustomterIndicator();

        /// <summary>
        /// The private constructor leaves Instance as the only object callers can reach.
        /// </summary>
        private TestCustomterIndicator()
        {
        }

        /// <summary>
        /// 创建需要显示在UI上面的参数设置信息(参数名字，参数默认值，参数类型）
        /// </summary>
        /// <param name="customIndicator">自定义指标（里面包含了该指标的所有子指标）</param>
        /// <returns>参数信息对象集合</returns>
        public List<ParamterObject> CreateCustomerIndicatorParam(CustomIndicatorEntity customIndicator)
        {
            List<ParamterObject> resultList = new List<ParamterObject>();
            // Each dictionary value is the same object held in resultList, so updating it through
            // the key also changes the returned list.
            Dictionary<string, ParamterObject> dicParamNos = new Dictionary<string, ParamterObject>();

            // A null sub-indicator list yields an empty list; a null customIndicator would throw
            // here.
            if (customIndicator.IndicatorList == null)
                return resultList;

            // Computed once for all sub-indicators, so a default such as "A/B" makes every
            // type-261 parameter skipped.
            bool isCustmerExpress = !string.IsNullOrEmpty(customIndicator.DefaultValue) && (customIndicator.DefaultValue.Contains("/") || customIndicator.DefaultValue.Contains("*"));

            foreach (var v in customIndicator.IndicatorList)
            {
                if (v.ParameterList == null || v.ParameterList.Count == 0)
                    continue;

                List<ParamterObject> pList = v.ParameterList;

                for (int i = 0; i < pList.Count; i++)
                {
                    if (isCustmerExpress && pList[i].Type == 261.ToString())
                    {
                        //自定义画图有的只有一条指标，但是内部参数却没设置||，也要过滤掉。
                        continue;
                    }

                    // A hidden parameter is still shown when it is set as a constant.
                    if (pList[i].IsHide && !pList[i].IsSetConst)
                    {
                        continue;
                    }

                    //根据参数类型和参数默认值，确定需要UI上显示的指标参数。
                    string key = pList[i].Type + pList[i].DefaultValue?.ToString();

                    if (dicParamNos.ContainsKey(key))
                    {
                        //如果参数已经存在，则增加指标计算参数对应的指标编号
                        dicParamNos[key].IndicatorNo += v.NO;
                    }
                    else
                    {
                        ParamterObject param = new ParamterObject();
                        param.Description = pList[i].Description;
                        // A null default is stored as an empty string.
                        param.DefaultValue = pList[i].DefaultValue == null ? "" : pList[i].DefaultValue.ToString();
                        param.Name = pList[i].Name;
                        param.Sign = pList[i].Sign;
                        param.Type = pList[i].Type;
                        param.ParaType = pList[i].ParaType;
                        param.IsHide = pList[i].IsHide;
                        param.IndicatorNo = v.NO;
                        param.ShowNewDescription = pList[i].Description;
                        resultList.Add(param);
                        dicParamNos.Add(key, param);
                    }
                }
            }

            return resultList;
        }
    }
}
