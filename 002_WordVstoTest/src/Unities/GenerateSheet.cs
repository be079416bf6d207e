/*
 * Fills one output worksheet with a document's associated content. CreateWorksheet makes the
 * sheet, styles its first row and column B, and puts a hyperlink in B2. BindWorkbook collects OLE
 * objects into OleObjects. Generate then copies in an optional picture sheet, marks chart data
 * covered by workbook ranges, and writes each associated file's notes and OLE content down column
 * C. Generate reads Worksheet and OleObjects as they stand, so the sheet must be set and all
 * objects bound before it runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Drawing.Imaging;
using Spire.Xls;
using WordVstoTest;
using WordVstoTest.Entity;

namespace WordVstoTest.Unities;


public class GenerateSheet : DisposableObj
{
    private const string ResourceName = "resource";

    public Spire.Xls.Worksheet Worksheet { get; set; }

    //生成文件
    public Spire.Xls.Worksheet CreateWorksheet(Spire.Xls.Workbook savedWorkBook,string sheetname)
    {
        Worksheet = savedWorkBook.CreateEmptySheet();
        Worksheet.Name = sheetname;
        //slice title
        var range = Worksheet.Range[1, 1, 1, 100];
        SpireGenerateHelper.SetMsExcelCellStyle(range);
        SpireGenerateHelper.SetMsExcelCellValue(Worksheet, 1, 1, "正文切片");
        //data title
        SpireGenerateHelper.SetMsExcelCellValue(Worksheet, 1, 3, "数据底稿");
        var columnB = Worksheet.Range["B1:B100"];
        SpireGenerateHelper.SetMsExcelCellStyle(columnB);
        SpireGenerateHelper.SetMsExcelColumnsWidth(Worksheet, 1, 90);
        //link button
        SpireGenerateHelper.SetMsExcelCellValue(Worksheet, 2, 2, "返回目录");
        // A target starting with # is a location inside the same workbook, here cell A1 of the
        // sheet named 目录.
        SpireGenerateHelper.SetMsExcelHyperlink(Worksheet, Worksheet.Range[2, 2], "#目录!A1", "返回目录", "");
        return Worksheet;
    }


    //把图片转化成流
    public Stream ToStream(Image image, ImageFormat format)
    {
        // The stream is returned open with its position reset to 0, so the caller reads the
        // encoded image from the start and is left to dispose it.
        var ms = new MemoryStream();
        image.Save(ms, format);
        ms.Position = 0;
        return ms;
    }

    //生成关联数据的逻辑
    public void Generate(AssociateEntityItem item, GenerateLinkSheeetHelper generateLinkSheeetHelper, Spire.Xls.Worksheet wordPictrueWorksheet)
    {
        // The picture sheet is copied in only when both it and Worksheet exist.
        if (wordPictrueWorksheet != null && Worksheet != null)
        {
            SpireGenerateHelper.CopyRange(wordPictrueWorksheet, Worksheet, 2, out var endLine);
        }

        // currentLine is the next free row. The item name goes to C2, and each written line moves
        // the row down by one. DoGenerate hands back the next free row through its out argument,
        // and one blank row is left after each file.
        var currentLine = 2;
        var snapshotNo = 1;
        //开始写文档名称
        SpireGenerateHelper.SetMsExcelCellValue(Worksheet, currentLine, 3, item.Name);
        currentLine++;

        // Objects are indexed by Id for the lookups below; if two objects share an Id, the later
        // one in OleObjects wins.
        var oleDic = new Dictionary<string, OleObjectBase>(OleObjects.Count);
        OleObjects.ForEach(ole =>
        {
            oleDic[ole.Id] = ole;
        });
        //创建相关内容
        WorkBookContainsPre();

        if (item.AssociateFiles != null && item.AssociateFiles.Count > 0)
        {
            // OrderBy on a bool puts files with IsChartData false first. Because the sort is
            // stable, files keep their original order within each group.
            foreach (var info in item.AssociateFiles.OrderBy(x => x.IsChartData))
            {
                if (info.MarkInfoList != null && info.MarkInfoList.Count > 0)
                {
                    foreach (var mark in info.MarkInfoList)
                    {
                        // In the first pass, marks that have text but no download path are written
                        // above the file's OLE content, even when that content turns out to be
                        // missing.
                        if (!string.IsNullOrEmpty(mark.DescStr) && string.IsNullOrEmpty(mark.DownLoadPath))
                        {
                            SpireGenerateHelper.SetMsExcelCellValue(Worksheet, currentLine, 3, mark.DescStr);
                            currentLine++;
                        }
                    }
                }
                // If no object is bound for the file, only a log line is written, and its
                // download-path marks are skipped as well.
                if (oleDic.ContainsKey(info.ID))
                {
                    oleDic[info.ID].DoGenerate(generateLinkSheeetHelper, Worksheet, currentLine, out currentLine);

                    if (info.MarkInfoList != null && info.MarkInfoList.Count > 0)
                    {
                        foreach (var mark in info.MarkInfoList)
                        {
                            // Each downloaded mark takes two rows, its text and then a numbered
                            // snapshot label, followed by its own OLE content. snapshotNo counts
                            // across all files of the item. For example, the name goes in C2, two
                            // plain marks in C3 and C4, and the file content starts at row 5.
                            if (!string.IsNullOrEmpty(mark.DownLoadPath))
                            {
                                SpireGenerateHelper.SetMsExcelCellValue(Worksheet, currentLine, 3, mark.DescStr);
                                currentLine++;
                                SpireGenerateHelper.SetMsExcelCellValue(Worksheet, currentLine, 3, $"网页历史快照链接文件_{snapshotNo}");
                                snapshotNo++;
                                currentLine++;
                                if (oleDic.ContainsKey(mark.ID))
                                {
                                    oleDic[mark.ID].DoGenerate(generateLinkSheeetHelper, Worksheet, currentLine, out currentLine);
                                }
                                else
                                {
                                    LogHelper.Info($"{mark.DescStr} 信息丢失 {mark.ID}");
                                }
                            }
                        }
                    }
                }
                else
                {
                    LogHelper.Info($"{info.Path} 信息丢失 {info.ID}");
                }

                //插入空白行
                currentLine++;
            }
        }
    }

    /// <summary>
    /// Links chart data ranges to workbook selections. Chart infos are grouped by sheet name. Each
    /// selection on the same sheet claims every not-yet-found chart whose title, X value and data
    /// source ranges all lie inside the selection's data source range, by setting IsFind and FindId
    /// on it. Found charts are filtered out for each selection, so the first selection in
    /// OleObjects order that contains a chart keeps it.
    /// </summary>
    private void WorkBookContainsPre()
    {
        var selectRanges = OleObjects.Where(x => x is WorkBookOleObject).Select(x => x as WorkBookOleObject).Where(x => x != null).Select(x =>
        {
            return x.GetRangInfo();
        }).Where(x => x != null).ToList();
        var chartBookOles = OleObjects.Where(x => x is ChartWorkBookOleObject).Select(x => x as ChartWorkBookOleObject).Where(x => x != null).Select(x =>
         {
             var info = x.GetChartDataRangInfo();
             info?.Init();
             return info;
         }).Where(x => x != null).GroupBy(x => x.SheetName).ToDictionary(x => x.Key, u => u.ToList());

        selectRanges.ForEach(ole => ole.Init());
        LogHelper.Info($"{Worksheet.Name} 开始遍历包含关系");
        if (chartBookOles.Count() > 0)
        {
            selectRanges.ForEach(info =>
            {
                if (chartBookOles.TryGetValue(info.SheetName, out var ole))
                {
                    var chartDatas = ole.Where(i => !i.IsFind).ToList();
                    chartDatas.ForEach(x =>
                    {
                        var isContain = info.DataSourceRangeInfo.IsContain(x.TitleRangeInfo)
                                       && info.DataSourceRangeInfo.IsContain(x.XValueRangeInfo)
                                       && info.DataSourceRangeInfo.IsContain(x.DataSourceRangeInfo);
                        if (isContain)
                        {
                            x.IsFind = true;
                            x.FindId = info.Id;
                        }
                    });
                }
            });
        }

        LogHelper.Info($"{Worksheet.Name} 遍历包含关系结束");
    }

    public void BindWorkbook(OleObjectBase oleObjectBase)
    {
        OleObjects.Add(oleObjectBase);
    }

    public List<OleObjectBase> OleObjects { get; set; } = new List<OleObjectBase>();
    protected override void FinalizeResource()
    {
        OleObjects.Clear();
        if (Worksheet != null)
        {
            Worksheet.Dispose();
            Worksheet = null;
        }
    }
}
