/*
 * Runs timed colour, alpha and scale changes on one UI object. ChangeColor records start and
 * target values, and Update lerps between them on unscaled time until _apply reaches rate 1, then
 * disables the component and may hide the object. WaitFadeIn and LateFadeOut store a pending
 * change that Update hands to ChangeColor once the watched object is active or the delay has
 * passed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Colour, alpha and scale change of one UI object over unscaled time. The component is enabled
/// while a change runs and disables itself when it ends, so callers wait on enabled or OnChanging.
/// With onlyCanvasGroup only the CanvasGroup alpha changes.
/// </summary>
public class UIColorAnim : MonoBehaviour
{
	public bool onlyCanvasGroup;

	Graphic graphic;
	CanvasGroup group;
	bool init;

	Color colFrom, colTo;
	Vector3 scaleFrom, scaleTo;
	float timeToStart, duration;
	bool deactivateAtEnd;
	bool changing;

	// delayed starts (WaitFadeIn, LateFadeOut)
	GameObject waitTarget;
	/// <summary>
	/// A value of -1 means no delayed start is pending, and both Update and OnChanging test for
	/// &gt;= 0.
	/// </summary>
	float timeToBegin = -1f;
	Color pendingCol;
	float pendingTime;
	bool pendingDeactivate;

	void _init()
	{
		if (init)
			return;
		init = true;
		graphic = GetComponent<Graphic>();
		group = GetComponent<CanvasGroup>();
	}

	Color GetColor()
	{
		_init();
		// With no Graphic, the colour reads as white with the group's alpha, or as opaque when
		// there is no group either.
		if (onlyCanvasGroup || graphic == null)
			return new Color(1f, 1f, 1f, group ? group.alpha : 1f);
		return graphic.color;
	}

	void SetColor(Color col)
	{
		_init();
		if (!onlyCanvasGroup && graphic != null)
			graphic.color = col;
		else if (group)
			group.alpha = col.a;
	}

	public void ChangeColor(Color col, float time, bool deactivate = false, float scale = 1f)
	{
		_init();
		waitTarget = null;
		timeToBegin = -1f;
		gameObject.SetActive(true);

		colFrom = GetColor();
		colTo = col;
		scaleFrom = transform.localScale;
		scaleTo = Vector3.one * scale;
		duration = time;
		deactivateAtEnd = deactivate;
		timeToStart = Time.unscaledTime;
		changing = true;
		enabled = true;

		// A zero time jumps straight to the end, so _apply disables the component, and may hide
		// the object, before this returns.
		if (time <= 0f)
			_apply(1f);
	}

	public void FadeIn(float time)
	{
		Color col = GetColor();
		col.a = 1f;
		// The target scale is uniform, so y and z become the current x scale.
		ChangeColor(col, time, false, transform.localScale.x);
	}

	public void FadeOut(float time)
	{
		Color col = GetColor();
		col.a = 0f;
		ChangeColor(col, time, true, transform.localScale.x);
	}

	/// <summary>Hides the object now and fades it in once target becomes active.</summary>
	public void WaitFadeIn(GameObject target, float time)
	{
		Color col = GetColor();
		col.a = 0f;
		ChangeColor(col, 0f, false, transform.localScale.x);
		col.a = 1f;
		pendingCol = col;
		pendingTime = time;
		pendingDeactivate = false;
		// This is set after ChangeColor because that call clears waitTarget and its zero-time
		// _apply disables the component, which is why enabled is turned back on.
		waitTarget = target;
		enabled = true;
	}

	/// <summary>Fades the object out after delay seconds.</summary>
	public void LateFadeOut(float delay, float time = 0.5f)
	{
		_init();
		Color col = GetColor();
		col.a = 0f;
		pendingCol = col;
		pendingTime = time;
		pendingDeactivate = true;
		waitTarget = null;
		timeToBegin = Time.unscaledTime + delay;
		// The object is not activated here, so the countdown only runs while it is already active.
		changing = false;
		enabled = true;
	}

	public IEnumerator OnChanging()
	{
		while (enabled && (changing || waitTarget != null || timeToBegin >= 0f))
			yield return null;
	}

	void Update()
	{
		if (waitTarget != null)
		{
			if (waitTarget.activeInHierarchy)
			{
				waitTarget = null;
				ChangeColor(pendingCol, pendingTime, pendingDeactivate, transform.localScale.x);
			}
			return;
		}

		if (timeToBegin >= 0f)
		{
			if (Time.unscaledTime >= timeToBegin)
			{
				timeToBegin = -1f;
				ChangeColor(pendingCol, pendingTime, pendingDeactivate, transform.localScale.x);
			}
			return;
		}

		if (!changing)
		{
			enabled = false;
			return;
		}

		// For example, a duration of 0.5 with 0.25 s elapsed gives rate 0.5, halfway between the
		// from and to values.
		float rate = duration > 0f ? Mathf.Clamp01((Time.unscaledTime - timeToStart) / duration) : 1f;
		_apply(rate);
	}

	void _apply(float rate)
	{
		SetColor(Color.Lerp(colFrom, colTo, rate));
		transform.localScale = Vector3.Lerp(scaleFrom, scaleTo, rate);

		if (rate < 1f)
			return;

		changing = false;
		enabled = false;
		if (deactivateAtEnd)
			gameObject.SetActive(false);
	}
}
