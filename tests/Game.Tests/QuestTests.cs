using Server;
using Xunit;

// Job "quests and achievements": a quest goal done on the server (a gold purchase for cubic) comes back
// in the reply's header -> QuestAlarm; the gate's Quests -> PopupQuestList (QuestList_REQ) -> Receive
// (QuestReward_REQ); the achievements tab (AchieveList_REQ, AchieveReward_REQ).
[CleanLog]
public class QuestTests
{
	const string LIST = "PopupQuestList/Board/List/ScrollGroup/ScrollRect/";

	[Fact]
	public void GoldBoughtCompletesTheDailyQuestWhoseRewardIsThenReceived()
	{
		GameSession.EnsureAtGate();
		lock (Accounts.Sync)
			Popups.ServerAccount.Quests = null;	// a new day's quests
		Popups.AtLeastCubic(10);

		Popups.Open("TopBar/Money/Gold", () => PageBuyGold.obj != null);
		try
		{
			GameSession.Click("PopupBuyGold/Board/GoldInfo/BtnBuy");
			// Quest 3 (daily, one gold purchase) is finished in the purchase's reply header.
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("text QuestAlarm/Frame/Desc = \"QUEST_NAME_3\""), 10f));
		}
		finally
		{
			Popups.CloseAll();
		}

		Popups.Open("PageGate/Menu/Quest", () => GameSession.Screen().Contains("text " + LIST + "Elt0/Title = \"QUEST_NAME_3\""));
		try
		{
			// The finished quest sorts first with its reward button on; the unfinished one shows its count.
			Assert.True(GameSession.RunUntil(() => GameSession.Buttons().Contains(LIST + "Elt0/BtnReward"), 5f), GameSession.Screen());
			Assert.Contains("text " + LIST + "Elt1/Gauge/ProgCnt = \"0/1\"", GameSession.Screen());
			int gold = Info.jAccountInfo.m_nGold;
			GameSession.Click(LIST + "Elt0/BtnReward");
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj != null, 10f));
			Assert.Equal(gold + 500, Info.jAccountInfo.m_nGold);
			GameSession.Click("PopupMultipleReward/Board/BtnClose");
			// Rewarded, it leaves the list.
			Assert.True(GameSession.RunUntil(() => !GameSession.Screen().Contains("QUEST_NAME_3"), 5f));
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	[Fact]
	public void ReachedAchievementIsReceivedOnceAndItsTypeIsThenDone()
	{
		GameSession.EnsureAtGate();
		lock (Accounts.Sync)
		{
			Account a = Popups.ServerAccount;
			a.AchieveRewarded.Clear();
			a.AchieveCounts[1] = 100;	// achievement 1 (type 1) needs 100
		}
		Popups.Open("PageGate/Menu/Quest", () => PageQuestList.obj != null);
		try
		{
			GameSession.Click("PopupQuestList/Board/Tabs/Achieve");
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("text " + LIST + "Elt0/Title = \"ACHIEVE_NAME_1\""), 10f));
			Assert.Contains("text " + LIST + "Elt0/Gauge/ProgCnt", GameSession.Screen());
			int cubic = Info.jAccountInfo.m_nCubic;
			GameSession.Click(LIST + "Elt0/BtnReward");
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj != null, 10f));
			Assert.Equal(cubic + 10, Info.jAccountInfo.m_nCubic);
			lock (Accounts.Sync)
				Assert.True(Popups.ServerAccount.Data.m_dictAchieveTypeCom[1]);
			GameSession.Click("PopupMultipleReward/Board/BtnClose");
			// The list is asked again: the finished type is hidden.
			Assert.True(GameSession.RunUntil(() => !GameSession.Screen().Contains("ACHIEVE_NAME_1"), 5f));
		}
		finally
		{
			Popups.CloseAll();
		}
	}
}
