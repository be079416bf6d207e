/*
 * Lets the user pick how a list of numeric values is split into grouping ranges, and turns that
 * choice into RangeEntity objects. There are two modes: equal-width steps between a start and an
 * end value ("data"), or a hand-built list of custom ranges ("customer"). A caller first assigns
 * StockValueList, which resets the control to step mode and fills start and end from the first and
 * last values. It may then restore saved settings through SetUI, and calls Valid and
 * GetRangeEntityFilter to read the result. Custom ranges are Items whose Tag holds "start~end";
 * the add, delete and clear buttons edit itemList and push it back to the list control, and the
 * radio buttons drive ControlStatus to enable the inputs for the current mode.
 */
#region Imported namespaces

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.Global;

using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
#endregion

namespace CalveTor.UI.Module.Analysis.Statistics
{
    /// <summary>
    /// Custom items live both in itemList and in the list control's ItemList. Every edit re-assigns
    /// itemList to the control so both point to one list, except the StockValueList setter, which
    /// gives the control a fresh empty list.
    /// </summary>
    public class NumTypeControl : UserControl
    {
        #region init ui
        /// <summary>
        /// Separates start and end inside an item's Tag when GetRangeEntityFilter parses it;
        /// button_Click builds Tags with a literal "~", so the two must stay equal.
        /// </summary>
        private const string split = "~";
        ListControlEx listControlEx;
        /// <summary>
        /// 条目集合
        /// </summary>
        List<Item> itemList;

        ButtonControl button;
        ButtonControl delButton;
        ButtonControl btnClear;
        /// <summary>
        /// Values to be grouped; the code takes element 0 as the lowest value and the last element
        /// as the highest, and while this is null or empty the buttons do nothing.
        /// </summary>
        List<double> stockValueList;
        
        public NumTypeControl()
        {
            InitializeComponent();
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;
            itemList = new List<Item>();
            IniButton();
            IniListBox();
            // The designer sets rb1.Checked, so status is "data" here and the custom-range inputs
            // start disabled; ControlStatus touches the buttons and the list control, so it must
            // run after IniButton and IniListBox.
            string status = rb1.Checked ? rb1.Tag.ToString() : rb2.Checked.ToString();
            ControlStatus(status);
            SetControlSize();
        }
        void IniButton()
        {
            // The three images from one file serve as the normal, pressed and hover looks, shared
            // by all three buttons.
            Image image3 = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", 36, new Point(0, 0), 80, 20);
            Image image4 = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", 36, new Point(160, 0), 80,20);
            Image image5 = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", 36, new Point(80, 0), 80, 20);
            button = new ButtonControl();
            button.ID = "button";
            button.Caption = ">";
            button.BackImage = image3;
            button.MouseClickImage = image4;
            button.MouseHoverImage = image5;
            button.Location = new Point(DPIHelper.Instance.GetDPIValue(310), DPIHelper.Instance.GetDPIValue(120));
            button.Size = new Size(DPIHelper.Instance.GetDPIValue(36),DPIHelper.Instance.GetDPIValue(22));
            // All three buttons route to button_Click, which tells them apart by the ID set just
            // above.
            button.ButtonClick += new ButtonControl.ButtonClickHandler(button_Click);
            gbCategory.Controls.Add(button);

            delButton = new ButtonControl();
            delButton.ID = "del";
            delButton.Caption = "<";
            delButton.BackImage = image3;
            delButton.MouseClickImage = image4;
            delButton.MouseHoverImage = image5;
            // The delete and clear buttons reuse the add button's X and size and stack below it at
            // DPI-scaled 150 and 180.
            delButton.Location = new Point(button.Left, DPIHelper.Instance.GetDPIValue(150));
            delButton.Size = button.Size;
            delButton.ButtonClick += new ButtonControl.ButtonClickHandler(button_Click);
            gbCategory.Controls.Add(delButton);

            btnClear = new ButtonControl();
            btnClear.ID = "clear";
            btnClear.Caption = "清空";
            btnClear.BackImage = image3;
            btnClear.MouseClickImage = image4;
            btnClear.MouseHoverImage = image5;
            btnClear.Location = new Point(button.Left, DPIHelper.Instance.GetDPIValue(180));
            btnClear.Size = button.Size;
            btnClear.ButtonClick += new ButtonControl.ButtonClickHandler(button_Click);
            gbCategory.Controls.Add(btnClear);
        }
        private void IniListBox()
        {
            listControlEx = new ListControlEx();
            listControlEx.Location = new Point(
                DPIHelper.Instance.GetDPIValue(350),
                DPIHelper.Instance.GetDPIValue(104));
            listControlEx.Size = new Size(
                DPIHelper.Instance.GetDPIValue(144),
                DPIHelper.Instance.GetDPIValue(123));
            gbCategory.Controls.Add(listControlEx);
        }

