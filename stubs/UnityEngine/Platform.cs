// Stand-in for the game engine (UnityEngine): screen, cursor, quality, system, profiler, network player, touch keyboard and terrain, kept as plain values.
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }

		public override string ToString()
		{
			return width + " x " + height;
		}
	}

	/// <summary>The screen: 1024x768 unless the host or SetResolution says otherwise.</summary>
	public sealed class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
		public static bool fullScreen { get; set; }

		public static Resolution currentResolution
		{
			get
			{
				Resolution r = new Resolution();
				r.width = width;
				r.height = height;
				return r;
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public class Cursor
	{
		public static bool visible { get; set; } = true;
	}

	public sealed class QualitySettings
	{
		static int sLevel = 3;

		public static int vSyncCount { get; set; } = 1;

		public static int GetQualityLevel()
		{
			return sLevel;
		}

		/// <summary>Levels run from 0 (fastest) to 5 (fantastic).</summary>
		public static void SetQualityLevel(int index)
		{
			sLevel = Math.Clamp(index, 0, 5);
		}
	}

	/// <summary>System values, from the .NET runtime where it knows them.</summary>
	public sealed class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.VersionString; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string graphicsDeviceName { get { return "None"; } }
		public static int graphicsMemorySize { get { return 0; } }
		public static int graphicsShaderLevel { get { return 0; } }
		public static int graphicsPixelFillrate { get { return -1; } }
	}

	public sealed class Profiler
	{
		public static bool enabled { get; set; }
		public static string logFile { get; set; }

		public static uint usedHeapSize { get { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); } }

		/// <summary>Textures count their pixels at four bytes; other objects have no native memory here.</summary>
		public static int GetRuntimeMemorySize(Object o)
		{
			Texture t = o as Texture;
			return t != null ? t.width * t.height * 4 : 0;
		}
	}

	public struct NetworkPlayer
	{
		/// <summary>This machine's first IPv4 address that is up and not loopback, else 127.0.0.1.</summary>
		public string ipAddress
		{
			get
			{
				try
				{
					foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
					{
						if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
							continue;
						foreach (UnicastIPAddressInformation address in nic.GetIPProperties().UnicastAddresses)
							if (address.Address.AddressFamily == AddressFamily.InterNetwork)
								return address.Address.ToString();
					}
				}
				catch (NetworkInformationException)
				{
				}
				return "127.0.0.1";
			}
		}
	}

	public sealed class Network
	{
		public static NetworkPlayer player { get { return new NetworkPlayer(); } }
	}

	public enum TouchScreenKeyboardType
	{
		Default,
		ASCIICapable,
		NumbersAndPunctuation,
		URL,
		NumberPad,
		PhonePad,
		NamePhonePad,
		EmailAddress
	}

	/// <summary>There is no on-screen keyboard here: one opened holds its text until the caller sets done.</summary>
	public sealed class TouchScreenKeyboard
	{
		public string text { get; set; }
		public bool done { get; set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			return Open(text, keyboardType, true, false, false);
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
		{
			TouchScreenKeyboard keyboard = new TouchScreenKeyboard();
			keyboard.text = text;
			return keyboard;
		}
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}

	/// <summary>A flat terrain with a single splat layer: no heightmap or splatmap data is loaded here.</summary>
	public sealed class TerrainData : Object
	{
		/// <summary>World size of the terrain (x width, y height range, z length).</summary>
		public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);
		public int alphamapWidth { get; set; } = 512;
		public int alphamapHeight { get; set; } = 512;

		/// <summary>The splat weights of a block: the one layer everywhere.</summary>
		public float[,,] GetAlphamaps(int x, int y, int width, int height)
		{
			float[,,] result = new float[height, width, 1];
			for (int j = 0; j < height; j++)
				for (int i = 0; i < width; i++)
					result[j, i, 0] = 1f;
			return result;
		}

		public float GetInterpolatedHeight(float x, float y)
		{
			return 0f;
		}

		public Vector3 GetInterpolatedNormal(float x, float y)
		{
			return new Vector3(0f, 1f, 0f);
		}
	}

	public sealed class Terrain : Behaviour
	{
		/// <summary>Null unless the host (or a scene) sets it.</summary>
		public static Terrain activeTerrain { get; set; }

		public TerrainData terrainData { get; set; }

		/// <summary>Height of the terrain surface above its own position: the terrain is flat.</summary>
		public float SampleHeight(Vector3 worldPosition)
		{
			return 0f;
		}
	}
}
