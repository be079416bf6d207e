/*
 * A WinForms parameter control that sets DataType.DefaultValue either from a drop-down of
 * DropDownItem entries or, when chMulti is checked, from a start and end year pair written as
 * "start-end". The caller passes the parameter and items through the public InitializeData before
 * the control loads. On Load, the private InitializeData fills the combo and restores the stored
 * default. Each combo, spinner or checkbox change invokes _chengedEvent, and the constructor
 * subscribes a handler to ChengedEvent that rewrites DefaultValue from whichever input is active.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Entity;

namespace CalveTor.ParameterForm
{
    /// <summary>
    /// 生成表示年份的下拉项集合,可选择起始年份和结束年份
    /// </summary>
    public class OfficeRangeDateFrm : BaseUserControl
    {
        private List<DropDownItem> _DropDownItemList;
        private Panel emPanelControl2;
        private CheckBox chMulti;
        private Panel pnlRight;
        private Panel panel1;
        private ComboBox cbList;
        private Label lblText;
        private Label label1;
        private Label label2;
        private Label label3;
        private NumericUpDown cbStart;
        private NumericUpDown cbEnd;
        private System.ComponentModel.IContainer components = null;

        public OfficeRangeDateFrm()
        {
            this.InitializeComponent();
            this.ChengedEvent += new EventHandler(this.DropDownParamFrm_ChengedEvent);
            this.cbList.MouseUp += new MouseEventHandler(cbList_MouseUp);
            this.cbList.KeyDown += new KeyEventHandler(cbList_KeyDown);
        }
        void cbList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Enter in the combo moves focus to the OK button so the choice can be confirmed
                // straight away.
                this.SetOkButtonFocus();
            }
        }

        void cbList_MouseUp(object sender, MouseEventArgs e)
        {
            this.SetOkButtonFocus();
        }

        void DropDownParamFrm_ChengedEvent(object sender, EventArgs e)
        {
            // In range mode the spinners give the value, e.g. start 2005 and end 2010 become
            // "2005-2010"; with no combo selection DefaultValue is left unchanged.
            if (this.chMulti.Checked == true)
            {
                string defaultType = this.DataType.Type;
                this.DataType.DefaultValue = this.cbStart.Value.ToString() + "-" + this.cbEnd.Value.ToString();
            }
            else
            {
                if (this.cbList.SelectedItem != null)
                {
                    //选择的默认值
                    if (this.cbList.SelectedItem is DropDownItem)
                    {
                        string value = (this.cbList.SelectedItem as DropDownItem).Value;
                        string defaultType = this.DataType.Type;
                        this.DataType.DefaultValue = value;
                    }
                }
            }
        }

        /// <summary>
        /// 下拉选择的项目集合
        /// </summary>
        public List<DropDownItem> DropDownItemList
        {
            get { return _DropDownItemList; }
            set { _DropDownItemList = value; }
        }

        //初始化数据
        public override void InitializeData(CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject _objParam, List<CalveTor.Entity.DropDownItem> list)
        {
            // The passed object replaces DataType only when DataType is already set; if DataType
            // is null it stays null.
            if (this.DataType != null && _objParam != null)
            {
                this.DataType = _objParam;
            }
            this.DropDownItemList = list;
        }

        /// <summary>
        /// Items must already be supplied through the public InitializeData; without them the combo
        /// stays empty.
        /// </summary>
        private void DropDownParamFrm_Load(object sender, EventArgs e)
        {
            //初始化数据
            if (this.DropDownItemList != null)
                this.InitializeData();
        }

        /// <summary>
        /// Enabling one input and disabling the other keeps only one source for the value, then the
        /// change is raised so DefaultValue follows the mode.
        /// </summary>
        private void chMulti_CheckedChanged(object sender, EventArgs e)
        {
            //选择时间范围
            this.emPanelControl2.Enabled = this.chMulti.Checked;
            this.cbEnd.Update();
            this.cbStart.Update();

            this.cbList.Enabled = !this.chMulti.Checked;

            if (_chengedEvent != null) _chengedEvent(sender, e);
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitializeData()
        {
            try
            {
                // With an empty list, setting SelectedIndex to 0 throws; the catch below logs it.
                this.cbList.Items.AddRange(this.DropDownItemList.ToArray());
                // Selecting index 0 raises SelectedIndexChanged, which can overwrite DefaultValue
                // with the first item's value, so the stored default is saved and put back.
                var storedDefault = this.DataType.DefaultValue;
                this.cbList.SelectedIndex = 0;
                this.DataType.DefaultValue = storedDefault;

                string defaultType = this.DataType.Type;
                if (this.DataType.DefaultValue != null)
                {
                    string value = this.DataType.DefaultValue.ToString();

                    // E.g. "2005-2010" splits into 2005 and 2010. Checking the box and setting
                    // each spinner each raise a change, so DefaultValue ends as "2005-2010". Years
                    // outside 1990–2013 or non-numeric parts throw and are logged.
                    if (value.IndexOf("-") != -1)
                    {
                        string[] values = value.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);

                        this.chMulti.Checked = true;
                        this.cbStart.Value = Convert.ToInt32(values[0]);
                        this.cbEnd.Value = Convert.ToInt32(values[1]);

                    }
                    else
                    {
                        // If no item's Value matches, the first item stays selected while
                        // DefaultValue keeps the stored text.
                        foreach (DropDownItem item in this.cbList.Items)
                        {
                            if (item.Value.ToString() == value.ToString())
                            {
                                this.cbList.SelectedItem = item;
                                break;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Logs the message and stack trace; the control is left as filled up to the
                // failing step.
                CalveTor.Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        public void SetDropDownTitle(string text)
        {
            this.lblText.Text = text;
        }

        /// <summary>
        /// 设置空类型
        /// </summary>
        public void SetEmptyDataType()
        {
            if (this.DataType == null)
            {
                this.DataType = new CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject();
            }
            // A single space has no "-", so a later load treats it as an ordinary item value to
            // match.
            this.DataType.DefaultValue = " ";
        }

        /// <summary>
        /// 选中指定值
        /// </summary>
        private void InitializeCbListItemSelect()
        {
            this.cbList.SelectedIndex = 0;
            // The loop does not break, so the last item whose Value matches wins.
            for (int i = 0; i < this.DropDownItemList.Count; i++)
            {
                if (this.DataType.DefaultValue.ToString() == this.DropDownItemList[i].Value)
                {
                    this.cbList.SelectedItem = this.DropDownItemList[i];
                }
            }
            try
            {
                // Falls back to the first item when nothing ended up selected.
                if (this.cbList.SelectedIndex == -1)
                {
                    this.cbList.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                CalveTor.Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        private void cbEnd_ValueChanged(object sender, EventArgs e)
        {
            if (_chengedEvent != null) _chengedEvent(sender, e);
        }

        private void cbStart_ValueChanged(object sender, EventArgs e)
        {
            if (_chengedEvent != null) _chengedEvent(sender, e);
        }

        private void cbList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_chengedEvent != null) _chengedEvent(sender, e);
        }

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
        /// Both spinners accept 1990 to 2013 and start at 2013. The checkbox and range panel start
        /// hidden and disabled, and the combo's DropDownList style limits input to listed items.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbList = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblText = new System.Windows.Forms.Label();
            this.chMulti = new System.Windows.Forms.CheckBox();
            this.emPanelControl2 = new System.Windows.Forms.Panel();
            this.cbEnd = new System.Windows.Forms.NumericUpDown();
            this.cbStart = new System.Windows.Forms.NumericUpDown();
            this.pnlRight = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.emPanelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbStart)).BeginInit();
            this.pnlRight.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbList
            // 
            this.cbList.Location = new System.Drawing.Point(9, 8);
            this.cbList.Name = "cbList";
            this.cbList.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbList.Size = new System.Drawing.Size(120, 20);
            this.cbList.TabIndex = 0;
            this.cbList.SelectedIndexChanged += new System.EventHandler(this.cbList_SelectedIndexChanged);
            // 
            // chMulti
            // 
            this.chMulti.AutoSize = true;
            this.chMulti.Enabled = false;
            this.chMulti.Font = new System.Drawing.Font("宋体", 8.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chMulti.Location = new System.Drawing.Point(10, 32);
            this.chMulti.Name = "chMulti";
            this.chMulti.Size = new System.Drawing.Size(96, 16);
            this.chMulti.TabIndex = 17;
            this.chMulti.Text = "选择时间范围";
            this.chMulti.UseVisualStyleBackColor = true;
            this.chMulti.Visible = false;
            this.chMulti.CheckedChanged += new System.EventHandler(this.chMulti_CheckedChanged);
            // 
            // emPanelControl2
            // 
            this.emPanelControl2.Controls.Add(this.cbEnd);
            this.emPanelControl2.Controls.Add(this.label1);
            this.emPanelControl2.Controls.Add(this.cbStart);
            this.emPanelControl2.Controls.Add(this.label2);
            this.emPanelControl2.Controls.Add(this.label3);
            this.emPanelControl2.Enabled = false;
            this.emPanelControl2.Location = new System.Drawing.Point(5, 49);
            this.emPanelControl2.Name = "emPanelControl2";
            this.emPanelControl2.Size = new System.Drawing.Size(187, 30);
            this.emPanelControl2.TabIndex = 19;
            this.emPanelControl2.Visible = false;
            // 
            // cbEnd
            // 
            this.cbEnd.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cbEnd.Location = new System.Drawing.Point(115, 3);
            this.cbEnd.Maximum = new decimal(new int[] {
            2013,
            0,
            0,
            0});
            this.cbEnd.Minimum = new decimal(new int[] {
            1990,
            0,
            0,
            0});
            this.cbEnd.Name = "cbEnd";
            this.cbEnd.Size = new System.Drawing.Size(51, 21);
            this.cbEnd.TabIndex = 23;
            this.cbEnd.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.cbEnd.Value = new decimal(new int[] {
            2013,
            0,
            0,
            0});
            this.cbEnd.ValueChanged += new System.EventHandler(this.cbEnd_ValueChanged);
            // 
            // label1
            // 
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(24, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "范围";
            // 
            // cbStart
            // 
            this.cbStart.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cbStart.Location = new System.Drawing.Point(33, 3);
            this.cbStart.Maximum = new decimal(new int[] {
            2013,
            0,
            0,
            0});
            this.cbStart.Minimum = new decimal(new int[] {
            1990,
            0,
            0,
            0});
            this.cbStart.Name = "cbStart";
            this.cbStart.Size = new System.Drawing.Size(51, 21);
            this.cbStart.TabIndex = 22;
            this.cbStart.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.cbStart.Value = new decimal(new int[] {
            2013,
            0,
            0,
            0});
            this.cbStart.ValueChanged += new System.EventHandler(this.cbStart_ValueChanged);
            // 
            // label2
            // 
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(88, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(24, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "年到";
            // 
            // label3
            // 
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(171, 7);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(12, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "年";
            // 
            // pnlRight
            // 
            this.pnlRight.Controls.Add(this.cbList);
            this.pnlRight.Controls.Add(this.emPanelControl2);
            this.pnlRight.Controls.Add(this.chMulti);
            this.pnlRight.Location = new System.Drawing.Point(81, 5);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Padding = new System.Windows.Forms.Padding(6);
            this.pnlRight.Size = new System.Drawing.Size(194, 79);
            this.pnlRight.TabIndex = 21;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblText);
            this.panel1.Location = new System.Drawing.Point(5, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(70, 34);
            this.panel1.TabIndex = 20;
            // 
            // lblText
            // 
            this.lblText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lblText.AutoSize = true;
            this.lblText.Location = new System.Drawing.Point(6, 10);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(28, 13);
            this.lblText.TabIndex = 1;
            this.lblText.Text = "单位:";
            // 
            // OfficeRangeDateFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 11F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlRight);
            this.Controls.Add(this.panel1);
            this.DoubleBuffered = true;
            this.Name = "OfficeRangeDateFrm";
            this.Size = new System.Drawing.Size(219, 39);
            this.Load += new System.EventHandler(this.DropDownParamFrm_Load);
            this.emPanelControl2.ResumeLayout(false);
            this.emPanelControl2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbStart)).EndInit();
            this.pnlRight.ResumeLayout(false);
            this.pnlRight.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
