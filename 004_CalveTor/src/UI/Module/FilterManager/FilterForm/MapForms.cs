/*
 * Shows a borderless pop-up form that hosts one MenuMapControl, through which a table column's
 * filter condition is chosen. The constructor builds three fixed item lists: one for text columns,
 * one for dates and one for numbers. The Show methods size the form and the control to the same
 * height, then hand the chosen list, and for dates and numbers a MapValue dictionary from
 * MapDataHelper, to the control. Selection, button and close callbacks from the control are
 * relayed through this form's own events, and the form hides itself first. GetMapFormTopAndHeight
 * lets a caller place the form below or above an anchor within the screen bottom.
 */
#region Using Directives

using EmCore.Utils;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MenuItemMode = CalveTor.UI.Module.Analysis.Table.TableContextMenu.MenuItemMode;

#endregion

namespace CalveTor.UI.Module.FilterManager.FilterForm
{
    /// <summary>
    /// 作用：匹配表格字段的列表
    /// </summary>

    public class MapForms : Form
    {
        #region 变量

        /// <summary>
        /// Created in Ini and set to null on disposal; every Show, CloseControl and Tab call is
        /// forwarded to it, so none of them may run after disposal.
        /// </summary>
        MenuMapControl columnDrapDownMenu = null;
        //字符串项集合
        private List<Item> strItemList = new List<Item>();
        //日期项集合
        private List<Item> dateItemList = new List<Item>();
        //数字项集合
        private List<Item> numItemList = new List<Item>();

        /// <summary>
        /// 字符串MenuItem集合
        /// </summary>
        public List<Item> StrItemList
        {
            // Returns the live list that this form measures and clears on disposal, not a copy, so
            // items a caller adds or removes change the heights computed here.
            get
            {
                return strItemList;
            }
        }

        /// <summary>
        /// 日期MenuItem的集合
        /// </summary>
        public List<Item> DateItemList
        {
            get
            {
                return dateItemList;
            }
        }

        /// <summary>
        /// 数字MenuItem的集合
        /// </summary>
        public List<Item> NumItemList
        {
            get
            {
                return numItemList;
            }
        }
        #endregion 变量

        #region 构造函数
        /// <summary>
        /// InitializeComponent sets the form's size and border first; Ini then adds the menu
        /// control and builds the three item lists. Both must run before any Show or height method,
        /// because those read the lists and the control.
        /// </summary>
        public MapForms()
        {
            this.InitializeComponent();
            Ini();
            this.Disposed += new EventHandler(MapForms_Disposed);
        }
        #endregion

        #region Ini
        private void Ini()
        {
            // The menu control fills the form from its top-left corner. Its height is set to the
            // form's height in every Show method, so the two stay equal.
            columnDrapDownMenu = new MenuMapControl();
            columnDrapDownMenu.CloseClickEvent += new MenuMapControl.CloseHandler(columnDrapDownMenu_CloseClickEvent);
            columnDrapDownMenu.Location = new Point(0, 0);
            this.Controls.Add(columnDrapDownMenu);
            columnDrapDownMenu.SelectedItemChanged += new MenuMapControl.SelectedItemChangedHandler(menuMap_SelectedItemChanged);
            columnDrapDownMenu.ButtonClick += new MenuMapControl.ButtonClickHandler(columnDrapDownMenu_ButtonClick);
            // Only the Tab key is handled here; it is passed to the control's TabKeys, and every
            // other key is ignored.
            this.KeyDown += new KeyEventHandler(MapForms_KeyDown);

            // These calls replace the empty lists from the field initializers with the populated
            // lists that the height calculations and the parameterless Show overloads use.
            strItemList = CreateStringItemList();
            dateItemList = CreateDateItemList();
            numItemList = CreateNumberItemList();
        }
        #endregion

