/*
 * Defines send and receive sizes of 30000 and a struct grouping a TCP client, network stream,
 * pipe, state object and byte buffer.
 */
using System.Net.Sockets;
using System.IO.Pipes;

namespace WordVstoTest.Entity
{
    public static class IPC
    {
        public const int SEND_SIZE = 30000;
        public const int RECV_SIZE = 30000;
    }


    /// <summary>
    /// As a struct, assigning it copies the fields, so a changed copy leaves the original
    /// untouched.
    /// </summary>
    public struct IPCData
    {
        public TcpClient Client;
        public NetworkStream NetworkStream;
        public PipeStream Pipe;
        public object State;
        public byte[] Data;
        public int DataLength;
    }
}
