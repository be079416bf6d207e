/*
 * Hosts a single content view inside this control and swaps it in or out as the control's LoadIn
 * and LoadOut events fire. ViewChange creates views on demand, caches them in _views under a
 * lowercase id, and reuses them on later loads; here the only id is "stockdatacenter". After each
 * switch a 300 ms timer fires once, so the view's DelayLoad runs after the view is shown. Key
 * presses, key previews and the go-back action are offered to the current view first and reach the
 * base class only if the view does not handle them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalveTor.UI.Module;
using CalveTor.Global;
using System.Diagnostics;
using EmAppBase;

namespace CalveTor.UI.Base
{
    /// <summary>
    /// 视图加载辅助类，用来加载和销毁视图控件。
    /// </summary>
    public partial class ViewLoader : ControlBase
    {
        /// <summary>
        /// Lowercase id of the view now shown. It stays empty until the first ViewChange, which
        /// relies on that to skip removing a previous view.
        /// </summary>
        private string _currentViewId = string.Empty;
        /// <summary>
        /// True between a LoadIn that completed ViewChange and the next LoadOut; it stops either
        /// handler from running twice in a row.
        /// </summary>
        private bool _active;
        private Dictionary<string, CtrlCommon> _views;
        /// <summary>
        /// One-shot delay, started at the end of ViewChange and stopped by its own Tick and by
        /// LoadOut.
        /// </summary>
        private Timer _TimerDelayLoad;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ViewLoader()
        {
            InitializeComponent();
            this._views = new Dictionary<string, CtrlCommon>();
            this.LoadIn += new EventHandler(ViewLoader_LoadIn);
            this.LoadOut += new EventHandler(ViewLoader_LoadOut);

            _TimerDelayLoad = new Timer();
            _TimerDelayLoad.Interval = 300;
            _TimerDelayLoad.Tick += new EventHandler(_TimerDelayLoad_Tick);
            _TimerDelayLoad.Enabled = false;
            this.Disposed += new EventHandler(ViewLoader_Disposed);
        }

        private void ViewLoader_Disposed(object sender, EventArgs e)
        {
            try
            {
                this.LoadIn -= new EventHandler(ViewLoader_LoadIn);
                this.LoadOut -= new EventHandler(ViewLoader_LoadOut);
                if (_TimerDelayLoad != null)
                {
                    _TimerDelayLoad.Stop();
                    _TimerDelayLoad.Dispose();
                    _TimerDelayLoad = null;
                }
                // The cached views are dropped only while CtrlStockDataCenter.index is zero or
                // less; otherwise the dictionary and current id are kept. Clearing the dictionary
                // does not dispose the views it held.
                if (_views != null && CtrlStockDataCenter.index <= 0)
                {
                    _views.Clear();
                    _currentViewId = "";
                    _views = null;
                }

                if (this.Parameters != null)
                {
                    this.Parameters.Clear();
                    this.Parameters = null;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        #region 不是很优雅，为了解决弹出F10框的问题
        /// <summary>
        /// 设置是否需要弹出操作框
        /// </summary>
        public bool OpenFilterUi
        {
            set
            {
                // Only true is forwarded and false is ignored. The current view is cast to
                // CtrlStockDataCenter, so this needs a view loaded under _currentViewId.
                if (value)
                {
                    (_views[_currentViewId] as CtrlStockDataCenter).OpenFilterUi = value;
                }
            }
        }
        #endregion

        private void ViewChange(string newViewId, string oldViewId)
        {
            // Only the new id is lowercased. The old id is compared as passed, which still matches
            // because _currentViewId is always stored lowercased below.
            newViewId = newViewId.ToLower();

            if (newViewId != oldViewId)
            {
                CtrlCommon ctrlCommon = null;
                // A cached view is reused as is and keeps its existing NeedDelayLoad value; only a
                // newly created view gets it set to true.
                if (this._views.ContainsKey(newViewId))
                {
                    ctrlCommon = this._views[newViewId];
                }
                else
                {
                    // An unknown id creates nothing, leaving ctrlCommon null, so no control is
                    // added or removed.
                    switch (newViewId)
                    {
                        case "stockdatacenter":
                            ctrlCommon = new CtrlStockDataCenter();
                            break;
                    }
                    if (ctrlCommon != null)
                    {
                        ctrlCommon.NeedDelayLoad = true;
                        this._views[newViewId] = ctrlCommon;
                    }
                }

                if (ctrlCommon != null)
                {
                    // for create
                    ctrlCommon.IsInstanceCreated = false;

                    ctrlCommon.Dock = DockStyle.Fill;
                    // The new view is added before the old one is removed, so during a switch both
                    // are briefly children of this control.
                    this.Controls.Add(ctrlCommon);

                    // for destroy
                    if (!string.IsNullOrEmpty(oldViewId))
                    {
                        // The old view is marked inactive and detached but stays in _views, so
                        // switching back reuses the same instance.
                        this._views[oldViewId].IsInstanceCreated = false;
                        this._views[oldViewId].Active = false;
                        this.Controls.Remove(this._views[oldViewId]);
                    }
                }
                // This is updated even when no view exists for the id, so the lookups below
                // require _views to hold an entry under it.
                this._currentViewId = newViewId;
            }

            // These steps run on every call, even when the id did not change. A repeat call
            // therefore refreshes the same view's parameters, state and drawing and restarts the
            // delay timer.
            this._views[this._currentViewId].Focus();
            this._views[this._currentViewId].Parameters = this.Parameters;
            this._views[this._currentViewId].Active = true;
            this._views[this._currentViewId].IsInstanceCreated = true;
            this._views[this._currentViewId].InvalidateAll();

            // Start restarts the 300 ms wait, after which _TimerDelayLoad_Tick runs once on the UI
            // thread.
            _TimerDelayLoad.Start();
        }

        private void ViewLoader_LoadIn(object sender, System.EventArgs e)
        {
            // A second LoadIn without a LoadOut in between does nothing.
            if (this._active)
            {
                return;
            }

            DateTime n = DateTime.Now;
            try
            {
                string str = "stockdatacenter";

                // _active is set only after ViewChange returns. If ViewChange throws, the catch
                // logs and the flag stays false, so the next LoadIn tries again.
                ViewChange(str, this._currentViewId);
                this._active = true;

                if (_currentViewId == "stockdatacenter")
                {
                    CtrlStockDataCenter dataCenter = _views[_currentViewId] as CtrlStockDataCenter;
                    dataCenter.RefreshTemplate();
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogMessage(string.Format("ViewLoader Error, view type: {0},\r\n error message: {1}", this.GetType().Name, ex.ToString()));
            }

            Debug.Print("ViewLoader.ViewLoader_LoadIn() = " + (DateTime.Now - n).TotalMilliseconds);
        }

        private void ViewLoader_LoadOut(object sender, System.EventArgs e)
        {
            try
            {
                // A LoadOut before any successful LoadIn is ignored.
                if (!this._active)
                {
                    return;
                }
                if (this._views.ContainsKey(this._currentViewId) && this._views[this._currentViewId] != null)
                {
                    this._views[this._currentViewId].IsInstanceCreated = false;
                    this._views[this._currentViewId].Active = false;
                }
                // The timer is only stopped here. A later ViewChange starts it again, and it is
                // disposed together with the control.
                _TimerDelayLoad.Stop();
                _active = false;
            }
            catch (Exception ex)
            {
                LogUtility.LogMessage("数据中心：" + ex.ToString());
            }
        }

        #region Delay Load
        private void _TimerDelayLoad_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once per Start.
            _TimerDelayLoad.Stop();
            // DelayLoad runs only when the current id is registered and its view has NeedDelayLoad
            // set.
            if (_views != null && _views.ContainsKey(_currentViewId) && _views[_currentViewId].NeedDelayLoad)
                _views[_currentViewId].DelayLoad();
        }
        #endregion

        #region Key Down
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            ProcessGlobeCmdKey(e.KeyData);
        }

        /// <summary>
        /// The current view gets the key first; a true result stops it there, otherwise the base
        /// class handles it.
        /// </summary>
        public override bool ProcessGlobeCmdKey(Keys key)
        {
            //加载数据中心时处理按键
            if (_views != null && _views[_currentViewId].GlobeKeyDown(new KeyEventArgs(key))) return true;
            else return base.ProcessGlobeCmdKey(key);
        }

        protected override bool ProcessKeyPreview(ref Message msg)
        {
            // For capture Ctrl + A
            const Int32 WM_KEYDOWN = 0x0100;
            switch (msg.Msg)
            {
                case WM_KEYDOWN:
                    {
                        // For WM_KEYDOWN, WParam holds the virtual-key code, so key carries no
                        // modifier flags; modifiers are read separately from Control.ModifierKeys.
                        int keyInt = msg.WParam.ToInt32();
                        Keys key = (Keys)keyInt;

                        // This matches Ctrl held alone, so Ctrl+Shift+A does not match. The view
                        // receives plain Keys.A without the Control flag.
                        if (Control.ModifierKeys == Keys.Control && key == Keys.A)
                        {
                            if (_views != null && _views[_currentViewId].GlobeKeyDown(new KeyEventArgs(key))) return true;
                        }
                        else if (Control.ModifierKeys == Keys.Control && key == Keys.Delete)
                        {
                        }
                        else if (key == Keys.Delete)
                        {
                            // Plain Delete reaches the view. Ctrl+Delete takes the empty branch
                            // above and is not forwarded.
                            if (_views[_currentViewId].GlobeKeyDown(new KeyEventArgs(key))) return true;
                        }

                        // This runs whenever the checks above did not return. With Ctrl held, an
                        // arrow key still reaches the view as the bare key.
                        switch (key)
                        {
                            case Keys.Left:
                            case Keys.Up:
                            case Keys.Right:
                            case Keys.Down:
                            case Keys.F5:
                            case Keys.F9:
                                {
                                    if (_views != null && _views[_currentViewId].GlobeKeyDown(new KeyEventArgs(key))) return true;
                                    break;
                                }

                        }
                    }
                    break;
            }
            return base.ProcessKeyPreview(ref msg);
        }

        public override void CallPreGoBack()
        {
            // Keys.Back is offered to the view first, and the base go-back runs only if the view
            // returns false.
            if (_views != null && !_views[_currentViewId].GlobeKeyDown(new KeyEventArgs(Keys.Back)))
                base.CallPreGoBack();
        }
        #endregion
    }
}
