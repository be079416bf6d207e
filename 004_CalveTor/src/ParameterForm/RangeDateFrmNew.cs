/*
 * Provides a parameter editor control where the user either picks one item from a drop-down or,
 * after ticking a checkbox, picks a start year and an end year. The choice is stored in the
 * inherited DataType.DefaultValue as either the chosen item's Name or a "start-end" year string.
 * The constructor builds the combo box and the two year spinners in code and wires their events,
 * and InitializeData then fills the combo from DropDownItem entries and restores the earlier
 * choice by parsing DefaultValue. Later edits reach DefaultValue through
 * ComBox_SelectedItemChanged, the spinner validation handler and DropDownParamFrm_ChengedEvent.
 * The IsEnableMultiRepote flag decides whether the year-range mode can be switched on, and the
 * Disposed handler detaches handlers and disposes the child controls.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Entity;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using static CalveTor.UI.Controls.ButtonControlExChart;

#endregion
namespace CalveTor.ParameterForm
{
    public partial class RangeDateFrmNew : BaseUserControl
    {
        #region private variable
        /// <summary>
        /// Custom combo that IniCombox adds to ctrlGroupBox1; its items are built from
        /// DropDownItemList, and each item's Name is the value written to DefaultValue.
        /// </summary>
        private ComboxControlEx comBox;
        /// <summary>
        /// Source entries for the combo; null until InitializeData or the DropDownItemList setter
        /// supplies them, and cleared on dispose.
        /// </summary>
        List<DropDownItem> _DropDownItemList;
        /// <summary>
        /// When false, the year-range checkbox is forced off and disabled; the constructor sets it
        /// to true, and only IsEnableMultiRepote changes it afterwards.
        /// </summary>
        private bool _EnableMultiRepote;
        #endregion
        #region 构造函数
        public RangeDateFrmNew()
        {
            // The designer layout must exist first, because the combo and spinner positions below
            // are computed from ctrlGroupBox1's height and the label edges.
            InitializeComponent();
            IniCombox();
            this.ChengedEvent += new EventHandler(DropDownParamFrm_ChengedEvent);

            this.ctrlGroupBox1.Paint += new System.Windows.Forms.PaintEventHandler(CommonControlFun.GroupBox_Paint);
            this.ctrlGroupBox2.Paint += new PaintEventHandler(CommonCheckBoxEvent.GroupBox_Paint);
            this.chMulti.CheckedChanged += new EventHandler(chMulti_CheckedChanged);

            // The year spinners are built here rather than in InitializeComponent, and they are
            // placed from the AutoSize labels: the start spinner right after label1, the end
            // spinner two scaled pixels after label2.
            dateTimeEnd = new UCSpinner();
            dateTimeStart = new UCSpinner();
            dateTimeEnd.CustomFormat = "yyyy";
            dateTimeEnd.Location = new System.Drawing.Point(label2.Right + DPIHelper.Instance.GetDPIValue(2), label2.Top);
            dateTimeEnd.Name = "dateTimeEnd";
            dateTimeEnd.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(66), DPIHelper.Instance.GetDPIValue(20));
            dateTimeEnd.TabIndex = 4;

            dateTimeStart.CustomFormat = "yyyy";
            // Reads dateTimeEnd.Top, so the end spinner has to be placed first.
            dateTimeStart.Location = new System.Drawing.Point(this.label1.Right, dateTimeEnd.Top);
            dateTimeStart.Name = "dateTimeStart";
            dateTimeStart.Size = dateTimeEnd.Size;
            dateTimeStart.TabIndex = 3;

            emPanelControl2.Controls.Add(dateTimeEnd);
            emPanelControl2.Controls.Add(dateTimeStart);
            // Both spinners share one validation handler, which tells them apart by sender.
            dateTimeEnd.ValueChanggingEventHandler += new ValueChanggingHandler(dateTimeEnd_ValueChanggingEventHandler);
            dateTimeStart.ValueChanggingEventHandler += new ValueChanggingHandler(dateTimeEnd_ValueChanggingEventHandler);
            this._EnableMultiRepote = true;
            // label3 is moved to follow the end spinner, whose width depends on DPI scaling.
            this.label3.Location = new System.Drawing.Point(dateTimeEnd.Right + 2, label2.Top);
            this.Disposed += new EventHandler(RangeDateFrmNew_Disposed);
        }
        #endregion
        #region 初始化下拉框
        private void IniCombox()
        {
            // Cuts two 210 by 20 regions side by side from one sprite image: the left one for the
            // normal and hover looks, the right one for the pressed look.
            Image normalImage = ImageIconManager.GetImage(Global.PathUtility.ImagePath + "big_combox.png", 202, new Point(0, 0), 210, 20);
            Image clickImage = ImageIconManager.GetImage(Global.PathUtility.ImagePath + "big_combox.png", 202, new Point(210, 0), 210, 20);
            int comboHeight = DPIHelper.Instance.GetDPIValue(22);
            comBox = new ComboxControlEx();
            comBox.BackImage = normalImage;
            comBox.MouseHoverImage = normalImage;
            comBox.MouseClickImage = clickImage;
            // Centers the combo vertically in the group box; with a 59-pixel box and a 22-pixel
            // combo, the top is (59 - 22) / 2 = 18.
            comBox.Location = new Point(46, (ctrlGroupBox1.Height - comboHeight) / 2);
            comBox.Size = new Size(198, comboHeight);
            comBox.MenuItemHeight = 110;
            comBox.VscrollBarMinHeight = 15;
            comBox.FontBrush = BrushManager.Brush_0_0_0;
            ctrlGroupBox1.Controls.Add(comBox);
            comBox.SelectedItemChanged += new ComboxControlEx.SelectedItemChangedHandler(ComBox_SelectedItemChanged);
        }
        #endregion
        #region RangeDateFrmNew_Disposed
        private void RangeDateFrmNew_Disposed(object sender, EventArgs e)
        {
            // Detaches the handler that the constructor attached, before the child controls are
            // disposed.
            ChengedEvent -= new EventHandler(DropDownParamFrm_ChengedEvent);
            if (_DropDownItemList != null)
            {
                _DropDownItemList.Clear();
                _DropDownItemList.TrimExcess();
                _DropDownItemList = null;
            }

            if (comBox != null)
            {
                comBox.Dispose();
                comBox = null;
            }
            if (chMulti != null)
            {
                chMulti.CheckedChanged -= new EventHandler(chMulti_CheckedChanged);
                chMulti.Dispose();
                chMulti = null;
            }
            // The designer panels, labels, spinners and group boxes go to helpers that skip any
            // control that is already null.
            DisposePanel(this.panel1);
            DisposePanel(emPanelControl2);
            this.DisposeLabel(this.label1);
            this.DisposeLabel(this.label2);
            this.DisposeLabel(this.label3);
            DisposeUCSpinner(dateTimeEnd);
            DisposeUCSpinner(dateTimeStart);
            this.DisposeGroupBox(this.ctrlGroupBox1);
            this.DisposeGroupBox(this.ctrlGroupBox2);
        }
        private void DisposePanel(Panel panl)
        {
            if (panl != null)
            {
                panl.Dispose();
                panl = null;
            }
        }
        private void DisposeLabel(Label lbl)
        {
            if (lbl != null)
            {
                lbl.Dispose();
                lbl = null;
            }
        }

        private void DisposeGroupBox(GroupBox groupBox)
        {
            if (groupBox != null)
            {
                groupBox.Paint -= new System.Windows.Forms.PaintEventHandler(CommonControlFun.GroupBox_Paint);
                groupBox.Dispose();
                groupBox = null;
            }
        }
        private void DisposeUCSpinner(UCSpinner spinner)
        {
            if (spinner != null)
            {
                spinner.ValueChanggingEventHandler -= new ValueChanggingHandler(dateTimeEnd_ValueChanggingEventHandler);
                spinner.Dispose();
                spinner = null;
            }
        }
        #endregion
        #region public variable
        public List<DropDownItem> DropDownItemList
        {
            get { return _DropDownItemList; }
            set { _DropDownItemList = value; }
        }
        /// <summary>
        /// Write-only switch. Setting it false stores the flag first, so the CheckedChanged raised
        /// by unchecking takes the forced-off branch; it then disables the spinners, the checkbox
        /// and the panel and enables the combo. Setting it true only stores the flag and does not
        /// enable the checkbox again.
        /// </summary>
        public bool IsEnableMultiRepote
        {
            set
            {
                _EnableMultiRepote = value;
                if (!value)
                {
                    chMulti.Checked = value;
                    dateTimeStart.Enabled = false;
                    dateTimeEnd.Enabled = false;
                    chMulti.Enabled = value;
                    emPanelControl2.Enabled = value;
                    comBox.Enabled = true;
                }
            }
        }
        #endregion
        #region 初始化数据
        public override void InitializeData(ParamterObject _objParam, List<DropDownItem> list)
        {
            if (this.DataType != null && _objParam != null)
            {
                this.DataType = _objParam;
            }
            DropDownItemList = list;
            // With no list, the combo is left empty and the saved value is not restored.
            if (this.DropDownItemList != null)
            {
                InitializeData();
            }
        }

        #endregion

        #region 初始化年份
        void chMulti_CheckedChanged(object sender, EventArgs e)
        {
            // When the flag is off and Checked has just become true, the uncheck below enters this
            // handler once more; that inner pass disables the panel, so the panel ends up
            // disabled, and both passes raise _chengedEvent.
            emPanelControl2.Enabled = chMulti.Checked;
            if (!_EnableMultiRepote)
            {
                chMulti.Checked = false;
                chMulti.Enabled = false;
            }
            else
                comBox.Enabled = !chMulti.Checked;
            if (_chengedEvent != null)
                _chengedEvent(sender, e);
        }

        private void InitializeData()
        {
            try
            {
                // Turns each DropDownItem into a combo Item, putting its Value into Name (the
                // stored key) and its Name into ItemText (the shown caption).
                List<Item> list_items = new List<Item>();
                for (int i = 0; i < this.DropDownItemList.Count; i++)
                {
                    DropDownItem nn = this.DropDownItemList[i];
                    Item item = new Item()
                    {
                        Name = nn.Value,
                        ItemText = nn.Name,
                        Item_Type = Item.ItemType.Text
                    };
                    list_items.Add(item);
                }
                this.comBox.ItemList = list_items;

                string propertyName = DataType.Type;
                if (DataType.DefaultValue != null)
                {
                    string value = DataType.DefaultValue.ToString();
                    // A hyphen marks a saved year range. "S-E" is split into S and E, each is
                    // parsed as January 1 of that year, the checkbox is ticked and the spinners
                    // are set. Any other value is matched against the item names.
                    if (value.IndexOf("-") != -1)
                    {
                        string[] list = value.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
                        DateTime a = DateTime.Now;
                        // If parsing fails, TryParse writes DateTime.MinValue into the variable,
                        // replacing the DateTime.Now it started with.
                        DateTime.TryParse(list[0] + "-01-01", out a);
                        DateTime b = DateTime.Now;
                        DateTime.TryParse(list[1] + "-01-01", out b);
                        this.chMulti.Checked = true;
                        this.dateTimeStart.Value = a;
                        this.dateTimeEnd.Value = b;
                        // An empty item list makes this index throw, and so does list[1] when the
                        // value has only one non-empty part, such as "S-". The catch below only
                        // logs the error, which leaves the control partly set up.
                        comBox.SelectedItem = list_items[0];
                    }
                    else
                    {
                        foreach (Item item in list_items)
                        {
                            // Takes the first item in list order whose Name equals the value or
                            // starts with it, so a shorter saved value can match a longer key. If
                            // nothing matches, the selection stays as it was.
                            if (item.Name == value || item.Name.StartsWith(value))
                            {
                                comBox.SelectedItem = item;
                                break;
                            }
                        }

                    }
                }
                else
                {
                    // With no saved value, the first item is chosen.
                    comBox.SelectedItem = list_items[0];
                }
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.ToString());
            }
        }
        #endregion
        #region UpdateComboxSelectedItem 更新指定选项
        public void UpdateComboxSelectedItem(ParamterObject obj)
        {
            // Nothing happens when the argument is the same instance as DataType or no value is
            // saved. Otherwise the match uses this control's own DataType.DefaultValue, with the
            // same equal-or-prefix rule as InitializeData.
            if (obj == this.DataType || this.DataType.DefaultValue == null)
                return;
            string value = this.DataType.DefaultValue.ToString();
            foreach (Item item in comBox.ItemList)
            {
                if (item.Name == value || item.Name.StartsWith(value))
                {
                    comBox.SelectedItem = item;
                    break;
                }
            }
        }
        #endregion
        #region SetDropDownTitle 设置控件的名称
        public void SetDropDownTitle(String text)
        {
            ctrlGroupBox1.Text = text;
        }
        /// <summary>
        /// Stores a single space, which is non-null, so a later InitializeData takes the matching
        /// branch instead of picking the first item.
        /// </summary>
        public void SetEmptyDataType()
        {
            if (DataType == null)
            {
                DataType = new ParamterObject();
            }
            DataType.DefaultValue = " ";
        }
        #endregion
        #region 事件处理函数

        private void cbList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_chengedEvent != null)
                _chengedEvent(sender, e);
        }

        private void cbList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                SetOkButtonFocus();
            }
        }

        private void cbList_MouseUp(object sender, MouseEventArgs e)
        {
            SetOkButtonFocus();
        }

        /// <summary>
        /// 选项改变,更新参数的默认值
        /// </summary>
        /// <param name="item"></param>
        private void ComBox_SelectedItemChanged(Item item)
        {
            // Reads the combo's current selection rather than the argument and stores that item's
            // Name as the parameter value.
            if (comBox.SelectedItem == null) return;
            this.DataType.DefaultValue = comBox.SelectedItem.Name;
        }
        private void DropDownParamFrm_ChengedEvent(Object sender, EventArgs e)
        {
            // In range mode the years are checked against the current year and against each other.
            // If a check fails, a message is shown and DefaultValue keeps its old value. With
            // start S and end E, the stored value is "S-E", the form that InitializeData parses
            // back.
            if (chMulti.Checked)
            {
                if (this.dateTimeEnd.Value.Year > DateTime.Now.Year || this.dateTimeStart.Value.Year > DateTime.Now.Year)
                {
                    MessageHelper.MessageShow("提示", "时间不能大于今年！", ButtonType.OK);

                }
                else if (this.dateTimeStart.Value.Year > this.dateTimeEnd.Value.Year)
                {
                    MessageHelper.MessageShow("提示", "开始时间不能大于结束时间！", ButtonType.OK);
                }
                else
                {
                    string propertyName = DataType.Type;
                    this.DataType.DefaultValue = dateTimeStart.Value.Year.ToString() + "-" + dateTimeEnd.Value.Year.ToString();
                }
            }
            else
            {
                // Outside range mode the selected item's Name is stored; if no item is selected,
                // nothing is stored.
                if (comBox.SelectedItem != null)
                {
                    string propertyName = DataType.Type;
                    this.DataType.DefaultValue = comBox.SelectedItem.Name;
                }
            }
        }

        /// <summary>
        /// 年份的值发生变化时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="dt"></param>
        private bool dateTimeEnd_ValueChanggingEventHandler(Object sender, DateTime dt)
        {
            // The proposed value dt replaces only the spinner that raised the event; the other
            // bound comes from the current value of the other spinner.
            DateTime start;
            DateTime end;
            if (sender == dateTimeEnd)
            {
                start = dateTimeStart.Value;
                end = dt;
            }
            else
            {
                start = dt;
                end = dateTimeEnd.Value;
            }


            // Returns true only in range mode when both years pass the checks, after "start-end"
            // has been stored. It returns false after showing the message when a check fails, and
            // always when the checkbox is clear.
            if (chMulti.Checked)
            {
                if (end.Year > System.DateTime.Now.Year || start.Year > System.DateTime.Now.Year)
                {
                    MessageHelper.MessageShow("提示", "时间不能大于今年！", ButtonType.OK);
                    return false;

                }
                else if (start.Year > end.Year)
                {
                    MessageHelper.MessageShow("提示", "开始时间不能大于结束时间！", ButtonType.OK);
                    return false;
                }
                else
                {
                    string propertyName = DataType.Type;
                    this.DataType.DefaultValue = start.Year.ToString() + "-" + end.Year.ToString();
                    return true;
                }

            }
            else
                return false;
        }
        #endregion
    }
}
