/*
 * Drives a Unity raid page with two tabs, a level-based boss raid and a shared world raid, showing
 * one group of GameObjects or the other and rebuilding their panels from static state. The refresh
 * methods read static fields such as jWorldRaidInfo, jWorldRaidExtraInfo, remainPlayCnt and
 * todayRaidIDs, and public methods such as BuyWorldRaidPlayCnt, RefreshWorldRaidBuffInfo and
 * RefreshWorldRaidRewardSlot change that state and then redraw. Awake finds the child widgets by
 * path through Smart and then calls RefreshUI. TabChanged sets curRaidType, and RefreshUI uses it
 * to pick a branch. Panel swaps run as coroutines that cover the panel with a curtain, rebuild the
 * boss and reward panels, and uncover it again, and only one change coroutine is kept at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using JDefine;
using JClass;
using UtilSys;
using FenviDex;
using ContainerSys;

/// <summary>
/// The static obj field tracks one live instance: OnEnable sets it and OnDestroy clears it.
/// </summary>
public class PageRaid : PageMgr
{
	/// <summary>
	/// These are localized string IDs; randomNickTitle picks one of them when no saved nickname
	/// title exists.
	/// </summary>
	static string[] default_title_id = new string[] {
		"UI1152", "UI1153", "UI1154", "UI1155", "UI1156",
		"UI1157", "UI1158", "UI1159"
	};
	/// <summary>
	/// Serializable so the buff widgets can be assigned in the inspector. A gaugeWidth of zero
	/// means the width has not been measured yet.
	/// </summary>
	[System.Serializable]
	public class BuffInfo
	{
		public Transform root;
		public Text name;
		public Text val;
		public RectTransform rtGauge;
		public Button btnUpgrade;
		public Button btnConfirm;
		/// <summary>
		/// Full gauge width, cached from rtGauge on the first buff refresh while it is still 0.
		/// Later resizes of rtGauge then scale from this fixed reference, not from the already
		/// shrunken width.
		/// </summary>
		public float gaugeWidth;
		public Transform trIconBack;
	}
	public BuffInfo worldRaidBuffInfo;

	/// <summary>
	/// World raid state shared through static fields. The world raid methods read it without a null
	/// check, and Awake reads m_sBuyCnt, so it must be set before the page wakes.
	/// </summary>
	public static JClass.JWorldRaidInfo jWorldRaidInfo = null;
	public static JClass.JWorldRaidExtraInfo jWorldRaidExtraInfo = null;

	/// <summary>
	/// Donation total after clamping to the buff maximum. It is reset and recomputed by
	/// _refresh_world_raid_buff_info.
	/// </summary>
	long world_raid_donate = 0;
	/// <summary>
	/// The buff maximum minus the clamped donation. Zero means the buff is full, and
	/// _world_raid_buff_upgrade then refuses to open the upgrade popup.
	/// </summary>
	long world_raid_remain_donate = 0;
	/// <summary>
	/// Latches once the countdown first reaches zero, so the state advance and BossList_REQ happen
	/// once and do not repeat every frame. Nothing in this class sets it back to false.
	/// </summary>
	bool endRemainTime = false;

	/// <summary>
	/// Returns 0 while no world raid info exists. The reward slot code treats rank 0 as "no reward
	/// to show".
	/// </summary>
	public static int worldRaidMyRank {
		get{ return (jWorldRaidInfo != null) ? jWorldRaidInfo.m_nRank : 0;}
	}

	/// <summary>
	/// Fills the boss panel from the world raid dungeon and boss IDs in Info.Statics. If either
	/// lookup fails, it logs and returns, leaving bossInfo, the damage bar and the reward slots as
	/// they were.
	/// </summary>
	void _refresh_world_raid_ui()
	{
		JDict.JDictDungeonInfo infoDun = new JDict.JDictDungeonInfo();
		if(!Info.Dungeon.GetDictDuneonInfo(Info.Statics.m_sWorldRaidDunID, ref infoDun))
		{
			JLog.FATAL("Invalid Raid DunID " + Info.Statics.m_sWorldRaidDunID);
			return;
		}
		JDict.DictUnitInfo infoBoss = Info.Unit.GetMonster(Info.Statics.m_sWorldRaidBossID);
		if(infoBoss == null)
		{
			JLog.FATAL("Invalid Raid BossID " + Info.Statics.m_sWorldRaidBossID);
			return;
		}

		bossInfo.Set(infoBoss, infoDun);

		// Looks up the reward-rate tier for the current total damage; m_nDamageMin of that tier is
		// the target the progress bar measures against.
		JDict.JDictRewardWorldRaidRateInfo worldraidRewardRateInfo = Info.Reward.GetWorldRaidRewardRate(jWorldRaidExtraInfo.m_nTotDamage, true);
		if (worldraidRewardRateInfo != null)
		{
			// Divides in double so large long totals keep their precision. Example: 2,500,000
			// damage against a minimum of 10,000,000 gives 0.25, and the clamp caps anything above
			// the target at 1.
			float progress = Mathf.Clamp((float)((double)jWorldRaidExtraInfo.m_nTotDamage / (double)worldraidRewardRateInfo.m_nDamageMin), 0f, 1f);

			// Any nonzero progress is mapped into 0.01..1 so a tiny amount still shows a sliver;
			// 0.25 becomes 0.25 × 0.99 + 0.01 = 0.2575, and zero stays empty.
			float ratio = progress;
			if( ratio > 0f )
				ratio = ratio * 0.99f + 0.01f;
			
			// Shows the target, the exact progress formatted with "P2" and the bonus percent. An
			// m_fRate of 1.15 gives (int)(115 − 100 + 0.01) = 15; the added 0.01 keeps a float
			// result like 14.9999 from truncating to 14.
			m_textTotalDamage.text = STR.Get("UI2041", Info.MoneyToString(worldraidRewardRateInfo.m_nDamageMin)
				, progress.ToString("P2")
				, ((int)(worldraidRewardRateInfo.m_fRate * 100f - 100f + 0.01f)).ToString());
			// The bar width is the width of the TotalDamage container times the display ratio, not
			// the exact progress.
			m_imgTotalDamage.rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, ((RectTransform)m_objTotalDamage.transform).rect.width * ratio);
		}

		_refresh_world_raid_reward_slot();
	}

	#region Rewards UI

	/// <summary>
	/// These reward widgets are shared by the normal raid (SetRewardSlot) and the world raid
	/// (_refresh_world_raid_reward_slot); whichever runs last decides the title and slot contents.
	/// </summary>
	RectTransform m_rtRewardRoot;
	Text m_rewardTitle;
	GameObject m_objRewardEmpty;
	/// <summary>
	/// Four reward slots, created in Awake from the children Rewards/Slot0 to Rewards/Slot3.
	/// </summary>
	JRaidRewardSlot[] m_raidRewards = new JRaidRewardSlot[4];
	Color disableCol = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	GameObject m_objTotalDamage;
	Image m_imgTotalDamage;
	Text m_textTotalDamage;

	/// <summary>
	/// Shows world raid rewards for the player's rank. In the empty state (state 0 or rank 0) all
	/// four slots are hidden and the title carries no rank. Example: with two rewards, slots 0 and
	/// 1 show them in white, and slots 2 and 3 are cleared and greyed.
	/// </summary>
	void _refresh_world_raid_reward_slot()
	{
		m_rewardTitle.text = STR.Get("UI1616");
		// The empty marker's own activeSelf is then reused below as the single flag for the rank
		// suffix and slot visibility.
		m_objRewardEmpty.SetActive(jWorldRaidInfo.m_byState == 0 || jWorldRaidInfo.m_nRank == 0);
		if(m_objRewardEmpty.activeSelf == false)
			m_rewardTitle.text += " (" + STR.Get("UI0200") + " : " + STR.Get("UI0474", jWorldRaidInfo.m_nRank.ToString()) + ")";

		// The rewards are fetched even in the empty state but are only read when slots are shown.
		List<JClass.JRewardInfo> rewards = Info.Reward.GetWorldRaidRewards(jWorldRaidInfo.m_nRank);
		for (int i = 0; i < m_raidRewards.Length; i++)
		{
			DynamicSlot slot = m_raidRewards[i].slot;
			slot.gameObject.SetActive(!m_objRewardEmpty.activeSelf);
			if (m_objRewardEmpty.activeSelf)
				continue;

			slot.ChangeCol(i < rewards.Count ? Color.white : disableCol);
			if ( i >= rewards.Count)
			{
				slot.Init();
			}
			else
			{
				slot.Init();
				slot.SetRewardInfo(rewards [i], true, true);
			}
		}
	}

	/// <summary>
	/// Rebuilds the buff gauge and value from m_nTotDonate. The gauge ratio is capped at 1, and a
	/// nonzero ratio is mapped into 0.02..1. Example: 300 of 1,000 gives 0.3 × 0.98 + 0.02 = 0.314
	/// of gaugeWidth.
	/// </summary>
	void _refresh_world_raid_buff_info()
	{
		world_raid_donate = jWorldRaidExtraInfo.m_nTotDonate;
		// Cleared first so an early return for missing buff info leaves the remainder at 0, which
		// makes the upgrade button report the buff as full.
		world_raid_remain_donate = 0;

		JDict.JDictWorldRaidBuffInfo worldraidBuffInfo = Info.Raid.GetWorldRaidBuffInfo();
		if( worldraidBuffInfo == null )
			return;

		worldRaidBuffInfo.name.text = worldraidBuffInfo.m_strName;
		if( worldRaidBuffInfo.gaugeWidth == 0f )
			worldRaidBuffInfo.gaugeWidth = worldRaidBuffInfo.rtGauge.rect.width;

		// Uses the unclamped total here; Mathf.Min holds the ratio at 1 when donations exceed the
		// maximum.
		float ratio = Mathf.Min((float)world_raid_donate / (float)worldraidBuffInfo.m_nMaxDonate, 1f);
		if( ratio != 0f )
			ratio = ratio * 0.98f + 0.02f;
		worldRaidBuffInfo.rtGauge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, worldRaidBuffInfo.gaugeWidth * ratio);

		// Clamped after the gauge so the value text and the remainder below use the capped total.
		if( world_raid_donate > worldraidBuffInfo.m_nMaxDonate )
			world_raid_donate = worldraidBuffInfo.m_nMaxDonate;

		// The value comes from GetWorldRaidBuffCalcVal on the clamped total, times 100, with up to
		// three decimals; 0.125 shows as 12.5%.
		worldRaidBuffInfo.val.text = STR.Get("UI0754") + " : " + (Info.Raid.GetWorldRaidBuffCalcVal(world_raid_donate) * 100f).ToString("0.###") + "%";

		// Listeners are cleared before adding because this method runs on every refresh; without
		// that, each refresh would stack another handler and one click would fire several times.
		worldRaidBuffInfo.btnUpgrade.onClick.RemoveAllListeners();
		worldRaidBuffInfo.btnUpgrade.onClick.AddListener(() =>
		{
			_world_raid_buff_upgrade();
		});
		worldRaidBuffInfo.btnConfirm.onClick.RemoveAllListeners();
		worldRaidBuffInfo.btnConfirm.onClick.AddListener(() =>
		{
			_world_raid_buff_confirm();
		});

		// The buff block is enabled whenever the state is nonzero; the upgrade button only in
		// state 1.
		UIEnabler.Set(worldRaidBuffInfo.root.gameObject, jWorldRaidInfo.m_byState != 0);
		UIEnabler.Set(worldRaidBuffInfo.btnUpgrade, jWorldRaidInfo.m_byState == 1);

		// Example: a maximum of 1,000 and a total of 1,200 clamps to 1,000 and leaves a remainder
		// of 0.
		world_raid_remain_donate = worldraidBuffInfo.m_nMaxDonate - world_raid_donate;
		TooltipCreator.Add(worldraidBuffInfo, world_raid_donate, worldRaidBuffInfo.root);
	}

	void _world_raid_buff_upgrade()
	{
		// A remainder of 0 means the buff is full, so a message replaces the upgrade popup.
		if( world_raid_remain_donate == 0 )
		{
			PageMgr.AddSystemMessage("UI1768");
			return;
		}

		PageMgr.Add("PopupWorldRaidBuffUpgrade");
	}

	void _world_raid_buff_confirm()
	{
		FenviDex.JNetClient.Obj.WorldRaidDonateRank_REQ();
	}

	/// <summary>
	/// Marks the buff as fully funded by writing the maximum (1 if no buff info) into the shared
	/// total and the local fields. RefreshWorldRaidBuffInfo then redraws, but it returns early
	/// without buff info, so in that case only the stored values change.
	/// </summary>
	public void SetWorldRaidBuffMax()
	{
		long max = 1;
		JDict.JDictWorldRaidBuffInfo worldraidBuffInfo = Info.Raid.GetWorldRaidBuffInfo();
		if( worldraidBuffInfo != null )
			max = worldraidBuffInfo.m_nMaxDonate;

		PageRaid.jWorldRaidExtraInfo.m_nTotDonate = max;
		world_raid_donate = max;
		world_raid_remain_donate = 0;

		RefreshWorldRaidBuffInfo(max);
	}

	/// <summary>
	/// Clamps the incoming total to the buff maximum and stores it before calling
	/// _refresh_world_raid_buff_info, because that method reads m_nTotDonate back. It then plays
	/// the level-up effect on the icon and redraws the reward slots.
	/// </summary>
	public void RefreshWorldRaidBuffInfo(long totalDonate)
	{
		JDict.JDictWorldRaidBuffInfo worldraidBuffInfo = Info.Raid.GetWorldRaidBuffInfo();
		if( worldraidBuffInfo == null )
			return;

		if( totalDonate > worldraidBuffInfo.m_nMaxDonate ) totalDonate = worldraidBuffInfo.m_nMaxDonate;
		PageRaid.jWorldRaidExtraInfo.m_nTotDonate = totalDonate;

		_refresh_world_raid_buff_info();
		Any3D.AddGUIEffect(worldRaidBuffInfo.trIconBack, "LvUpSkill", "LvUp", 1f);
		_refresh_world_raid_reward_slot();
	}

	/// <summary>
	/// Skips the redraw when the rank is unchanged. Otherwise the new rank is written into
	/// jWorldRaidInfo first, because _refresh_world_raid_reward_slot reads the rank from there.
	/// </summary>
	public void RefreshWorldRaidRewardSlot(int nRank)
	{
		if( jWorldRaidInfo.m_nRank == nRank )
			return;
		
		jWorldRaidInfo.m_nRank = nRank;
		
		_refresh_world_raid_reward_slot();
	}

	#endregion

	#region Remain Time UI
	Text m_txtWorldRaidRemainTime;
	Outline m_outlineWorldRaidRemainTime;
	Text m_txtWorldRaidRemainDesc;

	/// <summary>
	/// Runs every frame from Update. It is a no-op while a loading page exists or the normal raid
	/// tab is shown. The description, time and outline are written only when they differ, so
	/// unchanged frames write nothing.
	/// </summary>
	void UpdateWorldRaidRemainTime()
	{
		if (PageLoading.obj) return;

		if (curRaidType != ERaidType.WorldRaid)
			return;
		
		string txtDesc = string.Empty;
		Color outlineColor = Color.gray;
		// States 0, 1 and 2 each get their own description and outline color; any other state
		// keeps an empty description and gray.
		switch(jWorldRaidInfo.m_byState)
		{
		case 0: 
			txtDesc = STR.Get("UI2036");
			outlineColor = Color.gray;
			break;
		case 1: 
			txtDesc = STR.Get("UI2037");
			outlineColor = new Color(1f, 0.4f, 0f);
			break;
		case 2: 
			txtDesc = STR.Get("UI2038");
			outlineColor = Color.red;
			break;
		}
		
		if( m_txtWorldRaidRemainDesc.text != txtDesc )
			m_txtWorldRaidRemainDesc.text = txtDesc;

		// The remaining seconds come from the countdown that RefreshUI seeds with m_nRemainSec.
		int remainSec = RemainTime.Get(RemainTime.EType.eWorldRaidRemainTime);

		string txtTime = Info.TimeToString(remainSec, 3, true);
		txtTime += " " + STR.Get("UI0176");

		if( m_txtWorldRaidRemainTime.text != txtTime )
			m_txtWorldRaidRemainTime.text = txtTime;

		if( m_outlineWorldRaidRemainTime.effectColor != outlineColor )
			m_outlineWorldRaidRemainTime.effectColor = outlineColor;

		// On expiry the local state cycles 0→1→2→0 and the boss list is requested once;
		// endRemainTime keeps this from repeating while remainSec stays at or below zero.
		if (remainSec <= 0 && endRemainTime == false)
		{
			endRemainTime = true;

			if( jWorldRaidInfo.m_byState == 2 )
				jWorldRaidInfo.m_byState = 0;
			else
				jWorldRaidInfo.m_byState += 1;

			FenviDex.JNetClient.Obj.BossList_REQ();
		}
	}
	#endregion

	#region Start UI

	GameObject m_pnWorldRaidStart;
	Text m_txtWorldRemainCnt;
	Button m_btnWorldRaidSetParty;

	GameObject m_pnWorldRaidBuy;
	Text m_txtWorldRaidBuyCubic;
	Text m_txtWorldRaidCurBuy;

	public void WorldRaidChargePlayCnt()
	{
		// Refuses once the buy count equals the configured maximum.
		if( jWorldRaidInfo.m_sBuyCnt == Info.Statics.m_sWorldRaidEnterMaxBuy)
		{
			PageMgr.AddSystemMessage("UI1345");
			return;
		}

		short curBuyCnt = jWorldRaidInfo.m_sBuyCnt;
		// The price comes from the VIP refresh table, indexed by the current buy count cast to
		// byte.
		int priceCubic = Info.VIP.GetVIPRefreshPrice((byte)JDict.ERefreshBuyType.eBuyWorldRaidPlayCnt, (byte)curBuyCnt);
		string text = STR.Get("UI1913", priceCubic.ToString(), curBuyCnt.ToString() + " / " + Info.Statics.m_sWorldRaidEnterMaxBuy.ToString());
		PageMsgBox msg = PageMgr.AddMsgBox();
		msg.SetTitle("UI0669");
		msg.SetText(text);
		// The yes button carries a command string rather than a delegate.
		msg.SetBtnYes("UI0003", "finish_world_raid_charge_play_cnt");
		msg.SetBtnNo("UI0118", "nothing");
	}

	/// <summary>
	/// Recomputes the price from the current buy count at confirmation time and checks cubic before
	/// sending the request, rather than reusing the price shown in the dialog.
	/// </summary>
	public void FinishWorldRaidChargePlayCnt()
	{
		int priceCubic = Info.VIP.GetVIPRefreshPrice((byte)JDict.ERefreshBuyType.eBuyWorldRaidPlayCnt, (byte)jWorldRaidInfo.m_sBuyCnt);
		if( Info.jAccountInfo.m_nCubic < priceCubic )
		{
			PageMgr.AddNotEnoughCubic();
			return;
		}
		FenviDex.JNetClient.Obj.OnWorldRaidBuyPlayCnt_REQ();
	}

	public void WorldRaidSetParty()
	{
		// Needs at least one play left before the party setup opens.
		if( jWorldRaidInfo.m_sPlayCnt <= 0 )
		{
			PageMgr.AddSystemMessage(STR.Get("UI1229"));
			return;
		}

		PageArenaSetParty.OpenSetParty(PartyType.WorldRaid_1, false, false);
	}

	public void WorldRaidReward()
	{
		PageContentsRewardList rewardList = (PageContentsRewardList)PageMgr.Add("PopupContentsRewardList");
		rewardList.SetContentsReward(JClass.EContentType.eWorldRaid);
	}

	public void WorldRaidRecord()
	{
		// Passes true whenever the world raid state is nonzero.
		FenviDex.JNetClient.Obj.WorldRaidRank_REQ(jWorldRaidInfo.m_byState != 0);
	}

	public long GetWorldRaidRemainDonate()
	{
		return world_raid_remain_donate;
	}

	/// <summary>
	/// Applies a purchase locally: the play count and the buy count each go up by one, then the
	/// start/buy panels redraw. No request is sent from here.
	/// </summary>
	public void BuyWorldRaidPlayCnt()
	{
		jWorldRaidInfo.m_sPlayCnt++;
		jWorldRaidInfo.m_sBuyCnt++;
		RefreshWorldRaidStartInfo();
	}

	void RefreshWorldRaidStartInfo()
	{
		// The start panel shows in state 0 or while plays remain, and the buy panel shows exactly
		// when the start panel is hidden. Example: state 1 with zero plays shows the buy panel
		// with "buyCnt / max".
		m_pnWorldRaidStart.SetActive(jWorldRaidInfo.m_byState == 0 || jWorldRaidInfo.m_sPlayCnt > 0);
		m_pnWorldRaidBuy.SetActive(m_pnWorldRaidStart.activeSelf == false);
		
		if (m_pnWorldRaidStart.activeSelf)
		{
			m_txtWorldRemainCnt.text = STR.Get("UI1201", jWorldRaidInfo.m_sPlayCnt.ToString());
		}
		else if (m_pnWorldRaidBuy.activeSelf)
		{
			int maxCount = Info.Statics.m_sWorldRaidEnterMaxBuy;
			int curCount = jWorldRaidInfo.m_sBuyCnt;
			
			m_txtWorldRaidCurBuy.text = curCount.ToString() + " / " + maxCount.ToString();
		}
	}

	#endregion

	#region UserAvgDamage UI
	Image m_imgBestDonateGuild;
	Text m_txtBestDonateGuildName;
	Image m_imgBestDonateUser;
	Text m_txtBestDonateUserName;

	/// <summary>
	/// Shows the top donating user and guild. The "Someone" sprite and "-" name stay unless the
	/// state is nonzero and the matching donation is above zero. The user icon comes from the
	/// leader unit only when its ID is positive, and the guild mark comes from the guild level
	/// table.
	/// </summary>
	public void RefreshBestDonate()
	{
		string defaultIcon = "Someone";
		string defaultName = "-";
		string defaultIconG = "Someone";
		string defaultNameG = "-";
		if (jWorldRaidInfo.m_byState != 0)
		{
			if ( jWorldRaidExtraInfo.m_nDonate > 0 )
			{
				if( jWorldRaidExtraInfo.m_sLeaderUnitID > 0)
				{
					JDict.DictUnitInfo infoUnit = Info.Unit.GetUnit(jWorldRaidExtraInfo.m_sLeaderUnitID);
					defaultIcon = infoUnit.m_strIcon;
				}
				if( string.IsNullOrEmpty(jWorldRaidExtraInfo.m_strNick) == false )
				{
					defaultName = jWorldRaidExtraInfo.m_strNick;
				}
			}
			if( jWorldRaidExtraInfo.m_nGuildDonate > 0)
			{
				JDict.JDictGuildLvInfo infoGuild = Info.Guild.GetInfoByGuildLv(jWorldRaidExtraInfo.m_byGuildLv);
				defaultIconG = infoGuild.m_strGuildMark;
				if( string.IsNullOrEmpty(jWorldRaidExtraInfo.m_strGuildName) == false)
				{
					defaultNameG = jWorldRaidExtraInfo.m_strGuildName;
				}
			}
		}
		m_imgBestDonateUser.sprite = TexContainer.single.GetSprite(defaultIcon);
		m_txtBestDonateUserName.text = defaultName;
		m_imgBestDonateGuild.sprite = TexContainer.single.GetSprite(defaultIconG);
		m_txtBestDonateGuildName.text = defaultNameG;

	}

	#endregion

	public static string randomNickTitle
	{
		get {
			// Integer Random.Range excludes the upper bound, so the index runs from 0 to Length −
			// 1.
			int index = UnityEngine.Random.Range (0, default_title_id.Length);
			return STR.Get (default_title_id [index]);
		}
	}

	void OnEnable()
	{
		obj = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();

		// Clears obj only if it still points here, so destroying an older page does not clear a
		// newer one that took obj in OnEnable.
		if (obj == this)
			obj = null;
	}

	/// <summary>
	/// Set by Start_NOT or when matching starts; -1 until then.
	/// </summary>
	public static short playRaidID
	{
		get { return m_playRaidID; }
	}

	public short CurRaidID
	{
		get { return m_curRaidID; }
	}

	public string nickTitle
	{
		get{ return m_uiNickInput.text; }
	}

	public static PageRaid obj;
	/// <summary>
	/// Read once in Start to pick the opening tab, then reset to Raid.
	/// </summary>
	public static ERaidType lastEnterRaidType = ERaidType.Raid;
	static short m_playRaidID = -1;
	public static int roomUID = -1;
	/// <summary>
	/// Read by RefreshStartInfo, the matching command and OpenRaidAuto.
	/// </summary>
	public static short remainPlayCnt = 5;
	public static int remainOpenSec = 0;
	public static short fieldBuffID = -1; // 월드레이드 필드 효과;
	public static List<short> todayRaidIDs = new List<short>();

	/// <summary>
	/// Indexed by ERaidType cast to int: 0 is the normal raid tab, 1 the world raid tab.
	/// </summary>
	Toggle[] tgRaidType = new Toggle[2];
	/// <summary>
	/// Shown or hidden at once on a tab change.
	/// </summary>
	List<GameObject> listRaidObj = new List<GameObject>();
	List<GameObject> listWorldRaidObj = new List<GameObject>();

	/// <summary>
	/// The _Delay lists are switched only behind the curtain inside the change coroutines, so their
	/// content swaps while covered.
	/// </summary>
	List<GameObject> listRaidObj_Delay = new List<GameObject>();
	List<GameObject> listWorldRaidObj_Delay = new List<GameObject>();

	/// <summary>
	/// -1 means no raid selected yet. It also makes the next SetRaidID start a change and makes
	/// _ChangeRaidID use the top curtain.
	/// </summary>
	short m_curRaidID = -1;

	InputField m_uiNickInput;
	DynamicSlot[] m_raidPartys;

	GameObject m_pnClosed;
	Text m_txtClosed;
	Button m_btnClosed;

	GameObject m_pnBuy;
	Text m_txtBuyCubic;
	Text m_txtCurBuy;

	GameObject m_pnStart;
	Text m_txtInitTime;
	Text m_txtRemainCnt;

	Button m_btnRecord;
	Button m_btnReward;

	public static void Start_NOT(short sRaidID)
	{
		m_playRaidID = sRaidID;
	}

	/// <summary>
	/// Finds the widgets by relative child path. The Smart.IN and Smart.OUT calls are paired, five
	/// of each, and their order decides which node each later path is taken from.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		Smart.BeginSearch(this);
		Smart.IN("Board");
		tgRaidType[0] = Smart.CHILD<Toggle>("TabRaid");
		tgRaidType[1] = Smart.CHILD<Toggle>("TabWorldRaid");

		Smart.IN("RaidBossInfo");
		m_animCurtain = Smart.CHILD<UIColorAnim>("Curtain");
		m_animCurtainTop = Smart.CHILD<UIColorAnim>("CurtainTop");
		m_rtRewardRoot = (RectTransform)Smart.CHILD("Rewards");
		m_rewardTitle = Smart.CHILD<Text>("Rewards/Title");
		m_objRewardEmpty = Smart.CHILD("Rewards/Empty").gameObject;
		// The four reward slots start greyed and unclickable until a refresh fills them.
		for (int i = 0; i < 4; ++i)
		{
			m_raidRewards[i] = new JRaidRewardSlot();
			m_raidRewards[i].Init(Smart.CHILD("Rewards/Slot" + i));
			m_raidRewards[i].slot.SetBtnEnable(false);
			m_raidRewards[i].slot.ChangeCol(disableCol);
		}
		m_objTotalDamage = Smart.CHILD ("Rewards/TotalDamage").gameObject;
		m_imgTotalDamage = Smart.CHILD<Image>("Rewards/TotalDamage/Gauge");
		m_textTotalDamage = Smart.CHILD<Text>("Rewards/TotalDamage/Val");

		listRaidObj_Delay.Add (Smart.IN ("RaidLevelInfo").gameObject);
		m_btnRaidLv = Smart.CHILD<Button>("RaidLevel");
		m_effRaidLv = Smart.CHILD<ButtonEffect>("RaidLevel");
		m_txtRaidLvCur = Smart.CHILD<Text>("RaidLevel/CurLv");
		m_trSelectLvPanel = Smart.CHILD("RaidLevel/SelectPanel");
		m_txtSelectLvCancel = Smart.CHILD<Text>("RaidLevel/SelectPanel/Cancel/Text");
		Smart.OUT();

		listWorldRaidObj_Delay.Add (Smart.CHILD ("BtnRecord").gameObject);
		listWorldRaidObj_Delay.Add (Smart.CHILD ("BtnReward").gameObject);
		Smart.OUT ();

		#region RaidInfo
		listRaidObj.Add(Smart.CHILD("RaidInfo").gameObject);
		listWorldRaidObj.Add(Smart.IN("WorldRaidInfo").gameObject);

		m_pnWorldRaidStart = Smart.CHILD("PanelStart").gameObject;
		m_txtWorldRemainCnt = Smart.CHILD<Text>("PanelStart/RemainCnt");
		m_btnWorldRaidSetParty = Smart.CHILD<Button>("PanelStart/BtnSetParty");

		m_pnWorldRaidBuy = Smart.CHILD("PanelBuy").gameObject;
		m_txtWorldRaidBuyCubic = Smart.CHILD<Text>("PanelBuy/BuyCubic");
		m_txtWorldRaidCurBuy = Smart.CHILD<Text>("PanelBuy/CurBuy");

		m_txtWorldRaidRemainTime = Smart.CHILD<Text>("RemainTime");
		m_outlineWorldRaidRemainTime = m_txtWorldRaidRemainTime.GetComponent<Outline>();
		m_txtWorldRaidRemainDesc = Smart.CHILD<Text>("RemainDesc");

		m_imgBestDonateGuild = Smart.CHILD<Image>("Donate/Best/Guild");
		m_txtBestDonateGuildName = Smart.CHILD<Text>("Donate/Best/Guild/Name");

		m_imgBestDonateUser = Smart.CHILD<Image>("Donate/Best/User");
		m_txtBestDonateUserName = Smart.CHILD<Text>("Donate/Best/User/Name");

		Smart.OUT();
		#endregion

		#region RaidParty
		Smart.IN("RaidInfo");

		m_uiNickInput = Smart.CHILD<InputField>("RaidNickTitle/Input");

		// The saved nickname title is Base64 of UTF-8 text. It is decoded and passed through the
		// ban-word filter before being shown; ChangeNick writes it back in the same encoding.
		string encodedText = PlayerPrefs.GetString("raid_nick_title_");
		byte[] decodeByte = System.Convert.FromBase64String(encodedText);
		string decodedText = System.Text.Encoding.UTF8.GetString(decodeByte);
		STR.ReplaceBanChat (ref decodedText);
		m_uiNickInput.text = decodedText;

		// Edits go through ChangeNick so that the filtered text, not the raw input, is stored.
		m_uiNickInput.onEndEdit.AddListener ((string text) => 
		{
			ChangeNick(text);
		});

		// Falls back to a random default title when nothing usable was loaded.
		if( string.IsNullOrEmpty(m_uiNickInput.text) )
		{
			m_uiNickInput.text = randomNickTitle;
		}

		chkGuildUser = Smart.CHILD<Toggle> ("CheckGuildUser/Btn");
		chkGuildUser.isOn = false;

		m_raidPartys = new DynamicSlot[3];
		for(int i=0; i<3; ++i)
		{
			m_raidPartys[i] = Smart.CHILD<DynamicSlot> ("RaidParty/PartyInfo/slot" + (i+1));
		}

		m_pnClosed = Smart.CHILD("PanelClosed").gameObject;
		m_txtClosed = Smart.CHILD<Text>("PanelClosed/TextClosed");
		m_btnClosed = Smart.CHILD<Button>("PanelClosed/BtnClosed");
		// The closed-panel button is disabled from the start.
		UIEnabler.Set (m_btnClosed.gameObject, false);

		m_pnBuy = Smart.CHILD("PanelBuy").gameObject;
		m_txtBuyCubic = Smart.CHILD<Text>("PanelBuy/BuyCubic");
		m_txtCurBuy = Smart.CHILD<Text>("PanelBuy/CurBuy");

		m_pnStart = Smart.CHILD("PanelStart").gameObject;
		m_txtInitTime = Smart.CHILD<Text>("PanelStart/InitTime");
		m_txtRemainCnt = Smart.CHILD<Text>("PanelStart/RemainCnt");

		Smart.OUT();

		#endregion

		Smart.OUT();

		m_txtClosed.text = STR.Get("UI1206");
		m_txtBuyCubic.text = STR.Get("UI1202", Info.GetVIPRefreshPrice(JDict.ERefreshBuyType.eBuyRaidPlayCnt).ToString());
		m_txtInitTime.text = STR.Get("UI1200");
		// The world raid buy price is built here from the buy count held when the page wakes.
		m_txtWorldRaidBuyCubic.text = STR.Get("UI1202", Info.VIP.GetVIPRefreshPrice((byte)JDict.ERefreshBuyType.eBuyWorldRaidPlayCnt
		                                                                     , (byte)jWorldRaidInfo.m_sBuyCnt).ToString());

		// Sets the curtains at once, with zero duration: the lower curtain fully transparent and
		// the top one opaque black. The first change coroutine then fades the top curtain out to
		// reveal the page.
		m_animCurtain.ChangeColor (new Color (0f, 0f, 0f, 0f), 0f);
		m_animCurtainTop.ChangeColor (Color.black, 0f);

		RefreshUI();
		// Hides the damage bar for now; _ChangeWorldRaid turns it back on behind the curtain if
		// the world raid branch ran.
		ShowTotalDamageUI(false);
	}

	protected override void Start()
	{
		base.Start();
		ContainerSys.MusicContainer.single.Play("quantum");

		// Stays on Raid when the last type was Raid and normal raids are unlocked. Otherwise it
		// switches to WorldRaid if that content is on and the account level meets its requirement.
		if (lastEnterRaidType == ERaidType.Raid && Info.IsOnContent(ELimitContentType.eBossRaid_General))
			lastEnterRaidType = ERaidType.Raid;
		else if (Info.IsOnContent(ELimitContentType.eBossRaid_World))
			if( Info.accountLv >= (byte)Info.Statics.m_byReqLevel_WorldRaid )
				lastEnterRaidType = ERaidType.WorldRaid;
		
		if (curRaidType != lastEnterRaidType)
		{
			tgRaidType[(int)lastEnterRaidType].isOn = true;
		}
		// Reset after use so the next page open defaults to the normal raid unless something sets
		// this again.
		lastEnterRaidType = ERaidType.Raid;

		// Reopens the auto-battle popup while auto battle for the normal raid is active.
		if(Info.autoBattleInfo.m_bAuto && Info.autoBattleInfo.m_eType == JClass.EContentType.eRaid)
		{
			PageMgr.Add("PopupAutobattle");
		}
	}

	protected override void Update()
	{
		base.Update();

		#region Refresh Remain Time

		UpdateWorldRaidRemainTime();

		#endregion
	}

	Coroutine coroutineChange;

	/// <summary>
	/// The normal raid branch runs only when its tab is current and its content is unlocked.
	/// Otherwise the world raid branch runs if that content is on, and if neither is on nothing is
	/// refreshed.
	/// </summary>
	public void RefreshUI()
	{
		if (curRaidType == ERaidType.Raid && Info.IsOnContent(ELimitContentType.eBossRaid_General))
		{
			RefreshStartInfo();
			RefreshPartyInfo();
			RefreshTodayRaidIDs();
			SetLastPlayedRaidID();

			// Consumes the one-shot flag so the guild toggle is forced on only once.
			if (chkGuildUser != null && Info.checkRaidGuildUser)
			{
				chkGuildUser.isOn = true;
				Info.checkRaidGuildUser = false;
			}
		}
		else if( Info.IsOnContent(ELimitContentType.eBossRaid_World) )
		{
			RefreshWorldRaidStartInfo();
			_refresh_world_raid_buff_info();
			RefreshBestDonate();

			UIEnabler.Set(m_btnWorldRaidSetParty, jWorldRaidInfo.m_byState == 2);

			// Seeds the countdown read every frame by UpdateWorldRaidRemainTime.
			RemainTime.Set(RemainTime.EType.eWorldRaidRemainTime, jWorldRaidInfo.m_nRemainSec);
			// Any pending change coroutine is stopped first so two curtain sequences never
			// overlap.
			if (coroutineChange != null)
				StopCoroutine(coroutineChange);
			coroutineChange = StartCoroutine (_ChangeWorldRaid ());
		}

	}

	/// <summary>
	/// 기능설명:
	///     최근 플레이 레이드 ID 받아와 세팅해주는 함수.
	/// </summary>
	void SetLastPlayedRaidID()
	{
		// Reads the saved raid ID, -1 if none. If that raid is unknown, it falls back to the first
		// of today's IDs. If the ID is not among today's, it looks for today's raid with the same
		// level, else keeps the saved ID. Example: saved 105 at level 30 and today's 201 (level
		// 20) and 202 (level 30) selects 202.
		short raidID = (short)PlayerPrefs.GetInt("last_played_raid_id_", -1);
		JDict.JDictRaidInfo raid_info = Info.Raid.GetRaidInfo (raidID);
		if (raid_info == null && todayRaidIDs.Count > 0)
			raidID = todayRaidIDs [0];

		if (!todayRaidIDs.Contains (raidID)) {
			short temp_id = raidID;
			foreach( short id in todayRaidIDs )
			{
				JDict.JDictRaidInfo cur_raid_info = Info.Raid.GetRaidInfo(id);
				if( cur_raid_info == null )
					continue;

				// 마지막으로 플레이 한 레이드가 오늘 목록에 없을 경우, 같은 레벨의 다른 레이드를 가져온다.
				if( raid_info.m_byRaidLv == cur_raid_info.m_byRaidLv)
				{
					temp_id = id;
					break;
				}
			}
			SetRaidID(temp_id);
			return;
		}
		else
			SetRaidID(raidID);
	}

	/// <summary>
	/// Fills the boss panel for a normal raid. Each lookup logs and returns on failure, leaving the
	/// reward slots and level label unchanged.
	/// </summary>
	void _refresh_raidboss_ui(short sRaidID)
	{
		JDict.JDictRaidInfo infoRaid = Info.Raid.GetRaidInfo(sRaidID);
		if(infoRaid == null)
		{
			JLog.FATAL("Invalid Raid ID " + sRaidID);
			return;
		}
		JDict.JDictDungeonInfo infoDun = new JDict.JDictDungeonInfo();
		if(!Info.Dungeon.GetDictDuneonInfo(infoRaid.m_sDunID, ref infoDun))
		{
			JLog.FATAL("Invalid Raid DunID " + sRaidID + ", " + infoRaid.m_sDunID);
			return;
		}
		JDict.DictUnitInfo infoBoss = Info.Unit.GetMonster(infoRaid.m_sBossID);
		if(infoBoss == null)
		{
			JLog.FATAL("Invalid Raid BossID " + sRaidID + ", " + infoRaid.m_sBossID);
			return;
		}

		bossInfo.Set(infoBoss, infoDun, infoRaid);

		SetRewardSlot(infoRaid.m_nRewardGold, infoRaid.m_sRewardRandomBoxID);
		m_txtRaidLvCur.text = infoRaid.m_strGradeName;
	}

	#region TODAY RAID IDS

	JRaidLvObj[] m_objRaidLvs;

	/// <summary>
	/// Rebuilds the level buttons from todayRaidIDs. The array is sized to the ID count, and an
	/// entry stays null when its raid info is missing.
	/// </summary>
	public void RefreshTodayRaidIDs()
	{
		// Level objects from an earlier refresh are removed before the new ones are created.
		foreach (Transform child in m_trSelectLvPanel)
		{
			if (child.name.StartsWith ("RaidLv"))
				Destroy (child.gameObject);
		}

		m_objRaidLvs = new JRaidLvObj[todayRaidIDs.Count];
		for (int i = 0; i < todayRaidIDs.Count; i++)
		{
			JDict.JDictRaidInfo infoRaid = Info.Raid.GetRaidInfo (todayRaidIDs [i]);
			if (infoRaid == null)
				continue;

			GameObject go = Instantiate (prefabRaidLv);
			// The "RaidLv" prefix plus a two-digit index lets the next refresh find and destroy
			// these objects.
			go.name = "RaidLv" + i.ToString ("00");

			RectTransform rt = (RectTransform)go.transform;
			rt.SetParent (m_trSelectLvPanel);
			rt.InitTransform ();

			m_objRaidLvs [i] = new JRaidLvObj (go, infoRaid);
			// A level button is active only when the account level reaches the raid level.
			go.SetActive (Info.accountLv >= infoRaid.m_byRaidLv);
		}
	}

	public void RefreshPartyInfo()
	{
		if (Info.raidPartyInfo == null)
		{
			Debug.LogError ("'Info.raidPartyInfo' is null!");
			return;
		}

		// An empty party is filled from the raid party saved in PlayerPrefs, taking up to three
		// values in order.
		if (Info.raidPartyInfo.isEmpty)
		{
			List<long> temp = new List<long> ();
			temp.AddRange (Info.partyList.GetFromPlayerPrabs (PartyType.Raid).Values);

			if (temp.Count > 0)
				Info.raidPartyInfo.m_nUnitUID1 = temp [0];
			if (temp.Count > 1)
				Info.raidPartyInfo.m_nUnitUID2 = temp [1];
			if (temp.Count > 2)
				Info.raidPartyInfo.m_nUnitUID3 = temp [2];
		}
		Debug.Log (Info.raidPartyInfo.log);
		// Every slot is cleared before the three unit UIDs are set, so a slot whose UID no longer
		// applies does not keep stale content.
		for (int i = 0; i < m_raidPartys.Length; i++)
		{
			m_raidPartys [i].slotType = DynamicSlot.ESlotType.ArenaPartyList;
			m_raidPartys [i].Init ();		// clear
		}
		m_raidPartys [0].SetUnitUID (Info.raidPartyInfo.m_nUnitUID1);
		m_raidPartys [1].SetUnitUID (Info.raidPartyInfo.m_nUnitUID2);
		m_raidPartys [2].SetUnitUID (Info.raidPartyInfo.m_nUnitUID3);
		for (int i = 0; i < m_raidPartys.Length; i++)
		{
			m_raidPartys [i].SetBtnEnable (false);
			m_raidPartys [i].SetImmuneInfo (PartyType.Raid);
		}
	}

	public void RefreshStartInfo()
	{
		// The closed and start panels are decided independently, and the buy panel shows only when
		// neither is active. When the start panel is active, its play count text takes precedence.
		m_pnClosed.SetActive(remainOpenSec > 0);
		m_pnStart.SetActive(remainPlayCnt > 0);
		m_pnBuy.SetActive(m_pnClosed.activeSelf == false && m_pnStart.activeSelf == false);
		if (m_pnStart.activeSelf)
		{
			m_txtRemainCnt.text = STR.Get("UI1201", remainPlayCnt.ToString());
		}
		else if (m_pnBuy.activeSelf)
		{
			int maxCount = 0;
			// The buy counter is "bought / allowed", where the allowed count comes from the
			// current VIP step and is 0 if that step has no VIP info.
			int curCount = Info.GetVIPRefreshCount(JDict.ERefreshBuyType.eBuyRaidPlayCnt);
			JDict.JDictVIPInfo infoVIP = Info.VIP.GetVIPInfo(Info.jAccountInfo.m_byVIPStep);
			if( infoVIP != null )
				maxCount = infoVIP.m_byBuyRaidPlayCnt;

			m_txtCurBuy.text = curCount.ToString() + " / " + maxCount.ToString();
		}
	}

	public void CallHelpPopup(bool bWorld)
	{
		PageMgr.AddHelp(bWorld ? JDict.EHelpType.eRAID_WORLD : JDict.EHelpType.eRAID);
	}

	public void SetParty()
	{
		Info.OpenPageSetParty(PartyType.Raid);
	}
	#endregion

	#region RaidLevel Controll
	/// <summary>
	/// Opens the level picker with a 0.1 s fade-in and shows each level object with its index. It
	/// disables the level button and its effect until RaidLevelPanelHideFinish. m_objRaidLvs must
	/// already be built by RefreshTodayRaidIDs.
	/// </summary>
	public void RaidLevelPanelShow()
	{
		m_txtSelectLvCancel.text = m_txtRaidLvCur.text;

		m_trSelectLvPanel.gameObject.SetActive(true);
		var f = m_trSelectLvPanel.gameObject.AddComponent<TweenUIAlpha>();
		f.alphaFrom = 0f;
		f.alphaTo = 1f;
		f.algType = TweenUI.Alg.Linear;
		f.duration = 0.1f;
		f.BeginTween();

		for (int i = 0; i < m_objRaidLvs.Length; ++i)
			m_objRaidLvs [i].Show (i);

		m_btnRaidLv.enabled = false;
		m_effRaidLv.enabled = false;
	}

	/// <summary>
	/// Does nothing if the picker is inactive. Otherwise it fades out after a 0.05 s delay over
	/// 0.05 s, and only the tween's callback deactivates the panel, so the panel is still active
	/// during the fade.
	/// </summary>
	public void RaidLevelPanelHide()
	{
		if (m_trSelectLvPanel.gameObject.activeSelf == false)
			return;
		for (int i = 0; i < m_objRaidLvs.Length; ++i)
			m_objRaidLvs [i].Hide ();

		var f = m_trSelectLvPanel.gameObject.AddComponent<TweenUIAlpha>();
		f.alphaFrom = 1f;
		f.alphaTo = 0f;
		f.algType = TweenUI.Alg.Linear;
		f.startdelay = 0.05f;
		f.duration = 0.05f;
		f.next_function = RaidLevelPanelHideFinish;
		f.BeginTween();
	}

	public void RaidLevelPanelHideFinish()
	{
		m_btnRaidLv.enabled = true;
		m_effRaidLv.enabled = true;
		m_trSelectLvPanel.gameObject.SetActive(false);
	}
	#endregion

	#region Transition UI
	Text m_txtSelectLvCancel;
	Text m_txtRaidLvCur;
	Transform m_trSelectLvPanel;
	Button m_btnRaidLv;
	ButtonEffect m_effRaidLv;

	UIColorAnim m_animCurtain;
	UIColorAnim m_animCurtainTop;

	/// <summary>
	/// Uses the top curtain when no raid was selected before. StartCoroutine runs this body up to
	/// the first yield right away, so this line sees m_curRaidID before SetRaidID stores the new
	/// ID.
	/// </summary>
	IEnumerator _ChangeRaidID(short sRaidID)
	{
		UIColorAnim animCurtain = m_curRaidID == -1 ? m_animCurtainTop : m_animCurtain;
		animCurtain.FadeIn(0.2f);
		// Waits 0.4 s against a 0.2 s fade, so the content below is swapped only once the curtain
		// fully covers it.
		yield return new WaitForSeconds(0.4f);

		ShowTotalDamageUI(false);
		ShowObjByRaidType (listRaidObj_Delay, listWorldRaidObj_Delay, curRaidType);
		_refresh_raidboss_ui (sRaidID);

		animCurtain.FadeOut(0.2f);
		// Cleared so RefreshUI and SetRaidID know no change is pending.
		coroutineChange = null;
	}

	/// <summary>
	/// The world raid change uses the top curtain and shows the damage bar before redrawing.
	/// </summary>
	IEnumerator _ChangeWorldRaid()
	{
		m_animCurtainTop.FadeIn(0.2f);
		yield return new WaitForSeconds(0.4f);

		ShowTotalDamageUI(true);
		ShowObjByRaidType (listRaidObj_Delay, listWorldRaidObj_Delay, curRaidType);
		_refresh_world_raid_ui ();

		m_animCurtainTop.FadeOut(0.2f);
		coroutineChange = null;
	}

	private void ShowTotalDamageUI(bool show)
	{
		// The reward block sits at y = 100 with the total-damage bar shown, and at y = 55 without
		// it.
		m_rtRewardRoot.anchoredPosition = new Vector2 (m_rtRewardRoot.anchoredPosition.x, show ? 100f : 55f);
		m_objTotalDamage.SetActive (show);
	}

	/// <summary>
	/// Closes the level picker, then starts a change only when the ID differs. Any running change
	/// is stopped first.
	/// </summary>
	public void SetRaidID(short sRaidID)
	{
		RaidLevelPanelHide();
		if( m_curRaidID != sRaidID )
		{
			if (coroutineChange != null)
				StopCoroutine(coroutineChange);
			coroutineChange = StartCoroutine(_ChangeRaidID(sRaidID));
			m_curRaidID = sRaidID;
		}
	}
	#endregion

	#region Buy UI
	/// <summary>
	/// Checks in order: VIP info exists; the VIP step allows any buys (otherwise it points to the
	/// lowest VIP level that does); the maximum buy count is not reached; and CheckCountVIPRefresh
	/// passes. Only then does it build a yes/no box through a command string.
	/// </summary>
	public void BuyRaidPlayCnt ()
	{
		JDict.JDictVIPInfo infoVIP = Info.VIP.GetVIPInfo (Info.jAccountInfo.m_byVIPStep);
		if (infoVIP == null)
			return;

		if (infoVIP.m_byBuyRaidPlayCnt < 1)
		{
			int vip = Info.GetLeastVIP(JDict.ERefreshBuyType.eBuyRaidPlayCnt);
			PageMgr.AddRoadToVIP(STR.Get("UI0547", vip.ToString()), vip);
			return;			
		}

		if (Info.CheckCountMaxVIPRefresh(JDict.ERefreshBuyType.eBuyRaidPlayCnt) == false)
		{
			PageMgr.AddSystemMessage("UI1345");
			return;
		}

		if( Info.CheckCountVIPRefresh(JDict.ERefreshBuyType.eBuyRaidPlayCnt) == false )
		{
			PageMgr.AddRoadToVIP("UI1093");
			return;
		}

		byte nVIPCnt = infoVIP.m_byBuyRaidPlayCnt;
		string priceCubic = Info.GetVIPRefreshPrice(JDict.ERefreshBuyType.eBuyRaidPlayCnt).ToString();
		string text = STR.Get ("UI1228", priceCubic, (Info.jAccountInfo.m_byBuyRaidPlayCnt.ToString () + " / " + nVIPCnt.ToString ()));

		ExcuteCommand ("+MsgBox,Title:UI0669,Text:"+text+",BtnYes:UI0003/finish_buy_raid_play_cnt,BtnNo:UI0118");
	}

	public void FinishBuyRaidPlayCnt()
	{
		// Checks cubic against the current price again at confirmation before requesting the
		// purchase.
		if( Info.jAccountInfo.m_nCubic < Info.GetVIPRefreshPrice(JDict.ERefreshBuyType.eBuyRaidPlayCnt) )
		{
			PageMgr.AddNotEnoughCubic();
			return;
		}
		FenviDex.JNetClient.Obj.BossPlayBuy_REQ();
	}
	#endregion

	#region Reward Slot
	/// <summary>
	/// Lists the rewards for a normal raid: first a gold entry with equal minimum and maximum, then
	/// the random-box rewards, with only the first four shown. An unknown box ID logs and returns
	/// after the title is set, leaving the slots as they were.
	/// </summary>
	private void SetRewardSlot(int nGold, short sRandomBoxID)
	{
		m_rewardTitle.text = STR.Get("UI1188");

		JDict.JDictRandomBoxInfo infoRandomBox = new JDict.JDictRandomBoxInfo();
		if(!Info.RandomBox.GetRandomBoxInfo(sRandomBoxID, ref infoRandomBox))
		{
			Debug.LogError("Invalid RandomBoxID: " + sRandomBoxID);
			return;
		}
		List<JDict.JDictRandomBoxRewardInfo> listReward = new List<JDict.JDictRandomBoxRewardInfo>();
		JDict.JDictRandomBoxRewardInfo gold = new JDict.JDictRandomBoxRewardInfo();
		gold.m_byRewardType = (byte)JDict.ERandomBoxRewardType.eGold;
		gold.m_nMinCnt = nGold;
		gold.m_nMaxCnt = nGold;
		listReward.Add(gold);
		listReward.AddRange(infoRandomBox.m_listRandomBoxRewardInfo.ToArray());

		m_objRewardEmpty.SetActive(false);
				
		for (int i = 0; i < m_raidRewards.Length; i++)
		{
			DynamicSlot slot = m_raidRewards[i].slot;
			slot.gameObject.SetActive(true);
			slot.ChangeCol( i < listReward.Count ? Color.white : disableCol );
			if ( i >= listReward.Count)
			{
				slot.Init();
			}
			else
			{
				JDict.ERandomBoxRewardType type = (JDict.ERandomBoxRewardType)listReward[i].m_byRewardType;
				slot.Init();
				// Piece rewards are flagged before SetRewardInfo so the slot is built in piece
				// style.
				slot.showPiece = (type == JDict.ERandomBoxRewardType.eUnitPiece || type == JDict.ERandomBoxRewardType.eItemPiece );
				slot.SetRewardInfo(new JRewardInfo(listReward[i].m_byRewardType, listReward[i].m_sRewardID, listReward[i].m_nMinCnt), true, true);
				// A fixed amount shows one number, and a range shows "min~max", for example "3~5".
				if(listReward[i].m_nMinCnt == listReward[i].m_nMaxCnt)
					slot.SetAmountText(listReward[i].m_nMinCnt.ToString());
				else
					slot.SetAmountText(listReward[i].m_nMinCnt.ToString() + "~" + listReward[i].m_nMaxCnt.ToString());
				
				TooltipCreator.Add(slot, false);
			}
		}
	}
	#endregion

	/// <summary>
	/// Filters the text, shows the filtered version and stores it as Base64 of its UTF-8 bytes.
	/// Empty text deletes the saved key instead.
	/// </summary>
	public void ChangeNick(string text)
	{
		STR.ReplaceBanChat (ref text);

		m_uiNickInput.text = text;
		if (text != null)
		{
			if (text != string.Empty)
			{
				byte[] strByte = System.Text.Encoding.UTF8.GetBytes(text);
				string u8str = System.Convert.ToBase64String(strByte);
				
				PlayerPrefs.SetString("raid_nick_title_", u8str);
			}
			else
			{
				PlayerPrefs.DeleteKey("raid_nick_title_");
			}
		}
	}
	
	public override void ExcuteCommand(string cmd)
	{
		switch (cmd)
		{
		// Checks in order: plays left, a guild if the guild toggle is on, a full party, and the
		// level requirement of each level object. Only then does it save the chosen raid as the
		// last played and open the matching popup.
		case "raid_start_matching":
		{
			if (remainPlayCnt <= 0)
			{
				PageMgr.AddSystemMessage(STR.Get("UI1229"));
				return;
			}

			if (chkGuildUser.isOn && !Info.IsExistGuild())
			{
				PageMgr.AddSystemMessage("eFRET_GUILD_NOT_EXISTS");
				return;
			}

			{
				// The current party type must be set to Raid before existEmptySlot is read.
				Info.partyList.SetCurPartyType (PartyType.Raid);
				if(Info.partyList.existEmptySlot)
				{
					PageMgr.AddSystemMessage(STR.Get("UI0811"));
					return;
				}
				for(int i=0; i<m_objRaidLvs.Length; ++i)
				{
					// Any single failing level check stops the command without a message from this
					// method.
					if (!m_objRaidLvs [i].CheckReqLevel (m_curRaidID))
						return;
				}

				m_playRaidID = m_curRaidID;
				PlayerPrefs.SetInt ("last_played_raid_id_", playRaidID);
				RaidLevelPanelHide();
				PageMgr.Add ("PopupRaidMatching");
			}
			break;
		}
		case "raid_play_buy":
			BuyRaidPlayCnt();
			break;
		}
		// Reached for every command, handled here or not, except those that returned early above.
		base.ExcuteCommand (cmd);
	}
		
	#region GUILD USER Toggle

	Toggle chkGuildUser;

	public bool CheckGuildUser()
	{
		// Returns false while the toggle has not been found.
		if (chkGuildUser == null)
			return false;

		return chkGuildUser.isOn;
	}

	#endregion

	/// <summary>
	/// The values 0 and 1 match the tgRaidType indices and the int passed to TabChanged.
	/// </summary>
	public enum ERaidType
	{
		Raid,
		WorldRaid,
	}

	public void TabChanged(int type)
	{
		// Events for a toggle turning off are ignored; only the toggle turning on does work.
		if (tgRaidType[type].isOn == false)	// 얘 왜 check 이벤트가 두 번 오냐
			return;

		ERaidType newRaidType = (ERaidType)type;
		if(newRaidType == ERaidType.WorldRaid)
		{
			// Below the world raid level requirement, it shows the required level and switches the
			// normal raid tab back on.
			if( Info.accountLv < (byte)Info.Statics.m_byReqLevel_WorldRaid )
			{
				PageMgr.AddSystemMessage("UI0138", Info.Statics.m_byReqLevel_WorldRaid.ToString());	// NEED_RAID_LEVEL
				tgRaidType[0].isOn = true;
				return;
			}
		}
		if (curRaidType == newRaidType)
			return;
		
		curRaidType = newRaidType;
		RaidLevelPanelHide ();
		ShowObjByRaidType(listRaidObj, listWorldRaidObj, curRaidType);
		// Resetting to -1 makes the next SetRaidID start a change even for the same raid, and
		// makes it use the top curtain.
		m_curRaidID = -1;
		RefreshUI();
	}
	void ShowObjByRaidType(List<GameObject> listRaid, List<GameObject> listWorldRaid, ERaidType raidType)
	{
		for(int i=0; i<listRaid.Count; ++i)
			listRaid[i].SetActive(raidType == ERaidType.Raid);
		for(int i=0; i<listWorldRaid.Count; ++i)
			listWorldRaid[i].SetActive(raidType == ERaidType.WorldRaid);
	}

	public void OpenRaidAuto()
	{
		// Counts all plays still possible: (buys allowed − buys made) × plays per buy + plays
		// left. Example: 3 allowed, 1 made, 5 per buy and 0 left gives 10, so the popup opens.
		if ((Info.GetVIPCount(JDict.ERefreshBuyType.eBuyRaidPlayCnt) - Info.jAccountInfo.m_byBuyRaidPlayCnt) * 
			Info.Statics.m_sRaidPlay + remainPlayCnt <= 0)
		{
			PageMgr.AddSystemMessage("UI1203");
			return;
		}

		PageMgr.Add("PopupRaidAuto");
	}

	/// <summary>
	/// Starts on Raid and is changed only in TabChanged.
	/// </summary>
	private ERaidType curRaidType = ERaidType.Raid;
	public RaidBossInfo bossInfo;
	public GameObject prefabRaidLv;

	/// <summary>
	/// Boss panel widgets set from the inspector. Set fills them from a raid entry when given; with
	/// null, as the world raid passes it, it uses fixed strings and the world raid level
	/// requirement.
	/// </summary>
	[System.Serializable]
	public class RaidBossInfo
	{
		public Image m_imgBoss;
		public Text m_txtBossName;
		public Text m_txtBossNick;
		public Text m_txtInfoGrade;
		public Text m_txtInfoLv;
		public Text m_txtInfoType;
		public Text m_txtInfoField;
		public Text m_txtInfoFieldEff;
		public Text m_txtInfoHint;
		public void Set(JDict.DictUnitInfo infoBoss, JDict.JDictDungeonInfo infoDun, JDict.JDictRaidInfo infoRaid = null)
		{
			m_txtBossNick.text = infoBoss.m_strNick;
			m_txtBossName.text = infoBoss.m_strName;
			// The boss portrait sprite is the unit resource name with "_F" appended.
			m_imgBoss.sprite = TexContainer.single.GetSprite(infoBoss.m_strResource + "_F");
			m_txtInfoField.text = Info.GetRaidFieldName(infoDun.m_strBackground);

			if (infoRaid != null)
			{
				m_txtInfoGrade.text = infoRaid.m_strGradeName;
				m_txtInfoLv.text = infoRaid.m_byRaidLv.ToString();
				m_txtInfoType.text = infoRaid.m_strBossType;
				m_txtInfoHint.text = infoRaid.m_strBossHint;
			}
			else
			{
				m_txtInfoGrade.text = STR.Get("UI1870");
				m_txtInfoLv.text = Info.Statics.m_byReqLevel_WorldRaid.ToString();
				m_txtInfoType.text = STR.Get("UI1932");
				m_txtInfoHint.text = STR.Get("UI1933");
			}

			// The field effect comes from the static fieldBuffID. Without a matching effect, it
			// shows a fallback string in white.
			JDict.JDictMagicEffectInfo infoME = Info.MagicEff.GetRaidFieldBuff(PageRaid.fieldBuffID);
			m_txtInfoFieldEff.text = (infoME != null) ? STR.Get("UI1837", JDict.AbStateInfo.getAbnormalStr(infoME.m_eAbState)) : STR.Get("UI0237");
			m_txtInfoFieldEff.color = (infoME != null) ? JDict.AbStateInfo.getAbnormalCol(infoME.m_eAbState) : Color.white;
		}
	}
}
