/*
 * Accumulates incoming bytes in a growable read buffer and then cuts as many complete messages as
 * possible from the front of that buffer. The bytes can come from a byte array, a blocking stream
 * read or an asynchronous stream read. Each candidate message goes through GMessage.Parse, and
 * complete messages are passed to the listener, whose answer decides whether parsing continues.
 * Parse errors are reported to the listener rather than thrown. Bytes of an unfinished trailing
 * message stay buffered until a later transfer completes them.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

///<summary>
/// description: Generic Message Parser
/// </summary>

namespace teldaRex
{
    public class GParser
    {
        /// <summary>
        /// The read buffer starts at defaultSize, and incrementSize is the room added before stream
        /// reads. All three sizes are passed on to every GMessage created while parsing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GParser (int defaultSize, int incrementSize, int keepSize, GParserListener listener, bool shareBuffOnEvent)
        {
            this.Listener=listener;
            this.DefaultSize=defaultSize;
            this.ReadBuff=new QuickByteBuffer(defaultSize);
            this.IncrementSize=incrementSize;
            this.ShareBuffOnEvent=shareBuffOnEvent;
            this.KeepSize=keepSize;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void TransferToBuffer(byte[] bytes, int offset, int length)
        {
            // An empty chunk returns at once, so no parsing or listener call happens.
            if (length == 0)
            {
                return;
            }
            // Grows the buffer when free space is not strictly larger than the chunk. For example,
            // capacity 100, size 90 and length 10 leave 10 free, so a capacity of 110 is
            // requested.
            if (ReadBuff.Capacity - ReadBuff.Size <= length)
            {
                ReadBuff.EnsureCapacity( ReadBuff.Capacity+length );
            }
            // Parsing runs only when the write reports a positive count.
            if (ReadBuff.WriteByteArray(bytes, offset, length) > 0)
            {
                ProcessNewBytes();
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int TransferToBufferSync(Stream stream)
        {
            int rc;
            // The same growth rule as above, using IncrementSize. Capacity 1024, size 1000 and
            // increment 64 leave 24 free, so 1088 is requested before reading.
            if ( ReadBuff.Capacity - ReadBuff.Size <= IncrementSize)
            {
                ReadBuff.EnsureCapacity( ReadBuff.Capacity+IncrementSize );
            }
            try{
                // The stream writes directly into the shared array after the stored bytes, and
                // Size is then advanced by the count read.
                int readLen=stream.Read(ReadBuff.ToByteArrayShare() ,ReadBuff.Size,(ReadBuff.Capacity-ReadBuff.Size));
                while(true)
                {
                    ReadBuff.Size=ReadBuff.Size+readLen;
                    
                    // A zero-byte read means end of stream, which returns -1 without parsing.
                    if (readLen == 0)
                    {
                        rc=-1;
                        break;
                    }
                    
                    ProcessNewBytes();
                    
                    rc=readLen;
                    break;
                }
            }
            catch (IOException )
            {
                // I/O failures become -3 instead of propagating.
                rc=-3;
            }
            
            return rc;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual async Task<int> TransferToBuffer(Stream stream, CancellationToken token)
        {
            // Returns -2 if cancelled before reading, -1 when ReadAsync yields no bytes, -3 on
            // IOException, and otherwise the number of bytes read. Each call performs only one
            // read.
            int rc=-1;
            try{
                while(true) {
                    
                    if (token.IsCancellationRequested) {
                        rc=-2;
                        break;
                    }
                    
                    if ( ReadBuff.Capacity - ReadBuff.Size <= IncrementSize)
                    {
                        ReadBuff.EnsureCapacity(ReadBuff.Capacity + IncrementSize);
                    }

                    int readLen= await stream.ReadAsync(ReadBuff.ToByteArrayShare() ,ReadBuff.Size, (ReadBuff.Capacity-ReadBuff.Size), token);
                    
                    if (readLen <= 0) {
                        break;
                    }
                    
                    ReadBuff.Size+=readLen;
                    
                    this.ProcessNewBytes();

                    rc=readLen;
                    break;
                }
            }catch(IOException ) {
                //transform in -3
                rc=-3;
            }
            
            return rc;
        }

        /// <summary>
        /// Parses repeatedly from offset zero of the buffer. Parse returning false, or a
        /// MessageSize larger than Size, ends the pass and leaves the bytes for the next transfer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessNewBytes()
        {
            GMessage message;
            // otimização: quando shareBuffOnEvent é true podemos 
            // passar o buffer para as mensagens
            if(ShareBuffOnEvent == true) {
            	while(true) {
            		message=new GMessage(DefaultSize, IncrementSize, KeepSize);
            		try {
            			if(message.Parse(ReadBuff.ToByteArrayShare() , ReadBuff.Size)==false)
            				return;
            		}catch (MessageException mE) {
            			Listener.OnParseError(mE);
            		}
            		
            		if (ReadBuff.Size < message.MessageSize) {
            			return;
            		}
            		
            		// A false answer from the listener drops everything buffered, including any
            		// further messages already received.
            		if (Listener.OnMessage(message) == false) {
            			ReadBuff.Reset();
            			return;
            		}
            		
            		// Shifts out the consumed MessageSize bytes, and the loop ends once Size
            		// reaches zero.
            		ReadBuff.ShiftLeft(message.MessageSize);
            		
            		if (ReadBuff.Size == 0) {
            			break;
            		}
            		
            	}
            }else {
            	while(true) {
            		message=new GMessage(DefaultSize, IncrementSize, KeepSize);
            		
            		try {
            			if(message.Parse(ReadBuff.ToByteArrayShare() , ReadBuff.Size)==false)
            				return;
            		}catch (MessageException mE) {
            			Listener.OnParseError(mE);
            		}
            		
            		if (ReadBuff.Size < message.MessageSize) {
            			return;
            		}

            		// Parses the message a second time over the array returned by CloneByteArray
            		// for just its MessageSize bytes. This way the listener's message is not built
            		// on the read buffer's shared array.
            		byte[] data = ReadBuff.CloneByteArray(0, message.MessageSize);
            		message=new GMessage(DefaultSize, IncrementSize, KeepSize);
            		
            		try {
            			if(message.Parse(data, data.Length)==false)
            				return;
            		}catch (MessageException mE) {
            			Listener.OnParseError(mE);
            		}
            		
            		if (Listener.OnMessage(message) == false) {
            			ReadBuff.Reset();
            			return;
            		}
            		
            		ReadBuff.ShiftLeft(message.MessageSize);
            		
            		if (ReadBuff.Size == 0) {
            			break;
            		}
            		
            	}
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset() {
        	// Clears the read buffer, dropping any partial message.
        	ReadBuff.Reset();
        }
        /// <summary>
        /// These three sizes go to each GMessage constructor in ProcessNewBytes.
        /// </summary>
        private int DefaultSize {
        	[MethodImpl(MethodImplOptions.NoInlining)]
        	get;
        	
        	[MethodImpl(MethodImplOptions.NoInlining)]
        	set;
        }
        private int IncrementSize {
        	[MethodImpl(MethodImplOptions.NoInlining)]
        	get;
        	
        	[MethodImpl(MethodImplOptions.NoInlining)]
        	set;
        }
        private int KeepSize {
        	[MethodImpl(MethodImplOptions.NoInlining)]
        	get;
        	
        	[MethodImpl(MethodImplOptions.NoInlining)]
        	set;
        }
        /// <summary>
        /// Holds received bytes not yet consumed as a complete message.
        /// </summary>
        private QuickByteBuffer ReadBuff {
        	[MethodImpl(MethodImplOptions.NoInlining)]
        	get;
        	
        	[MethodImpl(MethodImplOptions.NoInlining)]
        	set;
        }
        private GParserListener Listener {
        	[MethodImpl(MethodImplOptions.NoInlining)]
        	get;
        	
        	[MethodImpl(MethodImplOptions.NoInlining)]
        	set;
        }
        /// <summary>
        /// Chooses in ProcessNewBytes between parsing over the shared array and parsing a separate
        /// per-message array.
        /// </summary>
        private bool ShareBuffOnEvent {
        	[MethodImpl(MethodImplOptions.NoInlining)]
        	get;
        	
        	[MethodImpl(MethodImplOptions.NoInlining)]
        	set;
        }
    }
}
