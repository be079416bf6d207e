/*
 * Code-behind of the association view; it only loads its XAML content through InitializeComponent.
 */
using System.Windows.Controls;

namespace WordVstoTest.TaskPanelControl.WPFControls
{
    /// <summary>
    /// AssociateView.xaml 的交互逻辑
    /// </summary>
    public partial class AssociateView : UserControl
    {
        public AssociateView()
        {
            InitializeComponent();
        }
    }
}
