/*
 * Holds the pens, brushes and images a table is drawn with, each behind a property that falls back
 * to a default member of PenManager, BrushManager or ImageIconManager. Every getter reads its
 * private field and, when that field is null, stores the manager's member in it and returns it;
 * while the field stays non-null, later reads return it without touching the manager. Setters
 * store whatever they are given, null included, and a stored null sends the next read back to the
 * default. Dispose puts most fields back to null, so the same instance afterwards hands out
 * defaults again instead of any overrides.
 */
using CalveTor.UI.Base;
using System.Drawing;

namespace CalveTor.UI.Module.Analysis.TableNew
{
    /// <summary>
    /// Has no constructor and lists no interface, so a new instance starts with every field null,
    /// and Dispose runs only when a caller invokes it directly, since a using block cannot take
    /// this type.
    /// </summary>
    public class TableStyle
    {
        /// <summary>
        /// Null here means "use the default"; the getter fills the field on the first read and
        /// keeps it from then on.
        /// </summary>
        private Pen tableBorderPen;
        public Pen TableBorderPen
        {
            // Trace: on the first read the field is null, so ?? evaluates the assignment, which
            // stores PenManager.Pen_235_235_235 and also yields it as the result. On a second read
            // the field is set and ?? returns it straight away. Assigning null through the setter
            // puts the property back into the first-read case.
            get { return tableBorderPen ?? (tableBorderPen = PenManager.Pen_235_235_235); }
            // No check is made on the value; a custom Pen replaces the default until it is set to
            // null or Dispose clears it.
            set { tableBorderPen = value; }
        }

        private SolidBrush tableBackground;
        public SolidBrush TableBackground
        {
            get
            {
                // TableBackground, RowEvenBackground, ColumnHeaderSelectedFontBrush,
                // RowSelectedFontBrush and RowCellUnderLineFontBrush all default to
                // BrushManager.Brush_255_255_255, but each keeps its own field, so overriding one
                // leaves the others on the default.
                return tableBackground ?? (tableBackground = BrushManager.Brush_255_255_255);
            }
            set
            {
                tableBackground = value;
            }
        }

        private SolidBrush columnHeaderBackground;
        public SolidBrush ColumnHeaderBackground
        {
            get
            {
                // ColumnHeaderBackground, RowBackground and RowHeaderBackground share the default
                // BrushManager.Brush_235_235_235; TableBorderPen uses the Pen member with the same
                // numbers.
                return columnHeaderBackground ?? (columnHeaderBackground = BrushManager.Brush_235_235_235);
            }
            set
            {
                columnHeaderBackground = value;
            }
        }

        private SolidBrush columnHeaderSelectedBackground;
        public SolidBrush ColumnHeaderSelectedBackground
        {
            get
            {
                return columnHeaderSelectedBackground ?? (columnHeaderSelectedBackground = BrushManager.Brush_120_120_120);
            }
            set
            {
                columnHeaderSelectedBackground = value;
            }
        }


        private SolidBrush columnHeaderTransparentBackground;
        public SolidBrush ColumnHeaderTransparentBackground
        {
            get
            {
                // Each ...Transparent... property has its own field and default, separate from its
                // opaque counterpart; changing ColumnHeaderBackground does not change this one.
                return columnHeaderTransparentBackground ?? (columnHeaderTransparentBackground = BrushManager.Brush_131_131_131_120);
            }
            set
            {
                columnHeaderTransparentBackground = value;
            }
        }

        private SolidBrush columnHeaderSelectedFontBrush;
        public SolidBrush ColumnHeaderSelectedFontBrush
        {
            get
            {
                return columnHeaderSelectedFontBrush ?? (columnHeaderSelectedFontBrush = BrushManager.Brush_255_255_255);
            }
            set
            {
                columnHeaderSelectedFontBrush = value;
            }
        }


        private SolidBrush columnHeaderMouseHoverSelectedBrush;
        public SolidBrush ColumnHeaderMouseHoverSelectedBrush
        {
            get
            {
                // ColumnHeaderMouseHoverSelectedBrush and ColumnHeaderMouseHoverBrush below are
                // independent fields with different default members.
                return columnHeaderMouseHoverSelectedBrush ?? (columnHeaderMouseHoverSelectedBrush = BrushManager.Brush_135_135_135);
            }
            set
            {
                columnHeaderMouseHoverSelectedBrush = value;
            }
        }

