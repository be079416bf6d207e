/*
 * Wraps one ButtonExChart in a WinForms control, so all drawing state and mouse handling live in
 * the chart. The constructor creates the chart with this control as its parent and adds it to
 * ControlBases. It also forwards the chart's ButtonClick and IconClick events to events of the
 * same shape declared here. Nearly every public property reads or writes the matching chart member
 * directly. On resize the chart's rectangle is set to cover the whole control. Disposal drops this
 * control's subscribers before the base disposal runs, then releases the chart.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;

namespace CalveTor.UI.Controls
{
    [ToolboxItemAttribute(false)]
    public partial class ButtonControl:CtrlCommon
    {
        /// <summary>
        /// The single chart behind every property and event; accessors dereference it without a
        /// null check, and DoDispose sets it to null, so they need an undisposed control.
        /// </summary>
        private ButtonExChart button_ex = null;

        public ButtonControl()
        {
            InitializeComponent();

            // OnSizeChanged tests this flag and button_ex separately, because the chart is only
            // created on the next line.
            IsInstanceCreated = true;

            button_ex = new ButtonExChart(this);
            // Goes through the property, so it sets the chart's IsDrawBoder to true; the chart's
            // own constructor leaves it at false.
            IsDrawBoder = true;
            button_ex.ButtonClick += new ButtonExChart.ButtonClickHandler(buttonEx_ButtonClick);
            button_ex.IconClick += new ButtonExChart.IconClickHandler(button_ex_IconClick);

            ControlBases.Add(button_ex);

        }
       
        /// <summary>
        /// Relays the chart's parameterless IconClick; the null check skips the call when nothing
        /// is subscribed here.
        /// </summary>
        void button_ex_IconClick()
        {
            if (IconClick != null)
                IconClick();
        }

        /// <summary>
        /// Relays the chart's ButtonClick unchanged, so sender is the ButtonExChart, which raises
        /// the event with itself, rather than this control.
        /// </summary>
        void buttonEx_ButtonClick(object sender, MouseEventArgs e)
        {
            if (ButtonClick != null)
                ButtonClick(sender, e);
        }

        #region 属性

        public ButtonExChart ButtonChart
        {
            get { return button_ex; }
      
        }
        
        public string Caption
        {
            get { return button_ex.Caption; }
            set
            {
                button_ex.Caption = value;
            }
        }

        public Image BackImage
        {
            get { return button_ex.BackImage; }
            set { button_ex.BackImage = value; }
        }
       

        public Image MouseHoverImage
        {
            get { return button_ex.MouseHoverImage; }
            set { button_ex.MouseHoverImage = value; }
        }

        public Image Icon
        {
            get { return button_ex.Icon; }
            set { button_ex.Icon = value; }
        }

        public Image HoverIcon
        {
            get { return button_ex.HoverIcon; }
            set { button_ex.HoverIcon = value; }
        }

        public Image ClickIcon
        {
            get { return button_ex.ClickIcon; }
            set { button_ex.ClickIcon = value; }
        }
        public Rectangle IconRect
        {
            get { return button_ex.IconRect; }
            set { button_ex.IconRect = value; }
        }

        public ButtonExChart.IconAnthor IconAnthorPosition
        {
            get { return button_ex.IconAnthorPosition; }
            set { button_ex.IconAnthorPosition = value; }
        }
        public Image MouseClickImage
        {
            get { return button_ex.MouseClickImage; }
            set { button_ex.MouseClickImage = value; }
        }
        public string ID
        {
            get { return button_ex.ID; }
            set { button_ex.ID = value; }
        }

        public SolidBrush BackgourndBrush
        {
            get { return button_ex.BackgourndBrush; }
            set { button_ex.BackgourndBrush = value; }
        }
        public SolidBrush FontSolidBrush
        {
            get { return button_ex.FontSolidBrush; }
            set { button_ex.FontSolidBrush = value; }
        }
        public SolidBrush MouseHoverBackgroundBrush
        {
            get { return button_ex.MouseHoverBackgroundBrush; }
            set { button_ex.MouseHoverBackgroundBrush = value; }
        }
        public SolidBrush MouseClickBackgroundBrush
        {
            get { return button_ex.MouseClickBackgroundBrush; }
            set { button_ex.MouseClickBackgroundBrush = value; }
        }
        public bool IsDrawBoder
        {
            get 
            {
                return button_ex.IsDrawBoder;
            }
            set 
            {
                button_ex.IsDrawBoder = value;
            }
        }
        public bool IsEnabled
        {
            get { return button_ex.Enabled; }
            set { button_ex.Enabled = value; }
        }

        public Image DisabledImage
        {
            get { return button_ex.DisabledImage; }
            set { button_ex.DisabledImage = value; }
        }
        public bool IsDisabled
        {
            get { return button_ex.IsDisabled; }
            set { button_ex.IsDisabled = value; }
        }

        public int DropIconWidth
        {
            get { return button_ex.DropIconWidth; }
            set { button_ex.DropIconWidth = value; }
        }

        /// <summary>
        /// Maps to the chart's padding, which is added to Left only when the caption rectangle is
        /// built without an icon; the chart's constructor starts it at 1.
        /// </summary>
        public int LeftPadding
        {
            set { button_ex.padding = value; }
            get { return button_ex.padding; }
        }
        #endregion 属性

        #region ----重写---
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

                if (button_ex != null)
                {
                    // Adds one pixel to each dimension above a DPI of 1.5. For example, at 2.0 a
                    // 100x30 control gives the chart a 101x31 rectangle at the origin, while at
                    // 1.5 or below it stays 100x30.
                    int padding = DPIHelper.Instance.DPI > 1.5 ? 1 : 0;
                    button_ex.ClientRectangle = new Rectangle(0, 0, this.Width + padding, this.Height + padding);
                }
                if (IsInstanceCreated)
                    InvalidateAll();
           

        }


        /// <summary>
        /// Subscribers are cleared first, and base.DoDispose still sees a live button_ex; only
        /// afterwards is the reference dropped.
        /// </summary>
        protected override void DoDispose()
        {
            ButtonClick = null;
            IconClick = null;
            base.DoDispose();
            button_ex = null;
        }
        #endregion ---重写---

        #region 事件
        //按钮点击事件
        public delegate void ButtonClickHandler(object sender, MouseEventArgs e);
        public event ButtonClickHandler ButtonClick;

        public delegate void IconClickHandler();
        public event IconClickHandler IconClick;
        #endregion 事件
    }
}
