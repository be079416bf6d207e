// Stands in for the Windows Runtime's Windows.Foundation asynchronous operation (IAsyncOperation)
// as the clipboard stand-in uses it: every operation here has finished when it is returned.
using System;
using System.Threading.Tasks;

namespace Windows.Foundation
{
    public enum AsyncStatus
    {
        Started = 0,
        Completed = 1,
        Canceled = 2,
        Error = 3
    }

    public interface IAsyncOperation<TResult>
    {
        AsyncStatus Status { get; }
        TResult GetResults();
    }

    /// <summary>
    /// An operation that ran when it was made: holds its result, or the error it ended with.
    /// </summary>
    internal sealed class FinishedAsyncOperation<TResult> : IAsyncOperation<TResult>
    {
        private readonly TResult _result;
        private readonly Exception _error;

        private FinishedAsyncOperation(TResult result, Exception error)
        {
            _result = result;
            _error = error;
        }

        public static IAsyncOperation<TResult> Run(Func<TResult> work)
        {
            try
            {
                return new FinishedAsyncOperation<TResult>(work(), null);
            }
            catch (Exception ex)
            {
                return new FinishedAsyncOperation<TResult>(default(TResult), ex);
            }
        }

        public AsyncStatus Status => _error == null ? AsyncStatus.Completed : AsyncStatus.Error;

        public TResult GetResults()
        {
            if (_error != null)
            {
                throw _error;
            }
            return _result;
        }
    }

    public static class WindowsRuntimeSystemExtensions
    {
        public static Task<TResult> AsTask<TResult>(this IAsyncOperation<TResult> source)
        {
            var tcs = new TaskCompletionSource<TResult>();
            try
            {
                tcs.SetResult(source.GetResults());
            }
            catch (Exception ex)
            {
                tcs.SetException(ex);
            }
            return tcs.Task;
        }
    }
}
