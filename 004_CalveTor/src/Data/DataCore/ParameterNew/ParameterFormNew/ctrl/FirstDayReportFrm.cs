/*
 * Implements a WinForms parameter editor for the first-day report setting, which stores its result
 * in DataType.DefaultValue in one of two forms. When chMulti is unchecked, the value is a string:
 * either the checked preset radio's Tag (such as "P1|4") or the two combo item Names joined (for
 * example "P2|" + "3" gives "P2|3"). When chMulti is checked, the value is a
 * FirstDaayReportDataItem built from the rb1–rb4 year tag and the checked cb1–cb4 quarters.
 * InitializeData must run after construction: it restores the controls from the stored value and
 * then subscribes the handler that writes the value back. Every control change is forwarded
 * through _chengedEvent to that handler.
 */
using CalveTor.Data.Define.CustomIndicator.Entity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.Global;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Controls;
namespace CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl
{
    /// <summary>
    /// Two group boxes split the modes: gb1 holds the preset radios plus rbSelect with its two
    /// combos, and gb2 holds chMulti with the year radios and quarter check boxes.
    /// </summary>
    public class FirstDayReportFrm : CalveTor.ParameterForm.BaseUserControl
    {
        /// <summary>
        /// Created in code rather than by the designer, because its position depends on rbSelect's
        /// layout.
        /// </summary>
        private ComboxControlEx cmbYear;
        private ComboxControlEx cmbQuar;
        private GroupBox gb1;
        private RadioButton rbCurrentM;
        private RadioButton rbOneM;
        private RadioButton rbCurrentY;
        private RadioButton rbThreeY;
        private RadioButton rbOneY;
        private RadioButton rbTwoY;
        private RadioButton rbTwoM;
        private RadioButton rbThreeM;
        private GroupBox gb2;
        private RadioButton rb1;
        private RadioButton rb2;
        private RadioButton rb3;
        private RadioButton rb4;
        private CheckBox cb4;
        private CheckBox cb3;
        private CheckBox cb2;
        private CheckBox cb1;
        private Label label1;
        private CheckBox chMulti;
        /// <summary>
        /// Defaults to true; when false, InitializeAllData leaves chMulti unchecked, so only the
        /// string form can be produced.
        /// </summary>
        private bool _IsEnableMultiRepote = true;
        /// <summary>
        /// Setting false disables gb2 and clears chMulti; setting true only stores the flag and
        /// does not re-enable gb2.
        /// </summary>
        public bool IsEnableMultiRepote
        {
            get
            {
                return  _IsEnableMultiRepote;
            }
            set 
            {
                if (!value)
                {
                    gb2.Enabled = value;
                    chMulti.Checked = value;
                }
                _IsEnableMultiRepote = value;
            }
        }
        /// <summary>
        /// Checked by the designer, so until a stored value says otherwise the combo pair
        /// (initially "P0|" + "1") is the active choice.
        /// </summary>
        private RadioButton rbSelect;
        private System.ComponentModel.IContainer components = null;
        public FirstDayReportFrm()
        {
            InitializeComponent();
            // This must follow InitializeComponent because it reads rbSelect.Right and Top;
            // cmbQuar is then placed relative to cmbYear, so the two calls cannot swap.
            cmbYear = CreateCombox(new Point(rbSelect.Right + DPIHelper.Instance.GetDPIValue(4), rbSelect.Top - DPIHelper.Instance.GetDPIValue(4)), DPIHelper.Instance.GetDPIValue(60));
            cmbQuar = CreateCombox(new Point(cmbYear.Right + DPIHelper.Instance.GetDPIValue(6), cmbYear.Top), DPIHelper.Instance.GetDPIValue(60));
            // The Names are the year prefixes and the quarter digits that the change handler
            // concatenates; the ItemList indexes used in InitializeAllData refer to these orders.
            cmbYear.ItemList = new List<Item>() { new Item() { Name = "P0|", ItemText = "当年" }, new Item() { Name = "P1|", ItemText = "1年前" }, new Item() { Name = "P2|", ItemText = "2年前" }, new Item() { Name = "P3|", ItemText = "3年前" } };
            cmbQuar.ItemList = new List<Item>() { new Item() { Name = "1", ItemText = "一季" }, new Item() { Name = "2", ItemText = "中报" }, new Item() { Name = "3", ItemText = "三季" }, new Item() { Name = "4", ItemText = "年报" } };
            cmbYear.SelectedItem = cmbYear.ItemList[0];
            cmbQuar.SelectedItem = cmbQuar.ItemList[0];
            // Both combos share the same three handlers, so a change in either one selects
            // rbSelect and refreshes the value.
            cmbYear.SelectedItemChanged += new ComboxControlEx.SelectedItemChangedHandler(CmbYear_SelectedItemChanged);
            cmbYear.MouseUp += new MouseEventHandler(CmbYear_MouseUp);
            cmbYear.KeyDown += new KeyEventHandler(CmbYear_KeyDown);
            cmbQuar.SelectedItemChanged += new ComboxControlEx.SelectedItemChangedHandler(CmbYear_SelectedItemChanged);
            cmbQuar.MouseUp += new MouseEventHandler(CmbYear_MouseUp);
            cmbQuar.KeyDown += new KeyEventHandler(CmbYear_KeyDown);
            gb1.Controls.Add(cmbYear);
            gb1.Controls.Add(cmbQuar);
            this.gb1.Paint += new PaintEventHandler(ParameterForm.CommonControlFun.GroupBox_Paint);
            this.gb2.Paint += new PaintEventHandler(ParameterForm.CommonCheckBoxEvent.GroupBox_Paint);

            // Leaves gb2's inner controls disabled until chMulti is checked.
            ReportChecked(false);
            
        }
        /// <summary>
        /// 报告期是否可用
        /// </summary>
        /// <param name="isEnable"></param>
        public void IsReportCheckedEnble( bool isEnable)
        {
            // chMulti itself always follows isEnable, while the labels, radios and boxes inside
            // gb2 change only when chMulti is checked; with chMulti unchecked they stay as
            // ReportChecked left them.
            chMulti.Enabled = isEnable;
            if (chMulti.Checked)
            {
                label1.Enabled = isEnable;
                rb1.Enabled = isEnable;
                rb2.Enabled = isEnable;
                rb3.Enabled = isEnable;
                rb4.Enabled = isEnable;
                cb1.Enabled = isEnable;
                cb2.Enabled = isEnable;
                cb3.Enabled = isEnable;
                cb4.Enabled = isEnable;

            }
        }
        #region 事件
        /// <summary>
        /// Picking a combo item implies the custom choice. Checking rbSelect here fires
        /// rbCurrentM_CheckedChanged, which clears chMulti, before the change is forwarded with
        /// rbSelect as sender.
        /// </summary>
        private void CmbYear_SelectedItemChanged(Item item)
        {
            if (!rbSelect.Checked)
            {
                rbSelect.Checked = true;
            }
            if (_chengedEvent != null) _chengedEvent(rbSelect, null);
        }
        private void CmbYear_KeyDown(object sender, KeyEventArgs e)
        {

            // Enter in either combo moves focus to the OK button through the base class; any
            // mouse-up does the same.
            if (e.KeyCode == Keys.Return)
            {
                this.SetOkButtonFocus();
            }
        }
        private void CmbYear_MouseUp(object sender, MouseEventArgs e)
        {
            this.SetOkButtonFocus();
        }

