using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using QuoteClient;
using velveVan.Conn;
using velveVan.Conn.Client;
using velveVan.Trade.Listener;
using velveVan.APIData.SwitchAccount;
using belriNo;
using belriNo.Abstractmodel;
using jaldaNia;

namespace velveVan
{
	public partial class ControlManager
	{
		#region ValueDeclare
		/// <summary>FXUserInfo.sSystemType of a currency-trading (FX) and a money-market (MM) user.</summary>
		public const string SYSTEM_TYPE_FX = "FX";
		public const string SYSTEM_TYPE_MM = "MM";

		/// <summary>
		/// デフォルトで使用する通信のタイムアウト時間
		/// </summary>
		private static readonly int DEFAULT_SO_TIMEOUT = 60000;

		/// <summary>
		/// 通信が切断された際に再接続を行うインターバル
		/// </summary>
		private static readonly long RETRY_INTERVAL = 5 * 1000;

		/// <summary>
		/// 自動再接続の最大インターバル(sec)
		/// </summary>
		private static readonly long MAX_RETRY_INTERVAL = 120;

		/// <summary>
		/// 任意更新リスエストのデフォルトインターバル
		/// </summary>
		private static readonly long PREFERED_CLIENT_UPDATE_INTERVAL = 500;
		
		/// <summary>
		/// 口座情報のポーリングの最小インターバル(30秒)
		/// </summary>
		private static readonly long MIN_ORDER_POLLING_INTERVAL = 30 * 1000;
		
		/// <summary>
		/// 口座情報のポーリングの初期インターバル(30秒)
		/// </summary>
		private static readonly long PREFERED_ORDER_POLLING_INTERVAL = 30 * 1000;
		
		/// <summary>
		/// 決済中のポーリングの最小インターバル(30秒)
		/// </summary>
		private static readonly long MIN_OPEN_CLOSING_POLLING_INTERVAL = 30 * 1000;
		
		/// <summary>
		/// 決済中のポーリングの初期インターバル(30秒)
		/// </summary>
		private static readonly long PREFERED_OPEN_CLOSING_POLLING_INTERVAL = 30 * 1000;

		/// <summary>
		/// NM取引中ポーリングインターバル(10秒)
		/// </summary>
		private static readonly long OPTION_NM_POLLING_INTERVAL = 10 * 1000;
		
		/// <summary>
		/// ロガー
		/// </summary>
		private jaldaNia.EventLogger m_logger;
		
		/// <summary>
		/// サーバとの接続情報(コネクション)
		/// </summary>
		private FXClientConnection m_conn;
		
		/// <summary>
		/// サーバとの接続情報(IPアドレス)
		/// </summary>
		private string[] m_hosts;

		/// <summary>
		/// サーバとの接続情報(From port)
		/// </summary>
		private int[] m_fromPorts;

		/// <summary>
		/// サーバとの接続情報(To port)
		/// </summary>
		private int[] m_toPorts;
		
		/// <summary>
		/// サーバとの接続情報(SSL使用情報)
		/// </summary>
		private bool[] m_isSslEnabled;
		
		/// <summary>
		/// ASサーバへの再接続回数
		/// </summary>
		private int m_nASReconnectCount;
		
		/// <summary>
		/// ASサーバへの再接続時に使用するキャンセルトークン
		/// ※各サーバとの接続権が確立されている際はnull
		/// </summary>
		private CancellationTokenSource m_ctsASReconnect;

		/// <summary>
		/// m_ctsASReconnectのロック
		/// </summary>
		private AsyncLock m_ctsASReconnectLock;

		/// <summary>
		/// サーバ接続状態マネージャ
		/// </summary>
		private ASConnectionStateManager m_asStateMgr;

		/// <summary>
		/// 口座更新リスナのリスト
		/// </summary>
		private List<ClientUpdateListener> m_clientUpdateListenerList;

		/// <summary>
		/// 口座更新リスナのリストのロック
		/// </summary>
		private ReaderWriterLockSlim m_clientUpdateListenerListLock;

		/// <summary>
		/// 口座更新監視用スレッド
		/// </summary>
		private ClientUpdateThread m_clientUpdateThread;
		
		/// <summary>
		/// 口座情報のポーリングインターバル(msec)
		/// </summary>
		private long m_orderPollingInterval;
		
		/// <summary>
		/// 決済中ポーリングのインターバル(msec)
		/// </summary>
		private long m_openClosingPollingInterval;

