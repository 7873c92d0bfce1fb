using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace teldaRex
{
    /// <summary>
    /// A growable byte buffer holding Size bytes at the front of its array, with the big-endian
    /// converters that GMessage's writes pair with. Compress/Decompress use the framework's Deflate.
    /// </summary>
    public class QuickByteBuffer
    {
        private byte[] m_buff;

        public int Capacity
        {
            get { return m_buff.Length; }
        }

        public int Size { get; set; }

        public QuickByteBuffer(int capacity)
        {
            m_buff = new byte[capacity];
            Size = 0;
        }

        /// <summary>
        /// Wraps the first size bytes of data; with share the array itself is used, else a copy.
        /// </summary>
        public QuickByteBuffer(byte[] data, int size, bool share)
        {
            if (share)
            {
                m_buff = data;
            }
            else
            {
                m_buff = new byte[Math.Max(size, data.Length)];
                Buffer.BlockCopy(data, 0, m_buff, 0, size);
            }
            Size = size;
        }

        public void EnsureCapacity(int capacity)
        {
            if (capacity <= m_buff.Length)
                return;
            var buff = new byte[capacity];
            Buffer.BlockCopy(m_buff, 0, buff, 0, Size);
            m_buff = buff;
        }

        /// <summary>
        /// Appends length bytes of data from offset, growing as needed; returns the count written.
        /// </summary>
        public int WriteByteArray(byte[] data, int offset, int length)
        {
            EnsureCapacity(Size + length);
            Buffer.BlockCopy(data, offset, m_buff, Size, length);
            Size += length;
            return length;
        }

        public byte[] ToByteArrayShare()
        {
            return m_buff;
        }

        public byte[] ToByteArray()
        {
            return CloneByteArray(0, Size);
        }

        public byte[] ToArray()
        {
            return ToByteArray();
        }

        public byte[] CloneByteArray(int offset, int length)
        {
            var result = new byte[length];
            Buffer.BlockCopy(m_buff, offset, result, 0, length);
            return result;
        }

        public void Reset()
        {
            Size = 0;
        }

        /// <summary>
        /// Drops the first count bytes and moves the rest to the front.
        /// </summary>
        public void ShiftLeft(int count)
        {
            if (count >= Size)
            {
                Size = 0;
                return;
            }
            Buffer.BlockCopy(m_buff, count, m_buff, 0, Size - count);
            Size -= count;
        }

        public void RemoveFromBeginning(int count)
        {
            ShiftLeft(count);
        }

        public QuickByteBuffer Compress()
        {
            using (var output = new MemoryStream())
            {
                using (var deflate = new DeflateStream(output, CompressionMode.Compress, true))
                {
                    deflate.Write(m_buff, 0, Size);
                }
                var bytes = output.ToArray();
                return new QuickByteBuffer(bytes, bytes.Length, true);
            }
        }

        public QuickByteBuffer Decompress()
        {
            using (var input = new MemoryStream(m_buff, 0, Size))
            using (var deflate = new DeflateStream(input, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                deflate.CopyTo(output);
                var bytes = output.ToArray();
                return new QuickByteBuffer(bytes, bytes.Length, true);
            }
        }

        public static short ByteArrayToShort(byte[] bytes, int offset)
        {
            return (short)((bytes[offset] << 8) | bytes[offset + 1]);
        }

        public static int ByteArrayToInt(byte[] bytes, int offset)
        {
            return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
        }

        public static long ByteArrayToLong(byte[] bytes, int offset)
        {
            return ((long)(uint)ByteArrayToInt(bytes, offset) << 32) | (uint)ByteArrayToInt(bytes, offset + 4);
        }

        /// <summary>
        /// Decodes length bytes from offset; with nullTerminated the text ends at the first zero byte.
        /// </summary>
        public static string ByteArrayToString(byte[] bytes, int offset, int length, Encoding encoding, bool nullTerminated)
        {
            if (nullTerminated)
            {
                int end = Array.IndexOf(bytes, (byte)0, offset, length);
                if (end >= 0)
                    length = end - offset;
            }
            return encoding.GetString(bytes, offset, length);
        }

        public static string ByteArrayToAsciiString(byte[] bytes, int offset, int length)
        {
            return Encoding.ASCII.GetString(bytes, offset, length);
        }
    }
}
