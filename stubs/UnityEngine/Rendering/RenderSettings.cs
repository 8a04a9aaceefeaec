// Part of the Unity engine stand-in: UnityEngine.RenderSettings and QualitySettings (values only).
namespace UnityEngine
{
	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3,
	}

	public sealed class RenderSettings : Object
	{
		public static Material skybox { get; set; }
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static float ambientIntensity { get; set; } = 1f;
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static float fogDensity { get; set; } = 0.01f;
		public static float fogStartDistance { get; set; } = 0f;
		public static float fogEndDistance { get; set; } = 300f;
	}

	public sealed class QualitySettings : Object
	{
		static int s_Level = 1;
		static readonly string[] s_Names = { "Low", "High" };

		/// <summary>
		/// Only these two levels exist, and changing the level here changes none of the other
		/// settings below, where Unity applies the chosen level's values.
		/// </summary>
		public static string[] names { get { return (string[])s_Names.Clone(); } }
		public static int GetQualityLevel() { return s_Level; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			s_Level = Mathf.Clamp(index, 0, s_Names.Length - 1);
		}
		public static void IncreaseLevel() { SetQualityLevel(s_Level + 1); }
		public static void DecreaseLevel() { SetQualityLevel(s_Level - 1); }

		public static float shadowDistance { get; set; } = 150f;
		public static int pixelLightCount { get; set; } = 4;
		public static int antiAliasing { get; set; }
		public static int vSyncCount { get; set; } = 1;
		public static int masterTextureLimit { get; set; }
		public static float lodBias { get; set; } = 1f;
		public static int maximumLODLevel { get; set; }
	}
}