		/// <summary>
		/// NM取引中ポーリングインターバル(msec)
		/// </summary>
		private long m_optionNMPollingInterval;
		
		/// <summary>
		/// 最後に口座情報を更新した時刻(msec)
		/// </summary>
		private long m_lastOrderPolling;

		/// <summary>
		/// 最後に決済中情報を更新した時刻(msec)
		/// </summary>
		private long m_lastOpenClosingPolling;

		/// <summary>
		/// 最後にNM取引中情報を更新した時刻(msec)
		/// </summary>
		private long m_lastOptionNMPolling;
		
		/// <summary>
		/// 約定履歴取得レンジ
		/// </summary>
		private DateTime[] m_closeOrderRange;
		
		/// <summary>
		/// 通貨換算用ベース通貨の情報
		/// ※使用tableは以下の通り
		///	- FXT0708
		/// - FXT0709
		/// </summary>
		private FXBranchCurrency m_branchCurrency;
		
		/// <summary>
		/// 支社設定の情報
		/// ※使用tableは以下の通り
		/// - FXT0910
		/// </summary>
		private FXBranchSetting m_branchSetting;

		/// <summary>
		/// 口座種別セキュリティ設定 - AAP710Res
		/// </summary>
		private FXSecuritySetting m_securitySetting;
		
		/// <summary>
		/// 取得したPAMMリストからリストが取得できなかったかどうか
		/// </summary>
		private bool m_isMmModeListErr;
		
		/// <summary>
		/// MMモード取得リスト情報のリスト
		/// </summary>
		private List<FXPAMM> m_mmModeList;

		/// <summary>
		/// MMリストの情報を保持するMap
		/// </summary>
		private Dictionary<string, FXPAMM> m_mmModeMap;

		/// <summary>
		/// MMモード
		/// 0:NORMAL, 1:PAMM
		/// </summary>
		private int m_mmMode;
		
		/// <summary>
		/// 顧客別未決済ポジションのMap
		/// </summary>
		private Dictionary<string, List<FXOrderOpen>> m_clientOutstandingOrderListMap;
		
		/// <summary>
		/// 顧客別決済履歴のMap
		/// </summary>
		private Dictionary<string, List<FXOrderClose>> m_clientClosedOrderListMap;
		
		/// <summary>
		/// 顧客別決済中ポジションのMap
		/// </summary>
		private Dictionary<string, List<FXOrderConsolidate>> m_clientConsolidateOrderListMap;
		
		/// <summary>
		/// 顧客別決済価格情報のMap
		/// </summary>
		private Dictionary<string, CloseExRate> m_closeExRateDictionary;

		/// <summary>
		/// 決済価格情報取得時刻
		/// </summary>
		private DateTime? m_dtLastCloseExRateUpdate;

		/// <summary>
		/// 回転日数情報のMap
		/// </summary>
		private Dictionary<MatrixPLKey,MatrixPL> m_matrixPLDictionary;

		/// <summary>
		/// スワップレート情報を保持するMap
		/// </summary>
		private Dictionary<MatrixRebaseKey,MatrixRebase> m_matrixRebaseMap;

		/// <summary>
		/// m_priceDictionaryとm_openPriceDictionaryに対して使用するロック
		/// </summary>
		private System.Threading.ReaderWriterLock m_priceLock;

		/// <summary>
		/// 最終決済レート情報取得日時
		/// </summary>
		private DateTime? m_dtLastClosingUpdate;

		/// <summary>
		/// 最終オーダレート取得日時
		/// </summary>
		private DateTime? m_dtLastOpenUpdate;

		/// <summary>
		/// 単体取引情報の価格情報を保持するMap
		/// tableを複数利用しているため単一tableで表現できないので、苦肉の策でObject型で定義している
		/// key Key：商品CD
		/// value Object：FXPrice or FXPriceOpen
		/// </summary>
		private Dictionary<string, object> m_priceDictionary;

		/// <summary>
		/// 単体注文情報の価格情報を保持するMap
		/// tableを複数利用しているため単一tableで表現できないので、苦肉の策でObject型で定義している
		/// Key：商品CD
		/// Value：FXPrice or FXPriceOpen
		/// </summary>
		private Dictionary<string, object> m_openPriceDictionary;

		/// <summary>
		/// サーバとサーバ時刻のずれ
		/// </summary>
		public TimeSpan ServerLocalTimeZoneAdjust;

