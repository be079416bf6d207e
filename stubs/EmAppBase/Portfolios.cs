// Stand-in for the terminal's EmAppBase portfolio service: pushes of portfolio list and holding
// changes. Nothing on this machine changes portfolios behind the page, so no push arrives
// unless the host raises one through Publish.
using System;
using System.Collections.Generic;

namespace EmAppBase
{
    public class PortfoliosEventArgs : EventArgs
    {
        public int MsgId { get; set; }
    }

    public class PortfoliosListChangedEventArgs : PortfoliosEventArgs
    {
        /// <summary>1: the lists the user manages, 2: those the user follows.</summary>
        public int PortfoliosListType { get; set; }
    }

    public class PortfoliosHoldStockChangedEventArgs : PortfoliosEventArgs
    {
        public int PortfoliosId { get; set; }
    }

    public interface IPortfoliosService
    {
        event EventHandler<PortfoliosEventArgs> OnReceiveData;
        int SubscribePortfoliosHoldStock(int portfoliosId);
        void CancelSubscribePortfoliosHoldStock(int msgId);
    }

    public class LocalPortfoliosService : IPortfoliosService
    {
        private readonly Dictionary<int, int> subscriptions = new Dictionary<int, int>();
        private int nextMsgId;

        public event EventHandler<PortfoliosEventArgs> OnReceiveData;

        public int SubscribePortfoliosHoldStock(int portfoliosId)
        {
            int msgId = ++nextMsgId;
            subscriptions[msgId] = portfoliosId;
            return msgId;
        }

        public void CancelSubscribePortfoliosHoldStock(int msgId)
        {
            subscriptions.Remove(msgId);
        }

        /// <summary>Tells the subscribers that a list, or a subscribed portfolio's holdings, changed.</summary>
        public void Publish(PortfoliosEventArgs e)
        {
            var hold = e as PortfoliosHoldStockChangedEventArgs;
            if (hold != null)
            {
                foreach (var pair in subscriptions)
                    if (pair.Value == hold.PortfoliosId) e.MsgId = pair.Key;
            }
            var handler = OnReceiveData;
            if (handler != null) handler(this, e);
        }
    }
}
