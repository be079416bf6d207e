/*
 * A label whose background switches between two images drawn by CommonControlFun.DrawImage from
 * specs under the image root: the normal image on resize and mouse leave, the hover image on mouse
 * enter. Each image is built lazily and cached, so it is drawn at most once, at the control width
 * current when first needed and at a DPI-scaled height fixed in the constructor. Disposal clears
 * the cached references and the root path.
 */
namespace CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseControl
{
    using CalveTor.ParameterForm;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// label 背景工具  将原先的控件更换为显示时纯背景色，鼠标移上去为选中时的背景色
    /// </summary>
    public class UCLabel : Label
    {
        private string rootPath;

        /// <summary>
        /// Image spec for the normal state, passed with rootPath to CommonControlFun.DrawImage.
        /// </summary>
        private string fileinfo = "file='IndicatorButton.png' source='0,0,26,24' corner='1,0,1,0'";
        /// <summary>
        /// Image spec for the hover state, drawn the same way.
        /// </summary>
        private string fileinfo2 = "file='IndicatorButton.png' source='52,0,78,24' corner='1,0,1,0'";

        private Image image1;
        private Image image2;

        public UCLabel()
        {
            InitializeComponent();
            // Fixed image height, scaled from 24 by the DPI helper; the images use this rather
            // than the label's own height.
            imageHeight = CalveTor.UI.Base.DPIHelper.Instance.GetDPIValue(24);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,((byte)(134)));
            this.AutoSize = false;
            TextAlign = ContentAlignment.MiddleCenter;
            rootPath = CommonControlFun.GetImageRoot();
            this.Disposed += new EventHandler(UCLabel_Disposed);
        }

        void UCLabel_Disposed(object sender, EventArgs e)
        {
            image1 = null;
            image2 = null;
            rootPath = null;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Drawn only while the field is null, so later size changes do not redraw it at a new
            // width.
            if (image2 == null) image2 = CommonControlFun.DrawImage(rootPath, fileinfo2, new Rectangle(0, 0, this.Width, imageHeight));
            this.BackgroundImage = image2;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (image1 == null) image1 = CommonControlFun.DrawImage(rootPath, fileinfo, new Rectangle(0, 0, this.Width, imageHeight));
            this.BackgroundImage = image1;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Resizing fills both caches if empty and resets to the normal image, even when the
            // mouse is over the label.
            if (image1 == null) image1 = CommonControlFun.DrawImage(rootPath, fileinfo, new Rectangle(0, 0, this.Width, imageHeight));
            if (image2 == null) image2 = CommonControlFun.DrawImage(rootPath, fileinfo2, new Rectangle(0,0,this.Width,imageHeight));
            this.BackgroundImage = image1;
        }

        #region 重写@Override

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        private int imageHeight;

        #region 组件设计器生成的代码

        private System.ComponentModel.IContainer components = null;
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
           
        }

        #endregion

    }
}
