// Part of the Unity engine stand-in: UnityEngine.UI.InputField (text with limit, label update and events).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
		public enum InputType { Standard = 0, AutoCorrect = 1, Password = 2 }
		public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }

		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] protected Text m_TextComponent;
		[SerializeField] protected Graphic m_Placeholder;
		[SerializeField] ContentType m_ContentType = ContentType.Standard;
		[SerializeField] InputType m_InputType = InputType.Standard;
		[SerializeField] LineType m_LineType = LineType.SingleLine;
		[SerializeField] int m_CharacterLimit;
		[SerializeField] char m_AsteriskChar = '*';
		[SerializeField] bool m_ReadOnly;
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] protected string m_Text = string.Empty;
		[NonSerialized] bool m_Focused;

		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
		public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }
		public ContentType contentType
		{
			get { return m_ContentType; }
			set
			{
				// Only inputType follows here, whereas in Unity a preset content type also sets
				// lineType, keyboard type and character validation.
				m_ContentType = value;
				if (value == ContentType.Password || value == ContentType.Pin) m_InputType = InputType.Password;
				else if (value != ContentType.Custom) m_InputType = InputType.Standard;
			}
		}
		public InputType inputType { get { return m_InputType; } set { m_InputType = value; } }
		public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
		public bool multiLine { get { return m_LineType != LineType.SingleLine; } }
		public int characterLimit
		{
			get { return m_CharacterLimit; }
			set
			{
				m_CharacterLimit = Math.Max(0, value);
				if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) text = m_Text.Substring(0, m_CharacterLimit);
			}
		}
		public char asteriskChar { get { return m_AsteriskChar; } set { m_AsteriskChar = value; UpdateLabel(); } }
		public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public bool isFocused { get { return m_Focused; } }

		// Setting text cuts it to characterLimit (and to one line for SingleLine), shows it in the
		// label, toggles the placeholder and fires onValueChanged when it changed.
		public string text
		{
			get { return m_Text; }
			set
			{
				if (value == null) value = "";
				value = value.Replace("\0", string.Empty);
				if (m_LineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
				// No character validation happens here, so an IntegerNumber or Alphanumeric field
				// keeps any character, whereas Unity drops the characters its content type
				// rejects.
				if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
				if (m_Text == value) return;
				m_Text = value;
				UpdateLabel();
				m_OnValueChanged.Invoke(m_Text);
			}
		}

		public void ActivateInputField() { m_Focused = true; }
		public void DeactivateInputField()
		{
			if (!m_Focused) return;
			m_Focused = false;
			m_OnEndEdit.Invoke(m_Text);
		}

		// Stand-in for typing on the device keyboard: sets the text and ends the edit.
		public void Type(string value)
		{
			if (!IsActive() || !IsInteractable() || m_ReadOnly) return;
			m_Focused = true;
			text = value;
			DeactivateInputField();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			UpdateLabel();
		}

		protected void UpdateLabel()
		{
			if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
			if (m_TextComponent != null)
			{
				string shown = m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
				m_TextComponent.text = shown;
			}
		}

		public void ForceLabelUpdate() { UpdateLabel(); }
	}
}
