// The project's own gradient text (callers name it UnityEngine.UI.TextGradient): a Text drawn
// from color at the top to m_BottomColor at the bottom.
namespace UnityEngine.UI
{
	public class TextGradient : Text
	{
		public Color m_BottomColor = Color.white;
	}
}
