using System;
using System.Collections.Generic;

/// <summary>
/// Events by name: UI scripts and code register GameEvents under their eventName, and
/// TriggerEvent fires every one registered under a name with the given parameter.
/// </summary>
public class EventReceiver
{
	private static Dictionary<string, List<GameEvents>> sEvents = new Dictionary<string, List<GameEvents>>();

	public static void RegisterEvent(GameEvents e)
	{
		if (e == null || e.eventName == null) return;

		List<GameEvents> list;
		if (!sEvents.TryGetValue(e.eventName, out list))
		{
			list = new List<GameEvents>();
			sEvents[e.eventName] = list;
		}
		if (!list.Contains(e)) list.Add(e);
	}

	public static void UnregisterEvent(GameEvents e)
	{
		if (e == null || e.eventName == null) return;

		List<GameEvents> list;
		if (sEvents.TryGetValue(e.eventName, out list))
		{
			list.Remove(e);
			if (list.Count == 0) sEvents.Remove(e.eventName);
		}
	}

	/// <summary>
	/// Fires a copy of the list, so an event may register or unregister events while it runs.
	/// </summary>
	public static void TriggerEvent(string eventName, object param = null)
	{
		List<GameEvents> list;
		if (eventName == null || !sEvents.TryGetValue(eventName, out list)) return;

		foreach (GameEvents e in list.ToArray())
		{
			e.FireEvent(param);
		}
	}

	/// <summary>
	/// Whether an event of the given type (or a type derived from it) is registered under the name.
	/// </summary>
	public static bool HasRegisteredEvent(string eventName, Type type)
	{
		foreach (GameEvents e in GetRegisteredEventList(eventName))
		{
			if (type.IsInstanceOfType(e)) return true;
		}
		return false;
	}

	public static List<GameEvents> GetRegisteredEventList(string eventName)
	{
		List<GameEvents> list;
		if (eventName != null && sEvents.TryGetValue(eventName, out list)) return new List<GameEvents>(list);
		return new List<GameEvents>();
	}

	public static void CleanUp()
	{
		sEvents.Clear();
	}
}
