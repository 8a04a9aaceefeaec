using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JClass;

/// <summary>
/// Guild rank score popup ("PopupGuildRankDetail"): the score per content (guild war, unit
/// battle, Lenus, Heltant defence) of a guild. For the player's own guild (SetInfo, from
/// GuildRankDetail_ACK) the members are listed with their scores and the totals summed; for
/// another guild (SetOtherInfo, from its rank row) only the guild's totals are shown.
/// Member rows are "GuildRankDetailElt" (children Slot (DynamicSlot), Nick, Total, GuildWar,
/// UnitBattle, Lenus, HelDef).
/// </summary>
public class PageGuildRankDetail : PageTiny
{
	public static PageGuildRankDetail obj;

	Text m_txtTitle;
	Text m_txtTotal;
	Text m_txtGuildWar;
	Text m_txtUnitBattle;
	Text m_txtLenus;
	Text m_txtHelDef;
	RectTransform m_rtList;

	protected override void Awake()
	{
		base.Awake();
		obj = this;

		Smart.BeginSearch(this);
		Smart.IN("Board");
		m_txtTitle = Smart.CHILD<Text>("Title");
		m_txtTotal = Smart.CHILD<Text>("Score/Total");
		m_txtGuildWar = Smart.CHILD<Text>("Score/GuildWar");
		m_txtUnitBattle = Smart.CHILD<Text>("Score/UnitBattle");
		m_txtLenus = Smart.CHILD<Text>("Score/Lenus");
		m_txtHelDef = Smart.CHILD<Text>("Score/HelDef");
		m_rtList = Smart.CHILD<RectTransform>("Scroll/Content");
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	void SetScore(int total, int guildWar, int unitBattle, int lenus, int helDef)
	{
		m_txtTotal.text = total.ToString();
		m_txtGuildWar.text = guildWar.ToString();
		m_txtUnitBattle.text = unitBattle.ToString();
		m_txtLenus.text = lenus.ToString();
		m_txtHelDef.text = helDef.ToString();
	}

	public void SetInfo(List<JGuildRankUserScore> listDetail)
	{
		m_txtTitle.text = Info.myGuild.guildName;

		int total = 0, guildWar = 0, unitBattle = 0, lenus = 0, helDef = 0;
		for (int i = 0; i < listDetail.Count; ++i)
		{
			JGuildRankUserScore info = listDetail[i];
			total += info.m_nTotalScore;
			guildWar += info.m_nGuildWarScore;
			unitBattle += info.m_nUnitBattleScore;
			lenus += info.m_nLenusScore;
			helDef += info.m_nHelDefScore;

			GameObject row = (GameObject)Instantiate(UIContainer.single.Get("GuildRankDetailElt"));
			row.name = "GuildRankDetailElt" + i;
			row.transform.SetParent(m_rtList, false);
			Transform tr = row.transform;
			((RectTransform)tr).anchoredPosition = new Vector2(0, -40 - 84 * i);

			DynamicSlot slot = Any.CHILD<DynamicSlot>(tr, "Slot");
			slot.SetUnitID(info.m_sLeaderUnitID, 0, 0);
			slot.SetBtnEnable(false);
			slot.SetLvText(info.m_sAccountLv);
			Any.CHILD<Text>(tr, "Nick").text = info.m_strNick;
			Any.CHILD<Text>(tr, "Total").text = info.m_nTotalScore.ToString();
			Any.CHILD<Text>(tr, "GuildWar").text = info.m_nGuildWarScore.ToString();
			Any.CHILD<Text>(tr, "UnitBattle").text = info.m_nUnitBattleScore.ToString();
			Any.CHILD<Text>(tr, "Lenus").text = info.m_nLenusScore.ToString();
			Any.CHILD<Text>(tr, "HelDef").text = info.m_nHelDefScore.ToString();
		}
		m_rtList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 84 * listDetail.Count);
		SetScore(total, guildWar, unitBattle, lenus, helDef);
	}

	public void SetOtherInfo(JGuildRankScore info)
	{
		if (info == null)
			return;

		m_txtTitle.text = info.m_strGuildName;
		SetScore(info.m_nScore, info.m_nGuildWarScore, info.m_nUnitBattleScore, info.m_nLenusScore, info.m_nHelDefScore);
	}
}