        private ComboxControlEx CreateCombox(Point location, int width)
        {
            // Both images come from the same file and differ only in the Point argument; the up
            // image serves both the normal and hover states.
            Image imgUp = ImageIconManager.GetImage(CalveTor.Global.PathUtility.ImagePath + "big_combox.png", width, new Point(0, 0), 210, 20);
            Image imgDown = ImageIconManager.GetImage(CalveTor.Global.PathUtility.ImagePath + "big_combox.png", width, new Point(210, 0), 210, 20);

            ComboxControlEx cmb = new ComboxControlEx();
            cmb.BackImage = imgUp;
            cmb.MouseHoverImage = imgUp;
            cmb.MouseClickImage = imgDown;
            cmb.Location = location; 
            cmb.FontBrush = BrushManager.Brush_0_0_0;
            // The height is DPI-scaled like the width, but MenuItemHeight and VscrollBarMinHeight
            // are fixed values.
            cmb.Size = new Size(width, DPIHelper.Instance.GetDPIValue(22));
            cmb.MenuItemHeight = 110;
            cmb.VscrollBarMinHeight = 15;
            return cmb;
        }
        #endregion
        public override void InitializeData(ParamterObject _objParam)
        {
            // DataType is replaced only when both it and the argument are non-null; otherwise the
            // existing DataType is kept and read below.
            if (DataType != null && _objParam != null)
            {
                DataType = _objParam;
            }
            InitializeAllData();
            // Subscribed after InitializeAllData, so the check changes made while restoring
            // controls do not reach this handler through ChengedEvent.
            this.ChengedEvent += FirstDayReportFrm_ChengedEvent;
            if (!this._IsEnableMultiRepote)
            {
                // With multi-report turned off, a stored data item cannot be shown. rbSelect is
                // chosen and the handler is run directly; since chMulti is unchecked, it replaces
                // the item with the current combo string, initially "P0|1".
                if (this.DataType.DefaultValue is CalveTor.Entity.FirstDaayReportDataItem)
                {
                    rbSelect.Checked = true;
                    FirstDayReportFrm_ChengedEvent(null, null);
                }
            }
            
        }
        private void InitializeAllData()
        {
            // A data-item default restores the multi-report controls; any other default is treated
            // as a code string.
            if (this.DataType.DefaultValue is CalveTor.Entity.FirstDaayReportDataItem)
            {
                this.chMulti.Checked = this._IsEnableMultiRepote;
                CalveTor.Entity.FirstDaayReportDataItem dataitem = this.DataType.DefaultValue as CalveTor.Entity.FirstDaayReportDataItem;
                // Quarters are restored only when CurrentYear is non-empty; an unmatched year
                // string checks no year radio but still restores the quarters.
                if (!string.IsNullOrEmpty(dataitem.CurrentYear))
                {
                    #region 年份
                    switch (dataitem.CurrentYear)
                    {
                        case "P0|":
                            rb1.Checked = true;
                            break;
                        case "P1|":
                            rb2.Checked = true;
                            break;
                        case "P2|":
                            rb3.Checked = true;
                            break;
                        case "P3|":
                            rb4.Checked = true;
                            break;
                    }
                    #endregion
                    if (dataitem.ReportQuarterDate !=null && dataitem.ReportQuarterDate.Count>0)
                    {
                        #region set 报告期
                        foreach (CalveTor.Entity.ReportDateByQuarter item in dataitem.ReportQuarterDate)
                        {
                            switch (item)
                            {
                                case CalveTor.Entity.ReportDateByQuarter.QuarterOne:
                                    cb1.Checked = true;
                                    break;
                                case CalveTor.Entity.ReportDateByQuarter.QuarterTwo:
                                    cb2.Checked = true;
                                    break;
                                case CalveTor.Entity.ReportDateByQuarter.QuarterThree:
                                    cb3.Checked = true;
                                    break;
                                case CalveTor.Entity.ReportDateByQuarter.QuarterFour:
                                    cb4.Checked = true;
                                    break;
                            }
                        }
                        #endregion
                    }

                }
                // The loaded item is also pushed into the base DefaultValue wrapper; the string
                // branch does not do this.
                this.DefaultValue.Value = dataitem; 
            }
            else
            {
                // A null default becomes "", which matches no case, so the constructed state
                // remains: both combos at index 0 and rbSelect checked.
                string strDefault = this.DataType.DefaultValue == null ? "" : this.DataType.DefaultValue.ToString();
                switch (strDefault)
                {
                    // Codes ending in 1 or 3 select the combos, with quarter index 0 or 2, under
                    // rbSelect. Codes ending in 2 or 4 check the preset radio whose Tag is that
                    // same string, so a combo-built "P0|2" reloads as rbCurrentM.
                    case "P0|1":
                        this.cmbYear.SelectedItem = cmbYear.ItemList[0];
                        this.cmbQuar.SelectedItem = cmbQuar.ItemList[0];
                        if (!rbSelect.Checked)
                            rbSelect.Checked = true;
                        break;
                    case "P0|2":
                        rbCurrentM.Checked = true;
                        break;
                    case "P0|3":
                        this.cmbYear.SelectedItem = cmbYear.ItemList[0];
                        this.cmbQuar.SelectedItem = cmbQuar.ItemList[2];
                        if (!rbSelect.Checked)
                            rbSelect.Checked = true;
                        break;
                    case "P0|4":
                        rbCurrentY.Checked = true;
                        break;
                    case "P1|1":
                        this.cmbYear.SelectedItem = cmbYear.ItemList[1];
                        this.cmbQuar.SelectedItem = cmbQuar.ItemList[0];
                        if (!rbSelect.Checked)
                            rbSelect.Checked = true;
                        break;
                    case "P1|2":
                        rbOneM.Checked = true;
                        break;
                    case "P1|3":
                        this.cmbYear.SelectedItem = cmbYear.ItemList[1];
                        this.cmbQuar.SelectedItem = cmbQuar.ItemList[2];
                        if (!rbSelect.Checked)
                            rbSelect.Checked = true;
                        break;
                    case "P1|4":
                        rbOneY.Checked = true;
                        break;
                    case "P2|1":
                        this.cmbYear.SelectedItem = cmbYear.ItemList[2];
                        this.cmbQuar.SelectedItem = cmbQuar.ItemList[0];
                        if (!rbSelect.Checked)
                            rbSelect.Checked = true;
                        break;
                    case "P2|2":
                        rbTwoM.Checked = true;
                        break;
                    case "P2|3":
                        this.cmbYear.SelectedItem = cmbYear.ItemList[2];
                        this.cmbQuar.SelectedItem = cmbQuar.ItemList[2];
                        if (!rbSelect.Checked)
                            rbSelect.Checked = true;
                        break;
                    case "P2|4":
                        rbTwoY.Checked = true;
                        break;
                    case "P3|1":
                        this.cmbYear.SelectedItem = cmbYear.ItemList[3];
                        this.cmbQuar.SelectedItem = cmbQuar.ItemList[0];
                        if (!rbSelect.Checked)
                            rbSelect.Checked = true;
                        break;
                    case "P3|2":
                        rbThreeM.Checked = true;
                        break;
                    case "P3|3":
                        this.cmbYear.SelectedItem = cmbYear.ItemList[3];
                        this.cmbQuar.SelectedItem = cmbQuar.ItemList[2];
                        if (!rbSelect.Checked)
                            rbSelect.Checked = true;
                        break;
                    case "P3|4":
                        rbThreeY.Checked = true;
                        break;
                }
            }
            // The group title is replaced by Description only when Name is non-empty; Description
            // itself is not checked.
            if (this.DataType.Name != null && this.DataType.Name.Length > 0)
            {
                gb1.Text = this.DataType.Description;
            }
        }

