/*
 * Hosts the WPF MainView inside a WinForms user control through an ElementHost docked to fill it,
 * so a WinForms task pane can show WPF content.
 */
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using WordVstoTest.TaskPanelControl.WPFControls;

namespace WordVstoTest.TaskPanelControl.Controls.Panels
{
    /// <summary>
    /// Task pane control: a WinForms panel that fills itself with the WPF MainView.
    /// </summary>
    public class MainViewPanel : UserControl
    {
        private ElementHost elementHost;
        public MainView mainView;

        public MainViewPanel()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.elementHost = new ElementHost();
            this.mainView = new MainView();
            this.SuspendLayout();
            this.elementHost.Dock = DockStyle.Fill;
            this.elementHost.Name = "elementHost";
            this.elementHost.Child = this.mainView;
            this.Controls.Add(this.elementHost);
            this.Name = "MainViewPanel";
            this.ResumeLayout(false);
        }
    }
}
