using System;
using System.IO;
using System.Text;
using Xunit;

namespace Lanvibex.Tests.Shell
{
    public class FileHelperTests
    {
        // FileHelper is internal to the program.
        private static object Call(string method, params object[] args)
        {
            // GetMethod with just a name finds public members only, so the FileHelper methods
            // called here must be public and static (invoked with a null target).
            Type helper = typeof(Lanvibex.Logger).Assembly.GetType("Lanvibex.Util.FileHelper");
            return helper.GetMethod(method).Invoke(null, args);
        }

        [Fact]
        public void FileHelper_RewritesTextAsUtf8WithoutMark_DetectsEncodings_AndZipsListedFiles()
        {
            // A new directory per run avoids clashes, and the finally block deletes it with
            // everything in it.
            string dir = Path.Combine(Path.GetTempPath(), "lanvibex-files-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string source = Path.Combine(dir, "a.txt"), dest = Path.Combine(dir, "b.txt");
                // Encoding.Unicode writes a UTF-16 byte order mark, which GetFileEncoding must
                // recognise.
                File.WriteAllText(source, "prix 1,08 €", Encoding.Unicode);
                Assert.Equal(Encoding.Unicode, Call("GetFileEncoding", source));

                Call("SaveAsUTF8WithoutByteOrderMark", source, dest, Encoding.Default);
                byte[] bytes = File.ReadAllBytes(dest);
                // UTF8.GetBytes never emits a preamble, so equal bytes prove the copy was written
                // without a byte order mark.
                Assert.Equal(Encoding.UTF8.GetBytes("prix 1,08 €"), bytes);

                // A target name not ending in .zip is refused.
                Assert.False((bool)Call("CreateZipFromFiles", dir, "logs.txt", new[] { "a.txt" }));
                // The extension check ignores case.
                Assert.True((bool)Call("CreateZipFromFiles", dir, "Logs.ZIP", new[] { "a.txt", "b.txt" }));
                // Entry names stand in the zip's headers as plain text.
                string zip = Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(dir, "Logs.ZIP")));
                Assert.StartsWith("PK", zip);
                Assert.Contains("a.txt", zip);
                Assert.Contains("b.txt", zip);
                // Zipping leaves no working subdirectory behind.
                Assert.Empty(Directory.GetDirectories(dir));

                Assert.True((bool)Call("DeleteFile", dir, "b.txt"));
                // Deleting a file that is already gone returns false.
                Assert.False((bool)Call("DeleteFile", dir, "b.txt"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
