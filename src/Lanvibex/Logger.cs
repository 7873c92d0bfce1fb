/*
 * Writes application log text to one of five rotating files named error.1.log to error.5.log in
 * the application base directory. Initialize picks the target file and installs an EventLog as the
 * shared EventLogger.EventLog. The Log overloads then pass each message to a single, lazily
 * created EventLogger instance. Initialize must run before the overload that takes a fileName,
 * because that overload reads and switches EventLogger.EventLog.
 */
using System;
using System.IO;
using System.Text;

using jaldaNia;

namespace Lanvibex
{
    /// <summary>
    /// 指定されたログファイルの出力ルーチン
    /// </summary>
    public static class Logger
    {
        public static EventLogger Instance
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Double-checked locking. The lock-free test skips locking once the instance
                // exists, and the test inside the lock stops two threads that both saw null from
                // each creating one. The volatile field makes the finished object visible to other
                // threads.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new EventLogger("Lanvibex", EventLogLevel.DEBUG);
                        }
                    }
                }
                return instance;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Initialize()
        {
            // logPath stays null unless a file is accepted. oldestPath and oldestTime track the
            // file with the earliest LastWriteTime among those checked so far.
            string logPath = null;
            string oldestPath = null;
            var oldestTime = DateTime.MaxValue;
            for( var i=0; i<errorLogPaths.Length; i++ )
            {
                var tmpPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, errorLogPaths[i]);
                var logFile = new FileInfo(tmpPath);

                // The first file seeds the comparison. A file that does not exist reports a very
                // early LastWriteTime, so a missing file tends to be picked as the oldest.
                if(oldestPath == null){
                    oldestPath = tmpPath;
                    oldestTime = logFile.LastWriteTime;
                }else if(logFile.LastWriteTime < oldestTime){
                    oldestTime = logFile.LastWriteTime;
                    oldestPath = tmpPath;
                }

                // A file at or above LOG_MAX_SIZE (10,000,000 bytes) is full, so the next name is
                // tried. A missing or smaller file is a candidate.
                if(logFile.Exists && logFile.Length >= LOG_MAX_SIZE){
                    continue;
                }

                logPath = tmpPath;
                try
                {
                    // If the file cannot be opened, for example because it is locked, the loop
                    // moves on to the next name. The break runs only after a successful open.
                    EventLogger.EventLog = new EventLog(logPath);
                }catch(Exception){
                    continue;
                }
                break;
            }


            // All five files were full or could not be opened. The oldest one is deleted so
            // writing restarts in an empty file. For example, if error.3.log has the earliest
            // write time, it is emptied and reused.
            if(logPath == null){
                File.Delete(oldestPath);
                EventLogger.EventLog = new EventLog(oldestPath);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Log(EventLogLevel level, string msg,Exception ex=null)
        {
            Instance.OnEventLog(level, msg,ex);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Log(EventLogLevel level, string msg, Exception ex, string fileName)
        {
            string filePath = "";

            // A non-empty fileName sends this one message to that file in the base directory. The
            // current path is saved first so it can be restored afterwards.
            if ( fileName != null && fileName.Length > 0 )
            {
                filePath = EventLogger.EventLog.getPath();
                EventLogger.EventLog.UpdateEventLog( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, fileName) );
            }

            Instance.OnEventLog(level, msg,ex);

            // filePath is non-empty only if the writer was redirected above, so the original file
            // is reopened only in that case.
            if (filePath != null && filePath.Length > 0)
            {
                EventLogger.EventLog.UpdateEventLog( filePath );
            }
           
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Log(string msg)
        {
            // A message with no level is logged as ERROR, with no exception.
            Instance.OnEventLog(EventLogLevel.ERROR, msg, null);
        }

        /// <summary>
        /// 1ログファイル内の最大サイズ
        /// </summary>
        private static int LOG_MAX_SIZE;

        private static volatile EventLogger instance;
        private static object syncRoot;
        private static string[] errorLogPaths;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static Logger()
        {
            // Size limit in bytes at which a log file counts as full during Initialize.
            LOG_MAX_SIZE = 10000000;
            
            instance = null;
            syncRoot = new Object();
            // The order of these names sets the order in which Initialize tries the files.
            errorLogPaths = new string[5];
            errorLogPaths[0] = "error.1.log";
            errorLogPaths[1] = "error.2.log";
            errorLogPaths[2] = "error.3.log";
            errorLogPaths[3] = "error.4.log";
            errorLogPaths[4] = "error.5.log";  

          
        }

        /// <summary>
        /// Writes log lines to one file and can be pointed at a different file while in use.
        /// </summary>
        public class EventLog : IEventLog, IDisposable
        {
            private TextWriter writer;
            private readonly object syncRoot = new object();
            private string path;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public EventLog(string path)
            {
                this.path = path;
                // Opens in append mode, so existing content is kept, using UTF-8 without a byte
                // order mark.
                writer = new StreamWriter(path, true, new UTF8Encoding(false));
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private void Write(string msg, Exception ex = null)
            {
                string text;
                if (ex != null)
                {
                    // The exception is formatted into the same line after the message.
                    text = string.Format("{0} Exception: {1}", msg, ex);
                }
                else
                {
                    text = msg;
                }

                // The lock stops lines from interleaving and stops a write from using the writer
                // while UpdateEventLog swaps it. Flushing after each line makes every entry reach
                // the file at once.
                lock (syncRoot)
                {
                    writer.WriteLine(text);
                    writer.Flush();
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                {
                    writer.Close();
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void UpdateEventLog(string path)
            {
                lock (syncRoot)
                {
                    this.path = path;
                    // The old writer is closed before the new one opens. That way, reopening the
                    // same path does not collide with a handle that is still open.
                    writer.Close();
                    writer = new StreamWriter(path, true, new UTF8Encoding(false));
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public string getPath()
            {
                return path;
            }

            /// <summary>
            /// Debug messages are discarded. Only info, warn, error and fatal reach the file.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void OnDebug(string msg, Exception ex = null)
            {
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void OnInfo(string msg, Exception ex = null)
            {
                Write(msg, ex);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void OnWarn(string msg, Exception ex = null)
            {
                Write(msg, ex);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void OnError(string msg, Exception ex = null)
            {
                Write(msg, ex);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void OnFatal(string msg, Exception ex = null)
            {
                Write(msg, ex);
            }
        }
    }
}
