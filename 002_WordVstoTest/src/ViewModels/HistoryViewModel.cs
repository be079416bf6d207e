/*
 * Keeps a sorted list of entries captured from the Windows clipboard history, with commands to
 * delete, clear, hold one entry on top and undo in the active Word document. AddClip is the entry
 * point for new captures: under a write lock it asks CheckIsNeedAddClip whether the newest system
 * history entry is new, then creates and appends an item and scrolls the bound list to its top.
 * The list box arrives through LoadedCommand, and its scroll viewer is found lazily in the visual
 * tree. The newest history id at construction is stored so that entry is refused by
 * CheckIsNeedAddClip.
 */
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Windows.ApplicationModel.DataTransfer;
using WordVstoTest.Unities;
using WordVstoTest.Commands;
using DataFormats = System.Windows.DataFormats;
using Clipboard = Windows.ApplicationModel.DataTransfer.Clipboard;

namespace WordVstoTest.ViewModels
{
    public class HistoryViewModel : NotifyPropertyObject
    {
        /// <summary>
        /// Starts false, so the first true assignment to IsHaveData refreshes the config.
        /// </summary>
        private bool _isHaveData = false;
        private bool _isClipBoradHistoryEnabled;
        private ICommand _DeleteCommand;
        private ICommand _ClearCommand;
        private ICommand _holdItemCommand;
        private ICommand _unholdItemCommand;
        /// <summary>
        /// The single entry currently held, or null; ChangeHold, DeleteItem and ClearCommand keep
        /// it in step with the items' IsHolding flags.
        /// </summary>
        private ClipHistoryItem _holdingclipHistoryItem;
        private ICommand _LoadedCommand;
        /// <summary>
        /// Set from the first LoadedCommand call; ScrollViewer searches below it.
        /// </summary>
        private ListBox _listbox;
        private ScrollViewer _scrollviewer;
        private ICommand _CutClipItemCommand;
        private RelayCommand _unDoCommand;


        public ObservableCollection<ClipHistoryItem> clipHistoryItems { get; set; }
        public ICollectionView CipHistoryView { get; set; }
        /// <summary>
        /// The most recently added entry; CheckIsNeedAddClip compares the newest system history
        /// entry against it.
        /// </summary>
        public ClipHistoryItem LastCipHistoryItem { get; set; }


        public bool IsHaveData
        {
            // ConfigInfo.Refresh runs only on a false-to-true change, such as the first capture
            // after a clear, while the change notification is raised on every assignment.
            set
            {
                if (value == true && value != _isHaveData)
                {
                    ConfigInfo.Refresh();
                }
                _isHaveData = value;                
                OnpropertyChanged();
            }
            get
            {
                return _isHaveData;
            }
        }

        public bool IsClipBoradHistoryEnabled
        {
            set
            {
                _isClipBoradHistoryEnabled = value;                
                OnpropertyChanged();
            }
            get
            {
                return _isClipBoradHistoryEnabled;
            }
        }
        /// <summary>
        /// Write lock held for the body of AddClip. With NoRecursion, a second entry from a thread
        /// that already holds it throws instead of nesting.
        /// </summary>
        private ReaderWriterLockSlim ReaderWriterLockSlim = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        /// <summary>
        /// Lock wait in milliseconds, so AddClip gives up after 20 seconds.
        /// </summary>
        private int TimeOut = 20000;

        public HistoryViewModel()
        {
            clipHistoryItems = new ObservableCollection<ClipHistoryItem>();
            CipHistoryView = CollectionViewSource.GetDefaultView(clipHistoryItems);            
            // Sort order matters: IsHolding descending puts the held entry (true) above all
            // others, then ClipItemTime descending orders the rest newest first.
            CipHistoryView.SortDescriptions.Add(new SortDescription("IsHolding", ListSortDirection.Descending));
            CipHistoryView.SortDescriptions.Add(new SortDescription("ClipItemTime", ListSortDirection.Descending));
            // Records the newest history entry that exists when the model is built so
            // CheckIsNeedAddClip refuses it; this call blocks until the history query finishes.
            if (GetHistoryLastClipItemId(out string id))
            {
                NeedIgnoreId = id;
                LogHelper.Info("获取当前需要忽略的旧历史项" + NeedIgnoreId);
            }      
            // Random per-instance id, shown in AddClip's log lines.
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Releases the cached list box and scroll viewer references and empties the items after
        /// the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _listbox = null;
            _scrollviewer = null;
            clipHistoryItems.Clear();
        }

