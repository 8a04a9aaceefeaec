/*
 * Fills one arena ranking row from a JArenaRankInfo. Awake caches the child Text fields and the
 * unit slot by name, and SetInfo writes the name, rank and score through the STR templates and
 * shows the player's unit and account level in the slot.
 */
using UnityEngine;
using UnityEngine.UI;
using UtilSys;
using FenviDex;
using JClass;
using JDefine;
using ContainerSys;

public class ArenaRankElt : MonoBehaviour
{
    Text m_textName;
    Text m_textRank;
    Text m_textArenaPt;
    DynamicSlot m_slot;

    void Awake()
    {
        m_textName = Any.CHILD<Text>(transform, "Name");
        m_textRank = Any.CHILD<Text>(transform, "Rank");
        m_textArenaPt = Any.CHILD<Text>(transform, "ArenaPt");
        m_slot = Any.CHILD<DynamicSlot>(transform, "DynamicSlot");
        // The slot is display only here.
        m_slot.SetBtnEnable(false);
    }

    public void SetInfo(JArenaRankInfo info)
    {
        m_textName.text = info.GetName();
        m_textRank.text = STR.Get(STR.UI.UI0474, info.m_nRank.ToString());
        m_textArenaPt.text = "<color=#cccccc>" + STR.Get(STR.UI.UI1710) + "</color> " + STR.Get(STR.UI.UI0434, info.m_nScore.ToString());
        m_slot.SetUnitID(info.m_sUnitID);
        m_slot.SetAccountLv(info.m_nAccountExp);
        m_slot.Optimize();
    }
}
