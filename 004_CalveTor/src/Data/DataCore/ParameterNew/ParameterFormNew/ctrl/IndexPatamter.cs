/*
 * Edits an index-code parameter inside a group box that offers two modes: pick a known index from
 * a dropdown (radioButton1), or type any code into a text box (radioButton2). The constructor
 * builds the dropdown in code, fills it and indexDict through IniCombox, and then wires the
 * events. InitializeData looks up the stored DefaultValue in indexDict to decide which mode to
 * show. Picking a dropdown item writes its code into DataType.DefaultValue, and typing writes the
 * upper-cased text there; both paths switch to the matching radio button and notify _chengedEvent.
 * indexDict is shared by the fill methods and the lookup, and it is set to null when the control
 * is disposed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Entity;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using CalveTor.ParameterForm;

namespace CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl
{
    public class IndexPatamter : BaseUserControl
    {
        /// <summary>
        /// Built in code by CreateCombox, not by the designer, so it exists only after the
        /// constructor has run and is added to groupBox1 by hand.
        /// </summary>
        private CalveTor.UI.Controls.ComboxControlEx comboBox;

        /// <summary>
        /// Maps an index code (the item's Name) to its dropdown item. InitializeData uses
        /// membership here to choose between dropdown and free-text mode. A later entry with the
        /// same code overwrites the earlier one.
        /// </summary>
        private Dictionary<string, Item> indexDict;

        private GroupBox groupBox1;

        private RadioButton radioButton2;

        private RadioButton radioButton1;

        /// <summary>
        /// Free-text entry for codes that are not in indexDict; its inner TextBox drives
        /// TextBox_TextChanged.
        /// </summary>
        private UCTextBox cbList;
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public IndexPatamter()
        {
            InitializeComponent();
            /**********Init list***********/
            indexDict = new Dictionary<string, Item>();
            // Checking one radio button unchecks the other in the same group box, and WinForms
            // raises CheckedChanged on both, so one mode switch reaches _chengedEvent twice.
            radioButton1.CheckedChanged += radioButton1_CheckedChanged;
            radioButton2.CheckedChanged += radioButton2_CheckedChanged;
            // Places the dropdown just right of radioButton1 and 4 scaled pixels higher. Because
            // radioButton1 has no text, the dropdown reads as its label.
            comboBox = CreateCombox(new System.Drawing.Point((radioButton1.Right + DPIHelper.Instance.GetDPIValue(4)), radioButton1.Top - DPIHelper.Instance.GetDPIValue(4)), DPIHelper.Instance.GetDPIValue(250));
            comboBox.SelectedItemChanged += comboBox_SelectedItemChanged;
            comboBox.KeyDown += comboBox_KeyDown;
            comboBox.MouseUp += comboBox_MouseUp;
            groupBox1.Controls.Add(comboBox);
            // Must follow the comboBox creation, because IniCombox assigns comboBox.ItemList and
            // fills the indexDict created just above.
            IniCombox();
            // Resizes the designer-built text box to the same DPI-scaled 250 by 22 as the
            // dropdown.
            cbList.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(250), DPIHelper.Instance.GetDPIValue(22));
            cbList.TextBox.TextChanged += TextBox_TextChanged;
            groupBox1.Paint += new System.Windows.Forms.PaintEventHandler(CommonControlFun.GroupBox_Paint);
            this.Disposed += IndexPatamter_Disposed;
        }
        /// <summary>
        /// Drops the code lookup once the control is gone. Nothing here re-creates it, so
        /// InitializeData must not run after disposal.
        /// </summary>
        private void IndexPatamter_Disposed(object sender, EventArgs e)
        {
            indexDict = null;
        }
        /// <summary>
        /// Builds the built-in index list. Each item keeps its code in Name and its display text in
        /// ItemText, and each is registered both in indexDict and, in the same order, in the
        /// dropdown list.
        /// </summary>
        private void IniCombox()
        {
            var vItemList = new List<CalveTor.UI.Controls.BC.Item>();
            var item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "上证指数",
                Name = "000001",
            };
            indexDict[item.Name] = item;
            vItemList.Add(item);

            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "A股指数",
                Name = "000002",
            };
            indexDict[item.Name] = item;
            vItemList.Add(item);

            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "上证50",
                Name = "000016",
            };
            indexDict[item.Name] = item;
            vItemList.Add(item);

            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "上证180",
                Name = "000010",
            };
            indexDict[item.Name] = item;
            vItemList.Add(item);

            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "科创50",
                Name = "000688",
            };
            indexDict[item.Name] = item;
            vItemList.Add(item);

            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "深证成指",
                Name = "399001",
            };
            indexDict[item.Name] = item;
            vItemList.Add(item);

            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "深证综指",
                Name = "399106",
            };
            indexDict[item.Name] = item;
            vItemList.Add(item);

            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "深证100",
                Name = "399330",
            };
            indexDict[item.Name] = item;
            vItemList.Add(item);

            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "中小100",
                Name = "399005",
            };
            indexDict[item.Name] = item;
            vItemList.Add(item);

            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "中小综指",
                Name = "399101",
            };
            indexDict[item.Name] = item;
            vItemList.Add(item);

            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "创业板指",
                Name = "399006",
            };
            indexDict[item.Name] = item;
            vItemList.Add(item);

            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "创业板综",
                Name = "399102",
            };
            indexDict[item.Name] = item;
            vItemList.Add(item);

            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "沪深300",
                Name = "000300",
            };
            indexDict[item.Name] = item;
            vItemList.Add(item);

            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "中证100",
                Name = "000903",
            };
            indexDict[item.Name] = item;
            vItemList.Add(item);

            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "中证500",
                Name = "000905",
            };
            indexDict[item.Name] = item;
            vItemList.Add(item);

            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "中证800",
                Name = "000906",
            };
            indexDict[item.Name] = item;
            vItemList.Add(item);

            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "中证1000",
                Name = "000852",
            };
            indexDict[item.Name] = item;
            vItemList.Add(item);

            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "三板成指",
                Name = "899001",
            };
            indexDict[item.Name] = item;
            vItemList.Add(item);

            item = new CalveTor.UI.Controls.BC.Item()
            {
                Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                ItemText = "三板做市",
                Name = "899002",
            };
            indexDict[item.Name] = item;
            vItemList.Add(item);

            // Assigned once, after the list is complete; the dropdown shows the items in the order
            // they were added above.
            comboBox.ItemList = vItemList;
        }
        /// <summary>
        /// Any edit, including the one InitializeData makes in code, selects free-text mode and
        /// stores the upper-cased text, so typing "sh1a" saves "SH1A". DataType must be non-null
        /// here.
        /// </summary>
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (!radioButton2.Checked)
                radioButton2.Checked = true;

            this.DataType.DefaultValue = this.cbList.TextBox.Text.ToUpper();
        }
        /// <summary>
        /// DataType takes _objParam only when DataType was already non-null; otherwise a new empty
        /// ParamterObject is used. In both cases the code to display is still read from
        /// _objParam.DefaultValue, which must not be null.
        /// </summary>
        public override void InitializeData(ParamterObject _objParam)
        {
            if (this.DataType != null)
            {
                this.DataType = _objParam;
            }
            if (this.DataType == null)
            {
                this.DataType = new ParamterObject();
            }
            this.groupBox1.Text = this.DataType.Description;
            // Worked case: with the built-in list, "399001" is a key in indexDict, so dropdown
            // mode is chosen and its item is selected. An unlisted code such as "ABC123" goes to
            // the text box instead.
            string vConfigIndexCode = _objParam.DefaultValue.ToString();


            if (indexDict.ContainsKey(vConfigIndexCode))
            {
                radioButton1.Checked = true;
                comboBox.SelectedItem = indexDict[vConfigIndexCode];
            }
            else
            {
                radioButton2.Checked = true;
                // Setting the text fires TextBox_TextChanged, which writes the upper-cased code
                // back into DataType.DefaultValue. That is why DataType is made non-null earlier
                // in this method.
                cbList.TextBox.Text = vConfigIndexCode;
            }
            // Input rules for the text box (no minus sign, letters allowed, zero allowed) are
            // applied on every call, after the initial text has been placed.
            cbList.TextBox.CanMinusSign = false;
            cbList.TextBox.CanAlphabet = true;
            cbList.TextBox.IsAllowInputZero = true;
        }
        /// <summary>
        /// Adds the caller's items to indexDict (Value becomes the code key, Name the display
        /// text), replaces the dropdown's list with them, and then runs the normal initialization.
        /// indexDict still holds the built-in entries, so a built-in code that is absent from this
        /// list still selects dropdown mode.
        /// </summary>
        public override void InitializeData(ParamterObject _objParam, List<DropDownItem> list)
        {
            var vItemList = new List<CalveTor.UI.Controls.BC.Item>();
            foreach (var dItem in list)
            {

                var item = new CalveTor.UI.Controls.BC.Item()
                {
                    Name = dItem.Value,
                    ItemText = dItem.Name,
                    Item_Type = CalveTor.UI.Controls.BC.Item.ItemType.Text,
                };
                indexDict[item.Name] = item;
                vItemList.Add(item);
            }
            comboBox.ItemList = vItemList;

            InitializeData(_objParam);
        }
        /// <summary>
        /// Releasing the mouse on the dropdown, or pressing Return in it, moves focus to the OK
        /// button through SetOkButtonFocus.
        /// </summary>
        private void comboBox_MouseUp(object sender, MouseEventArgs e)
        {
            SetOkButtonFocus();
        }

        private void comboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                SetOkButtonFocus();
            }
        }

        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            if (_chengedEvent != null)
                this._chengedEvent(sender, e);
        }

        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            if (_chengedEvent != null)
                this._chengedEvent(sender, e);
        }

        /// <summary>
        /// Stores the chosen code and then forces dropdown mode. _chengedEvent is raised with
        /// radioButton1 as sender and null event args, so handlers must not rely on e. If
        /// radioButton1 was unchecked, checking it has already raised _chengedEvent once before
        /// this call.
        /// </summary>
        void comboBox_SelectedItemChanged(CalveTor.UI.Controls.BC.Item item)
        {
            if (this.DataType != null)
            {
                this.DataType.DefaultValue = item.Name;
            }
            if (!radioButton1.Checked)
                radioButton1.Checked = true;
            if (_chengedEvent != null)
                this._chengedEvent(radioButton1, null);
        }
        //创建默认配置的下拉框
        private CalveTor.UI.Controls.ComboxControlEx CreateCombox(System.Drawing.Point location, int width)
        {
            // Both button images come from big_combox.png and differ only in the point passed,
            // (0,0) versus (210,0). The normal image doubles as the hover image, and the other is
            // used on click.
            var _normalBtnImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", width, new System.Drawing.Point(0, 0), 210, 20);
            var _mouseBtnImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", width, new System.Drawing.Point(210, 0), 210, 20);
            CalveTor.UI.Controls.ComboxControlEx comboBox = new CalveTor.UI.Controls.ComboxControlEx();
            comboBox.BackImage = _normalBtnImage;
            comboBox.MouseHoverImage = _normalBtnImage;
            comboBox.MouseClickImage = _mouseBtnImage;
            comboBox.Location = location;
             comboBox.FontBrush = BrushManager.Brush_0_0_0;
            // The height scales with DPI, while MenuItemHeight and VscrollBarMinHeight below are
            // fixed, unscaled values.
            comboBox.Size = new System.Drawing.Size(width, DPIHelper.Instance.GetDPIValue(22));
            comboBox.MenuItemHeight = 110;
            comboBox.VscrollBarMinHeight = 15;
            return comboBox;
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            cbList = new UCTextBox();
            groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButton2);
            this.groupBox1.Controls.Add(this.radioButton1);
            this.groupBox1.Controls.Add(cbList);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(300, 160);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "groupBox1";
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(10, 30);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(14, 13);
            this.radioButton1.TabIndex = 0;
            this.radioButton1.TabStop = true;
            this.radioButton1.UseVisualStyleBackColor = true;
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(10, 60);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(203, 16);
            this.radioButton2.TabIndex = 1;
            this.radioButton2.TabStop = true;
            this.radioButton2.Text = "其他指数，请在下方输入指数代码";
            this.radioButton2.Font = new System.Drawing.Font("微软雅黑", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.radioButton2.UseVisualStyleBackColor = true;
            //
            // cbList
            //
            this.cbList.AutoSize = true;
            this.cbList.Location = new System.Drawing.Point(26, 86);
            this.cbList.Name = "cbList";
            this.cbList.Size = new System.Drawing.Size(DPIHelper.Instance.GetDPIValue(250), 24);
            this.cbList.BackColor = System.Drawing.Color.White;
            this.cbList.Margin = new Padding(0);
            this.cbList.Font = new System.Drawing.Font("微软雅黑", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            // 
            // IndexPatamter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "IndexPatamter";
            this.Size = new System.Drawing.Size(300, 120);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
