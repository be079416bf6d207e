/*
 * A compact filter-value editor that shows one or two numeric spinners, or one or two date
 * pickers, in the same strip, chosen by SetControlType. The constructor lays the two date controls
 * over the positions of the two designer spinners. SetControlType hides all four inputs, resets
 * them, parses the incoming string and shows only the single control or pair for the chosen mode.
 * The stored mode then steers focus, hide handling, Result and IsSucc, so SetControlType must run
 * before those are read. Disposal drops the TabKeyChanged subscribers and disposes the date
 * controls.
 */
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CalveTor.UI.Module.FilterManager.FilterForm {
    /// <summary>
    /// 区间User控件
    /// </summary>
    public partial class BetweenUserControl : System.Windows.Forms.UserControl {

        /// <summary>
        /// 内部控件类型
        /// </summary>
        public enum ShowControlType {

            /// <summary>
            /// 日期区间
            /// </summary>
            BeweenDateTime,

            /// <summary>
            ///数值区间
            /// </summary>
            BeweenNumericUp,

            /// <summary>
            /// 日期
            /// </summary>
            DateTime,

            /// <summary>
            /// 数值
            /// </summary>
            NumericUp,

            // 调用方所用的名称
            BetweenDateTime = BeweenDateTime,
            /// <summary>
            /// These aliases share the numeric values of the first four members, so every switch in
            /// this class that tests the original names also matches them, and a new alias needs no
            /// extra case.
            /// </summary>
            BetweenDatetime = BeweenDateTime,
            SingleDateTime = DateTime,
            BetweenNumeric = BeweenNumericUp,
            BetweenNuber = BeweenNumericUp,
            SingleNumeric = NumericUp,
            SingleNumber = NumericUp
        }

        /// <summary>
        /// 内部控件类型
        /// </summary>
        private ShowControlType show_control_type = ShowControlType.BeweenDateTime;

        public delegate void TabKeyChangedHandler();

        /// <summary>
        /// Raised by startNumericUpDown_KeyDown when Tab is pressed in single-number mode; the
        /// subscribers are dropped when the control is disposed.
        /// </summary>
        public event TabKeyChangedHandler TabKeyChanged;

        //日期控件开始时间
        private DateTimeControl startTimeControl;

        //日期控件结束时间
        private DateTimeControl endTimeControl;

        /// <summary>
        /// Holds the message from the last IsSucc check that returned false; a later successful
        /// check leaves the old text in place.
        /// </summary>
        public string msg;

        /// <summary>
        /// 构造函数
        /// </summary>
        public BetweenUserControl() {
            InitializeComponent();

            //显示控件变化事件
            VisibleChanged += new EventHandler(BetweenUserControl_VisibleChanged);

            //创建用户日期控件
            startTimeControl = new DateTimeControl();

            //起始时间控件初始化
            startTimeControl.Location = startNumericUpDown.Location;
            // The date controls take the same bounds as the spinners, so the two kinds overlap,
            // and the visibility set in SetControlType decides which kind is shown.
            startTimeControl.Size = startNumericUpDown.Size;

            //加载控件成功
            Controls.Add(startTimeControl);

            //创建日期结束控件
            endTimeControl = new DateTimeControl();

            //结束时间控件初始化
            endTimeControl.Location = endNumericUpDown.Location;
            endTimeControl.Size = endNumericUpDown.Size;

            //加载控件成功
            Controls.Add(endTimeControl);

            Disposed += new EventHandler(BetweenUserControl_Disposed);
        }

        /// <summary>
        /// 释放
        /// </summary>
        private void BetweenUserControl_Disposed(object sender, EventArgs e) {
            // Each date control is set to null after it is disposed, so the null checks here and
            // in Dispose(bool) do not dispose it a second time.
            TabKeyChanged = null;
            if (startTimeControl != null) {
                startTimeControl.Dispose();
                startTimeControl = null;
            }
            if (endTimeControl != null) {
                endTimeControl.Dispose();
                endTimeControl = null;
            }
        }

        /// <summary>
        /// 隐藏显示处理
        /// </summary>
        private void BetweenUserControl_VisibleChanged(object sender, EventArgs e) {
            // When the control is hidden, any open calendar popup of the date controls in use is
            // closed; both branches then move focus to the start input of the current mode.
            if (!Visible) {
                switch (show_control_type) {
                    case ShowControlType.BeweenDateTime:
                        startTimeControl.IsCalendarShowing = false;
                        endTimeControl.IsCalendarShowing = false;
                        break;

                    case ShowControlType.DateTime:
                        startTimeControl.IsCalendarShowing = false;
                        break;
                }
                SetFocus();
            }
            else
                SetFocus();
        }

        /// <summary>
        /// 设置内部控件类型
        /// </summary>
        public void SetControlType(ShowControlType controlType, string value) {
            show_control_type = controlType;

            // All four inputs are hidden first, so after this call only the controls of the new
            // mode are visible.
            startNumericUpDown.Visible = false;
            endNumericUpDown.Visible = false;
            startTimeControl.Visible = false;
            endTimeControl.Visible = false;

            // The range is widened before any Value is assigned, because NumericUpDown throws when
            // Value falls outside Minimum..Maximum. This also undoes the zero Minimum set by
            // SetNumericUpForTop, so that call must come after this one.
            startNumericUpDown.Maximum = decimal.MaxValue;
            endNumericUpDown.Maximum = decimal.MaxValue;
            startNumericUpDown.Minimum = decimal.MinValue;
            endNumericUpDown.Minimum = decimal.MinValue;

            // These defaults (both spinners at 0, both date controls at the current time) stay in
            // place when value supplies no usable parts.
            DateTime todayNow = DateTime.Now;
            decimal todayValue = 0;
            startNumericUpDown.Value = todayValue;
            endNumericUpDown.Value = todayValue;
            startTimeControl.Value = todayNow;
            endTimeControl.Value = todayNow;

            if (value == null) {
                value = "";
            }
            string[] resultParam = null;
            // A colon takes precedence over the full-width semicolon. Empty pieces are dropped, so
            // "5:" gives one piece, and a null or empty value leaves resultParam null.
            if (value.Contains(":")) {
                resultParam = value.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            }
            else if (value.Contains("；")) {
                resultParam = value.Split(new char[] { '；' }, StringSplitOptions.RemoveEmptyEntries);
            }
            else {
                if (!string.IsNullOrEmpty(value)) {
                    resultParam = new string[] { value };
                }
            }

            switch (show_control_type) {
                case ShowControlType.BeweenDateTime:
                    // The strip is split into halves: with a Width of 295, each control is 147
                    // wide and the end control starts at x=147.
                    startTimeControl.Size = new System.Drawing.Size(Width / 2, Height);
                    endTimeControl.Size = startTimeControl.Size;
                    endTimeControl.Location = new System.Drawing.Point(startTimeControl.Right, startTimeControl.Top);
                    startTimeControl.Visible = true;
                    endTimeControl.Visible = true;

                    // Dates are applied only when there are exactly two pieces; a piece that fails
                    // to parse gives that control DateTime.MinValue, not the current time.
                    if (resultParam != null && resultParam.Length == 2) {
                        DateTime.TryParse(resultParam[0], out todayNow);
                        startTimeControl.Value = todayNow;
                        DateTime endDateTime = DateTime.Now;
                        DateTime.TryParse(resultParam[1], out endDateTime);
                        endTimeControl.Value = endDateTime;
                    }

                    startTimeControl.DateTimeFocus();
                    break;

                case ShowControlType.BeweenNumericUp:
                    startNumericUpDown.Size = new System.Drawing.Size(Width / 2, Height);
                    endNumericUpDown.Size = startNumericUpDown.Size;
                    endNumericUpDown.Location = new System.Drawing.Point(startNumericUpDown.Right, startNumericUpDown.Top);
                    startNumericUpDown.Visible = true;
                    endNumericUpDown.Visible = true;
                    // The end spinner copies the start spinner's decimal places, which
                    // SetNumericUpForTop or SetDecimalPlaces may have changed.
                    endNumericUpDown.DecimalPlaces = startNumericUpDown.DecimalPlaces;

                    // Blank text marks a bound as empty, and Result reports an empty bound as
                    // null.
                    if (resultParam == null) {
                        startNumericUpDown.Text = "";
                        endNumericUpDown.Text = "";
                    }
                    else {
                        if (resultParam.Length == 2) {
                            decimal.TryParse(resultParam[0], out todayValue);
                            startNumericUpDown.Value = todayValue;
                            decimal endValue = 0;
                            decimal.TryParse(resultParam[1], out endValue);
                            endNumericUpDown.Value = endValue;
                        }
                        // Two zeros are shown as blanks: "0:0", the unparsable "a:b" and a single
                        // piece all leave 0 and 0, which clears the text. Otherwise the text is
                        // selected so typing overwrites it.
                        if (startNumericUpDown.Value == 0 && endNumericUpDown.Value == 0) {
                            startNumericUpDown.Text = "";
                            endNumericUpDown.Text = "";
                        }
                        else {
                            startNumericUpDown.Select(0, startNumericUpDown.Text.Length);
                            endNumericUpDown.Select(0, endNumericUpDown.Text.Length);
                        }
                    }
                    startNumericUpDown.Focus();
                    break;

                case ShowControlType.DateTime:
                    startTimeControl.Visible = true;
                    startTimeControl.Size = new System.Drawing.Size(Width, Height);

                    // The whole value string is parsed rather than the split piece; with no
                    // separator the two are the same.
                    if (resultParam != null && resultParam.Length == 1) {
                        DateTime.TryParse(value, out todayNow);
                        startTimeControl.Value = todayNow;
                    }
                    startTimeControl.DateTimeFocus();
                    break;

                case ShowControlType.NumericUp:
                    startNumericUpDown.Visible = true;
                    startNumericUpDown.Size = new System.Drawing.Size(Width, Height);

                    if (resultParam == null) {
                        startNumericUpDown.Text = "";
                    }
                    else {
                        // In single-number mode, "abc" parses to 0 and, like an explicit "0",
                        // leaves the spinner blank.
                        if (resultParam.Length == 1) {
                            decimal.TryParse(value, out todayValue);
                            startNumericUpDown.Value = todayValue;
                        }

                        if (startNumericUpDown.Value == 0)
                            startNumericUpDown.Text = "";
                        else
                            startNumericUpDown.Select(0, startNumericUpDown.Text.Length);
                    }
                    startNumericUpDown.Focus();
                    break;
            }
        }

        /// <summary>
        /// 设置小数位数
        /// </summary>
        public void SetNumericUpForTop(bool isTop) {
            // Only the start spinner changes: true restricts it to non-negative whole numbers, and
            // false restores the unbounded minimum and the four decimals set in the designer.
            if (isTop) {
                startNumericUpDown.Minimum = 0;
                startNumericUpDown.DecimalPlaces = 0;
            }
            else {
                startNumericUpDown.Minimum = decimal.MinValue;
                startNumericUpDown.DecimalPlaces = 4;
            }
        }

        /// <summary>
        /// 设置小数位数
        /// </summary>
        /// <param name="decPlaces"></param>
        public void SetDecimalPlaces(int decPlaces) {
            // SetControlType does not reset decimal places, so the value set here persists across
            // mode changes.
            startNumericUpDown.DecimalPlaces = decPlaces;
            endNumericUpDown.DecimalPlaces = decPlaces;
        }

        /// <summary>
        /// 设置焦点
        /// </summary>
        private void SetFocus() {
            switch (show_control_type) {
                case ShowControlType.BeweenDateTime:
                case ShowControlType.DateTime:
                    startTimeControl.DateTimeFocus();
                    break;

                case ShowControlType.BeweenNumericUp:
                case ShowControlType.NumericUp:
                    startNumericUpDown.Focus();
                    break;
            }
        }

        /// <summary>
        /// 隐藏输入框,钉住
        /// </summary>
        public void HideTextBox() {
            // Only the date modes act here. Both date controls are pinned even in single-date
            // mode, where the end control stays hidden.
            switch (show_control_type) {
                case ShowControlType.BeweenDateTime:
                case ShowControlType.DateTime:
                    startTimeControl.HideTextBox();
                    endTimeControl.HideTextBox();
                    break;
            }
        }

        /// <summary>
        /// 检查是否正在显示
        /// </summary>
        public bool IsCalendarShowing {
            get {
                // Both date controls are checked whatever the current mode is.
                return startTimeControl.IsCalendarShowing || endTimeControl.IsCalendarShowing;
            }
        }

        /// <summary>
        /// 获取UI结果
        /// </summary>
        public List<object> Result {
            get {
                // The list holds two entries in the range modes and one in the single modes. A
                // blank spinner contributes null, and dates are cut down to their day by
                // DateTimeParse.
                List<object> resultList = new List<object>();
                switch (show_control_type) {
                    case ShowControlType.BeweenDateTime:
                        resultList.Add(DateTimeParse(startTimeControl.Value));
                        resultList.Add(DateTimeParse(endTimeControl.Value));
                        break;

                    case ShowControlType.BeweenNumericUp:
                        // When either bound is blank, each bound is added separately so the list
                        // still keeps two positions; for example, a blank start and an end of 5
                        // give [null, 5].
                        if (!string.IsNullOrEmpty(startNumericUpDown.Text.Trim()) && !string.IsNullOrEmpty(endNumericUpDown.Text.Trim())) {
                            resultList.Add(startNumericUpDown.Value);
                            resultList.Add(endNumericUpDown.Value);
                        }
                        else {
                            if (string.IsNullOrEmpty(startNumericUpDown.Text.Trim()))
                                resultList.Add(null);
                            else
                                resultList.Add(startNumericUpDown.Value);
                            if (string.IsNullOrEmpty(endNumericUpDown.Text.Trim()))
                                resultList.Add(null);
                            else
                                resultList.Add(endNumericUpDown.Value);
                        }
                        break;

                    case ShowControlType.DateTime:
                        resultList.Add(DateTimeParse(startTimeControl.Value));
                        break;

                    case ShowControlType.NumericUp:
                        if (string.IsNullOrEmpty(startNumericUpDown.Text.Trim()))
                            resultList.Add(null);
                        else
                            resultList.Add(startNumericUpDown.Value);
                        break;
                }
                return resultList;
            }
        }

        private DateTime DateTimeParse(DateTime dt) {
            // The round trip through a yyyy-MM-dd string drops the time of day, so a value at
            // 15:30 comes back as midnight of the same day.
            var ts = dt.ToString("yyyy-MM-dd");
            var value = DateTime.Now;
            DateTime.TryParse(ts, out value);
            return value;
        }

        /// <summary>
        /// 是否筛选成功
        /// </summary>
        public bool IsSucc {
            get {
                // The range modes require start <= end, comparing the underlying Values even when
                // a spinner's text is blank; the single modes always pass.
                if (show_control_type == ShowControlType.BeweenDateTime) {
                    if (startTimeControl.Value <= endTimeControl.Value)
                        return true;
                    else {
                        msg = "结束日期不能小于开始日期";
                        return false;
                    }
                }
                else if (show_control_type == ShowControlType.BeweenNumericUp) {
                    if (startNumericUpDown.Value <= endNumericUpDown.Value)
                        return true;
                    else {
                        msg = "结束日期不能小于开始日期";
                        return false;
                    }
                }
                return true;
            }
        }


        void startNumericUpDown_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            // Only the start spinner has this handler, and it fires only in single-number mode,
            // where that spinner is the whole input.
            if (TabKeyChanged != null && show_control_type == ShowControlType.NumericUp && e.KeyCode == Keys.Tab) {
                TabKeyChanged();
            }
        }

    }
}
