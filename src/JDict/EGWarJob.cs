namespace JDict
{
    /// <summary>
    /// Guild war job shown on the status board.
    /// </summary>
    public enum EGWarJob
    {
        eSoldier = 0,
        eScout,
        eCommander,
    }
}
