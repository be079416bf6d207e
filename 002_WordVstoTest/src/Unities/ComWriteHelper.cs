/*
 * Collects cell writes as WriteFormulaCellInfo records in a ConcurrentBag, which accepts Add from
 * several threads but keeps no insertion order. Each record gives a target row and column plus
 * either a formula or a value, and the single-item Add ignores null.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using Excel = Microsoft.Office.Interop.Excel;

namespace WordVstoTest.Unities
{
    public class ComWriteHelper
    {
        public ConcurrentBag<WriteFormulaCellInfo> WriteFormulaCellInfos { get; set; } = new ConcurrentBag<WriteFormulaCellInfo>();

        public void Add(int row, int column, string formula)
        {
            var temp = new WriteFormulaCellInfo()
            {
                Row = row,
                Column = column,
                Formula = formula
            };
            WriteFormulaCellInfos.Add(temp);
        }

        public void Add(WriteFormulaCellInfo item)
        {
            if (item != null)
            {
                WriteFormulaCellInfos.Add(item);
            }
        }
    }

    public class WriteFormulaCellInfo
    {
        public int Row { get; set; }
        public int Column { get; set; }

        /// <summary>
        /// CopySheetRegionFormulaInfo sets these to the source cell's position plus one.
        /// </summary>
        public int LinkRow { get; set; }
        public int LinkColumn { get; set; }
        public string Formula { get; set; }
        public object Value { get; set; }
    }
}
