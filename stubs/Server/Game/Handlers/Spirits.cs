// Stand-in for the game server: spirits: summoning a spirit from its stones, growing its grade, levelling its passive skills and choosing the active spirits.
using System;
using System.Collections.Generic;
using JClass;
using JEvtSys;
using UtilSys;

namespace Server
{
	static class Spirits
	{
		static JSpiritInfo Spirit(Call c, long uid)
		{
			JSpiritInfo s;
			return c.Data.m_dictSpirit.TryGetValue(uid, out s) ? s : null;
		}

		/// <summary>The spirit stones of a spirit id taken (a negative count, as the replies carry them: the client adds them).</summary>
		static JSpiritStoneInfo Taken(Call c, short id, int count)
		{
			JSpiritStoneInfo taken = new JSpiritStoneInfo { m_nSpiritStoneUID = -1, m_sSpiritStoneID = id, m_nSpiritStoneCnt = -count };
			foreach (JSpiritStoneInfo s in c.Data.m_dictSpiritStone.Values)
				if (s.m_sSpiritStoneID == id)
					taken.m_nSpiritStoneUID = s.m_nSpiritStoneUID;
			return taken;
		}

		/// <summary>
		/// SpiritCreate_REQ (spirit id) -> OnSpiritCreate_ACK (as Info.Checker_SpiritSummon allows
		/// it): a spirit not owned yet whose children (the spirits naming it as HighRankSpiritID) are
		/// all owned is made of the SpiritGrade TotReqPieceCnt of its Class in its stones; it starts
		/// at that grade with its passive skills at level 1. The spirit and the stones taken.
		/// </summary>
		[Handler(EEventID.eSpiritCreate_REQ)]
		static JError SpiritCreate(Call c)
		{
			short id = 0;
			c.Req.Get(ref id);
			Dictionary<string, string> row = Sheets.Find("Spirit", "SpiritID", id.ToString());
			Dictionary<string, string> grade = row != null ? Sheets.Find("SpiritGrade", "Grade", row.Str("Class")) : null;
			if (grade == null)
				return JError.eFRET_FAILED;
			foreach (JSpiritInfo s in c.Data.m_dictSpirit.Values)
				if ((short)s.m_sSpiritID == id)
					return JError.eFRET_FAILED;
			foreach (Dictionary<string, string> child in Sheets.FindAll("Spirit", "HighRankSpiritID", id.ToString()))
				if (!Owned(c, (short)child.Int("SpiritID")))
					return JError.eFRET_FAILED;
			int need = grade.Int("TotReqPieceCnt");
			if (!Rewards.Pay(c.Account, (byte)EMoneyType.eSpiritStone, id, need, null))
				return JError.eFRET_FAILED;
			JSpiritInfo spirit = new JSpiritInfo { m_nSpiritUID = Rewards.NewUID(c.Account), m_sSpiritID = id, m_bySpiritGrade = (byte)grade.Int("Grade") };
			for (int n = 1; row.Int("SkillID" + n, -1) > 0; n++)
				spirit.m_listPassiveLv.Add((byte)1);
			c.Data.m_dictSpirit[spirit.m_nSpiritUID] = spirit;
			c.Ack.Put(spirit).Put(Taken(c, id, need));
			return JError.eFRET_OK;
		}

		static bool Owned(Call c, short id)
		{
			foreach (JSpiritInfo s in c.Data.m_dictSpirit.Values)
				if ((short)s.m_sSpiritID == id)
					return true;
			return false;
		}

