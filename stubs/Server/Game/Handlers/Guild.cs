// Stand-in for the game server: guild requests and the guilds held in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JClass;
using JEvtSys;

namespace Server
{
	public partial class Account
	{
		/// <summary>The player's guild (-1 none); the chat and guild war servers group players by it.</summary>
		public int GuildUID = -1;
		/// <summary>The day the daily guild counts below belong to.</summary>
		public DateTime GuildDay;
		/// <summary>Gifts left to send today, and the members already given one today.</summary>
		public byte GuildGiftsLeft;
		public List<int> GuildGiftSentTo = new List<int>();
		/// <summary>Gifts received and not yet taken.</summary>
		public List<JGuildGift> GuildGifts = new List<JGuildGift>();
		/// <summary>Today's tribute (materials asked, rewards); null until the tribute list is asked for.</summary>
		public JGuildTributeTodayInfo Tribute;
	}

	/// <summary>
	/// Guilds: a player creates one for GuildCreateReqGold gold and becomes its master (grade 1;
	/// 2 member, 3 sub-master). Others find guilds in the list (every guild with room) or by name
	/// and join at once when the guild lets everyone in, else ask; the master accepts or rejects.
	/// Donations (GuildDonate sheet) turn gold into guild points and the player's donate points,
	/// up to DailyDonateMax points a day. Guild points pay the level-ups of the lobby (the next
	/// GuildLv row's GuildReqPoint), of the blacksmith (GongbangReqPoint; not above the lobby) and
	/// of a guild skill (GongbangSkillReqPoint; not above the blacksmith). A guild has every
	/// GuildSkill whose ReqLevel its level reaches. A member sends GiftCnt (GuildLv) gifts a day,
	/// one per member: the sender gets GuildGiftRewardGogi gogi, the receiver a gift of
	/// GuildGiftRewardGold gold to take. The tribute asks five materials a day (GuildTributeGroup
	/// of the account level, picked by weight, their GroupBox items); each one given adds tribute
	/// points; all five give the daily reward, StackRewardPoint points the stack reward
	/// (GuildTribute row of the level). A guild's info is sent as its member sees it: grade, own
	/// donations, gifts.
	/// </summary>
	public static class Guild
	{
		public const byte Master = 1, Member = (byte)JDefine.EGuildGrade.Normal, SubMaster = (byte)JDefine.EGuildGrade.SubMaster;
		/// <summary>Every guild by UID, as GuildList_ACK sends it (name, points, members...).</summary>
		public static readonly Dictionary<int, JGuildInfo> Guilds = new Dictionary<int, JGuildInfo>();
		/// <summary>Requests to join, by guild UID, then by account UID.</summary>
		static readonly Dictionary<int, Dictionary<int, JGuildJoinReqInfo>> s_requests = new Dictionary<int, Dictionary<int, JGuildJoinReqInfo>>();
		static int s_nextUID = 1;
		static long s_nextGift = 1;
		static readonly Random s_random = new Random();
		static readonly MethodInfo s_clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>The UID the next guild gets (kept with the guilds in the accounts file).</summary>
		public static int NextUID { get { return s_nextUID; } }

		/// <summary>The guilds read back from the accounts file (none when it held none); join requests are not kept.</summary>
		public static void Restore(Dictionary<int, JGuildInfo> guilds, int nextUID)
		{
			Guilds.Clear();
			s_requests.Clear();
			if (guilds == null)
				return;
			foreach (KeyValuePair<int, JGuildInfo> kv in guilds)
				Guilds[kv.Key] = kv.Value;
			s_nextUID = Math.Max(1, nextUID);
		}

		/// <summary>The guild of an account, null when none.</summary>
		public static JGuildInfo Of(Account a)
		{
			JGuildInfo g;
			return a.GuildUID != -1 && Guilds.TryGetValue(a.GuildUID, out g) ? g : null;
		}

		static JGuildUserInfo MemberOf(Account a)
		{
			JGuildInfo g = Of(a);
			JGuildUserInfo u;
			return g != null && g.m_dictGuildUserInfo.TryGetValue(a.UID, out u) ? u : null;
		}

		/// <summary>Master or sub-master of a guild.</summary>
		static bool IsOfficer(Account a)
		{
			JGuildUserInfo u = MemberOf(a);
			return u != null && (u.m_byGrade == Master || u.m_byGrade == SubMaster);
		}

		static Dictionary<string, string> LvRow(int lv)
		{
			return Sheets.Find("GuildLv", "GuildLv", lv.ToString());
		}

		/// <summary>Starts a new day of the account's daily guild counts.</summary>
		static void Daily(Account a)
		{
			if (a.GuildDay == Ranking.DayStart)
				return;
			a.GuildDay = Ranking.DayStart;
			JGuildInfo g = Of(a);
			Dictionary<string, string> lv = g != null ? LvRow(g.m_byGuildLv) : null;
			a.GuildGiftsLeft = (byte)(lv != null ? lv.Int("GiftCnt") : 0);
			a.GuildGiftSentTo.Clear();
			a.Tribute = null;
			JGuildUserInfo u = MemberOf(a);
			if (u != null)
				u.m_nTodayDonatePoint = 0;
		}

		static int Level(Account a)
		{
			return BattleRewards.Level("AccountLevel", a.Data.m_nExp);
		}

