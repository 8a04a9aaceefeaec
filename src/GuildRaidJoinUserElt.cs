/*
 * Shows one guild raid helper with up to three party units and forwards clicks to the open
 * helper-selection page. Awake finds the three unit slots and disables their buttons. SetInfo
 * stores the helper and fills the name and slots, and Click and IsCompareUID read that stored
 * helper.
 */
using UnityEngine;
using UnityEngine.UI;
using JClass;
using JDict;

public class GuildRaidJoinUserElt : MonoBehaviour
{
    public Text textNick = null;
    public GameObject objSelect = null;

    private JGuildRaidHelperInfo helper = null;
    private DynamicSlot[] listParty = new DynamicSlot[3];

    void Awake()
    {
        Smart.BeginSearch(this);

        for (int i = 0; i < listParty.Length; i++)
        {
            DynamicSlot node = Smart.CHILD<DynamicSlot>("Party/Unit" + (i + 1).ToString());
            node.SetBtnEnable(false);
            listParty[i] = node;
        }
    }
    /// <summary>
    /// 정보를 설정합니다.
    /// </summary>
    public void SetInfo(JGuildRaidHelperInfo info)
    {
        Info.SetEnableElt(info!=null, transform);
        if (info == null)
            return;

        helper = info;

        int nLv = Info.Account.GetAccountLv(info.m_nAccountExp);
        // The level part is wrapped in a rich-text colour tag, and the nickname follows it without
        // colour.
        textNick.text = "<color='#ffdd00'>" + STR.Get("UI0135", nLv.ToString()) + "</color> " + info.m_strNick;

        for (int i = 0; i < listParty.Length; i++)
        {
            // With fewer than three units, the remaining slots keep whatever they showed before.
            if (i >= (int)info.m_listUnitMinInfo.Count)
                break;

            JUnitMinInfo rInfo = info.m_listUnitMinInfo[i];
            byte byLv = (byte)Info.Unit.GetUnitLv(rInfo.m_nUnitExp);

            JUnitCompact infoUnit = new JUnitCompact((short)rInfo.m_sUnitID, byLv, (byte)rInfo.m_byUnitGrade, (byte)rInfo.m_byUpgStep, (byte)rInfo.m_byAwakenGrade);
            listParty[i].SetUnitCompactInfo(infoUnit);
        }

        // Each new fill starts unselected; Select toggles the marker afterwards.
        objSelect.SetActive(false);
    }
    /// <summary>
    /// 클릭하면 유저 정보를 보여줍니다.
    /// </summary>
    public void Click()
    {
        // Does nothing while PageGuildRaidJoinUser.obj is null.
        if (PageGuildRaidJoinUser.obj)
            PageGuildRaidJoinUser.obj.ClickUser(helper);
    }
    /// <summary>
    /// 선택을 표시합니다.
    /// </summary>
    public void Select(bool bActive)
    {
        objSelect.SetActive(bActive);
    }
    /// <summary>
    /// 인자로 들어온 어카운트 UID와 비교해서 같은지 비교합니다.
    /// </summary>
    public bool IsCompareUID(int nAccountUID)
    {
        return helper.m_nAccountUID == nAccountUID;
    }
}