        private SolidBrush columnHeaderSelectedTransparentFontBrush;
        public SolidBrush ColumnHeaderSelectedTransparentFontBrush
        {
            get
            {
                return columnHeaderSelectedTransparentFontBrush ?? (columnHeaderSelectedTransparentFontBrush = BrushManager.Brush_255_255_255_120);
            }
            set
            {
                columnHeaderSelectedTransparentFontBrush = value;
            }
        }

        private SolidBrush columnHeaderFontBrush;
        public SolidBrush ColumnHeaderFontBrush
        {
            get
            {
                return columnHeaderFontBrush ?? (columnHeaderFontBrush = BrushManager.Brush_72_72_72);
            }
            set
            {
                columnHeaderFontBrush = value;
            }
        }

        private SolidBrush columnHeaderMouseHoverBrush;
        public SolidBrush ColumnHeaderMouseHoverBrush
        {
            get
            {
                return columnHeaderMouseHoverBrush ?? (columnHeaderMouseHoverBrush = BrushManager.Brush_220_220_220);
            }
            set
            {
                columnHeaderMouseHoverBrush = value;
            }
        }


        private Image row_Drop_Image;
        public Image Row_Drop_Image
        {
            get
            {
                // The getter returns the stored reference itself, so disposing the returned Image
                // leaves this field pointing at a disposed object until it is reassigned; Dispose
                // in this class does not reset row_Drop_Image.
                return row_Drop_Image ?? (row_Drop_Image = ImageIconManager.Drop_Image);
            }
            set
            {
                row_Drop_Image = value;
            }
        }

        private Image col_Expand_Image;
        public Image Col_Expand_Image
        {
            get
            {
                return col_Expand_Image ?? (col_Expand_Image = ImageIconManager.Expand_Image);
            }
            set
            {
                col_Expand_Image = value;
            }
        }

        private Image col_Expand_Click_Image;
        public Image Col_Expand_Click_Image
        {
            get
            {
                // Defaults to ImageIconManager.Expand_Image_Hover; the two NotExpand properties
                // below take Show_Collect_Image and Show_Collect_Click_Image.
                return col_Expand_Click_Image ?? (col_Expand_Click_Image = ImageIconManager.Expand_Image_Hover);
            }
            set
            {
                col_Expand_Click_Image = value;
            }
        }

        private Image col_NotExpand_Image;
        public Image Col_NotExpand_Image
        {
            get
            {
                return col_NotExpand_Image ?? (col_NotExpand_Image = ImageIconManager.Show_Collect_Image);
            }
            set
            {
                col_NotExpand_Image = value;
            }
        }

        private Image col_NotExpand_Click_Image;
        public Image Col_NotExpand_Click_Image
        {
            get
            {
                return col_NotExpand_Click_Image ?? (col_NotExpand_Click_Image = ImageIconManager.Show_Collect_Click_Image);
            }
            set
            {
                col_NotExpand_Click_Image = value;
            }
        }

        private SolidBrush rowEvenBackground;
        public SolidBrush RowEvenBackground
        {
            get
            {
                // RowEvenBackground and RowOddBackground have Pen counterparts further down,
                // RowEvenBackgroundPen and RowOddBackgroundPen, with matching default numbers;
                // they are separate fields, so overriding a brush does not update its pen.
                return rowEvenBackground ?? (rowEvenBackground = BrushManager.Brush_255_255_255);
            }
            set
            {
                rowEvenBackground = value;
            }
        }

        private SolidBrush rowEvenTransparentBackground;
        public SolidBrush RowEvenTransparentBackground
        {
            get
            {
                return rowEvenTransparentBackground ?? (rowEvenTransparentBackground = BrushManager.Brush_255_255_255_120);
            }
            set
            {
                rowEvenTransparentBackground = value;
            }
        }

        private SolidBrush rowBackground;
        public SolidBrush RowBackground
        {
            get
            {
                return rowBackground ?? (rowBackground = BrushManager.Brush_235_235_235);
            }
            set
            {
                rowBackground = value;
            }
        }

