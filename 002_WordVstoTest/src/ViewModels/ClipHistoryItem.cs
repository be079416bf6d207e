/*
 * Wraps one entry of the Windows clipboard history as a bindable view model and pastes it into the
 * active Word or WPS document. CopyFromHistory takes the newest history entry,
 * SetClipHistoryItemType sorts it by its formats into a type and an icon, and SetDataByPackage
 * loads its preview image and text. Before a paste, setHistoryCutPasteToClip puts the entry's data
 * back onto the live clipboard unless CheckIsCurrentClipboard finds it already there, and it tags
 * that copy with a "CliphistoryId" format which the check reads later. The paste commands insert
 * the entry as plain content, into a table or chart layout, or as Word data with its bookmarks,
 * each inside one custom undo record, and they register an association whose source comes from
 * GetLinkAssocaiteEntity. GetMd5 and GetMd5AndCheckHaveContent give an entry's format, hash code
 * and image MD5, cached on the instance.
 */
using Microsoft.Office.Interop.Word;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage.Streams;
using WordVstoTest.Entity;
using WordVstoTest.Unities;
using WordVstoTest.Commands;
using Task = System.Threading.Tasks.Task;

namespace WordVstoTest.ViewModels
{
    /// <summary>
    /// Property setters here store the value and then raise OnpropertyChanged with the property's
    /// name, so bound views refresh after every assignment, even when the new value equals the old
    /// one.
    /// </summary>
    public class ClipHistoryItem : NotifyPropertyObject
    {
        #region Field

        private string _text;
        /// <summary>
        /// Filled lazily by the Guid getter and never cleared, so the first value read stays for
        /// the life of the instance.
        /// </summary>
        private string _guid;

        /// <summary>
        /// The four icon URIs also serve as the item's kind: TypeImage is compared against these
        /// constants to choose the paste path, the icon size and the AssociateType number, so a new
        /// icon needs matching branches in each of those places.
        /// </summary>
        public const string EXCELICON = "pack://siteOfOrigin:,,,/WordVsto/Resources/images/ExcelTableIcon.png";
        public const string IMAGEICON = "pack://siteOfOrigin:,,,/WordVsto/Resources/images/ImageIcon.png";
        public const string TEXTICON = "pack://siteOfOrigin:,,,/WordVsto/Resources/images/TextIcon.png";
        public const string WORDICON = "pack://siteOfOrigin:,,,/WordVsto/Resources/images/WordIcon.png";

        private double _imgIconWidth;
        private double _imgIconHeight;
        private bool _isHolding;
        private BitmapSource _imageSource;
        private BitmapSource _highLevelimageSource;
        private bool _isLoading;
        private bool _isSaved;
        private bool _isSaveError;
        /// <summary>
        /// This field is public; writing it directly skips the change notification that the
        /// ClipHistoryItemType setter raises.
        /// </summary>
        public ClipHistoryItemType _clipHistoryItemType;
        private bool _isOnlyText;
        private ExcelInfo _linkAssociateInfo;
        private CopyPasteBase _CopyPaste;
        /// <summary>
        /// The clipboard history entry this item stands for. Id, classification, data loading,
        /// hashing and clipboard restore all read it, and most of them use it without a null check,
        /// so CopyFromHistory or DataPackageView must set it before those calls.
        /// </summary>
        private Windows.ApplicationModel.DataTransfer.ClipboardHistoryItem _dataPackageView;

        #endregion

