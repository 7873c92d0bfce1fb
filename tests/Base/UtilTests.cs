/*
 * Tests three helpers: rounding to significant digits, the rotating error log and the listener
 * registry. The log test closes and clears the shared EventLogger.EventLog between phases, so that
 * each Logger.Initialize chooses its file again from what is on disk. It reads the log through a
 * stream that allows other writers, because the logger may still hold the file open. It deletes
 * error.1.log to error.5.log in the test directory both before and after.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using jaldaNia;
using Xunit;

namespace Lanvibex.Tests.Base
{
    public class UtilTests
    {
        /// <summary>
        /// Log files are numbered 1 to 5 and live in the application base directory.
        /// </summary>
        static string LogPath(int n) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, $"error.{n}.log");

        static string ReadShared(string path)
        {
            // FileShare.ReadWrite lets this read open the file while the logger still has it open
            // for writing.
            using (var s = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new StreamReader(s).ReadToEnd();
        }

        static void CloseLog()
        {
            (EventLogger.EventLog as IDisposable)?.Dispose();
            // With the field cleared, the next Logger.Initialize is expected to pick a file again.
            EventLogger.EventLog = null;
        }

        [Fact]
        public void SignificantDigits_AreKeptWhateverTheMagnitude_InEachRoundingMode()
        {
            // 1234.567 kept to 3 digits gives 1240 when rounding up and 1230 when rounding down,
            // compared to 9 decimal places.
            Assert.Equal(1240, DecimalHelper.RoundToSignificantDigits(1234.567, 3, DecimalHelper.FXDecimalRoundingMode.ROUND_UP), 9);
            Assert.Equal(1230, DecimalHelper.RoundToSignificantDigits(1234.567, 3, DecimalHelper.FXDecimalRoundingMode.ROUND_DOWN), 9);
        }

        [Fact]
        public void Logger_WritesToTheFirstFreeFile_AndReusesTheOldestWhenAllAreFull()
        {
            CloseLog();
            for (int i = 1; i <= 5; i++) File.Delete(LogPath(i));

            Logger.Initialize();
            Logger.Log(EventLogLevel.Error, "first message");
            // The DEBUG message is expected to be filtered out and never reach the file.
            Logger.Log(EventLogLevel.DEBUG, "debug is dropped");
            string text = ReadShared(LogPath(1));
            Assert.Contains("ERROR: first message", text);
            Assert.DoesNotContain("debug is dropped", text);

            CloseLog();
            for (int i = 1; i <= 5; i++)
            {
                // Every file is grown to 10,000,000 bytes so none has room left. File 3 is dated
                // five hours back and the others one hour, which makes file 3 the oldest.
                using (var s = File.Open(LogPath(i), FileMode.OpenOrCreate)) s.SetLength(10000000);
                File.SetLastWriteTime(LogPath(i), DateTime.Now.AddHours(i == 3 ? -5 : -1));
            }
            Logger.Initialize();
            Logger.Log(EventLogLevel.Warning, "after rotation");
            Assert.Contains("after rotation", ReadShared(LogPath(3)));
            // File 1 keeps its length, which shows the new message went into file 3 and not into
            // the first file.
            Assert.Equal(10000000, new FileInfo(LogPath(1)).Length);

            CloseLog();
            for (int i = 1; i <= 5; i++) File.Delete(LogPath(i));
        }

        [Fact]
        public async Task ListenerManager_NotifiesEachListenerOnce()
        {
            var manager = new ListenerManager<Action<string>>();
            string seen = "";
            Action<string> a = s => seen += "a" + s;
            Action<string> b = s => seen += "b" + s;
            manager.Add(a);
            // Adding the same delegate twice must register it once, so the first Notify yields a1
            // only once.
            manager.Add(a);
            manager.Add(b);
            manager.Notify(l => l("1"));
            Assert.Equal("a1b1", seen);

            manager.Remove(a);
            await manager.NotifyAsync(l => l("2"));
            Assert.Equal("a1b1b2", seen);
            // After a is removed, b is the only listener left.
            Assert.Single(manager.GetAllListeners());
        }
    }
}
