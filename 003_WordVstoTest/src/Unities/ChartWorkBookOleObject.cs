/*
 * Writes a chart-bearing workbook into an output worksheet. Generate looks up chart data info for
 * Id. When there is no match, it copies the "ChartData" sheet into a new link-data sheet, adds
 * hyperlinks in both directions, copies the chart from the cache sheet and points the chart's
 * series at that link sheet. When there is a match, it uses the stored row and column offsets and
 * points the chart at the output worksheet itself. The static SheetIndex is shared by all
 * instances, so link sheet numbering continues across objects until InitSheetIndex resets it.
 */
using System.Collections.Generic;
using System.Linq;
using Spire.Xls;
using static WordVstoTest.Unities.WordHelper;
using CellRange = Spire.Xls.CellRange;
using Chart = Spire.Xls.Chart;
using Worksheet = Spire.Xls.Worksheet;
 

namespace WordVstoTest.Unities
{
    public class ChartWorkBookOleObject : WorkBookOleObject
    {
        private const string ChartData = "ChartData";
        /// <summary>
        /// Shared by every instance. Each GetSheetName call increments it, and only InitSheetIndex
        /// sets it back to 1.
        /// </summary>
        private static int SheetIndex { get; set; } = 1;//static 类变量

        /// <summary>
        /// Names of the link sheets this instance created, in creation order; Description joins
        /// them with commas.
        /// </summary>
        List<string> GenerateNames = new List<string>();
        public override string WOleObjectType => "ChartBook";
        public override string Description => "缓存文件工作簿名称:" + string.Join(",", GenerateNames);
        /// <summary>
        /// savedRow stays at beginRow unless CopyChart finds a chart in the cache sheet. With no
        /// Workbook loaded, nothing is written at all.
        /// </summary>
        protected override void Generate(GenerateLinkSheeetHelper generateLinkSheeetHelper, Spire.Xls.Worksheet worksheet, int beginRow, out int savedRow)
        {
            var newbeginRow = beginRow;
            savedRow = beginRow;
            if (Workbook == null)
                return;
            var chartinfo = GetChartDataRangInfo();                          //图表
            var findchart = false;
            if (chartinfo != null)
            {
                findchart = chartinfo.IsFind;
            }
            else
            {
                LogHelper.Error($"[{beginRow}] 区域的图表 没有图表区域数据 跳过");
            }

            // A null chartinfo counts as not found, so it also takes the link-data creation path.
            // The else branch is reached only when chartinfo is non-null.
            if (!findchart)
            {
                LogHelper.Info($"[{beginRow}] 区域的图表 未找到区域匹配信息，开始创建链接数据");
                //没有成功识别
                var ChartData = Workbook.Worksheets["ChartData"];
                if (ChartData != null)
                {
                    // Row 2 of the link sheet holds the "返回图表" link. CopyRange writes the data
                    // from the row below it, which is row 3, at WriteColumn.
                    var backBeginRow = 2;
                    var sheetName = GetSheetName();
                    using (var backsheet = generateLinkSheeetHelper.CreateChartLinkDataSheet())
                    {
                        backsheet.Name = sheetName;
                        //额外添加信息
                        var range = backsheet.Range[backBeginRow, WriteColumn - 0];
                        var address = $"#{worksheet.Name}!A{1}";
                        SpireGenerateHelper.SetMsExcelHyperlink(backsheet, range, address, "返回图表");
                        // The returned row is stored in backBeginRow, but nothing later reads it.
                        CopyRange(ChartData, backsheet, backBeginRow, out backBeginRow);

                        {
                            //后置链接
                            var savedcell = worksheet.Range[savedRow, WriteColumn - 0];
                            address = $"#{backsheet.Name}!A{1}";
                            SpireGenerateHelper.SetMsExcelHyperlink(worksheet, savedcell, address, "链接数据");
                        }

                        var Chartcell = ChartData.AllocatedRange;
                        // Maps ChartData positions to their copy in the link sheet. For example,
                        // an allocated range starting at A1 gives offsets 3 - 1 = 2 for both,
                        // which matches data written from row 3, column 3.
                        var _offsetrow = WriteColumn - Chartcell.Row;// cache 写入位置 
                        var _offsetcolumn = WriteColumn - Chartcell.Column;
                        var cacheSheet = Workbook.Worksheets[CacheSheet];
                        ChartTypeCopyHelper chartTypeCopyHelper = new ChartTypeCopyHelper();

                        // CopyChart must run first: it calls PreSave on the source chart and
                        // yields savedChart, which SetType then uses. savedChart is null when the
                        // cache sheet has no chart.
                        CopyChart(cacheSheet, worksheet, beginRow, out savedRow, out var savedChart, chartTypeCopyHelper);
                        beginRow = savedRow;
                        chartTypeCopyHelper.SetOffset(_offsetrow, _offsetcolumn);
                        chartTypeCopyHelper.SetType(savedChart, backsheet);
                    }
                }
            }
            else
            {
                // In the matched path, the offsets come from the stored range info for FindId
                // instead of being computed, and the series target the output worksheet rather
                // than a new link sheet.
                var info = GetRangInfoById(chartinfo.FindId);
                int offsetrow = info.OffSetRow;
                int offsetcolumn = info.OffSetColumn;
                var cacheSheet = Workbook.Worksheets[CacheSheet];
                ChartTypeCopyHelper chartTypeCopyHelper = new ChartTypeCopyHelper();
                CopyChart(cacheSheet, worksheet, beginRow, out savedRow, out var savedChart, chartTypeCopyHelper);
                beginRow = savedRow;
                chartTypeCopyHelper.SetOffset(offsetrow, offsetcolumn);
                chartTypeCopyHelper.SetType(savedChart, worksheet);

            }


        }



