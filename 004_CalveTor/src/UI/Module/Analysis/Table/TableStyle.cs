/*
 * Holds the pens, brushes and images a table renderer draws with: borders, column headers, rows,
 * row headers, tree expanders and check boxes. Every property uses the same lazy pattern. On first
 * read it copies a default from PenManager, BrushManager or ImageIconManager into its backing
 * field and returns that stored reference until a setter replaces it. Instances share nothing
 * among themselves; only the manager defaults are common. Dispose clears the stored references.
 * Because the getters refill from the managers, an instance still works after Dispose and simply
 * returns to its defaults.
 */
using CalveTor.UI.Base;
using System.Drawing;

namespace CalveTor.UI.Module.Analysis.Table
{
    public class TableStyle
    {
        /// <summary>
        /// 表格框线颜色
        /// </summary>
        private Pen tableBorderPen;
        /// <summary>
        /// The ?? assignment fills the field only while it is null. Setting the property to null
        /// therefore does not leave it empty: the next read stores and returns the PenManager
        /// default again.
        /// </summary>
        public Pen TableBorderPen
        {
            get { return tableBorderPen ?? (tableBorderPen = PenManager.Pen_235_235_235); }
            set { tableBorderPen = value; }
        }

        /// <summary>
        /// 表格背景
        /// </summary>
        private SolidBrush tableBackground;
        /// <summary>
        /// TableBackground takes its default from the same BrushManager member as
        /// RowEvenBackground, ColumnHeaderSelectedFontBrush, RowSelectedFontBrush and
        /// RowCellUnderLineFontBrush. Setting any one of these changes only that property on this
        /// instance.
        /// </summary>
        public SolidBrush TableBackground
        {
            get { return tableBackground ?? (tableBackground = BrushManager.Brush_255_255_255); }
            set { tableBackground = value; }
        }

        /// <summary>
        /// 列表头背景
        /// </summary>
        private SolidBrush columnHeaderBackground;
        /// <summary>
        /// ColumnHeaderBackground, RowBackground and RowHeaderBackground all default to
        /// Brush_235_235_235. They read alike until one of them is assigned.
        /// </summary>
        public SolidBrush ColumnHeaderBackground
        {
            get { return columnHeaderBackground ?? (columnHeaderBackground = BrushManager.Brush_235_235_235); }
            set { columnHeaderBackground = value; }
        }

        /// <summary>
        /// 列表头选中背景
        /// </summary>
        private SolidBrush columnHeaderSelectedBackground;
        /// <summary>
        /// The selected header background has its own default, separate from the hover brushes
        /// further down.
        /// </summary>
        public SolidBrush ColumnHeaderSelectedBackground
        {
            get { return columnHeaderSelectedBackground ?? (columnHeaderSelectedBackground = BrushManager.Brush_120_120_120); }
            set { columnHeaderSelectedBackground = value; }
        }

        /// <summary>
        /// 列表头背景
        /// </summary>
        private SolidBrush columnHeaderTransparentBackground;
        /// <summary>
        /// This property's summary is the same as ColumnHeaderBackground's, but its default is the
        /// _120 member Brush_131_131_131_120, not Brush_235_235_235.
        /// </summary>
        public SolidBrush ColumnHeaderTransparentBackground
        {
            get { return columnHeaderTransparentBackground ?? (columnHeaderTransparentBackground = BrushManager.Brush_131_131_131_120); }
            set { columnHeaderTransparentBackground = value; }
        }

        /// <summary>
        /// 列表头选中字体
        /// </summary>
        private SolidBrush columnHeaderSelectedFontBrush;
        /// <summary>
        /// This is the counterpart of ColumnHeaderSelectedTransparentFontBrush, which defaults to
        /// the _120 member of the same base name.
        /// </summary>
        public SolidBrush ColumnHeaderSelectedFontBrush
        {
            get { return columnHeaderSelectedFontBrush ?? (columnHeaderSelectedFontBrush = BrushManager.Brush_255_255_255); }
            set { columnHeaderSelectedFontBrush = value; }
        }

