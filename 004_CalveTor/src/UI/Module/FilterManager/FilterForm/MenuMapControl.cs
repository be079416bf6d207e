/*
 * Shows a column-filter dropdown that stacks a MapChart range editor above a MenuItem list of
 * preset conditions. Callers pick one of three Show methods. String mode gives the editor an empty
 * rectangle and puts the list at the top, while the date and numeric modes give the editor
 * MapDataHelper.Height pixels and place the list below it. The last mode shown is kept in
 * currentMenuMode and passed with a picked item through SelectedItemChanged, while the editor's
 * add button is relayed as ButtonClick; once a subscriber is there to receive either one, the
 * control hides itself.
 */
#region using

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Controls.BC;
using System.Drawing;
using CalveTor.UI.Module.Analysis.Table;
using EmCore.Utils;

#endregion

namespace CalveTor.UI.Module.FilterManager.FilterForm
{
    public class MenuMapControl : CtrlCommon
    {
        public delegate void ButtonClickHandler(object startValue, object endValue, bool isDate);

        public delegate void CloseHandler();

        /// <summary>
        /// mMode is the mode of the last Show call, so a subscriber can tell string, date and
        /// numeric lists apart.
        /// </summary>
        public delegate void SelectedItemChangedHandler(Item selelctedItem, MenuMode mMode);

        #region 声明变量

        private MapChart menuMap = null;
        private CalveTor.UI.Controls.BC.MenuItem mItem = null;

        /// <summary>
        /// Stays None until a Show method runs.
        /// </summary>
        private MenuMode currentMenuMode = MenuMode.None;

        #endregion

        #region 构造函数

        /// <summary>
        /// The children are created after the designer setup, so they attach to a control that
        /// already has its size and scaling.
        /// </summary>
        public MenuMapControl()
        {
            InitializeComponent();
            IsInstanceCreated = true;
            IniMenuMap();
        }

        #endregion

        #region 初始化

        private void IniMenuMap()
        {
            menuMap = new MapChart(this);
            menuMap.ButtonClick += new MapChart.ButtonClickHandler(menuMap_ButtonClick);
            menuMap.CloseClickEvent += new MapChart.CloseHandler(menuMap_CloseClickEvent);
            // The editor is registered before the list.
            ControlBases.Add(menuMap);

            mItem = new CalveTor.UI.Controls.BC.MenuItem();
            mItem.ParentControl = this;
            mItem.IsShowIcon = true;
            // Normal and selected icon backgrounds are the same brush, so the icon area does not
            // change colour on selection.
            mItem.IconBackground = BrushManager.Brush_247_247_247;
            mItem.IconSelectedBackground = BrushManager.Brush_247_247_247;
            mItem.SelectedItemChanged += new CalveTor.UI.Controls.BC.MenuItem.SelectedItemChangedHandler(mItem_SelectedItemChanged);
            ControlBases.Add(mItem);
        }

        #endregion

        #region Event

        public event ButtonClickHandler ButtonClick;

        public event CloseHandler CloseClickEvent;

        private void menuMap_CloseClickEvent()
        {
            if (CloseClickEvent != null)
                CloseClickEvent();
        }

        /// <summary>
        /// 自定义的添加按钮Click事件
        /// </summary>
        /// <param name="startValue">区间开始值或者枚举的字符串集合|分割</param>
        /// <param name="endValue">区间结束值</param>
        /// <param name="isDate">区间是否是日期类型</param>
        private void menuMap_ButtonClick(object startValue, object endValue, bool isDate)
        {
            // With no subscriber the control stays open and nothing happens.
            if (ButtonClick == null)
                return;

            // Hiding before raising means a subscriber that calls a Show method again leaves the
            // control visible.
            this.Visible = false;
            ButtonClick(startValue, endValue, isDate);
        }

        public event SelectedItemChangedHandler SelectedItemChanged;

        /// <summary>
        /// 所有MenuItem选项点击事件
        /// </summary>
        /// <param name="item"></param>
        private void mItem_SelectedItemChanged(Item item)
        {
            if (item == null)
                return;

            if (SelectedItemChanged == null)
                return;

            // The picked item is checked before subscribers run, but the other items are unchecked
            // only afterwards, so handlers may still see the old checks.
            item.Checked = true;
            SelectedItemChanged(item, currentMenuMode);
            foreach (Item i in mItem.ItemList)
            {
                if (item.Id != i.Id)
                    i.Checked = false;
            }
            // The list closes only after the subscriber has handled the choice.
            this.Visible = false;
        }

        #endregion

        #region 方法

        /// <summary>
        /// Keys go on to the menu list for keyboard navigation; any exception is swallowed.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            try
            {
                base.OnKeyDown(e);
                if (mItem != null)
                    mItem.OnKeyDown(null, e);
            }
            catch
            {
            }
        }

