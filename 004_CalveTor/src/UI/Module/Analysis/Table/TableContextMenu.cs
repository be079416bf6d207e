using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;

namespace CalveTor.UI.Module.Analysis.Table
{
    /// <summary>
    /// Right-click menus of the tables. Each Show builds the items for its table, and a click
    /// raises MenuItemClick with the item's MenuItemMode (and, for collecting, whether the
    /// indicator is to be collected), Add_Click for adding the rows to the self-selected list, or
    /// BlockSequenceClick with the item's name in the block sequence table.
    /// </summary>
    public partial class TableContextMenu : IDisposable
    {
        public delegate void MenuItemClickChanged(MenuItemMode itemMode, bool isCollect);
        public delegate void Add_ClickHandler(string blockId);
        public delegate void MenuItemClickHandler(string id);

        public event MenuItemClickChanged MenuItemClick;
        /// <summary>
        /// Raised with the id of the user's block the rows go to: 自选股, the block the item names
        /// (the block manager knows a user block by its name).
        /// </summary>
        public event Add_ClickHandler Add_Click;
        public event MenuItemClickHandler BlockSequenceClick;

        private DropContextMenu dropContextMenu;
        private bool isCollect;
        private bool isQuoteItemVisible = true;
        private bool isBlockSequenceMenu;

        public TableContextMenu()
        {
            dropContextMenu = new DropContextMenu();
            dropContextMenu.IsDrawTopLine = true;
            dropContextMenu.IconBackground = BrushManager.Brush_222_222_222;
            dropContextMenu.BackgroundBrush = BrushManager.Brush_253_253_253;
            dropContextMenu.SelectedItemChanged += dropContextMenu_SelectedItemChanged;
        }

        #region 菜单

        private static Item CreateItem(MenuItemMode mode, string text)
        {
            return new Item { Name = mode.ToString(), ItemText = text, Item_Type = Item.ItemType.Text, MenuItemMode = mode };
        }

        private static Item CreateItem(string name, string text)
        {
            return new Item { Name = name, ItemText = text, Item_Type = Item.ItemType.Text };
        }

        private static void AddLine(List<Item> list)
        {
            if (list.Count > 0 && list[list.Count - 1].Item_Type != Item.ItemType.Line)
                list.Add(new Item { Name = "", ItemText = "", Item_Type = Item.ItemType.Line });
        }

        private void Show(Control control, Point location, List<Item> list, bool blockSequence = false)
        {
            isBlockSequenceMenu = blockSequence;
            if (list.Count > 0 && list[list.Count - 1].Item_Type == Item.ItemType.Line)
                list.RemoveAt(list.Count - 1);
            if (list.Count == 0)
                return;
            int height = 0;
            foreach (Item item in list)
                height += item.Item_Type == Item.ItemType.Line ? item.LineHeight : item.ItemHeight;
            dropContextMenu.Size = new Size(DPIHelper.Instance.GetDPIValue(130), height + 3);
            dropContextMenu.MenuItemHeight = dropContextMenu.Size.Height;
            dropContextMenu.ItemList = list;
            dropContextMenu.Show(control, location, "");
        }

        /// <summary>
        /// Menu of the data browser table: quote views, the indicator of the selected column
        /// (collect or cancel as isCollect says, only for system indicators), rows, blocks and
        /// export. Items of forbidModes are left out.
        /// </summary>
        public void ShowTableRightMenu(Control control, Point location, bool isCollect, bool isCustomerIndicator, bool existDataCol,
            bool isCalculateIndicator, BrowserType browserType, List<MenuItemMode> forbidModes)
        {
            this.isCollect = isCollect;
            List<Item> list = new List<Item>();
            if (existDataCol)
            {
                if (!isCalculateIndicator)
                    list.Add(CreateItem(MenuItemMode.ModifyParam, "修改参数"));
                if (!isCalculateIndicator && !isCustomerIndicator)
                    list.Add(CreateItem(MenuItemMode.CollectIndicator, isCollect ? "收藏指标" : "取消收藏"));
                list.Add(CreateItem(MenuItemMode.DeleteIndicator, "删除指标"));
                list.Add(CreateItem(MenuItemMode.RepeatInsertIndicator, "重复插入指标"));
                list.Add(CreateItem(MenuItemMode.IndicatorSort, "指标排序"));
                list.Add(CreateItem(MenuItemMode.IndicatorHelper, "指标说明"));
                AddLine(list);
            }
            list.Add(CreateItem(MenuItemMode.AllSelected, "全部勾选"));
            list.Add(CreateItem(MenuItemMode.AllNoSelected, "全部反选"));
            list.Add(CreateItem(MenuItemMode.CheckSelectedRows, "只勾选选中行"));
            list.Add(CreateItem(MenuItemMode.CheckNoSelectedRows, "只勾选未选中行"));
            list.Add(CreateItem(MenuItemMode.UpEliminate, "剔除以上"));
            list.Add(CreateItem(MenuItemMode.DownEliminate, "剔除以下"));
            AddLine(list);
            list.Add(CreateItem(MenuItemMode.DeleteSelectedRow, "删除选中行"));
            list.Add(CreateItem(MenuItemMode.DeleteNoSelectedRow, "删除未选中行"));
            list.Add(CreateItem(MenuItemMode.Clear, "清空"));
            ShowQuoteAndBlockMenu(control, location, isQuoteItemVisible, list, forbidModes);
        }

