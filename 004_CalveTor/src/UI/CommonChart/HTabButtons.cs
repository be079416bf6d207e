/*
 * Draws and drives a horizontal button strip on top of HTab's item list, and gives every button
 * that carries an expand arrow its own dropdown menu. LayOut places the items from left to right
 * and hides those that no longer fit; for most browser kinds SetHideItem decides this. It then
 * rebuilds the overflow lists that the expand icon near the right edge opens. DrawBackground
 * paints every item except the last one, which is kept as the overflow slot, and it records which
 * items are hidden and where the expand icon's hit rectangle eRect lies. The mouse handlers read
 * that geometry and _mouseMoveIndex to decide what a press does: open a dropdown, raise
 * ButtonSelectChanged or ButtonClick, or show the overflow menu. Dropdown choices come out through
 * DropContextMenuSelectedItem, and most dropdowns are built lazily on first use and released in
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalveTor.UI.Base;
using System.Drawing;
using CalveTor.Global;
using CalveTor.UI.Controls.BC;
using System.Windows.Forms;
using CalveTor.UI.Module.Analysis.Table;
using System.Resources;

namespace CalveTor.UI.CommonChart
{
    /// <summary>
    /// HTab需要特殊处理的按钮集合
    /// </summary>
    class HtabButtons : HTab
    {
        /// <summary>
        /// 计算菜单被触发拥有子菜单项的item
        /// </summary>
        /// <param name="item"></param>
        public delegate void DropContextMenuSelectedItemHandler(Item item);
        /// <summary>
        /// 计算菜单触发时间
        /// </summary>
        public event DropContextMenuSelectedItemHandler DropContextMenuSelectedItem;

        /// <summary>
        /// Raised in place of all normal press handling while IsHasMengCeng is set. Handlers get
        /// the location taken from the mouse arguments.
        /// </summary>
        public delegate void GuideMouseDownHandler(Point location);
        public event GuideMouseDownHandler GuideMouseDown;

        /// <summary>
        /// Raised from OnMouseDown with the Id of the item under the pointer as soon as a pressable
        /// item body is hit. This happens for any mouse button, before ButtonClick is considered.
        /// </summary>
        public event HTab.SelectChangedHandle ButtonSelectChanged;
        /// <summary>
        /// Raised with an Id in three cases: a left press on a button; a choice of an untagged
        /// overflow entry; a ToolStrip entry that selects a different Id. CancelDataFilter,
        /// DeleteIndicator and delblock are held back while their flags are false.
        /// </summary>
        public event HTab.SelectChangedHandle ButtonClick;

        /// <summary>
        /// Rebuilt on every DrawBackground call from the items whose IsHide is set. A non-empty
        /// list makes the expand icon appear, and it also lets a hidden "combox" item still take
        /// hover and presses.
        /// </summary>
        private List<HtabItem> _hideItems;
        /// <summary>
        /// Flat entry list for drop_hide_menu, rebuilt in LayOut. Each hidden button gets one entry
        /// whose Name is its Id, followed by that button's dropdown entries tagged "child".
        /// drop_context_SelectedItemChanged uses the tag to route a choice.
        /// </summary>
        private List<Item> menuItemList = new List<Item>();
        /// <summary>
        /// ToolStrip copy of the hidden buttons, kept in step with menuItemList. Its entry count
        /// decides whether the overflow slot is hidden and whether a press on eRect opens
        /// drop_hide_menu. Its entries call MenuItemClick.
        /// </summary>
        private ContextMenuStrip _menu;

        #region 需要特殊处理的相应菜单
        /// <summary>
        /// Dropdowns opened from the expand arrows of single buttons. Each is built by its own Ini
        /// method, forwards selections through DropContextMenuSelectedItem and reports closing
        /// through drop_paramter_menu_Closed. drop_hide_menu differs: it lists overflow entries and
        /// routes through drop_context_SelectedItemChanged.
        /// </summary>
        private DropContextMenu drop_paramter_menu;
        private DropContextMenu drop_indManage_menu;
        private DropContextMenu drop_hide_menu;
        private DropContextMenu drop_excel_menu;
        private DropContextMenu drop_model_menu;
        private DropContextMenu drop_retu_menu;
        private DropContextMenu drop_clear_filter_menu;
        private DropContextMenu drop_group_statistic_menu;
        private DropContextMenu drop_style_menu;
        private DropContextMenu drop_money;
        private DropContextMenu drop_compare_menu;
        private DropContextMenu drop_ind_width;
        #endregion

        /// <summary>
        /// 块序列
        /// </summary>
        private bool isBlockSequence = false;

        /// <summary>
        /// Browser kind passed to the constructor. It decides which menu entries exist, which
        /// captions they use, and which layout path LayOut, SetHideItem and DrawBackground follow.
        /// </summary>
        private BrowserType bt = BrowserType.STOCK;

        /// <summary>
        /// Hit and paint rectangle of the overflow expand icon, recomputed by DrawBackground. When
        /// nothing is hidden it is reset to an empty rectangle, so Contains fails on it and neither
        /// hover nor press reacts.
        /// </summary>
        private Rectangle eRect = new Rectangle(0, 0, 0, 0);//点击这里出下拉菜单
        /// <summary>
        /// Set by OnMouseMove while the pointer is over eRect and overflow entries exist, and
        /// cleared by OnMouseLeave. It picks the hover image of the expand icon.
        /// </summary>
        private bool isExpandMouseHover = false;
        /// <summary>
        /// Set when the overflow menu is opened and cleared on mouse up or leave. While set,
        /// DrawBackground draws the pressed image, which wins over the hover image.
        /// </summary>
        private bool isExpandMouseClick = false;
        /// <summary>
        /// Read only by DrawString for the "GetData" button, which switches to its disabled images
        /// while this is true. The setter does not invalidate, so the new look appears at the next
        /// repaint.
        /// </summary>
        private bool isShowFilterUi = false;//是否显示条件选择器
        /// <summary>
        /// Gates the "CancelDataFilter" button: its hover background, its normal icon and its click
        /// all need this flag to be true. It also picks the icon shown for "DataFilter".
        /// </summary>
        private bool isHasFilter = false;//是否设置了条件选择器
        /// <summary>
        /// Gates "DeleteIndicator" in the same way: hover background, normal icon and click.
        /// </summary>
        private bool isHasIndicator = false;
        /// <summary>
        /// Gates "delblock" in the same way: hover background, normal icon and click.
        /// </summary>
        private bool isHasBlock = false;
        /// <summary>
        /// While true, OnMouseDown and OnMouseMove ignore every item except "IndicatorCalculation"
        /// and "DataFilter". The indicator dropdown is also not opened.
        /// </summary>
        private bool isFilterCommunity = false;//筛选小区
        /// <summary>
        /// While true, only "SaveModel" and "DataFilter" react to the mouse, and the save dropdown
        /// is not opened.
        /// </summary>
        private bool isTestAnaly = false;//检测分析
        /// <summary>
        /// 是否显示返回按钮菜单
        /// </summary>
        private bool IsShowRetuMenu = false;

        /// <summary>
        /// 初始化
        /// </summary>
        public HtabButtons(List<HtabItem> itemList, BrowserType bt, bool isShowRetuMenu = false)
            : base(itemList)
        {
            // Block-sequence browsers get their own export entries (block_export,
            // block_export_data, block_export_chart) in IniExcel and AddChildItem.
            isBlockSequence = bt == CalveTor.Global.BrowserType.BLOCKSEQUENCE;
            this.bt = bt;
            IsShowRetuMenu = isShowRetuMenu;
            // Created up front because LayOut clears and refills it on every size change.
            _menu = new ContextMenuStrip();
            // The style, currency and comparison dropdowns exist only for these two browser kinds.
            // They are built here, not lazily, for two reasons: SetStyle, SetMoney and the IsShow
            // properties return early or report false while their menu is null, and OnMouseDown
            // opens them without creating them.
            if (bt == BrowserType.FinancialCompare || bt == BrowserType.BrokerFinancialCompare)
            {
                IniSytle();
                IniMoney();
                IniCompareMenu();
            }
            // The overflow dropdown is always created here because OnMouseDown fills and shows it
            // with no null check. Its entries are taken from menuItemList each time it is shown.
            drop_hide_menu = new DropContextMenu();
            drop_hide_menu.IsShowIcon = true;
            drop_hide_menu.IconBackground = BrushManager.Brush_222_222_222;
            drop_hide_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            // Uses drop_context_SelectedItemChanged rather than the per-button handler, because
            // overflow entries mix whole buttons with their child entries.
            drop_hide_menu.SelectedItemChanged += drop_context_SelectedItemChanged;
        }

        #region 初始化下拉菜单
        /// <summary>
        /// 编辑参数
        /// </summary>
        private void IniEditMenu()
        {
            drop_paramter_menu = new DropContextMenu();
            drop_paramter_menu.IsShowIcon = true;
            drop_paramter_menu.IconBackground = BrushManager.Brush_222_222_222;
            drop_paramter_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            // Selections go straight to DropContextMenuSelectedItem, and listeners tell the
            // entries apart by Name.
            drop_paramter_menu.SelectedItemChanged += drop_context_menu_SelectedItemChanged;
            // Closing flags dropMenuClosed in the base class; OnMouseDown clears the flag again
            // before each show.
            drop_paramter_menu.Closed += drop_paramter_menu_Closed;
            List<Item> itemList = new List<Item>();
            // The order hide, default, showparamname matters: SetHideAndDefaultParamter reaches
            // these entries by the indexes 0, 1 and 2.
            Item item = new Item() { Name = "hide", ItemText = "隐藏参数", SelectedIcon = ImageIconManager.Selected_Image, Item_Type = Item.ItemType.Text };
            itemList.Add(item);
            item = new Item() { Name = "default", ItemText = "使用默认参数", SelectedIcon = ImageIconManager.Selected_Image, Item_Type = Item.ItemType.Text };
            itemList.Add(item);
            item = new Item() { Name = "showparamname", ItemText = "显示参数名称", SelectedIcon = ImageIconManager.Selected_Image, Item_Type = Item.ItemType.Text };
            itemList.Add(item);
            // Height is the entry count times the row height of the last entry created, plus 3
            // pixels. For example, with an ItemHeight of 24 the three entries give 75. Width is
            // 120 logical pixels scaled through DPIHelper.
            int height = itemList.Count * item.ItemHeight + 3;
            int width = DPIHelper.Instance.GetDPIValue(120);
            drop_paramter_menu.Size = new System.Drawing.Size(width, height);
            drop_paramter_menu.ItemList = itemList;
        }

        /// <summary>
        /// Shared Closed handler of every per-button dropdown; it tells the base class that the
        /// dropdown has closed.
        /// </summary>
        private void drop_paramter_menu_Closed()
        {
            this.dropMenuClosed = true;
        }

        /// <summary>
        /// Handler for drop_hide_menu. Entries tagged "child" come from AddChildItem and are
        /// reported as dropdown choices. Any other entry stands for a hidden button whose Id is in
        /// Name, so choosing it acts like clicking that button through ButtonClick.
        /// </summary>
        private void drop_context_SelectedItemChanged(Item item)
        {
            if (item.Tag != null && item.Tag.ToString() == "child")
            {
                if (DropContextMenuSelectedItem != null) DropContextMenuSelectedItem(item);
                return;
            }
            else
            {
                if (ButtonClick != null) ButtonClick(item.Name);
            }
        }

        /// <summary>
        /// Handler for every per-button dropdown; it passes the chosen Item on unchanged.
        /// </summary>
        private void drop_context_menu_SelectedItemChanged(Item item)
        {
            if (DropContextMenuSelectedItem != null) DropContextMenuSelectedItem(item);
        }


        /// <summary>
        /// 指标管理
        /// </summary>
        private void IniInd()
        {
            drop_indManage_menu = new DropContextMenu();
            drop_indManage_menu.IsShowIcon = true;
            drop_indManage_menu.IconBackground = BrushManager.Brush_222_222_222;
            drop_indManage_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            drop_indManage_menu.SelectedItemChanged += drop_context_menu_SelectedItemChanged;
            drop_indManage_menu.Closed += drop_paramter_menu_Closed;
            List<Item> itemList = new List<Item>();
            Item item = new Item() { ItemText = "指标管理", Name = "ind", Item_Type = Item.ItemType.Text };
            itemList.Add(item);
            // Block and the two financial-compare browsers get only "ind". Other kinds also get
            // "indsort", so the menu has one or two rows.
            if (bt != BrowserType.Block && bt != BrowserType.FinancialCompare && bt != BrowserType.BrokerFinancialCompare)
            {
                item = new Item() { ItemText = "指标调序", Name = "indsort", Item_Type = Item.ItemType.Text };
                itemList.Add(item);
            }
            // item is the last entry added, so the height uses its row height for all rows.
            int height = itemList.Count * item.ItemHeight + 3;
            int width = DPIHelper.Instance.GetDPIValue(120);
            drop_indManage_menu.Size = new System.Drawing.Size(width, height);
            drop_indManage_menu.ItemList = itemList;
        }


        /// <summary>
        /// 返回按钮
        /// </summary>
        private void InitRetu()
        {
            drop_retu_menu = new DropContextMenu();
            drop_retu_menu.IsShowIcon = true;
            drop_retu_menu.IconBackground = BrushManager.Brush_222_222_222;
            drop_retu_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            drop_retu_menu.SelectedItemChanged += drop_context_menu_SelectedItemChanged;
            drop_retu_menu.Closed += drop_paramter_menu_Closed;
            List<Item> itemList = new List<Item>();
            Item item = new Item() { ItemText = "旧版浏览器", Name = "retu_old", Item_Type = Item.ItemType.Text };
            itemList.Add(item);
            string ItemText = string.Empty;
            // The caption of the second entry depends on the browser: STOCK and FUND each have
            // their own, and every other kind falls to the default case.
            switch (bt)
            {
                case BrowserType.STOCK:
                    ItemText = "旧版条件选股"; break;
                case BrowserType.FUND:
                    ItemText = "旧版基金筛选"; break;
                default:
                    ItemText = "旧版债券筛选"; break;
            }
            item = new Item() { ItemText = ItemText, Name = "retu_old_filter", Item_Type = Item.ItemType.Text };
            itemList.Add(item);
            int height = itemList.Count * item.ItemHeight + 3;
            int width = DPIHelper.Instance.GetDPIValue(120);
            drop_retu_menu.Size = new System.Drawing.Size(width, height);
            drop_retu_menu.ItemList = itemList;
        }

        /// <summary>
        /// 存为板块
        /// </summary>
        private void IniModel()
        {
            drop_model_menu = new DropContextMenu();
            drop_model_menu.IsShowIcon = true;
            drop_model_menu.IconBackground = BrushManager.Brush_222_222_222;
            drop_model_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            drop_model_menu.SelectedItemChanged += drop_context_menu_SelectedItemChanged;
            drop_model_menu.Closed += drop_paramter_menu_Closed;
            List<Item> itemList = new List<Item>();
            // Bond browsers get a longer caption, which is why the width below grows from 120 to
            // 142 for them.
            Item item = new Item() { ItemText = bt == BrowserType.BOND ? "筛选结果存为板块" : "存为板块", Name = "model", Item_Type = Item.ItemType.Text };
            // The listed browser kinds leave out "model", so their menu holds two entries,
            // exporttemplate and synctemplate. Other kinds get three.
            if (bt != BrowserType.Combination && bt != BrowserType.Block && bt != BrowserType.Broker && bt != BrowserType.FinancialCompare
                && bt != BrowserType.BrokerFinancialCompare && bt != BrowserType.Issuer && bt != BrowserType.FundManager && bt != BrowserType.LocalDebt)
            {
                itemList.Add(item);
            }
            item = new Item() { ItemText = "导入模板", Name = "exporttemplate", Item_Type = Item.ItemType.Text };
            itemList.Add(item);
            item = new Item() { ItemText = "模板数据同步", Name = "synctemplate", Item_Type = Item.ItemType.Text };
            itemList.Add(item);
            int height = itemList.Count * item.ItemHeight + 3;
            int width = bt == BrowserType.BOND ? DPIHelper.Instance.GetDPIValue(142) : DPIHelper.Instance.GetDPIValue(120);
            drop_model_menu.Size = new System.Drawing.Size(width, height);
            drop_model_menu.ItemList = itemList;
        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        private void IniExcel()
        {
            drop_excel_menu = new DropContextMenu();
            drop_excel_menu.IsShowIcon = true;
            drop_excel_menu.IconBackground = BrushManager.Brush_222_222_222;
            drop_excel_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            drop_excel_menu.SelectedItemChanged += drop_context_menu_SelectedItemChanged;
            drop_excel_menu.Closed += drop_paramter_menu_Closed;
            List<Item> itemList = new List<Item>();
            // The first assignment only gives item a value; every branch below replaces it before
            // its row height is read.
            Item item = new Item();
            // Block-sequence browsers get the block export entries; all others get the generic
            // export entries.
            if (isBlockSequence)
            {
                item = new Item() { Name = "block_export", ItemText = "导出Excel", Item_Type = Item.ItemType.Text };
                itemList.Add(item);

                item = new Item() { Name = "block_export_data", ItemText = "导出数据", Item_Type = Item.ItemType.Text };
                itemList.Add(item);

                item = new Item() { Name = "block_export_chart", ItemText = "导出图形", Item_Type = Item.ItemType.Text };
                itemList.Add(item);
            }
            else
            {
                // The listed kinds leave out "excel", keeping only "exportall" and
                // "exportcheckedrow", so the menu has two or three rows.
                if (bt != BrowserType.Block && bt != BrowserType.Combination && bt != BrowserType.Broker && bt != BrowserType.FinancialCompare
                && bt != BrowserType.BrokerFinancialCompare && bt != BrowserType.Issuer && bt != BrowserType.FundManager && bt != BrowserType.LocalDebt)
                {
                    item = new Item() { ItemText = "导出Excel函数", Name = "excel", Item_Type = Item.ItemType.Text };
                    itemList.Add(item);
                }
                item = new Item() { Name = "exportall", ItemText = "导出全部", Item_Type = Item.ItemType.Text };
                itemList.Add(item);

                item = new Item() { Name = "exportcheckedrow", ItemText = "导出选中行", Item_Type = Item.ItemType.Text };
                itemList.Add(item);
            }
            int height = itemList.Count * item.ItemHeight + 3;
            int width = DPIHelper.Instance.GetDPIValue(130);
            drop_excel_menu.Size = new System.Drawing.Size(width, height);
            drop_excel_menu.ItemList = itemList;
        }

        /// <summary>
        /// 数据统计
        /// </summary>
        private void IniGroupStatistic()
        {
            drop_group_statistic_menu = new DropContextMenu();
            drop_group_statistic_menu.IsShowIcon = true;
            drop_group_statistic_menu.IconBackground = BrushManager.Brush_222_222_222;
            drop_group_statistic_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            drop_group_statistic_menu.SelectedItemChanged += drop_context_menu_SelectedItemChanged;
            drop_group_statistic_menu.Closed += drop_paramter_menu_Closed;
            List<Item> itemList = new List<Item>();
            Item item = new Item() { Name = "numind", ItemText = "按数值分组统计", Item_Type = Item.ItemType.Text };
            itemList.Add(item);

            item = new Item() { Name = "stringind", ItemText = "按文本分组统计", Item_Type = Item.ItemType.Text };
            itemList.Add(item);

            item = new Item() { Name = "dateind", ItemText = "按日期分组统计", Item_Type = Item.ItemType.Text };
            itemList.Add(item);

            int height = itemList.Count * item.ItemHeight + 3;
            int width = DPIHelper.Instance.GetDPIValue(140);
            drop_group_statistic_menu.Size = new System.Drawing.Size(width, height);
            drop_group_statistic_menu.ItemList = itemList;
        }

        /// <summary>
        /// 清空筛选
        /// </summary>
        private void ClearFilter()
        {
            drop_clear_filter_menu = new DropContextMenu();
            drop_clear_filter_menu.IsShowIcon = true;
            drop_clear_filter_menu.IconBackground = BrushManager.Brush_222_222_222;
            drop_clear_filter_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            drop_clear_filter_menu.SelectedItemChanged += drop_context_menu_SelectedItemChanged;
            drop_clear_filter_menu.Closed += drop_paramter_menu_Closed;
            List<Item> itemList = new List<Item>();
            // Combination browsers show a different caption for the same "resetFilter" entry.
            Item item = new Item() { ItemText = bt == BrowserType.Combination ? "清空组合列表" : "清空证券列表", Name = "resetFilter", Item_Type = Item.ItemType.Text };
            itemList.Add(item);

            // Only STOCK adds "resetCondition", so this menu has one or two rows.
            if (bt == BrowserType.STOCK)
            {
                item = new Item() { ItemText = "清空指标排名", Name = "resetCondition", Item_Type = Item.ItemType.Text };
                itemList.Add(item);
            }


            int height = itemList.Count * item.ItemHeight + 3;
            int width = DPIHelper.Instance.GetDPIValue(130);
            drop_clear_filter_menu.Size = new System.Drawing.Size(width, height);
            drop_clear_filter_menu.ItemList = itemList;
        }

        /// <summary>
        /// 表格样式
        /// </summary>
        private void IniSytle()
        {
            drop_style_menu = new DropContextMenu();
            drop_style_menu.IsShowIcon = true;
            drop_style_menu.IconBackground = BrushManager.Brush_222_222_222;
            drop_style_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            drop_style_menu.SelectedItemChanged += drop_context_menu_SelectedItemChanged;
            drop_style_menu.Closed += drop_paramter_menu_Closed;
            List<Item> itemList = new List<Item>();
            // Entries s1 to s4 carry a SelectedIcon so the checked style can be marked.
            // SetStyle(string) matches against these Names.
            Item item = new Item() { ItemText = "样式一", Name = "s1", Item_Type = Item.ItemType.Text, SelectedIcon = ImageIconManager.Selected_Image };
            itemList.Add(item);

            item = new Item() { ItemText = "样式二", Name = "s2", Item_Type = Item.ItemType.Text, SelectedIcon = ImageIconManager.Selected_Image };
            itemList.Add(item);

            item = new Item() { ItemText = "样式三", Name = "s3", Item_Type = Item.ItemType.Text, SelectedIcon = ImageIconManager.Selected_Image };
            itemList.Add(item);

            item = new Item() { ItemText = "样式四", Name = "s4", Item_Type = Item.ItemType.Text, SelectedIcon = ImageIconManager.Selected_Image };
            itemList.Add(item);

            int height = itemList.Count * item.ItemHeight + 3;
            int width = DPIHelper.Instance.GetDPIValue(120);
            drop_style_menu.Size = new System.Drawing.Size(width, height);
            drop_style_menu.ItemList = itemList;
        }

        /// <summary>
        /// 数据币种
        /// </summary>
        private void IniMoney()
        {
            drop_money = new DropContextMenu();
            drop_money.IsShowIcon = true;
            drop_money.IconBackground = BrushManager.Brush_222_222_222;
            drop_money.BackgroundBrush = BrushManager.Brush_235_235_235;
            drop_money.SelectedItemChanged += drop_context_menu_SelectedItemChanged;
            drop_money.Closed += drop_paramter_menu_Closed;
            List<Item> itemList = new List<Item>();
            // The Names "1" to "4" are the keys that SetMoney(string) and SetMoney(Item) match on.
            Item item = new Item() { ItemText = "原始币种", Name = "1", Item_Type = Item.ItemType.Text, SelectedIcon = ImageIconManager.Selected_Image };
            itemList.Add(item);

            item = new Item() { ItemText = "人民币", Name = "2", Item_Type = Item.ItemType.Text, SelectedIcon = ImageIconManager.Selected_Image };
            itemList.Add(item);

            item = new Item() { ItemText = "美元", Name = "3", Item_Type = Item.ItemType.Text, SelectedIcon = ImageIconManager.Selected_Image };
            itemList.Add(item);

            item = new Item() { ItemText = "港元", Name = "4", Item_Type = Item.ItemType.Text, SelectedIcon = ImageIconManager.Selected_Image };
            itemList.Add(item);

            int height = itemList.Count * item.ItemHeight + 3;
            int width = DPIHelper.Instance.GetDPIValue(120);
            drop_money.Size = new System.Drawing.Size(width, height);
            drop_money.ItemList = itemList;
        }

        /// <summary>
        /// 比较分析
        /// </summary>
        private void IniCompareMenu()
        {
            drop_compare_menu = new DropContextMenu();
            drop_compare_menu.IsShowIcon = true;
            drop_compare_menu.IconBackground = BrushManager.Brush_222_222_222;
            drop_compare_menu.BackgroundBrush = BrushManager.Brush_235_235_235;
            drop_compare_menu.SelectedItemChanged += drop_context_menu_SelectedItemChanged;
            drop_compare_menu.Closed += drop_paramter_menu_Closed;
            List<Item> itemList = new List<Item>();
            // Both entries start checked, so IsShowZongBiFenxi and IsShowBlockCompare report true
            // until changed. Their positions, 0 then 1, are what those properties and
            // SetAnysisAndBlockCom read.
            Item item = new Item() { ItemText = "显示纵比分析图形", Name = "zongbi_compare", Checked = true, Item_Type = Item.ItemType.Text, SelectedIcon = ImageIconManager.Selected_Image };
            itemList.Add(item);

            // FinancialCompare and BrokerFinancialCompare get different captions for the same
            // "block_compare" entry.
            item = new Item() { ItemText = bt == BrowserType.FinancialCompare ? "显示板块对比图形" : "显示辖区对比图形", Name = "block_compare", Checked = true, Item_Type = Item.ItemType.Text, SelectedIcon = ImageIconManager.Selected_Image };
            itemList.Add(item);

            int height = itemList.Count * item.ItemHeight + 3;
            int width = DPIHelper.Instance.GetDPIValue(146);
            drop_compare_menu.Size = new System.Drawing.Size(width, height);
            drop_compare_menu.ItemList = itemList;
        }

        /// <summary>
        /// 指标列宽设置
        /// </summary>
        private void IniIndicatorWidth()
        {
            drop_ind_width = new DropContextMenu();
            drop_ind_width.IsShowIcon = true;
            drop_ind_width.IconBackground = BrushManager.Brush_222_222_222;
            drop_ind_width.BackgroundBrush = BrushManager.Brush_235_235_235;
            drop_ind_width.SelectedItemChanged += drop_context_menu_SelectedItemChanged;
            drop_ind_width.Closed += drop_paramter_menu_Closed;
            List<Item> itemList = new List<Item>();
            // A single entry, "colwidth". SetIndicatorWidth writes its check state at index 0.
            Item item = new Item() { ItemText = "收缩指标列宽", Name = "colwidth", SelectedIcon = ImageIconManager.Selected_Image, Item_Type = Item.ItemType.Text };
            itemList.Add(item);

            int height = itemList.Count * item.ItemHeight + 3;
            int width = DPIHelper.Instance.GetDPIValue(120);
            drop_ind_width.Size = new System.Drawing.Size(width, height);
            drop_ind_width.ItemList = itemList;
        }
        #endregion

        #region 属性
        /// <summary>
        /// 是否显示条件选择器
        /// </summary>
        public bool IsShwoFilterUi
        {
            get { return isShowFilterUi; }
            set
            {
                isShowFilterUi = value;
            }
        }

        /// <summary>
        /// 是否设置了过滤器
        /// </summary>
        public bool IsHasFilter
        {
            get { return isHasFilter; }
            set
            {
                isHasFilter = value;
                // Invalidates so the icons of "CancelDataFilter" and "DataFilter" redraw at once.
                this.InvalidateRegion(this);
            }
        }

        /// <summary>
        /// 是否设置了指标
        /// </summary>
        public bool IsHasIndicator
        {
            get { return isHasIndicator; }
            set
            {
                isHasIndicator = value;
                // Invalidates so the "DeleteIndicator" icon and its hover state redraw at once.
                this.InvalidateRegion(this);
            }
        }

        /// <summary>
        /// 是否设置了板块
        /// </summary>
        public bool IsHasBlock
        {
            get { return isHasBlock; }
            set
            {
                isHasBlock = value;
                // Invalidates so the "delblock" icon and its hover state redraw at once.
                this.InvalidateRegion(this);
            }
        }

        /// <summary>
        /// 筛选小区
        /// </summary>
        public bool IsFilterCommunity
        {
            get { return isFilterCommunity; }
            set
            {
                isFilterCommunity = value;
                // Redraws because the set of items that react to the mouse changes with this mode.
                this.InvalidateRegion(this);
            }
        }

        /// <summary>
        /// 测试分析
        /// </summary>
        public bool IsTestAnaly
        {
            get { return isTestAnaly; }
            set
            {
                isTestAnaly = value;
                // Redraws because the set of items that react to the mouse changes with this mode.
                this.InvalidateRegion(this);
            }
        }

        public bool IsShowZongBiFenxi
        {
            get
            {
                // Gives false for any other browser kind and before the compare menu exists.
                // Otherwise it mirrors the first compare entry, "zongbi_compare".
                if (bt != BrowserType.BrokerFinancialCompare && bt != BrowserType.FinancialCompare) return false;
                if (drop_compare_menu == null) return false;
                return drop_compare_menu.ItemList[0].Checked;
            }
        }

        public bool IsShowBlockCompare
        {
            get
            {
                // Same rule as IsShowZongBiFenxi, but it reads the second entry, "block_compare".
                if (bt != BrowserType.BrokerFinancialCompare && bt != BrowserType.FinancialCompare) return false;
                if (drop_compare_menu == null) return false;
                return drop_compare_menu.ItemList[1].Checked;
            }
        }
        #endregion

        /// <summary>
        /// 设置下拉菜单里显示参数和默认参数显示状态
        /// </summary>
        /// <param name="isHide"></param>
        /// <param name="isDefault"></param>
        /// <param name="isShowParamName"></param>
        public void SetHideAndDefaultParamter(bool isHide, bool isDefault, bool isShowParamName)
        {
            // Builds the parameter dropdown if needed, so its states can be set before it is ever
            // opened. The indexes follow the entry order in IniEditMenu.
            if (drop_paramter_menu == null) IniEditMenu();
            drop_paramter_menu.ItemList[0].Checked = isHide;
            drop_paramter_menu.ItemList[1].Checked = isDefault;
            drop_paramter_menu.ItemList[2].Checked = isShowParamName;
        }

        /// <summary>
        /// 设置指标列宽
        /// </summary>
        /// <param name="isSarrowWidth"></param>
        public void SetIndicatorWidth(bool isSarrowWidth)
        {
            // Builds the column-width dropdown lazily, so its check can be set before it is first
            // opened.
            if (drop_ind_width == null) IniIndicatorWidth();
            drop_ind_width.ItemList[0].Checked = isSarrowWidth;
        }

        /// <summary>
        /// 设置表格样式
        /// </summary>
        /// <param name="item"></param>
        /// <param name="isChecked"></param>
        public void SetStyle(Item item, bool isChecked)
        {
            // Does nothing when the style dropdown was not built, which is the case for every
            // browser except the two financial-compare kinds.
            if (drop_style_menu == null || drop_style_menu.ItemList == null) return;
            // Clears every check first so at most one style stays marked, then checks the passed
            // Item directly. For the mark to appear, that Item must be the menu's own instance.
            drop_style_menu.ItemList.ForEach(t =>
            {
                if (t.Checked) t.Checked = false;
            });
            item.Checked = true;
            this.InvalidateRegion(this);
        }

        /// <summary>
        /// 设置表格样式
        /// </summary>
        /// <param name="styleType"></param>
        public void SetStyle(string styleType)
        {
            if (drop_style_menu == null || drop_style_menu.ItemList == null) return;
            drop_style_menu.ItemList.ForEach(t =>
            {
                // An entry is checked exactly when its Name equals styleType. For example, "s2"
                // checks only the second entry, and an unknown value leaves none checked.
                t.Checked = t.Name == styleType;
            });
            this.InvalidateRegion(this);
        }

        /// <summary>
        /// 设置数据币种
        /// </summary>
        /// <param name="item"></param>
        /// <param name="isChecked"></param>
        public void SetMoney(Item item, bool isChecked)
        {
            if (drop_money == null || drop_money.ItemList == null) return;
            drop_money.ItemList.ForEach(t =>
            {
                if (t.Checked) t.Checked = false;
                // Matches by Name, not by instance, so any Item whose Name is "3" checks the third
                // entry and clears the rest.
                if (item.Name == t.Name) t.Checked = true;
            }
            );
            this.InvalidateRegion(this);
        }

        /// <summary>
        /// 设置数据币种
        /// </summary>
        /// <param name="moneyType"></param>
        public void SetMoney(string moneyType)
        {
            if (drop_money == null || drop_money.ItemList == null) return;
            drop_money.ItemList.ForEach(t =>
            {
                // Same rule as SetStyle(string), applied to the currency Names "1" to "4".
                t.Checked = t.Name == moneyType;
            });
            this.InvalidateRegion(this);
        }

        public void SetAnysisAndBlockCom(bool isAnysisChecked, bool isBlockChecked)
        {
            // Writes both compare checks and redraws only if at least one of them actually
            // changed. The compare menu is indexed here with no null check, so it must have been
            // built, which happens for the financial-compare browsers.
            bool isChanged = false;
            if (drop_compare_menu.ItemList[0].Checked != isAnysisChecked)
            {
                isChanged = true;
                drop_compare_menu.ItemList[0].Checked = isAnysisChecked;
            }
            if (drop_compare_menu.ItemList[1].Checked != isBlockChecked)
            {
                isChanged = true;
                drop_compare_menu.ItemList[1].Checked = isBlockChecked;
            }
            if (isChanged) this.InvalidateRegion(this);
        }
        /// <summary>
        /// 画背景
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawBackground(Graphics graphics)
        {
            // After the base background, paints the strip: fill, outer border, and a lighter line
            // one pixel below the top.
            base.DrawBackground(graphics);
            try
            {
                graphics.FillRectangle(BrushManager.Brush_112_112_112, this.ClientRectangle);
                graphics.DrawRectangle(PenManager.Pen_66_66_66, this.ClientRectangle);
                graphics.DrawLine(PenManager.Pen_134_134_134, this.Left, this.Top + 1, this.Right, this.Top + 1);
                // From here on the items are placed and painted; with no item list, only the plain
                // strip is drawn.
                if (this._itemList == null) return;
                // A fresh list on every paint, so an item that is shown again drops out of it.
                _hideItems = new List<HtabItem>();

                // length is the index of the final item, the overflow slot. The loop handles every
                // other item, and the slot is used below only to place the expand icon.
                int length = this._itemList.Count - 1;
                for (int i = 0; i < length; i++)
                {
                    // Hidden items are not drawn, only recorded, so the expand icon can decide
                    // whether to appear.
                    if (_itemList[i].IsHide)
                    {
                        _hideItems.Add(_itemList[i]);
                        continue;
                    }
                    // By default an item keeps its laid-out X, width and height but is drawn two
                    // pixels below the top.
                    Rectangle rect = new Rectangle(_itemList[i].ClientRectangle.Left, 2, _itemList[i].ClientRectangle.Width, _itemList[i].ClientRectangle.Height);
                    switch (_itemList[i].Id)
                    {
                        case "quote_ind_set":
                            int eH = DPIHelper.Instance.GetDPIValue(ImageIconManager.Quote_int_set_Image.Width);
                            int eV = DPIHelper.Instance.GetDPIValue(ImageIconManager.Quote_int_set_Image.Height);
                            // The settings icon is pinned Margon pixels from the right edge,
                            // centred vertically, at its DPI-scaled image size. Its
                            // ClientRectangle is overwritten so hit tests match what is drawn. The
                            // hover image is used while it is the hovered index.
                            rect = new Rectangle(this.Right - eH - _itemList[i].Margon, this.Height / 2 - eV / 2, eH, eV);
                            _itemList[i].ClientRectangle = rect;
                            graphics.DrawImage(i != _mouseMoveIndex ? ImageIconManager.Quote_int_set_Image : ImageIconManager.Quote_int_set_Image_Hover, rect);
                            break;
                        case "Helper":
                            int mH = 0;
                            if (bt == BrowserType.STOCK || bt == BrowserType.FUND || bt == BrowserType.REITS ||
                                bt == BrowserType.Pensions || bt == BrowserType.InsuranceFinancial ||
                                bt == BrowserType.BrokerageFinancial || bt == BrowserType.SunshinePrivate ||
                                bt == BrowserType.TrustFinancial || bt == BrowserType.BankFinancial || bt == BrowserType.Block || bt == BrowserType.BOND)
                            {
                                // For the listed browser kinds, mH reserves room for the settings
                                // icon to the right of the help icon, using the next item's
                                // margin. For example, a 16-pixel image at 100% scale and a margin
                                // of 8 give mH 24, so the help icon moves 24 pixels further left.
                                mH = DPIHelper.Instance.GetDPIValue(ImageIconManager.Quote_int_set_Image.Width) + _itemList[i + 1].Margon;
                            }
                            int vH = DPIHelper.Instance.GetDPIValue(ImageIconManager.Menu_Help_Normal_Image.Width);
                            int vV = DPIHelper.Instance.GetDPIValue(ImageIconManager.Menu_Help_Normal_Image.Height);
                            // The help icon's X is Right minus its current width, its margin and
                            // mH; its height is centred.
                            rect = new Rectangle(this.Right - _itemList[i].ClientRectangle.Width - _itemList[i].Margon - mH, this.Height / 2 - vV / 2, vH, vV);
                            _itemList[i].ClientRectangle = rect;
                            graphics.DrawImage(_mouseMoveIndex != i ? ImageIconManager.Menu_Help_Normal_Image : ImageIconManager.Menu_Help_Moving_Image, rect);
                            break;
                        case "RetuOld":
                            int stockMH = 0;//条件选股判断是否可以方法
                            // sum picks which item's margin counts: index length-2 normally and
                            // length-3 for STOCK. For STOCK the settings icon also sits to the
                            // right, so stockMH adds its width and the next item's margin.
                            int sum = 2;
                            if (bt == BrowserType.STOCK)
                            {
                                sum++;
                                stockMH = ImageIconManager.Quote_int_set_Image.Width + _itemList[i + 1].Margon;
                            }
                            // width is the distance from the right edge to RetuOld's left side, so
                            // it lands left of the help icon. For example, margin 8, help image
                            // 16, own width 80 and no settings icon give width 104, so X is Right
                            // minus 104.
                            int width = _itemList[length - sum].Margon + ImageIconManager.Menu_Help_Normal_Image.Width + _itemList[i].ClientRectangle.Width + stockMH;
                            Rectangle returnRect = new Rectangle(this.Right - width, rect.Top, rect.Width, rect.Height);
                            _itemList[i].ClientRectangle = returnRect;
                            DrawString(graphics, _itemList[i], returnRect, i);
                            break;
                        default:
                            // Separator items are drawn as a groove: a dark line and a lighter one
                            // a pixel to its right. They sit 10 scaled pixels into the item (11
                            // for Id "f") and are inset 4 pixels at top and bottom.
                            if (_itemList[i].ItemType == HtabItem.HabItemType.Line)
                            {
                                Rectangle line = _itemList[i].ClientRectangle;
                                int x = _itemList[i].Id == "f" ? line.Left + DPIHelper.Instance.GetDPIValue(11) : line.Left + DPIHelper.Instance.GetDPIValue(10);
                                graphics.DrawLine(PenManager.Pen_66_66_66, x, line.Top + 4, x, line.Height - 4);
                                graphics.DrawLine(PenManager.Pen_153_153_153, x + 1, line.Top + 4, x + 1, line.Height - 4);
                                break;
                            }
                            DrawString(graphics, _itemList[i], rect, i);
                            break;
                    }
                }

                // With no hidden item the expand icon is not drawn, and eRect becomes empty, which
                // also switches off its hover and press handling.
                if (_hideItems != null && _hideItems.Count <= 0)
                {
                    eRect = new Rectangle(0, 0, 0, 0);
                    return;
                }

                int eRectH = DPIHelper.Instance.GetDPIValue(24);
                int width1 = DPIHelper.Instance.GetDPIValue(ImageIconManager.Show_Expand_Image.Width);
                int width2 = DPIHelper.Instance.GetDPIValue(ImageIconManager.Show_Expand_Image.Height);
                // The expand icon sits left of the overflow slot: its X is Right minus the slot
                // width minus 24 scaled pixels. It is centred vertically at the scaled image size;
                // width1 and width2 hold the image's width and height.
                eRect = new Rectangle(this.Right - _itemList[length].Width - eRectH, this.Top + (this.Height - width2) / 2, width1, width2);
                Image image = isExpandMouseHover ? ImageIconManager.Show_Expand_Image_Hover : ImageIconManager.Show_Expand_Image;
                // The pressed image wins over the hover image. A missing image skips the drawing
                // but keeps the new eRect.
                if (isExpandMouseClick) image = ImageIconManager.Show_Expand_Click_Image;
                if (image == null) return;
                graphics.DrawImage(image, eRect);
            }
            catch (Exception e)
            {
                // Painting errors are logged and swallowed, so a failure stops the rest of this
                // paint without escaping.
                LogUtility.LogTableMessage("数据中心：" + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Draws one button in this order: an optional background for the disabled or hovered
        /// state, the state-dependent icon, an optional expand arrow, and the caption centred in
        /// the space left over. i is the item's index, compared with _mouseMoveIndex and used to
        /// look up its Id.
        /// </summary>
        private void DrawString(Graphics graphics, HtabItem item, Rectangle rect, int i)
        {
            if (item.IsDisabled)
            {
                int Back_Down_Image = DPIHelper.Instance.GetDPIValue(item.Back_Down_Image.Height);
                // Disabled buttons get Back_Down_Image behind them, centred vertically one pixel
                // above the middle. It starts 2 pixels in for ExportExcel and 4 pixels in
                // otherwise.
                Rectangle BackimgRect = new Rectangle(item.Id == "ExportExcel" ? rect.Left + 2 : rect.Left + 4, (rect.Height - Back_Down_Image) / 2 + rect.Top - 1, DPIHelper.Instance.GetDPIValue(item.Back_Down_Image.Width), DPIHelper.Instance.GetDPIValue(item.Back_Down_Image.Height));
                graphics.DrawImage(item.Back_Down_Image, BackimgRect);

            }
            else if (_mouseMoveIndex == i && item.Back_Moving_Image != null)
            {
                int left = item.Id == "ExportExcel" ? rect.Left + 2 : rect.Left + 4;
                // The hover background uses the same offsets, except that RetuOld without its
                // dropdown starts 10 pixels in.
                if (item.Id == "RetuOld" && !IsShowRetuMenu) left = rect.Left + 10;
                int mHeight = DPIHelper.Instance.GetDPIValue(item.Back_Moving_Image.Height);
                Rectangle backRect = new Rectangle(left, (rect.Height - mHeight) / 2 + rect.Top - 1, DPIHelper.Instance.GetDPIValue(item.Back_Moving_Image.Width), DPIHelper.Instance.GetDPIValue(item.Back_Moving_Image.Height));
                // The three removal buttons show their hover background only while there is
                // something to remove.
                switch (_itemList[i].Id)
                {
                    case "CancelDataFilter":
                        if (this.IsHasFilter) graphics.DrawImage(item.Back_Moving_Image, backRect);
                        break;
                    case "DeleteIndicator":
                        if (this.IsHasIndicator) graphics.DrawImage(item.Back_Moving_Image, backRect);
                        break;
                    case "delblock":
                        if (this.isHasBlock) graphics.DrawImage(item.Back_Moving_Image, backRect);
                        break;
                    default:
                        graphics.DrawImage(item.Back_Moving_Image, backRect);
                        break;
                }
            }

            // Without an icon the caption fills the whole rect, unless the item is RetuOld with
            // its dropdown, handled below.
            Rectangle backRectF = rect;
            if (item.Icon != null)
            {
                // width1 is the icon's X: 6 pixels in for ExportExcel and 4 otherwise.
                int width1 = item.Id == "ExportExcel" ? rect.Left + 6 : rect.Left + 4;
                Image widthImage = item.Icon;
                // Picks the image by state. CancelDataFilter uses DisabledImageHover while no
                // filter is set, and DataFilter uses DisabledImage in that case. GetData uses its
                // disabled images while the filter UI is shown, with the hover variant when
                // hovered. DeleteIndicator and delblock use Icon_Hover while there is nothing to
                // delete.
                switch (item.Id)
                {
                    case "CancelDataFilter":
                        if (!this.isHasFilter)
                        {
                            widthImage = item.DisabledImageHover;
                        }
                        else
                        {
                            widthImage = item.Icon;
                        }
                        break;
                    case "DataFilter":
                        if (this.isHasFilter)
                        {
                            widthImage = item.Icon;
                        }
                        else
                        {
                            widthImage = item.DisabledImage;
                        }
                        break;
                    case "GetData":
                        if (this.isShowFilterUi)
                        {
                            if (_mouseMoveIndex != i)
                            {
                                widthImage = item.DisabledImage;
                            }
                            else
                            {
                                widthImage = item.DisabledImageHover;
                            }
                        }
                        break;
                    case "DeleteIndicator":
                        if (!this.isHasIndicator)
                        {
                            widthImage = item.Icon_Hover;
                        }
                        else
                        {
                            widthImage = item.Icon;
                        }
                        break;
                    case "delblock":
                        if (!isHasBlock)
                        {
                            widthImage = item.Icon_Hover;
                        }
                        else
                        {
                            widthImage = item.Icon;
                        }
                        break;
                    default:
                        break;
                }
                int width2 = DPIHelper.Instance.GetDPIValue(item.Icon.Width);
                int height = DPIHelper.Instance.GetDPIValue(item.Icon.Height);
                // The icon box is sized from item.Icon even when another image was chosen, so
                // every state image is drawn at the same size. A null choice draws nothing.
                Rectangle imgRect = new Rectangle(width1, (rect.Height - height) / 2 + rect.Top - 1, width2, height);
                if (widthImage != null)
                    graphics.DrawImage(widthImage, imgRect);
                if (item.Expand_Icon != null)
                {
                    int width3 = DPIHelper.Instance.GetDPIValue(item.Expand_Icon.Width);
                    int height2 = DPIHelper.Instance.GetDPIValue(item.Expand_Icon.Height);
                    // With an arrow, the caption starts at the icon's right edge minus Padding and
                    // is narrowed by the arrow width plus 5. For example, a rect 80 wide with an
                    // arrow 8 wide gives a caption width of 67.
                    backRectF = new Rectangle(imgRect.Right - item.Padding, rect.Top - 2, rect.Width - width3 - 5, rect.Height);
                    // The arrow sits at the caption box's right edge, pulled 4 pixels left when
                    // GetPdi reports more than 2, and is centred vertically.
                    int size = DPIHelper.Instance.GetPdi() > 2 ? 4 : 0;
                    Rectangle backRectF2 = new Rectangle(backRectF.Right - size, (rect.Height - height2) / 2, width3, height2);
                    graphics.DrawImage(item.Expand_Icon, backRectF2);
                }
                else
                {
                    // Without an arrow, the caption starts at the icon and is 5 pixels narrower
                    // than the rect.
                    backRectF = new Rectangle(imgRect.Right - item.Padding, rect.Top - 2, rect.Width - 5, rect.Height);
                }
            }
            else
            {
                if (item.Expand_Icon != null && item.Id == "RetuOld" && IsShowRetuMenu)
                {
                    int width3 = DPIHelper.Instance.GetDPIValue(item.Expand_Icon.Width);
                    int height2 = DPIHelper.Instance.GetDPIValue(item.Expand_Icon.Height);
                    // Only RetuOld with its dropdown draws an arrow without an icon; its caption
                    // then starts at its ClientRectangle left minus Padding.
                    backRectF = new Rectangle(item.ClientRectangle.Left - item.Padding, rect.Top - 2, rect.Width - width3 - 5, rect.Height);
                    int size = DPIHelper.Instance.GetPdi() > 2 ? 4 : 0;
                    Rectangle backRectF2 = new Rectangle(backRectF.Right - size, (rect.Height - height2) / 2, width3, height2);
                    graphics.DrawImage(item.Expand_Icon, backRectF2);
                }
            }
            // The caption is drawn in white with the current font, centred both ways in backRectF.
            Font font = FontHelper.GetCurrentFont(false, true, false);
            graphics.DrawString(item.Caption, font, BrushManager.Brush_255_255_255, backRectF, StringFormatManager.StringFormat_VCenter_HCenter);
        }

        private void MenuItemClick(object sender, EventArgs e)
        {
            // The ToolStrip entry's Name is the hidden button's Id, set as the fourth constructor
            // argument in LayOut.
            string str = ((ToolStripMenuItem)sender).Name;
            // Only a non-null CurrentId that differs from the choice is replaced and reported, so
            // choosing the current button again does nothing.
            if (this.CurrentId != null && str != this.CurrentId)
            {
                CurrentId = str;
                if (ButtonClick != null) ButtonClick(CurrentId);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Every size change recomputes the positions, the hiding and the overflow lists.
            this.LayOut();
        }
        /// <summary>
        /// 整理控件位置
        /// </summary>
        protected void LayOut()
        {
            // Sets each item's X from left to right, hides items that no longer fit, and rebuilds
            // both overflow lists from the hidden ones. DrawBackground and the mouse handlers
            // depend on the ClientRectangle values written here.
            if (_itemList == null) return;

            // size is the index of the overflow slot. It is left out of the flow and placed at the
            // right edge at the end.
            int size = _itemList.Count - 1;
            int count = 0;
            try
            {
                for (int i = 0; i < size; i++)
                {
                    int width1 = this._itemList[i].Width;
                    this._itemList[i].ClientRectangle.Width = width1;
                    this._itemList[i].ClientRectangle.X = ClientRectangle.Left + _itemList[i].Margon + count;
                    // count is the running end of the row: each item starts one margin after the
                    // previous end and moves the end on by its width plus margin. For example,
                    // margins 5 and widths 40 and 60 give X at Left+5 and then Left+50, with count
                    // ending at 110.
                    count += this._itemList[i].ClientRectangle.Width + _itemList[i].Margon;
                    // For these browser kinds nothing is hidden here. Each item takes the full
                    // height, and SetHideItem below decides what is hidden.
                    if (bt == BrowserType.STOCK || bt == BrowserType.FUND || bt == BrowserType.REITS
                        || bt == BrowserType.Pensions || bt == BrowserType.InsuranceFinancial || bt == BrowserType.BrokerageFinancial
                        || bt == BrowserType.SunshinePrivate || bt == BrowserType.TrustFinancial || bt == BrowserType.BankFinancial
                        || bt == BrowserType.BOND)
                    {
                        _itemList[i].ClientRectangle.Y = this.Top;
                        _itemList[i].ClientRectangle.Height = this.Height;
                        continue;
                    }
                    int width2 = DPIHelper.Instance.GetDPIValue(60);
                    if (this.Right > width2)
                    {
                        // Other kinds start hiding at the first item whose end passes Width minus
                        // 60 scaled pixels, once the strip reaches past that width. The inner loop
                        // hides up to index size-2, leaving index size-1 and the slot alone.
                        if (count > Width - width2)
                        {
                            for (int z = i; z < (size - 1); z++)
                            {
                                _itemList[z].IsHide = true;
                            }
                            // The continue also skips the Y and height update for this item.
                            continue;
                        }
                        else
                        {
                            // Items that fit again are shown, so enlarging the control brings them
                            // back.
                            if (_itemList[i].IsHide)
                            {
                                _itemList[i].IsHide = false;
                            }
                        }
                    }
                    _itemList[i].ClientRectangle.Y = Top;
                    _itemList[i].ClientRectangle.Height = Height;
                }

                if (bt == BrowserType.STOCK || bt == BrowserType.FUND || bt == BrowserType.REITS
                        || bt == BrowserType.Pensions || bt == BrowserType.InsuranceFinancial || bt == BrowserType.BrokerageFinancial
                        || bt == BrowserType.SunshinePrivate || bt == BrowserType.TrustFinancial || bt == BrowserType.BankFinancial || bt == BrowserType.BOND)
                {
                    SetHideItem();
                }

                // Both overflow lists are rebuilt from scratch on every layout.
                _menu.Items.Clear();
                menuItemList.Clear();

                // Walks from the last ordinary item down to index 1, so later buttons come first
                // in the overflow menu and index 0 never appears there.
                for (int j = this._itemList.Count - 2; j > 0; j--)
                {
                    // Only hidden buttons are listed; hidden separators are skipped.
                    if (!_itemList[j].IsHide || _itemList[j].ItemType == HtabItem.HabItemType.Line) continue;
                    // Buttons whose dropdown entries are all listed as children get no icon:
                    // SaveModel, ExportExcel, and RetuOld when its dropdown is on. Other buttons
                    // keep their Expand_Icon.
                    bool isListItem = this.IsShowRetuMenu ? ((_itemList[j].Id == "SaveModel" || _itemList[j].Id == "ExportExcel") || _itemList[j].Id == "RetuOld") : (_itemList[j].Id == "SaveModel" || _itemList[j].Id == "ExportExcel");
                    Item item = new Item() { Icon = isListItem ? null : _itemList[j].Expand_Icon, Item_Type = Item.ItemType.Text, ItemText = _itemList[j].Caption, Name = _itemList[j].Id };
                    // "money" gets no entry of its own, only its children.
                    if (_itemList[j].Id != "money")
                    {
                        // Any other button with an empty caption is skipped, children included.
                        if (string.IsNullOrEmpty(_itemList[j].Caption)) continue;
                        menuItemList.Add(item);
                        ToolStripMenuItem menu = new ToolStripMenuItem(_itemList[j].Caption, null, new EventHandler(MenuItemClick), _itemList[j].Id);
                        _menu.Items.Add(menu);
                    }
                    AddChildItem(_itemList[j]);
                }
                // The slot is hidden when the overflow menu would be empty.
                _itemList[size].IsHide = _menu.Items.Count == 0;
                // The slot then fills the right end of the client area at full height.
                _itemList[size].ClientRectangle = new Rectangle(ClientRectangle.Right - _itemList[size].Width, ClientRectangle.Y, _itemList[size].Width, ClientRectangle.Height);
            }
            catch (Exception e)
            {
                // Layout errors are logged and layout stops there, so the lists keep whatever
                // state they had reached.
                LogUtility.LogTableMessage("HatButton:" + e.Message + e.StackTrace);
                return;
            }
        }

        /// <summary>
        /// 设置隐藏的item 条件选股下
        /// </summary>
        private void SetHideItem()
        {

            // Compare browsers and controls with no width keep their current hiding unchanged.
            if (bt == BrowserType.FinancialCompare || bt == BrowserType.BrokerFinancialCompare) return;
            if (this.Width <= 0) return;
            // cons is the index of a fixed item near the right end: 16 for BOND, 15 otherwise. The
            // list must therefore hold at least cons+1 items, and cons-1 and cons-2 are the items
            // to its left.
            int cons = bt == BrowserType.BOND ? 16 : 15;

            // deleteright is where an ordinary item must end to stay visible: the right edge minus
            // items cons and cons-1 and twice the latter's margin. For example, Right 1000, widths
            // 30 and 40 and margin 5 give 920.
            int deleteright = this.Right - _itemList[cons].Width - _itemList[cons - 1].Width - (_itemList[cons - 1].Margon * 2);
            // AddRight also reserves room for item cons-2 and its two margins. Continuing the
            // example, width 50 and margin 5 give 860.
            int AddRight = deleteright - _itemList[cons - 2].Width - (_itemList[cons - 2].Margon * 2);
            // Items 0 to cons-3 are tested; item cons-2, at index length, is the one whose
            // visibility depends on AddRight.
            int length = cons - 2;
            for (int i = 0; i < length; i++)
            {
                HtabItem item = _itemList[i];
                // In the example, an item ending at 900 hides item length but stays visible
                // itself, while an item ending at 930 is hidden as well.
                if (item.ClientRectangle.Right > AddRight)
                    _itemList[length].IsHide = true;
                if (item.ClientRectangle.Right > deleteright)
                    item.IsHide = true;
            }

            // The second pass shows items again. Earlier items come back once they end left of
            // deleteright.
            for (int i = 0; i < length; i++)
            {
                HtabItem item = _itemList[i];
                // Only the last tested item can bring item length back. Because LayOut places
                // items left to right, it ends furthest right.
                if (i < length - 1)
                {
                    if (!item.IsHide) continue;
                    if (item.ClientRectangle.Right < AddRight)
                        item.IsHide = false;

                    if (item.ClientRectangle.Right < deleteright)
                        item.IsHide = false;
                }
                else
                {
                    if (item.ClientRectangle.Right < AddRight)
                        _itemList[length].IsHide = false;

                    if (item.ClientRectangle.Right < deleteright)
                        item.IsHide = false;
                }
            }
        }

        /// <summary>
        /// 添加隐藏的子菜单
        /// </summary>
        /// <param name="_item"></param>
        private void AddChildItem(HtabItem _item)
        {
            // Copies a hidden button's dropdown entries into menuItemList, each tagged "child" and
            // using the Names of the matching dropdown, so listeners handle both routes alike. Ids
            // not listed add nothing.
            Item item = null;
            switch (_item.Id)
            {
                case "EditParamter":
                    item = new Item() { Name = "hide", ItemText = "隐藏参数", SelectedIcon = ImageIconManager.Selected_Image, Item_Type = Item.ItemType.Text, Tag = "child" };
                    menuItemList.Add(item);
                    item = new Item() { Name = "default", ItemText = "使用默认参数", SelectedIcon = ImageIconManager.Selected_Image, Item_Type = Item.ItemType.Text, Tag = "child" };
                    menuItemList.Add(item);
                    item = new Item() { Name = "showparamname", ItemText = "显示参数名称", SelectedIcon = ImageIconManager.Selected_Image, Item_Type = Item.ItemType.Text, Tag = "child" };
                    menuItemList.Add(item);
                    break;
                // Only "ind" is added here, without "indsort".
                case "IndicatorCalculation":
                    item = new Item() { ItemText = "指标管理", Name = "ind", Item_Type = Item.ItemType.Text, Tag = "child" };
                    menuItemList.Add(item);
                    break;
                case "ExportExcel":
                    if (isBlockSequence)
                    {
                        item = new Item() { Name = "block_export", ItemText = "导出Excel", Item_Type = Item.ItemType.Text, Tag = "child" };
                        menuItemList.Add(item);

                        item = new Item() { Name = "block_export_data", ItemText = "导出数据", Item_Type = Item.ItemType.Text, Tag = "child" };
                        menuItemList.Add(item);

                        item = new Item() { Name = "block_export_chart", ItemText = "导出图形", Item_Type = Item.ItemType.Text, Tag = "child" };
                        menuItemList.Add(item);
                    }
                    else
                    {
                        // Five browser kinds leave out the "excel" child entry.
                        if (bt != CalveTor.Global.BrowserType.Block && bt != CalveTor.Global.BrowserType.Combination
                          && bt != CalveTor.Global.BrowserType.Broker
                          && bt != CalveTor.Global.BrowserType.Issuer && bt != CalveTor.Global.BrowserType.FundManager)
                        {
                            item = new Item() { Name = "excel", ItemText = "导出Excel函数", Item_Type = Item.ItemType.Text, Tag = "child" };
                            menuItemList.Add(item);
                        }

                        item = new Item() { Name = "exportall", ItemText = "导出全部", Item_Type = Item.ItemType.Text, Tag = "child" };
                        menuItemList.Add(item);

                        item = new Item() { Name = "exportcheckedrow", ItemText = "导出选中行", Item_Type = Item.ItemType.Text, Tag = "child" };
                        menuItemList.Add(item);

                    }
                    break;
                case "SaveModel":
                    // These browser kinds leave out the "model" child; the two template entries
                    // are always added.
                    if (bt != CalveTor.Global.BrowserType.FinancialCompare
                        && bt != CalveTor.Global.BrowserType.BrokerFinancialCompare
                        && bt != CalveTor.Global.BrowserType.Broker
                        && bt != CalveTor.Global.BrowserType.Issuer && bt != CalveTor.Global.BrowserType.FundManager)
                    {
                        item = new Item() { ItemText = bt == CalveTor.Global.BrowserType.BOND ? "筛选结果存为板块" : "存为板块", Name = "model", Item_Type = Item.ItemType.Text, Tag = "child" };
                        menuItemList.Add(item);
                    }
                    item = new Item() { ItemText = "导入模板", Name = "exporttemplate", Item_Type = Item.ItemType.Text, Tag = "child" };
                    menuItemList.Add(item);
                    item = new Item() { ItemText = "模板数据同步", Name = "synctemplate", Item_Type = Item.ItemType.Text, Tag = "child" };
                    menuItemList.Add(item);
                    break;
                case "RetuOld":
                    // These kinds get no return entries at all; the method leaves before adding
                    // any.
                    if (bt == CalveTor.Global.BrowserType.Combination
                        || bt == CalveTor.Global.BrowserType.STOCK
                        || bt == CalveTor.Global.BrowserType.New3Board
                        || bt == CalveTor.Global.BrowserType.Block
                        || bt == CalveTor.Global.BrowserType.FinancialCompare) return;

                    item = new Item() { ItemText = "旧版浏览器", Name = "retu_old", Item_Type = Item.ItemType.Text, Tag = "child" };
                    menuItemList.Add(item);
                    item = new Item() { ItemText = bt == CalveTor.Global.BrowserType.STOCK ? "旧版条件选股" :
                        bt == CalveTor.Global.BrowserType.FUND ? "旧版基金筛选" : "旧版债券筛选"
                        , Name = "retu_old_filter", Item_Type = Item.ItemType.Text, Tag = "child" };
                    menuItemList.Add(item);
                    break;
                // Only "resetFilter" is added, with the generic caption.
                case "CancelDataFilter":
                    item = new Item() { ItemText = "清空证券列表", Name = "resetFilter", Item_Type = Item.ItemType.Text, Tag = "child" };
                    menuItemList.Add(item);
                    break;
                case "DataStatistics":
                    item = new Item() { Name = "numind", ItemText = "按数值分组统计", Item_Type = Item.ItemType.Text, Tag = "child" };
                    menuItemList.Add(item);

                    item = new Item() { Name = "stringind", ItemText = "按文本分组统计", Item_Type = Item.ItemType.Text, Tag = "child" };
                    menuItemList.Add(item);

                    item = new Item() { Name = "dateind", ItemText = "按日期分组统计", Item_Type = Item.ItemType.Text, Tag = "child" };
                    menuItemList.Add(item);
                    break;
                // Currency Names "1" to "4" as in IniMoney, but without the selection icon.
                case "money":
                    item = new Item() { Name = "1", ItemText = "原始币种", Item_Type = Item.ItemType.Text, Tag = "child" };
                    menuItemList.Add(item);

                    item = new Item() { Name = "2", ItemText = "人民币", Item_Type = Item.ItemType.Text, Tag = "child" };
                    menuItemList.Add(item);

                    item = new Item() { Name = "3", ItemText = "美元", Item_Type = Item.ItemType.Text, Tag = "child" };
                    menuItemList.Add(item);

                    item = new Item() { Name = "4", ItemText = "港元", Item_Type = Item.ItemType.Text, Tag = "child" };
                    menuItemList.Add(item);
                    break;
                case "style":
                    item = new Item() { Name = "s1", ItemText = "样式一", Item_Type = Item.ItemType.Text, Tag = "child" };
                    menuItemList.Add(item);

                    item = new Item() { Name = "s2", ItemText = "样式二", Item_Type = Item.ItemType.Text, Tag = "child" };
                    menuItemList.Add(item);

                    item = new Item() { Name = "s3", ItemText = "样式三", Item_Type = Item.ItemType.Text, Tag = "child" };
                    menuItemList.Add(item);

                    item = new Item() { Name = "s4", ItemText = "样式四", Item_Type = Item.ItemType.Text, Tag = "child" };
                    menuItemList.Add(item);
                    break;
            }
        }

        /// <summary>
        /// Handles a press in three stages. First, an item's arrow zone opens that item's dropdown.
        /// Otherwise the item body under the pointer becomes current and ButtonSelectChanged fires.
        /// Finally a left press either opens the overflow menu on eRect or raises ButtonClick for
        /// the current item.
        /// </summary>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            // In guide mode every press goes to GuideMouseDown and nothing else happens.
            if (IsHasMengCeng)
            {
                if (GuideMouseDown != null) GuideMouseDown(e.Location);
                return;
            }
            if (this._itemList == null) return;
            // Cleared first so a press on empty space leaves no current Id, and ButtonClick is
            // then skipped.
            this._currentId = "";
            for (byte i = 0; i < this._itemList.Count; i++)
            {
                // Filter-community mode lets only these two items take presses.
                if (isFilterCommunity && (this._itemList[i].Id != "IndicatorCalculation" && this._itemList[i].Id != "DataFilter"))
                {
                    continue;
                }

                // Test-analysis mode lets only these two items take presses.
                if (isTestAnaly && (this._itemList[i].Id != "SaveModel" && this._itemList[i].Id != "DataFilter"))
                {
                    continue;
                }
                if (this._itemList[i].Expand_Icon != null)
                {
                    int xw = this._itemList[i].ClientRectangle.Right - this._itemList[i].Expand_Icon.Width + 5;
                    if (_itemList[i].Id == "ExportExcel")
                    {
                        xw = xw + 5;
                    }
                    // The arrow zone starts 5 pixels before the arrow's left edge and is twice the
                    // arrow width minus 5 wide, starting 5 pixels further right for ExportExcel.
                    // For example, right 200 and an arrow 10 wide give 195 to 210.
                    Rectangle eRectN = new Rectangle(xw, this._itemList[i].ClientRectangle.Top, this._itemList[i].Expand_Icon.Width * 2 - 5, this._itemList[i].ClientRectangle.Height);
                    // For RetuOld with its dropdown, the zone instead ends 5 pixels inside the
                    // right edge: right 200 and an arrow 10 wide give 175 to 190.
                    if (_itemList[i].Id == "RetuOld" && IsShowRetuMenu)
                    {
                        eRectN = new Rectangle(this._itemList[i].ClientRectangle.Right - this._itemList[i].Expand_Icon.Width * 2 - 5, this._itemList[i].ClientRectangle.Top, this._itemList[i].Expand_Icon.Width * 2 - 5, this._itemList[i].ClientRectangle.Height);
                    }
                    if (eRectN.Contains(e.Location))
                    {
                        HtabItem htab = this._itemList[i];
                        // Dropdowns open inside ParentControl at the item's left plus 4 and top
                        // plus 31 scaled pixels.
                        Point point = new Point(htab.ClientRectangle.Left + DPIHelper.Instance.GetDPIValue(4), htab.ClientRectangle.Top + DPIHelper.Instance.GetDPIValue(31));
                        switch (htab.Id)
                        {
                            case "EditParamter":
                                dropMenuClosed = false;
                                // dropMenuClosed is cleared before the hidden check. For a hidden
                                // item, continue moves on to the next item and also skips this
                                // item's body test.
                                if (htab.IsHide) continue;
                                if (drop_paramter_menu == null) IniEditMenu();
                                drop_paramter_menu.Show(ParentControl, point);
                                return;
                            case "DataStatistics":
                                dropMenuClosed = false;
                                if (htab.IsHide) continue;
                                if (drop_group_statistic_menu == null) IniGroupStatistic();
                                drop_group_statistic_menu.Show(ParentControl, point);
                                // DataStatistics leaves the switch instead of returning, so the
                                // body test below still runs. A press on its arrow part then
                                // returns there without raising any event.
                                break;
                            case "IndicatorCalculation":
                                dropMenuClosed = false;
                                if (htab.IsHide || isFilterCommunity) continue;
                                if (drop_indManage_menu == null) IniInd();
                                drop_indManage_menu.Show(ParentControl, point);
                                return;
                            case "DeleteIndicator":
                                dropMenuClosed = false;
                                if (htab.IsHide) continue;
                                if (drop_ind_width == null) IniIndicatorWidth();
                                drop_ind_width.Show(ParentControl, point);
                                return;
                            case "SaveModel":
                                dropMenuClosed = false;
                                if (htab.IsHide || isTestAnaly) continue;
                                if (drop_model_menu == null) IniModel();
                                drop_model_menu.Show(ParentControl, point);
                                return;
                            case "RetuOld":
                                dropMenuClosed = false;
                                if (htab.IsHide) continue;
                                if (IsShowRetuMenu)
                                {
                                    if (drop_retu_menu == null) InitRetu();
                                    drop_retu_menu.Show(ParentControl, point);
                                }
                                // Returns even when the dropdown is off, so a press in RetuOld's
                                // arrow zone raises no click.
                                return;
                            case "ExportExcel":
                                dropMenuClosed = false;
                                if (htab.IsHide) continue;
                                if (drop_excel_menu == null) IniExcel();
                                drop_excel_menu.Show(ParentControl, point);
                                return;
                            case "CancelDataFilter":
                                dropMenuClosed = false;
                                if (htab.IsHide) continue;
                                if (drop_clear_filter_menu == null) ClearFilter();
                                drop_clear_filter_menu.Show(ParentControl, point);
                                return;
                            case "style":
                                dropMenuClosed = false;
                                if (htab.IsHide) continue;
                                // Shown without lazy creation; this menu exists only when the
                                // constructor built it for a financial-compare browser.
                                drop_style_menu.Show(ParentControl, point);
                                return;
                            case "money":
                                dropMenuClosed = false;
                                if (htab.IsHide) continue;
                                drop_money.Show(ParentControl, point);
                                return;
                            case "stock_ind_shape":
                                dropMenuClosed = false;
                                if (htab.IsHide) continue;
                                // Only financial-compare browsers open the compare dropdown; other
                                // kinds just return.
                                if (bt == BrowserType.FinancialCompare || bt == BrowserType.BrokerFinancialCompare)
                                    drop_compare_menu.Show(ParentControl, point);
                                return;
                        }
                    }
                }

                Rectangle rect = this._itemList[i].ClientRectangle;
                if (_itemList[i].Id == "RetuOld" && IsShowRetuMenu)
                {
                    // For RetuOld with its dropdown, the body zone is moved 5 pixels right and
                    // made margin plus 5 narrower, so it stays apart from the arrow zone.
                    rect = new Rectangle(rect.Left + 5, rect.Top, (rect.Width - this._itemList[i].Margon - 5), rect.Height);
                }
                if (rect.Contains(e.Location))
                {
                    // && binds before ||, so the press counts if the item is visible, or if it is
                    // a hidden "combox" item while hidden items exist.
                    if (this._itemList[i].IsHide && this._itemList[i].Id == "combox" && _hideItems != null && _hideItems.Count > 0 || !this._itemList[i].IsHide)
                    {
                        this._currentId = this._itemList[i].Id;
                        this._currentIndex = i;
                        this.InvalidateRegion(this);
                        if (_currentId == "DataStatistics" && _itemList[i].Expand_Icon != null)
                        {
                            Rectangle rect1 = this._itemList[i].ClientRectangle;
                            // For DataStatistics with an arrow, only the part left of the arrow
                            // raises selection. A press elsewhere in its rect returns without
                            // ButtonClick.
                            Rectangle dataStatisticsRect = new Rectangle(rect1.Left, rect1.Top, (rect1.Width - _itemList[i].Expand_Icon.Width + 5), rect1.Height);
                            if (dataStatisticsRect.Contains(e.Location))
                            {
                                if (ButtonSelectChanged != null) ButtonSelectChanged(CurrentId);
                            }
                            else
                            {
                                return;
                            }
                        }

                        else
                        {
                            if (ButtonSelectChanged != null) ButtonSelectChanged(CurrentId);
                        }
                        // The first item hit wins.
                        break;
                    }
                }

            }
            // Only left presses go on to the overflow menu or ButtonClick; other buttons stop
            // after selection.
            if (e.Button != MouseButtons.Left) return;

            // The overflow menu opens only when the ToolStrip copy has entries and the press lands
            // on eRect.
            if (this._menu != null && this._menu.Items.Count > 0 && eRect.Contains(e.Location))
            {
                if (menuItemList.Count == 0) return;
                isExpandMouseClick = true;
                this.InvalidateRegion(this);
                // Sized like the dropdowns: five entries with an ItemHeight of 24 give 123.
                int height = menuItemList.Count * menuItemList[0].ItemHeight + 3;
                drop_hide_menu.MenuItemHeight = height;
                drop_hide_menu.ItemList = menuItemList;
                drop_hide_menu.Size = new Size(bt == BrowserType.BOND ? DPIHelper.Instance.GetDPIValue(142) : DPIHelper.Instance.GetDPIValue(130), height);
                dropMenuClosed = false;
                int left = e.X;
                // Keeps the menu within the strip's right edge and opens it below the strip. For
                // example, a press at 750 with Right 800 and width 130 gives left 670.
                if (left + drop_hide_menu.Size.Width > Right) left = Right - drop_hide_menu.Size.Width;
                drop_hide_menu.Show(ParentControl, new Point(left, Bottom));
            }
            else
            {
                if (ButtonClick != null && !string.IsNullOrEmpty(CurrentId))
                {
                    // The three removal buttons raise nothing while there is nothing to remove.
                    if (CurrentId == "CancelDataFilter" && !this.isHasFilter)
                        return;
                    if (CurrentId == "DeleteIndicator" && !this.isHasIndicator)
                        return;
                    if (CurrentId == "delblock" && !isHasBlock)
                        return;
                    ButtonClick(CurrentId);
                }

            }
        }

        /// <summary>
        /// Tracks the hovered item in _mouseMoveIndex and sets the cursor; DrawBackground and
        /// DrawString read the hover state.
        /// </summary>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (IsHasMengCeng) return;
                // Reset on every move, so leaving all items clears the hover.
                this._mouseMoveIndex = -1;
                if (this._itemList == null) return;
                // Hovering the expand icon needs overflow entries. It takes priority, shows a hand
                // cursor and skips the item checks.
                isExpandMouseHover = eRect.Contains(e.Location) && menuItemList.Count > 0 && _itemList.Count > 0;
                if (isExpandMouseHover)
                {
                    this.ParentControl.Cursor = Cursors.Hand;
                    this.InvalidateRegion(this);
                    return;
                }
                bool hand = false;
                // Unlike OnMouseDown there is no break, so a later matching item overwrites
                // _mouseMoveIndex.
                for (int i = 0; i < this._itemList.Count; i++)
                {
                    if (isFilterCommunity && (this._itemList[i].Id != "IndicatorCalculation" && this._itemList[i].Id != "DataFilter"))
                    {
                        continue;
                    }

                    if (isTestAnaly && (this._itemList[i].Id != "SaveModel" && this._itemList[i].Id != "DataFilter"))
                    {
                        continue;
                    }
                    // Same pressable rule as OnMouseDown: a visible item, or a hidden "combox"
                    // item while hidden items exist.
                    if (this._itemList[i].IsHide && this._itemList[i].Id == "combox" && _hideItems != null && _hideItems.Count > 0 || !this._itemList[i].IsHide)
                    {
                        // The hover zone reaches 10 pixels past the item's right edge.
                        Rectangle rect1 = new Rectangle(_itemList[i].ClientRectangle.Left, _itemList[i].ClientRectangle.Top, _itemList[i].ClientRectangle.Width + 10, _itemList[i].ClientRectangle.Height);
                        switch (_itemList[i].Id)
                        {
                            case "CancelDataFilter":
                                Rectangle rectMouseMove = rect1;
                                // Removal buttons with an arrow widen their zone by the arrow
                                // width as well.
                                if (this._itemList[i].Expand_Icon != null)
                                {
                                    rectMouseMove = new Rectangle(rect1.Left, rect1.Top, rect1.Width + this._itemList[i].Expand_Icon.Width, rect1.Height);
                                }
                                if (rectMouseMove.Contains(e.Location))
                                {
                                    this._mouseMoveIndex = i;
                                }
                                break;
                            case "DeleteIndicator":
                                Rectangle deleteRect = rect1;
                                if (this._itemList[i].Expand_Icon != null)
                                {
                                    deleteRect = new Rectangle(rect1.Left, rect1.Top, rect1.Width + this._itemList[i].Expand_Icon.Width, rect1.Height);
                                }
                                if (deleteRect.Contains(e.Location))
                                {
                                    this._mouseMoveIndex = i;
                                }
                                break;
                            case "EditParamter":
                            case "IndicatorCalculation":
                            case "SaveModel":
                            case "ExportExcel":
                            case "DataStatistics":
                            case "RetuOld":
                                Rectangle expandeRect = rect1;
                                if (this._itemList[i].Expand_Icon != null)
                                {
                                    // RetuOld with its dropdown hovers only its body: moved 5
                                    // pixels right and made margin plus 10 narrower. Other arrow
                                    // buttons widen by the arrow width.
                                    if (_itemList[i].Id == "RetuOld" && IsShowRetuMenu)
                                        expandeRect = new Rectangle(expandeRect.Left + 5, expandeRect.Top, (expandeRect.Width - this._itemList[i].Margon - 10), expandeRect.Height);
                                    else
                                        expandeRect = new Rectangle(rect1.Left, rect1.Top, rect1.Width + this._itemList[i].Expand_Icon.Width, rect1.Height);
                                }
                                if (expandeRect.Contains(e.Location))
                                {
                                    this._mouseMoveIndex = i;
                                }
                                break;
                            case "Helper":
                                // Help counts as hovered inside its own rect or the widened one,
                                // and it is the only item that turns the cursor into a hand.
                                if (_itemList[i].ClientRectangle.Contains(e.Location) || rect1.Contains(e.Location))
                                {
                                    hand = _itemList[i].Id == "Helper" ? true : false;
                                    this._mouseMoveIndex = i;
                                }
                                break;
                            default:
                                if (rect1.Contains(e.Location))
                                {
                                    hand = _itemList[i].Id == "Helper" ? true : false;
                                    this._mouseMoveIndex = i;
                                }
                                break;
                        }
                    }
                }
                // The cursor is set and the strip redrawn on every move.
                this.ParentControl.Cursor = hand ? Cursors.Hand : Cursors.Default;
                this.InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so mouse tracking does not throw.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (IsHasMengCeng) return;
            base.OnMouseUp(sender, e);
            // Releasing the button drops the pressed look of the expand icon; releases in guide
            // mode are ignored.
            isExpandMouseClick = false;
            this.InvalidateRegion(this);
        }

        public override void OnMouseLeave(MouseEventArgs e)
        {
            if (IsHasMengCeng) return;
            base.OnMouseLeave(e);
            isExpandMouseHover = false;
            isExpandMouseClick = false;
            // Leaving the strip clears the hover and pressed states so nothing stays highlighted.
            this._mouseMoveIndex = -1;
            this.InvalidateRegion(this);
        }

        public void Refresh()
        {
            // A public redraw that changes no state.
            this.InvalidateRegion(this);
        }
        public override void Dispose()
        {
            // After the base, every dropdown that was built is released, the events are detached,
            // and the ToolStrip and both lists are emptied and set to null.
            base.Dispose();
            MenuDispose(drop_paramter_menu);
            MenuDispose(drop_hide_menu);
            MenuDispose(drop_indManage_menu);
            MenuDispose(drop_model_menu);
            MenuDispose(drop_excel_menu);
            MenuDispose(drop_clear_filter_menu);
            MenuDispose(drop_group_statistic_menu);
            MenuDispose(drop_retu_menu);
            MenuDispose(drop_style_menu);
            MenuDispose(drop_money);
            MenuDispose(drop_compare_menu);
            MenuDispose(drop_ind_width);
            // Nulling the events drops the references to all subscribers.
            DropContextMenuSelectedItem = null;
            GuideMouseDown = null;
            ButtonSelectChanged = null;
            ButtonClick = null;
            // The ToolStrip copy is disposed and set to null.
            if (_menu != null)
            {
                _menu.Dispose();
                _menu = null;
            }
            // The overflow list is emptied, trimmed and set to null.
            if (menuItemList != null)
            {
                menuItemList.Clear();
                menuItemList.TrimExcess();
                menuItemList = null;
            }
            if (_hideItems != null)
            {
                _hideItems.Clear();
                _hideItems.TrimExcess();
                _hideItems = null;
            }
        }

        private void MenuDispose(DropContextMenu menu)
        {
            if (menu != null)
            {
                // Detaches the per-button selection and close handlers before disposing. Menus
                // that were never built are null and are skipped.
                menu.SelectedItemChanged -= drop_context_menu_SelectedItemChanged;
                menu.Closed -= drop_paramter_menu_Closed;
                menu.Dispose();
                menu = null;
            }
        }
    }
}
