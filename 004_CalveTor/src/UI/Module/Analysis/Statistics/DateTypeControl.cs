/*
 * Builds the panel where the user chooses how dates are grouped for statistics, and turns that
 * choice into a list of RangeEntity date ranges. There are two modes. In calendar periods, a start
 * picker, an end picker and a day/week/month/quarter/year combo produce consecutive ranges. In
 * custom intervals, the user adds "min to date", "date to date", "date to max" and "all other"
 * items to a list. StockValueList supplies the data's dates and resets the panel, SetUI restores a
 * saved GroupStatisEntity, and reading RangeEntityList builds the ranges. ControlStatus keeps
 * enabled states matched to the radio buttons, and the Ini* setup methods and SetControlSize must
 * run after InitializeComponent because they add to and measure its group boxes.
 */
using CalveTor.Data.DataCore.Analysis.Entity;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CalveTor.UI.Module.Analysis.Statistics
{
    /// <summary>
    /// The panel has two modes, chosen by rb1 (calendar periods) and rb2 (custom intervals). The
    /// four rbType* radios choose which kind of custom item the "&gt;" button adds. Every radio's
    /// Tag string is what ControlStatus switches on.
    /// </summary>
    public class DateTypeControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The list of custom interval items shown on the right. RangeEntityList reads the items
        /// from this control's ItemList, not from the itemList field.
        /// </summary>
        private ListControlEx listControlEx;
        private const string split = "~";
        /// <summary>
        /// Set once an "all other" item has been added, so a second click cannot add another.
        /// Deleting, clearing, adding a min-to item, loading new data and reading RangeEntityList
        /// each reset or recompute it.
        /// </summary>
        private bool isAddOther;
        /// <summary>
        /// The start and end of the calendar-period mode. StockValueList seeds them with the first
        /// and last data dates.
        /// </summary>
        private DateTimeControl dateTimeStart;
        private DateTimeControl dateTimeEnd;
        /// <summary>
        /// Picker for the "from the smallest date to X" custom item. It is enabled only while
        /// rbTypeMinTo is checked.
        /// </summary>
        private DateTimeControl dateTimeTypeMinTo;
        /// <summary>
        /// Start and end pickers for the "from X to Y" custom item. They are enabled only while
        /// rbTypeBetween is checked.
        /// </summary>
        private DateTimeControl dateTimeTypeBwteenStart;
        private DateTimeControl dateTimeTypeBwteenEnd;
        /// <summary>
        /// Picker for the "from X to the largest date" custom item. It follows rbTypeToMax, not
        /// rbTypeMinTo.
        /// </summary>
        private DateTimeControl dateTimeTypeMin;
        /// <summary>
        /// The period combo. Its items carry Ids 0 to 4, and the selected Id is copied into step.
        /// </summary>
        private ComboxControlEx combox;
        /// <summary>
        /// The add ("&gt;"), delete ("&lt;") and clear buttons. All three route to button_Click and
        /// are told apart by their ID strings.
        /// </summary>
        private ButtonControl button;
        private ButtonControl delButton;
        private ButtonControl btnClear;
        /// <summary>
        /// The data's dates. Index 0 is taken as the earliest date and the last index as the
        /// latest, both when seeding the pickers and when building min and max items.
        /// </summary>
        private List<DateTime> stockValueList;
        private MyGroupBox gbCategory;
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
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RadioButton rb1;
        private System.Windows.Forms.Label label3;
        private MyGroupBox groupBox1;
        /// <summary>
        /// The custom items the user has built. The Ini and SetUI code can point this field at a
        /// list owned by a GroupStatisEntity.
        /// </summary>
        private List<Item> itemList = new List<Item>();
        /// <summary>
        /// Period index read by RangeEntityList: 0 day, 1 week, 2 month, 3 quarter, 4 year. It
        /// starts at 1 to match the combo's initial selection of the week item.
        /// </summary>
        private int step = 1;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The order matters. InitializeComponent creates the group boxes the Ini methods add to.
        /// IniCombox must run before IniListBox, which fills the combo. ControlStatus needs every
        /// control to exist. SetControlSize comes last because it positions controls from the sizes
        /// set earlier.
        /// </summary>
        public DateTypeControl()
        {
            InitializeComponent();
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;
            this.stockValueList = new List<DateTime>();
            this.IniButton();
            this.IniCombox();
            this.IniListBox();
            this.IniDateTimeControl();
            // rb1 is checked in InitializeComponent, so this normally yields rb1's Tag "data" and
            // starts the panel in calendar-period mode.
            string status = this.rb1.Checked ? this.rb1.Tag.ToString() : (this.rb2.Checked.ToString());
            this.ControlStatus(status);
            this.MouseDown += DateTypeControl_MouseDown;
            SetControlSize();
        }
     

        /// <summary>
        /// A click on the panel's own background closes any open date picker text boxes.
        /// </summary>
        void DateTypeControl_MouseDown(object sender, MouseEventArgs e)
        {
            DateTimeControlHide();
           
        }
        /// <summary>
        /// All three buttons share the same three images for normal, pressed and hover states. Each
        /// is sized from the DPI helper, so the layout scales with the screen.
        /// </summary>
        private void IniButton() {
            Image binfo = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", 36, new Point(0, 0), 80, 20);
            Image infoClick = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", 36, new Point(160, 0), 80, 20);
            Image info = ImageIconManager.GetImage(PathUtility.ImagePath + "big_button.png", 36, new Point(80, 0), 80, 20);

            this.button = new ButtonControl();
            button.ID = "button";
            this.button.Caption = ">";
            button.BackImage = binfo;
            button.MouseClickImage = infoClick;
            button.MouseHoverImage = info;
            this.button.Size = new Size(DPIHelper.Instance.GetDPIValue(36), DPIHelper.Instance.GetDPIValue(22));
            button.ButtonClick += button_Click;
            this.gbCategory.Controls.Add(this.button);
           
            this.delButton = new ButtonControl();
            delButton.ID = "del";
            this.delButton.Caption = "<";
            delButton.BackImage = binfo;
            delButton.MouseClickImage = infoClick;
            delButton.MouseHoverImage = info;
            // delButton and btnClear copy button's already scaled size rather than scaling again.
            this.delButton.Size = button.Size;
            delButton.ButtonClick += button_Click;
            this.gbCategory.Controls.Add(this.delButton);
            this.btnClear = new ButtonControl();
            btnClear.ID = "clear";
            this.btnClear.Caption = "清空";
            btnClear.BackImage = binfo;
            btnClear.MouseClickImage = infoClick;
            btnClear.MouseHoverImage = info;
            this.btnClear.Size = button.Size;
            btnClear.ButtonClick += button_Click;
            this.gbCategory.Controls.Add(this.btnClear);
        }
        /// <summary>
        /// The combo's items are filled later by IniListBox. Here it only gets its size, its images
        /// and the handler that copies the chosen item's Id into step.
        /// </summary>
        private void IniCombox()
        {
            this.combox = new ComboxControlEx();
            combox.SelectedItemChanged += dateControlEx_SelectedItemChanged;
            this.combox.Size = new Size(DPIHelper.Instance.GetDPIValue(40), DPIHelper.Instance.GetDPIValue(20));
            combox.BackImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", 40, new Point(0, 0), 210, 20);
            combox.MouseHoverImage = combox.BackImage;
            combox.MouseClickImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", 40, new Point(210, 0), 210, 20);
        }
        /// <summary>
        /// This local itemList shadows the field of the same name. It holds only the five period
        /// choices for the combo, with Ids 0 to 4 in the order RangeEntityList's switch expects.
        /// </summary>
        private void IniListBox() {
            List<Item> itemList = new List<Item>();
            Item item = new Item();

            item.Item_Type = Item.ItemType.Text;
            item.Id = 0;
            item.ItemText = "日";
            itemList.Add(item);

            item = new Item();
            item.Item_Type = Item.ItemType.Text;
            item.Id = 1;
            item.ItemText = "周";
            itemList.Add(item);

            item = new Item();
            item.Item_Type = Item.ItemType.Text;
            item.Id = 2;
            item.ItemText = "月";
            itemList.Add(item);

            item = new Item();
            item.Item_Type = Item.ItemType.Text;
            item.Id = 3;
            item.ItemText = "季";
            itemList.Add(item);

            item = new Item();
            item.Item_Type = Item.ItemType.Text;
            item.Id = 4;
            item.ItemText = "年";
            itemList.Add(item);

           
            // The menu height is five rows of the last item's height plus 3. This relies on every
            // item having the same ItemHeight.
            combox.MenuItemHeight = itemList.Count * item.ItemHeight + 3;
            combox.ItemList = itemList;
            // Preselects the week item (Id 1), which agrees with step's initial value of 1.
            combox.SelectedItem = itemList[1];
            gbCategory.Controls.Add(combox);

            // The custom-interval list control is created here, after the combo, and added to the
            // same outer group box.
            listControlEx = new ListControlEx();
            listControlEx.Size = new Size(DPIHelper.Instance.GetDPIValue(134), DPIHelper.Instance.GetDPIValue(123));
            gbCategory.Controls.Add(listControlEx);
        }
        /// <summary>
        /// The two range pickers go in the outer group box. The four custom-item pickers go in
        /// groupBox1 beside their radios. All six share the first picker's DPI-scaled size.
        /// </summary>
        private void IniDateTimeControl() {
            dateTimeStart = new DateTimeControl();
            dateTimeStart.Size = new Size(DPIHelper.Instance.GetDPIValue(115), DPIHelper.Instance.GetDPIValue(21));
            this.gbCategory.Controls.Add(dateTimeStart);

            dateTimeEnd = new DateTimeControl();
            dateTimeEnd.Size = dateTimeStart.Size;
            this.gbCategory.Controls.Add(dateTimeEnd);

            dateTimeTypeMinTo = new DateTimeControl();
            dateTimeTypeMinTo.Size = dateTimeStart.Size;
            this.groupBox1.Controls.Add(dateTimeTypeMinTo);

            dateTimeTypeBwteenStart = new DateTimeControl();
            dateTimeTypeBwteenStart.Size = dateTimeStart.Size;
            this.groupBox1.Controls.Add(dateTimeTypeBwteenStart);

            dateTimeTypeBwteenEnd = new DateTimeControl();
            dateTimeTypeBwteenEnd.Size = dateTimeStart.Size;
            this.groupBox1.Controls.Add(dateTimeTypeBwteenEnd);

            dateTimeTypeMin = new DateTimeControl();
            dateTimeTypeMin.Size = dateTimeStart.Size;
            this.groupBox1.Controls.Add(dateTimeTypeMin);
        }
        /// <summary>
        /// Maps a radio Tag to enabled states. "data" locks the custom section. "customer" unlocks
        /// it. The four type tags only resynchronise each type picker with its own radio.
        /// dateTimeStart and dateTimeEnd always follow rb1.
        /// </summary>
        private void ControlStatus(string status) {
            switch(status)
            {
                case "data":
                    dateTimeStart.IsEabled = rb1.Checked;
                    dateTimeEnd.IsEabled = rb1.Checked;
                    this.combox.Enabled = true;
                    this.rbTypeBetween.Enabled = false;
                    this.rbTypeMinTo.Enabled = false;
                    this.rbTypeOther.Enabled = false;
                    this.rbTypeToMax.Enabled = false;
                    // In "data" mode the type radios were just disabled, so reading their Enabled
                    // here disables all four type pickers whatever radio is checked.
                    this.dateTimeTypeBwteenEnd.IsEabled = rbTypeBetween.Enabled;
                    this.dateTimeTypeBwteenStart.IsEabled = rbTypeBetween.Enabled;
                    this.dateTimeTypeMin.IsEabled = rbTypeToMax.Enabled;
                    this.dateTimeTypeMinTo.IsEabled = rbTypeMinTo.Enabled;
                    button.IsEnabled = false;
                    this.delButton.IsEnabled = false;
                    this.btnClear.IsEnabled = false;
                    this.listControlEx.ListControl.Enabled = false;
                    break;
                case "customer":
                    dateTimeStart.IsEabled = rb1.Checked;
                    dateTimeEnd.IsEabled = rb1.Checked;
                    this.combox.Enabled = false;
                    // Entering custom mode enables the add, delete and clear buttons and the list.
                    // Each type picker is then enabled only if its radio is the checked one.
                    button.IsEnabled = true; 
                    this.delButton.IsEnabled = true;
                    this.btnClear.IsEnabled = true;
                    this.listControlEx.ListControl.Enabled = true;
                    this.rbTypeBetween.Enabled = true;
                    this.rbTypeMinTo.Enabled = true;
                    this.rbTypeOther.Enabled = true;
                    this.rbTypeToMax.Enabled = true;
                    this.dateTimeTypeBwteenEnd.IsEabled = rbTypeBetween.Checked;
                    this.dateTimeTypeBwteenStart.IsEabled = rbTypeBetween.Checked;
                    this.dateTimeTypeMin.IsEabled = rbTypeToMax.Checked;
                    this.dateTimeTypeMinTo.IsEabled = rbTypeMinTo.Checked;
                    break;
                // The four type cases run the same assignments. Each is reached from
                // rbTypeMinTo_CheckedChanged with the Tag of the radio that changed.
                case "minto":
                    dateTimeStart.IsEabled = rb1.Checked;
                    dateTimeEnd.IsEabled = rb1.Checked;
                    this.dateTimeTypeBwteenEnd.IsEabled = rbTypeBetween.Checked;
                    this.dateTimeTypeBwteenStart.IsEabled = rbTypeBetween.Checked;
                    this.dateTimeTypeMin.IsEabled = rbTypeToMax.Checked;
                    this.dateTimeTypeMinTo.IsEabled = rbTypeMinTo.Checked;
                    break;
                case "between":
                    dateTimeStart.IsEabled = rb1.Checked;
                    dateTimeEnd.IsEabled = rb1.Checked;
                    this.dateTimeTypeBwteenEnd.IsEabled = rbTypeBetween.Checked;
                    this.dateTimeTypeBwteenStart.IsEabled = rbTypeBetween.Checked;
                    this.dateTimeTypeMin.IsEabled = rbTypeToMax.Checked;
                    this.dateTimeTypeMinTo.IsEabled = rbTypeMinTo.Checked;
                    break;
                case "tomax":
                    dateTimeStart.IsEabled = rb1.Checked;
                    dateTimeEnd.IsEabled = rb1.Checked;
                    this.dateTimeTypeBwteenEnd.IsEabled = rbTypeBetween.Checked;
                    this.dateTimeTypeBwteenStart.IsEabled = rbTypeBetween.Checked;
                    this.dateTimeTypeMin.IsEabled = rbTypeToMax.Checked;
                    this.dateTimeTypeMinTo.IsEabled = rbTypeMinTo.Checked;
                    break;
                case "other":
                    dateTimeStart.IsEabled = rb1.Checked;
                    dateTimeEnd.IsEabled = rb1.Checked;
                    this.dateTimeTypeBwteenEnd.IsEabled = rbTypeBetween.Checked;
                    this.dateTimeTypeBwteenStart.IsEabled = rbTypeBetween.Checked;
                    this.dateTimeTypeMin.IsEabled = rbTypeToMax.Checked;
                    this.dateTimeTypeMinTo.IsEabled = rbTypeMinTo.Checked;
                    break;
                   
            }
        }
        #region Set Control Size
        /// <summary>
        /// Lays controls out in chains, so each line reads the Right or Bottom of a control placed
        /// on an earlier line. Reordering these lines would place controls from stale positions.
        /// Most designer locations from InitializeComponent are overwritten here.
        /// </summary>
        private void SetControlSize()
        {
            this.Size = new Size(DPIHelper.Instance.GetDPIValue(510), DPIHelper.Instance.GetDPIValue(275));

            this.groupBox1.Location = new Point(DPIHelper.Instance.GetDPIValue(20), DPIHelper.Instance.GetDPIValue(131));
            this.groupBox1.Size = new Size(DPIHelper.Instance.GetDPIValue(304), DPIHelper.Instance.GetDPIValue(130));


            // This scaled 6-pixel gap is used both as the vertical spacing between rows and as the
            // overlap pulling label11 back over label4.
            int width = DPIHelper.Instance.GetDPIValue(6);

            this.label11.Location = new Point(this.label4.Right - width, this.label4.Top);
            this.dateTimeStart.Location = new Point(this.label11.Right, this.label11.Top);
            this.label5.Location = new Point(this.dateTimeStart.Right, this.label11.Top);
            this.dateTimeEnd.Location = new Point(this.label5.Right, this.dateTimeStart.Top);
            this.label10.Location = new Point(this.dateTimeEnd.Right, this.label11.Top);
            this.combox.Location = new Point(this.label10.Right, this.dateTimeStart.Top);

            // The type rows stack downward inside groupBox1. Each radio's top is the bottom of the
            // row above plus the gap, and each picker starts at its radio's right edge.
            this.rbTypeMinTo.Location = new Point(width, DPIHelper.Instance.GetDPIValue(16));
            this.dateTimeTypeMinTo.Location = new Point(this.rbTypeMinTo.Right, this.rbTypeMinTo.Top);

            this.rbTypeBetween.Location = new Point(this.rbTypeMinTo.Left, this.dateTimeTypeMinTo.Bottom + width);
            this.dateTimeTypeBwteenStart.Location = new Point(this.rbTypeBetween.Right, this.rbTypeBetween.Top);
            // label6 is pulled 1 pixel left over the end of the between-start picker.
            this.label6.Location = new Point(this.dateTimeTypeBwteenStart.Right - 1, this.rbTypeBetween.Top);
            this.dateTimeTypeBwteenEnd.Location = new Point(this.label6.Right, this.rbTypeBetween.Top);

            this.rbTypeToMax.Location = new Point(this.rbTypeMinTo.Left, this.rbTypeBetween.Bottom + width);
            this.dateTimeTypeMin.Location = new Point(this.rbTypeToMax.Right, this.rbTypeToMax.Top);
            this.label7.Location = new Point(this.dateTimeTypeMin.Right, this.rbTypeToMax.Top);


            this.rbTypeOther.Location = new Point(this.rbTypeMinTo.Left, this.rbTypeToMax.Bottom + width);


            // The three buttons form a column 4 pixels right of groupBox1. This offset is not
            // DPI-scaled, unlike the gaps between the buttons.
            this.button.Location = new Point(this.groupBox1.Right + 4, this.groupBox1.Top + DPIHelper.Instance.GetDPIValue(20));
            this.delButton.Location = new Point(this.button.Left, this.button.Bottom + width);
            this.btnClear.Location = new Point(this.button.Left, this.delButton.Bottom + width);

            // label8 takes label9's top so the two captions line up, and the list hangs below
            // label8.
            this.label8.Location = new Point(this.button.Right + 4, this.label9.Top);
            this.listControlEx.Location = new Point(this.label8.Left, this.label8.Bottom + width);
        }
        #endregion
        #region Private Method
        /// <summary>
        /// 该选项是否存在
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        private bool IsExsit(string filter) {
            // The comparison is an exact ItemText match over the field itemList. Adding is blocked
            // only for an identical label, not for overlapping dates.
            bool flag = false;
            foreach (Item item in itemList) {
                if (item.ItemText == filter) {
                    flag = true;
                    break;
                }
            }
            return flag;
        }
        /// <summary>
        /// Returns the day-of-month of the Monday that starts the given date's week, counting
        /// Monday as day one. For example, Wednesday 2020-01-08 gives 8 - 2 = 6, so the week starts
        /// on the 6th.
        /// </summary>
        private int GetWeekFirstDay(DateTime dateTime) {
            int day = dateTime.Day;
            switch (dateTime.DayOfWeek) {
                case DayOfWeek.Monday:
                    day = dateTime.Day;
                    break;
                case DayOfWeek.Tuesday:
                    day = dateTime.Day - 1;
                    break;
                case DayOfWeek.Wednesday:
                    day = dateTime.Day - 2;
                    break;
                case DayOfWeek.Thursday:
                    day = dateTime.Day - 3;
                    break;
                case DayOfWeek.Friday:
                    day = dateTime.Day - 4;
                    break;
                case DayOfWeek.Saturday:
                    day = dateTime.Day - 5;
                    break;
                case DayOfWeek.Sunday:
                    day = dateTime.Day - 6;
                    break;
            }
            // When that Monday falls in the previous month, the date's own day is returned
            // instead. Wednesday 2020-01-01 would give -1, so it returns 1 and the week starts on
            // the given date.
            if (day < 1) day = dateTime.Day;
            return day;
        }
        /// <summary>
        /// Returns the last day-of-month as a number between 28 and 31. It is used to build the End
        /// string of monthly ranges.
        /// </summary>
        private int GetMonthLastDay(DateTime dateTime) {
            int day = dateTime.Day;
            switch (dateTime.Month) {
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    day = 31;
                    break;
                case 2:
                    //计算是否为闰年，如果为闰年则是29天
                    if ((dateTime.Year % 4 == 0 && dateTime.Year % 100 != 0) || dateTime.Year % 400 == 0)
                        day = 29;
                    else
                        day = 28;
                    break;
                case 4:
                case 6:
                case 9:
                case 11:
                    day = 30;
                    break;
            }
            return day;
        }        
        /// <summary>
        /// Appends the quarters of the given date's year from Q1 up to and including the quarter
        /// that contains its month. For example, a date in May adds Q1 and Q2. Dates are written as
        /// "yyyy-MM-dd" strings. Every range has IsOther false.
        /// </summary>
        private void Quarter_Remain(DateTime dateTime, List<RangeEntity> rangeList)
        {
            switch (dateTime.Month)
            {
                case 1:
                case 2:
                case 3:
                    RangeEntity range = new RangeEntity();
                    range.IsOther = false;
                    range.Start = dateTime.Year + "-01-01";
                    range.End = dateTime.Year + "-03-31";
                    rangeList.Add(range);
                    break;
                case 4:
                case 5:
                case 6:
                    RangeEntity range1 = new RangeEntity();
                    range1.IsOther = false;
                    range1.Start = dateTime.Year + "-01-01";
                    range1.End = dateTime.Year + "-03-31";
                    rangeList.Add(range1);

                    range1 = new RangeEntity();
                    range1.IsOther = false;
                    range1.Start = dateTime.Year + "-04-01";
                    range1.End = dateTime.Year + "-06-30";
                    rangeList.Add(range1);
                    break;
                case 7:
                case 8:
                case 9:
                    RangeEntity range2 = new RangeEntity();
                    range2.IsOther = false;
                    range2.Start = dateTime.Year + "-01-01";
                    range2.End = dateTime.Year + "-03-31";
                    rangeList.Add(range2);

                    range2 = new RangeEntity();
                    range2.IsOther = false;
                    range2.Start = dateTime.Year + "-04-01";
                    range2.End = dateTime.Year + "-06-30";
                    rangeList.Add(range2);

                    range2 = new RangeEntity();
                    range2.IsOther = false;
                    range2.Start = dateTime.Year + "-07-01";
                    range2.End = dateTime.Year + "-09-30";
                    rangeList.Add(range2);

                    break;
                default:
                    RangeEntity range3 = new RangeEntity();
                    range3.IsOther = false;
                    range3.Start = dateTime.Year + "-01-01";
                    range3.End = dateTime.Year + "-03-31";
                    rangeList.Add(range3);

                    range3 = new RangeEntity();
                    range3.IsOther = false;
                    range3.Start = dateTime.Year + "-04-01";
                    range3.End = dateTime.Year + "-06-30";
                    rangeList.Add(range3);

                    range3 = new RangeEntity();
                    range3.IsOther = false;
                    range3.Start = dateTime.Year + "-07-01";
                    range3.End = dateTime.Year + "-09-30";
                    rangeList.Add(range3);

                    range3 = new RangeEntity();
                    range3.IsOther = false;
                    range3.Start = dateTime.Year + "-10-01";
                    range3.End = dateTime.Year + "-12-31";
                    rangeList.Add(range3);
                    break;
            }
        }
        /// <summary>
        /// Appends the quarters from the one containing the given month through Q4 of the same
        /// year. For example, August gives Q3 and Q4, and January 1 gives all four. The
        /// quarter-period loop in RangeEntityList uses this for the first year and every middle
        /// year.
        /// </summary>
        private void Quarter(DateTime dateTime, List<RangeEntity> rangeList) {
            switch (dateTime.Month) {
                case 1:
                case 2:
                case 3:
                    RangeEntity range = new RangeEntity();
                    range.IsOther = false;
                    range.Start = dateTime.Year + "-01-01";
                    range.End = dateTime.Year + "-03-31";
                    rangeList.Add(range);

                    range = new RangeEntity();
                    range.IsOther = false;
                    range.Start = dateTime.Year + "-04-01";
                    range.End = dateTime.Year + "-06-30";
                    rangeList.Add(range);


                    range = new RangeEntity();
                    range.IsOther = false;
                    range.Start = dateTime.Year + "-07-01";
                    range.End = dateTime.Year + "-09-30";
                    rangeList.Add(range);

                    range = new RangeEntity();
                    range.IsOther = false;
                    range.Start = dateTime.Year + "-10-01";
                    range.End = dateTime.Year + "-12-31";
                    rangeList.Add(range);
                    break;
                case 4:
                case 5:
                case 6:
                    RangeEntity range1 = new RangeEntity();
                    range1.IsOther = false;
                    range1.Start = dateTime.Year + "-04-01";
                    range1.End = dateTime.Year + "-06-30";
                    rangeList.Add(range1);

                    range1 = new RangeEntity();
                    range1.IsOther = false;
                    range1.Start = dateTime.Year + "-07-01";
                    range1.End = dateTime.Year + "-09-30";
                    rangeList.Add(range1);


                    range1 = new RangeEntity();
                    range1.IsOther = false;
                    range1.Start = dateTime.Year + "-10-01";
                    range1.End = dateTime.Year + "-12-31";
                    rangeList.Add(range1);
                    break;
                case 7:
                case 8:
                case 9:
                    RangeEntity range2 = new RangeEntity();
                    range2.IsOther = false;
                    range2.Start = dateTime.Year + "-07-01";
                    range2.End = dateTime.Year + "-09-30";
                    rangeList.Add(range2);

                    range2 = new RangeEntity();
                    range2.IsOther = false;
                    range2.Start = dateTime.Year + "-10-01";
                    range2.End = dateTime.Year + "-12-31";
                    rangeList.Add(range2);
                    break;
                // Months 10 to 12 fall to the default branch, which adds only Q4.
                default:
                    RangeEntity range3 = new RangeEntity();
                    range3.IsOther = false;
                    range3.Start = dateTime.Year + "-10-01";
                    range3.End = dateTime.Year + "-12-31";
                    rangeList.Add(range3);
                    break;
            }
        }
        /// <summary>
        /// Closes the text entry of all six pickers. Clicks on the background and on any of the
        /// three buttons call it first.
        /// </summary>
        private void DateTimeControlHide()
        {
            dateTimeStart.HideTextBox();
            dateTimeEnd.HideTextBox();
            dateTimeTypeMinTo.HideTextBox();
            dateTimeTypeBwteenStart.HideTextBox();
            dateTimeTypeBwteenEnd.HideTextBox();
            dateTimeTypeMin.HideTextBox();
        }
        #endregion
        #region public method
        /// <summary>
        /// 设置UI界面
        /// </summary>
        /// <param name="statisEntity"></param>
        public void SetUI(GroupStatisEntity statisEntity)
        {
            // A missing CategoryInfo leaves the panel untouched.
            if (statisEntity.CategoryInfo == null)
                return;
            if (statisEntity.CategoryInfo.IsCustomer)
            {
                // Checking rb2 raises rb1_CheckedChanged, which switches the panel into custom
                // mode before the items are loaded.
                this.rb2.Checked = true;
                // The field now refers to the entity's own list, or to a new empty list when the
                // entity has none. Later adds and deletes change that list.
                this.itemList = statisEntity.CategoryInfo.ItemList ?? new List<Item>();
                this.listControlEx.ListControl.ItemList = itemList;
                if (this.itemList.Count == 0) return;
                // Restoring selects the first custom item.
                this.listControlEx.ListControl.SelectedItem = this.itemList[0];
            }
            else
            {
                this.rb1.Checked = true;
                DateTime dateTime;
                // If Start or End fails to parse, that picker keeps its current value.
                if (DateTime.TryParse(statisEntity.CategoryInfo.Start, out dateTime))
                {
                    this.dateTimeStart.Value = dateTime;
                }
                if (DateTime.TryParse(statisEntity.CategoryInfo.End, out dateTime))
                {
                    this.dateTimeEnd.Value = dateTime;
                }
                // The period is matched by its display text, the same text the Step property
                // returns. A Step string that matches no combo item leaves the current selection.
                foreach (Item item in this.combox.ItemList)
                {
                    if (item.ItemText == statisEntity.CategoryInfo.Step)
                    {
                        this.combox.SelectedItem = item;
                        break;
                    }
                }
            }
        }
        #endregion
        #region Event
        /// <summary>
        /// 添加，删除，清空
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_Click(object sender, EventArgs e) {
            // With no data dates loaded, every button does nothing, including delete and clear.
            DateTimeControlHide();
            if (stockValueList.Count == 0) return;
            ButtonExChart button = sender as ButtonExChart;
            switch (button.ID) {
                // The add button works only in custom mode. It falls through to the type-specific
                // code below. Delete and clear finish inside the switch.
                case "button": if (!rb2.Checked) return; break;
                case "del":
                    if (listControlEx.ListControl.SelectedItem != null) {
                        // Removes the item selected in the list control from the field itemList,
                        // then selects the first remaining item or nothing, and hands the list
                        // back to the control.
                        this.itemList.Remove(listControlEx.ListControl.SelectedItem);
                        isAddOther = false;
                        listControlEx.ListControl.SelectedItem = this.itemList.Count > 0 ? this.itemList[0] : null;
                        listControlEx.ListControl.ItemList = this.itemList;
                    }
                    return;
                case "clear":
                    this.itemList.Clear();
                    isAddOther = false;
                    listControlEx.ListControl.ItemList = this.itemList;
                    return;
                default:
                    return;
            }
            // Min-to items show "最小值~end". Their Tag uses the first data date as the real lower
            // bound. For example, data starting 2019-03-04 with end 2020-01-01 gives Tag
            // "2019-03-04~2020-01-01".
            if (this.rbTypeMinTo.Checked) {
                if (stockValueList.Count == 0) return;
                string dateEnd = dateTimeTypeMinTo.Value.ToString("yyyy-MM-dd");
                isAddOther = false;//只要点添加一次，所有其他必须重新加
                string filter = "最小值~" + dateEnd;
                if (IsExsit(filter)) return;
                Item item = new Item();
                item.Item_Type = Item.ItemType.Text;
                item.ItemText = filter;
                item.Tag = stockValueList[0].ToString("yyyy-MM-dd") + "~" + dateEnd;
                itemList.Add(item);
                listControlEx.ListControl.ItemList =this.itemList;
            }
            else if (this.rbTypeBetween.Checked) {
                // Between items use the same "start~end" string for both text and Tag. The two
                // pickers' order is not checked here.
                string dateStart = dateTimeTypeBwteenStart.Value.ToString("yyyy-MM-dd");
                string dateEnd = dateTimeTypeBwteenEnd.Value.ToString("yyyy-MM-dd");
                string filter = dateStart + "~" + dateEnd;
                if (IsExsit(filter)) return;
                Item item = new Item();
                item.Item_Type = Item.ItemType.Text;
                item.ItemText = dateStart + "~" + dateEnd;
                item.Tag = dateStart + "~" + dateEnd;
                itemList.Add(item);
                listControlEx.ListControl.ItemList = this.itemList;
            }
            else if (this.rbTypeToMax.Checked) {
                // To-max items show "start~最大值". Their Tag uses the last data date as the real
                // upper bound. RangeEntityList later sets IsEndMax from that text marker.
                if (stockValueList.Count == 0) return;
                string dateStart = dateTimeTypeMin.Value.ToString("yyyy-MM-dd");
                string filter = dateStart+"~最大值";
                if (IsExsit(filter)) return;
                Item item = new Item();
                item.Item_Type = Item.ItemType.Text;
                item.ItemText = dateStart + "~最大值";
                item.Tag = dateStart + "~" + stockValueList[stockValueList.Count - 1].ToString("yyyy-MM-dd");
                itemList.Add(item);
                listControlEx.ListControl.ItemList = this.itemList;
            }
            else if (this.rbTypeOther.Checked) {
                // "All other" is added at most once. Both the isAddOther flag and a scan of the
                // list for the exact "所有其他" text block a second one. Unlike the other items it
                // gets no Tag.
                if (isAddOther) return;
                isAddOther = true;
                bool fla=false;
                foreach(Item item in this.itemList)
                {
                    if(item.ItemText=="所有其他")
                    {
                        fla=true;
                        break;
                    }
                }
                if(fla)
                    return;
                Item item1 = new Item();
                item1.Item_Type = Item.ItemType.Text;
                item1.ItemText = "所有其他";
                itemList.Add(item1);
                listControlEx.ListControl.ItemList = this.itemList;
            }
        }
        /// <summary>
        /// Handles both rb1 and rb2, so it fires twice per switch, once for the radio being
        /// unchecked and once for the one being checked. The Tag of whichever is now checked
        /// decides the mode.
        /// </summary>
        private void rb1_CheckedChanged(object sender, EventArgs e)
        {
            string str = this.rb1.Checked ? this.rb1.Tag.ToString() : (this.rb2.Tag.ToString());
            if(this.rb2.Checked)
            {
                // On entering custom mode with no type chosen, min-to is checked by default. That
                // raises rbTypeMinTo_CheckedChanged before ControlStatus("customer") runs below.
                if (!this.rbTypeMinTo.Checked && !this.rbTypeBetween.Checked && !this.rbTypeOther.Checked && !this.rbTypeToMax.Checked)
                    this.rbTypeMinTo.Checked = true;
            }
            this.ControlStatus(str);
        }


        /// <summary>
        /// The combo item Ids match the cases of the period switch in RangeEntityList.
        /// </summary>
        private void dateControlEx_SelectedItemChanged(Item item) {
            this.step = item.Id;
        }
        /// <summary>
        /// Shared by all four type radios. A radio with no Tag is ignored. Otherwise its Tag
        /// selects the matching ControlStatus case.
        /// </summary>
        private void rbTypeMinTo_CheckedChanged(object sender, EventArgs e) {
            RadioButton rb = sender as RadioButton;
            if (rb.Tag == null) return;
            ControlStatus(rb.Tag.ToString());
        }
        #endregion
        #region property

        public List<DateTime> StockValueList
        {
            get { return stockValueList; }
            // Loading new dates discards all custom items, clears isAddOther and forces
            // calendar-period mode. A null or empty value skips seeding the two range pickers.
            set {
                stockValueList = value;
                isAddOther = false;
                if (this.itemList.Count > 0) {
                    this.itemList.Clear();
                    listControlEx.ListControl.ItemList = this.itemList;
                }
                rb1.Checked = true;
                if (stockValueList != null && stockValueList.Count > 0)
                {
                    this.dateTimeStart.Value = stockValueList[0];
                    this.dateTimeEnd.Value = stockValueList[this.stockValueList.Count - 1];
                }
               
                // The list control ends up holding a new empty list, separate from the field
                // itemList, until the next add, delete or SetUI rebinds it.
                listControlEx.ListControl.ItemList = new List<Item>();
            }
        }
        /// <summary>
        /// Set true by RangeEntityList when a period list stops at 300 ranges before reaching the
        /// end date. Each read of RangeEntityList first resets it to false.
        /// </summary>
        public bool IsMore { get; set; }
        /// <summary>
        /// RangeEntity 返回值
        /// </summary>
        public List<RangeEntity> RangeEntityList {
            // Builds a new list on every read. Calendar mode splits the picker range by step.
            // Custom mode converts each list item's Tag. Nothing is cached.
            get {
                this.IsMore = false;
                List<RangeEntity> list = new List<RangeEntity>();
                if (rb1.Checked) {//数据周期
                    DateTime start = dateTimeStart.Value;
                    DateTime end = dateTimeEnd.Value;
                    switch (step) {
                        case 0://日
                            // Day ranges run from one midnight to the next. For example,
                            // 2020-01-01 to 2020-01-03 gives "2020-01-01~2020-01-02" and
                            // "2020-01-02~2020-01-03". This is the only case that sets IsDay.
                            while (start < end) {
                                if (list.Count >= 300)
                                {
                                    this.IsMore = true;
                                    break;
                                }
                                RangeEntity range = new RangeEntity();
                                range.IsOther = false;
                                range.IsDay = true;
                                range.Start = start.ToString("yyyy-MM-dd");
                                start = start.AddDays(1);
                                range.End = start.ToString("yyyy-MM-dd");
                                list.Add(range);
                            }
                            break;
                        case 1://周
                            // The start is first moved back to the Monday of its week within the
                            // same month. Each range then covers seven days, Start to Start+6, and
                            // the next one begins at Start+7. From 2020-01-08 the first range is
                            // 2020-01-06 to 2020-01-12.
                            start = new DateTime(start.Year, start.Month, GetWeekFirstDay(start));
                            while (start < end) {
                                if (list.Count >= 300)
                                {
                                    this.IsMore = true;
                                    break;
                                }
                                RangeEntity range = new RangeEntity();
                                range.IsOther = false;
                                range.Start = start.ToString("yyyy-MM-dd");
                                start = start.AddDays(6);
                                range.End = start.ToString("yyyy-MM-dd");
                                start = start.AddDays(1);
                                list.Add(range);
                            }
                            break;
                        case 2://月
                            // Each pass emits the whole calendar month containing start, then
                            // advances one month. AddMonths keeps the day and clamps it to shorter
                            // months, so 2020-01-31 becomes 2020-02-29 and then 2020-03-29, still
                            // one pass per month.
                            while (start < end) {
                                if (list.Count >= 300)
                                {
                                    this.IsMore = true;
                                    break;
                                }
                                // The month is padded by hand to two digits, while the last day
                                // from GetMonthLastDay is always two digits already.
                                string startMonth = start.Month < 10 ? ("0" + start.Month.ToString()) : start.Month.ToString();
                                RangeEntity range = new RangeEntity();
                                range.IsOther = false;
                                range.Start = start.Year.ToString() + "-" + startMonth + "-" + "01";
                                range.End = start.Year.ToString() + "-" + startMonth + "-" + GetMonthLastDay(start).ToString();
                                start = start.AddMonths(1);
                                list.Add(range);
                            }
                            break;
                        case 3://季
                            // The first year is expanded with Quarter from start's month, middle
                            // years get all four quarters, and the end year gets Q1 through end's
                            // quarter. For example, 2019-08-15 to 2021-05-01 gives Q3 and Q4 of
                            // 2019, all of 2020, then Q1 and Q2 of 2021, eight ranges in all.
                            bool flag = true;
                            if (start < end)
                            {
                                if (list.Count >= 300)
                                {
                                    this.IsMore = true;
                                    break;
                                }
                                while (start.Year <= end.Year)//先保证起始位置小于结束位置
                                {
                                    if (flag) { //第一次需要判断月是第几个月
                                        flag = false;
                                        Quarter(start, list);
                                        // Only the year advances, so later passes compare years
                                        // alone. The month of start no longer matters after the
                                        // first pass.
                                        start = start.AddYears(1);
                                    }
                                    else if (start.Year == end.Year) {//保证年是相等的
                                        if (end.Month < 4)//还剩余一个季度
                                        {
                                            RangeEntity range3 = new RangeEntity();
                                            range3.IsOther = false;
                                            range3.Start = end.Year.ToString() + "-01-01";
                                            range3.End = end.Year.ToString() + "-03-31";
                                            list.Add(range3);
                                        }
                                        else if (end.Month < 7)//还剩余两个季度
                                        {
                                            RangeEntity range2 = new RangeEntity();
                                            range2.IsOther = false;
                                            range2.Start = end.Year.ToString() + "-01-01";
                                            range2.End = end.Year.ToString() + "-03-31";
                                            list.Add(range2);


                                            range2 = new RangeEntity();
                                            range2.IsOther = false;
                                            range2.Start = end.Year.ToString() + "-04-01";
                                            range2.End = end.Year.ToString() + "-06-30";
                                            list.Add(range2);
                                        }
                                        else if (end.Month < 10) {//还剩余三个季度
                                            RangeEntity range1 = new RangeEntity();
                                            range1.IsOther = false;
                                            range1.Start = end.Year.ToString() + "-01-01";
                                            range1.End = end.Year.ToString() + "-03-31";
                                            list.Add(range1);


                                            range1 = new RangeEntity();
                                            range1.IsOther = false;
                                            range1.Start = end.Year.ToString() + "-04-01";
                                            range1.End = end.Year.ToString() + "-06-30";
                                            list.Add(range1);

                                            range1 = new RangeEntity();
                                            range1.IsOther = false;
                                            range1.Start = end.Year.ToString() + "-07-01";
                                            range1.End = end.Year.ToString() + "-09-30";
                                            list.Add(range1);
                                        }
                                        else//还剩余四个季节
                                        {
                                            RangeEntity range = new RangeEntity();
                                            range.IsOther = false;
                                            range.Start = end.Year.ToString() + "-01-01";
                                            range.End = end.Year.ToString() + "-03-31";
                                            list.Add(range);


                                            range = new RangeEntity();
                                            range.IsOther = false;
                                            range.Start = end.Year.ToString() + "-04-01";
                                            range.End = end.Year.ToString() + "-06-30";
                                            list.Add(range);

                                            range = new RangeEntity();
                                            range.IsOther = false;
                                            range.Start = end.Year.ToString() + "-07-01";
                                            range.End = end.Year.ToString() + "-09-30";
                                            list.Add(range);


                                            range = new RangeEntity();
                                            range.IsOther = false;
                                            range.Start =end.Year.ToString() + "-10-01";
                                            range.End = end.Year.ToString() + "-12-31";
                                            list.Add(range);
                                        }
                                        start = start.AddYears(1);
                                    }
                                    else {
                                        // Middle years pass January 1, so Quarter emits all four
                                        // quarters.
                                        Quarter(new DateTime(start.Year, 1, 1), list);
                                        start = start.AddYears(1);
                                    }
                                    
                                }
                            }
                            else {
                                // When start is not before end, the quarters of end's year up to
                                // end's quarter are listed.
                                Quarter_Remain(end, list);
                            }
                            break;
                        case 4://年
                            // One range per calendar year, including both end years. For example,
                            // 2019-06-10 to 2021-02-01 gives 2019, 2020 and 2021.
                            while (start.Year <= end.Year) {
                                if (list.Count >= 300)
                                {
                                    this.IsMore = true;
                                    break;
                                }
                                RangeEntity range = new RangeEntity();
                                range.IsOther = false;
                                range.Start = start.Year.ToString() + "-01-01";
                                range.End = start.Year.ToString() + "-12-31";
                                start = start.AddYears(1);
                                list.Add(range);
                            }
                            break;
                    }
                }
                else if (rb2.Checked) {//自定义时间
                    // An empty or missing custom list yields an empty range list.
                    if (this.listControlEx.ListControl.ItemList == null || this.listControlEx.ListControl.ItemList.Count == 0)
                        return list;
                    isAddOther = false;
                    foreach (Item item in this.listControlEx.ListControl.ItemList) {
                        // Items without a Tag or labelled "所有其他" become no range of their own.
                        // They only cause one IsOther range to be appended after all the others.
                        if (item.Tag == null || item.ItemText == "所有其他") {
                            // isAddOther is a field, not a local. It is reset before the scan,
                            // so it reflects only the current items.
                            isAddOther = true;
                            continue;

                        }
                        string limitValue = item.Tag.ToString();
                        // A Tag must hold "~" and split into exactly two non-empty parts. Anything
                        // else is skipped.
                        if (string.IsNullOrEmpty(limitValue) || !limitValue.Contains("~")) {
                            continue;
                        }
                        string[] values = limitValue.Split(new string[] { "~" }, StringSplitOptions.RemoveEmptyEntries);
                        if (values.Length != 2) {
                            continue;
                        }
                        RangeEntity range = new RangeEntity();
                        range.IsOther = false;
                        range.Start = values[0];
                        range.End = values[1];
                        // The markers in the display text, not the Tag, mark the ranges whose
                        // bound came from the data's smallest or largest date.
                        range.IsStartMin = item.ItemText.Contains("最小值");
                        range.IsEndMax = item.ItemText.Contains("最大值");
                        list.Add(range);
                    }
                    if (!isAddOther) return list;
                    // The "other" range carries no dates. Because it is added after the loop, it
                    // is always last.
                    RangeEntity rangeOther = new RangeEntity { IsOther = true };
                    list.Add(rangeOther);
                }
                return list;
            }
        }
        /// <summary>
        /// Reads and writes the calendar start picker directly. The value is used only in
        /// calendar-period mode.
        /// </summary>
        public DateTime MinDateTime {
            get { return dateTimeStart.Value; }
            set { dateTimeStart.Value = value;} 
        }
        public DateTime MaxDateTime
        {
            get { return dateTimeEnd.Value; }
            set{dateTimeEnd.Value = value;}  
        }
        /// <summary>
        /// True while custom-interval mode is selected.
        /// </summary>
        public bool IsCustomer {
            get { return rb2.Checked; }
        }
        /// <summary>
        /// Returns the selected period's display text, or an empty string when nothing is selected.
        /// SetUI matches the saved Step against this text.
        /// </summary>
        public string Step {
            get { return combox.SelectedItem==null?"":combox.SelectedItem.ItemText; }
        }
        public Control ComBoxParentControl {
            set { this.combox.PControl = value; }
        }
        /// <summary>
        /// Exposes the list control's current list, which RangeEntityList also reads. After
        /// StockValueList is set it is a separate empty list, not the field.
        /// </summary>
        public List<Item> CustomerItemList
        {
            get { return this.listControlEx.ListControl.ItemList; }
        }
        #endregion
        /// <summary>
        /// Clears and releases the lists and child controls. Any exception is written to the log
        /// instead of leaving Dispose.
        /// </summary>
        private void DisposeAll() {
            try
            {
                #region DisposeCommonInstance
                if (this.stockValueList != null)
                {
                    this.stockValueList.Clear();
                    this.stockValueList.TrimExcess();
                    this.stockValueList = null;
                }

                if (this.listControlEx != null)
                {
                    this.listControlEx.Dispose();
                    this.listControlEx = null;
                }
                if (itemList != null) {
                    itemList.Clear();
                    itemList.TrimExcess();
                    itemList = null;
                }
                DiposeButton(this.button);
                DiposeButton(this.delButton);
                DiposeButton(this.btnClear);
                DiposeDateTimeControl(this.dateTimeStart);
                DiposeDateTimeControl(this.dateTimeEnd);
                DiposeDateTimeControl(this.dateTimeTypeMinTo);
                DiposeDateTimeControl(this.dateTimeTypeBwteenStart);
                DiposeDateTimeControl(this.dateTimeTypeBwteenEnd);
                DiposeDateTimeControl(this.dateTimeTypeMin);
                #endregion
            }
            catch (Exception ex)
            {

                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        private void DiposeButton(ButtonControl button) {

            if (button == null)
                return;
            button.Dispose();
            button = null;
        }
        private void DiposeDateTimeControl(DateTimeControl button) {
            if (button == null)
                return;
            button.Dispose();
            button = null;
        }

        /// <summary>
        /// components is disposed only when disposing is true. DisposeAll runs after the base
        /// disposal on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            this.DisposeAll();
        }

        /// <summary>
        /// Designer layout. The Tag strings "data", "customer", "minto", "between", "tomax" and
        /// "other" set here are the cases ControlStatus switches on. rb1 starts checked, which sets
        /// the initial mode. Most locations here are later replaced by SetControlSize.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbCategory = new MyGroupBox();
            this.groupBox1 = new MyGroupBox();
            this.rbTypeMinTo = new System.Windows.Forms.RadioButton();
            this.label7 = new System.Windows.Forms.Label();
            this.rbTypeBetween = new System.Windows.Forms.RadioButton();
            this.rbTypeToMax = new System.Windows.Forms.RadioButton();
            this.label6 = new System.Windows.Forms.Label();
            this.rbTypeOther = new System.Windows.Forms.RadioButton();
            this.rb2 = new System.Windows.Forms.RadioButton();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.rb1 = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.gbCategory.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbCategory
            // 
            this.gbCategory.Controls.Add(this.groupBox1);
            this.gbCategory.Controls.Add(this.rb2);
            this.gbCategory.Controls.Add(this.label11);
            this.gbCategory.Controls.Add(this.label10);
            this.gbCategory.Controls.Add(this.label9);
            this.gbCategory.Controls.Add(this.label8);
            this.gbCategory.Controls.Add(this.label5);
            this.gbCategory.Controls.Add(this.label4);
            this.gbCategory.Controls.Add(this.rb1);
            this.gbCategory.Controls.Add(this.label3);
            this.gbCategory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbCategory.Location = new System.Drawing.Point(0, 0);
            this.gbCategory.Name = "gbCategory";
            this.gbCategory.Size = new System.Drawing.Size(510, 275);
            this.gbCategory.TabIndex = 3;
            this.gbCategory.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbTypeMinTo);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.rbTypeBetween);
            this.groupBox1.Controls.Add(this.rbTypeToMax);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.rbTypeOther);
            this.groupBox1.Location = new System.Drawing.Point(23, 131);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(284, 130);
            this.groupBox1.TabIndex = 22;
            this.groupBox1.TabStop = false;
            // 
            // rbTypeMinTo
            // 
            this.rbTypeMinTo.AutoSize = true;
            this.rbTypeMinTo.Location = new System.Drawing.Point(18, 15);
            this.rbTypeMinTo.Name = "rbTypeMinTo";
            this.rbTypeMinTo.Size = new System.Drawing.Size(95, 16);
            this.rbTypeMinTo.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.rbTypeMinTo.TabIndex = 8;
            this.rbTypeMinTo.TabStop = true;
            this.rbTypeMinTo.Tag = "minto";
            this.rbTypeMinTo.Text = "从最小日期至";
            this.rbTypeMinTo.UseVisualStyleBackColor = true;
            this.rbTypeMinTo.CheckedChanged += new System.EventHandler(this.rbTypeMinTo_CheckedChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(155, 75);
            this.label7.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(77, 12);
            this.label7.TabIndex = 22;
            this.label7.Text = "至最大值日期";
            // 
            // rbTypeBetween
            // 
            this.rbTypeBetween.AutoSize = true;
            this.rbTypeBetween.Location = new System.Drawing.Point(17, 43);
            this.rbTypeBetween.Name = "rbTypeBetween";
            this.rbTypeBetween.Size = new System.Drawing.Size(30, 16);
            this.rbTypeBetween.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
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
            this.rbTypeToMax.Location = new System.Drawing.Point(17, 72);
            this.rbTypeToMax.Name = "rbTypeToMax";
            this.rbTypeToMax.Size = new System.Drawing.Size(30, 16);
            this.rbTypeToMax.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.rbTypeToMax.TabIndex = 10;
            this.rbTypeToMax.Tag = "tomax";
            this.rbTypeToMax.TabStop = true;
            this.rbTypeToMax.Text = "从";
            this.rbTypeToMax.UseVisualStyleBackColor = true;
            this.rbTypeToMax.CheckedChanged += new System.EventHandler(this.rbTypeMinTo_CheckedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(155, 45);
            this.label6.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(17, 12);
            this.label6.TabIndex = 18;
            this.label6.Text = "至";
            // 
            // rbTypeOther
            // 
            this.rbTypeOther.AutoSize = true;
            this.rbTypeOther.Location = new System.Drawing.Point(17, 99);
            this.rbTypeOther.Name = "rbTypeOther";
            this.rbTypeOther.Size = new System.Drawing.Size(71, 16);
            this.rbTypeOther.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.rbTypeOther.TabIndex = 11;
            this.rbTypeOther.Tag = "other";
            this.rbTypeOther.TabStop = true;
            this.rbTypeOther.Text = "所有其他";
            this.rbTypeOther.UseVisualStyleBackColor = true;
            this.rbTypeOther.CheckedChanged += new System.EventHandler(this.rbTypeMinTo_CheckedChanged);
            // 
            // rb2
            // 
            this.rb2.AutoSize = true;
            this.rb2.Location = new System.Drawing.Point(16, 86);
            this.rb2.Name = "rb2";
            this.rb2.Size = new System.Drawing.Size(155, 16);
            this.rb2.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.rb2.TabIndex = 19;
            this.rb2.Tag = "customer";
            this.rb2.Text = "自定义时间区间分组统计";
            this.rb2.UseVisualStyleBackColor = true;
            this.rb2.CheckedChanged += new System.EventHandler(this.rb1_CheckedChanged);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(126, 60);
            this.label11.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(17, 12);
            this.label11.TabIndex = 15;
            this.label11.Text = "从";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(370, 60);
            this.label10.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(60, 12);
            this.label10.TabIndex = 14;
            this.label10.Text = "分组周期：";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(20, 114);
            this.label9.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(77, 12);
            this.label9.TabIndex = 13;
            this.label9.Text = "选择分组标准";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(347, 114);
            this.label8.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(53, 12);
            this.label8.TabIndex = 12;
            this.label8.Text = "分类方式";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(252, 59);
            this.label5.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(17, 12);
            this.label5.TabIndex = 9;
            this.label5.Text = "至";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(20, 60);
            this.label4.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(88, 12);
            this.label4.TabIndex = 8;
            this.label4.Text = "分组区间范围：";
            // 
            // rb1
            // 
            this.rb1.AutoSize = true;
            this.rb1.Checked = true;
            this.rb1.Location = new System.Drawing.Point(16, 30);
            this.rb1.Name = "rb1";
            this.rb1.Size = new System.Drawing.Size(119, 16);
            this.rb1.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.rb1.TabIndex = 7;
            this.rb1.TabStop = true;
            this.rb1.Tag = "data";
            this.rb1.Text = "日历时间周期分类";
            this.rb1.UseVisualStyleBackColor = true;
            this.rb1.CheckedChanged += new System.EventHandler(this.rb1_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(13, 1);
            this.label3.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 6;
            this.label3.Text = " 分类方式 ";
            // 
            // DateTypeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbCategory);
            this.Name = "DateTypeControl";
            this.Size = new System.Drawing.Size(510, 275);
            this.gbCategory.ResumeLayout(false);
            this.gbCategory.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
