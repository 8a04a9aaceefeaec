using System.Linq;
using JEvtSys;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Jobs "sound and music" and "local push, app restart, quality": the top bar's Options ->
// PopupSystemOption: music off/on stops and restarts the music player's AudioSource, sound off
// silences the effects (SoundContainer's one-shot clips), graphics Low sets the shadow level now and
// quality level 0 at the next launch, notifications off unregisters the push service and cancels the
// guild war pushes the login scheduled; Log out restarts the app (Introduce -> login -> gate).
// Job "help, notice and story talk box": Options -> Account -> Notice (NoticeGet_REQ -> the posted
// notices); a content's help button -> PopupHelp; the story talk box that auto-starts over the
// second dungeon's info, and the zone map's story player that replays the stories reached.
[CleanLog]
public class OptionsTests
{
	const string Game = "PopupSystemOption/Board/GameOption/";

	[Fact]
	public void MusicAndSoundOptionsReachTheAudioSources()
	{
		Popups.Open("TopBar/Menu/Option", () => PageSystemOption.obj != null);
		try
		{
			AudioSource music = ContainerSys.MusicContainer.single.GetComponent<AudioSource>();
			Assert.True(music.isPlaying);
			Assert.Equal(ContainerSys.MusicContainer.single.now, music.clip.name);

			GameSession.Click(Game + "Music/Opt0");
			Assert.False(music.isPlaying);
			Assert.Equal(0, PlayerPrefs.GetInt("Option_Music"));
			GameSession.Click(Game + "Music/Opt1");
			Assert.True(music.isPlaying);
			Assert.Equal(ContainerSys.MusicContainer.single.now, music.clip.name);

			// A button's click sound is a one-shot clip while sound is on, and none is played while it is off.
			GameSession.Click(Game + "Sound/Opt0");
			Popups.CloseAll();
			Engine.Execute("click TopBar/Menu/Option");
			Assert.False(ClickSoundPlaying());
			Assert.True(GameSession.RunUntil(() => PageSystemOption.obj != null, 5f));
			GameSession.Click(Game + "Sound/Opt1");
			Popups.CloseAll();
			Engine.Execute("click TopBar/Menu/Option");
			Assert.True(ClickSoundPlaying());
			Assert.True(GameSession.RunUntil(() => PageSystemOption.obj != null, 5f));
		}
		finally
		{
			SelectOption.ChangeOption(JOptionInfo.EOptionType.Music, 1);
			SelectOption.ChangeOption(JOptionInfo.EOptionType.Sound, 1);
			Popups.CloseAll();
		}
	}

	static bool ClickSoundPlaying()
	{
		return Object.FindObjectsOfType<AudioSource>().Any(s => s.clip != null && s.clip.name == "btnclick" && s.isPlaying);
	}

	// The player's guild is matched for a war 20 minutes away: the top bar's check at the login
	// brings its remaining time and the two reminders (15 minutes before, at the start) are
	// scheduled; notifications off cancels them and no login schedules them again.
	[Fact]
	public void AGuildWarSchedulesItsPushesNotificationsOffCancelsThemAndOptionsHoldOverARestart()
	{
		GameSession.EnsureAtGate();
		Account me = Popups.ServerAccount, rival = GuildTests.OtherWithGuild("Foe" + System.Environment.TickCount % 10000);
		JEvent create = new JEvent(EEventID.eGuildCreate_REQ);
		create.Write().Put("Ours" + System.Environment.TickCount % 10000);
		lock (Accounts.Sync)
		{
			Guild.Leave(me);
			me.Data.m_nGold += Info.Statics.m_nGuildCreateReqGold;
		}
		Assert.Equal(JError.eFRET_OK, GameClient.Request(Ports.Game, create, me.UID, (short)me.Data.m_sAuthCode).m_eRetValue);
		lock (Accounts.Sync)
			GuildWars.Pair(me.GuildUID, rival.GuildUID, System.DateTime.Now.AddMinutes(20));
		int id15 = "PushID1".GetHashCode(), id0 = "PushID2".GetHashCode();
		VBPlugin.localPushes.Clear();
		try
		{
			BootTests.LogOutAndLogIn(() => false);
			GameSession.Wait(1f);
			Assert.InRange(VBPlugin.localPushes.Single(p => p.id == id0).delaySec, 1190, 1200);
			Assert.InRange(VBPlugin.localPushes.Single(p => p.id == id15).delaySec, 290, 300);

			Popups.Open("TopBar/Menu/Option", () => PageSystemOption.obj != null);
			GameSession.Click(Game + "Graphic/Opt3");
			Assert.Equal(0, Info.quality_shadow);
			// Notifications off: the wait closes on the push service's answer; the pushes are cancelled.
			GameSession.Click(Game + "PushAlarm/Opt0");
			Assert.True(GameSession.RunUntil(() => PageWaiting.obj == null, 2f));
			Assert.False(VBPlugin.pushServiceEnabled);
			Assert.Empty(VBPlugin.localPushes);

			// Log out -> yes: the app restarts and boots from Introduce with low quality and no push.
			Popups.CloseAll();
			BootTests.LogOutAndLogIn(() => SceneManager.GetActiveScene().name == "Launcher");
			Info.quality_shadow = 2;
			GameSession.EnsureAtGate();
			GameSession.Wait(1f);
			// The options were saved with the restart and Home applied the graphics again (the quality
			// level itself is set once per process, by Info.InitScreen at the next launch).
			Assert.Equal(3, PlayerPrefs.GetInt("Option_Graphic"));
			Assert.Equal(0, PlayerPrefs.GetInt("Option_PushAlarm"));
			Assert.Equal(0, Info.quality_shadow);
			Assert.Empty(VBPlugin.localPushes);
		}
		finally
		{
			SelectOption.ChangeOption(JOptionInfo.EOptionType.Graphic, 1);
			SelectOption.ChangeOption(JOptionInfo.EOptionType.PushAlarm, 1);
			GameSession.Wait(0.3f);
			Popups.CloseAll();
			lock (Accounts.Sync)
			{
				GuildWars.Of(me.GuildUID).State = JDict.EGWarstate.eNone;
				GuildWars.Of(rival.GuildUID).State = JDict.EGWarstate.eNone;
				Guild.Leave(me);
			}
		}
	}

