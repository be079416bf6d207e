/*
 * Builds the WinForms user control used to enter one parameter value. The control class is chosen
 * first from the parameter type's definition, fetched by type code through ParameterTypeHelper
 * (FORMTYPE plus SOURCETYPE), and then from the type code itself. There are three entry paths:
 * GetFrmWithSize edits a stored parameter through the private GernerDropdownFrm overload,
 * GetUCWithSize builds Office-family controls through GernerOfficeControl, and the public
 * GernerDropdownFrm builds review controls from a definition alone. Dropdown items come from JSON
 * name/value lists in the definition's CUSTOMVALUE or the parameter's DefaultValue, from a static
 * ParameterMethod method named in the definition, from generated year ranges, or from unit tables.
 * Builders may write a corrected default or caption back onto the passed parameter object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using EmCore;
using CalveTor.Data.DataCore.Parameter.Util;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Entity;
using CalveTor.Entity2;
using CalveTor.Global;

namespace CalveTor.CommData
{
    /// <summary>
    /// Has only static members and no fields. Each builder creates its own ParameterTypeHelper, so
    /// calls share no state and need no particular order.
    /// </summary>
    public class ParameterFormSizeNew
    {
        /// <summary>
        /// 获取layout界面
        /// </summary>
        /// <param name="parameterType"></param>
        /// <param name="isBatchEdit"></param>
        /// <param name="referenceParamInfoList">引用参数的。</param>
        /// <returns></returns>
        public static CalveTor.ParameterForm.BaseUserControl GetFrmWithSize(CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject parameterType, bool isBatchEdit, List<ReferenceParamInfo> referenceParamInfoList, bool isShowReleaseDate)
        {
            // Delegates to the private GernerDropdownFrm overload, passing the parameter's own
            // Type as the definition key. That overload returns null for INDEX definitions,
            // unknown or empty types, unlisted type codes and a single-unit group. A null result
            // is logged with the whole parameter serialized to JSON and is still returned, so the
            // caller must handle null.
            CalveTor.ParameterForm.BaseUserControl ucbase = GernerDropdownFrm(parameterType, parameterType.Type, isBatchEdit, referenceParamInfoList, isShowReleaseDate);
            if (ucbase == null)
            {
                LogUtility.LogTableMessage("[没有UI的参数]" + JSONHelper.SerializeObject(parameterType));
            }
            return ucbase;
        }

        public static CalveTor.ParameterForm.BaseUserControl GetUCWithSize(CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject parameterType)
        {
            // Builds the Office-family variant of the control. Unlike GetFrmWithSize, it neither
            // logs a null result nor takes batch-edit, reference-list or release-date settings.
            return GernerOfficeControl(parameterType);
        }

        #region 公共方法


        public static CalveTor.ParameterForm.BaseUserControl GetUnitFrm(UnitCodeItem unitCodeItem)
        {
            // The unit selector is always a DropDownParamFrm. Its items come from the unit
            // table rows that share unitCodeItem.UnitType.
            CalveTor.ParameterForm.BaseUserControl baseUserControl = new CalveTor.ParameterForm.DropDownParamFrm();

            // GetUnits filters the unit table by UnitType, so an unknown type gives a selector
            // with no entries rather than a null control.
            var data = GetUnits(unitCodeItem);
            baseUserControl.InitializeUnitData(data, unitCodeItem);
            return baseUserControl;
        }

        public static CalveTor.ParameterForm.ConfirmFrmNew GetConfirmFrm()
        {
            // A new confirmation control is created on each call; nothing is cached.
            return new ParameterForm.ConfirmFrmNew();
        }
        #endregion



        /// <summary>
        /// 创建界面返回UCBase
        /// </summary>
        /// <param name="parameterType"></param>
        /// <returns></returns>
        private static CalveTor.ParameterForm.BaseUserControl GernerOfficeControl(CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject parameterType)
        {

            // The definition lookup below goes through this per-call helper.
            CalveTor.Data.DataCore.Parameter.Util.ParameterTypeHelper parameterTypeHelper = new Data.DataCore.Parameter.Util.ParameterTypeHelper();
            CalveTor.ParameterForm.BaseUserControl ucBase = null;
            // An empty Type skips every branch and returns null. The definition is looked up only
            // for a non-empty Type.
            if (parameterType.Type != "")
            {
                CalveTor.Entity2.ParameterType para = parameterTypeHelper.GetParameterTypeXmlByTpye(parameterType.Type);
                string formType = string.Empty;
                // FORMTYPE is trimmed so that padded values still match. A null FORMTYPE leaves
                // formType empty, so only the Type switch below can pick a control.
                if (para.FORMTYPE != null)
                {
                    formType = para.FORMTYPE.Trim();
                }
                // Items here come from the parameter's own DefaultValue JSON, not from the
                // definition. The next test starts a new if chain, so a SELECTCOLUMN control is
                // kept unless the Type switch below replaces it.
                if (formType == "SELECTCOLUMN")//下拉框列值枚举
                {
                    ucBase = new CalveTor.ParameterForm.Office.OfficeDropDownParamFrm();
                    List<DropDownItem> reportType = GetXmlReportType(parameterType);
                    ucBase.InitializeData(parameterType, reportType);
                }
                if (formType == "DROPDOWN" && para.SOURCETYPE == "CUSTOM")//下拉框普通
                {

                    ucBase = new ParameterForm.Office.OfficeDropDownParamFrm();
                    List<DropDownItem> reportType = GetXmlReportType(para);
                    ucBase.InitializeData(parameterType, reportType);
                }


                else if (formType == "DROPDOWN" && para.SOURCETYPE == "MOTHOD")//下拉框动态的
                {
                    ucBase = new ParameterForm.Office.OfficeDropDownParamFrm();
                    // CUSTOMVALUE names a public static parameterless method on ParameterMethod.
                    // It is called through reflection, and its result is cast to a list of
                    // dropdown items.
                    List<DropDownItem> units = (typeof(ParameterMethod).GetMethod(para.CUSTOMVALUE).Invoke(null, null) as List<DropDownItem>);
                    // Default correction: an empty default takes the first item's Value, and a
                    // default that matches no item's Value is also replaced by the first one. For
                    // example, items valued A and B with default C end with default A. The
                    // corrected value is written back onto parameterType before InitializeData.
                    if (parameterType.DefaultValue == null || parameterType.DefaultValue.ToString().Length == 0)
                    {
                        if (units.Count > 0)
                        {
                            parameterType.DefaultValue = units[0].Value;
                        }
                    }
                    bool nofind = true;
                    foreach (DropDownItem unit in units)
                    {
                        if (parameterType.DefaultValue.ToString() == unit.Value)
                        {
                            nofind = false;
                            break;
                        }
                    }
                    if (nofind)
                    {
                        if (units.Count > 0)
                        {
                            parameterType.DefaultValue = units[0].Value;
                        }
                    }
                    ucBase.InitializeData(parameterType, units);
                    (ucBase as ParameterForm.Office.OfficeDropDownParamFrm).SetDropDownTitle(para.TYPEDESCRIPTION);
                }
                else if (formType == "DROPDOWN" && para.SOURCETYPE == "CASCADE")//联动
                {
                    ucBase = new ParameterForm.Office.OfficeCascadeParaFrm();
                    ucBase.IsReView = true;
                    // The cascade control gets null as its parameter, so it works from the
                    // definition's nested items only. TYPEDESCRIPTION split on commas gives
                    // per-level captions: "x,,y" yields two captions, because empty pieces are
                    // dropped.
                    Dictionary<DropDownItem, List<DropDownItem>> reportType = GetCascadeXmlReportType(para);
                    string[] cascadeDes = null;
                    if (!string.IsNullOrEmpty(para.TYPEDESCRIPTION))
                    {
                        cascadeDes = para.TYPEDESCRIPTION.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    ucBase.InitializeData(null, reportType, cascadeDes);
                }
                else if (formType == "INPUT" && para.SOURCETYPE == "NOTHING")
                {
                    // The text input takes its title from TYPENAME only when the definition sets
                    // one.
                    ucBase = new ParameterForm.Office.OfficeTextBoxParaFrm();
                    ucBase.InitializeData(parameterType);
                    if (!string.IsNullOrEmpty(para.TYPENAME))
                    {
                        (ucBase as ParameterForm.Office.OfficeTextBoxParaFrm).SetTitle(para.TYPENAME);
                    }
                }

                // This switch runs after the form-type chain and tests the parameter's string
                // Type. A matching case replaces any control built above. Cases ending in break
                // are returned at the end, while 451, 261 and 312 return at once. The default case
                // keeps whatever the chain built, which may be null.
                switch (parameterType.Type)
                {
                    case "285":
                    case "100":
                        // Types 285 and 100 share one Office report-date control here, and no
                        // block flag is set on it, unlike the editing builder.
                        ucBase = new CalveTor.ParameterForm.Office.OfficeReportDateParaFrm();
                        ucBase.InitializeData(parameterType);
                        break;
                    case "451":
                        ucBase = new ParameterForm.Office.OfficeSingleReportDataParaFrm();
                        // Overwrites the passed parameter's Description with the definition's
                        // TYPENAME before initialization, so the caller's object carries that
                        // caption afterwards.
                        parameterType.Description = para.TYPENAME;
                        ucBase.InitializeData(parameterType);
                        return ucBase;
                    case "606":
                    case "101":
                    case "283":
                    case "102":
                        ucBase = new ParameterForm.Office.OfficeStartDateParaFrm();
                        ucBase.InitializeData(parameterType);
                        break;
                    case "117":
                    case "116":
                    case "103":
                        ucBase = new CalveTor.ParameterForm.Office.OfficeDropDownParamFrm();
                        List<CalveTor.Entity.DropDownItem> drop = new List<CalveTor.Entity.DropDownItem>();
                        // Years run ascending from 1990 to two years past the current year. Each
                        // item's Value is the bare year digits and its Name adds the year suffix.
                        // The item count is the current year minus 1987.
                        for (int i = 1990, j = DateTime.Now.AddYears(2).Year; i <= j; i++)
                        {
                            CalveTor.Entity.DropDownItem item = new CalveTor.Entity.DropDownItem();
                            item.Name = i + "年";
                            item.Value = i.ToString();
                            drop.Add(item);
                        }
                        ucBase.InitializeData(parameterType, drop);
                        break;
                    case "118":
                        ucBase = new CalveTor.ParameterForm.Office.OfficeDateParaFrm();
                        ucBase.InitializeData(parameterType);
                        break;
                    case "272":
                    case "273":
                    case "267":
                    case "119":
                    case "310":
                        ucBase = new ParameterForm.Office.OfficeEndDateParaFrm();
                        ucBase.InitializeData(parameterType);
                        break;
                    case "260":
                    case "284":
                    case "121":
                        ucBase = new CalveTor.ParameterForm.Office.OfficeDateParaFrm();
                        ucBase.InitializeData(parameterType);
                        break;
                    case "193":
                        ucBase = new ParameterForm.Office.OfficeStockCodeParaFrm();
                        ucBase.InitializeData(parameterType);
                        break;
                    case "261":
                        ucBase = new CalveTor.ParameterForm.UnitSetParamFrm();
                        ucBase.IsReView = true;
                        // A fresh ParamterObject carries only the definition's CUSTOMVALUE as its
                        // default. None of the caller's parameterType values reach this control.
                        CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject paranew = new ParamterObject();
                        paranew.DefaultValue = para.CUSTOMVALUE;
                        ucBase.InitializeData(paranew);
                        return ucBase;
                    case "312":
                        ucBase = new CalveTor.ParameterForm.OfficeRangeDateFrm();
                        List<CalveTor.Entity.DropDownItem> rangeDrop = new List<CalveTor.Entity.DropDownItem>();
                        // i stays at 1990 while j counts down. The list therefore runs from the
                        // current year down to 1990 in descending order, without the two future
                        // years used in the case above.
                        for (int i = 1990, j = DateTime.Now.Year; i <= j; j--)
                        {
                            CalveTor.Entity.DropDownItem item = new CalveTor.Entity.DropDownItem();
                            item.Name = j + "年";
                            item.Value = j.ToString();
                            rangeDrop.Add(item);
                        }
                        ucBase.InitializeData(parameterType, rangeDrop);
                        (ucBase as ParameterForm.OfficeRangeDateFrm).SetDropDownTitle(para.TYPEDESCRIPTION);
                        return ucBase;
                    case "420":
                        ucBase = new ParameterForm.Office.OfficeIndustryTypeParaFrm();
                        ucBase.InitializeData(parameterType);
                        break;
                    case "421":
                        ucBase = new ParameterForm.Office.OfficeIndustryLevelParaFrm();
                        ucBase.IsLinkControl = true;
                        ucBase.InitializeData(parameterType);
                        break;
                    case "419":
                        ucBase = new ParameterForm.Office.OfficeSubjectParamFrm();
                        ucBase.InitializeData(parameterType);
                        break;
                    default:
                        break;
                }
            }
            return ucBase;
        }


        /// <summary>
        /// 创建下拉框界面
        /// </summary>
        /// <param name="paraType"></param>
        /// <returns></returns>
        public static CalveTor.ParameterForm.BaseUserControl GernerDropdownFrm(CalveTor.Entity2.ParameterType paraType)
        {
            // INDEX definitions get no control. This overload works from the definition alone:
            // every control it initializes receives null or a synthetic parameter, never a stored
            // parameter value.
            if (paraType != null && paraType.FORMTYPE == "INDEX")
            {
                return null;
            }
            CalveTor.ParameterForm.BaseUserControl ucBase = null;

            string formType = string.Empty;
            if (paraType.FORMTYPE != null)
            {
                formType = paraType.FORMTYPE.Trim();
            }
            // A SELECTCOLUMN definition returns a bare DropDownSetParaFrm at once. It has no data
            // and no IsReView flag, and every branch below is skipped.
            if (formType == "SELECTCOLUMN")//下拉框列值枚举
            {
                ucBase = new ParameterForm.DropDownSetParaFrm(); ;
                return ucBase;
            }
            // IsReView is set before InitializeData. Items come from the definition's CUSTOMVALUE
            // JSON, and TYPENAME, when present, becomes the title.
            if (formType == "DROPDOWN" && paraType.SOURCETYPE == "CUSTOM")//下拉框普通
            {
                ucBase = new ParameterForm.DropDownParamFrm();
                ucBase.IsReView = true;
                List<DropDownItem> reportType = GetXmlReportType(paraType);
                ucBase.InitializeData(null, reportType);
                if (!string.IsNullOrEmpty(paraType.TYPENAME))
                {
                    (ucBase as ParameterForm.DropDownParamFrm).SetDropDownTitle(paraType.TYPENAME);
                }
            }
            else if (formType == "DROPDOWN" && paraType.SOURCETYPE == "MATH")
            {
                // The MATH source passes TYPENAME as the third InitializeData argument instead of
                // setting a title afterwards.
                ucBase = new CalveTor.ParameterForm.MathMethodParamUC();
                List<DropDownItem> reportType = GetXmlReportType(paraType);
                ucBase.InitializeData(null, reportType, paraType.TYPENAME);
            }
            else if (formType == "DROPDOWN" && paraType.SOURCETYPE == "CASCADE")//联动
            {
                ucBase = new ParameterForm.CascadeParamFrm();
                ucBase.IsReView = true;
                Dictionary<DropDownItem, List<DropDownItem>> reportType = GetCascadeXmlReportType(paraType);
                string[] cascadeDes = null;
                if (!string.IsNullOrEmpty(paraType.TYPEDESCRIPTION))
                {
                    cascadeDes = paraType.TYPEDESCRIPTION.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                }
                ucBase.InitializeData(null, reportType, cascadeDes);
            }
            else if (formType == "DROPDOWN" && paraType.SOURCETYPE == "MOTHOD")//下拉框动态的
            {
                // No items are loaded for a method-sourced dropdown in this overload. A modal
                // information box is shown first; then the control gets TYPEDESCRIPTION as its
                // title and is marked as having an empty data type.
                ucBase = new ParameterForm.DropDownParamFrm();
                string valueType = paraType.CUSTOMVALUE;
                System.Windows.Forms.MessageBox.Show("不要选择，直接点确定！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                // Exceptions from the title or empty-type setup are logged and swallowed, so the
                // control is still returned with IsReView set.
                try
                {
                    (ucBase as ParameterForm.DropDownParamFrm).SetDropDownTitle(paraType.TYPEDESCRIPTION);
                    (ucBase as ParameterForm.DropDownParamFrm).SetEmptyDataType();//和以前的数据中心保持一致的
                }
                catch (Exception ex)
                {
                    LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
                }
                ucBase.IsReView = true;
            }
            else if (formType == "INPUT" && paraType.SOURCETYPE == "NOTHING")
            {
                ucBase = new ParameterForm.TextBoxParamFrmNew();
                ucBase.IsReView = true;
                ucBase.InitializeData(null);
                if (!string.IsNullOrEmpty(paraType.TYPENAME))
                {
                    (ucBase as ParameterForm.TextBoxParamFrmNew).SetTitle(paraType.TYPENAME);
                }
            }
            else
            {
                // Definitions with no matching form type fall to this switch on the numeric
                // TYPECODE. An unlisted code returns null. Only the year-list cases break out and
                // reach the shared return after the switch.
                switch (paraType.TYPECODE)
                {
                    case 100:
                    case 285:
                        ucBase = new ParameterForm.ReportDateParaFrmNew();
                        if (paraType.TYPECODE == 285)
                        {
                            (ucBase as ParameterForm.ReportDateParaFrmNew).IsBlock = true;
                        }
                        ucBase.IsReView = true;
                        ucBase.InitializeData(null);
                        return ucBase;
                    case 101:
                    case 283:
                        ucBase = new ParameterForm.StartDateParaFrmNew();
                        if (paraType.TYPECODE == 283)
                        {
                            (ucBase as ParameterForm.StartDateParaFrmNew).HideFirstTradingDate();
                        }
                        ucBase.IsReView = true;
                        ucBase.InitializeData(null);
                        return ucBase;
                    case 102:
                        ucBase = new ParameterForm.EndTransactionDateParaFrm();
                        ucBase.IsReView = true;
                        ucBase.InitializeData(null);
                        return ucBase;
                    case 116:
                    case 117://年度
                    case 103:
                    case 584:
                        ucBase = new CalveTor.ParameterForm.DropDownParamFrm();
                        List<CalveTor.Entity.DropDownItem> list = new List<CalveTor.Entity.DropDownItem>();
                        // 117 lists years descending from two past the current year down to 1990.
                        // 584 lists the current year and the next 50 ascending, which is 51 items.
                        // 103 and 116 list the current year down to 1990.
                        if (paraType.TYPECODE == 117)
                        {
                            for (int i = DateTime.Now.Year + 2; i >= 1990; i--)
                            {
                                CalveTor.Entity.DropDownItem item = new CalveTor.Entity.DropDownItem();
                                item.Name = i + "年";
                                item.Value = i.ToString();
                                list.Add(item);
                            }
                        }
                        else if (paraType.TYPECODE == 584)//投资者年龄年度下拉框年龄显示年龄段
                        {
                            for (int i = DateTime.Now.Year; i <= DateTime.Now.Year+50; i++)
                            {
                                CalveTor.Entity.DropDownItem item = new CalveTor.Entity.DropDownItem();
                                item.Name = i + "年";
                                item.Value = i.ToString();
                                list.Add(item);
                            }
                        }
                        else
                        {
                            for (int i = DateTime.Now.Year; i >= 1990; i--)
                            {
                                CalveTor.Entity.DropDownItem item = new CalveTor.Entity.DropDownItem();
                                item.Name = i + "年";
                                item.Value = i.ToString();
                                list.Add(item);
                            }
                        }
                        ucBase.InitializeData(null, list);
                        (ucBase as ParameterForm.DropDownParamFrm).SetDropDownTitle(paraType.TYPENAME);
                        break;

                    case 261:
                        // The unit control gets a synthetic parameter whose only value is the
                        // definition's CUSTOMVALUE.
                        ucBase = new ParameterForm.UnitSetParamFrm();
                        ucBase.IsReView = true;
                        CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject paramterObject = new ParamterObject();
                        paramterObject.DefaultValue = paraType.CUSTOMVALUE;
                        ucBase.InitializeData(paramterObject);
                        return ucBase;

                    case 119:
                    case 267:
                    case 272:
                    case 273:
                    case 310:
                        ucBase = new ParameterForm.EndDateParaFrmNew();
                        ucBase.IsReView = true;
                        ucBase.InitializeData(null);
                        // The label text comes from TYPEDESCRIPTION and is applied after
                        // InitializeData.
                        ucBase.SetLableText(paraType.TYPEDESCRIPTION);
                        return ucBase;
                    case 312:
                        // Unlike the other date controls in this switch, the range control is not
                        // flagged IsReView.
                        ucBase = new ParameterForm.RangeDateFrm();
                        List<CalveTor.Entity.DropDownItem> range = new List<CalveTor.Entity.DropDownItem>();
                        for (int i = DateTime.Now.Year; i >= 1990; i--)
                        {
                            CalveTor.Entity.DropDownItem item = new CalveTor.Entity.DropDownItem();
                            item.Name = i + "年";
                            item.Value = i.ToString();
                            range.Add(item);
                        }
                        ucBase.InitializeData(null, range);
                        (ucBase as ParameterForm.RangeDateFrm).SetDropDownTitle(paraType.TYPEDESCRIPTION);
                        return ucBase;

                    case 118:
                        ucBase = new ParameterForm.DatePickerParaFrmNew();
                        ucBase.IsReView = true;
                        ucBase.InitializeData(null);
                        return ucBase;

                    case 260:
                    case 284:
                    case 121:
                        ucBase = new ParameterForm.StartDateParaFrmNew();
                        // 284 hides the first-trading-date option, as 283 does above; 260 and 121
                        // keep it.
                        if (paraType.TYPECODE == 284)
                        {
                            (ucBase as ParameterForm.StartDateParaFrmNew).HideFirstTradingDate();
                        }
                        ucBase.IsReView = true;
                        ucBase.InitializeData(null);
                        return ucBase;
                    default:
                        return null;
                }
                return ucBase;
            }
            return ucBase;
        }
        /// <summary>
        /// Main builder for editing a stored parameter. type selects the definition, while the
        /// switch further down tests parameterType.Type; GetFrmWithSize passes the same value for
        /// both. Defaults and captions may be rewritten onto parameterType. isBatchEdit turns off
        /// multi-report choices and report checking, and referenceParamInfoList is handed to the
        /// date controls.
        /// </summary>
        private static CalveTor.ParameterForm.BaseUserControl GernerDropdownFrm(CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject parameterType, string type, bool isBatchEdit, List<ReferenceParamInfo> referenceParamInfoList, bool isShowReleaseDate)
        {
            CalveTor.Data.DataCore.Parameter.Util.ParameterTypeHelper parameterTypeHelper = new Data.DataCore.Parameter.Util.ParameterTypeHelper();
            bool isExisReferenceParam = referenceParamInfoList != null && referenceParamInfoList.Count > 0;
            CalveTor.ParameterForm.BaseUserControl ucbase = null;
            //正常参数
            if (parameterType.DefaultValue != null && parameterType.DefaultValue is string)
            {
                // A string default has every occurrence of "LordeRex" rewritten to "CalveTor"
                // before it is parsed or shown. Non-string defaults are left untouched.
                parameterType.DefaultValue = (parameterType.DefaultValue as string).Replace("LordeRex", "CalveTor");
            }
            // An empty type is logged as an unknown error and returns null.
            if (type != "")
            {
                CalveTor.Entity2.ParameterType para = parameterTypeHelper.GetParameterTypeXmlByTpye(type);
                // INDEX types and types without a definition get no control. The rest of the
                // method assumes that para is non-null.
                if (para == null || para.FORMTYPE == "INDEX")
                {
                    return null;
                }
                string formType = string.Empty;
                if (para.FORMTYPE != null)
                {
                    formType = para.FORMTYPE.Trim();
                }
                // SELECTCOLUMN is handled as DROPDOWN here, so it follows the SOURCETYPE branches
                // below instead of getting a control of its own.
                if (formType == "SELECTCOLUMN")//下拉框列值枚举
                {
                    formType = "DROPDOWN";
                }
                if (formType == "DROPDOWN" && para.SOURCETYPE == "CUSTOM")//下拉框普通
                {
                    ucbase = new CalveTor.ParameterForm.DropDownParamFrm();
                    //特殊的下拉框，有控件
                    string paraTypeStr = parameterType.Type;

                    // IsDropDownSet picks the item source. For such types the list is parsed from
                    // the parameter's own DefaultValue JSON; otherwise it comes from the
                    // definition's CUSTOMVALUE JSON.
                    if (CreateParameter.IsDropDownSet(paraTypeStr))
                    {
                        List<DropDownItem> reportType = null;

                        reportType = GetXmlReportType(parameterType);
                        ucbase.InitializeData(parameterType, reportType);
                    }
                    else
                    {
                        List<DropDownItem> reportType = GetXmlReportType(para);
                        ucbase.InitializeData(parameterType, reportType);
                    }

                    // Title precedence: the parameter's Description first, then the definition's
                    // TYPEDESCRIPTION, then TYPENAME.
                    if (!String.IsNullOrEmpty(parameterType.Description))
                    {
                        (ucbase as ParameterForm.DropDownParamFrm).SetDropDownTitle(parameterType.Description);
                    }
                    else
                    {
                        (ucbase as ParameterForm.DropDownParamFrm).SetDropDownTitle(!string.IsNullOrEmpty(para.TYPEDESCRIPTION) ? para.TYPEDESCRIPTION : para.TYPENAME);
                    }
                }
                else if (formType == "DROPDOWN" && para.SOURCETYPE == "MATH")
                {
                    ucbase = new CalveTor.ParameterForm.MathMethodParamUC();
                    List<DropDownItem> reportType = GetXmlReportType(para);
                    ucbase.InitializeData(null, reportType, para.TYPENAME);
                }
                else if (formType == "DROPDOWN" && para.SOURCETYPE == "CASCADE")//联动
                {
                    ucbase = new CalveTor.ParameterForm.CascadeParamFrmNew();
                    Dictionary<DropDownItem, List<DropDownItem>> reportType = GetCascadeXmlReportType(para);
                    string[] cascadeDes = null;
                    if (!string.IsNullOrEmpty(para.TYPEDESCRIPTION))
                    {
                        cascadeDes = para.TYPEDESCRIPTION.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    ucbase.InitializeData(parameterType, reportType, cascadeDes);
                }
                else if (formType == "DROPDOWN" && para.SOURCETYPE == "MOTHOD")//下拉框动态的
                {
                    // Type 585 builds its list from the bond profit dictionary: each key becomes
                    // an item's Value and its mapped string the Name. No default correction is
                    // done for this type.
                    if (parameterType.Type == "585")
                    {
                        ucbase = new CalveTor.ParameterForm.DropDownParamFrm();

                        List<DropDownItem> profits = new List<DropDownItem>();
                        // The dictionary is fetched through CreateInstance separately for the
                        // count, for the key loop and for each lookup.
                        if (Data.DataCore.DataCore.CreateInstance().GetBondProfit().Count > 0)
                        {
                            foreach (string s in Data.DataCore.DataCore.CreateInstance().GetBondProfit().Keys)
                            {
                                profits.Add(new DropDownItem() { Name = Data.DataCore.DataCore.CreateInstance().GetBondProfit()[s], Value = s });
                            }
                        }
                        ucbase.InitializeData(parameterType, profits);
                        (ucbase as ParameterForm.DropDownParamFrm).SetDropDownTitle(para.TYPEDESCRIPTION);
                    }
                    else if (parameterType.Type != "217")
                    {
                        // Other method-sourced types, except 217, call the ParameterMethod method
                        // named by CUSTOMVALUE through reflection, as the Office builder does, and
                        // add sorting and a value rule for one type.
                        ucbase = new CalveTor.ParameterForm.DropDownParamFrm();

                        string valueType = para.CUSTOMVALUE;
                        try
                        {
                            List<DropDownItem> units = (typeof(ParameterMethod).GetMethod(para.CUSTOMVALUE).Invoke(null, null) as List<DropDownItem>);
                            // Items are sorted by Name with string.CompareTo, which is
                            // culture-sensitive. The sort happens before the default check, so the
                            // fallback default is the first name in sorted order.
                            units.Sort(delegate (DropDownItem x1, DropDownItem x2) {
                                return x1.Name.CompareTo(x2.Name);
                            });
                            // For type 216 with Name INDUSTRYNAME, each Value is replaced by its
                            // Name. The stored value is then the display text, and the default is
                            // compared against names.
                            if (parameterType.Type == "216" && parameterType.Name == "INDUSTRYNAME")
                            {
                                units.ForEach(it => it.Value = it.Name);
                            }

                            // Same default correction as the Office builder: an empty or unmatched
                            // default becomes the first item's Value and is written back to
                            // parameterType.
                            if (parameterType.DefaultValue == null || parameterType.DefaultValue.ToString().Length == 0)
                            {
                                if (units.Count > 0)
                                {
                                    parameterType.DefaultValue = units[0].Value;
                                }
                            }
                            bool nofind = true;
                            foreach (DropDownItem unit in units)
                            {
                                if (parameterType.DefaultValue.ToString() == unit.Value)
                                {
                                    nofind = false;
                                    break;
                                }
                            }
                            if (nofind)
                            {
                                if (units.Count > 0)
                                {
                                    parameterType.DefaultValue = units[0].Value;
                                }
                            }
                            ucbase.InitializeData(parameterType, units);
                            (ucbase as ParameterForm.DropDownParamFrm).SetDropDownTitle(para.TYPEDESCRIPTION);
                        }
                        catch (Exception ex)
                        {
                            // Any exception from the reflective call, sorting, initialization or
                            // title setup is logged. The DropDownParamFrm created above is still
                            // returned, possibly without the data it would have received.
                            LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
                        }
                    }
                    else if (parameterType.Type == "217")
                    {
                        // Type 217 gets its own control, initialized with the parameter alone.
                        ucbase = new ParameterForm.FundIndustryCategory();
                        ucbase.InitializeData(parameterType);
                    }
                }
                else if (formType == "INPUT" && para.SOURCETYPE == "NOTHING")
                {
                    ucbase = new ParameterForm.TextBoxParamFrmNew();
                    ucbase.InitializeData(parameterType);
                    if (!string.IsNullOrEmpty(para.TYPENAME))
                    {
                        (ucbase as ParameterForm.TextBoxParamFrmNew).SetTitle(para.TYPENAME);
                    }
                    // A double data type sets six digits after the decimal point on the inner text
                    // box.
                    if (para.DATATYE == "double")
                    {
                        (ucbase as ParameterForm.TextBoxParamFrmNew).cbList.TextBox.DigitAfterDecimalPoint = 6;
                    }
                }
                else if (formType == "DROPDOWN" && para.SOURCETYPE == "TEXTBOX")
                {
                    // A TEXTBOX source builds IndexPatamter with the definition's CUSTOMVALUE
                    // items.
                    List<DropDownItem> reportType = GetXmlReportType(para);
                    ucbase = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.IndexPatamter();
                    ucbase.InitializeData(parameterType, reportType);
                }

                else
                {
                    // Remaining form types are chosen by the parameter's string Type. Only 633
                    // breaks out to the shared return; every other listed case returns at once.
                    // Unlisted types are logged and give null.
                    switch (parameterType.Type)
                    {
                        case "100":
                        case "285":
                            ucbase = new CalveTor.ParameterForm.ReportDateParaFrmNew();
                            if (parameterType.Type == "285")//as 区块链
                            {
                                (ucbase as ParameterForm.ReportDateParaFrmNew).IsBlock = true;
                            }

                            // Outside batch edit, a missing default is filled with the latest
                            // report date from the data service for this type. In batch edit the
                            // default is left alone and multi-report selection is turned off.
                            // SetSpecialReport runs after InitializeData.
                            if (!isBatchEdit)
                            {
                                if (parameterType.DefaultValue == null)
                                    parameterType.DefaultValue = Data.DataCore.Parameter.DataService.DataServiceHelper.Instance.GetLastestReportDateOnlyOne(parameterType.Type);
                            }
                            else
                            {
                                (ucbase as ParameterForm.ReportDateParaFrmNew).IsEnableMultiRepote = false;
                            }
                            ucbase.InitializeData(parameterType);
                            ucbase.SetSpecialReport();
                            return ucbase;
                        case "451":
                            ucbase = new ParameterForm.SingleReportDataParaFrmNew();
                            // Description on the caller's parameter is overwritten with TYPENAME
                            // before initialization, and SetSingleReportValue runs after it. Cases
                            // 501 and 611 follow exactly the same steps.
                            parameterType.Description = para.TYPENAME;
                            if (isBatchEdit) (ucbase as ParameterForm.SingleReportDataParaFrmNew).IsEnableMultiRepote = false;
                            ucbase.InitializeData(parameterType);
                            ucbase.SetSingleReportValue();
                            return ucbase;
                        case "501":
                        case "611":
                            ucbase = new ParameterForm.SingleReportDataParaFrmNew();
                            parameterType.Description = para.TYPENAME;
                            if (isBatchEdit) (ucbase as ParameterForm.SingleReportDataParaFrmNew).IsEnableMultiRepote = false;
                            ucbase.InitializeData(parameterType);
                            ucbase.SetSingleReportValue();
                            return ucbase;

                        case "118":
                            ucbase = new ParameterForm.DatePickerParaFrmNew();
                            ucbase.InitializeData(parameterType);
                            return ucbase;
                        case "101":
                        case "283":
                            ucbase = new ParameterForm.StartDateParaFrmNew();
                            // ReferenceInfoList is assigned before InitializeData, and the same
                            // list is passed again through SetReferenceParamInfoList after
                            // AddFrontTradeDate. Cases 606, 102 and the end-date group use the
                            // same sequence.
                            ucbase.ReferenceInfoList = referenceParamInfoList;
                            ucbase.InitializeData(parameterType);
                            ucbase.AddFrontTradeDate();
                            ucbase.SetReferenceParamInfoList(referenceParamInfoList);
                            // 283 hides the first-trading-date option. 101 shows the release-date
                            // option only when isShowReleaseDate is true.
                            if (parameterType.Type == "283") { (ucbase as ParameterForm.StartDateParaFrmNew).HideFirstTradingDate(); }
                            else
                            {
                                if (isShowReleaseDate)
                                    (ucbase as ParameterForm.StartDateParaFrmNew).ShowReleaseDate();
                            }
                            return ucbase;
                        case "606":
                            // 606 takes the same steps as 101, without the first-trading-date or
                            // release-date adjustments.
                            ucbase = new ParameterForm.StartDateParaFrmNew();
                            ucbase.ReferenceInfoList = referenceParamInfoList;
                            ucbase.InitializeData(parameterType);
                            ucbase.AddFrontTradeDate();
                            ucbase.SetReferenceParamInfoList(referenceParamInfoList);
                            return ucbase;
                        case "102":
                            ucbase = new ParameterForm.EndTransactionDateParaFrm();
                            ucbase.ReferenceInfoList = referenceParamInfoList;
                            ucbase.InitializeData(parameterType);
                            ucbase.AddFrontTradeDate();
                            ucbase.SetReferenceParamInfoList(referenceParamInfoList);
                            return ucbase;

                        case "103":
                        case "116":
                        case "117":
                        case "584":
                            ucbase = new CalveTor.ParameterForm.DropDownParamFrm();
                            List<CalveTor.Entity.DropDownItem> list = new List<CalveTor.Entity.DropDownItem>();
                            // The year ranges match the definition-only builder: 117 runs from two
                            // years ahead down to 1990, 584 ascends for 51 years from the current
                            // one, and the others run from the current year down to 1990. The
                            // title is TYPENAME.
                            if (parameterType.Type == "117")//报告年度
                            {
                                for (int i = DateTime.Now.Year + 2; i >= 1990; i--)
                                {
                                    CalveTor.Entity.DropDownItem item = new CalveTor.Entity.DropDownItem();
                                    item.Name = i + "年";
                                    item.Value = i.ToString();
                                    list.Add(item);
                                }
                            }
                            else if (parameterType.Type == "584")  //投资者年龄年度下拉框年龄显示年龄段
                            {
                                for (int i = DateTime.Now.Year; i <= DateTime.Now.Year + 50; i++)
                                {
                                    CalveTor.Entity.DropDownItem item = new CalveTor.Entity.DropDownItem();
                                    item.Name = i + "年";
                                    item.Value = i.ToString();
                                    list.Add(item);
                                }
                            }
                            else
                            {
                                for (int i = DateTime.Now.Year; i >= 1990; i--)
                                {
                                    CalveTor.Entity.DropDownItem item = new CalveTor.Entity.DropDownItem();
                                    item.Name = i + "年";
                                    item.Value = i.ToString();
                                    list.Add(item);
                                }
                            }
                            ucbase.InitializeData(parameterType, list);
                            (ucbase as ParameterForm.DropDownParamFrm).SetDropDownTitle(para.TYPENAME);
                            return ucbase;
                        case "312":
                            {
                                ucbase = new ParameterForm.RangeDateFrmNew();
                                List<CalveTor.Entity.DropDownItem> rangeDrop = new List<CalveTor.Entity.DropDownItem>();
                                // j counts down from the current year while i stays at 1990, which
                                // produces a descending year list. In batch edit, multi-report
                                // selection is disabled after initialization.
                                for (int i = 1990, j = DateTime.Now.Year; i <= j; j--)
                                {
                                    CalveTor.Entity.DropDownItem item = new CalveTor.Entity.DropDownItem();
                                    item.Name = j + "年";
                                    item.Value = j.ToString();
                                    rangeDrop.Add(item);
                                }
                                ucbase.InitializeData(parameterType, rangeDrop);
                                (ucbase as ParameterForm.RangeDateFrmNew).SetDropDownTitle(para.TYPEDESCRIPTION);
                                if (isBatchEdit) (ucbase as ParameterForm.RangeDateFrmNew).IsEnableMultiRepote = false; ;
                                return ucbase;
                            }
                        case "119":
                        case "267":
                        case "272":
                        case "273":
                        case "310":
                        case "535":
                            // The label is set from TYPEDESCRIPTION after InitializeData and
                            // before the front trade date and reference list are applied. 535
                            // shares this path with the older end-date codes.
                            ucbase = new ParameterForm.EndDateParaFrmNew();
                            ucbase.ReferenceInfoList = referenceParamInfoList;
                            ucbase.InitializeData(parameterType);
                            ucbase.SetLableText(para.TYPEDESCRIPTION);
                            ucbase.AddFrontTradeDate();
                            ucbase.SetReferenceParamInfoList(referenceParamInfoList);
                            return ucbase;
                        case "121":
                        case "260":
                        case "284":
                        case "544":
                            ucbase = new ParameterForm.StartDateParaFrmNew();
                            ucbase.ReferenceInfoList = referenceParamInfoList;
                            // 284 hides the first-trading-date option, 121 shows the release-date
                            // option when isShowReleaseDate is true, and 260 and 544 take neither.
                            // Unlike case 101, these adjustments and IsReView are applied before
                            // InitializeData.
                            if (parameterType.Type == "284")
                            {
                                (ucbase as ParameterForm.StartDateParaFrmNew).HideFirstTradingDate();
                            }
                            else if (parameterType.Type == "121" & isShowReleaseDate)//外汇汇率走势参数展示
                            {
                                (ucbase as ParameterForm.StartDateParaFrmNew).ShowReleaseDate();
                            }
                            ucbase.IsReView = true;
                            ucbase.InitializeData(parameterType);
                            ucbase.AddFrontTradeDate();
                            ucbase.SetReferenceParamInfoList(referenceParamInfoList);
                            return ucbase;
                        case "261"://单位
                            ucbase = new ParameterForm.DropDownParamFrm();
                            ucbase.IsReView = true;
                            // The unit default has the form code:name or code:name:name. An empty
                            // default becomes "101:元". A default without a colon is reset to that
                            // value with index 3, the position of its colon.
                            if (parameterType.DefaultValue == null || parameterType.DefaultValue.ToString().Length == 0)
                            {
                                parameterType.DefaultValue = "101:元";
                            }
                            int index = parameterType.DefaultValue.ToString().IndexOf(':');
                            if (index == -1)
                            {
                                parameterType.DefaultValue = "101:元";
                                index = 3;
                            }
                            // Splitting on colons gives the code and the original unit name. A
                            // two-part default gets the original name appended: "101:元" becomes
                            // "101:元:元", old is "元", and defaultCode, the text before the first
                            // colon, is "101". A three-part default such as "102:A:B" is kept,
                            // with old "A".
                            string[] arrayTemp = parameterType.DefaultValue.ToString().Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                            string old = arrayTemp[1];
                            if (arrayTemp.Length == 2)
                            {
                                parameterType.DefaultValue += ":" + old;
                            }
                            string defaultCode = parameterType.DefaultValue.ToString();
                            defaultCode = defaultCode.Substring(0, index);
                            // The unit group whose Code equals defaultCode supplies the items.
                            // Each Value keeps the code and the original name and adds that unit's
                            // name, giving the form "101:元:name".
                            foreach (Unit.UnitItem unititem in Unit.UnitDataHandle.UnitItems)
                            {
                                if (unititem.Code == defaultCode)
                                {
                                    List<DropDownItem> rt = new List<DropDownItem>();
                                    foreach (Unit.UnitNameValue vn in unititem.Units)
                                    {
                                        DropDownItem item = new DropDownItem();
                                        item.Name = vn.Name;
                                        item.Value = defaultCode + ":" + old + ":" + vn.Name;
                                        rt.Add(item);
                                    }
                                    // A group with a single unit offers no choice, so null is
                                    // returned and logged. If no group matches, the control is
                                    // returned without InitializeData.
                                    if (rt.Count == 1)
                                    {
                                        ucbase = null;
                                        LogUtility.LogTableMessage("[paraType]:rt.Count");
                                    }
                                    else
                                    {
                                        ucbase.InitializeData(parameterType, rt);
                                    }
                                    break;
                                }
                            }
                            return ucbase;
                        case "520":
                            // Cases 520 and 561 set the label from the parameter's Description
                            // after InitializeData, rather than from the definition.
                            ucbase = new CalveTor.ParameterForm.DateParaNew();
                            ucbase.InitializeData(parameterType);
                            ucbase.SetLableText(parameterType.Description);
                            return ucbase;
                        case "561"://基金名称控件带输入
                            ucbase = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.BaseDataControl();
                            ucbase.InitializeData(parameterType);
                            ucbase.SetLableText(parameterType.Description);
                            return ucbase;
                        case "625":
                            ucbase = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.IndexPatamter();
                            ucbase.InitializeData(parameterType);
                            return ucbase;
                        case "633"://年度全年
                            ucbase = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.FirstDayReportFrm();
                            // IsReportCheckedEnble receives the inverse of isBatchEdit, so report
                            // checking is enabled only outside batch edit.
                            ucbase.InitializeData(parameterType);
                            (ucbase as CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.FirstDayReportFrm).IsReportCheckedEnble(!isBatchEdit);
                            // This case breaks out to the shared return at the end of the method
                            // instead of returning here.
                            break;
                        case "635":
                            ucbase = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.YearDataFrm();
                            ucbase.InitializeData(parameterType);
                            return ucbase;
                        case "636"://年度X月
                        case "637"://滚动X月
                        case "638"://月度
                            // The three month-style types share one control, initialized with the
                            // parameter alone.
                            ucbase = new CalveTor.Data.DataCore.ParameterNew.ParameterFormNew.ctrl.MonthDataFrm();
                            ucbase.InitializeData(parameterType);
                            return ucbase;
                        case "665":
                            ucbase = new ParameterForm.EndDateParaFrmNew();
                            ucbase.ReferenceInfoList = referenceParamInfoList;
                            // After initialization a fixed minimum date is applied, then the label
                            // from TYPEDESCRIPTION. Unlike the other end-date cases, no front
                            // trade date or reference list is set up.
                            ucbase.InitializeData(parameterType);
                            (ucbase as ParameterForm.EndDateParaFrmNew).SetMinDate(new DateTime(2020, 1, 1));
                            ucbase.SetLableText(para.TYPEDESCRIPTION);
                            return ucbase;
                        default:
                            // Unlisted types are logged and give no control.
                            LogUtility.LogTableMessage("数据中心：[paraType]:Type未实现");
                            return null;
                    }
                }
            }
            else
            {
                LogUtility.LogTableMessage("数据中心：[paraType]:未知错误");
                return null;
            }
            return ucbase;
        }


        /// <summary>
        /// Parses the parameter's DefaultValue as a JSON list of name/value pairs and tags each
        /// item with the parameter's ParaType. A null or empty parse yields an empty list; null is
        /// returned only for a null parameter.
        /// </summary>
        private static List<DropDownItem> GetXmlReportType(CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject ptx)
        {
            if (ptx == null)
                return null;
            List<NameValue> nvs = JSONHelper.DeserializeObject<List<NameValue>>(ptx.DefaultValue.ToString());
            List<DropDownItem> list = new List<DropDownItem>();
            if (nvs != null && nvs.Count > 0)
            {
                for (int i = 0; i < nvs.Count; i++)
                {
                    DropDownItem item = new DropDownItem();
                    item.Name = nvs[i].Name;
                    item.Value = nvs[i].Value;
                    item.ValueType = ptx.ParaType;
                    list.Add(item);
                }
            }
            return list;
        }


        /// <summary>
        /// Same conversion for a definition: the JSON comes from CUSTOMVALUE, and each pair becomes
        /// one item whose ValueType is DATATYE. An empty or null parse gives an empty list.
        /// </summary>
        private static List<DropDownItem> GetXmlReportType(CalveTor.Entity2.ParameterType ptx)
        {
            if (ptx == null)
                return null;
            List<CalveTor.Entity.NameValue> nvs = EmCore.JSONHelper.DeserializeObject<List<CalveTor.Entity.NameValue>>(ptx.CUSTOMVALUE);
            List<DropDownItem> list = new List<DropDownItem>();
            if (nvs != null && nvs.Count > 0)
            {
                for (int i = 0; i < nvs.Count; i++)
                {
                    DropDownItem item = new DropDownItem();
                    item.Name = nvs[i].Name;
                    item.Value = nvs[i].Value;
                    item.ValueType = ptx.DATATYE;
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Builds a two-level name/value tree and returns it as JSON. Each of the five names in hys
        /// becomes a parent whose children are the labels from the array at the same index in
        /// strings, giving 7, 6, 5, 4 and 0 children in turn. Name and Value are identical at both
        /// levels. The nested NameValues shape is the one GetCascadeXmlReportType reads.
        /// </summary>
        public static string GetCascadeJsonString()
        {
            List<NameValue> list = new List<NameValue>();
            string[] hys = new string[] { "东财行业", "证监会行业", "GICS行业", "申万行业", "中证行业" };
            string[] all = new string[] { "一级行业", "二级行业", "三级行业", "四级行业", "五级行业", "六级行业", "全部明细" };
            string[] dchylx = new string[] { "门类行业", "次类行业(限制造业)", "大类行业", "中类行业", "全部明细", "门类-此类" };
            string[] zjhhylx = new string[] { "一级行业", "二级行业", "三级行业", "四级行业", "全部明细" };
            string[] gicsLx = new string[] { "一级行业", "二级行业", "三级行业", "全部明细" };
            string[] wzLx = new string[] { };
            List<string[]> strings = new List<string[]>();
            strings.Add(all);
            strings.Add(dchylx);
            strings.Add(zjhhylx);
            strings.Add(gicsLx);
            strings.Add(wzLx);
            for (int i = 0; i < hys.Length; i++)
            {
                NameValue nv = new NameValue(hys[i], hys[i]);//公司行业:东财行业
                list.Add(nv);
                string[] hyLx = strings[i];//公司行业:东财行业:一级行业
                nv.NameValues = new List<NameValue>();
                for (int j = 0; j < hyLx.Length; j++)
                {
                    NameValue nvj = new NameValue(hyLx[j], hyLx[j]);
                    nv.NameValues.Add(nvj);
                }
            }
            return JSONHelper.SerializeObject(list);
        }
        /// <summary>
        /// Turns a definition's CUSTOMVALUE JSON into a two-level map: each top-level pair becomes
        /// a key item, and its nested NameValues become that key's list. Items at both levels take
        /// the definition's DATATYE as ValueType. A null or empty parse gives an empty map.
        /// </summary>
        private static Dictionary<DropDownItem, List<DropDownItem>> GetCascadeXmlReportType(CalveTor.Entity2.ParameterType ptx)
        {
            if (ptx == null)
                return null;
            List<CalveTor.Entity.NameValue> nvs = EmCore.JSONHelper.DeserializeObject<List<CalveTor.Entity.NameValue>>(ptx.CUSTOMVALUE);
            Dictionary<DropDownItem, List<DropDownItem>> list = new Dictionary<DropDownItem, List<DropDownItem>>();
            if (nvs != null && nvs.Count > 0)
            {
                for (int i = 0; i < nvs.Count; i++)
                {
                    DropDownItem item = new DropDownItem();
                    item.Name = nvs[i].Name;
                    item.Value = nvs[i].Value;
                    item.ValueType = ptx.DATATYE;
                    // The list is stored before the children are read, so a parent with no
                    // children still maps to an empty list.
                    list[item] = new List<DropDownItem>();

                    if (nvs[i].NameValues != null && nvs[i].NameValues.Count > 0)
                    {
                        for (int j = 0; j < nvs[i].NameValues.Count; j++)
                        {
                            DropDownItem items = new DropDownItem();
                            items.Name = nvs[i].NameValues[j].Name;
                            items.Value = nvs[i].NameValues[j].Value;
                            items.ValueType = ptx.DATATYE;
                            list[item].Add(items);
                        }
                    }
                }
            }
            return list;
        }


        #region units

        /// <summary>
        /// Each filtered unit row becomes a UnitDropDownItem whose Name is the relation description
        /// and whose Value is the coefficient, typed Int32. An attached UnitCodeItem copies
        /// OriginalUnitCode, UnitName and UnitType from the request and takes the relation code,
        /// coefficient, description and name from the row.
        /// </summary>
        private static List<UnitDropDownItem> GetUnits(UnitCodeItem unitCodeItem)
        {
            CalveTor.Data.DataCore.Parameter.Util.ParameterTypeHelper parameterTypeHelper = new Data.DataCore.Parameter.Util.ParameterTypeHelper();
            DataTable dt = parameterTypeHelper.GetUnitDetails();
            DataView dataView = dt.DefaultView;
            List<UnitDropDownItem> listDrop = new List<UnitDropDownItem>();
            // The filter text is built by concatenation, so UnitType must form a valid DataView
            // filter literal for the UNITTYPECODE column.
            dataView.RowFilter = "UNITTYPECODE=" + unitCodeItem.UnitType;
            foreach (System.Data.DataRowView dr in dataView)
            {
                UnitCodeItem unicodeItem = new UnitCodeItem();
                UnitDropDownItem item = new UnitDropDownItem();
                item.Name = dr["UNITRELATIONDESC"].ToString();
                item.Value = dr["UNITCOEFFICIENT"].ToString();
                item.ValueType = "Int32";
                unicodeItem.OriginalUnitCode = unitCodeItem.OriginalUnitCode;
                unicodeItem.ShowUnitCode = dr["UNITRELATIONCODE"].ToString();
                unicodeItem.UnitName = unitCodeItem.UnitName;
                // The coefficient is converted with Convert.ToInt32, so a non-numeric value in
                // that column throws and ends the whole call.
                unicodeItem.UnitCoefficient = Convert.ToInt32(dr["UNITCOEFFICIENT"]);
                unicodeItem.UnitRelationDesc = dr["UNITRELATIONDESC"].ToString();
                unicodeItem.UnitRelationName = dr["UNITRELATIONNAME"].ToString();
                unicodeItem.UnitType = unitCodeItem.UnitType;
                item.UnitCodeItemProperty = unicodeItem;
                listDrop.Add(item);
            }
            return listDrop;
        }
        #endregion
    }
}
