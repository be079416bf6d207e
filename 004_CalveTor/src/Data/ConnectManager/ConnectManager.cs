using CalveTor.Data.DataPacket;
using CalveTor.Data.Define;
using CalveTor.Global;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;

namespace CalveTor.Data.ConnectManager
{
    /// <summary>
    /// Sends the data packets to the data service. Each packet's Coding() text goes to the
    /// terminal's query object; the reply is handed to the packet's Decoding and the packet is then
    /// raised through DataPacketReceived on a worker thread.
    /// </summary>
    public class ConnectManager : IDisposable
    {
        private static ConnectManager _instance;
        private static readonly object _lock = new object();

        private readonly Queue<DataPacketBase> _sendQueue = new Queue<DataPacketBase>();
        private Thread _worker;
        private readonly Dictionary<DataPacketBase, SynchronizationContext> _contexts = new Dictionary<DataPacketBase, SynchronizationContext>();
        private bool _disposed;
        private string _communityUrl;

        /// <summary>
        /// Raised after a packet's reply was decoded. Subscribers match e.DataPacket.MsgId.
        /// </summary>
        public event EventHandler<DataPacketEventArgs> DataPacketReceived;

        private ConnectManager()
        {
        }

        public static ConnectManager CreateInstance()
        {
            lock (_lock)
            {
                if (_instance == null)
                    _instance = new ConnectManager();
                return _instance;
            }
        }

        /// <summary>
        /// Number of packets queued and not yet sent.
        /// </summary>
        public int SendDataPacketCount
        {
            get
            {
                lock (_sendQueue)
                    return _sendQueue.Count;
            }
        }

        /// <summary>
        /// Address of the user community, from the terminal's URL list.
        /// </summary>
        public string CommunityUrl
        {
            get
            {
                if (string.IsNullOrEmpty(_communityUrl))
                    _communityUrl = EmHost.PublicInterfaceForModel.GetUrlFromUrlServerList("CLUBJG");
                return _communityUrl;
            }
        }

        /// <summary>
        /// Queues the packet; a worker thread sends it and raises DataPacketReceived with the reply.
        /// </summary>
        public void Request(DataPacketBase dataPacket)
        {
            if (dataPacket == null || _disposed)
                return;
            lock (_sendQueue)
            {
                // Replies are raised on the thread of the window that asked, when it has one.
                _contexts[dataPacket] = SynchronizationContext.Current;
                _sendQueue.Enqueue(dataPacket);
                if (_worker == null)
                {
                    _worker = new Thread(Run);
                    _worker.IsBackground = true;
                    _worker.Name = "DataCenterConnect";
                    _worker.Start();
                }
                Monitor.Pulse(_sendQueue);
            }
        }

        /// <summary>
        /// Sends every queued packet on the calling thread and returns how many were sent.
        /// </summary>
        public int Exceute()
        {
            int count = 0;
            DataPacketBase packet;
            while ((packet = Dequeue(false)) != null)
            {
                Send(packet);
                count++;
            }
            return count;
        }

        private DataPacketBase Dequeue(bool wait)
        {
            lock (_sendQueue)
            {
                while (_sendQueue.Count == 0)
                {
                    if (!wait || _disposed)
                        return null;
                    Monitor.Wait(_sendQueue);
                }
                return _sendQueue.Dequeue();
            }
        }

        private void Run()
        {
            while (!_disposed)
            {
                DataPacketBase packet = Dequeue(true);
                if (packet != null)
                    Send(packet);
            }
        }

        private void Send(DataPacketBase packet)
        {
            bool success;
            try
            {
                string request = packet.Coding();
                DorsaTec.DataQuery dataQuery = EmAppBase.ServiceHelper.GetService<EmAppBase.IApp>().DataQuery;
                if (ReadsTable(packet))
                {
                    DataSet reply = dataQuery.QueryDataSet(request);
                    success = packet.Decoding(reply);
                }
                else
                {
                    byte[] reply = dataQuery.QueryBytes(request);
                    success = packet.Decoding(reply);
                }
            }
            catch (Exception ex)
            {
                success = false;
                LogUtility.LogTableMessage("数据中心：请求失败 " + packet.RequestId + " " + ex.Message + ex.StackTrace);
            }
            EventHandler<DataPacketEventArgs> handler = DataPacketReceived;
            if (handler == null)
                return;
            DataPacketEventArgs args = new DataPacketEventArgs(packet, success);
            SynchronizationContext context;
            lock (_sendQueue)
                if (_contexts.TryGetValue(packet, out context))
                    _contexts.Remove(packet);
            if (context != null && Thread.CurrentThread == _worker)
                context.Post(state => Raise(handler, args), null);
            else
                Raise(handler, args);
        }

        private void Raise(EventHandler<DataPacketEventArgs> handler, DataPacketEventArgs args)
        {
            try
            {
                handler(this, args);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// A packet whose class overrides Decoding(object) reads the reply as tables; the others
        /// read the bytes.
        /// </summary>
        private static bool ReadsTable(DataPacketBase packet)
        {
            var method = packet.GetType().GetMethod("Decoding", new Type[] { typeof(object) });
            return method != null && method.DeclaringType != typeof(DataPacketBase);
        }

        public void Dispose()
        {
            lock (_sendQueue)
            {
                _disposed = true;
                _sendQueue.Clear();
                Monitor.PulseAll(_sendQueue);
            }
            DataPacketReceived = null;
            lock (_lock)
                _instance = null;
        }
    }
}
