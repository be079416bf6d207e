/*
 * Provides a control whose whole surface is one TextEditTemplateChart. Every public property is a
 * straight pass-through to that chart. The chart's CustoemrSelectedFilter event is raised again as
 * this control's event of the same name. On each resize the chart is stretched over the full
 * client area, and the control is repainted once it is ready. DoDispose clears this control's
 * subscribers after the base teardown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Controls;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    public class TextEditTemplate : CtrlCommon
    {
        public delegate void CustoemrSelectedFilterHandler(TabText selectedTabText);

        /// <summary>
        /// Draws and lays out all visible content. It is null only during construction before it is
        /// assigned, which is why OnSizeChanged checks it.
        /// </summary>
        private TextEditTemplateChart textEditTemplateChart;

        public event CustoemrSelectedFilterHandler CustoemrSelectedFilter;

        /// <summary>
        /// Order matters here. IsInstanceCreated is set and CreateControl is called before the
        /// chart exists, so the repaint guard in OnSizeChanged can pass. The chart is then built
        /// with this control as its parent and registered in ControlBases.
        /// </summary>
        public TextEditTemplate()
        {
            InitializeComponent();
            this.IsInstanceCreated = true;
            this.CreateControl();

            this.textEditTemplateChart = new TextEditTemplateChart(this);
            this.textEditTemplateChart.CustoemrSelectedFilter += new TextEditTemplateChart.CustoemrSelectedFilterHandler(textEditTemplateChart_CustoemrSelectedFilter);
            this.ControlBases.Add(this.textEditTemplateChart);

            // The size is set last so that OnSizeChanged finds the chart and gives it the full
            // 0,0,802,64 rectangle, which in turn runs the chart's layout.
            this.Size = new Size(802, 64);
        }

        /// <summary>
        /// Relays the chart's selection unchanged. If nothing is subscribed, the selection is
        /// dropped.
        /// </summary>
        void textEditTemplateChart_CustoemrSelectedFilter(TabText selectedTabText)
        {
            if (this.CustoemrSelectedFilter != null)
                this.CustoemrSelectedFilter(selectedTabText);
        }

        /// <summary>
        /// These properties store nothing locally, so their values are lost if the chart is
        /// replaced.
        /// </summary>
        public List<TabText> ValueTabTextList
        {
            get
            {
                return this.textEditTemplateChart.ValueTabTextList;
            }
            set
            {
                this.textEditTemplateChart.ValueTabTextList = value;
            }
        }

        public Rectangle BreadRect
        {
            set
            {
                this.textEditTemplateChart.BreadRect = value;
            }

            get
            {
                return this.textEditTemplateChart.BreadRect;
            }
        }

        public string Unit
        {
            set
            {
                this.textEditTemplateChart.Unit = value;
            }
            get
            {
                return this.textEditTemplateChart.Unit;
            }
        }

        public TabText SelectedTabText
        {
            set
            {
                this.textEditTemplateChart.SelectedTabText = value;
            }
            get { return this.textEditTemplateChart.SelectedTabText; }
        }

        public string InputStartValue
        {
            set
            {
                this.textEditTemplateChart.InputStartValue = value;
            }

            get { return this.textEditTemplateChart.InputStartValue; }
        }

        public string InputEndValue
        {
            set
            {
                this.textEditTemplateChart.InputEndValue = value;
            }

            get { return this.textEditTemplateChart.InputEndValue; }
        }

        public string LableText
        {
            set
            {
                this.textEditTemplateChart.LableText = value;
            }

            get { return this.textEditTemplateChart.LableText; }
        }

        public string TextEditText
        {
            set
            {
                this.textEditTemplateChart.TextEditText = value;
            }
            get { return this.textEditTemplateChart.TextEditText; }
        }

        /// <summary>
        /// The chart always fills the control from 0,0, so a new width or height flows into the
        /// chart's own OnSizeChanged and its layout.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (this.textEditTemplateChart != null)
                this.textEditTemplateChart.ClientRectangle = new Rectangle(0, 0, this.Width, this.Height);
            // Repainting is skipped until the constructor has flagged the instance and a window
            // handle exists.
            if (this.IsInstanceCreated && this.IsHandleCreated)
                this.InvalidateAll();
        }

        /// <summary>
        /// Subscribers are cleared after the base teardown, so none of them stays referenced by
        /// this control.
        /// </summary>
        protected override void DoDispose()
        {
            base.DoDispose();
            this.CustoemrSelectedFilter = null;
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
