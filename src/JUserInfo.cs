/// <summary>
/// A player as a user list shows him: Tooltip reads the nick of each Heltant defence entrant
/// through it.
/// </summary>
public class JUserInfo
{
	public string m_strNick = string.Empty;

	public static implicit operator JUserInfo(JClass.JHeltantDefEnterUserInfo info)
	{
		return (info == null) ? null : new JUserInfo { m_strNick = info.m_strNick };
	}
}
