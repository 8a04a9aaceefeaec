/// <summary>
/// Rebuilds the shared guild war board from local test map data through TestInit.
/// </summary>
public class JGuildWarManagerLocalServer
{
	public void UpdateMap()
	{
		Info.GuildWarManager.TestInit();
	}
}
