using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One spinning digit of the lucky event (PageLuckyEvent): Start spins it, SetResult makes it stop
/// on a digit after a number of seconds, update runs it every frame, Flashing lights the digit
/// briefly, Reset stops it where it is.
/// </summary>
public class ChangeNum
{
	const float SPIN_STEP = 0.05f;		// seconds per digit while spinning

	Text text;
	bool spinning;
	bool bLast;
	int cur;
	int result = -1;
	float timeToStop;
	float timeToStep;

	public bool isComplete { get; private set; }

	public void SetUI(Text txt)
	{
		text = txt;
		isComplete = true;
	}

	/// <summary>Starts spinning; last marks the digit that stops last.</summary>
	public void Start(bool last)
	{
		bLast = last;
		spinning = true;
		isComplete = false;
		result = -1;
		timeToStep = Time.realtimeSinceStartup;
	}

	/// <summary>The digit stops on num once stopAfter seconds have passed.</summary>
	public void SetResult(int num, float stopAfter)
	{
		result = num;
		timeToStop = Time.realtimeSinceStartup + stopAfter;
	}

	public void update()
	{
		if (!spinning)
			return;

		float now = Time.realtimeSinceStartup;
		if (result >= 0 && now >= timeToStop)
		{
			cur = result;
			text.text = cur.ToString();
			spinning = false;
			isComplete = true;
			return;
		}

		if (now >= timeToStep)
		{
			timeToStep = now + SPIN_STEP;
			cur = (cur + 1) % 10;
			text.text = cur.ToString();
		}
	}

	public void Flashing(float time)
	{
		UIColorAnim anim = text.GetComponent<UIColorAnim>();
		if (anim == null)
			anim = text.gameObject.AddComponent<UIColorAnim>();

		Color col = text.color;
		text.color = Color.yellow;
		anim.ChangeColor(col, time);
	}

	public void Reset()
	{
		spinning = false;
		isComplete = true;
		result = -1;
	}
}
