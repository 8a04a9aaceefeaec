// Part of the Unity engine stand-in: UnityEngine.Input, Touch, KeyCode (driven by the console commands `key`, `tap`, `drag` and `touch`).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Tab = 9, Escape = 27, Space = 32, Alpha2 = 50,
		B = 98, C = 99, T = 116, V = 118, X = 120, Z = 122,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278,
		F1 = 282, F5 = 286, F8 = 289, F11 = 292,
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_KeyDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_KeyHeld = new HashSet<KeyCode>();
		static bool s_MouseDown, s_MouseHeld;
		static Vector3 s_MousePosition;
		static readonly List<Touch> s_Touches = new List<Touch>();
		static readonly List<double> s_TouchEnds = new List<double>();

		public static bool GetKeyDown(KeyCode key) { return s_KeyDown.Contains(key); }
		public static bool GetKey(KeyCode key) { return s_KeyHeld.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
		public static bool GetMouseButton(int button) { return button == 0 && s_MouseHeld; }
		public static Vector3 mousePosition { get { return s_MousePosition; } }
		// Fingers held by the console command `touch` (taps come as mouse button 0).
		public static Touch[] touches { get { return s_Touches.ToArray(); } }

		static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
		static bool s_PendingTap;

		// A key or tap given between frames is down for the whole of the next frame, then up again.
		internal static void BeginFrame()
		{
			s_KeyDown.Clear();
			s_KeyHeld.Clear();
			foreach (KeyCode k in s_PendingKeys) { s_KeyDown.Add(k); s_KeyHeld.Add(k); }
			s_PendingKeys.Clear();
			s_MouseDown = s_MouseHeld = s_PendingTap;
			s_PendingTap = false;
			if (s_DragEnd >= 0)
			{
				if (s_DragStart < 0) { s_DragStart = Time.s_UnscaledTime; s_DragEnd += s_DragStart; s_MouseDown = true; }
				float k = s_DragEnd > s_DragStart ? Mathf.Clamp01((float)((Time.s_UnscaledTime - s_DragStart) / (s_DragEnd - s_DragStart))) : 1f;
				s_MousePosition = s_DragFrom + (s_DragTo - s_DragFrom) * k;
				s_MouseHeld = true;
				if (k >= 1f) s_DragEnd = -1;
			}
			for (int i = s_Touches.Count - 1; i >= 0; i--)
				if (s_TouchEnds[i] <= Time.s_UnscaledTime) { s_Touches.RemoveAt(i); s_TouchEnds.RemoveAt(i); }
		}
		// A finger (the lowest free fingerId) down at position from now until seconds have passed.
		internal static void HoldTouch(Vector2 position, float seconds)
		{
			int id = 0;
			while (s_Touches.Exists(t => t.fingerId == id)) id++;
			s_Touches.Add(new Touch { fingerId = id, position = position });
			s_TouchEnds.Add(Time.s_UnscaledTime + seconds);
		}
		internal static void ClearTouches() { s_Touches.Clear(); s_TouchEnds.Clear(); }
		// Given during a frame (a command read at its start), the press counts for that frame.
		internal static void PressKey(KeyCode key)
		{
			if (Engine.s_InFrame) { s_KeyDown.Add(key); s_KeyHeld.Add(key); }
			else s_PendingKeys.Add(key);
		}
		static Vector3 s_DragFrom, s_DragTo;
		static double s_DragStart, s_DragEnd = -1;
		// Mouse button 0 down at from from the next frame, moved evenly to to over seconds, then up.
		internal static void Drag(Vector3 from, Vector3 to, float seconds)
		{
			s_DragFrom = from; s_DragTo = to; s_DragStart = -1; s_DragEnd = seconds;
		}
		internal static void Tap(Vector3 position)
		{
			s_MousePosition = position;
			if (Engine.s_InFrame) s_MouseDown = s_MouseHeld = true;
			else s_PendingTap = true;
		}
	}
}
