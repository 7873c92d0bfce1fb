using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using jaldaNia;
using Lanvibex.MideNia.Main;
using Lanvibex.OblaNor.Menu;
using Lanvibex.Util;

namespace Lanvibex.Preference
{
    /// <summary>
    /// Keeps the preferences of every panel by panel key (the menu item key as a number, with
    /// "_" and the window key for panels that open several times) and persists them to a file
    /// beside the executable, one panel a line: "key%:%preference type%:%preference text".
    /// </summary>
    public class FEPreferenceManager
    {
        private const string PANEL_SEPERATOR = "%:%";
        private const string PREF_FILE_NAME = "Lanvibex.pref";

        private static volatile FEPreferenceManager _instance;
        private static readonly object syncRoot = new object();

        /// <summary>
        /// This dictionary is also the lock object for every read, write, load and save.
        /// </summary>
        private Dictionary<string, FEPreference> dictPanelPref = new Dictionary<string, FEPreference>();

        /// <summary>
        /// The file read on first use and written by SavePreferencesToFile; beside the executable
        /// unless set otherwise before the first use.
        /// </summary>
        public static string PrefFilePath = Path.Combine(Path.GetDirectoryName(FileHelper.ExecutablePath), PREF_FILE_NAME);

        public static FEPreferenceManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            FEPreferenceManager manager = new FEPreferenceManager();
                            manager.LoadPreferencesFromFile();
                            _instance = manager;
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// The main window's preference, created when absent, with its default font loaded.
        /// </summary>
        public static FXMainWindowPref MainPreference()
        {
            string key = ((int)FXMenuItemKey.MainForm).ToString();
            FXMainWindowPref pref;
            lock (Instance.dictPanelPref)
            {
                pref = Instance.GetPanelPreferences(key, false) as FXMainWindowPref;
                if (pref == null)
                {
                    pref = new FXMainWindowPref(null);
                    Instance.SetPanelPreferences(key, pref);
                }
            }
            if (pref.DefaultFont == null)
            {
                pref.DefaultFont = pref.LoadDefaultFont();
            }
            return pref;
        }

        /// <summary>
        /// The panel's preference, or null when it has none and bCreate is false; with bCreate a
        /// plain FEPreference is made for it.
        /// </summary>
        public FEPreference GetPanelPreferences(string panelKey, bool bCreate)
        {
            lock (dictPanelPref)
            {
                FEPreference pref;
                if (!dictPanelPref.TryGetValue(panelKey, out pref) && bCreate)
                {
                    pref = new FEPreference((string)null);
                    dictPanelPref.Add(panelKey, pref);
                }
                return pref;
            }
        }

        public void SetPanelPreferences(string panelKey, FEPreference pref)
        {
            lock (dictPanelPref)
            {
                dictPanelPref[panelKey] = pref;
            }
        }

        /// <summary>
        /// The preference of the panel opened from menuItem, created with the menu item's
        /// preference type when absent.
        /// </summary>
        public FEPreference GetAndCreatePanelPreferences(FXMenuItem menuItem, bool isSupportMultiOpen, string multiWindowKey)
        {
            string panelKey = ((int)menuItem.MenuItemKey).ToString();
            if (isSupportMultiOpen)
            {
                panelKey = panelKey + "_" + multiWindowKey;
            }

            lock (dictPanelPref)
            {
                FEPreference pref;
                if (!dictPanelPref.TryGetValue(panelKey, out pref))
                {
                    Type prefType = menuItem.PrefType ?? typeof(FEPreference);
                    pref = (FEPreference)Activator.CreateInstance(prefType, new object[] { null });
                    dictPanelPref.Add(panelKey, pref);
                }
                return pref;
            }
        }

        public void SavePreferencesToFile()
        {
            lock (dictPanelPref)
            {
                try
                {
                    StringBuilder result = new StringBuilder();
                    foreach (KeyValuePair<string, FEPreference> kv in dictPanelPref)
                    {
                        result.Append(kv.Key).Append(PANEL_SEPERATOR).Append(kv.Value.GetType().FullName)
                            .Append(PANEL_SEPERATOR).AppendLine(kv.Value.StringValue());
                    }
                    File.WriteAllText(PrefFilePath, result.ToString());
                }
                catch (Exception ex)
                {
                    Logger.Log(EventLogLevel.Error, "Failed to save preferences", ex);
                }
            }
        }

        /// <summary>
        /// Replaces the preferences held with those in the file.
        /// </summary>
        public void LoadPreferencesFromFile()
        {
            lock (dictPanelPref)
            {
                dictPanelPref.Clear();
                try
                {
                    if (!File.Exists(PrefFilePath))
                    {
                        return;
                    }

                    foreach (string line in File.ReadAllLines(PrefFilePath))
                    {
                        string[] arrPanel = line.Split(new string[] { PANEL_SEPERATOR }, 3, StringSplitOptions.None);
                        if (arrPanel.Length < 3)
                        {
                            continue;
                        }

                        Type prefType = typeof(FEPreference).Assembly.GetType(arrPanel[1]);
                        if (prefType == null || !typeof(FEPreference).IsAssignableFrom(prefType))
                        {
                            prefType = typeof(FEPreference);
                        }
                        dictPanelPref[arrPanel[0]] = (FEPreference)Activator.CreateInstance(prefType, new object[] { arrPanel[2] });
                    }
                }
                catch (Exception ex)
                {
                    // A file that can't be read leaves what was read before the error.
                    Logger.Log(EventLogLevel.Error, "Failed to load preferences", ex);
                }
            }
        }
    }
}
