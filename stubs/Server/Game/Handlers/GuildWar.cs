// Stand-in for the game server: the guild wars held in memory (matching, preparation with the skirmish, war, finish) and the game-server requests of the guild war lobby.
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;

namespace Server
{
	public partial class Account
	{
		/// <summary>The skirmish defence teams 1..3 as GuildWarSkirmishTeamSet_REQ set them.</summary>
		public Dictionary<byte, JArenaTeamInfo> SkirmishTeam = new Dictionary<byte, JArenaTeamInfo>();
		/// <summary>The player's guild war position (EGWarJob), as the guild's officers set it.</summary>
		public byte GWarJob = (byte)EGWarJob.eSoldier;
		/// <summary>The war party (unit UIDs) as GWarTeamSet_REQ set it.</summary>
		public List<long> GWarTeam = new List<long>();
	}

	/// <summary>One guild's war: its state, rival, times, buff donations, skirmish counts and records.</summary>
	public class GuildWarState
	{
		public EGWarstate State = EGWarstate.eNone;
		/// <summary>The match time asked for (matching), the war's start and end.</summary>
		public DateTime MatchAt, WarAt, EndAt;
		/// <summary>The guild points paid for the match asked for (given back on a cancel).</summary>
		public int MatchPaid;
		/// <summary>The rival guild's UID (-1 none).</summary>
		public int Rival = -1;
		public int[] BuffDonate = new int[4];
		/// <summary>The buff donations of each member in gold, and of the guild in guild points.</summary>
		public Dictionary<int, int[]> MemberDonate = new Dictionary<int, int[]>();
		public int[] PointDonate = new int[4];
		/// <summary>The guild's skirmish stars and plays in this war.</summary>
		public short Star;
		public byte PlayCnt;
		/// <summary>The values of the war-map tiles the guild holds (GuildWarMapServer).</summary>
		public int MapScore;
		/// <summary>Skirmish plays by member, stars taken from each rival member, the best attacker's nick and round logs on each rival member.</summary>
		public Dictionary<int, byte> Plays = new Dictionary<int, byte>();
		public Dictionary<int, short> StarsOn = new Dictionary<int, short>();
		public Dictionary<int, string> BestNick = new Dictionary<int, string>();
		public Dictionary<int, List<byte>[]> Replays = new Dictionary<int, List<byte>[]>();
		public List<JGuildWarSkirmishRecordInfo> SkirmishRecords = new List<JGuildWarSkirmishRecordInfo>();
		/// <summary>Past wars, and the win/draw/lose counts.</summary>
		public List<JGWarRecord> Records = new List<JGWarRecord>();
		public short Win, Draw, Lose;
	}

	/// <summary>
	/// The guild wars and their schedule (Now moves a guild's war on: State, MatchAt, WarAt, EndAt;
	/// settings WaitSeconds, WarSeconds). A guild asks for a match at a time of day (matching); at that time it is
	/// matched with another guild matching by then (else it goes back to none). The preparation
	/// lasts one day (the client's SKIRMISH_PROGRESS_TIME): the skirmish runs in it until ten
	/// minutes before the war. The war lasts GuildWarFinishTime hours; its result compares the two
	/// guilds' skirmish stars plus war-map scores and goes into both records; the finish state lasts
	/// GuildWarCooltimeHour hours, then the guild can ask again. Times move on at each request.
	/// A member plays GuildWarSkirmishMaxPlay skirmishes; a skirmish against a rival member gives
	/// the stars (rounds won) above the best his guild took from him before, GuildWarSkirmishGetPoint
	/// guild war points each.
	/// </summary>
	public static class GuildWars
	{
		/// <summary>
		/// The schedule's setting (GWAR_WAIT_SECONDS, 0 = off): when set, a match asked for comes at
		/// the next multiple of it (a slot both masters asking within it share) instead of the time
		/// of day asked for, and the war that long after the match instead of a day, so a run
		/// reaches the war map.
		/// </summary>
		public static int WaitSeconds;
		/// <summary>Setting GWAR_WAR_SECONDS (0 = off): when set, the war lasts that long instead of GuildWarFinishTime hours.</summary>
		public static int WarSeconds;
		/// <summary>From the match to the war: a day, or WaitSeconds; the skirmish stops ten minutes before the war, as the lobby counts (so a WaitSeconds up to 600 leaves none).</summary>
		public static int PrepareSeconds { get { return WaitSeconds > 0 ? Math.Min(86400, WaitSeconds) : 86400; } }
		public const int SkirmishStopSeconds = 600;
		static readonly Dictionary<int, GuildWarState> s_wars = new Dictionary<int, GuildWarState>();

