/*
 * Lets the player build a three-unit party from five candidate slots. ChangeParty is the entry
 * point: it rejects a unit when the three real slots are full of other units, adds or removes the
 * unit in the real slots, toggles the selection mark on the matching candidate slot, and writes
 * the real slots to Info.partyList, which is saved to PlayerPrefs. _check_finish_set_party shows a
 * message and returns true while any real slot is empty; otherwise it locks all slots and the
 * select button and returns false.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JEnum;
using FenviDex;
using JClass;

public class PagePVPUserInfo : PageTinyCountdown
{
    protected Button m_btnSetParty;
    /// <summary>
    /// These sizes fix how many Slot children are looked up in Awake.
    /// </summary>
    protected DynamicSlot[] listPrepareSlot = new DynamicSlot[5];
    protected DynamicSlot[] listRealSlot = new DynamicSlot[3];

    protected override void Awake()
    {
        base.Awake();

        Smart.BeginSearch(this);
        // Two nested IN calls, matched by the two OUT calls at the end of Awake.
        Smart.IN("Board");
        Smart.IN("UserInfo");
        for (int i = 0; i < listPrepareSlot.Length; ++i)
        {
            listPrepareSlot[i] = Smart.CHILD<DynamicSlot>("PartyInfo/Slot" + (i + 1).ToString());
            listPrepareSlot[i].slotType = DynamicSlot.ESlotType.FiveUnitPrepareParty;
        }
        for (int i = 0; i < listRealSlot.Length; ++i)
        {
            listRealSlot[i] = Smart.CHILD<DynamicSlot>("Selected/Slot" + (i + 1).ToString());
            listRealSlot[i].slotType = DynamicSlot.ESlotType.FiveUnitRealParty;
            // Real slots start cleared; the code treats a slotUID of -1 as an empty slot.
            listRealSlot[i].Init();
        }
        m_btnSetParty = Smart.CHILD<Button>("BtnSelect");
        Smart.OUT();
        Smart.OUT();
    }

    protected override void Start()
    {
        base.Start();

        Info.CheckLvSlotLock(Info.accountLv, listPrepareSlot);
    }

    public void ChangeParty(long unitUID, bool bReal)
    {
        // -1 means no unit and is ignored.
        if (unitUID == -1)
            return;

        // Stops a new unit from being added when all three real slots hold other units.
        if (_check_slot(unitUID) == false)
            return;

        // 내 파티 교체
        if (bReal == true)
        {
            // 파티에 있는 슬롯 클릭
            _on_real_slot_click(unitUID);
        }
        else
        {
            _on_prepare_slot_click(unitUID);
        }

        foreach (var slot in listPrepareSlot)
        {
            if (slot.slotUID != unitUID)
                continue;

            // 선택중
            slot.isSelect = !slot.isSelect;
            break;
        }

        _save_party_into();
    }

    private bool _check_slot(long unitUID)
    {
        bool bExist = false;
        foreach (var slot in listRealSlot)
        {
            // True if the unit is already in the party or any slot is empty; with slots {7, 9, -1}
            // every unit passes.
            if (slot.slotUID == unitUID || slot.slotUID == -1)
            {
                bExist = true;
                break;
            }
        }

        // 이미 등록되어 있거나 빈 슬롯이 있다
        return bExist;
    }

    //파티슬롯 세팅
    // 왼쪽 리스트 클릭했을때
    private void _on_prepare_slot_click(long unitUID)
    {
        //기존에 있던거면 false
        bool bSetFront = true;
        // A unit already in the party is removed, which makes a second click undo the first.
        foreach (var slot in listRealSlot)
        {
            if (slot.slotUID == unitUID)
            {
                bSetFront = false;
                slot.Init();
                break;
            }
        }

        //기존에 있던게 아니면 새로 추가
        // 리스트에 있는 슬롯을 클릭했다.
        if (bSetFront == false)
            return;

        foreach (var slot in listRealSlot)
        {
            // A new unit goes into the first empty slot, with the Lenus party type used for its
            // immunity and today's hero text.
            if (slot.slotUID == -1)
            {
                slot.SetUnitUID(unitUID);
                slot.SetImmuneInfo(PartyType.Lenus);
                slot.SetTodayHeroText(PartyType.Lenus);
                break;
            }
        }
    }

    //파티슬롯 세팅
    //오른쪽 리스트 클릭했을때
    private void _on_real_slot_click(long unitUID)
    {
        foreach (var slot in listRealSlot)
        {
            if (slot.slotUID != unitUID)
                continue;

            slot.Init();
            break;
        }
    }

    //실제 파티 정보에 저장
    private void _save_party_into()
    {
        // Slot i is stored at index i, so gaps stay where empty slots are.
        Info.partyList.Clear();
        for (int i = 0; i < listRealSlot.Length; ++i)
        {
            long unitUID = listRealSlot[i].slotUID;

            if (unitUID == -1)
                continue;

            Info.partyList.Set(i, unitUID);
        }

        Info.partyList.SaveToPlayerPrefs();
    }

    protected void _all_slot_btn_disable()
    {
        //버튼 비활성화
        for (int i = 0; i < listPrepareSlot.Length; ++i)
        {
            listPrepareSlot[i].SetBtnEnable(false);
            listPrepareSlot[i].SetAllGray();
        }

        for (int i = 0; i < listRealSlot.Length; ++i)
        {
            listRealSlot[i].SetBtnEnable(false);
        }
    }

    /// <summary>
    /// Appends the real slot UIDs to listUnitUID without clearing it; a true return means the party
    /// is not complete.
    /// </summary>
    protected bool _check_finish_set_party(ref List<long> listUnitUID)
    {
        bool bEmptySlot = false;
        //파티 슬롯이 전부다 선택되지 않은 경우
        if (Info.partyList.existEmptySlot == true)
            bEmptySlot = true;

        //저장용 유닛 리스트 배열 생성
        foreach (var slot in listRealSlot)
            listUnitUID.Add(slot.slotUID);

        if (listUnitUID.Count < 3)
            bEmptySlot = true;

        // Any -1 entry means an empty real slot.
        for (int i = 0; i < listUnitUID.Count; ++i)
        {
            if (listUnitUID[i] == -1)
            {
                bEmptySlot = true;
                break;
            }
        }

        // 선택되지 않은 슬롯이 존재하면!
        if (bEmptySlot)
        {
            PageMgr.AddSystemMessage(STR.Get("UI0811")); // 파티슬롯에 캐릭터를 배치해주세요.
            return true;
        }

        // From here the party is complete: the slots and the select button are locked and a
        // confirmation message is shown.
        _all_slot_btn_disable();
        Info.SetButtonDisable(m_btnSetParty);

        PageMgr.AddSystemMessage("UI1453"); // 파티가 설정되었습니다. 
        return false;
    }
}
