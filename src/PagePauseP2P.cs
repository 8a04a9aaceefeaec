/*
 * Counts down while waiting for a named peer, ticking a sound each whole second and switching to a
 * second message once the count reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;


public class PagePauseP2P : PageTiny
{

	public static PagePauseP2P obj;

	public Text waitFor;

	public Text second;

	private string nick = string.Empty;
	private bool dissconnecting = false;
	private float remain = 0;

	void OnEnable()
	{
		obj = this;
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		if(obj == this)
		{
			obj = null;
		}
	}

	public void WaitFor(string nickTo, int remainTo)
	{
		nick = nickTo;
		waitFor.text = STR.Get("UI1766", nick);
		remain = remainTo;

		second.text = remainTo.ToString();
	}

	void Update()
	{
		// Unscaled time keeps the countdown running even when Time.timeScale is 0.
		remain = Mathf.Max(0, remain - Time.unscaledDeltaTime);

		var sec = ((int)remain).ToString();
		// The sound plays only when the displayed whole second changes: 5 drops to 4.98 on the
		// first frame, which shows "4" and ticks.
		if(second.text != sec)
		{
			ContainerSys.SoundContainer.single.Play("count", 1f);
			second.text = sec;
		}

		// The flag makes the message switch happen once.
		if(!dissconnecting && remain == 0)
		{
			dissconnecting = true;
			waitFor.text = STR.Get("UI1767", nick);
		}
	}
}
