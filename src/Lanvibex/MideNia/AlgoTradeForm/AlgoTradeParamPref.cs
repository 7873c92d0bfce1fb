/*
 * Stores parameter settings for each algo as name/value maps and saves them as one text line per
 * algo in a file in the executable's directory. AlgoTradeParamPref parses such a line into an algo
 * name and a parameter dictionary, and StringValue turns it back into a line. The first read of
 * Instance creates the shared manager and loads the file. GetAlgoTradeParam reads the in-memory
 * dictionary, while SetAlgoTradeParam adds or replaces an entry and then rewrites the whole file.
 * Every access to that dictionary locks on it.
 */
using jaldaNia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Lanvibex.MideNia.AlgoTradeForm
{
    /// <summary>
    /// Represents user preferences for a particular algo
    /// </summary>
    public class AlgoTradeParamPref
    {
        #region Properties ...
        public string AlgoName;
        public Dictionary<string, string>AlgoTradeParam;

        /// <summary>
        /// These markers are several characters long. Names and values must not contain them, or a
        /// saved line will not parse back into the same entries.
        /// </summary>
        private const string ALGO_NAME_SEPERATOR = "%:%";
        private const string ALGO_PARAM_SEPERATOR = "%;%";
        private const string ALGO_PARAM_VALUE_SEPERATOR = "%=%";
        #endregion

        #region Constructor ...
        /// <summary>
        /// Initialises an instance of <see cref="AlgoTradeParamPref"/> with preferences provided by <paramref name="savedValue"/>
        /// </summary>
        /// <param name="savedValue">Preferences to be used to initialise this pref</param>
        public AlgoTradeParamPref(string savedValue)
        {
            Dictionary<string,string> dictAlgoParam = new Dictionary<string,string>();            

            // Example: "MyAlgo%:%Qty%=%10%;%Px%=%5%;%" splits into "MyAlgo" and
            // "Qty%=%10%;%Px%=%5%;%". The second split drops the trailing empty piece and leaves
            // "Qty%=%10" and "Px%=%5".
            string[] arrAlgoNameAndParam = savedValue.Split(new string[] {ALGO_NAME_SEPERATOR}, StringSplitOptions.RemoveEmptyEntries);

            // If there is no parameter part, as in "MyAlgo%:%", AlgoName stays null and the
            // dictionary stays empty, so LoadPreferencesFromFile skips the line.
            if (arrAlgoNameAndParam.Length >= 2)
            {
                AlgoName = arrAlgoNameAndParam[0];

                foreach(string sKeyValuePair in arrAlgoNameAndParam[1].Split(new String[] { ALGO_PARAM_SEPERATOR }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // StringSplitOptions.None keeps an empty value, so "Qty%=%" gives the pair
                    // ("Qty", ""). Any parts after a second value marker are ignored.
                    string[] arrParamNameValuePair = sKeyValuePair.Split(new string[] { ALGO_PARAM_VALUE_SEPERATOR }, StringSplitOptions.None);
                    if (arrParamNameValuePair.Length >= 2)
                    {
                        // A parameter name repeated within one line makes Add throw
                        // ArgumentException.
                        dictAlgoParam.Add(arrParamNameValuePair[0], arrParamNameValuePair[1]);
                    }
                }
            }
            AlgoTradeParam = dictAlgoParam;
        }

        /// <summary>
        /// The caller's dictionary is kept by reference, so later edits to it show up in this pref
        /// and in what gets saved.
        /// </summary>
        public AlgoTradeParamPref(string sAlgoName, Dictionary<string, string> dictAlgoTradeParam)
        {
            this.AlgoName = sAlgoName;
            this.AlgoTradeParam = dictAlgoTradeParam;
        }
        #endregion

        #region Public methods ...
        /// <summary>
        /// String value of this preference, which can be saved to file and restored later
        /// </summary>
        public string StringValue()
        {
            // With no parameters only "name%:%" is written, and the parsing constructor reads that
            // back with a null AlgoName.
            StringBuilder result = new StringBuilder();
            // algo name first
            result.Append(AlgoName).Append(ALGO_NAME_SEPERATOR);

            // and then algotrade params
            foreach (KeyValuePair<string, string> kv in AlgoTradeParam)
            {
                result.Append(kv.Key).Append(ALGO_PARAM_VALUE_SEPERATOR).Append(kv.Value);
                // Each pair ends with the parameter marker, including the last one. The parser
                // copes because RemoveEmptyEntries drops the empty trailing piece.
                result.Append(ALGO_PARAM_SEPERATOR);
            }
            return result.ToString();
        }
        #endregion
    }

    /// <summary>
    /// Keeps algo preferences and persists them to a file beside the executable
    /// </summary>
    public class AlgoTradeParamPrefManager
    {
        /// <summary>
        /// Gets the default instance of <see cref="AlgoTradeParamPrefManager"/>
        /// </summary>
        public static AlgoTradeParamPrefManager Instance
        {
            get
            {
                // The file is read only when the instance is first created; every later call
                // returns the same object without reloading.
                if(_instance == null)
                {
                    _instance = new AlgoTradeParamPrefManager();
                    _instance.LoadPreferencesFromFile();
                }
                return _instance;
            }
        }
        private static volatile AlgoTradeParamPrefManager _instance;  

        #region Private variables ...
        private Dictionary<string, AlgoTradeParamPref> DictAlgoTradeParamPref = new Dictionary<string, AlgoTradeParamPref>();
        private const string ALGOTRADE_PREF_FILE_PATH = "AlgoTradeParamPref.pref";
        #endregion

        #region Constructor ...
        /// <summary>
        /// Default constructor
        /// </summary>
        public AlgoTradeParamPrefManager()
        {            
        }
        #endregion


        #region Public methods ...
        /// <summary>
        /// Returns pref associated with algo having name <paramref name="sAlgoName"/>
        /// </summary>
        /// <param name="sAlgoName">Name of the algo for which pref should be returned</param>
        /// <returns>algo pref corresponding to algo having name <paramref name="sAlgoName"/> </returns>
        public AlgoTradeParamPref GetAlgoTradeParam(string sAlgoName)
        {
            lock (DictAlgoTradeParamPref)
            {
                AlgoTradeParamPref result = null;
                if(DictAlgoTradeParamPref.TryGetValue(sAlgoName, out result))
                    return result;
                return null;
            }
        }

        /// <summary>
        /// Overwrites pref
        /// </summary>
        /// <param name="pref">pref to be overwritten</param>
        public void SetAlgoTradeParam(AlgoTradeParamPref pref)
        {
            lock (DictAlgoTradeParamPref)
            {
                // Entries are keyed by AlgoName, so a pref for an existing algo replaces the old
                // one whole instead of merging parameters.
                if (DictAlgoTradeParamPref.ContainsKey(pref.AlgoName))
                {
                    DictAlgoTradeParamPref[pref.AlgoName] = pref;
                }
                else
                {
                    DictAlgoTradeParamPref.Add(pref.AlgoName, pref);
                }
            }
            // Saving happens after the lock is released. SavePreferencesToFile takes the same lock
            // itself before reading the dictionary.
            SavePreferencesToFile();
        }
        #endregion

        #region Private methods ...
        private string PrefFilePath()
        {
            string path = Path.GetDirectoryName(Application.ExecutablePath);
            DirectoryInfo dir = new DirectoryInfo(path);
            // Creates the executable's directory if it is missing, so the later write has a folder
            // to go into.
            if (dir.Exists != true) dir.Create();
            return Path.Combine(path, ALGOTRADE_PREF_FILE_PATH);
        }

        private void LoadPreferencesFromFile()
        {
            lock (DictAlgoTradeParamPref)
            {
                // Clearing first makes the dictionary hold only what the file contains after
                // loading.
                DictAlgoTradeParamPref.Clear();

                try
                {
                    if (File.Exists(PrefFilePath()))
                    {
                        string[] arrAlgoParam = File.ReadAllLines(PrefFilePath());
                        foreach (string algoParam in arrAlgoParam)
                        {
                            AlgoTradeParamPref algoParamPref = new AlgoTradeParamPref(algoParam);
                            // Blank lines and lines without a name or without parameters are
                            // skipped.
                            if (algoParamPref.AlgoName != null && algoParamPref.AlgoTradeParam.Count() > 0)
                            {
                                // A second line with the same algo name makes Add throw. The catch
                                // below logs it, and the remaining lines stay unloaded.
                                DictAlgoTradeParamPref.Add(algoParamPref.AlgoName, algoParamPref);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(EventLogLevel.Error, "Failed to load algotrade preference", ex);
                }
            }
        }

        private void SavePreferencesToFile()
        {
            lock (DictAlgoTradeParamPref)
            {
                // When the dictionary is empty, nothing is written, so any existing file is left
                // unchanged.
                if (DictAlgoTradeParamPref.Count > 0)
                {
                    try
                    {
                        string sPrefFilePath = PrefFilePath();
                        // The file is removed and written again in full from every entry, one line
                        // each.
                        if (File.Exists(sPrefFilePath)) File.Delete(sPrefFilePath);

                        StringBuilder result = new StringBuilder();
                        foreach (AlgoTradeParamPref algoTradeParam in this.DictAlgoTradeParamPref.Values)
                        {
                            result.AppendLine(algoTradeParam.StringValue());
                        }

                        File.WriteAllText(sPrefFilePath, result.ToString());
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(EventLogLevel.Error, "Failed to save algotrade preference", ex);
                    }
                }
            }
        }
        #endregion
    }

}
