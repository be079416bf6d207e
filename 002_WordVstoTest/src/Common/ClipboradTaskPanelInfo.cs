/*
 * Builds the clipboard pane. Its single view binds to the add-in's HistoryViewModel rather than to
 * a view model owned by this pane. Under WPS the pane floats at a fixed height; under Word it is
 * docked on the right and cannot be moved.
 */
using WordVstoTest.TaskPanelControl;
using WordVstoTest.TaskPanelControl.Controls.Panels;
using WordVstoTest.TaskPanelControl.WPFControls;
using WordVstoTest.TaskPanelControl.WPFControls.Factorys;
using WordVstoTest.ViewModels;

namespace WordVstoTest.Common
{
    public class ClipboradTaskPanelInfo : CustomTaskPanelInfoBase
    {
        ClipboradViewContentFactory _clipViewContentFactory = new ClipboradViewContentFactory();
        public ClipboradTaskPanelInfo(Microsoft.Office.Interop.Word.Window Wn) : base(Wn)
        {
        }

        public override UIContentFactory UIContentFactory => _clipViewContentFactory;
        public override string CustomTaskPaneTitle => "剪切板";

        public override string DicKey => "Clipborad";
        public override int PaneWidth => Globals.ThisAddIn.DisplayHelper.ClipboradTaskPanelWidth;
        public override void Init()
        {
            MainViewPanel = new MainViewPanel();
            MainViewModel = new MainViewModel(_clipViewContentFactory);
            // No AllAssociationViewModel is involved, so Init needs nothing from the caller beyond
            // the add-in's HistoryViewModel.
            _clipViewContentFactory["Clipborad"].DataContext = Globals.ThisAddIn.HistoryViewModel;
            MainViewPanel.mainView.DataContext = MainViewModel;
        }

        protected override void CreateTaskPanel()
        {
            CustomTaskPane = Globals.ThisAddIn.CustomTaskPanes.Add(MainViewPanel, CustomTaskPaneTitle, _bindWindow);
            // Under WPS the height is 430 scaled by DPI, so a factor of 1.5 gives 645. Under Word
            // the height is left to the host.
            if (Globals.ThisAddIn.AppType == AppType.Wps)
            {
                CustomTaskPane.Width = (int)(PaneWidth * Globals.ThisAddIn.DPI);
                CustomTaskPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionFloating;
                CustomTaskPane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNone;
                CustomTaskPane.Height = (int)(430 * Globals.ThisAddIn.DPI);
            }
            else
            {
                CustomTaskPane.Width = (int)(PaneWidth * Globals.ThisAddIn.DPI);
                CustomTaskPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                CustomTaskPane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoChange;
            }
        }
    }
}
