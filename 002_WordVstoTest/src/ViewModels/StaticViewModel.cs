using log4net.Plugin;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Word;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Spire.Pdf;
using Spire.Xls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WordVstoTest.Entity;
using WordVstoTest.Unities;
using WordVstoTest.ViewModels;
using WordVstoTest.WordVsto;
using WordVstoTest.Commands;

namespace WordVstoTest.ViewModels
{
    /// <summary>
    /// Datas and ChangeToView, used throughout, come from the base class; the constructor hands
    /// both of its arguments on to it.
    /// </summary>
    public class StaticViewModel: UseAssociationViewModelBase
    {
        #region private

        //底稿导出是否成功
        private bool draftExcelSuccess;
        //底稿文件是否匹配
        private bool isMatchExcel;
        /// <summary>
        /// When true, DoWork validates the path and name and checks that the last workbook still
        /// matches before exporting; RefreshFileCommand clears it to skip those checks for one run,
        /// and resetGenerateBtnState sets it back to true.
        /// </summary>
        private bool isNeedVerifyLastDraftExcel = true;

        /// <summary>
        /// Button labels: the generate text when the document has no stored match info, and the
        /// update text once it has one or after a successful export.
        /// </summary>
        private const string GENERATE_DRAFT_EXCEL = "生成Excel汇总底稿";
        private const string UPDATE_DRAFT_EXCEL = "更新Excel汇总底稿";

        /// <summary>
        /// Cleared before each export and then reassigned through the out parameter of
        /// ExportExcelDraftOfficePageNo; the null-conditional Clear covers the first export, when
        /// nothing has been assigned yet.
        /// </summary>
        public Dictionary<String, bool> TempFileIdDic;

        /// <summary>
        /// Lets LoadedCommand start init only on the first Loaded of the view.
        /// </summary>
        private bool isFirstLoad = true;

        /// <summary>
        /// Kept for the lifetime of the view model, so the InitialDirectory set after one pick is
        /// where the next BrowserFileCommand opens.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog fileDialog;

        /// <summary>
        /// Folder picker used by OpenPathCommand to choose the output folder.
        /// </summary>
        private System.Windows.Forms.FolderBrowserDialog pathBrowserDialog;

        private SolidColorBrush Blue =
            new SolidColorBrush(System.Windows.Media.Color.FromRgb(73, 145, 242));

        private SolidColorBrush Red =
            new SolidColorBrush(System.Windows.Media.Color.FromRgb(230, 32, 28));
        /// <summary>
        /// Attached from outside the view model and may still be null when the handlers run, so
        /// each use below checks it first.
        /// </summary>
        public DataGrid DgStatic;

        //新底稿文件路径
        private string newDraftExcelPath;

        //记录需要自动选中第一行
        private bool isNeedInitSelect = true;

        /// <summary>
        /// Backing field for GenerateIsEnable; starts true so the button is usable before any
        /// export.
        /// </summary>
        private bool generateIsEnable = true;

        /// <summary>
        /// A single worker is reused for every export; GenerateIsEnable goes false before
        /// RunWorkerAsync so the button cannot ask a busy worker to start again, which
        /// BackgroundWorker would reject with an exception.
        /// </summary>
        private BackgroundWorker worker = new BackgroundWorker();

        #endregion private

        #region 构造
        /// <summary>
        /// Removing each handler before adding it leaves exactly one registration of this
        /// instance's handlers on the shared data object, even if the same handlers were already
        /// attached.
        /// </summary>
        public StaticViewModel(AllAssociationViewModel data, IPageChange pageChange) : base(data, pageChange)
        {
            data.RefreshPageNoBefore -= this.Data_RefreshPageNoBefore;
            data.RefreshPageNoAfter -= this.Data_RefreshPageNoAfter;
            data.DgSelectItemChange -= this.Data_DgSelectItemChange;

            data.RefreshPageNoBefore += this.Data_RefreshPageNoBefore;
            data.RefreshPageNoAfter += this.Data_RefreshPageNoAfter;
            data.DgSelectItemChange += this.Data_DgSelectItemChange;

            pathBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            fileDialog = new System.Windows.Forms.OpenFileDialog();
            // Two filter entries: .xlsx workbooks and .xls workbooks.
            fileDialog.Filter = "Excel文件 (.xlsx)|*.xlsx|.xls|*.xls";
        }
        #endregion 构造

        #region 命令
        private RelayCommand _loadedCommand;

