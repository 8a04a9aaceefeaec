// Stand-in for the game server and for the Facebook Graph friend query: Facebook-linked accounts are friends; their gifts and units.
using System;
using System.Collections.Generic;
using System.Text.Json;
using JClass;
using JEvtSys;

namespace Server
{
	public partial class Account
	{
		/// <summary>The time of the account's last request (a friend's last connection).</summary>
		public DateTime LastSeen = DateTime.Now;
		/// <summary>When the account last sent a gift to each friend (by UID).</summary>
		public Dictionary<int, DateTime> GiftSent = new Dictionary<int, DateTime>();
		/// <summary>The friends (UIDs) whose gift waits to be received.</summary>
		public HashSet<int> GiftsWaiting = new HashSet<int>();
	}

	/// <summary>
	/// Friends are the accounts linked to a Facebook user (Facebook_Linkage_REQ): the Graph query
	/// "me/friends" (the Facebook stand-in asks the web stand-in, access_token = the user) lists
	/// every other linked user; FacebookFriend_List_REQ turns their Facebook ids into game
	/// accounts. A gift (GIFT_GOLD gold) may go to a friend once per GIFT_HOURS; he receives it
	/// from his list.
	/// </summary>
	public static class Friend
	{
		public const int GIFT_GOLD = 100, GIFT_HOURS = 24;

		static Account Linked(string facebookID)
		{
			foreach (Account a in Accounts.All)
				if (!string.IsNullOrEmpty(a.Data.m_strFacebookID) && a.Data.m_strFacebookID == facebookID)
					return a;
			return null;
		}

		/// <summary>A linked account by its login mail (the JFriend key the client sends back).</summary>
		static Account ByMail(string mail)
		{
			foreach (Account a in Accounts.All)
				if (!string.IsNullOrEmpty(a.Data.m_strFacebookID) && a.Mail == mail)
					return a;
			return null;
		}

		/// <summary>A friend as the caller sees him: whether his gift waits, seconds until the caller may send him one.</summary>
		static JFriend Info(Account me, Account f)
		{
			DateTime sent;
			int remain = me.GiftSent.TryGetValue(f.UID, out sent) ? (int)Math.Ceiling((sent.AddHours(GIFT_HOURS) - DateTime.Now).TotalSeconds) : 0;
			return new JFriend
			{
				m_strMail = f.Mail,
				m_sDBIdx = Ports.ServerUID,
				m_nAccountUID = f.UID,
				m_strNick = f.Nick,
				m_sLastConnectTime = (short)Math.Min(short.MaxValue, (DateTime.Now - f.LastSeen).TotalMinutes),
				m_bGiftRecieve = me.GiftsWaiting.Contains(f.UID),
				m_nGiftRemainTime = Math.Max(0, remain),
			};
		}

		/// <summary>
		/// The Graph answer to path "me/friends?limit=N[&amp;offset=M]&amp;access_token=user" (web
		/// stand-in): {"data":[{id, name, picture:{data:{url}}}], "paging":{previous, next}} (the
		/// paging links are relative to the Graph host); null without a token.
		/// </summary>
		public static string GraphFriends(string path, string query)
		{
			Dictionary<string, string> q = new Dictionary<string, string>();
			foreach (string part in query.Split('&'))
			{
				int eq = part.IndexOf('=');
				if (eq > 0)
					q[part.Substring(0, eq)] = Uri.UnescapeDataString(part.Substring(eq + 1));
			}
			string me, v;
			if (!q.TryGetValue("access_token", out me) || me.Length == 0)
				return null;
			int limit = 25, offset = 0;
			if (q.TryGetValue("limit", out v))
				int.TryParse(v, out limit);
			if (q.TryGetValue("offset", out v))
				int.TryParse(v, out offset);
			limit = limit > 0 ? limit : 25;
			offset = Math.Max(0, offset);
			List<string> ids = new List<string>();
			lock (Accounts.Sync)
				foreach (Account a in Accounts.All)
					if (!string.IsNullOrEmpty(a.Data.m_strFacebookID) && a.Data.m_strFacebookID != me)
						ids.Add(a.Data.m_strFacebookID);
			List<object> data = new List<object>();
			for (int i = offset; i < ids.Count && i < offset + limit; i++)
				data.Add(new { id = ids[i], name = ids[i], picture = new { data = new { url = string.Empty } } });
			Dictionary<string, string> paging = new Dictionary<string, string>();
			string page = path.TrimStart('/') + "?limit=" + limit + "&access_token=" + Uri.EscapeDataString(me) + "&offset=";
			if (offset > 0)
				paging["previous"] = page + Math.Max(0, offset - limit);
			if (offset + limit < ids.Count)
				paging["next"] = page + (offset + limit);
			return JsonSerializer.Serialize(new { data = data, paging = paging });
		}

