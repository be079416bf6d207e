/*
 * Wraps one ChoiceAssociationInfoEntity as a bindable row. Most properties read and write straight
 * through to that entity and raise change notifications, and some setters also refresh the ribbon
 * totals or the check view model. The item keeps an ObservableCollection of AssociateFileItem
 * alongside the entity's own AssociateFiles list, and the add and delete methods update both. It
 * also derives a sort key from either its creation time or its bookmark's start position. Owners
 * subscribe to the DelFileItem, ChangeMarkInfo and ItemChange events, and Dispose drops those
 * subscribers.
 */
using log4net.Filter;
using log4net.Repository.Hierarchy;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using WordVstoTest.Entity;
using WordVstoTest.TaskPanelControl.WPFControls;
using WordVstoTest.ViewModels;
using WordVstoTest.Commands;

namespace WordVstoTest
{
    /// <summary>
    /// 往类表列进行关联修改时，需要改这个实体下的属性绑定
    /// </summary>
    public class AssociateEntityItem : NotifyPropertyObject
    {
        /// <summary>
        /// Backing value for Number; it stays 0 until something assigns Number.
        /// </summary>
        private int _number = 0;
        /// <summary>
        /// Created on first read of AssoicateFileCollection, which also hooks its CollectionChanged
        /// handler.
        /// </summary>
        private ObservableCollection<AssociateFileItem> assoicateFileCollection;
        public ChoiceAssociationInfoEntity ChoiceAssociation { get; set; }
        /// <summary>
        /// SortedData depends on this flag, so the setter notifies both names to keep a bound sort
        /// in step.
        /// </summary>
        public bool IsAdd //数据是否发生添加操作
        {
            get
            {
                return _isAdd;
            }
            set
            {
                _isAdd = value;
                OnpropertyChanged("IsAdd");
                OnpropertyChanged("SortedData");//防止界面出现相同的数据创建时间
            }
        }
        /// <summary>
        /// Starts true, so a new item sorts by creation time until IsAdd is cleared.
        /// </summary>
        private bool _isAdd = true;
        /// <summary>
        /// When IsAdd is true, this is the milliseconds between ThisAddIn.RunTime and CreationTime;
        /// an item created 2.5 s after RunTime gets 2500. Otherwise it is the bookmark's stored
        /// RangeStart character position. Convert.ToInt32 rounds the double and throws
        /// OverflowException past int range.
        /// </summary>
        public int SortedData
        {
            get
            {
                if (IsAdd)
                {
                    return Convert.ToInt32((CreationTime - ThisAddIn.RunTime).TotalMilliseconds);
                }
                else
                {
                    return RangeStart;
                }
            }
        }

        /// <summary>
        /// Forwards to the entity without raising a change notification.
        /// </summary>
        public bool IsThreeTableType
        {
            get
            {
                return ChoiceAssociation.IsThreeTableType;
            }

            set
            {
                ChoiceAssociation.IsThreeTableType = value;
            }
        }



        /// <summary>
        /// Fixed once at construction and used by SortedData.
        /// </summary>
        public DateTime CreationTime { get; } = DateTime.Now;

        /// <summary>
        /// Starts true and raises no notification when changed.
        /// </summary>
        public bool IsNeedAutoChecked
        {
            get;
            set;
        } = true;
        /// <summary>
        /// The entity must not be null, because it is dereferenced at once. A file item is built
        /// for each SourceInfoEntity, with this item as owner. No ItemChange subscriber exists yet,
        /// so those adds notify nobody. With isRefreshPageNo, the live page number from PageNo is
        /// stored through PageNoStatic, which also refreshes RangeStart.
        /// </summary>
        public AssociateEntityItem(ChoiceAssociationInfoEntity choiceAssociationInfoEntity, bool isRefreshPageNo = true)
        {
            ChoiceAssociation = choiceAssociationInfoEntity;
            if (ChoiceAssociation.AssociateFiles != null)
            {
                foreach (var item in ChoiceAssociation.AssociateFiles)
                {
                    AssoicateFileCollection.Add(new AssociateFileItem(item, this));
                }
                // BookMKName is only filled when both AssociateFiles and BMark are non-null.
                if (ChoiceAssociation.BMark != null)
                {
                    BookMKName = ChoiceAssociation.BMark.Name;
                }
            }
            if (isRefreshPageNo)
            {
                PageNoStatic = PageNo;
            }
            // Runs even when isRefreshPageNo is false, so RangeStart is still taken from the
            // bookmark if one exists.
            RefreshRangeStart();
        }
        public string BookMKName
        {
            get;set;
        }
        /// <summary>
        /// Forwards to the entity with no notification. The title-bookmark methods use it as the
        /// key for their link.
        /// </summary>
        public string ID
        {
            get
            {
                return ChoiceAssociation.ID;
            }

            set
            {
                ChoiceAssociation.ID = (value);
            }
        }

