/*
 * CtrlCommon control hosting one NodeTemplateChart, registered in ControlBases, with the same
 * pass-through properties, repaint on input and resize handling as IndustryTemplate. The chart can
 * also request a new size: AutoSizeChanged is re-raised to subscribers, and then the control
 * resizes itself. Through OnSizeChanged, that resize stretches the chart over the new client area.
 * DoDispose detaches both chart events before the base teardown.
 */
using CalveTor.UI.Base;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Controls.BC;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    public partial class NodeTemplate : CtrlCommon
    {
        #region 自定义事件
        public delegate void ItemSelectedHandler(TabText selectedTabText);

        public event ItemSelectedHandler ItemSelected;

        public delegate void AutoSizeChangeHandler(int width, int height);

        public event AutoSizeChangeHandler AutoSizeChanged;
        #endregion

        #region 事件响应
        private void nodeTemplateChart_AutoSizeChanged(int width, int height)
        {
            // Subscribers hear the new width and height before the control resizes, so during
            // their handler Size still holds the old value.
            if (this.AutoSizeChanged != null) AutoSizeChanged(width, height);

            // Resizing raises OnSizeChanged, which gives the chart a client rectangle of 0, 0,
            // width, height and repaints.
            this.Size = new Size(width, height);
        }

        private void nodeTemplateChart_ItemSelected(TabText selectedTabText)
        {
            if (this.ItemSelected != null) ItemSelected(selectedTabText);
        }
        #endregion

        #region 属性重写

        public List<TabText> ValueTabTextList
        {
            get
            {
                return nodeTemplateChart.ValueTabTextList;
            }
            set
            {
                nodeTemplateChart.ValueTabTextList = value;
            }
        }

        public Rectangle BreadRect
        {
            set
            {
                this.nodeTemplateChart.BreadRect = value;
            }
        }

        public bool IsAutoClose
        {
            get
            {
                return this.nodeTemplateChart.IsAutoClose;
            }
            set
            {
                this.nodeTemplateChart.IsAutoClose = value;
            }
        }

        public CalveTor.UI.Module.Analysis.Table.FontHelper.Anthor FontAnthor
        {
            get
            {
                return this.nodeTemplateChart.FontAnthor;
            }
            set
            {
                this.nodeTemplateChart.FontAnthor = value;
            }
        }
        #endregion

        #region 重绘方法

        #region override MouseDown,MouseMove,MouseLeave,MouseUp,KeyDown

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            this.Refresh();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            this.Refresh();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            this.Refresh();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            this.Refresh();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            this.Refresh();
        }
        #endregion

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // The designer sets Size to 431 by 65 inside InitializeComponent, before the chart
            // exists and before the constructor sets IsInstanceCreated; this check skips that
            // first resize.
            if (this.nodeTemplateChart != null)
                this.nodeTemplateChart.ClientRectangle = new Rectangle(0, 0, this.Width, this.Height);

            this.Refresh();
        }
        #endregion

        protected override void DoDispose()
        {
            if (this.nodeTemplateChart != null)
            {
                this.nodeTemplateChart.ItemSelected -= new NodeTemplateChart.ItemSelectedHandler(nodeTemplateChart_ItemSelected);
                // Both subscriptions are removed with fresh delegates, which match the originals
                // by target and method.
                this.nodeTemplateChart.AutoSizeChanged -= new NodeTemplateChart.AutoSizeChangeHandler(nodeTemplateChart_AutoSizeChanged);
            }
            base.DoDispose();
        }

        #region 辅助方法

        /// <summary>
        /// 重绘内部空间
        /// </summary>
        private void Refresh()
        {
            // Repaints only after construction has flagged the instance and a window handle
            // exists; within this class, Refresh calls resolve here rather than to
            // Control.Refresh.
            if (IsInstanceCreated && IsHandleCreated)
                InvalidateAll();
        }

        #endregion

        #region 内部拓展
        private NodeTemplateChart nodeTemplateChart;

        public NodeTemplate()
        {
            this.InitializeComponent();

            // The instance is flagged and its handle created before the chart is built, so the
            // chart's first resize or input can repaint.
            this.IsInstanceCreated = true;
            this.CreateControl();

            this.nodeTemplateChart = new NodeTemplateChart(this);
            this.nodeTemplateChart.ItemSelected += new NodeTemplateChart.ItemSelectedHandler(this.nodeTemplateChart_ItemSelected);
            this.nodeTemplateChart.AutoSizeChanged += new NodeTemplateChart.AutoSizeChangeHandler(this.nodeTemplateChart_AutoSizeChanged);
            ControlBases.Add(this.nodeTemplateChart);

            // Replaces the designer's 431 by 65; the chart exists by now, so this resize fits it
            // to 500 by 400, until a later AutoSizeChanged from the chart sets another size.
            this.Size = new Size(500, 400);
        }

        #endregion
    }
}
