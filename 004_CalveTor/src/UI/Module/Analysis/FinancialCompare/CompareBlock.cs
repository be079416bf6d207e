/*
 * Keeps a checkable list of securities for a financial comparison view and reports changes to
 * subscribers through three events. The list holds stocks or brokers, depending on the browser
 * type. Codes added here are held twice: in a dictionary keyed by code, and as list items whose
 * Name is that code. Securities arrive from a picker dialog opened by the search box's button,
 * from the search assistant, or from AddStockEntityList. Checked additions raise AddStock and then
 * ItemSort with the checked codes in list order, while unchecking, deleting or clearing raises
 * DeleteStock. After each change the list control, the tri-state "select all" box and the count
 * label are refreshed.
 */
using EmAppBase;
using EmBlockMag.BlockDetails;
using EmBlockMag.Comm;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.SearchControl;
using EmSecuAsst.Data;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

namespace CalveTor.UI.Module.Analysis.FinancialCompare
{
    /// <summary>
    /// Child charts are created and added to Charts in the constructor and positioned in
    /// OnSizeChanged; the search assistant is not among them and is handled separately.
    /// </summary>
    public class CompareBlock : ChartBase
    {
        #region 声明变量

        public delegate void DeleteStockHandler(List<string> delStockCodeList);

        /// <summary>
        /// Carries the codes that were unchecked, deleted or cleared, whether or not they were
        /// checked before.
        /// </summary>
        public event DeleteStockHandler DeleteStock;

        public delegate void AddStockHandler(List<StockEntity> addStockList, bool isBatchAdd);

        /// <summary>
        /// Carries only the entities that became checked. isBatchAdd is true only for a
        /// picker-dialog import.
        /// </summary>
        public event AddStockHandler AddStock;

        public delegate void ItemSortHandler(List<string> sortedCodeList);

        /// <summary>
        /// Receives the codes of checked items in their current list order; it is raised after
        /// every AddStock and when the list is reordered.
        /// </summary>
        public event ItemSortHandler ItemSort;

        LableChart lableChart;

        CheckBoxExChart checkBox;

        ButtonExChart button;

        ListControlChart listChart;

        SearchTextBoxChart searchChart;

        /// <summary>
        /// Sits over the search box and is never added to Charts, so this class positions it, shows
        /// or hides its text box and disposes it itself.
        /// </summary>
        NewSearchTextBoxControl secuAsst;

        /// <summary>
        /// Shared with listChart by reference through each listChart.ItemList assignment. It can
        /// stay null until the first add.
        /// </summary>
        List<Item> itemList = null;

        LableChart lblCount;

	    /// <summary>
	    /// 股票池最大数量
	    /// </summary>
        private const int MaxCount = 50;

        BrowserType browserType;

        /// <summary>
        /// Maps stock code to entity and is the duplicate test for every add path.
        /// </summary>
        Dictionary<string, StockEntity> stockDict = null;

        #endregion

        #region 股票字典

        public Dictionary<string,StockEntity> StockDict
        {
            get
            {
                return this.stockDict;
            }
            set
            {
                
                // Assigning null keeps or creates an instance and empties it rather than nulling
                // the field, so later adds and lookups still have a dictionary. The item list is
                // not touched here.
                if(value == null)
                {
                    if (this.stockDict == null)
                        this.stockDict = new Dictionary<string, StockEntity>();
                    else
                        this.stockDict.Clear();
                    return;
                }

                // A non-null value is stored by reference, so the caller and this block share one
                // dictionary.
                this.stockDict = value;
            }
        }

        #endregion 

        #region 列表项目

        public List<Item> ItemList
        {
            get
            {
                return itemList;
            }
            set
            {
                // Null is replaced by an empty list. The list control, the select-all state and
                // the "N total" label are all resynced from the new list.
                if (value == null)
                    itemList = new List<Item>();
                else
                    itemList = value;
                listChart.ItemList = ItemList;
                IsAllChecked();

                lblCount.Text = "共" + itemList.Count + "个";
            }
        }

