// Stand-in for the game server: Letti arena requests.
using System;
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	public partial class Account
	{
		/// <summary>Letti arena plays left, packs bought, best score and the battles fought (newest first).</summary>
		public short LettiPlays = LettiArena.DailyPlays;
		public byte LettiBuys;
		public JScoreInfo LettiTop = new JScoreInfo();
		public List<JLettiHistory> LettiHistory = new List<JLettiHistory>();
	}

	/// <summary>
	/// The enemy is the open deck (LettiArenaDeck row OpenDeck: UnitID1.., five on the field, the rest tagging in, the last one the boss).
	/// A battle takes a play. Its score is LettiArenaScore level 1's parts: BaseScore always,
	/// ClearScore on a win, HPScore x the heroes' mean HP left, DamageScore x the enemies' mean HP
	/// lost, TimeScore x the time left; the reward is RewardBase (+ RewardBonus on a win) Letti
	/// money. The best total is the account's score; rank = place by it among the accounts that
	/// played. A play pack (up to StaticInfo's 5 a day) costs the VIP refresh price and gives a
	/// day's plays.
	/// </summary>
	static class LettiArena
	{
		/// <summary>Plays a day (DictStatic's m_sLettiArenaDailyEnter) and packs a day (m_byLettiArenaMaxBuyEnterCount).</summary>
		public const short DailyPlays = 3;
		public const byte MaxBuys = 5;
		/// <summary>The deck fought (LettiArenaDeck DeckIndex).</summary>
		public const byte OpenDeck = 1;
		/// <summary>History entries kept.</summary>
		const int MaxHistory = 20;

		static long s_nextHistory = 1;

		public static int Rank(Account a)
		{
			if (a.LettiHistory.Count == 0)
				return 0;
			int rank = 1;
			foreach (Account o in Accounts.All)
				if (o != a && o.LettiHistory.Count > 0 && (o.LettiTop.m_nTotalScore > a.LettiTop.m_nTotalScore || (o.LettiTop.m_nTotalScore == a.LettiTop.m_nTotalScore && o.UID < a.UID)))
					rank++;
			return rank;
		}

		static JLettiArenaInfo MyInfo(Account a)
		{
			return new JLettiArenaInfo { m_nRank = Rank(a), m_jTopScore = a.LettiTop, m_byBuyPlayCnt = a.LettiBuys, m_sRemainPlay = a.LettiPlays, m_byOpenDeckIndex = OpenDeck };
		}

		/// <summary>The deck's units by slot 0..n-1 (UIDs -2..-n-1: no account's; -1 means none).</summary>
		static Dictionary<byte, JUnitInfo> Enemy()
		{
			Dictionary<byte, JUnitInfo> dic = new Dictionary<byte, JUnitInfo>();
			Dictionary<string, string> row = Sheets.Find("LettiArenaDeck", "DeckIndex", OpenDeck.ToString());
			if (row == null)
				return dic;
			for (int i = 1; ; i++)
			{
				int id = row.Int("UnitID" + i, -1);
				if (id <= 0)
					break;
				dic[(byte)(i - 1)] = new JUnitInfo { m_nUnitUID = -1 - i, m_sUnitID = (short)id, m_listSkillLv = { (byte)1 } };
			}
			return dic;
		}

		/// <summary>LettiArena_List_REQ -> OnLettiArena_List_ACK (JNetClient.TowerAcks.cs): my info, the enemy deck, the history.</summary>
		[Handler(EEventID.eLettiArena_List_REQ)]
		static JError LettiArenaList(Call c)
		{
			c.Ack.Put(MyInfo(c.Account)).Put(Enemy()).Put(c.Account.LettiHistory);
			return JError.eFRET_OK;
		}

		/// <summary>LettiArena_Start_REQ -> OnLettiArena_Start_ACK (JNetClient.GuildRaidAcks.cs): the plays left after this one.</summary>
		[Handler(EEventID.eLettiArena_Start_REQ)]
		static JError LettiArenaStart(Call c)
		{
			if (c.Account.LettiPlays <= 0)
				return JError.eFRET_FAILED;
			c.Account.LettiPlays--;
			c.Ack.Put(c.Account.LettiPlays);
			return JError.eFRET_OK;
		}

		static float Mean(Dictionary<long, float> hp)
		{
			if (hp.Count == 0)
				return 0f;
			float sum = 0f;
			foreach (float v in hp.Values)
				sum += Math.Max(0f, Math.Min(1f, v));
			return sum / hp.Count;
		}

		static byte Alive(Dictionary<long, float> hp)
		{
			byte n = 0;
			foreach (float v in hp.Values)
				if (v > 0f)
					n++;
			return n;
		}

		/// <summary>
		/// LettiArena_Finish_REQ (deck, win, heroes' HP rates, enemies' HP rates, time left rate,
		/// heroes) -> OnLettiArena_Finish_ACK: the Letti money total, my info, this battle's score,
		/// whether it is a new best, the history.
		/// </summary>
		[Handler(EEventID.eLettiArena_Finish_REQ)]
		static JError LettiArenaFinish(Call c)
		{
			byte deck = 0;
			bool win = false;
			Dictionary<long, float> heroes = new Dictionary<long, float>(), enemies = new Dictionary<long, float>();
			float timeRate = 0f;
			List<JUnitCompact> party = new List<JUnitCompact>();
			c.Req.Get(ref deck).Get(ref win).Get(ref heroes).Get(ref enemies).Get(ref timeRate).Get(ref party);

			Dictionary<string, string> rule = Sheets.Find("LettiArenaScore", "Level", "1") ?? new Dictionary<string, string>();
			JScoreInfo score = new JScoreInfo();
			score.m_nBaseScore = rule.Int("BaseScore");
			score.m_nClearScore = win ? rule.Int("ClearScore") : 0;
			score.m_nHPScore = (int)(rule.Int("HPScore") * Mean(heroes));
			score.m_nDamageScore = (int)(rule.Int("DamageScore") * (1f - Mean(enemies)));
			score.m_nTimeScore = (int)(rule.Int("TimeScore") * Math.Max(0f, Math.Min(1f, timeRate)));

			Account a = c.Account;
			bool best = score.m_nTotalScore > a.LettiTop.m_nTotalScore;
			if (best)
				a.LettiTop = score;
			c.Data.m_nLettiMoney = Math.Max(0, c.Data.m_nLettiMoney) + rule.Int("RewardBase") + (win ? rule.Int("RewardBonus") : 0);

			a.LettiHistory.Insert(0, new JLettiHistory { m_nUID = s_nextHistory++, m_byRemainHero = Alive(heroes), m_byRemainEnemy = Alive(enemies), m_byEnemyIdx = deck, m_listPartyInfo = party, m_jScoreInfo = score });
			if (a.LettiHistory.Count > MaxHistory)
				a.LettiHistory.RemoveAt(MaxHistory);

			c.Ack.Put(c.Data.m_nLettiMoney).Put(MyInfo(a)).Put(score).Put(best).Put(a.LettiHistory);
			Progress.Play(c, JClass.EContentType.eLettiArena, JDict.EQuestGoalType.eDaily_Letti_play_count);
			return JError.eFRET_OK;
		}

		/// <summary>LettiArena_PlayBuy_REQ -> OnLettiArena_PlayBuy_ACK: packs bought, plays left, pay type (cubic), the cubic left.</summary>
		[Handler(EEventID.eLettiArena_PlayBuy_REQ)]
		static JError LettiArenaPlayBuy(Call c)
		{
			Account a = c.Account;
			JAccountInfo d = c.Data;
			int price = Shop.RefreshPrice(JDict.ERefreshBuyType.eBuyLettiArenaPlayCnt, a.LettiBuys);
			if (a.LettiBuys >= MaxBuys || d.m_nCubic < price)
				return JError.eFRET_FAILED;
			d.m_nCubic -= price;
			a.LettiBuys++;
			a.LettiPlays += DailyPlays;
			c.Ack.Put(a.LettiBuys).Put(a.LettiPlays).Put((byte)EMoneyType.eCubic).Put(d.m_nCubic);
			return JError.eFRET_OK;
		}

		/// <summary>LettiArena_Rank_REQ -> OnLettiArena_Rank_ACK: the first 100 players by best score.</summary>
		[Handler(EEventID.eLettiArena_Rank_REQ)]
		static JError LettiArenaRank(Call c)
		{
			List<JLettiRankInfo> list = new List<JLettiRankInfo>();
			foreach (Account a in Accounts.All)
				if (a.LettiHistory.Count > 0)
					list.Add(new JLettiRankInfo { m_nRank = Rank(a), m_nAccountUID = a.UID, m_sLeaderUnitID = a.Data.m_sUnitID, m_strNick = a.Nick, m_nAccountExp = a.Data.m_nExp, m_nScore = a.LettiTop.m_nTotalScore });
			list.Sort((x, y) => x.m_nRank.CompareTo(y.m_nRank));
			if (list.Count > 100)
				list.RemoveRange(100, list.Count - 100);
			c.Ack.Put(list);
			return JError.eFRET_OK;
		}
	}
}