		static JGuildUserInfo NewMember(Account a, byte grade)
		{
			return new JGuildUserInfo
			{
				m_nAccountUID = a.UID,
				m_nAccountExp = a.Data.m_nExp,
				m_strNick = a.Nick,
				m_sUnitID = a.Data.m_sUnitID,
				m_byGrade = grade,
			};
		}

		/// <summary>Every skill the guild level reaches, at level 1 when new.</summary>
		static void LearnSkills(JGuildInfo g)
		{
			foreach (Dictionary<string, string> row in Sheets.Rows("GuildSkill"))
			{
				byte idx = (byte)row.Int("Index");
				if (row.Int("ReqLevel") <= g.m_byGuildLv && !g.m_dictGuildSkillLv.ContainsKey(idx))
					g.m_dictGuildSkillLv[idx] = 1;
			}
			if (!g.m_dictGuildSkillLv.ContainsKey(g.m_bySelGuildSkillIdx))
				foreach (byte idx in g.m_dictGuildSkillLv.Keys)
				{
					g.m_bySelGuildSkillIdx = idx;
					break;
				}
		}

		static void Join(Account a, JGuildInfo g, byte grade)
		{
			a.GuildUID = g.m_nGuildUID;
			g.m_dictGuildUserInfo[a.UID] = NewMember(a, grade);
			g.m_byUserCnt = (byte)g.m_dictGuildUserInfo.Count;
			foreach (Dictionary<int, JGuildJoinReqInfo> reqs in s_requests.Values)
				reqs.Remove(a.UID);
			a.GuildDay = DateTime.MinValue;
			Daily(a);
		}

		/// <summary>Takes the account out of its guild.</summary>
		public static void Leave(Account a)
		{
			JGuildInfo g = Of(a);
			if (g != null)
			{
				g.m_dictGuildUserInfo.Remove(a.UID);
				g.m_byUserCnt = (byte)g.m_dictGuildUserInfo.Count;
			}
			a.GuildUID = -1;
			a.GuildGifts.Clear();
		}

		/// <summary>The guild as one member sees it (null account or no guild: an empty guild, UID -1).</summary>
		public static JGuildInfo View(Account a)
		{
			JGuildInfo g = Of(a);
			if (g == null)
				return new JGuildInfo();
			Daily(a);
			JGuildInfo v = (JGuildInfo)s_clone.Invoke(g, null);
			JGuildUserInfo me = MemberOf(a);
			v.m_byGrade = me.m_byGrade;
			v.m_nTodayMyDonatePoint = me.m_nTodayDonatePoint;
			v.m_nMyDonatePoint = a.Data.m_nUserDonatePoint;
			v.m_nGuildWarPoint = a.Data.m_nGuildWarPoint;
			v.m_byGiftCnt = a.GuildGiftsLeft;
			v.m_nGiftGold = 0;
			foreach (JGuildGift gift in a.GuildGifts)
				v.m_nGiftGold += gift.m_nGiftGold;
			v.m_byReqCnt = (byte)Requests(g.m_nGuildUID).Count;
			v.m_dictGuildUserInfo = new Dictionary<int, JGuildUserInfo>();
			foreach (JGuildUserInfo u in g.m_dictGuildUserInfo.Values)
			{
				JGuildUserInfo c = (JGuildUserInfo)s_clone.Invoke(u, null);
				Account ua = Accounts.Get(u.m_nAccountUID);
				if (ua != null)
				{
					c.m_nAccountExp = ua.Data.m_nExp;
					c.m_sUnitID = ua.Data.m_sUnitID;
				}
				c.m_bGift = u.m_nAccountUID != a.UID && !a.GuildGiftSentTo.Contains(u.m_nAccountUID);
				v.m_dictGuildUserInfo[u.m_nAccountUID] = c;
			}
			return v;
		}

		static Dictionary<int, JGuildJoinReqInfo> Requests(int guildUID)
		{
			Dictionary<int, JGuildJoinReqInfo> reqs;
			if (!s_requests.TryGetValue(guildUID, out reqs))
				s_requests[guildUID] = reqs = new Dictionary<int, JGuildJoinReqInfo>();
			return reqs;
		}

		static JGuildRecommendInfo Recommend(JGuildInfo g)
		{
			short leader = -1;
			foreach (JGuildUserInfo u in g.m_dictGuildUserInfo.Values)
				if (u.m_byGrade == Master)
					leader = u.m_sUnitID;
			return new JGuildRecommendInfo
			{
				m_nGuildUID = g.m_nGuildUID,
				m_byGuildLv = g.m_byGuildLv,
				m_sUnitID = leader,
				m_strGuildName = g.m_strGuildName,
				m_strGuildNotice = g.m_strNotice,
				m_byUserCnt = (byte)g.m_dictGuildUserInfo.Count,
				m_byUserMaxCnt = g.m_byUserMaxCnt,
				m_jSetting = g.m_jSetting,
			};
		}

		/// <summary>GuildList_REQ -> OnGuildList_ACK (JNetClient.ArenaGuildAcks.cs): the player's guild (UID -1 none) and, without one, the guilds with room.</summary>
		[Handler(EEventID.eGuildList_REQ)]
		static JError GuildList(Call c)
		{
			List<JGuildRecommendInfo> list = new List<JGuildRecommendInfo>();
			if (Of(c.Account) == null)
				foreach (JGuildInfo g in Guilds.Values)
					if (g.m_dictGuildUserInfo.Count < g.m_byUserMaxCnt)
						list.Add(Recommend(g));
			c.Ack.Put(View(c.Account)).Put(list);
			return JError.eFRET_OK;
		}

