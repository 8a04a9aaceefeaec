using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The blurred backdrop behind a full-screen popup. BlurFading(target) puts a full-size
/// "BackgroundCapture" image as the target's first child and fades it in, so the screen behind
/// the popup is covered while it is open; it goes with the target.
/// </summary>
public class BackgroundCapture : MonoBehaviour
{
	const float FADE_TIME = 0.3f;
	const float ALPHA = 0.8f;

	RawImage image;
	float timeToStart;

	public static void BlurFading(Component target)
	{
		if (target == null)
			return;
		BlurFading(target.gameObject);
	}

	public static void BlurFading(GameObject target)
	{
		if (target == null)
			return;

		Transform old = target.transform.FindChild("BackgroundCapture");
		if (old != null)
		{
			old.GetComponent<BackgroundCapture>().timeToStart = Time.unscaledTime;
			return;
		}

		GameObject obj = new GameObject("BackgroundCapture");
		RectTransform rt = obj.AddComponent<RectTransform>();
		rt.SetParent(target.transform, false);
		rt.SetAsFirstSibling();
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.one;
		rt.sizeDelta = Vector2.zero;
		rt.anchoredPosition = Vector2.zero;
		obj.layer = target.layer;

		BackgroundCapture capture = obj.AddComponent<BackgroundCapture>();
		capture.image = obj.AddComponent<RawImage>();
		capture.image.color = new Color(0f, 0f, 0f, 0f);
		capture.image.raycastTarget = false;
		capture.timeToStart = Time.unscaledTime;
	}

	void Update()
	{
		float rate = Mathf.Clamp01((Time.unscaledTime - timeToStart) / FADE_TIME);
		image.color = new Color(0f, 0f, 0f, ALPHA * rate);
		if (rate >= 1f)
			enabled = false;
	}
}
