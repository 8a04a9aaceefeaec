using UnityEngine;

/// <summary>
/// Base of the UI tweens. BeginTween starts the tween after startdelay; it runs over duration on
/// unscaled time, shaped by algType, then calls next_function, disables itself and, with
/// autoDestory, removes the component. With autoStart the tween begins by itself in Start.
/// </summary>
public abstract class TweenUI : MonoBehaviour
{
	public enum Alg
	{
		Linear,
		Slower,		// starts fast, slows down at the end
		Faster,		// starts slow, speeds up at the end
	}

	public delegate void NextFunction();

	public Alg algType = Alg.Linear;
	public float duration = 1f;
	public float startdelay = 0f;
	public bool autoStart;
	public bool autoDestory;
	public NextFunction next_function;

	protected bool begun;
	protected bool started;
	float timeToStart;

	protected virtual void Start()
	{
		if (autoStart && !begun)
			BeginTween();
	}

	public virtual void BeginTween()
	{
		begun = true;
		started = false;
		timeToStart = Time.unscaledTime + startdelay;
		enabled = true;
	}

	public static float Eval(Alg alg, float rate)
	{
		rate = Mathf.Clamp01(rate);
		switch (alg)
		{
			case Alg.Slower: return 1f - (1f - rate) * (1f - rate);
			case Alg.Faster: return rate * rate;
			default: return rate;
		}
	}

	protected virtual void Update()
	{
		if (!begun)
			return;

		float now = Time.unscaledTime;
		if (now < timeToStart)
			return;

		if (!started)
		{
			started = true;
			OnBegin();
		}

		float rate = duration > 0f ? (now - timeToStart) / duration : 1f;
		if (OnTween(rate))
			return;

		begun = false;
		enabled = false;
		if (next_function != null)
			next_function();
		if (autoDestory)
			Destroy(this);
	}

	/// <summary>Called once when the delay has passed.</summary>
	protected virtual void OnBegin() { }

	/// <summary>Applies the tween at a raw rate (0..1+); returns false when it has ended.</summary>
	protected virtual bool OnTween(float rate)
	{
		Apply(Eval(algType, rate));
		return rate < 1f;
	}

	protected abstract void Apply(float t);
}
