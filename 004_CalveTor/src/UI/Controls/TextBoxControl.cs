/*
 * A window control that wraps one TextBoxChart covering its client area, so the painted field with
 * its on-demand editor can be placed like an ordinary control. Its properties read and write the
 * chart's. The chart's events are re-raised without the chart's Id, because this control holds a
 * single field. Disposal detaches those handlers and disposes the chart.
 */
using CalveTor.UI.Base;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Controls
{
    public class TextBoxControl : CtrlCommon
    {
        private TextBoxChart textBoxChart;

        private IContainer components = null;

        public Font TextFont {
            get { return textBoxChart.TextFont; }
            set { textBoxChart.TextFont = value; }
        }

        public SolidBrush Background {
            get { return textBoxChart.Background; }
            set { textBoxChart.Background = value; }
        }

        public Pen BorderPen {
            get { return textBoxChart.BorderPen; }
            set { textBoxChart.BorderPen = value; }
        }

        public SolidBrush FontBrush {
            get { return textBoxChart.FontBrush; }
            set { textBoxChart.FontBrush = value; }
        }

        /// <summary>
        /// Never returns null, because a null chart text reads as an empty string.
        /// </summary>
        public string TextBoxText
        {
            get { return textBoxChart.Text ?? ""; }
            set { textBoxChart.Text = value; }
        }

        public bool MutiLine {
            get { return textBoxChart.MutiLine; }
            set { textBoxChart.MutiLine = value; }
        }

        public bool TextBoxChartFocused {
            get { return textBoxChart.TextBoxFocused; }
        }

        public bool IsReadOnly {
            get { return textBoxChart.IsReadOnly; }
            set { textBoxChart.IsReadOnly = value; }
        }

        public bool IsNumber {
            get { return textBoxChart.IsNumber; }
            set { textBoxChart.IsNumber = value; }
        }

        public bool IsForBitZero {
            get { return textBoxChart.IsForBitZero; }
            set { textBoxChart.IsForBitZero = value; }
        }

        public int DecimalPlaces {
            get { return textBoxChart.DecimalPlaces; }
            set { textBoxChart.DecimalPlaces = value; }
        }

        public bool IsContainPoint {
            get { return textBoxChart.IsContainPoint; }
            set { textBoxChart.IsContainPoint = value; }
        }

        public bool IsContainNegative {
            get { return textBoxChart.IsContainNegative; }
            set { textBoxChart.IsContainNegative = value; }
        }

        public double MaxValue {
            get { return textBoxChart.MaxValue; }
            set { textBoxChart.MaxValue = value; }
        }

        public double MinValue {
            get { return textBoxChart.MinValue; }
            set { textBoxChart.MinValue = value; }
        }

        /// <summary>
        /// Gives direct access to the chart for settings that are not forwarded here.
        /// </summary>
        public TextBoxChart TextBox { get { return textBoxChart; } }

        public event TextBoxKeyDownHandler TextBoxKeyDown;
        public event NumberValueChangedHandler NumberValueChanged;
        public event TextBoxValueChangedHandler TextBoxValueChanged;
        public delegate void TextBoxKeyDownHandler(object sender, KeyEventArgs e);
        public delegate void NumberValueChangedHandler(double value);
        public delegate void TextBoxValueChangedHandler(string value);

        /// <summary>
        /// The chart is created with this control as its parent, so its editor is added to this
        /// control's children. The chart is registered in ControlBases before its events are
        /// subscribed.
        /// </summary>
        public TextBoxControl()
        {
            InitializeComponent();
            IsInstanceCreated = true;
            textBoxChart = new TextBoxChart(this);
            ControlBases.Add(textBoxChart);
            textBoxChart.TextBoxKeyDown += new TextBoxChart.TextBoxKeyDownHandler(textBoxChart_TextBoxKeyDown);
            textBoxChart.TextBoxValueChanged += new TextBoxChart.TextBoxValueChangedHandler(textBoxChart_TextBoxValueChanged);
            textBoxChart.NumberValueChanged += new TextBoxChart.NumberValueChangedHandler(textBoxChart_NumberValueChanged);
        }

        /// <summary>
        /// Drops the Id the chart supplies and passes only the value on. The two handlers below do
        /// the same for their events.
        /// </summary>
        private void textBoxChart_NumberValueChanged(string id, double value)
        {
            if (NumberValueChanged != null)
                NumberValueChanged(value);
        }

        private void textBoxChart_TextBoxValueChanged(string id, string value)
        {
            if (TextBoxValueChanged != null)
                TextBoxValueChanged(value);
        }

        private void textBoxChart_TextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (TextBoxKeyDown != null)
                TextBoxKeyDown(sender, e);
        }

        public void TextContorlFocus()
        {
            textBoxChart.Focus();
        }

        public void SetTextBoxVisileAndSelectedText()
        {
            textBoxChart.SetTextBoxVisileAndSelectedText();
        }

        /// <summary>
        /// The chart gets a rectangle one pixel smaller in each direction. Its border, drawn with
        /// DrawRectangle across width + 1 pixels, therefore stays inside the control; a 150×24
        /// control gives a 149×23 chart. The repaint waits until construction has set
        /// IsInstanceCreated.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (textBoxChart != null)
                textBoxChart.ClientRectangle = new Rectangle(0, 0, Width - 1, Height - 1);
            if (IsInstanceCreated) InvalidateAll();
        }

        /// <summary>
        /// Base teardown runs first. Then outward events are cleared and the chart's handlers are
        /// detached before the chart is disposed. Any exception is logged instead of thrown, so the
        /// caller's disposal goes on.
        /// </summary>
        protected override void DoDispose() {
            try {
                base.DoDispose();
                TextBoxKeyDown = null;
                NumberValueChanged = null;
                TextBoxValueChanged = null;
                if (textBoxChart != null) {
                    textBoxChart.TextBoxKeyDown -= new TextBoxChart.TextBoxKeyDownHandler(textBoxChart_TextBoxKeyDown);
                    textBoxChart.TextBoxValueChanged -= new TextBoxChart.TextBoxValueChangedHandler(textBoxChart_TextBoxValueChanged);
                    textBoxChart.NumberValueChanged -= new TextBoxChart.NumberValueChangedHandler(textBoxChart_NumberValueChanged);
                    textBoxChart.Dispose();
                    textBoxChart = null;
                }
            } catch (Exception ex) {
                CalveTor.Global.LogUtility.LogTableMessage("TextBoxControl-DoDispose：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Designer components are released only on explicit disposal, and then base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs before the chart is created, so any size change it causes reaches OnSizeChanged
        /// with a null chart, which that method checks for.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "TextBoxControl";
            this.Size = new Size(150, 24);
            this.ResumeLayout(false);
        }
    }
}