        #region MapForms_Disposed
        /// <summary>
        /// Runs when the form's Disposed event fires. The form's events are cleared first, so no
        /// subscriber is called back during teardown. If any step throws, the exception is caught
        /// and discarded, and the steps after it do not run.
        /// </summary>
        private void MapForms_Disposed(object sender, EventArgs e)
        {
            try
            {
                this.SelectedItemChanged = null;
                this.ButtonClick = null;
                this.ClosedEvent = null;
                // Clearing empties the same list instances that StrItemList, DateItemList and
                // NumItemList hand out, so a caller still holding one of them sees an empty list
                // afterwards.
                this.DisposeItemList(strItemList);
                this.DisposeItemList(dateItemList);
                this.DisposeItemList(numItemList);

                if (columnDrapDownMenu != null)
                {
                    columnDrapDownMenu.Doispose();
                    columnDrapDownMenu = null;
                }

                // The helper reached through Intance, which every Show overload here uses to build
                // its dictionary, is disposed together with the form.
                MapDataHelper.Intance.Dispose();
            }
            catch
            {

            }
        }
        #endregion

        #region columnDrapDownMenu_CloseClickEvent
        /// <summary>
        /// Raised by the control's close button. The form hides, tells the control to close with
        /// location (0,0), and only then raises ClosedEvent, so subscribers see the form already
        /// hidden.
        /// </summary>
        private void columnDrapDownMenu_CloseClickEvent()
        {
            this.Visible = false;
            CloseControl(new Point());
            if (this.ClosedEvent != null)
            {
                this.ClosedEvent();
            }
        }
        #endregion

        #region MapForms_KeyDown
        private void MapForms_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
            {
                columnDrapDownMenu.TabKeys();
            }
        }
        #endregion

        #region menuMap_SelectedItemChanged
        /// <summary>
        /// The form hides only when someone subscribes to SelectedItemChanged. With no subscriber
        /// the selection is dropped and the form stays visible.
        /// </summary>
        void menuMap_SelectedItemChanged(Item selelctedItem, MenuMode mMode)
        {
            if (SelectedItemChanged != null)
            {
                this.Visible = false;
                SelectedItemChanged(selelctedItem, mMode);
            }
        }
        #endregion

        #region columnDrapDownMenu_ButtonClick
        /// <summary>
        /// Passes the start and end values through unchanged as objects, together with the isDate
        /// flag, so the receiver can tell how to cast them. As with selection, the form hides only
        /// when a subscriber exists.
        /// </summary>
        void columnDrapDownMenu_ButtonClick(object startValue, object endValue, bool isDate)
        {
            if (ButtonClick != null)
            {
                this.Visible = false;
                ButtonClick(startValue, endValue, isDate);
            }
        }
        #endregion

        #region ShowFilterString
        /// <summary>
        /// Shows the built-in text menu, with mapMenuId as the item to mark as selected.
        /// </summary>
        public void ShowFilterString(int mapMenuId, bool isNull)
        {
            this.ShowFilterString(mapMenuId, isNull, strItemList);
        }
        #endregion

        #region ShowFilterDataTime
        /// <summary>
        /// 显示过滤子菜单日期类型
        /// </summary>
        /// <param name="dataTimes"></param>
        /// <param name="selectId"></param>
        /// <param name="startDateTime"></param>
        /// <param name="endDateTime"></param>
        /// <param name="maxHeight"></param>
        /// <param name="isHasDefualtValue"></param>
        /// <param name="itemlists"></param>
        /// <param name="compareOpertion"></param>
        /// <param name="isNull"></param>
        public void ShowFilterDataTime(List<DateTime> dataTimes, int selectId, DateTime startDateTime, DateTime endDateTime,
                                       int maxHeight, bool isHasDefualtValue, List<Item> itemlists, string compareOpertion = "", bool isNull = false)
        {
            // Builds the dictionary from the supplied dates and shows it with the caller's own
            // item list, not dateItemList, so the caller decides which date options appear.
            Dictionary<MapValue, int> dictSource = MapDataHelper.Intance.GetIndicatorDateTimeSection(dataTimes);

            this.ShowFilterDataTimeMenu(dictSource, startDateTime, endDateTime, itemlists, maxHeight, selectId, isHasDefualtValue, compareOpertion, isNull);
        }
        #endregion

        #region ShowFilterNumerical
        /// <summary>
        /// 显示过滤子菜单数值类型
        /// </summary>
        public void ShowFilterNumerical(List<double> blockList, int selectid, double startValue, double endValue, int maxHeight, bool isHasDefualtValue
                                        , List<Item> menuItems, bool isTenMax = false, string compareOpertion = "", bool isNull = false)
        {
            Dictionary<MapValue, int> dictSource = MapDataHelper.Intance.GetIndicatorNumberSection(blockList);

            // This overload always maps DataType.Double to its runtime type, whatever the numbers
            // stand for. The column-based overload below uses the column's own DataType.
            Type type = CommonEnumerators.GetMappingDataType(DataType.Double);

            this.ShowFilterNumMenu(dictSource, startValue, endValue, menuItems, maxHeight, selectid, type, isHasDefualtValue, isTenMax, compareOpertion, isNull);
        }
        #endregion

