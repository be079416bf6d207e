/*
 * Turns a parameter definition into the user control that edits it: date pickers, dropdowns,
 * cascading menus, text inputs and unit selectors. There are three families of control: the
 * batch-edit/table family reached through GetFrmWithSize, the Office-template family reached
 * through GetUCWithSize, and the preview family built by the public GernerDropdownFrm straight
 * from a ParameterType entity. Each builder looks up or receives the ParameterType configuration
 * and first chooses a control from FORMTYPE plus SOURCETYPE. If neither matches, it falls back to
 * a switch on the numeric parameter code. Dropdown contents come from JSON in CUSTOMVALUE or in
 * the parameter's DefaultValue, from generated year lists, from a reflected ParameterMethod call,
 * or from the unit tables.
 */
using EmCore;
using CalveTor.Data.DataCore.Parameter.DataService;
using CalveTor.Data.DataCore.Parameter.Util;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Entity;
using CalveTor.Entity2;
using CalveTor.Global;
using CalveTor.ParameterForm;
using CalveTor.ParameterForm.Office;
using CalveTor.Unit;
using System;
using System.Collections.Generic;

using System.Data;
using System.Windows.Forms;
using ParameterType = CalveTor.Entity2.ParameterType;

namespace CalveTor.CommData
{
    /// <summary>
    /// 参数UC（用户控件）
    /// </summary>
    public class ParameterFormSize
    {
        #region 获得参数界面形式

        /// <summary>
        /// 获得参数界面形式
        /// </summary>
        /// <param name="parameterType">参数类型</param>
        /// <param name="isBatchEdit">批量编辑</param>
        /// <returns>参数界面形式</returns>
        public static BaseUserControl GetFrmWithSize(ParamterObject parameterType,bool isBatchEdit)
        {
            

            // Sends the parameter's own Type code through the private builder, so the control
            // comes from the configuration registered for that code. May return null for an empty
            // code, an unknown or INDEX type, or a code the switch does not handle.
            BaseUserControl ucParamType = GernerDropdownFrm(parameterType,parameterType.Type, isBatchEdit);
        


            return ucParamType;
        }

        public static BaseUserControl GetUCWithSize(ParamterObject parameterType)
        {   
            // Office-template controls are built from the same ParameterType lookup as the
            // batch-edit ones, but they use the Office* control classes and their own
            // code-to-control table.
            return GernerOfficeControl(parameterType);
        }

        /// <summary>
        /// 获得单位（万、亿、元、股、手、张、户等）Form
        /// </summary>
        /// <param name="unitCodeItem">单位</param>
        /// <returns>单位（万、亿、元、股、手、张、户等）Form</returns>
        public static BaseUserControl GetUnitFrm(UnitCodeItem unitCodeItem)
        {
            // Unit pickers always reuse the plain dropdown control. They are filled through
            // InitializeUnitData rather than InitializeData, because each item carries a
            // UnitCodeItem as well as a name and value.
            BaseUserControl ucParamType = new DropDownParamFrm();
            // Builds one item per unit row sharing unitCodeItem.UnitType; see GetUnits for how
            // each row is mapped.
            List<UnitDropDownItem> dataItemList = GetUnits(unitCodeItem);

            ucParamType.InitializeUnitData(dataItemList, unitCodeItem);

            return ucParamType;
        }
        /// <summary>
        /// 获取确认Form
        /// </summary>
        /// <returns>确认Form</returns>
        public static ConfirmFrm GetConfirmFrm()
        {
            // A new confirmation form is created on every call; nothing is cached or shared
            // between callers.
            ConfirmFrm confirmFrm = new ConfirmFrm();

            return confirmFrm;
        }
        #endregion

