/*
 * Keeps the per-document state of a Word add-in and moves it between memory and the document's
 * custom XML parts. InitFromActiveDocument loads associations, images, chart data info and a
 * shared counter from the document, and SaveDataToCustomXML writes them back in a matching order,
 * adds a record entry first in the Check role, then removes copied temp files that no association
 * still needs. Record and association view models are reached through CustomTaskPanelManager,
 * which is dereferenced without a null check. Workbook objects are stored on their own as
 * gzip-compressed, base64-encoded JSON. Background config and bookmark-layout tasks are kept so
 * that callers can block on them before doing work that depends on them.
 */
using Microsoft.Office.Interop.Word;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using WordVstoTest.Entity;
using WordVstoTest.Unities;
using static WordVstoTest.Unities.WordHelper;
using WordVstoTest.ViewModels;
using WordVstoTest.WordVsto;
using static WordVstoTest.WordVsto.XmlDocHelper;
using Task = System.Threading.Tasks.Task;

namespace WordVstoTest.Common
{
    //用于保存一个文档内的全局数据
    public class DocumentData : IDisposable
    {
        /// <summary>
        /// Assigned only by InitFromActiveDocument; Doc exposes it read-only.
        /// </summary>
        Document _doc;
        public Document Doc
        {
            get { return _doc; }
        }
        /// <summary>
        /// Starts as true; nothing in this class changes it.
        /// </summary>
        public bool IsClosed { get; set; } = true;
        public ConfigInfoEntity ConfigInfoEntity { get; set; }
        /// <summary>
        /// Resolved again on every read through the panel manager. It yields null until the record
        /// panel info exists, which is why callers create the panel and then read this property
        /// again.
        /// </summary>
        public DocRecordViewModel DocRecordViewModel
        {
            get
            {
                return CustomTaskPanelManager.DocRecordTaskPanelInfo?.DocRecordViewModel;
            }
        }
        public CustomTaskPanelManager CustomTaskPanelManager { get; set; }

        public WordBookMKLayout WordBookMKLayout { get; set; }

        /// <summary>
        /// Like DocRecordViewModel, this is looked up live and is null while the association panel
        /// info is missing.
        /// </summary>
        public AssociateViewModel AssociateViewModel
        {
            get
            {
                return CustomTaskPanelManager.AssociationTaskPanelInfo?.AssociateViewModel;
            }
        }
        public AllAssociationViewModel AllAssociationViewModel { get; set; }

        protected CustomImageHelper CustomImageHelper { get; set; }
        protected ChartDataInfoHelper ChartDataInfoHelper { get; set; }

        /// <summary>
        /// Starts as a fresh instance. InitCommonData replaces it when the document holds stored
        /// common data, and SaveCommonData writes it back, so the counter continues across
        /// sessions.
        /// </summary>
        protected DataVariable DataVariable { get; set; } = new DataVariable();
        /// <summary>
        /// Each read calls DataVariable.GetNext instead of returning a stored number, so reading
        /// this property twice calls GetNext twice.
        /// </summary>
        public int NameCount { get { return DataVariable.GetNext(); } }

        #region 初始化赋值
        /// <summary>
        /// _doc must be assigned before InitAssociate runs, because InitAssociate reads title
        /// bookmarks through this.Doc rather than through its parameter.
        /// </summary>
        public void InitFromActiveDocument(Document Doc)
        {
            _doc = Doc;
            InitAssociate(Doc);
            InitChartDataInfoHelper(Doc);
            InitCommonData(Doc);
        }

        /// <summary>
        /// Set by SetInitConfigInfoTask and cleared by CheckInitConfigInfoSuccess after waiting on
        /// it.
        /// </summary>
        protected Task _InitConfigInfoTask;
        /// <summary>
        /// Set by SetRefreshBooksLayoutTask and cleared by HoldRefreshBooksLayoutTask after waiting
        /// on it.
        /// </summary>
        protected Task _RefreshBooksLayoutTask;



