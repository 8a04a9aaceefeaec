using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A Text whose box follows its text: SetText resizes the object's width to the text's preferred
/// width, so siblings and children anchored to its edge (icons, values) move with the text.
/// </summary>
public class TextFit : MonoBehaviour
{
	Text m_text;

	Text text
	{
		get
		{
			if (m_text == null)
				m_text = GetComponent<Text>();
			return m_text;
		}
	}

	public float preferedWidth
	{
		get { return text.preferredWidth; }
	}

	public void SetText(string str)
	{
		text.text = str;
		Fit();
	}

	public string GetText()
	{
		return text.text;
	}

	public void SetColor(Color col)
	{
		text.color = col;
	}

	void Fit()
	{
		RectTransform rt = transform as RectTransform;
		if (rt != null)
			rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, text.preferredWidth);
	}
}
