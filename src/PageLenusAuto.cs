/*
 * Sets up a Lenus auto-battle. The player picks a play count on a scroll bar, and the page prices
 * any plays beyond the remaining free ones in cubic and predicts league reward points. On start it
 * hands the count to Info.autoBattleInfo and opens the auto-battle popup. Awake binds one unit
 * slot per Lenus party position and resets autoBattleInfo. Start wires the scroll callback, sets
 * the range and initial value, switches the current party type and fills the slots. useCubicVal
 * carries the price from the value-change handler to LenusAutoStart.
 */
using UnityEngine;
using UnityEngine.UI;
using JDict;

public class PageLenusAuto : PageTiny
{
    public static PageLenusAuto obj;

    public RectTransform rtUnitList;
    public Text txtCount;
	public TextFit txtPredPoint;
    public GaugeScrollBar scScrollbar;

    /// <summary>
    /// Fixed at five entries; Awake fills it up to the Lenus party maximum, which must not exceed
    /// this length.
    /// </summary>
    private DynamicSlot[] m_listUnitSlot = new DynamicSlot[5];

    /// <summary>
    /// Last price computed by OnCountValueChange; it stays 0 until that handler first runs.
    /// </summary>
    int useCubicVal;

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

    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < Info.partyList.GetPartyMaxCount(PartyType.Lenus); i++)
            m_listUnitSlot[i] = Any.CHILD<DynamicSlot>(rtUnitList, "UnitSlot_" + i);

        Info.autoBattleInfo.Init();
    }

    protected override void Start()
    {
        base.Start();

        scScrollbar.callbackValueChange = OnCountValueChange;

        // Max count = (VIP buy limit - buys made) × plays per buy + remaining plays. For example,
        // a limit of 5, 2 bought, 5 plays per buy and 3 remaining gives 3 × 5 + 3 = 18.
        int maxValue = (Info.GetVIPCount(ERefreshBuyType.eBuyLenusPlayCnt) - Info.jAccountInfo.m_byBuyLenusPlayCnt) * Info.Statics.m_sLenusPlay + Info.lenusPlayRemain;
        scScrollbar.SetScrollMaxValue(maxValue, 1);

        // The scroll value is normalized as (n - 1) / (max - 1). n is the remaining plays, or one
        // buy's worth of plays when none remain. Mathf.Max keeps the divisor at least 1 when max
        // is 0 or 1.
        if (Info.lenusPlayRemain == 0)
            scScrollbar.OnValueChanged((float)(Info.Statics.m_sLenusPlay - 1) / Mathf.Max(1, maxValue - 1));
        else
            scScrollbar.OnValueChanged((float)(Info.lenusPlayRemain - 1) / Mathf.Max(1, maxValue - 1));

        Info.partyList.SetCurPartyType(PartyType.Lenus);

        RefreshList();
    }

    public void RefreshList()
    {
        SetUnitList();
    }

    void OnCountValueChange(float val)
    {
        int count = scScrollbar.GetScrollValue();

        txtCount.text = STR.Get("UI1830", "<size=35>" + count + "</size>");

        int sum = 0;
        int quot = 0;
        byte vipcnt = Info.jAccountInfo.m_byBuyLenusPlayCnt;

        // Walks plays 1..count and adds one buy price each time the plays beyond the free ones
        // enter a new block of m_sLenusPlay. vipcnt rises with each buy, so each next price uses
        // the next purchase count. With 3 remaining, 5 per buy and count 9, plays 4 and 9 each
        // start a block, so two prices are added.
        for (int i = 0; i < count; i++)
        {
            if (Info.lenusPlayRemain > 0)
            {
                if (i + 1 > Info.lenusPlayRemain)
                {
                    if ((float)(i + 1 - Info.lenusPlayRemain) / Info.Statics.m_sLenusPlay > quot)
                    {
                        sum += Info.Dict.jDataVIP.GetVIPRefreshPrice(4, vipcnt);
                        quot++;
                        vipcnt++;
                    }
                }
                else
                {
                    // While still within the free plays, the sum and purchase counter go back to
                    // their starting values, so charging begins from the account's current buy
                    // count.
                    sum = 0;
                    vipcnt = Info.jAccountInfo.m_byBuyLenusPlayCnt;
                }
            }
            else if((float)(i + 1) / Info.Statics.m_sLenusPlay > quot)
            {
                sum += Info.Dict.jDataVIP.GetVIPRefreshPrice(4, vipcnt);
                quot++;
                vipcnt++;
            }
        }

        // A zero sum shows the free label instead of a price.
        if (sum == 0)
            txtCount.text += " <color='#00dd00'>(" + STR.Get("UI0727") + ")</color>";
        else
            txtCount.text += " <color='#dd66ff'>(" + STR.Get("UI1831", sum.ToString()) + ")</color>";
        useCubicVal = sum;

		// Predicted points = the default reward value for the player's current league and rank ×
		// count. A missing league entry or reward gives 0.
		JDictLenusLeagueCommon jLeague = Info.Reward.GetLenusLeague(Info.lenusMyRankInfo.m_byLeague, Info.lenusMyRankInfo.m_nRank);
		int predPoint = 0;
		if (jLeague != null && jLeague.m_jDefaultReward != null)
		{
			predPoint = jLeague.m_jDefaultReward.m_nRewardValue * count;
		}
		txtPredPoint.SetText( "X " + predPoint.ToString() );
    }

    void SetUnitList()
    {
		int cnt = Info.partyList.GetCurPartyMaxCount();
		
        for (int i = 0; i < cnt; i++)
        {
			// Stops early when the Lenus team has fewer entries than the party maximum, leaving
			// the later slots untouched.
			if( i >= Info.listLenusTeam.Count )
				break;
            m_listUnitSlot[i].SetUnitUID(Info.listLenusTeam[i]);
            m_listUnitSlot[i].SetImmuneInfo(PartyType.Lenus);
			m_listUnitSlot[i].SetTodayHeroText(PartyType.Lenus);
        }

        // Runs after filling, so the level locks apply to the slots just set.
        Info.CheckLvSlotLock(Info.accountLv, m_listUnitSlot);
    }


    public void OpenSetPartyLenus()
    {
        Info.OpenPageSetParty(PartyType.Lenus);
    }
    
    public void LenusAutoStart()
    {
        // useCubicVal holds the price computed for the selected play count.
        if (Info.jAccountInfo.m_nCubic < useCubicVal)
        {
            PageMgr.AddSystemMessage("UI0178", string.Empty, string.Empty, string.Empty);
            return;
        }


        // autoBattleInfo is reset before being filled, so no field from an earlier run carries
        // over. The count is read again from the scroll bar here rather than stored alongside the
        // price.
        Info.autoBattleInfo.Init();
        Info.autoBattleInfo.m_bAuto = true;
        Info.autoBattleInfo.m_nCount = scScrollbar.GetScrollValue();
        Info.autoBattleInfo.m_eType = JClass.EContentType.eLenus;

        PageMgr.Add("PopupAutoBattle");
        // The popup is added before this page is removed from the top.
        PageMgr.RemoveTop(this);
    }

}
