using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job "gathering and mine": the gate's mine -> MineGatherStateGet_REQ -> scene "DwarvenMine"
// (PageDwarvenMine: one GatherTeamElt per mine, candles) -> the card's party button ->
// PopupGatherType -> PopupSetParty -> MineGatherChangeUnit_REQ (the team gathers) -> later the
// card's gather button -> MineGatherHarvest_REQ -> PopupMultipleReward. Robbing: BtnAttack ->
// PopupGatherRobInfo -> MineRobSearch_REQ -> ButtonRob -> PopupSetParty -> MineRobStart_REQ -> a
// MineRob battle in "BattleTeam" (field FieldMineRob) -> MineRobFinish_REQ -> PopupBattleTitle ->
// back in the mine. BtnHistory -> PopupGatherRobHistory (MineRobHistoryGet_REQ), its candle
// button -> MineRobCandleGet_REQ. BtnAutoAttack -> PopupGatherAuto -> PopupResearchMineAuto: the
// searches and attacks by themselves.
[CleanLog]
public class MineTests
{
	const string Card = "PageDwarvenMine/Board/Inner/ScrollRect/Contents/Elt1/";

	[Fact]
	public void GatheredGoldIsHarvestedAfterItsTimeAndARobberyIsFought()
	{
		Lobby.Enter("Mine", "DwarvenMine", () => PageDwarvenMine.obj != null);
		try
		{
			Server.Mine.Team team = EnsureTeam();
			// The team has gathered nothing yet: the card offers its party, not a harvest.
			string screen = GameSession.Screen();
			Assert.Contains("button " + Card + "ButtonParty", screen);
			Assert.DoesNotContain(Card + "ButtonGather", screen);
			Assert.Contains("text " + Card + "BattleScore = \"UI0111 " + team.Info.m_nTotalBattleScore + "\"", screen);

			// An hour later (two 30-minute ticks of score x 1.5 gold) the player comes back.
			int points;
			lock (Server.Accounts.Sync)
			{
				team.Start = DateTime.Now.AddHours(-1).AddSeconds(-5);
				points = Server.Mine.Points(team, DateTime.Now);
			}
			Assert.Equal((int)(team.Info.m_nTotalBattleScore * 2 * 1.5f), points);
			Lobby.Back();
			Lobby.Enter("Mine", "DwarvenMine", () => PageDwarvenMine.obj != null);
			int gold = Info.jAccountInfo.m_nGold, cubic = Info.jAccountInfo.m_nCubic;
			GameSession.Click(Card + "ButtonGather");
			Adventure.Expect(() => PageMsgBox.obj != null, "the harvest box");
			GameSession.Click("MsgBox/Board/BtnYes");
			Adventure.Expect(() => PageMultipleReward.obj != null, "the harvest's reward");
			GameSession.Wait(1f);
			Assert.Equal(gold + points, Info.jAccountInfo.m_nGold);
			Assert.Equal(cubic + 1, Info.jAccountInfo.m_nCubic);	// xls.MineGatherRewardCubic: 1 hour -> 1
			Assert.Contains("text PopupMultipleReward/Board/ItemList/Reward_0/Amount = \"" + points + "\"", GameSession.Screen());
			GameSession.Click("PopupMultipleReward/Board/BtnClose");
			Adventure.Expect(() => PageMgr.onlyRootPage, "the mine");
			Assert.Contains("button " + Card + "ButtonParty", GameSession.Screen());

			// A robbery: the search costs the level's gold and finds a team; two candles go.
			short candles = Info.jAccountInfo.m_sCandleCnt;
			gold = Info.jAccountInfo.m_nGold;
			GameSession.Click("PageDwarvenMine/Board/BtnAttack");
			Adventure.Expect(() => PageGatherRobInfo.obj != null, "PopupGatherRobInfo");
			GameSession.Click("PopupGatherRobInfo/Board/BtnRobSearch");
			const string target = "PopupGatherRobInfo/Board/GatherInfo/GatherTeamElt/";
			Adventure.Expect(() => GameSession.Buttons().Contains(target + "ButtonRob"), "the search's result");
			Assert.Equal(gold - Info.Mine.GetSearchCost((byte)Info.accountLv), Info.jAccountInfo.m_nGold);
			Assert.Contains("text " + target + "RobInfo/RobName", GameSession.Screen());
			GameSession.Click(target + "ButtonRob");
			Adventure.Expect(() => PageSetParty.obj != null, "PopupSetParty");
			// The gathering unit cannot rob: its slot takes no taps, the others' do.
			HashSet<string> buttons = GameSession.Buttons();
			foreach (DynamicSlot slot in PageSetParty.obj.uiInven.listInvenSlot)
			{
				string path = "PopupSetParty/Board/Inven/Scroll/Content/" + slot.name;
				Assert.Equal(!team.Info.m_listUnitUID.Contains(slot.slotUID), buttons.Contains(path));
				if (buttons.Contains(path) && !Info.partyList.IsExist(slot.slotUID) && Info.partyList.GetPartyCount() < 3)
					GameSession.Click(path);
			}
			GameSession.Click("PopupSetParty/Board/BtnStart");
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "BattleTeam" && World.single != null && World.single.m_eWorldType == World.Type.MineRob
				&& PageLoading.obj == null, "the robbery's battle");
			Assert.Equal(candles - 2, Info.jAccountInfo.m_sCandleCnt);
			Adventure.Expect(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), "the robbery's result", 150f);
			GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "DwarvenMine" && PageDwarvenMine.obj != null && PageLoading.obj == null, "the mine again");
		}
		finally
		{
			BackToGate();
		}
	}

	[Fact]
	public void ALevelFiveSearchCostsItsRowsGoldAndIsRefusedWithoutIt()
	{
		GameSession.EnsureAtGate();
		int exp = Info.jAccountInfo.m_nExp, gold = Info.jAccountInfo.m_nGold;
		lock (Server.Accounts.Sync)
		{
			Popups.ServerAccount.Data.m_nExp = Info.jAccountInfo.m_nExp = Info.Account.GetAccountMaxExp(4);
			Popups.ServerAccount.Data.m_nGold = Info.jAccountInfo.m_nGold = 99;	// MineRobSearchCost: 100 at each level
		}
		Lobby.Enter("Mine", "DwarvenMine", () => PageDwarvenMine.obj != null);
		try
		{
			GameSession.Click("PageDwarvenMine/Board/BtnAttack");
			Adventure.Expect(() => PageGatherRobInfo.obj != null, "PopupGatherRobInfo");
			Assert.Contains("text PopupGatherRobInfo/Board/Static/Text = \"100\"", GameSession.Screen());
			GameSession.Click("PopupGatherRobInfo/Board/BtnRobSearch");
			Assert.Contains("SystemMessage/Frame/Text = \"eFRET_MONEY_NOT_ENOUGH\"", GameSession.Screen());
			lock (Server.Accounts.Sync)
				Popups.ServerAccount.Data.m_nGold = Info.jAccountInfo.m_nGold = 150;
			GameSession.Click("PopupGatherRobInfo/Board/BtnRobSearch");
			Adventure.Expect(() => GameSession.Buttons().Contains("PopupGatherRobInfo/Board/GatherInfo/GatherTeamElt/ButtonRob"), "the search's result");
			Assert.Equal(50, Info.jAccountInfo.m_nGold);
		}
		finally
		{
			lock (Server.Accounts.Sync)
			{
				Popups.ServerAccount.Data.m_nExp = Info.jAccountInfo.m_nExp = exp;
				Popups.ServerAccount.Data.m_nGold = Info.jAccountInfo.m_nGold = gold;
			}
			BackToGate();
		}
	}

	/// <summary>
	/// Another player robs the player's mine and loses: the player's history shows the defended
	/// robbery with its candle, which comes back once.
	/// </summary>
	[Fact]
	public void ADefendedRobberyGivesItsCandleBackOnce()
	{
		Lobby.Enter("Mine", "DwarvenMine", () => PageDwarvenMine.obj != null);
		try
		{
			Server.Mine.Team team = EnsureTeam();
			lock (Server.Accounts.Sync)
			{
				team.Start = DateTime.Now.AddHours(-2);
				// Another player: finds the player's team (the most points), attacks, loses.
				Server.Account robber = Server.Accounts.Login("robber@mine", 0);
				robber.Data.m_strNick = "Robber01";
				Assert.Equal(0, Request(robber, JEvtSys.EEventID.eMineRobSearch_REQ, new JEvtSys.JEventBuff()));
				Assert.Same(team, robber.MineRobTarget);
				Assert.Equal(0, Request(robber, JEvtSys.EEventID.eMineRobStart_REQ, new JEvtSys.JEventBuff()));
				Assert.Equal(0, Request(robber, JEvtSys.EEventID.eMineRobFinish_REQ, new JEvtSys.JEventBuff().Put(false).Put(new List<byte>())));
			}
			// The mine's state (the card's return trip) tells of the candle waiting.
			Lobby.Back();
			Lobby.Enter("Mine", "DwarvenMine", () => PageDwarvenMine.obj != null);
			Assert.True(PageDwarvenMine.bGetHistoryReward);

			short candles = Info.jAccountInfo.m_sCandleCnt;
			GameSession.Click("PageDwarvenMine/Board/BtnHistory");
			Adventure.Expect(() => PageGatherRobHistory.obj != null && !PageGatherRobHistory.obj.objWaiting.activeSelf, "the robbery history");
			const string row = "PopupGatherRobHistory/Board/RobHistoryList/ScrollGroup/ScrollRect/GatherRobHistoryElt0/";
			string screen = GameSession.Screen();
			Assert.Contains("text " + row + "Nick = \"Robber01\"", screen);
			Assert.Contains("button " + row + "BtnCandle", screen);
			GameSession.Click(row + "BtnCandle");
			Adventure.Expect(() => !GameSession.Screen().Contains(row + "BtnCandle"), "the candle");
			Assert.Equal(Math.Min(candles + 1, Info.MAX_CANDLE_COUNT), Info.jAccountInfo.m_sCandleCnt);

			// Taken once: the server refuses a second claim.
			lock (Server.Accounts.Sync)
			{
				Server.Account me = Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID);
				long uid = me.MineHistory.Find(h => h.m_strNick == "Robber01").m_nUID;
				Assert.NotEqual(0, Request(me, JEvtSys.EEventID.eMineRobCandleGet_REQ, new JEvtSys.JEventBuff().Put(uid)));
			}
		}
		finally
		{
			BackToGate();
		}
	}

	/// <summary>
	/// An auto robbery (BtnAutoAttack -> PopupGatherAuto: its party, an order of exp potions ->
	/// PopupResearchMineAuto) searches until a target fits the order and attacks it; after the
	/// fight it comes back to search again, until the player cancels it or the candles are out; then
	/// it offers what it robbed.
	/// </summary>
	[Fact]
	public void AnAutoRobberyAttacksATargetItsOrderFitsThenStopsAndOffersWhatItTook()
	{
		Lobby.Enter("Mine", "DwarvenMine", () => PageDwarvenMine.obj != null);
		try
		{
			EnsureTeam();
			lock (Server.Accounts.Sync)
			{
				// Another player's team has gathered exp potions for half a day.
				Server.Account other = Server.Accounts.Login("miner@mine", 0);
				other.Data.m_strNick = "Miner01";
				if (other.MineTeams.Count == 0)
					Assert.Equal(0, Request(other, JEvtSys.EEventID.eMineGatherChangeUnit_REQ, new JEvtSys.JEventBuff().Put(-1L).Put((byte)1).Put(new List<long>(other.Data.m_dictUnit.Keys))));
				foreach (Server.Mine.Team t in other.MineTeams.Values)
					t.Start = DateTime.Now.AddHours(-12);
			}
			short candles = Info.jAccountInfo.m_sCandleCnt;
			GameSession.Click("PageDwarvenMine/Board/BtnAutoAttack");
			Adventure.Expect(() => PageGatherAuto.obj != null, "PopupGatherAuto");
			GameSession.Click("PopupGatherAuto/Board/UnitInfo/BtnSetUnit");
			Adventure.Expect(() => PageSetParty.obj != null, "PopupSetParty");
			foreach (string b in GameSession.Buttons())
				if (b.StartsWith("PopupSetParty/Board/Inven/Scroll/Content/Elt") && Info.partyList.GetPartyCount() < 2)
					GameSession.Click(b);
			GameSession.Click("PopupSetParty/Board/BtnStart");
			GameSession.Click("PopupGatherAuto/Board/Exp/Toggle");
			GameSession.Click("PopupGatherAuto/Board/BtnStart");
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "BattleTeam" && World.single != null && World.single.m_eWorldType == World.Type.MineRob, "the auto robbery's battle");
			Assert.Equal("Miner01", Info.mineRobEnemyNick);
			Assert.Equal(1, Info.mineRobEnemyType);
			Assert.Equal(candles - 2, Info.jAccountInfo.m_sCandleCnt);

			// The result goes on by itself back to the mine, where the auto search starts again (and
			// is cancelled) unless the candles are out (then it stops by itself).
			const string cancel = "PopupResearchMineAuto/Board/BtnCancel";
			Adventure.Expect(() => PageDwarvenMine.obj != null && (GameSession.Buttons().Contains(cancel) || (PageMsgBox.obj != null && !Info.mineRobAutoInfo.m_bAuto)), "the auto search again", 150f);
			if (Info.mineRobAutoInfo.m_bAuto)
				GameSession.Click(cancel);
			Adventure.Expect(() => PageMsgBox.obj != null && PageResearchMineAuto.obj == null, "the auto robbery's end");
			Assert.False(Info.mineRobAutoInfo.m_bAuto);
			Assert.Equal(1, Info.mineRobAutoInfo.m_sTryCount);
			GameSession.Click("MsgBox/Board/BtnYes");
			Adventure.Expect(() => PageMultipleReward.obj != null || (PageMsgBox.obj != null && GameSession.Screen().Contains("UI1607")), "what the auto robbery took");
			Assert.Equal(0, Info.mineRobAutoInfo.m_sTryCount);
		}
		finally
		{
			BackToGate();
		}
	}

	/// <summary>The player's gathering team on the server; made through the first card (one unit, gold) when there is none.</summary>
	static Server.Mine.Team EnsureTeam()
	{
		Server.Account me;
		lock (Server.Accounts.Sync)
			me = Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID);
		if (me.MineTeams.Count == 0)
		{
			GameSession.Click(Card + "ButtonParty");
			Adventure.Expect(() => PageGatherType.obj != null, "PopupGatherType");
			GameSession.Click("PopupGatherType/Board/BtnGold");
			Adventure.Expect(() => PageSetParty.obj != null && PageSetParty.obj.uiInven.listInvenSlot.Count > 0, "PopupSetParty");
			if (Info.partyList.GetPartyCount() == 0)
				GameSession.Click("PopupSetParty/Board/Inven/Scroll/Content/Elt000");
			GameSession.Click("PopupSetParty/Board/BtnStart");
			Adventure.Expect(() => PageSetParty.obj == null && GameSession.Screen().Contains(Card + "BattleScore"), "the gathering team");
		}
		lock (Server.Accounts.Sync)
			foreach (Server.Mine.Team t in me.MineTeams.Values)
				return t;
		return null;
	}

	/// <summary>One request of another player's client, through the game server's frame handling; returns the reply's result code.</summary>
	static short Request(Server.Account a, JEvtSys.EEventID id, JEvtSys.JEventBuff body)
	{
		JEvtSys.JEventBuff o = new JEvtSys.JEventBuff();
		o.Put((short)id).Put(a.Data.m_nAccountUID).Put(a.Data.m_sAuthCode).Put(body);
		byte[] frame = Server.GameServer.Handle(UtilSys.JUtil.EncryptData(o.m_listBuff.ToArray()));
		byte[] enc = new byte[frame.Length - 4];
		Buffer.BlockCopy(frame, 4, enc, 0, enc.Length);
		byte[] plain;
		UtilSys.JUtil.DecryptData(enc, out plain);
		short ack = 0, result = 0;
		new JEvtSys.JEventBuff(plain).Get(ref ack).Get(ref result);
		return result;
	}

	static void BackToGate()
	{
		if (SceneManager.GetActiveScene().name == "DwarvenMine")
			Lobby.Back();
		else
			Adventure.BackToGate();
	}
}
