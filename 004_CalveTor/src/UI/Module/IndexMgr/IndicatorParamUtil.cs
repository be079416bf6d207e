/*
 * Builds a readable, multi-line caption from an indicator's parameter list, and normalizes the
 * stored parameter values as it goes. Three caption builders walk IndicatorEntity.ParameterList in
 * order and skip parameters that have no type, that are hidden (except type "261"), or whose type
 * CreateParameter.IsIndexFormType reports. For every other parameter they append one
 * "[label]value" entry, chosen by its numeric type code and the type table from
 * CreateParameter.GetParamType. All three share GetParameterText to turn stored keywords into
 * display text. Values they rewrite are written back into the parameter objects and reserialized
 * into the entity's Parameters, so building a caption also changes the entity. CanPopup separately
 * decides whether a parameter editor is available.
 */
namespace CalveTor.UI.Module.IndexMgr
{
    using Data.DataCore;
    using Data.DataCore.Parameter.DataService;
    using Data.Define;
    using Data.Define.CustomIndicator.Entity;
    using Entity;
    using Entity2;
    using Global;
    using ParameterForm;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using Unit;
    using EmCore;
    using ParameterType = CalveTor.Entity2.ParameterType;

    /// <summary>
    /// All members are static and hold no state of their own. The only shared data they read is the
    /// parameter type table, the unit data, and the trading-date caches held by DataServiceHelper.
    /// </summary>
    public class IndicatorParamUtil
    {
        /// <summary>
        /// 获取指标的描述
        /// </summary>
        /// <param name="indicatorEntity"></param>
        /// <param name="splitStr"></param>
        /// <returns></returns>
        public static string GetParaCaption(IndicatorEntity indicatorEntity, string splitStr)
        {
            // Builds the caption as the category name plus one entry per shown parameter, each
            // ending with splitStr. Parameters are edited in place while they are read. Only when
            // a branch really changes a value or description (hasModify) is the list reserialized
            // into indicatorEntity.Parameters. Any exception stops the walk: the catch logs it,
            // and the text gathered so far is still returned, so the caption may lack its later
            // parameters.
            StringBuilder paraText = new StringBuilder();
            try
            {
                // Entry format: {0} is the label, usually the parameter Description; {1} is the
                // display value; {2} is the separator. For example, label "A", value "最新" and
                // separator "\r\n" give "[A]最新\r\n".
                string parafrm = "[{0}]{1}{2}";
                paraText.AppendFormat("{0}{1}", indicatorEntity.CategoryName, splitStr);
                // An indicator with no parameters yields only the category line. The trailing line
                // break and the unit rule at the end still run.
                if (indicatorEntity.ParameterList != null && indicatorEntity.ParameterList.Count > 0)
                {
                    List<ParamterObject> paraList = indicatorEntity.ParameterList;
                    // Set only where a branch changes a stored value or description, so a caption
                    // call that changes nothing leaves Parameters untouched.
                    bool hasModify = false;
                    // Entries follow list order, so the caption lists parameters in the same order
                    // as ParameterList.
                    for (int i = 0; i < paraList.Count; i++)
                    {
                        ParamterObject paraObj = paraList[i];
                        // A parameter linked through ReferenceParamInfo is shown with that
                        // reference's Text. It skips every rule below, including the visibility
                        // checks and all value rewrites.
                        if (paraObj.ReferenceParamInfo != null)
                        {
                            paraText.AppendFormat(parafrm, paraObj.Description, paraObj.ReferenceParamInfo.Text, splitStr);
                            continue;
                        }
                        string paraType = paraObj.Type;
                        // A parameter without a type code has no rule to render it and is left out
                        // of the caption.
                        if (string.IsNullOrEmpty(paraType))
                            continue;
                        // Hidden parameters are skipped unless their type is "261"; those are
                        // still rendered under the fixed unit label. Among the rest, types that
                        // CreateParameter.IsIndexFormType reports are also left out.
                        if (paraObj.IsHide && paraObj.Type != "261")
                            continue;
                        else
                        {
                            ///增加不需要显示的参数界面类型
                            if (CreateParameter.IsIndexFormType(paraType))
                                continue;
                        }
                        // A null value is read as an empty string. This local keeps the text as
                        // read here, before the prefix rewrite below. Most branches parse and
                        // compare this copy, while a few reread paraObj.DefaultValue after
                        // changing it.
                        string defaultValue = paraObj.DefaultValue == null ? "" : paraObj.DefaultValue.ToString();
                        // Stored values that still carry the old type prefix are rewritten to the
                        // "LordeRex." prefix so GetParameterText can strip it later.
                        if (!string.IsNullOrEmpty(defaultValue) && defaultValue.Contains("PelriVex.FM.DataParameter."))
                        {
                            paraObj.DefaultValue = paraObj.DefaultValue.ToString().Replace("PelriVex.FM.DataParameter.", "LordeRex.");
                            hasModify = true;
                        }
                        // The type table maps numeric type codes to a TYPEDESCRIPTION, a
                        // CUSTOMVALUE JSON list and a SOURCETYPE. It is fetched again for each
                        // parameter.
                        Dictionary<long, ParameterType> dicParamType = CreateParameter.GetParamType();
                        long nType;
                        // A non-numeric Type leaves nType at 0, so the table lookups use key 0.
                        // The switch below still works on the string code.
                        long.TryParse(paraType, out nType);
                        if (dicParamType.ContainsKey(nType))
                        {
                            if (!string.IsNullOrEmpty(dicParamType[nType].TYPEDESCRIPTION) && dicParamType[nType].TYPEDESCRIPTION.Length > 0)
                            {
                                // Only built-in indicators (CustomIndicator null) take the table's
                                // TYPEDESCRIPTION as label; custom indicators keep their own
                                // Description. hasModify is set here even when the description was
                                // already the same.
                                if (indicatorEntity.CustomIndicator == null)
                                {
                                    paraObj.Description = dicParamType[nType].TYPEDESCRIPTION;
                                    hasModify = true;
                                }
                            }
                        }
                        // Drop-down types store a JSON list of NameValue items in DefaultValue.
                        // The caption shows the Name of the first item marked Selected, passed
                        // through GetParameterText.
                        if (CreateParameter.IsDropDownSet(paraType))
                        {
                            List<NameValue> listNmaeValue = JSONHelper.DeserializeObject<List<NameValue>>(defaultValue);
                            string strSelectValue = string.Empty;
                            if (listNmaeValue != null && listNmaeValue.Count > 0)
                            {
                                bool bNeedClear = true;
                                for (int j = 0; j < listNmaeValue.Count; j++)
                                {
                                    if (listNmaeValue[j].Selected)
                                    {
                                        bNeedClear = false;
                                        strSelectValue = listNmaeValue[j].Name;
                                        break;
                                    }
                                }
                                // When no item is selected, one is chosen and stored back: index 1
                                // for type "219", index 0 for all others. Example: type "219" with
                                // items A and B, neither selected, marks B, shows "[label]B" and
                                // reserializes the list into DefaultValue. An empty list, or one
                                // that fails to deserialize, leaves the shown value empty.
                                if (bNeedClear)
                                {
                                    if (paraType.Equals("219"))
                                    {
                                        strSelectValue = listNmaeValue[1].Name;
                                        listNmaeValue[1].Selected = true;
                                    }
                                    else
                                    {
                                        strSelectValue = listNmaeValue[0].Name;
                                        listNmaeValue[0].Selected = true;
                                    }
                                    hasModify = true;
                                    paraObj.DefaultValue = JSONHelper.SerializeObject(listNmaeValue);
                                }
                            }
                            // The selected Name goes through GetParameterText, so a keyword name
                            // is shown as its label and plain text appears unchanged.
                            paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(strSelectValue), splitStr);
                        }
                        else
                        {
                            // Other parameters are rendered by type code. Each case appends only
                            // the entries it names; a case that finds no match appends nothing for
                            // that parameter.
                            switch (paraType)
                            {
                                case "212": /// 单列下拉框且可输入
                                    // Type "212": a stored value longer than 20 characters is
                                    // replaced by the fixed "过去1个月" text, which is then shown.
                                    // Shorter values are shown through GetParameterText.
                                    if (!string.IsNullOrEmpty(defaultValue) && defaultValue.Length > 20)
                                    {
                                        if (defaultValue != "过去1个月")
                                        {
                                            paraObj.DefaultValue = "过去1个月";
                                            hasModify = true;
                                        }
                                    }
                                    // Reads DefaultValue again rather than the local, so a value
                                    // just replaced above is what the caption shows.
                                    paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(paraObj.DefaultValue.ToString()), splitStr);
                                    break;
                                case "118":
                                    {
                                        // Type "118": an empty value, or any 10-character value
                                        // such as a stored "yyyy-MM-dd" date, is replaced by
                                        // today's date, so the caption shows the current day.
                                        // Values of other lengths are kept and shown through
                                        // GetParameterText.
                                        if (string.IsNullOrEmpty(defaultValue) || defaultValue.Length == 10)
                                        {
                                            DateTime today = DateTime.Now;
                                            string strToday = today.ToString("yyyy-MM-dd");
                                            if (defaultValue != strToday)
                                            {
                                                paraObj.DefaultValue = strToday;
                                                hasModify = true;
                                            }
                                        }
                                        paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(paraObj.DefaultValue.ToString()), splitStr);
                                    }
                                    break;
                                case "100":
                                case "285":
                                    try
                                    {
                                        DateTime dtParam;
                                        //编辑态：会传入2015-09-30  展现态： ： 2015年三季
                                        if (DateTime.TryParse(defaultValue, out dtParam))
                                        {
                                            int iYear = dtParam.Year;
                                            string txtYear = iYear.ToString();
                                            string txtDate = "";
                                            if (dtParam.Month == 3 && dtParam.Day == 31)
                                            {
                                                txtDate = txtYear + "年一季";
                                            }
                                            else if (dtParam.Month == 6 && dtParam.Day == 30)
                                            {
                                                txtDate = txtYear + "年二季/中报";
                                            }
                                            else if (dtParam.Month == 9 && dtParam.Day == 30)
                                            {
                                                txtDate = txtYear + "年三季";
                                            }
                                            else
                                            {
                                                if (dtParam.Month == 12 && dtParam.Day == 31)
                                                    txtDate = txtYear + "年年报";
                                            }
                                            // The full year number is always used in this builder.
                                            // The other two builders shorten the current and
                                            // previous year.
                                            paraText.AppendFormat(parafrm, paraObj.Description, txtDate, splitStr);
                                        }
                                        else
                                        {
                                            paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(defaultValue), splitStr);
                                        }
                                    }
                                    catch
                                    {
                                        paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(defaultValue), splitStr);
                                    }
                                    break;
                                case "134":
                                    // Type "134": the value is matched against the Name or the
                                    // Value of each item in the type's CUSTOMVALUE list, and the
                                    // item's Name is shown. If the stored value matched a Name, it
                                    // is replaced by that item's Value and the loop ends; a match
                                    // on Value keeps looping. Nothing is appended if the table has
                                    // no entry 134 or no item matches.
                                    if (dicParamType.ContainsKey(134))
                                    {
                                        ParameterType paramType = dicParamType[134];
                                        List<NameValue> listNameValue = JSONHelper.DeserializeObject<List<NameValue>>(paramType.CUSTOMVALUE);
                                        for (int j = 0; j < listNameValue.Count; j++)
                                        {
                                            if (listNameValue[j].Name == defaultValue || listNameValue[j].Value == defaultValue)
                                            {
                                                paraText.AppendFormat(parafrm, paraObj.Description, listNameValue[j].Name, splitStr);
                                                if (listNameValue[j].Name.Equals(paraObj.DefaultValue.ToString()))
                                                {
                                                    paraObj.DefaultValue = listNameValue[j].Value;
                                                    hasModify = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case "260":
                                case "121":
                                case "284":
                                case "544":
                                    {
                                        // Types "260", "121", "284" and "544": the value may carry
                                        // a time part after the first comma. For
                                        // "2020-01-02,15:00", strDate is "2020-01-02" and strHour
                                        // is ",15:00", comma included, so strDate + strHour
                                        // rebuilds the original text.
                                        string strDate = defaultValue;
                                        string strHour = string.Empty;
                                        int nCommaIndex = strDate.IndexOf(',');
                                        if (nCommaIndex != -1)
                                        {
                                            strDate = defaultValue.Substring(0, nCommaIndex);
                                            strHour = defaultValue.Substring(nCommaIndex);
                                        }
                                        // Built-in indicators always get the "交易日期" label for
                                        // these types, replacing any Description they had.
                                        if (null == indicatorEntity.CustomIndicator && paraObj.Description != "交易日期")
                                        {
                                            paraObj.Description = "交易日期";
                                            hasModify = true;
                                        }
                                        DateTime dateTime = DateTime.Now;
                                        bool IsDate = DateTime.TryParse(strDate, out dateTime);
                                        // A parseable date whose text is not 10 characters long,
                                        // such as "2020/1/2", is shown normalized as "2020-01-02".
                                        // The continue then moves the outer loop to the next
                                        // parameter and skips the rest of this block. 10-character
                                        // dates fall through and are shown as stored, because
                                        // GetParameterText returns unknown text unchanged.
                                        if (IsDate)
                                        {
                                            if (strDate.Length != 10)
                                            {
                                                paraText.AppendFormat(parafrm, paraObj.Description, dateTime.ToString("yyyy-MM-dd"), splitStr);
                                                continue;
                                            }
                                        }
                                        string strRetDate = strDate;
                                        // For type "121" only, the markers "B" and "P" are shown
                                        // as the index base-date and index publish-date labels.
                                        if (strRetDate == "B" && paraType == "121")
                                            strRetDate = "指数基期";
                                        else if (strRetDate == "P" && paraType == "121")
                                            strRetDate = "指数发布日期";
                                        else if (strRetDate == "GetLatestDay")
                                        {
                                            // The "GetLatestDay" keyword is shown as "最新(date)".
                                            // The date starts as today and is replaced by a cached
                                            // latest trading date from DataServiceHelper when one
                                            // exists. Type "544" uses its own entry in the
                                            // combined cache. Other types choose an entry by
                                            // category code prefix. Example: category "103001"
                                            // with a cached ZhaiQuan date of "2020-03-31" shows
                                            // "最新(2020-03-31)"; with an empty cache it shows
                                            // today.
                                            DateTime today = DateTime.Now;
                                            string strInitial = today.ToString("yyyy-MM-dd");
                                            ///换一种方式来获取最新交易日，把新的交易日期缓存至DataServiceHelper类里面，然后按照分类，取出不同交易日进行展示
                                            if (paraType == "544")
                                            {
                                                if (DataServiceHelper.Instance.tradeDateDict_Combina.Count > 0 && DataServiceHelper.Instance.tradeDateDict_Combina.ContainsKey(DataServiceHelper.NewTradeDateTypeByCombinaSpecial.Combina544))
                                                    strInitial = DataServiceHelper.Instance.tradeDateDict_Combina[DataServiceHelper.NewTradeDateTypeByCombinaSpecial.Combina544];
                                            }
                                            else if (DataServiceHelper.Instance.tradeDateDict.Count > 0)
                                            {
                                                // Prefixes are tested in order "104", "103",
                                                // "101002", and the Other entry is used last. A
                                                // "101002…" code reaches the GangGuMeiGu entry,
                                                // while other "101…" codes use Other. Each branch
                                                // also needs its key present in the cache, otherwise
                                                // today's date stays.
                                                if (indicatorEntity.CategoryCode.StartsWith("104") && DataServiceHelper.Instance.tradeDateDict.ContainsKey(DataServiceHelper.NewTradeDateType.QiHuo))
                                                    strInitial = DataServiceHelper.Instance.tradeDateDict[DataServiceHelper.NewTradeDateType.QiHuo];
                                                else if (indicatorEntity.CategoryCode.StartsWith("103") && DataServiceHelper.Instance.tradeDateDict.ContainsKey(DataServiceHelper.NewTradeDateType.ZhaiQuan))
                                                    strInitial = DataServiceHelper.Instance.tradeDateDict[DataServiceHelper.NewTradeDateType.ZhaiQuan];
                                                else if (indicatorEntity.CategoryCode.StartsWith("101002") && DataServiceHelper.Instance.tradeDateDict.ContainsKey(DataServiceHelper.NewTradeDateType.GangGuMeiGu))
                                                    strInitial = DataServiceHelper.Instance.tradeDateDict[DataServiceHelper.NewTradeDateType.GangGuMeiGu];
                                                else
                                                {
                                                    if (DataServiceHelper.Instance.tradeDateDict.ContainsKey(DataServiceHelper.NewTradeDateType.Other))
                                                        strInitial = DataServiceHelper.Instance.tradeDateDict[DataServiceHelper.NewTradeDateType.Other];
                                                }
                                            }
                                            // Only the caption shows the resolved date. The stored
                                            // value stays the keyword, so each call resolves it
                                            // again.
                                            strRetDate = "最新(" + strInitial + ")";
                                        }
                                        //INDEX0>标题栏的格式(第一个INDEX指向第一个参数的TITLE名称，第二个参数指向一个参数的时间格式[如：请选择核算日期],第三个指向一个参数的设置内容)[如：请选择核算日期(两个日期前的交易日)]     
                                        paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(strRetDate), splitStr);
                                        // The stored value is rebuilt from the date and time
                                        // parts, keeping the time suffix. hasModify is set only if
                                        // that text differs from the value read.
                                        if (defaultValue != strDate + strHour)
                                        {
                                            paraObj.DefaultValue = strDate + strHour;
                                            hasModify = true;
                                        }
                                    }
                                    break;
                                case "101":
                                case "102":
                                case "283":
                                case "606":
                                    {
                                        // Types "101", "102", "283" and "606": the markers "B" and
                                        // "P" count only for "101". A parseable 10-character date
                                        // is stored back as the "GetLastestClosingDate" keyword,
                                        // while this caption still shows the date as read. Other
                                        // parseable dates are shown as "yyyy-MM-dd", and their
                                        // stored value is kept.
                                        string strRetDate1 = defaultValue;
                                        if (strRetDate1 == "B" && paraType == "101")
                                            strRetDate1 = "指数基期";
                                        else if (strRetDate1 == "P" && paraType == "101")
                                            strRetDate1 = "指数发布日期";
                                        else
                                        {
                                            DateTime dateTime1 = DateTime.Now;
                                            bool IsDate1 = DateTime.TryParse(defaultValue, out dateTime1);
                                            if (IsDate1)
                                            {
                                                if (paraObj.DefaultValue.ToString().Length == 10)
                                                {
                                                    paraObj.DefaultValue = "GetLastestClosingDate";
                                                    hasModify = true;
                                                }
                                                else
                                                {
                                                    strRetDate1 = dateTime1.ToString("yyyy-MM-dd");
                                                }
                                            }
                                            // A stored "GetLastYear" keyword is replaced by
                                            // "GetLastestClosingDate", so GetParameterText shows
                                            // "最新" rather than the last-annual-report label.
                                            if (paraObj.DefaultValue.ToString() == "GetLastYear")
                                            {
                                                paraObj.DefaultValue = "GetLastestClosingDate";
                                                hasModify = true;
                                                strRetDate1 = paraObj.DefaultValue.ToString();
                                            }
                                        }
                                        // Every path of this block ends in exactly one entry,
                                        // including unparseable text, which is shown unchanged.
                                        paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(strRetDate1), splitStr);
                                    }
                                    break;
                                case "261":
                                    // Type "261": the value is a unit key. When UnitDataHandle
                                    // finds the unit, its Name is shown under the fixed "单位" label
                                    // instead of the Description. Nothing is appended when the
                                    // lookup returns null.
                                    UnitNameValue un = UnitDataHandle.GetUnit(defaultValue);
                                    if (null != un)
                                    {
                                        string strTitle = UnitDataHandle.GetUnit(defaultValue).Name;
                                        paraText.AppendFormat(parafrm, "单位", strTitle, splitStr);
                                    }
                                    break;
                                case "272":
                                case "273":
                                    {
                                        string value = "";
                                        // Types "272" and "273": "NP5" is shown as "前5日". A
                                        // 10-character date becomes the latest-trading-day label,
                                        // another parseable date is shown as "yyyy-MM-dd", and
                                        // anything else goes through GetParameterText. The stored
                                        // value is not changed here.
                                        if (defaultValue.StartsWith("NP"))
                                        {
                                            string strday = defaultValue.Replace("NP", "");
                                            value = "前" + strday + "日";
                                        }
                                        else
                                        {
                                            DateTime dateTime2 = DateTime.Now;
                                            string strValue = defaultValue;
                                            if (DateTime.TryParse(strValue, out dateTime2))
                                            {
                                                if (strValue.Length == 10)
                                                {
                                                    strValue = "GetLatestDay";
                                                }
                                                else
                                                {
                                                    strValue = dateTime2.ToString("yyyy-MM-dd");
                                                }
                                            }
                                            value = GetParameterText(strValue);
                                        }
                                        paraText.AppendFormat(parafrm, paraObj.Description, value, splitStr);
                                    }
                                    break;
                                case "119":
                                case "267":
                                case "310":
                                    {
                                        // Types "119", "267" and "310": a null value is stored as
                                        // "GetLastestClosingDate". The local defaultValue was read
                                        // as empty before that, though, so this call shows an
                                        // empty value; later calls show the keyword.
                                        if (paraObj.DefaultValue == null)
                                        {
                                            paraObj.DefaultValue = "GetLastestClosingDate";
                                            hasModify = true;
                                        }
                                        string title = "";
                                        // The keyword, or "N", is shown as "最新(today)" using the
                                        // machine date, not a cached trading date. "NP20" gives
                                        // "前20日". Otherwise the stored value is parsed and shown
                                        // as "yyyy-MM-dd"; an unparseable value leaves the shown
                                        // value empty.
                                        if (defaultValue.Contains("GetLastestClosingDate") || defaultValue.Contains("GetLastestClosingDate") || defaultValue == "N")
                                        {
                                            DateTime today = DateTime.Now;
                                            string strInitial = today.ToString("yyyy-MM-dd");
                                            title = "最新(" + strInitial + ")";
                                        }
                                        else if (defaultValue.StartsWith("NP"))
                                        {
                                            string strScope = defaultValue.Replace("NP", "");
                                            title = "前" + strScope + "日";
                                        }
                                        else
                                        {
                                            DateTime dState = DateTime.Now;
                                            if (DateTime.TryParse(paraObj.DefaultValue.ToString(), out dState))
                                            {
                                                title = dState.ToString("yyyy-MM-dd");
                                            }
                                        }
                                        // The value text is already final, so GetParameterText
                                        // returns it unchanged unless it is empty or happens to be
                                        // a keyword.
                                        paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(title), splitStr);
                                    }
                                    break;
                                case "535":
                                    {
                                        // Type "535" follows the same pattern as "119", with two
                                        // differences. Its latest date comes from the Combina535
                                        // entry of the combined trading-date cache when present.
                                        // It does not accept "N" as the latest marker.
                                        string title1 = "";
                                        if (paraObj.DefaultValue == null)
                                        {
                                            paraObj.DefaultValue = "GetLastestClosingDate";
                                            hasModify = true;
                                        }
                                        if (defaultValue.Contains("GetLastestClosingDate") || defaultValue.Contains("GetLastestClosingDate"))
                                        {
                                            DateTime today = DateTime.Now;
                                            string strInitial = today.ToString("yyyy-MM-dd");
                                            if (DataServiceHelper.Instance.tradeDateDict_Combina.Count > 0 && DataServiceHelper.Instance.tradeDateDict_Combina.ContainsKey(DataServiceHelper.NewTradeDateTypeByCombinaSpecial.Combina535))
                                                strInitial = DataServiceHelper.Instance.tradeDateDict_Combina[DataServiceHelper.NewTradeDateTypeByCombinaSpecial.Combina535];
                                            // Falls back to today's date when the combined cache
                                            // is empty or has no Combina535 entry.
                                            title1 = "最新(" + strInitial + ")";
                                        }
                                        else if (defaultValue.StartsWith("NP"))
                                        {
                                            string strScope = defaultValue.Replace("NP", "");
                                            title1 = "前" + strScope + "日";
                                        }
                                        else
                                        {
                                            DateTime dState = DateTime.Now;
                                            if (DateTime.TryParse(paraObj.DefaultValue.ToString(), out dState))
                                            {
                                                title1 = dState.ToString("yyyy-MM-dd");
                                            }
                                        }
                                        paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(title1), splitStr);
                                    }
                                    break;
                                case "202":
                                    // Type "202": CUSTOMVALUE holds groups, and each group has
                                    // child NameValues. In each group, the first child whose Value
                                    // equals the stored value is shown as "group,child", for
                                    // example "G1,C2". The break leaves only the inner loop, so
                                    // another group with an equal child value adds another entry.
                                    List<NameValue> listNmaeValue99 = JSONHelper.DeserializeObject<List<NameValue>>(dicParamType[nType].CUSTOMVALUE);
                                    if (listNmaeValue99 != null && listNmaeValue99.Count > 0)
                                    {
                                        for (int j = 0; j < listNmaeValue99.Count; j++)
                                        {
                                            if (listNmaeValue99[j].NameValues == null || listNmaeValue99[j].NameValues.Count == 0)
                                            {
                                                continue;
                                            }
                                            for (int k = 0; k < listNmaeValue99[j].NameValues.Count; k++)
                                            {
                                                if (listNmaeValue99[j].NameValues[k].Value == defaultValue)
                                                {
                                                    paraText.AppendFormat(parafrm, 
                                                        paraObj.Description, 
                                                       listNmaeValue99[j].Name + "," + listNmaeValue99[j].NameValues[k].Name, 
                                                       splitStr);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case "287":
                                    // Type "287": the stored code is shown as the company name
                                    // that CommData.ParameterMethod.GetCompanyNameByCode returns
                                    // for it.
                                    paraText.AppendFormat(parafrm, paraObj.Description, CommData.ParameterMethod.GetCompanyNameByCode(defaultValue), splitStr);
                                    break;
                                case "217":
                                    // Type "217" expects "scheme:code". Scheme "1" and scheme "2"
                                    // each set a classification label and the flag passed to
                                    // GetIndustryCategoryNameFromCode; the entry is "label,name".
                                    // Values that do not split into exactly two parts append
                                    // nothing. Any other scheme digit leaves the label empty and
                                    // looks the code up with the flag false, as for scheme "2".
                                    if (!string.IsNullOrEmpty(defaultValue.Trim()))
                                    {
                                        string[] s = defaultValue.Split(':');
                                        bool bcsrc2012orNot = false;
                                        string title55 = string.Empty;
                                        if (s.Length == 2)
                                        {
                                            if (s[0].Equals("1"))
                                            {
                                                bcsrc2012orNot = true;
                                                title55 = "证监会2012";
                                            }
                                            else if (s[0].Equals("2"))
                                            {
                                                bcsrc2012orNot = false;
                                                title55 = "证监会2001";
                                            }
                                            string _industryName = CommData.ParameterMethod.GetIndustryCategoryNameFromCode(bcsrc2012orNot, s[1]);
                                            paraText.AppendFormat(parafrm, paraObj.Description, title55 + "," + _industryName, splitStr);
                                        }
                                    }
                                    break;
                                case "451":
                                    // Type "451": a "PR" value is shown under "报告期" as relative
                                    // text, so "PR4" reads "前4个报告期". A date becomes two entries,
                                    // for example "[年度]2019年" and "[季度]第三季度" for any September
                                    // date. Months other than 3, 6, 9 and 12 leave the quarter
                                    // empty. Other text is shown through GetParameterText under
                                    // the Description.
                                    if (defaultValue.StartsWith("PR"))
                                    {
                                        paraText.AppendFormat(parafrm, "报告期", GetParameterText(defaultValue), splitStr);
                                    }
                                    else
                                    {
                                        DateTime dtVal;
                                        if (DateTime.TryParse(defaultValue, out dtVal))
                                        {
                                            string strYear = string.Empty;
                                            string strJidu = string.Empty;
                                            int iYear = dtVal.Year;
                                            strYear = iYear.ToString() + "年";
                                            if (dtVal.Month == 3)
                                            {
                                                strJidu = "第一季度";
                                            }
                                            else if (dtVal.Month == 6)
                                            {
                                                strJidu = "第二季度";
                                            }
                                            else if (dtVal.Month == 9)
                                            {
                                                strJidu = "第三季度";
                                            }
                                            else if (dtVal.Month == 12)
                                            {
                                                strJidu = "第四季度";
                                            }
                                            // These two entries use fixed labels in place of the
                                            // parameter's Description.
                                            paraText.AppendFormat(parafrm, "年度", strYear, splitStr);
                                            paraText.AppendFormat(parafrm, "季度", strJidu, splitStr);
                                        }
                                        else
                                        {
                                            paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(defaultValue), splitStr);
                                        }
                                    }
                                    break;
                                case "501":
                                case "611":
                                    // Types "501" and "611" work like "451" but use the "PB"
                                    // prefix and half-year periods: month 6 gives "中报", month 12
                                    // gives "年报", and any other month an empty period.
                                    if (defaultValue.StartsWith("PB"))
                                    {
                                        paraText.AppendFormat(parafrm, "报告期", GetParameterText(defaultValue), splitStr);
                                    }
                                    else
                                    {
                                        DateTime dtVal2;
                                        if (DateTime.TryParse(defaultValue, out dtVal2))
                                        {
                                            string strYear2 = string.Empty;
                                            string strJidu2 = string.Empty;
                                            int iYear2 = dtVal2.Year;
                                            strYear2 = iYear2.ToString() + "年";
                                            if (dtVal2.Month == 6)
                                            {
                                                strJidu2 = "中报";
                                            }
                                            else if (dtVal2.Month == 12)
                                            {
                                                strJidu2 = "年报";
                                            }
                                            paraText.AppendFormat(parafrm, "年度", strYear2, splitStr);
                                            paraText.AppendFormat(parafrm, "季度", strJidu2, splitStr);
                                        }
                                        else
                                        {
                                            paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(defaultValue), splitStr);
                                        }
                                    }
                                    break;
                                case "106":
                                    // Type "106" is shown exactly as stored, with no keyword
                                    // translation.
                                    paraText.AppendFormat(parafrm, paraObj.Description, defaultValue, splitStr);
                                    break;
                                // Type "419" never appears in this caption.
                                case "419":
                                    break;
                                case "561":
                                    // Type "561": the three fixed codes "S", "B1Y" and "B2Y" map
                                    // to the initial, one-year-back and two-years-back labels. Any
                                    // other value is shown raw.
                                    if (defaultValue == "S")
                                        paraText.AppendFormat(parafrm, paraObj.Description, "初始", splitStr);
                                    else if (defaultValue == "B1Y")
                                        paraText.AppendFormat(parafrm, paraObj.Description, "1年前", splitStr);
                                    else if (defaultValue == "B2Y")
                                        paraText.AppendFormat(parafrm, paraObj.Description, "2年前", splitStr);
                                    else
                                        paraText.AppendFormat(parafrm, paraObj.Description, defaultValue, splitStr);
                                    break;
                                case "625":
                                    // Type "625": the value is looked up as a key in the
                                    // dictionary from DataCore's GetIndexParamterDict. A missing
                                    // key shows the raw value.
                                    var json = Data.DataCore.DataCore.CreateInstance().GetIndexParamterDict();
                                    var newVal = json.ContainsKey(defaultValue) ? json[defaultValue] : defaultValue;
                                    paraText.AppendFormat(parafrm, paraObj.Description, newVal, splitStr);
                                    break;
                                case "633":
                                    {
                                        // Type "633": the prefix P1, P2 or P3 sets how many years
                                        // back; any other prefix means the current year. The last
                                        // character picks the period: 1 is the first quarter, 2
                                        // the interim, 3 the third quarter, and anything else the
                                        // annual report. "P23" gives "2年前三季", and "X4" gives
                                        // "当年年报".
                                        string result = "";
                                        if (defaultValue.StartsWith("P1"))
                                        {
                                            if (defaultValue.EndsWith("1"))
                                                result = "1年前一季";
                                            else if (defaultValue.EndsWith("2"))
                                                result = "1年前中报";
                                            else if (defaultValue.EndsWith("3"))
                                                result = "1年前三季";
                                            else
                                                result = "1年前年报";
                                        }
                                        else if (defaultValue.StartsWith("P2"))
                                        {
                                            if (defaultValue.EndsWith("1"))
                                                result = "2年前一季";
                                            else if (defaultValue.EndsWith("2"))
                                                result = "2年前中报";
                                            else if (defaultValue.EndsWith("3"))
                                                result = "2年前三季";
                                            else
                                                result = "2年前年报";
                                        }
                                        else if (defaultValue.StartsWith("P3"))
                                        {
                                            if (defaultValue.EndsWith("1"))
                                                result = "3年前一季";
                                            else if (defaultValue.EndsWith("2"))
                                                result = "3年前中报";
                                            else if (defaultValue.EndsWith("3"))
                                                result = "3年前三季";
                                            else
                                                result = "3年前年报";
                                        }
                                        else
                                        {
                                            if (defaultValue.EndsWith("1"))
                                                result = "当年一季";
                                            else if (defaultValue.EndsWith("2"))
                                                result = "当年中报";
                                            else if (defaultValue.EndsWith("3"))
                                                result = "当年三季";
                                            else
                                                result = "当年年报";
                                        }
                                        paraText.AppendFormat(parafrm, paraObj.Description, result, splitStr);
                                    }
                                    break;
                                case "635":
                                    {
                                        // Type "635": "BY3" and "Y3" both pass 3 to
                                        // TimeParameter.GetBeforeYear. If the rest is not a
                                        // number, the raw value is kept; "N" shows "最新". Replace
                                        // removes every occurrence of the prefix letters, not only
                                        // the leading one.
                                        string result = defaultValue;
                                        if (defaultValue.StartsWith("BY"))
                                        {
                                            int yearMonths = 0;
                                            if (int.TryParse(defaultValue.Replace("BY", ""), out yearMonths))
                                            {
                                                result = TimeParameter.GetBeforeYear(yearMonths);
                                            }
                                        }
                                        else if (defaultValue.StartsWith("Y"))
                                        {
                                            int yearMonths = 0;
                                            if (int.TryParse(defaultValue.Replace("Y", ""), out yearMonths))
                                            {
                                                result = TimeParameter.GetBeforeYear(yearMonths);
                                            }
                                        }
                                        else if (defaultValue == "N")
                                            result = "最新";
                                        paraText.AppendFormat(parafrm, paraObj.Description, result, splitStr);
                                    }
                                    break;
                                case "636":
                                case "637":
                                case "638":
                                    {
                                        // Types "636", "637" and "638" do the same with months:
                                        // "BM6" or "M6" passes 6 to TimeParameter.GetBeforeNMonth,
                                        // and "N" shows "最新".
                                        string result = defaultValue;
                                        if (defaultValue.StartsWith("BM"))
                                        {
                                            int yearMonths = 0;
                                            if (int.TryParse(defaultValue.Replace("BM", ""), out yearMonths))
                                            {
                                                result = TimeParameter.GetBeforeNMonth(yearMonths);
                                            }
                                        }
                                        else if (defaultValue.StartsWith("M"))
                                        {
                                            int yearMonths = 0;
                                            if (int.TryParse(defaultValue.Replace("M", ""), out yearMonths))
                                            {
                                                result = TimeParameter.GetBeforeNMonth(yearMonths);
                                            }
                                        }
                                        else if (defaultValue == "N")
                                            result = "最新";
                                        paraText.AppendFormat(parafrm, paraObj.Description, result, splitStr);
                                    }
                                    break;
                                default:
                                    {
                                        // Any other type: if the table has the type, its
                                        // SOURCETYPE is not "MOTHOD" and its CUSTOMVALUE is set,
                                        // the stored value is matched against the item Values and
                                        // the matching item's Name is shown. Without such a match,
                                        // the value goes through GetParameterText.
                                        bool bNeadGetOriData = true;
                                        if (dicParamType.ContainsKey(nType) && dicParamType[nType].SOURCETYPE != "MOTHOD" && !string.IsNullOrEmpty(dicParamType[nType].CUSTOMVALUE))
                                        {
                                            List<NameValue> listNmaeValue = JSONHelper.DeserializeObject<List<NameValue>>(dicParamType[nType].CUSTOMVALUE);
                                            for (int j = 0; j < listNmaeValue.Count; j++)
                                            {
                                                if (listNmaeValue[j].Value == defaultValue)
                                                {
                                                    bNeadGetOriData = false;
                                                    paraText.AppendFormat(parafrm, paraObj.Description, listNmaeValue[j].Name, splitStr);
                                                    break;
                                                }
                                            }
                                        }
                                        if (bNeadGetOriData)
                                        {
                                            paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(defaultValue), splitStr);
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    // Writes the edited list back as JSON, so later reads of Parameters see the
                    // normalized values and descriptions.
                    if (hasModify)
                    {
                        indicatorEntity.Parameters = JSONHelper.SerializeObject(paraList);
                    }
                }
                // The caption always ends with "\r\n", even when splitStr is something else, so
                // the unit line appended below starts on its own line.
                if (!paraText.ToString().EndsWith("\r\n"))
                    paraText.Append("\r\n");
                // Indicators with an EMFunction, other than one excluded function name, get a
                // "[单位]%" line when the caption mentions 涨跌幅 or 换手率. It is skipped if a unit entry
                // is already there, for example one added by a type "261" parameter.
                if (!string.IsNullOrEmpty(indicatorEntity.EMFunction)&& !indicatorEntity.EMFunction.Equals("EM_FT_FUTUBINFO_PRICELIMIT"))
                {
                    if (paraText.ToString().Contains("涨跌幅")|| paraText.ToString().Contains("换手率"))
                    {
                        if (!paraText.ToString().Contains("[单位]"))
                            paraText.Append("[单位]%\r\n"); 
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with message and stack trace and not rethrown; the partial
                // caption is returned below.
                LogUtility.LogTableMessage("数据中心-获取标题：" + ex.Message + ex.StackTrace);
            }
            return paraText.ToString();
        }

        /// <summary>
        /// 获取时序指标指标的描述
        /// </summary>
        /// <param name="indicator"></param>
        /// <param name="splitStr"></param>
        /// <returns></returns>
        public static string GetTemporalSeqCation(IndicatorEntity indicator, bool isTradeDate = false, bool isReportDate = false, string splitStr = "\r\n")
        {
            // Builds the caption for time-series use. isTradeDate leaves out the entries of the
            // trade-date types "260", "121", "284", "101", "102" and "283", and of "119", "535"
            // and "544" in the generic branch. isReportDate leaves out types "100" and "285".
            // Unlike GetParaCaption, every parameter that passes the visibility checks marks the
            // list as changed, so Parameters is reserialized whenever at least one does.
            StringBuilder paraText = new StringBuilder();
            try
            {
                string parafrm = "[{0}]{1}{2}";
                // The caption starts with the category name, as in the other builders.
                paraText.AppendFormat("{0}{1}", indicator.CategoryName, splitStr);
                if (indicator.ParameterList != null && indicator.ParameterList.Count > 0)
                {
                    List<ParamterObject> paraList = indicator.ParameterList;
                    bool bNotDefaultParam = false;
                    // The same visibility filters as in GetParaCaption apply, but there is no
                    // ReferenceParamInfo shortcut in this builder.
                    for (int i = 0; i < paraList.Count; i++)
                    {
                        ParamterObject paraObj = paraList[i];
                        string paraType = paraObj.Type;
                        if (string.IsNullOrEmpty(paraType))
                            continue;
                        if (paraObj.IsHide && paraObj.Type!="261")
                            continue;
                        else
                        {
                            ///增加不需要显示的参数界面类型
                            if (CreateParameter.IsIndexFormType(paraType))
                                continue;
                        }
                        // Set for every parameter that passes the filters, whether or not anything
                        // about it changes.
                        bNotDefaultParam = true;
                        if (paraObj.DefaultValue!=null)
                        {
                            // Each non-null value is converted to text and has the old type prefix
                            // replaced by the newer one. DefaultValue is therefore a string from
                            // here on, whatever it was before.
                            paraObj.DefaultValue = paraObj.DefaultValue.ToString().Replace("PelriVex.FM.DataParameter.", "LordeRex.");
                        }
                        // Table lookup as in GetParaCaption; a non-numeric Type gives key 0.
                        Dictionary<long, ParameterType> dicParamType = CreateParameter.GetParamType();
                        long nType;
                        long.TryParse(paraType, out nType);
                        if (dicParamType.ContainsKey(nType))
                        {
                            // Built-in indicators take the type's TYPEDESCRIPTION as label; custom
                            // indicators keep theirs.
                            if (!string.IsNullOrEmpty(dicParamType[nType].TYPEDESCRIPTION) && indicator.CustomIndicator == null)
                            {
                                paraObj.Description = dicParamType[nType].TYPEDESCRIPTION;
                            }
                        }
                        // This switch only normalizes stored values. The entries themselves come
                        // from the if-chain after it.
                        bool isModifyTime = false;
                        switch (paraType)
                        {
                            // Type "212": values longer than 20 characters become "过去1个月". A null
                            // value stays null.
                            case "212":///单列下拉框且可输入
                                if (paraObj.DefaultValue != null)
                                {
                                    isModifyTime = paraObj.DefaultValue.ToString().Length > 20;
                                }
                                if (isModifyTime)
                                    paraObj.DefaultValue = "过去1个月";
                                break;
                            // Types "119", "267" and "310": a null value becomes the
                            // latest-closing-date keyword, and the break skips the date check. A
                            // parseable date is stored as "yyyy-MM-dd". Other values, including
                            // any that contain the keyword, are kept.
                            case "119":
                            case "267":
                            case "310":
                                if (paraObj.DefaultValue == null)
                                {
                                    paraObj.DefaultValue = "GetLastestClosingDate";
                                    break;
                                }
                                if (!paraObj.DefaultValue.ToString().Contains("GetLastestClosingDate"))
                                {
                                    DateTime dtTmpVal = DateTime.Now;
                                    if (DateTime.TryParse(paraObj.DefaultValue.ToString(), out dtTmpVal))
                                        paraObj.DefaultValue = dtTmpVal.ToString("yyyy-MM-dd");
                                }
                                break;
                            // Type "118": a null value, or any 10-character value, is replaced by
                            // today's date.
                            case "118":
                                bNotDefaultParam = true;
                                isModifyTime = paraObj.DefaultValue == null || paraObj.DefaultValue.ToString().Length == 10;
                                if (isModifyTime)
                                    paraObj.DefaultValue = DateTime.Now.ToString("yyyy-MM-dd");
                                break;
                            // Type "419" skips the rest of the loop body and adds no entry.
                            case "419":
                                continue;
                            default:
                                break;
                        }

                        if (CreateParameter.IsDropDownSet(paraType))
                        {
                            // The same selection rule as in GetParaCaption, applied to the
                            // DefaultValue rewritten above.
                            List<NameValue> listNmaeValue = JSONHelper.DeserializeObject<List<NameValue>>(paraObj.DefaultValue.ToString());
                            string strSelectValue = string.Empty;
                            if (listNmaeValue != null && listNmaeValue.Count > 0)
                            {
                                bool bNeedClear = true;
                                for (int j = 0; j < listNmaeValue.Count; j++)
                                {
                                    if (listNmaeValue[j].Selected)
                                    {
                                        bNeedClear = false;
                                        strSelectValue = listNmaeValue[j].Name;
                                        break;
                                    }
                                }
                                if (bNeedClear)
                                {
                                    if (paraType.Equals("219"))
                                    {
                                        strSelectValue = listNmaeValue[1].Name;
                                        listNmaeValue[1].Selected = true;
                                    }
                                    else
                                    {
                                        strSelectValue = listNmaeValue[0].Name;
                                        listNmaeValue[0].Selected = true;
                                    }
                                    bNotDefaultParam = true;
                                    paraObj.DefaultValue = JSONHelper.SerializeObject(listNmaeValue);
                                }
                            }
                            // The selected Name is shown through GetParameterText.
                            paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(strSelectValue), splitStr);
                        }
                        else if (paraType.Equals("100") || paraType.Equals("285"))
                        {
                            // Report dates: the year is shown as "今" for the current year and "去"
                            // for the previous one. Run in 2021, "2020-12-31" becomes "去年年报" and
                            // "2021-03-31" becomes "今年一季", while "2018-09-30" gives "2018年三季". A
                            // non-quarter-end date or an unparseable value is shown exactly as
                            // stored, without keyword translation.
                            string defaultValue = paraObj.DefaultValue.ToString();
                            try
                            {
                                DateTime dtParam;
                                if (DateTime.TryParse(defaultValue, out dtParam))
                                {
                                    string txtYear = dtParam.Year.ToString();
                                    if (dtParam.Year == DateTime.Now.Year)
                                        txtYear = "今";
                                    else if (dtParam.Year == DateTime.Now.Year - 1)
                                        txtYear = "去";
                                    if (dtParam.Month == 3 && dtParam.Day == 31)
                                    {
                                        defaultValue = txtYear + "年一季";
                                    }
                                    else if (dtParam.Month == 6 && dtParam.Day == 30)
                                    {
                                        defaultValue = txtYear + "年二季/中报";
                                    }
                                    else if (dtParam.Month == 9 && dtParam.Day == 30)
                                    {
                                        defaultValue = txtYear + "年三季";
                                    }
                                    else if (dtParam.Month == 12 && dtParam.Day == 31)
                                    {
                                        defaultValue = txtYear + "年年报";
                                    }
                                }
                                // With isReportDate set, no entry is added for these types.
                                if (!isReportDate)
                                    paraText.AppendFormat(parafrm, paraObj.Description, defaultValue, splitStr);
                            }
                            catch
                            {
                                if (!isReportDate)
                                    paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(paraObj.DefaultValue.ToString()), splitStr);
                            }
                        }
                        else if (paraType.Equals("134"))
                        {
                            // Type "134" uses the same Name/Value lookup and write-back as in
                            // GetParaCaption.
                            if (dicParamType.ContainsKey(134))
                            {
                                ParameterType paramType = dicParamType[134];
                                List<NameValue> listNameValue = JSONHelper.DeserializeObject<List<NameValue>>(paramType.CUSTOMVALUE);
                                for (int j = 0; j < listNameValue.Count; j++)
                                {
                                    if (listNameValue[j].Name == paraObj.DefaultValue.ToString() || listNameValue[j].Value == paraObj.DefaultValue.ToString())
                                    {
                                        paraText.AppendFormat(parafrm, paraObj.Description, listNameValue[j].Name, splitStr);
                                        if (listNameValue[j].Name.Equals(paraObj.DefaultValue.ToString()))
                                        {
                                            paraObj.DefaultValue = listNameValue[j].Value;
                                            bNotDefaultParam = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else if (paraType == "260" || paraType == "121" || paraType == "284")
                        {
                            // Types "260", "121" and "284": the date part is split from the time
                            // suffix as in GetParaCaption. A 10-character date is replaced by
                            // "GetLatestDay", shown as "最新交易日", and stored with its time suffix.
                            // Other parseable dates are shown as "yyyy-MM-dd" and left unchanged.
                            // Type "544" has no branch here and falls to the generic branch.
                            string strDate = paraObj.DefaultValue.ToString();
                            string strHour = string.Empty;
                            int nCommaIndex = paraObj.DefaultValue.ToString().IndexOf(',');
                            if (nCommaIndex != -1)
                            {
                                strDate = paraObj.DefaultValue.ToString().Substring(0, nCommaIndex);
                                strHour = paraObj.DefaultValue.ToString().Substring(nCommaIndex);
                            }
                            bNotDefaultParam = true;
                            if (indicator.CustomIndicator == null)
                                paraObj.Description = "交易日期";
                            DateTime dateTime = DateTime.Now;
                            bool IsDate = DateTime.TryParse(strDate, out dateTime);
                            if (IsDate)
                            {
                                if (strDate.Length == 10)
                                {
                                    strDate = "GetLatestDay";
                                }
                                else
                                {
                                    // With isTradeDate set, no entry is added, but the continue
                                    // still skips the write-back below.
                                    if (!isTradeDate)
                                        paraText.AppendFormat(parafrm, paraObj.Description, dateTime.ToString("yyyy-MM-dd"), splitStr);
                                    continue;
                                }
                            }
                            if (!isTradeDate)
                                paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(strDate), splitStr);
                            // Stores the possibly replaced date part plus the original time
                            // suffix, so "2020-01-02,15:00" becomes "GetLatestDay,15:00".
                            paraObj.DefaultValue = strDate + strHour;
                        }
                        else if (paraType == "101" || paraType == "102" || paraType == "283")
                        {
                            // Types "101", "102" and "283": a 10-character date and the
                            // "GetLastYear" keyword are both stored as "GetLastestClosingDate" and
                            // shown as "最新". Other parseable dates are shown as "yyyy-MM-dd". This
                            // builder has no "B"/"P" markers, and "606" goes to the generic
                            // branch.
                            bNotDefaultParam = true;
                            DateTime dateTime1 = DateTime.Now;
                            bool IsDate1 = DateTime.TryParse(paraObj.DefaultValue.ToString(), out dateTime1);
                            if (IsDate1)
                            {
                                if (paraObj.DefaultValue.ToString().Length == 10)
                                {
                                    paraObj.DefaultValue = "GetLastestClosingDate";
                                }
                                else
                                {
                                    if (!isTradeDate)
                                        paraText.AppendFormat(parafrm, paraObj.Description, dateTime1.ToString("yyyy-MM-dd"), splitStr);
                                    continue;
                                }
                            }
                            if (paraObj.DefaultValue.ToString() == "GetLastYear")
                                paraObj.DefaultValue = "GetLastestClosingDate";
                            // isTradeDate suppresses only the entry; the stored value has already
                            // been rewritten.
                            if (!isTradeDate)
                                paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(paraObj.DefaultValue.ToString()), splitStr);
                        }
                        else if (paraType == "261")
                        {
                            // Type "261" shows the unit name under "单位", or adds nothing when no
                            // unit matches.
                            UnitNameValue un = UnitDataHandle.GetUnit(paraObj.DefaultValue.ToString());
                            if (null != un)
                            {
                                string strTitle = UnitDataHandle.GetUnit(paraObj.DefaultValue.ToString()).Name;
                                paraText.AppendFormat(parafrm, "单位", strTitle, splitStr);
                            }
                        }
                        else if (paraType == "272" || paraType == "273")
                        {
                            // Types "272" and "273": a 10-character date is shown as "最新交易日", and
                            // another parseable date as "yyyy-MM-dd". "NP5" goes through
                            // GetParameterText and reads "前5个交易日", unlike the "前5日" in
                            // GetParaCaption. These entries ignore isTradeDate, and their stored
                            // value is not changed.
                            DateTime dateTime2 = DateTime.Now;
                            string strValue = paraObj.DefaultValue.ToString();
                            bool IsDate2 = DateTime.TryParse(strValue, out dateTime2);
                            if (IsDate2)
                            {
                                if (strValue.Length == 10)
                                {
                                    strValue = "GetLatestDay";
                                }
                                else
                                {
                                    paraText.AppendFormat(parafrm, paraObj.Description, dateTime2.ToString("yyyy-MM-dd"), splitStr);
                                    continue;
                                }
                            }
                            paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(strValue), splitStr);
                        }
                        else if (paraType == "202")
                        {
                            // Type "202" uses the same two-level group lookup as in
                            // GetParaCaption.
                            List<NameValue> listNmaeValue99 = JSONHelper.DeserializeObject<List<NameValue>>(dicParamType[nType].CUSTOMVALUE);
                            if (listNmaeValue99 != null && listNmaeValue99.Count > 0)
                            {
                                for (int j = 0; j < listNmaeValue99.Count; j++)
                                {
                                    if (listNmaeValue99[j].NameValues == null || listNmaeValue99[j].NameValues.Count == 0)
                                    {
                                        continue;
                                    }
                                    for (int k = 0; k < listNmaeValue99[j].NameValues.Count; k++)
                                    {
                                        if (listNmaeValue99[j].NameValues[k].Value == paraObj.DefaultValue.ToString())
                                        {
                                            paraText.AppendFormat(parafrm, paraObj.Description, listNmaeValue99[j].Name + "," + listNmaeValue99[j].NameValues[k].Name, splitStr);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else if ((indicator.CategoryCode.StartsWith("101") | indicator.CategoryCode.StartsWith("102")) && paraType == "287")
                        {
                            // Type "287" is shown as a company name only for category codes
                            // starting with "101" or "102". For other categories it reaches the
                            // generic branch at the end.
                            bNotDefaultParam = true;
                            paraText.AppendFormat(parafrm, paraObj.Description, CommData.ParameterMethod.GetCompanyNameByCode(paraObj.DefaultValue.ToString()), splitStr);
                        }
                        else if (paraType.Equals("217"))
                        {
                            // Type "217" uses the same "scheme:code" rule as in GetParaCaption.
                            if (!string.IsNullOrEmpty(paraObj.DefaultValue.ToString().Trim()))
                            {
                                string[] s = paraObj.DefaultValue.ToString().Split(':');
                                bool bcsrc2012orNot = false;
                                string title55 = string.Empty;
                                if (s.Length == 2)
                                {
                                    if (s[0].Equals("1"))
                                    {
                                        bcsrc2012orNot = true;
                                        title55 = "证监会2012";
                                    }
                                    else if (s[0].Equals("2"))
                                    {
                                        bcsrc2012orNot = false;
                                        title55 = "证监会2001";
                                    }
                                    string _industryName = CommData.ParameterMethod.GetIndustryCategoryNameFromCode(bcsrc2012orNot, s[1]);
                                    paraText.AppendFormat(parafrm, paraObj.Description, title55 + "," + _industryName, splitStr);
                                }
                            }
                        }
                        else if (paraType.Equals("451"))
                        {
                            // Type "451": there is no "PR" branch here. A date gives the year and
                            // quarter entries as in GetParaCaption. An unparseable value still
                            // adds both entries, with empty values.
                            DateTime dtVal;
                            string strYear = string.Empty;
                            string strJidu = string.Empty;
                            if (DateTime.TryParse(paraObj.DefaultValue.ToString(), out dtVal))
                            {
                                strYear = dtVal.Year.ToString() + "年";
                                if (dtVal.Month == 3)
                                {
                                    strJidu = "第一季度";
                                }
                                else if (dtVal.Month == 6)
                                {
                                    strJidu = "第二季度";
                                }
                                else if (dtVal.Month == 9)
                                {
                                    strJidu = "第三季度";
                                }
                                else if (dtVal.Month == 12)
                                {
                                    strJidu = "第四季度";
                                }
                            }
                            // Both entries are always added for this type, so the caption keeps a
                            // fixed shape.
                            paraText.AppendFormat(parafrm, "年度", strYear, splitStr);
                            paraText.AppendFormat(parafrm, "季度", strJidu, splitStr);
                        }
                        else if (paraType.Equals("106"))
                        {
                            // Type "106" passes the object itself to the format, so its ToString
                            // text is shown.
                            paraText.AppendFormat(parafrm, paraObj.Description, paraObj.DefaultValue, splitStr);
                        }
                        else if (paraType == "561")
                        {
                            // Type "561" uses the same three fixed codes as GetParaCaption.
                            string strValue = paraObj.DefaultValue.ToString();
                            if (strValue == "S")
                                paraText.AppendFormat(parafrm, paraObj.Description, "初始", splitStr);
                            else if (strValue == "B1Y")
                                paraText.AppendFormat(parafrm, paraObj.Description, "1年前", splitStr);
                            else if (strValue == "B2Y")
                                paraText.AppendFormat(parafrm, paraObj.Description, "2年前", splitStr);
                            else
                                paraText.AppendFormat(parafrm, paraObj.Description, strValue, splitStr);
                        }
                        else
                        {
                            // Generic branch, reached by every type without a branch above, such
                            // as "212", "118", "119", "535", "544", "606" or "625". A table match
                            // appends the item's Name, except for type 115, where a match adds
                            // nothing. Without a match, the value goes through GetParameterText,
                            // unless isTradeDate hides type "119", "535" or "544".
                            bool bNeadGetOriData = true;
                            if (dicParamType.ContainsKey(nType) && dicParamType[nType].SOURCETYPE != "MOTHOD" && !string.IsNullOrEmpty(dicParamType[nType].CUSTOMVALUE))
                            {
                                List<NameValue> listNmaeValue = JSONHelper.DeserializeObject<List<NameValue>>(dicParamType[nType].CUSTOMVALUE);
                                for (int j = 0; j < listNmaeValue.Count; j++)
                                {
                                    if (listNmaeValue[j].Value == paraObj.DefaultValue.ToString())
                                    {
                                        bNeadGetOriData = false;
                                        if (nType != 115)
                                        {
                                            // Type 115 is still recognized as matched, so it also
                                            // skips the fallback text below.
                                            paraText.AppendFormat(parafrm, paraObj.Description, listNmaeValue[j].Name, splitStr);
                                        }
                                        break;
                                    }
                                }
                            }
                            if (bNeadGetOriData)
                            {
                                string str = paraObj.DefaultValue.ToString();
                                if (!((paraType.Equals("119") || paraType.Equals("535") || paraType.Equals("544")) && isTradeDate))
                                {
                                    paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(str), splitStr);
                                }
                            }
                        }
                    }
                    // Because the flag is set for every parameter that passes the filters, this
                    // runs whenever at least one did.
                    if (bNotDefaultParam)
                    {
                        indicator.Parameters = JSONHelper.SerializeObject(paraList);
                    }
                }
                // Same closing rules as GetParaCaption: a final "\r\n", then the percent unit line
                // for matching captions.
                if (!paraText.ToString().EndsWith("\r\n"))
                    paraText.Append("\r\n");
                if (!string.IsNullOrEmpty(indicator.EMFunction) && !indicator.EMFunction.Equals("EM_FT_FUTUBINFO_PRICELIMIT"))
                {
                    if (paraText.ToString().Contains("涨跌幅") || paraText.ToString().Contains("换手率"))
                    {
                        if (!paraText.ToString().Contains("[单位]"))
                            paraText.Append("[单位]%\r\n"); 
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and not rethrown; the text gathered before the failure is returned.
                LogUtility.LogTableMessage("获取标题：" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
            return paraText.ToString();
        }

        /// <summary>
        /// 获取指标的描述
        /// </summary>
        /// <param name="indicator"></param>
        /// <param name="splitstr"></param>
        /// <returns></returns>
        public static string GetFilterStockParaCaption(IndicatorEntity indicator, string splitstr = "\r\n")
        {
            // Builds the caption used for stock filtering. It follows GetTemporalSeqCation without
            // the trade-date and report-date switches, without the old-prefix rewrite and without
            // normalizing types "212" and "118". Values are still edited in place. The list is
            // reserialized whenever a parameter passes the visibility checks.
            StringBuilder paraText = new StringBuilder();
            try
            {
                string parafrm = "[{0}]{1}{2}";
                // The caption starts with the category name and uses splitstr between entries.
                paraText.AppendFormat("{0}{1}", indicator.CategoryName, splitstr);
                if (indicator.ParameterList != null && indicator.ParameterList.Count > 0)
                {
                    List<ParamterObject> paraList = indicator.ParameterList;
                    bool bNotDefaultParam = false;
                    for (int i = 0; i < paraList.Count; i++)
                    {
                        ParamterObject paraObj = paraList[i];
                        string paraType = paraObj.Type;
                        if (string.IsNullOrEmpty(paraType))
                            continue;
                        if (paraObj.IsHide &&paraObj.Type!="261")
                            continue;
                        else
                        {
                            ///增加不需要显示的参数界面类型
                            if (CreateParameter.IsIndexFormType(paraType))
                                continue;
                        }

                        // Set for every parameter that passes the filters, as in
                        // GetTemporalSeqCation.
                        bNotDefaultParam = true;
                        // Table lookup as in the other builders; a non-numeric Type gives key 0.
                        Dictionary<long, ParameterType> dicParamType = CreateParameter.GetParamType();
                        long nType;
                        long.TryParse(paraType, out nType);
                        if (dicParamType.ContainsKey(nType))
                        {
                            if (!string.IsNullOrEmpty(dicParamType[nType].TYPEDESCRIPTION) && dicParamType[nType].TYPEDESCRIPTION.Length > 0)
                            {
                                // Only built-in indicators take the table's TYPEDESCRIPTION as
                                // label.
                                if (indicator.CustomIndicator == null)
                                    paraObj.Description = dicParamType[nType].TYPEDESCRIPTION;
                            }
                        }
                        // The switch only normalizes types "119", "267" and "310", and skips
                        // "419"; the entries come from the if-chain after it.
                        switch (paraType)
                        {
                            case "119":
                            case "267":
                            case "310":
                                if (paraObj.DefaultValue == null)
                                {
                                    paraObj.DefaultValue = "GetLastestClosingDate";
                                    break;
                                }
                                if (!paraObj.DefaultValue.ToString().Contains("GetLastestClosingDate"))
                                {
                                    DateTime dtTmpVal = DateTime.Now;
                                    // Values that parse as dates are stored as yyyy-MM-dd, and
                                    // other values such as keywords are kept.
                                    if (DateTime.TryParse(paraObj.DefaultValue.ToString(), out dtTmpVal))
                                        paraObj.DefaultValue = dtTmpVal.ToString("yyyy-MM-dd");
                                }
                                break;
                            case "419":
                                continue;
                            default:
                                break;
                        }
                        // Drop-down rule as in the other builders; DefaultValue must hold the JSON
                        // list here.
                        if (CreateParameter.IsDropDownSet(paraType))
                        {
                            List<NameValue> listNmaeValue = JSONHelper.DeserializeObject<List<NameValue>>(paraObj.DefaultValue.ToString());
                            string strSelectValue = string.Empty;
                            if (listNmaeValue != null && listNmaeValue.Count > 0)
                            {
                                bool bNeedClear = true;
                                for (int j = 0; j < listNmaeValue.Count; j++)
                                {
                                    if (listNmaeValue[j].Selected)
                                    {
                                        bNeedClear = false;
                                        strSelectValue = listNmaeValue[j].Name;
                                        break;
                                    }
                                }
                                if (bNeedClear)
                                {
                                    if (paraType.Equals("219"))
                                    {
                                        strSelectValue = listNmaeValue[1].Name;
                                        listNmaeValue[1].Selected = true;
                                    }
                                    else
                                    {
                                        strSelectValue = listNmaeValue[0].Name;
                                        listNmaeValue[0].Selected = true;
                                    }
                                    bNotDefaultParam = true;
                                    paraObj.DefaultValue = JSONHelper.SerializeObject(listNmaeValue);
                                }
                            }
                            // The chosen Name is shown through GetParameterText.
                            paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(strSelectValue), splitstr);
                        }
                        else if (paraType.Equals("100") || paraType.Equals("285"))
                        {
                            // Report dates use DateTime.Parse, so a non-date throws into the catch
                            // below, which shows the value through GetParameterText; for example
                            // "GetLatestPhase" shows "最新一期". Quarter-end dates get the "今"/"去"
                            // year forms, as in GetTemporalSeqCation. A parseable non-quarter-end
                            // date is shown exactly as stored.
                            string defaultValue = paraObj.DefaultValue.ToString();
                            try
                            {
                                DateTime dtParam = DateTime.Parse(defaultValue);
                                string txtYear = dtParam.Year.ToString();
                                if (dtParam.Year == DateTime.Now.Year)
                                    txtYear = "今";
                                else if (dtParam.Year == DateTime.Now.Year - 1)
                                    txtYear = "去";
                                if (dtParam.Month == 3 && dtParam.Day == 31)
                                {
                                    defaultValue = txtYear + "年一季";
                                }
                                else if (dtParam.Month == 6 && dtParam.Day == 30)
                                {
                                    defaultValue = txtYear + "年二季/中报";
                                }
                                else if (dtParam.Month == 9 && dtParam.Day == 30)
                                {
                                    defaultValue = txtYear + "年三季";
                                }
                                else if (dtParam.Month == 12 && dtParam.Day == 31)
                                {
                                    defaultValue = txtYear + "年年报";
                                }
                                // The entry is always added here, with no report-date filtering in
                                // this builder.
                                paraText.AppendFormat(parafrm, paraObj.Description, defaultValue, splitstr);
                            }
                            catch 
                            {
                                paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(paraObj.DefaultValue.ToString()), splitstr);
                            }
                        }
                        else if (paraType.Equals("134"))
                        {
                            // Type "134" uses the same Name/Value lookup and write-back as in
                            // GetParaCaption.
                            if (dicParamType.ContainsKey(134))
                            {
                                ParameterType paramType = dicParamType[134];
                                List<NameValue> listNameValue = JSONHelper.DeserializeObject<List<NameValue>>(paramType.CUSTOMVALUE);
                                for (int j = 0; j < listNameValue.Count; j++)
                                {
                                    if (listNameValue[j].Name == paraObj.DefaultValue.ToString() || listNameValue[j].Value == paraObj.DefaultValue.ToString())
                                    {
                                        paraText.AppendFormat(parafrm, paraObj.Description, listNameValue[j].Name, splitstr);
                                        if (listNameValue[j].Name.Equals(paraObj.DefaultValue.ToString()))
                                        {
                                            paraObj.DefaultValue = listNameValue[j].Value;
                                            bNotDefaultParam = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else if (paraType == "260" || paraType == "121" || paraType == "284")
                        {
                            // Types "260", "121" and "284": parseable dates that are not 10
                            // characters long are shown as "yyyy-MM-dd". A 10-character date is
                            // shown and kept as stored, not turned into a keyword as in
                            // GetTemporalSeqCation. Non-built-in labels are kept as in the other
                            // builders.
                            string strDate = paraObj.DefaultValue.ToString();
                            string strHour = string.Empty;
                            int nCommaIndex = paraObj.DefaultValue.ToString().IndexOf(',');
                            if (nCommaIndex != -1)
                            {
                                strDate = paraObj.DefaultValue.ToString().Substring(0, nCommaIndex);
                                strHour = paraObj.DefaultValue.ToString().Substring(nCommaIndex);
                            }
                            bNotDefaultParam = true;
                            if (indicator.CustomIndicator == null)
                                paraObj.Description = "交易日期";
                            DateTime dateTime = DateTime.Now;
                            bool IsDate = DateTime.TryParse(strDate, out dateTime);
                            if (IsDate)
                            {
                                if (strDate.Length != 10)
                                {
                                    paraText.AppendFormat(parafrm, paraObj.Description, dateTime.ToString("yyyy-MM-dd"),splitstr);
                                    continue;
                                }
                            }
                            paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(strDate), splitstr);
                            // Rebuilds the stored value from its date and time parts.
                            paraObj.DefaultValue = strDate + strHour;
                        }
                        else if (paraType == "101" || paraType == "102" || paraType == "283")
                        {
                            // Types "101", "102" and "283": 10-character dates are shown and
                            // stored unchanged, and other parseable dates are shown as
                            // "yyyy-MM-dd". "GetLastYear" becomes "GetLastestClosingDate", shown
                            // as "最新".
                            bNotDefaultParam = true;
                            DateTime dateTime1 = DateTime.Now;
                            bool IsDate1 = DateTime.TryParse(paraObj.DefaultValue.ToString(), out dateTime1);
                            if (IsDate1)
                            {
                                if (paraObj.DefaultValue.ToString().Length != 10)
                                {
                                    paraText.AppendFormat(parafrm, paraObj.Description, dateTime1.ToString("yyyy-MM-dd"), splitstr);
                                    continue;
                                }
                            }
                            if (paraObj.DefaultValue.ToString() == "GetLastYear")
                                paraObj.DefaultValue = "GetLastestClosingDate";
                            // Anything not handled above, such as a keyword or a 10-character
                            // date, goes through GetParameterText.
                            paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(paraObj.DefaultValue.ToString()), splitstr);
                        }
                        else if (paraType == "261")
                        {
                            // Type "261": unlike the other builders, a missing unit still adds a
                            // "单位" entry, holding a fixed placeholder text.
                            UnitNameValue un = UnitDataHandle.GetUnit(paraObj.DefaultValue.ToString());
                            if (null != un)
                            {
                                string strTitle = UnitDataHandle.GetUnit(paraObj.DefaultValue.ToString()).Name;
                                paraText.AppendFormat(parafrm, "单位", strTitle, splitstr);
                            }
                            else
                            {
                                paraText.AppendFormat(parafrm, "单位", "你没配好!", splitstr);
                            }
                        }
                        else if (paraType == "272" || paraType == "273")
                        {
                            // Types "272" and "273": 10-character dates and non-dates go through
                            // GetParameterText, so a stored "yyyy-MM-dd" date is shown as is.
                            // Other parseable dates are normalized.
                            DateTime dateTime2 = DateTime.Now;
                            string strValue = paraObj.DefaultValue.ToString();
                            bool IsDate2 = DateTime.TryParse(strValue, out dateTime2);
                            if (IsDate2)
                            {
                                if (strValue.Length != 10)
                                {
                                    paraText.AppendFormat(parafrm, paraObj.Description, dateTime2.ToString("yyyy-MM-dd"), splitstr);
                                    continue;
                                }
                            }
                            paraText.AppendFormat(parafrm, paraObj.Description, GetParameterText(strValue), splitstr);
                        }
                        else if (paraType == "202")
                        {
                            // Type "202" uses the same two-level group lookup as in
                            // GetParaCaption.
                            List<NameValue> listNmaeValue99 = JSONHelper.DeserializeObject<List<NameValue>>(dicParamType[nType].CUSTOMVALUE);
                            if (listNmaeValue99 != null && listNmaeValue99.Count > 0)
                            {
                                for (int j = 0; j < listNmaeValue99.Count; j++)
                                {
                                    if (listNmaeValue99[j].NameValues == null || listNmaeValue99[j].NameValues.Count == 0)
                                    {
                                        continue;
                                    }
                                    for (int k = 0; k < listNmaeValue99[j].NameValues.Count; k++)
                                    {
                                        if (listNmaeValue99[j].NameValues[k].Value == paraObj.DefaultValue.ToString())
                                        {
                                            paraText.AppendFormat(parafrm,
                                                paraObj.Description,
                                               listNmaeValue99[j].Name + "," + listNmaeValue99[j].NameValues[k].Name,
                                               splitstr);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else if ((indicator.CategoryCode.StartsWith("101") | indicator.CategoryCode.StartsWith("102")) && paraType == "287")
                        {
                            // As in GetTemporalSeqCation, type "287" is named only for category
                            // codes starting with "101" or "102".
                            bNotDefaultParam = true;
                            paraText.AppendFormat(parafrm, paraObj.Description, CommData.ParameterMethod.GetCompanyNameByCode(paraObj.DefaultValue.ToString()), splitstr);
                        }
                        else if (paraType.Equals("217"))
                        {
                            // Type "217" uses the same "scheme:code" rule as the other builders.
                            if (!string.IsNullOrEmpty(paraObj.DefaultValue.ToString().Trim()))
                            {
                                string[] s = paraObj.DefaultValue.ToString().Split(':');
                                bool bcsrc2012orNot = false;
                                string title = string.Empty;
                                if (s.Length == 2)
                                {
                                    if (s[0].Equals("1"))
                                    {
                                        bcsrc2012orNot = true;
                                        title = "证监会2012";
                                    }
                                    else if (s[0].Equals("2"))
                                    {
                                        bcsrc2012orNot = false;
                                        title = "证监会2001";
                                    }
                                    string _industryName = CommData.ParameterMethod.GetIndustryCategoryNameFromCode(bcsrc2012orNot, s[1]);
                                    paraText.AppendFormat(parafrm, paraObj.Description, title + "," + _industryName, splitstr);
                                }
                            }
                        }
                        else if (paraType.Equals("451"))
                        {
                            // Type "451" always adds a year entry and a quarter entry; they are
                            // empty when the value is not a date.
                            DateTime dtVal;
                            string strYear = string.Empty;
                            string strJidu = string.Empty;
                            if (DateTime.TryParse(paraObj.DefaultValue.ToString(), out dtVal))
                            {
                                strYear = dtVal.Year.ToString() + "年";
                                if (dtVal.Month == 3)
                                {
                                    strJidu = "第一季度";
                                }
                                else if (dtVal.Month == 6)
                                {
                                    strJidu = "第二季度";
                                }
                                else if (dtVal.Month == 9)
                                {
                                    strJidu = "第三季度";
                                }
                                else if (dtVal.Month == 12)
                                {
                                    strJidu = "第四季度";
                                }
                            }
                            paraText.AppendFormat(parafrm, "年度", strYear, splitstr);
                            paraText.AppendFormat(parafrm, "季度", strJidu, splitstr);
                        }
                        else if (paraType.Equals("106"))
                        {
                            // Type "106" is shown through the object's own text.
                            paraText.AppendFormat(parafrm, paraObj.Description, paraObj.DefaultValue, splitstr);
                        }
                        else
                        {
                            // Generic branch. Unlike GetTemporalSeqCation, it has no exception for
                            // type 115 and no trade-date filtering. "561" has no branch of its own
                            // in this builder, so it ends up here too.
                            bool bNeadGetOriData = true;
                            if (dicParamType.ContainsKey(nType) && dicParamType[nType].SOURCETYPE != "MOTHOD" && !string.IsNullOrEmpty(dicParamType[nType].CUSTOMVALUE))
                            {
                                List<NameValue> listNmaeValue = JSONHelper.DeserializeObject<List<NameValue>>(dicParamType[nType].CUSTOMVALUE);
                                for (int j = 0; j < listNmaeValue.Count; j++)
                                {
                                    if (listNmaeValue[j].Value == paraObj.DefaultValue.ToString())
                                    {
                                        bNeadGetOriData = false;
                                        paraText.AppendFormat(parafrm, paraObj.Description, listNmaeValue[j].Name, splitstr);
                                        break;
                                    }
                                }
                            }
                            if (bNeadGetOriData)
                            {
                                paraText.AppendFormat(parafrm,  paraObj.Description, GetParameterText(paraObj.DefaultValue.ToString()), splitstr);
                            }
                        }
                    }
                    // Reserializes the edited list into the entity's Parameters.
                    if (bNotDefaultParam)
                    {
                        indicator.Parameters = JSONHelper.SerializeObject(paraList);
                    }
                }
                // Same closing rules as the other builders: a final "\r\n", then the percent unit
                // line.
                if (!paraText.ToString().EndsWith("\r\n"))
                    paraText.Append("\r\n");
                if (!string.IsNullOrEmpty(indicator.EMFunction) && !indicator.EMFunction.Equals("EM_FT_FUTUBINFO_PRICELIMIT"))
                {
                    if (paraText.ToString().Contains("涨跌幅") || paraText.ToString().Contains("换手率"))
                    {
                        if (!paraText.ToString().Contains("[单位]"))
                            paraText.Append("[单位]%\r\n");
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and not rethrown; the partial caption is returned.
                LogUtility.LogTableMessage("获取标题：" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
            return paraText.ToString();
        }

        /// <summary>
        /// Uses "\r\n" between entries, so each parameter appears on its own line.
        /// </summary>
        public static string GetParaCaption(IndicatorEntity indicatorEntity)
        {
            return GetParaCaption(indicatorEntity, "\r\n");
        }

        /// <summary>
        /// Decides whether the indicator has a parameter editor worth opening. It returns false
        /// when there are no parameters. A lone type "261" parameter gives true only if it is
        /// visible and its unit item offers more than one unit. Otherwise it returns true as soon
        /// as a visible parameter gets a control from CommData.ParameterFormSize.GetFrmWithSize for
        /// the given isBatchEdit mode.
        /// </summary>
        public static bool CanPopup(IndicatorEntity indicatorEntity,bool isBatchEdit)
        {
            if (indicatorEntity.ParameterList == null || indicatorEntity.ParameterList.Count == 0)
                return false;
            List<ParamterObject> paraList = indicatorEntity.ParameterList;
            // A single unit parameter is decided only by how many units its item lists: two or
            // more give true, and one gives false.
            if (paraList.Count == 1 && paraList[0].Type == "261")
            {
                if (paraList[0].IsHide)
                    return false;
                var unitItem = UnitDataHandle.GetUnitItem(paraList[0].DefaultValue.ToString());
                if (unitItem.Units.Count>1)
                {
                    return true;
                }
                else
                    return false;
            }
            // With several parameters, hidden ones are skipped, type "261" included. The first
            // visible one for which GetFrmWithSize returns a control ends the search with true.
            for (int i = 0; i < paraList.Count; i++)
            {
                ParamterObject paraObj = paraList[i];
                if (paraObj.IsHide)
                    continue;
                BaseUserControl c = CommData.ParameterFormSize.GetFrmWithSize(paraObj, isBatchEdit);
                if (c != null)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Turns a stored parameter value into display text. Known time keywords map to fixed
        /// labels, and relative codes with the NP, PR, PB and PY prefixes are spelled out. Any
        /// other text, such as a plain date, is returned unchanged. The value must not be null,
        /// since Contains is called on it first.
        /// </summary>
        public static string GetParameterText(string defaultValue)
        {
            #region  判断条件：是"CalveTor.TimeParameter"或"LordeRex.TimeParameter"种类型
            // A stored value may carry either of the two TimeParameter namespace prefixes. The
            // prefix is removed, so a prefixed "GetLatestDay" is matched as the bare keyword and
            // shown as "最新交易日".
            if (defaultValue.Contains("CalveTor.TimeParameter"))
                defaultValue = defaultValue.Replace("CalveTor.TimeParameter.", "");
            if (defaultValue.Contains("LordeRex.TimeParameter"))
                defaultValue = defaultValue.Replace("LordeRex.TimeParameter.", "");
            #endregion

            #region  类型之一：固定时间参数
            // The keyword match is exact and case-sensitive. Some keywords share a label:
            // "GetThisYearFirstDay" and "GetThisYearStartDate" both give "本年初", and
            // "GetThisMonthFirstDay" and "GetThisMonthStartDate" both give "本月初".
            switch (defaultValue)
            {
                case "GetLastestClosingDate":
                    return "最新";
                case "GetLastYear":
                    return  "去年年报";
                case "GetLatestPhase":
                    return "最新一期";
                case "GetThisYearFirstQuarter":
                    return  "今年一季";
                case "GetLastYearFirstQuarter":
                    return  "去年一季";
                case "GetThisYearSecondQuarter":
                    return  "今年二季/中报";
                case "GetLastYearSecondQuarter":
                    return  "去年二季/中报";
                case "GetThisYearThirdQuarter":
                    return  "今年三季";
                case "GetLastYearThirdQuarter":
                    return  "去年三季";
                case "GetLatestDay":
                    return "最新交易日";
                case "GetLastYearDay":
                    return  "1年前";
                case "GetLastWeekDay":
                    return  "1周前";
                case "GetBeforeTwoYearDay":
                    return  "2年前";
                case "GetLastMonthDay":
                    return  "1月前";
                case "GetThisYearFirstDay":
                    return  "本年初";
                case "GetBeforeThreeMonthDay":
                    return  "3月前";
                case "GetThisMonthFirstDay":
                    return  "本月初";
                case "GetBeforeSixMonthDay":
                    return "6月前";
                case "GetThisWeekFirstDay":
                    return "本周初";
                case "GetCurrentYear":
                    return "今年";
                case "GetTradingDateBeforeClosingDate":
                    return "截止日前一交易日";
                case "GetOneYearDateBeforeClosingDate":
                    return "截止日1年前";
                case "GetTwoYearDateBeforeClosingDate":
                    return "截止日2年前";
                case "GetFiveYearDateBeforeClosingDate":
                    return "截止日5年前";
                case "GetOneWeekDateBeforeClosingDate":
                    return "截止日1周前";
                case "GetThreeYearDateBeforeClosingDate":
                    return "截止日3年前";
                case "GetTwoWeekDateBeforeClosingDate":
                    return "截止日2周前";
                case "GetThisYearStartDate":
                    return "本年初";
                case "Get52WeekDateBeforeClosingDate":
                    return "截止日52周前";
                case "GetThisMonthStartDate":
                    return "本月初";
                case "GetOneMonthDateBeforeClosingDate":
                    return "截止日1月前";
                case "GetThisWeekMondayDate":
                    return "本周一";
                case "GetThreeMonthDateBeforeClosingDate":
                    return "截止日3月前";
                case "GetSixMonthDateBeforeClosingDate":
                    return "截止日6月前";
                case "GetSecondHalfThisYearStartDate":
                    return "下半年初";
                case "GetListingFirstDate":
                    return "上市首日";
                case "GetLastMonthEndDate":
                    return "上月末";
                case "GetLastTradingDate":
                    return "前一交易日";
                case "GetLastYearEndDate":
                    return "上年末";
                case "GetLastWeekEndDate":
                    return "上周末";
                case "GetLastFirstHalfYearStartDate":
                    return "上半年末";
            }
            #endregion

            #region 类型之二：前N交易日_REF002/前N个报告期_REG002/前Y年_A，_0，_M(时间参数格式未改变之前：NP002/PB002/NY04401|4)
            // Relative codes: "NP20" gives "前20个交易日", and "PR4" and "PB4" both give "前4个报告期".
            // Replace removes every occurrence of the prefix letters, not only the leading one.
            string result = defaultValue;
            if (result.StartsWith("NP"))
            {
                string strday = result.Replace("NP", "");
                result= "前" + strday + "个交易日";
            }
            else if (result.StartsWith("PR"))
            {
                string strday = defaultValue.Replace("PR", "");
                result = "前" + strday + "个报告期";
            }
            else if (result.StartsWith("PB"))
            {
                string strday = defaultValue.Replace("PB", "");
                result = "前" + strday + "个报告期";
            }
            else if (result.StartsWith("PY"))
            {
                // "PY" codes need exactly two non-empty parts after splitting on '|': "PY2|3"
                // gives "2年前三季报". Period digits 1 to 4 add the first-quarter, interim,
                // third-quarter or annual suffix. Another digit leaves just "2年前", and a code
                // without two parts is returned unchanged.
                string[] strval = result.Replace("PY", "").Split(new char[] {'|'},StringSplitOptions.RemoveEmptyEntries);
                if (strval.Length == 2)
                {
                    result = strval[0] + "年前";
                    switch (strval[1])
                    {
                        case "1":
                            result += "一季报";
                            break;
                        case "2":
                            result += "中报";
                            break;
                        case "3":
                            result += "三季报";
                            break;
                        case "4":
                            result += "年报";
                            break;
                    }
                }
            }

            #endregion

            // Unmatched values, such as "2020-01-02" or an empty string, are returned as passed,
            // after any prefix removal.
            return result;
        }
    }
}