        /// <summary>
        /// Reapplies the layout in DPI-scaled units, overriding the designer's pixel values;
        /// numEnd's size and numStep's top are copied to other inputs, so they must be set before
        /// those copies.
        /// </summary>
        private void SetControlSize()
        {
            this.Size = new Size(
                DPIHelper.Instance.GetDPIValue(510),
                DPIHelper.Instance.GetDPIValue(238));
            groupBox1.Location = new Point(
                DPIHelper.Instance.GetDPIValue(21),
                DPIHelper.Instance.GetDPIValue(97));
            groupBox1.Size = new Size(
                DPIHelper.Instance.GetDPIValue(284),
                DPIHelper.Instance.GetDPIValue(130));

            numStep.Location = new Point(
                DPIHelper.Instance.GetDPIValue(418),
                DPIHelper.Instance.GetDPIValue(28));
            numStep.Size = new Size(
                DPIHelper.Instance.GetDPIValue(80),
                DPIHelper.Instance.GetDPIValue(21));
            numEnd.Location = new Point(
                DPIHelper.Instance.GetDPIValue(205),
                numStep.Top);
            numEnd.Size = new Size(
                DPIHelper.Instance.GetDPIValue(103),
                DPIHelper.Instance.GetDPIValue(21));
            numStart.Location = new Point(
                DPIHelper.Instance.GetDPIValue(83),
                numStep.Top);

            numStart.Size = numEnd.Size;

            numTypeMin.Location = new Point(
                DPIHelper.Instance.GetDPIValue(53),
                DPIHelper.Instance.GetDPIValue(80));
            numTypeMin.Size = numEnd.Size;
            numTypeEnd.Location = new Point(
                DPIHelper.Instance.GetDPIValue(175),
                DPIHelper.Instance.GetDPIValue(51));
            numTypeEnd.Size = numEnd.Size;
            numTypeStart.Location = new Point(numTypeMin.Location.X,numTypeEnd.Location.Y);
            numTypeStart.Size = numEnd.Size;
            numTypeMinTo.Location = new Point(
                DPIHelper.Instance.GetDPIValue(105),
                DPIHelper.Instance.GetDPIValue(22));
            numTypeMinTo.Size = numEnd.Size;

            rbTypeMinTo.Location = new Point(
                DPIHelper.Instance.GetDPIValue(17),
                DPIHelper.Instance.GetDPIValue(20));
            rbTypeMinTo.Size = new Size(
                DPIHelper.Instance.GetDPIValue(83),
                DPIHelper.Instance.GetDPIValue(16));
            rbTypeBetween.Location = new Point(
                DPIHelper.Instance.GetDPIValue(17),
                DPIHelper.Instance.GetDPIValue(49));
            rbTypeBetween.Size = new Size(
                DPIHelper.Instance.GetDPIValue(35),
                DPIHelper.Instance.GetDPIValue(16));
            rbTypeToMax.Location = new Point(
                DPIHelper.Instance.GetDPIValue(17),
                DPIHelper.Instance.GetDPIValue(78));
            rbTypeToMax.Size = rbTypeBetween.Size;
            rbTypeOther.Location = new Point(
                DPIHelper.Instance.GetDPIValue(17),
                DPIHelper.Instance.GetDPIValue(104));
            rbTypeOther.Size = new Size(
                DPIHelper.Instance.GetDPIValue(71),
                DPIHelper.Instance.GetDPIValue(16));
            label5.Location = new Point(
                DPIHelper.Instance.GetDPIValue(185),
                DPIHelper.Instance.GetDPIValue(28));
            label6.Location = new Point(
                DPIHelper.Instance.GetDPIValue(154),
                DPIHelper.Instance.GetDPIValue(51));
            label7.Location = new Point(
                DPIHelper.Instance.GetDPIValue(153),
                DPIHelper.Instance.GetDPIValue(81));
            label10.Location = new Point(
                DPIHelper.Instance.GetDPIValue(379),
                DPIHelper.Instance.GetDPIValue(28));
            label11.Location = new Point(
                DPIHelper.Instance.GetDPIValue(308),
                DPIHelper.Instance.GetDPIValue(28));
        }
        #endregion
        /// <summary>
        /// Compares display texts exactly against each item; returns false on an empty list.
        /// Duplicates are found by ItemText, not by Tag.
        /// </summary>
        bool IsExsit(string filter) 
        {
            bool isExsit = false;
            foreach (Item item in itemList)
            {
                if (item.ItemText == filter)
                {
                    isExsit = true;
                    break;
                }
            }
            return isExsit;
        }
        /// <summary>
        /// Set when an "all others" item is in the custom list, so it is only added once; reset by
        /// delete, clear, a new value list and each custom-mode range build.
        /// </summary>
        bool isAddOther = false;
        /// <summary>
        /// Switches enabled states by a radio button Tag: "data" enables the step inputs and
        /// disables all custom-range controls, "customer" does the reverse; any other string
        /// changes nothing.
        /// </summary>
        void ControlStatus(string status)
        {
            switch (status)
            {
                case "data":
                    numStart.Enabled = true;
                    numEnd.Enabled = true;
                    numStep.Enabled = true;
                    rbTypeBetween.Enabled = false;
                    rbTypeMinTo.Enabled = false;
                    rbTypeOther.Enabled = false;
                    rbTypeToMax.Enabled = false;
                    // The four radios were just disabled, so all four range inputs end up disabled
                    // in step mode.
                    numTypeEnd.Enabled = rbTypeBetween.Enabled;
                    numTypeStart.Enabled = rbTypeBetween.Enabled;
                    numTypeMin.Enabled = rbTypeToMax.Enabled;
                    numTypeMinTo.Enabled = rbTypeMinTo.Enabled;
                    button.IsEnabled = false;
                    delButton.IsEnabled = false;
                    btnClear.IsEnabled = false;
                    listControlEx.ListControl.Enabled = false;
                    break;
                case "customer":
                    numStart.Enabled = false;
                    numEnd.Enabled = false;
                    numStep.Enabled = false;
                    button.IsEnabled = true;
                    delButton.IsEnabled = true;
                    btnClear.IsEnabled = true;
                    listControlEx.ListControl.Enabled = true;
                    rbTypeBetween.Enabled = true;
                    rbTypeMinTo.Enabled = true;
                    rbTypeOther.Enabled = true;
                    rbTypeToMax.Enabled = true;
                    // In custom mode only the input that belongs to the checked range kind is
                    // enabled, e.g. checking rbTypeBetween enables numTypeStart and numTypeEnd
                    // only.
                    numTypeEnd.Enabled = rbTypeBetween.Checked;
                    numTypeStart.Enabled = rbTypeBetween.Checked;
                    numTypeMin.Enabled = rbTypeToMax.Checked;
                    numTypeMinTo.Enabled = rbTypeMinTo.Checked;
                    break;
            }
        }

