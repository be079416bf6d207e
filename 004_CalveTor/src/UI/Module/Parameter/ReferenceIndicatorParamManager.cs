/*
 * Builds the list of indicators that can be picked as reference parameters, and checks whether an
 * indicator is already referenced by another indicator's parameters. Both methods take a
 * dictionary keyed by an outer id. ConvertToReferenceParamInfo filters and labels the entries.
 * IsReferenceParam uses SearchReferParamIndicator to collect, per id, the indicators that its
 * parameters point to.
 */
using EmCore.Utils;
using CalveTor.Data.Define;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.UI.Base;
using CalveTor.UI.Module.IndexMgr;
using System;
using System.Collections.Generic;

namespace CalveTor.UI.Module.Parameter
{
    /// <summary>
    /// 引用指标参数管理
    /// </summary>
    public class ReferenceIndicatorParamManager
    {

        /// <summary>
        /// 将显示文本构造ReferenceParamInfo
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="ind">当前指标，如果当前指标不为空则先排除和当前指标相同的</param>
        /// <returns></returns>
        public static List<ReferenceParamInfo> ConvertToReferenceParamInfo(Dictionary<int, IndicatorEntity> dict, IndicatorEntity ind)
        {
            List<ReferenceParamInfo> list = new List<ReferenceParamInfo>();
            foreach (int id in dict.Keys)
            {
                var item = dict[id];
                // Only plain indicators without a custom definition qualify, and the current
                // indicator's own code is left out.
                if (item.IndDataType != DataType.Indicator || item.CustomIndicator != null)
                {
                    continue;
                }
                if (ind != null && item.IndicatorCode == ind.IndicatorCode)
                {
                    continue;
                }
                // An indicator that already has any reference parameter is not offered.
                if (item.ParameterList != null)
                {
                    bool flag = false;
                    foreach (ParamterObject pobj in item.ParameterList)
                    {
                        if (pobj.ReferenceParamInfo == null)
                        {
                            continue;
                        }
                        flag = true;
                        break;
                    }
                    if (flag)
                    {
                        continue;
                    }  
                }
                string name = item.CategoryName;
                //整理指标参数
                string indParams = IndicatorParamUtil.GetParaCaption(item);
                // The caption is split into lines and the first line is dropped. For category name
                // "N" and caption "X\r\nP1\r\nP2" the label is "N(P1,P2)"; a single-line caption
                // leaves the name alone.
                string[] paramArray = indParams.Split(new string[] {"\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                if (paramArray.Length > 1)
                {
                        name += "(";
                    for (int j = 1; j < paramArray.Length; j++)
                    {
                        name += paramArray[j] + ",";
                    }
                    // Drops the comma after the last parameter.
                    name = name.Remove(name.Length - 1);
                    name += ")";
                }
                ReferenceParamInfo ifo = new ReferenceParamInfo();
                // OutId keeps the dictionary key so the choice maps back to its entry.
                ifo.OutId = id;
                ifo.Text = name;
                ifo.Indicator = item;
                list.Add(ifo);
            }
            return list;
        }


        //搜索引用参数中包含指定指标的指标集合
        private static Dictionary<int, List<IndicatorEntity>> SearchReferParamIndicator(Dictionary<int, IndicatorEntity> dict)
        {
            // Ids whose parameters reference nothing are skipped, so every list in the result
            // holds at least one indicator.
            Dictionary<int, List<IndicatorEntity>> result = new Dictionary<int, List<IndicatorEntity>>();
            foreach (int id in dict.Keys)
            {
                var indicatorEntity = dict[id];
                if (indicatorEntity.ParameterList == null || indicatorEntity.ParameterList.Count == 0)
                {
                    continue;
                }
                List<IndicatorEntity> list = new List<IndicatorEntity>();
                foreach (ParamterObject param in indicatorEntity.ParameterList)
                {
                    if (param.ReferenceParamInfo == null)
                    {
                        continue;
                    }
                    else
                    {
                        list.Add(param.ReferenceParamInfo.Indicator);
                    }
                }
                if (list.Count == 0)
                {
                    continue;
                }
                result[id] = list;
            }
            return result;
        }

        public static bool IsReferenceParam(IndicatorEntity ind, Dictionary<int, IndicatorEntity> indDict)
        {
            // Entries that are not plain indicators are never reported as referenced.
            if (ind.IndDataType != DataType.Indicator)
                return false;
            Dictionary<int, List<IndicatorEntity>> dict = SearchReferParamIndicator(indDict);
            List<int> outIds = new List<int>();
            foreach (int id in dict.Keys)
            {
                List<IndicatorEntity> indList = dict[id];
                bool exist = false;
                foreach (IndicatorEntity item in indList)
                {
                    // A match needs the same indicator code and an identical parameter string; the
                    // same indicator with different parameters does not count.
                    if (item.IndicatorCode != ind.IndicatorCode || item.Parameters != ind.Parameters)
                    {
                        continue;
                    }
                    else
                    {
                        exist = true;
                        break;
                    }
                }
                if (exist)
                    outIds.Add(id);
            }
            if (outIds.Count > 0)
            {
                // Shows the warning itself, so callers only need to act on the return value.
                MessageHelper.MessageShow("提示", "该指标正在被引用，不能修改参数或删除！");
                return true;
            }
            return false;
        }
    }
}
