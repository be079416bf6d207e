/*
 * Runs one action at a time against a timeout. BindActionInfo fills the Action slot, runs the
 * delegate on one task and starts a timer on another; the first to finish raises ActionCompeleted
 * or ActionTimeOuted and empties the slot. SequentialTaskManager handles both events and binds its
 * next queued action once IsCompleted reports the slot empty or done.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WordVstoTest.Common
{
    /// <summary>
    /// 方法信息
    /// </summary>
    public class ActionInfo : IActionInfo
    {
        /// <summary>
        /// 方法
        /// </summary>
        public Action Action { get; set; }
        /// <summary>
        /// 已经被完成
        /// </summary>
        public bool IsCompleted { get; set; }
        /// <summary>
        /// 日志传入
        /// </summary>
        public string Log { get; set; }
    }

    /// <summary>
    /// 绑定超时的方法信息
    /// </summary>
    public class BindOutTimeActionInfo
    {

        /// <summary>
        /// 方法体
        /// </summary>
        public ActionInfo Action { get; set; }

        /// <summary>
        /// 方法完成
        /// </summary>
        public event ActionCompeletedHandler ActionCompeleted;

        /// <summary>
        /// 方法超时
        /// </summary>
        public event ActionCompeletedHandler ActionTimeOuted;

        public delegate void ActionCompeletedHandler(ActionInfo action);

        private void OnActionCompeleted(ActionInfo action)
        {
            if (ActionCompeleted != null)
                ActionCompeleted(action);
        }

        private void OnActionTimeOuted(ActionInfo action)
        {
            if (ActionTimeOuted != null)
                ActionTimeOuted(action);
        }

        /// <summary>
        /// True when no action is bound or the bound one is flagged done; SequentialTaskManager
        /// uses this as its idle check before binding the next action.
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                return Action == null || Action.IsCompleted;
            }
        }

        /// <summary>
        /// 绑定动作信息
        /// </summary>
        /// <param name="action"></param>
        /// <param name="outTime"></param>
        public void BindActionInfo(ActionInfo action, TimeSpan? outTime = null)
        {
            if (outTime == null)
            {
                // The default timeout is 30000 ms, that is 30 seconds.
                outTime = TimeSpan.FromMilliseconds(30000);
            }
            this.Action = action;
            var isCompeleted = false;
            var isTimeOut = false;
            Task runTask = Task.Factory.StartNew(() =>
            {
                try
                {
                    if (this.Action != null)
                    {
                        action.IsCompleted = false;
                    }
                    action.Action();
                    // This reads the slot, not the local action: if a timeout has already emptied
                    // the slot, this is true and the flag is left unchanged.
                    if (!IsCompleted)
                    {
                        action.IsCompleted = true;
                    }
                    // If the timer has already fired, the completion event is skipped.
                    if (isTimeOut == false)
                        OnActionCompeleted(action);
                    isCompeleted = true;
                }
                catch (Exception ex)
                {
                    // Exceptions are logged with their message and not rethrown, so isCompeleted
                    // stays false and the timer later raises the timeout event for this action.
                    LogHelper.Error("时序任务运行任务时报错" + ex.Message);
                }
                finally
                {
                    // Frees the slot even when the action threw, unless it is already bound to a newer action.
                    if (this.Action == action)
                        this.Action = null;
                }
            }, TaskCreationOptions.LongRunning);
            Task timeOutTask = Task.Factory.StartNew(() =>
             {
                 Thread.Sleep(outTime.Value);

                 if (!isCompeleted)
                 {
                     // Emptying the slot lets the manager bind its next action; the delegate's own
                     // task keeps running.
                     this.Action = null;
                     isTimeOut = true;
                     OnActionTimeOuted(action);
                 }
             });
            Task.Factory.StartNew(() =>
            {
                Task.WaitAny(runTask, timeOutTask);
            });
        }
    }
}