        /// <summary>
        /// UI显示赋值
        /// </summary>
        public void SetUI(GroupStatisEntity statisEntity)
        {
            // Without CategoryInfo nothing is restored and the current state stays.
            if (statisEntity.CategoryInfo == null) return;
            if (statisEntity.CategoryInfo.IsCustomer)
            {
                // Checking rb2 fires rb1_CheckedChanged, which switches to custom mode and checks
                // rbTypeMinTo if no range kind is checked.
                rb2.Checked = true;
                // itemList becomes the entity's list object itself, so later add, delete and clear
                // edits change that list in place.
                itemList = statisEntity.CategoryInfo.ItemList ?? new List<Item>();
                listControlEx.ListControl.ItemList = itemList;
                if (itemList.Count == 0) return;
                listControlEx.ListControl.SelectedItem = itemList[0];
            }
            else
            {
                rb1.Checked = true;
                numStart.Text = statisEntity.CategoryInfo.Start;
                numEnd.Text = statisEntity.CategoryInfo.End;
                numStep.Text = statisEntity.CategoryInfo.Step;
            }
        }

        /// <summary>
        /// Custom mode is always accepted; in step mode a zero step would make GetRangeEntityFilter
        /// emit identical zero-width ranges until the 300 cap stops it.
        /// </summary>
        public bool Valid()
        {
            if (!rb1.Checked) return true;
            return numStep.Value > 0;
        }

