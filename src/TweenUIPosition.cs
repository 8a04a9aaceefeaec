using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves the object's anchored position through the added points in order; each point is reached
/// in its own time, shaped by algType. The tween ends at the last point.
/// </summary>
public class TweenUIPosition : TweenUI
{
	List<TweenPoint> listPoint = new List<TweenPoint>();
	int curIdx;
	Vector2 posFrom;
	float timeToPoint;

	public void Add(TweenPoint point)
	{
		listPoint.Add(point);
	}

	RectTransform rt { get { return transform as RectTransform; } }

	protected override void OnBegin()
	{
		curIdx = 0;
		posFrom = rt.anchoredPosition;
		timeToPoint = Time.unscaledTime;
	}

	protected override bool OnTween(float rate)
	{
		while (curIdx < listPoint.Count)
		{
			TweenPoint pt = listPoint[curIdx];
			float r = pt.time > 0f ? (Time.unscaledTime - timeToPoint) / pt.time : 1f;
			if (r < 1f)
			{
				rt.anchoredPosition = Vector2.Lerp(posFrom, pt.pos, Eval(algType, r));
				return true;
			}

			rt.anchoredPosition = pt.pos;
			posFrom = pt.pos;
			timeToPoint += pt.time;
			curIdx++;
		}
		return false;
	}

	protected override void Apply(float t)
	{
	}
}