        public int Number
        {
            get
            {
                return _number;
            }

            set
            {
                _number = value;

                OnpropertyChanged("Number");
            }
        }

        public Microsoft.Office.Interop.Word.Bookmark BMark
        {
            get
            {
                return ChoiceAssociation.BMark;
            }

            set
            {
                ChoiceAssociation.BMark = value;
                OnpropertyChanged("BMark");
            }
        }
        public Microsoft.Office.Interop.Word.Range BKRange
        {
            get
            {
                return ChoiceAssociation.BKRange;
            }

            set
            {
                ChoiceAssociation.BKRange = value;
                OnpropertyChanged("BKRange");
            }
        }

        public Microsoft.Office.Interop.Word.Bookmark TitleBMark //自动关联时才会记录标题，人工关联的不记录
        {
            get; protected set;
        }

        public string TitleBMarkName //自动关联时才会记录名称，人工关联的不记录
        {
            get; protected set;
        }
        /// <summary>
        /// Creates a new document bookmark over titleRange named "titleBMark" plus the current tick
        /// count. It registers the link from ID to that name with the shared helper, then stores
        /// the bookmark.
        /// </summary>
        public void AddTitleBRange(Microsoft.Office.Interop.Word.Range titleRange)
        {
            this.TitleBMarkName = "titleBMark" + DateTime.Now.Ticks;
            BookmarkDataCore.GetInstance().AllAssociationViewModel.AssociationTitleBookmarkHelper.AddLink(this.ID,this.TitleBMarkName);
            this.TitleBMark = titleRange.Bookmarks.Add(this.TitleBMarkName, titleRange);
        }
        /// <summary>
        /// Adopts a bookmark that already exists and registers the same ID-to-name link as
        /// AddTitleBRange.
        /// </summary>
        public void AddTitleBMark(Microsoft.Office.Interop.Word.Bookmark titleMark)
        {
            this.TitleBMarkName = titleMark.Name;
            BookmarkDataCore.GetInstance().AllAssociationViewModel.AssociationTitleBookmarkHelper.AddLink(this.ID, this.TitleBMarkName);
            this.TitleBMark = titleMark;
        }
        /// <summary>
        /// Takes the title bookmark saved for this item when the document still holds it.
        /// </summary>
        public void InitIfHaveTitleBMark(Microsoft.Office.Interop.Word.Document doc, string titleBookmarkName)
        {
            if (string.IsNullOrEmpty(titleBookmarkName))
            {
                return;
            }
            // Scans every bookmark in the document for an exact name match. On a miss, or on an
            // empty name, the title properties stay as they were. Unlike the Add methods, no link
            // is registered here.
            foreach (Microsoft.Office.Interop.Word.Bookmark bookmark in doc.Bookmarks)
            {
                if (bookmark.Name == titleBookmarkName)
                {
                    this.TitleBMarkName = titleBookmarkName;
                    this.TitleBMark = bookmark;
                    return;
                }
            }
        }


        /// <summary>
        /// Read-only view of the entity flag. Setting IsFromAuditing notifies only
        /// "IsFromAuditing", not this property or its inverse.
        /// </summary>
        public bool IsFromAudit
        {
            get
            {
                return ChoiceAssociation.IsFromAuditing;
            }
        }

        public bool IsFromAuditInverse
        {
            get
            {
                return !ChoiceAssociation.IsFromAuditing;
            }
        }