        /// <summary>
        /// 获取分组区间实体集合
        /// </summary>        
        public List<RangeEntity> GetRangeEntityFilter(out string msg)
        {
            // msg stays empty unless step ranges get truncated; with neither mode radio checked an
            // empty list is returned.
            msg = "";
            List<RangeEntity> rangeEntityList = new List<RangeEntity>();
            #region 等步长
            if (rb1.Checked)
            {
                // Example: start 0, end 10, step 3 gives 0–3, 3–6, 6–9 and 9–12; the last range
                // passes the end because the loop only checks the lower bound.
                int rangeIndex = 1;//记录区间数，用来控制分组数为300
                List<RangeEntity> rangeEntityList2 = new List<RangeEntity>();
                decimal minValue = numStart.Value;
                decimal maxValue = numEnd.Value;
                while (minValue < maxValue)
                {
                    RangeEntity rangeEntity = new RangeEntity();
                    rangeEntity.IsOther = false;
                    // "N4" writes four decimals with the culture's group separator, so 1234.5
                    // becomes "1,234.5000" under an English culture.
                    rangeEntity.Start = minValue.ToString("N4");
                    minValue = minValue + numStep.Value;
                    rangeEntity.End = minValue.ToString("N4");
                    rangeEntityList.Add(rangeEntity);
                    // The 301st range is added to rangeEntityList before the break, while
                    // rangeEntityList2 stops at 300 entries.
                    if (rangeIndex > 300)
                    {
                        break;
                    }
                    rangeEntityList2.Add(rangeEntity);
                    rangeIndex++;
                }
                // rangeIndex ends at count plus one, so this holds once there are 300 ranges or
                // more, including exactly 300; the 300-entry copy then replaces the result.
                if (rangeIndex > 300)
                {
                    msg = "分组数超过了300组，会自动截取前300组参与统计，是否继续？";
                    rangeEntityList = rangeEntityList2;
                }
            }
            #endregion
            #region 自定义
            else if (rb2.Checked)
            {
                isAddOther = false;
                // Reads the list control's items, not itemList; an empty or missing list gives an
                // empty result and no other range.
                if (listControlEx.ListControl.ItemList == null || listControlEx.ListControl.ItemList.Count == 0) return rangeEntityList;
                foreach (Item item in listControlEx.ListControl.ItemList)
                {
                    // An item with no Tag, or with the "all others" text, becomes the catch-all
                    // range, which is appended once at the end wherever it sat in the list.
                    if (item.Tag == null || item.ItemText == "所有其他")
                    {
                        isAddOther = true;
                    }
                    else
                    {
                        string tag = item.Tag.ToString();
                        // Tags without "~" or without exactly two non-empty parts are skipped
                        // silently. Example: "1.2~2.5" gives Start "1.2" and End "2.5".
                        if (string.IsNullOrEmpty(tag) || tag.Contains(split) == false) continue;
                        string[] spArray = tag.Split(new string[] { split }, StringSplitOptions.RemoveEmptyEntries);
                        if (spArray.Length != 2) continue;
                        RangeEntity rangeEntity = new RangeEntity();
                        rangeEntity.IsOther = false;
                        rangeEntity.Start = spArray[0];
                        rangeEntity.End = spArray[1];
                        // The open-ended flags come from the display text, while the numeric
                        // bounds come from the Tag built with the first or last value.
                        rangeEntity.IsStartMin = item.ItemText.Contains("最小值");
                        rangeEntity.IsEndMax = item.ItemText.Contains("最大值");
                        rangeEntityList.Add(rangeEntity);
                    }
                }
                if (isAddOther)
                {
                    RangeEntity rangeEntity = new RangeEntity();
                    rangeEntity.IsOther = true;
                    rangeEntityList.Add(rangeEntity);
                }
            }
            #endregion
            return rangeEntityList;
        }
		
        void button_Click(object sender, EventArgs e)
        {
            // Without values no button acts, including delete and clear.
            if (stockValueList == null || stockValueList.Count == 0) return;
            ButtonExChart button = sender as ButtonExChart;
            switch (button.ID)
            {
                case "button":
                    // Adding works only in custom mode; delete and clear below do not check the
                    // mode.
                    if (rb2.Checked == false) return;                    
                    #region 添加
                    if (rbTypeMinTo.Checked)//最小值
                    {
                        isAddOther = false;
                        if (stockValueList.Count == 0 || string.IsNullOrEmpty(numTypeMinTo.Text.Trim())) return;
                        string filter = "最小值~" + numTypeMinTo.Text;
                        if (IsExsit(filter)) return;
                        Item item = new Item();
                        item.Item_Type =Item.ItemType.Text;
                        item.ItemText = filter;
                        // The lower bound is the first value, e.g. first value 3.1 with
                        // numTypeMinTo showing 5 gives Tag "3.1~5" and text "最小值~5".
                        item.Tag = stockValueList[0].ToString() + "~" + numTypeMinTo.Text;
                        itemList.Add(item);
                        listControlEx.ListControl.ItemList = itemList;
                    }
                    else if (rbTypeBetween.Checked)//两头区间
                    {
                        // Start and end are not compared, so a reversed pair is stored as entered.
                        if (string.IsNullOrEmpty(numTypeStart.Text.Trim()) || string.IsNullOrEmpty(numTypeEnd.Text.Trim())) return;
                        string filter = numTypeStart.Text + "~" + numTypeEnd.Text;
                        if (IsExsit(filter)) return;
                        Item item = new Item();
                        item.Item_Type = Item.ItemType.Text;
                        item.ItemText = filter;
                        item.Tag = numTypeStart.Text + "~" + numTypeEnd.Text;
                        itemList.Add(item);
                        listControlEx.ListControl.ItemList = itemList;

                    }
                    else if (rbTypeToMax.Checked)//最大值
                    {
                        if (stockValueList.Count == 0 || string.IsNullOrEmpty(numTypeMin.Text.Trim())) return;
                        string filter = numTypeMin.Text + "~最大值";
                        if (IsExsit(filter)) return;
                        Item item = new Item();
                        item.Item_Type = Item.ItemType.Text;
                        item.ItemText = filter;
                        // The text shows an open upper end, but the Tag takes the last value as
                        // the numeric end.
                        item.Tag = numTypeMin.Value.ToString() + "~" + stockValueList[stockValueList.Count - 1].ToString();
                        itemList.Add(item);
                        listControlEx.ListControl.ItemList = itemList;
                    }
                    else if (rbTypeOther.Checked)//所有其他
                    {
                        // The flag blocks repeats within one session; the text scan below still
                        // catches an existing item after the flag was reset.
                        if (isAddOther) return;
                        isAddOther = true;
                        bool isExsit = false;
                        foreach (Item item in itemList)
                        {
                            if (item.ItemText == "所有其他")
                            {
                                isExsit = true;
                                break;
                            }
                        }
                        if (isExsit) return;
                        // No Tag is set, and GetRangeEntityFilter treats a null Tag as the
                        // catch-all range.
                        Item item2 = new Item();
                        item2.Item_Type = Item.ItemType.Text;
                        item2.ItemText = "所有其他";
                        itemList.Add(item2);
                        listControlEx.ListControl.ItemList = itemList;
                    }
                    #endregion
                    break;
                case "del":
                    if (listControlEx.ListControl.SelectedItem != null)
                    {
                        // After removal the first remaining item is selected, or none if the list
                        // is empty; re-assigning ItemList refreshes the control.
                        itemList.Remove(listControlEx.ListControl.SelectedItem);
                        isAddOther = false;
                        listControlEx.ListControl.SelectedItem = itemList.Count > 0 ? itemList[0] : null;
                        listControlEx.ListControl.ItemList = itemList;
                    }
                    break;
                case "clear":
                    // Empties itemList in place, so a list handed in through SetUI is cleared too.
                    itemList.Clear();
                    isAddOther = false;
                    listControlEx.ListControl.SelectedItem = null;
                    listControlEx.ListControl.ItemList = itemList;
                    break;
                default: break;
            }
        }
		
