/*
 * Adds the attack controls to the moving-battle HUD: skill buttons with an animated show and hide,
 * a gauge shared by the charge and life-timer displays, a combo counter, and button input
 * forwarded to the main hero. rateShowAtkBtn is the single value from 0 to 1 that _SnapAtkBtn
 * turns into alpha, scale and button positions, while animatingAtkBtn keeps AnimateAtkBtn down to
 * one running copy. uidCharge lets a new charge animation make older ones exit. Awake finds the
 * widgets and records the buttons' layout positions, so it has to run before any other member is
 * used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JDict;
using JDictSys;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PagePlayAtk : PagePlayMoving
{
	public static PagePlayAtk obj;

	Image imgChargeGauge;
	CanvasGroup cvsCharge;
	float fChargeWidth;

	int combo;

	float timeToCombo;

	/// <summary>
	/// Incremented by each StartCharge; a charge coroutine whose uid is lower than this exits at
	/// its next frame.
	/// </summary>
	int uidCharge = -1;

	Text txtCombo;

	public RectTransform trButtons;
	public CanvasGroup cgButtons;

	List<RectTransform> trSkillBtns = new List<RectTransform>();

	protected Dictionary<SkillButton.Type, SkillButton> dicSkillBtn = new Dictionary<SkillButton.Type, SkillButton>();

	bool show_combo = true;

	public Transform[] trAllBtns;

	public Text txtCharge;

	private bool showAtkBtn;

	protected float rateShowAtkBtn = 1;

	bool animatingAtkBtn;

	private Vector2[] originAtkPos;

	static KeyCode[] key_2_buttons = new KeyCode[] { KeyCode.Z, KeyCode.Space, KeyCode.B, KeyCode.X, KeyCode.C, KeyCode.V, KeyCode.Tab, KeyCode.Alpha2 };

	protected override void OnEnable()
	{
		base.OnEnable();

		obj = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	protected override void Awake()
	{
		base.Awake();

		Smart.BeginSearch(this);

		Smart.IN("ClipRU");

		txtCombo = Smart.CHILD<Text>("Count");

		Smart.OUT();

		cvsCharge = Smart.IN("ClipCD/Charge").GetComponent<CanvasGroup>();
		imgChargeGauge = Smart.CHILD<Image>("Gauge");

		// Full gauge width measured once here, used as 100% by both the charge and life-timer
		// displays.
		fChargeWidth = imgChargeGauge.rectTransform.rect.width;

		Smart.OUT();

		if (trButtons)
		{
			var arrBtn = trButtons.GetComponentsInChildren<SkillButton>();

			trSkillBtns.Clear();
			
			for (int i = 0; i < arrBtn.Length; i++)
			{
				// Dictionary.Add throws if two child buttons share a type, so each
				// SkillButton.Type may appear only once under trButtons.
				dicSkillBtn.Add(arrBtn[i].type, arrBtn[i]);
				trSkillBtns.Add((RectTransform)arrBtn[i].transform);
			}

			// The first snap records each button's current anchored position as its origin, so the
			// layout must be final at Awake.
			_SnapAtkBtn();
		}
	}

	protected override void Start()
	{
		base.Start();
		show_combo = World.single.IsWorldTypeBattle();
	}

	void _SnapAtkBtn()
	{
		if (trSkillBtns == null || trButtons == null || cgButtons == null)
		{
			return;
		}

		if (originAtkPos == null)
		{
			originAtkPos = new Vector2[trSkillBtns.Count];
			for (int i = 0; i < trSkillBtns.Count; i++)
				originAtkPos[i] = trSkillBtns[i].anchoredPosition;
		}

		float rate = rateShowAtkBtn;

		// alpha
		cgButtons.alpha = rate;

		// scale
		float btnRate;
		// Below half, the scale grows linearly from 0 to 1; above half, it overshoots along a
		// sine, for example 1.1 at 0.75 and back to 1.0 at 1.
		if (rate < 0.5f)
			btnRate = rate * 2;
		else
			btnRate = 1 + Mathf.Sin((rate - 0.5f) * 2 * Mathf.PI) * 0.1f;

		trButtons.localScale = new Vector3(btnRate, btnRate, btnRate);

		//	btn position
		for (int i = 0; i < trSkillBtns.Count; i++)
			 trSkillBtns[i].anchoredPosition = btnRate * originAtkPos[i];
	}

	public void UpdateCooltime(SkillButton.Type type, float rate, string sec)
	{
		SkillButton btn;
		if (!dicSkillBtn.TryGetValue(type, out btn))
			return;
		btn.UpdateCooltime(rate, sec);
	}

	public bool IsShowAtkBtn()
	{
		// True only once the show animation has finished, not while it is fading in.
		return !animatingAtkBtn && showAtkBtn;
	}

	public void ShowAtkBtnImmediate(bool show)
	{
		// Clearing the flag ends any running AnimateAtkBtn on its next loop check, so it won't
		// overwrite this rate.
		animatingAtkBtn = false;
		rateShowAtkBtn = show ? 1f : 0f;

		_SnapAtkBtn();
	}

	public void ShowAtkBtn(bool show = true)
	{
		showAtkBtn = show;
		// Hidden or hiding buttons stop taking clicks at once; clicks return only when
		// AnimateAtkBtn reaches full show.
		if (!show)
			cgButtons.blocksRaycasts = false;
		if (!animatingAtkBtn)
			StartCoroutine(AnimateAtkBtn());
	}

	public void SetEnableControlUI(bool enable)
	{
		for (int btnIdx = 0; btnIdx < trAllBtns.Length; btnIdx++)
		{
			UIEnabler.Set(trAllBtns[btnIdx].gameObject, enable);
		}
		UIEnabler.Set(trMoving.gameObject, enable);
	}

	IEnumerator AnimateAtkBtn()
	{
		if (cgButtons == null)
			yield break;

		animatingAtkBtn = true;

		while (animatingAtkBtn)
		{
			// The direction is read every frame, so a show or hide call mid-animation reverses it;
			// at 3 units per unscaled second a full transition takes about 0.33 s.
			var delta = showAtkBtn ? Time.unscaledDeltaTime : -Time.unscaledDeltaTime;
			rateShowAtkBtn = Mathf.Clamp(rateShowAtkBtn + delta * 3, 0, 1);
			_SnapAtkBtn();

			if (showAtkBtn)
			{
				if (rateShowAtkBtn == 1)
				{
					cgButtons.blocksRaycasts = true;
					break;
				}
			}
			else
			{
				if (rateShowAtkBtn == 0)
					break;
			}

			yield return null;
		}

		animatingAtkBtn = false;
	}

	public void StartCharge()
	{
		uidCharge++;
		StartCoroutine(AnimateCharge(uidCharge));
	}

	IEnumerator AnimateCharge(int uid)
	{
		var unit = World.mainHero;
		if (unit == null || !unit.IsCharging())
			yield break;

		cvsCharge.gameObject.SetActive(true);
		cvsCharge.alpha = 1;

		// Starts at 100% because the displayed value is one plus the charged fraction times
		// charge_max_power.
		txtCharge.text = STR.Get("UI0909") + " 100%";

		while (true)
		{
			if (unit == null || !unit.IsCharging())
				break;

			var rate = unit.GetChargeRate();

			imgChargeGauge.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rate * fChargeWidth);

			var rateTxt = rate;
			// Snapping above 0.99 lets the text reach the maximum; for example, with a
			// charge_max_power of 1, a rate of 0.5 shows 150% and a full charge shows 200%.
			if(rateTxt > 0.99f)
				rateTxt = 1;
			string percent = ((1 + rateTxt * unit.charge_max_power) * 100).ToString("00") + "%";

			if (percent != txtCharge.text)
			{
				txtCharge.text = STR.Get("UI0909") + " " + percent;
			}

			if (rate >= 1)
			{
				break;
			}

			yield return null;

			if (uid < uidCharge)
				yield break;
		}

		// After charging ends the gauge holds for 0.5 s, then fades at 2 alpha per second, so it
		// is hidden one second later.
		var timeToFade = Time.unscaledTime + 0.5f;
		while (true)
		{
			var elapsed = Mathf.Max(0, Time.unscaledTime - timeToFade);

			cvsCharge.alpha = Mathf.Max(0, 1 - elapsed * 2f);

			if (cvsCharge.alpha == 0)
				break;

			yield return null;

			if (uid < uidCharge)
				yield break;
		}

		cvsCharge.gameObject.SetActive(false);
	}

	Coroutine coroutineLifeTimer = null;
	public void StartLifeTimer(UnitBattle unit)
	{
		// Only the previous life timer is stopped; the gauge widgets are the same ones
		// AnimateCharge uses.
		if (coroutineLifeTimer != null)
			StopCoroutine(coroutineLifeTimer);
		coroutineLifeTimer = StartCoroutine(AnimateLifeTimer(unit));
	}

	IEnumerator AnimateLifeTimer(UnitBattle unit)
	{

		cvsCharge.gameObject.SetActive(true);
		cvsCharge.alpha = 1;

		txtCharge.text = STR.Get("UI0909");

		while (true)
		{
			if (unit == null || unit.stop_life_timer)
				break;

			var rate = unit.GetLifeTimerRate();

			// The gauge empties as the life-timer rate rises from 0 to 1.
			imgChargeGauge.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (1-rate) * fChargeWidth);

			if (rate == 1)
			{
				break;
			}
			yield return null;
		}

		// Unlike the charge display, the fade starts at once and lasts 0.5 s.
		var timeToFade = Time.unscaledTime;
		while (true)
		{
			var elapsed = Mathf.Max(0, Time.unscaledTime - timeToFade);

			cvsCharge.alpha = Mathf.Max(0, 1 - elapsed * 2f);

			if (cvsCharge.alpha == 0)
				break;

			yield return null;
		}

		cvsCharge.gameObject.SetActive(false);
		coroutineLifeTimer = null;
	}


	public void AddCombo()
	{
		if (!show_combo)
			return;

		// Hits less than one second apart continue the combo; for example, a hit at 10.8 after one
		// at 10.0 adds one, while a hit at 11.2 resets the count to 1.
		if (Time.timeSinceLevelLoad < timeToCombo + 1)
		{
			combo++;
		}
		else
		{
			combo = 1;
		}

		timeToCombo = Time.timeSinceLevelLoad;

		txtCombo.text = combo.ToString();

		if (Time.timeSinceLevelLoad < timeToCombo + 0.5f)
			StartAni("combo");
	}

	public void SetSkillIcon(List<JDict.DictSkillInfo> listSkill, List<short> enableSkillList)
	{
		for (int i = 0; i < listSkill.Count; i++)
		{
			// Skill i maps to the button type offset i from SK; skills without a matching button
			// are skipped.
			SkillButton.Type type = (SkillButton.Type)(SkillButton.Type.SK + i);
			if (!dicSkillBtn.ContainsKey(type))
				continue;

			// A skill is shown as disabled when its ID is not in enableSkillList.
			bool disable = !enableSkillList.Contains((short)listSkill[i].m_sID);

			SkillButton sb;
			if (!dicSkillBtn.TryGetValue(type, out sb))
				continue;

			sb.SetSkillIcon(listSkill[i], disable);
		}
	}

	public void OnPressAtk(int btn)
	{
		// The hero always gets the input first; the press effect shows only for a valid index
		// while the buttons are fully shown.
		if (World.mainHero)
			World.mainHero.InputFromUI(btn);

		if(btn > trAllBtns.Length - 1)
			return;
		
		if (trAllBtns[btn] == null)
		{
			return;
		}

		if (!animatingAtkBtn && showAtkBtn)
		{
			Any3D.AddGUIEffect(trAllBtns[btn], "btnpressround", string.Empty, 1);
		}
	}

	public void OnReleaseAtk(int btn)
	{
		if (World.mainHero)
			World.mainHero.ReleaseFromUI(btn);
	}

	public override void HideUI()
	{
		base.HideUI();
		ShowAtkBtn(false);
	}

	public override void ShowUI()
	{
		base.ShowUI();
		ShowAtkBtn(true);
	}
}
