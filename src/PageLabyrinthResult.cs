/*
 * Shows the labyrinth result page. On start it sets the title to the floor name for
 * Info.labyrinthProg.lastLbyID. SetRewardInfo adds every dropped reward to the account and lays
 * out up to five reward slots in a row under the RewardInfo child. Awake must run before
 * SetRewardInfo, because slot creation parents new slots to the transform that Awake stores. The
 * confirm command is rewritten into a page command before the base handler sees it.
 */
using UnityEngine;
using UnityEngine.UI;
using JDict;
using JClass;

public class PageLabyrinthResult : PageTiny
{
    /// <summary>
    /// Set in OnEnable. OnDestroy clears it only while it still points to this instance, so
    /// destroying an older instance does not clear a newer one.
    /// </summary>
    public static PageLabyrinthResult obj;

    Text m_textTitle;
    Transform m_trRewardInfo;

    void OnEnable()
	{
		obj = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();

		if( obj == this )
			obj = null;
	}
	
	protected override void Awake()
	{
		base.Awake();

		Smart.BeginSearch(this);
		Smart.IN("Board");
		{
            m_textTitle = Smart.IN("Title/Text").GetComponent<Text>();
		}
		Smart.OUT();

        m_trRewardInfo = Smart.CHILD("RewardInfo");
	}
	
	protected override void Start()
	{
		base.Start();

        // The title reads lastLbyID once at start, so later progress changes are not reflected on
        // this page.
        _set_lby_info();
	}

    void _set_lby_info()
    {
        m_textTitle.text = Info.GetLbyFloorName(Info.labyrinthProg.lastLbyID);
    }

    /// <summary>
    /// Walks the five reward lists in a fixed order: units, unit pieces, items, item pieces, then
    /// consume items. Every entry is inserted into the account, but one idx is shared across all
    /// lists, so only the first five entries overall get a slot. For example, 3 units and 4 items
    /// insert all 7 rewards but show the 3 units and the first 2 items.
    /// </summary>
    public void SetRewardInfo(JDropInfo jDropInfo)
    {
        int idx = 0;

        for (int i = 0; i < jDropInfo.m_listUnitInfo.Count; i++)
        {
            Info.jAccountInfo.InsertItem(jDropInfo.m_listUnitInfo[i]);
            short sID = (short)jDropInfo.m_listUnitInfo[i].m_sUnitID;
            _create_dynamic_slot(ref idx, ERandomBoxRewardType.eUnit, sID);

        }

        for (int i = 0; i < jDropInfo.m_listUnitPieceInfo.Count; i++)
        {
            Info.jAccountInfo.InsertItem(jDropInfo.m_listUnitPieceInfo[i], false);
            short sID = jDropInfo.m_listUnitPieceInfo[i].m_sUnitPieceID;
            _create_dynamic_slot(ref idx, ERandomBoxRewardType.eUnitPiece, sID);
        }

        for (int i = 0; i < jDropInfo.m_listItemInfo.Count; i++)
        {
            Info.jAccountInfo.InsertItem(jDropInfo.m_listItemInfo[i], false);
            short sID = jDropInfo.m_listItemInfo[i].m_sItemID;
            _create_dynamic_slot(ref idx, ERandomBoxRewardType.eItem, sID);
        }

        for (int i = 0; i < jDropInfo.m_listItemPieceInfo.Count; i++)
        {
            Info.jAccountInfo.InsertItem(jDropInfo.m_listItemPieceInfo[i], false);
            short sID = jDropInfo.m_listItemPieceInfo[i].m_sItemPieceID;
            _create_dynamic_slot(ref idx, ERandomBoxRewardType.eItemPiece, sID);
        }

        for (int i = 0; i < jDropInfo.m_listConsumeItemInfo.Count; i++)
        {
            Info.jAccountInfo.InsertItem(jDropInfo.m_listConsumeItemInfo[i], false);
            short sID = jDropInfo.m_listConsumeItemInfo[i].m_sConsumeItemID;
            _create_dynamic_slot(ref idx, ERandomBoxRewardType.eConsumeItem, sID);
        }

    }

    void _create_dynamic_slot(ref int idx, ERandomBoxRewardType eType, short sID)
    {
        // Caps the row at five slots. idx is not advanced on this path, so every later call for
        // the same reward set also returns here.
        if (idx >= 5)
            return;

        // Group boxes get no slot and do not advance idx, so they take no position in the row.
        if (eType == JDict.ERandomBoxRewardType.eGroupBox)
        {
            return;
        }

        GameObject obj = GameObject.Instantiate(UIContainer.single.Get("DynamicSlot")) as GameObject;
        obj.name = "Reward_" + idx;
        RectTransform rt = obj.transform as RectTransform;
        rt.SetParent(m_trRewardInfo);
        // Slots start at x = -340 and are spaced by the slot width plus 20. With a 100-wide slot,
        // idx 0, 1 and 2 land at -340, -220 and -100.
        rt.localPosition = new Vector3(-340 + (rt.rect.width + 20) * idx, 0, 0);
        rt.localScale = Vector3.one;

        DynamicSlot slot = obj.GetComponent<DynamicSlot>();
        slot.SetBtnEnable(false);

        // 조각 표시 여부 설정
        slot.showPiece = (eType == JDict.ERandomBoxRewardType.eUnitPiece ||
                          eType == JDict.ERandomBoxRewardType.eItemPiece);

        // 슬롯 설정
        switch (eType)
        {
            // Whole and piece variants share a setter; the piece look comes only from showPiece
            // above. A type with no case here would leave the slot contents unset.
            case JDict.ERandomBoxRewardType.eUnit:
            case JDict.ERandomBoxRewardType.eUnitPiece:
                slot.SetUnitID(sID);
                break;
            case JDict.ERandomBoxRewardType.eItem:
            case JDict.ERandomBoxRewardType.eItemPiece:
                slot.SetItemID(sID);
                break;
            case JDict.ERandomBoxRewardType.eConsumeItem:
                slot.SetConsumeItemID(sID);
                break;
            case JDict.ERandomBoxRewardType.eSpiritStone:
                slot.SetSpiritStoneID(sID);
                break;
        }

        // Advances only after a slot is placed, so each slot gets the next position and a distinct
        // name suffix.
        idx++;
        
    }

    public override void ExcuteCommand(string cmd)
    {
        // The confirm command is swapped for a page name prefixed with '>' before being passed to
        // the base handler.
        if (cmd == "lby_confrim")
        {
            // 해당 페이지 깨우고 닫는다.
            cmd = ">GreatMaze";
        }
        base.ExcuteCommand(cmd);
    }
}