        /// <summary>
        /// 自定义条件下选中
        /// </summary>
        private RadioButton SwichRadioButton()
        {
            // The presets are tested in a fixed order. If none is checked, rbSelect is returned,
            // and its designer Tag is "", so the stored string becomes empty.
            if (rbCurrentM.Checked)
                return rbCurrentM;
            else if (rbCurrentY.Checked)
                return rbCurrentY;
            else if (rbOneM.Checked)
                return rbOneM;
            else if (rbOneY.Checked)
                return rbOneY;
            else if (rbTwoM.Checked)
                return rbTwoM;
            else if (rbTwoY.Checked)
                return rbTwoY;
            else if (rbThreeM.Checked)
                return rbThreeM;
            else if (rbThreeY.Checked)
                return rbThreeY;
            else
                return rbSelect;
        }

        /// <summary>
        /// The sender is ignored in both branches: the value is rebuilt from the current control
        /// states rather than from whatever changed.
        /// </summary>
        private void FirstDayReportFrm_ChengedEvent(object sender, EventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (this.chMulti.Checked)
            {
                // When IsReView is true, multi mode leaves DefaultValue untouched.
                if (!this.IsReView)
                {
                    CalveTor.Entity.FirstDaayReportDataItem item = new CalveTor.Entity.FirstDaayReportDataItem();
                    string strCurrentYear = "";
                    #region 取到选中的年份
                    // If no year radio is checked, CurrentYear stays "", which InitializeAllData
                    // later skips, quarters included.
                    if (this.rb1.Checked)
                        strCurrentYear = rb1.Tag.ToString();
                    else if (this.rb2.Checked)
                        strCurrentYear = rb2.Tag.ToString();
                    else if (this.rb3.Checked)
                        strCurrentYear = rb3.Tag.ToString();
                    else if (this.rb4.Checked)
                        strCurrentYear = rb4.Tag.ToString();

                    #endregion
                    item.CurrentYear = strCurrentYear;
                    List<CalveTor.Entity.ReportDateByQuarter> list = new List<CalveTor.Entity.ReportDateByQuarter>();
                    #region 组装报告期
                    // Quarters are always listed in cb1 to cb4 order regardless of click order,
                    // and an empty list is allowed.
                    if (this.cb1.Checked)
                        list.Add( CalveTor.Entity.ReportDateByQuarter.QuarterOne);
                    if (this.cb2.Checked)
                        list.Add(CalveTor.Entity.ReportDateByQuarter.QuarterTwo);
                    if (this.cb3.Checked)
                        list.Add(CalveTor.Entity.ReportDateByQuarter.QuarterThree);
                    if (this.cb4.Checked)
                        list.Add(CalveTor.Entity.ReportDateByQuarter.QuarterFour);
                    #endregion
                    item.ReportQuarterDate = list;
                    this.DataType.DefaultValue = item;
                }
              
            }
            else
            {
                if (rbSelect.Checked)
                {
                    // Concatenating the two Names gives codes like "P3|" + "4" = "P3|4".
                    this.DataType.DefaultValue = cmbYear.SelectedItem.Name + cmbQuar.SelectedItem.Name;
                }
                else
                {
                    rb = SwichRadioButton();
                    this.DataType.DefaultValue = rb.Tag.ToString();
                }
            }
        }

