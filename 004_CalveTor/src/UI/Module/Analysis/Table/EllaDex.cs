using System;
using System.Collections.Generic;
using System.Drawing;
using CalveTor.Data.Define;
using CalveTor.Data.DataCore.Analysis.Entity;

namespace CalveTor.UI.Module.Analysis.Table
{
    /// <summary>
    /// 数据表格单元格类
    /// </summary>
    public class EllaDex : IDisposable
    {
        /// <summary>
        /// 箭头 Padding
        /// </summary>
        private int arrowPadding;
        public int ArrowPadding
        {
            get { return arrowPadding; }
            set { arrowPadding = value; }
        }

        /// <summary>
        /// CheckBox Padding
        /// </summary>
        private int checkBoxPadding;
        public int CheckBoxPadding
        {
            get { return checkBoxPadding; }
            set { checkBoxPadding = value; }
        }

        /// <summary>
        /// 文本Padding
        /// </summary>
        private int stringPadding;
        public int StringPadding
        {
            get { return stringPadding; }
            set { stringPadding = value; }
        }

        /// <summary>
        /// 行序号
        /// </summary>
        private int rowNumber;
        public int RowNumber
        {
            get { return rowNumber; }
            set { rowNumber = value; }
        }

        /// <summary>
        /// 列序号
        /// </summary>
        private int columnNumber;
        public int ColumnNumber
        {
            get { return columnNumber; }
            set { columnNumber = value; }
        }

        /// <summary>
        /// 单元格的值
        /// </summary>
        private string cellValue;
        public string CellValue
        {
            get { return cellValue; }
            set { cellValue = value; }
        }

        /// <summary>
        /// 表格背景色画刷(交叉出现)    
        /// </summary>
        private Brush backgroundBursh;
        public Brush BackgroundBursh
        {
            get { return backgroundBursh; }
            set { backgroundBursh = value; }
        }

        /// <summary>
        /// 单元格透明色画刷
        /// </summary>
        private Brush backgroundTransparent;
        public Brush BackgroundTransparent
        {
            get { return backgroundTransparent; }
            set { backgroundTransparent = value; }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        private bool isChecked;
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
            }
        }

        /// <summary>
        /// 是否悬浮
        /// </summary>
        public bool IsMouseHover { get; set; }

        /// <summary>
        /// 单元格信息 便于处理双击事件
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// 按钮图像
        /// </summary>
        private Image buttonImage;
        public Image ButtonImage
        {
            get { return buttonImage; }
            set { buttonImage = value; }
        }

        /// <summary>
        /// 定制图像
        /// </summary>
        private Image customerImage;
        public Image CustomerImage
        {
            get { return customerImage; }
            set { customerImage = value; }
        }

        /// <summary>
        /// 定制选中图像
        /// </summary>
        private Image customerSelectedImage;
        public Image CustomerSelectedImage
        {
            get { return customerSelectedImage; }
            set { customerSelectedImage = value; }
        }

        /// <summary>
        /// Lock字体画刷
        /// </summary>
        public SolidBrush FontLockBrush { get; set; }

        /// <summary>
        /// 是否有定制图片
        /// </summary>
        public bool IsHasCustomerImage { get; set; }

        /// <summary>
        /// 树控制块
        /// </summary>
        private BlockEntityBase treeNode;
        public BlockEntityBase TreeNode
        {
            get { return treeNode; }
            set { treeNode = value; }
        }

        /// <summary>
        /// 是否锁住
        /// </summary>
        public bool IsLock { get; set; }

        /// <summary>
        /// CheckBox矩形
        /// </summary>
        public Rectangle CheckboxRect { get; set; }

        /// <summary>
        /// Text矩形
        /// </summary>
        public Rectangle TextRect { get; set; }

        /// <summary>
        /// Arraw Rec
        /// </summary>
        public Rectangle ArrawRect { get; set; }
        public Rectangle PortRect { get; set; }
        /// <summary>
        /// 是否展开
        /// </summary>
        private bool isExpand;
        public bool IsExpand
        {
            get { return isExpand; }
            set { isExpand = value; }
        }

        /// <summary>
        /// 父ID
        /// </summary>
        private string pid;
        public string Pid
        {
            get { return pid; }
            set { pid = value; }
        }

