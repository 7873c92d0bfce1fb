using System;
using System.Runtime.CompilerServices;

namespace jaldaNia
{
/// <summary>
/// Formats log messages and forwards them to the configured iFXUtil.IEventLog
/// </summary>
public class EventLogger
{
	/// <summary>
	/// Static, so every logger instance shares one receiver. With no receiver set, every message is
	/// dropped.
	/// </summary>
	private static IEventLog m_EventLog = null;
	/// <summary>
	/// Get/Set IEventLog for event logging
	/// </summary>
	/// <value>The event log.</value>
	public static IEventLog EventLog {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return m_EventLog; }
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { m_EventLog = value; }
	}

	/// <summary>
	/// Title of the log
	/// </summary>
	/// <value>The title.</value>
	private string m_sTitle;
	public string Title {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return m_sTitle;}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private set { m_sTitle = value; }
	}

	/// <summary>
	/// Log level
	/// </summary>
	/// <value>The level.</value>
	private EventLogLevel m_enmLevel;
	public EventLogLevel Level {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {return m_enmLevel; }        
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { m_enmLevel = value; }        
	}

	#region [Create Method]
	/// <summary>
	/// Initializes a new instance of the <see cref="T:iFXUtil.EventLogger"/> class.
	/// </summary>
	/// <param name="title">Title.</param>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public EventLogger(string title) : this(title, EventLogLevel.INFO) {}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:iFXUtil.EventLogger"/> class.
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="level">Level.</param>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public EventLogger(string title, EventLogLevel level)
	{
		Title = title;
		Level = level;
	}
	#endregion

	/// <summary>
	/// Write to log according to specified log level.
	/// </summary>
	/// <param name="level">Level.</param>
	/// <param name="msg">Message.</param>
	/// <param name="ex">Ex.</param>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnEventLog(EventLogLevel level, string msg, Exception ex = null)
	{
		// An empty or null title adds no brackets, leaving two spaces between the time and the
		// level name.
		var title = string.IsNullOrEmpty(Title) ? string.Empty : string.Format("[{0}]", Title);
		var levelName = Enum.GetName(typeof(EventLogLevel), level);
		// The "s" specifier gives the sortable local-time pattern yyyy-MM-ddTHH:mm:ss. The text is
		// built even when the message is later dropped.
		var strMsg = string.Format("{0:s} {1} {2}: {3}", DateTime.Now, title, levelName, msg);
		if (EventLog == null)
			return;
		// Messages below this logger's level are dropped. This relies on the numeric order of the
		// EventLogLevel values.
		if (Level > level)
			return;
		// Any level not listed here is formatted but never forwarded.
		switch (level)
		{
			case EventLogLevel.INFO:
				EventLog?.OnInfo(strMsg, ex);
				break;
			case EventLogLevel.ERROR:
				EventLog?.OnError(strMsg, ex);
				break;
			case EventLogLevel.WARN:
				EventLog?.OnWarn(strMsg, ex);
				break;
			case EventLogLevel.DEBUG:
				EventLog?.OnDebug(strMsg, ex);
				break;
			case EventLogLevel.FATAL:
				EventLog?.OnFatal(strMsg, ex);
				break;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Log(EventLogLevel nLevel, string sMsg, Exception ex = null)
	{
		OnEventLog(nLevel, sMsg, ex);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Write(EventLogLevel nLevel, string sMsg, Exception ex = null)
	{
		OnEventLog(nLevel, sMsg, ex);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Error(string sMsg, Exception ex = null)
	{
		OnEventLog(EventLogLevel.ERROR, sMsg, ex);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Warn(string sMsg, Exception ex = null)
	{
		OnEventLog(EventLogLevel.WARN, sMsg, ex);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Info(string sMsg, Exception ex = null)
	{
		OnEventLog(EventLogLevel.INFO, sMsg, ex);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void LogDebug(string sMsg, Exception ex = null)
	{
		OnEventLog(EventLogLevel.DEBUG, sMsg, ex);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void LogException(Exception ex)
	{
		OnEventLog(EventLogLevel.ERROR, ex.Message, ex);
	}
}
}