        #region 生成office模板的参数界面
        /// <summary>
        /// 生成office模板的参数界面
        /// </summary>
        /// <param name="parameterType">参数类型</param>
        /// <returns>table类型的对应的参数form</returns>
        private static BaseUserControl GernerOfficeControl(ParamterObject parameterType)
        {
            // Builds Office-template controls in two passes. The FORMTYPE/SOURCETYPE chain may
            // create a control, and then the switch on parameterType.Type runs regardless of that
            // result. When a code matches a case, the control from the chain is replaced.
            ParameterTypeHelper paraHelper = new ParameterTypeHelper();
            BaseUserControl ucParamType = null;
            // An empty Type code skips both passes, so the method returns null.
            if (parameterType.Type != "")
            {
                // ptx holds the registered configuration for this code; every later branch reads
                // FORMTYPE, SOURCETYPE, CUSTOMVALUE, TYPENAME or TYPEDESCRIPTION from it.
                CalveTor.Entity2.ParameterType ptx = paraHelper.GetParameterTypeXmlByTpye(parameterType.Type);
        
                string type = string.Empty;
                // FORMTYPE is trimmed before the string comparisons below, so padded values such
                // as "DROPDOWN " still match; a null FORMTYPE leaves type empty and no chain
                // branch matches.
                if (ptx.FORMTYPE != null)
                {
                    type = ptx.FORMTYPE.Trim();
                }
                //略缩选择列(BLOCKTYPE)
                 if (type == "SELECTCOLUMN")
                   { 
               
                        // Unlike the CUSTOM branch, SELECTCOLUMN reads its items from the
                        // parameter's own DefaultValue JSON (the ParamterObject overload of
                        // GetXmlReportType), not from ptx.CUSTOMVALUE.
                        ucParamType = new  OfficeDropDownParamFrm();

                        List<DropDownItem> dIL = GetXmlReportType(parameterType);
                        ucParamType.InitializeData(parameterType, dIL);
                   }
                //下拉框并且数据类型是静态数据
                  else if (type == "DROPDOWN" && ptx.SOURCETYPE == "CUSTOM")
                {
                    ucParamType = new OfficeDropDownParamFrm();

                    // CUSTOM dropdowns take their item list from the JSON stored in
                    // ptx.CUSTOMVALUE.
                    List<DropDownItem> dataItemList = GetXmlReportType(ptx);
                        ucParamType.InitializeData(parameterType,dataItemList);
                    
                }
                  //下拉框并且数据类型来自方法
                else if (type == "DROPDOWN" && ptx.SOURCETYPE == "MOTHOD")
                {
                    ucParamType = new OfficeDropDownParamFrm();
                    
                    // CUSTOMVALUE names a public static, parameterless method on ParameterMethod.
                    // That method is called by reflection and its result is treated as the item
                    // list; a result of another type becomes null after the as-cast.
                    List<DropDownItem> list = typeof(ParameterMethod).GetMethod(ptx.CUSTOMVALUE).Invoke(null, null) as List<DropDownItem>;

                    // An empty default is replaced by the first item's Value, so the dropdown
                    // opens on a real entry; with an empty list the default is left as it was.
                    if (parameterType.DefaultValue == null || parameterType.DefaultValue.ToString().Length == 0)
                    {
                        if (list.Count > 0)
                        {
                            //控制选择页面上面第一项显示
                            parameterType.DefaultValue = (list)[0].Value;
                        }
                    }

                    // Checks whether the current default is one of the list's Values. For example,
                    // with Values "A","B" and default "C", the flag stays true and the default
                    // becomes "A". With default "B", the flag turns false and "B" is kept.
                    bool bChanged = true;//判断是否存在选择页面上
                    foreach (var it in list)
                    {
                        if (parameterType.DefaultValue.ToString() == it.Value)
                        {
                            bChanged = false;
                            break;
                        }
                    }
                    if (bChanged)
                    {
                        if (list.Count > 0)
                        {
                            parameterType.DefaultValue = (list)[0].Value;
                        }
                    }

                    // The title comes from TYPEDESCRIPTION here, whereas the INPUT branch uses
                    // TYPENAME.
                    ucParamType.InitializeData(parameterType, list);
                       (ucParamType as OfficeDropDownParamFrm).SetDropDownTitle(ptx.TYPEDESCRIPTION);
                }
                  // 级联菜单将前者的值传给后者
                  //下拉框并且数据类型是级联
                  else if (type == "DROPDOWN" && ptx.SOURCETYPE == "CASCADE")
                {
                    // Cascade controls set IsReView and are initialised with a null parameter, so
                    // they start from the configured tree only and ignore the parameter's current
                    // value.
                    ucParamType = new OfficeCascadeParaFrm();
                    ucParamType.IsReView = true;
                       
                        // Top-level items become dictionary keys and their children become the
                        // value lists; see GetCascadeXmlReportType.
                        Dictionary<DropDownItem, List<DropDownItem>> dataItemList = GetCascadeXmlReportType(ptx);
                        string[] AutoCompleteCommand = null;

                        if (!string.IsNullOrEmpty(ptx.TYPEDESCRIPTION))
                        {
                            // TYPEDESCRIPTION is split on commas with empty pieces dropped, e.g.
                            // "a,,b" gives ["a","b"]. A null or empty description passes a null
                            // array.
                            AutoCompleteCommand = ptx.TYPEDESCRIPTION.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        }
                    ucParamType.InitializeData(null, dataItemList, AutoCompleteCommand);

                }
                  //输入框
                else if (type == "INPUT" && ptx.SOURCETYPE == "NOTHING")
                {
                    // The input box receives the full parameter; its title is only overridden when
                    // TYPENAME is non-empty, otherwise the control keeps its own.
                    ucParamType = new OfficeTextBoxParaFrm();
                    ucParamType.InitializeData(parameterType);
                    if (!string.IsNullOrEmpty(ptx.TYPENAME))
                    {
                        (ucParamType as OfficeTextBoxParaFrm).SetTitle(ptx.TYPENAME);
                    }

                }

                // This switch runs even when the chain above already built a control. A matching
                // code replaces that control with a dedicated date, year, unit or industry
                // control.
                switch (parameterType.Type)
                {

                    //汇总日期
                    case "285":
                    case "100":
                        // Codes 285 and 100 share the report-date control; here, unlike the
                        // batch-edit builder, 285 gets no block-mode flag.
                        ucParamType = new OfficeReportDateParaFrm();
                    ucParamType.InitializeData(parameterType);
                    break;

                    //单期数据
                    case "451":
                    // Single-period data is labelled with the configured TYPENAME by overwriting
                    // parameterType.Description before initialisation, which changes the caller's
                    // object as well.
                    ucParamType = new OfficeSingleReportDataParaFrm();
                        parameterType.Description = ptx.TYPENAME;
                    ucParamType.InitializeData(parameterType);
                    return ucParamType;

                 //开始日期
                case "101":
                case "606":
                case "283":
                case "102":
                    // Codes 101, 606, 283 and 102 all map to the Office start-date control; 102 is
                    // not treated as an end date in this family.
                    ucParamType = new OfficeStartDateParaFrm();
                    ucParamType.InitializeData(parameterType);
                    break ;

                    //查询年
                    case "103":
                    case "116":
                    case "117":
                    ucParamType = new OfficeDropDownParamFrm();

                    // Office year lists run upward from 1990 to two years past the current year.
                    // For a current year Y that gives Y-1987 items, with 1990 first and Y+2 last.
                    List<DropDownItem> ddlist = new List<DropDownItem>();
                            int yearStart = 1990;
                            int endYear = DateTime.Now.AddYears(2).Year;
                            for (int j = yearStart; j <= endYear; j++)
                            {
                                DropDownItem item = new DropDownItem();
                                item.Name = j.ToString() + "年";
                                item.Value = j.ToString();

                                ddlist.Add(item);
                            }

                        ucParamType.InitializeData(parameterType, ddlist);
                    break;

                    //任务日期
                    case "118":
                        // Task date (118) uses the general Office date control.
                        ucParamType = new OfficeDateParaFrm();
                    ucParamType.InitializeData(parameterType);
                    break;

                    //结束日期
                    case "119":
                    case "267":
                    case "272":
                    case "273":
                    case "310":
                        // All five end-date codes share one control, and no label text is set from
                        // the configuration here.
                        ucParamType = new OfficeEndDateParaFrm();
                        ucParamType.InitializeData(parameterType);
                    break;

                    //限制日期
                    case "121":
                    case "260":
                    case "284":
                        // Limit dates (121, 260, 284) share the general date control with task
                        // date, not the start-date control.
                        ucParamType = new OfficeDateParaFrm();
                    ucParamType.InitializeData(parameterType);
                    break;

                    //上市公司对照表
                    case "193":
                    // Code 193 gets the stock-code control, initialised from the parameter alone.
                    ucParamType = new OfficeStockCodeParaFrm();
                    ucParamType.InitializeData(parameterType);
                    break;

                    //单位选择（万元、亿元、元)--261
                    case "261":
                        // The unit selector is fed a fresh ParamterObject whose DefaultValue is
                        // the configured CUSTOMVALUE, so the caller's parameter value is not
                        // passed to it.
                        ucParamType = new UnitSetParamFrm();
                        ucParamType.IsReView = true;
                    ParamterObject paraItem = new ParamterObject();
                    paraItem.DefaultValue = ptx.CUSTOMVALUE;
                    ucParamType.InitializeData(paraItem);
                    
                    return ucParamType;

                    //参数表_年--年范围
                    case "312":
                    // Unlike the single-year list above, the range list runs downward from the
                    // current year to 1990 and stops at the current year, with no extra two years.
                    ucParamType = new OfficeRangeDateFrm();

                    List<DropDownItem> ddRange = new List<DropDownItem>();
                    int kYearFrom = 1990;
                    int kYearTo = DateTime.Now.Year;
                    for (var k = kYearTo; k >= kYearFrom; k--)
                    {
                        DropDownItem item = new DropDownItem();
                        item.Name = k.ToString() + "年";
                        item.Value = k.ToString();
                        ddRange.Add(item);

                    }


                    ucParamType.InitializeData(parameterType, ddRange);

                    (ucParamType as OfficeRangeDateFrm).SetDropDownTitle(ptx.TYPEDESCRIPTION);

                    return ucParamType;

                  //行业类别

                    case "420":

                    // Industry type (420) builds its own content from the parameter; no item list
                    // is passed.
                    ucParamType = new OfficeIndustryTypeParaFrm();
                    ucParamType.InitializeData(parameterType);
                    break;
                    //产品行业分类
                    case "421":

                    ucParamType = new OfficeIndustryLevelParaFrm();

                    // Only the product-industry control (421) is marked IsLinkControl before
                    // initialisation, so the flag is already set when InitializeData runs.
                    ucParamType.IsLinkControl = true;
                    ucParamType.InitializeData(parameterType);
                    break;

                    //数据科目得到 类型的判定
                    case "419":
                    // Code 419 gets the subject control, initialised from the parameter alone.
                    ucParamType = new OfficeSubjectParamFrm();
                    ucParamType.InitializeData(parameterType);
                    break;

                }
       
            }
        // Returns whatever the chain or the switch built last, or null when neither matched.
        return ucParamType;
        }
        #endregion


