/*
 * Provides a two-level cascading picker for one parameter value. InitializeData stores a map from
 * first-level items to their second-level lists, fills comboBoxFirst from the map's keys and
 * selects the first key. That selection fires comboBoxFirst_SelectedIndexChanged, which refills
 * comboBoxSecond. The comboBoxSecond change handler is attached only on Load, so the automatic
 * selections made during InitializeData leave DataType.DefaultValue untouched until
 * InitializeAllData uses it to pick the matching pair. After that, each second-level selection
 * writes its Value into DataType.DefaultValue, so InitializeData has to run before the control
 * loads.
 */
using CalveTor.CommData;
using CalveTor.Entity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.ParameterForm
{
    public class CascadeParamFrmNew : BaseUserControl
    {
        /// <summary>
        /// Keys are the first-level items shown in comboBoxFirst, and each key maps to the list
        /// shown in comboBoxSecond when that key is selected. The map is null until InitializeData
        /// runs and is set to null again on dispose.
        /// </summary>
        private Dictionary<DropDownItem, List<DropDownItem>> dict;
        private GroupBox groupBox1;
        private ComboBox comboBoxFirst;
        private GroupBox groupBox2;
        private ComboBox comboBoxSecond;
        private System.ComponentModel.IContainer components = null;

        public CascadeParamFrmNew()
        {
            InitializeComponent();
            this.comboBoxFirst.MouseUp += new MouseEventHandler(comboBoxFirst_MouseUp);
            this.comboBoxFirst.KeyDown += new KeyEventHandler(comboBoxFirst_KeyDown);
            this.comboBoxFirst.SelectedIndexChanged += new EventHandler(comboBoxFirst_SelectedIndexChanged);
            this.comboBoxSecond.MouseUp += new MouseEventHandler(comboBoxFirst_MouseUp);

            this.groupBox1.Paint += new PaintEventHandler(CommonControlFun.GroupBox_Paint);
            this.groupBox2.Paint += new PaintEventHandler(CommonControlFun.GroupBox_Paint);

            this.Disposed += CascadeParamFrmNew_Disposed;
        }
        /// <summary>
        /// Runs after the control is disposed: it drops the map, detaches the handlers attached in
        /// the constructor and disposes the child controls.
        /// </summary>
        private void CascadeParamFrmNew_Disposed(object sender, EventArgs e)
        {
            this.dict = null;
            this.DisposeComboBox(this.comboBoxFirst, true);
            this.DisposeComboBox(this.comboBoxSecond, false);

            this.DisposeGroupBox(this.groupBox1);
            this.DisposeGroupBox(this.groupBox2);
        }
        /// <summary>
        /// 注销下拉框.
        /// </summary>
        /// <param name="com"></param>
        /// <param name="isKeyDown"></param>
        private void DisposeComboBox(ComboBox com, bool isKeyDown)
        {
            if (com != null)
            {
                com.MouseUp -= new MouseEventHandler(comboBoxFirst_MouseUp);
                if (isKeyDown)
                    com.KeyDown += new KeyEventHandler(comboBoxFirst_KeyDown);
                com.Dispose();
                com = null;
            }
        }
        /// <summary>
        /// 注销groupbox.
        /// </summary>
        /// <param name="gb"></param>
        private void DisposeGroupBox(GroupBox gb)
        {
            if (gb != null)
            {
                gb.Paint -= new PaintEventHandler(CommonControlFun.GroupBox_Paint);
                gb.Dispose();
                gb = null;
            }
        }


        void comboBoxFirst_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                SetOkButtonFocus();
            }
        }

        void comboBoxFirst_MouseUp(object sender, MouseEventArgs e)
        {
            SetOkButtonFocus();
        }

        /// <summary>
        /// The second-level handler is attached here rather than in the constructor, so the
        /// selections made by InitializeData cannot overwrite DataType.DefaultValue before
        /// InitializeAllData reads it.
        /// </summary>
        private void CascadeParamFrm_Load(object sender, EventArgs e)
        {
            this.comboBoxSecond.SelectedIndexChanged += new EventHandler(comboBoxSecond_SelectedIndexChanged);
            InitializeAllData();
        }
        public void InitializeAllData()
        {
            if (DataType.DefaultValue != null && DataType.DefaultValue.ToString().Length > 0)
            {
                // Searches every second-level list for an item whose Value equals the stored
                // default. comboBoxFirst only has items when InitializeData received a non-empty
                // map, so the dict lookups run only in that case.
                foreach (DropDownItem callDropDownItem in comboBoxFirst.Items)
                {
                    if (dict.ContainsKey(callDropDownItem))
                    {
                        var callDropDownList = dict[callDropDownItem];
                        for (int j = 0; j < callDropDownList.Count; j++)
                        {
                            if (callDropDownList[j].Value == DataType.DefaultValue.ToString())
                            {
                                // Selecting the first-level item fires
                                // comboBoxFirst_SelectedIndexChanged, which refills comboBoxSecond
                                // from this same list, so index j lands on the matching item and
                                // DataType.DefaultValue ends up holding the matched Value.
                                // Example: with the map A→[a1,a2], B→[b1,b2] and default b2, this
                                // selects B and then index 1.
                                comboBoxFirst.SelectedItem = callDropDownItem;
                                comboBoxSecond.SelectedIndex = j;
                                break;
                            }
                        }
                    }
                }
            }
            else if (comboBoxFirst.Items.Count > 0)
            {
                // Only selects when comboBoxFirst has items.
                comboBoxFirst.SelectedIndex = 0;
            }

        }

        private void comboBoxFirst_SelectedIndexChanged(object sender, EventArgs e)
        {
            comboBoxSecond.Items.Clear();
            comboBoxSecond.Text = "";
            DropDownItem mainItem = comboBoxFirst.SelectedItem as DropDownItem;

            if (mainItem != null)
            {
                if (dict.ContainsKey(mainItem))
                {
                    if (dict[mainItem] != null && dict[mainItem].Count > 0)
                    {
                        for (int i = 0; i < dict[mainItem].Count; i++)
                        {
                            comboBoxSecond.Items.Add(dict[mainItem][i]);
                        }
                        // Once Load has attached comboBoxSecond_SelectedIndexChanged, this
                        // selection fires it, so switching the first-level item also replaces
                        // DataType.DefaultValue with the first sub-item's Value.
                        comboBoxSecond.SelectedIndex = 0;
                    }
                }
            }
        }
        private void comboBoxSecond_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (DataType != null)
            {
                DataType.DefaultValue = (comboBoxSecond.SelectedItem as DropDownItem).Value;
            }
            SetOkButtonFocus();
        }

        /// <summary>
        /// Stores the parameter, or a new empty ParamterObject when it is null, and keeps the map
        /// by reference. It then lists the map's keys in comboBoxFirst and selects the first one.
        /// The group box titles change only when at least two captions are given.
        /// </summary>
        public override void InitializeData(Data.Define.CustomIndicator.Entity.ParamterObject _objParam,
            Dictionary<DropDownItem, List<DropDownItem>> dict, string[] captions)
        {
            DataType = _objParam;

            if (DataType == null)
            {
                DataType = new Data.Define.CustomIndicator.Entity.ParamterObject();
            }

            this.dict = dict;

            if (dict != null && dict.Count > 0)
            {
                foreach (DropDownItem item in dict.Keys)
                {
                    comboBoxFirst.Items.Add(item);
                }

                comboBoxFirst.SelectedIndex = 0;
            }

            if (captions != null && captions.Length >= 2)
            {
                groupBox1.Text = captions[0];
                groupBox2.Text = captions[1];
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.comboBoxFirst = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.comboBoxSecond = new System.Windows.Forms.ComboBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.comboBoxFirst);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(280, 50);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "行业标准";
            //
            //comboBoxFirst
            //
            this.comboBoxFirst.Location = new System.Drawing.Point(45, 20);
            this.comboBoxFirst.Name = "comboBoxFirst";
            this.comboBoxFirst.Size = new System.Drawing.Size(200, 20);
            this.comboBoxFirst.TabIndex = 3;
            this.comboBoxFirst.Font=new Font("微软雅黑",9.75f,FontStyle.Regular,GraphicsUnit.Point,((byte)(134)));
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.comboBoxSecond);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(0, 50);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(280, 60);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "行业级别";
            //
            //comboBoxSecond
            //
            this.comboBoxSecond.Location = new System.Drawing.Point(45, 20);
            this.comboBoxSecond.Name = "comboBoxSecond";
            this.comboBoxSecond.Size = new System.Drawing.Size(200, 20);
            this.comboBoxSecond.TabIndex = 4;
            this.comboBoxSecond.Font = new System.Drawing.Font("微软雅黑", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            // 
            // CascadeParamFrmNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "CascadeParamFrmNew";
            this.Size = new System.Drawing.Size(280, 110);
            this.Load += new System.EventHandler(this.CascadeParamFrm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
