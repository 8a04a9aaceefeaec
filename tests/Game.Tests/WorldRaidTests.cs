using System;
using System.Collections.Generic;
using System.Linq;
using JClass;
using JEvtSys;
using UnityEngine;
using UnityEngine.SceneManagement;
using Server;
using Xunit;

// Job "boss and world raid", the world raid tab of PageRaid: its phases turn with the stand-in's
// day (Raid.WorldRaidState over Ranking.DayMinutes, the setting DAY_MINUTES). Donating: the gauges
// of PopupWorldRaidBuffUpgrade (GaugeScrollBar over a Scrollbar) are dragged -> WorldRaidDonate_REQ.
// Open: Attack -> PopupArenaSetParty -> WorldRaidStart_REQ -> the battle (World.Type.WorldRaid) ->
// at its time limit or the boss's death WorldRaidFinish_REQ -> the title -> the raid page, whose
// reward title shows the rank. At the day turn (Ranking.TurnDay) the rank letter, then a new raid.
// The day and the raid's totals are kept with the accounts when the servers start again.
[CleanLog]
public class WorldRaidTests
{
	[Fact]
	public void TheWorldRaidTurnsWithTheStandInDayFromDonatingByTheGaugesToAnAttackAndItsRank()
	{
		double minutes = Ranking.DayMinutes;
		Func<DateTime> now = Raid.Now;
		GameSession.EnsureAtGate();
		float limit = Info.Statics.m_fLimitTime_WorldRaid;
		// A day of two calendar days (a longer day leaves the count of days where it is, so that no
		// day turns): it donates for its first 16 hours, the raid is open for the 32 after them.
		Ranking.DayMinutes = 2 * 1440;
		DateTime day = Ranking.DayStart;
		Raid.Now = () => day.AddHours(5);
		Account a = Popups.ServerAccount;
		int cubic = a.Data.m_nCubic, gold = a.Data.m_nGold;
		Popups.SetCubic(100);
		lock (Accounts.Sync)
			a.Data.m_nGold = Info.jAccountInfo.m_nGold = 100000;
		// The best donating guild is the one whose members gave most together: A's two (10 cubic; 10
		// cubic and 10,000 gold: 20,000 + 30,000 points) before B's one, the best donor (20 cubic, 40,000).
		string name = "Raiders" + Environment.TickCount % 10000;
		Account a1 = GuildTests.OtherWithGuild(name), b = GuildTests.OtherWithGuild(name + "B"), a2;
		lock (Accounts.Sync)
			a2 = Accounts.Login(name + "@raid", 1);
		Assert.Equal(JError.eFRET_OK, UnitsTests.Ask(a2, EEventID.eGuildJoinReq_REQ, w => w.Put(a1.GuildUID)));
		foreach ((Account o, int c, int g) in new[] { (a1, 10, 0), (a2, 10, 10000), (b, 20, 0) })
			UnitsTests.Ask(o, EEventID.eWorldRaidDonate_REQ, w => w.Put(new List<JRewardInfo> { new JRewardInfo { m_byRewardType = (byte)EMoneyType.eCubic, m_nRewardValue = c }, new JRewardInfo { m_byRewardType = (byte)EMoneyType.eGold, m_nRewardValue = g } }));
		try
		{
			Lobby.Enter("Raid", "Raid", () => PageRaid.obj != null);
			GameSession.Click("PageRaid/Board/TabWorldRaid");
			GameSession.Wait(1f);
			string screen = GameSession.Screen();
			Assert.Contains("text PageRaid/Board/WorldRaidInfo/Donate/Best/Guild/Name = \"" + name + "\"", screen);
			Assert.Contains("text PageRaid/Board/WorldRaidInfo/RemainDesc = \"" + STR.Get("UI2037") + "\"", screen);
			Assert.Contains("button PageRaid/Board/WorldRaidInfo/PanelStart/BtnSetParty (not interactable)", screen);
			// The progress to the next reward step (xls.WorldRaidRewardRate) from no damage.
			Assert.Contains("text PageRaid/Board/RaidBossInfo/Rewards/TotalDamage/Val = \"" + STR.Get("UI2041", "1,000", "0.00 %", "10") + "\"", screen);

			// 100 cubic are 10 donation units; dragged 100 px right of the middle of the 400 px bar,
			// whose handle is a fifth of it, the gauge stands at 0.8: 80 cubic are given.
			GameSession.Click("PageRaid/Board/WorldRaidInfo/Buff/BtnUpgrade");
			Adventure.Expect(() => PageWorldRaidBuffUpgrade.obj != null, "PopupWorldRaidBuffUpgrade");
			GameSession.Wait(0.5f);
			// The server holds a potion fewer than the bag shows: 80,000 gold (8 of 10 units) and all the
			// bag's potions are refused, and the gold stays, on the server and in the top bar (it is given
			// below with the cubic).
			lock (Accounts.Sync)
				a.Data.m_dictComsumeItem.Values.First(i => i.m_sConsumeItemID == 2).m_nConsumeItemCnt--;
			Engine.Execute("drag PopupWorldRaidBuffUpgrade/Board/DonateInfo/Gold/Gauge 100 0");
			GameSession.Wait(1f);
			Engine.Execute("drag PopupWorldRaidBuffUpgrade/Board/DonateInfo/Item/Pick/Gauge 300 0");
			GameSession.Wait(1f);
			GameSession.Click("PopupWorldRaidBuffUpgrade/Board/BtnDonate");
			if (GameSession.Buttons().Contains("MsgBox/Board/BtnYes"))
				GameSession.Click("MsgBox/Board/BtnYes");
			Adventure.Expect(() => PageWaiting.obj == null, "the reply");
			Assert.NotNull(PageWorldRaidBuffUpgrade.obj);
			lock (Accounts.Sync)
			{
				Assert.Equal(100000, a.Data.m_nGold);
				a.Data.m_dictComsumeItem.Values.First(i => i.m_sConsumeItemID == 2).m_nConsumeItemCnt++;
			}
			Assert.Equal(100000, Info.jAccountInfo.m_nGold);
			long donated = a.WorldRaidDonate;
			Engine.Execute("drag PopupWorldRaidBuffUpgrade/Board/DonateInfo/Cubic/Gauge 100 0");
			GameSession.Wait(1f);
			Assert.Contains("text PopupWorldRaidBuffUpgrade/Board/DonateInfo/Cubic/Val = \"80\"", GameSession.Screen());
			// The first donatable item (exp potions, GroupBox's WorldRaidMaterial) is picked and more than half of them are given.
			Func<JAccountInfo, int> potions = d => d.GetAmount(EMoneyType.eConsumeItem, 2);
			int held = potions(Info.jAccountInfo);
			Engine.Execute("drag PopupWorldRaidBuffUpgrade/Board/DonateInfo/Item/Pick/Gauge 100 0");
			GameSession.Click("PopupWorldRaidBuffUpgrade/Board/BtnDonate");
			if (GameSession.Buttons().Contains("MsgBox/Board/BtnYes"))
				GameSession.Click("MsgBox/Board/BtnYes");
			Adventure.Expect(() => a.WorldRaidDonate > donated, "the donation");
			Assert.Equal(20, a.Data.m_nCubic);
			Assert.Equal(20000, a.Data.m_nGold);
			lock (Accounts.Sync)
				Assert.InRange(held - potions(a.Data), held / 2 + 1, held);
			Adventure.Expect(() => potions(Info.jAccountInfo) == potions(a.Data), "the bag's count as the server's");
			Lobby.Back();

			// The servers start again within the day (the accounts read back from their file): the
			// buff donated stays.
			long total;
			lock (Accounts.Sync)
			{
				total = Raid.TotalDonate;
				Accounts.Save();
				Accounts.Load();
				a = Popups.ServerAccount;
			}

			// The next calendar day is still the same stand-in day, now open: the attack is fought.
			Raid.Now = () => day.AddHours(29);
			short plays;
			lock (Accounts.Sync)
				plays = a.WorldRaidPlays = Raid.WorldRaidDailyPlays;
			Info.Statics.m_fLimitTime_WorldRaid = 20f;
			Lobby.Enter("Raid", "Raid", () => PageRaid.obj != null);
			GameSession.Click("PageRaid/Board/TabWorldRaid");
			GameSession.Wait(1f);
			screen = GameSession.Screen();
			Assert.Contains("text PageRaid/Board/WorldRaidInfo/RemainDesc = \"" + STR.Get("UI2038") + "\"", screen);
			float buff = Info.Raid.GetWorldRaidBuffCalcVal(total);
			Assert.True(buff > 0, "no buff for " + total);
			Assert.Contains("text PageRaid/Board/WorldRaidInfo/Buff/Val = \"" + STR.Get("UI0754") + " : " + (buff * 100f).ToString("0.###") + "%\"", screen);
			GameSession.Click("PageRaid/Board/WorldRaidInfo/PanelStart/BtnSetParty");
			Adventure.Expect(() => PageArenaSetParty.obj != null, "PopupArenaSetParty");
			ArenaTests.StartThreeTeams();
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "Battle" && World.single != null
				&& World.single.m_eWorldType == World.Type.WorldRaid && World.single.raidBoss != null, "the world raid", 60f);
			Assert.Equal(plays - 1, a.WorldRaidPlays);
			Adventure.SetAuto();
			Adventure.Expect(() => World.single.GetTotalRaidDamage() > 0, "the boss hit", 60f);

			// The fight ends (20 s) and reports its damage (up to WorldRaidOnePlayMaxDmg); the title's
			// button goes back to the raid page, which shows the rank that damage gives.
			Adventure.Expect(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), "the world raid's title", 60f);
			long damage = Math.Min((long)World.single.GetTotalRaidDamage(), Info.Statics.m_nWorldRaidOnePlayMaxDmg);
			int rank;
			lock (Accounts.Sync)
			{
				Assert.Equal(damage, a.WorldRaidDamage);
				rank = Raid.DamageRank(a);
			}
			GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");
			string title = "text PageRaid/Board/RaidBossInfo/Rewards/Title = \"" + STR.Get("UI1616");
			Adventure.Expect(() => PageRaid.obj != null && GameSession.Screen().Contains(title + " (" + STR.Get("UI0200") + " : " + STR.Get("UI0474", rank.ToString()) + ")\""), "the rank on the raid page", 30f);

