// Stands in for Windows.Storage.Streams (IRandomAccessStream, RandomAccessStreamReference) and the
// stream conversions (AsStream, AsRandomAccessStream), over .NET streams.
using System;
using System.IO;
using Windows.Foundation;

namespace Windows.Storage.Streams
{
    public interface IRandomAccessStream : IDisposable
    {
        ulong Size { get; }
        ulong Position { get; }
        void Seek(ulong position);
    }

    public interface IRandomAccessStreamWithContentType : IRandomAccessStream
    {
        string ContentType { get; }
    }

    /// <summary>
    /// A random access stream over a .NET stream.
    /// </summary>
    internal class StreamRandomAccessStream : IRandomAccessStreamWithContentType
    {
        internal Stream Stream { get; }

        public StreamRandomAccessStream(Stream stream, string contentType)
        {
            Stream = stream;
            ContentType = contentType;
        }

        public string ContentType { get; }
        public ulong Size => (ulong)Stream.Length;
        public ulong Position => (ulong)Stream.Position;

        public void Seek(ulong position)
        {
            Stream.Position = (long)position;
        }

        public void Dispose()
        {
            Stream.Dispose();
        }
    }

    /// <summary>
    /// Refers to stream content; each OpenReadAsync gives a new stream over a copy of it.
    /// </summary>
    public sealed class RandomAccessStreamReference
    {
        private readonly byte[] _data;
        private readonly string _contentType;

        private RandomAccessStreamReference(byte[] data, string contentType)
        {
            _data = data;
            _contentType = contentType;
        }

        public static RandomAccessStreamReference CreateFromStream(IRandomAccessStream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }
            var source = stream.AsStream();
            // The stream's bytes are copied in full when the reference is made, from its start if
            // it can seek; Windows keeps the stream itself.
            using (var copy = new MemoryStream())
            {
                if (source.CanSeek)
                {
                    source.Position = 0;
                }
                source.CopyTo(copy);
                return new RandomAccessStreamReference(copy.ToArray(), (stream as IRandomAccessStreamWithContentType)?.ContentType ?? "image/png");
            }
        }

        public IAsyncOperation<IRandomAccessStreamWithContentType> OpenReadAsync()
        {
            return FinishedAsyncOperation<IRandomAccessStreamWithContentType>.Run(
                () => new StreamRandomAccessStream(new MemoryStream(_data, false), _contentType));
        }
    }

    public static class WindowsRuntimeStreamExtensions
    {
        public static Stream AsStream(this IRandomAccessStream windowsRuntimeStream)
        {
            if (windowsRuntimeStream is StreamRandomAccessStream s)
            {
                return s.Stream;
            }
            // Only streams made by this stub convert, while Windows wraps any IRandomAccessStream.
            throw new NotSupportedException("Only streams made by AsRandomAccessStream or OpenReadAsync can be read.");
        }

        public static IRandomAccessStream AsRandomAccessStream(this Stream stream)
        {
            return new StreamRandomAccessStream(stream, "application/octet-stream");
        }
    }
}
