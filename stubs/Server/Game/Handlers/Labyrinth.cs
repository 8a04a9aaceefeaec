// Stand-in for the game server: labyrinth (great maze) requests.
using System;
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	/// <summary>
	/// Plain rules from the Labyrinth sheets: each labyrinth type can be entered DailyEnters times a
	/// day; a floor (LbyID) is played on one of its RndField fields with LabyrinthStatic's LbyDunCnt
	/// monsters from its DunGroup (LabyrinthEnemy) and LbyBuffCnt buffs from its BuffGroup
	/// (LabyrinthBuffGroup), then its MidBoss and Boss dungeons. Beating the boss finishes the floor:
	/// one pull of the ClearReward random box, ClearLabyrinthPoint labyrinth points (kept on the
	/// account), and the next floor of the type opens.
	/// </summary>
	static class Labyrinth
	{
		/// <summary>Entries a day of each labyrinth type.</summary>
		public const byte DailyEnters = 3;
		const byte LabyrinthPoint = (byte)EMoneyType.eLabyrinthPoint;
		static readonly Random s_random = new Random();

		/// <summary>A new account's labyrinth: every type open with all of today's entries, the first floor of type 1 next.</summary>
		public static void InitAccount(Account a)
		{
			JLabyrinthUpdateInfo u = a.Data.m_jLabyUpdateInfo;
			u.m_byLbyType0Cnt = u.m_byLbyType1Cnt = u.m_byLbyType2Cnt = DailyEnters;
			u.m_eLbyType = JDict.ELbyType.eMAX;
			u.m_byMaxFloor = (byte)MaxFloor();
			u.m_sLbyID = FirstFloor(1);
			u.m_sLastLbyID = -1;
		}

		/// <summary>
		/// The stand-in's day turned (Ranking.DayStart) since the account's last labyrinth day: every
		/// type has all its entries again and no type is chosen (JLabyrinthUpdateInfo.m_bIsCurDay
		/// false: the client offers every type). Called at login and by the start, which spends an entry.
		/// </summary>
		public static void NewDay(Account a)
		{
			if (a.LbyDay >= Ranking.DayStart)
				return;
			a.LbyDay = Ranking.DayStart;
			JLabyrinthUpdateInfo u = a.Data.m_jLabyUpdateInfo;
			u.m_byLbyType0Cnt = u.m_byLbyType1Cnt = u.m_byLbyType2Cnt = DailyEnters;
			u.m_bIsCurDay = false;
			u.m_eLbyType = JDict.ELbyType.eMAX;
		}

		/// <summary>LabyrinthStart_REQ (short lbyID) -> OnLabyrinthStart_ACK (JNetClient.LoginDungeonAcks.cs): the floor's field, monsters and buffs; the client loads GreatMazeField.</summary>
		[Handler(EEventID.eLabyrinthStart_REQ)]
		static JError Start(Call c)
		{
			short lbyID = 0;
			c.Req.Get(ref lbyID);
			NewDay(c.Account);
			Dictionary<string, string> row = Row(lbyID);
			JLabyrinthUpdateInfo u = c.Data.m_jLabyUpdateInfo;
			if (row == null || Count(u, row.Int("LbyType")) == 0)
				return JError.eFRET_FAILED;
			SetCount(u, row.Int("LbyType"), (byte)(Count(u, row.Int("LbyType")) - 1));
			u.m_sLbyID = lbyID;
			u.m_bIsCurDay = true;
			u.m_eLbyType = (JDict.ELbyType)row.Int("LbyType");

			JLabyrinthProgInfo prog = new JLabyrinthProgInfo();
			prog.m_sLbyID = lbyID;
			prog.m_sLastLbyID = u.m_sLastLbyID;
			prog.m_byMaxFloor = u.m_byMaxFloor;
			List<int> fields = Column(row, "RndField");
			prog.m_sCurFieldID = (short)(fields.Count > 0 ? fields[s_random.Next(fields.Count)] : 0);

			Dictionary<string, string> floor = Sheets.Find("LabyrinthStatic", "Floor", row.Str("Floor"));
			List<int> duns = Column(Sheets.Find("LabyrinthEnemy", "EnemyGroupID", row.Str("DunGroup")), "EnemyDunID");
			for (int i = 0; i < floor.Int("LbyDunCnt") && i < prog.m_anRemainDunID.Length && duns.Count > 0; i++)
				prog.m_anRemainDunID[i] = (short)duns[s_random.Next(duns.Count)];
			List<int> buffs = Column(Sheets.Find("LabyrinthBuffGroup", "BuffGroupID", row.Str("BuffGroup")), "BuffID");
			for (int i = 0; i < floor.Int("LbyBuffCnt") && i < prog.m_anRemainBuff.Length && buffs.Count > 0; i++)
				prog.m_anRemainBuff[i] = (short)buffs[s_random.Next(buffs.Count)];

			c.Account.LbyProg = prog;
			c.Ack.Put(prog);
			Progress.Play(c, JClass.EContentType.eGreatMaze, JDict.EQuestGoalType.eDaily_labyrinth_join_count);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// LabyrinthDunFinish_REQ (bool success, short dunID, byte index, unit HP rates, bool) ->
		/// OnLabyrinthDunFinish_ACK (JNetClient.ArenaGuildAcks.cs): the result, the dungeon, its index on the
		/// field (0..9 monsters, 10 the mid boss, 11 the boss); a won monster leaves the field.
		/// </summary>
		[Handler(EEventID.eLabyrinthDunFinish_REQ)]
		static JError DunFinish(Call c)
		{
			bool success = false, cheery = false;
			short dunID = 0;
			byte idx = 0;
			Dictionary<long, float> hp = new Dictionary<long, float>();
			c.Req.Get(ref success).Get(ref dunID).Get(ref idx).Get(ref hp).Get(ref cheery);

			JLabyrinthProgInfo prog = c.Account.LbyProg;
			if (prog == null)
				return JError.eFRET_FAILED;
			foreach (KeyValuePair<long, float> h in hp)
				prog.m_dictRemainUnitHP[h.Key] = h.Value;
			if (success)
			{
				if (idx < prog.m_anRemainDunID.Length)
					prog.m_anRemainDunID[idx] = -1;
				else if (idx == 10)
					prog.m_bMidBossKill = true;
			}
			c.Ack.Put(success).Put(dunID).Put(idx);
			return JError.eFRET_OK;
		}

		/// <summary>LabyrinthBuffGet_REQ (short buffID, byte index) -> OnLabyrinthBuffGet_ACK (JNetClient.ArenaGuildAcks.cs): the buff and its index on the field.</summary>
		[Handler(EEventID.eLabyrinthBuffGet_REQ)]
		static JError BuffGet(Call c)
		{
			short buffID = 0;
			byte idx = 0;
			c.Req.Get(ref buffID).Get(ref idx);
			JLabyrinthProgInfo prog = c.Account.LbyProg;
			if (prog == null || idx >= prog.m_anRemainBuff.Length || prog.m_anRemainBuff[idx] != buffID)
				return JError.eFRET_FAILED;
			prog.m_anRemainBuff[idx] = -1;
			prog.m_listCurBuff.Add(buffID);
			c.Ack.Put(buffID).Put(idx);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// LabyrinthFinish_REQ (short lbyID) -> OnLabyrinthFinish_ACK (JNetClient.ArenaGuildAcks.cs): the clear
		/// reward's drop, the next floor (the floor itself when it is the type's last), the finished
		/// floor, the labyrinth point total (EPayType.Labyrinth), the highest floor.
		/// </summary>
		[Handler(EEventID.eLabyrinthFinish_REQ)]
		static JError Finish(Call c)
		{
			short lbyID = 0;
			c.Req.Get(ref lbyID);
			Dictionary<string, string> row = Row(lbyID);
			if (row == null || c.Account.LbyProg == null || c.Account.LbyProg.m_sLbyID != lbyID)
				return JError.eFRET_FAILED;

			JDropInfo drop = new JDropInfo();
			BattleRewards.OpenRandomBox(c.Account, (short)row.Int("ClearReward", -1), drop, null);
			Rewards.Give(c.Account, LabyrinthPoint, -1, row.Int("ClearLabyrinthPoint"), drop, null);
			if (!c.Data.m_listLabyHistory.Contains(lbyID))
				c.Data.m_listLabyHistory.Add(lbyID);

			short next = NextFloor(row);
			JLabyrinthUpdateInfo u = c.Data.m_jLabyUpdateInfo;
			u.m_sLastLbyID = lbyID;
			u.m_sLbyID = next != -1 ? next : lbyID;
			c.Account.LbyProg = null;

			c.Ack.Put(drop).Put(u.m_sLbyID).Put(lbyID).Put(c.Data.m_nLabyrinthPoint).Put(u.m_byMaxFloor);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// SweepLabyrinthFinish_REQ (short lbyID) -> OnSweepLabyrinthFinish_ACK (JNetClient.ChargeBossAcks.cs): a
		/// floor cleared before (PageLabyrinth.CheckSweepable) below the highest one
		/// (PageLabyrinthFloorInfo offers it only there) is cleared without playing: the floor's
		/// LabyrinthStatic LbySweepCost labyrinth points (the only money the reply sets) go, no entry
		/// (the reply carries no entry counts), then it gives what a finished floor gives. Reply: the
		/// drop, the next floor, the swept floor, the labyrinth point total, a last score (the client
		/// files it under no money), the highest floor.
		/// </summary>
		[Handler(EEventID.eSweepLabyrinthFinish_REQ)]
		static JError Sweep(Call c)
		{
			short lbyID = 0;
			c.Req.Get(ref lbyID);
			Dictionary<string, string> row = Row(lbyID);
			JLabyrinthUpdateInfo u = c.Data.m_jLabyUpdateInfo;
			if (row == null || row.Int("Floor") >= u.m_byMaxFloor || !c.Data.m_listLabyHistory.Contains(lbyID))
				return JError.eFRET_FAILED;
			Dictionary<string, string> floor = Sheets.Find("LabyrinthStatic", "Floor", row.Str("Floor"));
			if (!Rewards.Pay(c.Account, LabyrinthPoint, -1, floor != null ? floor.Int("LbySweepCost") : 0, null))
				return JError.eFRET_FAILED;

			JDropInfo drop = new JDropInfo();
			BattleRewards.OpenRandomBox(c.Account, (short)row.Int("ClearReward", -1), drop, null);
			Rewards.Give(c.Account, LabyrinthPoint, -1, row.Int("ClearLabyrinthPoint"), drop, null);
			if (!c.Data.m_listLabyHistory.Contains(lbyID))
				c.Data.m_listLabyHistory.Add(lbyID);
			short next = NextFloor(row);
			u.m_sLastLbyID = lbyID;
			u.m_sLbyID = next != -1 ? next : lbyID;

			c.Ack.Put(drop).Put(u.m_sLbyID).Put(lbyID).Put(c.Data.m_nLabyrinthPoint).Put(0).Put(u.m_byMaxFloor);
			return JError.eFRET_OK;
		}

		/// <summary>LabyrinthGiveup_REQ (short lbyID) -> OnLabyrinthGiveup_ACK (JNetClient.ArenaGuildAcks.cs): the run is dropped; the labyrinth is back to choosing a type.</summary>
		[Handler(EEventID.eLabyrinthGiveup_REQ)]
		static JError Giveup(Call c)
		{
			short lbyID = 0;
			c.Req.Get(ref lbyID);
			JLabyrinthUpdateInfo u = c.Data.m_jLabyUpdateInfo;
			c.Account.LbyProg = null;
			u.m_eLbyType = JDict.ELbyType.eMAX;
			u.m_bIsCurDay = false;
			Dictionary<string, string> row = Row(lbyID);
			if (row != null)
				u.m_sLbyID = FirstFloor(row.Int("LbyType"));
			c.Ack.Put(u);
			return JError.eFRET_OK;
		}

		static Dictionary<string, string> Row(short lbyID)
		{
			return Sheets.Find("Labyrinth", "LbyID", lbyID.ToString());
		}

		/// <summary>The cells Name1, Name2, ... of a row until an empty or -1 one.</summary>
		static List<int> Column(Dictionary<string, string> row, string name)
		{
			List<int> list = new List<int>();
			for (int i = 1; row != null && row.Int(name + i, -1) >= 0 && row.Str(name + i).Length > 0; i++)
				list.Add(row.Int(name + i));
			return list;
		}

		static int MaxFloor()
		{
			int max = 1;
			foreach (Dictionary<string, string> row in Sheets.Rows("Labyrinth"))
				max = Math.Max(max, row.Int("Floor"));
			return max;
		}

		/// <summary>The floor-1 labyrinth of a type (-1 = none).</summary>
		static short FirstFloor(int type)
		{
			foreach (Dictionary<string, string> row in Sheets.Rows("Labyrinth"))
				if (row.Int("LbyType") == type && row.Int("Floor") == 1)
					return (short)row.Int("LbyID");
			return -1;
		}

		/// <summary>The labyrinth one floor above this one, of its type and level (-1 = none).</summary>
		static short NextFloor(Dictionary<string, string> cur)
		{
			foreach (Dictionary<string, string> row in Sheets.Rows("Labyrinth"))
				if (row.Int("LbyType") == cur.Int("LbyType") && row.Int("ReqLevel") == cur.Int("ReqLevel") && row.Int("Floor") == cur.Int("Floor") + 1)
					return (short)row.Int("LbyID");
			return -1;
		}

		static byte Count(JLabyrinthUpdateInfo u, int type)
		{
			return type == 1 ? u.m_byLbyType0Cnt : type == 2 ? u.m_byLbyType1Cnt : type == 3 ? u.m_byLbyType2Cnt : (byte)0;
		}

		static void SetCount(JLabyrinthUpdateInfo u, int type, byte cnt)
		{
			if (type == 1) u.m_byLbyType0Cnt = cnt;
			else if (type == 2) u.m_byLbyType1Cnt = cnt;
			else if (type == 3) u.m_byLbyType2Cnt = cnt;
		}
	}

	public partial class Account
	{
		/// <summary>The labyrinth floor being played (Labyrinth handlers; null when none).</summary>
		public JLabyrinthProgInfo LbyProg;
		/// <summary>The stand-in day (Ranking.DayStart) whose labyrinth entries the account has (Labyrinth.NewDay).</summary>
		public DateTime LbyDay;
	}
}