		public static GuildWarState Of(int guildUID)
		{
			GuildWarState w;
			if (!s_wars.TryGetValue(guildUID, out w))
				s_wars[guildUID] = w = new GuildWarState();
			return w;
		}

		/// <summary>Moves the guild's war on to the present time.</summary>
		public static GuildWarState Now(int guildUID)
		{
			GuildWarState w = Of(guildUID);
			DateTime now = DateTime.Now;
			if (w.State == EGWarstate.eMatching && now >= w.MatchAt)
			{
				w.State = EGWarstate.eNone;
				foreach (KeyValuePair<int, GuildWarState> o in s_wars)
					if (o.Key != guildUID && o.Value.State == EGWarstate.eMatching && o.Value.MatchAt <= now && Guild.Guilds.ContainsKey(o.Key))
					{
						Pair(guildUID, o.Key, w.MatchAt.AddSeconds(PrepareSeconds));
						break;
					}
			}
			if (w.State == EGWarstate.ePrepareWar && now >= w.WarAt)
				w.State = EGWarstate.eWar;
			if (w.State == EGWarstate.eWar && now >= w.EndAt)
				Finish(guildUID, w);
			if (w.State == EGWarstate.eFinishWar && now >= w.EndAt.AddHours(Arena.Static("GuildWarCooltimeHour", 1)))
				w.State = EGWarstate.eNone;
			return w;
		}

		/// <summary>Matches two guilds: both prepare for the war starting at warAt.</summary>
		public static void Pair(int a, int b, DateTime warAt)
		{
			foreach (int g in new[] { a, b })
			{
				GuildWarState w = Of(g);
				w.State = EGWarstate.ePrepareWar;
				w.Rival = g == a ? b : a;
				w.WarAt = warAt;
				w.EndAt = WarSeconds > 0 ? warAt.AddSeconds(WarSeconds) : warAt.AddHours(Arena.Static("GuildWarFinishTime", 1));
				w.BuffDonate = new int[4];
				w.MemberDonate.Clear();
				w.PointDonate = new int[4];
				w.Star = 0;
				w.PlayCnt = 0;
				w.MapScore = 0;
				w.Plays.Clear();
				w.StarsOn.Clear();
				w.BestNick.Clear();
				w.Replays.Clear();
				w.SkirmishRecords.Clear();
			}
		}

		static void Finish(int guildUID, GuildWarState w)
		{
			GuildWarState r = Of(w.Rival);
			foreach (KeyValuePair<int, GuildWarState> side in new[] { new KeyValuePair<int, GuildWarState>(guildUID, w), new KeyValuePair<int, GuildWarState>(w.Rival, r) })
			{
				GuildWarState me = side.Value, other = me == w ? r : w;
				if (me.State != EGWarstate.eWar)
					continue;
				int otherUID = me == w ? w.Rival : guildUID;
				EGWarResult result = me.Star + me.MapScore > other.Star + other.MapScore ? EGWarResult.eWin : me.Star + me.MapScore < other.Star + other.MapScore ? EGWarResult.eLose : EGWarResult.eDraw;
				if (result == EGWarResult.eWin) me.Win++;
				else if (result == EGWarResult.eLose) me.Lose++;
				else me.Draw++;
				JGuildInfo og;
				Guild.Guilds.TryGetValue(otherUID, out og);
				me.Records.Insert(0, new JGWarRecord
				{
					m_byResult = (byte)result,
					m_strOtherGuildName = og != null ? og.m_strGuildName : string.Empty,
					m_byOtherGuildLv = og != null ? og.m_byGuildLv : (byte)1,
					m_dtRegDate = me.EndAt,
					m_sOtherDBIdx = Ports.ServerUID,
					m_nOtherGuildUID = otherUID,
				});
				me.State = EGWarstate.eFinishWar;
			}
		}

		/// <summary>The lobby's view of a guild: name, level, record.</summary>
		public static JGWarResultInfo Result(int guildUID)
		{
			JGWarResultInfo i = new JGWarResultInfo();
			JGuildInfo g;
			if (guildUID == -1 || !Guild.Guilds.TryGetValue(guildUID, out g))
				return i;
			GuildWarState w = Of(guildUID);
			i.m_nGuildUID = guildUID;
			i.m_strGuildName = g.m_strGuildName;
			i.m_byGuildLv = g.m_byGuildLv;
			i.m_sWin = w.Win;
			i.m_sDraw = w.Draw;
			i.m_sLose = w.Lose;
			i.m_sDBIdx = Ports.ServerUID;
			return i;
		}

