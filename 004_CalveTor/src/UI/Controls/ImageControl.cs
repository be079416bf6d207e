/*
 * An empty UserControl with a default size of 27×22 and font-based autoscaling; Dispose releases
 * the components container only when disposing is true and the container is not null.
 */
using System.Windows.Forms;

namespace CalveTor.UI.Controls
{
    public class ImageControl: UserControl
    {
        private System.ComponentModel.IContainer components = null;

        public ImageControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ImageControl";
            this.Size = new System.Drawing.Size(27, 22);
            this.ResumeLayout(false);
        }
    }

}
