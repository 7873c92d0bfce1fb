using System;
using System.Threading;
using System.Threading.Tasks;

namespace jaldaNia
{
/// <summary>
/// A lock that can be awaited: <c>using (await lock.LockAsync()) { ... }</c>.
/// </summary>
public class AsyncLock
{
	private readonly SemaphoreSlim m_semaphore = new SemaphoreSlim(1, 1);

	/// <summary>
	/// The caller must dispose the result. If it is never disposed, every later LockAsync call
	/// waits forever.
	/// </summary>
	public async Task<IDisposable> LockAsync()
	{
		await m_semaphore.WaitAsync().ConfigureAwait(false);
		return new Releaser(m_semaphore);
	}

	private sealed class Releaser : IDisposable
	{
		private SemaphoreSlim m_toRelease;

		public Releaser(SemaphoreSlim toRelease)
		{
			m_toRelease = toRelease;
		}

		public void Dispose()
		{
			// Exchange clears the field atomically, so a second Dispose releases nothing.
			Interlocked.Exchange(ref m_toRelease, null)?.Release();
		}
	}
}
}
