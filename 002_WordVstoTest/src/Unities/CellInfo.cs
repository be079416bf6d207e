/*
 * Plain data holders. CellInfo carries one source cell's position, address, value and formula text
 * in A1 and R1C1 form, which FormulaInfo and FormulaData copy from. CopyRangeInfo holds only a row
 * and column.
 */
namespace WordVstoTest.Unities
{
    public class CellInfo
    {
        // 行数
        public int Row { get; set; }

        // 列数
        public int Column { get; set; }

        public int CellIndex { get; set; }

        public string CellAddress { get; set; }

        public object CellValue { get; set; }

        // 是否包含数据
        public bool IsHaveData { get; set; }

        // 是否包含公式
        public bool IsHaveFormula { get; set; }

        public string CellFormula { get; set; }
        public string CellFormulaR1C1 { get; set; }
    }

    public class CopyRangeInfo
    {
        // 行数
        public int Row { get; set; }

        // 列数
        public int Column { get; set; }

    }
}
