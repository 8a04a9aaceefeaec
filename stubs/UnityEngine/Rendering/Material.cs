// Part of the Unity engine stand-in: UnityEngine.Material (shader and property values in dictionaries).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		[SerializeField] Shader m_Shader;
		[SerializeField] int m_CustomRenderQueue = -1;
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
		Dictionary<string, Matrix4x4> m_Matrices = new Dictionary<string, Matrix4x4>();
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> m_TextureOffsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> m_TextureScales = new Dictionary<string, Vector2>();
		HashSet<string> m_Keywords = new HashSet<string>();

		Material() { }

		public Material(Shader shader)
		{
			m_Shader = shader;
			name = "";
		}

		// A copy of the source's shader and properties (name included).
		public Material(Material source)
		{
			m_Shader = source.m_Shader;
			name = source.name;
			CopyAll(source);
		}

		[System.Obsolete("Creating materials from shader source string is no longer supported.")]
		public Material(string contents)
		{
			m_Shader = Shader.Find("Hidden/Internal");
		}

		void CopyAll(Material source)
		{
			m_CustomRenderQueue = source.m_CustomRenderQueue;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
			m_Matrices = new Dictionary<string, Matrix4x4>(source.m_Matrices);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_TextureOffsets = new Dictionary<string, Vector2>(source.m_TextureOffsets);
			m_TextureScales = new Dictionary<string, Vector2>(source.m_TextureScales);
			m_Keywords = new HashSet<string>(source.m_Keywords);
		}

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }

		// -1 means the shader's queue.
		public int renderQueue
		{
			// -1 falls back to the shader's queue as in Unity, but with no shader this stub gives
			// 2000 (Geometry).
			get { return m_CustomRenderQueue >= 0 ? m_CustomRenderQueue : (m_Shader != null ? m_Shader.renderQueue : 2000); }
			set { m_CustomRenderQueue = value; }
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public string[] shaderKeywords
		{
			get { return new List<string>(m_Keywords).ToArray(); }
			set { m_Keywords = new HashSet<string>(value ?? new string[0]); }
		}
		public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
		public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }

		// True when the material holds a value of that name.
		public bool HasProperty(string propertyName)
		{
			return m_Colors.ContainsKey(propertyName) || m_Floats.ContainsKey(propertyName) || m_Vectors.ContainsKey(propertyName)
				|| m_Matrices.ContainsKey(propertyName) || m_Textures.ContainsKey(propertyName);
		}

		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }
		public Color GetColor(string propertyName)
		{
			Color c;
			if (m_Colors.TryGetValue(propertyName, out c)) return c;
			Vector4 v;
			if (m_Vectors.TryGetValue(propertyName, out v)) return v;
			return new Color(0f, 0f, 0f, 0f);
		}
		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float f; return m_Floats.TryGetValue(propertyName, out f) ? f : 0f; }
		public void SetInt(string propertyName, int value) { SetFloat(propertyName, value); }
		public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
		public void SetVector(string propertyName, Vector4 vector) { m_Vectors[propertyName] = vector; }
		public Vector4 GetVector(string propertyName)
		{
			Vector4 v;
			if (m_Vectors.TryGetValue(propertyName, out v)) return v;
			Color c;
			if (m_Colors.TryGetValue(propertyName, out c)) return c;
			return Vector4.zero;
		}
		public void SetMatrix(string propertyName, Matrix4x4 matrix) { m_Matrices[propertyName] = matrix; }
		public Matrix4x4 GetMatrix(string propertyName) { Matrix4x4 m; return m_Matrices.TryGetValue(propertyName, out m) ? m : Matrix4x4.identity; }
		public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { Texture t; return m_Textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_TextureOffsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return m_TextureOffsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void SetTextureScale(string propertyName, Vector2 scale) { m_TextureScales[propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return m_TextureScales.TryGetValue(propertyName, out v) ? v : Vector2.one; }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			if (mat == null) return;
			CopyAll(mat);
		}

		public void Lerp(Material start, Material end, float t)
		{
			foreach (KeyValuePair<string, Color> kv in start.m_Colors)
			{
				Color e;
				m_Colors[kv.Key] = end.m_Colors.TryGetValue(kv.Key, out e) ? Color.Lerp(kv.Value, e, t) : kv.Value;
			}
			foreach (KeyValuePair<string, float> kv in start.m_Floats)
			{
				float e;
				m_Floats[kv.Key] = end.m_Floats.TryGetValue(kv.Key, out e) ? Mathf.Lerp(kv.Value, e, t) : kv.Value;
			}
		}

		/// <summary>
		/// passCount is always 1 and SetPass always returns true without preparing anything, where
		/// Unity reports the shader's real pass count and sets the pass up for drawing.
		/// </summary>
		public int passCount { get { return 1; } }
		public bool SetPass(int pass) { return true; }
	}
}
