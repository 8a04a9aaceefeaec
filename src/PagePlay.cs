/*
 * Runs the battle HUD: the match clock, floating damage and word popups, portrait hit effects,
 * buff-icon refreshes and the Eternity Forest countdown text. InitLimitTime reads the world type
 * to pick a time limit and whether running out of time counts as a loss, then starts either the
 * _CheckTimeLimit coroutine or the fixed limitless label. That coroutine redraws the clock every
 * frame, animates the last twenty seconds, and settles the battle through World.single once the
 * limit passes. The obj static always points at the most recently enabled page, and OnDestroy
 * clears it only if it still points here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JDict;
using JDictSys;
using UnityEngine.UI;

public class PagePlay : PageMgr
{
	/// <summary>
	/// Seconds left at which the clock switches to the hundredths display, grows, pulses colour and
	/// plays the per-second count sound.
	/// </summary>
	private const float CLOSE_TO_END_TIME = 20f;

	public static Transform trCamEff;

	public static PagePlay obj;

	public TextGradient textTime;
	public TextGradient textWave;
	public TextGradient textDesc;
	public GameObject objTime;
	public GUIMagicEffect[] magic_effects;
	public Image imgFull;

	List<Transform> listCritical = new List<Transform>();
	
	static Color COL_NOR = new Color32(255, 206, 45, 255);
	static Color COL_FRIENDLY = new Color32(45, 206, 255, 255);
	static Color COL_HEAL = new Color32(104, 255, 66, 255);
	static Color COL_BAD = new Color32(128, 128, 128, 255);
	static Color COL_CRITICAL = new Color32(162, 56, 255, 255);
	static Color COL_PIERCE = new Color32(255, 54, 54, 255);
	
	/// <summary>
	/// Chooses between a countdown from timeLimit and a count-up of elapsed time capped at 999.
	/// </summary>
	private bool useReverseTime = true;

	bool useFrameTime;

	/// <summary>
	/// When set, reaching the limit is a loss or raid exit; when clear, the side with more hero HP
	/// wins.
	/// </summary>
	bool overTime2Lose;
	/// <summary>
	/// Set once the countdown passes timeLimit, before the battle result is applied.
	/// </summary>
	[HideInInspector] public bool overLimitTime = false;

	float timeLimit;
	Coroutine _coroutine_eternity_forest_time_desc = null;

	protected virtual void OnEnable()
	{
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

		Info.InitReplacer();

		// Each battle page entering Awake sets the shadow distance and background-run setting
		// globally for the process.
		QualitySettings.shadowDistance = 22;

		Application.runInBackground = Application.isEditor;
	}

	/// <summary>
	/// Must run after World.single exists, because every branch and the type switch read it.
	/// </summary>
	public void InitLimitTime()
	{
		// Types with no case keep a zero limit, so for them the clock shows only if count-up mode
		// is on.
		timeLimit = 0;
		switch (World.single.m_eWorldType)
		{
		case World.Type.Battle:
			if(World.single && World.single.isLbyBattle)
			{
				timeLimit = Info.Statics.m_fLimitTime_GreateMaze;
				overTime2Lose = true;
			}
			else if(World.partyType == PartyType.GuildRaid)
			{
				timeLimit = Info.Statics.m_fLimitTime_GuildRaidDun;
				overTime2Lose = true;
			}
			else if( World.partyType == PartyType.HeltantDef)
			{
				timeLimit = Info.Statics.m_fLimitTime_GuildRaidDun;
				overTime2Lose = true;
			}
			break;
		case World.Type.TWR_Battle:
			timeLimit = Info.Statics.m_fLimitTime_GreateMaze;
			overTime2Lose = true;
			break;
		case World.Type.Raid: 
			timeLimit = Info.Statics.m_fLimitTime_Raid;
			overTime2Lose = true;
			break;
		case World.Type.Arena: 
		case World.Type.Skirmish:
			timeLimit = Info.Statics.m_fLimitTime_Jaipern;
			break;
		case World.Type.TWR_Arena:
			timeLimit = Info.Statics.m_fLimitTime_Jaipern;
			break;
		case World.Type.MineRob: 
			timeLimit = Info.Statics.m_fLimitTime_DwarvenMine; 
			break;
		case World.Type.TWR_MineRob: 
			timeLimit = Info.Statics.m_fLimitTime_DwarvenMine;
			break;
		case World.Type.PVP: 
			timeLimit = Info.Statics.m_fLimitTime_Lenus;
			break;
		case World.Type.Abyss: 
			timeLimit = Info.Statics.m_fLimitTime_Abyss;
			break;
		case World.Type.TWR_Abyss:
			timeLimit = Info.Statics.m_fLimitTime_Abyss;
			overTime2Lose = true;
			break;
		case World.Type.GuildWarPVP:
			timeLimit = Info.Statics.m_fLimitTime_GuildWar;
			break;
		case World.Type.LettiArena:
			timeLimit = Info.Statics.m_fLimitTime_LettiArena;
			break;
		case World.Type.LenusAI:
			timeLimit = Info.Statics.m_fLimitTime_Lenus;
			useFrameTime = true;
			break;
		case World.Type.GuildRaid:
			timeLimit = Info.Statics.m_fLimitTime_GuildRaid;
			overTime2Lose = true;
			break;
		case World.Type.WorldRaid:
			timeLimit = Info.Statics.m_fLimitTime_WorldRaid;
			overTime2Lose = true;
			break;
		case World.Type.Replay:
			timeLimit = Info.Statics.m_fLimitTime_Lenus;
			break;
		case World.Type.HeltantDef:
			// Heltant defence limits each wave rather than the whole battle, and _CheckTimeLimit
			// pushes the limit forward as each new wave starts.
			timeLimit = Info.HeltantDef.GetWaveTime(PageHeltantDefence.enterZoneIdx);
			overTime2Lose = true;
			textWave.text = "Wave\n" + World.single.wave_idx;
			textWave.transform.parent.gameObject.SetActive(true);
			break;
		case World.Type.EternityForest:
			timeLimit = Info.Statics.m_fLimitTime_EternityForest;
			overTime2Lose = true;
			break;

		}

		// LenusAI already forced useFrameTime on in its case, so it is left alone here.
		if(World.single.m_eWorldType != World.Type.LenusAI)
			useFrameTime = timeLimit > 0 || !useReverseTime;

		if(objTime)
			objTime.SetActive(useFrameTime);

		if (useFrameTime)
		{
			// LenusAI shows a fixed label from CheckTimeLimitless instead of a ticking clock.
			if(World.single.m_eWorldType==World.Type.LenusAI)
			{
				CheckTimeLimitless();
			}
			else
				StartCoroutine(_CheckTimeLimit());
		}

	}

	public void RefreshBuffIcon(UnitBattle unit)
	{
		foreach (var i in magic_effects)
			if (i.owner == unit)
				i.Refresh();
	}
	public void RefreshBuffIcon(int idx)
	{
		magic_effects[idx].Refresh();
	}

	public float GetRemainTime()
	{
		// Rounds up to whole seconds but returns a float, so 12.3 s left gives 13.
		return Mathf.CeilToInt(timeLimit - World.single.GetElapsed());
	}

	public float GetRemainTimeRate()
	{
		// Fraction of the limit still left, clamped to 0..1; for example a limit of 180 with 45 s
		// elapsed gives 0.75.
		return Mathf.Clamp((timeLimit - World.single.GetElapsed()) / timeLimit, 0, 1);
	}

	IEnumerator _CheckTimeLimit()
	{
		// The original size, font size and bottom colour are captured once so the final-seconds
		// animation can lerp away from them.
		var rtTime = (RectTransform)objTime.transform;
		Vector2 oriSize = rtTime.rect.size;
		int oriFontSize = textTime.fontSize;
		Color oriFontColor = textTime.m_BottomColor;

		// Last whole-second value shown, so the count sound fires once per second even though the
		// text changes every frame near the end.
		int prevTime = -1;

		for (; ; )
		{
			if (World.single.result_decided)
				yield break;

			var elapsed = World.single.GetElapsed();
			float useTime = useReverseTime ? Mathf.CeilToInt(timeLimit - elapsed) : elapsed;

			if (!useReverseTime && useTime > 999)
				useTime = 999;

			int restTime = Mathf.CeilToInt(Mathf.Max(0, useTime));
			var str = restTime.ToString("000");

			// In the last twenty seconds the text becomes whole seconds plus two small hundredths
			// digits; for example 7.456 s left shows "7" followed by ".45" at size 70.
			if (useReverseTime && restTime <= CLOSE_TO_END_TIME)
			{
				float realTime = Mathf.Max(0, timeLimit - elapsed);

				str = Mathf.FloorToInt(realTime).ToString()
				+ "<size=70>." + ((int)(Mathf.Max(0, Mathf.Repeat(Mathf.Max(0, timeLimit - elapsed), 1)) * 100)).ToString("00") + "</size>";

				// Animation time measured from the moment twenty seconds remained.
				float aniElapsed = CLOSE_TO_END_TIME - realTime;

				// The panel and font grow to full size within the first half second of the final
				// twenty seconds and then hold.
				float once = Mathf.Min(1f, aniElapsed * 2f);
				rtTime.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Lerp(oriSize.x, 260, once));
				rtTime.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Lerp(oriSize.y, 120, once));
				textTime.fontSize = Mathf.FloorToInt(Mathf.Lerp(oriFontSize, 100, once));

				// The absolute sine repeats every half second, so the bottom colour swings towards
				// red twice per second.
				float pingpong = Mathf.Sqrt(Mathf.Abs(Mathf.Sin(aniElapsed * Mathf.PI * 2)));
				textTime.m_BottomColor = new Color(
					Mathf.Lerp(oriFontColor.r, 1, pingpong),
					Mathf.Lerp(oriFontColor.g, 0.25f, pingpong),
					Mathf.Lerp(oriFontColor.b, 0.25f, pingpong)
				);
			}

			if (textTime.text != str)
			{
				textTime.text = str;
				if (restTime > 0 && restTime <= CLOSE_TO_END_TIME && prevTime != restTime)
					ContainerSys.SoundContainer.single.Play("count");
			}
			prevTime = restTime;

			// Only countdown mode can run out; count-up mode loops until the result is decided.
			if (useReverseTime)
			{
				// Decides whether the coroutine stops after the limit passes; Heltant defence
				// clears it to keep counting into the next wave.
				bool break_time = true;
				if (timeLimit < elapsed)
				{
					overLimitTime = true;
					
					// Tower battles collect the enemies' remaining HP before the teams are killed.
					if(World.single && (World.single.m_eWorldType == World.Type.TWR_Battle || World.single.m_eWorldType == World.Type.TWR_Abyss))
					{
						World.single.TowerCollectEnemyRemainHP();
					}
					
					bool win = false;
						
					if (overTime2Lose)
					{
						if (World.single.CheckTypeRaid())
						{
							// A plain raid reports the finish and kills the whole team; other raid
							// types leave the raid boss instead.
							if(World.single.m_eWorldType == World.Type.Raid)
							{
								World.single.ReportFinish(false, true);
								World.single.DieAllTeam(true, true);
							}
							else
								World.single.LeaveRaidBoss();
						}
						else if (World.single.m_eWorldType == World.Type.HeltantDef && World.single.wave_idx < 5)
						{
							if(!PageBattleTitle.obj)
							{
								World.single.OpenWaveTitle();
								textWave.text = "Wave\n" + World.single.wave_idx;
							}
							// Before wave 5 the limit is reset to now plus one wave's time; for
							// example a 60 s wave at 125 s elapsed gives a new limit of 185.
							break_time = World.single.wave_idx == 5;

							if(break_time)
							{
								textTime.text = "FINAL";
								textTime.fontSize = oriFontSize;
							}
							else
							{
								timeLimit = Info.HeltantDef.GetWaveTime(PageHeltantDefence.enterZoneIdx) + World.single.GetElapsed();
							}

						}
						else
						{
							World.single.DieAllTeam(true);
						}
					}
					else
					{
						// Without an overtime loss, the hero HP comparison picks the winner and
						// the win music plays only for a win.
						win = World.single.IsGreaterHeroesHP();
					
						World.single.DieAllTeam(!win);

						if (win)
							ContainerSys.MusicContainer.single.Play("win");
					}
					if (break_time)
						yield break;
				}
			}

			yield return null;
		}
	}

	public void ShowEternityForestTimeDesc()
	{
		// Stops any earlier run so only one countdown writes to textDesc at a time.
		if (_coroutine_eternity_forest_time_desc != null) {
			StopCoroutine (_coroutine_eternity_forest_time_desc);
			_coroutine_eternity_forest_time_desc = null;
		}
		_coroutine_eternity_forest_time_desc = StartCoroutine (_ani_eternity_forest_time_desc ());
	}

	IEnumerator _ani_eternity_forest_time_desc()
	{
		while(true)
		{
			// Waits until the world has finished its starting phase before the text appears.
			if(!World.single.IsStarting())
				break;
			yield return null;
		}

		textDesc.gameObject.SetActive(true);
		AlphaFlicker flicker = textDesc.GetComponent<AlphaFlicker>();
		// The flicker is added and configured only on first use and then reused.
		if (flicker == null)
		{
			flicker = textDesc.gameObject.AddComponent<AlphaFlicker>();
			flicker.minAlpha = 0.25f;
			flicker.speed = 0.75f;
			flicker.work_only_focused = false;
		}

		// Counts down from appearTime plus one second; with an appearTime of 5 the text shows 6,
		// 5, 4, 3, 2 and 1, then hides.
		float timeToStart = Time.timeSinceLevelLoad + PageEternityForest.appearTime + 1f;

		while (true) 
		{
			float time = timeToStart - Time.timeSinceLevelLoad;
			if (time < 1) 
				break;
			string desc = STR.Get("UI2130", ((int)time).ToString());
			if (desc != textDesc.text)
				textDesc.text = desc;
			yield return null;
		}

		textDesc.gameObject.SetActive(false);
	}


	public void AddWord(Vector3 posHit, string word)
	{
		var goOriginWord = UIContainer.single.Get("damageword");

		// Each call creates a new popup under this page and sets it last, so it draws above every
		// earlier popup.
		var goWord = (GameObject)Instantiate(goOriginWord);
		goWord.name = "Damage";

		var trWord = (RectTransform)goWord.transform;

		trWord.SetParent(transform);
		trWord.SetAsLastSibling();

		var damage = goWord.GetComponent<DamageWord>();
		damage.posWorld = posHit;
		damage.word = word;
		damage.color = new Color32(47, 255, 104, 255);
	}

	protected void AddPortraitEff(Transform trPortrait, int idx, bool friendly, bool isHeal)
	{
		if(!isHeal)
		{
			// Damage shakes the portrait, or its parent for the friendly portrait at index 0, and
			// adds a dot effect; healing only adds the heal effect.
			GameObject go = (idx == 0 && friendly ? trPortrait.parent : trPortrait).gameObject;
			Any3D.AddGUIQuake(go, 16, 0);
			Any3D.AddGUIEffect(trPortrait, "guibuffdot", string.Empty, 1);
		}
		else
		{
			Any3D.AddGUIEffect(trPortrait, "guibuffheal", string.Empty, 1);
		}
	}
	
	public virtual void PortraitHpChange(int idx, bool friendly, bool isHeal)
	{
	}

	public void AddDamage(Vector3 posHit, int dmg, bool friendly, bool critical, bool avoid, bool immune, bool pierce)
	{
		// Zero produces no popup; positive values are heals and negative values are damage.
		if (dmg == 0)
			return;

		string prefab = "damage";
		// Only a critical, unavoided hit with a negative amount uses the critical prefab.
		if (critical && !avoid && dmg <= 0)
			prefab = "damagecri";
		else
			prefab = "damage";

		var goOriginDamage = UIContainer.single.Get(prefab);

		var goDamage = (GameObject)Instantiate(goOriginDamage);
		goDamage.name = "Damage";

		var trDamage = (RectTransform)goDamage.transform;

		trDamage.SetParent(transform);

		// Critical popups are tracked in listCritical; other popups take the sibling index of the
		// oldest tracked critical, so they draw behind it.
		if(prefab == "damagecri")
		{
			listCritical.Add(goDamage.transform);
		}
		else if(listCritical.Count > 0 && trDamage != null)
		{
			trDamage.SetSiblingIndex(listCritical[0].GetSiblingIndex());
		}

		var damage = goDamage.GetComponent<Damage>();
		damage.posWorld = posHit;
		damage.dmg = Mathf.Abs(dmg);

		// Colour priority is heal, then avoid, friendly, critical, pierce, immune, and normal
		// last.
		if(dmg>0)
		{
			damage.color = COL_HEAL;
			damage.add_plus = true;
		}
		else if(avoid)
		{
			damage.color = COL_BAD;
		}
		else if (friendly)
		{
			damage.color = COL_FRIENDLY;
		}
		else if(critical)
		{
			damage.color = COL_CRITICAL;
		}
		else if(pierce)
		{
			damage.color = COL_PIERCE;
		}
		else if(immune)
		{
			damage.color = COL_BAD;
		}
		else
		{
			damage.color = COL_NOR;
		}
		damage.avoid = avoid;
		damage.immune = immune;
		damage.pierce = pierce;
	}

	public void RemoveCriticalDamage(Transform tr)
	{
		// Critical popups stay in listCritical until this is called with their transform, and each
		// stays a sibling anchor until then.
		listCritical.Remove(tr);
	}

	public virtual void HideUI()
	{
	}

	public virtual void ShowUI()
	{
	}

	void OnApplicationPause(bool paused)
	{
		// Nothing is done until the data dictionaries have finished loading.
		if (!DictMgrUnity.single)
			return;
		if (!DictMgrUnity.single.IsCompleteLoad())
			return;

		// Only resuming matters: the escape command is sent unless a loading, title, talk or
		// message page is open, or the world is in one of the excluded states or types.
		if (!paused)
		{
			if (PageLoading.obj != null ||
				PageBattleTitle.obj != null ||
				PageTalkBox.obj != null ||
				PageMsgBox.obj != null)
				return;

			if(World.single != null)
			{
				if(!World.single.show_battle_title || World.single.result_decided || 
					World.single.m_eWorldType == World.Type.PVP ||
					World.single.m_eWorldType == World.Type.GuildWarPVP ||
					World.single.m_eWorldType == World.Type.Raid)
					return;
			}

			ExcuteCommand(cmdEscape);
		}
	}

	void CheckTimeLimitless()
	{
		// Fills the time text with a localised label sized to its parent and sets a large fixed
		// font.
		textTime.text = STR.Get("UI1685");
		var rtTextT = textTime.rectTransform;
		var rtTxtParent = ((Transform)rtTextT.parent.transform).GetComponent<RectTransform>();
		rtTextT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rtTxtParent.rect.width);
		rtTextT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rtTxtParent.rect.height);
		rtTextT.anchoredPosition = Vector2.zero;
		textTime.fontSize = 140;
	}
}