        private SolidBrush rowOddBackground;
        public SolidBrush RowOddBackground
        {
            get
            {
                return rowOddBackground ?? (rowOddBackground = BrushManager.Brush_243_243_243);
            }
            set
            {
                rowOddBackground = value;
            }
        }

        private SolidBrush rowOddTransparentBackground;
        public SolidBrush RowOddTransparentBackground
        {
            get
            {
                // Defaults to Brush_243_243_243_120, while RowOddBackground uses
                // Brush_243_243_243; the two are set independently.
                return rowOddTransparentBackground ?? (rowOddTransparentBackground = BrushManager.Brush_243_243_243_120);
            }
            set
            {
                rowOddTransparentBackground = value;
            }
        }

        private SolidBrush rowSelectedBackground;
        public SolidBrush RowSelectedBackground
        {
            get
            {
                // RowSelectedBackground, MouseOnRowBackground and RowHeaderSelectedBackground all
                // default to Brush_179_179_179, and RowSelectedBackgroundPen to Pen_179_179_179;
                // each is stored on its own.
                return rowSelectedBackground ?? (rowSelectedBackground = BrushManager.Brush_179_179_179);
            }
            set
            {
                rowSelectedBackground = value;
            }
        }

        private SolidBrush mouseOnRowBackground;
        public SolidBrush MouseOnRowBackground
        {
            get
            {
                // Dispose does not reset mouseOnRowBackground, so a brush assigned here survives a
                // call to Dispose.
                return mouseOnRowBackground ?? (mouseOnRowBackground = BrushManager.Brush_179_179_179);
            }
            set
            {
                mouseOnRowBackground = value;
            }
        }

        private SolidBrush mouseOnRowFontBrush;
        public SolidBrush MouseOnRowFontBrush
        {
            get
            {
                // Same default member as RowFontBrush below, Brush_73_73_73; Dispose leaves
                // mouseOnRowFontBrush as it is, unlike rowFontBrush.
                return mouseOnRowFontBrush ?? (mouseOnRowFontBrush = BrushManager.Brush_73_73_73);
            }
            set
            {
                mouseOnRowFontBrush = value;
            }
        }

        private SolidBrush lostActionBackground;
        public SolidBrush LostActionBackground
        {
            get
            {
                // Brush_249_107_39 is the only default in this class that no other property uses.
                return lostActionBackground ?? (lostActionBackground = BrushManager.Brush_249_107_39);
            }
            set
            {
                lostActionBackground = value;
            }
        }

        private SolidBrush rowHeaderBackground;
        public SolidBrush RowHeaderBackground
        {
            get
            {
                return rowHeaderBackground ?? (rowHeaderBackground = BrushManager.Brush_235_235_235);
            }
            set
            {
                rowHeaderBackground = value;
            }
        }

        private SolidBrush rowHeaderSelectedBackground;
        public SolidBrush RowHeaderSelectedBackground
        {
            get
            {
                return rowHeaderSelectedBackground ?? (rowHeaderSelectedBackground = BrushManager.Brush_179_179_179);
            }
            set
            {
                rowHeaderSelectedBackground = value;
            }
        }

        private SolidBrush rowSelectedFontBrush;
        public SolidBrush RowSelectedFontBrush
        {
            get
            {
                return rowSelectedFontBrush ?? (rowSelectedFontBrush = BrushManager.Brush_255_255_255);
            }
            set
            {
                rowSelectedFontBrush = value;
            }
        }

        private SolidBrush rowFontBrush;
        public SolidBrush RowFontBrush
        {
            get
            {
                return rowFontBrush ?? (rowFontBrush = BrushManager.Brush_73_73_73);
            }
            set
            {
                rowFontBrush = value;
            }
        }

        private SolidBrush rowTransparentFontBrush;
        public SolidBrush RowTransparentFontBrush
        {
            get
            {
                return rowTransparentFontBrush ?? (rowTransparentFontBrush = BrushManager.Brush_73_73_73_120);
            }
            set
            {
                rowTransparentFontBrush = value;
            }
        }