        /// <summary>
        /// 列表头鼠标经过选中背景
        /// </summary>
        private SolidBrush columnHeaderMouseHoverSelectedBrush;
        /// <summary>
        /// The hover brush for a selected header (Brush_135_135_135) is kept apart from the plain
        /// hover brush ColumnHeaderMouseHoverBrush (Brush_220_220_220).
        /// </summary>
        public SolidBrush ColumnHeaderMouseHoverSelectedBrush
        {
            get { return columnHeaderMouseHoverSelectedBrush ?? (columnHeaderMouseHoverSelectedBrush = BrushManager.Brush_135_135_135); }
            set { columnHeaderMouseHoverSelectedBrush = value; }
        }

        /// <summary>
        /// 列表头选中字体
        /// </summary>
        private SolidBrush columnHeaderSelectedTransparentFontBrush;
        public SolidBrush ColumnHeaderSelectedTransparentFontBrush
        {
            get { return columnHeaderSelectedTransparentFontBrush ?? (columnHeaderSelectedTransparentFontBrush = BrushManager.Brush_255_255_255_120); }
            set { columnHeaderSelectedTransparentFontBrush = value; }
        }

        /// <summary>
        /// 列表头字体
        /// </summary>
        private SolidBrush columnHeaderFontBrush;
        /// <summary>
        /// The header text brush defaults to Brush_72_72_72. The row text brush defaults to
        /// Brush_73_73_73.
        /// </summary>
        public SolidBrush ColumnHeaderFontBrush
        {
            get { return columnHeaderFontBrush ?? (columnHeaderFontBrush = BrushManager.Brush_72_72_72); }
            set { columnHeaderFontBrush = value; }
        }

        /// <summary>
        /// 表格列头鼠标经过背景
        /// </summary>
        private SolidBrush columnHeaderMouseHoverBrush;
        public SolidBrush ColumnHeaderMouseHoverBrush
        {
            get { return columnHeaderMouseHoverBrush ?? (columnHeaderMouseHoverBrush = BrushManager.Brush_220_220_220); }
            set { columnHeaderMouseHoverBrush = value; }
        }

        /// <summary>
        /// 列表头展开图片
        /// </summary>
        private Image col_Expand_Image;
        /// <summary>
        /// The expand images come from ImageIconManager.Expand_Image and its Hover member. The
        /// not-expanded pair below comes from the Show_Collect images.
        /// </summary>
        public Image Col_Expand_Image
        {
            get { return col_Expand_Image ?? (col_Expand_Image = ImageIconManager.Expand_Image); }
            set { col_Expand_Image = value; }
        }
        /// <summary>
        /// 列表头展开点击图片
        /// </summary>
        private Image col_Expand_Click_Image;
        public Image Col_Expand_Click_Image
        {
            get { return col_Expand_Click_Image ?? (col_Expand_Click_Image = ImageIconManager.Expand_Image_Hover); }
            set { col_Expand_Click_Image = value; }
        }
        /// <summary>
        /// 列表头不展开图片
        /// </summary>
        private Image col_NotExpand_Image;
        public Image Col_NotExpand_Image
        {
            get { return col_NotExpand_Image ?? (col_NotExpand_Image = ImageIconManager.Show_Collect_Image); }
            set { col_NotExpand_Image = value; }
        }
        /// <summary>
        /// 列表头不展开点击图片
        /// </summary>
        private Image col_NotExpand_Click_Image;
        /// <summary>
        /// The click variant defaults to Show_Collect_Click_Image. Setting it does not affect
        /// Col_NotExpand_Image.
        /// </summary>
        public Image Col_NotExpand_Click_Image
        {
            get { return col_NotExpand_Click_Image ?? (col_NotExpand_Click_Image = ImageIconManager.Show_Collect_Click_Image); }
            set { col_NotExpand_Click_Image = value; }
        }

