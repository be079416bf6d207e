/*
 * Hosts a single drawn check box inside a WinForms control. The constructor creates a
 * CheckBoxExChart bound to this control, adds it to ControlBases, and on each SizeChanged resets
 * its client rectangle to cover the whole control. The public properties pass straight through to
 * that inner element. When the element toggles, its id and state are re-raised as CheckedChanged
 * and the control then repaints. DoDispose unhooks both handlers, clears subscribers, runs base
 * cleanup and drops the element reference last.
 */
using System;
using System.Windows.Forms;
using CalveTor.UI.Base;

namespace CalveTor.UI.Controls
{
    public class CheckBoxControl : CtrlCommon
    {
        #region Private Fields
        /// <summary>
        /// Inner drawn element that does all painting and toggling; DoDispose sets it to null after
        /// base cleanup has run.
        /// </summary>
        private CheckBoxExChart check_box_ex;

        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Constructor
        public CheckBoxControl()
        {
            InitializeComponent();
            // Set before the element is created, so the repaint guards in the toggle handler and
            // OnSizeChanged are active from here on.
            IsInstanceCreated = true;

            check_box_ex = new CheckBoxExChart(this);
            check_box_ex.CheckBoxCheckedChanged += new CheckBoxExChart.CheckBoxCheckedChangedHandler(check_box_ex_CheckBoxCheckedChanged);
            ControlBases.Add(check_box_ex);

            SizeChanged += new EventHandler(CheckBoxControl_SizeChanged);
        }

        void CheckBoxControl_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the element covering the whole control from the origin; resizing to 120x24
            // gives the rectangle (0, 0, 120, 24).
            check_box_ex.ClientRectangle = new System.Drawing.Rectangle(0, 0, Width, Height);
        }

        void check_box_ex_CheckBoxCheckedChanged(string id, bool isChecked)
        {
            // The element's own ID and new state are forwarded unchanged, so one handler can tell
            // several check boxes apart by id.
            if (CheckedChanged != null) CheckedChanged(id, isChecked);

            if (IsInstanceCreated) InvalidateAll();
        }
        #endregion

        #region Properites
        public string Caption
        {
            get
            {
                return check_box_ex.Caption;
            }
            set
            {
                check_box_ex.Caption = value;
            }
        }

        public int Margon
        {
            get
            {
                return check_box_ex.Margon;
            }
            set
            {
                check_box_ex.Margon = value;
            }
        }

        public string ID
        {
            get
            {
                return check_box_ex.ID;
            }
            set
            {
                check_box_ex.ID = value;
            }

        }

        public bool IsChecked
        {
            get
            {
                return check_box_ex.IsChecked;
            }
            set
            {
                check_box_ex.IsChecked = value;
            }
        }

        public System.Drawing.SolidBrush BackColorBrush
        {
            get
            {
                return check_box_ex.BackColorBrush;
            }
            // The setter skips the assignment once the element reference is gone; the getter has
            // no such check.
            set {if(check_box_ex!=null) check_box_ex.BackColorBrush = value; }
        }
        #endregion

        #region Protected Functions
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            if (IsInstanceCreated) InvalidateAll();
        }
        #endregion

        #region Events
        public delegate void CheckedChangedHandler(string id, bool isChecked);

        public event CheckedChangedHandler CheckedChanged;
        #endregion

        #region Disposed
        /// <summary>
        /// 资源被回收
        /// </summary>
        protected override void DoDispose()
        {
            // Subscriptions are removed while check_box_ex is still set, and the field is cleared
            // only after base.DoDispose has run.
            BackColorBrush = null;
            if (check_box_ex != null) check_box_ex.CheckBoxCheckedChanged -= new CheckBoxExChart.CheckBoxCheckedChangedHandler(check_box_ex_CheckBoxCheckedChanged);
            SizeChanged -= new EventHandler(CheckBoxControl_SizeChanged);

            CheckedChanged = null;

            base.DoDispose();
            check_box_ex = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
        #endregion
    }
}
