/*
 * Empty UserControl shell. The constructor only creates a component container and sets font-based
 * autoscaling, and Dispose releases that container before the base control.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace CalveTor.UI.Controls
{
    public class UserNumericUpDown : UserControl
    {

        public UserNumericUpDown()
        {
            InitializeComponent();
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
