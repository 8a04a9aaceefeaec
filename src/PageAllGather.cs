/*
 * Harvests every mine team that is in the gathering state, one after another. It lists each
 * harvest's rewards as a row and keeps running totals per reward type. SetGatherTeamElt copies the
 * teams, counts the gathering ones and starts StartGather. StartGather sends one harvest request
 * per mine found in PageDwarvenMine.dictMine and waits for GetReward before sending the next.
 * GetReward appends a result row and adds to the gold, item and cubic totals. It then refreshes
 * the one total element per money type and marks the matching team as harvested.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using FenviDex;
using JClass;
using UtilSys;

public class PageAllGather : PageTiny 
{
	/// <summary>
	/// Pixel gap above the first result row and between rows.
	/// </summary>
	private const float POSY_GAP = 5;

	public static PageAllGather obj;

	public RectTransform m_rtTotlaGatherList;
	public ScrollRect m_scScrollRect;
	public RectTransform m_rtGatherList;

	List<AllGatherRewardElt> m_listTotalRewardElt = new List<AllGatherRewardElt>();
	List<GatherTeamElt> m_listGatherTeamElt = new List<GatherTeamElt>();
	/// <summary>
	/// Y offset where the next result row is placed. It grows by each row's height plus the gap.
	/// </summary>
	float m_resultPosY = POSY_GAP;
	bool m_isGetGather = false;
	int m_nMineIndex = 0;
	int m_nTotalGold = 0;
	int m_nTotalItemCnt = 0;
	int m_nTotalCubic = 0;

	/// <summary>
	/// Counted in SetGatherTeamElt and compared with m_nGetGatherCnt to decide which result row is
	/// marked complete.
	/// </summary>
	int m_nTotalGetGatherCnt = 0;
	int m_nGetGatherCnt = 0;

	void OnEnable() 
	{ 
		obj = this; 
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();

		if( PageAllGather.obj == this )
		{
			PageAllGather.obj = null;
		}
	}

	public void SetGatherTeamElt(List<GatherTeamElt> listElt)
	{
		m_listGatherTeamElt.Clear ();
		m_listGatherTeamElt.AddRange (listElt);

		for (int i = 0; i < listElt.Count; ++i)
		{
			if (listElt [i].state != GatherTeamElt.EState.eGathering)
			{
				continue;
			}
			++m_nTotalGetGatherCnt;
		}
		StartCoroutine (StartGather (m_listGatherTeamElt));
	}

	IEnumerator StartGather(List<GatherTeamElt> listElt)
	{
		yield return new WaitForSeconds (0.5f);

		for (int i = 0; i < listElt.Count; ++i) 
		{
			if (listElt [i].state != GatherTeamElt.EState.eGathering) {
				continue;
			}

			JMineGatherInfo mineInfo = null;
			if (!PageDwarvenMine.dictMine.TryGetValue (listElt [i].mineUID, out mineInfo)) {
				continue;
			}

			if (mineInfo == null) {
				continue;
			}

			// The flag is reset before the request and set by GetReward. The wait loop below holds
			// the coroutine until that call arrives.
			m_isGetGather = false;
			// Position is 1-based over the whole list, skipped teams included: the third entry
			// shows as 3.
			m_nMineIndex = i + 1;
			JNetClient.Obj.MineGatherHarvest_REQ (mineInfo.m_nMineUID);

			while (!m_isGetGather)
				yield return null;

			// Pauses one physics step and half a second between consecutive harvest requests.
			yield return new WaitForFixedUpdate ();
			yield return new WaitForSeconds (0.5f);
		}
		PageMgr.AddSystemMessage ("UI2204", string.Empty, string.Empty, string.Empty);


		PageDwarvenMine.obj.RefreshAllGatherAlarm ();
	}

	public void GetReward(long mineUID, int nGold, JConsumeItemInfo consumeItemInfo, int nCubic)
	{
		GameObject objClone = GameObject.Instantiate (UIContainer.single.Get ("AllGatherResultElt")) as GameObject;
		RectTransform rtClone = objClone.GetComponent<RectTransform> ();
		rtClone.SetParent (m_rtGatherList);
		JUtil.InitTransform (rtClone);
		// Example: with a 60-pixel row, the first row sits at y -5, m_resultPosY becomes 70, and
		// the next row goes at -70.
		rtClone.anchoredPosition = new Vector2 (rtClone.anchoredPosition.x, -m_resultPosY);
		m_resultPosY += rtClone.rect.height + POSY_GAP;
		m_rtGatherList.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, m_resultPosY);
		// Scrolls to the bottom so the newest row is visible.
		m_scScrollRect.verticalNormalizedPosition = 0f;

		List<JRewardInfo> listReward = new List<JRewardInfo> ();
		// Gold is recorded only when no consume item came with the harvest (id -1). With gold 100
		// and item id 7, only the item is listed and totalled.
		if (nGold > 0 && consumeItemInfo.m_sConsumeItemID == -1)
		{
			listReward.Add (new JRewardInfo(EMoneyType.eGold, -1, nGold));
			m_nTotalGold += nGold;
		}
		else if(consumeItemInfo.m_sConsumeItemID != -1)
		{
			listReward.Add (new JRewardInfo(EMoneyType.eConsumeItem, consumeItemInfo.m_sConsumeItemID, consumeItemInfo.m_nConsumeItemCnt));
			m_nTotalItemCnt += consumeItemInfo.m_nConsumeItemCnt;
		}

		if (nCubic > 0)
		{
			listReward.Add (new JRewardInfo(EMoneyType.eCubic, -1, nCubic));
			m_nTotalCubic += nCubic;
		}


		++m_nGetGatherCnt;
		// Example: with 3 gathering teams, the third reward call gives 3 >= 3 and flags that row
		// complete.
		bool isComplete = m_nGetGatherCnt >= m_nTotalGetGatherCnt;
		AllGatherResultElt eltComp = rtClone.GetComponent<AllGatherResultElt> ();
		eltComp.SetResultElt (m_nMineIndex, listReward, isComplete);

		for (int i = 0; i < listReward.Count; ++i) {
			SetTotalRewardValue (listReward [i]);
		}

		//수령했다고 표시
		for (int i = 0; i < m_listGatherTeamElt.Count; ++i)
		{
			// Only the first team whose mineUID matches is marked, then the loop stops.
			if (m_listGatherTeamElt [i].mineUID != mineUID)
			{
				continue;
			}
			m_listGatherTeamElt [i].Harvest ();
			break;
		}

		// Set last, so StartGather moves on only after all rows and totals are updated.
		m_isGetGather = true;
	}

	void CreateTotalRewardElt(JRewardInfo rewardInfo)
	{
		GameObject objClone = GameObject.Instantiate (UIContainer.single.Get ("AllGatherRewardElt")) as GameObject;
		RectTransform rtClone = objClone.GetComponent<RectTransform> ();
		rtClone.SetParent (m_rtTotlaGatherList);
		JUtil.InitTransform (rtClone);
		AllGatherRewardElt eltComp = rtClone.GetComponent<AllGatherRewardElt> ();
		eltComp.SetGatherReward (rewardInfo);

		m_listTotalRewardElt.Add (eltComp);


	}

	/// <summary>
	/// Returns true when no total element exists yet for this money type.
	/// </summary>
	bool CheckCreateRewardType(EMoneyType eMoneyType)
	{
		bool isCreate = true;
		for (int i = 0; i < m_listTotalRewardElt.Count; ++i) 
		{
			if (m_listTotalRewardElt [i].GetMoneyType == eMoneyType) {
				isCreate = false;
				break;
			}
		}
		return isCreate;
	}

	/// <summary>
	/// Keeps one total element per money type and writes the cumulative amount from GetTotalAmount
	/// into it, not this reward's own amount.
	/// </summary>
	void SetTotalRewardValue(JRewardInfo rewardInfo)
	{
		if (CheckCreateRewardType (rewardInfo.m_eMoneyType)) {
			CreateTotalRewardElt (rewardInfo);
		}

		for (int i = 0; i < m_listTotalRewardElt.Count; ++i)
		{
			if (m_listTotalRewardElt [i].GetMoneyType != rewardInfo.m_eMoneyType) {
				continue;
			}

			int nCnt = GetTotalAmount (rewardInfo.m_eMoneyType);
			m_listTotalRewardElt [i].SetAmount(rewardInfo.m_eMoneyType, nCnt);
		}
	}

	int GetTotalAmount(EMoneyType eMoneyType)
	{
		switch (eMoneyType)
		{
		case EMoneyType.eGold:		return m_nTotalGold;
		case EMoneyType.eConsumeItem:		return m_nTotalItemCnt;
		case EMoneyType.eCubic:		return m_nTotalCubic;

		// Any other money type reports a total of 0.
		default:	return 0;
		}
	}
}
