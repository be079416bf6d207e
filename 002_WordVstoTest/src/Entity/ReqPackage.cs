/*
 * Frames pipe messages as a 12-byte head of three ints (body length, serial id, business code)
 * followed by the body. To send, the caller fills Header and Body, and SetHead encodes the head.
 * To receive, ReadPackage consumes bytes from the front of a buffer, fills Head first and then
 * Body, and hands back whatever it did not use.
 */
using System;
using System.Linq;
using System.Text;

namespace WordVstoTest.Entity
{
    public class ReqHeader
    {
        public int PackageLength;
        public int SerialId;
        public int Business;

        public void Reset()
        {
            this.PackageLength = 0;
            this.SerialId = 0;
            this.Business = 0;
        }
    }

    public class ReqPackage
    {
        public ReqHeader Header = new ReqHeader();
        public byte[] Head = new byte[0];
        public byte[] Body = new byte[0];

        public void Reset()
        {
            this.Header.Reset();
            this.Head = null;
            this.Body = null;
        }

        /// <summary>
        /// Decodes the head with Buffer.BlockCopy in machine byte order, the same order
        /// BitConverter uses in SetHead, so both ends must share it; Head must hold at least 12
        /// bytes.
        /// </summary>
        public void SetHeader()
        {
            var data = new int[3];
            Buffer.BlockCopy(Head, 0, data, 0, 12);
            this.Header.PackageLength = data[0];
            this.Header.SerialId = data[1];
            this.Header.Business = data[2];
        }

        public void SetHead()
        {
            var ss = new System.IO.MemoryStream();

            ss.Write(BitConverter.GetBytes(this.Header.PackageLength), 0, 4);
            ss.Write(BitConverter.GetBytes(this.Header.SerialId), 0, 4);
            ss.Write(BitConverter.GetBytes(this.Header.Business), 0, 4);

            this.Head = ss.ToArray();
        }

        public bool IsHeadOk()
        {
            return (Head != null && Head.Length == 12);
        }

        /// <summary>
        /// Returns true only when head and body are both complete. A package can be fed several
        /// buffers until then, because each call appends to what it already holds.
        /// </summary>
        public bool ReadPackage(ref byte[] data)
        {
            if (!ReadHead(ref data))
            {
                return false;
            }
            return ReadBody(ref data);
        }

        public bool ReadHead(ref byte[] data)
        {
            if (IsHeadOk())
            {
                return true;
            }
            // With an empty Head and 20 incoming bytes, 12 move into Head, data shrinks to 8, and
            // the header fields are decoded. With only 7 bytes, Head keeps 7 and the method
            // returns false.
            var length = Math.Min(12 - this.Head.Length, data.Length);
            var head = new byte[this.Head.Length + length];
            Array.Copy(this.Head, 0, head, 0, this.Head.Length);
            Array.Copy(data, 0, head, this.Head.Length, length);
            this.Head = head;

            var dataTemp = new byte[data.Length - length];
            Array.Copy(data, length, dataTemp, 0, data.Length - length);
            data = dataTemp;
            if (IsHeadOk())
            {
                SetHeader();
                return true;
            }
            return false;
        }

        public bool ReadBody(ref byte[] data)
        {
            if (!IsHeadOk())
            {
                return false;
            }
            if (this.Body.Length == this.Header.PackageLength)
            {
                return true;
            }
            // Takes just enough bytes to reach PackageLength; the rest stay in data.
            var length = Math.Min(this.Header.PackageLength - this.Body.Length, data.Length);
            var body = new byte[this.Body.Length + length];
            Array.Copy(this.Body, 0, body, 0, this.Body.Length);
            Array.Copy(data, 0, body, this.Body.Length, length);
            this.Body = body;

            var dataTemp = new byte[data.Length - length];
            Array.Copy(data, length, dataTemp, 0, data.Length - length);
            data = dataTemp;
            return (this.Body.Length == this.Header.PackageLength);
        }
    }

}
