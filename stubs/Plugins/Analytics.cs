// Stand-in for the analytics plug-in (Analytics and its hit tracker Analytics.gua): it keeps what is tracked and sends nothing.
using System.Collections.Generic;
using UnityEngine;

public class Analytics : MonoBehaviour
{
	public static string trackingID;
	public static string appName;
	public static string appVersion;

	public static Analytics Instance;
	public static Tracker gua;

	void Awake()
	{
		Instance = this;
		gua = new Tracker();
	}

	/// <summary>
	/// Keeps each hit as one line of text, in the order they were tracked; none leaves this process.
	/// </summary>
	public class Tracker
	{
		public readonly List<string> hits = new List<string>();

		public void sendAppScreenHit(string screenName)
		{
			hits.Add("screen " + screenName);
		}

		public void sendEventHit(string category, string action, string label, int value)
		{
			hits.Add("event " + category + " " + action + " " + label + " " + value);
		}

		public void sendExceptionHit(string description, bool fatal)
		{
			hits.Add("exception " + description + " " + fatal);
		}

		public void sendUserTimingHit(string category, string variable, int time, string label)
		{
			hits.Add("timing " + category + " " + variable + " " + time + " " + label);
		}
	}
}
