// Part of the Unity engine stand-in: UnityEngine.Application (paths, frame rate, Quit, OpenURL, scene shortcuts).
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum UserAuthorization { WebCam = 1, Microphone = 2 }

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static bool runInBackground;

		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }

		// A folder under the working directory (Engine.PersistentDataPath overrides it).
		public static string persistentDataPath
		{
			get
			{
				string path = Engine.PersistentDataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		// The Assets folder the engine reads.
		public static string dataPath { get { return AssetStore.Root; } }

		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "ko": return SystemLanguage.Korean;
					case "ja": return SystemLanguage.Japanese;
					case "zh": return SystemLanguage.Chinese;
					default: return SystemLanguage.English;
				}
			}
		}

		// Ends the frame loop after the current frame.
		public static void Quit() { Engine.s_QuitRequested = true; }

		// No browser here: the URL is printed.
		public static void OpenURL(string url) { Engine.Print("OpenURL: " + url); }

		// A desktop player has every authorization.
		public static bool HasUserAuthorization(UserAuthorization mode) { return true; }

		public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return SceneManagement.SceneManager.LoadSceneAsync(levelName, SceneManagement.LoadSceneMode.Additive); }
		public static bool CanStreamedLevelBeLoaded(string levelName) { return SceneManagement.SceneManager.IsRegistered(levelName); }
	}

	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
		Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
		Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
		Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
		Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
		Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42,
	}
}
