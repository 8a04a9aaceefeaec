// Part of the Unity engine stand-in: UnityEngine.Object (identity, destroyed-equals-null, Destroy, Instantiate, Find).
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextInstanceID;

		internal bool m_Destroyed;
		internal string m_Name = "";
		internal int m_InstanceID = NewInstanceID();
		internal static int NewInstanceID() { return Interlocked.Increment(ref s_NextInstanceID); }

		// A component's name is its GameObject's name, as in Unity.
		public string name
		{
			get
			{
				Component c = this as Component;
				if (c != null && (object)c.m_GameObject != null) return c.m_GameObject.m_Name;
				return m_Name;
			}
			set
			{
				Component c = this as Component;
				if (c != null && (object)c.m_GameObject != null) c.m_GameObject.m_Name = value ?? "";
				else m_Name = value ?? "";
			}
		}

		public int GetInstanceID() { return m_InstanceID; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && !IsAlive(this)); }
		public override int GetHashCode() { return m_InstanceID; }

		internal static bool IsAlive(Object o) { return (object)o != null && !o.m_Destroyed; }

		// Like Unity: a destroyed object compares equal to null; two live objects are equal only if identical.
		public static bool operator ==(Object x, Object y)
		{
			bool xNull = (object)x == null, yNull = (object)y == null;
			if (xNull && yNull) return true;
			if (yNull) return x.m_Destroyed;
			if (xNull) return y.m_Destroyed;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return IsAlive(exists); }

		// ---- destruction ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null) return;
			Lifecycle.QueueDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { if ((object)obj != null) Lifecycle.DestroyNow(obj); }
		/// <summary>
		/// This stub ignores allowDestroyingAssets, and neither DestroyImmediate overload refuses
		/// an asset. Unity will not destroy an asset through DestroyImmediate unless this flag is
		/// true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component) go = ((Component)target).m_GameObject;
			if (!IsAlive(go)) return;
			if ((object)go.transform.m_Parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			SceneManagement.SceneManager.MoveToDontDestroyOnLoad(go);
		}

		// ---- instantiate ----
		public static Object Instantiate(Object original)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			return Cloner.Instantiate(original);
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		// Lets the cloner copy non-GameObject assets (materials, meshes ...).
		internal Object ShallowCopy() { Object o = (Object)MemberwiseClone(); o.m_InstanceID = NewInstanceID(); return o; }

		// ---- find ----
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Lifecycle.FindLive(type)) return o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Lifecycle.FindLive(typeof(T))) list.Add((T)o);
			return list.ToArray();
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			// As in Unity, the array's element type is the requested type (callers cast it: "as FieldEvent[]").
			List<Object> list = new List<Object>(Lifecycle.FindLive(type));
			Object[] arr = (Object[])Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) arr[i] = list[i];
			return arr;
		}
	}
}
