/*
 * Lets the user pick where an indicator goes in a list of names: at the first entry, at the last
 * entry, or after an entry chosen from the drop-down list. The caller assigns DataSource, Front
 * and SelectText, then calls UpdateView to fill the list and show that choice. After that, the
 * radio-button and list handlers keep Front and SelectText in step with what the user picks, and
 * the caller reads them back. Front is true only for the first-entry choice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.ParameterForm;

namespace CalveTor.UI.Module.Parameter
{
    public partial class ctrlIndicatorPos : UserControl
    {

        /// <summary>
        /// Same object as the designer's comboBox1, assigned in InitControl and exposed so callers
        /// can reach the list.
        /// </summary>
        public UCComboBox combox;
        
        private List<string> _dataSoure; 
        /// <summary>
        /// The setter keeps the caller's list itself rather than a copy, so the Clear in the
        /// Disposed handler also empties it for the caller.
        /// </summary>
        public List<string> DataSource
        {
            get { return _dataSoure; }
            set { _dataSoure = value; }
        }
    
        public bool Front;
        public string SelectText;
        public ctrlIndicatorPos()
        {
            InitializeComponent();
            SizeChanged += new EventHandler(ctrlIndicatorPos_SizeChanged);
            InitControl();
            Disposed += new EventHandler(CtrlIndicatorPos_Disposed);
        }

        void CtrlIndicatorPos_Disposed(object sender, System.EventArgs e)
        {
            if (comboBox1 != null)
            {
                comboBox1.Dispose();
                comboBox1 = null;
            }
            if (combox != null)
            {
                combox.Dispose();
                combox = null;
            }
            if (label1 != null)
            {
                label1.Dispose();
                label1 = null;
            }
            if (rbFirst != null)
                rbFirst.CheckedChanged -= new EventHandler(rbFirst_CheckedChanged);
            if (rbLast != null)
                rbLast.CheckedChanged -= new EventHandler(rbLast_CheckedChanged);
            DisposeRadioButton(rbSelect);
            DisposeRadioButton(rbLast);
            DisposeRadioButton(rbFirst);
            DisposeGroupBox(groupBox1);
            if (_dataSoure != null)
            {
                _dataSoure.Clear();
                _dataSoure.TrimExcess();
                _dataSoure = null;
            }
        }

        private void DisposeRadioButton(RadioButton radio)
        {
            if (radio != null)
            {
                radio.Dispose();
                radio = null;
            }
        }

        private void DisposeGroupBox(GroupBox gb)
        {
            if (gb != null)
            {
                gb.Paint -= new PaintEventHandler(CommonControlFun.GroupBox_Paint);
                gb.Dispose();
                gb = null;
            }
        }
        //初始化combox
        private void InitControl()
        {
            combox = comboBox1;
            combox.Font = new Font("华文隶书", 12, FontStyle.Bold | FontStyle.Underline);
            combox.Margin = new Padding(0);
            combox.Name = "cbList";
            combox._UCDropDowm.Width = combox.Width;
            combox._UCDropDowm.Height = combox.Height;
            //添加单击事件
            combox.ListBox.SelectedIndexChanged += new EventHandler(ListBox_SelectedIndexChanged); 
            
        }
        public void UpdateView()
        {

            // Items are appended, not replaced, so each call adds the whole list again. DataSource
            // must be non-null and non-empty, because indexes 0 and Count-1 are read below.
            combox.ListBox.Items.AddRange(_dataSoure.ToArray());
            if (Front && SelectText == _dataSoure[0])
            {
                rbFirst.Checked = true;
                combox.ListBox.SelectedIndex = -1;

            }
            else if (SelectText == _dataSoure[_dataSoure.Count -1])
            {
                rbLast.Checked = true;
            }
            else
            {
                // Reached when neither end matched. The last entry equal to SelectText is
                // selected, since the loop doesn't stop at the first hit, and no match leaves the
                // radio buttons as they were. With Front false, a SelectText equal to the first
                // entry of a longer list also lands here and selects index 0.
                for (int i = 0; i < _dataSoure.Count; i++)
                {
                    if (_dataSoure[i]==SelectText)
                    {
                        combox.ListBox.SelectedIndex = i; 
                    }
                }
            }
          
        }
        void ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Checking rbSelect unchecks rbFirst or rbLast, whose CheckedChanged handlers also
            // write Front and SelectText, so these two assignments must follow it to have the
            // final say.
            rbSelect.Checked = true;
            Front = false; //如果选择其中一个时，就返回false
            SelectText = combox.ListBox.SelectedItem.ToString();

        }
        private void ctrlIndicatorPos_SizeChanged(object sender, EventArgs e)
        {
            // Keeps a 15-pixel margin on the right: at the designer width of 531 the group box
            // becomes 516 wide.
            groupBox1.Width = Width - 15;
        }
        private void ctrlIndicatorPos_Load(object sender, EventArgs e)
        {
            groupBox1.Tag = new Font(groupBox1.Font, FontStyle.Regular);
            groupBox1.Paint += new PaintEventHandler(CommonControlFun.GroupBox_Paint);
        }
        private void rbFirst_CheckedChanged(object sender, EventArgs e)
        {
            // Runs on unchecking too, not only on checking, so Front and SelectText are written
            // again whenever the choice moves away from this button.
            if (_dataSoure != null)
                SelectText = _dataSoure[0];
            Front = true;
        }
        private void rbLast_CheckedChanged(object sender, EventArgs e)
        {
            if (_dataSoure != null)
                SelectText = _dataSoure[_dataSoure.Count-1];
            Front = false;
        }

    }
}
