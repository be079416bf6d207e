using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.Define;
using CalveTor.Global;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;

namespace CalveTor.Data.DataPacket
{
    /// <summary>
    /// Asks the indicator service for several indicator definitions at once, as
    /// IndicatorEntityDataPacket does for one. Each definition is kept in IndicatorDataCore under
    /// its requested category code and listed in IndicatorEntityDict.
    /// </summary>
    public class IndicatorEntityListDataPacket : DataPacketBase
    {
        private List<string> _categoryCodeList;
        private List<string> _pCategoryCodeList;
        private Dictionary<string, IndicatorEntity> _indicatorEntityDict = new Dictionary<string, IndicatorEntity>();

        public IndicatorEntityListDataPacket(List<string> categoryCodeList)
            : this(categoryCodeList, new List<string>())
        {
        }

        /// <summary>
        /// pCategoryCodeList holds the parent code of each category code, by position; it may be
        /// shorter or empty.
        /// </summary>
        public IndicatorEntityListDataPacket(List<string> categoryCodeList, List<string> pCategoryCodeList)
        {
            RequestId = RequestType.IndicatorEntityList;
            _categoryCodeList = categoryCodeList ?? new List<string>();
            _pCategoryCodeList = pCategoryCodeList ?? new List<string>();
        }

        public List<string> CategoryCodeList
        {
            get { return _categoryCodeList; }
        }

        public List<string> PCategoryCodeList
        {
            get { return _pCategoryCodeList; }
        }

        /// <summary>
        /// The definitions received, by category code.
        /// </summary>
        public Dictionary<string, IndicatorEntity> IndicatorEntityDict
        {
            get { return _indicatorEntityDict; }
        }

        public override string Coding()
        {
            // Command 8: the codes separated by ','; a parent code follows its code after '@',
            // e.g. "8,X1@Y1,X2".
            List<string> items = new List<string>();
            for (int i = 0; i < _categoryCodeList.Count; i++)
            {
                string parent = i < _pCategoryCodeList.Count ? _pCategoryCodeList[i] : null;
                items.Add(string.IsNullOrEmpty(parent) ? _categoryCodeList[i] : _categoryCodeList[i] + "@" + parent);
            }
            return IndicatorCategoryDataPacket.ServiceRequest("8," + string.Join(",", items.ToArray()));
        }

        public override bool Decoding(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0 || bytes[0] == 48)
                return false;
            try
            {
                List<IndicatorEntity> list = JsonConvert.DeserializeObject<List<IndicatorEntity>>(Encoding.UTF8.GetString(bytes));
                if (list == null)
                    return false;
                for (int i = 0; i < list.Count; i++)
                {
                    IndicatorEntity ind = list[i];
                    if (ind == null)
                        continue;
                    // The reply keeps the request's order; an entity naming one of the requested
                    // codes is kept under that code.
                    string code = _categoryCodeList.Contains(ind.CategoryCode) ? ind.CategoryCode
                        : (i < _categoryCodeList.Count ? _categoryCodeList[i] : ind.CategoryCode);
                    if (string.IsNullOrEmpty(code))
                        continue;
                    IndicatorDataCore.SetIndicatorEntity(code, ind);
                    _indicatorEntityDict[code] = ind;
                    var traceDict = CalveTor.Data.DataCore.DataCore.CreateInstance().traceCodeTypeDict;
                    if (!string.IsNullOrEmpty(ind.IndicatorCode) && !traceDict.ContainsKey(ind.IndicatorCode))
                        traceDict[ind.IndicatorCode] = ind.TraceBackType;
                }
                return true;
            }
            catch (Exception ex)
            {
                LogUtility.LogMessage("数据中心；获取指标实体列表解包失败," + ex);
                return false;
            }
        }
    }
}
