/*
 * Code-behind for the login view: the constructor loads the markup and attaches a Loaded handler
 * whose body is empty.
 */
using System.Windows;
using System.Windows.Controls;

namespace WordVstoTest.TaskPanelControl.WPFControls
{
    /// <summary>
    /// LoginView.xaml 的交互逻辑
    /// </summary>
    public partial class LoginView : UserControl
    {
        public LoginView()
        {
            InitializeComponent();
            this.Loaded += LoginView_Loaded;
        }

        private void LoginView_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
