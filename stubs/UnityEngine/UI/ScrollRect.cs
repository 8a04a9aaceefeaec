// Part of the Unity engine stand-in: UnityEngine.UI.ScrollRect (positions content against the viewport; no drag physics).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
		public enum ScrollbarVisibility { Permanent = 0, AutoHide = 1, AutoHideAndExpandViewport = 2 }

		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] RectTransform m_Content;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] MovementType m_MovementType = MovementType.Elastic;
		[SerializeField] float m_Elasticity = 0.1f;
		[SerializeField] bool m_Inertia = true;
		[SerializeField] float m_DecelerationRate = 0.135f;
		[SerializeField] float m_ScrollSensitivity = 1f;
		[SerializeField] RectTransform m_Viewport;
		/// <summary>
		/// Both scrollbars are only stored here, whereas Unity updates their value, size and
		/// visibility from the content.
		/// </summary>
		[SerializeField] Scrollbar m_HorizontalScrollbar;
		[SerializeField] Scrollbar m_VerticalScrollbar;
		[SerializeField] ScrollbarVisibility m_HorizontalScrollbarVisibility;
		[SerializeField] ScrollbarVisibility m_VerticalScrollbarVisibility;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		[NonSerialized] Vector2 m_Velocity;
		[NonSerialized] Vector2 m_PrevPosition;
		[NonSerialized] bool m_HasPrevPosition;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
		public float elasticity { get { return m_Elasticity; } set { m_Elasticity = value; } }
		public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
		public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
		public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public Scrollbar horizontalScrollbar { get { return m_HorizontalScrollbar; } set { m_HorizontalScrollbar = value; } }
		public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }
		public ScrollbarVisibility horizontalScrollbarVisibility { get { return m_HorizontalScrollbarVisibility; } set { m_HorizontalScrollbarVisibility = value; } }
		public ScrollbarVisibility verticalScrollbarVisibility { get { return m_VerticalScrollbarVisibility; } set { m_VerticalScrollbarVisibility = value; } }
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		public void StopMovement() { m_Velocity = Vector2.zero; }

		RectTransform viewRect
		{
			get { return m_Viewport != null ? m_Viewport : transform as RectTransform; }
		}

		// The content's rect in the view's local space (content assumed unrotated).
		bool GetBounds(out Rect view, out Rect contentBounds)
		{
			view = new Rect();
			contentBounds = new Rect();
			RectTransform vr = viewRect;
			if (m_Content == null || vr == null) return false;
			view = vr.rect;
			Rect cr = m_Content.rect;
			Vector3 min = vr.InverseTransformPoint(m_Content.TransformPoint(new Vector3(cr.xMin, cr.yMin, 0f)));
			Vector3 max = vr.InverseTransformPoint(m_Content.TransformPoint(new Vector3(cr.xMax, cr.yMax, 0f)));
			contentBounds = Rect.MinMaxRect(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y), Mathf.Max(min.x, max.x), Mathf.Max(min.y, max.y));
			return true;
		}

		float GetNormalized(int axis)
		{
			Rect view, cb;
			if (!GetBounds(out view, out cb)) return 0f;
			float viewMin = axis == 0 ? view.xMin : view.yMin;
			float contentMin = axis == 0 ? cb.xMin : cb.yMin;
			float viewSize = axis == 0 ? view.width : view.height;
			float contentSize = axis == 0 ? cb.width : cb.height;
			if (contentSize <= viewSize) return viewMin > contentMin ? 1f : 0f;
			return (viewMin - contentMin) / (contentSize - viewSize);
		}

		void SetNormalized(float value, int axis)
		{
			Rect view, cb;
			if (!GetBounds(out view, out cb)) return;
			float viewMin = axis == 0 ? view.xMin : view.yMin;
			float contentMin = axis == 0 ? cb.xMin : cb.yMin;
			float hidden = (axis == 0 ? cb.width - view.width : cb.height - view.height);
			float contentMinWanted = viewMin - value * hidden;
			float delta = contentMinWanted - contentMin;
			if (Mathf.Abs(delta) <= 0.01f) return;
			RectTransform vr = viewRect;
			Vector3 from = vr.TransformPoint(Vector3.zero);
			Vector3 to = vr.TransformPoint(axis == 0 ? new Vector3(delta, 0f, 0f) : new Vector3(0f, delta, 0f));
			Transform parent = m_Content.parent;
			Vector3 localShift = parent != null ? parent.InverseTransformPoint(to) - parent.InverseTransformPoint(from) : to - from;
			Vector2 ap = m_Content.anchoredPosition;
			ap.x += localShift.x;
			ap.y += localShift.y;
			m_Content.anchoredPosition = ap;
			m_Velocity[axis] = 0f;
		}

		// As in the engine, onValueChanged fires once a frame when the position moved.
		protected virtual void LateUpdate()
		{
			// Velocity, inertia and elasticity are only stored here, and Clamped never keeps the
			// content inside the view, whereas Unity's LateUpdate moves and restrains the content
			// each frame.
			if (m_Content == null) return;
			Vector2 pos = normalizedPosition;
			if (m_HasPrevPosition && pos != m_PrevPosition) m_OnValueChanged.Invoke(pos);
			m_PrevPosition = pos;
			m_HasPrevPosition = true;
		}

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
		}
		public float horizontalNormalizedPosition
		{
			get { return GetNormalized(0); }
			set { SetNormalized(value, 0); }
		}
		public float verticalNormalizedPosition
		{
			get { return GetNormalized(1); }
			set { SetNormalized(value, 1); }
		}
	}
}
