namespace JClass
{
    /// <summary>
    /// The player's own guild, as Info.myGuild holds it; everything it does is JGuildInterface's.
    /// </summary>
    public class JGuildMyInfo : JGuildInterface
    {
    }
}
