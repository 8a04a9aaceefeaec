using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FenviDex;
using JClass;

/// <summary>
/// Generic list popup ("PopupList"): a title and one scroll list, filled by the network replies
/// with arena records, guild raid rewards and damage, world raid donations, Lenus records and the
/// Heltant defence ranking and rewards. Lists that have their own element use it (ArenaRecordElt,
/// GuildRaidRewardElt, LenusReplayElt); the others use the plain row "ListElt" (children Rank,
/// Slot (DynamicSlot), Nick, Guild, Value, Reward0..3 (DynamicSlot), BtnReceive).
/// </summary>
public class PageList : PageTiny
{
	public static PageList obj;

	const int MAX_ROW_REWARD = 4;

	Text m_txtTitle;
	RectTransform m_rtList;

	/// <summary>
	/// Guild raid reward rows by raid UID, so a received reward can be taken out.
	/// </summary>
	Dictionary<long, GameObject> m_dicGuildRaidReward = new Dictionary<long, GameObject>();

	protected override void Awake()
	{
		base.Awake();
		obj = this;

		m_txtTitle = Any.CHILD<Text>(transform, "Board/Title");
		m_rtList = Any.CHILD<RectTransform>(transform, "Board/Scroll/Content");
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	void Clear(string title)
	{
		m_txtTitle.text = title;
		m_dicGuildRaidReward.Clear();
		for (int i = m_rtList.childCount - 1; i >= 0; --i)
		{
			GameObject child = m_rtList.GetChild(i).gameObject;
			child.transform.SetParent(null);
			Destroy(child);
		}
	}

	GameObject AddRow(string prefabName)
	{
		GameObject row = (GameObject)Instantiate(UIContainer.single.Get(prefabName));
		row.name = prefabName + m_rtList.childCount;
		row.transform.SetParent(m_rtList, false);
		return row;
	}

	/// <summary>
	/// A plain row: rank, the leader unit with the account level, nick, guild and a value.
	/// Unused parts are hidden.
	/// </summary>
	Transform AddPlainRow(int rank, short leaderUnitID, int accountLv, string nick, string guild, string value)
	{
		Transform tr = AddRow("ListElt").transform;
		Text txtRank = Any.CHILD<Text>(tr, "Rank");
		txtRank.gameObject.SetActive(rank > 0);
		txtRank.text = STR.Get("UI0474", rank.ToString());

		DynamicSlot slot = Any.CHILD<DynamicSlot>(tr, "Slot");
		slot.gameObject.SetActive(leaderUnitID > 0);
		if (leaderUnitID > 0)
		{
			slot.SetUnitID(leaderUnitID, 0, 0);
			slot.SetBtnEnable(false);
			if (accountLv > 0)
				slot.SetLvText(accountLv);
		}

		Any.CHILD<Text>(tr, "Nick").text = nick;
		Text txtGuild = Any.CHILD<Text>(tr, "Guild");
		txtGuild.gameObject.SetActive(!string.IsNullOrEmpty(guild));
		txtGuild.text = guild;
		Any.CHILD<Text>(tr, "Value").text = value;

		for (int i = 0; i < MAX_ROW_REWARD; ++i)
			Any.CHILD(tr, "Reward" + i).gameObject.SetActive(false);
		Any.CHILD(tr, "BtnReceive").gameObject.SetActive(false);
		return tr;
	}

	public void SetRecordList(List<JArenaRecordInfo> list)
	{
		Clear("Arena Records");
		for (int i = 0; i < list.Count; ++i)
			AddRow("ArenaRecordElt").GetComponent<ArenaRecordElt>().SetInfo(list[i]);
	}

	public void SetGuildRaidRewardList(List<JGuildRaidRewardInfo> list)
	{
		Clear("Guild Raid Rewards");
		for (int i = 0; i < list.Count; ++i)
		{
			GameObject row = AddRow("GuildRaidRewardElt");
			row.GetComponent<GuildRaidRewardElt>().SetInfo(list[i]);
			m_dicGuildRaidReward[list[i].m_nGuildRaidUID] = row;
		}
	}

	/// <summary>
	/// Takes out the row of a received guild raid reward; the popup closes with the last one.
	/// </summary>
	public void RemoveGuildRaidReward(long raidUID)
	{
		GameObject row;
		if (!m_dicGuildRaidReward.TryGetValue(raidUID, out row))
			return;

		m_dicGuildRaidReward.Remove(raidUID);
		row.transform.SetParent(null);
		Destroy(row);

		if (m_dicGuildRaidReward.Count == 0)
			PageMgr.RemoveTop(this);
	}

	public void SetGuildRaidRewardDetailList(List<JRaidUserDamageInfo> list)
	{
		Clear("Guild Raid Damage");
		for (int i = 0; i < list.Count; ++i)
		{
			JRaidUserDamageInfo info = list[i];
			AddPlainRow(i + 1, info.m_sLeaderUnitID, Info.Account.GetAccountLv(info.m_nAccountExp), info.m_strNick,
				string.Empty, ((long)info.m_fDamage).ToString());
		}
	}

	public void SetWorldRaidBuffConfirmList(List<JWorldRaidDonateRankInfo> list)
	{
		Clear("World Raid Donations");
		for (int i = 0; i < list.Count; ++i)
		{
			JWorldRaidDonateRankInfo info = list[i];
			AddPlainRow(i + 1, info.m_sLeaderUnitID, Info.Account.GetAccountLv(info.m_nAccountExp), info.m_strNick,
				string.Empty, info.m_nDonate.ToString());
		}
	}

	/// <summary>
	/// The Lenus records of all servers: replays open with LenusReplayGet_REQ (LastestPlay).
	/// </summary>
	public void SetLenusRecordList(List<JLenusRecordInfo> list)
	{
		Clear("Lenus Records");
		for (int i = 0; i < list.Count; ++i)
			AddRow("LenusReplayElt").GetComponent<LenusReplayElt>().SetInfo(LenusReplayElt.EType.LastestPlay, list[i]);
	}

	public void SetHeltantDefRankList(List<JHeltantDefRankInfo> list)
	{
		Clear("Heltant Defence Ranking");
		for (int i = 0; i < list.Count; ++i)
		{
			JHeltantDefRankInfo info = list[i];
			AddPlainRow(info.m_nRank, info.m_sLeaderUnitID, info.m_sAccountLv, info.m_strNick,
				info.m_strGuildName, info.m_nTotScore.ToString());
		}
	}

	/// <summary>
	/// The Heltant defence rewards waiting to be received, one row each with a receive button
	/// (HeltantDefRewardReceipt_REQ; its reply asks for this list again). An empty list closes
	/// the popup.
	/// </summary>
	public void SetHeltantDefRewardList(List<JHeltantDefRewardInfo> list)
	{
		if (list.Count == 0)
		{
			PageMgr.RemoveTop(this);
			return;
		}

		Clear("Heltant Defence Rewards");
		for (int i = 0; i < list.Count; ++i)
		{
			JHeltantDefRewardInfo info = list[i];
			Transform tr = AddPlainRow(0, -1, 0, string.Empty, string.Empty,
				Info.TimeToString(info.m_nRemainTime, 1, false));

			for (int r = 0; r < MAX_ROW_REWARD; ++r)
			{
				DynamicSlot slot = Any.CHILD<DynamicSlot>(tr, "Reward" + r);
				bool show = r < info.m_listRewardInfo.Count;
				slot.gameObject.SetActive(show);
				if (show)
					slot.SetRewardInfo(info.m_listRewardInfo[r]);
			}

			Button btn = Any.CHILD<Button>(tr, "BtnReceive");
			btn.gameObject.SetActive(true);
			long uid = info.m_nHelDefRewardUID;
			btn.onClick.AddListener(() => JNetClient.Obj.HeltantDefRewardReceipt_REQ(uid));
		}
	}
}
