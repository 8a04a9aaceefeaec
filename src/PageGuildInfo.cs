/*
 * Drives a guild screen with two boards: one for a member of a guild (members, join requests and
 * guild ranking tabs) and one for a player with no guild (recommended guilds and paged name
 * search). Awake binds every UI reference by path, Start then calls SetPageGuild, which picks the
 * board from Info.myGuild.guildUID. Lists are rebuilt the same way each time: old rows are
 * destroyed, new row prefabs are stacked from the top and the scroll content height is set from
 * the last row. Server replies come back through public methods such as SetRankInfo,
 * SetRequestList and OnGuildSearckACK, and rank data is cached in static fields shared by every
 * instance of the page. ExcuteCommand maps button command strings to popups or network requests.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using ContainerSys;
using FenviDex;
using JClass;
using JDict;
using UtilSys;

/// <summary>
/// Page controller for the guild screen; it keeps the static obj pointing at the enabled instance
/// so other code can reach it.
/// </summary>
public class PageGuildInfo : PageMgr {
	// Prefab
	public GameObject prefabGuildRankSeason;

	// UI - Board - GuildInfo
	private Toggle m_tabPerson;
	/// <summary>
	/// Tab toggles; ChangeTab reads their isOn state to pick which list panel is active.
	/// </summary>
	private Toggle m_tabRequest;
	private Toggle m_tabRank;
	private Text m_txtTabRequest;
	// Person List
	private Transform m_trPersonList; // TabPersonList
	/// <summary>
	/// Container of the join request tab, shown or hidden by ChangeTab.
	/// </summary>
	private Transform m_trRequestList; // TabRequestList
	// Request List Components
	private Transform m_trRequestEmpty;
	// Rank List Components
	private Transform m_trRankList;
	private Transform m_trRankEmpty;
	// Person List Components
	private TextFit m_txtPersonCnt;
	/// <summary>
	/// Shows the join request count, refreshed both in RefreshGuildInfo and in
	/// _refresh_request_list.
	/// </summary>
	private Text m_txtJoinReqCnt;
	/// <summary>
	/// Content transforms of the three scroll views; each rebuild destroys their children and then
	/// sets their height.
	/// </summary>
	private Transform m_trScrollRect;
	private Transform m_trReqScrollRect;
	private Transform m_trRankScrollRect;

	// 길드 포인트
	private Text m_txtMyGuildPt;
	private Text m_txtDailyGuildPt;
	private Text m_txtGuildWarPt;
	/// <summary>
	/// Gift alarm icon, shown by SetActiveGiftAlarm when the guild holds gift gold above zero.
	/// </summary>
	private GameObject m_objAlarmGift;

	// 길드 랭크
	private Text m_txtRankPageIdx;
	/// <summary>
	/// Paging buttons for the rank list, enabled or disabled in _refresh_rank_page_btn_enable.
	/// </summary>
	private Button m_btnNextRankPage;
	private Button m_btnPrevRankPage;
	private ScrollRect m_srRank;

	/// <summary>
	/// Season label; RankSelectPanelShow copies its text into the cancel entry of the selection
	/// panel.
	/// </summary>
	private Text m_txtCurSeason;
	/// <summary>
	/// Season button and its effect; both are disabled while the selection panel is open and
	/// enabled again when the hide tween finishes.
	/// </summary>
	private Button m_btnRankSelect;
	private ButtonEffect m_btnEffRankSelect;
	private Text m_txtRankSelectCancel;
	private Transform m_trRankSelectPanel;

	/// <summary>
	/// Curtain that fades over the rank list while ChangeSeasonRank swaps the season data.
	/// </summary>
	private UIColorAnim m_animCurtain;

	// UI - GuildTitle
	private Image m_imgGuildMark;
	private Text m_txtGuildName;
	private Text m_txtGuildLv;
	private TextFit m_txtGuildPt;
	private Text m_txtJoinType;
	private TextFit m_txtLimitLv;
	private TextFit m_txtNotify;
	/// <summary>
	/// Setting button and its alarm; the button shows only for master or submaster.
	/// </summary>
	private Transform m_trGuildSetting;
	private Transform m_trGuildSettingAlarm;
	private Transform m_trGuildQuit;
	private Text m_txtBlackSmithLv;
	/// <summary>
	/// Guild war countdown text, rewritten from RefreshGuildWarRemainTime on each focus update.
	/// </summary>
	private Text m_txtGuildWarRemainTime;

	// Person or Request List Element
	private GuildPersonElt m_myPersonElt;  // 내 길드 계정객체
	/// <summary>
	/// Fixed row outside the scroll list that shows this guild's own rank and score for the
	/// selected season.
	/// </summary>
	private GuildRankElt m_myRankElt;
	private bool cur_rank_season = true;  // true: 이번주 길드랭킹, false: 저번주 길드랭킹
	/// <summary>
	/// Index into m_listRank of the first row on the current rank page; it moves in steps of
	/// rank_list_max_row_count and SetRankList resets it to 0.
	/// </summary>
	private int start_rank_page_idx = 0;
	/// <summary>
	/// Rows per rank page; with 23 entries the pages start at 0, 10 and 20.
	/// </summary>
	private int rank_list_max_row_count = 10;
	/// <summary>
	/// Two season choices built in _set_ui_board_guildinfo from prefabGuildRankSeason.
	/// </summary>
	private JGuildRankSeason[] m_rankSeason = new JGuildRankSeason[2];
	// data get from server
	private List<JGuildRankScore> m_listRank = new List<JGuildRankScore>();

	// UI - Board - Freelancer
	private Toggle m_tabRecommend;
	private Toggle m_tabSearchResult;
	private Text m_txtTabSearchResult;
	private Transform m_trRecommendList;
	private Transform m_trRecomScroll;
	private ScrollRect m_scrollRectRecom;
	private Transform m_trSearchResult;
	private Transform m_trSeacrhScrollRect;
	private Transform m_trSearchResultEmpty;
	private Text m_txtSearchCurPage;
	private InputField m_inputFindName;
	/// <summary>
	/// Zero based page index into m_listSearchResultPage.
	/// </summary>
	private int m_idxSearchResult;
	/// <summary>
	/// Search results split into pages of MAX_ROW; stays null until the first search reply, which
	/// the paging methods check for.
	/// </summary>
	private List<List<JGuildRecommendInfo>> m_listSearchResultPage;
	/// <summary>
	/// Page size for search results.
	/// </summary>
	private const int MAX_ROW = 10;

	/// <summary>
	/// Set in OnEnable and cleared in OnDestroy only when it still points at this instance.
	/// </summary>
	public static PageGuildInfo obj;

	/// <summary>
	/// Buttons greyed and locked in Awake when the account level is below the level each one needs.
	/// </summary>
	public Transform trBtnGuildRaid;
	public Transform trBtnGuildTribute;
	public Transform trBtnGuildMail;

	/// <summary>
	/// Root of each board; SetPageGuild activates one and hides the other.
	/// </summary>
	private Transform m_trBoardGuildInfo;
	private Transform m_trBoardFreelancer;

	/// <summary>
	/// Join requests keyed by the requesting account UID, so RemoveRequestUser can drop one by UID.
	/// </summary>
	private Dictionary<int, JGuildJoinReqInfo> m_dicGuildJoinReq = new Dictionary<int, JGuildJoinReqInfo>();

	/// <summary>
	/// Static, so the rank lists fetched once survive leaving and reopening the page; m_listRank
	/// points at one of these.
	/// </summary>
	private static List<JGuildRankScore> listRankInfo = new List<JGuildRankScore>();
	private static List<JGuildRankScore> listPrevRankInfo = new List<JGuildRankScore>();
	/// <summary>
	/// Index 0 holds last week's rank and index 1 this week's, in the same order as
	/// nGuildRankScore.
	/// </summary>
	private static int[] nGuildRank = new int[2];
	private static int[] nGuildRankScore = new int[2];  // [0]: 저번 주, [1]: 이번 주
	/// <summary>
	/// Set by SetRankInfo and never set back to false in this class, so after the first reply
	/// ChangeTab reuses the cached lists instead of calling GuildRank_REQ again.
	/// </summary>
	private static bool send_rank_list_req = false;

	/// <summary>
	/// Binds all fields of the guild member board; each Smart.IN is balanced by a Smart.OUT, and
	/// CHILD paths are read from the node entered last, so moving a lookup across an OUT changes
	/// what it finds.
	/// </summary>
	private void _set_ui_board_guildinfo() {
		Smart.BeginSearch(this);

		// Every lookup below depends on this entry; the OUT calls near the end of the method
		// return to this level before the closing OUT.
		m_trBoardGuildInfo = Smart.IN(@"Board/BoardGuildInfo");
		{
			Transform trGuildPerson = Smart.IN(@"GuildPerson");
			m_tabPerson = Smart.CHILD<Toggle>(@"TabPerson");
			m_tabRequest = Smart.CHILD<Toggle>(@"TabRequest");
			m_txtTabRequest = Smart.CHILD<Text>(@"TabRequest/Text");
			m_tabRank = Smart.CHILD<Toggle>(@"TabRank");

			// UI - PersonList
			m_trPersonList = Smart.IN(@"PersonList");
			m_txtPersonCnt = Smart.CHILD<TextFit>(@"PersonCnt");

			m_trScrollRect = Smart.CHILD(@"ScrollGroup/ScrollRect");
			Smart.OUT();

			// UI - RequestList
			m_trRequestList = Smart.IN(@"RequestList");
			m_txtJoinReqCnt = Smart.CHILD<Text>(@"JoinReqCnt");

			m_trReqScrollRect = Smart.CHILD(@"ScrollGroup/ScrollRect");
			m_trRequestEmpty = Smart.CHILD(@"Empty");
			Smart.OUT();

			// UI - RankList
			m_trRankList = Smart.IN(@"RankList");

			m_srRank = Smart.CHILD<ScrollRect>(@"ScrollGroup");
			m_trRankScrollRect = Smart.CHILD(@"ScrollGroup/ScrollRect");
			m_trRankEmpty = Smart.CHILD(@"Empty");

			m_txtRankPageIdx = Smart.CHILD<Text>(@"PageIdx/Text");
			m_btnNextRankPage = Smart.CHILD<Button>(@"PageIdx/NextPage");
			m_btnPrevRankPage = Smart.CHILD<Button>(@"PageIdx/PrevPage");

			m_myRankElt = Smart.CHILD<GuildRankElt>(@"GuildRankElt");

			m_txtCurSeason = Smart.CHILD<Text>(@"Season/Cur");
			m_btnRankSelect = Smart.CHILD<Button>(@"Season");
			m_btnEffRankSelect = Smart.CHILD<ButtonEffect>(@"Season");
			m_txtRankSelectCancel = Smart.CHILD<Text>(@"Season/SelectPanel/Cancel/Text");
			m_trRankSelectPanel = Smart.CHILD(@"Season/SelectPanel");

			m_animCurtain = Smart.CHILD<UIColorAnim>(@"Curtain");

			Smart.OUT();
			Smart.OUT();

			// Start on the member list with the request list hidden.
			m_trPersonList.gameObject.SetActive(true);
			m_trRequestList.gameObject.SetActive(false);
		}

		{
			// Title, point and button group lookups all sit under GuildInfo; GuildPoint is entered
			// and left on its own so the later NoticeFrame and BtnGroup paths resolve from
			// GuildInfo again.
			Transform trGuildTitle = Smart.IN(@"GuildInfo");
			Transform trTitle = Smart.IN(@"GuildTitle");
			m_imgGuildMark = Smart.CHILD<Image>(@"Icon");
			m_txtGuildName = Smart.CHILD<Text>(@"GuildName");
			m_txtGuildLv = Smart.CHILD<Text>(@"Icon/Level");
			m_txtJoinType = Smart.CHILD<Text>(@"JoinType");
			m_txtLimitLv = Smart.CHILD<TextFit>(@"LimitLevel");
			m_trGuildSetting = Smart.CHILD(@"BtnSetting");
			m_trGuildSettingAlarm = Smart.CHILD(@"BtnSetting/Alarm");
			m_txtGuildPt = Smart.CHILD<TextFit>(@"TotalGuildPt");

			m_trGuildQuit = Smart.CHILD(@"BtnGuildQuit");

			Smart.OUT();

			Smart.IN(@"GuildPoint");
			m_txtMyGuildPt = Smart.CHILD<Text>(@"MyGuildPt/Val");
			m_txtDailyGuildPt = Smart.CHILD<Text>(@"DailyGuildPt/Val");
			m_txtGuildWarPt = Smart.CHILD<Text>(@"GuildWarPt/Val");
			m_objAlarmGift = Smart.CHILD(@"BtnGift/AlarmIcon").gameObject;
			Smart.OUT();

			m_txtNotify = Smart.CHILD<TextFit>(@"NoticeFrame/ScrollGroup/ScrollRect/Notice");
			m_txtBlackSmithLv = Smart.CHILD<Text>(@"BtnGroup/BlackSmith/Level");
			m_txtGuildWarRemainTime = Smart.CHILD<Text>(@"BtnGroup/GuildBattle/RemainTime");
			Smart.OUT();
		}

		Smart.OUT();

		// 길드 시즌랭킹 셋팅
		for (int i = 0; i < m_rankSeason.Length; ++i) {
			// Builds one season entry per slot under the selection panel; slot 0 gets false and
			// slot 1 true as the second constructor argument, and names become Season0 and
			// Season1.
			GameObject obj = (GameObject)GameObject.Instantiate(prefabGuildRankSeason);
			obj.name = @"Season" + i.ToString();
			RectTransform rtr = obj.transform as RectTransform;
			rtr.SetParent(m_trRankSelectPanel);
			JUtil.InitTransform(rtr);
			m_rankSeason[i] = new JGuildRankSeason(obj, i == 0 ? false : true);
		}

		// Sets the curtain colour to black once; _change_season_ani later only fades it in and
		// out.
		m_animCurtain.ChangeColor(Color.black, 0.0f, false, 1.0f);
	}

	/// <summary>
	/// Needs m_myPersonElt, which is found only when _refresh_guild_person meets a row whose
	/// account UID matches the logged in account.
	/// </summary>
	public void RefreshMyPersonEltDailyPt() {
		m_myPersonElt.UpdateDailyPt(Info.myGuild.todayDonatePt);
	}

	/// <summary>
	/// Redraws the whole member board from Info.myGuild and account money values, then rebuilds the
	/// member list and may open the notice popup.
	/// </summary>
	public void RefreshGuildInfo() {
		// Text (Guild Info)
		m_txtGuildLv.text = STR.Get(@"UI0135", Info.myGuild.guildLv.ToString());
		// A guildUID of -1 is the no guild state; SetPageGuild shows the freelancer board in that
		// case.
		m_txtGuildName.text = Info.myGuild.guildName;
		m_txtJoinType.text = Info.myGuild.joinTypeStr;
		// Levels of 25 or less use key UI0237 with no argument; above that UI0236 is given the
		// level, so 30 is passed as "30".
		m_txtLimitLv.SetText(Info.myGuild.limitLv <= 25 ? STR.Get(@"UI0237") : STR.Get(@"UI0236", Info.myGuild.limitLv.ToString()));
		// With no guild or no long notice, a grey placeholder string is shown instead of the
		// notice.
		if (Info.myGuild.guildUID == -1 || string.IsNullOrEmpty(Info.myGuild.guildNoticeLong)) {
			m_txtNotify.SetText(@"<color=#999999>" + STR.Get(@"UI1956") + @"</color>");
		} else {
			m_txtNotify.SetText(Info.myGuild.guildNoticeLong);
		}
		// Shown as current over maximum, for example 15 and 30 give "15 / 30".
		m_txtPersonCnt.SetText(Info.myGuild.userCnt + @" / " + Info.myGuild.maxUserCnt);
		m_txtTabRequest.text = STR.Get(@"UI0229", Info.myGuild.joinReqCnt.ToString());
		m_txtJoinReqCnt.text = STR.Get(@"UI0231", Info.myGuild.joinReqCnt.ToString());
		// Text(GuildPoint)
		m_txtMyGuildPt.text = Info.jAccountInfo.GetMoneyVal(EMoneyType.eUserDonatePoint).ToString();
		m_txtDailyGuildPt.text = Info.myGuild.todayDonatePt + @"/" + Info.Statics.m_nDailyDonateMax;
		m_txtGuildPt.SetText(STR.Get(@"UI0434", Info.myGuild.guildPt.ToString()));
		m_txtGuildWarPt.text = Info.jAccountInfo.GetMoneyVal(EMoneyType.eGuildWarPoint).ToString();
		m_txtBlackSmithLv.text = STR.Get(@"UI0135", Info.myGuild.blacksmithLv.ToString());

		RefreshGuildWarRemainTime();

		// The request tab and the setting button are for master or submaster only; the quit button
		// is the inverse, and guild mail is master only.
		m_tabRequest.gameObject.SetActive(Info.myGuild.isMaster || Info.myGuild.isSubmaster);
		m_trGuildSetting.gameObject.SetActive(Info.myGuild.isMaster || Info.myGuild.isSubmaster);
        // The alarm shows when either the lobby or the blacksmith can level up.
        m_trGuildSettingAlarm.gameObject.SetActive(Info.myGuild.CheckGuildLevelup(PageGuildLevelup.EBuildType.Lobby, false)
            || Info.myGuild.CheckGuildLevelup(PageGuildLevelup.EBuildType.BlackSmith, false));
		m_trGuildQuit.gameObject.SetActive(!Info.myGuild.isMaster && !Info.myGuild.isSubmaster);
		trBtnGuildMail.gameObject.SetActive(Info.myGuild.isMaster);

		// Image Mark
		JDictGuildLvInfo lvInfo = Info.Guild.GetInfoByGuildLv(Info.myGuild.guildLv);
		// The guild mark sprite is changed only when level info exists for the current guild
		// level.
		if (lvInfo != null) {
			m_imgGuildMark.sprite = ContainerSys.TexContainer.single.GetSprite(lvInfo.m_strGuildMark);
		}

		// 선물
		SetActiveGiftAlarm(Info.myGuild.giftGold > 0);

		// Rebuilds the member rows after the texts so the count and the rows match the same
		// Info.myGuild data.
		_refresh_guild_person();

		AlarmIcon.CheckAlarms();

		// Opens the notice popup when the stored PlayerPrefs hash under _guild_notice_read,
		// default -1, differs from the hash of the current long notice text.
		if (Info.myGuild.guildUID != -1) {
			int hashGuildNotice = PlayerPrefs.GetInt("_guild_notice_read", -1);
			if (hashGuildNotice != Info.myGuild.guildNoticeLong.GetHashCode()) {
				PageMgr.Add(@"PopupGuildNotice");
			}
		}
	}

	/// <summary>
	/// Shows the time left for guild war via key UI1132; zero or negative seconds give an empty
	/// string, which clears the label.
	/// </summary>
	public void RefreshGuildWarRemainTime() {
		// UpdateFocus 에서 호출됨
		string strTimeText = string.Empty;
		int remainSec = RemainTime.Get(RemainTime.EType.eGuildWarRemainTime);
		if(remainSec > 0) {
			strTimeText = STR.Get("UI1132", Info.TimeToString(remainSec, hour_min_only: true)); // 남은시간 %s
		}
		// The text is written only when it differs from what is already shown.
		if(m_txtGuildWarRemainTime.text != strTimeText) {
			m_txtGuildWarRemainTime.text = strTimeText;
		}
	}

	/// <summary>
	/// Refreshes only the two account point values, without touching the lists.
	/// </summary>
	public void RefreshPoint() {
		m_txtMyGuildPt.text = Info.jAccountInfo.GetMoneyVal(EMoneyType.eUserDonatePoint).ToString();
		m_txtGuildWarPt.text = Info.jAccountInfo.GetMoneyVal(EMoneyType.eGuildWarPoint).ToString();
	}

	/// <summary>
	/// Rebuilds the member scroll list, sorted and padded to at least four rows, and records which
	/// row is the local account.
	/// </summary>
	private void _refresh_guild_person() {
		// Destroy
		for (var i = 0; i < m_trScrollRect.childCount; ++i) {
			// Destroy is deferred to the end of the frame, so childCount stays fixed while this
			// loop walks the children.
			if (m_trScrollRect.GetChild(i) != null) {
				Destroy(m_trScrollRect.GetChild(i).gameObject);
			}
		}

		// Copies the member dictionary into a list so it can be sorted.
		List<KeyValuePair<int, JGuildUserInfo>> listGuildPerson = new List<KeyValuePair<int, JGuildUserInfo>>(Info.myGuild.dicUser);
		// Order is m_nRank ascending, then m_byGrade ascending, then account exp descending;
		// members equal on all three compare as 0 and keep no fixed order.
		listGuildPerson.Sort((x, y) => {
			if (x.Value.m_nRank < y.Value.m_nRank) {
				return -1;
			} else if (x.Value.m_nRank > y.Value.m_nRank) {
				return 1;
			} else if (x.Value.m_byGrade < y.Value.m_byGrade) {
				return -1;
			} else if (x.Value.m_byGrade > y.Value.m_byGrade) {
				return 1;
			} else if (x.Value.m_nAccountExp > y.Value.m_nAccountExp) {
				return -1;
			} else if (x.Value.m_nAccountExp < y.Value.m_nAccountExp) {
				return 1;
			} else {
				return 0;
			}
		});

		// At least four rows are made; rows past the member count get SetPerson(null), so two
		// members give two filled rows and two empty ones.
		int nMaxCnt = Mathf.Max(4, listGuildPerson.Count);
		float scrollHeight = 0.0f;
		for (var i = 0; i < nMaxCnt; ++i) {
			GameObject obj = (GameObject)GameObject.Instantiate(UIContainer.single.Get(@"GuildPersonElt"));
			obj.name = @"GuildPersonElt_" + i.ToString();

			RectTransform rtr = obj.transform as RectTransform;
			rtr.SetParent(m_trScrollRect);
			JUtil.InitTransform(rtr);
			rtr.anchorMin = new Vector2(0.5f, 1.0f);
			rtr.anchorMax = new Vector2(0.5f, 1.0f);
			// Rows are stacked down from the top anchor with a 4 unit margin: for a row height of
			// 100, rows 0, 1 and 2 sit at y -54, -154 and -254. The scroll height is taken only
			// from filled rows, so with two members it is -154 - 50 - 4 = -208, and the content
			// height is set to 208 even though four rows exist.
			rtr.anchoredPosition = new Vector2(0.0f, -(rtr.rect.height / 2.0f) - (rtr.rect.height) * (i) - 4.0f);

			GuildPersonElt guildPersonElt = obj.GetComponent<GuildPersonElt>();
			// Empty placeholder rows add nothing to the scroll height.
			if (i >= listGuildPerson.Count) {
				guildPersonElt.SetPerson(null);
			} else {
				guildPersonElt.SetPerson(listGuildPerson[i].Value);

				// The local account row is remembered for RefreshMyPersonEltDailyPt.
				if (Info.jAccountInfo != null) {
					if (listGuildPerson[i].Value.m_nAccountUID == Info.jAccountInfo.m_nAccountUID) {
						m_myPersonElt = guildPersonElt;
					}
				}

				// 스크롤뷰 콘텐츠 높이
				scrollHeight = rtr.anchoredPosition.y - rtr.rect.height / 2.0f - 4.0f;
			}
		}

		// 스크롤뷰 콘텐츠 높이 설정
		((RectTransform)m_trScrollRect).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -scrollHeight);
	}

	/// <summary>
	/// Rebuilds the join request rows from m_dicGuildJoinReq, showing the empty marker and building
	/// no rows when there are none.
	/// </summary>
	private void _refresh_request_list() {
		m_txtTabRequest.text = STR.Get(@"UI0229", Info.myGuild.joinReqCnt.ToString());
		m_txtJoinReqCnt.text = STR.Get(@"UI0231", Info.myGuild.joinReqCnt.ToString());

		// Destroy
		for (var i = 0; i < m_trReqScrollRect.childCount; ++i) {
			if (m_trReqScrollRect.GetChild(i) != null) {
				Destroy(m_trReqScrollRect.GetChild(i).gameObject);
			}
		}

		// Dictionary order decides the row order; no sort is applied.
		List<JGuildJoinReqInfo> listJoinReq = new List<JGuildJoinReqInfo>();
		listJoinReq.AddRange(m_dicGuildJoinReq.Values);

		// On zero requests the empty marker is shown and the method returns before making rows,
		// unlike the member list, which always makes four.
		m_trRequestEmpty.gameObject.SetActive(listJoinReq.Count <= 0);
		if(listJoinReq.Count <= 0) {
			return;
		}

		// With requests present, padding to four rows works as in the member list, but the scroll
		// height follows every row, placeholders included: three requests give four rows and a
		// height of 404 for a row height of 100.
		int nMaxCnt = Mathf.Max(4, listJoinReq.Count);
		float scrollHeight = 0.0f;
		for (var i = 0; i < nMaxCnt; ++i) {
			GameObject obj = (GameObject)GameObject.Instantiate(UIContainer.single.Get(@"GuildJoinReqElt"));
			obj.name = @"JoinReqElt_" + i.ToString();

			RectTransform rtr = obj.transform as RectTransform;
			rtr.SetParent(m_trReqScrollRect);
			JUtil.InitTransform(rtr);
			rtr.anchorMin = new Vector2(0.5f, 1.0f);
			rtr.anchorMax = new Vector2(0.5f, 1.0f);
			rtr.anchoredPosition = new Vector2(0.0f, -(rtr.rect.height / 2.0f) - (rtr.rect.height) * (i) - 4.0f);

			// 스크롤뷰 콘텐츠 높이
			scrollHeight = rtr.anchoredPosition.y - rtr.rect.height / 2.0f - 4.0f;

			// Index past the request count gets SetJoinReq(null) as an empty row.
			GuildJoinReqElt guildJoinReqElt = obj.GetComponent<GuildJoinReqElt>();
			if (i >= listJoinReq.Count) {
				guildJoinReqElt.SetJoinReq(null);
			} else {
				guildJoinReqElt.SetJoinReq(listJoinReq[i]);
			}
		}

		// 스크롤뷰 콘텐츠 높이 설정
		((RectTransform)m_trReqScrollRect).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -scrollHeight);

		m_trRequestEmpty.gameObject.SetActive(false);
	}

	/// <summary>
	/// Draws one page of m_listRank starting at start_rank_page_idx; with 23 entries and a start of
	/// 20 the clamp gives 3 rows, and a start of 30 gives 0 rows and the empty marker.
	/// </summary>
	private void _refresh_rank_list() {
		int iterCount = Mathf.Clamp(m_listRank.Count - start_rank_page_idx, 0, rank_list_max_row_count);
		for (var i = 0; i < m_trRankScrollRect.childCount; ++i) {
			if (m_trRankScrollRect.GetChild(i) != null) {
				Destroy(m_trRankScrollRect.GetChild(i).gameObject);
			}
		}

		// No placeholders here; only real rank entries make rows.
		m_trRankEmpty.gameObject.SetActive(iterCount <= 0);

		float scrollHeight = 0.0f;
		// Rows use the same stacking as the other lists, but the height step adds 4 and the final
		// size adds 10: three rows of height 100 end at -254 - 50 + 4 = -300, so the content is
		// 310.
		for (var i = 0; i < iterCount; ++i) {
			GameObject obj = (GameObject)GameObject.Instantiate(UIContainer.single.Get(@"GuildRankElt"));
			obj.name = @"RankElt_" + i.ToString();

			RectTransform rtr = obj.transform as RectTransform;
			rtr.SetParent(m_trRankScrollRect);
			JUtil.InitTransform(rtr);
			rtr.anchorMin = new Vector2(0.5f, 1.0f);
			rtr.anchorMax = new Vector2(0.5f, 1.0f);
			rtr.anchoredPosition = new Vector2(0.0f, -(rtr.rect.height / 2.0f) - (rtr.rect.height) * (i) - 4.0f);

			GuildRankElt guildRankElt = obj.GetComponent<GuildRankElt>();
			// Rows take entries offset by the page start, so row 0 on the second page shows
			// m_listRank[10].
			guildRankElt.SetInfo(m_listRank[start_rank_page_idx + i]);

			// 스크롤뷰 콘텐츠 높이
			scrollHeight = rtr.anchoredPosition.y - rtr.rect.height / 2.0f + 4.0f;
		}

		// 스크롤뷰 콘텐츠 높이 설정
		((RectTransform)m_trRankScrollRect).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -scrollHeight + 10.0f);

		// 기본적으로 스크롤뷰가 0점부터 보여지도록한다.
		m_srRank.verticalNormalizedPosition = 1.0f;
	}

	/// <summary>
	/// Null check keeps this callable even if the alarm icon was not found.
	/// </summary>
	public void SetActiveGiftAlarm(bool bActive) {
		if (m_objAlarmGift != null) {
			m_objAlarmGift.SetActive(bActive);
		}
	}

	/// <summary>
	/// Updates the page range label and enables Next only while another page exists and Prev only
	/// when past the first page.
	/// </summary>
	private void _refresh_rank_page_btn_enable() {
		int start_rank_idx = start_rank_page_idx + 1;
		// The label always shows a full ten wide range, so the last page of 23 entries reads 21 to
		// 30 through key UI0474.
		m_txtRankPageIdx.text = STR.Get(@"UI0474", start_rank_idx.ToString()) + @" ~ " + STR.Get(@"UI0474", (start_rank_page_idx + rank_list_max_row_count).ToString());
		Info.SetButtonEnable(m_btnNextRankPage, start_rank_page_idx + rank_list_max_row_count < m_listRank.Count);
		Info.SetButtonEnable(m_btnPrevRankPage, start_rank_page_idx > 0);
	}

	/// <summary>
	/// Does not clamp; it relies on the Next button being disabled on the last page, and a start
	/// past the end makes _refresh_rank_list show the empty marker.
	/// </summary>
	public void NextRankPage() {
		start_rank_page_idx += rank_list_max_row_count;
		_refresh_rank_page_btn_enable();
		_refresh_rank_list();
	}

	/// <summary>
	/// Steps back one page and clamps at 0.
	/// </summary>
	public void PrevRankPage() {
		start_rank_page_idx = Mathf.Max(0, start_rank_page_idx - rank_list_max_row_count);
		_refresh_rank_page_btn_enable();
		_refresh_rank_list();
	}

	// 이벤트 시즌 랭커 선택창
	public void RankSelectPanelShow() {
		// The cancel entry repeats the current season label.
		m_txtRankSelectCancel.text = m_txtCurSeason.text;
		m_trRankSelectPanel.gameObject.SetActive(true);
		// A new TweenUIAlpha is added on each call to fade the panel in over 0.1 seconds.
		TweenUIAlpha tweenAlpha = m_trRankSelectPanel.gameObject.AddComponent<TweenUIAlpha>();
		tweenAlpha.alphaFrom = 0f;
		tweenAlpha.alphaTo = 1f;
		tweenAlpha.algType = TweenUI.Alg.Linear;
		tweenAlpha.duration = 0.1f;
		tweenAlpha.BeginTween();

		for (int i = 0; i < m_rankSeason.Length; ++i)
			m_rankSeason[i].Show(i);

		// Blocks reopening while the panel is visible; _rank_select_panel_hide_finish enables
		// these again.
		m_btnRankSelect.enabled = false;
		m_btnEffRankSelect.enabled = false;
	}
	/// <summary>
	/// Returns at once when the panel is already inactive, so ChangeTab and _change_season_ani can
	/// call it without checking.
	/// </summary>
	public void RankSelectPanelHide() {
		if (!m_trRankSelectPanel.gameObject.activeSelf) {
			return;
		}

		for (int i = 0; i < m_rankSeason.Length; ++i)
			m_rankSeason[i].Hide();

		// Fades out after a 0.05 second delay over 0.05 seconds, then calls
		// _rank_select_panel_hide_finish, which deactivates the panel.
		TweenUIAlpha tweenAlpha = m_trRankSelectPanel.gameObject.AddComponent<TweenUIAlpha>();
		tweenAlpha.alphaFrom = 1f;
		tweenAlpha.alphaTo = 0f;
		tweenAlpha.algType = TweenUI.Alg.Linear;
		tweenAlpha.startdelay = 0.05f;
		tweenAlpha.duration = 0.05f;
		tweenAlpha.next_function = _rank_select_panel_hide_finish;
		tweenAlpha.BeginTween();
	}
	/// <summary>
	/// Tween callback: enables the season button again and hides the panel.
	/// </summary>
	private void _rank_select_panel_hide_finish()
	{
		m_btnRankSelect.enabled = true;
		m_btnEffRankSelect.enabled = true;
		m_trRankSelectPanel.gameObject.SetActive(false);
	}
	/// <summary>
	/// Records which season is shown before the coroutine runs, so IsCurSeasonGuildRank answers at
	/// once.
	/// </summary>
	public void ChangeSeasonRank(bool bPrev) {
		cur_rank_season = !bPrev;
		StartCoroutine(_change_season_ani(bPrev));
	}

	/// <summary>
	/// Hides the panel, fades the curtain in, swaps the label, waits 0.4 seconds, loads the chosen
	/// cached list, fades out and deactivates the curtain after another 0.2 seconds.
	/// </summary>
	private IEnumerator _change_season_ani(bool bPrev) {
		RankSelectPanelHide();

		m_animCurtain.gameObject.SetActive(true);
		m_animCurtain.FadeIn(0.2f);
		m_txtCurSeason.text = bPrev ? STR.Get(@"UI1524") : STR.Get(@"UI1525");
		yield return new WaitForSeconds(0.4f);
		// Previous season uses listPrevRankInfo and the index 0 own rank; the current one uses
		// listRankInfo and index 1.
		if (bPrev) {
			SetRankList(listPrevRankInfo, bPrev);
		} else {
			SetRankList(listRankInfo);
		}
		m_animCurtain.FadeOut(0.2f);
		yield return new WaitForSeconds(0.2f);
		m_animCurtain.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns this week's own guild rank from the static cache filled by SetRankInfo.
	/// </summary>
	public int GetCurGuildRank() {
		return nGuildRank[1];
	}

	public bool IsCurSeasonGuildRank() {
		return cur_rank_season;
	}

	public void ShowRewardGuildRank() {
		PageMgr.Add(@"PopupGuildRankReward");
	}

	public void ShowHelpGuildRank() {
		// Selects help content 16 before opening the help popup.
		Info.byHelpContent = 16;
		PageMgr.Add(@"PopupHelp");
	}

	// freelancer
	private void _set_ui_board_freelancer() {
		// Binds the freelancer board fields with the same IN and OUT nesting as
		// _set_ui_board_guildinfo; it must run after that method because it touches m_trPersonList
		// and m_trRequestList.
		Smart.BeginSearch(this);

		m_trBoardFreelancer = Smart.IN(@"Board/BoardFreelancer");
		{
			Transform trGuildList = Smart.IN(@"GuildList");

			m_tabRecommend = Smart.CHILD<Toggle>(@"TabRecommend");
			m_tabSearchResult = Smart.CHILD<Toggle>(@"TabSearchResult");
			m_txtTabSearchResult = Smart.CHILD<Text>(@"TabSearchResult/Text");

			m_trRecommendList = Smart.IN(@"RecommendList");
			m_trRecomScroll = Smart.CHILD(@"ScrollGroup/ScrollRect");
			m_scrollRectRecom = Smart.CHILD<ScrollRect>(@"ScrollGroup");
			Smart.OUT();

			m_trSearchResult = Smart.IN(@"SearchResult");
			m_trSeacrhScrollRect = Smart.CHILD(@"ScrollGroup/ScrollRect");
			m_trSearchResultEmpty = Smart.CHILD(@"Empty");
			m_txtSearchCurPage = Smart.CHILD<Text>(@"curPage");
			Smart.OUT();

			Smart.OUT();

			// These two lists belong to the member board and are set again here, after its
			// lookups.
			m_trPersonList.gameObject.SetActive(true);
			m_trRequestList.gameObject.SetActive(false);
		}

		{
			// Only the search input is taken from InfoPanel.
			Transform trInfoPanel = Smart.IN(@"InfoPanel");
			m_inputFindName = Smart.CHILD<InputField>(@"GuildSearch/Input");
			Smart.OUT();
		}

		Smart.OUT();
	}

	/// <summary>
	/// Resets the freelancer board to the recommend tab with an empty search box and a result count
	/// of 0.
	/// </summary>
	private void _start_freelancer() {
		m_inputFindName.text = string.Empty;

		m_trRecommendList.gameObject.SetActive(true);
		m_trSearchResult.gameObject.SetActive(false);

		m_txtTabSearchResult.text = STR.Get(@"UI0300", @"0");
	}

	/// <summary>
	/// Redraws recommendations only while the recommend panel is active.
	/// </summary>
	public void SetRecommendPage() {
		if(m_trRecommendList.gameObject.activeSelf) {
			_refresh_recommend_guild();
		}
	}

	/// <summary>
	/// Rebuilds the recommend rows from Info.myGuild.listRecommends with no minimum row count and
	/// no empty marker.
	/// </summary>
	private void _refresh_recommend_guild() {
		List<JGuildRecommendInfo> recommendList = Info.myGuild.listRecommends;
		{
			// destroy
			for(var i = 0; i < m_trRecomScroll.childCount; ++i) {
				if(m_trRecomScroll.GetChild(i) != null) {
					Destroy(m_trRecomScroll.GetChild(i).gameObject);
				}
			}

			int idx = 0;
			float scrollHeight = 0f;
			// SetPageGuild returns early when this list is null, before this method is reached
			// from there.
			foreach(JGuildRecommendInfo info in recommendList) {
				GameObject obj = (GameObject)GameObject.Instantiate(UIContainer.single.Get(@"GuildRecommendElt"));
				obj.name = @"GuildRecommendElt_" + idx.ToString();

				RectTransform rtr = obj.transform as RectTransform;
				rtr.SetParent(m_trRecomScroll);
				JUtil.InitTransform(rtr);
				rtr.anchorMin = new Vector2(0.5f, 1.0f);
				rtr.anchorMax = new Vector2(0.5f, 1.0f);
				// Same top down stacking as the other lists; the height comes from the last row,
				// or stays 0 for an empty list.
				rtr.anchoredPosition = new Vector2(0.0f, -(rtr.rect.height / 2.0f) - (rtr.rect.height) * (idx)-4.0f);

				GuildRecommendElt elt = obj.GetComponent<GuildRecommendElt>();
				elt.SetRecommendInfo(info);

				// 스크롤뷰 콘텐츠 높이
				scrollHeight = rtr.anchoredPosition.y - rtr.rect.height / 2.0f - 4.0f;

				idx++;
			}

			// 스크롤뷰 콘텐츠 높이 설정
			((RectTransform)m_trRecomScroll).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -scrollHeight);

			// 기본적으로 스크롤뷰가 0점부터 보여지도록한다.
			m_scrollRectRecom.verticalNormalizedPosition = 1.0f;
		}
	}

	/// <summary>
	/// Splits results into pages of MAX_ROW: 23 results give pages of 10, 10 and 3.
	/// </summary>
	private void SetSearchResult(List<JGuildRecommendInfo> listSearchResult) {
		m_listSearchResultPage = new List<List<JGuildRecommendInfo>>();
		List<JGuildRecommendInfo> tempList = new List<JGuildRecommendInfo>();
		foreach(JGuildRecommendInfo info in listSearchResult) {
			tempList.Add(info);
			if(tempList.Count >= MAX_ROW) {
				m_listSearchResultPage.Add(tempList);
				tempList = new List<JGuildRecommendInfo>();
			}
		}
		// The trailing partial page is kept; an exact multiple of ten leaves tempList empty and
		// adds nothing.
		if(tempList.Count > 0) {
			m_listSearchResultPage.Add(tempList);
		}

		// The current page index is kept across searches and pulled back to the last page when the
		// new result has fewer pages, or to 0 when it is empty.
		if(m_listSearchResultPage.Count == 0) {
			m_idxSearchResult = 0;
		} else if(m_idxSearchResult >= m_listSearchResultPage.Count) {
			m_idxSearchResult = m_listSearchResultPage.Count - 1;
		}

		_refresh_search_result();
	}

	/// <summary>
	/// Moves one page forward unless already on the last page or no search has come back yet.
	/// </summary>
	public void SearchNextPage() {
		if(m_listSearchResultPage == null) {
			return;
		}
		if(m_idxSearchResult < m_listSearchResultPage.Count - 1) {
			m_idxSearchResult++;
			_refresh_search_result();
		}
	}

	/// <summary>
	/// Moves one page back, stopping at page 0.
	/// </summary>
	public void SearchPrevPage() {
		if(m_listSearchResultPage == null) {
			return;
		}
		if(m_idxSearchResult > 0) {
			m_idxSearchResult--;
			_refresh_search_result();
		}
	}

	/// <summary>
	/// Draws the current search page and its one based page number.
	/// </summary>
	private void _refresh_search_result() {
		// destroy
		for(var i = 0; i < m_trSeacrhScrollRect.childCount; ++i) {
			if(m_trSeacrhScrollRect.GetChild(i) != null) {
				Destroy(m_trSeacrhScrollRect.GetChild(i).gameObject);
			}
		}

		// With no pages only the empty marker is shown; the page number label is left as it was.
		if(m_listSearchResultPage.Count <= 0) {
			m_trSearchResultEmpty.gameObject.SetActive(true);
			return;
		}
		// Guard for an index outside the page list; it logs and draws nothing.
		if(m_idxSearchResult >= m_listSearchResultPage.Count || m_idxSearchResult < 0) {
			Debug.LogWarning("Invalid page index: " + m_idxSearchResult);
			return;
		}

		List<JGuildRecommendInfo> curPage = m_listSearchResultPage[m_idxSearchResult];
		int idx = 0;
		float scrollHeight = 0.0f;
		foreach(JGuildRecommendInfo info in curPage) {
			GameObject obj = (GameObject)GameObject.Instantiate(UIContainer.single.Get(@"GuildRecommendElt"));
			obj.name = @"GuildRecommendElt_" + idx.ToString();

			RectTransform rtr = obj.transform as RectTransform;
			rtr.SetParent(m_trSeacrhScrollRect);
			JUtil.InitTransform(rtr);
			rtr.anchorMin = new Vector2(0.5f, 1.0f);
			rtr.anchorMax = new Vector2(0.5f, 1.0f);
			rtr.anchoredPosition = new Vector2(0.0f, -(rtr.rect.height / 2.0f) - (rtr.rect.height) * (idx)-4.0f);

			GuildRecommendElt elt = obj.GetComponent<GuildRecommendElt>();
			elt.SetRecommendInfo(info);

			// 스크롤뷰 콘텐츠 높이
			scrollHeight = rtr.anchoredPosition.y - rtr.rect.height / 2.0f - 4.0f;

			idx++;
		}

		// 스크롤뷰 콘텐츠 높이 설정
		((RectTransform)m_trSeacrhScrollRect).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -scrollHeight);

		m_trSearchResultEmpty.gameObject.SetActive(false);

		// Page index 0 is shown as 1.
		m_txtSearchCurPage.text = (m_idxSearchResult + 1).ToString();
	}

	/// <summary>
	/// Asks the server for the guild list again; nothing is redrawn here.
	/// </summary>
	public void RefreshRecommendList() {
		JNetClient.Obj.GuildList_REQ();
	}

	/// <summary>
	/// The enabled instance becomes the static obj.
	/// </summary>
	void OnEnable() {
		obj = this;
	}

	/// <summary>
	/// Clears obj only if it still points at this instance, so a newer page's registration
	/// survives.
	/// </summary>
	protected override void OnDestroy() {
		base.OnDestroy();

		if (obj == this) {
			obj = null;
		}
	}

	/// <summary>
	/// Binds both boards before Start uses them, handles a pending double connect flag, closes an
	/// open guild client connection and greys locked feature buttons.
	/// </summary>
	protected override void Awake() {
		base.Awake();

		_set_ui_board_guildinfo();
		_set_ui_board_freelancer();

		// The flag is cleared before the message box is added, so the message shows once.
		if(JGuildWarManager.isDoubleConnect) {
			JGuildWarManager.isDoubleConnect = false;
			PageMgr.AddDoubleConnecMsgBox();
		}
		if(JGuildClient.Obj != null && JGuildClient.Obj.IsConnected()) {
			JGuildClient.Obj.Shutdown();
		}

		// 길드레이드 버튼 ui
		if(Info.accountLv < (byte)Info.Statics.m_byReqLevel_GuildRaid) {
			// Below the raid level requirement the button and its text turn grey and the lock icon
			// shows; MoveGuildRaid checks the level again on click.
			Image btnGuildRaidImage = trBtnGuildRaid.GetComponent<Image>();
			btnGuildRaidImage.color = Color.gray;

			Text txtGuildRaid = trBtnGuildRaid.FindChild(@"Text").GetComponent<Text>();
			txtGuildRaid.color = Color.gray;

			// 자물쇠 보이기
			GameObject lockIcon = trBtnGuildRaid.FindChild(@"Lock").gameObject;
			lockIcon.SetActive(true);
		}

		// Same greying for the tribute button; OnGuildTribute checks the level again on click.
		if(Info.accountLv < (byte)Info.Statics.m_byReqLevel_GuildTribute) {
			Image btnGuildTributeImage = trBtnGuildTribute.GetComponent<Image>();
			btnGuildTributeImage.color = Color.gray;

			Text txtGuildTribute = trBtnGuildTribute.FindChild(@"Text").GetComponent<Text>();
			txtGuildTribute.color = Color.gray;

			// 자물쇠 보이기
			GameObject lockIcon = trBtnGuildTribute.FindChild(@"Lock").gameObject;
			lockIcon.SetActive(true);
		}
	}

	/// <summary>
	/// Runs after Awake has bound the fields: plays the page music, resets the freelancer board and
	/// shows the right board.
	/// </summary>
	protected override void Start() {
		base.Start();

		MusicContainer.single.Play("the.sorcerer");

		_start_freelancer();
		SetPageGuild();
	}

	/// <summary>
	/// Shows the member board when the player has a guild, else the freelancer board, which needs
	/// the recommend list to exist.
	/// </summary>
	public void SetPageGuild() {
		if(Info.myGuild.guildUID != -1) {
			m_trBoardGuildInfo.gameObject.SetActive(true);
			m_trBoardFreelancer.gameObject.SetActive(false);

			RefreshGuildInfo();
		} else {
			// With no guild and no recommend list both boards keep their current state and an
			// error is logged.
			if(Info.myGuild.listRecommends == null) {	// 이 리스트는 프리랜서 페이지에서 받아서 가져온다.
				Debug.LogError(@"Both Info.myGuild and Info.myGuild.listReommends is null!");
				return;
			}

			m_trBoardGuildInfo.gameObject.SetActive(false);
			m_trBoardFreelancer.gameObject.SetActive(true);

			SetRecommendPage();
		}
	}

	/// <summary>
	/// Shows the panel for each toggle that is on; the member tab rebuilds locally, while the
	/// request and rank tabs go through server requests or the rank cache.
	/// </summary>
	public void ChangeTab() {
		m_trPersonList.gameObject.SetActive(m_tabPerson.isOn);
		m_trRequestList.gameObject.SetActive(m_tabRequest.isOn);
		m_trRankList.gameObject.SetActive(m_tabRank.isOn);

		if(m_tabPerson.isOn) {
			_refresh_guild_person();
		}
		if(m_tabRequest.isOn) {
			// SetRequestList is the method here that fills and draws that list.
			JNetClient.Obj.GuildJoinMasterList_REQ();
		}
		if(m_tabRank.isOn) {
			// Closes the season panel if it was left open when switching tabs.
			RankSelectPanelHide();
			// Only the first rank tab visit sends GuildRank_REQ; later visits redraw this week's
			// cached list.
			if (!send_rank_list_req)
				JNetClient.Obj.GuildRank_REQ(Info.myGuild.guildUID);
			else
			{
				SetRankList(listRankInfo);	// 길드랭킹 정보 받아온 경우 또 안받아온다.
			}
		}
	}

	/// <summary>
	/// Shows the freelancer panel whose toggle is on.
	/// </summary>
	public void ChangeTab_Freelancer() {
		m_trRecommendList.gameObject.SetActive(m_tabRecommend.isOn);
		m_trSearchResult.gameObject.SetActive(m_tabSearchResult.isOn);
	}

	/// <summary>
	/// Switches to the search tab first so the result panel is visible, then pages and draws the
	/// results and shows the total count on the tab.
	/// </summary>
	public void OnGuildSearckACK(List<JGuildRecommendInfo> listSearchResult) {
		m_tabRecommend.isOn = false;
		m_tabSearchResult.isOn = true;
		ChangeTab_Freelancer();
		SetSearchResult(listSearchResult);
		m_txtTabSearchResult.text = STR.Get(@"UI0300", listSearchResult.Count.ToString());
	}

	/// <summary>
	/// Rebuilds the member rows and the member count text.
	/// </summary>
	public void RefreshGuildPerson() {
		_refresh_guild_person();
		m_txtPersonCnt.GetComponent<TextFit>().SetText(Info.myGuild.userCnt + @" / " + Info.myGuild.maxUserCnt);
	}

	/// <summary>
	/// Replaces all stored requests; a duplicate account UID in the list makes Dictionary.Add throw
	/// an ArgumentException.
	/// </summary>
	public void SetRequestList(List<JGuildJoinReqInfo> listJoinReq) {
		m_dicGuildJoinReq.Clear();
		foreach(JGuildJoinReqInfo info in listJoinReq) {
			m_dicGuildJoinReq.Add(info.m_nAccountUID, info);
		}

		_refresh_request_list();
	}

	/// <summary>
	/// Makes listRank the shown list, returns to page 0, redraws rows and paging, and shows the own
	/// guild rank and score for the chosen season.
	/// </summary>
	public void SetRankList(List<JGuildRankScore> listRank, bool bPrev = false) {
		start_rank_page_idx = 0;
		m_listRank = listRank;

		_refresh_rank_list();
		_refresh_rank_page_btn_enable();

		m_txtCurSeason.text = bPrev ? STR.Get(@"UI1524") : STR.Get(@"UI1525");
		m_myRankElt.SetInfo(bPrev ? nGuildRank[0] : nGuildRank[1], (bPrev ? nGuildRankScore[0] : nGuildRankScore[1]));
	}

	/// <summary>
	/// Stores both seasons' lists and own rank and score in the static cache, marks ranking as
	/// fetched, then shows this week's list.
	/// </summary>
	public void SetRankInfo(System.Collections.Generic.List<JGuildRankScore> listInfo, System.Collections.Generic.List<JGuildRankScore> listLastInfo, int nMyGuildLastRank, int nMyGuildRank, int nMyGuildLastScore, int nMyGuildScore)
	{
		send_rank_list_req = true;		// 메세지 보낸적 있다고 표시
		listRankInfo = listInfo;
		listPrevRankInfo = listLastInfo;
		nGuildRank[0] = nMyGuildLastRank;
		nGuildRank[1] = nMyGuildRank;
		nGuildRankScore[0] = nMyGuildLastScore;
		nGuildRankScore[1] = nMyGuildScore;

		SetRankList(listInfo);
	}

	/// <summary>
	/// Drops one request by account UID, logging when it was not present, and stores the new count.
	/// </summary>
	public void RemoveRequestUser(int nAccountUID) {
		if(!m_dicGuildJoinReq.Remove(nAccountUID)) {
			Debug.LogWarning(@"Can not found Guild Join Req User - " + nAccountUID);
		}
		// The count is cast to byte, so more than 255 requests would wrap around.
		Info.myGuild.joinReqCnt = (byte)m_dicGuildJoinReq.Count;
		_refresh_request_list();
	}

	/// <summary>
	/// Runs the base focus update, then refreshes the guild war countdown.
	/// </summary>
	public override void UpdateFocus() {
		base.UpdateFocus();

		RefreshGuildWarRemainTime();
	}

	/// <summary>
	/// Maps button command strings to actions; unknown commands go to the base page.
	/// </summary>
	public override void ExcuteCommand(string cmd) {
		switch(cmd) {
			case @"guild_setting":
				PageMgr.Add(@"PopupGuildSetting");
				break;
			case @"guild_search":
				// The trimmed text is written back to the field before the empty check, so
				// whitespace alone counts as empty and shows message UI0991.
				m_inputFindName.text = m_inputFindName.text.Trim();
				if(string.IsNullOrEmpty(m_inputFindName.text)) {
					PageMgr.AddSystemMessage(@"UI0991", string.Empty, string.Empty, string.Empty);
				} else {
					JNetClient.Obj.GuildSearch_REQ(m_inputFindName.text);
				}
				break;
			// Handled here as a no op so it does not reach the base page.
			case @"notice_change":
				break;
			case @"donate":
				PageMgr.Add(@"PopupGuildDonate");
				break;
			case @"guild_mail":
				((PagePostSend)PageMgr.Add(@"PopupPostSend")).type = PagePostSend.EPageType.eGuildPost;
				break;
			case @"gift_storage":
				JNetClient.Obj.GuildGiftList_REQ();
				break;
			// The command string itself is passed to the withdraw popup.
			case @"guild_withdraw":
			{
				PageConfirmWithdraw page = (PageConfirmWithdraw)PageMgr.Add(@"PopupConfirmWithdraw");
				page.SetWithdrawInfo(cmd);
				break;
			}
			default:
				base.ExcuteCommand(cmd);
				break;
		}
	}

	/// <summary>
	/// Builds a sample guild with three named members plus six generated ones and loads it into
	/// Info.myGuild through SetGuildInfo.
	/// </summary>
	private void TestGuildInfo() {
		JGuildInfo info = new JGuildInfo();
		info.m_nGuildUID = 1354354;
		info.m_byGuildLv = 5;
		info.m_strGuildName = @"DragonRAJAX";
		info.m_strNotice = @"Guild Introduce";
		info.m_strNoticeLong = @"There is three bear in a house. Dad bear, Mom bear, Baby bear. Dad bear is fat, Mom bear is hot, Baby bear is so cute.";
		info.m_byUserCnt = 15;
		info.m_byUserMaxCnt = 30;
		info.m_nDonatePoint = 201507;
		info.m_nTodayMyDonatePoint = 50;
		info.m_nMyDonatePoint = 762;
		info.m_byGongbangLv = 3;
		info.m_byGrade = 1;
		info.m_dictGuildSkillLv.Add(0, 2);
		info.m_dictGuildSkillLv.Add(1, 1);
		info.m_dictGuildSkillLv.Add(2, 5);
		info.m_bySelGuildSkillIdx = 0;

		info.m_jSetting = new JGuildSetting();
		info.m_jSetting.m_bAllJoin = true;
		info.m_jSetting.m_byLimitLv = 30;

		JGuildUserInfo userMe = new JGuildUserInfo();
		userMe.m_nAccountUID = Info.jAccountInfo != null ? Info.jAccountInfo.m_nAccountUID : 0;
		userMe.m_nAccountExp = Info.jAccountInfo != null ? Info.jAccountInfo.m_nExp : 1234;
		userMe.m_strNick = @"SENSON PERSIVAL";
		userMe.m_byGrade = 1;
		userMe.m_sUnitID = 1;
		userMe.m_sLastConnectTime = 30;
		JGuildUserInfo user2 = new JGuildUserInfo();
		user2.m_nAccountUID = 1;
		user2.m_nAccountExp = 754;
		user2.m_strNick = @"KAL HENDERSON";
		user2.m_byGrade = 2;
		user2.m_sUnitID = 2;
		user2.m_sLastConnectTime = 654;
		JGuildUserInfo user3 = new JGuildUserInfo();
		user3.m_nAccountUID = 2;
		user3.m_nAccountExp = 754;
		user3.m_strNick = @"KAL HENDERSON";
		user3.m_byGrade = 2;
		user3.m_sUnitID = 3;
		user3.m_sLastConnectTime = 1452;

		info.m_dictGuildUserInfo.Add(userMe.m_nAccountUID, userMe);
		info.m_dictGuildUserInfo.Add(user2.m_nAccountUID, user2);
		info.m_dictGuildUserInfo.Add(user3.m_nAccountUID, user3);

		// Generated members take UIDs 4 to 9; Random.Range with ints excludes the upper bound, so
		// exp is 13, 26, 39 or 52 and last connect time is a multiple of 37 from 37 to 259.
		for(int i = 4; i < 10; ++i) {
			JGuildUserInfo robot = new JGuildUserInfo();
			robot.m_nAccountUID = i;
			robot.m_nAccountExp = UnityEngine.Random.Range(1, 5) * 13;
			robot.m_strNick = @"ROBOT_TEST" + i;
			robot.m_byGrade = 2;
			robot.m_sUnitID = (short)((i % 3) + 1);
			robot.m_sLastConnectTime = (short) (UnityEngine.Random.Range(1, 8) * 37);

			info.m_dictGuildUserInfo.Add(robot.m_nAccountUID, robot);
		}

		Info.myGuild.SetGuildInfo(info);
	}

	/// <summary>
	/// Fills Info.myGuild.listRecommends with 57 generated guilds.
	/// </summary>
	private void TestRecommendList() {
		List<JGuildRecommendInfo> listRecommend = new List<JGuildRecommendInfo>();
		for(int i = 0; i < 57; i++) {
			JGuildRecommendInfo info = new JGuildRecommendInfo();
			info.m_nGuildUID = i;
			// Integer Random.Range excludes its maximum, so levels are 1 to 9 and unit IDs 1 or 2.
			info.m_byGuildLv = (byte)Random.Range(1, 10);
			info.m_sUnitID = (short)Random.Range(1, 3);
			string guildName = STR.Get(@"UI00" + i.ToString("00"));
			// Names are cut to at most 4 to 7 characters, or kept whole when shorter.
			info.m_strGuildName = guildName.Substring(0, Mathf.Min(guildName.Length, Random.Range(4, 8)));
			info.m_strGuildNotice = STR.Get(@"UI0" + (290 + i % 10).ToString());
			info.m_byUserMaxCnt = Info.Guild.GetGuildMaxUserCnt(info.m_byGuildLv);
			info.m_byUserCnt = (byte)Random.Range(1, (int)info.m_byUserMaxCnt);
			info.m_jSetting = new JGuildSetting();
			info.m_jSetting.m_bAllJoin = Random.Range(0f, 1f) > 0.5f ? true : false;
			// Limit levels are 25 plus a multiple of 3 up to 18, so 25 to 43.
			info.m_jSetting.m_byLimitLv = (byte)(25 + Random.Range(0, 7) * 3);

			listRecommend.Add(info);
		}

		Info.myGuild.listRecommends = listRecommend;
	}

	/// <summary>
	/// Hands guild war connection to Info.ConnectGuildWar.
	/// </summary>
	public void ConnectGuildWar(){
		Info.ConnectGuildWar();
	}

	/// <summary>
	/// Below the required level a message shows the needed level via key UI0138 and nothing else
	/// runs; otherwise raid info is reset before the raid list is requested.
	/// </summary>
	public void MoveGuildRaid(){
		int lvGuildRaid = (int)Info.Statics.m_byReqLevel_GuildRaid;
		if(Info.accountLv < lvGuildRaid) {
			PageMgr.AddSystemMessage(STR.Get(@"UI0138", lvGuildRaid.ToString()), string.Empty, string.Empty, string.Empty);
			return;
		}

		PageSelectZone.initRaidInfo();
		JNetClient.Obj.GuildRaidList_REQ();
	}

	/// <summary>
	/// Master and submaster get the notice editing popup; other members get the read only notice
	/// popup.
	/// </summary>
	public void OnGuildNotice() {
		if(Info.myGuild.isMaster || Info.myGuild.isSubmaster) {
			PageMgr.Add(@"PopupGuildNoticeChange");
		}
		else {
			PageMgr.Add(@"PopupGuildNotice");
		}
	}

	/// <summary>
	/// Same level gate as MoveGuildRaid, using the tribute level requirement, before the tribute
	/// list is requested.
	/// </summary>
	public void OnGuildTribute() {
		int lvExGacha = (int)Info.Statics.m_byReqLevel_GuildTribute;
		if(Info.accountLv < lvExGacha) {
			PageMgr.AddSystemMessage(STR.Get(@"UI0138", lvExGacha.ToString()), string.Empty, string.Empty, string.Empty);
			return;
		}

		JNetClient.Obj.GuildTribute_List_REQ();
	}
}