			// The servers stop on that day and start again on the next (back on calendar days), where
			// the first request turns the day: its rank letter carries that rank, and the next day's
			// raid starts from no damage, donation or buff (the page shows no rank).
			int letters;
			lock (Accounts.Sync)
			{
				letters = a.Posts.Count;
				Ranking.DayMinutes = minutes;
				Raid.Now = now;
				Ranking.Day--;
				Accounts.Save();
				Ranking.Day++;
				Accounts.Load();
				a = Popups.ServerAccount;
			}
			UnitsTests.Ask(a, EEventID.ePostList_REQ, w => { });
			lock (Accounts.Sync)
			{
				Assert.Contains(a.Posts.GetRange(letters, a.Posts.Count - letters), p => p.m_byPostTitle == (byte)JDict.EPostTitle.eWorldRaidRank && p.m_strPostContent == rank.ToString());
				Assert.Equal(0L, a.WorldRaidDamage + a.WorldRaidDonate + Raid.TotalDamage + Raid.TotalDonate);
			}
			Lobby.Back();
			Lobby.Enter("Raid", "Raid", () => PageRaid.obj != null);
			GameSession.Click("PageRaid/Board/TabWorldRaid");
			GameSession.Wait(1f);
			Assert.Contains(title + "\"", GameSession.Screen());
		}
		finally
		{
			Ranking.DayMinutes = minutes;
			Raid.Now = now;
			Info.Statics.m_fLimitTime_WorldRaid = limit;
			Popups.SetCubic(cubic);
			lock (Accounts.Sync)
				a.Data.m_nGold = Info.jAccountInfo.m_nGold = gold;
			Adventure.BackToGate();
			if (SceneManager.GetActiveScene().name == "Raid")
				Lobby.Back();
		}
	}
}