        /// <summary>
        /// Shared by every radio in gb1. A radio becoming checked clears chMulti, which in turn
        /// disables gb2 through chMulti_CheckedChanged. Both the radio that clears and the one that
        /// sets raise this, so the change is forwarded twice, and nothing happens at all while
        /// _chengedEvent is null.
        /// </summary>
        private void rbCurrentM_CheckedChanged(object sender, EventArgs e)
        {
            if (_chengedEvent != null)
            {
                RadioButton rb = sender as RadioButton;
                if (rb.Checked)
                    this.chMulti.Checked = false;
                _chengedEvent(sender, e);
            }
        }

        private void ReportChecked(bool isChecked)
        {
            if (isChecked)
            {
                // Entering multi mode clears every radio in gb1, rbSelect included, so no preset
                // stays shown as active; rb1–rb4 live in gb2 and are untouched.
                foreach (Control item in gb1.Controls)
                {
                    if (item is RadioButton)
                    {
                        RadioButton rb = item as RadioButton;
                        if (rb.Checked)
                            rb.Checked = false;
                    }
                }
            }
            // chMulti is not in this list, so it stays usable to switch modes back.
            label1.Enabled = isChecked;
            rb1.Enabled = isChecked;
            rb2.Enabled = isChecked;
            rb3.Enabled = isChecked;
            rb4.Enabled = isChecked;
            cb1.Enabled = isChecked;
            cb2.Enabled = isChecked;
            cb3.Enabled = isChecked;
            cb4.Enabled = isChecked;
        }

