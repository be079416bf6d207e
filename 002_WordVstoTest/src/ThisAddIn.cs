/*
 * Holds the add-in's runtime state. On startup it builds the shared helpers, the clipboard history
 * and the document data manager, and only then hooks window activation and saving. Activating a
 * signed-in document's window makes it current and syncs the ribbon, and saving writes the
 * manager's data into the document. Properties read through Current are null while the manager has
 * no current document. Clipboard listening starts only when SetClipboardListen is called and stops
 * on shutdown. Each recorded clipboard change goes into the history, and a copy made in Word also
 * captures its bookmarked associations for a later paste.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Windows.ApplicationModel.DataTransfer;
using WordVstoTest.Common;
using WordVstoTest.Unities;
using WordVstoTest.ViewModels;
using Word = Microsoft.Office.Interop.Word;

namespace WordVstoTest
{
    public sealed partial class ThisAddIn
    {
        /// <summary>
        /// 插件启动时间
        /// </summary>
        public static DateTime RunTime { get; } = DateTime.Now;

        /// <summary>
        /// Clipboard content carrying this format was copied from Excel.
        /// </summary>
        private const string ExcelClipFormat = "XML Spreadsheet";

        /// <summary>
        /// Word's own copy carries its rich text beside the text.
        /// </summary>
        private const string WordClipFormat = "Rich Text Format";

        public DocumentDataManager DocumentDataManager { get; private set; }

        /// <summary>
        /// 当前文档数据
        /// </summary>
        public DocumentData Current => DocumentDataManager?.Current;

        /// <summary>
        /// The current document's settings (read from it by WordHelper.InitConfigInfo and saved into it); the user's defaults while no document is current.
        /// </summary>
        public ConfigInfoEntity ConfigInfo { get => Current?.ConfigInfoEntity ?? _configInfo; set => _configInfo = value; }

        /// <summary>
        /// Holds the user's defaults. ConfigInfo returns them only while no document is current,
        /// but setting ConfigInfo always writes here and never into the current document's
        /// settings.
        /// </summary>
        private ConfigInfoEntity _configInfo;

        public AppType AppType { get; private set; }

        /// <summary>
        /// Defaults to Analysis. Activation and StartByActivateWindow pass whether the role is
        /// Analysis to SetCurrentDoc, and LoginOut closes panels by role.
        /// </summary>
        public Role Role { get; set; } = Role.Analysis;

        /// <summary>
        /// Screen scale: 1 at 96 dpi.
        /// </summary>
        public float DPI { get; private set; } = 1;

        public DisplayHelper DisplayHelper { get; private set; }

        public WordHelper.ChartDataInfoHelper ChartDataInfoHelper { get; private set; }

        public WordCopyBookmarkHelper WordCopyBookmarkHelper { get; private set; }

        public RegexHelper PreregexHelper { get; private set; }

        public RegexHelper EndregexHelper { get; private set; }

        /// <summary>
        /// Runs tasks on the Word UI thread.
        /// </summary>
        public TaskScheduler SyncContextTaskScheduler { get; private set; }

        /// <summary>
        /// 剪切板历史, shared by every window.
        /// </summary>
        public HistoryViewModel HistoryViewModel { get; private set; }

        public CheckViewModel CheckViewModel => Current?.CustomTaskPanelManager?.CheckViewTaskPanelInfo?.CheckViewModel;

        public AssociateViewModel AssociateViewModel => Current?.AssociateViewModel;

        public StaticViewModel StaticViewModel => Current?.CustomTaskPanelManager?.AssociationTaskPanelInfo?.StaticViewModel;

        /// <summary>
        /// 当前剪切板内容是否来自Excel
        /// </summary>
        public bool HoldMessageFormExcel { get; set; }

        /// <summary>
        /// While false, clipboard changes are not added to the history (the working paper is being
        /// generated).
        /// </summary>
        public bool IsListenClip { get; set; } = true;

        /// <summary>
        /// Keeps the clipboard handler from being subscribed twice, or unsubscribed when it was
        /// never subscribed.
        /// </summary>
        private bool _isClipboardListening;

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            // The dispatcher of the thread running startup is kept so later Invoke calls, as in
            // LoginOut, come back to this thread.
            Globals.Dispatcher = Dispatcher.CurrentDispatcher;
            // TaskScheduler.FromCurrentSynchronizationContext throws when no context is set, so a
            // dispatcher-bound context is installed first.
            if (SynchronizationContext.Current == null)
            {
                SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Globals.Dispatcher));
            }
            SyncContextTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            // A host name containing "wps" in any case gives Wps; any other name, or a null name,
            // gives Word.
            AppType = (Application.Name ?? string.Empty).IndexOf("WPS", StringComparison.OrdinalIgnoreCase) >= 0 ? AppType.Wps : AppType.Word;
            DisplayHelper = new DisplayHelper();
            DPI = GetDpi();
            ConfigInfo = CommonHelper.GetDetailSetInfo();
            ChartDataInfoHelper = new WordHelper.ChartDataInfoHelper();
            WordCopyBookmarkHelper = new WordCopyBookmarkHelper();
            PreregexHelper = new RegexHelper(RegexHelper.ForTPattern);
            EndregexHelper = new RegexHelper(RegexHelper.EndTPattern);
            HistoryViewModel = new HistoryViewModel();
            DocumentDataManager = new DocumentDataManager();

            // Both handlers use DocumentDataManager, so they are hooked only after it exists; an
            // event arriving earlier would meet a null manager.
            Application.WindowActivate += Application_WindowActivate;
            Application.DocumentBeforeSave += Application_DocumentBeforeSave;
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            StopClipboardList();
        }

        /// <summary>
        /// Reads the horizontal dpi of the desktop's graphics, so 144 dpi gives 1.5. Any failure is
        /// logged and the scale falls back to 1.
        /// </summary>
        private static float GetDpi()
        {
            try
            {
                using (var g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                {
                    return g.DpiX / 96f;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("GetDpi", ex);
                return 1;
            }
        }

        /// <summary>
        /// A signed-in window becomes the current document when activated; the ribbon follows the
        /// window's sign-in state.
        /// </summary>
        private void Application_WindowActivate(Word.Document Doc, Word.Window Wn)
        {
            try
            {
                // GetOrCreate gives every activated document start info, signed in or not, so the
                // ribbon buttons are reset for every window. Errors are logged, not thrown back
                // into Word's event.
                var info = DocumentDataManager.DocumentStartManager.GetOrCreate(Doc);
                if (info.IsLogin)
                {
                    DocumentDataManager.SetCurrentDoc(Doc, Wn, Role == Role.Analysis);
                    DocumentDataManager.SyncRibbonData(Globals.Ribbons.RibbonDesigner);
                }
                info.ResetBtn();
            }
            catch (Exception ex)
            {
                LogHelper.Error("Application_WindowActivate", ex);
            }
        }

        private void Application_DocumentBeforeSave(Word.Document Doc, ref bool SaveAsUI, ref bool Cancel)
        {
            // Cancel and SaveAsUI are left as Word set them, so the save always goes ahead, Save
            // As included.
            DocumentDataManager.SaveDataToDoc(Doc);
        }

        /// <summary>
        /// 为当前激活窗口启动插件数据及面板
        /// </summary>
        public void StartByActivateWindow()
        {
            // Unlike window activation, this does not check the window's sign-in state before
            // making its document current.
            DocumentDataManager.SetCurrentDoc(Application.ActiveDocument, Application.ActiveWindow, Role == Role.Analysis);
        }

        /// <summary>
        /// 单个窗口退出登录
        /// </summary>
        public void LoginOut(DocumentStartInfo<Tuple<int, int>> info)
        {
            info.IsLogin = false;
            // A window with no document data has no panels to close.
            var data = DocumentDataManager[info.Key];
            if (data != null)
            {
                data.CustomTaskPanelManager.CloseAllPanel(Role);
            }
            // Only the current window's buttons are reset. Invoke runs the reset on the thread
            // captured at startup, whatever thread calls LoginOut.
            if (info.Key.Equals(DocumentDataManager.CurrentDocId))
            {
                Globals.Dispatcher.Invoke(() => info.ResetBtn());
            }
        }

        /// <summary>
        /// 文档关闭时释放其数据
        /// </summary>
        public void RegisterShutDown(Microsoft.Office.Tools.Word.Document vstoDoc)
        {
            // The key is read at registration, so when the document shuts down its own data is
            // released, even if another document has become current by then.
            var key = DocumentDataManager.CurrentDocId;
            vstoDoc.Shutdown += (s, e) => DocumentDataManager.CloseCurrentDoc(key);
        }

        /// <summary>
        /// Matches the DocID first and then any of that document's window handles. A document open
        /// in several windows is found through any of them; null is returned when nothing matches.
        /// </summary>
        public Word.Document GetDocumentById(int docId, int hwnd)
        {
            foreach (Word.Document doc in Application.Documents)
            {
                if (doc.DocID != docId)
                {
                    continue;
                }
                foreach (Word.Window window in doc.Windows)
                {
                    if (window.Hwnd == hwnd)
                    {
                        return doc;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Selects in the review list the association laid out at the given scroll position.
        /// </summary>
        public void RefreshCheckItemLight(int scrolled)
        {
            // A missing current document, review panel or list data makes this do nothing.
            var layout = Current?.WordBookMKLayout;
            var checkViewModel = CheckViewModel;
            if (layout == null || checkViewModel == null || checkViewModel.Datas == null)
            {
                return;
            }
            // Turns the scroll position into a pixel offset from the layout's total and half-page
            // heights; GetMatchAssociation then names the association laid out there, if any.
            var matchPx = WordBookMKLayout.GetScrolledPx(scrolled, layout.TotalHeigh, layout.HalfPageHeigh);
            if (layout.GetMatchAssociation(matchPx, out string associationId))
            {
                var item = checkViewModel.Datas.AllAssociation.FirstOrDefault(x => x.ID == associationId);
                if (item != null && checkViewModel.Datas.DgSelectItem != item)
                {
                    checkViewModel.Datas.DgSelectItem = item;
                }
            }
        }

        /// <summary>
        /// 开始监听剪切板
        /// </summary>
        public void SetClipboardListen()
        {
            if (!_isClipboardListening)
            {
                _isClipboardListening = true;
                Clipboard.ContentChanged += Clipboard_ContentChanged;
            }
        }

        /// <summary>
        /// 停止监听剪切板
        /// </summary>
        public void StopClipboardList()
        {
            if (_isClipboardListening)
            {
                _isClipboardListening = false;
                Clipboard.ContentChanged -= Clipboard_ContentChanged;
            }
        }

        private void Clipboard_ContentChanged(object sender, object e)
        {
            // While the working paper is generated, changes are ignored entirely, the Excel flag
            // included.
            if (!IsListenClip)
            {
                return;
            }
            try
            {
                var content = Clipboard.GetContent();
                // Set on every change that is heard, before AddClip, so the flag always describes
                // the latest clipboard content.
                HoldMessageFormExcel = content.Contains(ExcelClipFormat);
                // When AddClip returns false, nothing below runs and the earlier clip's copy state
                // stays as it was.
                if (HistoryViewModel.AddClip(out ClipHistoryItem item, false))
                {
                    // A later clip leaves the earlier Word copy behind: that clip pastes its text only.
                    if (WordCopyBookmarkHelper.CurrentPasteOperation != null)
                    {
                        WordCopyBookmarkHelper.CurrentPasteOperation.IsCurrent = false;
                    }
                    // A Word copy needs rich text, no Excel format and a current document. Content
                    // from Excel that also carries rich text is not treated as a Word copy.
                    WordCopyBookmarkHelper.IsCurrentWordCopy = !HoldMessageFormExcel && Current != null && content.Contains(WordClipFormat);
                    if (WordCopyBookmarkHelper.IsCurrentWordCopy)
                    {
                        // The selection still holds a copy; after a cut it is empty and the cut's
                        // associations are put aside (NeedRemoveAssociation) for its paste.
                        var range = Application.Selection.Range;
                        WordCopyBookmarkHelper.GetCopyAssociationInfo(range);
                        if (range.Start == range.End)
                        {
                            Current.WordBookMKLayout.DoCheckBooksChanged();
                        }
                        // The history item keeps the paste operation just captured and marks it
                        // current. The block above clears that mark again when a later clip is
                        // recorded.
                        item.CopyPaste = WordCopyBookmarkHelper.CurrentPasteOperation;
                        item.CopyPaste.IsCurrent = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Clipboard reads can fail while another program holds the clipboard; the error is
                // logged and the change is skipped.
                LogHelper.Error("Clipboard_ContentChanged", ex);
            }
        }

        #region VSTO 生成的代码

        private void InternalStartup()
        {
            // FinishInitialization calls this before OnStartup, so both handlers are attached
            // before the Startup event is raised.
            this.Startup += new EventHandler(ThisAddIn_Startup);
            this.Shutdown += new EventHandler(ThisAddIn_Shutdown);
        }

        #endregion
    }
}
