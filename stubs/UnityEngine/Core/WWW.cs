// Part of the Unity engine stand-in: UnityEngine.WWW (HTTP GET through HttpClient, which honours http_proxy; file:// URLs) and AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		// HttpClient's default proxy follows the http_proxy / https_proxy / no_proxy settings.
		static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

		readonly string m_Url;
		volatile bool m_Done;
		volatile float m_Progress;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		// LoadFromCacheOrDownload: the download is an asset bundle (checked against crc when not 0).
		bool m_IsBundle;
		uint m_Crc;
		AssetBundle m_Bundle;
		Texture2D m_Texture;

		public WWW(string url) : this(url, false, 0) { }
		WWW(string url, bool isBundle, uint crc)
		{
			m_Url = url;
			m_IsBundle = isBundle;
			m_Crc = crc;
			Task.Run(Download);
		}

		// version is ignored: there is no cache, every call downloads.
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url, true, crc); }

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Progress; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
		public string text { get { return m_Done ? DecodeText(m_Bytes) : ""; } }
		public override bool keepWaiting { get { return !m_Done; } }

		public Texture2D texture
		{
			get
			{
				if (!m_Done) return null;
				if ((object)m_Texture == null)
				{
					m_Texture = new Texture2D(2, 2);
					m_Texture.LoadImage(m_Bytes);
					m_Texture.name = Path.GetFileNameWithoutExtension(BundleName(m_Url));
				}
				return m_Texture;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (!m_Done || !m_IsBundle || m_Error != null) return null;
				if ((object)m_Bundle == null) m_Bundle = AssetBundle.FromListing(DecodeText(m_Bytes), BundleName(m_Url));
				return m_Bundle;
			}
		}

		public void Dispose() { }

		async Task Download()
		{
			try
			{
				if (m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
					m_Bytes = File.ReadAllBytes(new Uri(m_Url).LocalPath);
				else
				{
					using (HttpResponseMessage resp = await s_Http.GetAsync(m_Url, HttpCompletionOption.ResponseHeadersRead))
					{
						long? length = resp.Content.Headers.ContentLength;
						MemoryStream ms = new MemoryStream();
						using (Stream s = await resp.Content.ReadAsStreamAsync())
						{
							byte[] buf = new byte[81920];
							int n;
							while ((n = await s.ReadAsync(buf, 0, buf.Length)) > 0)
							{
								ms.Write(buf, 0, n);
								if (length > 0) m_Progress = Math.Min(0.99f, (float)ms.Length / length.Value);
							}
						}
						m_Bytes = ms.ToArray();
						if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
				if (m_Error == null && m_IsBundle && m_Crc != 0)
				{
					uint crc = Crc32(m_Bytes);
					if (crc != m_Crc) m_Error = "CRC Mismatch. Provided " + m_Crc + ", calculated " + crc + " from data. Will not load AssetBundle '" + m_Url + "'";
				}
			}
			catch (Exception e)
			{
				Exception inner = e is AggregateException && e.InnerException != null ? e.InnerException : e;
				m_Error = inner.Message;
			}
			m_Progress = 1f;
			m_Done = true;
		}

		static string BundleName(string url)
		{
			string path = url;
			int q = path.IndexOfAny(new[] { '?', '#' });
			if (q >= 0) path = path.Substring(0, q);
			return path.Substring(path.LastIndexOf('/') + 1);
		}

		// UTF-8, without a byte order mark.
		internal static string DecodeText(byte[] data)
		{
			if (data == null) return "";
			int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(data, skip, data.Length - skip);
		}

		// CRC-32 (IEEE 802.3, as zip) of a bundle file: what a pack list's crc must hold.
		public static uint Crc32(byte[] data)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in data)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return ~crc;
		}
	}

	// A bundle is a text listing of assets that stay in Assets/, one per line:
	//     <path under Assets/>            or      <name> TAB <path under Assets/>
	// ('#' starts a comment line). LoadAsset finds an entry by its name, its path, "assets/<path>",
	// its file name or its file name without extension, ignoring case.
	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, string> m_Entries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		readonly List<Object> m_Loaded = new List<Object>();

		AssetBundle() { }

		internal static AssetBundle FromListing(string listing, string name)
		{
			AssetBundle b = new AssetBundle();
			b.m_Name = name;
			foreach (string raw in listing.Split('\n'))
			{
				string line = raw.Trim('\r', ' ');
				if (line.Length == 0 || line[0] == '#') continue;
				int tab = line.IndexOf('\t');
				string path = (tab >= 0 ? line.Substring(tab + 1) : line).Trim().Replace('\\', '/');
				if (tab >= 0) b.Add(line.Substring(0, tab).Trim(), path);
				b.Add(path, path);
				b.Add("assets/" + path, path);
				b.Add(Path.GetFileName(path), path);
				b.Add(Path.GetFileNameWithoutExtension(path), path);
			}
			return b;
		}
		void Add(string key, string path) { if (!m_Entries.ContainsKey(key)) m_Entries[key] = path; }

		// Bundles built the Unity 5 way have no main asset.
		public Object mainAsset { get { return null; } }

		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public Object LoadAsset(string name, Type type)
		{
			string path;
			if (m_Destroyed || name == null || !m_Entries.TryGetValue(name, out path)) return null;
			Object o = AssetStore.Load(path, type);
			if ((object)o != null && !m_Loaded.Contains(o)) m_Loaded.Add(o);
			return o;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object o in m_Loaded)
				{
					AssetStore.Forget(o);
					Lifecycle.DestroyNow(o);
				}
			m_Loaded.Clear();
			m_Destroyed = true;
		}
	}
}
