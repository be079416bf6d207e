/*
 * Builds the document record pane. Init fills its view model with records loaded from the active
 * document's custom XML. Both branches dock the pane on the right: under WPS it may be moved,
 * under Word it cannot.
 */
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools;
using WordVstoTest.TaskPanelControl;
using WordVstoTest.TaskPanelControl.Controls.Panels;
using WordVstoTest.TaskPanelControl.WPFControls;
using WordVstoTest.Unities;
using WordVstoTest.ViewModels;
using static WordVstoTest.WordVsto.XmlDocHelper;

namespace WordVstoTest.Common
{
    public class DocRecordTaskPanelInfo : CustomTaskPanelInfoBase
    {
        public DocRecordViewModel DocRecordViewModel { get; set; }
        public override int PaneWidth => Globals.ThisAddIn.DisplayHelper.DocRecordTaskPanelWidth;
        /// <summary>
        /// Held in a field so the UIContentFactory property and MainViewModel share one factory.
        /// </summary>
        DocRecordContentFactory _docRecordContentFactory = new DocRecordContentFactory();
        public DocRecordTaskPanelInfo(Microsoft.Office.Interop.Word.Window Wn) : base(Wn)
        {
        }

        public override UIContentFactory UIContentFactory => _docRecordContentFactory;

        public override string CustomTaskPaneTitle => "文档流转记录";

        public override string DicKey => "DocRecord";

        public override void Init()
        {
            MainViewPanel = new MainViewPanel();
            MainViewModel = new MainViewModel(UIContentFactory);
            DocRecordViewModel = new DocRecordViewModel();
            // The view is bound to DocRecordViewModel before the records are added below.
            UIContentFactory["DocRecord"].DataContext = DocRecordViewModel;
            try
            {
                LogHelper.Info($"开始初始化DocRecordViewModel");
                // Records are read from WordHelper.ActiveDoc rather than from the bound window's
                // document.
                var models = WordRecordCustomXmlHelper.LoadFromCustomXML(WordHelper.ActiveDoc);
                // A null result leaves the list empty. Any exception while loading is caught, so
                // the main view still gets its DataContext below.
                if (models != null)
                {
                    foreach (var model in models)
                    {
                        DocRecordViewModel.RecordModelItems.Add(model);
                    }
                }
                LogHelper.Info($"DocRecordViewModel 初始化结束！");
            }
            catch(System.Exception exp)
            {

            }
            // Runs whether or not loading succeeded, so the pane can always be shown.
            MainViewPanel.mainView.DataContext = MainViewModel;
        }
        protected override void CreateTaskPanel()
        {
            CustomTaskPane = Globals.ThisAddIn.CustomTaskPanes.Add(MainViewPanel, CustomTaskPaneTitle, _bindWindow);
            CustomTaskPane.Width = (int)(PaneWidth * Globals.ThisAddIn.DPI);
            CustomTaskPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
            // Only the docking restriction depends on the host; width and position are the same
            // for both.
            if (Globals.ThisAddIn.AppType == AppType.Wps)
            {
                CustomTaskPane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNone;
            }
            else
            {
                CustomTaskPane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoChange;
            }
        }
    }
}
