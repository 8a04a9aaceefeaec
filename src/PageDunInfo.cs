using UnityEngine;
using UnityEngine.UI;
using FenviDex;
using JDict;

/// <summary>
/// Dungeon info popup ("PopupDunInfo") for Info.curSelectedDunID, opened from the zone map and
/// from the gain list (Info.isFromGain). It leads to the party setup (which sends the start
/// request), sweeps through JDunSweep, and buys more entries to elite and hell dungeons.
/// </summary>
public class PageDunInfo : PageTiny
{
	public static PageDunInfo obj;

	Text m_txtName;
	Text m_txtDesc;
	Text m_txtGogi;
	Text m_txtGold;
	Text m_txtExp;
	Text m_txtRemain;
	Text m_txtSweepTicket;
	Text m_txtSweepMulti;
	GameObject[] m_objStars = new GameObject[3];
	GameObject m_objBtnBuyCount;

	JDictDungeonInfo m_dunInfo;
	EDunType m_eDunType;

	protected override void Awake()
	{
		base.Awake();
		obj = this;

		Smart.BeginSearch(this);
		Smart.IN("Board");
		m_txtName = Smart.CHILD<Text>("Name");
		m_txtDesc = Smart.CHILD<Text>("Desc");
		m_txtGogi = Smart.CHILD<Text>("Gogi");
		m_txtGold = Smart.CHILD<Text>("Gold");
		m_txtExp = Smart.CHILD<Text>("Exp");
		m_txtRemain = Smart.CHILD<Text>("Remain");
		m_txtSweepTicket = Smart.CHILD<Text>("SweepTicket");
		m_txtSweepMulti = Smart.CHILD<Text>("BtnSweepMulti/Count");
		for (int i = 0; i < m_objStars.Length; ++i)
			m_objStars[i] = Smart.CHILD("Star" + i).gameObject;
		m_objBtnBuyCount = Smart.CHILD("BtnBuyCount").gameObject;

		SetInfo(Info.curSelectedDunID);

		PageMgr.CheckAutoStartTalkBox(EAutoStartType.eDungeonStart, "PageDunInfo");
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	void SetInfo(short sDunID)
	{
		m_dunInfo = null;
		Info.Dungeon.GetDictDuneonInfo(sDunID, ref m_dunInfo);
		if (m_dunInfo == null)
			return;

		m_eDunType = (EDunType)m_dunInfo.m_byDunType;
		m_txtName.text = Info.Dungeon.GetDungeonName(sDunID);
		m_txtDesc.text = m_dunInfo.m_strDunDesc;
		m_txtGogi.text = m_dunInfo.m_sGogi.ToString();
		m_txtGold.text = m_dunInfo.m_nGold.ToString();
		m_txtExp.text = m_dunInfo.m_nUnitExp.ToString();

		byte star = Info.GetDunStar(sDunID);
		for (int i = 0; i < m_objStars.Length; ++i)
			m_objStars[i].SetActive(i < star);

		RefreshTotSweepCnt();
	}

	bool IsLimited
	{
		get { return m_eDunType == EDunType.eDunElite || m_eDunType == EDunType.eDunHell; }
	}

	/// <summary>
	/// Sweep tickets held and, for elite and hell dungeons, the entries left today (which is
	/// also the count of the multi-sweep there; ten for normal dungeons).
	/// </summary>
	public void RefreshTotSweepCnt()
	{
		if (m_dunInfo == null)
			return;

		m_txtSweepTicket.text = Info.GetSweepTicketCount().ToString();
		if (IsLimited)
		{
			int max = (m_eDunType == EDunType.eDunElite) ? Info.Statics.m_sEliteClearCount : Info.Statics.m_sHellClearCount;
			int remain = Info.GetRemainDunClearCnt(Info.curSelectedDunID);
			m_txtRemain.text = remain.ToString() + "/" + max.ToString();
			m_txtSweepMulti.text = remain.ToString();
		}
		else
		{
			m_txtRemain.text = string.Empty;
			m_txtSweepMulti.text = Info.normalSweepVal.ToString();
		}
		m_txtRemain.gameObject.SetActive(IsLimited);
		m_objBtnBuyCount.SetActive(IsLimited);
	}

	/// <summary>
	/// The yes of Info.BuyLimitDungeonInit's price box: buys more entries to the dungeon.
	/// </summary>
	public static void FinishBuyDunPlayCount(byte byDunType, short sDunID)
	{
		switch ((EDunType)byDunType)
		{
			case EDunType.eDunElite:	JNetClient.Obj.EliteDunInitBuy_REQ(sDunID); break;
			case EDunType.eDunHell:		JNetClient.Obj.HellDunInitBuy_REQ(sDunID); break;
		}
	}

	public override void ExcuteCommand(string cmd)
	{
		if (m_dunInfo == null)
		{
			base.ExcuteCommand(cmd);
			return;
		}

		short sDunID = Info.curSelectedDunID;
		switch (cmd)
		{
			case "start":
				if (IsLimited && Info.GetRemainDunClearCnt(sDunID) <= 0)
				{
					Info.BuyLimitDungeonInit(m_eDunType, sDunID);
					return;
				}
				if (m_dunInfo.m_sGogi > Info.jAccountInfo.m_sGogi)
				{
					TopBar.BuyGogi();
					return;
				}
				// The party page sends the start request of the current adventure type.
				Info.curAdvDunType = m_eDunType;
				Info.OpenPageSetParty(PartyType.Battle);
				break;
			case "sweep":
				if (IsLimited && Info.GetRemainDunClearCnt(sDunID) <= 0)
					JDunSweep.Sweep(m_eDunType, sDunID, 0, m_dunInfo.m_sGogi);
				else
					JDunSweep.Sweep(m_eDunType, sDunID, 1, m_dunInfo.m_sGogi);
				break;
			case "sweep_multi":
			{
				short cnt = IsLimited ? (short)Info.GetRemainDunClearCnt(sDunID) : Info.normalSweepVal;
				JDunSweep.Sweep(m_eDunType, sDunID, cnt, m_dunInfo.m_sGogi);
				break;
			}
			case "buy_count":
				Info.BuyLimitDungeonInit(m_eDunType, sDunID);
				break;
			default:
				base.ExcuteCommand(cmd);
				break;
		}
	}
}
