/*
 * Builds the review-mode pane, where one CheckViewModel is shared by the two views keyed CheckView
 * and CheckList. As with the other panes, the caller sets AllAssociationViewModel before Init, and
 * Init wires the view models. The base class then calls CreateTaskPanel the first time the pane is
 * shown.
 */
using HtmlAgilityPack;
using Microsoft.Office.Interop.Word;
 
using Microsoft.Office.Tools;
using WordVstoTest.Common;
using WordVstoTest.Entity;
using WordVstoTest.TaskPanelControl;
using WordVstoTest.TaskPanelControl.Controls.Panels;
using WordVstoTest.TaskPanelControl.WPFControls;
using WordVstoTest.TaskPanelControl.WPFControls.Factorys;
using WordVstoTest.ViewModels;
namespace WordVstoTest.Common
{
    public class CheckViewTaskPanelInfo : CustomTaskPanelInfoBase
    {
        public CheckViewTaskPanelInfo(Microsoft.Office.Interop.Word.Window Wn) : base(Wn)
        {

        }

        public CheckViewModel CheckViewModel { get; set; }
        public override int PaneWidth => Globals.ThisAddIn.DisplayHelper.CheckViewTaskPanelWidth;

        /// <summary>
        /// Held in a field so Init, MainViewModel and the UIContentFactory property all use the
        /// same factory instance.
        /// </summary>
        CheckViewContentFactory _checkViewContentFactory = new CheckViewContentFactory();
        public override UIContentFactory UIContentFactory => _checkViewContentFactory;
        public override string CustomTaskPaneTitle => "审阅模式";

        public override string DicKey => "CheckView";
        /// <summary>
        /// 文档中的底稿关联视图模型
        /// </summary>
        public AllAssociationViewModel AllAssociationViewModel { get; set; }
        /// <summary>
        /// MainViewModel is created before CheckViewModel because CheckViewModel takes it.
        /// AllAssociationViewModel has to be assigned by the caller before this runs.
        /// </summary>
        public override void Init()
        {
            MainViewPanel = new MainViewPanel();
            MainViewModel = new MainViewModel(_checkViewContentFactory);
            CheckViewModel = new CheckViewModel(AllAssociationViewModel, MainViewModel);
            _checkViewContentFactory["CheckView"].DataContext = CheckViewModel;
            // Both views get the same CheckViewModel as DataContext, so they read and write the
            // same state.
            _checkViewContentFactory["CheckList"].DataContext = CheckViewModel;
            MainViewPanel.mainView.DataContext = MainViewModel;
        }
       
 
        /// <summary>
        /// Width and right docking are the same for both hosts. Under WPS docking is unrestricted,
        /// while under Word the NoHorizontal restriction is used rather than the NoChange used by
        /// most other panes.
        /// </summary>
        protected override void CreateTaskPanel()
        {
            CustomTaskPane = Globals.ThisAddIn.CustomTaskPanes.Add(MainViewPanel, CustomTaskPaneTitle, _bindWindow);
            if (Globals.ThisAddIn.AppType == AppType.Wps)
            {
                CustomTaskPane.Width = (int)(PaneWidth * Globals.ThisAddIn.DPI);
                CustomTaskPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                CustomTaskPane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNone;
            }
            else
            {
                CustomTaskPane.Width = (int)(PaneWidth * Globals.ThisAddIn.DPI);
                CustomTaskPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                CustomTaskPane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoHorizontal;
            }
        }
        
    }
}
