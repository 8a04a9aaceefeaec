// Part of the Unity engine stand-in: UnityEngine.UI.CanvasScaler (sets the root canvas's scale and size from the screen).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	[DisallowMultipleComponent]
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
		public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
		public enum Unit { Centimeters = 0, Millimeters = 1, Inches = 2, Points = 3, Picas = 4 }

		[SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
		[SerializeField] protected float m_ReferencePixelsPerUnit = 100f;
		[SerializeField] protected float m_ScaleFactor = 1f;
		[SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
		[SerializeField] protected ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
		[Range(0f, 1f)] [SerializeField] protected float m_MatchWidthOrHeight;
		[SerializeField] protected Unit m_PhysicalUnit = Unit.Points;
		[SerializeField] protected float m_FallbackScreenDPI = 96f;
		[SerializeField] protected float m_DefaultSpriteDPI = 96f;
		[SerializeField] protected float m_DynamicPixelsPerUnit = 1f;

		public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
		public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); } }
		public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
		public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }
		public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
		public Unit physicalUnit { get { return m_PhysicalUnit; } set { m_PhysicalUnit = value; } }
		public float fallbackScreenDPI { get { return m_FallbackScreenDPI; } set { m_FallbackScreenDPI = value; } }
		public float defaultSpriteDPI { get { return m_DefaultSpriteDPI; } set { m_DefaultSpriteDPI = value; } }
		public float dynamicPixelsPerUnit { get { return m_DynamicPixelsPerUnit; } set { m_DynamicPixelsPerUnit = value; } }

		protected override void OnEnable()
		{
			base.OnEnable();
			Handle();
		}

		protected virtual void Update() { Handle(); }

		// The scale the engine would give the canvas for the current screen.
		public float ComputeScaleFactor()
		{
			switch (m_UiScaleMode)
			{
				case ScaleMode.ScaleWithScreenSize:
					{
						float w = Screen.width, h = Screen.height;
						if (m_ReferenceResolution.x <= 0f || m_ReferenceResolution.y <= 0f || w <= 0f || h <= 0f) return 1f;
						switch (m_ScreenMatchMode)
						{
							case ScreenMatchMode.Expand:
								return Mathf.Min(w / m_ReferenceResolution.x, h / m_ReferenceResolution.y);
							case ScreenMatchMode.Shrink:
								return Mathf.Max(w / m_ReferenceResolution.x, h / m_ReferenceResolution.y);
							default:
								{
									float logWidth = Mathf.Log(w / m_ReferenceResolution.x, 2f);
									float logHeight = Mathf.Log(h / m_ReferenceResolution.y, 2f);
									float avg = Mathf.Lerp(logWidth, logHeight, m_MatchWidthOrHeight);
									return Mathf.Pow(2f, avg);
								}
						}
					}
				// Always 1 here, unlike Unity, which works this mode's scale out from the screen
				// DPI (or fallbackScreenDPI), physicalUnit and defaultSpriteDPI.
				case ScaleMode.ConstantPhysicalSize:
					return 1f;
				default:
					return m_ScaleFactor;
			}
		}

		// A root screen-space canvas covers the screen, as the engine places it: its rect is the
		// screen size over the scale; an overlay canvas sits at the screen centre with world units
		// = pixels; a camera canvas faces its camera at planeDistance, scaled to fill the view.
		protected virtual void Handle()
		{
			Canvas canvas = GetComponent<Canvas>();
			if (canvas == null || !canvas.isRootCanvas) return;
			// A world-space canvas also gets this scale here, whereas Unity gives it
			// dynamicPixelsPerUnit instead.
			float scale = ComputeScaleFactor();
			canvas.scaleFactor = scale;
			canvas.referencePixelsPerUnit = m_ReferencePixelsPerUnit;
			if (canvas.renderMode == RenderMode.WorldSpace) return;
			RectTransform rt = transform as RectTransform;
			if (rt == null || Screen.width <= 0 || Screen.height <= 0) return;
			Vector2 size = new Vector2(Screen.width / scale, Screen.height / scale);
			if (rt.sizeDelta != size) rt.sizeDelta = size;
			Camera cam = canvas.renderMode == RenderMode.ScreenSpaceCamera ? canvas.worldCamera : null;
			if (cam == null)
			{
				rt.rotation = Quaternion.identity;
				rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
				rt.localScale = new Vector3(scale, scale, scale);
			}
			else
			{
				float d = canvas.planeDistance;
				float viewHeight = cam.orthographic ? cam.orthographicSize * 2f : 2f * d * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
				float s = viewHeight / size.y;
				rt.rotation = cam.transform.rotation;
				rt.position = cam.transform.position + cam.transform.rotation * Vector3.forward * d;
				rt.localScale = new Vector3(s, s, s);
			}
		}
	}
}