        /// <summary>
        /// ID
        /// </summary>
        private string id;
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// 层级
        /// </summary>
        private int level;
        public int Level
        {
            get { return level; }
            set { level = value; }
        }

        /// <summary>
        /// 是否三态
        /// </summary>
        private bool isHalfCheck;
        public bool IsHalfCheck
        {
            get { return isHalfCheck; }
            set { isHalfCheck = value; }
        }

        /// <summary>
        /// 是否有子元素
        /// </summary>
        public bool IsHasChild { get; set; }

        /// <summary>
        /// 子行
        /// </summary>
        private List<GarmeRia> childRowList;
        public List<GarmeRia> ChildRowList
        {
            get { return childRowList; }
            set { childRowList = value; }
        }

        /// <summary>
        /// 父行
        /// </summary>
        private GarmeRia parentRow;
        public GarmeRia ParentRow
        {
            get { return parentRow; }
            set { parentRow = value; }
        }

        /// <summary>
        /// 股票实体
        /// </summary>
        public StockEntity StockEntity { get; set; }

        /// <summary>
        /// 股票内码
        /// </summary>
        public string InnerCode { get; set; }

        /// <summary>
        /// 是否按下编辑按钮
        /// </summary>
        public bool IsMouseClickEdit { get; set; }

        /// <summary>
        /// 是否按下删除按钮
        /// </summary>
        public bool IsMouseClickDelete { get; set; }

        /// <summary>
        /// 鼠标悬浮在编辑按钮上
        /// </summary>
        public bool IsMouseHoverEdit { get; set; }

        /// <summary>
        /// 鼠标悬浮在删除按钮上
        /// </summary>
        public bool IsMouseHoveDelte { get; set; }

        /// <summary>
        /// 是否有参数
        /// </summary>
        public bool IsHasParamter { get; set; }

        /// <summary>
        /// 是参数单元格
        /// </summary>
        public bool IsParamterCell { get; set; }

        /// <summary>
        /// 是否有序号
        /// </summary>
        public bool IsHasSequence { get; set; }

        /// <summary>
        /// 是否显示序号
        /// </summary>
        public bool IsShowSequence { get; set; }


        /// <summary>
        /// 是否显示区块坐标
        /// </summary>
        public bool IsHasBlockPort { get; set; }

        /// <summary>
        /// 是否显示区块端口
        /// </summary>
        public bool IsShowBlockPort { get; set; }

        /// <summary>
        /// 是否按下
        /// </summary>
        public bool IsMouseDown { get; set; }

        /// <summary>
        /// 是计算指标
        /// </summary>
        public bool IsCalculateIndicator { get; set; }

        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// 是否显示超出字符串
        /// </summary>
        public bool IsShowEllipsis { get; set; }

        /// <summary>
        /// 是否是调整单位的单元格
        /// </summary>
        public bool IsUnitCell { get; set; }
        /// <summary>
        /// 是否有单位
        /// </summary>
        public bool IsHasUnit { get; set; }

        /// <summary>
        /// 报价背景色
        /// </summary>
        public SolidBrush QuoteBackground { get; set; }

        /// <summary>
        /// 更多操作的按钮列表
        /// </summary>
        public List<Rectangle> MoreButtonRectList { get; set; }

      
        /// <summary>
        /// 单元格背影色
        /// </summary>
        private SolidBrush cellBackground;
        public SolidBrush CellBackground
        {
            // A cell with no background set is lazily given the shared Brush_235_235_235 from
            // Base.BrushManager, and the getter stores it, so it never returns null. Because that
            // brush is shared, it must not be disposed through a single cell.
            get { return cellBackground ?? (cellBackground =  Base.BrushManager.Brush_235_235_235); }
            set { cellBackground = value; }
        }

        /// <summary>
        /// 单元格边框色
        /// </summary>
        public SolidBrush CellButtonBorderBackground { get; set; }

        /// <summary>
        /// 单元格边框颜色画笔
        /// </summary>
        public Pen CellBorderPen { get; set; }

        /// <summary>
        /// 单元格文本内容字体
        /// </summary>
        public Font CellFont { get; set; }

        /// <summary>
        /// 单元格锚定方式
        /// </summary>
        private CellButtonBorderAnthor cellButtonBorderAnthor;
        public CellButtonBorderAnthor CellButtonAnthor
        {
            get { return cellButtonBorderAnthor; }
            set { cellButtonBorderAnthor = value; }
        }

