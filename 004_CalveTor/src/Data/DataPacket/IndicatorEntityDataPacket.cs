/*
 * Requests the definition of one indicator by category code, optionally together with a parent
 * category code. When the JSON reply is decoded, the resulting IndicatorEntity is stored in
 * IndicatorDataCore, and its trace-back type is recorded once per indicator code.
 */
using EmCore;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.DataPacket;
using CalveTor.Data.Define;
using CalveTor.Global;
using System;
using System.Text;

namespace CalveTor.Data.DataPacket
{
    public class IndicatorEntityDataPacket : DataPacketBase
    {
        private string _categoryCode;

        private string _pCategoryCode;

        private CommonEnumerators.MouseClickType _clickType;

        public string CategoryCode
        {
            get
            {
                return _categoryCode;
            }
        }

        public string PCategoryCode
        {
            get
            {
                return _pCategoryCode;
            }
        }

        /// <summary>
        /// A category-only request defaults to a double-click request.
        /// </summary>
        public IndicatorEntityDataPacket(string categoryCode)
            : this(categoryCode, CommonEnumerators.MouseClickType.DoubleClick)
        {
            
        }

        public IndicatorEntityDataPacket(string categoryCode, CommonEnumerators.MouseClickType clickType)
        {
            RequestId = RequestType.IndicatorEntity;
            _categoryCode = categoryCode;
            _clickType = clickType;
        }

        public IndicatorEntityDataPacket(string categoryCode, string pCateoryCode)
            : this(categoryCode, CommonEnumerators.MouseClickType.DoubleClick, pCateoryCode)
        {
        }

        /// <summary>
        /// Chains through the two-argument constructor, so the request id and click type are set
        /// before the parent code is.
        /// </summary>
        public IndicatorEntityDataPacket(string categoryCode, CommonEnumerators.MouseClickType clickType, string pCateoryCode)
            : this(categoryCode, clickType)
        {
            _pCategoryCode = pCateoryCode;
        }

        public CommonEnumerators.MouseClickType ClickType
        {
            get {
                return _clickType;
            }
            set {
                _clickType = value;
            }
        }
        /// <summary>
        /// Without a parent code the request ends in ",{category}"; with one it ends in
        /// ",{category}@{parent}", for example "7,C1@P1".
        /// </summary>
        public override string Coding()
        {
            if (string.IsNullOrEmpty(_pCategoryCode))
            {
                return string.Format("1001◎UniqueId◎IndicatorService◎[PreVersion]◎[NowVersion]◎7,{0}", _categoryCode);
            }
            string pCateCode = _pCategoryCode;
            return string.Format("1001◎UniqueId◎IndicatorService◎[PreVersion]◎[NowVersion]◎7,{0}@{1}", _categoryCode, pCateCode);
        }

        public override bool Decoding(byte[] bytes)
        {
            if (bytes == null) return false;
            // A null reply, or one whose first byte is 48, counts as failure before any JSON
            // parsing is attempted.
            if (bytes != null && bytes.Length != 0 && bytes[0].ToString().Equals("48")) return false;
            bool b = true;
            try
            {
                string s = Encoding.UTF8.GetString(bytes);
                IndicatorEntity ind = JSONHelper.DeserializeObject<IndicatorEntity>(s);
                // The entity is stored under the category code this packet asked for, not under a
                // code read from the reply.
                IndicatorDataCore.SetIndicatorEntity(_categoryCode, ind);
                // Only the first trace-back type seen for an indicator code is kept; later packets
                // for the same code do not overwrite it.
                if (!CalveTor.Data.DataCore.DataCore.CreateInstance().traceCodeTypeDict.ContainsKey(ind.IndicatorCode))
                    CalveTor.Data.DataCore.DataCore.CreateInstance().traceCodeTypeDict[ind.IndicatorCode] = ind.TraceBackType;
            }
            catch (Exception ex)
            {
                LogUtility.LogMessage("数据中心； 获取指标实体解包失败," + ex);
                b= false;
            }
            return b;
        }

        /// <summary>
        /// Drops both category codes.
        /// </summary>
        private void Dispose()
        {
            _categoryCode = null;
            _pCategoryCode = null;
        }
    }
}
