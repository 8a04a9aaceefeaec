namespace JClass
{
    /// <summary>
    /// Sign-in kind, kept in PlayerPrefs "LoginType" (0 = not chosen yet) and sent as a byte.
    /// </summary>
    public enum ELoginType
    {
        None = 0,
        eGuest,
        eGoogle,
        eFacebook,
        eIOS,
        Amazon,
    }
}
