using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;

namespace CalveTor.UI.Module.Analysis.CenterControl
{
    /// <summary>
    /// Strip of icons at the right end of a column header: collect (star), edit parameters and
    /// filter. A star or filter that is on stays shown in red; the others show while the mouse is
    /// on the column. Clicking an icon raises ExpandClickEvent with the column index.
    /// </summary>
    public class ExpandMenu : ChartBase
    {
        public enum ExpandType
        {
            Collect,
            Edit,
            Filter
        }

        public delegate void ExpandClickEventHandler(ExpandType expandType, int columnIndex);
        public delegate void MouseButtonRightHandler(Point location, int colIndex);
        public delegate void MouseUpHandler();

        public event ExpandClickEventHandler ExpandClickEvent;
        public event MouseButtonRightHandler MouseButtonRightEvent;
        public event MouseUpHandler MouseUpClick;

        private bool isHideParamter;
        private int refreshLeft;
        private ExpandType? hoverType;
        private ExpandType? pressedType;
        private readonly Dictionary<ExpandType, Rectangle> iconRects = new Dictionary<ExpandType, Rectangle>();

        public int ColumnIndex { get; set; }

        /// <summary>
        /// Fill behind the icons: the header background of the column.
        /// </summary>
        public SolidBrush BackSolidBrush { get; set; }

        private bool isCollected;
        public bool IsCollected
        {
            get { return isCollected; }
            set { isCollected = value; InvalidateRegion(this); }
        }

        private bool isFiltered;
        public bool IsFiltered
        {
            get { return isFiltered; }
            set { isFiltered = value; InvalidateRegion(this); }
        }

        /// <summary>
        /// A filter operation is pending elsewhere, so the filter icon is greyed and does nothing.
        /// </summary>
        public bool IsHasOperation { get; set; }

        private bool isCollectVisible;
        public bool IsCollectVisible
        {
            get { return isCollectVisible; }
            set { isCollectVisible = value; InvalidateRegion(this); }
        }

        private bool isEditVisible;
        public bool IsEditVisible
        {
            get { return isEditVisible; }
            set { isEditVisible = value; InvalidateRegion(this); }
        }

        private bool isFilterVisible;
        public bool IsFilterVisible
        {
            get { return isFilterVisible; }
            set { isFilterVisible = value; InvalidateRegion(this); }
        }

        /// <summary>
        /// The column is selected: icons are drawn white on its dark header.
        /// </summary>
        public bool IsColumnSelected { get; set; }

        public bool IsMouseOnCloumn { get; set; }

        /// <summary>
        /// A window opened from this menu is showing.
        /// </summary>
        public bool OtherControlShowing { get; set; }

        /// <summary>
        /// The column has no menu.
        /// </summary>
        public bool IsForbidden { get; set; }

        public bool IsForbiddenCollect { get; set; }

        public bool IsForbiddenEdit { get; set; }

        public bool IsForbiddenFilter { get; set; }

        /// <summary>
        /// Set while the column is dragged: the menu is drawn in the foreground at the dragged
        /// position.
        /// </summary>
        public bool IsRefreshForeground { get; set; }

        /// <summary>
        /// With the parameter rows hidden the header is low, so the icons go side by side.
        /// </summary>
        public void SetShowType(bool isHideParamter)
        {
            this.isHideParamter = isHideParamter;
            InvalidateRegion(this);
        }

        /// <summary>
        /// Draws the menu at left (host coordinates) on the foreground.
        /// </summary>
        public void RefreshForeground(int left)
        {
            refreshLeft = left;
            IsRefreshForeground = true;
            InvalidateForeground(this);
        }

        private List<ExpandType> GetShownTypes()
        {
            List<ExpandType> types = new List<ExpandType>();
            if (IsForbidden)
                return types;
            if (isCollectVisible && !IsForbiddenCollect)
                types.Add(ExpandType.Collect);
            if (isEditVisible && !IsForbiddenEdit)
                types.Add(ExpandType.Edit);
            if (isFilterVisible && !IsForbiddenFilter)
                types.Add(ExpandType.Filter);
            return types;
        }