        #region GetIndicatorSection
        #region ShowFilterDataTime
        /// <summary>
        /// 显示过滤子菜单日期类型
        /// </summary>
        public void ShowFilterDataTime(BrowserType browserType, List<string> blockList, CyviRa col, DateTime startDateTime, DateTime endDateTime,
                                       int maxHeight, bool isHasDefualtValue, string compareOpertion = "", bool isNull = false)
        {
            // The final true asks the helper for a date section; the numeric overload passes false
            // for the same call. The selected item comes from col.MapMenuId, and the list is
            // always this form's dateItemList.
            Dictionary<MapValue, int> dictSource = MapDataHelper.Intance.GetIndicatorSection(browserType, blockList, col, true);

            this.ShowFilterDataTimeMenu(dictSource, startDateTime, endDateTime, dateItemList, maxHeight, col.MapMenuId, isHasDefualtValue, compareOpertion, isNull);
        }
        #endregion

        #region ShowFilterNumerical
        /// <summary>
        /// 显示过滤子菜单数值类型
        /// </summary>
        public void ShowFilterNumerical(BrowserType browserType, List<string> blockList, CyviRa col, double startValue, double endValue, int maxHeight, bool isHasDefualtValue
                                        , bool isTenMax = false, string compareOpertion = "", bool isNull = false, bool isTenMin = false, int topNum = 10)
        {
            // Uses the form's numItemList. isTenMax, isTenMin and topNum are passed through
            // unchanged to the control; topNum defaults to 10.
            Dictionary<MapValue, int> dictSource = MapDataHelper.Intance.GetIndicatorSection(browserType, blockList, col, false);

            Type type = CommonEnumerators.GetMappingDataType(col.DataType);

            this.ShowFilterNumMenu(dictSource, startValue, endValue, numItemList, maxHeight, col.MapMenuId, type, isHasDefualtValue, isTenMax, compareOpertion, isNull, isTenMin, topNum);
        }
        #endregion
        #endregion

        #region 显示主菜单
        public void ShowFilterString(int selectedMenuItemIndex, bool isNull, List<Item> menuItemList)
        {
            // A null or empty list returns at once, so the form keeps its previous height and the
            // control is not updated.
            if (menuItemList == null || menuItemList.Count == 0)
                return;

            // The height fits the list exactly, using the GetMenuHeight sum. For strItemList that
            // is 6 text rows times ItemHeight, plus 2 separators times LineHeight, plus 4
            // DPI-scaled pixels.
            this.Height = GetMenuHeight(menuItemList);
            columnDrapDownMenu.Height = this.Height;
            columnDrapDownMenu.ShowFilterString(selectedMenuItemIndex, isNull, this.Height, menuItemList);
        }
        #endregion

        #region 显示子菜单
        #region ShowFilterDataTimeMenu
        public void ShowFilterDataTimeMenu(Dictionary<MapValue, int> dictSource, DateTime startDateTime, DateTime endDateTime, List<Item> menuItemList,
                                           int maxHeight, int selectedMenuItemIndex, bool isHasDefualtValue, string compareOpertion = "", bool isNull = false)
        {

            // The value passed as the chart height is maxHeight minus MapDataHelper.Height. When
            // maxHeight came from GetMaxHeight(list), which is MapDataHelper.Height plus the list
            // height, the result equals the list's own height.
            int chartHeight = maxHeight - MapDataHelper.Height;

            this.Height = maxHeight;
            columnDrapDownMenu.Height = maxHeight;

            columnDrapDownMenu.ShowFilterDataTime(dictSource, startDateTime, endDateTime, chartHeight, selectedMenuItemIndex, menuItemList, isHasDefualtValue, compareOpertion, isNull);
        }
        #endregion