        /// <summary>
        /// 表格偶数行背景
        /// </summary>
        private SolidBrush rowEvenBackground;
        /// <summary>
        /// Even and odd rows default to different brushes, and each one has a _120 counterpart in
        /// the transparent property after it.
        /// </summary>
        public SolidBrush RowEvenBackground
        {
            get { return rowEvenBackground ?? (rowEvenBackground = BrushManager.Brush_255_255_255); }
            set { rowEvenBackground = value; }
        }
        /// <summary>
        /// 表格偶数行背景
        /// </summary>
        private SolidBrush rowEvenTransparentBackground;
        public SolidBrush RowEvenTransparentBackground
        {
            get { return rowEvenTransparentBackground ?? (rowEvenTransparentBackground = BrushManager.Brush_255_255_255_120); }
            set { rowEvenTransparentBackground = value; }
        }

        /// <summary>
        /// 表格行背景
        /// </summary>
        private SolidBrush rowBackground;
        /// <summary>
        /// RowBackground is a separate property from the even and odd brushes. Assigning it leaves
        /// RowEvenBackground and RowOddBackground unchanged.
        /// </summary>
        public SolidBrush RowBackground
        {
            get { return rowBackground ?? (rowBackground = BrushManager.Brush_235_235_235); }
            set { rowBackground = value; }
        }

        /// <summary>
        /// 表格奇数行背景
        /// </summary>
        private SolidBrush rowOddBackground;
        public SolidBrush RowOddBackground
        {
            get { return rowOddBackground ?? (rowOddBackground = BrushManager.Brush_243_243_243); }
            set { rowOddBackground = value; }
        }
        /// <summary>
        /// 表格奇数行背景
        /// </summary>
        private SolidBrush rowOddTransparentBackground;
        public SolidBrush RowOddTransparentBackground
        {
            get { return rowOddTransparentBackground ?? (rowOddTransparentBackground = BrushManager.Brush_243_243_243_120); }
            set { rowOddTransparentBackground = value; }
        }

        /// <summary>
        /// 表格行选中背景
        /// </summary>
        private SolidBrush rowSelectedBackground;
        /// <summary>
        /// RowSelectedBackground and RowHeaderSelectedBackground both default to Brush_179_179_179,
        /// so by default a selected row and its header share that member.
        /// </summary>
        public SolidBrush RowSelectedBackground
        {
            get { return rowSelectedBackground ?? (rowSelectedBackground = BrushManager.Brush_179_179_179); }
            set { rowSelectedBackground = value; }
        }

        /// <summary>
        /// 预失效背景
        /// </summary>
        private SolidBrush lostActionBackground;
        /// <summary>
        /// LostActionBackground defaults to Brush_249_107_39. No other default in this class uses
        /// that member.
        /// </summary>
        public SolidBrush LostActionBackground
        {
            get { return lostActionBackground ?? (lostActionBackground = BrushManager.Brush_249_107_39); }
            set { lostActionBackground = value; }
        }

        /// <summary>
        /// 表格行头背景
        /// </summary>
        private SolidBrush rowHeaderBackground;
        public SolidBrush RowHeaderBackground
        {
            get { return rowHeaderBackground ?? (rowHeaderBackground = BrushManager.Brush_235_235_235); }
            set { rowHeaderBackground = value; }
        }

        /// <summary>
        /// 表格行头选中背景
        /// </summary>
        private SolidBrush rowHeaderSelectedBackground;
        public SolidBrush RowHeaderSelectedBackground
        {
            get { return rowHeaderSelectedBackground ?? (rowHeaderSelectedBackground = BrushManager.Brush_179_179_179); }
            set { rowHeaderSelectedBackground = value; }
        }