        #endregion 列表项目

        #region 构造方法

        public CompareBlock(Control parentCon, BrowserType broType)
        {
            ParentControl = parentCon;
            this.browserType = broType;
            // The browser type chooses broker captions or stock captions here and again for the
            // search hint.
            string str = this.browserType == BrowserType.BrokerFinancialCompare ? "券商列表" : "股票列表";
            lableChart = new LableChart(ParentControl) { Text = str };
            lableChart.Background = BrushManager.Brush_235_235_235;
            Charts.Add(lableChart);

            checkBox = new CheckBoxExChart(ParentControl) { Caption = "全选" };
            checkBox.BackColorBrush = BrushManager.Brush_235_235_235;
            checkBox.CheckBoxCheckedChanged += CheckBox_CheckBoxCheckedChanged;
            Charts.Add(checkBox);

            button = new ButtonExChart(ParentControl) { Caption = "清空" };
            button.BackgourndBrush = BrushManager.Brush_235_235_235;
            button.BackImage = ImageIconManager.Clear_Image;
            button.MouseHoverImage = ImageIconManager.Clear_Image_hover;
            button.MouseClickImage = ImageIconManager.Clear_Image_click;
            button.ButtonClick += Button_ButtonClick;
            Charts.Add(button);

            lblCount = new LableChart(ParentControl) { Text = "共0个" };
            lblCount.Background = BrushManager.Brush_235_235_235;
            Charts.Add(lblCount);

            listChart = new ListControlChart(ParentControl);
            listChart.ListBoxsType = ListControlChart.ListBoxType.CheckBox;
            listChart.CheckedChanged += ListChart_CheckedChanged;
            listChart.DeleteItem += ListChart_DeleteItem;
            listChart.SortEnevt += ListChart_SortEnevt;
            // The list shows more, delete, top-most and move-up buttons. Deletions come back
            // through DeleteItem and reorders through SortEnevt.
            listChart.IsHasMoreButton = true;
            listChart.IsShowDeleteButton = true;
            listChart.IsShowTopMostButton = true;
            listChart.IsShowToUpButton = true;
            Charts.Add(listChart);

            string btnText = browserType == BrowserType.BrokerFinancialCompare ? "输入券商名称或代码添加券商" : "输入股票名称或代码添加股票";
  
            searchChart = new SearchTextBoxChart(ParentControl) { Context = btnText };
            searchChart.ImageArthon = SearchTextBoxChart.ImagePostion.Left;
            searchChart.IsHasButton = true;
            searchChart.MouseDownClick += SearchChart_MouseDownClick;
            Charts.Add(searchChart);
            // Created with its text box hidden; HideSecuAsst shows it while the mouse is over the
            // search area, and picks arrive through AddBlockEvent.
            secuAsst = new NewSearchTextBoxControl(this.ParentControl, browserType);
            secuAsst.ContentType = SearchContentType.Custom;
            secuAsst.TextBoxVisible = false;
            secuAsst.AddBlockEvent += SecuAsst_AddBlockEvent;
        }

        #endregion

        #region SearchChart 鼠标单击事件

