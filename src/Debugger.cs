using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's log: every message goes to the engine's console; while isEnabled it is also kept in
/// list for the in-game DebuggerWindow.
/// </summary>
public class Debugger
{
	public enum LogLevel
	{
		None,
		Error,
		Warning,
		All
	}

	public struct Entry
	{
		public string text;
		public Color color;
	}

	public static Debugger Instance = new Debugger();

	public bool isEnabled;

	public bool skipIntro;

	public List<Entry> list = new List<Entry>();

	private void Add(string text, Color color)
	{
		if (!isEnabled) return;
		Entry entry;
		entry.text = text;
		entry.color = color;
		list.Add(entry);
	}

	public static void Log(string message)
	{
		Log(message, Color.white);
	}

	public static void Log(string message, Color color)
	{
		Debug.Log(message);
		Instance.Add(message, color);
	}

	public static void LogComment(string message)
	{
		LogComment(message, Color.grey);
	}

	public static void LogComment(string message, Color color)
	{
		Debug.Log(message);
		Instance.Add(message, color);
	}

	public static void LogWarning(string message)
	{
		Debug.LogWarning(message);
		Instance.Add(message, Color.yellow);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
		Instance.Add(message, Color.red);
	}

	public static void LogWarning(object[] message)
	{
		LogWarning(string.Concat(message));
	}

	public static void LogError(object[] message)
	{
		LogError(string.Concat(message));
	}

	/// <summary>
	/// Messages for level designers about how a scene's scripts are set up.
	/// </summary>
	public static void LogForLD(string message)
	{
		Debug.LogWarning("LD: " + message);
		Instance.Add("LD: " + message, Color.cyan);
	}
}
