/*
 * Common base for the parameter input controls. It carries a parameter's description, its
 * ParamterObject, a default ReturnItem and unit data. It also exposes change, unit and Excel-range
 * events whose handlers sit in protected delegates; derived controls raise these directly or
 * through GetRangeSelect. The constructor fills DataType, DefaultValue and UnitCodeItemProperty
 * with fresh objects so they can be read at once. Most public methods are empty virtual hooks for
 * derived controls to override. OperatorRefreceInfoList is the one shared routine with logic: it
 * drops a parameter's indicator reference once that indicator is no longer in ReferenceInfoList.
 */
using System.Windows.Forms;
using CalveTor.Entity;
using System.Collections.Generic;
using System;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Entity.EventArgs;

namespace CalveTor.ParameterForm
{
    /// <summary>
    /// CalveTor下所有自定义控件的基类
    /// 需要事件属性的控件继承此基类
    /// </summary>
    public class BaseUserControl : UserControl
    {
        #region 地给定义
        private string _DescriptionName;

        /// <summary>
        /// 参数文字描述
        /// </summary>
        public string DescriptionName
        {
            get { return _DescriptionName; }
            set { _DescriptionName = value; }
        }

        /// <summary>
        /// Parameter definition shown by this control; OperatorRefreceInfoList reads and clears its
        /// ReferenceParamInfo, so assigning null here makes that method throw.
        /// </summary>
        private ParamterObject _DataType;

        /// <summary>
        /// 参数类型
        /// </summary>
        public ParamterObject DataType
        {
            get { return _DataType; }
            set { _DataType = value; }
        }

        private ReturnItem _DefaultValue;

        /// <summary>
        /// 默认参数--当需要从界面接收一些信息如：日期，行情类型时为其赋值
        /// </summary>
        public ReturnItem DefaultValue
        {
            get { return _DefaultValue; }
            set { _DefaultValue = value; }
        }

        private UnitCodeItem _UnitCodeItemProperty;

        /// <summary>
        /// 带有单位的控件默认单位数据
        /// </summary>
        public UnitCodeItem UnitCodeItemProperty
        {
            get { return _UnitCodeItemProperty; }
            set { _UnitCodeItemProperty = value; }
        }

        /// <summary>
        /// Only stored; nothing in this base class reads it.
        /// </summary>
        private bool _IsLinkControl;

        /// <summary>
        /// 当前控件是否含有已经绑定的控件
        /// </summary>
        public bool IsLinkControl
        {
            get { return _IsLinkControl; }
            set { _IsLinkControl = value; }
        }


        /// <summary>
        /// 指标引用参数指标相关信息
        /// </summary>
        public List<CalveTor.Data.Define.CustomIndicator.Entity.ReferenceParamInfo> ReferenceInfoList
        { get; set; }

        #region << 自定义事件 >>
        /// <summary>
        /// 单位选择事件
        /// </summary>
        [System.ComponentModel.Category("自定义事件"),
        System.ComponentModel.Description("单位内容改变事件")]
        public event EventHandler UnitChangedEvent
        {
            add
            {
                // Plain multicast add with no guard, unlike ExcelRangeSelectEvent, so subscribing
                // the same handler twice makes it run twice per raise.
                _unitChangeEvent += value;
            }
            remove
            {
                _unitChangeEvent -= value;
            }
        }
        /// <summary>
        /// 控件内容改变事件
        /// </summary>
        [System.ComponentModel.Category("自定义事件"),
        System.ComponentModel.Description("控件内容改变事件")]
        public event EventHandler ChengedEvent
        {
            add
            {
                // Same unguarded add as UnitChangedEvent; GetRangeSelect raises this delegate when
                // its flag argument is true.
                this._chengedEvent += value;
            }
            remove
            {
                this._chengedEvent -= value;
            }
        }
        /// <summary>
        /// 坐标选择事件
        /// </summary>
        [System.ComponentModel.Category("自定义事件"),
        System.ComponentModel.Description("Excel单元格拾取事件")]
        public event EventHandler ExcelRangeSelectEvent
        {
            add
            {
                //避免注册两次
                this._excelRangeSelectHandler -= value;
                // Removing an absent handler does nothing, so a first subscription simply adds it,
                // while a repeated one is taken out and put back, leaving one copy in the
                // invocation list.
                this._excelRangeSelectHandler += value;
            }
            remove
            {
                this._excelRangeSelectHandler -= value;
            }
        }

