using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using jaldaNia;

namespace teldaRex
{
    /**
    * first byte: some attributes:
    *       BIT0: if long message : if 0 then message length field has 2 bytes (the max value is 32767bytes/32kb).
    *                              If 1 then message length field has 4 bytes(the max value is 2147483647bytes/2mb).
    *       BIT1: compressed : 0 time1, 1 :compressed
    *       BIT2: with CRC : 0 time1, 1 :with CRC
    *       BIT3: with header: 0 time1, 1 :with header for the app level process
    *       BIT4: reserved
    *       BIT5: reserved
    *       BIT6: reserved
    *       BIT7: must be 0 due to big endian/small endian issue, writting only one byte will not consider
    *             endian issue. Because initial is all 0 , so must ensure bit 7 is untouch and always 0.
    *       
    * next two/four bytes: total length of long message field is 4 bytes, short is 2 bytes
    *  
    * next serveral bytes: message body which could contain header and payload
    * 
    * last: 1 byte of CRC
    * 
    * This message defines the most basic structure of message, any communication tools like socket, sms could use this message to pass data just like:
    *     byteMessage = Write(byteMessage);
    * 
    * The byte array is destructible after parsing and filling operations. It is optimzed for high-performance network app, and trying to avoid new 
    * byte array for each CRUD operations. New methods like EnsureCapacity, Reset and ToByteArray are used for supporting this kind of intension.
    * 
    * However, it is quite easy to copy from existing messages by using Write() function.
    * 
    */ 
    public class GMessage
    {
        /// <summary>
        /// The grouping argument that asks for every group of a view (GET_USER_CLIENT_CLUSTER_VIEW_GET).
        /// </summary>
        public const string GROUPING_FULL = "FULL";

        [Flags]
        private enum MsgTypeMask : byte
        {
            BIT_MSG_LEN = 1,
            BIT_COMPRESSED = 1 << 1,
            BIT_CRC = 1 << 2,
            BIT_HEADER = 1 << 3
        };

        
        bool _IsCompressed = false; 


        MsgTypeMask MsgType { get; set; }

        public bool IsLongMsg { get; private set; } // lenght field has one more byte. Short message length field has two bytes.

        public bool IsCompressed // isCompressed must be set before filling data, it is compatible comply with bit mask
        {
            get
            {
                return _IsCompressed; 
            }
            set
            {
                _IsCompressed = value; 
                if (value)
                {
                    MsgType |= MsgTypeMask.BIT_COMPRESSED;
                }
                else
                {
                    MsgType &= ~MsgTypeMask.BIT_COMPRESSED; 
                }
            }
        }

        public bool IsWithCRC { get; private set; } // BIT2

        public bool IsWithHeader { get; private set; } // BIT3

        public int DefaultSize { get; private set; } // defaultSize and incrementSize must do bounds check for network utility usage. It focuses on local performance, so do not check this.

        public int IncrementSize { get; private set; }// the increment size of the buff array, if capacity is not big enough

        public int KeepSize { get; private set; } // store a part of the buff for performance consideration

        /// <summary>
        /// only valid if data is parsed. same as: IsLongMsg ? (Buff[1] << 24) + (Buff[2] << 16) + (Buff[3] << 8) + Buff[4] : (Buff[1] << 8)+Buff[2]; 
        /// can use MessageSize property to get real message size
        /// </summary>
        [DefaultValue(-1)]
        int MsgSize { get; set; }

        /// <summary>
        /// Size of total data transferred, even the application/interprocess communication header
        /// </summary>
        public int MessageSize
        {
            get
            {
                return MsgSize != -1 ? MsgSize : WriteIndex;
            }
        }

        /// <summary>
        /// Used for continous write, the first byte should be wrote at: WriteIndex
        /// </summary>
        [DefaultValue(0)]
        int WIdx { get; set; }

        public int WriteIndex
        {
            get
            {
                return WIdx;
            }
        }


        public int NonPayloadSize { get; private set; } // the NonPayload size taken by type and specifacations

        /// <summary>
        /// the real payload size
        /// </summary>
        public int PayloadSize
        {
            get
            {
                return MessageSize - NonPayloadSize;
            }
        }

        public int PayloadCapacity
        {
            get
            {
                return Buff.Length - NonPayloadSize;
            }
        }

        /// <summary>
        /// Returns capacity if payload is emtpy, returns zero if payload is full.
        /// </summary>
        public int PayloadRemainWriteCapacity
        {
            get
            {
                return PayloadCapacity - WIdx;
            }
        }