        /// <summary>
        /// Menu of the stock picker's result table.
        /// </summary>
        public void ShowRBroadRightMenu(Control control, Point location)
        {
            ShowQuoteAndBlockMenu(control, location, true, new List<Item>(), null);
        }

        private void ShowQuoteAndBlockMenu(Control control, Point location, bool quote, List<Item> items, List<MenuItemMode> forbidModes)
        {
            List<Item> list = new List<Item>();
            if (quote)
            {
                list.Add(CreateItem(MenuItemMode.MarketTrend, "走势图"));
                list.Add(CreateItem(MenuItemMode.DepthData, "深度资料"));
                AddLine(list);
            }
            list.AddRange(items);
            AddLine(list);
            list.Add(CreateItem(MenuItemMode.SaveBlock, "保存为板块"));
            list.Add(CreateItem(MenuItemMode.AddSelf, "加入自选股"));
            list.Add(CreateItem(MenuItemMode.ExcelExport, "导出Excel"));
            if (forbidModes != null)
                list.RemoveAll(t => t.Item_Type == Item.ItemType.Text && forbidModes.Contains(t.MenuItemMode));
            Show(control, location, list);
        }

        /// <summary>
        /// Shows or hides the quote views (走势图, 深度资料) of the table menu, for tables whose
        /// price columns can be hidden.
        /// </summary>
        public void SetHideMenuItem(bool isVisible)
        {
            isQuoteItemVisible = isVisible;
        }

        /// <summary>
        /// Menu of the financial compare table.
        /// </summary>
        public void ShowFinancialMenu(Control control, Point location)
        {
            List<Item> list = new List<Item>();
            list.Add(CreateItem(MenuItemMode.DeleteSelectedRow, "删除"));
            list.Add(CreateItem(MenuItemMode.Clear, "清空"));
            Show(control, location, list);
        }

        /// <summary>
        /// Menu of the block sequence table; a click raises BlockSequenceClick with the item's name.
        /// </summary>
        public void ShowBlockSequenceRightMenu(Control control, Point location)
        {
            List<Item> list = new List<Item>();
            list.Add(CreateItem("modifyparam", "修改参数"));
            list.Add(CreateItem("delind", "删除指标"));
            AddLine(list);
            list.Add(CreateItem("delblock", "删除选中板块"));
            list.Add(CreateItem("clearblock", "清除全部板块"));
            Show(control, location, list, true);
        }

        #endregion 菜单

        private void dropContextMenu_SelectedItemChanged(Item item)
        {
            if (item == null || item.Item_Type == Item.ItemType.Line)
                return;
            if (isBlockSequenceMenu)
            {
                if (BlockSequenceClick != null)
                    BlockSequenceClick(item.Name);
                return;
            }
            if (item.MenuItemMode == MenuItemMode.AddSelf && Add_Click != null)
                Add_Click("自选股");
            if (MenuItemClick != null)
                MenuItemClick(item.MenuItemMode, isCollect);
        }

        public void Dispose()
        {
            MenuItemClick = null;
            Add_Click = null;
            BlockSequenceClick = null;
            if (dropContextMenu != null)
            {
                dropContextMenu.SelectedItemChanged -= dropContextMenu_SelectedItemChanged;
                dropContextMenu.Dispose();
                dropContextMenu = null;
            }
        }
    }
}
