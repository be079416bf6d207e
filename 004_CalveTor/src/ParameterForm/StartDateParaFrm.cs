/*
 * Edits a start-date parameter held in DataType.DefaultValue. The value is either a concrete date
 * chosen in the date picker or the Tag name of one of the preset radio buttons, for example
 * "GetLastYearDay". radioButton9 sits beside the picker and stands for the concrete-date choice;
 * it has no Tag. On Load, InitializeAllData splits the stored value at its first comma, sets the
 * picker or checks the radio that matches the leading part, and keeps the rest in doubleFields.
 * Afterwards the radio, picker and text-box handlers each rewrite DefaultValue, tracking the
 * chosen date or tag in dateDefaultValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace CalveTor.ParameterForm
{
    public partial class StartDateParaFrm : BaseUserControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public StartDateParaFrm()
        {
            InitializeComponent();
            datePickerBox.Value = DateTime.Now;
            initRbs();
            txtField1.TextChanged += new EventHandler(txtField1_TextChanged);
            txtField2.TextChanged += new EventHandler(txtField2_TextChanged);
        }

        private string dateDefaultValue;

        /// <summary>
        /// Reads dateDefaultValue, filling it with today's date as "yyyy-MM-dd" the first time it
        /// is read while still null.
        /// </summary>
        public string DateDefaultValue
        {
            get
            {
                if (dateDefaultValue == null)
                {
                    dateDefaultValue = DateTime.Now.ToString("yyyy-MM-dd");
                }
                return dateDefaultValue;
            }
        }

        /// <summary>
        /// All thirteen radio buttons, used to find a radio by its Tag on load and to recognise
        /// senders in radioButton_CheckedChanged.
        /// </summary>
        private List<RadioButton> trRbs = new List<RadioButton>();

        private void initRbs()
        {
            trRbs.AddRange(new RadioButton[] { radioButton14,radioSixMonthDay,radioWeekFirstDay,radioThreeMonthDay,
                                               radioButton9,radioMonthFirstDay,radioLastMonthDay,radioThisYearFirstDay,
                                               radioLastWeekDay,radioTwoYearDay,radioButton3,radioLastYearDay,
                                               radioLatestDay });
        }


        /// <summary>
        /// 初始化基础数据
        /// </summary>
        /// <param name="_objParam"></param>
        public override void InitializeData(CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject _objParam)
        {
            // _objParam is stored only when DataType is already set; if DataType is still null
            // afterwards an empty ParamterObject is created, so the handlers that write
            // DefaultValue have an object to use.
            if (this.DataType != null)
            {
                this.DataType = _objParam;

            }
            if (this.DataType == null)
            {
                this.DataType = new CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject();
            }
        }

        /// <summary>
        /// Text from the first comma onward in the loaded value, comma included, appended unchanged
        /// to the date or tag when the two-field group is hidden.
        /// </summary>
        private string doubleFields = string.Empty;

        public string DoubleFields
        {
            get { return doubleFields; }
            set { doubleFields = value; }
        }         
        
        public void InitializeAllData()
        {
            try
            {
                string sDefaultValue = this.DataType.DefaultValue.ToString();
                if (sDefaultValue != null)
                {
                    string sDate = sDefaultValue;

                    int index = sDefaultValue.IndexOf(',');
                    if (index != -1)
                    {                        
                        sDate = sDefaultValue.Substring(0, index);
                        // For "2020-01-02,a,b" sDate becomes "2020-01-02" and doubleFields ",a,b".
                        doubleFields = sDefaultValue.Substring(index);
                    }

                    DateTime sDateVal = DateTime.Now;
                    // A parseable date selects the picker path; anything else is treated as a
                    // preset name and compared with each radio's Tag, and a value matching no Tag
                    // checks nothing.
                    bool bResult = DateTime.TryParse(sDate, out sDateVal);
                    if (bResult == true)
                    {
                        datePickerBox.Value = sDateVal;
                        radioButton9.Checked = true;
                    }
                    else
                    {
                        for (int i = 0; i < trRbs.Count; i++)
                        {
                            // radioButton9 has a null Tag, so the null test skips it.
                            if (trRbs[i].Tag != null && trRbs[i].Tag.ToString() == sDate)
                            {
                                trRbs[i].Checked = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    datePickerBox.Value = DateTime.Now;
                    radioButton9.Checked = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, leaving the controls as they were.
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        private void StartDateParaFrm_Load(object sender, EventArgs e)
        {
            InitializeAllData();
        }

        void txtField2_TextChanged(object sender, EventArgs e)
        {
            // Writes the date or tag and both fields joined by commas even when a field is empty,
            // using the dateDefaultValue field directly rather than the property.
            this.DataType.DefaultValue = this.dateDefaultValue + "," + this.txtField1.Text + "," + txtField2.Text;
        }

        void txtField1_TextChanged(object sender, EventArgs e)
        {
            this.DataType.DefaultValue = this.dateDefaultValue + "," + this.txtField1.Text + "," + txtField2.Text;
        }


        private void datePickerBox_EditValueChanged(object sender, EventArgs e)
        {
            // Changing the picker always switches to the concrete-date choice.
            if (this.radioButton9.Checked == false)
                this.radioButton9.Checked = true;
            if (this.radioButton9.Checked == true)
            {
                dateDefaultValue = this.datePickerBox.Value.ToString("yyyy-MM-dd");
                if (this.groupBox1.Visible == true)
                {
                    // The two fields are added only when both are non-empty; otherwise
                    // DefaultValue is the bare date.
                    if (this.txtField1.Text != null && this.txtField1.Text.Length > 0 &&
                        this.txtField2.Text != null && this.txtField2.Text.Length > 0)
                    {
                        this.DataType.DefaultValue = dateDefaultValue + "," + this.txtField1.Text.ToString()
                            + "," + this.txtField2.Text.ToString();
                    }
                    else
                    {
                        this.DataType.DefaultValue = dateDefaultValue;
                    }
                }
                else
                {
                    // With the group hidden the date gets a zero time and the kept suffix, e.g.
                    // "2020-01-02 00:00:00,a,b".
                    this.DataType.DefaultValue = this.datePickerBox.Value.ToString("yyyy-MM-dd 00:00:00") + doubleFields;
                }
            }
            // Called directly because checking radioButton9 raises CheckedChanged only when it was
            // not already checked; the handler ends with SetOkButtonFocus, so the next line
            // returns focus to the picker.
            radioButton_CheckedChanged(this.radioButton9, null);
            this.datePickerBox.Focus();
        }


        /// <summary>
        /// The Checked state is not tested, so this runs for any radio whose state changes as well
        /// as for the direct call from the picker handler.
        /// </summary>
        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (sender is RadioButton)
            {
                if (sender == this.radioButton9)
                {
                    dateDefaultValue = datePickerBox.Value.ToString("yyyy-MM-dd");
                    if (this.groupBox1.Visible == true)
                    {
                        if (this.txtField1.Text != null && this.txtField1.Text.Length > 0 &&
                            this.txtField2.Text != null && this.txtField2.Text.Length > 0)
                        {
                            this.DataType.DefaultValue = dateDefaultValue + "," + this.txtField1.Text.ToString()
                                + "," + this.txtField2.Text.ToString();
                        }
                        else
                        {
                            this.DataType.DefaultValue = dateDefaultValue;
                        }
                    }
                    else
                    {
                        this.DataType.DefaultValue = datePickerBox.Value.ToString("yyyy-MM-dd 00:00:00") + doubleFields;
                    }
                }
                else
                {
                    if (trRbs.Contains(sender as RadioButton))
                    {
                        // A preset radio stores its Tag, so DefaultValue holds a name such as
                        // "GetLatestDay" rather than a date; with the group hidden the suffix is
                        // added without a time part.
                        dateDefaultValue = (sender as RadioButton).Tag.ToString();

                        if (this.groupBox1.Visible == true)
                        {
                            if (this.txtField1.Text != null && this.txtField1.Text.Length > 0
                                && this.txtField2.Text != null && this.txtField2.Text.Length > 0)
                            {
                                this.DataType.DefaultValue = dateDefaultValue + "," + this.txtField1.Text.ToString()
                                    + "," + this.txtField2.Text.ToString();
                            }
                            else
                            {
                                this.DataType.DefaultValue = dateDefaultValue;
                            }
                        }
                        else
                        {
                            this.DataType.DefaultValue = dateDefaultValue + doubleFields;
                        }
                    }
                }
            }
            SetOkButtonFocus();
        }

        /// <summary>
        /// Hides the preset whose Tag is GetListingFirstDate.
        /// </summary>
        public void HideFirstTradingDate()
        {
            radioButton14.Visible = false;
        }
    }
}
