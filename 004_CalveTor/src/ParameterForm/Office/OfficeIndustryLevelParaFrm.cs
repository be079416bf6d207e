/*
 * Offers a drop-down of industry classification levels whose entries depend on the standard chosen
 * in a sibling OfficeIndustryTypeParaFrm. SetBindControl finds that sibling among the layout's
 * controls and subscribes to its selection event. Each event clears the list and refills it
 * through one of four bind methods, which select the first entry. The selected level then flows
 * into DataType.DefaultValue and DefaultValue.Value and is reported through _chengedEvent. Until
 * the sibling first raises its event, the list holds the four items set in InitializeComponent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Entity;
using CalveTor.Data.Define.CustomIndicator.Entity;

using CalveTor.EventHandle;


namespace CalveTor.ParameterForm.Office
{
    public class OfficeIndustryLevelParaFrm : BaseUserControl
    {
        private ComboBox ddlIndustryLevel;
        private System.Windows.Forms.Panel pnlRight;
        private Label emLabelControl1;
        private Panel emPanelControl1;
        private Panel emPanelControl2;
        private System.ComponentModel.IContainer components = null;
        public OfficeIndustryLevelParaFrm()
            : base()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Every item is cast to BaseUserControl, so the collection must hold only such controls,
        /// and one whose DataType.Type is "110" is cast to OfficeIndustryTypeParaFrm. Each call
        /// adds another subscription, so calling it twice rebuilds the list twice per change.
        /// </summary>
        public override void SetBindControl(TableLayoutControlCollection controls)
        {
            foreach (var item in controls)
            {
                if (((BaseUserControl)item).DataType.Type == "110")
                {
                    OfficeIndustryTypeParaFrm typeControl = (OfficeIndustryTypeParaFrm)item;
                    typeControl.handler += new ComboxCustomEvents.ComboxSelectIndexChangedEventHandle(typeControl_handler);
                }
            }
        }

        /// <summary>
        /// Receives the type control's combo box text as industryTypeCode. Clearing first lets each
        /// bind method append onto an empty list. Any non-empty text that matches no case gets the
        /// same list as the first case, and null or empty text leaves the list empty.
        /// </summary>
        void typeControl_handler(object sender, EventArgs e, object industryTypeCode)
        {
            ddlIndustryLevel.Items.Clear();
            String s = "";
            if (industryTypeCode != null)
                s = industryTypeCode.ToString();
            if (!string.IsNullOrEmpty(s))
            {
                switch (s)
                {
                    case "东财行业":
                        BindDDLDC();
                        break;
                    case "申万行业":
                        BindDDLSW();
                        break;
                    case "证监会行业":
                        BindDDLZZH();
                        break;
                    case "GICS行业":
                        BindDDLGICS();
                        break;
                    default:
                        BindDDLDC();
                        break;
                }
            }
            else
            {
                ddlIndustryLevel.Items.Clear();
            }
        }

        private void BindDDLZZH()
        {
            //证监会行业
            ddlIndustryLevel.Items.Add("门类行业");
            ddlIndustryLevel.Items.Add("次类行业（限制造业）");
            ddlIndustryLevel.Items.Add("大类行业");
            ddlIndustryLevel.Items.Add("中类行业");
            ddlIndustryLevel.Items.Add("全部明细");
            ddlIndustryLevel.Items.Add("门类-此类");
            // Setting index 0 raises SelectedIndexChanged, so the first level is written to the
            // parameter and reported at once; the other three bind methods end the same way.
            ddlIndustryLevel.SelectedIndex = 0;
             
        }
        private void BindDDLDC()
        {
            ddlIndustryLevel.Items.Add("一级行业");
            ddlIndustryLevel.Items.Add("二级行业");
            ddlIndustryLevel.Items.Add("三级行业");
            ddlIndustryLevel.Items.Add("全部明细");
            ddlIndustryLevel.SelectedIndex = 0;
        }
        private void BindDDLSW()
        {
            ddlIndustryLevel.Items.Add("一级行业");
            ddlIndustryLevel.Items.Add("二级行业");
            ddlIndustryLevel.Items.Add("三级行业");
            ddlIndustryLevel.Items.Add("全部明细");
            ddlIndustryLevel.SelectedIndex = 0;
        }
        /// <summary>
        /// This list has a fourth level before the all-details entry, one more level than the two
        /// lists above it.
        /// </summary>
        private void BindDDLGICS()
        {
            ddlIndustryLevel.Items.Add("一级行业");
            ddlIndustryLevel.Items.Add("二级行业");
            ddlIndustryLevel.Items.Add("三级行业");
            ddlIndustryLevel.Items.Add("四级行业");
            ddlIndustryLevel.Items.Add("全部明细");        
            ddlIndustryLevel.SelectedIndex = 0;

        }

        /// <summary>
        /// 为每个参数赋初村值
        /// </summary>
        /// <param name="_objParam"></param>
        public override void InitializeData(ParamterObject _objParam)
        {            
            // DataType is replaced only when it already holds a value; the label text comes from
            // the passed parameter either way.
            if (DataType != null)
            {
                DataType = _objParam;
            }
            emLabelControl1.Text = _objParam.Description;
        }
        /// <summary>
        /// Copies the selected level's text into both DataType and DefaultValue, then raises
        /// _chengedEvent even when nothing is selected.
        /// </summary>
        private void ddlIndustryLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlIndustryLevel.SelectedItem != null)
            {             
                string strValue = ddlIndustryLevel.SelectedItem.ToString();
                    DataType.DefaultValue = strValue;
                    DefaultValue.Value = strValue;
                
            }
            if( _chengedEvent!=null)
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
            this.ddlIndustryLevel = new System.Windows.Forms.ComboBox();
            this.pnlRight = new System.Windows.Forms.Panel();
            this.emLabelControl1 = new System.Windows.Forms.Label();
            this.emPanelControl1 = new System.Windows.Forms.Panel();
            this.emPanelControl2 = new System.Windows.Forms.Panel();
            this.pnlRight.SuspendLayout();
            this.emPanelControl1.SuspendLayout();
            this.emPanelControl2.SuspendLayout();
            this.SuspendLayout();
            // 
            // ddlIndustryLevel
            // 
            this.ddlIndustryLevel.FormattingEnabled = true;
            this.ddlIndustryLevel.Items.AddRange(new object[] {
            "11",
            "22",
            "33",
            "44"});
            this.ddlIndustryLevel.Location = new System.Drawing.Point(9, 5);
            this.ddlIndustryLevel.Name = "ddlIndustryLevel";
            this.ddlIndustryLevel.Size = new System.Drawing.Size(146, 20);
            this.ddlIndustryLevel.TabIndex = 0;
            this.ddlIndustryLevel.SelectedIndexChanged += new System.EventHandler(this.ddlIndustryLevel_SelectedIndexChanged);
            // 
            // pnlRight
            // 
            this.pnlRight.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlRight.Controls.Add(this.ddlIndustryLevel);
            this.pnlRight.Location = new System.Drawing.Point(81, 3);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Padding = new System.Windows.Forms.Padding(6);
            this.pnlRight.Size = new System.Drawing.Size(184, 34);
            this.pnlRight.TabIndex = 1;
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
            this.emLabelControl1.Text = "行业级别";
            // 
            // emPanelControl1
            // 
            this.emPanelControl1.Controls.Add(this.pnlRight);
            this.emPanelControl1.Controls.Add(this.emPanelControl2);
            this.emPanelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.emPanelControl1.Location = new System.Drawing.Point(0, 0);
            this.emPanelControl1.Name = "emPanelControl1";
            this.emPanelControl1.Size = new System.Drawing.Size(270, 40);
            this.emPanelControl1.TabIndex = 4;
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
            // OfficeIndustryLevelParaFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.emPanelControl1);
            this.Name = "OfficeIndustryLevelParaFrm";
            this.Size = new System.Drawing.Size(270, 40);
            this.pnlRight.ResumeLayout(false);
            this.emPanelControl1.ResumeLayout(false);
            this.emPanelControl2.ResumeLayout(false);
            this.emPanelControl2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