        /// <summary>
        /// 是否是总计行
        /// </summary>
        public bool IsSum { get; set; }

        /// <summary>
        /// 是否绘制右侧竖线
        /// </summary>
        public bool IsDrawRightLine { get; set; }
        /// <summary>
        /// 字体颜色
        /// </summary>
        public SolidBrush FontBrush { get; set; }

        /// <summary>
        /// 是否绘制单元格边框 默认是true
        /// </summary>
        public bool IsDrawSeletedCellBorder { get; set; }

        /// <summary>
        /// 是否收录
        /// </summary>
        public bool IsForbid { get; set; }

        /// <summary>
        /// 文本定位
        /// </summary>
        public FontHelper.Anthor FontAnthor { get; set; }

        /// <summary>
        /// 是否绘制加粗字体
        /// </summary>
        public bool IsFontBold { get; set; }

        /// <summary>
        /// 显示错误信息
        /// </summary>
        public bool IsShowErrorInfo { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorInfo { get; set; }

        /// <summary>
        /// 编目信息
        /// </summary>
        public bool IsCatalog { get; set; }

        /// <summary>
        /// 是否显示复选状态
        /// </summary>
        public bool IsShowCheckedBox { get; set; }

       
        /// <summary>
        /// 图片列表
        /// </summary>
        public List<Image> ImageList { get; set; }

       
        /// <summary>
        /// 悬浮图片列表
        /// </summary>
        public List<Image> ImageHoverList { get; set; }

        /// <summary>
        /// 点击图片列表
        /// </summary>
        public List<Image> ImageClickList { get; set; }

        /// <summary>
        /// 图像标签
        /// </summary>
        public int ImageIndex { get; set; }

        /// <summary>
        /// 图像点击标签
        /// </summary>
        public int ImageClickIndex { get; set; }

        /// <summary>
        /// 图片区域字典
        /// </summary>
        public Dictionary<int, Rectangle> ImageRectDict { get; set; }
        
        /// <summary>
        /// 是否显示按钮
        /// </summary>
        public bool IsShowButton { get; set; }

        public EllaDex()
        {
            // -1 means no image is selected or clicked. Any value of 0 or more is an index into
            // ImageList or ImageClickList.
            ImageIndex = -1;
            ImageClickIndex = -1;
            CellFont = null;
            // Selected-border and right-line drawing are on by default. A freshly created cell has
            // no font and no text anchor (Anthor.None), so the drawing code has to supply its own
            // defaults.
            IsDrawSeletedCellBorder = true;
            IsDrawRightLine = true;
            FontAnthor = FontHelper.Anthor.None;
        }

        /// <summary>
        /// 单元格锚定方式
        /// </summary>
        public enum CellButtonBorderAnthor
        {
            /// <summary>
            /// These values set which side of the cell the button border is anchored to. The first
            /// value, Center, is the default for a new cell.
            /// </summary>
            Center,                   //居中显示
            Left,                    //左显示
            Right                     //右显示
        }

        /// <summary>
        /// 表格单元格字体颜色显示模式
        /// </summary>
        public enum FontColorMode
        {
           /// <summary>
           /// Normal is the first value, so it is the default for any field of this type that is
           /// never set.
           /// </summary>
           Normal,                     //常规
           LanSe,                      //蓝色
           ChengSe                     //橙色
        }

        /// <summary>
        /// Dispose only drops references. Brushes, pens and images are not disposed here, because
        /// they may be shared, for example the default CellBackground brush. Child and parent rows
        /// are unlinked without being disposed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Releasing childRowList and parentRow breaks the links between a cell and its
                // rows, so a disposed cell no longer keeps its rows reachable.
                childRowList = null;
                MoreButtonRectList = null;
                treeNode = null;
                backgroundBursh = null;
                backgroundTransparent = null;
                buttonImage = null;
                parentRow = null;
                StockEntity = null;
                QuoteBackground = null;
                cellBackground = null;
                CellButtonBorderBackground = null;
                CellBorderPen = null;
                FontBrush = null;
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("EllaDex-Dipose:" + ex.Message + ex.StackTrace);
            }
        }
    }
}
