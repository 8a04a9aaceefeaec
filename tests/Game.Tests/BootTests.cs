using UnityEngine.SceneManagement;
using Xunit;

// Job "boot and data loading; login and server select": Introduce -> Launcher (packs) -> Home
// (terms, guest login, server list, tables) -> Start -> nickname -> ContentsGate.
public class BootTests
{
	[Fact]
	public void BootLogsInAsGuestWithANicknameAndOpensTheGate()
	{
		GameSession.EnsureAtGate();

		Assert.Equal("ContentsGate", SceneManager.GetActiveScene().name);
		Assert.NotNull(PageGate.obj);
		Assert.Equal(JClass.ELoginType.eGuest, Info.eLoginType);
		Assert.Equal(GameSession.Nick, Info.jAccountInfo.m_strNick);
		Assert.True(JDictSys.DictMgrUnity.single.IsCompleteLoad());
		Assert.Equal(1f, EffectSys.EffManager.single.progress);

		string screen = GameSession.Screen();
		Assert.Contains("page PageGate (PageGate)", screen);
		Assert.Contains("text TopBar/Money/Gold/Text = \"" + Info.jAccountInfo.m_nGold + "\"", screen);
		Assert.Contains("text Lobby/Labels/Adventure/Name", screen);
	}
}
