// Part of the Unity engine stand-in: the touch screen, as typed console commands (click, press, release, type, key, tap, touch, screen, tree, wait, quit).
//
// Commands (one per line; each is echoed as "> command" on the output):
//   click <path>        taps an active object (not under a disabled GraphicRaycaster or a CanvasGroup not blocking raycasts): PointerEnter/PointerDown (and OnMouseDown) now,
//                       PointerUp, PointerClick (Button.onClick, Toggle, EventTrigger ...), OnMouseUpAsButton,
//                       OnMouseUp, PointerExit at the next frame. The next command waits for that frame.
//   press <path>        the down half of click (the pointer stays down) ...
//   release <path>      ... and its up half, for the path given to press: press X, wait 3, release X
//   type <path> <text>  types into the InputField at path: sets its text (onValueChanged) and ends the edit (onEndEdit)
//   key <KeyCode>       the key is down for one frame (key escape, key space ...)
//   tap [x y]           mouse button 0 down for one frame at (x, y) (default: the screen centre)
//   drag <path> dx dy [seconds]  mouse button 0 down at the object's centre, moved by (dx, dy) screen
//                       pixels (y up) over seconds (default 0.5), then up; the next commands run meanwhile.
//                       The first drag handler from the object up (Slider, Scrollbar) gets PointerDown,
//                       Drag each frame at the finger, then PointerUp
//   touch x y seconds   a finger (Input.touches) held at screen point (x, y) for that long; the next
//                       commands run meanwhile (touch 200 150 3, then wait 3)
//   screen              prints the open pages and their visible texts, buttons, toggles and input fields
//   tree [path]         prints the object tree (inactive objects too) with components
//   wait <seconds>      runs frames for that long before the next command
//   pause / resume      OnApplicationPause(true / false)
//   quit                Application.Quit
// A path names active objects from an open root: PageMgr/PageHome/BtnStart. Name[k] picks the
// k-th (from 0) active object called Name among its siblings; `screen` prints paths that way.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	internal static class TouchScreen
	{
		static readonly ConcurrentQueue<string> s_Queue = new ConcurrentQueue<string>();
		static volatile bool s_InputEnded;
		static double s_WaitUntil = double.MinValue;
		static Action s_PendingRelease;
		static PointerEventData s_Drag;

		internal static bool InputEnded { get { return s_InputEnded; } }
		internal static bool Idle { get { return s_Queue.IsEmpty && s_PendingRelease == null && Time.s_UnscaledTime >= s_WaitUntil; } }

		internal static void StartReader(TextReader reader)
		{
			Thread t = new Thread(() =>
			{
				try
				{
					string line;
					while ((line = reader.ReadLine()) != null) s_Queue.Enqueue(line);
				}
				catch (Exception) { }
				s_InputEnded = true;
			});
			t.IsBackground = true;
			t.Name = "console";
			t.Start();
		}

		internal static void Enqueue(string command) { s_Queue.Enqueue(command); }

		internal static void Reset()
		{
			string ignored;
			while (s_Queue.TryDequeue(out ignored)) { }
			s_PendingRelease = null;
			s_Drag = null;
			s_Held.Clear();
			s_WaitUntil = double.MinValue;
		}

		// Start of a frame: the release half of a click, then commands until one needs frames.
		internal static void BeginFrame()
		{
			if (s_Drag != null) DragFrame();
			if (s_PendingRelease != null)
			{
				Action release = s_PendingRelease;
				s_PendingRelease = null;
				release();
				return;
			}
			string line;
			while (!Engine.s_QuitRequested && Time.s_UnscaledTime >= s_WaitUntil && s_PendingRelease == null && s_Queue.TryDequeue(out line))
				Execute(line);
		}

		internal static void Execute(string line)
		{
			string cmd = line.Trim();
			if (cmd.Length == 0 || cmd[0] == '#') return;
			Engine.Print("> " + cmd);
			int sp = cmd.IndexOf(' ');
			string verb = (sp < 0 ? cmd : cmd.Substring(0, sp)).ToLowerInvariant();
			string rest = sp < 0 ? "" : cmd.Substring(sp + 1).Trim();
			switch (verb)
			{
				case "click": Click(rest); break;
				case "press": Hold(rest); break;
				case "release": Release(rest); break;
				case "type": TypeText(rest); break;
				case "key": Key(rest); break;
				case "tap": Tap(rest); break;
				case "drag": Drag(rest); break;
				case "touch": TouchHold(rest); break;
				case "screen": Engine.Print(ScreenText()); break;
				case "tree": Tree(rest); break;
				case "wait":
					float s;
					if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out s)) s_WaitUntil = Time.s_UnscaledTime + s;
					else Engine.Print("wait: seconds expected");
					break;
				case "pause": Lifecycle.Broadcast("OnApplicationPause", true); break;
				case "resume": Lifecycle.Broadcast("OnApplicationPause", false); break;
				case "quit": Application.Quit(); break;
				default: Engine.Print("unknown command '" + verb + "' (click, press, release, type, key, tap, touch, screen, tree, wait, pause, resume, quit)"); break;
			}
		}

		// ---- paths ----
		static List<GameObject> LiveRoots()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject g in SceneManagement.SceneManager.AllRoots()) if (g.IsLive) roots.Add(g);
			return roots;
		}

		internal static GameObject Resolve(string path)
		{
			string[] segs = path.Trim().Trim('/').Split('/');
			if (segs.Length == 0 || segs[0].Length == 0) return null;
			Transform cur = null;
			List<GameObject> roots = LiveRoots();
			foreach (GameObject r in roots) if (r.m_Name == segs[0]) { cur = r.m_Transform; break; }
			if ((object)cur == null)
			{
				int open = segs[0].LastIndexOf('['), k;
				if (open > 0 && segs[0].EndsWith("]") && int.TryParse(segs[0].Substring(open + 1, segs[0].Length - open - 2), out k))
				{
					string baseName = segs[0].Substring(0, open);
					foreach (GameObject r in roots)
						if (r.m_Name == baseName && k-- == 0) { cur = r.m_Transform; break; }
				}
			}
			for (int i = 1; i < segs.Length && (object)cur != null; i++)
				if (segs[i].Length > 0) cur = ViewLoader.ChildByName(cur, segs[i], true);
			return (object)cur != null && cur.m_GameObject.IsLive ? cur.m_GameObject : null;
		}

		// The path `screen` prints: Name[k] where active siblings share the name.
		static string PathOf(GameObject go)
		{
			List<string> segs = new List<string>();
			for (Transform t = go.m_Transform; (object)t != null; t = t.m_Parent)
			{
				IEnumerable<Transform> sibs = (object)t.m_Parent != null ? t.m_Parent.m_Children : RootTransforms();
				int count = 0, index = 0;
				foreach (Transform s in sibs)
				{
					if (!s.m_GameObject.m_ActiveSelf || s.m_GameObject.m_Name != t.m_GameObject.m_Name) continue;
					if ((object)s == t) index = count;
					count++;
				}
				segs.Add(count > 1 ? t.m_GameObject.m_Name + "[" + index + "]" : t.m_GameObject.m_Name);
			}
			segs.Reverse();
			return string.Join("/", segs);
		}
		static IEnumerable<Transform> RootTransforms()
		{
			foreach (GameObject g in LiveRoots()) yield return g.m_Transform;
		}

		// ---- click, press, release ----
		static void Click(string path) { s_PendingRelease = Press("click", path); }

		// Held presses by path, until `release`.
		static readonly Dictionary<string, Action> s_Held = new Dictionary<string, Action>();

		static void Hold(string path)
		{
			Action release = Press("press", path);
			if (release != null) s_Held[path.Trim().Trim('/')] = release;
		}
		static void Release(string path)
		{
			Action release;
			if (!s_Held.TryGetValue(path.Trim().Trim('/'), out release)) { Engine.Print("release: '" + path + "' is not pressed"); return; }
			s_Held.Remove(path.Trim().Trim('/'));
			release();
		}

		// The down half of a tap on the object at path (now); returns the up half, or null.
		static Action Press(string verb, string path)
		{
			GameObject go = Resolve(path);
			if ((object)go == null) { Engine.Print(verb + ": no active object '" + path + "'"); return null; }
			if (RaycasterOff(go)) { Engine.Print(verb + ": '" + path + "' takes no touch (its canvas's GraphicRaycaster is off)"); return null; }
			if (!GraphicRaycaster.GroupsBlock(go.m_Transform)) { Engine.Print(verb + ": '" + path + "' takes no touch (a CanvasGroup over it does not block raycasts)"); return null; }
			EventSystem es = EventSystem.current;
			PointerEventData data = new PointerEventData(es) { button = PointerEventData.InputButton.Left, clickCount = 1, pointerEnter = go };
			data.position = data.pressPosition = ScreenPoint(go);

			List<GameObject> entered = new List<GameObject>();
			for (Transform t = go.m_Transform; (object)t != null; t = t.m_Parent)
				if (Send<IPointerEnterHandler>(t.m_GameObject, h => h.OnPointerEnter(data))) entered.Add(t.m_GameObject);
			GameObject pressed = SendUp<IPointerDownHandler>(go, h => h.OnPointerDown(data));
			GameObject clickTarget = HandlerOf<IPointerClickHandler>(go);
			if ((object)pressed == null) pressed = clickTarget;
			data.pointerPress = pressed;
			if ((object)es != null)
			{
				Selectable sel = go.GetComponentInParent<Selectable>();
				es.SetSelectedGameObject((object)sel != null ? sel.gameObject : null);
			}
			bool mouse = SendMouse(go, "OnMouseDown") | HasMouse(go, "OnMouseUpAsButton") | HasMouse(go, "OnMouseUp");
			if ((object)pressed == null && !mouse && entered.Count == 0)
				Engine.Print(verb + ": nothing on '" + path + "' takes a click");

			return () =>
			{
				if (Object.IsAlive(pressed) && pressed.IsLive)
				{
					Send<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
					if ((object)pressed == clickTarget) Send<IPointerClickHandler>(pressed, h => h.OnPointerClick(data));
				}
				if (mouse && Object.IsAlive(go) && go.IsLive)
				{
					SendMouse(go, "OnMouseUpAsButton");
					SendMouse(go, "OnMouseUp");
				}
				foreach (GameObject e in entered)
					if (Object.IsAlive(e) && e.IsLive) Send<IPointerExitHandler>(e, h => h.OnPointerExit(data));
			};
		}

		// A disabled raycaster on the object's canvas lets no touch reach it (as in Unity).
		static bool RaycasterOff(GameObject go)
		{
			for (Transform t = go.m_Transform; (object)t != null; t = t.m_Parent)
				foreach (Component c in t.m_GameObject.m_Components)
					if (c is GraphicRaycaster && !c.m_Destroyed) return !((Behaviour)c).isActiveAndEnabled;
			return false;
		}

		static bool Wants(Component c) { Behaviour b = c as Behaviour; return (object)b == null || b.isActiveAndEnabled; }

		// Calls the handlers on go itself; true if it had any.
		static bool Send<T>(GameObject go, Action<T> call) where T : class
		{
			bool any = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				T h = c as T;
				if (h == null || c.m_Destroyed || !Wants(c)) continue;
				any = true;
				try { call(h); }
				catch (Exception e) { Debug.LogException(e, c); }
			}
			return any;
		}
		// The first object from go up to its root that handles T gets the call; returns it.
		static GameObject SendUp<T>(GameObject go, Action<T> call) where T : class
		{
			GameObject target = HandlerOf<T>(go);
			if ((object)target != null) Send(target, call);
			return target;
		}
		static GameObject HandlerOf<T>(GameObject go) where T : class
		{
			for (Transform t = go.m_Transform; (object)t != null; t = t.m_Parent)
				foreach (Component c in t.m_GameObject.m_Components)
					if (c is T && !c.m_Destroyed && Wants(c)) return t.m_GameObject;
			return null;
		}
		// Unity sends OnMouseUpAsButton/OnMouseUp to a script that has them, with or without OnMouseDown.
		static bool HasMouse(GameObject go, string message)
		{
			foreach (Component c in go.m_Components)
				if (c is MonoBehaviour && !c.m_Destroyed && Lifecycle.FindMethod(c.GetType(), message, 0) != null) return true;
			return false;
		}
		static bool SendMouse(GameObject go, string message)
		{
			bool any = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed || Lifecycle.FindMethod(mb.GetType(), message, 0) == null) continue;
				any = true;
				Lifecycle.CallByName(mb, message, null);
			}
			return any;
		}

		static Vector2 ScreenPoint(GameObject go)
		{
			RectTransform rt = go.m_Transform as RectTransform;
			if ((object)rt == null) return new Vector2(Screen.width / 2f, Screen.height / 2f);
			Vector3[] c = new Vector3[4];
			rt.GetWorldCorners(c);
			return RectTransformUtility.WorldToScreenPoint(CanvasCamera(go), (c[0] + c[2]) / 2f);
		}
		// The camera GraphicRaycaster uses for the object's root canvas (null: overlay, world units are pixels).
		static Camera CanvasCamera(GameObject go)
		{
			Canvas canvas = go.GetComponentInParent<Canvas>();
			if ((object)canvas == null) return null;
			canvas = canvas.rootCanvas;
			GraphicRaycaster gr = canvas.GetComponent<GraphicRaycaster>();
			if ((object)gr != null) return gr.eventCamera;
			if (canvas.renderMode == RenderMode.ScreenSpaceOverlay) return null;
			if (canvas.renderMode == RenderMode.ScreenSpaceCamera) return canvas.worldCamera;
			return canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
		}

		// ---- type, key, tap ----
		static void TypeText(string rest)
		{
			GameObject go = null;
			string text = "";
			if (rest.StartsWith("\""))
			{
				int end = rest.IndexOf('"', 1);
				if (end > 0) { go = Resolve(rest.Substring(1, end - 1)); text = rest.Substring(end + 1).TrimStart(); }
			}
			else
			{
				// The longest prefix (ending before a space) that names an object is the path.
				for (int i = rest.Length; i > 0 && (object)go == null; i = rest.LastIndexOf(' ', i - 1))
				{
					go = Resolve(rest.Substring(0, i));
					if ((object)go != null) text = i < rest.Length ? rest.Substring(i + 1) : "";
					if (i == 0) break;
				}
			}
			if ((object)go == null) { Engine.Print("type: no active object at the start of '" + rest + "'"); return; }
			InputField field = go.GetComponent<InputField>();
			if ((object)field == null) { Engine.Print("type: no InputField on '" + PathOf(go) + "'"); return; }
			field.Type(ViewLoader.Unquote(text));
		}

		static void Key(string name)
		{
			KeyCode key;
			if (!Enum.TryParse(name.Trim(), true, out key) || key == KeyCode.None) { Engine.Print("key: unknown key '" + name + "'"); return; }
			Input.PressKey(key);
		}

		static void Tap(string rest)
		{
			string[] p = rest.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
			float x = Screen.width / 2f, y = Screen.height / 2f;
			if (p.Length == 2)
			{
				x = float.Parse(p[0], CultureInfo.InvariantCulture);
				y = float.Parse(p[1], CultureInfo.InvariantCulture);
			}
			Input.Tap(new Vector3(x, y, 0f));
		}

		static void Drag(string rest)
		{
			// path dx dy [seconds]: the numbers are the last three tokens when three parse, else the last two.
			List<string> p = new List<string>(rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
			float[] n = new float[3];
			int count = 0;
			for (int i = p.Count - 1; i >= 1 && count < 3 && float.TryParse(p[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[2 - count]); i--)
				count++;
			GameObject go = count >= 2 ? Resolve(string.Join(" ", p.GetRange(0, p.Count - count))) : null;
			if ((object)go == null)
			{
				Engine.Print("drag: <path> dx dy [seconds] expected");
				return;
			}
			Vector2 from = ScreenPoint(go);
			if (count == 2)
				Input.Drag(from, from + new Vector2(n[1], n[2]), 0.5f);
			else
				Input.Drag(from, from + new Vector2(n[0], n[1]), n[2]);
			GameObject target = HandlerOf<IDragHandler>(go);
			if ((object)target == null || RaycasterOff(go)) return;
			s_Drag = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, pointerPress = target, pressEventCamera = CanvasCamera(go) };
			s_Drag.position = s_Drag.pressPosition = from;
			Send<IPointerDownHandler>(target, h => h.OnPointerDown(s_Drag));
		}

		// While the drag's finger is down its handler follows it; when it lifts, PointerUp.
		static void DragFrame()
		{
			PointerEventData data = s_Drag;
			GameObject target = data.pointerPress;
			bool live = Object.IsAlive(target) && target.IsLive;
			if (live && Input.GetMouseButton(0))
			{
				data.position = Input.mousePosition;
				Send<IDragHandler>(target, h => h.OnDrag(data));
				return;
			}
			s_Drag = null;
			if (live) Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
		}

		static void TouchHold(string rest)
		{
			string[] p = rest.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
			float x, y, s;
			if (p.Length != 3 || !float.TryParse(p[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				|| !float.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)
				|| !float.TryParse(p[2], NumberStyles.Float, CultureInfo.InvariantCulture, out s))
			{
				Engine.Print("touch: x y seconds expected");
				return;
			}
			Input.HoldTouch(new Vector2(x, y), s);
		}

		// ---- screen ----
		static bool IsPage(Component c)
		{
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				if (t.Name == "Page") return true;
			return false;
		}

		internal static string ScreenText()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("== screen: scene ").Append(SceneManagement.SceneManager.GetActiveScene().name)
				.Append(", frame ").Append(Time.frameCount).Append(", time ").Append(Time.unscaledTime.ToString("0.00", CultureInfo.InvariantCulture)).Append(" ==\n");
			foreach (GameObject root in LiveRoots())
			{
				sb.Append("root ").Append(PathOf(root)).Append('\n');
				ScreenWalk(root.m_Transform, 1, sb);
			}
			return sb.ToString().TrimEnd('\n');
		}

		static void ScreenWalk(Transform t, int depth, StringBuilder sb)
		{
			GameObject go = t.m_GameObject;
			if (!go.m_ActiveSelf) return;
			string path = null;
			foreach (Component c in go.m_Components)
			{
				if (c.m_Destroyed || !IsPage(c) || !((Behaviour)c).m_Enabled) continue;
				path = path ?? PathOf(go);
				Indent(sb, depth).Append("page ").Append(path).Append(" (").Append(c.GetType().Name).Append(")\n");
				depth++;
				break;
			}
			foreach (Component c in go.m_Components)
			{
				if (c.m_Destroyed || c is Behaviour && !((Behaviour)c).m_Enabled) continue;
				Text text = c as Text;
				if ((object)text != null && !string.IsNullOrEmpty(text.text))
					Indent(sb, depth).Append("text ").Append(path = path ?? PathOf(go)).Append(" = ").Append(Quote(text.text)).Append('\n');
				Button button = c as Button;
				if ((object)button != null)
					Indent(sb, depth).Append("button ").Append(path = path ?? PathOf(go)).Append(button.IsInteractable() && !RaycasterOff(go) ? "" : " (not interactable)").Append('\n');
				Toggle toggle = c as Toggle;
				if ((object)toggle != null)
					Indent(sb, depth).Append("toggle ").Append(path = path ?? PathOf(go)).Append(toggle.isOn ? " on" : " off").Append(toggle.IsInteractable() && !RaycasterOff(go) ? "" : " (not interactable)").Append('\n');
				InputField input = c as InputField;
				if ((object)input != null)
					Indent(sb, depth).Append("input ").Append(path = path ?? PathOf(go)).Append(" = ").Append(Quote(input.text)).Append('\n');
			}
			foreach (Transform ch in t.m_Children) ScreenWalk(ch, depth, sb);
		}

		static StringBuilder Indent(StringBuilder sb, int depth) { return sb.Append(' ', depth * 2); }
		static string Quote(string s) { return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "") + "\""; }

		// ---- tree ----
		static void Tree(string path)
		{
			StringBuilder sb = new StringBuilder();
			if (path.Length > 0)
			{
				GameObject go = Resolve(path);
				if ((object)go == null) { Engine.Print("tree: no active object '" + path + "'"); return; }
				TreeWalk(go.m_Transform, 0, sb, PathOf(go));
			}
			else
				foreach (GameObject root in SceneManagement.SceneManager.AllRoots())
					TreeWalk(root.m_Transform, 0, sb, root.m_Name + "  [scene " + (root.m_Scene == null ? "?" : root.m_Scene.name) + "]");
			Engine.Print(sb.ToString().TrimEnd('\n'));
		}
		static void TreeWalk(Transform t, int depth, StringBuilder sb, string label)
		{
			GameObject go = t.m_GameObject;
			Indent(sb, depth).Append(label ?? go.m_Name).Append(go.m_ActiveSelf ? "" : "  (inactive)");
			foreach (Component c in go.m_Components)
			{
				if (c is Transform && !(c is RectTransform)) continue;
				sb.Append("  @").Append(c.GetType().Name);
				if (c is Behaviour && !((Behaviour)c).m_Enabled) sb.Append("(disabled)");
			}
			sb.Append('\n');
			foreach (Transform ch in t.m_Children) TreeWalk(ch, depth + 1, sb, null);
		}
	}
}
