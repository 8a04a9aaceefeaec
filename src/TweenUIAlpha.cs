using UnityEngine;
using UnityEngine.UI;

/// <summary>Tweens the alpha of the object's CanvasGroup, or of its Graphic when it has none.</summary>
public class TweenUIAlpha : TweenUI
{
	public float alphaFrom = 0f;
	public float alphaTo = 1f;

	protected override void Apply(float t)
	{
		float alpha = Mathf.Lerp(alphaFrom, alphaTo, t);

		CanvasGroup group = GetComponent<CanvasGroup>();
		if (group)
		{
			group.alpha = alpha;
			return;
		}

		Graphic graphic = GetComponent<Graphic>();
		if (graphic)
		{
			Color col = graphic.color;
			col.a = alpha;
			graphic.color = col;
		}
	}
}