		/// <summary>GuildCreate_REQ (name) -> gold left, the new guild. A name must be 3..GuildNameLimit characters and free.</summary>
		[Handler(EEventID.eGuildCreate_REQ)]
		static JError GuildCreate(Call c)
		{
			string name = string.Empty;
			c.Req.Get(ref name);
			name = name.Trim();
			if (name.Length < 3 || name.Length > Arena.Static("GuildNameLimit", 12))
				return JError.eFRET_FRIEND_SEARCH_WRONG_NICK_LEN;
			int price = Arena.Static("GuildCreateReqGold", 0);
			if (Of(c.Account) != null || c.Data.m_nGold < price)
				return JError.eFRET_FAILED;
			foreach (JGuildInfo o in Guilds.Values)
				if (string.Equals(o.m_strGuildName, name, StringComparison.OrdinalIgnoreCase))
					return JError.eFRET_ACCOUNT_ALREADY_EXIST;
			c.Data.m_nGold -= price;

			JGuildInfo g = new JGuildInfo();
			g.m_nGuildUID = s_nextUID++;
			g.m_strGuildName = name;
			g.m_byUserMaxCnt = (byte)LvRow(1).Int("UserMaxCnt", 20);
			g.m_jSetting.m_bAllJoin = true;
			LearnSkills(g);
			Guilds[g.m_nGuildUID] = g;
			Join(c.Account, g, Master);
			c.Ack.Put(c.Data.m_nGold).Put(View(c.Account));
			return JError.eFRET_OK;
		}