        /// <summary>
        /// Computes the page from the active end of the bookmark's range and writes it back into
        /// the entity as a cache. The guard tests BKRange but reads BMark.Range. Any exception is
        /// logged, and the last stored page is returned instead. Returns 0 when the entity or
        /// BKRange is null.
        /// </summary>
        public int PageNo
        {
            get
            {
                int iPageNo = 0;
                try
                {
                    if (ChoiceAssociation != null && ChoiceAssociation.BKRange != null)
                    {
                        iPageNo = (int)ChoiceAssociation.BMark.Range.Information[Microsoft.Office.Interop.Word.WdInformation.wdActiveEndPageNumber];
                        ChoiceAssociation.PageNo = iPageNo;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Info($"PageNo exception {ex}");
                    iPageNo = ChoiceAssociation.PageNo;
                }
                return iPageNo;
            }

            // Stores the page without refreshing RangeStart or notifying, unlike PageNoStatic.
            set
            {
                ChoiceAssociation.PageNo = value;
            }
        }
        public int PageNoStatic
        {
            get
            {
                return ChoiceAssociation.PageNo;
            }

            // Besides storing the page, this refreshes RangeStart so the non-IsAdd sort key stays
            // in step, then notifies.
            set
            {
                ChoiceAssociation.PageNo = value;
                RefreshRangeStart();
                OnpropertyChanged("PageNoStatic");
            }
        }
        //为什么要赋值PageNo和PageNoStatic两个
        //PageNo是实时计算的根据Range，PageNoStatic是固定写死的数值，PageNo可以实时计算是我想要的，ViewModel只绑定PageNoStatic
        //但是PageNo需要进入时，是没有Range的，所以没法获取当前的页码，只能使用PageNo记录初始进入时计算的值，防止页码大于1000后
        //ItemsSource绑定因为数据类型都是object排序有问题，所以新增PageNoStatic静态字段，这样sort排序中ListSortDirection.Ascending是int类型就没有问题
        //补充：需要修改Word关联相关的代码，都需要使用PageNoStatic去赋值

        /// <summary>
        /// 刷新PageNoStatic时，也刷新排序值
        /// </summary>
        void RefreshRangeStart()
        {
            // When there is no range, RangeStart keeps its previous value instead of being reset
            // to 0.
            int start = 0;
            if (ChoiceAssociation != null && ChoiceAssociation.BKRange != null)
            {
                start = ChoiceAssociation.BMark.Range.Start;
                RangeStart = start;
            }
        }
        /// <summary>
        /// Plain property with no notification; read by SortedData when IsAdd is false.
        /// </summary>
        public int RangeStart
        {
            get; set;
        }

        public AssociateState AssociateState
        {
            get
            {
                return ChoiceAssociation.Associate;
            }

            // Acts only on a real change: it notifies and recounts ribbon totals, so assigning the
            // same state costs nothing.
            set
            {
                if (ChoiceAssociation.Associate != value)
                {
                    ChoiceAssociation.Associate = value;
                    OnpropertyChanged("AssociateState");
                    Globals.Ribbons.RibbonDesigner.SetTotalNum();
                }
            }
        }
        public string Name
        {
            get
            {
                return ChoiceAssociation.Name;
            }

            set
            {
                ChoiceAssociation.Name = value;
                OnpropertyChanged("Name");
            }
        }

        public string SourceRemark
        {
            get
            {
                return ChoiceAssociation.SourceRemark;
            }

            set
            {
                ChoiceAssociation.SourceRemark = value;
                OnpropertyChanged("SourceRemark");
            }
        }

        public AuditingState Auditing
        {
            get
            {
                return ChoiceAssociation.Auditing;
            }

            // Unlike AssociateState, this always notifies and recounts ribbon totals, even when
            // the value is unchanged. The check progress text refreshes only for a state other
            // than unknown, and only when a CheckViewModel exists.
            set
            {
                ChoiceAssociation.Auditing = value;
                if (value != AuditingState.unknown && Globals.ThisAddIn.CheckViewModel != null)
                {
                    Globals.ThisAddIn.CheckViewModel.RefreshCheckProcessStr();
                }
                OnpropertyChanged("Auditing");
                Globals.Ribbons.RibbonDesigner.SetTotalNum();
            }
        }

        public string AuditingDesc
        {
            get
            {
                return ChoiceAssociation.AuditingDesc;
            }

            // The text also sets both states. Any non-blank text gives WORN and Warn, while null,
            // empty or whitespace-only text such as "  " gives SUCCESS and Read. Each of those
            // assignments runs its own setter, including the ribbon recount, before the tips total
            // refreshes and this property notifies.
            set
            {
                ChoiceAssociation.AuditingDesc = value;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    AssociateState = AssociateState.WORN;
                    Auditing = AuditingState.Warn;
                }
                else
                {
                    AssociateState = AssociateState.SUCCESS;
                    Auditing = AuditingState.Read;
                }
                if (Globals.ThisAddIn.CheckViewModel != null)
                {
                    Globals.ThisAddIn.CheckViewModel.RefreshTipsTotal();
                }
                OnpropertyChanged("AuditingDesc");
            }
        }
        /// <summary>
        /// Plain flag with no notification.
        /// </summary>
        public bool IsOnlyText
        {
            get;set;
        }

