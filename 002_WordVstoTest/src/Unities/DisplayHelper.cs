/*
 * Works out task pane widths from the primary screen's working-area width, once, in the
 * constructor. Each pane has a PanelWidthInfo that holds a minimum base width. The constructor
 * passes a fraction of the screen width to SetWidth, which keeps the larger of that value and the
 * minimum. Read-only properties expose the results. Setting ScreenWidth later does not recompute
 * any pane width.
 */
using System;
using System.Windows.Forms;

namespace WordVstoTest.Unities
{
    /// <summary>
    /// 显示器相关信息
    /// </summary>
    public class DisplayHelper
    {
        /// <summary>
        /// 记录当前设备显示器宽度
        /// </summary>
        public int ScreenWidth { get; set; }

        /// <summary>
        /// 记录显示器，当前为主显示器 (应用中所有比倒算出来的宽度都基于这个宽度, 除非某个值又内部方法重新计算过)
        /// </summary>
        private Screen _showScreen = Screen.PrimaryScreen;

        /// <summary>
        /// 登录任务栏默认尺寸
        /// </summary>
        PanelWidthInfo LoginTaskPanelWidthInfo = new PanelWidthInfo() { HaveBaseWidth = true, BaseWidth = 300 };
        /// <summary>
        /// 剪切板任务栏默认宽度
        /// </summary>
        PanelWidthInfo ClipboradTaskPanelWidthInfo = new PanelWidthInfo() { HaveBaseWidth = true, BaseWidth = 220 };
        /// <summary>
        /// 展示联想词任务栏默认宽度
        /// </summary>
        PanelWidthInfo AssociationTaskPanelWidthInfo = new PanelWidthInfo() { HaveBaseWidth = true, BaseWidth = 380 };
        /// <summary>
        /// 文档记录任务栏默认宽度
        /// </summary>
        PanelWidthInfo DocRecordTaskPanelWidthInfo = new PanelWidthInfo() { HaveBaseWidth = true, BaseWidth = 260 };
        /// <summary>
        /// 历史回退版本默认宽度
        /// </summary>
        PanelWidthInfo CheckViewTaskPanelWidthInfo = new PanelWidthInfo() { HaveBaseWidth = true, BaseWidth = 260 };

        /// <summary>
        /// 登录任务栏现在尺寸
        /// </summary>
        public int LoginTaskPanelWidth => LoginTaskPanelWidthInfo.Width;

        /// <summary>
        /// 加载剪切板任务栏现在宽度
        /// </summary>
        public int ClipboradTaskPanelWidth => ClipboradTaskPanelWidthInfo.Width;

        /// <summary>
        /// 展示联想词任务栏现在宽度
        /// </summary>
        public int AssociationTaskPanelWidth => AssociationTaskPanelWidthInfo.Width;


        /// <summary>
        /// 文档记录任务栏现在宽度
        /// </summary>
        public int DocRecordTaskPanelWidth => DocRecordTaskPanelWidthInfo.Width;

        /// <summary>
        /// 历史回退版本现在宽度
        /// </summary>
        public int CheckViewTaskPanelWidth => CheckViewTaskPanelWidthInfo.Width;

        //计算任务栏应该的宽度
        public DisplayHelper()
        {
            // WorkingArea leaves out the taskbar, so this is the usable width rather than the full
            // screen resolution.
            ScreenWidth = _showScreen.WorkingArea.Width;

            // The cast truncates. On a 1920-wide area, 1920 × 0.2 = 384, which beats the 300
            // minimum. On a 1280-wide area, 256 falls back to 300.
            LoginTaskPanelWidthInfo.SetWidth((int)(ScreenWidth * 0.2));
            // On a 1920-wide area, 192 is under the 220 minimum, so this pane stays 220 until the
            // area reaches 2200 pixels.
            ClipboradTaskPanelWidthInfo.SetWidth((int)(ScreenWidth * 0.1));
            // On a 1920-wide area, 384 just clears the 380 minimum. On a 1366-wide area, 273 gives
            // 380.
            AssociationTaskPanelWidthInfo.SetWidth((int)(ScreenWidth * 0.2));
            DocRecordTaskPanelWidthInfo.SetWidth((int)(ScreenWidth * 0.2));
            CheckViewTaskPanelWidthInfo.SetWidth((int)(ScreenWidth * 0.2));

        }

    }

    /// <summary>
    /// 对应面板类型的实际宽度
    /// </summary>
    public class PanelWidthInfo
    {
        /// <summary>
        /// Stays 0 until SetWidth is called.
        /// </summary>
        public int Width { get; set; }
        public bool HaveBaseWidth { get; set; }
        public int BaseWidth { get; set; }

        /// <summary>
        /// When HaveBaseWidth is false, the value is stored unchanged, even zero or negative.
        /// </summary>
        public void SetWidth(int value)
        {
            if (this.HaveBaseWidth)
                this.Width = Math.Max(this.BaseWidth, value);
            else
                this.Width = value;
        }
    }
}
