using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace jaldaNia
{
/// <summary>
/// Listener manager.
/// </summary>
public class ListenerManager<T>
{
	ReaderWriterLockSlim m_lock;
	List<T> m_listeners;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ListenerManager()
	{
		m_lock = new ReaderWriterLockSlim();
		m_listeners = new List<T>();
	}

	/// <summary>
	/// Add the specified listener.
	/// </summary>
	/// <param name="listener">Listener.</param>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Add(T listener)
	{
		// Only one thread can hold the upgradeable lock at a time. That keeps the check and the
		// add atomic, so a listener is never stored twice.
		m_lock.EnterUpgradeableReadLock();
		try {
			if (!m_listeners.Contains(listener))
			{
				m_lock.EnterWriteLock();
				try {
					m_listeners.Add(listener);
				}
				finally {
					m_lock.ExitWriteLock();
				}
			}
		}
		finally {
			m_lock.ExitUpgradeableReadLock();
		}
	}

	/// <summary>
	/// Remove the specified listener.
	/// </summary>
	/// <param name="listener">Listener.</param>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Remove(T listener)
	{
		// Removing a listener that is absent does nothing. Only the first equal entry is removed.
		m_lock.EnterWriteLock();
		try {
			m_listeners.Remove(listener);
		}
		finally {
			m_lock.ExitWriteLock();
		}
	}

	/// <summary>
	/// Get all listeners as a clone
	/// </summary>
	/// <returns>The listeners.</returns>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public List<T> GetAllListeners()
	{
		m_lock.EnterReadLock();
		try {
			//copy to another list
			return new List<T>(m_listeners);
		}
		finally {
			m_lock.ExitReadLock();
		}
	}

	/// <summary>
	/// Execute the action for all listeners
	/// </summary>
	/// <param name="action">Action.</param>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Notify(Action<T> action)
	{
		// This works on a snapshot, so an action may add or remove listeners without a deadlock or
		// a changed-collection error. An exception from one action stops the remaining ones.
		var list = GetAllListeners();
		foreach (var l in list)
		{
			action(l);
		}
	}

	/// <summary>
	/// Execute the action for all listeners
	/// </summary>
	/// <param name="action">Action.</param>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public Task NotifyAsync(Action<T> action)
	{
		var list = GetAllListeners();
		// Select is lazy, so the tasks start only when WhenAll enumerates them. Their exceptions
		// surface together on the returned task.
		var tasks = list.Select(l => Task.Run(() => action(l)));	//map to tasks
		return Task.WhenAll(tasks);
	}
		
	[MethodImpl(MethodImplOptions.NoInlining)]
	~ListenerManager(){
		if (m_lock != null) {
			m_lock.Dispose ();
		}
	}
}
}
