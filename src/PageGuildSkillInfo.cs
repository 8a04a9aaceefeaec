/*
 * Shows one guild skill at its current level beside a preview of the next level, with the guild
 * points the level-up costs and an alarm mark when a level-up is possible. The panel's UI
 * references are found once in Awake, so SetSkillInfo must run after Awake. SetSkillInfo stores
 * the skill and level, and the "skill_lv_up" command later uses them to send the level-up request.
 * The static obj points to the enabled instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageGuildSkillInfo : PageTiny
{
    public static PageGuildSkillInfo obj;

    GuildSkillElt m_curSkillElt;
    GuildSkillElt m_nextSkillElt;
    Text m_txtNeedGuildPt;
    GameObject m_objLevelupAlarm;

    private JDict.JDictGuildSkillInfo m_infoSkill;
    /// <summary>
    /// Kept so that SetSkillInfo's point cost and alarm and the command handler's level-up check
    /// all use the same level.
    /// </summary>
    private byte m_byLv; // 현재 스킬 레벨
    
    void OnEnable() { obj = this; }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if(obj == this) obj = null;
    }

    protected override void Awake()
    {
        base.Awake();
        Smart.BeginSearch(this);

        Smart.IN("Board");
        m_curSkillElt = Smart.CHILD<GuildSkillElt>("GuildSkillInfo");
        m_nextSkillElt = Smart.CHILD<GuildSkillElt>("NextGuildSkillInfo");
        m_txtNeedGuildPt = Smart.CHILD<Text>("NeedGuildPt");
        m_objLevelupAlarm = Smart.CHILD("BtnLevelup/Alarm").gameObject;
        Smart.OUT();
    }

    public void SetSkillInfo(JDict.JDictGuildSkillInfo infoSkill, byte lv)
    {
        m_infoSkill = infoSkill;
        m_byLv = lv;

        m_curSkillElt.SetGuildSkill(m_infoSkill, lv);
        // The second element previews the next level, so for lv 3 the panels show level 3 and
        // level 4 together.
        m_nextSkillElt.SetGuildSkill(m_infoSkill, (byte)(lv + 1));

        // The point cost is looked up by the current level, not the previewed one.
        int Pt = Info.Guild.GetSkillLvUpPoint(m_byLv);
        m_txtNeedGuildPt.text = STR.Get("UI1738", Pt.ToString());
        
        m_objLevelupAlarm.SetActive(Info.myGuild.CheckSkillLevelup(m_byLv, false));
    }

    // 확인
    public override void ExcuteCommand(string cmd)
    {
        switch (cmd)
        {
            // When the check fails, the method returns before base.ExcuteCommand, so the command
            // is neither sent nor passed on. The alarm in SetSkillInfo uses the same check with
            // its second argument false.
            case "skill_lv_up": if (!Info.myGuild.CheckSkillLevelup(m_byLv, true))
                    return;
                // Only the skill's index goes to the server; the level is not sent.
                FenviDex.JNetClient.Obj.GuildGongbangSkillLvUp_REQ(m_infoSkill.byIdx);
                break;
        }
        base.ExcuteCommand(cmd);
    }
}
