/*
 * Draws and runs a tab strip inside a ChartBase. Tab pages are kept both in tabPages and in
 * Charts. LayOut works out each tab's header rectangle, the add and list buttons, the places of
 * the header charts and the one page rectangle that all pages share. Painting and the mouse
 * handlers work only from those stored rectangles and the hover and pressed flags, so any change
 * to the tabs, the size or the current page must be followed by LayOut and a repaint; the public
 * methods and the CurrentTabPage setter do both themselves. Every close path ends in
 * BatchDelTabPage. When the tabs overflow, firstIndex scrolls the strip to keep the current tab in
 * view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;

namespace CalveTor.UI.Controls
{
    /// <summary>
    /// Drawn tab control: a header strip of tabs (ItemSize each, HeaderPadding apart) with
    /// optional close buttons, an add button and a list of all tabs when they do not fit, above
    /// the current TabPage, which fills the rest. Charts given to AddChart are placed at the
    /// right end of the strip; their owner draws them.
    /// </summary>
    public class TabPageChart : ChartBase
    {
        /// <summary>
        /// Raised with the new current tab first and the previous one second; the previous one is
        /// null after the current tab was closed.
        /// </summary>
        public delegate void TabPageSelectedChangedHandler(TabPage newTab, TabPage oldTab);
        public delegate void CloseTabpageHandler(List<string> idList);
        /// <summary>
        /// The handler returns the chart to put in the new tab; returning null cancels the add.
        /// </summary>
        public delegate ChartBase AddTabPageHander();
        public delegate bool DeleteTabPageBeforeHandler(ChartBase chartBase);

        /// <summary>
        /// Raised by the CurrentTabPage setter after the layout has already been updated for the
        /// new tab.
        /// </summary>
        public event TabPageSelectedChangedHandler TabPageSelectedChanged;
        /// <summary>
        /// Raised with the ids of the tabs closed (not by Close).
        /// </summary>
        public event CloseTabpageHandler CloseTabPage;
        /// <summary>
        /// Asked for the content of the tab the add button opens.
        /// </summary>
        public event AddTabPageHander AddNewTabPage;
        /// <summary>
        /// With IsUserDeleteBeforeEvent set, asked with a tab's content before its close button
        /// closes it; false keeps the tab.
        /// </summary>
        public event DeleteTabPageBeforeHandler DeleteTabPageBefore;

        /// <summary>
        /// Every page in add order, hidden ones included; the right-click menu, the page list and
        /// the hit tests all walk this list.
        /// </summary>
        private readonly List<TabPage> tabPages = new List<TabPage>();
        /// <summary>
        /// Each chart is paired with its width before DPI scaling; LayOut scales the width each
        /// time and lines the charts up leftwards from the right edge in list order.
        /// </summary>
        private readonly List<KeyValuePair<ChartBase, int>> headerCharts = new List<KeyValuePair<ChartBase, int>>();
        private TabPage currentTabPage;
        /// <summary>
        /// Index into the non-hidden tabs of the first one drawn in the strip; LayOut clamps it and
        /// moves it so the current tab stays visible.
        /// </summary>
        private int firstIndex;
        /// <summary>
        /// Both rectangles are Rectangle.Empty while their button is not shown, so the Contains
        /// checks in the mouse handlers fail on their own.
        /// </summary>
        private Rectangle addRect;
        private Rectangle downUpRect;
        private TabPage hoverTabPage;
        private bool isHoverClose;
        private bool isHoverAdd;
        private bool isAddDown;
        private bool isHoverDownUp;
        private bool isDownUpDown;
        private DropContextMenu rightMenu;
        private DropContextMenu pageListMenu;
        /// <summary>
        /// Tab the right-click menu was opened on; it is read once by the menu's selection handler
        /// and then cleared.
        /// </summary>
        private TabPage rightMenuTabPage;

        public TabPageChart(Control pControl)
        {
            // Later used as the owner of the popup menus, as the parent of tabs made by the add
            // button, and as the control whose cursor changes on hover.
            ParentControl = pControl;
            ItemSize = new Size(DPIHelper.Instance.GetDPIValue(100), DPIHelper.Instance.GetDPIValue(24));
            IsShowHeader = true;
            IsDrawLeftLine = true;
            IsFontBlodSelectedPage = true;
            BackgroundBrush = BrushManager.Brush_235_235_235;
            Header_NormalBrush = BrushManager.Brush_215_215_215;
            Header_SelectedBrush = BrushManager.Brush_255_255_255;
            Header_HoverBrush = BrushManager.Brush_240_240_240;
            Header_Font_Brush = BrushManager.Brush_72_72_72;
            Header_Selected_Font_Brush = BrushManager.Brush_56_56_56;
            Header_Border_Pen = PenManager.Pen_153_153_153;
            Close_Image = ImageIconManager.Tab_Close_Image;
            Close_Select_Image = ImageIconManager.Tab_Close_Click_Image;
            Add_Image = ImageIconManager.Tab_Add_Image;
            Add_Hover_Image = ImageIconManager.Tab_Add_Moving_Image;
            Add_Click_Image = ImageIconManager.Tab_Add_Click_Image;
            Down_Up_Image = ImageIconManager.Down_Up_Image;
            Down_Up_Hover_Image = ImageIconManager.Down_Up_Hover_Image;
            Down_Up_Click_Image = ImageIconManager.Down_Up_Hover_Image;
            // Default caption for tabs opened by the add button.
            AddHeader = "新标签页";
        }

        #region 属性

        public List<TabPage> TabPages
        {
            get { return tabPages; }
        }

        public TabPage CurrentTabPage
        {
            get { return currentTabPage; }
            set
            {
                // Assigning the tab that is already current does nothing: no layout, no repaint
                // and no event.
                if (value == currentTabPage)
                    return;
                TabPage old = currentTabPage;
                currentTabPage = value;
                // LayOut must run before the repaint, because it is what makes only the new page
                // visible and scrolls its header into the strip.
                LayOut();
                InvalidateRegion(this);
                if (TabPageSelectedChanged != null)
                    TabPageSelectedChanged(currentTabPage, old);
            }
        }

        public Size ItemSize { get; set; }
        /// <summary>
        /// Gap in pixels between neighbouring tab headers; it is added to ItemSize.Width to get the
        /// step from one tab to the next.
        /// </summary>
        public int HeaderPadding { get; set; }
        public bool IsShowHeader { get; set; }
        public bool IsDrawLeftLine { get; set; }
        /// <summary>
        /// The strip's bottom line also runs under the current tab.
        /// </summary>
        public bool IsDrawBottomLineForCurrentTabPage { get; set; }
        public bool IsShowAddButton { get; set; }
        public bool IsAlwaysShowCloseButton { get; set; }
        public bool IsFontBlodSelectedPage { get; set; }
        /// <summary>
        /// With this off, or with no DeleteTabPageBefore handler, the close button closes a tab
        /// without asking.
        /// </summary>
        public bool IsUserDeleteBeforeEvent { get; set; }
        public bool IsShowRightMenu { get; set; }
        /// <summary>
        /// Tabs are drawn with the tab images instead of the header brushes.
        /// </summary>
        public bool IsUseBackImage { get; set; }
        /// <summary>
        /// Caption of a tab opened by the add button.
        /// </summary>
        public string AddHeader { get; set; }

        private bool isShowCloseButton;
        /// <summary>
        /// Master switch for close buttons; while it is off, IsAlwaysShowCloseButton has no effect.
        /// </summary>
        public bool IsShowCloseButton
        {
            get { return isShowCloseButton; }
            set
            {
                isShowCloseButton = value;
                InvalidateRegion(this);
            }
        }

        public SolidBrush BackgroundBrush { get; set; }
        public SolidBrush Header_NormalBrush { get; set; }
        public SolidBrush Header_SelectedBrush { get; set; }
        public SolidBrush Header_HoverBrush { get; set; }
        public SolidBrush Header_Font_Brush { get; set; }
        public SolidBrush Header_Selected_Font_Brush { get; set; }
        public Pen Header_Border_Pen { get; set; }
        public Image Close_Image { get; set; }
        public Image Close_Select_Image { get; set; }
        public Image Add_Image { get; set; }
        public Image Add_Hover_Image { get; set; }
        public Image Add_Click_Image { get; set; }
        public Image Down_Up_Image { get; set; }
        public Image Down_Up_Hover_Image { get; set; }
        public Image Down_Up_Click_Image { get; set; }

        private int HeaderHeight
        {
            // Zero when the header is off or the control has no height. Otherwise the tab height
            // is capped at the control height, so with ItemSize.Height 24 and Height 10 the strip
            // is 10 pixels high.
            get { return IsShowHeader && Height > 0 ? Math.Min(ItemSize.Height, Height) : 0; }
        }

        #endregion 属性

        #region 标签页

        public void AddTabPage(TabPage tabPage)
        {
            // AddPage leaves the page invisible; the setter's LayOut then shows it as the current
            // one.
            AddPage(tabPage);
            CurrentTabPage = tabPage;
            // Covers the case where the setter returned early because the page was already
            // current, so the layout is still refreshed.
            LayOut();
        }

        /// <summary>
        /// Adds the tabs and shows the last of them.
        /// </summary>
        public void BatchAddTabPage(List<TabPage> tabPageList)
        {
            if (tabPageList == null || tabPageList.Count == 0)
                return;
            foreach (TabPage tabPage in tabPageList)
                AddPage(tabPage);
            // Only the last page is made current, so TabPageSelectedChanged is raised at most once
            // for the whole batch.
            CurrentTabPage = tabPageList[tabPageList.Count - 1];
            LayOut();
        }

        private void AddPage(TabPage tabPage)
        {
            // The page joins Charts as well as tabPages, and it stays hidden until LayOut makes it
            // the current, visible page.
            tabPage.ParentChartBase = this;
            tabPage.Visible = false;
            tabPages.Add(tabPage);
            Charts.Add(tabPage);
        }

        /// <summary>
        /// Closes the tabs with these chart ids, shows a neighbour when the current one closes,
        /// and raises CloseTabPage.
        /// </summary>
        public void BatchDelTabPage(List<uint> chartIdList)
        {
            // CloseTabPage is raised only when at least one listed ChartID matched; ids with no
            // tab are ignored.
            List<string> idList = RemovePages(chartIdList);
            if (idList.Count == 0)
                return;
            LayOut();
            InvalidateRegion(this);
            if (CloseTabPage != null)
                CloseTabPage(idList);
        }

        private List<string> RemovePages(List<uint> chartIdList)
        {
            List<string> idList = new List<string>();
            // This is the index before any removal, so the neighbour chosen below is relative to
            // the current tab's old position.
            int currentIndex = currentTabPage == null ? -1 : tabPages.IndexOf(currentTabPage);
            bool isCurrentRemoved = false;
            // The loop runs backwards so RemoveAt does not shift tabs not yet visited, and
            // Insert(0) keeps the returned ids in tab order.
            for (int i = tabPages.Count - 1; i >= 0; i--)
            {
                TabPage tabPage = tabPages[i];
                if (!chartIdList.Contains(tabPage.ChartID))
                    continue;
                if (tabPage == currentTabPage)
                    isCurrentRemoved = true;
                // Clears the hover reference so a disposed page is never painted as hovered or
                // hit-tested later.
                if (tabPage == hoverTabPage)
                    hoverTabPage = null;
                tabPages.RemoveAt(i);
                Charts.Remove(tabPage);
                idList.Insert(0, tabPage.Id);
                tabPage.Dispose();
            }
            if (isCurrentRemoved)
            {
                // Cleared before the assignment below so that the setter does not short-circuit,
                // and so the event reports null as the old tab.
                currentTabPage = null;
                if (tabPages.Count > 0)
                    CurrentTabPage = tabPages[Math.Max(0, Math.Min(currentIndex, tabPages.Count) - 1)];
            }
            return idList;
        }

        /// <summary>
        /// Closes every tab without raising CloseTabPage.
        /// </summary>
        public void Close()
        {
            // The pages are removed from Charts and disposed one by one, and the list is cleared
            // only after the loop, so the foreach never sees the list change.
            foreach (TabPage tabPage in tabPages)
            {
                Charts.Remove(tabPage);
                tabPage.Dispose();
            }
            tabPages.Clear();
            currentTabPage = null;
            hoverTabPage = null;
            // The scroll position is reset, so the next tab added starts from the left end of the
            // strip.
            firstIndex = 0;
            LayOut();
            InvalidateRegion(this);
        }

        /// <summary>
        /// Places a chart of the given width at the right end of the header strip.
        /// </summary>
        public void AddChart(ChartBase chart, int width)
        {
            headerCharts.Add(new KeyValuePair<ChartBase, int>(chart, width));
            LayOut();
        }

        private void CloseByButton(TabPage tabPage)
        {
            if (IsUserDeleteBeforeEvent && DeleteTabPageBefore != null)
            {
                // The handler gets the first chart inside the tab's content, or null when the tab
                // has no content chart.
                ChartBase content = tabPage.TabPageControl != null && tabPage.TabPageControl.Charts.Count > 0
                    ? tabPage.TabPageControl.Charts[0]
                    : null;
                if (!DeleteTabPageBefore(content))
                    return;
            }
            // Goes through BatchDelTabPage, so a tab closed by its button still raises
            // CloseTabPage and picks a neighbour as current.
            BatchDelTabPage(new List<uint>() { tabPage.ChartID });
        }

        private void AddByButton()
        {
            if (AddNewTabPage == null)
                return;
            ChartBase content = AddNewTabPage();
            if (content == null)
                return;
            TabPage tabPage = new TabPage(ParentControl);
            // A fresh GUID string becomes the Id that CloseTabPage later reports for this tab.
            tabPage.Id = Guid.NewGuid().ToString();
            tabPage.Text = AddHeader;
            tabPage.TabPageControl.IsFill = true;
            // The content is set to fill the tab's content area and is placed at that area's
            // current rectangle; LayOut then sizes the page.
            tabPage.TabPageControl.AddChart(content, tabPage.TabPageControl.ClientRectangle);
            AddTabPage(tabPage);
        }

        #endregion 标签页

        #region 布局

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayOut();
            InvalidateRegion(this);
        }

        /// <summary>
        /// Works in three steps: header charts from the right edge, then tab and button rectangles
        /// in the space left over, then the shared page rectangle with only the current page
        /// visible. The painting and hit-testing code relies on every rectangle it sets here.
        /// </summary>
        private void LayOut()
        {
            int headerHeight = HeaderHeight;
            // Charts in the strip, from the right edge leftwards.
            int right = Right;
            foreach (KeyValuePair<ChartBase, int> pair in headerCharts)
            {
                int width = DPIHelper.Instance.GetDPIValue(pair.Value);
                // Each chart takes its scaled width plus a 4 pixel gap, so two charts of width 50
                // at 100% scaling, with Right 500, start at 446 and 392.
                right -= width + 4;
                // Charts are 4 pixels shorter than the strip and centred in it vertically; the
                // height never goes below zero.
                int height = Math.Max(0, headerHeight - 4);
                pair.Key.ClientRectangle = new Rectangle(right, Top + (headerHeight - height) / 2, width, height);
            }

            List<TabPage> shown = tabPages.FindAll(t => !t.IsHide);
            int addWidth = IsShowAddButton ? DPIHelper.Instance.GetDPIValue(30) : 0;
            int downUpWidth = DPIHelper.Instance.GetDPIValue(20);
            int itemWidth = ItemSize.Width + HeaderPadding;
            int start = Left + (IsDrawLeftLine ? 1 : 0);
            // Space for tabs runs from after the optional left line up to the first header chart,
            // minus the add button. Example: Left 0 with a left line, Right 500, no charts and no
            // add button gives start 1 and available 499.
            int available = right - start - addWidth;
            // At least one tab slot is always given, even when the space is too small. A step
            // width of zero or less makes every shown tab count as fitting.
            int fit = itemWidth > 0 ? Math.Max(1, available / itemWidth) : shown.Count;
            bool isOverflow = shown.Count > fit;
            if (isOverflow)
                fit = Math.Max(1, (available - downUpWidth) / itemWidth);
            // The current tab is always among the tabs shown.
            int current = currentTabPage == null ? -1 : shown.IndexOf(currentTabPage);
            // First firstIndex is pulled back so no blank slots show at the end, then it is
            // shifted just enough to reveal the current tab. Example: six tabs, four fit, current
            // index 5, firstIndex 0: the last check sets it to 5 - 4 + 1 = 2, so tabs 2 to 5 are
            // drawn.
            if (firstIndex > Math.Max(0, shown.Count - fit))
                firstIndex = Math.Max(0, shown.Count - fit);
            if (current >= 0 && current < firstIndex)
                firstIndex = current;
            if (current >= firstIndex + fit)
                firstIndex = current - fit + 1;

            int x = start;
            for (int i = 0; i < shown.Count; i++)
            {
                TabPage tabPage = shown[i];
                if (i < firstIndex || i >= firstIndex + fit || headerHeight == 0)
                {
                    // Tabs scrolled out of view, and every tab when there is no header, get an
                    // empty rectangle. Drawing and the hit tests skip empty rectangles.
                    tabPage.TextRect = Rectangle.Empty;
                    continue;
                }
                tabPage.TextRect = new Rectangle(x, Top, ItemSize.Width, headerHeight);
                x += itemWidth;
            }
            // The add button follows right after the last drawn tab, not at the strip's right end.
            addRect = IsShowAddButton && headerHeight > 0 ? new Rectangle(x, Top, addWidth, headerHeight) : Rectangle.Empty;
            // The list button sits at the right end of the tab area, just left of the first header
            // chart.
            downUpRect = isOverflow && headerHeight > 0 ? new Rectangle(right - downUpWidth, Top, downUpWidth, headerHeight) : Rectangle.Empty;

            // Every page gets the same area below the strip; switching tabs only changes which one
            // is visible.
            Rectangle pageRect = new Rectangle(Left, Top + headerHeight, Width, Math.Max(0, Height - headerHeight));
            foreach (TabPage tabPage in tabPages)
            {
                tabPage.Visible = tabPage == currentTabPage;
                tabPage.ClientRectangle = pageRect;
            }
        }

        #endregion 布局

        #region 绘制

        private Rectangle GetCloseRect(TabPage tabPage)
        {
            // The current tab's close button is sized by the selected image when there is one,
            // matching what DrawTab draws.
            Image image = tabPage == currentTabPage ? (Close_Select_Image ?? Close_Image) : Close_Image;
            if (image == null || tabPage.TextRect.IsEmpty)
                return Rectangle.Empty;
            Rectangle rect = tabPage.TextRect;
            // The button is placed 6 pixels in from the tab's right edge and centred vertically,
            // so a 16 pixel image in a tab from x 0 to 100 spans x 78 to 94.
            return new Rectangle(rect.Right - image.Width - 6, rect.Top + (rect.Height - image.Height) / 2, image.Width, image.Height);
        }

        private bool IsCloseShown(TabPage tabPage)
        {
            // Shown on every tab when IsAlwaysShowCloseButton is set; otherwise only on the
            // current tab and the tab under the mouse.
            return IsShowCloseButton && (IsAlwaysShowCloseButton || tabPage == currentTabPage || tabPage == hoverTabPage);
        }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            int headerHeight = HeaderHeight;
            if (headerHeight <= 0)
                return;
            Rectangle header = new Rectangle(Left, Top, Width, headerHeight);
            if (BackgroundBrush != null)
                graphics.FillRectangle(BackgroundBrush, header);
            Pen borderPen = Header_Border_Pen ?? PenManager.Pen_153_153_153;
            foreach (TabPage tabPage in tabPages)
            {
                if (tabPage.TextRect.IsEmpty)
                    continue;
                DrawTab(graphics, tabPage, borderPen);
            }
            int bottom = Top + headerHeight - 1;
            // Unless IsDrawBottomLineForCurrentTabPage is set, the bottom line is broken under the
            // current tab, so that tab joins the page below it.
            if (currentTabPage != null && !currentTabPage.TextRect.IsEmpty && !IsDrawBottomLineForCurrentTabPage)
            {
                graphics.DrawLine(borderPen, Left, bottom, currentTabPage.TextRect.Left, bottom);
                graphics.DrawLine(borderPen, currentTabPage.TextRect.Right, bottom, Right, bottom);
            }
            else
                graphics.DrawLine(borderPen, Left, bottom, Right, bottom);
            if (IsDrawLeftLine)
                graphics.DrawLine(borderPen, Left, Top, Left, bottom);

            if (!addRect.IsEmpty)
            {
                // Pressed takes priority over hover, and hover over normal. A missing image for
                // the state leaves the button undrawn.
                Image image = isAddDown ? Add_Click_Image : (isHoverAdd ? Add_Hover_Image : Add_Image);
                if (image != null)
                    graphics.DrawImage(image, addRect.Left + (addRect.Width - image.Width) / 2, addRect.Top + (addRect.Height - image.Height) / 2, image.Width, image.Height);
            }
            if (!downUpRect.IsEmpty)
            {
                Image image = isDownUpDown ? Down_Up_Click_Image : (isHoverDownUp ? Down_Up_Hover_Image : Down_Up_Image);
                if (image != null)
                    graphics.DrawImage(image, downUpRect.Left + (downUpRect.Width - image.Width) / 2, downUpRect.Top + (downUpRect.Height - image.Height) / 2, image.Width, image.Height);
            }
        }

        /// <summary>
        /// Paints one tab: its background, its caption cut short with an ellipsis when it does not
        /// fit, and its close button when that is due to show.
        /// </summary>
        private void DrawTab(Graphics graphics, TabPage tabPage, Pen borderPen)
        {
            Rectangle rect = tabPage.TextRect;
            bool isCurrent = tabPage == currentTabPage;
            bool isHover = tabPage == hoverTabPage;
            if (IsUseBackImage)
            {
                Image image = isCurrent ? ImageIconManager.Tab_selected_image : (isHover ? ImageIconManager.Tab_hover_image : ImageIconManager.Tab_back_image);
                graphics.DrawImage(image, rect);
            }
            else
            {
                SolidBrush brush = isCurrent ? Header_SelectedBrush : (isHover ? Header_HoverBrush : Header_NormalBrush);
                if (brush != null)
                    graphics.FillRectangle(brush, rect);
                // Only the top and right edges are drawn. A tab's left edge is the previous tab's
                // right line, or the strip's left line for the first tab.
                graphics.DrawLine(borderPen, rect.Left, rect.Top, rect.Right, rect.Top);
                graphics.DrawLine(borderPen, rect.Right, rect.Top, rect.Right, rect.Bottom - 1);
            }
            Rectangle textRect = new Rectangle(rect.Left + 4, rect.Top, rect.Width - 8, rect.Height);
            if (IsShowCloseButton)
                textRect.Width -= Close_Image != null ? Close_Image.Width + 6 : 0;
            Font font = FontHelper.GetCurrentFont(isCurrent && IsFontBlodSelectedPage, true, false);
            // The flag is recalculated on every paint against the space this paint gives the
            // caption.
            tabPage.IsShowEllipsis = graphics.MeasureString(tabPage.Text, font).Width > textRect.Width;
            SolidBrush fontBrush = isCurrent ? Header_Selected_Font_Brush : Header_Font_Brush;
            // The shared format is copied, so setting trimming and no-wrap does not change the
            // shared instance, and the using block disposes the copy.
            using (StringFormat format = new StringFormat(StringFormatManager.StringFormat_VCenter_HCenter))
            {
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.FormatFlags |= StringFormatFlags.NoWrap;
                graphics.DrawString(tabPage.Text, font, fontBrush ?? BrushManager.Brush_56_56_56, textRect, format);
            }
            if (IsCloseShown(tabPage))
            {
                Image image = isCurrent ? (Close_Select_Image ?? Close_Image) : Close_Image;
                Rectangle closeRect = GetCloseRect(tabPage);
                if (image != null && !closeRect.IsEmpty)
                    graphics.DrawImage(image, closeRect);
            }
        }

        #endregion 绘制

        #region 鼠标

        private TabPage GetTabPageAt(Point point)
        {
            // The first tab in list order whose laid-out rectangle holds the point wins; tabs that
            // are not drawn have empty rectangles and never match.
            foreach (TabPage tabPage in tabPages)
            {
                if (!tabPage.TextRect.IsEmpty && tabPage.TextRect.Contains(point))
                    return tabPage;
            }
            return null;
        }

        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            TabPage hover = GetTabPageAt(e.Location);
            bool hoverClose = hover != null && IsCloseShown(hover) && GetCloseRect(hover).Contains(e.Location);
            bool hoverAdd = addRect.Contains(e.Location);
            bool hoverDownUp = downUpRect.Contains(e.Location);
            // Flags and cursor are updated, and a repaint asked for, only when something under the
            // mouse has changed, so plain movement inside one area causes no repaint.
            if (hover != hoverTabPage || hoverClose != isHoverClose || hoverAdd != isHoverAdd || hoverDownUp != isHoverDownUp)
            {
                hoverTabPage = hover;
                isHoverClose = hoverClose;
                isHoverAdd = hoverAdd;
                isHoverDownUp = hoverDownUp;
                if (ParentControl != null)
                    ParentControl.Cursor = hover != null || hoverAdd || hoverDownUp ? Cursors.Hand : Cursors.Default;
                InvalidateRegion(this);
            }
        }

        public override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // The pressed flags are cleared too, so a press on the add button that leaves the
            // control does not add a tab on a later mouse up.
            if (hoverTabPage != null || isHoverAdd || isHoverDownUp || isAddDown || isDownUpDown)
            {
                hoverTabPage = null;
                isHoverClose = false;
                isHoverAdd = false;
                isHoverDownUp = false;
                isAddDown = false;
                isDownUpDown = false;
                if (ParentControl != null)
                    ParentControl.Cursor = Cursors.Default;
                InvalidateRegion(this);
            }
        }

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            // Clicks in the page area below the strip are left to the page.
            if (e.Location.Y >= Top + HeaderHeight)
                return;
            if (addRect.Contains(e.Location))
            {
                // Only the pressed state is recorded here; the tab is added on mouse up and only
                // if the release is still over the button.
                isAddDown = true;
                InvalidateRegion(this);
                return;
            }
            if (downUpRect.Contains(e.Location))
            {
                isDownUpDown = true;
                InvalidateRegion(this);
                // Unlike the add button, the list opens on the press itself; mouse up only clears
                // the pressed look.
                ShowPageList();
                return;
            }
            TabPage tabPage = GetTabPageAt(e.Location);
            if (tabPage == null)
                return;
            if (e.Button == MouseButtons.Right && IsShowRightMenu)
            {
                // The tab is made current before the menu opens, so the menu always acts on a tab
                // that is already shown.
                CurrentTabPage = tabPage;
                ShowRightMenu(tabPage, e.Location);
                return;
            }
            // A left click on a visible close button closes the tab without selecting it first.
            // Any other click on a tab selects it.
            if (e.Button == MouseButtons.Left && IsCloseShown(tabPage) && GetCloseRect(tabPage).Contains(e.Location))
            {
                CloseByButton(tabPage);
                return;
            }
            CurrentTabPage = tabPage;
        }

        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);
            if (isAddDown)
            {
                isAddDown = false;
                InvalidateRegion(this);
                // A press that started on the add button but was released elsewhere cancels the
                // add.
                if (addRect.Contains(e.Location))
                    AddByButton();
            }
            if (isDownUpDown)
            {
                isDownUpDown = false;
                InvalidateRegion(this);
            }
        }

        private void ShowRightMenu(TabPage tabPage, Point location)
        {
            // The menu is built and subscribed only once and reused. Its height is three items
            // plus 3 pixels.
            if (rightMenu == null)
            {
                rightMenu = new DropContextMenu();
                List<Item> itemList = new List<Item>()
                {
                    new Item { ItemText = "关闭标签页", Name = "closethis", Item_Type = Item.ItemType.Text },
                    new Item { ItemText = "关闭其他标签", Name = "closeothers", Item_Type = Item.ItemType.Text },
                    new Item { ItemText = "关闭全部标签", Name = "closeall", Item_Type = Item.ItemType.Text }
                };
                rightMenu.IsDrawTopLine = true;
                rightMenu.IconBackground = BrushManager.Brush_222_222_222;
                rightMenu.BackgroundBrush = BrushManager.Brush_253_253_253;
                rightMenu.Size = new Size(DPIHelper.Instance.GetDPIValue(110), itemList.Count * itemList[0].ItemHeight + 3);
                rightMenu.ItemList = itemList;
                rightMenu.SelectedItemChanged += rightMenu_SelectedItemChanged;
            }
            rightMenuTabPage = tabPage;
            // The menu opens at the click point in the coordinates of ParentControl.
            rightMenu.Show(ParentControl, location, "");
        }

        private void rightMenu_SelectedItemChanged(Item item)
        {
            TabPage tabPage = rightMenuTabPage;
            // The target is cleared before use, so a later selection cannot act on a stale tab,
            // and a tab closed meanwhile is ignored by the Contains check below.
            rightMenuTabPage = null;
            if (item == null || tabPage == null || !tabPages.Contains(tabPage))
                return;
            List<uint> idList = new List<uint>();
            foreach (TabPage page in tabPages)
            {
                // The menu item's Name decides the set of tabs to close. Example: "closeothers"
                // with a single tab collects nothing, and then nothing happens.
                if (item.Name == "closeall" || (item.Name == "closethis" && page == tabPage) || (item.Name == "closeothers" && page != tabPage))
                    idList.Add(page.ChartID);
            }
            if (idList.Count > 0)
                BatchDelTabPage(idList);
        }

        /// <summary>
        /// Lists every tab; the one picked becomes current.
        /// </summary>
        private void ShowPageList()
        {
            if (pageListMenu == null)
            {
                pageListMenu = new DropContextMenu();
                pageListMenu.IsDrawTopLine = true;
                pageListMenu.BackgroundBrush = BrushManager.Brush_253_253_253;
                pageListMenu.SelectedItemChanged += pageListMenu_SelectedItemChanged;
            }
            // Rebuilt on every opening from the non-hidden tabs, so it always shows the current
            // captions. Each item carries its page in Tag.
            List<Item> itemList = new List<Item>();
            foreach (TabPage tabPage in tabPages)
            {
                if (!tabPage.IsHide)
                    itemList.Add(new Item { ItemText = tabPage.Text, Name = tabPage.ChartID.ToString(), Item_Type = Item.ItemType.Text, Tag = tabPage });
            }
            if (itemList.Count == 0)
                return;
            // At least 120 pixels before scaling or one tab width, whichever is larger, and the
            // menu is right-aligned under the list button.
            pageListMenu.Size = new Size(Math.Max(ItemSize.Width, DPIHelper.Instance.GetDPIValue(120)), itemList.Count * itemList[0].ItemHeight + 3);
            pageListMenu.ItemList = itemList;
            pageListMenu.Show(ParentControl, new Point(downUpRect.Right - pageListMenu.Size.Width, downUpRect.Bottom),
                currentTabPage == null ? "" : currentTabPage.Text);
        }

        private void pageListMenu_SelectedItemChanged(Item item)
        {
            TabPage tabPage = item == null ? null : item.Tag as TabPage;
            // A page closed while the list was open is ignored.
            if (tabPage != null && tabPages.Contains(tabPage))
                CurrentTabPage = tabPage;
        }

        #endregion 鼠标

        public override void Dispose()
        {
            base.Dispose();
            tabPages.Clear();
            headerCharts.Clear();
            currentTabPage = null;
            hoverTabPage = null;
            // The events are set to null so that this control no longer holds references to its
            // subscribers.
            TabPageSelectedChanged = null;
            CloseTabPage = null;
            AddNewTabPage = null;
            DeleteTabPageBefore = null;
            if (rightMenu != null)
            {
                // Each menu is unsubscribed before it is disposed, and the field is set to null.
                rightMenu.SelectedItemChanged -= rightMenu_SelectedItemChanged;
                rightMenu.Dispose();
                rightMenu = null;
            }
            if (pageListMenu != null)
            {
                pageListMenu.SelectedItemChanged -= pageListMenu_SelectedItemChanged;
                pageListMenu.Dispose();
                pageListMenu = null;
            }
            ParentControl = null;
        }
    }
}
