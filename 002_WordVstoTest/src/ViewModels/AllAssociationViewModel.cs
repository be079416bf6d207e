/*
 * Holds the add-in's list of association items, keeps the WPF view over it sorted and numbered,
 * and tracks the selected row. Items enter through the AddItem overloads and leave through
 * RemoveItem, which keep the Keys set of IDs in step with the collection. Every collection change
 * updates the selection and queues a re-sort and renumber on the UI dispatcher. DoRefreshPageNo
 * snapshots page numbers and re-sorts on demand, guarded by a flag and a write lock. RangeHelper
 * is built with this instance and reads AllAssociation to map document ranges back to items.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Data;
using WordVstoTest.Unities;
using System.Linq;
using System.Threading;
using WordVstoTest.WordVsto;
using Word = Microsoft.Office.Interop.Word;
using System;
using System.Collections;
using System.Collections.Generic;
using WordVstoTest.Entity;
using System.Collections.Specialized;
using WordVstoTest.Common;
using WordVstoTest.Commands;

namespace WordVstoTest.ViewModels
{
    public class AllAssociationViewModel : NotifyPropertyObject
    {
        public delegate void DoCommonHandler();

        private AssociateEntityItem _dgSelectItem;

        private RelayCommand _refreshPageNo;

        /// <summary>
        /// Set while DoRefreshPageNo runs, so both the command and a direct call return at once
        /// instead of starting a second pass.
        /// </summary>
        private bool _isRefreshPageNo = false;

        protected SequentialOnlyTaskManager SequentialTaskManager { get; set; } = new SequentialOnlyTaskManager("RefreshPageNo");

        /// <summary>
        /// IDs of the items in AllAssociation. AddItem checks this set to reject duplicates and
        /// RemoveItem clears entries from it, so items added to AllAssociation directly are not
        /// tracked here.
        /// </summary>
        public HashSet<string> Keys = new HashSet<string>();
        
        public AssociationTitleBookmarkHelper AssociationTitleBookmarkHelper { get; set; } = new AssociationTitleBookmarkHelper();

        public ObservableCollection<AssociateEntityItem> AllAssociation { get; set; }

        public WordVsto.RangeHelper RangeHelper { get; set; }

        public ListCollectionView AllAssociationView { get; set; }

        public AssociateEntityItem DgSelectItem
        {
            get
            {
                return _dgSelectItem;
            }
            set
            {
                // DgSelectItemChange is raised before PropertyChanged, and both are raised on
                // every assignment, even when the same item is assigned again.
                _dgSelectItem = value;
                DgSelectItemChange?.Invoke();
                OnpropertyChanged(nameof(DgSelectItem));
            }
        }

        public RelayCommand RefreshPageNo
        {
            get
            {
                if (_refreshPageNo == null)
                {
                    // Created once, on first access. The button is disabled here, and
                    // DoRefreshPageNo sets it back to true on the dispatcher when its pass
                    // finishes or fails. The work runs on a long-running task, so the UI thread is
                    // not held while each item's PageNo is read.
                    _refreshPageNo = new RelayCommand(() =>
                    {
                        if (_isRefreshPageNo)
                        {
                            return;
                        }
                        RefreshPageEnable = false;
                        Task.Factory.StartNew(() =>
                        {
                            DoRefreshPageNo();
                        }, TaskCreationOptions.LongRunning);
                    }, nameof(RefreshPageNo));
                }
                return _refreshPageNo;
            }
        }

        private ReaderWriterLockSlim _rwLock = new ReaderWriterLockSlim();

        private bool _RefreshPageEnable = true;

        public bool RefreshPageEnable
        {
            get => _RefreshPageEnable;
            set
            {
                _RefreshPageEnable = value;
                OnpropertyChanged(nameof(RefreshPageEnable));
            }
        }

        public void DoRefreshPageNo()
        {
            if (_isRefreshPageNo)
            {
                return;
            }
            
            // A timeout of zero makes this a non-blocking try: if another holder has the lock, the
            // call returns straight away. The finally block is only reached after this succeeds,
            // so ExitWriteLock matches an entered lock.
            if (!_rwLock.TryEnterWriteLock(0))
            {
                return;
            }
            try
            {
                _isRefreshPageNo = true;
                // The selection is captured here and reassigned after the re-sort so the same item
                // stays selected. The reassignment also raises DgSelectItemChange again.
                var oldD = DgSelectItem;

                try
                {
                    LogHelper.Info("RefreshPageNo Begin！");
                    foreach (var item in AllAssociation)
                    {
                        // Clearing IsAdd puts every item into one group for SortAssociationItem,
                        // so the order after the refresh depends only on SortedData. PageNoStatic
                        // keeps the PageNo value read at this moment.
                        item.IsAdd = false;
                        item.PageNoStatic = item.PageNo;
                    }

                    LogHelper.Info("RefreshPageNo End！");
                    
                    // Invoke blocks until the UI thread has re-sorted the view, renumbered the
                    // rows and re-enabled the button, so the log line below runs after those
                    // steps.
                    Globals.Dispatcher.Invoke(new Action(() =>
                    {
                        AllAssociationView.Refresh();
                        RefreshAssociationNo();
                        RefreshPageEnable = true;
                    }));
                    LogHelper.Info("RefreshPageNo Order Refresh End!");
                }
                catch (Exception ex)
                {
                    LogHelper.Error($"RefreshPageNo Exception: {ex}");
                    Globals.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RefreshPageEnable = true;
                    }));
                }
                DgSelectItem = oldD;
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                //任务执行完后再执行 执行完释放当前锁
                _isRefreshPageNo = false;
                _rwLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// True until the list gets its first selection. The next change that leaves items in the
        /// list selects the first one and clears this flag.
        /// </summary>
        private bool isNeedInitSelect = true;

        public AllAssociationViewModel()
        {
            AllAssociation = new ObservableCollection<AssociateEntityItem>();
            AllAssociation.CollectionChanged += AllAssociation_CollectionChanged;
            // Controls bound to AllAssociation use this default view, so CustomSort here decides
            // the order and the Number values the UI shows.
            AllAssociationView = CollectionViewSource.GetDefaultView(AllAssociation) as ListCollectionView;
            AllAssociationView.CustomSort = new SortAssociationItem();
            RangeHelper = new WordVsto.RangeHelper(this);
        }

        private void AllAssociation_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // These comma-joined ID lists are built only for the log line at the end.
            string newId;
            string oldId = "";
            string newIds = "";
            if (e.OldItems?.Count > 0)
            {
                foreach (var item in e.OldItems)
                {
                    newId = (item as AssociateEntityItem).ChoiceAssociation.ID;
                    oldId += newId + ",";
                }
            }
            if (e.NewItems?.Count > 0)
            {
                foreach (var item in e.NewItems)
                {
                    newId = (item as AssociateEntityItem).ChoiceAssociation.ID;
                    newIds = oldId + newId + ",";
                }
            }
            // Selection rules: an empty list turns first selection back on; the first change that
            // leaves items selects index 0; a removal selects the item just before the removed
            // position, clamped to the list. For example, removing index 3 from five items leaves
            // four and selects index 2, while removing index 0 gives -1, which is clamped to 0.
            if (AllAssociation.Count == 0)
            {
                isNeedInitSelect = true;
            }
            else if (isNeedInitSelect)
            {
                DgSelectItem = AllAssociation[0];
                isNeedInitSelect = false;
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                var index = e.OldStartingIndex;
                index--;
                if (index < 0)
                {
                    index = 0;
                }
                if (index > AllAssociation.Count - 1)
                {
                    index = AllAssociation.Count - 1;
                }
                DgSelectItem = AllAssociation[index];
                isNeedInitSelect = false;
            }
            //都删除没有数据的情况           
            if (AllAssociation.Count == 0)
            {
                DgSelectItem = null;
            }
            // The re-sort, renumber and ribbon total update go to SequentialTaskManager and are
            // then posted with BeginInvoke, so they run after this handler returns, not inside the
            // collection change.
            SequentialTaskManager.AddAction(() =>
            {
                Globals.Dispatcher.BeginInvoke(new Action(() =>
                {
                    AllAssociationView.Refresh();
                    RefreshAssociationNo();
                    Globals.Ribbons.RibbonDesigner.SetTotalNum();
                }));
            }, "");

            LogHelper.Info($"AllAssociation 数据集发生变化OldId;[{oldId}] newId[{newIds}] type [{e.Action}]");
        }

        /// <summary>
        /// Rows are numbered 1..n in the view's sorted order, not in collection order: with three
        /// items sorted as B, A, C, item B gets 1. A count mismatch between view and collection is
        /// logged, but numbering still follows the view.
        /// </summary>
        private void RefreshAssociationNo()
        {
            var count = AllAssociationView.Count;
            if (count != AllAssociation.Count)
            {
                LogHelper.Error($"AllAssociation 刷新No 数据量不匹配 ");
            }
            for (int i = 0; i < count; i++)
            {
                var item = (AssociateEntityItem)AllAssociationView.GetItemAt(i); 
                item.Number = i+1;
            }
        }

        /// <summary>
        /// On a background task, selects the first item in view order and numbers the items from 1.
        /// It also clears isNeedInitSelect so the next collection change does not reset the
        /// selection. Exceptions are swallowed.
        /// </summary>
        public void InitAllAssociation()
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    if (AllAssociation != null && AllAssociation.Count > 0)
                    {
                        bool isInit = true;
                        isNeedInitSelect = false;
                        int i = 1;
                        foreach (AssociateEntityItem item in AllAssociationView)
                        {
                            if (isInit)
                            {
                                DgSelectItem = item;
                                isInit = false;
                            }
                            item.Number = i;                            
                            i++;
                        }
                    }
                }
                catch (System.Exception)
                {
                }

            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// The Remove call fires the collection handler, which moves the selection before the ID is
        /// taken out of Keys.
        /// </summary>
        public void RemoveItem(AssociateEntityItem item)
        {
            AllAssociation.Remove(item);
            if (Keys.Contains(item.ID))
            {
                Keys.Remove(item.ID);
            }
        }

        /// <summary>
        /// The constructor already subscribes, so passing true without an earlier false attaches
        /// the handler a second time and each change is then handled twice.
        /// </summary>
        public void SetCollectionListen(bool isListen)
        {
            if (isListen)
            {
                AllAssociation.CollectionChanged += AllAssociation_CollectionChanged;
            }
            else
            {
                AllAssociation.CollectionChanged -= AllAssociation_CollectionChanged;
            }
        }

        /// <summary>
        /// The new entity is wrapped with IsAdd false, so it sorts by SortedData together with
        /// items that have already been refreshed. Returns null when the ID is already in Keys or
        /// when construction throws.
        /// </summary>
        public AssociateEntityItem AddItem(ChoiceAssociationInfoEntity item)
        {
            try
            {
                string key = item.ID;
                if (!Keys.Contains(key))
                {
                    AssociateEntityItem associateEntityItem = new AssociateEntityItem(item, false);
                    associateEntityItem.IsAdd = false;
                    AllAssociation.Add(associateEntityItem);                    
                    Keys.Add(key);
                    return associateEntityItem;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// The item keeps its own IsAdd value. Items with IsAdd true sort after all others until
        /// DoRefreshPageNo clears the flag. Returns false for a duplicate ID.
        /// </summary>
        public bool AddItem(AssociateEntityItem item)
        {
            string key = item.ID;
            if (!Keys.Contains(key))
            {                
                AllAssociation.Add(item);
                Keys.Add(key);
                Globals.Ribbons.RibbonDesigner.SetTotalNum();
                return true;
            }
            return false;
        }

        public event DoCommonHandler RefreshPageNoBefore;

        public event DoCommonHandler RefreshPageNoAfter;

        public event DoCommonHandler DgSelectItemChange;

        /// <summary>
        /// Orders items with IsAdd false before those with IsAdd true, then by ascending
        /// SortedData. For example, SortedData 5 against 3 gives 2, so the second item comes first.
        /// An argument that is not an AssociateEntityItem throws ArgumentException.
        /// </summary>
        public class SortAssociationItem : IComparer
        {
            public int Compare(object x, object y)
            {
                var pvX = x as AssociateEntityItem;
                if (pvX != null)
                {
                    var pvY = y as AssociateEntityItem;
                    if (pvY != null)
                    {
                        if (pvX.IsAdd && !pvY.IsAdd)
                        {
                            return 1;
                        }
                        else if (!pvX.IsAdd && pvY.IsAdd)
                        {
                            return -1;
                        }
                        return pvX.SortedData - pvY.SortedData;
                    }
                }
                throw new ArgumentException("SortAssociationItem can only sort AssociateEntityItem objects.");
            }
        }
    }
}
