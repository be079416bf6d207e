/*
 * Shows one document item and the files linked to it, and lets the user grow or trim that list.
 * The user can add a file through a dialog or from the newest clipboard history entry, confirm the
 * link state, step between file tabs and preview the selected file's image. Assigning
 * AssociateEntityItem rewires the item's events, syncs the static view's selection, refreshes the
 * advice fields, selects the first file and resets the tab scroll. Assigning SelectItem always
 * runs SelectChangeCommand, which refreshes the preview. AddAssocaiteFileItem can first resolve
 * the Word selection to an existing item, or bookmark it as a new one, before it appends a source.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Microsoft.Office.Interop.Word;
using WordVstoTest.Entity;
using WordVstoTest.Unities;
using WordVstoTest.Commands;

namespace WordVstoTest.ViewModels
{
    public class AssociateViewModel : UseAssociationViewModelBase
    {
        /// <summary>
        /// Created on first use by AddMoreAssociateCommand and then kept, so the InitialDirectory
        /// set after one pick carries over to the next time the dialog opens.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog OpenFileDialog;

        /// <summary>
        /// 底稿内容标签滚动区域
        /// </summary>
        public System.Windows.Controls.ScrollViewer TabScroll;

        /// <summary>
        /// 当前底稿切换界面
        /// </summary>
        public System.Windows.Controls.TabControl TabControl;

        private AssociateEntityItem _associateEntityItem;
        /// <summary>
        /// Swapping the item has fixed side effects, in this order: release the old item, hook up
        /// the new one, refresh the advice fields, notify the view, pick the first file and reset
        /// the scroll. A null value skips the hook-up, hides the advice and clears the selection.
        /// </summary>
        public AssociateEntityItem AssociateEntityItem
        {
            get { return _associateEntityItem; }
            set
            {
                // The old item's three handlers are detached and the item is disposed before the
                // field is replaced, so a replaced item no longer calls back into this view model.
                if (_associateEntityItem != null)
                {
                    _associateEntityItem.ChangeMarkInfo -= _associateEntityItem_ChangeMarkInfo;
                    _associateEntityItem.DelFileItem -= _associateEntityItem_DelFileItem;
                    _associateEntityItem.ItemChange -= _associateEntityItem_ItemChange;
                    _associateEntityItem.Dispose();
                }
                _associateEntityItem = value;
                if (_associateEntityItem != null)
                {
                    // The static view's DgSelectItem is overwritten only when it is already set
                    // and its ID differs, so assigning an item with the same ID leaves the static
                    // view untouched.
                    if (Globals.ThisAddIn.StaticViewModel != null && Globals.ThisAddIn.StaticViewModel.Datas != null && Globals.ThisAddIn.StaticViewModel.Datas.DgSelectItem != null && Globals.ThisAddIn.StaticViewModel.Datas.DgSelectItem.ID != _associateEntityItem.ID)
                    {
                        Globals.ThisAddIn.StaticViewModel.Datas.DgSelectItem = _associateEntityItem;
                    }
                    // Each handler is removed before it is added, so each event holds at most one
                    // subscription from this view model.
                    _associateEntityItem.ChangeMarkInfo -= _associateEntityItem_ChangeMarkInfo;
                    _associateEntityItem.ChangeMarkInfo += _associateEntityItem_ChangeMarkInfo;
                    _associateEntityItem.DelFileItem -= _associateEntityItem_DelFileItem;
                    _associateEntityItem.DelFileItem += _associateEntityItem_DelFileItem;
                    _associateEntityItem.ItemChange -= _associateEntityItem_ItemChange;
                    _associateEntityItem.ItemChange += _associateEntityItem_ItemChange;
                    // The move controls stay Visible only while the item has at least one file.
                    // Later count changes reach MoveVisible through
                    // _associateEntityItem_ItemChange.
                    if (_associateEntityItem.AssoicateFileCollection != null && this.AssociateEntityItem.AssoicateFileCollection.Count > 0)
                    {
                        MoveVisible = Visibility.Visible;
                    }
                    else
                    {
                        MoveVisible = Visibility.Collapsed;
                    }
                }
                // Advice is refreshed before the change notification, and SelectItem is set after
                // it, so bindings already see the new item when the selection and preview change.
                initCheckAdviceState();
                this.OnpropertyChanged("AssociateEntityItem");
                // An item with files gets its first file selected, and otherwise the selection
                // becomes null. Either way the SelectItem setter refreshes the preview.
                if (_associateEntityItem != null && _associateEntityItem.AssoicateFileCollection != null && _associateEntityItem.AssoicateFileCollection.Count > 0)
                {
                    SelectItem = _associateEntityItem.AssoicateFileCollection[0];
                }
                else
                {
                    SelectItem = null;
                }

                // The tab strip goes back to its left edge because the first file is now the
                // selected one.
                if (TabScroll != null)
                {
                    TabScroll.ScrollToHorizontalOffset(0);
                }
            }
        }

        private Visibility _moveVisible = Visibility.Collapsed;
        /// <summary>
        /// Set to Collapsed or Visible depending on whether the current item has files, both by the
        /// AssociateEntityItem setter and by the ItemChange handler.
        /// </summary>
        public Visibility MoveVisible
        {
            get { return _moveVisible; }
            set
            {
                _moveVisible = value;
                OnpropertyChanged("MoveVisible");
            }
        }

        /// <summary>
        /// Starts as ImageHelper.none_img. After the first selection change it holds the selected
        /// file's image, or null when that file carries none.
        /// </summary>
        private ImageSource _previewImgSource = WordVstoTest.Unities.ImageHelper.none_img;
        public ImageSource PreviewImgSource
        {
            get { return _previewImgSource; }
            set
            {
                _previewImgSource = value;
                OnpropertyChanged("PreviewImgSource");
            }
        }

        private AssociateFileItem _selectItem;
        /// <summary>
        /// The setter does not compare values, so even reassigning the same file runs
        /// SelectChangeCommand and rebuilds the preview.
        /// </summary>
        public AssociateFileItem SelectItem
        {
            get { return _selectItem; }
            set
            {
                _selectItem = value;
                OnpropertyChanged("SelectItem");
                SelectChangeCommand.Execute(null);
            }
        }
        /// <summary>
        /// Set to false each time SelectChangeCommand previews a non-null selection.
        /// </summary>
        private bool isCutPreview = true;

        private Visibility _previewIsVisibility;
        /// <summary>
        /// SelectChangeCommand sets this to Collapsed when PreviewImgSource is null and to Visible
        /// otherwise.
        /// </summary>
        public Visibility PreviewIsVisibility
        {
            get { return _previewIsVisibility; }
            set
            {
                _previewIsVisibility = value;
                OnpropertyChanged("PreviewIsVisibility");
            }
        }

        private string _userName;
        /// <summary>
        /// Filled by initCheckAdviceState from the author of the document's Check-role record. It
        /// keeps its earlier value when no such record is found.
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                OnpropertyChanged("UserName");
            }
        }
        private string _timeStr;

        /// <summary>
        /// Filled together with UserName from the RecordDateTime of the same Check-role record.
        /// </summary>
        public string TimeStr
        {
            get { return _timeStr; }
            set
            {
                _timeStr = value;
                OnpropertyChanged("TimeStr");
            }
        }
        private string _advice;

        /// <summary>
        /// Holds the item's AuditingDesc, copied by initCheckAdviceState only when that text is
        /// non-empty.
        /// </summary>
        public string Advice
        {
            get { return _advice; }
            set
            {
                _advice = value;
                OnpropertyChanged("Advice");
            }
        }
        private Visibility _adviceVisible = Visibility.Collapsed;
        /// <summary>
        /// Visible only while the current item has a non-empty AuditingDesc, and Collapsed for a
        /// null item or empty text.
        /// </summary>
        public Visibility AdviceVisible
        {
            get { return _adviceVisible; }
            set
            {
                _adviceVisible = value;
                OnpropertyChanged("AdviceVisible");
            }
        }


        #region 命令


        /// <summary>
        /// Created on first access and then reused, like every command in this region.
        /// </summary>
        private RelayCommand _delCommand;
        /// <summary>
        /// 删除底稿
        /// </summary>
        public RelayCommand DelCommand
        {
            get
            {
                if (_delCommand == null)
                    _delCommand = new RelayCommand(() =>
                    {
                        // The current item is removed from Datas before the view switches, so the
                        // static view never lists the deleted item.
                        Datas.RemoveItem(this.AssociateEntityItem);
                        ChangeToView("StaticView");
                    }, "DelCommand");
                return _delCommand;
            }
        }

        private RelayCommand _sureCommand;
        /// <summary>
        /// 确认关联状态
        /// 确认成功后回到静态视图
        /// </summary>
        public RelayCommand SureCommand
        {
            get
            {
                if (_sureCommand == null)
                    _sureCommand = new RelayCommand(() =>
                    {
                        // Confirming moves WORN to SUCCESS. Any other state, including an already
                        // confirmed one, becomes WORN.
                        if (this.AssociateEntityItem.AssociateState == AssociateState.WORN)
                            this.AssociateEntityItem.AssociateState = AssociateState.SUCCESS;
                        else
                            this.AssociateEntityItem.AssociateState = AssociateState.WORN;
                        // Only a transition to SUCCESS leaves the view. A state that was just set
                        // to WORN keeps the user here.
                        if (this.AssociateEntityItem.AssociateState == AssociateState.SUCCESS)
                        {
                            // The one-second wait runs on a task-pool thread, so the UI stays
                            // responsive. The view switch is then marshalled back through
                            // Globals.Dispatcher, because ChangeToView must run on the UI thread.
                            var fac = new System.Threading.Tasks.TaskFactory();
                            fac.StartNew(() =>
                            {
                                System.Threading.Thread.Sleep(1000);
                                Globals.Dispatcher.Invoke(new Action(() =>
                                {
                                    ChangeToView("StaticView");
                                }));
                            });
                        }
                    }, "SureCommand");
                return _sureCommand;
            }
        }

        /// <summary>
        /// Unlike SureCommand this never changes the view. Any state other than SUCCESS, not only
        /// WORN, becomes SUCCESS.
        /// </summary>
        private RelayCommand _cancelSureCommand;
        /// <summary>
        /// 切换关联的确认状态
        /// </summary>
        public RelayCommand CancelSureCommand
        {
            get
            {
                if (_cancelSureCommand == null)
                    _cancelSureCommand = new RelayCommand(() =>
                    {
                        // Toggles the state: SUCCESS becomes WORN, and WORN becomes SUCCESS.
                        if (this.AssociateEntityItem.AssociateState == AssociateState.SUCCESS)
                            this.AssociateEntityItem.AssociateState = AssociateState.WORN;
                        else
                            this.AssociateEntityItem.AssociateState = AssociateState.SUCCESS;
                    }, "CancelSureCommand");
                return _cancelSureCommand;
            }
        }

        private RelayCommand _switchCommand;
        /// <summary>
        /// 切换回静态视图
        /// </summary>
        public RelayCommand SwitchCommand
        {
            get
            {
                if (_switchCommand == null)
                    _switchCommand = new RelayCommand(() =>
                    {
                        // Leaves the item's files and state as they are and only returns to the
                        // static view.
                        ChangeToView("StaticView");
                    }, "SwitchCommand");
                return _switchCommand;
            }
        }


        private RelayCommand _addMoreAssociateCommand;
        /// <summary>
        /// 为底稿项目添加更多底稿内容
        /// </summary>
        public RelayCommand AddMoreAssociateCommand
        {
            get
            {
                if (_addMoreAssociateCommand == null)
                    _addMoreAssociateCommand = new RelayCommand(() =>
                    {
                        if (OpenFileDialog == null)
                            OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
                        // Nothing is added when the dialog is cancelled or closed.
                        if (System.Windows.Forms.DialogResult.OK == OpenFileDialog.ShowDialog())
                        {
                            // Every selected name is joined by line breaks into one Path, so a
                            // single entry is added per dialog, whatever the number of files. For
                            // example, picks "a.xlsx" and "b.docx" give "a.xlsx\r\nb.docx" once
                            // Trim removes the trailing break.
                            var strs = OpenFileDialog.FileNames;
                            StringBuilder linkSB = new StringBuilder();
                            foreach (var str in strs)
                                linkSB.AppendLine(str);
                            // The next dialog opens in the folder of FileName, the first selected
                            // file.
                            OpenFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(OpenFileDialog.FileName);
                            this.AssociateEntityItem.AddAssociateFileItem(new SourceInfoEntity() { Path = linkSB.ToString().Trim(), SourceType = SourceType.Custom, AssociateType = AssociateType.File });
                            // The last entry of the collection is selected, which refreshes the
                            // preview. TabToEnd then scrolls the strip so that tab is in view.
                            SelectItem = this.AssociateEntityItem.AssoicateFileCollection[this.AssociateEntityItem.AssoicateFileCollection.Count - 1];
                            TabToEnd();
                        }
                    }, "AddMoreAssociateCommand");
                return _addMoreAssociateCommand;
            }
        }

        private RelayCommand _addCutCommand;
        /// <summary>
        /// 粘贴最后一项截图内容
        /// </summary>
        public RelayCommand AddCutCommand
        {
            get
            {
                if (_addCutCommand == null)
                    _addCutCommand = new RelayCommand(() =>
                    {
                        ClipHistoryItem clipHistoryItem = null;
                        // Nothing happens when the clipboard history has no latest entry.
                        if (Globals.ThisAddIn.HistoryViewModel.LastCipHistoryItem != null)
                        {
                            clipHistoryItem = Globals.ThisAddIn.HistoryViewModel.LastCipHistoryItem;
                            var check = false;
                            // A clip whose Guid already matches the ID of a file in this item is
                            // not added a second time.
                            foreach (var item in this.AssociateEntityItem.AssoicateFileCollection)
                            {
                                if (item.ID == Globals.ThisAddIn.HistoryViewModel.LastCipHistoryItem.Guid)
                                {
                                    check = true;
                                    break;
                                }
                            }
                            if (!check)
                            {
                                // Text-only clips are skipped. Only table, image or other clip
                                // kinds become file entries.
                                if (clipHistoryItem != null && clipHistoryItem.ClipHistoryItemType != ClipHistoryItemType.OnlyText)
                                {
                                    // With link info the entry is an Excel source carrying its
                                    // file path, cell address, sheet and data. Without it the
                                    // entry is a Clip source with empty strings and null data.
                                    // Table and image clips map to Table and Image, and any other
                                    // kind maps to Other. CustomData keeps the clip's image for
                                    // the preview.
                                    SourceInfoEntity sourceInfo = new SourceInfoEntity
                                    {
                                        Path = clipHistoryItem.LinkAssociateInfo == null ? "" : clipHistoryItem.LinkAssociateInfo.FilePath,
                                        ID = clipHistoryItem.Guid,
                                        Area = clipHistoryItem.LinkAssociateInfo == null ? "" : clipHistoryItem.LinkAssociateInfo.CellAddress,
                                        SheetName = clipHistoryItem.LinkAssociateInfo == null ? "" : clipHistoryItem.LinkAssociateInfo.SheetName,
                                        SourceType = clipHistoryItem.LinkAssociateInfo == null ? SourceType.Clip : SourceType.Excel,
                                        AssociateType = clipHistoryItem.ClipHistoryItemType == ClipHistoryItemType.ExcelTable ? AssociateType.Table : (clipHistoryItem.ClipHistoryItemType == ClipHistoryItemType.ContainImage ? AssociateType.Image : AssociateType.Other),
                                        Data = clipHistoryItem.LinkAssociateInfo == null ? null : clipHistoryItem.LinkAssociateInfo.Data,
                                        CustomData = clipHistoryItem.ImageSource
                                    };
                                    // A clip with no source workbook gets a temporary .xlsx under
                                    // CommonHelper.CopyFileCurDocument. The new GUID in the name
                                    // gives each paste its own file.
                                    // setHistoryCutPasteToClip(false) runs first, then
                                    // CreateTempExcelPaste, and the entry's Path and FileCopyPath
                                    // both point at the new file.
                                    if (clipHistoryItem.LinkAssociateInfo == null)
                                    {
                                        clipHistoryItem.setHistoryCutPasteToClip(false);
                                        string tabname = System.IO.Path.Combine(CommonHelper.CopyFileCurDocument, "临时图表" + Guid.NewGuid().ToString() + ".xlsx");
                                        WordHelper.CreateTempExcelPaste(tabname, false);
                                        sourceInfo.Path = tabname;
                                        sourceInfo.FileCopyPath = tabname;
                                    }
                                    this.AssociateEntityItem.AddAssociateFileItem(sourceInfo);
                                    // Selects the last entry of the collection and scrolls to the
                                    // end, the same as a file added through the dialog.
                                    SelectItem = this.AssociateEntityItem.AssoicateFileCollection[this.AssociateEntityItem.AssoicateFileCollection.Count - 1];
                                    TabToEnd();
                                }
                            }
                        }
                    }, "AddCutCommand");
                return _addCutCommand;
            }
        }

        private RelayCommand _selectChangeCommand;
        /// <summary>
        /// 预览图切换命令
        /// </summary>
        public RelayCommand SelectChangeCommand
        {
            get
            {
                if (_selectChangeCommand == null)
                    _selectChangeCommand = new RelayCommand(() =>
                    {
                        // The preview comes only from the file's own CustomData. A file added
                        // through the dialog has none, so it shows no preview.
                        if (SelectItem != null)
                        {
                            isCutPreview = false;
                            PreviewImgSource = getCurPreviewImage(SelectItem);
                        }
                        else
                        {
                            PreviewImgSource = null;
                        }
                        // Visibility follows the resulting image, so a null selection and a file
                        // without an image both hide the preview area.
                        if (PreviewImgSource == null)
                        {
                            PreviewIsVisibility = Visibility.Collapsed;
                        }
                        else
                        {
                            PreviewIsVisibility = Visibility.Visible;
                        }
                    }, "SelectChangeCommand");
                return _selectChangeCommand;
            }
        }

        private RelayCommand _rightMoveCommand;
        /// <summary>
        /// 向右滚动命令
        /// </summary>
        public RelayCommand RightMoveCommand
        {
            get
            {
                if (_rightMoveCommand == null)
                    _rightMoveCommand = new RelayCommand(() =>
                    {
                        // Does nothing until the scroll viewer is attached and a file is selected.
                        if (TabScroll != null && SelectItem != null && AssociateEntityItem.AssoicateFileCollection != null)
                        {
                            // Each tab is treated as 60 units wide. A selection missing from the
                            // collection gives IndexOf -1, which steps to index 0. Stepping past
                            // the last file returns without wrapping around.
                            int index = AssociateEntityItem.AssoicateFileCollection.IndexOf(SelectItem);
                            index++;
                            if (index < 0)
                                index = 0;
                            if (index > AssociateEntityItem.AssoicateFileCollection.Count - 1)
                                return;

                            // toPostion is the right edge of the target tab. The strip scrolls
                            // only when that edge lies beyond the visible right edge, which is
                            // offset plus width.
                            double toPostion = (index + 1) * 60;
                            double curScrollWidth = TabScroll.HorizontalOffset;
                            double curWidth = TabScroll.ActualWidth;
                            if (toPostion > curScrollWidth + curWidth)
                            {
                                // cha is the part of a tab cut off at the right of the viewport,
                                // or 0 when the width is a multiple of 60. Example: width 250
                                // gives 250 % 60 = 10, so cha = 50. At offset 0, target index 4
                                // has its right edge at 300 > 250. The new offset is (0 + 1) * 60
                                // + 50 = 110, and since 110 - 0 > 60 it drops to 50. Tab 4,
                                // spanning 240 to 300, then ends exactly at the right edge.
                                double cha = 60 - curWidth % 60;
                                if (cha >= 60)
                                    cha = cha - 60;
                                curScrollWidth = (Math.Floor(curScrollWidth / 60) + 1) * 60 + cha;
                                if (curScrollWidth - TabScroll.HorizontalOffset > 60)
                                    curScrollWidth -= 60;
                                // The offset is clamped to the range from 0 to ScrollableWidth, so
                                // the strip never scrolls past either end.
                                if (curScrollWidth <= 0)
                                    curScrollWidth = 0;
                                if (curScrollWidth >= TabScroll.ScrollableWidth)
                                {
                                    curScrollWidth = TabScroll.ScrollableWidth;
                                }
                                TabScroll.ScrollToHorizontalOffset(curScrollWidth);
                            }

                            if (SelectItem != null && this.AssociateEntityItem.AssoicateFileCollection != null)
                            {
                                // Selecting by index also refreshes the preview through the
                                // SelectItem setter.
                                SelectItem = this.AssociateEntityItem.AssoicateFileCollection[index];
                            }
                        }
                    }, "RightMoveCommand");
                return _rightMoveCommand;
            }
        }

        private RelayCommand _leftMoveCommand;
        /// <summary>
        /// 向左移动命令
        /// </summary>
        public RelayCommand LeftMoveCommand
        {
            get
            {
                if (_leftMoveCommand == null)
                    _leftMoveCommand = new RelayCommand(() =>
                    {
                        if (TabScroll != null && SelectItem != null && AssociateEntityItem.AssoicateFileCollection != null)
                        {
                            // A missing selection (-1 - 1 = -2) or the first tab returns at once,
                            // so stepping left never wraps.
                            int index = AssociateEntityItem.AssoicateFileCollection.IndexOf(SelectItem);
                            index--;
                            if (index < 0)
                                return;
                            if (index > AssociateEntityItem.AssoicateFileCollection.Count - 1)
                                index = AssociateEntityItem.AssoicateFileCollection.Count - 1;

                            // tonPos is the target tab's left edge. The strip scrolls only when
                            // that edge is left of the current offset.
                            double tonPos = index * 60;
                            double curScrollWidth = TabScroll.HorizontalOffset;
                            double curWidth = TabScroll.ActualWidth;
                            if (tonPos < curScrollWidth)
                            {
                                // The offset moves back to the 60-unit boundary one tab before the
                                // current one. Example: at offset 120, target index 1 has tonPos
                                // 60 < 120, floor(120 / 60) = 2 gives (2 - 1) * 60 = 60, and 120 -
                                // 60 is not over 60, so the strip scrolls to 60 and tab 1 starts
                                // at the left edge.
                                curScrollWidth = (Math.Floor(curScrollWidth / 60) - 1) * 60;
                                if (TabScroll.HorizontalOffset - curScrollWidth > 60)
                                    curScrollWidth += 60;
                                if (curScrollWidth <= 0)
                                    curScrollWidth = 0;
                                if (curScrollWidth >= TabScroll.ScrollableWidth)
                                {
                                    curScrollWidth = TabScroll.ScrollableWidth;
                                }
                                TabScroll.ScrollToHorizontalOffset(curScrollWidth);
                            }

                            if (SelectItem != null && this.AssociateEntityItem.AssoicateFileCollection != null)
                            {
                                // The step is applied through SelectItem so the preview follows
                                // the tab.
                                SelectItem = this.AssociateEntityItem.AssoicateFileCollection[index];
                            }
                        }
                    }, "LeftMoveCommand");
                return _leftMoveCommand;
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds SourceRemark from scratch by joining every non-empty DescStr across all files,
        /// in collection order, with ";". For example, files with marks ["a", ""] and ["b"] give
        /// "a;b". With no descriptions the remark becomes the empty string.
        /// </summary>
        private void _associateEntityItem_ChangeMarkInfo()
        {
            if (AssociateEntityItem != null)
            {
                string remark = string.Empty;
                foreach (var item in AssociateEntityItem.AssoicateFileCollection)
                {
                    if (item.MarkInfoList != null && item.MarkInfoList.Count > 0)
                    {
                        foreach (var dd in item.MarkInfoList)
                        {
                            if (string.IsNullOrEmpty(dd.DescStr))
                                continue;
                            if (string.IsNullOrEmpty(remark))
                                remark = dd.DescStr;
                            else
                            {
                                if (!string.IsNullOrEmpty(dd.DescStr))
                                    remark = remark + ";" + dd.DescStr;
                            }
                        }
                    }
                }
                AssociateEntityItem.SourceRemark = remark;
            }
        }

        /// <summary>
        /// The file is removed by its SourceInfoEntity, and then the remark is rebuilt so the
        /// removed file's marks drop out of SourceRemark.
        /// </summary>
        private void _associateEntityItem_DelFileItem(AssociateFileItem associateFileItem)
        {
            AssociateEntityItem.DelAssociateFileItem(associateFileItem.SourceInfoEntity);
            _associateEntityItem_ChangeMarkInfo();
        }

        /// <summary>
        /// Receives the item's file count. Zero hides the move controls, and any other count shows
        /// them.
        /// </summary>
        private void _associateEntityItem_ItemChange(int count)
        {
            if (count == 0)
            {
                MoveVisible = Visibility.Collapsed;
            }
            else
            {
                MoveVisible = Visibility.Visible;
            }
        }

        /// <summary>
        /// Returns the newest clipboard history entry's image, or null when the history, its item
        /// list or its latest entry is missing.
        /// </summary>
        private ImageSource getCurPreviewImage()
        {
            ImageSource imageSource = null;
            if (Globals.ThisAddIn.HistoryViewModel != null && Globals.ThisAddIn.HistoryViewModel.clipHistoryItems != null)
            {
                if (Globals.ThisAddIn.HistoryViewModel.LastCipHistoryItem != null)
                {
                    imageSource = Globals.ThisAddIn.HistoryViewModel.LastCipHistoryItem.ImageSource;
                }
            }
            return imageSource;
        }

        /// <summary>
        /// Only CustomData that is an ImageSource counts as a preview. Any other value, or a
        /// missing file, source or data, yields null.
        /// </summary>
        private ImageSource getCurPreviewImage(AssociateFileItem associateFileItem)
        {
            if (associateFileItem != null && associateFileItem.SourceInfoEntity != null && associateFileItem.SourceInfoEntity.CustomData != null)
            {
                var data = associateFileItem.SourceInfoEntity.CustomData as ImageSource;
                if (data != null)
                    return data;
            }
            return null;
        }

        /// <summary>
        /// Called by the AssociateEntityItem setter. Non-empty AuditingDesc shows the advice, and
        /// then the current document's records are scanned for the Check role.
        /// </summary>
        private void initCheckAdviceState()
        {
            if (this._associateEntityItem != null && !string.IsNullOrEmpty(this._associateEntityItem.AuditingDesc))
            {
                AdviceVisible = Visibility.Visible;
                Advice = this._associateEntityItem.AuditingDesc;
                if (Globals.ThisAddIn.DocumentDataManager.Current != null && Globals.ThisAddIn.DocumentDataManager.Current.DocRecordViewModel != null && Globals.ThisAddIn.DocumentDataManager.Current.DocRecordViewModel.RecordModelItems != null)
                {
                    RecordModel record = null;
                    // The loop does not stop at the first match, so the last Check-role record in
                    // the list supplies the name and time.
                    foreach (var rd in Globals.ThisAddIn.DocumentDataManager.Current.DocRecordViewModel.RecordModelItems)
                    {
                        if (rd.Role == Role.Check)
                        {
                            record = rd;
                        }
                    }
                    if (record != null)
                    {
                        UserName = record.RecordAuthor;
                        TimeStr = record.RecordDateTime;
                    }
                }
            }
            else
            {
                AdviceVisible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 一直滚动到右边
        /// </summary>
        private void TabToEnd()
        {
            // Off the UI thread the method re-invokes itself synchronously through
            // Globals.Dispatcher and returns, so the ScrollViewer is only touched on the UI
            // thread.
            if (!WordHelper.IsUiThread())
            {
                Globals.Dispatcher.Invoke(new Action(() =>
                {
                    TabToEnd();
                }));
                return;
            }
            if (this.TabScroll != null)
            {
                this.TabScroll.ScrollToRightEnd();
            }
        }

        /// <summary>
        /// Assigning through the property rather than the field runs the whole setter: event
        /// hook-up, advice, first-file selection and preview.
        /// </summary>
        public AssociateViewModel(AssociateEntityItem associateEntity, AllAssociationViewModel data, IPageChange pageChange)
            : base(data, pageChange)
        {
            this.AssociateEntityItem = associateEntity;
        }

        /// <summary>
        /// 右侧新增底稿内容，这里左侧内容即是底稿
        /// </summary>
        /// <param name="sourceInfoEntity"></param>
        public void AddAssocaiteFileItem(SourceInfoEntity sourceInfoEntity)
        {
            if (sourceInfoEntity != null)
            {
                if (Globals.ThisAddIn.Current.CustomTaskPanelManager.AssociationTaskPanelVisible == false || Globals.ThisAddIn.Current.CustomTaskPanelManager.AssociationTaskPanelInfo.AssociateViewIsAssociate == false)
                {
                    //初始化右侧面板,这里判断下是否新建还是加入现有内容
                    Microsoft.Office.Interop.Word.Range curRange = Globals.ThisAddIn.Application.ActiveDocument.Application.Selection.Range;
                    Microsoft.Office.Interop.Word.Range found;
                    // CheckRange must accept the selection and return the range to use. Otherwise
                    // a warning is shown and nothing is added.
                    if (!WordHelper.CheckRange(curRange, out found))
                    {
                        System.Windows.Forms.MessageBox.Show("请选中正文内内容再建立关联", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        return;
                    }
                    // A range already known to RangeHelper reuses its item. Only an unmatched
                    // range builds a new bookmarked item below.
                    var matchEntity = Datas.RangeHelper.FindMatchItem(found);
                    if (matchEntity != null)
                    {
                        LogHelper.Info(string.Format("{0}-{1} 匹配到{2}", found.Start, found.End, matchEntity.Name));
                    }
                    else
                    {
                        #region 底稿符合规则
                        var match = false;
                        Microsoft.Office.Interop.Word.Range tablef = null;
                        var titleBMark = new ChoiceAssociationInfoEntity();
                        // Default name built from NameCount. It is replaced later by a title found
                        // near the range, when one exists.
                        titleBMark.Name = "底稿关联_" + Globals.ThisAddIn.Current.NameCount.ToString();
                        Entity.ChoiceAssociationInfoEntity bMark;
                        // First layout: the selection holds exactly one table and does not start
                        // inside a table. If the text from the selection start up to just before
                        // the table is a title, the whole table is bookmarked and that text
                        // becomes the title range.
                        if (found.Tables.Count == 1)
                        {
                            //检查是否在表格内
                            if (!(bool)found.Information[Microsoft.Office.Interop.Word.WdInformation.wdWithInTable])
                            {
                                var t = found.Tables[1];
                                if (t.Range.InRange(found))
                                {
                                    var r = Globals.ThisAddIn.Application.ActiveDocument.Range(found.Start, t.Range.Start - 1);
                                    if (WordHelper.IsTitleRange(r))
                                    {
                                        match = true;
                                        tablef = r;
                                        LogHelper.Info(string.Format("{0}-{1} 匹配到表格的三段式，未能确定尾注之类的信息", found.Start, found.End));
                                        bMark = titleBMark;
                                        bMark.BMark = t.Range.Bookmarks.Add("embookmark" + System.DateTime.Now.Ticks.ToString(), t.Range as object);
                                        titleBMark.BKRange = t.Range;
                                    }
                                }
                            }
                        }
                        // Second layout: the selection starts inside a table. A three-row
                        // selection anchors on the second row's first cell, or on its third cell
                        // when that row has three cells and the first row's first cell is outside
                        // the selection. Any other selection anchors on itself. In both cases the
                        // anchor is bookmarked only if the table found above it matches the
                        // selection's start and end.
                        if ((bool)found.Information[Microsoft.Office.Interop.Word.WdInformation.wdWithInTable])
                        {
                            if (found.Rows.Count == 3)
                            {
                                var faf = found.Rows[2].Cells[1].Range;
                                if (found.Rows[2].Cells.Count == 3 && !found.Rows[1].Cells[1].Range.InRange(found))
                                {
                                    faf = found.Rows[2].Cells[3].Range;
                                }
                                var ter = WordHelper.GetRangeTopFirstFieldTable(faf, true);
                                if (ter != null && ter.IsMatch(found.Start, found.End))
                                {
                                    match = true;
                                    tablef = ter.TitleRange;
                                    LogHelper.Info(string.Format("{0}-{1} 匹配到用户创建的三段式", found.Start, found.End));
                                    bMark = titleBMark;
                                    bMark.BMark = faf.Bookmarks.Add("embookmark" + System.DateTime.Now.Ticks.ToString(), faf as object);
                                    titleBMark.BKRange = faf;
                                }
                            }
                            else
                            {
                                var ter = WordHelper.GetRangeTopFirstFieldTable(found, false);
                                if (ter != null && ter.IsMatch(found.Start, found.End))
                                {
                                    match = true;
                                    tablef = ter.TitleRange;
                                    LogHelper.Info(string.Format("{0}-{1} 匹配到用户创建的三段式的内容，将该三段式创建出来", found.Start, found.End));
                                    bMark = titleBMark;
                                    bMark.BMark = found.Bookmarks.Add("embookmark" + System.DateTime.Now.Ticks.ToString(), found as object);
                                    titleBMark.BKRange = found;
                                }

                            }
                        }

                        // With no table layout, the selection itself is bookmarked. It keeps the
                        // default name unless a title can be read from the range.
                        if (!match)
                        {
                            LogHelper.Info(string.Format("{0}-{1} 未找到匹配信息", found.Start, found.End));
                            var titlestr = WordHelper.LoadTitleRangeTitle(found);
                            if (!string.IsNullOrEmpty(titlestr))
                            {
                                titleBMark.Name = titlestr;
                            }
                            bMark = titleBMark;
                            // Bookmark names take the current tick count for uniqueness, the same
                            // as in the table cases above.
                            bMark.BMark = found.Bookmarks.Add("embookmark" + System.DateTime.Now.Ticks.ToString(), found as object);
                            titleBMark.BKRange = found;
                        }
                        // IsThreeTableType records whether either table layout matched. When a
                        // title range was found, it is attached and the item is renamed from it.
                        AssociateEntityItem item = new AssociateEntityItem(titleBMark, true);
                        item.IsThreeTableType = match;
                        if (tablef != null)
                        {
                            item.AddTitleBRange(tablef);
                            item.Name = WordHelper.LoadTitleRangeTitle(tablef);
                        }
                        // The new item is registered with BookmarkDataCore, and its page number is
                        // taken from the page holding the end of the selection.
                        BookmarkDataCore.GetInstance().AddItem(item);
                        titleBMark.PageNo = found.get_Information(WdInformation.wdActiveEndPageNumber);
                        #endregion
                        matchEntity = item;
                    }
                    // Assigning through the property runs the full setter before the panel is
                    // shown and the view switches to AssociateView.
                    this.AssociateEntityItem = matchEntity;
                    Globals.ThisAddIn.Current.CustomTaskPanelManager.AssociationTaskPanelVisible = true;
                    ChangeToView("AssociateView");
                }

                // Runs whether or not the lookup above happened. The new source is appended,
                // selected as the last tab and scrolled into view.
                if (this.AssociateEntityItem != null)
                {
                    this.AssociateEntityItem.AddAssociateFileItem(sourceInfoEntity);
                    this.SelectItem = this.AssociateEntityItem.AssoicateFileCollection[this.AssociateEntityItem.AssoicateFileCollection.Count - 1];
                    TabToEnd();
                }
            }
        }

        public void PreviewCutImage(ImageSource imageSource)
        {

        }

        /// <summary>
        /// Performs the same steps as AddCutCommand's handler: skip a missing, duplicate or
        /// text-only latest clip, build its source entry, create a temporary workbook when it has
        /// no source file, then append, select and scroll to end.
        /// </summary>
        private void AddLastClipItem()
        {
            ClipHistoryItem clipHistoryItem = null;
            if (Globals.ThisAddIn.HistoryViewModel.LastCipHistoryItem != null)
            {
                clipHistoryItem = Globals.ThisAddIn.HistoryViewModel.LastCipHistoryItem;
                var check = false;
                foreach (var item in this.AssociateEntityItem.AssoicateFileCollection)
                {
                    if (item.ID == Globals.ThisAddIn.HistoryViewModel.LastCipHistoryItem.Guid)
                    {
                        check = true;
                        break;
                    }
                }
                if (!check)
                {
                    if (clipHistoryItem != null && clipHistoryItem.ClipHistoryItemType != ClipHistoryItemType.OnlyText)
                    {
                        SourceInfoEntity sourceInfo = new SourceInfoEntity
                        {
                            Path = clipHistoryItem.LinkAssociateInfo == null ? "" : clipHistoryItem.LinkAssociateInfo.FilePath,
                            ID = clipHistoryItem.Guid,
                            Area = clipHistoryItem.LinkAssociateInfo == null ? "" : clipHistoryItem.LinkAssociateInfo.CellAddress,
                            SheetName = clipHistoryItem.LinkAssociateInfo == null ? "" : clipHistoryItem.LinkAssociateInfo.SheetName,
                            SourceType = clipHistoryItem.LinkAssociateInfo == null ? SourceType.Clip : SourceType.Excel,
                            AssociateType = clipHistoryItem.ClipHistoryItemType == ClipHistoryItemType.ExcelTable ? AssociateType.Table : (clipHistoryItem.ClipHistoryItemType == ClipHistoryItemType.ContainImage ? AssociateType.Image : AssociateType.Other),
                            Data = clipHistoryItem.LinkAssociateInfo == null ? null : clipHistoryItem.LinkAssociateInfo.Data,
                            CustomData = clipHistoryItem.ImageSource
                        };
                        if (clipHistoryItem.LinkAssociateInfo == null)
                        {
                            clipHistoryItem.setHistoryCutPasteToClip(false);
                            string tabname = System.IO.Path.Combine(CommonHelper.CopyFileCurDocument, "临时图表" + Guid.NewGuid().ToString() + ".xlsx");
                            WordHelper.CreateTempExcelPaste(tabname, false);
                            sourceInfo.Path = tabname;
                            sourceInfo.FileCopyPath = tabname;
                        }
                        this.AssociateEntityItem.AddAssociateFileItem(sourceInfo);
                        SelectItem = this.AssociateEntityItem.AssoicateFileCollection[this.AssociateEntityItem.AssoicateFileCollection.Count - 1];
                        TabToEnd();
                    }
                }
            }
        }
    }
}
