/*
 * Hosts a VerComparison at the origin of a borderless form that has no icon and no taskbar entry.
 * The form's client size of 230 by 238 matches the control's designer size. Callers reach the
 * panel through Comparison or the public verComparison field.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Base;

namespace CalveTor.UI.Controls
{
    /// <summary>
    /// 浏览对比参数选择界面
    /// </summary>
    public class VerComparisonForm : Form
    {
        

        public VerComparison verComparison;
        /// <summary>
        /// 浏览对比参数选择控件
        /// </summary>
        public VerComparison Comparison
        {
            get { return verComparison; }
        }



        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="bType">浏览类型</param>
        public VerComparisonForm(BrowserType bType)
        {
            InitializeComponent();

            verComparison=new VerComparison(bType);
            verComparison.Location=new Point(0,0);
            Controls.Add(verComparison);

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
            // The panel is in Controls, so base.Dispose disposes it along with the form; the
            // reference is cleared only afterwards.
            base.Dispose(disposing);
            verComparison = null;
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // VerComparisonForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(230, 238);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "VerComparisonForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "VerComparisonForm";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
