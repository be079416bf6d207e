/*
 * Paints a scrollable table from an EMTable and tracks which cell the mouse is over or has
 * pressed, with an embedded vertical scroll bar for the rows. Each paint runs DrawBackground, then
 * DrawColumns, which lays out and paints each header and stores its HeaderRect, then DrawRows,
 * which calls DrawRowCell once per column, and that calls DrawCell for each visible row. While
 * painting, rectangles such as HeaderRect, TextRect, CheckboxRect and ArrawRect are written back
 * onto the columns and cells, and the mouse handlers hit-test against the values from the latest
 * paint. Scrolling is kept in vsMovingHeight, which is the scroll bar position in rows multiplied
 * by RowHeight. DataSource must be set before Update, painting or any mouse input, because all of
 * these read table without a null check.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using EmCore.Utils;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Module.Analysis.Table;
using VScrollBar = CalveTor.UI.CommonChart.VScrollBar;
namespace CalveTor.UI.Module.StockDevice.BroadBC
{
    /// <summary>
    /// 新的表格类
    /// </summary>
    public class NewBroadTable : ChartBase
    {
        /// <summary>
        /// Receives the hit column index, the hit row index and the mouse point. A miss gives -1
        /// for that index, and a press on the scroll bar sends -1, -1 with the point (-100, -100).
        /// </summary>
        public delegate void SelectedCellChangedHandler(int colIndex, int rowIndex, Point point);

        /// <summary>
        /// Height in pixels of one line slot in a parameter header. It is also the width of the
        /// sequence-arrow area at the left of a cell. DrawColumnHeader declares a local with the
        /// same name, so the constant is written as NewBroadTable.paramterHeight there.
        /// </summary>
        private const int paramterHeight = 24;

        /// <summary>
        /// OnMouseWheel raises the event with the arguments it received and then hands them to the
        /// base handler.
        /// </summary>
        public delegate void MouseWheelHandler(object sender, MouseEventArgs e);

        public delegate void VscrollBarMouseDownHandler();


        /// <summary>
        /// Created in the constructor, added to Charts so it is drawn and receives input with the
        /// table, and hidden until SetVscrollBar finds more rows than fit.
        /// </summary>
        private VScrollBar vScrollBar = null;
        /// <summary>
        /// 垂直滚动条移动的高度
        /// </summary>
        private int vsMovingHeight;

        /// <summary>
        /// 鼠标所在位置的单元格
        /// </summary>
        private EllaDex hoverEllaDex = null;

        /// <summary>
        /// 鼠标点击的单元格
        /// </summary>
        private EllaDex clickEllaDex = null;

        /// <summary>
        /// 表格的数据
        /// </summary>
        private EMTable table;

        /// <summary>
        /// Raised at the end of every OnMouseDown with the indices FixCell found, and by the
        /// scroll-bar press handler.
        /// </summary>
        public event SelectedCellChangedHandler SelectedCellChanged;

        public event MouseWheelHandler MouseWheel;

        /// <summary>
        /// Also exposed through IsShowSelectedRow. Only when this is true do rows whose Selected
        /// flag is set get the selected background, font and button images in DrawRowCell.
        /// </summary>
        public bool isShowSelectedRow = false;

        /// <summary>
        /// 选中的行
        /// </summary>
        private int selectedRowIndex;

        /// <summary>
        /// 选中的列
        /// </summary>
        private int selectedColumnIndex;

        //垂直滚动条滚动的事件
        public event VscrollBarMouseDownHandler VscrollBarMouseDown;

        /// <summary>
        /// The scroll bar shares the parent control and subscribes to position and mouse-down
        /// changes. No table is assigned here, so DataSource must be set before the first Update or
        /// paint.
        /// </summary>
        public NewBroadTable(Control pControl)
        {
            this.ParentControl = pControl;
            vScrollBar = new VScrollBar { ParentControl = this.ParentControl };
            vScrollBar.TagTest = "newTable";
            vScrollBar.PositionChanged += vScrollBar_PositionChanged;
            vScrollBar.VscrollBarMouseDown += new VScrollBar.VscrollBarMouseDownHandler(vScrollBar_VscrollBarMouseDown);
            this.Charts.Add(vScrollBar);
            vScrollBar.Visible = false;
   
        }

        /// <summary>
        /// Turns a press on the scroll bar into a deselection for listeners: both indices are -1
        /// and the point lies off-screen.
        /// </summary>
        void vScrollBar_VscrollBarMouseDown()
        {
            if (null != SelectedCellChanged)
                SelectedCellChanged(-1, -1, new Point(-100, -100));
        }


        /// <summary>
        /// 垂直滚动条位置发生变化
        /// </summary>
        private void vScrollBar_PositionChanged(int pos)
        {
            // With no rows the new position is ignored, and vsMovingHeight keeps its last value.
            if (table.Rows.Count == 0)
                return;
            // The position counts whole rows, so a position of 3 with RowHeight 24 shifts the
            // drawn rows up by 72 pixels before the repaint.
            vsMovingHeight = pos * table.RowHeight;
            Refresh();
        }

        /// <summary>
        /// 表格的数据
        /// </summary>
        public EMTable DataSource
        {
            get { return table; }
            set { table = value; }
        }

        /// <summary>
        /// 设置，获取是否是否显示选中行样式
        /// </summary>
        public bool IsShowSelectedRow
        {
            get { return isShowSelectedRow; }
            set { isShowSelectedRow = value; }
        }

        /// <summary>
        /// 选中行的index
        /// </summary>
        public int SelectedRowIndex
        {
            get { return selectedRowIndex; }
            set { selectedRowIndex = value; }
        }

        /// <summary>
        /// 选中列的index
        /// </summary>
        public int SelectedColumnIndex
        {
            get { return selectedColumnIndex; }
            set { selectedColumnIndex = value; }
        }

        #region 重写基类方法

        /// <summary>
        /// The base background is painted first, then columns, then rows. The order matters because
        /// DrawRowCell places each cell at col.HeaderRect.Left, which DrawColumns has just set. Any
        /// exception is logged and swallowed, so a failed paint can leave part of the table drawn.
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            try
            {
                DrawColumns(graphics);
                DrawRows(graphics);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("绘制表格：" + ex);
            }
        }
        #region 重写新增部分方法

        /// <summary>
        /// 绘制列
        /// </summary>
        private void DrawColumns(Graphics g)
        {
            // Running sum of column widths that gives each header its left edge. With widths 80
            // and 120, the second header starts at Left + 80 and the third at Left + 200.
            int width = 0;
            for (int i = 0; i < table.Columns.Count; i++)
            {
                CyviRa col = table.Columns[i];
                int left = Left + width;
                // When the table draws a border, headers move down one pixel so they do not cover
                // the top border line.
                int top = table.IsDrawBoder ? Location.Y + 1 : Location.Y;
                // Layout stops at the first column whose left edge passes Right, so that column
                // and any after it are not painted or laid out in this pass.
                if (left > Right)
                    return;
                Rectangle rect = new Rectangle(left, top, col.Width, table.TempColumnHeight);
                col.HeaderRect = rect;
                DrawColumnHeader(g, rect, col, i);
                width += col.Width;
            }
        }

        /// <summary>
        /// Paints one header in this order: background, top line, sort arrow, then either a
        /// multi-line parameter block or a single centred title. isTransparent swaps in the
        /// transparent background brush and skips the menu index update. DrawColumns always uses
        /// the default false.
        /// </summary>
        private void DrawColumnHeader(Graphics g, Rectangle rect, CyviRa col,
                                      int currentColIndex, bool isTransparent = false)
        {
            try
            {
                SolidBrush backgroundBrush = table.GetColBackSolidBrush(col);
                if (isTransparent)
                    backgroundBrush = table.EmTableStyle.ColumnHeaderTransparentBackground;
                if (backgroundBrush != null)
                {
                    g.FillRectangle(backgroundBrush, rect);
                }
                // The top line is drawn darker only when column selection is allowed and this
                // column is selected.
                Pen pen = PenManager.Pen_235_235_235;
                if (table.AllowSelectedColumn && col.Selected)
                    pen = PenManager.Pen_135_135_135;
                g.DrawLine(pen, rect.X, rect.Y, rect.X + rect.Width, rect.Y);
                SolidBrush font_brush = table.EmTableStyle.ColumnHeaderFontBrush;
                if (col.Selected && table.AllowSelectedColumn)
                    font_brush = table.EmTableStyle.ColumnHeaderSelectedFontBrush;
                // Records the column's current index on its menu, but only for non-frozen columns
                // when the table allows column menus.
                if (!col.Frozen && table.AllowShowColMenu && !isTransparent)
                {
                    col.ColMenu.ColumnIndex = currentColIndex;
                }
                //绘制排序的标志
                if (col.IsSort && col.AllowUserSort)
                {
                    // The sort arrow is centred horizontally and placed 2 pixels above the header
                    // top, sized to the up-arrow image.
                    Rectangle sortRect = new Rectangle(rect.Left + (rect.Width - ImageIconManager.Up_Arrow_Image.Width) / 2,
                                                       rect.Top - 2, ImageIconManager.Up_Arrow_Image.Width,
                                                       ImageIconManager.Up_Arrow_Image.Height);
                    Image image = col.IsAsc ? ImageIconManager.Up_Arrow_Image : ImageIconManager.Down_Arrow_Image;
                    if (col.Selected)
                        image = col.IsAsc
                                    ? ImageIconManager.Up_Arrow_Selected_Image
                                    : ImageIconManager.Down_Arrow_Selected_Image;
                    g.DrawImage(image, sortRect);
                }
                //绘制表头
                bool isContainChinese = FontHelper.IsContainsCharacters(col.Header);
                Font font = FontHelper.GetCurrentFont(false, isContainChinese);
                // IsShowEllipsis is true when the measured header text is wider than HeaderRect,
                // which DrawColumns set equal to rect just before this call.
                col.IsShowEllipsis = FontManager.CurrentFont.MeasureString(col.Header, font).Width > col.HeaderRect.Width;
                // The parameter block is used only for columns that show parameters, have a
                // ParamContext, are not calculated indicators, and only while the table does not
                // hide parameters.
                if (col.ShowParam && col.ParamContext != null && !col.IsCalculateIndicator && !table.IsHideParamter)
                {

                    if (col.ParamContext.Count > 0)
                    {
                        string header = col.Header;
                        string unit = "";
                        // When parameter names are hidden, ParamContext is searched from the end
                        // for the first entry containing "单位". The segment after its first ']'
                        // becomes the unit, which is appended to the title in parentheses.
                        if (!table.IsShowParamName)
                        {
                            for (int i = col.ParamContext.Count-1; i >= 0 ; i--)
                            {
                                if (!col.ParamContext[i].Contains("单位"))
                                    continue;
                                string[] units = col.ParamContext[i].Split(']');
                                if (units.Length > 1)
                                    unit = units[1];
                                // The search stops at the first match from the end even when that
                                // entry has no ']', in which case the unit stays empty and the
                                // title is unchanged.
                                break;
                            }
                            if (!string.IsNullOrEmpty(unit))
                                header = header + "(" + unit + ")";
                        }
                        int startTop = rect.Y;
                        int paramterCount = col.ParamContext.Count;
                        // When the unit has been folded into the title, that entry is not drawn as
                        // its own line, so the line count used for centring drops by one.
                        if (!table.IsShowParamName && !string.IsNullOrEmpty(unit))
                            paramterCount--;
                        int paramterHeight = paramterCount * NewBroadTable.paramterHeight;
                        // Centres the block vertically. For example, 3 lines give 72 pixels, and
                        // in a 100-pixel header the block starts 14 pixels down. A block as tall
                        // as the header or taller starts at a fixed 6 pixels.
                        int paramterTop = paramterHeight < rect.Height ? (rect.Height - paramterHeight) / 2 : 6;
                        startTop += paramterTop;
                        // The first slot holds the title, indented by FontHelper.Padding and drawn
                        // in the bold variant of the font.
                        Rectangle paramterRect = new Rectangle(rect.X + FontHelper.Padding, startTop, col.Width, NewBroadTable.paramterHeight);
                        g.DrawString(header, FontHelper.GetCurrentFont(true), font_brush, paramterRect,
                                     FontHelper.GetStringFormat(FontHelper.Anthor.Left));
                        // Later lines step down 20 pixels, although the centring above assumed
                        // 24-pixel slots.
                        paramterRect.Y += 20;
                        // Number of 24-pixel slots that fit in the header height, for example 4
                        // when TempColumnHeight is 96. It is then capped by the number of entries,
                        // or by one less when the unit was folded into the title.
                        int maxCount = table.TempColumnHeight / NewBroadTable.paramterHeight;
                        if (table.IsShowParamName)
                        {
                            if (maxCount > col.ParamContext.Count)
                                maxCount = col.ParamContext.Count;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(unit))
                            {
                                if (maxCount > col.ParamContext.Count - 1)
                                    maxCount = col.ParamContext.Count - 1;
                            }
                            else
                            {
                                if (maxCount > col.ParamContext.Count)
                                    maxCount = col.ParamContext.Count;
                            }
                        }
                        // Lines come from ParamContext[1] onward because n = i + 1, so entry 0 is
                        // never drawn as a line. With 3 entries and a cap of 3, indices 1 and 2
                        // are drawn and n = 3 is skipped.
                        for (int i = 0; i < maxCount; i++)
                        {
                            int n = i + 1;
                            if (n >= col.ParamContext.Count)
                                continue;
                            string text = col.ParamContext[n];
                            // With names hidden, the unit entry is skipped because its value
                            // already appears in the title.
                            if (text.Contains("单位") && !table.IsShowParamName)
                                continue;
                            // With names hidden, each line keeps only the text after its first
                            // ']'.
                            if (!table.IsShowParamName)
                            {
                                string[] tempArrary = text.Split(']');
                                if (tempArrary.Length > 1)
                                    text = tempArrary[1];
                            }

                            isContainChinese = FontHelper.IsContainsCharacters(text);
                            g.DrawString(text, FontHelper.GetCurrentFont(false, isContainChinese), font_brush,
                                         paramterRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
                            paramterRect.Y += 20;
                        }

                        // Columns without an expand button end here. The return leaves the method,
                        // which is safe because nothing else is drawn after the block.
                        if (!col.IsHasExpandHideBtn)
                            return;
                        Rectangle expandButtonRect = new Rectangle(rect.Left + (rect.Width - table.EmTableStyle.Col_Expand_Image.Width) / 2,
                                                       rect.Bottom - 4 - table.EmTableStyle.Col_Expand_Image.Height, table.EmTableStyle.Col_Expand_Image.Width,
                                                       table.EmTableStyle.Col_Expand_Image.Height);
                        // A selected column shows the expand image, or the not-expand image when
                        // the table is expanded. An unselected column shows the click image in
                        // both states.
                        Image image2 = col.Selected ? table.EmTableStyle.Col_Expand_Image : table.EmTableStyle.Col_Expand_Click_Image;
                        if (table.IsExpand)
                            image2 = col.Selected ? table.EmTableStyle.Col_NotExpand_Image : table.EmTableStyle.Col_Expand_Click_Image;
                        g.DrawImage(image2, expandButtonRect);
                    }
                    else
                    {
                        // A column with an empty ParamContext falls back to the same centred title
                        // as a column without parameters.
                        Rectangle textRect = new Rectangle(rect.X, rect.Top + FontHelper.Padding - 4, rect.Width, rect.Height);
                        g.DrawString(col.Header, FontHelper.GetCurrentFont(true, isContainChinese), font_brush, textRect,
                                     FontHelper.GetStringFormat(FontHelper.Anthor.Center));
                    }
                }
                else
                {
                    Rectangle textRect = new Rectangle(rect.X,
                                                        rect.Top + FontHelper.Padding - 4, rect.Width, rect.Height);
                    g.DrawString(col.Header, FontHelper.GetCurrentFont(true, isContainChinese), font_brush, textRect,
                                 FontHelper.GetStringFormat(FontHelper.Anthor.Center));
                }
            }
            catch (Exception ex)
            {
                // The catch is per header, so DrawColumns carries on with the next column after
                // one fails.
                LogUtility.LogTableMessage("绘制列头：" + ex);
            }
        }

        /// <summary>
        /// 绘制行
        /// </summary>
        private void DrawRows(Graphics graphics)
        {
            // Painting is column-major: each column draws all of its visible cells from top to
            // bottom before the next column starts.
            for (int i = 0; i < table.Columns.Count; i++)
            {
                DrawRowCell(graphics, i);
            }
        }

        /// <summary>
        /// 画一列单元格
        /// </summary>
        /// <param name="g">要画在哪里</param>
        /// <param name="colIndex">要画的是第几列</param>
        private void DrawRowCell(Graphics g, int colIndex)
        {
            try
            {
                // Visible body height plus the scrolled offset, which is the deepest content pixel
                // in view. With Height 300, a 60-pixel header and 48 pixels scrolled, this gives
                // 288, so with RowHeight 24 the loop breaks once j + 1 exceeds 12.
                int visiableRegionHeight = Height - table.TempColumnHeight + vsMovingHeight;
                int treeDrawHeight = 0;
                CyviRa col = table.Columns[colIndex];

                // Drawing starts at the top of the body, shifted up by the scroll offset. Rows
                // that end up above the body are skipped further down.
                int top = Top + table.TempColumnHeight - vsMovingHeight;
                for (int j = 0; j < table.Rows.Count; j++)
                {
                    if (col.ColumnType == ColumnMode.BlockTreeColumn || col.ColumnType == ColumnMode.TreeColumn)
                    {
                        if (table.RowHeight * treeDrawHeight > visiableRegionHeight)
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (table.RowHeight * (j + 1) > visiableRegionHeight)
                        {
                            break;
                        }
                    }

                    // A hidden row is skipped without advancing top, so it takes no vertical
                    // space.
                    if (!table.Rows[j].Visible)
                        continue; //防止显示的行高和绘画的不一致

                    int currentTop = top;
                    EllaDex cell = null;
                    int count = table.Rows[j].CellList.Count;
                    if (colIndex < count)

                        cell = table.Rows[j].CellList[colIndex];
                    else
                    {
                        Thread.Sleep(1);
                        cell = table.Rows[j].CellList[colIndex];
                    }
                    // TextRect is recorded before the visibility checks, so the mouse hit tests
                    // see positions for scrolled-off rows as well.
                    Rectangle rect = new Rectangle(col.HeaderRect.Left, currentTop, col.Width, table.RowHeight);
                    cell.TextRect = rect;
                    // Rows whose top lies above the body still advance top by one row, so the
                    // first visible row lands at the body top. The loop stops once a row starts
                    // below Bottom.
                    if (currentTop < Top + table.TempColumnHeight)
                    {
                        top += table.RowHeight; //vsmove
                        continue;
                    }
                    else if (currentTop > Bottom)
                    {
                        break;
                    }
                    bool isSelectedRow = isShowSelectedRow && table.Rows[j].Selected;
                    if (isSelectedRow)
                        cell.BackgroundBursh = table.EmTableStyle.RowSelectedBackground;
                    else
                        cell.BackgroundBursh = j % 2 == 0 ? table.EmTableStyle.RowEvenBackground : table.EmTableStyle.RowOddBackground;
                    // A leading number column is filled with the row-header brushes instead of the
                    // cell's background brush.
                    if (colIndex == 0 && table.Columns[0].ColumnType == ColumnMode.NumberColumn)
                    {
                        Brush header_background_brush = isSelectedRow ? table.EmTableStyle.RowHeaderSelectedBackground : table.EmTableStyle.RowHeaderBackground;
                        if (header_background_brush != null)
                            g.FillRectangle(header_background_brush, rect);
                    }
                    else
                    {
                        if (cell.BackgroundBursh != null)
                            g.FillRectangle(cell.BackgroundBursh, rect);
                    }
                    // In a hidden column the background is painted but the border and content are
                    // not.
                    if (!col.Visible)
                    {
                        top += table.RowHeight;
                        continue;
                    }
                    // String columns are left-aligned and all other data types right-aligned.
                    // Data-filter mode forces left alignment.
                    FontHelper.Anthor anthor = col.DataType == DataType.String ? FontHelper.Anthor.Left : FontHelper.Anthor.Right;
                    if (table.IsDataFilter)
                        anthor = FontHelper.Anthor.Left;
                    // A bordered column draws its full rectangle. Otherwise, if the previous
                    // column is bordered, only a left edge is drawn so that column's right side
                    // appears.
                    if (col.IsDrawBorder)
                    {
                        g.DrawRectangle(table.EmTableStyle.BorderPen, rect);
                    }
                    else
                    {
                        if (colIndex > 0)
                        {
                            if (table.Columns[colIndex - 1].IsDrawBorder)
                                g.DrawLine(table.EmTableStyle.BorderPen, rect.Left, rect.Top, rect.Left, rect.Bottom);
                        }
                    }
                    SolidBrush font_brush = isSelectedRow ? table.EmTableStyle.RowSelectedFontBrush : table.EmTableStyle.RowFontBrush;
                    // For button columns a pressed cell takes precedence over a hovered one, and a
                    // selected row replaces either state's image with SelectedImage.
                    if (col.ColumnType == ColumnMode.ButtonColumn)
                    {
                        cell.IsParamterCell = col.IsParamterCol;
                        if (cell.IsMouseClickEdit)
                            cell.ButtonImage = isSelectedRow ? col.SelectedImage : col.ClickImage;
                        else if (cell.IsMouseHoverEdit)
                            cell.ButtonImage = isSelectedRow ? col.SelectedImage : col.HoverImage;
                        else
                            cell.ButtonImage = col.Image;
                    }
                    DrawCell(g, rect, cell, table.Columns[colIndex].ColumnType, anthor, font_brush, isSelectedRow,
                             col.IsExtraData);
                    top += table.RowHeight;
                }
            }
            catch (Exception ex)
            {
                // An exception ends only this column's cells. It is logged with its stack trace,
                // and DrawRows continues with the next column.
                LogUtility.LogTableMessage("DrawRow:" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// 绘制单元格
        /// </summary>
        /// <param name="g">画在哪里</param>
        /// <param name="rect">在哪个区域</param>
        /// <param name="cell">要画的是哪个单元格</param>
        /// <param name="cMode">单元格类型</param>
        private void DrawCell(Graphics g, Rectangle rect, EllaDex cell, ColumnMode cMode,
            FontHelper.Anthor anthor, SolidBrush fontBrush, bool isSelectedRow = false, bool isColExtraData = false)
        {
            // Computes a shared text rectangle, then draws according to the column mode. Some
            // modes write hit rectangles back onto the cell: ArrawRect for the sequence area and
            // tree expanders, CheckboxRect for buttons and tree check areas.
            try
            {
                bool isChinese = FontHelper.IsContainsCharacters(cell.CellValue);
                // Text for which FontHelper.IsContainsCharacters reports true is placed 2 pixels
                // lower than other text.
                int top = isChinese
                              ? (rect.Top + FontHelper.Padding - 3)
                              : (rect.Top + FontHelper.Padding - 5);
                // Only left-aligned text is indented by the padding. The width always loses one
                // padding.
                int left = anthor == FontHelper.Anthor.Left ? (rect.Left + FontHelper.Padding) : rect.Left;
                Rectangle textRect = new Rectangle(left, top, rect.Width - FontHelper.Padding, rect.Height);
                Font font = FontHelper.GetCurrentFont(false, isChinese);
                switch (cMode)
                {
                    //序列号列
                    case ColumnMode.NumberColumn:
                        // Number cells ignore the requested alignment and are centred in the full
                        // cell rectangle.
                        g.DrawString(cell.CellValue, font, fontBrush, rect,
                                     FontHelper.GetStringFormat(FontHelper.Anthor.Center));
                        break;
                    case ColumnMode.TextColumn:
                    case ColumnMode.ComboxColumn:
                    case ColumnMode.TextBoxColumn:
                        // A combo cell in a selected row gets an inset frame and a drop arrow 15
                        // pixels from the right edge. For unit cells the arrow is drawn only when
                        // the cell has a unit.
                        if (isSelectedRow && cMode == ColumnMode.ComboxColumn)
                        {
                            g.DrawRectangle(PenManager.Pen_114_114_114,
                                            new Rectangle(rect.Left + 1, rect.Top + 1, rect.Width - 2, rect.Height - 2));
                            Rectangle arrowRect =
                                new Rectangle(rect.Right - 15,
                                              rect.Top + (rect.Height - ImageIconManager.Combox_Normal_Image.Height) /
                                              2, ImageIconManager.Combox_Normal_Image.Width,
                                              ImageIconManager.Combox_Normal_Image.Height);
                            if (cell.IsUnitCell)
                            {
                                if (cell.IsHasUnit)
                                {
                                    g.DrawImage(
                                        cell.IsMouseDown
                                            ? ImageIconManager.Combox_Click_Image
                                            : ImageIconManager.Combox_Normal_Image, arrowRect);
                                }
                            }
                            else
                            {
                                g.DrawImage(
                                    cell.IsMouseDown
                                        ? ImageIconManager.Combox_Click_Image
                                        : ImageIconManager.Combox_Normal_Image, arrowRect);
                            }
                        }
                        string text = cell.CellValue;
                        // In data-filter mode the raw value is drawn and the case ends, without
                        // the sequence image, the "--" placeholder or the ellipsis check.
                        if (table.IsDataFilter)
                        {
                            g.DrawString(text, font, fontBrush, textRect, FontHelper.GetStringFormat(anthor));
                            break;
                        }
                        // ArrawRect is the leftmost paramterHeight pixels. When the image is
                        // showing, text starts 10 pixels before its right edge: with rect.Left
                        // 100, ArrawRect spans 100 to 124 and the text starts at 114.
                        if (cell.IsHasSequence)
                        {
                            cell.ArrawRect = new Rectangle(rect.Left,
                                rect.Top, paramterHeight, rect.Height);
                            if (cell.ButtonImage != null &&
                                (cell.IsMouseHoverEdit || cell.IsMouseClickEdit || cell.IsShowSequence))
                            {
                                textRect = new Rectangle(cell.ArrawRect.Right - 10, textRect.Top, textRect.Right - cell.ArrawRect.Right + 10, textRect.Height);
                                Rectangle sequenceRect = new Rectangle(rect.Left + (cell.ArrawRect.Width - cell.ButtonImage.Width) / 2,
                                                       rect.Top + (rect.Height - cell.ButtonImage.Height) / 2, cell.ButtonImage.Width,
                                                       cell.ButtonImage.Height);
                                g.DrawImage(cell.ButtonImage, sequenceRect);
                            }
                        }
                        // Empty values become "--" only in extra-data columns, and only when the
                        // table enables null defaults.
                        if (isColExtraData)
                            text = string.IsNullOrEmpty(cell.CellValue) && table.IsHasNullDefaultValue ? "--" : cell.CellValue;
                        else
                            text = cell.CellValue;
                        cell.IsShowEllipsis = FontManager.CurrentFont.MeasureString(text, font).Width > textRect.Width;
                        g.DrawString(text, FontHelper.GetCurrentFont(false, isChinese), fontBrush, textRect,
                                     FontHelper.GetStringFormat(anthor));
                        break;

                    case ColumnMode.ButtonColumn:
                        if (cell.ButtonImage != null)
                        {
                            // With no text the button is centred. With text it sits 4 pixels from
                            // the right edge. Its bounds are kept in CheckboxRect for hit tests.
                            int btnLeft = string.IsNullOrEmpty(cell.CellValue) ? rect.Left + (rect.Width - cell.ButtonImage.Width) / 2 :
                                rect.Right - cell.ButtonImage.Width - 4;
                            Rectangle btnRect =
                           new Rectangle(btnLeft,
                                        rect.Top + (rect.Height - cell.ButtonImage.Height) / 2 + 1,
                                       cell.ButtonImage.Width,
                                       cell.ButtonImage.Height);
                            cell.CheckboxRect = btnRect;
                            g.DrawImage(cell.ButtonImage, btnRect);
                        }

                        // Text is drawn only when the cell has a value.
                        if (!string.IsNullOrEmpty(cell.CellValue))
                        {
                            text = string.IsNullOrEmpty(cell.CellValue) && table.IsHasNullDefaultValue ? "--" : cell.CellValue;
                            g.DrawString(text, font, fontBrush, textRect, FontHelper.GetStringFormat(anthor));
                        }
                        break;
                    // Check-box columns paint nothing beyond the background and border drawn by
                    // DrawRowCell.
                    case ColumnMode.CheckBoxColumn:
                        break;
                    //块状树列
                    case ColumnMode.BlockTreeColumn:
                        // Block-tree cells draw the expand or collapse icon at the left edge only
                        // for nodes with children. Hot icons are used in selected rows.
                        isChinese = FontHelper.IsContainsCharacters(cell.TreeNode.Text);
                        int imageWidth = ImageIconManager.Tree_Expand_Image.Width;
                        int imageHeight = ImageIconManager.Tree_Expand_Image.Height;
                        if (cell.TreeNode.HasChild)
                        {
                            Rectangle nodeExpandRect = new Rectangle(rect.X, rect.Y + (rect.Height - imageHeight) / 2, imageWidth, imageHeight);
                            if (isSelectedRow)
                                g.DrawImage(cell.IsExpand ? ImageIconManager.Tree_ExpandHot_Image : ImageIconManager.Tree_CollapseHot_Image, nodeExpandRect);
                            else
                                g.DrawImage(cell.IsExpand ? ImageIconManager.Tree_Expand_Image : ImageIconManager.Tree_Collapse_Image, nodeExpandRect);
                        }
                        string name = string.IsNullOrEmpty(cell.CellValue) && table.IsHasNullDefaultValue ? "--" : cell.TreeNode.Text;
                        // The name is indented by one icon width per level: with 16-pixel icons
                        // and Level 2, it starts 32 pixels in. The "--" test looks at CellValue
                        // even though TreeNode.Text is what is drawn.
                        int nameLeft = rect.X + imageWidth * cell.Level;
                        int nameWidth = rect.Width - imageWidth * cell.Level;
                        Rectangle nameRect = new Rectangle(nameLeft, top, nameWidth, rect.Height);
                        g.DrawString(name,
                                     font, fontBrush, nameRect,
                                     FontHelper.GetStringFormat(anthor));
                        break;
                    case ColumnMode.TreeColumn:
                        isChinese = FontHelper.IsContainsCharacters(cell.CellValue);
                        int expandImageWidth = ImageIconManager.Tree_Expand_Image.Width;
                        int expandImageHeight = ImageIconManager.Tree_Expand_Image.Height;
                        int contentLeft = rect.X;
                        Rectangle expandRect = new Rectangle(contentLeft,
                            rect.Y + (rect.Height - expandImageHeight) / 2, expandImageWidth, expandImageHeight);
                        // Only parent cells draw the expander and store it in ArrawRect. Their
                        // content then starts at the icon's right edge.
                        if (cell.IsHasChild)
                        {
                            contentLeft = expandRect.Right;
                            cell.ArrawRect = expandRect;
                            if (isSelectedRow)
                                g.DrawImage(cell.IsExpand ? ImageIconManager.Tree_ExpandHot_Image : ImageIconManager.Tree_CollapseHot_Image, expandRect);
                            else
                                g.DrawImage(cell.IsExpand ? ImageIconManager.Tree_Expand_Image : ImageIconManager.Tree_Collapse_Image, expandRect);
                        }
                        // With 16-pixel icons at Level 1, a parent's check area starts at X + 32
                        // and a leaf's at X + 27. The check image is not drawn here; only its
                        // rectangle is stored, and the text starts at its right edge.
                        int checkLeft = cell.IsHasChild ? contentLeft + expandImageWidth * cell.Level : contentLeft + expandImageWidth * (cell.Level + 1) - 5;
                        Rectangle checkRect = new Rectangle(checkLeft,
                            rect.Top, ImageIconManager.CheckBox_Image.Width, rect.Height);
                        cell.CheckboxRect = checkRect;
                        int textWidth = rect.Right - checkRect.Right;
                        Rectangle nodeTextRect = new Rectangle(checkRect.Right, top, textWidth, rect.Height);

                        string nodeText = string.IsNullOrEmpty(cell.CellValue) && table.IsHasNullDefaultValue ? "--" : cell.CellValue;
                        g.DrawString(nodeText, font, fontBrush, nodeTextRect,
                         FontHelper.GetStringFormat(FontHelper.Anthor.Left));
                        break;
                    case ColumnMode.MoreButtonColumn:
                        // The edit icon sits left of centre and the delete icon right of centre. A
                        // hover check runs after the click check, so hover wins when both flags
                        // are set.
                        Image editImage = isSelectedRow
                                             ? ImageIconManager.Tree_Edit_Nomal_Image
                                             : ImageIconManager.Tree_Edit_Focus_Image;
                        if (cell.IsMouseClickEdit)
                            editImage = ImageIconManager.Tree_Edit_Clicked_Image;
                        if (cell.IsMouseHoverEdit)
                            editImage = ImageIconManager.Tree_Edit_Focus_Image;
                        Rectangle editRect =
                            new Rectangle(rect.Left + rect.Width / 2 - editImage.Width - 4,
                                          rect.Top + (rect.Height - editImage.Height) / 2,
                                          editImage.Width,
                                          editImage.Height);
                        g.DrawImage(editImage, editRect);

                        Image deleteImage = isSelectedRow
                                                ? ImageIconManager.Tree_Delete_Nomal_Image
                                                : ImageIconManager.Tree_Delete_Focus_Image;
                        if (cell.IsMouseClickDelete)
                            deleteImage = ImageIconManager.Tree_Delete_Clicked_Image;
                        if (cell.IsMouseHoveDelte)
                            deleteImage = ImageIconManager.Tree_Delete_Focus_Image;
                        Rectangle deleteRect =
                            new Rectangle(rect.Left + rect.Width / 2 + 6,
                                          rect.Top + (rect.Height - deleteImage.Height) / 2,
                                          deleteImage.Width,
                                          deleteImage.Height);
                        g.DrawImage(deleteImage, deleteRect);
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("绘制单元格：" + ex);
            }
        }
        #endregion
        /// <summary>
        /// 设置容器的位置
        /// </summary>
        public void Update()
        {
            // Recomputes the scroll range and then requests a repaint. Call it after the row count
            // or sizes in DataSource change.
            SetVscrollBar();
            Refresh();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void Refresh()
        {
            // Invalidates the whole control. Painting happens later through DrawBackground.
            InvalidateRegion(this);
        }

        /// <summary>
        /// 设置垂直滚动条的整体范围
        /// </summary>
        private void SetVscrollBar()
        {
            // With no rows the bar is hidden and the scroll offset resets, so the next rows are
            // drawn from the top.
            if (table.Rows.Count == 0)
            {
                vScrollBar.Visible = false;
                vsMovingHeight = 0;
                return;
            }

            int visibleHeight = Height - table.TempColumnHeight;
            int needshowHeight = table.Rows.Count * table.RowHeight;
            bool oldvisible = vScrollBar.Visible;

            // The bar shows only when the rows need more height than the body. With Height 300, a
            // 60-pixel header, RowHeight 24 and 15 rows, 240 < 360, so it shows with a page of 10
            // of 15 rows.
            vScrollBar.Visible = visibleHeight < needshowHeight;
            int sheight = visibleHeight / table.RowHeight;
            vScrollBar.SetScrollData(sheight, table.Rows.Count);
            // Only a change from hidden to visible resizes the bar and resets it to the top. If it
            // was already visible, the current position and offset are kept.
            if (oldvisible || !vScrollBar.Visible)
                return;
            SetVscrollBarClient();
            vScrollBar.SetPostion(0);
            vsMovingHeight = 0;
        }

        /// <summary>
        /// 左单击的时候固定焦点
        /// </summary>
        /// <param name="mousePoint">鼠标所在位置</param>
        private void FixCell(Point mousePoint)
        {
            // Clears the previous press, then picks the first column whose header x-range contains
            // the point, with both edges inclusive. It then picks the first row whose cell
            // TextRect contains the point, and writes both choices to the table.
            if (clickEllaDex != null && clickEllaDex.IsMouseClickEdit)
                clickEllaDex.IsMouseClickEdit = false;
            selectedColumnIndex = -1;
            selectedRowIndex = -1;
            for (int i = 0; i < table.Columns.Count; i++)
            {
                CyviRa col = table.Columns[i];
                if (mousePoint.X < col.HeaderRect.Left || mousePoint.X > col.HeaderRect.Right)
                    continue;
                selectedColumnIndex = i;
                break;
            }
            table.SelectedColumn = selectedColumnIndex < 0 ? null : table.Columns[selectedColumnIndex];
            if (selectedColumnIndex < 0)
                return;
            for (int i = 0; i < table.Rows.Count; i++)
            {
                // Every row is tested, including rows outside the view, using the TextRect values
                // from the last paint.
                EllaDex cell = table.Rows[i].CellList[selectedColumnIndex];
                if (!cell.TextRect.Contains(mousePoint))
                    continue;
                selectedRowIndex = i;
                cell.IsMouseClickEdit = true;
                clickEllaDex = cell;
                break;
            }
            table.SelectedRow = selectedRowIndex < 0 ? null : table.Rows[selectedRowIndex];
        }

        #region 鼠标操作系列函数
        /// <summary>
        /// 鼠标滚轮事件，滚动滚动条
        /// </summary>
        public override bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            // Subscribers get the event before the base handler, and the return value comes from
            // the base handler.
            if (MouseWheel != null)
                MouseWheel(sender, e);
            return base.OnMouseWheel(sender, e);
        }

        /// <summary>
        /// 鼠标点击事件
        /// </summary>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            // The event is raised after the repaint request, with -1 for a column or row that was
            // not hit.
            base.OnMouseDown(sender, e);
            FixCell(e.Location);
            InvalidateRegion(this);
            if (SelectedCellChanged != null)
                SelectedCellChanged(selectedColumnIndex, selectedRowIndex, e.Location);
        }

        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            // Releasing the mouse clears only the pressed state set in FixCell. Hover state is
            // left alone.
            if (clickEllaDex == null || !clickEllaDex.IsMouseClickEdit)
                return;
            clickEllaDex.IsMouseClickEdit = false;
            InvalidateRegion(this);
        }

        /// <summary>
        /// 鼠标移动时候，定焦的刷新
        /// </summary>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Clears the last hovered cell, then marks the first matching cell in each column
            // whose x-range contains the pointer. A repaint is requested only when a cell was
            // found.
            base.OnMouseMove(sender, e);
            bool hasRefresh = false;
            if (hoverEllaDex != null)
                hoverEllaDex.IsMouseHoverEdit = false;
            for (int i = 0; i < table.Columns.Count; i++)
            {
                CyviRa col = table.Columns[i];
                col.IsMouseHover = false;
                if (e.X > col.HeaderRect.Right || e.X < col.HeaderRect.Left)
                    continue;
                foreach (GarmeRia row in table.Rows)
                {
                    if (!row.CellList[i].TextRect.Contains(e.Location))
                        continue;
                    hasRefresh = true;
                    row.CellList[i].IsMouseHoverEdit = true;
                    hoverEllaDex = row.CellList[i];
                    break;
                }
            }
            if (hasRefresh)
                InvalidateRegion(this);
        }

        /// <summary>
        /// 鼠标离开时候，清除上一次的定焦状态
        /// </summary>
        public override void OnMouseLeave(MouseEventArgs e)
        {
            // Clears both hover and press state when the pointer leaves, and repaints only if
            // either one was set.
            try
            {
                bool isrefresh = false;
                if (hoverEllaDex != null && hoverEllaDex.IsMouseHoverEdit)
                {
                    isrefresh = true;
                    hoverEllaDex.IsMouseHoverEdit = false;
                }
                if (clickEllaDex != null && clickEllaDex.IsMouseClickEdit)
                {
                    isrefresh = true;
                    clickEllaDex.IsMouseClickEdit = false;
                }
                if (!isrefresh)
                    return;
                InvalidateRegion(this);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("NewBroadTable-OnMouseLeave " + ex.Message + ex.StackTrace);
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// The range is recomputed before the bar is resized, because SetVscrollBarClient does
        /// nothing while the bar is hidden.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            SetVscrollBar();
            SetVscrollBarClient();
            InvalidateRegion(this);
        }


        /// <summary>
        /// Unhooks the scroll bar handlers, then drops all subscribers and the table reference.
        /// Removal works with new delegate instances because delegates for the same method and
        /// target compare equal.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (vScrollBar != null)
            {
                vScrollBar.PositionChanged -= new VScrollBar.PositionChangedHandle(vScrollBar_PositionChanged);
                vScrollBar.VscrollBarMouseDown -= new VScrollBar.VscrollBarMouseDownHandler(vScrollBar_VscrollBarMouseDown);
            }
            this.SelectedCellChanged = null;
            this.MouseWheel = null;
            this.VscrollBarMouseDown = null;
            this.table = null;
        }

        /// <summary>
        /// 设置滚动条的大小
        /// </summary>
        private void SetVscrollBarClient()
        {
            // Does nothing while the bar is hidden or the table forbids it. Otherwise the bar runs
            // down the right edge below the header, one pixel shorter when a border is drawn.
            if (vScrollBar == null || !vScrollBar.Visible||table.IsForbiddenVScrollBar)
                return;
            int height = Height;
            if (table.IsDrawBoder)
                height -= 1;
            vScrollBar.ClientRectangle = new Rectangle(Right - DPIHelper.Instance.ScrollBarSize,//保证鼠标在滚动条上
                Top + table.TempColumnHeight + 1, DPIHelper.Instance.ScrollBarSize, height - table.TempColumnHeight);
        }
    }
}
