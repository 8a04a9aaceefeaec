// Part of the Unity engine stand-in: coroutines and yield instructions (Coroutine, WaitForSeconds, WaitForEndOfFrame ...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	// Like Unity: an IEnumerator that the coroutine runs as a nested routine until keepWaiting is false.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		public float waitTime;
		double m_WaitUntil = -1;
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (m_WaitUntil < 0) m_WaitUntil = Time.s_Realtime + waitTime;
				bool wait = Time.s_Realtime < m_WaitUntil;
				if (!wait) m_WaitUntil = -1;
				return wait;
			}
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Root;
		internal string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal Coroutines.Wait m_Wait;
		internal double m_WaitUntil;
		internal object m_WaitObject;
		internal int m_YieldFrame;

		internal Coroutine() { }
	}

	internal static class Coroutines
	{
		internal enum Wait { None, NextFrame, Seconds, FixedUpdate, EndOfFrame, Coroutine, AsyncOperation }

		static readonly List<Coroutine> s_All = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
			c.m_Stack.Push(routine);
			s_All.Add(c);
			Advance(c);
			return c;
		}

		// Runs the routine up to its next yield and records what it waits for.
		static void Advance(Coroutine c)
		{
			while (!c.m_Done)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, c.m_Owner);
					c.m_Done = true;
					return;
				}
				if (c.m_Done) return;
				if (!moved)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0) { c.m_Done = true; return; }
					continue;
				}
				object y = top.Current;
				c.m_YieldFrame = Time.s_FrameCount;
				c.m_WaitObject = null;
				if (y == null) { c.m_Wait = Wait.NextFrame; return; }
				WaitForSeconds ws = y as WaitForSeconds;
				if (ws != null) { c.m_Wait = Wait.Seconds; c.m_WaitUntil = Time.s_Time + ws.m_Seconds; return; }
				if (y is WaitForFixedUpdate) { c.m_Wait = Wait.FixedUpdate; return; }
				if (y is WaitForEndOfFrame) { c.m_Wait = Wait.EndOfFrame; return; }
				if (y is Coroutine) { c.m_Wait = Wait.Coroutine; c.m_WaitObject = y; return; }
				if (y is AsyncOperation) { c.m_Wait = Wait.AsyncOperation; c.m_WaitObject = y; return; }
				IEnumerator nested = y as IEnumerator;
				if (nested != null) { c.m_Stack.Push(nested); continue; }
				c.m_Wait = Wait.NextFrame;
				return;
			}
		}

		internal enum Phase { Normal, FixedUpdate, EndOfFrame }

		static bool Ready(Coroutine c, Phase phase)
		{
			bool later = Time.s_FrameCount > c.m_YieldFrame;
			switch (c.m_Wait)
			{
				case Wait.FixedUpdate: return phase == Phase.FixedUpdate;
				case Wait.EndOfFrame: return phase == Phase.EndOfFrame;
				case Wait.NextFrame: return phase == Phase.Normal && later;
				case Wait.Seconds: return phase == Phase.Normal && later && Time.s_Time >= c.m_WaitUntil;
				case Wait.Coroutine: return phase == Phase.Normal && later && ((Coroutine)c.m_WaitObject).m_Done;
				case Wait.AsyncOperation: return phase == Phase.Normal && later && ((AsyncOperation)c.m_WaitObject).isDone;
			}
			return false;
		}

		internal static void Run(Phase phase)
		{
			if (s_All.Count == 0) return;
			foreach (Coroutine c in s_All.ToArray())
			{
				if (c.m_Done) continue;
				if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.IsLive) { c.m_Done = true; continue; }
				if (!Ready(c, phase)) continue;
				c.m_Wait = Wait.None;
				Advance(c);
			}
			s_All.RemoveAll(c => c.m_Done);
		}

		internal static void Reset() { s_All.Clear(); }

		// Stops the owner's coroutines that match (all when match is null).
		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_All)
				if ((object)c.m_Owner == owner && !c.m_Done && (match == null || match(c))) c.m_Done = true;
		}
	}
}
