/*
 * Builds a scrolling help page for the content id stored in Info.byHelpContent. The page turns
 * that id's list of help entries into stacked UI elements, one prefab per entry type. A run of
 * consecutive multi-text entries shares one element, and the list height is set from the total
 * stacked height. Info.byHelpContent is reset to 0 after a successful build; when the id has no
 * entries, the method returns early and leaves it set.
 */
using UnityEngine;
using UtilSys;

public class PageHelp : PageTiny
{
    public static PageHelp obj;

    RectTransform rtList;
    
    void OnEnable() { obj = this; }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == this) obj = null;
    }

    protected override void Awake()
    {
        base.Awake();
        Smart.BeginSearch(this);

        Smart.IN("Board");
        rtList = (RectTransform)Smart.CHILD("EltList/ScrollGroup/ScrollRect");
        Smart.OUT();
    }

    protected override void Start()
    {
        base.Start();

        SetHelp();
    }

    public void SetHelp()
    {
        System.Collections.Generic.List<JDict.JDictHelpInfo> lstHelpInfo;
        if (Info.Help.m_dictHelp.TryGetValue(Info.byHelpContent, out lstHelpInfo) == false)
            return;

        if (lstHelpInfo.Count == 0)
            return;

        GameObject go = null;
        HelpElt elt = null;
        RectTransform rt = null;
        // Running top edge of the next element; it starts 20 units below the top and moves down by
        // each element's height plus a 4-unit gap.
        float before = -20;

        GameObject lastObj = null;
        for (int i = 0; i < lstHelpInfo.Count; i++)
        {
            // A non-multi-text entry ends any open multi-text run, so the cursor moves past the
            // shared element and the run is closed. The conditional binds before -=, so the step
            // is zero when no run is open.
            if (lstHelpInfo[i].m_byEltType != (byte)JDict.EHelpEltType.eMultiText)
            {
                before -= lastObj == null ? 0 : elt.GetHeight() + 4;
                lastObj = null;
            }

            switch ((JDict.EHelpEltType)lstHelpInfo[i].m_byEltType)
            {
                case JDict.EHelpEltType.eTitle:
                    go = GameObject.Instantiate(UIContainer.single.Get("HelpTitleElt"));
                    elt = go.GetComponent<HelpTitleElt>();
                    break;
                case JDict.EHelpEltType.eBlockText:
                    go = GameObject.Instantiate(UIContainer.single.Get("HelpTitleDescElt"));
                    elt = go.GetComponent<HelpTitleDescElt>();
                    break;
                case JDict.EHelpEltType.eSimpleText:
                    go = GameObject.Instantiate(UIContainer.single.Get("HelpSimpleTextElt"));
                    elt = go.GetComponent<HelpSimpleTextElt>();
                    break;
                case JDict.EHelpEltType.eRankText:
                    go = GameObject.Instantiate(UIContainer.single.Get("HelpRankTextElt"));
                    elt = go.GetComponent<HelpRankTextElt>();
                    break;
                case JDict.EHelpEltType.eRankReward:
                    go = GameObject.Instantiate(UIContainer.single.Get("HelpRankRewardElt"));
                    elt = go.GetComponent<HelpRankRewardElt>();
                    break;
                case JDict.EHelpEltType.eRankList:
                    go = GameObject.Instantiate(UIContainer.single.Get("HelpRankListElt"));
                    elt = go.GetComponent<HelpRankListElt>();
                    break;
                case JDict.EHelpEltType.eMultiText:
                    // The first multi-text entry of a run creates a HelpTitleDescElt; later
                    // entries reuse it and are repositioned at the same before, with SetInfo
                    // called on it again.
                    if (lastObj == null)
                    {
                        go = GameObject.Instantiate(UIContainer.single.Get("HelpTitleDescElt"));
                    }
                    else
                    {
                        go = lastObj;
                    }
                    elt = go.GetComponent<HelpTitleDescElt>();
                    lastObj = go;
                    break;
                default:
                    // Unknown types are skipped before any placement, so go and elt keep their
                    // previous values without being placed again.
                    continue;
            }

            rt = go.transform as RectTransform;
            rt.SetParent(rtList);
            JUtil.InitTransform(rt);

            rt.anchoredPosition = new Vector2(0, before);

            elt.SetInfo(lstHelpInfo[i]);

            // Multi-text entries do not move the cursor here, because their shared element's
            // height is only final when the run ends.
            if (lstHelpInfo[i].m_byEltType != (byte)JDict.EHelpEltType.eMultiText)
                before -= elt.GetHeight() + 4;
        }

        // Accounts for a multi-text run that is still open at the end of the list. For example,
        // with a title 40 high and a trailing run 100 high, before goes from -20 to -64 and then
        // to -168.
        if (lastObj)
            before -= elt.GetHeight() + 4;
        
        rtList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -before);

        Info.byHelpContent = 0;
    }
}
