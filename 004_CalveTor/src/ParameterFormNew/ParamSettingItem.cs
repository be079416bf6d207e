/*
 * Holds the settings of one indicator in a parameter list: its entity, the page it was edited on
 * and the parameter lists derived from that page. SaveParameter reads the page's current
 * parameters. It expands each report-date parameter into one copy per year and selected quarter in
 * MultiReportList, and each first-day report parameter into one copy per quarter in
 * FirstDayMultiReportList. Assigning a non-null IndicatorEntity subscribes to the
 * "ReferenceParamInfo" EventBus event, whose bool payload sets the entity's IsReferenceIndicator.
 * Dispose unsubscribes, clears the lists and disposes the page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Entity;
using CalveTor.ParameterForm;
using EmAppBase;
using CalveTor.UI.Module.Parameter;

namespace CalveTor.ParameterFormNew
{
    /// <summary>
    /// 参数设置列表对象
    /// </summary>
    public class ParamSettingItem
    {
        /// <summary>
        /// 扩展对象
        /// </summary>
        public Data.Define.IndicatorEntityEx IndicatorEntityEx;

        /// <summary>
        /// 指标实体
        /// </summary>
        private Data.Define.IndicatorEntity _indicatorEntity;
        public Data.Define.IndicatorEntity IndicatorEntity
        {
            get
            {
                return _indicatorEntity;
            }
            // Each non-null assignment registers SetReferenceParamInfoState; assigning null
            // registers nothing and leaves any earlier registration in place.
            set {
                _indicatorEntity = value;

                if (_indicatorEntity != null)
                {
                    EventBus.GetInstance().Register("ReferenceParamInfo", SetReferenceParamInfoState);
                }

                
            }
        }

        public string indicatorNo;

        /// <summary>
        /// The payload must be a boxed bool or the cast throws, and it is written to whichever
        /// entity is assigned when the event arrives.
        /// </summary>
        public void SetReferenceParamInfoState(object isTrue)
        {
            IndicatorEntity.IsReferenceIndicator = (bool)isTrue;
        }

        /// <summary>
        /// 参数设置页
        /// </summary>
        public FrmDataParamUCNew FrmDataParamUC { get; set; }


        public Object Column{ get; set; }  //列信息对象


        /// <summary>
        /// 指标编码
        /// </summary>
        public string IndicatorNo { get { return indicatorNo; } set { indicatorNo = value; } }


        /// <summary>
        /// 指标新索引（同一个指标在多个列，IndicatorIndex不同），使用IndicatorIndex作为区分指标唯一性的依据
        /// </summary>
        public int IndicatorIndex { get; set; }

        /// <summary>
        /// 个人定制指标ID（如果是公告指标，为-1）
        /// </summary>
        public int CustomerIndicatorId { get; set; }

        /// <summary>
        /// 多报告期转换后的值
        /// </summary>
        public List<ParamterObject> MultiReportList { get; set; }

        /// <summary>
        /// 头天报表数据转换后的值
        /// </summary>
        public List<ParamterObject> FirstDayMultiReportList { get; set; }

        /// <summary>
        /// 指标参数值列表
        /// </summary>
        public List<ParamterObject> ParamterList { get; set; }

        /// <summary>
        /// 列表显示文本（Text）
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Text is what a list shows for the item; a null Text shows as an empty string.
        /// </summary>
        public override string ToString()
        {
            return Text ?? "";
        }

        /// <summary>
        /// 保存参数值
        /// </summary>
        /// <returns></returns>
        public bool SaveParameter()
        {
            //使用多少指标由需求决定，如果指标支持多报告期，那么对应的报告期就会转换为MultiReportList。
            //查看IndicatorParameter调用的地方就知道这个字段是干什么的了。

            //从页面上拿取参数值，如果报告期参数是多报告期QuarterDate，转换为MultiReportList，取数核心代码使用转换后的MultiReportList，而不使用ParamterList。

            if (MultiReportList != null)
            {
                // MultiReportList is emptied in place before anything else, so every early return
                // below leaves it empty rather than holding the previous result.
                // FirstDayMultiReportList is not cleared here.
                MultiReportList.Clear();
                MultiReportList.TrimExcess();
            }
            try
            {

                // With no page, or with an empty parameter list, the save counts as successful and
                // nothing is expanded.
                if (FrmDataParamUC == null)
                    return true;

                List<ParamterObject> multiReportList = FrmDataParamUC.CurrentList;
                if (multiReportList==null||multiReportList.Count == 0)
                    return true;

                List<ParamterObject> MultiReportLists = null;
                List<ParamterObject> FirstDayMultiReportLists = null;
                for (int i = 0; i < multiReportList.Count; i++)
                {
                    ParamterObject paramterObj = multiReportList[i];
                    // Only parameters whose DefaultValue is a ReportDateItem are expanded in this
                    // pass.
                    if (paramterObj.DefaultValue == null || !(paramterObj.DefaultValue is ReportDateItem))
                        continue;

                    ReportDateItem repotDate = paramterObj.DefaultValue as ReportDateItem;

                    // A report-date parameter with no quarter selected stops the save: the user is
                    // told to choose at least one, and false is returned with MultiReportList
                    // already emptied.
                    if (repotDate.ReportQuarterDate == null||repotDate.ReportQuarterDate.Length==0)
                    {
                        IApp app = ServiceHelper.GetService<IApp>();
                        app.ShowMessageBox("提示","至少选择一个报告期",MessageBoxButtonType.OK,MessageBoxFormType.SingleInformation);
                        return false;
                    }

                    if (MultiReportLists == null)
                        MultiReportLists = new List<ParamterObject>();

                    // An unreadable BeginYear falls back to the current year. An unreadable
                    // EndYear leaves iEndYear at 0, because TryParse sets its output to 0 on
                    // failure, so the year loop then runs zero times.
                    int iBeginYear = DateTime.Now.Year, iEndYear = DateTime.Now.Year;
                    if (!Int32.TryParse(repotDate.BeginYear, out iBeginYear))
                        iBeginYear = DateTime.Now.Year;
                    Int32.TryParse(repotDate.EndYear, out iEndYear);
                    // Years are the outer loop and quarters the inner, in their selected order.
                    // For example, begin year Y, end year Y+1 and quarters QuarterOne and
                    // QuarterFour give four copies: Y Q1, Y Q4, Y+1 Q1 and Y+1 Q4. Each copy keeps
                    // the source's description, name, types and sign, and only DefaultValue
                    // changes.
                    for (int j = iBeginYear; j <= iEndYear; j++)
                    {
                        for (int k = 0; k < repotDate.ReportQuarterDate.Length; k++)
                        {
                            ParamterObject multiParamterObj = new ParamterObject();
                            multiParamterObj.Description = paramterObj.Description;
                            multiParamterObj.Name = paramterObj.Name;
                            multiParamterObj.ParaType = paramterObj.ParaType;
                            multiParamterObj.Sign = paramterObj.Sign;
                            multiParamterObj.Type = paramterObj.Type;

                            ReportDateByQuarter p = repotDate.ReportQuarterDate[k];
                            // A quarter value outside the four cases still adds a copy, with
                            // DefaultValue left unset.
                            switch (p)
                            {
                                case ReportDateByQuarter.QuarterOne:
                                    multiParamterObj.DefaultValue = TimeParameter.GetYearFirstQuarter(j);
                                    break;
                                case ReportDateByQuarter.QuarterTwo:
                                    multiParamterObj.DefaultValue = TimeParameter.GetYearSecondQuarter(j);
                                    break;
                                case ReportDateByQuarter.QuarterThree:
                                    multiParamterObj.DefaultValue = TimeParameter.GetYearThirdQuarter(j);
                                    break;
                                case ReportDateByQuarter.QuarterFour:
                                    multiParamterObj.DefaultValue = TimeParameter.GetYear(j);
                                    break;
                            }
                            MultiReportLists.Add(multiParamterObj);
                        }
                    }
                }


                //如果指标参数值里面有头天报表数据，则应该把头天报表数据进行多报告期转换存在FirstDayMultiReportList中


                for (int i = 0; i < multiReportList.Count; i++)
                {
                    ParamterObject paramterObj = multiReportList[i];
                    // This second pass over the same list handles parameters whose DefaultValue is
                    // a FirstDaayReportDataItem. It uses no year range, only that item's
                    // CurrentYear.
                    if (paramterObj.DefaultValue == null || !(paramterObj.DefaultValue is FirstDaayReportDataItem))
                        continue;

                    FirstDaayReportDataItem repotDate = paramterObj.DefaultValue as FirstDaayReportDataItem;
                    if (FirstDayMultiReportLists == null)
                        FirstDayMultiReportLists = new List<ParamterObject>();

                    for (int j = 0; j <repotDate.ReportQuarterDate.Count; j++)
                    {
                         ReportDateByQuarter reportDateByQuarter= repotDate.ReportQuarterDate[j];
                         ParamterObject multiParamterObj = new ParamterObject();
                         multiParamterObj.Description = paramterObj.Description;
                         multiParamterObj.Name = paramterObj.Name;
                         multiParamterObj.ParaType = paramterObj.ParaType;
                         multiParamterObj.Sign = paramterObj.Sign;
                         multiParamterObj.Type = paramterObj.Type;

                        // DefaultValue becomes text: CurrentYear followed by the quarter digit, so
                        // CurrentYear Y with QuarterThree gives "Y3".
                        switch (reportDateByQuarter)
                        {
                                    case ReportDateByQuarter.QuarterOne:
                                        multiParamterObj.DefaultValue = repotDate.CurrentYear+"1";
                                        break;
                                    case ReportDateByQuarter.QuarterTwo:
                                        multiParamterObj.DefaultValue = repotDate.CurrentYear + "2";
                                        break;
                                    case ReportDateByQuarter.QuarterThree:
                                        multiParamterObj.DefaultValue = repotDate.CurrentYear + "3";
                                        break;
                                    case ReportDateByQuarter.QuarterFour:
                                        multiParamterObj.DefaultValue = repotDate.CurrentYear + "4";
                                        break;
                        }
                        FirstDayMultiReportLists.Add(multiParamterObj);
                    }
                }

                // The built lists replace the properties only when they are non-empty. Otherwise
                // MultiReportList stays the emptied list and FirstDayMultiReportList keeps
                // whatever it held before.
                if(MultiReportLists != null&&MultiReportLists.Count>0)
                  MultiReportList = MultiReportLists;

                if (FirstDayMultiReportLists != null && FirstDayMultiReportLists.Count > 0)
                    FirstDayMultiReportList = FirstDayMultiReportLists;
            }
            catch(Exception exp)
            {
                // Any exception is logged, and the method still returns true.
                Global.LogUtility.LogTableMessage("数据中心：修改参数异常：" + exp.Message + exp.StackTrace);
            }



            return true;
        }

        /// <summary>
        /// 是否显示省略号
        /// </summary>
        public bool IsShowEllipsis { get; set; }

        /// <summary>
        /// 「...」图片范围的位置
        /// </summary>
        public Rectangle TextRect { get; set; }

        /// <summary>
        /// Releases everything the item holds. FrmDataParamUC is disposed, not just dropped, so the
        /// page must not be used elsewhere afterwards. The event is unregistered only if an entity
        /// is still assigned.
        /// </summary>
        public void Dispose()
        {
            if (ParamterList != null)
            {
                ParamterList.Clear();
                ParamterList.TrimExcess();
                ParamterList = null;
            }

            if (MultiReportList != null)
            {
                MultiReportList.Clear();
                MultiReportList.TrimExcess();
                MultiReportList = null;
            }

            if (FirstDayMultiReportList != null)
            {
                FirstDayMultiReportList.Clear();
                FirstDayMultiReportList.TrimExcess();
                FirstDayMultiReportList = null;
            }
            IndicatorEntityEx = null;
            if (_indicatorEntity != null)
            {
                EventBus.GetInstance().UnRegister("ReferenceParamInfo", SetReferenceParamInfoState);
                _indicatorEntity = null;
            }
            

            if (FrmDataParamUC != null)
            {
                FrmDataParamUC.Dispose();
                FrmDataParamUC = null;
            }
        }
    }
}