        #endregion
        #region 数据序列化
        public void SaveDataToCustomXML(Document doc)
        {
            try
            {
                // AddWordRecord is called with isVerify true here, so in the Check role a record
                // is written only when review tips exist.
                if(Globals.ThisAddIn.Role == Role.Check)
                {
                    AddWordRecord(doc, true);
                }
                // The parts collection is fetched once and shared by the three save steps that
                // take it.
                var parts = CommonCustomXMLHelperBase.GetCustomXMLParts(doc);
                // SaveAssociate rethrows its errors, so a failure there jumps to the catch below
                // and skips chart data, common data and temp-file cleanup.
                SaveAssociate(doc, parts);
                SaveChartDataInfoHelper(doc, parts);
                SaveCommonData(doc, parts);
                DelTempFile(doc);
                WindowsAPI.ClearMemory();
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller gets no sign that the save
                // failed.
                LogHelper.Error("SaveDataToCustomXML Have Error:" + ex.Message);
            }
        }
        /// <summary>
        /// 打开时需要加载工作底稿的数据
        /// </summary>
        /// <param name="doc"></param>
        public void InitAssociate(Document doc)
        {
            try
            {
                // The stored association list is read first. Items are added to the view model
                // only after the record panel has been checked for pending review advice.
                var parts = CommonCustomXMLHelperBase.GetCustomXMLParts(doc);

                var datas = XmlDocHelper.CustomXMLHelper.LoadFromCustomXML(doc, parts);
                // True when the newest record was written in the Analysis role and the current
                // user is in the Check role. For example, records [Check, Analysis] under a Check
                // user give true, and every loaded item is reset to NoRead with an empty
                // description.
                bool isHaveAdvice = false;
                // The property reads null until the panel info is created, so the second check
                // below reads it again after creation.
                if (DocRecordViewModel == null)
                {
                    CustomTaskPanelManager.CreateDocRecordTaskPanelInfo(doc.ActiveWindow);
                }
                if (DocRecordViewModel != null)
                {
                    if (DocRecordViewModel.RecordModelItems != null &&
                    DocRecordViewModel.RecordModelItems.Count > 0)
                    {
                        // The last entry is the newest because AddWordRecord always appends after
                        // replacing or keeping the previous tail.
                        var recordModel = DocRecordViewModel.RecordModelItems[DocRecordViewModel.RecordModelItems.Count - 1];
                        if (recordModel.Role == Role.Analysis && Globals.ThisAddIn.Role == Role.Check)
                        {
                            isHaveAdvice = true;
                        }
                    }
                }
                var dic = TitleBookmarkCustomXmlHelper.LoadFromCustomXML(this.Doc);
                // The title-bookmark helper on the view model is replaced only when the stored
                // data has at least one entry; otherwise the existing helper is kept.
                if (dic != null && dic.IDTitleBookmarks != null && dic.IDTitleBookmarks.Count() > 0)
                {
                    AllAssociationViewModel.AssociationTitleBookmarkHelper = dic;
                }
                if (datas != null)
                {
                    LogHelper.Info(string.Format("LoadBookmarkFromXML Count: {0}", datas.Count));
                    // Collection listening is switched off during the bulk add and switched back
                    // on afterwards.
                    AllAssociationViewModel.SetCollectionListen(false);
                    foreach (ChoiceAssociationInfoEntity item in datas)
                    {
                        if (isHaveAdvice)
                        {
                            item.Auditing = AuditingState.NoRead;
                            item.AuditingDesc = string.Empty;
                        }
                        AssociateEntityItem associateItem = AllAssociationViewModel.AddItem(item);
                        if (associateItem != null)
                        {
                            // The title bookmark for the item is looked up by its ID through the
                            // helper's indexer.
                            associateItem.InitIfHaveTitleBMark(doc, AllAssociationViewModel.AssociationTitleBookmarkHelper[item.ID]);
                        }
                    }
                    AllAssociationViewModel.SetCollectionListen(true);
                }
                AllAssociationViewModel.InitAllAssociation();
                // Images are loaded after the associations are added so that BindImage can attach
                // bitmaps to the files already in AllAssociation.
                CustomImageHelper = new CustomImageHelper();
                CustomImageHelper.LoadFromCustomXML(doc);
                BindImage(CustomImageHelper, AllAssociationViewModel.AllAssociation);
            }
            catch (Exception ex)
            {
                // Logged at Info level and swallowed, so opening the document continues with
                // whatever was loaded before the error.
                LogHelper.Info(String.Format("InitAssociate Exception: {0}", ex));
            }

        }
        public void InitAssociateAdvice(Document doc)
        {
            // Runs the same advice check as InitAssociate, but applies the reset to associations
            // that are already loaded instead of to items read from XML.
            try
            {
                bool isHaveAdvice = false;
                if (DocRecordViewModel == null)
                {
                    CustomTaskPanelManager.CreateDocRecordTaskPanelInfo(doc.ActiveWindow);
                }
                if (DocRecordViewModel != null)
                {
                    if (DocRecordViewModel.RecordModelItems != null &&
                        DocRecordViewModel.RecordModelItems.Count > 0)
                    {
                        var recordModel = DocRecordViewModel.RecordModelItems[DocRecordViewModel.RecordModelItems.Count - 1];
                        if (recordModel.Role == Role.Analysis && Globals.ThisAddIn.Role == Role.Check)
                        {
                            isHaveAdvice = true;
                        }
                    }
                }
                if (isHaveAdvice && AllAssociationViewModel != null && AllAssociationViewModel.AllAssociation != null)
                {
                    foreach (AssociateEntityItem item in AllAssociationViewModel.AllAssociation)
                    {
                        item.AuditingDesc = string.Empty;
                        item.Auditing = AuditingState.NoRead;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(String.Format("InitAssociateAdvice Exception: {0}", ex));
            }
        }
        /// <summary>
        /// 保存底稿附件的数据
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="parts"></param>
        protected void SaveAssociate(Document doc, Microsoft.Office.Core.CustomXMLParts parts)
        {
            try
            {
                // Temp files are copied before serializing, and only the ChoiceAssociation of each
                // item is written to the association part.
                CommonHelper.CopyAllTempFiles(AllAssociationViewModel.AllAssociation, CommonHelper.DocCopyFilePath(ConfigInfoEntity, true));
                XmlDocHelper.CustomXMLHelper.SaveToCustomXML(doc, AllAssociationViewModel.AllAssociation.Select(x => x.ChoiceAssociation).ToList(), parts);
                TitleBookmarkCustomXmlHelper.SaveToCustomXML(doc, AllAssociationViewModel.AssociationTitleBookmarkHelper);
                // Image info from the association items is merged into the image helper before it
                // is saved, so the saved image part reflects the current associations.
                CustomImageHelper.MergeImageInfoFromAssociateEntityItem(AllAssociationViewModel.AllAssociation);
                CustomImageHelper.SaveToCustomXML(doc);
                XmlDocHelper.WordConfigerCustomXmlHelper.SaveToCustomXML(doc, ConfigInfoEntity, parts);
                CommonHelper.SaveDetailSetInfo(ConfigInfoEntity);
            }
            catch (System.Exception ex)
            {
                LogHelper.Info(String.Format("SaveAssociate exception：{0}", ex));
                // Rethrows after logging so that SaveDataToCustomXML stops before the later save
                // steps.
                throw;
            }
        }

        public void AddWordRecord(Document doc, bool isVerify = false)
        {
            try
            {
                // A verified call in the Check role writes nothing when the review panel is
                // missing or has zero tips. An unverified call always builds a record.
                if (isVerify && Globals.ThisAddIn.Role == Role.Check)
                {
                    if (CustomTaskPanelManager.CheckViewTaskPanelInfo == null || CustomTaskPanelManager.CheckViewTaskPanelInfo.CheckViewModel.TipsCount == 0)
                    {
                        return;
                    }
                }

                var recordModel = new RecordModel();
                recordModel.Role = Globals.ThisAddIn.Role;
                recordModel.RecordAuthor = UserManager.Instance.UserName;
                recordModel.AuthorInfo = UserManager.Instance.UserID;
                // The format gives the month and day without leading zeros and the time as 24-hour
                // hours and minutes.
                recordModel.RecordDateTime = DateTime.Now.ToString("yyyy-M-d HH:mm");
                switch (recordModel.Role)
                {
                    case Role.Analysis:
                        recordModel.RecordDesc = "撰写";
                        break;
                    case Role.Check:
                        // The Check branch reads CheckViewTaskPanelInfo without a null check. If
                        // an unverified call reaches it while that panel is missing, the exception
                        // is caught and logged below, and no record is saved.
                        recordModel.RecordDesc = string.Format("共给出{0}条审阅意见", CustomTaskPanelManager.CheckViewTaskPanelInfo.CheckViewModel.TipsCount);
                        recordModel.CheckAdvice = CustomTaskPanelManager.CheckViewTaskPanelInfo.CheckViewModel.TipsTotal;
                        break;
                    default:
                        break;
                }
                List<RecordModel> recordModels = XmlDocHelper.WordRecordCustomXmlHelper.LoadFromCustomXML(doc);
                // With no stored list, the new record becomes the whole history.
                if (recordModels == null)
                {
                    recordModels = new List<RecordModel>();
                    recordModels.Add(recordModel);
                }
                else
                {
                    if (recordModels.Count > 0)
                    {
                        var lastRecord = recordModels[recordModels.Count - 1];
                        // Consecutive saves by the same author in the same role collapse into one
                        // entry. For example, [Analysis by A] plus a save by A in Analysis stays
                        // one entry, while a following save by B in Check makes two.
                        if (lastRecord.AuthorInfo == recordModel.AuthorInfo && lastRecord.Role == recordModel.Role)
                        {
                            recordModels.RemoveAt(recordModels.Count - 1);
                        }
                    }

                    recordModels.Add(recordModel);
                }
                // The updated history is written to the document before the panel is refreshed, so
                // the display matches what was saved.
                XmlDocHelper.WordRecordCustomXmlHelper.SaveToCustomXML(doc, recordModels);
                #region 显示核验记录控件
                if (DocRecordViewModel == null)
                {
                    CustomTaskPanelManager.CreateDocRecordTaskPanelInfo(doc.ActiveWindow);
                }
                // The displayed list is cleared and refilled from the saved list rather than
                // appended to. DocRecordViewModel is read again after the panel is created.
                DocRecordViewModel.RecordModelItems.Clear();
                foreach (var item in recordModels)
                {
                    DocRecordViewModel.RecordModelItems.Add(item);
                }
                #endregion 显示核验记录控件
            }
            catch (Exception ex)
            {
                LogHelper.Info(String.Format("AddWordRecord Exception：{0}", ex));
            }
        }

        #endregion
        #region 支持老格式的数据处理
        private void BindImage(CustomImageHelper customImageHelper, ICollection<AssociateEntityItem> collections)
        {
            // Gives each associated file with a non-empty ID its bitmap from the image helper.
            // This happens only when the file's CustomData is null or any string; files that
            // already hold a non-string object are left as they are.
            if (collections.Count > 0)
            {
                //绑定属性
                foreach (var item in collections)
                {
                    item.AssociateFiles.ForEach((entity) =>
                    {
                        if (!string.IsNullOrEmpty(entity.ID))
                        {
                            if (entity.CustomData == null || "image".Equals(entity.CustomData) || entity.CustomData is string)
                            {
                                // Files with no image entry for their ID keep their current
                                // CustomData.
                                if (customImageHelper[entity.ID] != null)
                                {
                                    entity.CustomData = customImageHelper[entity.ID].BitmapSource;
                                }
                            }
                        }

                    });
                }
            }
        }
        #endregion


        #region ChartDataInfoHelpert
        private void InitChartDataInfoHelper(Document doc)
        {
            // The document's chart data info is loaded and merged into the add-in-wide helper,
            // which SaveChartDataInfoHelper later filters by ID.
            ChartDataInfoHelperCustomXmlHelper chartDataInfoHelperCustomXmlHelper = new ChartDataInfoHelperCustomXmlHelper();
            ChartDataInfoHelper = chartDataInfoHelperCustomXmlHelper.LoadFromCustomXML(doc);
            Globals.ThisAddIn.ChartDataInfoHelper.MergeFromChartDataInfo(ChartDataInfoHelper);
        }
        private void SaveChartDataInfoHelper(Document doc, Microsoft.Office.Core.CustomXMLParts parts)
        {
            // Distinct is applied to (ID, IsChartData) pairs, so an ID that appears once as chart
            // data and once not lands in both lists. For example, files (a,false), (a,true) and
            // (b,false) give othIds [a, b] and chartIds [a].
            var dataInfos = AllAssociationViewModel.AllAssociation.SelectMany(x => x.AssociateFiles).Select(x => new { x.ID, x.IsChartData }).Distinct();
            List<string> othIds = dataInfos.Where(x => x.IsChartData == false).Select(x => x.ID).ToList();
            List<string> chartIds = dataInfos.Where(x => x.IsChartData == true).Select(x => x.ID).ToList();
            ChartDataInfoHelper chartDataInfoHelper = Globals.ThisAddIn.ChartDataInfoHelper.GetChartDataInfoFromIds(othIds, chartIds);
            // Nothing is written when the add-in helper returns null for these IDs.
            if (chartDataInfoHelper != null)
            {
                ChartDataInfoHelperCustomXmlHelper chartDataInfoHelperCustomXmlHelper = new ChartDataInfoHelperCustomXmlHelper();
                chartDataInfoHelperCustomXmlHelper.SaveToCustomXML(doc, chartDataInfoHelper, parts);
            }
        }
        #endregion
        /// <summary>
        /// 删除文档的临时文件夹
        /// </summary>
        /// <param name="doc"></param>
        private void DelTempFile(Document doc)
        {
            try
            {
                // Cleanup runs in two stages, and only when a temp file path is configured. The
                // first stage needs matching draft Excel info and a non-empty temp ID dictionary.
                // The second stage runs regardless of the first and deletes when nothing refers to
                // a copied or downloaded file.
                if (ConfigInfoEntity != null && !string.IsNullOrEmpty(ConfigInfoEntity.TempFilePath))
                {
                    DraftExcelMatchInfo draftExcelMatchInfo = XmlDocHelper.DraftExceCustomXmlHelper.LoadFromCustomXML(doc);
                    if (draftExcelMatchInfo != null && ExcelHelper.DraftExcelPathIsMatch(draftExcelMatchInfo.ExcelPath, draftExcelMatchInfo.ToString()))
                    {
                        if (CustomTaskPanelManager != null && CustomTaskPanelManager.AssociationTaskPanelInfo != null
                            && CustomTaskPanelManager.AssociationTaskPanelInfo.StaticViewModel != null)
                        {
                            var dicTemp = CustomTaskPanelManager.AssociationTaskPanelInfo.StaticViewModel.TempFileIdDic;
                            if (dicTemp != null && dicTemp.Count > 0)
                            {
                                // The folder stays unless every copied file, every file without a
                                // copy or path, and every downloaded mark has its ID in the temp
                                // dictionary.
                                bool canDeleteCopies = true;
                                if (AllAssociationViewModel != null && AllAssociationViewModel.AllAssociation != null && AllAssociationViewModel.AllAssociation.Count > 0)
                                {
                                    foreach (var item in AllAssociationViewModel.AllAssociation)
                                    {
                                        foreach (var fileEntity in item.AssociateFiles)
                                        {
                                            if (!string.IsNullOrEmpty(fileEntity.FileCopyPath))
                                            {
                                                // A copied file whose ID is not in the temporary ID
                                                // dictionary keeps the folder. Any single miss sets
                                                // canDeleteCopies to false and stops the scan.
                                                if (!dicTemp.ContainsKey(fileEntity.ID))
                                                {
                                                    canDeleteCopies = false;
                                                    break;
                                                }
                                            }
                                            else if (string.IsNullOrEmpty(fileEntity.Path) && !dicTemp.ContainsKey(fileEntity.ID))
                                            {
                                                //只要有一个文件没有上传，那么则保留所有的临时文件。
                                                canDeleteCopies = false;
                                                break;
                                            }

                                            // Marks are checked even after the file checks above,
                                            // and a downloaded mark whose ID is missing from the
                                            // dictionary clears the flag.
                                            if (fileEntity.MarkInfoList != null)
                                            {
                                                foreach (var markEntity in fileEntity.MarkInfoList)
                                                {
                                                    if (!string.IsNullOrEmpty(markEntity.DownLoadPath) && !dicTemp.ContainsKey(markEntity.ID))
                                                    {
                                                        canDeleteCopies = false;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        // The inner breaks leave only their own loop, so this
                                        // check is what ends the scan over the associations once
                                        // any file or mark has cleared the flag.
                                        if (!canDeleteCopies)
                                        {
                                            break;
                                        }
                                    }
                                    if (canDeleteCopies)
                                    {
                                        CommonHelper.DelDir(CommonHelper.DocCopyFilePath(ConfigInfoEntity, false));
                                    }
                                }
                            }
                        }
                    }
                    // Counts the files that still have a copy path plus the marks that still have
                    // a download path. For example, two associations whose files have no
                    // FileCopyPath and whose marks have no DownLoadPath give i = 0, so the folder
                    // is deleted.
                    if (AllAssociationViewModel != null && AllAssociationViewModel.AllAssociation != null)
                    {
                        int i = 0;
                        foreach (var item in AllAssociationViewModel.AllAssociation)
                        {
                            foreach (var fileEntity in item.AssociateFiles)
                            {
                                if (!string.IsNullOrEmpty(fileEntity.FileCopyPath))
                                {
                                    ++i;
                                }
                                if (fileEntity.MarkInfoList != null)
                                {
                                    foreach (var markEntity in fileEntity.MarkInfoList)
                                    {
                                        if (!string.IsNullOrEmpty(markEntity.DownLoadPath))
                                        {
                                            ++i;
                                        }
                                    }
                                }
                            }
                        }
                        if (i == 0)
                        {
                            CommonHelper.DelDir(CommonHelper.DocCopyFilePath(ConfigInfoEntity, false));
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures are only logged, so a cleanup error never fails the save.
                LogHelper.Info(String.Format("DelTempFile Exception：{0}", ex));
            }
        }
        #region CommonData
        private void InitCommonData(Document Doc)
        {
            // When the document holds no common data, or holds it without a DataVariable, the
            // default instance is kept.
            CommonDataCustomXmlHelper commonDataCustomXmlHelper = new CommonDataCustomXmlHelper();
            CommonData commonData = commonDataCustomXmlHelper.LoadFromCustomXML(Doc);
            if (commonData != null && commonData.DataVariable != null)
            {
                this.DataVariable = commonData.DataVariable;
            }
        }
        private void SaveCommonData(Document doc, Microsoft.Office.Core.CustomXMLParts parts)
        {
            CommonDataCustomXmlHelper commonDataCustomXmlHelper = new CommonDataCustomXmlHelper();
            // A new CommonData wraps the current DataVariable, so counter values handed out
            // through NameCount are stored with the document.
            CommonData commonData = new CommonData();
            commonData.DataVariable = this.DataVariable;
            commonDataCustomXmlHelper.SaveToCustomXML(doc, commonData, parts);
        }
        #endregion
        #region Dispose
        public void Dispose()
        {
            // Only the task panels are released; the document and the view models are left as they
            // are.
            CustomTaskPanelManager.DelAllPanel();
        }
        #endregion

        #region 工作簿SpireChat单独保存

        public static List<OleObj> GetOleObjs(Document doc)
        {
            // Decodes in the reverse order of SaveWorkBook: base64, then gunzip, then UTF-8, then
            // a JSON list. The result is an empty list when the document has no workbook info.
            WorkbookInfo workbookInfo = XmlDocHelper.CustomWorkBookXmlHelper.LoadFromCustomXML(doc);
            List<OleObj> excels = new List<OleObj>();
            if (workbookInfo != null)
            {
                byte[] bytesReal = Convert.FromBase64String(workbookInfo.Data);
                var bytesTemp = CommonHelper.GZipDecompress(bytesReal);
                string result = Encoding.UTF8.GetString(bytesTemp);
                excels = JsonConvert.DeserializeObject<List<OleObj>>(result);
            }
            return excels;
        }
        public static void SaveWorkBook(List<OleObj> oleObjs, Document doc)
        {
            // Encodes as JSON, then UTF-8 bytes, then gzip, then base64 so that the data can be
            // kept as text in a custom XML part.
            string json = JsonConvert.SerializeObject(oleObjs);
            var bytesTemp = Encoding.UTF8.GetBytes(json);
            var bytesReal = CommonHelper.GZipCompress(bytesTemp);
            var dataBase64 = Convert.ToBase64String(bytesReal);
            XmlDocHelper.CustomWorkBookXmlHelper.SaveToCustomXML(doc, new WorkbookInfo { Data = dataBase64 });
        }

        public bool IsCanGenerate(Document doc)
        {
            LogHelper.Info("开始检验当前的底稿关联是否信息完全");
            // Returns true when every OLE object referenced by the associations is either in the
            // cached workbook list, matched by Name against Id, or has a FilePath that exists on
            // disk.
            var GroupedDics = SpireGenerateHelper.GetAssociationsOleObject(AllAssociationViewModel.AllAssociation);
            var allOleObjects = GroupedDics.SelectMany(x => x.Item2).ToList();

            //将保存的工作簿以Dictionary的形式保存
            Dictionary<string, OleObj> oleObjsDic = GetOleObjs(doc).ToDictionary(x => x.Name, x => x);

            //底稿关联里依旧存在的那一部分没有保存在工作簿中的对象-->这些对象需要在本地文档中查找-->这些对象有两种不同的形式{1、关联当前工作底稿模板中的对象  2、关联工作底稿之外的普通Excel里的对象}
            List<OleObjectBase> needFindOles = allOleObjects.Where(x => oleObjsDic.ContainsKey(x.Id) == false).ToList();
            // For example, five referenced objects with three cached leave two to find locally. If
            // one of those two files is missing, the method logs it and returns false.
            int countOutOfCache = needFindOles.Count();
            if (countOutOfCache == 0)
            {
                LogHelper.Info("当前的底稿关联信息完全,全在缓存的工作簿中!");
                return true;
            }
            else
            {
                LogHelper.Info($"有{countOutOfCache}的底稿关联需要在本地文档中查找");
            }

            // Holds exactly the objects that make the result below false, and is used only to log
            // their descriptions and paths.
            List<OleObjectBase> notExistInLocal = needFindOles.Where(x => File.Exists(x.FilePath) == false).ToList();
            bool result = needFindOles.All(x => File.Exists(x.FilePath) == true);
            if (result == false)
            {
                notExistInLocal.ForEach(item => LogHelper.Info("[" + item.Description + "] FilePath:[" + item.FilePath + "] 不存在！"));

            }
            return result;
        }
        #endregion


        #region 用来等待后台任务完成

        /// <summary>
        /// The task is only stored here; CheckInitConfigInfoSuccess blocks on it later.
        /// </summary>
        public void SetInitConfigInfoTask(Task task)
        {
            _InitConfigInfoTask = task;
        }

        public void SetRefreshBooksLayoutTask()
        {
            // Started as LongRunning so that the layout refresh gets its own thread. Its
            // exceptions are swallowed inside the delegate, so waiting on it never reports a
            // failure.
            Task taskRefreshBooksLayout = Task.Factory.StartNew(() =>
            {
                try
                {
                    WordBookMKLayout.RefreshBooksLayout();
                }
                catch (Exception)
                {

                }
            }, TaskCreationOptions.LongRunning);
            _RefreshBooksLayoutTask = taskRefreshBooksLayout;
        }
        public void CheckInitConfigInfoSuccess()
        {
            // Blocks until the config task finishes, then drops the reference so that later calls
            // return at once.
            HoldTask(_InitConfigInfoTask, "初始化配置信息");
            _InitConfigInfoTask = null;
        }
        void HoldTask(Task task, string description)
        {
            // Null and already completed tasks are skipped without waiting. A task that is already
            // faulted counts as completed, so its error is not logged here.
            if (task != null)
            {
                if (!task.IsCompleted)
                {
                    try
                    {
                        LogHelper.Info($"[ThreadId:{Thread.CurrentThread.ManagedThreadId}]开始等待异步任务{description}！");
                        // Wait blocks the calling thread. A faulted task throws here, and that is
                        // logged as a failed wait instead of being passed on to the caller.
                        task.Wait();
                        LogHelper.Info($"[ThreadId:{Thread.CurrentThread.ManagedThreadId}]异步任务{description}结束！");
                    }
                    catch (Exception)
                    {
                        LogHelper.Error("异步等待" + description + "失败！");
                    }
                }
            }
        }
        public void HoldRefreshBooksLayoutTask()
        {
            // Waits for the layout refresh started by SetRefreshBooksLayoutTask, then clears it so
            // that a second call does not wait again.
            HoldTask(_RefreshBooksLayoutTask, "初始化底稿关联书签区域信息");
            _RefreshBooksLayoutTask = null;
        }
        #endregion
    }
}
