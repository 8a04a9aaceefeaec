// Part of the Unity engine stand-in: UnityEngine.UI.Slider (value within min/max; onValueChanged; set by a press and a drag).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Unlike Unity's Slider, this stub never moves the fill or handle rects when the value
	/// changes.
	/// </summary>
	public class Slider : Selectable, IDragHandler
	{
		public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }

		[Serializable] public class SliderEvent : UnityEvent<float> { }

		[SerializeField] RectTransform m_FillRect;
		[SerializeField] RectTransform m_HandleRect;
		[SerializeField] Direction m_Direction = Direction.LeftToRight;
		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] protected float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; } }
		public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
		public float minValue { get { return m_MinValue; } set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value); } } }
		public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { if (m_WholeNumbers != value) { m_WholeNumbers = value; Set(m_Value); } } }
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public virtual float value
		{
			get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
			set { Set(value); }
		}
		public float normalizedValue
		{
			get
			{
				if (Mathf.Approximately(m_MinValue, m_MaxValue)) return 0f;
				return Mathf.InverseLerp(m_MinValue, m_MaxValue, value);
			}
			set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
		}

		float ClampValue(float input)
		{
			float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_WholeNumbers) v = Mathf.Round(v);
			return v;
		}

		// As in the engine, a press sets the value where the finger is along the handle's area (the
		// slider's own rect when it has no handle), and a drag moves it with the finger.
		public override void OnPointerDown(PointerEventData eventData) { UpdateDrag(eventData); }
		public virtual void OnDrag(PointerEventData eventData) { UpdateDrag(eventData); }
		/// <summary>
		/// Unity's slider ignores presses with any button but the left one. A press on its handle
		/// keeps the grab offset and leaves the value. With no handle, Unity measures along the
		/// fill's parent, and it does nothing without either. This stub does none of these and
		/// falls back to its own rect.
		/// </summary>
		void UpdateDrag(PointerEventData eventData)
		{
			RectTransform area = m_HandleRect != null ? m_HandleRect.parent as RectTransform : transform as RectTransform;
			int axis = m_Direction >= Direction.BottomToTop ? 1 : 0;
			Vector2 local;
			if (!IsInteractable() || area == null || area.rect.size[axis] <= 0f
				|| !RectTransformUtility.ScreenPointToLocalPointInRectangle(area, eventData.position, eventData.pressEventCamera, out local))
				return;
			float val = Mathf.Clamp01((local - area.rect.position)[axis] / area.rect.size[axis]);
			normalizedValue = m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom ? 1f - val : val;
		}

		protected virtual void Set(float input) { Set(input, true); }
		protected virtual void Set(float input, bool sendCallback)
		{
			float newValue = ClampValue(input);
			if (m_Value == newValue) return;
			m_Value = newValue;
			if (sendCallback) m_OnValueChanged.Invoke(newValue);
		}
	}
}
