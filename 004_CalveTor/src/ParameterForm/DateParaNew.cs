/*
 * Provides a cutoff-date parameter control that lets the user choose either a fixed date or a
 * relative choice of one or two years back. The choice is kept in DataType.DefaultValue as a
 * string: a "yyyy-MM-dd" date or one of the two marker constants below. On Load, InitializeAllData
 * reads that string back and restores the matching radio button or picker date. The radio buttons'
 * CheckedChanged handler and the picker's DateTimeChanged handler write the value. InitializeData
 * must run before the control loads. The Disposed handler detaches those handlers and disposes the
 * child controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.Data.Define.CustomIndicator.Entity;
using System.Diagnostics;
using CalveTor.UI.Base;

namespace CalveTor.ParameterForm
{
    /// <summary>
    /// 日期控件
    /// </summary>
    public partial class DateParaNew : BaseUserControl
    {
        /// <summary>
        /// 向前滚动两年数据的标志
        /// </summary>
        public const string BeforeTwoYearDay = "GetBeforeTwoYearDay";
        /// <summary>
        /// 向前滚动一年数据的标志
        /// </summary>
        public const string LastYearDay = "GetLastYearDay";
        #region  Constructors

        public DateParaNew()
        {
            InitializeComponent();
            // The designer location of curButton is replaced so that it sits 6 pixels below the
            // twoYear button, whatever the scaled layout.
            this.curButton.Location = new Point(this.twoYear.Left, this.twoYear.Bottom + 6);
            this.groupBox1.Paint += new PaintEventHandler(CommonControlFun.GroupBox_Paint);
            this.datePickerBox = new UCDate();
            // The picker goes just to the right of curButton and 4 pixels higher, so curButton
            // acts as its radio label.
            datePickerBox.Location = new System.Drawing.Point(this.curButton.Right + 2, this.curButton.Top - 4);
            // The width stays fixed at 140 while the height is DPI-scaled.
            datePickerBox.Size = new System.Drawing.Size(140, DPIHelper.Instance.GetDPIValue(20));

            datePickerBox.TabIndex = 25;
            // The picker starts on today's date until InitializeAllData restores a stored default.
            datePickerBox.DateSelected = System.DateTime.Now.ToString("yyyy-MM-dd");
            datePickerBox.DateTimeChanged += new EventHandler(datePickerBox_DateTimeChanged);
            // The fixed-date mode is selected by default.
            curButton.Checked = true;
            groupBox1.Controls.Add(this.datePickerBox);
            this.Disposed += new EventHandler(DateParaNew_Disposed);
        }

        private void DateParaNew_Disposed(object sender, EventArgs e)
        {
            if (this.datePickerBox != null)
            {
                this.datePickerBox.DateTimeChanged -= new EventHandler(datePickerBox_DateTimeChanged);
                this.datePickerBox.Dispose();
                this.datePickerBox = null;
            }

            if (this.groupBox1 != null)
            {
                this.groupBox1.Paint -= new PaintEventHandler(CommonControlFun.GroupBox_Paint);
                this.groupBox1.Dispose();
                this.groupBox1 = null;
            }

            DisposeRadioButton(twoYear);
            DisposeRadioButton(oneYear);
            DisposeRadioButton(curButton);
        }

        private void DisposeRadioButton(RadioButton radio)
        {
            if (radio != null)
            {
                radio.CheckedChanged -= new EventHandler(this.CheckedChanged);
                radio.Dispose();
                radio = null;
            }
        }

        #endregion
        #region  Methods
        #region  Life cycle management

        /// <summary>
        /// Any date edit stores the picked date and then forces fixed-date mode. Checking curButton
        /// raises CheckedChanged, which writes the same date again.
        /// </summary>
        private void datePickerBox_DateTimeChanged(object sender, EventArgs e)
        {
            this.SetDefaultValue();
            if (!this.curButton.Checked)
                this.curButton.Checked = true;
        }
        #endregion

        #region  Initialization

        /// <summary>
        /// 初始化数据，从外面传入
        /// </summary>
        public override void InitializeData(ParamterObject _objParam)
        {
            if (DataType != null)
            {
                DataType = _objParam;
            }
            // After this step DataType is never null, which later code relies on when it
            // dereferences it.
            if (DataType == null)
            {
                DataType = new ParamterObject();
            }
        }

        /// <summary>
        /// 初始化全部数据
        /// </summary>
        public void InitializeAllData()
        {
            try
            {
                // A null DefaultValue throws here, and the catch below logs it.
                string sdefaultDate = DataType.DefaultValue.ToString();
                reportTime = DateTime.Now;
                // The picker is reset to now and is changed again only when the stored value
                // parses as a date.
                datePickerBox.Value = reportTime;

                // "2023-05-31" parses and is 10 characters long, so it restores a fixed date. The
                // marker strings do not parse, so they fall through to the comparisons below.
                if (DateTime.TryParse(sdefaultDate, out reportTime) && sdefaultDate.Length >= 8)
                {
                    datePickerBox.Value = reportTime;
                    datePickerBox.DateSelected = reportTime.ToString("yyyy-MM-dd");
                }
                else if (sdefaultDate == BeforeTwoYearDay)
                {
                    // Checking twoYear unchecks curButton in the same group box, and
                    // CheckedChanged then writes the marker back.
                    this.twoYear.Checked = true;
                }
                else if (sdefaultDate == LastYearDay)
                {
                    this.oneYear.Checked = true;
                }
                // The title changes to Description only when the parameter has a non-empty Name.
                if (DataType.Name != null && DataType.Name.Length > 0)
                {

                    groupBox1.Text = DataType.Description;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region  Private methods

        /// <summary>
        /// The stored default can only be restored here if InitializeData has already supplied
        /// DataType.
        /// </summary>
        private void EndDateParaFrm_Load(object sender, EventArgs e)
        {
            this.InitializeAllData();
        }

        private void datePickerBox_EditValueChanged(object sender, EventArgs e)
        {
            datePickerBox.Focus();
        }
        /// <summary>
        /// 设置控件显示的名称
        /// </summary>
        /// <param name="name"></param>
        public override void SetLableText(string name)
        {
            // A null or empty name leaves the current title unchanged.
            if (name != null && name.Length > 0)
            {
                groupBox1.Text = name;
            }
        }

        /// <summary>
        /// All three radio buttons share this handler. It fires for both the button being unchecked
        /// and the one being checked, and the result depends only on the final checked state.
        /// </summary>
        private void CheckedChanged(object sender, EventArgs e)
        {
            if (oneYear.Checked)
            {
                DataType.DefaultValue = DateParaNew.LastYearDay;
            }
            else if (twoYear.Checked)
            {
                DataType.DefaultValue = DateParaNew.BeforeTwoYearDay;
            }
            else
            {
                this.SetDefaultValue();
            }
        }

        /// <summary>
        /// Writes the picker date in the "yyyy-MM-dd" form that InitializeAllData parses back.
        /// </summary>
        private  void SetDefaultValue()
        {
            DateTime dt = datePickerBox.Value;
            DataType.DefaultValue = dt.ToString("yyyy-MM-dd");
        }
        #endregion

        #endregion
        #region  Fields
        /// <summary>
        /// Holds the stored default date that InitializeAllData parses.
        /// </summary>
        private DateTime reportTime;
        private UCDate datePickerBox;
        private GroupBox groupBox1;
        private RadioButton twoYear;
        private RadioButton oneYear;
        private RadioButton curButton;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Dispose

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region  Initialize Component

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.twoYear = new System.Windows.Forms.RadioButton();
            this.oneYear = new System.Windows.Forms.RadioButton();
            this.curButton = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.twoYear);
            this.groupBox1.Controls.Add(this.oneYear);
            this.groupBox1.Controls.Add(this.curButton);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(280, 110);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "截止日期";
            // 
            // twoYear
            // 
            this.twoYear.AutoSize = true;
            this.twoYear.Location = new System.Drawing.Point(28, 39);
            this.twoYear.Name = "twoYear";
            this.twoYear.Size = new System.Drawing.Size(53, 16);
            this.twoYear.TabIndex = 42;
            this.twoYear.TabStop = true;
            this.twoYear.Tag = "GetSixMonthDateBeforeClosingDate";
            this.twoYear.Text = "2年前";
            this.twoYear.UseVisualStyleBackColor = true;
            this.twoYear.Font = new Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.twoYear.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // oneYear
            // 
            this.oneYear.AutoSize = true;
            this.oneYear.Location = new System.Drawing.Point(28, 19);
            this.oneYear.Name = "oneYear";
            this.oneYear.Size = new System.Drawing.Size(53, 16);
            this.oneYear.TabIndex = 41;
            this.oneYear.TabStop = true;
            this.oneYear.Tag = "GetThreeMonthDateBeforeClosingDate";
            this.oneYear.Font = new Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.oneYear.Text = "1年前";
            this.oneYear.UseVisualStyleBackColor = true;
            this.oneYear.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // curButton
            // 
            this.curButton.AutoSize = true;
            this.curButton.Location = new System.Drawing.Point(28, 64);
            this.curButton.Name = "curButton";
            this.curButton.Size = new System.Drawing.Size(14, 13);
            this.curButton.Font = new Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.curButton.TabIndex = 40;
            this.curButton.TabStop = true;
            this.curButton.UseVisualStyleBackColor = true;
            this.curButton.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // DateParaNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "DateParaNew";
            this.Size = new System.Drawing.Size(280, 110);
            this.Load += new System.EventHandler(this.EndDateParaFrm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        #endregion

        #endregion
    }}
