/*
 * Wraps a NodeTemplate content control in a PopupControlHostNew so it can be dropped down at a
 * chosen point. The constructor links them three ways: the popup's Closed event is passed on as
 * ClosedEvent, the content's item selection is passed on as ItemSelected, and the content's size
 * requests resize the popup. When IsAutoClose is set, the popup is closed before ItemSelected is
 * raised. Most properties forward to the content, while Width reads the popup. Dispose breaks
 * these links and releases both objects, after which no other member may be used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Controls.BC;
using CalveTor.ParameterForm;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    /// <summary>
    /// 节点模板
    /// </summary>
    public class DropNodeTemplate:IDisposable
    {
        #region 外部事件

        /// <summary>
        /// 关闭事件
        /// </summary>
        public event EventHandler ClosedEvent;

        /// <summary>
        /// 选择项目事件
        /// </summary>
        public event DropIndustryTemplate.ItemSelectedHandler ItemSelected;

        /// <summary>
        /// 选择项目事件
        /// </summary>
        /// <param name="selectedTabText"></param>
        public delegate void ItemSelectedHandler(TabText selectedTabText);

        #endregion

        #region 内部对象

        /// <summary>
        /// 下拉框内容
        /// </summary>
        NodeTemplate nodeTemplate;

        /// <summary>
        /// 弹出窗口
        /// </summary>
        PopupControlHostNew controlHost;

        #endregion

        #region 构造函数

        public DropNodeTemplate()
        {
            // The content is created first because the host is built around it; handlers are
            // attached only once both exist.
            this.nodeTemplate = new NodeTemplate();
            this.controlHost = new PopupControlHostNew(this.nodeTemplate);
            
            this.controlHost.Closed += new ToolStripDropDownClosedEventHandler(controlHost_Closed);
            this.nodeTemplate.ItemSelected += nodeTemplate_ItemSelected;
            this.nodeTemplate.AutoSizeChanged += nodeTemplate_AutoSizeChanged;
        }

        /// <summary>
        /// 自动调整大小
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        private void nodeTemplate_AutoSizeChanged(int width, int height)
        {
            // When the host sizes itself, the request is ignored. Otherwise the host takes exactly
            // the width and height the content reported, and Width returns that reported width
            // afterwards.
            if (this.controlHost == null || this.controlHost.AutoSize) return;

            this.controlHost.Size = new Size(width, height);
        }

        /// <summary>
        /// 选择
        /// </summary>
        /// <param name="selectedTabText">选择项目</param>
        private void nodeTemplate_ItemSelected(TabText selectedTabText)
        {
            // The popup is closed before subscribers are told, so a handler already sees it
            // closed.
            if (this.IsAutoClose) this.controlHost.Close();

            if (this.ItemSelected != null) this.ItemSelected(selectedTabText);
        }

        /// <summary>
        /// 自动关闭时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void controlHost_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (this.ClosedEvent != null) this.ClosedEvent(sender, e);
        }

        #endregion


        #region 属性

        /// <summary>
        /// 获或设置
        /// </summary>
        public List<TabText> ValueTabTextList
        {
            get
            {
                // Passes the content's list through as is, with no copy and no check.
                return this.nodeTemplate.ValueTabTextList;
            }
            set
            {
                this.nodeTemplate.ValueTabTextList = value;
            }
        }

        /// <summary>
        /// 选择区域
        /// </summary>
        public Rectangle BreadRect
        {
            set
            {
                // Write-only: the rectangle is only handed to the content, and there is no getter
                // here.
                this.nodeTemplate.BreadRect = value;
            }
        }

        /// <summary>
        /// 是否自动关闭
        /// </summary>
        public bool IsAutoClose
        {
            get
            {
                return this.nodeTemplate.IsAutoClose;
            }
            set
            {
                this.nodeTemplate.IsAutoClose = value;
            }
        }




        /// <summary>
        /// 文本显示位置
        /// </summary>
        public Analysis.Table.FontHelper.Anthor FontAnthor
        {
            get
            {
                return this.nodeTemplate.FontAnthor;
            }
            set
            {
                this.nodeTemplate.FontAnthor = value;
            }
        }


        /// <summary>
        /// 宽度
        /// </summary>
        public int Width
        {
            get
            {
                // Reads the popup host rather than the content, so it reflects any size applied in
                // nodeTemplate_AutoSizeChanged.
                return this.controlHost.Width;
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 显示窗口
        /// </summary>
        /// <param name="control"></param>
        /// <param name="location"></param>
        public void Show(Control control, Point location)
        {
            // Every call reuses the same host and content, so items and settings from the previous
            // opening remain.
            this.controlHost.Show(control, location);
        }


        #endregion

        #region 销毁

        /// <summary>
        /// 销毁
        /// </summary>
        public void Dispose()
        {
            // External subscribers are dropped first, so nothing is raised to them while the inner
            // objects are torn down.
            this.ItemSelected = null;
            this.ClosedEvent = null;
            if (this.nodeTemplate != null)
            {
                // Handlers are detached before disposal, so the content keeps no references back
                // to this wrapper.
                this.nodeTemplate.ItemSelected -= nodeTemplate_ItemSelected;
                this.nodeTemplate.AutoSizeChanged -= nodeTemplate_AutoSizeChanged;
                this.nodeTemplate.Dispose();
                this.nodeTemplate = null;
            }
            if (this.controlHost != null)
            {
                // The null checks make a second Dispose call do nothing more. Properties and Show
                // dereference these fields and would throw afterwards.
                this.controlHost.Dispose();
                this.controlHost = null;
            }
        }

        #endregion
    }
}
