// Part of the Unity engine stand-in: script lifecycle (Awake, OnEnable, Start, Update ..., OnDestroy), Invoke, Destroy queue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// Script messages found by reflection (any access level), most derived class first.
	internal sealed class ScriptCallbacks
	{
		public MethodInfo Awake, OnEnable, OnDisable, Start, Update, LateUpdate, FixedUpdate, OnDestroy, OnApplicationPause, OnApplicationQuit;

		static readonly Dictionary<Type, ScriptCallbacks> s_Cache = new Dictionary<Type, ScriptCallbacks>();
		static readonly Type[] s_Bool = { typeof(bool) };

		public static ScriptCallbacks Of(Type t)
		{
			ScriptCallbacks cb;
			if (s_Cache.TryGetValue(t, out cb)) return cb;
			cb = new ScriptCallbacks
			{
				Awake = Find(t, "Awake", Type.EmptyTypes),
				OnEnable = Find(t, "OnEnable", Type.EmptyTypes),
				OnDisable = Find(t, "OnDisable", Type.EmptyTypes),
				Start = Find(t, "Start", Type.EmptyTypes),
				Update = Find(t, "Update", Type.EmptyTypes),
				LateUpdate = Find(t, "LateUpdate", Type.EmptyTypes),
				FixedUpdate = Find(t, "FixedUpdate", Type.EmptyTypes),
				OnDestroy = Find(t, "OnDestroy", Type.EmptyTypes),
				OnApplicationPause = Find(t, "OnApplicationPause", s_Bool),
				OnApplicationQuit = Find(t, "OnApplicationQuit", Type.EmptyTypes),
			};
			s_Cache[t] = cb;
			return cb;
		}

		static MethodInfo Find(Type t, string name, Type[] args)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type cur = t; cur != null && cur != typeof(Component) && cur != typeof(Object); cur = cur.BaseType)
			{
				MethodInfo m = cur.GetMethod(name, flags, null, args, null);
				if (m != null && !m.IsGenericMethodDefinition) return m;
			}
			return null;
		}
	}

	internal static class Lifecycle
	{
		// > 0 while a view (template) is being built: new objects are assets.
		internal static int s_CreatingAssets;
		// > 0 while a tree is being built (scene builder, Instantiate): no lifecycle until it is complete.
		internal static int s_Defer;

		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static bool s_BehavioursDirty;

		struct PendingDestroy { public Object obj; public double due; }
		static readonly List<PendingDestroy> s_DestroyQueue = new List<PendingDestroy>();

		struct PendingInvoke { public MonoBehaviour owner; public string method; public double due; }
		static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();

		internal static Component CreateComponent(Type t)
		{
			return (Component)Activator.CreateInstance(t, true);
		}

		// ---- calling scripts ----
		internal static object Call(Object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e, target);
				return null;
			}
		}

		static void CallMessage(Component c, MethodInfo m)
		{
			if (m == null) return;
			object r = Call(c, m, null);
			IEnumerator routine = r as IEnumerator;
			MonoBehaviour mb = c as MonoBehaviour;
			// Any message that returns an IEnumerator is started as a coroutine here, including
			// Awake and OnEnable, provided the script is not destroyed and its object is live.
			// Unity states that Awake and OnEnable cannot act as coroutines, and it runs Start as
			// one.
			if (routine != null && (object)mb != null && !mb.m_Destroyed && mb.m_GameObject.IsLive)
				Coroutines.Start(mb, routine, null);
		}

		internal static MethodInfo FindMethod(Type t, string name, int argc)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			MethodInfo fallback = null;
			for (Type cur = t; cur != null && cur != typeof(Object); cur = cur.BaseType)
				foreach (MethodInfo m in cur.GetMethods(flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == argc) return m;
					if (n == 0 && fallback == null) fallback = m;
				}
			return fallback;
		}

		// SendMessage / Invoke: calls a method by name; false when the script has none.
		internal static bool CallByName(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, value == null ? 0 : 1);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
			object r = Call(mb, m, args);
			if (r is IEnumerator && !mb.m_Destroyed && mb.m_GameObject.IsLive) Coroutines.Start(mb, (IEnumerator)r, null);
			return true;
		}

		// ---- activation ----
		// Brings the components of go and its children in line with their state: Awake once when
		// the object first becomes live, OnEnable/OnDisable as (live && enabled) changes.
		internal static void Refresh(GameObject go)
		{
			if (s_Defer > 0 || go.m_IsAsset || go.m_Destroyed) return;
			if (Engine.ScriptOrder.Count > 0) RefreshEarly(go.m_Transform);
			RefreshTree(go.m_Transform);
		}
		// The project's script execution order: scripts ordered before the default are brought up
		// first across the whole tree (so their Awake runs before a parent's Awake that uses them).
		static void RefreshEarly(Transform t)
		{
			if (t.m_GameObject.m_Destroyed) return;
			foreach (Component c in t.m_GameObject.m_Components.ToArray())
			{
				int order;
				if (Engine.ScriptOrder.TryGetValue(c.GetType().Name, out order) && order < 0) RefreshOne(c);
			}
			foreach (Transform ch in t.m_Children.ToArray())
				if ((object)ch.m_Parent == t) RefreshEarly(ch);
		}
		static void RefreshTree(Transform t)
		{
			GameObject go = t.m_GameObject;
			if (go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray()) RefreshOne(c);
			foreach (Transform ch in t.m_Children.ToArray())
				if ((object)ch.m_Parent == t) RefreshTree(ch);
		}
		internal static void RefreshComponent(Component c)
		{
			if (s_Defer > 0 || c.m_GameObject.m_IsAsset) return;
			RefreshOne(c);
		}
		static void RefreshOne(Component c)
		{
			if (c.m_Destroyed) return;
			GameObject go = c.m_GameObject;
			bool live = go.IsLive;
			if (live && !c.m_Awoken)
			{
				c.m_Awoken = true;
				MonoBehaviour mb0 = c as MonoBehaviour;
				if ((object)mb0 != null && !mb0.m_Registered)
				{
					mb0.m_Registered = true;
					s_Behaviours.Add(mb0);
				}
				CallMessage(c, ScriptCallbacks.Of(c.GetType()).Awake);
				if (c.m_Destroyed) return;
				live = go.IsLive;
			}
			Behaviour b = c as Behaviour;
			if ((object)b == null) return;
			bool shouldLive = live && b.m_Enabled;
			if (shouldLive && !b.m_Live)
			{
				b.m_Live = true;
				CallMessage(b, ScriptCallbacks.Of(b.GetType()).OnEnable);
			}
			else if (!shouldLive && b.m_Live)
			{
				b.m_Live = false;
				CallMessage(b, ScriptCallbacks.Of(b.GetType()).OnDisable);
			}
			// Deactivating the object stops its coroutines (disabling the script does not).
			if (!go.IsLive && b is MonoBehaviour) Coroutines.Stop((MonoBehaviour)b, null);
		}

		// ---- frame phases ----
		internal static void RunStarts()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started || !mb.m_Live || mb.m_Destroyed) continue;
				mb.m_Started = true;
				CallMessage(mb, ScriptCallbacks.Of(mb.GetType()).Start);
			}
		}

		internal enum Phase { Fixed, Update, Late }
		internal static void RunUpdates(Phase phase)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Started || !mb.m_Live || mb.m_Destroyed) continue;
				ScriptCallbacks cb = ScriptCallbacks.Of(mb.GetType());
				MethodInfo m = phase == Phase.Update ? cb.Update : phase == Phase.Late ? cb.LateUpdate : cb.FixedUpdate;
				if (m != null) Call(mb, m, null);
			}
		}

		internal static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Destroyed || !mb.m_GameObject.IsLive) continue;
				ScriptCallbacks cb = ScriptCallbacks.Of(mb.GetType());
				MethodInfo m = message == "OnApplicationQuit" ? cb.OnApplicationQuit : cb.OnApplicationPause;
				if (m != null) Call(mb, m, arg == null ? null : new[] { arg });
			}
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			s_Invokes.Add(new PendingInvoke { owner = owner, method = method, due = Time.s_Time + time });
		}
		internal static void RunInvokes()
		{
			if (s_Invokes.Count == 0) return;
			List<PendingInvoke> due = new List<PendingInvoke>();
			for (int i = 0; i < s_Invokes.Count; i++)
				if (s_Invokes[i].due <= Time.s_Time) { due.Add(s_Invokes[i]); s_Invokes.RemoveAt(i--); }
			foreach (PendingInvoke p in due)
			{
				if (p.owner.m_Destroyed) continue;
				if (!CallByName(p.owner, p.method, null))
					Debug.LogError("Trying to Invoke method: " + p.owner.GetType().Name + "." + p.method + " couldn't be called.");
			}
		}

		// ---- destruction ----
		internal static void QueueDestroy(Object obj, float t)
		{
			s_DestroyQueue.Add(new PendingDestroy { obj = obj, due = t > 0f ? Time.s_Time + t : double.MinValue });
		}
		internal static void ProcessDestroys()
		{
			if (s_DestroyQueue.Count > 0)
			{
				List<Object> due = new List<Object>();
				for (int i = 0; i < s_DestroyQueue.Count; i++)
					if (s_DestroyQueue[i].due <= Time.s_Time) { due.Add(s_DestroyQueue[i].obj); s_DestroyQueue.RemoveAt(i--); }
				foreach (Object o in due) DestroyNow(o);
			}
			if (s_BehavioursDirty)
			{
				s_Behaviours.RemoveAll(b => b.m_Destroyed);
				s_BehavioursDirty = false;
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if ((object)go != null) { DestroyGameObject(go); return; }
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			Component c = obj as Component;
			if ((object)c != null) { DestroyComponent(c); return; }
			obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			Behaviour b = c as Behaviour;
			if ((object)b != null && b.m_Live)
			{
				b.m_Live = false;
				CallMessage(b, ScriptCallbacks.Of(b.GetType()).OnDisable);
			}
			if (c.m_Awoken && !c.m_Destroyed) CallMessage(c, ScriptCallbacks.Of(c.GetType()).OnDestroy);
			MarkDestroyed(c);
			c.m_GameObject.m_Components.Remove(c);
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> all = new List<GameObject>();
			Collect(go.m_Transform, all);
			foreach (GameObject g in all)
				foreach (Component c in g.m_Components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if ((object)b != null && b.m_Live && !b.m_Destroyed)
					{
						b.m_Live = false;
						CallMessage(b, ScriptCallbacks.Of(b.GetType()).OnDisable);
					}
				}
			foreach (GameObject g in all)
				foreach (Component c in g.m_Components.ToArray())
					if (c.m_Awoken && !c.m_Destroyed) CallMessage(c, ScriptCallbacks.Of(c.GetType()).OnDestroy);
			Transform t = go.m_Transform;
			if ((object)t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
			else SceneManagement.SceneManager.RemoveRoot(go);
			foreach (GameObject g in all)
			{
				g.m_Destroyed = true;
				foreach (Component c in g.m_Components) MarkDestroyed(c);
			}
		}
		static void Collect(Transform t, List<GameObject> into)
		{
			into.Add(t.m_GameObject);
			foreach (Transform ch in t.m_Children) Collect(ch, into);
		}
		static void MarkDestroyed(Component c)
		{
			c.m_Destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				Coroutines.Stop(mb, null);
				s_Invokes.RemoveAll(p => p.owner == mb);
				s_BehavioursDirty = true;
			}
		}

		internal static void Reset()
		{
			s_DestroyQueue.Clear();
			s_Invokes.Clear();
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			Coroutines.Reset();
		}

		// ---- finds ----
		// Live objects of a type (GameObjects or components), scene by scene, depth first.
		internal static IEnumerable<Object> FindLive(Type type)
		{
			List<Object> found = new List<Object>();
			bool wantGo = type.IsAssignableFrom(typeof(GameObject));
			foreach (GameObject root in SceneManagement.SceneManager.AllRoots())
				if (root.IsLive) CollectLive(root.m_Transform, type, wantGo, found);
			return found;
		}
		static void CollectLive(Transform t, Type type, bool wantGo, List<Object> into)
		{
			GameObject go = t.m_GameObject;
			if (!go.m_ActiveSelf || go.m_Destroyed) return;
			if (wantGo) into.Add(go);
			foreach (Component c in go.m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) into.Add(c);
			foreach (Transform ch in t.m_Children) CollectLive(ch, type, wantGo, into);
		}
	}
}
