/*
 * TextBox that filters typed and pasted characters against a regular expression and can show its
 * value in "N" number format. The CanMinusSign, CanAlphabet and DigitAfterDecimalPoint setters
 * rebuild permitExpression; DigitAfterDecimalPoint and WillBeNumberFormatted rebuild
 * displayFormat. WndProc tests each WM_CHAR against permitExpression, alone and as the text it
 * would produce, and drops it when either test fails; WM_PASTE goes to PastePermitedString instead
 * of the default paste. The Text setter and OnLeave pass text through FormatingWrite, which
 * applies displayFormat when the text parses as a decimal.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CalveTor.ParameterForm
{ 
    public partial class CustomTextBox : TextBox
    {
        /// <summary>
        /// WM_CHAR
        /// </summary>
        protected const int WM_CHAR = 0x0102;

        /// <summary>
        /// WM_PASTE
        /// </summary>
        protected const int WM_PASTE = 0x0302;

        /// <summary>
        /// Every typed or pasted character and every candidate text must match this. The
        /// digits-only starting value stays until a setter of CanMinusSign, DigitAfterDecimalPoint
        /// or CanAlphabet rebuilds it; a null or empty pattern turns filtering off.
        /// </summary>
        protected string permitExpression = "^[0-9]*$";

        /// <summary>
        /// Composite format string used by FormatingWrite; empty means text is written as given.
        /// </summary>
        protected string displayFormat = "";

        protected bool canMinusSign = true;

        protected uint digitAfterDecimalPoint = 0;
        
        protected bool willBeNumberFormatted = false;

        protected bool canAlphabet = false;

        /// <summary>
        /// 初始化 <see cref="CustomTextBox"/> 类的新实例。
        /// </summary>
        public CustomTextBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 获取或设置 CanMinusSign。
        /// </summary>
        /// <value>The can minus sign.</value>
        [Category("CustomProperty")]
        [Description("是否可以为负数")]
        public bool CanMinusSign
        {
            get {
                return this.canMinusSign;
            }
            set {
                this.canMinusSign = value;
                AssemblePermitExpression();
            }
        }

        /// <summary>
        /// 0可以作为首值输入
        /// </summary>
        [Category("CustomProperty")]
        [Description("是否可以输入0")]
        [DefaultValue(typeof(bool), "false")]
        public bool IsAllowInputZero { get; set; }

        /// <summary>
        /// 获取或设置 DigitAfterDecimalPoint。
        /// </summary>
        /// <value>The digit after decimal point.</value>
        [Category("CustomProperty")]
        [Description("小数点后的可输入位数")]
        public uint DigitAfterDecimalPoint
        {
            get {
                return this.digitAfterDecimalPoint;
            }
            set {
                this.digitAfterDecimalPoint = value;
                AssemblePermitExpression();
                // Both are rebuilt because the decimal count sets the pattern's fraction length
                // and the N precision; text already in the box is not reformatted until Text is
                // set or focus leaves.
                AssembleDisplayFormat();
            }
        }

        /// <summary>
        /// 获取或设置 WillBeNumberFormatted。
        /// </summary>
        /// <value>The will be number formatted.</value>
        [Category("CustomProperty")]
        [Description("是否要根据其内容数值被显示（千单位显示区切りする等）")]
        public bool WillBeNumberFormatted
        {
            get {
                return this.willBeNumberFormatted;
            }
            set {
                this.willBeNumberFormatted = value;
                AssembleDisplayFormat();
            }
        }

        /// <summary>
        /// 处理零开头
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e) {
            // A '0' right after a lone '-' is refused, and one typed at caret position 0 is
            // refused unless IsAllowInputZero is set, e.g. in an empty box or before the 5 of "5".
            if (e.KeyChar == '0') {
                if (this.Text == "-" && this.SelectionStart == 1) {
                    e.Handled = true;
                } else if (this.SelectionStart == 0) {
                    if (!IsAllowInputZero) e.Handled = true;
                }
            }
            base.OnKeyPress(e);
        }

        /// <summary>
        /// 获取或设置 CanAlphabet。
        /// </summary>
        /// <value>The can alphabet.</value>
        [Category("CustomProperty")]
        [Description("是否可以输入字母数字")]
        public bool CanAlphabet
        {
            get {
                return this.canAlphabet;
            }
            set {
                this.canAlphabet = value;
                AssemblePermitExpression();
            }
        }

        /// <summary>组装许可的表达
        /// 
        /// 当入力值为符号时在 WndProcChar();再行判定
        /// 故许可表达中不含符号判定
        /// 
        /// AssemblePermitExpression
        /// </summary>
        protected void AssemblePermitExpression()
        {
            System.Text.StringBuilder expressionAssemble = new System.Text.StringBuilder();

            // The minus-sign branch is checked first, so CanAlphabet widens the pattern only when
            // CanMinusSign is false.
            if (this.canMinusSign) {
                expressionAssemble.Append("^-?[0-9]*");
            } else {
                if (canAlphabet) {
                    expressionAssemble.Append(@"^[0-9a-zA-Z\.\s]*");
                } else {
                    expressionAssemble.Append("^[0-9]*");
                }
            }

            // With a minus sign and two decimals this gives ^-?[0-9]*\.?[0-9]{0,2}$, which accepts
            // "-12.34" and "12." but rejects "1.234"; with no decimals a '.' can match only
            // through the alphabet class.
            if (0 < this.digitAfterDecimalPoint) {
                expressionAssemble.Append("\\.?[0-9]{0," + this.digitAfterDecimalPoint.ToString() + "}$");
            } else {
                expressionAssemble.Append("$");
            }

            this.permitExpression = expressionAssemble.ToString();
        }
        
        protected void AssembleDisplayFormat()
        {
            if (this.willBeNumberFormatted) {
                System.Text.StringBuilder formattingAssemble = new System.Text.StringBuilder();

                // For two decimals this yields {0:N2}, which shows 1234.5 as "1,234.50" under a
                // culture that groups with commas and uses a '.' decimal point.
                formattingAssemble.Append("{0:N");
                formattingAssemble.Append(this.digitAfterDecimalPoint.ToString());
                formattingAssemble.Append("}");

                this.displayFormat = formattingAssemble.ToString();
            } else {
                this.displayFormat = "";
            }
        }

        /// <summary>
        /// The getter returns the displayed string, which can contain group separators after
        /// formatting; the setter goes through FormatingWrite.
        /// </summary>
        public override string Text
        {
            get {
                return base.Text;
            }
            set {
                this.FormatingWrite(value);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="text">The text.</param>
        protected void FormatingWrite(string text)
        {
            // decimal.TryParse uses the current culture. Text that is not a number, such as a
            // lone "-", is written unformatted.
            decimal number;
            if (this.displayFormat != null && 0 < this.displayFormat.Length &&
                text != null && 0 < text.Length && decimal.TryParse(text, out number)) {
                // base.Text is written rather than Text so the overridden setter is not entered
                // again.
                base.Text = string.Format(this.displayFormat, number);
            } else {
                base.Text = text;
            }
        }

        /// <summary>
        /// WndProc()を処理するオーバライドメソッドを作成する.
        /// </summary>
        /// <param name="m">The m.</param>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg) {
                case WM_CHAR:
                    if (this.permitExpression != null && 0 < this.permitExpression.Length) {
                        // WParam holds the typed UTF-16 code unit; control characters such as
                        // Backspace skip both tests. A printable character must match on its own
                        // and then as part of the text it would produce in place of the selection,
                        // with commas removed because N formatting inserts them; e.g. with two
                        // decimals, typing '5' after "12.34" gives "12.345" and the keystroke is
                        // dropped.
                        char keycode = (char)(m.WParam.ToInt32());

                        //制御コードの場合は何もしない
                        if (!char.IsControl(keycode)) {
                            //許容する文字コードでない場合は何もしない.
                            if (!Regex.IsMatch(keycode.ToString(), this.permitExpression)) {
                                // Returning without calling base.WndProc discards the character.
                                return;
                            }

                            //割り込み入力に対して許可文字であるかを調べる.
                            System.Text.StringBuilder value = new System.Text.StringBuilder();
                            value.Append(this.Text.Substring(0, this.SelectionStart));
                            value.Append(keycode);
                            value.Append(this.Text.Substring(this.SelectionStart + this.SelectionLength));

                            if (!Regex.IsMatch(value.Replace(",", "").ToString(), this.permitExpression)) {
                                //値がおかしい場合は何もしない
                                return;
                            }
                        }
                    }
                    break;
                case WM_PASTE:
                    // The message never reaches base.WndProc, so only the filtered text from
                    // PastePermitedString is inserted.
                    this.PastePermitedString();
                    return;
            }

            base.WndProc(ref m);
        }

        protected void PastePermitedString()
        {
            string clipText = Clipboard.GetDataObject().GetData(DataFormats.Text) as string;
            // A null clipboard text inserts nothing; with filtering off the whole clipboard text
            // replaces the selection unchanged.
            if (clipText == null) {
            } else {
                if (this.permitExpression == null || this.permitExpression.Length == 0) {
                    this.SelectedText = clipText;
                } else {
                    System.Text.StringBuilder value = new System.Text.StringBuilder();
                    // Each character is tested against the text as it would be with the characters
                    // kept so far, and failing ones are dropped without notice; pasting "1a2.345"
                    // into an empty box with ^-?[0-9]*\.?[0-9]{0,2}$ inserts "12.34".
                    foreach (char keycode in clipText) {
                        if (Regex.IsMatch(keycode.ToString(), this.permitExpression)) {
                            //割り込み入力に対して許可文字であるかを調べる.
                            System.Text.StringBuilder testValue = new System.Text.StringBuilder();
                            testValue.Append(this.Text.Substring(0, this.SelectionStart));
                            testValue.Append(value.ToString());
                            testValue.Append(keycode);
                            testValue.Append(this.Text.Substring(this.SelectionStart + this.SelectionLength));

                            if (Regex.IsMatch(testValue.Replace(",", "").ToString(), this.permitExpression)) {
                                value.Append(keycode);
                            }
                        }
                    }

                    this.SelectedText = value.ToString();
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Leave"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnLeave(EventArgs e)
        {
            // An already formatted value such as "1,234.50" still reformats here because
            // decimal.TryParse(string) accepts group separators.
            this.FormatingWrite(this.Text);

            base.OnLeave(e);
        }
    }
}
