// Part of the Unity engine stand-in: UnityEngine.UI.GraphicRaycaster (hit-tests the canvas's graphics against a screen point).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : BaseRaycaster
	{
		public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }

		[SerializeField] bool m_IgnoreReversedGraphics = true;
		[SerializeField] protected BlockingObjects m_BlockingObjects = BlockingObjects.None;

		public bool ignoreReversedGraphics { get { return m_IgnoreReversedGraphics; } set { m_IgnoreReversedGraphics = value; } }
		public BlockingObjects blockingObjects { get { return m_BlockingObjects; } set { m_BlockingObjects = value; } }
		public virtual int sortOrderPriority { get { Canvas c = GetComponent<Canvas>(); return c != null ? c.sortingOrder : 0; } }

		// The camera of a screen-space-camera or world canvas; null for an overlay canvas.
		public virtual Camera eventCamera
		{
			get
			{
				Canvas c = GetComponent<Canvas>();
				if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay) return null;
				if (c.renderMode == RenderMode.ScreenSpaceCamera) return c.worldCamera;
				return c.worldCamera != null ? c.worldCamera : Camera.main;
			}
		}

		// Every active, enabled raycast-target graphic of this canvas under the point, front
		// (last drawn, i.e. deepest in hierarchy order) first; graphics in a CanvasGroup that does
		// not block raycasts are skipped.
		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			Camera cam = eventCamera;
			Graphic[] graphics = GetComponentsInChildren<Graphic>();
			List<Graphic> hits = new List<Graphic>();
			foreach (Graphic g in graphics)
			{
				if (g == null || !g.IsActive() || !g.raycastTarget) continue;
				RectTransform rt = g.rectTransform;
				if (rt == null || !RectTransformUtility.RectangleContainsScreenPoint(rt, eventData.position, cam)) continue;
				if (!GroupsBlock(g.transform)) continue;
				hits.Add(g);
			}
			for (int i = hits.Count - 1; i >= 0; i--)
			{
				RaycastResult r = new RaycastResult();
				r.gameObject = hits[i].gameObject;
				r.module = this;
				r.distance = 0f;
				r.index = resultAppendList.Count;
				r.depth = i;
				r.screenPosition = eventData.position;
				resultAppendList.Add(r);
			}
		}

		internal static bool GroupsBlock(Transform t)
		{
			for (; t != null; t = t.parent)
			{
				bool stop = false;
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (!g.enabled) continue;
					if (!g.blocksRaycasts) return false;
					if (g.ignoreParentGroups) stop = true;
				}
				if (stop) break;
			}
			return true;
		}
	}
}