        /// <summary>
        /// 表格行头选中字体
        /// </summary>
        private SolidBrush rowSelectedFontBrush;
        /// <summary>
        /// Despite the row-header wording in its summary, this property and the two after it
        /// default like the other font brushes. Only RowTransparentFontBrush uses a _120 member.
        /// </summary>
        public SolidBrush RowSelectedFontBrush
        {
            get { return rowSelectedFontBrush ?? (rowSelectedFontBrush = BrushManager.Brush_255_255_255); }
            set { rowSelectedFontBrush = value; }
        }

        /// <summary>
        /// 表格行头字体
        /// </summary>
        private SolidBrush rowFontBrush;
        public SolidBrush RowFontBrush
        {
            get { return rowFontBrush ?? (rowFontBrush = BrushManager.Brush_73_73_73); }
            set { rowFontBrush = value; }
        }

        private SolidBrush rowTransparentFontBrush;
        public SolidBrush RowTransparentFontBrush
        {
            get { return rowTransparentFontBrush ?? (rowTransparentFontBrush = BrushManager.Brush_73_73_73_120); }
            set { rowTransparentFontBrush = value; }
        }

        /// <summary>
        /// 表格行头字体
        /// </summary>
        private SolidBrush rowCellUnderLineFontBrush;
        /// <summary>
        /// RowCellUnderLineFontBrush defaults to the same BrushManager member as
        /// RowSelectedFontBrush.
        /// </summary>
        public SolidBrush RowCellUnderLineFontBrush
        {
            get { return rowCellUnderLineFontBrush ?? (rowCellUnderLineFontBrush = BrushManager.Brush_255_255_255); }
            set { rowCellUnderLineFontBrush = value; }
        }

        /// <summary>
        /// 边框画笔
        /// </summary>
        private Pen borderPen;
        /// <summary>
        /// BorderPen and BoldBorderPen use two different PenManager members, Pen_153_153_153 and
        /// Pen_153_153_153_2. Assigning one does not change the other.
        /// </summary>
        public Pen BorderPen
        {
            get { return borderPen ?? (borderPen = PenManager.Pen_153_153_153); }
            set { borderPen = value; }
        }

        private Pen boldBorderPen;
        public Pen BoldBorderPen
        {
            get { return boldBorderPen ?? (boldBorderPen = PenManager.Pen_153_153_153_2); }
            set { boldBorderPen = value; }
        }

        /// <summary>
        /// 树形列表展开
        /// </summary>
        private Image tree_expand_image;
        /// <summary>
        /// There are four tree images: expand and collapse, each with a hover variant taken from
        /// the ImageIconManager members whose names end in Hot.
        /// </summary>
        public Image Tree_Expand_Image
        {
            get { return tree_expand_image ?? (tree_expand_image = ImageIconManager.Tree_Expand_Image); }
            set { tree_expand_image = value; }
        }

        /// <summary>
        /// 树形列表展开鼠标经过图片
        /// </summary>
        private Image tree_expand_hover_image;
        public Image Tree_Expand_Hover_Image
        {
            get { return tree_expand_hover_image ?? (tree_expand_hover_image = ImageIconManager.Tree_ExpandHot_Image); }
            set { tree_expand_hover_image = value; }
        }

        private Image tree_collapse_image;
        public Image Tree_Collapse_Image
        {
            get { return tree_collapse_image ?? (tree_collapse_image = ImageIconManager.Tree_Collapse_Image); }
            set { tree_collapse_image = value; }
        }

        private Image tree_collapse_hover_image;
        public Image Tree_Collapse_Hover_Image
        {
            get { return tree_collapse_hover_image ?? (tree_collapse_hover_image = ImageIconManager.Tree_CollapseHot_Image); }
            set { tree_collapse_hover_image = value; }
        }

