/*
 * Builds a fixed-size dialog for saving a combination in code. After the designer setup, Ini lays
 * out a two-column grid of labelled text boxes and drop-downs, a list area and an OK/Cancel button
 * strip. The id of the clicked button sets the dialog result. When the form is disposed, its
 * Disposed handler runs DisposeAll. That method disposes the stored text boxes and drop-downs one
 * by one and logs any exception instead of rethrowing it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using EmAppBase;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;

namespace CalveTor.UI.Module.BackAnalysis
{
  public partial class SaveCombineForm : EMBaseForm
    {
        /// <summary>
        /// Input controls are kept as fields so DisposeAll can reach them; the labels, the list and
        /// the button strip are only locals in Ini and are held by the form's Controls collection.
        /// </summary>
        TextBoxControl textBoxCode;
        TextBoxControl textBoxName;
        TextBoxControl textBoxAmount;
        TextBoxControl textBoxCurrency;
        TextBoxControl textBoxDateTime;
        ComboxControlEx comType;
        ComboxControlEx comPerfor;
        TextBoxControl textBoxCreate;
        TextBoxControl textBoxAccount;
        TextBoxControl textBoxCompany;
        /// <summary>
        /// InitializeComponent must run before Ini, because Ini reads the form's Width and Bottom,
        /// which follow from the ClientSize set there.
        /// </summary>
        public SaveCombineForm()
        {
            InitializeComponent();
            this.Style = EMBaseFormStyle.FixSize;
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;
            Ini();
            // Hooking Disposed releases the child input controls alongside the designer's Dispose
            // override, which only disposes the components container.
            this.Disposed += new EventHandler(SaveCombineForm_Disposed);
        }

        void SaveCombineForm_Disposed(object sender, EventArgs e)
        {
            DisposeAll();
        }

        /// <summary>
        /// Lays out rows with a 40 px pitch (a 20 px label plus a 20 px gap) in two columns,
        /// deriving every position from earlier controls so one change shifts everything after it.
        /// </summary>
        private void Ini() {
            // A red asterisk marks a required field; at x=13 with width 10 it overlaps the label
            // at x=20 by 3 px.
            LableControl lbr = new LableControl();
            lbr.LableText = "*";
            lbr.Size = new Size(10, 20);
            lbr.Location = new Point(13, 20);
            lbr.FontBrush = BrushManager.Brush_255_0_0;
            lbr.Background = BrushManager.Brush_235_235_235;
            this.Controls.Add(lbr);

            LableControl lb = new LableControl();
            lb.LableText = "组合代码：";
            lb.Size = new Size(74, 20);
            lb.Location = new Point(20, 20);
            lb.Background = BrushManager.Brush_235_235_235;
            this.Controls.Add(lb);

            textBoxCode = new TextBoxControl();
            textBoxCode.Size = new Size(160, 22);
            // Text boxes start at the label's right edge (20+74=94) and sit 2 px higher, so the 22
            // px box centres on the 20 px label.
            textBoxCode.Location = new Point(lb.Right, lb.Top - 2);
            this.Controls.Add(textBoxCode);

            LableControl lb1 = new LableControl();
            lb1.LableText = "组合名称：";
            lb1.Size = lb.Size;
            // Each row goes 20 px below the previous label's bottom, giving label tops at y=20,
            // 60, 100, 140 and 180.
            lb1.Location = new Point(lb.Left, lb.Bottom + 20);
            lb1.Background = BrushManager.Brush_235_235_235;
            this.Controls.Add(lb1);

            LableControl lbt = new LableControl();
            lbt.LableText = "*";
            lbt.Size = lbr.Size;
            lbt.Location = new Point(lbr.Left, lb1.Top);
            lbt.FontBrush = BrushManager.Brush_255_0_0;
            lbt.Background = BrushManager.Brush_235_235_235;
            this.Controls.Add(lbt);

            textBoxName = new TextBoxControl();
            textBoxName.Size = textBoxCode.Size;
            textBoxName.Location = new Point(textBoxCode.Left, lb1.Top - 2);
            this.Controls.Add(textBoxName);

            LableControl lb2 = new LableControl();
            lb2.LableText = "初始资金：";
            lb2.Size = lb.Size;
            lb2.Location = new Point(lb.Left, lb1.Bottom + 20);
            lb2.Background = BrushManager.Brush_235_235_235;
            this.Controls.Add(lb2);

            LableControl lbt1 = new LableControl();
            lbt1.LableText = "*";
            lbt1.Size = lbr.Size;
            lbt1.Location = new Point(lbr.Left, lb2.Top);
            lbt1.FontBrush = BrushManager.Brush_255_0_0;
            lbt1.Background = BrushManager.Brush_235_235_235;
            this.Controls.Add(lbt1);

            textBoxAmount = new TextBoxControl();
            textBoxAmount.Size = textBoxCode.Size;
            textBoxAmount.Location = new Point(textBoxCode.Left, lb2.Top - 2);
            this.Controls.Add(textBoxAmount);

            LableControl lb3 = new LableControl();
            lb3.LableText = "基准货币：";
            lb3.Size = lb.Size;
            lb3.Location = new Point(lb.Left, lb2.Bottom + 20);
            lb3.Background = BrushManager.Brush_235_235_235;
            this.Controls.Add(lb3);

            textBoxCurrency = new TextBoxControl();
            textBoxCurrency.Size = textBoxCode.Size;
            // Read-only boxes take the form's background brush, so they blend with the form while
            // still showing their value.
            textBoxCurrency.IsReadOnly = true;
            textBoxCurrency.Background = BrushManager.Brush_235_235_235;
            textBoxCurrency.Location = new Point(textBoxCode.Left, lb3.Top - 2);
            this.Controls.Add(textBoxCurrency);

            LableControl lb4 = new LableControl();
            lb4.LableText = "创建日期：";
            lb4.Size = lb.Size;
            lb4.Location = new Point(lb.Left, lb3.Bottom + 20);
            lb4.Background = BrushManager.Brush_235_235_235;
            this.Controls.Add(lb4);

            textBoxDateTime = new TextBoxControl();
            textBoxDateTime.Size = textBoxCode.Size;
            textBoxDateTime.IsReadOnly = true;
            textBoxDateTime.Background = BrushManager.Brush_235_235_235;
            textBoxDateTime.Location = new Point(textBoxCode.Left, lb4.Top - 2);
            this.Controls.Add(textBoxDateTime);

            LableControl lb5 = new LableControl();
            lb5.LableText = "组合类型：";
            lb5.Size = lb.Size;
            // The right column starts 20 px past the first text box (94+160+20=274), puts its
            // inputs at 274+74=348, and reuses the left column's row tops.
            lb5.Location = new Point(textBoxCode.Right + 20, lb.Top);
            lb5.Background = BrushManager.Brush_235_235_235;
            this.Controls.Add(lb5);

            comType = new ComboxControlEx();
            comType.Size = textBoxCode.Size;
            comType.Location = new Point(lb5.Right, textBoxCode.Top);
            this.Controls.Add(comType);

            LableControl lb6 = new LableControl();
            lb6.LableText = "业绩基准：";
            lb6.Size = lb.Size;
            lb6.Location = new Point(lb5.Left, lb1.Top);
            lb6.Background = BrushManager.Brush_235_235_235;
            this.Controls.Add(lb6);

            comPerfor = new ComboxControlEx();
            comPerfor.Size = textBoxCode.Size;
            comPerfor.Location = new Point(comType.Left, textBoxName.Top);
            this.Controls.Add(comPerfor);

            LableControl lb7 = new LableControl();
            lb7.LableText = "创建人：";
            lb7.Size = lb.Size;
            lb7.Location = new Point(lb5.Left, lb2.Top);
            lb7.Background = BrushManager.Brush_235_235_235;
            this.Controls.Add(lb7);

            LableControl lbt2 = new LableControl();
            lbt2.LableText = "*";
            lbt2.Size = lbr.Size;
            // This asterisk is placed relative to its own label, 7 px to the left at x=267, not at
            // lbr's x position.
            lbt2.Location = new Point(lb7.Left - 7, lb7.Top);
            lbt2.FontBrush = BrushManager.Brush_255_0_0;
            lbt2.Background = BrushManager.Brush_235_235_235;
            this.Controls.Add(lbt2);

            textBoxCreate = new TextBoxControl();
            textBoxCreate.Size = textBoxCode.Size;
            textBoxCreate.IsReadOnly = true;
            textBoxCreate.Background = BrushManager.Brush_235_235_235;
            textBoxCreate.Location = new Point(comType.Left, textBoxAmount.Top);
            this.Controls.Add(textBoxCreate);

            LableControl lb8 = new LableControl();
            lb8.LableText = "所属账户：";
            lb8.Size = lb.Size;
            lb8.Location = new Point(lb5.Left, lb3.Top);
            lb8.Background = BrushManager.Brush_235_235_235;
            this.Controls.Add(lb8);

            textBoxAccount = new TextBoxControl();
            textBoxAccount.Size = textBoxCode.Size;
            textBoxAccount.IsReadOnly = true;
            textBoxAccount.Background = BrushManager.Brush_235_235_235;
            textBoxAccount.Location = new Point(comType.Left, textBoxCurrency.Top);
            this.Controls.Add(textBoxAccount);

            LableControl lb9 = new LableControl();
            lb9.LableText = "所属公司：";
            lb9.Size = lb.Size;
            lb9.Location = new Point(lb5.Left, lb4.Top);
            lb9.Background = BrushManager.Brush_235_235_235;
            this.Controls.Add(lb9);

            textBoxCompany = new TextBoxControl();
            textBoxCompany.Size = textBoxCode.Size;
            textBoxCompany.Location = new Point(comType.Left, textBoxDateTime.Top);
            this.Controls.Add(textBoxCompany);


            LableControl lb10 = new LableControl();
            lb10.LableText = "所属公司：";
            lb10.Size = lb.Size;
            // An extra row below the grid, at y=180+20+20=220, heads the list, which is 492 px
            // wide and starts 10 px below the label at y=250.
            lb10.Location = new Point(lb.Left, lb4.Bottom + 20);
            lb10.Background = BrushManager.Brush_235_235_235;
            this.Controls.Add(lb10);

            ListControlEx ex = new ListControlEx();
            ex.Size = new Size(492, 123);
            ex.Location = new Point(lb10.Left,lb10.Bottom + 10);
            this.Controls.Add(ex);

            //添加OK  Cancel
            ButtonControlEx ex1 = new ButtonControlEx(ButtonControlExChart.ButtonType.OKANDCANCEL);
            // The button strip is positioned from the form's own Bottom and Width, inset 1 px on
            // each side and placed 64 px up from the bottom edge.
            ex1.Location = new Point(1, this.Bottom - 64);
            ex1.Size = new Size(this.Width - 2, 34);
            ex1.ButtonClick += new ButtonControlEx.ButtonCLickHandler(ButtonControlEx_ButtonClick);
            this.Controls.Add(ex1);
        }

        //button clicked
        void ButtonControlEx_ButtonClick(string id)
        {
            // Only the id "ok" yields OK; every other id yields Cancel. Assigning DialogResult on
            // a form shown with ShowDialog closes it.
            switch (id)
            {
                case "ok":
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;

                    break;
                default:
                    this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    break;
            }
        }

        /// <summary>
        /// The helpers skip null fields. An exception in any step stops the remaining disposals,
        /// and its message and stack trace go to the log instead of propagating.
        /// </summary>
        private void DisposeAll() { 
          try
          {
            DiposeTextBox(textBoxCode);
            DiposeTextBox(textBoxName);
            DiposeTextBox(textBoxAmount);
            DiposeTextBox(textBoxCurrency);
            DiposeTextBox(textBoxDateTime);
            DiposeTextBox(textBoxCreate);
            DiposeTextBox(textBoxAccount);
            DiposeTextBox(textBoxCompany);

            DiposeCombox(comType);
            DiposeCombox(comPerfor);

          }
          catch (Exception ex)
          {
            LogUtility.LogTableMessage("数据中心："+ex.Message + ex.StackTrace);
          }
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="txtBox"></param>
        private void DiposeTextBox(TextBoxControl txtBox)
        {
            // A null argument returns without action, so a control that was never created is
            // ignored.
            if (txtBox == null) return;

            txtBox.Dispose();
            txtBox = null;
        }

        private void DiposeCombox(ComboxControlEx com)
        {
            if (com == null) return;

            com.Dispose();
            com = null;
        }
    }
}
