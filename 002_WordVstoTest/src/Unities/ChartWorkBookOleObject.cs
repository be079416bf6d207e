/*
 * Places a copy of a cached workbook chart into an output worksheet and points its series at data
 * cells. When the shared chart-data record for this object's Id is missing or unmatched, the
 * workbook's ChartData sheet is copied into a new numbered link-data sheet. The two sheets are
 * then cross-linked by hyperlinks, and the chart series are offset onto that copy. When a match is
 * found, the chart is bound to data already written in the output sheet, using the offsets stored
 * on the matched range record. A static counter shared by all instances numbers the link sheets
 * until InitSheetIndex resets it.
 */
using Spire.Xls;
using System;
using System.Collections.Generic;
using System.Linq;
using static WordVstoTest.Unities.WordHelper;

namespace WordVstoTest.Unities
{
    public class ChartWorkBookOleObject: WorkBookOleObject 
    {
        const string ChartData = "ChartData";

        public override string WOleObjectType => "ChartBook";

        public override string Description => $"缓存文件工作簿名称:{string.Join(",",GenerateNames)}";

        /// <summary>
        /// Holds every link-data sheet name this instance has created through GetSheetName, for
        /// Description to list.
        /// </summary>
        private List<string> GenerateNames = new List<string>();

        /// <summary>
        /// beginRow is the row just above where the chart goes; savedRow returns the last row the
        /// chart covers, or beginRow when nothing is written.
        /// </summary>
        protected override void Generate(GenerateLinkSheeetHelper generateLinkSheeetHelper,Worksheet worksheet, int beginRow, out int savedRow)
        {
            int beginrow = beginRow;
            savedRow = beginRow;
            if (this.Workbook == null)
            {
                return;
            }
            ChartDataInfo info = this.GetChartDataRangInfo();
            bool isFound = false;
            if (info != null)
            {
                isFound = info.IsFind;
            }
            else
            {
                LogHelper.Error(string.Format("[{0}] 区域的图表 没有图表区域数据 跳过", beginRow));
            }

            if (!isFound)
            {
                LogHelper.Info(string.Format("[{0}] 区域的图表 未找到区域匹配信息，开始创建链接数据", beginRow));
                // Without a ChartData sheet nothing is written and savedRow stays at beginRow.
                Worksheet chardata = this.Workbook.Worksheets["ChartData"];
                if (chardata != null)
                {
                    int row = 2;
                    string name = this.GetSheetName();
                    using (Worksheet linkDatasheet = generateLinkSheeetHelper.CreateChartLinkDataSheet())
                    {
                        linkDatasheet.Name = name;
                        CellRange cell = linkDatasheet.Range[row, WriteColumn];
                        string address = string.Format("#{0}!A{1}", worksheet.Name, 1);
                        SpireGenerateHelper.SetMsExcelHyperlink(linkDatasheet, cell, address, "返回图表", "");


                        // CopyRange pastes at row + 1, so the data starts on row 3, just below the
                        // return link on row 2.
                        this.CopyRange(chardata, linkDatasheet, row, out row);

                        CellRange linkCell = worksheet.Range[savedRow, WriteColumn];
                        address = string.Format("#{0}!A1", linkDatasheet.Name);
                        SpireGenerateHelper.SetMsExcelHyperlink(worksheet, linkCell, address, "链接数据", "");


                        // 获取源表当前行偏移值
                        CellRange sourceRange = chardata.AllocatedRange;
                        // Maps source coordinates onto the pasted block: data starting at row 1,
                        // column A lands at row 3, column C, giving offsets 2 and 2.
                        int rowOffset = 3 - sourceRange.Row;
                        int columnOffset = WriteColumn - sourceRange.Column;

                        Worksheet copysheet = Workbook.Worksheets["TextSlicing"];
                        ChartTypeCopyHelper chartTypeCopyHelper = new ChartTypeCopyHelper();
                        CopyChart(copysheet, worksheet, beginRow, out savedRow, out Chart savedChart, chartTypeCopyHelper);
                        beginrow = savedRow;
                        // 应用偏移值
                        chartTypeCopyHelper.SetOffset(rowOffset, columnOffset);
                        // The series are rebound to the link sheet, not to the output sheet.
                        chartTypeCopyHelper.SetType(savedChart, linkDatasheet);
                    }
                }
            }
            else
            {
                // FindId names another object's range record, whose data was already pasted into
                // the output sheet; its stored offsets shift the chart series onto those cells.
                SelectRangeInfo workBookInfo = this.GetRangInfoById(info.FindId);

                int offRow = workBookInfo.OffSetRow;

                int offColumn = workBookInfo.OffSetColumn;

                Worksheet copysheet = this.Workbook.Worksheets["TextSlicing"];
                ChartTypeCopyHelper chartTypeCopyHelper = new ChartTypeCopyHelper();
                this.CopyChart(copysheet, worksheet, beginrow, out savedRow, out Chart savedChart, chartTypeCopyHelper);

                chartTypeCopyHelper.SetOffset(offRow, offColumn);
                chartTypeCopyHelper.SetType(savedChart, worksheet);
            }
        }

        public static void InitSheetIndex()
        {
            SheetIndex = 1;
        }
        /// <summary>
        /// Each call consumes one counter value, so names stay distinct until InitSheetIndex resets
        /// the count.
        /// </summary>
        private string GetSheetName()
        {
            string pix = SpireGenerateHelper.GetRemaider(SheetIndex);
            string name = $"链接数据{pix}";
            SheetIndex = SheetIndex + 1;
            GenerateNames.Add(name);
            return name;
        }

        private static int SheetIndex { get; set; } = 1;

        



        /// <summary>
        /// The first source chart goes to the helper through PreSave before a new empty chart is
        /// added; SetType is called on that new chart only after the offsets are set.
        /// </summary>
        private void CopyChart(Worksheet fromworksheet, Worksheet worksheet, int beginRow, out int savedRow, out Chart savedChart, ChartTypeCopyHelper chartTypeCopyHelper)
        {
            savedRow = beginRow;
            savedChart = null;
            if (fromworksheet.Charts.Count > 0)
            {
                Chart initChart = fromworksheet.Charts.FirstOrDefault() as Chart;
                chartTypeCopyHelper.PreSave(initChart);
                // 直接复制Chart 对象会出现图形不完全的问题，最好直接使用 原有对象进行绑定
                savedChart = worksheet.Charts.Add();

                savedChart.SeriesDataFromRange = false;

                // Keeps the new chart's row span and moves it below beginRow: a span of 14 rows
                // with beginRow 10 gives TopRow 11, and both BottomRow and savedRow become 25.
                int t = savedChart.BottomRow - savedChart.TopRow;
                savedChart.TopRow = beginRow + 1;
                savedRow = savedChart.TopRow + t;
                savedChart.BottomRow = savedRow;
                savedChart.LeftColumn = WriteColumn;
            }
        }

        public ChartDataInfo GetChartDataRangInfo()
        {
            // Reads the record keyed by this object's Id from the add-in's shared chart data
            // helper.
            ChartDataInfo initInfo = Globals.ThisAddIn.ChartDataInfoHelper[this.Id];

            return initInfo;
        }

    }
}
