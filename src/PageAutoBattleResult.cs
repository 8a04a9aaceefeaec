/*
 * Shows the summary after automatic battles. SetResult sets the labels for the content type,
 * copies the collected per-run rewards and resets the shared auto battle info. It then builds one
 * summary element per non-cubic reward and per score type from run 0. A coroutine adds one row per
 * run at 0.3-second intervals and updates those summary elements and the cubic total as it goes.
 * When matching pages are still open at the end, the page closes itself after a short delay
 * through UpdateFocus.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using JClass;
using JDefine;
using UtilSys;

public class PageAutoBattleResult : PageTiny
{
    const float AUTO_CLOSE_TIME = 1.5f;

    public static PageAutoBattleResult obj;

    public RectTransform rtRewardInfo;
    public Text txtTotalPoint;
    public Text txtScore;
    public TextFit txtTotalUseCubicVal;
    public RectTransform rtRewardList;

    public GameObject objNoInfo;
    public GameObject objNoDesc;
    public ScrollRect scrollRect;
    public RectTransform rtScrollRect;

    EContentType m_etype;
    int m_nTotalUseCubic;

    List<AutoBattleRewardElt> autoBattleRewardElt = new List<AutoBattleRewardElt>();
    /// <summary>
    /// Set when the page should close itself; checkTime at 0 or below means the timer has not
    /// started yet.
    /// </summary>
    bool isAutoClose = false;
    float checkTime = 0.0f;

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

		SetResult();
    }

    // 페이지 업데이트, override 페이지에서는 base.UpdateFocus() 호출필요,
    public override void UpdateFocus()
    {
        base.UpdateFocus();

        if (isAutoClose)
        {
            // The first focus update after the auto-close flag is set records the start time, and
            // the page is removed once 1.5 seconds have passed since then.
            if (checkTime <= 0.0f)
            {
                checkTime = Time.timeSinceLevelLoad;
            }

            if ((Time.timeSinceLevelLoad - checkTime) >= AUTO_CLOSE_TIME)
            {
                isAutoClose = false;
                PageMgr.RemoveTop(this);
            }
        }
    }

	// 자동전투 결과창 셋팅
	public void SetResult()
	{
		m_etype = Info.autoBattleInfo.m_eType;
        m_nTotalUseCubic = 0;

        string point = string.Empty;
        string score = string.Empty;
        switch (m_etype)
        {
            case EContentType.eArena:
                point = STR.Get("UI0481");
                score = STR.Get("UI1827");// 승리
                break;
            case EContentType.eLettiArena:
                point = STR.Get("UI1621");
                score = STR.Get("UI1365");
                break;
            case EContentType.eLenus:
                point = STR.Get("UI0433");
                score = STR.Get("UI0432");
                break;
            case EContentType.eHeltantDef:
                point = STR.Get("UI1784");
                score = STR.Get("UI1827");// 승리
                break;
            case EContentType.eRaid:
                point = STR.Get("UI0215");
                break;
        }

		int curCount = Info.autoBattleInfo.m_nCurCount;
        txtTotalPoint.text = point;
        txtScore.text = score;
        if (m_etype == EContentType.eRaid)
            txtScore.gameObject.SetActive(false);
        txtTotalUseCubicVal.SetText(m_nTotalUseCubic.ToString());
        
		// Takes a copy of the rewards before Init resets the shared auto battle info, so the
		// coroutine works from its own dictionary.
		Dictionary<int, AutoBattleReward> dictRewardList = new Dictionary<int, AutoBattleReward>(Info.autoBattleInfo.m_dictReward);

		Info.autoBattleInfo.Init();

        // There is nothing to show only when no run was counted and no reward was recorded.
        bool isNoInfo = curCount <= 0 && dictRewardList.Count <= 0;

        objNoInfo.SetActive(isNoInfo);
        objNoDesc.SetActive(isNoInfo);
        rtRewardList.gameObject.SetActive(!isNoInfo);
        if (isNoInfo)
        {
            if (PageLenusMatching.obj != null || PageLenusPVPUserInfo.obj != null || PageRaidMatchingInfo.obj != null)
            {
                isAutoClose = true;
            }
            return;
        }
        
        // 초기에 보상내용 UI생성
        SetInitReward(dictRewardList[0]);

        StartCoroutine(RefreshList(curCount, dictRewardList));
	}

	IEnumerator RefreshList(int curCount, Dictionary<int, AutoBattleReward> dictReward)
    {
        // With no runs this waits one frame and the loop below does nothing, so only the reset and
        // auto-close check run.
        if (curCount <= 0)
        {
            yield return null;
        }

        // 보상 결과내용
		float startY = 8.0f;
        float dist_y = -5f;
        float fScrollPosY = 0f;
        for (int i = 0; i < curCount; ++i)
        {
            GameObject objElt = GameObject.Instantiate(UIContainer.single.Get("AutoBattleResultElt")) as GameObject;
            objElt.name = "Elt" + i.ToString("000");
            RectTransform rt = objElt.transform as RectTransform;
            rt.SetParent(rtScrollRect);
            rt.InitTransform();

            AutoBattleResultElt elt = objElt.GetComponent<AutoBattleResultElt>();
            elt.Set(m_etype, i + 1, dictReward[i]);

            // Rows are anchored to the top center and stacked downward. With startY 8, dist_y -5
            // and a row height of 40, row 0 sits at y -28 and row 1 at -8 - 35 - 20 = -63.
            float y = -startY - (i) * (rt.rect.height + dist_y) - rt.rect.height / 2f;
            rt.anchorMin = new Vector2(0.5f, 1f);
            rt.anchorMax = new Vector2(0.5f, 1f);
            rt.anchoredPosition = new Vector2(0f, y);

            // The content height is set from the last row's bottom edge plus padding; for row 0
            // above this gives -28 - 8 - 20 - 8 = -64, so a height of 64, and the view then
            // scrolls to the bottom.
            fScrollPosY = rt.anchoredPosition.y - startY - rt.rect.height / 2f - startY;
            rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -fScrollPosY);

            scrollRect.verticalNormalizedPosition = 0f;

            // 현재 턴에서 사용된 큐빅 총합
            m_nTotalUseCubic += dictReward[i].GetReward(EMoneyType.eCubic);
            txtTotalUseCubicVal.SetText(m_nTotalUseCubic.ToString());

            // 초기에 생성한 보상 정보 셋팅
            int index = 0;
            List<JRewardInfo> listReward = new List<JRewardInfo>(dictReward[i].m_dictReward);
            byte[] listScoreKey = new byte[dictReward[i].m_dictScore.Count];
            int[] listScoreVal = new int[dictReward[i].m_dictScore.Count];
            dictReward[i].m_dictScore.Keys.CopyTo(listScoreKey, 0);
            dictReward[i].m_dictScore.Values.CopyTo(listScoreVal, 0);

            // The index skips cubic rewards and takes non-cubic rewards before scores, in the same
            // order SetInitReward created the elements. Each element is therefore updated with the
            // value matching its own type and ID rather than relying on the position in this run.
            for (int idx = 0; idx < listReward.Count; idx++)
            {
                if (listReward[idx].m_eMoneyType == EMoneyType.eCubic) continue;
                autoBattleRewardElt[index].SetValue(GetPoint(dictReward[i], index));
                index++;
            }
            
            for (int idx = 0; idx < listScoreVal.Length; idx++)
            {
            	// Tells the element when the score is the Heltant defence kill count so it can
            	// show that value differently.
            	bool heltantInfo = listScoreKey[idx] == (int)EScoreType.eHeltantDefKillCnt;
                autoBattleRewardElt[index].SetValue(GetScore(dictReward[i], index), heltantInfo);
                index++;
            }

            yield return new WaitForFixedUpdate();
            yield return new WaitForSeconds(0.3f);
        }

		// Reset
		Info.autoBattleInfo.Init();
        
        if (PageLenusMatching.obj != null ||
            PageLenusPVPUserInfo.obj != null || PageRaidMatchingInfo.obj != null)
        {
            isAutoClose = true;
        }
    }

    /// <summary>
    /// Searches the run's rewards for the entry with the element's money type and reward ID and
    /// returns its value, or 0 when the run has no such reward.
    /// </summary>
    int GetPoint(AutoBattleReward reward, int index)
    {
        int point = 0;

        byte type = autoBattleRewardElt[index].CurMoneyType;
        short id = autoBattleRewardElt[index].CurRewardID;

        for (int idx = 0; idx < reward.m_dictReward.Count; idx++)
        {
            if (type != reward.m_dictReward[idx].m_byRewardType)
                continue;

            if (id != reward.m_dictReward[idx].m_sRewardID)
                continue;

            point = reward.m_dictReward[idx].m_nRewardValue;
            break;
        }

        return point;
    }

    /// <summary>
    /// Returns the run's score for the element's score type, or 0 when that type is missing from
    /// the run.
    /// </summary>
    int GetScore(AutoBattleReward reward, int index)
    {
        int score = 0;

        byte type = autoBattleRewardElt[index].CurScoreType;

        foreach (var elt in reward.m_dictScore)
        {
            if (type != elt.Key)
                continue;

            score = elt.Value;
            break;
        }

        return score;
    }

    /// <summary>
    /// Creates one summary element for each non-cubic reward and then one for each score type, each
    /// starting at 0. Cubic is left out because it has its own total text.
    /// </summary>
    void SetInitReward(AutoBattleReward reward)
    {
        List<JRewardInfo> listReward = new List<JRewardInfo>(reward.m_dictReward);
        byte[] listScoreKey = new byte[reward.m_dictScore.Count];
        int[] listScoreVal = new int[reward.m_dictScore.Count];
        reward.m_dictScore.Keys.CopyTo(listScoreKey, 0);
        reward.m_dictScore.Values.CopyTo(listScoreVal, 0);

        int maxCount = listReward.Count + listScoreVal.Length;
        if (reward.GetReward(EMoneyType.eCubic) > 0) maxCount--;
        int index = 0;

        for (int i = 0; i < listReward.Count; i++)
        {
            if (listReward[i].m_eMoneyType == EMoneyType.eCubic) continue;

			RectTransform rt = CreateRewardElt(ref index);

            AutoBattleRewardElt elt = rt.GetComponent<AutoBattleRewardElt>();
            elt.Set(listReward[i].m_eMoneyType, 0, listReward[i].m_sRewardID);

			autoBattleRewardElt.Add(elt);
        }

        for (int i = 0; i < listScoreVal.Length; i++)
        {
			RectTransform rt = CreateRewardElt(ref index);

            AutoBattleRewardElt elt = rt.GetComponent<AutoBattleRewardElt>();
            elt.Set((EScoreType)listScoreKey[i], 0);

			autoBattleRewardElt.Add(elt);
        }
    } 

	/// <summary>
	/// Creates a reward element in the reward list and advances the shared index. Starting with the
	/// third element and every second one after it, the list, the info panel and its parent each
	/// grow by one grid cell height. The cubic total text also grows by 25 percent each time.
	/// </summary>
	RectTransform CreateRewardElt(ref int index)
	{
		GameObject objElt = GameObject.Instantiate(UIContainer.single.Get("AutoBattleRewardElt")) as GameObject;
		objElt.name = "Reward_" + index;
		RectTransform rt = objElt.transform as RectTransform;
		rt.SetParent(rtRewardList);
		rt.InitTransform();
		
		if (index > 0 && (index % 2) == 0)
		{
			float cellsize_y = rtRewardList.GetComponent<GridLayoutGroup>().cellSize.y;
			rtRewardList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rtRewardList.rect.height + cellsize_y);
			rtRewardInfo.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rtRewardInfo.rect.height + cellsize_y);

			RectTransform rtVal = txtTotalUseCubicVal.GetComponent<RectTransform>();
			rtVal.sizeDelta = new Vector2(rtVal.rect.width * 1.25f, rtVal.rect.height * 1.25f);

			RectTransform rtGro = (rtRewardInfo.parent).GetComponent<RectTransform>();
			rtGro.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rtGro.rect.height + cellsize_y);
		}
		index++;

		return rt;
	}
}