        /// <summary>
        /// Wired to both rb1 and rb2, so a mode switch runs this twice, once for the radio losing
        /// its check and once for the one gaining it; each run reads the current states.
        /// </summary>
        private void rb1_CheckedChanged(object sender, EventArgs e)
        {
            string status = rb1.Checked ? rb1.Tag.ToString() : rb2.Tag.ToString();
            if (rb2.Checked)
            {
                // Ensures one range kind is checked on entering custom mode; checking rbTypeMinTo
                // here also fires rbTypeMinTo_CheckedChanged.
                if (!rbTypeMinTo.Checked && !rbTypeBetween.Checked && !rbTypeOther.Checked && !rbTypeToMax.Checked)
                    rbTypeMinTo.Checked = true;
            }
            ControlStatus(status);
        }

        /// <summary>
        /// Shared by all four range-kind radios; re-running the custom status moves the enabled
        /// state to the input of the newly checked kind.
        /// </summary>
        private void rbTypeMinTo_CheckedChanged(object sender, EventArgs e)
        {
            if (rb2.Checked)
            {
                if (rb2.Tag == null) return;
                ControlStatus(rb2.Tag.ToString());
            }
        }

        #region 属性
        /// <summary>
        /// 股票的收盘价
        /// </summary>
        public List<double> StockValueList
        {
            get { return stockValueList; }
            // Assigning a value list resets the control: custom items are dropped, step mode is
            // selected, the range inputs are blanked and start and end take the first and last
            // values.
            set
            {
                stockValueList = value;
                isAddOther = false;
                if (itemList.Count > 0)
                {
                    itemList.Clear();
                    listControlEx.ListControl.ItemList = itemList;
                }
                // Checking rb1 fires rb1_CheckedChanged, which disables the custom-range controls.
                rb1.Checked = true;
                if (stockValueList == null || stockValueList.Count == 0)
                {
                    numStart.Text = "";
                    numEnd.Text = "";
                }
                else
                {
                    // The NumericUpDown Value setter throws if a value lies outside the control's
                    // Minimum and Maximum.
                    numStart.Value = Convert.ToDecimal(stockValueList[0]);
                    numEnd.Value = Convert.ToDecimal(stockValueList[stockValueList.Count - 1]);
                }
                numTypeMinTo.Text = "";
                numTypeStart.Text = "";
                numTypeEnd.Text = "";
                numTypeMin.Text = "";
                // The list control gets a new empty list while itemList stays the cleared field
                // list; the next add re-links them.
                listControlEx.ListControl.ItemList = new List<Item>();
            }
        }
        /// <summary>
        /// 最大值
        /// </summary>
        public string MaxValue
        {
            // Returns the trimmed displayed text, which may be empty after an empty value list.
            get { return numEnd.Text.Trim(); }
            set { numEnd.Text = value; }
        }
        /// <summary>
        /// 最小值
        /// </summary>
        public string MinValue
        {
            get { return numStart.Text.Trim(); }
            set { numStart.Text = value; }
        }
        /// <summary>
        /// 步长
        /// </summary>
        public string Step
        {
            // Unlike MaxValue and MinValue, this reads Value, so it is never empty.
            get { return numStep.Value.ToString(); }
        }
        /// <summary>
        /// 是否自定义
        /// </summary>
        public bool IsCustomer
        {
            get { return rb2.Checked; }
        }

        /// <summary>
        /// Reads the list control's items, which is what GetRangeEntityFilter uses for custom
        /// ranges.
        /// </summary>
        public List<Item> CustomerItemList
        {
            get { return listControlEx.ListControl.ItemList; }
        }
        #endregion

