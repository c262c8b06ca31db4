using System;
using System.Collections.Generic;

/// <summary>
/// Named notifications carrying one argument of type T. Listeners are kept per argument type and
/// event name; Cleanup (on any T) drops every listener of every type.
/// </summary>
public class NotificationService<T>
{
	// One table for all argument types, held by NotificationService<object>
	private static Dictionary<Type, Dictionary<string, Delegate>> sListeners = new Dictionary<Type, Dictionary<string, Delegate>>();

	private static Dictionary<string, Delegate> listeners
	{
		get
		{
			Dictionary<string, Delegate> table;
			if (!NotificationService<object>.sListeners.TryGetValue(typeof(T), out table))
			{
				table = new Dictionary<string, Delegate>();
				NotificationService<object>.sListeners[typeof(T)] = table;
			}
			return table;
		}
	}

	public static void AddListener(string eventName, CallbackDelegate<T> handler)
	{
		Delegate current;
		listeners.TryGetValue(eventName, out current);
		listeners[eventName] = Delegate.Combine(current, handler);
	}

	public static void RemoveListener(string eventName, CallbackDelegate<T> handler)
	{
		Delegate current;
		if (listeners.TryGetValue(eventName, out current))
		{
			current = Delegate.Remove(current, handler);
			if (current == null)
				listeners.Remove(eventName);
			else
				listeners[eventName] = current;
		}
	}

	public static void Notify(string eventName)
	{
		Notify(eventName, default(T), NotificationMode.DONT_REQUIRE_LISTENER);
	}

	public static void Notify(string eventName, T arg)
	{
		Notify(eventName, arg, NotificationMode.DONT_REQUIRE_LISTENER);
	}

	/// <summary>
	/// Listeners added or removed by a listener take effect from the next notification.
	/// </summary>
	public static void Notify(string eventName, T arg, NotificationMode mode)
	{
		Delegate current;
		if (listeners.TryGetValue(eventName, out current))
		{
			((CallbackDelegate<T>)current)(arg);
		}
		else if (mode == NotificationMode.REQUIRE_LISTENER)
		{
			Debugger.LogWarning("Notification '" + eventName + "' has no listener");
		}
	}

	public static void Cleanup()
	{
		NotificationService<object>.sListeners.Clear();
	}
}
