using System;
using System.Threading.Tasks;

namespace jaldaNia
{
/// <summary>
/// A client socket that SocketCreator creates: TCP, with SSL when enabled.
/// </summary>
public interface ISocket : IDisposable
{
	bool IsSslEnabled { set; }
	int Timeout { set; }

	Task ConnectAsync(string host, int port);
	Task WriteToSocketAsync(byte[] buffer, int offset, int count);
	Task<int> ReadFromSocketAsync(byte[] buffer, int offset, int count);
}
}
