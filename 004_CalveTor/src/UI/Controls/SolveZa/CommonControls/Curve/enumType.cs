using System;

namespace CalveTor.UI.Controls.SolveZa.CommonControls.Curve
{
    /// <summary>
    /// 绘制类型
    /// </summary>
    public enum DrawType
    {
        /// <summary>
        /// 绘制点类型
        /// </summary>
        Point = 1,

        /// <summary>
        /// 绘制线类型
        /// </summary>
        Line = 2,

        /// <summary>
        /// 绘制点线类型
        /// </summary>
        PointAndLine = 3,

        /// <summary>
        /// 绘制点十字架类型
        /// </summary>
        PointX = 4
    }

    /// <summary>
    /// 线状类型
    /// </summary>
    public enum LineType
    {
        /// <summary>
        /// 曲线类型
        /// </summary>
        Curve = 1,

        /// <summary>
        /// 线性类型
        /// </summary>
        Straight = 2,
    }

    /// <summary>
    /// 坐标轴类型
    /// </summary>
    public enum AxisType
    {
        /// <summary>
        /// Na is 0, so an unset AxisType reads as Na.
        /// </summary>
        Na = 0,
        /// <summary>
        /// 四个坐标轴(左上右下)
        /// </summary>
        Four = 1,

        /// <summary>
        /// 两个坐标轴(上,显示左右坐标轴)
        /// </summary>
        TwoUp = 2,

        /// <summary>
        /// 两个坐标轴(下,显示左右坐标轴)
        /// </summary>
        TwoDown = 3,

        /// <summary>
        /// 两个坐标轴(左，显示上下坐标轴)
        /// </summary>
        TwoLeft = 4,

        /// <summary>
        /// 两个坐标轴(右，显示上下坐标轴)
        /// </summary>
        TwoRight = 5,

        /// <summary>
        /// 右上角一个坐标轴
        /// </summary>
        OneRightUp = 6,

        /// <summary>
        /// 右下角一个坐标轴
        /// </summary>
        OneRightDown = 7,

        /// <summary>
        /// 左上角一个坐标轴
        /// </summary>
        OneLeftUp = 8,

        /// <summary>
        /// 左下角一个坐标轴
        /// </summary>
        OneLeftDown = 9,

        TwoMore = 10,

        OneDownUp = 11,

        OneRightAll = 12,

        OneRightLeft = 13,

        OneRightOne = 14,

        LeftUp = 15,

        LeftDown = 16,

        RightUp = 17,

        RightDown = 18,
    }

    /// <summary>
    /// 表边界定义，通过位运算设置/判断表示
    /// </summary>
    [Flags]
    public enum ChartBorder
    {
        /// <summary>
        /// NoBorder and AllBorder are bits of their own, not 0 and not the union of the sides. Left
        /// | Top | Right | Bottom is 0x3C, which is not AllBorder 0x2. Test sides with bitwise AND;
        /// a value of 0 matches no member.
        /// </summary>
        NoBorder = 0x1,
        AllBorder = 0x2,
        Left = 0x4,
        Top = 0x8,
        Right = 0x10,
        Bottom = 0x20
    }
}
