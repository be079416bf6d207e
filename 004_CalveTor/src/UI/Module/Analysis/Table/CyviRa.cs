/*
 * CyviRa holds the state of one table column: its header text, width, visibility and freezing; its
 * sort, filter and collect flags; its indicator id and parameters; its images; and its unit
 * settings. Drawing and input code reads and writes these properties. The constructor gives each
 * column the next value of a static counter as its ColumnNumber and also uses that value to seed
 * FilterKey. It then creates the column's ExpandMenu and subscribes to the menu's two events, and
 * CyviRa re-raises both events to its own subscribers. Dispose detaches those subscribers, drops
 * the image and parameter references, and disposes the menu.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using EmCore.Utils;
using CalveTor.UI.Module.Analysis.CenterControl;

namespace CalveTor.UI.Module.Analysis.Table
{
    /// <summary>
    /// 数据表格列类
    /// </summary>
    public class CyviRa : IDisposable
    {
        /// <summary>
        /// 列的行情指标
        /// </summary>
        public bool IsQuotesIndicator { get; set; }

        /// <summary>
        /// 是否有权限(针对行情指标)
        /// </summary>
        public bool IsHasAuthorityType { get; set; }

        /// <summary>
        /// 是否显示复选框
        /// </summary>
        private bool isShowCheckedBox;
        public bool ShowCheckedBox
        {
            get { return isShowCheckedBox; }
            set { isShowCheckedBox = value; }
        }

        /// <summary>
        /// 列头文本显示
        /// </summary>
        private string header;
        public string Header
        {
            get { return header; }
            set { header = value; }
        }

        /// <summary>
        /// Starts at 100, so a column whose Width is never assigned still has a non-zero width.
        /// </summary>
        private int width = 100;
        /// <summary>
        /// 宽度
        /// </summary>
        public int Width
        {
            get { return width; }
            set { width = value; }
        }
        
        /// <summary>
        /// 是否冻结
        /// </summary>
        private bool frozen;
        public bool Frozen
        {
            get { return frozen; }
            set { frozen = value; }
        }

        /// <summary>
        /// Starts as true, so new columns are shown until Visible is set to false.
        /// </summary>
        private bool visible=true;

        /// <summary>
        /// 是否可见
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        /// <summary>
        /// 列号
        /// </summary>
        private int columnNumber;
        public int ColumnNumber
        {
            get { return columnNumber; }
            set { columnNumber = value; }
        }

        /// <summary>
        /// 指标编号
        /// </summary>
        private int indicatorId;
        public int IndicatorId
        {
            get { return indicatorId; }
            set { indicatorId = value; }
        }

        /// <summary>
        /// 参数上下文
        /// </summary>
        private List<string> paramContext;
        public List<string> ParamContext
        {
            // The getter returns the stored list itself. Callers that add or remove entries change
            // this column's parameters directly, and IsHasExpandHideBtn sees the change on its
            // next read.
            get { return paramContext; }
            // The setter keeps the caller's list reference, and null is accepted. Because
            // IsHasExpandHideBtn checks for null before reading Count, a null list simply counts
            // as having no parameters.
            set { paramContext = value; }
        }

        /// <summary>
        /// 是否显示参数
        /// </summary>
        private bool showParam;
        public bool ShowParam
        {
            get { return showParam; }
            set { showParam = value; }
        }

        /// <summary>
        /// 是否被选中
        /// </summary>
        private bool selected;
        public bool Selected
        {
            get { return selected; }
            set 
            {
                // Assigning the value the column already holds returns before the store. The store
                // is the setter's only other step, so the result is the same as a plain
                // assignment.
                if (selected == value)
                    return;
                selected = value;
            }
        }

        /// <summary>
        /// 显示类型
        /// </summary>
        private DataType dataType;
        public DataType DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        /// <summary>
        /// 列指标类型
        /// </summary>
        private ColumnMode columnType;
        public ColumnMode ColumnType
        {
            get { return columnType; }
            set { columnType = value; }
        }

        /// <summary>
        /// 是否收藏
        /// </summary>
        private bool isCollected;
        public bool IsCollected
        {
            get { return isCollected; }
            set { isCollected = value; }
        }

        /// <summary>
        /// 是否排序
        /// </summary>
        private bool isSort;
        public bool IsSort
        {
            get { return isSort; }
            set { isSort = value; }
        }

        /// <summary>
        /// 是否允许用户进行排序
        /// </summary>
        private bool allowUserSort = true;
        /// <summary>
        /// Sorting is allowed by default. AllowUserFileter, AllowUserCollect and AllowUserEditParam
        /// below also start as true, so each of these must be turned off explicitly for a column.
        /// </summary>
        public bool AllowUserSort
        {
            get { return allowUserSort; }
            set { allowUserSort = value; }
        }

        /// <summary>
        /// 是否是升序
        /// </summary>
        private bool isAsc;
        public bool IsAsc
        {
            get { return isAsc; }
            set { isAsc = value; }
        }

        /// <summary>
        /// 是否有过滤
        /// </summary>
        private bool isHasFilter;
        public bool IsHasFilter
        {
            get { return isHasFilter; }
            set { isHasFilter = value; }
        }

        /// <summary>
        /// 是否允许用户过滤
        /// </summary>
        private bool allowUserFilter = true;
        /// <summary>
        /// The property name differs in spelling from its field allowUserFilter, but both refer to
        /// the same flag.
        /// </summary>
        public bool AllowUserFileter
        {
            get { return allowUserFilter; }
            set{ allowUserFilter = value; }
        }

        /// <summary>
        /// 是否显示收藏图标
        /// </summary>
        private bool isShowCollect;
        public bool IsShowCollect
        {
            get { return isShowCollect; }
            set { isShowCollect = value; }
        }

        /// <summary>
        /// 是否允许用户调整收藏
        /// </summary>
        private bool allowUserCollect = true;
        public bool AllowUserCollect
        {
            get { return allowUserCollect; }
            set { allowUserCollect = value; }
        }

        /// <summary>
        /// 是否显示编辑图标
        /// </summary>
        private bool isShowEdit;
        public bool IsShowEdit
        {
            get { return isShowEdit; }
            set { isShowEdit = value; }
        }

        /// <summary>
        /// 是否显示过滤图标
        /// </summary>
        private bool isShowFileter;
        public bool IsShowFileter
        {
            get { return isShowFileter; }
            set
            { 
                isShowFileter = value;
            }
        }

        /// <summary>
        /// 是否允许用户修改参数
        /// </summary>
        private bool allowUserEditParam = true;
        public bool AllowUserEditParam
        {
            get { return allowUserEditParam; }
            set { allowUserEditParam = value; }
        }

        /// <summary>
        /// 过滤表达式组合键
        /// </summary>
        private int filterKey;
        /// <summary>
        /// The constructor seeds this with the column's own number. Two columns therefore start
        /// with different keys unless a caller assigns one.
        /// </summary>
        public int FilterKey
        {
            get { return filterKey; }
            set { filterKey = value; }
        }

        /// <summary>
        /// 是否是自定义指标
        /// </summary>
        private bool isCustomerIndicator;
        public bool IsCustomerIndicator
        {
            get { return isCustomerIndicator; }
            set { isCustomerIndicator = value; }
        }

        /// <summary>
        /// 是否是计算列指标参数
        /// </summary>
        private bool isCalculateIndicator;
        public bool IsCalculateIndicator
        {
            get { return isCalculateIndicator; }
            set
            {
                isCalculateIndicator = value;
            }
        }

        /// <summary>
        /// 是否是参数变量
        /// </summary>
        private bool isParamterShow;
        public bool IsParamterShow
        {
            get { return isParamterShow; }
            set { isParamterShow = value; }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        private bool isChecked;
        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; }
        }

        /// <summary>
        /// 是否有上下文
        /// </summary>
        public bool IsHasExpandHideBtn
        {
            get
            {
                // This is true only when the list exists and holds more than seven entries. For
                // example, seven parameters give false, eight give true, and a null list gives
                // false.
                return paramContext != null && paramContext.Count > 7;
            }
        }

        /// <summary>
        /// 列高度
        /// </summary>
        public int ColumnHeight { get; set; }

        /// <summary>
        /// 是否悬浮
        /// </summary>
        private bool isMouseHover;
        public bool IsMouseHover
        {
            get { return isMouseHover; }
            set
            {
                isMouseHover = value;
            }
        }

        /// <summary>
        /// 是否鼠标按下
        /// </summary>
        private bool isMouseDown;
        public bool IsMouseDown
        {
            get { return isMouseDown; }
            set
            {
                isMouseDown = value;
            }
        }

        /// <summary>
        /// 菜单
        /// </summary>
        private ExpandMenu col_menu;
        /// <summary>
        /// The constructor subscribes only to the menu it creates itself. A menu assigned through
        /// this setter gets no handlers from this class, so its clicks do not reach
        /// ExpandClickEvent or MouseUpClick unless handlers are attached to it separately.
        /// </summary>
        public ExpandMenu ColMenu
        {
            get { return col_menu; }
            set { col_menu = value; }
        }

        /// <summary>
        /// 无背景时图标
        /// </summary>
        public Image Image { get; set; }

        /// <summary>
        /// 点击时背景图标
        /// </summary>
        public Image ClickImage { get; set; }

        /// <summary>
        /// 悬浮时背景图标
        /// </summary>
        public Image HoverImage { get; set; }

        /// <summary>
        /// 有背景时时背景图标
        /// </summary>
        public Image SelectedImage { get; set; }

        /// <summary>
        /// 是否为参数表列
        /// </summary>
        public bool IsParamterCol { get; set; }

        /// <summary>
        /// Starts at -1 rather than 0, so a column whose MapMenuId is never set carries -1.
        /// </summary>
        private int mapMenuId = -1;
        /// <summary>
        /// 是否有映射菜单
        /// </summary>
        public int MapMenuId
        {
            get { return mapMenuId; }
            set { mapMenuId = value; }
        }

        /// <summary>
        /// 是否是动态投影条件
        /// </summary>
        private int isTemporalSeq;
        /// <summary>
        /// Although the name reads like a flag, the value is an int and starts at 0.
        /// </summary>
        public int IsTemporalSeq
        {
            get { return isTemporalSeq; }
            set { isTemporalSeq = value; }
        }

        /// <summary>
        /// This is a public field rather than a property, and it starts as false. The cell class
        /// has its own IsHasBlockPort property, which is a separate value.
        /// </summary>
        public bool IsHasBlockPort = false;

        /// <summary>
        /// 是否有左右切换按钮
        /// </summary>
        public bool IsHasSequence { get; set; }

        /// <summary>
        /// 列头区域
        /// </summary>
        public Rectangle HeaderRect { get; set; }


        #region 调整对比单位

        /// <summary>
        /// 调整单位前的值
        /// </summary>
        public double OldUnitValue { get; set; }
        /// <summary>
        /// 当前显示的单位
        /// </summary>
        public double UnitValue { get; set; }

        /// <summary>
        /// 当前显示单位的名称
        /// </summary>
        public string UnitString { get; set; }
        #endregion

        #region 钢材价格等主要信息

        /// <summary>
        /// 列对象Tag
        /// </summary>
        public Object Tag { get; set; }
        /// <summary>
        /// Stored as object, so code that reads it has to cast it back to the type that was stored.
        /// </summary>
        public Object Data { get; set; }

        #endregion
        /// <summary>
        /// 控件矩形
        /// </summary>
        public Rectangle ControlRect { get; set; }
        /// <summary>
        /// 是否是额外数据
        /// </summary>
        public bool IsExtraData { get; set; }

        #region 指标扩充
        public bool IsShowEllipsis { get; set; }
        public bool IsDrawBorder { get; set; }
        public string OutId { get; set; }
        public bool IsUpDownMerge { get; set; }
        public bool IsHasColumnHeaderButton { get; set; }
        /// <summary>
        /// 显示格式
        /// </summary>
        public string FormatString { get; set; }

        /// <summary>
        /// 允许设置背景色
        /// </summary>
        public bool IsAllowSetCellBackBrush { get; set; }

        #endregion


        /// <summary>
        /// 展开菜单事件句柄
        /// </summary>
        /// <param name="expandType"></param>
        /// <param name="columnIndex"></param>
        public delegate void ExpandClickEventHanlder(ExpandMenu.ExpandType expandType, int columnIndex);
        /// <summary>
        /// 展开菜单事件
        /// </summary>
        public event ExpandClickEventHanlder ExpandClickEvent;
        
        /// <summary>
        /// 按钮事件句柄
        /// </summary>
        public delegate void MouseUpHandler();
        /// <summary>
        /// 鼠标按钮抬起事件
        /// </summary>
        public event MouseUpHandler MouseUpClick;

        /// <summary>
        /// 静态索引值
        /// </summary>
        private static int index;

        /// <summary>
        /// Each new column takes the next value of a static counter shared by every CyviRa, so
        /// ColumnNumber reflects creation order across all tables rather than a position in one
        /// grid. The counter is not locked, so columns should be created on the UI thread.
        /// </summary>
        public CyviRa()
        {
            // The counter wraps before it can overflow. When index equals int.MaxValue it resets
            // to 0, and the increment below makes the next column number 1. Numbers after a wrap
            // repeat earlier ones.
            if (index == int.MaxValue)
                index = 0;
            index++;
            // The first CyviRa created gets 1, the second gets 2, and so on. The count is shared
            // by every CyviRa instance because index is static.
            columnNumber = index;
            filterKey = columnNumber;
            // Every column owns a menu from construction, so ColMenu is never null until Dispose
            // runs or a caller assigns null.
            col_menu = new ExpandMenu();
            // The handlers below re-raise the menu's events as this column's events. Subscribers
            // attach to the column, not to the menu.
            col_menu.ExpandClickEvent += col_menu_ExpandClickEvent;
            col_menu.MouseUpClick += new ExpandMenu.MouseUpHandler(col_menu_MouseUpClick);
        }

        /// <summary>
        /// This forwards the menu's mouse-up to MouseUpClick. The null check means nothing happens
        /// when the column has no subscribers, including after Dispose has cleared them.
        /// </summary>
        void col_menu_MouseUpClick()
        {
            if (MouseUpClick != null)
                MouseUpClick();
        }

        /// <summary>
        /// The expandType and columnIndex arguments pass through unchanged. columnIndex comes from
        /// the menu and is not replaced with this column's ColumnNumber.
        /// </summary>
        void col_menu_ExpandClickEvent(ExpandMenu.ExpandType expandType, int columnIndex)
        {
            if (ExpandClickEvent != null)
                ExpandClickEvent(expandType, columnIndex);
        }

        /// <summary>
        /// Subscribers are cleared first, so any menu event raised during teardown is not
        /// forwarded. The images are released by dropping the references only; Dispose is not
        /// called on them here.
        /// </summary>
        public void Dispose()
        {
            try
            {
                MouseUpClick = null;
                ExpandClickEvent = null;
                Image = null;
                ClickImage = null;
                HoverImage = null;
                SelectedImage = null;
                paramContext = null;
                // After the first call col_menu is null, so a second Dispose skips the menu and
                // only reassigns fields that are already null.
                if (col_menu != null)
                {
                    col_menu.Dispose();
                    col_menu = null;
                }
            }
            catch (Exception ex)
            {
                 // Any exception raised during disposal is logged with its message and stack trace
                 // and is not rethrown. The caller never sees a failure from Dispose.
                 Global.LogUtility.LogTableMessage("CyviRa-Dispose:" + ex.Message + ex.StackTrace);
            }
        }
    }
}
