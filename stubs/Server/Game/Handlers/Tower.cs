// Stand-in for the game server: tower requests.
using System;
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	/// <summary>
	/// The tower of one season (season 1, TowerStatic SeasonDay days long): floors of the Tower
	/// sheet in order, DailyEnters battles a day. A battle's score comes from the floor's score
	/// columns: BaseScore, ClearScore on a win, HPScoreMax x the heroes' HP left, TimeScoreMax x the
	/// time left, DamageScoreMax x the enemies' HP taken. A win opens the next floor. The day's
	/// counts (entries, today's floors, money, buffs, helpers, box opens, sweeps) come back at the
	/// stand-in's day turn (Ranking.DayStart); the season's record stays.
	/// </summary>
	static class Tower
	{
		/// <summary>Tower battles a day.</summary>
		public const short DailyEnters = 5;

		/// <summary>
		/// The UIDs of the floors' enemies and of today's helpers: positive, as units are (the client's
		/// finish report, World.ReportFinish, leaves out units of a negative UID), above every account's.
		/// </summary>
		const long BotUnitUID = 8000000000L, HelperUnitUID = 8100000000L;

		/// <summary>Tower_Enter_REQ (JNetClient.TowerEnter) -> OnTower_Enter_ACK (JNetClient.TowerAcks.cs): today's tower; the client then enters the floor after today's top one.</summary>
		[Handler(EEventID.eTower_Enter_REQ)]
		static JError TowerEnter(Call c)
		{
			JTowerMyInfo today = Today(c.Account);
			BestRank(c.Account);
			c.Ack.Put(today).Put(new JTowerFloorMyInfo());
			return JError.eFRET_OK;
		}

		/// <summary>Tower_Floor_Enter_REQ (byte floor) -> OnTower_Floor_Enter_ACK (JNetClient.TowerAcks.cs): the floor with its enemies (m_listBot) and best score.</summary>
		[Handler(EEventID.eTower_Floor_Enter_REQ)]
		static JError TowerFloorEnter(Call c)
		{
			byte floor = 0;
			c.Req.Get(ref floor);
			if (Row(floor) == null)
				return JError.eFRET_FAILED;
			c.Account.TowerCurFloor = floor;
			c.Ack.Put(floor).Put(Floor(c.Account, floor));
			return JError.eFRET_OK;
		}

		/// <summary>Tower_Floor_Start_REQ (byte floor) -> OnTower_Floor_Start_ACK (JNetClient.TowerAcks.cs): one of today's entries is used; the client starts the floor's battle.</summary>
		[Handler(EEventID.eTower_Floor_Start_REQ)]
		static JError TowerFloorStart(Call c)
		{
			byte floor = 0;
			c.Req.Get(ref floor);
			JTowerMyInfo today = Today(c.Account);
			if (Row(floor) == null || today.m_sRemainEnterCnt <= 0 || floor > today.m_byTodayTopFloor + 1)
				return JError.eFRET_FAILED;
			today.m_sRemainEnterCnt--;
			today.m_byLastFloor = floor;
			c.Ack.Put(floor).Put(today.m_sRemainEnterCnt);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Tower_Floor_Finish_REQ (byte floor, bool win, heroes' HP rates, enemies' HP rates, float
		/// time left rate, short season) -> OnTower_Floor_Finish_ACK (JNetClient.TowerAcks.cs): the floor,
		/// today's tower, the win (the client reads it as bIsRankReward and passes it on as
		/// PageBattleTitle.SetTowerReward's bSuccess), the battle's score (the floor's best is kept);
		/// the score earns tower money (TowerStatic GetMoneyN of the highest MinScoreRateN the
		/// score's share of the floor's maximum reaches, as DictTower.CalGetMoney shows it).
		/// </summary>
		[Handler(EEventID.eTower_Floor_Finish_REQ)]
		static JError TowerFloorFinish(Call c)
		{
			byte floor = 0;
			bool win = false;
			Dictionary<long, float> heroHP = new Dictionary<long, float>(), enemyHP = new Dictionary<long, float>();
			float timeRate = 0f;
			short season = 0;
			c.Req.Get(ref floor).Get(ref win).Get(ref heroHP).Get(ref enemyHP).Get(ref timeRate).Get(ref season);

			Dictionary<string, string> row = Row(floor);
			if (row == null)
				return JError.eFRET_FAILED;
			JTowerMyInfo today = Today(c.Account);

			JScoreInfo score = new JScoreInfo();
			score.m_nBaseScore = row.Int("BaseScore");
			if (win)
			{
				score.m_nClearScore = row.Int("ClearScore");
				score.m_nHPScore = (int)(row.Int("HPScoreMax") * Average(heroHP, 0f));
				score.m_nTimeScore = (int)(row.Int("TimeScoreMax") * Math.Min(1f, Math.Max(0f, timeRate)));
			}
			score.m_nDamageScore = (int)(row.Int("DamageScoreMax") * (1f - Average(enemyHP, 1f)));

			JTowerFloorMyInfo info = Floor(c.Account, floor);
			if (score.m_nTotalScore > info.m_jTopScore.m_nTotalScore)
				info.m_jTopScore = score;
			today.m_nTodayScore += score.m_nTotalScore;
			today.m_sTodayMoney += Money(row, score.m_nTotalScore);
			today.m_jSeasonoinfo.m_nTotalScore += score.m_nTotalScore;
			today.m_jSeasonoinfo.m_nBestScore = Math.Max(today.m_jSeasonoinfo.m_nBestScore, score.m_nTotalScore);
			foreach (KeyValuePair<long, float> hp in heroHP)
			{
				today.m_dicUnitHP[hp.Key] = hp.Value;
				JTowerHelperInfo helper;
				if (today.m_dictHelperInfo.TryGetValue(hp.Key, out helper))
					helper.m_fHP = hp.Value;
			}
			if (win)
			{
				today.m_byTodayTopFloor = Math.Max(today.m_byTodayTopFloor, floor);
				today.m_jSeasonoinfo.m_byTopFloor = Math.Max(today.m_jSeasonoinfo.m_byTopFloor, floor);
			}
			BestRank(c.Account);

			c.Ack.Put(floor).Put(today).Put(win).Put(score);
			Progress.Play(c, JClass.EContentType.eTower, JDict.EQuestGoalType.eDaily_tower_play_count);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Tower_Reward_Open_REQ (short season) -> OnTower_Reward_Open_ACK (JNetClient.TowerAcks.cs): the
		/// current floor's reward box is opened once more (TowerStatic: at most MaxBoxOpen times,
		/// the first free, then BoxOpenCubic of the opens so far); it gives BaseRewardCnt pulls of
		/// the floor's random box. Reply: the opens allowed, the opens so far, the cubic total, the drop.
		/// </summary>
		[Handler(EEventID.eTower_Reward_Open_REQ)]
		static JError TowerRewardOpen(Call c)
		{
			short season = 0;
			c.Req.Get(ref season);
			Dictionary<string, string> row = Row(c.Account.TowerCurFloor);
			if (row == null)
				return JError.eFRET_FAILED;
			JTowerFloorMyInfo info = Floor(c.Account, c.Account.TowerCurFloor);
			int max = Static("MaxBoxOpen", 0), price = 0;
			for (int k = 1; Static("BoxOpenCnt" + k, -1) >= 0; k++)
				if (Static("BoxOpenCnt" + k, -1) <= info.m_byRewardOpenCnt)
					price = Static("BoxOpenCubic" + k, 0);
			if (info.m_byRewardOpenCnt >= max || c.Data.m_nCubic < price)
				return JError.eFRET_FAILED;

			c.Data.m_nCubic -= price;
			info.m_byRewardOpenCnt++;
			JDropInfo drop = new JDropInfo();
			for (int i = 0; i < row.Int("BaseRewardCnt", 1); i++)
				BattleRewards.OpenRandomBox(c.Account, (short)row.Int("RandomBoxID", -1), drop, null);
			c.Ack.Put((byte)max).Put(info.m_byRewardOpenCnt).Put(c.Data.m_nCubic).Put(drop);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Tower_Floor_Skip_REQ (byte floor, short season) -> OnTower_Floor_Skip_ACK (JNetClient.TowerAcks.cs):
		/// the sweep of a floor beaten before in the season (PageTower.OnSweepFloor: at most the
		/// season's top floor), the next one of today, once a day: it counts as beaten today with
		/// the floor's best score and earns that score's tower money (PageTower's sweep reward), no
		/// entry is used. Reply: the floor, today's tower (the client then enters the next floor,
		/// which chains the sweep up to its target).
		/// </summary>
		[Handler(EEventID.eTower_Floor_Skip_REQ)]
		static JError TowerFloorSkip(Call c)
		{
			byte floor = 0;
			short season = 0;
			c.Req.Get(ref floor).Get(ref season);
			JTowerMyInfo today = Today(c.Account);
			if (Row(floor) == null || floor > today.m_jSeasonoinfo.m_byTopFloor || floor != today.m_byTodayTopFloor + 1 || Floor(c.Account, floor).m_bUseSkip)
				return JError.eFRET_FAILED;
			JTowerFloorMyInfo info = Floor(c.Account, floor);
			info.m_bUseSkip = true;
			today.m_byTodayTopFloor = floor;
			today.m_nTodayScore += info.m_jTopScore.m_nTotalScore;
			today.m_sTodayMoney += Money(Row(floor), info.m_jTopScore.m_nTotalScore);
			c.Ack.Put(floor).Put(today);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Tower_PlayBuy_REQ -> OnTower_PlayBuy_ACK (JNetClient.TowerAcks.cs): one more battle today for
		/// VIPRefreshPrice cubic (eBuyTowerPlayCnt) of the purchases so far, at most TowerStatic
		/// BuyEnterMax a day. Reply: the purchases, the entries left, the money type paid, its total.
		/// </summary>
		[Handler(EEventID.eTower_PlayBuy_REQ)]
		static JError TowerPlayBuy(Call c)
		{
			JTowerMyInfo today = Today(c.Account);
			if (today.m_byBuyEnterCnt >= Static("BuyEnterMax", 0)
				|| !Rewards.Pay(c.Account, (byte)EMoneyType.eCubic, 0, Shop.RefreshPrice(JDict.ERefreshBuyType.eBuyTowerPlayCnt, today.m_byBuyEnterCnt), null))
				return JError.eFRET_FAILED;
			today.m_byBuyEnterCnt++;
			today.m_sRemainEnterCnt++;
			c.Ack.Put(today.m_byBuyEnterCnt).Put(today.m_sRemainEnterCnt).Put((byte)EMoneyType.eCubic).Put(c.Data.m_nCubic);
			return JError.eFRET_OK;
		}

		/// <summary>Tower_Rank_REQ -> OnTower_Rank_ACK (JNetClient.TowerAcks.cs): the season's ranking of the accounts that climbed, by season score (then top floor).</summary>
		[Handler(EEventID.eTower_Rank_REQ)]
		static JError TowerRank(Call c)
		{
			List<JTowerFloorRankInfo> list = new List<JTowerFloorRankInfo>();
			foreach (Account a in Climbers())
				list.Add(new JTowerFloorRankInfo
				{
					m_nRank = list.Count + 1,
					m_nAccountUID = a.UID,
					m_sLeaderUnitID = a.Data.m_sUnitID,
					m_strNick = a.Nick,
					m_nAccountExp = a.Data.m_nExp,
					m_nScore = a.TowerToday.m_jSeasonoinfo.m_nTotalScore,
					m_byTopFloor = a.TowerToday.m_jSeasonoinfo.m_byTopFloor,
				});
			c.Ack.Put(list);
			return JError.eFRET_OK;
		}

		/// <summary>The accounts that climbed this season, by season score (then top floor).</summary>
		static List<Account> Climbers()
		{
			List<Account> climbers = new List<Account>();
			foreach (Account a in Accounts.All)
				if (a.TowerToday != null && a.TowerToday.m_jSeasonoinfo.m_nTotalScore > 0)
					climbers.Add(a);
			climbers.Sort((x, y) => x.TowerToday.m_jSeasonoinfo.m_nTotalScore != y.TowerToday.m_jSeasonoinfo.m_nTotalScore
				? y.TowerToday.m_jSeasonoinfo.m_nTotalScore.CompareTo(x.TowerToday.m_jSeasonoinfo.m_nTotalScore)
				: y.TowerToday.m_jSeasonoinfo.m_byTopFloor.CompareTo(x.TowerToday.m_jSeasonoinfo.m_byTopFloor));
			return climbers;
		}

		/// <summary>The season's best rank (PageTower's "my rank") takes the account's place in the ranking when higher.</summary>
		static void BestRank(Account a)
		{
			int rank = Climbers().IndexOf(a) + 1;
			JTowerSeasonInfo season = a.TowerToday.m_jSeasonoinfo;
			if (rank > 0 && (season.m_nBestRank == 0 || rank < season.m_nBestRank))
				season.m_nBestRank = rank;
		}

		/// <summary>
		/// Tower_Shop_Floor_Finish_REQ (byte floor) -> OnTower_Shop_Floor_Finish_ACK (JNetClient.TowerAcks.cs):
		/// leaving today's next floor when it is a shop floor (BattleType 5) whose box was opened
		/// (PageTower.OnEnter): it counts as climbed, no entry is used. Reply: the floor, today's tower
		/// (the client then enters the next floor).
		/// </summary>
		[Handler(EEventID.eTower_Shop_Floor_Finish_REQ)]
		static JError TowerShopFloorFinish(Call c)
		{
			byte floor = 0;
			c.Req.Get(ref floor);
			JTowerMyInfo today = Today(c.Account);
			Dictionary<string, string> row = Row(floor);
			if (row == null || row.Int("BattleType") != (int)JDict.ETwrFloorType.Shop || floor != today.m_byTodayTopFloor + 1
				|| Floor(c.Account, floor).m_byRewardOpenCnt <= 0)
				return JError.eFRET_FAILED;
			today.m_byTodayTopFloor = floor;
			today.m_jSeasonoinfo.m_byTopFloor = Math.Max(today.m_jSeasonoinfo.m_byTopFloor, floor);
			c.Ack.Put(floor).Put(today);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Tower_Helper_Employ_REQ (long helper UID) -> OnTower_Helper_Employ_ACK (JNetClient.TowerAcks.cs):
		/// one of today's helpers is hired for the day for cubic at DictTower.GetHelperEmployPrice
		/// (its TowerHelper BasePrice, plus HelperPriceByLv a level above 45 and HelperPriceByGrade a
		/// grade above 3). Reply: the helper, the cubic left.
		/// </summary>
		[Handler(EEventID.eTower_Helper_Employ_REQ)]
		static JError TowerHelperEmploy(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			JTowerHelperInfo helper;
			if (!Today(c.Account).m_dictHelperInfo.TryGetValue(uid, out helper) || helper.m_bIsEmploy)
				return JError.eFRET_FAILED;
			Dictionary<string, string> row = Sheets.Find("TowerHelper", "UnitID", helper.m_sUnitID.ToString());
			int price = row.Int("BasePrice") + Math.Max(0, helper.m_sUnitLv - 45) * Static("HelperPriceByLv", 0)
				+ Math.Max(0, helper.m_byGrade - 3) * Static("HelperPriceByGrade", 0);
			if (!Rewards.Pay(c.Account, (byte)EMoneyType.eCubic, 0, price, null))
				return JError.eFRET_FAILED;
			helper.m_bIsEmploy = true;
			c.Ack.Put(uid).Put(c.Data.m_nCubic);
			return JError.eFRET_OK;
		}

		/// <summary>Tower_My_All_Record_REQ -> OnTower_My_All_Record_ACK (JNetClient.TowerAcks.cs): the best score of every floor the account has played, by floor.</summary>
		[Handler(EEventID.eTower_My_All_Record_REQ)]
		static JError TowerMyAllRecord(Call c)
		{
			List<byte> floors = new List<byte>(c.Account.TowerFloors.Keys);
			floors.Sort();
			List<JTowerFloorRecord> list = new List<JTowerFloorRecord>();
			foreach (byte f in floors)
				if (c.Account.TowerFloors[f].m_jTopScore.m_nTotalScore > 0)
					list.Add(new JTowerFloorRecord { m_byFloor = f, m_jBestScore = c.Account.TowerFloors[f].m_jTopScore });
			c.Ack.Put(list);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Tower_Buff_List_REQ (short season) -> OnTower_Buff_List_ACK (JNetClient.TowerAcks.cs, PopupTowerShop):
		/// the current floor's offer: every TowerBuff row with ShopBuff, drawn once a floor (again on a
		/// refresh), the bought ones marked.
		/// </summary>
		[Handler(EEventID.eTower_Buff_List_REQ)]
		static JError TowerBuffList(Call c)
		{
			short season = 0;
			c.Req.Get(ref season);
			c.Ack.Put(Offer(c.Account, c.Account.TowerCurFloor, false));
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Tower_Buff_Buy_REQ (short buff, short season) -> OnTower_Buff_Buy_ACK: the offered buff is
		/// paid with tower money (its Price); a heal buff raises every unit's HP left by its
		/// HealRatio, another joins today's buffs. Reply: the buff, the money left, today's buffs,
		/// the units' HP left.
		/// </summary>
		[Handler(EEventID.eTower_Buff_Buy_REQ)]
		static JError TowerBuffBuy(Call c)
		{
			short buff = 0, season = 0;
			c.Req.Get(ref buff).Get(ref season);
			JTowerMyInfo today = Today(c.Account);
			JTowerShopBuffInfo item = Offer(c.Account, c.Account.TowerCurFloor, false).Find(b => b.m_sBuffID == buff);
			Dictionary<string, string> row = Sheets.Find("TowerBuff", "ID", buff.ToString());
			if (item == null || item.m_bIsBuy || row == null || today.m_sTodayMoney < row.Int("Price"))
				return JError.eFRET_FAILED;
			today.m_sTodayMoney -= (short)row.Int("Price");
			item.m_bIsBuy = true;
			if (row.Bool("HealBuff"))
			{
				float heal = float.Parse(row.Str("HealRatio", "0"), System.Globalization.CultureInfo.InvariantCulture);
				foreach (long uid in c.Data.m_dictUnit.Keys)
				{
					float hp;
					if (!today.m_dicUnitHP.TryGetValue(uid, out hp))
						hp = 1f;
					today.m_dicUnitHP[uid] = Math.Min(1f, hp + heal);
				}
			}
			else
				today.m_listTodayBuff.Add(new JTowerShopBuffInfo { m_byFloor = item.m_byFloor, m_sBuffID = buff, m_bIsBuy = true });
			c.Ack.Put(buff).Put(today.m_sTodayMoney).Put(today.m_listTodayBuff).Put(today.m_dicUnitHP);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Tower_Buff_Refresh_REQ (byte floor) -> OnTowerBuffRefresh_ACK (JNetClient.ForestFriendAcks.cs): a new
		/// offer for StaticInfo TowerShopRefreshCost x (1 + 4 x the refreshes so far) tower money
		/// (DictStatic.GetTowerBuffRefreshPoint). Reply: the money left, the offer, the refreshes.
		/// </summary>
		[Handler(EEventID.eTower_Buff_Refresh_REQ)]
		static JError TowerBuffRefresh(Call c)
		{
			byte floor = 0;
			c.Req.Get(ref floor);
			JTowerMyInfo today = Today(c.Account);
			JTowerFloorMyInfo info = Floor(c.Account, floor);
			int price = Units.Static("TowerShopRefreshCost", 30) * (1 + 4 * info.m_sShopBuffRefreshCount);
			if (Row(floor) == null || today.m_sTodayMoney < price)
				return JError.eFRET_FAILED;
			today.m_sTodayMoney -= (short)price;
			info.m_sShopBuffRefreshCount++;
			c.Ack.Put(today.m_sTodayMoney).Put(Offer(c.Account, floor, true)).Put(info.m_sShopBuffRefreshCount);
			return JError.eFRET_OK;
		}

		/// <summary>The tower shop's offer on a floor (drawn anew when renew).</summary>
		static List<JTowerShopBuffInfo> Offer(Account a, byte floor, bool renew)
		{
			List<JTowerShopBuffInfo> list;
			if (renew || !a.TowerShop.TryGetValue(floor, out list))
			{
				list = new List<JTowerShopBuffInfo>();
				foreach (Dictionary<string, string> b in Sheets.Rows("TowerBuff"))
					if (b.Bool("ShopBuff"))
						list.Insert(s_random.Next(list.Count + 1), new JTowerShopBuffInfo { m_byFloor = floor, m_sBuffID = (short)b.Int("ID") });
				a.TowerShop[floor] = list;
			}
			return list;
		}

		static readonly Random s_random = new Random();

		/// <summary>The tower money a score earns on a floor (TowerStatic MinScoreRateN / GetMoneyN).</summary>
		static short Money(Dictionary<string, string> row, int score)
		{
			int max = row.Int("BaseScore") + row.Int("ClearScore") + row.Int("HPScoreMax") + row.Int("TimeScoreMax") + row.Int("DamageScoreMax");
			float rate = max > 0 ? (float)score / max : 0f;
			short money = 0;
			for (int k = 1; Sheets.Find("TowerStatic", "Type", "MinScoreRate" + k) != null; k++)
				if (float.Parse(Sheets.Find("TowerStatic", "Type", "MinScoreRate" + k).Str("Value"), System.Globalization.CultureInfo.InvariantCulture) <= rate)
					money = (short)Static("GetMoney" + k, 0);
			return money;
		}

		/// <summary>A TowerStatic value (def when missing).</summary>
		static int Static(string type, int def)
		{
			Dictionary<string, string> row = Sheets.Find("TowerStatic", "Type", type);
			return row != null ? row.Int("Value", def) : def;
		}

		static float Average(Dictionary<long, float> rates, float empty)
		{
			if (rates.Count == 0)
				return empty;
			float sum = 0f;
			foreach (float r in rates.Values)
				sum += r;
			return sum / rates.Count;
		}

		/// <summary>The released Tower sheet row of a floor, else null.</summary>
		static Dictionary<string, string> Row(byte floor)
		{
			Dictionary<string, string> row = Sheets.Find("Tower", "FloorIdx", floor.ToString());
			return row != null && row.Bool("Release") ? row : null;
		}

		/// <summary>
		/// The account's tower of today: made anew on first use and at each turn of the stand-in's
		/// day (all entries left, no floor climbed today, no money, buffs or hires, the floors' box
		/// opens, sweeps and shop refreshes back); the season (season 1) is kept.
		/// </summary>
		static JTowerMyInfo Today(Account a)
		{
			if (a.TowerToday == null || a.TowerDay != Ranking.DayStart)
			{
				JTowerSeasonInfo season = a.TowerToday != null ? a.TowerToday.m_jSeasonoinfo : null;
				a.TowerToday = new JTowerMyInfo();
				a.TowerToday.m_sRemainEnterCnt = DailyEnters;
				if (season != null)
					a.TowerToday.m_jSeasonoinfo = season;
				else
				{
					a.TowerToday.m_jSeasonoinfo.m_sSeasonIdx = 1;
					a.TowerToday.m_jSeasonoinfo.m_byTopFloor = 0;
					int days = 0;
					foreach (Dictionary<string, string> s in Sheets.FindAll("TowerStatic", "Type", "SeasonDay"))
						days = s.Int("Value");
					a.TowerToday.m_jSeasonoinfo.m_nSnRemainSec = days * 24 * 3600;
				}
				foreach (JTowerFloorMyInfo f in a.TowerFloors.Values)
				{
					f.m_byRewardOpenCnt = 0;
					f.m_bUseSkip = false;
					f.m_sShopBuffRefreshCount = 0;
				}
				a.TowerShop.Clear();
				Helpers(a);
				a.TowerDay = Ranking.DayStart;
			}
			return a.TowerToday;
		}

		/// <summary>
		/// Today's helpers (PageArenaSetParty's helper tab): a unit of each usable TowerHelper row at
		/// the level of the account's best unit, of the grade TowerStatic AppearN gives that level
		/// (DictTower.GetHelperGrade, at least 1), full HP, not hired.
		/// </summary>
		static void Helpers(Account a)
		{
			int lv = 1;
			foreach (JUnitInfo u in a.Data.m_dictUnit.Values)
				lv = Math.Max(lv, Units.UnitLevel(u.m_nUnitExp));
			byte grade = 1;
			for (byte g = 3; g <= 6; g++)
				if (Static("Appear" + g, int.MaxValue) <= lv)
					grade = g;
			foreach (Dictionary<string, string> row in Sheets.Rows("TowerHelper"))
				if (row.Bool("UsseEnable"))
				{
					JTowerHelperInfo helper = new JTowerHelperInfo();
					helper.m_nUnitUID = HelperUnitUID + row.Int("UnitID");
					helper.m_sUnitID = (short)row.Int("UnitID");
					helper.m_sUnitLv = (short)lv;
					helper.m_byGrade = grade;
					helper.m_fHP = 1f;
					a.TowerToday.m_dictHelperInfo[helper.m_nUnitUID] = helper;
				}
		}

		/// <summary>The account's record of a floor, with the floor's enemies (UnitID1..3 at EnemyLevel/EnemyGrade, full HP).</summary>
		static JTowerFloorMyInfo Floor(Account a, byte floor)
		{
			JTowerFloorMyInfo info;
			if (!a.TowerFloors.TryGetValue(floor, out info))
			{
				info = new JTowerFloorMyInfo();
				info.m_byFloor = floor;
				Dictionary<string, string> row = Row(floor);
				for (int i = 1; row != null && row.Int("UnitID" + i, -1) > 0; i++)
				{
					JUnitHPInfo bot = new JUnitHPInfo();
					bot.m_nUnitUID = BotUnitUID + floor * 10 + i;
					bot.m_sUnitID = (short)row.Int("UnitID" + i);
					bot.m_nUnitExp = Math.Max(0, LevelStartExp(row.Int("EnemyLevel", 1)));
					bot.m_byUnitGrade = (byte)row.Int("EnemyGrade", 1);
					bot.m_byUpgStep = 1;
					bot.m_listSkillLv.Add((byte)1);
					bot.m_fHP = 1f;
					info.m_listBot.Add(bot);
				}
				a.TowerFloors[floor] = info;
			}
			return info;
		}

		/// <summary>The exp a unit of level lv starts with (UnitLevel: TotalExp ends a level).</summary>
		static int LevelStartExp(int lv)
		{
			Dictionary<string, string> prev = Sheets.Find("UnitLevel", "Level", (lv - 1).ToString());
			return prev != null ? prev.Int("TotalExp") : 0;
		}
	}

	public partial class Account
	{
		/// <summary>Today's tower (Tower handlers; null until the tower is entered).</summary>
		public JTowerMyInfo TowerToday;
		/// <summary>The stand-in day (Ranking.DayStart) of TowerToday.</summary>
		public DateTime TowerDay;
		/// <summary>The tower floor last entered (its reward box opens).</summary>
		public byte TowerCurFloor;
		/// <summary>The account's record of each tower floor.</summary>
		public Dictionary<byte, JTowerFloorMyInfo> TowerFloors = new Dictionary<byte, JTowerFloorMyInfo>();
		/// <summary>The tower shop's offer on each floor.</summary>
		public Dictionary<byte, List<JTowerShopBuffInfo>> TowerShop = new Dictionary<byte, List<JTowerShopBuffInfo>>();
	}
}