        /// <summary>
        /// Exposes the entity's list itself. Replacing it through this setter does not rebuild
        /// AssoicateFileCollection.
        /// </summary>
        public List<SourceInfoEntity> AssociateFiles
        {
            get
            {
                return ChoiceAssociation.AssociateFiles;
            }

            set
            {
                ChoiceAssociation.AssociateFiles = value;
            }
        }



        public ObservableCollection<AssociateFileItem> AssoicateFileCollection
        {
            get
            {
                if (assoicateFileCollection == null)
                {
                    assoicateFileCollection = new ObservableCollection<AssociateFileItem>();
                    assoicateFileCollection.CollectionChanged += AssoicateFileCollection_CollectionChanged;
                }
                return assoicateFileCollection;
            }

            // Moves the CollectionChanged handler from the old collection to the new one. The
            // value must not be null, because it is subscribed at once. Replacing the collection
            // raises PropertyChanged but not ItemChange.
            set
            {
                if (assoicateFileCollection != null)
                {
                    assoicateFileCollection.CollectionChanged -= AssoicateFileCollection_CollectionChanged;
                }
                assoicateFileCollection = value;
                assoicateFileCollection.CollectionChanged += AssoicateFileCollection_CollectionChanged;
                OnpropertyChanged("AssoicateFileCollection");
            }
        }

        /// <summary>
        /// Reports the collection's count after each add, remove or clear. For example, Clear
        /// yields ItemChange(0).
        /// </summary>
        private void AssoicateFileCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (ItemChange != null)
            {
                ItemChange((assoicateFileCollection).Count);
            }
        }
        /// <summary>
        /// 添加一个文件列表
        /// </summary>
        /// <param name="sourceInfoEntity"></param>
        public void AddAssociateFileItem(SourceInfoEntity sourceInfoEntity)
        {
            // A null source is ignored. The file item is added first, so ItemChange fires before
            // AssociateFiles gains the entry. AssociateFiles must not be null at this point.
            if (sourceInfoEntity == null)
            {
                return;
            }
            AssociateFileItem associateFileItem = new AssociateFileItem(sourceInfoEntity, this);
            associateFileItem.AssociateEntityItem = this;
            AssoicateFileCollection.Add(associateFileItem);
            AssociateFiles.Add(sourceInfoEntity);
        }
        /// <summary>
        /// 删除文件列表
        /// </summary>
        /// <param name="sourceInfoEntity"></param>
        public void DelAssociateFileItem(SourceInfoEntity sourceInfoEntity)
        {
            if (sourceInfoEntity == null)
            {
                return;
            }
            // Removes the first file item whose SourceInfoEntity compares equal with ==, and then
            // a matching entry from AssociateFiles. Either list may lack a match; then nothing is
            // removed from that list.
            AssociateFileItem fileDel = null;
            foreach (var item in AssoicateFileCollection)
            {
                if (item.SourceInfoEntity == sourceInfoEntity)
                {
                    fileDel = item;
                    break;
                }
            }
            if (fileDel != null)
            {
                AssoicateFileCollection.Remove(fileDel);
            }
            SourceInfoEntity sourceDel = null;
            foreach (var item in this.AssociateFiles)
            {
                if (sourceInfoEntity == item)
                {
                    sourceDel = item;
                }
            }
            if (sourceDel != null)
            {
               this.AssociateFiles.Remove(sourceDel);
            }
        }

