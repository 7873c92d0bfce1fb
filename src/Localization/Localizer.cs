/*
 * Implements a single shared localizer that looks up translated strings in a SQLite table named
 * LocalizeByPlatform. A caller first loads the table with SetSQLiteDataSource, either from a
 * stream or from an embedded resource; the data is written to a temp file and then backed up into
 * an in-memory database. T then queries the column named by LanguageCode, falls back to the en
 * column and then to the key itself, and fills in %1, %2 and so on from the arguments. Until a
 * data source is loaded, T returns the key unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SQLite;
using System.Reflection;
using System.Globalization;
using System.IO;

namespace Localization
{
    public class Localizer
    {
        // strings for languages
        public const string CHINESE_TRADITIONAL = "zh_TW";
        /// <summary>
        /// The language codes double as column names in the lookup query, so each one must match a
        /// column of LocalizeByPlatform.
        /// </summary>
        public const string CHINESE_SIMPLIFIED = "zh_GB";
        public const string ARABIC = "ar";
        public const string ENGLISH = "en";
        public const string JAPANESE = "ja";
        public const string JAPANESE_DOWJONES = "jpdj";                      // 日文版-道瓊
        public const string JAPANESE_SEARCHINA = "jpsc";                // 日文版-中資通
        public const string JAPANESE_DJSC = "jpdjsc";                   // 日文版-道瓊-中資通
        public const string KOREAN = "kr";
        public const string FRENCH = "fr";
        public const string INDONESIA = "id";
        public const string RUSSIAN = "ru";
        public const string HUNGARIAN = "hu";
        public const string ITALIAN = "it";
        public const string SPANISH = "sp";
        // strings used in Html
        public const string ARABIC_HTML = "Arabic";
        public const string ENGLISH_HTML = "English";
        public const string CHINESE_TRADITIONAL_HTML = "Traditional Chinese";
        public const string CHINESE_SIMPLIFIED_HTML = "Simplified Chinese";
        public const string JAPANESE_HTML = "Japanese";
        public const string KOREAN_HTML = "Korean";
        public const string FRENCH_HTML = "French";
        public const string INDONESIA_HTML = "Indonesia";
        public const string ITALIAN_HTML = "Italian";
        public const string RUSSIAN_HTML = "Russian";
        public const string HUNGARIAN_HTML = "Hungarian";
        public const string SPANISH_HTML = "Spanish";

        // singleton pattern
        private static volatile Localizer instance;
        /// <summary>
        /// Lock object that serializes the first creation of the shared instance.
        /// </summary>
        private static object syncRoot = new object();

        // datasource for sqlite
        private SQLiteConnection _db = null;

        // language code string
        private string _languageCode;
        // language code value
        public string LanguageCode
        {
            get
            {
                return _languageCode;
            }
            set
            {
                // No check is made here; a code holding anything other than ASCII letters, digits
                // or underscores makes every lookup return the key.
                _languageCode = value;
            }
        }
        // the most important part: the singleton instance of current class
        public static Localizer Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two racing threads from both constructing one. The
                // field is volatile so a fully built instance is seen.
                if( instance == null )
                {
                    // Multithreaded Singleton
                    // http://msdn.microsoft.com/en-us/library/ff650316.aspx
                    lock(syncRoot)
                    {
                        if(instance == null)
                        {
                            instance = new Localizer();
                        }
                    }
                }

                return instance;
            }
        }
        // this is the miracle method you can quick simply frequently typed "Localizer.Instance.???"
        public static string T(string key, params string[] args)
        {
            // For example, if "greet" maps to "Hello %1", T("greet", "Bob") gives "Hello Bob".
            return Localizer.Instance._T(key, args);
        }
        // this is the convertor for DateTimePickerFormat
        public static CultureInfo CultureInfo
        {
            get {
                CultureInfo info = null;
                // Only traditional Chinese, simplified Chinese and Japanese get their own culture;
                // every other code, including Korean or French, falls back to English. A new
                // CultureInfo is built on each access.
                if (Localizer.Instance.LanguageCode == Localizer.CHINESE_TRADITIONAL) info = new CultureInfo("zh-TW");
                else if( Localizer.Instance.LanguageCode == Localizer.CHINESE_SIMPLIFIED ) info = new CultureInfo("zh-CN");
                else if (Localizer.Instance.LanguageCode == Localizer.JAPANESE) info = new CultureInfo(Localizer.JAPANESE);
                else info = new CultureInfo(Localizer.ENGLISH);

                return info;
            }
        }
        // read data from a stream holding the sqlite file
        public void SetSQLiteDataSource(Stream resourceStream)
        {
            // The data is staged in a temp file because SQLite opens a database from a path. It is
            // then copied into memory so the file can be deleted right away.
            string tempFile = Path.GetTempFileName();
            try
            {
                using (Stream stream = File.OpenWrite(tempFile))
                {
                    resourceStream.CopyTo(stream);
                }

                // Any previous database is disposed first, so a reload replaces the whole string
                // set.
                if (_db != null)
                {
                    _db.Dispose();
                    _db = null;
                }
                _db = new SQLiteConnection("Data Source=:memory:; Version=3; New=True");
                _db.Open();
                using (SQLiteConnection fileDb = new SQLiteConnection(string.Format("Data Source={0}; Version=3; Read Only=True", tempFile)))
                {
                    fileDb.Open();
                    // A page count of -1 copies the entire file database into the in-memory one in
                    // a single step.
                    fileDb.BackupDatabase(_db, "main", "main", -1, null, -1);
                    // Clearing the pool releases the pooled handle on the temp file before the
                    // finally block deletes it.
                    SQLiteConnection.ClearPool(fileDb);
                }
            }
            finally
            {
                // Runs whether the copy succeeds or fails, so the temp file is always removed.
                File.Delete(tempFile);
            }
        }
        // read data from resources file, embedded as resource
        // resourceFile with namespace prefix, e.g.: Your.Namespace.Words.sqlite
        public void SetSQLiteDataSource(string resourceFile)
        {
            string tempFile = Path.GetTempFileName();
            try
            {
                using (Stream stream = File.OpenWrite(tempFile))
                {
                    // The resource is looked up in the assembly that called this method. If the
                    // name is not found, GetManifestResourceStream returns null and the CopyTo
                    // call throws.
                    using (Stream file = Assembly.GetCallingAssembly().GetManifestResourceStream(resourceFile))
                    {
                        file.CopyTo(stream);
                    }
                }

                if (_db != null)
                {
                    _db.Dispose();
                    _db = null;
                }
                _db = new SQLiteConnection("Data Source=:memory:; Version=3; New=True");
                _db.Open();
                using (SQLiteConnection fileDb = new SQLiteConnection(string.Format("Data Source={0}; Version=3; Read Only=True", tempFile)))
                {
                    fileDb.Open();
                    fileDb.BackupDatabase(_db, "main", "main", -1, null, -1);
                    SQLiteConnection.ClearPool(fileDb);
                }
            }
            finally
            {
                File.Delete(tempFile);
            }
        }
        //==================================================================================================================
        // the followings are helper methods
        //==================================================================================================================
        // constructor
        private Localizer()
        {
            // English is the default until a caller sets LanguageCode.
            this.LanguageCode = Localizer.ENGLISH;
        }
        private string _T(string key, params string[] args)
        {
            string val = _GetValue(key);
            // A null or empty key, or a row whose text is empty, yields "" rather than null.
            if (string.IsNullOrEmpty(val)) return "";
            for(int i = 0; i < args.Length; i++)
            {
                // e.g. ["%1", "ABC"] => Replacing all "%1" to "ABC"
                val = val.Replace(string.Format("%{0}", (i + 1)), args[i]);
            }

            return val;
        }
        private string _GetValue(string key)
        {
            // {0} is filled with the language code as a column name, while the key is bound as a
            // parameter.
            string sql = "select {0} as loc, en as en from LocalizeByPlatform where sName = @sName";
            if( _db == null ) return key;
            string code = this.LanguageCode ?? string.Empty;
            // the language code is used as a column name, so only plain identifier characters are allowed
            if (!code.All(c => (c < 128 && char.IsLetterOrDigit(c)) || c == '_')) return key;
            sql = string.Format(sql, code);
            using( SQLiteCommand cmd = new SQLiteCommand(sql, _db) )
            {
                // The key is passed as an ANSI string parameter, so it is never spliced into the
                // SQL text.
                cmd.Parameters.Add("@sName", DbType.AnsiString).Value = key;
                // If sName appears in several rows, only the first row returned is used.
                using (SQLiteDataReader r = cmd.ExecuteReader(CommandBehavior.SingleRow))
                {
                    if (r.Read())
                    {
                        string loc = r["loc"] as string;
                        string en = r[ENGLISH] as string;
                        // For example, an empty loc and an en of "Save" give "Save"; if both are
                        // empty, the key itself is returned.
                        return !string.IsNullOrEmpty(loc) ? loc : (!string.IsNullOrEmpty(en) ? en : key);
                    }
                    else
                    {
                        return key;
                    }
                }
            }
        }
    }
}
