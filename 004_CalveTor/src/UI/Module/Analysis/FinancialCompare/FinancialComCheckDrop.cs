/*
 * Wraps a FinancialComCheckControl in a PopupControlHostNew so its checkbox table can be shown as
 * a drop-down. Show places the popup relative to a control, and Size resizes the host on the
 * control's thread. Closing the popup raises Closed with the table's current tag-to-text
 * dictionary of checked rows. Dispose clears subscribers and releases the control, then the host.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalveTor.ParameterForm;
using System.Drawing;

namespace CalveTor.UI.Module.Analysis.FinancialCompare
{
    public class FinancialComCheckDrop : IDisposable
    {
        #region 变量
        private PopupControlHostNew popupInfoTipHost = null; //弹出框
        FinancialComCheckControl checkControl;
        #endregion
        public FinancialComCheckDrop()
        {
            checkControl = new FinancialComCheckControl();
            checkControl.Dock = DockStyle.Fill;

            popupInfoTipHost = new PopupControlHostNew(checkControl);
            popupInfoTipHost.Closed += PopupInfoTipHost_Closed;
        }
        private void PopupInfoTipHost_Closed(object sender, ToolStripDropDownClosedEventArgs e) {
            // Skipped once Dispose has cleared the control or the handlers.
            if (Closed != null && checkControl != null && checkControl.TableComCheck != null)
                Closed(checkControl.TableComCheck.NameIdDict);
        }

        public TableComCheckChart TableComCheck
        {
            get { return checkControl.TableComCheck; }
        }

        /// <summary>
        /// 弹出框
        /// </summary>
        /// <param name="location"></param>
        public void Show(Control control, Point location)
        {
            popupInfoTipHost.Show(control, location);
        }


        public Size Size
        {
            get
            {
                // Reads the hosted control's size, which can differ from the size last set on the
                // host.
                return checkControl.Size;
            }
            set
            {
                // Invoke runs SetHostSize on the thread that owns the control and waits for it;
                // the host keeps its size when it auto-sizes.
                SetHostSizeDelegate d = new SetHostSizeDelegate(SetHostSize);
                checkControl.Invoke(d, new object[] { value });
            }
        }

        private delegate void SetHostSizeDelegate(Size size);

        private void SetHostSize(Size size)
        {
            // 这个方法在主线程中执行
            if (!popupInfoTipHost.AutoSize)
                popupInfoTipHost.Size = size;
        }
        public event ClosedHandler Closed;
        public delegate void ClosedHandler(Dictionary<string,string> nameIdDict);
        public void Dispose()
        {
            try
            {
                this.Closed = null;
                if (checkControl != null)
                {
                    checkControl.Dispose();
                    checkControl = null;
                }
                if (popupInfoTipHost != null)
                {
                    try
                    {
                        popupInfoTipHost.Dispose();
                    }
                    catch
                    {
                    }
                    popupInfoTipHost = null;
                }
            }
            catch (Exception e)
            {
                // Failures during disposal are logged rather than thrown.
                Global.LogUtility.LogTableMessage("数据中心：" + e.Message +e.StackTrace);
            }

        }
    }
}
