/*
 * Lets the user pick a start date for a parameter and writes the choice as a string into
 * DataType.DefaultValue. The choice is either a preset radio button, which stores that button's
 * Tag token, or radioButton9 with the date picker, which stores the picked date. InitializeAllData
 * reads an existing DefaultValue back into the controls. Checking a radio button, changing the
 * picked date or editing the two text boxes then rewrites DefaultValue through the shared fields
 * dateDefaultValue and doubleFields. The text boxes add two extra comma-separated fields, and they
 * are used only while groupBox1 is visible.
 */
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Data.DataCore.ParameterNew;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Parameter;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Global;

namespace CalveTor.ParameterForm
{
    using ParameterFormNew = CalveTor.Data.DataCore.ParameterNew.ParameterFormNew;
    public class StartDateParaFrmNew : BaseUserControl
    {

        /// <summary>
        /// Holds all thirteen radio buttons so that a stored Tag token can be matched back to its
        /// button and so the change handler can tell its own buttons apart.
        /// </summary>
        List<RadioButton> trRbs;
        /// <summary>
        /// Bottom edge of the trade-date box added by AddFrontTradeDate. It stays 0 until that
        /// call, and SetReferenceParamInfoList places its combo box from this value.
        /// </summary>
        private int preBottom = 0;
        /// <summary>
        /// Date part of the value, either a radio button's Tag token or a picked date formatted as
        /// yyyy-MM-dd.
        /// </summary>
        private string dateDefaultValue;

        public StartDateParaFrmNew()
        {
            InitializeComponent();

            // Puts the custom-date radio button on the row below the six-months button, so the
            // picker placed next to it lines up with that row.
            radioButton9.Location = new Point(radioSixMonthDay.Left, radioSixMonthDay.Bottom + 6);
            trRbs = new List<RadioButton>();
            initRbs();

            txtField1.TextChanged += new EventHandler(txtField1_TextChanged);
            // Both text boxes share one handler, because either edit rebuilds the same combined
            // value.
            txtField2.TextChanged += new EventHandler(txtField1_TextChanged);

            // The picker is created here rather than in InitializeComponent, so the Disposed
            // handler unhooks and disposes it separately.
            datePickerBox = new UCDate();
            datePickerBox.Value = DateTime.Now;

            datePickerBox.Location = new Point(radioButton9.Right + 4, radioButton9.Top - 4);
            datePickerBox.Name = "datePickerBox";
            datePickerBox.Size = new Size(DPIHelper.Instance.GetDPIValue(130), DPIHelper.Instance.GetDPIValue(20));
            datePickerBox.TabIndex = 39;

            groupBox2.Controls.Add(datePickerBox);
            //绑定事件
            datePickerBox.DateTimeChanged += new EventHandler(datePickerBox_EditValueChanged);

            // Every radio button goes through one handler, which decides from the sender what to
            // store.
            radioButton14.CheckedChanged += new EventHandler(radioButton_CheckedChanged);
            radioSixMonthDay.CheckedChanged += new EventHandler(radioButton_CheckedChanged);
            radioWeekFirstDay.CheckedChanged += new EventHandler(radioButton_CheckedChanged);
            radioThreeMonthDay.CheckedChanged += new EventHandler(radioButton_CheckedChanged);
            radioButton9.CheckedChanged += new EventHandler(radioButton_CheckedChanged);
            radioMonthFirstDay.CheckedChanged += new EventHandler(radioButton_CheckedChanged);
            radioLastMonthDay.CheckedChanged += new EventHandler(radioButton_CheckedChanged);
            radioThisYearFirstDay.CheckedChanged += new EventHandler(radioButton_CheckedChanged);
            radioLastWeekDay.CheckedChanged += new EventHandler(radioButton_CheckedChanged);
            radioTwoYearDay.CheckedChanged += new EventHandler(radioButton_CheckedChanged);
            radioButton3.CheckedChanged += new EventHandler(radioButton_CheckedChanged);
            radioLastYearDay.CheckedChanged += new EventHandler(radioButton_CheckedChanged);
            radioLatestDay.CheckedChanged += new EventHandler(radioButton_CheckedChanged);

            groupBox2.Paint += new PaintEventHandler(CommonControlFun.GroupBox_Paint);
            this.Disposed += StartDateParaFrmNew_Disposed;
        }

