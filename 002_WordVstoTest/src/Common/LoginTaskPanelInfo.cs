/*
 * Builds the login pane, which has a single view bound to LoginViewModel; that view model also
 * receives MainViewModel. CustomTaskPanelManager creates this pane during its Init and keeps the
 * view model's visibility in step with the pane. Under WPS the pane floats with a fixed height;
 * under Word it is docked on the right and cannot move.
 */
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools;
using WordVstoTest.TaskPanelControl;
using WordVstoTest.TaskPanelControl.Controls.Panels;
using WordVstoTest.TaskPanelControl.WPFControls;
using WordVstoTest.TaskPanelControl.WPFControls.Factorys;
using WordVstoTest.ViewModels;

namespace WordVstoTest.Common
{
    public class LoginTaskPanelInfo : CustomTaskPanelInfoBase
    {
        /// <summary>
        /// A public field that only Init assigns, so it is null before Init; the manager checks for
        /// that before using it.
        /// </summary>
        public LoginViewModel LoginViewModel;
        LoginViewContentFactory _LoginViewContentFactory = new LoginViewContentFactory();
        public override UIContentFactory UIContentFactory => _LoginViewContentFactory;
       

        public LoginTaskPanelInfo(Microsoft.Office.Interop.Word.Window Wn) : base(Wn)
        {

        }
        public override string CustomTaskPaneTitle => "新手指引";

        public override string DicKey => "LoginInfo";

        /// <summary>
        /// MainViewModel is created before LoginViewModel because LoginViewModel takes it.
        /// </summary>
        public override void Init()
        {
            MainViewPanel = new MainViewPanel();
            MainViewModel = new MainViewModel(_LoginViewContentFactory);
            LoginViewModel = new LoginViewModel(MainViewModel);
            _LoginViewContentFactory["Login"].DataContext = LoginViewModel;
            MainViewPanel.mainView.DataContext = MainViewModel;
        }
        public override int PaneWidth => Globals.ThisAddIn.DisplayHelper.LoginTaskPanelWidth;
        protected override void CreateTaskPanel()
        {
            CustomTaskPane = Globals.ThisAddIn.CustomTaskPanes.Add(MainViewPanel, CustomTaskPaneTitle, _bindWindow);
            CustomTaskPane.Width = (int)(PaneWidth * Globals.ThisAddIn.DPI);
            // Width is scaled the same way for both hosts.
            if (Globals.ThisAddIn.AppType == AppType.Wps)
            {
                CustomTaskPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionFloating;
                CustomTaskPane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNone;
                // Under WPS the height is 680 scaled by DPI, so a factor of 1.25 gives 850.
                CustomTaskPane.Height = (int)(680*Globals.ThisAddIn.DPI);
            }
            else
            {
                CustomTaskPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                CustomTaskPane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoChange;
            }
        }

       
    }
}
