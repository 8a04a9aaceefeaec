// Stand-in for the game server: login, nickname, story progress and the top bar's check.
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;

namespace Server
{
	public partial class Account
	{
		/// <summary>The new player's tutorial reward was given (TUTORIAL_COMPLETE, once).</summary>
		public bool TutorialRewarded;
	}

	static class Login
	{
		/// <summary>JNetClient.AccountLogin_REQ -> OnAccountLogin_ACK (JNetClient.LoginDungeonAcks.cs).</summary>
		[Handler(EEventID.eAccountLogin_REQ, Login = false)]
		static JError AccountLogin(Call c)
		{
			string mail = string.Empty, token = string.Empty, device = string.Empty, adID = string.Empty, presto = string.Empty;
			byte loginType = 0, market = 0;
			c.Req.Get(ref mail).Get(ref loginType).Get(ref token).Get(ref device).Get(ref market).Get(ref adID).Get(ref presto);

			c.Account = Accounts.Login(mail, loginType);
			Daily.Turn(c.Account);
			Events.NewDay(c);
			Mine.CandleTimer(c.Account);
			Dimension.FreeTimers(c.Account);
			Labyrinth.NewDay(c.Account);

			// Every switchable content is on.
			List<JContentsOnOffInfo> onOff = new List<JContentsOnOffInfo>();
			for (int i = (int)ELimitContentType.eNone + 1; i < (int)ELimitContentType.eMax; i++)
				onOff.Add(new JContentsOnOffInfo { m_byContentsID = (byte)i, m_bIsContentsOn = true });

			// No iOS coupon button, no server close time (default), empty error code = success.
			c.Ack.Put(c.Data).Put(false).Put(onOff).Put(default(DateTime)).Put(string.Empty);
			return JError.eFRET_OK;
		}

		/// <summary>JNetClient.AccountNickCreate_REQ -> OnAccountNickCreate_ACK (JNetClient.ChargeBossAcks.cs).</summary>
		[Handler(EEventID.eAccountNickCreate_REQ)]
		static JError AccountNickCreate(Call c)
		{
			string nick = string.Empty;
			c.Req.Get(ref nick);
			nick = nick.Trim();
			if (nick.Length == 0)
				return JError.eFRET_FAILED;
			// PageInputNick announces half the limit to the limit (xls.StaticInfo NickNameLimit, 8: 4 to 8 characters).
			int limit = Units.Static("NickNameLimit", 8);
			if (nick.Length < limit / 2 || nick.Length > limit)
				return JError.eFRET_FRIEND_SEARCH_WRONG_NICK_LEN;
			Account other = Accounts.FindByNick(nick);
			if (other != null && other != c.Account)
				return JError.eFRET_ACCOUNT_ALREADY_EXIST;

			c.Data.m_strNick = nick;
			c.Ack.Put(nick);
			return JError.eFRET_OK;
		}

		/// <summary>JNetClient.AccountWithdraw_REQ (PageConfirmWithdraw) -> OnAccountWithdraw_ACK (JNetClient.ChargeBossAcks.cs): the account is deleted.</summary>
		[Handler(EEventID.eAccountWithdraw_REQ)]
		static JError AccountWithdraw(Call c)
		{
			Accounts.Remove(c.Account);
			return JError.eFRET_OK;
		}

		/// <summary>JNetClient.AccountChange_REQ (PageSystemOption.AccountLink: guest mail, auth code, new mail, login type, token) -> OnAccountChange_ACK: the guest account moves to the signed-in login, unless that login has an account already.</summary>
		[Handler(EEventID.eAccountChange_REQ)]
		static JError AccountChange(Call c)
		{
			string guestMail = string.Empty, mail = string.Empty, token = string.Empty;
			short auth = 0;
			byte loginType = 0;
			c.Req.Get(ref guestMail).Get(ref auth).Get(ref mail).Get(ref loginType).Get(ref token);
			if (c.Account.LoginType != (byte)ELoginType.eGuest || c.Account.Mail != guestMail || auth != (short)c.Data.m_sAuthCode || mail.Length == 0)
				return JError.eFRET_FAILED;
			if (!Accounts.ChangeLogin(c.Account, mail, loginType))
				return JError.eFRET_ACCOUNT_ALREADY_EXIST;
			c.Ack.Put(mail).Put(loginType);
			return JError.eFRET_OK;
		}

