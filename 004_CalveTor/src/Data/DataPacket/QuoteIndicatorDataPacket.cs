/*
 * Connects a quote API to charts. Request splits a chart's indicators into batches of up to 40
 * codes and sends each batch with the chart's stocks. Under a new GUID key it records the returned
 * message ids, the codes, the stocks and the chart id. When the API reports a message id,
 * QuoteApi_OnCmReceiveData queues the batch that owns it. The timer handler then reads the queued
 * batches' values, writes them into IndicatorTableDataCore.DoubleIndicatorDict and raises
 * QuoteReceiveData for each affected chart. The maps and the queue are shared by callers, the API
 * callback and the timer, and syncRoot guards them. Action starts the API and configures the
 * timer.
 */
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.Define;
using EmQDS.DataCenter;
using System;
using System.Collections.Generic;
using System.Timers;

namespace CalveTor.Data.DataPacket
{
  /// <summary>
  /// 行情数据接口
  /// </summary>
  public class QuoteIndicatorDataPacket
  {
    QuoteForDataCenterApi quoteApi;
    /// <summary>
    /// Maps a batch key (a GUID string) to the stocks requested in that batch, keyed by inner code.
    /// </summary>
    Dictionary<string, Dictionary<int, StockEntity>> msgInnerCodeStockDict;
    /// <summary>
    /// Maps a batch key to the chart id that owns the batch. CancelRequest scans this map to find
    /// all of a chart's batches.
    /// </summary>
    Dictionary<string, uint> chartIdMsgIdDict;
    /// <summary>
    /// Maps an indicator code to its CustomerId. The first Request(stockDict, ...) call creates it,
    /// and entries are never pruned. While it is still null, DataTimer_Elapsed returns without
    /// doing any work.
    /// </summary>
    Dictionary<string, int> indCodeIdDict;
    Dictionary<string, List<string>> msgIdIndCodeDict;
    /// <summary>
    /// Maps a batch key to the message ids the API returned for it. The callback searches these
    /// lists to trace a message id back to its batch.
    /// </summary>
    Dictionary<string, List<int>> guidMsgIdDict;
    /// <summary>
    /// Holds message ids whose data has not yet been read by the timer. When this list is empty
    /// while batches exist, the initial 200 ms loading phase ends.
    /// </summary>
    List<int> reqSumMsgIdList = null;
    /// <summary>
    /// Stays true until the first load completes. While it is set, the timer runs every 200 ms
    /// whatever RefreshType says.
    /// </summary>
    bool isFirst = true;
    private const int requestCount = 40;
    /// <summary>
    /// Holds batch keys the API has reported, waiting for the next timer tick. The callback adds
    /// each key at most once.
    /// </summary>
    List<string> msgKeyList;
    private readonly object syncRoot = new object();
    private Timer dataTimer;
    private int refreshType;

