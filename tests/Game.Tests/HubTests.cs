/*
 * Drives the client through the top bar's account and options popups and through the arena,
 * checking each change in the client's account data and, under the Accounts.Sync lock, in the
 * server account behind Popups.ServerAccount. Each test closes its popups or leaves its scene in
 * finally, so the next one starts from the same place. The day test seeds the server's counts,
 * reads the arena's remaining plays, then dates the counts one day back and enters again.
 */
using System.Linq;
using JClass;
using Server;
using Xunit;

// Job "hub and account options": the top bar's Account -> PopupAccountInfo (an account skill's level
// up, Change -> PopupAllMyUnit -> a unit becomes the leader); Options -> PopupSystemOption (who sees
// my units, music; linking the guest account, which the sign-in stand-in refuses); the stand-in's
// day turn brings back the day's plays (the arena's), the same day does not.
[CleanLog]
public class HubTests
{
	/// <summary>
	/// Path of the first account skill row; a button is reached by appending its child name, as in
	/// Skill0 + "BtnLvUp".
	/// </summary>
	const string Skill0 = "PopupAccountInfo/Board/AccountSkill/SkillPos/AccountSkillElt0/";

	[Fact]
	public void AccountPageLevelsASkillForGoldAndChangesTheLeaderUnit()
	{
		Popups.Open("TopBar/Menu/Account", () => PageAccountInfo.obj != null);
		try
		{
			string screen = GameSession.Screen();
			Assert.Contains("PopupAccountInfo/Board/Info/ID/Value = \"" + GameSession.Nick + "\"", screen);
			Assert.Contains("PopupAccountInfo/Board/Info/Lv/Value = \"" + Info.accountLv + "\"", screen);

			short skill = PageAccountInfo.obj.GetComponentsInChildren<AccountSkillElt>()[0].GetSkillID();
			byte lv = Info.jAccountInfo.GetAccountSkillLevel(skill);
			// A level up is tried only while the skill is below the account level; at that cap the
			// gold check is skipped and only the leader change runs.
			if (lv < Info.accountLv)
			{
				int gold = Info.jAccountInfo.m_nGold;
				// The cost is taken for the next level (lv + 1) before the click, so the gold
				// after the reply must be down by exactly this amount.
				int cost = Info.Account.GetAccountSkillLvUpGold((byte)(lv + 1), 0);
				GameSession.Click(Skill0 + "BtnLvUp");
				// The screen text becomes the failure message if the new level never arrives.
				Assert.True(GameSession.RunUntil(() => Info.jAccountInfo.GetAccountSkillLevel(skill) == lv + 1, 10f), GameSession.Screen());
				Assert.Equal(gold - cost, Info.jAccountInfo.m_nGold);
				lock (Accounts.Sync)
					Assert.Equal(lv + 1, Popups.ServerAccount.Data.GetAccountSkillLevel(skill));
			}

			GameSession.Click("PopupAccountInfo/Board/BtnLeader");
			Assert.True(GameSession.RunUntil(() => PageAllMyUnit.obj != null, 5f));
			// Another unit than the leader.
			short leader = Info.jAccountInfo.m_sUnitID;
			// First throws if no slot has a positive id other than the current leader's.
			DynamicSlot pick = PageAllMyUnit.obj.GetComponentsInChildren<DynamicSlot>().First(s => s.slotID > 0 && s.slotID != leader);
			short other = (short)pick.slotID;
			GameSession.Click("PopupAllMyUnit/Board/Scroll/Content/" + pick.name);
			Assert.True(GameSession.RunUntil(() => PageAllMyUnit.obj == null, 10f), GameSession.Screen());
			Assert.Equal(other, Info.jAccountInfo.m_sUnitID);
			lock (Accounts.Sync)
				Assert.Equal(Info.jAccountInfo.m_sUnitID, Popups.ServerAccount.Data.m_sUnitID);
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	[Fact]
	public void OptionsSetWhoSeesMyUnitsAndTheGuestLinkIsRefused()
	{
		Popups.Open("TopBar/Menu/Option", () => PageSystemOption.obj != null);
		try
		{
			const string row = "PopupSystemOption/Board/GameOption/";
			GameSession.Click(row + "PublicInfo/Opt2");
			// Opt2 sets eClosed and Opt0 sets eAllOpen; each is awaited because the value comes
			// back from the server.
			Assert.True(GameSession.RunUntil(() => Info.jAccountInfo.m_byUnitInfoOpenState == (byte)EUnitInfoOpenState.eClosed, 10f));
			lock (Accounts.Sync)
				Assert.Equal((byte)EUnitInfoOpenState.eClosed, Popups.ServerAccount.Data.m_byUnitInfoOpenState);
			GameSession.Click(row + "PublicInfo/Opt0");
			Assert.True(GameSession.RunUntil(() => Info.jAccountInfo.m_byUnitInfoOpenState == (byte)EUnitInfoOpenState.eAllOpen, 10f));

			GameSession.Click(row + "Music/Opt0");
			// Read with no wait, so the click itself must set the option.
			Assert.Equal(0, Info.optionInfo.Get(JOptionInfo.EOptionType.Music));
			GameSession.Click(row + "Music/Opt1");
			Assert.Equal(1, Info.optionInfo.Get(JOptionInfo.EOptionType.Music));

			// Linking the guest account asks first, then the sign-in stand-in answers "not logged in".
			GameSession.Click("PopupSystemOption/Board/Tabs/Tab2");
			GameSession.Click("PopupSystemOption/Board/ForCustomer/GuestLink/BtnGoogle");
			GameSession.Click("MsgBox/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("MsgBox/Board/Inner/Text = \"" + STR.Get("UI0917") + "\""), 10f), GameSession.Screen());
			GameSession.Click("MsgBox/Board/BtnYes");
			// After the refusal the login stays guest and the waiting overlay is off again.
			Assert.Equal(ELoginType.eGuest, Info.eLoginType);
			Assert.False(PageSystemOption.obj.waiting.activeSelf);
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	[Fact]
	public void ADayTurnBringsBackTheDailyPlaysAndNotBefore()
	{
		GameSession.EnsureAtGate();
		string remain = "text PageArena/Board/EnemyInfo/Remain/RamainCntVal = \"";
		// The full daily count, shown after the slash; with ArenaPlays at 0 the screen first reads
		// "0 / " plus this value.
		int day = Info.Statics.m_sArenaPlay;
		lock (Accounts.Sync)
		{
			Popups.ServerAccount.ArenaPlays = 0;
			// A bought count of 1 lets the day turn be seen resetting it to 0.
			Popups.ServerAccount.Data.m_byBuyArenaPlayCnt = 1;
		}
		Lobby.Enter("TopWar", "Arena", () => PageArena.obj != null);
		try
		{
			Assert.Contains(remain + "0 / " + day + "\"", GameSession.Screen());
		}
		finally
		{
			Lobby.Back();
		}

		// The account's counts belong to the day before: his next request starts a new day.
		lock (Accounts.Sync)
			Popups.ServerAccount.CountDay = Ranking.DayStart.AddMinutes(-Ranking.DayMinutes);
		Lobby.Enter("TopWar", "Arena", () => PageArena.obj != null);
		try
		{
			Assert.Contains(remain + day + " / " + day + "\"", GameSession.Screen());
			lock (Accounts.Sync)
				Assert.Equal(0, Popups.ServerAccount.Data.m_byBuyArenaPlayCnt);
		}
		finally
		{
			Lobby.Back();
		}
	}
}
