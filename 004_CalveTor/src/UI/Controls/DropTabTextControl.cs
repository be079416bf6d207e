/*
 * Wraps a TabTextControl in a PopupControlHostNew so tab text can be shown as a popup at a point
 * beside another control. Its settings pass straight through to the inner control. The inner
 * control's TabHeightChanged event is forwarded here, so the host's height follows the tab height
 * unless the host sizes itself. Content and size are set through ContextList and SetSize or
 * SetWidth before Show. Dispose releases the inner control first and then the host.
 */
using CalveTor.ParameterForm;
using CalveTor.UI.Controls.BC;
using CalveTor.Global;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Controls {
    public class DropTabTextControl : IDisposable {
      
        private TabTextControl tabTextControl;
        private PopupControlHostNew controlHost;
        /// <summary>
        /// The inner control gets a 25-pixel context height and no header width before it is handed
        /// to the host, so the host wraps a control that is already configured.
        /// </summary>
        public DropTabTextControl() {
            tabTextControl = new TabTextControl();
            tabTextControl.ContextHeight = 25;
            tabTextControl.HeaderWidth = 0;
            tabTextControl.TabHeightChanged += new TabTextControl.TabHeightChangedHandler(tabTextControl_TabHeightChanged);
            controlHost = new PopupControlHostNew(tabTextControl);
        }

        /// <summary>
        /// Only the height follows the tab and the current width is kept. Nothing changes while the
        /// host sizes itself.
        /// </summary>
        private void tabTextControl_TabHeightChanged(int tabHeight) {
            if (controlHost != null && !controlHost.AutoSize)
                controlHost.Size = new Size(controlHost.Width, tabHeight);
        }
      
        public List<TabText> ContextList {
            get { return tabTextControl.ContextList; }
            set { tabTextControl.ContextList = value; }
        }

        public int ContextHeight {
            get { return tabTextControl.ContextHeight; }
            set { tabTextControl.ContextHeight = value; }
        }

        public int HeaderWidth {
            get { return tabTextControl.HeaderWidth; }
            set { tabTextControl.HeaderWidth = value; }
        }

        public bool IsHasArrow {
            get { return tabTextControl.IsHasArrow; }
            set { tabTextControl.IsHasArrow = value; }
        }

        public Rectangle BreachRect {
            get { return tabTextControl.BreachRect; }
            set { tabTextControl.BreachRect = value; }
        }

        public bool IsDrawTopLine {
            get { return tabTextControl.IsDrawTopLine; }
            set { tabTextControl.IsDrawTopLine = value; }
        }

        /// <summary>
        /// The host is resized only when it is not auto-sized. The inner control is always resized,
        /// so its chart area matches the requested size.
        /// </summary>
        public void SetSize(int width, int height) {
            if (!controlHost.AutoSize)
                controlHost.Size = new Size(width, height);
            tabTextControl.SetSize(width, height);
        }

        /// <summary>
        /// The height comes from the current TabHeight plus one; for example, TabHeight 50 gives a
        /// popup 51 pixels high at the given width.
        /// </summary>
        public void SetWidth(int width, Rectangle headRect) {
            tabTextControl.HeaderRect = headRect;
            SetSize(width, tabTextControl.TabHeight+1);
       }

        public void Show(Control control,Point location) {
            controlHost.Show(control, location);
        }

        delegate void PopupDisposeDelegate();

        /// <summary>
        /// The handler is removed before the inner control is disposed so it cannot fire on a
        /// half-released wrapper. Errors from host disposal are swallowed so the reference is still
        /// cleared, and any other exception is logged, not thrown.
        /// </summary>
        public void Dispose() {
            try {
                if (tabTextControl != null) {
                    tabTextControl.TabHeightChanged -= new TabTextControl.TabHeightChangedHandler(tabTextControl_TabHeightChanged);
                    tabTextControl.Dispose();
                    tabTextControl = null;
                }
                if (controlHost != null) {
                    try {
                        controlHost.Dispose();
                    } catch {
                    }
                    controlHost = null;
                }
            } catch (Exception ex) {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
    }
}
