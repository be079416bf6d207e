/*
 * Provides a WinForms panel for choosing a report period, either as one period (the latest phase,
 * or a year plus a period suffix) or as a multi-period range of years with ticked periods.
 * InitializeData stores the ParamterObject, fills the year and period combos, and restores the
 * controls from its DefaultValue. It then subscribes SingleReportDataParaFrmNew_ChengedEvent,
 * which writes the chosen period back into both DefaultValue and DataType.DefaultValue. Control
 * handlers raise _chengedEvent after user changes. While subscribers exist, checking chMulti and
 * checking a radio button clear each other. The Disposed handler detaches these handlers and
 * releases the child controls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Controls;
using CalveTor.Global;
using CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl;
using CalveTor.Entity;
using CalveTor.Data.DataCore.ParameterNew;
using CalveTor.UI.Base;
using BC = CalveTor.UI.Controls.BC;
namespace CalveTor.ParameterForm
{
    /// <summary>
    /// Derives from BaseUserControl, which supplies the DataType, DefaultValue, IsReView,
    /// ChengedEvent, _chengedEvent and SetOkButtonFocus members used below.
    /// </summary>
    public class SingleReportDataParaFrmNew : BaseUserControl
    {
        public SingleReportDataParaFrmNew()
        {
            // The designer controls must exist first, because every position set below is computed
            // from their bounds.
            InitializeComponent();
            // Stacks groupBox2 10 pixels under groupBox1 and radioButton2 a DPI-scaled 10 pixels
            // under radioButton1, replacing the designer coordinates.
            groupBox2.Location = new Point(groupBox1.Left, groupBox1.Bottom + 10);
            radioButton2.Location = new Point(radioButton1.Left, radioButton1.Bottom + DPIHelper.Instance.GetDPIValue(10));
            // Builds the year range row in groupBox2 from left to right: the begin combo after
            // emLabelControl2, then label1, then an end combo of the same width, then label2.
            comboBoxYearBegin = CreateCombox(new Point(emLabelControl2.Right, emLabelControl2.Top), DPIHelper.Instance.GetDPIValue(80));
            label1.Location = new Point(comboBoxYearBegin.Right, emLabelControl2.Top);
            comboBoxYearEnd = CreateCombox(new Point(label1.Right, comboBoxYearBegin.Top), comboBoxYearBegin.Width);
            label2.Location = new Point(comboBoxYearEnd.Right, emLabelControl2.Top);
            // These two handlers keep the begin year no later than the end year; see their bodies.
            comboBoxYearBegin.SelectedItemChanged += new ComboxControlEx.SelectedItemChangedHandler(ComboBoxYearBegin_SelectedItemChanged);
            comboBoxYearEnd.SelectedItemChanged += new ComboxControlEx.SelectedItemChangedHandler(ComboBoxYearEnd_SelectedItemChanged);
            groupBox2.Controls.Add(comboBoxYearBegin);
            groupBox2.Controls.Add(comboBoxYearEnd);
           // The single-period year and period combos sit to the right of radioButton2, raised 6
           // pixels to line up with it.
           cobox_year=CreateCombox(new Point(this.radioButton2.Right+2,this.radioButton2.Top-6), 100);
           cobox_quarterly = CreateCombox(new Point(cobox_year.Right + 10, cobox_year.Top), DPIHelper.Instance.GetDPIValue(100));
           // Both combos share one handler, which rebuilds the single-period value from the year
           // and the period.
           cobox_year.SelectedItemChanged += new ComboxControlEx.SelectedItemChangedHandler(Cobox_year_SelectedItemChanged);
           cobox_quarterly.SelectedItemChanged += new ComboxControlEx.SelectedItemChangedHandler(Cobox_year_SelectedItemChanged);
           groupBox1.Controls.Add(cobox_year);
           groupBox1.Controls.Add(cobox_quarterly);
           // Every combo hands focus to the OK button after a mouse release or after Enter.
           cobox_year.MouseUp += new MouseEventHandler(cobox_quarterly_MouseUp);
           cobox_year.KeyDown +=
                new KeyEventHandler(cobox_quarterly_KeyDown);
            cobox_quarterly.MouseUp += new MouseEventHandler(cobox_quarterly_MouseUp);
            cobox_quarterly.KeyDown +=
                new KeyEventHandler(cobox_quarterly_KeyDown);

            comboBoxYearBegin.MouseUp += new MouseEventHandler(cobox_quarterly_MouseUp);
            comboBoxYearBegin.KeyDown +=
                 new KeyEventHandler(cobox_quarterly_KeyDown);
            comboBoxYearEnd.MouseUp += new MouseEventHandler(cobox_quarterly_MouseUp);
            comboBoxYearEnd.KeyDown +=
                 new KeyEventHandler(cobox_quarterly_KeyDown);
            // The season boxes and radio buttons report changes through _chengedEvent; chMulti
            // also recolours the range row.
            chMulti.CheckedChanged += new EventHandler(chMulti_CheckedChanged);
            cbSeason4.CheckedChanged += new EventHandler(cbSeason_CheckedChanged);
            cbSeason3.CheckedChanged += new EventHandler(cbSeason_CheckedChanged);
            cbSeason2.CheckedChanged += new EventHandler(cbSeason_CheckedChanged);
            cbSeason1.CheckedChanged += new EventHandler(cbSeason_CheckedChanged);
            radioButton1.CheckedChanged += new EventHandler(radioButton_Click);
            radioButton2.CheckedChanged += new EventHandler(radioButton_Click);
            // The two boxes use different paint helpers, and the dispose code detaches the
            // matching helper from each box.
            groupBox1.Paint += CommonControlFun.GroupBox_Paint;
            groupBox2.Paint += CommonCheckBoxEvent.GroupBox_Paint;
            Disposed += SingleReportDataParaFrmNew_Disposed;
        }
        #region 释放资源
        /// <summary>
        /// Runs on disposal. It clears the change subscribers before releasing any controls, then
        /// detaches each handler wired in the constructor and disposes the child controls.
        /// </summary>
        private void SingleReportDataParaFrmNew_Disposed(object sender, EventArgs e)
        {
            _chengedEvent = null;
            if (comboBoxYearBegin != null)
                comboBoxYearBegin.SelectedItemChanged -= new ComboxControlEx.SelectedItemChangedHandler(ComboBoxYearBegin_SelectedItemChanged);
                         if (comboBoxYearEnd != null)
                comboBoxYearEnd.SelectedItemChanged -= new ComboxControlEx.SelectedItemChangedHandler(ComboBoxYearEnd_SelectedItemChanged);
            if (cobox_year != null)
                cobox_year.SelectedItemChanged -= new ComboxControlEx.SelectedItemChangedHandler(Cobox_year_SelectedItemChanged);
             if (cobox_quarterly != null)
                cobox_quarterly.SelectedItemChanged -= new ComboxControlEx.SelectedItemChangedHandler(Cobox_year_SelectedItemChanged);




            DisposeComBox(comboBoxYearBegin);
            DisposeComBox(comboBoxYearEnd);
            DisposeComBox(cobox_year);
            DisposeComBox(cobox_quarterly);
            DisposeRadioButton(radioButton2);
            DisposeRadioButton(radioButton1);
            DisposeLabel(emLabelControl2);
            DisposeLabel(emLabelControl3);
            DisposeLabel(label1);
            DisposeLabel(label2);
            if (chMulti != null)
            {
                chMulti.CheckedChanged -= new EventHandler(chMulti_CheckedChanged);
                chMulti.Dispose();
                chMulti = null;
            }
            DisposeCheckBox(cbSeason4);
            DisposeCheckBox(cbSeason3);
            DisposeCheckBox(cbSeason2);
            DisposeCheckBox(cbSeason1);

            DisposeGroupBox(groupBox1);
            if(groupBox2!=null)
            {
                groupBox2.Paint -= CommonCheckBoxEvent.GroupBox_Paint;
                groupBox2.Dispose();
                groupBox2 = null;
            }
        }
        /// <summary>
        /// Each release helper detaches the handler that the constructor attached to that kind of
        /// control, then disposes the control; a null argument is ignored.
        /// </summary>
        private void DisposeGroupBox(GroupBox com)
        {
            if (com != null)
            {
                com.Paint -=  CommonControlFun.GroupBox_Paint;
                com.Dispose();
                com = null;
            }
        }
        private void DisposeRadioButton(RadioButton com)
        {
            if (com != null)
            {
                com.CheckedChanged -= new EventHandler(radioButton_Click);
                com.Dispose();
                com = null;
            }
        }
        private void DisposeLabel(Label com)
        {
            if (com != null)
            {
                com.Dispose();
                com = null;
            }
        }
        private void DisposeCheckBox(CheckBox com)
        {
            if (com != null)
            {
                com.CheckedChanged -= new EventHandler(cbSeason_CheckedChanged);
                com.Dispose();
                com = null;
            }
        }
        /// <summary>
        /// Removes the focus handlers shared by all four combos. SelectedItemChanged is removed
        /// separately in the Disposed handler, because the combos use different handlers for it.
        /// </summary>
        private void DisposeComBox(ComboxControlEx com)
        {
            if (com != null)
            {
                com.MouseUp -= new MouseEventHandler(cobox_quarterly_MouseUp);
                  com.KeyDown -=
                    new KeyEventHandler(cobox_quarterly_KeyDown);
                com.Dispose();
                com = null;
            }
        }
        #endregion
        #region  事件相关方法
        /// <summary>
        /// Handles changes in either single-period combo. When both combos have a selection,
        /// DataType.DefaultValue becomes the year Id followed by the period Name: year 2018 with
        /// "-9-30" gives "2018-9-30". radioButton2 is checked whether or not both selections exist;
        /// if it was unchecked, its CheckedChanged then runs radioButton_Click.
        /// </summary>
        private void Cobox_year_SelectedItemChanged(BC.Item item)
        {
            if (cobox_year.SelectedItem != null && cobox_quarterly.SelectedItem != null)
                DataType.DefaultValue = cobox_year.SelectedItem.Id.ToString() +
                    cobox_quarterly.SelectedItem.Name;

                radioButton2.Checked = true;
        }


        /// <summary>
        /// Keeps the range ordered when the end year moves. If the new end is before the begin
        /// year, the begin combo is set to its item with the same Id, and no change is raised here;
        /// for example, begin 2020 with end picked as 2018 moves begin to 2018. Otherwise
        /// subscribers are notified with chMulti as sender, the same sender the season boxes use.
        /// </summary>
        private void ComboBoxYearEnd_SelectedItemChanged(BC.Item item)
        {
            if(this.comboBoxYearBegin.SelectedItem!=null&&
               item.Id<this.comboBoxYearBegin.SelectedItem.Id)
            {
                foreach(var it in this.comboBoxYearBegin.ItemList)
                {
                    if (it.Id == item.Id)
                    {
                        this.comboBoxYearBegin.SelectedItem = it;
                        break;
                    }
                }
            }
            else
            {
                 if (_chengedEvent != null)
                    _chengedEvent(this.chMulti, null);
            }

        }

        /// <summary>
        /// Mirror of the end-year handler. A begin year later than the current end moves the end
        /// combo up to it: end 2019 with begin picked as 2022 sets end to 2022. Otherwise
        /// subscribers are notified.
        /// </summary>
        private void ComboBoxYearBegin_SelectedItemChanged(BC.Item item)
        {
            if (this.comboBoxYearEnd.SelectedItem != null &&
              item.Id >this.comboBoxYearEnd.SelectedItem.Id)
            {
                foreach (var it in this.comboBoxYearEnd.ItemList)
                {
                    if (it.Id == item.Id)
                    {
                        this.comboBoxYearEnd.SelectedItem = it;
                        break;
                    }
                }
            }
            else
            {
                if (_chengedEvent != null)  
                    _chengedEvent(this.chMulti, null);
            }
        }

        /// <summary>
        /// Enter in any combo hands focus to the OK button through the base class, the same as a
        /// mouse release.
        /// </summary>
        void cobox_quarterly_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                SetOkButtonFocus();
            }
        }

        void cobox_quarterly_MouseUp(object sender, MouseEventArgs e)
        {
            SetOkButtonFocus();
        }
        /// <summary>
        /// 设置选中的默认值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioButton_Click(object sender, EventArgs e)
        {
            // Runs for both checking and unchecking, but only while subscribers exist. A radio
            // button becoming checked unchecks chMulti, keeping single-period and multi-period
            // modes exclusive. The event is then forwarded with the radio button as sender.
            if (_chengedEvent != null)
            {
                var radio = sender as RadioButton;
                if (radio.Checked)
                    chMulti.Checked = false;
                _chengedEvent(sender, e);
            }
        }

        /// <summary>
        /// 设置选中的默认值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chMulti_CheckedChanged(object sender, EventArgs e)
        {
            // The range texts and season texts turn black while multi-period mode is on and gray
            // while it is off; the designer starts them gray.
            var color = chMulti.Checked ? System.Drawing.Color.Black : System.Drawing.Color.Gray;
            emLabelControl2.ForeColor = color;
            emLabelControl3.ForeColor = color;
            label1.ForeColor = color;
            label2.ForeColor = color;
            cbSeason1.ForeColor = color;
            cbSeason2.ForeColor = color;
            cbSeason3.ForeColor = color;
            cbSeason4.ForeColor = color;

            // Entering multi-period mode unchecks every RadioButton in groupBox1, including any
            // placed there at run time, so no single period stays selected.
            if (this.chMulti.Checked)
            {
                foreach (Control item in this.groupBox1.Controls)
                {
                    if (item is RadioButton)
                    {
                        RadioButton button = (item as RadioButton);
                        if (button.Checked)
                            button.Checked = false;
                    }
                }
            }
            // Raised for both checking and unchecking chMulti.
            if (_chengedEvent != null)
            {
           
                _chengedEvent(sender, e);
            }

        }

        /// <summary>
        /// Each season toggle is reported with chMulti as sender, matching the range-year handlers.
        /// </summary>
        private void cbSeason_CheckedChanged(object sender, EventArgs e)
        {
            if (_chengedEvent != null)
                _chengedEvent(this.chMulti, e);
        }
        #endregion

        #region 初始化界面数据内容
        /// <summary>
        /// Order matters here. DataType must be set before InitializeAllData, because IniReportDate
        /// reads its Type and Description and IniUi reads its DefaultValue. The write-back handler
        /// is attached only afterwards, so the selections IniUi makes do not pass through it. When
        /// multi-period mode is disabled but the stored value is a ReportDateItem, the handler runs
        /// once. chMulti is then unchecked, so the single-period branch replaces the stored item
        /// with a string such as the current year plus "-6-30".
        /// </summary>
        public override void InitializeData(ParamterObject _objParam)
        {
            DataType = _objParam;
            InitializeAllData();
            ChengedEvent += new EventHandler(SingleReportDataParaFrmNew_ChengedEvent);
            if (_IsEnableMultiRepote == false && DataType.DefaultValue is ReportDateItem)
            {
                this.SingleReportDataParaFrmNew_ChengedEvent(null, null);
            }
        }



        /// <summary>
        /// Writes the current selection back. In multi-period mode it builds a ReportDateItem,
        /// unless IsReView is set; in that case only a message box appears and nothing is stored.
        /// Otherwise it makes sure a single-period option is checked and stores its value through
        /// SetDefaultValue.
        /// </summary>
        void SingleReportDataParaFrmNew_ChengedEvent(object sender, EventArgs e)
        {
            if (this.chMulti.Checked)
            {
                if (!this.IsReView)
                {
                    #region 多月报
                    // Years are stored as strings, left empty when a combo has no selection.
                    // Quarters are added in the fixed order one to four, whatever order they were
                    // clicked in. Example: 2018 to 2020 with cbSeason2 and cbSeason4 ticked gives
                    // BeginYear "2018", EndYear "2020" and ReportQuarterDate [QuarterTwo,
                    // QuarterFour].
                    ReportDateItem it = new ReportDateItem();
                    string strBeginYear = "";
                    string strEndYear = "";
                    if (this.comboBoxYearBegin.SelectedItem != null)
                        strBeginYear = this.comboBoxYearBegin.SelectedItem.Id.ToString();
                    if (this.comboBoxYearEnd.SelectedItem != null)
                        strEndYear = this.comboBoxYearEnd.SelectedItem.Id.ToString();


                    it.BeginYear = strBeginYear;
                    it.EndYear = strEndYear;
                    List<ReportDateByQuarter> lstOption = new List<ReportDateByQuarter>();

                    if (cbSeason1.Checked)
                        lstOption.Add(ReportDateByQuarter.QuarterOne);

                    if (cbSeason2.Checked)
                        lstOption.Add(ReportDateByQuarter.QuarterTwo);

                    if (cbSeason3.Checked)
                        lstOption.Add(ReportDateByQuarter.QuarterThree);

                    if (cbSeason4.Checked)
                        lstOption.Add(ReportDateByQuarter.QuarterFour);

                    it.ReportQuarterDate = lstOption.ToArray();
                    // The same object goes into both DefaultValue.Value and DataType.DefaultValue,
                    // with method name "custom".
                    DefaultValue.Value = it;
                    DefaultValue.MethodName = "custom";
                    DataType.DefaultValue = it;
                    #endregion
                    
                }
                else
                {
                    MessageBox.Show("业务平台下不要选择该项!");
                }
                
             
            }
            else
            {
                if (radioButton1.Checked)//选择最新一期
                {
   
                }
                else
                {
                    // If groupBox1 holds a checked RadioButton named rbTradeDate, that option
                    // stands and radioButton2 is not forced.
                    var containlist = false;
                    foreach (Control item in this.groupBox1.Controls)
                    {
                        if (item is RadioButton)
                        {
                            if (item.Name == "rbTradeDate")
                            {
                                var it = item as RadioButton;
                                containlist = it.Checked;
                            }
                        }
                    }

                    if (containlist)
                    {
         
                    }
                    else
                    {

                        // When no option is checked, radioButton2 becomes the fallback, so leaving
                        // multi-period mode without another choice lands on the year-and-period
                        // value.
                        if (!radioButton2.Checked)
                            radioButton2.Checked = true;

                    }
                  
                }

                //给定选中的默认值
                SetDefaultValue();
            }
        }

        /// <summary>
        /// Stores the single-period choice. radioButton1 gives the fixed value "GetLatestPhase"
        /// with a qualified method name. radioButton2 gives the year Id text plus the period Name
        /// with method "custom"; a missing part becomes empty, so no year with "-6-30" gives
        /// "-6-30". With neither button checked, nothing is written.
        /// </summary>
        private void SetDefaultValue()
        {
            
            if (radioButton1.Checked)
            {
                DefaultValue.Value = "GetLatestPhase";
                DefaultValue.MethodName = "CalveTor.TimeParameter.GetLatestPhase";
                DataType.DefaultValue = DefaultValue.Value;
            }
            else if (radioButton2.Checked)
            {

                string strYear = cobox_year.SelectedItem == null ? "": cobox_year.SelectedItem.Id.ToString();
                string strQuarterly = cobox_quarterly.SelectedItem == null ? "" : cobox_quarterly.SelectedItem.Name;

                DefaultValue.Value = strYear + strQuarterly;
                DefaultValue.MethodName = "custom";
                DataType.DefaultValue = DefaultValue.Value;
            }
        }
        /// <summary>
        /// Fills the years, then the periods, then restores the selection. Any exception is logged
        /// with its stack trace and swallowed, and the remaining steps are skipped.
        /// </summary>
        private void InitializeAllData()
        {
            try
            {
                IniYears();
                IniReportDate();
                IniUi();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }


        }

        /// <summary>
        /// Year entries run from the current year down to 1990, so index 0 is the current year. Id
        /// holds the numeric year that the other methods compare and concatenate. The same list is
        /// assigned to all three year combos.
        /// </summary>
        private void IniYears()
        {
            int sYear = 1990;
            int eYear = DateTime.Now.Year;

            List<BC.Item> lstItems = new List<BC.Item>();
            for (int i = eYear; i >= sYear; i--)
            {
                BC.Item it = new BC.Item();
                it.Item_Type = BC.Item.ItemType.Text;
                it.ItemText = i.ToString();
                it.Id = i; 
                lstItems.Add(it);
            }
            cobox_year.ItemList = lstItems;

            this.comboBoxYearBegin.ItemList = lstItems;
            this.comboBoxYearEnd.ItemList = lstItems;
        }

        /// <summary>
        /// Each period entry keeps its display text in ItemText and the suffix appended to the year
        /// in Name. Type "451" gets four entries and shows cbSeason1 and cbSeason3. Types "501" and
        /// "611" get two entries, "-6-30" and "-12-31", and hide those two boxes. Any other type,
        /// or a null DataType, leaves the list empty and the visibility unchanged.
        /// </summary>
        private void IniReportDate()
        {
            List<BC.Item> lstItems = new List<BC.Item>();
            if (DataType != null)
            {
                this.groupBox1.Text=DataType.Description;
                switch (DataType.Type)
                {
                    case "451":
                        {
                            BC.Item it = new BC.Item();
                            it.Item_Type = BC.Item.ItemType.Text;
                            it.ItemText = "第一季度";
                            it.Name = "-3-31";
                            lstItems.Add(it);
               
                            it = new BC.Item();
                            it.Item_Type = BC.Item.ItemType.Text;
                            it.ItemText = "第二季度";
                            it.Name = "-6-30";
                            lstItems.Add(it);

                            it = new BC.Item();
                            it.Item_Type = BC.Item.ItemType.Text;
                            it.ItemText = "第三季度";
                            it.Name = "-9-30";
                            lstItems.Add(it);

                            it = new BC.Item();
                            it.Item_Type = BC.Item.ItemType.Text;
                            it.ItemText = "第四季度";
                            it.Name = "-12-31";
                            lstItems.Add(it);
                            cbSeason1.Visible = true;
                            cbSeason3.Visible = true;

                        }
                        break;

                    case "501":
                        {
                            BC.Item it = new BC.Item();
                            it.Item_Type = BC.Item.ItemType.Text;
                            it.ItemText = "中报";
                            it.Name = "-6-30";

                            lstItems.Add(it);

           

                            it = new BC.Item();
                            it.Item_Type = BC.Item.ItemType.Text;
                            it.ItemText = "年报";
                            it.Name = "-12-31";
                            lstItems.Add(it);
                            cbSeason1.Visible =false;
                            cbSeason3.Visible = false;
                            break;

                        }
                    case "611":
                        {
                            BC.Item it = new BC.Item();
                            it.Item_Type = BC.Item.ItemType.Text;
                            it.ItemText = "中报";
                            it.Name = "-6-30";

                            lstItems.Add(it);

                            it = new BC.Item();
                            it.Item_Type = BC.Item.ItemType.Text;
                            it.ItemText = "年报";
                            it.Name = "-12-31";
                            lstItems.Add(it);

                            cbSeason1.Visible = false;
                            cbSeason3.Visible = false;
                            break;

                        }
                    default:
                        break;
                }
            }
            
            cobox_quarterly.ItemList= lstItems;

        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        private void IniUi()
        {
            // A ReportDateItem restores multi-period mode. chMulti follows IsEnableMultiRepote,
            // the single-period combos fall back to their first entries, and the saved range and
            // quarters are applied again. Any other value is read as a single date.
            if(DataType.DefaultValue is ReportDateItem)
            {
                chMulti.Checked = _IsEnableMultiRepote;
                var item = DataType.DefaultValue as ReportDateItem;
                cobox_quarterly.SelectedItem = cobox_quarterly.ItemList[0];
                cobox_year.SelectedItem = cobox_year.ItemList[0];
                // A year missing from the lists, such as an empty string, leaves that range
                // combo's selection as it was.
                this.SetStartEndYear(item.BeginYear, item.EndYear);
                foreach (var pit in item.ReportQuarterDate)
                {
                    switch (pit)
                    {
                        case ReportDateByQuarter.QuarterOne:
                            cbSeason1.Checked = true;
                            break;
                        case ReportDateByQuarter.QuarterTwo:
                            cbSeason2.Checked = true;
                            break;
                        case ReportDateByQuarter.QuarterThree:
                            cbSeason3.Checked = true;
                            break;
                        case ReportDateByQuarter.QuarterFour:
                            cbSeason4.Checked = true;
                            break;
                        default:
                            break;
                    }

                }
                DefaultValue.Value = item;
                
            }
            else
            {
                // A null default becomes an empty string, which fails to parse below and so
                // selects the latest-phase option.
                string strDefaultValue = DataType.DefaultValue == null ? "" : DataType.DefaultValue.ToString();
                //默认值为空时日期设为当天
                DateTime dateynow = DateTime.Now;
                string strYear = dateynow.Year.ToString();

                // Both ends of the range row start on the current year.
                SetStartEndYear(strYear, strYear);
              
                        // TryParse overwrites dateynow. For type "451", months 3, 6, 9 and 12
                        // select period entries 0 to 3. For other types only months 6 and 12 map,
                        // to entries 0 and 1, so a parsed month of 9 leaves the period combo
                        // unchanged. A year missing from the list leaves the year combo unchanged.
                        if (DateTime.TryParse(strDefaultValue, out dateynow))
                        {     
                            #region
                            if (DataType.Type == "451")
                            {
                                foreach (BC.Item yit in this.cobox_year.ItemList)
                                {
                                    if (yit.Id == dateynow.Year)
                                    {
                                        cobox_year.SelectedItem = yit;
                                        break;
                                    }
                                }
                                switch (dateynow.Month)
                                {
                                    case 3:
                                        cobox_quarterly.SelectedItem =  cobox_quarterly.ItemList[0];
                                        break;
                                    case 6:
                                        cobox_quarterly.SelectedItem =  cobox_quarterly.ItemList[1];
                                        break;
                                    case 9:
                                        cobox_quarterly.SelectedItem =  cobox_quarterly.ItemList[2];
                                        break;
                                    case 12:
                                        cobox_quarterly.SelectedItem = cobox_quarterly.ItemList[3];
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                foreach (BC.Item yit in this.cobox_year.ItemList)
                                {
                                    if (yit.Id == dateynow.Year)
                                    {
                                        cobox_year.SelectedItem = yit;
                                        break;
                                    }
                                }

                                switch (dateynow.Month)
                                {
                                    case 6:
                                        cobox_quarterly.SelectedItem = cobox_quarterly.ItemList[0];
                                        break;
                                    case 12:
                                        cobox_quarterly.SelectedItem = cobox_quarterly.ItemList[1];
                                        break;
   
                                }
                            }
                            radioButton2.Checked = true;
          
                        }
                        else
                        {
                            // Unparsable text selects the first year and the first period and
                            // checks radioButton1.
                            cobox_quarterly.SelectedItem = cobox_quarterly.ItemList[0];
                            cobox_year.SelectedItem = cobox_year.ItemList[0];
                            radioButton1.Checked = true;
                        }
                        #endregion

                //给定选中的默认值
                SetDefaultValue();
            }


        }

        /// <summary>
        /// Compares each item's Id text with the given string and selects the first match in each
        /// combo; when nothing matches, that combo keeps its selection.
        /// </summary>
        private void SetStartEndYear(string startYear,string endYear)
        {
            foreach (BC.Item yit in this.comboBoxYearBegin.ItemList)
            {
                if (yit.Id.ToString() == startYear)
                {
                    comboBoxYearBegin.SelectedItem = yit;
                    break;
                }
            }

            foreach (BC.Item yit in this.comboBoxYearEnd.ItemList)
            {
                if (yit.Id.ToString() == endYear)
                {
                    comboBoxYearEnd.SelectedItem = yit;
                    break;
                }
            }

        }

        /// <summary>
        /// 同一报告期下，执行方式不允许使用多报告期
        /// </summary>
        public bool IsEnableMultiRepote
        {
            get { return this._IsEnableMultiRepote; }
            // Setting false disables the whole multi-period group and unchecks chMulti. Setting
            // true only stores the flag and re-enables nothing. IniUi reads the flag, so it must
            // be set before InitializeData to affect the restored state.
            set
            {
                if (!value)
                {
                    groupBox2.Enabled = value;
                    chMulti.Checked = value;
                }          
                    
                _IsEnableMultiRepote = value;
            }
        }
        /// <summary>
        /// Defaults to true, which allows multi-period mode.
        /// </summary>
        private bool _IsEnableMultiRepote = true;
        /// <summary>
        /// 适用于lua文件输出报告期
        /// </summary>
        /// <param name="text"></param>
        public void SetTitle(string text)
        {
            // Replaces the caption; if called before InitializeData, IniReportDate overwrites it
            // with DataType.Description.
            this.groupBox1.Text = text;
        }

        #endregion

        #region 单选控件的创建函数
        /// <summary>
        /// Builds an image-skinned combo at the given location. Two images taken from the same
        /// file, at offsets (0,0) and (210,0), serve as the normal and hover skin and as the
        /// pressed skin. Height and menu height are DPI-scaled, but width is used exactly as
        /// passed.
        /// </summary>
        private ComboxControlEx CreateCombox(Point location, int width)
        {
            string strPath = PathUtility.ImagePath + "big_combox.png";
            Image imgMouseNormal = ImageIconManager.GetImage(strPath, width, new Point(0, 0), 210, 20);
            Image imgMouseDown = ImageIconManager.GetImage(strPath, width, new Point(210, 0), 210, 20);

            ComboxControlEx comboxDown = new ComboxControlEx();
            comboxDown.BackImage = imgMouseNormal;
            comboxDown.MouseHoverImage = imgMouseNormal;
            comboxDown.MouseClickImage = imgMouseDown;

            comboxDown.Location = location;
            comboxDown.Size = new Size(width, DPIHelper.Instance.GetDPIValue(20));
            comboxDown.MenuItemHeight = DPIHelper.Instance.GetDPIValue(110);
            comboxDown.FontBrush = BrushManager.Brush_0_0_0;
            comboxDown.VscrollBarMinHeight = 15;

            return comboxDown;
        }
        #endregion

        #region 日期选择控件定义

        /// <summary>
        /// The four combos are created in the constructor rather than in InitializeComponent, so
        /// they stay null until the constructor has run.
        /// </summary>
        private ComboxControlEx cobox_year;
        private ComboxControlEx cobox_quarterly;
        private ComboxControlEx comboBoxYearBegin;
        private ComboxControlEx comboBoxYearEnd;
       
        private GroupBox groupBox1;
        private RadioButton radioButton2;
        RadioButton radioButton1;
        Label emLabelControl2;
        Label emLabelControl3;
        Label label1;
        Label label2;
        GroupBox groupBox2;

        CheckBox chMulti;
        CheckBox cbSeason4;
   
        CheckBox cbSeason3;
    
        CheckBox cbSeason2;

        CheckBox cbSeason1;

        /// <summary>
        /// Adds an extra entry to groupBox1 below radioButton2 through ParamControlExp and grows
        /// the control by 26 pixels to fit it. It also makes sure both single-period combos have a
        /// selection, defaulting to the first year, the current one, and the first period.
        /// </summary>
        public override void SetSingleReportValue()
        {
           
            ParamControlExp.AddSingleFrontReport(groupBox1, new Point(this.radioButton2.Left, this.radioButton2.Bottom + DPIHelper.Instance.GetDPIValue(6)), DataType);
            this.Height += 26;
            if (cobox_quarterly.SelectedItem == null)
            {
                cobox_quarterly.SelectedItem = this.cobox_quarterly.ItemList[0];
            }
            if (cobox_year.SelectedItem == null)
            {
                cobox_year.SelectedItem = this.cobox_year.ItemList[0];
            }
        }
        #endregion

        #region 组件设计器生成的代码

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer components container, then lets the base control finish its own
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: radioButton1 carries the tag "GetLatestPhase", while radioButton2 has
        /// no text and takes its meaning from the combos placed beside it. groupBox2's caption is
        /// blank, so chMulti, placed at y -1, sits on the border as the group's caption. The
        /// constructor replaces several positions set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.chMulti = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.emLabelControl3 = new System.Windows.Forms.Label();
            this.emLabelControl2 = new System.Windows.Forms.Label();
            this.cbSeason4 = new System.Windows.Forms.CheckBox();
            this.cbSeason3 = new System.Windows.Forms.CheckBox();
            this.cbSeason2 = new System.Windows.Forms.CheckBox();
            this.cbSeason1 = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButton1);
            this.groupBox1.Controls.Add(this.radioButton2);
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(294, 100);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "年度";
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(28, 19);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(113, 16);
            this.radioButton1.TabIndex = 26;
            this.radioButton1.TabStop = true;
            this.radioButton1.Tag = "GetLatestPhase";
            this.radioButton1.Text = "最新一期（MRQ）";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(28, 49);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(14, 13);
            this.radioButton2.TabIndex = 27;
            this.radioButton2.TabStop = true;
            this.radioButton2.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.chMulti);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.emLabelControl3);
            this.groupBox2.Controls.Add(this.emLabelControl2);
            this.groupBox2.Controls.Add(this.cbSeason4);
            this.groupBox2.Controls.Add(this.cbSeason3);
            this.groupBox2.Controls.Add(this.cbSeason2);
            this.groupBox2.Controls.Add(this.cbSeason1);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(0, 120);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(294, 76);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "      ";
            // 
            // chMulti
            // 
            this.chMulti.AutoSize = true;
            this.chMulti.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chMulti.Location = new System.Drawing.Point(20, -1);
            this.chMulti.Name = "chMulti";
            this.chMulti.Size = new System.Drawing.Size(89, 16);
            this.chMulti.TabIndex = 18;
            this.chMulti.Text = "使用报告期";
            this.chMulti.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.SystemColors.GrayText;
            this.label2.Location = new System.Drawing.Point(252, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(17, 12);
            this.label2.TabIndex = 22;
            this.label2.Text = "年";
            this.label2.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            // 
            // emLabelControl3
            // 
            this.emLabelControl3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.emLabelControl3.AutoSize = true;
            this.emLabelControl3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.emLabelControl3.Location = new System.Drawing.Point(3, 50);
            this.emLabelControl3.Name = "emLabelControl3";
            this.emLabelControl3.Size = new System.Drawing.Size(41, 12);
            this.emLabelControl3.TabIndex = 0;
            this.emLabelControl3.Text = "报告期";
            this.emLabelControl3.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            // 
            // emLabelControl2
            // 
            this.emLabelControl2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.emLabelControl2.AutoSize = true;
            this.emLabelControl2.ForeColor = System.Drawing.SystemColors.GrayText;
            this.emLabelControl2.Location = new System.Drawing.Point(3, 24);
            this.emLabelControl2.Name = "emLabelControl2";
            this.emLabelControl2.Size = new System.Drawing.Size(53, 12);
            this.emLabelControl2.TabIndex = 0;
            this.emLabelControl2.Text = "时间范围";
            this.emLabelControl2.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            // 
            // cbSeason4
            // 
            this.cbSeason4.AutoSize = true;
            this.cbSeason4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.cbSeason4.Location = new System.Drawing.Point(208, 49);
            this.cbSeason4.Name = "cbSeason4";
            this.cbSeason4.Size = new System.Drawing.Size(48, 16);
            this.cbSeason4.TabIndex = 19;
            this.cbSeason4.Tag = "";
            this.cbSeason4.Text = "年度";
            this.cbSeason4.UseVisualStyleBackColor = true;
            this.cbSeason4.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            // 
            // cbSeason3
            // 
            this.cbSeason3.AutoSize = true;
            this.cbSeason3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.cbSeason3.Location = new System.Drawing.Point(157, 49);
            this.cbSeason3.Name = "cbSeason3";
            this.cbSeason3.Size = new System.Drawing.Size(48, 16);
            this.cbSeason3.TabIndex = 18;
            this.cbSeason3.Tag = "";
            this.cbSeason3.Text = "三季";
            this.cbSeason3.UseVisualStyleBackColor = true;
            this.cbSeason3.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            // 
            // cbSeason2
            // 
            this.cbSeason2.AutoSize = true;
            this.cbSeason2.ForeColor = System.Drawing.SystemColors.GrayText;
            this.cbSeason2.Location = new System.Drawing.Point(107, 49);
            this.cbSeason2.Name = "cbSeason2";
            this.cbSeason2.Size = new System.Drawing.Size(48, 16);
            this.cbSeason2.TabIndex = 17;
            this.cbSeason2.Tag = "";
            this.cbSeason2.Text = "中报";
            this.cbSeason2.UseVisualStyleBackColor = true;
            this.cbSeason2.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            // 
            // cbSeason1
            // 
            this.cbSeason1.AutoSize = true;
            this.cbSeason1.ForeColor = System.Drawing.SystemColors.GrayText;
            this.cbSeason1.Location = new System.Drawing.Point(57, 49);
            this.cbSeason1.Name = "cbSeason1";
            this.cbSeason1.Size = new System.Drawing.Size(48, 16);
            this.cbSeason1.TabIndex = 16;
            this.cbSeason1.Tag = "";
            this.cbSeason1.Text = "一季";
            this.cbSeason1.UseVisualStyleBackColor = true;
            this.cbSeason1.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.SystemColors.GrayText;
            this.label1.Location = new System.Drawing.Point(139, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 15;
            this.label1.Text = "年至";
            this.label1.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            // 
            // SingleReportDataParaFrmNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Name = "SingleReportDataParaFrmNew";
            this.Size = new System.Drawing.Size(296, 170);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