        #region 生成各类功能参数界面
        /// <summary>
        /// 生成各类功能参数界面
        /// </summary>
        /// <param name="paraType">参数类型Entity</param>
        /// <returns>参数UC界面</returns> 
        public static BaseUserControl GernerDropdownFrm(ParameterType paraType)
        {
            //指数的参数直接返回
            if (paraType != null && paraType.FORMTYPE == "INDEX")
            {
                // Index-type parameters get no control; callers must expect null here.
                return null;
            }
            // Preview builder: every control is built without a parameter value
            // (InitializeData(null, …)). Most are marked IsReView, so they show configuration
            // only.
            BaseUserControl ucParamType; 
            string type = string.Empty;
            if (paraType.FORMTYPE != null)
            {
                type = paraType.FORMTYPE.Trim();
            }
            //略缩选择列(BLOCKTYPE)
            if (type == "SELECTCOLUMN")
            {
 
                // SELECTCOLUMN returns a DropDownSetParaFrm straight away, with no data loaded and
                // no IsReView flag.
                ucParamType = new DropDownSetParaFrm();
            
                return ucParamType;

            }
            //下拉框并且数据类型是静态数据
            else if (type == "DROPDOWN" && paraType.SOURCETYPE == "CUSTOM")
            {
                // Static dropdown: the items come from CUSTOMVALUE JSON and the title comes from
                // TYPENAME when one is configured.
                ucParamType = new DropDownParamFrm();
                ucParamType.IsReView = true;
                List<DropDownItem> dataItemList = GetXmlReportType(paraType);
                ucParamType.InitializeData(null, dataItemList);

                //下拉框如果标题为空，就继续使用后台给予的默认值
                if (!string.IsNullOrEmpty(paraType.TYPENAME))
                {
                    (ucParamType as DropDownParamFrm).SetDropDownTitle(paraType.TYPENAME);
                }

            }
           
            //下拉框并且数据类型来自数学运算
            else if (type == "DROPDOWN" && paraType.SOURCETYPE == "MATH")
            {
                // The math-operation control receives the configured items plus TYPENAME as its
                // third argument; IsReView is not set on it.
                ucParamType = new MathMethodParamUC();
                List<DropDownItem> list = GetXmlReportType(paraType);
                ucParamType.InitializeData(null, list, paraType.TYPENAME);

            }
            // 级联菜单将前者的值传给后者
            //下拉框并且数据类型是级联
            else if (type == "DROPDOWN" && paraType.SOURCETYPE == "CASCADE")
            {
                // The cascade preview mirrors the Office branch but uses CascadeParamFrm;
                // AutoCompleteCommand comes from the comma-split TYPEDESCRIPTION.
                ucParamType = new CascadeParamFrm();
                ucParamType.IsReView = true;
                Dictionary<DropDownItem, List<DropDownItem>> dataItemList = GetCascadeXmlReportType(paraType);
                string[] AutoCompleteCommand = null;

                if (!string.IsNullOrEmpty(paraType.TYPEDESCRIPTION))
                {
                    AutoCompleteCommand = paraType.TYPEDESCRIPTION.Split(new string[] {","}, StringSplitOptions.RemoveEmptyEntries);
                }
                ucParamType.InitializeData(null, dataItemList, AutoCompleteCommand);
                

            }
            //下拉框并且数据类型来自方法
            else if (type == "DROPDOWN" && paraType.SOURCETYPE == "MOTHOD")
            {
                // For method-sourced dropdowns the preview does not call the ParameterMethod
                // method. It shows an empty dropdown with only its title set.
                ucParamType = new DropDownParamFrm();

                string customValue = paraType.CUSTOMVALUE;

                // A modal message box blocks here before the control is returned, telling the user
                // to confirm without choosing anything.
                MessageBox.Show("不要选择，直接点确定！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
             
                // Errors while setting the title or the empty state are logged rather than thrown.
                // The control is still marked IsReView and returned.
                try
                {
                        (ucParamType as DropDownParamFrm).SetDropDownTitle(paraType.TYPEDESCRIPTION);
                    (ucParamType as DropDownParamFrm).SetEmptyDataType();
                }
                catch (Exception ex)
                {
                    LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
                }

                ucParamType.IsReView = true;
            }
            //输入框
            else if (type == "INPUT" && paraType.SOURCETYPE == "NOTHING")
            {
                // The input preview starts empty (null parameter); its title is overridden only
                // when TYPENAME is non-empty.
                ucParamType = new TextBoxParamFrmNew();
                ucParamType.IsReView = true;
                ucParamType.InitializeData(null);
                //输入框如果标题为空，就继续使用后台给予的默认值
                if (!string.IsNullOrEmpty(paraType.TYPENAME))
                {
                    (ucParamType as TextBoxParamFrmNew).SetTitle(paraType.TYPENAME);
                }

            }
            //根据参数类型获取相应的参数界面
            else
            {
                // Anything not matched by FORMTYPE/SOURCETYPE is chosen by the integer TYPECODE.
                // Every case returns its control directly, and unknown codes return null.
                switch (paraType.TYPECODE)
                {
                    //汇总日期
                    //    汇总日期,--285
                    case 285:
                    case 100:
                        ucParamType = new ReportDateParaFrmNew();

                        // Of the two report-date codes, only 285 switches the control into block
                        // mode, and this is done before InitializeData.
                        if (paraType.TYPECODE == 285)
                        {
                            (ucParamType as ReportDateParaFrmNew).IsBlock = true;
                        }
                        ucParamType.IsReView = true;
                        ucParamType.InitializeData(null);

                        return ucParamType;

                    //开始日期
                    case 101:
                    case 283:
                        // 101 and 283 share the start-date control; 283 hides the
                        // first-trading-date option.
                        ucParamType = new StartDateParaFrmNew();
                        if (paraType.TYPECODE == 283)
                        {
                            (ucParamType as StartDateParaFrmNew).HideFirstTradingDate();
                        }
                        ucParamType.IsReView = true;
                        ucParamType.InitializeData(null);

                        return ucParamType;

                        //结束日期
                    case 102:
                        // Code 102 gets the transaction end-date control, not the generic end-date
                        // one.
                        ucParamType = new EndTransactionDateParaFrm();
                        ucParamType.IsReView = true;
                        ucParamType.InitializeData(null);
                        return ucParamType;

                       
                    //按年查询--117
                    //按年查询--116
                    //按年查询--103
                    case 103:
                    case 116:
                    case 117:
                  
                        ucParamType = new DropDownParamFrm();
                        List<DropDownItem> ddlist = new List<DropDownItem>();
                        // Year lists here run downward, newest first. Code 117 starts two years
                        // past the current year: for current year Y it lists Y+2 down to 1990.
                        // Codes 103 and 116 list Y down to 1990.
                        if (paraType.TYPECODE == 117)
                        {
                            int yearStart = 1990;
                            int endYear = DateTime.Now.Year + 2;
                            for (int j = endYear; j >= yearStart; j--)
                            {
                                DropDownItem item = new DropDownItem();
                                item.Name = j.ToString() + "年";
                                item.Value = j.ToString();

                                ddlist.Add(item);
                            }
                        }
                        else
                        {
                            int yearStart = 1990;
                            int yearsEnd = DateTime.Now.Year;

                            for (int i = yearsEnd; i >= yearStart; i--)
                            {
                                DropDownItem item = new DropDownItem();
                                item.Name = i.ToString() + "年";
                                item.Value = i.ToString();

                                ddlist.Add(item);
                            }
                        }

                        ucParamType.InitializeData(null, ddlist);
                        (ucParamType as DropDownParamFrm).SetDropDownTitle(paraType.TYPENAME);
                        

                        return ucParamType;

                        //年度范围//312
                    case 312:
                        // The year range list runs from the current year down to 1990, and its
                        // title comes from TYPEDESCRIPTION rather than TYPENAME.
                        ucParamType = new RangeDateFrm();

                        List<DropDownItem> ddRange = new List<DropDownItem>();

                        int rangeYearStart = 1990;
                        int endYears = DateTime.Now.Year;

                        for (int i = endYears; i >= rangeYearStart; i--)
                        {
                            DropDownItem item = new DropDownItem();
                            item.Name = i.ToString() + "年";
                            item.Value = i.ToString();

                            ddRange.Add(item);
                        }


                        ucParamType.InitializeData(null, ddRange);

                        (ucParamType as RangeDateFrm).SetDropDownTitle(paraType.TYPEDESCRIPTION);


                        return ucParamType;

                        
                        //结束日期--310
                        //结束日期--273
                        //结束日期--119
                        //结束日期--272
                        //结束日期--267
                    case 119:
                    case 267:
                    case 272:
                    case 273:
                    case 310:
                        ucParamType = new EndDateParaFrmNew();
                        ucParamType.IsReView = true;
                        ucParamType.InitializeData(null);
                        // All five end-date codes share one control, whose label is set from
                        // TYPEDESCRIPTION after initialisation.
                        ucParamType.SetLableText(paraType.TYPEDESCRIPTION);
                        return ucParamType;

                        //任务日期
                    case 118:
                        // Task date (118) gets the date-picker preview control.
                        ucParamType = new DatePickerParaFrmNew();
                        ucParamType.IsReView = true;
                        ucParamType.InitializeData(null);
                        return ucParamType;
                        
                      //限制日期
                      //开始日期--284
                      //开始日期--260
                    case 121:
                    case 284:
                    case 260:
                        // Limit dates reuse the start-date control; only 284 hides the
                        // first-trading-date option, and 121 and 260 keep it.
                        ucParamType = new StartDateParaFrmNew();
                        if (paraType.TYPECODE == 284)
                        {
                            (ucParamType as StartDateParaFrmNew).HideFirstTradingDate();
                        }
                            ucParamType.IsReView = true;
                        ucParamType.InitializeData(null);
                        return ucParamType;

                        //单位选择（万元、亿元、元)--261
                    case 261:
                        ucParamType = new UnitSetParamFrm();
                        ucParamType.IsReView = true;
                        // As in the Office builder, the unit control gets a fresh ParamterObject
                        // carrying CUSTOMVALUE as its default.
                        ParamterObject paraItem = new ParamterObject();
                        paraItem.DefaultValue = paraType.CUSTOMVALUE;
                        ucParamType.InitializeData(paraItem);
                        return ucParamType;

                    default:
                        return null;
                }
            }

            // Every switch path returns early, so only the FORMTYPE branches reach this return.
            return ucParamType;
        }
        #endregion

        #region 生成各类功能参数界面（批量编辑）
        /// <summary>
        /// 生成各类功能参数界面（批量编辑）
        /// </summary>
        /// <param name="parameterType">参数类型</param>
        /// <param name="type">参数编码</param>
        /// <param name="isBatchEdit">批量编辑</param>
        /// <returns>table类型的对应的参数form</returns>
        private static BaseUserControl GernerDropdownFrm(ParamterObject parameterType, string type,bool isBatchEdit)
        {
            // Batch-edit/table builder: the control is initialised with the caller's parameter.
            // Several branches also write back to parameterType.DefaultValue or Description, so
            // the caller sees those changes.
            ParameterTypeHelper paraHelper = new ParameterTypeHelper();
            BaseUserControl ucParamType = null;
            if (type != "")
            {




                // ptx is the registered configuration for the code; a null lookup or an INDEX form
                // ends the method with null.
                CalveTor.Entity2.ParameterType ptx = paraHelper.GetParameterTypeXmlByTpye(type);

                //指数的参数略过
                if (ptx == null || ptx.FORMTYPE == "INDEX")
                {
                    return null;
                }

                string frmType = string.Empty;
                if (ptx.FORMTYPE != null)
                {
                    frmType = ptx.FORMTYPE.Trim();
                }
                //略缩选择列(BLOCKTYPE)
                if (frmType == "SELECTCOLUMN")
                {
                    // SELECTCOLUMN is treated as DROPDOWN, so such parameters then take whichever
                    // DROPDOWN branch their SOURCETYPE selects.
                    frmType = "DROPDOWN";

                }
                if (frmType == "DROPDOWN" && ptx.SOURCETYPE == "CUSTOM")
                {
                    ucParamType = new DropDownParamFrm();
                    string typeTemp = parameterType.Type;
                    // For codes that CreateParameter.IsDropDownSet accepts, the items come from
                    // the parameter's DefaultValue JSON. Otherwise they come from the
                    // configuration's CUSTOMVALUE JSON.
                    if (CreateParameter.IsDropDownSet(typeTemp))
                    {

                        List<DropDownItem> dIL = null;
                        dIL = GetXmlReportType(parameterType);
                        ucParamType.InitializeData(parameterType, dIL);
                    }
                    else
                    {
                        List<DropDownItem> dataItemList = GetXmlReportType(ptx);
                        ucParamType.InitializeData(parameterType, dataItemList);
                    }

                    // Title fallback order: TYPEDESCRIPTION, then TYPENAME, then the parameter's
                    // own Description.
                    if (!string.IsNullOrEmpty(ptx.TYPEDESCRIPTION))
                    {
                        (ucParamType as DropDownParamFrm).SetDropDownTitle(ptx.TYPEDESCRIPTION);
                    }
                    else
                    {
                        (ucParamType as DropDownParamFrm).SetDropDownTitle(!string.IsNullOrEmpty(ptx.TYPENAME)?ptx.TYPENAME: parameterType.Description);
                    }
                }
                else if (frmType == "DROPDOWN" && ptx.SOURCETYPE == "MATH")
                {
                    // The math dropdown ignores the parameter and is built from configuration
                    // items plus TYPENAME.
                    ucParamType = new MathMethodParamUC();
                    List<DropDownItem> list = GetXmlReportType(ptx);
                    ucParamType.InitializeData(null, list, ptx.TYPENAME);

                }
                else if (frmType == "DROPDOWN" && ptx.SOURCETYPE == "CASCADE")
                {
                    ucParamType = new CascadeParamFrm();
                    Dictionary<DropDownItem, List<DropDownItem>> dataItemList = GetCascadeXmlReportType(ptx);
                    string[] AutoCompleteCommand = null;
                    if (!string.IsNullOrEmpty(ptx.TYPEDESCRIPTION))
                    {
                        AutoCompleteCommand = ptx.TYPEDESCRIPTION.Split(new string[] {","}, StringSplitOptions.RemoveEmptyEntries);
                    }
                    // Unlike the preview builder, the batch cascade passes the real parameter, so
                    // the control can show its current selection.
                    ucParamType.InitializeData(parameterType, dataItemList, AutoCompleteCommand);
                }
                else if (frmType == "DROPDOWN" && ptx.SOURCETYPE == "MOTHOD")
                {
                    // Code 217 takes a separate path to FundIndustryCategory; every other
                    // method-sourced code loads its items by reflection.
                    if (parameterType.Type != "217")
                    {
                        ucParamType = new DropDownParamFrm();
                        string customValue = ptx.CUSTOMVALUE;

                        try
                        {
                            // Calls the public static, parameterless ParameterMethod method named
                            // in CUSTOMVALUE, then sorts by Name with string.CompareTo, which
                            // follows the current culture.
                            List<DropDownItem> list = typeof(ParameterMethod).GetMethod(ptx.CUSTOMVALUE).Invoke(null, null) as List<DropDownItem>;
                            //排序
                            list.Sort((x1, x2) => x1.Name.CompareTo(x2.Name));

                            // Only parameter 216 named INDUSTRYNAME copies each item's Name into
                            // its Value, so the selected value is the displayed name itself.
                            if ((parameterType.Type == "216") && (parameterType.Name == "INDUSTRYNAME"))
                            {
                                //行业选择器需要用到向数据中心发送请求，得到行业类型列表后直接用Value值推送向下游组件,所以要对其指定：Name   ==>===>   Value
                                list.ForEach(it => it.Value = it.Name);
                            }
                            //设置默认值，参数指数列表中的第一个值
                            if (parameterType.DefaultValue == null || parameterType.DefaultValue.ToString().Length == 0)
                            {
                                if (list.Count > 0)
                                {
                                    //控制选择页面上面第一项显示
                                    parameterType.DefaultValue = (list)[0].Value;
                                }
                            }

                            // A default missing from the list is reset to the first item. For
                            // example, sorted Values "X","Y" and default "Z" end with default "X".
                            bool bChanged = true;//判断是否存在选择页面上
                            foreach (var it in list)
                            {
                                if (parameterType.DefaultValue.ToString() == it.Value)
                                {
                                    bChanged = false;
                                    break;
                                }
                            }
                            if (bChanged)
                            {
                                if (list.Count > 0)
                                {
                                    parameterType.DefaultValue = (list)[0].Value;
                                }
                            }

                            // The dropdown is filled only after the default has been fixed, so the
                            // control opens on a value that exists in the list.
                            ucParamType.InitializeData(parameterType, list);
                            (ucParamType as DropDownParamFrm).SetDropDownTitle(ptx.TYPEDESCRIPTION);
                        }
                        catch (Exception ex)
                        {
                            // On any failure the exception is logged and the control created above
                            // is still returned, possibly without data.
                            LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
                        }
                    }
                    else
                    {
                        //行业配色，使用新版配色程序
                        if (parameterType.Type == "217")
                        {
                            // Industry colouring (217) gets its own control, initialised from the
                            // parameter alone.
                            ucParamType = new FundIndustryCategory();
                            ucParamType.InitializeData(parameterType);
                        }
                    }
                }
                else if (frmType == "INPUT" && ptx.SOURCETYPE == "NOTHING")
                {
                    // The input box carries the parameter's current value; TYPENAME replaces its
                    // title only when it is set.
                    ucParamType = new TextBoxParamFrmNew();
                    ucParamType.InitializeData(parameterType);
                    if (!string.IsNullOrEmpty(ptx.TYPENAME))
                    {
                        (ucParamType as TextBoxParamFrmNew).SetTitle(ptx.TYPENAME);
                    }

                }
                else
                {
                    // Codes not matched by the FORMTYPE chain pick their control here by the
                    // string Type code; unknown codes produce null.
                    switch (parameterType.Type)
                    {

                        //汇总日期
                        case "100":
                        case "285":

                            ucParamType = new ReportDateParaFrm();
                            // Only 285 switches the report-date control to block mode.
                            if (parameterType.Type == "285")
                            {
                                (ucParamType as ReportDateParaFrm).IsBlock = true;
                            }

                            // Outside batch edit, a null default or one containing "GetLastYear"
                            // is replaced by the latest report date fetched for this code. In
                            // batch edit the stored default is kept unchanged.
                            if (!isBatchEdit)
                            {
                                if (parameterType.DefaultValue == null || parameterType.DefaultValue.ToString().Contains("GetLastYear"))
                                {
                                    //获取时间公式不对，调用原来接口
                                    var value = CalveTor.Data.DataCore.Parameter.DataService.DataServiceHelper.Instance.GetLastestReportDateOnlyOne(parameterType.Type);
                                    parameterType.DefaultValue = value;
                                }
                            }


                            ucParamType.InitializeData(parameterType);

                            return ucParamType;

                        //单期数据
                        case "451":
                        case "501":
                        case "611":
                            // Codes 451, 501 and 611 share the single-period control; Description
                            // is overwritten with TYPENAME on the caller's parameter first.
                            ucParamType = new SingleReportDataParaFrm();
                            parameterType.Description = ptx.TYPENAME;
                            ucParamType.InitializeData(parameterType);
                            return ucParamType;

                        //开始日期
                        case "606":
                        case "101":
                        case "283":

                            // 606, 101 and 283 share the start-date control; only 283 hides the
                            // first-trading-date option.
                            ucParamType = new StartDateParaFrmNew();
                            if (parameterType.Type == "283")
                            {
                                (ucParamType as StartDateParaFrmNew).HideFirstTradingDate();
                            }
                            ucParamType.InitializeData(parameterType);
                            break;

                        //结束日期
                        case "102":
                            // Code 102 gets the transaction end-date control.
                            ucParamType = new EndTransactionDateParaFrm();
                            ucParamType.InitializeData(parameterType);
                            break;

                        //按年查询--117
                        //按年查询--116
                        //按年查询--103
                        case "103":
                        case "116":
                        case "117":
                            ucParamType = new DropDownParamFrm();
                            List<DropDownItem> ddlist = new List<DropDownItem>();
                            // The year lists run newest first. Code 117 starts at current year +
                            // 2; codes 103 and 116 start at the current year. Both end at 1990,
                            // and the title comes from TYPENAME.
                            if (parameterType.Type == "117")
                            {
                                int yearStart = 1990;
                                int endYear = DateTime.Now.Year + 2;
                                for (int j = endYear; j >= yearStart; j--)
                                {
                                    DropDownItem item = new DropDownItem();
                                    item.Name = j.ToString() + "年";
                                    item.Value = j.ToString();

                                    ddlist.Add(item);
                                }
                            }
                            else
                            {
                                int yearStart = 1990;
                                int yearsEnd = DateTime.Now.Year;

                                for (int i = yearsEnd; i >= yearStart; i--)
                                {
                                    DropDownItem item = new DropDownItem();
                                    item.Name = i.ToString() + "年";
                                    item.Value = i.ToString();

                                    ddlist.Add(item);
                                }
                            }

                            ucParamType.InitializeData(parameterType, ddlist);
                            (ucParamType as DropDownParamFrm).SetDropDownTitle(ptx.TYPENAME);
                            break;

                        //年度范围//312
                        case "312":
                            // The year range runs from the current year down to 1990, and its
                            // title comes from TYPEDESCRIPTION.
                            ucParamType = new RangeDateFrm();

                            List<DropDownItem> ddRange = new List<DropDownItem>();
                            int fYearFrom = 1990;
                            int fYearTo = DateTime.Now.Year;
                            for (var i = fYearTo; i >= fYearFrom; i--)
                            {
                                DropDownItem item = new DropDownItem();
                                item.Name = i.ToString() + "年";
                                item.Value = i.ToString();
                                ddRange.Add(item);

                            }


                            ucParamType.InitializeData(parameterType, ddRange);

                            (ucParamType as RangeDateFrm).SetDropDownTitle(ptx.TYPEDESCRIPTION);

                            break;

                        //任务日期
                        case "118":
                            // Task date (118) uses the table date-picker control.
                            ucParamType = new DatePickerParaFrm();
                            ucParamType.InitializeData(parameterType);
                            break;

                        //结束日期-310
                        //结束日期-273
                        //结束日期-119
                        //结束日期-272
                        //结束日期-267
                        case "119":
                        case "267":
                        case "272":
                        case "273":
                        case "310":
                            // The end-date codes share EndDateParaFrm, labelled with
                            // TYPEDESCRIPTION after initialisation.
                            ucParamType = new EndDateParaFrm();
                            ucParamType.InitializeData(parameterType);
                            (ucParamType as EndDateParaFrm).SetLableText(ptx.TYPEDESCRIPTION);
                            break;

                        //限制日期
                        //开始日期--284
                        //开始日期--260
                        case "121":
                        case "260":
                        case "284":
                            // Limit dates use the table start-date control with IsReView set; 284
                            // hides the first-trading-date option.
                            ucParamType = new StartDateParaFrm();
                            if (parameterType.Type == "284")
                            {
                                (ucParamType as StartDateParaFrm).HideFirstTradingDate();
                            }
                            ucParamType.IsReView = true;
                            ucParamType.InitializeData(parameterType);
                            break;

                        //单位选择（万元、亿元、元)--261

                        case "261":
                            // Unit choice (261) is a dropdown built from the "code:unit[:chosen]"
                            // string held in DefaultValue.
                            ucParamType = new DropDownParamFrm();
                            ucParamType.IsReView = true;
                            // An empty default starts as "101:元".
                            if (parameterType.DefaultValue == null || parameterType.DefaultValue.ToString().Length == 0)
                            {
                                parameterType.DefaultValue = "101:元";
                            }

                            // indexof marks the end of the code part. With no colon, the default
                            // is reset to "101:元" and indexof is set to 3, the length of "101".
                            int indexof = parameterType.DefaultValue.ToString().IndexOf(':');
                            if (indexof == -1)
                            {
                                parameterType.DefaultValue = "101:元";
                                indexof = 3;
                            }

                            // Splits into code, base unit and optionally the chosen unit, dropping
                            // empty pieces; valueUnit is the second piece.
                            string[] strList = parameterType.DefaultValue.ToString().Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                            string valueUnit = strList[1];
                            // A two-part default gains a copy of its unit as the chosen unit, e.g.
                            // "101:元" becomes "101:元:元". Three-part defaults are left as they are.
                            if (strList.Length == 2)
                            {
                                parameterType.DefaultValue = (parameterType.DefaultValue?.ToString() + ":" + valueUnit);
                            }
                            // The code is the text before the first colon, e.g. "101" from
                            // "101:元:元".
                            string code = parameterType.DefaultValue.ToString().Substring(0, indexof);
                            // Searches UnitDataHandle.UnitItems for the entry with this code and
                            // turns each of its units into an item whose Value is
                            // "code:baseUnit:unitName".
                            foreach (UnitItem ut in UnitDataHandle.UnitItems)
                            {
                                if (ut.Code == code)
                                {
                                    List<DropDownItem> itemlist = new List<DropDownItem>();
                                    foreach (UnitNameValue unit in ut.Units)
                                    {
                                        DropDownItem item = new DropDownItem();
                                        item.Name = unit.Name;
                                        item.Value = code + ":" + valueUnit + ":" + unit.Name;
                                        itemlist.Add(item);
                                    }

                                    // A unit with a single option offers no choice, so no control
                                    // is returned for it.
                                    if (itemlist.Count == 1)
                                    {
                                        ucParamType = null;
                                    }
                                    else
                                    {
                                        ucParamType.InitializeData(parameterType, itemlist);
                                    }

                                    // Stops after the first matching code. If no UnitItem matches,
                                    // the uninitialised DropDownParamFrm is returned.
                                    break;
                                }
                            }

                            break;

                        default:
                            // Codes without a dedicated control yield null.
                            ucParamType = null;
                            break;
                    }
                }
            }
            else
            {
                // An empty Type code yields null.
                ucParamType = null;
            }

            return ucParamType;
        }
        #endregion

        #region 获得参数配制下拉框中的数据.此方法直接用返回的entity2
    


        /// <summary>
        /// 获得参数配制下拉框中的数据
        /// </summary>
        /// <param name="ptx">参数配制下拉框中的数据</param>
        /// <returns>参数配制下拉框中的数据</returns>
        private static List<DropDownItem> GetXmlReportType(ParamterObject ptx)
        {
            // Reads dropdown items from the parameter's own DefaultValue, which must hold a JSON
            // array of NameValue. The item type comes from the parameter's ParaType.
            if (ptx == null)
            {
                return null;
            }

            // DefaultValue is converted with ToString before deserialising, so it may be stored as
            // any object whose text is the JSON.
            List<NameValue> nameValFlatList = JSONHelper.DeserializeObject<List<NameValue>>(ptx.DefaultValue.ToString());

            List<DropDownItem> dataItemList = new List<DropDownItem>();

            // A null or empty JSON list gives an empty item list rather than null; only a null
            // parameter returns null.
            if (nameValFlatList != null && nameValFlatList.Count> 0)
            {
                for (int i = 0; i < nameValFlatList.Count; i++)
                {
                    DropDownItem item = new DropDownItem();
                    item.Name = nameValFlatList[i].Name;
                    item.Value = nameValFlatList[i].Value;
                    item.ValueType = ptx.ParaType;
                    dataItemList.Add(item);
                }
            }

            return dataItemList;
        }



     

        #endregion
        #region 获得参数配制下拉框中的数据
        /// <summary>
        /// 获得参数配制下拉框中的数据
        /// </summary>
        /// <param name="ptx">参数配制下拉框中的数据</param>
        /// <returns>参数配制下拉框中的数据</returns>
        private static List<DropDownItem> GetXmlReportType(CalveTor.Entity2.ParameterType ptx)
        {
            // Same mapping as the ParamterObject overload, but the source is the configuration:
            // the JSON comes from CUSTOMVALUE and the item type from DATATYE.
            if (ptx == null)
            {
                return null;
            }

            List<NameValue> nameValFlatList = JSONHelper.DeserializeObject<List<NameValue>>(ptx.CUSTOMVALUE);

            List<DropDownItem> dataItemList = new List<DropDownItem>();

            if (nameValFlatList != null && nameValFlatList.Count > 0)
            {
                for (int i = 0; i < nameValFlatList.Count; i++)
                {
                    DropDownItem item = new DropDownItem();
                    item.Name = nameValFlatList[i].Name;
                    item.Value = nameValFlatList[i].Value;
                    item.ValueType = ptx.DATATYE;
                    dataItemList.Add(item);
                }
            }

            // Returns an empty list when CUSTOMVALUE held no entries.
            return dataItemList;
        }



        /// <summary>
        /// 获取参数配置下拉框级联项数据的JSpon字符串
        /// </summary>
        /// <returns>JSon字符串</returns>
        public static string GetCascadeJsonString()
        {
            // Builds a fixed two-level industry tree as JSON, shaped as NameValue items with
            // nested NameValues, which is the shape GetCascadeXmlReportType reads.
            List<NameValue> nameValFlatList = new List<NameValue>();

            // Each name in keyList1 is paired by index with one list in keyListList, so both must
            // stay the same length (five here).
            string[] keyList1 = new string[] { "东财行业", "证监会行业", "GICS行业", "申万行业", "中证行业" };
            string[] keyList2 = new string[] { "一级行业", "二级行业", "三级行业", "四级行业", "五级行业", "六级行业", "全部明细" };
            string[] keyList3 = new string[] { "门类行业", "次类行业(限制造业)", "大类行业", "中类行业", "全部明细", "门类-此类" };
            string[] keyList4 = new string[] { "一级行业", "二级行业", "三级行业", "四级行业", "全部明细" };
            string[] keyList5 = new string[] { "一级行业", "二级行业", "三级行业", "全部明细" };
            string[] keyList6 = new string[] { };
            // The order of these Add calls decides the pairing: the first classification gets
            // seven levels, the second six, the third five, the fourth four, and the fifth none.
            List<string[]> keyListList = new List<string[]>();
            keyListList.Add(keyList2);
            keyListList.Add(keyList3);
            keyListList.Add(keyList4);
            keyListList.Add(keyList5);
            keyListList.Add(keyList6);

            for (int i = 0; i < keyList1.Length; i++)
            {
                // Name and value are the same text at both levels, so the selected value equals
                // the label shown.
                NameValue nameValue = new NameValue(keyList1[i], keyList1[i]);

                nameValFlatList.Add(nameValue);

                string[] keyList = keyListList[i];

                // Each top-level entry always gets a child list, even when its key list is empty,
                // so it serialises as an empty array rather than null.
                nameValue.NameValues = new List<NameValue>();
                for (int j = 0; j < keyList.Length; j++)
                {
                    var nameValue1 = new NameValue(keyList[j], keyList[j]);
                    nameValue.NameValues.Add(nameValue1);
                }
            }


            return JSONHelper.SerializeObject(nameValFlatList);
        }


        #region 获得参数配制级联框中的数据
        /// <summary>
        /// 获得参数配制级联框中的数据
        /// </summary>
        /// <param name="ptx">根据参数配置表得到的参数配制级联框中的数据</param>
        /// <returns>参数配制级联框中的数据</returns>
        private static Dictionary<DropDownItem, List<DropDownItem>> GetCascadeXmlReportType(CalveTor.Entity2.ParameterType ptx)
        {
            // Turns the CUSTOMVALUE JSON tree into a map from each top-level item to its child
            // items; only two levels are read.
            if (ptx == null)
            {
                return null;
            }

            List<NameValue> nameValFlatList = JSONHelper.DeserializeObject<List<NameValue>>(ptx.CUSTOMVALUE);

            Dictionary<DropDownItem, List<DropDownItem>> dataItemList = new Dictionary<DropDownItem, List<DropDownItem>>();

            if (nameValFlatList != null && nameValFlatList.Count > 0)
            {
                for (int i = 0; i < nameValFlatList.Count; i++)
                {
                    DropDownItem firstItem = new DropDownItem();
                    firstItem.Name = nameValFlatList[i].Name;
                    firstItem.Value = nameValFlatList[i].Value;
                    firstItem.ValueType = ptx.DATATYE;

                    // Every top-level entry gets a key, even without children, so the cascade
                    // shows it with an empty second menu.
                    dataItemList[firstItem] = new List<DropDownItem>();
                    // Children are copied in JSON order, and each child takes the configuration's
                    // DATATYE as its value type, like its parent.
                    if (nameValFlatList[i].NameValues != null && nameValFlatList[i].NameValues.Count>0)
                    {
                        for (int j = 0; j < nameValFlatList[i].NameValues.Count; j ++)
                        {
                            DropDownItem item = new DropDownItem();
                            item.Name = nameValFlatList[i].NameValues[j].Name;
                            item.Value = nameValFlatList[i].NameValues[j].Value;
                            item.ValueType = ptx.DATATYE;
                            dataItemList[firstItem].Add(item);
                        }
                    }
                    
                }
            }

            // A null or empty JSON tree yields an empty dictionary; only a null configuration
            // returns null.
            return dataItemList;
        }
        #endregion
        #endregion

        #region 获得单位（万、亿、元、股、手、张、户等）
        /// <summary>
        /// 获得单位（万、亿、元、股、手、张、户等）
        /// </summary>
        /// <param name="unitCodeItem">单位</param>
        /// <returns>单位（万、亿、元、股、手、张、户等）</returns>
        private static List<UnitDropDownItem> GetUnits(UnitCodeItem unitCodeItem)
        {
            // Loads the full unit table and keeps the rows whose UNITTYPECODE equals the requested
            // unit type, mapping each row to a dropdown item that carries a UnitCodeItem.
            ParameterTypeHelper paraHelper = new ParameterTypeHelper();
            DataTable dt = paraHelper.GetUnitDetails();

            // The filter is applied to the table's DefaultView, so it stays set on that view for
            // anyone else who reads it.
            DataView dv = dt.DefaultView;

            List<UnitDropDownItem> dataItemList = new List<UnitDropDownItem>();

            // UnitType is inserted unquoted into the filter expression, e.g. a type of 2 gives
            // "UNITTYPECODE=2", a numeric comparison.
            dv.RowFilter = "UNITTYPECODE=" + unitCodeItem.UnitType; ;

            foreach (DataRowView drv in dv)
            {
                UnitCodeItem unitCodeItemTemp = new UnitCodeItem();
                UnitDropDownItem item = new UnitDropDownItem();
                item.Name = drv["UNITRELATIONDESC"].ToString();
                // The item's value is the unit's coefficient as text, and its value type is fixed
                // to Int32 to match.
                item.Value = drv["UNITCOEFFICIENT"].ToString();
                item.ValueType = "Int32";
                // Original unit code, unit name and type come from the request; the shown code,
                // coefficient and relation fields come from the row.
                unitCodeItemTemp.OriginalUnitCode = unitCodeItem.OriginalUnitCode;
                unitCodeItemTemp.ShowUnitCode = drv["UNITRELATIONCODE"].ToString();
                unitCodeItemTemp.UnitName = unitCodeItem.UnitName;
                unitCodeItemTemp.UnitCoefficient = Convert.ToInt32(drv["UNITCOEFFICIENT"]);
                unitCodeItemTemp.UnitRelationDesc = drv["UNITRELATIONDESC"].ToString();
                unitCodeItemTemp.UnitRelationName = drv["UNITRELATIONNAME"].ToString();
                unitCodeItemTemp.UnitType = unitCodeItem.UnitType;

                item.UnitCodeItemProperty = unitCodeItemTemp;
               
                dataItemList.Add(item);
            }
            
            // Rows come in the view's order; an unmatched type gives an empty list.
            return dataItemList;
        }
        #endregion
    }
}
