// Stand-in for the game engine (UnityEngine): WWW downloads over file:// and loopback http:// only, WWWForm, AssetBundle and Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Fetches a URL in the background: file:// reads the file; http:// and https:// go to loopback
	/// hosts (127.0.0.1, localhost) only, any other host gets the error "unreachable". Yield it
	/// from a coroutine, or poll isDone.
	/// </summary>
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_Http = new HttpClient();

		readonly string m_Url;
		volatile bool m_Done;
		string m_Error;
		byte[] m_Bytes = new byte[0];
		AssetBundle m_AssetBundle;
		Texture2D m_Texture;

		public WWW(string url) : this(url, null, null) { }

		/// <summary>POSTs the form's data.</summary>
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			Task.Run(() => Fetch(postData, headers));
		}

		void Fetch(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				Uri uri;
				if (!Uri.TryCreate(m_Url, UriKind.Absolute, out uri))
				{
					m_Error = "<url> malformed";
				}
				else if (uri.IsFile)
				{
					string path = uri.LocalPath;
					if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
					// Missing art: a bundle not on disk downloads blank, as Resources gives one.
					else if (!path.EndsWith(".unity3d", StringComparison.OrdinalIgnoreCase)) m_Error = "Couldn't open file " + path;
				}
				else if (uri.Scheme == "http" || uri.Scheme == "https")
				{
					if (!uri.IsLoopback)
					{
						m_Error = "unreachable";
					}
					else
					{
						HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
						if (postData != null)
						{
							request.Content = new ByteArrayContent(postData);
						}
						if (headers != null)
						{
							foreach (KeyValuePair<string, string> h in headers)
							{
								if (request.Content != null && h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
								{
									request.Content.Headers.Remove("Content-Type");
									request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
								}
								else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
							}
						}
						HttpResponseMessage response = s_Http.SendAsync(request).GetAwaiter().GetResult();
						m_Bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
						if ((int)response.StatusCode >= 400) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				else
				{
					m_Error = "unsupported URL";
				}
			}
			catch (Exception e)
			{
				m_Error = (e.InnerException ?? e).Message;
			}
			finally
			{
				m_Done = true;
			}
		}

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : 0f; } }
		/// <summary>Null when the download went well.</summary>
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }

		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		/// <summary>A blank texture of the downloaded image's size.</summary>
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null && m_Done)
				{
					m_Texture = Resources.NewBlankTexture(Path.GetFileNameWithoutExtension(m_Url));
					m_Texture.LoadImage(m_Bytes);
				}
				return m_Texture;
			}
		}

		/// <summary>A bundle over the downloaded bytes; null while loading or after an error.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (m_AssetBundle == null && m_Done && m_Error == null) m_AssetBundle = new AssetBundle(m_Url, m_Bytes);
				return m_AssetBundle;
			}
		}

		/// <summary>A clip of the downloaded sound (it plays nothing here).</summary>
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
		{
			AudioClip clip = new AudioClip();
			clip.name = Path.GetFileNameWithoutExtension(m_Url);
			return clip;
		}

		public void Dispose() { }

		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }

		/// <summary>No cache here: downloads.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
	}

	/// <summary>Form fields, sent as application/x-www-form-urlencoded.</summary>
	public sealed class WWWForm
	{
		readonly StringBuilder m_Data = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (m_Data.Length > 0) m_Data.Append('&');
			m_Data.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value ?? ""));
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data { get { return Encoding.UTF8.GetBytes(m_Data.ToString()); } }
	}

	/// <summary>A downloaded bundle: holds its bytes; the stand-in reads no engine assets out of it.</summary>
	public sealed class AssetBundle : Object
	{
		readonly byte[] m_Bytes;

		internal AssetBundle(string url, byte[] bytes)
		{
			name = url;
			m_Bytes = bytes;
		}

		public Object mainAsset { get { return null; } }

		public Object[] LoadAllAssets(Type type) { return (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), 0); }

		public void Unload(bool unloadAllLoadedObjects) { MarkDestroyed(); }
	}

	public sealed class Caching
	{
		/// <summary>The shared cache's licence check: refused here.</summary>
		public static bool Authorize(string name, string domain, long size, string signature) { return false; }
	}
}
