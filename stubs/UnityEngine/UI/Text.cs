// Part of the Unity engine stand-in: UnityEngine.UI.Text (holds the string and settings; preferred size estimated).
using System.Text;

namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField] Font m_Font;
		[SerializeField] int m_FontSize = 14;
		[SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
		[SerializeField] bool m_BestFit;
		[SerializeField] int m_MinSize = 10;
		[SerializeField] int m_MaxSize = 40;
		[SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
		[SerializeField] bool m_AlignByGeometry;
		[SerializeField] bool m_RichText = true;
		[SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
		[SerializeField] VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
		[SerializeField] float m_LineSpacing = 1f;
		[SerializeField] protected string m_Text = string.Empty;

		// Never null, as in Unity: setting null stores "".
		public virtual string text
		{
			get { return m_Text; }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					if (string.IsNullOrEmpty(m_Text)) return;
					m_Text = "";
					SetVerticesDirty();
				}
				else if (m_Text != value)
				{
					m_Text = value;
					SetVerticesDirty();
					SetLayoutDirty();
				}
			}
		}

		public Font font { get { return m_Font; } set { m_Font = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
		public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
		public int resizeTextMinSize { get { return m_MinSize; } set { m_MinSize = value; } }
		public int resizeTextMaxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }
		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
		public bool alignByGeometry { get { return m_AlignByGeometry; } set { m_AlignByGeometry = value; } }
		public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
		public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
		public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; } }
		public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
		public float pixelsPerUnit { get { return 1f; } }

		public override Texture mainTexture
		{
			get { return font != null && font.material != null ? font.material.mainTexture : null; }
		}

		// Preferred size, estimated without glyphs: a wide (CJK/Hangul/full-width) character is fontSize
		// wide, any other character fontSize/2; a line is fontSize*1.15 high, later lines spaced by
		// lineSpacing. Rich-text tags count for nothing. preferredWidth is the widest line unwrapped;
		// preferredHeight wraps at the rect's width when horizontalOverflow is Wrap.
		public const float kLineHeight = 1.15f;

		public virtual float preferredWidth
		{
			get
			{
				string s = VisibleText();
				if (s.Length == 0) return 0f;
				float best = 0f;
				foreach (string line in s.Split('\n'))
					best = Mathf.Max(best, MeasureWidth(line, 0, line.Length));
				return best;
			}
		}

		public virtual float preferredHeight
		{
			get
			{
				string s = VisibleText();
				if (s.Length == 0) return 0f;
				float maxWidth = float.PositiveInfinity;
				if (m_HorizontalOverflow == HorizontalWrapMode.Wrap)
				{
					RectTransform rt = rectTransform;
					if (rt != null && rt.rect.width > 0f) maxWidth = rt.rect.width;
				}
				int lines = 0;
				foreach (string line in s.Split('\n'))
					lines += CountWrappedLines(line, maxWidth);
				return m_FontSize * kLineHeight * (1f + (lines - 1) * m_LineSpacing);
			}
		}

		public virtual float minWidth { get { return 0f; } }
		public virtual float minHeight { get { return 0f; } }
		public virtual float flexibleWidth { get { return -1f; } }
		public virtual float flexibleHeight { get { return -1f; } }

		// The text without rich-text tags (when rich text is on) and without '\r'.
		public string VisibleText()
		{
			string s = m_Text ?? "";
			if (m_RichText && s.IndexOf('<') >= 0) s = StripTags(s);
			return s.Replace("\r", "");
		}

		static readonly string[] s_Tags = { "b", "i", "color", "size", "material", "quad" };

		static string StripTags(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			int i = 0;
			while (i < s.Length)
			{
				if (s[i] == '<')
				{
					int close = s.IndexOf('>', i + 1);
					if (close > i)
					{
						string tag = s.Substring(i + 1, close - i - 1).TrimStart('/');
						int cut = tag.IndexOfAny(new[] { '=', ' ' });
						string tagName = (cut >= 0 ? tag.Substring(0, cut) : tag).ToLowerInvariant();
						if (System.Array.IndexOf(s_Tags, tagName) >= 0)
						{
							i = close + 1;
							continue;
						}
					}
				}
				sb.Append(s[i]);
				i++;
			}
			return sb.ToString();
		}

		static bool IsWide(char c)
		{
			return (c >= 0x1100 && c <= 0x11FF) || (c >= 0x2E80 && c <= 0xA4CF) || (c >= 0xAC00 && c <= 0xD7AF)
				|| (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFF00 && c <= 0xFF60) || (c >= 0xFFE0 && c <= 0xFFE6);
		}

		float CharWidth(char c) { return IsWide(c) ? m_FontSize : m_FontSize * 0.5f; }

		float MeasureWidth(string s, int start, int end)
		{
			float w = 0f;
			for (int i = start; i < end; i++) w += CharWidth(s[i]);
			return w;
		}

		// Greedy wrap: breaks after spaces or between wide characters; a word wider than the line
		// is broken between characters.
		int CountWrappedLines(string line, float maxWidth)
		{
			if (float.IsPositiveInfinity(maxWidth) || line.Length == 0) return 1;
			int lines = 1;
			float x = 0f;
			int i = 0;
			while (i < line.Length)
			{
				// one unit: a wide char, a run of spaces, or a word of narrow non-space chars
				int j = i + 1;
				if (!IsWide(line[i]))
				{
					bool space = line[i] == ' ';
					while (j < line.Length && !IsWide(line[j]) && (line[j] == ' ') == space) j++;
				}
				float w = MeasureWidth(line, i, j);
				bool isSpace = line[i] == ' ';
				if (x + w <= maxWidth || isSpace)
				{
					x += w;
				}
				else if (w <= maxWidth)
				{
					lines++;
					x = w;
				}
				else
				{
					for (int k = i; k < j; k++)
					{
						float cw = CharWidth(line[k]);
						if (x + cw > maxWidth && x > 0f) { lines++; x = 0f; }
						x += cw;
					}
				}
				i = j;
			}
			return lines;
		}
	}
}
