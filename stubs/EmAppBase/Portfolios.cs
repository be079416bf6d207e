// Stand-in for the terminal's EmAppBase portfolio service: pushes of portfolio list and holding
// changes. Nothing on this machine changes portfolios behind the page, so no push arrives.
using System;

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
        private int nextMsgId;

        public event EventHandler<PortfoliosEventArgs> OnReceiveData;

        public int SubscribePortfoliosHoldStock(int portfoliosId)
        {
            return ++nextMsgId;
        }

        public void CancelSubscribePortfoliosHoldStock(int msgId)
        {
        }
    }
}
