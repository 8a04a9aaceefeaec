/*
 * Shows an animated countdown and then starts whatever the current scene is waiting for. SetCount
 * shows each number with a fade and scale-in, and tween completion callbacks chain hide and show
 * steps until the count reaches 1, then call _start_func. The description text pulses in parallel
 * until that point. SetDelay skips the numbers and calls _start_func after a wait. The static obj
 * points at the last enabled instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountDown : MonoBehaviour
{
	public static CountDown obj;

	const float ALPHA_DURATION = 0.15f;
	const float HIDE_ALHPA_START_DELAY = 0.66f;

	public Text textCount;
	public Text textDesc;
	public GameObject objShadow;

	string start_func_cmd = string.Empty;
	bool start_func = false;
	/// <summary>
	/// Number currently shown. Each hide step lowers it by one until it reaches 1.
	/// </summary>
	int COUNT_DOWN;

	void OnEnable ()
	{
		obj = this;
	}
	
	void OnDestroy ()
	{
		if (obj == this)
			obj = null;
	}

	public void SetCount (int count, string desc = "", bool use_shadow = true)
	{
		COUNT_DOWN = count;

		// An empty desc keeps whatever textDesc already holds. If that is empty too, the pulse
		// never starts.
		if (desc.Length > 0)
			textDesc.text = desc;

		objShadow.SetActive (use_shadow);

		_show_count_down ();
		_show_desc ();
	}

	void _show_count_down ()
	{
		textCount.text = COUNT_DOWN.ToString ();

		TweenUIAlpha tweenAlpha = textCount.gameObject.AddComponent<TweenUIAlpha> ();
		tweenAlpha.autoStart = true;
		tweenAlpha.alphaFrom = 0.0f;
		tweenAlpha.alphaTo = 1.0f;
		tweenAlpha.duration = ALPHA_DURATION;
		tweenAlpha.next_function = _hide_count_down;
		tweenAlpha.BeginTween ();

		TweenUIScale tweenScale = textCount.gameObject.AddComponent<TweenUIScale> ();
		tweenScale.autoStart = true;
		tweenScale.scaleFrom = new Vector2 (0.5f, 0.5f);
		tweenScale.scaleTo = new Vector2 (1.0f, 1.0f);
		tweenScale.duration = ALPHA_DURATION;
		tweenScale.algType = TweenUI.Alg.Slower;
		tweenScale.BeginTween ();
	}

	void _hide_count_down ()
	{
		TweenUIAlpha tweenAlpha = textCount.gameObject.AddComponent<TweenUIAlpha> ();
		tweenAlpha.alphaFrom = 1.0f;
		tweenAlpha.alphaTo = 0.0f;
		tweenAlpha.startdelay = HIDE_ALHPA_START_DELAY;
		tweenAlpha.duration = ALPHA_DURATION;

		TweenUIScale tweenScale = textCount.gameObject.AddComponent<TweenUIScale> ();
		tweenScale.scaleFrom = new Vector3 (1.0f, 1.0f);
		tweenScale.scaleTo = new Vector3 (0.5f, 0.5f);
		tweenScale.startdelay = HIDE_ALHPA_START_DELAY;
		tweenScale.duration = ALPHA_DURATION;
		tweenScale.algType = TweenUI.Alg.Slower;
		tweenScale.BeginTween ();

		// At 1 the hide leads into _start_func. Above 1 it leads to the next show, and the
		// decrement below gives that show the lower number, so SetCount(3) shows 3, 2, 1.
		if (COUNT_DOWN <= 1)
			tweenAlpha.next_function = _start_func;
		else
			tweenAlpha.next_function = _show_count_down;

		tweenAlpha.BeginTween ();

		if (COUNT_DOWN > 1)
			COUNT_DOWN--;
	}

	void _show_desc ()
	{
		if (textDesc.text.Length == 0)
			return;
		
		TweenUIAlpha tweenAlpha = textDesc.gameObject.AddComponent<TweenUIAlpha> ();
		tweenAlpha.autoStart = true;
		tweenAlpha.alphaFrom = 0.5f;
		tweenAlpha.alphaTo = 1.0f;
		tweenAlpha.duration = 0.7f;
		tweenAlpha.next_function = _hide_desc;
		tweenAlpha.BeginTween ();
	}
	
	void _hide_desc ()
	{
		if (textDesc.text.Length == 0)
			return;

		TweenUIAlpha tweenAlpha = textDesc.gameObject.AddComponent<TweenUIAlpha> ();
		tweenAlpha.alphaFrom = 1.0f;
		tweenAlpha.alphaTo = 0.5f;
		tweenAlpha.duration = 0.7f;

		// The pulse stops looping once _start_func has run.
		if (start_func == false)
			tweenAlpha.next_function = _show_desc;

		tweenAlpha.BeginTween ();
	}

	void _start_func ()
	{
		start_func = true;

		// Guild war takes priority. In a raid, the object is destroyed if the boss client is gone.
		// Otherwise, with a resurrection page open, "raid_revial" sends a revive request and any
		// other command leaves the dungeon. In any other scene the countdown just destroys itself.
		if (PageGuildWar.obj) {
			PageGuildWar.obj.GuildWarStart ();
		} else if (World.single && World.single.m_eWorldType == World.Type.Raid) {
			if (FenviDex.JBossClient.Obj == null) {
				Destroy (gameObject);
				return;
			}
				
			if (PageRessurection.obj) {
				if (start_func_cmd == "raid_revial")
					FenviDex.JBossClient.Obj.BossRaidRevial_REQ ();
				else if (PagePlayDungeon.obj)
					PagePlayDungeon.obj.ExcuteCommand ("back_scene");
			}
		} else {
			Destroy (gameObject);
		}
	}

	public void SetDelay (float delay, string cmd = "")
	{
		start_func_cmd = cmd;
		// Skips the numbers: the coroutine hides the shadow, waits delay seconds, then runs
		// _start_func with cmd.
		StartCoroutine (_start_delay (delay));
	}

	System.Collections.IEnumerator _start_delay (float delay)
	{
		objShadow.SetActive (false);
		yield return new WaitForSeconds (delay);

		_start_func ();
	}
}
