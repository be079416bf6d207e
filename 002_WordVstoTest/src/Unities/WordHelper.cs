/*
 * Builds and inspects caption blocks in the active Word document, and moves data between Word,
 * Excel, web pages and PDF files. A single block is a 3-row, 1-column table: a caption row with a
 * SEQ field, a content row and a source row. A double block is a 3x3 table with a narrow spacer
 * column. Both kinds are tagged with bookmarks so later calls can find, refill, describe or match
 * them through IMatchCheck. Caption and source styles are read back from existing blocks and SEQ
 * fields into a ConfigInfoEntity, and SetTabelStyle applies Globals.ThisAddIn.ConfigInfo to new
 * blocks. The Excel methods serialize on the static ReaderWriterLock, build temporary workbooks in
 * GenerateDraftToExcel.ExcelApp, and find running workbooks through the COM Running Object Table
 * or Excel main windows, while Word work that may start off the UI thread goes through
 * Globals.Dispatcher and several wrappers retry failing calls with short sleeps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Threading;
using Newtonsoft.Json;
using WordVstoTest;
using WordVstoTest.Common;
using WordVstoTest.Entity;
using WordVstoTest.ViewModels;
using static WordVstoTest.WordVsto.XmlDocHelper;

namespace WordVstoTest.Unities
{
    using global::System.Net.Security;
    using global::System.Security.Cryptography.X509Certificates;

    using Microsoft.Office.Interop.Word;
    using Excel = Microsoft.Office.Interop.Excel;

    using WordVstoTest.Common;
    using HtmlAgilityPack;
    using Spire.Pdf;
    using System.Drawing;

    public static partial class WordHelper
    {
        /// <summary>
        /// Caps two unrelated things: how many characters LoadTitleRangeTitle keeps from a caption,
        /// and how many document tables InitStyleInfo scans before it stops.
        /// </summary>
        const int SEARCHMAXCOUNT = 20;

        /// <summary>
        /// Width limit in points for pictures placed in a double block. SetInlineShapeWidth shrinks
        /// any wider shape to this width and scales its height by the same ratio, so a 500 x 300
        /// shape becomes 250 x 150.
        /// </summary>
        private const int _limitWidth = 250;

        /// <summary>
        /// Resolved through the add-in on every access rather than cached, so each call works on
        /// whichever document is active at that moment. Code that must stay on one document across
        /// several steps has to hold its own reference.
        /// </summary>
        public static Microsoft.Office.Interop.Word.Document ActiveDoc { get { return Globals.ThisAddIn.Application.ActiveDocument; } }

        /// <summary>
        /// The host application object. Globals.ThisAddIn.AppType decides elsewhere whether the
        /// Word or the Wps branch of a method runs against it.
        /// </summary>
        public static Microsoft.Office.Interop.Word.Application WordApp { get { return Globals.ThisAddIn.Application; } }

        /// <summary>
        /// Milliseconds the Excel-writing methods wait in TryEnterWriteLock, which is 100 s. When
        /// the wait expires they skip all work and report false.
        /// </summary>
        private const int TimeOut = 100000;

        /// <summary>
        /// Compared with COMException.ErrorCode after asking for the active Excel object in
        /// GetExitsExcelApplication. A match sets isSpescialError and returns null without
        /// searching the Running Object Table.
        /// </summary>
        private const int UnAvailableErrorCode = unchecked((int)0x800401E3);

        /// <summary>
        /// One of the two HRESULTs that IsBusyException treats as a busy server. A match makes
        /// DoSomething sleep one second and retry instead of rethrowing.
        /// </summary>
        private const int CallFailedExceptionResult = unchecked((int)0x8001010A);

        /// <summary>
        /// The second busy HRESULT checked by IsBusyException. Any other COMException is rethrown
        /// by DoSomething at once.
        /// </summary>
        private const int ComBusyExceptionResult = unchecked((int)0x800AC472);


        /// <summary>
        /// The ole32 export that GetRunningObjectTable() below calls to reach objects registered by
        /// running processes, including open Excel workbooks.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern int GetRunningObjectTable(int reserved, out UCOMIRunningObjectTable prot);
        /// <summary>
        /// Creates the bind context each moniker needs for GetDisplayName. GetRunningObjectTable()
        /// creates a new one for every moniker.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern int CreateBindCtx(int reserved, out UCOMIBindCtx ppbc);

        /// <summary>
        /// Callback that fills the range it is given with content. Returning true says the content
        /// is a table and false a chart or picture. That answer selects the caption prefix, the
        /// head style (TableHeadStyle or ChartHeadStyle) and which range receives the content
        /// bookmark.
        /// </summary>
        public delegate bool InsertAction(Microsoft.Office.Interop.Word.Range range);

        #region 插入表格

        /// <summary>
        /// 插入三段式表格
        /// </summary>
        public static ChoiceAssociationInfoEntity InsertThreeStyleTable(InsertAction insertAction, out Microsoft.Office.Interop.Word.Range titleRange, TableAlignType tableAlignType = TableAlignType.LeftRight)
        {
            // Builds a single block at the selection: a 3x1 borderless table whose row 1 is a
            // numbered caption, whose row 2 receives content from insertAction, and whose row 3
            // holds the source text. The returned entity carries the bookmark and range around the
            // inserted content. Null is returned when styling or any later step throws.
            ChoiceAssociationInfoEntity choiceAssociationInfo = new ChoiceAssociationInfoEntity();
            Microsoft.Office.Interop.Word.Range chartRange = null;
            titleRange = null;
            try
            {
                //获取当前结果
                if (!IsUiThread())
                {
                    // Word calls here must run on the dispatcher thread, so a call from another
                    // thread re-runs itself there and returns that result. The inner call's title
                    // range is dropped, which leaves titleRange null for such callers.
                    return Globals.Dispatcher.Invoke(() =>
                    {

                        Microsoft.Office.Interop.Word.Range newTitleRange;
                        return InsertThreeStyleTable(insertAction, out newTitleRange, tableAlignType);

                    });
                }

                var isWord = Globals.ThisAddIn.AppType == AppType.Word;

                try
                {
                    // When the selection sits in an existing 3-row block tagged with a
                    // ThreeStyleTable bookmark, that block's rows are deleted first, so the new
                    // block replaces it rather than being nested inside it. Rows[1] is deleted
                    // three times because the remaining rows shift up after each delete. Errors
                    // here are only logged, and insertion continues.
                    if (WordApp.Selection.Range.Tables.Count == 1)
                    {
                        var table = WordApp.Selection.Range.Tables[1];
                        if (table.Rows.Count == 3)
                        {
                            bool containTable = false;
                            foreach (Bookmark item in table.Range.Bookmarks)
                            {
                                if (item.Name.StartsWith("ThreeStyleTable", StringComparison.OrdinalIgnoreCase))
                                {
                                    containTable = true;
                                    break;
                                }
                            }

                            if (containTable)
                            {
                                for (int i = 1; i <= 3; i++)
                                {
                                    table.Rows[1].Delete();
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Info(string.Format("获取三段式表格异常：{0}", ex));
                }

                // The new table is created at the selection range with 3 rows and 1 column.
                // blockTable.Select() below makes the later Selection.Borders calls act on this
                // table.
                Microsoft.Office.Interop.Word.Table blockTable = ActiveDoc.Tables.Add(
                                WordApp.Selection.Range,
                                3, 1, Missing.Value, Missing.Value);

                // Sets points as the preferred width unit, so the CentimetersToPoints results
                // assigned to PreferredWidth below are read as points.
                blockTable.AllowAutoFit = true;
                blockTable.AllowPageBreaks = true;
                blockTable.PreferredWidthType = Microsoft.Office.Interop.Word.WdPreferredWidthType.wdPreferredWidthPoints;
                blockTable.Select();

                //控制表格样式
                try
                {
                    // AlignPageDis and AlignTxtDis are centimetres converted to points. LeftRight
                    // centres the rows and uses AlignPageDis or, when that is 0, the text width:
                    // on a 595 pt page with 90 pt margins this is 595 - 90 - 90 = 415 pt. Left,
                    // Right and Middle use AlignTxtDis. Right with no AlignTxtDis indents the rows
                    // by half the text width instead, 207.5 pt in the same example.
                    switch (tableAlignType)
                    {
                        case TableAlignType.LeftRight:
                            blockTable.Range.Rows.Alignment = Microsoft.Office.Interop.Word.WdRowAlignment.wdAlignRowCenter;


                            if(Globals.ThisAddIn.ConfigInfo.AlignPageDis != 0)
                            { 
                                blockTable.PreferredWidth = WordApp.CentimetersToPoints((float)Globals.ThisAddIn.ConfigInfo.AlignPageDis);
                            }
                            else
                            {
                                var pageSetup = ActiveDoc.PageSetup;
                                var left = pageSetup.LeftMargin;
                                var right = pageSetup.RightMargin;
                                var width = pageSetup.PageWidth - left - right;
                                blockTable.Columns[1].SetWidth(width, Microsoft.Office.Interop.Word.WdRulerStyle.wdAdjustFirstColumn);
                            }
                            break;
                        case TableAlignType.Left:
                            blockTable.Range.Rows.Alignment = Microsoft.Office.Interop.Word.WdRowAlignment.wdAlignRowLeft;

                            if (Globals.ThisAddIn.ConfigInfo.AlignTxtDis != 0)
                            {
                                blockTable.PreferredWidth = WordApp.CentimetersToPoints((float)Globals.ThisAddIn.ConfigInfo.AlignTxtDis);
                            }
                            
                            break;
                        case TableAlignType.Right:
                            blockTable.Range.Rows.Alignment = Microsoft.Office.Interop.Word.WdRowAlignment.wdAlignRowRight;

                            if (Globals.ThisAddIn.ConfigInfo.AlignTxtDis != 0)
                            {
                                blockTable.PreferredWidth = WordApp.CentimetersToPoints((float)Globals.ThisAddIn.ConfigInfo.AlignTxtDis);
                            }
                            else
                            {
                                var pageSetup = ActiveDoc.PageSetup;
                                var left = pageSetup.LeftMargin;
                                var right = pageSetup.RightMargin;
                                var width = pageSetup.PageWidth - left - right;
                                blockTable.Rows.SetLeftIndent(width/2, Microsoft.Office.Interop.Word.WdRulerStyle.wdAdjustFirstColumn);
                            }
                            break;
                        case TableAlignType.Middle:
                            blockTable.Range.Rows.Alignment = Microsoft.Office.Interop.Word.WdRowAlignment.wdAlignRowCenter;
                            if (Globals.ThisAddIn.ConfigInfo.AlignTxtDis != 0)
                            {
                                blockTable.PreferredWidth = WordApp.CentimetersToPoints((float)Globals.ThisAddIn.ConfigInfo.AlignTxtDis);
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // A styling failure returns null even though the table has already been added
                    // to the document.
                    LogHelper.Info(string.Format("插入三段式表格异常：{0}",ex));
                    return null;
                }


                // Removes the outer frame and keeps single lines between the rows as the caption,
                // content and source separators. This acts on the selection, which is the new
                // table.
                WordApp.Selection.Borders.OutsideLineStyle = Microsoft.Office.Interop.Word.WdLineStyle.wdLineStyleNone;
                WordApp.Selection.Borders.InsideLineStyle = Microsoft.Office.Interop.Word.WdLineStyle.wdLineStyleSingle;

                // Tables.Add already asked for 3 rows; the loop only guards the row indexes used
                // below.
                while (blockTable.Rows.Count < 3)
                {
                    blockTable.Rows.Add();
                }

                // Row 3 gets the fixed source caption. SetTabelStyle later gives it SourceStyle.
                blockTable.Rows[3].Range.Text = "数据来源：Choice";

                // The ThreeStyleTable prefix plus a 32-digit hex GUID makes each bookmark name
                // unique. The prefix check near the top of this method is what recognises the
                // block on a later insert.
                blockTable.Range.Bookmarks.Add("ThreeStyleTable" + Guid.NewGuid().ToString("N"));

                if (insertAction != null)
                {
                    // Row 2 is selected before the callback runs, so content inserted through the
                    // selection also lands in the content row.
                    blockTable.Rows[2].Range.Select();
                    Microsoft.Office.Interop.Word.Range selectRange = blockTable.Rows[2].Range;

                    bool isTable = insertAction(selectRange);

                    string tableTitlePre = "图表";

                    // Divide gives tables and charts separate prefixes, and so separate SEQ
                    // counters. Any other setting keeps the combined prefix for both.
                    if (Globals.ThisAddIn.ConfigInfo.ChartTableSortType== ChartTableSortType.Divide)
                    {
                        if (isTable)
                        {
                            tableTitlePre = "表";
                        }
                        else
                        {
                            tableTitlePre = "图";
                        }
                    }

                    // Word order: write the placeholder text, add the SEQ field at the collapsed
                    // start of row 1, then use InsertBefore to put the prefix ahead of the field.
                    // The caption then reads prefix, number, placeholder. Running InsertBefore
                    // first would leave the field in front of the prefix.
                    if (Globals.ThisAddIn.AppType == AppType.Word)
                    {
                        blockTable.Rows[1].Range.Text = "：未命名标题";
                        titleRange = blockTable.Rows[1].Range;
                        var range = ActiveDoc.Range(blockTable.Rows[1].Range.Start, blockTable.Rows[1].Range.Start);

                        // The field code is the prefix followed by \* ARABIC, so each prefix keeps
                        // its own counter. With Divide, the third table in the document is
                        // numbered 3 under the table prefix, however many charts come before it.
                        range.Fields.Add(range, WdFieldType.wdFieldSequence,
                            tableTitlePre + " \\* ARABIC", false);


                        blockTable.Rows[1].Range.InsertBefore(tableTitlePre ?? "");

                        blockTable.Rows[2].Select();
                        chartRange = blockTable.Rows[2].Range;
                    }
                    else
                    {
                         
                        // Non-Word order: add the field first, then put the prefix before it, then
                        // append the placeholder with InsertAfter, which adds a trailing space.
                        var range = ActiveDoc.Range(blockTable.Rows[1].Range.Start, blockTable.Rows[1].Range.Start);

                        range.Fields.Add(range, WdFieldType.wdFieldSequence,
                            tableTitlePre + " \\* ARABIC", false);

                        blockTable.Rows[1].Range.InsertBefore(tableTitlePre ?? "");

                        blockTable.Rows[1].Range.InsertAfter("：未命名标题 ");
                        titleRange = blockTable.Rows[1].Range;

                        chartRange = blockTable.Rows[2].Range;

                        // Repeats the row guard because this branch edits rows after the earlier
                        // check.
                        while (blockTable.Rows.Count < 3)
                        {
                            blockTable.Rows.Add();
                        }
                    }


                    //选中表格中插入的区域
                    Microsoft.Office.Interop.Word.Range blockRange = blockTable.Range;

                    if (isTable)
                    {
                        // blockTable.Tables holds tables nested in the block. The first nested table
                        // is the inserted content, so the bookmark is placed on it rather than on
                        // the whole row.
                        if (blockTable.Tables.Count > 0)
                        {
                            var curTable = blockTable.Tables[1];
                            curTable.Range.Rows.Alignment = Microsoft.Office.Interop.Word.WdRowAlignment.wdAlignRowCenter;
                            chartRange = curTable.Range;
                        }

                        // isChart false applies TableHeadStyle to row 1 and SourceStyle to row 3.
                        // With one column, the isLeft argument has no effect.
                        SetTabelStyle(blockTable,false, true);

                    }
                    else
                    {
                        //设置外置表格的段落格式
                        blockTable.Rows[2].Range.ParagraphFormat.Alignment = Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphCenter;
                        // Charts and pictures are centred horizontally and vertically in the
                        // content row.
                        blockTable.Rows[2].Range.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalCenter;


                        // Each pass of the loop overwrites chartRange, so it ends on the last
                        // inline shape in the row. When the row has no inline shape, chartRange
                        // stays on the whole row 2 range.
                        if (chartRange.InlineShapes != null)
                        {
                            foreach (InlineShape item in chartRange.InlineShapes)
                            {
                                chartRange = item.Range;
                            }
                        }

                        // isChart true gives row 1 ChartHeadStyle instead.
                        SetTabelStyle(blockTable, true, true);

                    }

                    // The content bookmark is named embookmark plus the current tick count. BMark
                    // and BKRange are what callers use to track the inserted content afterwards.
                    choiceAssociationInfo.BMark = chartRange.Bookmarks.Add("embookmark" + DateTime.Now.Ticks.ToString(), chartRange);
                    choiceAssociationInfo.BKRange = chartRange;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("插入三段式表格异常：{0}", ex));
                return null;
            }

            // With a null insertAction the empty block is built without a caption, styling or
            // content bookmark, and the entity comes back with BMark and BKRange unset.
            return choiceAssociationInfo;
        }


        /// <summary>
        /// Inserts content into a double block. If the selection is inside a table tagged
        /// doubleChart, the content goes into the selected cell and that column's caption is
        /// rebuilt. Otherwise a new 3x3 block is created and the content goes into the left cell.
        /// associate is set to null on entry and left there.
        /// </summary>
        public static ChoiceAssociationInfoEntity InsertDoubleChartTable(InsertAction insertAction, out AssociateEntityItem associate, out Microsoft.Office.Interop.Word.Range titleRange)        {
            ChoiceAssociationInfoEntity choiceAssociationInfo = new ChoiceAssociationInfoEntity();
            Microsoft.Office.Interop.Word.Range chartRange = null;
            associate = null;
            try
            {

                #region 首先判断目标插入位置是否是二段式插入区域

                Microsoft.Office.Interop.Word.Table curSelectContainTable = null;
                bool isContain = false;
                // Takes the first selected table that carries a bookmark whose name starts with
                // doubleChart. This check is case-sensitive, unlike the ThreeStyleTable check.
                if (WordApp.Selection.Tables.Count >= 1)
                {
                    foreach (Microsoft.Office.Interop.Word.Table item in WordApp.Selection.Tables)
                    {
                        curSelectContainTable = item;
                        if (curSelectContainTable.Range.Bookmarks.Count > 0)
                        {
                            foreach (Bookmark doubleItem in curSelectContainTable.Range.Bookmarks)
                            {
                                if (doubleItem.Name.StartsWith("doubleChart"))
                                {
                                    isContain = true;
                                    break;
                                }
                            }
                        }

                        if (isContain)
                        {
                            break;
                        }
                    }
                }


                if (isContain)
                {
                    // Information gives a starting row and column from the selection end. The scan
                    // below replaces them with the first cell whose range contains the selection,
                    // when one is found.
                    int curRowIndex = WordApp.Selection[WdInformation.wdEndOfRangeRowNumber];
                    int curcolumnIndex = WordApp.Selection[WdInformation.wdEndOfRangeColumnNumber];




                    bool isFind = false;
                    // The loops are 0-based while Rows and Cells are 1-based, hence the +1. For a
                    // selection in the right content cell, the scan stops at row 2, column 3.
                    for (int i = 0; i < curSelectContainTable.Rows.Count; i++)
                    {
                        for (int j = 0; j < curSelectContainTable.Columns.Count; j++)
                        {
                            if (WordApp.Selection.Range.InRange(curSelectContainTable.Rows[i + 1].Cells[j + 1].Range))
                            {
                                curRowIndex = i + 1;
                                curcolumnIndex = j + 1;
                                isFind = true;
                                break;
                            }
                        }

                        if (isFind)
                        {
                            break;
                        }
                    }


                    #region 只插入单个表格

                    bool isNew = false;

                    // The target cell's old content is removed before the new content is inserted.
                    curSelectContainTable.Rows[curRowIndex].Cells[curcolumnIndex].Range.Delete();

                    // Column 1 is the left side. isFirst is later passed as isLeft, so
                    // SetTabelStyle styles only that side's caption and source cells.
                    bool isFirst = curcolumnIndex == 1;

                    bool isTable = false;

                    titleRange = null;
                    if (insertAction != null)
                    {

                        Microsoft.Office.Interop.Word.Range range;

                        // For Wps the callback gets a collapsed range at the cell start; for Word
                        // it gets the whole cell range.
                        if (Globals.ThisAddIn.AppType == AppType.Wps)
                        {
                            range = ActiveDoc.Range(curSelectContainTable.Rows[curRowIndex].Cells[curcolumnIndex].Range.Start, curSelectContainTable.Rows[curRowIndex].Cells[curcolumnIndex].Range.Start);
                        }
                        else
                        {
                            range = curSelectContainTable.Rows[curRowIndex].Cells[curcolumnIndex].Range;
                        }


                        range.Select();

                        isTable = insertAction(range);


                        string tableTitlePre = "图表";

                        if (Globals.ThisAddIn.ConfigInfo.ChartTableSortType == ChartTableSortType.Divide)
                        {
                            if (isTable)
                            {
                                tableTitlePre = "表";
                            }
                            else
                            {
                                tableTitlePre = "图";
                            }
                        }

                        // The caption is taken from row 1 of the same column, whichever row of the
                        // block was selected.
                        titleRange = curSelectContainTable.Rows[1].Cells[curcolumnIndex].Range;

                        if (Globals.ThisAddIn.AppType == AppType.Word)
                        {

                            // Uses the same caption sequence as the single block: clear the cell,
                            // write the placeholder, add the SEQ field at the cell start, then
                            // insert the prefix ahead of it.
                            curSelectContainTable.Rows[1].Cells[curcolumnIndex].Range.Select();
                            curSelectContainTable.Rows[1].Cells[curcolumnIndex].Range.Text = "";
                            curSelectContainTable.Rows[1].Cells[curcolumnIndex].Range.Text = "：未命名标题";



                            var r = ActiveDoc.Range(curSelectContainTable.Rows[1].Cells[curcolumnIndex].Range.Start, curSelectContainTable.Rows[1].Cells[curcolumnIndex].Range.Start);
                            r.Fields.Add(r, WdFieldType.wdFieldSequence,
                                tableTitlePre + " \\* ARABIC", false);

                            curSelectContainTable.Rows[1].Cells[curcolumnIndex].Range.InsertBefore(tableTitlePre ?? "");
                        }
                        else
                        {
                            //wps文档只有第一个需要在递增字符后空一格
                            curSelectContainTable.Rows[1].Cells[curcolumnIndex].Range.Text = "";
                            var r = ActiveDoc.Range(curSelectContainTable.Rows[1].Cells[curcolumnIndex].Range.Start, curSelectContainTable.Rows[1].Cells[curcolumnIndex].Range.Start);
                            r.Fields.Add(r, WdFieldType.wdFieldSequence,
                                tableTitlePre + " \\* ARABIC", false);

                            curSelectContainTable.Rows[1].Cells[curcolumnIndex].Range.InsertBefore(tableTitlePre ?? "");
                            curSelectContainTable.Rows[1].Cells[curcolumnIndex].Range.InsertAfter("：未命名标题 ");
                        }

                        // Moves the selection back to the content position after the caption edits
                        // moved it away.
                        range.Select();

                    }

                    chartRange = curSelectContainTable.Rows[curRowIndex].Cells[curcolumnIndex].Range;

                    if (isTable)
                    {
                        // Every nested table that lies inside the target cell overwrites
                        // chartRange. The last such table in the block's Tables collection
                        // therefore gets the content bookmark.
                        if (curSelectContainTable.Tables.Count > 0)
                        {
                            foreach (Microsoft.Office.Interop.Word.Table item in curSelectContainTable.Tables)
                            {
                                if (item.Range.InRange(curSelectContainTable.Rows[curRowIndex].Cells[curcolumnIndex].Range))
                                {
                                    item.Range.Rows.Alignment = Microsoft.Office.Interop.Word.WdRowAlignment.wdAlignRowCenter;
                                    chartRange = item.Range;
                                }
                            }
                        }

                        SetTabelStyle(curSelectContainTable, false, isFirst);
                    }
                    else
                    {
                        curSelectContainTable.Rows[curRowIndex].Cells[curcolumnIndex].Range.ParagraphFormat.Alignment = Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphCenter;
                        curSelectContainTable.Rows[curRowIndex].Cells[curcolumnIndex].Range.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalCenter;

                        // Inline shapes are capped at _limitWidth, and chartRange ends on the last
                        // shape in the cell.
                        if (chartRange.InlineShapes != null && chartRange.InlineShapes.Count > 0)
                        {
                            foreach (InlineShape item in chartRange.InlineShapes)
                            {
                                chartRange = item.Range;
                                SetInlineShapeWidth(item);
                            }


                        }

                        SetTabelStyle(curSelectContainTable, true, isFirst);
                    }

                    // isNew stays false in this path, so the content bookmark is added.
                    if (!isNew)
                    {
                        choiceAssociationInfo.BMark = chartRange.Bookmarks.Add("embookmark" + DateTime.Now.Ticks.ToString(), chartRange);
                        choiceAssociationInfo.BKRange = chartRange;
                    }

                    // Returns here, so the code below runs only when the selection was not inside
                    // a double block.
                    return choiceAssociationInfo;

                    #endregion

                }

                #endregion

                // New 3x3 block: columns 1 and 3 carry content and column 2 is a spacer.
                Microsoft.Office.Interop.Word.Table blockTable = ActiveDoc.Tables.Add(
                                                   WordApp.Selection.Range,
                                                   3, 3, Missing.Value, Missing.Value);
                // If even the row alignment fails, the call ends with null and the new table stays
                // in place.
                try
                {
                    blockTable.Range.Rows.Alignment = Microsoft.Office.Interop.Word.WdRowAlignment.wdAlignRowCenter;
                }
                catch (Exception)
                {
                    choiceAssociationInfo = null;
                    titleRange = null;
                    return null;
                }

                blockTable.AllowAutoFit = true;
                blockTable.AllowPageBreaks = true;
                blockTable.PreferredWidthType = Microsoft.Office.Interop.Word.WdPreferredWidthType.wdPreferredWidthPoints;

                // tableWidth is AlignPageDis in points when that is configured, otherwise the page
                // width minus both margins. PreferredWidth is set only in the first case.
                float tableWidth = 0;
                if (Globals.ThisAddIn.ConfigInfo.AlignPageDis != 0)
                {
                    tableWidth = WordApp.CentimetersToPoints((float)Globals.ThisAddIn.ConfigInfo.AlignPageDis);
                    blockTable.PreferredWidth = tableWidth;
                }
                else
                {
                    var pageSetup = ActiveDoc.PageSetup;
                    var left = pageSetup.LeftMargin;
                    var right = pageSetup.RightMargin;
                    var width = pageSetup.PageWidth - left - right;
                    tableWidth = width;
                }
                // The spacer is 0.4 cm, about 11.3 pt, and the two content columns split the rest.
                // With tableWidth 415 pt, each content column gets (415 - 11.3) / 2, about 201.8
                // pt. Column 3 copies column 1's width so both sides match.
                float sapCol = WordApp.CentimetersToPoints(0.4f);
                blockTable.Columns[1].Width = (float)(tableWidth-sapCol)/ 2;
                blockTable.Columns[2].Width = sapCol;
                blockTable.Columns[3].Width = blockTable.Columns[1].Width;
                blockTable.Select();


                // The whole table first gets no outer frame and single inner lines. The spacer
                // column then has all its lines removed, so the two halves look like separate
                // blocks.
                WordApp.Selection.Borders.OutsideLineStyle = Microsoft.Office.Interop.Word.WdLineStyle.wdLineStyleNone;
                WordApp.Selection.Borders.InsideLineStyle = Microsoft.Office.Interop.Word.WdLineStyle.wdLineStyleSingle;

                blockTable.Columns[2].Select();
                WordApp.Selection.Borders.OutsideLineStyle = Microsoft.Office.Interop.Word.WdLineStyle.wdLineStyleNone;
                WordApp.Selection.Borders.InsideLineStyle = Microsoft.Office.Interop.Word.WdLineStyle.wdLineStyleNone;

                while (blockTable.Rows.Count < 3)
                {
                    blockTable.Rows.Add();
                }

                blockTable.Rows[3].Cells[1].Range.Text = "数据来源：Choice";
                blockTable.Rows[3].Cells[3].Range.Text = "数据来源：Choice";

                // The block bookmark is doubleChart plus the next free number from
                // GetDoubleChartNum. For example, it is doubleChart6 when doubleChart2 and
                // doubleChart5 already exist.
                blockTable.Range.Bookmarks.Add("doubleChart" + GetDoubleChartNum());

                // titleRange reports the left caption, although both captions are written below.
                titleRange = blockTable.Rows[1].Cells[1].Range;

                if (insertAction != null)
                {
                    Microsoft.Office.Interop.Word.Range range = null;
                    // Wps gets a collapsed range at the cell start; Word gets the whole cell.
                    if(Globals.ThisAddIn.AppType == AppType.Wps)
                    {
                         range = ActiveDoc.Range(blockTable.Rows[2].Cells[1].Range.Start, blockTable.Rows[2].Cells[1].Range.Start);
                    }
                    else
                    {
                        range = blockTable.Rows[2].Cells[1].Range;
                    }


                    range.Select();

                    bool isTable = insertAction(range);

                    string tableTitlePre = "图表";

                    if (Globals.ThisAddIn.ConfigInfo.ChartTableSortType == ChartTableSortType.Divide)
                    {
                        if (isTable)
                        {
                            tableTitlePre = "表";
                        }
                        else
                        {
                            tableTitlePre = "图";
                        }
                    }

                    // Both captions get a SEQ field and the same prefix, chosen from the left
                    // content, so a new double block advances its counter twice. The right cell
                    // shows placeholder text until content is inserted there through the
                    // double-block path above.
                    if (Globals.ThisAddIn.AppType == AppType.Word)
                    {
                        blockTable.Rows[1].Cells[1].Range.Text = "：未命名标题";

                        var leftTitleStart = ActiveDoc.Range(blockTable.Rows[1].Cells[1].Range.Start, blockTable.Rows[1].Cells[1].Range.Start);
                        leftTitleStart.Fields.Add(leftTitleStart, WdFieldType.wdFieldSequence,
                            tableTitlePre + " \\* ARABIC", false);

                        blockTable.Rows[1].Cells[1].Range.InsertBefore(tableTitlePre ?? "");

                        blockTable.Rows[1].Cells[3].Range.Text = "：未命名标题";

                        var rightTitleStart = ActiveDoc.Range(blockTable.Rows[1].Cells[3].Range.Start, blockTable.Rows[1].Cells[3].Range.Start);
                        rightTitleStart.Fields.Add(rightTitleStart, WdFieldType.wdFieldSequence,
                            tableTitlePre + " \\* ARABIC", false);

                        blockTable.Rows[1].Cells[3].Range.InsertBefore(tableTitlePre ?? "");
                        blockTable.Rows[2].Cells[1].Range.Select();

                        chartRange = blockTable.Rows[2].Cells[1].Range;
                    }
                    else
                    {
                        var leftTitleStart = ActiveDoc.Range(blockTable.Rows[1].Cells[1].Range.Start, blockTable.Rows[1].Cells[1].Range.Start);
                        leftTitleStart.Fields.Add(leftTitleStart, WdFieldType.wdFieldSequence,
                            tableTitlePre + " \\* ARABIC", false);

                        blockTable.Rows[1].Cells[1].Range.InsertBefore(tableTitlePre ?? "");
                        blockTable.Rows[1].Cells[1].Range.InsertAfter("：未命名标题 ");

                        var rightTitleStart = ActiveDoc.Range(blockTable.Rows[1].Cells[3].Range.Start, blockTable.Rows[1].Cells[3].Range.Start);
                        rightTitleStart.Fields.Add(rightTitleStart, WdFieldType.wdFieldSequence,
                            tableTitlePre + " \\* ARABIC", false);

                        blockTable.Rows[1].Cells[3].Range.InsertBefore(tableTitlePre ?? "");
                        blockTable.Rows[1].Cells[3].Range.InsertAfter("：未命名标题 ");

                        while (blockTable.Rows.Count < 3)
                        {
                            blockTable.Rows.Add();
                        }
                        int xualieCount = blockTable.Rows.Count;

                        var leftContent = blockTable.Rows[2].Cells[1].Range;
                        blockTable.Rows[2].Cells[1].Range.Select();

                        chartRange = blockTable.Rows[2].Cells[1].Range;

                    }

                    // For a table, the first table nested in the block is taken as the new
                    // content.
                    if (isTable)
                    {
                        if (blockTable.Tables.Count > 0)
                        {
                            var curTable = blockTable.Tables[1];
                            curTable.Range.Rows.Alignment = Microsoft.Office.Interop.Word.WdRowAlignment.wdAlignRowCenter;
                            chartRange = curTable.Range;
                        }

                        // Two calls style both sides: isLeft true covers column 1 and false covers
                        // column 3, so the right caption matches the left before it has content.
                        SetTabelStyle(blockTable, false, true);
                        SetTabelStyle(blockTable, false, false);
                    }
                    else
                    {
                        //设置外置表格的段落格式
                        blockTable.Rows[2].Range.ParagraphFormat.Alignment = Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphCenter;
                        blockTable.Rows[2].Range.Cells.VerticalAlignment = Microsoft.Office.Interop.Word.WdCellVerticalAlignment.wdCellAlignVerticalCenter;


                        // Wide pictures are scaled to _limitWidth, and chartRange ends on the last
                        // shape in the row.
                        if (chartRange.InlineShapes != null)
                        {
                            foreach (InlineShape item in chartRange.InlineShapes)
                            {
                                chartRange = item.Range;
                                SetInlineShapeWidth(item);
                            }


                        }

                        SetTabelStyle(blockTable, true, true);
                        SetTabelStyle(blockTable, true, false);
                    }

                    choiceAssociationInfo.BMark = chartRange.Bookmarks.Add("embookmark" + DateTime.Now.Ticks.ToString(), chartRange);
                    choiceAssociationInfo.BKRange = chartRange;
                }
            }
            catch (Exception e)
            {
                // Any failure returns null and clears titleRange. Parts of the block that were
                // already inserted stay in the document.
                LogHelper.Info(string.Format("InsertDoubleChartTable exception：{0}", e));
                titleRange = null;
                return null;
            }

            return choiceAssociationInfo;
        }

        /// <summary>
        /// Keeps the aspect ratio by multiplying the height by new width / old width, so 400 x 200
        /// becomes 250 x 125. Shapes at or under 250 pt are left unchanged.
        /// </summary>
        static void SetInlineShapeWidth(InlineShape shape)
        {
            if (shape.Width > _limitWidth)
            {
                var ow = shape.Width;
                var oh = shape.Height;
                shape.Width = _limitWidth;
                shape.Height = oh * shape.Width / ow;
            }
        }

        /// <summary>
        /// Returns one more than the largest number found after a doubleChart bookmark prefix,
        /// starting from 1. A document with no such bookmark gets 2, and one with doubleChart2 and
        /// doubleChart5 gets 6. A suffix that does not parse gives 0 and is ignored.
        /// </summary>
        public static int GetDoubleChartNum()
        {
            int num = 1;
            if (ActiveDoc != null && ActiveDoc.Bookmarks != null)
            {
                foreach (Bookmark item in ActiveDoc.Bookmarks)
                {
                    if (!string.IsNullOrEmpty(item.Name) && item.Name.StartsWith("doubleChart", StringComparison.OrdinalIgnoreCase))
                    {
                        int n = 1;
                        int.TryParse(item.Name.Replace("doubleChart", ""), out n);

                        if (n > num)
                        {
                            num = n;
                        }
                    }
                }
            }

            num = num + 1;
            return num;
        }

        /// <summary>
        /// 删除三段式表格多余行
        /// </summary>
        public static void DeleteThreeStyleMoreRow(Microsoft.Office.Interop.Word.Range tempRange)
        {
            // Handles a block that has grown a fourth row. When the range holds exactly one table
            // with more than 3 rows, the second-to-last row is deleted if it is empty once the \r
            // and \a marks are removed. Only one row is removed per call; with 4 rows, row 3 is
            // the one tested.
            try
            {
                if (tempRange.Tables != null && tempRange.Tables.Count == 1 && tempRange.Tables[1].Rows.Count > 3)
                {
                    if (string.IsNullOrEmpty(tempRange.Tables[1].Rows[tempRange.Tables[1].Rows.Count - 1].Range.Text) || string.IsNullOrEmpty(tempRange.Tables[1].Rows[tempRange.Tables[1].Rows.Count - 1].Range.Text.Replace("\r", "").Replace("\a", "").Trim()))
                        tempRange.Tables[1].Rows[tempRange.Tables[1].Rows.Count - 1].Delete();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.Message);
            }
        }

        /// <summary>
        /// 还原三段式表格
        /// </summary>
        /// <param name="range"></param>
        public static void RevertTable(Microsoft.Office.Interop.Word.Range range)
        {
            // Reduces a single table to its first row plus its last two. A new row is added before
            // the second-to-last row, then row 2 is deleted until 3 rows remain. With rows r1..r5,
            // the add gives r1 r2 r3 new r4 r5, and deleting row 2 three times leaves r1 r4 r5. A
            // 3-row table ends up unchanged.
            try
            {
                if (range.Tables.Count == 1)
                {
                    range.Tables[1].Rows.Add(range.Tables[1].Rows[range.Tables[1].Rows.Count - 1]);
                    for (int m = 2; m <= range.Tables[1].Rows.Count - 2; m++)
                    {
                        range.Tables[1].Rows[m].Delete();
                        // m-- cancels the loop's m++, so row 2 is deleted again, because the next
                        // row has moved into its place. The bound is re-read from Rows.Count on
                        // each pass.
                        m--;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// 检测是否是UI线程 否则会导致不必要的死锁
        /// </summary>
        /// <returns></returns>
        public static bool IsUiThread()
        {
            // True when the caller runs on the thread that owns Globals.Dispatcher.
            // InsertThreeStyleTable and ShowWordFrom use it to choose between running directly and
            // going through Dispatcher.Invoke.
            return Thread.CurrentThread.ManagedThreadId == Globals.Dispatcher.Thread.ManagedThreadId;
        }

        #region   书签定位

        /// <summary>
        /// 书签定位
        /// </summary>
        /// <param name="bookMarkName"></param>
        public static void GoToBookMark(string bookMarkName)
        {
            try
            {
                // GoTo moves the selection to the named bookmark, then SetFocus gives the document
                // window keyboard focus. Any failure is logged rather than thrown.
                WordApp.Selection.GoTo(Microsoft.Office.Interop.Word.WdGoToItem.wdGoToBookmark, Name: bookMarkName);
                WordApp.ActiveWindow.SetFocus();
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("GoToBookMark Exception：{0}", ex));
            }
        }

        /// <summary>
        /// 刷新文档中的域
        /// </summary>
        /// <param name="wdFieldType"></param>
        public static void UpdateField(WdFieldType wdFieldType)
        {
            // Updates only fields of the requested type, for example wdFieldSequence to renumber
            // captions after blocks are added or removed. Other fields keep their current results.
            foreach (Field item in ActiveDoc.Fields)
            {
                if (item.Type == wdFieldType)
                {
                    item.Update();
                }
            }
        }

        #endregion

        #region 获取三段式表格标题文本

        /// <summary>
        /// 获取三段式表格标题文本
        /// </summary>
        /// <param name="pasteRange"></param>
        /// <returns></returns>
        public static string GetThreeStyleTalbeTitle(Microsoft.Office.Interop.Word.Range pasteRange)
        {
            // Finds the caption text of the block around pasteRange. The range must hold exactly
            // one table with at least 3 rows, and TopTable lifts a nested table to the block that
            // encloses it. A multi-column block takes the caption from row 1 of the column
            // containing pasteRange, or column 1 if none does; a single-column block uses row 1.
            // Otherwise, or when no caption is found, the range's own text is used, trimmed to 20
            // characters.
            string title = string.Empty;
            try
            {
                if (pasteRange != null && pasteRange.Tables != null && pasteRange.Tables.Count == 1 && pasteRange.Tables[1].Rows.Count >= 3)
                {
                    int index = -1;
                    var currentTable = pasteRange.Tables[1];
                    // Without this step, a content table nested inside a block would have its own
                    // first row taken as the caption.
                    var topTable = currentTable.TopTable();
                    if (topTable != null)
                    {
                        currentTable = topTable;
                    }
                    if (currentTable.Columns.Count > 1)//横向双表
                    {
                        for (int i = 0; i < currentTable.Rows.Count; i++)
                        {
                            for (int j = 0; j < currentTable.Columns.Count; j++)
                            {
                                if (pasteRange.InRange(currentTable.Rows[i + 1].Cells[j + 1].Range))
                                {
                                    index = j + 1;
                                    break;
                                }
                            }

                            if (index != -1)
                            {
                                break;
                            }
                        }

                        // A range that lies in no cell falls back to the left caption.
                        if (index == -1)
                            index = 1;
                        var rangeTitle = currentTable.Rows[1].Cells[index].Range;
                        if (rangeTitle != null && !string.IsNullOrEmpty(rangeTitle.Text))
                        {
                            title = LoadTitleRangeTitle(rangeTitle);
                        }
                    }
                    else//单表
                    {
                        Microsoft.Office.Interop.Word.Range rangeTitle = currentTable.Rows[1].Range;
                        if (rangeTitle != null && !string.IsNullOrEmpty(rangeTitle.Text))
                        {
                            title = LoadTitleRangeTitle(rangeTitle);
                        }
                    }

                }

                // Fallback: a range outside any block is described by its own text.
                if (string.IsNullOrEmpty(title) && pasteRange.Text != null)
                {
                    title = LoadTitleRangeTitle(pasteRange);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("GetThreeStyleTalbeTitle Exception: {0}", ex));
            }
            return title;
        }

        /// <summary>
        /// Removes cell marks (\a), line and paragraph breaks, and slashes, then truncates to
        /// SEARCHMAXCOUNT characters. A 30-character caption keeps its first 20.
        /// </summary>
        public static string LoadTitleRangeTitle(Microsoft.Office.Interop.Word.Range titleRange)
        {

            string title = string.IsNullOrEmpty(titleRange.Text) ? "" : titleRange.Text.Replace("\r", "").Replace("\a", "").Replace("\n", "").Replace("/", "");

            if (title.Length > SEARCHMAXCOUNT)
            {
                title = title.Substring(0, SEARCHMAXCOUNT);
            }

            return title;
        }

        /// <summary>
        /// Builds a short label for a range: the block caption when there is one, otherwise the
        /// range's text. Text longer than 10 characters becomes its first 10 plus six dots, and
        /// paragraph text is then wrapped in quotes after a paragraph label. A 15-character caption
        /// becomes its first 10 characters plus the dots, with no paragraph label. A range with
        /// inline shapes whose label is empty or at most 2 characters is labelled as a picture
        /// instead.
        /// </summary>
        public static string GetRangeContentInfo(Microsoft.Office.Interop.Word.Range range)
        {
            string info = GetThreeStyleTalbeTitle(range);

            try
            {

                bool isDegh = false;

                if (string.IsNullOrWhiteSpace(info))
                {
                    info = string.IsNullOrEmpty(range.Text) ? "" : range.Text.Replace("\r", "").Replace("\a", "");
                    isDegh = true;
                }

                if (!string.IsNullOrWhiteSpace(info) && info.Length > 10  )
                {
                    info = info.Substring(0, 10) + "......";
                    if(isDegh)
                        info = "段落\"" + info + "\"";
                }

                if (range.InlineShapes != null && range.InlineShapes.Count > 0)
                {
                    if (string.IsNullOrWhiteSpace(info) || info.Length <= 2)
                        info = "图片";
                }

            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("GetRangeContentInfo 获取正文异常：{0}", ex));
            }

            return info;
        }

        #endregion

        #region 获取当前Range所在页码

        /// <summary>
        /// 获取当前Range所在页码
        /// </summary>
        /// <param name="startRange"></param>
        /// <returns></returns>
        public static int GetPageNumber(Microsoft.Office.Interop.Word.Range startRange)
        {
            // Returns the page of startRange, or 0 when Word reports no pages or a call throws. It
            // counts the pages spanned from the first paragraph up to startRange.Start. The line
            // number is read before and after that count; if it went down, the count is raised by
            // one. The result is capped at the document's page total.
            int pageNumber = 0;
            try
            {
                int startLine = startRange[WdInformation.wdFirstCharacterLineNumber];
                // wdNumberOfPagesInDocument gives the whole document's page count even when asked
                // on a sub-range, so total is the upper bound for the result.
                var total = startRange.Document.Range(startRange.Document.Paragraphs.First.Range.Start, startRange.Start)[WdInformation.wdNumberOfPagesInDocument];
                if (total > 0)
                {
                    pageNumber = startRange.Document.Range(startRange.Document.Paragraphs.First.Range.Start, startRange.Start).ComputeStatistics(WdStatistic.wdStatisticPages);

                    var currentLine = startRange[WdInformation.wdFirstCharacterLineNumber];

                    if (currentLine < startLine)
                    {
                        pageNumber++;
                    }

                    if (pageNumber > total)
                    {
                        pageNumber = total;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("GetPageNumber exception：{0}", ex));
            }
            return pageNumber;
        }

        #endregion

        #region 解析Url

        /// <summary>
        /// Maps each extracted URL to the PDF path that GetHTMLByUrl produced for it, or an empty
        /// string when that failed. GetWebrulHtml overwrites the entry on every call, and the
        /// static dictionary is shared by all callers.
        /// </summary>
        static public Dictionary<string, string> URlPathDic = new Dictionary<string, string>();

        /// <summary>
        /// Despite its name, this returns the PDF path from GetHTMLByUrl, not HTML. The URL is the
        /// last http or https match in the text, each match running up to the next whitespace; with
        /// no match, everything from the first www onward is used. urlStr receives that URL. Empty
        /// input, or text with no URL, gives an empty string.
        /// </summary>
        public static string GetWebrulHtml(string url,out string urlStr)
        {
            urlStr = "";
            string htmls = "";
            if (string.IsNullOrEmpty(url))
            {
                return "";
            }

            var @reg = @"(https?://[^\s]+)";

            MatchCollection mathes = Regex.Matches(url, @reg);

            var str = string.Empty;

            foreach (Match match in mathes)
            {
                str = match.Value;
            }

            // The www fallback keeps all text after the match, so any words following the host
            // name become part of the URL.
            if(string.IsNullOrEmpty(str) && url.ToLower().Contains("www"))
            {
                str = url.Substring(url.ToLower().IndexOf("www"));
            }

            if(string.IsNullOrEmpty(str))
            {
                return "";
            }

            url = str;
            urlStr = url;

            string htmlStr = "";

            htmlStr = GetHTMLByUrl(urlStr);

            URlPathDic[urlStr] = htmlStr;

            return htmlStr;
        }

        public static bool IsContainUrl(string webUrl,out string url)
        {
            url = "";
            if (string.IsNullOrEmpty(webUrl))
            {
                return false;
            }

            var @reg = @"(https?://[^\s]+)";

            MatchCollection mathes = Regex.Matches(webUrl, @reg);

            var str = string.Empty;

            foreach (Match match in mathes)
            {
                str = match.Value;
            }

            if (string.IsNullOrEmpty(str) && webUrl.ToLower().Contains("www"))
            {
                str = webUrl.Substring(webUrl.ToLower().IndexOf("www"));
            }

            url = str;

            if (string.IsNullOrEmpty(str))
            {
                return false;
            }

            return true;
        }

        /// <param name="url">链接</param>
        /// <param name="filePath">生成的路径</param>
        public static bool GetPDFByUrl(string url, string filePath)
        {
            // Renders url into a PDF at filePath with Spire.Pdf, and returns false after logging
            // on any failure. Pages start at 750 x 750, and Width is then raised by 200, giving
            // 950 x 750 with margins of 3 and landscape printing.
            var isSuccess = true;
            try
            {
                PdfDocument doc = new PdfDocument();
               
                PdfPageSettings setting = new PdfPageSettings();
                setting.Margins = new Spire.Pdf.Graphics.PdfMargins(3);
                doc.PrintSettings.Landscape = true;
                setting.Size = new SizeF(750.00f, 750.00f);
                setting.Width = setting.Width + 200;

                Exception loadError = null;
                // LoadFromHTML runs on its own STA thread while this thread blocks on Join until
                // it finishes. Its exception is carried out through loadError.
                System.Threading.Thread t = new System.Threading.Thread(() =>
                {
                    try
                    {
                        doc.LoadFromHTML(url, false, false, false, setting);
                    }
                    catch (Exception loadEx)
                    {
                        loadError = loadEx;
                    }
                });
                t.SetApartmentState(System.Threading.ApartmentState.STA);
                t.Start();
                t.Join();
                if (loadError != null)
                {
                    // ExceptionDispatchInfo rethrows the loader's exception with its original
                    // stack, so the catch below logs the real cause and returns false.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(loadError).Throw();
                }
                // The file is saved only after a successful load, and the document is released
                // afterwards.
                doc.SaveToFile(filePath);
                doc.Dispose();
                doc.Close();
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("GetPDFByUrl Exception：{0}",ex));
                isSuccess = false;
            }

            return isSuccess;
        }

        /// <summary>
        /// Fetches a page and saves it as a PDF, returning the PDF path or an empty string. Three
        /// fetch attempts run in turn, each only when the earlier ones left no usable result:
        /// HtmlWeb.Load, a plain HttpWebRequest, then HtmlWeb.LoadFromBrowser on the dispatcher
        /// thread. The page title becomes the file name in CommonHelper.CopyFileCurDocument.
        /// GetPDFByUrl renders the URL itself, not the fetched text.
        /// </summary>
        public static string GetHTMLByUrl(string url )
        {
            HtmlAgilityPack.HtmlDocument htmlNode;
            HtmlAgilityPack.HtmlWeb web;
            string htmlTxt = string.Empty;
            string title = "";
            string pdfFilePath = "";
            try
            {
                web = new HtmlAgilityPack.HtmlWeb();
                htmlNode = null;


                // These ServicePointManager settings are process-wide and stay in force for every
                // later request in the add-in.
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                #region 1.Html Agility Pack

                try
                {
                    LogHelper.Info("GetHTMLByUrl.Load Begin");
                    // The callback accepts a certificate only when there are no SSL policy errors.
                    // Like the settings above, it is global to the process.
                    ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => errors == SslPolicyErrors.None;
                    web.Timeout = 30000;
                    htmlNode = web.Load(url);
                    htmlTxt = htmlNode.Text;
                    // On a page without a title element, SelectSingleNode returns null and the
                    // InnerText access throws. The catch then clears everything, so the
                    // HttpWebRequest attempt runs.
                    title = htmlNode.DocumentNode.SelectSingleNode("//title").InnerText;
                    LogHelper.Info("GetHTMLByUrl.Load End");
                }
                catch (Exception ex)
                {
                    LogHelper.Info(string.Format("GetHTMLByUrl.Load异常：{0}", ex));
                    htmlNode = null;
                    htmlTxt = string.Empty;
                    title = string.Empty;
                }

                #endregion

                #region 2.HttpWebRequest

                // Reached only when HtmlWeb.Load failed. A 30 s timeout applies here as well.
                if (htmlNode == null)
                {
                    try
                    {
                        LogHelper.Info("GetHTMLByUrl.HttpWebRequest Begin");
                        HttpWebRequest httpWebRequest = WebRequest.CreateHttp(url);
                        httpWebRequest.Timeout = 30000;
                        HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                        using (var streamReader = httpWebResponse.GetResponseStream())
                        {
                            using (StreamReader reader = new StreamReader(streamReader, Encoding.UTF8))
                            {
                                string s = reader.ReadToEnd();
                                // Only the title element is extracted, non-greedily up to the
                                // first closing tag, and both htmlTxt and title receive it. A page
                                // without a title leaves both empty and sends control on to the
                                // browser load.
                                var match = Regex.Match(s, @"\<title\b[^>]*\>\s*(?<Title>[\s\S]*?)\</title\>", RegexOptions.IgnoreCase);

                                title = htmlTxt = match.Groups["Title"].Value;
                            }
                        }
                        LogHelper.Info("GetHTMLByUrl.HttpWebRequest End" + htmlTxt);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Info(string.Format("GetHTMLByUrl.HttpWebRequest异常：{0}", ex));
                        htmlTxt = string.Empty;
                        title = string.Empty;
                    }
                }
                
                #endregion
                
                #region 3.浏览器

                // The browser load runs synchronously on the dispatcher thread. An error there
                // reaches the outer catch, and the method returns an empty path.
                if (string.IsNullOrEmpty(htmlTxt) || string.IsNullOrEmpty(title))
                {
                    Globals.Dispatcher.Invoke(() =>
                    {
                        htmlNode = web.LoadFromBrowser(url);
                        htmlTxt = htmlNode.Text;
                        title = htmlNode.DocumentNode.SelectSingleNode("//title").InnerText;
                    });
                }

                #endregion

                if (!string.IsNullOrEmpty(htmlTxt))
                {
                    // File name: the title with invalid file-name characters removed, cut to 10
                    // characters plus three dots. A missing or entirely invalid title gives a GUID
                    // instead. 'Report: Q4/Final' becomes 'Report Q4F...' and is saved as 'Report
                    // Q4F....pdf'.
                    string fileName = string.IsNullOrEmpty(title) ? Guid.NewGuid().ToString() : title;
                    if (!string.IsNullOrEmpty(title))
                    {
                        char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
                        string filteredFileName = "";

                        foreach (char c in fileName)
                        {
                            if (!invalidFileNameChars.Contains(c))
                            {
                                filteredFileName += c;
                            }
                        }
                        if (string.IsNullOrEmpty(filteredFileName))
                        {
                            filteredFileName = Guid.NewGuid().ToString();
                        }
                        else if (filteredFileName.Length > 10)
                        {
                            filteredFileName = filteredFileName.Substring(0, 10) + "...";
                        }
                        fileName = filteredFileName;
                    }

                    string filePath = Path.Combine(CommonHelper.CopyFileCurDocument, fileName + ".pdf");

                    pdfFilePath = filePath;

                    try
                    {

                        // A false result or an exception clears pdfFilePath, so the caller stores
                        // an empty path.
                        if (!WordHelper.GetPDFByUrl(url, pdfFilePath))
                        {
                            pdfFilePath = "";
                        } 
                    }
                    catch (Exception ex)
                    {
                        pdfFilePath = "";
                        LogHelper.Info(string.Format("临时URL文件写入异常：{0}", ex));
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("GetHTMLByUrl Exception：{0}", ex));
            }

            return pdfFilePath;
        }

        #endregion

        #region 写入本地Excel数据并返回Excel路径

        /// <summary>
        /// 隐藏打开的Excel
        /// </summary>
        static void HideExcelApplication()
        {
            // Hides the shared Excel instance only when it is visible, turning off alerts first.
            // It is called before creating and before closing temporary workbooks so they stay out
            // of view.
            if (GenerateDraftToExcel.ExcelApp.Visible)
            {
                GenerateDraftToExcel.ExcelApp.DisplayAlerts = false;
                GenerateDraftToExcel.ExcelApp.Visible = false;
            }
        }

        /// <summary>
        /// 创建本地Excel
        /// </summary>
        public static bool CreateTempExcelPaste(string filePath, bool isErrorByFormula = false)
        {
            // Pastes the clipboard into A1 of a new workbook in the shared Excel instance and
            // saves it as .xlsx at filePath. The write lock keeps this from overlapping with the
            // other temporary-workbook methods. If the lock is not acquired within TimeOut, the
            // method returns false without doing anything. Once the workbook exists, it is closed
            // unsaved and its COM references are released in every case.
            bool result = false;
            try
            {
                LogHelper.Info(string.Format("CreateTempExcelPaste TryEnterWriteLock begin"));
                if (ReaderWriterLock.TryEnterWriteLock(TimeOut))
                {
                    LogHelper.Info("CreateTempExcelPaste " + filePath + " begin!");
                    HideExcelApplication();
                    Microsoft.Office.Interop.Excel.Workbook workbook = null;
                    Microsoft.Office.Interop.Excel.Worksheet dataPage = null;

                    try
                    {
                        workbook = GenerateDraftToExcel.ExcelApp.Workbooks.Add(true);
                        LogHelper.Info("CreateTempExcelPaste InitCreate WorkBook end!");

                        dataPage = GenerateDraftToExcel.ExcelApp.ActiveSheet;
                        dataPage.Name = "TextSlicing";
                        dataPage.get_Range("A1").Select();

                        // Pastes whatever is on the clipboard, so the caller must copy the content
                        // beforehand.
                        dataPage.Paste();

                        LogHelper.Info("CreateTempExcelPaste Paste Content end!");

                        int count = 3;

                        // Makes up to three SaveAs attempts with no pause between them. result
                        // stays false if all three fail, but the workbook is still closed below.
                        while (count > 0)
                        {
                            try
                            {
                                workbook.SaveAs(filePath, Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook, Missing.Value, Missing.Value, false,
                               false, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlExclusive, false, false, Missing.Value, true, Missing.Value);

                                LogHelper.Info("CreateTempExcelPaste Save File end!");

                                result = true;
                                break;
                            }
                            catch (Exception ec)
                            {
                                count--;
                                LogHelper.Info(string.Format("保存 {0} 错误,剩余重复次数{1}", filePath, count));
                            }
                        }
                        LogHelper.Info("CreateTempExcelPaste " + filePath + " end!");
                    }
                    catch (Exception ex)
                    {
                        // Errors are rethrown, so the finally block closes the workbook and the
                        // outer catch logs them.
                        throw;
                    }
                    finally
                    {
                        if (workbook != null)
                        {
                            HideExcelApplication();
                            // Close(false) discards changes because the file has already been
                            // saved at filePath. FinalReleaseComObject then drops the runtime
                            // wrappers for the sheet and the workbook.
                            workbook.Close(false);
                            if (dataPage != null)
                                Marshal.FinalReleaseComObject(dataPage);
                            Marshal.FinalReleaseComObject(workbook);

                            LogHelper.Info("CreateTempExcelPaste FinalReleaseComObject Finish");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("CreateTempExcelPaste exception {0}",ex));
            }
            finally
            {
                // Releases the lock only when this thread holds it, so a failed TryEnterWriteLock
                // does not lead to an exit error.
                if (ReaderWriterLock.IsWriteLockHeld)
                    ReaderWriterLock.ExitWriteLock();
            }

            return result;
        }

        #endregion

        #region 寻找Table同级另外一个图形

        /// <summary>
        /// 寻找同级另一个Table表格
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public static Microsoft.Office.Interop.Word.Table TopTable(this Microsoft.Office.Interop.Word.Table table)
        {
            // Returns the first table in ActiveDoc.Tables, other than this one, whose range
            // encloses this table's range; for a nested table this is the block around it. Returns
            // null when no table encloses it or when enumeration throws.
            Microsoft.Office.Interop.Word.Table findTable = null;
            try
            {
                foreach (Microsoft.Office.Interop.Word.Table mytable in ActiveDoc.Tables)
                {
                    if (!mytable.Range.IsEqual(table.Range))
                    {
                        if (table.Range.InRange(mytable.Range))
                        {
                            findTable = mytable;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return findTable;
        }

        /// <summary>
        /// Maps every character position, from end down to a cell's start, onto that cell's number.
        /// points must be ordered from the highest cell number to the lowest, each entry as (cell
        /// start, cell number). Example: cell 9 starts at 180, cell 8 at 170, and end is 200.
        /// Inclusive mode maps 200..180 to 9 and 179..170 to 8. Exclusive mode maps 200..181 to 9
        /// and 180..171 to 8, so a position equal to a cell's start belongs to the cell before it,
        /// which suits range ends.
        /// </summary>
        static Dictionary<int, int> GetRangeInPageDic(List<Tuple<int, int>> points, int end, bool isContainLeft = true)
        {
            Dictionary<int, int> startToPageNum = new Dictionary<int, int>();
            int curMin = end;

            Func<int, int, bool> sFunc = (a, b) => a >= b;

            if (!isContainLeft)
            {
                sFunc = (a, b) => a > b;
            }

            foreach (var item in points)
            {
                // curMin only moves down, so each position is added once. Positions below the
                // lowest cell start stay unmapped.
                while (sFunc(curMin, item.Item1))
                {
                    startToPageNum.Add(curMin, item.Item2);
                    curMin--;
                }
            }

            return startToPageNum;
        }

        /// <summary>
        /// Drops the final character, which is the end-of-cell mark for a cell range, so 100..105
        /// becomes 100..104. An empty range stays empty rather than reversing.
        /// </summary>
        public static Microsoft.Office.Interop.Word.Range GetContentRange(Microsoft.Office.Interop.Word.Range range)
        {
            int end = range.End - 1;
            if(end < range.Start)
            {
                end = range.Start;
            }

            return ActiveDoc.Range(range.Start, end);
        }

        /// <summary>
        /// When range is in a table, looks for the table that encloses it. A range widened by one
        /// character on each side is passed to ClipHistoryItem.GetRangeExpandAndReturnPreRange with
        /// wdTable and searched again with findCount - 1. findCount 0 returns the current table,
        /// and a deeper search that finds nothing also falls back to it. Outside any table, the
        /// result is null.
        /// </summary>
        public static Microsoft.Office.Interop.Word.Table GetRangeTopTable(this Microsoft.Office.Interop.Word.Range range, int findCount = 1)
        {
            if (range[WdInformation.wdWithInTable])
            {
                var curTable = range.Tables[1];
                int start = range.Start - 1 > 0 ? range.Start - 1 : 0;
                var r = Globals.ThisAddIn.Application.ActiveDocument.Range(start, range.End + 1);
                ClipHistoryItem.GetRangeExpandAndReturnPreRange(r, WdUnits.wdTable);
                if (findCount == 0)
                    return curTable;
                var topTable = GetRangeTopTable(r, findCount - 1);
                if (topTable == null)
                    return curTable;
                return topTable;
            }

            return null;
        }


        /// <summary>
        /// True when the range contains a SEQ field, titleRange.Start minus that field's result
        /// start is below 10, and the text starts with the chart or table prefix character.
        /// Captions written by the insert methods pass, because the combined prefix starts with the
        /// chart character.
        /// </summary>
        public static bool IsTitleRange(this Microsoft.Office.Interop.Word.Range titleRange)
        {
            var field = SearchType(titleRange.Fields, WdFieldType.wdFieldSequence);
            if (field != null && field.Result != null && titleRange.Start - field.Result.Start < 10)
            {
                string text = titleRange.Text;
                if (text.StartsWith("图") | text.StartsWith("表"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 判断并是否包含正确的图表
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static IMatchCheck GetRangeTopFirstFieldTable(this Microsoft.Office.Interop.Word.Range range, bool canFindTop = true)
        {
            // Classifies the table around range as a block. A 3x1 table with a caption in row 1
            // gives BaseRangeInfo; a 3x3 table with a caption in either outer cell of row 1 gives
            // ThreeTableRangeInfo. A 3x3 table without captions is rejected outright. Any other
            // shape is retried once on the enclosing table when canFindTop is true, passing
            // canFindTop false so the retry cannot go further. Returns null outside tables.
            if (range[WdInformation.wdWithInTable])
            {
                var curTable = range.Tables[1];

                if (curTable.Rows.Count == 3 && curTable.Columns.Count == 1)
                {
                    if (curTable.Rows[1].Range.IsTitleRange())
                    {
                        return new BaseRangeInfo(curTable);
                    }
                }
                else if (curTable.Rows.Count == 3 && curTable.Columns.Count == 3)
                {
                    if (curTable.Rows[1].Cells[1].Range.IsTitleRange() || curTable.Rows[1].Cells[3].Range.IsTitleRange())
                    {
                        return new ThreeTableRangeInfo(curTable, range);
                    }
                    else
                    {
                        return null;
                    }
                }

                if (!canFindTop)
                    return null;

                int start = range.Start - 1 > 0 ? range.Start - 1 : 0;
                var r = Globals.ThisAddIn.Application.ActiveDocument.Range(start, range.End + 1);
                ClipHistoryItem.GetRangeExpandAndReturnPreRange(r, WdUnits.wdTable);
                return GetRangeTopFirstFieldTable(r, false);
            }

            return null;
        }

        /// <summary>
        /// Returns the first field of the given type, in the Fields collection's order, or null
        /// when there is none.
        /// </summary>
        private static Microsoft.Office.Interop.Word.Field SearchType(Microsoft.Office.Interop.Word.Fields fields, WdFieldType wdFieldType)
        {
            Microsoft.Office.Interop.Word.Field findField = null;

            foreach (Microsoft.Office.Interop.Word.Field field in fields)
            {
                if (field.Type == wdFieldType)
                {
                    findField = field;
                    break;
                }
            }
            return findField;
        }

        #endregion

        #region 写入临时Excel数据

        /// <summary>
        /// 创建本地临时Excel
        /// </summary>
        public static bool CreateTempExcelChartPaste(ExcelInfo excelInfo, Microsoft.Office.Interop.Excel.Range dataRange, string dataAddress, string xvalueAddress, int chartPreLength)
        {
            // Works like CreateTempExcelPaste, but expects the clipboard to hold a chart. The
            // chart's data is rebuilt on a new ChartData sheet, and the chart is repointed to it
            // before saving to excelInfo.FileCopyPath. Up to three attempts cover the copy, the
            // rebind and the SaveAs together. Afterwards the workbook is closed unsaved and the
            // lock is released.
            bool result = false;
            try
            {
                LogHelper.Info("CreateTempExcelChartPaste TryEnterWriteLock begin!");
                string fileName = excelInfo.FileCopyPath;
                if (ReaderWriterLock.TryEnterWriteLock(TimeOut))
                {
                    LogHelper.Info("CreateTempExcelChartPaste " + excelInfo.FileCopyPath + " begin!");
                    Microsoft.Office.Interop.Excel.Workbook workbook = null;
                    Microsoft.Office.Interop.Excel.Worksheet dataPage = null;
                    try
                    {
                        workbook = GenerateDraftToExcel.ExcelApp.Workbooks.Add(true);

                        dataPage = GenerateDraftToExcel.ExcelApp.ActiveSheet;
                        dataPage.Name = "TextSlicing";
                        dataPage.get_Range("A1").Select();

                        dataPage.Paste();

                        int rows = dataRange.Rows.Count;
                        int columns = dataRange.Columns.Count;

                        object[,] arr = dataRange.Value as object[,];

                        bool isData = false;

                        if (dataRange.Cells.Count > 0)
                        {
                            isData = true;
                        }
                        LogHelper.Info($"CreateTempExcelChartPaste isData:{isData}");

                        if (isData)
                        {
                            int count = 3;

                            // Worksheets.Add puts ChartData before the active sheet, and the
                            // pasted chart stays on TextSlicing.
                            Microsoft.Office.Interop.Excel.Worksheet sheetPage = workbook.Worksheets.Add();

                            Microsoft.Office.Interop.Excel.Worksheet sourcePage = dataRange.Worksheet;
                            sheetPage.Name = "ChartData";

                            while (count > 0)
                            {
                                try
                                {
                                    // Each comma-separated area of the source range is copied to
                                    // the same address on ChartData. dataAddress and xvalueAddress
                                    // refer to source positions, so they then resolve to the
                                    // copied cells. A number format of @ is set on each target
                                    // area before its values are written.
                                    var strs = dataRange.get_AddressLocal(Missing.Value, Missing.Value, Excel.XlReferenceStyle.xlA1).Split(new char[] { ',' });

                                    strs.ToList().ForEach(strRange =>
                                    {
                                        Microsoft.Office.Interop.Excel.Range currentRange = sourcePage.Range[strRange];

                                        Microsoft.Office.Interop.Excel.Range newRange = sheetPage.Range[strRange];

                                        newRange.NumberFormatLocal = "@";
                                        newRange.Value = currentRange.Value;

                                    });

                                    Microsoft.Office.Interop.Excel.Range rangeValues = null;
                                    Microsoft.Office.Interop.Excel.Range rangeXValues = null;

                                    if (!string.IsNullOrEmpty(dataAddress))
                                    {
                                        rangeValues = sheetPage.Range[dataAddress];
                                    }

                                    if (!string.IsNullOrEmpty(xvalueAddress))
                                    {
                                        rangeXValues = sheetPage.Range[xvalueAddress];
                                    }

                                    // ChartObjects(1) is the first chart object on TextSlicing,
                                    // the one pasted there. SetSourceData points it at dataAddress
                                    // on ChartData, and its width becomes chartPreLength points.
                                    Microsoft.Office.Interop.Excel.ChartObject chart = dataPage.ChartObjects(1) as Microsoft.Office.Interop.Excel.ChartObject;
                                    if (chart != null)
                                    {
                                        chart.Chart.SetSourceData(rangeValues);
                                        chart.Width = chartPreLength;

                                        // Category labels are set on the first series only.
                                        if (rangeXValues != null)
                                        {
                                            // 设置数据系列的类别值
                                            chart.Chart.SeriesCollection(1).XValues = rangeXValues;
                                        }
                                    }
                                    else
                                    {
                                        LogHelper.Info("拷贝图表缓存文件 无法获取图表对象");
                                    }
                                    // A successful save marks success and ends the retry loop. An
                                    // error anywhere in an attempt, including the area copy, uses
                                    // up one of the three tries.
                                    workbook.SaveAs(fileName, Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook, Missing.Value, Missing.Value, false,
                                       false, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlExclusive, false, false, Missing.Value, true, Missing.Value);

                                    result = true;
                                    break;
                                }
                                catch (Exception ec)
                                {
                                    count--;
                                    LogHelper.Info(string.Format("保存 {0} 错误,剩余重复次数{1} {2} Stace:{3}", fileName, count, ec.Message, ec.StackTrace));
                                }
                            }
                        }

                        LogHelper.Info("CreateTempExcelChartPaste " + excelInfo.FileCopyPath + " end!");
                    }
                    catch (Exception ex)
                    {
                        throw;
                    }
                    finally
                    {
                        if (workbook != null)
                        {
                            HideExcelApplication();
                            workbook.Close(false);

                            if (dataPage != null)
                                Marshal.FinalReleaseComObject(dataPage);
                                 
                            Marshal.FinalReleaseComObject(workbook);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("CreateTempExcelChartPaste filePath exception {0}",ex));
            }
            finally
            {
                if (ReaderWriterLock.IsWriteLockHeld)
                    ReaderWriterLock.ExitWriteLock();
            }

            return result;
        }

        /// <summary>
        /// Writes the cells described by infoId into A1 of a new workbook through
        /// formulaHelper.SaveToSheet, then saves it at filePath. The write lock is held across up
        /// to three RetryFunc attempts, and each attempt closes its workbook unsaved with
        /// link-update prompts off. Returns false when the lock times out or every attempt throws.
        /// </summary>
        public static bool CreateFormulaExcelPaste(string filePath, FormulaHelperNew formulaHelper, string infoId, Microsoft.Office.Interop.Excel.Worksheet fromworkSheet)
        {
            try
            {
                // Looked up before the lock is taken. A missing id gives null, which is passed to
                // SaveToSheet unchanged.
                var info = Globals.ThisAddIn.ChartDataInfoHelper.GetInfo(infoId);

                bool result = false;
                LogHelper.Info("CreateFormulaExcelPaste TryEnterWriteLock begin!");
                if (ReaderWriterLock.TryEnterWriteLock(TimeOut))
                {
                    // RetryFunc retries only on exceptions here: a bool result is never null, so
                    // the first attempt that returns true ends the loop, and three failures yield
                    // the default, false.
                    result=RetryFunc(() =>
                    {
                        LogHelper.Info("CreateFormulaExcelPaste " + filePath + " begin!");
                        Microsoft.Office.Interop.Excel.Workbook workbook = null;
                        Microsoft.Office.Interop.Excel.Worksheet dataPage = null;

                        try
                        {
                            HideExcelApplication();
                            workbook = GenerateDraftToExcel.ExcelApp.Workbooks.Add(true);


                            dataPage = GenerateDraftToExcel.ExcelApp.ActiveSheet;
                            dataPage.Name = "TextSlicing";
                            dataPage.get_Range("A1").Select();

                            LogHelper.Info("写入开始" + DateTime.Now.ToString("mm:ss fff"));
                            formulaHelper.SaveToSheet(dataPage, dataPage.Range["A1"], info, fromworkSheet, workbook);
                            LogHelper.Info("写入结束" + DateTime.Now.ToString("mm:ss fff"));

                            workbook.SaveAs(filePath, Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook, Missing.Value, Missing.Value, false,
                            false, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlExclusive, false, false, Missing.Value, true, Missing.Value);

                            LogHelper.Info("保存excel结束" + DateTime.Now.ToString("mm:ss fff"));


                            return true;



                        }
                        catch (Exception ex)
                        {
                            throw;
                        }
                        finally
                        {
                            if (workbook != null)
                            {
                                HideExcelApplication();
                                // AskToUpdateLinks is set to false on the shared Excel instance
                                // before closing, and it stays that way for later use of the
                                // instance.
                                GenerateDraftToExcel.ExcelApp.AskToUpdateLinks = false;
                                workbook.Close(false);
                                LogHelper.Info("CreateFormulaExcelPaste workbook.Close Finish");
                            }
                        }
                    });
                    // Returning from inside try still runs the finally block, which releases the
                    // write lock.
                    return result;
                }

            }
            catch (Exception e)
            {
                LogHelper.Info(string.Format("CreateTempExcelPaste exception {0}", e));
            }
            finally
            {
                if (ReaderWriterLock.IsWriteLockHeld)
                    ReaderWriterLock.ExitWriteLock();
            }
            return false;
        }


        #endregion

        #region 重复函数


        /// <summary>
        /// Calls getData up to three times and returns the first non-null result. A null result or
        /// an exception uses up one try and costs a 100 ms pause, and the finally block counts
        /// every pass. After three failures, the last result (null or default(T)) is returned and
        /// logged with description. If getData returns null twice and then a value, that value
        /// comes back from the third call.
        /// </summary>
        public static T RetryFunc<T>(Func<T> getData, string description = "")
        {
            T result = default(T);
            int copyPasteretryCount = 3;
            while (copyPasteretryCount > 0)
            {
                try
                {
                    result = getData();
                    if (result != null)
                    {
                        return result;
                    }
                    else
                    {
                        Thread.Sleep(100);
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Info(string.Format("获取失败,剩余重复次数{0} {1} Stace:{2}", copyPasteretryCount, ex.Message, ex.StackTrace));
                    Thread.Sleep(100);
                    continue;
                }
                finally
                {
                    copyPasteretryCount--;
                }
            }
            LogHelper.Info(description + "多次尝试获取获取失败");
            return result;
        }

        /// <summary>
        /// Runs action, then finalAction, until both complete or until tryCount attempts have
        /// thrown, pausing 500 ms after each failure. finalAction is inside the try, so an
        /// exception from it also makes action run again. Exceptions are logged and not rethrown.
        /// </summary>
        public static void RetryAction(Action action, string exMessage = "", Action finalAction = null, Action exceptionAction = null, int sleepTime = 500, int tryCount = 3)
        {
            while (tryCount > 0)
            {
                try
                {
                    action();
                    if (finalAction != null)
                    {
                        finalAction();
                    }
                    break;
                }
                catch (Exception ex)
                {
                    tryCount--;
                    LogHelper.Info(string.Format("{0} 错误,剩余重复次数{1} {2} Stace:{3}", exMessage, tryCount, ex.Message, ex.StackTrace));
                    Thread.Sleep(500);
                    continue;
                }
            }
        }

        #endregion

        #region 验证RangeContent Start End

        /// <summary>
        /// 验证Range是否合法 返回一个正确的Range
        /// </summary>
        /// <param name="pasteRange"></param>
        /// <returns></returns>
        public static bool CheckRange(Microsoft.Office.Interop.Word.Range pasteRange, out Microsoft.Office.Interop.Word.Range matchedRange)
        {
            #region 验证匹配头部和尾部

            // Trims text matched by the add-in's PreregexHelper and EndregexHelper regexes from
            // the start and end of pasteRange. matchedRange starts as pasteRange, so it is set on
            // every return path.
            matchedRange = pasteRange;

            bool result = false;
            if (pasteRange.Start == pasteRange.End)
            {
                return false;
            }

            string text = pasteRange.Text;

            Match preRegMatch = Globals.ThisAddIn.PreregexHelper.Regex.Match(text);

            Match endRegMatch = Globals.ThisAddIn.EndregexHelper.Regex.Match(text);

            // start holds the range length in characters. When the start pattern's match covers
            // the whole text and the end match has the same length, nothing would remain, so the
            // check fails early.
            int start = pasteRange.End - pasteRange.Start;

            if (start == preRegMatch.Length && preRegMatch.Length == endRegMatch.Length)
            {
                return false;
            }

            try
            {
                // Cuts preRegMatch.Length characters off the start and endRegMatch.Length
                // characters off the end: range 100..120 with matches of length 2 and 1 gives
                // 102..119. Only the match lengths are used, not where in the text the matches
                // were found. If this throws, matchedRange keeps pasteRange.
                matchedRange = Globals.ThisAddIn.Application.ActiveDocument.Range(pasteRange.Start + preRegMatch.Length, pasteRange.End - endRegMatch.Length);
            }
            catch (Exception e)
            {
                LogHelper.Info("新增关联时获取新的Range出错");
            }

            // An empty result, for example when the two matches together cover the whole range, is
            // rejected.
            if (matchedRange.Start == matchedRange.End)
            {
                return false;
            }

            #endregion

            return true;
        }

        #endregion

        #region 初始化样式

        /// <summary>
        /// 初始化样式
        /// </summary>
        public static ConfigInfoEntity InitConfigInfo(Microsoft.Office.Interop.Word.Document document, DocumentData temp, bool isNeedReadWord = true)
        {
            // Builds the config for a document. Stored settings come from the document's custom
            // XML: stored distances of 1 or less default to 18 (page) and 12 (text) centimetres,
            // and styles are read when isNeedReadWord is true. Without stored settings, styles are
            // read from the document, the distances are set to 18 and 12, and ChartTableSortType
            // is chosen from the SEQ fields present. With isNeedReadWord false and nothing stored,
            // a fresh entity is returned untouched.
            ConfigInfoEntity configInfo = null;

            LogHelper.Info("InitConfigInfo 开始初始化！");

           
            configInfo = WordConfigerCustomXmlHelper.LoadFromCustomXML(document, null);
            if (configInfo != null)
            {
                try
                {
                    if(configInfo.AlignPageDis <= 1)
                    {
                        configInfo.AlignPageDis = 18;
                    }

                    if (configInfo.AlignTxtDis <= 1)
                    {
                        configInfo.AlignTxtDis = 12;
                    }

                    if (isNeedReadWord)
                    {
                        // A failure in this block is logged, and control falls through to the path
                        // below, which reads styles again.
                        InitStyleInfo(ref configInfo, temp.AllAssociationViewModel);
                    }
                    return configInfo;
                }
                catch (Exception ex)
                {
                    LogHelper.Info(string.Format("InitConfigInfo Exception：{0}", ex));
                }
            }
            else
            {
                configInfo = new ConfigInfoEntity();
            }

            if (isNeedReadWord)
            {

                try
                {

                    #region 读取具体的样式

                    InitStyleInfo(ref configInfo, temp.AllAssociationViewModel);

                    configInfo.AlignPageDis = 18;

                    configInfo.AlignTxtDis = 12;
                    #endregion

                    // Counts distinct SEQ field codes, stopping at two. Two or more give Divide,
                    // exactly one gives Merge, and none leaves the user's detail setting. Codes
                    // are compared as full text, so SEQ 表 \* ARABIC and SEQ 图 \* ARABIC count as
                    // two, and so would two codes for the same counter that differ only in
                    // switches or spacing.
                    var detailSetInfo = CommonHelper.GetDetailSetInfo();
                    Dictionary<string, bool> r = new Dictionary<string, bool>();
                    foreach (Field item in ActiveDoc.Fields)
                    {
                        if (item.Type == WdFieldType.wdFieldSequence)
                        {
                            var key = item.Code.Text;
                            if (!r.ContainsKey(key))
                            {
                                r[key] = true;
                            }
                        }

                        if (r.Count == 2)
                            break;
                    }

                    if (r.Count >= 2)
                    {
                        configInfo.ChartTableSortType = ChartTableSortType.Divide;
                    }
                    else if (r.Count == 1)
                    {
                        configInfo.ChartTableSortType = ChartTableSortType.Merge;
                    }
                    else
                    {
                        configInfo.ChartTableSortType = detailSetInfo.ChartTableSortType;
                    }
                    return configInfo;
                }
                catch (Exception)
                {

                }

                // Reached only when the block above threw. It fills in missing distances and reads
                // styles once more.
                if (configInfo.AlignPageDis == 0)
                {
                    configInfo.AlignPageDis = 18;
                }

                if (configInfo.AlignTxtDis == 0)
                {
                    configInfo.AlignTxtDis = 12;
                }
                InitStyleInfo(ref configInfo, temp.AllAssociationViewModel);
            }

            return configInfo;
        }

        /// <summary>
        /// Reads caption and source styles from one block. A 3x1 block uses rows 1 and 3; a 3x3
        /// block is read left side then right, in columns 1 and 3. GetSeqField assigns only when it
        /// finds a SEQ field, so when the right caption has none, the left caption's code and field
        /// carry over to it. The ref flags record which styles have been captured, so later calls
        /// skip them.
        /// </summary>
        private static void ProcessTable(Microsoft.Office.Interop.Word.Table item, ref ConfigInfoEntity configInfo, ref bool isCHRead, ref bool isTHRead, ref bool isSource)
        {
            int rowCount = item.Rows.Count;
            int columnCount = item.Columns.Count;
            string fieldCode = string.Empty;
            Microsoft.Office.Interop.Word.Field currentField = null;
            if (rowCount == 3)
            {
                if (columnCount == 1)
                {
                    var range = item.Rows[1].Range;
                    GetSeqField(range, ref fieldCode, ref currentField);
                    ProcessFields(range, ref configInfo, currentField, ref isCHRead, ref isTHRead);
                    ProcessSource(item.Rows[3].Range, fieldCode, ref configInfo, ref isSource);
                }
                else if (columnCount == 3)
                {
                    var firstRange = item.Rows[1].Cells[1].Range;
                    GetSeqField(firstRange, ref fieldCode, ref currentField);
                    ProcessFields(firstRange, ref configInfo, currentField, ref isCHRead, ref isTHRead);
                    ProcessSource(item.Rows[3].Cells[1].Range, fieldCode, ref configInfo, ref isSource);

                    var secondRange = item.Rows[1].Cells[3].Range;
                    GetSeqField(secondRange, ref fieldCode, ref currentField);
                    ProcessFields(secondRange, ref configInfo, currentField, ref isCHRead, ref isTHRead);
                    ProcessSource(item.Rows[3].Cells[3].Range, fieldCode, ref configInfo, ref isSource);
                }
            }
        }

        /// <summary>
        /// Takes the first SEQ field in the range and its code text. Both outputs stay unchanged
        /// when the range has no SEQ field.
        /// </summary>
        private static void GetSeqField(Microsoft.Office.Interop.Word.Range range, ref string fieldCode, ref Microsoft.Office.Interop.Word.Field tfield)
        {
            var fields = range.Fields;
            if (fields != null)
            {
                foreach (Microsoft.Office.Interop.Word.Field field in fields)
                {
                    if (field.Type == WdFieldType.wdFieldSequence)
                    {
                        fieldCode = field.Code.Text;
                        tfield = field;
                        LogHelper.Info("解析正文三段式文档中的递增域序号字段[" + fieldCode + "]");
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 解析正文三段式文档中的域
        /// </summary>
        /// <param name="range"></param>
        /// <param name="configInfo"></param>
        private static void ProcessFields(Microsoft.Office.Interop.Word.Range range, ref ConfigInfoEntity configInfo, Microsoft.Office.Interop.Word.Field field, ref bool isCHRead, ref bool isTHRead)
        {
            // There is nothing to read without a field, and nothing left to read once both the
            // chart and table head styles are captured.
            if (field == null)
                return;

            if (isCHRead & isTHRead)
            {
                return;
            }

            GetStyleInfo(field, range, ref configInfo, ref isCHRead, ref isTHRead);
        }

        /// <summary>
        /// 解析正文三段式文档中的数据尾注
        /// </summary>
        /// <param name="range"></param>
        /// <param name="configInfo"></param>
        private static void ProcessSource(Microsoft.Office.Interop.Word.Range range, string fieldCode, ref ConfigInfoEntity configInfo, ref bool isSource)
        {
            // The source row has no field of its own, so the caption's field code decides whether
            // its style is a chart source or a table source. Only the first chart source is kept.
            if (string.IsNullOrEmpty(fieldCode))
                return;

            if (!isSource)
            {
                GetStyleInfo(fieldCode, range, ref configInfo, ref isSource);
            }
        }

        /// <summary>
        /// Shows a message box synchronously on the dispatcher thread, so it can be called from any
        /// thread. The active Word window is wrapped in WordWindow and used as the owner.
        /// </summary>
        public static void ShowHandleWordMessageBox(string message, string title = "提示", System.Windows.Forms.MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.OK)
        {
            Globals.Dispatcher.Invoke(new Action(() =>
            {
                Microsoft.Office.Interop.Word.Window activeWindow = Globals.ThisAddIn.Application.ActiveWindow;
                WordWindow win = new WordWindow(activeWindow);
                System.Windows.Forms.MessageBox.Show(win, message, title);
            }));
        }

        /// <summary>
        /// 初始化样式
        /// </summary>
        public static void InitStyleInfo(ref ConfigInfoEntity configInfo, AllAssociationViewModel associationViewModel)
        {
            // Fills configInfo's head and source styles from the document in stages, stopping
            // early once the chart head, table head and source styles are all captured. The stages
            // are: the table head from any SEQ field with a table prefix; the first three-part
            // association in associationViewModel; up to SEARCHMAXCOUNT document tables; and
            // finally the chart head from any chart-prefixed SEQ field. Labels are reset first, so
            // a style that is not found shows only its label.
            try
            {
                if (configInfo.ChartHeadStyle == null)
                {
                    configInfo.ChartHeadStyle = new ChartTableStyle();
                }
                if (configInfo.TableHeadStyle == null)
                {
                    configInfo.TableHeadStyle = new ChartTableStyle();
                }
                if (configInfo.SourceStyle == null)
                {
                    configInfo.SourceStyle = new ChartTableStyle();
                }
                if (configInfo.TempStyle == null)
                {
                    configInfo.TempStyle = new ChartTableStyle();
                }
                configInfo.ChartHeadStyle.StyleDesc = "图题：";
                configInfo.TableHeadStyle.StyleDesc = "表题：";
                configInfo.SourceStyle.StyleDesc = "数据尾注：";


                string fieldCode = string.Empty;
                try
                {
                    if (configInfo.ChartHeadStyle == null)
                    {
                        configInfo.ChartHeadStyle = new ChartTableStyle();
                    }
                    if (configInfo.TableHeadStyle == null)
                    {
                        configInfo.TableHeadStyle = new ChartTableStyle();
                    }
                    if (configInfo.SourceStyle == null)
                    {
                        configInfo.SourceStyle = new ChartTableStyle();
                    }
                    if (configInfo.TempStyle == null)
                    {
                        configInfo.TempStyle = new ChartTableStyle();
                    }
                    Microsoft.Office.Interop.Word.Style tStyle = null;
                    Microsoft.Office.Interop.Word.Fields fields = null;
                    Microsoft.Office.Interop.Word.Range range = null;
                    int m = 0, max = 20;
                    bool isRow1CHRead = false;
                    bool isRow1THRead = false;
                    bool isSource = false;

                    #region 读取活动文档的三段式域

                    // Only the table head is taken here, from the paragraph style of the first SEQ
                    // field whose code contains the table character. The combined prefix contains
                    // that character too, so it also matches.
                    foreach (Microsoft.Office.Interop.Word.Field field in ActiveDoc.Fields)
                    {
                        if (field.Type == WdFieldType.wdFieldSequence)
                        {
                            fieldCode = field.Code.Text;

                            try
                            {
                                if (fieldCode.Contains("图表") || fieldCode.Contains("表"))
                                {
                                    tStyle = field.Code.Paragraphs.Style;
                                    configInfo.TableHeadStyle.StyleDesc = GetStyleDesc(tStyle, StyleType.TableHead);
                                    configInfo.TableHeadStyle.StyleName = tStyle.NameLocal;
                                    isRow1THRead = true;
                                    LogHelper.Info("表样式信息，来自域读取，样式名称：" + configInfo.TableHeadStyle.StyleName + ", 样式描述：" + configInfo.TableHeadStyle.StyleDesc);
                                }

                            }
                            catch (Exception ex)
                            {
                            }

                            if (isRow1THRead)
                                break;
                        }
                    }
                    #endregion

                    #region 从当前文档第一个三段式读取
                    // The first association flagged IsThreeTableType is tried before any tables
                    // are scanned. Its bookmark sits in the content row, so GetRangeTopTable(1)
                    // climbs to the block table.
                    if (associationViewModel.AllAssociation.Count()>0)
                    {
                        var associateEntityItem = associationViewModel.AllAssociation.FirstOrDefault(x=>x.IsThreeTableType);

                        if (associateEntityItem != null)
                        {
                            var curTable = associateEntityItem.BKRange.GetRangeTopTable(1);

                            if (curTable != null)
                            {
                                ProcessTable(curTable, ref configInfo, ref isRow1CHRead, ref isRow1THRead, ref isSource);
                                LogHelper.Info(" 从第一个三段式底稿关联中进行样式读取！");
                                if (isRow1CHRead && isRow1THRead && isSource)
                                {
                                    LogHelper.Info(" 从第一个三段式底稿关联中进行样式读取成功！");
                                    // Returns early, which skips the TempStyle fallback and the
                                    // final field scan.
                                    return;
                                }
                            }
                                
                            
                        }
                    }
                    #endregion

                    #region 从当前文档三段式中读取

                    int i = 1;
                    LogHelper.Info(string.Format(" 当前文档表格总数:{0}", ActiveDoc.Tables.Count));
                    foreach (Microsoft.Office.Interop.Word.Table item in ActiveDoc.Tables)
                    {
                        try
                        {
                            // i starts at 1 and is tested before it is incremented, so tables 1 to
                            // 20 are processed and the 21st stops the scan.
                            if (i++ > SEARCHMAXCOUNT)
                            {
                                LogHelper.Info(" 超过最大检索范围 不再继续检索表格");
                                break;
                            }

                            // Tables that are not blocks, and whose enclosing table is not a block
                            // either, are skipped.
                            var temp = GetRangeTopFirstFieldTable(item.Range, true);
                            if (temp == null)
                                continue;
                                     
                            // 解析正文
                            ProcessTable(temp.CurrentTable, ref configInfo, ref isRow1CHRead, ref isRow1THRead, ref isSource);

                            if (isRow1CHRead && isRow1THRead && isSource)
                                break;
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Info(string.Format("GetChartTableStyle Exception: {0}", ex));
                        }
                    }

                    // A table block's source row style was stored in TempStyle. When no chart
                    // block supplied a source style, that one is used.
                    if (!isSource && (configInfo.TempStyle != null && !string.IsNullOrEmpty(configInfo.TempStyle.StyleDesc)))
                    {
                        configInfo.SourceStyle = configInfo.TempStyle;
                        LogHelper.Info("数据尾注样式信息，来自表的临时样式，样式名称：" + configInfo.SourceStyle.StyleName + ", 样式描述：" + configInfo.SourceStyle.StyleDesc);
                    }

                    #endregion

                    // The chart head is still missing, so it is taken from the first field whose
                    // code contains SEQ and a chart character.
                    if (!isRow1CHRead)
                    {
                        foreach (Microsoft.Office.Interop.Word.Field field in ActiveDoc.Fields)
                        {
                            fieldCode = field.Code.Text;
                            try
                            {
                                if (fieldCode == null || !fieldCode.ToUpper().Contains("SEQ"))
                                {
                                    continue;
                                }
                                if (fieldCode.Contains("图表") || fieldCode.Contains("图"))
                                {
                                    tStyle = field.Code.Paragraphs.Style;
                                    configInfo.ChartHeadStyle.StyleDesc = GetStyleDesc(tStyle, StyleType.ChartHead);
                                    configInfo.ChartHeadStyle.StyleName = tStyle.NameLocal;
                                    isRow1CHRead = true;
                                    LogHelper.Info("图样式信息，来自域读取，样式名称：" + configInfo.ChartHeadStyle.StyleName + ", 样式描述：" + configInfo.ChartHeadStyle.StyleDesc);
                                }
                            }
                            catch (Exception ex)
                            {
                            }

                            if (isRow1CHRead)
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Info(string.Format("InitStyleInfo Exception: {0}", ex));
                }

            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("InitStyleInfo Exception: {0}", ex));
            }
        }

        /// <summary>
        /// 获取文档id 
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        public static string DocUid(this Microsoft.Office.Interop.Word.Document document)
        {
            // Concatenates the full path and DocID with no separator.
            string docUid = string.Empty;
            docUid = document.FullName + document.DocID;

            return docUid;
        }

        public static void WriteCustomDocumentPropertiy(Microsoft.Office.Interop.Word.Document document, string info)
        {
        }


        /// <summary>
        /// 主线程执行
        /// </summary>
        /// <param name="action"></param>
        public static void SendAction(Action action)
        {
            // Runs action synchronously on the dispatcher thread, up to three times. An exception
            // from action comes back through Invoke and is logged. The pauses after the first,
            // second and third failures are 1, 2 and 3 s, so three failures take about 6 s before
            // the method returns normally.
            int tryCount = 1;
            int maxCount = 3;
            bool isfinish = false;
            do
            {
                try
                {
                    Globals.Dispatcher.Invoke(() =>
                    {
                        action();
                    });

                    isfinish = true;
                }
                catch (Exception ex)
                {
                    LogHelper.Info(string.Format("SendAction tryCount: {0} Exception：{1}", tryCount, ex));
                }

                if (!isfinish)
                {
                    Thread.Sleep(tryCount * 1000);
                }

                tryCount++;

            }
            while (!isfinish && tryCount <= maxCount);
        }


        /// <summary>
        /// 主线程执行
        /// </summary>
        /// <param name="action"></param>
        public static void SendAction(Action action, int tryCount)
        {
            // Variant with a caller-chosen attempt count and a fixed 1 s pause after each failure.
            // The do-while still runs action once when tryCount is 0 or negative.
            bool isfinish = false;
            do
            {
                try
                {
                    Globals.Dispatcher.Invoke(() =>
                    {
                        action();
                    });

                    isfinish = true;
                }
                catch (Exception ex)
                {
                    LogHelper.Info(string.Format("SendAction tryCount: {0} Exception：{1}", tryCount, ex));
                }

                if (!isfinish)
                {
                    Thread.Sleep(1000);
                }

                tryCount--;

            }
            while (!isfinish && tryCount>0);
        }

        /// <summary>
        /// 尝试三次执行
        /// </summary>
        /// <param name="action"></param>
        public static void TryAction(Action action)
        {
            // Same retry pattern as SendAction, but on the calling thread: up to three attempts,
            // with pauses of 1, 2 and 3 s after failures. Exceptions are logged, not rethrown.
            int tryCount = 1;
            int maxCount = 3;
            bool isfinish = false;
            do
            {
                try
                {
                    action();
                    isfinish = true;
                }
                catch (Exception ex)
                {
                    LogHelper.Info(string.Format("TryAction tryCount: {0} Exception：{1}", tryCount, ex));
                }

                if (!isfinish)
                {
                    Thread.Sleep(tryCount * 1000);
                }

                tryCount++;

            }
            while (!isfinish && tryCount <= maxCount);
        }


        /// <summary>
        /// Makes a single attempt; any exception is logged and swallowed.
        /// </summary>
        public static void TryActionOnce(Action action)
        {
          
            try
            {
                action();
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("TryActionOnce Exception：{0}", ex));
            
            }
        }

        /// <summary>
        /// 主线程执行
        /// </summary>
        /// <param name="action"></param>
        public static void PostAction(Action action)
        {
            // BeginInvoke only queues the action and returns, so the retries cover only a failure
            // to queue it. An exception thrown later by action itself is not seen here.
            int tryCount = 1;
            int maxCount = 3;
            bool isfinish = false;
            do
            {
                try
                {
                    Globals.Dispatcher.BeginInvoke(action);

                    isfinish = true;
                }
                catch (Exception ex)
                {
                    LogHelper.Info(string.Format("PostAction tryCount: {0} Exception：{1}", tryCount, ex));
                }

                if (!isfinish)
                {
                    Thread.Sleep(tryCount * 1000);
                }

                tryCount++;
            }
            while (!isfinish && tryCount <= maxCount);
        }

        /// <summary>
        /// 文档是否只读
        /// </summary>
        /// <returns></returns>
        public static Boolean IsReadOnly()
        {
            // Returns false when the document is writable or when reading ActiveDoc throws.
            Boolean isR = false;
            try
            {
                isR = ActiveDoc.ReadOnly;
            }
            catch (Exception)
            {
            }
            return isR;
        }

        /// <summary>
        /// 获取所有活动对象
        /// </summary>
        /// <returns></returns>
        public static Hashtable GetRunningObjectTable()
        {
            // Walks the system Running Object Table one moniker at a time while Next returns 0,
            // keying each object by its display name; for a file-based Excel workbook that name is
            // its path. Entries with the same display name overwrite each other.
            Hashtable result = new Hashtable();
            int numFetched;
            UCOMIRunningObjectTable runningObjectTable;
            UCOMIEnumMoniker monikerEnumerator;
            UCOMIMoniker[] monikers = new UCOMIMoniker[1];

            GetRunningObjectTable(0, out runningObjectTable);
            runningObjectTable.EnumRunning(out monikerEnumerator);
            monikerEnumerator.Reset();

            while (monikerEnumerator.Next(1, monikers, out numFetched) == 0)
            {
                UCOMIBindCtx ctx;
                CreateBindCtx(0, out ctx);

                string runningObjectName;
                monikers[0].GetDisplayName(ctx, null, out runningObjectName);

                object runningObjectVal;
                runningObjectTable.GetObject(monikers[0], out runningObjectVal);

                result[runningObjectName] = runningObjectVal;
            }

            return result;
        }

        /// <summary>
        /// 查询所有的excel/ide
        /// </summary>
        /// <returns></returns>
        public static Hashtable GetIDEInstances(string name)
        {
            // Keeps only entries whose display name contains name, ignoring case, and stores them
            // under the lower-cased, trimmed name. When two entries collapse to the same key, the
            // later one replaces the earlier only if the earlier casts to a non-null Workbook; if
            // the cast fails, the earlier entry is kept.
            Hashtable result = new Hashtable();
            Hashtable runningObjects = GetRunningObjectTable();
            IDictionaryEnumerator rotEnumerator = runningObjects.GetEnumerator();
            while (rotEnumerator.MoveNext())
            {
                string candidateName = (string)rotEnumerator.Key;

                if(string.IsNullOrEmpty(candidateName))
                {
                    continue;
                }

                candidateName =candidateName.ToLower().Trim();

                if (!candidateName.ToLower().Contains(name.ToLower()))
                {
                    Console.WriteLine("candidateName : " + candidateName);
                    continue;
                }

                try
                {
                    if (result.ContainsKey(candidateName))
                    {
                        try
                        {
                            Microsoft.Office.Interop.Excel.Workbook wk = (Microsoft.Office.Interop.Excel.Workbook)result[candidateName];
                            if (wk != null)
                            {
                                result[candidateName] = rotEnumerator.Value;
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    else
                    {
                        result[candidateName] = rotEnumerator.Value;
                    }
                }
                catch { }
            }

            return result;
        }

        /// <summary>
        /// Returns a visible Excel Application. It first tries the instance registered as the
        /// active Excel object, then the Application of the first Running Object Table entry that
        /// is a Workbook in a visible instance. Entries that are not workbooks throw on the cast
        /// and are skipped. Returns null when nothing visible is found.
        /// </summary>
        public static Microsoft.Office.Interop.Excel.Application GetVisibleExcel()
        {
           
            Microsoft.Office.Interop.Excel.Application app = null;


            try
            {
                app = (Microsoft.Office.Interop.Excel.Application)Marshal.GetActiveObject("Excel.Application");
            }
            catch (Exception ex)
            {

            }


            if (app != null && app.Visible)
            {
                return app;
            }

            Hashtable iDEInstances = new Hashtable();
            Hashtable runningObjects = GetRunningObjectTable();
            IDictionaryEnumerator rotEnumerator = runningObjects.GetEnumerator();
            while (rotEnumerator.MoveNext())
            {
                string candidateName = (string)rotEnumerator.Key;

                if (string.IsNullOrEmpty(candidateName))
                {
                    continue;
                }
                try
                {
                    Microsoft.Office.Interop.Excel.Workbook excelDocument = (Microsoft.Office.Interop.Excel.Workbook)rotEnumerator.Value;
                    if (excelDocument.Application.Visible)
                    {
                        return app = excelDocument.Application;
                    }
                }
                catch
                {
                }

            }

            return null;
        }

        /// <summary>
        /// Finds the open workbook for filePath and its Excel Application. The active Excel
        /// instance is checked first: a case-insensitive full-path match wins at once; otherwise
        /// workbooks whose name contains filePath are collected and the alphabetically first is
        /// used. If none matches, the reference to the active instance is released and
        /// GetWorkbookFromOLE searches the Running Object Table, up to three times. When asking for
        /// the active instance fails with UnAvailableErrorCode, isSpescialError is set and null is
        /// returned.
        /// </summary>
        public static Microsoft.Office.Interop.Excel.Application GetExitsExcelApplication (string filePath, out Microsoft.Office.Interop.Excel.Workbook curWorkbook, out bool isSpescialError)
        {
            curWorkbook = null;
            isSpescialError = false;
            Microsoft.Office.Interop.Excel.Application result = null;

            if (!string.IsNullOrEmpty(filePath))
            {
                try
                {
                    //获取当前excel/ide
                    filePath = filePath.ToLower().Trim();
                    result = (Microsoft.Office.Interop.Excel.Application)Marshal.GetActiveObject("Excel.Application");
                    string wkkey = string.Empty;

                    Dictionary<string,Microsoft.Office.Interop.Excel.Workbook> tmpMatch = new Dictionary<string, Microsoft.Office.Interop.Excel.Workbook>();
                    if (result != null && result.Workbooks != null)
                    {
                        foreach (Microsoft.Office.Interop.Excel.Workbook wk in result.Workbooks)
                        {
                            string name = wk.Name;
                            string path = wk.Path;
                            // Path.Combine of Path and Name rebuilds the full path. A workbook in
                            // D:\Data named Book.xlsx gives d:\data\book.xlsx after lower-casing,
                            // which equals a filePath of D:\Data\Book.xlsx.
                            wkkey = Path.Combine(path, name);

                            wkkey = wkkey.ToLower().Trim();

                            if (wkkey.Equals(filePath))
                            {
                                curWorkbook = wk;
                                break;
                            }
                            else if (name.Contains(filePath))
                            {
                                tmpMatch.Add(name,wk);
                            }
                        }
                        //如果为空就通过名称匹配
                        if (curWorkbook == null && tmpMatch.Count() > 0)
                        {
                            // Sorting by name makes the choice among several partial matches
                            // stable.
                            curWorkbook = tmpMatch.OrderBy(x => x.Key).First().Value;
                            tmpMatch.Clear();
                        }
                    }
                }
                catch (COMException comEx)
                {
                    // Any other COMException or error falls through to the Running Object Table
                    // search below.
                    if (comEx.ErrorCode == UnAvailableErrorCode)
                    {
                        isSpescialError = true;
                        return null;
                    }
                }
                catch (Exception ex)
                {
                }

                if (curWorkbook == null)
                {
                    if (result != null)
                    {
                        // Drops this reference to the active instance before the wider search, and
                        // result is reset so a failed search returns null.
                        int i = Marshal.ReleaseComObject(result);
                        LogHelper.Info("Active Excel.Application don't find " + filePath + " WorkBook");
                        result = null;
                    }
                    else
                    {
                        LogHelper.Info("Active Excel.Application is null!");
                    }

                    //遍历查找
                    Microsoft.Office.Interop.Excel.Workbook foundWorkbook = null;

                    // RetryFunc repeats while the returned Application is null. foundWorkbook is
                    // captured by the lambda and holds the workbook from the last attempt.
                    result= RetryFunc( ()=>
                    {
                        return GetWorkbookFromOLE(filePath, out foundWorkbook);

                    },"从非第一级Application查找");
                  
                    curWorkbook = foundWorkbook;


                }

            }

            return result;
        }
         

        /// <summary>
        /// 搜索Excel
        /// </summary>
        /// <param name="hwnd"></param>
        /// <returns></returns>
        public static Microsoft.Office.Interop.Excel.Application SearchExcelByHwnd(int hwnd)
        {
            // Create an enumerator for window handles
            FindWindowEnumerator fe = new FindWindowEnumerator("XLMAIN");
            // Start timing...
            System.DateTime start = System.DateTime.Now;
            // Retrieve window handles in a separate thread.
            IntPtr[] results = fe.EnumerateWindows(1000);

            // Goes through the top-level Excel main windows (class XLMAIN) and returns the
            // Application whose active workbook's Application.Hwnd equals hwnd. Instances without
            // an active workbook are skipped, and null is returned when no window matches.
            foreach (IntPtr hWnd in results)
            {
                object xlApp = ExcelApplicationWindow.GetApplicationProxyFromHandle(hWnd);
                if (xlApp != null)
                {
                    Microsoft.Office.Interop.Excel.Application matchApp = xlApp as Microsoft.Office.Interop.Excel.Application;
                    Microsoft.Office.Interop.Excel.Workbook tmp = matchApp.ActiveWorkbook;
                    if (tmp != null && tmp.Application.Hwnd == hwnd)
                    {
                        return matchApp;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 搜索Excel
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Microsoft.Office.Interop.Excel.Workbook SearchExcelByName(string name)
        {
            // Returns the first workbook named name found in any Excel main window's Application.
            // DoSomething keeps retrying to get each window's Application proxy while Excel
            // reports busy. A missing workbook makes the Workbooks indexer throw, and the next
            // window is tried. Any other failure is logged and gives null.
            try
            {
                // Create an enumerator for window handles
                FindWindowEnumerator fe = new FindWindowEnumerator("XLMAIN");
                // Start timing...
                System.DateTime start = System.DateTime.Now;
                // Retrieve window handles in a separate thread.
                IntPtr[] results = fe.EnumerateWindows(1000);

                foreach (IntPtr hWnd in results)
                {
                    object r = DoSomething(() => ExcelApplicationWindow.GetApplicationProxyFromHandle(hWnd));


                    if (r != null)
                    {
                        Microsoft.Office.Interop.Excel.Application matchApp = r as Microsoft.Office.Interop.Excel.Application;

                        if (matchApp != null)
                        {
                            Microsoft.Office.Interop.Excel.Workbook tmp =null;
                            try
                            {
                                tmp = matchApp.Workbooks[name];

                            }
                            catch (Exception ex)
                            {
                            }

                            if (tmp != null )
                            {
                                return tmp;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("通过" + name + " 查找工作簿抛出异常!");
                return null;
                
            }

            return null;
        }

        /// <summary>
        /// Runs operation up to three times. A COMException that IsBusyException recognises causes
        /// a 1 s wait and a retry; any other exception is rethrown at once. After three busy
        /// results, default(T) is returned.
        /// </summary>
        public static T DoSomething<T>(Func<T> operation)
        {
            int tryCount;

            T result;

            for (tryCount = 0; tryCount < 3; tryCount++)
            {
                try
                {
                    /* THE AUTOMATION CALL THAT WILL RISE AN EXCEPTION                */

                    result = operation();
                }
                catch (COMException ex)
                {
                    if (!IsBusyException(ex))
                    {
                        LogHelper.Info("Other Exception");
                        throw;
                    }

                    /* If the COMException was thrown because the server is busy, then try the * call again after one second. */

                    LogHelper.Info("DoSomeAction retry By 呼叫方拒绝");
                    LogHelper.Error(ex.StackTrace??"");
 
                    Thread.Sleep(1000);
                    continue;
                }
                catch
                {
                    throw;
                }

                return result;
            }

            return default(T); //If we get here, then the server was busy.
        }


        /// <summary>
        /// Matches HResult against the two busy codes defined at the top of the class.
        /// </summary>
        private static bool IsBusyException(COMException ex)
        {
            if (ex.HResult == CallFailedExceptionResult || ex.HResult == ComBusyExceptionResult)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Single-pass version of GetExitsExcelApplication. In the active instance it takes the
        /// first workbook, in enumeration order, whose full path equals filePath or whose name
        /// contains it. All errors are swallowed, and the Running Object Table is searched once
        /// without retry. callName defaults to the calling member's name through CallerMemberName
        /// and appears only in the log.
        /// </summary>
        public static Microsoft.Office.Interop.Excel.Application GetExitsExcelApplicationOnlyOnce(string filePath, out Microsoft.Office.Interop.Excel.Workbook curWorkbook, [CallerMemberName] string callName = "")
        {
            Microsoft.Office.Interop.Excel.Application result = null;
            curWorkbook = null;
            LogHelper.Info($"{callName}:GetExitsExcelApplicationOnlyOnce [ThreadId:{Thread.CurrentThread.ManagedThreadId}] 开始!");
            if (!string.IsNullOrEmpty(filePath))
            {
                try
                {
                    //获取当前excel/ide
                    filePath = filePath.ToLower().Trim();
                    result = (Microsoft.Office.Interop.Excel.Application)Marshal.GetActiveObject("Excel.Application");
                    string wkkey = string.Empty;
                    if (result != null && result.Workbooks != null)
                    {
                        foreach (Microsoft.Office.Interop.Excel.Workbook wk in result.Workbooks)
                        {
                            string name = wk.Name;
                            string path = wk.Path;
                            wkkey = Path.Combine(path, name);

                            wkkey = wkkey.ToLower().Trim();

                            if (wkkey.Equals(filePath) ||name.Contains(filePath))
                            {
                                curWorkbook = wk;
                                break;
                            }
                              
                        }


                    }
                }
                catch (Exception ex)
                {

                }

                if (curWorkbook == null)
                {
                    if (result != null)
                    {
                        int i = Marshal.ReleaseComObject(result);
                        LogHelper.Info("Active Excel.Application don't find " + filePath + " WorkBook");
                        result = null;
                    }
                    else
                    {
                        LogHelper.Info("Active Excel.Application is null!");
                    }

                    //遍历查找
                    Microsoft.Office.Interop.Excel.Workbook foundWorkbook = null;
                    LogHelper.Info("Begin Find Workbook[" + filePath + "] !");
                    result = GetWorkbookFromOLE(filePath, out foundWorkbook);

                    curWorkbook = foundWorkbook;
                }

            }

            LogHelper.Info($"GetExitsExcelApplicationOnlyOnce [ThreadId:{Thread.CurrentThread.ManagedThreadId}] 结束!");

            return result;
        }

        /// <summary>
        /// Opens the file for reading to test whether another process holds it. Only an exception
        /// whose message contains the given sharing-violation phrase counts as open. Any other
        /// exception is logged and reports false, as does a missing file.
        /// </summary>
        public static bool IsExitsExcelOpen(string filePath)
        {
            var result = false;
            if (File.Exists(filePath))
            {
                try
                {
                    using (StreamReader sr = new StreamReader(filePath))
                    {
                        result = false;
                        sr.Close();
                    }
                }
                catch (Exception ex)
                {
                    if (ex.Message.Contains("正由另一进程使用，因此该进程无法访问此文件"))
                    {
                        result = true;
                    }
                    else
                    {
                        LogHelper.Error("IsExitsExcelOpen", ex);
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// 通过OLE查找Workbook
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="curWorkbook"></param>
        /// <returns></returns>
        static Microsoft.Office.Interop.Excel.Application GetWorkbookFromOLE(string filePath, out Microsoft.Office.Interop.Excel.Workbook curWorkbook)
        {
            //获取当前excel/ide
            Hashtable hash = GetIDEInstances(filePath);
            // The deciding key is the last entry, in enumeration order, whose name contains
            // filePath. Its value must cast to a Workbook, otherwise both outputs end up null.
            // GetIDEInstances lower-cases its keys, so filePath must already be lower-case to
            // match, as GetExitsExcelApplication makes it.
            string key = filePath;
            bool isCon = false;

            Microsoft.Office.Interop.Excel.Application result = null;
            curWorkbook = null;
            if (hash != null)
            {
                if (hash.Values != null)
                {
                    foreach (DictionaryEntry item in hash)
                    {
                        string ckey = item.Key as string;
                        if (ckey != null && ckey.Contains(filePath))
                        {
                            key = ckey;
                            isCon = true;
                        }
                    }

                    if (isCon)
                    {
                        try
                        {
                            curWorkbook = (Microsoft.Office.Interop.Excel.Workbook)hash[key];
                            result = curWorkbook.Application;
                            LogHelper.Info("Workbook " + filePath + " Find ");
                        }
                        catch (Exception ex)
                        {
                            curWorkbook = null;
                            result = null;
                        }
                    }
                }

            }


            return result;
        }

        /// <summary>
        /// 获取样式名称
        /// </summary>
        /// <param name="styleType"></param>
        /// <returns></returns>
        public static string GetStyleName(StyleType styleType)
        {
            // Label text used at the start of style descriptions; unknown types fall back to the
            // chart head label.
            switch (styleType)
            {
                case StyleType.ChartHead:
                    return "图题";
                case StyleType.TableHead:
                    return "表题";
                case StyleType.Source:
                    return "数据尾注";
                default:
                    return "图题";
            }
        }

        /// <summary>
        /// 显示word dialog 中的某个dialog
        /// </summary>
        /// <param name="wdWordDialog"></param>
        public static void ShowWordFrom(WdWordDialog wdWordDialog)
        {
            // Shows a built-in Word dialog modally, through Dispatcher.Invoke when called off the
            // UI thread. Any error is swallowed.
            if (!IsUiThread())
            {
                Globals.Dispatcher.Invoke(() =>
                {

                    try
                    {
                        WordApp.Dialogs[wdWordDialog].Show();
                    }
                    catch (Exception ex)
                    {
                    }

                });
                return;
            }

            try
            {
                WordApp.Dialogs[wdWordDialog].Show();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds a one-line description: the label and a full-width colon, then the local style
        /// name, font name, font size and style description, separated by full-width semicolons,
        /// with line breaks removed from the description. If reading the description fails, the
        /// text ends with three dots after the size instead.
        /// </summary>
        public static string GetStyleDesc(Microsoft.Office.Interop.Word.Style style, StyleType styleType)
        {
            string desc = string.Empty;

            try
            {
                desc = GetStyleName(styleType) + "：" + style.NameLocal + "；" + style.Font.Name + "；" + style.Font.Size + "；" + style.Description.Replace("\r", "").Replace("\n", "");
            }
            catch (Exception ex)
            {
                desc = GetStyleName(styleType) + "：" + style.NameLocal + "；" + style.Font.Name + "；" + style.Font.Size + "...";
            }

            return desc;
        }

        /// <summary>
        /// Captures a caption style from a title range. A style whose local name contains the
        /// character 网 is replaced by the paragraph style. The SEQ field code decides the target.
        /// The combined prefix sets the chart head, passes TableHeadStyle to ChartHeadStyle.Copy,
        /// relabels TableHeadStyle's description with the table label, and marks both as read. The
        /// chart prefix sets only the chart head and the table prefix only the table head, and each
        /// of those two branches is skipped once its style has been read.
        /// </summary>
        private static void GetStyleInfo(Microsoft.Office.Interop.Word.Field field, Microsoft.Office.Interop.Word.Range range, ref ConfigInfoEntity configInfo, ref bool isCHRead, ref bool isTHRead)
        {
            try
            {
                string fieldCode = field.Code.Text;
                Microsoft.Office.Interop.Word.Style tStyle = range.get_Style();
                if (tStyle != null && tStyle.NameLocal.Contains("网"))
                    tStyle = range.Paragraphs.Style;

                if (tStyle != null && !string.IsNullOrEmpty(fieldCode) && fieldCode.ToUpper().Contains("SEQ"))
                {
                    // The combined prefix contains the chart character, so it has to be tested
                    // before the chart-only branch.
                    if (fieldCode.Contains("图表"))
                    {
                        configInfo.ChartHeadStyle.StyleDesc = GetStyleDesc(tStyle, StyleType.ChartHead);
                        configInfo.ChartHeadStyle.StyleName = tStyle.NameLocal;
                        configInfo.ChartHeadStyle.Bold = range.Font.Bold;
                        configInfo.ChartHeadStyle.FontSize = range.Font.Size;
                        configInfo.ChartHeadStyle.FontColor = range.Font.Color;
                        configInfo.ChartHeadStyle.FontName = range.Font.Name;
                        configInfo.ChartHeadStyle.Copy(configInfo.TableHeadStyle);
                        configInfo.TableHeadStyle.StyleDesc = GetStyleDesc(tStyle, StyleType.TableHead);
                        isCHRead = true;
                        isTHRead = true;
                        LogHelper.Info("图表样式信息，样式名称：" + configInfo.ChartHeadStyle.StyleName + ", 样式描述：" + configInfo.ChartHeadStyle.StyleDesc);
                    }
                    else if (fieldCode.Contains("图"))
                    {
                        if (isCHRead)
                            return;

                        configInfo.ChartHeadStyle.StyleDesc = GetStyleDesc(tStyle, StyleType.ChartHead);
                        configInfo.ChartHeadStyle.StyleName = tStyle.NameLocal;
                        configInfo.ChartHeadStyle.Bold = range.Font.Bold;
                        configInfo.ChartHeadStyle.FontSize = range.Font.Size;
                        configInfo.ChartHeadStyle.FontColor = range.Font.Color;
                        configInfo.ChartHeadStyle.FontName = range.Font.Name;
                        isCHRead = true;
                        LogHelper.Info("图样式信息，样式名称：" + configInfo.ChartHeadStyle.StyleName + ", 样式描述：" + configInfo.ChartHeadStyle.StyleDesc);
                    }
                    else if (fieldCode.Contains("表"))
                    {
                        if (isTHRead)
                            return;

                        configInfo.TableHeadStyle.StyleDesc = GetStyleDesc(tStyle, StyleType.ChartHead);
                        configInfo.TableHeadStyle.StyleName = tStyle.NameLocal;
                        configInfo.TableHeadStyle.Bold = range.Font.Bold;
                        configInfo.TableHeadStyle.FontSize = range.Font.Size;
                        configInfo.TableHeadStyle.FontColor = range.Font.Color;
                        configInfo.TableHeadStyle.FontName = range.Font.Name;
                        isTHRead = true;
                        LogHelper.Info("表样式信息，样式名称：" + configInfo.TableHeadStyle.StyleName + ", 样式描述：" + configInfo.TableHeadStyle.StyleDesc);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("GetStyleInfo Exception：{0}" ,ex));
            }
        }

        /// <summary>
        /// Captures the source row's style. When the caption's SEQ code has a chart character
        /// (combined or chart prefix), the style goes to SourceStyle and isSource is set. A
        /// table-only code stores it in TempStyle without setting isSource, so InitStyleInfo can
        /// fall back to it.
        /// </summary>
        private static void GetStyleInfo(string fieldCode, Microsoft.Office.Interop.Word.Range range, ref ConfigInfoEntity configInfo, ref bool isSource)
        {
            try
            {
                Microsoft.Office.Interop.Word.Style tStyle = range.get_Style();
                if (tStyle.NameLocal.Contains("网"))
                    tStyle = range.Paragraphs.Style;
                if (tStyle != null && !string.IsNullOrEmpty(fieldCode) && fieldCode.ToUpper().Contains("SEQ"))
                {
                    if (fieldCode.Contains("图表") || fieldCode.Contains("图"))
                    {
                        // 解析尾注
                        configInfo.SourceStyle.StyleDesc = GetStyleDesc(tStyle, StyleType.Source);
                        configInfo.SourceStyle.StyleName = tStyle.NameLocal;
                        configInfo.SourceStyle.Bold = range.Font.Bold;
                        configInfo.SourceStyle.FontSize = range.Font.Size;
                        configInfo.SourceStyle.FontColor = range.Font.Color;
                        configInfo.SourceStyle.FontName = range.Font.Name;
                        LogHelper.Info("数据尾注样式信息，样式名称：" + configInfo.SourceStyle.StyleName + ", 样式描述：" + configInfo.SourceStyle.StyleDesc);
                        isSource = true;
                    }
                    else if (fieldCode.Contains("表"))
                    {
                        // 解析尾注
                        configInfo.TempStyle.StyleDesc = GetStyleDesc(tStyle, StyleType.Source);
                        configInfo.TempStyle.StyleName = tStyle.NameLocal;
                        configInfo.TempStyle.Bold = range.Font.Bold;
                        configInfo.TempStyle.FontSize = range.Font.Size;
                        configInfo.TempStyle.FontColor = range.Font.Color;
                        configInfo.TempStyle.FontName = range.Font.Name;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("GetStyleInfo Exception：{0}" ,ex));
            }
        }



        #endregion

        /// <summary>
        /// 设置表格样式
        /// </summary>
        /// <param name="table"></param>
        /// <param name="isChart"></param>
        /// <param name="isLeft">单个表设为left</param>
        public static void SetTabelStyle(Microsoft.Office.Interop.Word.Table table, Boolean isChart, Boolean isLeft)
        {

            // Applies the configured styles to a block's caption and source. With 3 or more
            // columns only one side is styled: isLeft picks column 1, otherwise column 3. With
            // fewer columns, rows 1 and 3 are styled whole. isChart chooses ChartHeadStyle or
            // TableHeadStyle for the caption, and the source row gets SourceStyle in every branch.
            try
            {
                Microsoft.Office.Interop.Word.Style tStyle = null;
                if (table.Columns.Count >= 3)
                {
                    if (isLeft)
                    {
                        if (isChart)
                        {
                            SetRangeStyle(table.Rows[1].Cells[1].Range, Globals.ThisAddIn.ConfigInfo.ChartHeadStyle);
                            SetRangeStyle(table.Rows[3].Cells[1].Range, Globals.ThisAddIn.ConfigInfo.SourceStyle);
                        }
                        else
                        {
                            SetRangeStyle(table.Rows[1].Cells[1].Range, Globals.ThisAddIn.ConfigInfo.TableHeadStyle);
                            SetRangeStyle(table.Rows[3].Cells[1].Range, Globals.ThisAddIn.ConfigInfo.SourceStyle);
                        }
                    }
                    else
                    {
                        if (isChart)
                        {
                            SetRangeStyle(table.Rows[1].Cells[3].Range, Globals.ThisAddIn.ConfigInfo.ChartHeadStyle);
                            SetRangeStyle(table.Rows[3].Cells[3].Range, Globals.ThisAddIn.ConfigInfo.SourceStyle);
                        }
                        else
                        {
                            SetRangeStyle(table.Rows[1].Cells[3].Range, Globals.ThisAddIn.ConfigInfo.TableHeadStyle);
                            SetRangeStyle(table.Rows[3].Cells[3].Range, Globals.ThisAddIn.ConfigInfo.SourceStyle);
                        }
                    }
                }
                else
                {
                    if (isChart)
                    {
                        SetRangeStyle(table.Rows[1].Range, Globals.ThisAddIn.ConfigInfo.ChartHeadStyle);
                        SetRangeStyle(table.Rows[3].Range, Globals.ThisAddIn.ConfigInfo.SourceStyle);
                    }
                    else
                    {
                        SetRangeStyle(table.Rows[1].Range, Globals.ThisAddIn.ConfigInfo.TableHeadStyle);
                        SetRangeStyle(table.Rows[3].Range, Globals.ThisAddIn.ConfigInfo.SourceStyle);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("SetTabelStyle Exception: {0}", ex));
            }
        }

        /// <summary>
        /// 设置区域样式
        /// </summary>
        /// <param name="range"></param>
        /// <param name="chartTableStyle"></param>
        public static void SetRangeStyle(Microsoft.Office.Interop.Word.Range range, ChartTableStyle chartTableStyle)
        {
            // Applies the named style, looked up by GetStyle from StyleName, to the range and
            // separately to its paragraphs; a failure in either attempt is ignored. Then, when
            // FontSize is non-zero, the captured bold, size, colour and font name are set
            // directly. With FontSize 0, only the named style is applied.
            try
            {
                Microsoft.Office.Interop.Word.Style tStyle = GetStyle(chartTableStyle.StyleName);
                if (tStyle != null)
                {
                    try
                    {
                        range.set_Style(tStyle);
                    }
                    catch (Exception ex)
                    {
                    }
                    try
                    {
                        range.Paragraphs.set_Style(tStyle);
                    }
                    catch (Exception ex)
                    {
                    }
                }

                if (chartTableStyle.FontSize != 0)
                {
                    range.Font.Bold = chartTableStyle.Bold;
                    range.Font.Size = chartTableStyle.FontSize;
                    range.Font.Color = chartTableStyle.FontColor;
                    range.Font.Name = chartTableStyle.FontName;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("SetRangeStyle Exception: {0}", ex));
            }
        }

        /// <summary>
        /// Describes one block so a range can be checked against it. RangeStart and RangeEnd are
        /// the block table's span, TitleRange and CurrentContentRange its caption and content, and
        /// IsDoubleChart tells single blocks from double ones.
        /// </summary>
        public interface IMatchCheck
        {
            int RangeStart { get; set; }
            int RangeEnd { get; set; }

            bool IsDoubleChart { get; }

            Microsoft.Office.Interop.Word.Range TitleRange { get; set; }

            Microsoft.Office.Interop.Word.Range CurrentContentRange { get; set; }

            Microsoft.Office.Interop.Word.Table CurrentTable { get; set; }
            bool IsMatch(int rangeStart, int rangeEnd);
        }

        /// <summary>
        /// Single-column block: row 1 is the caption and row 2 the content.
        /// </summary>
        public class BaseRangeInfo : IMatchCheck
        {
            public int RangeStart { get; set; }
            public int RangeEnd { get; set; }

            public bool IsDoubleChart { get { return false; } }
            public Microsoft.Office.Interop.Word.Range CurrentContentRange { get; set; }
            public Microsoft.Office.Interop.Word.Range TitleRange { get; set; }
            public Microsoft.Office.Interop.Word.Table CurrentTable { get; set; }

            public BaseRangeInfo(Microsoft.Office.Interop.Word.Table table)
            {
                RangeStart = table.Range.Start;
                RangeEnd = table.Range.End;
                TitleRange = table.Rows[1].Range;
                CurrentContentRange = table.Rows[2].Range;
                CurrentTable = table;
            }

            /// <summary>
            /// Tests inclusive containment: for a block spanning 100..300, 120..150 matches and
            /// 90..150 does not.
            /// </summary>
            public bool IsMatch(int rangeStart, int rangeEnd)
            {
                if (rangeStart >= RangeStart && rangeEnd <= RangeEnd)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Double block. Cells are numbered 1 to 9 row by row. A range matches when its start and
        /// end cells are both on this block's side (left cells 1, 4, 7 or right cells 3, 6, 9),
        /// with the start cell not below the end cell.
        /// </summary>
        public class ThreeTableRangeInfo : IMatchCheck
        {
            public int RangeStart { get; set; }
            public int RangeEnd { get; set; }
            public bool IsDoubleChart { get { return true; } }
            public Microsoft.Office.Interop.Word.Range CurrentContentRange { get; set; }
            public Microsoft.Office.Interop.Word.Range TitleRange { get; set; }
            public Microsoft.Office.Interop.Word.Table CurrentTable { get; set; }
            /// <summary>
            /// Shared by all instances and filled once by the static constructor with the allowed
            /// (isLeft, start cell, end cell) triples.
            /// </summary>
            static HashSet<Tuple<bool, int, int>> _matchSet = new HashSet<Tuple<bool, int, int>>();

            static ThreeTableRangeInfo()
            {
                // Left side: every pair from cells 1, 4, 7 whose start is at or above its end, for
                // example (true, 1, 4) for a range from the caption into the content.
                InsertMatchSet(true, 1, 1);
                InsertMatchSet(true, 1, 4);
                InsertMatchSet(true, 1, 7);
                InsertMatchSet(true, 4, 4);
                InsertMatchSet(true, 4, 7);
                InsertMatchSet(true, 7, 7);


                // Right-side pairs from cells 3, 6, 9 are built the same way. A range touching the
                // spacer column (cells 2, 5, 8) or the other side does not match.
                InsertMatchSet(false, 3, 3);
                InsertMatchSet(false, 3, 6);
                InsertMatchSet(false, 3, 9);

                InsertMatchSet(false, 6, 6);
                InsertMatchSet(false, 6, 9);

                InsertMatchSet(false, 9, 9);

            }

            static void InsertMatchSet(bool isleft, int start, int end)
            {
                _matchSet.Add(new Tuple<bool, int, int>(isleft, start, end));
            }
            /// <summary>
            /// _dic maps any position to the cell it lies in, counting a cell's start as inside it.
            /// _endDic maps end positions, where an end equal to a cell's start belongs to the cell
            /// before it.
            /// </summary>
            Dictionary<int, int> _dic = new Dictionary<int, int>();
            Dictionary<int, int> _endDic = new Dictionary<int, int>();
            public bool IsLeft { get; protected set; }

            public ThreeTableRangeInfo(Microsoft.Office.Interop.Word.Table table, Microsoft.Office.Interop.Word.Range contentRange)
            {
                Dictionary<int, int> tmp = new Dictionary<int, int>();
                //生成1-9
                Enumerable.Range(0, 9).ToList().ForEach(i =>
                {
                    // i from 0 to 8 gives row i / 3 + 1 and column i % 3 + 1, keyed as i + 1: i =
                    // 5 is row 2, column 3, cell 6.
                    var row = i / 3 + 1;
                    var column = i % 3 + 1;
                    var range = table.Rows[row].Cells[column].Range;

                    tmp.Add(i + 1, range.Start);
                });

                RangeStart = table.Range.Start;
                RangeEnd = table.Range.End;
                // Cells are passed from 9 down to 1 as (start, number) pairs, as GetRangeInPageDic
                // requires, with the table end as the highest position.
                _dic = GetRangeInPageDic(tmp.OrderByDescending(x => x.Key).Select(x => new Tuple<int, int>(x.Value, x.Key)).ToList(), table.Range.End, true);
                _endDic = GetRangeInPageDic(tmp.OrderByDescending(x => x.Key).Select(x => new Tuple<int, int>(x.Value, x.Key)).ToList(), table.Range.End, false);
                var tmprange = table.Rows[2].Cells[1].Range;

                // The side comes from where contentRange lies: inside the left content cell makes
                // this a left block, and anything else a right one. CurrentContentRange drops the
                // end-of-cell mark through GetContentRange.
                if (contentRange.InRange(tmprange))
                {
                    IsLeft = true;
                    TitleRange = table.Rows[1].Cells[1].Range;
                    CurrentContentRange = WordHelper.GetContentRange(table.Rows[2].Cells[1].Range);
                }
                else
                {
                    TitleRange = table.Rows[1].Cells[3].Range;
                    CurrentContentRange = WordHelper.GetContentRange(table.Rows[2].Cells[3].Range);
                }


                CurrentTable = table;
            }

            public bool IsMatch(int rangeStart, int rangeEnd)
            {
                // Outside the table's span there is no cell to look up, so this guard also keeps
                // the dictionary lookups below from failing.
                if (rangeStart < RangeStart || rangeEnd > RangeEnd)
                {
                    return false;
                }

                // Example for a left block: a range from the caption cell to the end of the left
                // content cell gives start cell 1 and end cell 4, and (true, 1, 4) is in the set.
                int start = _dic[rangeStart];
                int end = _endDic[rangeEnd];

                return _matchSet.Contains(new Tuple<bool, int, int>(IsLeft, start, end));
            }

        }

        /// <summary>
        /// Records where a copied cell range lives: its sheet, its top-left cell and a RangeInfo of
        /// its cells. OffSetRow and OffSetColumn hold a shift that SetCellOffset sets and Init
        /// clears.
        /// </summary>
        public class SelectRangeInfo
        {
            public string Id { get; set; }

            public string SheetName { get; set; }

            public int StartRow { get; set; }

            public int StartColumn { get; set; }

            public RangeInfo DataSourceRangeInfo { get; set; }

            public Dictionary<string, string> FomulaR1C1Dics;

            public virtual void Init()
            {
                OffSetRow = 0;
                OffSetColumn = 0;
            }

            public int OffSetRow { get; set; }
            public int OffSetColumn { get; set; }

            public void SetCellOffset(int rowoff, int columnoff)
            {
                OffSetRow = rowoff;
                OffSetColumn = columnoff;
            }

            public int SheetContentHashCode { get; set; } = 0;
        }

        /// <summary>
        /// 缓存 在指定sheet中的单元格集合
        /// </summary>
        [Newtonsoft.Json.JsonObject(IsReference = true)]
        public class ChartDataInfo : SelectRangeInfo
        { 
            /// <summary>
            /// Chart variant: the title, category (x-value) and data ranges each get a RangeInfo.
            /// IsReference = true makes Newtonsoft.Json write $id/$ref markers, so shared instances
            /// are serialized once and restored as shared.
            /// </summary>
            public RangeInfo TitleRangeInfo { get; set; }

            public RangeInfo XValueRangeInfo { get; set; }


            public bool IsFind { get; set; }

            public string FindId { get; set; }

            /// <summary>
            /// Clears the find state as well as the base offsets.
            /// </summary>
            public override void Init()
            {
                base.Init();
                IsFind = false;
                FindId = "";
            }

            /// <summary>
            /// This hides SelectRangeInfo.SetCellOffset rather than overriding it. It pushes the
            /// offset into the three RangeInfos and leaves the base OffSetRow and OffSetColumn
            /// alone, and a call through a SelectRangeInfo reference runs the base version instead.
            /// </summary>
            public void SetCellOffset(int rowoff, int columnoff)
            {
                DataSourceRangeInfo?.SetCellOffset(rowoff, columnoff);
                TitleRangeInfo?.SetCellOffset(rowoff, columnoff);
                XValueRangeInfo?.SetCellOffset(rowoff, columnoff);
            }

            /// <summary>
            /// Returns the union of the title and data cells, in that order, on the given sheet at
            /// their current offsets, or null when neither is set.
            /// </summary>
            public Microsoft.Office.Interop.Excel.Range GetRange(Microsoft.Office.Interop.Excel.Application application, Microsoft.Office.Interop.Excel.Worksheet worksheet)
            {
                Microsoft.Office.Interop.Excel.Range result = null;

                TitleRangeInfo?.GetRange(application, worksheet, ref result);
                DataSourceRangeInfo?.GetRange(application, worksheet, ref result);

                return result;
            }

            /// <summary>
            /// Returns only the category cells, for use as series XValues, or null when none were
            /// recorded.
            /// </summary>
            public Microsoft.Office.Interop.Excel.Range GetXvalueRange(Microsoft.Office.Interop.Excel.Application application, Microsoft.Office.Interop.Excel.Worksheet worksheet)
            {
                Microsoft.Office.Interop.Excel.Range result = null;

                XValueRangeInfo?.GetRange(application, worksheet, ref result);

                return result;
            }
        }

        /// <summary>
        /// Holds one cell position plus a shift. Equality and the hash use only Row and Column, so
        /// a HashSet keeps one entry per original cell whatever its offset.
        /// </summary>
        public class OffSetCellInfo
        {
            public int Row;
            public int Column;

            public int RowOffSet;
            public int ColumnOffSet;

            public int OffSetRow { get { return Row + RowOffSet; } }
            public int OffSetColumn { get { return Column + ColumnOffSet; } }

            /// <summary>
            /// Accepts only a single-cell range; anything else yields null.
            /// </summary>
            public OffSetCellInfo SetData(Microsoft.Office.Interop.Excel.Range cell)
            {
                if (cell != null && cell.Cells.Count == 1)
                {
                    Row = cell.Row;

                    Column = cell.Column;

                    return this;
                }

                return null;
            }

            public override int GetHashCode()
            {
                // Hashes a text key such as #3#2 for row 3, column 2, consistent with Equals.
                return string.Format("#{0}#{1}", Row, Column).GetHashCode();
            }


            public override bool Equals(object obj)
            {
                if (obj == null || !(obj is OffSetCellInfo))
                    return false;

                var other = obj as OffSetCellInfo;
                return (Row == other.Row && Column == other.Column);
            }
        }

        public class RangeInfo
        {
            /// <summary>
            /// Captures a range's local A1 address and the set of its cells. GetRange rebuilds the
            /// range from the address when one is stored and from the cell set otherwise, shifted
            /// by the offset from SetCellOffset.
            /// </summary>
            public string RangeAddressLocal { get; set; }

            public RangeInfo SetData(Microsoft.Office.Interop.Excel.Range range)
            {
                if (range != null && range.Cells.Count > 0)
                {
                    RangeAddressLocal = range.get_AddressLocal(Missing.Value,
                        Missing.Value, Excel.XlReferenceStyle.xlA1);

                    // Address is split on commas because it separates areas with them. Each area
                    // of a multi-area range is enumerated through
                    // GenerateDraftToExcel.LocalExcelApp and the cells are merged, so cells
                    // repeated across areas collapse into one.
                    var strList = range.Address[Missing.Value, Missing.Value, Excel.XlReferenceStyle.xlA1, Missing.Value, Missing.Value].Split(new char[] { ',' });

                    if (strList.Count() > 1)
                    {
                        Cells = strList.SelectMany(x => FormulaHelper.GetCellInfos<OffSetCellInfo, HashSet<OffSetCellInfo>>(GenerateDraftToExcel.LocalExcelApp.Range[x, Missing.Value], (row, column, data, formula, formulalocal, cellindex) => new OffSetCellInfo { Row = row, Column = column }, null, false)).ToHashSet();
                    }
                    else
                    {
                        Cells = FormulaHelper.GetCellInfos<OffSetCellInfo, HashSet<OffSetCellInfo>>(range, (row, column, data, formula, formulalocal, cellindex) => new OffSetCellInfo { Row = row, Column = column }, null, false);
                    }
                    return this;
                }
                return null;
            }

            /// <summary>
            /// True when every cell of other is in this range, compared by row and column. A null
            /// other counts as contained.
            /// </summary>
            public bool IsContain(RangeInfo other)
            {
                if (other == null)
                {
                    return true;
                }

                //如果当前包含 子集
                var isContain = other.Cells.All(cell => Cells.Contains(cell));

                return isContain;
            }

            int RowOff { get; set; }
            int Columnoff { get; set; }

            /// <summary>
            /// Stores the shift for address-based rebuilding and also writes it into each cell for
            /// cell-based rebuilding.
            /// </summary>
            public void SetCellOffset(int rowoff, int columnoff)
            {
                RowOff = rowoff;
                Columnoff = columnoff;
                foreach (var cell in Cells)
                {
                    cell.RowOffSet = rowoff;
                    cell.ColumnOffSet = columnoff;
                }
            }

            public void GetRange(Microsoft.Office.Interop.Excel.Application application, Microsoft.Office.Interop.Excel.Worksheet worksheet, ref Microsoft.Office.Interop.Excel.Range dataRange)
            {
                if (!string.IsNullOrEmpty(RangeAddressLocal))
                {
                    // Offset[RowOff, Columnoff] moves the whole area: $B$2:$C$3 with a shift of
                    // (1, 0) becomes B3:C4. The result is unioned with whatever dataRange already
                    // holds.
                    var range = worksheet.Range[RangeAddressLocal];
                    range = range.Offset[RowOff, Columnoff];
                    if (dataRange == null)
                        dataRange = range;
                    else
                        dataRange = application.Union(dataRange, range);
                    return;
                }

                // Without an address, each cell is fetched at its shifted position and unioned one
                // at a time.
                IEnumerable<Excel.Range> ranges = Cells.Select(cell => worksheet.Cells[cell.OffSetRow, cell.OffSetColumn] as Excel.Range);
                foreach (var range in ranges)
                {
                    if (dataRange == null)
                        dataRange = range;
                    else
                        dataRange = application.Union(dataRange, range);
                }
            }

            public HashSet<OffSetCellInfo> Cells { get; set; } = new HashSet<OffSetCellInfo>();
        }

        /// <summary>
        /// Excel表格集合
        /// </summary>
        public class ChartDataInfoHelper
        {
            /// <summary>
            /// Returns the chart entry for an id, or null when there is none.
            /// </summary>
            public ChartDataInfo this[string index]
            {
                get
                {
                    ChartDataInfo result;
                    if (ChartDataInfos.TryGetValue(index, out result))
                    {
                        return result;
                    }
                    return null;
                }
            }

            /// <summary>
            /// Registers chart ranges under id. An existing id is left as it was, so the first
            /// registration wins. A null or empty range gives a null RangeInfo.
            /// </summary>
            public void Add(string id, string sheetName, Microsoft.Office.Interop.Excel.Range titleRange, Microsoft.Office.Interop.Excel.Range xvalueRange, Microsoft.Office.Interop.Excel.Range dataRange)
            {
                if (ChartDataInfos.ContainsKey(id))
                {
                    return;
                }

                ChartDataInfo info = new ChartDataInfo();
                info.SheetName = sheetName;
                info.Id = id;

                info.TitleRangeInfo = new RangeInfo().SetData(titleRange);

                info.XValueRangeInfo = new RangeInfo().SetData(xvalueRange);

                info.DataSourceRangeInfo = new RangeInfo().SetData(dataRange);


                ChartDataInfos.Add(id, info);

            }

            /// <summary>
            /// Same for a plain cell selection, stored in SelectRangeInfos. StartRow and
            /// StartColumn come from the top-left cell of dataRange.
            /// </summary>
            public void Add(string id, string sheetName, Microsoft.Office.Interop.Excel.Range dataRange)
            {
                if (SelectRangeInfos.ContainsKey(id))
                {
                    return;
                }

                SelectRangeInfo info = new SelectRangeInfo();
                info.SheetName = sheetName;
                info.Id = id;
                info.StartRow = dataRange.Row;
                info.StartColumn = dataRange.Column;

                info.DataSourceRangeInfo = new RangeInfo().SetData(dataRange);

                SelectRangeInfos.Add(id, info);

            }

            public SelectRangeInfo GetInfo(string id)
            {
                SelectRangeInfo result;
                if (SelectRangeInfos.TryGetValue(id, out result))
                {
                    return result;
                }

                return null;
            }

            /// <summary>
            /// Builds a new helper holding the entries for the given ids; the entries are the same
            /// objects, not copies. A missing id is logged and skipped, and null lists are ignored.
            /// </summary>
            public ChartDataInfoHelper GetChartDataInfoFromIds(List<string> infoIds, List<string> chartInfoIds)
            {
                ChartDataInfoHelper find = new ChartDataInfoHelper();
                infoIds?.ForEach(id =>
                {
                    if (SelectRangeInfos.TryGetValue(id, out var info))
                    {
                        find.SelectRangeInfos.Add(id, info);
                    }
                    else
                    {
                        LogHelper.Info($"表格{id} 丢失区域信息");
                    }
                });

                chartInfoIds?.ForEach(id =>
                {
                    if (ChartDataInfos.TryGetValue(id, out var info))
                    {
                        find.ChartDataInfos.Add(id, info);
                    }
                    else
                    {
                        LogHelper.Info($"图表{id} 丢失区域信息");
                    }
                });

                return find;
            }

            /// <summary>
            /// Adds the child's entries whose ids are not here yet. For duplicate ids, the existing
            /// entry stays.
            /// </summary>
            public void MergeFromChartDataInfo(ChartDataInfoHelper child)
            {
                if (child != null)
                {
                    if (child.ChartDataInfos != null)
                    {
                        foreach (var item in child.ChartDataInfos)
                        {
                            if (!ChartDataInfos.ContainsKey(item.Key))
                            {
                                ChartDataInfos.Add(item.Key, item.Value);
                            }
                        }
                    }


                    if (child.SelectRangeInfos != null)
                    {
                        foreach (var item in child.SelectRangeInfos)
                        {
                            if (!SelectRangeInfos.ContainsKey(item.Key))
                            {
                                SelectRangeInfos.Add(item.Key, item.Value);
                            }
                        }
                    }
                }
            }

            public Dictionary<string, ChartDataInfo> ChartDataInfos = new Dictionary<string, ChartDataInfo>();

            public Dictionary<string, SelectRangeInfo> SelectRangeInfos = new Dictionary<string, SelectRangeInfo>();
        }

        /// <summary>
        /// Shared by the three temporary-workbook methods. Inside this class the field name hides
        /// the System.Threading type, so ReaderWriterLock.TryEnterWriteLock in those methods calls
        /// this instance. SupportsRecursion lets a thread that already holds the write lock enter
        /// it again.
        /// </summary>
        public static System.Threading.ReaderWriterLockSlim ReaderWriterLock = new System.Threading.ReaderWriterLockSlim(System.Threading.LockRecursionPolicy.SupportsRecursion);
    }
}
