/*
 * Holds one precedent of a formula: the source cell's address, position and value, and the row,
 * column and address where that value is written. SetData ignores a null cell.
 */
namespace WordVstoTest.Unities
{
    public class FormulaData
    {
        public object Celldata { get; set; }
        public int Row;
        public int Column;

        public int WriteRow;
        public int WriteColumn;

        /// <summary>
        /// FormulaInfo clears this for cells already in the dataset.
        /// </summary>
        public bool IsNeedRepeat { get; set; } = true;
        public string StartCellAddress { get; set; }

        public string WriteCellAddress { get; set; }

        public void SetData(CellInfo cellInfo)
        {
            if (cellInfo != null)
            {
                this.StartCellAddress = cellInfo.CellAddress;
                this.Row = cellInfo.Row;
                this.Column = cellInfo.Column;
                this.Celldata = cellInfo.CellValue;
            }
        }
    }
}