		/// <summary>JNetClient.TutorialComplete (PageTalkBox, the first end of talk group 13 while StaticInfo SpecialRewardForNewUser is on) -> OnTutorial_Complete_ACK: TutorialCompleteGogi gogi once, the total sent.</summary>
		[Handler(EEventID.eTutorial_Complete_REQ)]
		static JError TutorialComplete(Call c)
		{
			if (c.Account.TutorialRewarded)
				return JError.eFRET_FAILED;
			c.Account.TutorialRewarded = true;
			c.Data.m_sGogi += (short)Units.Static("TutorialCompleteGogi", 0);
			c.Ack.Put(c.Data.m_sGogi);
			return JError.eFRET_OK;
		}

		/// <summary>JNetClient.Story_Update_REQ -> OnStory_Update_ACK (JNetClient.ChargeBossAcks.cs): the three progress words are stored and echoed.</summary>
		[Handler(EEventID.eStory_Update_REQ)]
		static JError StoryUpdate(Call c)
		{
			long h0 = 0, h64 = 0, h128 = 0;
			c.Req.Get(ref h0).Get(ref h64).Get(ref h128);
			c.Data.m_nStoryHistory0 = h0;
			c.Data.m_nStoryHistory64 = h64;
			c.Data.m_nStoryHistory128 = h128;
			c.Ack.Put(h0).Put(h64).Put(h128);
			return JError.eFRET_OK;
		}

		/// <summary>JNetClient.TopbarNewCheck_REQ -> OnTopbarNewCheck_ACK (JNetClient.LoginDungeonAcks.cs): new mail, quest/daily/event/achievement rewards waiting; no other event open.</summary>
		[Handler(EEventID.eTopbarNewCheck_REQ)]
		static JError TopbarNewCheck(Call c)
		{
			// The guild's war (GuildWars): the seconds until it starts while preparing (the client schedules its reminders with them), or under way.
			GuildWarState war = Guild.Of(c.Account) != null ? GuildWars.Now(c.Account.GuildUID) : null;
			c.Ack.Put(Posts.HasNew(c.Account))	// new post
				.Put(false)              // reward by account
				.Put(Quests.HasReward(c.Account, false))	// quest reward
				.Put(Quests.HasReward(c.Account, true))	// daily reward
				.Put(Events.Carnival(c.Account) != null)	// carnival open
				.Put(Events.HasCarnivalReward(c.Account))	// reward by goal
				.Put(Events.HasReward(c.Account))	// reward by event
				.Put(Events.AccrueConnectOpen(c.Account))	// accrue-connect open
				.Put(Events.HasReward(c.Account, true))	// reward by accrue-connect
				.Put(Events.AllRead(c.Account))	// account event read
				.Put(war != null && war.State == EGWarstate.ePrepareWar ? Math.Max(0, (int)(war.WarAt - DateTime.Now).TotalSeconds) : 0)	// guild war remain time
				.Put(war != null && war.State == EGWarstate.eWar)	// guild war started
				.Put(Events.LuckyUID())	// lucky event UID
				.Put(Events.LuckyInfo(c.Account).m_byCurStep)	// lucky step
				.Put(EternityForest.Alarm(c.Account))	// alarms (Eternity Forest all-clear reward)
				.Put((byte)0)            // world raid state
				.Put(Quests.HasAchieveReward(c.Account))	// reward by achievement
				.Put(false)              // won special guild heltant
				.Put(0)                  // world raid finish remain time
				.Put(string.Empty)       // VIP7 popup image
				.Put(new Dictionary<string, int>())	// period pack remain times
				.Put(Events.MicroChargeUID(c.Account));	// VIP7 event UID (the micro-charge event)
			return JError.eFRET_OK;
		}
	}
}
