using UnityEngine;

/// <summary>
/// Skill button of the guild war page ("Skills/&lt;Type&gt;" of PagePlayGuildWar): shown to the
/// job its guild war buff belongs to (GuildWarBuff GWarJob); a tap casts the skill on the selected
/// tile (the commander's choice, the own tile for the others) once its cooldown is over.
/// </summary>
public class GuildWarSkillButton : MonoBehaviour
{
    /// <summary>
    /// Guild war skills, valued by their guild war buff index (buff 1 is Ping, JGuildWarManager.
    /// GetSkillCoolTimeMax). Point and range skills index the cooldown slots by value - 1, so they
    /// start at 1 and run on; the job skills Haste (11) and Recovery (21) come last, and their slot
    /// is their position in this list.
    /// </summary>
    public enum Type
    {
        Ping = 1,
        Detect = 2,
        Meteo = 3,
        KnockBack = 4,
        Haste = 11,
        Recovery = 21,
    }

    public Type type;

    public void Refresh()
    {
        JDict.JDictGuildWarBuffInfo buff = Info.Guild.GetGuildWarBuff((byte)type);
        gameObject.SetActive(buff != null && Info.GuildWarManager.ownUser != null && buff.m_byGWarJob == Info.GuildWarManager.ownUser.m_byJob);
    }

    public void OnClick()
    {
        JGuildWarManager manager = Info.GuildWarManager;
        int slot = System.Array.IndexOf(System.Enum.GetValues(typeof(Type)), type);
        if (manager.selectTile == null || Time.realtimeSinceStartup - manager.cool_start[slot] < manager.GetSkillCoolTime((byte)type))
            return;

        FenviDex.JGuildClient.Obj.GWarBattleSkillCast_REQ((byte)type, manager.selectTile.m_byPosX, manager.selectTile.m_byPosY);
    }
}
