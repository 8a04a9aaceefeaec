using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job "Letti arena": the gate's Letti building -> LettiArena_List_REQ -> scene "LettiArena"
// (PageLettiArena: the enemy deck, plays, history); Start -> PopupSetPartyLettiArena (five units at
// least: one on each of the field's start points) -> confirm -> LettiArena_Start_REQ (a play is
// taken) -> the team battle (scene "BattleTeam", the deck's sixth unit, its boss, tags in) ->
// LettiArena_Finish_REQ (each side's HP) -> the title with its score -> back to the arena.
[CleanLog]
public class LettiArenaTests
{
	[Fact]
	public void LettiArenaIsFoughtWithFiveUnitsToItsScoreAndHistory()
	{
		GiveUnits(5);
		Lobby.Enter("Letti", "LettiArena", () => PageLettiArena.obj != null);
		try
		{
			string screen = GameSession.Screen();
			short plays = PageLettiArena.remainPlay;
			Assert.Contains("text PageLettiArena/Board/MyInfo/Remain = \"" + plays + "/" + Info.Statics.m_sLettiArenaDailyEnter + "\"", screen);
			// The deck of LettiArenaDeck row 1, the last one its boss.
			Assert.Equal(6, PageLettiArena.GetEnemyInfoList().Count);
			Assert.Equal(3, (short)PageLettiArena.GetEnemyInfoList()[5].m_sUnitID);
			Assert.True(PageLettiArena.IsBossIdx(5));
			int history = Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID).LettiHistory.Count;

			GameSession.Click("PageLettiArena/Board/BtnStart");
			Assert.True(GameSession.RunUntil(() => PageSetPartyLettiArena.obj != null, 5f));
			SetParty(1);
			// One unit short of the start points: refused, no play taken.
			GameSession.Click("PopupSetPartyLettiArena/Board/BtnStart");
			Adventure.Expect(() => GameSession.Buttons().Contains("MsgBox/Board/BtnYes"), "the refusal");
			GameSession.Click("MsgBox/Board/BtnYes");
			Assert.Equal(plays, PageLettiArena.remainPlay);

			SetParty(5);
			GameSession.Click("PopupSetPartyLettiArena/Board/BtnStart");
			GameSession.Click("MsgBox/Board/BtnYes");
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "BattleTeam" && World.single != null && World.single.heroes != null && PageLoading.obj == null, "the battle");
			Assert.Equal(plays - 1, PageLettiArena.remainPlay);
			// A portrait for each side's five fighters, from the first frame.
			GameSession.Wait(1f);
			for (int i = 0; i < 5; i++)
			{
				Assert.True(PagePlayTeam.obj.trFriendly.Find("Unit" + i).gameObject.activeSelf);
				Assert.True(PagePlayTeam.obj.trEnemy.Find("Unit" + i).gameObject.activeSelf);
			}

			Adventure.Expect(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), "the battle's title", 900f);
			Server.Account a = Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID);
			Assert.Equal(history + 1, a.LettiHistory.Count);
			Assert.True(a.LettiHistory[0].m_jScoreInfo.m_nTotalScore > 0);
			Assert.Equal(a.LettiTop.m_nTotalScore, PageLettiArena.jTopScore.m_nTotalScore);

			// The score button opens the parts of the score; back, then the title goes to the arena.
			GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand1");
			Adventure.Expect(() => PageScoreResult.obj != null, "PopupScoreResult");
			Assert.Contains("text PopupScoreResult/Board/Total/Cur", GameSession.Screen());
			GameSession.Click("PopupScoreResult/Board/BtnClose");
			Adventure.Expect(() => PageScoreResult.obj == null, "the title again");
			GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "LettiArena" && PageLettiArena.obj != null, "the arena again");
		}
		finally
		{
			Adventure.BackToGate();
			if (SceneManager.GetActiveScene().name == "LettiArena")
				Lobby.Back();
		}
	}

	/// <summary>Taps the line-up's units in or out until it holds count.</summary>
	static void SetParty(int count)
	{
		SetPartyInven inven = PageSetPartyLettiArena.obj.uiInven;
		for (int i = inven.listInvenSlot.Count - 1; i >= 0 && Info.partyList.GetPartyCount() > count; i--)
			if (Info.partyList.IsExist(inven.listInvenSlot[i].slotUID))
				GameSession.Click("PopupSetPartyLettiArena/Board/Inven/Scroll/Content/" + inven.listInvenSlot[i].name);
		for (int i = 0; i < inven.listInvenSlot.Count && Info.partyList.GetPartyCount() < count; i++)
			if (!Info.partyList.IsExist(inven.listInvenSlot[i].slotUID))
				GameSession.Click("PopupSetPartyLettiArena/Board/Inven/Scroll/Content/" + inven.listInvenSlot[i].name);
		Assert.Equal(count, Info.partyList.GetPartyCount());
	}

	/// <summary>
	/// The account gets the units a player wins from chapter 1's star rewards (units 5 and 4) until
	/// it holds count, then logs in again (the units come with the account's data).
	/// </summary>
	public static void GiveUnits(int count)
	{
		GameSession.EnsureAtGate();
		lock (Server.Accounts.Sync)
		{
			Server.Account a = Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID);
			if (a.Data.m_dictUnit.Count >= count)
				return;
			foreach (short id in new short[] { 5, 4 })
				Server.Rewards.Give(a, 1, id, 1, new JClass.JDropInfo(), null);
			Assert.True(a.Data.m_dictUnit.Count >= count);
		}
		Engine.Reset();
		GameSession.EnsureAtGate();
	}
}