        #region ShowFilterNumMenu
        public void ShowFilterNumMenu(Dictionary<MapValue, int> dictSource, double startValue, double endValue, List<Item> menuItemList, int maxHeight, int selectedMenuItemIndex, Type type, bool isHasDefualtValue, bool isTenMax = false
                                    , string compareOpertion = "", bool isNull = false, bool isTenMin = false, int topNum = 10)
        {
            // Here the form height is assigned before the chart height is derived. The subtraction
            // then reads this.Height back, so it uses whatever height the form actually took,
            // while the date path uses maxHeight directly.
            this.Height = maxHeight;
            columnDrapDownMenu.Height = maxHeight;

            int chartHeight = this.Height - MapDataHelper.Height;
            columnDrapDownMenu.ShowFilterNumerical(dictSource, startValue, endValue, selectedMenuItemIndex, chartHeight, menuItemList, type, isHasDefualtValue, isTenMax, compareOpertion, isNull, isTenMin, topNum);
        }
        #endregion
        #endregion

        #region 计算菜单高度
        /// <summary>
        /// 计算菜单高度
        /// </summary>
        /// <param name="menuItemList"></param>
        /// <returns></returns>
        private int GetMenuHeight(List<Item> menuItemList)
        {
            // Text rows add ItemHeight and every other item type adds LineHeight; 4 DPI-scaled
            // pixels are added at the end. An empty list yields only that padding. A null list is
            // not checked here, and the foreach throws.
            int height = 0;
            foreach (Item item in menuItemList)
            {
                if (item.Item_Type == Item.ItemType.Text)
                    height += item.ItemHeight;
                else
                    height += item.LineHeight;
            }

            return height + DPIHelper.Instance.GetDPIValue(4);
        }
        #endregion

        #region GetMapFormTopAndHeight
        /// <summary>
        /// 获取子菜单Top与高度的值
        /// </summary>
        /// <param name="isDate"></param>
        /// <param name="isDouble"></param>
        /// <param name="top"></param>
        /// <param name="screenBottom"></param>
        /// <param name="mapFormHeight"></param>
        /// <param name="topPadding"></param>
        /// <returns></returns>
        public int GetMapFormTopAndHeight(bool isDate, bool isDouble, int top, int screenBottom, out int mapFormHeight, int topPadding = 0)
        {
            // Both isDate and isDouble pick a list: date wins when both are true, and neither
            // means text. For dates and numbers the max height is the MapDataHelper.Height block
            // plus the whole list, and the min height is that block plus the first five items.
            int maxHeight = 0;
            if (isDate)
                maxHeight = GetMaxHeight(DataType.Date);
            else
                if (isDouble)
                    maxHeight = GetMaxHeight(DataType.Double);
                else
                    maxHeight = GetMaxHeight(DataType.String);

            int minHeight = 0;
            if (isDate)
                minHeight = GetMinHeight(DataType.Date);
            else
                if (isDouble)
                    minHeight = GetMinHeight(DataType.Double);
                else
                    minHeight = GetMinHeight(DataType.String);

            // The default is the full height directly below the anchor. Date and number menus can
            // shrink or flip upward; a text menu can only flip.
            mapFormHeight = maxHeight;
            int maxTop = top;

            if (isDate || isDouble)
            {
                // Example with top=500, screenBottom=800, maxHeight=400 and minHeight=250: the
                // full height ends at 900, which is too low, but the min height ends at 750 and
                // fits, so the result is top 500 with height 250. With top=600 neither fits, so
                // the form flips above: 600-400-padding.
                if (maxTop + maxHeight > screenBottom)
                {
                    if (maxTop + minHeight > screenBottom)
                    {
                        maxTop = top - maxHeight - topPadding;
                        // If flipping above at full height would start above zero, the form keeps
                        // the min height above the anchor instead. Example with top=300,
                        // maxHeight=400, minHeight=250 and padding 20: -120 becomes 300-250-20=30.
                        // No further check follows, so a very small top can still give a negative
                        // result.
                        if (maxTop < 0)
                        {
                            mapFormHeight = minHeight;
                            maxTop = top - minHeight - topPadding;
                        }
                    }
                    else
                    {
                        maxTop = top;
                        mapFormHeight = minHeight;
                    }
                }
            }
            else
            {
                // Text menus never shrink, because their min height equals their full height. They
                // either stay below the anchor or move wholly above it, with topPadding as a gap.
                if (maxTop + maxHeight > screenBottom)
                    maxTop = top - maxHeight - topPadding;
            }

            return maxTop;
        }

