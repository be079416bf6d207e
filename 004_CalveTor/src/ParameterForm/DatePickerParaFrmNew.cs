/*
 * Provides a single-date parameter control: a DPI-scaled date picker inside a titled group box,
 * tied to DataType.DefaultValue. InitializeData attaches the parameter and sets the title. On
 * Load, InitializeAllData pushes the stored default into the picker, and UpdateUi does the same on
 * request. Each picker change writes back a DateTime cut to midnight, not a string. The Disposed
 * handler detaches the picker's handler and the group box Paint handler, then disposes both.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.Data.Define.CustomIndicator.Entity;

namespace CalveTor.ParameterForm
{
    public partial class DatePickerParaFrmNew : BaseUserControl
    {
        #region  Constructors
        /// <summary>
        /// 构造函数
        /// </summary>
        public DatePickerParaFrmNew()
        {
            InitializeComponent();
            this.groupBox1.Paint += new PaintEventHandler(CommonControlFun.GroupBox_Paint);
            // Position and size are DPI-scaled so the picker lines up with the group box caption
            // at any display scaling.
            int xPoint = DPIHelper.Instance.GetDPIValue(46);
            int yPoint = DPIHelper.Instance.GetDPIValue(21);
            datePickerBox = new UCDate();
            this.datePickerBox.Location = new System.Drawing.Point(xPoint, yPoint);
            this.datePickerBox.Name = "datePickerBox";
            this.datePickerBox.RightToLeft = RightToLeft.No;
            this.datePickerBox.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(130), DPIHelper.Instance.GetDPIValue(20));
            this.datePickerBox.TabIndex = 0;
            // The picker's change event drives writes into DataType.DefaultValue.
            this.datePickerBox.DateTimeChanged += new EventHandler(datePickerBox_EditValueChanged);
            groupBox1.Controls.Add(this.datePickerBox);
            this.Disposed += new EventHandler(DatePickerParaFrmNew_Disposed);
        }

        private void DatePickerParaFrmNew_Disposed(object sender, EventArgs e)
        {
            if (this.datePickerBox != null)
            {
                this.datePickerBox.DateTimeChanged -= new EventHandler(datePickerBox_EditValueChanged);
                this.datePickerBox.Dispose();
                this.datePickerBox = null;
            }

            if (this.groupBox1 != null)
            {
                this.groupBox1.Paint -= new PaintEventHandler(CommonControlFun.GroupBox_Paint);
                this.groupBox1.Dispose();
                this.groupBox1 = null;
            }
        }

        #endregion
        #region  Methods
        #region  Initialization

        /// <summary>
        /// 初始化数据，从外面传入
        /// </summary>
        public override void InitializeData(ParamterObject _objParam)
        {
            // A null parameter is replaced with an empty ParamterObject, so DataType is never null
            // afterwards.
            DataType = _objParam;
            if (DataType == null)
            {
                DataType = new ParamterObject();
            }
            // The title changes to Description only when the parameter has a non-empty Name.
            if (DataType.Name != null && DataType.Name.Length > 0)
            {

                this.groupBox1.Text = _objParam.Description;
            }
        }

        /// <summary>
        /// Updates the UI.
        /// </summary>
        public override void UpdateUi()
        {
            // Convert.ToString turns a null DefaultValue into an empty string. That fails to parse
            // and leaves the picker unchanged, so unlike InitializeAllData this cannot throw on
            // null.
            string sdefaultDate = Convert.ToString(DataType.DefaultValue);
            DateTime reportTime = DateTime.Now;
            // This accepts both a date string and the DateTime that the picker handler stores,
            // because that DateTime is parsed back through its string form.
            if (DateTime.TryParse(sdefaultDate, out reportTime))
            {
                this.datePickerBox.Value = reportTime;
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
                DateTime reportTime = DateTime.Now;
                bool bOK = DateTime.TryParse(sdefaultDate, out reportTime);
                if (bOK)
                {
                    this.datePickerBox.Value = reportTime;
                }
                if (DataType.Name != null && DataType.Name.Length > 0)
                {

                    this.groupBox1.Text = DataType.Description;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Unlike the Name-guarded paths, this sets the title unconditionally, even to an empty
        /// string.
        /// </summary>
        public void SetTitle(string text)
        {
            this.groupBox1.Text = text;
        }
        #endregion
        #region  Private methods

        private void datePickerBox_EditValueChanged(object sender, EventArgs e)
        {
            DateTime dt = this.datePickerBox.Value;
            // If the picker fires before InitializeData, a fresh parameter is created so the write
            // below has a target.
            if(this.DataType == null)
            {
                this.DataType = new ParamterObject();
            }
            // The time part is dropped: a pick at 2023-05-31 14:20 is stored as 2023-05-31
            // 00:00:00, as a DateTime rather than a string.
            DataType.DefaultValue = DataType.DefaultValue = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
            // Focus returns to the picker after each change.
            datePickerBox.Focus();
        }

        /// <summary>
        /// The stored default can only be restored here if InitializeData has already supplied
        /// DataType.
        /// </summary>
        private void DatePickerParaFrm_Load(object sender, EventArgs e)
        {
            this.InitializeAllData();
        }
        #endregion

        #endregion
        #region  Fields

        private UCDate datePickerBox;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private GroupBox groupBox1;

        #endregion

        #region Dispose

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(280, 60);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "变动日期";
            // 
            // DatePickerParaFrmNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "DatePickerParaFrmNew";
            this.Size = new System.Drawing.Size(280, 60);
            this.Load += new System.EventHandler(this.DatePickerParaFrm_Load);
            this.ResumeLayout(false);

        }

        #endregion
        #endregion

        #endregion
    }
}
