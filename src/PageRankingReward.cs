/*
 * Fills the reward rows placed in the scene from the daily ranking reward dictionary, once, when
 * the page starts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PageRankingReward : PageTiny
{
  public static PageRankingReward obj;

  public List<RankingRewardElt> listElt = new List<RankingRewardElt>();

  #region INHERITED_MEMBERS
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

    RefreshRankingRewardList();
  }
  #endregion

  // 일일 랭킹 보상 정보 리프레시(순서대로)
  void RefreshRankingRewardList()
  {
    // Copies the dictionary values into an array in enumeration order and gives the i-th value to
    // the i-th row. listElt must hold at least as many rows as the dictionary has entries, or
    // indexing fails.
    JDict.JDictRewardRankingDailyInfo[] infoReward = new JDict.JDictRewardRankingDailyInfo[Info.Reward.m_dicRewardRankingDailyInfo.Count];
    Info.Reward.m_dicRewardRankingDailyInfo.Values.CopyTo(infoReward, 0);

    for (int i = 0; i < infoReward.Length; i++)
    {
      listElt[i].SetRankingReward(infoReward[i]);
    }
  }
}
