// Part of the Unity engine stand-in: UnityEngine.Canvas, RenderMode (holds settings; draws nothing).
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2,
	}

	[DisallowMultipleComponent]
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		[SerializeField] RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
		[SerializeField] Camera m_Camera;
		[SerializeField] float m_PlaneDistance = 100f;
		[SerializeField] bool m_PixelPerfect;
		/// <summary>
		/// The sorting layer name and ID are held apart here, so setting one leaves the other
		/// unchanged, whereas Unity ties both to one sorting layer.
		/// </summary>
		[SerializeField] bool m_OverrideSorting;
		[SerializeField] int m_SortingOrder;
		[SerializeField] string m_SortingLayerName = "Default";
		[SerializeField] int m_SortingLayerID;
		[SerializeField] int m_TargetDisplay;
		[SerializeField] float m_ScaleFactor = 1f;
		[SerializeField] float m_ReferencePixelsPerUnit = 100f;

		public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
		public float planeDistance { get { return m_PlaneDistance; } set { m_PlaneDistance = value; } }
		public bool pixelPerfect { get { return m_PixelPerfect; } set { m_PixelPerfect = value; } }
		public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
		public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
		public int targetDisplay { get { return m_TargetDisplay; } set { m_TargetDisplay = value; } }
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
		public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }

		public bool isRootCanvas
		{
			get
			{
				Transform p = transform.parent;
				return p == null || p.GetComponentInParent<Canvas>() == null;
			}
		}
		public Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				for (Transform t = transform.parent; t != null; t = t.parent)
				{
					Canvas c = t.GetComponent<Canvas>();
					if (c != null) root = c;
				}
				return root;
			}
		}
		public Rect pixelRect
		{
			get
			{
				RectTransform rt = transform as RectTransform;
				if (rt == null) return new Rect(0f, 0f, Screen.width, Screen.height);
				Rect r = rt.rect;
				return new Rect(0f, 0f, r.width * m_ScaleFactor, r.height * m_ScaleFactor);
			}
		}

		/// <summary>
		/// Empty here, whereas Unity runs the pending layout and graphic updates of all canvases at
		/// once.
		/// </summary>
		public static void ForceUpdateCanvases() { }
	}
}
