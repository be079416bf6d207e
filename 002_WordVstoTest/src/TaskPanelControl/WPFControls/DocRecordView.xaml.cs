/*
 * Code-behind of the document record view; it only loads its XAML content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace WordVstoTest.TaskPanelControl.WPFControls
{
    /// <summary>
    /// DocRecordView.xaml 的交互逻辑
    /// </summary>
    public partial class DocRecordView : UserControl
    {
        public DocRecordView()
        {
            InitializeComponent();
        }
    }
}
