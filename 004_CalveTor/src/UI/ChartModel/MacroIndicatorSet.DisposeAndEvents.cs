/*
 * Releases the chart-settings controls held by MacroIndicatorSet and declares the events it
 * exposes to outside listeners. Dispose calls the base Dispose first. It then detaches this
 * instance's handlers from each combo box, disposes the box and nulls its field. Last, it sets
 * every event declared here to null so that no subscriber stays referenced. The events are
 * field-like, so only code inside this class can clear or raise them.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using CalveTor.UI.Controls;
using EmChart.ChartControl;
using EmQDS;
using CalveTor.UI.Base;
using EmCore;

namespace CalveTor.UI.ChartModel
{
    public partial class MacroIndicatorSet:ChartBase
    {
        /// <summary>
        /// Each combo-box block is guarded by a null check and nulls its field afterwards. A second
        /// call therefore skips those blocks, and the event clearing at the end just assigns null
        /// again.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (season_combox != null)
            {
                // Handlers are removed before the box is disposed. The box's event list holds
                // delegates that point back at this instance, and detaching them keeps a disposed
                // box from calling into this set.
                season_combox.SelectedItemChanged -= Season_combox_SelectedItemChanged;
                season_combox.Dispose();
                season_combox = null;
            }
            if (line_combox != null)
            {
                line_combox.SelectedItemChanged -= Line_combox_SelectedItemChanged;
                line_combox.Dispose();
                line_combox = null;
            }
            if (fill_combox != null)
            {
                // Unlike the other boxes, the two fill boxes are wired through MouseDown rather
                // than a selection event, so MouseDown is the only handler detached here.
                fill_combox.MouseDown -= Fill_combox_MouseDown;
                fill_combox.Dispose();
                fill_combox = null;
            }
            if (line_Fill_combox != null)
            {
                line_Fill_combox.MouseDown -= Line_Fill_combox_MouseDown;
                line_Fill_combox.Dispose();
                line_Fill_combox = null;
            }
            if (line_one_combox != null)
            {
                // The three line boxes each carry a MenuShowBefore and a SelectedImageChanged
                // handler, and both must be removed. The removal order does not matter.
                line_one_combox.MenuShowBefore -= Line_one_combox_MenuShowBefore;
                line_one_combox.SelectedImageChanged -= Line_one_combox_SelectedImageChanged;
                line_one_combox.Dispose();
                line_one_combox = null;
            }
            if (line_two_combox != null)
            {
                line_two_combox.MenuShowBefore -= Line_two_combox_MenuShowBefore;
                line_two_combox.SelectedImageChanged -= Line_two_combox_SelectedImageChanged;
                line_two_combox.Dispose();
                line_two_combox = null;
            }
            if (line_three_combox != null)
            {
                line_three_combox.SelectedImageChanged -= Line_three_combox_SelectedImageChanged;
                line_three_combox.MenuShowBefore -= Line_three_combox_MenuShowBefore;
                line_three_combox.Dispose();
                line_three_combox = null;
            }
            if (year_date_combox != null)
            {
                // The year box pairs a selection handler with a MenuShowBefore handler.
                year_date_combox.SelectedItemChanged -= Year_date_combox_SelectedItemChanged;
                year_date_combox.MenuShowBefore -= Year_date_combox_MenuShowBefore;
                year_date_combox.Dispose();
                year_date_combox = null;
            }
            // Assigning null drops all subscribers at once. Unlike the combo boxes, this clearing
            // is not guarded and runs on every call.
            CrossAreaCheckedChanged = null;
            CrossIndicatorCheckedChanged = null;
            SetDataEndTime = null;
            SetDataStartTime = null;
            SeasonLegendChanged = null;
            ChangedToLineType = null;
            IndicatorChangedError = null;
            ListboxSelectedItemChanged = null;
            DateTimeChanged = null;
            XYAxisChanged = null;
            ColorSelected = null;
            ChartTypeChanged = null;
            DataTagPostionChanged = null;
            IndicatorCheckedChanged = null;
            PieDateTimeChanged = null;
            LineStypeChange = null;
            LengedValueChanged = null;
            LineCoarseandFine = null;
            EndpointTypeChanged = null;
        }
        #region 事件
        public delegate void EndpointTypeChangedHandler();
        public event EndpointTypeChangedHandler EndpointTypeChanged;
        /// <summary>
        /// LineCoarseandFine and LineStypeChange share the same single bool parameter,
        /// barBorderVisible, but are separate events with separate subscriber lists.
        /// </summary>
        public delegate void LineCoarseandFineHandler(bool barBorderVisible);
        public event LineCoarseandFineHandler LineCoarseandFine;
        public delegate void LengedValueChangedHandler(string id);
        public event LengedValueChangedHandler LengedValueChanged;
        public delegate void LineStypeChangeHandler(bool barBorderVisible);
        public event LineStypeChangeHandler LineStypeChange;
        public delegate void PieDateTimeChangedHandler(Controls.BC.Item item);
        public event PieDateTimeChangedHandler PieDateTimeChanged;
        /// <summary>
        /// 指标选择更改
        /// </summary>
        /// <param name="item"></param>
        public delegate void IndicatorCheckedChangedHandler(Controls.BC.Item item);
        public event IndicatorCheckedChangedHandler IndicatorCheckedChanged;
        /// <summary>
        /// 改变线段标签显示位置
        /// </summary>
        public delegate void DataTagPostionChangedHandler();
        public event DataTagPostionChangedHandler DataTagPostionChanged;
        /// <summary>
        /// ChartTypeChanged and LengedValueChanged pass only a string id, leaving the listener to
        /// resolve what it refers to.
        /// </summary>
        public delegate void ChartTypeChangedHandler(string id);
        public event ChartTypeChangedHandler ChartTypeChanged;
        /// <summary>
        /// Passes an id together with a Rectangle, giving the listener a screen area along with the
        /// identifier.
        /// </summary>
        public delegate void ColorSelectedHnadler(string id,Rectangle rect);
        public event ColorSelectedHnadler ColorSelected;
        public delegate void XYAxisChangedHandler();
        public event XYAxisChangedHandler XYAxisChanged;
        public delegate void DateTimeChangedHandler();
        public event DateTimeChangedHandler DateTimeChanged;
        public delegate void ListboxSelectedItemChangedHander();
        public event ListboxSelectedItemChangedHander ListboxSelectedItemChanged;
        /// <summary>
        /// Carries a single bool, isOk, to report the outcome of an indicator change.
        /// </summary>
        public delegate void IndicatorChangedErrorHandler(bool isOk);
        public event IndicatorChangedErrorHandler IndicatorChangedError;
        public delegate void ChangedToLineTypeHandler(ChartType chartType);
        public event ChangedToLineTypeHandler ChangedToLineType;
        public delegate void SeasonLegendChangedHandler(MacroSetInfo mSetInfo);
        public event SeasonLegendChangedHandler SeasonLegendChanged;
        /// <summary>
        /// One delegate type serves both the start-time and the end-time event, so a handler method
        /// with a DateTime parameter can be attached to either.
        /// </summary>
        public delegate void SetDataStartEndTimeHandler(DateTime dateTime);
        public event SetDataStartEndTimeHandler SetDataStartTime;
        public event SetDataStartEndTimeHandler SetDataEndTime;
        /// <summary>
        /// The cross indicator and cross area events reuse IndicatorCheckedChangedHandler, so they
        /// carry the same item type as IndicatorCheckedChanged.
        /// </summary>
        public event IndicatorCheckedChangedHandler CrossIndicatorCheckedChanged;
        public event IndicatorCheckedChangedHandler CrossAreaCheckedChanged;
        #endregion
    }


}
