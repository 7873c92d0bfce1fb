/*
 * Keeps a table of integer handles to files opened under fixed folders beside the application, and
 * reads and writes those files as plain text, delimited fields or raw binary values. A file is
 * opened through FileOpen, whose open flags choose both the file mode and the format, and the
 * handle returned is the key every later call passes back. Each read or write wraps the handle's
 * shared FileStream in a short-lived reader or writer that leaves the stream open, so the stream
 * position carries over from one call to the next. FileClose closes a stream but keeps its entry,
 * and Dispose disposes every stream still held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;
using System.Reflection;

namespace AlgoTrade
{
    /// <summary>
    /// http://developer.metaquotes.net/en/docs/mql4_reference/filefunctions/file_opena
    /// </summary>
    public class AlgoTradeFile : IDisposable
    {
        /// <summary>
        /// Used in this class only as the starting capacity of the handle table.
        /// </summary>
        public const int MaxHandles = 32;
        /// <summary>
        /// Returned by FileOpen when the path check rejects the name; it is never used as a key.
        /// </summary>
        public const int INVALID_HANDLE = -1;

        public static readonly DirectoryInfo directory;
        public static readonly DirectoryInfo testDirectory;
        public static readonly DirectoryInfo historyDirectory;

        /// <summary>
        /// The three folders are only resolved here; none is created until a file is opened in it.
        /// </summary>
        static AlgoTradeFile()
        {
            directory = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "live trade", "files"));
            testDirectory = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tester", "files"));
            historyDirectory = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "history"));
        }

        // Files still open: FileClose closes the stream but keeps its entry.
        public int HandleCount { get { return files.Values.Count(f => f.Stream.CanRead || f.Stream.CanWrite); } }

        /// <summary>
        /// key: handle, INVALID_HANDLE(-1) not include
        /// </summary>
        private Dictionary<int, AlgoTradeFileInfo> files;

        public AlgoTradeFile()
        {
            // Handles are numbered from zero in open order, because FileOpenCore uses the table's
            // count as the next key.
            files = new Dictionary<int, AlgoTradeFileInfo>(MaxHandles);
        }

        public virtual int FileOpen(string file_name, int open_flags, char delimiter)
        {
            return FileOpenCore(file_name, open_flags, delimiter, directory);
        }

        /// <summary>
        /// Same as FileOpen, but the file is looked up in the history folder instead of the
        /// live-trade folder.
        /// </summary>
        public virtual int FileOpenHistory_NotSupport(string file_name, int open_flags, char delimiter)
        {
            return FileOpenCore(file_name, open_flags, delimiter, historyDirectory);
        }

        private int FileOpenCore(string file_Name, int open_flags, char delimiter, DirectoryInfo directory)
        {
            // A rejected name yields INVALID_HANDLE before anything touches the disk, so the
            // folder is not created for it.
            if (!CheckFileAccess(file_Name, directory)) {
                return INVALID_HANDLE;
            }

            // Flags with neither the read bit nor the write bit throw ArgumentException here,
            // before any handle is taken.
            FileMode mode = GetFileMode(open_flags);
            // No FileAccess is passed, so the stream opens with read/write access for every mode.
            directory.Create();
            FileStream stream = new FileStream(Path.Combine(directory.FullName, file_Name), mode);
            AlgoTradeFileInfo fileInfo = new AlgoTradeFileInfo();
            fileInfo.Stream = stream;
            // The delimiter is stored for every format, but only the CSV paths and FileWriteToCSV
            // use it.
            AlgoTradeFileType type = GetFileType(open_flags, delimiter);
            fileInfo.FileType = type;
            fileInfo.Delimiter = delimiter;

            // Because entries are never removed, the count is always one past the highest handle,
            // so handles are never reused. For example, after handles 0 and 1 are opened and 0 is
            // closed, the next open still gets 2.
            int handle = files.Count;
            files.Add(handle, fileInfo);
            return handle;
        }

        // http://msdn.microsoft.com/ja-jp/library/system.io.file.open.aspx
        private static FileMode GetFileMode(int open_flags)
        {
            // Bit 1 means read and bit 2 means write. For example, flags 3 set both bits, which
            // maps to OpenOrCreate: the content is kept and both reads and writes start at its
            // beginning.
            bool read = (open_flags & 1) > 0;
            bool write = (open_flags & 2) > 0;

            FileMode mode;
            if (!write) {
                if (!read) {
                    throw new ArgumentException();
                }
                // Read-only mode needs the file to exist: FileMode.Open throws
                // FileNotFoundException otherwise.
                mode = FileMode.Open;
            } else {
                if (!read) {
                    // Write-only mode truncates an existing file to zero length.
                    mode = FileMode.Create;
                } else {
                    mode = FileMode.OpenOrCreate;
                }
            }

            return mode;
        }

        private static AlgoTradeFileType GetFileType(int open_flags, char delimiter)
        {
            AlgoTradeFileType type;
            // The binary bit wins over the CSV bit, so flags 12 give FILE_BIN. With neither bit
            // set, the file is plain text.
            if ((open_flags & 4) > 0) {
                type = AlgoTradeFileType.FILE_BIN;
            } else {
                if ((open_flags & 8) > 0) {
                    type = AlgoTradeFileType.FILE_CSV;
                } else {
                    type = AlgoTradeFileType.FILE_TXT;
                }
            }

            return type;
        }

        public virtual long FileSize(int handle)
        {
            // An unknown handle throws KeyNotFoundException from the table. After FileClose the
            // stream is disposed, so stream calls like this one fail.
            return files[handle].Stream.Length;
        }

        public virtual long FileCurrentPosition(int handle)
        {
            return files[handle].Stream.Position;
        }

        public virtual long FileSeek(int handle, long offset, SeekOrigin origin)
        {
            // Returns the new absolute position, so FileSeek(h, 0, SeekOrigin.End) gives the same
            // number as FileSize(h).
            return files[handle].Stream.Seek(offset, origin);
        }

        /// <summary>
        /// Fills array[start] to array[start + count - 1], choosing the format from the array's
        /// element type. It is the reading half of FileWriteArray.
        /// </summary>
        public virtual int FileReadToArray(int handle, Array array, int start, int count)
        {
            int read = 0;
            // The element type is found by reflection on the array, so the same method serves
            // MString, MDouble and MInt arrays.
            bool isString = array.GetType().GetElementType().Equals(typeof(Program.MString));
            bool isDouble = array.GetType().GetElementType().Equals(typeof(Program.MDouble));
            if (isString) {
                // Lines are read a character at a time, so no byte beyond the last line is taken
                // from the stream and later calls on the same handle go on from there.
                using (BinaryReader reader = GetBinaryReader(files[handle].Stream)) {
                    for (int i = 0; i < count; i++) {
                        StringBuilder line = new StringBuilder();
                        int character;
                        while ((character = reader.Read()) != -1 && character != '\n') {
                            line.Append((char)character);
                        }
                        // At end of file the line is null, and that null is still stored and
                        // counted, so the return value is always count.
                        string value = character == -1 && line.Length == 0 ? null : line.ToString().TrimEnd('\r');
                        array.SetValue((Program.MString)value, i + start);
                        read++;
                    }
                }
            } else {
                // Each MDouble takes 8 bytes and each MInt 4. A stream that ends partway through
                // an element throws EndOfStreamException, and the elements already stored stay in
                // the array.
                using (BinaryReader reader = GetBinaryReader(files[handle].Stream)) {
                    for (int i = 0; i < count; i++) {
                        // Any element type other than MString or MDouble is read as a 4-byte
                        // integer into an MInt, as FileWriteArray writes it.
                        object obj = isDouble ? (object)(Program.MDouble)reader.ReadDouble() : (Program.MInt)reader.ReadInt32();
                        array.SetValue(obj, i + start);
                        read++;
                    }
                }
            }

            return read;
        }

        public virtual double FileReadDouble(int handle, int size)
        {
            double value;
            using (BinaryReader reader = GetBinaryReader(files[handle].Stream)) {
                // A 4-byte value is read as a float and widened to double, so it keeps only float
                // precision.
                if (size == 4) {
                    value = reader.ReadSingle();
                } else if (size == 8) {
                    value = reader.ReadDouble();
                } else {
                    throw new ArgumentOutOfRangeException();
                }
            }

            return value;
        }

        public virtual int FileReadInt(int handle, int size)
        {
            int value;
            using (BinaryReader reader = GetBinaryReader(files[handle].Stream)) {
                // Size 1 is read as a signed byte, so a stored byte 0xFF comes back as -1.
                if (size == 1) {
                    value = reader.ReadSByte();
                } else if (size == 2) {
                    value = reader.ReadInt16();
                } else if (size == 4) {
                    value = reader.ReadInt32();
                } else {
                    throw new ArgumentOutOfRangeException();
                }
            }

            return value;
        }

        public virtual double FileCSVReadDouble(int handle)
        {
            AlgoTradeFileInfo fileInfo = files[handle];
            StringBuilder builder = new StringBuilder();
            int value;
            // This reads single bytes and casts each to a char, so it handles only one-byte
            // characters. The delimiter itself is consumed and not appended, so the next call
            // starts at the following field.
            while ((value = fileInfo.Stream.ReadByte()) != -1 && value != fileInfo.Delimiter) {
                builder.Append((char)value);
            }

            // Numbers in files use '.' whatever the machine's culture.
            return double.Parse(builder.ToString(), CultureInfo.InvariantCulture);
        }

        public virtual string FileReadString(int handle, int length)
        {
            AlgoTradeFileInfo fileInfo = files[handle];

            // A binary reader takes only the bytes of the characters it returns, so the next call
            // on the handle goes on where this one stopped.
            using (BinaryReader reader = GetBinaryReader(fileInfo.Stream)) {
                // In a CSV file the length argument is ignored. The field ends at the delimiter
                // (consumed) or at end of file, and a newline does not end it.
                if (fileInfo.FileType == AlgoTradeFileType.FILE_CSV) {
                    StringBuilder builder = new StringBuilder();
                    int character;
                    while ((character = reader.Read()) != -1) {
                        if (character == fileInfo.Delimiter) {
                            break;
                        }
                        builder.Append((char)character);
                    }

                    return builder.ToString();
                }

                // Outside CSV, length counts characters, not bytes, so under UTF-8 a multi-byte
                // character uses more than one byte of the file.
                char[] value = new char[length];
                // Read can return fewer than length characters near the end, so only the
                // characters actually read go into the string.
                int read = reader.Read(value, 0, length);
                string read_value = new string(value, 0, read);
                return read_value;
            }
        }

        public virtual bool FileIsEndOfLine(int handle)
        {
            AlgoTradeFileInfo fileInfo = files[handle];
            // Only CSV files report line ends; for text and binary files this is always false and
            // the position is left alone.
            if (fileInfo.FileType == AlgoTradeFileType.FILE_CSV) {
                using (BinaryReader reader = GetBinaryReader(fileInfo.Stream)) {
                    // This reads Environment.NewLine.Length characters (2 on Windows) and consumes
                    // them only when they match. A failed check puts the position back.
                    long position = fileInfo.Stream.Position;
                    char[] newLine = Environment.NewLine.ToCharArray();
                    char[] crlf = new char[newLine.Length];
                    if (reader.Read(crlf, 0, crlf.Length) == crlf.Length && crlf.SequenceEqual(newLine)) {
                        return true;
                    } else {
                        fileInfo.Stream.Position = position;
                        return false;
                    }
                }
            } else {
                return false;
            }
        }

        public virtual bool FileIsEndOfFile(int handle)
        {
            // PeekChar decodes the next character without moving the stream position, so this test
            // consumes nothing.
            BinaryReader reader = GetBinaryReader(files[handle].Stream);
            return reader.PeekChar() == -1;
        }

        public virtual int FileWriteToCSV(int handle, params string[] strings)
        {
            AlgoTradeFileInfo fileInfo = files[handle];
            using (StreamWriter writer = GetStreamWriter(fileInfo.Stream)) {
                string split = fileInfo.Delimiter.ToString();
                // For example, fields "a" and "bc" with delimiter ',' give "a,bc" and a return
                // value of 4. The line break written after it is not counted, and the count is in
                // characters, not bytes.
                string value = string.Join(split, strings);
                // Disposing the writer at the end of the using block flushes its buffer into the
                // FileStream before the method returns.
                writer.Write(value);
                writer.Write(Environment.NewLine);

                return value.Length;
            }
        }

        public virtual int FileWriteArray(int handle, Array array, int start, int count)
        {
            int written = 0;
            bool isString = array.GetType().GetElementType().Equals(typeof(Program.MString));
            bool isDouble = array.GetType().GetElementType().Equals(typeof(Program.MDouble));
            if (isString) {
                // Each string is written as UTF-8 followed by a line break, which is the line
                // layout FileReadToArray reads back.
                using (StreamWriter writer = GetStreamWriter(files[handle].Stream)) {
                    for (int i = 0; i < count; i++) {
                        string value = ((Program.MString)array.GetValue(i + start)).csString;
                        writer.WriteLine(value);
                        written++;
                    }
                }
            } else {
                // The binary layout is 8 bytes per MDouble and 4 bytes per MInt, with no header or
                // count, so the reader has to know the element type and count in advance.
                using (BinaryWriter writer = GetBinaryWriter(files[handle].Stream)) {
                    for (int i = 0; i < count; i++) {
                        object value = array.GetValue(i + start);
                        if (isDouble) {
                            double csValue = ((Program.MDouble)value).csDouble;
                            writer.Write(csValue);
                        } else {
                            int csValue = ((Program.MInt)value).csInt;
                            writer.Write(csValue);
                        }

                        written++;
                    }
                }
            }

            return written;
        }

        /// <summary>
        /// Returns the requested size, 4 or 8. A bad size throws before anything is written.
        /// </summary>
        public virtual int FileWriteDouble(int handle, double value, int size)
        {
            using (BinaryWriter writer = GetBinaryWriter(files[handle].Stream)) {
                if (size == 4) {
                    // Narrowing to float can round the value, so reading it back with size 4 may
                    // not give the original double.
                    writer.Write((float)value);
                } else if (size == 8) {
                    writer.Write(value);
                } else {
                    throw new ArgumentOutOfRangeException();
                }
            }

            return size;
        }

        public virtual int FileWriteInt(int handle, int value, int size)
        {
            AlgoTradeFileInfo fileInfo = files[handle];
            // Binary files get raw bytes of the chosen width. Text and CSV files get the decimal
            // digits of the narrowed value instead, with no delimiter or line break added.
            if (fileInfo.FileType == AlgoTradeFileType.FILE_BIN) {
                using (BinaryWriter writer = GetBinaryWriter(files[handle].Stream)) {
                    if (size == 1) {
                        writer.Write((sbyte)value);
                    } else if (size == 2) {
                        writer.Write((short)value);
                    } else if (size == 4) {
                        writer.Write(value);
                    } else {
                        throw new ArgumentOutOfRangeException();
                    }
                }
            } else {
                using (StreamWriter writer = GetStreamWriter(fileInfo.Stream)) {
                    if (size == 1) {
                        // The cast drops high bits before formatting. For example, 300 with size 1
                        // becomes 44 and is written as the text "44". The return value is still 1,
                        // not the number of characters written.
                        writer.Write((sbyte)value);
                    } else if (size == 2) {
                        writer.Write((short)value);
                    } else if (size == 4) {
                        writer.Write(value);
                    } else {
                        throw new ArgumentOutOfRangeException();
                    }
                }
            }

            return size;
        }

        public virtual int FileWriteString(int handle, string value, int length)
        {
            string writeValue;
            // The string is padded with '\0' or cut to exactly length characters. For example,
            // "abc" with length 5 becomes "abc" plus two '\0' characters, and with length 2 it
            // becomes "ab". A negative length makes Substring throw.
            if (length > value.Length) {
                writeValue = value.PadRight(length, '\0');
            } else {
                writeValue = value.Substring(0, length);
            }

            using (StreamWriter writer = GetStreamWriter(files[handle].Stream)) {
                writer.Write(writeValue);
                return writeValue.Length;
            }
        }


        /// <summary>
        /// Nothing is done here because every write method disposes its writer, and disposing
        /// flushes the writer's buffer into the FileStream.
        /// </summary>
        public virtual void FileFlush(int handle)
        {
        }

        public virtual void FileClose(int handle)
        {
            // Closing twice does no harm, but any later read or write on this handle fails on the
            // disposed stream.
            files[handle].Stream.Close();
        }

        public virtual void FileDelete(string file_name)
        {
            // Deletion always targets the live-trade folder. A rejected name returns silently, and
            // File.Delete does not throw for a file that is not there.
            if (!CheckFileAccess(file_name, directory)) {
                return;
            }

            File.Delete(Path.Combine(directory.FullName, file_name));
        }

        public static bool CheckFileAccess(string file_name, DirectoryInfo directory)
        {
            if (Path.IsPathRooted(file_name)) {
                return false;
            }

            // These checks use only the platform separator. The full-path test below catches other
            // forms, such as a name ending in "..".
            if (file_name.Contains(".." + Path.DirectorySeparatorChar)) {
                return false;
            }

            if (file_name.Contains("." + Path.DirectorySeparatorChar)) {
                return false;
            }

            string basePath = directory.FullName;
            // The trailing separator keeps a sibling folder from passing. For example, base
            // ".../files" would otherwise match ".../files2/x".
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString())) {
                basePath += Path.DirectorySeparatorChar;
            }

            // GetFullPath resolves any "." and ".." parts. For example, "sub/.." resolves to the
            // base folder itself, which lacks the trailing separator and so is rejected. The test
            // ignores case.
            string path = Path.GetFullPath(Path.Combine(directory.FullName, file_name));
            if (!path.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)) {
                return false;
            }

            return true;
        }


        static BinaryReader GetBinaryReader(object input)
        {
            // The final true leaves the FileStream open when the reader is disposed, so the handle
            // stays usable. The encoding is UTF-8 with no byte-order mark.
            return new BinaryReader((Stream)input, new UTF8Encoding(false), true);
        }

        static BinaryWriter GetBinaryWriter(object output)
        {
            // The writer also leaves the stream open and uses UTF-8 with no byte-order mark.
            return new BinaryWriter((Stream)output, new UTF8Encoding(false), true);
        }

        static StreamWriter GetStreamWriter(object output)
        {
            // The overload with leaveOpen needs a buffer size: the framework's default, 1024.
            var defaultBufferSize = 1024;
            // A StreamWriter built with this encoding writes no byte-order mark, even at the start
            // of a new file.
            return new StreamWriter((Stream)output, new UTF8Encoding(false), defaultBufferSize, true);
        }







        #region IDisposable メンバ

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path releases anything. Streams already closed by FileClose are
        /// disposed again, which has no effect, and the entries stay in the table.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (!disposing) {
                return;
            }

            foreach (AlgoTradeFileInfo fileInfo in files.Values) {
                if (fileInfo.Stream != null) {
                    fileInfo.Stream.Dispose();
                }
            }
        }

        #endregion
    }
}
