using System;
using System.Drawing;

namespace CalveTor.UI.CommonChart
{
    /// <summary>
    /// 水平的选项卡
    /// </summary>
    /// <remarks>该类型游标的使用，用来计算点击菜单的宽度和绘制菜单</remarks>
    public class HtabItem : IDisposable
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public HtabItem()
        {
            // Id and Caption start as empty strings rather than null, so comparisons and
            // DrawString calls on a fresh item need no null checks.
            Id = string.Empty;
            Caption = string.Empty;
            ClientRectangle = new Rectangle(0, 0, 0, 0);
            // A ClientWidth of -1 marks a width that has not been measured yet; any value of zero
            // or more is a real width.
            ClientWidth = -1;
            IsHide = false;
            IsSelected = false;
            IsDisabled = false;
            // New items are text tabs that draw their caption; set ItemType to Line for a
            // separator.
            ItemType = HabItemType.Text;
            IsDrawCaption = true;
        }

        /// <summary>
        /// Dispose only drops the image references and never calls Dispose on the images, so
        /// whoever created the images still owns them and must release them.
        /// </summary>
        public void Dispose()
        {
            Icon = null;
            Icon_Hover = null;
            DisabledImage = null;
            DisabledImageHover = null;
            Back_Moving_Image = null;
            Back_Down_Image = null;
            Expand_Icon = null;
            Expand_Right_Image = null;
        }
        /// <summary>
        /// Habitem类型
        /// </summary>
        public enum HabItemType
        {
            /// <summary>
            /// 分割线形
            /// </summary>
            Line = 0,
            /// <summary>
            /// 文本形式
            /// </summary>
            Text
        }

        #region Helper Field define

        /// <summary>
        /// 唯一标识
        /// </summary>
        public string Id;
        /// <summary>
        /// 标题名称
        /// </summary>
        public string Caption;
        /// <summary>
        /// 客服窗体坐标
        /// </summary>
        public Rectangle ClientRectangle;
        /// <summary>
        /// 错误标标记位置
        /// </summary>
        public Rectangle ErrorRect;
        /// <summary>
        /// 客户区宽度
        /// </summary>
        public int ClientWidth;

        /// <summary>
        /// 是否隐藏
        /// </summary>
        public bool IsHide;
        /// <summary>
        /// 选中状态
        /// </summary>
        public bool IsSelected;

        /// <summary>
        /// 绘制标题
        /// </summary>
        public bool IsDrawCaption;

        private bool isDisable;

        /// <summary>
        /// 是否置灰
        /// </summary>
        public bool IsDisabled
        {
            // The property only stores the flag; changing it does not repaint anything, so the
            // owner must invalidate after toggling it.
            get { return isDisable; }
            set
            {
                isDisable = value;

            }
        }
        /// <summary>
        /// 是否是系统预置参数
        /// </summary>
        public bool IsDefaultParame;

        /// <summary>
        /// 是否显示错误标记
        /// </summary>
        public bool IsShowErrorIcon { get; set; }

        /// <summary>
        /// 是够显示标题提示
        /// </summary>
        public bool ShowTip { get; set; }
        /// <summary>
        /// Habitem类型
        /// </summary>
        public HabItemType ItemType { get; set; }

        /// <summary>
        /// 指标内码
        /// </summary>
        public string InnerCode { get; set; }
        /// <summary>
        /// 图片，正文
        /// </summary>
        public Image Icon;
        /// <summary>
        /// 图片，热点
        /// </summary>
        public Image Icon_Hover;
        /// <summary>
        /// 图片，置灰
        /// </summary>
        public Image DisabledImage;
        /// <summary>
        /// 图片，置灰，滑过
        /// </summary>
        public Image DisabledImageHover;
        /// <summary>
        /// 图片，设置背景色。用于左侧选项卡特殊的效果展示
        /// </summary>
        public Image Back_Moving_Image;
        /// <summary>
        /// 图片，设置背景色。用于左侧选项卡特殊的效果展示
        /// </summary>
        public Image Back_Down_Image;
        /// <summary>
        /// 图片，文字绘制之前
        /// </summary>
        public Image Expand_Icon;
        /// <summary>
        /// 图片，文字绘制之后
        /// </summary>
        public Image Expand_Right_Image;

        /// <summary>
        /// 内间距
        /// </summary>
        public int Padding;
        /// <summary>
        /// 外间距
        /// </summary>
        public int Margon;
        /// <summary>
        /// 宽度
        /// </summary>
        public int Width;

        /// <summary>
        /// 是否可见
        /// </summary>
        private bool visible = true;

        /// <summary>
        /// 是否可见
        /// </summary>
        public bool Visible { get { return visible; } set { visible = value; } }
        #endregion
    }
}