        /// <summary>
        /// menuId is compared with each item's Id, so the index callers pass selects an item only
        /// where its Id equals its position; -1 matches no Id, so no item stays checked. It runs
        /// last in every Show method, so the check state it sets is the one kept.
        /// </summary>
        private void SetSelectedItem(int menuId)
        {
            foreach (CalveTor.UI.Controls.BC.Item i in mItem.ItemList)
            {
                if (menuId != i.Id)
                {
                    i.Checked = false;
                    // Unselected top-N items get their default text back, which undoes a custom
                    // count set earlier in ShowFilterNumerical.
                    if (i.MenuItemMode == TableContextMenu.MenuItemMode.TenMax)
                        i.ItemText = "10个最大的值";
                    if (i.MenuItemMode == TableContextMenu.MenuItemMode.TenMin)
                        i.ItemText = "10个最小的值";
                }
                else
                    i.Checked = true;
            }
        }
        /// <summary>
        /// 查某个值（显示文本字符串类型筛选条件）
        /// </summary>
        /// <param name="selectedMenuItemIndex">选中的值（下标）</param>
        /// <param name="isNull">是否空值</param>
        /// <param name="menuHeight">菜单的高度</param>
        /// <param name="itemList">菜单条目集合</param>
        public void ShowFilterString(int selectedMenuItemIndex, bool isNull, int menuHeight, List<Item> itemList)
        {
            currentMenuMode = MenuMode.String;
            this.Visible = true;
            mItem.MenuItemHeight = menuHeight;
            // An empty rectangle keeps the editor out of sight in string mode, and the list starts
            // at the top.
            menuMap.ClientRectangle = new Rectangle(0, 0, 0, 0);
            mItem.IsDrawTopLine = true;
            mItem.ClientRectangle = new Rectangle(0, 0, this.Width, mItem.MenuItemHeight);
            mItem.ItemList = itemList;
            menuMap.SetCloseBtnVisible(false);
            // Null is the last item. Example: with 6 items the index becomes 5.
            if (isNull)
                selectedMenuItemIndex = mItem.ItemList.Count - 1;
            SetSelectedItem(selectedMenuItemIndex);
        }

        /// <summary>
        /// 日期筛选条件（小于>大于等）菜单
        /// </summary>
        /// <param name="dictSource">默认值</param>
        /// <param name="startDateTime">查询结果的最小值</param>
        /// <param name="endDateTime">查询结果的最大值</param>
        /// <param name="menuHeight">菜单Item高度</param>
        /// <param name="selectedMenuItemIndex">显示选择的菜单条目</param>
        /// <param name="itemList">菜单条目集合</param>
        /// <param name="isHasDefualtValue">是否有默认值</param>
        /// <param name="compareOpertion">比较符</param>
        /// <param name="isNull">是否空值</param>
        public void ShowFilterDataTime(Dictionary<MapValue, int> dictSource, DateTime startDateTime, DateTime endDateTime, int menuHeight, int selectedMenuItemIndex, List<Item> itemList, bool isHasDefualtValue, string compareOpertion = "", bool isNull = false)
        {
            currentMenuMode = MenuMode.DateTime;
            this.Visible = true;
            menuMap.Visible = true;
            mItem.MenuItemHeight = menuHeight;
            // Default values are set before the editor gets its rectangle and source data.
            menuMap.SetDateTimeDefultValue(startDateTime, endDateTime, isHasDefualtValue);
            menuMap.ClientRectangle = new Rectangle(0, 0, this.Width, MapDataHelper.Height);
            menuMap.DicSource = dictSource;
            mItem.ClientRectangle = new Rectangle(0, MapDataHelper.Height, this.Width, mItem.MenuItemHeight);
            mItem.ItemList = itemList;
            menuMap.SetCloseBtnVisible(true);
            if (!string.IsNullOrEmpty(compareOpertion))
            {
                // The loop stops at i > 0, so item 0 is never touched.
                for (int i = mItem.ItemList.Count - 1; i > 0; i--)
                {
                    Item item = mItem.ItemList[i];
                    item.Checked = false;
                    // '>' marks the GeIndicator item; any other non-empty operator marks the
                    // LtIndicator item.
                    if (compareOpertion == ">")
                    {
                        if (item.MenuItemMode == TableContextMenu.MenuItemMode.GeIndicator)
                            item.Checked = true;
                    }
                    else
                    {
                        if (item.MenuItemMode == TableContextMenu.MenuItemMode.LtIndicator)
                            item.Checked = true;
                    }
                }
            }
            // Without a default value no item is marked; isNull is checked afterwards, so the null
            // item still wins.
            if (!isHasDefualtValue)
                selectedMenuItemIndex = -1;
            if (isNull)
                selectedMenuItemIndex = mItem.ItemList.Count - 1;
            SetSelectedItem(selectedMenuItemIndex);
        }

