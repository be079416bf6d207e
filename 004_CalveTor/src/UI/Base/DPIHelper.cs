using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Base
{
    /// <summary>
    /// Scales sizes laid out for 96 DPI to the DPI of the screen. Setting Instance to null makes
    /// the next read measure the screen again.
    /// </summary>
    public class DPIHelper
    {
        private static DPIHelper _instance;

        public static DPIHelper Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new DPIHelper();
                return _instance;
            }
            set { _instance = value; }
        }

        public DPIHelper()
        {
            DPI = 1f;
            try
            {
                using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
                {
                    if (g.DpiX > 0)
                        DPI = g.DpiX / 96f;
                }
            }
            catch
            {
                DPI = 1f;
            }
        }

        /// <summary>
        /// Screen DPI divided by 96: 1 at 100 %, 1.5 at 150 %.
        /// </summary>
        public float DPI { get; private set; }

        /// <summary>
        /// Thickness of the drawn scroll bars; their arrow images are 16 px at 96 DPI.
        /// </summary>
        public int ScrollBarSize
        {
            get { return GetDPIValue(16); }
        }

        public int GetDPIValue(int value)
        {
            return (int)(value * DPI);
        }

        /// <summary>
        /// Scales a window size, but never beyond the working area of the primary screen.
        /// </summary>
        public int GetDPIValueFix(int value)
        {
            int scaled = GetDPIValue(value);
            try
            {
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                int limit = Math.Max(area.Width, area.Height);
                if (limit > 0 && scaled > limit)
                    scaled = limit;
            }
            catch
            {
            }
            return scaled;
        }

        /// <summary>
        /// Scaling step: 1 at 100 %, 2 at 125 %, 3 at 150 %, 4 at 175 %, 5 at 200 %.
        /// </summary>
        public int GetPdi()
        {
            return Math.Max(1, (int)Math.Round(DPI * 4) - 3);
        }

        /// <summary>
        /// Screen bounds of the window that holds the control; the primary screen's working area
        /// when the control has no window yet.
        /// </summary>
        public RECT GetCurMainRect(Control control)
        {
            Rectangle rect;
            Control top = control == null ? null : control.TopLevelControl;
            if (top != null && top.IsHandleCreated)
                rect = top.Bounds;
            else
                rect = Screen.PrimaryScreen.WorkingArea;
            RECT result = new RECT();
            result.Left = rect.Left;
            result.Top = rect.Top;
            result.Right = rect.Right;
            result.Bottom = rect.Bottom;
            return result;
        }

        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
    }
}
