/*
 * Turns filter commands delivered from the server into saved stock screening templates.
 * RequestData asks for the command set, and when the matching TestAnysis reply arrives the
 * commands are copied into filterDict and OperateCommand takes them one at a time. Each command
 * goes through IniData, which resets the per-command fields, and AnalysisCmd, which parses its
 * lines into indicator columns, a filter expression, sort rules and stock scopes. Indicator
 * definitions then come from the DataCore cache or from a server request answered in
 * CommonAnalysis_DataPacketReceived. AnalysisIndicatorParamAndSave builds the indicator entities
 * and filters, and SaveTemplate stores, uploads and reports the template before calling
 * OperateCommand again, which calls Dispose once the queue is empty and CtrlStockDataCenter.index
 * is not positive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CalveTor.Global;
using CalveTor.Data.DataCore;
using EmCore;
using EmCore.Utils;
using EmAppBase;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.Define;
using CalveTor.Data.DataPacket;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.UI.Module.IndexMgr;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.FilterManager;
using CalveTor.DataInterface;
using CalveTor.Data.ConnectManager;
using System.Diagnostics;
using System.Web;

namespace CalveTor.UI.Module.BackAnalysis
{
    /// <summary>
    /// The fields created in the constructor span the whole chain of commands, while those created
    /// in IniData describe only the command being parsed now and are replaced at the start of each
    /// one.
    /// </summary>
    public class CommonAnalysis:IDisposable
    {
        /// <summary>
        /// Set to false by IniData and passed unchanged to SaveUserModuleData.
        /// </summary>
        private bool isIntersection;
        /// <summary>
        /// Restarted by each IniData call, so the time logged in SaveTemplate covers one command
        /// from parsing to save, including any wait for indicator definitions.
        /// </summary>
        private Stopwatch sw;
        /// <summary>
        /// Log prefix that OperateCommand and SaveTemplate put before their messages.
        /// </summary>
        private string exStr = "数据中心 解析命令生成模板：";
        public delegate void TemplateDownComplatedHandler();
        /// <summary>
        /// Static, so all instances share one invocation list; RequestData raises it right after
        /// sending, not when the reply arrives, and Dispose clears it for every instance.
        /// </summary>
        public static event TemplateDownComplatedHandler TemplateDownComplated;
        /// <summary>
        /// Indicator entities built for the current command, plain columns first and custom
        /// indicators after, in build order; saved with the template.
        /// </summary>
        private List<IndicatorEntity> indicatorList = null;
        private StockFilterHelper stockFilterHelper = null;
        /// <summary>
        /// Inner block codes resolved from $Plate lines through GetBlockInnerCode.
        /// </summary>
        private List<string> categoryCodeList = null;
        /// <summary>
        /// Stock codes to leave out, gathered from $exceptCode lines and, in AnalysisCommon, from
        /// the DeletStock part; duplicates are kept.
        /// </summary>
        private List<string> delStockCodeList = null;
        /// <summary>
        /// Indicator codes seen by ParseParam, each added once; this is the list fetched from the
        /// cache or from the server.
        /// </summary>
        private List<string> indCodeList = null;
        /// <summary>
        /// Message ids of the command-set requests sent by RequestData; a TestAnysis reply is
        /// handled only if its id is here.
        /// </summary>
        private List<int> requestIdList = null;
        /// <summary>
        /// Message ids of the update packets sent by SaveTemplate; a matching reply only removes
        /// its id.
        /// </summary>
        private List<int> updateMsgIdList = null;
        /// <summary>
        /// Indicator code to definition; ParseParam puts a null placeholder for each new code, and
        /// the fetched definitions replace the placeholders before AnalysisIndicatorParamAndSave
        /// copies from them.
        /// </summary>
        private Dictionary<string, IndicatorEntity> indDict = null;
        /// <summary>
        /// Column number from a $##n line to the indicator code in its ind(...) call.
        /// </summary>
        private Dictionary<int, string> colNoIndCodeDict = null;
        /// <summary>
        /// Column number to the parameter name/value pairs parsed from its ind(...) call.
        /// </summary>
        private Dictionary<int, Dictionary<string, string>> colNoParamDict = null;
        /// <summary>
        /// Column number to the built indicator entity; filled while building and read when a "#n"
        /// parameter value is resolved into a reference.
        /// </summary>
        private Dictionary<int, IndicatorEntity> colNoIndDict = null;
        /// <summary>
        /// Column number to a custom expression, with square brackets turned into braces so its
        /// references match the "{key}" keys below.
        /// </summary>
        private Dictionary<int, string> cusIndExpressDict = null;
        /// <summary>
        /// "{key}" of a $#key line whose key holds '-', mapped to its indicator code; these entries
        /// feed only custom expressions, never columns of their own.
        /// </summary>
        private Dictionary<string, string> cusIndIdAndIndCodeDict = null;
        /// <summary>
        /// Same "{key}" entries, mapped to their parsed parameters.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> cusIndIdAndParamDict = null;
        /// <summary>
        /// Stocks added through $Optionalstock, keyed by stock code so a repeated code keeps one
        /// entry.
        /// </summary>
        private Dictionary<string, StockEntity> addStockCodeDict = null;
        /// <summary>
        /// Receives the sort list built by OperateOrderby and is saved with the template.
        /// </summary>
        private RankFilter rankFilter = null;
        /// <summary>
        /// Key of a $#key line without '-' to "#n", the column number it was given; used to rewrite
        /// that key inside the filter expression.
        /// </summary>
        private Dictionary<string, string> noidDict = null;
        /// <summary>
        /// Message id of an indicator-list request to the command text it was sent for.
        /// </summary>
        private Dictionary<int, string> msgCmdDict = null;
        /// <summary>
        /// Message id of an indicator-list request to the filter id whose build waits on that
        /// reply.
        /// </summary>
        private Dictionary<int, string> msgIdFilterIdDict = null;
        /// <summary>
        /// Message id of an indicator-list request to that filter's parameter info, which is passed
        /// on to the save.
        /// </summary>
        private Dictionary<int, string> msgIdFilterParamInfoDict = null;
        /// <summary>
        /// "#n" column key from a tops(#n,count) call to its count; read by AddFilter.
        /// </summary>
        private Dictionary<string, int> topDict = null;
        /// <summary>
        /// "#n" column key from a bottoms(#n,count) call to its count; read by AddFilter.
        /// </summary>
        private Dictionary<string, int> bottomDict = null;
        /// <summary>
        /// Filter id to the URL of the template saved for it; sent in the update packet and then
        /// cleared.
        /// </summary>
        private Dictionary<string, string> idUrlDict = null;
        /// <summary>
        /// Queue of filter id to command text still to be parsed; filled from the TestAnysis reply
        /// and drained one key per OperateCommand call.
        /// </summary>
        private Dictionary<string, string> filterDict = null;
        /// <summary>
        /// Filter id to its parameter info, copied from the same reply; entries are read but never
        /// removed.
        /// </summary>
        private Dictionary<string, string> filterPramterDict = null;
        /// <summary>
        /// Filter id to the template name from its $GroupName line; SaveTemplate falls back to the
        /// filter id.
        /// </summary>
        private Dictionary<string, string> filterIdNameDict = null;
        /// <summary>
        /// Only the fields that span several commands are created here; the per-command fields stay
        /// null until IniData runs, and the packet handler's null checks on the id lists and
        /// msgIdFilterIdDict cover that time and the time after Dispose.
        /// </summary>
        public CommonAnalysis()
        {
            requestIdList = new List<int>();
            updateMsgIdList = new List<int>();
            idUrlDict = new Dictionary<string, string>();
            filterDict = new Dictionary<string, string>();
            filterPramterDict = new Dictionary<string, string>();
            // Every packet raised by the shared connection reaches
            // CommonAnalysis_DataPacketReceived until Dispose removes this handler; the handler
            // itself filters by request type and message id.
            ConnectManager.CreateInstance().DataPacketReceived += new EventHandler<CalveTor.Data.Define.DataPacketEventArgs>(CommonAnalysis_DataPacketReceived);
        }
        /// <summary>
        /// Replaces every per-command collection with a new empty one and restarts the stopwatch,
        /// so nothing parsed for one command carries into the next; it runs before each queued
        /// command and at the start of AnalysisCommon.
        /// </summary>
        private void IniData()
        {
            indCodeList = new List<string>();
            indDict = new Dictionary<string, IndicatorEntity>();
            colNoIndCodeDict = new Dictionary<int, string>();
            colNoParamDict = new Dictionary<int, Dictionary<string, string>>();
            colNoIndDict = new Dictionary<int, IndicatorEntity>();
            cusIndExpressDict = new Dictionary<int, string>();
            cusIndIdAndIndCodeDict = new Dictionary<string, string>();
            cusIndIdAndParamDict = new Dictionary<string, Dictionary<string, string>>();
            filterIdNameDict = new Dictionary<string, string>();
            indicatorList = new List<IndicatorEntity>();
            stockFilterHelper = new StockFilterHelper();
            categoryCodeList = new List<string>();
            delStockCodeList = new List<string>();
            addStockCodeDict = new Dictionary<string, StockEntity>();
            noidDict = new Dictionary<string, string>();
            rankFilter = new RankFilter();
            isIntersection = false;
            msgCmdDict = new Dictionary<int, string>();
            msgIdFilterIdDict = new Dictionary<int, string>();
            msgIdFilterParamInfoDict = new Dictionary<int, string>();
            topDict = new Dictionary<string, int>();
            bottomDict = new Dictionary<string, int>();
            sw = Stopwatch.StartNew();
        }
        /// <summary>
        /// Takes one queued command, if any, and hands it to GetCommand; this is where the chain
        /// either moves on or ends.
        /// </summary>
        private void OperateCommand()
        {
            try
            {
                // An empty or already disposed queue ends the chain: while
                // CtrlStockDataCenter.index is positive the instance stays subscribed and does
                // nothing, otherwise it disposes itself.
                if (filterDict == null || filterDict.Count==0)
                {
                    if (CtrlStockDataCenter.index>0)
                    {
                        return;
                    }
                    else
                    {
                        Dispose();
                        return;
                    }
                }
                // Removing the key inside the foreach works only because the loop breaks right
                // after, before the enumerator moves over the changed dictionary.
                foreach(string key in filterDict.Keys)
                {
                    string filterId = key;
                    string exp = filterDict[key];
                    filterDict.Remove(key);
                    string paramInfo = "";
                    if (filterPramterDict.ContainsKey(filterId))
                    {
                        paramInfo = filterPramterDict[filterId];
                    }
                    // The regex replaces everything after each "$UToken=" up to the line end with
                    // "***", so the token value is not written to the log; a null command is
                    // logged as empty text.
                    LogUtility.LogTableMessage(exStr + "命令：" + Regex.Replace(exp ?? "", @"(?<=\$UToken=)[^\r\n]*", "***"));
                    GetCommand(filterId, exp, paramInfo);
                    // Only one command is handled per call. The next one starts when SaveTemplate,
                    // or GetCommand after a command fails, calls OperateCommand again, so commands
                    // run one after another through that chain.
                    break;
                }
                
            }
            catch (Exception ex)
            {
                // Errors here are only logged; the chain does not advance from this catch.
                LogUtility.LogTableMessage(exStr + ex.Message + ex.StackTrace);
            }

        }
        /// <summary>
        /// Resets the per-command state and parses one command; an exception that reaches here from
        /// AnalysisCmd, including one from a synchronous build, is logged and the next queued
        /// command is started, so one bad command does not halt the queue.
        /// </summary>
        private void GetCommand(string filterId,string experess,string paramInfo)
        {
            try
            {
                IniData();
                AnalysisCmd(filterId,experess,paramInfo);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("解析回测命令：" + ex.Message + ex.StackTrace);
                OperateCommand();
            }
        }
        /// <summary>
        /// Parses the fixed URL-encoded request below, decoded as GB2312 and split on commas into
        /// name=value parts; it fills the filter expression, sort rules, added and deleted stocks,
        /// but saves no template and does not touch the queue.
        /// </summary>
        public void AnalysisCommon()
        {
            try
            {
                IniData();
                string url = "title%3d%2524-filter%250d%250a%2524secuCode%253dXX%250d%250a%2524UniqueID%253d1000000000000001%250d%250a%2524UToken%253dYOUR_UTOKEN%2cFilter%3d%2524filterExpression%253d((%255b%252319%255d%253e%253d30.0000)%2bAND%2b(%255b%252324%255d%253e%253d1.0000))%250d%250a%2cBody1%3d%2524%2523%252319%253dind('100000000001096%2540TradeDate%2540AdjustFlag'%252c'%255bP%255d'%252c'3')%250d%250a%2cBody2%3d%2524%2523%252324%253dind('100000000002934%2540ReportDate%2540DataAdjustType'%252c'%255bLY1%255d'%252c'1')%250d%250a%2cTail%3d%2524orderby%253d%250d%250a%2cFunTypeCode%3d100000000001096-0201%257c100000000002934-0109%2cOptionalstock%3d%0d%0a%2cplate%3dB_001004%0d%0a%2cDeletStock%3d%0d%0a";
                string analysisStr = HttpUtility.UrlDecode(url, Encoding.GetEncoding("GB2312"));
                // A comma inside a decoded value would split that value across two parts.
                string[] dataArr = analysisStr.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                List<string> dataList = new List<string>();
                foreach (string tmp in dataArr)
                {
                    if (tmp.StartsWith("title="))
                    {
                        continue;
                    }
                    if (tmp.StartsWith("Filter="))
                    {
                        // The Filter part is decoded a second time and its CRLF pairs removed
                        // before OperateExp normalizes it.
                        string exp = HttpUtility.UrlDecode(tmp.Replace("Filter=", ""), Encoding.GetEncoding("GB2312")).Replace("\r\n", "").Trim();
                        OperateExp(exp);
                    }
                    else if (tmp.StartsWith("Body1="))
                    {
                        string exp = HttpUtility.UrlDecode(tmp.Replace("Body1=", ""), Encoding.GetEncoding("GB2312")).Replace("\r\n", "").Trim();
                    }
                    else if (tmp.StartsWith("Body2="))
                    {
                        string stockScope = HttpUtility.UrlDecode(tmp.Replace("Body2=", ""), Encoding.GetEncoding("GB2312")).Replace("\r\n", "").Trim();
                       
                    }
                    else if (tmp.StartsWith("Tail="))
                    {
                        string tail = HttpUtility.UrlDecode(tmp.Replace("Tail=", ""), Encoding.GetEncoding("GB2312")).Replace("\r\n", "").Trim();
                        // An empty tail leaves rankFilter's sort list as it was.
                        if (!string.IsNullOrEmpty(tail)) OperateOrderby(tail);
                    }
                    else if (tmp.StartsWith("FunTypeCode="))
                    {
                        string typeandcode = HttpUtility.UrlDecode(tmp.Replace("FunTypeCode=", ""), Encoding.GetEncoding("GB2312")).Replace("\r\n", "").Trim();
                        if (!string.IsNullOrEmpty(typeandcode))
                        {
                            string[] funcodeArr = typeandcode.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                            List<string> funCodeList = new List<string>();
                            foreach (string str in funcodeArr)
                            {
                                string[] arr = str.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
                                funCodeList.Add(arr[0]);
                            }
                        }
                      
                    }
                    else if(tmp.StartsWith("Optionalstock="))
                    {
                        // Unlike the parts above, Optionalstock and the parts after it are not
                        // decoded a second time; their comma-separated codes are used as they
                        // stand.
                        string o = tmp.Replace("Optionalstock=", "").Replace("\r\n", "").Trim();
                        if (!string.IsNullOrEmpty(o))
                        {
                            string[] stockArr = o.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                            List<string> stockCodeList = new List<string>();
                            foreach (string stockCode in stockArr)
                            {
                                stockCodeList.Add(stockCode);
                            }
                            // Resolved stocks land in addStockCodeDict, keyed by stock code.
                            GetStockEntity(stockCodeList);
                        }
                    }
                    else if(tmp.StartsWith("plate="))
                    {
                       string p=tmp.Replace("plate=", "").Replace("\r\n", "").Trim();
                       if (!string.IsNullOrEmpty(p))
                       {

                       }
                    }
                    else if (tmp.StartsWith("DeletStock="))
                    {
                        // Codes are appended to delStockCodeList in order, duplicates included.
                        string c = tmp.Replace("DeletStock=", "").Replace("\r\n", "").Trim();
                        if (!string.IsNullOrEmpty(c))
                        {
                            string[] delstockArr = c.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string stockCode in delstockArr)
                            {
                                delStockCodeList.Add(stockCode);
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("解析回测命令：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Parses one CRLF-separated command into the per-command fields; lines are matched by
        /// prefix, header lines are skipped, and the rest set the filter expression, indicator
        /// columns, custom keys, sort rules, excluded codes, template name, added stocks and
        /// blocks. It then numbers the plain custom keys, rewrites them in the filter expression
        /// and obtains the indicator definitions: from DataCore, in which case the template is
        /// built and saved before this returns, or from the server, in which case the work resumes
        /// in the packet handler.
        /// </summary>
        private void AnalysisCmd(string filterId, string cmd, string paramInfo)
        {
            // Highest column number seen on $##n lines; plain $#key entries are numbered after it.
            int colCount = 0;
            // Custom keys from $#key lines, resolved only after all lines are read so their
            // numbers come after every explicit column.
            Dictionary<string, string> cusIndDict = new Dictionary<string, string>();
            string[] cmdArr = cmd.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string val in cmdArr)
            {
                if (val.StartsWith("$-filter"))
                {
                    continue;
                }
                if (val.StartsWith("$secuCode"))
                {
                    continue;
                }
                if (val.StartsWith("$UniqueID"))
                {
                    continue;
                }
                if (val.StartsWith("$UToken"))
                {
                    continue;
                }
                if (val.StartsWith("$filterExpression"))
                {
                    OperateExp(val);
                }
                else if (val.StartsWith("$#"))
                {
                    string o = "$##";
                    // Splitting on every '=' keeps the name and the text up to the next '='.
                    // Example: "$##2=ind('C@A','1')" gives "$##2" and "ind('C@A','1')".
                    string[] valArr = val.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                    string key = valArr[0];
                    // "$##n" marks a numbered column; any other "$#" key is a custom key handled
                    // after the loop.
                    if (key.StartsWith(o))
                    {
                        int colNo = -1;
                        // A number that does not parse leaves colNo at 0, since TryParse sets its
                        // out value to 0 on failure, and the entry is then stored under column 0.
                        if (Int32.TryParse(valArr[0].Replace(o, ""), out  colNo))
                        {
                            if (colNo > colCount) colCount = colNo;
                        }
                        // Only the ind( and IND( forms are indicator calls; any other value is
                        // kept as a custom expression over other keys.
                        if (valArr[1].StartsWith("ind(") || valArr[1].StartsWith("IND("))
                        {
                            string indParam = "";
                            colNoParamDict[colNo] = ParseParam(valArr[1], out indParam);
                            colNoIndCodeDict[colNo] = indParam;
                        }
                        else
                        {
                            // Brackets become braces so "[a-b]" in the expression reads "{a-b}",
                            // the same form as the custom keys stored after the loop.
                            cusIndExpressDict[colNo] = valArr[1].Replace("[", "{").Replace("]", "}");
                        }
                    }
                    else if (key.StartsWith("$#"))
                    {
                        // Strips every "$#" from the key, so "$#x" gives "x".
                        string customkey = valArr[0].Replace("$#", "");
                        cusIndDict[customkey] = valArr[1];
                    }
                }
                else if (val.StartsWith("$orderby"))
                {
                    OperateOrderby(val);
                }
                else if (val.StartsWith("$exceptCode"))
                {
                    // Example: "$exceptCode=A,B" adds "A" and "B"; a line with nothing after '='
                    // adds none.
                    string[] exceptCodeArr = val.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                    if (exceptCodeArr.Length > 1)
                    {
                        string[] codeArr = exceptCodeArr[1].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string code in codeArr)
                        {
                            delStockCodeList.Add(code);
                        }
                    }
                }
                else if (val.StartsWith("$GroupName"))
                {
                    string[] groupNameArr = val.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                    // When several $GroupName lines appear, the last one wins.
                    if (groupNameArr.Length > 1) filterIdNameDict[filterId] = groupNameArr[1];
                }
                else if (val.StartsWith("$Optionalstock"))
                {
                    string[] stockArr = val.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                    if (stockArr.Length > 1)
                    {
                        string[] scopeArr = stockArr[1].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        List<string> scopeList = new List<string>();
                        foreach (string scope in scopeArr)
                        {
                            scopeList.Add(scope);
                        }
                        // Same native lookup as the Optionalstock part in AnalysisCommon.
                        GetStockEntity(scopeList);
                    }
                }
                else if (val.StartsWith("$Plate"))
                {
                    string[] plateArr = val.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                    if (plateArr.Length > 1)
                    {
                        // Removes "B_" from every code before splitting, so "$Plate=B_1,B_2"
                        // yields "1" and "2", each then mapped to its inner block code.
                        string[] platePArr = plateArr[1].Replace("B_", "").Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        List<string> platePList = new List<string>();
                        foreach (string platepcode in platePArr)
                        {
                            platePList.Add(platepcode);
                        }
                        categoryCodeList.AddRange(GetBlockInnerCode(platePList));
                    }
                }
            }
            // Keys holding '-' become "{key}" and are kept for custom expressions; the others take
            // the next free column. Example: after $##1 and $##3, two plain keys take columns 4
            // and 5, and noidDict maps each key to "#4" or "#5".
            foreach (string customkey in cusIndDict.Keys)
            {
                string indPamram = cusIndDict[customkey];
                string keyOut = customkey;
                if (customkey.Contains("-"))//自定义指标
                {
                    keyOut = "{" + customkey + "}";
                    string indCode1 = "";
                    Dictionary<string, string> pamr = ParseParam(indPamram, out indCode1);
                    cusIndIdAndParamDict[keyOut] = pamr;
                    cusIndIdAndIndCodeDict[keyOut] = indCode1;
                }
                else
                {
                    colCount++;
                    string indCode = "";
                    colNoParamDict[colCount] = ParseParam(indPamram, out indCode);
                    colNoIndCodeDict[colCount] = indCode;
                    noidDict[keyOut] = "#" + colCount.ToString();
                }
            }

           
            // Each plain custom key is replaced by its "#n" everywhere in the filter expression by
            // plain substring replacement, so a key that is part of a longer name is replaced
            // inside it too.
            string str = stockFilterHelper.ValidExpress;
            if (!string.IsNullOrEmpty(str))
            {
                foreach (string id in noidDict.Keys)
                {
                    str = str.Replace(id, noidDict[id]);
                }
                stockFilterHelper.ValidExpress = str;
            }
            // With no ind( calls there is nothing to fetch, and the method returns without
            // building filters, saving or starting the next command.
            if (indCodeList.Count > 0)
            {
                // A null result means the cache cannot answer; the filter id, parameter info and
                // command text are then kept under the request's message id, and the handler
                // resumes at AnalysisIndicatorParamAndSave when the reply arrives.
                Dictionary<string, IndicatorEntity> dict = DataCore.CreateInstance().GetIndicatorEntityListByCategoryCodes(indCodeList);
                if (dict == null)
                {
                    RequestIndicatorEntityList(filterId, cmd, paramInfo);
                    return;
                }
                else
                {
                    // Fills the placeholders left by ParseParam with the cached definitions.
                    foreach (string indCode in dict.Keys) indDict[indCode] = dict[indCode];
                    AnalysisIndicatorParamAndSave(filterId, paramInfo);
                }
            }
        }
        /// <summary>
        /// Reads an ind(...) call into its indicator code and a name-to-value map: the first
        /// argument holds the code followed by '@'-separated parameter names, and the later
        /// arguments are their values in the same order. Example:
        /// "ind('C@TradeDate@AdjustFlag','[P]','3')" gives code "C" and {TradeDate: "P",
        /// AdjustFlag: "3"}. Each new code is also registered once in indDict and indCodeList for
        /// fetching.
        /// </summary>
        private Dictionary<string, string> ParseParam(string indParam, out string indCode)
        {
            string o = "ind(";
            if (indParam.StartsWith(o.ToUpper())) o = o.ToUpper();
            // Every ')' in the text is removed, not only the closing one, and splitting on ','
            // means a value holding a comma is split in two.
            string param = indParam.Replace(o, "").Replace(")", "");
            string[] paramArr = param.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            Dictionary<string, string> indParamDict = new Dictionary<string, string>();
            indCode = paramArr[0].Replace("'", "");
            if (paramArr.Length > 1)
            {
                // With fewer values than '@' names, paramArr[i] runs past the end and throws;
                // extra values are ignored.
                string[] indCodeArr = indCode.Split(new char[] { '@' }, StringSplitOptions.RemoveEmptyEntries);
                indCode = indCodeArr[0];
                for (int i = 1; i < indCodeArr.Length; i++)
                {
                    string key = indCodeArr[i];
                    string val = paramArr[i].Replace("'", "");
                    // Square brackets are stripped only from values that start with '['.
                    string val1 = val.StartsWith("[") ? val.Replace("[", "").Replace("]", "") : val;
                    indParamDict[key] = val1;
                }
            }
            //创建指标
            if (!indDict.ContainsKey(indCode))
            {
                // Null marks the code as wanted; the fetched definition replaces it later.
                indDict[indCode] = null;
                indCodeList.Add(indCode);
            }
            return indParamDict;
        }
        /// <summary>
        /// 保存模板
        /// </summary>
        private void SaveTemplate(string filterId, string paramInfo)
        {
            // Builds a stock template for the filter, registers it, writes the parsed state to its
            // data file, uploads it and reports the filter id with its URL to the server; errors
            // are logged and OperateCommand still runs afterwards.
            try
            {
                // GetNewNameForPlanTemplate receives the $GroupName value, or the filter id when
                // none was given, and returns the name actually used.
                string templateName = filterIdNameDict.ContainsKey(filterId) ? filterIdNameDict[filterId] : filterId;
                TemplateSortInfo templateSortInfo = new TemplateSortInfo();
                Template template = new Template();
                // One new GUID names the data file and another is the template id, so each save
                // produces a new template even for a filter id saved before.
                template.DataFile = Guid.NewGuid().ToString() + PathUtility.TemplateSuffix_IM;
                template.Name = CollectIndicator.Intance.GetNewNameForPlanTemplate(BrowserType.STOCK, templateName);
                template.MType = BrowserType.STOCK;
                template.IsNew = true;
                template.ModelDes = "";
                template.IsFromStockFilter = false;
                template.OldCodeFile = "";
                template.Id = Guid.NewGuid().ToString();
                // The URL is formed from the browser type and the template id and is what the
                // update packet reports for this filter.
                template.Url = string.Format(CollectIndicator.templateUrl, template.MType, template.Id);
                template.CreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                template.UpdateTime = template.CreateTime;
                templateSortInfo.TemplateName = template.Name;
                idUrlDict[filterId] = template.Url;
                CollectIndicator.Intance.AddTemplateForPlanTemplate(template);
                // Serializes the collected per-command state into the data file; the sort info
                // object carries only the template name here.
                SerializeFormatHelper.SaveUserModuleData(indicatorList, template.DataFile, categoryCodeList, delStockCodeList, addStockCodeDict, stockFilterHelper, templateSortInfo, template.MType, null, new Dictionary<int, int>(), rankFilter,null,null,null,null,null,"",isIntersection, null, 1, paramInfo);
                UpDownFile.Intance.UpLoadTemplateSingle(template);
                // Elapsed time runs from the IniData call for this command.
                LogUtility.LogTableMessage("策略模板：解析、保存模板 name=" + template.Name + " filterId=" + filterId + " 耗时：" + sw.ElapsedMilliseconds.ToString() + "毫秒");
                // idUrlDict holds only this filter's pair here, because it is cleared after every
                // send.
                TestAnalysisUpdateDataPacket packet = new TestAnalysisUpdateDataPacket(idUrlDict);
                updateMsgIdList.Add(packet.MsgId);
                ConnectManager.CreateInstance().Request(packet);
                idUrlDict.Clear();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(exStr + ex.Message + ex.StackTrace);
            }
            // Outside the try, so the next command starts even after a failed save.
            OperateCommand();
        }
       
       
        /// <summary>
        /// Looks up the codes through the native host and adds one StockEntity per returned item to
        /// addStockCodeDict, keyed by stock code; a code returned twice keeps the last item.
        /// </summary>
        private void GetStockEntity(List<string> stockCodelist)
        {
            EmHost.KwItemCpy[] kwItemCpys = EmHost.CppDllimport.GetKwItems(stockCodelist);
            foreach (EmHost.KwItemCpy kwItemCpy in kwItemCpys)
            {
                StockEntity stockEntity = new StockEntity();
                stockEntity.CategoryCode = kwItemCpy.type;
                stockEntity.StockCode = kwItemCpy.code;
                stockEntity.StockName = kwItemCpy.name;
                stockEntity.PublishCode = kwItemCpy.id;
                addStockCodeDict[stockEntity.StockCode] = stockEntity;
            }
        }
        /// <summary>
        /// Maps each code to its inner block code through DataCore; the result has one entry per
        /// input code, in input order, whatever DataCore returns.
        /// </summary>
        private List<string> GetBlockInnerCode(List<string> codeList)
        {
            List<string> blockCodeList = new List<string>();
            foreach (string code in codeList)
            {
                string blockCode = DataCore.CreateInstance().GetBlockInnerCodeByCode(code);
                blockCodeList.Add(blockCode);
            }
            return blockCodeList;
        }
        /// <summary>
        /// True when the text holds any of +, -, *, /, &lt;, &gt;, =, uppercase OR or CONTAIN,
        /// NOTCONTAIN included. Examples: "#1" gives false and "#1&gt;=30" gives true; "AND" alone
        /// does not count, while a '-' inside a date or a negative number does.
        /// </summary>
        private bool IsHasOperator(string str)
        {
            return !(!str.Contains("+") && !str.Contains("-") && !str.Contains("*") && !str.Contains("/") && !str.Contains("<") && !str.Contains("<=") && !str.Contains(">") && !str.Contains(">=") && !str.Contains("OR") && !str.Contains("=") && !str.Contains("CONTAIN"))||str.Contains("NOTCONTAIN");
        }
        /// <summary>
        /// Builds indicator entities and filters for every numbered column, then the custom
        /// indicators, then saves the template. Columns whose parameters point at other indicators
        /// get their filters in a second pass, after every column is in colNoIndDict, so a "#n"
        /// reference can reach a column built later in the loop.
        /// </summary>
        private void AnalysisIndicatorParamAndSave(string filterId, string paramInfo)
        {
            int colNo = 0;
            Dictionary<string, IndicatorEntity> indMarkDict = new Dictionary<string,IndicatorEntity>();
            Dictionary<int, IndicatorEntity> indDictOfHasIndex = new Dictionary<int,IndicatorEntity>();
            foreach (int k in colNoIndCodeDict.Keys)
            {
                string code = colNoIndCodeDict[k];
                Dictionary<string, string> param = colNoParamDict[k];
                // Copy throws when the definition is still a null placeholder, that is when the
                // code was not returned; the exception goes to the caller's catch and nothing is
                // saved.
                IndicatorEntity indicator = indDict[code].Copy();
                Boolean isReferenceIndicator = false;//是否具有引用指标参数
                // Parameters receives the JSON text of the resolved parameters;
                // isReferenceIndicator reports whether any value referred to another indicator.
                indicator.Parameters = IndParam(indicator.ParameterList, param, out isReferenceIndicator);
                indicator.IsReferenceIndicator = isReferenceIndicator;
                indicator.FilterKey = k;
                indicatorList.Add(indicator);
                colNoIndDict[k] = indicator;
                 // Mark-typed columns are remembered under "#k" for the date rewrite below.
                 if (indicator.IndDataType == DataType.Mark)
                 {
                     indMarkDict["#" + k.ToString()] = indicator;
                 }
                // The helper's own numbering runs from 1 in loop order and the two dictionaries
                // map it to the command's column numbers both ways. Example: if columns 19 and 24
                // come in that order, "#1" maps to 19 and "#2" to 24.
                colNo++;
                string newKey = "#" + colNo;
                stockFilterHelper.DictNoColNo[newKey] = k;
                stockFilterHelper.DictColNoNo[k] = newKey;
                // Filters of referencing columns wait for the second pass, after their references
                // can be resolved.
                if (isReferenceIndicator)
                {
                    indDictOfHasIndex[k] = indicator;
                }
                else
                    AddFilter(k, indicator);
            }
            if (indDictOfHasIndex.Count > 0)
            {
                foreach (int k in indDictOfHasIndex.Keys)
                {
                    IndicatorEntity indicator = indDictOfHasIndex[k];
                    // Re-resolves from the definition's ParameterList now that colNoIndDict holds
                    // every column, replacing the JSON set in the first pass.
                    indicator.Parameters = OpertatorRefIndParamter(indicator.ParameterList);
                    AddFilter(k, indicator);
                }
            }
            //替换日期指标为具体的日期
            if (indMarkDict.Count > 0)
            {
                // For each Mark column key found in the filter expression, the text from the key's
                // first occurrence up to the next ')' is searched for dates written between '#'
                // marks, which become quoted strings. Example: in "(#3=#d1# and #5=#d2#)" with #3
                // a Mark column the clause is "#3=#d1# and #5=#d2#", split on " and ", and "#d1#"
                // and "#d2#" become "'d1'" and "'d2'" when they parse as dates.
                string validexpStr = stockFilterHelper.ValidExpress;
                Boolean isReplaced = false;
                if (!string.IsNullOrEmpty(validexpStr))
                {
                    foreach (string key in indMarkDict.Keys)
                    {
                        if (!validexpStr.Contains(key))
                            continue;
                        int i = validexpStr.IndexOf(key);
                        if (i < 0)
                        {
                            continue;
                        }
                        string subStr = validexpStr.Substring(i);
                        int j = subStr.IndexOf(")");
                        if (j < 0)
                            continue;
                        string clauseText = subStr.Substring(0, j);
                        int s = clauseText.IndexOf("(");
                        // A clause with no '(' that ends in '#' is split on " and ", or failing
                        // that on the bare text "or"; if it holds neither, nothing in it is
                        // replaced.
                        if (s < 0 && (clauseText.EndsWith("#")))
                        {
                            string[] conditions = null;
                            if (clauseText.Contains(" and "))
                            {
                                conditions = clauseText.Split(new string[] { " and " }, StringSplitOptions.RemoveEmptyEntries);
                            }
                            else if (clauseText.Contains("or"))
                            {
                                conditions = clauseText.Split(new string[] { "or" }, StringSplitOptions.RemoveEmptyEntries);
                            }
                            if (conditions != null)
                            {
                                for (int k = 0; k < conditions.Length; k++)
                                {
                                    string condition = conditions[k];
                                    // Searching from index 1 skips the '#' that starts the column
                                    // key, so r points at the mark that opens the date.
                                    int r = condition.IndexOf("#", 1);
                                    if (r < 0)
                                        continue;
                                    string markedDate = condition.Substring(r);
                                    string dateText = markedDate.Replace("#", "");
                                    DateTime date;
                                    if (DateTime.TryParse(dateText, out date))
                                    {
                                        isReplaced = true;
                                        string quotedDate = "'" + dateText + "'";
                                        // Replace rewrites every occurrence of the marked date in
                                        // the whole expression, not only the one in this clause.
                                        validexpStr = validexpStr.Replace(markedDate, quotedDate);
                                    }
                                }
                            }
                            
                        }
                        else
                        {
                            // Otherwise the text after the first '(' is checked as one condition;
                            // with no '(' s is -1 and the whole clause is used.
                            string condition = clauseText.Substring(s + 1);
                            int r = condition.IndexOf("#", 1);
                            if (r < 0)
                                continue;
                            string markedDate = condition.Substring(r);
                            string dateText = markedDate.Replace("#", "");
                            DateTime date;
                            if (DateTime.TryParse(dateText, out date))
                            {
                                isReplaced = true;
                                string quotedDate = "'" + dateText + "'";
                                validexpStr = validexpStr.Replace(markedDate, quotedDate);
                            }
                        }
                    }
                }
                if (isReplaced)
                    stockFilterHelper.ValidExpress = validexpStr;
            }
            // The expression as finally rewritten also becomes the helper's active expression.
            if (!string.IsNullOrEmpty(stockFilterHelper.ValidExpress)) stockFilterHelper.Express = stockFilterHelper.ValidExpress;
            CreateCustomerIndicator();
            // SaveTemplate ends by calling OperateCommand, which can start the next queued command
            // and rerun IniData before control returns here, and which releases this instance once
            // the queue is drained.
            SaveTemplate(filterId, paramInfo);
        }
        /// <summary>
        /// Turns each custom expression column into a custom indicator: the "{key}" references it
        /// contains are built from cusIndIdAndIndCodeDict and cusIndIdAndParamDict, saved through
        /// DataCore and listed on the custom indicator, whose data type follows from theirs. The
        /// result goes into indicatorList and colNoIndDict under the expression's column number and
        /// gets its filter.
        /// </summary>
        private void CreateCustomerIndicator()
        {
            if (cusIndExpressDict == null || cusIndExpressDict.Count == 0)
                return;
            Dictionary<string, IndicatorEntity> dictCustomerIndByCode = new Dictionary<string, IndicatorEntity>();
            // Numbers the generated names 1, 2 and so on in loop order within one command.
            int colCusNo = 1;
            foreach (int colNo in cusIndExpressDict.Keys)
            {
                string express = cusIndExpressDict[colNo];
                if(express.Contains("LOG10"))
                {
                    // LOG10 is written as LOG, as OperateExp also does for the filter expression.
                    express = express.Replace("LOG10", "LOG");
                }
                CustomIndicatorEntity customindicator = new CustomIndicatorEntity();
                // A new braced GUID for each build, so the code differs between runs of the same
                // command.
                customindicator.IndicatorCode = "{" + Guid.NewGuid().ToString() + "}";
                customindicator.IndicatorName = "自定义指标" + colCusNo.ToString();
                colCusNo++;
                customindicator.IndexType = 1;
                customindicator.IndexDescription = "";
                customindicator.CategoryCode = "0";
                customindicator.DefaultValue = express;
                List<IndicatorEntity> cIndList = new List<IndicatorEntity>();
                Boolean isDouble = false, isString = false, isBool = false, isMark=false;
                foreach (string id in cusIndIdAndIndCodeDict.Keys)
                {
                    // Contains is a substring test on the expression, so a key that is part of a
                    // longer key also matches.
                    if (!express.Contains(id))
                    {
                        continue;
                    }
                    IndicatorEntity indEntity = null;
                    if (dictCustomerIndByCode.ContainsKey(id))
                    {
                        indEntity = dictCustomerIndByCode[id];
                    }
                    else
                    {
                        string code = cusIndIdAndIndCodeDict[id];
                        Dictionary<string, string> param = cusIndIdAndParamDict[id];
                        indEntity = indDict[code].Copy();
                        Boolean isReferenceIndicator = false;//是否具有引用指标参数
                        indEntity.Parameters = IndParam(indEntity.ParameterList, param, out isReferenceIndicator);
                        indEntity.CustomerId = DataCore.CreateInstance().GetIndicatorCusotmerId(indEntity);
                    }
                    // NO is set to the "{key}" by which the expression refers to this entity.
                    indEntity.NO = id;
                    DataCore.CreateInstance().SaveIndicatorEntityCustomer(indEntity);
                    // Flags from all referenced indicators combine into one data type below.
                    switch (indEntity.IndDataType)
                    {
                        case DataType.Enum:
                        case DataType.OriInt:
                        case DataType.Double:
                            isDouble = true;
                            break;
                        case DataType.OriDate://日期
                        case DataType.OriStr:
                            isMark = true;
                            break;
                        case DataType.String://字符串
                            isString = true;
                            break;
                        case DataType.Mark:
                            break;
                        case DataType.OriBool://布尔
                            isBool = true;
                            break;
                    }
                    cIndList.Add(indEntity);
                }
                // Priority is Double, String, OriBool, OriDate, then Mark. Example: one Double and
                // one String reference give Double; only Mark references, or none, give Mark.
                if (isDouble) customindicator.DataType = DataType.Double;
                else if (isString) customindicator.DataType = DataType.String;
                else if (isBool) customindicator.DataType = DataType.OriBool;
                else if (isMark) customindicator.DataType = DataType.OriDate;
                else customindicator.DataType = DataType.Mark;
                customindicator.IndicatorList = cIndList;
                // The parameter text is built from the finished definition, so IndicatorList and
                // DataType must be set before this call.
                customindicator.IndicatorPara = TestCustomterIndicator.Instance.CreateCustomerIndicatorParam(customindicator);
                IndicatorEntity cindicator = new IndicatorEntity();
                cindicator.CopyFromDefine(customindicator);
                cindicator.FilterKey = colNo;
                indicatorList.Add(cindicator);
                colNoIndDict[colNo] = cindicator;
                AddFilter(colNo, cindicator);
            }
        }
        /// <summary>
        /// Produces the JSON parameter list from an indicator's defined parameters and the parsed
        /// values: each defined parameter that has a parsed value is copied with its value
        /// converted by OperatorDefalutValue, and parameters without one are left out. A value of
        /// "#n" or one naming a fetched indicator code becomes a reference and sets the out flag;
        /// empty input on either side returns "" with the flag false.
        /// </summary>
        private string IndParam(List<ParamterObject> indParamList, Dictionary<string,string> paramDict, out Boolean isHasRefreindicator)
        {
            isHasRefreindicator = false;
            if (indParamList == null || indParamList.Count == 0 || paramDict == null || paramDict.Count == 0)
                return "";
            List<ParamterObject> pList = new List<ParamterObject>();
            int colNo = 0;
            Boolean isFirst=true;
            foreach (ParamterObject param in indParamList)
            {
                string paramName = param.Name;
                // Type "261" parameters take their value from the key "divisor", whatever their
                // defined name.
                if (param.Type == "261")
                {
                    paramName = "divisor";
                }
                if (!paramDict.ContainsKey(paramName))
                    continue;
                string defalutValue = paramDict[paramName];
                ParamterObject pObject = new ParamterObject();
                pObject.Name = param.Name;
                pObject.ParaType = param.ParaType;
                pObject.Type = param.Type;
                pObject.Sign = param.Sign;
                pObject.Description = param.Description;
                pObject.ShowNewDescription = param.ShowNewDescription;
                pObject.ShowMergeParmDescription = param.ShowMergeParmDescription;
                // The definition's own default is passed as the old value; only type 261 makes use
                // of it.
                pObject.DefaultValue = OperatorDefalutValue(param.Type, defalutValue, param.DefaultValue.ToString());
                pObject.IsHide = param.IsHide;
                pObject.IndicatorNo = param.IndicatorNo;
                pObject.IsSetConst = param.IsSetConst;
                pObject.IsMerge = param.IsMerge;
                pObject.ReferenceParamInfo = param.ReferenceParamInfo;
                // "#n" points at column n and is resolved only when that column is already in
                // colNoIndDict, yet the flag is set either way so the caller can resolve it in its
                // second pass.
                if (defalutValue.StartsWith("#"))//参数为指标
                {
                    isHasRefreindicator = true;
                    int k =-1;
                    if (int.TryParse(defalutValue.Substring(1), out k))
                    {
                        if (colNoIndDict.ContainsKey(k))
                        {
                            pObject.ReferenceParamInfo = CreateRerfrenceInd(k, colNoIndDict[k]);
                            pObject.DefaultValue = pObject.ReferenceParamInfo.Text;
                        }
                    }
                }
                else
                {
                    // A value naming a fetched indicator code becomes a reference under a new
                    // number; numbers start after the highest key in colNoIndDict, found once per
                    // call, and rise by one per reference, so with columns 1, 2 and 5 the first
                    // gets 6 and the next 7. These numbers are not added to colNoIndDict.
                    if (indDict.ContainsKey(defalutValue))
                    {
                        isHasRefreindicator = true;
                        if (isFirst)
                        {
                            foreach (int i in colNoIndDict.Keys)
                            {
                                if (i > colNo) colNo = i;
                            }
                            isFirst = false;
                        }
                        colNo++;
                        pObject.ReferenceParamInfo = CreateRerfrenceInd(colNo, indDict[defalutValue]);
                        pObject.DefaultValue = pObject.ReferenceParamInfo.Text;
                    }
                }
                pList.Add(pObject);
            }
            return JSONHelper.SerializeObject(pList);
        }
        /// <summary>
        /// Second-pass resolver: walks the given parameter objects in place, turning "#n" defaults
        /// into references to columns now in colNoIndDict and indicator-code defaults into
        /// references under new numbers counted as in IndParam, and returns the whole list as JSON.
        /// Unlike IndParam it keeps every parameter and converts no values.
        /// </summary>
        private string OpertatorRefIndParamter(List<ParamterObject> indParamList)
        {
            int colNo = 0;
            Boolean isFirst = true;
            foreach (ParamterObject pObject in indParamList)
            {
                string defalutValue = pObject.DefaultValue.ToString();
                if (defalutValue.StartsWith("#"))//参数为指标
                {
                    int k = -1;
                    if (int.TryParse(defalutValue.Substring(1), out k))
                    {
                        if (colNoIndDict.ContainsKey(k))
                        {
                            pObject.ReferenceParamInfo = CreateRerfrenceInd(k, colNoIndDict[k]);
                            pObject.DefaultValue = pObject.ReferenceParamInfo.Text;
                        }
                    }
                }
                else
                {
                    if (indDict.ContainsKey(defalutValue))
                    {
                        if (isFirst)
                        {
                            foreach (int i in colNoIndDict.Keys)
                            {
                                if (i > colNo) colNo = i;
                            }
                            isFirst = false;
                        }
                        colNo++;
                        pObject.ReferenceParamInfo = CreateRerfrenceInd(colNo, indDict[defalutValue]);
                        pObject.DefaultValue = pObject.ReferenceParamInfo.Text;
                    }
                }
            }
            return JSONHelper.SerializeObject(indParamList);
        }
        /// <summary>
        /// 特殊处理
        /// </summary>
        private string OperatorDefalutValue(string type, string defalutValue, string oldDefalutValue)
        {
            // Maps a parsed parameter value to the form the definition expects, chosen by the
            // parameter type code; a type not listed returns the value unchanged.
            string defalutValue1 = defalutValue;
            switch (type)
            {
                // Type 261 is converted by DataCore.GetUnitString from the definition's default
                // and the parsed value.
                case "261": defalutValue1 = DataCore.CreateInstance().GetUnitString(oldDefalutValue, defalutValue);//设置转换参数
                    break;
                case "451":
                case "501":
                // For these types only the value "RPTN" is rewritten.
                case "611": if (defalutValue1 == "RPTN") defalutValue1 = "GetLatestPhase";
                    break;
                case "310"://日期选择器
                case"121":
                case "101":
                case"100":
                case "264": 
                case "102": 
                case "520":
                case "535":
                case "544":
                case "283":
                case "284":
                case "285":
                case "272":
                case "119":
                case "273":
                case "606":
                    // An "ND" prefix becomes "NP" before the table below, so "ND3" is returned as
                    // "NP3"; the shorthand codes after that are replaced by the names of date
                    // functions, and any other value passes through.
                    if (defalutValue1.StartsWith("ND")) defalutValue1 = defalutValue1.Replace("ND", "NP");//ND3,ND2,ND1
                    if (defalutValue1 == "LY4") { defalutValue1 = "GetLastYear"; }
                    else if (defalutValue1 == "LY3") { defalutValue1 = "GetLastYearThirdQuarter"; }
                    else if (defalutValue1 == "LY2") { defalutValue1 = "GetLastYearSecondQuarter"; }
                    else if (defalutValue1 == "LY1") { defalutValue1 = "GetLastYearFirstQuarter"; }
                    else if (defalutValue1 == "TY3") { defalutValue1 = "GetThisYearThirdQuarter"; }
                    else if (defalutValue1 == "TY2") { defalutValue1 = "GetThisYearSecondQuarter"; }
                    else if (defalutValue1 == "TY1") { defalutValue1 = "GetThisYearFirstQuarter"; }
                    else if (defalutValue1 == "B2Y") { defalutValue1 = "GetBeforeTwoYearDay"; }
                    else if (defalutValue1 == "B1Y") { defalutValue1 = "GetLastYearDay"; }
                    else if (defalutValue1 == "B6M") { defalutValue1 = "GetBeforeSixMonthDay"; }
                    else if (defalutValue1 == "B3M") { defalutValue1 = "GetBeforeThreeMonthDay"; }
                    else if (defalutValue1 == "B1M") { defalutValue1 = "GetLastMonthDay"; }
                    else if (defalutValue1 == "B1W") { defalutValue1 = "GetLastWeekDay"; }
                    else if (defalutValue1 == "HYE") { defalutValue1 = "GetLastFirstHalfYearStartDate"; }
                    else if (defalutValue1 == "WE") { defalutValue1 = "GetLastWeekEndDate"; }
                    else if (defalutValue1 == "ME") { defalutValue1 = "GetLastMonthEndDate"; }
                    else if (defalutValue1 == "YE") { defalutValue1 = "GetLastYearEndDate"; }
                    else if (defalutValue1 == "HYS") { defalutValue1 = "GetSecondHalfThisYearStartDate"; }
                    else if (defalutValue1 == "WS") { defalutValue1 = "GetThisWeekMondayDate"; }
                    else if (defalutValue1 == "E3Y") { defalutValue1 = "GetThreeYearDateBeforeClosingDate"; }
                    else if (defalutValue1 == "E2Y") { defalutValue1 = "GetTwoYearDateBeforeClosingDate"; }
                    else if (defalutValue1 == "E5Y") { defalutValue1 = "GetFiveYearDateBeforeClosingDate"; }
                    else if (defalutValue1 == "E1Y") { defalutValue1 = "GetOneYearDateBeforeClosingDate"; }
                    else if (defalutValue1 == "E6M") { defalutValue1 = "GetSixMonthDateBeforeClosingDate"; }
                    else if (defalutValue1 == "E3M") { defalutValue1 = "GetThreeMonthDateBeforeClosingDate"; }
                    else if (defalutValue1 == "E1M") { defalutValue1 = "GetOneMonthDateBeforeClosingDate"; }
                    else if (defalutValue1 == "E52W") { defalutValue1 = "Get52WeekDateBeforeClosingDate"; }
                    else if (defalutValue1 == "E2W") { defalutValue1 = "GetTwoWeekDateBeforeClosingDate"; }
                    else if (defalutValue1 == "E1W") { defalutValue1 = "GetOneWeekDateBeforeClosingDate"; }
                    else if (defalutValue1 == "EP") { defalutValue1 = "GetTradingDateBeforeClosingDate"; }
                    else if (defalutValue1 == "MS") { defalutValue1 = "GetThisMonthFirstDay"; }
                    else if (defalutValue1 == "YS") { defalutValue1 = type == "101" ? "GetThisYearStartDate" : "GetThisYearFirstDay"; }
                    else if (defalutValue1 == "S") { defalutValue1 = "GetListingFirstDate"; }
                    else if (defalutValue1 == "P") { defalutValue1 = "GetLastTradingDate"; }
                    else if (defalutValue1 == "N")
                    {
                        // For "N" the result depends on the type: 121, 284 and 520 give
                        // GetLatestDay, 102, 119 and 535 give GetLastestClosingDate, 100 gives
                        // GetLatestPhase, and the other types in this group keep "N".
                        if ((type == "121" || type == "284") || type=="520") defalutValue1 = "GetLatestDay";
                        if ((type == "119" || type == "102" || type == "267" || type == "173") || type == "535") defalutValue1 = "GetLastestClosingDate";
                        if (type == "100") defalutValue1 = "GetLatestPhase";
                    }
                    break;
                default:
                    break;
            }
            return defalutValue1;
        }
        /// <summary>
        /// Builds a reference to an indicator: OutId is the given number and Text is the category
        /// name, followed in parentheses by the caption lines after the first when the parameter
        /// caption has more than one line. Example: caption "h\r\na\r\nb" on name "X" gives
        /// "X(a,b)".
        /// </summary>
        private ReferenceParamInfo CreateRerfrenceInd(int key,IndicatorEntity indicator)
        {
            string text_str = indicator.CategoryName;
            string prompt_str = IndicatorParamUtil.GetParaCaption(indicator);
            string[] htArry = prompt_str.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            if (htArry.Length > 1)
            {
                text_str += "(";
                for (int i = 1; i < htArry.Length; i++)
                {
                    text_str += htArry[i] + ",";
                }
                
                // Drops the trailing comma left by the loop.
                text_str = text_str.Remove(text_str.Length - 1);
                text_str += ")";
            }
            ReferenceParamInfo rppObject = new ReferenceParamInfo();
            rppObject.OutId = key;
            rppObject.Text = text_str;
            rppObject.Indicator = indicator;
            return rppObject;
        }
        /// <summary>
        /// Reads an orderby line into rankFilter's sort list, replacing any list set earlier.
        /// Example: "$orderby=RA(#1)=&gt;RD(#2)" gives entries with headers "RA(#1)" and "RD(#2)"
        /// sharing one dictionary with keys 1 and 2; with nothing after '=', the list is empty.
        /// </summary>
        private void OperateOrderby(string orderBy)
        {
            List<RaRdExpress> raRdList = new List<RaRdExpress>();
            string[] rorArr = orderBy.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
            Dictionary<int, IndicatorEntity> dict = new Dictionary<int, IndicatorEntity>();
            if (rorArr.Length > 1)
            {
                // Uses the text after the first '=' only, with all square brackets removed, and
                // splits it on "=>".
                string data = orderBy.Substring(orderBy.IndexOf('=') + 1).Replace("[", "").Replace("]", "");
                string[] dataArr = data.Split(new string[] { "=>" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string raRd in dataArr)
                {
                    string val = raRd;
                    if (raRd.StartsWith("RA"))
                    {
                        val = raRd.Replace("RA(", "").Replace(")", "");
                    }
                    if (raRd.StartsWith("RD"))
                    {
                        val = raRd.Replace("RD(", "").Replace(")", "");
                    }
                    int colNo;
                    // A term whose column does not parse still gets an entry; only its key is
                    // missing from the dictionary.
                    if (Int32.TryParse(val.Replace("#", ""), out colNo))
                    {
                        // Values stay null; only the column numbers are recorded.
                        dict[colNo] = null;
                    }
                    RaRdExpress ra = new RaRdExpress();
                    ra.ColumnNoExpress = raRd;
                    ra.Header = raRd;
                    raRdList.Add(ra);
                }
            }
            foreach (RaRdExpress ra in raRdList)
            {
                // Every entry refers to the same dictionary object.
                ra.ColNoIndDict = dict;
            }
            rankFilter.RaRdList = raRdList;
            // The null-value handling map is reset to empty on every call.
            rankFilter.NullTypeDict = new Dictionary<string, NullValueType>();
        }
        /// <summary>
        /// Normalizes a filter expression and stores it as the helper's valid expression: after the
        /// prefix, all brackets and a leading '=' are stripped, each function form is rewritten by
        /// the two-argument overload until none is left, and LOG10 becomes LOG. The last expression
        /// parsed in a command is the one kept.
        /// </summary>
        private void OperateExp(string exp)
        {
            string s1 = exp.Replace("$filterExpression", "").Replace("[", "").Replace("]", "").Trim();
            if (s1.StartsWith("="))
            {
                s1 = s1.Substring(1);
            }
            string s2 = "IsNull";
            // Each pass rewrites the first occurrence; tops and bottoms also record their counts
            // in topDict and bottomDict for AddFilter.
            while (s1.Contains(s2))
            {
                s1 = OperateExp(s1, s2);
            }
            s2 = "IsNotNull";
            while (s1.Contains(s2))
            {
                s1 = OperateExp(s1, s2);
            }
            s2 = "tops";
            while (s1.Contains(s2))
            {
                s1 = OperateExp(s1, s2);
            }
            s2 = "bottoms";
            while (s1.Contains(s2))
            {
                s1 = OperateExp(s1, s2);
            }
            // The negated form goes first, since its text also holds CONTAINANY.
            s2 = "not CONTAINANY";
            while (s1.Contains(s2))
            {
                s1 = OperateExp(s1, s2);
            }
            s2 = "CONTAINANY";
            while (s1.Contains(s2))
            {
                s1 = OperateExp(s1, s2);
            }
            s2 = "UnContainAny";
            while (s1.Contains(s2))
            {
                s1 = OperateExp(s1, s2);
            }
            s2 = "CONTAINALL";
            while (s1.Contains(s2))
            {
                s1 = OperateExp(s1, s2);
            }
            if (s1.Contains("LOG10"))
            {
                s1 = s1.Replace("LOG10", "LOG");
            }
            // Computed on the rewritten text, which now holds the =, <>, CONTAIN and NOTCONTAIN
            // forms added above.
            stockFilterHelper.IsHasOperator = IsHasOperator(s1);
            stockFilterHelper.ValidExpress = s1;
        }
        /// <summary>
        /// Rewrites the first call of one function in the expression; the call runs from the
        /// function name to the first ')' after it, so nested parentheses are not supported, and
        /// its arguments are split on ','. Examples: "CONTAINANY(#3,'a','b')" becomes "#3
        /// CONTAIN('a|b')", CONTAINALL joins with '&amp;', "not CONTAINANY(#3,'a','b')" becomes "#3
        /// NOTCONTAIN('a&amp;b')", UnContainAny gives NOTCONTAIN with '|', "IsNull(#4)" becomes
        /// "#4=NULL", and "tops(#2,10)" records 10 for "#2" and becomes "#2".
        /// </summary>
        private string OperateExp(string express, string oper)
        {
            string beginExp = "";
            string endExp = "";
            Boolean isContain = false;
            Boolean isExistOrContain = false;
            Boolean isExistAndContain = false;
            Boolean isTop = false;
            Boolean isBottom = false;
            switch (oper)
            {
                case "IsNull":
                    beginExp = "IsNull";
                    endExp = "=NULL";
                    break;
                case "IsNotNull":
                    beginExp = "IsNotNull";
                    endExp = "<>NULL";
                    break;
                case "CONTAINANY":
                    beginExp = "CONTAINANY";
                    endExp = " CONTAIN";
                    isContain = true;
                    isExistOrContain = true;
                    break;
                case "UnContainAny":
                    beginExp = "UnContainAny";
                    endExp = " NOTCONTAIN";
                    isContain = true;
                    isExistOrContain = true;
                    break;
                case "CONTAINALL":
                    beginExp = "CONTAINALL";
                    endExp = " CONTAIN";
                    isContain = true;
                    isExistAndContain = true;
                    break;
                case "not CONTAINANY":
                    beginExp = "not CONTAINANY";
                    endExp = " NOTCONTAIN";
                    isContain = true;
                    isExistAndContain = true;
                    break;
                case "tops":
                    beginExp = "tops";
                    isTop = true;
                    break;
                case "bottoms":
                    beginExp = "bottoms";
                    isBottom = true;
                    break;
            }
            // A name absent from the text would make IndexOf return -1 and Substring throw; the
            // callers' Contains checks keep that from happening.
            int operStart = express.IndexOf(beginExp);
            string subStr = express.Substring(operStart);
            int closeIndex = subStr.IndexOf(")");
            string callText = subStr.Substring(0, closeIndex);
            int openIndex = callText.IndexOf("(");
            string argText = callText.Substring(openIndex + 1);
            string id = argText.Replace("[", "").Replace("]", "");
            string operatorStr = "";
            if (isContain)
            {
                string[] callArgs = argText.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                id = callArgs[0];
                for (int i = 1; i < callArgs.Length; i++)
                {
                    if (!string.IsNullOrEmpty(operatorStr))
                    {
                        if (isExistOrContain)
                            operatorStr += "|";
                        if (isExistAndContain)
                            operatorStr += "&";
                    }
                    operatorStr += callArgs[i].Replace("'", "");
                }
                // With only the column argument, operatorStr stays empty and nothing follows the
                // CONTAIN keyword.
                if (!string.IsNullOrEmpty(operatorStr))
                    operatorStr = "(" + "'" + operatorStr + "'" + ")";
            }
            if (isTop || isBottom)
            {
                string[] callArgs = argText.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                id = callArgs[0];
                int num;
                // A count that does not parse is stored as 0, and a missing count throws on
                // callArgs[1].
                Int32.TryParse(callArgs[1], out num);
                if (isTop)
                {
                    topDict[id] = num;
                }
                if (isBottom)
                {
                    bottomDict[id] = num;
                }
                // Replace rewrites every identical copy of the call text, not just the first.
                express = express.Replace(callText + ")", id).Trim();
            }
            else
            {
                express = express.Replace(callText + ")", id + endExp + operatorStr);
            }
            return express;
        }
        /// <summary>
        /// Sets the indicator's CustomerId and registers its filter under colNo: a tops count for
        /// "#colNo" gives TenMax with that count, else a bottoms count gives TenMin, else no
        /// ranking mode and count 0. The keys match only when the expression uses the same column
        /// numbers as the $##n lines.
        /// </summary>
        private void AddFilter(int colNo,IndicatorEntity indicator)
        {
            indicator.CustomerId = DataCore.CreateInstance().GetIndicatorCusotmerId(indicator);
            string id = "#" + colNo.ToString();
            if (topDict.ContainsKey(id))
            {
                stockFilterHelper.Fileter(colNo, indicator.CustomerId, TableContextMenu.MenuItemMode.TenMax, "",0,0, topDict[id], true, "");
            }
            else if (bottomDict.ContainsKey(id))
            {
                stockFilterHelper.Fileter(colNo, indicator.CustomerId, TableContextMenu.MenuItemMode.TenMin, "",0,0, bottomDict[id], true, "");
            }
            else
            {
                stockFilterHelper.Fileter(colNo, indicator.CustomerId, TableContextMenu.MenuItemMode.None, "", 0, 0, 0, true, "");
            }
        }
        /// <summary>
        /// Deletes the stock plan template whose id is read from the URL; an empty URL is only
        /// logged, and a URL yielding no id does nothing.
        /// </summary>
        public static void DeleteTemplate(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                LogUtility.LogTableMessage("策略模板：删除模板URL=" + url);
                return;
            }
            LogUtility.LogTableMessage("策略模板：删除模板URL=" + url);
            string id = CollectIndicator.Intance.AnalysisUrl(url);
            if (string.IsNullOrEmpty(id))
                return;
            CollectIndicator.Intance.DeletePlanTemplate(BrowserType.STOCK, id);
        }
        /// <summary>
        /// Forwards the map to CollectIndicator for stock templates; a null or empty map does
        /// nothing.
        /// </summary>
        public static void UpdateTemplate(Dictionary<string, GroupInfoEntity> urlNameDict)
        {
            if (urlNameDict == null || urlNameDict.Count == 0)
                return;
            CollectIndicator.Intance.UpdateTemplateForPlanTempalte(BrowserType.STOCK, urlNameDict);
        }
        /// <summary>
        /// Same guard as UpdateTemplate, forwarding to RefreshTemplateCriteria.
        /// </summary>
        public static void RefreshTemplateCriteria(Dictionary<string, GroupInfoEntity> urlNameDict)
        {
            if (urlNameDict == null || urlNameDict.Count == 0)
                return;
            CollectIndicator.Intance.RefreshTemplateCriteria(BrowserType.STOCK, urlNameDict);
        }

        /// <summary>
        /// Sends the request for the command set and records its message id so the reply can be
        /// matched; TemplateDownComplated is raised right after sending, before any reply, and only
        /// when it has subscribers.
        /// </summary>
        public void RequestData()
        {
            try
            {
                TestAnalysisDataPacket dataPacket = new TestAnalysisDataPacket();
                requestIdList.Add(dataPacket.MsgId);
                ConnectManager.CreateInstance().Request(dataPacket);
                if (TemplateDownComplated != null)TemplateDownComplated();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Asks the server for the definitions of every code in indCodeList and keeps the filter
        /// id, parameter info and command text under the packet's message id so the reply can
        /// resume the right command; an empty code list sends nothing.
        /// </summary>
        private void RequestIndicatorEntityList(string id, string cmd, string paramInfo)
        {
            if (indCodeList == null || indCodeList.Count == 0)
                return;
            IndicatorEntityListDataPacket packet = new IndicatorEntityListDataPacket(indCodeList, new List<string>());
            int msgId = packet.MsgId;
            msgIdFilterIdDict[msgId] = id;
            msgIdFilterParamInfoDict[msgId] = paramInfo;
            msgCmdDict[msgId] = cmd;
            ConnectManager.CreateInstance().Request(packet);
        }
        /// <summary>
        /// Routes packets from the shared connection by request type, ignoring those whose message
        /// id this instance did not send: a successful command-set reply fills the queue and starts
        /// it, an update reply only clears its id, and an indicator-list reply completes the
        /// waiting command. Exceptions, including those from the build and save it triggers, are
        /// logged and stop here.
        /// </summary>
        void CommonAnalysis_DataPacketReceived(object sender, CalveTor.Data.Define.DataPacketEventArgs e)
        {
            try
            {
                switch (e.DataPacket.RequestId)
                {
                    case RequestType.TestAnysis:
                        if (requestIdList == null || !requestIdList.Contains(e.DataPacket.MsgId))
                            return;
                        // A failed reply keeps its id in the list and starts nothing.
                        if (e.Success)
                        {
                            TestAnalysisDataPacket dataPacket = e.DataPacket as TestAnalysisDataPacket;
                            requestIdList.Remove(dataPacket.MsgId);
                            // The shared filter and parameter maps are copied into this instance's
                            // queue and then cleared, so a later reply does not deliver the same
                            // commands again; a filter id already queued is overwritten.
                            if (IndicatorTableDataCore.FilterInfoDict!= null)
                            {
                                foreach (string k in IndicatorTableDataCore.FilterInfoDict.Keys)
                                {
                                     filterDict[k] = IndicatorTableDataCore.FilterInfoDict[k];
                                }
                                IndicatorTableDataCore.FilterInfoDict.Clear();
                            }
                            if (IndicatorTableDataCore.FilterPramterDict !=null)
                            {
                                foreach (string k in IndicatorTableDataCore.FilterPramterDict.Keys)
                                {
                                    filterPramterDict[k] = IndicatorTableDataCore.FilterPramterDict[k];
                                }
                                IndicatorTableDataCore.FilterPramterDict.Clear();
                            }
                           
                            // Starts the queue; the commands then follow one another through
                            // SaveTemplate.
                            OperateCommand();
                        }
                        break;
                    case RequestType.TestAnysisUpdate:
                        if (updateMsgIdList == null || !updateMsgIdList.Contains(e.DataPacket.MsgId))
                            return;
                        // The id is removed whether or not the update succeeded; nothing else is
                        // done with the reply.
                        updateMsgIdList.Remove(e.DataPacket.MsgId);
                        if (e.Success)
                        {
                        }
                        break;
                    case RequestType.IndicatorEntityList:
                        if (msgIdFilterIdDict == null || e.DataPacket == null || !msgIdFilterIdDict.ContainsKey(e.DataPacket.MsgId))
                            return;
                        if (e.DataPacket.RequestId != RequestType.IndicatorEntityList)
                            return;
                        // The filter id is removed, so a repeated reply with the same message id
                        // is ignored.
                        string id = msgIdFilterIdDict[e.DataPacket.MsgId];
                        msgIdFilterIdDict.Remove(e.DataPacket.MsgId);
                        string paramInfo = "";
                        if (msgIdFilterParamInfoDict != null && msgIdFilterParamInfoDict.ContainsKey(e.DataPacket.MsgId))
                        {
                            paramInfo = msgIdFilterParamInfoDict[e.DataPacket.MsgId];
                            msgIdFilterParamInfoDict.Remove(e.DataPacket.MsgId);
                        }
                        IndicatorEntityListDataPacket indICtorPacket = e.DataPacket as IndicatorEntityListDataPacket;
                        // indDict holds one entry per requested code, so differing counts mean
                        // codes are missing from the reply; they are logged, stay null in indDict,
                        // and make Copy throw when a column using them is built.
                        if (indDict.Count != indICtorPacket.IndicatorEntityDict.Count)
                        {
                            string strNo = "";
                            foreach (string code in indCodeList)
                            {
                                if(!indICtorPacket.IndicatorEntityDict.ContainsKey(code))
                                {
                                    if (!string.IsNullOrEmpty(strNo)) strNo += ",";
                                    strNo += code;
                                }
                            }
                            LogUtility.LogTableMessage("指标个数不一致，缺少指标:" + strNo);
                        }
                        foreach (string indcode in indICtorPacket.IndicatorEntityDict.Keys)
                        {
                            // Replaces the placeholders in the current per-command indDict with
                            // the returned definitions before the build resumes.
                            indDict[indcode] = indICtorPacket.IndicatorEntityDict[indcode];
                        }
                        AnalysisIndicatorParamAndSave(id, paramInfo);
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Unsubscribes from packets, clears the static event for every instance, empties and nulls
        /// the collections, and disposes the shared UpDownFile and ConnectManager instances before
        /// forcing a collection. After this, OperateCommand stops on the null queue and other
        /// members would throw on the null fields.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // A new delegate for the same method on this instance removes the handler added in
                // the constructor, since delegate removal compares target and method.
                ConnectManager.CreateInstance().DataPacketReceived -= new EventHandler<CalveTor.Data.Define.DataPacketEventArgs>(CommonAnalysis_DataPacketReceived);
                TemplateDownComplated = null;
                if (indicatorList != null)
                {
                    indicatorList.Clear();
                    indicatorList.TrimExcess();
                    indicatorList = null;
                }
                ListStringDispose(categoryCodeList);
                ListStringDispose(delStockCodeList);
                ListStringDispose(indCodeList);
                ListIntDispose(requestIdList);
                ListIntDispose(updateMsgIdList);
                stockFilterHelper = null;
                indDict = null;
                colNoIndCodeDict = null;
                colNoParamDict = null;
                colNoIndDict = null;
                cusIndExpressDict = null;
                cusIndIdAndIndCodeDict = null;
                cusIndIdAndParamDict = null;
                addStockCodeDict = null;
                rankFilter = null;
                noidDict = null;
                msgCmdDict = null;
                msgIdFilterIdDict = null;
                msgIdFilterParamInfoDict = null;
                topDict = null;
                bottomDict = null;
                idUrlDict = null;
                filterDict = null;
                filterPramterDict = null;
                filterIdNameDict = null;
               
                UpDownFile.Intance.Dispose();
                ConnectManager.CreateInstance().Dispose();
                GC.Collect();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Empties the list and trims its capacity; a null list is skipped.
        /// </summary>
        private void ListIntDispose(List<int> intList)
        {
            if (intList == null)
                return;
            intList.Clear();
            intList.TrimExcess();
            intList = null;
        }
        /// <summary>
        /// Same as ListIntDispose, for string lists.
        /// </summary>
        private void ListStringDispose(List<string> intList)
        {
            if (intList == null)
                return;
            intList.Clear();
            intList.TrimExcess();
            intList = null;
        } 
    }
}
