using System;

namespace jaldaNia
{
/// <summary>
/// Receiver of the messages that EventLogger forwards, one method per level.
/// </summary>
public interface IEventLog
{
	void OnDebug(string msg, Exception ex = null);
	void OnInfo(string msg, Exception ex = null);
	void OnWarn(string msg, Exception ex = null);
	void OnError(string msg, Exception ex = null);
	void OnFatal(string msg, Exception ex = null);

	string getPath();
	void UpdateEventLog(string path);
}
}
