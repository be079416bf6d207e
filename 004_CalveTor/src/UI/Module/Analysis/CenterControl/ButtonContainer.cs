/*
 * Draws a row or column of image buttons onto a Graphics surface and maps later mouse clicks back
 * to those buttons. A caller sets the size, location, padding, spacing, direction and brushes,
 * binds a list of ImgButtonItem, and calls DrawControl on each paint. That pass lays the buttons
 * out along one axis and stores each drawn image rectangle in _recRecords. The click lookups
 * search only those stored rectangles, so they return -1 until a draw has run. For a hit,
 * MouseClick raises OnButtonClick with the item and the group name.
 */
using CalveTor.Global;
using CalveTor.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Module.Analysis.CenterControl
{
    public class ButtonContainer
    {
        /// <summary>
        /// Image rectangles from the last DrawControl, stored by each item's Index rather than its
        /// list order. Slots of items without images stay Rectangle.Empty, which neither hit test
        /// can match.
        /// </summary>
        private Rectangle[] _recRecords;
        /// <summary>
        /// Paints the container background, then walks the items once. One cursor advances for
        /// backgrounds and another for images, each by the button size plus _splitLength along the
        /// chosen axis. Any exception, such as an Index beyond the list size or an ImageIndex
        /// outside ImageCollection, stops the rest of the pass and is only logged.
        /// </summary>
        public void DrawControl(Graphics graphics)
        {
            try
            {
                // While filling is on, the brush for the current IsSelected state must be set
                // before drawing.
                if (_bFillBgColor)
                {
                    Rectangle rec = new Rectangle(_location.X, _location.Y, _width, _height);
                    if (_bFillBgColor) graphics.FillRectangle(IsSelected ? _bgBrushFocus : _bgBrushNormal, rec);
                }

                if (_dataSource != null)
                {
                    // Reallocated on every pass so rectangles from an earlier, differently sized
                    // list never survive.
                    _recRecords = new Rectangle[_dataSource.Count];
                    // Both cursors start at _paddingLeft but move separately. Backgrounds advance
                    // only for items with BShowBgColor while filling is on, and images only for
                    // items that have an ImageCollection.
                    int pointToDraw = _paddingLeft;//每个按钮左边绘图的起始位置
                    int innerbuttonOffsetX = _paddingLeft;
                    int innerbuttonOffsetY;
                    foreach (ImgButtonItem imgButtonItem in DataSource)
                    {
                        if (imgButtonItem == null)
                        {
                            continue;
                        }
                        if (imgButtonItem.BShowBgColor && _bFillBgColor)
                        {
                            if (_drawingDirection == 0)
                            {
                                // Horizontal layout centers the background across the container
                                // height, e.g. _height 40 and a button height of 30 give an offset
                                // of 5.
                                innerbuttonOffsetY = (_height - imgButtonItem.ButtonSize.Height) / 2;
                                Rectangle bgRectangle = new Rectangle(_location.X + pointToDraw, _location.Y + innerbuttonOffsetY, imgButtonItem.ButtonSize.Width,
                                                                      imgButtonItem.ButtonSize.Height);
                                if (imgButtonItem.Visible) graphics.FillRectangle(new SolidBrush(imgButtonItem.BgColor), bgRectangle);

                                pointToDraw += _splitLength + imgButtonItem.ButtonSize.Width;//为下一个按钮准备数值
                            }
                            else
                            {
                                // In vertical layout the same variable holds the x offset,
                                // centering the button across the container width.
                                innerbuttonOffsetY = (_width - imgButtonItem.ButtonSize.Width) / 2;
                                Rectangle bgRectangle = new Rectangle(_location.X + innerbuttonOffsetY, _location.Y + pointToDraw, imgButtonItem.ButtonSize.Width,
                                                                      imgButtonItem.ButtonSize.Height);
                                if (imgButtonItem.Visible) graphics.FillRectangle(new SolidBrush(imgButtonItem.BgColor), bgRectangle);

                                pointToDraw += _splitLength + imgButtonItem.ButtonSize.Height;//为下一个按钮准备数值 
                            }

                        }
                        if (imgButtonItem.ImageCollection != null)
                        {
                            if (_drawingDirection == 0)
                            {
                                // Worked example: _height 40, a 24x24 image, button width 50,
                                // _paddingLeft 10 and zero offsets give a y offset of 8 and x =
                                // _location.X + 10 + 13. The next button's image then starts at 10
                                // + _splitLength + 50.
                                innerbuttonOffsetY = (_height - imgButtonItem.ImageCollection[imgButtonItem.ImageIndex].Size.Height) / 2 + imgButtonItem.ImgOffSetY;
                                int centerByButtonWidth = (imgButtonItem.ButtonSize.Width - imgButtonItem.ImageCollection[imgButtonItem.ImageIndex].Size.Width) / 2;
                                Rectangle imgRectangle = new Rectangle(_location.X + innerbuttonOffsetX + centerByButtonWidth + imgButtonItem.ImgOffSetX, _location.Y + innerbuttonOffsetY,
                                                                       imgButtonItem.ImageCollection[imgButtonItem.ImageIndex].Size.Width,
                                                                       imgButtonItem.ImageCollection[imgButtonItem.ImageIndex].Size.Height);
                                // Hidden items are not painted but still take up space and still
                                // get a hit rectangle.
                                if (imgButtonItem.Visible) graphics.DrawImage(imgButtonItem.ImageCollection[imgButtonItem.ImageIndex], imgRectangle);
                                innerbuttonOffsetX += _splitLength + imgButtonItem.ButtonSize.Width;//为下一个按钮准备数值

                                // Index must lie in 0..Count-1, or this write throws and ends the
                                // pass.
                                _recRecords[imgButtonItem.Index] = imgRectangle;
                            }
                            else
                            {
                                // Mirrors the horizontal case: ImgOffSetX shifts the image across
                                // the width and ImgOffSetY shifts it along the column.
                                innerbuttonOffsetY = (_width - imgButtonItem.ImageCollection[imgButtonItem.ImageIndex].Size.Width) / 2 + imgButtonItem.ImgOffSetX;
                                int centerByButtonHeight = (imgButtonItem.ButtonSize.Height - imgButtonItem.ImageCollection[imgButtonItem.ImageIndex].Size.Height) / 2;
                                Rectangle imgRectangle = new Rectangle(_location.X + innerbuttonOffsetY, _location.Y + innerbuttonOffsetX + centerByButtonHeight + imgButtonItem.ImgOffSetY,
                                                                       imgButtonItem.ImageCollection[imgButtonItem.ImageIndex].Size.Width,
                                                                       imgButtonItem.ImageCollection[imgButtonItem.ImageIndex].Size.Height);
                                if (imgButtonItem.Visible) graphics.DrawImage(imgButtonItem.ImageCollection[imgButtonItem.ImageIndex], imgRectangle);
                                innerbuttonOffsetX += _splitLength + imgButtonItem.ButtonSize.Height;//为下一个按钮准备数值

                                _recRecords[imgButtonItem.Index] = imgRectangle;
                            }
                        }

                    }
                }


            }
            catch (Exception ee)
            {
                LogUtility.LogMessage("ButtonContainer" + ee.Message + ee.StackTrace);
            }

        }

        #region 背景设置
        private Color _bgColor;
        private Brush _bgBrushNormal;
        private Brush _bgBrushFocus;
        private bool _bFillBgColor = true;
        /// <summary>
        /// When false, neither the container background nor any item background is painted, and the
        /// background cursor never advances.
        /// </summary>
        public bool BFillBgColor
        {
            set { _bFillBgColor = value; }
        }
        /// <summary>
        /// 背景颜色
        /// </summary>
        public Color BgColor
        {
            get { return _bgColor; }
            set { _bgColor = value; }
        }
        public Brush BgBrushNormal
        {
            get { return _bgBrushNormal; }
            set { _bgBrushNormal = value; }
        }
        public Brush BgBrushFocus
        {
            get { return _bgBrushFocus; }
            set { _bgBrushFocus = value; }
        }
        #endregion

        /// <summary>
        /// 绘画方向（默认横向）
        /// </summary>
        private int _drawingDirection = 0;

        /// <summary>
        /// 绘画方向（0：横向；1：纵向）
        /// </summary>
        public int DrawingDirection
        {
            set { _drawingDirection = value; }
        }

        #region 容器属性
        private int _splitLength;
        /// <summary>
        /// 间距
        /// </summary>
        public int SplitLength
        {
            set { _splitLength = value; }
        }
        private int _paddingLeft;
        /// <summary>
        /// 左边距
        /// </summary>
        public int PaddingLeft
        {
            set { _paddingLeft = value; }
        }
        private int _paddingRight;
        /// <summary>
        /// 右边距
        /// </summary>
        public int PaddingRight
        {
            set { _paddingRight = value; }
        }
        /// <summary>
        /// Public fields, normally set through SetWidthHeight; DrawControl centers items against
        /// them.
        /// </summary>
        public int _height;
        public int _width;
        private Point _location;
        public Point Location
        {
            set { _location = value; }
        }
        #endregion
        private List<ImgButtonItem> _dataSource;

        public List<ImgButtonItem> DataSource
        {
            get { return _dataSource; }
        }
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }
        /// <summary>
        /// Returns the _recRecords slot whose interior strictly contains the point, so clicks on a
        /// rectangle's edge pixels miss. When rectangles overlap, the lowest slot wins.
        /// </summary>
        public int FindButtonByPosition(Point clickPosition)
        {
            if (_recRecords == null) return -1;
            for (int i = 0; i < _recRecords.Length; i++)
            {
                Rectangle rectangle = _recRecords[i];
                if (clickPosition.X > rectangle.X && clickPosition.X < rectangle.X + rectangle.Width &&
                    clickPosition.Y > rectangle.Y && clickPosition.Y < rectangle.Y + rectangle.Height)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Stores the caller's list itself, so later changes to it show on the next draw, and
        /// Dipose clears that same list.
        /// </summary>
        public void BindingData(List<ImgButtonItem> dataSource)
        {
            _dataSource = dataSource;
        }
        public ButtonContainer()
            : this(null)
        {
        }
        public ButtonContainer(List<ImgButtonItem> dataSource)
        {
            _dataSource = dataSource;
        }

        private string _groupName;

        public void SetGroupName(string groupName)
        {
            _groupName = groupName;
        }

        public void SetWidthHeight(int width, int height)
        {
            _width = width;
            _height = height;
        }
        /// <summary>
        /// 根据按下的位置监测可用于回调的下标索引
        /// </summary>
        /// <param name="clickLocation"></param>
        /// <returns></returns>
        public int FindClickButtonIndex(Point clickLocation)
        {
            try
            {
                if (_recRecords == null || _recRecords.Length == 0) return -1;
                for (int i = 0; i < _recRecords.Length; i++)
                {
                    if (_recRecords[i].Contains(clickLocation))
                    {
                        return i;
                    }
                }
                return -1;
            }
            catch (Exception ex)
            {
                LogUtility.LogTreeMessage("ButtonContainer:" + ex.Message);
                return -1;
            }
        }


        public delegate void DOnButtonClick(ImgButtonItem buttonItem, string groupName, object sender);
        public event DOnButtonClick OnButtonClick;
        /// <summary>
        /// The returned slot is an item Index but is used here as a list position, so the matching
        /// item is passed only when each Index equals its position. The Count check drops slots
        /// past the end of the list.
        /// </summary>
        public void MouseClick(object sender, MouseEventArgs e)
        {
            int index = FindButtonByPosition(e.Location);
            if (index == -1) return;
            if (_dataSource == null) return;
            if (OnButtonClick != null && index < _dataSource.Count)
            {
                OnButtonClick(_dataSource[index], _groupName, sender);
            }
        }

        /// <summary>
        /// Detaches all handlers and drops the brushes, the list and the rectangles; the lookups
        /// then return -1 until data is bound again and redrawn.
        /// </summary>
        public void Dipose()
        {
            OnButtonClick = null;
            _bgBrushNormal = null;
            _bgBrushFocus = null;
            if (_dataSource != null)
            {
                _dataSource.Clear();
                _dataSource.TrimExcess();
                _dataSource = null;
            }
            _recRecords = null;
        }
    }
    /// <summary>
    /// Describes one button: its size, which sets how far the layout cursor advances, the image
    /// chosen by ImageIndex from ImageCollection, an optional background color and pixel offsets
    /// for the image.
    /// </summary>
    public class ImgButtonItem
    {
        public ImgButtonItem()
        {
            BShowTitle = false;
        }
        /// <summary>
        /// Slot in the container's rectangle array; it must be unique and below the bound list's
        /// Count.
        /// </summary>
        public int Index { get; set; }
        public string Title { get; set; }
        public Image[] ImageCollection { get; set; }

        public int ImageIndex { get; set; }
        public Size ButtonSize { get; set; }
        public Point ImageLocation { get; set; }
        public bool BShowTitle { get; set; }

        public bool BShowBgColor { get; set; }

        public Color BgColor { get; set; }

        /// <summary>
        /// Defaults to false, so an item is not painted until this is set, although DrawControl
        /// still lays it out.
        /// </summary>
        public bool Visible { get; set; }
        public string Mark { get; set; }
        public int Status { get; set; }
        public int ImgOffSetX { get; set; }
        public int ImgOffSetY { get; set; }

    }




}
