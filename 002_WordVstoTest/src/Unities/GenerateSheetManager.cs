/*
 * Keeps one GenerateSheet per id. CreateGenerateSheet makes its worksheet in the given workbook
 * and registers it, and the indexer looks it up. Disposal disposes every registered sheet and
 * empties the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spire.Xls;

namespace WordVstoTest.Unities
{
    /// <summary>
    /// 生成sheet管理类
    /// </summary>
    public class GenerateSheetManager: DisposableObj
    {
        /// <summary>
        /// 生成sheet
        /// </summary>
        public GenerateSheet CreateGenerateSheet(Workbook savedWorkBook, string sheetname, string id)
        {
            var sheet = new GenerateSheet();
            sheet.CreateWorksheet(savedWorkBook, sheetname);
            // Dictionary.Add throws ArgumentException on a duplicate id, after the worksheet has
            // already been created in the workbook.
            GenerateSheets.Add(id, sheet);
            return sheet;
        }
        /// <summary>
        /// sheet集合
        /// </summary>
        public Dictionary<string, GenerateSheet> GenerateSheets = new Dictionary<string, GenerateSheet>();
        /// <summary>
        /// 索引
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public GenerateSheet this[string Id]
        {
            get {
                GenerateSheet sheet;
                // Unknown ids return null rather than throwing.
                if (GenerateSheets.TryGetValue(Id, out sheet))
                    return sheet;
                return null;
            }
        }
        protected override void FinalizeResource()
        {
            if (GenerateSheets.Values.Count()>0)
            {
               foreach(var sheet in GenerateSheets.Values)
                {
                    sheet.Dispose();
                }
                // Clearing drops the disposed sheets, so the indexer returns null for them
                // afterwards.
                GenerateSheets.Clear();
            }               
        }
    }
}
