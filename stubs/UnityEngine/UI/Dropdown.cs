// Part of the Unity engine stand-in: UnityEngine.UI.Dropdown (options, value, caption; no pop-up list).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] string m_Text;
			[SerializeField] Sprite m_Image;

			public OptionData() { }
			public OptionData(string text) { m_Text = text; }
			public OptionData(Sprite image) { m_Image = image; }
			public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }

			public string text { get { return m_Text; } set { m_Text = value; } }
			public Sprite image { get { return m_Image; } set { m_Image = value; } }
		}

		[Serializable]
		public class OptionDataList
		{
			[SerializeField] List<OptionData> m_Options = new List<OptionData>();
			public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
		}

		[Serializable] public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] RectTransform m_Template;
		[SerializeField] Text m_CaptionText;
		[SerializeField] Image m_CaptionImage;
		[SerializeField] Text m_ItemText;
		[SerializeField] Image m_ItemImage;
		[SerializeField] int m_Value;
		[SerializeField] OptionDataList m_Options = new OptionDataList();
		[SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

		public RectTransform template { get { return m_Template; } set { m_Template = value; RefreshShownValue(); } }
		public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
		public Image captionImage { get { return m_CaptionImage; } set { m_CaptionImage = value; RefreshShownValue(); } }
		public Text itemText { get { return m_ItemText; } set { m_ItemText = value; } }
		public Image itemImage { get { return m_ItemImage; } set { m_ItemImage = value; } }
		public List<OptionData> options { get { return m_Options.options; } set { m_Options.options = value; RefreshShownValue(); } }
		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		// Setting value clamps it to the options, shows the option and fires onValueChanged when it
		// changed (nothing happens while there are no options).
		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || options.Count == 0) return;
				m_Value = Mathf.Clamp(value, 0, options.Count - 1);
				RefreshShownValue();
				m_OnValueChanged.Invoke(m_Value);
			}
		}

		// The option list template stays hidden (no list pops up here).
		protected override void Awake()
		{
			base.Awake();
			if (m_CaptionImage != null) m_CaptionImage.enabled = m_CaptionImage.sprite != null;
			if (m_Template != null) m_Template.gameObject.SetActive(false);
		}

		protected override void Start()
		{
			base.Start();
			RefreshShownValue();
		}

		public void RefreshShownValue()
		{
			OptionData data = new OptionData();
			if (options.Count > 0) data = options[Mathf.Clamp(m_Value, 0, options.Count - 1)];
			if (m_CaptionText != null) m_CaptionText.text = data.text ?? "";
			if (m_CaptionImage != null)
			{
				m_CaptionImage.sprite = data.image;
				m_CaptionImage.enabled = m_CaptionImage.sprite != null;
			}
		}

		public void AddOptions(List<OptionData> options) { this.options.AddRange(options); RefreshShownValue(); }
		public void AddOptions(List<string> options)
		{
			for (int i = 0; i < options.Count; i++) this.options.Add(new OptionData(options[i]));
			RefreshShownValue();
		}
		public void AddOptions(List<Sprite> options)
		{
			for (int i = 0; i < options.Count; i++) this.options.Add(new OptionData(options[i]));
			RefreshShownValue();
		}
		public void ClearOptions()
		{
			options.Clear();
			m_Value = 0;
			RefreshShownValue();
		}

		/// <summary>
		/// Both are empty here, whereas Unity builds and removes the pop-up option list.
		/// </summary>
		public void Show() { }
		public void Hide() { }
	}
}
