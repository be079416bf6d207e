/*
 * A small dialog that collects one filter operand and returns it through operationValueList
 * together with DialogResult.OK. The constructor places a text box and an indicator combo at the
 * same spot under the label and sets the label from startText. Ini then shows the text box in
 * string mode; in numeric and date modes it shows the combo only when the label begins with one of
 * the two indicator prefixes. SetCompareIndicator fills the combo and selectedItem tracks its
 * choice. The OK button or the Enter key reads whichever input is in use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using EmAppBase;

using CalveTor.UI;
using CalveTor.UI.Controls;
using CalveTor.UI.Base;
using static CalveTor.UI.Controls.BC.Item;

namespace CalveTor.UI.Module.FilterManager.FilterForm {
    /// <summary>
    /// 筛选框
    /// </summary>
    public partial class FilterSingleForm : EMBaseForm {
        private MenuMode menuMode = MenuMode.String;

        /// <summary>
        /// 筛选结果
        /// </summary>
        public List<string> operationValueList;

        /// <summary>
        /// The combo shares its position with textBoxControlName, and Ini decides which of the two
        /// is shown.
        /// </summary>
        private ComboxControlEx comboxControl;

        private TextBoxControl textBoxControlName;
        /// <summary>
        /// 下拉表的选择项
        /// </summary>
        private CalveTor.UI.Controls.BC.Item selectedItem = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FilterSingleForm(MenuMode mode, string startText) {
            InitializeComponent();
            
            Style = EMBaseFormStyle.Normal;
            BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;

            int pading = 10;

            lblStart.Location = new Point(pading,pading * 2);

            //for string
            textBoxControlName = new CalveTor.UI.Controls.TextBoxControl();
            textBoxControlName.Visible = false;
            textBoxControlName.MutiLine = false;
            textBoxControlName.Location = new Point(lblStart.Left, lblStart.Bottom + pading);
            textBoxControlName.Size = new Size(Width - 2 * pading, DPIHelper.Instance.GetDPIValue(22));
            Controls.Add(textBoxControlName);

            //buttonControl
            ButtonControlEx buttonControlEx = new ButtonControlEx(ButtonControlExChart.ButtonType.OKANDCANCEL);
            buttonControlEx.Size = new System.Drawing.Size(Width, DPIHelper.Instance.GetDPIValue(34));
            buttonControlEx.Location = new Point(0, Bottom - buttonControlEx.Size.Height - DPIHelper.Instance.GetDPIValue(2 * pading) - pading);
            buttonControlEx.ButtonClick += new ButtonControlEx.ButtonCLickHandler(buttonControlEx_ButtonClick);
            Controls.Add(buttonControlEx);

            menuMode = mode;

            // These two operators get a hint that | and && can separate several terms. The label
            // is set before Ini runs, because Ini reads its prefix.
            if (startText == "包含" || startText == "不包含") {
                lblStart.Text = startText + "(可用|(或)，&&(且)分隔)：";
            }
            else {
                lblStart.Text = startText + "：";    
            }

            //比较指标
            comboxControl = new ComboxControlEx();
            comboxControl.PControl = this;
            comboxControl.Size = new Size(textBoxControlName.Width, textBoxControlName.Height);
            comboxControl.Visible = false;
            comboxControl.Location = new Point(lblStart.Left, lblStart.Bottom + pading);
            comboxControl.SelectedItemChanged += new ComboxControlEx.SelectedItemChangedHandler(comboxControl_SelectedItemChanged);
            Controls.Add(comboxControl);

            //初始化控件
            Ini();

            // 回车触发确定
            var labelBtn = new Button();
            // A zero-size button set as AcceptButton lets Enter run the same OK path as the
            // visible button.
            labelBtn.Size = new Size(0, 0);
            labelBtn.Click += Btn_Click;
            this.Controls.Add(labelBtn);
            this.AcceptButton = labelBtn;
        }
        /// <summary>
        /// 回车执行的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Click(object sender, EventArgs e) {
            buttonControlEx_ButtonClick("ok");
        }
        /// <summary>
        /// 初始化
        /// </summary>
        private void Ini() {
            switch (menuMode) {
                case MenuMode.String:
                    textBoxControlName.Visible = true;
                    textBoxControlName.TextContorlFocus();
                    break;
                case MenuMode.Numerical:
                case MenuMode.DateTime:
                    if (lblStart.Text.StartsWith("大于指标") || lblStart.Text.StartsWith("小于指标")) {
                        comboxControl.Visible = true;
                    }  
                    break;
            }
        }
        /// <summary>
        /// 设置要比对的指标
        /// </summary>
        public void SetCompareIndicator(Dictionary<string,string> dict) {
            comboxControl.ItemList.Clear();
            foreach (var key in dict.Keys) { 
                // Each key must start with an integer before its first '|'; for example, "12|abc"
                // gives Id 12. A non-numeric prefix makes int.Parse throw. The full key is kept in
                // Tag and is the value returned on OK.
                int id=int.Parse(key.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries)[0]);

                CalveTor.UI.Controls.BC.Item item = new CalveTor.UI.Controls.BC.Item() { Id = id, ItemText = dict[key], Tag = key, Item_Type = ItemType.Text };

                comboxControl.AddItem(item);
            }
        }

        private void comboxControl_SelectedItemChanged(CalveTor.UI.Controls.BC.Item item) {
            selectedItem = item;
        }

        /// <summary>
        /// 按钮消息
        /// </summary>
        private void buttonControlEx_ButtonClick(string id) {
            switch (id) {
                case "ok":
                    // The list is created on the first OK and cleared on each later OK, so it
                    // holds only the latest operand.
                    if (operationValueList == null)
                        operationValueList = new List<string>();
                    //每次筛选都重新初始筛选结果          
                    if (operationValueList.Count > 0)
                        operationValueList.Clear();
                    switch (menuMode) { 
                        case MenuMode.String:
                            selectedItem = null;
                            // Whitespace-only text is rejected, and the dialog stays open because
                            // DialogResult is not set. Accepted text is stored untrimmed.
                            if (string.IsNullOrEmpty(textBoxControlName.TextBoxText.Trim())) { 
                                MessageHelper.MessageShow("提示", "不能为空！");
                                textBoxControlName.TextContorlFocus();
                                return;
                            }
                            operationValueList.Add(textBoxControlName.TextBoxText);
                            break;
                        case MenuMode.Numerical:
                        case MenuMode.DateTime:
                            // If no item is chosen, an empty string is added. If the label lacks
                            // the indicator prefixes, nothing is added and OK still returns an
                            // empty list.
                            if (lblStart.Text.StartsWith("大于指标") || lblStart.Text.StartsWith("小于指标")) { 
                                operationValueList.Add(selectedItem?.Tag?.ToString()??"");
                            }                           
                            break;
                    }

                    DialogResult = DialogResult.OK;
                    break;
                // Any id other than "ok" cancels the dialog.
                default:
                    DialogResult = DialogResult.Cancel;
                    break;
            }
        }
    }
}
