/*
 * Wraps a single ComboxExChart in a WinForms control. The chart is created and registered in
 * ControlBases by the constructor and then stretched to the full control size on every resize.
 * Most properties read or write straight through to the chart. The chart's selection changes are
 * re-raised as SelectedItemChanged, and mouse-down locations are re-raised as ControlMouseDown.
 * Mouse and size events repaint through ComRefresh, which does nothing until the constructor has
 * finished InitializeComponent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using CalveTor.UI.Base;

namespace CalveTor.UI.Controls
{
    public partial class ComboxControlEx : CtrlCommon
    {
        public delegate void SelectedItemChangedHandler(BC.Item item);
        /// <summary>
        /// 初始化
        /// </summary>
        public ComboxControlEx()
        {
            InitializeComponent();
            // Set before the chart is created; from here on, ComRefresh is allowed to invalidate.
            IsInstanceCreated = true;
            comboxExChartNew = new ComboxExChart(this);
            // Subscribing before adding to ControlBases means that selection changes raised from
            // here on reach this control's SelectedItemChanged.
            comboxExChartNew.SelectedItemChanged += comboxExChartNew_SelectedItemChanged;
            ControlBases.Add(comboxExChartNew);
        }

        /// <summary>
        /// Forwards the chart's selected item unchanged; with no subscribers it does nothing.
        /// </summary>
        private void comboxExChartNew_SelectedItemChanged(BC.Item item)
        {
            if (SelectedItemChanged != null)
                SelectedItemChanged(item);
        }

        /// <summary>
        /// 按钮默认标题
        /// </summary>
        public string Caption
        {
            get { return comboxExChartNew.Caption; }
            set { comboxExChartNew.Caption = value; }
        }
        public Image BackImage
        {
            get { return comboxExChartNew.BackImage; }
            set { comboxExChartNew.BackImage = value; }
        }
        public Image MouseHoverImage
        {
            get { return comboxExChartNew.MouseHoverImage; }
            set { comboxExChartNew.MouseHoverImage = value; }
        }
        public Image MouseClickImage
        {
            get { return comboxExChartNew.MouseClickImage; }
            set { comboxExChartNew.MouseClickImage = value; }
        }
        public string ID
        {
            get { return comboxExChartNew.ID; }
            set { comboxExChartNew.ID = value; }
        }
        public void AddItem(BC.Item item)
        {
            comboxExChartNew.AddItem(item);
        }
        public void Remove(BC.Item item)
        {
        }
        /// <summary>
        /// Write-only; there is no getter to read the chart's current value back.
        /// </summary>
        public int MenuItemHeight
        {
            set { comboxExChartNew.MenuItemHeight = value; }
        }
        public System.Collections.Generic.List<BC.Item> ItemList
        {
            get { return comboxExChartNew.ItemList; }
            set { comboxExChartNew.ItemList = value; }
        }
        public BC.Item SelectedItem
        {
            get
            {
                return comboxExChartNew.SelectedItem;
            }
            set
            {
                comboxExChartNew.SelectedItem = value;
            }
        }
        public bool IsShowNo
        {
            get
            {
                return comboxExChartNew.IsShowNo;
            }
            set
            {
                comboxExChartNew.IsShowNo = value;
            }
        }
        public int VscrollBarMinHeight
        {
            get
            {
                return comboxExChartNew.VscrollBarMinHeight;
            }
            set
            {
                comboxExChartNew.VscrollBarMinHeight = value;
            }
        }
        /// <summary>
        /// Maps to the chart's Enable flag, not to the WinForms Enabled property.
        /// </summary>
        public bool IsEnable
        {
            get
            {
                return comboxExChartNew.Enable;
            }
            set
            {
                comboxExChartNew.Enable = value;
            }
        }
        public Control PControl
        {
            get
            {
                return comboxExChartNew.PControl;
            }
            set
            {
                comboxExChartNew.PControl = value;
            }
        }
        public SolidBrush FontBrush
        {
            set
            {
                comboxExChartNew.FontBrush = value;
            }
        }
        /// <summary>
        /// Public and writable, so callers can reach the chart directly; the properties above
        /// always act on whatever object this field holds.
        /// </summary>
        public ComboxExChart comboxExChartNew;

        /// <summary>
        /// 鼠标点击
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            ComRefresh();
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            ComRefresh();
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            ComRefresh();
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            ComRefresh();
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            // The null check covers a resize arriving before the chart is created or after
            // DoDispose has cleared it.
            base.OnSizeChanged(e);
            if (comboxExChartNew != null)
                comboxExChartNew.ClientRectangle = new Rectangle(0, 0, this.Width, this.Height);
            ComRefresh();
        }
        /// <summary>
        /// Only the client-coordinate location is passed on, not the button or click count.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (ControlMouseDown != null)
                ControlMouseDown(e.Location);
        }
        public delegate void ControlMouseDownHandler(Point locationPoint);
        public event SelectedItemChangedHandler SelectedItemChanged;
        public event ControlMouseDownHandler ControlMouseDown;
        /// <summary>
        /// 释放资源
        /// </summary>
        protected override void DoDispose()
        {
            SelectedItemChanged = null;
            ControlMouseDown = null;
            base.DoDispose();
            comboxExChartNew = null;
        }
        /// <summary>
        /// Guards against repainting before construction completes.
        /// </summary>
        private void ComRefresh()
        {
            if (IsInstanceCreated)
                InvalidateAll();
        }
    }
}
