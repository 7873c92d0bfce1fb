namespace AlgoTrade.Launcher
{
    public class AlgoTradeConst
    {
        // Algo files extension to be opened or saved to
        public const string ALGOTRADE_FILES_EXTENSION = "alg";
        // A file filter to choose only alg file
        public const string ALGOTRADE_FILES_FILTER = "Algo Source File (*.alg)|*.alg|All files (*.*)|*.*";
        // Algo executable files
        public const string ALGOTRADE_EXECUTABLE_EXTENSION = "ale";
        // Executable file filter to choose only ale binary file
        public const string ALGOTRADE_EXECUTABLE_FILTER = "Algo Executable File (*.ale)|*.ale|All Files (*.*)|*.*";
        /// <summary>
        /// Windows Forms filter pairs label|pattern; semicolons join several patterns in one entry,
        /// so this first entry matches both xlsx and csv files.
        /// </summary>
        public const string ALGOTRADE_CHARTDATA_FILES_FILTER = "Chart data (*.xlsx, *.csv)|*.xlsx;*.csv|All files (*.*)|*.*";
        /// <summary>
        /// Numeric code that marks messages as coming from the algorithm module.
        /// </summary>
        public const int ALGOTRADE_SOURCE_TYPE = 29;
    }
}