	// The language page (Options -> Language) lists a button per string table (English, Korean);
	// picking another one restarts the game in it, picking the one in use is refused.
	[Fact]
	public void TheLanguagePickedRestartsTheGameInIt()
	{
		try
		{
			PickLanguage(1);
			GameSession.Click("MsgBox/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => { GameSession.AnswerPrompt(); return GameSession.AtGate; }, 180f), GameSession.Screen());
			Assert.Equal("확인", STR.Get("UI0003"));
			PickLanguage(1);
			Assert.Contains(STR.Get("UI2212"), GameSession.Screen());
			GameSession.Click("PopupChangeLanguage/Board/BtnClose");
			Popups.CloseAll();
		}
		finally
		{
			PlayerPrefs.SetInt(STR.PlayerPrefsLanguage, (int)SystemLanguage.English);
			STR.Clear();
			// The data tables keep the texts of the language they were read in (JDict.GetData): the game restarts in English.
			VBPlugin.Obj.AppRestartWithSavePlayerPrefs();
			GameSession.RunUntil(() => { GameSession.AnswerPrompt(); return GameSession.AtGate; }, 180f);
		}
		Assert.Equal("OK", STR.Get("UI0003"));
		Assert.Equal("Bronze", Info.Reward.GetLenusLeagueInfo(1).m_strLeagueName);
	}

	static void PickLanguage(int button)
	{
		Popups.Open("TopBar/Menu/Option", () => PageSystemOption.obj != null);
		GameSession.Click(Game + "Language/BtnLanguage");
		Assert.NotNull(PageChangeLanguage.obj);
		GameSession.Click("PopupChangeLanguage/Board/Inner/Btn" + button);
	}

	// Account tab, on another guest of the device: leaving the game, once the word shown is typed,
	// deletes the account, and the next login of the guest makes a new one (the nickname page shows).
	[Fact]
	public void LeavingTheGameDeletesTheAccountAndTheNextLoginMakesANewOne()
	{
		GameSession.EnsureAtGate();
		string mail = PlayerPrefs.GetString("GuestMail");
		Account leaver;
		lock (Accounts.Sync)
		{
			leaver = Accounts.Login("leaver@guest", (byte)JClass.ELoginType.eGuest);
			leaver.Data.m_strNick = "Leaver01";
		}
		PlayerPrefs.SetString("GuestMail", "leaver@guest");
		try
		{
			BootTests.LogOutAndLogIn(() => false);
			Assert.Equal(leaver.UID, Info.jAccountInfo.m_nAccountUID);
			Popups.Open("TopBar/Menu/Option", () => PageSystemOption.obj != null);
			GameSession.Click("PopupSystemOption/Board/Tabs/Tab2");
			// (HubTests: the link's sign-in is refused on this host.) The server moves no account onto a login that has one.
			JEvent link = new JEvent(EEventID.eAccountChange_REQ);
			link.Write().Put("leaver@guest").Put((short)leaver.Data.m_sAuthCode).Put(mail).Put((byte)JClass.ELoginType.eGuest).Put(string.Empty);
			Assert.Equal(JError.eFRET_ACCOUNT_ALREADY_EXIST, GameClient.Request(Ports.Game, link, leaver.UID, (short)leaver.Data.m_sAuthCode).m_eRetValue);

			GameSession.Click("PopupSystemOption/Board/ForCustomer/BtnWithdraw");
			GameSession.Type("PopupConfirmWithdraw/Board/Input", "stay");
			GameSession.Click("PopupConfirmWithdraw/Board/BtnYes");
			Assert.Contains(STR.Get("UI1477", STR.Get("UI1476")), GameSession.Screen());
			GameSession.Type("PopupConfirmWithdraw/Board/Input", STR.Get("UI1476"));
			GameSession.Click("PopupConfirmWithdraw/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => PageConfirmWithdraw.obj == null && PageMsgBox.obj != null, 5f), GameSession.Screen());
			lock (Accounts.Sync)
				Assert.Null(Accounts.Get(leaver.UID));
			// Its OK logs out: the app restarts and the guest's login makes a new account.
			GameSession.Click("MsgBox/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => { GameSession.AnswerPrompt(); return PageInputNick.obj != null; }, 180f), GameSession.Screen());
			Assert.NotEqual(leaver.UID, Info.jAccountInfo.m_nAccountUID);
		}
		finally
		{
			PlayerPrefs.SetString("GuestMail", mail);
			PlayerPrefs.Save();
			Engine.Reset();
		}
	}

	[Fact]
	public void NoticeListShowsThePostedNoticesAndOneOpens()
	{
		Popups.Open("TopBar/Menu/Option", () => PageSystemOption.obj != null);
		try
		{
			GameSession.Click("PopupSystemOption/Board/Tabs/Tab2");
			GameSession.Click("PopupSystemOption/Board/ForCustomer/BtnNotice");
			Assert.True(GameSession.RunUntil(() => PageNotice.obj != null && !PageNotice.obj.objWaiting.activeSelf, 10f));
			string screen = GameSession.Screen();
			for (int i = 0; i < Server.Notices.List.Count; i++)
				Assert.Contains("text PopupNoticeList/Board/List/Notice" + i + "/Title = \"" + Server.Notices.List[i].Title + "\"", screen);
			Assert.DoesNotContain("PopupNoticeList/Board/List/Notice" + Server.Notices.List.Count + "/", screen);

			// The second notice has a link: its text shows above the contents.
			GameSession.Click("PopupNoticeList/Board/List/Notice1");
			screen = GameSession.Screen();
			Assert.Contains("text PopupNoticeList/Board/Contents/Scroll/Content/Text = \"" + Server.Notices.List[1].Contents + "\"", screen);
			Assert.Contains("text PopupNoticeList/Board/Contents/Scroll/Content/Link = \"" + Server.Notices.List[1].ContentsLinkText + "\"", screen);
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	[Fact]
	public void ArenaHelpButtonShowsTheArenaHelpWithTheRankAndItsRewards()
	{
		Lobby.Enter("TopWar", "Arena", () => PageArena.obj != null);
		try
		{
			GameSession.Click("PageArena/Board/Menu/BtnHelp");
			Assert.True(GameSession.RunUntil(() => PageHelp.obj != null, 5f));
			GameSession.Wait(0.3f);
			const string Rows = "text PopupHelp/Board/EltList/ScrollGroup/ScrollRect/";
			int rank = PageArena.jMyInfo.m_nRank;
			string screen = GameSession.Screen();
			Assert.Contains(Rows + "HelpSimpleTextElt(Clone)/Text = \"" + STR.Get("HELP_DESC_2", rank.ToString()) + "\"", screen);
			// The rank rows: the player's rank, its RewardArena reward (cubic first) and the rewards of ranks 1-3.
			Assert.Contains(Rows + "HelpRankTextElt(Clone)/Rank = \"" + rank + "\"", screen);
			Assert.Contains(Rows + "HelpRankRewardElt(Clone)/MoneyInfo1/Val = \"" + Info.Reward.GetArenaRewards(rank)[0].m_nRewardValue + "\"", screen);
			Assert.Contains(Rows + "HelpRankListElt(Clone)/RankReward3/Text = \"" + STR.Get("UI0474", "3") + "\"", screen);
			Assert.Equal(0, Info.byHelpContent);
			Engine.Execute("key escape");
			GameSession.Wait(0.4f);
		}
		finally
		{
			Lobby.Back();
		}
	}

	[Fact]
	public void StoryTalkBoxStartsOnceOverTheSecondDungeon()
	{
		GameSession.EnsureAtGate();
		// Another test may have opened dungeon 2's info already: the story stands before talk 9 again.
		if (Info.jAccountInfo.m_nStoryHistory128 >= 9)
		{
			Info.jAccountInfo.m_nStoryHistory128 = 7;
			lock (Server.Accounts.Sync)
				Popups.ServerAccount.Data.m_nStoryHistory128 = 7;
		}
		try
		{
			if (!Info.CheckPlayableDungeon(2))
			{
				// The second dungeon opens with the first one's clear.
				Adventure.StartDungeon1();
				Adventure.SetAuto();
				Adventure.Expect(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), "the result's button", 180f);
				GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");
				Adventure.Expect(() => SceneManager.GetActiveScene().name == "SelectZone" && PageSelectZone.obj != null, "SelectZone");
				GameSession.Wait(1f);
			}
			else
				Adventure.OpenZoneMap();

			// Talk group 9 (xls.TalkBox) starts with the info of dungeon 2: the Elder enters and speaks.
			GameSession.Click("PageSelectZone/FrameChapter/List/Contents/Elt001");
			GameSession.Wait(1f);
			GameSession.Click("PageSelectZone/FrameZone/ZoneIcon/Nomal02");
			Adventure.Expect(() => PageDunInfo.obj != null && PageTalkBox.obj != null, "the talk box over PopupDunInfo");
			Adventure.Expect(() => GameSession.Buttons().Contains("PopupTalkBox/Box"), "the talk line");
			GameSession.Click("PopupTalkBox/Box");	// the first tap shows the whole line
			string screen = GameSession.Screen();
			Assert.Contains("text PopupTalkBox/Box/Title = \"" + STR.Get("TALK_UNIT_NAME_1") + "\"", screen);
			Assert.Contains("text PopupTalkBox/Box/Contents = \"" + STR.Get("TALK_9_3") + "\"", screen);
			GameSession.Click("PopupTalkBox/Box");
			Adventure.Expect(() => PageTalkBox.obj == null, "the talk's end");
			Assert.Equal(9L, Info.jAccountInfo.m_nStoryHistory128);
			lock (Server.Accounts.Sync)
				Assert.Equal(9L, Popups.ServerAccount.Data.m_nStoryHistory128);

			// Seen once: the dungeon's info opens again without it.
			GameSession.Click("PopupDunInfo/Board/BtnClose");
			Adventure.Expect(() => PageDunInfo.obj == null, "PopupDunInfo closed");
			GameSession.Click("PageSelectZone/FrameZone/ZoneIcon/Nomal02");
			Adventure.Expect(() => PageDunInfo.obj != null, "PopupDunInfo");
			GameSession.Wait(1f);
			Assert.Null(PageTalkBox.obj);
			GameSession.Click("PopupDunInfo/Board/BtnClose");
			Adventure.Expect(() => PageDunInfo.obj == null, "PopupDunInfo closed");

			// The story player replays the chapter's stories reached so far (TalkBoxReplay 1: groups 7 and 9).
			GameSession.Click("PageSelectZone/BtnStory");
			Adventure.Expect(() => PageTalkPlayer.obj != null, "PopupTalkPlayer");
			GameSession.Click("PopupTalkPlayer/Board/Chapters/List/ChapterElt0");
			Assert.Contains("text PopupTalkPlayer/Board/Talks/List/TalkElt0/Count = \"2/2\"", GameSession.Screen());
			GameSession.Click("PopupTalkPlayer/Board/Talks/List/TalkElt0");
			System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();
			Adventure.Expect(() =>
			{
				if (PageTalkBox.obj != null && GameSession.Buttons().Contains("PopupTalkBox/Box"))
				{
					GameSession.Click("PopupTalkBox/Box");
					string line = PageTalkBox.obj != null ? PageTalkBox.obj.transform.Find("Box/Contents").GetComponent<UnityEngine.UI.Text>().text : null;
					if (line != null && (lines.Count == 0 || lines[lines.Count - 1] != line))
						lines.Add(line);
				}
				// Between two talks the box is gone for a moment; the story's mark stays until the last one ends.
				return lines.Count > 0 && PageTalkBox.obj == null
					&& !PageTalkPlayer.obj.transform.Find("Board/Talks/List/TalkElt0").GetComponent<TalkStoryElt>().isSelected;
			}, "the replay's end", 60f);
			Assert.Equal(new[] { STR.Get("TALK_7_3"), STR.Get("TALK_9_3") }, lines.Distinct().ToArray());
			Engine.Execute("key escape");
			GameSession.Wait(0.5f);
		}
		finally
		{
			Adventure.BackToGate();
		}
	}
}
