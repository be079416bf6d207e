// Stands in for Windows.ApplicationModel.DataTransfer: the system clipboard and its history, kept
// in this process. What is set on it stays there, the newest entry first in the history, and
// ContentChanged is raised on each change.
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.ApplicationModel.DataTransfer
{
    public enum DataPackageOperation
    {
        None = 0,
        Copy = 1,
        Move = 2,
        Link = 4
    }

    public enum ClipboardHistoryItemsResultStatus
    {
        Success = 0,
        AccessDenied = 1,
        ClipboardHistoryDisabled = 2
    }

    public static class StandardDataFormats
    {
        public static string Text => "Text";
        public static string Html => "HTML Format";
        public static string Bitmap => "Bitmap";
    }

    /// <summary>
    /// Data in one or more formats, keyed by format id.
    /// </summary>
    public sealed class DataPackage
    {
        internal readonly Dictionary<string, object> Data = new Dictionary<string, object>();
        internal readonly List<string> Formats = new List<string>();

        public DataPackageOperation RequestedOperation { get; set; } = DataPackageOperation.Copy;

        public void SetData(string formatId, object value)
        {
            if (!Data.ContainsKey(formatId))
            {
                Formats.Add(formatId);
            }
            Data[formatId] = value;
        }

        public void SetText(string value)
        {
            SetData(StandardDataFormats.Text, value);
        }

        public void SetHtmlFormat(string value)
        {
            SetData(StandardDataFormats.Html, value);
        }

        public void SetBitmap(RandomAccessStreamReference value)
        {
            SetData(StandardDataFormats.Bitmap, value);
        }

        public DataPackageView GetView()
        {
            return new DataPackageView(new Dictionary<string, object>(Data), Formats.ToList(), RequestedOperation);
        }
    }

    /// <summary>
    /// Read-only view of a package as it was when the view was taken.
    /// </summary>
    public sealed class DataPackageView
    {
        private readonly Dictionary<string, object> _data;

        internal DataPackageView(Dictionary<string, object> data, List<string> formats, DataPackageOperation operation)
        {
            _data = data;
            AvailableFormats = formats.AsReadOnly();
            RequestedOperation = operation;
        }

        public IReadOnlyList<string> AvailableFormats { get; }

        public DataPackageOperation RequestedOperation { get; }

        public bool Contains(string formatId)
        {
            return _data.ContainsKey(formatId);
        }

        public IAsyncOperation<object> GetDataAsync(string formatId)
        {
            return FinishedAsyncOperation<object>.Run(() => Get(formatId));
        }

        public IAsyncOperation<string> GetTextAsync()
        {
            return FinishedAsyncOperation<string>.Run(() => Get(StandardDataFormats.Text)?.ToString());
        }

        public IAsyncOperation<RandomAccessStreamReference> GetBitmapAsync()
        {
            return FinishedAsyncOperation<RandomAccessStreamReference>.Run(() => (RandomAccessStreamReference)Get(StandardDataFormats.Bitmap));
        }

        private object Get(string formatId)
        {
            if (!_data.TryGetValue(formatId, out object value))
            {
                throw new InvalidOperationException($"The clipboard content has no data in format '{formatId}'.");
            }
            return value;
        }
    }

    public sealed class ClipboardHistoryItem
    {
        internal ClipboardHistoryItem(DataPackageView content)
        {
            Id = Guid.NewGuid().ToString("B").ToUpperInvariant();
            Timestamp = DateTimeOffset.Now;
            Content = content;
        }

        public string Id { get; }
        public DateTimeOffset Timestamp { get; }
        public DataPackageView Content { get; }
    }

    public sealed class ClipboardHistoryItemsResult
    {
        internal ClipboardHistoryItemsResult(IReadOnlyList<ClipboardHistoryItem> items)
        {
            Items = items;
        }

        public IReadOnlyList<ClipboardHistoryItem> Items { get; }
        /// <summary>
        /// Status is always Success here, while Windows reports AccessDenied or
        /// ClipboardHistoryDisabled when the history cannot be read.
        /// </summary>
        public ClipboardHistoryItemsResultStatus Status => ClipboardHistoryItemsResultStatus.Success;
    }

    public sealed class ClipboardContentOptions
    {
        public bool IsAllowedInHistory { get; set; } = true;
        /// <summary>
        /// Nothing here reads IsRoamable, so no content is synced to other devices as Windows does.
        /// </summary>
        public bool IsRoamable { get; set; } = true;
    }

    /// <summary>
    /// The clipboard: current content plus a history of at most MaxHistoryItems entries.
    /// </summary>
    public static class Clipboard
    {
        public const int MaxHistoryItems = 25;

        private static readonly object _lock = new object();
        private static DataPackageView _content = new DataPackage().GetView();
        private static readonly List<ClipboardHistoryItem> _history = new List<ClipboardHistoryItem>();

        public static event EventHandler<object> ContentChanged;

        public static DataPackageView GetContent()
        {
            lock (_lock)
            {
                return _content;
            }
        }

        public static void SetContent(DataPackage content)
        {
            SetContentWithOptions(content, new ClipboardContentOptions());
        }

        public static bool SetContentWithOptions(DataPackage content, ClipboardContentOptions options)
        {
            var view = (content ?? new DataPackage()).GetView();
            lock (_lock)
            {
                _content = view;
                if (content != null && (options == null || options.IsAllowedInHistory))
                {
                    _history.Insert(0, new ClipboardHistoryItem(view));
                    if (_history.Count > MaxHistoryItems)
                    {
                        _history.RemoveAt(_history.Count - 1);
                    }
                }
            }
            ContentChanged?.Invoke(null, null);
            return true;
        }

        /// <summary>
        /// Content set here already stays after its setter is gone.
        /// </summary>
        public static void Flush()
        {
        }

        public static IAsyncOperation<ClipboardHistoryItemsResult> GetHistoryItemsAsync()
        {
            // The history comes back already complete, as a list copied under the lock, so later
            // sets do not change it; Windows completes this operation asynchronously.
            return FinishedAsyncOperation<ClipboardHistoryItemsResult>.Run(() =>
            {
                lock (_lock)
                {
                    return new ClipboardHistoryItemsResult(_history.ToList().AsReadOnly());
                }
            });
        }
    }
}
