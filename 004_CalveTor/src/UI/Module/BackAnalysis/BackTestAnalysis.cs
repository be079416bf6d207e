/*
 * Embeds a browser page for back-test analysis and answers that page's static callbacks by turning
 * a stock table's filter and ranking setup into an encoded command string. The constructor
 * registers the table container in the shared TableContainerDict under a fresh guid that also goes
 * into the page URL, and callbacks pass that guid back to find the container. GetFilterExpress
 * validates the indicators, converts the filter expression through OpreateExpress and GetExpress,
 * writes indicator definitions through Command, IndicatorParam, GetIndicatorParamsKV and
 * ResolveObjectParameters, then appends the stock universe. Dialogs run through Invoke on the
 * static pCon, and Dispose clears the static state once no page remains.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EmAppBase;
using EmCore;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.FilterManager.Util;
using CalveTor.Data.DataPacket;
using CalveTor.Data.Define;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.DataParamToolTipFrm;
using CalveTor.Entity;
using CalveTor.Global;
using CalveTor.UI.Base;
using static CalveTor.UI.Controls.ButtonControlExChart;
using CalveTor.UI.Module.Analysis;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.TableNew;
using CalveTor.UI.Module.FilterManager;

using System.Web;

namespace CalveTor.UI.Module.BackAnalysis
{
    /// <summary>
    /// Adds the browser chart to the inherited Charts collection. The instance keeps only its page
    /// guid and visibility, while the callbacks reached from the page are static and share state
    /// across all instances.
    /// </summary>
    public class BackTestAnalysis : ChartBase
    {
        /// <summary>
        /// Subscribers return filters keyed by column text in the form "#n". GetFilterExpress uses
        /// only key presence and the count, to pick columns and to detect an empty strategy.
        /// </summary>
        public delegate Dictionary<string, StockFilter> GetFilterHandler();

        /// <summary>
        /// Static and multicast: GetFilterExpress walks the invocation list itself so it can skip
        /// containers other than the one for the calling page. Dispose sets it to null when the
        /// last page closes.
        /// </summary>
        public static event GetFilterHandler GetFilter;

        /// <summary>
        /// Browser control hosting the page; SetVisible resizes it and Dispose drops the reference.
        /// </summary>
        StockDevice.BroadBC.WebBrowserChart community;
        bool isShow;
        /// <summary>
        /// Guid placed in this page's URL and used as its key in TableContainerDict; Dispose
        /// removes exactly this key.
        /// </summary>
        string pageGuid;
        /// <summary>
        /// Set to true by every constructor and otherwise written by SetComplateStatus from page
        /// callbacks; one value is shared by every instance.
        /// </summary>
        public static bool isComplate;
        /// <summary>
        /// Each constructor overwrites this, so every static callback marshals its dialogs through
        /// the control of the most recently created page. It is set to null when the last page is
        /// disposed.
        /// </summary>
        static Control pCon;
        static string backParamter;
        public static Dictionary<string, BrowserTableContainer> TableContainerDict;


        /// <summary>
        /// Builds the page URL from a new guid plus optional extra query text, creates the browser
        /// control on pControl and registers browserTable under that guid. The static fields are
        /// reset here, so opening a page also changes what the callbacks of pages already open use.
        /// </summary>
        public BackTestAnalysis(Control pControl, BrowserTableContainer browserTable,string urlParamter)
        {
            backParamter = "";
            pCon = pControl;
            ParentControl = pControl;
            string g = Guid.NewGuid().ToString();
            pageGuid = g;
            // A non-empty urlParamter such as "a=1" is appended as "&a=1" after the g parameter;
            // null or empty adds nothing.
            string parStr = string.IsNullOrEmpty(urlParamter) ? "" : ("&" + urlParamter);
            string url = "http://backtest.example/BackAnalysis/Index?g=" + g + parStr;
            community = new StockDevice.BroadBC.WebBrowserChart(pControl, url);

            Charts.Add(community);
            isShow = false;
            isComplate = true;
            
            // The dictionary is static and shared by all instances. Each page's guid in the URL is
            // the key used by callbacks from that page, and Dispose of an instance removes only
            // its own entry.
            if(TableContainerDict == null) TableContainerDict = new Dictionary<string, BrowserTableContainer>();
            TableContainerDict[g] = browserTable;
        }

        /// <summary>
        /// A hidden page keeps its position but gets zero height instead of being removed.
        /// OnSizeChanged calls this again with the stored isShow.
        /// </summary>
        public void SetVisible(bool isVisible, Rectangle rect)
        {
            isShow = isVisible;
            // The top edge is kept when it is greater than the scaled 34; otherwise the scaled 25
            // is added. For example a rect with Top 0 is moved down by the scaled 25.
            community.ClientRectangle = new Rectangle(rect.Left, rect.Top > DPIHelper.Instance.GetDPIValue(34) ? rect.Top : rect.Top + DPIHelper.Instance.GetDPIValue(25), rect.Width, isShow ? rect.Height : 0);
        }

        /// <summary>
        /// Called from the page; Control.Invoke runs ShowMessageBox on the thread that created pCon
        /// and blocks until the message box closes.
        /// </summary>
        public static void MessageShowJs(string cation,string message)
        {
            // The ShowDesHandler delegate type is reused here because it has the same two-string
            // signature.
            pCon.Invoke(new ShowDesHandler(ShowMessageBox), cation,message); 
        }

        static void ShowMessageBox(string cation, string message)
        {
            MessageHelper.MessageShow(cation, message);
        }

        delegate void SetFoucsHandler();
        /// <summary>
        /// Opens the description form modally at a scaled 350 by 265 client size; it has to run on
        /// the UI thread, which ShowDes ensures through Invoke.
        /// </summary>
        static void ShowDesDelegate(string categoryName, string indicatorDesc)
        {
            DataParamToolTipFrm.DataParamToolTipFrm frm = new DataParamToolTipFrm.DataParamToolTipFrm();
            frm.ClientSize = new Size(
                   DPIHelper.Instance.GetDPIValue(350), DPIHelper.Instance.GetDPIValue(265));
            frm.InitParamFrmSetting(categoryName, indicatorDesc);
            frm.SetLable();
            frm.ShowDialog();
        }

        delegate void ShowDesHandler(string categoryName, string indicatorDesc);

        static void SetFoucs()
        {            
            if (pCon != null) pCon.Focus();
        }

        /// <summary>
        /// 显示文本样式的提示
        /// </summary>
        /// <param name="indicatorDesc"></param>
        public static void ShowDes(string categoryName, string indicatorDesc)
        {
            // Blocks the caller until the modal form is closed, since Invoke waits for
            // ShowDesDelegate to return.
            pCon.Invoke(new ShowDesHandler(ShowDesDelegate), categoryName, indicatorDesc);
        }
        /// <summary>
        /// 设置完成状态
        /// </summary>
        /// <param name="isComlated"></param>
        public static void SetComplateStatus(string isComlated)
        {
            // Only the exact string "0" marks the page as not complete; null, empty or any other
            // text sets true.
            isComplate = isComlated != "0"; 
        }


        delegate DialogResult ShowMessageBoxTypeHandler(string cation, string message, ButtonType bType);



        /// <summary>
        /// 处理web端传来js确认事件
        /// </summary>
        /// <param name="cation"></param>
        /// <param name="message"></param>
        /// <param name="bType"></param>
        /// <returns></returns>
        public static DialogResult MessageShowJsTip(string cation, string message, ButtonType bType)
        {
            // Invoke returns the boxed DialogResult from ShowMessageBoxType; a null return is
            // treated as Cancel so the cast below never unboxes null.
            Object retobj = pCon.Invoke(new ShowMessageBoxTypeHandler(ShowMessageBoxType), cation, message, bType);
            if (retobj == null) return DialogResult.Cancel;
            return (DialogResult)retobj;
        }

        static DialogResult ShowMessageBoxType(string cation, string message, ButtonType bType)
        {
            return MessageHelper.MessageShow(cation, message, bType);
        }
        /// <summary>
        /// 回测参数
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static string GetBackParamter(string guid)
        {
            return backParamter;
        }

        /// <summary>
        /// Builds the back-test command for the page identified by guid. The result is the GB2312
        /// URL encoding of a comma-joined sequence of title, Filter, Body1, Body2, Tail,
        /// FunTypeCode, Optionalstock, plate and DeletStock parts, most of them encoded on their
        /// own first. It returns "0002" unencoded when validation stops the run, an empty string
        /// when the guid is unknown or its container is null, and whatever sb holds when an
        /// exception is caught.
        /// </summary>
        public static string GetFilterExpress(string guid)
        {
            // sb collects the command that is returned; sbAll collects a readable unencoded copy
            // for the log, with the token masked.
            StringBuilder sb = new StringBuilder();
            StringBuilder sbAll = new StringBuilder(); 
            try
            {
                Global.LogUtility.LogTableMessage("数据中心关键点：-------4----GetExpress---- ");
                EmHost.PublicInterfaceForModel.UrlUpLoad("条件选股-回测分析", Authentication.UserID);
                if (!string.IsNullOrEmpty(guid) && TableContainerDict != null && TableContainerDict.ContainsKey(guid))
                {
                    BrowserTableContainer table = TableContainerDict[guid];
                    if (table == null)
                        return sb.ToString();
                    // Header lines joined with CRLF: a fixed secuCode line, the user id and the
                    // token. The whole block becomes the title part.
                    string title = "$-filter" + "\r\n" +
                    "$secuCode=XX" + "\r\n" +
                    "$UniqueID=" + Authentication.UserID + "\r\n" +
                    "$UToken=" + Authentication.UToken;
                    
                    // Masked before it goes into sbAll so the token never reaches the log text;
                    // the real token stays in the title sent through sb.
                    sbAll.AppendLine("title=" + title.Replace("$UToken=" + Authentication.UToken, "$UToken=***"));

                    // Each part is URL-encoded with GB2312 before being added, so commas and CRLF
                    // inside a part become escape sequences and cannot collide with the comma
                    // separators between parts.
                    title = "title=" + System.Web.HttpUtility.UrlEncode(title, Encoding.GetEncoding("GB2312"));
                    sb.Append(title);

                    Dictionary<string, StockFilter> retDictFilter = new Dictionary<string, StockFilter>();
                    if (GetFilter != null)
                    {
                        // A subscriber is called when its target is not a BackAnalysisContainer
                        // (static handlers with a null target included) or when its container
                        // shares this table's FilterHelper. When several qualify, the last one's
                        // result wins, because each call replaces retDictFilter.
                        foreach (GetFilterHandler getFilter in GetFilter.GetInvocationList())
                            if (!(getFilter.Target is BackAnalysisContainer) || ((BackAnalysisContainer)getFilter.Target).FilterHelper == table.FilterHelper) retDictFilter = getFilter();
                    }

                    // With no filters the user is asked to go to the condition pages; OK switches
                    // the table to its current page, and either answer ends the run with "0002".
                    if (retDictFilter.Count == 0)
                    {
                        if (MessageShowJsTip("提示", "选股策略为空，请先在筛选条件和指标排名页面中设置选股条件再做回测分析。", ButtonType.OKANDCANCEL) == DialogResult.OK)
                        {
                            table.SetCurrentPage();
                        }
                        return "0002";
                    }
                    
                    List<string> colNoList = new List<string>();
                    List<int> colNoIntList = new List<int>();
                    List<string> noFilterColNoList = new List<string>();                   

                    //条件选股中有指标不能回测时：
                    foreach (Analysis.Table.CyviRa col in table.Table.ColumnList)
                    {
                        // Frozen columns and ranking columns (tagged RaRdExpress) never take part
                        // in the filter; the ranking columns are handled later from
                        // RankFilterInfo.
                        if (col.Frozen || col.Tag is RaRdExpress)
                        {
                            noFilterColNoList.Add(col.Header);
                            continue;
                        }
                        // Column number 12 becomes "#12", the same key form used by the filter
                        // dictionary and by the "$#" definition lines.
                        string colNo = "#" + col.ColumnNumber.ToString();

                        if (!retDictFilter.ContainsKey(colNo))
                        {                            
                            continue;
                        }
                        colNoList.Add(colNo);
                        colNoIntList.Add(col.ColumnNumber);
                    }

                    // Only indicators on filtered columns are checked. For a custom indicator its
                    // child indicators are checked first, then the indicator's own category code
                    // and trace-back type; the first match shows a message and ends the run with
                    // "0002".
                    foreach (int colno in table.IndicatorColNoDict.Keys)
                    {
                        if (!colNoIntList.Contains(colno)) continue;
                        IndicatorEntity indicator = table.IndicatorColNoDict[colno];
                        if (indicator.CustomIndicator != null && indicator.CustomIndicator.IndicatorList != null)
                        {
                            foreach (IndicatorEntity indInfo in indicator.CustomIndicator.IndicatorList)
                            {
                                if (indInfo.CategoryCode.StartsWith("106006"))
                                {
                                    MessageShowJs("提示", "选股条件中包含实时行情指标，回测分析目前只支持沪深股票指标，请重新设置选股范围及条件。");
                                    table.SetCurrentPage();
                                    return "0002";
                                }
                                if (indInfo.CategoryCode.StartsWith("101002"))
                                {
                                    MessageShowJs("提示", "选股条件中包含港美股指标，回测分析目前只支持沪深股票指标，请重新设置选股范围及条件。");
                                    table.SetCurrentPage();
                                    return "0002";
                                }
                                // Unlike the category-code checks, this rejection shows the
                                // message without calling SetCurrentPage.
                                if (indInfo.TraceBackType == "0002")
                                {
                                    MessageShowJs("提示", "【" + indInfo.CategoryName + "】指标为不可回测指标，在历史时间选股时不能准确回溯到当时的指标值，请使用可回测指标选股。");
                                    return "0002";
                                }
                            }
                        }
                        if (indicator.CategoryCode.StartsWith("101002"))
                        {
                            MessageShowJs("提示", "选股条件中包含港美股指标，回测分析目前只支持沪深股票指标，请重新设置选股范围及条件。");
                            table.SetCurrentPage();
                            return "0002";
                        }
                        if (indicator.CategoryCode.StartsWith("106006"))
                        {
                            MessageShowJs("提示", "选股条件中包含实时行情指标，回测分析目前只支持沪深股票指标，请重新设置选股范围及条件。");
                            table.SetCurrentPage();
                            return "0002";
                        }
                        if (indicator.TraceBackType == "0002")
                        {
                            MessageShowJs("提示", "【" + indicator.CategoryName + "】指标为不可回测指标，在历史时间选股时不能准确回溯到当时的指标值，请使用可回测指标选股。");
                            return "0002";
                        }
                    }

                    // GetExpress also appends to colNoList every column named in the expression,
                    // compared columns included, so it has to run before the definition loop below
                    // or those columns would get no "$#" line.
                    string filter = "$filterExpression=" + GetExpress(table.FilterHelper.ValidExpress, colNoList, table) + "\r\n";
                    string filterUrlFormat = ",Filter=" + System.Web.HttpUtility.UrlEncode(filter, Encoding.GetEncoding("GB2312"));
                    sb.Append(filterUrlFormat);

                    sbAll.AppendLine(",Filter=" + filter);

                    StringBuilder sbBody1 = new StringBuilder();
                    StringBuilder sbBody = new StringBuilder();
                    string sbIndCode = "";

                    //添加指标
                    Dictionary<string, IndicatorEntity> addIndicatorList = new Dictionary<string, IndicatorEntity>();

                    List<string> addColNoList = new List<string>();
                    // Entries are "#n" strings; the number is parsed back to look up the
                    // indicator, and a column with no IndicatorColNoDict entry gets no definition
                    // line. A false from Command means a dated parameter was already reported, so
                    // the run stops.
                    foreach (string colNo in colNoList)
                    {
                        int colnoInt;
                        if (int.TryParse(colNo.Replace("#", ""), out colnoInt))
                        {
                            if (table.IndicatorColNoDict.ContainsKey(colnoInt))
                            {
                                IndicatorEntity indicator = table.IndicatorColNoDict[colnoInt];
                                bool isSucceed = Command(indicator, colNo, addColNoList, ref addIndicatorList, ref sbBody1, ref sbBody, ref sbIndCode, guid);
                                if (!isSucceed) return "0002";
                            }
                        }
                    }

                    string sortBy = "";
                    StringBuilder rankByExpressBuilder = new StringBuilder();
                    // Each ranking expression has its "#n" references bracketed and every column
                    // it uses defined once through Command. The expressions are joined with "=>"
                    // in list order, so "#3+#5" followed by "#7" gives sortBy "[#3]+[#5]=>[#7]".
                    if (table.RankFilterInfo != null && table.RankFilterInfo.RaRdList != null && table.RankFilterInfo.RaRdList.Count > 0)
                    {
                        foreach (RaRdExpress raRdExpress in table.RankFilterInfo.RaRdList)
                        {
                            string colNoExpress = raRdExpress.ColumnNoExpress;
                            foreach (int colNoKey in raRdExpress.ColNoIndDict.Keys)
                            {
                                string colNo = "#" + colNoKey.ToString();
                                // A number followed by further digits, e.g. "#1" inside "#12",
                                // is left alone.
                                if (colNoExpress.Contains(colNo)) colNoExpress = Regex.Replace(colNoExpress, Regex.Escape(colNo) + @"(?!\d)", "[" + colNo + "]");
                                if (addColNoList.Contains(colNo)) continue;
                                // The indexer throws for a column missing from IndicatorColNoDict;
                                // the outer catch then logs it and returns the partial sb.
                                IndicatorEntity indicator = table.IndicatorColNoDict[colNoKey];
                                bool isSucceed = Command(indicator, colNo, addColNoList, ref addIndicatorList, ref sbBody1, ref sbBody, ref sbIndCode, guid);
                                if (!isSucceed) return "0002";
                            }
                            rankByExpressBuilder.AppendLine("$#"+Guid.NewGuid().ToString()+"=" + colNoExpress);
                            if (!string.IsNullOrEmpty(sortBy)) sortBy += "=>";
                            sortBy += colNoExpress;
                        }
                    }

                    // Defines indicators that other indicators use as parameters, keyed by "#"
                    // plus the reference's OutId, giving lines such as "$##7=ind(...)". Unlike
                    // Command, the body choice here uses the entity's TraceBackType without the
                    // traceCodeTypeDict fallback.
                    foreach (string colNo in addIndicatorList.Keys)
                    {
                        IndicatorEntity indInfo = addIndicatorList[colNo];
                        Dictionary<string, IndicatorEntity> addTmpIndicatorList = new Dictionary<string, IndicatorEntity>(); //指标列表(组合指标使用)
                        List<ParamterObject> paramDateTimeError = new List<ParamterObject>();
                        string tmpParmStr = "$#" + colNo + "=" + IndicatorParam(indInfo, ref addTmpIndicatorList, ref paramDateTimeError);
                        //paramDateTimeError 存在两个日期参数时 只弹出一次
                        if (ShowDateTimeMsg(indInfo.CategoryName, paramDateTimeError, guid))
                            return "0002";

                        if (IsReportIndicator(indInfo.TraceBackType))
                            sbBody1.AppendLine(tmpParmStr);
                        else
                            sbBody.AppendLine(tmpParmStr);

                        // FunTypeCode lists code and trace-back type for each defined indicator,
                        // separated by "|"; codes A with 0101 and B with an empty type give
                        // "A-0101|B-".
                        if (!string.IsNullOrEmpty(sbIndCode)) sbIndCode = sbIndCode + "|";
                        sbIndCode = sbIndCode + indInfo.IndicatorCode + "-" + indInfo.TraceBackType;
                    }

                    // Body1 is built from sbBody, which holds the non-report definitions and the
                    // custom expressions, and Body2 from sbBody1, which holds the report-type
                    // definitions chosen by IsReportIndicator.
                    string sbBody1StrFormat = HttpUtility.UrlEncode(sbBody.ToString(), Encoding.GetEncoding("GB2312"));
                    sb.Append(",Body1=" + sbBody1StrFormat);
                    sbAll.AppendLine(",Body1=" + sbBody?.ToString());
                    string sbBodyStrFormat = HttpUtility.UrlEncode(sbBody1.ToString(), Encoding.GetEncoding("GB2312"));
                    sb.Append(",Body2=" + sbBodyStrFormat);
                    sbAll.AppendLine(",Body2=" + sbBody1.ToString());
                    // With the ranking example above the tail reads "$orderby=[#3]+[#5]=>[#7]"
                    // plus CRLF; with no ranking it is "$orderby=" plus CRLF.
                    sortBy = "$orderby=" + sortBy + "\r\n";
                    sbAll.Append(",Tail=" + sortBy);
                    sortBy = System.Web.HttpUtility.UrlEncode(sortBy, Encoding.GetEncoding("GB2312"));
                    string sortUrlFormat = "," + "Tail=" + sortBy;
                    sb.Append(sortUrlFormat);

                    string sbIndCodeFormat = ",FunTypeCode=" + HttpUtility.UrlEncode(sbIndCode, Encoding.GetEncoding("GB2312"));
                    sb.Append(sbIndCodeFormat);

                    //代码
                    string plateStr = "";
                    string stockCodeStr = "";
                    List<string> bIds = new List<string>();
                    List<string> bizIds = new List<string>();
                    // Splits the selected categories three ways: keys of CombinaAndTypeDict go to
                    // bizIds, codes ending .D, .U or .C go to bIds, and the rest are turned into
                    // block publish codes listed in plate with a "B_" prefix. The two id lists are
                    // expanded into stock codes afterwards.
                    foreach (string bizId in table.PCategoryCodeList)
                    {
                        if (table.CombinaAndTypeDict.ContainsKey(bizId))
                        {
                            if (!bizIds.Contains(bizId)) bizIds.Add(bizId);
                            continue;
                        }
                        {
                            if (bizId.EndsWith(".D") || bizId.EndsWith(".U") || bizId.EndsWith(".C"))
                            {
                                if (!bIds.Contains(bizId)) bIds.Add(bizId);
                            }
                            else
                            {
                                string bId = CalveTor.Data.DataCore.DataCore.CreateInstance().GetBlockPublishCodeByInnerCode(bizId);
                                if (plateStr.Contains(bId))
                                {
                                    continue;
                                }
                                if (!string.IsNullOrEmpty(plateStr)) plateStr += ",";
                                plateStr += "B_" + bId;
                            }
                        }
                    }

                    // Codes from the combination lookup come first, then those from bIds, then
                    // manually added ones. Each is appended only if the comma list does not
                    // already contain it, and a null list from a lookup adds nothing.
                    if (bizIds.Count > 0)
                    {
                        List<string> list = CalveTor.Data.DataCore.DataCore.CreateInstance().GetCombineStockCodeList(bizIds);
                        if (list != null)
                        {
                            list.ForEach(t => {
                                if (!stockCodeStr.Contains(t))
                                {
                                    if (!string.IsNullOrEmpty(stockCodeStr))
                                    {
                                        stockCodeStr += ",";
                                    }

                                    stockCodeStr += t;
                                }
                            });
                        }
                            
                    }
                    if (bIds.Count > 0)
                    {
                        List<string> list = CalveTor.Data.DataCore.DataCore.CreateInstance().GetSelfStockCodeList(bIds);
                        if (list != null)
                        {
                            list.ForEach(t => {
                                if (!stockCodeStr.Contains(t))
                                {
                                    if (!string.IsNullOrEmpty(stockCodeStr))
                                    {
                                        stockCodeStr += ",";
                                    }

                                    stockCodeStr += t;
                                }
                            });
                        }
                    }
                    
                    //添加
                    foreach (string c in table.AddStockCodeDict.Keys)
                    {
                        if (stockCodeStr.Contains(c)) continue;
                        if (!string.IsNullOrEmpty(stockCodeStr)) stockCodeStr += ",";
                        stockCodeStr += c;
                    }

                    // These three parts are added raw with AppendLine, not encoded on their own,
                    // so each ends with CRLF; they are encoded only by the final pass over sb.
                    var optStockFormat = ",Optionalstock=" + stockCodeStr;
                    sb.AppendLine(optStockFormat);
                    var placeFormat = ",plate=" + plateStr;
                    sb.AppendLine(placeFormat);

                    //排除
                    sbAll.AppendLine(",FunTypeCode=" + sbIndCode);
                    sbAll.AppendLine(optStockFormat);
                    sbAll.AppendLine(placeFormat);
                     
                    // A null DelStockCodeList gives an empty DeletStock part.
                    string deleteStockStr = table.DelStockCodeList == null ? "" : string.Join(",", table.DelStockCodeList.ToArray());
                    var deleteFormat = ",DeletStock=" + deleteStockStr;
                    sb.AppendLine(deleteFormat);

                    sbAll.AppendLine(deleteFormat);
                    Global.LogUtility.LogTableMessage("数据中心：回测分析筛选命令11："+  sbAll);

                    // The whole of sb, the already encoded parts included, is encoded once more,
                    // so those parts arrive encoded twice and the three raw parts once.
                    string result = System.Web.HttpUtility.UrlEncode(sb.ToString(), Encoding.GetEncoding("GB2312"));
                    Global.LogUtility.LogTableMessage("数据中心：回测分析筛选命令长度：" + result.Length);
                    return result;
                }

            }
            catch (Exception ex)
            {
                // On any exception the run ends with the text built so far, unencoded, rather than
                // with "0002".
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
                return sb.ToString();
            }
            // Reached when the guid is empty, unknown or TableContainerDict is null; sb is still
            // empty then.
            return sb.ToString();
        }


        //addColNoList 已添加的指标colno
        //addIndicatorList 添加的指标列表
        static bool Command(IndicatorEntity indicator, string colNo, List<string> addColNoList, ref Dictionary<string, IndicatorEntity> refIndList, ref StringBuilder sbBody1, ref StringBuilder sbBody, ref string sbIndCode, string guid)
        {
            // Writes the "$#" definition line for one column into sbBody or sbBody1 and its entry
            // into sbIndCode, and merges referenced indicators into refIndList for the caller to
            // define later. A custom indicator writes its rewritten expression and then handles
            // its children, recursing for nested custom ones. addColNoList makes each column
            // define only once across all calls. Returns false when a dated parameter was
            // reported.
            List<ParamterObject> paramDateTimeError = new List<ParamterObject>(4);
            if (indicator.CustomIndicator == null)
            {
                // The column is marked before its line is built, so a repeat call, such as one for
                // a column reached from both the filter and a ranking expression, returns true
                // without writing a second line.
                if (addColNoList.Contains(colNo)) return true;
                addColNoList.Add(colNo);
                Dictionary<string, IndicatorEntity> addTmpIndicatorList = new Dictionary<string, IndicatorEntity>(); //指标列表(组合指标使用)
                // For colNo "#3" the line reads "$##3=ind('code@...',...)".
                string tmpParmStr = "$#" + colNo + "=" + IndicatorParam(indicator, ref addTmpIndicatorList, ref paramDateTimeError);                

                // ShowDateTimeMsg has already told the user, so false here only tells the caller
                // to return "0002".
                if (ShowDateTimeMsg(indicator.CategoryName, paramDateTimeError, guid)) return false;

                string indTraceBackType = indicator.TraceBackType;
                // An empty trace-back type on the entity falls back to the shared
                // traceCodeTypeDict by indicator code, and the resolved value decides both the
                // body and the FunTypeCode entry.
                if(string.IsNullOrEmpty(indTraceBackType) && CalveTor.Data.DataCore.DataCore.CreateInstance().traceCodeTypeDict.ContainsKey(indicator.IndicatorCode)) indTraceBackType = CalveTor.Data.DataCore.DataCore.CreateInstance().traceCodeTypeDict[indicator.IndicatorCode];
                if (IsReportIndicator(indTraceBackType))
                    sbBody1.AppendLine(tmpParmStr);
                else
                    sbBody.AppendLine(tmpParmStr);

                foreach (string addIndKey in addTmpIndicatorList.Keys)
                {
                    refIndList[addIndKey] = addTmpIndicatorList[addIndKey];
                }

                if (!string.IsNullOrEmpty(sbIndCode)) sbIndCode = sbIndCode + "|";
                sbIndCode = sbIndCode + indicator.IndicatorCode + "-" + indTraceBackType;
            }
            else
            {
                if (addColNoList.Contains(colNo)) return true;
                addColNoList.Add(colNo);
                // Rewrites the stored formula: braces become brackets, AND and OR become lower
                // case, and log becomes LOG10, so "log(x) AND y" turns into "LOG10(x) and y".
                string expression = indicator.CustomIndicator.DefaultValue.Replace("{", "[").Replace("}", "]").Replace("AND", "and").Replace("OR", "or").Replace("log","LOG");//替换花括号
                if (expression.Contains("LOG"))
                {
                   expression = expression.Replace("LOG", "LOG10");
                }

                // Each "#"-prefixed entry of IndicatorNoList is wrapped in brackets wherever it
                // occurs in the expression.
                foreach (string colNO in indicator.CustomIndicator.IndicatorNoList)
                {
                    if (colNO.StartsWith("#")) expression = expression.Replace(colNO, "[" + colNO + "]");
                }
                string tmpParmStr = "$#" + colNo + "=" + expression;
                // A custom expression always goes to sbBody, whatever the trace-back types of its
                // children.
                sbBody.AppendLine(tmpParmStr);
                foreach (IndicatorEntity addInd in indicator.CustomIndicator.IndicatorList)
                {
                    // The child's NO with braces stripped becomes its column key; its definition
                    // line follows the same pattern as a plain indicator's.
                    string indColNo = addInd.NO.Replace("{", "").Replace("}", "");
                    if (addInd.CustomIndicator != null)
                    {
                        // Nested custom indicators recurse with the same shared lists, so their
                        // children are also defined only once.
                        Command(addInd, indColNo, addColNoList, ref refIndList, ref sbBody1, ref sbBody, ref sbIndCode, guid);
                    }
                    else
                    {
                        Dictionary<string, IndicatorEntity> addTmpIndicatorList = new Dictionary<string, IndicatorEntity>(); //指标列表(组合指标使用)
                        tmpParmStr = "$#" + indColNo + "=" + IndicatorParam(addInd, ref addTmpIndicatorList, ref paramDateTimeError);
                        
                        // The message names the custom indicator, not the child whose parameter
                        // holds the date.
                        if (ShowDateTimeMsg(indicator.CategoryName, paramDateTimeError, guid)) return false;

                        string indTraceBackType = addInd.TraceBackType;
                        if (string.IsNullOrEmpty(indTraceBackType) && CalveTor.Data.DataCore.DataCore.CreateInstance().traceCodeTypeDict.ContainsKey(addInd.IndicatorCode)) indTraceBackType = CalveTor.Data.DataCore.DataCore.CreateInstance().traceCodeTypeDict[addInd.IndicatorCode];
                        if (IsReportIndicator(indTraceBackType))
                            sbBody1.AppendLine(tmpParmStr);
                        else
                            sbBody.AppendLine(tmpParmStr);

                        foreach (string addIndKey in addTmpIndicatorList.Keys)
                        {
                            refIndList[addIndKey] = addTmpIndicatorList[addIndKey];
                        }

                        if (!string.IsNullOrEmpty(sbIndCode)) sbIndCode = sbIndCode + "|";
                        sbIndCode = sbIndCode + addInd.IndicatorCode + "-" + indTraceBackType;
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// 显示日期型提示说明
        /// </summary>
        /// <param name="indName">指标名</param>
        /// <param name="paramDateTimeError">日期型参数</param>
        static bool ShowDateTimeMsg(string indName,List<ParamterObject> paramDateTimeError,string guid)
        {
            // Returns true, meaning stop, when any dated parameter was collected; only the first
            // one is named in the message. The table is switched to its current page when the guid
            // is still registered.
            if (paramDateTimeError == null || paramDateTimeError.Count == 0) return false;
            string msg = "指标【" + indName + "】的参数【" + paramDateTimeError[0].Name +
                                "】为具体的日期，不适合用于历史回测，请将具体日期修改为相对日期。";
            MessageShowJs("提示", msg);
            if (TableContainerDict == null || !TableContainerDict.ContainsKey(guid)) return true;
                TableContainerDict[guid].SetCurrentPage();
            return true;
        }

        /// <summary>
        /// 是否是年报指标
        /// </summary>
        /// <param name="traceBackType"></param>
        /// <returns></returns>
        static bool IsReportIndicator(string traceBackType)
        {
            // True only for trace-back types 0101 through 0113; null, empty and every other value
            // count as non-report.
            bool isReport = false;
            switch (traceBackType)
            {
                case "0101":
                case "0102":
                case "0103":
                case "0104":
                case "0105":
                case "0106":
                case "0107":
                case "0108":
                case "0109":
                case "0110":
                case "0111":
                case "0112":
                case "0113":
                    isReport = true;
                    break;
            }
            return isReport;
        }
        /// <summary>
        /// 获取选股命令dsl
        /// </summary>
        /// <returns></returns>
        static string GetExpress(string express, List<string> colNoList, BrowserTableContainer tableContainer)
        {

            // An empty expression yields an empty string, not "()".
            if (string.IsNullOrEmpty(express)) return "";

            List<Mark> markList = tableContainer.FilterHelper.GetMarkList(express);

            // OpreateExpress may re-tokenize the expression with "#n" column names before the loop
            // below converts each token.
            markList = OpreateExpress(markList, express, tableContainer);

            string retStr = "";
            for (int i = 0; i < markList.Count; i++)
            {
                // The try is per token: a token that throws, such as one whose column is missing
                // from IndicatorColNoDict, is logged and skipped while the rest of the expression
                // still builds.
                try
                {
                    Mark mark = markList[i];
                    if (mark.Type() == MarkType.ALGEBRA)
                    {
                        // Every column token is recorded in colNoList even when it has no filter;
                        // such a token adds nothing to retStr.
                        string colno = mark.Value();
                        if (!colNoList.Contains(colno)) colNoList.Add(colno);
                        int intColno = 0; int.TryParse(colno.Replace("#", ""), out intColno);
                        if (tableContainer.FilterHelper.DictFilter.ContainsKey(colno))
                        {
                            if (!string.IsNullOrEmpty(retStr)) retStr += " ";
                            StockFilter filter = tableContainer.FilterHelper.DictFilter[colno];
                            // A range filter becomes "([#3]>=5 and [#3]<=10)" for start 5 and end
                            // 10; on date columns the bounds are normalised first.
                            if (filter.IsBetween)
                            {
                                if (tableContainer.IndicatorColNoDict.ContainsKey(intColno))
                                {
                                    if (FunctionHelper.IsDateTime(tableContainer.IndicatorColNoDict[intColno]))
                                    {
                                        string startDate = filter.StartValue.Replace("'", "");
                                        string endDate = filter.EndValue.Replace("'", "");
                                        DateTime oDate = DateTime.Now;
                                        DateTime oendDate = DateTime.Now;
                                        // Quotes are stripped and each bound is parsed in any of
                                        // the listed formats, then written as #yyyy-MM-dd#; a
                                        // bound that does not parse is used as it is, without its
                                        // quotes.
                                        if (DateTime.TryParseExact(startDate, new string[] { "yyyy", "yyyyM", "yyyyMM", "yyyyMMdd", "yyyy-MM-dd", "yyyy/MM/dd", "yyyy/M/d" }, null, System.Globalization.DateTimeStyles.None, out oDate))
                                        {
                                            startDate = "#" + oDate.ToString("yyyy-MM-dd") + "#";
                                        }
                                        if (DateTime.TryParseExact(endDate, new string[] { "yyyy", "yyyyM", "yyyyMM", "yyyyMMdd", "yyyy-MM-dd", "yyyy/MM/dd", "yyyy/M/d" }, null, System.Globalization.DateTimeStyles.None, out oendDate))
                                        {
                                            endDate = "#" + oendDate.ToString("yyyy-MM-dd") + "#";
                                        }
                                        retStr = retStr + "([" + colno + "]>=" + startDate + " and [" + colno + "]<=" + endDate + ")";
                                    }
                                    else
                                    {
                                        retStr = retStr + "([" + colno + "]>=" + filter.StartValue + " and [" + colno + "]<=" + filter.EndValue + ")";
                                    }
                                }
                                else retStr = retStr + "([" + colno + "]>=" + filter.StartValue + " and [" + colno + "]<=" + filter.EndValue + ")";
                            }
                            else if (filter.IsTop)
                            {
                                // Top filters read "tops([#3],20)" for TopNum 20; bottom filters
                                // use bottoms with the same TopNum field.
                                retStr = retStr + "tops([" + colno + "]," + filter.TopNum + ")";
                            }
                            else if (filter.IsBottom)
                            {
                                retStr = retStr + "bottoms([" + colno + "]," + filter.TopNum + ")";
                            }
                            else if (filter.IsCompareIndicator)
                            {
                                // Comparing with another column, for example ComColNo 5 and
                                // operation ">", gives "([#3]>[#5])"; the second column joins
                                // colNoList so it is defined as well.
                                string comColNo = "#" + filter.ComColNo;
                                if (!colNoList.Contains(comColNo)) colNoList.Add(comColNo);
                                retStr = retStr + "([" + colno + "]" + filter.CompareIndicatorOperation.ToLower() + "[" + comColNo + "])";
                            }
                            else if (filter.OperationValue == double.MinValue.ToString()
                                || filter.OperationValue == double.MaxValue.ToString()
                                || filter.OperationValue == "--"
                                || filter.OperationValue == null && !string.IsNullOrEmpty(filter.Operation)
                                || filter.OperationValue == "'" + DateTime.MinValue.ToString("yyyy-MM-dd") + "'"
                                || filter.OperationValue == "'" + DateTime.MaxValue.ToString("yyyy-MM-dd") + "'")
                            {
                                // An operation value equal to the text of double min or max, "--",
                                // a quoted min or max date, or null with an operator set means a
                                // null test: "=" gives "IsNull([#3]) " and "<>" gives
                                // "IsNotNull([#3]) "; any other operator adds nothing.
                                if (filter.Operation == "=") retStr = retStr + "IsNull([" + colno + "]) ";
                                if (filter.Operation == "<>") retStr = retStr + "IsNotNull([" + colno + "]) ";
                            }
                            else if (filter.Operation == "包含" || filter.Operation == "不包含")
                            {
                                // Contain filters go to OperContain, with "包含" meaning contain and
                                // "不包含" meaning not contain.
                                retStr += OperContain(filter.Operation == "包含", colno, filter.OperationValue);
                            }
                            else
                            {
                                // Plain comparisons: a date column gets the value parsed to
                                // #yyyy-MM-dd#, a numeric column keeps it as is, and any other
                                // column gets it wrapped in single quotes, so abc with "=" gives
                                // "([#3]='abc')".
                                string operationValue = filter.OperationValue;
                                string oper = filter.Operation;
                                if (!string.IsNullOrEmpty(operationValue) && tableContainer.IndicatorColNoDict.ContainsKey(intColno))
                                {
                                    DateTime oDate = DateTime.Now;
                                    string operationDate = operationValue.Replace("'", "");
                                    if (FunctionHelper.IsDateTime(tableContainer.IndicatorColNoDict[intColno]))
                                    {
                                        if (DateTime.TryParseExact(operationDate, new string[] { "yyyy", "yyyyM", "yyyyMM", "yyyyMMdd", "yyyy-MM-dd", "yyyy/MM/dd", "yyyy/M/d" }, null, System.Globalization.DateTimeStyles.None, out oDate))
                                        {
                                            operationValue = "#" + oDate.ToString("yyyy-MM-dd") + "#";
                                        }
                                    }
                                    else
                                    {
                                        if (FunctionHelper.IsDouble(tableContainer.IndicatorColNoDict[intColno]))
                                        {
                                        }
                                        else
                                        {
                                            if (!operationValue.EndsWith("'")) operationValue = operationValue + "'";
                                            if (!operationValue.StartsWith("'")) operationValue = "'" + operationValue;
                                        }
                                    }
                                }
                                // Without both operator and value only the bracketed column is
                                // written, and the following operator and literal tokens complete
                                // the comparison.
                                if (!string.IsNullOrEmpty(oper) && !string.IsNullOrEmpty(operationValue)) retStr = retStr + "([" + colno + "]" + oper + operationValue + ")";
                                else retStr = retStr + "[" + colno + "]";
                            }
                        }
                    }
                    else
                    {
                        // Non-column tokens are separated from earlier text by one space; the
                        // trimming steps below rely on that space.
                        if (!string.IsNullOrEmpty(retStr)) retStr += " ";
                        if (mark.Type() == MarkType.NULLVALUE)
                        {
                            if (i > 0)
                            {
                                Mark lastMark = markList[i - 1];
                                // A null literal after a column and "=" or "<>" rewrites what was
                                // written. With "[#3]" from the column token and " =" from the
                                // operator, retStr is "[#3] = "; trimming gives "[#3] =", cutting
                                // those 6 characters leaves "", and "IsNull([#3])" is appended.
                                if (i > 1 && markList[i - 1].Type() == MarkType.OPER && markList[i - 2].Type() == MarkType.ALGEBRA)
                                {
                                    string algeMIdeName = markList[i - 2].Value();
                                    if (lastMark.Value() == "=")
                                    {
                                        string replaceStr = "[" + algeMIdeName + "] =";
                                        string tmpStr = retStr.Trim();
                                        retStr = tmpStr.Substring(0, tmpStr.Length - replaceStr.Length);
                                        retStr = retStr + "IsNull([" + algeMIdeName + "])";
                                    }
                                    if (lastMark.Value() == "<>")
                                    {
                                        string replaceStr = "[" + algeMIdeName + "] <>";
                                        string tmpStr = retStr.Trim();
                                        retStr = tmpStr.Substring(0, tmpStr.Length - replaceStr.Length);
                                        retStr = retStr + "IsNotNull([" + algeMIdeName + "])";
                                    }
                                }
                            }
                        }
                        else if(mark.Type() == MarkType.OPER)
                        {
                            string operstr = mark.Value();
                            // For CONTAIN or NOTCONTAIN the trailing "[#3]" written for the
                            // preceding column is cut, and the next token, or the one inside an
                            // opening bracket, is passed to OperContain as the value.
                            if(operstr == "CONTAIN" || operstr == "NOTCONTAIN")
                            {
                                if (i > 0)
                                {
                                    bool isContain = operstr == "CONTAIN";
                                    string markvalue = markList[i - 1].Value();
                                    string contains1 = "[" + markvalue + "]";

                                    string tmpStr = retStr.Trim();
                                    retStr = tmpStr.Substring(0, tmpStr.Length - contains1.Length);

                                    // Advancing i consumes the value token so the loop does not
                                    // process it again; a closing bracket right after a bracketed
                                    // value is consumed too.
                                    i++;
                                    string content = markList[i].Value();

                                    bool isbracket = false;
                                    if (content == "(" || content == "（")
                                    {
                                        i++;
                                        content = markList[i].Value();
                                        isbracket = true;
                                    }
                                    retStr += OperContain(isContain, markvalue, content);

                                    if(isbracket)
                                    {
                                        string next = markList[i + 1].Value();
                                        if (next == ")" || next == "）")
                                        {
                                            i++;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Any other operator is copied as is after the separating space.
                                retStr += mark.Value();
                            }
                        }
                        else
                        {
                            string markvalue = mark.Value();
                            // A literal right after a column and an operator is formatted by that
                            // column's type: dates as #yyyy-MM-dd#, numbers raw, and other text
                            // quoted when FontHelper.IsContainsCharacters reports true.
                            if (i > 0 && markList[i - 1].Type() == MarkType.OPER)
                            {
                                if (i > 1 && markList[i - 2].Type() == MarkType.ALGEBRA)
                                {
                                    string algeMIdeName = markList[i - 2].Value();                                    
                                    int intColno = 0; int.TryParse(algeMIdeName.Replace("#", ""), out intColno);
                                    DateTime oDate = DateTime.Now;
                                    if (FunctionHelper.IsDateTime(tableContainer.IndicatorColNoDict[intColno]))
                                    {
                                        string operationDate = markvalue.Replace("'", "");
                                        if (DateTime.TryParseExact(operationDate, new string[] { "yyyy", "yyyyM", "yyyyMM", "yyyyMMdd", "yyyy-MM-dd", "yyyy/MM/dd", "yyyy/M/d" }, null, System.Globalization.DateTimeStyles.None, out oDate))
                                        {
                                            retStr = retStr + "#" + oDate.ToString("yyyy-MM-dd") + "#";
                                        }
                                    }
                                    else if (FunctionHelper.IsDouble(tableContainer.IndicatorColNoDict[intColno]))
                                    {
                                        retStr += markvalue;
                                    }
                                    else
                                    {
                                        if (FontHelper.IsContainsCharacters(markvalue)) retStr = retStr + "'" + markvalue + "'";
                                        else retStr += markvalue;
                                    }
                                }
                                else
                                {
                                    // Without a column before the operator the literal's own form
                                    // decides: numbers raw, parseable dates between # signs,
                                    // otherwise the same quoting test.
                                    double t = 0;
                                    DateTime d = DateTime.Now;
                                    if (double.TryParse(markvalue, out t))
                                    {
                                        retStr += markvalue;
                                    }
                                    else if (DateTime.TryParse(markvalue, out d)) retStr = retStr + "#" + markvalue + "#";
                                    else if (FontHelper.IsContainsCharacters(markvalue)) retStr = retStr + "'" + markvalue + "'";
                                    else retStr += markvalue;
                                }
                            }
                            else
                            {
                                // Brackets and literals that do not follow an operator are copied
                                // unchanged.
                                retStr += markvalue;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
                }
            }
            // The whole condition is wrapped in one pair of parentheses.
            return "(" + retStr + ")";
        }

        static private string OperContain(bool isContain, string colNo, string operationValue)
        {
            // Builds a contain test for colNo: "|" means any of, "&" means all of, and a single
            // value is a one-item any. With isContain true, "a|b" gives "CONTAINANY([#3],'a','b')"
            // and "a&b" gives "CONTAINALL([#3],'a','b')".
            string contain = isContain ? "CONTAIN" : "not CONTAIN";
            string retStr = "";
            if (operationValue.Contains("|"))
            {
                // RemoveEmptyEntries drops empty pieces, so "a||b" gives the same two values as
                // "a|b".
                string[] strArry = operationValue.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                string actValueStr = "";
                foreach (string str in strArry)
                {
                    if (!string.IsNullOrEmpty(actValueStr)) actValueStr += ",";
                    actValueStr = actValueStr + "'" + str + "'";
                }
                // With isContain false, "a|b" gives "UnContainAny([#3],'a','b')".
                if (isContain)
                    retStr = contain + "ANY([" + colNo + "]," + actValueStr + ")";
                else
                    retStr = "UnContainAny([" + colNo + "]," + actValueStr + ")";
            }
            else if (operationValue.Contains("&"))
            {
                string[] strArry = operationValue.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);

                string actValueStr = "";
                foreach (string str in strArry)
                {
                    if (!string.IsNullOrEmpty(actValueStr)) actValueStr += ",";
                    actValueStr = actValueStr + "'" + str + "'";
                }
                // With isContain false, "a&b" gives "not CONTAINANY([#3],'a','b')".
                if (isContain)
                    retStr = contain + "ALL([" + colNo + "]," + actValueStr + ")";
                else retStr = contain + "ANY([" + colNo + "]," + actValueStr + ")";
            }
            else
            {
                // A single value such as "a" gives "CONTAINANY([#3],'a')", or "not
                // CONTAINANY([#3],'a')" with isContain false.
                retStr = contain + "ANY([" + colNo + "]," + "'" + operationValue + "'" + ")";
            }
            return retStr;
        }

        //转换成dsl表达式列号进行筛选
        static List<Mark> OpreateExpress(List<Mark> markList, string express, BrowserTableContainer tableContainer)
        {
            // The tokens are kept when at least one column token is a key of DictFilter.
            // Otherwise, including when there is no column token at all, the names stored in
            // DictColNoNo are mapped to their "#n" numbers, the expression is rewritten by
            // FilterToString and tokenized again.
            bool isAllExist = false;
            foreach (Mark mark in markList)
            {
                if (mark.Type() != MarkType.ALGEBRA) continue;
                if (!tableContainer.FilterHelper.DictFilter.ContainsKey(mark.Value()))
                {
                    continue;
                }
                isAllExist = true;
                break;
            }
            if (!isAllExist)
            {
                Dictionary<string, string> expressDic = new Dictionary<string, string>();
                foreach (int intColno in tableContainer.FilterHelper.DictColNoNo.Keys)
                {
                    string colno = "#" + intColno.ToString();
                    string highColno = tableContainer.FilterHelper.DictColNoNo[intColno];
                    // Keyed by the name, so when two columns share a name only the later column
                    // number is kept.
                    expressDic[highColno] = colno;
                }

                FilterExpressUtil filterExpressUtil = new FilterExpressUtil();

                string tmpStr = filterExpressUtil.FilterToString(express, expressDic, null);

                return tableContainer.FilterHelper.GetMarkList(tmpStr);
            }
            return markList;
        }


        /// <summary>
        /// 指标参数
        /// </summary>
        /// <param name="indicator"></param>
        /// <returns></returns>
        static string IndicatorParam(IndicatorEntity indicator, ref Dictionary<string, IndicatorEntity> refIndList,ref List<ParamterObject> paramDateTimeError)
        {
            // Builds "ind('CODE@p1@p2','v1','v2')" from the parameter pairs: each name is appended
            // to the code after "@" and each value becomes an argument. For code X with "N=5" and
            // "type=1" the result is "ind('X@N@type','5','1')"; with no parameters it is
            // "ind('X')".
            string indicatorStr = "ind('" + indicator.IndicatorCode;
            List<string> paramList = GetIndicatorParamsKV(indicator, ref refIndList, ref paramDateTimeError);
            string paramSB = "";
            foreach (string param in paramList)
            {
                // A parameter with an empty value yields an empty kv[1]. A value containing '='
                // is cut at its first '='.
                string[] kv = param.Split(new char[] { '=' });
                indicatorStr += "@" + kv[0];
                if (!string.IsNullOrEmpty(paramSB)) paramSB += ",";
                // Values that are keys in refIndList are column references and go in brackets, so
                // "#7" becomes [#7]; values starting with "[PR" were already bracketed by
                // ResolveObjectParameters and pass as they are; every other value is quoted.
                if (refIndList.ContainsKey(kv[1]))
                {
                    if(kv[1].StartsWith("[PR"))
                        paramSB += kv[1];
                    else
                        paramSB = paramSB + "[" + kv[1] + "]";
                }
                else
                {
                    if (kv[1].StartsWith("[PR"))
                        paramSB += kv[1];
                    else
                        paramSB = paramSB + "'" + kv[1] + "'";
                }
            }
            indicatorStr += "'";
            if (!string.IsNullOrEmpty(paramSB)) indicatorStr = indicatorStr + "," + paramSB;
            indicatorStr += ")";
            return indicatorStr;
        }

        static List<string> GetIndicatorParamsKV(IndicatorEntity indicator, ref Dictionary<string, IndicatorEntity> refIndList, ref List<ParamterObject> paramDateTimeError)
        {
            // Produces "name=value" strings in parameter order after ResolveObjectParameters has
            // normalised the values. An indicator without parameters yields an empty list and
            // leaves paramDateTimeError as the caller passed it.
            List<string> indicatorParam = new List<string>();
            if (indicator.ParameterList == null || indicator.ParameterList.Count == 0)
            {
                return indicatorParam;
            }

            List<ParamterObject> indicatorParameterList = indicator.ParameterList;

            // The out argument replaces the caller's list, so after this call it holds only this
            // indicator's dated parameters.
            ResolveObjectParameters(indicatorParameterList, out paramDateTimeError);
            
            foreach (ParamterObject param in indicatorParameterList)
            {
                if (param.Type.Equals("261")) //除权
                {
                    // Type 261 becomes "divisor=" plus the indicator's unit value; a unit of 0 or
                    // 1 adds no parameter at all.
                    double unit = indicator.UnitValue;
                    if (unit == 1 || unit == 0) continue;
                    indicatorParam.Add("divisor=" + unit);
                    continue;
                }
                if (param.ReferenceParamInfo != null && param.ReferenceParamInfo.Indicator != null)
                {
                    // A parameter that refers to another indicator records that indicator in
                    // refIndList under "#" plus OutId and passes the key as its value, which
                    // IndicatorParam then brackets; the caller later defines the referenced
                    // indicator under the same key.
                    string colNo = "#" + param.ReferenceParamInfo.OutId;
                    refIndList[colNo] = param.ReferenceParamInfo.Indicator;
                    indicatorParam.Add(string.Format("{0}={1}", param.Name.Trim(), colNo));
                }
                else
                {
                    // In this branch Name is null or empty: type 279 (the first parameter of an
                    // interval indicator) sends its type, any other type a FieldName line.
                    if (string.IsNullOrEmpty(param.Name))
                    {
                        if (param.Type != "279") //财报格式
                        {
                            indicatorParam.Add(string.Format("FieldName={0}", param.DefaultValue));
                        }
                        else
                        {
                            string value = param.DefaultValue.ToString();
                            indicatorParam.Add(string.Format("type={0}", value.Substring(value.Length - 1, 1)));
                        }
                    }
                    else
                    {
                        // A "type" parameter keeps an integer value and otherwise sends only its
                        // last character, so "ab3" sends 3; types 115 and 219 are exempt, since
                        // ResolveObjectParameters has already mapped their values.
                        if (param.Name.Trim().Equals("type") && param.Type != "115" && param.Type != "219")
                        {
                            int rint = 0;
                            string pvalue = param.DefaultValue.ToString();
                            if (!int.TryParse(pvalue, out rint))
                            {
                                pvalue = pvalue.Substring(pvalue.Length - 1, 1);
                            }
                            indicatorParam.Add(string.Format("type={0}", pvalue));
                        }
                        else
                            indicatorParam.Add(string.Format("{0}={1}", param.Name.Trim(), param.DefaultValue));
                    }
                }
            }
            return indicatorParam;
        }

        /// <summary>
        /// 对参数进行等级解析
        /// </summary>
        /// <param name="indicatorParameterList"></param>
        /// <param name="paramDateTimeError">时间参数集合</param>
        protected static void ResolveObjectParameters(List<ParamterObject> indicatorParameterList,out List<ParamterObject> paramDateTimeError)
        {
            // Normalises every parameter in place: the DefaultValue, and for some types the Name,
            // of each object in the list is rewritten into the form the command expects.
            // Parameters left holding a specific calendar date are collected in
            // paramDateTimeError, which the callers turn into a rejection. Order matters for types
            // 217 and 444, which pass a value between them through tmpSeleValue.
            paramDateTimeError = new List<ParamterObject>(indicatorParameterList.Count);
            string tmpValue = string.Empty;
            string tmpSeleValue = string.Empty;
            foreach (ParamterObject param in indicatorParameterList)
            {
                // Price-adjust types map the five known labels to 1, 2 or 3 and pass any other
                // value through as text. Types 106, 274 and 275 are also renamed to AdjustFlag,
                // while 219 keeps its name.
                if (param.Type.Equals("106") || param.Type.Equals("219") || param.Type.Equals("274") || param.Type.Equals("275"))
                {
                    switch (param.DefaultValue.ToString())
                    {
                        case "不复权":
                            tmpValue = "1";
                            break;
                        case "前复权":
                            tmpValue = "3";
                            break;
                        case "后复权":
                            tmpValue = "2";
                            break;
                        case "净价":
                            tmpValue = "1";
                            break;
                        case "全价":
                            tmpValue = "2";
                            break;
                        default:
                            tmpValue = param.DefaultValue.ToString();
                            break;
                    }
                    if (!param.Type.Equals("219"))
                    {
                        param.Name = "AdjustFlag";
                    }
                    param.DefaultValue = tmpValue;
                }
                else
                {
                    // Dropdown types store a JSON list; the first entry marked Selected supplies
                    // the value, and a list with none selected leaves the JSON text as the value.
                    if (CreateParameter.IsDropDownSet(param.Type))
                    {
                        List<NameValue> nvList = JSONHelper.DeserializeObject<List<NameValue>>(param.DefaultValue.ToString());
                        if (nvList != null && nvList.Count > 0)
                        {
                            for (int i = 0; i < nvList.Count; i++)
                            {
                                if (nvList[i].Selected)
                                {
                                    param.DefaultValue = nvList[i].Value;
                                    break;
                                }
                            }
                        }
                    }
                }
                switch (param.Type)
                {
                    #region  报告期类型
                    case "119":
                    case "267":
                    case "273":
                        {
                            // Report-period types: values naming GetLatestDay,
                            // GetLastestClosingDate or GetLatestPhase become "[N]", values
                            // starting with NP have NP replaced by ND and are bracketed, and a
                            // parseable date is written as yyyy-MM-dd and flagged as dated.
                            // Anything else is kept.
                            string defaultValue2 = param.DefaultValue.ToString();
                            if (defaultValue2.Contains("EmDataPara"))
                                defaultValue2 = defaultValue2.Replace("EmDataPara", "CalveTor");

                            if (defaultValue2.Contains("GetLatestDay") || defaultValue2.Contains("GetLastestClosingDate") || defaultValue2.Contains("GetLatestPhase"))
                            {
                                param.DefaultValue = "[N]";
                            }
                            else if (defaultValue2.StartsWith("NP", StringComparison.InvariantCultureIgnoreCase))
                            {
                                string tmp = defaultValue2.Replace("NP", "ND");
                                param.DefaultValue = "[" + tmp + "]";
                            }
                            else
                            {
                                DateTime tmp;
                                if (DateTime.TryParse(param.DefaultValue.ToString(), out tmp))
                                {
                                    param.DefaultValue = tmp.ToString("yyyy-MM-dd");
                                    paramDateTimeError.Add(param);
                                }
                            }
                        }
                        continue;
                    #endregion
                    case "133": //期次类型
                        // Rate-basis labels are matched by substring to codes 1 to 7; an unmatched
                        // value is kept.
                        string defStr = param.DefaultValue.ToString();
                        if (defStr.Contains("一年定存")) param.DefaultValue = "1";
                        else if (defStr.Contains("五年定存")) param.DefaultValue = "2";
                        else if (defStr.Contains("银行间市场七日回购")) param.DefaultValue = "3";
                        else if (defStr.Contains("最新发行的一年期")) param.DefaultValue = "4";
                        else if (defStr.Contains("十年期国债收益")) param.DefaultValue = "5";
                        else if (defStr.Contains("五年期国债收益")) param.DefaultValue = "6";
                        else if (defStr.Contains("一年期国债收益")) param.DefaultValue = "7";
                        continue;
                    // The four statement-scope labels map to "1" to "4" by exact match; any other
                    // value is kept.
                    case "115":
                        //调整前后
                        if (param.DefaultValue.ToString().Equals("合并")) { param.DefaultValue = "1"; }
                        else if (param.DefaultValue.ToString().Equals("母公司")) { param.DefaultValue = "2"; }
                        else if (param.DefaultValue.ToString().Equals("合并调整")) { param.DefaultValue = "3"; }
                        else if (param.DefaultValue.ToString().Equals("母公司调整")) { param.DefaultValue = "4"; }
                        continue;
                    case "314":
                        // Sets an int, not a string, for the two labels; IndicatorParam formats
                        // either kind through string.Format.
                        if (param.DefaultValue.Equals("调整前")) { param.DefaultValue = 1; }
                        else if (param.DefaultValue.Equals("调整后")) { param.DefaultValue = 2; }
                        continue;
                    #region  日期类型
                    case "310":
                    case "121":
                    case "101":
                    case "100":
                    case "264":
                    case "102":
                    case "520":
                    case "535":
                    case "544":
                    case "283":
                    case "284":
                    case "285":
                    case "272":
                    case "606":
                        // Date types: relative-date function names found in the value become short
                        // codes, bare for a parameter named StartDate and bracketed otherwise, so
                        // GetLastTradingDate gives "P" or "[P]". A parameter named ReportDate
                        // holding a latest-date name becomes "[RPTN]".
                        bool isStartDate = param.Name == "StartDate";
                        bool isReportDate = param.Name == "ReportDate";
                        string defaultValue = param.DefaultValue.ToString();
                        if (defaultValue.Contains("EmDataPara")) defaultValue = defaultValue.Replace("EmDataPara", "CalveTor");
                        if (defaultValue.Contains("GetLatestDay") || defaultValue.Contains("GetLastestClosingDate") || defaultValue.Contains("GetLatestPhase"))
                        {
                            param.DefaultValue = isStartDate ? "N" : "[N]";
                            if (isReportDate)
                                param.DefaultValue = "[RPTN]";
                        }
                        else if (defaultValue.Contains("GetLastTradingDate"))
                        {//上一个交易日
                            param.DefaultValue = isStartDate ? "P" : "[P]";
                        }
                        else if (defaultValue.Contains("GetListingFirstDate"))
                        {//上市首日
                            param.DefaultValue = "[S]";
                        }
                        else if (defaultValue.Contains("GetThisYearFirstDay") || defaultValue.Contains("GetThisYearStartDate"))
                        {
                            param.DefaultValue = "[YS]";
                        }
                        else if (defaultValue.Contains("GetThisMonthFirstDay") || defaultValue.Contains("GetThisMonthStartDate"))
                        {
                            param.DefaultValue = "[MS]";
                        }
                        else if (defaultValue.Contains("GetTradingDateBeforeClosingDate"))
                        {
                            param.DefaultValue = isStartDate ? "EP" : "[EP]";
                        }
                        else if (defaultValue.Contains("GetOneWeekDateBeforeClosingDate"))
                        {
                            param.DefaultValue = isStartDate ? "E1W" : "[E1W]";
                        }
                        else if (defaultValue.Contains("GetTwoWeekDateBeforeClosingDate"))
                        {
                            param.DefaultValue = isStartDate ? "E2W" : "[E2W]";
                        }
                        else if (defaultValue.Contains("Get52WeekDateBeforeClosingDate"))
                        {
                            param.DefaultValue = isStartDate ? "E52W" : "[E52W]";//一年交易日
                        }
                        else if (defaultValue.Contains("GetOneMonthDateBeforeClosingDate"))
                        {
                            param.DefaultValue = isStartDate ? "E1M" : "[E1M]";
                        }
                        else if (defaultValue.Contains("GetThreeMonthDateBeforeClosingDate"))
                        {
                            param.DefaultValue = isStartDate ? "E3M" : "[E3M]";
                        }
                        else if (defaultValue.Contains("GetSixMonthDateBeforeClosingDate"))
                        {
                            param.DefaultValue = isStartDate ? "E6M" : "[E6M]";
                        }
                        else if (defaultValue.Contains("GetOneYearDateBeforeClosingDate"))
                        {
                            param.DefaultValue = isStartDate ? "E1Y" : "[E1Y]";
                        }
                        else if (defaultValue.Contains("GetTwoYearDateBeforeClosingDate"))
                        {
                            param.DefaultValue = isStartDate ? "E2Y" : "[E2Y]";
                        }
                        else if (defaultValue.Contains("GetThreeYearDateBeforeClosingDate"))
                        {
                            param.DefaultValue = isStartDate ? "E3Y" : "[E3Y]";
                        }
                        else if (defaultValue.Contains("GetFiveYearDateBeforeClosingDate"))
                        {
                            param.DefaultValue = isStartDate ? "EY5" : "[EY5]"; ;
                        }

                        else if (defaultValue.Contains("GetThisWeekMondayDate"))
                        {
                            param.DefaultValue = "[WS]";
                        }
                        else if (defaultValue.Contains("GetSecondHalfThisYearStartDate"))
                        {

                            param.DefaultValue = "[HYS]";
                        }
                        else if (defaultValue.Contains("GetLastYearEndDate"))
                        {
                            param.DefaultValue = isStartDate ? "YE" : "[YE]";
                        }
                        else if (defaultValue.Contains("GetLastMonthEndDate"))
                        {
                            param.DefaultValue = isStartDate ? "ME" : "[ME]";
                        }
                        else if (defaultValue.Contains("GetLastWeekEndDate"))
                        {
                            param.DefaultValue = isStartDate ? "WE" : "[WE]";
                        }
                        else if (defaultValue.Contains("GetLastFirstHalfYearStartDate"))
                        {
                            param.DefaultValue = isStartDate ? "HYE" : "[HYE]";
                        }
                        else if (defaultValue.Contains("GetLastWeekDay"))
                        {
                            param.DefaultValue = isStartDate ? "B1W" : "[B1W]";
                        }
                        else if (defaultValue.Contains("GetLastMonthDay"))
                        {
                            param.DefaultValue = isStartDate ? "B1M" : "[B1M]";
                        }
                        else if (defaultValue.Contains("GetBeforeThreeMonthDay"))
                        {
                            param.DefaultValue = isStartDate ? "B3M" : "[B3M]";
                        }
                        else if (defaultValue.Contains("GetBeforeSixMonthDay"))
                        {
                            param.DefaultValue = isStartDate ? "B6M" : "[B6M]";
                        }
                        else if (defaultValue.Contains("GetLastYearDay"))
                        {
                            param.DefaultValue = isStartDate ? "B1Y" : "[B1Y]";
                        }
                        else if (defaultValue.Contains("GetBeforeTwoYearDay"))
                        {
                            param.DefaultValue = isStartDate ? "B2Y" : "[B2Y]";
                        }
                        else if (defaultValue.Contains("GetThisYearFirstQuarter"))
                        {
                            param.DefaultValue = isStartDate ? "TY1" : "[TY1]";
                        }
                        else if (defaultValue.Contains("GetThisYearSecondQuarter"))
                        {
                            param.DefaultValue = isStartDate ? "TY2" : "[TY2]";
                        }
                        else if (defaultValue.Contains("GetThisYearThirdQuarter"))
                        {
                            param.DefaultValue = isStartDate ? "TY3" : "[TY3]";
                        }
                        else if (defaultValue.Contains("GetLastYearFirstQuarter"))
                        {
                            param.DefaultValue = isStartDate ? "LY1" : "[LY1]";
                        }
                        else if (defaultValue.Contains("GetLastYearSecondQuarter"))
                        {
                            param.DefaultValue = isStartDate ? "LY2" : "[LY2]";
                        }
                        else if (defaultValue.Contains("GetLastYearThirdQuarter"))
                        {
                            param.DefaultValue = isStartDate ? "LY3" : "[LY3]";
                        }
                        else if (defaultValue.Contains("GetLastYear"))
                        {
                            // Reached only after the longer names above failed to match;
                            // Contains("GetLastYear") would also match GetLastYearDay,
                            // GetLastYearEndDate and the quarter names, so new names sharing this
                            // prefix have to be tested earlier.
                            param.DefaultValue = isStartDate ? "LY4" : "[LY4]";
                        }
                        else if (defaultValue.StartsWith("NP", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Type 272 has NP replaced by ND; other date types keep the NP text;
                            // both are bracketed.
                            if(param.Type == "272") param.DefaultValue = "[" + defaultValue.Replace("NP", "ND") + "]";
                            else param.DefaultValue = "[" + defaultValue + "]";
                        }
                        else
                        {
                            if (defaultValue.StartsWith("[NP", StringComparison.InvariantCultureIgnoreCase) && (param.Type == "119" || param.Type == "267"))
                            {
                                break;
                            }
                            // Values starting with PY are bracketed unless the parameter is a
                            // start date.
                            if (defaultValue.StartsWith("PY"))
                            {
                                if (!isStartDate)
                                    param.DefaultValue = "[" + param.DefaultValue?.ToString() + "]";
                                break;
                            }
                            int tmp = 0;
                            // The remaining cases give a specific date and are flagged: empty
                            // becomes today, an integer n becomes today minus n days (5 gives the
                            // date five days back), and a parseable date is reformatted as
                            // yyyy-MM-dd.
                            if (param.DefaultValue == null || string.IsNullOrEmpty(param.DefaultValue.ToString()))
                            {
                                param.DefaultValue = DateTime.Now.ToString("yyyy-MM-dd");
                                paramDateTimeError.Add(param);
                            }
                            else if (int.TryParse(param.DefaultValue.ToString(), out tmp))
                            {
                                param.DefaultValue = DateTime.Now.AddDays(-1 * tmp).ToString("yyyy-MM-dd");
                                paramDateTimeError.Add(param);
                            }
                            else
                            {
                                DateTime tmpDate;
                                if (DateTime.TryParse(param.DefaultValue.ToString(), out tmpDate))
                                {
                                    param.DefaultValue = tmpDate.ToString("yyyy-MM-dd");
                                    paramDateTimeError.Add(param);
                                }
                                else
                                {
                                    // Otherwise the text after the last dot is taken as a
                                    // TimeParameter member name and resolved through
                                    // GetToolsMethodValue; a result that parses as a date is
                                    // reformatted and flagged too.
                                    param.DefaultValue = defaultValue.Substring(defaultValue.LastIndexOf(".") + 1);
                                    string enumUri = string.Format("{0}.{1}", typeof(TimeParameter).FullName, param.DefaultValue);
                                    param.DefaultValue = GetMethodInfo.GetToolsMethodValue(enumUri);
                                    if (DateTime.TryParse(param.DefaultValue.ToString(), out tmpDate))
                                    {
                                        param.DefaultValue = tmpDate.ToString("yyyy-MM-dd");
                                        paramDateTimeError.Add(param);
                                    }
                                }
                            }
                        }
                        break;
                    #endregion
                    case "217": //切换指标
                        if (param.DefaultValue == null) break;

                        // A value of the form "a:b" keeps b as this parameter's value and
                        // remembers a for a later type 444 parameter; a value without exactly one
                        // colon is left as it is.
                        string[] ampStr = param.DefaultValue.ToString().Split(new char[] { ':' });
                        if (ampStr.Length == 2)
                        {
                            param.DefaultValue = ampStr[1];
                            tmpSeleValue = ampStr[0];
                        }
                        break;
                    case "444":
                        // Takes the value remembered from an earlier type 217 parameter in the
                        // same list; if none came first, the value is kept.
                        if (!string.IsNullOrEmpty(tmpSeleValue))
                            param.DefaultValue = tmpSeleValue;
                        break;
                    case "297":
                        // Codes 1, 2 and 3 become 30, 90 and 180; other values are kept.
                        if (param.DefaultValue.Equals("1"))
                            param.DefaultValue = "30";
                        else if (param.DefaultValue.Equals("2"))
                            param.DefaultValue = "90";
                        else if (param.DefaultValue.Equals("3"))
                            param.DefaultValue = "180";
                        break;
                    case "451": //信托产品
                    case "501": //定增
                    case "611": //券源
                        string pstr = param.DefaultValue.ToString();
                        // Values starting with PR are bracketed, which lets IndicatorParam pass
                        // them without quotes; a value naming GetLatestPhase becomes "[RPTN]".
                        if (pstr.StartsWith("PR"))
                        {
                            param.DefaultValue = "[" + pstr + "]";
                        }
                        else if (pstr.Contains("GetLatestPhase"))
                        {
                            param.DefaultValue = "[RPTN]";
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 保存策略模板
        /// </summary>
        /// <param name="planId"></param>
        /// <param name="name"></param>
        /// <param name="planParamString"></param>
        public static void SavePlanTemplate(string guid, string planId, string name, string planParamString)
        {
            try
            {
                EmHost.PublicInterfaceForModel.UrlUpLoad("条件选股-策略跟踪", Authentication.UserID);
                Global.LogUtility.LogTableMessage("数据中心：保存策略模板 planId=" + planId + " name=" + name + " planParamString=" + planParamString);
                // Nothing is saved unless the guid is registered and name, planId and
                // planParamString are all non-empty.
                if (TableContainerDict != null && TableContainerDict.ContainsKey(guid) && !string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(planId) && !string.IsNullOrEmpty(planParamString))
                {
                    // The container's result is sent back, keyed by the page's planId, in an
                    // update packet through the shared connection manager.
                    string retStr = TableContainerDict[guid].SavePlanTemplate(name, planParamString);
                    Dictionary<string,string> dicPlanId = new Dictionary<string, string>();
                    dicPlanId[planId] = retStr;
                    TestAnalysisUpdateDataPacket tp = new TestAnalysisUpdateDataPacket(dicPlanId);
                    CalveTor.Data.ConnectManager.ConnectManager.CreateInstance().Request(tp);
                }
            }
            catch(Exception ex)
            {
                // Failures are only logged; the method returns nothing, so the page gets no
                // indication.
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }


        /// <summary>
        /// 获取策略参数
        /// </summary>
        /// <returns></returns>
        public static string GetPlanParamString(string guid)
        {
            // Returns an empty string for an unknown guid or a container without parameters, never
            // null.
            if (TableContainerDict == null || !TableContainerDict.ContainsKey(guid)) return "";
            string retStr = TableContainerDict[guid].PlanPramterString;
            if (string.IsNullOrEmpty(retStr)) retStr = "";
            Global.LogUtility.LogTableMessage("数据中心：获取策略参数信息: " + retStr);
            return retStr;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Reapplies the layout with the stored visibility so a hidden page stays at zero
            // height after resizing.
            SetVisible(isShow, ClientRectangle);
        }

        public override void Dispose()
        {
            try
            {
                base.Dispose();
                // Removes this page's entry. The static state shared by all instances is cleared
                // only when no other back-test page remains open.
                community = null;
                if (TableContainerDict != null) TableContainerDict.Remove(pageGuid);
                if (TableContainerDict == null || TableContainerDict.Count == 0)
                {
                    GetFilter = null;
                    TableContainerDict = null;
                    pCon = null;
                }
            }
            catch (Exception ex)
            {
                Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
    }
}