		/// <summary>
		/// サーバに対して時刻取得を要求したローカルタイム
		/// </summary>
		public ConcurrentQueue<DateTime> RequestedDateTime;

		/// <summary>
		/// 顧客リストのみを暫定対応的に保持しておく
		/// ※本来であれば、FXDataクラスが保持する情報であるが、ControlManagerクラスで使用しているため、
		///   直接ControlManagerクラスで保持し、利用を行うことで、呼出し側はFXData, ControlManagerの
		///   両方からみれるようにしている
		/// </summary>
		private List<FXClient> m_clientList;

		/// <summary>
		/// ログイン中あるいはAPIで有効化を行った顧客コードのリスト
		/// ※ <code>FXData.CreateActivateClient</code> APIによる顧客の有効化を行った際に、顧客コードをローカルに保管しておく。<br>
		///   Internetトレードにおけるローカルストレージの役割を果たす。
		///   <br><br>
		///   <b><font color=red>v1.0時点では使用していない機能です。</font></b>
		/// </summary>
		private List<string> m_activatedClientList;

		/// <summary>
		/// 接続情報を有したマネージャ
		/// </summary>
		private QSManager m_qsMgr;
		
		/// <summary>
		/// 口座更新スレッド制御用イベント
		/// </summary>
		internal AutoResetEvent clientUpdateThreadHandle;
		
		/// <summary>
		/// QSリスナのリスト
		/// </summary>
		private List<QuoteListener> m_qsListenerList;
		#endregion

		#region AccessorDeclare
		/// <summary>
		/// 口座接続に必要なトークン情報 取得
		/// ※<code>AbstractApi.CreateSessionID</code>において取得される情報。<br>
		///   以後の口座依存のAPIで共通で使用する。
		/// </summary>
		public string SessionID { get; internal set; }

		/// <summary>
		/// The login ID of the session, set when an account switch logs in again.
		/// </summary>
		public string LoginID { get; internal set; }

		/// <summary>
		/// 口座に紐づくログイン情報 取得
		/// ※<code>AbstractApi.RetrieveUserInfo</code>において取得される情報。<br>
		///   口座依存の通信を行う際に共通で使用する情報。
		/// </summary>
		public FXUserInfo UserInfo { get; internal set; }

		/// <summary>
		/// 口座に依存する認証情報
		/// ※各口座に依存する認証情報。<br>
		///   APIが受付け可能な口座情報。口座単位に1つ保持する。
		/// </summary>
		public FXLogin LoginInfo { get; internal set; }

		/// <summary>
		/// 	HOST側から受信したCLIENT口座の支社コード
		/// </summary>
		public int BranchCode { get; internal set; }

		/// <summary>
		/// セッションの有効状態
		/// </summary>
		public bool IsSessionExpired { get; internal set; }
		
		/// <summary>
		/// ASサーバ側自動再接続設定<br>
		/// true  ... 自動再接続
		/// false ... 未自動再接続
		/// </summary>
		public bool IsASAutoReconnect { get; internal set; }

		/// <summary>
		/// QSサーバ側自動再接続設定<br>
		/// true  ... 自動再接続
		/// false ... 未自動再接続
		/// </summary>
		public bool IsQSAutoReconnect { get; internal set; }

		/// <summary>
		/// 口座に依存しない認証情報
		/// ※顧客の口座開設状態に応じて、APIを制限する目的で使用する。
		///   同一の顧客でも複数口座を開設している場合には、本情報が複数取得できる。
		/// </summary>
		public List<string> AccountTypeList { get; internal set; }
		
		/// <summary>
		/// 口座クラスター情報のMap
		/// ※ LoginResポジションから取得。
		/// </summary>
		public Dictionary<string, ClientCluster> ClientClusterMap { get; internal set; }

		/// <summary>
		/// ログイン中の認証対象の口座種別
		/// </summary>
		public string CurrentAccountType { get; internal set; }

		/// <summary>
		/// 操作対象の認証の口座種別
		/// </summary>
		public string LastAccountType { get; internal set; }

		/// <summary>
		/// 取引サーバ情報のMap <代表AS強制 v1.0>
		/// ※ <code>FXData.RequestSwitchInformationV2</code>等の相互ドメイン移行を行う際の情報
		///    各サーバは、振替え対象の相互移行ドメインサーバ群(2014/01/31 現在 ASサーバ)
		///    <b><font color=red>v1.0においては、想定していない機能のため不要</font></b>
		/// </summary>
		public Dictionary<string, ServerCluster> ServerClusterMap { get; internal set; }

