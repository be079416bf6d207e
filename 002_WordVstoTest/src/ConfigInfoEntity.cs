/*
 * Bindable settings record. It holds the chart insert type, two alignment distances, the sort
 * type, a temporary file path and three ChartTableStyle references. Most setters store the value
 * and raise a change notification by a literal property name. TempFilePath and TempStyle raise
 * none, so bound views never see changes to them. The style properties notify only when the whole
 * reference is replaced. Edits inside a style notify only through that style object's own
 * StyleDesc and StyleName. Refresh re-announces the four scalar settings without changing them, so
 * bound views read their current values again.
 */
using WordVstoTest.ViewModels;
namespace WordVstoTest
{
    public class ConfigInfoEntity : NotifyPropertyObject
    {
        public InsertChartType InsertChartType
        {
            get { return _insertChartType; }
            set
            {
                _insertChartType = value;
                // The literal string must match the property name exactly. Renaming the property
                // without changing this string means listeners receive a name that matches
                // nothing.
                OnpropertyChanged("InsertChartType");
            }
        }
        public double AlignTxtDis
        {
            get { return _alignTxtDis; }
            set
            {
                _alignTxtDis = value;
                OnpropertyChanged("AlignTxtDis");
            }
        }

        public double AlignPageDis
        {
            get { return _alignPageDis; }
            set
            {
                _alignPageDis = value;
                OnpropertyChanged("AlignPageDis");
            }
        }

        public ChartTableSortType ChartTableSortType
        {
            get { return _chartTableSortType; }
            set
            {
                _chartTableSortType = value;
                OnpropertyChanged("ChartTableSortType");
            }
        }

        public string TempFilePath
        {
            get { return _tempFilePath; }
            set
            {
                // No notification is raised here, unlike the other setters.
                _tempFilePath = value;
            }
        }
        public ChartTableStyle ChartHeadStyle
        {
            get { 
                return _chartHeadStyle;
            }
            set
            {
                _chartHeadStyle = value;
                OnpropertyChanged("ChartHeadStyle");
            }
        }
        public ChartTableStyle TableHeadStyle
        {
            get { return _tableHeadStyle; }
            set
            {
                _tableHeadStyle = value;
                OnpropertyChanged("TableHeadStyle");
            }
        }

        public ChartTableStyle SourceStyle
        {
            get { return _sourceStyle; }
            set
            {
                _sourceStyle = value;
                OnpropertyChanged("SourceStyle");
            }
        }

        /// <summary>
        /// An auto-property with no change notification, so replacing it is invisible to bindings.
        /// </summary>
        public ChartTableStyle TempStyle
        {
            get;
            set;
        }

        /// <summary>
        /// Covers only the four scalar settings. The three style references, TempStyle and
        /// TempFilePath are not re-announced.
        /// </summary>
        public void Refresh()
        {
            OnpropertyChanged("InsertChartType");
            OnpropertyChanged("AlignTxtDis");
            OnpropertyChanged("AlignPageDis");
            OnpropertyChanged("ChartTableSortType");
        }

        private InsertChartType _insertChartType;
        private double _alignTxtDis;
        private double _alignPageDis;
        private ChartTableSortType _chartTableSortType;
        private string _tempFilePath;
        private ChartTableStyle _chartHeadStyle;
        private ChartTableStyle _tableHeadStyle;
        private ChartTableStyle _sourceStyle;

    }
}
