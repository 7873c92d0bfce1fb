/*
 * Bundles an open file stream with the delimiter and file type used to read it, and releases that
 * stream through the standard dispose pattern. Callers set the properties, use the stream, then
 * call Dispose.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace AlgoTrade
{
    internal class AlgoTradeFileInfo : IDisposable
    {
        private FileStream _stream;
        private char _delimiter;
        private AlgoTradeFileType _fileType;

        public FileStream Stream
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _stream; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _stream = value; }
        }

        public char Delimiter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _delimiter; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _delimiter = value; }
        }

        public AlgoTradeFileType FileType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _fileType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _fileType = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Passing true marks this as an explicit call, so the stream gets released.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // With false nothing is released, and subclasses overriding this can add their own
            // cleanup.
            if (disposing)
            {
                // If no stream was ever assigned, disposing does nothing and does not throw.
                if (Stream != null)
                {
                    Stream.Dispose();
                }
            }
        }
    }
}
