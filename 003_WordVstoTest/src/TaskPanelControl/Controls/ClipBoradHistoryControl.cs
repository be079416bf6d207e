/*
 * Hosts a WPF HistoryView inside this WinForms control's ElementHost, binding it to the add-in's
 * history view model, and takes focus when the control is clicked.
 */
using System.Windows.Forms;
using WordVstoTest.TaskPanelControl.WPFControls;

namespace WordVstoTest.TaskPanelControl.Controls
{
    public partial class ClipBoradHistoryControl : UserControl
    {
        public ClipBoradHistoryControl()
        {
            InitializeComponent();

            var liveView = new HistoryView();
            liveView.DataContext = Globals.ThisAddIn.HistoryViewModel;

            this.wpfLiveEleHost.Child = liveView;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Takes keyboard focus on a click before the base mouse-down handling runs.
            this.Focus();
            base.OnMouseDown(e);
        }
    }
}
