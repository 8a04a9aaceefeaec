/*
 * Shows one stop of a guild raid: a regular dungeon at index 0 to m_maxDunCnt-1, or the boss at
 * index m_maxDunCnt. SetInfo matches the dungeon ID against the raid dictionary taken from
 * PageSelectZone and fills the boss panel once. It then calls _refresh_info, which redraws the
 * title, monster slots, buff panels, gauge and arrows, and restarts a countdown coroutine; MoveDun
 * steps the index and calls _refresh_info again. UpdateFocus bobs the two arrows every frame, and
 * SetParty and OpenParty check progress, remaining time and play count before party setup opens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UtilSys;

public class PageGuildRaidDunInfo : PageTiny
{
	/// <summary>
	/// Set in OnEnable and cleared in OnDestroy only while it still points at this instance, so a
	/// newer page is not unset by an older one being destroyed.
	/// </summary>
	public static PageGuildRaidDunInfo obj;
	public Text textTitle;
	public GameObject leftShadow;
	public Text textRemainTime;
	public Text textRemainDesc;

	[System.Serializable]
	public class BossInfo
	{
		public GameObject root;
		public Text nick;
		public Text name;
		public Text diff;
		public Text lv;
		public Text field;
		public Text type;
		public Text hint;
		public Image img;
	}
	public BossInfo bossInfo;

	public GUIMagicEffect bossBuffIcon;
	public Text bossBuffText;

	public Text curPosText;
	public GUIMagicEffect dunBuffIcon;
	public Text dunBuffText;

	public GUIMagicEffect totalBuffIcon;
	public Text totalBuffText;
	public List<GameObject> totalBuffDisable;

	public GameObject monGroup;
	/// <summary>
	/// Filled in Awake from the children "Slot0" to "Slot3" of monGroup; slot 0 gets the boss mark
	/// in _refresh_mon_slot_info.
	/// </summary>
	private DynamicSlot[] monSlot = new DynamicSlot[4];

	public Text textGauge;
	public Text textGaugeDesc;
	public RectTransform rtGauge;

	public Button btnSetParty;

	public Text textRaidType;
	public Text textRaidTypeDesc;

	public RectTransform rtDunL;
	public RectTransform rtDunR;

	private JClass.JGuildRaidInfo jRaid = null;
	private JDict.JDictGuildRaidInfo m_jDict;
	/// <summary>
	/// Stays -1 until SetInfo finds a match; valid values run from 0 to m_maxDunCnt inclusive.
	/// </summary>
	private int m_curIdx = -1; //마지막이면 보스
	/// <summary>
	/// Phase kept in [0, 2) so the sine in UpdateFocus covers exactly one full period.
	/// </summary>
	private float m_rateArrowMove = 0;
	/// <summary>
	/// Resting x positions captured in Awake; UpdateFocus applies its offset to these, not to the
	/// current position, so the motion does not drift.
	/// </summary>
	private float m_posArrowL;
	private float m_posArrowR;
	private int m_maxDunCnt;

	private Coroutine coroutineRemainTime = null;

	void OnEnable()
	{
		obj = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if( obj == this ) obj = null;
	}

	public int GetCurIndex()
	{
		return m_curIdx;
	}

	public bool IsBoss()
	{
		// With three regular dungeons, indices 0 to 2 are dungeons and index 3 is the boss.
		return m_curIdx == m_maxDunCnt;
	}

	protected override void Awake()
	{
		base.Awake();

		monGroup.SetActive( true);
		for( int i=0; i<monSlot.Length; ++i)
		{
			monSlot[i] = Any.CHILD<DynamicSlot>( monGroup, "Slot"+i);
			monSlot[i].SetBtnEnable( false);
		}

		// Captured before UpdateFocus first moves the arrows.
		m_posArrowL = rtDunL.anchoredPosition.x;
		m_posArrowR = rtDunR.anchoredPosition.x;
	}

	public override void UpdateFocus()
	{
		// The phase advances 1.5 per unscaled second and wraps at 2, giving a period of about 1.33
		// s; the sine times 15 moves each arrow up to 15 units, the left one outward to the left
		// and the right one to the right, mirrored.
		m_rateArrowMove += Time.unscaledDeltaTime * 1.5f;
		if( m_rateArrowMove > 2.0f)
			m_rateArrowMove -= 2.0f;
		float move_len = Mathf.Sin( m_rateArrowMove * Mathf.PI) * 15;
		rtDunL.anchoredPosition = new Vector2( m_posArrowL - move_len, rtDunL.anchoredPosition.y);
		rtDunR.anchoredPosition = new Vector2( m_posArrowR + move_len, rtDunR.anchoredPosition.y);
	}

	public void SetInfo( short sDunID) //거점 던전 아이디가 넘어온다
	{
		m_jDict = null;
		// Without PageSelectZone or its current raid entry the method returns early and the page
		// keeps its previous state.
		if( PageSelectZone.obj)
		{
			m_jDict = PageSelectZone.obj.GetCurDictRaid();
		}
		if( m_jDict == null)
			return;

		m_maxDunCnt = m_jDict.m_listDunInfo.Count;

		int target_idx = -1;
		// The boss dungeon ID maps to the index just past the last regular dungeon.
		if( sDunID == m_jDict.m_sBossDunID)
		{
			target_idx = m_maxDunCnt;
		}
		else
		{
			for( int i = 0; i < m_maxDunCnt; ++i)
			{
				if( sDunID == m_jDict.m_listDunInfo[i].m_sDunID)
				{
					target_idx = i;
					break;
				}
			}
		}

		// An ID found neither as boss nor among the dungeons leaves the page unchanged.
		if( target_idx == -1)
			return;

		if( PageSelectZone.obj)
		{
			jRaid = PageSelectZone.obj.GetRaidOpenInfo( PageSelectZone.playGuildRaidID, PageSelectZone.playGuildRaidLv);
		}

		// The boss panel is filled before _refresh_info, which shows or hides it through IsBoss.
		_set_boss_info();
		_refresh_info( target_idx);

		// The defaults equal the eContinuous strings, so any other pattern also gets them.
		string sRaidType="UI1856";
		string sRaidTypeDesc="UI1857";
		switch( m_jDict.m_eRaidPattern)
		{
		case JDict.ERaidPattern.eContinuous:
			sRaidType = "UI1856";
			sRaidTypeDesc = "UI1857";
			break;
		case JDict.ERaidPattern.eInParallel:
			sRaidType = "UI1858";
			sRaidTypeDesc = "UI1859";
			break;
		}
		// The dungeon progress time is passed as a format argument to the raid type text.
		textRaidType.text = STR.Get( sRaidType, m_jDict.m_sDunProgressTime.ToString());
		textRaidTypeDesc.text = STR.Get( sRaidTypeDesc);

		Info.curSelectedDunID = sDunID;
	}

	private void _set_boss_info()
	{
		// Filled in place through the ref parameter; only its background name is used here.
		JDict.JDictDungeonInfo jDun = new JDict.JDictDungeonInfo();
		Info.Dungeon.GetDictDuneonInfo( m_jDict.m_sBossDunID, ref jDun);
		JDict.DictUnitInfo jMon = Info.Unit.GetMonster( m_jDict.m_sBossID);

		// Difficulty name and level come from the current guild raid level, not from the boss
		// monster.
		JDict.JDictGuildRaidLvInfo jLv = Info.Raid.GetGuildRaidLvInfo( PageSelectZone.playGuildRaidLv);

		bossInfo.nick.text = jMon.m_strNick;
		bossInfo.name.text = jMon.m_strName;
		bossInfo.diff.text = jLv.m_strName;
		bossInfo.lv.text = jLv.m_sLv.ToString();
		bossInfo.img.sprite = ContainerSys.TexContainer.single.GetSprite( m_jDict.m_strBossImg);
		bossInfo.field.text = Info.GetRaidFieldName( jDun.m_strBackground);
		bossInfo.type.text = m_jDict.m_strBossType;
		bossInfo.hint.text = m_jDict.m_strBossHint;
	}

	private void _refresh_info( int idx)
	{
		m_curIdx = idx;

		Info.isStartGuildRaidBoss = IsBoss();

		monGroup.SetActive( !IsBoss());
		bossInfo.root.SetActive( IsBoss());

		// All four optional panels are hidden first, and the branches below re-enable only the
		// ones that apply, so panels from the previously shown index do not linger.
		bossBuffIcon.transform.parent.gameObject.SetActive( false);
		dunBuffIcon.transform.parent.gameObject.SetActive( false);
		curPosText.transform.parent.gameObject.SetActive( false);
		totalBuffIcon.transform.parent.gameObject.SetActive( false);

		if ( IsBoss())
		{
			JDict.DictUnitInfo jMon = Info.Unit.GetMonster( m_jDict.m_sBossID);
			textTitle.text = jMon.m_strName;
			textGaugeDesc.text = STR.Get("UI1847");

			if( m_jDict.m_eRaidPattern == JDict.ERaidPattern.eInParallel)
			{
				totalBuffIcon.transform.parent.gameObject.SetActive( true);

				// Merges both lists returned by GetGuildRaidEffIDs, for true and for false.
				List<UtilSys.JShort> myEffIDs = new List<UtilSys.JShort>();
				myEffIDs.AddRange( PageSelectZone.GetGuildRaidEffIDs( true));
				myEffIDs.AddRange( PageSelectZone.GetGuildRaidEffIDs( false));

				List<UtilSys.JShort> dunEffIDs = new List<UtilSys.JShort>();
				for( int i=0; i<m_jDict.m_listDunInfo.Count; ++i)
				{
					dunEffIDs.Add( m_jDict.m_listDunInfo[i].m_sBossFieldEffID);
				}
				totalBuffIcon.SetUIBuff( dunEffIDs, (int)PageSelectZone.playGuildRaidLv, 1, 64, myEffIDs);
				totalBuffText.text = STR.Get( "UI1855", myEffIDs.Count.ToString());
				// Overlay i is hidden only when dungeon i's boss field effect is among myEffIDs.
				// For example, dunEffIDs [10, 20] and myEffIDs [20] leave overlay 0 shown, hide
				// overlay 1, and keep overlay 2 and later shown.
				for( int i=0; i<totalBuffDisable.Count; ++i)
				{
					totalBuffDisable[i].SetActive( !(i < dunEffIDs.Count && myEffIDs.Contains(dunEffIDs[i])));
				}
			}
		}
		else
		{
			textTitle.text = Info.Dungeon.GetDungeonName(m_jDict.m_listDunInfo[m_curIdx].m_sDunID, false); //just 레이드 던전에서는 짧은 이름 쓰지말자
			textGaugeDesc.text = STR.Get("UI1848");

			_refresh_mon_slot_info();

			switch( m_jDict.m_eRaidPattern)
			{
			case JDict.ERaidPattern.eContinuous:
				curPosText.transform.parent.gameObject.SetActive( true);
				curPosText.text = STR.Get("UI1850", (m_curIdx+1).ToString(), m_maxDunCnt.ToString());
				break;
			case JDict.ERaidPattern.eInParallel:
				bossBuffIcon.transform.parent.gameObject.SetActive( true);
				JDict.JDictMagicEffectInfo boss_eff = Info.MagicEff.GetEffect( m_jDict.m_listDunInfo[m_curIdx].m_sBossFieldEffID);
				bossBuffIcon.SetUIBuff( boss_eff.m_sID, (int)PageSelectZone.playGuildRaidLv, 1, 64);
				bossBuffText.text = Info.GetMagicEffDesc( JDict.SkillType.Buff, boss_eff, (byte)PageSelectZone.playGuildRaidLv, 1, false /*bAddFormat*/, false/*bSummonFix*/);
				break;
			}
			// A field effect ID of -1 means none, and the panel stays hidden.
			if( m_jDict.m_listDunInfo[m_curIdx].m_sFieldEffID != -1)
			{
				dunBuffIcon.transform.parent.gameObject.SetActive( true);
				JDict.JDictMagicEffectInfo dun_eff = Info.MagicEff.GetEffect( m_jDict.m_listDunInfo[m_curIdx].m_sFieldEffID);
				dunBuffIcon.SetUIBuff( dun_eff.m_sID, (int)PageSelectZone.playGuildRaidLv, 1, 64);
				dunBuffText.text = Info.GetMagicEffDesc( JDict.SkillType.Buff, dun_eff, (byte)PageSelectZone.playGuildRaidLv, 1, false /*bAddFormat*/, false/*bSummonFix*/);
			}
		}

		// The previous countdown is stopped so that only one coroutine writes textRemainTime.
		if( coroutineRemainTime != null)
			StopCoroutine( coroutineRemainTime);
		coroutineRemainTime = StartCoroutine( _check_remain_time());

		// The right arrow hides on the boss and the left one on the first dungeon, so stepping
		// right from the last dungeon reaches the boss.
		rtDunR.gameObject.SetActive( m_curIdx < m_maxDunCnt);
		rtDunL.gameObject.SetActive( m_curIdx > 0);

		_refresh_hp();
	}

	private void _refresh_hp()
	{
		leftShadow.SetActive( false);
		float hpRate = 0;
		if( IsBoss())
		{
			// Remaining HP is clamped to 0..1 and shown as a percentage with two decimals; for
			// example, 0.4567 becomes "45.67%".
			hpRate = Mathf.Clamp( PageSelectZone.curGuildRaidRemainHP, 0, 1.0f);

			textGauge.text = (hpRate*100).ToString("0.00") + "%";

			UIEnabler.Set( btnSetParty.gameObject, true);
		}
		else
		{
			int nClearCount = 0;

			// Only indices 0 to 3 have a clear count; any other index keeps 0.
			switch( m_curIdx)
			{
			case 0:
				nClearCount = jRaid.m_sClearCnt1;
				break;
			case 1:
				nClearCount = jRaid.m_sClearCnt2;
				break;
			case 2:
				nClearCount = jRaid.m_sClearCnt3;
				break;
			case 3:
				nClearCount = jRaid.m_sClearCnt4;
				break;
			}

			// The party button, the disable marks on the monster slots and the left shadow all
			// follow whether the count is positive.
			UIEnabler.Set( btnSetParty.gameObject, nClearCount > 0);

			for( int i=0; i<monSlot.Length; ++i)
			{
				monSlot[i].SetDisableMark( nClearCount <= 0);
			}

			leftShadow.SetActive( nClearCount <= 0);

			int nMaxDunCount = Info.Raid.GetGuildRaidMaxDunCnt( PageSelectZone.playGuildRaidID, m_jDict.m_listDunInfo[m_curIdx].m_sDunID, PageSelectZone.playGuildRaidLv);

			// For example, a count of 3 and a maximum of 5 give a rate of 0.6 and the text "3 /
			// 5".
			hpRate = Mathf.Clamp( (float)nClearCount / (float)nMaxDunCount, 0, 1.0f);

			textGauge.text = nClearCount.ToString() + " / " + nMaxDunCount.ToString();
		}

		// The bar inset is subtracted on both sides; a parent width of 400, an x inset of 10 and a
		// rate of 0.6 give 0.6 × 380 = 228.
		float nMaxBarWidth = ((RectTransform)rtGauge.parent).rect.width;
		float fBarWidth = hpRate * (nMaxBarWidth - rtGauge.anchoredPosition.x * 2);
		rtGauge.SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Horizontal, fBarWidth);
	}

	//잔여시간 체크
	private IEnumerator _check_remain_time()
	{
		// Hidden until one of the branches below decides to show it.
		textRemainTime.gameObject.SetActive( false);

		bool check_remain_time = false;
		RemainTime.EType check_type = RemainTime.EType.eGuildRaidProgressTime;

		switch( m_jDict.m_eRaidPattern)
		{
		case JDict.ERaidPattern.eContinuous:
		{
			textRemainDesc.text = STR.Get("UI1852");
			// While the progress index is 0 nothing is shown. Once it is positive, a dungeon past
			// the first and at or beyond the progress index counts down; every earlier dungeon,
			// and the first one, shows the fixed UI1854 text with an empty description.
			if( PageSelectZone.GetProgressRaidDunIdx() > 0)
			{
				if( m_curIdx > 0 && m_curIdx >= PageSelectZone.GetProgressRaidDunIdx())
				{
					check_remain_time = true;
				}
				else
				{
					textRemainTime.gameObject.SetActive( true);
					textRemainTime.text = STR.Get("UI1854");
					textRemainDesc.text = string.Empty;
				}
			}
		}
			break;
		case JDict.ERaidPattern.eInParallel:
		{
			textRemainDesc.text = STR.Get("UI1853");
			// Each of the four dungeons has its own timer type, and it counts down only while its
			// initial remaining time is positive and its clear count is zero.
			check_remain_time = ( (m_curIdx == 0 && jRaid.m_nInitRemainTime1 > 0 && jRaid.m_sClearCnt1 == 0) ||
								  (m_curIdx == 1 && jRaid.m_nInitRemainTime2 > 0 && jRaid.m_sClearCnt2 == 0) ||
								  (m_curIdx == 2 && jRaid.m_nInitRemainTime3 > 0 && jRaid.m_sClearCnt3 == 0) ||
								  (m_curIdx == 3 && jRaid.m_nInitRemainTime4 > 0 && jRaid.m_sClearCnt4 == 0) );

			switch( m_curIdx)
			{
			case 0:
				check_type = RemainTime.EType.eGuildRaidDunProgressTime1;
				break;
			case 1:
				check_type = RemainTime.EType.eGuildRaidDunProgressTime2;
				break;
			case 2:
				check_type = RemainTime.EType.eGuildRaidDunProgressTime3;
				break;
			case 3:
				check_type = RemainTime.EType.eGuildRaidDunProgressTime4;
				break;
			}
		}
			break;
		}

		if( check_remain_time)
		{
			textRemainTime.gameObject.SetActive( true);

			// Polls every frame and rewrites the text only when the formatted string changes; on
			// reaching zero the loop ends and the last text stays visible.
			while( true)
			{
				int remain_sec = RemainTime.Get( check_type);

				if( remain_sec <= 0)
					break;

				string desc = Info.TimeToString( remain_sec, 3);
				if( textRemainTime.text != desc)
				{
					textRemainTime.text = desc;
				}

				yield return null;
			}
		}

		// Clears the handle so that _refresh_info does not try to stop a finished coroutine.
		coroutineRemainTime = null;
	}

	private void _refresh_mon_slot_info()
	{
		JDict.JDictDungeonInfo jDun = new JDict.JDictDungeonInfo();
		Info.Dungeon.GetDictDuneonInfo( m_jDict.m_listDunInfo[m_curIdx].m_sDunID, ref jDun);
		// Slots past the length of the monster list are hidden below.
		List<short> monList = Info.Unit.GetMonList( (short)jDun.m_sMonGroupID);
		for( int i=0; i<monSlot.Length; ++i)
		{
			monSlot[i].gameObject.SetActive( i < monList.Count);
			if( i >= monList.Count)
				continue;

			monSlot[i].SetUnitID( monList[i], 0, 0);
			if( i == 0)
			{
				monSlot[i].SetBossMark( true);
				// The first slot gets the boss mark and uses the guild raid level capped at 80;
				// the others use that level raised to at least 1. Each receives one less than
				// GetUnitMaxExp for its level.
				monSlot[i].SetUnitLv( Info.Unit.GetUnitMaxExp( Mathf.Min(80, (int)jRaid.m_sGuildRaidLv)) - 1);
			}
			else
			{
				monSlot[i].SetUnitLv( Info.Unit.GetUnitMaxExp( Mathf.Max(1, (int)jRaid.m_sGuildRaidLv)) - 1);
			}

			TooltipCreator.Add( monSlot[i], false);
		}
	}

	public void MoveDun( bool bNext)
	{
		// Moves one index in either direction; curSelectedDunID is set after _refresh_info because
		// it reads the updated m_curIdx.
		int move_idx = m_curIdx;
		if( bNext)
		{
			move_idx += 1;
		}
		else
		{
			move_idx -= 1;
		}

		_refresh_info( move_idx);

		if( IsBoss())
		{
			Info.curSelectedDunID = m_jDict.m_sBossDunID;
		}
		else
		{
			Info.curSelectedDunID = m_jDict.m_listDunInfo[m_curIdx].m_sDunID;
		}
	}

	public void SetParty()
	{
		int progress_idx = PageSelectZone.GetProgressRaidDunIdx();

		if( m_jDict.m_eRaidPattern == JDict.ERaidPattern.eContinuous)
		{
			// In a continuous raid, dungeons past the progress index are blocked with a system
			// message.
			if( m_curIdx > progress_idx)
			{
				PageMgr.AddSystemMessage( "UI0139" );
				return;
			}
		}

		// In a continuous raid, past the first dungeon with under 300 seconds (5 minutes) left, a
		// confirm box appears whose yes button sends "guild_raid_open_party"; otherwise the party
		// page opens directly.
		int remain_min = 5;
		if( m_jDict.m_eRaidPattern == JDict.ERaidPattern.eContinuous && m_curIdx > 0 && RemainTime.Get( RemainTime.EType.eGuildRaidProgressTime) < remain_min*60)
		{
			PageMsgBox msgbox = PageMgr.AddMsgBox();
			msgbox.SetTitle("UI0116");
			msgbox.SetText( STR.Get( "UI1826", remain_min.ToString()));
			msgbox.SetBtnYes("UI0003", "guild_raid_open_party");
		}
		else
		{
			OpenParty();
		}
	}

	public void OpenParty()
	{
		// Closes the confirm box from SetParty if one is open.
		if( PageMsgBox.obj)
			PageMgr.RemoveTop( PageMsgBox.obj);

		// With no plays left, the charge flow runs instead of the party page; a null jRaid skips
		// this check.
		if( jRaid != null && jRaid.m_sPlayCnt <= 0)
		{
			if( PageSelectZone.obj)
			{
				PageSelectZone.obj.ChargeRaidPlayCnt();
			}
			return;
		}

		Info.OpenPageSetParty( PartyType.GuildRaid);
	}
}
