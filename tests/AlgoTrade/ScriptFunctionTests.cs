/*
 * Tests the script API that strategies call, against a live AlgoTradeFunction host with no server
 * login. The checks cover the script value types and their conversions, the static string, time
 * and math helpers, the array sort and copy routines on a Script instance, and the bands study run
 * on a plain array. They also cover file I/O in AlgoTradeFile.directory: text, CSV and binary
 * reads and writes, and the refusal of paths that lead outside that directory. Every test builds
 * its own host, and the file tests delete what they wrote in a finally block.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using AlgoTrade;
using AlgoTrade.Interface;
using Xunit;
using static AlgoTrade.Program;
using LiveHost = AlgoTrade.LiveTrade.AlgoTradeFunction;

namespace Lanvibex.Tests.AlgoTrade
{
    /// <summary>
    /// The script API a strategy calls from Start, run against the live host without a server.
    /// </summary>
    public class ScriptFunctionTests
    {
        /// <summary>
        /// Gives the tests an instance through which to call Program's instance members, such as
        /// the array and file functions. It only passes the host on to the base constructor.
        /// </summary>
        class Script : Program
        {
            public Script(IAlgoTradeFunction function) : base(function) { }
        }

        /// <summary>
        /// Each flag is its own bit, so a mode is built with |. For example, FILE_READ | FILE_CSV
        /// is 9 and FILE_WRITE | FILE_BIN is 6.
        /// </summary>
        const int FILE_READ = 1, FILE_WRITE = 2, FILE_BIN = 4, FILE_CSV = 8;

        [Fact]
        public void ValueTypesConvertTheMqlWay()
        {
            MInt seven = 7, two = 2;
            // MInt division keeps the fraction, so 7 / 2 is 3.5 and not 3, while % still gives the
            // integer remainder 1.
            Assert.Equal(3.5, (double)(seven / two));
            Assert.Equal(1, seven % two);

            // One day after the Unix epoch converts to 86400 seconds, both as an integer and as a
            // string, and 86400 converts back to the same DateTime.
            MDateTime day = new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc);
            Assert.Equal(86400, (int)(MInt)day);
            Assert.Equal("86400", (string)(MString)day);
            Assert.Equal(day.csDatetime, ((MDateTime)86400).csDatetime);

            MColor red = Color.Red;
            // Red maps to 0xFF0000, and 0x0000FF maps to pure blue. So the integer form holds red
            // in the high byte and blue in the low byte.
            Assert.Equal(0xFF0000, (int)red);
            Assert.Equal(Color.FromArgb(255, 0, 0, 255).ToArgb(), ((MColor)0x0000FF).csColor.ToArgb());
            // The Equals check passes for two colours whose alpha is 16 and 255, so alpha plays no
            // part in MColor equality.
            Assert.True(red.Equals((MColor)Color.FromArgb(16, 255, 0, 0)));
            Assert.False((bool)(MBool)0.5);
        }

        [Fact]
        public void StringTimeMathAndArrayFunctions()
        {
            // 86465 is 86400 + 65 seconds, which gives one day and one minute five seconds past
            // the epoch. FindStr and ExtractStr count from zero, so "cd" is found at 2 and three
            // characters from 2 are "cde".
            Assert.Equal("1970.01.02 00:01:05", (string)ConvertTimeToStr(86465, 1 | 4));
            Assert.Equal(2, (int)FindStr("abcdef", "cd"));
            Assert.Equal("cde", (string)ExtractStr("abcdef", 2, 3));
            Assert.Equal(1.25, (double)ConvertStrToDouble("1.25"));
            Assert.Equal(8.0, (double)MathPow(2, 3));

            var script = new Script(new LiveHost());
            var values = new MDouble[] { 3, 9, 1, 4 };
            // The largest value, 9, sits at index 1. ArrayInitWithValue returns the element count,
            // 4, and overwrites every element with 0.5.
            Assert.Equal(1, (int)script.ArrayIndexOfMax(values));
            Assert.Equal(4, (int)script.ArrayInitWithValue(values, (MDouble)0.5));
            Assert.All(values, v => Assert.Equal(0.5, (double)v));
        }

        [Fact]
        public void TableRowsAreSortedAndCopiedWhole()
        {
            var script = new Script(new LiveHost());
            var table = new double[,] { { 2, 20 }, { 1, 10 }, { 2, 21 }, { 3, 30 }, { 1, 11 } };
            // Rows sharing the first key used to spin the partition for ever.
            Assert.True(System.Threading.Tasks.Task.Run(() => (bool)script.ArraySort(table)).Wait(5000));
            Assert.Equal(new double[] { 1, 1, 2, 2, 3 }, Enumerable.Range(0, 5).Select(i => table[i, 0]));
            // Each row's second column divided by 10 and floored gives its first column, as in {2,
            // 21} giving 2. So this proves that every row moved as one piece and no column was
            // sorted on its own.
            Assert.All(Enumerable.Range(0, 5), i => Assert.Equal(table[i, 0], Math.Floor(table[i, 1] / 10)));

            // With the fourth argument 1, the same table comes back in descending order of its
            // first column.
            Assert.True((bool)script.ArraySort(table, null, null, 1));
            Assert.Equal(new double[] { 3, 2, 2, 1, 1 }, Enumerable.Range(0, 5).Select(i => table[i, 0]));

            // Rows 1 and 2 of a 3x2 table land whole in rows 0 and 1.
            Array copy = null;
            Assert.Equal(2, (int)script.ArrayCopy(ref copy, new double[,] { { 1, 2 }, { 3, 4 }, { 5, 6 } }, 0, 1, 2));
            // GetValue with two indexes works only if ArrayCopy created the null destination as a
            // two-dimensional array.
            Assert.Equal(new double[] { 3, 4, 5, 6 }, new[] { (double)copy.GetValue(0, 0), (double)copy.GetValue(0, 1), (double)copy.GetValue(1, 0), (double)copy.GetValue(1, 1) });
        }

        [Fact]
        public void BandsOnArrayGiveTheRequestedBandAtTheShift()
        {
            var host = new LiveHost();
            var closes = Enumerable.Range(1, 20).Select(v => (MDouble)v).ToArray();
            // The last window 16..20 has mean 18 and population deviation sqrt(2).
            Assert.Equal(18, (double)host.GetStudyBandsOnArray(closes, 0, 5, 2, 0, 0, 0), 6);
            // The deviations of 16..20 from 18 are -2, -1, 0, 1, 2, and their squares add up to
            // 10. Dividing by 5 gives a variance of 2, so the upper and lower bands are 18 ± 2·√2.
            // The trailing 6 is the number of decimal places the assert compares.
            Assert.Equal(18 + 2 * Math.Sqrt(2), (double)host.GetStudyBandsOnArray(closes, 0, 5, 2, 0, 1, 0), 6);
            Assert.Equal(18 - 2 * Math.Sqrt(2), (double)host.GetStudyBandsOnArray(closes, 0, 5, 2, 0, 2, 0), 6);
            // bands_shift 1 moves every band one bar on, so shift 0 reads the window 15..19.
            Assert.Equal(17 + 2 * Math.Sqrt(2), (double)host.GetStudyBandsOnArray(closes, 0, 5, 2, 1, 1, 0), 6);
        }

        [Fact]
        public void FilesAreWrittenAndReadInTheSandbox()
        {
            var script = new Script(new LiveHost());
            // FileOpen resolves bare names against AlgoTradeFile.directory, so the test checks and
            // deletes the real file at that path.
            string path = Path.Combine(AlgoTradeFile.directory.FullName, "algo-test.txt");
            try
            {
                int handle = script.FileOpen("algo-test.txt", FILE_WRITE);
                Assert.True(handle >= 0);
                // FileWriteString returns the number of characters written, which is 5 for
                // "hello".
                Assert.Equal(5, (int)script.FileWriteString(handle, "hello", 5));
                script.FileClose(handle);
                Assert.Equal("hello", File.ReadAllText(path));

                handle = script.FileOpen("algo-test.txt", FILE_READ);
                Assert.Equal("hello", (string)script.FileReadString(handle, 5));
                script.FileClose(handle);

                // Closed files do not count towards the 32 open at once.
                for (int i = 0; i < 40; i++)
                {
                    handle = script.FileOpen("algo-test.txt", FILE_READ);
                    Assert.True(handle >= 0);
                    script.FileClose(handle);
                }

                // Lines read into a script's string array arrive as its own string type.
                var lines = new MString[1];
                handle = script.FileOpen("algo-test.txt", FILE_READ);
                Assert.Equal(1, (int)script.FileReadToArray(handle, lines, 0, 1));
                script.FileClose(handle);
                Assert.Equal("hello", (string)lines[0]);

                // A CSV file read field by field: each read goes on where the last one stopped, a
                // failed line-end check takes nothing, and a number reads with '.' in any culture.
                File.WriteAllText(path, "1.5;b;" + Environment.NewLine + "c;");
                handle = script.FileOpen("algo-test.txt", FILE_READ | FILE_CSV);
                var culture = Thread.CurrentThread.CurrentCulture;
                // de-DE uses ',' as its decimal separator, so this culture would misread "1.5" if
                // the reader used it. The finally block restores the old culture for the tests
                // that follow.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try { Assert.Equal(1.5, (double)script.FileCSVReadDouble(handle)); }
                finally { Thread.CurrentThread.CurrentCulture = culture; }
                Assert.False((bool)script.FileIsEndOfLine(handle));
                Assert.Equal("b", (string)script.FileReadString(handle));
                // The "b;" field is the last one on its line, so the check is now true, and the
                // next read moves on to "c" on the following line.
                Assert.True((bool)script.FileIsEndOfLine(handle));
                Assert.Equal("c", (string)script.FileReadString(handle));
                script.FileClose(handle);
                // Read and write together keep the file, and it can be read.
                handle = script.FileOpen("algo-test.txt", FILE_READ | FILE_WRITE | FILE_CSV);
                // Opening with read and write together does not empty the file, so its first field
                // is still "1.5".
                Assert.Equal("1.5", (string)script.FileReadString(handle));
                script.FileClose(handle);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void BinaryIntegersReadBackWithTheDefaultSizeAndSeekFromTheStart()
        {
            var script = new Script(new LiveHost());
            string path = Path.Combine(AlgoTradeFile.directory.FullName, "algo-test.bin");
            try
            {
                int handle = script.FileOpen("algo-test.bin", FILE_WRITE | FILE_BIN);
                // No size is given, so each integer is written at the default size that
                // FileReadInt later reads back.
                script.FileWriteInt(handle, 123456);
                script.FileWriteInt(handle, -7);
                script.FileClose(handle);

                handle = script.FileOpen("algo-test.bin", FILE_READ | FILE_BIN);
                Assert.Equal(123456, (int)script.FileReadInt(handle));
                Assert.Equal(-7, (int)script.FileReadInt(handle));
                // Origin 0 is the start of the file.
                Assert.True((bool)script.FileSeek(handle, 0, 0));
                Assert.Equal(123456, (int)script.FileReadInt(handle));
                script.FileClose(handle);

                // An integer array written whole reads back into the script's integer array.
                handle = script.FileOpen("algo-test.bin", FILE_WRITE | FILE_BIN);
                // The whole array, from start 0 with a count of 3, goes out in one call, and the
                // read below must return the same count.
                script.FileWriteArray(handle, new MInt[] { 4, -5, 6 }, 0, 3);
                script.FileClose(handle);
                var back = new MInt[3];
                handle = script.FileOpen("algo-test.bin", FILE_READ | FILE_BIN);
                Assert.Equal(3, (int)script.FileReadToArray(handle, back, 0, 3));
                script.FileClose(handle);
                Assert.Equal(new[] { 4, -5, 6 }, back.Select(v => (int)v));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void TheSandboxRefusesPathsOutsideIt()
        {
            var script = new Script(new LiveHost());
            // Both a relative path that climbs out of the directory and an absolute path elsewhere
            // are refused with -1, and each sets error 4101.
            foreach (string name in new[] { "../outside.txt", Path.Combine(Path.GetTempPath(), "outside.txt") })
            {
                Assert.Equal(-1, (int)script.FileOpen(name, FILE_WRITE | FILE_CSV));
                Assert.Equal(4101, (int)script.GetLastExecuteError());
            }
            // The parent directory is where "../outside.txt" would have landed, so its absence
            // shows the file was never created.
            Assert.False(File.Exists(Path.Combine(AlgoTradeFile.directory.Parent.FullName, "outside.txt")));
        }
    }
}
