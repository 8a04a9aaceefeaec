/*
 * Runs the auto-raid setup screen. Awake binds the unit slots and reward rows by child name. Start
 * builds the reward list, with a fixed gold entry first and the raid's random box rewards after
 * it, fills the reward slots, sets up the play-count scrollbar and shows the raid party. Each
 * scrollbar move runs OnCountValueChange, which works out the cubic price of the chosen count and
 * scales the reward amounts. RaidAutoStart checks that price against the account's cubic, then
 * fills Info.autoBattleInfo and opens the auto battle popup. Start removes the page at once if
 * PageRaid.obj is null or the random box lookup fails.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using JDefine;
using JClass;
using JDict;
using UtilSys;

public class PageRaidAuto : PageTiny 
{
    public static PageRaidAuto obj;

    public RectTransform rtUnitList;
    public RectTransform rtRewardList;
    public Text txtCount;
    public GaugeScrollBar scScrollbar;

    List<Text> listRewardText = new List<Text>();
    List<DynamicSlot> listRewardSlot = new List<DynamicSlot>();
    /// <summary>
    /// Filled in Awake from children named UnitSlot_0 onward; SetUnitList writes to it by party
    /// position.
    /// </summary>
    DynamicSlot[] m_listUnitSlot = new DynamicSlot[(int)EBattleN.ePlayerUnitCnt];
    private List<JDictRandomBoxRewardInfo> listReward = new List<JDictRandomBoxRewardInfo>();
    /// <summary>
    /// Cubic cost of the play count now selected, written by OnCountValueChange and checked in
    /// RaidAutoStart.
    /// </summary>
    int useCubicVal = 0;

    void OnEnable() { obj = this; }
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (obj == this)
            obj = null;
    }

    protected override void Awake () 
    {
        base.Awake();

        for (int i = 0; i < m_listUnitSlot.Length; ++i)
            m_listUnitSlot[i] = Any.CHILD<DynamicSlot>(rtUnitList, "UnitSlot_" + i);

        // Each child of rtRewardList is found by the name Reward_i, so the children must be named
        // Reward_0 onward. The text and slot lists stay index-aligned with the reward rows.
        for (int i = 0; i < rtRewardList.childCount; ++i)
        {
            RectTransform _rtParent = Any.CHILD<RectTransform>(rtRewardList, "Reward_" + i);
            listRewardText.Add(Any.CHILD<Text>(_rtParent, "RewardVal"));
            listRewardSlot.Add(Any.CHILD<DynamicSlot>(_rtParent, "RewardSlot"));
        }

        Info.autoBattleInfo.Init();
	}

    protected override void Start()
    {
        base.Start();

        // Start needs the raid page for the current raid ID; without it this page removes itself.
        if (PageRaid.obj == null)
        {
            PageMgr.RemoveTop(this);
            return;
        }

        JDictRaidInfo infoRaid = Info.Raid.GetRaidInfo(PageRaid.obj.CurRaidID);
        JDictRandomBoxInfo infoRandom = new JDictRandomBoxInfo();
        if (Info.RandomBox.GetRandomBoxInfo(infoRaid.m_sRewardRandomBoxID, ref infoRandom) == false)
        {
            PageMgr.RemoveTop(this);
            return;
        }

        // Gold goes first with equal min and max, so row 0 shows gold and OnCountValueChange
        // prints a single value for it.
        JDictRandomBoxRewardInfo gold = new JDictRandomBoxRewardInfo();
        gold.m_byRewardType = (byte)ERandomBoxRewardType.eRaidGold;
        gold.m_nMinCnt = infoRaid.m_nRewardGold;
        gold.m_nMaxCnt = infoRaid.m_nRewardGold;
        listReward.Add(gold);

        listReward.AddRange(infoRandom.m_listRandomBoxRewardInfo.ToArray());
        for (int i = 0; i < listRewardSlot.Count; ++i)
        {
            // Every row with no reward is hidden.
            if (i >= listReward.Count)
            {
                listRewardSlot[i].transform.parent.gameObject.SetActive(false);
                continue;
            }

            ERandomBoxRewardType byRewardType = (ERandomBoxRewardType)listReward[i].m_byRewardType;
            listRewardSlot[i].Init();
            // A slot shows a piece only for unit pieces, item pieces and spirit stones.
            listRewardSlot[i].showPiece = (byRewardType == ERandomBoxRewardType.eUnitPiece
                                        || byRewardType == ERandomBoxRewardType.eItemPiece
                                        || byRewardType == ERandomBoxRewardType.eSpiritStone);
            // The slot shows the minimum count; the row text shows the range.
            listRewardSlot[i].SetRewardInfo(new JRewardInfo(listReward[i].m_byRewardType, listReward[i].m_sRewardID, listReward[i].m_nMinCnt), false, true);
            listRewardSlot[i].SetBasic();
        }

        scScrollbar.callbackValueChange = OnCountValueChange;
        // maxCnt is the VIP purchase allowance, minus purchases already made, plus the free plays
        // left. For example, an allowance of 5 with 2 bought and 3 free gives 6.
        int maxCnt = Info.GetVIPCount(ERefreshBuyType.eBuyRaidPlayCnt) - Info.jAccountInfo.m_byBuyRaidPlayCnt + PageRaid.remainPlayCnt;
        scScrollbar.SetScrollMaxValue(maxCnt, 1);
        // The start position is (n − 1)/(maxCnt − 1), which maps a count n onto 0..1 starting from
        // 1. Mathf.Max keeps the divisor at least 1 when maxCnt is 1. With no free plays n is the
        // statics raid play value, otherwise the free count; for example 3 free with maxCnt 6
        // gives 2/5 = 0.4.
        if (PageRaid.remainPlayCnt == 0)
            scScrollbar.OnValueChanged((float)((Info.Statics.m_sRaidPlay - 1)/(float)Mathf.Max(1, (maxCnt - 1))));	
        else
            scScrollbar.OnValueChanged((float)((PageRaid.remainPlayCnt - 1)/(float)Mathf.Max(1, (maxCnt - 1))));	

        Info.partyList.SetCurPartyType(PartyType.Raid);
        RefreshList();
    }

    public void RefreshList()
    {
        SetUnitList();
    }

    void OnCountValueChange(float val)
    {
        int scrollValue = scScrollbar.GetScrollValue();
        txtCount.text = STR.Get("UI1830", "<size=35>" + scrollValue.ToString() + "</size>");

        int resetPrice = 0;
        byte byResetCnt = Info.jAccountInfo.m_byBuyRaidPlayCnt;
        // Each selected play past the free ones adds the VIP price for the next purchase index,
        // starting at the count already bought. For example, with 2 free, 1 bought and 4 selected,
        // plays 1–2 cost nothing and plays 3–4 cost price(1) + price(2). With no free plays, every
        // play is paid.
        for (int i = 0; i < scrollValue; ++i)
        {
            if (PageRaid.remainPlayCnt > 0)
            {
                if ((i + 1) > PageRaid.remainPlayCnt)
                {
                    resetPrice += Info.Dict.jDataVIP.GetVIPRefreshPrice((byte)ERefreshBuyType.eBuyRaidPlayCnt, byResetCnt);
                    byResetCnt++;
                }
                else
                {
                    resetPrice = 0;
                    byResetCnt = Info.jAccountInfo.m_byBuyRaidPlayCnt;
                }
            }
            else
            {
                resetPrice += Info.Dict.jDataVIP.GetVIPRefreshPrice((byte)ERefreshBuyType.eBuyRaidPlayCnt, byResetCnt);
                byResetCnt++;
            }
        }

        // A zero total shows the green free label; any other total shows the price in purple.
        if (resetPrice == 0)
            txtCount.text += " <color='#00dd00'>(" + STR.Get("UI0727") + ")</color>";
        else
            txtCount.text += " <color='#dd66ff'>(" + STR.Get("UI1831", resetPrice.ToString()) + ")</color>";
        useCubicVal = resetPrice;

        for (int i = 0; i < listRewardSlot.Count; ++i)
        {
            if (i >= listReward.Count)
                break;

            // The amounts scale with the selected count; for example, min 2 and max 5 with count 3
            // shows "X 6 ~ 15".
            if (listReward[i].m_nMinCnt == listReward[i].m_nMaxCnt)
                listRewardText[i].text = "X " + listReward[i].m_nMinCnt * scrollValue;
            else
                listRewardText[i].text = "X " + listReward[i].m_nMinCnt * scrollValue + " ~ " + listReward[i].m_nMaxCnt * scrollValue;
        }
    }

    void SetUnitList() 
    {
        for (int i = 0; i < Info.partyList.GetCurPartyMaxCount(); ++i)
        {
            long unitUID = -1;
            // Positions 0–2 map to the three party UID fields; any other position keeps −1 and its
            // slot is cleared.
            switch(i)
            {
                case 0: { unitUID = Info.raidPartyInfo.m_nUnitUID1; } break;
                case 1: { unitUID = Info.raidPartyInfo.m_nUnitUID2; } break;
                case 2: { unitUID = Info.raidPartyInfo.m_nUnitUID3; } break;
            }
            if (unitUID == -1)
            {
                m_listUnitSlot[i].Init();
                continue;
            }

            m_listUnitSlot[i].SetUnitUID(unitUID);
            m_listUnitSlot[i].SetImmuneInfo(PartyType.Raid);
        }
    }

    public void OpenSetPartyRaid()
    {
        Info.OpenPageSetParty(PartyType.Raid);
    }

    public void RaidAutoStart()
    {
        // useCubicVal holds the price computed for the selected play count.
        if (Info.jAccountInfo.m_nCubic < useCubicVal)
        {
            // Without enough cubic, a system message is shown and the page stays open.
            PageMgr.AddSystemMessage("UI0178", string.Empty, string.Empty, string.Empty);
            return;
        }

        // The state is reset and then filled with the scrollbar count; the popup is added before
        // this page is removed.
        Info.autoBattleInfo.Init();
        Info.autoBattleInfo.m_bAuto = true;
        Info.autoBattleInfo.m_nCount = scScrollbar.GetScrollValue();
        Info.autoBattleInfo.m_eType = EContentType.eRaid;
        PageMgr.Add("PopupAutoBattle");
        PageMgr.RemoveTop(this);
    }
}
