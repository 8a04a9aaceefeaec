// Part of the Unity engine stand-in: the asset store (files under the repository's Assets/ folder turned into TextAsset, views, textures ...).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	// Assets are files under Root: the folder named by the environment variable UNITY_ASSETS, else
	// the first "Assets" folder found walking up from the working directory (then from the
	// program's folder). A path is relative to Root with '/' separators; the extension may be
	// left out. What a file becomes depends on the type asked for and its extension:
	//   .view                 -> a GameObject template (see ViewLoader), or a component of its root
	//   .txt .xml .json .bytes .csv .tsv ... -> TextAsset
	//   .png .jpg .tga ...    -> Texture2D (or Sprite when a Sprite is asked for)
	//   .wav .mp3 .ogg        -> AudioClip (.wav: length from its header);  .anim .fbx -> AnimationClip (.anim: text, see ReadAnimText);  .mat -> Material (text: "shader: <name>");  .shader -> Shader
	// any other engine asset type asked for is created empty and named after the file.
	// Each file is loaded once per type (the same object comes back), like Unity's assets.
	public static class AssetStore
	{
		static string s_Root;
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.Ordinal);

		static readonly string[] s_TextExt = { ".txt", ".xml", ".json", ".bytes", ".csv", ".tsv", ".html", ".htm", ".yaml", ".fnt" };
		static readonly string[] s_ImageExt = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif", ".tif", ".exr" };
		static readonly string[] s_AudioExt = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };

		public static string Root
		{
			get { return s_Root ?? (s_Root = FindRoot()); }
			set { s_Root = value; s_Cache.Clear(); }
		}

		static string FindRoot()
		{
			string env = Environment.GetEnvironmentVariable("UNITY_ASSETS");
			if (!string.IsNullOrEmpty(env)) return Path.GetFullPath(env);
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string candidate = Path.Combine(d.FullName, "Assets");
					if (Directory.Exists(candidate)) return candidate;
				}
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		}

		// Loads the asset at path (relative to Root) as type (null = by extension). null when missing.
		public static Object Load(string path, Type type)
		{
			string file = Resolve(path, type);
			if (file == null) return null;
			return LoadFile(file, type ?? typeof(Object));
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		// Full file name for an asset path; without an extension, the file "name.*" that fits the type.
		internal static string Resolve(string path, Type type)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string full = Path.Combine(Root, path.Replace('\\', '/').TrimStart('/'));
			if (File.Exists(full)) return full;
			string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			string best = null;
			int bestScore = -1;
			foreach (string f in Directory.GetFiles(dir, name + ".*"))
			{
				if (!string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.Ordinal)) continue;
				int score = Fits(Path.GetExtension(f).ToLowerInvariant(), type) ? 1 : 0;
				if (score > bestScore || score == bestScore && string.CompareOrdinal(f, best) < 0) { best = f; bestScore = score; }
			}
			if (best != null) return best;
			// As in Unity (Resources.Load("UI/dynamicslot") finds "DynamicSlot"), names match ignoring case when no exact one does.
			foreach (string f in Directory.GetFiles(dir))
			{
				if (!string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) continue;
				int score = Fits(Path.GetExtension(f).ToLowerInvariant(), type) ? 1 : 0;
				if (score > bestScore || score == bestScore && string.CompareOrdinal(f, best) < 0) { best = f; bestScore = score; }
			}
			return best;
		}

		static bool Fits(string ext, Type type)
		{
			if (type == null || type == typeof(Object)) return true;
			if (ext == ".view") return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			if (type == typeof(TextAsset)) return Array.IndexOf(s_TextExt, ext) >= 0;
			if (Array.IndexOf(s_ImageExt, ext) >= 0) return type.Name.StartsWith("Texture") || type.Name == "Sprite";
			if (Array.IndexOf(s_AudioExt, ext) >= 0) return type.Name == "AudioClip";
			return false;
		}

		internal static Object LoadFile(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			string name = Path.GetFileNameWithoutExtension(file);
			if (ext == ".view")
			{
				GameObject root = Cached(file + "|view", () => ViewLoader.ParseFile(file)) as GameObject;
				if ((object)root == null) return null;
				if (typeof(Component).IsAssignableFrom(type)) return root.GetComponent(type);
				return type.IsAssignableFrom(typeof(GameObject)) ? root : null;
			}
			Type make = type;
			if (make == typeof(Object) || make.IsAbstract)
			{
				string byExt = Array.IndexOf(s_ImageExt, ext) >= 0 ? (type == typeof(Sprite) ? "UnityEngine.Sprite" : "UnityEngine.Texture2D")
					: Array.IndexOf(s_AudioExt, ext) >= 0 ? "UnityEngine.AudioClip"
					: ext == ".anim" || ext == ".fbx" ? "UnityEngine.AnimationClip"
					: ext == ".mat" ? "UnityEngine.Material"
					: ext == ".shader" ? "UnityEngine.Shader"
					: "UnityEngine.TextAsset";
				make = typeof(Object).Assembly.GetType(byExt) ?? typeof(TextAsset);
				if (!type.IsAssignableFrom(make)) return null;
			}
			if (make == typeof(GameObject) || typeof(Component).IsAssignableFrom(make)) return null;
			Type made = make;
			return Cached(file + "|" + made.FullName, () =>
			{
				Object o;
				if (made == typeof(TextAsset)) o = new TextAsset(File.ReadAllBytes(file));
				else if (made == typeof(Texture2D) || made == typeof(Sprite))
				{
					Texture2D tex = new Texture2D(2, 2);
					tex.LoadImage(File.ReadAllBytes(file));
					tex.m_Name = name;
					o = made == typeof(Sprite) ? (Object)Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
				}
				else
				{
					try { o = (Object)Activator.CreateInstance(made, true); }
					catch (MissingMethodException)
					{
						Debug.LogError("Asset type " + made.FullName + " has no parameterless constructor (" + file + ")");
						return null;
					}
					if (o is AudioClip && ext == ".wav") ((AudioClip)o).ReadWaveHeader(File.ReadAllBytes(file));
					else if (o is AnimationClip && ext == ".anim") ReadAnimText((AnimationClip)o, File.ReadAllLines(file));
					else if (o is Material) ReadMatText((Material)o, File.ReadAllLines(file));
				}
				o.m_Name = name;
				return o;
			});
		}

		// A .anim file: "length: 0.8" (seconds) and "wrapMode: Once|Loop|ClampForever|PingPong|Default",
		// one per line; other lines are ignored (an empty file: length 0, Default).
		static void ReadAnimText(AnimationClip clip, string[] lines)
		{
			foreach (string line in lines)
			{
				int colon = line.IndexOf(':');
				if (colon < 0) continue;
				string key = line.Substring(0, colon).Trim(), value = line.Substring(colon + 1).Trim();
				float length;
				WrapMode mode;
				if (key == "length" && float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out length)) clip.length = length;
				else if (key == "wrapMode" && Enum.TryParse(value, true, out mode)) clip.wrapMode = mode;
			}
		}

		// A .mat file: "shader: <name>" (Shader.Find); an empty file: no shader.
		static void ReadMatText(Material mat, string[] lines)
		{
			foreach (string line in lines)
				if (line.StartsWith("shader:")) mat.shader = Shader.Find(line.Substring(7).Trim());
		}

		static Object Cached(string key, Func<Object> make)
		{
			Object o;
			if (s_Cache.TryGetValue(key, out o) && Object.IsAlive(o)) return o;
			o = make();
			if ((object)o != null) s_Cache[key] = o;
			return o;
		}

		// Forgets loaded assets (AssetBundle.Unload(true) destroys them).
		internal static void Forget(Object asset)
		{
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, Object> kv in s_Cache) if ((object)kv.Value == asset) keys.Add(kv.Key);
			foreach (string k in keys) s_Cache.Remove(k);
		}
	}

	public class TextAsset : Object
	{
		internal byte[] m_Bytes;

		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public string text { get { return WWW.DecodeText(m_Bytes); } }
		public byte[] bytes { get { return m_Bytes; } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		// Reads Assets/Resources/<path>.*
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance) { return AssetStore.Load("Resources/" + path, systemTypeInstance); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static AsyncOperation UnloadUnusedAssets() { return AsyncOperation.Done(); }
		public static void UnloadAsset(Object assetToUnload) { }
	}
}