        /// <summary>
        /// Unhooks the handlers attached in the constructor and disposes the child controls before
        /// the list of radio buttons is released.
        /// </summary>
        private void StartDateParaFrmNew_Disposed(object sender, EventArgs e)
        {
            groupBox2.Paint -= new PaintEventHandler(CommonControlFun.GroupBox_Paint);
            DisposeRadioButton(this.radioButton14);
            DisposeRadioButton(this.radioSixMonthDay);
            DisposeRadioButton(this.radioWeekFirstDay);
            DisposeRadioButton(this.radioLatestDay);
            DisposeRadioButton(this.radioThreeMonthDay);
            DisposeRadioButton(this.radioLastYearDay);
            DisposeRadioButton(this.radioButton9);
            DisposeRadioButton(this.radioButton3);
            DisposeRadioButton(this.radioMonthFirstDay);
            DisposeRadioButton(this.radioTwoYearDay);
            DisposeRadioButton(this.radioLastMonthDay);
            DisposeRadioButton(this.radioLastWeekDay);
            DisposeRadioButton(this.radioThisYearFirstDay);
            if (datePickerBox != null)
            {
                datePickerBox.DateTimeChanged -= new EventHandler(datePickerBox_EditValueChanged);
                datePickerBox.Dispose();
                datePickerBox = null;
            }
            DisposeTextBox(this.txtField2);
            DisposeTextBox(this.txtField1);
            DisposeGroupBox(this.groupBox1);
            DisposeGroupBox(this.groupBox2);
            if (trRbs != null)
            {
                trRbs.Clear();
                trRbs.TrimExcess();
                trRbs = null;
            }
        }

        private void DisposeRadioButton(RadioButton radio)
        {
            if (radio != null)
            {
                radio.CheckedChanged -= new EventHandler(radioButton_CheckedChanged);
                radio.Dispose();
                radio = null;
            }
        }

        private void DisposeTextBox(TextBox txt)
        {
            if (txt != null)
            {
                txt.TextChanged -= new EventHandler(txtField1_TextChanged);
                txt.Dispose();
                txt = null;
            }
        }

        private void DisposeGroupBox(GroupBox gb)
        {
            if (gb != null)
            {
                gb.Dispose();
                gb = null;
            }
        }

        public override void AddFrontTradeDate()
        {
            // Adds a trade-date input under the picker. Its bottom is recorded so that a later
            // SetReferenceParamInfoList call stacks its combo box below it, and the control grows
            // by a fixed 26 pixels.
            var list = ParameterFormNew.ctrl.ParamControlExp.AddTxtTradeDate(groupBox2, DataType, new Point(radioButton9.Left, datePickerBox.Bottom + DPIHelper.Instance.GetDPIValue(6)), "个交易日");
            preBottom = list.Item2.Bottom;
            this.Height += 26;
        }

        public string DateDefaultValue
        {
            get
            {
                // Lazily falls back to today's date when nothing has been chosen yet, so a
                // text-box edit before any selection still produces a date part.
                if (dateDefaultValue == null)
                {
                    dateDefaultValue = DateTime.Now.ToString("yyyy-MM-dd");
                }
                return dateDefaultValue;
            }
        }

        private void initRbs()
        {
            this.trRbs.AddRange(new RadioButton[] { this.radioButton14, this.radioSixMonthDay,
                this.radioWeekFirstDay,this.radioThreeMonthDay,
                this.radioButton9, this.radioMonthFirstDay,this.radioLastMonthDay,
                this.radioThisYearFirstDay,this.radioLastWeekDay,this.radioTwoYearDay,
                this.radioButton3, this.radioLastYearDay,this.radioLatestDay });
        }

