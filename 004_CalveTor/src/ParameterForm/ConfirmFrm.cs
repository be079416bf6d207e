/*
 * Button strip whose Confirm and Close clicks are passed on as the OnSaveParameter and
 * OnCloseParameter events, with the clicked button as sender; when nobody subscribes a click does
 * nothing.
 */
using System;
using System.Windows.Forms;
using CalveTor.Entity;

namespace CalveTor.ParameterForm
{
    public partial class ConfirmFrm : BaseUserControl
    {
        /// <summary>
        /// 初始化 <see cref="ConfirmFrm"/> 类的新实例。
        /// </summary>
        public ConfirmFrm()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// 当在参数定制窗体中操作后点击保存按钮后フ生
        /// </summary>
        public event EventHandler OnSaveParameter;

        /// <summary>
        /// 当在参数定制窗体中操作后点击关闭按钮后フ生
        /// </summary>
        public event EventHandler OnCloseParameter;

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            if (OnSaveParameter != null)
                OnSaveParameter(sender, e);
        }

        /// <summary>
        /// Lets a host move keyboard focus to the Confirm button.
        /// </summary>
        public void SetOkButtonFocus()
        {
            btnConfirm.Focus();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            if (OnCloseParameter != null)
                OnCloseParameter(sender, e);
        }

        /// <summary>
        /// 初始化指标参数相关事件
        /// </summary>
        public override void InitEvents()
        {
            base.InitEvents();
        }
    }
}
