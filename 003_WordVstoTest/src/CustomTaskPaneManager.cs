/*
 * Creates the add-in's four custom task panes (main, login, check and extern) once, when the
 * manager is constructed, and lays each one out for the host. Every width and height is scaled by
 * the host's DPI factor. The docking depends on whether the host is WPS or not. The two visibility
 * properties show or hide panes and keep the ribbon toggle buttons in step. The VisibleChanged
 * handlers also cover panes the user closes directly. SwitchView forwards view changes to the main
 * pane's control.
 */
using System;
using Microsoft.Office.Tools;
using System.Windows.Forms;
using Microsoft.Office.Core;

namespace WordVstoTest
{
    public partial class CustomTaskPaneManager
    {
        /// <summary>
        /// Re-read from Globals on each access rather than cached, so the add-in's collection must
        /// already exist before the constructor runs.
        /// </summary>
        private CustomTaskPaneCollection CustomTaskPanes { get => Globals.ThisAddIn.CustomTaskPanes; }
        private RibbonDesigner RibbonDesigner { get => Globals.Ribbons.RibbonDesigner; }

        /// <summary>
        /// The getter returns false, instead of throwing, if reading CheckPanel.Visible raises any
        /// exception.
        /// </summary>
        public bool CheckPanelVisible
        {
            get
            {
                try
                {
                    return CheckPanel.Visible;
                }
                catch (Exception)
                {
                }

                return false;
            }
            set
            {
                // The setter acts only on a real change, so setting the current value has no
                // effect, including on the ribbon.
                if (CheckPanel.Visible != value)
                {
                    if (value)
                    {
                        // Switches the control to the check view before the pane is shown, so it
                        // appears already in that view.
                        CheckMainView.SwitchView(ViewType.CHECK);
                    }

                    CheckPanel.Visible = value;
                    this.RibbonDesigner.SetBtnCheckState(value);
                }
            }
        }

        public TaskPanelControl.Controls.Panels.MainViewPanel MainView { get; set; }

        public TaskPanelControl.Controls.Panels.MainViewPanel CheckMainView { get; set; }

        public bool ExternPanelVisible
        {
            get
            {
                return ExternPanel.Visible;
            }

            set
            {
                if (ExternPanel.Visible != value)
                {
                    ExternPanel.Visible = value;
                    // Only showing the pane clears IsInit; hiding it leaves that flag alone.
                    if (value)
                    {
                        Globals.ThisAddIn.IsInit = false;
                    }
                }
            }
        }

        public CustomTaskPaneManager()
        {
            InitTaskPanel();
        }

        /// <summary>
        /// Each pane's control is created and added to CustomTaskPanes in turn, and each returned
        /// pane is stored in its field. The properties and handlers below depend on these fields
        /// being non-null.
        /// </summary>
        private void InitTaskPanel()
        {
            this.MainView = new TaskPanelControl.Controls.Panels.MainViewPanel();
            MainViewPanel = CustomTaskPanes.Add(MainView, "底稿关联");
            // The cast truncates, so with a DPI factor of 1.25 the width is 460 × 1.25 = 575, and
            // 650 × 1.25 = 812.5 becomes 812 for the check pane.
            MainViewPanel.Width = (int)(Globals.ThisAddIn.DPI * 460);
            if (Globals.ThisAddIn.AppType == AppType.Wps)
            {
                MainViewPanel.DockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;
                MainViewPanel.DockPositionRestrict = MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoChange;
            }
            else
            {
                MainViewPanel.DockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;
                MainViewPanel.DockPositionRestrict = MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoChange;
            }

            var loginView = new TaskPanelControl.Controls.Panels.MainViewPanel();
            loginView.SwitchView(ViewType.LOGIN);
            LoginPanel = CustomTaskPanes.Add(loginView, "新手指引");
            LoginPanel.Width = (int)(Globals.ThisAddIn.DPI * 400);
            if (Globals.ThisAddIn.AppType == AppType.Wps)
            {
                // Under WPS this pane floats and is given an explicit scaled height, 680 × DPI.
                // The other branch docks it on the right.
                LoginPanel.DockPosition = MsoCTPDockPosition.msoCTPDockPositionFloating;
                LoginPanel.DockPositionRestrict = MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoHorizontal;
                LoginPanel.Height = (int)(Globals.ThisAddIn.DPI * 680);
            }
            else
            {
                LoginPanel.DockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;
                LoginPanel.DockPositionRestrict = MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoChange;
            }

            CheckMainView = new TaskPanelControl.Controls.Panels.MainViewPanel();
            CheckMainView.SwitchView(ViewType.CHECK);
            CheckPanel = CustomTaskPanes.Add(CheckMainView, "审核模式");
            CheckPanel.Width = (int)(Globals.ThisAddIn.DPI * 650);
            if (Globals.ThisAddIn.AppType == AppType.Wps)
            {
                CheckPanel.DockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;
                CheckPanel.DockPositionRestrict = MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoChange;
            }
            else
            {
                CheckPanel.DockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;
                CheckPanel.DockPositionRestrict = MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoChange;
            }
            // Keeps the ribbon's check button in sync even when the pane is closed through its own
            // close button rather than through CheckPanelVisible.
            CheckPanel.VisibleChanged += CheckPanel_VisibleChanged;

            var assPanel = new TaskPanelControl.Controls.Panels.AssociationPanel();
            ExternPanel = CustomTaskPanes.Add(assPanel, "剪切板");
            // Subscribed before the dock and size settings below, so any VisibleChanged raised
            // while they are applied also reaches the handler.
            ExternPanel.VisibleChanged += ExternPanel_VisibleChanged;
            if (Globals.ThisAddIn.AppType == AppType.Wps)
            {
                ExternPanel.Width = (int)(Globals.ThisAddIn.DPI * 170);
                ExternPanel.DockPosition = MsoCTPDockPosition.msoCTPDockPositionFloating;
                ExternPanel.DockPositionRestrict = MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoHorizontal;
                ExternPanel.Height = (int)(Globals.ThisAddIn.DPI * 430);
            }
            else
            {
                ExternPanel.Width = (int)(Globals.ThisAddIn.DPI * 360);
                ExternPanel.DockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;
                ExternPanel.DockPositionRestrict = MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoChange;
            }
        }

        private void CheckPanel_VisibleChanged(object sender, EventArgs e)
        {
            this.RibbonDesigner.SetBtnCheckState(CheckPanel.Visible);
        }

        private void ExternPanel_VisibleChanged(object sender, EventArgs e)
        {
            this.RibbonDesigner.btnClipHistory.Checked = ExternPanel.Visible;
        }

        public void SwitchView(ViewType viewType, bool isNeedFocus = true)
        {
            // MainView is set during construction, so it is null only if it is later set to null.
            // In that case the call is silently ignored.
            if (MainView != null)
            {
                MainView.SwitchView(viewType, isNeedFocus);
            }
        }
    }
}
