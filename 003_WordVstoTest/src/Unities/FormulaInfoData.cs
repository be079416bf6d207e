/*
 * Holds the state that one FormulaHelperNew builds for a copied selection and shares with its
 * formula helper: cell lists, maps from sheet positions to grid positions, visited addresses and a
 * cache of checked regions.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace WordVstoTest.Unities
{
    public class FormulaInfoData
    {
        /// <summary>
        /// 单元格集合
        /// </summary>
        public List<CellInfo> CellInfos { get; set; }

        /// <summary>
        /// Every cell of the sheet's used range, in the order read.
        /// </summary>
        public List<CellInfo> UsedRangeCells { get; set; } = new List<CellInfo>();

        public Dictionary<System.Tuple<int, int>, CellInfo> SheetCellInfoDic = new Dictionary<System.Tuple<int, int>, CellInfo>();

        /// <summary>
        /// 已经访问过的单元格
        /// </summary>
        public ConcurrentDictionary<string, bool> VisitedSet = new ConcurrentDictionary<string, bool>();
        /// <summary>
        /// 单元格和二维数组 的映射关系
        /// </summary>
        public Dictionary<int, int> RowIndexDic = new Dictionary<int, int>();
        /// <summary>
        /// 列对应
        /// </summary>
        public Dictionary<int, int> ColumnIndexDic = new Dictionary<int, int>();
        /// <summary>
        /// 单元格和CellInfo消息 中的 Index属性对应
        /// </summary>
        public ConcurrentDictionary<System.Tuple<int, int>, int> CellIndexDic = new ConcurrentDictionary<System.Tuple<int, int>, int>();
        /// <summary>
        /// 包含单元格的索引 对应
        /// </summary>
        public ConcurrentDictionary<string, System.Tuple<int, int>> DataDic = new ConcurrentDictionary<string, System.Tuple<int, int>>();

        /// <summary>
        /// Maps normalized region text such as A1:B2 to its local address inside the used range;
        /// only regions lying inside the selection are stored.
        /// </summary>
        public Dictionary<string, string> IntersectRangeCache = new Dictionary<string, string>();

        /// <summary>
        /// Hash of the bracketed, concatenated used-range values.
        /// </summary>
        public int HashCode;

        /// <summary>
        /// Column span of the indexed cells, gaps included.
        /// </summary>
        public int DataColumn;

    }
}
