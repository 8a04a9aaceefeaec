// Part of the Unity engine stand-in: the engine host API for the player program and tests (frame loop, Run/Step, console).
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	// The player program registers its scenes (SceneManager.Register) and calls Run(firstScene).
	// Tests drive frames themselves with Step / RunFor (no sleeping, deterministic clocks) and
	// give console commands with Execute / Enqueue.
	//
	// One frame: console commands -> pending scene loads -> Start -> FixedUpdate steps (and
	// WaitForFixedUpdate) -> Update -> coroutines (null, WaitForSeconds, AsyncOperation, nested,
	// Coroutine) -> Invoke -> LateUpdate -> destroys -> WaitForEndOfFrame -> destroys.
	public static class Engine
	{
		// Debug.Log lines go to LogWriter; console command output (screen, tree, OpenURL) to Output.
		public static TextWriter LogWriter = Console.Error;
		public static TextWriter Output = Console.Out;
		// Called for every Debug line (type, text), e.g. for tests counting errors.
		public static Action<LogType, string> LogReceived;
		// Overrides Application.persistentDataPath (default: <working directory>/PersistentData).
		public static string PersistentDataPath;
		// Run ends when standard input has ended and every command read has been carried out
		// (including waits). false: the loop goes on until Application.Quit or `quit`.
		public static bool QuitOnEndOfInput = true;
		// The scene Run starts from, which Relaunch loads again.
		public static string FirstScene;
		// The scripts' assembly (the host sets it): Relaunch gives its static fields their first values again.
		public static Assembly ScriptAssembly;
		static bool s_RelaunchPending;
		// The project's script execution order (the editor's setting), by script class name;
		// scripts below 0 wake before the rest of an object tree that comes up together.
		public static readonly Dictionary<string, int> ScriptOrder = new Dictionary<string, int>();

		internal static volatile bool s_QuitRequested;
		internal static bool s_InFrame;

		public static bool QuitRequested { get { return s_QuitRequested; } }

		// Loads firstScene, reads console commands from standard input and runs frames at
		// Application.targetFrameRate (60 when not set) until Application.Quit, `quit`, Ctrl-C or,
		// with QuitOnEndOfInput, the end of the input. Then OnApplicationQuit runs and PlayerPrefs
		// is saved. Frames take the real time that passed (as Unity's deltaTime).
		public static void Run(string firstScene)
		{
			FirstScene = firstScene;
			SceneManagement.SceneManager.LoadScene(firstScene);
			TouchScreen.StartReader(Console.In);
			// Ctrl-C quits like Application.Quit (OnApplicationQuit, PlayerPrefs saved).
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; s_QuitRequested = true; };
			Stopwatch clock = Stopwatch.StartNew();
			double last = 0;
			bool first = true;
			while (!s_QuitRequested)
			{
				double start = clock.Elapsed.TotalSeconds;
				float rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60f;
				float dt = first ? 1f / rate : (float)(start - last);
				first = false;
				last = start;
				Step(dt);
				if (QuitOnEndOfInput && TouchScreen.InputEnded && TouchScreen.Idle) s_QuitRequested = true;
				double sleep = start + 1.0 / rate - clock.Elapsed.TotalSeconds;
				if (sleep > 0 && !s_QuitRequested) Thread.Sleep(TimeSpan.FromSeconds(sleep));
			}
			Shutdown();
		}

		// One frame of dt seconds (unscaled).
		public static void Step(float dt)
		{
			if (s_InFrame) throw new InvalidOperationException("Engine.Step called from inside a frame");
			if (s_RelaunchPending) Relaunch();
			s_InFrame = true;
			try
			{
				Time.BeginFrame(dt);
				Input.BeginFrame();
				TouchScreen.BeginFrame();
				SceneManagement.SceneManager.ProcessPendingLoads();
				Lifecycle.RunStarts();
				int steps = 0;
				while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time)
				{
					Time.s_FixedTime += Time.fixedDeltaTime;
					if (++steps > 20) { Time.s_FixedTime = Time.s_Time; break; }
					Time.s_InFixedStep = true;
					try
					{
						Lifecycle.RunUpdates(Lifecycle.Phase.Fixed);
						Coroutines.Run(Coroutines.Phase.FixedUpdate);
					}
					finally
					{
						Time.s_InFixedStep = false;
					}
				}
				Lifecycle.RunUpdates(Lifecycle.Phase.Update);
				Coroutines.Run(Coroutines.Phase.Normal);
				Lifecycle.RunInvokes();
				Lifecycle.RunUpdates(Lifecycle.Phase.Late);
				Lifecycle.ProcessDestroys();
				Coroutines.Run(Coroutines.Phase.EndOfFrame);
				Lifecycle.ProcessDestroys();
			}
			finally
			{
				s_InFrame = false;
			}
		}

		// Runs frames of dt until `seconds` of unscaled time have passed (or the game quits).
		public static void RunFor(float seconds, float dt = 1f / 60f)
		{
			double end = Time.s_UnscaledTime + seconds - 1e-6;
			while (Time.s_UnscaledTime < end && !s_QuitRequested) Step(dt);
		}
		public static void RunFrames(int frames, float dt = 1f / 60f)
		{
			for (int i = 0; i < frames && !s_QuitRequested; i++) Step(dt);
		}

		// Carries out a console command now (between frames). `wait s` runs frames for s seconds;
		// the release half of `click` / `tap` happens at the next frame.
		public static void Execute(string command)
		{
			if (s_InFrame) throw new InvalidOperationException("Engine.Execute called from inside a frame");
			string trimmed = command.Trim();
			if (trimmed.StartsWith("wait ") || trimmed == "wait")
			{
				float s;
				if (float.TryParse(trimmed.Substring(4).Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out s)) RunFor(s);
				return;
			}
			TouchScreen.Execute(command);
		}
		// Queues a command as if typed: carried out at the start of a frame.
		public static void Enqueue(string command) { TouchScreen.Enqueue(command); }

		// What the `screen` command prints.
		public static string Screen() { return TouchScreen.ScreenText(); }

		// OnApplicationQuit for every live script, then (as Unity quits) every object is destroyed
		// (OnDisable, OnDestroy), then PlayerPrefs.Save.
		public static void Shutdown()
		{
			Lifecycle.Broadcast("OnApplicationQuit", null);
			SceneManagement.SceneManager.Reset();
			PlayerPrefs.Save();
		}

		// For tests: destroys every object of every scene (DontDestroyOnLoad too), drops pending
		// scene loads, commands, Invoke and Destroy requests, and sets the clocks back to zero.
		// Registered scenes, loaded assets and the scripts' own static fields stay.
		public static void Reset()
		{
			if (s_InFrame) throw new InvalidOperationException("Engine.Reset called from inside a frame");
			SceneManagement.SceneManager.Reset();
			Lifecycle.Reset();
			TouchScreen.Reset();
			Input.ClearTouches();
			Input.BeginFrame();
			Input.BeginFrame();
			Time.Reset();
			s_QuitRequested = false;
		}

		// The app's process ends and starts again, as a phone restarts an app (asked for inside a
		// frame, it happens before the next one): every object goes without OnApplicationQuit, the
		// static fields of ScriptAssembly get the values a new process gives them (cleared, then each
		// type's static initializer runs again: called through its code, as reflection runs one only
		// once) and FirstScene loads. What the device keeps stays:
		// PlayerPrefs, the clocks, the typed commands not yet carried out.
		public static unsafe void Relaunch()
		{
			if (s_InFrame) { s_RelaunchPending = true; return; }
			s_RelaunchPending = false;
			SceneManagement.SceneManager.Reset();
			Lifecycle.Reset();
			if (ScriptAssembly != null)
				foreach (Type t in ScriptAssembly.GetTypes())
				{
					if (t.ContainsGenericParameters) continue;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
					if (t.TypeInitializer != null) ((delegate* managed<void>)t.TypeInitializer.MethodHandle.GetFunctionPointer())();
				}
			SceneManagement.SceneManager.LoadScene(FirstScene);
		}

		internal static void Print(string line)
		{
			lock (Output)
			{
				Output.WriteLine(line);
				Output.Flush();
			}
		}
	}
}
