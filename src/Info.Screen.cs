/*
 * Holds the screen, quality, package-list and shader-replacement state as statics and sets it up
 * once per run. InitScreen reads the display size and memory, decides low and high quality from
 * memory, the graphic option and an emulator check, fills in the bloom option when it is unset,
 * and lowers the resolution to a short side of 480 or 720. While the intro scene is loaded, the
 * resolution change is left for later. InitReplacer fills tables that map the four base mobile
 * shader names to a replacement for each use. Both methods set a flag first, so later calls do
 * nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class Info
{
	// Screen
	static bool				initScreen				= false;
	public static float		ratioScreen				= 16f / 9f;			// width / height as the device reports it
	/// <summary>
	/// The size before any lowering, saved by InitScreen.
	/// </summary>
	public static int		widthScreen_Original;
	public static int		heightScreen_Original;
	public static int		widthScreen				= 1280;				// after the resolution is lowered
	public static int		heightScreen			= 720;
	public static int		heightBest				= 720;				// short side wanted: 480 low, 720 otherwise
	public static bool		mustSetResolution		= false;			// set in the intro, applied later
	public static float		UI2SCR					= 1f;				// canvas unit to screen pixel
	public static float		SCR2UI					= 1f;
	public const float		RATIO_04_03				= 4f / 3f;
	public const float		RATIO_16_10				= 16f / 10f;
	public const float		RATIO_16_09				= 16f / 9f;

	// Quality
	public static bool		lowQuality				= false;
	public static bool		highQualiy				= false;
	public static bool		forceLowMemoryPack		= false;
	public static int		quality_shadow			= 2;				// 0 none .. 2 full (3 - graphic option)
	public static bool		isNote4Device			= false;
	public static bool		isNeedNoticeNote4Warning = false;
	public const int		fpsInit					= 30;
	public const int		fpsNormal				= 30;
	public const int		fpsLoading				= 60;
	public const int		fpsBattle				= 60;
	public static Color		rim_unit_home			= new Color32(150, 150, 150, 0);
	public static Color		rim_unit_editor			= new Color32(150, 150, 150, 0);

	// Scenes of packed resources: the launcher loads PACKAGE_LAUNCHER (the first one is the
	// low-memory animation pack unless the device is good enough), the Home scene adds the
	// table pack, and a start that skipped the launcher loads PACKAGE_NAMES.
	public static string[]	PACKAGE_LAUNCHER		= { "PackAnimationLow", "PackEffect", "PackMusic", "PackSound", "PackTexture", "PackUI", "PackUnit" };
	public static string[]	PACKAGE_HOME_LAUNCHER	= { "PackText" };
	public static string[]	PACKAGE_HOME			= { "PackText" };
	public static string[]	PACKAGE_NAMES			= { "PackAnimation", "PackEffect", "PackMusic", "PackSound", "PackText", "PackTexture", "PackUI", "PackUnit" };

	// Shader replacement tables (InitReplacer)
	static bool				initReplacer			= false;
	public static Dictionary<string, Shader>	dicReplacerDissolve;
	public static Dictionary<string, Shader>	dicReplacerClone;
	public static Dictionary<string, Shader>	dicReplacerDistortion;
	public static Dictionary<string, Shader>	dicReplacerSolid;
	public static Dictionary<string, Shader>	dicReplacerChess;
	public static Dictionary<string, Shader>	dicReplacerMono;

	// Version 135 reads "1.35" (GetVersionString splits the last two digits by ten).
	public const int		APPLICATION_VERSION		= 100;
	public const int		BASIC_SKILL_POINT_MAX	= 10;
	/// <summary>
	/// IsDefined looks names up in this list.
	/// </summary>
	static List<string>		defines					= new List<string>();

	/// <summary>
	/// An emulator reports a generic model name; it is never treated as a low-memory phone.
	/// </summary>
	static bool CheckVirtualDevice()
	{
		string model = SystemInfo.deviceModel.ToLower();
		return model.Contains("emulator") || model.Contains("sdk") || model.Contains("virtual");
	}

	public static void InitScreen()
	{
		if (initScreen)
			return;
		initScreen = true;

		// Runs in the background only inside the editor.
		Application.runInBackground = Application.isEditor;

		Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;

        // Allows both landscape directions and no portrait.
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.orientation = ScreenOrientation.AutoRotation;

		ratioScreen = (float)Screen.width / (float)Screen.height;

		widthScreen_Original = Screen.width;
		heightScreen_Original = Screen.height;
		Debug.Log("Detected Screen" + "(" + Screen.width + "x" + Screen.height + ")");

		Debug.Log("System Memory : " + SystemInfo.systemMemorySize + "MB");
		int sysRAM = SystemInfo.systemMemorySize;
		// The long and short sides are taken regardless of orientation, so the later maths works
		// in portrait or landscape.
		int longSideRes = Screen.height > Screen.width ? Screen.height : Screen.width;
		int shortSideRes = Screen.height < Screen.width ? Screen.height : Screen.width;

		const int kHigh = 2500;							// 2.5기가 이상, high 퀄리티 기기
		const int kLow = 1536;							// 1.5기가 이하, low 퀄리티 기기

		// With kSideRex at 9999 the short-side test passes for real screens, so low memory alone
		// decides that branch.
		const int kSideRex = 9999;


		int qualitySetting = optionInfo.Get(JOptionInfo.EOptionType.Graphic);

		// The emulator check comes first, so an emulator is never low quality even with little
		// memory or graphic option 3. The other branches only turn lowQuality on.
		if (CheckVirtualDevice()             )
		{
			lowQuality = false;
		}
		else if (sysRAM <= kLow && shortSideRes < kSideRex  )
		{
			lowQuality = true;
		}
		else if (qualitySetting == 3)
		{
			lowQuality = true;
		}

		// highQualiy is set on memory alone, so a device on graphic option 3 with at least 2500 MB
		// is both low and high quality.
		if (sysRAM >= kHigh)
		{
			highQualiy = true;
		}

        // A bloom option of 0 counts as unset and gets a default: Quality_On for high-memory
        // devices and Quality for the rest.
        int bloomOptionTable = optionInfo.Get(JOptionInfo.EOptionType.Bloom);
        if (bloomOptionTable == 0)
        {
            if (highQualiy)
            {
                optionInfo.Set(JOptionInfo.EOptionType.Bloom, (int)JOptionInfo.EBloomType.Quality_On);
            }
            else
            {
                optionInfo.Set(JOptionInfo.EOptionType.Bloom, (int)JOptionInfo.EBloomType.Quality);
            }
        }


        // Also sets Unity quality level 0 for low quality and 1 otherwise.
        heightBest = lowQuality ? 480 : 720;
        QualitySettings.SetQualityLevel(lowQuality ? 0 : 1, false);

        {
            // Only lowers the resolution and keeps the aspect: a 2560x1440 screen with heightBest
            // 720 becomes 1280x720 in fullscreen.
            if (shortSideRes > heightBest)
            {
                widthScreen = Mathf.RoundToInt((float)longSideRes / shortSideRes * heightBest);
                heightScreen = heightBest;
                Debug.Log("Final Resolution : " + widthScreen + "X" + heightScreen + " " + lowQuality);
                // intro에서는 리소리션 조절을 나중에 한다
                if (Application.loadedLevelName == "Introduce")
                {
                    mustSetResolution = true;
                }
                else
                {
                    Screen.SetResolution(widthScreen, heightScreen, true);
                }
            }
        }
        // Note 4 models are found by substrings of the model name. The warning is needed unless
        // the stop_notice_note4 PlayerPrefs value is non-zero.
        string deviceModel = SystemInfo.deviceModel;

        // 갤럭시 노트4 기기 확인
        if (deviceModel.Contains("-N910") ||
            deviceModel.Contains("-N916"))
        {
			isNote4Device = true;
			isNeedNoticeNote4Warning = PlayerPrefs.GetInt("stop_notice_note4", 0) == 0;
        }
	}

	public static void		InitReplacer		()
	{
		if (initReplacer)
			return;
		initReplacer = true;
		
		// Every table uses the same four JCR mobile shader names as keys. Shader.Find returns null
		// for a shader it cannot find, and that null is stored as the replacement.
		dicReplacerDissolve = new Dictionary<string, Shader>();
        dicReplacerDissolve.Add("JCR/MobileDiffuse",			Shader.Find("CBG/Dissolve/Mobile/MobileDissolveDiffuse"));
        dicReplacerDissolve.Add("JCR/MobileSpecular",			Shader.Find("CBG/Dissolve/Mobile/MobileDissolveSpecular"));
        dicReplacerDissolve.Add("JCR/MobileAlphaTestDiffuse",	Shader.Find("CBG/Dissolve/Mobile/MobileDissolveAlphaCutoutDiffuse"));
        dicReplacerDissolve.Add("JCR/MobileNormalSpecular",		Shader.Find("CBG/Dissolve/Mobile/MobileDissolveNormalDiffuse"));
		
		dicReplacerClone = new Dictionary<string, Shader>();
		dicReplacerClone.Add("JCR/MobileDiffuse", Shader.Find("JCR/Clone"));
		dicReplacerClone.Add("JCR/MobileSpecular", Shader.Find("JCR/Clone"));
		dicReplacerClone.Add("JCR/MobileAlphaTestDiffuse", Shader.Find("JCR/CloneAlphaTest"));
		dicReplacerClone.Add("JCR/MobileNormalSpecular", Shader.Find("JCR/Clone"));

        dicReplacerDistortion = new Dictionary<string, Shader>();
        dicReplacerDistortion.Add("JCR/MobileDiffuse", Shader.Find("JCR/Distortion"));
        dicReplacerDistortion.Add("JCR/MobileSpecular", Shader.Find("JCR/Distortion"));
        dicReplacerDistortion.Add("JCR/MobileAlphaTestDiffuse", Shader.Find("JCR/Distortion"));
        dicReplacerDistortion.Add("JCR/MobileNormalSpecular", Shader.Find("JCR/Distortion"));

		dicReplacerSolid = new Dictionary<string, Shader>();
		dicReplacerSolid.Add("JCR/MobileDiffuse", Shader.Find("JCR/MobileSolid"));
		dicReplacerSolid.Add("JCR/MobileSpecular", Shader.Find("JCR/MobileSolid"));
		dicReplacerSolid.Add("JCR/MobileAlphaTestDiffuse", Shader.Find("JCR/MobileSolidAlphaTest"));
		dicReplacerSolid.Add("JCR/MobileNormalSpecular", Shader.Find("JCR/MobileSolid"));

		dicReplacerChess = new Dictionary<string, Shader>();
		dicReplacerChess.Add("JCR/MobileDiffuse", Shader.Find("JCR/MobileChessSpecular"));
		dicReplacerChess.Add("JCR/MobileSpecular", Shader.Find("JCR/MobileChessSpecular"));
		dicReplacerChess.Add("JCR/MobileAlphaTestDiffuse", Shader.Find("JCR/MobileChessAlphaTest"));
		dicReplacerChess.Add("JCR/MobileNormalSpecular", Shader.Find("JCR/MobileChessNormal"));
		
		dicReplacerMono = new Dictionary<string, Shader>();
		dicReplacerMono.Add("JCR/MobileDiffuse", Shader.Find("JCR/MonoSpecular"));
		dicReplacerMono.Add("JCR/MobileSpecular", Shader.Find("JCR/MonoSpecular"));
		dicReplacerMono.Add("JCR/MobileAlphaTestDiffuse", Shader.Find("JCR/MonoAlphaSpecular"));
		dicReplacerMono.Add("JCR/MobileNormalSpecular", Shader.Find("JCR/MonoNormalSpecular"));
	}

	public static string	GetVersionString	()
	{
		// Prints the hundreds, a dot, then the tens and ones digits: 100 gives "1.00".
		return (APPLICATION_VERSION / 100).ToString() + "." + (APPLICATION_VERSION % 100 / 10).ToString() + (APPLICATION_VERSION % 10).ToString();
	}
	public static bool		IsDefined			(string str)
	{
		// An exact, case-sensitive match against the defines list.
		return defines.Contains(str);
	}
}
