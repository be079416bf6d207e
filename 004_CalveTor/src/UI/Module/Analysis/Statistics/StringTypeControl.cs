/*
 * Lets the user decide how the text values of a category field are grouped for statistics. With
 * rb1 every value in CategoryFiledList is used as it is; with rb2 the user moves chosen values
 * from the left list of available values into the right list of chosen ones. Three collections are
 * kept in step: standardItemList backs the left list, categoryItemList backs the right list, and
 * filterList holds the texts of the chosen values. Callers set CategoryFiledList first, may
 * restore an earlier choice with SetUI, and read the result through FileterList and IsCustomer.
 * Double-clicks and the four buttons route into Add, Del or the bulk moves in button_Click.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.Global;
using CalveTor.UI.Base;

using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;

namespace CalveTor.UI.Module.Analysis.Statistics
{
    /// <summary>
    /// 文字类型统计控件
    /// </summary>
    public partial class StringTypeControl : UserControl
    {
        /// <summary>
        /// Left list of values still available to choose, filled from standardItemList.
        /// </summary>
        private ListControlEx listStandard;
        /// <summary>
        /// Right list of chosen values, filled from categoryItemList.
        /// </summary>
        private ListControlEx listControlEx;

        /// <summary>
        /// Items shown in the right list. Each is a new Item built from a text, never the same
        /// instance as an entry of standardItemList.
        /// </summary>
        private List<Item> categoryItemList;
        /// <summary>
        /// Items shown in the left list. Add finds the selected entry in it by reference, so it
        /// must hold the very instances handed to listStandard.
        /// </summary>
        private List<Item> standardItemList;
        /// <summary>
        /// Texts of the chosen values, returned by FileterList when rb2 is checked. Add refuses a
        /// text that is already in it.
        /// </summary>
        private List<string> filterList;
        private ButtonControl button;
        private ButtonControl delButton;
        private ButtonControl btnClear;
        private ButtonControl btnAll;

        /// <summary>
        /// Last list passed to CategoryFiledList. It is kept by reference and returned as it is by
        /// FileterList when rb1 is checked.
        /// </summary>
        private List<string> categoryFileList;

        /// <summary>
        /// 构造函数
        /// </summary>
        public StringTypeControl()
        {
            // The designer controls, including rb1 and rb2, exist after this call. The later steps
            // add the code-built buttons and lists into gbCategory.
            this.InitializeComponent();
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;

            this.categoryItemList = new List<Item>();
            this.standardItemList = new List<Item>();
            this.filterList = new List<string>();
            this.categoryFileList = new List<string>();

            // ControlState reads both lists and all four buttons, so it must run after IniButton
            // and IniListBox have created them.
            this.IniButton();
            this.IniListBox();
            this.ControlState();
            this.SetControlSize();
        }

        /// <summary>
        /// 初始化按钮
        /// </summary>
        private void IniButton()
        {
            // The three images are 80x20 slices of one strip, taken at x 0, 80 and 160 for the
            // normal, pressed and hover states. All four buttons share these Image instances.
            Image btImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", 36, new Point(0, 0), 80, 20);
            Image btMoseClikImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", 36, new Point(160, 0), 80, 20);
            Image btMoseHoverImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", 36, new Point(80, 0), 80, 20);
            this.button = new ButtonControl();
            // Each ID is the key that button_Click switches on, so renaming one without changing
            // the switch leaves that button doing nothing.
            this.button.ID = "button";
            this.button.Caption = ">";
            this.button.BackImage = btImage;
            this.button.MouseClickImage = btMoseClikImage;
            this.button.MouseHoverImage = btMoseHoverImage;
            this.button.Location = new Point(DPIHelper.Instance.GetDPIValue(238), DPIHelper.Instance.GetDPIValue(110));
            this.button.Size = new Size(DPIHelper.Instance.GetDPIValue(36), DPIHelper.Instance.GetDPIValue(22));
            this.button.ButtonClick += new ButtonControl.ButtonClickHandler(this.button_Click);
            this.gbCategory.Controls.Add(button);

            this.delButton = new ButtonControl();
            this.delButton.ID = "del";
            this.delButton.Caption = "<";
            this.delButton.BackImage = btImage;
            this.delButton.MouseClickImage = btMoseClikImage;
            this.delButton.MouseHoverImage = btMoseHoverImage;
            this.delButton.Location = new Point(DPIHelper.Instance.GetDPIValue(238), DPIHelper.Instance.GetDPIValue(140));
            this.delButton.Size = this.button.Size;
            this.delButton.ButtonClick += new ButtonControl.ButtonClickHandler(this.button_Click);
            this.gbCategory.Controls.Add(this.delButton);

            // The buttons are stacked in one column at x 238, before DPI scaling: > at 110, < at
            // 140, 清空 at 170 and 全部 at 200.
            this.btnAll = new ButtonControl();
            this.btnAll.ID = "all";
            this.btnAll.Caption = "全部";
            this.btnAll.BackImage = btImage;
            this.btnAll.MouseClickImage = btMoseClikImage;
            this.btnAll.MouseHoverImage = btMoseHoverImage;
            this.btnAll.Location = new Point(DPIHelper.Instance.GetDPIValue(238), DPIHelper.Instance.GetDPIValue(200));
            this.btnAll.Size = this.button.Size;
            this.btnAll.ButtonClick += new ButtonControl.ButtonClickHandler(this.button_Click);
            this.gbCategory.Controls.Add(this.btnAll);

            this.btnClear = new ButtonControl();
            this.btnClear.ID = "clear";
            this.btnClear.Caption = "清空";
            this.btnClear.BackImage = btImage;
            this.btnClear.MouseClickImage = btMoseClikImage;
            this.btnClear.MouseHoverImage = btMoseHoverImage;
            this.btnClear.Location = new Point(DPIHelper.Instance.GetDPIValue(238), DPIHelper.Instance.GetDPIValue(170));
            this.btnClear.Size = this.button.Size;
            this.btnClear.ButtonClick += new ButtonControl.ButtonClickHandler(this.button_Click);
            this.gbCategory.Controls.Add(this.btnClear);

        }

        /// <summary>
        /// 初始化列表框
        /// </summary>
        private void IniListBox()
        {
            // This list sits under label9 on the left. Double-clicking an entry moves it right
            // through Add.
            listStandard = new ListControlEx();
            listStandard.Location = new Point(DPIHelper.Instance.GetDPIValue(22), DPIHelper.Instance.GetDPIValue(103));
            listStandard.Size = new Size(DPIHelper.Instance.GetDPIValue(205), DPIHelper.Instance.GetDPIValue(125));
            listStandard.ListControl.DoubleClick += new EventHandler(this.ListBoxChart_DoubleClick);
            this.gbCategory.Controls.Add(listStandard);

            listControlEx = new ListControlEx();
            // This list sits under label8 on the right. Double-clicking an entry moves it back
            // left through Del.
            listControlEx.Location = new Point(DPIHelper.Instance.GetDPIValue(284), DPIHelper.Instance.GetDPIValue(103));
            listControlEx.Size = new Size(DPIHelper.Instance.GetDPIValue(144), DPIHelper.Instance.GetDPIValue(125));
            listControlEx.ListControl.DoubleClick += new EventHandler(this.ListBoxChart_DoubleClick1);
            this.gbCategory.Controls.Add(this.listControlEx);
        }

        /// <summary>
        /// 状态控制
        /// </summary>
        private void ControlState()
        {
            // With rb1 checked every value is used, so both lists and all buttons are disabled;
            // with rb2 checked they are enabled. Both radio buttons reach this method through
            // rb1_CheckedChanged.
            bool selRbt1 = rb1.Checked;
            listControlEx.ListControl.Enabled = !selRbt1;
            listStandard.ListControl.Enabled = !selRbt1;
            button.Enabled = !selRbt1;
            delButton.Enabled = !selRbt1;
            btnClear.Enabled = !selRbt1;
            btnAll.Enabled = !selRbt1;

        }

        /// <summary>
        /// 设置尺寸
        /// </summary>
        private void SetControlSize()
        {
            // Scales the control and the two column labels for the current DPI. The other designer
            // controls keep their designer positions.
            this.Size = new Size(DPIHelper.Instance.GetDPIValue(440), DPIHelper.Instance.GetDPIValue(238));
            this.label8.Location = new Point(DPIHelper.Instance.GetDPIValue(282), DPIHelper.Instance.GetDPIValue(82));
            this.label9.Location = new Point(DPIHelper.Instance.GetDPIValue(20), DPIHelper.Instance.GetDPIValue(82));
        }

        /// <summary>
        /// Moves the selected left entry into the right list and keeps the left selection on a
        /// neighbouring entry.
        /// </summary>
        private void Add()
        {
            // Nothing happens unless rb2 is checked, an entry is selected on the left, and its
            // text is not already chosen.
            if (!rb2.Checked)
                return;
            if (listStandard.ListControl.SelectedItem == null)
                return;
            if (filterList.Contains(listStandard.ListControl.SelectedItem.ItemText))
            {
                return;
            }

            filterList.Add(listStandard.ListControl.SelectedItem.ItemText);

            // A new Item goes into the right list; the left entry itself is removed below.
            Item item11 = new Item();
            item11.Item_Type = Item.ItemType.Text;
            item11.ItemText = listStandard.ListControl.SelectedItem.ItemText;
            categoryItemList.Add(item11);
            listControlEx.ListControl.ItemList = categoryItemList;
            if (categoryItemList.Count > 0)
                listControlEx.ListControl.SelectedItem = item11;

            // The index is found by reference before the removal, so the selection can stay at the
            // same position afterwards.
            int index = -1;
            for (int i = 0; i < standardItemList.Count; i++)
            {
                if (standardItemList[i] == listStandard.ListControl.SelectedItem)
                {
                    index = i;
                    break;
                }
            }

            standardItemList.Remove(listStandard.ListControl.SelectedItem);
            listStandard.ListControl.ItemList = standardItemList;

            // Example: removing index 2 from three entries leaves two, so index is clamped to 1
            // and the new last entry is selected. Removing the only entry gives -1 and no
            // selection.
            if (index > (standardItemList.Count - 1))
                index = standardItemList.Count - 1;
            listStandard.ListControl.SelectedItem = index > -1 ? standardItemList[index] : null;
        }

        /// <summary>
        /// Moves the selected right entry back to the left list as a new Item and selects it there.
        /// Unlike Add, it does not check rb2.
        /// </summary>
        private void Del()
        {
            if (listControlEx.ListControl.SelectedItem != null)
            {


                Item item = new Item();
                item.Item_Type = Item.ItemType.Text;
                item.ItemText = listControlEx.ListControl.SelectedItem.ItemText;
                standardItemList.Add(item);

                listStandard.ListControl.ItemList = standardItemList;
                listStandard.ListControl.SelectedItem = item;

                if (filterList.Contains(item.ItemText))
                    filterList.Remove(item.ItemText);

                // The entry is found by reference in categoryItemList, so after its removal the
                // entry now at the same position, or the last one, gets selected, as in Add.
                int index = -1;
                for (int i = 0; i < categoryItemList.Count; i++)
                {
                    if (categoryItemList[i] == listControlEx.ListControl.SelectedItem)
                    {
                        index = i;
                        break;
                    }
                }

                categoryItemList.Remove(listControlEx.ListControl.SelectedItem);
                listControlEx.ListControl.ItemList = categoryItemList;


                if (filterList.Contains(item.ItemText))
                    filterList.Remove(item.ItemText);

                if (index > (categoryItemList.Count - 1))
                    index = categoryItemList.Count - 1;
                listControlEx.ListControl.SelectedItem = index > -1 ? categoryItemList[index] : null;

            }

        }

        /// <summary>
        /// 分类字段结果
        /// </summary>
        public List<string> CategoryFiledList
        {
            get { return categoryFileList; }
            // Stores the caller's list by reference and rebuilds the left list from it, one text
            // Item per string in order; null leaves the left list empty. The right list and
            // filterList are not touched, so chosen values survive a reset.
            set
            {
                categoryFileList = value;
                standardItemList.Clear();
                if (categoryFileList != null)
                {
                    foreach (string categoryText in categoryFileList)
                    {
                        Item item = new Item();
                        item.Item_Type = Item.ItemType.Text;
                        item.ItemText = categoryText;
                        standardItemList.Add(item);
                    }
                }
                listStandard.ListControl.ItemList = standardItemList;
            }
        }

        /// <summary>
        /// 筛选后的字段列表
        /// </summary>
        public List<string> FileterList
        {
            get
            {
                // With rb1 this returns the whole categoryFileList, which is null if the setter
                // was given null. With rb2 it returns the live filterList, which is empty when
                // nothing is chosen.
                return rb1.Checked ? categoryFileList : filterList;
            }
        }

        /// <summary>
        /// 是否有分类属性
        /// </summary>
        public bool IsCustomer
        {
            // True when the user picks values by hand through rb2.
            get { return rb2.Checked; }
        }

        /// <summary>
        /// 设置UI
        /// </summary>
        /// <param name="groupStatisEntity"></param>
        public void SetUI(GroupStatisEntity groupStatisEntity)
        {
            // Without CategoryInfo the control is left unchanged.
            if (groupStatisEntity.CategoryInfo == null)
                return;

            // The entity is changed in place: a null GroupTextList becomes an empty list.
            if (groupStatisEntity.GroupTextList == null)
                groupStatisEntity.GroupTextList = new List<string>();

            // An empty left list means CategoryFiledList was not filled yet or had no values. In
            // that case the saved choice is dropped from the entity and rb1 is selected below, so
            // set CategoryFiledList before calling this to restore a saved choice.
            if (this.standardItemList.Count == 0)
            {
                if (groupStatisEntity.GroupTextList.Count > 0) groupStatisEntity.GroupTextList.Clear();
                groupStatisEntity.CategoryInfo.IsCustomer = false;
            }

            if (groupStatisEntity.CategoryInfo.IsCustomer)
            {
                rb2.Checked = true;
                // Removes from the left list every value already saved as chosen; i-- rechecks the
                // slot the next entry has shifted into. Example: with [A,B,C] and saved [A,B], A
                // is removed at 0, B then moves to 0 and is removed, and C stays.
                for (int i = 0; i < this.standardItemList.Count; i++)
                {
                    Item item = this.standardItemList[i];
                    if (groupStatisEntity.GroupTextList.Contains(item.ItemText))
                    {
                        this.standardItemList.Remove(item);
                        i--;
                    }
                }
                listStandard.ListControl.ItemList = standardItemList;
                if (standardItemList.Count > 0)
                    listStandard.ListControl.SelectedItem = standardItemList[0];

                // The right list is rebuilt from the saved texts. Each text is also appended to
                // filterList, which is not cleared first.
                this.categoryItemList.Clear();
                foreach (string str in groupStatisEntity.GroupTextList)
                {

                    Item item = new Item();
                    item.Item_Type = Item.ItemType.Text;
                    item.ItemText = str;
                    this.filterList.Add(str);
                    this.categoryItemList.Add(item);
                }
                listControlEx.ListControl.ItemList = this.categoryItemList;
                if (this.categoryItemList.Count > 0)
                    listControlEx.ListControl.SelectedItem = this.categoryItemList[0];
            }
            else
            {
                rb1.Checked = true;
            }
        }

        /// <summary>
        /// 清空筛选
        /// </summary>
        public void ClearFilter()
        {
            // Empties filterList and the right list's item list. Unlike the clear button, it does
            // not return those values to the left list. Any exception is swallowed.
            try
            {
                this.filterList.Clear();
                this.listControlEx.ListControl.ItemList.Clear();
                this.listControlEx.ListControl.SelectedItem = null;
            }
            catch (System.Exception ex)
            {
                string str = ex.Message;


            }

        }

        #region 事件


        private void ListBoxChart_DoubleClick(object sender, EventArgs e)
        {
            Add();
        }

        private void ListBoxChart_DoubleClick1(object sender, EventArgs e)
        {
            Del();
        }

        private void button_Click(object sender, EventArgs e)
        {
            try
            {
                // Dispatches on the ID set in IniButton. Any exception from a branch is logged
                // with its stack trace.
                ButtonExChart button = sender as ButtonExChart;
                switch (button.ID)
                {
                    case "button":
                        Add();
                        break;
                    case "del":
                        Del();
                        break;
                    // Moves every chosen value back to the left list, appended after the values
                    // already there. It then empties filterList and the right list and selects the
                    // first left entry.
                    case "clear":
                        this.filterList.Clear();
                        foreach (Item item5 in categoryItemList)
                        {
                            Item item6 = new Item();
                            item6.Item_Type = Item.ItemType.Text;
                            item6.ItemText = item5.ItemText;
                            standardItemList.Add(item6);
                        }
                        categoryItemList.Clear();
                        listControlEx.ListControl.SelectedItem = null;
                        listControlEx.ListControl.ItemList = categoryItemList;
                        listStandard.ListControl.ItemList = standardItemList;
                        listStandard.ListControl.SelectedItem = standardItemList.Count > 0 ? standardItemList[0] : null;
                        break;
                    // Moves every left value into the right list, appended after the values
                    // already chosen. filterList gets each text only once.
                    case "all":
                        foreach (Item item5 in standardItemList)
                        {
                            Item item7 = new Item();
                            item7.Item_Type = Item.ItemType.Text;
                            item7.ItemText = item5.ItemText;
                            categoryItemList.Add(item7);
                            if (!filterList.Contains(item7.ItemText))
                                filterList.Add(item7.ItemText);
                        }
                        standardItemList.Clear();
                        listControlEx.ListControl.SelectedItem = categoryItemList.Count > 0 ? categoryItemList[0] : null;
                        listControlEx.ListControl.ItemList = categoryItemList;
                        listStandard.ListControl.ItemList = standardItemList;
                        listStandard.ListControl.SelectedItem = standardItemList.Count > 0 ? standardItemList[0] : null;
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Wired to both rb1 and rb2, so every switch re-runs ControlState.
        /// </summary>
        private void rb1_CheckedChanged(object sender, EventArgs e)
        {
            ControlState();
        }


        /// <summary>
        /// Disposes the four buttons and the two list controls and empties the four lists.
        /// categoryFileList is the list the caller passed to CategoryFiledList, so clearing it
        /// empties the caller's list too.
        /// </summary>
        private void DisposeAll()
        {
            this.DiposeButton(this.button);
            this.DiposeButton(this.delButton);
            this.DiposeButton(this.btnClear);
            this.DiposeButton(this.btnAll);
            this.DisposeString(this.filterList);
            this.DisposeString(this.categoryFileList);
            this.DiposeListControl(this.listStandard);
            this.DiposeListControl(this.listControlEx);
            this.DisposeItem(this. categoryItemList);
            this.DisposeItem(this. standardItemList);
        }

        /// <summary>
        /// Each helper returns early on null, so a control or list that was never created is
        /// skipped.
        /// </summary>
        private void DiposeButton(ButtonControl button)
        {
            if (button == null)
                return;

            button.Dispose();
            button = null;
        }

        private void DiposeListControl(ListControlEx lcon)
        {
            if (lcon == null)
                return;

            lcon.Dispose();
            lcon = null;
        }

        private void DisposeString(List<string> strList)
        {
            if (strList == null)
                return;

            strList.Clear();
            strList.TrimExcess();
            strList = null;
        }

        private void DisposeItem(List<Item> strList)
        {
            if (strList == null)
                return;

            strList.Clear();
            strList.TrimExcess();
            strList = null;
        }

        /// <summary>
        /// DisposeAll runs after base.Dispose whenever this method runs, whether disposing is true
        /// or false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            DisposeAll();
        }
        #endregion
    }


}
