using UnityEngine;

/// <summary>Tweens the local scale (x, y) of the object; z stays as it is.</summary>
public class TweenUIScale : TweenUI
{
	public Vector3 scaleFrom = Vector3.one;
	public Vector3 scaleTo = Vector3.one;

	protected override void Apply(float t)
	{
		Vector3 scale = Vector3.Lerp(scaleFrom, scaleTo, t);
		scale.z = transform.localScale.z;
		transform.localScale = scale;
	}
}
