/*
 * A serializable holder for a stock's code, name, category code, publish code and inner code.
 * InnerCode is a string here, while CategoryCode and PublishCode are integers.
 */
using System;

namespace CalveTor.Data.Define
{
    /// <summary>
    /// 股票结构
    /// </summary>
    [Serializable]
    public class StockEntity
    {
        #region 属性

        /// <summary>
        /// With [Serializable], the runtime's binary serialization stores private field names, so
        /// renaming fields breaks reading data that was saved earlier.
        /// </summary>
        private string _stockCode;

        /// <summary>
        /// 股票代码
        /// </summary>
        public string StockCode
        {
            get { return _stockCode; }
            set { _stockCode = value; }
        }

        private string _stockName;

        /// <summary>
        /// 股票名称
        /// </summary>
        public string StockName
        {
            get { return _stockName; }
            set { _stockName = value; }
        }

        /// <summary>
        /// An unset value reads as 0, which cannot be told apart from a real code of 0.
        /// </summary>
        private int _categoryCode;
        /// <summary>
        /// 分类代码
        /// </summary>
        public int CategoryCode
        {
            get { return _categoryCode; }
            set { _categoryCode = value; }
        }

        private int _publishCode;
        /// <summary>
        /// 发行库代码
        /// </summary>
        public int PublishCode
        {
            get { return _publishCode; }
            set { _publishCode = value; }

        }

        /// <summary>
        /// 内部编码
        /// </summary>
        private string innerCode;
        /// <summary>
        /// 内部编码
        /// </summary>
        public string InnerCode
        {
            // Unlike the integer codes above, this value defaults to null when it is unset.
            get { return innerCode; }
            set { innerCode = value; }
        }
        #endregion
    }
}