        public override void SetReferenceParamInfoList(List<ReferenceParamInfo> referenceParamInfoList)
        {
            // Skipped entirely for technical indicators. Otherwise a combo box is placed 6 scaled
            // pixels below preBottom, at the top if AddFrontTradeDate was never called, and is
            // filled with one text item per reference entry, each carrying its entry as Tag.
            if (ParameterManagerNew.Intance.IsTechIndicator) return;
            if (referenceParamInfoList != null && referenceParamInfoList.Count > 0)
            {
                ParameterFormNew.TupleNew<RadioButton, ComboxControlEx> radioTuple = ParameterFormNew.ctrl.ParamControlExp.AddCombox(groupBox2, new Point(radioButton9.Left, preBottom + DPIHelper.Instance.GetDPIValue(6)), this.DataType, referenceParamInfoList);
                this.Height += 26;
                radioTuple.Item2.ItemList.Clear();
                List<Item> itemList = new List<Item>();
                foreach (ReferenceParamInfo ri in referenceParamInfoList)
                {
                    Item item = new Item()
                    {
                        Item_Type = Item.ItemType.Text,
                        ItemText = ri.Text,
                        Tag = ri
                    };
                    itemList.Add(item);
                }
                radioTuple.Item2.ItemList = itemList;
            }
        }

        /// <summary>
        /// The argument is taken only when DataType already holds an object. When DataType is still
        /// null, a new empty ParamterObject is used instead. Either way the controls are then
        /// loaded from it.
        /// </summary>
        public override void InitializeData(ParamterObject _objParam)
        {
            if (DataType != null)
            {
                DataType = _objParam;
            }
            if (DataType == null)
            {
                DataType = new ParamterObject();
            }
            InitializeAllData();
        }


        /// <summary>
        /// Everything from the first comma of the loaded default, the comma included. It is
        /// appended back unchanged when groupBox1 is hidden, and it stays null when the default had
        /// no comma, which appends nothing.
        /// </summary>
        private string doubleFields;
        public string DoubleFields
        {
            get
            {
                return doubleFields;
            }
            set
            {
                doubleFields = value;
            }
        }

