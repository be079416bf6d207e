using System;
using System.Drawing;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;

namespace CalveTor.UI.Controls.BC
{
    /// <summary>
    /// 绘制的列表、菜单、页签中的一项。
    /// New items are enabled text items; ItemHeight and LineHeight are already scaled for the DPI.
    /// </summary>
    [Serializable]
    public class Item
    {
        /// <summary>
        /// 项的类型
        /// </summary>
        public enum ItemType
        {
            /// <summary>
            /// 文字
            /// </summary>
            Text,

            /// <summary>
            /// 分隔线
            /// </summary>
            Line
        }

        public Item()
        {
            Enabled = true;
        }

        /// <summary>
        /// 名称（键）
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 显示文字
        /// </summary>
        public string ItemText { get; set; }

        public int Id { get; set; }

        public string Code { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// 指标ID
        /// </summary>
        public string IndID { get; set; }

        /// <summary>
        /// 外部ID（如列号）
        /// </summary>
        public int OutId { get; set; }

        /// <summary>
        /// 其他ID（如指标的 CustomerId）
        /// </summary>
        public int OtherId { get; set; }

        /// <summary>
        /// 数值
        /// </summary>
        public double Data { get; set; }

        public EmCore.Utils.DataType DataType { get; set; }

        public object Tag { get; set; }

        public ItemType Item_Type { get; set; }

        /// <summary>
        /// 菜单项对应的操作
        /// </summary>
        public TableContextMenu.MenuItemMode MenuItemMode { get; set; }

        public bool Checked { get; set; }

        /// <summary>
        /// 半选（部分子项勾选）
        /// </summary>
        public bool IsHalfChecked { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// 禁用（无权限）
        /// </summary>
        public bool IsForbit { get; set; }

        /// <summary>
        /// 文字超出宽度，以省略号显示
        /// </summary>
        public bool IsShowEllipsis { get; set; }

        public bool IsShowCloseButton { get; set; }

        public Image Icon { get; set; }

        /// <summary>
        /// 选中时显示的图标
        /// </summary>
        public Image SelectedIcon { get; set; }

        public Rectangle TextRect { get; set; }

        public Rectangle CheckedRect { get; set; }

        public Rectangle CloseButtonRect { get; set; }

        public Rectangle DeleteButtonRect { get; set; }

        public Rectangle TopMostButtonRect { get; set; }

        public Rectangle UpButtonRect { get; set; }

        /// <summary>
        /// 文字项的高度
        /// </summary>
        public int ItemHeight
        {
            get { return DPIHelper.Instance.GetDPIValue(20); }
        }

        /// <summary>
        /// 分隔线项的高度
        /// </summary>
        public int LineHeight
        {
            get { return DPIHelper.Instance.GetDPIValue(5); }
        }
    }
}