		/// <summary>GuildSearch_REQ (text) -> the guilds whose name holds the text.</summary>
		[Handler(EEventID.eGuildSearch_REQ)]
		static JError GuildSearch(Call c)
		{
			string text = string.Empty;
			c.Req.Get(ref text);
			List<JGuildRecommendInfo> list = new List<JGuildRecommendInfo>();
			foreach (JGuildInfo g in Guilds.Values)
				if (g.m_strGuildName.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
					list.Add(Recommend(g));
			c.Ack.Put(list);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// GuildJoinReq_REQ (guild UID) -> bool joined (the client then joins the guild chat), the
		/// guild joined (UID -1 when only asked). Refused below the guild's level limit or when full.
		/// </summary>
		[Handler(EEventID.eGuildJoinReq_REQ)]
		static JError GuildJoinReq(Call c)
		{
			int uid = 0;
			c.Req.Get(ref uid);
			JGuildInfo g;
			if (Of(c.Account) != null || !Guilds.TryGetValue(uid, out g) || Level(c.Account) < g.m_jSetting.m_byLimitLv
				|| g.m_dictGuildUserInfo.Count >= g.m_byUserMaxCnt)
				return JError.eFRET_FAILED;
			if (g.m_jSetting.m_bAllJoin)
			{
				Join(c.Account, g, Member);
				c.Ack.Put(true).Put(View(c.Account));
				return JError.eFRET_OK;
			}
			Requests(uid)[c.Account.UID] = new JGuildJoinReqInfo
			{
				m_nAccountUID = c.Account.UID,
				m_nAccountExp = c.Data.m_nExp,
				m_strNick = c.Account.Nick,
				m_sUnitID = c.Data.m_sUnitID,
			};
			c.Ack.Put(false).Put(new JGuildInfo());
			return JError.eFRET_OK;
		}

		/// <summary>GuildJoinMasterList_REQ -> the requests to join the officer's guild.</summary>
		[Handler(EEventID.eGuildJoinMasterList_REQ)]
		static JError GuildJoinMasterList(Call c)
		{
			if (!IsOfficer(c.Account))
				return JError.eFRET_FAILED;
			c.Ack.Put(new List<JGuildJoinReqInfo>(Requests(c.Account.GuildUID).Values));
			return JError.eFRET_OK;
		}

		/// <summary>GuildJoinAccept_REQ (account UID) -> the new member (the client then tells the chat server).</summary>
		[Handler(EEventID.eGuildJoinAccept_REQ)]
		static JError GuildJoinAccept(Call c)
		{
			int uid = 0;
			c.Req.Get(ref uid);
			JGuildInfo g = Of(c.Account);
			Account joiner = Accounts.Get(uid);
			if (!IsOfficer(c.Account) || joiner == null || !Requests(g.m_nGuildUID).ContainsKey(uid))
				return JError.eFRET_FAILED;
			Requests(g.m_nGuildUID).Remove(uid);
			if (Of(joiner) != null || g.m_dictGuildUserInfo.Count >= g.m_byUserMaxCnt)
				return JError.eFRET_FAILED;
			Join(joiner, g, Member);
			c.Ack.Put(g.m_dictGuildUserInfo[uid]);
			return JError.eFRET_OK;
		}

		/// <summary>GuildJoinReject_REQ (account UID) -> the account UID.</summary>
		[Handler(EEventID.eGuildJoinReject_REQ)]
		static JError GuildJoinReject(Call c)
		{
			int uid = 0;
			c.Req.Get(ref uid);
			if (!IsOfficer(c.Account) || !Requests(c.Account.GuildUID).Remove(uid))
				return JError.eFRET_FAILED;
			c.Ack.Put(uid);
			return JError.eFRET_OK;
		}

		/// <summary>GuildWithdrawal_REQ -> nothing; the master cannot leave (he disperses).</summary>
		[Handler(EEventID.eGuildWithdrawal_REQ)]
		static JError GuildWithdrawal(Call c)
		{
			JGuildUserInfo me = MemberOf(c.Account);
			if (me == null || me.m_byGrade == Master)
				return JError.eFRET_FAILED;
			Leave(c.Account);
			return JError.eFRET_OK;
		}

		/// <summary>GuildKick_REQ (account UID) -> the account UID; an officer kicks a member of a lower rank.</summary>
		[Handler(EEventID.eGuildKick_REQ)]
		static JError GuildKick(Call c)
		{
			int uid = 0;
			c.Req.Get(ref uid);
			JGuildUserInfo me = MemberOf(c.Account), target;
			JGuildInfo g = Of(c.Account);
			Account kicked = Accounts.Get(uid);
			if (!IsOfficer(c.Account) || kicked == null || !g.m_dictGuildUserInfo.TryGetValue(uid, out target)
				|| target.m_byGrade == Master || (me.m_byGrade == SubMaster && target.m_byGrade == SubMaster))
				return JError.eFRET_FAILED;
			Leave(kicked);
			c.Ack.Put(uid);
			return JError.eFRET_OK;
		}

		/// <summary>GuildDisperse_REQ -> nothing; the master ends the guild, every member leaves it.</summary>
		[Handler(EEventID.eGuildDisperse_REQ)]
		static JError GuildDisperse(Call c)
		{
			JGuildUserInfo me = MemberOf(c.Account);
			if (me == null || me.m_byGrade != Master)
				return JError.eFRET_FAILED;
			JGuildInfo g = Of(c.Account);
			foreach (int uid in new List<int>(g.m_dictGuildUserInfo.Keys))
			{
				Account a = Accounts.Get(uid);
				if (a != null)
					Leave(a);
			}
			Guilds.Remove(g.m_nGuildUID);
			s_requests.Remove(g.m_nGuildUID);
			return JError.eFRET_OK;
		}

		/// <summary>GuildDonate_REQ (type) -> gold left, guild points, the player's donate points.</summary>
		[Handler(EEventID.eGuildDonate_REQ)]
		static JError GuildDonate(Call c)
		{
			byte type = 0;
			c.Req.Get(ref type);
			Dictionary<string, string> row = Sheets.Find("GuildDonate", "Type", type.ToString());
			JGuildInfo g = Of(c.Account);
			if (row == null || g == null)
				return JError.eFRET_FAILED;
			Daily(c.Account);
			JGuildUserInfo me = MemberOf(c.Account);
			int gold = row.Int("ReqGold"), point = row.Int("DonatePoint");
			if (c.Data.m_nGold < gold || me.m_nTodayDonatePoint >= Arena.Static("DailyDonateMax", 100))
				return JError.eFRET_FAILED;
			c.Data.m_nGold -= gold;
			g.m_nDonatePoint += point;
			c.Data.m_nUserDonatePoint += point;
			me.m_nTodayDonatePoint += point;
			c.Ack.Put(c.Data.m_nGold).Put(g.m_nDonatePoint).Put(c.Data.m_nUserDonatePoint);
			Quests.Progress(c, JDict.EQuestGoalType.eDaily_guild_donate_count, 1);
			return JError.eFRET_OK;
		}

		/// <summary>GuildNotice_REQ (greeting) -> nothing: the guild's greeting (its short notice).</summary>
		[Handler(EEventID.eGuildNotice_REQ)]
		static JError GuildNotice(Call c)
		{
			string text = string.Empty;
			c.Req.Get(ref text);
			if (!IsOfficer(c.Account))
				return JError.eFRET_FAILED;
			Of(c.Account).m_strNotice = text;
			return JError.eFRET_OK;
		}

		/// <summary>GuildNoticeLong_REQ (notice) -> nothing: the notice board of the guild.</summary>
		[Handler(EEventID.eGuildNoticeLong_REQ)]
		static JError GuildNoticeLong(Call c)
		{
			string text = string.Empty;
			c.Req.Get(ref text);
			if (!IsOfficer(c.Account))
				return JError.eFRET_FAILED;
			Of(c.Account).m_strNoticeLong = text;
			return JError.eFRET_OK;
		}

		/// <summary>GuildJoinStateChange_REQ (JGuildSetting) -> the setting stored.</summary>
		[Handler(EEventID.eGuildJoinStateChange_REQ)]
		static JError GuildJoinStateChange(Call c)
		{
			JGuildSetting s = new JGuildSetting();
			c.Req.Get(ref s);
			if (!IsOfficer(c.Account))
				return JError.eFRET_FAILED;
			Of(c.Account).m_jSetting = s;
			c.Ack.Put(s);
			return JError.eFRET_OK;
		}

		/// <summary>Takes the price of the next level (column of the next GuildLv row) from the guild points; false if unpaid.</summary>
		static bool PayLevelUp(JGuildInfo g, int level, string column)
		{
			Dictionary<string, string> next = LvRow(level + 1);
			if (next == null || g.m_nDonatePoint < next.Int(column))
				return false;
			g.m_nDonatePoint -= next.Int(column);
			return true;
		}

		/// <summary>GuildLvUp_REQ -> guild points left, the new member limit; the guild learns the skills of its new level.</summary>
		[Handler(EEventID.eGuildLvUp_REQ)]
		static JError GuildLvUp(Call c)
		{
			JGuildInfo g = Of(c.Account);
			if (!IsOfficer(c.Account) || !PayLevelUp(g, g.m_byGuildLv, "GuildReqPoint"))
				return JError.eFRET_FAILED;
			g.m_byGuildLv++;
			g.m_byUserMaxCnt = (byte)LvRow(g.m_byGuildLv).Int("UserMaxCnt", g.m_byUserMaxCnt);
			LearnSkills(g);
			c.Ack.Put(g.m_nDonatePoint).Put(g.m_byUserMaxCnt);
			return JError.eFRET_OK;
		}

		/// <summary>GuildGongbangLvUp_REQ -> guild points left (the blacksmith stays at most at the guild level).</summary>
		[Handler(EEventID.eGuildGongbangLvUp_REQ)]
		static JError GuildGongbangLvUp(Call c)
		{
			JGuildInfo g = Of(c.Account);
			if (!IsOfficer(c.Account) || g.m_byGongbangLv >= g.m_byGuildLv || !PayLevelUp(g, g.m_byGongbangLv, "GongbangReqPoint"))
				return JError.eFRET_FAILED;
			g.m_byGongbangLv++;
			c.Ack.Put(g.m_nDonatePoint);
			return JError.eFRET_OK;
		}

		/// <summary>GuildGongbangSkillLvUp_REQ (skill) -> guild points left, the skill raised (at most to the blacksmith level).</summary>
		[Handler(EEventID.eGuildGongbangSkillLvUp_REQ)]
		static JError GuildGongbangSkillLvUp(Call c)
		{
			byte idx = 0;
			c.Req.Get(ref idx);
			JGuildInfo g = Of(c.Account);
			byte lv;
			if (!IsOfficer(c.Account) || !g.m_dictGuildSkillLv.TryGetValue(idx, out lv) || lv >= g.m_byGongbangLv
				|| !PayLevelUp(g, lv, "GongbangSkillReqPoint"))
				return JError.eFRET_FAILED;
			g.m_dictGuildSkillLv[idx] = (byte)(lv + 1);
			c.Ack.Put(g.m_nDonatePoint).Put(idx);
			return JError.eFRET_OK;
		}

		/// <summary>GuildSkillIdxSel_REQ (skill) -> the skill the guild uses now.</summary>
		[Handler(EEventID.eGuildSkillIdxSel_REQ)]
		static JError GuildSkillIdxSel(Call c)
		{
			byte idx = 0;
			c.Req.Get(ref idx);
			JGuildInfo g = Of(c.Account);
			if (!IsOfficer(c.Account) || !g.m_dictGuildSkillLv.ContainsKey(idx))
				return JError.eFRET_FAILED;
			g.m_bySelGuildSkillIdx = idx;
			c.Ack.Put(idx);
			return JError.eFRET_OK;
		}

		/// <summary>GuildMasterDelegate_REQ (account UID) -> the new master; the old one becomes a member.</summary>
		[Handler(EEventID.eGuildMasterDelegate_REQ)]
		static JError GuildMasterDelegate(Call c)
		{
			int uid = 0;
			c.Req.Get(ref uid);
			JGuildUserInfo me = MemberOf(c.Account), target;
			if (me == null || me.m_byGrade != Master || uid == c.Account.UID || !Of(c.Account).m_dictGuildUserInfo.TryGetValue(uid, out target))
				return JError.eFRET_FAILED;
			target.m_byGrade = Master;
			me.m_byGrade = Member;
			c.Ack.Put(uid);
			return JError.eFRET_OK;
		}

		static JError SetGrade(Call c, byte from, byte to)
		{
			int uid = 0;
			c.Req.Get(ref uid);
			JGuildUserInfo me = MemberOf(c.Account), target;
			if (me == null || me.m_byGrade != Master || !Of(c.Account).m_dictGuildUserInfo.TryGetValue(uid, out target) || target.m_byGrade != from)
				return JError.eFRET_FAILED;
			target.m_byGrade = to;
			c.Ack.Put(uid);
			return JError.eFRET_OK;
		}

		/// <summary>GuildSubMasterAppoint_REQ / GuildSubMasterCancel_REQ (account UID) -> the account UID; the master names or drops a sub-master.</summary>
		[Handler(EEventID.eGuildSubMasterAppoint_REQ)]
		static JError GuildSubMasterAppoint(Call c) { return SetGrade(c, Member, SubMaster); }

		[Handler(EEventID.eGuildSubMasterCancel_REQ)]
		static JError GuildSubMasterCancel(Call c) { return SetGrade(c, SubMaster, Member); }

		/// <summary>GuildGiftSend_REQ (account UID) -> the member, gogi after the sender's reward, gifts left.</summary>
		[Handler(EEventID.eGuildGiftSend_REQ)]
		static JError GuildGiftSend(Call c)
		{
			int uid = 0;
			c.Req.Get(ref uid);
			JGuildInfo g = Of(c.Account);
			Account to = Accounts.Get(uid);
			if (g == null || to == null || uid == c.Account.UID || !g.m_dictGuildUserInfo.ContainsKey(uid))
				return JError.eFRET_FAILED;
			Daily(c.Account);
			if (c.Account.GuildGiftsLeft == 0 || c.Account.GuildGiftSentTo.Contains(uid))
				return JError.eFRET_FAILED;
			c.Account.GuildGiftsLeft--;
			c.Account.GuildGiftSentTo.Add(uid);
			c.Data.m_sGogi += (short)Arena.Static("GuildGiftRewardGogi", 20);
			to.GuildGifts.Add(new JGuildGift { m_nUID = s_nextGift++, m_nGiftGold = Arena.Static("GuildGiftRewardGold", 20000), m_strNick = c.Account.Nick });
			c.Ack.Put(uid).Put(c.Data.m_sGogi).Put(c.Account.GuildGiftsLeft);
			return JError.eFRET_OK;
		}

		/// <summary>GuildGiftList_REQ -> the gifts received.</summary>
		[Handler(EEventID.eGuildGiftList_REQ)]
		static JError GuildGiftList(Call c)
		{
			c.Ack.Put(c.Account.GuildGifts);
			return JError.eFRET_OK;
		}

		/// <summary>GuildGiftReceive_REQ (gift UID) -> gold after taking it, the gift UID.</summary>
		[Handler(EEventID.eGuildGiftReceive_REQ)]
		static JError GuildGiftReceive(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			JGuildGift gift = c.Account.GuildGifts.Find(x => x.m_nUID == uid);
			if (gift == null)
				return JError.eFRET_FAILED;
			c.Account.GuildGifts.Remove(gift);
			c.Data.m_nGold += gift.m_nGiftGold;
			c.Ack.Put(c.Data.m_nGold).Put(uid);
			return JError.eFRET_OK;
		}

		/// <summary>GuildGiftReceiveAll_REQ -> gold after taking every gift, their UIDs.</summary>
		[Handler(EEventID.eGuildGiftReceiveAll_REQ)]
		static JError GuildGiftReceiveAll(Call c)
		{
			List<long> uids = new List<long>();
			foreach (JGuildGift gift in c.Account.GuildGifts)
			{
				c.Data.m_nGold += gift.m_nGiftGold;
				uids.Add(gift.m_nUID);
			}
			c.Account.GuildGifts.Clear();
			c.Ack.Put(c.Data.m_nGold).Put(uids);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// A member's guild ranking scores: those he holds now in the arena (unit battle), Lenus and
		/// the Heltant defence (attack + defence); the stand-in keeps no guild war score per member.
		/// </summary>
		static JGuildRankUserScore RankScore(JGuildUserInfo u)
		{
			JGuildRankUserScore s = new JGuildRankUserScore { m_strNick = u.m_strNick, m_sLeaderUnitID = u.m_sUnitID, m_sAccountLv = (short)BattleRewards.Level("AccountLevel", u.m_nAccountExp) };
			Account a = Accounts.Get(u.m_nAccountUID);
			if (a != null)
			{
				s.m_nUnitBattleScore = a.ArenaScore;
				s.m_nLenusScore = a.LenusRank.m_nScore;
				s.m_nHelDefScore = a.HDAttackScore + a.HDDefScore;
			}
			s.m_nTotalScore = s.m_nGuildWarScore + s.m_nUnitBattleScore + s.m_nLenusScore + s.m_nHelDefScore;
			return s;
		}

		/// <summary>
		/// GuildRank_REQ (guild UID) -> this week's guild list, the guild's place and score, then last
		/// week's the same (the stand-in keeps no weeks: the same list). A guild's scores are its
		/// members' summed; places by total score, ties by age.
		/// </summary>
		[Handler(EEventID.eGuildRank_REQ)]
		static JError GuildRank(Call c)
		{
			int uid = 0;
			c.Req.Get(ref uid);
			List<JGuildRankScore> list = new List<JGuildRankScore>();
			foreach (JGuildInfo g in Guilds.Values)
			{
				JGuildRankScore r = new JGuildRankScore { m_sDBIdx = Ports.ServerUID, m_nGuildUID = g.m_nGuildUID, m_strGuildName = g.m_strGuildName, m_byGuildLv = g.m_byGuildLv };
				foreach (JGuildUserInfo u in g.m_dictGuildUserInfo.Values)
				{
					JGuildRankUserScore s = RankScore(u);
					r.m_nGuildWarScore += s.m_nGuildWarScore;
					r.m_nUnitBattleScore += s.m_nUnitBattleScore;
					r.m_nLenusScore += s.m_nLenusScore;
					r.m_nHelDefScore += s.m_nHelDefScore;
					r.m_nScore += s.m_nTotalScore;
				}
				list.Add(r);
			}
			list = list.OrderByDescending(r => r.m_nScore).ToList();
			int rank = 0, score = 0;
			for (int i = 0; i < list.Count; i++)
			{
				list[i].m_nRank = i + 1;
				if (list[i].m_nGuildUID == uid)
				{
					rank = i + 1;
					score = list[i].m_nScore;
				}
			}
			c.Ack.Put(list).Put(rank).Put(score).Put(list).Put(rank).Put(score);
			return JError.eFRET_OK;
		}

		/// <summary>GuildRankDetail_REQ (bool this week) -> the members' scores.</summary>
		[Handler(EEventID.eGuildRankDetail_REQ)]
		static JError GuildRankDetail(Call c)
		{
			List<JGuildRankUserScore> list = new List<JGuildRankUserScore>();
			JGuildInfo g = Of(c.Account);
			if (g != null)
				foreach (JGuildUserInfo u in g.m_dictGuildUserInfo.Values)
					list.Add(RankScore(u));
			c.Ack.Put(list);
			return JError.eFRET_OK;
		}
			/// <summary>The GuildTribute row of an account level: the one with the highest ReqLevel not above it.</summary>
		static Dictionary<string, string> TributeRow(int level)
		{
			Dictionary<string, string> best = null;
			foreach (Dictionary<string, string> row in Sheets.Rows("GuildTribute"))
				if (level >= row.Int("ReqLevel") && (best == null || row.Int("ReqLevel") > best.Int("ReqLevel")))
					best = row;
			return best;
		}

		static JRewardInfo Reward(Dictionary<string, string> row, string prefix)
		{
			return new JRewardInfo((byte)row.Int(prefix + "Type"), (short)row.Int(prefix + "ID"), row.Int(prefix + "Value"));
		}

		/// <summary>
		/// Today's tribute of the account: five groups of its level picked by PickWeight, each asking
		/// the item of its GroupBox in a count worth about the row's TotalWorth (x0.75..1.5, by the
		/// group's Worth), as DictGuild.GetGuildTributeUpdateInfo rolls them.
		/// </summary>
		static JGuildTributeTodayInfo Tribute(Account a)
		{
			Daily(a);
			if (a.Tribute != null)
				return a.Tribute;
			JGuildTributeTodayInfo t = new JGuildTributeTodayInfo();
			t.m_sStackPoint = 0;
			Dictionary<string, string> db = TributeRow(Level(a));
			List<Dictionary<string, string>> groups = new List<Dictionary<string, string>>();
			int total = 0;
			foreach (Dictionary<string, string> g in Sheets.Rows("GuildTributeGroup"))
				if (Level(a) >= g.Int("MinLevel") && Level(a) <= g.Int("MaxLevel"))
				{
					groups.Add(g);
					total += g.Int("PickWeight");
				}
			if (db != null && groups.Count > 0)
			{
				t.m_jDailyReward = Reward(db, "DailyReward");
				t.m_jTributeReward = Reward(db, "StackReward");
				for (int i = 0; i < t.m_arNeedItem.Length; i++)
				{
					int roll = s_random.Next(total), j = 0;
					for (int sum = groups[0].Int("PickWeight"); roll >= sum && j < groups.Count - 1; sum += groups[++j].Int("PickWeight")) { }
					Dictionary<string, string> g = groups[j];
					Dictionary<string, string> box = Sheets.Find("GroupBox", "GroupBoxID", g.Str("GroupBoxID"));
					int worth = s_random.Next((int)(db.Int("TotalWorth") * 0.75f), (int)(db.Int("TotalWorth") * 1.5f));
					int cnt = Math.Max(1, (int)Math.Round((float)worth / Math.Max(1, g.Int("Worth"))));
					JRewardInfo need = new JRewardInfo((byte)box.Int("RewardType"), (short)box.Int("RewardID_1"), cnt);
					t.m_arNeedItem[i] = new JGuildTributeItem((byte)i, need, (short)g.Int("TributePoint"), (short)g.Int("HelpTributePoint"));
				}
			}
			a.Tribute = t;
			return t;
		}

		/// <summary>GuildTribute_List_REQ -> today's tribute.</summary>
		[Handler(EEventID.eGuildTribute_List_REQ)]
		static JError GuildTributeList(Call c)
		{
			if (Of(c.Account) == null)
				return JError.eFRET_FAILED;
			c.Ack.Put(Tribute(c.Account));
			return JError.eFRET_OK;
		}

		static JError HelpState(Call c, JGuildTributeItem.EState from, JGuildTributeItem.EState to)
		{
			byte idx = 0;
			c.Req.Get(ref idx);
			JGuildTributeTodayInfo t = Tribute(c.Account);
			if (idx >= t.m_arNeedItem.Length || t.m_arNeedItem[idx].m_eState != from)
				return JError.eFRET_FAILED;
			t.m_arNeedItem[idx].m_eState = to;
			c.Ack.Put(idx);
			return JError.eFRET_OK;
		}

		/// <summary>GuildTribute_HelpRequest_REQ / _HelpCancel_REQ (item index) -> the index; the guild is asked for the item, or no more.</summary>
		[Handler(EEventID.eGuildTribute_HelpRequest_REQ)]
		static JError GuildTributeHelpRequest(Call c) { return HelpState(c, JGuildTributeItem.EState.eReady, JGuildTributeItem.EState.eRequest); }

		[Handler(EEventID.eGuildTribute_HelpCancel_REQ)]
		static JError GuildTributeHelpCancel(Call c) { return HelpState(c, JGuildTributeItem.EState.eRequest, JGuildTributeItem.EState.eReady); }

		/// <summary>GuildTribute_HelpList_REQ -> the other members' items asked for.</summary>
		[Handler(EEventID.eGuildTribute_HelpList_REQ)]
		static JError GuildTributeHelpList(Call c)
		{
			List<JGuildTributeReqInfo> list = new List<JGuildTributeReqInfo>();
			JGuildInfo g = Of(c.Account);
			if (g != null)
				foreach (int uid in g.m_dictGuildUserInfo.Keys)
				{
					Account o = Accounts.Get(uid);
					if (o == null || o == c.Account || o.Tribute == null || o.GuildDay != Ranking.DayStart)
						continue;
					JGuildTributeReqInfo req = new JGuildTributeReqInfo { m_nAccountUID = uid, m_strNick = o.Nick, m_sUserUnitID = o.Data.m_sUnitID, m_nAccountLv = Level(o) };
					foreach (JGuildTributeItem item in o.Tribute.m_arNeedItem)
						if (item.m_eState == JGuildTributeItem.EState.eRequest || item.m_eState == JGuildTributeItem.EState.eRequestComplete)
							req.m_listReqItems.Add(item);
					if (req.m_listReqItems.Count > 0)
						list.Add(req);
				}
			c.Ack.Put(list);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// GuildTribute_REQ (account UID, item index) -> the account UID, the index, the items paid,
		/// the payer's tribute points, the payer's nick. One's own item gives TributePoint points; an
		/// item another member asked for gives HelpTributePoint.
		/// </summary>
		[Handler(EEventID.eGuildTribute_REQ)]
		static JError GuildTributeGive(Call c)
		{
			int uid = 0;
			byte idx = 0;
			c.Req.Get(ref uid).Get(ref idx);
			Account owner = Accounts.Get(uid);
			bool own = owner == c.Account;
			if (owner == null || Of(c.Account) == null || owner.GuildUID != c.Account.GuildUID)
				return JError.eFRET_FAILED;
			JGuildTributeTodayInfo t = Tribute(owner);
			if (idx >= t.m_arNeedItem.Length)
				return JError.eFRET_FAILED;
			JGuildTributeItem item = t.m_arNeedItem[idx];
			if (item.isComplete || (!own && item.m_eState != JGuildTributeItem.EState.eRequest)
				|| !Rewards.Pay(c.Account, item.m_jNeedItem.m_byRewardType, item.m_jNeedItem.m_sRewardID, item.m_jNeedItem.m_nRewardValue, null))
				return JError.eFRET_FAILED;
			item.m_eState = own ? JGuildTributeItem.EState.eComplete : JGuildTributeItem.EState.eRequestComplete;
			item.m_strTributeUserNick = c.Account.Nick;
			item.m_sTributeUserUnitID = c.Data.m_sUnitID;
			JGuildTributeTodayInfo mine = Tribute(c.Account);
			mine.m_sStackPoint += (short)(own ? item.m_sTributePoint : item.m_sHelpTributePoint);
			// InsertItem adds the count: the stack's change.
			JResultInfo paid = Units.Stack(c.Account, (JConst.RewardType)item.m_jNeedItem.m_byRewardType, item.m_jNeedItem.m_sRewardID);
			paid.m_nCurCount = -item.m_jNeedItem.m_nRewardValue;
			c.Ack.Put(uid).Put(idx).Put(new List<JResultInfo> { paid }).Put(mine.m_sStackPoint).Put(c.Account.Nick);
			return JError.eFRET_OK;
		}

		/// <summary>GuildTribute_DailyReward_REQ -> the daily reward (items, money), once all five items are given.</summary>
		[Handler(EEventID.eGuildTribute_DailyReward_REQ)]
		static JError GuildTributeDailyReward(Call c)
		{
			JGuildTributeTodayInfo t = Tribute(c.Account);
			if (!t.isComplete || t.m_bDailyRewardGet)
				return JError.eFRET_FAILED;
			t.m_bDailyRewardGet = true;
			JDropInfo drop = new JDropInfo();
			List<JMoneyInfo> money = new List<JMoneyInfo>();
			Rewards.Give(c.Account, t.m_jDailyReward.m_byRewardType, t.m_jDailyReward.m_sRewardID, t.m_jDailyReward.m_nRewardValue, drop, money);
			c.Ack.Put(drop).Put(money);
			return JError.eFRET_OK;
		}

		/// <summary>GuildTribute_StackReward_REQ -> the stack reward (items, money), the next one, the points left (StackRewardPoint are spent).</summary>
		[Handler(EEventID.eGuildTribute_StackReward_REQ)]
		static JError GuildTributeStackReward(Call c)
		{
			JGuildTributeTodayInfo t = Tribute(c.Account);
			Dictionary<string, string> db = TributeRow(Level(c.Account));
			if (db == null || t.m_sStackPoint < db.Int("StackRewardPoint"))
				return JError.eFRET_FAILED;
			t.m_sStackPoint -= (short)db.Int("StackRewardPoint");
			JDropInfo drop = new JDropInfo();
			List<JMoneyInfo> money = new List<JMoneyInfo>();
			JRewardInfo r = Reward(db, "StackReward");
			Rewards.Give(c.Account, r.m_byRewardType, r.m_sRewardID, r.m_nRewardValue, drop, money);
			c.Ack.Put(drop).Put(money).Put(r).Put(t.m_sStackPoint);
			return JError.eFRET_OK;
		}
	}
}
