// Stand-in for the game server: the party helpers (HelperList_REQ) and their hire at a dungeon or abyss start.
using System;
using System.Collections.Generic;
using System.Reflection;
using JClass;
using JEvtSys;

namespace Server
{
	/// <summary>
	/// The helpers a party may take (PopupSetParty's tab 1, adventure and abyss): the leader unit
	/// of each other member of the player's guild (SetPartyInven.SetGuildHelperList), with the
	/// member's nick. Each member helps once a stand-in day (Ranking.DayStart); the members hired
	/// today come back as the exception list (shown used) and cannot be hired again.
	/// </summary>
	static class Helper
	{
		/// <summary>HelperList_REQ -> OnHelperList_ACK (JNetClient.ChargeBossAcks.cs): the helpers by account, those hired today, the abyss run's helper.</summary>
		[Handler(EEventID.eHelperList_REQ)]
		static JError HelperList(Call c)
		{
			Dictionary<int, JHelperUnitInfo> helpers = new Dictionary<int, JHelperUnitInfo>();
			foreach (Account o in Accounts.All)
			{
				JHelperUnitInfo h = Of(c.Account, o);
				if (h != null)
					helpers[o.UID] = h;
			}
			c.Ack.Put(helpers).Put(new List<int>(Hired(c.Account))).Put(c.Account.AbyssHelper ?? new JHelperUnitInfo());
			return JError.eFRET_OK;
		}

		/// <summary>
		/// A start's helper (account -1: none): the guild mate's leader unit, not hired yet today;
		/// marks him hired. Null (refused) when he is not a helper or was hired today.
		/// </summary>
		public static JHelperUnitInfo Hire(Account a, int helperAccount, short helperUnit, out bool refused)
		{
			refused = false;
			if (helperAccount == -1)
				return null;
			Account o = Accounts.Get(helperAccount);
			JHelperUnitInfo h = o != null ? Of(a, o) : null;
			if (h == null || (short)h.m_sUnitID != helperUnit || Hired(a).Contains(helperAccount))
			{
				refused = true;
				return null;
			}
			a.HelpersHired.Add(helperAccount);
			return h;
		}

		/// <summary>The members hired today (the list starts afresh when the stand-in's day turns).</summary>
		static List<int> Hired(Account a)
		{
			if (a.HelperDay != Ranking.DayStart)
			{
				a.HelperDay = Ranking.DayStart;
				a.HelpersHired.Clear();
			}
			return a.HelpersHired;
		}

		/// <summary>Another account's helper as the account sees it: his leader unit when he is in the account's guild, else null.</summary>
		static JHelperUnitInfo Of(Account a, Account o)
		{
			if (o == a || a.GuildUID == -1 || o.GuildUID != a.GuildUID)
				return null;
			foreach (JUnitInfo u in o.Data.m_dictUnit.Values)
				if ((short)u.m_sUnitID == (short)o.Data.m_sUnitID)
				{
					JHelperUnitInfo h = new JHelperUnitInfo();
					for (Type t = typeof(JUnitInfo); t != typeof(object); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							f.SetValue(h, f.GetValue(u));
					h.m_strNick = o.Nick;
					return h;
				}
			return null;
		}
	}

	public partial class Account
	{
		/// <summary>The guild mates hired as helpers on HelperDay (Helper handlers).</summary>
		public List<int> HelpersHired = new List<int>();
		public DateTime HelperDay;
	}
}
