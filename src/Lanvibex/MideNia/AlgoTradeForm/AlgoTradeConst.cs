/*
 * Holds the file extensions and file-dialog filter strings for algo source, executable and
 * chart-data files. It also resolves an AlgoTrade folder beside the running executable, creating
 * that folder when it is first read.
 */
using Lanvibex.Util;
using System.IO;

namespace Lanvibex.MideNia.AlgoTradeForm {
    public class AlgoTradeConst {
        public const string ALGOTRADE_FILES_EXTENSION = "alg";
        public const string ALGOTRADE_SAVE_FILES_FILTER = "Algo Source File (*.alg)|*.alg|All files (*.*)|*.*";
        /// <summary>
        /// Unlike the save filter, opening also accepts .cs files, with the two patterns of one
        /// entry separated by a semicolon.
        /// </summary>
        public const string ALGOTRADE_OPEN_FILES_FILTER = "Algo Source File (*.alg, *.cs)|*.alg;*.cs|All files (*.*)|*.*";
        public const string ALGOTRADE_EXECUTABLE_EXTENSION = "ale";
        public const string ALGOTRADE_EXECUTABLE_FILTER = "Algo Executable File (*.ale)|*.ale|All Files (*.*)|*.*";
        public const string ALGOTRADE_CHARTDATA_FILES_FILTER = "Chart data (*.csv)|*.csv|All files (*.*)|*.*";

        public static string AlgoTradeExeuctableFolder {
            get {
                string strFile = FileHelper.ExecutablePath;
                string strDir = Path.GetDirectoryName(strFile);

                string strPath = Path.Combine(strDir, "AlgoTrade");

                var dir = new DirectoryInfo(strPath);
                // Each read may touch the file system, but callers always receive a path that
                // exists.
                if (!dir.Exists) dir.Create();

                return strPath;
            }
        }
    }
}
