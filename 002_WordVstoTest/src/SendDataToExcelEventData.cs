/*
 * Serializable data carried with a send-to-Excel event.
 */
using System;

namespace WordVstoTest
{
    /// <summary>
    /// The clipboard flag defaults to false unless a sender sets it.
    /// </summary>
    [Serializable]
    public class SendDataToExcelEventData
    {
        /// <summary>
        /// 启用剪贴板监听
        /// </summary>
        public bool IsListenerClipboard
        {
            get; set;
        } = false;

    }
}
