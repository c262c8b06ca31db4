// Stand-in for the game engine (UnityEngine): log messages to the console (and to Application.RegisterLogCallback).
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	/// <summary>Log goes to standard output, warnings and errors to standard error.</summary>
	public sealed class Debug
	{
		static readonly object s_Lock = new object();

		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// Every context overload drops its Object argument, and Unity uses that argument to
		/// highlight the object when the console entry is selected; this stub never does.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }

		/// <summary>True: the host runs as a development build, so the game's own test buttons show.</summary>
		public static bool isDebugBuild { get { return true; } }

		/// <summary>Draws nothing (no renderer).</summary>
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

		static void Write(LogType type, object message)
		{
			string text;
			string stack = "";
			Exception e = message as Exception;
			if (e != null)
			{
				text = e.GetType().Name + ": " + e.Message;
				stack = e.StackTrace ?? "";
			}
			else
			{
				text = message != null ? message.ToString() : "Null";
				if (type == LogType.Error) stack = new System.Diagnostics.StackTrace(2, false).ToString();
			}
			lock (s_Lock)
			{
				if (type == LogType.Log) Console.Out.WriteLine(text);
				else if (type == LogType.Warning) Console.Error.WriteLine("Warning: " + text);
				else if (type == LogType.Exception) Console.Error.WriteLine(text + Environment.NewLine + stack);
				else Console.Error.WriteLine("Error: " + text);
			}
			Application.LogCallback callback = Application.s_LogCallback;
			if (callback != null)
			{
				try { callback(text, stack, type); }
				catch (Exception) { }
			}
		}
	}
}
