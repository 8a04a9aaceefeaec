using UnityEngine;

/// <summary>
/// Guild rank reward popup ("PopupGuildRankReward", PageGuildInfo.ShowRewardGuildRank): the own
/// guild's reward for this week's place (Board/MyReward) and one "GuildRankRewardElt" row per rank
/// band of the guild rank reward table (Board/Scroll/Content), both drawn by GuildRankRewardElt.
/// </summary>
public class PageGuildRankReward : PageTiny
{
	public static PageGuildRankReward obj;

	void OnEnable()
	{
		obj = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	protected override void Start()
	{
		base.Start();

		Smart.BeginSearch(this);
		Smart.IN("Board");
		GuildRankRewardElt myReward = Smart.CHILD<GuildRankRewardElt>("MyReward");
		RectTransform rtList = Smart.CHILD<RectTransform>("Scroll/Content");
		Smart.OUT();

		myReward.SetInfo(PageGuildInfo.obj ? PageGuildInfo.obj.GetCurGuildRank() : 0, true);

		int idx = 0;
		foreach (int rankMin in Info.Reward.m_dictRewardGuildRank.Keys)
		{
			GameObject row = (GameObject)Instantiate(UIContainer.single.Get("GuildRankRewardElt"));
			row.name = "GuildRankRewardElt" + idx;
			RectTransform rt = (RectTransform)row.transform;
			rt.SetParent(rtList, false);
			rt.anchoredPosition = new Vector2(0, -50 - 104 * idx);
			row.GetComponent<GuildRankRewardElt>().SetInfo(rankMin);
			++idx;
		}
		rtList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 104 * idx);
	}
}
