/*
 * Fetches a flat key=value property document and turns it into typed settings held on one shared
 * instance. The document comes either from the first URL in a list that answers in time, or from
 * an AES-encrypted local copy. The settings are per-channel server hosts, port ranges and SSL
 * flags, plus global client options. The needed order is CreateInstance, then a
 * GetServerProperties overload to fill PropertiesDict, then Init to parse that dictionary, then
 * UpdatePropertiesWithBranchParameter to layer branch-level flags over the result. The download
 * path can write the encrypted copy that the file-reading overload later decrypts. Init parses
 * strictly, so a malformed number, boolean or port range throws and stops the remaining
 * assignments.
 */
using jaldaNia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

namespace velveVan.FEModule
{
    /*
     * Read-only properties are loaded from server properties right after login. Once
     * user logged in, these properties are shared cross the whole application.
     */
    public class FEServerProperties
    {
        #region Static Members

        //To make it easier to access.
        protected static volatile FEServerProperties instance;
        protected static object syncRoot;

        // Minimum scheduled on-demand update interval in milliseconds
        static readonly long MIN_CLIENT_UPDATE_INTERVAL;
        // Response time in milliseconds after which a request service receiver thread should time out.
        static readonly int REQUEST_TIMEOUT;
        /// <summary>
        /// Per-URL wait in GetProperties: a download that has not finished within this many
        /// milliseconds is abandoned and the next URL is tried.
        /// </summary>
        protected static readonly int REQUEST_TIMEOUT_SERVER_PROPERTIES;

        /// <summary>
        /// A static constructor runs once before the type is first used, so these fallbacks and
        /// timeouts are set before CreateInstance or any instance method reads them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static FEServerProperties()
        {
            // Fallbacks for Init when the document omits nMinClientUpdateInterval or
            // nRequestTimeout. Init turns them into the strings "3000" and "15000" and parses them
            // back.
            MIN_CLIENT_UPDATE_INTERVAL = 3000;
            instance = null;
            REQUEST_TIMEOUT = 15000;
            syncRoot = new Object();
            REQUEST_TIMEOUT_SERVER_PROPERTIES = 5000;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateInstance()
        {
            // Replaces any earlier instance with an empty one. Its arrays stay null and its flags
            // false until GetServerProperties and Init run on it.
            instance = new FEServerProperties();
        }

        #endregion Static Members

        #region Public Properties

        /// <summary>
        /// Null until CreateInstance has run.
        /// </summary>
        public static FEServerProperties FEInstance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return instance; }
        }