        /// <summary>
        /// starts from zero, end with the last element of buffer array
        /// </summary>
        public int PayloadStartIndex
        {
            get
            {
                return NonPayloadSize;
            }
        }



        /// <summary>
        /// this is not a sharing data, warning: return a new byte array each call
        /// </summary>
        public byte[] Payload
        {
            get
            {
                int pldSize = this.PayloadSize;
                if (pldSize <= 0)
                {
                    return new byte[0];
                }
                else
                {
                    byte[] buff = new byte[pldSize];
                    return this.FillByPayload(buff, 0, pldSize);
                }
                
            }
        }

        /// <summary>
        /// this character must be set before packing
        /// </summary>
        public byte Header
        {
            get
            {
                if (!IsWithHeader)
                {
                    throw new MessageException("Message doesn't have header!");
                }
                return Buff[IsLongMsg ? 5 : 3];
            }
            set
            {
                if (!IsWithHeader)
                {
                    throw new MessageException("Message doesn't have header!");
                }
                Buff[IsLongMsg ? 5 : 3] = value;
            }
        }

        byte[] Buff { get; set; } // buffer with fixed size: defaultSize

        /// <summary>
        /// this constructor uses default configuration: not compressed, not isLongMsg, without CRC and without Header
        /// </summary>
        /// <param name="defaultSize">the initial buffer size</param>
        /// <param name="incrementSize">the incrementing size for buffer</param>
        /// <param name="keepSize">keeping size of buffer to speed up writing</param>
        public GMessage(int defaultSize, int incrementSize, int keepSize) : this(false, false, false, false, defaultSize, incrementSize, keepSize) { }

        /// <summary>
        /// Size parameters should be estimated in advance. Incase size is not enough or too large, manually EnlargeCapacity or ShrinkCapacity could be helpful.
        /// </summary>
        /// <param name="isLongMsg">true if length field needs 4 bytes; false if length field only needs 2 bytes</param>
        /// <param name="isCompressed">true if payload is compressed; false if payload is not compressed</param>
        /// <param name="isWithCRC">true if CRC should exist, after <see cref="Pack"/>is called; false if no CRC exist so less data is needed to transfer</param>
        /// <param name="isWithHeader">true if Header cahracter is included for IPC/MPC; false if Header cahracter is not needed.</param>
        /// <param name="defaultSize"></param>
        /// <param name="incrementSize"></param>
        /// <param name="keepSize"></param>
        public GMessage(bool isLongMsg, bool isCompressed, bool isWithCRC, bool isWithHeader, int defaultSize, int incrementSize, int keepSize)
        {
            if (isLongMsg)
            {
                IsLongMsg = isLongMsg; 
            }
            
            IsCompressed = isCompressed; 

            IsWithCRC = isWithCRC;

            IsWithHeader = isWithHeader;

            MsgType = 0x0;
            if (IsLongMsg)
            {
                MsgType |= MsgTypeMask.BIT_MSG_LEN; 
            }

            if (IsCompressed)
            {
                MsgType |= MsgTypeMask.BIT_COMPRESSED; 
            }

            if (IsWithCRC)
            {
                MsgType |= MsgTypeMask.BIT_CRC; 
            }

            if (IsWithHeader)
            {
                MsgType |= MsgTypeMask.BIT_HEADER; 
            }

            this.DefaultSize = defaultSize;

            this.IncrementSize = incrementSize; 
            this.KeepSize = keepSize;

            InitNonPayloadSize();

            Reset();

            if (DefaultSize <= WIdx) // lower-bounds :default Size has at least byte length,CRC,HEADER 
            {
                throw new System.InvalidOperationException(string.Format("Default size ({0}) is too small!", defaultSize));
            }
        }

