// Part of the Unity engine stand-in: UnityEngine.EventSystems (EventSystem, event data, pointer and drag handler interfaces, RaycastResult).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

	public class BaseEventData
	{
		readonly EventSystem m_EventSystem;
		bool m_Used;
		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
		public bool used { get { return m_Used; } }
		public void Use() { m_Used = true; }
		public GameObject selectedObject
		{
			get { return (object)m_EventSystem == null ? null : m_EventSystem.currentSelectedGameObject; }
			set { if ((object)m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value); }
		}
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public int pointerId;
		public Vector2 position;
		public Vector2 pressPosition;
		public InputButton button;
		public int clickCount;
		public GameObject pointerEnter;
		public GameObject pointerPress;
		public RaycastResult pointerCurrentRaycast;
		public Camera pressEventCamera;
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
		public BaseRaycaster module;
		public float distance;
		public float index;
		public int depth;
		public Vector2 screenPosition;
	}

	public abstract class BaseRaycaster : UIBehaviour
	{
		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_Systems = new List<EventSystem>();
		GameObject m_Selected;

		public static EventSystem current
		{
			get { return s_Systems.Count > 0 ? s_Systems[0] : null; }
			set { s_Systems.Remove(value); s_Systems.Insert(0, value); }
		}

		/// <summary>
		/// Unity's own EventSystem defaults this drag threshold to 10 pixels, not 5.
		/// </summary>
		public int pixelDragThreshold = 5;
		public GameObject currentSelectedGameObject { get { return m_Selected; } }
		/// <summary>
		/// This only stores the object. Unity would also send a deselect event to the old selection
		/// and a select event to the new one, and this stub sends neither.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected) { m_Selected = selected; }

		// No real pointer is over anything: the console drives the UI directly.
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }

		protected override void OnEnable() { base.OnEnable(); s_Systems.Add(this); }
		protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }
	}
}
