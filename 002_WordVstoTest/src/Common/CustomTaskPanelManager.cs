/*
 * Owns the five task panes for a document window and exposes each one as a show and hide switch.
 * Init removes any pane already attached to that window and builds only the login pane. The
 * association, review, record and clipboard panes are built on demand by their Create methods, and
 * each Visible property returns false or ignores sets until its pane has been built. The close
 * methods hide groups of panes, chosen by role or by sparing the association pane. DelAllPanel
 * hides the panes and then removes them from the add-in's collection.
 */
using System;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools;
using Newtonsoft.Json;
using WordVstoTest.Common;
using WordVstoTest.Entity;
using WordVstoTest.TaskPanelControl;
using WordVstoTest.TaskPanelControl.Controls.Panels;
using WordVstoTest.TaskPanelControl.WPFControls;
using WordVstoTest.TaskPanelControl.WPFControls.Factorys;
using WordVstoTest.Unities;
using WordVstoTest.ViewModels;
using static WordVstoTest.WordVsto.XmlDocHelper;

namespace WordVstoTest.Common
{
    public class CustomTaskPanelManager
    {
        /// <summary>
        /// Each field is null until its pane is built. RemovePreViewPanels clears the four
        /// on-demand ones.
        /// </summary>
        public LoginTaskPanelInfo LoginTaskPanelInfo;
        public ClipboradTaskPanelInfo ClipboradTaskPanelInfo;
        public AssociationTaskPanelInfo AssociationTaskPanelInfo;
        public DocRecordTaskPanelInfo DocRecordTaskPanelInfo;
        public CheckViewTaskPanelInfo CheckViewTaskPanelInfo;

        private RibbonDesigner RibbonDesigner
        {
            get => Globals.Ribbons.RibbonDesigner;
        }

        /// <summary>
        /// Supplies the AllAssociationViewModel handed to the association and review panes before
        /// their Init.
        /// </summary>
        protected DocumentData DocumentData { get; set; }
        public CustomTaskPanelManager(DocumentData data)
        {
            DocumentData = data;
        }

        /// <summary>
        /// Removing first means a repeated Init on the same window leaves one set of panes instead
        /// of duplicates.
        /// </summary>
        public void Init(Microsoft.Office.Interop.Word.Window Wn)
        {
            RemovePreViewPanels(Wn);
            CreateViewPanels(Wn);
        }

        private void RemovePreViewPanels(Microsoft.Office.Interop.Word.Window Wn)
        {
            // Walks backwards so RemoveAt does not shift indexes still to be visited. With panes 0
            // to 3 where 1 and 3 match, it removes 3 and then 1, leaving 0 and 2.
            for (int i = Globals.ThisAddIn.CustomTaskPanes.Count - 1; i >= 0; i--)
            {
                if (Globals.ThisAddIn.CustomTaskPanes[i].Window == Wn)
                {
                    Globals.ThisAddIn.CustomTaskPanes.RemoveAt(i);
                }
            }
            // Clearing these lets the Create methods build fresh panes later. The login field is
            // not cleared here because CreateViewPanels assigns a new one right after.
            ClipboradTaskPanelInfo = null;
            AssociationTaskPanelInfo = null;
            DocRecordTaskPanelInfo = null;
            CheckViewTaskPanelInfo = null;
        }

        private void CreateViewPanels(Microsoft.Office.Interop.Word.Window Wn)
        {
            // Only Init runs here; the Office pane is created when LoginPanelVisible is first set
            // to true.
            LoginTaskPanelInfo = new LoginTaskPanelInfo(Wn);
            LoginTaskPanelInfo.Init();
            LoginTaskPanelInfo.TaskPanelVisibleChanged += LoginTaskPanelInfo_TaskPanelVisibleChanged;
        }

