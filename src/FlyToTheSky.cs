/*
 * Shows a UI element for showTime seconds, then moves it by flyPos while fading its CanvasGroup
 * over flyTime, and finally destroys or deactivates it. A highlight image fades separately over
 * highlightTime. Timing is unscaled, and OnEnable or SetShowTime restarts the countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyToTheSky : MonoBehaviour
{
	public RectTransform target;
	public CanvasGroup group;
	public Image highlight;
	public float showTime = 1.5f;
	public float highlightTime = 0.25f;
	public float flyTime = 0.5f;
	public Vector3 flyPos = Vector3.up * 10.0f;
	public bool destroy = true;

	float duration = 1.5f;
	float elapsed;

	void OnEnable()
	{
		SetShowTime(showTime);
	}

	public void SetShowTime(float t)
	{
		showTime = t;
		duration = showTime;
		elapsed = 0.0f;
		group.alpha = 1.0f;
	}

	void Update()
	{
		duration -= Time.unscaledDeltaTime;
		if (duration < -flyTime)
		{
			if (destroy)
				Destroy(gameObject);
			else
				gameObject.SetActive(false);
			return;
		}

		if (duration < 0)
		{
			float per = -duration / flyTime;
			
			Vector3 pos = target.position;
			// The offset is added to the current position every frame, so the element speeds up as
			// per grows.
			pos += flyPos * per;
			target.position = pos;

			group.alpha = Mathf.Max(1 + flyTime * 0.25f - per, 0.0f);
		}

		elapsed += Time.unscaledDeltaTime;

		if (highlight != null && highlight.enabled)
		{
			float per = Mathf.Clamp(elapsed / highlightTime, 0.0f, 1.0f);
			float alpha = 1.0f - per;

			Color color = highlight.color;
			color.a = alpha;
			highlight.color = color;

			if (per == 1.0f)
				highlight.enabled = false;
		}
	}
}