        /// <summary>
        /// 数值类型筛选条件（小于>大于等）菜单
        /// </summary>
        /// <param name="dictSource">默认值</param>
        /// <param name="startValue">查询结果的最小值</param>
        /// <param name="endValue">查询结果的最大值</param>
        /// <param name="selectedMenuItemIndex">显示选择的菜单条目</param>
        /// <param name="menuHeight">菜单Item高度</param>
        /// <param name="itemList">菜单条目集合</param>
        /// <param name="type">筛选字段数据类型（eg：int、double）</param>
        /// <param name="isHasDefualtValue">是否有默认值</param>
        /// <param name="isTenMax">是否选中「10个最大的值」</param>
        /// <param name="compareOpertion">比较符</param>
        /// <param name="isNull">是否空值</param>
        public void ShowFilterNumerical(Dictionary<MapValue, int> dictSource, double startValue, double endValue, int selectedMenuItemIndex, int menuHeight, List<Item> itemList, Type type, bool isHasDefualtValue, bool isTenMax = false, string compareOpertion = "", bool isNull = false, bool isTenMin = false, int topNum = 10)
        {
            currentMenuMode = MenuMode.Numerical;
            this.Visible = true;
            menuMap.Visible = true;
            // The column type is given before the default values so the editor can read them as
            // that type.
            menuMap.ColDataType = type;
            mItem.MenuItemHeight = menuHeight;
            menuMap.SetNumberDefultValue(startValue, endValue, isHasDefualtValue);
            menuMap.ClientRectangle = new Rectangle(0, 0, this.Width, MapDataHelper.Height);
            menuMap.DicSource = dictSource;
            mItem.ClientRectangle = new Rectangle(0, MapDataHelper.Height, this.Width, mItem.MenuItemHeight);
            mItem.ItemList = itemList;
            menuMap.SetCloseBtnVisible(true);
            if (!string.IsNullOrEmpty(compareOpertion))
            {
                for (int i = mItem.ItemList.Count - 1; i > 0; i--)
                {
                    Item item = mItem.ItemList[i];
                    item.Checked = false;
                    if (compareOpertion == ">")
                    {
                        if (item.MenuItemMode == TableContextMenu.MenuItemMode.GeIndicator)
                            item.Checked = true;
                    }
                    else
                    {
                        if (item.MenuItemMode == TableContextMenu.MenuItemMode.LtIndicator)
                            item.Checked = true;
                    }
                }
            }
            // Example: topNum 20 gives the text '20个最大的值'. It stays only if the TenMax item is the
            // one SetSelectedItem selects; otherwise SetSelectedItem resets it to the 10-item
            // text.
            if (isTenMax)
            {
                for (int i = mItem.ItemList.Count - 1; i > 0; i--)
                {
                    Item item = mItem.ItemList[i];
                    item.Checked = false;
                    if (item.MenuItemMode == TableContextMenu.MenuItemMode.TenMax)
                    {
                        item.ItemText = topNum.ToString() + "个最大的值";
                        item.Checked = true;
                    }
                    if (item.MenuItemMode == TableContextMenu.MenuItemMode.TenMin)
                        item.ItemText = "10个最小的值";
                }
            }
            // Runs after the TenMax block, so if both flags are set the TenMin item's text and
            // check come last.
            if (isTenMin)
            {
                for (int i = mItem.ItemList.Count - 1; i > 0; i--)
                {
                    Item item = mItem.ItemList[i];
                    item.Checked = false;
                    if (item.MenuItemMode == TableContextMenu.MenuItemMode.TenMin)
                    {
                        item.ItemText = topNum.ToString() + "个最小的值";
                        item.Checked = true;
                    }
                    if (item.MenuItemMode == TableContextMenu.MenuItemMode.TenMax)
                        item.ItemText = "10个最大的值";
                }
            }
            // The same order as in the date mode: no default value clears the choice, and null
            // then overrides it.
            if (!isHasDefualtValue)
                selectedMenuItemIndex = -1;
            if (isNull)
                selectedMenuItemIndex = mItem.ItemList.Count - 1;
            SetSelectedItem(selectedMenuItemIndex);
        }

        /// <summary>
        /// 关闭下拉菜单
        /// </summary>
        /// <param name="location">&gt;和&lt;的箭头位置参数</param>
        public void CloseControl(Point location)
        {
            // location places the > and < arrows that the editor uses when it closes.
            menuMap.CloseControl(location);
        }

        public void TabKeys()
        {
            menuMap.TabKeys();
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Clears the outside subscribers first, then disposes and drops both children; errors are
        /// swallowed.
        /// </summary>
        public void Doispose()
        {
            try
            {
                SelectedItemChanged = null;
                ButtonClick = null;
                CloseClickEvent = null;
                if (mItem != null)
                {
                    mItem.Dispose();
                    mItem = null;
                }
                if (menuMap != null)
                {
                    menuMap.Dispose();
                    menuMap = null;
                }
            }
            catch
            { }
        }

        #endregion


        #region 设计器代码

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // These handlers are detached only while the children still exist; after Doispose they
            // are null and this step is skipped.
            if (mItem != null)
                mItem.SelectedItemChanged -= new CalveTor.UI.Controls.BC.MenuItem.SelectedItemChangedHandler(mItem_SelectedItemChanged);
            if (menuMap != null)
                menuMap.ButtonClick -= new MapChart.ButtonClickHandler(menuMap_ButtonClick);

            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer default size is 312 by 152; the Show methods size the children from this.Width
        /// at the time they are called.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MenuMapControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "MenuMapControl";
            this.Size = new System.Drawing.Size(312, 152);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
