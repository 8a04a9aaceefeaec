// Part of the Unity engine stand-in: UnityEngine.Events.UnityEventBase (runtime and persistent listeners).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Events
{
	public enum UnityEventCallState
	{
		Off = 0,
		EditorAndRuntime = 1,
		RuntimeOnly = 2,
	}

	public enum PersistentListenerMode
	{
		EventDefined = 0,
		Void = 1,
		Object = 2,
		Int = 3,
		Float = 4,
		String = 5,
		Bool = 6,
	}

	// A listener wired in a view (prefab): a method of a target object, called by name (any access
	// level). mode Void: no argument; String/Int/Float/Bool: `argument` parsed to the method's
	// parameter type; Object: objectArgument; EventDefined: the event's own arguments.
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
		public string argument;
		public Object objectArgument;
		public PersistentListenerMode mode = PersistentListenerMode.EventDefined;
		public UnityEventCallState callState = UnityEventCallState.RuntimeOnly;

		public void Invoke(object[] eventArgs)
		{
			if (callState == UnityEventCallState.Off) return;
			if (target == null || string.IsNullOrEmpty(methodName)) return;
			object[] args;
			switch (mode)
			{
				case PersistentListenerMode.Void: args = new object[0]; break;
				case PersistentListenerMode.Object: args = new object[] { objectArgument }; break;
				case PersistentListenerMode.EventDefined: args = eventArgs ?? new object[0]; break;
				default: args = new object[] { argument }; break;
			}
			MethodInfo m = FindMethod(target.GetType(), methodName, args.Length);
			if (m == null)
			{
				Debug.LogError("Persistent listener: " + target.GetType().Name + "." + methodName + " not found");
				return;
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] callArgs = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
				callArgs[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : (ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null);
			try
			{
				m.Invoke(m.IsStatic ? null : (object)target, callArgs);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
			}
		}

		// A method (instance or static) with exactly argc parameters; else one with no parameters.
		internal static MethodInfo FindMethod(Type t, string name, int argc)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			MethodInfo fallback = null;
			for (Type cur = t; cur != null; cur = cur.BaseType)
			{
				foreach (MethodInfo m in cur.GetMethods(flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == argc) return m;
					if (n == 0 && fallback == null) fallback = m;
				}
			}
			return fallback;
		}

		static object Convert(object value, Type type)
		{
			if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value)) return value;
			if (type.IsEnum)
			{
				if (value is string) return Enum.Parse(type, (string)value);
				return Enum.ToObject(type, value);
			}
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		[NonSerialized] List<Delegate> m_Calls = new List<Delegate>();

		// For the view loader: a call the prefab wired in the editor. argument null = the method
		// takes no argument (or, on an event with arguments, the event's own arguments).
		public void AddPersistentListener(Object target, string methodName, string argument)
		{
			m_PersistentCalls.Add(new PersistentCall
			{
				target = target,
				methodName = methodName,
				argument = argument,
				mode = argument == null ? PersistentListenerMode.EventDefined : PersistentListenerMode.String,
			});
		}
		public void AddPersistentObjectListener(Object target, string methodName, Object argument)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, objectArgument = argument, mode = PersistentListenerMode.Object });
		}
		public void AddPersistentListener(PersistentCall call) { m_PersistentCalls.Add(call); }

		public int GetPersistentEventCount() { return m_PersistentCalls.Count; }
		public Object GetPersistentTarget(int index) { return m_PersistentCalls[index].target; }
		public string GetPersistentMethodName(int index) { return m_PersistentCalls[index].methodName; }
		public void SetPersistentListenerState(int index, UnityEventCallState state) { m_PersistentCalls[index].callState = state; }

		List<Delegate> Calls { get { return m_Calls ?? (m_Calls = new List<Delegate>()); } }

		protected void AddCall(Delegate call)
		{
			if (call != null) Calls.Add(call);
		}
		protected void RemoveCall(Delegate call)
		{
			List<Delegate> calls = Calls;
			for (int i = calls.Count - 1; i >= 0; i--)
				if (Equals(calls[i], call)) calls.RemoveAt(i);
		}
		// Removes the runtime listeners only; view-wired (persistent) calls stay, as in Unity.
		public void RemoveAllListeners() { Calls.Clear(); }

		// Stand-in helper: number of runtime listeners.
		public int GetRuntimeEventCount() { return Calls.Count; }

		// Persistent calls first, then runtime listeners, over a snapshot so listeners may edit the lists.
		protected void InvokeAll(object[] args, Action<Delegate> invokeRuntime)
		{
			if (m_PersistentCalls != null)
			{
				PersistentCall[] persistent = m_PersistentCalls.ToArray();
				for (int i = 0; i < persistent.Length; i++) persistent[i].Invoke(args);
			}
			Delegate[] calls = Calls.ToArray();
			for (int i = 0; i < calls.Length; i++) invokeRuntime(calls[i]);
		}

		public override string ToString() { return base.ToString() + " " + GetType().FullName; }
	}
}
