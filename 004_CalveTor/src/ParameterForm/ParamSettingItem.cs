/*
 * Holds one indicator's parameter settings for the parameter form. It also expands the parameters
 * edited in its FrmDataParamUC into per-period lists. SaveParameter reads that control's
 * CurrentList and turns each report-date parameter into one ParamterObject per year and chosen
 * quarter, stored in MultiReportList. It turns each first-day report parameter into one
 * ParamterObject per chosen quarter, stored in FirstDayMultiReportList. The other properties are
 * plain holders that callers set and read. If FrmDataParamUC is unset, the resulting exception is
 * logged and nothing is expanded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalveTor;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Global;
using CalveTor.Entity;
using EmAppBase;

namespace CalveTor.ParameterForm
{
    public class ParamSettingItem
    {

        private FrmDataParamUC frmDataParamUC;
        public FrmDataParamUC FrmDataParamUC
        {
            get { return frmDataParamUC; }
            set { frmDataParamUC = value; }
        }

        private object column;
        public object Column
        {
            get { return column; }
            set { column = value; }
        }
        /// <summary>
        /// Public as well as wrapped by IndicatorNo, so writes through either reach the same value.
        /// </summary>
        public string indicatorNo;
        public string IndicatorNo
        {
            get { return indicatorNo; }
            set { indicatorNo = value; }
        }
        private int _indicatorIndex = 0;//下标
        public int IndicatorIndex
        {
            get { return _indicatorIndex; }
            set { _indicatorIndex = value; }
        }

        private int _customerIndicatorId;
        /// <summary>
        /// 自定义指标ID
        /// </summary>
        public int CustomerIndicatorId
        {
            get { return _customerIndicatorId; }
            set { _customerIndicatorId = value; }
        }

        /// <summary>
        /// Filled by SaveParameter with one entry per year and quarter. The list is cleared in
        /// place at the start of each save, so any caller holding the same list reference sees it
        /// emptied.
        /// </summary>
        private List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> multiReportList;
        public List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> MultiReportList
        {
            get { return multiReportList; }
            set { multiReportList = value; }
        }

        /// <summary>
        /// Replaced only when a save produces at least one first-day entry. Unlike MultiReportList
        /// it is not cleared first, so a save with no first-day parameters leaves the previous list
        /// in place.
        /// </summary>
        private List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> firstDayMultiReportList;
        public List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> FirstDayMultiReportList
        {
            get { return firstDayMultiReportList; }
            set { firstDayMultiReportList = value; }
        }

        private string text;
        public string Text
        {
            set
            {
                text = value;
            }
            get { return text; }
        }

        /// <summary>
        /// Returns the display text, or an empty string while Text is null.
        /// </summary>
        public override string ToString()
        {
            if (text != null)
            {
                return text.ToString();
            }
            return "";
        }

        /// <summary>
        /// 保存参数
        /// </summary>
        /// <returns></returns>
        public bool SaveParameter()
        {
            // The list is emptied before validation, so a save that fails the quarter check below
            // still leaves MultiReportList empty.
            if (MultiReportList != null)
            {
                MultiReportList.Clear();
            }
            try
            {
                List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> currentList = frmDataParamUC.CurrentList;
                List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> customList = null;
                List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> firstDayDataList = null;


                if (currentList != null && currentList.Count > 0)
                {
                    int j = 0;
                    while (j < currentList.Count)
                    {
                        CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject obj = currentList[j];
                        // This first pass handles only parameters whose DefaultValue is a
                        // ReportDateItem and skips everything else.
                        if (obj.DefaultValue == null || !(obj.DefaultValue is ReportDateItem))
                        {
                            j++;
                            continue;
                        }
                        CalveTor.Entity.ReportDateItem date = obj.DefaultValue as CalveTor.Entity.ReportDateItem;
                        // An empty quarter selection aborts the whole save with a prompt and
                        // returns false. Parameters later in CurrentList are not processed.
                        if (date.ReportQuarterDate == null || date.ReportQuarterDate.Length==0)
                        {
                            IApp app = ServiceHelper.GetService<IApp>();
                            app.ShowMessageBox("提示", "至少选择一个报告期", EmAppBase.MessageBoxButtonType.OK, MessageBoxFormType.MessageBox);
                            return false;
                        }
                        if (customList == null)
                        {
                            customList = new List<ParamterObject>();
                        }
                        int startYear = DateTime.Now.Year;
                        int endYear = DateTime.Now.Year;
                        // An unparsable BeginYear falls back to the current year. EndYear has no
                        // fallback: a failed TryParse sets endYear to 0, so the year loop below
                        // runs zero times for that parameter.
                        if (!int.TryParse(date.BeginYear, out startYear))
                        {
                            startYear = DateTime.Now.Year;
                        }
                        int.TryParse(date.EndYear, out endYear);
                        // Years are the outer loop and quarters the inner one, so entries come
                        // grouped by year in the order the quarters were chosen. For example,
                        // EndYear one above BeginYear with QuarterOne and QuarterFour selected
                        // yields 2 × 2 = 4 entries: quarter one and full year of the first year,
                        // then the same pair for the second.
                        for (int i = startYear; i <= endYear; i++)
                        {
                            for (int k = 0; k < date.ReportQuarterDate.Length; k++)
                            {
                                // Each copy keeps the source's Description, Name, ParaType, Sign
                                // and Type; only DefaultValue differs.
                                CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject param = new ParamterObject();
                                param.Description = obj.Description;
                                param.Name = obj.Name;
                                param.ParaType = obj.ParaType;
                                param.Sign = obj.Sign;
                                param.Type = obj.Type;

                                ReportDateByQuarter q = date.ReportQuarterDate[k];
                                switch (q)
                                {
                                    case ReportDateByQuarter.QuarterOne:
                                        param.DefaultValue = TimeParameter.GetYearFirstQuarter(i);
                                        break;
                                    case ReportDateByQuarter.QuarterTwo:
                                        param.DefaultValue = TimeParameter.GetYearSecondQuarter(i);
                                        break;
                                    case ReportDateByQuarter.QuarterThree:
                                        param.DefaultValue = TimeParameter.GetYearThirdQuarter(i);
                                        break;
                                    // The fourth quarter takes the whole-year value from GetYear
                                    // rather than a quarter method.
                                    case ReportDateByQuarter.QuarterFour:
                                        param.DefaultValue = TimeParameter.GetYear(i);
                                        break;
                                }
                                customList.Add(param);
                            }
                        }
                        j++;

                    }

                    // A second pass over the same list handles first-day report parameters. It has
                    // no empty-selection check, so a first-day item with no quarters simply
                    // contributes nothing.
                    for (int i = 0; i < currentList.Count; i++)
                    {
                        CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject obj = currentList[i];
                        if (obj.DefaultValue == null || !(obj.DefaultValue is FirstDaayReportDataItem))
                        {
                            continue;
                        }
                        CalveTor.Entity.FirstDaayReportDataItem date = obj.DefaultValue as CalveTor.Entity.FirstDaayReportDataItem;
                        if (firstDayDataList == null)
                            firstDayDataList = new List<ParamterObject>();

                        for (int quarterIndex = 0; quarterIndex < date.ReportQuarterDate.Count; quarterIndex++)
                        { 
                            ReportDateByQuarter q = date.ReportQuarterDate[quarterIndex];
                            CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject param = new ParamterObject();
                            param.Description = obj.Description;
                            param.Name = obj.Name;
                            param.ParaType = obj.ParaType;
                            param.Sign = obj.Sign;
                            param.Type = obj.Type;
                            // The value is a string: CurrentYear concatenated with the quarter
                            // digit, so QuarterThree gives the year text followed by "3".
                            switch (q)
                            {
                                case ReportDateByQuarter.QuarterOne:
                                    param.DefaultValue = date.CurrentYear + "1";
                                    break;
                                case ReportDateByQuarter.QuarterTwo:
                                    param.DefaultValue = date.CurrentYear + "2";
                                    break;
                                case ReportDateByQuarter.QuarterThree:
                                    param.DefaultValue = date.CurrentYear + "3";
                                    break;
                                case ReportDateByQuarter.QuarterFour:
                                    param.DefaultValue = date.CurrentYear+"4";
                                    break;
                            }
                            firstDayDataList.Add(param);
                           
                        }
                    }
                }
                // Lists are assigned only when non-empty, so with no report-date entries
                // MultiReportList stays as the cleared list, or null.
                if (customList != null && customList.Count > 0)
                {
                    MultiReportList = customList;
                }
                if (firstDayDataList != null && firstDayDataList.Count > 0)
                {
                    FirstDayMultiReportList = firstDayDataList;
                }
               
            }
            catch (Exception ex)
            {
                // Exceptions are only logged and the method still returns true, so callers cannot
                // tell a failed expansion from a successful one by the return value.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
            return true;


        }
    }
}
