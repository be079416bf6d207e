/*
 * Lets the user pick a report period and stores the choice in DefaultValue and
 * DataType.DefaultValue: one of eight relative periods named by radio button Tags, a custom year
 * plus quarter-end suffix, or a multi-period range of years and quarters. On Load,
 * InitializeAllData reads the stored DataType.DefaultValue back into the controls, and only
 * afterwards is ReportDateParaFrm_ChengedEvent subscribed to ChengedEvent. Control handlers then
 * forward to _chengedEvent, often passing radioButton9 or chMulti as the sender so the shared
 * handler takes the custom or multi-period path. IsBlock must be set before Load, because
 * initialization reads it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Entity;
using CalveTor.Global;
using CalveTor.ParameterForm.Office;
using System.Text.RegularExpressions;

namespace CalveTor.ParameterForm
{
    public class ReportDateParaFrm : BaseUserControl
    {
        #region Variables

        #region Events
        [Category("自定义事件")]
        [Description("多报告期选择事件")]
        public event EventHandler OnMultiReportSelected
        
        {
            add { _onMultiReportSelected += value; }
            remove { _onMultiReportSelected -= value; }
        }
        
        EventHandler _onMultiReportSelected;
        #endregion

        /// <summary>
        /// Read by InitializeAllData and InitializeComboBoxYear1Unit, so it takes effect only if
        /// set before Load. When true, radioButton2 is hidden, radioButton4, 6 and 8 move up, and
        /// the December unit is named 年度 instead of 年报.
        /// </summary>
        private bool isBlock = false;  // 是否板块的报告期
        #endregion

        #region Constructor

        public ReportDateParaFrm()
        {
            InitializeComponent();
            // The year and unit combos share these two handlers, so a mouse release or Return in
            // any of them moves focus to the OK button; other keys do nothing.
            comboBoxYear1.MouseUp += new MouseEventHandler(comboBoxYear1_MouseUp);
            comboBoxYear1.KeyDown += new KeyEventHandler(comboBoxYear1_KeyDown);
            comboBoxYear1Unit.MouseUp += new MouseEventHandler(comboBoxYear1_MouseUp);
            comboBoxYear1Unit.KeyDown += new KeyEventHandler(comboBoxYear1_KeyDown);
            comboBoxYearBegin.MouseUp += new MouseEventHandler(comboBoxYear1_MouseUp);
            comboBoxYearBegin.KeyDown += new KeyEventHandler(comboBoxYear1_KeyDown);
            comboBoxYearEnd.MouseUp += new MouseEventHandler(comboBoxYear1_MouseUp);
            comboBoxYearEnd.KeyDown += new KeyEventHandler(comboBoxYear1_KeyDown);
            
        }
        /// <summary>
        /// 报告期回车键，切换到确认按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxYear1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                SetOkButtonFocus();
            }
        }
        /// <summary>
        /// 当鼠标点击时，切换到确认按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxYear1_MouseUp(object sender, MouseEventArgs e)
        {
            SetOkButtonFocus();
        }
        #endregion

        #region Properties
        /// <summary>
        /// 参数是否为板块报告期
        /// </summary>
        public bool IsBlock
        {
            get { return isBlock; }
            set { isBlock = value; }
        }
        #endregion

        #region Event trigger method
        /// <summary>
        /// Shared change handler, subscribed in Load. It rewrites DefaultValue and
        /// DataType.DefaultValue in up to three steps, each later step overwriting the earlier one:
        /// a preset method from a Tag, then the custom date when radioButton9 is checked, then a
        /// ReportDateItem when chMulti is checked.
        /// </summary>
        private void ReportDateParaFrm_ChengedEvent(object sender, EventArgs e)
        {
            // 组合框使能
            comboBoxYear1Unit.Enabled = true;
            comboBoxYear1.Enabled = true;

            // 发声单选事件的控件
            RadioButton rbtn = sender as RadioButton;
            // In single-period mode the sender is ignored and the checked radio button decides, so
            // a combo change forwarded as radioButton9 still resolves to whichever preset is
            // selected.
            if (!chMulti.Checked)
            {
                rbtn = SwichRadioButton();
            }

            CheckBox chBox = sender as CheckBox;
            // 获取tag值
            object tag = rbtn != null ? rbtn.Tag : null;
            // chMulti, which the season and year-range handlers pass as sender, has no Tag, so tag
            // stays null and the preset step is skipped.
            if (chBox != null && tag == null)
            {
                tag = chBox.Tag;
            }
            // Example: radioButton3 has the Tag GetThisYearFirstQuarter, so method becomes the
            // full name of TimeParameter followed by .GetThisYearFirstQuarter. The evaluated value
            // goes to DefaultValue.Value, while DataType keeps only the method name, which
            // InitializeAllData later matches by substring.
            if (tag != null)
            {
                string value = tag.ToString();
                string method = typeof(TimeParameter).FullName + "." + value;
                DefaultValue.Value = GetMethodInfo.GetToolsMethodValue(method);
                DefaultValue.MethodName = method;
                DataType.DefaultValue = DefaultValue.MethodName;
            }

            pnlCompoundOption.Enabled = chMulti.Checked;

            // radioButton9 has no Tag, so its value is built here instead. Year text 2010 with the
            // 中报 unit (Value -06-30) gives 2010-06-30, a string that DateTime.TryParse accepts on
            // reload and that maps back to 中报 by its month.
            if (radioButton9.Checked)
            {
                comboBoxYear1Unit.Enabled = true;
                comboBoxYear1.Enabled = true;
                if (comboBoxYear1Unit.SelectedItem != null && comboBoxYear1Unit.SelectedItem is YearUnit)
                {
                    DefaultValue.Value = comboBoxYear1.Text + (comboBoxYear1Unit.SelectedItem as YearUnit).Value;
                    DefaultValue.MethodName = "custom";
                    DataType.DefaultValue = DefaultValue.Value;
                }
            }

            // 指标的多报告期处理
            if (chMulti.Checked)
            {
                // When IsReView is true, nothing is stored for the multi-period choice and only a
                // message is shown, so the values from the earlier steps remain.
                if (!IsReView) 
                {
                    // Years are copied as trimmed text without parsing. The quarters array follows
                    // checkbox order one to four and is empty when no box is checked.
                    ReportDateItem item = new ReportDateItem();
                    // 年
                    item.BeginYear = comboBoxYearBegin.Text.Trim();
                    item.EndYear = comboBoxYearEnd.Text.Trim();
                    // 季度
                    List<ReportDateByQuarter> rdqs = new List<ReportDateByQuarter>();
                    if (cbSeason1.Checked)
                        rdqs.Add(ReportDateByQuarter.QuarterOne);
                    if (cbSeason2.Checked)
                        rdqs.Add(ReportDateByQuarter.QuarterTwo);
                    if (cbSeason3.Checked)
                        rdqs.Add(ReportDateByQuarter.QuarterThree);
                    if (cbSeason4.Checked)
                        rdqs.Add(ReportDateByQuarter.QuarterFour);
                    item.ReportQuarterDate = rdqs.ToArray();

                    DefaultValue.Value = item;
                    DefaultValue.MethodName = "custom";
                    // Unlike the other paths, DataType.DefaultValue receives the ReportDateItem
                    // object rather than a string.
                    DataType.DefaultValue = item;
                }
                else
                {
                    MessageBox.Show("业务平台下不要选择该项!");
                }
            }
        }

        /// <summary>
        /// Returns the first checked preset in order 1 to 8. If none of them is checked, it returns
        /// radioButton9 whether or not radioButton9 itself is checked.
        /// </summary>
        private RadioButton SwichRadioButton()
        {
            if (radioButton1.Checked) return radioButton1;
            else if (radioButton2.Checked) return radioButton2;
            else if (radioButton3.Checked) return radioButton3;
            else if (radioButton4.Checked) return radioButton4;
            else if (radioButton5.Checked) return radioButton5;
            else if (radioButton6.Checked) return radioButton6;
            else if (radioButton7.Checked) return radioButton7;
            else if (radioButton8.Checked) return radioButton8;
            else return radioButton9;
        }
        #endregion

        #region 报告期页面初始化（打开选取项并赋缺省值）
        #region Load
        /// <summary>
        /// DataType is replaced only when both the current DataType and the argument are non-null;
        /// otherwise the call changes nothing.
        /// </summary>
        public override void InitializeData(ParamterObject _objParam)
        {
            if (DataType != null && _objParam != null) 
            {
                DataType = _objParam;
            }
        }

        public void InitializeAllData()
        {
            try
            {
                // The 26-pixel shift is applied on every call, so calling InitializeAllData again
                // moves the three buttons further up.
                if (isBlock)
                {
                    radioButton2.Visible = false;
                    radioButton4.Top -= 26;
                    radioButton6.Top -= 26;
                    radioButton8.Top -= 26;
                }
                // A null default becomes an empty string. That fails TryParse and falls through to
                // radioButton9, with the current year and the first unit selected.
                string dateStr = (DataType.DefaultValue == null) ? "" : DataType.DefaultValue.ToString();
                DateTime dateTime = DateTime.Now;
                // A stored value that parses as a date came from the custom path; anything else is
                // treated as a preset method name.
                bool datesuccess = DateTime.TryParse(dateStr, out dateTime);
                if (!datesuccess)
                {
                    // EndsWith is used rather than Contains because GetLastYearFirstQuarter and
                    // the other last-year names also contain GetLastYear; the remaining names
                    // differ enough for Contains.
                    if (dateStr.EndsWith("GetLastYear"))
                    {
                        radioButton1.Checked = true;
                    }
                    else if (dateStr.Contains("GetLatestPhase"))
                    {
                        radioButton2.Checked = true;
                    }
                    // 今年一季报、去年一季报
                    else if (dateStr.Contains("GetThisYearFirstQuarter"))
                    {
                        radioButton3.Checked = true;
                    }
                    else if (dateStr.Contains("GetLastYearFirstQuarter"))
                    {
                        radioButton4.Checked = true;
                    }
                    // 今年中报、去年中报
                    else if (dateStr.Contains("GetThisYearSecondQuarter"))
                    {
                        radioButton5.Checked = true;
                    }
                    else if (dateStr.Contains("GetLastYearSecondQuarter"))
                    {
                        radioButton6.Checked = true;
                    }
                    // 今年三季报、去年三季报
                    else if (dateStr.Contains("GetThisYearThirdQuarter"))
                    {
                        radioButton7.Checked = true;
                    }
                    else if (dateStr.Contains("GetLastYearThirdQuarter"))
                    {
                        radioButton8.Checked = true;
                    }
                    else
                    {
                        // Unrecognized values, including custom and the empty string, select the
                        // custom option.
                        radioButton9.Checked = true;
                    }
                    // With empty arguments, both helpers select index 0: the current year and the
                    // 一季 unit.
                    InitializeComboBoxYear("");
                    InitializeComboBoxYear1Unit("");
                }
                else
                {
                    string year = dateTime.ToString("yyyy");
                    string month = dateTime.ToString("MM");
                    radioButton9.Checked = true;
                    // Only quarter-end months set a unit name. For any other month the unit text
                    // is left unchanged; InitializeComboBoxYear1Unit then selects the item whose
                    // text matches it, or index 0 if the text is empty.
                    switch (month)
                    {
                        case "03":
                            comboBoxYear1Unit.Text = "一季";
                            break;
                        case "06":
                            comboBoxYear1Unit.Text = "中报";
                            break;
                        case "09":
                            comboBoxYear1Unit.Text = "三季";
                            break;
                        case "12":
                            if (isBlock)
                            {
                                comboBoxYear1Unit.Text = "年度";
                            }
                            else
                            {
                                comboBoxYear1Unit.Text = "年报";
                            }
                            break;
                    }
                    // Example: 2009-12-31 gives year 2009 and month 12, so the year combo selects
                    // 2009 and the unit becomes 年报, or 年度 when isBlock is set.
                    InitializeComboBoxYear(year);
                    InitializeComboBoxYear1Unit(comboBoxYear1Unit.Text);
                }

            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, which can leave the controls partly
                // initialized.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Appends years from the current year down to 1990 inclusive to all three year combos,
        /// newest first, so index 0 is this year and a higher index is an earlier year; in 2024
        /// that is 35 items. Each call appends again without clearing the lists.
        /// </summary>
        private void InitializeComBoxYear()
        {
            DateTime date = DateTime.Today;
            DateTime endDate = new DateTime(1990, 1, 1);
            while (true)
            {
                if (date.Year >= endDate.Year)
                {
                    comboBoxYear1.Items.Add(date.Year);
                    comboBoxYearBegin.Items.Add(date.Year);
                    comboBoxYearEnd.Items.Add(date.Year);
                    date = date.AddYears(-1);
                }
                else
                {
                    break;
                }
            }
        }

        private void InitializeComboBoxYear(string year)
        {
            // Each branch fills the combos once. A year outside 1990 to now finds no match and
            // leaves comboBoxYear1 unselected.
            if (year != "")
            {
                InitializeComBoxYear();
                for (int i = 0; i < comboBoxYear1.Items.Count; i++) 
                {
                    if (comboBoxYear1.Items[i].ToString() == year)
                    {
                        comboBoxYear1.SelectedIndex = i;
                    }
                }
            }
            else
            {
                InitializeComBoxYear();
                comboBoxYear1.SelectedIndex = 0;
            }
            // Through April the range ends at last year (index 1); later in the year it ends at
            // this year (index 0). Setting the end first fires
            // comboBoxYearEnd_SelectedIndexChanged, which raises the begin index to match before
            // the begin is set below.
            int monthOfNow = System.DateTime.Now.Month;
            //年至年默认年至年由去年度开始
            if (monthOfNow > 4)
                comboBoxYearEnd.SelectedIndex = 0;
            else
                comboBoxYearEnd.SelectedIndex = 1;

            // The begin year sits three entries later in the list, which is an earlier year. In
            // June 2024 the range is 2021 to 2024, and in March 2024 it is 2020 to 2023. If the
            // list is too short, the begin falls back to index 0.
            int beginSelectIndex = comboBoxYearEnd.SelectedIndex + 3;            
            if (comboBoxYearBegin.Items != null && comboBoxYearBegin.Items.Count > beginSelectIndex)
                comboBoxYearBegin.SelectedIndex = beginSelectIndex;//最近3年
            else
                comboBoxYearBegin.SelectedIndex = 0;
        }

        /// <summary>
        /// The Value suffixes are appended to a four-digit year in ReportDateParaFrm_ChengedEvent
        /// to form a quarter-end date string. Only the annual item's name depends on isBlock, and
        /// each call appends four more items.
        /// </summary>
        private void InitializeComboBoxYear1Unit()
        {
            YearUnit oneSeason = new YearUnit();
            oneSeason.Name = "一季";
            oneSeason.Value = "-03-31";
            comboBoxYear1Unit.Items.Add(oneSeason);

            YearUnit middleSeason = new YearUnit();
            middleSeason.Name = "中报";
            middleSeason.Value = "-06-30";
            comboBoxYear1Unit.Items.Add(middleSeason);

            YearUnit threeSeason = new YearUnit();
            threeSeason.Name = "三季";
            threeSeason.Value = "-09-30";
            comboBoxYear1Unit.Items.Add(threeSeason);

            YearUnit fourSeason = new YearUnit();
            if (isBlock)
            {
                fourSeason.Name = "年度";
            }
            else
            {
                fourSeason.Name = "年报";
            }
            fourSeason.Value = "-12-31";
            comboBoxYear1Unit.Items.Add(fourSeason);        
        }

        /// <summary>
        /// Selects the item whose ToString equals name. An empty name selects index 0, and an
        /// unmatched name leaves nothing selected.
        /// </summary>
        private void InitializeComboBoxYear1Unit(string name)
        {
            if (name != "")
            {
                InitializeComboBoxYear1Unit();
                for (int i = 0; i < comboBoxYear1Unit.Items.Count; i++)
                {
                    if (comboBoxYear1Unit.Items[i].ToString() == name)
                    {
                        comboBoxYear1Unit.SelectedIndex = i;
                    }
                }
            }
            else
            {
                InitializeComboBoxYear1Unit();
                comboBoxYear1Unit.SelectedIndex = 0;
            }
        }
        #endregion

        #region 报告期控件 Enter(第一次初使化)
        /// <summary>
        /// Subscribing after InitializeAllData means the selection changes made while loading do
        /// not run ReportDateParaFrm_ChengedEvent, so the reload does not rewrite the stored value.
        /// </summary>
        private void ReportDateParaFrm_Load(object sender, EventArgs e)
        {
            InitializeAllData();
            ChengedEvent += new EventHandler(ReportDateParaFrm_ChengedEvent);
        }
        #endregion
        #endregion

        #region 报告期需要的验证
        /// <summary>
        /// Shared by comboBoxYear1 and both range combos, but it checks only in custom or
        /// multi-period mode. The pattern needs exactly four digits with a non-zero first digit:
        /// 2010 passes, while 0999 and 201 fail. Setting Cancel keeps focus in the combo. The error
        /// goes on pnlYear1 whenever radioButton9 is checked, even when a range combo failed.
        /// </summary>
        private void comboBoxYear1_Validating(object sender, CancelEventArgs e)
        {
            ComboBox cboEdit = (ComboBox)sender;
            if (radioButton9.Checked || chMulti.Checked)
            {
                Regex r = new Regex("^[1-9][0-9]{3}$");
                if (!r.IsMatch(cboEdit.Text.Trim()))
                {
                    e.Cancel = true;
                    if (radioButton9.Checked)
                    {
                        errorProvider.SetError(pnlYear1, "请输入四位年度，例如：2010");
                    }
                    else
                    {
                        errorProvider.SetError(pnlCompoundOption, "请输入四位年度，例如：2010");
                    }
                }
                else
                {
                    if (radioButton9.Checked)
                    {
                        errorProvider.SetError(pnlYear1, null);
                    }
                    else
                    {
                        errorProvider.SetError(pnlCompoundOption, null);
                    }
                }
            }
        }
        #endregion

        #region Event
        #region RadiButton
        private void radioButton_Click(object sender, EventArgs e)
        {
            // Passes the clicked radio button as sender, so its Tag is used when chMulti is
            // checked; otherwise the handler finds the checked button itself.
            if (_chengedEvent != null)
                _chengedEvent(sender, e);
        }
        #endregion

        #region radioButton Cheaked
        /// <summary>
        /// Bound to both the year and unit combos. radioButton9 is sent so the custom branch
        /// applies, and because it has no Tag the preset step is skipped.
        /// </summary>
        private void comboBoxYear1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_chengedEvent != null)
                _chengedEvent(radioButton9, e);
        }

        private void comboBoxYearBegin_SelectedIndexChanged(object sender, EventArgs e)
        {
            //年至年自动向前调整
            if (comboBoxYearBegin.SelectedIndex < comboBoxYearEnd.SelectedIndex)
            {
                comboBoxYearEnd.SelectedIndex = comboBoxYearBegin.SelectedIndex;
            }
            else
            {
                if (_chengedEvent != null)
                    _chengedEvent(chMulti, e);
            }
        }

        private void comboBoxYearEnd_SelectedIndexChanged(object sender, EventArgs e)
        {
            //年至年自动调整
            if (comboBoxYearEnd.SelectedIndex > comboBoxYearBegin.SelectedIndex)
            {
                comboBoxYearBegin.SelectedIndex = comboBoxYearEnd.SelectedIndex;
            }
            else
            {
                if (_chengedEvent != null)
                    _chengedEvent(chMulti, e);
            }
        }

        /// <summary>
        /// The season handlers send chMulti so the handler rebuilds the ReportDateItem. With
        /// chMulti unchecked, they only recompute the single-period value.
        /// </summary>
        private void cbSeason1_CheckedChanged(object sender, EventArgs e)
        {
            if (_chengedEvent != null)
                _chengedEvent(chMulti, e);
        }

        private void cbSeason2_CheckedChanged(object sender, EventArgs e)
        {
            if (_chengedEvent != null)
                _chengedEvent(chMulti, e);
        }

        private void cbSeason3_CheckedChanged(object sender, EventArgs e)
        {
            if (_chengedEvent != null)
                _chengedEvent(chMulti, e);
        }

        private void cbSeason4_CheckedChanged(object sender, EventArgs e)
        {
            if (_chengedEvent != null)
                _chengedEvent(chMulti, e);
        }

        /// <summary>
        /// Handles chMulti. Checking it darkens all range labels and season boxes; unchecking greys
        /// only the two range labels. pnlCompoundOption itself is enabled or disabled in the shared
        /// handler.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (chMulti.Checked)
            {
                emLabelControl2.ForeColor = System.Drawing.Color.Black;
                label1.ForeColor = System.Drawing.Color.Black;
                emLabelControl3.ForeColor = System.Drawing.Color.Black;

                cbSeason1.ForeColor = System.Drawing.Color.Black;
                cbSeason2.ForeColor = System.Drawing.Color.Black;
                cbSeason3.ForeColor = System.Drawing.Color.Black;
                cbSeason4.ForeColor = System.Drawing.Color.Black;
            }
            else
            {
                emLabelControl2.ForeColor = System.Drawing.Color.Gray;
                emLabelControl3.ForeColor = System.Drawing.Color.Gray;
            }
            
            if (_chengedEvent != null)
            {
                _chengedEvent(sender, e);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Clicking either custom combo selects radioButton9, so the entered year and unit become
        /// the active choice.
        /// </summary>
        private void comboBoxYear1_Click(object sender, EventArgs e)
        {
            if (!radioButton9.Checked)
                radioButton9.Checked = true;
        }

        private void comboBoxYear1Unit_Click(object sender, EventArgs e)
        {
            if (!radioButton9.Checked)
                radioButton9.Checked = true;
        }

        #region

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The components container owns errorProvider, so disposing it releases the provider along
        /// with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.comboBoxYearEnd = new System.Windows.Forms.ComboBox();
            this.comboBoxYearBegin = new System.Windows.Forms.ComboBox();
            this.comboBoxYear1Unit = new System.Windows.Forms.ComboBox();
            this.comboBoxYear1 = new System.Windows.Forms.ComboBox();
            this.emLabelControl3 = new System.Windows.Forms.Label();
            this.emLabelControl2 = new System.Windows.Forms.Label();
            this.emLabelControl1 = new System.Windows.Forms.Label();
            this.components = new System.ComponentModel.Container();
            this.emPanelControl1 = new System.Windows.Forms.Panel();
            this.pnlRight = new System.Windows.Forms.Panel();
            this.chMulti = new System.Windows.Forms.CheckBox();
            this.pnlCompoundOption = new System.Windows.Forms.Panel();
            this.cbSeason4 = new System.Windows.Forms.CheckBox();
            this.cbSeason3 = new System.Windows.Forms.CheckBox();
            this.cbSeason2 = new System.Windows.Forms.CheckBox();
            this.cbSeason1 = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.emPanelControl2 = new System.Windows.Forms.Panel();
            this.pnlYear1 = new System.Windows.Forms.Panel();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton9 = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioButton8 = new System.Windows.Forms.RadioButton();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.radioButton7 = new System.Windows.Forms.RadioButton();
            this.radioButton5 = new System.Windows.Forms.RadioButton();
            this.radioButton6 = new System.Windows.Forms.RadioButton();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.emPanelControl1.SuspendLayout();
            this.pnlRight.SuspendLayout();
            this.pnlCompoundOption.SuspendLayout();
            this.emPanelControl2.SuspendLayout();
            this.pnlYear1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // emPanelControl1
            // 
            this.emPanelControl1.Controls.Add(this.pnlRight);
            this.emPanelControl1.Controls.Add(this.emPanelControl2);
            this.emPanelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.emPanelControl1.Location = new System.Drawing.Point(0, 0);
            this.emPanelControl1.Name = "emPanelControl1";
            this.emPanelControl1.Size = new System.Drawing.Size(441, 234);
            this.emPanelControl1.TabIndex = 0;
            // 
            // pnlRight
            // 
            this.pnlRight.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlRight.Controls.Add(this.chMulti);
            this.pnlRight.Controls.Add(this.pnlCompoundOption);
            this.pnlRight.Location = new System.Drawing.Point(5, 158);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Padding = new System.Windows.Forms.Padding(6);
            this.pnlRight.Size = new System.Drawing.Size(432, 73);
            this.pnlRight.TabIndex = 1;
            // 
            // chMulti
            // 
            this.chMulti.AutoSize = true;
            this.chMulti.Location = new System.Drawing.Point(9, 29);
            this.chMulti.Name = "chMulti";
            this.chMulti.Size = new System.Drawing.Size(96, 16);
            this.chMulti.TabIndex = 17;
            this.chMulti.Text = "使用多报告期";
            this.chMulti.UseVisualStyleBackColor = true;
            this.chMulti.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // pnlCompoundOption
            // 
            this.pnlCompoundOption.Controls.Add(this.comboBoxYearEnd);
            this.pnlCompoundOption.Controls.Add(this.emLabelControl3);
            this.pnlCompoundOption.Controls.Add(this.comboBoxYearBegin);
            this.pnlCompoundOption.Controls.Add(this.emLabelControl2);
            this.pnlCompoundOption.Controls.Add(this.cbSeason4);
            this.pnlCompoundOption.Controls.Add(this.cbSeason3);
            this.pnlCompoundOption.Controls.Add(this.cbSeason2);
            this.pnlCompoundOption.Controls.Add(this.cbSeason1);
            this.pnlCompoundOption.Controls.Add(this.label1);
            this.pnlCompoundOption.Enabled = false;
            this.pnlCompoundOption.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.pnlCompoundOption.ForeColor = System.Drawing.SystemColors.GrayText;
            this.pnlCompoundOption.Location = new System.Drawing.Point(119, 7);
            this.pnlCompoundOption.Name = "pnlCompoundOption";
            this.pnlCompoundOption.Size = new System.Drawing.Size(304, 61);
            this.pnlCompoundOption.TabIndex = 16;
            // 
            // comboBoxYearEnd
            // 
            this.comboBoxYearEnd.Location = new System.Drawing.Point(196, 3);
            this.comboBoxYearEnd.Name = "comboBoxYearEnd";
            this.comboBoxYearEnd.Size = new System.Drawing.Size(98, 21);
            this.comboBoxYearEnd.TabIndex = 21;
            this.comboBoxYearEnd.SelectedIndexChanged += new System.EventHandler(this.comboBoxYearEnd_SelectedIndexChanged);
            this.comboBoxYearEnd.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxYear1_Validating);
            // 
            // emLabelControl3
            // 
            this.emLabelControl3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.emLabelControl3.AutoSize = true;
            this.emLabelControl3.Location = new System.Drawing.Point(3, 35);
            this.emLabelControl3.Name = "emLabelControl3";
            this.emLabelControl3.Size = new System.Drawing.Size(36, 14);
            this.emLabelControl3.TabIndex = 0;
            this.emLabelControl3.Text = "报告期";
            // 
            // comboBoxYearBegin
            // 
            this.comboBoxYearBegin.Location = new System.Drawing.Point(61, 3);
            this.comboBoxYearBegin.Name = "comboBoxYearBegin";
            this.comboBoxYearBegin.Size = new System.Drawing.Size(96, 21);
            this.comboBoxYearBegin.TabIndex = 20;
            this.comboBoxYearBegin.SelectedIndexChanged += new System.EventHandler(this.comboBoxYearBegin_SelectedIndexChanged);
            this.comboBoxYearBegin.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxYear1_Validating);
            // 
            // emLabelControl2
            // 
            this.emLabelControl2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.emLabelControl2.AutoSize = true;
            this.emLabelControl2.Location = new System.Drawing.Point(3, 6);
            this.emLabelControl2.Name = "emLabelControl2";
            this.emLabelControl2.Size = new System.Drawing.Size(48, 14);
            this.emLabelControl2.TabIndex = 0;
            this.emLabelControl2.Text = "时间范围";
            // 
            // cbSeason4
            // 
            this.cbSeason4.AutoSize = true;
            this.cbSeason4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.cbSeason4.Location = new System.Drawing.Point(239, 34);
            this.cbSeason4.Name = "cbSeason4";
            this.cbSeason4.Size = new System.Drawing.Size(48, 16);
            this.cbSeason4.TabIndex = 19;
            this.cbSeason4.Tag = "";
            this.cbSeason4.Text = "年度";
            this.cbSeason4.UseVisualStyleBackColor = true;
            this.cbSeason4.CheckedChanged += new System.EventHandler(this.cbSeason4_CheckedChanged);
            // 
            // cbSeason3
            // 
            this.cbSeason3.AutoSize = true;
            this.cbSeason3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.cbSeason3.Location = new System.Drawing.Point(182, 34);
            this.cbSeason3.Name = "cbSeason3";
            this.cbSeason3.Size = new System.Drawing.Size(48, 16);
            this.cbSeason3.TabIndex = 18;
            this.cbSeason3.Tag = "";
            this.cbSeason3.Text = "三季";
            this.cbSeason3.UseVisualStyleBackColor = true;
            this.cbSeason3.CheckedChanged += new System.EventHandler(this.cbSeason3_CheckedChanged);
            // 
            // cbSeason2
            // 
            this.cbSeason2.AutoSize = true;
            this.cbSeason2.ForeColor = System.Drawing.SystemColors.GrayText;
            this.cbSeason2.Location = new System.Drawing.Point(119, 34);
            this.cbSeason2.Name = "cbSeason2";
            this.cbSeason2.Size = new System.Drawing.Size(48, 16);
            this.cbSeason2.TabIndex = 17;
            this.cbSeason2.Tag = "";
            this.cbSeason2.Text = "中报";
            this.cbSeason2.UseVisualStyleBackColor = true;
            this.cbSeason2.CheckedChanged += new System.EventHandler(this.cbSeason2_CheckedChanged);
            // 
            // cbSeason1
            // 
            this.cbSeason1.AutoSize = true;
            this.cbSeason1.ForeColor = System.Drawing.SystemColors.GrayText;
            this.cbSeason1.Location = new System.Drawing.Point(61, 34);
            this.cbSeason1.Name = "cbSeason1";
            this.cbSeason1.Size = new System.Drawing.Size(48, 16);
            this.cbSeason1.TabIndex = 16;
            this.cbSeason1.Tag = "";
            this.cbSeason1.Text = "一季";
            this.cbSeason1.UseVisualStyleBackColor = true;
            this.cbSeason1.CheckedChanged += new System.EventHandler(this.cbSeason1_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.SystemColors.GrayText;
            this.label1.Location = new System.Drawing.Point(161, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 15;
            this.label1.Text = "年至";
            // 
            // emPanelControl2
            // 
            this.emPanelControl2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.emPanelControl2.Controls.Add(this.pnlYear1);
            this.emPanelControl2.Controls.Add(this.emLabelControl1);
            this.emPanelControl2.Controls.Add(this.radioButton1);
            this.emPanelControl2.Controls.Add(this.radioButton2);
            this.emPanelControl2.Controls.Add(this.radioButton9);
            this.emPanelControl2.Controls.Add(this.radioButton3);
            this.emPanelControl2.Controls.Add(this.radioButton8);
            this.emPanelControl2.Controls.Add(this.radioButton4);
            this.emPanelControl2.Controls.Add(this.radioButton7);
            this.emPanelControl2.Controls.Add(this.radioButton5);
            this.emPanelControl2.Controls.Add(this.radioButton6);
            this.emPanelControl2.Location = new System.Drawing.Point(5, 3);
            this.emPanelControl2.Name = "emPanelControl2";
            this.emPanelControl2.Size = new System.Drawing.Size(432, 149);
            this.emPanelControl2.TabIndex = 0;
            // 
            // pnlYear1
            // 
            this.pnlYear1.AutoSize = true;
            this.pnlYear1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlYear1.Controls.Add(this.comboBoxYear1Unit);
            this.pnlYear1.Controls.Add(this.comboBoxYear1);
            this.pnlYear1.Location = new System.Drawing.Point(135, 110);
            this.pnlYear1.Name = "pnlYear1";
            this.pnlYear1.Size = new System.Drawing.Size(211, 27);
            this.pnlYear1.TabIndex = 17;
            // 
            // comboBoxYear1Unit
            // 
            this.comboBoxYear1Unit.Location = new System.Drawing.Point(129, 3);
            this.comboBoxYear1Unit.Name = "comboBoxYear1Unit";
            this.comboBoxYear1Unit.Size = new System.Drawing.Size(79, 21);
            this.comboBoxYear1Unit.TabIndex = 12;
            this.comboBoxYear1Unit.SelectedIndexChanged += new System.EventHandler(this.comboBoxYear1_SelectedIndexChanged);
            this.comboBoxYear1Unit.Click += new System.EventHandler(this.comboBoxYear1Unit_Click);
            // 
            // comboBoxYear1
            // 
            this.comboBoxYear1.Location = new System.Drawing.Point(4, 3);
            this.comboBoxYear1.Name = "comboBoxYear1";
            this.comboBoxYear1.Size = new System.Drawing.Size(120, 21);
            this.comboBoxYear1.TabIndex = 11;
            this.comboBoxYear1.SelectedIndexChanged += new System.EventHandler(this.comboBoxYear1_SelectedIndexChanged);
            this.comboBoxYear1.Click += new System.EventHandler(this.comboBoxYear1_Click);
            this.comboBoxYear1.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxYear1_Validating);
            // 
            // emLabelControl1
            // 
            this.emLabelControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.emLabelControl1.AutoSize = true;
            this.emLabelControl1.Location = new System.Drawing.Point(43, 66);
            this.emLabelControl1.Name = "emLabelControl1";
            this.emLabelControl1.Size = new System.Drawing.Size(36, 14);
            this.emLabelControl1.TabIndex = 0;
            this.emLabelControl1.Text = "报告期";
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(119, 13);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(71, 16);
            this.radioButton1.TabIndex = 1;
            this.radioButton1.TabStop = true;
            this.radioButton1.Tag = "GetLastYear";
            this.radioButton1.Text = "去年年报";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.Click += new System.EventHandler(this.radioButton_Click);
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(271, 13);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(113, 16);
            this.radioButton2.TabIndex = 1;
            this.radioButton2.TabStop = true;
            this.radioButton2.Tag = "GetLatestPhase";
            this.radioButton2.Text = "最新一期（MRQ）";
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.Click += new System.EventHandler(this.radioButton_Click);
            // 
            // radioButton9
            // 
            this.radioButton9.AutoSize = true;
            this.radioButton9.Location = new System.Drawing.Point(119, 116);
            this.radioButton9.Name = "radioButton9";
            this.radioButton9.Size = new System.Drawing.Size(14, 13);
            this.radioButton9.TabIndex = 9;
            this.radioButton9.TabStop = true;
            this.radioButton9.UseVisualStyleBackColor = true;
            this.radioButton9.Click += new System.EventHandler(this.radioButton_Click);
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.Location = new System.Drawing.Point(119, 39);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(71, 16);
            this.radioButton3.TabIndex = 2;
            this.radioButton3.TabStop = true;
            this.radioButton3.Tag = "GetThisYearFirstQuarter";
            this.radioButton3.Text = "今年一季";
            this.radioButton3.UseVisualStyleBackColor = true;
            this.radioButton3.Click += new System.EventHandler(this.radioButton_Click);
            // 
            // radioButton8
            // 
            this.radioButton8.AutoSize = true;
            this.radioButton8.Location = new System.Drawing.Point(271, 86);
            this.radioButton8.Name = "radioButton8";
            this.radioButton8.Size = new System.Drawing.Size(71, 16);
            this.radioButton8.TabIndex = 7;
            this.radioButton8.TabStop = true;
            this.radioButton8.Tag = "GetLastYearThirdQuarter";
            this.radioButton8.Text = "去年三季";
            this.radioButton8.UseVisualStyleBackColor = true;
            this.radioButton8.Click += new System.EventHandler(this.radioButton_Click);
            // 
            // radioButton4
            // 
            this.radioButton4.AutoSize = true;
            this.radioButton4.Location = new System.Drawing.Point(271, 39);
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.Size = new System.Drawing.Size(71, 16);
            this.radioButton4.TabIndex = 3;
            this.radioButton4.TabStop = true;
            this.radioButton4.Tag = "GetLastYearFirstQuarter";
            this.radioButton4.Text = "去年一季";
            this.radioButton4.UseVisualStyleBackColor = true;
            this.radioButton4.Click += new System.EventHandler(this.radioButton_Click);
            // 
            // radioButton7
            // 
            this.radioButton7.AutoSize = true;
            this.radioButton7.Location = new System.Drawing.Point(119, 86);
            this.radioButton7.Name = "radioButton7";
            this.radioButton7.Size = new System.Drawing.Size(71, 16);
            this.radioButton7.TabIndex = 6;
            this.radioButton7.TabStop = true;
            this.radioButton7.Tag = "GetThisYearThirdQuarter";
            this.radioButton7.Text = "今年三季";
            this.radioButton7.UseVisualStyleBackColor = true;
            this.radioButton7.Click += new System.EventHandler(this.radioButton_Click);
            // 
            // radioButton5
            // 
            this.radioButton5.AutoSize = true;
            this.radioButton5.Location = new System.Drawing.Point(119, 64);
            this.radioButton5.Name = "radioButton5";
            this.radioButton5.Size = new System.Drawing.Size(71, 16);
            this.radioButton5.TabIndex = 4;
            this.radioButton5.TabStop = true;
            this.radioButton5.Tag = "GetThisYearSecondQuarter";
            this.radioButton5.Text = "今年中报";
            this.radioButton5.UseVisualStyleBackColor = true;
            this.radioButton5.Click += new System.EventHandler(this.radioButton_Click);
            // 
            // radioButton6
            // 
            this.radioButton6.AutoSize = true;
            this.radioButton6.Location = new System.Drawing.Point(271, 64);
            this.radioButton6.Name = "radioButton6";
            this.radioButton6.Size = new System.Drawing.Size(71, 16);
            this.radioButton6.TabIndex = 5;
            this.radioButton6.TabStop = true;
            this.radioButton6.Tag = "GetLastYearSecondQuarter";
            this.radioButton6.Text = "去年中报";
            this.radioButton6.UseVisualStyleBackColor = true;
            this.radioButton6.Click += new System.EventHandler(this.radioButton_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // ReportDateParaFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.emPanelControl1);
            this.DoubleBuffered = true;
            this.Name = "ReportDateParaFrm";
            this.Size = new System.Drawing.Size(441, 234);
            this.Load += new System.EventHandler(this.ReportDateParaFrm_Load);
            this.emPanelControl1.ResumeLayout(false);
            this.pnlRight.ResumeLayout(false);
            this.pnlRight.PerformLayout();
            this.pnlCompoundOption.ResumeLayout(false);
            this.pnlCompoundOption.PerformLayout();
            this.emPanelControl2.ResumeLayout(false);
            this.emPanelControl2.PerformLayout();
            this.pnlYear1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        #endregion

        #region Controls
        private System.Windows.Forms.Panel emPanelControl1;
        private System.Windows.Forms.Panel emPanelControl2;
        private System.Windows.Forms.Panel pnlRight;
        private System.Windows.Forms.Panel pnlYear1;
        private System.Windows.Forms.ComboBox comboBoxYear1Unit;
        private System.Windows.Forms.ComboBox comboBoxYear1;
        private System.Windows.Forms.ComboBox comboBoxYearEnd;
        private System.Windows.Forms.ComboBox comboBoxYearBegin;
        private System.Windows.Forms.Label emLabelControl3;
        private System.Windows.Forms.Label emLabelControl2;
        private System.Windows.Forms.Label emLabelControl1;
        private System.Windows.Forms.Panel pnlCompoundOption;
        private System.Windows.Forms.CheckBox cbSeason4;
        private System.Windows.Forms.CheckBox cbSeason3;
        private System.Windows.Forms.CheckBox cbSeason2;
        private System.Windows.Forms.CheckBox cbSeason1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton radioButton9;
        private System.Windows.Forms.RadioButton radioButton8;
        private System.Windows.Forms.RadioButton radioButton7;
        private System.Windows.Forms.RadioButton radioButton6;
        private System.Windows.Forms.RadioButton radioButton5;
        private System.Windows.Forms.RadioButton radioButton4;
        private System.Windows.Forms.RadioButton radioButton3;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.ErrorProvider errorProvider;
        /// <summary>
        /// Unlike the other controls it is protected, so derived classes can read or set the
        /// multi-period option.
        /// </summary>
        protected System.Windows.Forms.CheckBox chMulti;
        #endregion
    }
}