        public ICommand DeleteCommand
        {
            get
            {
                if (_DeleteCommand == null)
                {
                    _DeleteCommand = new RelayCommand<ClipHistoryItem>((item)=>{ DeleteItem(item); });
                }
                return _DeleteCommand;
            }
        }

        public ICommand ClearCommand
        {
            get
            {
                if (_ClearCommand == null)
                {
                    // The command parameter is ignored; clearing also drops the hold and resets
                    // IsHaveData, so the next capture refreshes the config again.
                    _ClearCommand = new RelayCommand<ClipHistoryItem>((item) => {
                        _holdingclipHistoryItem = null;
                        clipHistoryItems.Clear();
                        IsHaveData = false; 
                    });
                }
                return _ClearCommand;
            }
        }

        /// <summary>
        /// Clears the hold reference first when the held entry is deleted, so it never points at a
        /// removed item; IsHaveData falls to false only when the list becomes empty.
        /// </summary>
        private void DeleteItem(ClipHistoryItem item)
        {            
            if (item == _holdingclipHistoryItem)
            {
                _holdingclipHistoryItem = null;
            }
            clipHistoryItems.Remove(item);
            if (clipHistoryItems.Count() == 0)
            {
                IsHaveData = false;
            }           
            ScrollToTop();
        }

        public ICommand HoldItemCommand
        {
            get
            {
                if (_holdItemCommand == null)
                {
                    _holdItemCommand = new RelayCommand<ClipHistoryItem>((item) => {
                        ChangeHold(item, true);                        
                    });
                }
                return _holdItemCommand;
            }
        }
        public ICommand UnHoldItemCommand
        {
            get
            {
                if (_unholdItemCommand == null)
                {
                    _unholdItemCommand = new RelayCommand<ClipHistoryItem>((item) => {
                        ChangeHold(item, false);                       
                    });
                }
                return _unholdItemCommand;
            }
        }

        /// <summary>
        /// Allows at most one held entry: a different, previously held entry is released first.
        /// Holding stores the reference; unholding clears it, and any other held item's flag was
        /// already reset above. Refresh re-applies the sort so the changed item moves in the view.
        /// </summary>
        private void ChangeHold(ClipHistoryItem item,bool isHold)
        {
            if ((_holdingclipHistoryItem != null) && (item != _holdingclipHistoryItem))
                _holdingclipHistoryItem.IsHolding = false;
            item.IsHolding = isHold;
            if (isHold)
            {
                _holdingclipHistoryItem = item;
            }
            else
            {
                _holdingclipHistoryItem = null;
            }
            CipHistoryView.Refresh();
            ScrollToTop();
        }

