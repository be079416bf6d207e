/*
 * Gives subclasses a once-only cleanup hook: Dispose runs FinalizeResource through Dispose(true)
 * and suppresses finalization, and subclasses override FinalizeResource rather than Dispose.
 */
using System;

namespace WordVstoTest.Unities
{
    /// <summary>
    /// 可释放的对象类
    /// </summary>
    public class DisposableObj: IDisposable
    {
        #region IDisposable 成员

        /// <summary>
        /// Set by the first Dispose(bool) call even when disposing is false, so FinalizeResource
        /// runs at most once and later calls return at once.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// 释放非托管对象
        /// </summary>
        protected virtual void FinalizeResource() { }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// 释放非托管对象
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            //是否被Dispose过
            if (_disposed)
                return;
            if (disposing)
            {
                FinalizeResource();
            }
            _disposed = true;
        }

        #endregion
    }
}
