// Stand-in for the game server: the mailbox: letters with attachments, reading, receiving, guild mail.
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;

namespace Server
{
	public partial class Account
	{
		/// <summary>The player's letters, oldest first.</summary>
		public List<JPostInfo> Posts = new List<JPostInfo>();
		/// <summary>When each letter was sent (its keeping time counts from it).</summary>
		public Dictionary<long, DateTime> PostSent = new Dictionary<long, DateTime>();
	}

	/// <summary>
	/// The mailbox. Other jobs send rewards with Posts.Send (a title of JDict.EPostTitle, whose
	/// title/sender/contents the client takes from xls.RewardStatic; the contents string is the
	/// argument the title's text needs, e.g. "category,value"); a letter is kept KEEP_MINUTES.
	/// </summary>
	public static class Posts
	{
		public const int KEEP_MINUTES = 7 * 24 * 60;

		/// <summary>Puts a letter in the account's mailbox.</summary>
		public static JPostInfo Send(Account to, EPostTitle title, string content, List<JRewardInfo> rewards, string sender = "", string customTitle = "")
		{
			JPostInfo p = new JPostInfo
			{
				m_nPostUID = Accounts.NewRowUID(),
				m_strSenderNick = sender,
				m_byPostTitle = (byte)title,
				m_strPostTitle = customTitle,
				m_strPostContent = content,
				m_bRead = false,
				m_nRemainTime = KEEP_MINUTES,
				m_listPostRewardInfo = rewards ?? new List<JRewardInfo>(),
			};
			to.Posts.Add(p);
			to.PostSent[p.m_nPostUID] = DateTime.Now;
			return p;
		}

		/// <summary>The letters still kept, with their remaining minutes.</summary>
		static List<JPostInfo> Kept(Account a)
		{
			Ranking.TurnDay();
			a.Posts.RemoveAll(p => Remain(a, p) <= 0);
			foreach (JPostInfo p in a.Posts)
				p.m_nRemainTime = Remain(a, p);
			return a.Posts;
		}

		static int Remain(Account a, JPostInfo p)
		{
			DateTime sent;
			if (!a.PostSent.TryGetValue(p.m_nPostUID, out sent))
				return p.m_nRemainTime;
			return KEEP_MINUTES - (int)(DateTime.Now - sent).TotalMinutes;
		}

		/// <summary>True while an unread letter is kept (TopbarNewCheck's new post flag).</summary>
		public static bool HasNew(Account a)
		{
			return Kept(a).Exists(p => !p.m_bRead);
		}

		/// <summary>PostList_REQ -> OnPostList_ACK (JNetClient.ArenaGuildAcks.cs): the letters' headers.</summary>
		[Handler(EEventID.ePostList_REQ)]
		static JError PostList(Call c)
		{
			List<JPostMainInfo> list = new List<JPostMainInfo>();
			foreach (JPostInfo p in Kept(c.Account))
				list.Add(new JPostMainInfo
				{
					m_nPostUID = p.m_nPostUID,
					m_strSenderNick = p.m_strSenderNick,
					m_byPostTitle = p.m_byPostTitle,
					m_strPostTitle = p.m_strPostTitle,
					m_bRead = p.m_bRead,
					m_nRemainTime = p.m_nRemainTime,
				});
			c.Ack.Put(list);
			return JError.eFRET_OK;
		}

		/// <summary>PostDetail_REQ -> OnPostDetail_ACK (JNetClient.ArenaGuildAcks.cs): one letter, now read.</summary>
		[Handler(EEventID.ePostDetail_REQ)]
		static JError PostDetail(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			JPostInfo p = Kept(c.Account).Find(x => x.m_nPostUID == uid);
			if (p == null)
				return JError.eFRET_FAILED;
			p.m_bRead = true;
			c.Ack.Put(p);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// PostListReceipt_REQ -> OnPostListReceipt_ACK (JNetClient.ArenaGuildAcks.cs): the letter's attachments are
		/// given and the letter leaves the mailbox (a letter without attachments is just removed).
		/// </summary>
		[Handler(EEventID.ePostListReceipt_REQ)]
		static JError PostListReceipt(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			JPostInfo p = Kept(c.Account).Find(x => x.m_nPostUID == uid);
			if (p == null)
				return JError.eFRET_FAILED;
			JDropInfo drop = new JDropInfo();
			List<JMoneyInfo> money = new List<JMoneyInfo>();
			foreach (JRewardInfo r in p.m_listPostRewardInfo)
				Rewards.Give(c.Account, r.m_byRewardType, r.m_sRewardID, r.m_nRewardValue, drop, money);
			c.Account.Posts.Remove(p);
			c.Account.PostSent.Remove(uid);

			c.Ack.Put(drop).Put(money).Put((byte)0);
			return JError.eFRET_OK;
		}

		/// <summary>GuildMailSend_REQ -> OnGuildMailSend_ACK (JNetClient.ArenaGuildAcks.cs): the text goes to every member of the sender's guild as a letter.</summary>
		[Handler(EEventID.eGuildMailSend_REQ)]
		static JError GuildMailSend(Call c)
		{
			string text = string.Empty;
			c.Req.Get(ref text);
			if (c.Account.GuildUID == -1 || text.Length == 0)
				return JError.eFRET_FAILED;
			foreach (Account a in Accounts.All)
				if (a.GuildUID == c.Account.GuildUID)
					Send(a, EPostTitle.eNone, text, null, c.Account.Nick);
			return JError.eFRET_OK;
		}
	}
}
