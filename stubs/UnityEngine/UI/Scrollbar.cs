// Part of the Unity engine stand-in: UnityEngine.UI.Scrollbar (value 0..1 with steps; onValueChanged; moved by a drag).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Unlike Unity's Scrollbar, which pages toward a press outside the handle, drags only with the
	/// left button and moves the handle's anchors when value or size changes, this stub reacts to
	/// no press, drags with any button and never moves the handle.
	/// </summary>
	public class Scrollbar : Selectable, IDragHandler
	{
		public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }

		[Serializable] public class ScrollEvent : UnityEvent<float> { }

		[SerializeField] RectTransform m_HandleRect;
		[SerializeField] Direction m_Direction = Direction.LeftToRight;
		[SerializeField] float m_Value;
		[SerializeField] float m_Size = 0.2f;
		[SerializeField] int m_NumberOfSteps;
		[SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

		public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
		public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
		public int numberOfSteps { get { return m_NumberOfSteps; } set { m_NumberOfSteps = value; Set(m_Value); } }
		public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		float StepSize { get { return m_NumberOfSteps > 1 ? 1f / (m_NumberOfSteps - 1) : 0.1f; } }

		public float value
		{
			get
			{
				float val = m_Value;
				if (m_NumberOfSteps > 1) val = Mathf.Round(val * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
				return val;
			}
			set { Set(value); }
		}

		// As in the engine, a drag puts the handle's centre under the finger, along the handle's
		// area (the scrollbar's own rect when it has no handle), the handle being size of it.
		public virtual void OnDrag(PointerEventData eventData)
		{
			RectTransform area = m_HandleRect != null ? m_HandleRect.parent as RectTransform : transform as RectTransform;
			int axis = m_Direction >= Direction.BottomToTop ? 1 : 0;
			Vector2 local;
			if (!IsInteractable() || area == null
				|| !RectTransformUtility.ScreenPointToLocalPointInRectangle(area, eventData.position, eventData.pressEventCamera, out local))
				return;
			float length = area.rect.size[axis], remaining = length * (1f - m_Size);
			if (remaining <= 0f) return;
			float val = ((local - area.rect.position)[axis] - length * m_Size * 0.5f) / remaining;
			Set(m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom ? 1f - val : val);
		}

		void Set(float input) { Set(input, true); }
		void Set(float input, bool sendCallback)
		{
			float currentValue = m_Value;
			m_Value = Mathf.Clamp01(input);
			if (currentValue == value) return;
			if (sendCallback) m_OnValueChanged.Invoke(value);
		}
	}
}