		/// <summary>
		/// ログイン中の現在の接続先のサーバ情報
		/// </summary>
		public string CurrentServer { get; internal set; }

		/// <summary>
		/// サーバ接続状態マネージャ
		/// </summary>
		internal ASConnectionStateManager ASConnectionStateManager
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return m_asStateMgr; }
		}

		/// <summary>
		/// 保持中の注文情報レンジ
		/// </summary>
		public DateTime[] CloseOrderRange
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return m_closeOrderRange; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { m_closeOrderRange = value; }
		}

		/// <summary>
		/// 通貨換算用ベース通貨の情報
		/// ※使用tableは以下の通り
		/// - FXT0708
		/// - FXT0709
		/// </summary>
		public FXBranchCurrency BranchCurrency
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return m_branchCurrency; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { m_branchCurrency = value; }
		}

		/// <summary>
		/// 支社設定の情報
		/// ※使用tableは以下の通り
		/// - FXT0910
		/// </summary>
		public FXBranchSetting BranchSetting
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return m_branchSetting; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				m_branchSetting = value;
				// Every assignment raises the change notification, even when the same object is
				// assigned again. It runs after the field is stored, so handlers reading
				// BranchSetting see the new value.
				NotifyBranchSettingChanged();
			}
		}

		/// <summary>
		/// 口座種別セキュリティ設定
		/// </summary>
		public FXSecuritySetting SecuritySetting
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return m_securitySetting; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { m_securitySetting = value; }
		}

		/// <summary>
		/// サーバから送信されてくるモード情報
		/// PAMMの判定を行う際などに使用する。
		/// </summary>
		public int MMMode
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return m_mmMode; }
		}

		/// <summary>
		/// 配下の情報にPAMM情報が含まれているかどうか
		/// 注意:配下の情報取得後に変化する。
		/// </summary>
		public bool IsPAMM
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// MMMode is 0 for NORMAL and 1 for PAMM, so any positive mode counts as PAMM. The
				// value stays 0 from construction until the server mode is applied, so this reads
				// false before the subordinate data is fetched.
				return MMMode > 0;
			}
		}

		/// <summary>
		/// 顧客リスト
		/// </summary>
        public List<FXClient> ClientList
        {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return m_clientList; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set
			{
				// Snapshot the codes active before the replacement, so the codes that drop out of
				// the new list can be found once it is loaded.
				HashSet<string> hashOfTerminate = new HashSet<string>(ActivatedClientList);
				// Both lists are cleared and refilled in the same pass, so m_clientList and
				// m_activatedClientList stay index-aligned: the client at position i has its code
				// at position i. The list objects are reused, not replaced, so callers holding
				// ClientList or ActivatedClientList see the new contents.
				m_clientList.Clear();
				m_activatedClientList.Clear();
				foreach (var client in value)
				{
					// An element that is not an FXClient is added as null here, and the next line
					// then throws NullReferenceException on its client code, leaving the two lists
					// partly filled.
					m_clientList.Add(client as FXClient);
					m_activatedClientList.Add((client as FXClient).sClientCode);
				}
				// UserInfo is null from construction until login sets it, so assigning ClientList
				// before that throws NullReferenceException after the lists have already been
				// replaced.
				if (UserInfo.bAgent)
				{
					// Only agent logins rebuild the PAMM list and report dropped clients; for
					// other logins the replacement is silent.
					RefreshAEPAMMList();
					// What remains are codes that were active before and are absent now. For
					// example, previous {A, B, C} and new {B, D} leave {A, C}, and only those are
					// reported as invalid sessions.
					hashOfTerminate.ExceptWith(m_activatedClientList);
					// An unchanged or purely growing client list raises no notification.
					if (hashOfTerminate.Count > 0)
					{
						NotifyClientSessionInvalid(hashOfTerminate.ToArray());
					}
				}
			}
		}

		/// <summary>
		/// ログイン中あるいはAPIで有効化を行った顧客コードのリスト
		/// ※ <code>FXData.CreateActivateClient</code> APIによる顧客の有効化を行った際に、顧客コードをローカルに保管しておく。<br>
		///   Internetトレードにおけるローカルストレージの役割を果たす。
		///   <br><br>
		///   <b><font color=red>v1.0時点では使用していない機能です。</font></b>
		/// </summary>
		public List<string> ActivatedClientList
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return m_activatedClientList; }
		}

		/// <summary>
		/// クォートサーバに接続を行うためのマネージャ
		/// </summary>
		public QSManager QSManager
        {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return m_qsMgr; }
		}

		/// <summary>
		/// クォートサーバから受信を行った最新のマーケット情報
		/// <b><font color=red>v1.0時点では使用していない機能です。</font></b>
		/// </summary>
		public Dictionary<string, QuotePriceUpdate> FullQuoteMap
        {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				if (m_qsMgr != null)
				{
					// A new map is fetched from the quote manager on each read, so callers should
					// keep the result instead of reading the property repeatedly.
					return m_qsMgr.GetFullQuotePriceUpdateMap();
				}
				// Null, not an empty map, is returned until a quote manager exists; callers must
				// check for it.
				return null;
			}
		}

		/// <summary>
		/// お知らせサーバのホスト名(本番-x.x.x.x / サブ-x.x.x.x)
		/// </summary>
		public string[] AnnouncementHost { get; private set; }

		/// <summary>
		/// サーバの営業日付
		/// ※FXData.BranchSettingのgetを利用するのとイコール
		/// </summary>
		/// <value>サーバ営業日付</value>
		public DateTime? ServerTradeDate
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return BranchSetting?.ServerTradeDate; }
		}
		#endregion

		#region FuncDeclare
		/// <summary>
		/// コンストラクタ
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ControlManager(string[] hosts, int[] fromPorts, int[] toPorts, bool[] isSslEnabled, string[] sAnnounceHosts)
        {
            m_logger = new EventLogger("ControlManager");

            // The arrays are stored as passed, without copying or length checks. Index i of hosts,
            // fromPorts, toPorts and isSslEnabled is taken to describe the same server, so the
            // four arrays are expected to have equal length.
            SetASConnectionParameters(hosts, fromPorts, toPorts, isSslEnabled);
            
            m_ctsASReconnectLock = new AsyncLock();
            
            m_clientUpdateListenerListLock = new ReaderWriterLockSlim();
            m_clientUpdateListenerList = new List<ClientUpdateListener>();

            SessionID = string.Empty;
            
            BranchCode = 0; //支社情報

            m_clientList = new List<FXClient>();
            m_activatedClientList = new List<string>();

            UserInfo = null;

            //注文照会レンジ
            m_closeOrderRange = new DateTime[2] { DateTime.Now.AddDays(-7), DateTime.Now };
            
            //PAMM情報
            m_mmModeList = new List<FXPAMM>();
            m_mmModeMap = new Dictionary<string, FXPAMM>();
            m_qsListenerList = new List<QuoteListener>();
            AccountTypeList = new List<string>();

            //オーダ情報
            m_clientOutstandingOrderListMap = new Dictionary<string, List<FXOrderOpen>>();
            m_clientClosedOrderListMap = new Dictionary<string, List<FXOrderClose>>();
            m_clientConsolidateOrderListMap = new Dictionary<string, List<FXOrderConsolidate>>();
            m_closeExRateDictionary = new Dictionary<string, CloseExRate>();
            m_dtLastCloseExRateUpdate = null;

            //スワップ情報
            m_matrixPLDictionary = new Dictionary<MatrixPLKey, MatrixPL>();
            m_matrixRebaseMap = new Dictionary<MatrixRebaseKey, MatrixRebase>();

            //単価情報
            m_priceLock = new ReaderWriterLock();
            m_dtLastClosingUpdate = null;
            m_dtLastOpenUpdate = null;
            m_priceDictionary = new Dictionary<string, object>();
            m_openPriceDictionary = new Dictionary<string, object>();

            RequestedDateTime = new ConcurrentQueue<DateTime>();

            // The event starts unsignaled, so the client update thread waits until something sets
            // it.
            clientUpdateThreadHandle = new AutoResetEvent(false);

            // Polling starts at the minimum intervals of 30 seconds for account data and for
            // settling positions, and 10 seconds for NM trading.
            m_orderPollingInterval = MIN_ORDER_POLLING_INTERVAL;
            m_openClosingPollingInterval = MIN_OPEN_CLOSING_POLLING_INTERVAL;
            m_optionNMPollingInterval = OPTION_NM_POLLING_INTERVAL;
            
            ClientClusterMap = new Dictionary<string, ClientCluster>();
            ServerClusterMap = new Dictionary<string, ServerCluster>();

            AnnouncementHost = sAnnounceHosts;

            m_asStateMgr = new ASConnectionStateManager();
            
            m_mmMode = 0;
        }
        
        /// <summary>
		/// 内部ロガーにログを記録する
		/// </summary>
		/// <param Name="nLevel">出力するログのレベル</param>
		/// <param Name="sMsg">ログ出力メッセージ</param>
		/// <param Name="ex">例外</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Log(EventLogLevel nLevel, string sMsg, System.Exception ex=null)
		{
            // Logs go to the logger created in the constructor under the name "ControlManager".
            m_logger.Log(nLevel, sMsg, ex);
		}

		/// <summary>
		/// ASサーバとの接続のための設定情報を設定<br>
		/// 2014/01/31 時点保有対象サーバ群
		/// - ... ASサーバ
		/// - ... QCサーバ
		/// - ... AMサーバ
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal void SetASConnectionParameters(string[] hosts, int[] fromPorts, int[] toPorts, bool[] isSslEnabled)
		{
			m_hosts = hosts;
			m_fromPorts = fromPorts;
			m_toPorts = toPorts;
			m_isSslEnabled = isSslEnabled;
		}

		/// <summary>
		/// 全取引対象通貨コードを参照し、対象の通貨情報を取得する
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetBranchCurrency(string sCurrencyDescription)
		{
			// The cast throws InvalidCastException if the factory returns an object of another
			// type.
			m_branchCurrency = ModelConst.BranchCurrency.GetByBranchCurrencyDesc(sCurrencyDescription);
		}

		/// <summary>
		/// 引数clientCodeと一致する、インストール保持している客コードの顧客情報を返却する
		/// ※内部的に保持している顧客リストと、引数とで比較を行う。
		/// </summary>
		/// <param name="sClientCode">顧客の取り扱い会社コード</param>
		/// <returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public FXClient GetClient(string sClientCode)
        {
            // The search is linear and returns the first client whose code matches, so a duplicate
            // code returns the earlier entry.
            foreach (FXClient client in m_clientList)
            {
                // Matching is exact and case-sensitive. A client entry with a null code throws
                // NullReferenceException here.
                if (client.sClientCode.Equals(sClientCode))
                {
                    return client;
                }
            }

            // Null means the code is not in the current client list.
            return null;
        }

		/// <summary>
		/// 引数clientCodeをKeyとして未決済ポジションを返却する
		/// </summary>
		/// <returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public List<FXOrderOpen> GetTodayOpenedPositions(string sClientCode)
        {
            // A null client code throws ArgumentNullException from the dictionary. An unknown code
            // returns null, not an empty list.
            if (m_clientOutstandingOrderListMap.ContainsKey(sClientCode))
            {
                // The stored list is returned itself, not a copy, so changes made by the caller
                // change the held positions.
                return m_clientOutstandingOrderListMap[sClientCode];
            }
            return null;
        }

		/// <summary>
		/// 引数clientCodeをKeyとして決済履歴を返却する
		/// </summary>
		/// <returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public List<FXOrderClose> GetTodayClosedPositions(string sClientCode)
        {
            // Same contract as the open positions: null for an unknown code, and the stored list
            // itself otherwise.
            if (m_clientClosedOrderListMap.ContainsKey(sClientCode))
            {
                return m_clientClosedOrderListMap[sClientCode];
            }
            return null;
        }

		/// <summary>
		/// 注文登録を行った直後の約定情報、ポジション引数情報のリスト取得処理<br>
		/// 通知を受け取ったCLIENTコードで該当を行ったconsolidate.lstの客コードで抜き出しを行う<br>
		/// <b><font color=red>v1.0時点では使用しない機能です。</font></b>
		/// </summary>
		/// <param name="sClientCode"></param>
		/// <param name="orders"></param>
		/// <returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static List<T> ExtractOrderListByClient<T>(string sClientCode, List<FXOrderModel> orders)
		where T : FXOrderModel
		{
			List<T> extracted = new List<T>();
            // A null orders list throws here. An empty list gives an empty result.
            foreach (var order in orders)
            {
	            // Every element is cast to T. An element of another FXOrderModel subtype throws
	            // InvalidCastException instead of being skipped, so all orders passed in must
	            // already be of type T.
	            if (((T) order).sClientCode.Equals(sClientCode))
	            {
		            extracted.Add((T) order);
	            }
            }

            return extracted;
		}
		#endregion
	}
}
