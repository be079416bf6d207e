/*
 * Generates a draft Excel workbook from a Word document and records the result back into that
 * document. ExportExcelDraftOfficePageNo loads or creates match info kept in the document's custom
 * XML and builds contents rows with GenerateDraftToExcel.ResolvingWordMenuContents. It then hands
 * generation to SpireGenerateHelper, saves the match info and the document, and zips the
 * associated-file folder next to the output. RecoverDraftOfficeLink rebuilds links in an existing
 * workbook using workbook info from the same custom XML. SpireGenerateHelper.CurTempFileDir is
 * static state set at the start of export and read again by the zip step.
 */
using Microsoft.Office.Interop.Excel;
using Spire.Xls;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using WordVstoTest.Common;
using WordVstoTest.Unities;
using WordVstoTest.ViewModels;
using static WordVstoTest.WordVsto.XmlDocHelper;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;
using WordVstoTest.Entity;
using System.Windows.Controls;
using Microsoft.Office.Interop.Word;
using Exception = System.Exception;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.IO.Packaging;
using System.Runtime.InteropServices.ComTypes;

namespace WordVstoTest
{
    public class NewGenerateDraftToExcel : DisposableObj
    {
        protected override void FinalizeResource() {
            base.FinalizeResource();
        }

        #region 新底稿生成方式 
        /// <summary>
        /// ExportExcelDraftOfficePageNo
        /// </summary>
        /// <param name="wordMenuContents"></param>
        /// <param name="AllAssociationViewModel"></param>
        /// <param name="outPutPath"></param>
        /// <returns></returns>
        public bool ExportExcelDraftOfficePageNo(string wordMenuContents, AllAssociationViewModel AllAssociationViewModel, ref string outPutPath, out Dictionary<string, bool> tempFileIdDic, System.Tuple<int, int> documentKey, bool isCheck = false)
        {
            // Set first because generation and the later zip step both use this static directory.
            SpireGenerateHelper.CurTempFileDir = CommonHelper.DraftAssociateFileCurDocument;
             
                bool isSuccess = false;
                try
                {
                    tempFileIdDic = new Dictionary<string, bool>();
                    Globals.ThisAddIn.Current.AllAssociationViewModel.DoRefreshPageNo();
                    var strValues = GenerateDraftToExcel.ResolvingWordMenuContents(wordMenuContents);
                    Microsoft.Office.Interop.Word.Document currentDoc = Globals.ThisAddIn.GetDocumentById(documentKey.Item1, documentKey.Item2);
                    //1.从xml中初始化对象
                    DraftExcelMatchInfo draftExcelMatchInfo = null;
                draftExcelMatchInfo = DraftExceCustomXmlHelper.LoadFromCustomXML(currentDoc, null);
                // No stored info means a first generation, so a new record gets the current
                // timestamp and a fresh GUID.
                if (draftExcelMatchInfo == null)
                    {
                        //如果为空初始化
                        draftExcelMatchInfo = new DraftExcelMatchInfo(outPutPath, DateTime.Now.ToString("yyyyMMddHHmmss"), Guid.NewGuid().ToString());
                    }
                    else
                    {
                        if (isCheck)
                        {
                            // The file name is draftExcelMatchInfo.ToString(), the same string
                            // later passed as excelNo and logged as the check code.
                            outPutPath = Path.Combine(Path.GetDirectoryName(outPutPath), $"{draftExcelMatchInfo}.xlsx");

                            if (File.Exists(outPutPath))
                            {
                                return true;
                            }
                        }
                        try
                        {
                            draftExcelMatchInfo.GenerateDateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                            // Each regeneration refreshes the timestamp and raises the draft
                            // number; if either assignment throws, a fresh record replaces the
                            // loaded one.
                            draftExcelMatchInfo.DraftExcelNo += 1;
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Info($"draftExcelMatchInfo 反序列化异常：{ex}");
                            draftExcelMatchInfo = new DraftExcelMatchInfo(outPutPath, DateTime.Now.ToString("yyyyMMddHHmmss"), Guid.NewGuid().ToString());
                        }
                    }
                    //匹配表信息（已经转成json结构）存档在Excel中，原来的文档结构也需要保存下来
                WorkbookInfo wbInfo = null;
                    try
                    {
                        // Missing or unreadable workbook info is only logged, and Generate then
                        // receives null.
                        wbInfo = CustomWorkBookXmlHelper.LoadFromCustomXML(currentDoc, null);
                    }
                    catch (Exception e)
                    {
                        LogHelper.Info($"word文档绑定xml异常：{e.Message}");
                    }

                    var spireGenerateHelper = new SpireGenerateHelper();
                    string excelNo = draftExcelMatchInfo.ToString();
                Globals.Ribbons.RibbonDesigner.UrlUpGenerateDraft();
                    Dictionary<string, string> associateLinkExcelLocDic;
                    // The callback stores the produced OLE objects into the document. The out
                    // values give the cell locations of associated links and the temp file ids.
                    spireGenerateHelper.Generate(outPutPath, AllAssociationViewModel, excelNo, strValues, wbInfo, (oleObjs) => { 
                        Common.DocumentData.SaveWorkBook(oleObjs, currentDoc); 
                    }, out associateLinkExcelLocDic, out tempFileIdDic);
                draftExcelMatchInfo.AssociateLinkExcelLocDic = associateLinkExcelLocDic;
                    draftExcelMatchInfo.ExcelPath = outPutPath;
                    // History paths are reset on every generation.
                    draftExcelMatchInfo.HistoryExcelPath = new List<string>();
                    //生成完底稿，将现版本更新到xml文件中
                    bool ret = false;
                    if (!isCheck)
                    {
                        ret = DraftExceCustomXmlHelper.SaveToCustomXML(currentDoc, draftExcelMatchInfo, null);
                        if (ret == false)
                        {
                            // A failed save steps the draft number back, for example from 3 to 2,
                            // so the next attempt reuses it; a value of 1 is not lowered.
                            if (draftExcelMatchInfo.DraftExcelNo > 1)
                                draftExcelMatchInfo.DraftExcelNo--;
                            LogHelper.Info("底稿文件信息xml落地失败：" + draftExcelMatchInfo.ToString());
                        }
                        else
                        {
                            LogHelper.Info("底稿文件校验码：" + draftExcelMatchInfo.ToString());
                        }
                    }

                    isSuccess = true;
                    Globals.ThisAddIn.DocumentDataManager.AddWordRecord(currentDoc);
                    // Saving the document persists the custom XML and the record just added.
                    currentDoc.Save();
                    isSuccess = true;
                }
                catch (Exception)
                {
                throw;
                }

                #region 压缩文件 关联文件夹下被保护的文件无法被压缩
                try
                {
                    if (Directory.Exists(SpireGenerateHelper.CurTempFileDir))
                    {
                        var dirFileList = Directory.GetFiles(SpireGenerateHelper.CurTempFileDir, "*.*", SearchOption.AllDirectories);
                        if (dirFileList != null && dirFileList.Length > 0)
                        {
                            // For an output "C:\drafts\a.xlsx" this gives "C:\drafts\a关联文件.zip".
                            string dirZipPath = Path.Combine(Path.GetDirectoryName(outPutPath), $"{Path.GetFileNameWithoutExtension(outPutPath)}关联文件.zip");
                            // An existing archive is kept, not overwritten.
                            if (!File.Exists(dirZipPath))
                            {
                                ZipHelper zipHelp = new ZipHelper();
                                zipHelp.CreatZip(SpireGenerateHelper.CurTempFileDir, dirZipPath, CompressionLevel.NoCompression, true);
                            }
                    }
                    }
                }
                catch (Exception ex)
                {

                    // Zip failures are logged only; the method still returns the generation
                    // result.
                    LogHelper.Error($"zip 文件压缩异常：{ex}");
                }
                #endregion
                return isSuccess;
        }

        #endregion       
        /// <summary>
        /// 恢复（重构建）底稿的链接
        /// </summary>
        public bool RecoverDraftOfficeLink(ObservableCollection<AssociateEntityItem> AllAssociation, string draftExcelPath, System.Tuple<int, int> documentKey)
        {
            bool result = false;
            try
            {

                var currentDoc = Globals.ThisAddIn.GetDocumentById(documentKey.Item1, documentKey.Item2);
                WorkbookInfo wbInfoFrmXml = CustomWorkBookXmlHelper.LoadFromCustomXML(currentDoc, null);
                SpireGenerateHelper spireGenerateHelper = new SpireGenerateHelper();
                spireGenerateHelper.GenerateLink(AllAssociation, draftExcelPath, wbInfoFrmXml);
                result = true;
            }
            catch (Exception ex)
            {
                LogHelper.Info($"重新赋值超链接异常：{ex}");
                result = false;
            }

            return result;
        }
    }
}