        private SolidBrush rowCellUnderLineFontBrush;
        /// <summary>
        ///  当鼠标滑过时 正在编辑单元格文本颜色
        /// </summary>
        public SolidBrush RowCellUnderLineFontBrush
        {
            get
            {
                // Same default as RowSelectedFontBrush, Brush_255_255_255, but with its own field.
                return rowCellUnderLineFontBrush ?? (rowCellUnderLineFontBrush = BrushManager.Brush_255_255_255);
            }
            set
            {
                rowCellUnderLineFontBrush = value;
            }
        }    


        private Pen borderPen;
        public Pen BorderPen
        {
            get
            {
                return borderPen ?? (borderPen = PenManager.Pen_153_153_153);
            }
            set
            {
                borderPen = value;
            }
        }

        private Pen boldBorderPen;
        public Pen BoldBorderPen
        {
            get
            {
                // BoldBorderPen defaults to Pen_153_153_153_2 and BorderPen to Pen_153_153_153;
                // setting one leaves the other unchanged.
                return boldBorderPen ?? (boldBorderPen = PenManager.Pen_153_153_153_2);
            }
            set
            {
                boldBorderPen = value;
            }
        }

        private Pen rowEvenBackgroundPen;
        public Pen RowEvenBackgroundPen
        {
            get
            {
                // RowEvenBackgroundPen, RowOddBackgroundPen and RowSelectedBackgroundPen are not
                // cleared by Dispose, so overrides made here remain after it.
                return rowEvenBackgroundPen ?? (rowEvenBackgroundPen = PenManager.Pen_255_255_255);
            }
            set
            {
                rowEvenBackgroundPen = value;
            }
        }

        private Pen rowOddBackgroundPen;
        public Pen RowOddBackgroundPen
        {
            get
            {
                return rowOddBackgroundPen ?? (rowOddBackgroundPen = PenManager.Pen_243_243_243);
            }
            set
            {
                rowOddBackgroundPen = value;
            }
        }

        private Pen rowSelectedBackgroundPen;
        public Pen RowSelectedBackgroundPen
        {
            get
            {
                return rowSelectedBackgroundPen ?? (rowSelectedBackgroundPen = PenManager.Pen_179_179_179);
            }
            set
            {
                rowSelectedBackgroundPen = value;
            }
        }

        private Image tree_expand_image;
        public Image Tree_Expand_Image
        {
            get
            {
                return tree_expand_image ?? (tree_expand_image = ImageIconManager.Tree_Expand_Image);
            }
            set
            {
                tree_expand_image = value;
            }
        }

        private Image tree_expand_hover_image;
        public Image Tree_Expand_Hover_Image
        {
            get
            {
                // The hover images of the tree pair map to the ImageIconManager members named Hot:
                // Tree_ExpandHot_Image here and Tree_CollapseHot_Image below.
                return tree_expand_hover_image ?? (tree_expand_hover_image = ImageIconManager.Tree_ExpandHot_Image);
            }
            set
            {
                tree_expand_hover_image = value;
            }
        }

        private Image tree_collapse_image;
        public Image Tree_Collapse_Image
        {
            get
            {
                // Dispose clears tree_collapse_hover_image but not tree_collapse_image, so a
                // custom collapse image set here stays after Dispose while its hover image returns
                // to the default.
                return tree_collapse_image ?? (tree_collapse_image = ImageIconManager.Tree_Collapse_Image);
            }
            set
            {
                tree_collapse_image = value;
            }
        }

        private Image tree_collapse_hover_image;
        public Image Tree_Collapse_Hover_Image
        {
            get
            {
                return tree_collapse_hover_image ?? (tree_collapse_hover_image = ImageIconManager.Tree_CollapseHot_Image);
            }
            set
            {
                tree_collapse_hover_image = value;
            }
        }

        private Image checkBoxImage;
        public Image CheckBoxImage
        {
            get
            {
                // Three checkbox states, CheckBox, Checked and Half, each have a normal and a
                // hover image; all six default to the CheckBox_ members of ImageIconManager.
                return checkBoxImage ?? (checkBoxImage = ImageIconManager.CheckBox_Image);
            }
            set
            {
                checkBoxImage = value;
            }
        }

