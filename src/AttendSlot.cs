/*
 * Displays one day's reward in an attendance calendar. SetSlot turns the attendance entry into a
 * display-only DynamicSlot, picking the setter from the reward's money type, and shows a VIP badge
 * when the day carries a VIP level. HaveAttended and TodaysAttend then switch on the claimed
 * marker and the today marker.
 */
using UnityEngine;
using UnityEngine.UI;
using UtilSys;
using FenviDex;
using JClass;
using ContainerSys;
using JDefine;

public class AttendSlot : MonoBehaviour
{
    Text m_textVIP;
    GameObject m_objVIP, m_objSlot, m_objAttended, m_objSelected;
    DynamicSlot m_dymSlot;

    void Awake()
    {
        m_objSlot = transform.FindChild("Slot").gameObject;

        var goOver = transform.FindChild("Over");
        m_objVIP = goOver.FindChild("VIP").gameObject;
        m_textVIP = m_objVIP.GetComponentInChildren<Text>();

        m_objAttended = goOver.FindChild("Attended").gameObject;
        m_objSelected = goOver.FindChild("Selected").gameObject;
        // Both markers start hidden, and nothing in this class hides them again once they are
        // shown.
        m_objAttended.SetActive(false);
        m_objSelected.SetActive(false);
    }

    public void SetSlot(JDict.JDictAttendInfo jInfo)
    {
        EMoneyType rt = (EMoneyType)jInfo.m_byRewardType;

        DynamicSlot comp = m_objSlot.GetComponent<DynamicSlot>();
        m_dymSlot = comp;
        comp.slotType = DynamicSlot.ESlotType.RewardShow;
        comp.DeactiveAll();
        // Only unit pieces and item pieces show the piece marker.
        comp.showPiece = rt == EMoneyType.eUnitPiece || rt == EMoneyType.eItemPiece;
        comp.SetBtnEnable(false);
        switch(rt)
        {
        case EMoneyType.eUnitPiece:
			comp.SetUnitID(jInfo.m_sRewardID, jInfo.m_nRewardCnt, 0); break;

        case EMoneyType.eItem:
        case EMoneyType.eItemPiece:
            comp.SetItemID(jInfo.m_sRewardID, jInfo.m_nRewardCnt); break;

        case EMoneyType.eConsumeItem:
            comp.SetConsumeItemID(jInfo.m_sRewardID, jInfo.m_nRewardCnt); break;
        case EMoneyType.eSpiritStone:
            comp.SetSpiritStoneID(jInfo.m_sRewardID, jInfo.m_nRewardCnt); break;
        // Any other money type is shown through SetETC with just its count, and the reward id is
        // not used.
        default:
            comp.SetETC(rt, jInfo.m_nRewardCnt); break;
        }
        TooltipCreator.Add(comp);

		// The badge appears only for a VIP level above zero, though its text is set either way.
		m_objVIP.SetActive( jInfo.m_byVIP > 0 );
        m_textVIP.text = STR.Get( STR.UI.UI0467, jInfo.m_byVIP.ToString() );
	}

    public void HaveAttended()
    {
        // m_dymSlot is set only by SetSlot, so calling this first marks the day without dimming
        // the slot.
        if(m_dymSlot)
            m_dymSlot.SetHalfAlpha();
        m_objAttended.gameObject.SetActive(true);
    }

    public void TodaysAttend()
    {
        m_objSelected.SetActive(true);
	}
}
