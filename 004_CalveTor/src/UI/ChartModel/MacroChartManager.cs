/*
 * Hosts a chart view as a user control that hands almost all of its work to one
 * MacroChartContainter, created in the constructor with this control and the chart source.
 * Properties and methods here only forward values to that container or read them back from it. The
 * container's save, export, maximize/restore, return-data and image-size events are caught by
 * private handlers and raised again as this control's own events. Size changes resize the
 * container to fill the control. DoDispose clears the outside subscribers before it disposes the
 * container and sets it to null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using EmChart;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.BlockBrowser;
using System.Data;

namespace CalveTor.UI.ChartModel
{
    /// <summary>
    /// Its public surface stays thin so that callers never touch the container directly; all state
    /// except the source and the last axis type lives in the container.
    /// </summary>
    public class MacroChartManager : CalveTor.UI.Base.CtrlCommon
    {
        /// <summary>
        /// The int save type is passed from the container to subscribers without any change.
        /// </summary>
        public delegate void SaveHandler(int saveType);
        public delegate void ExportHandler();
        public delegate void MaxRestoreChangedHandler();
        public delegate void ReturnDataHandler();
        public delegate void SaveImageWidthAndHeightHandler(int imageWidth, int imageHeight);
        /// <summary>
        /// 数据项类型
        /// </summary>
        public enum AxisType
        {
            /// <summary>
            /// 数值型
            /// </summary>
            Linear,		
            /// <summary>
            /// 自然对数
            /// </summary>
            Log,		
            /// <summary>
            /// 日期
            /// </summary>
            Date,		
            /// <summary>
            /// 文本型
            /// </summary>
            Text,		
            /// <summary>
            /// 文本序列，以后会废弃掉
            /// </summary>
            Ordinal,
            /// <summary>
            /// 数值序列，以后会废弃掉
            /// </summary>
            DateAsOrdinal,
            /// <summary>
            /// 数值序列，以后会废弃掉
            /// </summary>
            LinearAsOrdinal,
            /// <summary>
            /// 指数型
            /// </summary>
            Exponent
        }
        public event ExportHandler Export;
        /// <summary>
        /// Set once in each constructor and set to null by DoDispose; some members check for null
        /// before use and others do not.
        /// </summary>
        private MacroChartContainter containter;
        /// <summary>
        /// Only written, by the XAxisType setter; nothing in this class reads it back.
        /// </summary>
        private AxisType axisType;
        public event SaveHandler Save;
        public event MaxRestoreChangedHandler MaxRestoreChanged;
        public event ReturnDataHandler ReturnDataEvent;
        public event SaveImageWidthAndHeightHandler SaveImageWidthAndHeight;
        /// <summary>
        /// Fixed at construction and exposed read-only through Source.
        /// </summary>
        private EmChart.ChartControl.Source _source;


        /// <summary>
        /// The source is stored before the container is built because the container receives
        /// _source. The Size assignment in InitializeComponent can raise OnSizeChanged while
        /// containter is still null, so that override checks for null.
        /// </summary>
        public MacroChartManager(EmChart.ChartControl.Source source)
        {
            _source = source;
            InitializeComponent();
            IsInstanceCreated = true;
            containter = new MacroChartContainter(this, _source);
            containter.Save += new MacroChartContainter.SaveHandler(Containter_Save);
            containter.MaxRestoreChanged += new MacroChartContainter.MaxRestoreChangedHandler(Containter_MaxRestoreChanged);
            containter.Export += new MacroChartContainter.ExportHandler(Containter_Export);
            containter.ReturnDataEvent += new MacroChartContainter.ReturnDataHandler(Containter_ReturnDataEvent);
            containter.SaveImageWidthAndHeight += new MacroChartContainter.SaveImageWidthAndHeightHandler(Containter_SaveImageWidthAndHeight);
            // Adds the container to the base class's ControlBases collection.
            ControlBases.Add(containter);
        }
        /// <summary>
        /// Uses Source.Macro as the default, then runs the same steps as the other constructor.
        /// </summary>
        public MacroChartManager()
        {
            _source = EmChart.ChartControl.Source.Macro;
            InitializeComponent();
            IsInstanceCreated = true;
            containter = new MacroChartContainter(this, _source);
            containter.Save += new MacroChartContainter.SaveHandler(Containter_Save);
            containter.MaxRestoreChanged += new MacroChartContainter.MaxRestoreChangedHandler(Containter_MaxRestoreChanged);
            containter.Export += new MacroChartContainter.ExportHandler(Containter_Export);
            containter.ReturnDataEvent += new MacroChartContainter.ReturnDataHandler(Containter_ReturnDataEvent);
            containter.SaveImageWidthAndHeight += new MacroChartContainter.SaveImageWidthAndHeightHandler(Containter_SaveImageWidthAndHeight);
            ControlBases.Add(containter);
        }
        /// <summary>
        ///  X轴字段名称
        /// </summary>
        public string XAxisFiledName
        {
            // Write-only, and the value goes straight to the container.
            set
            {
                containter.XAxisFiledName = value;
            }
        }
        /// <summary>
        /// X轴字段格式
        /// </summary>
        public string XAxisFormat
        {
            // Write-only, and the value goes straight to the container.
            set
            {
                containter.XAxisFormat = value;
            }
        }
        /// <summary>
        /// 获取或设置"XAxis"的类型
        /// </summary>
        public AxisType XAxisType
        {
            set
            {
                axisType = value;
                // Each local enum member maps to the EmChart member of the same name, and all
                // eight are covered. An undefined cast value matches no case, so the container is
                // not called, but axisType still keeps that value.
                switch (axisType)
                {
                    case AxisType.Date:
                        containter.SetXAxisType(EmChart.AxisType.Date);
                        break;
                    case AxisType.DateAsOrdinal:
                        containter.SetXAxisType(EmChart.AxisType.DateAsOrdinal);
                        break;
                    case AxisType.Exponent:
                        containter.SetXAxisType(EmChart.AxisType.Exponent);
                        break;
                    case AxisType.Linear:
                        containter.SetXAxisType(EmChart.AxisType.Linear);
                        break;
                    case AxisType.LinearAsOrdinal:
                        containter.SetXAxisType(EmChart.AxisType.LinearAsOrdinal);
                        break;
                    case AxisType.Log:
                        containter.SetXAxisType(EmChart.AxisType.Log);
                        break;
                    case AxisType.Ordinal:
                        containter.SetXAxisType(EmChart.AxisType.Ordinal);
                        break;
                    case AxisType.Text:
                        containter.SetXAxisType(EmChart.AxisType.Text);
                        break;
                }
            }
        }
        /// <summary>
        /// 获得当前图形的图片
        /// </summary>
        public Image Image
        {
            get
            {
                // Read from the container on each access.
                return containter.Image;
            }
        }
        /// <summary>
        /// 宏观默认公式数据
        /// </summary>
        public MacroDefalutData MacroDefalutData
        {
            // The getter calls GetMacroDefaultDataSave, while the setter assigns the container's
            // property directly. A read therefore need not return the same object that was set.
            get { return containter.GetMacroDefaultDataSave(); }
            set { containter.MacroDefalutData = value; }
        }
        /// <summary>
        /// 获取要储存值型地图的宽度
        /// </summary>
        public int ImageWidth
        {
            // Width and height are stored by the container; this control only passes them through.
            get { return containter.ImageWidth; }
            set { containter.ImageWidth = value; }
        }
        /// <summary>
        /// 获取要储存值型地图的高度
        /// </summary>
        public int ImageHeight
        {
            get { return containter.ImageHeight; }
            set { containter.ImageHeight = value; }
        }
        /// <summary>
        /// 获取图表是来自macro还是pool
        /// </summary>
        public EmChart.ChartControl.Source Source
        {
            get { return _source; }
        }

        /// <summary>
        /// 设置原始数据
        /// </summary>
        /// <param name="dt"></param>
        public void SetDataSource(DataTable dt)
        {
            // Passes null as the second argument, so only the table is supplied to the container.
            containter.SetDataSource(dt, null);
        }
        /// <summary>
        /// 以交叉表类型设置数据源
        /// </summary>
        /// <param name="value"></param>
        public void SetCrossDataTableDic(Dictionary<string, DataTable> value)
        {
            // The dictionary goes to the container's cross-table path, which is separate from
            // SetDataSource.
            containter.SetCrossDataDic(value);
        }
        /// <summary>
        /// 设置指标列表数据
        /// </summary>
        /// <param name="itemList"></param>
        public void SetListBoxItemList(List<Item> itemList)
        {
            containter.SetListBoxItem(itemList);
        }
        /// <summary>
        /// 设置区域与指标body data
        /// </summary>
        /// <param name="indNodeList">指标树</param>
        /// <param name="areaNodeList">地区树</param>
        public void SetLocalDebtTreeData(List<Node> indNodeList, List<Node> areaNodeList)
        {
            containter.SetLocalDebtTreeData(indNodeList, areaNodeList);
        }
        /// <summary>
        /// 把老的指标Id换成新的指标Id。
        /// </summary>
        /// <param name="oldNewIdDic"></param>
        /// <param name="otherIdDic"></param>
        public void SwitchOldIdToNew(Dictionary<string, string> oldNewIdDic, Dictionary<string, int> otherIdDic)
        {
            // Acts in place on the container's MacroDefalutData property and does not go through
            // the MacroDefalutData getter here.
            containter.MacroDefalutData.SwitchIdOldToNew(oldNewIdDic, otherIdDic);
        }
        /// <summary>
        /// 隐藏控件右侧功能
        /// </summary>
        public void HideRight()
        {
            containter.HideRight();
        }
        /// <summary>
        /// 返回当前地图中所有产品Code的解决方案
        /// </summary>
        /// <returns></returns>
        public List<string> IdList()
        {
            return containter.IdList();
        }
        /// <summary>
        /// 根据当前的弹出层是否处于最大化
        /// </summary>
        /// <param name="isMax"></param>
        public void SetWindowState(bool isMax)
        {
            // The null check turns a call made after DoDispose into a no-op.
            if (containter != null)
                containter.SetWindowState(isMax);
        }
        /// <summary>
        /// 返回指标列表的Code
        /// </summary>
        /// <returns></returns>
        public List<string> IndList()
        {
            // After disposal this returns a new empty list instead of null, so callers can always
            // iterate the result.
            if (containter != null)
                return containter.IndList();
            else
                return new List<string>();
        }
        /// <summary>
        /// 返回区域列表Code列表
        /// </summary>
        /// <returns></returns>
        public List<string> AraeList()
        {
            // Same fallback as IndList: an empty list once the container is gone.
            if (containter != null)
                return containter.AraeList();
            else
                return new List<string>();
        }

        /// <summary>
        /// Raises Export again only when this control has subscribers, since invoking a null
        /// delegate would throw.
        /// </summary>
        void Containter_Export()
        {
            if (Export != null)
                Export();
        }

        /// <summary>
        /// Passes the container's maximize/restore change on to this control's subscribers, if any.
        /// </summary>
        void Containter_MaxRestoreChanged()
        {
            if (MaxRestoreChanged != null)
                MaxRestoreChanged();
        }

        /// <summary>
        /// Raises Save only when someone is subscribed, and forwards the type unchanged.
        /// </summary>
        void Containter_Save(int type)
        {
            if (Save != null)
            {
                Save(type);
            }
        }
        /// <summary>
        /// Calls the base first, then stretches the container to the full control. With the
        /// designer size of 600 by 80, this gives Rectangle(0, 0, 600, 80). The redraw waits for
        /// IsInstanceCreated so that it uses the new size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (containter != null)
                containter.ClientRectangle = new Rectangle(0, 0, this.Width, this.Height);
            if (IsInstanceCreated)
                InvalidateAll();//imageList.Draw取改变后的大小
        }
        /// <summary>
        /// 返回数据事件
        /// </summary>
        void Containter_ReturnDataEvent()
        {
            if (ReturnDataEvent != null)
            {
                ReturnDataEvent();
            }
        }
        /// <summary>
        /// Passes the width and height through in the same order they arrived.
        /// </summary>
        void Containter_SaveImageWidthAndHeight(int imageWidth, int imageHeight)
        {
            if (SaveImageWidthAndHeight != null)
            {
                SaveImageWidthAndHeight(imageWidth, imageHeight);
            }
        }
        /// <summary>
        /// Outside subscribers are cleared first, so no handler outside this control runs while the
        /// container is being disposed. The container is disposed and set to null, and the base
        /// class cleans up last.
        /// </summary>
        protected override void DoDispose()
        {
            Export = null;
            Save = null;
            MaxRestoreChanged = null;
            ReturnDataEvent = null;
            SaveImageWidthAndHeight = null;
            if (containter != null)
            {
                containter.Dispose();
                containter = null;
            }

            base.DoDispose();
        }
        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's components container is released here; the chart container is
            // released in DoDispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Sets font-based autoscaling and a default size of 600 by 80. Layout is suspended while
        /// these are set and resumed without forcing a layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MacroChartManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MacroChartManager";
            this.Size = new System.Drawing.Size(600, 80);
            this.ResumeLayout(false);
        }
        #endregion

        #endregion
    }
}
