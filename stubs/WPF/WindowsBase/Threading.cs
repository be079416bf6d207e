// Stands in for WPF's dispatcher (WindowsBase, System.Windows.Threading) at run time under Mono:
// each dispatcher runs its operations on a thread of its own (its UI thread), in priority order;
// Invoke from another thread waits there for the operation and gets its result or exception.
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace System.Windows.Threading
{
    public enum DispatcherPriority
    {
        Invalid = -1, Inactive = 0, SystemIdle = 1, ApplicationIdle = 2, ContextIdle = 3, Background = 4,
        Input = 5, Loaded = 6, Render = 7, DataBind = 8, Normal = 9, Send = 10
    }

    public enum DispatcherOperationStatus { Pending, Aborted, Completed, Executing }

    public sealed class DispatcherOperation
    {
        readonly ManualResetEventSlim _done = new ManualResetEventSlim();
        internal Delegate Method;
        internal object[] Args;
        internal DispatcherPriority Priority;
        internal Exception Error;

        public DispatcherOperationStatus Status { get; internal set; }
        public object Result { get; internal set; }

        internal void Run()
        {
            Status = DispatcherOperationStatus.Executing;
            try { Result = Method.DynamicInvoke(Args); }
            catch (Reflection.TargetInvocationException ex) { Error = ex.InnerException; }
            Status = DispatcherOperationStatus.Completed;
            _done.Set();
        }

        public DispatcherOperationStatus Wait()
        {
            _done.Wait();
            return Status;
        }
    }

    public sealed class Dispatcher
    {
        [ThreadStatic] static Dispatcher _current;
        readonly List<DispatcherOperation> _queue = new List<DispatcherOperation>();

        Dispatcher()
        {
            Thread = new Thread(Run) { IsBackground = true, Name = "Dispatcher" };
            Thread.Start();
        }

        /// <summary>
        /// A thread's first CurrentDispatcher starts a new thread to run it, so CheckAccess is
        /// false on the calling thread. In WPF, that dispatcher belongs to the calling thread
        /// itself.
        /// </summary>
        public static Dispatcher CurrentDispatcher => _current ?? (_current = new Dispatcher());
        public Thread Thread { get; }
        public bool CheckAccess() => Thread == Thread.CurrentThread;

        public void Invoke(Action callback) => Invoke<object>(() => { callback(); return null; });

        public TResult Invoke<TResult>(Func<TResult> callback)
        {
            if (CheckAccess()) return callback();
            var op = BeginInvoke(callback, DispatcherPriority.Send);
            op.Wait();
            if (op.Error != null) ExceptionDispatchInfo.Capture(op.Error).Throw();
            return (TResult)op.Result;
        }

        public DispatcherOperation BeginInvoke(Delegate method, params object[] args) => BeginInvoke(method, DispatcherPriority.Normal, args);

        public DispatcherOperation BeginInvoke(Delegate method, DispatcherPriority priority, params object[] args)
        {
            var op = new DispatcherOperation { Method = method, Args = args, Priority = priority };
            lock (_queue)
            {
                int at = _queue.FindIndex(o => o.Priority < priority);
                _queue.Insert(at < 0 ? _queue.Count : at, op);
                Monitor.PulseAll(_queue);
            }
            return op;
        }

        void Run()
        {
            _current = this;
            var context = new DispatcherSynchronizationContext(this);
            while (true)
            {
                DispatcherOperation op;
                lock (_queue)
                {
                    while (_queue.Count == 0) Monitor.Wait(_queue);
                    op = _queue[0];
                    _queue.RemoveAt(0);
                }
                // As WPF does, each operation runs with the dispatcher's context (a message box shown
                // by an earlier one may have put Windows Forms' context on this thread).
                SynchronizationContext.SetSynchronizationContext(context);
                op.Run();
                // An operation that fails after BeginInvoke is only written to standard error
                // here. WPF raises Dispatcher.UnhandledException and rethrows if nothing handles
                // it.
                if (op.Error != null && op.Priority != DispatcherPriority.Send) Console.Error.WriteLine("Dispatcher: " + op.Error);
            }
        }
    }

    public sealed class DispatcherSynchronizationContext : SynchronizationContext
    {
        readonly Dispatcher _dispatcher;

        public DispatcherSynchronizationContext(Dispatcher dispatcher) { _dispatcher = dispatcher; }

        public override void Post(SendOrPostCallback d, object state) => _dispatcher.BeginInvoke(d, state);
        public override void Send(SendOrPostCallback d, object state) => _dispatcher.Invoke(() => d(state));
        public override SynchronizationContext CreateCopy() => new DispatcherSynchronizationContext(_dispatcher);
    }
}
