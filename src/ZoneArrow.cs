/*
 * Pulses the object's scale and spins it about z using unscaled time, pausing while its parent
 * page is not focused; the scale follows |sin|, so it peaks speed times per second.
 */
using UnityEngine;

public class ZoneArrow : MonoBehaviour
{
	public float speed = 1;
	public float minScale = 1;
	public float maxScale = 1.3f;
	public float rotSpeed = 180;

	float timer;
	Page  parentPage;
	bool  first = true;

	void OnEnable()
	{
		timer = 0;
	}

	void Update()
	{
		if(first)
		{
			// The parent page is looked up once, on the first Update; without one, the arrow
			// animates regardless of focus.
			parentPage = GetComponentInParent<Page>();

			first = false;
		}

		if(parentPage != null && PageMgr.focused != parentPage)
			return;

		timer += Time.unscaledDeltaTime;
		float scale = minScale + Mathf.Abs(Mathf.Sin(timer * Mathf.PI * speed)) * (maxScale - minScale);
		transform.localScale = Vector3.one * scale;

		transform.localEulerAngles = transform.localEulerAngles + Vector3.forward * rotSpeed * Time.unscaledDeltaTime;
	}	
}
