using System;
using CalveTor.Data.DataPacket;

namespace CalveTor.Data.Define
{
    /// <summary>
    /// 事件管理
    /// </summary>
    public class EventArgsMgr
    {
        /// <summary>
        /// 通用事件值
        /// </summary>
        public class CommonEventArgs : EventArgs
        {
            /// <summary>
            /// ID(或Name）
            /// </summary>
            private string _id;
            ///<summary>
            ///功能标识编码
            ///</summary>
            public string Id
            {
                get { return _id; }
                set { _id = value; }
            }

            /// <summary>
            /// 是否成功
            /// </summary>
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
            /// 异常
            /// </summary>
            private Exception _ex;
            /// <summary>
            /// 异常
            /// </summary>
            public Exception Ex
            {
                // Ex is independent of Success: no member sets one from the other.
                get { return _ex; }
                set { _ex = value; }
            }

            /// <summary>
            /// 数据
            /// </summary>
            private object _data;
            /// <summary>
            /// 数据
            /// </summary>
            public object Data
            {
                // Typed as object, so receivers must cast to whatever type the raiser stored.
                get { return _data; }
                set { _data = value; }
            }

            /// <summary>
            /// 通用事件值
            /// </summary>
            public CommonEventArgs()
            {
            }
            /// <summary>
            /// 通用事件值
            /// </summary>
            public CommonEventArgs(string id)
            {
                // Success stays false and Ex and Data stay null unless the raiser sets them after
                // construction.
                Id = id;
            }
        }
    }
}
