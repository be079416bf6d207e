/*
 * Shows one combo box of DropDownItem choices whose items and caption are supplied through the
 * three-argument InitializeData, and adds those items to the combo on Load. A selection change
 * raises the inherited _chengedEvent delegate, and the handler subscribed to ChengedEvent copies
 * the selected item's Value into DataType.DefaultValue. The Return key or a mouse release in the
 * combo calls SetOkButtonFocus.
 */
using System;
using System.Collections.Generic;
using CalveTor.Entity;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.Data.Define.CustomIndicator.Entity;

namespace CalveTor.ParameterForm
{
    public partial class MathMethodParamUC : BaseUserControl
    {
        private List<DropDownItem> _DropDownItemList;

        public MathMethodParamUC()
        {
            InitializeComponent();
            this.ChengedEvent += new EventHandler(MathMethodParamUC_ChengedEvent);
            this.Load += new EventHandler(MathMethodParamUC_Load);
            this.cbMethod.SelectedIndexChanged += new EventHandler(cbMethod_SelectedIndexChanged);
            this.cbMethod.MouseUp += new MouseEventHandler(cbMethod_MouseUp);
            this.cbMethod.KeyDown += new KeyEventHandler(cbMethod_KeyDown);
        }

        private void cbMethod_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                SetOkButtonFocus();
            }
        }

        private void cbMethod_MouseUp(object sender, MouseEventArgs e)
        {
            SetOkButtonFocus();
        }

        private void MathMethodParamUC_Load(object sender, EventArgs e)
        {
            this.InitializeData();
        }

        /// <summary>
        /// InitializeData with a list must run before Load. Otherwise DropDownItemList is null,
        /// ToArray throws, and the exception is only logged, which leaves the combo empty.
        /// </summary>
        private void InitializeData()
        {
            try
            {
                this.cbMethod.Items.AddRange(this.DropDownItemList.ToArray());
            }
            catch (Exception exp)
            {

                LogUtility.LogTableMessage("数据中心：" + exp.Message + exp.StackTrace);
            }

        }

        public List<DropDownItem> DropDownItemList
        {
            get { return _DropDownItemList; }
            set { _DropDownItemList = value; }
        }

        public override void InitializeData(ParamterObject _objParam, List<DropDownItem> list, string caption)
        {
            // DataType is replaced only when both it and the argument are non-null, and a null
            // caption keeps the designer's label text.
            if (this.DataType != null && _objParam != null)
            {
                this.DataType = _objParam;
            }

            this.DropDownItemList = new List<DropDownItem>();
            this.DropDownItemList = list;

            if (caption != null)
            {
                this.lblFirst.Text = caption;
            }
        }

        /// <summary>
        /// With no item selected, the cast yields null and reading Value throws; the exception is
        /// logged and DefaultValue is left unchanged. No item is preselected, so nothing is stored
        /// until one is chosen.
        /// </summary>
        private void MathMethodParamUC_ChengedEvent(object sender, EventArgs e)
        {
            if (this.DataType != null)
            {
                try
                {
                    this.DataType.DefaultValue = (this.cbMethod.SelectedItem as DropDownItem).Value;
                }
                catch (Exception exp)
                {

                    LogUtility.LogTableMessage("数据中心：" + exp.Message + exp.StackTrace);
                }
            }
        }

        /// <summary>
        /// Does nothing when no handler is attached to _chengedEvent.
        /// </summary>
        private void cbMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._chengedEvent != null)
                this._chengedEvent(sender, e);
        }

        #region 组件设计器生成的代码

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
