/*
 * Lets the user pick an industry classification standard from three fixed entries and passes each
 * pick on. InitializeData loads the entries and preselects the one whose Value equals the
 * parameter's default, falling back to the first. Each selection change writes that Value into
 * DataType.DefaultValue and DefaultValue.Value, then raises handler with the combo box text, which
 * OfficeIndustryLevelParaFrm uses to rebuild its level list.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;

using CalveTor.Entity;
using CalveTor.Data.Define.CustomIndicator.Entity;

using CalveTor.EventHandle;


namespace CalveTor.ParameterForm.Office
{
    public class OfficeIndustryTypeParaFrm : BaseUserControl
    {
        private System.Windows.Forms.Panel pnlRight;
        private System.Windows.Forms.Panel emPanelControl2;
        private System.Windows.Forms.Label emLabelControl1;
        private System.Windows.Forms.Panel emPanelControl1;
        private System.Windows.Forms.ComboBox ddlIndustryType;
        private System.ComponentModel.IContainer components = null;
        public OfficeIndustryTypeParaFrm()
            : base()
        {
            InitializeComponent();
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
            //装入行业标准项
            ddlIndustryType.Items.Clear();
            this.emLabelControl1.Text = _objParam.Description;
            // Each entry gets the same text as Name and Value, so the match below compares the
            // default against these standard names.
            DropDownItem dd = new DropDownItem();
            dd.Name = "东财行业";
            dd.Value = "东财行业";
            ddlIndustryType.Items.Add(dd);
            DropDownItem dd2 = new DropDownItem();
            dd2.Name = "申万行业";
            dd2.Value = "申万行业";
            ddlIndustryType.Items.Add(dd2);
            DropDownItem dd3 = new DropDownItem();
            dd3.Name = "中证行业";
            dd3.Value = "中证行业";
            ddlIndustryType.Items.Add(dd3);

            // If several entries matched, the last would win. DefaultValue.ToString() runs on
            // every pass, so a null default throws here.
            DropDownItem ddi = null;
            for (var i = 0; i < ddlIndustryType.Items.Count; i++)
            {
                if ((ddlIndustryType.Items[i] as DropDownItem).Value == _objParam.DefaultValue.ToString())
                {
                    ddi = ddlIndustryType.Items[i] as DropDownItem;
                    
                }
            }
            // Setting the selection raises SelectedIndexChanged, so the default is written back
            // and handler fires during initialization; a level control that is already subscribed
            // is rebuilt at this point.
            if(ddi!=null)
                ddlIndustryType.SelectedItem=ddi;
            else
                ddlIndustryType.SelectedIndex = 0;
            
        }


        /// <summary>
        /// Raised after every selection change with the combo box text as the third argument;
        /// OfficeIndustryLevelParaFrm subscribes through its SetBindControl.
        /// </summary>
        public event ComboxCustomEvents.ComboxSelectIndexChangedEventHandle handler;

        private void ddlIndustryType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlIndustryType.SelectedItem != null)
            {
                // The as cast yields null for any item that is not a DropDownItem, so only
                // DropDownItem entries may be added to this list.
                string value = (ddlIndustryType.SelectedItem as DropDownItem).Value;
                DataType.DefaultValue = value;
                DefaultValue.Value = value;
            }
            if (handler != null)
                handler(sender, e, ddlIndustryType.Text);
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
            this.pnlRight = new System.Windows.Forms.Panel();
            this.ddlIndustryType = new System.Windows.Forms.ComboBox();
            this.emPanelControl2 = new System.Windows.Forms.Panel();
            this.emLabelControl1 = new System.Windows.Forms.Label();
            this.emPanelControl1 = new System.Windows.Forms.Panel();
            this.pnlRight.SuspendLayout();
            this.emPanelControl2.SuspendLayout();
            this.emPanelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlRight
            // 
            this.pnlRight.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlRight.Controls.Add(this.ddlIndustryType);
            this.pnlRight.Location = new System.Drawing.Point(81, 3);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Padding = new System.Windows.Forms.Padding(6);
            this.pnlRight.Size = new System.Drawing.Size(184, 34);
            this.pnlRight.TabIndex = 1;
            // 
            // ddlIndustryType
            // 
            this.ddlIndustryType.FormattingEnabled = true;
            this.ddlIndustryType.Location = new System.Drawing.Point(9, 5);
            this.ddlIndustryType.Name = "ddlIndustryType";
            this.ddlIndustryType.Size = new System.Drawing.Size(146, 20);
            this.ddlIndustryType.TabIndex = 0;
            this.ddlIndustryType.SelectedIndexChanged += new System.EventHandler(this.ddlIndustryType_SelectedIndexChanged);
            // 
            // emPanelControl2
            // 
            this.emPanelControl2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.emPanelControl2.Controls.Add(this.emLabelControl1);
            this.emPanelControl2.Location = new System.Drawing.Point(5, 3);
            this.emPanelControl2.Name = "emPanelControl2";
            this.emPanelControl2.Size = new System.Drawing.Size(70, 34);
            this.emPanelControl2.TabIndex = 0;
            // 
            // emLabelControl1
            // 
            this.emLabelControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.emLabelControl1.AutoSize = true;
            this.emLabelControl1.Location = new System.Drawing.Point(6, 5);
            this.emLabelControl1.Name = "emLabelControl1";
            this.emLabelControl1.Size = new System.Drawing.Size(48, 14);
            this.emLabelControl1.TabIndex = 0;
            this.emLabelControl1.Text = "行业标准";
            // 
            // emPanelControl1
            // 
            this.emPanelControl1.Controls.Add(this.pnlRight);
            this.emPanelControl1.Controls.Add(this.emPanelControl2);
            this.emPanelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.emPanelControl1.Location = new System.Drawing.Point(0, 0);
            this.emPanelControl1.Name = "emPanelControl1";
            this.emPanelControl1.Size = new System.Drawing.Size(270, 40);
            this.emPanelControl1.TabIndex = 3;
            // 
            // OfficeIndustryTypeParaFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.emPanelControl1);
            this.Name = "OfficeIndustryTypeParaFrm";
            this.Size = new System.Drawing.Size(270, 40);
            this.pnlRight.ResumeLayout(false);
            this.emPanelControl2.ResumeLayout(false);
            this.emPanelControl2.PerformLayout();
            this.emPanelControl1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
