using Xunit;

// Job "ranking": the gate's Ranking -> PopupRanking: its category -> RankingList_REQ -> the ranked
// players; the daily rewards popup.
[CleanLog]
public class RankingTests
{
	[Fact]
	public void RankingCenterListsThePlayerAndTheDailyRewards()
	{
		const string ROW = "PopupRanking/Board/Ranking/ScrollGroup/List/RankingListElt(Clone)";
		Popups.Open("PageGate/Menu/Ranking", () => GameSession.Screen().Contains("/Name = \"" + Info.jAccountInfo.m_strNick + "\""));
		try
		{
			string screen = GameSession.Screen();
			Assert.Contains("text PopupRanking/Board/Ranking/Title = \"RANKING_NAME_1\"", screen);
			// The player's row (other players of the process may rank above): its nick and its exp as the score.
			string row = null;
			foreach (string line in screen.Split('\n'))
				if (line.Trim().StartsWith("text " + ROW) && line.EndsWith("/Name = \"" + Info.jAccountInfo.m_strNick + "\""))
					row = line.Trim().Substring(5, line.Trim().IndexOf("/Name =") - 5);
			Assert.NotNull(row);
			Assert.Contains("text " + row + "/RankingPoint = \"UI0111: " + Info.jAccountInfo.m_nExp + "\"", screen);
			GameSession.Click("PopupRanking/Board/BtnReward");
			Assert.Contains("text PopupRankingReward/Board/Elt0/Gold = \"10\"", GameSession.Screen());
		}
		finally
		{
			Popups.CloseAll();
		}
	}
}