        private void chMulti_CheckedChanged(object sender, EventArgs e)
        {
            // The enable state and radio clearing happen before forwarding, so the handler reads
            // the new mode.
            ReportChecked(chMulti.Checked);
            if (_chengedEvent != null) _chengedEvent(sender, e);
        }

        /// <summary>
        /// All four quarter boxes share this handler, and rb1–rb4 share rb1_CheckedChanged; each
        /// only forwards the change.
        /// </summary>
        private void cb1_CheckedChanged(object sender, EventArgs e)
        {
            if (_chengedEvent != null) _chengedEvent(sender, e);
        }

        private void rb1_CheckedChanged(object sender, EventArgs e)
        {
            if (_chengedEvent != null) _chengedEvent(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the combos created in code are
            // children of gb1.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region 组件设计器生成的代码
        /// <summary>
        /// Designer-built layout. gb1 receives the preset radios here and the combos later in the
        /// constructor. Each preset Tag holds the code string written when that radio is chosen,
        /// and rb1–rb4 Tags hold the year prefixes read in multi mode.
        /// </summary>
        private void InitializeComponent()
        {
            this.gb1 = new System.Windows.Forms.GroupBox();
            this.rbSelect = new System.Windows.Forms.RadioButton();
            this.rbCurrentM = new System.Windows.Forms.RadioButton();
            this.rbOneM = new System.Windows.Forms.RadioButton();
            this.rbCurrentY = new System.Windows.Forms.RadioButton();
            this.rbThreeY = new System.Windows.Forms.RadioButton();
            this.rbOneY = new System.Windows.Forms.RadioButton();
            this.rbTwoY = new System.Windows.Forms.RadioButton();
            this.rbTwoM = new System.Windows.Forms.RadioButton();
            this.rbThreeM = new System.Windows.Forms.RadioButton();
            this.gb2 = new System.Windows.Forms.GroupBox();
            this.cb4 = new System.Windows.Forms.CheckBox();
            this.cb3 = new System.Windows.Forms.CheckBox();
            this.cb2 = new System.Windows.Forms.CheckBox();
            this.cb1 = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.chMulti = new System.Windows.Forms.CheckBox();
            this.rb1 = new System.Windows.Forms.RadioButton();
            this.rb2 = new System.Windows.Forms.RadioButton();
            this.rb3 = new System.Windows.Forms.RadioButton();
            this.rb4 = new System.Windows.Forms.RadioButton();
            this.gb1.SuspendLayout();
            this.gb2.SuspendLayout();
            this.SuspendLayout();
            // 
            // gb1
            // 
            this.gb1.Controls.Add(this.rbSelect);
            this.gb1.Controls.Add(this.rbCurrentM);
            this.gb1.Controls.Add(this.rbOneM);
            this.gb1.Controls.Add(this.rbCurrentY);
            this.gb1.Controls.Add(this.rbThreeY);
            this.gb1.Controls.Add(this.rbOneY);
            this.gb1.Controls.Add(this.rbTwoY);
            this.gb1.Controls.Add(this.rbTwoM);
            this.gb1.Controls.Add(this.rbThreeM);
            this.gb1.Location = new System.Drawing.Point(0, 0);
            this.gb1.Name = "gb1";
            this.gb1.Size = new System.Drawing.Size(294, 146);
            this.gb1.TabIndex = 6;
            this.gb1.TabStop = false;
            this.gb1.Text = "上市日时间";
            // 
            // rbSelect
            // 
            this.rbSelect.AutoSize = true;
            this.rbSelect.Checked = true;
            this.rbSelect.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbSelect.Location = new System.Drawing.Point(28, 119);
            this.rbSelect.Name = "rbSelect";
            this.rbSelect.Size = new System.Drawing.Size(14, 13);
            this.rbSelect.TabIndex = 34;
            this.rbSelect.TabStop = true;
            this.rbSelect.Tag = "";
            this.rbSelect.UseVisualStyleBackColor = true;
            this.rbSelect.CheckedChanged += new System.EventHandler(this.rbCurrentM_CheckedChanged);
            // 
            // rbCurrentM
            // 
            this.rbCurrentM.AutoSize = true;
            this.rbCurrentM.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbCurrentM.Location = new System.Drawing.Point(28, 19);
            this.rbCurrentM.Name = "rbCurrentM";
            this.rbCurrentM.Size = new System.Drawing.Size(79, 23);
            this.rbCurrentM.TabIndex = 26;
            this.rbCurrentM.Tag = "P0|2";
            this.rbCurrentM.Text = "当年中报";
            this.rbCurrentM.UseVisualStyleBackColor = true;
            this.rbCurrentM.CheckedChanged += new System.EventHandler(this.rbCurrentM_CheckedChanged);
            // 
            // rbOneM
            // 
            this.rbOneM.AutoSize = true;
            this.rbOneM.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbOneM.Location = new System.Drawing.Point(184, 19);
            this.rbOneM.Name = "rbOneM";
            this.rbOneM.Size = new System.Drawing.Size(87, 23);
            this.rbOneM.TabIndex = 27;
            this.rbOneM.Tag = "P1|2";
            this.rbOneM.Text = "1年前中报";
            this.rbOneM.UseVisualStyleBackColor = true;
            this.rbOneM.CheckedChanged += new System.EventHandler(this.rbCurrentM_CheckedChanged);
            // 
            // rbCurrentY
            // 
            this.rbCurrentY.AutoSize = true;
            this.rbCurrentY.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbCurrentY.Location = new System.Drawing.Point(28, 43);
            this.rbCurrentY.Name = "rbCurrentY";
            this.rbCurrentY.Size = new System.Drawing.Size(79, 23);
            this.rbCurrentY.TabIndex = 28;
            this.rbCurrentY.Tag = "P0|4";
            this.rbCurrentY.Text = "当年年报";
            this.rbCurrentY.UseVisualStyleBackColor = true;
            
            this.rbCurrentY.CheckedChanged += new System.EventHandler(this.rbCurrentM_CheckedChanged);
            // 
            // rbThreeY
            // 
            this.rbThreeY.AutoSize = true;
            this.rbThreeY.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbThreeY.Location = new System.Drawing.Point(184, 91);
            this.rbThreeY.Name = "rbThreeY";
            this.rbThreeY.Size = new System.Drawing.Size(87, 23);
            this.rbThreeY.TabIndex = 33;
            this.rbThreeY.Tag = "P3|4";
            this.rbThreeY.Text = "3年前年报";
            this.rbThreeY.UseVisualStyleBackColor = true;
            this.rbThreeY.CheckedChanged += new System.EventHandler(this.rbCurrentM_CheckedChanged);
            // 
            // rbOneY
            // 
            this.rbOneY.AutoSize = true;
            this.rbOneY.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbOneY.Location = new System.Drawing.Point(184, 43);
            this.rbOneY.Name = "rbOneY";
            this.rbOneY.Size = new System.Drawing.Size(87, 23);
            this.rbOneY.TabIndex = 29;
            this.rbOneY.Tag = "P1|4";
            this.rbOneY.Text = "1年前年报";
            this.rbOneY.UseVisualStyleBackColor = true;
            this.rbOneY.CheckedChanged += new System.EventHandler(this.rbCurrentM_CheckedChanged);
            // 
            // rbTwoY
            // 
            this.rbTwoY.AutoSize = true;
            this.rbTwoY.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbTwoY.Location = new System.Drawing.Point(28, 91);
            this.rbTwoY.Name = "rbTwoY";
            this.rbTwoY.Size = new System.Drawing.Size(92, 23);
            this.rbTwoY.TabIndex = 32;
            this.rbTwoY.Tag = "P2|4";
            this.rbTwoY.Text = "2年前年报";
            this.rbTwoY.UseVisualStyleBackColor = true;
            this.rbTwoY.CheckedChanged += new System.EventHandler(this.rbCurrentM_CheckedChanged);
            // 
            // rbTwoM
            // 
            this.rbTwoM.AutoSize = true;
            this.rbTwoM.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbTwoM.Location = new System.Drawing.Point(28, 67);
            this.rbTwoM.Name = "rbTwoM";
            this.rbTwoM.Size = new System.Drawing.Size(92, 23);
            this.rbTwoM.TabIndex = 30;
            this.rbTwoM.Tag = "P2|2";
            this.rbTwoM.Text = "2年前中报";
            this.rbTwoM.UseVisualStyleBackColor = true;
            this.rbTwoM.CheckedChanged += new System.EventHandler(this.rbCurrentM_CheckedChanged);
            // 
            // rbThreeM
            // 
            this.rbThreeM.AutoSize = true;
            this.rbThreeM.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbThreeM.Location = new System.Drawing.Point(184, 67);
            this.rbThreeM.Name = "rbThreeM";
            this.rbThreeM.Size = new System.Drawing.Size(87, 23);
            this.rbThreeM.TabIndex = 31;
            this.rbThreeM.Tag = "P3|2";
            this.rbThreeM.Text = "3年前中报";
            this.rbThreeM.UseVisualStyleBackColor = true;
            this.rbThreeM.CheckedChanged += new System.EventHandler(this.rbCurrentM_CheckedChanged);
            // 
            // gb2
            // 
            this.gb2.Controls.Add(this.cb4);
            this.gb2.Controls.Add(this.cb3);
            this.gb2.Controls.Add(this.cb2);
            this.gb2.Controls.Add(this.cb1);
            this.gb2.Controls.Add(this.label1);
            this.gb2.Controls.Add(this.chMulti);
            this.gb2.Controls.Add(this.rb1);
            this.gb2.Controls.Add(this.rb2);
            this.gb2.Controls.Add(this.rb3);
            this.gb2.Controls.Add(this.rb4);
            this.gb2.Location = new System.Drawing.Point(0, 160);
            this.gb2.Name = "gb2";
            this.gb2.Size = new System.Drawing.Size(294, 90);
            this.gb2.TabIndex = 7;
            this.gb2.TabStop = false;
            // 
            // cb4
            // 
            this.cb4.AutoSize = true;
            this.cb4.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cb4.Location = new System.Drawing.Point(238, 54);
            this.cb4.Name = "cb4";
            this.cb4.Size = new System.Drawing.Size(54, 23);
            this.cb4.TabIndex = 39;
            this.cb4.Tag = "4";
            this.cb4.Text = "年报";
            this.cb4.UseVisualStyleBackColor = true;
            this.cb4.CheckedChanged += new System.EventHandler(this.cb1_CheckedChanged);
            // 
            // cb3
            // 
            this.cb3.AutoSize = true;
            this.cb3.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cb3.Location = new System.Drawing.Point(178, 54);
            this.cb3.Name = "cb3";
            this.cb3.Size = new System.Drawing.Size(54, 23);
            this.cb3.TabIndex = 38;
            this.cb3.Tag = "3";
            this.cb3.Text = "三季";
            this.cb3.UseVisualStyleBackColor = true;
            this.cb3.CheckedChanged += new System.EventHandler(this.cb1_CheckedChanged);
            // 
            // cb2
            // 
            this.cb2.AutoSize = true;
            this.cb2.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cb2.Location = new System.Drawing.Point(118, 54);
            this.cb2.Name = "cb2";
            this.cb2.Size = new System.Drawing.Size(54, 23);
            this.cb2.TabIndex = 37;
            this.cb2.Tag = "2";
            this.cb2.Text = "中报";
            this.cb2.UseVisualStyleBackColor = true;
            this.cb2.CheckedChanged += new System.EventHandler(this.cb1_CheckedChanged);
            // 
            // cb1
            // 
            this.cb1.AutoSize = true;
            this.cb1.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cb1.Location = new System.Drawing.Point(59, 54);
            this.cb1.Name = "cb1";
            this.cb1.Size = new System.Drawing.Size(54, 23);
            this.cb1.TabIndex = 36;
            this.cb1.Tag = "1";
            this.cb1.Text = "一季";
            this.cb1.UseVisualStyleBackColor = true;
            this.cb1.CheckedChanged += new System.EventHandler(this.cb1_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(12, 56);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 17);
            this.label1.TabIndex = 35;
            this.label1.Text = "报告期";
            // 
            // chMulti
            // 
            this.chMulti.AutoSize = true;
            this.chMulti.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chMulti.Location = new System.Drawing.Point(15, -3);
            this.chMulti.Name = "chMulti";
            this.chMulti.Size = new System.Drawing.Size(93, 23);
            this.chMulti.TabIndex = 34;
            this.chMulti.Text = "使用报告期";
            this.chMulti.UseVisualStyleBackColor = true;
            this.chMulti.CheckedChanged += new System.EventHandler(this.chMulti_CheckedChanged);
            // 
            // rb1
            // 
            this.rb1.AutoSize = true;
            this.rb1.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rb1.Location = new System.Drawing.Point(15, 24);
            this.rb1.Name = "rb1";
            this.rb1.Size = new System.Drawing.Size(53, 23);
            this.rb1.TabIndex = 26;
            this.rb1.Tag = "P0|";
            this.rb1.Text = "当年";
            this.rb1.UseVisualStyleBackColor = true;
            this.rb1.CheckedChanged += new System.EventHandler(this.rb1_CheckedChanged);
            // 
            // rb2
            // 
            this.rb2.AutoSize = true;
            this.rb2.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rb2.Location = new System.Drawing.Point(78, 24);
            this.rb2.Name = "rb2";
            this.rb2.Size = new System.Drawing.Size(61, 23);
            this.rb2.TabIndex = 27;
            this.rb2.Tag = "P1|";
            this.rb2.Text = "1年前";
            this.rb2.UseVisualStyleBackColor = true;
            this.rb2.CheckedChanged += new System.EventHandler(this.rb1_CheckedChanged);
            // 
            // rb3
            // 
            this.rb3.AutoSize = true;
            this.rb3.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rb3.Location = new System.Drawing.Point(146, 24);
            this.rb3.Name = "rb3";
            this.rb3.Size = new System.Drawing.Size(66, 23);
            this.rb3.TabIndex = 30;
            this.rb3.Tag = "P2|";
            this.rb3.Text = "2年前";
            this.rb3.UseVisualStyleBackColor = true;
            this.rb3.CheckedChanged += new System.EventHandler(this.rb1_CheckedChanged);
            // 
            // rb4
            // 
            this.rb4.AutoSize = true;
            this.rb4.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rb4.Location = new System.Drawing.Point(220, 24);
            this.rb4.Name = "rb4";
            this.rb4.Size = new System.Drawing.Size(61, 23);
            this.rb4.TabIndex = 31;
            this.rb4.Tag = "P3|";
            this.rb4.Text = "3年前";
            this.rb4.UseVisualStyleBackColor = true;
            this.rb4.CheckedChanged += new System.EventHandler(this.rb1_CheckedChanged);
            // 
            // FirstDayReportFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gb2);
            this.Controls.Add(this.gb1);
            this.Name = "FirstDayReportFrm";
            this.Size = new System.Drawing.Size(296, 259);
            this.gb1.ResumeLayout(false);
            this.gb1.PerformLayout();
            this.gb2.ResumeLayout(false);
            this.gb2.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