        /// <summary>
        /// Date and every non-text type, including Double through default, add MapDataHelper.Height
        /// on top of the list height. The text menu has no such block, so its height is only the
        /// item rows.
        /// </summary>
        private int GetMaxHeight(DataType dataType)
        {
            int height = 0;
            switch (dataType)
            {
                case DataType.Date:
                    height = MapDataHelper.Height + GetMenuHeight(dateItemList);
                    break;
                case DataType.String:
                    height = GetMenuHeight(strItemList);
                    break;
                default:
                    height = MapDataHelper.Height + GetMenuHeight(numItemList);
                    break;
            }

            return height;
        }

        /// <summary>
        /// 获取子菜单最小高度的值
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private int GetMinHeight(DataType dataType)
        {
            int height = 0;
            switch (dataType)
            {
                case DataType.Date:
                    height = MapDataHelper.Height + GetMin(dateItemList);
                    break;
                case DataType.String:
                    height = GetMenuHeight(strItemList);
                    break;
                default:
                    height = MapDataHelper.Height + GetMin(numItemList);
                    break;
            }

            return height;
        }

        /// <summary>
        /// 获取子菜单Top与高度的值
        /// </summary>
        /// <param name="itemList"></param>
        /// <param name="isDate"></param>
        /// <param name="isDouble"></param>
        /// <param name="top"></param>
        /// <param name="screenBottom"></param>
        /// <param name="mapFormHeight"></param>
        /// <param name="topPadding"></param>
        /// <returns></returns>
        public int GetMapFormTopAndHeight(List<Item> itemList, bool isDate, bool isDouble, int top, int screenBottom, out int mapFormHeight, int topPadding = 0)
        {
            // Same placement rules as the overload above, but the date and number heights come
            // from the caller's list. A text menu still measures strItemList and ignores itemList.
            int maxHeight = 0;
            mapFormHeight = 0;

            if (isDate || isDouble)
            {
                // A null list for a date or number menu returns top 0 and height 0 before
                // GetMaxHeight(itemList) runs, because GetMenuHeight does not accept null.
                if (itemList == null)
                    return 0;
            }

            if (isDate)
                maxHeight = GetMaxHeight(itemList);
            else
                if (isDouble)
                    maxHeight = GetMaxHeight(itemList);
                else
                    maxHeight = GetMaxHeight(DataType.String);

            int minHeight = 0;
            if (isDate)
                minHeight = GetMinHeight(itemList);
            else
                if (isDouble)
                    minHeight = GetMinHeight(itemList);
                else
                    minHeight = GetMinHeight(DataType.String);

            mapFormHeight = maxHeight;
            int maxTop = top;

            if (isDate || isDouble)
            {
                // Same three outcomes as the first overload: full height below, min height below,
                // or above the anchor. Above the anchor it uses full height, or min height when
                // full height would start above zero.
                if (maxTop + maxHeight > screenBottom)
                {
                    if (maxTop + minHeight > screenBottom)
                    {
                        maxTop = top - maxHeight - topPadding;
                        if (maxTop < 0)
                        {
                            mapFormHeight = minHeight;
                            maxTop = top - minHeight - topPadding;
                        }
                    }
                    else
                    {
                        maxTop = top;
                        mapFormHeight = minHeight;
                    }
                }
            }
            else
            {
                if (maxTop + maxHeight > screenBottom)
                    maxTop = top - maxHeight - topPadding;
            }

            return maxTop;
        }

        /// <summary>
        /// Always includes the MapDataHelper.Height block, so this is suited to date and number
        /// lists only.
        /// </summary>
        public int GetMaxHeight(List<Item> itemList)
        {
            return MapDataHelper.Height + GetMenuHeight(itemList);
        }

        /// <summary>
        /// 取5个值的高度
        /// </summary>
        /// <param name="itemList"></param>
        /// <returns></returns>
        public int GetMinHeight(List<Item> itemList)
        {
            // Like GetMinHeight(DataType) for dates and numbers, but measures the given list. A
            // null list gives the helper block plus 0.
            return MapDataHelper.Height + GetMin(itemList);
        }

