// Part of the Unity engine stand-in: UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode; scenes are built by registered builders).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	internal sealed class SceneData
	{
		public string name;
		public bool isLoaded = true;
		public readonly List<GameObject> roots = new List<GameObject>();
	}

	public struct Scene
	{
		internal SceneData m_Data;
		internal Scene(SceneData data) { m_Data = data; }

		public string name { get { return m_Data == null ? null : m_Data.name; } }
		public bool isLoaded { get { return m_Data != null && m_Data.isLoaded; } }
		public bool IsValid() { return m_Data != null; }
		public GameObject[] GetRootGameObjects() { return m_Data == null ? new GameObject[0] : m_Data.roots.ToArray(); }
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, Action<Scene>> s_Builders = new Dictionary<string, Action<Scene>>();
		static readonly List<SceneData> s_Loaded = new List<SceneData>();
		static readonly SceneData s_DontDestroy = new SceneData { name = "DontDestroyOnLoad" };
		static SceneData s_Active;
		static SceneData s_Building;

		sealed class PendingLoad { public string name; public LoadSceneMode mode; public AsyncOperation op; public bool async; }
		static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();

		// ---- for the player program (the scene table) ----
		// build fills the scene: objects it creates (new GameObject, Instantiate, views) go into
		// the scene; their Awake/OnEnable run after build returns, as when Unity loads a scene.
		public static void Register(string sceneName, Action<Scene> build) { s_Builders[sceneName] = build; }
		internal static bool IsRegistered(string sceneName) { return sceneName != null && s_Builders.ContainsKey(sceneName); }

		// ---- Unity API ----
		public static int sceneCount { get { return s_Loaded.Count; } }
		public static Scene GetActiveScene() { return new Scene(ActiveData); }

		// Like Unity, the load happens at the start of the next frame.
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			s_Pending.Add(new PendingLoad { name = sceneName, mode = mode, op = new AsyncOperation() });
		}
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			PendingLoad p = new PendingLoad { name = sceneName, mode = mode, op = new AsyncOperation(), async = true };
			s_Pending.Add(p);
			return p.op;
		}

		// Called by the frame loop at the start of a frame. An asynchronous load reaches
		// progress 0.9 one frame after it was asked for, and is activated at the first frame start
		// where allowSceneActivation is true; loads complete in the order they were asked for.
		// Builders (or Awake) asking for another load get it at the next frame.
		internal static void ProcessPendingLoads()
		{
			// Loads asked for while these load (in Awake, OnEnable) wait for the next frame.
			int count = s_Pending.Count;
			while (count-- > 0 && s_Pending.Count > 0)
			{
				PendingLoad p = s_Pending[0];
				if (p.async)
				{
					if (p.op.m_Progress < 0.9f) { p.op.m_Progress = 0.9f; return; }
					if (!p.op.allowSceneActivation) return;
				}
				s_Pending.RemoveAt(0);
				Load(p.name, p.mode);
				p.op.m_Progress = 1f;
				p.op.m_IsDone = true;
			}
		}

		static void Load(string sceneName, LoadSceneMode mode)
		{
			Action<Scene> build;
			if (!s_Builders.TryGetValue(sceneName ?? "", out build))
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			if (mode == LoadSceneMode.Single)
			{
				foreach (SceneData old in s_Loaded.ToArray())
				{
					foreach (GameObject root in old.roots.ToArray()) Lifecycle.DestroyNow(root);
					old.isLoaded = false;
				}
				s_Loaded.Clear();
				s_Active = null;
			}
			SceneData data = new SceneData { name = sceneName };
			s_Loaded.Add(data);
			if (mode == LoadSceneMode.Single || s_Active == null) s_Active = data;
			if (mode == LoadSceneMode.Single) Time.s_LevelLoadTime = Time.s_Time;

			SceneData prev = s_Building;
			s_Building = data;
			Lifecycle.s_Defer++;
			try
			{
				if (build != null) build(new Scene(data));
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				Lifecycle.s_Defer--;
				s_Building = prev;
			}
			foreach (GameObject root in data.roots.ToArray()) Lifecycle.Refresh(root);
			// Objects the builder marked DontDestroyOnLoad.
			foreach (GameObject root in s_DontDestroy.roots.ToArray()) Lifecycle.Refresh(root);
		}

		internal static void Reset()
		{
			s_Pending.Clear();
			foreach (GameObject root in AllRoots()) Lifecycle.DestroyNow(root);
			foreach (SceneData old in s_Loaded) old.isLoaded = false;
			s_Loaded.Clear();
			s_DontDestroy.roots.Clear();
			s_Active = null;
		}

		// ---- roots ----
		static SceneData ActiveData
		{
			get
			{
				if (s_Active == null)
				{
					s_Active = new SceneData { name = "Untitled" };
					s_Loaded.Add(s_Active);
				}
				return s_Active;
			}
		}

		internal static void AddRoot(GameObject go) { AddRoot(go, null); }
		internal static void AddRoot(GameObject go, SceneData scene)
		{
			if (scene == null || !scene.isLoaded) scene = s_Building ?? ActiveData;
			go.m_Scene = scene;
			scene.roots.Add(go);
		}
		internal static void RemoveRoot(GameObject go)
		{
			if (go.m_Scene != null) go.m_Scene.roots.Remove(go);
		}
		internal static int RootIndex(GameObject go)
		{
			return go.m_Scene == null ? 0 : go.m_Scene.roots.IndexOf(go);
		}
		internal static void SetRootIndex(GameObject go, int index)
		{
			List<GameObject> roots = go.m_Scene == null ? null : go.m_Scene.roots;
			if (roots == null || !roots.Remove(go)) return;
			if (index < 0) index = 0;
			if (index > roots.Count) index = roots.Count;
			roots.Insert(index, go);
		}
		internal static void MoveToDontDestroyOnLoad(GameObject go)
		{
			if (go.m_Scene == s_DontDestroy) return;
			RemoveRoot(go);
			go.m_Scene = s_DontDestroy;
			s_DontDestroy.roots.Add(go);
		}

		// Root objects of every loaded scene, then of DontDestroyOnLoad.
		internal static List<GameObject> AllRoots()
		{
			List<GameObject> all = new List<GameObject>();
			foreach (SceneData s in s_Loaded) all.AddRange(s.roots);
			all.AddRange(s_DontDestroy.roots);
			return all;
		}
	}
}
