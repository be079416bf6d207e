/*
 * Windows Forms control that hosts a single SearchListBoxChart filling its area and exposes the
 * chart's notifications as its own events. ButtonClick passes the button id on, the chart's
 * SeniorClick becomes SeniorFilter, and ClearSearchText is forwarded as is. Items and text reach
 * the chart through SetItemList. Mouse presses on the control are passed to the chart to decide
 * whether its text box shows, and resizes keep the chart one pixel shorter than the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;

namespace CalveTor.UI.Controls
{
    public class SearchCheckedListBox : CtrlCommon
    {
        #region 属性

        /// <summary>
        /// 列表控件
        /// </summary>
        public SearchListBoxChart ListControl
        {
            get { return search_box_chart; }
        }

        /// <summary>
        /// 按钮点击操作
        /// </summary>
        /// <param name="id"></param>
        public delegate void ButtonClickHandler(string id);
        /// <summary>
        /// 按钮点击事件
        /// </summary>
        public event ButtonClickHandler ButtonClick;

        /// <summary>
        /// 筛选操作
        /// </summary>
        public delegate void SeniorFilterHandler();
        /// <summary>
        /// 筛选事件
        /// </summary>
        public event SeniorFilterHandler SeniorFilter;

        /// <summary>
        /// 清空搜索操作
        /// </summary>
        public delegate void ClearSearchTextHandler();
        /// <summary>
        /// 清空搜索事件
        /// </summary>
        public event ClearSearchTextHandler ClearSearchText;

        #endregion

        /// <summary>  
        /// Required designer variable.  
        /// </summary>  
        private System.ComponentModel.IContainer components = null;
        private SearchListBoxChart search_box_chart = null;

        public SearchCheckedListBox()
        {
            InitializeComponent();
            IsInstanceCreated = true;

            // Asks WinForms to create the control before the chart, which receives this control,
            // is constructed around it.
            this.CreateControl();
            search_box_chart = new SearchListBoxChart(this);
            search_box_chart.ButtonClick += Search_box_chart_ButtonClick;
            search_box_chart.SeniorClick += Search_box_chart_SeniorClick;
            search_box_chart.ClearSearchText += Search_box_chart_ClearSearchText;
            ControlBases.Add(search_box_chart);
        }

        /// <summary>
        /// Each forwarder checks for subscribers; with none, the chart's notification is dropped.
        /// </summary>
        void Search_box_chart_ClearSearchText()
        {
            if (ClearSearchText != null)
                ClearSearchText();
        }


        void Search_box_chart_ButtonClick(string id)
        {
            if (ButtonClick != null)
            {
                ButtonClick(id);
            }
        }

        void Search_box_chart_SeniorClick()
        {
            if (SeniorFilter != null)
                SeniorFilter();
        }

        #region 公共方法

        /// <summary>
        /// 设置应用列表
        /// </summary>
        /// <param name="itemList"></param>
        public void SetItemList(List<Item> itemList,string text)
        {
            // The list and the text go to the chart together.
            search_box_chart.SetItemList(itemList, text);
        }

        #endregion

        #region 事件函数

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The click location, in this control's coordinates, is passed to the chart's
            // TextBoxVisible.
            search_box_chart.TextBoxVisible(e.Location);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Height-1 leaves the bottom pixel row outside the chart; a 200×30 control gives a
            // 200×29 chart.
            search_box_chart.ClientRectangle = new Rectangle(0, 0, this.Width, this.Height - 1);
            // Repaints only after construction and once a window handle exists.
            if (IsInstanceCreated && this.IsHandleCreated)
                InvalidateAll();
        }

        protected override void DoDispose()
        {
            try
            {
                // Subscribers are cleared before teardown so no forwarded event reaches them
                // during it; any exception in disposal is swallowed.
                this.SeniorFilter = null;
                this.ButtonClick = null;
                this.ClearSearchText = null;

                base.DoDispose();
                if (search_box_chart != null)
                {
                    // The chart is disposed after the base teardown and then nulled, so a later
                    // call skips it.
                    search_box_chart.Dispose();
                    search_box_chart = null;
                }
            }
            catch
            {
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
