/*
 * Builds the association pane, which holds two switchable views: a static list view and an
 * associate view. Init must run after the caller assigns AllAssociationViewModel, because Init
 * hands that shared model to both child view models. Init then binds each view from the content
 * factory to its model. The base class calls CreateTaskPanel the first time the pane is shown.
 * That call adds the pane to the bound window, sizes it by the configured width times the DPI
 * factor, and docks it on the right.
 */
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools;
using WordVstoTest.Entity;
using WordVstoTest.TaskPanelControl;
using WordVstoTest.TaskPanelControl.Controls.Panels;
using WordVstoTest.TaskPanelControl.WPFControls;
using WordVstoTest.TaskPanelControl.WPFControls.Factorys;
using WordVstoTest.ViewModels;

namespace WordVstoTest.Common
{
public class AssociationTaskPanelInfo : CustomTaskPanelInfoBase
    {
        public AssociationTaskPanelInfo(Microsoft.Office.Interop.Word.Window Wn) : base(Wn)
        {
        }
        /// <summary>
        /// This is the width before scaling. CreateTaskPanel multiplies it by the DPI factor, so
        /// 300 at a factor of 1.5 becomes 450.
        /// </summary>
        public override int PaneWidth => Globals.ThisAddIn.DisplayHelper.AssociationTaskPanelWidth;

        /// <summary>
        /// Kept in a field so UIContentFactory returns the same instance on every read. Init both
        /// passes it to MainViewModel and sets DataContexts through it.
        /// </summary>
        AssociationViewContentFactory _AssociationViewContentFactory = new AssociationViewContentFactory();
        public override UIContentFactory UIContentFactory=> _AssociationViewContentFactory;
        public override string CustomTaskPaneTitle => "底稿关联";

        public override string DicKey => "Association";
        /// <summary>
        /// 文档中的底稿关联视图模型
        /// </summary>
        public AllAssociationViewModel AllAssociationViewModel { get; set; }

        public StaticViewModel StaticViewModel { get; set; }

        public AssociateViewModel AssociateViewModel { get; set; }

        /// <summary>
        /// Only valid after Init, which creates MainViewModel. It is true after SwitchAssiocate and
        /// false after SwitchStaticView.
        /// </summary>
        public bool AssociateViewIsAssociate
        {
            get
            {
                return MainViewModel.CurrentKey == "AssociateView";
            }
        }
        /// <summary>
        /// The key passed to ChangeToView matches the factory key that Init bound to
        /// StaticViewModel.
        /// </summary>
        public void SwitchStaticView()
        {
            MainViewModel.ChangeToView("StaticView");
            
        }
        public void SwitchAssiocate()
        {
            MainViewModel.ChangeToView("AssociateView");
        }
        /// <summary>
        /// Order matters. MainViewModel has to exist before the two child view models, because both
        /// take it. AllAssociationViewModel must already be set by the caller.
        /// </summary>
        public override void Init()
        {
            MainViewPanel = new MainViewPanel();
            MainViewModel = new MainViewModel(UIContentFactory);
            StaticViewModel = new StaticViewModel(AllAssociationViewModel, MainViewModel);
            // The associate view starts on a new, empty selection entity, with the flag passed as
            // false.
            AssociateViewModel = new AssociateViewModel(new AssociateEntityItem(new ChoiceAssociationInfoEntity(), false), AllAssociationViewModel, MainViewModel);
            UIContentFactory["StaticView"].DataContext = StaticViewModel;
            UIContentFactory["AssociateView"].DataContext = AssociateViewModel;
            MainViewPanel.mainView.DataContext = MainViewModel;
        }
        protected override void CreateTaskPanel()
        {
            CustomTaskPane = Globals.ThisAddIn.CustomTaskPanes.Add(MainViewPanel, CustomTaskPaneTitle, _bindWindow);
            CustomTaskPane.Width = (int)(PaneWidth * Globals.ThisAddIn.DPI);
            // Both branches dock on the right. Under WPS the user may move the pane; under Word it
            // cannot be moved.
            if (Globals.ThisAddIn.AppType == AppType.Wps)
            {
                CustomTaskPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                CustomTaskPane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNone;
            }
            else
            {
                CustomTaskPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                CustomTaskPane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoChange;
            }
        }
    }
}
