/*
 * Shows the player's own units for guild war party selection, using PagePVPUserInfo as the base.
 * The prepare slots are filled from Info.GuildWarManager.ownUser, either in Start when that data
 * already exists or later through SetUserInfo once it arrives. The set_user flag stops Start from
 * filling the slots again after SetUserInfo has done it. FinishSetParty sends the chosen unit list
 * to the guild server, and SelectDefault fills the empty party slots automatically.
 */
using UnityEngine;

public class PageGuildWarPVPUserInfo : PagePVPUserInfo
{
    public static PageGuildWarPVPUserInfo obj;

    bool set_user;

    void OnEnable() { obj = this; }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == this) obj = null;
    }

    protected override void Awake()
    {
        base.Awake();

        // 서버에서 받아와 유닛정보를 그려 줄 것이므로 일정 시간 이후로 컨텐츠들이 나타나게 처리합니다.
        m_use = false;

        // Opening this page closes the guild war status board when it is open.
        if (PageGuildWarStatusBoard.obj)
            PageMgr.RemoveTop(PageGuildWarStatusBoard.obj);
    }

    protected override void Start()
    {
        base.Start();

        if (!set_user && Info.GuildWarManager.ownUser != null)
            _set_prepare_slot();
    }

    public void SetUserInfo()
    {
        if (Info.GuildWarManager.ownUser == null)
            return;

        set_user = true;

        _set_prepare_slot();
    }

    void _set_prepare_slot()
    {
        var list = Info.GuildWarManager.ownUser.m_listAllUnitInfo;
        // Fills slots up to the smaller of the slot count and the unit count. With 8 slots and 5
        // units, slots 5 to 7 are left unchanged.
        for (int i = 0; i < listPrepareSlot.Length; i++)
        {
            if (i >= list.Count) break;

            listPrepareSlot[i].SetUnitUID(list[i].m_nUnitUID);
            listPrepareSlot[i].SetImmuneInfo(PartyType.GuildWar);
        }

        Info.CheckLvSlotLock(Info.accountLv, listPrepareSlot);

        // Runs after the slots are filled, so party selection starts empty under the
        // GuildWarSelected party type.
        Info.partyList.SetCurPartyType(PartyType.GuildWarSelected);
        Info.partyList.Clear();
    }

#region Event
    public void FinishSetParty()
    {
        System.Collections.Generic.List<long> list = new System.Collections.Generic.List<long>();
        // When the check returns true, no request is sent; otherwise the list it filled through
        // ref is sent.
        if (_check_finish_set_party(ref list))
            return;

        FenviDex.JGuildClient.Obj.GWarUnitSelect_REQ(list);
    }

    public void SelectDefault()
    {
        for (int i = 0; i < listPrepareSlot.Length; i++)
        {
            bool skip = false;
            for (int j = 0; j < listRealSlot.Length; j++)
            {
                // Prepare slots whose unit is already in a real party slot are skipped.
                if (listPrepareSlot[i].slotUID == listRealSlot[j].slotUID)
                {
                    skip = true;
                }
            }
            if (skip) continue;

            // Selection goes through the slot's own click handler, the same path as a tap, and
            // stops as soon as the party has no empty slot.
            listPrepareSlot[i].SendMessage("UnitClickEvent");

            if (!Info.partyList.existEmptySlot)
                break;
        }
    }
#endregion
}