        #region Property

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                OnpropertyChanged("Text");
            }
        }

        /// <summary>
        /// Null while no history entry is attached.
        /// </summary>
        public string Id
        {
            get { return _dataPackageView?.Id; }
        }

        /// <summary>
        /// The first read fixes the value: the linked Excel ID if LinkAssociateInfo already has a
        /// non-empty one, otherwise a new random GUID. Linking Excel info after that first read
        /// leaves it unchanged, so reading Guid before SetClipHistoryItemTypeFileAssociation keeps
        /// the random value even once an ID is known.
        /// </summary>
        public string Guid
        {
            get
            {
                if (String.IsNullOrEmpty(_guid))
                {
                    if (LinkAssociateInfo != null && !string.IsNullOrEmpty(LinkAssociateInfo.ID))
                    {
                        _guid = LinkAssociateInfo.ID;
                    }
                    else
                    {
                        _guid = System.Guid.NewGuid().ToString();
                    }
                }

                return _guid;
            }
        }




        #region SettingProperty

        /// <summary>
        /// Starts empty, and the icon sizes stay 0 until TypeImage is assigned, since only its
        /// setter fills them.
        /// </summary>
        private string _typeImage = "";

        /// <summary>
        /// Setting the icon also sets its display size before raising the change: Excel 23x20,
        /// image 18x25, text 21x22. WORDICON and any other value fall to the default of 23x20.
        /// </summary>
        public string TypeImage
        {
            get { return _typeImage; }
            set
            {
                _typeImage = value;
                switch (value)
                {
                    case EXCELICON:
                        ImgIconWidth = 23.0;
                        ImgIconHeight = 20.0;
                        break;
                    case IMAGEICON:
                        ImgIconWidth = 18.0;
                        ImgIconHeight = 25.0;
                        break;
                    case TEXTICON:
                        ImgIconWidth = 21.0;
                        ImgIconHeight = 22.0;
                        break;
                    default:
                        ImgIconWidth = 23.0;
                        ImgIconHeight = 20.0;
                        break;
                }

                OnpropertyChanged("TypeImage");
            }
        }

        public double ImgIconWidth
        {
            get { return _imgIconWidth; }
            set
            {
                _imgIconWidth = value;
                OnpropertyChanged("ImgIconWidth");
            }
        }

        public double ImgIconHeight
        {
            get { return _imgIconHeight; }
            set
            {
                _imgIconHeight = value;
                OnpropertyChanged("ImgIconHeight");
            }
        }

        public bool IsHolding
        {
            get { return _isHolding; }
            set
            {
                _isHolding = value;
                OnpropertyChanged("IsHolding");
            }
        }

        /// <summary>
        /// Md5Format, Md5 and HashCode are filled and cached by GetMd5; an empty Md5Format means
        /// they have not been computed yet.
        /// </summary>
        public string Md5Format { get; protected set; }

        public string Md5 { get; protected set; }

        /// <summary>
        /// Unlike Md5Format and Md5, this has a public setter, so outside code can change it
        /// without touching the other cached values.
        /// </summary>
        public Int32 HashCode { get; set; }

        public BitmapSource ImageSource
        {
            get { return _imageSource; }
            set
            {
                _imageSource = value;
                OnpropertyChanged("ImageSource");
            }
        }

        public BitmapSource HighLevelImageSource
        {
            get { return _highLevelimageSource; }
            set
            {
                _highLevelimageSource = value;
                OnpropertyChanged("HighLevelImageSource");
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                OnpropertyChanged("IsLoading");
            }
        }

        public bool IsSaved
        {
            get { return _isSaved; }
            set
            {
                _isSaved = value;
                OnpropertyChanged("IsSaved");
            }
        }

        public bool IsSaveError
        {
            get { return _isSaveError; }
            set
            {
                _isSaveError = value;
                OnpropertyChanged("IsSaveError");
            }
        }

        public ClipHistoryItemType ClipHistoryItemType
        {
            get { return _clipHistoryItemType; }
            set
            {
                _clipHistoryItemType = value;
                OnpropertyChanged("ClipHistoryItemType");
            }
        }

        public bool IsOnlyText
        {
            get { return _isOnlyText; }
            set
            {
                _isOnlyText = value;
                OnpropertyChanged("IsOnlyText");
            }
        }
        public ExcelInfo LinkAssociateInfo
        {
            get { return _linkAssociateInfo; }
            set
            {
                _linkAssociateInfo = value;
                OnpropertyChanged("LinkAssociateInfo");
            }
        }

        /// <summary>
        /// Assigning any value, null included, marks the item as Word data with the Word icon and
        /// overrides what SetClipHistoryItemType chose. A later call to SetClipHistoryItemType
        /// would overwrite this in turn, so the order of the two calls decides the final type.
        /// </summary>
        public CopyPasteBase CopyPaste
        {
            get { return _CopyPaste; }
            set
            {
                _CopyPaste = value;
                this.ClipHistoryItemType = ClipHistoryItemType.WordData;
                TypeImage = WORDICON;
                OnpropertyChanged("CopyPaste");
            }
        }

        /// <summary>
        /// Set to true by SetClipHistoryItemType when the entry offers HTML, and never set back to
        /// false in this class. When true, the non-table paste paths use an HTML paste special
        /// instead of a plain paste.
        /// </summary>
        public bool IsCanInsertHtml { get; set; }

        /// <summary>
        /// Per-instance lock that PasteNoForamt and InsertDoubleChart hold through the whole
        /// clipboard restore and paste, so two such operations on the same item run one after the
        /// other. PasteWord does not take it.
        /// </summary>
        private Object _pasteObj = new object();
        private ReaderWriterLockSlim ReaderWriterLock = new ReaderWriterLockSlim();

        #endregion

        /// <summary>
        /// Set to the construction time and not changed anywhere else in this class.
        /// </summary>
        public DateTime ClipItemTime { get; set; }

        #endregion

        #region Construc

        /// <summary>
        /// New items start as OnlyText until SetClipHistoryItemType or the CopyPaste setter
        /// reclassifies them.
        /// </summary>
        public ClipHistoryItem()
        {
            ClipItemTime = DateTime.Now;
            ClipHistoryItemType = ClipHistoryItemType.OnlyText;
        }

        #endregion

        #region Methods

        private ICommand _PasteNoFormatCommand;

        /// <summary>
        /// 无格式进行粘贴
        /// </summary>
        public ICommand PasteNoFormatCommand
        {
            get
            {
                if (_PasteNoFormatCommand == null)
                {
                    // Each command is created on first read and then reused. This one passes
                    // TableAlignType.None, which sends table and image items to the direct-paste
                    // branch of PasteNoForamt.
                    _PasteNoFormatCommand = new RelayCommand(() => PasteNoForamt(TableAlignType.None), nameof(PasteNoFormatCommand));
                }
                return _PasteNoFormatCommand;
            }
        }

        private ICommand _PasteWordCommand;
        /// <summary>
        /// 粘贴word
        /// </summary>
        public ICommand PasteWordCommand
        {
            get
            {
                if (_PasteWordCommand == null)
                {
                    _PasteWordCommand = new RelayCommand(() => PasteWord(), nameof(PasteWordCommand));
                }
                return _PasteWordCommand;
            }
        }


        /// <summary>
        /// 粘贴位置偏右
        /// </summary>
        private ICommand _pasteAlignTxtCommand;
        public ICommand PasteAlignTxtCommand
        {
            get
            {
                if (_pasteAlignTxtCommand == null)
                {
                    // TableAlignType.Right sends table and image items through
                    // InsertThreeStyleTable instead of pasting at the selection.
                    _pasteAlignTxtCommand = new RelayCommand(() => PasteNoForamt(TableAlignType.Right), nameof(PasteAlignTxtCommand));
                }
                return _pasteAlignTxtCommand;
            }
        }

        private ICommand _pasteAlignPageCommand;
        public ICommand PasteAlignPageCommand
        {
            get
            {
                if (_pasteAlignPageCommand == null)
                {
                    // LeftRight also takes the InsertThreeStyleTable branch; only the layout
                    // argument differs from PasteAlignTxtCommand.
                    _pasteAlignPageCommand = new RelayCommand(() => PasteNoForamt(TableAlignType.LeftRight), nameof(PasteAlignPageCommand));
                }
                return _pasteAlignPageCommand;
            }
        }


        private ICommand _addInAssociateCommand;

        /// <summary>
        /// 关联
        /// </summary>
        public ICommand AddInAssociateCommand
        {
            get
            {
                if (_addInAssociateCommand == null)
                {
                    _addInAssociateCommand = new RelayCommand(() =>
                    {
                        // The association panel info for the active window is created before
                        // AddInAssociate runs. PasteNoForamt makes the same call inside its lock,
                        // while this command and InsertDoubleChartCommand make it before entering
                        // their method.
                        Globals.ThisAddIn.Current.CustomTaskPanelManager.CreateAssociationTaskPanelInfo(WordHelper.ActiveDoc.ActiveWindow);
                        AddInAssociate();
                    }, nameof(AddInAssociateCommand));
                }
                return _addInAssociateCommand;
            }
        }


        /// <summary>
        /// 双图表
        /// </summary>
        private ICommand _insertDoubleChartCommand;

        public ICommand InsertDoubleChartCommand
        {
            get
            {
                if (_insertDoubleChartCommand == null)
                {
                    _insertDoubleChartCommand = new RelayCommand(() =>
                    {
                        Globals.ThisAddIn.Current.CustomTaskPanelManager.CreateAssociationTaskPanelInfo(WordHelper.ActiveDoc.ActiveWindow);
                        InsertDoubleChart();
                    }, nameof(InsertDoubleChartCommand));
                }
                return _insertDoubleChartCommand;
            }
        }


        #region 03.2 更改粘贴格式 粘贴非正文部分

        /// <summary>
        /// Moves the selection to the last line, then steps right one character at a time for as
        /// long as MoveRight reports a move of 1, which leaves a collapsed cursor at the very end.
        /// fstSelection is the same Selection object, so each turn of the loop moves the real
        /// cursor. The loop stops when MoveRight returns anything but 1, such as 0 at the end of
        /// the document.
        /// </summary>
        public void GoToEnd()
        {
            object what = WdGoToItem.wdGoToLine;
            object which = WdGoToDirection.wdGoToLast;
            object missing = Type.Missing;
            object count = Type.Missing;
            Microsoft.Office.Interop.Word.Selection selection = Globals.ThisAddIn.Application.Selection;
            //跳到指定位置，光标并没有选中区域。
            selection.GoTo(ref what, ref which, ref missing, ref count);
            Microsoft.Office.Interop.Word.Selection fstSelection;
            object unit;
            do
            {
                fstSelection = selection;
                unit = WdUnits.wdCharacter;
                missing = Type.Missing;
                count = Type.Missing;
            } while (fstSelection.MoveRight(ref unit, ref missing, ref count) == 1);
        }

        /// <summary>
        /// 根据表格信息返回单元格范围
        /// </summary>
        /// <param name="rangeStart"></param>
        /// <param name="matchCheck"></param>
        /// <returns></returns>
        private Microsoft.Office.Interop.Word.Range GetTableContentRange(int rangeStart, WordHelper.IMatchCheck matchCheck)
        {
            // Picks where content goes in a table found above the cursor. Under WPS this is a
            // collapsed range at rangeStart. Under Word it is all of row 2 for a single table; for
            // a double chart given as ThreeTableRangeInfo it is cell 1 of row 2 when IsLeft and
            // cell 3 otherwise. A double chart that is not a ThreeTableRangeInfo leaves the result
            // null. Rows and Cells use Word's one-based indexes, so the table needs at least two
            // rows.
            Microsoft.Office.Interop.Word.Range range = null;
            //底稿代码
            if (Globals.ThisAddIn.AppType == AppType.Wps)
            {
                range = WordHelper.ActiveDoc.Range(rangeStart, rangeStart);
            }
            else
            {
                if (!matchCheck.IsDoubleChart)
                {
                    range = matchCheck.CurrentTable.Rows[2].Range;
                }
                else
                {
                    var isThreeTable = matchCheck as WordHelper.ThreeTableRangeInfo;
                    if (isThreeTable != null)
                    {
                        if (isThreeTable.IsLeft)
                        {
                            range = matchCheck.CurrentTable.Rows[2].Cells[1].Range;
                        }
                        else
                        {
                            range = matchCheck.CurrentTable.Rows[2].Cells[3].Range;
                        }
                    }
                }

            }
            return range;
        }

        /// <summary>
        /// Pastes this entry at the cursor. ExcelTable and ContainImage items get a
        /// ChoiceAssociationInfoEntity whose bookmark covers the pasted content, built in one of
        /// three ways: a three-style table when an alignment is given, a direct paste (into a table
        /// above the cursor if one is found) for None, or a plain-text paste for IsOnlyText items.
        /// The entry is then named, registered with BookmarkDataCore and shown in the association
        /// panel. Other item types are pasted as HTML when offered, otherwise plainly. Nothing
        /// happens without a history entry, and exceptions are logged and swallowed.
        /// </summary>
        private void PasteNoForamt(TableAlignType tableAlignType = TableAlignType.None)
        {
            try
            {
                if (_dataPackageView != null)
                {
                    lock (_pasteObj)
                    {
                        Globals.ThisAddIn.Current.CustomTaskPanelManager.CreateAssociationTaskPanelInfo(WordHelper.ActiveDoc.ActiveWindow);
                        // The entry is put back on the live clipboard before any paste call,
                        // because every Paste below reads the system clipboard, not
                        // _dataPackageView.
                        setHistoryCutPasteToClip();
                        Globals.ThisAddIn.Application.ActiveDocument.Activate();
                        Microsoft.Office.Interop.Word.Range titleRange = null;
                        bool isInsertChart = false;
                        if (this.ClipHistoryItemType == ClipHistoryItemType.ExcelTable || this.ClipHistoryItemType == ClipHistoryItemType.ContainImage)
                        {
                            try
                            {
                                // All document edits from here to the finally block form one
                                // custom undo record, so a single undo removes the table, the
                                // paste and the bookmark together. The finally closes the record
                                // even on the early return when info is null.
                                WordHelper.WordApp.UndoRecord.StartCustomRecord("");
                                var info = new ChoiceAssociationInfoEntity();
                                
                                // 假如左右模式 特殊处理
                                if (!this.IsOnlyText)
                                {
                                    if (tableAlignType != TableAlignType.None)
                                    {
                                        // InsertThreeStyleTable gets a callback that fills the
                                        // table's content range. The callback returns true only
                                        // for Excel-icon items, and titleRange receives the
                                        // table's title range.
                                        info = WordHelper.InsertThreeStyleTable(tabRange =>
                                        {
                                            // Without HTML and without the Excel icon the
                                            // clipboard is pasted as it is. Otherwise Excel items
                                            // get a nested-table paste and other items are pasted
                                            // as table rows, and after either of these
                                            // DeleteThreeStyleMoreRow trims the table.
                                            if (!IsCanInsertHtml && TypeImage != EXCELICON)
                                            {
                                                tabRange.Paste();
                                            }
                                            else
                                            {
                                                if (TypeImage == EXCELICON)
                                                {
                                                    //1.023 -Excel 三表形式插入Excel
                                                    if (Globals.ThisAddIn.AppType == AppType.Wps)
                                                    {
                                                        try
                                                        {
                                                            // Under WPS the paste goes to the application
                                                            // selection rather than to tabRange, and falls back
                                                            // to inserting as rows if the nested-table paste
                                                            // throws.
                                                            WordHelper.WordApp.Selection.PasteAsNestedTable();
                                                        }
                                                        catch (Exception)
                                                        {
                                                            WordHelper.WordApp.Selection.PasteAndFormat(WdRecoveryType.wdTableInsertAsRows);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Under Word, a failed nested-table paste is logged
                                                        // and retried: paste as rows, revert the table with
                                                        // RevertTable, then paste nested again. If that
                                                        // retry throws as well, the error is dropped and the
                                                        // callback goes on to DeleteThreeStyleMoreRow.
                                                        bool pasteSuccess = false;
                                                        try
                                                        {
                                                            tabRange.PasteAsNestedTable();
                                                            pasteSuccess = true;
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            LogHelper.Info($"InsertThreeStyleTable PasteAsNestedTable exception：{ex}");
                                                        }

                                                        if (!pasteSuccess)//强制修改单元格
                                                        {
                                                            try
                                                            {
                                                                tabRange.PasteAndFormat(WdRecoveryType.wdTableInsertAsRows);
                                                                WordHelper.RevertTable(tabRange);
                                                                tabRange.PasteAsNestedTable();
                                                            }
                                                            catch (Exception)
                                                            {
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    tabRange.PasteAndFormat(WdRecoveryType.wdTableInsertAsRows);
                                                }
                                                WordHelper.DeleteThreeStyleMoreRow(tabRange);
                                            }
                                            return TypeImage == EXCELICON;
                                        }, out titleRange, tableAlignType);
                                        // A null result means no table was built. Returning here
                                        // skips registration, and the finally still ends the undo
                                        // record.
                                        if (info == null)
                                        {
                                            return;
                                        }

                                        isInsertChart = true;

                                    }
                                    else//前面粘贴表 后续TabRange 显示表
                                    {
                                        // RangeStart is taken before the paste so the pasted span
                                        // can be rebuilt later as RangeStart up to the selection's
                                        // new end. When GetRangeTopFirstFieldTable finds a table
                                        // and the item has the Excel icon, the selected text is
                                        // deleted and the table's content range is selected, so
                                        // the paste lands inside the table.
                                        var range = Globals.ThisAddIn.Application.Selection.Range;
                                        var table = WordHelper.GetRangeTopFirstFieldTable(range, true);
                                        var RangeStart = range.Start;
                                        if (TypeImage == EXCELICON)
                                        {
                                            if (table != null)
                                            {
                                                var contentRange = GetTableContentRange(RangeStart, table);
                                                range.Delete();
                                                contentRange.Select();
                                            }
                                            #region 粘贴EXCEL

                                            PasteExcelTable();

                                            #endregion
                                        }
                                        else
                                        {
                                            Globals.ThisAddIn.Application.Selection.Paste();
                                        }
                                        if (table != null)
                                        {
                                            // After the paste, the table's content range is
                                            // selected, the insert counts as a three-table insert,
                                            // the table's title range is kept for AddTitleBRange,
                                            // and the rows are centred.
                                            range = WordHelper.GetContentRange(GetTableContentRange(RangeStart, table));
                                            range.Select();
                                            isInsertChart = true;
                                            titleRange = table.TitleRange;
                                            range.Rows.Alignment = WdRowAlignment.wdAlignRowCenter;
                                        }

                                        #region 设置BookMark信息

                                        // With a table the bookmark covers the content range just
                                        // selected; without one it runs from RangeStart to the end
                                        // of the selection. For example, a cursor at 200 and a
                                        // 35-character paste give a bookmark over 200..235. The
                                        // name is "embookmark" followed by the current tick count.
                                        range = table != null ? Globals.ThisAddIn.Application.Selection.Range : Globals.ThisAddIn.Application.ActiveDocument.Range(RangeStart, Globals.ThisAddIn.Application.Selection.Range.End);
                                        info.BMark = range.Bookmarks.Add("embookmark" + DateTime.Now.Ticks.ToString(), range);
                                        info.BKRange = range;

                                        #endregion
                                    }
                                }
                                else
                                {
                                    // 纯文本 特殊处理
                                    var copyRange = Globals.ThisAddIn.Application.Selection.Range;
                                    // Plain-text items are pasted without formatting. copyRange
                                    // marks where the selection began, so insertRange covers
                                    // exactly the inserted text. GetRangeExpandAndReturnPreRange
                                    // returns a copy of that span for the bookmark and stretches
                                    // insertRange itself to whole paragraphs, and that stretched
                                    // range becomes BKRange.
                                    Globals.ThisAddIn.Application.Selection.PasteAndFormat(WdRecoveryType.wdFormatPlainText);
                                    var insertRange = Globals.ThisAddIn.Application.ActiveDocument.Range(copyRange.Start, Globals.ThisAddIn.Application.Selection.Range.End);
                                    var _range = GetRangeExpandAndReturnPreRange(insertRange);
                                    info.BMark = _range.Bookmarks.Add("embookmark" + DateTime.Now.Ticks.ToString(), _range);
                                    info.BKRange = insertRange;
                                }

                                // The default name uses the add-in's NameCount; a non-empty title
                                // that GetThreeStyleTalbeTitle finds around BKRange replaces it.
                                info.Name = "底稿关联_" + Globals.ThisAddIn.Current.NameCount;
                                LogHelper.Info("开始进行底稿关联 " + info.Name);
                                string reTitle = WordHelper.GetThreeStyleTalbeTitle(info.BKRange);
                                if (!string.IsNullOrEmpty(reTitle))
                                {
                                    info.Name = reTitle;
                                }
                                // 添加来源
                                bool isAssociateSuccess = false;
                                // isAssociateSuccess turns false only when GetLinkAssocaiteEntity
                                // had to build a temporary Excel file and that failed. The entity
                                // is still registered in that case, and the user is warned
                                // afterwards.
                                info.AssociateFiles.Add(GetLinkAssocaiteEntity(out isAssociateSuccess));
                                var entity = new AssociateEntityItem(info, true);
                                entity.IsThreeTableType = isInsertChart;

                                //030.3增加底稿关联类型
                                BookmarkDataCore.GetInstance().AddItem(entity);
                                // The page number is taken from where BKRange ends, after the
                                // entity has been added to BookmarkDataCore.
                                info.PageNo = (int)info.BKRange.Information[WdInformation.wdActiveEndPageNumber];
                                Globals.ThisAddIn.AssociateViewModel.AssociateEntityItem = entity;
                                Globals.ThisAddIn.Current.CustomTaskPanelManager.ShowAssiciationPanel();

                                #region 如果为双表格插入-标题不应该作为项目插入

                                // A title range from the table layout is attached separately
                                // through AddTitleBRange instead of being part of the bookmarked
                                // content.
                                if (titleRange != null)
                                {
                                    entity.AddTitleBRange(titleRange);
                                }
                                #endregion

                                entity.IsOnlyText = IsOnlyText;



                                if (!isAssociateSuccess)//偶现加载失败问题报告
                                {
                                    ShowMsg("该关联项偶然加载失败，请删除该关联内容后，重试点击+关联按钮！");
                                }

                                LogHelper.Info("进行底稿关联结束！ " + info.Name);
                            }
                            catch (Exception ex)
                            {
                                // Only the exception message is logged. Edits already made stay in
                                // the document, inside the undo record that the finally closes.
                                LogHelper.Info(ex.Message);
                            }
                            finally
                            {
                                WordHelper.WordApp.UndoRecord.EndCustomRecord();
                            }
                        }
                        else
                        {
                            // OnlyText and WordData items skip association: the selection is
                            // pasted over, as HTML through PasteSpecial when the entry offered
                            // HTML, otherwise with a plain Paste.
                            var sel = Globals.ThisAddIn.Application.Selection;
                            sel.Select();
                            var range = sel.Range;
                            if (!IsCanInsertHtml)
                            {
                                range.Paste();
                            }
                            else
                            {
                                Globals.ThisAddIn.Application.Selection.PasteSpecial(Type.Missing, false, Type.Missing, false, WdPasteDataType.wdPasteHTML, Type.Missing, Type.Missing);
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.Message);
            }
        }

        /// <summary>
        /// Pastes a Word-data item. When its CopyPaste is the current copy and the clipboard is
        /// unchanged, it also rebuilds the item's bookmarks on the pasted range. The clipboard is
        /// restored first, and the whole edit runs in one custom undo record that the finally
        /// closes. When CopyPaste is not current or the clipboard has changed, the content is still
        /// pasted but no bookmark work is done.
        /// </summary>
        private void PasteWord()
        {
            try
            {
                Globals.ThisAddIn.Application.ActiveDocument.Activate();
                var sel = Globals.ThisAddIn.Application.Selection;
                var range = sel.Range;
                LogHelper.Info(string.Format("当前准备粘贴区域:{0}-{1}", range.Start, range.End));
                setHistoryCutPasteToClip();
                WordHelper.WordApp.UndoRecord.StartCustomRecord("");
                Action<Microsoft.Office.Interop.Word.Range> ac = null;
                if (this.CopyPaste.IsCurrent)
                {
                    bool isClipChannged = false;
                    // CheckIsNeedAddClip returning true means the clipboard holds something new,
                    // so only the plain paste further down runs.
                    if (Globals.ThisAddIn.HistoryViewModel.CheckIsNeedAddClip(false,out isClipChannged))
                    {
                        LogHelper.Info("当前剪切板内容已经发生变更 无法粘贴底稿信息");
                    }
                    else
                    {
                        var start = range.Start;
                        var end = range.End;
                        // Selected text is deleted first. After a one-second pause the selection
                        // is read again; if its start has moved from the old start, a newline is
                        // inserted after it and the paste target becomes a collapsed range at the
                        // old start. For example, a selection over 50..60 is deleted, and if the
                        // cursor then sits at 49 the paste goes to 50..50.
                        if (end > start)
                        {
                            range.Delete();
                            //修复未知问题 导致粘贴到无效区域
                            Thread.Sleep(1000);
                            sel = Globals.ThisAddIn.Application.Selection;
                            range = sel.Range;
                            if (start != range.Start)
                            {
                                range.InsertAfter("\n");
                                range = Globals.ThisAddIn.Application.ActiveDocument.Range(start, start);
                            }
                        }
                        // The bookmark layout is checked before PrePaste and before the paste,
                        // while the document does not yet hold the pasted content.
                        Globals.ThisAddIn.DocumentDataManager.Current.WordBookMKLayout.CheckBooksChanged(false);
                        // The action is only built here and runs after range.Paste below. In Word,
                        // pasting into a range leaves the range spanning the pasted content, so
                        // pastedrange is where the bookmarks are rebuilt before the association
                        // list is shown.
                        ac = new Action<Microsoft.Office.Interop.Word.Range>(pastedrange =>
                        {
                            LogHelper.Info(string.Format(" setBKRange:{0}-{1}", pastedrange.Start, pastedrange.End));
                            Globals.ThisAddIn.WordCopyBookmarkHelper.Paste(pastedrange);
                            if (Globals.ThisAddIn.Current != null)
                            {
                                Globals.ThisAddIn.Current.CustomTaskPanelManager.ShowAssiciationPanelList();
                            }
                        });
                        this.CopyPaste.PrePaste();
                    }
                }
                else
                {
                    LogHelper.Info("当前并不是最新的剪切项，不粘贴底稿信息");
                }
                LogHelper.Info("直接Paste");
                // This paste runs on every path that gets this far, whether or not the bookmark
                // action was prepared.
                range.Paste();
                if (ac != null)
                {
                    ac(range);
                }


            }
            catch (Exception ex)
            {
                LogHelper.Error("从Word插入正文 出现异常:" + ex.Message + " StackTrace:" + ex.StackTrace);
            }
            finally
            {
                WordHelper.WordApp.UndoRecord.EndCustomRecord();
            }
        }



        //复制range 并将range向前 延伸到paragraph
        public static Microsoft.Office.Interop.Word.Range GetRangeExpandAndReturnPreRange(Microsoft.Office.Interop.Word.Range range, WdUnits wdUnits = WdUnits.wdParagraph)
        {
            // Returns a new range with the original bounds and, as a side effect, expands the
            // range passed in to the given unit, whole paragraphs by default. For example, a range
            // 105..110 inside a paragraph 100..130 comes back as a copy at 105..110, while the
            // argument becomes 100..130.
            var preRange = Globals.ThisAddIn.Application.ActiveDocument.Range(range.Start, range.End);
            range.Expand(wdUnits);
            return preRange;
        }

        /// <summary>
        /// Setting this only swaps the entry. It raises no change and does not reclassify, so call
        /// SetClipHistoryItemType afterwards when the type and icon must match the new entry.
        /// </summary>
        public Windows.ApplicationModel.DataTransfer.ClipboardHistoryItem DataPackageView
        {
            get
            {
                return _dataPackageView;
            }
            set
            {
                _dataPackageView = value;
            }
        }

        /// <summary>
        /// Runs synchronously on Globals.Dispatcher. It reads the clipboard history, takes the
        /// first item, classifies it, loads its image and text, then calls callBack. With an empty
        /// history nothing changes and callBack is not called. The dispatcher call waits on the
        /// history task, so this method returns only after that work is done.
        /// </summary>
        public void CopyFromHistory(Action callBack)
        {
            Task initTask = null;
            Globals.Dispatcher.Invoke(() =>
            {
                CommonHelper.RunAwait(Windows.ApplicationModel.DataTransfer.Clipboard.GetHistoryItemsAsync(), (items) =>
                {
                    if (items.Items.Count > 0)
                    {
                        _dataPackageView = items.Items.FirstOrDefault();
                        SetClipHistoryItemType();
                        SetDataByPackage();
                        if (callBack != null)
                        {
                            callBack();
                        }
                    }
                }, out initTask);
                Task.WaitAll(initTask);
            });
        }
        /// <summary>  
        /// 设置信息使用类型
        /// </summary>
        public void SetClipHistoryItemType()
        {
            // With the HoldMessageFormExcel flag set, every entry becomes an ExcelTable. With a
            // bitmap it gets the Excel icon if text is also present and the image icon if not;
            // without a bitmap it is marked IsOnlyText with the text icon. Otherwise a bitmap
            // makes it ContainImage, and anything else makes it OnlyText. IsOnlyText and
            // IsCanInsertHtml are only ever set to true here, never cleared.
            if (Globals.ThisAddIn.HoldMessageFormExcel)
            {
                //表格存在表格和其他格式信息  存在图片信息
                if (_dataPackageView.Content.AvailableFormats.Contains(DataFormats.Bitmap))
                {
                    ClipHistoryItemType = ClipHistoryItemType.ExcelTable;
                    if (_dataPackageView.Content.AvailableFormats.Contains(DataFormats.Text))
                    {
                        TypeImage = EXCELICON;
                    }
                    else
                    {
                        TypeImage = IMAGEICON;
                    }
                }
                else
                {
                    ClipHistoryItemType = ClipHistoryItemType.ExcelTable;
                    IsOnlyText = true;
                    TypeImage = TEXTICON;
                }

            }
            else
            {
                if (_dataPackageView.Content.AvailableFormats.Contains(DataFormats.Bitmap))
                {
                    ClipHistoryItemType = ClipHistoryItemType.ContainImage;
                    TypeImage = IMAGEICON;
                }
                else
                {
                    ClipHistoryItemType = ClipHistoryItemType.OnlyText;
                    TypeImage = TEXTICON;
                }
            }
            
            //判断剪切板中是否带有Html数据
            if (_dataPackageView.Content.AvailableFormats.Contains(DataFormats.Html))
            {
                IsCanInsertHtml = true;
            }
        }


        //检查能否是只有一单元格
        public void CheckIsExcelOnlyOneCell()
        {
            // Counts "\r\n" separators as rows and tabs across the whole text as columns. An
            // ExcelTable whose text is one line ending in "\r\n" with no tab, such as "42\r\n",
            // gives 1 row and 0 columns and is switched to the text icon and IsOnlyText. "42"
            // without a line break gives 0 rows and "a\tb\r\n" gives 1 column, so neither of them
            // changes.
            if (!string.IsNullOrEmpty(Text))
            {
                var rowCount = Text.Split(new string[] { "\r\n" }, StringSplitOptions.None).Length - 1;
                var columnCount = Text.Split(new string[] { "\t" }, StringSplitOptions.None).Length - 1;
                if (rowCount == 1 && columnCount == 0 && ClipHistoryItemType == ClipHistoryItemType.ExcelTable)
                {
                    TypeImage = TEXTICON;
                    IsOnlyText = true;
                }
            }
        }

        /// <summary>
        /// Builds the source record for an association from LinkAssociateInfo. When there is no
        /// link it uses empty strings, false and null, with Guid as the ID. AssociateType is cast
        /// from a number chosen by icon: 1 for the Excel icon, 0 for the image icon and 3 for
        /// anything else. ImageSource goes along as CustomData, and isSuccess starts as true.
        /// </summary>
        private SourceInfoEntity GetLinkAssocaiteEntity(out bool isSuccess)
        {
            LogHelper.Info("GetLinkAssocaiteEntity begin。。。。。。");
            isSuccess = true;
            var baseInfo = new SourceInfoEntity()
            {
                Path = LinkAssociateInfo == null ? "" : LinkAssociateInfo.FilePath,
                ID = LinkAssociateInfo == null ? Guid : LinkAssociateInfo.ID,
                Area = LinkAssociateInfo == null ? "" : LinkAssociateInfo.CellAddress,
                SheetName = LinkAssociateInfo == null ? "" : LinkAssociateInfo.SheetName,
                SourceType = SourceType.ClipBoard,
                AssociateType = (AssociateType)(TypeImage == EXCELICON ? 1 : (TypeImage == IMAGEICON ? 0 : 3)),
                FileCopyPath = LinkAssociateInfo == null ? "" : LinkAssociateInfo.FileCopyPath,
                IsChartData = (LinkAssociateInfo == null ? false : LinkAssociateInfo.IsChartData),
                Data = (LinkAssociateInfo == null ? null : LinkAssociateInfo.Data),
                CustomData = ImageSource
            };
            // With no linked Excel info and an item that is not OnlyText (WordData items
            // included), the entry is restored to the clipboard and a temporary .xlsx named with a
            // new GUID is created from it under CopyFileCurDocument. The result of
            // CreateTempExcelPaste becomes isSuccess, and the new path fills both Path and
            // FileCopyPath.
            if (LinkAssociateInfo == null&&ClipHistoryItemType!= ClipHistoryItemType.OnlyText)//制作临时表格
            {
                setHistoryCutPasteToClip();
                var path = Path.Combine(CommonHelper.CopyFileCurDocument, "临时图表" + System.Guid.NewGuid().ToString() + ".xlsx");
                isSuccess = WordHelper.CreateTempExcelPaste(path, false);
                baseInfo.Path = path;
                baseInfo.FileCopyPath = path;
            }
            else
            {
                string status = LinkAssociateInfo == null ? "null" : "not null";
                LogHelper.Info($"LinkAssociateInfo {status} and ClipHistoryItemType = {ClipHistoryItemType}");
            }
            LogHelper.Info("GetLinkAssocaiteEntity end。。。。。。");
            return baseInfo;
        }
        /// <summary>
        /// Adds this entry's source to the AssociateViewModel and warns the user if the temporary
        /// Excel file could not be made; nothing is pasted into the document.
        /// </summary>
        private void AddInAssociate()
        {
            bool isAssociateSuccess = false;
            Globals.ThisAddIn.AssociateViewModel.AddAssocaiteFileItem(GetLinkAssocaiteEntity(out isAssociateSuccess));
            if (!isAssociateSuccess)//偶现加载失败问题报告
            {
                ShowMsg("该关联项偶然加载失败，请删除该关联内容后，重试点击+关联按钮！");
            }
        }
        /// <summary>
        /// Pastes the clipboard at the application selection as a table. Under WPS it tries a
        /// nested-table paste and falls back to inserting rows. Under Word it pastes, deletes the
        /// selection, then pastes again as a nested table. If that throws it deletes and tries the
        /// nested paste again, then deletes and does a plain paste, and a failure at that last step
        /// is dropped.
        /// </summary>
        private void PasteExcelTable()
        {
            if (Globals.ThisAddIn.AppType == AppType.Wps)
            {
                // wps 粘贴问题
                try
                {
                    //wps 优先粘贴表格
                    WordHelper.WordApp.Selection.PasteAsNestedTable();
                }
                catch (Exception)
                {
                    //粘贴格式处理
                    WordHelper.WordApp.Selection.PasteAndFormat(WdRecoveryType.wdTableInsertAsRows);
                }
            }
            else
            {
                try
                {
                    //修改Excel保留原列宽
                    WordHelper.WordApp.Selection.Paste();
                    WordHelper.WordApp.Selection.Delete();
                    WordHelper.WordApp.Selection.PasteAsNestedTable();
                }
                catch (Exception)
                {
                    try
                    {
                        WordHelper.WordApp.Selection.Delete();
                        WordHelper.WordApp.Selection.PasteAsNestedTable();
                    }
                    catch (Exception)
                    {
                        try
                        {
                            WordHelper.WordApp.Selection.Delete();
                            WordHelper.WordApp.Selection.Paste();
                        }
                        catch (Exception)
                        {
                        }

                    }


                }
            }
        }

        /// <summary>
        /// 插入上下两个图表
        /// </summary>
        private void InsertDoubleChart()
        {
            // Follows PasteNoForamt's table path but builds a two-chart layout through
            // InsertDoubleChartTable, whose callback fills each content range. Excel-icon items go
            // through PasteExcelTable at the application selection; other items are pasted as rows
            // under WPS and plainly under Word. It does not branch on IsOnlyText, and OnlyText and
            // WordData items get the same plain or HTML paste as in PasteNoForamt.
            try
            {
                if (_dataPackageView != null)
                {
                    lock (_pasteObj)
                    {
                        setHistoryCutPasteToClip();
                        Globals.ThisAddIn.Application.ActiveDocument.Activate();
                        var IsInsertThreeTable = true;
                        if (this.ClipHistoryItemType == ClipHistoryItemType.ExcelTable || this.ClipHistoryItemType == ClipHistoryItemType.ContainImage)
                        {
                            try
                            {
                                WordHelper.WordApp.UndoRecord.StartCustomRecord("");
                                var info = new ChoiceAssociationInfoEntity();
                                AssociateEntityItem associate = null;
                                // When the helper returns an existing AssociateEntityItem through
                                // associate, the source is added to that item and shown. Otherwise
                                // a new entity is built from info as in PasteNoForamt, and a null
                                // info ends the method, with the finally still closing the undo
                                // record.
                                info = WordHelper.InsertDoubleChartTable(tabRange =>
                                {
                                    if (TypeImage == EXCELICON)
                                    {
                                        PasteExcelTable();
                                    }
                                    else
                                    {
                                        if (Globals.ThisAddIn.AppType == AppType.Wps)
                                        {
                                            tabRange.PasteAndFormat(WdRecoveryType.wdTableInsertAsRows);
                                        }
                                        else
                                        {
                                            tabRange.Paste();
                                        }
                                    }
                                    return TypeImage == EXCELICON;
                                }, out associate, out Microsoft.Office.Interop.Word.Range titleRange);

                                bool isAssociateSuccess = false;
                                if (associate != null)
                                {
                                    associate.AddAssociateFileItem(GetLinkAssocaiteEntity(out isAssociateSuccess));
                                    Globals.ThisAddIn.AssociateViewModel.AssociateEntityItem = associate;
                                    Globals.ThisAddIn.Current.CustomTaskPanelManager.ShowAssiciationPanel();
                                    associate.IsOnlyText = IsOnlyText;
                                }
                                else
                                {
                                    if (info == null)
                                    {
                                        return;
                                    }
                                    info.Name = "底稿关联_" + Globals.ThisAddIn.Current.NameCount;
                                    LogHelper.Info("开始进行底稿关联 " + info.Name);
                                    string reTitle = WordHelper.GetThreeStyleTalbeTitle(info.BKRange);
                                    if (!string.IsNullOrEmpty(reTitle))
                                    {
                                        info.Name = reTitle;
                                    }
                                    info.AssociateFiles.Add(GetLinkAssocaiteEntity(out isAssociateSuccess));
                                    var entity = new AssociateEntityItem(info, true);
                                    // IsInsertThreeTable is always true on this path, so every
                                    // entity created here is marked as a three-table type.
                                    entity.IsThreeTableType = IsInsertThreeTable;

                                    BookmarkDataCore.GetInstance().AddItem(entity);
                                    info.PageNo = (int)info.BKRange.Information[WdInformation.wdActiveEndPageNumber];

                                    #region 标题返回逻辑

                                    if (titleRange != null)
                                    {
                                        entity.AddTitleBRange(titleRange);
                                    }
                                    #endregion

                                    Globals.ThisAddIn.AssociateViewModel.AssociateEntityItem = entity;
                                    Globals.ThisAddIn.Current.CustomTaskPanelManager.ShowAssiciationPanel();
                                    entity.IsOnlyText = IsOnlyText;
                                    LogHelper.Info("进行底稿关联结束！ " + info.Name);
                                }

                                // Both branches call GetLinkAssocaiteEntity, so this warning
                                // appears only when building the temporary Excel file failed.
                                if (!isAssociateSuccess)//偶现加载失败问题报告
                                {
                                    ShowMsg("该关联项偶然加载失败，请删除该关联内容后，重试点击+关联按钮！");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Info(ex.Message);
                            }
                            finally
                            {
                                WordHelper.WordApp.UndoRecord.EndCustomRecord();
                            }
                        }
                        else
                        {
                            var sel = Globals.ThisAddIn.Application.Selection;
                            sel.Select();
                            var range = sel.Range;
                            if (!IsCanInsertHtml)
                            {
                                range.Paste();
                            }
                            else
                            {
                                Globals.ThisAddIn.Application.Selection.PasteSpecial(Type.Missing, false, Type.Missing, false, WdPasteDataType.wdPasteHTML, Type.Missing, Type.Missing);
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.Message);
            }
        }

        /// <summary>
        /// 设置关联的Excel信息
        /// </summary>
        public void SetClipHistoryItemTypeFileAssociation(string paras)
        {
            // The first link is kept: JSON is parsed into ExcelInfo only while no link is set, and
            // a null result, as from the JSON literal null, leaves it unset. Malformed JSON makes
            // JsonConvert throw, and this method does not catch it.
            if (!string.IsNullOrEmpty(paras) && LinkAssociateInfo == null)
            {
                var info = JsonConvert.DeserializeObject<ExcelInfo>(paras);
                if (info != null)
                {
                    LinkAssociateInfo = info;
                }
            }
        }
        /// <summary>
        /// 设置关联的Excel信息
        /// </summary>
        public void SetClipHistoryItemTypeFileAssociation(ExcelInfo info)
        {
            // Same rule as the string overload for an ExcelInfo that is already parsed: the first
            // one is kept and a null argument is ignored.
            if (LinkAssociateInfo == null && info != null)
            {
                if (info != null)
                {
                    LinkAssociateInfo = info;
                }
            }
        }

        /// <summary>
        /// 设置相关信息
        /// </summary>
        private void SetDataByPackage()
        {
            // For bitmap entries the picture is read from the live clipboard content, not from
            // _dataPackageView. ConvertStreamToBitmapSource decodes it with the arguments 240 and
            // 160 into ImageSource and hands back a second bitmap through its out parameter as
            // HighLevelImageSource. Both nested tasks are waited on before the method goes on, and
            // the using blocks dispose the stream.
            if (_dataPackageView.Content.AvailableFormats.Contains(DataFormats.Bitmap))
            {
                Task imageInitTask = null;
                CommonHelper.RunAwait(Windows.ApplicationModel.DataTransfer.Clipboard.GetContent().GetBitmapAsync(), (image) =>
                {
                    Task cloneStreamTask = null;
                    CommonHelper.RunAwait(image.OpenReadAsync(), (stream) =>
                    {
                        using (var ir = stream)
                        {
                            using (var socureStream = ir.AsStream())
                            {
                                BitmapSource optimizeBitmapSource;
                                ImageSource = CommonHelper.ConvertStreamToBitmapSource(socureStream, out optimizeBitmapSource, 240, 160);
                                HighLevelImageSource = optimizeBitmapSource;
                            }
                        }
                    }, out cloneStreamTask);
                    Task.WaitAll(cloneStreamTask);
                }, out imageInitTask);
                Task.WaitAll(imageInitTask);
            }
            // The text is read from the history entry itself; unlike the bitmap read, no task is
            // kept here to wait on.
            if (_dataPackageView.Content.AvailableFormats.Contains(DataFormats.Text))
            {
                CommonHelper.RunAwait(_dataPackageView.Content.GetTextAsync(), (data) =>
                {
                    Text = data;
                });
            }
        }


        //获取底稿MD5
        public void GetMd5(out string md5Format, out int hashCode, out string imageMd5)
        {
            // Computes once per item and caches the values; later calls return the cache. An entry
            // with neither text nor bitmap leaves Md5Format empty, so it is computed again on
            // every call.
            if (string.IsNullOrEmpty(this.Md5Format))
            {
                GetMd5AndCheckHaveContent(this._dataPackageView, out md5Format, out hashCode, out imageMd5);
                this.Md5Format = md5Format;
                this.HashCode = hashCode;
                this.Md5 = imageMd5;
            }
            else
            {
                md5Format = Md5Format;
                hashCode = HashCode;
                imageMd5 = Md5;
            }
        }

        // 获取剪切项的格式、哈希值与图片MD5，并检查是否有内容
        public static bool GetMd5AndCheckHaveContent(Windows.ApplicationModel.DataTransfer.ClipboardHistoryItem data, out string md5Format, out int hashCode, out string imageMd5)
        {
            // Text takes precedence over a bitmap. For text, hashCode is the GetHashCode of the
            // trimmed text, the result is false when that trimmed text is empty, and imageMd5
            // stays empty. For a bitmap, the MD5 of the image stream is written as 32 lowercase
            // hex digits with the dashes from BitConverter removed, and hashCode is the
            // GetHashCode of the image reference object. An entry with neither format returns true
            // with an empty format, a hash of 0 and an empty MD5. For example, "  abc\r\n" and
            // "abc" give the same hash, while "   " returns false.
            bool result = true;
            int contentHashCode = 0;
            Task contentTask = null;
            imageMd5 = "";
            string format = "";
            string md5str = "";
            if (data.Content.AvailableFormats.Contains(DataFormats.Text))
            {
                CommonHelper.RunAwait(data.Content.GetTextAsync(), (content) =>
                {
                    contentHashCode = content.Trim().GetHashCode();
                    result = !string.IsNullOrEmpty(content.Trim());
                }, out contentTask);
                format = DataFormats.Text;
            }
            else if (data.Content.AvailableFormats.Contains(DataFormats.Bitmap))
            {
                CommonHelper.RunAwait(data.Content.GetBitmapAsync(), (image) =>
                {
                    Task streamTask = null;
                    CommonHelper.RunAwait(image.OpenReadAsync(), (stream) =>
                    {
                        using (var ir = stream)
                        {
                            using (var md5 = MD5.Create())
                            {
                                byte[] hash = md5.ComputeHash(ir.AsStream());
                                md5str = BitConverter.ToString(hash).Replace("-", "").ToLower();
                            }
                        }
                    }, out streamTask);
                    Task.WaitAll(streamTask);
                    if (image == null)
                    {
                        result = false;
                    }
                    contentHashCode = image.GetHashCode();
                }, out contentTask);
                format = DataFormats.Bitmap;
            }
            // The outer task is waited on whenever a format was chosen, so every out value is
            // final when the method returns.
            if (!string.IsNullOrEmpty(format) && contentTask != null)
            {
                Task.WaitAll(contentTask);
            }
            md5Format = format;
            hashCode = contentHashCode;
            imageMd5 = md5str;
            return result;
        }

        // 检查剪切板是否时当前剪切板内容
        public bool CheckIsCurrentClipboard()
        {
            // Reports whether the live clipboard already holds this entry. That needs the newest
            // history item to have this entry's Id and the live content to offer no "FileName"
            // format; an empty history gives false.
            if (_dataPackageView == null)
            {
                return false;
            }
            else
            {
                bool res = false;
                Windows.ApplicationModel.DataTransfer.ClipboardHistoryItem current = null;
                Task CheckTask;
                //验证当前剪切板
                CommonHelper.RunAwait(Windows.ApplicationModel.DataTransfer.Clipboard.GetHistoryItemsAsync(), (items) =>
                {
                    if (items.Items.Count > 0)
                    {
                        current = items.Items.FirstOrDefault();
                        res = current.Id == _dataPackageView.Id;
                    }
                }, out CheckTask);
                Task.WaitAll(CheckTask);
                if (res)
                {
                    LogHelper.Info("验证当前剪切板内容(当前只校验是否为文件)");
                    var data = Windows.ApplicationModel.DataTransfer.Clipboard.GetContent();
                    if (data.AvailableFormats.Contains("FileName"))
                    {
                        res = false;
                        LogHelper.Info("当前剪切板内容已经是文件格式所以必定不是当前剪切项内容");
                    }
                    else
                    {
                        LogHelper.Info("当前剪切板内容不是文件");
                    }
                    LogHelper.Info("验证当前剪切板内容结束");
                }
                // For static chart inserts of an ExcelTable item shown with the image icon, the
                // rule is reversed. A plain Id match counts as not current, and the item counts as
                // current only when the newest history item carries a "CliphistoryId" value equal
                // to this Id, as written by setHistoryCutPasteToClip.
                if (Globals.ThisAddIn.ConfigInfo.InsertChartType == InsertChartType.Static && TypeImage == IMAGEICON && ClipHistoryItemType == ClipHistoryItemType.ExcelTable)
                {
                    if (!res)
                    {
                        if (current != null && current.Content.AvailableFormats.Contains("CliphistoryId"))
                        {
                            Task cipTask;
                            CommonHelper.RunAwait(current.Content.GetDataAsync("CliphistoryId"), (id) =>
                            {
                                res = object.Equals(id, this._dataPackageView.Id);
                            }, out cipTask);
                            Task.WaitAll(cipTask);
                            return res;
                        }
                    }
                    else
                    {
                        return false;
                    }

                }
                return res;
            }
        }
        /// <summary>
        /// Puts this entry back onto the live clipboard unless it is already current. Each format's
        /// data is read from the history entry into a new DataPackage, and a format whose read
        /// throws is logged and skipped. All reads are awaited before the package is finished. The
        /// package is then set with history and roaming allowed, flushed, and the thread sleeps 500
        /// ms. Failures anywhere are logged and swallowed, so a later paste by the caller would see
        /// whatever the clipboard held before.
        /// </summary>
        public void setHistoryCutPasteToClip(bool isNeedStopListen = false)
        {
            try
            {
                LogHelper.Info("setHistoryCutPasteToClip begin。。。。。");
                if (!CheckIsCurrentClipboard())
                {
                    Windows.ApplicationModel.DataTransfer.DataPackage datapacage = new Windows.ApplicationModel.DataTransfer.DataPackage();
                    List<Task> taskList = new List<Task>();
                    foreach (var format in _dataPackageView.Content.AvailableFormats)
                    {
                        try
                        {
                            #region 使用同步防止出现底稿格式错误问题

                            LogHelper.Info($"{Thread.CurrentThread.ManagedThreadId} {format} :Begin SetData");
                            Task dataTask = null;
                            CommonHelper.RunAwait(_dataPackageView.Content.GetDataAsync(format), (data) =>
                            {
                                LogHelper.Info($"{Thread.CurrentThread.ManagedThreadId} {format} : SetData");
                                datapacage.SetData(format, data);
                            }, out dataTask);
                            taskList.Add(dataTask);
                            #endregion
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Info($"setHistoryCutPasteToClip exception：{ex}");
                        }

                    }
                    Task.WaitAll(taskList.ToArray());
                    // The marker goes in after every format, so CheckIsCurrentClipboard can later
                    // recognise this copy by the Id stored in it.
                    datapacage.SetData("CliphistoryId", _dataPackageView.Id);
                    LogHelper.Info($"{Thread.CurrentThread.ManagedThreadId}  : SetData End!");
                    Windows.ApplicationModel.DataTransfer.Clipboard.SetContentWithOptions(datapacage, new Windows.ApplicationModel.DataTransfer.ClipboardContentOptions() { IsAllowedInHistory = true, IsRoamable = true });
                    Windows.ApplicationModel.DataTransfer.Clipboard.Flush();
                    Thread.Sleep(500);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info($"setHistoryCutPasteToClip exception {ex}");
            }
            finally
            {
                LogHelper.Info("setHistoryCutPasteToClip end。。。。。");
            }
        }

        /// <summary>
        /// Shows the warning through Globals.Dispatcher.Invoke, so the calling thread waits until
        /// the user closes the modal box.
        /// </summary>
        public void ShowMsg(string info)
        {
            Globals.Dispatcher.Invoke(() =>
            {
                MessageBox.Show(info, "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            });
        }

        #endregion

        #endregion
    }
}
