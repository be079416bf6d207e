/*
 * A borderless form that hosts a SearchCheckedListBox filling its whole client area, and passes
 * the list's results on to its own subscribers. Confirm or cancel in the list raises ButtonClick
 * with IsSeniorFilter false. The advanced filter dialog's button raises the same event with
 * IsSeniorFilter true. SearchText, ItemList, IsLoading and IsShowSeniorFilter all read or write
 * the inner list control's ListControl object. Cleanup runs from the Disposed event rather than
 * from the Dispose override.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Base;

namespace CalveTor.UI.Controls
{
    /// <summary>
    /// 包含ListBox的搜素窗口
    /// </summary>
    public class SearchCheckedListBoxForm : Form
    {
        /// <summary>
        /// 列表控件
        /// </summary>
        private SearchCheckedListBox listControl;
        /// <summary>
        /// 指标列表
        /// </summary>
        private List<Item> indicatorList;
        /// <summary>
        /// 存储选择状态的Detail
        /// </summary>
        private Dictionary<string, FilterItem> filterItemDict;
        /// <summary>
        /// 设计器组件容器
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SearchCheckedListBoxForm()
        {
            InitializeComponent();
            listControl = new SearchCheckedListBox();
            listControl.ButtonClick += new SearchCheckedListBox.ButtonClickHandler(listControl_ButtonClick);
            listControl.SeniorFilter += new SearchCheckedListBox.SeniorFilterHandler(listControl_SeniorFilter);
            listControl.ClearSearchText += new SearchCheckedListBox.ClearSearchTextHandler(listControl_ClearSearchText);
            // The list control is docked to fill the form, so the form's DPI-scaled client size
            // decides the list's size.
            listControl.Location = new Point(0, 0);
            listControl.Dock = DockStyle.Fill;
            this.Controls.Add(listControl);
            // Subscribers, the list control and the copied indicator list are released in
            // SearchCheckedListBoxForm_Disposed, which runs when the form is disposed.
            this.Disposed += new EventHandler(SearchCheckedListBoxForm_Disposed);
        }
        /// <summary>
        /// 指标列表触发事件
        /// </summary>
        private void listControl_ClearSearchText()
        {
            // Forwards the inner control's reset notification to this form's subscribers. If
            // nobody subscribes, the notification is dropped.
            if (ClearSearchText != null) ClearSearchText();
        }
        /// <summary>
        /// 指标列表触发事件
        /// </summary>
        private void listControl_ButtonClick(string id)
        {
            // The id comes from the inner list control's button, and it is forwarded unchanged so
            // subscribers can tell confirm from cancel.
            IsSeniorFilter = false;
            if (ButtonClick != null) ButtonClick(id);
        }
        /// <summary>
        /// 高级筛选
        /// </summary>
        private void listControl_SeniorFilter()
        {
            // The form hides itself before the modal dialog opens, so only the dialog is on
            // screen. This method does not show the form again afterwards.
            this.Hide();
            SeniorFilterForm frmFilter = new SeniorFilterForm();
            frmFilter.SetData(indicatorList, filterItemDict);
            frmFilter.ButtonClick += new SeniorFilterForm.ButtonClickHandler(FilterForm_ButtonClick);
            frmFilter.ShowDialog();
        }
        /// <summary>
        /// 指标按钮触发事件
        /// </summary>
        private void FilterForm_ButtonClick(string id)
        {
            // Unlike the Drop variant, this handler does not close anything. It only flags the
            // result as advanced and hands the dialog's id to subscribers.
            IsSeniorFilter = true;
            if (ButtonClick != null) ButtonClick(id);
        }
        /// <summary>
        /// 是否高级筛选
        /// </summary>
        public bool IsSeniorFilter { get; set; }
        /// <summary>
        /// 过滤后的选择项
        /// </summary>
        public List<Item> FilterItemList { get { return listControl.ListControl.CheckedItemList; } }
        /// <summary>
        ///  存储选择状态的Detail
        /// </summary>
        public Dictionary<string, FilterItem> FilterItemDict { get { return filterItemDict; } }
        /// <summary>
        /// 文本值
        /// </summary>
        public string SearchText { get { return listControl.ListControl.SearchText; } }
        /// <summary>
        /// 访问列表项
        /// </summary>
        public List<Item> ItemList { get { return listControl.ListControl.ItemList; } }
        /// <summary>
        /// 是否正在加载
        /// </summary>
        public bool IsLoading { get { return listControl.ListControl.IsLoading; } set { listControl.ListControl.IsLoading = value; } }
        /// <summary>
        /// 是否显示高级筛选
        /// </summary>
        public bool IsShowSeniorFilter { get { return listControl.ListControl.IsShowSeniorFilter; } set { listControl.ListControl.IsShowSeniorFilter = value; } }
        /// <summary>
        /// 指标按钮触发事件
        /// </summary>
        public delegate void ButtonClickHandler(string id);
        /// <summary>
        /// 指标按钮触发事件
        /// </summary>
        public event ButtonClickHandler ButtonClick;
        /// <summary>
        /// 指标值重置触发
        /// </summary>
        public delegate void ClearSearchTextHandler();
        /// <summary>
        ///  指标值重置触发
        /// </summary>
        public event ClearSearchTextHandler ClearSearchText;
        /// <summary>
        /// 设置数据
        /// </summary>
        public void SetData(List<Item> itemList, List<Item> indicatorItemList, Dictionary<string, FilterItem> filterItemDict, string searchText)
        {
            // The copy is a new list holding the same Item objects. Because of this, the Clear
            // done at disposal empties only the copy, not the caller's list.
            this.indicatorList = indicatorItemList != null ? new List<Item>(indicatorItemList) : null;
            // The dictionary is not copied, so changes made through the advanced filter dialog
            // land in the caller's instance.
            this.filterItemDict = filterItemDict;
            listControl.SetItemList(itemList, searchText);
        }
        private void SearchCheckedListBoxForm_Disposed(object sender, EventArgs e)
        {
            try
            {
                // Dropping the event subscribers means nothing outside is called back once the
                // form is gone.
                this.ButtonClick = null;
                this.ClearSearchText = null;
                if (listControl != null)
                {
                    listControl.Dispose();
                    listControl = null;
                }
                if (indicatorList != null)
                {
                    indicatorList.Clear();
                    indicatorList.TrimExcess();
                    indicatorList = null;
                }
                // After disposal, FilterItemDict returns a new empty dictionary; exceptions from
                // this cleanup are swallowed.
                this.filterItemDict = new Dictionary<string, FilterItem>();
            }
            catch
            {
            }
        }
        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in InitializeComponent, so only base.Dispose does work
            // here.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// 初始化窗口
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(DPIHelper.Instance.GetDPIValue(260), DPIHelper.Instance.GetDPIValue(344));
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "SearchCheckedListBoxForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "SearchCheckedListBoxForm";
            this.ResumeLayout(false);
        }
    }
}