        private void SearchChart_MouseDownClick(Point location)
        {
            // Only a press inside the search box's button opens the picker; any other press is
            // ignored here.
            if (searchChart.BtnRect.Contains(location))
            {
                // The codes already in the dictionary are passed to the dialog's constructor.
                List<string> lstSelectedStocks = new List<string>();
                if (stockDict != null)
                {
                    foreach (string item in stockDict.Keys)
                    {
                        lstSelectedStocks.Add(item);
                    }
                }
                ImportByManual frm = new ImportByManual(lstSelectedStocks);
                frm.Text = "选择股票";
                frm.OImportByManualControl.MaxAddBlockElementCount = MaxCount;
                // FinancialCompare limits the dialog to the A-share and GEM categories.
                // BrokerFinancialCompare limits it to the broker category and a broker search
                // type. Other browser types keep the dialog's defaults.
                if (browserType == BrowserType.FinancialCompare)
                {
                    frm.OImportByManualControl.LstBlockTreeListCategoryCodes = new List<BlockTreeListCategory> {
                        BlockTreeListCategory.SHANGHAI_A_STOCK,
                        BlockTreeListCategory.SHENZHEN_A_STOCK,
                        BlockTreeListCategory.GEM_STOCK };

                }
                else if (browserType == BrowserType.BrokerFinancialCompare)
                {
                    frm.OImportByManualControl.EmLoadAllCustomerBkTree = false;
                    frm.OImportByManualControl.LstBlockTreeListCategoryCodes = new List<BlockTreeListCategory> { BlockTreeListCategory.SHENZHEN_QUASH};
                    frm.OImportByManualControl.SecuShowParams.SearchType = SecuAsstSearchType.QS;
                }
                // The list changes only when the dialog returns OK with a non-null view;
                // cancelling leaves both collections untouched.
                if (frm.ShowDialog() == DialogResult.OK && frm.OImportByManualControl.CurrentSectorView != null)
                {
                    DataTable dtData = frm.OImportByManualControl.CurrentSectorView.ToTable();
                    // An import replaces the whole set rather than merging into it: the dictionary
                    // and items are emptied, then rebuilt from the dialog's table.
                    if (stockDict != null && stockDict.Count > 0)
                        stockDict.Clear();
                    if (this.itemList == null) this.itemList = new List<Item>();
                    if (this.itemList.Count > 0)
                        this.itemList.Clear();
                    var list = new List<StockEntity>();
                    // Columns are read by position: 0 is the code, 1 the name, 2 the publish code
                    // and 3 the category code. A value in column 2 or 3 that does not parse as an
                    // integer leaves that property unset.
                    foreach (DataRow row in dtData.Rows)
                    {
                        string stockCode = row[0].ToString();
                        string stockName = row[1].ToString();
                        var stockEntity = new StockEntity
                        {
                            StockCode = stockCode,
                            StockName = stockName
                        };
                        int publishType = 0;
                        if(int.TryParse(row[2].ToString(), out publishType))
                        {
                            stockEntity.PublishCode = publishType;
                        }
                        int categoryType = 0;
                        if(int.TryParse(row[3].ToString(), out categoryType))
                        {
                            stockEntity.CategoryCode = categoryType;
                        }
                        // A code repeated in the table is added once, because AddStockEntity
                        // rejects codes already present.
                        var isAdd = AddStockEntity(stockEntity);
                        if (isAdd)
                            list.Add(stockEntity);
                    }
                    listChart.ItemList = itemList;
                    IsAllChecked();
                    // Reported as a batch add; the list holds every newly added entity, and each
                    // one enters checked.
                    AddStockEvent(list, true);
                }
                // The dialog is disposed whether or not it returned OK.
                frm.Dispose();
                frm = null;
            }
        }
        #endregion SearchChart 鼠标单击事件

        private void SecuAsst_AddBlockEvent(StockEntity stockEntity)
        {
            // The cap is checked before adding. With 50 items present, a 51st pick is refused with
            // a message, whether or not it is a duplicate.
            if (itemList != null && itemList.Count >= MaxCount)
            {
                MessageHelper.MessageShow("提示", "最多支持" + MaxCount + "只股票！");
                return;
            }
            var isAdd = AddStockEntity(stockEntity);
            // A duplicate code is dropped silently, with no refresh and no event.
            if (!isAdd)
                return;
            listChart.ItemList = itemList;
            IsAllChecked();
            AddStockEvent(new List<StockEntity> { stockEntity }, false);
        }

