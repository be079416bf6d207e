/*
 * Plain data holders for a curve chart, with no drawing or computation of their own. CurveData
 * carries the axis type, value range, average-line and X-axis flags, a target price and special
 * price lines keyed by price, together with a list of LineData series. Each LineData holds its
 * name, brush, pen and value range plus a list of PointValue X/Y pairs. DrawSepcicalPrice
 * describes one marker line with its type, side flags and colour. The CurveData and LineData
 * constructors start each list empty rather than null.
 */
using System.Collections.Generic;
using System.Drawing;
using CalveTor.UI.Base;

namespace CalveTor.UI.Controls.SolveZa.CommonControls.Curve
{
    /// <summary>
    /// 绘制的数据
    /// </summary>
    public class CurveData
    {
        #region Public Fields
        /// <summary>
        /// Start and end of the plotted range, both 0 until assigned.
        /// </summary>
        public double StartValue;

        public double EndValue;

        /// <summary>
        /// NaN marks a bound that has not been set; test it with double.IsNaN, since NaN compares
        /// unequal to everything, itself included.
        /// </summary>
        public double MaxValue = double.NaN;

        public double MinValue = double.NaN;

        /// <summary>
        /// 是否绘制均线
        /// </summary>
        public bool IsDrawAverageLine;

        /// <summary>
        /// 是否将X坐标设置为0
        /// </summary>
        public bool IsSetXAxisZero;
        #endregion

        #region Private Fileds
        private AxisType _axisType;

        private List<LineData> _lineData;
        #endregion

        #region Properties
        /// <summary>
        ///  走势曲线，K线图，坐标
        /// </summary>
        public AxisType AxisType
        {
            get
            {
                return _axisType;
            }
            set
            {
                _axisType = value;
            }
        }

        /// <summary>
        /// 绘制的数据
        /// </summary>
        public List<LineData> LineData
        {
            get
            {
                return _lineData;
            }
            set
            {
                if (_lineData == null) _lineData = new List<LineData>();
                _lineData = value;
            }
        }
        /// <summary>
        /// Keyed by price, so there is at most one special line per price value: Dictionary.Add
        /// throws on a repeated key, while the indexer replaces the entry.
        /// </summary>
        private Dictionary<double, DrawSepcicalPrice> _drawPriceLines = new Dictionary<double, DrawSepcicalPrice>();
        public Dictionary<double, DrawSepcicalPrice> DrawPriceLines
        {
            get
            {
                // Recreated on demand, so this getter never returns null, even after null has been
                // assigned.
                if (_drawPriceLines == null) _drawPriceLines = new Dictionary<double, DrawSepcicalPrice>();
                return _drawPriceLines;
            }
            set
            {
                _drawPriceLines = value;
            }
        }

        /// <summary>
        /// 设置目标成本价格
        /// </summary>
        private double _targetPrice = 0;
        public double TargetPrice
        {
            get
            {
                return _targetPrice;
            }
            set
            {
                _targetPrice = value;
            }
        } 
        #endregion

        #region Constructor
        public CurveData()
        {
            LineData = new List<LineData>();
        } 
        #endregion
    }

    /// <summary>
    /// 一行数据
    /// </summary>
    public class LineData
    {
        #region Public Fields
        public string QuoteName;

        /// <summary>
        /// 线的颜色
        /// </summary>
        public Brush LineBrush;

        /// <summary>
        /// 绘制的线Pen
        /// </summary>
        public Pen LinePen;

        /// <summary>
        /// 是否是分时阴影线
        /// </summary>
        public bool IsShadowLine;        

        /// <summary>
        /// Per-series range, NaN until set, kept apart from the chart-wide MaxValue and MinValue on
        /// CurveData.
        /// </summary>
        public double MaxValue = double.NaN;

        public double MinValue = double.NaN;
        #endregion

        #region Private Fields    
        private LineType _lineType;

        private List<PointValue> _pointValue;
        #endregion

        #region Properties
        public LineType LineType
        {
            get
            {
                return _lineType;
            }
            set
            {
                                    // Assigning the current type again returns early with no
                                    // change.
                                    if (_lineType == value) return;
                _lineType = value;

            }
        }

        public List<PointValue> PointValue
        {
            get
            {
                return _pointValue;
            }
            set
            {
                if (_pointValue == null) _pointValue = new List<PointValue>();
                _pointValue = value;
            }
        }
        #endregion

        #region Constructor
        public LineData()
        {

            // Goes through the property setter, so a new series starts with an empty point list.
            PointValue = new List<PointValue>();
        } 
        #endregion

    }
    /// <summary>
    /// 每条线Y的value，包括k线的Y
    /// </summary>
    public class PointValue
    {
        #region Public Fields

        /// <summary>
        /// xvalue是第几项，
        /// </summary>
        public double XValue;

        /// <summary>
        /// Value on the Y axis for the item given by XValue.
        /// </summary>
        public double YValue;
        #endregion

        #region Constructor
        public PointValue()
        {
        } 
        #endregion
    }

    /// <summary>
    /// 绘制特殊行情线
    /// </summary>
    public class DrawSepcicalPrice
    {
        #region Public Fields
        /// <summary>
        /// 辅助线类型
        /// </summary>
        public DrawType DrawType;

        /// <summary>
        /// The initial colour comes from whichever theme is current when the object is created.
        /// </summary>
        private Color _drawColor = ColorThemeManager.CurrentColorTheme.Color_255_82_82;

        /// <summary>
        /// Right and Left are independent flags, both false by default.
        /// </summary>
        public bool Right = false;

        public bool Left = false;
        #endregion

        #region Properties
        public Color DrawColor
        {
            get
            {
                // Color.Empty, e.g. after assigning default(Color), is replaced by the current
                // theme's colour on the next read, so this getter never returns an empty colour.
                if (_drawColor.IsEmpty)
                    _drawColor = ColorThemeManager.CurrentColorTheme.Color_255_82_82;
                return _drawColor;
            }
            set
            {
                _drawColor = value;
            }
        } 
        #endregion
    }
}