        EventLogger m_logger;
        /// <summary>
        /// Built on first use, so an instance that never logs never creates a logger.
        /// </summary>
        EventLogger Logger
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (m_logger == null)
                {
                    m_logger = new EventLogger("FEServerProperties");
                }
                return m_logger;
            }
        }

        public string VersionName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public string Platform { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// Read from channelNumber. After Init, every per-channel array below has exactly this many
        /// slots.
        /// </summary>
        public int ChannelNumber { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public String[] ChannelNames { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public String[] TargetTypes { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// Jagged per channel: ASHosts[i] holds the comma-separated values of key ASHosts_(i+1).
        /// The From/To port and SSL arrays of that channel are parsed from parallel keys and
        /// indexed the same way, entry by entry.
        /// </summary>
        public String[][] ASHosts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int[][] ASFromPorts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int[][] ASToPorts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public Boolean[][] ASSslEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public String[][] MSHosts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int[][] MSFromPorts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int[][] MSToPorts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// Unlike AS and MS, the QS from and to ports come from one QSPorts key of from-to pairs,
        /// not from two separate keys.
        /// </summary>
        public String[][] QSHosts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int[][] QSFromPorts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int[][] QSToPorts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public String[][] AnnouncementURL { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// True for channel i when its SwitchServers key lists more than one comma-separated entry.
        /// </summary>
        public bool[] IsCrossServer { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// Init fills the Switch arrays only for cross-server channels. For other channels the slot
        /// stays null, so check IsCrossServer[i] before indexing into any of them.
        /// </summary>
        public String[][] SwitchServer { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public String[][] SwitchASHosts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int[][] SwitchASFromPorts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int[][] SwitchASToPorts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public Boolean[][] SwitchASSslEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public String[][] SwitchMSHosts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int[][] SwitchMSFromPorts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int[][] SwitchMSToPorts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public String[][] SwitchQSHosts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int[][] SwitchQSFromPorts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int[][] SwitchQSToPorts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// Split into an array by Init, and defaults to five codes when the key is absent.
        /// </summary>
        public String[] AvailableLanguageCodes { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// Kept as the raw comma-separated string, not split like AvailableLanguageCodes.
        /// </summary>
        public String NewsLanguageCodes { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public String DefaultLanguageCode { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// When the keys are absent, the defaults use month-first dates and 24-hour time, for
        /// example "MM/dd/yyyy HH:mm:ss".
        /// </summary>
        public String ChartDateTimeFormat { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public String ChartDateFormat { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public String ChartTimeFormat { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public String MonthDateFormat { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public String ClientDateTimeFormat { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public String ClientDateFormat { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public String ServerDateFormat { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public String ClientTimeFormat { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// Publicly settable. Init fills it from the properties, and
        /// UpdatePropertiesWithBranchParameter overwrites it only when the branch sends
        /// tradableOrderList.
        /// </summary>
        public String[] TradableOrderList { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /**
         * Check if properties is read-only (no modification allowed)
         */
        public bool IsPropertiesReadOnly { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Set from nReadOnlyBranch equal to "1" in UpdatePropertiesWithBranchParameter.
        /// </summary>
        public bool IsBranchReadOnly { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsUserReadOnly { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Effective read-only flag. Init sets it equal to IsPropertiesReadOnly, and the branch
        /// update then ORs in IsBranchReadOnly.
        /// </summary>
        public bool IsReadOnly { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsCombinedSLTPOrder { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// True only when the branch sends nStopLossTakeProfitDisabled as "0". Any other value or a
        /// missing key gives false.
        /// </summary>
        public bool IsSLTP { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Computed on each read from the two stored flags, so it follows later changes to
        /// IsGenOptionMode or IsPRIMode.
        /// </summary>
        public bool IsOptionMode { [MethodImpl(MethodImplOptions.NoInlining)] get { return IsGenOptionMode || IsPRIMode; } }

        /// <summary>
        /// Defaults to true when the branch omits sTradingMode, unlike the other two trading-mode
        /// flags.
        /// </summary>
        public bool IsFXMode { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsGenOptionMode { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsPRIMode { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsInterestSwap { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsServiceCommission { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        // 1 for Net, 2 for First, 3 for Last
        public int HedgeMode { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsDemoBranch { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsEnableSWIFTWithdrawal { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsDisableNewsDetails { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsShowTradingCentralButton { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsPaymentEnable { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Keeps its previous value when a later branch dictionary lacks PaymentSite.
        /// </summary>
        public String PaymentSite { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsDetailedCommission { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsCFDInterestWording { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsRolloverChange { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsHideCommission { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsInternalTransferOnly { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Parsed with decimal.Parse under the current culture. It is left unchanged when the
        /// branch omits numCreditPerLot.
        /// </summary>
        public decimal CreditPerLot { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public decimal CreditStrikePoint { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// True exactly when the branch supplies numCreditStrikePoint, whatever numCreditPerLot
        /// holds.
        /// </summary>
        public bool IsCreditBranch { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsForexBranchHide { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Zero when the branch omits nMarginOutMultiply.
        /// </summary>
        public int MarginOutMultiply { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsCustodianFeeShow { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsShowEFP { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsProductListInterestNAShow { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        
        public bool IsShowAAT { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public bool IsShowAATConvertFromMQL { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public String AlgoTradeAPIDoc { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsCheckIfDoneOCO { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        // Display Branch SMS UI, preference for user to turn on/off 
        public bool IsBranchSMSUIEnable { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        // Determine whether the branch supports sending sms to customers
        public bool IsBranchSMSEnable { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool IsSupportRemarkAndAlgoSource { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        // API for client uploading error log
        public string ErrorLogUploadAPI { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        // Display Quote tab
        public bool IsSupportQuoteTab { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        
        // Gets whether to draw AAT arrow
        public bool IsAATDrawArrow { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        
        // Display full list of STB tenors
        public bool IsSTBShowFullTenor { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Parsed in Init from nMinClientUpdateInterval, falling back to
        /// MIN_CLIENT_UPDATE_INTERVAL.
        /// </summary>
        public long nMinClientUpdateInterval { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int nRequestTimeout { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Only Init sets this, from isOptimizerEnabled. IsOptimizerRunning below is publicly
        /// settable.
        /// </summary>
        public bool IsOptimizerEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public bool IsOptimizerRunning { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Defaults are 10 and 100. The two keys differ in capitalisation
        /// (requestFlowControlPeriod, RequestFlowControlQuantity), and dictionary lookup is
        /// case-sensitive.
        /// </summary>
        public int RequestFlowControlPeriod { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int RequestFlowControlQuantity { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        #endregion Public Properties

        #region Protected Properties

        /// <summary>
        /// Raw pairs from the last load, read by Init and GetTradeLimitSetting. The URL overloads
        /// overwrite it even with null on failure. The file overload replaces it only on a non-null
        /// parse.
        /// </summary>
        protected Dictionary<String, String> PropertiesDict;
        #endregion Protected Properties

        #region Public Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async virtual Task<bool> GetServerProperties(String[] serverPropertiesUrls)
        {
            bool isSucceeded = false;
            Dictionary<String, String> properties = null;

            // A null result means every URL failed or timed out. PropertiesDict is still replaced,
            // so a failed reload discards the pairs loaded before.
            properties = await GetProperties(serverPropertiesUrls, null);
            PropertiesDict = properties;
            // An empty downloaded document parses to an empty, non-null dictionary, which counts
            // as success here.
            isSucceeded = properties != null;

            return isSucceeded;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async virtual Task<bool> GetServerProperties(String[] serverPropertiesUrls, String savePropertiesPath)
        {
            bool isSucceeded = false;
            Dictionary<String, String> properties = null;

            // Same as the one-argument overload, except the downloaded text is also written,
            // encrypted, to savePropertiesPath before it is parsed.
            properties = await GetProperties(serverPropertiesUrls, savePropertiesPath);
            PropertiesDict = properties;
            isSucceeded = properties != null;

            return isSucceeded;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool GetServerProperties(String localPropertiesPath)
        {
            try
            {
                // Any failure here is caught below and reported as false, leaving PropertiesDict
                // as it was. That includes a missing file, unreadable content or a decryption
                // error.
                String propertiesContent = File.ReadAllText(localPropertiesPath);

                // The file holds the AES-encrypted text written by GetProperties, so it must be
                // decrypted before it is split into lines.
                propertiesContent = AESEncryption.AESDecrypt(propertiesContent);
                String[] chars = new String[] { "\r", "\n" };
                // Splitting on "\r" and "\n" separately with RemoveEmptyEntries handles both CRLF
                // and LF files. For example, "a=1\r\nb=2" gives ["a=1", "b=2"] because the empty
                // piece between "\r" and "\n" is dropped.
                String[] propertiesArray = propertiesContent.Split(chars, StringSplitOptions.RemoveEmptyEntries);
                Dictionary<String, String> properties = null;
                if (propertiesArray != null)
                {
                    properties = ParseProperties(propertiesArray);
                    if (properties != null)
                    {
                        // Only a non-null result replaces the dictionary here, unlike the URL
                        // overloads.
                        PropertiesDict = properties;
                    } //if

                }
                // Unlike the URL overloads, a file with no key=value lines yields false.
                return properties != null && properties.Count > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual Dictionary<String, String> ParseProperties(String[] propertiesContent)
        {
            Dictionary<String, String> properties = new Dictionary<String, String>();
            try
            {
                String[] propertyPair;
                foreach (String propertiesLine in propertiesContent)
                {
                    // Splits at the first '=' only, so "a=b=c" gives key "a" and value "b=c".
                    // Lines without '=' are skipped. Keys and values are not trimmed, so "a = b"
                    // stores key "a " and value " b".
                    propertyPair = propertiesLine.Split(new Char[] { '=' }, 2);
                    if (propertyPair.Length == 2)
                    {
                        // Indexer assignment means a repeated key keeps its last value instead of
                        // throwing, as Add would.
                        properties[propertyPair[0]] = propertyPair[1];
                    }
                }
                return properties;
            }
            catch (Exception exc)
            {
                // The error is logged and thrown again. When called from GetProperties, its catch
                // then logs the URL and moves on to the next one.
                Logger.Log(EventLogLevel.Error, String.Format("Failed to parse properties", exc), null);
                throw exc;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<Dictionary<String, String>> GetProperties(String[] urls, String savePropertiesPath)
        {
            // URLs are tried in order. The first that downloads within the timeout returns at
            // once, and a failure or timeout on one moves on to the next.
            foreach (String url in urls)
            {
                using (WebClient webClient = new WebClient())
                {
                    // ASCII is used both to decode the download and to write the saved copy.
                    webClient.Encoding = Encoding.ASCII;

                    try
                    {
                        // Racing the download against a delay of REQUEST_TIMEOUT_SERVER_PROPERTIES
                        // limits how long each URL can hold up the loop.
                        Task downloadTask = webClient.DownloadStringTaskAsync(url);
                        Task timeoutTask = Task.Delay(REQUEST_TIMEOUT_SERVER_PROPERTIES);
                        // WhenAny returns whichever task ends first. A download that faults
                        // quickly also wins, and reading its Result then throws into the catch
                        // below. If the delay wins, the block is skipped and the finally cancels
                        // the pending download.
                        if (await Task.WhenAny(downloadTask, timeoutTask) == downloadTask)
                        {
                            // Reading Result does not block here, because the download task has
                            // already completed.
                            String propertiesContent = ((Task<String>)downloadTask).Result;

                            if (savePropertiesPath != null)
                            {
                                // The old copy is deleted and then rewritten with the
                                // AES-encrypted text, which the file-reading GetServerProperties
                                // decrypts. An I/O error here is caught and the next URL is tried.
                                if (File.Exists(savePropertiesPath))
                                {
                                    File.Delete(savePropertiesPath);
                                }
                                File.WriteAllText(savePropertiesPath, AESEncryption.AESEncrypt(propertiesContent), Encoding.ASCII);
                            }
                            String[] chars = new String[] { "\r", "\n" };
                            String[] propertiesArray = propertiesContent.Split(chars, StringSplitOptions.RemoveEmptyEntries);
                            Dictionary<String, String> properties = null;
                            if (propertiesArray != null)
                            {
                                properties = ParseProperties(propertiesArray);
                            }
                            // Returns without trying further URLs, even when the document held no
                            // key=value lines.
                            return properties;
                        }
                    }
                    catch (Exception exc)
                    {
                        // Logged per URL, and the loop continues with the next one.
                        Logger.Log(EventLogLevel.Error, String.Format("Failed to get properties from '{0}'.", url), exc);
                    }
                    finally
                    {
                        // Cancels a download still running after the delay won, so it does not
                        // keep going while the next URL is tried.
                        webClient.CancelAsync();
                        webClient.Dispose();
                    }
                }
            }
            // Reached when every URL failed or timed out, or when the list was empty.
            return null;
        }
        /// <summary>
        /// The product pairs (sQSPair) the product list shows first, in this order, from the
        /// "tradeLimitSetting" key; none when the key is absent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String[] GetTradeLimitSetting()
        {
            // A null dictionary and a missing key both become "", so the split returns an empty
            // array. "A,,B" gives ["A", "B"] because empty entries are removed.
            String setting = PropertiesDict == null ? "" : DictionaryHelper.GetValue<String, String>(PropertiesDict, "tradeLimitSetting", "");
            return setting.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Whether prices are quoted as forward points; FEControlManager sets it from the product
        /// parameters.
        /// </summary>
        public bool IsForwardPoint { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetForwardPoint(bool isForwardPoint)
        {
            IsForwardPoint = isForwardPoint;
        }

        #endregion Public Methods

        #region Protected Methods

        //This has to be a virtual method so that methods containing references to it can be overridden in
        //appropriate ways by subclasses.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Init()
        {
            // Without loaded properties, Init leaves every property at its current value.
            if (PropertiesDict == null)
            {
                return;
            }

            VersionName = DictionaryHelper.GetValue<String, String>(PropertiesDict, "version_name", "");
            Platform = DictionaryHelper.GetValue<String, String>(PropertiesDict, "platform", "");

            // Channels
            ChannelNumber = int.Parse(DictionaryHelper.GetValue<String, String>(PropertiesDict, "channelNumber", "1"));
            // All per-channel arrays are reallocated on every call, so running Init again discards
            // earlier channel data. channelNumber defaults to "1", and int.Parse throws on a
            // non-numeric value.
            ChannelNames = new String[ChannelNumber];
            TargetTypes = new String[ChannelNumber];
            ASHosts = new String[ChannelNumber][];
            ASFromPorts = new int[ChannelNumber][];
            ASToPorts = new int[ChannelNumber][];
            ASSslEnabled = new Boolean[ChannelNumber][];
            MSHosts = new String[ChannelNumber][];
            MSFromPorts = new int[ChannelNumber][];
            MSToPorts = new int[ChannelNumber][];
            QSHosts = new String[ChannelNumber][];
            QSFromPorts = new int[ChannelNumber][];
            QSToPorts = new int[ChannelNumber][];
            IsCrossServer = new bool[ChannelNumber];
            SwitchServer = new String[ChannelNumber][];
            SwitchASHosts = new String[ChannelNumber][];
            SwitchASFromPorts = new int[ChannelNumber][];
            SwitchASToPorts = new int[ChannelNumber][];
            SwitchASSslEnabled = new Boolean[ChannelNumber][];
            SwitchMSHosts = new String[ChannelNumber][];
            SwitchMSFromPorts = new int[ChannelNumber][];
            SwitchMSToPorts = new int[ChannelNumber][];
            SwitchQSHosts = new String[ChannelNumber][];
            SwitchQSFromPorts = new int[ChannelNumber][];
            SwitchQSToPorts = new int[ChannelNumber][];
            AnnouncementURL = new String[ChannelNumber][];

            // Channel keys are 1-based: with channelNumber=2, index 0 reads keys ending in "_1"
            // and index 1 reads keys ending in "_2".
            for (int i = 0; i < ChannelNumber; i++)
            {
                String sSuffix = "_" + (i + 1);

                ChannelNames[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("channelNames" + sSuffix), "");
                // A channel without its own TargetType key gets "FX".
                TargetTypes[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("TargetType" + sSuffix), "FX");

                // AS
                ASHosts[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("ASHosts" + sSuffix), "").Split(new String[] { "," }, StringSplitOptions.None);
                // A missing port key yields "", which Split turns into [""], and int.Parse("")
                // throws. So every channel needs its AS port and SSL keys. A missing hosts key
                // instead gives a one-element array holding an empty string.
                ASFromPorts[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("ASFromPorts" + sSuffix), "").Split(new String[] { "," }, StringSplitOptions.None).Select(s => int.Parse(s)).ToArray();
                ASToPorts[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("ASToPorts" + sSuffix), "").Split(new String[] { "," }, StringSplitOptions.None).Select(s => int.Parse(s)).ToArray();
                // Boolean.Parse accepts only true or false, in any letter case, so a value such as
                // "1" throws.
                ASSslEnabled[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("ASSslEnabled" + sSuffix), "").Split(new String[] { "," }, StringSplitOptions.None).Select(s => Boolean.Parse(s)).ToArray();

                // MS
                MSHosts[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("MSHosts" + sSuffix), "").Split(new String[] { "," }, StringSplitOptions.None);
                MSFromPorts[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("MSFromPorts" + sSuffix), "").Split(new String[] { "," }, StringSplitOptions.None).Select(s => int.Parse(s)).ToArray();
                MSToPorts[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("MSToPorts" + sSuffix), "").Split(new String[] { "," }, StringSplitOptions.None).Select(s => int.Parse(s)).ToArray();

                // QS
                QSHosts[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("QSHosts" + sSuffix), "").Split(new String[] { "," }, StringSplitOptions.None);

                // Each QSPorts entry is a from-to range: "8000-8010,9000-9005" gives QSFromPorts
                // [8000, 9000] and QSToPorts [8010, 9005]. An entry without '-' leaves fromTo with
                // one element, and reading fromTo[1] throws.
                String[] qsPorts = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("QSPorts" + sSuffix), "").Split(new String[] { "," }, StringSplitOptions.None);
                QSFromPorts[i] = new int[qsPorts.Length];
                QSToPorts[i] = new int[qsPorts.Length];
                for (int j = 0; j < qsPorts.Length; j++)
                {
                    String[] fromTo = qsPorts[j].Split(new String[] { "-" }, StringSplitOptions.None);
                    QSFromPorts[i][j] = int.Parse(fromTo[0]);
                    QSToPorts[i][j] = int.Parse(fromTo[1]);
                }

                // Announcement
                AnnouncementURL[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("AnnouncementHost" + sSuffix), "").Split(new String[] { "," }, StringSplitOptions.None);

                // Check if cross server
                IsCrossServer[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("SwitchServers" + sSuffix), "").Split(',').Length > 1;

                #region Switch server
                // Cross-server means SwitchServers_n lists two or more entries. "A,B" splits into
                // 2, so it is true; "A" or a missing key gives 1, so it is false. Only then are
                // the Switch keys read, under the same parsing rules as their plain counterparts.
                if (IsCrossServer[i])
                {
                    SwitchServer[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("SwitchServers" + sSuffix), "").Split(new String[] { "," }, StringSplitOptions.None);

                    // Switch AS
                    SwitchASHosts[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("SwitchASHosts" + sSuffix), "").Split(new String[] { "," }, StringSplitOptions.None);
                    SwitchASFromPorts[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("SwitchASFromPorts" + sSuffix), "").Split(new String[] { "," }, StringSplitOptions.None).Select(s => int.Parse(s)).ToArray();
                    SwitchASToPorts[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("SwitchASToPorts" + sSuffix), "").Split(new String[] { "," }, StringSplitOptions.None).Select(s => int.Parse(s)).ToArray();
                    SwitchASSslEnabled[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("SwitchASSslEnabled" + sSuffix), "").Split(new String[] { "," }, StringSplitOptions.None).Select(s => Boolean.Parse(s)).ToArray();

                    // Switch MS
                    SwitchMSHosts[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("SwitchMSHosts" + sSuffix), "").Split(new String[] { "," }, StringSplitOptions.None);
                    SwitchMSFromPorts[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("SwitchMSFromPorts" + sSuffix), "").Split(new String[] { "," }, StringSplitOptions.None).Select(s => int.Parse(s)).ToArray();
                    SwitchMSToPorts[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("SwitchMSToPorts" + sSuffix), "").Split(new String[] { "," }, StringSplitOptions.None).Select(s => int.Parse(s)).ToArray();

                    // Switch QS
                    SwitchQSHosts[i] = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("SwitchQSHosts" + sSuffix), "").Split(new String[] { "," }, StringSplitOptions.None);

                    // Uses the same from-to range format as QSPorts, with the same failure on an
                    // entry lacking '-'.
                    String[] _SwitchQSPorts = DictionaryHelper.GetValue<String, String>(PropertiesDict, ("SwitchQSPorts" + sSuffix), "").Split(new String[] { "," }, StringSplitOptions.None); ;
                    SwitchQSFromPorts[i] = new int[_SwitchQSPorts.Length];
                    SwitchQSToPorts[i] = new int[_SwitchQSPorts.Length];
                    for (int j = 0; j < _SwitchQSPorts.Length; j++)
                    {
                        String[] fromTo = _SwitchQSPorts[j].Split(new String[] { "-" }, StringSplitOptions.None);
                        SwitchQSFromPorts[i][j] = int.Parse(fromTo[0]);
                        SwitchQSToPorts[i][j] = int.Parse(fromTo[1]);
                    }
                }
                #endregion
            }

            #region Global Properties

            // Languages
            AvailableLanguageCodes = DictionaryHelper.GetValue<String, String>(PropertiesDict, "availableLanguageCodes", "en,zh_TW,zh_GB,ja,kr").Split(new String[] { "," }, StringSplitOptions.None);
            // Global keys carry no channel suffix. This value is stored unsplit.
            NewsLanguageCodes = DictionaryHelper.GetValue<String, String>(PropertiesDict, "newsLangCodes", "en,zh_TW");
            DefaultLanguageCode = DictionaryHelper.GetValue<String, String>(PropertiesDict, "defaultLangCode", "en");

            // Tradable order
            TradableOrderList = DictionaryHelper.GetValue<String, String>(PropertiesDict, "tradableOrderList", "").Split(',');

            // Time and date formats - used for chart
            ChartDateTimeFormat = DictionaryHelper.GetValue<String, String>(PropertiesDict, "ChartDateTimeFormat", "MM/dd/yyyy HH:mm:ss");
            ChartDateFormat = DictionaryHelper.GetValue<String, String>(PropertiesDict, "ChartDateFormat", "MM/dd/yyyy");
            ChartTimeFormat = DictionaryHelper.GetValue<String, String>(PropertiesDict, "ChartTimeFormat", "HH:mm:ss");
            MonthDateFormat = DictionaryHelper.GetValue<String, String>(PropertiesDict, "MonthDateFormat", "MM/dd");

            // Client time and date formats - used to display in terminal
            ClientDateTimeFormat = DictionaryHelper.GetValue<String, String>(PropertiesDict, "ClientDateTimeFormat", "MM/dd/yyyy HH:mm:ss");
            ClientTimeFormat = DictionaryHelper.GetValue<String, String>(PropertiesDict, "ClientTimeFormat", "HH:mm:ss");
            ClientDateFormat = DictionaryHelper.GetValue<String, String>(PropertiesDict, "ClientDateFormat", "MM/dd/yyyy");
            ServerDateFormat = DictionaryHelper.GetValue<String, String>(PropertiesDict, "ServerDateFormat", "MM/dd/yyyy");

            // The fallback is the static constant turned into text, so "3000" here and "15000"
            // below when the keys are absent.
            nMinClientUpdateInterval = long.Parse(DictionaryHelper.GetValue<String, String>(PropertiesDict, "nMinClientUpdateInterval", "" + MIN_CLIENT_UPDATE_INTERVAL));
            nRequestTimeout = int.Parse(DictionaryHelper.GetValue<String, String>(PropertiesDict, "nRequestTimeout", "" + REQUEST_TIMEOUT));

            // bool.Parse throws on anything other than true or false. A malformed flag therefore
            // aborts the rest of Init and leaves every later property at its earlier value.
            IsOptimizerEnabled = bool.Parse(DictionaryHelper.GetValue<String, String>(PropertiesDict, "isOptimizerEnabled", "false"));

            // Control how many requests per period
            RequestFlowControlPeriod = int.Parse(DictionaryHelper.GetValue<String, String>(PropertiesDict, "requestFlowControlPeriod", "10"));
            // Lookup is case-sensitive, so this key must start with a capital letter while the
            // period key above starts lowercase.
            RequestFlowControlQuantity = int.Parse(DictionaryHelper.GetValue<String, String>(PropertiesDict, "RequestFlowControlQuantity", "100"));

            // Read only 
            IsReadOnly = IsPropertiesReadOnly = bool.Parse(DictionaryHelper.GetValue<String, String>(PropertiesDict, "isReadOnly", "false"));
            IsCombinedSLTPOrder = bool.Parse(DictionaryHelper.GetValue<String, String>(PropertiesDict, "isCombinedSLTPOrder", "false"));

            //To specify if AAT should show conversion from MQL.
            IsShowAATConvertFromMQL = Boolean.Parse(DictionaryHelper.GetValue<String, String>(PropertiesDict, "isShowAATConvertFromMQL", "true"));

            // Defaults to true when absent, like isShowAATConvertFromMQL and isAATDrawArrow, while
            // most flags here default to false.
            IsCheckIfDoneOCO = Boolean.Parse(DictionaryHelper.GetValue<String, String>(PropertiesDict, "isCheckIfDoneOCO", "true"));

            AlgoTradeAPIDoc = DictionaryHelper.GetValue<String, String>(PropertiesDict, "algoTradeAPIDoc", "");

            IsSupportRemarkAndAlgoSource = bool.Parse(DictionaryHelper.GetValue<String, String>(PropertiesDict, "isSupportRemarkAndAlgoSource", "false"));
            ErrorLogUploadAPI = DictionaryHelper.GetValue<String, String>(PropertiesDict, "errorLogUploadAPI", "");
            IsSupportQuoteTab = Boolean.Parse(DictionaryHelper.GetValue<String, String>(PropertiesDict, "isSupportQuoteTab", "false"));
            IsAATDrawArrow = Boolean.Parse(DictionaryHelper.GetValue<String, String>(PropertiesDict, "isAATDrawArrow", "true"));

            #endregion Global Properties
        }

        /// <summary>
        /// Each value is compared as text after ToString, so the string "1" and the integer 1
        /// behave the same. Most flags are reset to a default when their key is missing, so a new
        /// branch dictionary leaves no stale values. PaymentSite, TradableOrderList, CreditPerLot
        /// and IsProductListInterestNAShow are the exceptions and keep their previous value. A null
        /// dictionary changes nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void UpdatePropertiesWithBranchParameter(Dictionary<String, Object> bpDictionary)
        {
            if (bpDictionary != null)
            {
                if (bpDictionary.ContainsKey("nServiceCommission"))
                {
                    // Only the exact text "1" counts as true; "true" or "01" gives false.
                    IsServiceCommission = bpDictionary["nServiceCommission"].ToString().Equals("1");
                }
                else
                {
                    IsServiceCommission = false;
                }

                if (bpDictionary.ContainsKey("nReadOnlyBranch") && bpDictionary["nReadOnlyBranch"].ToString().Equals("1"))
                {
                    IsBranchReadOnly = true;
                }
                else
                {
                    IsBranchReadOnly = false;
                }

                // Combines the branch flag with IsPropertiesReadOnly from Init. If Init has not
                // run, that part is false, and a later Init resets IsReadOnly to the document
                // value alone.
                IsReadOnly = IsBranchReadOnly || IsPropertiesReadOnly;

                if (bpDictionary.ContainsKey("nStopLossTakeProfitDisabled"))
                {
                    // Inverted key: IsSLTP is true only when the disabled value is "0". Any other
                    // value, or a missing key, turns it off.
                    IsSLTP = bpDictionary["nStopLossTakeProfitDisabled"].ToString().Equals("0");
                }
                else
                {
                    IsSLTP = false;
                }

                if (bpDictionary.ContainsKey("sSettleType"))
                {
                    String settleType = bpDictionary["sSettleType"].ToString();
                    // Case-insensitive: "F" or "f" gives 2 (First), "L" or "l" gives 3 (Last).
                    // Anything else, including a missing key, gives 1 (Net).
                    if (settleType.Equals("F", StringComparison.OrdinalIgnoreCase))
                    {
                        HedgeMode = 2;
                    }
                    else if (settleType.Equals("L", StringComparison.OrdinalIgnoreCase))
                    {
                        HedgeMode = 3;
                    }
                    else
                    {
                        HedgeMode = 1;
                    }
                }
                else
                {
                    HedgeMode = 1;
                }

                if (bpDictionary.ContainsKey("nDemoBranch"))
                {
                    IsDemoBranch = bpDictionary["nDemoBranch"].ToString().Equals("1");
                }
                else
                {
                    IsDemoBranch = false;
                }
                if (bpDictionary.ContainsKey("nSWIFTWithdrawalShow"))
                {
                    IsEnableSWIFTWithdrawal = bpDictionary["nSWIFTWithdrawalShow"].ToString().Equals("1");
                }
                else
                {
                    IsEnableSWIFTWithdrawal = false;
                }
                if (bpDictionary.ContainsKey("nDisableNewsDetails"))
                {
                    IsDisableNewsDetails = bpDictionary["nDisableNewsDetails"].ToString().Equals("1");
                }
                else
                {
                    IsDisableNewsDetails = false;
                }
                if (bpDictionary.ContainsKey("nDemo"))
                {
                    // Inverted: nDemo "1" hides the button. Other values, or a missing key, show
                    // it.
                    IsShowTradingCentralButton = !bpDictionary["nDemo"].ToString().Equals("1");
                }
                else
                {
                    IsShowTradingCentralButton = true;
                }

                if (bpDictionary.ContainsKey("nPaymentEnable"))
                {
                    IsPaymentEnable = bpDictionary["nPaymentEnable"].ToString().Equals("1");
                }
                else
                {
                    IsPaymentEnable = false;
                }
                // No else branch, so PaymentSite keeps its previous value when the key is missing.
                if (bpDictionary.ContainsKey("PaymentSite"))
                {
                    PaymentSite = bpDictionary["PaymentSite"].ToString();
                }

                if (bpDictionary.ContainsKey("nDetailedCommissionShow"))
                {
                    IsDetailedCommission = bpDictionary["nDetailedCommissionShow"].ToString().Equals("1");
                }
                else
                {
                    IsDetailedCommission = false;
                }

                if (bpDictionary.ContainsKey("nCFDInterestWording"))
                {
                    IsCFDInterestWording = bpDictionary["nCFDInterestWording"].ToString().Equals("1");
                }
                else
                {
                    IsCFDInterestWording = false;
                }

                if (bpDictionary.ContainsKey("bRolloverCharge"))
                {
                    IsRolloverChange = bpDictionary["bRolloverCharge"].ToString().Equals("1");
                }
                else
                {
                    IsRolloverChange = false;
                }

                // Replaces the list Init read from the properties only when the branch sends its
                // own.
                if (bpDictionary.ContainsKey("tradableOrderList"))
                {
                    TradableOrderList = bpDictionary["tradableOrderList"].ToString().Split(',');
                }

                if (bpDictionary.ContainsKey("nHideCommission"))
                {
                    IsHideCommission = bpDictionary["nHideCommission"].ToString().Equals("1");
                }
                else
                {
                    IsHideCommission = false;
                }

                if (bpDictionary.ContainsKey("nInternalTransferOnly"))
                {
                    IsInternalTransferOnly = bpDictionary["nInternalTransferOnly"].ToString().Equals("1");
                }
                else
                {
                    IsInternalTransferOnly = false;
                }

                if (bpDictionary.ContainsKey("numCreditPerLot"))
                {
                    // decimal.Parse uses the current culture and throws on a malformed value.
                    // Without the key, CreditPerLot keeps its previous value.
                    CreditPerLot = decimal.Parse(bpDictionary["numCreditPerLot"].ToString());
                }

                // The presence of numCreditStrikePoint alone marks a credit branch.
                if (bpDictionary.ContainsKey("numCreditStrikePoint"))
                {
                    CreditStrikePoint = decimal.Parse(bpDictionary["numCreditStrikePoint"].ToString());
                    IsCreditBranch = true;
                }
                else
                {
                    IsCreditBranch = false;
                }

                if (bpDictionary.ContainsKey("sTradingMode"))
                {
                    // The value must be a string, since it is cast, not converted. "FX;PRI" sets
                    // IsFXMode and IsPRIMode and leaves IsGenOptionMode false. Matching is exact
                    // and case-sensitive, and empty segments such as those in ";;FX" are dropped.
                    String[] sTradingMode = ((String)bpDictionary["sTradingMode"]).Split(new String[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    IsPRIMode = sTradingMode.Contains("PRI");
                    IsFXMode = sTradingMode.Contains("FX");
                    IsGenOptionMode = sTradingMode.Contains("GenOption");
                }
                else
                {
                    // Without sTradingMode the branch is treated as FX only, so IsOptionMode
                    // becomes false.
                    IsPRIMode = false;
                    IsFXMode = true;
                    IsGenOptionMode = false;
                }

                if (bpDictionary.ContainsKey("nForexBranchHide"))
                {
                    IsForexBranchHide = bpDictionary["nForexBranchHide"].ToString().Equals("1");
                }
                else
                {
                    IsForexBranchHide = false;
                }

                if (bpDictionary.ContainsKey("nMarginOutMultiply"))
                {
                    // int.Parse throws on a non-integer value. A missing key gives 0.
                    MarginOutMultiply = int.Parse(bpDictionary["nMarginOutMultiply"].ToString());
                }
                else
                {
                    MarginOutMultiply = 0;
                }

                if (bpDictionary.ContainsKey("nCustodianFeeShow"))
                {
                    IsCustodianFeeShow = bpDictionary["nCustodianFeeShow"].ToString().Equals("1");
                }
                else
                {
                    IsCustodianFeeShow = false;
                }

                if (bpDictionary.ContainsKey("nEFPShow"))
                {
                    IsShowEFP = bpDictionary["nEFPShow"].ToString().Equals("1");
                }
                else
                {
                    IsShowEFP = false;
                }

                // No else branch, so the flag keeps its previous value when the key is missing.
                if (bpDictionary.ContainsKey("isProductListInterestNAShow"))
                {
                    IsProductListInterestNAShow = bpDictionary["isProductListInterestNAShow"].ToString().Equals("1");
                }

                if (bpDictionary.ContainsKey("isShowAAT"))
                {
                    IsShowAAT = bpDictionary["isShowAAT"].ToString().Equals("1");
                }
                else
                {
                    IsShowAAT = false;
                }

                // Branch SMS UI
                if (bpDictionary.ContainsKey("bSMSFrontEndUI"))
                {
                    IsBranchSMSUIEnable = bpDictionary["bSMSFrontEndUI"].ToString().Equals("1");
                }
                else
                {
                    IsBranchSMSUIEnable = false;
                }

                // Branch SMS 
                if (bpDictionary.ContainsKey("bEnableSMS"))
                {
                    IsBranchSMSEnable = bpDictionary["bEnableSMS"].ToString().Equals("1");
                }
                else
                {
                    IsBranchSMSEnable = false;
                }

                // show full tenor list in our STB
                if (bpDictionary.ContainsKey("bSTBShowFullTenor"))
                {
                    IsSTBShowFullTenor = bpDictionary["bSTBShowFullTenor"].ToString().Equals("1");
                }
                else
                {
                    IsSTBShowFullTenor = false;
                }
            }

        }
        #endregion Protected Methods

        #region Constructor
        /// <summary>
        /// Leaves every property at its default. CreateInstance calls it, and loading happens later
        /// through GetServerProperties and Init.
        /// </summary>
        public FEServerProperties()
        {
        }

        #endregion Constructor
    }
}
