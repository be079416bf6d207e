/*
 * Shows a searchable checkbox list inside a popup and reports the user's choice. The constructor
 * wraps a SearchCheckedListBox in a PopupControlHostNew, and the list control's events drive
 * everything after that. Call SetData before Show, because the advanced filter dialog is built
 * from the lists that SetData stores. Confirm or cancel in the list, or the button on the advanced
 * filter dialog, closes the popup and sets IsSeniorFilter. The caller then reads FilterItemList or
 * FilterItemDict.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Controls.BC;
using CalveTor.ParameterForm;

namespace CalveTor.UI.Controls
{
    /// <summary>
    /// 包含ListBox的搜素下拉列表控件
    /// </summary>
    public class SearchCheckedListBoxDrop : IDisposable
    {
        /// <summary>
        /// 界面上提示信息
        /// </summary>
        private PopupControlHostNew popupInfoTipHost;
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
        /// 构造函数
        /// </summary>
        public SearchCheckedListBoxDrop()
        {
            // The list control is created once and lives until Dispose. Its two events are the
            // only way a result comes back from the popup.
            listControl = new SearchCheckedListBox();
            listControl.ButtonClick += new SearchCheckedListBox.ButtonClickHandler(listControl_ButtonClick);
            listControl.SeniorFilter += new SearchCheckedListBox.SeniorFilterHandler(listControl_SeniorFilter);

            popupInfoTipHost = new PopupControlHostNew(listControl);
            // AutoSize stays false so that SetHostSize applies the sizes written through
            // ListBoxSize. If it were true, those writes would be ignored.
            popupInfoTipHost.AutoSize = false;
        }
        /// <summary>
        /// 控件按钮触发事件（确定、取消）
        /// </summary>
        private void listControl_ButtonClick(string id)
        {
            // OK and Cancel both end a plain (non-advanced) selection. Closing the popup does not
            // clear the list control, so FilterItemList can still be read afterwards.
            IsSeniorFilter = false;
            popupInfoTipHost.Close();
        }
        /// <summary>
        /// 高级筛选
        /// </summary>
        private void listControl_SeniorFilter()
        {
            // The dialog receives the same list and dictionary references that SetData stored, so
            // it sees null if SetData was never called. ShowDialog blocks here while the popup
            // stays open behind it.
            SeniorFilterForm frmFilter = new SeniorFilterForm();
            frmFilter.SetData(indicatorList, filterItemDict);
            frmFilter.ButtonClick += new SeniorFilterForm.ButtonClickHandler(FilterForm_ButtonClick);
            frmFilter.ShowDialog();
        }
        /// <summary>
        ///  控件按钮触发事件
        /// </summary>
        private void FilterForm_ButtonClick(string id)
        {
            // A button on the advanced filter dialog marks the result as advanced. Callers use
            // IsSeniorFilter to decide whether to read FilterItemDict or FilterItemList.
            IsSeniorFilter = true;
            popupInfoTipHost.Close();
        }
        /// <summary>
        /// 获取或设置控件大小(跨线程操作)
        /// </summary>
        public Size ListBoxSize
        {
            set
            {
                SetHostSizeDelegate setDelegate = SetHostSize;
                // Control.Invoke runs SetHostSize synchronously on the thread that owns
                // listControl's handle. This lets a worker thread resize the popup without
                // touching it directly.
                this.listControl.Invoke(setDelegate, new object[] { value });
            }
        }
        /// <summary>
        /// 获取或设置控件委托
        /// </summary>
        private delegate void SetHostSizeDelegate(Size size);
        /// <summary>
        /// 获取或设置控件
        /// </summary>
        private void SetHostSize(Size size)
        {
            if (!popupInfoTipHost.AutoSize) popupInfoTipHost.Size = size;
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
        /// 设置数据
        /// </summary>
        public void SetData(List<Item> itemList, List<Item> indicatorItemList, Dictionary<string, FilterItem> filterItemDict, string searchText)
        {
            // Both references are kept as given, not copied. The advanced filter dialog therefore
            // works on the caller's own dictionary.
            this.indicatorList = indicatorItemList;
            this.filterItemDict = filterItemDict;
            listControl.SetItemList(itemList, searchText);
        }
        /// <summary>
        /// 显示
        /// </summary>
        /// <param name="control"></param>
        /// <param name="location"></param>
        public void Show(Control control, Point location)
        {
            popupInfoTipHost.Show(control, location);
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (listControl != null)
                {
                    listControl.Dispose();
                    listControl = null;
                }
                if (popupInfoTipHost != null)
                {
                    try
                    {
                        popupInfoTipHost.Dispose();
                    }
                    catch
                    {
                    }
                    popupInfoTipHost = null;
                }
                if (indicatorList != null)
                {
                    indicatorList = null;
                }
                // After disposal, FilterItemDict returns a new empty dictionary instead of the
                // caller's one. Any exception thrown during cleanup is swallowed.
                this.filterItemDict = new Dictionary<string, FilterItem>();
            }
            catch
            {
            }
        }
    }
}