        /// <summary>
        /// 多参数事件完成事件
        /// </summary>
        public event EventHandler ParameterCompletedEventHandler;

        /// <summary>
        /// Raises ParameterCompletedEventHandler with this control as sender; with no subscribers
        /// the null check makes it a no-op. Being virtual, a derived control can override it to act
        /// before or instead of raising.
        /// </summary>
        public virtual void OnParameterCompletedEventHandler(ParameterCompletedEventArgs e)
        {
            if (this.ParameterCompletedEventHandler != null)
                this.ParameterCompletedEventHandler(this, e);
        }
        #endregion

        # region << 自定义保护或受保护的变量 >>
        /// <summary>
        /// Backing delegates for the three custom events; they are protected so derived controls
        /// can invoke them directly, and each stays null until something subscribes.
        /// </summary>
        protected EventHandler _unitChangeEvent;
        protected EventHandler _chengedEvent;
        protected EventHandler _excelRangeSelectHandler;

        #endregion

        #endregion

        #region 类实例化
        /// <summary>
        /// Disposed by Dispose only when it is non-null and disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 类构造方法
        /// </summary>
        public BaseUserControl()
        {
            // InitializeComponent runs first to set size and font scaling. The three default
            // objects are then created so DataType, DefaultValue and UnitCodeItemProperty are
            // non-null right after construction, which OperatorRefreceInfoList depends on for
            // DataType.
            InitializeComponent();
            DataType = new ParamterObject();
            DefaultValue = new ReturnItem();
            UnitCodeItemProperty = new UnitCodeItem();
        }

        private bool _IsReView;

        /// <summary>
        /// 当前控件的类型是否是回顾期
        /// </summary>
        public bool IsReView
        {
            get { return _IsReView; }
            set { _IsReView = value; }
        }
        #endregion

        #region Public virtual methods
        /// <summary>
        /// 界面刷新调用
        /// </summary>
        public virtual void UpdateUi()
        {
        }

        /// <summary>
        /// Empty in the base class, like the other virtual hooks around it: calling one on a
        /// control that does not override it does nothing.
        /// </summary>
        public virtual void AddFrontTradeDate()
        {

        }

        /// <summary>
        /// 更新当前控件对应的指标引用参数列表
        /// </summary>
        /// <param name="referenceParamInfoList"></param>
        public virtual void SetReferenceParamInfoList(List<ReferenceParamInfo> referenceParamInfoList)
        {
        }



        /// <summary>
        /// 调用非导航面参数(弹出框)选择框设置为默认值
        /// </summary>
        public virtual void SetSingleReportValue()
        {
        }
        public virtual void SetSpecialReport()
        {

        }
        /// <summary>
        /// 初始化事件
        /// </summary>
        public virtual void InitEvents()
        {

        }

