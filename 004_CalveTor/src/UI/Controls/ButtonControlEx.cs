/*
 * Wraps one ButtonControlExChart as a Windows Forms control. The constructor creates the chart
 * with the requested button set, OK and Cancel by default, and forwards the chart's ButtonClick
 * and MouseDownEvent to this control's events of the same names. The chart is kept sized to the
 * whole client area, and the text and check-box properties write straight through to it. Mouse
 * clicks, moves, leaves, button releases and resizes each call ButtonRefresh, which repaints
 * through InvalidateAll once IsInstanceCreated is set.
 */
namespace CalveTor.UI.Controls
{
    using CalveTor.UI.Base;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class ButtonControlEx : CtrlCommon
    {
        private ButtonControlExChart buttonControlExChart;
        private IContainer components = null;

        public ButtonControlEx(ButtonControlExChart.ButtonType buttonType = ButtonControlExChart.ButtonType.OKANDCANCEL)
        {
            InitializeComponent();
            IsInstanceCreated = true;

            buttonControlExChart = new ButtonControlExChart(this, buttonType);
            buttonControlExChart.ButtonClick += new ButtonControlExChart.ButtonCLickHandler(buttonControlExChart_ButtonClick);
            buttonControlExChart.MouseDownEvent += new EventHandler(buttonControlExChart_MouseDownEvent);
            ControlBases.Add(buttonControlExChart);
            // Subscribed only after the chart exists, because the handler writes the chart's
            // ClientRectangle.
            this.SizeChanged += new EventHandler(ButtonControlEx_SizeChanged);
        }

        private void buttonControlExChart_MouseDownEvent(object sender, EventArgs e)
        {
            if (MouseDownEvent != null)
                MouseDownEvent(sender, e);
        }

        private void buttonControlExChart_ButtonClick(string id)
        {
            if (ButtonClick != null)
                ButtonClick(id);
        }

        private void ButtonControlEx_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the drawn buttons covering the full client area at its current size.
            buttonControlExChart.ClientRectangle = new Rectangle(0, 0, this.Width, this.Height);
        }

        /// <summary>
        /// 设置复选框的说明
        /// </summary>
        public string CheckBoxCaption
        {
            set
            {
                buttonControlExChart.CheckBoxCaption = value;
            }
        }

        /// <summary>
        /// 是否显示CheckBox框
        /// </summary>
        public bool IsShowCheckbox
        {
            get
            {
                return buttonControlExChart.IsShowCheckbox;
            }
            set
            {
                buttonControlExChart.IsShowCheckbox = value;
            }
        }

        /// <summary>
        /// 是否选定
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return buttonControlExChart.IsChecked;
            }
            set
            {
                buttonControlExChart.IsChecked = value;
            }
        }

        /// <summary>
        /// 功能按钮确定的文本
        /// </summary>
        public string BtnOkText
        {
            set
            {
                buttonControlExChart.BtnOkText = value;
            }
        }

        /// <summary>
        /// 功能按钮取消的文本
        /// </summary>
        public string BtnCancelText
        {
            set
            {
                buttonControlExChart.BtnCancelText = value;
            }
        }

        /// <summary>
        /// 功能按钮应用的文本
        /// </summary>
        public string BtnAppleText
        {
            set
            {
                buttonControlExChart.BtnAppleText = value;
            }
        }

        public event ButtonCLickHandler ButtonClick;
        public event EventHandler MouseDownEvent;

        public delegate void ButtonCLickHandler(string id);
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            ButtonRefresh();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            ButtonRefresh();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            ButtonRefresh();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            ButtonRefresh();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // base.OnSizeChanged raises SizeChanged, so ButtonControlEx_SizeChanged resizes the
            // chart before the repaint below.
            base.OnSizeChanged(e);
            ButtonRefresh();
        }

        protected override void DoDispose()
        {
            try
            {
                // Subscribers are dropped before base cleanup, and the chart is disposed after it.
                // Any exception is swallowed.
                MouseDownEvent = null;
                ButtonClick = null;
                base.DoDispose();
                if (buttonControlExChart != null)
                {
                    buttonControlExChart.Dispose();
                    buttonControlExChart = null;
                }
            }
            catch { }
        }

        private void ButtonRefresh()
        {
            // IsInstanceCreated is set in the constructor after InitializeComponent, so the size
            // set during designer setup does not trigger a repaint.
            if (IsInstanceCreated) InvalidateAll();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Unlike BlockTreeControl, this override does not dispose the chart. That work is left
            // to DoDispose.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ButtonControlEx
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "ButtonControlEx";
            this.Size = new Size(150, 25);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
