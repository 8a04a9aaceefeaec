// Part of the Unity engine stand-in: Instantiate (copies an object tree with the components' serialized fields, remapping references inside the tree).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// What Unity's serializer would keep:
	// - script classes (outside the engine stand-in): fields that are public or [SerializeField],
	//   not static/readonly/const/[NonSerialized], of a serializable type (primitive, enum, string,
	//   engine struct, UnityEngine.Object reference, [Serializable] class/struct, T[] or List<T> of those);
	// - engine classes (this assembly): every instance field not marked [NonSerialized].
	// Copies are deep for arrays, lists and [Serializable] classes; references to objects inside
	// the copied tree point to the copies. As with Unity's serializer, a null string, array, list
	// or [Serializable] class in a script field comes out as "", empty or a new instance.
	internal static class Cloner
	{
		const int MaxDepth = 10;
		static readonly Assembly s_Engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original)
		{
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if ((object)srcComp != null) srcGo = srcComp.m_GameObject;
			if ((object)srcGo == null)
			{
				// An asset (material, mesh, texture ...): through its copy constructor if it has one.
				Type t = original.GetType();
				ConstructorInfo copyCtor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { t }, null);
				Object copy = copyCtor != null ? (Object)copyCtor.Invoke(new object[] { original }) : original.ShallowCopy();
				copy.m_Destroyed = false;
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root;
			Lifecycle.s_Defer++;
			try
			{
				root = CloneTree(srcGo.m_Transform, null, map, pairs);
				foreach (KeyValuePair<Component, Component> p in pairs) CopyComponent(p.Key, p.Value, map);
				root.m_Name = srcGo.m_Name + "(Clone)";
			}
			finally
			{
				Lifecycle.s_Defer--;
			}
			Lifecycle.Refresh(root);
			return (object)srcComp != null ? map[srcComp] : root;
		}

		static GameObject CloneTree(Transform src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject s = src.m_GameObject;
			GameObject d = new GameObject(s.m_Name);
			d.m_ActiveSelf = s.m_ActiveSelf;
			d.layer = s.layer;
			d.tag = s.tag;
			if (src is RectTransform) d.ReplaceTransform(new RectTransform());
			d.m_Transform.CopyLocalFrom(src);
			map[s] = d;
			map[src] = d.m_Transform;
			if ((object)parent != null)
			{
				SceneManagement.SceneManager.RemoveRoot(d);
				d.m_Transform.m_Parent = parent;
				parent.m_Children.Add(d.m_Transform);
			}
			foreach (Component c in s.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component nc = Lifecycle.CreateComponent(c.GetType());
				d.AttachComponent(nc);
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (Transform ch in src.m_Children)
				if (!ch.m_GameObject.m_Destroyed) CloneTree(ch, d.m_Transform, map, pairs);
			return d;
		}

		static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
		{
			Behaviour sb = src as Behaviour;
			if ((object)sb != null) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
			CopyFields(src, dst, src.GetType(), map, 0);
		}

		// Fields a copy carries, declared on t and its bases below the engine's own base classes.
		internal static FieldInfo[] SerializedFields(Type t)
		{
			FieldInfo[] result;
			if (s_Fields.TryGetValue(t, out result)) return result;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type cur = t; cur != null && cur != typeof(object) && cur != typeof(Object) && cur != typeof(Component)
				&& cur != typeof(Behaviour) && cur != typeof(MonoBehaviour); cur = cur.BaseType)
			{
				bool engine = cur.Assembly == s_Engine;
				foreach (FieldInfo f in cur.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsLiteral) continue;
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (engine)
					{
						if (f.IsInitOnly && !IsValueLike(f.FieldType)) continue;
						if (!IsSerializableType(f.FieldType)) continue;
					}
					else
					{
						if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
						if (!IsSerializableType(f.FieldType)) continue;
					}
					list.Add(f);
				}
			}
			result = list.ToArray();
			s_Fields[t] = result;
			return result;
		}

		static bool IsValueLike(Type t) { return t.IsValueType || t == typeof(string); }

		internal static bool IsSerializableType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
			return IsSerializableElement(t);
		}
		static bool IsSerializableElement(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.Assembly == s_Engine) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
			if (t.IsArray || t.IsInterface || t.IsAbstract && !t.IsSealed) return false;
			if (t.IsGenericType || t.Assembly == typeof(object).Assembly) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static void CopyFields(object src, object dst, Type t, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(t))
			{
				bool engine = f.DeclaringType.Assembly == s_Engine;
				object v = f.GetValue(src);
				f.SetValue(dst, CloneValue(v, f.FieldType, map, depth, engine));
			}
		}

		static object CloneValue(object v, Type declared, Dictionary<Object, Object> map, int depth, bool engine)
		{
			if (v == null) return engine ? null : DefaultFor(declared, depth);
			Object o = v as Object;
			if ((object)o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (depth >= MaxDepth) return engine ? v : null;
			Array arr = v as Array;
			if (arr != null)
			{
				Type et = t.GetElementType();
				Array copy = Array.CreateInstance(et, arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), et, map, depth + 1, engine), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = t.GetGenericArguments()[0];
				IList src = (IList)v, copy = (IList)Activator.CreateInstance(t);
				foreach (object e in src) copy.Add(CloneValue(e, et, map, depth + 1, engine));
				return copy;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && (t.Assembly == s_Engine || IsSerializableElement(t)))
			{
				object copy = t.IsValueType ? v : NewInstance(t);
				CopyFields(v, copy, t, map, depth + 1);
				return copy;
			}
			return v;
		}

		static object NewInstance(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		// What Unity's serializer makes of a null field value.
		internal static object DefaultFor(Type t, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (depth < MaxDepth && !t.IsValueType && !typeof(Object).IsAssignableFrom(t) && IsSerializableElement(t) && !t.IsAbstract)
			{
				object o = NewInstance(t);
				FillDefaults(o, t, depth + 1);
				return o;
			}
			return null;
		}

		// Replaces null serialized fields of a script object by Unity's serializer defaults.
		internal static void FillDefaults(object o, Type t, int depth)
		{
			foreach (FieldInfo f in SerializedFields(t))
			{
				if (f.DeclaringType.Assembly == s_Engine || f.FieldType.IsValueType) continue;
				if (f.GetValue(o) == null) f.SetValue(o, DefaultFor(f.FieldType, depth));
			}
		}
	}
}
