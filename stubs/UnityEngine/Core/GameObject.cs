// Part of the Unity engine stand-in: UnityEngine.GameObject (components, activation, lookups).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		// Part of a loaded template (view/prefab asset): never live, no lifecycle, in no scene.
		internal bool m_IsAsset;
		// The scene of a root object (children follow their root).
		internal SceneManagement.SceneData m_Scene;

		/// <summary>
		/// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for
		/// others.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string can be set here, unlike Unity, which throws when a tag that is not defined is
		/// assigned.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			m_Name = name ?? "";
			m_IsAsset = Lifecycle.s_CreatingAssets > 0;
			m_Transform = new Transform();
			AttachComponent(m_Transform);
			if (!m_IsAsset) SceneManagement.SceneManager.AddRoot(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return !m_Destroyed && ActiveChain; } }

		internal bool ActiveChain
		{
			get
			{
				for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}
		// Live: in a scene (not a template), not destroyed and active in hierarchy.
		internal bool IsLive { get { return !m_IsAsset && !m_Destroyed && ActiveChain; } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Lifecycle.Refresh(this);
		}

		internal void AttachComponent(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
		}

		// ---- AddComponent ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent: '" + componentType + "' is not a component type that can be added");
				return null;
			}
			if (componentType == typeof(Transform)) return m_Transform;
			if (componentType == typeof(RectTransform))
			{
				if (m_Transform is RectTransform) return m_Transform;
				return ReplaceTransform(new RectTransform());
			}
			if (componentType.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(componentType) != null)
			{
				Debug.LogWarning("Can't add component '" + componentType.Name + "' to " + m_Name + " because such a component is already added to the game object!");
				return null;
			}
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			}
			Component c = Lifecycle.CreateComponent(componentType);
			AttachComponent(c);
			Lifecycle.RefreshComponent(c);
			return c;
		}

		// Unity turns the Transform into a RectTransform when one is added.
		internal RectTransform ReplaceTransform(RectTransform rt)
		{
			Transform old = m_Transform;
			rt.m_GameObject = this;
			rt.m_LocalPosition = old.m_LocalPosition;
			rt.m_LocalRotation = old.m_LocalRotation;
			rt.m_LocalScale = old.m_LocalScale;
			rt.m_AnchoredPosition = new Vector2(old.m_LocalPosition.x, old.m_LocalPosition.y);
			rt.m_Parent = old.m_Parent;
			if ((object)old.m_Parent != null)
			{
				int i = old.m_Parent.m_Children.IndexOf(old);
				old.m_Parent.m_Children[i] = rt;
			}
			foreach (Transform ch in old.m_Children) { ch.m_Parent = rt; rt.m_Children.Add(ch); }
			old.m_Children.Clear();
			old.m_Parent = null;
			old.m_Destroyed = true;
			m_Components[m_Components.IndexOf(old)] = rt;
			m_Transform = rt;
			return rt;
		}

		// ---- GetComponent(s) ----
		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T && !c.m_Destroyed) return (T)(object)c;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
			{
				if (c.m_Destroyed) continue;
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == type) return c;
			}
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
				if (c is T && !c.m_Destroyed) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T found = default(T);
			VisitChildren(m_Transform, includeInactive, c => { if (c is T) { found = (T)(object)c; return true; } return false; });
			return found;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			VisitChildren(m_Transform, includeInactive, c => { if (c is T) list.Add((T)(object)c); return false; });
			return list.ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				GameObject go = t.m_GameObject;
				if (!go.ActiveChain) continue;
				T c = go.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		// Depth-first, this object first; inactive objects are skipped (with their children) unless includeInactive.
		static bool VisitChildren(Transform t, bool includeInactive, Func<Component, bool> visit)
		{
			GameObject go = t.m_GameObject;
			if (!includeInactive && !go.ActiveChain) return false;
			foreach (Component c in go.m_Components.ToArray())
				if (!c.m_Destroyed && visit(c)) return true;
			foreach (Transform ch in t.m_Children.ToArray())
				if (VisitChildren(ch, includeInactive, visit)) return true;
			return false;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			bool found = false;
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed && Lifecycle.CallByName((MonoBehaviour)c, methodName, value)) found = true;
			if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- static finds (live objects only) ----
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			foreach (GameObject root in SceneManagement.SceneManager.AllRoots())
			{
				if (!root.IsLive) continue;
				GameObject hit = FindLive(root.m_Transform, name);
				if (hit != null) return hit;
			}
			return null;
		}
		static GameObject FindLive(Transform t, string name)
		{
			if (!t.m_GameObject.m_ActiveSelf) return null;
			if (name.IndexOf('/') >= 0)
			{
				Transform hit = t.Find(name);
				if (hit != null && hit.m_GameObject.IsLive) return hit.m_GameObject;
			}
			else if (t.m_GameObject.m_Name == name) return t.m_GameObject;
			foreach (Transform ch in t.m_Children)
			{
				GameObject hit = FindLive(ch, name);
				if (hit != null) return hit;
			}
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (Object o in Lifecycle.FindLive(typeof(GameObject)))
				if (((GameObject)o).tag == tag) return (GameObject)o;
			return null;
		}
	}
}
