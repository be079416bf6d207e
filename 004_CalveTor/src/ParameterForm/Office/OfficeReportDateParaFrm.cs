/*
 * Edits a report-date parameter through four radio choices: two tagged buttons resolved by name
 * through TimeParameter, a pair of year and period drop-downs, and a free text box. On Load the
 * period and year lists are filled before InitializeAllData reads the stored default and checks
 * the matching radio button, so the radio handler it triggers finds populated lists. One shared
 * CheckedChanged handler turns the checked choice into DefaultValue.Value, DefaultValue.MethodName
 * and DataType.DefaultValue. The drop-downs and the text box update the same values when they
 * change, and each change is reported through _chengedEvent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CalveTor.Data.Define.CustomIndicator.Entity;

namespace CalveTor.ParameterForm.Office
{
    public class OfficeReportDateParaFrm : BaseUserControl
    {
        private System.Windows.Forms.Panel emPanelControl1;
        private System.Windows.Forms.Panel emPanelControl2;
        private System.Windows.Forms.Panel pnlRight;
        private System.Windows.Forms.Panel pnlYear1;
        private System.Windows.Forms.ComboBox comboBoxYear1Unit;
        private System.Windows.Forms.ComboBox comboBoxYear1;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.Label emLabelControl1;
        private System.Windows.Forms.RadioButton radioButton9;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton1;
        /// <summary>
        /// Flags pnlYear1 when the year text fails validation.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.TextBox txtReportDate;
        private System.Windows.Forms.RadioButton rbnTextboxValue;
        private System.ComponentModel.IContainer components = null;
         
        public OfficeReportDateParaFrm()
            : base()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// btnSelect starts hidden in InitializeComponent; callers toggle it through this override.
        /// </summary>
        public override void SetRangeSelectVisible(bool flag)
        {
            btnSelect.Visible = flag;
        }
        /// <summary>
        /// 为每个参数赋初村值
        /// </summary>
        /// <param name="_objParam"></param>
        public override void InitializeData(ParamterObject _objParam)
        {
            if (DataType != null)
            {
                DataType = _objParam;
            }

            this.emLabelControl1.Text = _objParam.Description;
            
        }
        /// <summary>
        /// A parseable date such as "2010-12-31" goes to the text box. Otherwise the text after the
        /// last dot picks the radio button, so "X.GetLatestPhase" selects radioButton2, and a
        /// string with no dot is matched whole because LastIndexOf returns -1. Unknown names fall
        /// back to radioButton1.
        /// </summary>
        public void InitializeAllData()
        {
            

            string strValue = DataType.DefaultValue.ToString();
            //默认值绑定1 去年年报
            //默认值绑定2 最新一期
            DateTime value = DateTime.Now;
            bool _isDateValue = DateTime.TryParse(strValue, out value);
            if (!_isDateValue)
            {
                switch (strValue.Substring(strValue.LastIndexOf('.') + 1))
                {
                    case "GetLastYear":
                        radioButton1.Checked = true;
                        break;
                    case "GetLatestPhase":
                        radioButton2.Checked =  true;
                        break;
                    default :
                        radioButton1.Checked = true;
                        break;
                }
            }
            else
            {
                // The text is set before its radio button is checked, so TextChanged does not yet
                // store it. Checking rbnTextboxValue then runs the radio handler, which copies the
                // text into all three values.
                txtReportDate.Text = strValue;
                rbnTextboxValue.Checked = true;
            }
            //默认绑定3 指定年报yyyy-MM-dd
        }

        /// <summary>
        /// 初始化年份下拉框
        /// </summary>
        private void InitializeComboBoxYear()
        {
            // Years run from the current one down to 1990 in descending order and are added as
            // integers, so index 0 is the current year and a current year N yields N − 1989
            // entries.
            DateTime currentDate = DateTime.Today;

            DateTime minDate = new DateTime(1990, 1, 1);

            //数据库中一般不包含1990年之前的数据
            //从当前年份开始迭代，直到年份小于1990年，结束
            while (true)
            {
                if (currentDate.Year < minDate.Year)
                {
                    return;
                }

                comboBoxYear1.Items.Add(currentDate.Year);

                currentDate = currentDate.AddYears(-1);
            }
        }
        /// <summary>
        /// 初始化年份单位下拉框
        /// </summary>
        private void InitializeComboBoxYear1Unit()
        {
            // Each unit's Value is a month-day suffix appended to the year text, so year 2010 with
            // the last unit gives "2010-12-31".
            YearUnit y1 = new YearUnit();
            y1.Name = "一季";
            y1.Value = "-03-31";
            comboBoxYear1Unit.Items.Add(y1);

            YearUnit y2 = new YearUnit();
            y2.Name = "中报";
            y2.Value = "-06-30";
            comboBoxYear1Unit.Items.Add(y2);

            YearUnit y3 = new YearUnit();
            y3.Name = "三季";
            y3.Value = "-09-30";
            comboBoxYear1Unit.Items.Add(y3);

            YearUnit y4 = new YearUnit();
            y4.Name = "年报";
            y4.Value = "-12-31";
            comboBoxYear1Unit.Items.Add(y4);
        }


       

        /// <summary>
        /// Both lists are filled before InitializeAllData so that the radio handler it triggers
        /// works against populated drop-downs.
        /// </summary>
        private void ReportDateParaFrm_Load(object sender, EventArgs e)
        {
            InitializeComboBoxYear1Unit();
            InitializeComboBoxYear();
            
            InitializeAllData();
        }
          

        /// <summary>
        /// Shared by all four radio buttons, and CheckedChanged fires for the button losing its
        /// check as well as for the one gaining it. Only radioButton1 and radioButton2 carry a Tag,
        /// so only they reach the Tag branch, which stores the resolved value of a name such as
        /// "&lt;TimeParameter full name&gt;.GetLastYear". The year and text branches then overwrite
        /// it with a literal value and an empty MethodName.
        /// </summary>
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rbn = (RadioButton)sender;
            if (rbn.Tag != null)
            {
                string name = rbn.Tag.ToString();
            string str = String.Format("{0}.{1}", typeof(TimeParameter).FullName, name);
            DefaultValue.Value = GetMethodInfo.GetToolsMethodValue(str);
            DefaultValue.MethodName = str;
            DataType.DefaultValue = DefaultValue.Value;
            }


            pnlYear1.Enabled = radioButton9.Checked;
            if (radioButton9.Checked)
            {
                // The unit is selected before the year because each selection raises
                // comboBoxYear1_SelectedIndexChanged, which reads the selected unit. The defaults
                // become the first period and the current year.
                if (comboBoxYear1Unit.SelectedItem == null)
                {
                    comboBoxYear1Unit.SelectedIndex = 0;
                }
                if (comboBoxYear1.SelectedItem == null)
                {
                    comboBoxYear1.SelectedIndex = 0;
                }
                DefaultValue.Value = comboBoxYear1.Text + (comboBoxYear1Unit.SelectedItem as YearUnit).Value;
                DefaultValue.MethodName = "";
                DataType.DefaultValue = DefaultValue.Value;
            }
            else if (rbnTextboxValue.Checked)
            {
                DefaultValue.Value = txtReportDate.Text;
                DefaultValue.MethodName = "";
                DataType.DefaultValue = DefaultValue.Value;
            }
            if( _chengedEvent!=null)
                _chengedEvent(sender, e);
        }

        //年份验证
        private void comboBoxYear1_Validating(object sender, CancelEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            if (radioButton9.Checked)
            {
                //正则表达式
                Regex regex = new Regex(@"^[1-9][0-9]{3}$");
                if (!regex.IsMatch(comboBox.Text.Trim()))
                {
                    e.Cancel = true;
                    errorProvider.SetError(pnlYear1, "请输入四位年度，例如：2010");
                }
                else
                {
                    errorProvider.SetError(pnlYear1, null);
                }
            }
        }

        /// <summary>
        /// GetRangeSelect comes from the base class and receives the report-date text box as its
        /// target.
        /// </summary>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            GetRangeSelect(txtReportDate, e, true);
        }

        /// <summary>
        /// Handles both the year and the unit list, so either change rebuilds the combined date,
        /// such as "2010" plus "-06-30". It runs whichever radio button is checked and needs a
        /// selected unit.
        /// </summary>
        private void comboBoxYear1_SelectedIndexChanged(object sender, EventArgs e)
        {
            DefaultValue.Value = comboBoxYear1.Text + (comboBoxYear1Unit.SelectedItem as YearUnit).Value;
            DefaultValue.MethodName = "";
            DataType.DefaultValue = DefaultValue.Value;
            if( _chengedEvent!=null)
                _chengedEvent(sender, e);
        }

        /// <summary>
        /// Only DataType.DefaultValue changes here, and only while the text box radio button is
        /// checked.
        /// </summary>
        private void txtReportDate_TextChanged(object sender, EventArgs e)
        {
            if (rbnTextboxValue.Checked)
                DataType.DefaultValue = txtReportDate.Text;
            // _chengedEvent is raised on every text change, whichever radio button is checked.
            if (_chengedEvent != null)
                _chengedEvent(sender, e);
        }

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
            this.components = new System.ComponentModel.Container();
            this.emPanelControl1 = new System.Windows.Forms.Panel();
            this.pnlRight = new System.Windows.Forms.Panel();
            this.txtReportDate = new System.Windows.Forms.TextBox();
            this.rbnTextboxValue = new System.Windows.Forms.RadioButton();
            this.pnlYear1 = new System.Windows.Forms.Panel();
            this.btnSelect = new System.Windows.Forms.Button();
            this.comboBoxYear1Unit = new System.Windows.Forms.ComboBox();
            this.comboBoxYear1 = new System.Windows.Forms.ComboBox();
            this.emLabelControl1 = new System.Windows.Forms.Label();
            this.radioButton9 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.emPanelControl2 = new System.Windows.Forms.Panel();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.emPanelControl1.SuspendLayout();
            this.pnlRight.SuspendLayout();
            this.pnlYear1.SuspendLayout();
            this.emPanelControl2.SuspendLayout();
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
            this.emPanelControl1.Size = new System.Drawing.Size(270, 99);
            this.emPanelControl1.TabIndex = 0;
            // 
            // pnlRight
            // 
            this.pnlRight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlRight.Controls.Add(this.btnSelect);
            this.pnlRight.Controls.Add(this.txtReportDate);
            this.pnlRight.Controls.Add(this.rbnTextboxValue);
            this.pnlRight.Controls.Add(this.pnlYear1);
            this.pnlRight.Controls.Add(this.radioButton9);
            this.pnlRight.Controls.Add(this.radioButton2);
            this.pnlRight.Controls.Add(this.radioButton1);
            this.pnlRight.Location = new System.Drawing.Point(81, 3);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Padding = new System.Windows.Forms.Padding(6);
            this.pnlRight.Size = new System.Drawing.Size(184, 93);
            this.pnlRight.TabIndex = 1;
            // 
            // btnSelect
            // 
            this.btnSelect.Location = new System.Drawing.Point(133, 67);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(21, 16);
            this.btnSelect.TabIndex = 26;
            this.btnSelect.Visible = false;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // txtReportDate
            // 
            this.txtReportDate.Location = new System.Drawing.Point(29, 65);
            this.txtReportDate.Name = "txtReportDate";
            this.txtReportDate.Size = new System.Drawing.Size(97, 21);
            this.txtReportDate.TabIndex = 24;
            this.txtReportDate.TextChanged += new System.EventHandler(this.txtReportDate_TextChanged);
            // 
            // rbnTextboxValue
            // 
            this.rbnTextboxValue.AutoSize = true;
            this.rbnTextboxValue.Location = new System.Drawing.Point(9, 68);
            this.rbnTextboxValue.Name = "rbnTextboxValue";
            this.rbnTextboxValue.Size = new System.Drawing.Size(14, 13);
            this.rbnTextboxValue.TabIndex = 23;
            this.rbnTextboxValue.TabStop = true;
            this.rbnTextboxValue.UseVisualStyleBackColor = true;
            this.rbnTextboxValue.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // pnlYear1
            // 
            this.pnlYear1.AutoSize = true;
            this.pnlYear1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlYear1.Controls.Add(this.comboBoxYear1Unit);
            this.pnlYear1.Controls.Add(this.comboBoxYear1);
            this.pnlYear1.Location = new System.Drawing.Point(29, 31);
            this.pnlYear1.Name = "pnlYear1";
            this.pnlYear1.Size = new System.Drawing.Size(138, 27);
            this.pnlYear1.TabIndex = 17;
            // 
            // comboBoxYear1Unit
            // 
            this.comboBoxYear1Unit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxYear1Unit.Location = new System.Drawing.Point(80, 3);
            this.comboBoxYear1Unit.Name = "comboBoxYear1Unit";
            this.comboBoxYear1Unit.Size = new System.Drawing.Size(55, 21);
            this.comboBoxYear1Unit.TabIndex = 12;
            this.comboBoxYear1Unit.SelectedIndexChanged += new System.EventHandler(this.comboBoxYear1_SelectedIndexChanged);
            // 
            // comboBoxYear1
            // 
            this.comboBoxYear1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxYear1.Location = new System.Drawing.Point(4, 3);
            this.comboBoxYear1.Name = "comboBoxYear1";
            this.comboBoxYear1.Size = new System.Drawing.Size(70, 21);
            this.comboBoxYear1.TabIndex = 11;
            this.comboBoxYear1.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxYear1_Validating);
            this.comboBoxYear1.SelectedIndexChanged += new System.EventHandler(this.comboBoxYear1_SelectedIndexChanged);
            // 
            // emLabelControl1
            // 
            this.emLabelControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.emLabelControl1.Location = new System.Drawing.Point(6, 43);
            this.emLabelControl1.Name = "emLabelControl1";
            this.emLabelControl1.Size = new System.Drawing.Size(36, 14);
            this.emLabelControl1.TabIndex = 0;
            this.emLabelControl1.Text = "报告期";
            // 
            // radioButton9
            // 
            this.radioButton9.AutoSize = true;
            this.radioButton9.Location = new System.Drawing.Point(9, 36);
            this.radioButton9.Name = "radioButton9";
            this.radioButton9.Size = new System.Drawing.Size(14, 13);
            this.radioButton9.TabIndex = 9;
            this.radioButton9.TabStop = true;
            this.radioButton9.UseVisualStyleBackColor = true;
            this.radioButton9.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(83, 9);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(71, 16);
            this.radioButton2.TabIndex = 1;
            this.radioButton2.TabStop = true;
            this.radioButton2.Tag = "GetLatestPhase";
            this.radioButton2.Text = "最新一期";
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(9, 9);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(71, 16);
            this.radioButton1.TabIndex = 1;
            this.radioButton1.TabStop = true;
            this.radioButton1.Tag = "GetLastYear";
            this.radioButton1.Text = "去年年报";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // emPanelControl2
            // 
            this.emPanelControl2.Controls.Add(this.emLabelControl1);
            this.emPanelControl2.Location = new System.Drawing.Point(5, 3);
            this.emPanelControl2.Name = "emPanelControl2";
            this.emPanelControl2.Size = new System.Drawing.Size(70, 93);
            this.emPanelControl2.TabIndex = 0;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // OfficeReportDateParaFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.emPanelControl1);
            this.DoubleBuffered = true;
            this.Name = "OfficeReportDateParaFrm";
            this.Size = new System.Drawing.Size(270, 99);
            this.Load += new System.EventHandler(this.ReportDateParaFrm_Load);
            this.emPanelControl1.ResumeLayout(false);
            this.pnlRight.ResumeLayout(false);
            this.pnlRight.PerformLayout();
            this.pnlYear1.ResumeLayout(false);
            this.emPanelControl2.ResumeLayout(false);
            this.emPanelControl2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }

    /// <summary>
    /// Pairs a period label with the month-day suffix appended to a year. ToString returns Name,
    /// which the ComboBox shows because no DisplayMember is set.
    /// </summary>
    public class YearUnit
    {
        private string _Name;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private string _Value;

        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