    /// <summary>
    /// 接收行情数据
    /// </summary>
    public event ReceiveDataHandler QuoteReceiveData;
    public event ApiReceiveQuoteDataHandler ApiReceiveQuoteData;
    public QuoteIndicatorDataPacket()
    {
      quoteApi = new QuoteForDataCenterApi();
      quoteApi.OnCmReceiveData += QuoteApi_OnCmReceiveData;
      msgKeyList = new List<string>();
      reqSumMsgIdList = new List<int>();

      msgInnerCodeStockDict = new Dictionary<string, Dictionary<int, StockEntity>> { };
      chartIdMsgIdDict = new Dictionary<string, uint> { };
      msgIdIndCodeDict = new Dictionary<string, List<string>> { };
      guidMsgIdDict = new Dictionary<string, List<int>> { };
      dataTimer = new Timer();
      dataTimer.Elapsed += DataTimer_Elapsed;
    }
    /// <summary>
    /// 刷新类型
    /// </summary>
    public int RefreshType
    {
      get { return refreshType; }
      // Mode 1 stops the timer at a 500 ms interval, and modes 2 and 3 start it at 60 s and 6 s.
      // Any other value is coerced to 1 with a 6 s interval and a stopped timer, and that choice
      // is persisted. While isFirst is set, the interval is then overridden to 200 ms and the
      // timer is started. The chosen mode only takes effect when DataTimer_Elapsed reassigns this
      // property after the first load.
      set
      {
        refreshType = value;
        switch (value)
        {
          case 1://极速
            dataTimer.Interval = 500;
            dataTimer.Stop();
            break;
          case 2://1分钟
            dataTimer.Interval = 60000;
            dataTimer.Start();
            break;
          case 3://6秒，推荐
            dataTimer.Interval = 6000;
            dataTimer.Start();
            break;
          default:
            refreshType = 1;
            dataTimer.Interval = 6000;
            dataTimer.Stop();
            Global.SerializeFormatHelper.SetQuoteFefreshType(refreshType);
            break;
        }

        if (isFirst)
        {
          dataTimer.Interval = 200;//200ms刷新一次初始数据

          dataTimer.Start();
        }
      }
    }
    /// <summary>
    /// On each tick, drains the queued batch keys, refreshes the shared indicator values and
    /// notifies charts. The timer is stopped while the work runs and restarted in finally, so ticks
    /// cannot overlap.
    /// </summary>
    private void DataTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
      try
      {
        if (msgInnerCodeStockDict == null || msgInnerCodeStockDict == null || chartIdMsgIdDict == null || indCodeIdDict == null || msgIdIndCodeDict == null || msgKeyList.Count == 0 || dataTimer == null)
          return;
        dataTimer.Stop();

        // The queue is copied and cleared under the lock, so keys reported during processing wait
        // for the next tick.
        List<string> tmpMsgKeyList = new List<string>();
        lock (syncRoot)
        {
          tmpMsgKeyList.AddRange(msgKeyList);
          msgKeyList.Clear();
        }

        #region  保存修改
        // Maps a chart id to the CustomerIds of indicators that received data.
        // updateStockIndCodeList collects the stock-plus-indicator keys whose stored value
        // changed.
        Dictionary<uint, List<int>> chartIdModifyIndIdDict = new Dictionary<uint, List<int>>();
        List<string> updateStockIndCodeList = new List<string>();
        lock (syncRoot)
        {
          foreach (string msgKey in tmpMsgKeyList)
          {
            Dictionary<int, StockEntity> stockDict = msgInnerCodeStockDict[msgKey];

            List<int> innerCodeList = new List<int>(stockDict.Count);
            foreach (int innerCode in stockDict.Keys)
            {
              innerCodeList.Add(innerCode);
            }

            List<string> indCodeList = msgIdIndCodeDict[msgKey];
            // The result maps each inner code to (indicator code, value) pairs. Codes outside this
            // batch's stocks, or missing from indCodeIdDict, are skipped below.
            var dataDict = quoteApi.GetData(innerCodeList, indCodeList);

            List<int> mIndIdList = new List<int>();
            foreach (var innerCode in dataDict.Keys)
            {
              if (!stockDict.ContainsKey(innerCode))
                continue;
              StockEntity stockEntity = stockDict[innerCode];
              foreach (var indData in dataDict[innerCode])
              {
                if (indCodeIdDict == null || !indCodeIdDict.ContainsKey(indData.Key))
                  continue;
                if (!mIndIdList.Contains(indCodeIdDict[indData.Key]))
                  mIndIdList.Add(indCodeIdDict[indData.Key]);
                // The key is the stock code followed by the indicator code; for example, 000001
                // and ABC give 000001ABC.
                string f10Key = stockEntity.StockCode + indData.Key;
                // Double.MinValue and Double.MaxValue mark a missing value, which removes any
                // stored entry instead of writing one. A value is listed as updated only if an
                // entry already existed with a different value; a first value is stored but not
                // listed.
                if (indData.Value != Double.MinValue && indData.Value != Double.MaxValue)
                {
                  if (IndicatorTableDataCore.DoubleIndicatorDict.ContainsKey(f10Key))
                  {
                    if (IndicatorTableDataCore.DoubleIndicatorDict[f10Key] != indData.Value)
                    {
                      updateStockIndCodeList.Add(f10Key);
                    }
                  }
                  IndicatorTableDataCore.DoubleIndicatorDict[f10Key] = indData.Value;
                }
                else
                {
                  if (IndicatorTableDataCore.DoubleIndicatorDict.ContainsKey(f10Key))
                    IndicatorTableDataCore.DoubleIndicatorDict.Remove(f10Key);
                }
              }
            }
            dataDict.Clear();

            if (chartIdMsgIdDict == null || !chartIdMsgIdDict.ContainsKey(msgKey))
              return;

            uint chartId = chartIdMsgIdDict[msgKey];

            // When one chart owns several batches, their id lists are merged, so the same id can
            // appear more than once.
            if (chartIdModifyIndIdDict.ContainsKey(chartId))
            {
              chartIdModifyIndIdDict[chartId].AddRange(mIndIdList);
            }
            else
            {
              chartIdModifyIndIdDict[chartId] = mIndIdList;
            }

            // Once a batch's data has been read, its message ids leave the pending list.
            if (guidMsgIdDict != null && guidMsgIdDict.ContainsKey(msgKey))
            {
              List<int> tmpMsgIdList = guidMsgIdDict[msgKey];
              foreach (int msgId in tmpMsgIdList)
              {
                reqSumMsgIdList.Remove(msgId);
              }
            }
          }
        }
        #endregion

        // Events are raised after the lock is released, so the API callback and Request are not
        // held up while handlers run.
        foreach (var chartId in chartIdModifyIndIdDict.Keys)
        {
          if (QuoteReceiveData != null)
            QuoteReceiveData(chartId, chartIdModifyIndIdDict[chartId], updateStockIndCodeList);
        }

        // The first load ends once every pending id has been read and at least one batch exists.
        // Reassigning RefreshType then replaces the 200 ms interval with the chosen mode.
        if (isFirst)
        {
          if (reqSumMsgIdList.Count == 0 && guidMsgIdDict != null && guidMsgIdDict.Count > 0)
          {
            isFirst = false;
            this.RefreshType = refreshType;
          }
        }
      }
      catch (Exception ex)
      {
        Global.LogUtility.LogTableMessage("数据中心：注销行情api失败 " + ex.Message + ex.StackTrace);
      }
      finally
      {
        // In mode 1 the timer restarts only while ids are pending, so it idles until the next
        // Request starts it. In other modes it always restarts.
        if (refreshType == 1)
        {
          if (reqSumMsgIdList.Count > 0 && dataTimer != null)
            dataTimer.Start();
        }
        else
        {
          if (dataTimer != null)
            dataTimer.Start();
        }
      }
    }
    /// <summary>
    /// 启动
    /// </summary>
    public void Action()
    {
      try
      {
        // The persisted refresh mode is applied first, so the timer is configured even when the
        // API is already running.
        this.RefreshType = Global.SerializeFormatHelper.GetQuoteFefreshType();
        if (quoteApi.IsApiStart)
          return;
        quoteApi.Start();
      }
      catch (Exception ex)
      {
        Global.LogUtility.LogTableMessage("数据中心：启动行情api失败 " + ex.Message + ex.StackTrace);
      }
    }
    /// <summary>
    /// 退出
    /// </summary>
    public void Quit()
    {
      try
      {
        quoteApi.Quit();
      }
      catch (Exception ex)
      {
        Global.LogUtility.LogTableMessage("数据中心：注销行情api失败 " + ex.Message + ex.StackTrace);
      }
    }
    /// <summary>
    /// 第一次时发送行情请求
    /// </summary>
    /// <param name="stockDict"></param>
    /// <param name="indList"></param>
    /// <param name="chartId"></param>
    public void Request(Dictionary<int, StockEntity> stockDict, List<IndicatorEntity> indList, uint chartId)
    {
      // The whole request runs under syncRoot, so the callback and the timer never see a
      // half-registered batch.
      lock (syncRoot)
      try
      {
        // Cancelling this chart's earlier batches first also drops their pending ids, while other
        // charts' pending ids stay tracked.
        CancelRequest(chartId);

        List<int> innerCodeList = new List<int>();
        foreach (int innerCode in stockDict.Keys)
        {
          innerCodeList.Add(innerCode);
        }

        // Kept across requests, so codes from every chart's request pass the filter in
        // DataTimer_Elapsed.
        if (indCodeIdDict == null)
          indCodeIdDict = new Dictionary<string, int>();
        List<string> indCodeList = new List<string>();
        // For example, 95 indicators give 95/40 = 2, plus 1 for the remainder, so 3 batches of 40,
        // 40 and 15 codes. sum is below 1 only when indList is empty. That branch still sends one
        // request with no codes and registers its key.
        int sum = indList.Count / requestCount;
        if (indList.Count % requestCount > 0) sum++;
        if (sum < 1)
        {
          indList.ForEach(t =>
          {
            indCodeList.Add(t.IndicatorCode);
            indCodeIdDict[t.IndicatorCode] = t.CustomerId;
          });

          List<int> msgIdList = quoteApi.Request(innerCodeList, indCodeList);

          reqSumMsgIdList.AddRange(msgIdList);

          // Each batch gets its own GUID key, so one chart can own several batches. All four maps
          // are filled under that same key.
          string key = Guid.NewGuid().ToString();

          guidMsgIdDict[key] = msgIdList;
          msgIdIndCodeDict[key] = indCodeList;
          msgInnerCodeStockDict[key] = stockDict;
          chartIdMsgIdDict[key] = chartId;
        }
        else
        {
          for (int i = 0; i < sum; i++)
          {
            // The last batch is clipped to the end of the list.
            int to = (i + 1) * requestCount;
            if (to > indList.Count)
              to = indList.Count;
            indCodeList = new List<string>(requestCount);
            for (int j = i * requestCount; j < to; j++)
            {
              IndicatorEntity indEntity = indList[j];
              indCodeIdDict[indEntity.IndicatorCode] = indEntity.CustomerId;
              indCodeList.Add(indEntity.IndicatorCode);
            }

            List<int> msgIdList = quoteApi.Request(innerCodeList, indCodeList);

            reqSumMsgIdList.AddRange(msgIdList);

            string key = Guid.NewGuid().ToString();

            guidMsgIdDict[key] = msgIdList;
            msgIdIndCodeDict[key] = indCodeList;
            msgInnerCodeStockDict[key] = stockDict;
            chartIdMsgIdDict[key] = chartId;
          }
        }

        // Mode 1 leaves the timer stopped once nothing is pending, so a new request has to start
        // it here.
        if (refreshType == 1 || refreshType == 2)
          dataTimer.Start();
      }
      catch (Exception ex)
      {
        Global.LogUtility.LogTableMessage("数据中心：请求实时行情数据 " + ex.Message + ex.StackTrace);
      }
    }

