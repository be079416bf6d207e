/*
 * Wraps a client-side named pipe opened for asynchronous two-way use and turns its reads into
 * events. Connect opens the pipe, raises ConnectionEstablished, marks the client open and starts a
 * read loop on one 30000-byte buffer. Each completed read raises MessageReceived with DataLength
 * set, then queues the next read. A failed or empty read closes the pipe, and the next BeginRead
 * then raises Disconnect. Stop closes and drops the stream, so a later Pipe access builds a new
 * one.
 */
using System;
using System.IO.Pipes;
using System.Linq;

namespace WordVstoTest.Entity
{
    /// <summary>
    /// Event data shared by all three events; Data keeps its default when no IPCData is given, as
    /// for Disconnect.
    /// </summary>
    public class NamedPipeMessageArgs : EventArgs
    {
        public PipeStream Pipe;
        public IPCData Data;
        public object State;

        public NamedPipeMessageArgs(PipeStream pipe, IPCData? data, object state)
        {
            Pipe = pipe;
            if (data != null)
            {
                Data = data.Value;
            }
            State = state;
        }
    }

    public class AsyncNamedPipeClient : IDisposable
    {
        NamedPipeClientStream _pipe = null;
        string _host = null;
        string _pipeName = null;

        /// <summary>
        /// Creates the stream on first use and again after Stop clears it, resetting IsOpen because
        /// a new stream is not yet connected.
        /// </summary>
        protected NamedPipeClientStream Pipe
        {
            get
            {
                if (_pipe == null)
                {
                    _pipe = new NamedPipeClientStream(_host, _pipeName, PipeDirection.InOut, PipeOptions.WriteThrough | PipeOptions.Asynchronous);
                    IsOpen = false;
                }
                return _pipe;
            }
        }

        public bool IsOpen { get; private set; }

        public AsyncNamedPipeClient(string host, string pipename)
        {
            _host = host;
            _pipeName = pipename;            
        }

        public void Write(ReqPackage pk)
        {
            if (pk == null)
            {
                return;
            }

            var ms = new System.IO.MemoryStream();
            ms.Write(pk.Head, 0, pk.Head.Length);
            ms.Write(pk.Body, 0, pk.Body.Length);
            var bytes = ms.ToArray();
            ms.Dispose();
            _pipe.Write(bytes, 0, bytes.Length);
            _pipe.Flush();
        }

        /// <summary>
        /// Replaces the stream and connects with a 3000 ms timeout only when the client is already
        /// marked open; otherwise it does nothing.
        /// </summary>
        public void Reconnect()
        {
            if (this.IsOpen)
            {
                _pipe = new NamedPipeClientStream(_host, _pipeName, PipeDirection.InOut, PipeOptions.WriteThrough | PipeOptions.Asynchronous);
                this.Connect(3000);
            }

        }

        public bool Connect(int msTimeout)
        {
            try
            {
                // Any connect failure, a timeout included, is reported as false and raises no
                // event.
                Pipe.Connect(msTimeout);
            }
            catch
            {
                return false;
            }

            // ConnectionEstablished fires before IsOpen becomes true and before reading starts, so
            // handlers can already write to the pipe but still see IsOpen as false.
            var NamedPipeData = new IPCData { Pipe = _pipe, State = _pipe, Data = new byte[30000] };
            OnConnectionEstablished(new NamedPipeMessageArgs(_pipe, NamedPipeData, NamedPipeData.State));
            this.IsOpen = true;
            this.BeginRead(NamedPipeData);

            return true;
        }

        /// <summary>
        /// The callback gets pd back as its state. If the pipe is no longer connected or BeginRead
        /// throws, the pipe is closed and Disconnect is raised instead, which ends the loop.
        /// </summary>
        public void BeginRead(IPCData pd)
        {
            var connect = pd.Pipe.IsConnected;

            if (connect)
            {
                try
                {
                    pd.Pipe.BeginRead(pd.Data, 0, pd.Data.Length, OnAsyncMessageReceived, pd);
                }
                catch (Exception)
                {
                    connect = false;
                }
            }

            if (!connect)
            {
                pd.Pipe.Close();
                this.OnDisconnect(new NamedPipeMessageArgs(pd.Pipe, null, pd.State));
            }
        }

        void OnAsyncMessageReceived(IAsyncResult result)
        {
            var p_State = (IPCData)result.AsyncState;
            int iBytesReceived;
            try
            {
                iBytesReceived = p_State.Pipe.EndRead(result);
            }
            catch (Exception)
            {
                // A closed or broken pipe is handled like an end of stream.
                iBytesReceived = 0;
            }

            if (iBytesReceived > 0)
            {
                p_State.DataLength = iBytesReceived;
                OnMessageReceived(new NamedPipeMessageArgs(p_State.Pipe, p_State, p_State.State));
            }
            else
            {
                p_State.Pipe.Close();
            }

            // Handlers have returned by now, so reusing the same buffer for the next read does not
            // overwrite data they were given; after a close, this call is what reports Disconnect.
            this.BeginRead(p_State);
        }

        void OnConnectionEstablished(NamedPipeMessageArgs args)
        {
            var handler = ConnectionEstablished;

            if (handler != null)
            {
                handler(this, args);
            }
        }

        void OnMessageReceived(NamedPipeMessageArgs args)
        {
            var handler = MessageReceived;

            if (handler != null)
            {
                handler(this, args);
            }
        }

        void OnDisconnect(NamedPipeMessageArgs args)
        {
            var handler = Disconnect;

            if (handler != null)
            {
                handler(this, args);
            }
        }

        public event EventHandler<NamedPipeMessageArgs> MessageReceived;
        public event EventHandler<NamedPipeMessageArgs> ConnectionEstablished;
        public event EventHandler<NamedPipeMessageArgs> Disconnect;


        public void Dispose()
        {
            this.Stop();
        }

        /// <summary>
        /// IsOpen and the stream are reset even when the pipe was never connected.
        /// </summary>
        public void Stop()
        {
            if (_pipe != null && _pipe.IsConnected)
            {
                _pipe.Close();
            }
            IsOpen = false;
            _pipe = null;
        }
    }
}
