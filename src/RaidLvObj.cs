/*
 * Wraps the UI objects used on a raid selection screen. JRaidRewardSlot finds the DynamicSlot
 * inside a reward transform, and JRaidLvObj binds one raid level button: its click passes the raid
 * ID to PageRaid, it checks the party's level for that raid, and it slides the button in or out
 * with tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

//--------------------------------------------------
// 레이드 레벨 오브젝트 스크립트

public class JRaidRewardSlot
{
    private DynamicSlot m_slot;
    private SwapElt m_swapElt;

    // Constructor
    public JRaidRewardSlot() { }
    public DynamicSlot slot	{ get { return m_slot; } }

    public void Init(Transform tr)
    {
        Transform trChild = tr;
        SwapElt swap = tr.GetComponent<SwapElt>();
        // When a SwapElt is present, the slot is looked up under the transform its Init returns
        // rather than under tr itself.
        if (swap != null) trChild = swap.Init();

        m_slot = trChild.GetComponent<DynamicSlot>();
        // Reward slots are display-only, so their button is disabled.
        m_slot.SetBtnEnable(false);
    }
}

public class JRaidLvObj
{
    // Property
    private GameObject m_obj;
    private Text m_txtName;

    private byte m_lv;
    private short m_sRaidID = -1;

    // Constructor
    //---------------------------------------------------
    public JRaidLvObj(GameObject objLv, JDict.JDictRaidInfo infoRaid)
    {
        m_sRaidID = infoRaid.m_sRaidID;
        m_lv = infoRaid.m_byRaidLv;

        m_obj = objLv;
        m_obj.GetComponent<Button>().onClick.AddListener(() => { OnClick(); });

        m_txtName = Any.CHILD<Text>(m_obj.transform, "Text");
        m_txtName.text = infoRaid.m_strGradeName;
    }

    // Method
    //---------------------------------------------------
    public bool CheckReqLevel(short sRaidID)
    {
        bool bIsClear = true;

        // Only this button's own raid is checked; any other ID returns true. A failing party gets
        // a message showing the required level.
        if (m_sRaidID == sRaidID)
        {
            if (!Info.partyList.CheckUnitLevel(m_lv))
            {
                PageMgr.AddSystemMessage(STR.Get("UI1277", m_lv.ToString()), string.Empty, string.Empty, string.Empty);
                bIsClear = false;
            }
        }
        
        return bIsClear;
    }

    //---------------------------------------------------
    public void OnClick()
    {
        if (PageRaid.obj != null)
            PageRaid.obj.SetRaidID(m_sRaidID);
    }

    //---------------------------------------------------
    public void Show(int idx)
    {
        if (!m_obj.activeSelf) return;

        // A new tween component is added on each call and removes itself when finished.
        TweenUIPosition pos = m_obj.AddComponent<TweenUIPosition>();

        pos.autoDestory = true;
        // Slides to a height set by the index: idx 0 → 65, idx 2 → 195, over 0.3 s.
        pos.Add(new TweenPoint(0, 65 * (idx + 1), 0.3f));
        pos.algType = TweenUI.Alg.Slower;
        pos.BeginTween();
    }

    //---------------------------------------------------
    public void Hide()
    {
        if (!m_obj.activeSelf) return;

        TweenUIPosition pos = m_obj.AddComponent<TweenUIPosition>();

        pos.autoDestory = true;
        // Returns to the origin faster than Show, in 0.2 s.
        pos.Add(new TweenPoint(0, 0, 0.2f));
        pos.algType = TweenUI.Alg.Faster;
        pos.BeginTween();
    }
}