        /// <summary>
        /// Select-all handler. Checking marks every unchecked item and collects its entity from the
        /// dictionary. Unchecking clears every checked item and collects its code. Example: three
        /// items, one unchecked; checking all yields an add list with that one entity and an empty
        /// delete list.
        /// </summary>
        private void CheckBox_CheckBoxCheckedChanged(string id, bool isChecked)
        {
            if (itemList == null)
                return;
            var addList = new List<StockEntity>();
            var delList = new List<string>();
            itemList.ForEach(t =>
            {
                if (isChecked)
                {
                    if (!t.Checked)
                    {
                        t.Checked = isChecked;
                        addList.Add(stockDict[t.Name]);
                    }
                }
                else
                {
                    if (!isChecked)
                    {
                        if (t.Checked)
                        {
                            t.Checked = isChecked;
                            delList.Add(t.Name);
                        }
                    }
                }
            });
            // The list redraws only when some item actually changed. Deletions are reported before
            // additions.
            if (addList.Count > 0 || delList.Count > 0)
                listChart.Refresh();
            if (delList.Count > 0)
                DelStockEvent(delList);
            if (addList.Count > 0)
                AddStockEvent(addList, false);
        }

        /// <summary>
        /// A single item was toggled. Checking reports its entity as an add. Unchecking clears the
        /// select-all box and reports the code as a deletion. Either way the tri-state is then
        /// recomputed.
        /// </summary>
        private void ListChart_CheckedChanged(Item item)
        {
            if (item.Checked)
            {
                AddStockEvent(new List<StockEntity> { stockDict[item.Name] }, false);
            }
            else
            {
                checkBox.IsChecked = false;
                DelStockEvent(new List<string> { item.Name });
            }

            IsAllChecked();
        }

        /// <summary>
        /// Deleted codes leave the dictionary, so they can be added again later. DeleteStock gets
        /// every deleted code, checked or not. The item list itself is not edited here.
        /// </summary>
        private void ListChart_DeleteItem(List<Item> delItemList)
        {
            if (stockDict == null || delItemList == null)
                return;
            var delList = new List<string>();
            delItemList.ForEach(t =>
            {
                delList.Add(t.Name);
                stockDict.Remove(t.Name);
            });
            DelStockEvent(delList);
        }

        private void ListChart_SortEnevt()
        {
            // Only checked items are sent, in display order. The capacity is sized to the whole
            // list.
            var stockList = new List<string>(itemList.Count);
            itemList.ForEach(t => { if (t.Checked) stockList.Add(t.Name); });
            ItemSort?.Invoke(stockList);
        }

        private void Button_ButtonClick(object sender, MouseEventArgs e)
        {
            ClearAll();
        }

        /// <summary>
        /// 清空
        /// </summary>
        private void ClearAll()
        {
            // Unlike Clear, this removes every item from both the dictionary and the list, then
            // reports all codes as deleted and resets the select-all box to unchecked.
            if (itemList == null) itemList = new List<Item>();
            var delCodeList = new List<string>();
            itemList.ForEach(t =>
            {
                stockDict.Remove(t.Name);
                delCodeList.Add(t.Name);
            });
            itemList.Clear();
            // Releases the emptied list's spare capacity; the same instance stays shared with
            // listChart.
            itemList.TrimExcess();
            listChart.ItemList = itemList;
            DelStockEvent(delCodeList);
            checkBox.IsChecked = false;
            checkBox.IsHalfChecked = false; 
        }

        /// <summary>
        /// Returns false and changes nothing when the code is already present. Otherwise it stores
        /// the entity and appends a checked item whose Name is the code. It neither refreshes the
        /// list control nor raises events; callers do both.
        /// </summary>
        private bool AddStockEntity(StockEntity stockEntity)
        {
            if (stockDict == null)
                stockDict = new Dictionary<string, StockEntity>();
            if (stockDict.ContainsKey(stockEntity.StockCode))
                return false;
            stockDict[stockEntity.StockCode] = stockEntity;
            if (itemList == null)
                itemList = new List<Item>();

            itemList.Add(new Item{Checked = true,ItemText = stockEntity.StockName,Item_Type = Item.ItemType.Text,Name = stockEntity.StockCode});
            return true;
        }

