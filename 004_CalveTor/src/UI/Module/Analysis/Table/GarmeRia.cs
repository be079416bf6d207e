/*
 * Holds one grid row: its cells, display flags, identifiers and a back reference to the owning
 * EMTable. Each new row takes the next number from a static counter shared by every row. The
 * Selected setter keeps the owning table's RowCollection in step, so Table must be set before
 * Selected is changed.
 */
namespace CalveTor.UI.Module.Analysis.Table
{
    using System;
    using System.Collections.Generic;
    using EmCore.Utils;
    using Tree;

    /// <summary>
    ///  表格行对象
    /// </summary>
    public class GarmeRia : IDisposable
    {
        #region 属性
        /// <summary>
        /// 历史表格节点状态
        /// </summary>
        public PortfolioNodeStatus NodeStatus;

        /// <summary>
        /// 历史表格节点类型
        /// </summary>
        public PortfolioNodeType NodeType;

        /* 添加说明
         * 在增加列时，需要同步增加Cell，故在初始化行时属性Table还不存在就更改了CellList，就会出现NPE。
         * 尽可能放到Table之后吧。 */
        private int number;
        /// <summary>
        /// Assigned by the constructor. NewRow copies it into each cell, and EMTable.GetRowIndex
        /// looks rows up by it.
        /// </summary>
        public int RowNumber
        {
            get { return number; }
            set { number = value; }
        }

        /// <summary>
        ///  当前节点选中
        /// </summary>
        private bool selected;
        public bool Selected
        {
            get { return selected; }
            set
            {
                // Setting the current value again returns early, so RowCollection is touched only
                // on a real change.
                if (selected == value)
                    return;

                selected = value;
                if (selected)
                {
                    // The Contains check keeps RowCollection free of duplicates, which
                    // EMTable.IsSelectedAll relies on when it compares counts.
                    if (false == table.RowCollection.Contains(this))
                        table.RowCollection.Add(this);
                }
                else
                {
                    if (table.RowCollection.Contains(this))
                        table.RowCollection.Remove(this);
                }
            }
        }

        /// <summary>
        ///   日期时间
        /// </summary>
        public bool IsDateTime { get; set; }
        public bool IsCombox { get; set; }
        private List<EllaDex> cellList;
        public List<EllaDex> CellList
        {
            get { return cellList; }
            // Assigning null stores an empty list instead. The constructor also creates one, so a
            // fresh row is never without a list.
            set { cellList = value ?? new List<EllaDex>(); }
        }

        /// <summary>
        ///    行是否显示
        /// </summary>
        private bool visible = true;
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        /// <summary>
        ///  对应PublishLogCode
        /// </summary>
        private int publishCode;
        public int PublishCode
        {
            get { return publishCode; }
            set { publishCode = value; }
        }

        /// <summary>
        /// 对应集合Code
        /// </summary>
        private int stockTypeCode;
        public int StockTypeCode
        {
            get { return stockTypeCode; }
            set { stockTypeCode = value; }
        }

        /// <summary>
        /// 输入指标ID
        /// </summary>
        private int outId;
        public int OutId
        {
            get { return outId; }
            set { outId = value; }
        }

        /// <summary>
        ///   输出指标ID
        /// </summary>
        private int indicatorId;
        public int IndicatorId
        {
            get { return indicatorId; }
            set { indicatorId = value; }
        }

        /// <summary>
        ///  指标数据类型(预留字段)
        /// </summary>
        private DataType indicatorDataType;
        public DataType IndicatorDataType
        {
            get { return indicatorDataType; }
            set { indicatorDataType = value; }
        }

        /// <summary>
        /// 筛选Key值
        /// </summary>
        private int filterKey;
        public int FilterKey
        {
            get { return filterKey; }
            set { filterKey = value; }
        }

        /// <summary>
        ///   父表格对象
        /// </summary>
        private EMTable table;
        public EMTable Table
        {
            get { return table; }
            set { table = value; }
        }

        #endregion

        #region 构造函数
        /// <summary>
        /// Static, so numbering is shared across all rows of all tables. When it reaches
        /// int.MaxValue it resets to 0, and the next row gets 1.
        /// </summary>
        private static int index;
        public GarmeRia()
        {
            if (index == int.MaxValue)
                index = 0;

            index++;
            RowNumber = index;

            if (cellList == null)
                cellList = new List<EllaDex>();
        }
        #endregion

        /// <summary>
        ///   销毁
        /// </summary>
        public void Dispose()
        {
            // Only drops references; the cells themselves are not disposed.
            cellList = null;
            table = null;
        }
    }
}
