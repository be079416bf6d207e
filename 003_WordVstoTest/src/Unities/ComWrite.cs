/*
 * Collects cell-write descriptions, each a target row and column with a formula, a value or a link
 * position, in a concurrent bag that several threads can add to; the overload that takes a ready
 * item skips null.
 */
using System.Collections.Concurrent;
using Microsoft.Office.Interop.Excel;

namespace WordVstoTest.Unities
{
    public class ComWriteHelper
    {
        public ConcurrentBag<WriteFormulaCellInfo> WriteFormulaCellInfos { get; set; } = new ConcurrentBag<WriteFormulaCellInfo>();

        public void Add(int row, int column,string formula)
        {
            var cell = new WriteFormulaCellInfo()
            {
                Row = row,
                Column = column,
                Formula = formula
            };
            WriteFormulaCellInfos.Add(cell);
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
        /// LinkRow and LinkColumn name a source cell; CopySheetRegionFormulaInfo fills them already
        /// converted to 1-based Excel positions.
        /// </summary>
        public int LinkRow { get; set; }

        public int LinkColumn { get; set; }
        

        public string Formula { get; set; }

        public object Value { get; set; }
    }

}