		/// <summary>SpiritGrowth_REQ (spirit UID) -> OnSpiritGrowth_ACK (Info.Checker_SpiritGrowth): the next SpiritGrade for its ReqPieceCnt stones and ReqGold; the grade, the stones taken and the gold.</summary>
		[Handler(EEventID.eSpiritGrowth_REQ)]
		static JError SpiritGrowth(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			JSpiritInfo spirit = Spirit(c, uid);
			Dictionary<string, string> next = spirit != null ? Sheets.Find("SpiritGrade", "Grade", ((byte)spirit.m_bySpiritGrade + 1).ToString()) : null;
			short id = spirit != null ? (short)spirit.m_sSpiritID : (short)-1;
			if (next == null || c.Data.m_nGold < next.Int("ReqGold") || !Rewards.Pay(c.Account, (byte)EMoneyType.eSpiritStone, id, next.Int("ReqPieceCnt"), null))
				return JError.eFRET_FAILED;
			c.Data.m_nGold -= next.Int("ReqGold");
			spirit.m_bySpiritGrade = (byte)next.Int("Grade");
			c.Ack.Put(uid).Put((byte)spirit.m_bySpiritGrade).Put(Taken(c, id, next.Int("ReqPieceCnt"))).Put(c.Data.m_nGold);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Spirit_PassiveLvup_REQ (spirit UID, skill index) -> OnSpirit_PassiveLvup_ACK: a passive
		/// skill its grade has opened (SpiritGrade SkillCnt) goes up one level, below the account
		/// level, for the SpiritSkillLevel gold of the new level and the spirit's Class (GoldN).
		/// </summary>
		[Handler(EEventID.eSpirit_PassiveLvup_REQ)]
		static JError SpiritPassiveLvup(Call c)
		{
			long uid = 0; int idx = 0;
			c.Req.Get(ref uid).Get(ref idx);
			JSpiritInfo spirit = Spirit(c, uid);
			Dictionary<string, string> row = spirit != null ? Sheets.Find("Spirit", "SpiritID", ((short)spirit.m_sSpiritID).ToString()) : null;
			Dictionary<string, string> grade = spirit != null ? Sheets.Find("SpiritGrade", "Grade", ((byte)spirit.m_bySpiritGrade).ToString()) : null;
			if (row == null || grade == null || idx < 0 || idx >= spirit.m_listPassiveLv.Count || idx >= grade.Int("SkillCnt"))
				return JError.eFRET_FAILED;
			int lv = (byte)spirit.m_listPassiveLv[idx];
			Dictionary<string, string> cost = Sheets.Find("SpiritSkillLevel", "Level", (lv + 1).ToString());
			if (cost == null || lv >= Units.AccountLevel(c.Account) || c.Data.m_nGold < cost.Int("Gold" + row.Int("Class")))
				return JError.eFRET_FAILED;
			c.Data.m_nGold -= cost.Int("Gold" + row.Int("Class"));
			spirit.m_listPassiveLv[idx] = (byte)(lv + 1);
			c.Ack.Put(uid).Put(idx).Put((byte)(lv + 1)).Put(c.Data.m_nGold);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// SpiritActiveSetting_REQ (spirit UIDs) -> OnSpiritActiveSetting_ACK: the owned spirits
		/// chosen (at most one per slot the account level has opened, Info.SPIRIT_SLOT_OPEN_LV)
		/// become the active ones, in that order.
		/// </summary>
		[Handler(EEventID.eSpiritActiveSetting_REQ)]
		static JError SpiritActiveSetting(Call c)
		{
			List<long> list = new List<long>();
			c.Req.Get(ref list);
			int level = Units.AccountLevel(c.Account);
			Dictionary<long, JSpiritInfo> active = new Dictionary<long, JSpiritInfo>();
			foreach (long uid in list)
			{
				JSpiritInfo spirit = Spirit(c, uid);
				if (spirit == null || active.ContainsKey(uid) || active.Count >= Info.SPIRIT_SLOT_OPEN_LV.Length || level < Info.SPIRIT_SLOT_OPEN_LV[active.Count])
					return JError.eFRET_FAILED;
				active[uid] = spirit;
			}
			c.Data.m_dictSpiritActive = active;
			c.Ack.Put(active);
			return JError.eFRET_OK;
		}
	}
}
