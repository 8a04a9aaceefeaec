// Part of the Unity engine stand-in: UnityEngine.Shader (a named shader object; compiles nothing).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();
		static readonly HashSet<string> s_GlobalKeywords = new HashSet<string>();
		static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();

		int m_RenderQueue = -1;

		public Shader() { }

		// Find returns the one shader object of that name (made on first request).
		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader s;
			if (!s_Shaders.TryGetValue(name, out s) || s == null)
			{
				s = new Shader();
				s.name = name;
				s_Shaders[name] = s;
			}
			return s;
		}

		// The queue the shader's tags would give: a name that says it blends (transparent, alpha,
		// additive, particles, UI) is Transparent (3000), others Geometry (2000); a loader may set it.
		public int renderQueue
		{
			get
			{
				if (m_RenderQueue >= 0) return m_RenderQueue;
				string n = (name ?? "").ToLowerInvariant();
				if (n.Contains("transparent") || n.Contains("alpha") || n.Contains("additive") || n.Contains("particle") || n.StartsWith("ui/") || n.Contains("blend"))
					return 3000;
				return 2000;
			}
			set { m_RenderQueue = value; }
		}
		/// <summary>
		/// Always true here; Unity gives false when the shader cannot run on the current graphics
		/// hardware.
		/// </summary>
		public bool isSupported { get { return true; } }
		public int maximumLOD { get; set; }
		public static int globalMaximumLOD { get; set; }

		public static int PropertyToID(string name)
		{
			int id;
			if (!s_PropertyIds.TryGetValue(name, out id))
			{
				id = s_PropertyIds.Count + 1;
				s_PropertyIds[name] = id;
			}
			return id;
		}

		public static void EnableKeyword(string keyword) { s_GlobalKeywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { s_GlobalKeywords.Remove(keyword); }
		public static bool IsKeywordEnabled(string keyword) { return s_GlobalKeywords.Contains(keyword); }

		public static void SetGlobalColor(string name, Color value) { s_Globals[name] = value; }
		public static void SetGlobalFloat(string name, float value) { s_Globals[name] = value; }
		public static void SetGlobalVector(string name, Vector4 value) { s_Globals[name] = value; }
		public static void SetGlobalTexture(string name, Texture value) { s_Globals[name] = value; }
		public static void SetGlobalMatrix(string name, Matrix4x4 value) { s_Globals[name] = value; }
		public static Color GetGlobalColor(string name) { object o; return s_Globals.TryGetValue(name, out o) && o is Color ? (Color)o : new Color(); }
		public static float GetGlobalFloat(string name) { object o; return s_Globals.TryGetValue(name, out o) && o is float ? (float)o : 0f; }
		public static Vector4 GetGlobalVector(string name) { object o; return s_Globals.TryGetValue(name, out o) && o is Vector4 ? (Vector4)o : new Vector4(); }
		public static Texture GetGlobalTexture(string name) { object o; return s_Globals.TryGetValue(name, out o) ? o as Texture : null; }
	}
}
