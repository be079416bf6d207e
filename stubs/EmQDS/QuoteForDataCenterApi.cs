// Stand-in for the terminal's EmQDS quote service (QuoteForDataCenterApi): live quote values of
// securities (by inner code) for quote indicators (by code). The quote feed is not here: values
// come from the IQuoteSource set in QuoteForDataCenterApi.Source (by default the data service stand-in), and
// while requests are open the service says every few seconds that fresh data is there.
using System;
using System.Collections.Generic;
using System.Threading;

namespace EmQDS.DataCenter
{
    public delegate void CmReceiveDataHandler(int msgId, int packetStatus);

    public interface IQuoteSource
    {
        /// <summary>The latest value of each indicator for each security known.</summary>
        Dictionary<int, List<KeyValuePair<string, double>>> GetQuotes(List<int> innerCodes, List<string> indicatorCodes);
    }

    public class QuoteForDataCenterApi : IDisposable
    {
        /// <summary>Where quotes come from; none means no quote is known.</summary>
        public static IQuoteSource Source { get; set; } = new DataServiceQuotes();

        /// <summary>How often open requests are told of fresh data, in milliseconds.</summary>
        public static int RefreshInterval = 3000;

        private static int lastMsgId;
        private readonly Dictionary<int, KeyValuePair<List<int>, List<string>>> requests = new Dictionary<int, KeyValuePair<List<int>, List<string>>>();
        private Timer timer;
        private SynchronizationContext context;

        public event CmReceiveDataHandler OnCmReceiveData;

        public bool IsApiStart { get; private set; }

        public void Start()
        {
            if (IsApiStart) return;
            IsApiStart = true;
            context = SynchronizationContext.Current;
            timer = new Timer(Tick, null, RefreshInterval, RefreshInterval);
        }

        public void Quit()
        {
            IsApiStart = false;
            if (timer != null) timer.Dispose();
            timer = null;
        }

        /// <summary>Opens a request; its id is answered at once and data is signalled as it comes.</summary>
        public List<int> Request(List<int> innerCodes, List<string> indicatorCodes)
        {
            int msgId = Interlocked.Increment(ref lastMsgId);
            lock (requests) requests[msgId] = new KeyValuePair<List<int>, List<string>>(new List<int>(innerCodes), new List<string>(indicatorCodes));
            ThreadPool.QueueUserWorkItem(state => Signal(msgId));
            return new List<int> { msgId };
        }

        public void CancleRequest(List<int> msgIds)
        {
            if (msgIds == null) return;
            lock (requests) foreach (int id in msgIds) requests.Remove(id);
        }

        public Dictionary<int, List<KeyValuePair<string, double>>> GetData(List<int> innerCodes, List<string> indicatorCodes)
        {
            var source = Source;
            return source == null ? new Dictionary<int, List<KeyValuePair<string, double>>>() : source.GetQuotes(innerCodes, indicatorCodes);
        }

        /// <summary>The latest value of one indicator for each security.</summary>
        public static Dictionary<int, double> GetQuoteDate(List<int> innerCodes, string indicatorCode)
        {
            var result = new Dictionary<int, double>();
            var source = Source;
            if (source == null) return result;
            foreach (var pair in source.GetQuotes(innerCodes, new List<string> { indicatorCode }))
                foreach (var value in pair.Value)
                    if (value.Key == indicatorCode) result[pair.Key] = value.Value;
            return result;
        }

        private void Signal(int msgId)
        {
            bool open;
            lock (requests) open = requests.ContainsKey(msgId);
            var handler = OnCmReceiveData;
            if (!open || handler == null || Source == null) return;
            // The terminal's quote service calls back on the thread of the window that started it.
            if (context != null) context.Post(state => handler(msgId, 0), null);
            else handler(msgId, 0);
        }

        private void Tick(object state)
        {
            List<int> ids;
            lock (requests) ids = new List<int>(requests.Keys);
            foreach (int id in ids) Signal(id);
        }

        public void Dispose()
        {
            Quit();
            lock (requests) requests.Clear();
        }
    }

    /// <summary>Quotes from the data service stand-in's data set.</summary>
    class DataServiceQuotes : IQuoteSource
    {
        public Dictionary<int, List<KeyValuePair<string, double>>> GetQuotes(List<int> innerCodes, List<string> indicatorCodes)
        {
            return DorsaTec.DataService.DataServer.Default.GetQuotes(innerCodes, indicatorCodes);
        }
    }
}
