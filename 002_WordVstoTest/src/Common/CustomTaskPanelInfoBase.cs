/*
 * Gives the add-in's custom task panes a common lifecycle. A subclass builds its WPF panel and
 * view models in Init, and the Office pane is created lazily the first time PanelVisible is set to
 * true. After that, PanelVisible forwards to the pane. The pane's own VisibleChanged event writes
 * the real state back and raises TaskPanelVisibleChanged, so closing the pane from its own close
 * button also updates PanelVisible and notifies listeners. Each instance is tied to the window
 * given to the constructor.
 */
using System;
using System.Windows;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools;
using WordVstoTest.TaskPanelControl;
using WordVstoTest.TaskPanelControl.Controls.Panels;
using WordVstoTest.TaskPanelControl.WPFControls;
using WordVstoTest.Unities;
using WordVstoTest.ViewModels;

namespace WordVstoTest.Common
{
    public abstract partial class CustomTaskPanelInfoBase
    {
     
        /// <summary>
        /// The window that CreateTaskPanel passes to CustomTaskPanes.Add, so the pane appears only
        /// in that window.
        /// </summary>
        protected Microsoft.Office.Interop.Word.Window _bindWindow;
        public abstract string CustomTaskPaneTitle { get; }
        public abstract string DicKey { get; }
        public abstract int PaneWidth { get; }

        public delegate void TaskPanelVisibeChangedEvent(bool isVisible);

        /// <summary>
        /// Cached visibility. It reads true while the deferred show posted to the dispatcher is
        /// still pending.
        /// </summary>
        private bool _panelVisible;

        public MainViewPanel MainViewPanel { get; set; }

        public MainViewModel MainViewModel { get; set; }
        public abstract void Init();
        protected abstract void CreateTaskPanel();

        public virtual UIContentFactory UIContentFactory { get; }
        public CustomTaskPanelInfoBase(Microsoft.Office.Interop.Word.Window Wn)
        {
            _bindWindow = Wn;
        }

        public event TaskPanelVisibeChangedEvent TaskPanelVisibleChanged;

        private void OnTaskPanelVisibleChanged(bool isVisible) {
            if (TaskPanelVisibleChanged != null)
            {
                TaskPanelVisibleChanged(isVisible);
            }
        }
        #region 属性
        public bool PanelVisible
        {
            get { return _panelVisible; }
            set
            {
                // Equal values return at once, so setting the same value again neither recreates
                // nor re-shows the pane.
                if (_panelVisible != value)
                {
                    _panelVisible = value;
                    // While no pane exists, setting false only records the value and setting true
                    // creates the pane.
                    if (CustomTaskPane == null)
                    {
                        if (value)
                        {
                            LogHelper.Info($"开始创建TaskPanel {this.GetType().Name} ");
                            CreateTaskPanel();
                            LogHelper.Info($"结束创建TaskPanel {this.GetType().Name} ");
                            // CreateTaskPanel is expected to assign CustomTaskPane. If it stays
                            // null, nothing is shown and no visibility handler is attached.
                            if (CustomTaskPane != null)
                            {
                                // The handler copies the pane's actual Visible value instead of
                                // the value that was set, then notifies listeners and calls
                                // WindowsAPI.ClearMemory.
                                CustomTaskPane.VisibleChanged += (e, a) =>
                                {
                                    _panelVisible = CustomTaskPane.Visible;
                                    OnTaskPanelVisibleChanged(PanelVisible);
                                    WindowsAPI.ClearMemory();
                                };                         
                                 
                                MainViewPanel.Visible = true;
                                // The pane is shown through the dispatcher at Input priority
                                // instead of inline, so it appears after the current UI-thread
                                // work has run.
                                Globals.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    CustomTaskPane.Visible = true;
                                }), System.Windows.Threading.DispatcherPriority.Input);
                            }
                        }


                    }
                    else
                    {
                        // Once the pane exists, the VisibleChanged handler confirms the new state
                        // and raises the event.
                        CustomTaskPane.Visible = value;
                    }
                }
            }
        }

       
        #endregion
    }
}
