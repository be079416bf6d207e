using System;
using System.Collections.Concurrent;
using System.Linq;

namespace WordVstoTest.Common
{
    /// <summary>
    /// 时序方法管理器
    /// </summary>
    public class SequentialTaskManager
    {
        /// <summary>
        /// 管理器名称
        /// </summary>
        private string _TaskManagerName { get; set; }

        /// <summary>
        /// 任务队列
        /// </summary>
        protected ConcurrentQueue<ActionInfo> ActionQueue = new ConcurrentQueue<ActionInfo>();


        /// <summary>
        /// Single slot shared by all queued actions; its events drive the next dequeue, so only one
        /// action runs at a time.
        /// </summary>
        private BindOutTimeActionInfo Current = new BindOutTimeActionInfo();

        /// <summary>
        /// Serialises the idle check, dequeue and bind in PopTask across threads.
        /// </summary>
        private readonly object _popLock = new object();

        public SequentialTaskManager(string taskManagerName)
        {
            _TaskManagerName = taskManagerName;
            Current.ActionCompeleted += CurrentActionCompeleted;
            Current.ActionTimeOuted += CurrentActionCompeleteTimeOut;

        }

        /// <summary>
        /// 任务弹出
        /// </summary>
        protected void PopTask()
        {
            // Starts the next action only when the slot is idle; otherwise the completion or
            // timeout handler pulls it later.
            lock (_popLock)
            if (Current.IsCompleted && ActionQueue.Count() > 0)
            {
                ActionInfo action;
                if (ActionQueue.TryDequeue(out action))
                {
                    // Re-checked after dequeue; the lock keeps another thread from binding an
                    // action in between. If bound, the dequeued action is dropped, not requeued.
                    if (Current.IsCompleted)
                    {
                        Current.BindActionInfo(action);
                    }
                }
                else
                {
                    // A failed dequeue after a non-zero count means another thread took the item;
                    // retry while the queue still reports items.
                    PopTask();
                }
            }
        }

        /// <summary>
        /// 添加任务
        /// </summary>
        /// <param name="action"></param>
        public virtual void AddAction(Action action, string log = "")
        {
            ActionQueue.Enqueue(new ActionInfo { Action = action, Log = log });
            // Runs the action immediately when nothing is running; otherwise it waits in the
            // queue.
            PopTask();
        }

        /// <summary>
        /// 当前任务完成
        /// </summary>
        private void CurrentActionCompeleted(ActionInfo action)
        {
            LogHelper.Info($"[{_TaskManagerName}]{action.Log}任务完成,还剩{ActionQueue.Count()}个任务");
            // Completion handler runs on the worker thread, so the next action starts there.
            PopTask();
        }

        /// <summary>
        /// 当前任务超时
        /// </summary>
        private void CurrentActionCompeleteTimeOut(ActionInfo action)
        {
            LogHelper.Info($"[{_TaskManagerName}] {action.Log}任务已经超时,还剩{ActionQueue.Count()}个任务");
            // After a timeout the next action can start while the timed-out one is still running,
            // so two may overlap.
            PopTask();
        }
    }

    /// <summary>
    /// 永远保持只有一个的时序方法管理器，如果增加新方法则会等前一个任务跑完之后把前一个冲掉
    /// </summary>
    public class SequentialOnlyTaskManager: SequentialTaskManager
    {
        public SequentialOnlyTaskManager(string name): base(name) { }
        
        /// <summary>
        /// 添加任务
        /// </summary>
        /// <param name="action"></param>
        public override void AddAction(Action action, string log = "")
        {
            while (ActionQueue.TryDequeue(out ActionInfo a)) ;
            // Pending actions are cleared before this one is enqueued, so at most the newest
            // waits. The running action is not cancelled.
            ActionQueue.Enqueue(new ActionInfo { Action = action, Log = log });
            PopTask();
        }
    }
}
