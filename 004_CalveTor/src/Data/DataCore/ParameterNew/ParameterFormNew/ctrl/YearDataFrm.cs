/*
 * Shows a group box with a year-only date picker, one visible radio button and several hidden
 * ones. All of them feed one handler that writes the picker's year as four digits into
 * DataType.DefaultValue. InitializeData turns a stored "Y<n>", "BY<n>", bare year or full date
 * back into a picker value.
 */
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.ParameterForm;
using CalveTor.UI.Base;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl
{
    public class YearDataFrm : BaseUserControl
    {
        private CalveTor.ParameterForm.UCDate datePickerBox;

        private System.Windows.Forms.GroupBox gb1;
        private System.Windows.Forms.RadioButton rbPre;
        private System.Windows.Forms.RadioButton rbFour;
        private System.Windows.Forms.RadioButton rbOne;
        private System.Windows.Forms.RadioButton rbTwo;
        private System.Windows.Forms.RadioButton rbThree;
        private System.Windows.Forms.RadioButton rbDateSelected;
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.IContainer components = null;

        public YearDataFrm()
        {
            // Must run first, since the picker is placed from rbDateSelected's bounds.
            this.InitializeComponent();
            datePickerBox = new CalveTor.ParameterForm.UCDate();
            datePickerBox.IsShowMonth = false;
            datePickerBox.Value = DateTime.Now;
            datePickerBox.Location = new Point(rbDateSelected.Right + 4, rbDateSelected.Top - 4);
            datePickerBox.Name = "datePickerBox";
            datePickerBox.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(66),DPIHelper.Instance.GetDPIValue(20));
            datePickerBox.TabIndex = 39;

            datePickerBox.DateTimeChanged += DatePickerBox_DateTimeChanged;
            gb1.Controls.Add(datePickerBox);

            gb1.Paint += CalveTor.ParameterForm.CommonControlFun.GroupBox_Paint;
        }

        void DatePickerBox_DateTimeChanged(object sender, EventArgs e)
        {
            // Checking raises CheckedChanged only when the state changes, so the handler is also
            // called directly to write the year when the radio was already checked.
            if (!rbDateSelected.Checked)
                rbDateSelected.Checked = true;

            rbNew_CheckedChanged(rbDateSelected, null);
            datePickerBox.Focus();
        }


        public override void InitializeData(ParamterObject _objParam)
        {
            // The argument replaces DataType only when DataType is already set; a null DataType
            // stays null, and reading DefaultValue below throws.
            if (DataType != null && _objParam != null)
            {
                DataType = _objParam;
            }

            string v = DataType.DefaultValue == null ? "" : DataType.DefaultValue.ToString();

            // "Y3" and "BY3" both step back three years; an unparsable count leaves the picker
            // unchanged.
            if (v.StartsWith("Y"))
            {
                //年份Y3标识3年前
                int year;
                if (int.TryParse(v.Replace("Y", ""), out year))
                {
                    datePickerBox.Value = TimeParameter.GetBeforeYearDate(year);
                }
            }
            else if (v.StartsWith("BY"))
            {
                //年份BY3标识3年前
                int year;
                if (int.TryParse(v.Replace("BY", ""), out year))
                {
                    datePickerBox.Value = TimeParameter.GetBeforeYearDate(year);
                }
            }
            else
            {
                DateTime temp = DateTime.Now;
                // A bare year such as "2020" becomes "2020-01-01"; if parsing fails, the picker
                // keeps its value.
                var s = v.Length == 4
                    ? v + "-01-01"
                    : v;
                if (DateTime.TryParse(s,out temp))
                {
                    datePickerBox.Value = temp;
                }
            }

            // The designer already checks this radio, so normally no CheckedChanged fires here and
            // DefaultValue is not rewritten.
            rbDateSelected.Checked = true;
        }

        private void rbNew_CheckedChanged(object sender, EventArgs e)
        {
            // Every radio, checked or unchecked, writes the same value: a picker date in 2021
            // gives "2021"; Tags are not read.
            DataType.DefaultValue = datePickerBox.Value.ToString("yyyy");
            SetOkButtonFocus();
        }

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
            this.gb1.TabIndex = 7;
            this.gb1.TabStop = false;
            this.gb1.Text = "年份";

            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(180, 100);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(17, 12);
            this.label1.TabIndex = 35;
            this.label1.Text = "年";
            // 
            // rbPre
            // 
            this.rbPre.AutoSize = true;
            this.rbPre.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbPre.Location = new System.Drawing.Point(28, 94);
            this.rbPre.Name = "rbPre";
            this.rbPre.Size = new System.Drawing.Size(40, 23);
            this.rbPre.TabIndex = 34;
            this.rbPre.Tag = "BY";
            this.rbPre.Text = "前";
            this.rbPre.UseVisualStyleBackColor = true;
            this.rbPre.Visible = false;
            this.rbPre.CheckedChanged += new System.EventHandler(this.rbNew_CheckedChanged);
            // 
            // rbFour
            // 
            this.rbFour.AutoSize = true;
            this.rbFour.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rbFour.Location = new System.Drawing.Point(184, 43);
            this.rbFour.Name = "rbFour";
            this.rbFour.Size = new System.Drawing.Size(61, 23);
            this.rbFour.TabIndex = 26;
            this.rbFour.Tag = "Y4";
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
            this.rbOne.Tag = "Y1";
            this.rbOne.Text = "1年前";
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
            this.rbTwo.Tag = "Y2";
            this.rbTwo.Text = "2年前";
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
            this.rbThree.Tag = "Y3";
            this.rbThree.Text = "3年前";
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

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gb1);
            this.Name = "YearDataFrm";
            this.Size = new System.Drawing.Size(300, 54);

            this.gb1.ResumeLayout(false);
            this.gb1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion


    }
}
