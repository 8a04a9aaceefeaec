// Stand-in for the game server's account database: every account in memory, shared by the game TCP server and the network-library services.
using System;
using System.Collections.Generic;
using JClass;

namespace Server
{
	/// <summary>
	/// Accounts by UID and by login (type + mail). All servers of the process touch accounts
	/// only while holding Sync (GameServer runs each handler under it).
	/// </summary>
	public static class Accounts
	{
		public static readonly object Sync = new object();

		/// <summary>New accounts start with the tutorial talks done (groups 1-6), so login goes on to the contents gate.</summary>
		public static bool SkipTutorial = true;

		static readonly Dictionary<int, Account> s_byUID = new Dictionary<int, Account>();
		static readonly Dictionary<string, Account> s_byLogin = new Dictionary<string, Account>();
		static int s_nextUID = 100001;
		static readonly Random s_random = new Random();

		public static Account Get(int uid)
		{
			Account a;
			return s_byUID.TryGetValue(uid, out a) ? a : null;
		}

		public static Account FindByNick(string nick)
		{
			foreach (Account a in s_byUID.Values)
				if (a.Nick.Length > 0 && a.Nick == nick)
					return a;
			return null;
		}

		public static IEnumerable<Account> All { get { return s_byUID.Values; } }

		/// <summary>The account of this login, null before its first use.</summary>
		public static Account Find(string mail, byte loginType)
		{
			Account a;
			s_byLogin.TryGetValue(loginType + ":" + mail, out a);
			return a;
		}

		/// <summary>The account of this login (made on first use), with a fresh auth code.</summary>
		public static Account Login(string mail, byte loginType)
		{
			string key = loginType + ":" + mail;
			Account a;
			if (!s_byLogin.TryGetValue(key, out a))
			{
				a = Create(mail, loginType);
				s_byLogin[key] = a;
				s_byUID[a.UID] = a;
			}
			a.Data.m_sAuthCode = (short)s_random.Next(1, short.MaxValue);
			return a;
		}

		static Account Create(string mail, byte loginType)
		{
			Account a = new Account();
			a.Mail = mail;
			a.LoginType = loginType;
			JAccountInfo d = a.Data;
			d.m_nAccountUID = s_nextUID++;
			d.m_strMail = mail;
			d.m_nGold = 10000;
			d.m_nCubic = 100;
			d.m_sGogi = 60;
			d.m_sCandleCnt = 5;
			if (SkipTutorial)
				d.m_nStoryHistory0 = 0x3F;
			Units.GiveStart(a);
			Packs.Offer(a);
			Labyrinth.InitAccount(a);
			return a;
		}
	}
}
