// Part of the Unity engine stand-in: UnityEngine.Font (an asset with a name; no glyphs).
namespace UnityEngine
{
	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }

		public int fontSize { get { return 0; } }
		public bool dynamic { get { return true; } }
		public Material material { get; set; }
		public string[] fontNames { get; set; }

		public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname); }
	}
}