    /// <summary>
    /// Unlike the other overload, this one clears every pending id, not just this chart's, and
    /// sends all codes in one request. It registers the batch with an empty stock map, so
    /// DataTimer_Elapsed skips all of its values and notifies the chart with an empty id list. The
    /// current values can be read through GetData.
    /// </summary>
    public void Request(List<string> indicatorCodeList, List<int> innerCodeList, uint chartId)
    {
      lock (syncRoot)
      {
        reqSumMsgIdList.Clear();

        CancelRequest(chartId);

        List<int> msgIdList = quoteApi.Request(innerCodeList, indicatorCodeList);

        reqSumMsgIdList.AddRange(msgIdList);

        string key = Guid.NewGuid().ToString();

        guidMsgIdDict[key] = msgIdList;
        msgIdIndCodeDict[key] = indicatorCodeList;
        msgInnerCodeStockDict[key] = new Dictionary<int, StockEntity>();
        chartIdMsgIdDict[key] = chartId;
      }
    }
    /// <summary>
    /// Reads values directly from the API without touching the maps or IndicatorTableDataCore. The
    /// two lists are passed to the API in reverse order.
    /// </summary>
    public Dictionary<int, List<KeyValuePair<string, double>>> GetData(List<string> indicatorCodeList, List<int> innerCodeList)
    {
      return quoteApi.GetData(innerCodeList, indicatorCodeList);
    }
    /// <summary>
    /// 部份取消
    /// </summary>
    public void CancelRequest(uint chartId)
    {
      // Cancels every batch the chart owns. Their message ids are cancelled at the API and removed
      // from the pending list. Their keys are removed from all maps and from the queue, so a batch
      // that was already reported is no longer processed.
      lock (syncRoot)
      try
      {
        if (chartIdMsgIdDict == null || chartIdMsgIdDict.Count == 0)
          return;

        List<string> tmpMsgKeyList = new List<string>();
        List<int> msgIdList = new List<int>();

        foreach (string msgKey in chartIdMsgIdDict.Keys)
        {
          if (chartId != chartIdMsgIdDict[msgKey])
            continue;

          tmpMsgKeyList.Add(msgKey);
          msgIdList.AddRange(guidMsgIdDict[msgKey]);
        }

        // A chart with no registered batches returns before any API call is made.
        if (msgIdList.Count == 0)
          return;

        quoteApi.CancleRequest(msgIdList);
        reqSumMsgIdList.RemoveAll(msgIdList.Contains);

        foreach (string tmpMsgKey in tmpMsgKeyList)
        {
          chartIdMsgIdDict.Remove(tmpMsgKey);
          msgInnerCodeStockDict.Remove(tmpMsgKey);
          msgIdIndCodeDict.Remove(tmpMsgKey);
          msgKeyList.Remove(tmpMsgKey);
          guidMsgIdDict.Remove(tmpMsgKey);
        }
      }
      catch (Exception ex)
      {
        Global.LogUtility.LogTableMessage("数据中心：取消行情api请求 " + ex.Message + ex.StackTrace);
      }
    }