		/// <summary>True while the skirmish runs: in the preparation, until ten minutes before the war.</summary>
		public static bool SkirmishOn(GuildWarState w)
		{
			return w.State == EGWarstate.ePrepareWar && DateTime.Now < w.WarAt.AddSeconds(-SkirmishStopSeconds);
		}

		static byte Members(int guildUID)
		{
			JGuildInfo g;
			return Guild.Guilds.TryGetValue(guildUID, out g) ? (byte)g.m_dictGuildUserInfo.Count : (byte)0;
		}

		/// <summary>Both guilds' skirmish stars, plays and member counts, as the guild seen by the account sees them.</summary>
		public static JGuildWarSkirmishInfo Skirmish(int guildUID)
		{
			GuildWarState w = Of(guildUID);
			JGuildWarSkirmishInfo s = new JGuildWarSkirmishInfo();
			s.m_sMyGuildStar = w.Star;
			s.m_byMyGuildPlayCnt = w.PlayCnt;
			s.m_byMyGuildUserCnt = Members(guildUID);
			if (w.Rival != -1)
			{
				GuildWarState r = Of(w.Rival);
				s.m_sOtherGuildStar = r.Star;
				s.m_byOtherGuildPlayCnt = r.PlayCnt;
				s.m_byOtherGuildUserCnt = Members(w.Rival);
			}
			return s;
		}

		/// <summary>The rival guild's members with a defence team, ranked in their guild's member order.</summary>
		public static List<JGuildWarSkirmishEnemyInfo> Enemies(GuildWarState w)
		{
			List<JGuildWarSkirmishEnemyInfo> list = new List<JGuildWarSkirmishEnemyInfo>();
			JGuildInfo g;
			if (w.Rival == -1 || !Guild.Guilds.TryGetValue(w.Rival, out g))
				return list;
			int rank = 0;
			foreach (int uid in g.m_dictGuildUserInfo.Keys)
			{
				Account a = Accounts.Get(uid);
				rank++;
				if (a == null || !HasTeam(a))
					continue;
				JAccountInfo d = a.Data;
				JGuildWarSkirmishEnemyInfo e = new JGuildWarSkirmishEnemyInfo();
				e.m_nGuildUID = w.Rival;
				e.m_nAccountUID = uid;
				e.m_strNick = d.m_strNick;
				e.m_nAccountExp = d.m_nExp;
				e.m_sLeaderUnitID = d.m_sUnitID;
				e.m_nRank = rank;
				short star;
				e.m_sStar = w.StarsOn.TryGetValue(uid, out star) ? star : (short)0;
				e.m_bHide = false;
				e.m_bIsReplay = w.Replays.ContainsKey(uid);
				string best;
				e.m_strBestNick = w.BestNick.TryGetValue(uid, out best) ? best : string.Empty;
				foreach (KeyValuePair<byte, JArenaTeamInfo> t in a.SkirmishTeam)
				{
					List<JUnitInfo> units = new List<JUnitInfo>();
					foreach (long u in new[] { t.Value.m_nUnitUID1, t.Value.m_nUnitUID2, t.Value.m_nUnitUID3 })
					{
						JUnitInfo ui;
						if (u != -1 && d.m_dictUnit.TryGetValue(u, out ui))
							units.Add(ui);
					}
					e.m_dictUnitInfo[t.Key] = units;
				}
				e.m_jGuildSkillInfo = d.m_jGuildSkillInfo;
				e.m_dictAccountSkill = d.m_dictAccountSkill;
				e.m_dictSpiritActive = d.m_dictSpiritActive;
				list.Add(e);
			}
			return list;
		}

		static bool HasTeam(Account a)
		{
			foreach (JArenaTeamInfo t in a.SkirmishTeam.Values)
				if (!t.isEmpty)
					return true;
			return false;
		}

		/// <summary>GWarTeamSet_REQ (unit UIDs) -> OnGWarTeamSet_ACK: kept and echoed.</summary>
		[Handler(EEventID.eGWarTeamSet_REQ)]
		static JError TeamSet(Call c)
		{
			List<long> team = new List<long>();
			c.Req.Get(ref team);
			c.Account.GWarTeam = team;
			c.Ack.Put(team);
			return JError.eFRET_OK;
		}

