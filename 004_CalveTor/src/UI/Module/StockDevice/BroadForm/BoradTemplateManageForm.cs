/*
 * Provides a dialog for managing board template categories and, optionally, the templates inside
 * them. Both levels appear as a two-level tree in a single-column table. Data is loaded from
 * BroadDataHelper. Add, rename and delete actions only change the table and record pending changes
 * in several ID-keyed collections. Inline edits are committed through AllEditText, which validates
 * the typed name and routes it into the add or rename collections. OK replays the pending
 * deletions, renames and additions onto the loaded template object, saves if anything changed and
 * starts an upload; both OK and Cancel then clear the pending state and detach the event handlers.
 */
using EmAppBase;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.StockDevice.NewTemplate;
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace CalveTor.UI.Module.StockDevice.BroadForm
{
    public class BoradTemplateManageForm : EMBaseForm
    {

        #region vars

        /// <summary>
        /// 得到的板块模板
        /// </summary>
        BroadTemplate broadTemplate = null;

        /// <summary>
        /// 模板选股的管理列表
        /// </summary>
        TableControl tableControl;
        /// <summary>
        /// button的控件
        /// </summary>
        ButtonControlEx buttonControlEx;

        /// <summary>
        /// The add button exists only when isHasAdd is true; otherwise btnAdd stays null, and Clear
        /// skips it for that reason.
        /// </summary>
        ButtonControl btnAdd;
        ButtonControl btnEdit;
        ButtonControl btnDelete;

        /// <summary>
        /// 是否有添加功能
        /// </summary>
        bool isHasAdd = false;

        /// <summary>
        /// 是否加载板块的具体模板
        /// </summary>
        bool isLoadTemplate = false;

        /// <summary>
        /// 删除目录的ID集合
        /// </summary>
        List<string> delCategoryIDList = new List<string>();

        /// <summary>
        /// 删除模板的集合
        ///  Dictionary[categoryID,List[templateID]]
        /// </summary>
        Dictionary<string, List<string>> delTemplateDict = new Dictionary<string, List<string>>();

        /// <summary>
        /// 修改模板名称的集合
        /// Dictionary[categoryId,Dictionary[templateId,TemplateName]]
        /// </summary>
        Dictionary<string, Dictionary<string, string>> editTemplateNameDict = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// 修改目录名称的集合
        /// Dictionary[categoryId,categoryName]
        /// </summary>
        Dictionary<string, string> editCategoryNameDict = new Dictionary<string, string>();

        /// <summary>
        /// 增加的集合
        /// Dictionary[categoryId,categoryName]
        /// </summary>
        Dictionary<string, string> addCategoryDict = new Dictionary<string, string>();

        #endregion
        #region

        /// <param name="isHasAdd">是否支持增、删、改</param>
        /// <param name="isLoadTemplate">是否加载具体的模板</param>
        public BoradTemplateManageForm(bool isHasAdd = false,bool isLoadTemplate=false)
		{
			// InitializeComponent must run first because it sets ClientSize to 337x358, and the
			// button bar and table below take their widths from the resulting Width.
			InitializeComponent();

            // Both flags must be set before IniButton and GetData run below, because they decide
            // whether an add button is created and whether template rows are loaded under each
            // category.
            this.isHasAdd = isHasAdd;
            this.isLoadTemplate = isLoadTemplate;
            //鼠标按下,点击后接受非编辑状态
            this.MouseDown += new MouseEventHandler(buttonControlEx_MouseDownEvent);

            Style = EMBaseFormStyle.Chart;
            //背景色修改
            BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;

            // The OK/Cancel bar sits at y=327; its Top is also used to place the add/edit/delete
            // row 30 pixels above it, at y=297.
            buttonControlEx = new ButtonControlEx(ButtonControlExChart.ButtonType.OKANDCANCEL);
            buttonControlEx.Location = new System.Drawing.Point(1, 327);
            buttonControlEx.Size = new System.Drawing.Size(Width - 2, 34);
            // The bar reports the clicked button as a string id; buttonControlEx_ButtonClick
            // treats "ok" as commit and every other id as cancel.
            buttonControlEx.ButtonClick += new ButtonControlEx.ButtonCLickHandler(buttonControlEx_ButtonClick);
            //鼠标按下,点击后接受非编辑状态
            buttonControlEx.MouseDownEvent += new EventHandler(buttonControlEx_MouseDownEvent);
            Controls.Add(buttonControlEx);

            // A single tree column holds both levels: categories at Level 1 and, when loaded,
            // their templates at Level 2.
            tableControl = new TableControl();
            tableControl.AddColumn("", null, false, ColumnMode.TreeColumn);
            tableControl.DataSource.HideParamterColHeight = 10;//隐藏列头的高度修改为10
            tableControl.DataSource.IsDrawCellBorder = false;//隐藏表格线
            tableControl.DataSource.IsDistinguishOddRow = false;//不隔行区分颜色
            tableControl.DataSource.IsBlockTreeColumnBold = true;//设置列加粗
            tableControl.DataSource.MultiSelect = false;//不能多选

            tableControl.DataSource.ColumnHeaderVisible = false;//是否隐藏列头
            tableControl.DataSource.BlockTreeColumnFontAnthor = CalveTor.UI.Module.Analysis.Table.FontHelper.Anthor.Left;//向左对齐
            tableControl.DataSource.EmTableStyle.TableBackground = BrushManager.Brush_235_235_235;
            tableControl.Location = new System.Drawing.Point(10, 10);
            // The table spans y=10 to y=290, leaving room for the action buttons that start at
            // y=297.
            tableControl.Size = new System.Drawing.Size(Width - 20, 280);
            //修改后的整体的table控件
            tableControl.DataSource.Columns[0].Width = tableControl.Width - 1;//设置第一列
            //文本处理
            tableControl.EditTextForBlockTreeColumn += new TableControl.EditTextForBlockTreeColumnHandler(tableControl_EditTextForBlockTreeColumn);
            // The handler returns the result of AllEditText(false), so an empty or duplicate name
            // is reported back to the table as false.
            Controls.Add(tableControl);

            //初始化三个按钮
            IniButton(buttonControlEx.Top - 30);
            //获取数据
            GetData();
		}
        #endregion
        #region button的点击

        /// <summary>
        /// 表格的鼠标按下所有编辑变为预备状态不可编辑
        /// </summary>
        /// <returns></returns>
        private bool tableControl_EditTextForBlockTreeColumn()
        {
            // False means the typed name was rejected and editing stays switched on.
            return AllEditText(false);
        }
        /// <summary>
        /// 鼠标按下所有编辑变为预备状态不可编辑
        /// </summary>
        private void buttonControlEx_MouseDownEvent(object sender, EventArgs e)
        {
            // The result is ignored here, so a rejected name only shows its message and the row
            // remains editable.
            AllEditText(false);
        }
        /// <summary>
        /// 点击事件
        /// </summary>
        /// <param name="id"></param>
        private void buttonControlEx_ButtonClick(string id)
        {
            // Any id other than "ok" counts as cancel, which drops all pending changes without
            // touching broadTemplate.
            switch (id)
            {
                // OK is refused while the open edit holds an invalid name, so the dialog stays
                // open until the name is corrected.
                case "ok":
                    //先失去编辑状态，
                    if (!AllEditText(false))
                        return;

                    // isChange decides whether SaveBroadTemplate is called; it becomes true only
                    // when a pending change matched something in broadTemplate or a category was
                    // added.
                    bool isChange = false;
                    // When the loaded category list is null, none of the pending changes are
                    // applied, additions included.
                    if (broadTemplate.BroadTemplateCategoryList != null)
                    {
                        //需要删除
                        foreach (string deleteId in delCategoryIDList)
                        {
                            // An index loop lets matches be removed in place. Example: with
                            // [A,B,C] and B deleted at i=1, RemoveAt shifts C to index 1, and i--
                            // makes the next pass re-check index 1 so C is not skipped.
                            for (int i = 0; i < broadTemplate.BroadTemplateCategoryList.Count; i++)
                            {
                                if (broadTemplate.BroadTemplateCategoryList[i].CategoryID == deleteId)
                                {
                                    //移除子集
                                    broadTemplate.BroadTemplateCategoryList[i].BroadTemplatePlanList.Clear();
                                    //再移除目录
                                    broadTemplate.BroadTemplateCategoryList.RemoveAt(i);
                                    isChange = true;
                                    i--;
                                }
                            }
                        }

                        //删除模板
                        foreach (string deleteCategoryId in delTemplateDict.Keys)
                        {
                            // Template deletions are matched first by parent category ID, then by
                            // template ID within that category's plan list; the same i-- step
                            // keeps the index right after each RemoveAt.
                            foreach (BroadTemplateCategory category in broadTemplate.BroadTemplateCategoryList)
                            {
                                if (category.CategoryID == deleteCategoryId)
                                {
                                    List<BroadTemplatePlan> templateList = category.BroadTemplatePlanList;
                                    for (int i = 0; i < templateList.Count; i++)
                                    {
                                        if (delTemplateDict[deleteCategoryId].Contains(templateList[i].TemplateID))
                                        {
                                            templateList.RemoveAt(i);
                                            isChange = true;
                                            i--;
                                        }
                                    }
                                }
                            }
                        }

                        //修改名称
                        if (editTemplateNameDict.Count > 0 || editCategoryNameDict.Count > 0)
                        {
                            // Renames run after deletions, so a rename recorded for a removed
                            // category or template finds nothing to apply. Example: renaming
                            // category c1 to Y stores editCategoryNameDict[c1]=Y, and here c1's
                            // CategoryName becomes Y.
                            foreach (BroadTemplateCategory category in broadTemplate.BroadTemplateCategoryList)
                            {
                                //修改目录名称
                                if (editCategoryNameDict.ContainsKey(category.CategoryID))
                                {
                                    isChange = true;
                                    category.CategoryName = editCategoryNameDict[category.CategoryID];
                                }

                                // Template renames are grouped by parent category ID, so a
                                // category with no renamed templates is skipped.
                                if (!editTemplateNameDict.ContainsKey(category.CategoryID))
                                {
                                    continue;
                                }
                                Dictionary<string, string> templateEditDict = editTemplateNameDict[category.CategoryID];
                                foreach (BroadTemplatePlan plan in category.BroadTemplatePlanList)
                                {
                                    if (!templateEditDict.ContainsKey(plan.TemplateID))
                                    {
                                        continue;
                                    }
                                    plan.TemplateName = templateEditDict[plan.TemplateID];
                                    isChange = true;
                                }
                            }
                        }

                        //增加
                        foreach (string addId in addCategoryDict.Keys)
                        {
                            // New categories start with an empty plan list and the current user's
                            // ID; their IDs are the GUIDs given to rows created by the add button.
                            isChange = true;
                            //增加目录
                            BroadTemplateCategory pbtc = new BroadTemplateCategory()
                            {
                                CategoryID = addId,
                                CategoryName = addCategoryDict[addId],
                                BroadTemplatePlanList = new List<BroadTemplatePlan>(),
                                UserID = Authentication.UniqueID
                            };
                            //添加到集合里
                            broadTemplate.BroadTemplateCategoryList.Add(pbtc);
                        }
                    }

                    // Saving happens only when something changed, but the upload call and closing
                    // with OK happen after every accepted OK.
                    if (isChange)
                        BroadDataHelper.Intance.SaveBroadTemplate();
                    // Clear runs before closing; it empties the pending collections and detaches
                    // the handlers, so the table and buttons stop reacting afterwards.
                    Clear();
                    DataInterface.UpDownFile.Intance.UpLoadNew3BroadSync();
                    DialogResult = DialogResult.OK;
                    break;
                default:
                    Clear();
                    DialogResult = DialogResult.Cancel;
                    break;
            }
        }

        /// <summary>
        /// bottom is the y coordinate of the button row. Buttons are 60x24 and spaced 10 apart
        /// starting at x=10: with isHasAdd, add is at 10, edit at 80 and delete at 150; without it,
        /// edit is at 10 and delete at 80.
        /// </summary>
        private void IniButton(int bottom)
        {
            #region 初始化button按钮
            int left = 10;
            if (isHasAdd)
            {
                //添加
                btnAdd = new ButtonControl();
                btnAdd.ID = "add";
                btnAdd.Caption = "添加";
                btnAdd.BackImage = ImageIconManager.Statcal_Btn_Image;
                btnAdd.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
                btnAdd.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
                btnAdd.Location = new System.Drawing.Point(left, bottom);
                btnAdd.Size = new System.Drawing.Size(60, 24);
                // All three buttons share btnEdit_ButtonClick, which tells them apart by the ID
                // strings set here.
                btnAdd.ButtonClick += new ButtonControl.ButtonClickHandler(btnEdit_ButtonClick);
                Controls.Add(btnAdd);

                left = btnAdd.Right + 10;
            }
            //修改
            btnEdit = new ButtonControl();
            btnEdit.ID = "edit";
            btnEdit.Caption = "修改";
            btnEdit.BackImage = ImageIconManager.Statcal_Btn_Image;
            btnEdit.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
            btnEdit.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
            btnEdit.Location = new System.Drawing.Point(left, bottom);
            btnEdit.Size = new System.Drawing.Size(60, 24);
            btnEdit.ButtonClick += new ButtonControl.ButtonClickHandler(btnEdit_ButtonClick);
            Controls.Add(btnEdit);
            //删除
            btnDelete = new ButtonControl();
            btnDelete.ID = "delete";
            btnDelete.Caption = "删除";
            btnDelete.BackImage = ImageIconManager.Statcal_Btn_Image;
            btnDelete.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
            btnDelete.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
            btnDelete.Location = new System.Drawing.Point(btnEdit.Right + 10, bottom);
            btnDelete.Size = new System.Drawing.Size(60, 24);
            btnDelete.ButtonClick += new ButtonControl.ButtonClickHandler(btnEdit_ButtonClick);
            Controls.Add(btnDelete);
            #endregion
        }


        /// <summary>
        /// 添加，编辑，删除按钮的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEdit_ButtonClick(object sender, MouseEventArgs e)
        {
            ButtonExChart btnEx = sender as ButtonExChart;
            // Every action, add included, needs a selected row; without one, any open edit is
            // committed and nothing else happens.
            if (tableControl.DataSource.SelectedRow == null)
            {
                AllEditText(false);
                return;
            }
            GarmeRia row = tableControl.DataSource.SelectedRow;
            switch (btnEx.ID)
            {
                case "add"://添加

                    //先失去编辑状态
                    bool isSuccess = AllEditText(false);
                    // A new row is added only after the current edit commits, so the earlier row's
                    // name is recorded first.
                    if (isSuccess)
                    {
                        //添加一行
                       GarmeRia newRow= tableControl.NewRow();
                       // New rows are always Level 1 categories with a fresh GUID as Kid and a
                       // null CellValue; AllEditText later uses that null to recognize the row as
                       // new and record it in addCategoryDict.
                       newRow.CellList[0].TreeNode = new Data.DataCore.Analysis.Entity.BlockEntityBase() { Kid = Guid.NewGuid().ToString(), IsCatalog = true };
                       newRow.CellList[0].Level = 1;

                       tableControl.DataSource.Rows.Add(newRow);
                       tableControl.UpdateTable();

                       // The new row is selected and editing is switched on, so its name can be
                       // typed straight away.
                       tableControl.DataSource.SelectedRow = newRow;
                       tableControl.Update();

                       AllEditText(true); 
                    }
                    break;
                case "edit"://编辑

                    bool isPass = true;
                    // A null cell value is treated as empty so that Trim cannot throw.
                    string blockName = (row.CellList[0].CellValue ?? "").Trim();
                    //不能修改
                    if (string.IsNullOrEmpty(row.CellList[0].TreeNode.KPid) && (blockName == "我的模板" || blockName == "我的关注"))
                    {
                        // Only top-level rows (no parent ID) with these two reserved names are
                        // protected from renaming.
                        isPass = false;
                    }
                    if (!isPass)
                    {
                        MessageHelper.MessageShow("提示", "【" + blockName + "】不能修改！");
                        return;
                    }
                    //进入编辑状态
                    AllEditText(true);
                    break;
                case "delete":
                    //先失去编辑状态
                    bool isSuccess1 = AllEditText(false);
                    //不能删除
                    string promptName = row.CellList[0].CellValue;
                    // A failed commit here means the open row has an invalid name. Editing is
                    // switched off, and if that row was never named it is removed and the first
                    // remaining row, if any, is selected. A named row whose edit was rejected is
                    // left as it is.
                    if (!isSuccess1)
                    {
                        tableControl.IsAllowEditText = false;
                        if (string.IsNullOrEmpty(promptName))
                        {
                            tableControl.DataSource.Rows.Remove(row);
                            if (tableControl.DataSource.Rows.Count > 0)
                            {
                                tableControl.DataSource.SelectedRow = tableControl.DataSource.Rows[0];
                            }
                            tableControl.UpdateTable();
                        }
                    }
                    else if (promptName == "我的模板" || promptName == "我的关注")
                    {
                        // Reserved names block deletion at any level, unlike the rename check,
                        // which looks only at top-level rows.
                        MessageHelper.MessageShow("提示", "【" + promptName + "】不能删除！");
                    }
                    else
                    {
                        string str = row.CellList[0].TreeNode.IsCatalog ? "确定要删除目录【" + promptName + "】吗？" : "确定要删除模板【" + promptName + "】吗？";
                        // Cancelling the confirmation leaves the row and all pending collections
                        // unchanged.
                        if (MessageHelper.MessageShow("提示", str, ButtonControlExChart.ButtonType.OKANDCANCEL) != DialogResult.OK)
                            return;

                        //进行删除操作
                        if (row.CellList[0].TreeNode.IsCatalog)
                        {
                            // A category still in addCategoryDict was never saved, so removing it
                            // there is enough; only categories that already existed go to
                            // delCategoryIDList.
                            if (!addCategoryDict.Remove(row.CellList[0].TreeNode.Kid))
                                delCategoryIDList.Add(row.CellList[0].TreeNode.Kid);
                        }
                        else
                        {
                            // Template deletions are grouped under the parent category ID held in
                            // KPid, and the list is created on the first deletion for that parent.
                            string blockId = row.CellList[0].TreeNode.KPid;
                            if (delTemplateDict.ContainsKey(blockId))
                                delTemplateDict[blockId].Add(row.CellList[0].TreeNode.Kid);
                            else
                                delTemplateDict[blockId] = new List<string> { row.CellList[0].TreeNode.Kid };
                        }

                        // Child template rows leave the table together with their category; the
                        // pending category delete covers them, since OK clears its plan list
                        // before removing it.
                        if (row.CellList[0].IsHasChild)
                        {
                            //移除子集
                            try
                            {
                                foreach (GarmeRia childRow in row.CellList[0].ChildRowList)
                                {
                                    tableControl.DataSource.Rows.Remove(childRow);
                                }
                                row.CellList[0].ChildRowList.Clear();
                            }
                            catch (Exception ex) {
                                string errorMessage = ex.Message;
                            }
                        }
                        tableControl.DataSource.Rows.Remove(row);
                        tableControl.UpdateTable();
                    }



                    break;
                // Unknown IDs do nothing.
                default: return;
            }



        }

        #endregion

        #region
        /// <summary>
        /// 释放
        /// </summary>
        private void Clear()
        {
            // Pending collections are emptied and each handler attached in the constructor and
            // IniButton is detached; removing with a new delegate works because delegates for the
            // same method and target compare equal.
            try
            {
                addCategoryDict.Clear();
                delCategoryIDList.Clear();
                delTemplateDict.Clear();
                editTemplateNameDict.Clear();
                editCategoryNameDict.Clear();

                this.MouseDown -= new MouseEventHandler(buttonControlEx_MouseDownEvent);
                buttonControlEx.ButtonClick -= new ButtonControlEx.ButtonCLickHandler(buttonControlEx_ButtonClick);

                buttonControlEx.MouseDownEvent -= new EventHandler(buttonControlEx_MouseDownEvent);

                tableControl.EditTextForBlockTreeColumn -= new TableControl.EditTextForBlockTreeColumnHandler(tableControl_EditTextForBlockTreeColumn);

                // btnAdd exists only when isHasAdd is true, so its handler is detached only then.
                if (isHasAdd)
                    btnAdd.ButtonClick -= new ButtonControl.ButtonClickHandler(btnEdit_ButtonClick);
                btnEdit.ButtonClick -= new ButtonControl.ButtonClickHandler(btnEdit_ButtonClick);
                btnDelete.ButtonClick -= new ButtonControl.ButtonClickHandler(btnEdit_ButtonClick);

            }
            catch (Exception exp)
            {
                Global.LogUtility.LogTableMessage("释放：" + exp.Message + exp.StackTrace);
            }
        }
        /// <summary>
        /// 所有的文本处理
        /// </summary>
        /// <param name="isAllow">true:可编辑状态  false:暗示编辑状态</param>
        /// <returns>true可编辑状态</returns>
        private bool AllEditText(bool isAllow)
        {
            // Passing true only switches editing on and returns true; the commit work happens only
            // when false is passed.
            if (isAllow)
                tableControl.IsAllowEditText = isAllow;
            else
            {
                // With no edit open there is nothing to commit, so the call reports success.
                if (!tableControl.IsAllowEditText)
                    return true;

                GarmeRia row = tableControl.DataSource.SelectedRow;
                string id = row.CellList[0].TreeNode.Kid;
                string parentId = row.CellList[0].TreeNode.KPid;
                if (row != null)
                {
                    // A name is rejected when it is empty or when IsExist reports it for this
                    // row's ID; both cases keep editing on and return false so callers can stop.
                    if (string.IsNullOrEmpty(tableControl.EditTextForBlockTreeCol))
                    {
                        MessageHelper.MessageShow("提示", "名称不能为空,请输入！");
                        return false;
                    }
                    else
                    {
                        if (BroadDataHelper.Intance.IsExist(id, tableControl.EditTextForBlockTreeCol))
                        {
                            MessageHelper.MessageShow("提示", "名称重复,请修改！");
                            return false;
                        }
                    }
                }

                //表格失去焦点,生成语句名称
                bool isInit = row.CellList[0].CellValue == null;
                // Nothing is recorded when the trimmed old name equals the typed text. Example:
                // renaming existing category c1 from "A" to "B" writes
                // editCategoryNameDict[c1]="B"; renaming a category added in this session updates
                // addCategoryDict instead, so it is created once with its final name.
                if (isInit || row.CellList[0].CellValue.Trim() != tableControl.EditTextForBlockTreeCol)
                {
                    row.CellList[0].CellValue = tableControl.EditTextForBlockTreeCol;

                    // A category row with no previous value was made by the add button, so it goes
                    // to addCategoryDict rather than the rename collection.
                    if (row.CellList[0].TreeNode.IsCatalog)
                    {
                        if (isInit)
                            addCategoryDict[id] = tableControl.EditTextForBlockTreeCol;
                        else
                        {
                            //先要监测dic_Add目录的集合里有没有增加的
                            if (addCategoryDict.ContainsKey(id))
                                addCategoryDict[id] = tableControl.EditTextForBlockTreeCol;
                            else
                                editCategoryNameDict[id] = tableControl.EditTextForBlockTreeCol;
                        }
                    }
                    else
                    {
                        //修改模板
                        if (editTemplateNameDict.ContainsKey(parentId))
                            editTemplateNameDict[parentId][id] = tableControl.EditTextForBlockTreeCol;
                        else
                        {
                            // Template renames are keyed by parent category ID and then template
                            // ID, matching how OK looks them up.
                            Dictionary<string, string> templateNameDict = new Dictionary<string, string>();
                            templateNameDict.Add(id, tableControl.EditTextForBlockTreeCol);
                            editTemplateNameDict[parentId] = templateNameDict;
                        }
                    }

                }
                // Editing is switched off only after a successful commit.
                tableControl.IsAllowEditText = false;
            }
            return true;
        }


        /// <summary>
        /// 获取数据
        /// </summary>
        private void GetData()
        {
            try
            {
                // The loaded object is kept in broadTemplate; OK edits it in place before saving,
                // and SelectedTemplateCategory searches it.
                broadTemplate = BroadDataHelper.Intance.GetBroadTemplate();

                // With no categories the table is left empty and UpdateTable is not called.
                if (broadTemplate.BroadTemplateCategoryList == null || broadTemplate.BroadTemplateCategoryList.Count == 0)
                    return;

                foreach (BroadTemplateCategory bc in broadTemplate.BroadTemplateCategoryList)
                {
                    // The category named 我的关注 is never shown, so it cannot be renamed or deleted
                    // from this form.
                    if (bc.CategoryName == "我的关注")
                    {
                        continue;
                    }

                    GarmeRia row = tableControl.NewRow();
                    row.CellList[0].CellValue = bc.CategoryName;
                    // Category rows use CategoryID as Kid and have no KPid, which marks them as
                    // top-level for the rename check.
                    row.CellList[0].TreeNode = new Data.DataCore.Analysis.Entity.BlockEntityBase() { IsCatalog = true, Kid = bc.CategoryID };
                    if (row.CellList[0].ChildRowList == null)
                        row.CellList[0].ChildRowList = new List<GarmeRia>();
                    // Categories start collapsed, matching the hidden template rows added below
                    // them.
                    row.CellList[0].IsExpand = false;

                    row.CellList[0].Level = 1;
                    tableControl.DataSource.Rows.Add(row);

                    //不用加载板块具体的模板
                    if (!isLoadTemplate)
                    {
                        continue;
                    }

                    if (bc.BroadTemplatePlanList == null || bc.BroadTemplatePlanList.Count == 0)
                    {
                        continue;
                    }

                    //有模板
                    foreach (BroadTemplatePlan btp in bc.BroadTemplatePlanList)
                    {
                        GarmeRia childRow = tableControl.NewRow();
                        childRow.CellList[0].CellValue = btp.TemplateName;
                        // Template rows carry the parent's category ID in KPid, which deletion and
                        // renaming use to group them by category.
                        childRow.CellList[0].TreeNode = new Data.DataCore.Analysis.Entity.BlockEntityBase() { Kid = btp.TemplateID, KPid = row.CellList[0].TreeNode.Kid };
                        childRow.CellList[0].Level = 2;
                        childRow.Visible = false;//隐藏
                        row.CellList[0].ChildRowList.Add(childRow);

                        // Each template row is added both to the table and to its parent's
                        // ChildRowList; the delete action uses that list to remove them together.
                        tableControl.DataSource.Rows.Add(childRow);

                    }

                }
                tableControl.UpdateTable();
                
            }
            catch (Exception e)
            {
                // Load failures are only logged, so the constructor still finishes and the form
                // opens.
                Global.LogUtility.LogTableMessage("选股器-模板管理-getgata：" + e.Message + e.StackTrace);

            }
        }

        #endregion

        #region 属性

        /// <summary>
        /// 当前选中的目录模板
        /// </summary>
        public BroadTemplateCategory SelectedTemplateCategory
        {
            get
            {
                // Returns the category whose CategoryID equals the selected row's Kid. It returns
                // null when nothing is selected or no category matches, for example a category row
                // added in this session before OK.
                if (tableControl.DataSource.SelectedRow == null)
                    return null;

                foreach (BroadTemplateCategory category in broadTemplate.BroadTemplateCategoryList)
                {
                    if (category.CategoryID != tableControl.DataSource.SelectedRow.CellList[0].TreeNode.Kid)
                        continue;

                    return category;
                }
                return null;
            }
        }

        #endregion

        #region 窗体设计器生成的代码

        /// <summary>
        /// 必需的设计器变量
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal; the base form then does
            // its own cleanup.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets a 337x358 client area, centred on screen, with the maximize and minimize boxes
        /// disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(337, 358);
            this.Name = "BoradTemplateManageForm";
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "模板管理";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