        /// <summary>
        /// Mirrors pane visibility into the login view model, so its content is collapsed while the
        /// pane is hidden. Each part of the chain is checked because this handler can fire during
        /// teardown or before the view model exists.
        /// </summary>
        private void LoginTaskPanelInfo_TaskPanelVisibleChanged(bool isVisible)
        {
            if (LoginTaskPanelInfo != null &&
                LoginTaskPanelInfo.MainViewPanel != null &&
                LoginTaskPanelInfo.LoginViewModel != null)
            {
                LoginTaskPanelInfo.LoginViewModel.UserControlVisibiltiy = isVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Check, lock, check again. The first test skips the lock once the pane exists, and the
        /// second stops two callers that both passed the first test from building it twice. A later
        /// call with another window returns the pane already bound to the first window.
        /// </summary>
        public void CreateAssociationTaskPanelInfo(Microsoft.Office.Interop.Word.Window Wn)
        {
            if (AssociationTaskPanelInfo != null)
            {
                return;
            }
            lock (this)
            {
                if (AssociationTaskPanelInfo == null)
                {
                    AssociationTaskPanelInfo = new AssociationTaskPanelInfo(Wn);
                    // Must be set before Init, which passes it to the association view models.
                    AssociationTaskPanelInfo.AllAssociationViewModel = DocumentData.AllAssociationViewModel;
                    AssociationTaskPanelInfo.Init();
                }
            }
        }

        public void CreateCheckViewTaskPanelInfo(Microsoft.Office.Interop.Word.Window Wn)
        {
            if (CheckViewTaskPanelInfo != null)
            {
                return;
            }
            lock (this)
            {
                if (CheckViewTaskPanelInfo == null)
                {
                    CheckViewTaskPanelInfo = new CheckViewTaskPanelInfo(Wn);
                    // Same precondition as the association pane: the shared model goes in before
                    // Init.
                    CheckViewTaskPanelInfo.AllAssociationViewModel = DocumentData.AllAssociationViewModel;
                    CheckViewTaskPanelInfo.Init();
                    CheckViewTaskPanelInfo.TaskPanelVisibleChanged += CheckPanel_VisibleChanged;
                }
            }
        }

        public void CreateDocRecordTaskPanelInfo(Microsoft.Office.Interop.Word.Window Wn)
        {
            if (DocRecordTaskPanelInfo != null)
            {
                return;
            }
            lock (this)
            {
                if (DocRecordTaskPanelInfo == null)
                {
                    // The record pane needs no DocumentData; its Init loads records itself.
                    DocRecordTaskPanelInfo = new DocRecordTaskPanelInfo(Wn);
                    DocRecordTaskPanelInfo.Init();
                }
            }
        }
        public void CreateClipboradTaskPanelInfo(Microsoft.Office.Interop.Word.Window Wn)
        {
            if (ClipboradTaskPanelInfo != null)
            {
                return;
            }
            lock (this)
            {
                if (ClipboradTaskPanelInfo == null)
                {
                    ClipboradTaskPanelInfo = new ClipboradTaskPanelInfo(Wn);
                    ClipboradTaskPanelInfo.Init();
                    ClipboradTaskPanelInfo.TaskPanelVisibleChanged += ExternPanel_VisibleChanged;
                }
            }
        }

        private void ExternPanel_VisibleChanged(bool visible)
        {
           
        }

        private void CheckPanel_VisibleChanged(bool visible)
        {
            
        }

        /// <summary>
        /// This and the following Visible properties read false and ignore sets while their pane is
        /// null, so callers need not check whether the pane was built.
        /// </summary>
        public bool LoginPanelVisible
        {
            get
            {
                if (LoginTaskPanelInfo == null)
                {
                    return false;
                }
                return LoginTaskPanelInfo.PanelVisible;
            }
            set
            {
                if (LoginTaskPanelInfo == null)
                {
                    return;
                }
                LoginTaskPanelInfo.PanelVisible = value;
            }
        }

        public bool ClipboradTaskPanelVisible
        {
            get
            {
                if (ClipboradTaskPanelInfo == null)
                {
                    return false;
                }
                return ClipboradTaskPanelInfo.PanelVisible;
            }
            set
            {
                if (ClipboradTaskPanelInfo == null)
                {
                    return;
                }
                ClipboradTaskPanelInfo.PanelVisible = value;
            }
        }

        public bool AssociationTaskPanelVisible
        {
            get
            {
                if (AssociationTaskPanelInfo == null)
                {
                    return false;
                }
                return AssociationTaskPanelInfo.PanelVisible;
            }
            set
            {
                if (AssociationTaskPanelInfo == null)
                {
                    return;
                }
                AssociationTaskPanelInfo.PanelVisible = value;
            }
        }

        public bool DocRecordTaskPanelVisible
        {
            get
            {
                if (DocRecordTaskPanelInfo == null)
                {
                    return false;
                }
                return DocRecordTaskPanelInfo.PanelVisible;
            }
            set
            {
                if (DocRecordTaskPanelInfo == null)
                {
                    return;
                }
                DocRecordTaskPanelInfo.PanelVisible = value;
            }
        }
        /// <summary>
        /// Returns null both before the review pane is built and after it is built but before it is
        /// first shown, because the Office pane is created on first show.
        /// </summary>
        public Microsoft.Office.Tools.CustomTaskPane CheckPanel
        {
            get
            {
                return CheckViewTaskPanelInfo?.CustomTaskPane;
            }
        }

        public bool CheckViewTaskPanelVisible
        {
            get
            {
                if (CheckViewTaskPanelInfo == null)
                {
                    return false;
                }
                return CheckViewTaskPanelInfo.PanelVisible;
            }
            set
            {
                if (CheckViewTaskPanelInfo == null)
                {
                    return;
                }
                CheckViewTaskPanelInfo.PanelVisible = value;
            }
        }
        /// <summary>
        /// Writes through the field rather than the property, so CreateAssociationTaskPanelInfo
        /// must have run first. It shows the pane and then switches to the associate view.
        /// </summary>
        public void ShowAssiciationPanel()
        {           
                AssociationTaskPanelInfo.PanelVisible = true;
                AssociationTaskPanelInfo.SwitchAssiocate();            
        }
        /// <summary>
        /// The property set is ignored while the pane is null, but SwitchStaticView on the next
        /// line still needs the pane, so it must already be built.
        /// </summary>
        public void ShowAssiciationPanelList()
        {
            AssociationTaskPanelVisible = true;
            AssociationTaskPanelInfo.SwitchStaticView();
        }

        /// <summary>
        /// Dispatcher.Invoke runs the hides on the dispatcher thread and blocks until they finish.
        /// Any exception is logged rather than passed to the caller.
        /// </summary>
        public void CloseAllPanel()
        {
            try
            {
                Globals.Dispatcher.Invoke(() =>
                {
                    LoginPanelVisible = false;
                    ClipboradTaskPanelVisible = false;
                    AssociationTaskPanelVisible = false;
                    DocRecordTaskPanelVisible = false;
                    CheckViewTaskPanelVisible = false;
                });
            }
            catch (Exception exp)
            {
                LogHelper.Error($"CloseAllPanel Exception：{exp}");
            }
        }
         /// <summary>
         /// On a non-UI thread it re-enters itself through WordHelper.SendAction and returns, so
         /// the hides run only on the UI thread. The association pane is left as it is.
         /// </summary>
         public void CloseAllPanelExceptStatic()
        {
            try
            {
                if (!WordHelper.IsUiThread())
                {
                    WordHelper.SendAction(() =>
                    {
                        CloseAllPanelExceptStatic();
                    });
                    return;

                }
                LoginPanelVisible = false;
                ClipboradTaskPanelVisible = false;
                DocRecordTaskPanelVisible = false;
                CheckViewTaskPanelVisible = false;
            }
            catch (Exception exp)
            {
            }
        }
        /// <summary>
        /// Uses the same UI-thread hand-off as CloseAllPanelExceptStatic. It has no effect before
        /// CreateClipboradTaskPanelInfo has run.
        /// </summary>
        public void ShowClipborad()
        {
            try {
                if (!WordHelper.IsUiThread()) {
                    WordHelper.SendAction(() =>
                    {
                        ClipboradTaskPanelVisible = true;
                    });
                    return;

                }
                ClipboradTaskPanelVisible = true;
            }
            catch (Exception exp) { }
        }
        
        /// <summary>
        /// Hides the panes first, then removes each built pane from the add-in's collection. The
        /// info objects stay assigned, so their PanelVisible values still read the last state.
        /// </summary>
        public void DelAllPanel()
        {
            CloseAllPanel();
            if (LoginTaskPanelInfo != null)
            {
                GlobalsRemovePanel(LoginTaskPanelInfo.CustomTaskPane);
            }
            if (ClipboradTaskPanelInfo != null)
            {
                GlobalsRemovePanel(ClipboradTaskPanelInfo.CustomTaskPane);
            }
            if (AssociationTaskPanelInfo != null)
            {
                GlobalsRemovePanel(AssociationTaskPanelInfo.CustomTaskPane);
            }
            if (DocRecordTaskPanelInfo != null)
            {
                GlobalsRemovePanel(DocRecordTaskPanelInfo.CustomTaskPane);
            }
            if (CheckViewTaskPanelInfo != null)
            {
                GlobalsRemovePanel(CheckViewTaskPanelInfo.CustomTaskPane);
            }
        }

        /// <summary>
        /// Skips panes that were never created, and any exception thrown by Remove is caught and
        /// dropped.
        /// </summary>
        private void GlobalsRemovePanel(CustomTaskPane pane)
        {
            if (pane != null)
            {
                try
                {
                    Globals.ThisAddIn.CustomTaskPanes.Remove(pane);
                }
                catch (Exception exp) { }
            }
        }

        /// <summary>
        /// Reruns the login view model's LoadCommand with no parameter. Nothing happens if the
        /// login pane or its view model has not been built.
        /// </summary>
        public void ResetLoginInfo()
        {
            try
            {
                if (LoginTaskPanelInfo != null && LoginTaskPanelInfo.LoginViewModel != null)
                {
                    LoginTaskPanelInfo.LoginViewModel.LoadCommand.Execute(null);
                }
            }
            catch (Exception exp) {
                
            }
        }
        /// <summary>
        /// 登录退出
        /// </summary>
        public void CloseAllPanel(Role role)
        {
            // Role.Analysis and any role not listed hide the review pane, while Role.Check hides
            // the clipboard and association panes. In every case the record and login panes are
            // hidden afterwards. For example, Check hides clipboard, association, record and login
            // but leaves the review pane as it is.
            try
            {
                switch (role)
                {
                    case Role.Analysis:
                    default:
                        {
                            if (CheckViewTaskPanelVisible)
                            {
                                CheckViewTaskPanelVisible = false;
                            }
                        
                        }
                        break;
                    case Role.Check:
                        {
                            if (ClipboradTaskPanelVisible)
                            {
                                ClipboradTaskPanelVisible = false;
                            }
                            if (AssociationTaskPanelVisible)
                            {
                                AssociationTaskPanelVisible = false;
                            }
                          
                        }
                        break;
                }
                 if (DocRecordTaskPanelVisible)
                {
                    DocRecordTaskPanelVisible = false;
                }

                if (LoginPanelVisible)
                {
                    LoginPanelVisible = false;
                }
            }
            catch (Exception exp)
            {
                LogHelper.Error($"CloseAllPanel Exception：{exp}");
            }
        }
    }
}