		/// <summary>GWarJobList_REQ -> OnGWarJobList_ACK: the guild's members with their positions.</summary>
		[Handler(EEventID.eGWarJobList_REQ)]
		static JError JobList(Call c)
		{
			List<JGWarJobInfo> list = new List<JGWarJobInfo>();
			JGuildInfo g = Guild.Of(c.Account);
			if (g != null)
				foreach (int uid in g.m_dictGuildUserInfo.Keys)
				{
					Account a = Accounts.Get(uid);
					if (a != null)
						list.Add(new JGWarJobInfo { m_nAccountUID = uid, m_sUnitID = a.Data.m_sUnitID, m_strNick = a.Nick, m_nAccountExp = a.Data.m_nExp, m_byJob = a.GWarJob });
				}
			c.Ack.Put(list);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// GWarJobChange_REQ (member, position) -> OnGWarJobChange_ACK (member, position, the member
		/// who was commander and is a soldier now or -1): a master or sub-master sets a member's
		/// position; the guild has one commander.
		/// </summary>
		[Handler(EEventID.eGWarJobChange_REQ)]
		static JError JobChange(Call c)
		{
			int uid = -1; byte job = 0;
			c.Req.Get(ref uid).Get(ref job);
			JGuildInfo g = Guild.Of(c.Account);
			JGuildUserInfo me;
			Account target = Accounts.Get(uid);
			if (g == null || !g.m_dictGuildUserInfo.TryGetValue(c.Account.UID, out me) || (me.m_byGrade != Guild.Master && me.m_byGrade != Guild.SubMaster)
				|| target == null || !g.m_dictGuildUserInfo.ContainsKey(uid) || job < (byte)EGWarJob.eSoldier || job > (byte)EGWarJob.eCommander)
				return JError.eFRET_FAILED;
			int demoted = -1;
			if (job == (byte)EGWarJob.eCommander)
				foreach (int m in g.m_dictGuildUserInfo.Keys)
				{
					Account o = Accounts.Get(m);
					if (o != null && o != target && o.GWarJob == (byte)EGWarJob.eCommander)
					{
						o.GWarJob = (byte)EGWarJob.eSoldier;
						demoted = m;
					}
				}
			target.GWarJob = job;
			c.Ack.Put(uid).Put(job).Put(demoted);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// GWarDonateList_REQ (buff 1..4) -> OnGWarDonateList_ACK: the members who donated to the
		/// buffs in this war with their gold donations, the buff, and the guild's guild point row.
		/// </summary>
		[Handler(EEventID.eGWarDonateList_REQ)]
		static JError DonateList(Call c)
		{
			byte idx = 0;
			c.Req.Get(ref idx);
			JGuildInfo g = Guild.Of(c.Account);
			if (g == null)
				return JError.eFRET_FAILED;
			GuildWarState w = Of(g.m_nGuildUID);
			List<JGWarDonateInfo> list = new List<JGWarDonateInfo>();
			foreach (KeyValuePair<int, int[]> d in w.MemberDonate)
			{
				Account a = Accounts.Get(d.Key);
				if (a != null && g.m_dictGuildUserInfo.ContainsKey(d.Key))
					list.Add(Donation(d.Value, a.Data.m_sUnitID, a.Nick, a.Data.m_nExp));
			}
			c.Ack.Put(list).Put(idx).Put(Donation(w.PointDonate, -1, g.m_strGuildName, 0));
			return JError.eFRET_OK;
		}

		static JGWarDonateInfo Donation(int[] d, short unit, string nick, int exp)
		{
			return new JGWarDonateInfo { m_sUnitID = unit, m_strNick = nick, m_nAccountExp = exp, m_nGWarDonate1 = d[0], m_nGWarDonate2 = d[1], m_nGWarDonate3 = d[2], m_nGWarDonate4 = d[3] };
		}

		/// <summary>GuildWarSkirmishTeamSet_REQ (teams by 1..3) -> OnGuildWarSkirmishTeamSet_ACK: kept and echoed.</summary>
		[Handler(EEventID.eGuildWarSkirmishTeamSet_REQ)]
		static JError SkirmishTeamSet(Call c)
		{
			Dictionary<byte, JArenaTeamInfo> teams = new Dictionary<byte, JArenaTeamInfo>();
			c.Req.Get(ref teams);
			c.Account.SkirmishTeam = teams;
			c.Ack.Put(teams);
			return JError.eFRET_OK;
		}
	}
}
