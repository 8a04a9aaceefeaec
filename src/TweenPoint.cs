using UnityEngine;

/// <summary>One waypoint of a TweenUIPosition: the anchored position to reach and the time to get there.</summary>
public class TweenPoint
{
	public Vector2 pos;
	public float time;

	public TweenPoint(float x, float y, float time)
	{
		this.pos = new Vector2(x, y);
		this.time = time;
	}
}