        #region checkboxImg
        /// <summary>
        /// 默认图标
        /// </summary>
        private Image checkBoxImage;
        /// <summary>
        /// There are three check-box states (unchecked, checked and half-checked), and each has a
        /// plain image and a hover image. All six follow the same lazy default pattern.
        /// </summary>
        public Image CheckBoxImage
        {
            get { return checkBoxImage ?? (checkBoxImage = ImageIconManager.CheckBox_Image); }
            set { checkBoxImage = value; }
        }
        /// <summary>
        /// 默认选中经过
        /// </summary>
        private Image checkBoxHoverImage;
        public Image CheckBoxHoverImage
        {
            get { return checkBoxHoverImage ?? (checkBoxHoverImage = ImageIconManager.CheckBox_Image_Hover); }
            set { checkBoxHoverImage = value; }
        }
        /// <summary>
        /// 选中图标
        /// </summary>
        private Image checkedBoxImage;
        public Image CheckedBoxImage
        {
            get { return checkedBoxImage ?? (checkedBoxImage = ImageIconManager.CheckBox_Checked_Image); }
            set { checkedBoxImage = value; }
        }
        /// <summary>
        /// 选中经过
        /// </summary>
        private Image checkedBoxHoverImage;
        public Image CheckedBoxHoverImage
        {
            get { return checkedBoxHoverImage ?? (checkedBoxHoverImage = ImageIconManager.CheckBox_Checked_Image_Hover); }
            set { checkedBoxHoverImage = value; }
        }
        /// <summary>
        /// 半选中
        /// </summary>
        private Image checkHalfImage;
        /// <summary>
        /// The half-checked images default to the CheckBox_Half members. They are stored
        /// independently of the checked and unchecked images.
        /// </summary>
        public Image CheckHalfImage
        {
            get { return checkHalfImage ?? (checkHalfImage = ImageIconManager.CheckBox_Half_Image); }
            set { checkHalfImage = value; }
        }
        /// <summary>
        /// 半选中 经过
        /// </summary>
        private Image checkHalfHoverImage;
        public Image CheckHalfHoverImage
        {
            get { return checkHalfHoverImage ?? (checkHalfHoverImage = ImageIconManager.CheckBox_Half_Image_Hover); }
            set { checkHalfHoverImage = value; }
        }

        #endregion
        /// <summary>
        /// 销毁资源
        /// </summary>
        public void Dispose()
        {
            // Dispose only sets the listed references to null; it does not call Dispose on any
            // pen, brush or image, which all come from the manager classes. The class does not
            // declare IDisposable, so this method must be called by name and not through a using
            // statement. A property read after Dispose stores and returns its manager default
            // again.
            tableBorderPen = null;

            tableBackground = null;

            columnHeaderBackground = null;

            columnHeaderSelectedBackground = null;

            columnHeaderTransparentBackground = null;

            columnHeaderSelectedFontBrush = null;

            columnHeaderMouseHoverSelectedBrush = null;

            columnHeaderSelectedTransparentFontBrush = null;

            columnHeaderFontBrush = null;

            columnHeaderMouseHoverBrush = null;

            col_Expand_Image = null;

            col_Expand_Click_Image = null;

            col_NotExpand_Image = null;

            col_NotExpand_Click_Image = null;

            rowEvenBackground = null;

            rowEvenTransparentBackground = null;

            rowBackground = null;

            rowOddBackground = null;

            rowOddTransparentBackground = null;

            rowSelectedBackground = null;

            lostActionBackground = null;

            rowHeaderBackground = null;

            rowHeaderSelectedBackground = null;

            rowSelectedFontBrush = null;

            rowFontBrush = null;

            rowTransparentFontBrush = null;

            rowCellUnderLineFontBrush = null;

            borderPen = null;

            boldBorderPen = null;

            tree_expand_image = null;

            tree_expand_hover_image = null;

            tree_collapse_hover_image = null;

            // The check-box images are cleared through their property setters. Those setters only
            // assign the backing field, so the effect matches the direct field assignments above.
            CheckBoxImage = null;
            CheckBoxHoverImage = null;

            CheckedBoxImage = null;
            CheckedBoxHoverImage = null;

            CheckHalfImage = null;
            CheckHalfHoverImage = null;
        }
    }

}