        /// <summary>
        /// Empties both lists. The collection's Reset change reaches ItemChange subscribers with a
        /// count of 0.
        /// </summary>
        public void DelAllAssociateFileItem()
        {
            AssoicateFileCollection.Clear();
            this.AssociateFiles.Clear();
        }
        /// <summary>
        /// Removes nothing itself. It hands the item to the DelFileItem subscriber, and with no
        /// subscriber the call does nothing.
        /// </summary>
        public void DelAssociateFileItem(AssociateFileItem associateFileItem)
        {
            if (associateFileItem == null)
            {
                return;
            }
            if (DelFileItem != null)
            {
                DelFileItem(associateFileItem);
            }
        }

        /// <summary>
        /// Raises ChangeMarkInfo so the owner can react to mark changes; with no subscriber,
        /// nothing happens.
        /// </summary>
        public void ChangeItemMarkInfo()
        {
            if (ChangeMarkInfo != null)
            {
                ChangeMarkInfo();
            }
        }
        /// <summary>
        /// Clears all three event subscriber lists so the item stops calling back into its owners.
        /// The collection handler and the Word objects are left as they are.
        /// </summary>
        public void Dispose()
        {
            DelFileItem = null;
            ChangeMarkInfo = null;
            ItemChange = null;
        }
        /// <summary>
        /// Event types for deleting a file item, changing mark info, and reporting the new file
        /// count.
        /// </summary>
        public delegate void DelFileItemHandle(AssociateFileItem associateFileItem);
        public event DelFileItemHandle DelFileItem;

        public delegate void ChangeMarkInfoHandle();
        public event ChangeMarkInfoHandle ChangeMarkInfo;


        public delegate void ItemChangeHandle(int count);
        public event ItemChangeHandle ItemChange;

        public bool IsFromAuditing
        {
            get
            {
                return ChoiceAssociation.IsFromAuditing;
            }
            set
            {
                ChoiceAssociation.IsFromAuditing = value;
                OnpropertyChanged("IsFromAuditing");
            }

        }

        /// <summary>
        /// Built on the first read and reused afterwards.
        /// </summary>
        private RelayCommand _openAdviceCommand;
        /// <summary>
        /// Marks this item as selected in the association view model and opens the advice dialog
        /// modally with the current AuditingDesc. After the dialog closes, a delete request is
        /// handed to the check view model first. Then a confirm writes the text back through
        /// AuditingDesc, which recomputes both states.
        /// </summary>
        public RelayCommand OpenAdviceCommand
        {
            get
            {
                if (_openAdviceCommand == null)
                {
                    _openAdviceCommand = new RelayCommand(() =>
                    {
                        Globals.ThisAddIn.Current.CustomTaskPanelManager.CheckViewTaskPanelInfo.AllAssociationViewModel.DgSelectItem = this;
                        AdviceWindow adviceWindow = new AdviceWindow();
                        adviceWindow.SetInputTxt(AuditingDesc);
                        adviceWindow.ShowDialog();
                        if (adviceWindow.IsDelete)
                        {
                            Globals.ThisAddIn.Current.CustomTaskPanelManager.CheckViewTaskPanelInfo.CheckViewModel.DelOrClearAdvice(this);
                        }

                        if (adviceWindow.IsSure)
                        {
                            AuditingDesc = adviceWindow.GetInputTxt();
                        }
                    });
                }
                return _openAdviceCommand;
            }
        }

        /// <summary>
        /// Backing value for IsPopupOpen; the setter raises PropertyChanged on every assignment.
        /// </summary>
        private bool _isPopupOpen;

        public bool IsPopupOpen
        {
            get
            {
                return _isPopupOpen;
            }

            set
            {
                _isPopupOpen = value;
                OnpropertyChanged("IsPopupOpen");
            }
        }
    }
}
