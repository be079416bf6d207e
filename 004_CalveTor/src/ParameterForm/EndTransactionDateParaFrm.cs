/*
 * Edits a cut-off trading date parameter and keeps it in DataType.DefaultValue in one of two
 * forms: a DateTime at midnight taken from the date box, or a keyword string taken from the Tag of
 * one of six preset radio buttons. The constructor builds the controls and collects the preset
 * buttons into endRbs. The Load event then calls InitializeAllData, which restores the radio
 * choice and the date from the stored value. After that, radioButton_CheckedChanged and
 * endDatePickerBox_EditValueChanged write each user change back into DataType and into
 * endDefaultValue.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.Data.Define.CustomIndicator.Entity;
using System.Collections.Generic;

namespace CalveTor.ParameterForm
{
    public partial class EndTransactionDateParaFrm : BaseUserControl
    {
        /// <summary>
        /// Text form of the current choice, either yyyy-MM-dd from the date box or a preset's Tag
        /// keyword; it stays null until a handler sets it.
        /// </summary>
        private string endDefaultValue;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Holds the six preset buttons whose Tag keywords are matched against a stored value;
        /// radioButton9, the date option, has no Tag and is left out.
        /// </summary>
        private List<RadioButton> endRbs = new List<RadioButton>();

        public EndTransactionDateParaFrm()
        {
            this.InitializeComponent();

            this.init();
            this.endDatePickerBox.Value = DateTime.Now;
        }

        /// <summary>
        /// Falls back lazily to today's date as yyyy-MM-dd text when no handler has set a value
        /// yet.
        /// </summary>
        public string EndDefaultValue
        {
            get
            {
                if (this.endDefaultValue == null)
                {
                    this.endDefaultValue = DateTime.Now.ToString("yyyy-MM-dd");
                }
                return this.endDefaultValue;
            }
        }

        private void init()
        {
            this.endRbs.AddRange(new RadioButton[] { this.radioButton6, this.radioButton5, this.radioButton4, this.radioButton3, this.radioButton2, this.radioButton1 });
        }

        /// <summary>
        /// DataType is replaced by the argument only when one is already set; if DataType is still
        /// null afterwards, an empty ParamterObject is created, so it is non-null on return.
        /// </summary>
        public override void InitializeData(ParamterObject _objParam)
        {
            if (this.DataType != null)
            {
                this.DataType = _objParam;
            }

            if (this.DataType == null)
            {
                this.DataType = new ParamterObject();
            }

        }

        /// <summary>
        /// Restores the controls from DataType.DefaultValue. Text that parses as a date selects the
        /// date option, so a stored midnight DateTime round-trips through ToString and TryParse.
        /// Any other text is compared with each preset's Tag, so "GetLastWeekEndDate" checks
        /// radioButton5, and text matching no Tag leaves every button as it was. A null value falls
        /// back to today with the date option. Any exception is logged and not rethrown.
        /// </summary>
        public void InitializeAllData()
        {

            try
            {
                string endDefaultValue = this.DataType.DefaultValue == null ? null : this.DataType.DefaultValue.ToString();
                if (endDefaultValue != null)
                {
                    DateTime newEndDate = DateTime.Now;
                    bool endIsDate = DateTime.TryParse(endDefaultValue, out newEndDate);
                    if (endIsDate)
                    {
                        this.endDatePickerBox.Value = newEndDate;
                        this.radioButton9.Checked = true;
                    }
                    else
                    {
                        for (int index = 0; index < endRbs.Count; index++)
                        {
                            if (endRbs[index].Tag != null && endRbs[index].Tag.ToString() == endDefaultValue)
                            {
                                this.endRbs[index].Checked = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    this.endDatePickerBox.Value = DateTime.Now;
                    this.radioButton9.Checked = true;

                }
            }
            catch (Exception exp)
            {

                LogUtility.LogTableMessage("数据中心：" + exp.Message + exp.StackTrace);
            }

        }

        private void EndTransactionDateParaFrm_Load(object sender, EventArgs e)
        {
            this.InitializeAllData();
        }

        /// <summary>
        /// CheckedChanged fires when a button is cleared as well as when it is checked, and this
        /// handler does not test Checked. The date option stores the picker's date cut to midnight,
        /// while a preset stores its Tag string, read back through EndDefaultValue.
        /// </summary>
        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (sender is RadioButton)
            {
                if (sender == this.radioButton9)
                {
                    RadioButton rb = sender as RadioButton;
                    this.endDefaultValue = this.endDatePickerBox.Value.ToString("yyyy-MM-dd");
                    this.DataType.DefaultValue = new DateTime(this.endDatePickerBox.Value.Year, this.endDatePickerBox.Value.Month, this.endDatePickerBox.Value.Day, 0, 0, 0);

                }
                else
                {
                    if (endRbs.Contains(sender as RadioButton))
                    {
                        this.endDefaultValue = (sender as RadioButton).Tag.ToString();
                        DataType.DefaultValue = this.EndDefaultValue;
                    }
                }
            }

            SetOkButtonFocus(); 
        }

        /// <summary>
        /// Any date edit switches to the date option first. Checking it runs
        /// radioButton_CheckedChanged, and the block below stores the same midnight date again when
        /// the option was already checked.
        /// </summary>
        private void endDatePickerBox_EditValueChanged(object sender, EventArgs e)
        {
            if (!this.radioButton9.Checked)
                this.radioButton9.Checked = true;
            if (this.radioButton9.Checked)
            {
                this.endDefaultValue = this.endDatePickerBox.Value.ToString("yyyy-MM-dd");
                this.DataType.DefaultValue = new DateTime(this.endDatePickerBox.Value.Year, this.endDatePickerBox.Value.Month, this.endDatePickerBox.Value.Day, 0, 0, 0);
            }
            this.endDatePickerBox.Focus();
        }

        #region 组件设计器生成的代码

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Tag strings set here are the keywords stored as DefaultValue and matched in
        /// InitializeAllData, and every radio button and the date picker are wired to the two
        /// handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.endDatePickerBox = new System.Windows.Forms.DateTimePicker();
            this.radioButton9 = new System.Windows.Forms.RadioButton();
            this.radioButton6 = new System.Windows.Forms.RadioButton();
            this.radioButton5 = new System.Windows.Forms.RadioButton();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.emLabelControl1 = new System.Windows.Forms.Label();
            this.emPanelControl1 = new System.Windows.Forms.Panel();
            this.emPanelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // endDatePickerBox
            // 
            this.endDatePickerBox.Location = new System.Drawing.Point(212, 107);
            this.endDatePickerBox.Name = "endDatePickerBox";
            this.endDatePickerBox.Format = DateTimePickerFormat.Custom;
            this.endDatePickerBox.CustomFormat = "yyyy-MM-dd";
            this.endDatePickerBox.Size = new System.Drawing.Size(213, 21);
            this.endDatePickerBox.TabIndex = 25;
            this.endDatePickerBox.ValueChanged += new System.EventHandler(this.endDatePickerBox_EditValueChanged);
            // 
            // radioButton9
            // 
            this.radioButton9.AutoSize = true;
            this.radioButton9.Location = new System.Drawing.Point(189, 110);
            this.radioButton9.Name = "radioButton9";
            this.radioButton9.Size = new System.Drawing.Size(14, 13);
            this.radioButton9.TabIndex = 9;
            this.radioButton9.TabStop = true;
            this.radioButton9.UseVisualStyleBackColor = true;
            this.radioButton9.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButton6
            // 
            this.radioButton6.AutoSize = true;
            this.radioButton6.Location = new System.Drawing.Point(332, 78);
            this.radioButton6.Name = "radioButton6";
            this.radioButton6.Size = new System.Drawing.Size(71, 16);
            this.radioButton6.TabIndex = 5;
            this.radioButton6.TabStop = true;
            this.radioButton6.Tag = "GetLastFirstHalfYearStartDate";
            this.radioButton6.Text = "上半年末";
            this.radioButton6.UseVisualStyleBackColor = true;
            this.radioButton6.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButton5
            // 
            this.radioButton5.AutoSize = true;
            this.radioButton5.Location = new System.Drawing.Point(189, 78);
            this.radioButton5.Name = "radioButton5";
            this.radioButton5.Size = new System.Drawing.Size(59, 16);
            this.radioButton5.TabIndex = 4;
            this.radioButton5.TabStop = true;
            this.radioButton5.Tag = "GetLastWeekEndDate";
            this.radioButton5.Text = "上周末";
            this.radioButton5.UseVisualStyleBackColor = true;
            this.radioButton5.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButton4
            // 
            this.radioButton4.AutoSize = true;
            this.radioButton4.Location = new System.Drawing.Point(332, 48);
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.Size = new System.Drawing.Size(59, 16);
            this.radioButton4.TabIndex = 3;
            this.radioButton4.TabStop = true;
            this.radioButton4.Tag = "GetLastYearEndDate";
            this.radioButton4.Text = "上年末";
            this.radioButton4.UseVisualStyleBackColor = true;
            this.radioButton4.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.Location = new System.Drawing.Point(189, 48);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(83, 16);
            this.radioButton3.TabIndex = 2;
            this.radioButton3.TabStop = true;
            this.radioButton3.Tag = "GetLastTradingDate";
            this.radioButton3.Text = "前一交易日";
            this.radioButton3.UseVisualStyleBackColor = true;
            this.radioButton3.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(332, 18);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(59, 16);
            this.radioButton2.TabIndex = 1;
            this.radioButton2.TabStop = true;
            this.radioButton2.Tag = "GetLastMonthEndDate";
            this.radioButton2.Text = "上月末";
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(189, 18);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(47, 16);
            this.radioButton1.TabIndex = 1;
            this.radioButton1.TabStop = true;
            this.radioButton1.Tag = "GetLastestClosingDate";
            this.radioButton1.Text = "最新";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // emLabelControl1
            // 
            this.emLabelControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.emLabelControl1.AutoSize = true;
            this.emLabelControl1.Location = new System.Drawing.Point(48, 63);
            this.emLabelControl1.Name = "emLabelControl1";
            this.emLabelControl1.Size = new System.Drawing.Size(72, 14);
            this.emLabelControl1.TabIndex = 0;
            this.emLabelControl1.Text = "截止交易日期";
            // 
            // emPanelControl1
            // 
            this.emPanelControl1.Controls.Add(this.endDatePickerBox);
            this.emPanelControl1.Controls.Add(this.radioButton9);
            this.emPanelControl1.Controls.Add(this.emLabelControl1);
            this.emPanelControl1.Controls.Add(this.radioButton6);
            this.emPanelControl1.Controls.Add(this.radioButton1);
            this.emPanelControl1.Controls.Add(this.radioButton5);
            this.emPanelControl1.Controls.Add(this.radioButton2);
            this.emPanelControl1.Controls.Add(this.radioButton4);
            this.emPanelControl1.Controls.Add(this.radioButton3);
            this.emPanelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.emPanelControl1.Location = new System.Drawing.Point(0, 0);
            this.emPanelControl1.Name = "emPanelControl1";
            this.emPanelControl1.Size = new System.Drawing.Size(528, 142);
            this.emPanelControl1.TabIndex = 4;
            // 
            // EndTransactionDateParaFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.emPanelControl1);
            this.Name = "EndTransactionDateParaFrm";
            this.Size = new System.Drawing.Size(528, 142);
            this.Load += new EventHandler(this.EndTransactionDateParaFrm_Load);
            this.emPanelControl1.ResumeLayout(false);
            this.emPanelControl1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
