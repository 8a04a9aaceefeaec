/*
 * Shakes a UI element around its anchored position. Now stores a power and optional time-out, and
 * starts _Now only when no shake is running. Each 0.03 s swing heads toward a point power units
 * away in a new direction. OnDisable restores the position if the element is disabled mid-shake.
 */
using System.Collections;
using UnityEngine;

public class GUIQuake : MonoBehaviour
{
	const float IGNORE_POWER = 4.0f;
	const float REDUCE_RATE = 0.85f;
	const float TIME_LENGTH = 0.03f;

	float power = 0;
	float timeOut = 0;

	bool animating = false;
	Vector2 origin;

	void OnDisable()
	{
		if (animating)
		{
			((RectTransform)transform).anchoredPosition = origin;
			animating = false;
		}
	}

	public void Now(float powerTo, float timeOutTo = 0)
	{
		if (!gameObject.activeInHierarchy)
			return;

		power = powerTo;
		timeOut = timeOutTo;

		//실행 할 시퀀스가 있고 시퀀스 구동 안중일 때 최초 1회 실행
		if (!animating)
		{
			StartCoroutine(_Now());
		}
	}

	IEnumerator _Now()
	{
		animating = true;

		// Backdating by half a swing makes the first swing half as long.
		float start = Time.unscaledTime - TIME_LENGTH * 0.5f;
		float swingStart = start;
		RectTransform rt = (RectTransform)transform;
		
		//시작 포인트
		float angle = UnityEngine.Random.Range(0.0f, 360.0f);
		origin = rt.anchoredPosition;
		Vector2 s = origin;
		Vector2 e = origin + (Vector2)(UnityEngine.Quaternion.Euler(0, 0, angle) * new Vector3(power, 0, 0));

		bool activated = true;

		//이동
		while (activated)
		{
			float elapsed = (Time.unscaledTime - start);
			float rate = Mathf.Min(1.0f, (Time.unscaledTime - swingStart) / TIME_LENGTH);

			rt.anchoredPosition = Vector2.Lerp(s, e, rate);

			//시간 체크
			if (rate >= 1.0f)
			{
				swingStart = Time.unscaledTime;
				angle += UnityEngine.Random.Range(90.0f, 270.0f);
				if (angle > 360.0f)
					angle -= 360.0f;

				if (timeOut == 0)
				{
					// Power 10 runs six swings before it drops below 4 (8.5, 7.2, 6.1, 5.2, 4.4,
					// 3.8); with a time-out, power stays fixed instead.
					power *= REDUCE_RATE;
					if (power < IGNORE_POWER)
						activated = false;
				}
				else
				{
					if (timeOut < elapsed)
						activated = false;
				}

				s = rt.anchoredPosition;
				e = origin + (Vector2)(UnityEngine.Quaternion.Euler(0, 0, angle) * new Vector3(power, 0, 0));
			}
			yield return null;
		}

		rt.anchoredPosition = origin;

		animating = false;
	}
}
