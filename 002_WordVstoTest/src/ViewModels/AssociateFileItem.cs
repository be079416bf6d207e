/*
 * Wraps a SourceInfoEntity for data binding. Every property setter writes straight through to the
 * entity and raises a change notification. An ObservableCollection of MarkInfoItem view models is
 * kept in step with the entity's MarkInfo list. The constructor prepares the entity: it creates a
 * missing list, moves any SourceMark text into the list, then wraps each entry, so at least one
 * mark row exists when it returns. Adding and deleting change both lists together, and deletion
 * then asks the owning AssociateEntityItem to rebuild its combined mark data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using WordVstoTest.Entity;
using WordVstoTest.Unities;
using System.Diagnostics;
using System.Windows;
using WordVstoTest.Commands;

namespace WordVstoTest.ViewModels
{
    /// <summary>
    /// One source file entry of an AssociateEntityItem. The back-reference to that owner is used
    /// both for deleting this entry and for reporting mark changes.
    /// </summary>
    public class AssociateFileItem : NotifyPropertyObject
    {
        /// <summary>
        /// Holds one wrapper for each MarkInfo in SourceInfoEntity.MarkInfoList. Entries are
        /// appended and removed alongside the entity list, so the two lists keep the same order.
        /// </summary>
        ObservableCollection<MarkInfoItem> _markInfoList;

        RelayCommand _delCommand;
        RelayCommand _linkCommand;

        public AssociateEntityItem AssociateEntityItem { get; set; }
        public SourceInfoEntity SourceInfoEntity { get; set; }

        public AssociateFileItem(SourceInfoEntity sourceInfoEntity, AssociateEntityItem associateEntityItem)
        {
            SourceInfoEntity = sourceInfoEntity;
            AssociateEntityItem = associateEntityItem;
            // Only the file-name part of the path is shown. If GetFileName throws on a malformed
            // path, the exception is swallowed and FilePathName stays null.
            if (!string.IsNullOrEmpty(SourceInfoEntity.Path))
            {
                try
                {
                    FilePathName = System.IO.Path.GetFileName(SourceInfoEntity.Path);
                }
                catch (Exception)
                {
                }
            }
            // The backing field has not been assigned before this point, so this branch always
            // creates the collection.
            if (MarkInfoList == null)
            {
                MarkInfoList = new ObservableCollection<MarkInfoItem>();
            }
            if (sourceInfoEntity.MarkInfoList == null)
            {
                sourceInfoEntity.MarkInfoList = new List<MarkInfo>();
            }
            // Any single SourceMark text is appended as a MarkInfo and then cleared. Clearing it
            // keeps the same text from being appended again if the entity is wrapped a second
            // time.
            if (!string.IsNullOrEmpty(sourceInfoEntity.SourceMark))
            {
                sourceInfoEntity.MarkInfoList.Add(new MarkInfo { DescStr = sourceInfoEntity.SourceMark});
                sourceInfoEntity.SourceMark = string.Empty;
            }
            if (sourceInfoEntity.MarkInfoList.Count > 0)
            {
                // Only the first wrapper gets addVisible true, so its row shows the add action;
                // every later row shows delete. For example, three marks give add, delete, delete.
                int i = 0;
                foreach (var u in sourceInfoEntity.MarkInfoList)
                {
                    MarkInfoList.Add(new MarkInfoItem(u,this, i == 0 ? true : false));
                    i++;
                }
            }
            // An entity with no marks gets one empty MarkInfo, and its row shows the add action.
            if (MarkInfoList.Count == 0)
            {
                AddNewMarkInfo(true);
            }
        }

        public ObservableCollection<MarkInfoItem> MarkInfoList
        {
            get { return _markInfoList; }
            set
            {
                _markInfoList = value;
                OnpropertyChanged("MarkInfoList");
            }
        }

        public RelayCommand DelCommand
        {
            get
            {
                // The command is created lazily, once. It hands removal to the owning
                // AssociateEntityItem and does nothing when no owner is set.
                if (_delCommand == null)
                {
                    _delCommand = new RelayCommand(() =>
                    {
                        if (AssociateEntityItem != null)
                        {
                            AssociateEntityItem.DelAssociateFileItem(this);
                        }
                    }, "DelCommand");
                }
                return _delCommand;
            }
        }

        public RelayCommand LinkCommand
        {
            get
            {
                if (_linkCommand == null)
                {
                    _linkCommand = new RelayCommand(() =>
                    {
                        try
                        {
                            // A non-empty SheetName sends Path, SheetName and Area to
                            // ExcelHelper.GotoExcel. Otherwise the path is passed to
                            // Process.Start, which opens the file with the shell's associated
                            // program. Exceptions from either branch are swallowed.
                            if (!string.IsNullOrEmpty(SheetName))
                            {
                                ExcelParasInfo excelparas = new ExcelParasInfo();
                                excelparas.SheetName = SheetName;
                                excelparas.FilePath = Path;
                                excelparas.CellAddress = Area;
                                ExcelHelper.GotoExcel(excelparas);
                            }
                            else
                            {
                                // Shows a warning box and stops when the file is missing, before
                                // Process.Start is reached.
                                if (!System.IO.File.Exists(Path))
                                {
                                    MessageBox.Show("文件不存在！", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                                    return;
                                }
                                Process.Start(Path);
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }, "LinkCommand");
                }
                return _linkCommand;
            }
        }

        public string ID
        {
            get { return SourceInfoEntity.ID; }
            set
            {
                SourceInfoEntity.ID = value;
                OnpropertyChanged("ID");
            }
        }

        private string _filePathName;
        public string FilePathName
        {
            get { return _filePathName; }
            set
            {
                _filePathName = value;
                OnpropertyChanged("FilePathName");
            }
        }
        public string Path
        {
            get { return SourceInfoEntity.Path; }
            set
            {
                SourceInfoEntity.Path = value;
                // An empty new path leaves the previous FilePathName unchanged rather than
                // clearing it.
                if (!string.IsNullOrEmpty(SourceInfoEntity.Path))
                {
                    try
                    {
                        FilePathName = System.IO.Path.GetFileName(SourceInfoEntity.Path);
                    }
                    catch (Exception)
                    {
                    }
                }
                OnpropertyChanged("Path");
            }
        }

        public string SheetName
        {
            get { return SourceInfoEntity.SheetName; }
            set
            {
                SourceInfoEntity.SheetName = value;
                OnpropertyChanged("SheetName");
            }
        }

        public string Area
        {
            get { return SourceInfoEntity.Area; }
            set
            {
                SourceInfoEntity.Area = value;
                OnpropertyChanged("Area");
            }
        }

        public SourceType SourceType
        {
            get { return SourceInfoEntity.SourceType; }
            set
            {
                SourceInfoEntity.SourceType = value;
                OnpropertyChanged("SourceType");
            }
        }

        public AssociateType AssociateType
        {
            get { return SourceInfoEntity.AssociateType; }
            set
            {
                SourceInfoEntity.AssociateType = value;
                OnpropertyChanged("AssociateType");
            }
        }

        public string FileMarkInfo
        {
            // Returns the raw SourceMark. The constructor and AddNewMarkInfo clear that field, so
            // this value is empty after either of them unless set again here.
            get { return SourceInfoEntity.SourceMark; }
            set
            {
                SourceInfoEntity.SourceMark = value;
                OnpropertyChanged("FileMarkInfo");
                // Each edit asks the owner to rebuild its combined mark data.
                if (AssociateEntityItem != null)
                {
                    AssociateEntityItem.ChangeItemMarkInfo();
                }
            }
        }

        /// <summary>
        /// Appends one empty MarkInfo to both lists and clears SourceMark. The default false makes
        /// rows added later show the delete action; the constructor passes true for its single
        /// default row.
        /// </summary>
        public void AddNewMarkInfo(bool addVisible=false)
        {
            MarkInfo markinfo = new MarkInfo();
            SourceInfoEntity.MarkInfoList.Add(markinfo);
            SourceInfoEntity.SourceMark = string.Empty;
            MarkInfoList.Add(new MarkInfoItem(markinfo,this, addVisible));
        }
        public void DelMarkInfo(MarkInfoItem markInfoItem)
        {
            // Does nothing unless at least two rows exist, so the last remaining row can never be
            // removed.
            if (MarkInfoList.Count >= 2)
            {
                // The entity entry and the wrapper are removed separately, each only if it is
                // present.
                if (markInfoItem != null && markInfoItem.MarkInfo != null && SourceInfoEntity.MarkInfoList != null && SourceInfoEntity.MarkInfoList.Contains(markInfoItem.MarkInfo))
                {
                    SourceInfoEntity.MarkInfoList.Remove(markInfoItem.MarkInfo);
                }
                if (markInfoItem != null && MarkInfoList != null && MarkInfoList.Contains(markInfoItem))
                {
                    MarkInfoList.Remove(markInfoItem);
                }
                AssociateEntityItem.ChangeItemMarkInfo();
            }
        }
    }
}
