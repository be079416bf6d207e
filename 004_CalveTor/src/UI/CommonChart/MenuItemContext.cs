/*
 * Wraps a DropContextMenu as a right-click menu whose items and size are set up once, in the
 * constructor, from a MenuMode, a mark string and a browser type. The constructor stores those
 * three values, styles the menu and calls InitMenu, which builds one item layout per mode and sums
 * the item heights into the menu size. Before each Show, the flags passed to SetEnableList are
 * applied to the non-separator items in order. AddItem and RemoveItem can change the list later
 * and keep the height in step. A click comes back through SelectedItemChanged and is raised again
 * as OnMenuItemSelected with the mode, the mark and the clicked item's Name, which for the items
 * InitMenu builds is a MenuItemText constant or, for separators, an empty string; Dispose drops
 * subscribers and releases the menu.
 */
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.CommonChart
{
    /// <summary>
    /// 树形控件 右键展开菜单
    /// </summary>
    public class TreeContextMenu
    {
        /// <summary>
        /// 指标菜单项点击
        /// </summary>
        public event DMenuItemSelected OnMenuItemSelected;

        /// <summary>
        /// 菜单
        /// </summary>
        private DropContextMenu _dropContextMenu;

        /// <summary>
        /// 菜单是否现在列表
        /// </summary>
        private bool[] _enableList = new bool[0];

        /// <summary>
        /// 标记
        /// </summary>
        private string _mark;

        /// <summary>
        /// 右键菜单样式
        /// </summary>
        private MenuMode _menuMode;

        /// <summary>
        /// Read only inside InitMenu, where seven browser types (Block, Combination, Broker,
        /// BrokerFinancialCompare, FinancialCompare, Issuer, LocalDebt) suppress the
        /// TemplateDynamicStock entry in the MyTemplateMenu1 and SystemTemplateMenu layouts.
        /// </summary>
        private Global.BrowserType browserType;

        /// <param name="menuMode"></param>
        /// <param name="mark"></param>
        public TreeContextMenu( MenuMode menuMode,string mark,Global.BrowserType bType)
        {
            // These three fields must be set before InitMenu runs at the end of the constructor.
            // InitMenu reads _menuMode to pick the layout, _mark to choose between template and
            // indicator entries, and browserType to decide on the dynamic-stock entry, so moving
            // these assignments below InitMenu would build the wrong menu.
            browserType = bType;
            _mark = mark;
            _menuMode = menuMode;
            // One DropContextMenu is created per instance and kept until Dispose; its item set is
            // built once here and afterwards changed only through AddItem and RemoveItem.
            _dropContextMenu = new DropContextMenu();
            // Clicks are routed to DropContextMenuSelectedItemChanged, which turns them into
            // OnMenuItemSelected; Dispose does not remove this handler but disposes and drops the
            // menu itself.
            _dropContextMenu.SelectedItemChanged += DropContextMenuSelectedItemChanged;
            // Visual settings only: a top border line and two fixed grey brushes from BrushManager
            // for the icon area and the menu body; they play no part in sizing or item handling.
            _dropContextMenu.IsDrawTopLine = true;
            _dropContextMenu.IconBackground = UI.Base.BrushManager.Brush_222_222_222;
            _dropContextMenu.BackgroundBrush = UI.Base.BrushManager.Brush_235_235_235;
            // InitMenu fills ItemList, Size and MenuItemHeight for the chosen mode; if the mode
            // matches no case, these stay as the new DropContextMenu left them.
            InitMenu(_dropContextMenu);

        }

        /// <summary>
        /// Handler for the inner menu's selection. It adds the mode and mark this instance was
        /// built with, so one subscriber can serve several TreeContextMenu instances and tell them
        /// apart.
        /// </summary>
        private void DropContextMenuSelectedItemChanged(Item item)
        {
            // Without subscribers the click is ignored. The item's Name, not its ItemText, is
            // passed on, so the SystemTemplateMenu hint entry, which shows TemplateHint text,
            // reaches subscribers as SystemTemplateHint.
            if (OnMenuItemSelected != null)
                OnMenuItemSelected(_menuMode, _mark, item.Name);
        }

        /// <summary>
        /// 设置菜单是否可用列表
        /// </summary>
        /// <param name="list"></param>
        public void SetEnableList(bool[] list)
        {
            // Only the array reference is stored and nothing changes on screen yet; Show reads the
            // flags each time it runs, so edits to the same array take effect at the next Show.
            // The flags stay in force for every later Show until replaced.
            _enableList = list;
        }

        /// <summary>
        /// 显示
        /// </summary>
        /// <param name="location"></param>
        public void Show(Control pControl, Point location)
        {
            // An empty flag array, the initial state, skips the loop, so every item keeps whatever
            // Enabled value it already had, including values set by an earlier Show.
            if (_enableList.Length > 0)
            {
                // j counts flags consumed while i walks the items; the two drift apart because
                // separators consume no flag. For MyIndexTreeMenu2 (hint, line, MoveTo, line,
                // UnCollect) with flags {true, false, true}, the hint gets true, MoveTo false and
                // UnCollect true.
                int j = 0;
                for (int i = 0; i < _dropContextMenu.ItemList.Count; i++)
                {
                    // Separators are skipped without using up a flag, so flag positions count only
                    // text items and callers need not pad the array for lines.
                    if (_dropContextMenu.ItemList[i].Item_Type == Item.ItemType.Line) continue;
                    // A flag array shorter than the number of text items stops the loop early and
                    // leaves the remaining items as they were; with a longer array the extra flags
                    // are never read.
                    if (j >= _enableList.Length) break;
                    // Items appended by AddItem sit at the end of the list, so they take the flags
                    // that follow those of the built-in items.
                    _dropContextMenu.ItemList[i].Enabled = _enableList[j];
                    j++;
                }
            }
            // The flags are applied before this call, so SetEnableList must be called before Show
            // for its values to appear in the menu shown now.
            _dropContextMenu.Show(pControl, location, "");
        }
        /// <summary>
        /// 菜单初始化
        /// </summary>
        /// <param name="menu"></param>
        private void InitMenu(DropContextMenu menu)
        {
            // Each case builds a fresh list, adds each text item's ItemHeight and each separator's
            // LineHeight to a running total, then sets Size to a DPI-scaled width of 100 or 130
            // and the total plus a small padding, copies that height into MenuItemHeight and
            // assigns the list.
            switch (_menuMode)
            {
                // Layout: IndicatorHint, separator, AddIndicator, separator, Collect. The height
                // is 3 × ItemHeight + 2 × LineHeight + 3; with ItemHeight 24 and LineHeight 5, for
                // example, that gives 72 + 10 + 3 = 85.
                case MenuMode.IndexTreeMenu:
                    #region 点击 系统指标树 中 指标
                    int height = 0;
                    List<Item> list = new List<Item>();
                    // Name and ItemText get the same constant, so the text shown and the value
                    // delivered to subscribers agree.
                    Item item = new Item { Name = MenuItemText.IndicatorHint, ItemText = MenuItemText.IndicatorHint, Item_Type = Item.ItemType.Text };
                    list.Add(item);
                    height += item.ItemHeight;
                    // Separator items have an empty Name and add LineHeight instead of ItemHeight
                    // to the total.
                    item = new Item { Name = "", ItemText = "", Item_Type = Item.ItemType.Line };
                    list.Add(item);
                    height += item.LineHeight;
                    item = new Item { Name = MenuItemText.AddIndicator, ItemText = MenuItemText.AddIndicator, Item_Type = Item.ItemType.Text };
                    list.Add(item);
                    height += item.ItemHeight;
                    item = new Item { Name = "", ItemText = "", Item_Type = Item.ItemType.Line };
                    list.Add(item);
                    height += item.LineHeight;
                    item = new Item { Name = MenuItemText.Collect, ItemText = MenuItemText.Collect, Item_Type = Item.ItemType.Text };
                    list.Add(item);
                    height += item.ItemHeight;
                    // The width goes through DPIHelper, so it scales with display settings; the
                    // height is the summed item heights plus 3, and MenuItemHeight is set to that
                    // same total.
                    menu.Size = new Size(DPIHelper.Instance.GetDPIValue(100), height + 3);
                    menu.MenuItemHeight = menu.Size.Height;
                    menu.ItemList = list;
                    #endregion
                    break;
                // Layout: IndicatorIn, IndicatorNodeIn, with no separators.
                case MenuMode.IndexTreeMenu1:
                    #region 点击 系统指标树 中 节点
                    List<Item> listD = new List<Item>();
                    Item itemD = new Item { Name = MenuItemText.IndicatorIn, ItemText = MenuItemText.IndicatorIn, Item_Type = Item.ItemType.Text };
                    listD.Add(itemD);
                    itemD = new Item { Name = MenuItemText.IndicatorNodeIn, ItemText = MenuItemText.IndicatorNodeIn, Item_Type = Item.ItemType.Text };
                    listD.Add(itemD);
                    // The height uses the second item's ItemHeight twice, which equals a summed
                    // total as long as both items report the same ItemHeight.
                    menu.Size = new Size(DPIHelper.Instance.GetDPIValue(100), itemD.ItemHeight * 2 + 3);
                    menu.MenuItemHeight = menu.Size.Height;
                    menu.ItemList = listD;
                    #endregion
                    break;
                //我的指标右键
                case MenuMode.MyIndexTreeMenu0:
                    #region 点击 我的指标树 中 节点
                    // Layout: AddBrotherNode, AddChildNode, separator, MoveTo, separator, ReName,
                    // Delete, separator, then three import/export entries. That is 8 text items
                    // and 3 separators, so the height is 8 × ItemHeight + 3 × LineHeight + 3.
                    int myNodeHeight = 0;
                    List<Item> myNodeItems = new List<Item>();
                    Item myNodeItem = new Item { Name = MenuItemText.AddBrotherNode, ItemText = MenuItemText.AddBrotherNode, Item_Type = Item.ItemType.Text };
                    myNodeItems.Add(myNodeItem);
                    myNodeHeight += myNodeItem.ItemHeight;
                    myNodeItem = new Item { Name = MenuItemText.AddChildNode, ItemText = MenuItemText.AddChildNode, Item_Type = Item.ItemType.Text };
                    myNodeItems.Add(myNodeItem);
                    myNodeHeight += myNodeItem.ItemHeight;
                    myNodeItem = new Item { Name = "", ItemText = "", Item_Type = Item.ItemType.Line };
                    myNodeItems.Add(myNodeItem);
                    myNodeHeight += myNodeItem.LineHeight;
                    myNodeItem = new Item { Name = MenuItemText.MoveTo, ItemText = MenuItemText.MoveTo, Item_Type = Item.ItemType.Text };
                    myNodeItems.Add(myNodeItem);
                    myNodeHeight += myNodeItem.ItemHeight;
                    myNodeItem = new Item { Name = "", ItemText = "", Item_Type = Item.ItemType.Line };
                    myNodeItems.Add(myNodeItem);
                    myNodeHeight += myNodeItem.LineHeight;
                    myNodeItem = new Item { Name = MenuItemText.ReName, ItemText = MenuItemText.ReName, Item_Type = Item.ItemType.Text };
                    myNodeItems.Add(myNodeItem);
                    myNodeHeight += myNodeItem.ItemHeight;
                    myNodeItem = new Item { Name = MenuItemText.Delete, ItemText = MenuItemText.Delete, Item_Type = Item.ItemType.Text };
                    myNodeItems.Add(myNodeItem);
                    myNodeHeight += myNodeItem.ItemHeight;
                    myNodeItem = new Item { Name = "", ItemText = "", Item_Type = Item.ItemType.Line };
                    myNodeItems.Add(myNodeItem);
                    myNodeHeight += myNodeItem.LineHeight;
                    //我的模板
                    if (_mark == "4")
                    {
                        // Reached only when the mark is exactly "4": the three entries are
                        // TemplateIn, TemplateNodeIn and TemplateNodeOut. Both branches add three
                        // items, so the height and the flag positions Show uses are the same
                        // either way.
                        myNodeItem = new Item { Name = MenuItemText.TemplateIn, ItemText = MenuItemText.TemplateIn, Item_Type = Item.ItemType.Text };
                        myNodeHeight += myNodeItem.ItemHeight;
                        myNodeItems.Add(myNodeItem);

                        myNodeItem = new Item { Name = MenuItemText.TemplateNodeIn, ItemText = MenuItemText.TemplateNodeIn, Item_Type = Item.ItemType.Text };
                        myNodeHeight += myNodeItem.ItemHeight;
                        myNodeItems.Add(myNodeItem);

                        myNodeItem = new Item { Name = MenuItemText.TemplateNodeOut, ItemText = MenuItemText.TemplateNodeOut, Item_Type = Item.ItemType.Text };
                        myNodeHeight += myNodeItem.ItemHeight;
                        myNodeItems.Add(myNodeItem);
                    }
                    else
                    {
                        // Any mark other than "4", including null, gets the indicator entries
                        // IndicatorIn, IndicatorNodeIn and IndicatorNodeOut.
                        myNodeItem = new Item { Name = MenuItemText.IndicatorIn, ItemText = MenuItemText.IndicatorIn, Item_Type = Item.ItemType.Text };
                        myNodeHeight += myNodeItem.ItemHeight;
                        myNodeItems.Add(myNodeItem);

                        myNodeItem = new Item { Name = MenuItemText.IndicatorNodeIn, ItemText = MenuItemText.IndicatorNodeIn, Item_Type = Item.ItemType.Text };
                        myNodeHeight += myNodeItem.ItemHeight;
                        myNodeItems.Add(myNodeItem);

                        myNodeItem = new Item { Name = MenuItemText.IndicatorNodeOut, ItemText = MenuItemText.IndicatorNodeOut, Item_Type = Item.ItemType.Text };
                        myNodeHeight += myNodeItem.ItemHeight;
                        myNodeItems.Add(myNodeItem);

                    }
                    menu.Size = new Size(DPIHelper.Instance.GetDPIValue(100), myNodeHeight + 3);
                    menu.MenuItemHeight = menu.Size.Height;
                    menu.ItemList = myNodeItems;

                    #endregion
                    break;
                case MenuMode.MyIndexTreeMenu1:
                    #region 点击 我的指标树 中 指标
                    // Layout: IndicatorHint, separator, MoveTo, separator, ReName, Delete, then
                    // four import/export entries with no separator before them, giving 8 text
                    // items and 2 separators. For SetEnableList, flag 0 is the hint, 1 MoveTo, 2
                    // ReName, 3 Delete, and 4 to 7 the IndicatorIn, IndicatorNodeIn, IndicatorOut
                    // and IndicatorNodeOut entries.
                    int myIndicatorHeight = 0;
                    List<Item> myIndicatorItems = new List<Item>();
                    Item myIndicatorItem = new Item { Name = MenuItemText.IndicatorHint, ItemText = MenuItemText.IndicatorHint, Item_Type = Item.ItemType.Text };
                    myIndicatorItems.Add(myIndicatorItem);
                    myIndicatorHeight += myIndicatorItem.ItemHeight;
                    myIndicatorItem = new Item { Name = "", ItemText = "", Item_Type = Item.ItemType.Line };
                    myIndicatorItems.Add(myIndicatorItem);
                    myIndicatorHeight += myIndicatorItem.LineHeight;
                    myIndicatorItem = new Item { Name = MenuItemText.MoveTo, ItemText = MenuItemText.MoveTo, Item_Type = Item.ItemType.Text };
                    myIndicatorItems.Add(myIndicatorItem);
                    myIndicatorHeight += myIndicatorItem.ItemHeight;
                    myIndicatorItem = new Item { Name = "", ItemText = "", Item_Type = Item.ItemType.Line };
                    myIndicatorItems.Add(myIndicatorItem);
                    myIndicatorHeight += myIndicatorItem.LineHeight;
                    myIndicatorItem = new Item { Name = MenuItemText.ReName, ItemText = MenuItemText.ReName, Item_Type = Item.ItemType.Text };
                    myIndicatorItems.Add(myIndicatorItem);
                    myIndicatorHeight += myIndicatorItem.ItemHeight;
                    myIndicatorItem = new Item { Name = MenuItemText.Delete, ItemText = MenuItemText.Delete, Item_Type = Item.ItemType.Text };
                    myIndicatorItems.Add(myIndicatorItem);
                    myIndicatorHeight += myIndicatorItem.ItemHeight;

                    myIndicatorItem = new Item { Name = MenuItemText.IndicatorIn, ItemText = MenuItemText.IndicatorIn, Item_Type = Item.ItemType.Text };
                    myIndicatorItems.Add(myIndicatorItem);
                    myIndicatorHeight += myIndicatorItem.ItemHeight;
                    myIndicatorItem = new Item { Name = MenuItemText.IndicatorNodeIn, ItemText = MenuItemText.IndicatorNodeIn, Item_Type = Item.ItemType.Text };
                    myIndicatorItems.Add(myIndicatorItem);
                    myIndicatorHeight += myIndicatorItem.ItemHeight;
                    myIndicatorItem = new Item { Name = MenuItemText.IndicatorOut, ItemText = MenuItemText.IndicatorOut, Item_Type = Item.ItemType.Text };
                    myIndicatorItems.Add(myIndicatorItem);
                    myIndicatorHeight += myIndicatorItem.ItemHeight;
                    myIndicatorItem = new Item { Name = MenuItemText.IndicatorNodeOut, ItemText = MenuItemText.IndicatorNodeOut, Item_Type = Item.ItemType.Text };
                    myIndicatorItems.Add(myIndicatorItem);
                    myIndicatorHeight += myIndicatorItem.ItemHeight;

                    menu.Size = new Size(DPIHelper.Instance.GetDPIValue(100), myIndicatorHeight + 3);
                    menu.MenuItemHeight = menu.Size.Height;
                    menu.ItemList = myIndicatorItems;
                    #endregion
                    break;
                case MenuMode.MyIndexTreeMenu2:
                    #region 点击 收藏指标树 中 指标
                    // Layout for a collected indicator: IndicatorHint, separator, MoveTo,
                    // separator, UnCollect. It has 3 text items and 2 separators, the same shape
                    // as IndexTreeMenu, with MoveTo and UnCollect in place of AddIndicator and
                    // Collect.
                    int collectedHeight = 0;
                    List<Item> collectedItems = new List<Item>();
                    Item collectedItem = new Item { Name = MenuItemText.IndicatorHint, ItemText = MenuItemText.IndicatorHint, Item_Type = Item.ItemType.Text };
                    collectedItems.Add(collectedItem);
                    collectedHeight += collectedItem.ItemHeight;
                    collectedItem = new Item { Name = "", ItemText = "", Item_Type = Item.ItemType.Line };
                    collectedItems.Add(collectedItem);
                    collectedHeight += collectedItem.LineHeight;
                    collectedItem = new Item { Name = MenuItemText.MoveTo, ItemText = MenuItemText.MoveTo, Item_Type = Item.ItemType.Text };
                    collectedItems.Add(collectedItem);
                    collectedHeight += collectedItem.ItemHeight;
                    collectedItem = new Item { Name = "", ItemText = "", Item_Type = Item.ItemType.Line };
                    collectedItems.Add(collectedItem);
                    collectedHeight += collectedItem.LineHeight;
                    collectedItem = new Item { Name = MenuItemText.UnCollect, ItemText = MenuItemText.UnCollect, Item_Type = Item.ItemType.Text };
                    collectedItems.Add(collectedItem);
                    collectedHeight += collectedItem.ItemHeight;
                    menu.Size = new Size(DPIHelper.Instance.GetDPIValue(100), collectedHeight + 3);
                    menu.MenuItemHeight = menu.Size.Height;
                    menu.ItemList = collectedItems;
                    #endregion
                    break;
                case MenuMode.RootNodeMenu:
                    #region 点击 我的指标树 中 Root
                    // A single AddChildNode entry, so the height is one ItemHeight plus 3.
                    List<Item> rootItems = new List<Item>();
                    Item rootItem = new Item { Name = MenuItemText.AddChildNode, ItemText = MenuItemText.AddChildNode, Item_Type = Item.ItemType.Text };
                    rootItems.Add(rootItem);

                    menu.Size = new Size(DPIHelper.Instance.GetDPIValue(100), rootItem.ItemHeight + 3);
                    menu.MenuItemHeight = menu.Size.Height;
                    menu.ItemList = rootItems;
                    #endregion
                    break;
                case MenuMode.MyTemplateMenu0:
                    #region 点击 我的模板 中 节点
                    // Layout: AddBrotherNode, AddChildNode, separator, MoveTo, separator,
                    // TemplateEdit, Delete, giving 5 text items and 2 separators. Unlike
                    // MyIndexTreeMenu0, there is no ReName, no trailing separator and no
                    // import/export block.
                    int templateNodeHeight = 0;
                    List<Item> templateNodeItems = new List<Item>();
                    Item templateNodeItem = new Item { Name = MenuItemText.AddBrotherNode, ItemText = MenuItemText.AddBrotherNode, Item_Type = Item.ItemType.Text };
                    templateNodeItems.Add(templateNodeItem);
                    templateNodeHeight += templateNodeItem.ItemHeight;
                    templateNodeItem = new Item { Name = MenuItemText.AddChildNode, ItemText = MenuItemText.AddChildNode, Item_Type = Item.ItemType.Text };
                    templateNodeItems.Add(templateNodeItem);
                    templateNodeHeight += templateNodeItem.ItemHeight;
                    templateNodeItem = new Item { Name = "", ItemText = "", Item_Type = Item.ItemType.Line };
                    templateNodeItems.Add(templateNodeItem);
                    templateNodeHeight += templateNodeItem.LineHeight;
                    templateNodeItem = new Item { Name = MenuItemText.MoveTo, ItemText = MenuItemText.MoveTo, Item_Type = Item.ItemType.Text };
                    templateNodeItems.Add(templateNodeItem);
                    templateNodeHeight += templateNodeItem.ItemHeight;
                    templateNodeItem = new Item { Name = "", ItemText = "", Item_Type = Item.ItemType.Line };
                    templateNodeItems.Add(templateNodeItem);
                    templateNodeHeight += templateNodeItem.LineHeight;
                    templateNodeItem = new Item { Name = MenuItemText.TemplateEdit, ItemText = MenuItemText.TemplateEdit, Item_Type = Item.ItemType.Text };
                    templateNodeItems.Add(templateNodeItem);
                    templateNodeHeight += templateNodeItem.ItemHeight;
                    templateNodeItem = new Item { Name = MenuItemText.Delete, ItemText = MenuItemText.Delete, Item_Type = Item.ItemType.Text };
                    templateNodeItems.Add(templateNodeItem);
                    templateNodeHeight += templateNodeItem.ItemHeight;
                    menu.Size = new Size(DPIHelper.Instance.GetDPIValue(100), templateNodeHeight + 3);
                    menu.MenuItemHeight = menu.Size.Height;
                    menu.ItemList = templateNodeItems;
                    #endregion
                    break;
                case MenuMode.MyTemplateMenu1:
                    #region 点击 我的模板 中 某个模板
                    // Layout: TemplateHint, separator, MoveTo, separator, TemplateEdit, Delete,
                    // TemplateIn, TemplateNodeIn, TemplateOut, TemplateNodeOut, and then
                    // TemplateDynamicStock unless the browser type excludes it. That is 9 or 10
                    // text items with 2 separators.
                    int templateHeight = 0;
                    List<Item> templateItems = new List<Item>();
                    Item templateItem = new Item { Name = MenuItemText.TemplateHint, ItemText = MenuItemText.TemplateHint, Item_Type = Item.ItemType.Text };
                    templateItems.Add(templateItem);
                    templateHeight += templateItem.ItemHeight;
                    templateItem = new Item { Name = "", ItemText = "", Item_Type = Item.ItemType.Line };
                    templateItems.Add(templateItem);
                    templateHeight += templateItem.LineHeight;
                    templateItem = new Item { Name = MenuItemText.MoveTo, ItemText = MenuItemText.MoveTo, Item_Type = Item.ItemType.Text };
                    templateItems.Add(templateItem);
                    templateHeight += templateItem.ItemHeight;
                    templateItem = new Item { Name = "", ItemText = "", Item_Type = Item.ItemType.Line };
                    templateItems.Add(templateItem);
                    templateHeight += templateItem.LineHeight;
                    templateItem = new Item { Name = MenuItemText.TemplateEdit, ItemText = MenuItemText.TemplateEdit, Item_Type = Item.ItemType.Text };
                    templateItems.Add(templateItem);
                    templateHeight += templateItem.ItemHeight;
                    templateItem = new Item { Name = MenuItemText.Delete, ItemText = MenuItemText.Delete, Item_Type = Item.ItemType.Text };
                    templateItems.Add(templateItem);
                    templateHeight += templateItem.ItemHeight;
                    templateItem = new Item { Name = MenuItemText.TemplateIn, ItemText = MenuItemText.TemplateIn, Item_Type = Item.ItemType.Text };
                    templateItems.Add(templateItem);
                    templateHeight += templateItem.ItemHeight;
                    templateItem = new Item { Name = MenuItemText.TemplateNodeIn, ItemText = MenuItemText.TemplateNodeIn, Item_Type = Item.ItemType.Text };
                    templateItems.Add(templateItem);
                    templateHeight += templateItem.ItemHeight;
                    templateItem = new Item { Name = MenuItemText.TemplateOut, ItemText = MenuItemText.TemplateOut, Item_Type = Item.ItemType.Text };
                    templateItems.Add(templateItem);
                    templateHeight += templateItem.ItemHeight;
                    templateItem = new Item { Name = MenuItemText.TemplateNodeOut, ItemText = MenuItemText.TemplateNodeOut, Item_Type = Item.ItemType.Text };
                    templateItems.Add(templateItem);
                    templateHeight += templateItem.ItemHeight;
                    // The dynamic-stock entry is added only when browserType is none of the seven
                    // listed types. Because it comes last, leaving it out changes no other item's
                    // flag position in Show.
                    if (browserType != Global.BrowserType.Block && browserType != Global.BrowserType.Combination && browserType != Global.BrowserType.Broker 
                        && browserType != Global.BrowserType.BrokerFinancialCompare&&
                        browserType != Global.BrowserType.FinancialCompare && browserType != Global.BrowserType.Issuer && browserType != Global.BrowserType.LocalDebt)
                    {
                        templateItem = new Item { Name = MenuItemText.TemplateDynamicStock, ItemText = MenuItemText.TemplateDynamicStock, Item_Type = Item.ItemType.Text };
                        templateItems.Add(templateItem);
                        templateHeight += templateItem.ItemHeight;
                    }
                    // This layout and SystemTemplateMenu use a DPI-scaled width of 130 rather than
                    // 100; the height is the running total plus 3 as in the other cases.
                    menu.Size = new Size(DPIHelper.Instance.GetDPIValue(130), templateHeight + 3);
                    menu.MenuItemHeight = menu.Size.Height;
                    menu.ItemList = templateItems;
                    #endregion
                    break;
                case MenuMode.MyTemplateMenu2:
                    #region 点击 系统模板树 中 某个具体的系统模板
                    // Layout: TemplateIn and TemplateNodeIn only. As in IndexTreeMenu1, the height
                    // doubles the last item's ItemHeight.
                    List<Item> templateImportItems = new List<Item>();
                    Item templateImportItem = new Item { Name = MenuItemText.TemplateIn, ItemText = MenuItemText.TemplateIn, Item_Type = Item.ItemType.Text };
                    templateImportItems.Add(templateImportItem);
                    templateImportItem = new Item { Name = MenuItemText.TemplateNodeIn, ItemText = MenuItemText.TemplateNodeIn, Item_Type = Item.ItemType.Text };
                    templateImportItems.Add(templateImportItem);
                    menu.Size = new Size(DPIHelper.Instance.GetDPIValue(100), templateImportItem.ItemHeight * 2 + 3);
                    menu.MenuItemHeight = menu.Size.Height;
                    menu.ItemList = templateImportItems;
                    #endregion
                    break;
                case MenuMode.SystemTemplateMenu:
                    #region 点击 系统模板树 中 某个具体的系统模板
                    // Layout: one hint entry whose Name is SystemTemplateHint but whose displayed
                    // text is TemplateHint. It is followed by TemplateDynamicStock under the same
                    // browser-type rule as MyTemplateMenu1.
                    int systemTemplateHeight = 0;
                    List<Item> systemTemplateItems = new List<Item>();
                    Item systemTemplateItem = new Item { Name = MenuItemText.SystemTemplateHint, ItemText = MenuItemText.TemplateHint, Item_Type = Item.ItemType.Text };
                    systemTemplateItems.Add(systemTemplateItem);
                    systemTemplateHeight += systemTemplateItem.ItemHeight;
                    if (browserType != Global.BrowserType.Block && browserType != Global.BrowserType.Combination && browserType != Global.BrowserType.Broker 
                        && browserType != Global.BrowserType.BrokerFinancialCompare &&
                        browserType != Global.BrowserType.FinancialCompare && browserType != Global.BrowserType.Issuer && browserType != Global.BrowserType.LocalDebt)
                    {
                        systemTemplateItem = new Item { Name = MenuItemText.TemplateDynamicStock, ItemText = MenuItemText.TemplateDynamicStock, Item_Type = Item.ItemType.Text };
                        systemTemplateItems.Add(systemTemplateItem);
                        systemTemplateHeight += systemTemplateItem.ItemHeight;
                    }
                    menu.Size = new Size(DPIHelper.Instance.GetDPIValue(130), systemTemplateHeight + 3);
                    menu.MenuItemHeight = menu.Size.Height;
                    menu.ItemList = systemTemplateItems;
                    #endregion
                    break;
                case MenuMode.PlanTemplateMenu:
                    #region 点击 方案模板树 中 某个具体的计划模板
                    // A single TemplateHint entry at width 130; the padding here is 1 rather than
                    // 3, as in BlockDesc.
                    List<Item> planTemplateItems = new List<Item>();
                    Item planTemplateItem = new Item { Name = MenuItemText.TemplateHint, ItemText = MenuItemText.TemplateHint, Item_Type = Item.ItemType.Text };
                    planTemplateItems.Add(planTemplateItem);
                    menu.Size = new Size(DPIHelper.Instance.GetDPIValue(130), planTemplateItem.ItemHeight + 1);
                    menu.MenuItemHeight = menu.Size.Height;
                    menu.ItemList = planTemplateItems;
                    #endregion
                    break;
                case MenuMode.BlockDesc:
                    #region 点击 板块 树
                    // A single BlockHint entry with a DPI-scaled width of 100; the height is one
                    // ItemHeight plus 1.
                    List<Item> blockItems = new List<Item>();
                    Item blockItem = new Item { Name = MenuItemText.BlockHint, ItemText = MenuItemText.BlockHint, Item_Type = Item.ItemType.Text };
                    blockItems.Add(blockItem);
                    menu.Size = new Size(DPIHelper.Instance.GetDPIValue(100), blockItem.ItemHeight + 1);
                    menu.MenuItemHeight = menu.Size.Height;
                    menu.ItemList = blockItems;
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// 添加item
        /// </summary>
        /// <param name="item"></param>
        public void AddItem(Item item)
        {
            // Returns without effect when the item is null, after Dispose has set the menu to
            // null, or when the menu has no item list.
            if (item == null || _dropContextMenu == null || _dropContextMenu.ItemList == null) return;
            // An item the list already Contains is ignored, so adding it again changes neither the
            // list nor the height.
            if (_dropContextMenu.ItemList.Contains(item))return;
            // The new height starts from the current Size rather than being summed again, so it
            // keeps the padding InitMenu added. For example, a menu 85 high that gains a text item
            // with ItemHeight 24 becomes 109.
            int height = _dropContextMenu.Size.Height;
            List<Item> list = _dropContextMenu.ItemList;
            // The list is changed in place and then assigned back through ItemList, so the setter
            // receives the updated list.
            list.Add(item);
            if (item.Item_Type == Item.ItemType.Line) height += item.LineHeight;
            else height += item.ItemHeight;
            // The width is set to the DPI-scaled form of 110 whatever width the mode's layout
            // used, so after AddItem both 100-wide and 130-wide menus become 110 wide.
            _dropContextMenu.Size = new Size(DPIHelper.Instance.GetDPIValue(110), height);
            _dropContextMenu.MenuItemHeight = _dropContextMenu.Size.Height;
            _dropContextMenu.ItemList = list;
        }

        /// <summary>
        /// 删除item
        /// </summary>
        /// <param name="item"></param>
        public void RemoveItem(Item item)
        {
            // Same guards as AddItem. Removing an item that is not in the list does nothing, so
            // the height is never reduced for an item that is absent.
            if (item == null || _dropContextMenu == null || _dropContextMenu.ItemList == null) return;
            if (!_dropContextMenu.ItemList.Contains(item)) return;
            // The removed item's own height is subtracted from the current height, so adding and
            // then removing the same item restores the height exactly.
            int height = _dropContextMenu.Size.Height;
            List<Item> list = _dropContextMenu.ItemList;
            list.Remove(item);
            if (item.Item_Type == Item.ItemType.Line) height -= item.LineHeight;
            else height -= item.ItemHeight;
            // The width is reset to the DPI-scaled form of 100 regardless of the previous width,
            // so a menu widened to 110 by AddItem, or built at 130, becomes 100 wide.
            _dropContextMenu.Size = new Size(DPIHelper.Instance.GetDPIValue(100), height);
            _dropContextMenu.MenuItemHeight = _dropContextMenu.Size.Height;
            _dropContextMenu.ItemList = list;
        }

        /// <summary>
        /// 菜单名称
        /// </summary>
        public delegate void DMenuItemSelected(MenuMode menuMode, string mark, string itemText);

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Clearing the event first drops every subscriber, so this instance raises no
            // OnMenuItemSelected once disposal has begun.
            OnMenuItemSelected = null;
            // The null check, together with the reset to null below, makes a second Dispose call
            // do nothing; after Dispose, AddItem and RemoveItem return at their guards.
            if (_dropContextMenu != null)
            {
                _dropContextMenu.Dispose();
                _dropContextMenu = null;
            }
        }
    }
    /// <summary>
    /// 菜单标签
    /// </summary>
    public class MenuItemText
    {
        #region 右键菜单
        /// <summary>
        /// 新建同级节点 我的指标 和我的模板会用到
        /// </summary>
        public const string AddBrotherNode = "新建同级节点";
        /// <summary>
        /// 新建子节点 我的指标 和我的模板会用到
        /// </summary>
        public const string AddChildNode = "新建子节点";
        /// <summary>
        /// 移动到 我的指标 和我的模板和备注名模式会用到
        /// </summary>
        public const string MoveTo = "移动到";
        /// <summary>
        /// 重命名 我的指标 和我的模板会用到
        /// </summary>
        public const string ReName = "重命名";
        /// <summary>
        /// 删除 我的指标 和我的模板和备注名模式会用到
        /// </summary>
        public const string Delete = "删除";
        /// <summary>
        /// 指标帮助 都会用到
        /// </summary>
        public const string IndicatorHint = "指标帮助";
        /// <summary>
        /// 模板说明 在有模板的地方会用到
        /// </summary>
        public const string TemplateHint = "模板说明";


        /// <summary>
        /// 模板编辑 我的模板 会用到
        /// </summary>
        public const string TemplateEdit = "模板编辑";
        /// <summary>
        /// 模板导入 我的模板 会用到
        /// </summary>
        public const string TemplateIn = "模板导入";
        /// <summary>
        /// 模板导出 我的指标 和我的模板 会用到
        /// </summary>
        public const string TemplateOut = "模板导出";
        /// <summary>
        /// 模板节点导入 备注名模块会用到
        /// </summary>
        public const string TemplateNodeIn = "模板节点导入";
        /// <summary>
        /// 模板节点导出 我的指标 和我的模板 备注名模块会用到
        /// </summary>
        public const string TemplateNodeOut = "模板节点导出";
        /// <summary>
        /// 设置备注名 备注名 会用到
        /// </summary>
        public const string SetRemarkName = "设置备注名";
        /// <summary>
        /// 取消收藏指标 收藏指标会用到
        /// </summary>
        public const string UnCollect = "取消收藏";
        /// <summary>
        /// 收藏指标 在有指标的地方会用到
        /// </summary>
        public const string Collect = "收藏指标";
        /// <summary>
        /// 添加指标 右键点击系统 指标树会用到
        /// </summary>
        public const string AddIndicator = "添加指标";
        /// <summary>
        /// 系统模板说明
        /// </summary>
        public const string SystemTemplateHint = "系统模板说明";

        /// <summary>
        /// 指标导入  我的指标/系统指标树 会提示
        /// </summary>
        public const string IndicatorIn = "指标导入";
        /// <summary>
        /// 指标导出  我的指标 会提示
        /// </summary>
        public const string IndicatorOut = "指标导出";
        /// <summary>
        /// 存为动态选股板块  我的模板、系统模板 中模板数据
        /// </summary>
        public const string TemplateDynamicStock = "存为动态选股板块";
        /// <summary>
        /// 指标节点导入 我的指标 会提示
        /// </summary>
        public const string IndicatorNodeIn = "指标节点导入";
        /// <summary>
        /// 指标节点导出 我的指标 会提示
        /// </summary>
        public const string IndicatorNodeOut = "指标节点导出";
        /// <summary>
        /// 板块说明 板块树 会提示
        /// </summary>
        public const string BlockHint = "板块说明";
        /// <summary>
        /// 分类说明文档
        /// </summary>
        public const string ClassifyDoc = "分类说明文档";
        #endregion

    }
}
