/*
 * Lists every guild skill from the dictionary under a title showing the blacksmith level. The rows
 * are rebuilt on Start and on each RefreshBlackSmithInfo call. The guild's current skill is
 * ordered first, and an optional effectIdx plays an effect on one row. A "help" command opens the
 * blacksmith help; other commands go to the base page.
 */
using System.Collections.Generic;
using JClass;
using JDefine;
using UnityEngine;
using UnityEngine.UI;
using JDict;
using FenviDex;
public class PageGuildBlackSmith : PageTiny
{
    public static PageGuildBlackSmith obj;

    public GuildSkillElt curSkill;

    public RectTransform trScrollRect;

    public Text textTitle;

    private void OnEnable()
    {
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (obj == this)
        {
            obj = null;
        }
    }

    protected override void Awake()
    {
        base.Awake();

    }

    protected override void Start()
    {
        base.Start();

        RefreshBlackSmithInfo();
    }

    public void RefreshBlackSmithInfo(int effectIdx = -1)
    {
        textTitle.text = STR.Get("UI0264", Info.myGuild.blacksmithLv.ToString());

        for (int i = 0; i < trScrollRect.childCount; i++)
        {
            if (trScrollRect.GetChild(i) != null)
            {
                Destroy(trScrollRect.GetChild(i).gameObject);
            }
        }

        // No rows are built when the guild has no skill indexes; otherwise every dictionary skill
        // is listed.
        if (Info.myGuild.skillIdxs.Count <= 0)
        {
            return;
        }

        List<JDict.JDictGuildSkillInfo> infoList = new List<JDict.JDictGuildSkillInfo>();
        infoList.AddRange(Info.Guild.m_dictGuildSkillInfo.Values);

        byte curSkill = Info.myGuild.curSkill;
        // Order: current skill first, then by required level ascending, then by index. Example:
        // with current skill 5 and skills 2 (level 1), 5 (level 3) and 7 (level 1), the order is
        // 5, 2, 7.
        infoList.Sort((JDict.JDictGuildSkillInfo xInfo, JDict.JDictGuildSkillInfo yInfo) =>
        {
            if (xInfo.byIdx == curSkill && yInfo.byIdx != curSkill)
                return -1;
            else if (xInfo.byIdx != curSkill && yInfo.byIdx == curSkill)
                return 1;

            if (xInfo.m_byReqLevel < yInfo.m_byReqLevel)
                return -1;
            else if (xInfo.m_byReqLevel > yInfo.m_byReqLevel)
                return 1;

            if (xInfo.byIdx < yInfo.byIdx)
                return -1;
            else if (xInfo.byIdx > yInfo.byIdx)
                return 1;
            else
                return 0;
        });

        float fLastPosY = 0;
        for (int i = 0; i < infoList.Count; ++i)
        {
            GameObject elt = (GameObject)Instantiate(UIContainer.single.Get("GuildSkillElt"));
            elt.name = "GuildSkillElt_" + i.ToString();

            RectTransform rt = (RectTransform)elt.transform;
            rt.SetParent(trScrollRect);
            UtilSys.JUtil.InitTransform(rt);
            rt.anchorMin = new Vector2(0.5f, 1f);
            rt.anchorMax = new Vector2(0.5f, 1f);
            // Row centres sit half a row below a 5-unit top margin, and the content height is the
            // last row's bottom plus 4. With height 60 and three rows, the last centre is -155 and
            // the height is 189.
            rt.anchoredPosition = new Vector2(0, -(i + 0.5f) * rt.rect.height - 5f);

            GuildSkillElt guildSkill = elt.GetComponent<GuildSkillElt>();
            guildSkill.SetGuildSkill(infoList[i], Info.myGuild.GetGuildSkillLv(infoList[i].byIdx));

            // The default -1 never equals a byte index, so no effect plays unless a real index is
            // passed.
            if (effectIdx == infoList[i].byIdx)
                guildSkill.ShowEffect();

            fLastPosY = rt.anchoredPosition.y - rt.rect.height * 0.5f - 4f; //Row Space 4
        }

        trScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -fLastPosY);
    }

    public override void ExcuteCommand(string cmd)
    {
        switch (cmd)
        {
            case "help":
                PageMgr.AddHelp(EHelpType.eGuildBlackSmith);
                break;
            default:
                base.ExcuteCommand(cmd);
                break;
        }
    }
}
