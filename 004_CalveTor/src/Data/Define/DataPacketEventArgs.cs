/*
 * Event data that carries a DataPacketBase and a success flag. The one-argument constructor chains
 * to the two-argument one with success set to true, so a failure is marked only when a caller
 * passes false.
 */
using System;
using CalveTor.Data.DataPacket;

namespace CalveTor.Data.Define
{
    /// <summary>
    /// 数据包事件值
    /// </summary>
    public class DataPacketEventArgs : EventArgs
    {
        private DataPacketBase _DataPacket;
        /// <summary>
        /// 数据包
        /// </summary>
        public DataPacketBase DataPacket
        {
            get { return _DataPacket; }
            set { _DataPacket = value; }
        }

        private bool _success;
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Success
        {
            get { return _success; }
            set { _success = value; }
        }

        /// <summary>
        /// 数据包事件值
        /// </summary>
        /// <param name="dataPacket"></param>
        public DataPacketEventArgs(DataPacketBase dataPacket)
            : this(dataPacket, true)
        {
        }

        /// <summary>
        /// 数据包事件值
        /// </summary>
        /// <param name="dataPacket"></param>
        /// <param name="success"></param>
        public DataPacketEventArgs(DataPacketBase dataPacket, bool success)
        {
            // Neither argument is validated, and both properties have public setters, so a handler
            // can replace the packet or the flag after the event is raised.
            Success = success;
            this.DataPacket = dataPacket;
        }
    }
}