        public void InitializeAllData()
        {
            try
            {
                groupBox1.Text = DataType.Description;
                groupBox2.Text = DataType.Description;

                // The default is loaded only when no reference info is set. For a value like
                // "D,a,b", dateSet1 becomes "D" and doubleFields becomes ",a,b".
                String values = DataType.DefaultValue.ToString();
                if (values != null && DataType.ReferenceParamInfo == null)
                {
                    string dateSet1 = values;
                    int index = values.IndexOf(',');
                    if (index != -1)
                    {
                        dateSet1 = values.Substring(0, index);
                        doubleFields = values.Substring(index);
                    }

                    DateTime dtDefaultValue = DateTime.Now;
                    // A parseable date selects the custom-date button and sets the picker. Any
                    // other text is compared with each button's Tag, and radioButton9 is skipped
                    // there because it has no Tag. Checking a button fires its CheckedChanged
                    // handler, which rewrites DefaultValue.
                    bool dateFlag = DateTime.TryParse(dateSet1, out dtDefaultValue);
                    if (dateFlag)
                    {
                        datePickerBox.Value = dtDefaultValue;
                        radioButton9.Checked = true;
                    }
                    else
                    {
                        for (int i = 0; i < trRbs.Count; i++)
                        {
                            if (trRbs[i].Tag != null && (trRbs[i].Tag.ToString().Equals(dateSet1)))
                            {
                                trRbs[i].Checked = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure during loading is only logged, and the controls keep whatever state
                // they had reached.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        private void StartDateParaFrm_Load(object sender, EventArgs e)
        {
            // Replaces the double-field box caption with the description only when the parameter
            // has a non-empty name.
            if (DataType.Name != null && DataType.Name.Length > 0)
            {
                groupBox1.Text = DataType.Description;
            }
        }

        private void txtField1_TextChanged(object sender, EventArgs e)
        {
            OperatorRefreceInfoList();
            String values = DataType.DefaultValue.ToString();
            // Reading the property here fills dateDefaultValue with today's date if no selection
            // was made. The stored value is then date, field one and field two joined by commas,
            // even when the boxes are empty.
            if (DateDefaultValue.IndexOf(",") != -1)
            {
                values = dateDefaultValue.Substring(0, dateDefaultValue.IndexOf(","));
            }
            DataType.DefaultValue = dateDefaultValue + "," + txtField1.Text + "," + txtField2.Text;
        }

        private void datePickerBox_EditValueChanged(object sender, EventArgs e)
        {
            OperatorRefreceInfoList();
            // Checking radioButton9 runs the shared handler when it was not already checked.
            // Radio9DefaultDate and the explicit handler call below refresh the value even when it
            // was already checked, so every picker change is stored.
            if (!radioButton9.Checked)
                radioButton9.Checked = true;
            if (radioButton9.Checked)
            {
                Radio9DefaultDate();
            }
            this.radioButton_CheckedChanged(radioButton9, null);
            // The shared handler ends by calling SetOkButtonFocus, so focus is handed back to the
            // picker afterwards.
            datePickerBox.Focus();
        }

        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires when a button is cleared as well as when it is checked, and
            // Checked is not tested here, so a button being cleared also writes its Tag.
            OperatorRefreceInfoList();
            if (sender is RadioButton)
            {
                if (sender == this.radioButton9)
                {
                    Radio9DefaultDate();
                }
                else
                    if (trRbs.Contains(sender as RadioButton))
                    {
                        RadioButton radio = sender as RadioButton;
                        dateDefaultValue = radio.Tag.ToString();
                        // With the double-field box shown, the text boxes are appended only when
                        // both are non-empty. With it hidden, the tail kept from loading is
                        // reattached instead.
                        if (groupBox1.Visible)
                        {
                            if (txtField1.Text != null && txtField1.Text.Length > 0 &&
                                txtField2.Text != null && txtField2.Text.Length > 0)
                            {
                                DataType.DefaultValue = dateDefaultValue + "," + txtField1.Text + "," + txtField2.Text;
                            }
                            else
                            {
                                DataType.DefaultValue = dateDefaultValue;
                            }
                        }
                        else
                        {
                            DataType.DefaultValue = dateDefaultValue + doubleFields;
                        }
                    }
            }
            SetOkButtonFocus();
        }

        /// <summary>
        /// Stores the picked day. In visible double-field mode it is the plain yyyy-MM-dd form,
        /// optionally followed by the two fields. Otherwise it is the same day with " 00:00:00"
        /// appended, then doubleFields.
        /// </summary>
        private void Radio9DefaultDate()
        {
            DateTime dfr = datePickerBox.Value;
            dateDefaultValue = dfr.ToString("yyyy-MM-dd");
            if (groupBox1.Visible)
            {
                if (txtField1.Text != null && txtField1.Text.Length > 0 &&
                    txtField2.Text != null && txtField2.Text.Length > 0)
                {
                    DataType.DefaultValue = dateDefaultValue + "," + txtField1.Text + "," + txtField2.Text;
                }
                else
                {
                    DataType.DefaultValue = dateDefaultValue;
                }
            }
            else
            {
                DataType.DefaultValue = dfr.ToString("yyyy-MM-dd 00:00:00") + doubleFields;
            }
        }

        public void HideFirstTradingDate()
        {
            radioButton14.Visible = false;
        }

        /// <summary>
        /// Only the caption changes. The Tag stays GetListingFirstDate, so the stored token is
        /// unchanged.
        /// </summary>
        public void ShowReleaseDate()
        {
            radioButton14.Text = "指数基期";
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Each preset button's Tag is the token written into DefaultValue.
        /// groupBox1 starts hidden, so the text boxes only affect the value once it is shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.radioButton14 = new System.Windows.Forms.RadioButton();
            this.radioSixMonthDay = new System.Windows.Forms.RadioButton();
            this.radioWeekFirstDay = new System.Windows.Forms.RadioButton();
            this.radioLatestDay = new System.Windows.Forms.RadioButton();
            this.radioThreeMonthDay = new System.Windows.Forms.RadioButton();
            this.radioLastYearDay = new System.Windows.Forms.RadioButton();
            this.radioButton9 = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioMonthFirstDay = new System.Windows.Forms.RadioButton();
            this.radioTwoYearDay = new System.Windows.Forms.RadioButton();
            this.radioLastMonthDay = new System.Windows.Forms.RadioButton();
            this.radioLastWeekDay = new System.Windows.Forms.RadioButton();
            this.radioThisYearFirstDay = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtField2 = new System.Windows.Forms.TextBox();
            this.txtField1 = new System.Windows.Forms.TextBox();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.radioButton14);
            this.groupBox2.Controls.Add(this.radioSixMonthDay);
            this.groupBox2.Controls.Add(this.radioWeekFirstDay);
            this.groupBox2.Controls.Add(this.radioLatestDay);
            this.groupBox2.Controls.Add(this.radioThreeMonthDay);
            this.groupBox2.Controls.Add(this.radioLastYearDay);
            this.groupBox2.Controls.Add(this.radioButton9);
            this.groupBox2.Controls.Add(this.radioButton3);
            this.groupBox2.Controls.Add(this.radioMonthFirstDay);
            this.groupBox2.Controls.Add(this.radioTwoYearDay);
            this.groupBox2.Controls.Add(this.radioLastMonthDay);
            this.groupBox2.Controls.Add(this.radioLastWeekDay);
            this.groupBox2.Controls.Add(this.radioThisYearFirstDay);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBox2.Size = new System.Drawing.Size(441, 270);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "交易日期";
            // 
            // radioButton14
            // 
            this.radioButton14.AutoSize = true;
            this.radioButton14.Location = new System.Drawing.Point(276, 178);
            this.radioButton14.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.radioButton14.Name = "radioButton14";
            this.radioButton14.Size = new System.Drawing.Size(105, 22);
            this.radioButton14.TabIndex = 38;
            this.radioButton14.Tag = "GetListingFirstDate";
            this.radioButton14.Text = "上市首日";
            this.radioButton14.UseVisualStyleBackColor = true;
            this.radioButton14.Font = new Font("微软雅黑", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            // 
            // radioSixMonthDay
            // 
            this.radioSixMonthDay.AutoSize = true;
            this.radioSixMonthDay.Location = new System.Drawing.Point(42, 178);
            this.radioSixMonthDay.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.radioSixMonthDay.Name = "radioSixMonthDay";
            this.radioSixMonthDay.Size = new System.Drawing.Size(78, 22);
            this.radioSixMonthDay.TabIndex = 37;
            this.radioSixMonthDay.Tag = "GetBeforeSixMonthDay";
            this.radioSixMonthDay.Text = "6月前";
            this.radioSixMonthDay.UseVisualStyleBackColor = true;
            this.radioSixMonthDay.Font = new Font("微软雅黑", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            // 
            // radioWeekFirstDay
            // 
            this.radioWeekFirstDay.AutoSize = true;
            this.radioWeekFirstDay.Location = new System.Drawing.Point(276, 148);
            this.radioWeekFirstDay.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.radioWeekFirstDay.Name = "radioWeekFirstDay";
            this.radioWeekFirstDay.Size = new System.Drawing.Size(87, 22);
            this.radioWeekFirstDay.TabIndex = 36;
            this.radioWeekFirstDay.Tag = "GetThisWeekMondayDate";
            this.radioWeekFirstDay.Text = "本周一";
            this.radioWeekFirstDay.UseVisualStyleBackColor = true;
            this.radioWeekFirstDay.Font = new Font("微软雅黑", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            // 
            // radioLatestDay
            // 
            this.radioLatestDay.AutoSize = true;
            this.radioLatestDay.Location = new System.Drawing.Point(42, 28);
            this.radioLatestDay.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.radioLatestDay.Name = "radioLatestDay";
            this.radioLatestDay.Size = new System.Drawing.Size(69, 22);
            this.radioLatestDay.TabIndex = 26;
            this.radioLatestDay.Tag = "GetLatestDay";
            this.radioLatestDay.Text = "最新";
            this.radioLatestDay.UseVisualStyleBackColor = true;
            this.radioLatestDay.Font = new Font("微软雅黑", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            // 
            // radioThreeMonthDay
            // 
            this.radioThreeMonthDay.AutoSize = true;
            this.radioThreeMonthDay.Location = new System.Drawing.Point(42, 148);
            this.radioThreeMonthDay.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.radioThreeMonthDay.Name = "radioThreeMonthDay";
            this.radioThreeMonthDay.Size = new System.Drawing.Size(78, 22);
            this.radioThreeMonthDay.TabIndex = 35;
            this.radioThreeMonthDay.Tag = "GetBeforeThreeMonthDay";
            this.radioThreeMonthDay.Text = "3月前";
            this.radioThreeMonthDay.UseVisualStyleBackColor = true;
            this.radioThreeMonthDay.Font = new Font("微软雅黑", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            // 
            // radioLastYearDay
            // 
            this.radioLastYearDay.AutoSize = true;
            this.radioLastYearDay.Location = new System.Drawing.Point(276, 28);
            this.radioLastYearDay.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.radioLastYearDay.Name = "radioLastYearDay";
            this.radioLastYearDay.Size = new System.Drawing.Size(78, 22);
            this.radioLastYearDay.TabIndex = 27;
            this.radioLastYearDay.Tag = "GetLastYearDay";
            this.radioLastYearDay.Text = "1年前";
            this.radioLastYearDay.UseVisualStyleBackColor = true;
            this.radioLastYearDay.Font = new Font("微软雅黑", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            // 
            // radioButton9
            // 
            this.radioButton9.AutoSize = true;
            this.radioButton9.Location = new System.Drawing.Point(42, 214);
            this.radioButton9.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.radioButton9.Name = "radioButton9";
            this.radioButton9.Size = new System.Drawing.Size(21, 20);
            this.radioButton9.TabIndex = 34;
            this.radioButton9.UseVisualStyleBackColor = true;
            this.radioButton9.Font = new Font("微软雅黑", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.Location = new System.Drawing.Point(42, 58);
            this.radioButton3.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(123, 22);
            this.radioButton3.TabIndex = 28;
            this.radioButton3.Tag = "GetLastTradingDate";
            this.radioButton3.Text = "前一交易日";
            this.radioButton3.UseVisualStyleBackColor = true;
            this.radioButton3.Font = new Font("微软雅黑", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            // 
            // radioMonthFirstDay
            // 
            this.radioMonthFirstDay.AutoSize = true;
            this.radioMonthFirstDay.Location = new System.Drawing.Point(276, 118);
            this.radioMonthFirstDay.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.radioMonthFirstDay.Name = "radioMonthFirstDay";
            this.radioMonthFirstDay.Size = new System.Drawing.Size(87, 22);
            this.radioMonthFirstDay.TabIndex = 33;
            this.radioMonthFirstDay.Tag = "GetThisMonthFirstDay";
            this.radioMonthFirstDay.Text = "本月初";
            this.radioMonthFirstDay.UseVisualStyleBackColor = true;
            this.radioMonthFirstDay.Font = new Font("微软雅黑", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            // 
            // radioTwoYearDay
            // 
            this.radioTwoYearDay.AutoSize = true;
            this.radioTwoYearDay.Location = new System.Drawing.Point(276, 58);
            this.radioTwoYearDay.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.radioTwoYearDay.Name = "radioTwoYearDay";
            this.radioTwoYearDay.Size = new System.Drawing.Size(78, 22);
            this.radioTwoYearDay.TabIndex = 29;
            this.radioTwoYearDay.Tag = "GetBeforeTwoYearDay";
            this.radioTwoYearDay.Text = "2年前";
            this.radioTwoYearDay.UseVisualStyleBackColor = true;
            this.radioTwoYearDay.Font = new Font("微软雅黑", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            // 
            // radioLastMonthDay
            // 
            this.radioLastMonthDay.AutoSize = true;
            this.radioLastMonthDay.Location = new System.Drawing.Point(42, 118);
            this.radioLastMonthDay.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.radioLastMonthDay.Name = "radioLastMonthDay";
            this.radioLastMonthDay.Size = new System.Drawing.Size(78, 22);
            this.radioLastMonthDay.TabIndex = 32;
            this.radioLastMonthDay.Tag = "GetLastMonthDay";
            this.radioLastMonthDay.Text = "1月前";
            this.radioLastMonthDay.UseVisualStyleBackColor = true;
            this.radioLastMonthDay.Font = new Font("微软雅黑", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            // 
            // radioLastWeekDay
            // 
            this.radioLastWeekDay.AutoSize = true;
            this.radioLastWeekDay.Location = new System.Drawing.Point(42, 88);
            this.radioLastWeekDay.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.radioLastWeekDay.Name = "radioLastWeekDay";
            this.radioLastWeekDay.Size = new System.Drawing.Size(78, 22);
            this.radioLastWeekDay.TabIndex = 30;
            this.radioLastWeekDay.Tag = "GetLastWeekDay";
            this.radioLastWeekDay.Text = "1周前";
            this.radioLastWeekDay.UseVisualStyleBackColor = true;
            this.radioLastWeekDay.Font = new Font("微软雅黑", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            // 
            // radioThisYearFirstDay
            // 
            this.radioThisYearFirstDay.AutoSize = true;
            this.radioThisYearFirstDay.Location = new System.Drawing.Point(276, 88);
            this.radioThisYearFirstDay.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.radioThisYearFirstDay.Name = "radioThisYearFirstDay";
            this.radioThisYearFirstDay.Size = new System.Drawing.Size(87, 22);
            this.radioThisYearFirstDay.TabIndex = 31;
            this.radioThisYearFirstDay.Tag = "GetThisYearFirstDay";
            this.radioThisYearFirstDay.Text = "本年初";
            this.radioThisYearFirstDay.UseVisualStyleBackColor = true;
            this.radioThisYearFirstDay.Font = new Font("微软雅黑", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtField2);
            this.groupBox1.Controls.Add(this.txtField1);
            this.groupBox1.Location = new System.Drawing.Point(210, 296);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBox1.Size = new System.Drawing.Size(165, 106);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "双字段[专用]";
            this.groupBox1.Visible = false;
            // 
            // txtField2
            // 
            this.txtField2.Location = new System.Drawing.Point(10, 68);
            this.txtField2.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtField2.Name = "txtField2";
            this.txtField2.Size = new System.Drawing.Size(142, 28);
            this.txtField2.TabIndex = 1;
            // 
            // txtField1
            // 
            this.txtField1.Location = new System.Drawing.Point(10, 30);
            this.txtField1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txtField1.Name = "txtField1";
            this.txtField1.Size = new System.Drawing.Size(144, 28);
            this.txtField1.TabIndex = 0;
            // 
            // StartDateParaFrmNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.Name = "StartDateParaFrmNew";
            this.Size = new System.Drawing.Size(441, 270);
            this.Load += new System.EventHandler(this.StartDateParaFrm_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox2;
        /// <summary>
        /// Created in the constructor and added to groupBox2 there.
        /// </summary>
        private UCDate datePickerBox;
        private System.Windows.Forms.RadioButton radioButton14;
        private System.Windows.Forms.RadioButton radioSixMonthDay;
        private System.Windows.Forms.RadioButton radioWeekFirstDay;
        private System.Windows.Forms.RadioButton radioLatestDay;
        private System.Windows.Forms.RadioButton radioThreeMonthDay;
        private System.Windows.Forms.RadioButton radioLastYearDay;
        /// <summary>
        /// Has no text or Tag, and selecting it means the date in datePickerBox.
        /// </summary>
        private System.Windows.Forms.RadioButton radioButton9;
        private System.Windows.Forms.RadioButton radioButton3;
        private System.Windows.Forms.RadioButton radioMonthFirstDay;
        private System.Windows.Forms.RadioButton radioTwoYearDay;
        private System.Windows.Forms.RadioButton radioLastMonthDay;
        private System.Windows.Forms.RadioButton radioLastWeekDay;
        private System.Windows.Forms.RadioButton radioThisYearFirstDay;
        /// <summary>
        /// Holds the two extra-field text boxes, and its Visible state switches between the two
        /// value formats.
        /// </summary>
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtField2;
        private System.Windows.Forms.TextBox txtField1;
    }
}