        public RelayCommand LoadedCommand
        {
            get
            {
                return _loadedCommand
                    ?? (_loadedCommand = new RelayCommand(
                    () =>
                    {
                        // init runs on a thread-pool task so the view appears without waiting for
                        // the workbook search; the flag is cleared right after the task is queued,
                        // not when init finishes, so properties set inside init raise change
                        // notifications from that background thread.
                        if (isFirstLoad)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                this.init();
                            });
                            isFirstLoad = false;
                        }
                        // Runs on every load, so returning to this view scrolls the grid back to
                        // the row selected elsewhere.
                        if (Datas.DgSelectItem != null && this.DgStatic != null)
                        {
                            this.DgStatic.ScrollIntoView(Datas.DgSelectItem);
                        }
                    }, "LoadedCommand"));
            }
        }

        private RelayCommand _switchCommand;

        public RelayCommand SwitchCommand
        {
            get
            {
                return _switchCommand
                    ?? (_switchCommand = new RelayCommand(
                    () =>
                    {
                        // Needs both a selection and a non-empty list; the selected item is handed
                        // to the associate view model before switching, so that view opens on it.
                        if (Datas.DgSelectItem != null && Datas.AllAssociation.Count > 0)
                        {
                            Globals.ThisAddIn.AssociateViewModel.AssociateEntityItem = Datas.DgSelectItem;
                            ChangeToView("AssociateView");
                        }
                    }, "SwitchCommand"));
            }
        }

        /// <summary>
        /// Raised by the shared data when its selection changes; the scroll goes through
        /// Globals.Dispatcher.Invoke so the grid is touched on the dispatcher's thread whatever
        /// thread raised the event, and any exception is ignored.
        /// </summary>
        private void Data_DgSelectItemChange()
        {
            try
            {
                if (Datas.DgSelectItem != null && this.DgStatic != null)
                { 
                    Globals.Dispatcher.Invoke(new Action(() => {
                        this.DgStatic.ScrollIntoView(Datas.DgSelectItem); 
                        
                    }));
                }
            }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Second half of a page-number refresh: reattaches the association list that
        /// Data_RefreshPageNoBefore detached.
        /// </summary>
        private void Data_RefreshPageNoAfter()
        {
            try
            {
                if (this.DgStatic != null)
                {
                    this.DgStatic.ItemsSource = Datas.AllAssociation;
                }
            }
            catch (Exception ex)
            {
               
            }
        }

        /// <summary>
        /// First half of a page-number refresh: the grid is detached from the list before the
        /// fields are updated and only gets it back in Data_RefreshPageNoAfter.
        /// </summary>
        private void Data_RefreshPageNoBefore()
        {
            try
            {
                if (this.DgStatic != null)
                {
                    this.DgStatic.ItemsSource = null;
                }
                // Updates the document's SEQ fields, the Word fields that number items in
                // sequence.
                WordHelper.UpdateField(Microsoft.Office.Interop.Word.WdFieldType.wdFieldSequence);
            }
            catch (Exception ex)
            {
            }
        }

        private RelayCommand _openPathCommand;

        public RelayCommand OpenPathCommand
        {
            get
            {
                return _openPathCommand
                    ?? (_openPathCommand = new RelayCommand(
                    () =>
                    {
                        // Only an OK result changes FilePath; cancelling keeps the current folder.
                        var result = pathBrowserDialog.ShowDialog();
                        if (result == System.Windows.Forms.DialogResult.OK)
                        {
                            FilePath = pathBrowserDialog.SelectedPath;
                        }
                    }, "OpenPathCommand"));
            }
        }

        private RelayCommand _dgSelectionChanged;

        public RelayCommand DgSelectionChanged
        {
            get
            {
                return _dgSelectionChanged
                    ?? (_dgSelectionChanged = new RelayCommand(
                    () =>
                    {
                    }, "DgSelectionChanged"));
            }
        }

        private RelayCommand _dgMouseDoubleClick;

        /// <summary>
        /// 双击关联行
        /// </summary>
        public RelayCommand DgMouseDoubleClick
        {
            get
            {
                return _dgMouseDoubleClick
                    ?? (_dgMouseDoubleClick = new RelayCommand(
                    () =>
                    {
                        // Same hand-over as SwitchCommand, but through OpenSelectedItemAssociate,
                        // which also turns off the item's automatic check.
                        OpenSelectedItemAssociate();
                    }, "DgMouseDoubleClick"));
            }
        }

        private RelayCommand _generateFileCommand;
        /// <summary>
        /// 生成底稿按钮
        /// </summary>
        public RelayCommand GenerateFileCommand
        {
            get
            {
                return _generateFileCommand
                    ?? (_generateFileCommand = new RelayCommand(
                    () =>
                    {
                        // The button is disabled, the progress area shown and the grid hidden
                        // before the worker starts; resetGenerateBtnState undoes all three when
                        // the run ends.
                        GenerateIsEnable = false;
                        IsLoadVisible = Visibility.Visible;
                        DgIsVisibility = Visibility.Collapsed;

                        doGenerateAction();
                    }, "GenerateFileCommand"));
            }
        }

        private RelayCommand _refreshFileCommand;
        /// <summary>
        /// 刷新底稿按钮
        /// </summary>
        public RelayCommand RefreshFileCommand
        {
            get
            {
                return _refreshFileCommand
                    ?? (_refreshFileCommand = new RelayCommand(
                    () =>
                    {
                        GenerateIsEnable = false;
                        IsLoadVisible = Visibility.Visible;
                        DgIsVisibility = Visibility.Collapsed;
                        // Clearing the flag sends DoWork down its branch with no validation, which
                        // only restores FilePath from the stored match info; the flag is set back
                        // to true in resetGenerateBtnState.
                        isNeedVerifyLastDraftExcel = false;
                        doGenerateAction();
                    }, "RefreshFileCommand"));
            }
        }

        private RelayCommand _openFileCommand;

        /// <summary>
        /// 底稿文件打开命令
        /// </summary>
        public RelayCommand OpenFileCommand
        {
            get
            {
                return _openFileCommand
                    ?? (_openFileCommand = new RelayCommand(
                    () =>
                    {
                        openExcelReaultFile();
                    }, "OpenFileCommand"));
            }
        }

        private RelayCommand _browserFileCommand;

        /// <summary>
        /// 上一次底稿文件定位浏览文件夹命令
        /// </summary>
        public RelayCommand BrowserFileCommand
        {
            get
            {
                return _browserFileCommand
                    ?? (_browserFileCommand = new RelayCommand(
                    () =>
                    {
                        // Lets the user point at the previous workbook by hand when it could not
                        // be found automatically.
                        System.Windows.Forms.DialogResult result = fileDialog.ShowDialog();
                        if (result == System.Windows.Forms.DialogResult.OK)
                        {
                            // Multiselect is not set in this class, so with its default of false a
                            // single name comes back and the joined text below is that one path.
                            string[] files = fileDialog.FileNames;

                            StringBuilder sb = new StringBuilder();
                            foreach (string f in files)
                            {
                                sb.AppendLine(f);
                            }
                            //定位至文件夹
                            fileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(fileDialog.FileName);
                            // Trim removes the line break that AppendLine added after the last
                            // name.
                            string filepath = sb.ToString().Trim();

                            // The chosen workbook is checked against the string form of the
                            // document's stored match info.
                            DraftExcelMatchInfo matchInfo = XmlDocHelper.DraftExceCustomXmlHelper.LoadFromCustomXML(WordHelper.ActiveDoc);

                            if (ExcelHelper.DraftExcelPathIsMatch(filepath, matchInfo.ToString()))
                            {
                                isMatchExcel = true;
                                BroserVisibility = Visibility.Collapsed;

                                // On a match the stored path is replaced, the history list is
                                // emptied and the info is written back into the document, so later
                                // loads find this workbook directly.
                                matchInfo.ExcelPath = filepath;
                                matchInfo.HistoryExcelPath = new List<string>();
                                XmlDocHelper.DraftExceCustomXmlHelper.SaveToCustomXML(WordHelper.ActiveDoc, matchInfo);

                                //重新配置底稿路径和底稿文件名
                                FilePath = System.IO.Path.GetDirectoryName(filepath);
                                FileName = System.IO.Path.GetFileName(filepath);
                                IsReadOnly = true;
                            }
                            else
                            {
                                // On a mismatch nothing is saved; the stored info and the current
                                // path and name stay as they were.
                                isMatchExcel = false;
                                MessageBox.Show("底稿文件不匹配！", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                        }
                    }, "BrowserFileCommand"));
            }
        }
        #endregion 命令

        #region Exec

        /// <summary>
        /// DoWork turns clipboard listening off before exporting and Worker_RunWorkerCompleted
        /// turns it back on.
        /// </summary>
        public void SetIsListenerClipboard(bool isListener)
        {
            Globals.ThisAddIn.IsListenClip = isListener;
        }
        #endregion

        #region 属性


        private Visibility _isLoadVisible = Visibility.Hidden;
        public Visibility IsLoadVisible
        {
            get
            {
                return _isLoadVisible;
            }
            set
            {
                _isLoadVisible = value;
                // Keeps InverseIsLoadVisible opposite to this value: Hidden or Collapsed makes it
                // Visible, and Visible makes it Hidden.
                switch (_isLoadVisible)
                {
                    case Visibility.Hidden:
                    case Visibility.Collapsed:
                        InverseIsLoadVisible = Visibility.Visible;
                        break;
                    case Visibility.Visible:
                        InverseIsLoadVisible = Visibility.Hidden;
                        break;
                }

                OnpropertyChanged("IsLoadVisible");
            }
        }

        public bool GenerateIsEnable
        {
            get
            {
                return generateIsEnable;
            }

            set
            {
                // Bound to the generate and refresh buttons; false for the duration of an export
                // run.
                generateIsEnable = value;
                OnpropertyChanged("GenerateIsEnable");
            }
        }

        private Visibility _isBrowPathVisible;

        public Visibility IsBrowPathVisible
        {
            get
            {
                return _isBrowPathVisible;
            }
            set
            {
                _isBrowPathVisible = value;
                OnpropertyChanged("IsBrowPathVisible");
            }
        }



        private Visibility _inverseIsLoadVisible;

        public Visibility InverseIsLoadVisible
        {
            get
            {
                return _inverseIsLoadVisible;
            }
            set
            {
                _inverseIsLoadVisible = value;
                OnpropertyChanged("InverseIsLoadVisible");
            }
        }

        private Visibility _waitVisible = Visibility.Collapsed;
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

        private bool _isReadOnly;
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                _isReadOnly = value;
                // Locked (true) for a document that already has a workbook, which hides the
                // path-browse control; a new document gets false and can edit the path and name.
                if (value)
                {
                    IsBrowPathVisible = Visibility.Collapsed;
                }
                else
                {
                    IsBrowPathVisible = Visibility.Visible;
                }
                OnpropertyChanged("IsReadOnly");
            }
        }

        private string _filePath;
        /// <summary>
        /// Output folder for the workbook; it is also written from background threads by init and
        /// DoWork.
        /// </summary>
        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                _filePath = value;
                OnpropertyChanged("FilePath");
            }
        }

        private string _fileName;
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                // The other property's backing field is written directly and both change events
                // are raised here, so the two setters never call each other; for example,
                // Report_1.xlsx gives Report_1.
                _fileName = value;
                //更新去后缀的文件名
                if (!string.IsNullOrEmpty(_fileName))
                {
                    _fileNameNoSuffix = Path.GetFileNameWithoutExtension(_fileName);
                }
                else
                {
                    _fileNameNoSuffix = "";
                }
                OnpropertyChanged("FileNameNoSuffix");
                OnpropertyChanged("FileName");
            }
        }

        private string _fileNameNoSuffix;
        public string FileNameNoSuffix
        {
            get
            {
                return _fileNameNoSuffix;
            }
            set
            {
                // Any extension is stripped and .xlsx appended, so Report.v2 becomes Report.xlsx
                // and Report_1 becomes Report_1.xlsx; an empty value empties both names.
                _fileNameNoSuffix = value;
                //更新带后缀的文件名
                if (!string.IsNullOrEmpty(_fileNameNoSuffix))
                {
                    _fileName = Path.GetFileNameWithoutExtension(_fileNameNoSuffix) + ".xlsx";
                }
                else
                {
                    _fileName = "";
                }
                OnpropertyChanged("FileName");
                OnpropertyChanged("FileNameNoSuffix");
            }
        }


        private Visibility _dgIsVisibility;
        /// <summary>
        /// DG是否可见
        /// </summary>
        public Visibility DgIsVisibility
        {
            get
            {
                return _dgIsVisibility;
            }
            set
            {
                _dgIsVisibility = value;
                OnpropertyChanged("DgIsVisibility");
            }
        }

        private string _totalStr = "";
        public string TotalStr
        {
            get
            {
                return _totalStr;
            }
            set
            {
                _totalStr = value;
                OnpropertyChanged("TotalStr");
            }
        }
        private string _finishStr = "";
        public string FinishStr
        {
            get
            {
                return _finishStr;
            }
            set
            {
                _finishStr = value;
                OnpropertyChanged("FinishStr");
            }
        }


        private double _processValue;
        /// <summary>
        /// Percentage from 0 to 100 computed in setProcessInfo and reset to 0 after each run.
        /// </summary>
        public double ProcessValue
        {
            get
            {
                return _processValue;
            }
            set
            {
                _processValue = value;
                OnpropertyChanged("ProcessValue");
            }
        }

        /// <summary>
        /// Becomes Visible only in resetGenerateBtnState after a successful export, revealing the
        /// open-workbook command.
        /// </summary>
        private Visibility _openFileIsVisible = Visibility.Collapsed;
        /// <summary>
        /// 底稿文件检索可见
        /// </summary>
        public Visibility OpenFileIsVisible
        {
            get
            {
                return _openFileIsVisible;
            }
            set
            {
                _openFileIsVisible = value;
                OnpropertyChanged("OpenFileIsVisible");
            }
        }

        private string _lblDraftExcel;
        /// <summary>
        /// 底稿Excel生成
        /// </summary>
        public string LblDraftExcel
        {
            get
            {
                return _lblDraftExcel;
            }
            set
            {
                _lblDraftExcel = value;
                OnpropertyChanged("LblDraftExcel");
            }
        }

        private Visibility _broserVisibility = Visibility.Collapsed;
        public Visibility BroserVisibility
        {
            get
            {
                return _broserVisibility;
            }
            set
            {
                _broserVisibility = value;
                // Visible means the last workbook could not be matched and the browse control is
                // offered; the inverse property is set to the opposite each time.
                if (_broserVisibility == Visibility.Visible)
                {
                    InverseBroserVisibility = Visibility.Collapsed;
                }
                else
                {
                    InverseBroserVisibility = Visibility.Visible;
                }
                OnpropertyChanged("BroserVisibility");
            }
        }

        private Visibility _inverseBroserVisibility = Visibility.Collapsed;
        public Visibility InverseBroserVisibility
        {
            get
            {
                return _inverseBroserVisibility;
            }
            set
            {
                _inverseBroserVisibility = value;
                OnpropertyChanged("InverseBroserVisibility");
            }
        }

        private string _passStr;
        /// <summary>
        /// 通过信息
        /// </summary>
        public string PassStr
        {
            get
            {
                // Computed lazily on the first read while empty; updateStaticStrInfo fills both
                // counts through SetStaticStrInfo, and because the formatted text is never empty,
                // later reads return it until SetStaticStrInfo is called again.
                if (string.IsNullOrEmpty(_passStr))
                {
                    this.updateStaticStrInfo();
                }
                return _passStr;
            }
            set
            {
                _passStr = value;
                OnpropertyChanged("PassStr");
            }
        }

        private string _warnStr;
        /// <summary>
        /// 警告信息
        /// </summary>
        public string WarnStr
        {
            get
            {
                return _warnStr;
            }
            set
            {
                _warnStr = value;
                OnpropertyChanged("WarnStr");
            }
        }
        #endregion 属性

        #region Methods
        //初始化
        private void init()
        {
            // Stays false unless a workbook on disk is confirmed against the stored match info.
            bool isMatch = false;

            // The wait indicator is shown and both browse states are hidden while the search runs.
            WaitVisible = Visibility.Visible;
            BroserVisibility = Visibility.Collapsed;
            InverseBroserVisibility = Visibility.Collapsed;
            try
            {
                LogHelper.Info("StaticViewModel init begin!");
                DraftExcelMatchInfo draftMatch = null;

                // A null result is treated as a document that has never had a workbook generated.
                draftMatch = XmlDocHelper.DraftExceCustomXmlHelper.LoadFromCustomXML(WordHelper.ActiveDoc);

                if (draftMatch != null)
                {
                    LblDraftExcel = UPDATE_DRAFT_EXCEL;
                }
                else
                {
                    LblDraftExcel = GENERATE_DRAFT_EXCEL;
                }

                String excelPath = String.Empty;

                if (draftMatch != null)
                {
                    // The stored path is tried first, and only if that file still exists.
                    if (File.Exists(draftMatch.ExcelPath))
                    {
                        isMatch = ExcelHelper.DraftExcelPathIsMatch(draftMatch.ExcelPath, draftMatch.ToString());
                    }

                    // Fallback search: every file in the active document's folder whose name ends
                    // with the stored workbook's extension is tested; an empty extension lets
                    // every file in the folder through.
                    if (!isMatch)
                    {
                        String ext = Path.GetExtension(draftMatch.ExcelPath);

                        String[] fns = Directory.GetFiles(Path.GetDirectoryName(WordHelper.ActiveDoc.FullName));

                        if (fns != null && fns.Length > 0)
                        {
                            foreach (var fn in fns)
                            {
                                if (fn.EndsWith(ext))
                                {
                                    isMatch = ExcelHelper.DraftExcelPathIsMatch(fn, draftMatch.ToString());
                                    if (isMatch)
                                    {
                                        // The first file that matches is written back to the
                                        // custom XML, so the next load finds it at the stored path
                                        // and skips this search.
                                        draftMatch.ExcelPath = fn;
                                        XmlDocHelper.DraftExceCustomXmlHelper.SaveToCustomXML(WordHelper.ActiveDoc, draftMatch);
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    WaitVisible = Visibility.Collapsed;

                    // isMatchExcel and the browse control follow the search result; a document
                    // with match info is always locked with IsReadOnly true, found or not.
                    if (isMatch)
                    {
                        isMatchExcel = true;
                        BroserVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        isMatchExcel = false;
                        BroserVisibility = Visibility.Visible;
                    }
                    IsReadOnly = true;
                }
                else
                {
                    // A new document has nothing to match, so it counts as matched, the browse
                    // control stays hidden and the name can be edited.
                    WaitVisible = Visibility.Collapsed;

                    IsReadOnly = false;
                    isMatchExcel = true;
                    BroserVisibility = Visibility.Collapsed;
                }

                // The folder comes from the stored workbook when that file exists; otherwise the
                // fallback below is used.
                if (draftMatch != null && !string.IsNullOrEmpty(draftMatch.ExcelPath) && File.Exists(draftMatch.ExcelPath))
                {
                    LogHelper.Info("上一次底稿路径：" + draftMatch.ExcelPath);
                    FilePath = Path.GetDirectoryName(draftMatch.ExcelPath);
                }
                else
                {
                    // SpecialFolder.Personal is the user's Documents folder; it is used only when
                    // it exists and the current _filePath is empty or not an existing file.
                    String desktop = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                    if (!String.IsNullOrEmpty(desktop) && Directory.Exists(desktop))
                    {
                        if (string.IsNullOrEmpty(_filePath) || !File.Exists(_filePath))
                        {
                            FilePath = desktop;
                        }
                    }
                }

                // A name is filled in only when none is set yet, so a name already chosen survives
                // later loads.
                if (string.IsNullOrEmpty(_fileName))
                {
                    int curNum = 1;
                    string docName = WordHelper.ActiveDoc.Name;
                    docName = Path.GetFileNameWithoutExtension(docName);
                    if (draftMatch != null)
                    {
                        FileName = Path.GetFileName(draftMatch.ExcelPath);
                    }
                    else
                    {
                        // A new document gets its own name plus a suffix and number 1, so
                        // Report.docx becomes Report_数据底稿_1.xlsx.
                        FileName = String.Format("{0}_数据底稿_{1}.xlsx", docName, curNum);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            // Runs after the catch as well, so the wait indicator is cleared even when init fails.
            WaitVisible = Visibility.Collapsed;
            LogHelper.Info("StaticViewModel init end!");
        }
        /// <summary>
        ///重命名底稿文件名
        /// </summary>
        /// <returns></returns>
        private String reDraftExcelName()
        {
            // Returns only a file name for the next workbook version, which DoWork combines with
            // FilePath; with no stored match info it returns an empty string.
            DraftExcelMatchInfo matchInfo = XmlDocHelper.DraftExceCustomXmlHelper.LoadFromCustomXML(WordHelper.ActiveDoc);

            if (matchInfo != null)
            {
                // The next number is one past DraftExcelNo, and a trailing _N matching the current
                // number is stripped first: Report_数据底稿_1 with DraftExcelNo 1 becomes
                // Report_数据底稿_2.xlsx, while Summary with DraftExcelNo 3 keeps its stem and becomes
                // Summary_4.xlsx.
                int curNum = matchInfo.DraftExcelNo + 1;

                string name = Path.GetFileNameWithoutExtension(matchInfo.ExcelPath);

                if (!string.IsNullOrEmpty(name) && name.EndsWith(string.Format("_{0}", curNum - 1)))
                {
                    name = name.Substring(0, name.LastIndexOf(string.Format("_{0}", curNum - 1)));
                }
                string newDraftExcelName = string.Format("{0}_{1}.xlsx", name, curNum);
                return newDraftExcelName;
            }
            return string.Empty;
        }
        /// <summary>
        /// 重置生成按钮状态
        /// </summary>
        private void resetGenerateBtnState()
        {
            // Runs on the dispatcher after every run; verification is re-armed for the next click,
            // and the progress text and value are cleared before the button and grid come back.
            isNeedVerifyLastDraftExcel = true;
            try
            {
                TotalStr = "";
                FinishStr = "";
                ProcessValue = 0;
            }
            catch (Exception)
            {

            }
            IsLoadVisible = Visibility.Hidden;
            GenerateIsEnable = true;
            DgIsVisibility = Visibility.Visible;

            // draftExcelSuccess holds the result of the last export that ran, since early returns
            // in DoWork leave it unchanged.
            if (draftExcelSuccess)
            {
                OpenFileIsVisible = Visibility.Visible;
                LblDraftExcel = UPDATE_DRAFT_EXCEL;

                // A locked document was exported under the new numbered name, so that name is
                // shown; an unlocked one is locked now that its workbook exists.
                if (IsReadOnly && !string.IsNullOrEmpty(newDraftExcelPath))
                {
                    FileName = Path.GetFileName(newDraftExcelPath);
                }
                else
                {
                    IsReadOnly = true;
                }
            }
        }

        /// <summary>
        /// 执行生成底稿操作
        /// </summary>
        private void doGenerateAction()
        {
            // Detaching before attaching keeps one subscription of each handler on the shared
            // worker however many times an export is started.
            worker.DoWork -= Worker_DoWork;
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted -= Worker_RunWorkerCompleted;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Always called after DoWork ends, early return or not, so clipboard listening and the
            // panel are restored on every path; when the export ran, this is the second reset.
            SetIsListenerClipboard(true);
            Globals.Dispatcher.Invoke(resetGenerateBtnState);
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The document is saved first and the export is refused when it is read-only; the
                // message boxes go through the dispatcher because DoWork runs on a thread-pool
                // thread.
                WordHelper.ActiveDoc.Save();
                if (WordHelper.IsReadOnly())
                {
                    Globals.Dispatcher.Invoke(() =>
                    {
                        MessageBox.Show("当前文档为只读模式，请保存为非只读模式后再次汇总底稿！", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                    });
                    return;
                }

                if (isNeedVerifyLastDraftExcel)
                {
                    // Checks run in order (path set, folder exists, name set, no invalid file-name
                    // characters), and each failure shows a warning and ends the run before
                    // anything is exported.
                    if (string.IsNullOrEmpty(FilePath))
                    {
                        Globals.Dispatcher.Invoke(() =>
                        {
                            MessageBox.Show("底稿路径不能为空！", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                        });
                        return;
                    }

                    if (!Directory.Exists(FilePath))
                    {
                        Globals.Dispatcher.Invoke(() =>
                        {
                            MessageBox.Show("底稿路径不存在！", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                        });
                        return;
                    }

                    if (string.IsNullOrEmpty(FileName))
                    {
                        Globals.Dispatcher.Invoke(() =>
                        {
                            MessageBox.Show("底稿文件名不能为空！", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                        });
                        return;
                    }

                    if (FileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    {
                        Globals.Dispatcher.Invoke(() =>
                        {
                            MessageBox.Show("底稿文件名包含非法字符！", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                        });
                        return;
                    }

                    // The extension is forced to xlsx and written back to FileName: folder D:\out
                    // with Report.xls gives Report.xlsx, and Report alone also gives Report.xlsx.
                    string excelPath = Path.ChangeExtension(Path.Combine(FilePath, FileName), "xlsx");
                    FileName = Path.GetFileName(excelPath);
                    DraftExcelMatchInfo matchInfo = XmlDocHelper.DraftExceCustomXmlHelper.LoadFromCustomXML(WordHelper.ActiveDoc);
                    // For a document that has had a workbook before, that workbook must still
                    // exist and match its stored info; otherwise the browse control is shown and
                    // the run stops with a warning.
                    if (matchInfo != null)
                    {
                        if (!File.Exists(matchInfo.ExcelPath))
                        {
                            BroserVisibility = Visibility.Visible;
                        }
                        else
                        {
                            bool isMatch = ExcelHelper.DraftExcelPathIsMatch(matchInfo.ExcelPath, matchInfo.ToString());
                            if (isMatch)
                            {
                                BroserVisibility = Visibility.Collapsed;
                            }
                            else
                            {
                                BroserVisibility = Visibility.Visible;
                            }
                        }

                        if (BroserVisibility == Visibility.Visible)
                        {
                            IsLoadVisible = Visibility.Hidden;
                            isMatchExcel = false;
                            Globals.Dispatcher.Invoke(() =>
                            {
                                MessageBox.Show("未匹配到上一次生成的底稿文件！", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                            });
                            return;
                        }
                    }
                }
                else
                {
                    // Refresh path: no validation, only FilePath is reset to the stored workbook's
                    // folder, or to the document's own folder when that folder is gone; with no
                    // stored info FilePath is left as it is.
                    DraftExcelMatchInfo matchInfo = XmlDocHelper.DraftExceCustomXmlHelper.LoadFromCustomXML(WordHelper.ActiveDoc);
                    if (matchInfo != null)
                    {
                        if (Directory.Exists(Path.GetDirectoryName(matchInfo.ExcelPath)))
                        {
                            FilePath = Path.GetDirectoryName(matchInfo.ExcelPath);
                        }
                        else
                        {
                            FilePath = Path.GetDirectoryName(WordHelper.ActiveDoc.FullName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
            // Both the current object and its task-pane manager are null-checked here; the export
            // task later calls ShowClipborad on the same manager.
            if (Globals.ThisAddIn.Current != null && Globals.ThisAddIn.Current.CustomTaskPanelManager != null)
            {
                Globals.ThisAddIn.Current.CustomTaskPanelManager.CloseAllPanelExceptStatic();
            }

            try
            {
                // Clipboard listening stays off for the whole export and is turned back on in
                // Worker_RunWorkerCompleted.
                SetIsListenerClipboard(false);
                // A blank FilePath falls back to a fixed folder, which is written back to FilePath
                // and created when missing.
                string outPutPath = @"d:\Temp";

                if (!string.IsNullOrWhiteSpace(FilePath))
                {
                    outPutPath = FilePath;
                }
                else
                {
                    FilePath = outPutPath;
                }
                if (!Directory.Exists(outPutPath))
                {
                    Directory.CreateDirectory(outPutPath);
                }
                // Fallback name with a 14-digit timestamp (year down to second), used and written
                // back only when FileName is blank.
                string fileName = string.Format("测试_{0}.xlsx", DateTime.Now.ToString("yyyyMMddHHmmss"));
                if (!string.IsNullOrWhiteSpace(FileName))
                {
                    fileName = FileName;
                }
                else
                {
                    FileName = fileName;
                }
                outPutPath = Path.Combine(outPutPath, fileName);

                // A locked document exports to a new numbered file from reDraftExcelName in
                // FilePath; an unlocked one writes to FilePath plus FileName.
                if (IsReadOnly)
                {
                    newDraftExcelPath = Path.Combine(FilePath, reDraftExcelName());
                }

                // Read on the worker thread before the export task starts and passed into the
                // export.
                var bookJson = BookmarkDataCore.GetInstance().GetWordMenu();

                // LongRunning gives the export its own thread, and Wait blocks the worker until it
                // ends, so the completion handler never fires mid-export; exceptions inside are
                // logged by the inner catch and do not reach Wait.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // Forced-text associations are highlighted yellow for the duration of the
                        // export and set back to automatic colour right after it.
                        SetAssociateForceColor(true);
                        TempFileIdDic?.Clear();
                        NewGenerateDraftToExcel newGenerateDraftToExcel = new NewGenerateDraftToExcel();
                        string tempOutPutPath = IsReadOnly ? newDraftExcelPath : outPutPath;

                        // Passes the shared association data and the current document id, gets the
                        // file-id map back into TempFileIdDic, and keeps the success flag for
                        // resetGenerateBtnState.
                        draftExcelSuccess = newGenerateDraftToExcel.ExportExcelDraftOfficePageNo(bookJson, Datas, ref tempOutPutPath, out TempFileIdDic, Globals.ThisAddIn.DocumentDataManager.CurrentDocId, false);

                        // After a successful refresh run the browse control is hidden.
                        if (draftExcelSuccess && !isNeedVerifyLastDraftExcel)
                        {
                            BroserVisibility = Visibility.Collapsed;
                        }

                        SetAssociateForceColor(false);
                        Globals.ThisAddIn.Current.CustomTaskPanelManager.ShowClipborad();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Info(string.Format("生成底稿异常：{0}", ex));
                    }
                }, TaskCreationOptions.LongRunning).Wait();
            }
            catch (Exception ex)
            {

            }
            finally
            {
                // Once the export stage is reached, the panel is reset here on the dispatcher
                // however the export ended.
                Globals.Dispatcher.Invoke(resetGenerateBtnState);
            }
        }

        /// <summary>
        /// 将强制转换的底稿进行标黄处理，方便审阅
        /// </summary>
        private void SetAssociateForceColor(bool isShow)
        {
            // Only items flagged IsOnlyText that have a bookmark are coloured; the per-item try
            // lets one failing bookmark be logged without stopping the rest, and wdAuto removes
            // the highlight.
            var onlyTextDatas = Datas.AllAssociation.Where(x => x.IsOnlyText).ToList();
            onlyTextDatas.ForEach(item =>
            {
                if (item.BMark != null)
                {
                    try
                    {
                        if (isShow)
                        {
                            item.BMark.Range.HighlightColorIndex = Microsoft.Office.Interop.Word.WdColorIndex.wdYellow;
                        }
                        else
                        {
                            item.BMark.Range.HighlightColorIndex = Microsoft.Office.Interop.Word.WdColorIndex.wdAuto;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Info(string.Format("SetAssociateForceColor 异常： {0}", ex));
                    }
                }
            });
        }

        /// <summary>
        /// 进度条监听测试
        /// </summary>
        private void Test()
        {
            // Drives setProcessInfo with a total of 10000, one step per second; i stops at 9999,
            // so the value peaks at 99.99.
            for (int i = 0; i < 10000; i++)
            {
                Thread.Sleep(1000);
                setProcessInfo(10000, i);
            }
        }

        //打开底稿文件
        private void openExcelReaultFile()
        {
            try
            {
                // The path is rebuilt from the current FilePath and FileName, and a missing file
                // only shows a message.
                string filepath = Path.Combine(FilePath, FileName);

                if (!File.Exists(filepath))
                {
                    MessageBox.Show("底稿文件路径不存在！");
                    return;
                }

                try
                {
                    var pro = new Process();
                    pro.StartInfo.FileName = "excel.exe";
                    // This assignment replaces the one before it, so the workbook path itself is
                    // started, and any failure to start it is ignored.
                    pro.StartInfo.FileName = filepath;
                    pro.Start();
                }
                catch
                {

                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("底稿文件打开异常：{0}", ex));
            }
        }

        /// <summary>
        /// 更新通过，警告信息
        /// </summary>
        private void updateStaticStrInfo()
        {
            // SUCCESS counts as passed and every other state as waiting; for five items with three
            // SUCCESS that gives 3 and 2, and a null or empty list gives 0 and 0.
            int passCount = 0;
            int warnCount = 0;
            if (Datas.AllAssociation != null && Datas.AllAssociation.Count > 0)
            {
                foreach (var item in Datas.AllAssociation)
                {
                    if (item.AssociateState == AssociateState.SUCCESS)
                    {
                        passCount++;
                    }
                    else
                    {
                        warnCount++;
                    }
                }
            }
            this.SetStaticStrInfo(passCount, warnCount);
        }

        #region 进度条方法
        /// <summary>
        /// 进度条数据更新
        /// </summary>
        /// <param name="total"></param>
        /// <param name="curNum"></param>
        public void setProcessInfo(int total, int curNum)
        {
            // Runs synchronously on the dispatcher, so it can be called from worker threads; the
            // grid is hidden while progress is shown.
            Globals.Dispatcher.Invoke(() =>
            {
                try
                {
                    if (DgIsVisibility == Visibility.Visible)
                    {
                        DgIsVisibility = Visibility.Collapsed;
                    }
                    TotalStr = string.Format("关联总数：{0}", total);
                    FinishStr = string.Format("已完成：{0}", curNum);
                    // Percentage of total: 10 of 40 gives 25; a total of 0 gives Infinity for a
                    // positive curNum and NaN for 0.
                    ProcessValue = (curNum * 1.0 / total) * 100;
                    // At 100 or more the UI thread pauses 100 ms before the grid is shown again.
                    if (ProcessValue >= 100)
                    {
                        Thread.Sleep(100);
                        DgIsVisibility = Visibility.Visible;
                    }
                }
                catch (Exception ex)
                {

                }
            });
        }

        /// <summary>
        /// 设置统计信息
        /// </summary>
        public void SetStaticStrInfo(int passNum, int warnNum)
        {
            // Sets both labels together; since PassStr is then non-empty, its getter stops
            // recomputing the counts.
            PassStr = string.Format("已确认个数：{0}", passNum);
            WarnStr = string.Format("待确认个数：{0}", warnNum);
        }


        #endregion
        #region 切换按钮

        /// <summary>
        /// 切换到关联视图
        /// </summary>
        private void SwitchToAssociateView()
        {
            // Same checks and hand-over as SwitchCommand's action.
            if (Datas.DgSelectItem != null && Datas.AllAssociation.Count > 0)
            {
                Globals.ThisAddIn.AssociateViewModel.AssociateEntityItem = Datas.DgSelectItem;
                ChangeToView("AssociateView");
            }
        }
        /// <summary>
        /// 双击事件执行函数（单选行调用）
        /// </summary>
        private void OpenSelectedItemAssociate()
        {
            // Needs only a selection; the item's automatic check is turned off before it is handed
            // to the associate view model.
            if (Datas.DgSelectItem != null)
            {
                Datas.DgSelectItem.IsNeedAutoChecked = false;
                Globals.ThisAddIn.AssociateViewModel.AssociateEntityItem = Datas.DgSelectItem;
                ChangeToView("AssociateView");
            }
        }

        #endregion

        #endregion Methods
    }
}
