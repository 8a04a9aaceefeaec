using UnityEngine;

/// <summary>
/// Skill button of the guild war page.
/// </summary>
public class GuildWarSkillButton : MonoBehaviour
{
    /// <summary>
    /// Guild war skills, valued by their guild war buff index. Point and range skills index the
    /// cooldown slots by value - 1, so they start at 1 and run on; the job skills Haste (11) and
    /// Recovery (21) come last, and their slot is their position in this list.
    /// </summary>
    public enum Type
    {
        Detect = 1,
        Meteo = 2,
        KnockBack = 3,
        Ping = 4,
        Haste = 11,
        Recovery = 21,
    }
}