        private int GetMin(List<Item> menuItemList)
        {
            // Unlike GetMenuHeight, a null list is accepted here and yields 0, with no padding
            // added.
            if (menuItemList == null)
                return 0;

            int height = 0;
            // At most the first five items are counted; a list of 3 counts all 3. Separators
            // within those five count as LineHeight, and the same 4 DPI-scaled pixels are added.
            int maxCount = menuItemList.Count <= 5 ? menuItemList.Count : 5;

            for (int i = 0; i < maxCount; i++)
            {
                Item item = menuItemList[i];
                if (item.Item_Type == Item.ItemType.Text)
                    height += item.ItemHeight;
                else
                    height += item.LineHeight;
            }

            return height + DPIHelper.Instance.GetDPIValue(4);
        }
        #endregion

        #region CloseControl
        public void CloseControl(Point location)
        {
            // The close handler passes new Point(), which is (0,0). Other callers may pass any
            // location straight through to the control.
            columnDrapDownMenu.CloseControl(location);
        }
        #endregion

        #region CreateStringItemList
        /// <summary>
        /// 创建字符类型下拉选项集合
        /// </summary>
        private List<Item> CreateStringItemList()
        {
            // Ids are written by hand from 0 to 7 and match each item's position, separators
            // included. The list has 6 text items and 2 Line items.
            List<Item> itemList = new List<Item>();
            Item item = new Item() { ItemText = "全选(清空条件)", MenuItemMode = MenuItemMode.All, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = 0 };
            itemList.Add(item);

            item = new Item() { ItemText = "等于", MenuItemMode = MenuItemMode.Equal, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = 1 };
            itemList.Add(item);
            item = new Item() { ItemText = "不等于", MenuItemMode = MenuItemMode.NotEqual, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = 2 };
            itemList.Add(item);

            // Separator items carry no text or mode, only an Id and the Line type, which makes the
            // height methods count LineHeight for them.
            item = new Item() { Item_Type = Item.ItemType.Line, Id = 3 };
            itemList.Add(item);

            item = new Item() { ItemText = "包含", MenuItemMode = MenuItemMode.Contains, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = 4 };
            itemList.Add(item);
            item = new Item() { ItemText = "不包含", MenuItemMode = MenuItemMode.NotContains, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = 5 };
            itemList.Add(item);

            item = new Item() { Item_Type = Item.ItemType.Line, Id = 6 };
            itemList.Add(item);

            item = new Item() { ItemText = "等于空值", MenuItemMode = MenuItemMode.Null, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = 7 };
            itemList.Add(item);

            return itemList;
        }
        #endregion

        #region CreateNumberItemList
        private List<Item> CreateNumberItemList()
        {
            List<Item> itemList = new List<Item>();
            // Ids come from a running counter, so each Id equals its list position, from 0 to 10
            // over 11 items. Inserting an item renumbers every item after it.
            int index = 0;

            Item item = new Item() { ItemText = "全选(清空条件)", MenuItemMode = MenuItemMode.All, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = index };
            itemList.Add(item);

            // Appears as TenMax in this list; the isTenMax, isTenMin and topNum arguments of
            // ShowFilterNumerical travel separately to the control.
            item = new Item() { ItemText = "10个最大的值", MenuItemMode = MenuItemMode.TenMax, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = ++index };
            itemList.Add(item);

            item = new Item() { ItemText = "10个最小的值", MenuItemMode = MenuItemMode.TenMin, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = ++index };
            itemList.Add(item);

            item = new Item() { Item_Type = Item.ItemType.Line, Id = ++index };
            itemList.Add(item);

            item = new Item() { ItemText = "高于平均值", MenuItemMode = MenuItemMode.AboveAverage, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = ++index };
            itemList.Add(item);
            item = new Item() { ItemText = "低于平均值", MenuItemMode = MenuItemMode.BelowAverage, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = ++index };
            itemList.Add(item);

            item = new Item() { Item_Type = Item.ItemType.Line, Id = ++index };
            itemList.Add(item);

            item = new Item() { ItemText = "大于指标", MenuItemMode = MenuItemMode.GeIndicator, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = ++index };
            itemList.Add(item);
            item = new Item() { ItemText = "小于指标", MenuItemMode = MenuItemMode.LtIndicator, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = ++index };
            itemList.Add(item);

            item = new Item() { Item_Type = Item.ItemType.Line, Id = ++index };
            itemList.Add(item);

            item = new Item() { ItemText = "等于空值", MenuItemMode = MenuItemMode.Null, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = ++index };
            itemList.Add(item);

            return itemList;
        }
        #endregion

