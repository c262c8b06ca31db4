// Stand-in for the game engine (UnityEngine): Resources read from Assets/Resources on disk, TextAsset, and PlayerPrefs kept in a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>A text or binary file of the game's resources.</summary>
	public class TextAsset : Object
	{
		byte[] m_Bytes = new byte[0];

		public TextAsset() { }
		internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes ?? new byte[0]; }

		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
		public byte[] bytes { get { return m_Bytes; } }
		public override string ToString() { return text; }
	}

	/// <summary>
	/// Loads from RootPath/Assets/Resources/&lt;path&gt;.* (the path has no extension). Text files give a
	/// TextAsset; a texture asked for but not on disk (missing art) gives a blank Texture2D.
	/// </summary>
	public sealed class Resources
	{
		static string s_RootPath;
		static readonly string[] s_ImageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".bmp", ".psd", ".gif", ".tif", ".tiff", ".exr" };

		/// <summary>The folder that holds Assets/Resources. Default: the first such folder found upward from the current directory or from the program's directory.</summary>
		public static string RootPath
		{
			get
			{
				if (s_RootPath == null) s_RootPath = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory) ?? Directory.GetCurrentDirectory();
				return s_RootPath;
			}
			set { s_RootPath = value; }
		}

		static string FindRoot(string start)
		{
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			{
				if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources"))) return d.FullName;
			}
			return null;
		}

		static string ResourcesDir { get { return Path.Combine(RootPath, "Assets", "Resources"); } }

		/// <summary>The file for a resource path, or null. Names match without regard to case, as in the engine.</summary>
		internal static string FindFile(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string[] parts = path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			string dir = ResourcesDir;
			for (int i = 0; i < parts.Length - 1; i++)
			{
				if (!Directory.Exists(dir)) return null;
				string next = null;
				foreach (string d in Directory.GetDirectories(dir))
				{
					if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; break; }
				}
				if (next == null) return null;
				dir = next;
			}
			if (!Directory.Exists(dir)) return null;
			string file = parts[parts.Length - 1];
			string best = null;
			foreach (string f in Directory.GetFiles(dir))
			{
				if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
				if (string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase))
				{
					if (best == null || string.CompareOrdinal(f, best) < 0) best = f;
				}
			}
			return best;
		}

		static bool IsImage(string file) { return Array.IndexOf(s_ImageExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0; }

		static readonly Dictionary<string, GameObject> s_BlankPrefabs = new Dictionary<string, GameObject>();

		/// <summary>Set by the host: adds to a missing model the components its prefab carries.</summary>
		public static Action<GameObject> PrefabBuilder;

		// A missing model: one empty object a name, kept across scene loads as an asset is.
		static GameObject BlankPrefab(string name)
		{
			GameObject prefab;
			if (!s_BlankPrefabs.TryGetValue(name, out prefab) || prefab == null)
			{
				// A blank model: a root with one empty part under it, animated, skinned and with a
				// silent sound, as a model, a body or a sound bundle has.
				prefab = new GameObject(name);
				// An asset: its scripts do not run and it is not in the scene; its clones are.
				prefab.SetActiveSilently(false);
				prefab.m_Asset = true;
				GameObject part = new GameObject("Part");
				part.transform.parent = prefab.transform;
				part.AddComponent<Animation>();
				part.AddComponent<SkinnedMeshRenderer>();
				part.AddComponent<AudioSource>();
				Object.DontDestroyOnLoad(prefab);
				if (PrefabBuilder != null) PrefabBuilder(prefab);
				s_BlankPrefabs[name] = prefab;
			}
			return prefab;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = FindFile(path);
			string name = Path.GetFileName(path ?? "");
			bool wantsTexture = typeof(Texture).IsAssignableFrom(systemTypeInstance);
			if (file == null)
			{
				// Missing art: a blank texture, font, model or asset bundle.
				if (systemTypeInstance == typeof(Font)) return new Font { name = name };
				if (systemTypeInstance == typeof(GameObject)) return BlankPrefab(name);
				if (systemTypeInstance == typeof(AssetBundle)) return new AssetBundle(name, new byte[0]);
				return wantsTexture ? NewBlankTexture(name) : null;
			}
			if (IsImage(file))
			{
				if (!wantsTexture && systemTypeInstance != typeof(Object)) return null;
				Texture2D t = NewBlankTexture(name);
				t.LoadImage(File.ReadAllBytes(file));
				return t;
			}
			if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset))
			{
				return new TextAsset(name, File.ReadAllBytes(file));
			}
			return wantsTexture ? NewBlankTexture(name) : null;
		}

		/// <summary>Set by the host: the size of a missing picture where the code or a layout gives it one (else 2x2).</summary>
		public static Func<string, Vector2> BlankSize;

		/// <summary>A blank texture (missing art), 2x2 unless BlankSize gives the picture a size.</summary>
		internal static Texture2D NewBlankTexture(string name)
		{
			Vector2 size = BlankSize != null ? BlankSize(name) : new Vector2(2f, 2f);
			Texture2D t = new Texture2D((int)size.x, (int)size.y);
			t.name = name;
			return t;
		}

		/// <summary>Nothing is held back here: returns a finished operation.</summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}

		/// <summary>Every live object of the type, inactive scene objects too; the array is of that type.</summary>
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return Object.ToTypedArray(type, Object.FindAll(type, true));
		}
	}

	/// <summary>
	/// Preferences kept in a text file (FilePath; default PlayerPrefs.txt under
	/// Application.persistentDataPath), written on Save and when the application quits.
	/// </summary>
	public sealed class PlayerPrefs
	{
		static string s_FilePath;
		static Dictionary<string, object> s_Values;
		static readonly object s_Lock = new object();

		public static string FilePath
		{
			get { return s_FilePath ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
			set { lock (s_Lock) { s_FilePath = value; s_Values = null; } }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = new Dictionary<string, object>();
					string path = FilePath;
					if (File.Exists(path))
					{
						foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
						{
							string[] parts = line.Split('\t');
							if (parts.Length != 3) continue;
							string key = Unescape(parts[1]), value = Unescape(parts[2]);
							if (parts[0] == "i") s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
							else s_Values[key] = value;
						}
					}
				}
				return s_Values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}

		public static void SetString(string key, string value) { lock (s_Lock) Values[key] = value ?? ""; }
		public static void SetInt(string key, int value) { lock (s_Lock) Values[key] = value; }

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			lock (s_Lock) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		}
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			lock (s_Lock) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		}
		public static bool HasKey(string key) { lock (s_Lock) return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (s_Lock) Values.Remove(key); }

		public static void Save()
		{
			lock (s_Lock)
			{
				if (s_Values == null) return;
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, object> p in s_Values)
				{
					string type = p.Value is int ? "i" : "s";
					string value = Convert.ToString(p.Value, CultureInfo.InvariantCulture);
					sb.Append(type).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(value)).Append('\n');
				}
				string path = FilePath;
				string dir = Path.GetDirectoryName(path);
				if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
				File.WriteAllText(path, sb.ToString(), Encoding.UTF8);
			}
		}
	}
}
