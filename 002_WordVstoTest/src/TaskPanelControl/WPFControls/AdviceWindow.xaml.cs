/*
 * Each button sets its own flag and then closes the window. Closing it any other way leaves both
 * IsSure and IsDelete false, which tells cancel apart from confirm and delete.
 */
using System.Windows;

namespace WordVstoTest.TaskPanelControl.WPFControls
{
    /// <summary>
    /// 审阅意见输入框: IsSure when confirmed, IsDelete when the advice is to be removed.
    /// </summary>
    public partial class AdviceWindow : Window
    {
        public bool IsSure { get; private set; }

        public bool IsDelete { get; private set; }

        public AdviceWindow()
        {
            InitializeComponent();
        }

        public void SetInputTxt(string text)
        {
            // A null text is shown as an empty box.
            inputTxt.Text = text ?? string.Empty;
        }

        public string GetInputTxt()
        {
            return inputTxt.Text;
        }

        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            IsSure = true;
            Close();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            IsDelete = true;
            Close();
        }
    }
}
