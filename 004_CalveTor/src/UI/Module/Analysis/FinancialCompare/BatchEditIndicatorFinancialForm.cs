/*
 * Dialog for reviewing a list of financial indicators: the user can reorder or delete them, change
 * the displayed magnitude unit (the 股 or 元 scales) of one indicator or all of them, and pick a
 * global decimal-place setting. The caller assigns IndicatorUnitStringDict and then IndicatorList.
 * The setter turns each indicator into a list item and seeds updateIndUnitStringDict with its
 * current unit, and every later unit edit reads and rewrites that dictionary. Selecting a list
 * item relabels and checks the six unit radios, and checking a radio pushes its text through
 * SetIndicatorUnit to the selected item or, in batch mode, to every item. OK saves the decimal
 * setting at once, while the caller reads IsSort, IsDeleteIndicator, IsUpdateUnit,
 * DeleteIndicator, GetSortIndicator and GetUpdateUnitInfo afterwards.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EmAppBase;
using CalveTor.Data.DataCore;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;

namespace CalveTor.UI.Module.Analysis.FinancialCompare
{
    /// <summary>
    /// 批量指标修改窗体
    /// </summary>
    public class BatchEditIndicatorFinancialForm : EMBaseForm
    {
        #region 指标

        /// <summary>
        /// 提示文本
        /// </summary>
        private LableControl lblInfo;

        /// <summary>
        /// 指标显示控件
        /// </summary>
        private ListControlEx listControlEx;

        #region 指标设置单位

        /// <summary>
        /// 单位设置
        /// </summary>
        private GroupBoxControl groupBoxGuUnit;

        /// <summary>
        /// 编辑方式
        /// </summary>
        private GroupBoxControl editType;

        /// <summary>
        /// 小数点位数
        /// </summary>
        private GroupBoxControl deplaceGoupBox;

        /// <summary>
        /// 频率字符控件列表
        /// </summary>
        private List<RadioButtonChart> pinlvList = null;

        /// <summary>
        /// 股
        /// </summary>
        private RadioButtonChart rb = null;

        /// <summary>
        /// 千股(圆)
        /// </summary>
        private RadioButtonChart rb1 = null;

        /// <summary>
        /// 万股
        /// </summary>
        private RadioButtonChart rb2 = null;

        /// <summary>
        /// 百万股
        /// </summary>
        private RadioButtonChart rb3 = null;

        /// <summary>
        /// 亿股
        /// </summary>
        private RadioButtonChart rb4 = null;

        /// <summary>
        /// 十亿股
        /// </summary>
        private RadioButtonChart rb5 = null;

        /// <summary>
        /// 单个修改
        /// </summary>
        private RadioButtonChart rbSingle = null;

        /// <summary>
        /// 批量修改
        /// </summary>
        private RadioButtonChart rbBatch = null;

        /// <summary>
        /// 小数位数
        /// </summary>
        private RadioButtonChart rbDec = null;

        /// <summary>
        /// 默认
        /// </summary>
        private RadioButtonChart rbDecDefault = null;

        /// <summary>
        /// 小数点位数选择
        /// </summary>
        private ComboxExChart comBox = null;

        /// <summary>
        /// 当前的选择项列表
        /// </summary>
        private List<Item> itemList = null;

        /// <summary>
        /// 下拉列表显示项列表
        /// </summary>
        private List<Item> comItemList;

        /// <summary>
        /// 被修改的指标单位字符串词典(单位设置字符串 = 申万行业(万元))
        /// </summary>
        private Dictionary<string, string> updateIndUnitStringDict = null;

        #endregion

        /// <summary>
        /// 指标列表
        /// </summary>
        private List<IndicatorEntity> indicatorList;

        #endregion

        private IContainer components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public BatchEditIndicatorFinancialForm()
        {
            // Runs first so ClientSize is set before the button bar below sizes itself from Width.
            InitializeComponent();

            this.Style = EMBaseFormStyle.Style_LowMinusMinMax;
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;

            // Both collections exist before any Ini method or the IndicatorList setter runs,
            // because the setter writes into updateIndUnitStringDict and the delete handler
            // appends to DeleteIndicator.
            updateIndUnitStringDict = new Dictionary<string, string>();
            DeleteIndicator = new List<string>();

            // Order matters: IniEdit places its group to the right of listControlEx, IniUnitSet
            // stacks under editType, and IniDecplace stacks under groupBoxGuUnit, so each must run
            // after the one whose bounds it reads.
            this.IniIndicator();
            this.IniEdit();
            this.IniUnitSet();
            this.IniDecplace();

            // The OK/Cancel bar spans the form width less two pixels and sits 10 pixels under the
            // indicator list; its clicks go to ButtonControlEx_ButtonClick.
            ButtonControlEx btnCtrl = new ButtonControlEx(ButtonControlExChart.ButtonType.OKANDCANCEL);
            btnCtrl.Size = new Size(Width - 2, DPIHelper.Instance.GetDPIValue(34));
            btnCtrl.Location = new Point(1, listControlEx.Bottom + 10);
            btnCtrl.ButtonClick += ButtonControlEx_ButtonClick;
            this.Controls.Add(btnCtrl);
            this.Disposed += BatchEditIndicatorFinancialForm_Disposed;
        }

        /// <summary>
        /// 释放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BatchEditIndicatorFinancialForm_Disposed(object sender, System.EventArgs e)
        {
            // Each block checks for null first, so this handler tolerates controls that were never
            // created.
            if (lblInfo != null)
            {
                lblInfo.Dispose();
                lblInfo = null;
            }

            // Handlers are detached before Dispose so the list control's events no longer point
            // back at this form's methods.
            if (listControlEx != null)
            {
                listControlEx.ListControl.DeleteItem -= ListChart_DeleteItem;
                listControlEx.ListControl.SortEnevt -= ListControl_SortEnevt;
                listControlEx.SelectedItemChanged -= ListControlEx_SelectedItemChanged;
                listControlEx.Dispose();
                listControlEx = null;
            }

            #region 指标设置单位

            #region 释放集合

            if (pinlvList != null)
            {
                pinlvList.Clear();
                pinlvList.TrimExcess();
                pinlvList = null;
            }

            this.DisposeGroupBoxControl(groupBoxGuUnit);
            this.DisposeGroupBoxControl(editType);
            this.DisposeGroupBoxControl(deplaceGoupBox);
            this.DisposeRadioButtonChart(rb);
            this.DisposeRadioButtonChart(rb1);
            this.DisposeRadioButtonChart(rb2);
            this.DisposeRadioButtonChart(rb3);
            this.DisposeRadioButtonChart(rb4);
            this.DisposeRadioButtonChart(rb5);
            this.DisposeRadioButtonChart(rbSingle);
            this.DisposeRadioButtonChart(rbBatch);
            this.DisposeRadioButtonChart(rbDec);
            this.DisposeRadioButtonChart(rbDecDefault);

            // Only the reference is dropped; once it is null, GetUpdateUnitInfo returns null.
            if (updateIndUnitStringDict != null)
            {
                updateIndUnitStringDict = null;
            }

            if (comBox != null)
            {
                comBox.Dispose();
                comBox = null;
            }

            this.DisposeItem(itemList);
            this.DisposeItem(comItemList);

            #endregion

            #endregion
        }

        /// <summary>
        /// 释放
        /// </summary>
        /// <param name="itList"></param>
        void DisposeItem(List<Item> itList)
        {
            // Empties the list and shrinks its capacity; a null list is ignored.
            if (itList != null)
            {
                itList.Clear();
                itList.TrimExcess();
                itList = null;
            }
        }

        /// <summary>
        /// 释放
        /// </summary>
        /// <param name="con"></param>
        void DisposeRadioButtonChart(RadioButtonChart con)
        {
            // Disposes the radio when it exists; null is ignored, and DisposeGroupBoxControl below
            // does the same for group boxes.
            if (con != null)
            {
                con.Dispose();
                con = null;
            }
        }

        void DisposeGroupBoxControl(GroupBoxControl con)
        {
            if (con != null)
            {
                con.Dispose();
                con = null;
            }
        }

        #region 初始化ui

        /// <summary>
        /// 初始化指标
        /// </summary>
        void IniIndicator()
        {
            // The label first reads "选择个股" and is replaced by the indicator count once
            // IndicatorList is set or an item is deleted.
            lblInfo = new LableControl();
            lblInfo.Background = BrushManager.Brush_235_235_235;
            lblInfo.IsDrawBorder = false;
            lblInfo.LableText = "选择个股";
            lblInfo.Size = new Size(DPIHelper.Instance.GetDPIValue(150), DPIHelper.Instance.GetDPIValue(16));
            lblInfo.Location = new Point(8, 10);
            this.Controls.Add(lblInfo);

            // The list sits 10 pixels under the label, with multi-select, drag reordering, delete
            // and top-most buttons turned on; the three handlers wired here drive
            // IsDeleteIndicator, IsSort and the unit radios.
            listControlEx = new ListControlEx();
            listControlEx.Location = new Point(10, lblInfo.Bottom + 10);
            listControlEx.Size = new Size(DPIHelper.Instance.GetDPIValue(300), DPIHelper.Instance.GetDPIValue(400));
            listControlEx.ListControl.IsHasMoreButton = true;//设置更多按钮是否显示
            listControlEx.ListControl.IsMultiSelectd = true;//设置为多选
            listControlEx.ListControl.IsAllowDrop = true; //设置列表项显示是否可以拖拽排到
            listControlEx.ListControl.IsShowDeleteButton = true; //设置是否显示删除按钮
            listControlEx.ListControl.IsShowTopMostButton = true; //设置是否可以置顶
            listControlEx.ListControl.DropImage = ImageIconManager.Drop_Image;
            listControlEx.ListControl.DeleteItem += ListChart_DeleteItem;
            listControlEx.ListControl.SortEnevt += ListControl_SortEnevt;
            listControlEx.SelectedItemChanged += ListControlEx_SelectedItemChanged;
            this.Controls.Add(listControlEx);
        }

        /// <summary>
        /// 初始化编辑方式
        /// </summary>
        void IniEdit()
        {
            // Single and batch radios share RbSingle_CheckedChanged, which unchecks the other one;
            // batch starts checked, so by default a unit choice applies to every listed indicator.
            editType = new GroupBoxControl() { Caption = "修改方式" };

            rbSingle = new RadioButtonChart(editType);
            rbSingle.ID = "single";
            rbSingle.Text = "单个修改";
            rbSingle.CheckedChanged += RbSingle_CheckedChanged;

            rbBatch = new RadioButtonChart(editType);
            rbBatch.ID = "batch";
            rbBatch.Text = "批量修改";
            rbBatch.Checked = true;
            rbBatch.CheckedChanged += RbSingle_CheckedChanged;
            // Both radios use the same DPI-scaled 80 by 24 box, the second starting at the first
            // one's right edge, so they sit side by side in one row.
            Rectangle leftRec = new Rectangle(14, DPIHelper.Instance.GetDPIValue(20), DPIHelper.Instance.GetDPIValue(80), DPIHelper.Instance.GetDPIValue(24));
            Rectangle rightRec = new Rectangle(leftRec.Right, leftRec.Top, leftRec.Width, leftRec.Height);
            editType.AddChart(new List<ChartBase>() { rbSingle, rbBatch }, new List<int>() { leftRec.Left, rightRec.Left }, new List<int>() { leftRec.Top, leftRec.Top }, new List<int>() { leftRec.Width, leftRec.Width }, new List<int>() { leftRec.Height, leftRec.Height });
            editType.Location = new Point(listControlEx.Right + 10, listControlEx.Top - 7);
            editType.Size = new Size(DPIHelper.Instance.GetDPIValue(200), DPIHelper.Instance.GetDPIValue(50));
            this.Controls.Add(editType);
        }

        /// <summary>
        /// 初始化单位设置
        /// </summary>
        void IniUnitSet()
        {
            groupBoxGuUnit = new GroupBoxControl();
            groupBoxGuUnit.Caption = "单位设置";

            // Each radio's ID is a scale factor as a string, from 1 up to 1000000000, while its
            // Text is the unit name; Rb_CheckedChanged matches radios by ID but applies the Text
            // as the new unit.
            rb = new RadioButtonChart(groupBoxGuUnit);
            rb.ID = "1";
            rb.Text = "股";
            rb.CheckedChanged += Rb_CheckedChanged;

            rb1 = new RadioButtonChart(groupBoxGuUnit);
            rb1.ID = "1000";
            rb1.Text = "千股";
            rb1.CheckedChanged += Rb_CheckedChanged;

            rb2 = new RadioButtonChart(groupBoxGuUnit);
            rb2.ID = "10000";
            rb2.Text = "万股";
            rb2.CheckedChanged += Rb_CheckedChanged;

            rb3 = new RadioButtonChart(groupBoxGuUnit);
            rb3.ID = "1000000";
            rb3.Text = "百万股";
            rb3.CheckedChanged += Rb_CheckedChanged;

            rb4 = new RadioButtonChart(groupBoxGuUnit);
            rb4.ID = "100000000";
            rb4.Text = "亿股";
            rb4.CheckedChanged += Rb_CheckedChanged;

            rb5 = new RadioButtonChart(groupBoxGuUnit);
            rb5.ID = "1000000000";
            rb5.Text = "十亿股";
            rb5.CheckedChanged += Rb_CheckedChanged;

            // pinlvList holds the six unit radios in ascending scale; SetChecked and
            // Rb_CheckedChanged walk it to keep only one checked.
            pinlvList = new List<RadioButtonChart>() { this.rb, this.rb1, this.rb2, this.rb3, this.rb4, this.rb5 };

            // The radios form one column, each row starting offset below the previous one's
            // bottom; if GetDPIValue returns its argument unchanged, tops fall at 20, 54, 88, 122,
            // 156 and 190.
            var offset = DPIHelper.Instance.GetDPIValue(10);
            Rectangle leftRec = new Rectangle(14, DPIHelper.Instance.GetDPIValue(20), DPIHelper.Instance.GetDPIValue(80), DPIHelper.Instance.GetDPIValue(24));
            Rectangle rightRec2 = new Rectangle(leftRec.Left, leftRec.Bottom + offset, leftRec.Width, leftRec.Height);
            Rectangle rightRec3 = new Rectangle(leftRec.Left, rightRec2.Bottom + offset, leftRec.Width, leftRec.Height);
            Rectangle rightRec4 = new Rectangle(leftRec.Left, rightRec3.Bottom + offset, leftRec.Width, leftRec.Height);
            Rectangle rightRec5 = new Rectangle(leftRec.Left, rightRec4.Bottom + offset, leftRec.Width, leftRec.Height);
            Rectangle rightRec6 = new Rectangle(leftRec.Left, rightRec5.Bottom + offset, leftRec.Width, leftRec.Height);
            groupBoxGuUnit.AddChart(new List<ChartBase>() { rb, rb1, rb2, rb3, rb4, rb5 }, new List<int>() { leftRec.Left, leftRec.Left, leftRec.Left, leftRec.Left, leftRec.Left, leftRec.Left }, new List<int>() { leftRec.Top, rightRec2.Top, rightRec3.Top, rightRec4.Top, rightRec5.Top, rightRec6.Top }, new List<int>() { leftRec.Width, leftRec.Width, leftRec.Width, leftRec.Width, leftRec.Width, leftRec.Width }, new List<int>() { leftRec.Height, leftRec.Height, leftRec.Height, leftRec.Height, leftRec.Height, leftRec.Height });
            groupBoxGuUnit.Location = new Point(editType.Left, editType.Bottom + 24);
            groupBoxGuUnit.Size = new Size(editType.Size.Width, DPIHelper.Instance.GetDPIValue(220));
            this.Controls.Add(groupBoxGuUnit);
        }

        /// <summary>
        /// 初始化小数点位数
        /// </summary>
        void IniDecplace()
        {
            deplaceGoupBox = new GroupBoxControl() { Caption = "小数点位数" };

            // rbDec has no caption of its own; checking it means the number chosen in the combo
            // box beside it is used.
            rbDec = new RadioButtonChart(deplaceGoupBox);
            rbDec.ID = "dec";
            rbDec.Text = "";
            rbDec.CheckedChanged += RbD_CheckedChanged;
            
            comBox = new ComboxExChart(deplaceGoupBox);
            comBox.MenuItemHeight = 200;
            comBox.Caption = "2";
            comBox.PControl = this;
            comBox.BackImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", 60, new Point(0, 0), 210, 20);
            comBox.MouseHoverImage = comBox.BackImage;
            comBox.MouseClickImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", 60, new Point(210, 0), 210, 20);
            // Five entries whose Id equals their digit count, 0 to 4; the OK handler saves
            // SelectedItem.Id directly as the decimal count.
            comItemList = new List<Item>()
                {
                    new Item(){Id = 0, ItemText = "0", Index = 0, Item_Type = Item.ItemType.Text},
                    new Item(){Id = 1, ItemText = "1", Index = 1, Item_Type = Item.ItemType.Text},
                    new Item(){Id = 2, ItemText = "2", Index = 2, Item_Type = Item.ItemType.Text},
                    new Item(){Id = 3, ItemText = "3", Index = 3, Item_Type = Item.ItemType.Text},
                    new Item(){Id = 4, ItemText = "4", Index = 4, Item_Type = Item.ItemType.Text}
                };
            comBox.ItemList = comItemList;

            // rbDecDefault and rbDec share RbD_CheckedChanged, which keeps them exclusive and
            // enables the combo only while rbDec is checked.
            rbDecDefault = new RadioButtonChart(deplaceGoupBox);
            rbDecDefault.ID = "defaultDec";
            rbDecDefault.Text = "默认设置";
            rbDecDefault.CheckedChanged += RbD_CheckedChanged;

            var offset = DPIHelper.Instance.GetDPIValue(24);
            // rbDec and the combo share one row and the default radio sits on a second row 34
            // scaled units lower; all rows are 24 scaled units high.
            deplaceGoupBox.AddChart(new List<ChartBase>() { rbDec, comBox, rbDecDefault }, new List<int>() { 14, DPIHelper.Instance.GetDPIValue(30), 14 }, new List<int>() { DPIHelper.Instance.GetDPIValue(22), DPIHelper.Instance.GetDPIValue(22), DPIHelper.Instance.GetDPIValue(56) }, new List<int>() { 14, DPIHelper.Instance.GetDPIValue(50), DPIHelper.Instance.GetDPIValue(80) }, new List<int>() { offset, offset, offset });
            deplaceGoupBox.Location = new Point(editType.Left, groupBoxGuUnit.Bottom + 24);
            deplaceGoupBox.Size = new Size(editType.Size.Width, DPIHelper.Instance.GetDPIValue(90));
            this.Controls.Add(deplaceGoupBox);


            // A stored value below zero stands for the default setting, 0 to 4 selects that combo
            // entry, and anything larger falls back to entry 2; for example, a stored 7 shows "2"
            // with rbDec checked.
            int decplace = SerializeFormatHelper.GetDecimalDeplace();
            if (decplace < 0)
                rbDecDefault.Checked = true;
            else
            {
                if (decplace >= 0 && decplace <= 4)//默认小数点位数为2
                    comBox.SelectedItem = comItemList[decplace];
                else
                    comBox.SelectedItem = comItemList[2];

                rbDec.Checked = true;
            }
            // Set after the radios so the combo starts enabled only when rbDec ended up checked.
            comBox.Enable = rbDec.Checked;
        }
        #endregion

        #region

        /// <summary>
        /// 指标列表
        /// </summary>
        public List<IndicatorEntity> IndicatorList
        {
            get { return indicatorList; }
            set
            {
                // Rebuilds itemList from scratch; a null value leaves it empty and returns before
                // the label and list control are updated.
                indicatorList = value;
                if (itemList == null)
                    itemList = new List<Item>();
                if (itemList.Count > 0)
                    itemList.Clear();
                if (value == null) return;
                for (int i = 0; i < indicatorList.Count; i++)
                {
                    IndicatorEntity item = indicatorList[i];
                    // GetUnitString runs before the entry below is written, so on a first
                    // assignment the unit comes from IndicatorUnitStringDict, while on a later
                    // assignment an edited unit already stored is kept; every listed indicator
                    // gets an entry, edited or not.
                    string unitStr = GetUnitString(item);
                    updateIndUnitStringDict[item.IndicatorCode] = unitStr;
                    // Items read "CategoryName(unit)", or just CategoryName when the unit is
                    // empty; Id is 1-based and Tag carries the indicator for later lookups.
                    string text = string.IsNullOrEmpty(unitStr) ? item.CategoryName : item.CategoryName + "(" + unitStr + ")";
                    Item listItem = new Item() { Id = i + 1, ItemText = text, Item_Type = Item.ItemType.Text, Tag = item };
                    itemList.Add(listItem);
                }
                lblInfo.LableText = "指标列表：" + indicatorList.Count.ToString() + "个";
                // The same itemList is handed to the list control and read later by
                // GetSortIndicator and the event handlers.
                listControlEx.ListControl.ItemList = itemList;

                // Selects the first item when there is one.
                if (itemList.Count > 0)
                    listControlEx.ListControl.SelectedItem = itemList[0];
            }
        }

        public Dictionary<string, double> IndicatorUnitValueDict { get; set; }

        /// <summary>
        /// Maps indicator code to a colon-separated unit string whose last segment is the displayed
        /// unit; it must be set, with a key for every indicator, before IndicatorList is assigned,
        /// since GetUnitString indexes it without a check.
        /// </summary>
        public Dictionary<string, string> IndicatorUnitStringDict { get; set; }
        /// <summary>
        /// Codes of deleted indicators in deletion order, appended by ListChart_DeleteItem.
        /// </summary>
        public List<string> DeleteIndicator { get; set; }
        /// <summary>
        /// 指标是否排序
        /// </summary>
        public bool IsSort { get; set; }

        /// <summary>
        /// 指标是否删除
        /// </summary>
        public bool IsDeleteIndicator { get; set; }

        /// <summary>
        /// 单位是否更新
        /// </summary>
        public bool IsUpdateUnit { get; set; }

        /// <summary>
        /// 设置选择状态
        /// </summary>
        /// <param name="rbChart"></param>
        /// <param name="unitString"></param>
        /// <returns></returns>
        bool SetChecked(RadioButtonChart rbChart, string unitString)
        {
            var result = false;
            // Compares the unit with the radio's current Text, so it relies on
            // ListControlEx_SelectedItemChanged having relabeled the radios first; returns true
            // when this radio is or becomes the checked one, and unchecks it and returns false
            // when the text differs.
            if (unitString == rbChart.Text)
            {
                if (rbChart.Checked)
                {
                    result = true;
                }
                else
                {
                    rbChart.Checked = true;
                    result = true;
                    // Clears the other unit radios so only the matching one stays checked; the
                    // displayed unit is only shown here and no indicator unit is rewritten.
                    if (pinlvList != null)
                        pinlvList.ForEach(t => { if (t != rbChart && t.Checked) t.Checked = false; });
                }
            }
            else
            {
                if (rbChart.Checked)
                    rbChart.Checked = false;
            }
            return result;
        }

        /// <summary>
        /// 设置指标单位
        /// </summary>
        /// <param name="item"></param>
        /// <param name="text"></param>
        void SetIndicatorUnit(Item item, string text)
        {
            // A null item is ignored.
            if (item == null)
                return;

            var itemIndicator = item.Tag as IndicatorEntity;
            // Only indicators in both dictionaries are touched, and a unit changes only within its
            // own family: for example, an old "万元" with text "亿元" becomes "CategoryName(亿元)" and
            // sets IsUpdateUnit, while an old "万股" with text "亿元" is left alone, which is how
            // batch mode skips indicators of the other family.
            if (IndicatorUnitStringDict.ContainsKey(itemIndicator.IndicatorCode))
            {
                if (updateIndUnitStringDict.ContainsKey(itemIndicator.IndicatorCode))
                {
                    var oldText = updateIndUnitStringDict[itemIndicator.IndicatorCode];
                    if (text.Contains("股"))
                    {
                        if (oldText.Contains("股") && oldText != text)
                        {
                            IsUpdateUnit = true;
                            updateIndUnitStringDict[itemIndicator.IndicatorCode] = text;
                            item.ItemText = itemIndicator.CategoryName + "(" + text + ")";
                            // Redraws the list so the new item text shows.
                            listControlEx.ListControl.Refresh();
                        }
                    }
                    else if (text.Contains("元"))
                    {
                        if (oldText.Contains("元") && oldText != text)
                        {
                            IsUpdateUnit = true;
                            updateIndUnitStringDict[itemIndicator.IndicatorCode] = text;
                            item.ItemText = itemIndicator.CategoryName + "(" + text + ")";
                            listControlEx.ListControl.Refresh();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取单位字符串
        /// </summary>
        /// <param name="indicator"></param>
        /// <returns></returns>
        string GetUnitString(IndicatorEntity indicator)
        {
            // Returns the stored edited unit if there is one, otherwise the last colon-separated
            // segment of the initial string; for example, "X:Y:万元" gives "万元", and a string with
            // no non-empty segment gives "". The initial string is read in both cases, so a
            // missing code throws.
            var unitString = "";
            var initUnitStr = IndicatorUnitStringDict[indicator.IndicatorCode];
            if (updateIndUnitStringDict.ContainsKey(indicator.IndicatorCode))
            {
                unitString = updateIndUnitStringDict[indicator.IndicatorCode];
            }
            else
            {
                var strs = initUnitStr.Split(new[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (strs.Length != 0)
                    unitString = strs[strs.Length - 1];
            }
            return unitString;
        }

        /// <summary>
        /// 获取排序后的指标列表
        /// </summary>
        /// <returns></returns>
        public List<CalveTor.Data.Define.IndicatorEntity> GetSortIndicator()
        {
            // Returns the indicators in itemList's current order by reading each item's Tag;
            // itemList exists only after IndicatorList has been assigned.
            List<IndicatorEntity> list = new List<IndicatorEntity>(itemList.Count);
            for (int i = 0; i < itemList.Count; i++)
            {
                var item = itemList[i].Tag as IndicatorEntity;
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// 获取被更新单位信息字典
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetUpdateUnitInfo()
        {
            // Returns null when nothing is stored; because the IndicatorList setter records every
            // indicator, the result covers every indicator not deleted, not only edited ones.
            if (updateIndUnitStringDict == null || updateIndUnitStringDict.Count == 0) return null;
            else
            {
                var updatedUnitInfoDict = new Dictionary<string, string>();
                foreach (var key in updateIndUnitStringDict.Keys)
                {
                    // Rebuilds the initial string with only its last segment replaced: "X:Y:万元"
                    // with a stored "亿元" becomes "X:Y:亿元", and a one-segment or empty initial
                    // string yields just "亿元", since the loop keeps every segment but the last.
                    var initUnitStr = IndicatorUnitStringDict[key];
                    var strs = initUnitStr.Split(new[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
                    var unitString = "";
                    for (int i = 0; i < strs.Length - 1; i++)
                    {
                        if (!string.IsNullOrEmpty(unitString))
                            unitString += ":";
                        unitString += strs[i];
                    }
                    if (!string.IsNullOrEmpty(unitString))
                        unitString += ":";
                    unitString += updateIndUnitStringDict[key];
                    updatedUnitInfoDict[key] = unitString;
                }
                return updatedUnitInfoDict;
            }
        }
        #region 事件

        /// <summary>
        /// 列表项选择项发生变化事件处理
        /// </summary>
        /// <param name="item"></param>
        void ListControlEx_SelectedItemChanged(Item item)
        {
            // Relabels the six unit radios to the 股 or 元 family according to the unit's last
            // character, and hides them all when it ends in neither.
            IndicatorEntity indicator = item.Tag as IndicatorEntity;
            var unitString = GetUnitString(indicator);
            var isShow = false;
            if (unitString.EndsWith("股"))
            {
                rb.Text = "股";
                rb1.Text = "千股";
                rb2.Text = "万股";
                rb3.Text = "百万股";
                rb4.Text = "亿股";
                rb5.Text = "十亿股";
                isShow = true;
            }

            if (unitString.EndsWith("元"))
            {
                rb.Text = "元";
                rb1.Text = "千元";
                rb2.Text = "万元";
                rb3.Text = "百万元";
                rb4.Text = "亿元";
                rb5.Text = "十亿元";
                isShow = true;
            }
            rb.Visible = isShow;
            rb1.Visible = isShow;
            rb2.Visible = isShow;
            rb3.Visible = isShow;
            rb4.Visible = isShow;
            rb5.Visible = isShow;

            // With no matching family only the group is redrawn; otherwise the radios are tried in
            // order and the first whose text equals the unit is checked, so "亿元" stops at rb4.
            if (!isShow) groupBoxGuUnit.RefreshUi();
            else
            {
                var isSet = SetChecked(rb, unitString);
                if (isSet) return;
                isSet = SetChecked(rb1, unitString);
                if (isSet) return;
                isSet = SetChecked(rb2, unitString);
                if (isSet) return;
                isSet = SetChecked(rb3, unitString);
                if (isSet) return;
                isSet = SetChecked(rb4, unitString);
                if (isSet) return;
                isSet = SetChecked(rb5, unitString);
                // When no radio text matches, rb, showing 股 or 元, is checked instead.
                if (!isSet)
                {
                    rb.Checked = true;
                    Rb_CheckedChanged(rb.ID, isSet);
                }
            }
        }

        /// <summary>
        /// 删除指标处理
        /// </summary>
        /// <param name="delItemList"></param>
        void ListChart_DeleteItem(List<Item> delItemList)
        {
            // The flag is set on every delete event, even one that passes a null list.
            IsDeleteIndicator = true;

            // The unit radios are hidden when itemList is empty, since no indicator is left to
            // show a unit for.
            if (itemList.Count == 0)
            {
                rb.Visible = false;
                rb1.Visible = false;
                rb2.Visible = false;
                rb3.Visible = false;
                rb4.Visible = false;
                rb5.Visible = false;
            }
            if (delItemList == null) return;

            // Each deleted indicator's code is recorded and its unit entry dropped, so
            // GetUpdateUnitInfo no longer reports it; the label then shows itemList's count.
            delItemList.ForEach(t =>
            {
                IndicatorEntity indicator = t.Tag as IndicatorEntity;
                DeleteIndicator.Add(indicator.IndicatorCode);
                if (updateIndUnitStringDict.ContainsKey(indicator.IndicatorCode)) updateIndUnitStringDict.Remove(indicator.IndicatorCode);

            });
            lblInfo.LableText = "指标列表：" + itemList.Count.ToString() + "个";
        }

        /// <summary>
        /// 列表排序事件处理
        /// </summary>
        void ListControl_SortEnevt()
        {
            // Only records that a reorder happened; the order itself is read later through
            // GetSortIndicator.
            IsSort = true;
        }

        /// <summary>
        /// 小数位数改变事件
        /// </summary>
        /// <param name="id"></param>
        /// <param name="isChecked"></param>
        void RbD_CheckedChanged(string id, bool isChecked)
        {
            // Only a newly checked radio unchecks its partner; an uncheck event changes neither.
            switch (id)
            {
                case "dec": if (isChecked) rbDecDefault.Checked = false; break;
                case "defaultDec": if (isChecked) rbDec.Checked = false; break;
            }
            // The combo follows rbDec, and when it becomes enabled with no selection the entry
            // matching its caption is chosen; the initial caption "2" picks comItemList[2], and
            // any other caption leaves the selection empty.
            comBox.Enable = rbDec.Checked;

            if (comBox.Enable)
            {
                if (comBox.SelectedItem == null)
                {
                    switch (comBox.Caption)
                    {
                        case "0": comBox.SelectedItem = comItemList[0]; break;
                        case "1": comBox.SelectedItem = comItemList[1]; break;
                        case "2": comBox.SelectedItem = comItemList[2]; break;
                        case "3": comBox.SelectedItem = comItemList[3]; break;
                        case "4": comBox.SelectedItem = comItemList[4]; break;
                    }
                }
            }
        }

        /// <summary>
        /// 编辑方式发生变化事件处理
        /// </summary>
        /// <param name="id"></param>
        /// <param name="isChecked"></param>
        private void RbSingle_CheckedChanged(string id, bool isChecked)
        {
            // Keeps single and batch exclusive the same way; Rb_CheckedChanged reads
            // rbBatch.Checked to choose between every item and the selected one.
            switch (id)
            {
                case "single": if (isChecked) rbBatch.Checked = false; break;
                case "batch": if (isChecked) rbSingle.Checked = false; break;
            }
        }

        /// <summary>
        /// 指标显示为属性的单位设置状态发生变化事件处理
        /// </summary>
        /// <param name="id"></param>
        /// <param name="isChecked"></param>
        void Rb_CheckedChanged(string id, bool isChecked)
        {
            // Only a check event acts: every other unit radio is unchecked, and the radio with the
            // matching ID applies its current Text to all items in batch mode or to the selected
            // item in single mode, so the unit applied follows whichever family the radio
            // currently shows.
            if (isChecked && pinlvList != null)
            {
                pinlvList.ForEach(t =>
                {
                    if (t.ID != id)
                    {
                        if (t.Checked) t.Checked = false;
                    }
                    else
                    {
                        //1.批量修改
                        if (rbBatch.Checked)
                        {
                            itemList.ForEach(item =>
                            {
                                SetIndicatorUnit(item, t.Text);
                            });
                        }
                        //2.单个修改
                        else
                        {
                            SetIndicatorUnit(listControlEx.ListControl.SelectedItem, t.Text);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 确定取消按钮点击事件处理
        /// </summary>
        /// <param name="id"></param>
        void ButtonControlEx_ButtonClick(string id)
        {
            switch (id)
            {
                case "ok":
                    // -1 is stored when the default radio is chosen or the combo has no selection,
                    // which IniDecplace reads back as the default; otherwise the selected Id, 0 to
                    // 4, is stored.
                    var decplace = -1;
                    if (comBox.SelectedItem != null)
                    {
                        if (rbDec.Checked) decplace = comBox.SelectedItem.Id;
                    }
                    // Saving and the IniDeplace call happen on OK whatever the unit and list edits
                    // were; those edits stay in this form for the caller to read.
                    SerializeFormatHelper.SaveDecimalDeplace(decplace);
                    CalveTor.Data.DataCore.DataCore.CreateInstance().IniDeplace();
                    this.DialogResult = DialogResult.OK;
                    break;
                default:
                    // Any other button id closes with Cancel without saving the decimal setting.
                    this.DialogResult = DialogResult.Cancel;
                    break;
            }

        }

        #endregion
        /// <summary>
        /// 释放该窗体所占用的资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on explicit disposal and only when it
            // exists; base.Dispose then completes the form's own disposal.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 框体位置
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BatchEditIndicatorFinancialForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(528), DPIHelper.Instance.GetDPIValue(477));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BatchEditIndicatorFinancialForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "批量修改指标";
            this.ResumeLayout(false);

        }
    }
        #endregion
}