        /// <summary>
        /// If length parameter is larger than message size, some data will remain (usually used for parsing multiple messages in a buffer)
        /// </summary>
        /// <param name="buff">A continous buffer containing message(s)</param>
        /// <param name="length">Length of the buffer used for parsing</param>
        /// <returns>true: method is successful, Parse() should always return true for valid message; false: more data is needed</returns>
        public bool Parse(byte[] buff, int length)
        {
            // IsWithHeader will not check ApplicationProcessHeader here
            if (length > buff.Length)
            {
                throw new MessageException(string.Format("Pass in bytes shorter ({0}) than length: {1}", buff.Length, length));
            }
            if (length < 1)
            {
                throw new MessageException("There must at least one byte for parsing! Caller must ensure length >= 1!"); // RemoveRange from caller will cause an errors. that is not a interal state to consume zero.
            }
            else
            {
                Buff = buff;
            }
            
            byte rs = Buff[0];
            if ((rs & 0xf0) != 0) // first 4 bits must be zero for upper-compatibility
            // user application due to latter protocol extension
            {
                throw new MessageException(string.Format("Unknown message type {0}, last four bits should be zero!", rs));
            }
            else
            {
                MsgType = (MsgTypeMask)rs;  // type should never be changed after parsing... BIT7.
            }

            IsLongMsg = (MsgType & MsgTypeMask.BIT_MSG_LEN) == MsgTypeMask.BIT_MSG_LEN;

            IsCompressed = (MsgType & MsgTypeMask.BIT_COMPRESSED) == MsgTypeMask.BIT_COMPRESSED; 

            IsWithCRC = (MsgType & MsgTypeMask.BIT_CRC) == MsgTypeMask.BIT_CRC;

            IsWithHeader = (MsgType & MsgTypeMask.BIT_HEADER) == MsgTypeMask.BIT_HEADER; 

            if (length < 1 + (IsLongMsg ? 4 : 2)) // need one more byte of type
            {
                return false; // need more data
            }
            else
            {
                InitNonPayloadSize();
                WIdx = NonPayloadSize;
                MsgSize = IsLongMsg ? QuickByteBuffer.ByteArrayToInt(Buff, 1) : QuickByteBuffer.ByteArrayToShort(Buff, 1);
            }


            if (length < this.MsgSize) // buffer is not long enough
            {
                return false;
            }
            else if (MsgSize < NonPayloadSize) // CRC will not corrupt length insteaded
            {
                throw new MessageException(string.Format("Message size error: message size ({0}) should be larger than non-payload size :",MsgSize,NonPayloadSize));
            }
            else 
            {
                if (CheckCRC())
                {
                    return true; // pass CRC
                }
                else
                {
                    throw new MessageException("CRC error"); // does not pass CRC
                }
            }
        }


        /// <summary>
        /// CRC value are with three possiabilites:
        ///     1) no CRC: always return true
        ///     2) CRC is broken : return false
        ///     3) CRC is valid: return true
        /// </summary>
        /// <returns>see Remarks</returns>
        public bool CheckCRC()
        {
            if (IsWithCRC)// if no CRC, returns true
            {
                int i;
                byte b=0x0;
                for (i = NonPayloadSize; i < MessageSize; i++)
                {
                    b = (byte)(b ^ Buff[i]);
                }
                return Buff[NonPayloadSize - 1] == b;
            }
            else
            {
                return true;
            }
        }

        private void InitNonPayloadSize()
        {
            NonPayloadSize = 3; // type and 2 bytes of length
            if (IsLongMsg)
            {
                NonPayloadSize += 2; // need 2 more bytes
            }

            if(IsWithHeader)
            {
                NonPayloadSize += 1; // the middleware process header
            }

            if (IsWithCRC)
            {
                NonPayloadSize += 1; // the CRC
            }
        }




        /// <returns>param buff;use the returned value in case the buff is a value type caused by boxing issue.</returns>
        public byte[] FillByPayload(byte[] buff, int offset)
        {
            return this.FillByPayload(buff, offset, PayloadSize);
        }


        /// <returns>param buff;use the returned value in case the buff is a value type caused by boxing issue. </returns>
        public byte[] FillByPayload(byte[] buff, int offset, int length)
        {
            Array.Copy(Buff,NonPayloadSize,buff,offset,length);
            return buff;
        }

        /// <summary>
        /// reset the message, prepare for parsing, packing data into byte array.
        /// </summary>
        public void Reset()
        {
            MsgSize = -1;
            if (Buff == null)
            {
                Buff = new byte[DefaultSize]; // not count the WIdx
            }
            else if (Buff.Length > KeepSize)
            {
                Buff = new byte[DefaultSize];
            }
            WIdx = NonPayloadSize; // generally WIdx should be put after the msg size followed by type
        }

