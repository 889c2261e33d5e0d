// Listener registry: callbacks registered by event name and called by Broadcast with that name.
using System;
using System.Collections.Generic;

/// <summary>
/// AddListener and RemoveListener overloads of every arity all go through Add and Remove, which
/// keep one ordered list of delegates per event name in listeners_, whatever their signature.
/// Broadcast overloads iterate a snapshot of that list and invoke only the entries whose delegate
/// type matches the call's arity and type arguments exactly.
/// </summary>
public class EventNotificationCenter
{
	public delegate void Callback();
	public delegate void Callback<T>(T arg1);
	public delegate void Callback<T, U>(T arg1, U arg2);
	public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

	private static EventNotificationCenter instance_;

	/// <summary>
	/// Add does not check for duplicates, so a handler registered twice is called twice per
	/// Broadcast.
	/// </summary>
	private readonly Dictionary<string, List<Delegate>> listeners_ = new Dictionary<string, List<Delegate>>();

	public static EventNotificationCenter GetInstance()
	{
		if (instance_ == null) instance_ = new EventNotificationCenter();
		return instance_;
	}

	public void AddListener(string eventName, Callback handler) { Add(eventName, handler); }
	public void AddListener<T>(string eventName, Callback<T> handler) { Add(eventName, handler); }
	public void AddListener<T, U>(string eventName, Callback<T, U> handler) { Add(eventName, handler); }
	public void AddListener<T, U, V>(string eventName, Callback<T, U, V> handler) { Add(eventName, handler); }

	public void RemoveListener(string eventName, Callback handler) { Remove(eventName, handler); }
	public void RemoveListener<T>(string eventName, Callback<T> handler) { Remove(eventName, handler); }
	public void RemoveListener<T, U>(string eventName, Callback<T, U> handler) { Remove(eventName, handler); }
	public void RemoveListener<T, U, V>(string eventName, Callback<T, U, V> handler) { Remove(eventName, handler); }

	// Listeners of another signature under the same name are not called.
	public void Broadcast(string eventName)
	{
		foreach (Delegate d in Handlers(eventName)) { Callback c = d as Callback; if (c != null) c(); }
	}

	public void Broadcast<T>(string eventName, T arg1)
	{
		// The Callback delegates declare no variance, so the type arguments must match exactly: a
		// listener added as Callback<object> is skipped by Broadcast<string>.
		foreach (Delegate d in Handlers(eventName)) { Callback<T> c = d as Callback<T>; if (c != null) c(arg1); }
	}

	public void Broadcast<T, U>(string eventName, T arg1, U arg2)
	{
		foreach (Delegate d in Handlers(eventName)) { Callback<T, U> c = d as Callback<T, U>; if (c != null) c(arg1, arg2); }
	}

	public void Broadcast<T, U, V>(string eventName, T arg1, U arg2, V arg3)
	{
		foreach (Delegate d in Handlers(eventName)) { Callback<T, U, V> c = d as Callback<T, U, V>; if (c != null) c(arg1, arg2, arg3); }
	}

	private void Add(string eventName, Delegate handler)
	{
		// A null name or handler is ignored without an exception.
		if (eventName == null || handler == null) return;
		List<Delegate> list;
		if (!listeners_.TryGetValue(eventName, out list))
		{
			list = new List<Delegate>();
			listeners_[eventName] = list;
		}
		list.Add(handler);
	}

	private void Remove(string eventName, Delegate handler)
	{
		if (eventName == null || handler == null) return;
		List<Delegate> list;
		if (!listeners_.TryGetValue(eventName, out list)) return;
		// LastIndexOf removes only the newest matching registration; a handler added twice needs
		// two RemoveListener calls.
		int i = list.LastIndexOf(handler);
		if (i >= 0) list.RemoveAt(i);
		// Dropping the emptied list keeps listeners_ from holding names that no longer have
		// listeners.
		if (list.Count == 0) listeners_.Remove(eventName);
	}

	// A copy of the handlers at call time, so a handler may add or remove listeners.
	private Delegate[] Handlers(string eventName)
	{
		List<Delegate> list;
		// Checking for null first avoids the exception Dictionary throws on a null key and yields
		// an empty array instead.
		if (eventName == null || !listeners_.TryGetValue(eventName, out list)) return new Delegate[0];
		return list.ToArray();
	}
}
