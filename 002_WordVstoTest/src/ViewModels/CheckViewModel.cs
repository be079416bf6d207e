/*
 * Drives a Word add-in review pane that ties the document's associated items to a matching Excel
 * draft workbook. Events from the shared AllAssociationViewModel rebind the two grids, refresh the
 * numbered opinion text and, when auto-jump is on, move Excel to the selected item's location. A
 * one-shot 3-second timer marks that item Read. isExitsDraftOfficeFile finds the workbook from
 * match info kept in the document's custom XML, then sets _isExitsDraftOffice and FilePath. The
 * open, foreground, tiling, folder and link-repair steps read those two fields, so LoadCommand or
 * VerifyDraftExcel has to run detection before them.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using WordVstoTest.Entity;
using WordVstoTest.Unities;
using WordVstoTest.ViewModels;
using static WordVstoTest.WordVsto.XmlDocHelper;
using WordVstoTest.Commands;
using Application = Microsoft.Office.Interop.Excel.Application;
using Window = System.Windows.Window;

namespace WordVstoTest.ViewModels
{
    public class CheckViewModel : UseAssociationViewModelBase
    {
        // 初次加载是否检测到底稿文件
        private bool _isExitsDraftOffice;

        /// <summary>
        /// Set by recoverLinkInfo: true when it goes on to rebuild the workbook links, false when
        /// it stops because the workbook is already open in Excel.
        /// </summary>
        private bool isRecoverLink;

        /// <summary>
        /// Loaded lazily from the active document's custom XML by OpenFileCommand,
        /// ExcelAssociateMove and isExitsDraftOfficeFile, and cached after that. Its ToString() is
        /// the key every candidate workbook must match. ExcelPath and AssociateLinkExcelLocDic
        /// supply the remembered path and the per-item workbook locations. While it stays null, no
        /// workbook can be accepted.
        /// </summary>
        private Entity.DraftExcelMatchInfo draftExcelMatchInfo = null;

        private Thread thread = null;

        /// <summary>
        /// 可用于修改和填充台账意见
        /// </summary>
        public System.Windows.Controls.DataGrid DgCheck;
        /// <summary>
        /// Both grids are public fields assigned from outside, so every use checks them for null
        /// first. Each grid is bound to Datas.AllAssociation and scrolled to Datas.DgSelectItem.
        /// </summary>
        public System.Windows.Controls.DataGrid DgCheckList;

        /// <summary>
        /// 浏览底稿
        /// </summary>
        private System.Windows.Forms.OpenFileDialog fileDialog;

        /// <summary>
        /// 调整底稿gird
        /// </summary>
        public FrameworkElement content;

        /// <summary>
        /// 切换界面
        /// </summary>
        private RelayCommand _switchCommand;

        /// <summary>
        /// 添加未关联台帐
        /// </summary>
        private RelayCommand _addNoAssociateCommand;

        /// <summary>
        /// 打开底稿检测
        /// </summary>
        private RelayCommand _openFileCommand;

        // 目录加载进度显示
        private bool isJudgeExcel = true;

        private bool isNeedInitSelect = true;

        /// <summary>
        /// Item captured when the read timer was last started. ReadAssociate marks it Read only if
        /// it is still the selection when the timer fires.
        /// </summary>
        private AssociateEntityItem _currentassociateEntityItem;

        /// <summary>
        /// One-shot timer (AutoReset false) that fires 3000 ms after each Start and calls
        /// ReadAssociate on a thread-pool thread.
        /// </summary>
        private System.Timers.Timer _readTimer;

        // 调整审阅界面的加载
        private RelayCommand _loadCommand;

        private RelayCommand _middleLoadCommand;

        private RelayCommand _checkListLoadCommand;

        // 导出剪贴板
        private RelayCommand _exportToClibCommand;

        private RelayCommand _openExcelCommand;

        private RelayCommand _topExcelAndMoveCommand;

        private RelayCommand _deleteOrClearCommand;

        private RelayCommand _openFoloder;

        private RelayCommand _beginCheckCommand;

        private RelayCommand _adjustLocCommand;

        // 是否自动跳转
        private bool _isOpenChange = false;

        // 底稿Excel文件名
        private string _filePath;

        // 意见合集
        private string _tipsTotal;

        /// <summary>
        /// Set by getTipsTotal to the number of numbered lines in the opinion text.
        /// </summary>
        public int TipsCount = 0;

        private Visibility _pasteTipsVisibility;

        private string _checkProcessStr;

        /// <summary>
        /// The only assignment in this class is this initializer, so IsFristLoad always takes its
        /// temp-folder branch.
        /// </summary>
        private bool _isFirstLoad = true;

        private bool _isLoadPreview = true;

        private Visibility _waitVisible = Visibility.Collapsed;

        // 是否打开excel
        private bool _isOpenExcel = false;

        // 图钉 Excel窗口置顶
        private bool _isTop = true;

        // 关联定位底稿联动
        private bool _isTopAssociateMove = false;

        // 浏览底稿按钮
        private Visibility _inverseBrowserVisibility = Visibility.Visible;

        private Visibility _browserVisibility = Visibility.Collapsed;

        // 加载底稿文件显示
        private Visibility _isLoadVisible = Visibility.Collapsed;

        private Visibility _inverseisLoadVisible = Visibility.Visible;

        private Visibility _isAssociateVisible = Visibility.Collapsed;

        private Visibility _inverseIsAssociateVisible = Visibility.Visible;

        private Visibility _draftExistVisible = Visibility.Visible;

        private string _checkStr;

        private string _adviceStr;

        // 是否初次加载
        protected bool IsFristLoad
        {
            // Returns true only when the per-document folder
            // RootPath\temp\wordvsto\draftexcel\<TempFilePath> does not exist yet. LoadCommand
            // uses that result to start link repair in the background. When TempFilePath was
            // empty, a new GUID is assigned first, and a folder with that fresh name normally does
            // not exist, so the result is true.
            get
            {
                if (_isFirstLoad)
                {
                    // Runs before ConfigInfo is read below, so TempFilePath is taken only after
                    // this call.
                    Globals.ThisAddIn.Current.CheckInitConfigInfoSuccess();
                    // A document that has not named its temp folder yet is named here as its other readers name it (CommonHelper.CopyFileCurDocument).
                    if (string.IsNullOrEmpty(Globals.ThisAddIn.ConfigInfo.TempFilePath))
                    {
                        Globals.ThisAddIn.ConfigInfo.TempFilePath = Guid.NewGuid().ToString();
                    }
                    // Path.Combine builds the folder path, e.g.
                    // <RootPath>\temp\wordvsto\draftexcel\3f2a… for a GUID-named document.
                    string tempFilePath = Path.Combine(CommonHelper.RootPath, "temp", "wordvsto", "draftexcel", Globals.ThisAddIn.ConfigInfo.TempFilePath);
                    if (Directory.Exists(tempFilePath))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                return _isFirstLoad;
            }
        }

        private string _infoStr;

        /// <summary>
        /// Subscribes to the shared data model's page-refresh and selection events, and prepares
        /// the workbook file dialog and the read timer.
        /// </summary>
        public CheckViewModel(AllAssociationViewModel data, IPageChange pageChange)
            : base(data, pageChange)
        {
            // 注册 页数变化的事件
            data.RefreshPageNoBefore -= Data_RefreshPageNoBefore;
            data.RefreshPageNoAfter -= Data_RefreshPageNoAfter;
            data.DgSelectItemChange -= Data_DgSelectItemChange;

            // The -= lines above keep each handler attached at most once for this instance.
            // Removing a handler that is not attached has no effect.
            data.RefreshPageNoBefore += Data_RefreshPageNoBefore;
            data.RefreshPageNoAfter += Data_RefreshPageNoAfter;
            data.DgSelectItemChange += Data_DgSelectItemChange;
            fileDialog = new System.Windows.Forms.OpenFileDialog();
            // Two filter entries, .xlsx and .xls. Multiselect keeps its default of false, so
            // FileNames holds a single path.
            fileDialog.Filter = "Excel文件 (.xlsx)|*.xlsx|.xls|*.xls";

            this._readTimer = new System.Timers.Timer(3000);
            this._readTimer.Elapsed += new ElapsedEventHandler(ReadAssociate);
            // With AutoReset false, each Start gives exactly one Elapsed call.
            // Data_DgSelectItemChange restarts the timer for each new unaudited selection.
            this._readTimer.AutoReset = false;

        }

        /// <summary>
        /// 切换界面
        /// </summary>
        public RelayCommand SwitchCommand
        {
            get
            {
                if (_switchCommand == null)
                {
                    _switchCommand = new RelayCommand(() =>
                    {
                        // Toggles between the two view keys. Any key other than "CheckView",
                        // including the first state, switches to "CheckView".
                        if (CurrentKey == "CheckView")
                        {
                            ChangeToView("CheckList");
                        }
                        else
                        {
                            ChangeToView("CheckView");
                        }
                    }, "SwitchCommand");
                }
                return _switchCommand;
            }
        }

        /// <summary>
        /// 初始化选中项改变时事件
        /// </summary>
        private void Data_DgSelectItemChange()
        {
            // Keeps both grids scrolled to the new selection. When auto-jump is on and the review
            // pane is visible, it also starts the read countdown and moves Excel to the item. Any
            // exception is swallowed, so a failing Excel call leaves the selection change itself
            // intact.
            try
            {
                if (Datas.DgSelectItem != null)
                {
                    if (DgCheck != null)
                    {
                        DgCheck.ScrollIntoView(Datas.DgSelectItem);
                    }
                    if (DgCheckList != null)
                    {
                        DgCheckList.ScrollIntoView(Datas.DgSelectItem);
                    }
                }

                // The pane-visibility check goes through DocumentDataManager.Current, and each
                // link in that chain is null-checked before CheckViewTaskPanelVisible is read.
                if (IsOpenChange && Globals.ThisAddIn.DocumentDataManager.Current != null && Globals.ThisAddIn.DocumentDataManager.Current.CustomTaskPanelManager != null && Globals.ThisAddIn.DocumentDataManager.Current.CustomTaskPanelManager.CheckViewTaskPanelVisible)
                {
                    if (Datas.DgSelectItem != null && Datas.DgSelectItem.Auditing == Entity.AuditingState.Unauditing) // 未读状态
                    {
                        _currentassociateEntityItem = Datas.DgSelectItem;
                        // Stop-then-Start restarts the countdown for the newest item. For example,
                        // selecting A at 0 s and B at 1 s fires once at 4 s for B only, and A
                        // stays Unauditing.
                        if (_readTimer.Enabled) { _readTimer.Stop(); }
                        _readTimer.Start();
                    }
                    // 定位底稿
                    if (Datas.DgSelectItem != null)
                    {
                        // ExcelAssociateMove dereferences DgSelectItem without a check, so it is
                        // called only after this null test.
                        ExcelAssociateMove();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 关联项数据查询后执行
        /// </summary>
        private void Data_RefreshPageNoAfter()
        {
            // Paired with Data_RefreshPageNoBefore. After the collection is reloaded, both grids
            // are bound to it again and the opinion text (and with it the progress text) is
            // recomputed.
            try
            {
                if (DgCheckList != null)
                {
                    DgCheckList.ItemsSource = Datas.AllAssociation;
                }
                if (DgCheck != null)
                {
                    DgCheck.ItemsSource = Datas.AllAssociation;
                }
                RefreshTipsTotal();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 关联项数据查询前执行
        /// </summary>
        private void Data_RefreshPageNoBefore()
        {
            // Unbinds both grids before the data model reloads AllAssociation.
            // Data_RefreshPageNoAfter rebinds them afterwards.
            try
            {
                // 删除原来绑定
                if (DgCheckList != null)
                {
                    DgCheckList.ItemsSource = null;
                }
                if (DgCheck != null)
                {
                    DgCheck.ItemsSource = null;
                }
            }
            catch (Exception ex)
            {

            }
        }

        public RelayCommand AddNoAssociateCommand
        {
            get
            {
                if (_addNoAssociateCommand == null)
                {
                    // Creates a new audit-origin item from the current Word selection (see
                    // ExecScrollingText).
                    _addNoAssociateCommand = new RelayCommand(ExecScrollingText, "AddNoAssociateCommand");
                }
                return _addNoAssociateCommand;
            }
        }

        /// <summary>
        /// 浏览底稿文件
        /// </summary>
        public RelayCommand OpenFileCommand
        {
            get
            {
                if (_openFileCommand == null)
                {
                    // Lets the user pick a workbook by hand. It is accepted only if it matches the
                    // stored match info, and on success it is saved into the document's custom XML
                    // and becomes FilePath.
                    _openFileCommand = new RelayCommand(() =>
                    {
                        if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // With a single selection this yields one line. Trim() below strips
                            // the trailing newline that AppendLine added.
                            string[] fileNames = fileDialog.FileNames;
                            StringBuilder sb = new StringBuilder();
                            foreach (var item in fileNames)
                            {
                                sb.AppendLine(item);
                            }
                            //保存最近访问的路径
                            fileDialog.InitialDirectory = Path.GetDirectoryName(fileDialog.FileName);
                            string filePath = sb.ToString().Trim();
                            if (draftExcelMatchInfo == null)
                            {
                                // Loads the match info only if no earlier step cached it. A
                                // document that never generated a draft returns null here and gets
                                // the warning in the else branch.
                                draftExcelMatchInfo = DraftExceCustomXmlHelper.LoadFromCustomXML(WordHelper.ActiveDoc); ;
                            }
                            if (draftExcelMatchInfo != null)
                            {
                                // The path is compared with draftExcelMatchInfo.ToString(), the
                                // same key used by isExitsDraftOfficeFile.
                                bool isMatch = ExcelHelper.DraftExcelPathIsMatch(filePath, draftExcelMatchInfo.ToString());
                                if (isMatch)
                                {
                                    // Storing ExcelPath in the custom XML lets
                                    // isExitsDraftOfficeFile find this file at its second search
                                    // step next time.
                                    draftExcelMatchInfo.ExcelPath = filePath;
                                    DraftExceCustomXmlHelper.SaveToCustomXML(WordHelper.ActiveDoc, draftExcelMatchInfo);

                                    // Marks the draft as found, so the open, tile and folder
                                    // commands proceed. isJudgeExcel is cleared only around the
                                    // FilePath assignment, the same bracket used in
                                    // isExitsDraftOfficeFile.
                                    _isExitsDraftOffice = true;
                                    isJudgeExcel = false;
                                    FilePath = filePath;
                                    isJudgeExcel = true;
                                }
                                else
                                {
                                    System.Windows.MessageBox.Show("底稿文件不匹配！", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                                }
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("未生成过底稿文件！", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                        }
                    }, "OpenFileCommand");
                }
                return _openFileCommand;
            }
        }

        public RelayCommand LoadCommand
        {
            get
            {
                if (_loadCommand == null)
                {
                    // Runs when the pane loads. It switches to the list view, detects the workbook
                    // if not yet found, starts link repair on first load, and probes whether Excel
                    // has the workbook open. It then recomputes opinion and progress text and
                    // scrolls the grids. Detection must come first, because the first-load task
                    // and the open-state probe both read _isExitsDraftOffice and FilePath.
                    _loadCommand = new RelayCommand(() =>
                    {
                        // 切换为台账视图
                        ChangeToView("CheckList");
                        // 检测底稿文件是否存在与存储路径相同路径下
                        if (!_isExitsDraftOffice)
                        {
                            // The return value is ignored, because isExitsDraftOfficeFile sets
                            // _isExitsDraftOffice itself.
                            isExitsDraftOfficeFile();
                        }
                        // 检测初始化数据条数
                        if (IsFristLoad)
                        {
                            // Link repair drives Excel through COM, so it runs on a worker task.
                            // It checks _isExitsDraftOffice again inside the task.
                            Task.Factory.StartNew(() =>
                            {
                                if (_isExitsDraftOffice)
                                {
                                    recoverLinkInfo();
                                }
                            });
                        }
                        // 判断Excel底稿文件是否打开
                        if (_isExitsDraftOffice)
                        {
                            Workbook wb = null;
                            // Only used to learn whether the workbook is open. A non-null workbook
                            // reference is released at once, since nothing else here keeps it.
                            WordHelper.GetExitsExcelApplicationOnlyOnce(FilePath, out wb, "LoadCommand");
                            if (wb == null)
                            {
                                IsOpenExcel = false;
                            }
                            else
                            {
                                IsOpenExcel = true;
                                Marshal.FinalReleaseComObject(wb);
                            }
                        }
                        else
                        {
                            IsOpenExcel = false;
                        }
                        // 审阅意见
                        TipsTotal = getTipsTotal();
                        PasteTipsVisibility = Visibility.Collapsed;
                        // 审阅进度
                        CheckProcessStr = getCheckProcessStr();
                        // 更新选中项和关联边框
                        if (Datas.DgSelectItem != null && DgCheck != null)
                        {
                            DgCheck.ScrollIntoView(Datas.DgSelectItem);
                        }
                        if (Datas.DgSelectItem != null && DgCheckList != null)
                        {
                            DgCheckList.ScrollIntoView(Datas.DgSelectItem);
                        }


                    }, "LoadCommand");
                }
                return _loadCommand;
            }
        }

        /// <summary>
        /// 点击审阅按钮失去焦点
        /// </summary>
        public RelayCommand MiddleLoadCommand
        {
            get
            {
                if (_middleLoadCommand == null)
                {
                    // Refreshes the opinion text and hides the "copied to clipboard" notice,
                    // without the detection and Excel work that LoadCommand does.
                    _middleLoadCommand = new RelayCommand(() =>
                    {
                        // 审阅意见
                        TipsTotal = getTipsTotal();
                        PasteTipsVisibility = Visibility.Collapsed;
                    }, "MiddleLoadCommand");
                }
                return _middleLoadCommand;
            }
        }

        /// <summary>
        /// 底稿列表加载
        /// </summary>
        public RelayCommand CheckListLoadCommand
        {
            get
            {
                if (_checkListLoadCommand == null)
                {
                    // Same refresh as MiddleLoadCommand, plus scrolling the list grid to the
                    // current selection.
                    _checkListLoadCommand = new RelayCommand(() =>
                    {
                        // 审阅意见
                        TipsTotal = getTipsTotal();
                        PasteTipsVisibility = Visibility.Collapsed;
                        // 更新选中项和关联边框
                        if (Datas.DgSelectItem != null && DgCheckList != null)
                        {
                            DgCheckList.ScrollIntoView(Datas.DgSelectItem);
                        }
                    }, "CheckListLoadCommand");
                }
                return _checkListLoadCommand;
            }
        }

        /// <summary>
        /// 直接导出意见到剪切板
        /// </summary>
        public RelayCommand ExportToClibCommand
        {
            get
            {
                if (_exportToClibCommand == null)
                {
                    _exportToClibCommand = new RelayCommand(() =>
                    {
                        try
                        {
                            // Copies the numbered opinion text built by getTipsTotal and shows the
                            // notice, which the load commands collapse again.
                            System.Windows.Clipboard.SetText(TipsTotal);
                            PasteTipsVisibility = Visibility.Visible;

                            // After copying, the document is recorded with the data manager and
                            // saved. A failure in any of these steps is only logged.
                            Globals.ThisAddIn.DocumentDataManager.AddWordRecord(WordHelper.ActiveDoc);
                            WordHelper.ActiveDoc.Save();
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Info(string.Format("导出意见到剪切板异常：{0}", ex));
                        }
                    }, "ExportToClibCommand");
                }
                return _exportToClibCommand;
            }
        }

        #region 浏览底稿 新的UI

        public RelayCommand OpenExcelCommand
        {
            get
            {
                if (_openExcelCommand == null)
                {
                    _openExcelCommand = new RelayCommand(() =>
                    {
                        // Shows the loading indicator and flips IsOpenExcel. The COM work then
                        // runs on a worker task, and HandleDraftExcel collapses the indicator in
                        // its finally block.
                        try
                        {
                            IsLoadVisible = Visibility.Visible;
                            IsOpenExcel = !IsOpenExcel;

                            Task.Factory.StartNew(() =>
                            {
                                HandleDraftExcel();
                            });

                        }
                        catch (Exception ex)
                        {
                            LogHelper.Info(string.Format("OpenExcelCommand exception ：{0}", ex));
                        }
                    }, "OpenExcelCommand");
                }
                return _openExcelCommand;
            }
        }

        /// <summary>
        /// // 图钉 Excel窗口置顶
        /// </summary>
        public RelayCommand TopExcelAndMoveCommand
        {
            get
            {
                if (_topExcelAndMoveCommand == null)
                {
                    _topExcelAndMoveCommand = new RelayCommand(() =>
                    {
                        try
                        {
                            // The IsTopAssociateMove setter also writes IsOpenChange, so this one
                            // toggle turns auto-jump to the workbook on or off.
                            IsTopAssociateMove = !IsTopAssociateMove;
                            HandleExcelTopMove();
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Info(string.Format("_topExcelAndMoveCommand exception ：{0}", ex));
                        }
                    }, "TopExcelAndMoveCommand");
                }
                return _topExcelAndMoveCommand;
            }
        }

        /// <summary>
        /// 删除或者清空批注意见
        /// </summary>
        public RelayCommand DeleteOrClearCommand
        {
            get
            {
                if (_deleteOrClearCommand == null)
                {
                    // Audit-origin items exist only as opinions, so they are removed from the
                    // collection. Other items stay and only lose their description. Both opinion
                    // and progress text are then recomputed. DelOrClearAdvice does the same for an
                    // item passed in.
                    _deleteOrClearCommand = new RelayCommand(() =>
                    {
                        try
                        {
                            // 删除意见
                            if (Datas.DgSelectItem != null)
                            {
                                if (Datas.DgSelectItem.IsFromAudit)
                                {
                                    Datas.AllAssociation.Remove(Datas.DgSelectItem);
                                }
                                else
                                {
                                    Datas.DgSelectItem.AuditingDesc = string.Empty;
                                }
                                // 审阅意见
                                TipsTotal = getTipsTotal();
                                CheckProcessStr = getCheckProcessStr();
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Info(string.Format("_deleteOrClearCommand exception ：{0}", ex));
                        }
                    }, "DeleteOrClearCommand");
                }
                return _deleteOrClearCommand;
            }
        }

        public RelayCommand OpenFoloder
        {
            get
            {
                if (_openFoloder == null)
                {
                    // When a workbook has been detected, Explorer opens on its folder. Otherwise
                    // the command falls back to the file-browse dialog so one can be chosen.
                    _openFoloder = new RelayCommand(() =>
                    {
                        // 检测底稿文件是否存在与存储路径相同路径下
                        if (_isExitsDraftOffice)
                        {
                            try
                            {
                                //打开文件所在文件夹
                                System.Diagnostics.Process.Start("explorer.exe", Path.GetDirectoryName(FilePath));

                            }
                            catch (Exception ex)
                            {
                                LogHelper.Info(string.Format("_openFoloder exception ：{0}", ex));
                            }
                        }
                        else
                        {
                            OpenFileCommand.Execute(null);
                        }
                    }, "OpenFoloder");
                }
                return _openFoloder;
            }
        }

        /// <summary>
        /// 开始审计底稿
        /// 2021.09.03 修改为打开Excel窗口逻辑
        /// </summary>
        public RelayCommand BeginCheckCommand
        {
            get
            {
                if (_beginCheckCommand == null)
                {
                    // Opens the workbook for review. It turns on auto-jump through
                    // IsTopAssociateMove, shows the loading indicator and runs OpenExcelCommand.
                    // Without a detected workbook it only warns.
                    _beginCheckCommand = new RelayCommand(() =>
                    {
                        try
                        {
                            // 检测底稿文件是否存在与存储路径相同路径下
                            if (_isExitsDraftOffice)
                            {
                                IsLoadVisible = Visibility.Visible;
                                IsOpenExcel = false; // 2021.09.03 修改逻辑
                                IsTopAssociateMove = true; // 2021.09.03 修改逻辑
                                // 执行浏览底稿功能，直接调到审计底稿
                                OpenExcelCommand.Execute(null);
                                IsOpenExcel = true; // 2021.09.03 修改逻辑
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("未匹配到底稿文件，无法审阅！请浏览底稿文件进行匹配", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                            
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Info(string.Format("_beginCheckCommand exception ：{0}", ex));
                        }
                        // Runs after both branches and after a logged exception. When
                        // OpenExcelCommand was used, HandleDraftExcel is still running on its task
                        // at this point and collapses the indicator again when it finishes.
                        IsLoadVisible = Visibility.Collapsed;
                    }, "BeginCheckCommand");
                }
                return _beginCheckCommand;
            }
        }

        /// <summary>
        /// 调整底稿文档
        /// </summary>
        public RelayCommand AdjustLocCommand
        {
            get
            {
                if (_adjustLocCommand == null)
                {
                    // Tiles the windows on the screen that holds the Word window: Word on the left
                    // half and the workbook's Excel window on the right half. It stops with a
                    // message when Word runs under WPS or the Excel instance's caption contains
                    // "WPS".
                    _adjustLocCommand = new RelayCommand(() =>
                    {
                        try
                        {
                            // 检测底稿文件是否存在与存储路径相同路径下
                            if (_isExitsDraftOffice)
                            {
                                // The returned Application is used for its Caption and Hwnd. wb
                                // tells whether the workbook is open in it.
                                Workbook wb = null;
                                Application application = WordHelper.GetExitsExcelApplicationOnlyOnce(FilePath, out wb, "AdjustLocCommand");
                                if (wb == null)
                                {
                                    IsOpenExcel = false;
                                }
                                else
                                {
                                    // The Word window handle decides which screen is used and is
                                    // the window moved to the left half.
                                    IntPtr mainWinHandle = new IntPtr(WordHelper.ActiveDoc.ActiveWindow.Hwnd);
                                    if (mainWinHandle == IntPtr.Zero)
                                    {
                                        LogHelper.Info("Word 活跃窗口句柄为0 直接退出");
                                        return;
                                    }
                                    // 处理WPS 逻辑
                                    if (Globals.ThisAddIn.AppType == AppType.Wps)
                                    {
                                        WordHelper.ShowHandleWordMessageBox("WPS 暂不支持自动布局逻辑,请手动调整文档和底稿的位置", "提示", System.Windows.Forms.MessageBoxButtons.OK);
                                        return;
                                    }
                                    else
                                    {
                                        // Excel判断
                                        if (application.Caption.Contains("WPS"))
                                        {
                                            LogHelper.Info("当前工作簿是由WPS Office 运行");
                                            WordHelper.ShowHandleWordMessageBox("WPS 暂不支持自动布局逻辑,请手动调整文档和底稿的位置", "提示", System.Windows.Forms.MessageBoxButtons.OK);
                                            return;
                                        }
                                    }
                                    // Screen.FromHandle picks the monitor that holds most of the
                                    // Word window, so the layout follows Word onto secondary
                                    // displays.
                                    var sc = System.Windows.Forms.Screen.FromHandle(mainWinHandle);
                                    if (sc == null)
                                    {
                                        // 主窗口在主显示器上
                                        sc = System.Windows.Forms.Screen.PrimaryScreen;
                                    }
                                    if (Globals.ThisAddIn.AppType != AppType.Wps)
                                    {
                                        // The window is set to normal before MoveWindow, because a
                                        // maximized window would keep filling the screen.
                                        WordHelper.ActiveDoc.ActiveWindow.WindowState = Microsoft.Office.Interop.Word.WdWindowState.wdWindowStateNormal;
                                        // The working area excludes the taskbar. For example, a
                                        // 1920×1040 area at (0,0) puts Word at (0,0) with size
                                        // 960×1040, and Excel later at (960,0) with the same size.
                                        WindowsAPI.MoveWindow(mainWinHandle, sc.WorkingArea.Left, sc.WorkingArea.Top, sc.WorkingArea.Width / 2, sc.WorkingArea.Height, false);
                                        WordHelper.ActiveDoc.ActiveWindow.WindowState = Microsoft.Office.Interop.Word.WdWindowState.wdWindowStateNormal;
                                    }
                                    else
                                    {
                                        WindowsAPI.MoveWindow(mainWinHandle, sc.WorkingArea.Left, sc.WorkingArea.Top, sc.WorkingArea.Width / 2, sc.WorkingArea.Height, false);
                                    }
                                    IntPtr wbWinHandle = IntPtr.Zero;
                                    
                                    // 当前工作簿是由Excel Office 运行时
                                    if (!application.Caption.Contains("WPS"))
                                    {
                                        LogHelper.Info("当前工作簿是由Excel Office 运行");
                                        // Looks for the top-level window of class XLMAIN whose
                                        // title contains the workbook name, i.e. the workbook's
                                        // own Excel frame.
                                        var findAllList = WindowEnumerator.FindAll(windowInfo =>
                                        {
                                            if (!string.IsNullOrEmpty(windowInfo.Title) && windowInfo.Title.Contains(wb.Name) && string.Equals(windowInfo.ClassName, "XLMAIN", StringComparison.OrdinalIgnoreCase))
                                            {
                                                return true;
                                            }
                                            return false;
                                        });
                                        // The matched handle is used only when exactly one window
                                        // matches. With none or several matches, the instance's
                                        // main Hwnd is used instead.
                                        if (findAllList != null && findAllList.Count == 1)
                                        {
                                            wbWinHandle = findAllList[0].Hwnd;
                                        }
                                        else
                                        {
                                            // 一个Excel窗口具有前后两个句柄
                                            wbWinHandle = new IntPtr(wb.Application.Hwnd);
                                        }
                                        wb.Activate();
                                        wb.Application.ActiveWindow.WindowState = XlWindowState.xlNormal;
                                        //2020.5.20修改为IntPtr类型
                                        WindowsAPI.MoveWindow(wbWinHandle, sc.WorkingArea.Left + sc.WorkingArea.Width / 2, sc.WorkingArea.Top, sc.WorkingArea.Width / 2, sc.WorkingArea.Height, false);
                                        wb.Activate();
                                        IsOpenExcel = true;
                                        Marshal.FinalReleaseComObject(wb);
                                    }
                                    else
                                    {
                                        LogHelper.Info("当前工作簿是由WPS Office 运行");
                                        wbWinHandle = WindowsAPI.GetLevelTopWindow(new IntPtr(application.Hwnd));
                                        if (wbWinHandle == IntPtr.Zero)
                                        {
                                            return;
                                        }
                                        // 当WPS如果在一个窗口中，不布局
                                        if (wbWinHandle == mainWinHandle)
                                        {
                                            MessageBox.Show("WPS文字和WPS表格在同一个窗口中，请进行拆分");
                                            return;
                                        }
                                    }
                                    // 设置窗口堆叠
                                    if (wbWinHandle != IntPtr.Zero)
                                    {
                                        WindowsAPI.MoveWindow(wbWinHandle, sc.WorkingArea.Left + sc.WorkingArea.Width / 2, sc.WorkingArea.Top, sc.WorkingArea.Width / 2, sc.WorkingArea.Height, false);
                                        wb.Activate();
                                        IsOpenExcel = true;
                                        Marshal.FinalReleaseComObject(wb);
                                    }
                                }
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("未匹配到底稿文件，无法审阅！请浏览底稿文件进行匹配", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Info(string.Format("_adjustLocCommand exception ：{0}", ex));
                        }
                    }, "AdjustLocCommand");
                }
                return _adjustLocCommand;
            }
        }

        /// <summary>
        /// 是否自动跳转
        /// </summary>
        public bool IsOpenChange
        {
            // Auto-jump switch. Data_DgSelectItemChange starts the read timer and moves Excel only
            // while it is true.
            get { return _isOpenChange; }
            set
            {
                _isOpenChange = value;
                OnpropertyChanged("IsOpenChange");
            }
        }

        public bool IsLoadPreview
        {
            get
            {
                return _isLoadPreview;
            }
            set
            {
                _isLoadPreview = value;
                OnpropertyChanged("IsLoadPreview");
            }
        }

        /// <summary>
        /// 底稿文件名
        /// </summary>
        public string FilePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                OnpropertyChanged("FilePath");
            }
        }

        /// <summary>
        /// 审阅意见合集
        /// </summary>
        public string TipsTotal
        {
            get { return _tipsTotal; }
            set
            {
                _tipsTotal = value;
                OnpropertyChanged("TipsTotal");
            }
        }

        /// <summary>
        /// 意见已经导出到剪贴板提示
        /// </summary>
        public Visibility PasteTipsVisibility
        {
            get { return _pasteTipsVisibility; }
            set
            {
                _pasteTipsVisibility = value;
                OnpropertyChanged("PasteTipsVisibility");
            }
        }
        public Visibility WaitVisible
        {
            get
            {
                return _waitVisible;
            }
            set
            {
                _waitVisible = value;
                OnpropertyChanged("WaitVisible");
            }
        }

        /// <summary>
        /// 审阅进度
        /// </summary>
        public string CheckProcessStr
        {
            get { return _checkProcessStr; }
            set
            {
                _checkProcessStr = value;
                OnpropertyChanged("CheckProcessStr");
            }
        }

        /// <summary>
        /// 是否Excel窗口只会置顶
        /// </summary>
        public bool IsTop
        {
            get { return _isTop; }
            // SetTopOrCancelTopExcel runs before the notification for both true and false. It does
            // not read _isTop, so any assignment brings the workbook forward.
            set
            {
                _isTop = value;
                SetTopOrCancelTopExcel();
                OnpropertyChanged("IsTop");
            }
        }

        /// <summary>
        /// 是否打开Excel窗口
        /// </summary>
        public bool IsOpenExcel
        {
            get { return _isOpenExcel; }
            set
            {
                _isOpenExcel = value;
                OnpropertyChanged("IsOpenExcel");
            }
        }

        /// <summary>
        /// Excel是否置顶时底稿台账是否联动
        /// </summary>
        public bool IsTopAssociateMove
        {
            get { return _isTopAssociateMove; }
            // The value is mirrored into IsOpenChange, so linking and auto-jump are always
            // switched together.
            set
            {
                _isTopAssociateMove = value;
                OnpropertyChanged("IsTopAssociateMove");
                IsOpenChange = value;
            }
        }

        /// <summary>
        /// 浏览底稿反转显示
        /// </summary>
        public Visibility InverseBrowserVisibility
        {
            get { return _inverseBrowserVisibility; }
            set
            {
                _inverseBrowserVisibility = value;
                OnpropertyChanged("InverseBrowserVisibility");
            }
        }

        /// <summary>
        /// 底稿浏览按钮
        /// </summary>
        public Visibility BrowserVisibility
        {
            get { return _browserVisibility; }
            // Each assignment also updates the inverse property: Visible gives Collapsed, and any
            // other value, including Hidden, gives Visible. IsLoadVisible and IsAssociateVisible
            // follow the same rule.
            set
            {
                _browserVisibility = value;
                if (_browserVisibility == Visibility.Visible)
                {
                    InverseBrowserVisibility = Visibility.Collapsed;
                }
                else
                {
                    InverseBrowserVisibility = Visibility.Visible;
                }
                OnpropertyChanged("BrowserVisibility");
            }
        }

        /// <summary>
        /// 加载底稿文件显示
        /// </summary>
        public Visibility IsLoadVisible
        {
            get { return _isLoadVisible; }
            set
            {
                _isLoadVisible = value;
                if (_isLoadVisible == Visibility.Visible)
                {
                    InverseIsLoadVisible = Visibility.Collapsed;
                }
                else
                {
                    InverseIsLoadVisible = Visibility.Visible;
                }
                OnpropertyChanged("IsLoadVisible");
            }
        }

        public Visibility InverseIsLoadVisible
        {
            get { return _inverseisLoadVisible; }
            set
            {
                _inverseisLoadVisible = value;
                OnpropertyChanged("InverseIsLoadVisible");
            }
        }

        /// <summary>
        /// 是否已关联检测子项加载显示
        /// </summary>
        public Visibility IsAssociateVisible
        {
            get { return _isAssociateVisible; }
            set
            {
                _isAssociateVisible = value;
                if (_isAssociateVisible == Visibility.Visible)
                {
                    InverseIsAssociateVisible = Visibility.Collapsed;
                }
                else
                {
                    InverseIsAssociateVisible = Visibility.Visible;
                }
                OnpropertyChanged("IsAssociateVisible");
            }
        }

        public Visibility InverseIsAssociateVisible
        {
            get { return _inverseIsAssociateVisible; }
            set
            {
                _inverseIsAssociateVisible = value;
                OnpropertyChanged("InverseIsAssociateVisible");
            }
        }

        /// <summary>
        /// 底稿文件异常显示
        /// </summary>
        public Visibility DraftExistVisible
        {
            get { return _draftExistVisible; }
            set
            {
                _draftExistVisible = value;
                OnpropertyChanged("DraftExistVisible");
            }
        }

        public string CheckStr
        {
            get
            {
                // Computed on first read and cached. SetCheckStr goes through the setter, so later
                // reads return the stored text until something assigns it again. Read and Unread
                // both count as read, and only Unauditing counts as not read. For example, items
                // Unauditing, Unauditing, Read, Read, Unread give read 3 and unread 2.
                if (string.IsNullOrEmpty(_checkStr))
                {
                    int read = 0;
                    int noread = 0;
                    if (Datas.AllAssociation != null && Datas.AllAssociation.Count > 0)
                    {
                        foreach (var item in Datas.AllAssociation)
                        {
                            switch (item.Auditing)
                            {
                                case AuditingState.Unauditing:
                                    noread += 1;
                                    break;
                                case AuditingState.Read:
                                case AuditingState.Unread:
                                    read += 1;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    // Runs even for an empty or null collection, giving counts of 0 and 0.
                    SetCheckStr(read, noread);
                }
                return _checkStr;
            }
            set
            {
                _checkStr = value;
                OnpropertyChanged("CheckStr");
            }
        }

        public string AdviceStr
        {
            get
            {
                // Same lazy caching as CheckStr, counting items whose AuditingDesc is not null or
                // empty. A description made only of spaces is counted here.
                if (string.IsNullOrEmpty(_adviceStr))
                {
                    int adviceCount = 0;
                    if (Datas.AllAssociation != null && Datas.AllAssociation.Count > 0)
                    {
                        foreach (var item in Datas.AllAssociation)
                        {
                            if (!string.IsNullOrEmpty(item.AuditingDesc))
                            {
                                adviceCount += 1;
                            }
                        }
                    }
                    SetAdviceStr(adviceCount);
                }
                return _adviceStr;
            }
            set
            {
                _adviceStr = value;
                OnpropertyChanged("AdviceStr");
            }
        }

        public string InfoStr
        {
            get { return _infoStr; }
            set
            {
                _infoStr = value;
                OnpropertyChanged("InfoStr");
            }
        }

        public void RefreshTipsTotal()
        {
            TipsTotal = getTipsTotal();
        }

        public void RefreshCheckProcessStr()
        {
            CheckProcessStr = getCheckProcessStr();
        }

        /// <summary>
        /// 获取当前excel底稿文件路径
        /// </summary>
        /// <returns></returns>
        public string GetDraftExcelPath()
        {
            return FilePath;
        }

        public void ExcelAssociateMove()
        {
            // Requires Datas.DgSelectItem to be non-null. It moves the workbook to the location
            // stored for the selected item's ID.
            if (draftExcelMatchInfo == null)
            {
                draftExcelMatchInfo = DraftExceCustomXmlHelper.LoadFromCustomXML(WordHelper.ActiveDoc); ;
            }
            // Stays empty when no location is stored for the item. A normal item is still sent to
            // GoToExcel with the empty location and its name.
            string dataSourceID = "";
            if (draftExcelMatchInfo != null && draftExcelMatchInfo.AssociateLinkExcelLocDic != null && draftExcelMatchInfo.AssociateLinkExcelLocDic.ContainsKey(Datas.DgSelectItem.ID))
            {
                dataSourceID = draftExcelMatchInfo.AssociateLinkExcelLocDic[Datas.DgSelectItem.ID];
            }
            // Audit-origin items that have no stored workbook location are skipped entirely.
            if (Datas.DgSelectItem.IsFromAudit && string.IsNullOrEmpty(dataSourceID))
            {
                return;
            }
            ExcelHelper.GoToExcel(GetDraftExcelPath(), dataSourceID, Datas.DgSelectItem.Name);
        }

        public void VerifyDraftExcel()
        {
            // Detection runs again only while no workbook has been found. Once one is accepted, it
            // is not checked again here.
            if (!_isExitsDraftOffice)
            {
                _isExitsDraftOffice = isExitsDraftOfficeFile();
            }
        }

        /// <summary>
        /// 设置检测计数字符串
        /// </summary>
        public void SetCheckStr(int read, int noRead)
        {
            // Writing through the property raises CheckStr's change notification.
            CheckStr = string.Format("已读个数：{0}；未读个数：{1}", read, noRead);
        }

        public void SetAdviceStr(int adviceCount)
        {
            AdviceStr = string.Format("意见条数：{0}", adviceCount);
        }

        /// <summary>
        /// Sets both summary texts in one call, for callers that already hold the counts.
        /// </summary>
        public void SetStr(int read, int noRead, int adviceCount)
        {
            SetCheckStr(read, noRead);
            SetAdviceStr(adviceCount);
        }

        public void DelOrClearAdvice(AssociateEntityItem associateEntityItem)
        {
            // Same delete-or-clear rule as DeleteOrClearCommand, applied to the given item instead
            // of the selection. A null item changes nothing.
            try
            {
                // 删除意见
                if (associateEntityItem != null)
                {
                    if (associateEntityItem.IsFromAudit)
                    {
                        Datas.AllAssociation.Remove(associateEntityItem);
                    }
                    else
                    {
                        associateEntityItem.AuditingDesc = string.Empty;
                    }
                    // 审阅意见
                    TipsTotal = getTipsTotal();
                    CheckProcessStr = getCheckProcessStr();

                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("_deleteOrClearCommand exception ：{0}", ex));
            }
        }


        /// <summary>
        /// 判断文档目录下是否存在底稿文件
        /// </summary>
        private bool isExitsDraftOfficeFile()
        {
            // Excel底稿文件是否匹配
            bool isMatch = false;
            try
            {
                // Hides the draft-status area while searching. The finally block shows it again on
                // every path.
                DraftExistVisible = Visibility.Collapsed;
                InfoStr = "正在检测数据底稿，请稍等。。。";
                // 底稿文件是否存在
                string filePath = "";
                bool isNeedSave = false;
                Microsoft.Office.Interop.Word.Document activeDoc = WordHelper.ActiveDoc;
                // Search order: the current FilePath, then the ExcelPath saved in the document,
                // then StaticViewModel's folder and name, then a file of the saved name next to
                // the Word document, then any file in the Word folder with the saved extension.
                // Each candidate must exist and match the key, and the first match wins.
                if (draftExcelMatchInfo == null)
                {
                    draftExcelMatchInfo = DraftExceCustomXmlHelper.LoadFromCustomXML(activeDoc); ;
                }
                if (draftExcelMatchInfo != null)//首先通过匹配信息查找匹配的底稿
                {
                    // Every candidate is compared with this key through DraftExcelPathIsMatch.
                    string contrastStr = draftExcelMatchInfo.ToString();//用于对比不同的Excel 文件是否满足唯一性匹配关系
                    //先查找设置的文件是否存在
                    if (!string.IsNullOrEmpty(FilePath))
                    {
                        filePath = FilePath;
                    }
                    // After a failed search, FilePath holds the prompt text. It is not an existing
                    // file, so this step is skipped and the saved ExcelPath is tried next.
                    if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                    {
                        isMatch = ExcelHelper.DraftExcelPathIsMatch(filePath, contrastStr);
                    }
                    //判断设置的文件的成功与否
                    if (!isMatch)
                    {
                        //查找上次设置的文件是否存在
                        filePath = draftExcelMatchInfo.ExcelPath;
                        if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                        {
                            isMatch = ExcelHelper.DraftExcelPathIsMatch(filePath, contrastStr);
                        }
                    }
                    //判断匹配上次设置底稿文件的成功与否
                    if (!isMatch && Globals.ThisAddIn.StaticViewModel != null && !string.IsNullOrEmpty(Globals.ThisAddIn.StaticViewModel.FilePath) && !string.IsNullOrEmpty(Globals.ThisAddIn.StaticViewModel.FileName))
                    {
                        // This step runs only when StaticViewModel has a non-empty folder and
                        // name. The same-name file beside the Word document is therefore tried
                        // only inside this branch.
                        try
                        {
                            filePath = System.IO.Path.Combine(Globals.ThisAddIn.StaticViewModel.FilePath, Globals.ThisAddIn.StaticViewModel.FileName);
                            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                            {
                                isMatch = ExcelHelper.DraftExcelPathIsMatch(filePath, contrastStr);
                            }
                            if (!isMatch)
                            {
                                // The name of the saved ExcelPath is combined with the Word
                                // document's folder, e.g. D:\a\report.docx and C:\old\draft.xlsx
                                // give D:\a\draft.xlsx.
                                filePath = WordHelper.ActiveDoc.FullName;
                                if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                                {
                                    filePath = System.IO.Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileName(draftExcelMatchInfo.ExcelPath));
                                    if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                                    {
                                        isMatch = ExcelHelper.DraftExcelPathIsMatch(filePath, contrastStr);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Info(string.Format("isExitsDraftOfficeFile exception：{0}", ex));
                        }
                    }
                    //根据前面两个位置的查找方式没有找到底稿文件
                    if (!isMatch)
                    {
                        //1.取Excel后缀
                        string exceNameSuffix = Path.GetExtension(draftExcelMatchInfo.ExcelPath);
                        //2.查找word所在目录下的文件，是否存在相同后缀的文件
                        var fileNames = Directory.GetFiles(Path.GetDirectoryName(WordHelper.ActiveDoc.FullName));
                        // A document that was never saved has no folder in FullName.
                        // Directory.GetFiles then throws, the outer catch logs it, and the method
                        // returns false without changing FilePath.
                        if (fileNames != null && fileNames.Length > 0)
                        {
                            foreach (var fileName in fileNames)
                            {
                                // Plain suffix test: ".xlsx" matches "x.xlsx", and ".xls" matches
                                // "x.xls" but not "x.xlsx". The comparison is case-sensitive.
                                if (fileName.EndsWith(exceNameSuffix))//以设置的文件名称不变
                                {
                                    isMatch = ExcelHelper.DraftExcelPathIsMatch(fileName, draftExcelMatchInfo.ToString());
                                    if (isMatch)
                                    {
                                        filePath = fileName;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // On a match, the path becomes FilePath and the document's ExcelPath, is added to
                // the path history, and is written back to the custom XML, so the next search
                // succeeds at an early step.
                if (isMatch)
                {
                    _isExitsDraftOffice = true;
                    isJudgeExcel = false;
                    FilePath = filePath;
                    OnpropertyChanged("FilePath");
                    isJudgeExcel = true;
                    draftExcelMatchInfo.ExcelPath = filePath;
                    draftExcelMatchInfo.AddHistory(filePath);//将使用的路径添加路径历史记录

                    DraftExceCustomXmlHelper.SaveToCustomXML(activeDoc, draftExcelMatchInfo);
                }
                else
                {
                    // On failure, FilePath is set to a user prompt rather than a path, so it shows
                    // in the UI. GetDraftExcelPath returns that text until a workbook is found.
                    _isExitsDraftOffice = false;
                    isJudgeExcel = false;
                    FilePath = "未检测到底稿文件，请选择相应底稿文件";
                    isJudgeExcel = true;
                }
                // The caller LoadCommand ignores this result, while VerifyDraftExcel stores it in
                // _isExitsDraftOffice.
                return isMatch;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return isMatch;
            }
            finally
            {
                // Runs after success, failure and a caught exception alike.
                DraftExistVisible = Visibility.Visible;
            }
        }

        /// <summary>
        /// 获取excel审阅意见
        /// </summary>
        private string getTipsTotal()
        {
            // Builds one numbered line per item whose description is not blank, in collection
            // order, and refreshes the progress text first. Any exception is logged and yields an
            // empty string.
            try
            {
                CheckProcessStr = getCheckProcessStr();
                StringBuilder sb = new StringBuilder(500);
                int order = 1;
                foreach (var item in Datas.AllAssociation)
                {
                    if (!string.IsNullOrWhiteSpace(item.AuditingDesc))
                    {
                        // Line format "n.P<page>，<range text>：<opinion>。". For example, items on
                        // pages 2, 5 and 7 with opinions "a", "" and "b" give "1.P2，…：a。" and
                        // "2.P7，…：b。", because the numbering skips the blank one.
                        sb.AppendLine(string.Format("{0}.P{1}，{2}：{3}。", order, item.ChoiceAssociation.PageNo, WordHelper.GetRangeContentInfo(item.BKRange), item.AuditingDesc));
                        order++;
                    }
                }
                // order starts at 1 and goes up once per line, so order − 1 is the line count: 2
                // in the example above, and 0 when nothing is listed.
                TipsCount = order - 1;
                string result = sb.ToString();
                // AppendLine ends every line with "\r\n". Only the last one is cut, so the
                // clipboard text has no trailing newline.
                if (result.EndsWith("\r\n"))
                {
                    result = result.Substring(0, result.Length - 2);
                }
                return result;
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("getTipsTotal exception {0}", ex));
            }
            return "";
        }

        /// <summary>
        /// 获取审阅进度
        /// </summary>
        /// <returns></returns>
        private string getCheckProcessStr()
        {
            // Audit-origin items always count as done. Other items count once they are no longer
            // Unauditing. For example, four items (audit-origin, normal Read, normal Unauditing,
            // normal Unread) give 3/4. Opinions are counted with IsNullOrEmpty, so space-only
            // descriptions are counted here but left out of getTipsTotal.
            string content = "审阅进度：{0}/{1}；共{2}条意见";
            int cur = 0;
            int total = Datas.AllAssociation.Count;
            int adviceCount = 0;
            foreach (var item in Datas.AllAssociation)
            {
                if ((!item.IsFromAudit && item.Auditing != AuditingState.Unauditing) || item.IsFromAudit)
                {
                    cur += 1;
                }
                if (!string.IsNullOrEmpty(item.AuditingDesc))
                {
                    adviceCount += 1;
                }
            }
            return string.Format(content, cur, total, adviceCount);
        }

        /// <summary>
        /// 打开底稿excel文件
        /// </summary>
        private void HandleDraftExcel()
        {
            // Runs on a worker task from OpenExcelCommand. It finds the draft workbook among open
            // Excel windows by file name or starts it, selects the sheet named 目录 and brings Excel
            // forward. Message boxes are sent through Globals.Dispatcher because this is not the
            // UI thread.
            try
            {
                Application application = null;
                Workbook wb = null;
                string path = GetDraftExcelPath();

                // 底稿文件为空
                if (string.IsNullOrEmpty(path))
                {
                    // An empty path ends the method here. The finally block still collapses the
                    // loading indicator.
                    Globals.Dispatcher.Invoke(() =>
                    {
                        System.Windows.MessageBox.Show("底稿文件不存在！", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    });
                    return;
                }
                string fileName = System.IO.Path.GetFileName(path); ;
                // 通过名称获取Excel
                wb = WordHelper.SearchExcelByName(fileName);
                // When no open workbook has this file name, the path is started through
                // Process.Start and the search is repeated once.
                if (wb == null)
                {
                    try
                    {
                        System.Diagnostics.Process curpro = new System.Diagnostics.Process();
                        curpro.StartInfo.FileName = "excel.exe";
                        curpro.StartInfo.FileName = path;
                        curpro.Start();
                    }
                    catch
                    {

                    }
                    wb = WordHelper.SearchExcelByName(fileName);
                }
                // When the workbook is still not found, nothing more happens apart from the
                // finally block.
                if (wb != null)
                {
                    application = wb.Application;
                    // Activates the first sheet named 目录, if there is one. Otherwise the active
                    // sheet stays as it was.
                    foreach (Microsoft.Office.Interop.Excel.Worksheet item in wb.Worksheets)
                    {
                        if (item.Name == "目录")
                        {
                            item.Activate();
                            break;
                        }
                    }
                    wb.Activate();
                    // 2021.09.01 修改逻辑 Excel置顶
                    IntPtr WinHandle = new IntPtr(application.Hwnd);
                    // The Excel instance's main window is brought forward first. SetTopWorkBook
                    // then brings forward the workbook's own XLMAIN window when exactly one window
                    // matches.
                    WindowsAPI.SetForegroundWindow(WinHandle);
                    SetTopWorkBook(application, path, wb);

                    try
                    {
                        // Window activation is tried separately, so a failure there does not skip
                        // the COM releases below.
                        if (application.ActiveWindow != null)
                        {
                            application.ActiveWindow.Activate();
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                    // Both COM references taken in this method are released fully before the task
                    // ends.
                    Marshal.FinalReleaseComObject(wb);
                    Marshal.FinalReleaseComObject(application);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("总Excel 打开底稿文件异常： {0} \r\n{1}", ex, ex.StackTrace));
            }
            finally
            {
                IsLoadVisible = Visibility.Collapsed;
            }
        }

        private void HandleExcelTopMove()
        {
            // Brings the draft workbook's Excel forward. SetTopOrCancelTopExcel has no cancel
            // branch.
            SetTopOrCancelTopExcel();
        }

        private void SetTopOrCancelTopExcel()
        {
            // Brings the Excel instance that holds the draft workbook to the foreground. It
            // returns quietly when FilePath is empty, and any exception is swallowed.
            Application application = null;
            Workbook wb = null;
            string path = GetDraftExcelPath();

            // 底稿文件为空
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            try
            {
                application = WordHelper.GetExitsExcelApplicationOnlyOnce(path, out wb, "SetTopOrCancelTopExcel");
                if (application != null)
                {
                    // The instance is made visible before SetForegroundWindow, since a hidden
                    // window cannot be shown in front.
                    application.Visible = true;
                    IntPtr WinHandle = new IntPtr(application.Hwnd);
                    WindowsAPI.SetForegroundWindow(WinHandle);
                    try
                    {
                        if (application.ActiveWindow != null)
                        {
                            application.ActiveWindow.Activate();
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                    // Releases the workbook and application references returned by
                    // GetExitsExcelApplicationOnlyOnce.
                    Marshal.FinalReleaseComObject(wb);
                    Marshal.FinalReleaseComObject(application);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 设置Excel工作簿置顶
        /// </summary>
        /// <param name="application">Excel程序对象</param>
        /// <param name="workbookName">工作簿名称</param>
        /// <param name="wb">Excel工作簿</param>
        private void SetTopWorkBook(Application application, string workbookName, Workbook wb = null)
        {
            // Brings a workbook's own top-level Excel window to the front. A given wb is matched
            // by window title. Without one, the first open workbook whose full path contains
            // workbookName (ignoring case) is used. Zero or several matching windows leave the
            // windows unchanged.
            try
            {
                if (wb != null)
                {
                    var findAllList = WindowEnumerator.FindAll(windowInfo =>
                    {
                        if (!string.IsNullOrEmpty(windowInfo.Title) && windowInfo.Title.Contains(wb.Name) && string.Equals(windowInfo.ClassName, "XLMAIN", StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                        return false;
                    });
                    // Exactly one match is required, so a workbook name contained in several
                    // window titles does not raise the wrong one.
                    if (findAllList != null && findAllList.Count == 1)
                    {
                        WindowsAPI.SetForegroundWindow(findAllList[0].Hwnd);
                    }
                }
                else
                {
                    foreach (Workbook item in application.Workbooks)
                    {
                        // Substring test on lower-cased text. For example, "draft.xlsx" matches
                        // "C:\A\Draft.xlsx" and also "C:\A\old_draft.xlsx".
                        if (item.FullName.ToLower().Contains(workbookName.ToLower()))
                        {
                            var findAllList = WindowEnumerator.FindAll(windowInfo =>
                            {
                                if (!string.IsNullOrEmpty(windowInfo.Title) && windowInfo.Title.Contains(item.Name) && string.Equals(windowInfo.ClassName, "XLMAIN", StringComparison.OrdinalIgnoreCase))
                                {
                                    return true;
                                }
                                return false;
                            });
                            if (findAllList != null && findAllList.Count == 1)
                            {
                                WindowsAPI.SetForegroundWindow(findAllList[0].Hwnd);
                            }
                            // Stops after the first matching workbook, whether or not its window
                            // was found.
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("SetTopWorkBook 异常：", ex);
            }

        }

        /// <summary>
        /// 加载检测项原文
        /// </summary>
        private void ReadAssociate(Object sender, System.Timers.ElapsedEventArgs e)
        {
            // Timer callback on a thread-pool thread. It marks the captured item Read, but only if
            // it is still the selection of Globals.ThisAddIn.CheckViewModel. Exceptions are
            // swallowed.
            try
            {
                AssociateEntityItem associate;
                if (this._currentassociateEntityItem != null)
                {
                    associate = _currentassociateEntityItem;
                    // Reference equality: if the user has moved to another item, the captured one
                    // stays unchanged.
                    if (associate != null && associate == Globals.ThisAddIn.CheckViewModel.Datas.DgSelectItem)
                    {
                        Globals.Dispatcher.Invoke(() =>
                        {
                            // The state is checked again on the UI thread, so an item whose state
                            // changed meanwhile is left as it is.
                            if (associate.Auditing == Entity.AuditingState.Unauditing)
                            {
                                associate.Auditing = Entity.AuditingState.Read;
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 恢复链接文件
        /// </summary>
        private void recoverLinkInfo()
        {
            // Runs from LoadCommand's first-load task. It repairs the workbook's links for all
            // items, unless the workbook is open in Excel. Errors are logged.
            try
            {
                Workbook wb = null;
                // Probes whether the workbook at FilePath is open, and updates IsOpenExcel from a
                // worker thread.
                WordHelper.GetExitsExcelApplicationOnlyOnce(FilePath, out wb, "recoverLinkInfo");
                if (wb == null)
                {
                    IsOpenExcel = false;
                }
                else
                {
                    IsOpenExcel = true;
                    Marshal.FinalReleaseComObject(wb);
                }
                // 底稿文件已经打开时，无法恢复底稿超链接文件
                if (IsOpenExcel)
                {
                    // An open workbook blocks the repair. The user is told only when the review
                    // pane is visible, and the message is shown through the dispatcher.
                    isRecoverLink = false;
                    // 文档编辑已经打开
                    if (Globals.ThisAddIn.Current.CustomTaskPanelManager.CheckViewTaskPanelVisible)
                    {
                        Globals.Dispatcher.Invoke(() =>
                        {
                            System.Windows.MessageBox.Show("当前底稿已经打开，无法修复底稿超链接文件，若要修复请关闭匹配底稿文件后重新打开审阅界面", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                        });
                    }
                }
                else
                {
                    isRecoverLink = true;
                    NewGenerateDraftToExcel generateDraftToExcel = new NewGenerateDraftToExcel();
                    // Repair receives every associated item, the workbook path and the current
                    // document id.
                    generateDraftToExcel.RecoverDraftOfficeLink(Datas.AllAssociation,FilePath, Globals.ThisAddIn.DocumentDataManager.CurrentDocId);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// 自动关联
        /// </summary>
        private void ExecScrollingText()
        {
            // Creates an audit-origin item from the current Word selection and selects it. The
            // item is bookmarked, named after the nearest heading when one is found, registered
            // with AssociateViewModel and BookmarkDataCore, and its advice editor is opened.
            Microsoft.Office.Interop.Word.Range selRange = Globals.ThisAddIn.Application.ActiveDocument.Application.Selection.Range; ;
            Microsoft.Office.Interop.Word.Range contentScope;
            // A selection outside the body text (as judged by CheckRange) is refused with a
            // message, and nothing is created.
            if (!WordHelper.CheckRange(selRange, out contentScope))
            {
                MessageBox.Show("请选中正文内内容再添加意见", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // The page is that of the selection's active end. The default name uses NameCount. The
            // bookmark name adds DateTime.Now.Ticks, which changes every 100 ns, so repeated adds
            // get distinct bookmark names.
            var DateInfo = new ChoiceAssociationInfoEntity
            {
                PageNo = (int)selRange.Information[Microsoft.Office.Interop.Word.WdInformation.wdActiveEndPageNumber],
                Name = $"底稿关联_{Globals.ThisAddIn.Current.NameCount}",
                BMark = selRange.Bookmarks.Add($"embookmark{DateTime.Now.Ticks}", selRange),
                BKRange = selRange,
                IsFromAuditing = true,
                Auditing = Entity.AuditingState.Read,
            };
            //自动生成目录名称
            var name = WordHelper.LoadTitleRangeTitle(selRange);
            // A non-empty heading title found for the selection replaces the default name.
            if (!string.IsNullOrEmpty(name))
            {
                DateInfo.Name = name;
            }
            AssociateEntityItem Associate = new AssociateEntityItem(DateInfo, true);
            if (Globals.ThisAddIn.AssociateViewModel != null)
            {
                Globals.ThisAddIn.AssociateViewModel.AssociateEntityItem = Associate;
            }
            // The item is registered before it becomes the selection and its advice editor is
            // opened.
            BookmarkDataCore.GetInstance().AddItem(Associate);
            Datas.DgSelectItem = Associate;
            // Opens the advice editor for the new item, so the opinion can be typed straight away.
            Associate.OpenAdviceCommand.Execute(null);
        }

        #endregion
    }
}