        /// <returns>if share is true, it returns the entire buffer, otherwise it returns a copy of actual data (MessageSize bytes).</returns>
        public byte[] ToByteArray(bool share)
        {
            int s;
            byte[] b;
            if (MsgSize != -1)
            {
                if (share)
                {
                    return Buff;
                }
                else
                {
                    s = MessageSize;
                    b = new byte[s];
                    Array.Copy(Buff, 0, b, 0, s);
                    return b;
                }
            }
            else
            {
                if(share)
                {
                    return Buff; 
                }
                else
                {
                    s = MessageSize;
                    b = new byte[s];
                    Array.Copy(Buff, 0, b, 0, s);
                    return b;
                }
            }
            
            
        }

        /// <summary>
        /// This method pack the buffer data which is ready to transfer
        /// </summary>
        public void Pack()
        {
            int i;
            int m;

            byte b = 0x0;

            MsgSize = WIdx;// WriteIndex is the end of buffer

            for (i = NonPayloadSize; i < WIdx; i++)
            {
                b = (byte)(b ^ Buff[i]);
            }
            if (IsWithCRC)
            {
                Buff[NonPayloadSize - 1] = b;
            }

            Buff[0] = (byte)MsgType;

            m = MessageSize;
            if (IsLongMsg)
            {
                Buff[4] = (byte)((m) & 0xff); 
                Buff[3] = (byte)((m >> 8) & 0xff);
                Buff[2] = (byte)((m >> 16) & 0xff);
                Buff[1] = (byte)((m >> 24) & 0xff);
            }
            else
            {
                Buff[2] = (byte)((m) & 0xff);
                Buff[1] = (byte)((m >> 8) & 0xff);
            }
        }

        #region write data

        public GMessage Write(byte data)
        {
            if (WIdx == Buff.Length)
            {
                EnsureCapacity(Buff.Length + Math.Max(IncrementSize,1));
            }
            Buff[WIdx++] = data;
            return this;
        }


        public GMessage Write(short data)
        {
            byte tmp; 
            for (int p = 1;p>=0;p--)
            {
                tmp = (byte) ((data >> p * 8) & 0xff);
                this.Write(tmp);
            }
            return this;
        }

        public GMessage Write(int data)
        {
            return Write(data, 4);
        }

        public GMessage Write(long data)
        {
            return Write(data, 8); 
        }


        /// <summary>
        /// write a specific length of integer with boundary check
        /// </summary>
        /// <param name="data"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public GMessage Write(int data, int length)
        {
            int i;
            byte value;
            for (i = length - 1; i >= 0; i--)
            {
                value = (byte)((data >> (i * 8)) & 0xff);
                this.Write(value);
            }

            return this;
        }

        /// <summary>
        /// write a specific length of long integer with boundary check
        /// </summary>
        /// <param name="data"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public GMessage Write(long data, int length)
        {
            int i;
            byte value;
            for (i = length - 1 ; i >= 0; i--)
            {
                value = (byte)((data >> (i * 8)) & 0xff);
                this.Write(value); 
            }

            return this;
        }

        /// <summary>
        /// write buffer data
        /// </summary>
        /// <param name="buff"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public GMessage Write(byte[] buff, int offset, int length)
        {
            if (length > PayloadRemainWriteCapacity)
            { 
                EnsureCapacity(WIdx + Math.Max(IncrementSize,length));
                for (int i = 0; i < length; i++)
                {
                    Buff[WIdx++] = buff[offset + i]; 
                }
            }
            else // buffer size is enough for everything to write
            {
                Array.Copy(buff, offset, Buff, WIdx, length);
                WIdx += length; 
            }
            return this;
        }

        public GMessage WriteFixed(string data, Encoding cs, int fixedLength)
        {
            int i;
            try
            {
                byte[] buf = cs.GetBytes(data);
                if (buf.Length > fixedLength)
                {
                    throw new IndexOutOfRangeException(string.Format("String to be written is longer ({0}) than fixed length: {1}", buf.Length, fixedLength));
                }
                else
                {
                    i = fixedLength - buf.Length;
                    this.Write(buf, 0, buf.Length);
                    for (int k = 0; k < i; k++) // number of spare spaces
                    {
                        Write((byte)0x0);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new MessageException(ex.Message); 
            }

            return this;
        }

        public void EnsureCapacity(int capacity)
        {
            byte[] newBuffer; 

            if (capacity > Buff.Length) // do not permit smaller
            {
                newBuffer = new byte[capacity];
                Array.Copy(Buff, 0, newBuffer, 0, Buff.Length);
                Buff = newBuffer;
            }

        }


        #endregion
    }
}
