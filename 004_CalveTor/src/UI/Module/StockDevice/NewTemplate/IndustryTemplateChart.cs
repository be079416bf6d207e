/*
 * Drill-down picker drawn as a chart, with a TabTextControlChart list filling the area below a row
 * of breadcrumb cells. Picking an item with children pushes its text, child list and a breadcrumb
 * rectangle onto three parallel lists, shows the children and raises the level by one. Picking an
 * item with no children sets IsAutoClose and raises ItemSelected. A mouse press on the chart is
 * tested against the stored breadcrumb rectangles to step back a level or return to the root list
 * captured by InitControl. DrawBackground draws the outer border with a gap under BreadRect, then
 * the breadcrumb cells for the current level.
 */
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CalveTor.UI.Controls.BC;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    public class IndustryTemplateChart : ChartBase
    {
        #region 自定义事件
        public delegate void ItemSelectedHandler(TabText selectedTabText);

        public event ItemSelectedHandler ItemSelected;

        #endregion

        #region 事件响应

        /// <summary>
        /// 指标块内容选择后触发的事件 切换自身显示内容
        /// </summary>
        /// <param name="textControlChart"></param>
        /// <param name="location"></param>
        /// <param name="selectedTabText"></param>
        private void IndustryTabTextMouseDownClick(TabTextControlChart textControlChart, Point location, TabText selectedTabText)
        {
            // A null selection is ignored.
            if (selectedTabText == null) return;

            //有子节点
            if (selectedTabText.ChildTabTextList.Count > 0)
            {
                //将子节点信息输入内容表格
                this.itemText.Add(selectedTabText.Text);
                // itemText, tabList and tabRectangle grow together with one entry per level
                // entered, so index k in each describes the same step.
                this.tabList.Add(selectedTabText.ChildTabTextList);

                //显示内容子节点的表格内容
                this.industryTabText.ContextList = selectedTabText.ChildTabTextList;

                //重绘背景
                this.InvalidateRegion(this.industryTabText);

                // The rectangle covers the cell just right of the titles already shown. With Left
                // 0 and HeaderWidth 80, entering from level 1 gives x 100 to 180 and entering from
                // level 2 gives x 180 to 260, each 20 high starting 15 below Top.
                this.tabRectangle.Add(new Rectangle(this.Left + 20 + (this.HeaderWidth * this.level), this.Top + 15, this.HeaderWidth, this.HeaderHeight));

                //层数加一级
                level++;
            }
            else
            {
                // Setting IsAutoClose before raising ItemSelected lets DropIndustryTemplate read
                // it as true and close its pop-up.
                this.IsAutoClose = true;

                if (this.ItemSelected != null)
                {
                    ItemSelected(selectedTabText);
                }
            }
        }

        #endregion

        #region 属性重写
        /// <summary>
        /// 选中指标的内容
        /// </summary>
        public List<TabText> ValueTabTextList
        {
            // Returns whatever list is showing, so after a drill-down this is a child list rather
            // than the root.
            get
            {
                return industryTabText.ContextList;
            }
            set
            {
                industryTabText.ContextList = value;
            }
        }

        private Rectangle breadRect;

        /// <summary>
        /// 正在使用的面包屑的rect
        /// </summary>
        public Rectangle BreadRect
        {
            get
            {
                return this.breadRect;
            }
            set
            {
                breadRect = value;

                // The whole chart is invalidated because the gap left in the top border follows
                // this rectangle.
                this.InvalidateRegion(this);
            }
        }

        public bool IsAutoClose
        { set; get; }

        public CalveTor.UI.Module.Analysis.Table.FontHelper.Anthor FontAnthor
        {
            get
            {
                return this.industryTabText.FontAnthor;
            }
            set
            {
                this.industryTabText.FontAnthor = value;
            }
        }
        #endregion

        #region 对外接口
        /// <summary>
        /// Returns to level 1 with empty breadcrumb lists and takes the list showing at this moment
        /// as the root that later resets return to, so ValueTabTextList must already hold the root
        /// list when this is called.
        /// </summary>
        public void InitControl()
        {
            this.count = 0;
            this.time = 0;
            this.level = 1;
            this.itemText.Clear();
            this.tabList.Clear();
            this.tabRectangle.Clear();
            this.industryTabText.OtherControlShowing = true;
            this.tList = this.ValueTabTextList;
        }

        /// <summary>
        /// 绘制文本框纵行,作为横行左边界使用
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="tLevel"></param>
        private void DrawIndustryTabControl(Graphics graphics,int tLevel)
        {
            //绘制纵行左边界
            graphics.DrawLine(PenManager.Pen_249_107_39, this.Left + 20, this.Top + 15,
                this.Left + 20, this.Top + this.HeaderHeight + 15);

            // 绘制横行左边界
            graphics.DrawLine(PenManager.Pen_249_107_39, this.Left + 20, this.Top + 15,
                this.Left + (20 + (this.HeaderWidth * tLevel)), this.Top + 15);

            //绘制横行右边界
            graphics.DrawLine(PenManager.Pen_249_107_39, this.Left + 20 + (this.HeaderWidth * tLevel), this.Top + 15,
                this.Left + 20 + (this.HeaderWidth * tLevel), + this.Top + 15 + this.HeaderHeight);

            //绘制横行下边界
            graphics.DrawLine(PenManager.Pen_249_107_39, this.Left + 20, this.Top + 15 + this.HeaderHeight, 
                this.Left + 20 + (this.HeaderWidth * (tLevel - 1)), this.Top + 15 + this.HeaderHeight);

            //绘制横行下边界,跟右边界连接部分
            graphics.DrawLine(PenManager.Pen_249_107_39, this.Left + 20 + (this.HeaderWidth * tLevel), this.Top + 15 + this.HeaderHeight,
                            this.Right - 20, this.Top + 15 + this.HeaderHeight);

            //绘制中间分割线
            for (int i = 1; i < tLevel; i++)
            {
                graphics.DrawLine(PenManager.Pen_249_107_39, this.Left + 20 + (this.HeaderWidth * (tLevel - 1)), this.Top + 15,
                this.Left + 20 + (this.HeaderWidth * (tLevel- 1)), this.Top + 15 + this.HeaderHeight);
            }

            //绘制“请选择”
            sw.Start(); this.rtgchoose = new Rectangle(this.Left + 20 + (this.HeaderWidth * (tLevel - 1)), this.Top + 18, this.HeaderWidth, 20);
            // The prompt cell starts at Left + 20 + HeaderWidth × (tLevel − 1): with HeaderWidth
            // 80 it spans 20 to 100 at level 1, 100 to 180 at level 2 and 180 to 260 at level 3,
            // matching the rectangles stored on drill-down. The bottom border above stops at this
            // cell's left edge and resumes at its right edge, so the prompt cell is left open
            // below.
            graphics.DrawString("请选择 ", CalveTor.UI.Module.Analysis.Table.FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_249_108_37, rtgchoose, StringFormatManager.StringFormat_VCenter_HCenter);
            sw.Stop(); time += sw.ElapsedMilliseconds;

        }

        #endregion

        #region 重绘方法

        /// <summary>
        /// 绘制背景板的边界
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);

            // The top edge is drawn in two pieces that skip BreadRect's horizontal span. With the
            // default empty BreadRect at x 0 and a chart at Left 0, the pieces run 0 to 0 and 0 to
            // Right, so the edge is unbroken.
            graphics.DrawLine(PenManager.Pen_210_210_210, this.Left, this.Top, this.BreadRect.Left, this.Top);
            graphics.DrawLine(PenManager.Pen_210_210_210, this.BreadRect.Right, this.Top, this.Right, this.Top);

            graphics.DrawLine(PenManager.Pen_210_210_210, this.Left, this.Top, this.Left, this.Bottom);
            // Right − 1 and Bottom − 1 place the right and bottom edges on the last pixel column
            // and row inside the chart.
            graphics.DrawLine(PenManager.Pen_210_210_210, this.Right - 1, this.Top, this.Right - 1, this.Bottom);
            graphics.DrawLine(PenManager.Pen_210_210_210, this.Left, this.Bottom - 1, this.Right, this.Bottom - 1);

            // Only levels 1 to 3 have breadcrumb cells. At level 2 the first title fills the cell
            // at 20 to 100 from Left, next to the prompt. At level 3 the first and second titles
            // fill 20 to 100 and 100 to 180, and the prompt moves to 180 to 260.
            switch (this.level)
            {
                //当前层数为1
                case 1:
                    //绘制文本框范围
                    this.DrawIndustryTabControl(graphics, level);
                    break;
                //当前层数为2
                case 2:
                    //绘制文本框范围
                    this.DrawIndustryTabControl(graphics, level);

                    //绘制文本框标题
                    this.rtgIndustryName = new Rectangle(this.Left + 20, Top + 18, this.HeaderWidth, 20);
                    graphics.DrawString(itemText[0], CalveTor.UI.Module.Analysis.Table.FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_249_108_37, rtgIndustryName, StringFormatManager.StringFormat_VCenter_HCenter);
                    break;
                //当前层数为3
                case 3:
                    //绘制文本框范围
                    this.DrawIndustryTabControl(graphics, level);

                    //绘制文本框标题
                    this.rtgIndustryName = new Rectangle(this.Left + 20 + HeaderWidth, Top + 18, this.HeaderWidth, 20);
                    graphics.DrawString(itemText[1], CalveTor.UI.Module.Analysis.Table.FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_249_108_37, rtgIndustryName, StringFormatManager.StringFormat_VCenter_HCenter);

                    //绘制文本框中间的分割线
                    graphics.DrawLine(PenManager.Pen_249_107_39, this.Left + 20 + HeaderWidth, this.Top + 15, this.Left + 20 + HeaderWidth, this.Top + 15 + HeaderHeight);

                    //绘制第一个文本框的标题
                    this.rgtTabHeader = new Rectangle(this.Left + 20, Top + 18, this.HeaderWidth, 20);
                    graphics.DrawString(itemText[0], CalveTor.UI.Module.Analysis.Table.FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_249_108_37, rgtTabHeader, StringFormatManager.StringFormat_VCenter_HCenter);
                    break;
            }

        }

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            // The press is tested against the breadcrumb rectangles according to how many exist. A
            // point inside none of them clears all three lists, returns to level 1 and shows the
            // root list again. With no rectangles, the press changes nothing.
            this.currentPoint = e.Location;

            //有几个文本框（面包屑）
            switch (tabRectangle.Count)
            {
                //只有一个
                case 1:
                    //面包屑的内容（点击到面包屑需要做的动作)
                    if (tabRectangle[0].Contains(currentPoint))
                    {
                        // With one rectangle, only the level-2 prompt cell is stored, so pressing
                        // it keeps level 2 on the first child list.
                        level = 2;
                        this.industryTabText.ContextList = tabList[0];
                    }
                    else
                    {
                        level = 1;
                        this.itemText.Clear();
                        this.tabList.Clear();
                        this.tabRectangle.Clear();
                        this.industryTabText.ContextList = tList;
                    }
                    break;
                //只有两个
                case 2:
                    //面包屑的内容（点击到面包屑需要做的动作)
                    if (tabRectangle[0].Contains(currentPoint))     //点击到第一个文本框的范围
                    {
                        // With two entries, the first stored cell is where the second title sits
                        // at level 3; pressing it returns to level 2, shows the first child list
                        // again and pops the second entry from all three lists.
                        level = 2;
                        this.industryTabText.ContextList = tabList[0];

                        //出栈
                        if (itemText.Count > 1)
                        {
                            itemText.RemoveAt(1);
                            tabList.RemoveAt(1);
                            tabRectangle.RemoveAt(1);
                        }
                    }
                    else if (tabRectangle[1].Contains(currentPoint)) //点击到第二个文本框的范围
                    {
                        // Pressing the current prompt cell keeps level 3 without changing the
                        // displayed list.
                        level = 3;
                    }
                    else //全线点击不到的情况
                    {
                        level = 1;
                        this.itemText.Clear();
                        this.tabList.Clear();
                        this.tabRectangle.Clear();
                        this.industryTabText.ContextList = tList;
                    }
                    break;
                //没有面包屑
                case 0:
                    break;
                //有三个或更多
                default:
                    // With three or more entries, the first cell returns to level 2 on the first
                    // child list; the second cell sets level 3 and removes the second entry from
                    // itemText.
                    if (tabRectangle[0].Contains(currentPoint)) //点击到第一个文本框的范围
                    {
                        level = 2;
                        this.industryTabText.ContextList = tabList[0];
                    }
                    else if (tabRectangle[1].Contains(currentPoint)) //点击到第二个文本框的范围
                    {
                        level = 3;

                        //出栈
                        itemText.RemoveAt(1);
                    }
                    else //全线点击不到的情况
                    {
                        level = 1;
                        this.itemText.Clear();
                        this.tabList.Clear();
                        this.tabRectangle.Clear();
                        this.industryTabText.ContextList = tList;
                    }
                    break;
            }

            // The whole chart repaints because the level and breadcrumb may have changed.
            this.InvalidateRegion(this);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // The list starts 40 below Top, under the breadcrumb row, and is 2 narrower than the
            // chart; its height is a fixed 350 unless the chart has no positive height, in which
            // case it is 0.
            this.industryTabText.ClientRectangle = new Rectangle(this.Left, this.Top + 40, this.Width - 2, this.Height <= 0 ? 0 : 350);
            this.InvalidateRegion(this);
        }

        public override void Dispose()
        {
            // A new delegate instance removes the constructor's subscription because delegate
            // equality compares target and method.
            this.industryTabText.MouseDownClick -= new TabTextControlChart.MouseDownClickHandler(this.IndustryTabTextMouseDownClick);
            base.Dispose();
        }
        #endregion

        #region 内部拓展
        private CalveTor.UI.Controls.BC.TabTextControlChart industryTabText;

        private int HeaderWidth;
        private int HeaderHeight;// 高度固定
        private Rectangle rtgchoose;// 请选择的矩形范围
        private Rectangle rtgIndustryName;// 指标内容矩形范围
        private Rectangle rgtTabHeader;// 内容表格矩形范围
        private Point currentPoint;// 鼠标点击坐标

        List<string> itemText = new List<string>();// 文本框的标题（前一个最终影响下一个）
        /// <summary>
        /// Captured by InitControl; every reset to level 1 shows this list again.
        /// </summary>
        List<TabText> tList;// 默认界面

        List<List<TabText>> tabList = new List<List<TabText>>();// 将每一级点进去的存储起来
        private int level = 1;// 当前界面处于的级数
        List<Rectangle> tabRectangle = new List<Rectangle>();// 面包屑的范围

        float time;
        int count;
        Stopwatch sw = new Stopwatch();

        public IndustryTemplateChart(Control pControl)
        {
            this.breadRect = new Rectangle();
            this.ParentControl = pControl;

            this.industryTabText = new TabTextControlChart(this.ParentControl);
            this.industryTabText.ContextHeight = 25;             //每一栏的高度是25
            this.industryTabText.HeaderWidth = 0;                //标题宽度是0
            this.industryTabText.IsFillTextRect = true;          //绘制整个文本框
            this.industryTabText.IsFixWidth = true;              //设置板块固定宽度
            this.industryTabText.FixWidth = 240;                 //板块宽度是240
            this.industryTabText.MouseDownClick += new TabTextControlChart.MouseDownClickHandler(this.IndustryTabTextMouseDownClick);   //每一栏的点击事件
            Charts.Add(this.industryTabText);

            // These set the size of every breadcrumb cell, 80 by 20, and so all the x positions
            // used in drawing and in the stored rectangles.
            this.HeaderWidth = 80;
            this.HeaderHeight = 20;
        }
        #endregion
    }
}