        #region CreateDateItemList
        /// <summary>
        /// 创建时间类型下拉选项集合
        /// </summary>
        private List<Item> CreateDateItemList()
        {
            List<Item> itemList = new List<Item>();
            // As in the number list, the counter makes each Id equal its position: 16 items, Ids 0
            // to 15, of which 5 are separators.
            int index = 0;

            Item item = new Item() { ItemText = "全选(清空条件)", MenuItemMode = MenuItemMode.All, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = index };
            itemList.Add(item);

            item = new Item() { ItemText = "今年以来", MenuItemMode = MenuItemMode.YearToNow, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = ++index };
            itemList.Add(item);

            item = new Item() { Item_Type = Item.ItemType.Line, Id = ++index };
            itemList.Add(item);

            item = new Item() { ItemText = "本周", MenuItemMode = MenuItemMode.Week, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = ++index };
            itemList.Add(item);

            item = new Item() { ItemText = "上周", MenuItemMode = MenuItemMode.LastWeek, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = ++index };
            itemList.Add(item);

            item = new Item() { Item_Type = Item.ItemType.Line, Id = ++index };
            itemList.Add(item);

            item = new Item() { ItemText = "本月", MenuItemMode = MenuItemMode.Month, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = ++index };
            itemList.Add(item);

            item = new Item() { ItemText = "上月", MenuItemMode = MenuItemMode.LastMonth, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = ++index };
            itemList.Add(item);

            item = new Item() { Item_Type = Item.ItemType.Line, Id = ++index };
            itemList.Add(item);

            item = new Item() { ItemText = "本季度", MenuItemMode = MenuItemMode.Quarter, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = ++index };
            itemList.Add(item);

            item = new Item() { ItemText = "上季度", MenuItemMode = MenuItemMode.LastQuarter, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = ++index };
            itemList.Add(item);

            item = new Item() { Item_Type = Item.ItemType.Line, Id = ++index };
            itemList.Add(item);

            item = new Item() { ItemText = "大于指标", MenuItemMode = MenuItemMode.GeIndicator, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = ++index };
            itemList.Add(item);
            item = new Item() { ItemText = "小于指标", MenuItemMode = MenuItemMode.LtIndicator, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = ++index };
            itemList.Add(item);

            item = new Item() { Item_Type = Item.ItemType.Line, Id = ++index };
            itemList.Add(item);

            item = new Item() { ItemText = "等于空值", MenuItemMode = MenuItemMode.Null, SelectedIcon = ImageIconManager.CheckBox_Checked_Image, Id = ++index };
            itemList.Add(item);

            return itemList;
        }
        #endregion

        #region Dispose List<
        /// <summary>
        /// 对集合类进行显式托管
        /// </summary>
        /// <param name="items">集合类</param>
        private void DisposeItemList(List<Item> items)
        {
            // Clear followed by TrimExcess empties the list and releases its spare capacity. The
            // list object itself is still referenced by the form's field.
            if (items != null)
            {
                items.Clear();
                items.TrimExcess();
                items = null;
            }
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// 释放资源
        /// </summary>
        public void DoDispose()
        {
        }
        #endregion

        #region 委托
        /// <summary>
        /// 单击之后用作刷新表格,
        /// </summary>
        public event SelectedItemChangedHandler SelectedItemChanged;
        /// <summary>
        /// 选择按钮
        /// </summary>
        public event ButtonClickHandler ButtonClick;

        /// <summary>
        /// Raised from the close-button path after the form has hidden and the control has closed.
        /// </summary>
        public event ClosedHanlder ClosedEvent;

        /// <summary>
        /// These signatures match the MenuMapControl handlers wired in Ini, so the relays pass the
        /// arguments through unchanged.
        /// </summary>
        public delegate void SelectedItemChangedHandler(Item selelctedItem, MenuMode mMode);
        public delegate void ButtonClickHandler(object startValue, object endValue, bool isDate);
        public delegate void ClosedHanlder();
        #endregion

        #region InitializeComponent

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Standard designer disposal. The MapForms_Disposed handler registered in the
            // constructor runs as part of the base disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件

        /// <summary>
        /// InitializeComponent adds nothing to this container, so it stays null and the check in
        /// Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(312, 262);

            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "MapForms";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "MapForm";

            this.ResumeLayout(false);
        }

        #endregion

        #endregion
    }
}
