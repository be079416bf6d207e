/*
 * Two small holders capture a chart element's background and foreground colors from a Spire.Xls
 * chart area or frame format and can write them back, so one element's colors can be copied to
 * another. Call CopyFrom before SetTo.
 */
using Spire.Xls.Charts;
using Spire.Xls.Core.Spreadsheet.Charts;

namespace WordVstoTest.Unities
{
    public class ChartAreaInfo
    {
        public System.Drawing.Color BackGroundColor
        {
            get;
            set;
        }
        public System.Drawing.Color ForeGroundColor
        {
            get;
            set;
        }

        public void CopyFrom(ChartArea chartArea)
        {
            BackGroundColor = chartArea.BackGroundColor;
            ForeGroundColor = chartArea.ForeGroundColor;
        }

        /// <summary>
        /// If CopyFrom never ran, both properties still hold default(Color), which is Color.Empty,
        /// and that value is assigned.
        /// </summary>
        public void SetTo(ChartArea chartArea)
        {
            chartArea.BackGroundColor = BackGroundColor;
            chartArea.ForeGroundColor = ForeGroundColor;
        }
    }

    public class FillInfo
    {
        public System.Drawing.Color BackGroundColor
        {
            get;
            set;
        }
        public System.Drawing.Color ForeGroundColor
        {
            get;
            set;
        }

        /// <summary>
        /// Same capture as ChartAreaInfo, but taken from an XlsChartFrameFormat.
        /// </summary>
        public void CopyFrom(XlsChartFrameFormat frameFormat)
        {
            BackGroundColor = frameFormat.BackGroundColor;
            ForeGroundColor = frameFormat.ForeGroundColor;
        }

        public void SetTo(XlsChartFrameFormat frameFormat)
        {
            frameFormat.BackGroundColor = BackGroundColor;
            frameFormat.ForeGroundColor = ForeGroundColor;
        }
    }
}