        public ICommand LoadedCommand
        {
            get
            {
                if (_LoadedCommand == null)
                {
                    _LoadedCommand = new RelayCommand<ListBox>((e) => {
                        Loaded(e);
                    });
                }
                return _LoadedCommand;
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first descendant of type T in
        /// child order, or null when none exists.
        /// </summary>
        private T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        /// <summary>
        /// Found on first access after a list box is known, then cached; null until LoadedCommand
        /// has supplied a list box.
        /// </summary>
        public ScrollViewer ScrollViewer
        {
            get
            {
                if (_scrollviewer == null && _listbox != null)
                {
                    _scrollviewer = GetVisualChild<ScrollViewer>(_listbox);
                }
                return _scrollviewer;
            }
        }

        /// <summary>
        /// Keeps only the first list box; later loads do not replace it.
        /// </summary>
        private void Loaded(ListBox listBox)
        {
            if (_listbox == null)
            {
                _listbox = listBox;
            }
        }

        public ICommand CutClipItemCommand
        {
            get
            {
                if (_CutClipItemCommand == null)
                {
                    _CutClipItemCommand = new RelayCommand(() =>
                    {
                        CutWordRange();
                    }, "CutClipItemCommand");
                }
                return _CutClipItemCommand;
            }
        }

        private void CutWordRange()
        {
        }

        #region 撤销

        /// <summary>
        /// The Md5 of each entry, in the order of the underlying collection, not the sorted view.
        /// </summary>
        public List<string> HashCodes
        {
            get
            {
                return clipHistoryItems.Select(x => { return x.Md5; }).ToList();
            }
        }

        public string Id { set; get; }
        private string NeedIgnoreId
        {
            set; get;
        }

        /// <summary>
        /// Read through to the add-in's global on every access; nothing is cached here.
        /// </summary>
        public ConfigInfoEntity ConfigInfo
        {
            get
            {
                return Globals.ThisAddIn.ConfigInfo;
            }
        }

        public RelayCommand UnDoCommand
        {
            get
            {
                if (_unDoCommand == null)
                {
                    // Undo with a missing count undoes one action in the active document; any
                    // exception is logged and not rethrown.
                    _unDoCommand = new RelayCommand(() =>
                    {
                        try
                        {
                            Document doc = WordHelper.ActiveDoc;
                            object missing = Type.Missing;
                            doc.Undo(ref missing);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Info($"UndoCommand excute Exception: {ex}");
                        }
                        return;
                    }, "UnDoCommand");
                }
                return _unDoCommand;
            }
        }

        #endregion

        /// <summary>
        /// 获取历史切换项 Add并Refresh
        /// </summary>
        /// <param name="item"></param>
        /// <param name="isNeedCheckMd5">是否需要检查Md5 手动剪切 Setting打开/否则 直接Add App抓取的</param>
        /// <returns></returns>
        public bool AddClip(out ClipHistoryItem item,bool isNeedCheckMd5)
        {
            // Returns true only when an entry was appended; item stays null otherwise. A lock
            // timeout reaches the final return false. A re-entrant call on the same thread makes
            // TryEnterWriteLock throw under NoRecursion, and the outer catch returns false. An
            // exception inside the locked block is caught without action, the lock is released in
            // finally, and control falls through to the final return false.
            item = null;
            LogHelper.Info(Id + " Begin AddClip!");
            try
            {
                if (ReaderWriterLockSlim.TryEnterWriteLock(TimeOut))
                {
                    try
                    {
                        LogHelper.Info(Id + "Begin AddClip Check!");
                        // isHaveContent is false only when the Md5 check ran and found the entry
                        // empty; in that case nothing is added.
                        if (CheckIsNeedAddClip(isNeedCheckMd5, out bool isHaveContent))
                        {
                            if (!isHaveContent)
                            {
                                LogHelper.Info("粘贴项不包含内容，直接跳过插入剪切项逻辑");
                                return false;
                            }
                            // The item is added and made LastCipHistoryItem before its content is
                            // copied, so the next check compares against it; the callback previews
                            // its image in the associate view when one exists.
                            ClipHistoryItem addItem = new ClipHistoryItem();
                            clipHistoryItems.Add(addItem);
                            IsHaveData = true;
                            LastCipHistoryItem = addItem;
                            item = addItem;
                            addItem.CopyFromHistory(() =>
                            {
                                if (Globals.ThisAddIn.AssociateViewModel != null)
                                {
                                    Globals.ThisAddIn.AssociateViewModel.PreviewCutImage(addItem.ImageSource);
                                }
                            });
                            this.ScrollToTop();
                            LogHelper.Info("Add AddClip End!");
                            return true;
                        } 
                        else
                        {
                            LogHelper.Info("Don't need AddClip!");
                            return false;
                        }
                    }
                    catch (Exception)
                    {

                    }
                    finally
                    {
                        ReaderWriterLockSlim.ExitWriteLock();
                    }
                }
            }
            catch (Exception)
            {
                LogHelper.Info("NoRecursion End!");
                return false;
            }
            LogHelper.Info("Don't need AddClip! Lock UnEnter");
            return false;
        }

        /// <summary>
        /// 获取剪切板历史最新项的Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool GetHistoryLastClipItemId(out string id)
        {
            // Waits on the task that RunAwait hands back so the captured values are set before
            // they are read; the first history entry is taken as the newest. Returns false with an
            // empty id when the history has no entries.
            id = "";
            bool isHaveLast = false; string lastId = "";
            CommonHelper.RunAwait(Clipboard.GetHistoryItemsAsync(), items =>
            {
                var lastItem = items.Items.FirstOrDefault();
                if (lastItem != null)
                {                    
                    lastId = lastItem.Id;
                    isHaveLast = true;
                }
            }, out Task waitTask);
            Task.WaitAll(waitTask);
            if (isHaveLast)
            {
                id = lastId;
            }
            return isHaveLast;
        }

        /// <summary>
        /// 检查是否需要插入剪切项
        /// </summary>
        /// <param name="isNeedCheckMd5">是否需要检查Md5</param>
        /// <param name="isHaveContent"></param>
        /// <returns></returns>
        public bool CheckIsNeedAddClip(bool isNeedCheckMd5,out bool isHaveContent)
        {
            string id = ""; ClipboardHistoryItem current = null;
            isHaveContent = true;
            // If the last captured entry's id has left the system history, the same content may be
            // back under a new id, so the content comparison is forced on.
            CommonHelper.RunAwait(Clipboard.GetHistoryItemsAsync(), items =>
            {                
                if (items.Items.Count > 0)
                {
                    current = items.Items.FirstOrDefault();                    
                    id = current.Id;                    
                    if (LastCipHistoryItem != null)
                    {
                        bool isHaveLastItem = items.Items.Select(x => { return x.Id; }).Contains(LastCipHistoryItem.Id);
                        if (!isHaveLastItem)
                        {
                            LogHelper.Info(LastCipHistoryItem.Id + " 未包含在历史剪切板项中,说明被移除替换为新Id");
                            isNeedCheckMd5 = true;
                        }
                    }

                }
            }, out Task waitTask);
            Task.WaitAll(waitTask);
            // Decision order: no history entry gives false, the ignored startup id or an empty id
            // gives false, no previous capture gives true, and otherwise only a different id can
            // pass, so the same id gives false.
            if (current != null)
            {
                LogHelper.Info($"ClipboardHistoryItem RequestOperation: {current.Content.RequestedOperation}");
            } 
            else
            {
                LogHelper.Info("ClipboardHistory can't have Item!");
                return false;
            }
            #region 本对象排除
            if (id == NeedIgnoreId || string.IsNullOrEmpty(id))
            {
                LogHelper.Info(id + ":" + NeedIgnoreId + " 不通过被排除");
                return false;
            }
            #endregion            
            if (LastCipHistoryItem == null)
            {
                return true;
            }

            bool isNeed = id != LastCipHistoryItem.Id;
            if (isNeed && current != null)
            {
                // Content carrying a CliphistoryId format is refused even when its id is new.
                var av = Clipboard.GetContent();
                if (av.Contains("CliphistoryId"))
                {
                    LogHelper.Info("当前剪切板包含CliphistoryId Format  不通过被排除");
                    return false;
                }

                // Example: the last capture had id A, A is gone from history and the newest entry
                // is B, so the check is forced on. If both are Text with equal hash codes, isNeed
                // becomes false, B's content is stored on the last item and nothing is added.
                // Differing formats leave isNeed true.
                if (isNeedCheckMd5)
                {
                    isHaveContent = ClipHistoryItem.GetMd5AndCheckHaveContent(current, out string currentFormat, out int currentHashCode, out string currentImageMd5);
                    LastCipHistoryItem.GetMd5(out string lastFormat, out int lastHashCode, out string lastImageMd5);
                    // With the same format, plain text compares the text's hash code and other
                    // formats the image's MD5; a difference counts as new.
                    if (currentFormat == lastFormat)
                    {
                        if (lastFormat == DataFormats.Text)
                        {
                            isNeed = currentHashCode != lastHashCode;                            
                        }
                        else
                        {
                            isNeed = currentImageMd5 != lastImageMd5;
                        }
                    }
                    if (!isNeed)
                    {                        
                        // Stores the matching current entry on the last item, so later checks work
                        // from it.
                        LastCipHistoryItem.DataPackageView = current;
                    }
                }
            }
            return isNeed;
        }

        /// <summary>
        /// Does nothing until a list box has been supplied and contains a scroll viewer.
        /// </summary>
        public void ScrollToTop()
        {
            if (ScrollViewer != null)
            {
                ScrollViewer.ScrollToTop();
            }
        }
    }

}
