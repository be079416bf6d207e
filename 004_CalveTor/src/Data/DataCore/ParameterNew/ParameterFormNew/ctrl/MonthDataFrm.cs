/*
 * Edits a month parameter: the month shown in datePickerBox, a month-only picker added in the
 * constructor, is saved to DataType.DefaultValue as a "yyyy-MM" string. Of the radio buttons, only
 * rbDateSelected is visible. Every button's CheckedChanged goes to rbNew_CheckedChanged, which
 * ignores the sender and its Tag and reads only the picker. InitializeData turns a stored value (a
 * relative "M" or "BM" month count, or an absolute date) into a picker date and selects
 * rbDateSelected.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalveTor;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Entity;
using CalveTor.UI.Base;
using CalveTor.ParameterForm;

namespace CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl
{
    public class MonthDataFrm : BaseUserControl
    {
        private UCDate datePickerBox;
        private GroupBox gb1;
        private RadioButton rbOneYear;
        private RadioButton rbThreeYear;
        private RadioButton rbSix;
        private RadioButton rbTwoYear;
        private Label label1;
        private RadioButton rbPre;
        private RadioButton rbFour;
        private RadioButton rbOne;
        private RadioButton rbTwo;
        private RadioButton rbThree;
        private RadioButton rbDateSelected;
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.gb1 = new System.Windows.Forms.GroupBox();
            this.rbOneYear = new System.Windows.Forms.RadioButton();
            this.rbThreeYear = new System.Windows.Forms.RadioButton();
            this.rbSix = new System.Windows.Forms.RadioButton();
            this.rbTwoYear = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.rbPre = new System.Windows.Forms.RadioButton();
            this.rbFour = new System.Windows.Forms.RadioButton();
            this.rbOne = new System.Windows.Forms.RadioButton();
            this.rbTwo = new System.Windows.Forms.RadioButton();
            this.rbThree = new System.Windows.Forms.RadioButton();
            this.rbDateSelected = new System.Windows.Forms.RadioButton();
            this.gb1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gb1
            // 
            this.gb1.Controls.Add(this.rbOneYear);
            this.gb1.Controls.Add(this.rbThreeYear);
            this.gb1.Controls.Add(this.rbSix);
            this.gb1.Controls.Add(this.rbTwoYear);
            this.gb1.Controls.Add(this.label1);
            this.gb1.Controls.Add(this.rbPre);
            this.gb1.Controls.Add(this.rbFour);
            this.gb1.Controls.Add(this.rbOne);
            this.gb1.Controls.Add(this.rbTwo);
            this.gb1.Controls.Add(this.rbThree);
            this.gb1.Controls.Add(this.rbDateSelected);
            this.gb1.Location = new System.Drawing.Point(0, 0);
            this.gb1.Name = "gb1";
            this.gb1.Size = new System.Drawing.Size(298, 50);
            this.gb1.TabIndex = 8;
            this.gb1.TabStop = false;
            this.gb1.Text = "月份";
            // 
            // rbOneYear
            // 
            this.rbOneYear.AutoSize = true;
            this.rbOneYear.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbOneYear.Location = new System.Drawing.Point(28, 67);
            this.rbOneYear.Name = "rbOneYear";
            this.rbOneYear.Size = new System.Drawing.Size(61, 23);
            this.rbOneYear.TabIndex = 38;
            this.rbOneYear.Tag = "M12";
            this.rbOneYear.Text = "1年前";
            this.rbOneYear.UseVisualStyleBackColor = true;
            this.rbOneYear.Visible = false;
            this.rbOneYear.CheckedChanged += new System.EventHandler(this.rbNew_CheckedChanged);
            // 
            // rbThreeYear
            // 
            this.rbThreeYear.AutoSize = true;
            this.rbThreeYear.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbThreeYear.Location = new System.Drawing.Point(28, 91);
            this.rbThreeYear.Name = "rbThreeYear";
            this.rbThreeYear.Size = new System.Drawing.Size(61, 23);
            this.rbThreeYear.TabIndex = 39;
            this.rbThreeYear.Tag = "M36";
            this.rbThreeYear.Text = "3年前";
            this.rbThreeYear.UseVisualStyleBackColor = true;
            this.rbThreeYear.Visible = false;
            this.rbThreeYear.CheckedChanged += new System.EventHandler(this.rbNew_CheckedChanged);
            // 
            // rbSix
            // 
            this.rbSix.AutoSize = true;
            this.rbSix.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbSix.Location = new System.Drawing.Point(184, 43);
            this.rbSix.Name = "rbSix";
            this.rbSix.Size = new System.Drawing.Size(61, 23);
            this.rbSix.TabIndex = 36;
            this.rbSix.Tag = "M6";
            this.rbSix.Text = "6月前";
            this.rbSix.UseVisualStyleBackColor = true;
            this.rbSix.Visible = false;
            this.rbSix.CheckedChanged += new System.EventHandler(this.rbNew_CheckedChanged);
            // 
            // rbTwoYear
            // 
            this.rbTwoYear.AutoSize = true;
            this.rbTwoYear.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbTwoYear.Location = new System.Drawing.Point(184, 67);
            this.rbTwoYear.Name = "rbTwoYear";
            this.rbTwoYear.Size = new System.Drawing.Size(61, 23);
            this.rbTwoYear.TabIndex = 37;
            this.rbTwoYear.Tag = "M24";
            this.rbTwoYear.Text = "2年前";
            this.rbTwoYear.UseVisualStyleBackColor = true;
            this.rbTwoYear.Visible = false;
            this.rbTwoYear.CheckedChanged += new System.EventHandler(this.rbNew_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(180, 146);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(17, 12);
            this.label1.TabIndex = 35;
            this.label1.Text = "月";
            this.label1.Visible = false;
            // 
            // rbPre
            // 
            this.rbPre.AutoSize = true;
            this.rbPre.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbPre.Location = new System.Drawing.Point(28, 142);
            this.rbPre.Name = "rbPre";
            this.rbPre.Size = new System.Drawing.Size(40, 23);
            this.rbPre.TabIndex = 34;
            this.rbPre.Tag = "BM";
            this.rbPre.Text = "前";
            this.rbPre.UseVisualStyleBackColor = true;
            this.rbPre.Visible = false;
            this.rbPre.CheckedChanged += new System.EventHandler(this.rbNew_CheckedChanged);
            // 
            // rbFour
            // 
            this.rbFour.AutoSize = true;
            this.rbFour.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbFour.Location = new System.Drawing.Point(184, 91);
            this.rbFour.Name = "rbFour";
            this.rbFour.Size = new System.Drawing.Size(61, 23);
            this.rbFour.TabIndex = 26;
            this.rbFour.Tag = "M48";
            this.rbFour.Text = "4年前";
            this.rbFour.UseVisualStyleBackColor = true;
            this.rbFour.Visible = false;
            this.rbFour.CheckedChanged += new System.EventHandler(this.rbNew_CheckedChanged);
            // 
            // rbOne
            // 
            this.rbOne.AutoSize = true;
            this.rbOne.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbOne.Location = new System.Drawing.Point(28, 19);
            this.rbOne.Name = "rbOne";
            this.rbOne.Size = new System.Drawing.Size(61, 23);
            this.rbOne.TabIndex = 27;
            this.rbOne.Tag = "M1";
            this.rbOne.Text = "1月前";
            this.rbOne.UseVisualStyleBackColor = true;
            this.rbOne.Visible = false;
            this.rbOne.CheckedChanged += new System.EventHandler(this.rbNew_CheckedChanged);
            // 
            // rbTwo
            // 
            this.rbTwo.AutoSize = true;
            this.rbTwo.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbTwo.Location = new System.Drawing.Point(184, 19);
            this.rbTwo.Name = "rbTwo";
            this.rbTwo.Size = new System.Drawing.Size(61, 23);
            this.rbTwo.TabIndex = 28;
            this.rbTwo.Tag = "M2";
            this.rbTwo.Text = "2月前";
            this.rbTwo.UseVisualStyleBackColor = true;
            this.rbTwo.Visible = false;
            this.rbTwo.CheckedChanged += new System.EventHandler(this.rbNew_CheckedChanged);
            // 
            // rbThree
            // 
            this.rbThree.AutoSize = true;
            this.rbThree.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbThree.Location = new System.Drawing.Point(28, 43);
            this.rbThree.Name = "rbThree";
            this.rbThree.Size = new System.Drawing.Size(61, 23);
            this.rbThree.TabIndex = 29;
            this.rbThree.Tag = "M3";
            this.rbThree.Text = "3月前";
            this.rbThree.UseVisualStyleBackColor = true;
            this.rbThree.Visible = false;
            this.rbThree.CheckedChanged += new System.EventHandler(this.rbNew_CheckedChanged);
            // 
            // rbDateSelected
            // 
            this.rbDateSelected.AutoSize = true;
            this.rbDateSelected.Checked = true;
            this.rbDateSelected.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbDateSelected.Location = new System.Drawing.Point(28, 23);
            this.rbDateSelected.Name = "rbDateSelected";
            this.rbDateSelected.Size = new System.Drawing.Size(14, 13);
            this.rbDateSelected.TabIndex = 30;
            this.rbDateSelected.TabStop = true;
            this.rbDateSelected.Tag = "";
            this.rbDateSelected.UseVisualStyleBackColor = true;
            this.rbDateSelected.CheckedChanged += new System.EventHandler(this.rbNew_CheckedChanged);
            // 
            // MonthDataFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gb1);
            this.Name = "MonthDataFrm";
            this.Size = new System.Drawing.Size(300, 53);
            this.gb1.ResumeLayout(false);
            this.gb1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        public MonthDataFrm()
        {
            InitializeComponent();
            // Created in code and placed just right of rbDateSelected, which has no text, so the
            // picker acts as its label. It starts at the current month with the day display turned
            // off.
            datePickerBox = new UCDate();
            datePickerBox.IsShowDay = false;
            datePickerBox.Value = DateTime.Now;
            datePickerBox.Location = new System.Drawing.Point(rbDateSelected.Right + 4, rbDateSelected.Top - 4);
            datePickerBox.Name = "datePickerBox";
            datePickerBox.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(96), DPIHelper.Instance.GetDPIValue(20));
            datePickerBox.TabIndex = 39;
            datePickerBox.SetDefaultSelected(2);
            datePickerBox.DateTimeChanged += DatePickerBox_DateTimeChanged;
            gb1.Controls.Add(datePickerBox);
            gb1.Paint += new System.Windows.Forms.PaintEventHandler(CommonControlFun.GroupBox_Paint);

        }
        /// <summary>
        /// Checking the radio button calls rbNew_CheckedChanged only if it was unchecked, so the
        /// handler is called again directly to save the new month either way. Focus then returns to
        /// the picker because that handler moves it to the OK button.
        /// </summary>
        void DatePickerBox_DateTimeChanged(object sender, EventArgs e)
        {
            if (!rbDateSelected.Checked)
                rbDateSelected.Checked = true;
            rbNew_CheckedChanged(rbDateSelected, null);
            datePickerBox.Focus();
        }

        #region 数据初始化

        public override void InitializeData(ParamterObject _objParam)
        {
            // DataType is replaced only when both it and _objParam are non-null. The next line
            // reads DataType.DefaultValue, so DataType must already be set.
            if (DataType != null && _objParam != null)
            {
                this.DataType = _objParam;
            }
            string vdefaultValue = DataType.DefaultValue == null ? "" : DataType.DefaultValue.ToString();
            // "M6" gives the date 6 months back via TimeParameter.GetBeforeNMonthDate. A value
            // starting with "BM" fails this test and is handled by the next branch. An unparsable
            // count leaves the picker unchanged.
            if (vdefaultValue.StartsWith("M"))
            {
                int i01;
                if (int.TryParse(vdefaultValue.Replace("M", ""), out i01))
                {
                    this.datePickerBox.Value = TimeParameter.GetBeforeNMonthDate(i01);
                }
            }
            else if (vdefaultValue.StartsWith("BM"))
            {
                int vn = 0;
                if (int.TryParse(vdefaultValue.Replace("BM", ""), out vn))
                {
                    this.datePickerBox.Value = TimeParameter.GetBeforeNMonthDate(vn);
                }
            }
            else
            {
                DateTime vdate = DateTime.Now;

                // A seven-character value in yyyy-MM form gets "-01" appended so that
                // DateTime.TryParse sees a full date; other strings are parsed as given.
                string str_vdefaultValue = vdefaultValue.Length == 7 ? vdefaultValue + "-01" : vdefaultValue;
                if (DateTime.TryParse(str_vdefaultValue, out vdate))
                {
                    this.datePickerBox.Value = vdate;
                }
            }
            // The designer already checks rbDateSelected, so this usually raises no
            // CheckedChanged. DefaultValue then keeps its stored form, such as "M6", until the
            // user changes the month.
            rbDateSelected.Checked = true;
        }
        /// <summary>
        /// Shared by every radio button, so a single selection change calls it twice. Each call
        /// overwrites DefaultValue with the picker's month as a four-digit year, a dash and a
        /// two-digit month.
        /// </summary>
        private void rbNew_CheckedChanged(object sender, EventArgs e)
        {
            DataType.DefaultValue = this.datePickerBox.Value.ToString("yyyy-MM");
            this.SetOkButtonFocus();
        }
        #endregion

    }
}
