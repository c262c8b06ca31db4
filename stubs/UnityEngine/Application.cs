// Stand-in for the game engine (UnityEngine): the application (scene loading through PlayerLoop.SceneBuilder, quit, paths, platform).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	/// <summary>
	/// A standalone desktop player. Scene loads are done by the player loop at the start of the next
	/// frame: every root object not marked DontDestroyOnLoad is destroyed (unless additive), then
	/// PlayerLoop.SceneBuilder builds the scene.
	/// </summary>
	public sealed class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback s_LogCallback;
		static string s_PersistentDataPath;

		public static string loadedLevelName { get; private set; } = "";
		public static int loadedLevel { get; private set; }
		public static bool isLoadingLevel { get; internal set; }

		internal static void SetLoadedLevel(string name, int index)
		{
			loadedLevelName = name;
			loadedLevel = index;
		}

		internal static void ResetLevel()
		{
			loadedLevelName = "";
			loadedLevel = 0;
			isLoadingLevel = false;
		}

		static string LevelName(int index)
		{
			if (index >= 0 && index < PlayerLoop.LevelNames.Count) return PlayerLoop.LevelNames[index];
			Debug.LogError("Level " + index + " couldn't be loaded because it is not in the build settings.");
			return null;
		}

		public static void LoadLevel(string name) { PlayerLoop.RequestLoad(name, false, null); }
		public static void LoadLevel(int index) { string n = LevelName(index); if (n != null) LoadLevel(n); }

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			PlayerLoop.RequestLoad(levelName, false, op);
			return op;
		}
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(LevelName(index)); }

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			PlayerLoop.RequestLoad(levelName, true, op);
			return op;
		}
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return LoadLevelAdditiveAsync(LevelName(index)); }

		/// <summary>True for a scene in PlayerLoop.LevelNames (any name while that list is empty).</summary>
		public static bool CanStreamedLevelBeLoaded(string levelName)
		{
			return PlayerLoop.LevelNames.Count == 0 ? !string.IsNullOrEmpty(levelName) : PlayerLoop.LevelNames.Contains(levelName);
		}
		public static bool CanStreamedLevelBeLoaded(int levelIndex) { return levelIndex >= 0 && levelIndex < PlayerLoop.LevelNames.Count; }

		/// <summary>Quits at the end of the frame, after OnApplicationQuit, unless CancelQuit is called there.</summary>
		public static void Quit() { PlayerLoop.RequestQuit(); }
		public static void CancelQuit() { PlayerLoop.CancelQuit(); }

		public static RuntimePlatform platform
		{
			get
			{
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
				if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get { return false; } }
		public static string unityVersion { get { return "4.6.0f1"; } }
		/// <summary>The web page's src value: none outside a web player.</summary>
		public static string srcValue { get { return ""; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

		/// <summary>The Assets folder under Resources.RootPath.</summary>
		public static string dataPath { get { return Path.Combine(Resources.RootPath, "Assets").Replace('\\', '/'); } }

		/// <summary>A writable folder (settable by the host; default: engine-standin/persistent in the temp folder).</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "engine-standin", "persistent").Replace('\\', '/');
				}
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
			set { s_PersistentDataPath = value; }
		}

		/// <summary>Only one callback at a time, as in the engine; null removes it.</summary>
		public static void RegisterLogCallback(LogCallback handler) { s_LogCallback = handler; }

		/// <summary>No web page hosts the player: logs the call.</summary>
		public static void ExternalCall(string functionName, params object[] args)
		{
			Debug.Log("Application.ExternalCall " + functionName + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => a == null ? "null" : a.ToString())) + ")");
		}
		public static void ExternalEval(string script) { Debug.Log("Application.ExternalEval " + script); }
		/// <summary>Logs the URL; opens nothing.</summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
		/// <summary>No renderer: logs the request and writes no file.</summary>
		public static void CaptureScreenshot(string filename) { Debug.Log("Application.CaptureScreenshot " + filename + " (no renderer)"); }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }
		public static void LoadScene(int sceneBuildIndex) { Application.LoadLevel(sceneBuildIndex); }
	}
}
