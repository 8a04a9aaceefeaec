// Stand-in for the game server: the notices the operators post.
using System.Collections.Generic;
using System.Text;
using JEvtSys;

namespace Server
{
	/// <summary>One notice as PageNotice shows it (the stores it is for, then its fields).</summary>
	public class NoticePost
	{
		public string Filter = "playstore,appstore";
		public string Category;
		public string Date;
		public string Title;
		public string ContentsLink = "NONE";
		public string ContentsLinkText = "NONE";
		public string Contents;
	}

	public static class Notices
	{
		/// <summary>The posted notices, newest first (no banners are posted).</summary>
		public static readonly List<NoticePost> List = new List<NoticePost>
		{
			new NoticePost { Category = "Notice", Date = "2026-12-13", Title = "Welcome",
				Contents = "Welcome to the game. Maintenance is announced here." },
			new NoticePost { Category = "Event", Date = "2026-12-10", Title = "Attendance rewards",
				ContentsLink = "http://help.game.example/attend", ContentsLinkText = "Details",
				Contents = "Log in every day for the attendance rewards." },
		};

		/// <summary>The tagged text PageNotice.ParseStr reads: NumNotice, then per notice Filter, Category, Date, Title, ContentsLink, ContentsLinkText, Contents; then NumBanner.</summary>
		public static string Text()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("NumNotice<").Append(List.Count).Append('>');
			foreach (NoticePost n in List)
				sb.Append("Filter<").Append(n.Filter).Append('>')
					.Append("Category<").Append(n.Category).Append('>')
					.Append("Date<").Append(n.Date).Append('>')
					.Append("Title<").Append(n.Title).Append('>')
					.Append("ContentsLink<").Append(n.ContentsLink).Append('>')
					.Append("ContentsLinkText<").Append(n.ContentsLinkText).Append('>')
					.Append("Contents<").Append(n.Contents).Append('>');
			sb.Append("NumBanner<0>");
			return sb.ToString();
		}

		/// <summary>JNetClient.NoticeGet_REQ (no body) -> OnNoticeGet_ACK (JNetClient.ChargeBossAcks.cs): the notice text.</summary>
		[Handler(EEventID.eNoticeGet_REQ)]
		static JError NoticeGet(Call c)
		{
			c.Ack.Put(Text());
			return JError.eFRET_OK;
		}
	}
}