		/// <summary>Facebook_Linkage_REQ (Facebook id) -> OnFacebook_Linkage_ACK: the account is linked to the Facebook user (one account per user).</summary>
		[Handler(EEventID.eFacebook_Linkage_REQ)]
		static JError FacebookLinkage(Call c)
		{
			string id = string.Empty;
			c.Req.Get(ref id);
			Account other = Linked(id);
			if (id.Length == 0 || (other != null && other != c.Account))
				return JError.eFRET_FAILED;
			c.Data.m_strFacebookID = id;
			c.Ack.Put(id);
			return JError.eFRET_OK;
		}

		/// <summary>FacebookFriend_List_REQ (Facebook ids) -> OnFacebookFriend_List_ACK: the game account of each id that is linked, by id.</summary>
		[Handler(EEventID.eFacebookFriend_List_REQ)]
		static JError FacebookFriendList(Call c)
		{
			List<string> ids = new List<string>();
			c.Req.Get(ref ids);
			Dictionary<string, JFriend> friends = new Dictionary<string, JFriend>();
			foreach (string id in ids)
			{
				Account f = Linked(id);
				if (f != null && f != c.Account)
					friends[id] = Info(c.Account, f);
			}
			c.Ack.Put(friends);
			return JError.eFRET_OK;
		}

		/// <summary>FriendGiftSend_REQ (friend's mail) -> OnFriendGiftSend_ACK: the gift waits for the friend; the next one may go after GIFT_HOURS.</summary>
		[Handler(EEventID.eFriendGiftSend_REQ)]
		static JError FriendGiftSend(Call c)
		{
			string mail = string.Empty;
			c.Req.Get(ref mail);
			Account f = ByMail(mail);
			if (f == null || f == c.Account || string.IsNullOrEmpty(c.Data.m_strFacebookID) || Info(c.Account, f).m_nGiftRemainTime > 0)
				return JError.eFRET_FAILED;
			c.Account.GiftSent[f.UID] = DateTime.Now;
			f.GiftsWaiting.Add(c.Account.UID);
			c.Ack.Put(Info(c.Account, f));
			return JError.eFRET_OK;
		}

		/// <summary>FriendGiftReceive_REQ (friend's mail) -> OnFriendGiftReceive_ACK (new gold total, the friend): the friend's waiting gift of GIFT_GOLD gold.</summary>
		[Handler(EEventID.eFriendGiftReceive_REQ)]
		static JError FriendGiftReceive(Call c)
		{
			string mail = string.Empty;
			c.Req.Get(ref mail);
			Account f = ByMail(mail);
			if (f == null || !c.Account.GiftsWaiting.Remove(f.UID))
				return JError.eFRET_FAILED;
			c.Data.m_nGold += GIFT_GOLD;
			c.Ack.Put(c.Data.m_nGold).Put(Info(c.Account, f));
			return JError.eFRET_OK;
		}

		/// <summary>FriendUnitInfo_REQ (DB index, account UID, unit id) -> OnFriendUnitInfo_ACK: as AnotherUnitInfo_REQ.</summary>
		[Handler(EEventID.eFriendUnitInfo_REQ)]
		static JError FriendUnitInfo(Call c)
		{
			short dbIdx = 0, unitID = 0;
			int uid = 0;
			c.Req.Get(ref dbIdx).Get(ref uid).Get(ref unitID);
			return Ranking.UnitInfo(c, Accounts.Get(uid), unitID);
		}
	}
}