        void DisposeAll()
        {
            // stockValueList holds the very list the caller assigned, so Clear and TrimExcess also
            // empty the caller's list.
            if (stockValueList != null)
            {
                stockValueList.Clear();
                stockValueList.TrimExcess();
                stockValueList = null;
            }
            if (listControlEx != null)
            {
                listControlEx.Dispose();
                listControlEx = null;
            }
            DiposeButton(button);
            DiposeButton(delButton);
            DiposeButton(btnClear);
        }

        void DiposeButton(ButtonControl button)
        {
            // Null buttons are ignored, so this can run before IniButton has created them.
            if (button == null) return;
            button.Dispose();
            button = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // DisposeAll runs after the base disposal, whether or not disposing is true.
            DisposeAll();
        }

        #region 组件设计器生成的代码

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer layout; SetControlSize later overrides these positions and sizes. rb1 starts
        /// checked, rb1 and rb2 both call rb1_CheckedChanged, and the four range-kind radios call
        /// rbTypeMinTo_CheckedChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbCategory = new CalveTor.UI.Controls.MyGroupBox();
            this.numStep = new System.Windows.Forms.NumericUpDown();
            this.numEnd = new System.Windows.Forms.NumericUpDown();
            this.numStart = new System.Windows.Forms.NumericUpDown();
            this.groupBox1 = new CalveTor.UI.Controls.MyGroupBox();
            this.numTypeMin = new System.Windows.Forms.NumericUpDown();
            this.numTypeEnd = new System.Windows.Forms.NumericUpDown();
            this.numTypeStart = new System.Windows.Forms.NumericUpDown();
            this.numTypeMinTo = new System.Windows.Forms.NumericUpDown();
            this.rbTypeMinTo = new System.Windows.Forms.RadioButton();
            this.label7 = new System.Windows.Forms.Label();
            this.rbTypeBetween = new System.Windows.Forms.RadioButton();
            this.rbTypeToMax = new System.Windows.Forms.RadioButton();
            this.rbTypeOther = new System.Windows.Forms.RadioButton();
            this.label6 = new System.Windows.Forms.Label();
            this.rb2 = new System.Windows.Forms.RadioButton();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.rb1 = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.gbCategory.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numStep)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStart)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTypeMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTypeEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTypeStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTypeMinTo)).BeginInit();
            this.SuspendLayout();
            // 
            // gbCategory
            // 
            this.gbCategory.Controls.Add(this.numStep);
            this.gbCategory.Controls.Add(this.numEnd);
            this.gbCategory.Controls.Add(this.numStart);
            this.gbCategory.Controls.Add(this.groupBox1);
            this.gbCategory.Controls.Add(this.rb2);
            this.gbCategory.Controls.Add(this.label11);
            this.gbCategory.Controls.Add(this.label10);
            this.gbCategory.Controls.Add(this.label9);
            this.gbCategory.Controls.Add(this.label8);
            this.gbCategory.Controls.Add(this.label5);
            this.gbCategory.Controls.Add(this.rb1);
            this.gbCategory.Controls.Add(this.label3);
            this.gbCategory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbCategory.FontBold = false;
            this.gbCategory.Location = new System.Drawing.Point(0, 0);
            this.gbCategory.Name = "gbCategory";
            this.gbCategory.Size = new System.Drawing.Size(510, 238);
            this.gbCategory.TabIndex = 4;
            this.gbCategory.TabStop = false;
            // 
            // numStep
            // 
            this.numStep.DecimalPlaces = 4;
            this.numStep.Location = new System.Drawing.Point(418, 28);
            this.numStep.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.numStep.Maximum = new decimal(new int[] { -1530494977, 232830, 0, 0 });
            this.numStep.Name = "numStep";
            this.numStep.Size = new System.Drawing.Size(80, 21);
            this.numStep.TabIndex = 25;
            // 
            // numEnd
            // 
            this.numEnd.DecimalPlaces = 4;
            this.numEnd.Location = new System.Drawing.Point(205, 28);
            this.numEnd.Maximum = new decimal(new int[] { -1530494977, 232830, 0, 0 });
            this.numEnd.Minimum = new decimal(new int[] { -1530494977, 232830, 0, -2147483648 });
            this.numEnd.Name = "numEnd";
            this.numEnd.Size = new System.Drawing.Size(100, 21);
            this.numEnd.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.numEnd.TabIndex = 24;
            // 
            // numStart
            // 
            this.numStart.DecimalPlaces = 4;
            this.numStart.Location = new System.Drawing.Point(81, 28);
            this.numStart.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.numStart.Maximum = new decimal(new int[] { -1530494977, 232830, 0, 0 });
            this.numStart.Minimum = new decimal(new int[] { -1530494977, 232830, 0, -2147483648 });
            this.numStart.Name = "numStart";
            this.numStart.Size = new System.Drawing.Size(100, 21);
            this.numStart.TabIndex = 23;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.numTypeMin);
            this.groupBox1.Controls.Add(this.numTypeEnd);
            this.groupBox1.Controls.Add(this.numTypeStart);
            this.groupBox1.Controls.Add(this.numTypeMinTo);
            this.groupBox1.Controls.Add(this.rbTypeMinTo);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.rbTypeBetween);
            this.groupBox1.Controls.Add(this.rbTypeToMax);
            this.groupBox1.Controls.Add(this.rbTypeOther);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.FontBold = false;
            this.groupBox1.Location = new System.Drawing.Point(21, 100);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(284, 130);
            this.groupBox1.TabIndex = 22;
            this.groupBox1.TabStop = false;
            // 
            // numTypeMin
            // 
            this.numTypeMin.DecimalPlaces = 4;
            this.numTypeMin.Location = new System.Drawing.Point(51, 76);
            this.numTypeMin.Maximum = new decimal(new int[] { -1530494977, 232830, 0, 0 });
            this.numTypeMin.Minimum = new decimal(new int[] { -1530494977, 232830, 0, -2147483648 });
            this.numTypeMin.Name = "numTypeMin";
            this.numTypeMin.Size = new System.Drawing.Size(100, 21);
            this.numTypeMin.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.numTypeMin.TabIndex = 28;
            // 
            // numTypeEnd
            // 
            this.numTypeEnd.DecimalPlaces = 4;
            this.numTypeEnd.Location = new System.Drawing.Point(174, 47);
            this.numTypeEnd.Maximum = new decimal(new int[] { -1530494977, 232830, 0, 0 });
            this.numTypeEnd.Minimum = new decimal(new int[] { -1530494977, 232830, 0, -2147483648 });
            this.numTypeEnd.Name = "numTypeEnd";
            this.numTypeEnd.Size = new System.Drawing.Size(100, 21);
            this.numTypeEnd.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.numTypeEnd.TabIndex = 27;
            // 
            // numTypeStart
            // 
            this.numTypeStart.DecimalPlaces = 4;
            this.numTypeStart.Location = new System.Drawing.Point(51, 47);
            this.numTypeStart.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.numTypeStart.Maximum = new decimal(new int[] { -1530494977, 232830, 0, 0 });
            this.numTypeStart.Minimum = new decimal(new int[] { -1530494977, 232830, 0, -2147483648 });
            this.numTypeStart.Name = "numTypeStart";
            this.numTypeStart.Size = new System.Drawing.Size(100, 21);
            this.numTypeStart.TabIndex = 26;
            // 
            // numTypeMinTo
            // 
            this.numTypeMinTo.DecimalPlaces = 4;
            this.numTypeMinTo.Location = new System.Drawing.Point(100, 18);
            this.numTypeMinTo.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.numTypeMinTo.Maximum = new decimal(new int[] { -1530494977, 232830, 0, 0 });
            this.numTypeMinTo.Minimum = new decimal(new int[] { -1530494977, 232830, 0, -2147483648 });
            this.numTypeMinTo.Name = "numTypeMinTo";
            this.numTypeMinTo.Size = new System.Drawing.Size(100, 21);
            this.numTypeMinTo.TabIndex = 25;
            // 
            // rbTypeMinTo
            // 
            this.rbTypeMinTo.AutoSize = true;
            this.rbTypeMinTo.Location = new System.Drawing.Point(17, 20);
            this.rbTypeMinTo.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbTypeMinTo.Name = "rbTypeMinTo";
            this.rbTypeMinTo.Size = new System.Drawing.Size(83, 16);
            this.rbTypeMinTo.TabIndex = 8;
            this.rbTypeMinTo.TabStop = true;
            this.rbTypeMinTo.Tag = "minto";
            this.rbTypeMinTo.Text = "从最小值至";
            this.rbTypeMinTo.UseVisualStyleBackColor = true;
            this.rbTypeMinTo.CheckedChanged += new System.EventHandler(this.rbTypeMinTo_CheckedChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(153, 81);
            this.label7.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 12);
            this.label7.TabIndex = 22;
            this.label7.Text = "至最大值";
            // 
            // rbTypeBetween
            // 
            this.rbTypeBetween.AutoSize = true;
            this.rbTypeBetween.Location = new System.Drawing.Point(17, 49);
            this.rbTypeBetween.Name = "rbTypeBetween";
            this.rbTypeBetween.Size = new System.Drawing.Size(35, 16);
            this.rbTypeBetween.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbTypeBetween.TabIndex = 9;
            this.rbTypeBetween.TabStop = true;
            this.rbTypeBetween.Tag = "between";
            this.rbTypeBetween.Text = "从";
            this.rbTypeBetween.UseVisualStyleBackColor = true;
            this.rbTypeBetween.CheckedChanged += new System.EventHandler(this.rbTypeMinTo_CheckedChanged);
            // 
            // rbTypeToMax
            // 
            this.rbTypeToMax.AutoSize = true;
            this.rbTypeToMax.Location = new System.Drawing.Point(17, 78);
            this.rbTypeToMax.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbTypeToMax.Name = "rbTypeToMax";
            this.rbTypeToMax.Size = new System.Drawing.Size(35, 16);
            this.rbTypeToMax.TabIndex = 10;
            this.rbTypeToMax.TabStop = true;
            this.rbTypeToMax.Tag = "tomax";
            this.rbTypeToMax.Text = "从";
            this.rbTypeToMax.UseVisualStyleBackColor = true;
            this.rbTypeToMax.CheckedChanged += new System.EventHandler(this.rbTypeMinTo_CheckedChanged);
            // 
            // rbTypeOther
            // 
            this.rbTypeOther.AutoSize = true;
            this.rbTypeOther.Location = new System.Drawing.Point(17, 104);
            this.rbTypeOther.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbTypeOther.Name = "rbTypeOther";
            this.rbTypeOther.Size = new System.Drawing.Size(71, 16);
            this.rbTypeOther.TabIndex = 11;
            this.rbTypeOther.TabStop = true;
            this.rbTypeOther.Tag = "other";
            this.rbTypeOther.Text = "所有其他";
            this.rbTypeOther.UseVisualStyleBackColor = true;
            this.rbTypeOther.CheckedChanged += new System.EventHandler(this.rbTypeMinTo_CheckedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(154, 51);
            this.label6.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(17, 12);
            this.label6.TabIndex = 18;
            this.label6.Text = "至";
            // 
            // rb2
            // 
            this.rb2.AutoSize = true;
            this.rb2.Location = new System.Drawing.Point(22, 50);
            this.rb2.Name = "rb2";
            this.rb2.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rb2.Size = new System.Drawing.Size(107, 16);
            this.rb2.TabIndex = 19;
            this.rb2.Tag = "customer";
            this.rb2.Text = "自定义分组区间";
            this.rb2.UseVisualStyleBackColor = true;
            this.rb2.CheckedChanged += new System.EventHandler(this.rb1_CheckedChanged);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(308, 26);
            this.label11.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(65, 12);
            this.label11.TabIndex = 15;
            this.label11.Text = "等步长分组";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(379, 26);
            this.label10.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(41, 12);
            this.label10.TabIndex = 14;
            this.label10.Text = "步长：";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(20, 78);
            this.label9.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(77, 12);
            this.label9.TabIndex = 13;
            this.label9.Text = "选择分组方式";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(345, 82);
            this.label8.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(53, 12);
            this.label8.TabIndex = 12;
            this.label8.Text = "分组区间";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(185, 26);
            this.label5.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(17, 12);
            this.label5.TabIndex = 9;
            this.label5.Text = "到";
            // 
            // rb1
            // 
            this.rb1.AutoSize = true;
            this.rb1.Checked = true;
            this.rb1.Location = new System.Drawing.Point(22, 26);
            this.rb1.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rb1.Name = "rb1";
            this.rb1.Size = new System.Drawing.Size(59, 16);
            this.rb1.TabIndex = 7;
            this.rb1.TabStop = true;
            this.rb1.Tag = "data";
            this.rb1.Text = "数据从";
            this.rb1.UseVisualStyleBackColor = true;
            this.rb1.CheckedChanged += new System.EventHandler(this.rb1_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(13, 1);
            this.label3.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 6;
            this.label3.Text = " 分类方式 ";
            // 
            // NumTypeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbCategory);
            this.Name = "NumTypeControl";
            this.Size = new System.Drawing.Size(510, 238);
            this.gbCategory.ResumeLayout(false);
            this.gbCategory.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numStep)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStart)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTypeMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTypeEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTypeStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTypeMinTo)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private CalveTor.UI.Controls.MyGroupBox gbCategory;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.RadioButton rbTypeOther;
        private System.Windows.Forms.RadioButton rbTypeToMax;
        private System.Windows.Forms.RadioButton rbTypeBetween;
        private System.Windows.Forms.RadioButton rbTypeMinTo;
        private System.Windows.Forms.RadioButton rb2;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.RadioButton rb1;
        private System.Windows.Forms.Label label3;
        private CalveTor.UI.Controls.MyGroupBox groupBox1;
        /// <summary>
        /// Start, end and step inputs for step mode, each with four decimals; numStep keeps the
        /// default Minimum of zero.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numStart;
        private System.Windows.Forms.NumericUpDown numEnd;
        private System.Windows.Forms.NumericUpDown numStep;
        /// <summary>
        /// Range inputs for custom mode: numTypeMinTo for the upper bound from the lowest value,
        /// numTypeStart and numTypeEnd for a closed range, numTypeMin for the lower bound up to the
        /// highest value.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numTypeMin;
        private System.Windows.Forms.NumericUpDown numTypeEnd;
        private System.Windows.Forms.NumericUpDown numTypeStart;
        private System.Windows.Forms.NumericUpDown numTypeMinTo;
    }
}
