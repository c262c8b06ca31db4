using UnityEngine;

/// <summary>
/// Log of the message classes.
/// </summary>
public static class GsLog
{
	public static void AddLog(string text)
	{
		Debug.Log(text);
	}
}
