/*
 * Fetches bond issuers' bond lists and valuation histories over HTTP, caches them per security
 * code in static dictionaries, and hands results back through the BondInDataReceive event.
 * SendRequestBondsInData runs GetBondsInData on a pool thread through delegate BeginInvoke, and
 * receiveData ends that call and passes the packet to the caller's context. GetBondsInData answers
 * from cache when it can. Otherwise it reads page 1, then the remaining pages given by "pages",
 * masks permission-restricted bond-list columns, stores one copy and returns another.
 * GetSwitchElement and GetNameByCode are synchronous lookups, and Dispose empties all static
 * caches and resets the singleton.
 */
using CalveTor.Data.DataPacket;
using CalveTor.Global;
using EmCore;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace CalveTor.Data.DataCore.Analysis
{
    public class BondsInDataCore
    {

        #region 委托事件
        /// <summary>
        /// Subscribers get the copied request packet; ResultData is set only when data came from
        /// cache or the server, and is otherwise left as the copy carried it.
        /// </summary>
        public delegate void BondInDataReceiveHandler(BondInDataPacket bondInDataPacket);
        /// <summary>
        /// Raised after each SendRequestBondsInData on the thread that sent it, through its
        /// SynchronizationContext as ConnectManager's replies are; on a pool thread when it had none.
        /// </summary>
        public event BondInDataReceiveHandler BondInDataReceive;
        #endregion
        #region 参数
        /// <summary>
        /// Exists so GetBondsInData can be started with BeginInvoke and finished with EndInvoke in
        /// receiveData.
        /// </summary>
        private delegate BondInDataPacket BondsInDataHandler(BondInDataPacket bondInDataPacket);
        private DorsaTec.DataQuery _dataQuery;
        private EmAppBase.IApp _app;
        /// <summary>
        /// Shared instance handed out by CreateInstance and set back to null by Dispose.
        /// </summary>
        private static BondsInDataCore _bondsInDataCore;
        /// <summary>
        /// Static, so requests from any instance run GetBondsInData one after another.
        /// </summary>
        private static readonly object _requestLock = new object();
        /// <summary>
        /// Set by the first CreateInstance call and cleared by Dispose; while set, callers wait for
        /// _bondsInDataCore to exist.
        /// </summary>
        private static bool _isCreating = false;
        private string _url;
        /// <summary>
        /// Key looked up in the URL server list; the resulting base address is put in front of
        /// every path constant below.
        /// </summary>
        private const string URL_NAME = "YBQSJ";

        //发债主体详情-发债主体
        private const string BondsIn_Bonds = "/choice/api/data/v1/get?reportName=RPT_ISSUER_BOND_NEWEST&columns=BOND_NAME_ABBR,SECUCODE,VALYTM,GJSYLZZZSYXGS,MRTYDATE,STR_ISSUESDATE,STR_DCZCYJFL,DEC_TOMRTYYEAR2,REMAINVOL,DEC_NEWRATE,ZDRZXPJ&quoteColumns=&filter=(ORG_CODE=\"{0}\")&pageNumber={1}&pageSize=5000&sortTypes=-1,-1&sortColumns=ISSUESDATE,SECUCODE&source=choice&client=SW";
        //发债主体详情-估值数据
        private const string BondsIn_Values = "/choice/api/data/v1/get?reportName=RPT_ISSUER_HISTOR_VALUATION&columns=VALUE_DATE,VALYTM,GJSYLZZZSYXGS,GZSYLWHJYZX,GJSYLSHQSS&quoteColumns=&filter=(secucode=\"{0}\")(startdate>='{1}')(enddate<='{2}')&pageNumber={3}&pageSize=30000&sortTypes=1&sortColumns=VALUE_DATE&source=choice&client=SW";

        //发债主体-获取自选股
        private const string Self_Switch = "/choice/api/data/v1/get?reportName=RPT_ISSUER_SELF_SELECTED&columns=ISSUE_SECUCODE&quoteColumns=&filter=(SECUCODE in ({0}))&pageNumber=&pageSize=10000&sortTypes=&sortColumns=&source=choice&client=SW";


        //发债主体详情-标题信息
        private const string WebUrl = "/choice/api/data/v1/get?reportName=RPT_ISSUER_SELF_SELECTED&columns=ORG_NAME&quoteColumns=&filter=(SECUCODE in ({0}))&pageNumber=&pageSize=10000&sortTypes=&sortColumns=&source=choice&client=SW";

        #region 数据缓存
        //数据有效期
        private static Dictionary<string, DateTime[]> bondInValueDateDic = new Dictionary<string, DateTime[]>();
        //发债数据
        private static Dictionary<string, DataTable> bondInDataDic = new Dictionary<string, DataTable>();
        //估值数据
        private static Dictionary<string, DataTable> bondInValueDic = new Dictionary<string, DataTable>();
        //发债人代码，名称
        private static Dictionary<string, string> IssuerCodeNameDic = new Dictionary<string, string>();
        //中债权限数据
        private static Dictionary<string, bool> chinaNationalDebtDic = new Dictionary<string, bool>();
        //缓存同步锁
        private static readonly object _cacheLock = new object();
        #endregion
        #endregion
        #region 属性
        /// <summary>
        /// Resolved on first use and kept in _url; if the lookup yields an empty string, the next
        /// access asks the server list again.
        /// </summary>
        public string URL
        {
            get
            {
                if (string.IsNullOrEmpty(_url)) _url = EmHost.PublicInterfaceForModel.GetUrlFromUrlServerList(URL_NAME);
                return _url;
            }
        }
        #endregion
        #region 构造函数
        /// <summary>
        /// Dispose sets the static caches to null, so these checks rebuild them when a new instance
        /// is created after a Dispose.
        /// </summary>
        private BondsInDataCore()
        {
            if (bondInValueDateDic == null)
            {
                bondInValueDateDic = new Dictionary<string, DateTime[]>();
            }
            if (bondInDataDic == null)
            {
                bondInDataDic = new Dictionary<string, DataTable>();
            }
            if (bondInValueDic == null)
            {
                bondInValueDic = new Dictionary<string, DataTable>();
            }
            if (IssuerCodeNameDic == null)
            {
                IssuerCodeNameDic = new Dictionary<string, string>();
            }
            if (chinaNationalDebtDic == null)
            {
                chinaNationalDebtDic = new Dictionary<string, bool>();
            }
            _app = EmAppBase.ServiceHelper.GetService<EmAppBase.IApp>();
            // Every HTTP call in this class goes through this DataQuery with a timeout argument of
            // 30000.
            _dataQuery = _app.DataQuery;
        }
        #endregion

        #region 方法
        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="bondInDataPacket"></param>
        public void SendRequestBondsInData(BondInDataPacket bondInDataPacket)
        {
            // One request at a time: the page asks for the same issuer twice at once (the panel opening and the row
            // selected), and both would write the shared caches together.
            BondsInDataHandler bondsInDataHandler = delegate(BondInDataPacket packet) { lock (_requestLock) return GetBondsInData(packet); };
            // Read on the calling thread before BeginInvoke, because the completion callback runs
            // on a pool thread whose own context would be of no use.
            System.Threading.SynchronizationContext context = System.Threading.SynchronizationContext.Current;
            // The delegate is passed as the async state so receiveData can call EndInvoke on that
            // same delegate, which yields the result and rethrows anything GetBondsInData threw.
            bondsInDataHandler.BeginInvoke(bondInDataPacket, ar => receiveData(ar, context), bondsInDataHandler);
        }

        /// <summary>
        /// 异步数据处理
        /// </summary>
        /// <param name="ar"></param>
        private void receiveData(IAsyncResult ar, System.Threading.SynchronizationContext context)
        {
            try
            {
                BondsInDataHandler bondsInDataHandler = ar.AsyncState as BondsInDataHandler;
                BondInDataPacket bondInDataPacket = bondsInDataHandler.EndInvoke(ar);
                // Copied to a local so an unsubscribe between the null test and the call cannot
                // leave a null handler.
                BondInDataReceiveHandler handler = BondInDataReceive;
                // Post only queues the handler, so it runs after this method returns and its
                // exceptions are not caught by the catch below; the direct call in the else branch
                // is covered by it.
                if (handler != null && context != null)
                    context.Post(state => handler(bondInDataPacket), null);
                else if (handler != null)
                    handler(bondInDataPacket);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="bondInDataPacket"></param>
        /// <returns></returns>
        private BondInDataPacket GetBondsInData(BondInDataPacket bondInDataPacket)
        {
            // The reply is a copy, so the caller's request packet is never written to; every exit
            // below returns this copy.
            BondInDataPacket re = bondInDataPacket.Copy<BondInDataPacket>();
            try
            {
                if (bondInDataPacket == null) return re;
                string url = string.Empty;
                #region 数据判断

                // isValueData chooses between the valuation history query and the bond list query.
                if (bondInDataPacket.isValueData)
                {
                    if (bondInValueDateDic.ContainsKey(bondInDataPacket.SecCode))
                    {
                        // A hit needs the cached range to cover the requested one: cached [S0,E0]
                        // serves request [S,E] only when S0 <= S and E <= E0, and the whole cached
                        // table is returned without cutting it down to [S,E].
                        if (bondInValueDateDic[bondInDataPacket.SecCode][0] <= bondInDataPacket.Start &&
                            bondInValueDateDic[bondInDataPacket.SecCode][1] >= bondInDataPacket.End)
                        {
                            // Copied so a receiver that edits the table cannot change the cache.
                            re.ResultData = bondInValueDic[bondInDataPacket.SecCode].Copy();
                            return re;
                        }
                    }
                    url = URL + BondsIn_Values;
                    // Placeholders are {0} security code, {1} start date, {2} end date and {3}
                    // page number, here page 1.
                    url = string.Format(url, bondInDataPacket.SecCode, bondInDataPacket.Start.ToString("yyyy-MM-dd"), bondInDataPacket.End.ToString("yyyy-MM-dd"), 1);
                }
                else
                {
                    // The bond list cache is keyed by code only and has no expiry; it is emptied
                    // only by Dispose.
                    if (bondInDataDic.ContainsKey(bondInDataPacket.SecCode))
                    {
                        re.ResultData = bondInDataDic[bondInDataPacket.SecCode].Copy();
                        return re;
                    }
                    url = URL + BondsIn_Bonds;
                    // {0} fills the ORG_CODE filter with SecCode and {1} is the page number.
                    url = string.Format(url, bondInDataPacket.SecCode, 1);
                }
                #endregion
                #region 获取数据

                if (!string.IsNullOrEmpty(url))
                {
                    byte[] jsonByte = _dataQuery.QueryHttp(url, 30000);

                    // A null or empty reply skips everything and returns the copy with ResultData
                    // unset, and nothing is cached.
                    if (jsonByte != null && jsonByte.Length > 0)
                    {
                        string jsonStr = Encoding.UTF8.GetString(jsonByte);
                        JObject ResultJSO = JObject.Parse(jsonStr);
                        List<string> codeList = new List<string>(50);
                        // A reply without result or result.data ends here uncached, so the next
                        // request for the code queries the server again.
                        if ((ResultJSO["result"] == null) ||
                            string.IsNullOrEmpty(ResultJSO["result"].ToString()) ||
                            (ResultJSO["result"]["data"] == null) ||
                            string.IsNullOrEmpty(ResultJSO["result"]["data"].ToString()))
                        {
                            return re;
                        }
                        DataTable todayActive = JSONHelper.DeserializeObject<DataTable>(ResultJSO["result"]["data"].ToString());
                        if (todayActive != null)
                        {
                            // Column 1 is read as the security code; the bond list query puts
                            // SECUCODE second in its column list. The codes feed the permission
                            // check below.
                            if (!re.isValueData)
                            {
                                foreach (DataRow row in todayActive.Rows)
                                    codeList.Add(row.ItemArray[1].ToString());
                            }

                            // Pages 2 to "pages" are fetched with the same template and a rising
                            // page number; for example pages = 3 makes two more requests, with i =
                            // 2 and i = 3.
                            int totalpages = JSONHelper.DeserializeObject<int>(ResultJSO["result"]["pages"].ToString());
                            if (totalpages > 1)
                            {
                                for (int i = 2; i <= totalpages; i++)
                                {
                                    // Each page has its own try, so a failed page is logged and
                                    // skipped and the table built from the other pages is still
                                    // returned and cached.
                                    try
                                    {
                                        if (bondInDataPacket.isValueData)
                                        {
                                            url = URL + BondsIn_Values;
                                            url = string.Format(url, bondInDataPacket.SecCode, bondInDataPacket.Start.ToString("yyyy-MM-dd"), bondInDataPacket.End.ToString("yyyy-MM-dd"), i);
                                        }
                                        else
                                        {
                                            url = URL + BondsIn_Bonds;
                                            url = string.Format(url, bondInDataPacket.SecCode, i);
                                        }
                                        byte[] jByte = _dataQuery.QueryHttp(url, 30000);
                                        // Unlike page 1 there is no length test; an empty array
                                        // makes JObject.Parse throw, which the per-page catch
                                        // logs.
                                        if (jByte != null)
                                        {
                                            string jStr = Encoding.UTF8.GetString(jByte);
                                            JObject jResultJSO = JObject.Parse(jStr);
                                            DataTable jToday = JSONHelper.DeserializeObject<DataTable>(jResultJSO["result"]["data"].ToString());
                                            if (jToday != null)
                                            {

                                                foreach (DataRow row in jToday.Rows)
                                                {
                                                    if (!bondInDataPacket.isValueData)
                                                        codeList.Add(row.ItemArray[1].ToString());
                                                    // Rows from later pages are appended to the page-1
                                                    // table, so the final table holds the pages in
                                                    // request order.
                                                    todayActive.ImportRow(row);
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
                                    }
                                }
                            }

                            if (!re.isValueData)
                            {
                                //判断是否有中债权限
                                JudgeCodesChinaDebet(codeList);
                                for (int i = 0; i < todayActive.Rows.Count; i++)
                                {
                                    // Column 2 is cleared when the code has no entry in the
                                    // permission cache or maps to false.
                                    if (!IshasZhongZhaiQX(todayActive.Rows[i][1].ToString()))
                                        todayActive.Rows[i][2] = DBNull.Value;

                                    // Column 3 is cleared when DataCore reports no such
                                    // permission; the call is repeated for each row.
                                    if (!DataCore.CreateInstance().IsHasZhongZhengQX())
                                        todayActive.Rows[i][3] = DBNull.Value;
                                }
                            }
                            if (bondInDataPacket.isValueData)
                            {
                                // Replaces any earlier range for the code, even a wider one,
                                // together with the table on the next line.
                                bondInValueDateDic[bondInDataPacket.SecCode] = new DateTime[] { bondInDataPacket.Start, bondInDataPacket.End };
                                // Valuation tables are cached as fetched; only bond-list tables
                                // are masked above.
                                bondInValueDic[bondInDataPacket.SecCode] = todayActive.Copy();
                            }
                            else
                            {
                                bondInDataDic[bondInDataPacket.SecCode] = todayActive.Copy();
                            }
                            // Reports the cell count, for example 120 rows by 11 columns gives
                            // 1320; cache hits return earlier and report nothing.
                            if (!re.isValueData) DataCore.CreateInstance().SetSumNum(todayActive.Rows.Count * todayActive.Columns.Count);
                        }
                        // A failed deserialize leaves ResultData null; otherwise the caller gets
                        // its own copy, separate from the cached one.
                        re.ResultData = todayActive == null ? null : todayActive.Copy();
                        return re;
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Exceptions from the outer path are logged, and the copy goes back without new
                // data.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
            return re;
        }

        /// <summary>
        /// paramsStr is placed into the "SECUCODE in (...)" filter exactly as given. Results are
        /// not cached, and null is returned on an empty reply or any error.
        /// </summary>
        public DataTable GetSwitchElement(string paramsStr)
        {

            DataTable todayActive = null;
            string url = URL + Self_Switch;
            try
            {
                // Formatting inside the try means a bad format is logged together with the URL.
                url = string.Format(url, paramsStr);


                byte[] jsonByte = _dataQuery.QueryHttp(url, 30000);

                if (jsonByte != null && jsonByte.Length > 0)
                {
                    string jsonStr = Encoding.UTF8.GetString(jsonByte);
                    JObject ResultJSO = JObject.Parse(jsonStr);

                    todayActive = JSONHelper.DeserializeObject<DataTable>(ResultJSO["result"]["data"].ToString());
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace + Environment.NewLine + "URL：" + url);
            }
            return todayActive;
        }


        /// <summary>
        /// 根据发债人代码获取发债名称
        /// </summary>
        /// <param name="paramsStr"></param>
        /// <returns></returns>
        public string GetNameByCode(string paramsStr)
        {
            // Names are served from IssuerCodeNameDic when present; a query that finds no row
            // returns "" and caches nothing, so each miss queries again.
            DataTable todayActive = null;
            string url = URL + WebUrl;
            try
            {
                // The null test is needed because Dictionary.ContainsKey throws on a null key.
                if (paramsStr != null && IssuerCodeNameDic.ContainsKey(paramsStr))
                {
                    return IssuerCodeNameDic[paramsStr];
                }

                url = string.Format(url, paramsStr);


                byte[] jsonByte = _dataQuery.QueryHttp(url, 30000);

                if (jsonByte != null && jsonByte.Length > 0)
                {
                    string jsonStr = Encoding.UTF8.GetString(jsonByte);
                    JObject ResultJSO = JObject.Parse(jsonStr);

                    todayActive = JSONHelper.DeserializeObject<DataTable>(ResultJSO["result"]["data"].ToString());
                    if (todayActive != null)
                    {
                        // Only the first row is used: the loop returns on its first pass.
                        foreach (DataRow row in todayActive.Rows)
                        {
                            // Column 0 is ORG_NAME, the only column this query asks for; it is
                            // stored trimmed.
                            IssuerCodeNameDic[paramsStr] = row[0].ToString().Trim();
                            return IssuerCodeNameDic[paramsStr];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace + Environment.NewLine + "URL：" + url);
            }
            return "";

        }




        /// <summary>
        /// Sends codes to the authority service in batches of 1600, since count is a double so the
        /// division is not integer division. For 3500 codes n = 3, giving ranges starting at 0,
        /// 1600 and 3200, with the last taking the remaining 300. An empty list makes n = 0 and no
        /// call at all.
        /// </summary>
        public void JudgeCodesChinaDebet(List<string> secuCodeList)
        {
            double count = 1600;
            int n = (int)Math.Ceiling(secuCodeList.Count / count);
            Dictionary<string, bool> iDic = null;
            for (int i = 0; i < n; i++)
            {
                if (i == n - 1)
                    iDic = EmAppBase.AuthenticationV2.ZzBySecucodesAuthority(secuCodeList.GetRange(i * (int)count, secuCodeList.Count - i * (int)count), EmAppBase.BaseConstEnum.ZzAuthResponseType.containExpired);
                else
                    iDic = EmAppBase.AuthenticationV2.ZzBySecucodesAuthority(secuCodeList.GetRange(i * (int)count, (int)count), EmAppBase.BaseConstEnum.ZzAuthResponseType.containExpired);
                // Only the merge is locked; the authority call above runs outside it. A code's
                // first answer is kept, and later answers for it are ignored until Dispose.
                lock (_cacheLock)
                if (iDic != null)
                {
                    foreach (KeyValuePair<string, bool> j in iDic)
                    {
                        if (!chinaNationalDebtDic.ContainsKey(j.Key))
                            chinaNationalDebtDic[j.Key] = j.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for an empty code or one that JudgeCodesChinaDebet has not recorded; the
        /// lock guards the shared dictionary.
        /// </summary>
        public bool IshasZhongZhaiQX(string secuCode)
        {
            lock (_cacheLock)
            if (!string.IsNullOrEmpty(secuCode) && chinaNationalDebtDic.ContainsKey(secuCode))
                return chinaNationalDebtDic[secuCode];
            return false;
        }


        #endregion

        #region 单例模式
        /// <summary>
        /// Once _isCreating is set, callers spin in 10 ms sleeps until the instance exists. After
        /// Dispose, the next call builds a new instance, and with it new caches.
        /// </summary>
        public static BondsInDataCore CreateInstance()
        {
            if (_isCreating)
            {
                while (_bondsInDataCore == null)
                {
                    System.Threading.Thread.Sleep(10);
                }
            }
            _isCreating = true;
            return _bondsInDataCore ?? (_bondsInDataCore = new BondsInDataCore());
        }
        #endregion

        #region IDisposable 成员
        /// <summary>
        /// The class does not declare IDisposable, so this runs only when called by name; the event
        /// list is cleared only on the instance this is called on.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_bondsInDataCore != null) _bondsInDataCore = null;
                if (bondInValueDateDic != null)
                {
                    bondInValueDateDic.Clear();
                    bondInValueDateDic = null;
                }
                if (bondInDataDic != null)
                {
                    bondInDataDic.Clear();
                    bondInDataDic = null;
                }
                if (bondInValueDic != null)
                {
                    bondInValueDic.Clear();
                    bondInValueDic = null;
                }
                if (IssuerCodeNameDic != null)
                {
                    IssuerCodeNameDic.Clear();
                    IssuerCodeNameDic = null;
                }
                if (chinaNationalDebtDic != null)
                {
                    chinaNationalDebtDic.Clear();
                    chinaNationalDebtDic = null;
                }
                BondInDataReceive = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
            finally
            {
                // Reset in finally so that even if clearing throws, a later CreateInstance does
                // not wait forever for an instance set to null.
                _isCreating = false;
            }
        }
        #endregion
    }
}
