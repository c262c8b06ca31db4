/*
 * Writes log text to the Unity console through Debug.Log.
 */
using UnityEngine;

public static class GsLog
{
	public static void AddLog(string text)
	{
		Debug.Log(text);
	}
}
