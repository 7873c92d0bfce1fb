/*
 * Wraps the WinForms open and save dialogs and a few file tasks: picking a file to open as a
 * stream or a path, picking a save path, rewriting a text file as UTF-8 without a byte order mark,
 * detecting a file's encoding, zipping a list of files, and deleting a file. The dialog methods
 * return null when the user cancels. The zip and delete methods log failures through Logger and
 * return false instead of throwing. Paths are joined with a literal backslash, so callers pass a
 * folder without a trailing separator and bare file names.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows.Forms;
using jaldaNia;

namespace Lanvibex.Util
{
    /// <summary>
    /// Provides utility methods for file open/save operations
    /// </summary>
    internal static class FileHelper
    {
        public static string ExecutablePath
        {
            get { return Application.ExecutablePath; }
        }

        public static Stream ChooseFileStream(string initDirectory, string fileFilter, int filterIndex)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.InitialDirectory = initDirectory;
                openFileDialog.Filter = fileFilter;
                openFileDialog.FilterIndex = filterIndex;
                openFileDialog.RestoreDirectory = true;

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // The opened stream is returned to the caller, who owns it and must
                        // dispose it; disposing the dialog afterwards does not close it.
                        Stream fileStream = openFileDialog.OpenFile();
                        if (fileStream != null)
                        {
                            return fileStream;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures to open the chosen file, such as a locked file, are reported to
                        // the user here; execution then falls through to return null, the same as
                        // a cancel.
                        MessageBox.Show("Error: Could not read file from disk. Original error: " + ex.Message);
                    }
                }
            }
            return null;
        }

        public static string ChooseFileName(string initDirectory, string fileFilter, int filterIndex)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.InitialDirectory = initDirectory;
                openFileDialog.Filter = fileFilter;
                openFileDialog.FilterIndex = filterIndex;
                openFileDialog.RestoreDirectory = true;

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        string fileName = openFileDialog.FileName;
                        if (fileName != null)
                        {
                            return fileName;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error: Could not read file from disk. Original error: " + ex.Message);
                    }
                }
            }
            return null;
        }

        public static string SaveFileTo(string initDirectory, string fileFilter, int filterIndex,
                                        string defaultExtension, string title)
        {
            // Delegates to the full overload with no preset file name in the dialog.
            return SaveFileTo(initDirectory, fileFilter, filterIndex, defaultExtension, title, "");
        }

        public static string SaveFileTo(string initDirectory, string fileFilter, int filterIndex,
                                        string defaultExtension, string title, string fileName)
        {
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.InitialDirectory = initDirectory;
                saveFileDialog.Filter = fileFilter;
                saveFileDialog.FilterIndex = filterIndex;
                saveFileDialog.DefaultExt = defaultExtension;
                saveFileDialog.Title = title;
                // With AddExtension set, DefaultExt is appended when the user types a name without
                // an extension, so "report" with DefaultExt "txt" comes back as "report.txt".
                saveFileDialog.AddExtension = true;
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.FileName = fileName;
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    return saveFileDialog.FileName;
                }
            }
            return null;
        }

        public static void SaveAsUTF8WithoutByteOrderMark(string sourceFile, string destFile, Encoding encoding)
        {
            if (destFile == null)
                throw new ArgumentNullException("fileName");

            // The encoding only governs how the source is read; a null value falls back to the
            // system default code page.
            if (encoding == null)
                encoding = System.Text.Encoding.Default;

            // The whole source is loaded into memory and then written out with
            // UTF8Encoding(false), which writes no byte order mark; an existing destFile is
            // overwritten.
            File.WriteAllText(destFile, File.ReadAllText(sourceFile, encoding), new UTF8Encoding(false));
        }

        public static Encoding GetFileEncoding(String file)
        {
            using (var reader = new StreamReader(file, true))
            {
                // StreamReader detects a byte order mark only once it actually reads, so
                // CurrentEncoding is not meaningful until data has been consumed; a file without a
                // mark reports the reader's default UTF-8.
                while (reader.Peek() >= 0) // you need this!
                    reader.Read();

                return reader.CurrentEncoding; // check the encoding
            }
        }

        /// <summary>
        /// Creates a zip file from a folder in zipFileName with a list of files
        /// </summary>
        /// <param name="sourcePath">Source files to copy</param>
        /// <param name="zipName">Zip file to create</param>
        /// <param name="fileNameList">List of files to copy to the zip</param>
        /// <returns>true is success, false if something failed</returns>
        public static bool CreateZipFromFiles(string sourcePath, string zipName, string[] fileNameList)
        {
            // Empty or missing paths and an empty list are rejected up front with false, without
            // logging.
            if (sourcePath == null || sourcePath == "" || zipName == null || zipName == "" || fileNameList.Length == 0)
                return false;

            int extentionPoint = zipName.LastIndexOf('.');

            // The extension check is case-insensitive: "Backup.ZIP" gives LastIndexOf 6, then
            // ".ZIP", then ".zip", which passes, while "archive" gives -1 and is rejected.
            if (extentionPoint < 0 || zipName.Substring(extentionPoint, zipName.Length - extentionPoint).ToLower() != ".zip")
                return false;

            try
            {
                string zipFullPath = sourcePath + "\\" + zipName;

                //Create a GUID folder to avoid file overcopy
                string folderDest = sourcePath + "\\" + Guid.NewGuid().ToString().Replace("-", "") + "\\";

                // Only the listed files are copied into a fresh uniquely named subfolder, so
                // CreateFromDirectory zips exactly those files rather than everything in
                // sourcePath; the folder is created on the first pass.
                for (int i = 0; i < fileNameList.Length; i++)
                {
                    if (!Directory.Exists(folderDest))
                    {
                        Directory.CreateDirectory(folderDest);
                    }
                    System.IO.File.Copy(sourcePath + "\\" + fileNameList[i], folderDest + fileNameList[i], true);
                }

                // An existing zip is removed first because ZipFile.CreateFromDirectory throws when
                // the destination already exists.
                if (File.Exists(zipFullPath))
                {
                    File.Delete(zipFullPath);
                }

                // The zip is written to sourcePath, outside the staging folder, so it never
                // includes itself; the staging folder is then deleted recursively.
                ZipFile.CreateFromDirectory(folderDest, zipFullPath);
                Directory.Delete(folderDest, true);

                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(EventLogLevel.Warn, "Error when create zip from folder", ex);
                return false;
            }
        }

        public static bool DeleteFile(string sourcePath, string fileName)
        {
            if (sourcePath == null || sourcePath == "" || fileName == null || fileName == "")
                return false;

            try
            {
                string filePath = sourcePath + "\\" + fileName;

                // Returns true only when the file existed and was deleted; a missing file yields
                // false without logging.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(EventLogLevel.Warn, "Error when delete file from folder", ex);
            }

            return false;
        }
    }
}