        /// <summary>
        /// Call this before each batch of link sheets so names restart from index 1.
        /// </summary>
        public static void InitSheetIndex()
        {//每次生成备份链接sheet前 
            SheetIndex = 1;
        }


        /// <summary>
        /// Builds the name from the prefix and GetRemaider(SheetIndex), then advances the shared
        /// counter and records the name for Description.
        /// </summary>
        private string GetSheetName()
        {
            var sheetIndexStr = SpireGenerateHelper.GetRemaider(SheetIndex);
            var SheeetName = "链接数据" + sheetIndexStr;
            SheetIndex++;
            GenerateNames.Add(SheeetName);
            return SheeetName;
        }



        /// <summary>
        /// 后置拷贝
        /// </summary>
        /// <param name="fromworksheet"></param>
        /// <param name="worksheet"></param>
        /// <param name="beginRow"></param>
        /// <param name="savedRow"></param>
        /// <param name="savedChart"></param>
        /// <param name="chartTypeCopyHelper"></param>
        private void CopyChart(Spire.Xls.Worksheet fromworksheet, Spire.Xls.Worksheet worksheet, int beginRow, out int savedRow, out Chart savedChart, ChartTypeCopyHelper chartTypeCopyHelper)
        {
            // Only the first chart of the source is used. A new empty chart is added rather than
            // cloned, and its styling is left to the ChartTypeCopyHelper. The chart keeps its row
            // span but moves to start one row below beginRow, and savedRow is its bottom row. For
            // example, a new chart spanning rows 5 to 20 with beginRow 10 becomes rows 11 to 26,
            // and savedRow is 26.
            savedRow = beginRow;
            savedChart = null;
            if (fromworksheet.Charts.Count > 0)
            {
                var fromChart = fromworksheet.Charts.FirstOrDefault() as Chart;
                chartTypeCopyHelper.PreSave(fromChart);
                var copyChart = worksheet.Charts.Add();
                copyChart.SeriesDataFromRange = false;
                var offsetRow = copyChart.BottomRow - copyChart.TopRow;
                copyChart.TopRow = beginRow + 1;
                savedRow = copyChart.TopRow + offsetRow;
                copyChart.BottomRow = savedRow;
                copyChart.LeftColumn = WriteColumn;

                savedChart = copyChart;
            }
        }
        /// <summary>
        /// Looks up by Id. The result can be null, which Generate handles.
        /// </summary>
        public ChartDataInfo GetChartDataRangInfo()
        {
            return Globals.ThisAddIn.ChartDataInfoHelper[Id];
        }
    }
}