        private Image checkBoxHoverImage;
        public Image CheckBoxHoverImage
        {
            get
            {
                return checkBoxHoverImage ?? (checkBoxHoverImage = ImageIconManager.CheckBox_Image_Hover);
            }
            set
            {
                checkBoxHoverImage = value;
            }
        }

        private Image checkedBoxImage;
        public Image CheckedBoxImage
        {
            get
            {
                return checkedBoxImage ?? (checkedBoxImage = ImageIconManager.CheckBox_Checked_Image);
            }
            set
            {
                checkedBoxImage = value;
            }
        }

        private Image checkedBoxHoverImage;
        public Image CheckedBoxHoverImage
        {
            get
            {
                return checkedBoxHoverImage ?? (checkedBoxHoverImage = ImageIconManager.CheckBox_Checked_Image_Hover);
            }
            set
            {
                checkedBoxHoverImage = value;
            }
        }

        private Image checkHalfImage;
        public Image CheckHalfImage
        {
            get
            {
                return checkHalfImage ?? (checkHalfImage = ImageIconManager.CheckBox_Half_Image);
            }
            set
            {
                checkHalfImage = value;
            }
        }

        private Image checkHalfHoverImage;
        public Image CheckHalfHoverImage
        {
            get
            {
                return checkHalfHoverImage ?? (checkHalfHoverImage = ImageIconManager.CheckBox_Half_Image_Hover);
            }
            set
            {
                checkHalfHoverImage = value;
            }
        }

        private Image forbitCheck;
        public Image ForbitCheck
        {
            get
            {
                // Dispose does not touch forbitCheck, so an image assigned through this setter
                // survives it.
                return forbitCheck ?? (forbitCheck = ImageIconManager.Forbit);
            }
            set
            {
                forbitCheck = value;
            }
        }


        /// <summary>
        /// Only drops references: no Pen, SolidBrush or Image is disposed here. After it runs, each
        /// cleared property returns its manager default on its next read, so the instance stays
        /// usable. Fields not assigned here keep their values: row_Drop_Image,
        /// mouseOnRowBackground, mouseOnRowFontBrush, rowEvenBackgroundPen, rowOddBackgroundPen,
        /// rowSelectedBackgroundPen, tree_collapse_image and forbitCheck.
        /// </summary>
        public void Dispose()
        {
            tableBorderPen =
            null;
            tableBackground =
            null;
            columnHeaderBackground =
            null;
            columnHeaderSelectedBackground =
            null;
            columnHeaderTransparentBackground =
            null;
            columnHeaderSelectedFontBrush =
            null;
            columnHeaderMouseHoverSelectedBrush =
            null;
            columnHeaderSelectedTransparentFontBrush =
            null;
            columnHeaderFontBrush =
            null;
            columnHeaderMouseHoverBrush =
            null;
            col_Expand_Image =
            null;
            col_Expand_Click_Image =
            null;
            col_NotExpand_Image =
            null;
            col_NotExpand_Click_Image =
            null;
            rowEvenBackground =
            null;
            rowEvenTransparentBackground =
            null;
            rowBackground =
            null;
            rowOddBackground =
            null;
            rowOddTransparentBackground =
            null;
            rowSelectedBackground =
            null;
            lostActionBackground =
            null;
            rowHeaderBackground =
            null;
            rowHeaderSelectedBackground =
            null;
            rowSelectedFontBrush =
            null;
            rowFontBrush =
            null;
            rowTransparentFontBrush =
            null;
            rowCellUnderLineFontBrush =
            null;
            borderPen =
            null;
            boldBorderPen =
            null;
            tree_expand_image =
            null;
            tree_expand_hover_image =
            null;
            tree_collapse_hover_image =
            null;
            // The six checkbox images are cleared through their properties rather than their
            // fields; each setter only stores the value, so the result is the same as nulling the
            // field.
            CheckBoxImage =
            null;
            CheckBoxHoverImage =
            null;
            CheckedBoxImage =
            null;
            CheckedBoxHoverImage =
            null;
            CheckHalfImage =
            null;
            CheckHalfHoverImage =
            null;
        }
    }
}
