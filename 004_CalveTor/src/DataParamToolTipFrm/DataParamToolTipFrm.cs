/*
 * A borderless pop-up form that shows a description text, kept as one shared instance. GetInstance
 * builds the form on its first call, and callers then pass a caption and a text to
 * InitParamFrmSetting. That method sizes the form and passes it to AppRender. The label's size is
 * set only once, in the constructor, from the panel's designer size. Each later call reuses that
 * label size and recomputes the form's height and width from the panel and the label.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EmAppBase;

namespace CalveTor.DataParamToolTipFrm
{
    public class DataParamToolTipFrm : EMBaseForm
    {
        /// <summary>
        /// The shared instance handed out by GetInstance. It stays null until the first call.
        /// </summary>
        private static DataParamToolTipFrm dataParamToolTipFrm;
        /// <summary>
        /// 鼠标相对该窗体的偏移宽高坐标
        /// </summary>
        public Point mouseOffset;
       
        private System.Windows.Forms.Panel pnlTop;
        public bool isMouseDown = false;
        private System.Windows.Forms.Label lblDESC;
        /// <summary>
        /// 必须依赖的属性
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public DataParamToolTipFrm()
        {
            InitializeComponent();
            //设置显示风格
            Style = EMBaseFormStyle.NoTitle;

            // This has to run after InitializeComponent, because it reads pnlTop and writes
            // lblDESC, which exist only once the designer code has created them.
            SetLable();
        }

        /// <summary>
        /// 参数描述内容自动换行
        /// </summary>
        public void SetLable()
        {
            // With the designer's 620 by 480 panel this gives a 610 by 455 label. Placed at 10,10,
            // that label sits inside the panel.
            lblDESC.Size = new Size(this.pnlTop.Width - 10, this.pnlTop.Height-25);
        }
        public static DataParamToolTipFrm GetInstance()
        {
            // Creates the form only while the field is null, so every later call returns the same
            // object.
            return dataParamToolTipFrm ??(dataParamToolTipFrm = new DataParamToolTipFrm());
        }

        /// <summary>
        /// 重载初始化参数释义窗体设置
        /// </summary>
        /// <param name="indicatorName">指标中文名称</param>
        /// <param name="content">提示内容</param>
        public  void InitParamFrmSetting(string indicatorName, string content)
        {
          
            // Layout stays suspended while the text and the size change, so the form is laid out
            // once when ResumeLayout runs.
            this.SuspendLayout();
            this.lblDESC.Text = content;
            this.Text = indicatorName;
            // The height is recomputed from the panel on each call. The width is set 20 wider
            // than the panel width the label was sized from.
            this.Height = 24 + this.pnlTop.Height;
            // With the 610-wide label from the constructor, the form becomes 640 wide.
            this.Width = this.lblDESC.Width + 10 + 20;

            this.ResumeLayout();
            this.PerformLayout();
            AppRender.AddToRender(this, true);
        }


        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose and only if it was
            // created. base.Dispose runs in both cases.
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
            this.pnlTop = new System.Windows.Forms.Panel();
            this.lblDESC = new System.Windows.Forms.Label();
            this.pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.lblDESC);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(620, 480);
            this.pnlTop.TabIndex = 1;
            // 
            // lblDESC
            // 
            this.lblDESC.Location = new System.Drawing.Point(10, 10);
            this.lblDESC.Name = "lblDESC";
            this.lblDESC.Size = new System.Drawing.Size(610, 470);
            this.lblDESC.TabIndex = 49;
            this.lblDESC.Text = "描述内容";

            // 
            // DataParamToolTipFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(620, 480);
            this.Controls.Add(this.pnlTop);
            this.DoubleBuffered = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataParamToolTipFrm";
            this.Text = "参数释义";
            this.pnlTop.ResumeLayout(false);
            this.ResumeLayout(false);
        }



        #endregion


    }
}
