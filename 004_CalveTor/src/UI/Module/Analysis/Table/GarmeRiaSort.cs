/*
 * Orders GarmeRia rows by the CellValue text of a single column, ascending or descending according
 * to the SortMode passed to the constructor, through the IComparer interface.
 */
using CalveTor.Data.Define;
using System.Collections.Generic;

namespace CalveTor.UI.Module.Analysis.Table
{
    public class GarmeRiaSort : IComparer<GarmeRia>
    {
        CommonEnumerators.SortMode sortMode = CommonEnumerators.SortMode.Asc;

        int colIndex = 0;

        public GarmeRiaSort(CommonEnumerators.SortMode sMode, int colIndex)
        {
            sortMode = sMode;
            this.colIndex = colIndex;
        }

        public int Compare(GarmeRia x, GarmeRia y)
        {
            // Two null-or-empty values tie. If only one is empty, string.Compare puts it first in
            // ascending order. colIndex must be a valid index into both rows' CellList.
            if (string.IsNullOrEmpty(x.CellList[colIndex].CellValue) && string.IsNullOrEmpty(y.CellList[colIndex].CellValue))
                return 0;

            // Descending order swaps the two operands instead of negating the result.
            return sortMode == CommonEnumerators.SortMode.Asc ?
                string.Compare(x.CellList[colIndex].CellValue, y.CellList[colIndex].CellValue) :
                string.Compare(y.CellList[colIndex].CellValue, x.CellList[colIndex].CellValue);
        }
    }
}