    /// <summary>
    /// Finds the first batch key whose id list contains msgId and is not already queued, queues it,
    /// and raises ApiReceiveQuoteData. If every matching key is already queued, nothing is queued
    /// and nothing is raised. packetStatus is not used.
    /// </summary>
    private void QuoteApi_OnCmReceiveData(int msgId, int packetStatus)
    {
      try
      {
        if (msgInnerCodeStockDict == null || guidMsgIdDict == null)
          return;

        bool queued = false;
        lock (syncRoot)
        {
          foreach (string msgIdKey in guidMsgIdDict.Keys)
          {
            if (!guidMsgIdDict[msgIdKey].Contains(msgId))
              continue;
            if (!msgKeyList.Contains(msgIdKey))
            {
              msgKeyList.Add(msgIdKey);
              queued = true;
              break;
            }
          }
        }
        if (queued && ApiReceiveQuoteData != null)
          ApiReceiveQuoteData(msgId);
      }
      catch (Exception ex)
      {
        Global.LogUtility.LogTableMessage("数据中心：注销行情api失败 " + ex.Message + ex.StackTrace);
      }
    }
    /// <summary>
    /// 释放资源
    /// </summary>
    public void Dispose()
    {
      try
      {
        if (quoteApi != null)
        {
          // The handler is detached before Quit, so no further API callbacks reach this object.
          quoteApi.OnCmReceiveData -= QuoteApi_OnCmReceiveData;

          Quit();
          quoteApi.Dispose();
          quoteApi = null;
        }

        if (dataTimer != null)
        {
          dataTimer.Elapsed -= DataTimer_Elapsed;
          dataTimer.Stop();
          dataTimer.Close();
          dataTimer.Dispose();
          dataTimer = null;
        }

        #region
        // Once these maps are null, a late API callback returns at its null check.
        msgInnerCodeStockDict = null;
        chartIdMsgIdDict = null;
        indCodeIdDict = null;
        msgIdIndCodeDict = null;
        guidMsgIdDict = null;
        if (reqSumMsgIdList != null)
        {
          reqSumMsgIdList.Clear();
          reqSumMsgIdList.TrimExcess();
          reqSumMsgIdList = null;
        }
        if (msgKeyList != null)
        {
          msgKeyList.Clear();
          msgKeyList.TrimExcess();
          msgKeyList = null;
        }
        #endregion

        QuoteReceiveData = null;
        ApiReceiveQuoteData = null;
      }
      catch (Exception ex)
      {
        Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
      }
    }

    public delegate void ReceiveDataHandler(uint chartId, List<int> indIdList, List<string> updateStockIndCodeList);
    public delegate void ApiReceiveQuoteDataHandler(int msgId);
  }
}