        private Image GetImage(ExpandType type)
        {
            bool isHover = hoverType == type;
            switch (type)
            {
                case ExpandType.Collect:
                    if (isCollected)
                        return isHover ? ImageIconManager.Collect_Red_Hover_Image : ImageIconManager.Collect_Red_Normal_Image;
                    if (IsColumnSelected)
                        return isHover ? ImageIconManager.Collect_Write_Hover_Image : ImageIconManager.Collect_Write_Normal_Image;
                    return isHover ? ImageIconManager.Collect_Black_Hover_Image : ImageIconManager.Collect_Black_Normal_Image;
                case ExpandType.Edit:
                    if (IsColumnSelected)
                        return isHover ? ImageIconManager.Edit_Write_Hover_Image : ImageIconManager.Edit_Write_Noaml_Image;
                    return isHover ? ImageIconManager.Edit_Black_Hover_Image : ImageIconManager.Edit_Black_Normal_Image;
                default:
                    if (IsHasOperation && !isFiltered)
                        return isHover ? ImageIconManager.Filter_Hover_Disble_Image : ImageIconManager.Filter_Normal_Disble_Image;
                    if (isFiltered)
                        return isHover ? ImageIconManager.Filter_Red_Hover_Image : ImageIconManager.Filter_Red_Normal_Image;
                    if (IsColumnSelected)
                        return isHover ? ImageIconManager.Filter_Write_Hover_Image : ImageIconManager.Filter_Write_Normal_Image;
                    return isHover ? ImageIconManager.Filter_Black_Hover_Image : ImageIconManager.Filter_Black_Normal_Image;
            }
        }

        /// <summary>
        /// Places the icons from the top (or, side by side, from the right) of a menu at left.
        /// </summary>
        private void LayOutIcons(int left)
        {
            iconRects.Clear();
            List<ExpandType> types = GetShownTypes();
            int x = left + Width;
            int y = Top + 2;
            foreach (ExpandType type in types)
            {
                Image image = GetImage(type);
                if (image == null)
                    continue;
                if (isHideParamter)
                {
                    x -= image.Width + 1;
                    iconRects[type] = new Rectangle(x, Top + (Height - image.Height) / 2, image.Width, image.Height);
                }
                else
                {
                    iconRects[type] = new Rectangle(left + (Width - image.Width) / 2, y, image.Width, image.Height);
                    y += image.Height + 2;
                }
            }
        }

        private void DrawMenu(Graphics graphics, int left)
        {
            Rectangle rect = new Rectangle(left, Top, Width, Height);
            if (BackSolidBrush != null)
                graphics.FillRectangle(BackSolidBrush, rect);
            LayOutIcons(left);
            foreach (KeyValuePair<ExpandType, Rectangle> pair in iconRects)
            {
                Image image = GetImage(pair.Key);
                if (image != null && rect.Contains(pair.Value.Location))
                    graphics.DrawImage(image, pair.Value);
            }
        }

        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            if (IsForbidden || IsRefreshForeground)
                return;
            DrawMenu(graphics, Left);
        }

        public override void DrawForeground(Graphics graphics)
        {
            base.DrawForeground(graphics);
            if (IsRefreshForeground && !IsForbidden)
                DrawMenu(graphics, refreshLeft);
        }

        private ExpandType? GetTypeAt(Point point)
        {
            LayOutIcons(Left);
            foreach (KeyValuePair<ExpandType, Rectangle> pair in iconRects)
            {
                if (pair.Value.Contains(point))
                    return pair.Key;
            }
            return null;
        }

        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            ExpandType? type = GetTypeAt(e.Location);
            if (type != hoverType)
            {
                hoverType = type;
                if (ParentControl != null)
                    ParentControl.Cursor = type.HasValue ? Cursors.Hand : Cursors.Default;
                InvalidateRegion(this);
            }
        }

        public override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if (hoverType.HasValue)
            {
                hoverType = null;
                if (ParentControl != null)
                    ParentControl.Cursor = Cursors.Default;
                InvalidateRegion(this);
            }
        }

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            if (IsForbidden)
                return;
            if (e.Button == MouseButtons.Right)
            {
                if (MouseButtonRightEvent != null)
                    MouseButtonRightEvent(e.Location, ColumnIndex);
                return;
            }
            ExpandType? type = GetTypeAt(e.Location);
            if (type == ExpandType.Filter && IsHasOperation && !isFiltered)
                return;
            pressedType = type;
        }

        /// <summary>
        /// The icon acts on release over the icon pressed: the host closes open pop-ups on the
        /// press, after the charts have had it, so a menu opened by the press would close at once.
        /// </summary>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);
            if (MouseUpClick != null)
                MouseUpClick();
            ExpandType? type = pressedType;
            pressedType = null;
            if (type.HasValue && e != null && GetTypeAt(e.Location) == type && ExpandClickEvent != null)
                ExpandClickEvent(type.Value, ColumnIndex);
        }

        public override void Dispose()
        {
            base.Dispose();
            ExpandClickEvent = null;
            MouseButtonRightEvent = null;
            MouseUpClick = null;
            BackSolidBrush = null;
            iconRects.Clear();
            ParentControl = null;
        }
    }
}
