/*
 * Code-behind for the main view; the constructor only loads the markup, with no logic or state.
 */
using System.Windows;
using System.Windows.Controls;

namespace WordVstoTest.TaskPanelControl.WPFControls
{
    /// <summary>
    /// MainView.xaml 的交互逻辑
    /// </summary>
    public partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