        /// <summary>
        /// Sets the select-all box from the items. All checked gives checked, a mix gives
        /// half-checked, and none checked or an empty list gives unchecked. Example: two checked
        /// and one unchecked gives half-checked. Any exception is logged, not rethrown.
        /// </summary>
        private void IsAllChecked()
        {
            try
            {
                bool isHasChecked = false;
                bool isHasNoChecked = false;
                foreach (Item item in itemList)
                {
                    if (item.Checked)
                        isHasChecked = true;
                    else
                        isHasNoChecked = true;
                }
                // Half-checked is reset first, so only the mixed case leaves it set.
                checkBox.IsHalfChecked = false;
                if (isHasChecked)
                {
                    if (isHasNoChecked)
                    {
                        if (checkBox.IsChecked)
                            checkBox.IsChecked = false;
                        checkBox.IsHalfChecked = true;
                    }
                    else
                    {
                        if (!checkBox.IsChecked)
                            checkBox.IsChecked = true;
                    }
                }
                else
                {
                    if (checkBox.IsChecked)
                        checkBox.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("财务纵比："+ex.Message + ex.StackTrace);
            }

        }

        private void AddStockEvent(List<StockEntity> stockList, bool isBatchAdd)
        {
            // The label counts all items, checked or not. After AddStock, ItemSort follows, so
            // subscribers always get the current order after an add.
            lblCount.Text = "共" + itemList.Count + "个";
            AddStock?.Invoke(stockList, isBatchAdd);
            ListChart_SortEnevt();
        }

        private void DelStockEvent(List<string> delStockList)
        {
            // The count is read from the item list as it stands, so Clear reports an unchanged
            // count.
            lblCount.Text = "共" + itemList.Count + "个";
            DeleteStock?.Invoke(delStockList);
        }

        /// <summary>
        /// 判断鼠标的位置
        /// </summary>
        /// <param name="location"></param>
        public void HideSecuAsst(Point location)
        {
            // The hover area starts at the search box's left edge and is the box's width less the
            // button's width. Inside it the assistant's text box is shown; outside it the text box
            // is hidden.
            Rectangle rectSearch = new Rectangle(searchChart.Left, searchChart.Top, searchChart.Width - searchChart.BtnRect.Width, searchChart.Height);
            if (rectSearch.Contains(location))
                secuAsst.TextBoxVisible = true;
            else
            {
                if (secuAsst.TextBoxVisible)
                    secuAsst.TextBoxVisible = false;
            }
        }

        /// <summary>
        /// Adds every entity whose code is not yet present. Only codes also found in
        /// stockEntityList start checked and are reported; the dictionary is used only as a set.
        /// Example: all is A, B, C; the checked list is B; C already exists. Then A is added
        /// unchecked, B is added checked, C is skipped, and AddStock receives only B. The cap is
        /// not checked here.
        /// </summary>
        public void AddStockEntityList(List<StockEntity> allList, List<StockEntity> stockEntityList)
        {
            if (allList == null || allList.Count == 0)
                return;
            var dict = new Dictionary<string, int>();
            if (stockEntityList != null)
                foreach (var item in stockEntityList)
                {
                    dict[item.StockCode] = 0;
                }
            var addStockList = new List<StockEntity>();

            allList.ForEach(t => {
                if (stockDict == null)
                    stockDict = new Dictionary<string, StockEntity>();
                if (!stockDict.ContainsKey(t.StockCode))
                {
                    stockDict[t.StockCode] = t;
                    if (itemList == null) itemList = new List<Item>();
                    var item = new Item { Checked = dict.ContainsKey(t.StockCode), ItemText = t.StockName, Item_Type = Item.ItemType.Text, Name = t.StockCode };
                    itemList.Add(item);
                    if (item.Checked)
                        addStockList.Add(t);
                }
            });
            listChart.ItemList = itemList;
            IsAllChecked();
            if (addStockList.Count > 0)
                AddStockEvent(addStockList,false);
        }

        /// <summary>
        /// Unchecks every item but keeps the items and the dictionary entries, then reports every
        /// code, checked or not, as deleted.
        /// </summary>
        public void Clear()
        {
            checkBox.IsChecked = false;
            checkBox.IsHalfChecked = false;
            List<string> delCodeList = new List<string > (); 
            if (itemList == null) itemList = new List<Item>();
            if (itemList.Count > 0)
            {
                itemList.ForEach(t => {
                    t.Checked = false;
                    delCodeList.Add(t.Name);
                });
            }

            listChart.ItemList = itemList;
            DelStockEvent(delCodeList);
        }
        #region 绘制背景
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            // Fills the whole area with the same grey the child charts use.
            graphics.FillRectangle(BrushManager.Brush_235_235_235, this.ClientRectangle);
        }
        #endregion

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            int d = DPIHelper.Instance.GetDPIValue(10); // 横向间距

