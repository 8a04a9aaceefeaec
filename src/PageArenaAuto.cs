/*
 * Sets up an automatic arena run. The player picks a fight count on a slider, sees the cubic cost
 * of extra play bundles and the expected points, reviews the three arena teams and chooses a
 * target grade. Awake resets Info.autoBattleInfo and maps team indices 0 to 2 onto the slot lists,
 * and Start sizes the slider from PageArena's static play count and the remaining purchases. Each
 * slider change recomputes the price into useCubicVal. OnCheckParty requires units in every team
 * before ArenaAutoStart checks that price, writes the run settings into Info.autoBattleInfo and
 * replaces this popup with the auto-battle popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UtilSys;
using JClass;


public class PageArenaAuto : PageTiny
{
    public static PageArenaAuto obj;

    public Text m_txtCount;
    public TextFit m_txtPredPoint;    // 예상 횟수 획득 포인트
    public GaugeScrollBar m_scCount;
	public List<Text> m_listTeamIdx;
	public List<Text> m_listTeamAtk;
    public List<DynamicSlot> listUnitSlot1;
    public List<DynamicSlot> listUnitSlot2;
    public List<DynamicSlot> listUnitSlot3;
	public List<Toggle> listTarget;					// 3성 이상, 4성 이상, 5성 이상

    /// <summary>
    /// Maps team index 0 to 2 onto its slot list. It is filled in Awake and read by OnCheckParty
    /// and SetUnitList.
    /// </summary>
    Dictionary<int, List<DynamicSlot>> listTeam = new Dictionary<int, List<DynamicSlot>>();
    int useCubicVal;

    void OnEnable()
    {
        obj = this;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == (Page)this)
            obj = null;
    }

    protected override void Awake()
    {
        base.Awake();
        // Init runs before m_byTargetGrade is read below, so the selected toggle reflects the
        // grade as Init leaves it.
        Info.autoBattleInfo.Init();
        listTeam.Clear();

        for (int i = 0; i < 3; ++i)
        {
            if (i == 0)
                listTeam.Add(i, listUnitSlot1);
            else if (i == 1)
                listTeam.Add(i, listUnitSlot2);
            else if (i == 2)
                listTeam.Add(i, listUnitSlot3);

            // The loop index doubles as the toggle index, so only a stored grade of 0 to 2 selects
            // a toggle. OnTargetChanged then applies the label styling.
            if (i == Info.autoBattleInfo.m_byTargetGrade)
            {
                listTarget[i].isOn = true;
                OnTargetChanged(listTarget[i]);
            }
        }
	}

    protected override void Start()
    {
        base.Start();

        // get max count
        m_scCount.callbackValueChange = OnCountValueChange;
        // This is the same remaining-play formula as PageArena.OpenArenaAuto.
        int maxVal = (Info.GetVIPCount(JDict.ERefreshBuyType.eBuyArenaPlayCnt) - Info.jAccountInfo.m_byBuyArenaPlayCnt) * Info.Statics.m_sArenaPlay + PageArena.sCurPlayCnt;
        m_scCount.SetScrollMaxValue(maxVal);    // max값으로 설정

        // The starting count is sCurPlayCnt when free plays remain, otherwise one bundle of
        // m_sArenaPlay. The position (n - 1) / (max - 1) treats the range as starting at 1, and
        // Max(1, ...) avoids division by zero when max is 1 or less. Example: max 18 with 3 free
        // plays gives 2 / 17.
        if (PageArena.sCurPlayCnt == 0)
        {
            // 충전 가능한 횟수만 자동전투
            m_scCount.OnValueChanged((float)(Info.Statics.m_sArenaPlay - 1) / Mathf.Max(1, maxVal - 1));
        }
        else
        {
            // 남아있는 횟수만큼 자동전투
            m_scCount.OnValueChanged((float)(PageArena.sCurPlayCnt - 1) / Mathf.Max(1, maxVal - 1));
        }

		RefreshUnitList();
	}

	void SetResizeSlot(List<DynamicSlot> listSlot)
	{
		for(int i=0; i<listSlot.Count; ++i)
		{
			RectTransform rt = listSlot[i].transform.GetComponent<RectTransform>();
			// Slots become 120 × 120 and centred, and resizeRate is set to 120 / 150 = 0.8 before
			// ResizeElt is called.
			float fSizeTo = 120f;
            float fScale = fSizeTo / 150f;

			rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fSizeTo);
			rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fSizeTo);

			rt.anchorMin = new Vector2(0.5f, 0.5f);
			rt.anchorMax = new Vector2(0.5f, 0.5f);
			rt.pivot = new Vector2(0.5f, 0.5f);

			listSlot[i].resizeRate = fScale;
			listSlot[i].ResizeElt();
		}
	}

	public void OnCheckParty()
	{
        // 팀원을 체크 후 비어있으면 경고 메시지 띄운다.
        for (int i = 0; i < 3; ++i)
        {
            List<DynamicSlot> refSlotList;
            listTeam.TryGetValue(i, out refSlotList);

            // Counts slots whose GetUnitInfo is not null. The first empty team shows a message
            // with its 1-based number and stops, so the run starts only when all three teams have
            // a unit.
            int check = 0;
            for (int j = 0; j < refSlotList.Count; ++j)
            {
                JUnitInfo jInfo = refSlotList[j].GetUnitInfo();
                if (jInfo != null)
                {
                    ++check;
                }
            }

            // 한명도 없는 경우 메시지 띄운다.
            if (check == 0)
            {
                PageMsgBox msg = PageMgr.AddMsgBox();
                msg.SetTitle("UI0116");      
                msg.SetConfirm(STR.Get("UI1347", (i + 1).ToString()), null);
                return;
            }
        }

		ArenaAutoStart();
	}

    public void ArenaAutoStart()
    {
        // useCubicVal holds the price computed for the selected play count.
        if (Info.jAccountInfo.m_nCubic < useCubicVal)
        {
            PageMgr.AddSystemMessage("UI0179");
            return;
        }

        Info.autoBattleInfo.m_bAuto = true;
        // The fight count is read from the slider at start time, while the price checked above
        // comes from its last change.
        Info.autoBattleInfo.m_nCount = m_scCount.GetScrollValue();
        Info.autoBattleInfo.m_eType = EContentType.eArena;
        PageMgr.Add("PopupAutoBattle");
        PageMgr.RemoveTop(this);
    }

    public void OnCountValueChange(float val)
    {
        // iPos to ui
        int pos = m_scCount.GetScrollValue();
        m_txtCount.text = STR.Get("UI1830", "<size=35>" + pos.ToString() + "</size>");

        int Price = 0;
        int iPayNum = 0;
        useCubicVal = 0;
        byte Num = Info.jAccountInfo.m_byBuyArenaPlayCnt;
        // Fight i + 1 is free while within sCurPlayCnt. Past that, with k fights beyond the free
        // ones, a bundle is bought whenever k / m_sArenaPlay exceeds the bundles bought so far: at
        // k = 1, m_sArenaPlay + 1, and so on. Num starts at purchases already made and rises per
        // bundle. Example: 3 free plays, bundles of 5, and 9 fights buy at fights 4 and 9.
        for (int i = 0; i < pos; i++)
        {
            if (PageArena.sCurPlayCnt > 0)
            {
                if (i + 1 > PageArena.sCurPlayCnt)
                {
                    // 소모된 플레이 횟수면 유료 구매 횟수를 사용
                    if (((float)Mathf.Abs(i + 1 - PageArena.sCurPlayCnt) / (float)Info.Statics.m_sArenaPlay) > iPayNum)
                    {
                        Price += Info.Dict.jDataVIP.GetVIPRefreshPrice(5, Num);
                        iPayNum++;
                        Num++;
                    }
                }
                else
                {
                    // 남은 플레이 횟수는 비용 없음
                    Price = 0;
                    Num = Info.jAccountInfo.m_byBuyArenaPlayCnt;
                }
            }
            else
            {
                // 유료 구매는 묶음으로 계산되기 때문에 인덱스를 이용해서 몇 시점부터 구매해야하는지 체크
                if (((float)(i + 1) / (float)Info.Statics.m_sArenaPlay) > iPayNum)
                {
                    // With no free plays k is simply i + 1, so bundles of 5 and 5 fights buy one
                    // bundle at the first fight.
                    Price += Info.Dict.jDataVIP.GetVIPRefreshPrice(5, Num);
                    iPayNum++;
                    Num++;
                }
            }
        }

        if (Price == 0)
            m_txtCount.text += " <color='#00dd00'>(" + STR.Get("UI0727") + ")</color>";
        else
            m_txtCount.text += " <color='#dd66ff'>(" + STR.Get("UI1831", Price.ToString()) + ")</color>";
        useCubicVal = Price;

        // Expected points are the rank's default reward times the chosen fight count.
        m_txtPredPoint.SetText("X " + (Info.Reward.GetArenaDefaultReward(PageArena.jMyInfo.m_nRank) * pos).ToString());
    }


    public void OpenSetPartyArena()
    {
        PageArenaSetParty.OpenSetParty(PartyType.Arena_1, false);
    }


	public void RefreshUnitList()
	{
		SetUnitList(listTeam);
	}

	void SetUnitList(Dictionary<int, List<DynamicSlot>> listTeam)
	{
		for(int i=0; i<listTeam.Count; ++i)
		{
			// UnitUID 순서 알아옴
			long[] UIDList = new long[listTeam.Count];
			// The three arena party types are consecutive enum values starting at Arena_1.
			// SetCurPartyType leaves Info.partyList on the third team after the loop.
			PartyType eType = (PartyType)((int)PartyType.Arena_1 + i);
			Info.partyList.SetCurPartyType(eType);
			UIDList = Info.partyList.GetUnitUIDArray();

			int nTotalAtk = 0;

			List<DynamicSlot> refSlotList;
			listTeam.TryGetValue(i, out refSlotList);
			SetResizeSlot(refSlotList);

			for (int j=0; j<refSlotList.Count; ++j)
			{
                // Slot j shows the j-th UID of that party, so the UID array needs at least as many
                // entries as the team has slots.
                refSlotList[j].SetUnitUID(UIDList[j]);
                refSlotList[j].SetTeam(i);
                refSlotList[j].SetBtnEnable(false);

                JUnitInfo jInfo = refSlotList[j].GetUnitInfo();
                if (jInfo != null)
                {
                    nTotalAtk += Info.Dict.GetUnitBattleScore(jInfo);
                }
			}
            m_listTeamIdx[i].text = STR.Get("UI0207", (i + 1).ToString());
			m_listTeamAtk[i].text = STR.Get("UI0052", nTotalAtk.ToString());
		}
	}

	public void OnTargetChanged(Toggle tg)
	{
		for(int i=0; i<listTarget.Count; ++i)
		{
			bool bIsMe = listTarget[i] == tg;

			if(bIsMe)
				Info.autoBattleInfo.m_byTargetGrade = (byte)i;

			Text txtTarget = listTarget[i].GetComponentInChildren<Text>();
			txtTarget.color = (bIsMe)? Color.white : new Color(0.8f, 0.8f, 0.8f);
			txtTarget.GetComponent<Outline>().enabled = bIsMe;
		}
	}
}