        /// <summary>
        /// 当面板中指标发生变化时，刷新引用列表
        /// </summary>
        public void OperatorRefreceInfoList()
        {
            // Nothing to check when the parameter holds no indicator reference.
            if (DataType.ReferenceParamInfo != null)
            {
                // An absent or empty reference list means no indicator can be referenced, so the
                // reference is dropped.
                if ((ReferenceInfoList == null) || (ReferenceInfoList.Count == 0)) DataType.ReferenceParamInfo = null;
                else
                {
                    // Linear search by IndicatorCode. Example: the parameter refers to code X and
                    // the list holds Y and Z, so Flag stays false and the reference is cleared; if
                    // the list held X, the loop stops early and the reference is kept. Every list
                    // item and its Indicator must be non-null.
                    bool Flag = false;
                    foreach(var item in ReferenceInfoList)
                    {
                        if (item.Indicator.IndicatorCode != DataType.ReferenceParamInfo.Indicator.IndicatorCode) continue;
                        Flag = true;
                        break;
                    }
                    if (!Flag) DataType.ReferenceParamInfo = null;
                }
            }
        }

        /// <summary>
        /// 初始化显示数据
        /// </summary>
        /// <param name="_objParam">参数数据</param>
        public virtual void InitializeData(ParamterObject _objParam)
        {

        }

        /// <summary>
        /// 初始化显示数据
        /// </summary>
        /// <param name="_objParam">参数数据</param>
        /// <param name="dict">下拉框赋值数据</param>
        /// <param name="captions">npox控件赋值数据</param>
        public virtual void InitializeData(ParamterObject _objParam, Dictionary<DropDownItem, List<DropDownItem>> dict, string[] captions)
        {

        }

        /// <summary>
        /// 初始化显示数据
        /// </summary>
        /// <param name="_objParam">参数数据</param>
        /// <param name="list">数据</param>
        public virtual void InitializeData(ParamterObject _objParam, List<DropDownItem> list)
        {

        }
        /// <summary>
        /// 初始化显示数据
        /// </summary>
        /// <param name="_objParam">参数数据</param>
        /// <param name="list">数据</param>
        /// <param name="caption">提示语</param>
        public virtual void InitializeData(ParamterObject _objParam, List<DropDownItem> list, string caption)
        {

        }


        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="list"></param>
        /// <param name="unitCodeItem"></param>
        public virtual void InitializeUnitData(List<UnitDropDownItem> list, UnitCodeItem unitCodeItem)
        {
        }

        /// <summary>
        /// 设置范围选择是否显示
        /// </summary>
        public virtual void SetRangeSelectVisible(bool flag)
        {
        }

        /// <summary>
        /// 获取范围选择Excel单元格地址
        /// </summary>
        /// <param name="e"></param>
        /// <param name="flag">flag是否触发改变Event</param>
        protected void GetRangeSelect(object sender, EventArgs e, bool flag)
        {
            // The range handler runs first when present; the change event follows only when flag
            // is true, so a caller passing false reports the pick without signalling a content
            // change. Both delegates get the caller's sender and args unchanged.
            if (_excelRangeSelectHandler != null)
            {
                _excelRangeSelectHandler.Invoke(sender, e);
            }

            if (flag)
            {
                if (_chengedEvent != null)
                {
                    _chengedEvent.Invoke(sender, e);
                }
            }
        }

        /// <summary>
        /// 设置Label的文本
        /// </summary>
        /// <param name="name"></param>
        public virtual void SetLableText(string name)
        {
        }

        /// <summary>
        /// 将输入框绑定到TableLayout中
        /// </summary>
        /// <param name="controls"></param>
        public virtual void SetBindControl(System.Windows.Forms.TableLayoutControlCollection controls)
        {

        }

        /// <summary>
        /// 显示安全性按钮
        /// </summary>
        /// <param name="isShow"></param>
        public virtual void ShowSecurityCheckBox(bool isShow)
        {

        }

        /// <summary>
        /// 当前界面获取焦点
        /// </summary>
        protected void SetOkButtonFocus()
        {
        }

        #endregion

        /// <summary>
        /// Frees the components container when disposing, then always lets UserControl release the
        /// rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets font-based auto scaling from a 6×12 design font and a 356×200 default size while
        /// layout is suspended.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "BaseUserControl";
            this.Size = new System.Drawing.Size(356, 200);
            this.ResumeLayout(false);
        }
    }
}