            // Header row from left to right: title, select-all box, clear button and count label,
            // each gap DPI-scaled. Heights collapse to 0 when the block has no height.
            lableChart.ClientRectangle = new Rectangle(Left + d, Top + DPIHelper.Instance.GetDPIValue(2), DPIHelper.Instance.GetDPIValue(60), Height > 0 ? DPIHelper.Instance.GetDPIValue(22) : 0);
            checkBox.ClientRectangle = new Rectangle(lableChart.Right + d, lableChart.Top, DPIHelper.Instance.GetDPIValue(60), lableChart.Height);
            button.ClientRectangle = new Rectangle(checkBox.Right + d, lableChart.Top, DPIHelper.Instance.GetDPIValue(46), lableChart.Height);
            // The count label stretches from the clear button's right edge (plus the gap) to the
            // block's right edge.
            lblCount.ClientRectangle = new Rectangle(button.Right + d, lableChart.Top, Right - button.Right, lableChart.Height);
            // The search box is pinned to the bottom edge.
            searchChart.ClientRectangle = new Rectangle(Left, Bottom - DPIHelper.Instance.GetDPIValue(24), Width, Height > 0 ? DPIHelper.Instance.GetDPIValue(24) : 0);
            // The list fills the space below the header minus twice the search box height and 3
            // pixels. Example: height 300 with a search height of 24 gives 300 - 48 - 3 = 249.
            listChart.ClientRectangle = new Rectangle(Left, lableChart.Bottom + DPIHelper.Instance.GetDPIValue(2), Width,
                Height > 0 ? Height - searchChart.Height * 2 - 3 : 0);

            // The assistant sits inside the search box at a fixed, unscaled offset of 22 by 5. It
            // is narrower than the box by the scaled 42 pixels.
            secuAsst.Location = new Point(searchChart.Left + 22, searchChart.Top + 5);
            secuAsst.Size = new Size(searchChart.Width - DPIHelper.Instance.GetDPIValue(42), Height > 0 ? DPIHelper.Instance.GetDPIValue(24) : 0);
        }


        #region 销毁对象
        /// <summary>
        /// Clearing the three events drops every subscriber, so nothing is notified after disposal.
        /// The assistant is unhooked and disposed here because it is not part of Charts. Any
        /// failure is logged, not rethrown.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                base.Dispose();
                DeleteStock = null;
                AddStock = null;
                ItemSort = null;
                stockDict = null;
                lableChart = null;
                checkBox = null;
                button = null;
                listChart = null;
                searchChart = null;
                if (itemList != null)
                {
                    itemList.Clear();
                    itemList.TrimExcess();
                    itemList = null;
                }
                if (secuAsst != null)
                {
                    secuAsst.AddBlockEvent -= SecuAsst_AddBlockEvent;
                    secuAsst.Dispose();
                    secuAsst = null;
                }
                lblCount = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion
    }
}
