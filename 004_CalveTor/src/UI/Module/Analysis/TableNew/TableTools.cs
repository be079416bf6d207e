/*
 * Computes column widths and heights for a custom-drawn table and paints its cells, column
 * headers, sort arrows and checkboxes onto a GDI+ Graphics. The width and height helpers feed
 * layout. DrawCell switches on the column's ColumnMode and hands the border, date, more-button and
 * checkbox cases to the specialised routines further down. Several paint methods write geometry
 * back onto the cell or column (ArrawRect, PortRect, CheckboxRect, ImageRectDict, IsShowEllipsis,
 * UnitString), so code that reads those values afterwards sees the layout of the most recent
 * paint. Parameter strings are split on ']' and the text after the first bracket is used as the
 * value. An entry containing "单位" supplies the unit that is shown in parentheses after the header.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CalveTor.Data.DataCore;
using System.Windows.Forms;
using CalveTor.Data.Define;
using System.Drawing;
using EmCore.Utils;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.TableNew;
using Anthor = CalveTor.UI.Module.Analysis.Table.FontHelper.Anthor;

namespace CalveTor.UI.Module.Analysis.TableNew
{
    /// <summary>
    /// Holds only static methods and declares no fields, so it keeps no state between paints; every
    /// input arrives as an argument.
    /// </summary>
    public class TableTools
    {
        /// <summary>
        /// 计算列宽
        /// </summary>
        public static int CalculationColumnWidth(string header, List<string> paramTextList, bool isHideParamter, bool isShowParamName)
        {
            // maxWidth is the upper cap from FontHelper. defaultWidth is 120 scaled for DPI and
            // acts as the floor; the later comment says it keeps the sort arrow visible.
            int maxWidth = FontHelper.GetTenWidth();
            int defaultWidth = DPIHelper.Instance.GetDPIValue(120);
            // With parameters hidden, the width comes from the bold header alone and is clamped
            // between defaultWidth and maxWidth.
            if (isHideParamter)
            {
                SizeF nameSize = FontHelper.GetMessString(true, header);//业绩预告表头
                // A measurement above maxWidth is replaced by maxWidth without DPI scaling;
                // otherwise the measured width is DPI-scaled. For example, a header measuring 90
                // gives GetDPIValue(90), which is then raised to GetDPIValue(120) if it is
                // smaller.
                int wn = nameSize.Width > maxWidth ? maxWidth : DPIHelper.Instance.GetDPIValue((int)nameSize.Width);
                if (wn < defaultWidth)
                    wn = defaultWidth;
                return wn;
            }
            else
            {
                // With no parameter lines, the result is the bold header width plus 40, DPI-scaled
                // and capped at maxWidth. This path applies no defaultWidth floor.
                if (paramTextList == null || paramTextList.Count == 0)
                {
                    SizeF nameSize = FontHelper.GetMessString(true, header);
                    int w = DPIHelper.Instance.GetDPIValue((int)nameSize.Width + 40);
                    return w > maxWidth ? maxWidth : w;
                }
                else
                {
                    // wStart holds the widest parameter line seen so far and is capped at maxWidth
                    // after every entry.
                    float wStart = 0;
                    //记录参数单位
                    string paramUnit = "";
                    //处理计算指标的宽度
                    foreach (string s in paramTextList)
                    {
                        string str = s;
                        // An entry equal to the header is skipped here because the header is
                        // measured separately in bold below.
                        if (header == str)
                            continue;
                        //单位
                        if (!isShowParamName)
                        {
                            // When parameter names are hidden, a unit entry is not measured as a
                            // line; only its text after ']' is kept for the header suffix. The
                            // loop does not break, so the last unit entry in the list wins.
                            if (str.Contains("单位"))
                            {
                                string[] stra = str.Split(']');
                                if (stra.Length > 1)
                                    paramUnit = stra[1];
                                continue;
                            }
                            //去掉参数前缀 不显示参数名字
                            string[] parr = str.Split(']');
                            // Strips the bracketed prefix. For "[a]b" this gives "b", and for
                            // "[a]b]c" it gives only "b". An entry without ']' is left as is.
                            if (parr.Length > 1)
                                str = parr[1];
                        }
                        // Parameter lines are measured in the non-bold font, so their widths enter
                        // wStart without DPI scaling.
                        SizeF wSize = FontHelper.GetMessString(false, s);
                        if (wStart < wSize.Width)
                            wStart = wSize.Width;
                        if (wStart > maxWidth)
                            wStart = maxWidth;
                    }
                    //保证指标排序不变形
                    SizeF size = FontHelper.GetMessString(true, header + "(" + paramUnit + ")");
                    // The header width replaces the parameter width only when it is larger, and it
                    // is either capped at maxWidth or DPI-scaled.
                    if (wStart < size.Width)
                        wStart = size.Width > maxWidth ? maxWidth : DPIHelper.Instance.GetDPIValue((int)size.Width);
                    //默认列宽 保证排序箭头宽度可见
                    if (wStart < defaultWidth)
                        wStart = defaultWidth;
                    // The float width is truncated to int; any fractional pixel is dropped.
                    return (int)wStart;
                }
            }
        }

        /// <summary>
        /// 自定义计算指标列宽
        /// </summary>
        public static int CalculationIndicatorNameWidth(string header, List<string> paramTextList, bool isHideParamter, bool isShowParamName)
        {
            //最大宽度
            int maxWidth = DPIHelper.Instance.GetDPIValue(120);
            //最小宽度
            int minWidth = DPIHelper.Instance.GetDPIValue(60);
            // The final width is clamped to the range GetDPIValue(60)..GetDPIValue(120). The
            // maximum is applied first and then the minimum.
            int wn = 0;
            if (isHideParamter)
            {
                // In hidden-parameter mode only the bold header is measured and DPI-scaled.
                SizeF nameSize = FontHelper.GetMessString(true, header);//业绩预告表头
                wn = DPIHelper.Instance.GetDPIValue((int)nameSize.Width);
            }
            else
            {
                // paramUnit stays empty unless a unit entry is found, and then no parentheses are
                // added.
                string paramUnit = "";
                //处理计算指标的宽度
                if (paramTextList != null)
                {
                    foreach (string s in paramTextList)
                    {
                        string str = s;
                        // The loop stops at the first unit entry, so only that unit is used. When
                        // parameter names are shown, every entry is skipped and no unit is added.
                        if (header == str || isShowParamName || !str.Contains("单位"))
                            continue;
                        string[] stra = str.Split(']');
                        if (stra.Length > 1)
                            paramUnit = stra[1];
                        break;
                    }
                }
                // Unlike CalculationColumnWidth, an empty unit adds no "()" to the measured text.
                string showStr = string.IsNullOrEmpty(paramUnit) ? header : header + "(" + paramUnit + ")";
                SizeF size = FontHelper.GetMessString(true, showStr);
                wn = DPIHelper.Instance.GetDPIValue((int)size.Width);
            }
            //首要条件--最大列宽
            if (wn > maxWidth)
                wn = maxWidth;
            //保证比
            if (wn < minWidth)
                wn = minWidth;
            // Example: a header measuring 200 gives GetDPIValue(200), which is capped to
            // GetDPIValue(120). A header measuring 30 is raised to GetDPIValue(60).
            return wn;
        }

        /// <summary>
        /// 计算列高
        /// </summary>
        public static int CalculationColumnHeight(string header, List<string> paramTextList)
        {
            // Each parameter line is given 21 units of height. An empty or null list gets 63,
            // which equals three lines. Example: four entries give GetDPIValue(84).
            if (paramTextList == null || paramTextList.Count == 0)
                return DPIHelper.Instance.GetDPIValue(63);
            else
                return DPIHelper.Instance.GetDPIValue(paramTextList.Count * 21);
        }

        /// <summary>
        /// 绘制单元格
        /// </summary>
        public static void DrawCell(Graphics g, TableStyle style, TableProperty property, Rectangle rect, EllaDex cell, CyviRa col, Anthor anthor,
            SolidBrush fontBrush, bool isSelectedRow = false, bool isColExtraData = false, int vsWidth = 0, bool isMouseOnRowHasBackground = false, int scrollBarWidth = 0)
        {
            // Any exception during painting is logged with its stack trace and swallowed, so it
            // never reaches the caller. The cell may be left partly drawn.
            try
            {
                // Sum cells are not painted by this method at all.
                if (cell.IsSum)
                    return;
                //判断值是否包含了小数点"."
                bool isContains = false;
                // String and Datetime columns never take the character check. For other columns
                // the result of IsContainsCharacters selects the font variant and a vertical
                // offset of Padding-3.
                if (col.DataType == DataType.String || col.DataType == DataType.Datetime)
                    isContains = false;
                else
                    isContains = FontHelper.IsContainsCharacters(cell.CellValue);
                int top = isContains ? rect.Top + FontHelper.Padding - 3 : rect.Top;
                // r is the working text rectangle. Right-anchored text is moved 3px left and
                // widened by 1px; every other anchor is inset 2px from the left.
                int left = anthor == Anthor.Right ? rect.Left - 3 : rect.Left + 2;
                int width = anthor == Anthor.Right ? rect.Width + 1 : rect.Width - 2;
                Rectangle r = new Rectangle(left, top, width, rect.Height);
                Font fn = FontHelper.GetCurrentFont(false, isContains, false);//当前字体
                ColumnMode type = col.ColumnType;
                //比如报表数据 说明之类的是进行汉字居中的  列表数据 加的进行左右padding
                switch (type)
                {
                    // Number columns draw the value centred in the full rect and ignore both r and
                    // the anchor argument.
                    case ColumnMode.NumberColumn: g.DrawString(cell.CellValue, fn, fontBrush, rect, FontHelper.GetStringFormat(Anthor.Center)); break;
                    case ColumnMode.TextColumn:
                    case ColumnMode.ComboxColumn:
                    case ColumnMode.TextBoxColumn:
                        {
                            // The combo outline and arrow are drawn only on the selected row. The
                            // arrow sits 15px from the right edge and is vertically centred, and
                            // the click image is used while the mouse is down.
                            if (isSelectedRow && type == ColumnMode.ComboxColumn)
                            {
                                g.DrawRectangle(PenManager.Pen_114_114_114, new Rectangle(rect.Left + 1, rect.Top + 1, rect.Width - 2, rect.Height - 2));
                                Rectangle pRect = new Rectangle(rect.Right - 15, rect.Top + (rect.Height - ImageIconManager.Combox_Normal_Image.Height) / 2, ImageIconManager.Combox_Normal_Image.Width, ImageIconManager.Combox_Normal_Image.Height);
                                // A unit cell shows the arrow only when it actually has a unit.
                                // Non-unit combo cells always show it.
                                if (cell.IsUnitCell)
                                {
                                    if (cell.IsHasUnit)
                                    {
                                        g.DrawImage(cell.IsMouseDown ? ImageIconManager.Combox_Click_Image : ImageIconManager.Combox_Normal_Image, pRect);
                                    }
                                }
                                else
                                {
                                    g.DrawImage(cell.IsMouseDown ? ImageIconManager.Combox_Click_Image : ImageIconManager.Combox_Normal_Image, pRect);
                                }
                            }
                            string cellValue = cell.CellValue;
                            // Sequence columns reserve a 24px strip at the left as ArrawRect. When
                            // the button is visible, the text starts 10px before the strip's right
                            // edge. With rect.Left 100, ArrawRect ends at 124 and r starts at 114.
                            if (col.IsHasSequence)
                            {
                                cell.ArrawRect = new Rectangle(rect.Left, rect.Top, 24, rect.Height);
                                if (cell.ButtonImage != null && (cell.IsMouseHoverEdit || cell.IsMouseClickEdit || cell.IsShowSequence))
                                {
                                    r = new Rectangle(cell.ArrawRect.Right - 10, r.Top, r.Right - cell.ArrawRect.Right + 10, r.Height);
                                    // The sequence button image is centred inside the 24px strip
                                    // and vertically within the row.
                                    Rectangle rect1 = new Rectangle(rect.Left + (cell.ArrawRect.Width - cell.ButtonImage.Width) / 2, rect.Top + (rect.Height - cell.ButtonImage.Height) / 2, cell.ButtonImage.Width, cell.ButtonImage.Height);
                                    g.DrawImage(cell.ButtonImage, rect1);
                                }
                            }
                            // The "--" placeholder appears only in extra-data columns whose value
                            // is empty, and only when the table property enables null defaults.
                            if (isColExtraData)
                                cellValue = string.IsNullOrEmpty(cell.CellValue) && property.IsHasNullDefaultValue ? "--" : cell.CellValue;
                            else
                                cellValue = cell.CellValue;
                            SizeF cs = FontManager.CurrentFont.MeasureString(cellValue, fn);
                            // IsShowEllipsis is set when the measured text is wider or taller than
                            // r, and it is stored on the cell for later use.
                            cell.IsShowEllipsis = cs.Width > r.Width || cs.Height > r.Height;
                            // On the selected row, a cell with a QuoteBackground switches to the
                            // style's row font brush.
                            SolidBrush br = isSelectedRow && cell.QuoteBackground != null ? style.RowFontBrush : fontBrush;
                            g.DrawString(cellValue, FontHelper.GetCurrentFont(cell.IsFontBold, isContains, false), br, r, FontHelper.GetStringFormat(anthor));
                            // For block-port cells, ArrawRect is reset to the left 24px strip
                            // while the port icon is drawn at the right edge. The icon's bounds
                            // are saved as PortRect.
                            if (cell.IsHasBlockPort)
                            {
                                cell.ArrawRect = new Rectangle(rect.Left, rect.Top, 24, rect.Height);
                                if (cell.ButtonImage != null && (cell.IsMouseHoverEdit || cell.IsMouseClickEdit || cell.IsShowBlockPort))
                                {
                                    r = new Rectangle(cell.ArrawRect.Right - 10, r.Top, r.Right - cell.ArrawRect.Right + 10, r.Height);
                                    // The icon's x is rect.Right - w - (24 - w)/2, which centres
                                    // it in a 24px strip at the right edge. With w = 16 this gives
                                    // rect.Right - 20.
                                    Rectangle rect1 = new Rectangle(rect.Right - cell.ButtonImage.Width - (cell.ArrawRect.Width - cell.ButtonImage.Width) / 2, rect.Top + (rect.Height - cell.ButtonImage.Height) / 2, cell.ButtonImage.Width, cell.ButtonImage.Height);
                                    cell.PortRect = rect1;
                                    g.DrawImage(cell.ButtonImage, rect1);
                                }
                            }
                            // A locked cell with a custom image gets that image centred both ways
                            // over the text.
                            if (cell.IsLock && cell.CustomerImage != null)
                            {
                                Rectangle customerRect = new Rectangle((rect.Right + rect.Left) / 2 - cell.CustomerImage.Width / 2, rect.Top + (rect.Height - cell.CustomerImage.Height) / 2, cell.CustomerImage.Width, cell.CustomerImage.Height);
                                g.DrawImage(cell.CustomerImage, customerRect);
                            }
                        }
                        break;
                    // Forbidden button cells draw nothing.
                    case ColumnMode.ButtonColumn:
                        {
                            if (cell.IsForbid)
                                return;
                            // isVaildCell is true when the value is empty. In that case the image
                            // is centred and no text is drawn; otherwise the image is
                            // right-aligned with a 4px margin and the text is drawn in r.
                            bool isVaildCell = string.IsNullOrEmpty(cell.CellValue);
                            if (cell.ButtonImage != null)
                            {
                                int left2 = rect.Right - cell.ButtonImage.Width - 4;
                                if (isVaildCell)
                                    left2 = rect.Left + (rect.Width - cell.ButtonImage.Width) / 2;
                                Rectangle r2 = new Rectangle(left2, rect.Top + (rect.Height - cell.ButtonImage.Height) / 2 + 1, cell.ButtonImage.Width, cell.ButtonImage.Height);
                                // The image bounds are stored in CheckboxRect, so the cell carries
                                // its button position after painting.
                                cell.CheckboxRect = r2;
                                g.DrawImage(cell.ButtonImage, r2);
                            }
                            if (!isVaildCell)
                            {
                                string CS = string.IsNullOrEmpty(cell.CellValue) && property.IsHasNullDefaultValue ? "--" : cell.CellValue;
                                SizeF cs = FontManager.CurrentFont.MeasureString(CS, fn);
                                cell.IsShowEllipsis = cs.Width > r.Width || cs.Height > r.Height;
                                g.DrawString(CS, fn, fontBrush, r, FontHelper.GetStringFormat(anthor));
                            }
                        }
                        break;
                    case ColumnMode.CheckBoxColumn:
                        // A checkbox column centres the box in the full cell and takes its hover
                        // state from cell.IsMouseHover.
                        DrawCheckBox(g, style, rect, cell.IsChecked, cell.IsHalfCheck, cell.IsMouseHover);
                        break;
                    // Without a Tree_Expand_Image in the style, tree cells draw nothing, not even
                    // text.
                    case ColumnMode.TreeColumn:
                        {
                            if (style.Tree_Expand_Image != null)
                            {
                                bool isHasChild = cell.IsHasChild;
                                bool isExpand = cell.IsExpand;
                                // Indentation is one DPI-scaled image width per level below the
                                // first. Level 3 with imageWidth 16 gives X+32.
                                int level = cell.Level - 1;
                                int imageWidth = DPIHelper.Instance.GetDPIValue(style.Tree_Expand_Image.Width);
                                int imageHeight = DPIHelper.Instance.GetDPIValue(style.Tree_Expand_Image.Height);
                                int left2 = rect.X + imageWidth * level;
                                if (level > 0)
                                {
                                    //多选框
                                    if (col.ShowCheckedBox && style.CheckBoxImage != null)
                                    {
                                        // With checkboxes shown, each level adds a further
                                        // (checkbox width + imageWidth/2)/2. With a box 14 wide,
                                        // this is (14+8)/2*2 = 22, giving X+54 at level 3.
                                        left2 += (style.CheckBoxImage.Width + imageWidth / 2) / 2 * level;
                                    }
                                }
                                // An empty value overrides the indent and centres the arrow box
                                // horizontally.
                                if (string.IsNullOrEmpty(cell.CellValue))
                                    left2 = rect.X + (rect.Width - imageWidth) / 2;
                                Rectangle r2 = new Rectangle(left2 + cell.ArrowPadding, rect.Y + (rect.Height - imageHeight) / 2, imageWidth, imageHeight);
                                // The arrow is drawn, and ArrawRect is updated, only for nodes
                                // with children or catalog nodes. Leaf cells keep whatever
                                // ArrawRect they already held.
                                if (isHasChild || cell.IsCatalog)
                                {
                                    cell.ArrawRect = r2;
                                    Image img = isExpand ? style.Tree_Expand_Hover_Image : style.Tree_Collapse_Hover_Image;
                                    // The selected row uses the hover variants of the expand and
                                    // collapse images. Each image is null-checked before it is
                                    // drawn.
                                    if (isSelectedRow)
                                    {
                                        if (img != null) g.DrawImage(img, r2);
                                    }
                                    else
                                    {
                                        img = isExpand ? style.Tree_Expand_Image : style.Tree_Collapse_Image;
                                        if (img != null) g.DrawImage(img, r2);
                                    }
                                }
                                // The text's left edge starts at the arrow box's right edge even
                                // when no arrow was drawn, so leaves stay aligned with their
                                // siblings.
                                int left3 = r2.Right;
                                //左右字符间隔
                                int padding = left3;
                                //多选框
                                if (col.ShowCheckedBox && style.CheckBoxImage != null)
                                {
                                    // In per-cell mode the checkbox appears only where the cell
                                    // allows it. Hidden cells get an empty CheckboxRect, which
                                    // clears any earlier bounds.
                                    if (property.IsCustomerShowCheckedBox)
                                    {
                                        if (cell.IsShowCheckedBox)
                                        {
                                            Rectangle r3 = new Rectangle(left3 + cell.CheckBoxPadding, rect.Top, style.CheckBoxImage.Width, rect.Height);
                                            cell.CheckboxRect = r3;
                                            padding = r3.Right + cell.StringPadding;
                                            DrawCheckBox(g, style, r3, cell.IsChecked, cell.IsHalfCheck, cell.IsMouseHoverEdit, cell.IsForbid);
                                        }
                                        else
                                        {
                                            cell.CheckboxRect = new Rectangle();
                                        }
                                    }
                                    else
                                    {
                                        // Without per-cell control every tree cell gets a
                                        // checkbox, drawn without a hover state. The text then
                                        // starts StringPadding past the box.
                                        Rectangle r3 = new Rectangle(left3 + cell.CheckBoxPadding, rect.Top, style.CheckBoxImage.Width, rect.Height);
                                        cell.CheckboxRect = r3;
                                        padding = r3.Right + cell.StringPadding;
                                        DrawCheckBox(g, style, r3, cell.IsChecked, cell.IsHalfCheck, false, cell.IsForbid);
                                    }
                                }
                                // pRect is the text area from padding to the cell's right edge,
                                // and it uses the shifted top computed at the start.
                                int w = rect.Right - padding;
                                Rectangle pRect = new Rectangle(padding, top, w, rect.Height);
                                // A visible block-port icon is right-aligned with a 4px margin and
                                // stored as PortRect. The text width shrinks by the icon's width.
                                if (cell.IsHasBlockPort && cell.ButtonImage != null && (cell.IsMouseHoverEdit || cell.IsMouseClickEdit || cell.IsShowBlockPort))
                                {
                                    Rectangle r3 = new Rectangle(rect.Right - cell.ButtonImage.Width - 4, rect.Top + (rect.Height - cell.ButtonImage.Height) / 2, cell.ButtonImage.Width, cell.ButtonImage.Height);
                                    cell.PortRect = r3;
                                    g.DrawImage(cell.ButtonImage, r3);
                                    pRect = new Rectangle(padding, pRect.Top, pRect.Width - r3.Width, rect.Height);
                                }
                                //添加自定义图片属性
                                if (cell.IsHasCustomerImage && cell.CustomerImage != null)
                                {
                                    // The custom image is right-aligned 4 DPI units from the edge
                                    // and also leaves room for vsWidth. It overwrites PortRect,
                                    // and the selected row swaps in CustomerSelectedImage.
                                    Rectangle customerRect = new Rectangle(rect.Right - cell.CustomerImage.Width - DPIHelper.Instance.GetDPIValue(4) - vsWidth, rect.Top + (rect.Height - cell.CustomerImage.Height) / 2, cell.CustomerImage.Width, cell.CustomerImage.Height);
                                    cell.PortRect = customerRect;
                                    g.DrawImage(isSelectedRow ? cell.CustomerSelectedImage : cell.CustomerImage, customerRect);
                                    pRect = new Rectangle(padding, pRect.Top, pRect.Width - customerRect.Width, rect.Height);
                                    //显示文字
                                    if (!string.IsNullOrEmpty(cell.CellValue))
                                    {
                                        // A cell font, when set, overrides the default font, and
                                        // FontLockBrush overrides the brush. Text is always
                                        // left-aligned.
                                        Font textFont = cell.CellFont == null ? fn : cell.CellFont;
                                        SizeF csf = FontManager.CurrentFont.MeasureString(cell.CellValue, textFont);
                                        cell.IsShowEllipsis = csf.Width > pRect.Width || csf.Height > pRect.Height;
                                        g.DrawString(cell.CellValue, textFont, cell.FontLockBrush == null ? fontBrush : cell.FontLockBrush, pRect, FontHelper.GetStringFormat(Anthor.Left));
                                    }
                                }
                                else
                                {
                                    // Row-hover action icons are drawn only when all three image
                                    // lists exist. The hover and click lists are indexed with the
                                    // same i, so they must be at least as long as ImageList.
                                    if (isMouseOnRowHasBackground&& cell.IsShowButton)
                                    {
                                        if (cell.ImageList != null && cell.ImageHoverList != null && cell.ImageClickList != null)
                                        {
                                            int padding1 = 4;
                                            // Icons are laid out right to left, starting 4px plus
                                            // scrollBarWidth in from the right edge, with a 4px
                                            // gap between them.
                                            int imgLeft = rect.Right - padding1 - scrollBarWidth;
                                            if (cell.ImageRectDict == null)
                                                cell.ImageRectDict = new Dictionary<int, Rectangle>();
                                            for (int i = cell.ImageList.Count - 1; i >= 0; i--)
                                            {
                                                // A null icon is skipped and takes up no space, and
                                                // its old entry in ImageRectDict is left untouched.
                                                Image img = cell.ImageList[i];
                                                if (img == null)
                                                    continue;
                                                else
                                                {
                                                    // A clicked icon takes precedence over a hovered
                                                    // icon at the same index.
                                                    if (cell.ImageClickIndex == i)
                                                        img = cell.ImageClickList[i];
                                                    else if (cell.ImageIndex == i)
                                                        img = cell.ImageHoverList[i];
                                                    Rectangle imgRect = new Rectangle(imgLeft - img.Width, rect.Top + (rect.Height - img.Height) / 2, img.Width, img.Height);
                                                    cell.ImageRectDict[i] = imgRect;
                                                    g.DrawImage(img, imgRect);
                                                    // Example: two icons 16 wide with rect.Right 300 and
                                                    // no scroll bar. Icon 1 occupies 280–296, then
                                                    // imgLeft becomes 276. Icon 0 occupies 260–276, then
                                                    // imgLeft becomes 256.
                                                    imgLeft = imgLeft - img.Width - padding1;
                                                }
                                            }
                                            // The text then ends at imgLeft, which lies 4px left
                                            // of the leftmost icon.
                                            pRect = new Rectangle(padding, top, imgLeft - padding , rect.Height);
                                        }
                                    }
                                    if (!string.IsNullOrEmpty(cell.CellValue))
                                    {
                                        Font textFont = cell.CellFont == null ? fn : cell.CellFont;
                                        SizeF csf = FontManager.CurrentFont.MeasureString(cell.CellValue, textFont);
                                        cell.IsShowEllipsis = csf.Width > pRect.Width || csf.Height > pRect.Height;
                                        // A hovered row draws its text with the style's
                                        // mouse-on-row brush.
                                        SolidBrush brush = isMouseOnRowHasBackground ? style.MouseOnRowFontBrush : fontBrush;
                                        g.DrawString(cell.CellValue, textFont, brush, pRect, FontHelper.GetStringFormat(Anthor.Left));
                                    }
                                }
                            }
                        }
                        break;
                    case ColumnMode.MoreButtonColumn:
                        {
                            DrawMoreButton(g, cell, isSelectedRow);
                        }
                        break;
                    case ColumnMode.MoreButtonBorderColumn:
                        {
                            // MoreButtonBorder columns with a Datetime data type use the split
                            // date layout; all other types use the plain bordered box.
                            if (col.DataType == DataType.Datetime)
                                DrawCellDateTimeBroderColumn(g, style, cell);
                            else
                                DrawCellButtonBorderColumn(g, style, cell);
                        }
                        break;
                    case ColumnMode.ComboxBorderColumn:
                        {
                            DrawCellComboxBorderColumn(g, style, cell);
                        }
                        break;
                    case ColumnMode.NumberBorerColumn:
                        // The selection state is passed on only to the number-border and
                        // more-button painters.
                        DrawNumberBorderColumn(g, style, cell, isSelectedRow);
                        break;
                }
            }
            catch (Exception ee)
            {
                // The log entry consists of a fixed prefix, the exception message and the stack
                // trace.
                LogUtility.LogTableMessage("数据中心：" + ee.Message + ee.StackTrace);
            }
        }

        /// <summary>
        /// 绘制带边框的单元格
        /// </summary>
        public static void DrawCellButtonBorderColumn(Graphics g, TableStyle style, EllaDex cell)
        {
            // The box is derived from cell.TextRect, not from the rect passed to DrawCell. Every
            // anchor moves the top down 2px and shrinks the width and height by 4. Center insets
            // 2px on each side, Left stays flush, and Right insets 4px from the left. Example:
            // TextRect (10,20,100,30) with Center gives (12,22,96,26).
            if (cell.IsSum) return;
            Rectangle r;
            switch (cell.CellButtonAnthor)
            {
                case EllaDex.CellButtonBorderAnthor.Center:
                    r = new Rectangle(cell.TextRect.Left + 2, cell.TextRect.Top + 2, cell.TextRect.Width - 4, cell.TextRect.Height - 4); break;
                case EllaDex.CellButtonBorderAnthor.Left:
                    r = new Rectangle(cell.TextRect.Left, cell.TextRect.Top + 2, cell.TextRect.Width - 4, cell.TextRect.Height - 4); break;
                case EllaDex.CellButtonBorderAnthor.Right:
                    r = new Rectangle(cell.TextRect.Left + 4, cell.TextRect.Top + 2, cell.TextRect.Width - 4, cell.TextRect.Height - 4); break;
                default:
                    // An anchor outside the three cases yields an empty rectangle, so the fill,
                    // text and border all collapse to zero size.
                    r = new Rectangle(); break;
            }
            //背景框
            if (cell.CellButtonBorderBackground != null)
                g.FillRectangle(cell.CellButtonBorderBackground, r);
            // The text is drawn 1px lower than the box and centred, using the cell's own
            // FontBrush.
            Rectangle r1 = new Rectangle(r.Left, r.Top + 1, r.Width, r.Height);
            // The character flag is passed as true whatever the value contains.
            Font fn = FontHelper.GetCurrentFont(false, true, false);//当前字体
            //绘制文字
            if (!string.IsNullOrEmpty(cell.CellValue))
                g.DrawString(cell.CellValue, fn, cell.FontBrush, r1, FontHelper.GetStringFormat(Anthor.Center));
            //绘制边框
            g.DrawRectangle(cell.CellBorderPen != null ? cell.CellBorderPen : style.BorderPen, r);
        }

        /// <summary>
        /// Draws a bordered date as separate year, month and day boxes with dashes between them,
        /// followed by a calendar icon.
        /// </summary>
        public static void DrawCellDateTimeBroderColumn(Graphics g, TableStyle style, EllaDex cell)
        {
            try
            {
                // The Center case here insets 3px on each side (width minus 6), unlike the other
                // bordered cells.
                if (cell.IsSum) return;
                Rectangle r;
                switch (cell.CellButtonAnthor)
                {
                    case EllaDex.CellButtonBorderAnthor.Center:
                        r = new Rectangle(cell.TextRect.Left + 3, cell.TextRect.Top + 2, cell.TextRect.Width - 6, cell.TextRect.Height - 4); break;
                    case EllaDex.CellButtonBorderAnthor.Left:
                        r = new Rectangle(cell.TextRect.Left, cell.TextRect.Top + 2, cell.TextRect.Width - 4, cell.TextRect.Height - 4); break;
                    case EllaDex.CellButtonBorderAnthor.Right:
                        r = new Rectangle(cell.TextRect.Left + 4, cell.TextRect.Top + 2, cell.TextRect.Width - 4, cell.TextRect.Height - 4); break;
                    default:
                        r = new Rectangle(); break;
                }
                //背景框
                if (cell.CellButtonBorderBackground != null)
                    g.FillRectangle(cell.CellButtonBorderBackground, r);
                Font fn = FontHelper.GetCurrentFont(false, true, false);//当前字体
                //年
                int yearWidth = DPIHelper.Instance.GetDPIValue(38);
                Rectangle yRect = new Rectangle(r.Left + 1, r.Top + 1, yearWidth, r.Height);
                // The year, month and day are read from characters 0–3, 5–6 and 8–9. The value
                // must therefore be at least 10 characters long, in a year-sep-month-sep-day
                // shape. A shorter or null value throws after the background is filled, and the
                // catch logs it with no border drawn.
                g.DrawString(cell.CellValue.Substring(0, 4), fn, BrushManager.Brush_56_56_56, yRect, StringFormatManager.StringFormat_VCenter_HLeft);
                int symbolWidth = 4;
                // Each dash box is 4px wide, and the box that follows starts 1px left of the
                // dash's right edge.
                Rectangle sRect = new Rectangle(yRect.Right, yRect.Top + 1, symbolWidth, r.Height);
                g.DrawString("-", fn, BrushManager.Brush_56_56_56, sRect, StringFormatManager.StringFormat_VCenter_HCenter);
                //月
                int monthWidth = DPIHelper.Instance.GetDPIValue(22);
                // The month box is 22 DPI units wide, and the day box reuses the same width. All
                // date text uses a fixed grey brush rather than cell.FontBrush.
                Rectangle mRect = new Rectangle(sRect.Right - 1, yRect.Top, monthWidth, yRect.Height);
                g.DrawString(cell.CellValue.Substring(5, 2), fn, BrushManager.Brush_56_56_56, mRect, StringFormatManager.StringFormat_VCenter_HCenter);
                sRect = new Rectangle(mRect.Right, sRect.Top, symbolWidth, sRect.Height);
                g.DrawString("-", fn, BrushManager.Brush_56_56_56, sRect, StringFormatManager.StringFormat_VCenter_HCenter);
                //日
                Rectangle dRect = new Rectangle(sRect.Right - 1, yRect.Top, mRect.Width, yRect.Height);
                g.DrawString(cell.CellValue.Substring(8, 2), fn, BrushManager.Brush_56_56_56, dRect, StringFormatManager.StringFormat_VCenter_HCenter);

                //图标icon
                Rectangle iconRect = new Rectangle(r.Right - 3 - ImageIconManager.Calendar_Image.Width, r.Top + r.Height / 2 - ImageIconManager.Calendar_Image.Height / 2, ImageIconManager.Calendar_Image.Width, ImageIconManager.Calendar_Image.Height);
                g.DrawImage(ImageIconManager.Calendar_Image, iconRect);
                //绘制边框
                g.DrawRectangle(cell.CellBorderPen != null ? cell.CellBorderPen : style.BorderPen, r);
            }
            catch (Exception ee)
            {
                LogUtility.LogTableMessage("数据中心：" + ee.Message + ee.StackTrace);
            }
        }

        /// <summary>
        /// 绘制带边框的单元格
        /// </summary>
        public static void DrawCellComboxBorderColumn(Graphics g, TableStyle style, EllaDex cell)
        {
            // The geometry matches DrawCellButtonBorderColumn. Sum cells draw nothing.
            if (cell.IsSum) return;
            Rectangle r;
            switch (cell.CellButtonAnthor)
            {
                case EllaDex.CellButtonBorderAnthor.Center:
                    r = new Rectangle(cell.TextRect.Left + 2, cell.TextRect.Top + 2, cell.TextRect.Width - 4, cell.TextRect.Height - 4); break;
                case EllaDex.CellButtonBorderAnthor.Left:
                    r = new Rectangle(cell.TextRect.Left, cell.TextRect.Top + 2, cell.TextRect.Width - 4, cell.TextRect.Height - 4); break;
                case EllaDex.CellButtonBorderAnthor.Right:
                    r = new Rectangle(cell.TextRect.Left + 4, cell.TextRect.Top + 2, cell.TextRect.Width - 4, cell.TextRect.Height - 4); break;
                default:
                    r = new Rectangle(); break;
            }
            //背景框
            if (cell.CellButtonBorderBackground != null)
                g.FillRectangle(cell.CellButtonBorderBackground, r);
            //添加箭头
            Image img = ImageIconManager.Combox_Click_Image;
            // The arrow always uses the click image and is placed 1px inside TextRect's right
            // edge, not inside the inset box r.
            Rectangle imageRect = new Rectangle(cell.TextRect.Right - img.Width - 1, cell.TextRect.Top + (cell.TextRect.Height - img.Height) / 2, img.Width, img.Height);
            g.DrawImage(img, imageRect);
            //绘制文字
            Rectangle r1 = new Rectangle(r.Left, r.Top + 1, r.Width, r.Height);
            Font fn = FontHelper.GetCurrentFont(false, true, false);//当前字体
            // The text is left-aligned, 1px lower than the box. The border always uses
            // style.BorderPen; unlike the button-border cell, it ignores the cell's own pen.
            if (!string.IsNullOrEmpty(cell.CellValue))
                g.DrawString(cell.CellValue, fn, cell.FontBrush, r1, FontHelper.GetStringFormat(Anthor.Left));
            //绘制边框
            g.DrawRectangle(style.BorderPen, r);
        }

        //绘制带标记框的数字列表
        public static void DrawNumberBorderColumn(Graphics g, TableStyle style, EllaDex cell, bool isSeletedRow)
        {
            // The TextRect is inset 2px on every side. The text is drawn 1px lower, left-aligned,
            // with the row font brush.
            Font fn = FontHelper.GetCurrentFont(false, false, false);//当前字体
            string cuValue = cell.CellValue;
            SizeF cuValueSize = FontManager.CurrentFont.MeasureString(cuValue, fn);
            Rectangle tRect = cell.TextRect;
            tRect = new Rectangle(tRect.Left + 2, tRect.Top + 2, tRect.Width - 4, tRect.Height - 4);
            //绘制文字
            Rectangle r1 = new Rectangle(tRect.Left, tRect.Top + 1, tRect.Width, tRect.Height);
            g.DrawString(cuValue, fn, style.RowFontBrush, r1, FontHelper.GetStringFormat(Anthor.Left));
            //绘制边框
            g.DrawRectangle(isSeletedRow ? PenManager.Pen_255_255_255 : style.BorderPen, tRect);
        }

        /// <summary>
        /// 绘制块更多按钮
        /// </summary>
        public static void DrawMoreButton(Graphics g, EllaDex cell, bool isSelectedRow)
        {
            //编辑
            Image editImg = isSelectedRow ? ImageIconManager.Tree_Edit_Nomal_Image : ImageIconManager.Tree_Edit_Focus_Image;
            // The order of checks sets the priority: hover overrides click, and click overrides
            // the row default. The default is the normal image on the selected row and the focus
            // image elsewhere.
            if (cell.IsMouseClickEdit)
                editImg = ImageIconManager.Tree_Edit_Clicked_Image;
            if (cell.IsMouseHoverEdit)
                editImg = ImageIconManager.Tree_Edit_Focus_Image;
            // Both icons use the edit image's DPI-scaled size. The edit icon ends 4 DPI units left
            // of the centre line.
            int imgEditWidth = DPIHelper.Instance.GetDPIValue(editImg.Width);
            int imgEditHeight = DPIHelper.Instance.GetDPIValue(editImg.Height);
            Rectangle editRect = new Rectangle(cell.TextRect.Left + cell.TextRect.Width / 2 - imgEditWidth - DPIHelper.Instance.GetDPIValue(4), cell.TextRect.Top + (cell.TextRect.Height - imgEditHeight) / 2, imgEditWidth, imgEditHeight);
            g.DrawImage(editImg, editRect);
            //删除
            Image delImg = isSelectedRow ? ImageIconManager.Tree_Delete_Nomal_Image : ImageIconManager.Tree_Delete_Focus_Image;
            if (cell.IsMouseClickDelete)
                delImg = ImageIconManager.Tree_Delete_Clicked_Image;
            if (cell.IsMouseHoveDelte)
                delImg = ImageIconManager.Tree_Delete_Focus_Image;
            // The delete icon starts 6 DPI units right of the centre line, so the pair is split
            // around the middle with a 10-unit gap.
            Rectangle delRect = new Rectangle(cell.TextRect.Left + cell.TextRect.Width / 2 + DPIHelper.Instance.GetDPIValue(6), cell.TextRect.Top + (cell.TextRect.Height - imgEditHeight) / 2, imgEditWidth, imgEditHeight);
            g.DrawImage(delImg, delRect);
        }

        /// <summary>
        /// 绘制 选中 行
        /// </summary>
        public static void DrawSelectedCell(Graphics g, Rectangle rect, TableProperty property)
        {
            //绘制选中行
            Pen p = new Pen(property.SelectedBorderColor);
            // In GDI+ the dash pattern is measured in pen widths: 1 on, 0.2 off, giving a nearly
            // solid dotted outline. A new Pen is created on every call.
            float[] fa = new float[] { 1, 0.2f };
            p.DashPattern = fa;
            g.DrawRectangle(p, rect);
        }

        /// <summary>
        /// 绘制多选按钮
        /// </summary>
        public static void DrawCheckBox(Graphics g, TableStyle style, Rectangle rect, bool isChecked, bool isHalfChecked = false, bool isMouseHover = false, bool isForbit = false)
        {
            // The size is always taken from the unchecked CheckBoxImage, DPI-scaled, and centred
            // with a 1px shift to the right.
            int imageWidth = DPIHelper.Instance.GetDPIValue(style.CheckBoxImage.Width);
            int imageHeight = DPIHelper.Instance.GetDPIValue(style.CheckBoxImage.Height);
            Rectangle r = new Rectangle(rect.X + (rect.Width - imageWidth) / 2 + 1, rect.Y + (rect.Height - imageHeight) / 2, imageWidth, imageHeight);
            Image img = null;
            if (isChecked)
            {
                img = isMouseHover ? style.CheckedBoxHoverImage : style.CheckedBoxImage;
            }
            else
            {
                img = isMouseHover ? style.CheckBoxHoverImage : style.CheckBoxImage;
            }
            // The half-checked state overrides checked and unchecked, and the forbidden image
            // overrides everything else when it is drawn.
            if (isHalfChecked)
                img = isMouseHover ? style.CheckHalfHoverImage : style.CheckHalfImage;
            g.DrawImage(isForbit ? style.ForbitCheck : img, r);
        }

        /// <summary>
        /// 获取表格列背景颜色
        /// </summary>
        public static SolidBrush GetColBackSolidBrush(CyviRa col, TableStyle style,bool isAllowSelectedColumn,  bool selected, bool isTransparent = false)
        {
            // Transparency is checked first. A frozen column, or a table that does not allow
            // column selection, always gets the plain header background.
            if (isTransparent)
                return style.ColumnHeaderTransparentBackground;
            else
            {
                SolidBrush colBackSB = style.ColumnHeaderBackground;
                if (col.Frozen || !isAllowSelectedColumn)
                    return colBackSB;
                else
                {
                    //表格头部 正常颜色
                    if (selected)
                    {
                        // For a selected column, hover switches to the hover-selected brush.
                        // Because mouse-down is checked last, a pressed column reverts to the
                        // plain selected brush.
                        colBackSB = style.ColumnHeaderSelectedBackground;
                        if (col.IsMouseHover)
                            colBackSB = style.ColumnHeaderMouseHoverSelectedBrush;
                        if (col.IsMouseDown)
                            colBackSB = style.ColumnHeaderSelectedBackground;
                    }
                    else
                    {
                        //处理鼠标滑过不同色
                        if (col.IsMouseHover)
                            colBackSB = style.ColumnHeaderMouseHoverBrush;
                        // For an unselected column, a pressed column also shows the selected
                        // background, and this overrides hover.
                        if (col.IsMouseDown)
                            colBackSB = style.ColumnHeaderSelectedBackground;
                    }
                    return colBackSB;
                }
            }
        }

        /// <summary>
        /// 绘制表格表头
        /// </summary>
        public static void DrawColumn(Graphics g, TableStyle style, TableProperty property, CyviRa col, Rectangle headRect)
        {
            // The sort arrow is drawn before the text when the column is sorted and user sorting
            // is allowed. In the plain-header branch this pushes the text down 5px.
            bool isShowSortImage = false;
            if (col.IsSort && col.AllowUserSort)
            {
                isShowSortImage = true;
                DrawSortImage(g, col, headRect, property);
            }
            SolidBrush columnHeaderFontBrush = style.ColumnHeaderFontBrush;
            // The selected header font applies only when the column is selected, selection is
            // allowed and the column is not frozen.
            if (col.Selected && property.IsAllowSelectedColumn && !col.Frozen)
                columnHeaderFontBrush = style.ColumnHeaderSelectedFontBrush;
            bool isContains = FontHelper.IsContainsCharacters(col.Header);
            Font font = FontHelper.GetCurrentFont(false, isContains, false);
            //非报表模式下且表格设置显示参数 且 是报表则显示列表参数样式
            //计算指标需也要显示参数
            bool isShowParamter = !property.IsHideParamter || property.IsMutiHead;//报表标题显示参数
            // The multi-line parameter layout applies only to non-calculated columns that have
            // parameter context, when parameters are not hidden or the table uses multi-level
            // headers.
            if (col.ShowParam && col.ParamContext != null && !col.IsCalculateIndicator && isShowParamter)
            {
                //写表头名字数据的时候 记得进行调整UnitString  换行需要识别参数
                if (col.ParamContext.Count > 0)
                {
                    //展示用
                    string headerStr = col.Header;
                    //单位
                    string paramUnit = "";
                    //不是非报表模式 且 用户设置是否显示参数名称
                    if (!property.IsShowParamterName)
                    {
                        // The parameter list is scanned from the end, so the last unit entry wins.
                        // UnitString is written back onto the column only when names are hidden;
                        // otherwise it keeps its previous value.
                        for (int i = col.ParamContext.Count - 1; i >= 0; i--)
                        {
                            if (!col.ParamContext[i].Contains("单位"))
                                continue;
                            else
                            {
                                string[] stra = col.ParamContext[i].Split(']');
                                if (stra.Length > 1)
                                    paramUnit = stra[1];
                                break;
                            }
                        }
                        col.UnitString = string.IsNullOrEmpty(paramUnit) ? "" : "(" + paramUnit + ")";
                        headerStr += col.UnitString;
                    }
                    //计算表头绘制范围 保证下面参数不越界出去
                    int headHeight = property.IsExpand ? property.DropHeadMaxHeight : property.HeadHeight;
                    //表头加参数
                    int paramCount = headHeight / 21 + 1;
                    //保证展示的参数数量 要满足设置的最大参数数量
                    if (property.IsShowParamterName)
                    {
                        // The line budget is headHeight/21+1, using the unscaled head height, and
                        // is clamped to the entry count. When a unit is hidden, the budget is one
                        // fewer. Example: a HeadHeight of 80 gives 4, and with 3 entries plus a
                        // unit it becomes 2.
                        if (paramCount > col.ParamContext.Count)
                            paramCount = col.ParamContext.Count;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(paramUnit))
                        {
                            if (paramCount > col.ParamContext.Count - 1)
                                paramCount = col.ParamContext.Count - 1;
                        }
                        else
                        {
                            if (paramCount > col.ParamContext.Count)
                                paramCount = col.ParamContext.Count;
                        }
                    }
                    int itemHeight = DPIHelper.Instance.GetDPIValue(21);
                    // hh is the total height of the parameter lines at the DPI-scaled line height.
                    int hh = paramCount * itemHeight;
                    int top = col.HeaderRect.Y;
                    // A block shorter than the head is centred vertically; otherwise it starts 4px
                    // from the top. Example: a head of 100 with 3 lines of 21 gives hh 63 and an
                    // offset of 18. The base Y comes from col.HeaderRect rather than headRect.
                    int standarTop = hh < headRect.Height ? (headRect.Height - hh) / 2 : 4;
                    top = top + standarTop;
                    // The lines start Padding in from the left and use col.Width rather than
                    // headRect's width.
                    Rectangle rect1 = new Rectangle(headRect.X + FontHelper.Padding, top, col.Width - FontHelper.Padding, itemHeight);
                    //显示标题在左边还是在右边和中间
                    Anthor nameAnthor = property.IsMutiHead ? Anthor.Left : Anthor.Center;
                    //表头意识标识
                    float isFlag = FontManager.CurrentFont.MeasureString(headerStr, font).Width;
                    // The header line is bold. Multi-level heads left-align it; all other heads
                    // centre it.
                    g.DrawString(headerStr, FontHelper.GetCurrentFont(true, false, false), columnHeaderFontBrush, rect1, FontHelper.GetStringFormat(nameAnthor));
                    // Each following line moves down by itemHeight-4, so lines overlap by 4px and
                    // sit closer together.
                    rect1.Y += (itemHeight - 4);//表头文字间隔香菇偏少了
                    rect1 = new Rectangle(rect1.Left, rect1.Top, rect1.Width, itemHeight);
                    for (int i = 0; i < paramCount; i++)
                    {
                        int pIndex = i + 1;
                        // Entry 0 is never drawn as a line. Drawing stops once an index runs past
                        // the list or a line would cross the head's bottom edge.
                        if (pIndex >= col.ParamContext.Count || rect1.Bottom > headRect.Bottom)
                            break;
                        string paramName = col.ParamContext[pIndex];
                        // A skipped unit entry still uses up one slot of paramCount, so the line
                        // after it may not be drawn.
                        if (paramName.Contains("单位") && !property.IsShowParamterName)
                            continue;
                        //非报表展示法则 用户点击展示参数名时 不里面显示参数名字
                        string str = "";
                        // With names hidden, the first "prefix]" text is removed everywhere it
                        // occurs in the entry through Replace. An entry without ']' keeps its full
                        // text.
                        if (!property.IsShowParamterName)
                        {
                            //去掉参数前缀
                            string[] parr = paramName.Split(']');
                            //获取参数名称 mut 报表用不到
                            str = paramName.Replace(parr[0] + "]", "");
                        }
                        else
                        {
                            //带参数名称
                            str = paramName;
                        }
                        isContains = FontHelper.IsContainsCharacters(str);//是否含有特殊数值
                        float temValue = FontManager.CurrentFont.MeasureString(str, font).Width;
                        // isFlag tracks the widest measured line, including the header with its
                        // unit, all in the regular font.
                        if (isFlag < temValue)
                            isFlag = temValue;
                        g.DrawString(str, FontHelper.GetCurrentFont(false, isContains, false), columnHeaderFontBrush, rect1, FontHelper.GetStringFormat(nameAnthor));
                        rect1.Y += rect1.Height - 4;
                    }
                    // The ellipsis flag is set when the widest line exceeds the line width minus
                    // padding on both sides.
                    col.IsShowEllipsis = isFlag > rect1.Width - (FontHelper.Padding * 2);
                    //绘制列表可折叠按钮
                    if (!col.IsHasExpandHideBtn) return;
                    // The collapse button is centred horizontally, 4px above the head's bottom
                    // edge.
                    Rectangle btnRect = new Rectangle(headRect.Left + (headRect.Width - style.Col_Expand_Image.Width) / 2, headRect.Bottom - 4 - style.Col_Expand_Image.Height, style.Col_Expand_Image.Width, style.Col_Expand_Image.Height);
                    // An unselected column always uses the click image. A selected column shows
                    // NotExpand when the table is expanded and Expand otherwise.
                    Image img = col.Selected ? style.Col_Expand_Image : style.Col_Expand_Click_Image;
                    if (property.IsExpand)
                        img = col.Selected ? style.Col_NotExpand_Image : style.Col_Expand_Click_Image;
                    g.DrawImage(img, btnRect);
                }
                else
                {
                    // With no parameter entries, the header is centred vertically in a box of
                    // DPI-scaled HeadMinHeight. When the column menu is shown and any user action
                    // is allowed, 28+Padding is reserved for it.
                    int textHeight = DPIHelper.Instance.GetDPIValue(property.HeadMinHeight);
                    Rectangle headRect1 = headRect;
                    if (col.AllowUserFileter || col.AllowUserEditParam || col.AllowUserSort || col.AllowUserCollect)
                    {
                        if (property.IsShowColumnMenu)
                            headRect1.Width -= (28 + FontHelper.Padding);
                    }
                    //保证文字垂直居中
                    int textTop = headRect1.Top + (headRect1.Height - textHeight) / 2;
                    Rectangle nameRect = new Rectangle(headRect1.X + FontHelper.Padding, textTop, headRect1.Width - FontHelper.Padding, textHeight);
                    //非参数表头是否显示3个点 计算文字的长度
                    col.IsShowEllipsis = (FontManager.CurrentFont.MeasureString(col.Header, font).Width - (FontHelper.Padding * 2)) > nameRect.Width;
                    //中间对齐
                    g.DrawString(col.Header, FontHelper.GetCurrentFont(true, isContains, false), columnHeaderFontBrush, nameRect, FontHelper.GetStringFormat(Anthor.Center));
                }
            }
            else
            {
                Rectangle headRect1 = headRect;
                // Number and checkbox columns never reserve menu space. Other columns reserve it
                // only when they are not frozen, the menu is enabled and the column is not a
                // calculated indicator.
                if (col.ColumnType != ColumnMode.NumberColumn && col.ColumnType != ColumnMode.CheckBoxColumn)
                {
                    if (!col.Frozen && property.IsShowColumnMenu && !col.IsCalculateIndicator)
                        headRect1.Width -= (28 + FontHelper.Padding);//26像头菜单箭头icon在头部的位置
                }
                //为了获得表头的高度 避免文字偏上
                int top = 0;
                // The text is shifted down 5px only when a sort arrow was actually drawn and its
                // image exists.
                if (ImageIconManager.Up_Arrow_Image != null && isShowSortImage)
                    top = 5;
                int textHeight = headRect1.Height - top;
                int textTop = headRect1.Top + FontHelper.Padding - 4 + top;
                int centerHeight = DPIHelper.Instance.GetDPIValue(21);
                Rectangle nameRect = new Rectangle(headRect1.X + FontHelper.Padding, textTop, headRect1.Width - (FontHelper.Padding), textHeight);
                // The header button shows the hover or click variant, with click taking
                // precedence. The text rectangle is cut to end at the button's left edge.
                if (col.IsHasColumnHeaderButton && col.Image != null)
                {
                    headRect1.Width -= (col.Image.Width - FontHelper.Padding - 1);
                    //绘制表头按钮
                    Image image = col.Image;
                    if (col.IsMouseHover) image = col.HoverImage;
                    if (col.IsMouseDown) image = col.ClickImage;
                    if (image != null)
                    {
                        // The button is placed 2×Padding left of the reduced head's right edge and
                        // is vertically centred.
                        Rectangle imageRect = new Rectangle(headRect1.Right - (FontHelper.Padding * 2), headRect1.Top + (headRect1.Height - image.Height) / 2, image.Width, image.Height);
                        nameRect = new Rectangle(nameRect.Left, nameRect.Top, imageRect.Left - (nameRect.Left), nameRect.Height);
                        g.DrawImage(image, imageRect);
                    }
                }
                SizeF headSize = FontManager.CurrentFont.MeasureString(col.Header, font);
                col.IsShowEllipsis = (headSize.Width - (FontHelper.Padding * 2)) > nameRect.Width;
                // A zero or negative text height skips drawing, for example when the head is
                // shorter than the sort offset.
                if (nameRect.Height > 0)
                {
                    // A calculated indicator shrinks the text box to its measured height and
                    // centres it both ways. Other columns are left-aligned.
                    if (col.IsCalculateIndicator)
                    {
                        int tHeight = (int)headSize.Height;
                        nameRect = new Rectangle(nameRect.Left, nameRect.Top + (nameRect.Height - tHeight) / 2, nameRect.Width, tHeight);
                    }
                    g.DrawString(col.Header, FontHelper.GetCurrentFont(true, isContains, false), columnHeaderFontBrush, nameRect, FontHelper.GetStringFormat(col.IsCalculateIndicator ? Anthor.Center : Anthor.Left));
                }
            }
        }

        public static void DrawSortImage(Graphics g, CyviRa col, Rectangle headRect, TableProperty property)
        {
            // The arrow is centred horizontally, 2px above the head's top edge. The Up_Arrow_Image
            // size is used for both directions.
            Rectangle sortImageRect = new Rectangle(headRect.Left + (headRect.Width - ImageIconManager.Up_Arrow_Image.Width) / 2, headRect.Top - 2, ImageIconManager.Up_Arrow_Image.Width, ImageIconManager.Up_Arrow_Image.Height);
            Image sortImage = null;
            if (col.IsAsc)
            {
                // The selected variant is used only when the column is selected, selection is
                // allowed and the column is not frozen. A frozen selected column falls back to the
                // plain arrow.
                sortImage = col.Selected && property.IsAllowSelectedColumn ? ImageIconManager.Up_Arrow_Selected_Image : ImageIconManager.Up_Arrow_Image;
                if (col.Frozen && col.Selected)
                    sortImage = ImageIconManager.Up_Arrow_Image;
            }
            else
            {
                sortImage = col.Selected && property.IsAllowSelectedColumn ? ImageIconManager.Down_Arrow_Selected_Image : ImageIconManager.Down_Arrow_Image;
                if (col.Frozen && col.Selected)
                    sortImage = ImageIconManager.Down_Arrow_Image;
            }
            // A null image simply leaves the arrow undrawn.
            if (sortImage != null)
                g.DrawImage(sortImage, sortImageRect);
        }

        /// <summary>
        /// 获取指标的拼接参数
        /// </summary>
        public static List<string> GetParamList(IndicatorEntity indicator, BrowserType browserType)
        {
            //参数描述 之前存的是一行！后装换成BR换行点
            List<string> paras = indicator.GetParamList();
            //指标描述 例如上市首日
            if (browserType == BrowserType.INDEX)
            {
                // For INDEX browsers, the text replacement is applied in place to the entries of
                // the list returned by indicator.GetParamList(), and that same list is returned.
                for (int i = 0; i < paras.Count; i++)
                {
                    if (paras[i].Contains("上市首日")) paras[i] = paras[i].Replace("上市首日", "指数基期");
                }
            }
            return paras;
        }


        /// <summary>
        /// 获取参数
        /// </summary>
        public static string GetFormatString(BrowserType browserType, IndicatorEntity indicator)
        {
            // The indicator format is delegated to the DataCore object returned by CreateInstance.
            return DataCore.CreateInstance().GetIndicatorFormat(browserType, indicator);
        }

        /// <summary>
        /// 获取参数替换
        /// </summary>
        public static string GetParamContext(List<string> paramContext, string header)
        {
            StringBuilder sb = new StringBuilder();
            // The loop starts at index 1, so the first entry is always excluded. Entries beginning
            // with "[单位]" or equal to the header are also skipped.
            for (int i = 1; i < paramContext.Count; i++)
            {
                string s = paramContext[i];
                if (s.StartsWith("[单位]") || s == header)
                    continue;
                string[] param = s.Split(']');
                // Only the text between the first and second ']' is kept, followed by ';'.
                // Example: ["T","[a]x","[单位]y","[b]z"] gives "x;".
                sb.Append(param[1]).Append(";");
            }
            string paramTemp = sb.ToString();
            // The trailing separator is trimmed, so the example becomes "x;z". An empty list or a
            // one-entry list returns "".
            if (paramTemp.EndsWith(";"))
                paramTemp = paramTemp.Substring(0, paramTemp.Length - 1);
            return paramTemp;
        }
    }
}
