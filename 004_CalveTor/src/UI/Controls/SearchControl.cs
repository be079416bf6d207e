/*
 * Shows a text box above a list of display/value items and narrows the list as the user types. The
 * constructor fills the list from ParameterMethod.GetIndBrokerComs, mapping each entry's Name to
 * the shown text and its Value to the item Name. Typing re-filters from the full list held in
 * itemList. A selection in the list is forwarded to this control's own SelectedItemChanged event.
 * OnSizeChanged places the text box strip on top and gives the rest of the height to the list.
 */
using EmCore.Utils;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.TableNew;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Controls
{
    public partial class SearchControl : CtrlCommon
    {
        /// <summary>
        /// 选择Item
        /// </summary>
        /// <param name="item"></param>
        public delegate void SelectedChangedHandler(Item item);
        /// <summary>
        /// 选择item更改事件
        /// </summary>
        public event SelectedChangedHandler SelectedItemChanged;
        /// <summary>
        /// 文本框
        /// </summary>
        private TextBoxChartNew textBoxChart;
        /// <summary>
        /// ListBox
        /// </summary>
        private ListControlChart listBox;
        /// <summary>
        /// 列表item
        /// </summary>
        private List<Item> itemList;


        public SearchControl()
        {
            InitializeComponent();
            // Set before any layout work so that OnSizeChanged will call InvalidateAll once sizes
            // change.
            this.IsInstanceCreated = true;
            this.CreateControl();
            //文本框
            textBoxChart = new TextBoxChartNew(this);
            textBoxChart.IsDrawBorder = false;
            textBoxChart.TextBoxTextChanged += new EventHandler(TextBox_TextChanged);
            // Both sub-charts must be added to ControlBases to take part in this CtrlCommon's
            // drawing and input handling.
            this.ControlBases.Add(textBoxChart);
            //复选列表
            listBox = new ListControlChart(this);
            listBox.Delete_Image = ImageIconManager.Del_Select_Image;
            listBox.Delete_Hover_Image = ImageIconManager.Del_Image;
            listBox.Delete_Click_Image = ImageIconManager.Del_Select_Image;
            listBox.IsShowEllipsis = true;
            listBox.SelectedItemChanged += ListBox_SelectedItemChanged;
            this.ControlBases.Add(listBox);
            //初始化列表
            List<CalveTor.Entity.DropDownItem> indBrokerComList = CalveTor.CommData.ParameterMethod.GetIndBrokerComs();
            this.itemList = new List<Item>();
            foreach (var indBrokerCom in indBrokerComList)
            {
                Item item = new Item();
                item.Item_Type = Item.ItemType.Text;
                item.ItemText = indBrokerCom.Name;
                item.Name = indBrokerCom.Value;
                itemList.Add(item);
            }
            // Going through the ItemList property rather than the field also pushes the built list
            // into the list box.
            this.ItemList = itemList;
        }

        /// <summary>
        /// 选择Item
        /// </summary>
        /// <param name="item"></param>
        private void ListBox_SelectedItemChanged(Item item)
        {
            // Forwards only when someone subscribed; the item comes straight from the list box.
            if (SelectedItemChanged != null)
                SelectedItemChanged(item);
        }


        /// <summary>
        /// 测试文字改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            //进行查询刷新列表
            string txt = this.textBoxChart.Text;
            // An empty text box shows the full stored list again, so clearing the text undoes any
            // filtering.
            if (string.IsNullOrEmpty(txt))
                this.listBox.ItemList = this.itemList;
            else
            {
                List<Item> temp = new List<Item>();
                foreach (var item in this.itemList)
                {
                    // Matching is an ordinal, case-sensitive substring test on ItemText; for
                    // example typing "证券" keeps every item whose text contains it anywhere, and
                    // items keep their original order.
                    if (item.ItemText.Contains(txt))
                        temp.Add(item);
                }
                // The filtered copy is shown, while itemList keeps every item for the next
                // keystroke.
                this.listBox.ItemList = temp;
            }
        }

        /// <summary>
        /// 列表
        /// </summary>
        public List<Item> ItemList
        {
            set
            {
                this.itemList = value;
                // The getter returns the field just assigned, so the list box is handed the same
                // list instance the caller passed in.
                this.listBox.ItemList = this.ItemList;
            }
            get
            {
                return this.itemList;
            }
        }

        /// <summary>
        /// 选择Item
        /// </summary>
        public Item SelectedItem
        {
            set
            {
                // Selection is held only by the list box; this control keeps no copy.
                this.listBox.SelectedItem = value;
            }
            get { return listBox.SelectedItem; }
        }

        /// <summary>
        /// 文本框字体
        /// </summary>
        public Font TextBoxFont
        {
            set
            {
                this.textBoxChart.TextBoxFont = value;
            }
        }

        /// <summary>
        /// 文本框文本
        /// </summary>
        public string TextBoxText
        {
            set
            {
                this.textBoxChart.Text = value;
            }
        }

        /// <summary>
        /// 设置滚动条位置
        /// </summary>
        public void SetVscrollPostion(int selectedIndex)
        {
            this.listBox.SetVscrollPostion(selectedIndex);
        }

        /// <summary>
        /// 尺寸改变
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (this.textBoxChart != null)
                this.textBoxChart.ClientRectangle = new Rectangle(0, 0, this.Width, this.Height > 0 ? DPIHelper.Instance.GetDPIValue(20) : 0);
            if (this.listBox != null && this.textBoxChart != null)
                this.listBox.ClientRectangle = new Rectangle(this.textBoxChart.Left, this.textBoxChart.Bottom, this.textBoxChart.Width, this.Height > 0 ? this.Height - this.textBoxChart.Height - 1 : 0);
            if (this.IsInstanceCreated)
                this.InvalidateAll();
        }
        /// <summary>
        /// 释放内存
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // Clearing the event after base disposal drops subscriber references held by this
            // control.
            this.SelectedItemChanged = null;
        }
    }
} 
