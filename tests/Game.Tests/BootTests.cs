using System;
using Server;
using UnityEngine.SceneManagement;
using Xunit;

// Job "boot and data loading; login and server select": Introduce -> Launcher (packs) -> Home
// (terms, guest login, server list, tables) -> Start -> nickname -> ContentsGate. A later login of
// the account (Options -> Log out) skips the nickname page; an empty nickname is refused there.
[CleanLog]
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

	/// <summary>Options -> Log out -> Yes (the sign-in choice is forgotten, the app restarts), then the boot's prompts are answered until stop holds (or the gate is up); true if the nickname page showed meanwhile.</summary>
	internal static bool LogOutAndLogIn(Func<bool> stop)
	{
		Popups.Open("TopBar/Menu/Option", () => PageSystemOption.obj != null);
		GameSession.Click("PopupSystemOption/Board/Tabs/Tab2");
		GameSession.Click("PopupSystemOption/Board/ForCustomer/BtnLogout");
		GameSession.Click("MsgBox/Board/BtnYes");
		Assert.NotEqual("ContentsGate", SceneManager.GetActiveScene().name);
		bool nickPage = false;
		Assert.True(GameSession.RunUntil(() =>
		{
			nickPage |= PageInputNick.obj != null;
			if (stop() || GameSession.AtGate)
				return true;
			GameSession.AnswerPrompt();
			return false;
		}, 180f), GameSession.Screen());
		return nickPage;
	}

	// The game server starts again between the two (its accounts read back from its file).
	[Fact]
	public void ASecondLoginOfTheAccountGoesToTheGateWithoutTheNicknamePage()
	{
		GameSession.EnsureAtGate();
		int uid = Info.jAccountInfo.m_nAccountUID;
		lock (Accounts.Sync)
		{
			Accounts.Save();
			Accounts.Load();
		}

		Assert.False(LogOutAndLogIn(() => false));
		Assert.Equal(uid, Info.jAccountInfo.m_nAccountUID);
		Assert.Equal(GameSession.Nick, Info.jAccountInfo.m_strNick);
	}

	// The page announces 4 to 8 characters (half the NickNameLimit to it): an empty name is refused
	// by the page, a shorter one by the server with the wrong-length message (two characters or
	// fewer get their own text).
	[Fact]
	public void AnEmptyOrWrongLengthNicknameIsRefusedAndThePageStays()
	{
		GameSession.EnsureAtGate();
		// An account whose nickname was never made (e.g. the first login was left at the nickname page).
		lock (Accounts.Sync)
			Popups.ServerAccount.Data.m_strNick = string.Empty;

		Assert.True(LogOutAndLogIn(() => PageInputNick.obj != null));
		GameSession.Wait(0.3f);
		GameSession.Click("PopupInputNick/Board/BtnOK");
		Assert.NotNull(PageInputNick.obj);
		Assert.Contains(STR.Get("UI0833"), GameSession.Screen());
		GameSession.Type("PopupInputNick/Board/Input", "Zq");
		GameSession.Click("PopupInputNick/Board/BtnOK");
		Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains(STR.Get("UI1040")), 3f), GameSession.Screen());
		GameSession.Type("PopupInputNick/Board/Input", "Abc");
		GameSession.Click("PopupInputNick/Board/BtnOK");
		Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains(STR.Get("eFRET_FRIEND_SEARCH_WRONG_NICK_LEN", "4", "8")), 3f), GameSession.Screen());
		Assert.NotNull(PageInputNick.obj);
		lock (Accounts.Sync)
			Assert.Equal(string.Empty, Popups.ServerAccount.Data.m_strNick);

		// The harness types the nickname; the login goes on to the gate.
		Assert.True(GameSession.RunUntil(() => { GameSession.AnswerPrompt(); return GameSession.AtGate; }, 60f), GameSession.Screen());
		Assert.Equal(GameSession.Nick, Info.jAccountInfo.m_strNick);
	}
}
