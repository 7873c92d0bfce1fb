namespace jaldaNia
{
/// <summary>
/// Log levels in rising order: a logger drops a message whose level is below its own.
/// The other members are the spellings callers use for the same five levels.
/// </summary>
public enum EventLogLevel
{
	DEBUG = 0,
	INFO = 1,
	WARN = 2,
	ERROR = 3,
	FATAL = 4,

	Debug = DEBUG,
	DEBUG_L = DEBUG,
	DEBUG_L1 = DEBUG,
	Verbose = DEBUG,
	USER_TRACE = DEBUG,
	Low = DEBUG,

	Info = INFO,
	Information = INFO,
	INFORM = INFO,
	INFORMATIONAL = INFO,
	LOG = INFO,
	LOG1 = INFO,
	CUSTOM = INFO,
	Medium = INFO,

	Warn = WARN,
	Warning = WARN,
	WARNING = WARN,

	Error = ERROR,
	briraRa_ERROR = ERROR,
	EventLogLevel_Error = ERROR,
	Exception = ERROR,
	High = ERROR,
	Severe = ERROR,

	Fatal = FATAL,
	Critical = FATAL,
}
}
