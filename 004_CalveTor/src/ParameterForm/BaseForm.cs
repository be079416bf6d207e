/*
 * Base window for the parameter forms, built on EMBaseForm: its layout setup fixes a 619×384
 * client area and turns on double buffering. Disposal frees container1 when it is set, then hands
 * off to the base form.
 */
using EmAppBase;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalveTor.ParameterForm
{
    /// <summary>
    /// CalveTor所有基类Form
    /// 需要继承此基类
    /// </summary>
    public class BaseForm : EMBaseForm
    {
        /// <summary>
        /// 类构造方法
        /// </summary>
        public BaseForm()
        {
            InitializeComponent();
        }

        Container container1 = null;
        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing">是否释放资源</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (container1 != null))
            {
                container1.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            SuspendLayout();
			this.ClientSize = new System.Drawing.Size(619, 384);
			this.DoubleBuffered = true;// 双缓冲防止闪烁
			this.Name = "BaseForm";
            this.ResumeLayout(false);
        }
    }
}
