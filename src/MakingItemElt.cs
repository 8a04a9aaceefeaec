/*
 * Shows one craftable item in the inventory making list. SetInfo keeps the making record and shows
 * its result in a button-less slot; Select hands that record to the inventory page, while
 * SetSelect only toggles the highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using JDict;

public class MakingItemElt : MonoBehaviour
{
    public Text textName;
    public GameObject objSelect;
    private DynamicSlot slot;
    private JDictMakingInfo _jDict;
    
    private void Awake()
    {
        slot = Any.CHILD<DynamicSlot>(this, "Slot");
        objSelect.SetActive(false);
    }

    public void SetInfo(JDictMakingInfo jDict)
    {
        _jDict = jDict;
        slot.SetRewardInfo(jDict.jResult, true);
        slot.SetBtnEnable(false);
        // The name comes from the slot, so it can only be read after SetRewardInfo.
        textName.text = slot.GetItemName() + " " + STR.Get("UI2146");
    }

    public short GetID()
    {
        // Valid only after SetInfo has stored a record.
        return _jDict.m_sMakingUID;
    }

    public void Select()
    {
        PageInven.obj.RefreshMakingItemInfo(_jDict);
    }
    public void SetSelect(bool sel)
    {
        objSelect.SetActive(sel);
    }
}
