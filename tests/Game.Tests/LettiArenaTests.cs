using UnityEngine.SceneManagement;
using Xunit;

// Job "Letti arena": the gate's Letti building -> LettiArena_List_REQ -> scene "LettiArena"
// (PageLettiArena: the enemy deck, plays, history); Start -> PopupSetPartyLettiArena -> confirm
// -> LettiArena_Start_REQ (a play is taken) -> the team battle.
[CleanLog]
public class LettiArenaTests
{
	[Fact]
	public void LettiArenaShowsTheDeckAndStartingTakesAPlay()
	{
		Lobby.Enter("Letti", "LettiArena", () => PageLettiArena.obj != null);
		try
		{
			string screen = GameSession.Screen();
			short plays = PageLettiArena.remainPlay;
			Assert.Contains("text PageLettiArena/Board/MyInfo/Remain = \"" + plays + "/" + Info.Statics.m_sLettiArenaDailyEnter + "\"", screen);
			// The deck of LettiArenaDeck row 1, the last one its boss.
			Assert.Equal(3, PageLettiArena.GetEnemyInfoList().Count);
			Assert.Equal(3, (short)PageLettiArena.GetEnemyInfoList()[2].m_sUnitID);
			Assert.True(PageLettiArena.IsBossIdx(2));

			GameSession.Click("PageLettiArena/Board/BtnStart");
			Assert.True(GameSession.RunUntil(() => PageSetPartyLettiArena.obj != null, 5f));
			GameSession.Click("PopupSetPartyLettiArena/Board/Inven/Scroll/Content/Elt000");
			GameSession.Click("PopupSetPartyLettiArena/Board/BtnStart");
			GameSession.Click("MsgBox/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => SceneManager.GetActiveScene().name == "BattleTeam", 30f), GameSession.Screen());
			Assert.Equal(plays - 1, PageLettiArena.remainPlay);
		}
		finally
		{
			if (SceneManager.GetActiveScene().name == "LettiArena")
				Lobby.Back();
		}
	}
}
