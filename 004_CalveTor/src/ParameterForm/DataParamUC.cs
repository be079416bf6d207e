/*
 * Builds a single-column table of parameter editors, one row for each visible ParamterObject, and
 * reports their values back as hashtables. InitParamFrmSetting clears the table and asks
 * ParameterFormSize.GetUCWithSize for an editor for each parameter. Each row gets a fixed height
 * equal to its editor's height, and those heights are totalled into UCHeight. Each editor's change
 * and cell-pick events are rewired to this control's ChengedEvent and ExcelRangeSelectEvent.
 * GetParasValue and GetParasValueByName then read the current value of every row.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System;

using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Entity;
using CalveTor.CommData;

namespace CalveTor.ParameterForm
{
    public class DataParamUC : UserControl
    {
        private int _UCHeight = 0;

        /// <summary>
        /// Holds the sum of the row heights plus 10, set by InitParamFrmSetting. The control's own
        /// Height is set to 1 there, so this is the content size this code reports.
        /// </summary>
        public int UCHeight
        {
            get { return _UCHeight; }
            set { _UCHeight = value; }
        }

        /// <summary>
        /// 是否显示单元格拾取
        /// </summary>
        private bool _IsShowRangeSelect = false;

        /// <summary>
        /// 是否显示单元格拾取
        /// </summary>
        public bool IsShowRangeSelect
        {
            // This value is read while rows are built, so it has to be set before
            // InitParamFrmSetting; changing it later does not reach rows that already exist.
            get { return _IsShowRangeSelect; }
            set { _IsShowRangeSelect = value; }
        }

        /// <summary>
        /// Set to null when InitParamFrmSetting receives a null list.
        /// </summary>
        List<ParamterObject> _tempListParameter = new List<ParamterObject>();
        private System.ComponentModel.IContainer components = null;
        public DataParamUC()
        {
            InitializeComponent();
        }

        public DataParamUC(List<ParamterObject> li)
            : this()
        {

        }

        /// <summary>
        /// Keys are each row's DataType.Type, and values are the editor's DefaultValue.Value, with
        /// null turned into an empty string. Hashtable.Add throws ArgumentException if two rows
        /// share a Type.
        /// </summary>
        public Hashtable GetParasValue()
        {
            Hashtable hash = new Hashtable();
            foreach (BaseUserControl item in this.tlpCtls.Controls)
            {
                hash.Add(item.DataType.Type, item.DefaultValue.Value ?? "");
            }
            return hash;
        }

        /// <summary>
        /// Same as GetParasValue but keyed by DataType.Name, so two rows with the same Name make
        /// Add throw.
        /// </summary>
        public Hashtable GetParasValueByName()
        {
            Hashtable hash = new Hashtable();
            foreach (BaseUserControl item in this.tlpCtls.Controls)
            {
                hash.Add(item.DataType.Name, item.DefaultValue.Value ?? "");
            }
            return hash;
        }

        /// <summary>
        /// A null list empties the table and returns false. Any other list, even an empty one,
        /// rebuilds the table and returns true.
        /// </summary>
        public bool InitParamFrmSetting(List<ParamterObject> list)
        {
            if (list == null)
            {
                this.tlpCtls.Controls.Clear();
                this.tlpCtls.RowCount = 1;
                this.tlpCtls.RowStyles.Clear();

                this._tempListParameter = null;
                return false;
            }
            // The control's height collapses to 1 here; the content height is reported through
            // UCHeight instead.
            this.Height = 1;

            this.tlpCtls.Controls.Clear();
            this.tlpCtls.RowCount = 1;
            this.tlpCtls.RowStyles.Clear();
            int height = 0;
            int rowCount = 1;
            try
            {
                foreach (ParamterObject item in list)
                {
                    // Hidden parameters get no row and add nothing to the height or the row count.
                    if (item.IsHide)
                    {
                        continue;
                    }

                    tlpCtls.RowCount = rowCount;
                    BaseUserControl baseControl = ParameterFormSize.GetUCWithSize(item);


                    // A parameter for which GetUCWithSize returns null is skipped the same way, so
                    // row indexes stay consecutive.
                    if (baseControl != null)
                    {
                        // Range-select visibility and DataType are set before the row is placed,
                        // and the row height is fixed at the editor's height. Rows of 40, 40 and
                        // 30 give a UCHeight of 120.
                        baseControl.SetRangeSelectVisible(IsShowRangeSelect);
                        baseControl.DataType = item;
                        height += baseControl.Height;

                        tlpCtls.RowCount = rowCount;
                        baseControl.Dock = DockStyle.Fill;
                        baseControl.ChengedEvent += new EventHandler(baseControl_ChengedEvent);
                        baseControl.ExcelRangeSelectEvent += new EventHandler(baseControl_ExcelRangeSelectEvent);
                        tlpCtls.RowStyles.Add(new RowStyle(SizeType.Absolute, baseControl.Height));
                        tlpCtls.Controls.Add(baseControl, 0, rowCount - 1);
                        rowCount++;
                        // A linked editor receives the table's control collection at the moment it
                        // is added, when that collection holds only the editor itself and the rows
                        // above it.
                        if (baseControl.IsLinkControl)
                        {
                            baseControl.SetBindControl(tlpCtls.Controls);
                        }
                    }
                }
            }
            catch
            {
            }
            // An exception while building rows ends the loop without being reported. The rows
            // already added stay, UCHeight counts only them, and the method still returns true.
            UCHeight = height + 10;
            return true;
        }

        /// <summary>
        /// Builds rows the same way as the one-argument overload, and also calls
        /// ShowSecurityCheckBox on every editor before placing it.
        /// </summary>
        public bool InitParamFrmSetting(List<ParamterObject> list, bool isShowSecurityCheckBox)
        {
            if (list == null)
            {
                this.tlpCtls.Controls.Clear();
                this.tlpCtls.RowCount = 1;
                this.tlpCtls.RowStyles.Clear();

                this._tempListParameter = null;
                return false;
            }
            this.Height = 1;

            this.tlpCtls.Controls.Clear();
            this.tlpCtls.RowCount = 1;
            this.tlpCtls.RowStyles.Clear();
            int height = 0;
            int rowCount = 1;
            try
            {
                foreach (ParamterObject item in list)
                {
                    if (item.IsHide)
                    {
                        continue;
                    }

                    tlpCtls.RowCount = rowCount;
                    BaseUserControl baseControl = ParameterFormSize.GetUCWithSize(item);


                    if (baseControl != null)
                    {
                        baseControl.ShowSecurityCheckBox(isShowSecurityCheckBox);
                        baseControl.SetRangeSelectVisible(IsShowRangeSelect);
                        baseControl.DataType = item;
                        height += baseControl.Height;

                        tlpCtls.RowCount = rowCount;
                        baseControl.Dock = DockStyle.Fill;
                        baseControl.ChengedEvent += new EventHandler(baseControl_ChengedEvent);
                        baseControl.ExcelRangeSelectEvent += new EventHandler(baseControl_ExcelRangeSelectEvent);
                        tlpCtls.RowStyles.Add(new RowStyle(SizeType.Absolute, baseControl.Height));
                        tlpCtls.Controls.Add(baseControl, 0, rowCount - 1);
                        rowCount++;
                        if (baseControl.IsLinkControl)
                        {
                            baseControl.SetBindControl(tlpCtls.Controls);
                        }
                    }
                }
            }
            catch
            {
            }
            UCHeight = height + 10;
            return true;
        }

        /// <summary>
        /// 内容改变事件
        /// </summary>
        protected EventHandler _chengedEvent;

        /// <summary>
        /// 内容改变事件
        /// </summary>
        [Category("自定义事件"), Description("控件内容改变事件")]
        public event EventHandler ChengedEvent
        {
            add
            {
                _chengedEvent += value;
            }
            remove
            {
                _chengedEvent -= value;
            }
        }

        /// <summary>
        /// Excel 单元格拾取事件
        /// </summary>
        protected EventHandler _excelRangeSelectHandler;

        /// <summary>
        /// Excel 单元格拾取事件
        /// </summary>
        [Category("自定义事件"), Description("Excel单元格拾取事件")]
        public event EventHandler ExcelRangeSelectEvent
        {
            // The handler is removed before it is added, so subscribing the same handler twice
            // keeps a single copy. ChengedEvent keeps every subscription.
            add
            {
                this._excelRangeSelectHandler -= value;
                this._excelRangeSelectHandler += value;
            }
            remove
            {
                this._excelRangeSelectHandler -= value;
            }
        }

        /// <summary>
        /// Re-raises an editor's change event to this control's subscribers, passing the editor,
        /// not this control, as sender. With no subscribers nothing happens.
        /// </summary>
        void baseControl_ChengedEvent(object sender, EventArgs e)
        {
            if (this._chengedEvent != null)
            {
                this._chengedEvent(sender, e);
            }
        }

        void baseControl_ExcelRangeSelectEvent(object sender, EventArgs e)
        {
            if (this._excelRangeSelectHandler != null)
            {
                this._excelRangeSelectHandler(sender, e);
            }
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
            this.emPanelControl1 = new System.Windows.Forms.Panel();
            this.tlpCtls = new System.Windows.Forms.TableLayoutPanel();
            this.emPanelControl1.SuspendLayout();
            this.SuspendLayout();
            this.emPanelControl1.Controls.Add(this.tlpCtls);
            this.emPanelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.emPanelControl1.Location = new System.Drawing.Point(0, 0);
            this.emPanelControl1.Name = "emPanelControl1";
            this.emPanelControl1.Size = new System.Drawing.Size(270, 40);
            this.emPanelControl1.TabIndex = 0;
            this.tlpCtls.ColumnCount = 1;
            this.tlpCtls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpCtls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpCtls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpCtls.Location = new System.Drawing.Point(0, 0);
            this.tlpCtls.Name = "tlpCtls";
            this.tlpCtls.RowCount = 2;
            this.tlpCtls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tlpCtls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpCtls.Size = new System.Drawing.Size(270, 40);
            this.tlpCtls.TabIndex = 11;
            // 
            // DataParamUC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.emPanelControl1);
            this.Name = "DataParamUC";
            this.Size = new System.Drawing.Size(270, 40);
            this.emPanelControl1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel emPanelControl1;
        private System.Windows.Forms.TableLayoutPanel tlpCtls;

    }
}
