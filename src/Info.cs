/*
 * Keeps the game client's shared chat state and upgrade checks as static members. Incoming normal,
 * guild and reward-notice messages become ChatContent lines in lists capped at sMaxChatContent.
 * Each line is then routed to whichever screen exists: the chat page, the Heltant defence or guild
 * war page, the system alarm, or the top bar. Voice lines go into a queue that reqPlayVoice drains
 * one at a time, and each request waits for ackPlayVoice before the next is sent. The Checker_
 * methods return the gold an upgrade needs, or 0 when any condition fails, and optional
 * dictionaries carry earlier reservations so several upgrades can be simulated in a row.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using JDefine;
using JDict;
using UtilSys;
using JClass;

public partial class Info
{
	/// <summary>
	/// Sorts the line by sender. An error flag wins. A chat-type line is an echo when the nick
	/// equals the account's own nick, and from others otherwise. Anything else, notices included,
	/// stays a system line. Login and channel-change calls only store the line, with no refresh,
	/// alarm or voice autoplay.
	/// </summary>
	public static void AddChatMsg(JChatMsg jChatInfo, bool bLogin = false, bool bError = false, bool bChangeCh = false)
	{
		JChatMsg.ContentType curContType = jChatInfo.m_eContType;
		string nick = jChatInfo.m_strNick;
		string msg = jChatInfo.m_strMsg;
		long nLinkUID = jChatInfo.m_nLinkUID;
		
		Info.ChatFrom from = Info.ChatFrom.System;
		
		if (bError)
		{
			from = Info.ChatFrom.SystemError;
		}
		else if (jChatInfo.m_eType == JChatMsg.Type.eChat)
		{
			if (nick == Info.jAccountInfo.m_strNick)
			{
				from = Info.ChatFrom.Echo;
				// Own lines lose the nick here, so the "nick:" popup prefix further down is never
				// added to an echo.
				nick = string.Empty;
			}
			else
			{
				from = Info.ChatFrom.Others;
			}
		}

		// A nick of "-" is treated as no nick, which also keeps it out of the popup prefix.
		if (nick == "-")
		{
			nick = string.Empty;
		}

		DateTime dateTime = jChatInfo.m_dTime;

		Info.ChatContent chatContent = new Info.ChatContent(curContType, from, nick, msg, jChatInfo.m_sUnitID, jChatInfo.m_sAccountLv, dateTime, nLinkUID);
		// From here on msg is the text ChatContent built, so the marker test and the alarms see
		// the formatted line rather than the raw server text.
		msg = chatContent.text;

		if (PageChat.obj == null || bChangeCh)
		{
			chatContent.init_final = true;
		}

		// 구출전투에서 같은 구역에 있는 인원수 카운트 용도로 보유
		int ret = msg.IndexOf(NO_HISTORY_PARSER);

		// The defence page sees every line while the player is in its channel, marked ones
		// included. The flag tells it whether the line carries NO_HISTORY_PARSER, which
		// AddStringHeltantDefArea puts at the start of the text.
		if (PageHeltantDefence.obj && sCurChatChannel == HeltantDefEnterChatChannel)
		{
			PageHeltantDefence.obj.ShowChat(chatContent, ret > -1);

		}

		// 구출전투 관련 메시지는 채팅창 프린트하지 않음
		if (ret > -1)
		{
			return;
		}

		// Trimming before the add keeps the list at no more than sMaxChatContent: with 50 lines
		// the oldest is dropped to leave 49, and the new one makes 50 again.
		while (listChatContent.Count >= sMaxChatContent)
		{
			listChatContent.RemoveAt(0);
		}
		listChatContent.Add(chatContent);

		if (bLogin || bChangeCh)
		{
			// 로그인 or 채팅채널 변경
			return;
		}
		else if (PageChat.obj != null)
		{
			// With the chat page open the line is shown there, and no top bar or system alarm is
			// raised.
			PageChat.obj.RefreshChatBox();
		}
		else
		{
			// 공지
			if (jChatInfo.m_eType == JChatMsg.Type.eNotice)
			{
				if (ChatSystemMsg.obj != null)
				{
					ChatSystemMsg.obj.ShowAlarm(from, msg);
				}
			}
			else
			{
				// 팝업
				if (from != Info.ChatFrom.System && nick.Length > 0)
				{
					// Popups show the sender as "nick:message"; system lines and lines without a
					// nick are left as they are.
					msg = nick + ":" + msg;
				}

				// 상단바 채팅 알림
				if (TopBar.obj != null && bLogin == false)
					TopBar.obj.ShowChattingAlarm(from, msg);
			}
		}

		// 음성챗 자동재생
		if (from != Info.ChatFrom.System && curContType == JChatMsg.ContentType.eVoice && bError == false && optionInfo.Get(JOptionInfo.EOptionType.AutoPlayVoiceChat) == 1)
		{
			// Autoplay needs option value 1. The player object is created first so
			// VoiceChatPlayer.obj can be read. While a line is already playing, the new one is not
			// queued at all, unlike in the guild path.
			VoiceChatInfo.createVoiceChatObject();
			if (VoiceChatPlayer.obj.IsActivePlay == false)
			{
				queueLinkIDPlayVoice.Enqueue(nLinkUID);
				reqPlayVoice(false);
			}
		}
	}

	/// <summary>
	/// Adds server reward notices as UserNotice lines, each built by GetDescUserNotice with no nick
	/// and -1 for unit and level. Each notice is trimmed into the list and shown, or sent to the
	/// top bar, one at a time, so a batch of n notices refreshes the chat page n times. An empty
	/// list only trims.
	/// </summary>
	public static void AddChatMsg(List<JChatUserNoticeMsg> listMsg)
	{
		Info.ChatFrom from = ChatFrom.UserNotice;
		JChatMsg.ContentType curContType = JChatMsg.ContentType.eText;

		while (listChatContent.Count >= sMaxChatContent)
		{
			listChatContent.RemoveAt(0);
		}

		for (int i = 0; i < listMsg.Count; i++)
		{
			DateTime dateTime = listMsg[i].m_dTime;
			// A notice from today is stamped with the current time instead of its own; older ones
			// keep their date.
			if (dateTime.Date == DateTime.Now.Date)
			{
				dateTime = DateTime.Now;
			}
			
			string msg = GetDescUserNotice(listMsg[i]);

			Info.ChatContent chatContent = new Info.ChatContent(curContType, from, string.Empty, msg, -1, -1, dateTime);
			msg = chatContent.text;

			// 로그인 시 온시나리오 매세지에서 빨리 들어가면 한줄만 나옴.
			if (PageChat.obj == null)
			{
				chatContent.init_final = true;
			}
			
			while (listChatContent.Count >= sMaxChatContent)
			{
				listChatContent.RemoveAt(0);
			}
			listChatContent.Add(chatContent);

			if (PageChat.obj != null)
			{
				PageChat.obj.RefreshChatBox();
			}
			else if (TopBar.obj != null)
			{
				// 팝업
				TopBar.obj.ShowChattingAlarm(from, msg);
			}
		}
	}

	/// <summary>
	/// Guild counterpart of AddChatMsg, writing to listGuildChatContent. The sender is chosen by
	/// flags rather than by message type: error first, then bNotice makes a system line, and
	/// otherwise the line is an echo or OthersGuild by nick. Unlike normal chat, the own nick is
	/// kept. The method also keeps the unread guild count current, using the server's running guild
	/// chat count carried in m_nGuildChatCnt.
	/// </summary>
	public static void AddGuildChatMsg(JChatMsg jChatInfo, bool bLogin = false, bool bError = false, bool bNotice = false)
	{
		JChatMsg.ContentType curContType = jChatInfo.m_eContType;
		string nick = jChatInfo.m_strNick;
		string msg = jChatInfo.m_strMsg;
		long nLinkUID = jChatInfo.m_nLinkUID;
		
		Info.ChatFrom from = Info.ChatFrom.System;
		
		if (bError)
		{
			from = Info.ChatFrom.SystemError;
		}
		else if (bNotice == false)
		{
			if (nick == Info.jAccountInfo.m_strNick)
			{
				from = Info.ChatFrom.Echo;
			}
			else
			{
				from = Info.ChatFrom.OthersGuild;
			}
		}

		if (nick == "-")
		{
			nick = string.Empty;
		}

		while (listGuildChatContent.Count >= sMaxChatContent)
		{
			listGuildChatContent.RemoveAt(0);
		}

		DateTime dateTime = jChatInfo.m_dTime;
		// As with reward notices, a line from today gets the current time.
		if (dateTime.Date == DateTime.Now.Date)
		{
			dateTime = DateTime.Now;
		}

		ChatContent chatContent = new ChatContent(curContType, from, nick, msg, jChatInfo.m_sUnitID, jChatInfo.m_sAccountLv, dateTime, nLinkUID);
		msg = chatContent.text;

		// 로그인 시 온시나리오 매세지에서 빨리 들어가면 한줄만 나옴.
		if (PageChat.obj == null)
		{
			chatContent.init_final = true;
			// Without a chat page, every line recomputes the unread count against the last read
			// mark.
			RefreshGuildChatCnt(jChatInfo.m_nGuildChatCnt);
		}


		listGuildChatContent.Add(chatContent);

		bool IsShowTopBar = true;
		if (PageChat.obj != null)
		{
			// With the chat page open, the guild box refreshes and no top bar alarm is shown. If
			// the guild tab is the one on screen, the read mark moves to this line's count, so the
			// line never counts as unread.
			PageChat.obj.RefreshChatBox(true);
			IsShowTopBar = false;

			// 현재 길드탭을 보고 있는경우 길드챗 are	d카운트 추가 안함.
			if(curChatTab == ChatTabType.Normal)
				RefreshGuildChatCnt(jChatInfo.m_nGuildChatCnt);
			else
				nFinalReadGuildChatCnt = jChatInfo.m_nGuildChatCnt;
		}
		else if(PagePlayGuildWar.obj != null)
		{
			// On the guild war page the line is also copied into the all-chat under the player's
			// own team, when that user is known. From there, only system lines still reach the top
			// bar.
			if (GuildWarManager.ownUser != null)
				PagePlayGuildWar.obj.AddAllChatMsg(GuildWarManager.ownUser.m_byTeam, jChatInfo.m_strNick, jChatInfo.m_strMsg, true);
			PagePlayGuildWar.obj.RefreshChatBox();

			if (from != Info.ChatFrom.System)
				IsShowTopBar = false;
		}

		// The count of the newest line is saved on every call, so ReadGuildChat can later move the
		// read mark up to it.
		nFinalSaveReadGuildChatCnt = jChatInfo.m_nGuildChatCnt;

		if (IsShowTopBar)
		{
			// Notice-type lines go to the system alarm; other lines go to the top bar unless this
			// is a login call.
			if (jChatInfo.m_eType == JChatMsg.Type.eNotice)
			{
				if (ChatSystemMsg.obj != null)
				{
					ChatSystemMsg.obj.ShowAlarm(from, msg);
				}
			}
			else
			{
				if (from != Info.ChatFrom.System && nick.Length > 0)
				{
					msg = nick + ":" + msg;
				}

				// 상단바 채팅 알림
				if (TopBar.obj != null && bLogin == false)
					TopBar.obj.ShowChattingAlarm(from, msg);
			}
		}

		// 음성챗 자동재생
		if (from != Info.ChatFrom.System && curContType == JChatMsg.ContentType.eVoice && bLogin == false && bError == false && bNotice == false)
		{
			// Option 1 autoplays everywhere, and option 2 only while the guild war page is open.
			// The id is queued even while a line is playing; reqPlayVoice then returns without
			// sending, and the id waits in the queue.
			int playCondi = optionInfo.Get(JOptionInfo.EOptionType.AutoPlayVoiceChat);
			if (playCondi == 1 || (playCondi == 2 && null != PagePlayGuildWar.obj))
			{
				VoiceChatInfo.createVoiceChatObject();
				queueLinkIDPlayVoice.Enqueue(nLinkUID);
				reqPlayVoice(true);
			}
		}
	}

	/// <summary>
	/// Wraps plain text as a notice-type JChatMsg and sends it to normal or guild chat. bError
	/// defaults to true, so unless the caller passes false the line is shown as SystemError. In
	/// normal chat a notice always ends up as a system line. In guild chat, bNotice false with
	/// bError false makes it an echo or OthersGuild line, depending on the nick.
	/// </summary>
	public static void AddSystemMsg(string nick, string msg, bool bNormalChat = true, bool bError = true, bool bNotice = false)
	{
		JChatMsg newMsg = new JChatMsg();
		newMsg.m_eType = JChatMsg.Type.eNotice;
		newMsg.m_strNick = nick;
		newMsg.m_strMsg = msg;

		if (bNormalChat)
			Info.AddChatMsg(newMsg, false, bError);
		else
			Info.AddGuildChatMsg(newMsg, false, bError, bNotice);
	}

	public static void RefreshGuildChatCnt(long guild_chat_cnt)
	{
		// Unread guild lines are the server count minus the last read mark, clamped to
		// 0..sMaxChatContent so the short cast cannot overflow. Count 120 with mark 100 gives 20,
		// count 300 with mark 0 gives 50, and a count below the mark gives 0.
		long notCheck = guild_chat_cnt - nFinalReadGuildChatCnt;
		if (notCheck > Info.sMaxChatContent)
		{
			notCheck = Info.sMaxChatContent;
		}
		if (notCheck < 0)
		{
			notCheck = 0;
		}
		sNotReadGuildChatCnt = (short)notCheck;
	}

	public static void ReadGuildChat()
	{
		// Tells the chat server when a client exists, zeroes the unread count, moves the read mark
		// to the newest count saved by AddGuildChatMsg, and then has AlarmIcon recheck.
		if (FenviDex.JChatClient.Obj != null) FenviDex.JChatClient.Obj.GuildChatRead_NOT();
		sNotReadGuildChatCnt = 0;
		nFinalReadGuildChatCnt = nFinalSaveReadGuildChatCnt;
		AlarmIcon.CheckAlarms();
	}
	
	/// <summary>
	/// Prefixes a chat text with its defence area label and number; for example, area 3 puts "[" +
	/// label + "3]" before the text. Nothing changes outside the defence channel, without the
	/// defence page, or for an unknown area. With no_history the marker goes first, which makes
	/// AddChatMsg pass the line to the defence page and then leave it out of the chat list.
	/// </summary>
	public static void AddStringHeltantDefArea(ref string text, short idx, bool no_history)
	{
		if (sCurChatChannel != HeltantDefEnterChatChannel)
			return;


		if (PageHeltantDefence.obj == null)
			return;

		JDictHeltantDefArea data = Info.HeltantDef.GetHeltantDefAreaInfo(idx);

		if (data == null)
			return;

		string tmp = no_history ? NO_HISTORY_PARSER : string.Empty;
		text = tmp + "[" + STR.Get("UI2094") + data.m_sAreaNum.ToString() + "]" + text;
		
	}

	/// <summary>
	/// Starts the next queued voice line by requesting its data from the server, and returns
	/// whether a request was sent. A line still playing blocks everything. Otherwise the previously
	/// active line is first marked as heard, and if autoplay of the next line is not allowed the
	/// queue is emptied. isSendVoiceChatReq stays true until ackPlayVoice, so this method never
	/// sends a second request before the ack.
	/// </summary>
	public static bool reqPlayVoice(bool _guild)
	{
		if(queueLinkIDPlayVoice == null) throw new NullReferenceException();

		// 현재 재생 중이면 대기.
		if (VoiceChatPlayer.obj.IsActivePlay)
		{
			return false;
		}

		// 현재 재생 중인 음성 청취 등록
		if (regListenedVoice() && !isAutoPlayNextVoice())
		{
			queueLinkIDPlayVoice.Clear();
			return false;
		}

		// 대기열 처리
		if (queueLinkIDPlayVoice.Count == 0 || isSendVoiceChatReq)
			return false;

		// SendReq 중에 이벤트 방지
		long linkUID = queueLinkIDPlayVoice.Dequeue();
		// The id becomes active before the request so that ackPlayVoice and a later
		// regListenedVoice know which line's text to change; activeIsGuild picks the list that
		// line lives in.
		activeLinkUIDPlayVoive = linkUID;
		activeIsGuild = _guild;

		// 음성챗 요청
		isSendVoiceChatReq = true;
		FenviDex.JNetClient.Obj.ChatVoiceGet_REQ(linkUID);
		VoiceChatPlayer.obj.startWaitACK();

		return true;
	}
	
	// 현재 재생 중인 음성 청취 등록
	public static bool regListenedVoice()
	{
		// Returns false when nothing is active (-1). Otherwise it records the id as heard, turns
		// its text back to the not-playing label and clears the active id, so a second call in a
		// row returns false.
		if (activeLinkUIDPlayVoive == -1)
		{
			return false;
		}

		if (setLinkIDListenedVoice.Contains(activeLinkUIDPlayVoive) == false)
		{
			setLinkIDListenedVoice.Add(activeLinkUIDPlayVoive);
		}

		// 텍스트 색변경
		updateTextOnVoiceChat(activeIsGuild, activeLinkUIDPlayVoive, false);

		activeLinkUIDPlayVoive = -1;
		
		return true;
	}
	private static bool isAutoPlayNextVoice()
	{
		// Decides whether playback may continue to the next queued line after one has finished:
		// option 3 never, option 2 only while the guild war page is open, and any other value yes.
		int playCondi = optionInfo.Get(JOptionInfo.EOptionType.AutoPlayVoiceChat);
		if (playCondi == 3) {
			return false;
		}else if (playCondi == 2) {
			return null != PagePlayGuildWar.obj;
		}
		return true;
	}

	/// <summary>
	/// Pairs with reqPlayVoice: switches the active line's text to the playing label and clears the
	/// pending flag so the next reqPlayVoice can send.
	/// </summary>
	public static void ackPlayVoice()
	{
		// 텍스트 색변경
		updateTextOnVoiceChat(activeIsGuild, activeLinkUIDPlayVoive, true);
		isSendVoiceChatReq = false;
	}

	/// <summary>
	/// Stops only what belongs to the given tab: Total always, Normal only when the active line
	/// came from normal chat, and Guild only when it came from guild chat. The queue is emptied and
	/// the player is marked idle. The active id is left set, so the next reqPlayVoice still marks
	/// that line as heard.
	/// </summary>
	public static void stopPlayVoice(ChatTabType _stopChatType)
	{
		// 채팅탭에 대응하는 곳에서만 끊기자.
		// _stopChatType == 공통탭 or 현재 재생 linkID 받은탭이 길드 인데 중단명령이 길드인 경우에만.
		if (_stopChatType == Info.ChatTabType.Total || _stopChatType == ChatTabType.Normal && activeIsGuild == false || _stopChatType == ChatTabType.Guild && activeIsGuild == true)
		{
			Info.queueLinkIDPlayVoice.Clear();
			if(null != VoiceChatPlayer.obj) {
				VoiceChatPlayer.obj.IsActivePlay = false;
			}
		}
	}

	private static void updateTextOnVoiceChat(bool _guild, long _linkUID, bool _play)
	{
		// Changes the label in the stored line, then has the open chat page, or failing that the
		// guild war page, redraw that voice line.
		List<ChatContent> listChatContent = _guild ? listGuildChatContent : Info.listChatContent;
		updateTextOnVoiceChat(listChatContent, _linkUID, _play);

		if (null != PageChat.obj) {
			PageChat.obj.RefreshChatBox(JChatMsg.ContentType.eVoice, _linkUID, _play);
		} else if (null != PagePlayGuildWar.obj) {
			PagePlayGuildWar.obj.RefreshChatBox(JChatMsg.ContentType.eVoice, _linkUID, _play);
		}
	}
	private static void updateTextOnVoiceChat(IList<Info.ChatContent> _listChatContent, long _linkUID, bool _play)
	{
		// Swaps the not-playing label for the playing label, or back, by string replacement in the
		// stored text; nothing happens when the line is not found.
		Info.ChatContent content = getVoiceChatContent(_listChatContent, _linkUID);
		if(null != content) {
			if(_play) {
				content.text = content.text.Replace(STR.Get("UI1991"),
													STR.Get("UI2003"));
			}else {
				content.text = content.text.Replace(STR.Get("UI2003"),
													STR.Get("UI1991"));
			}
		}
	}

	private static Info.ChatContent getVoiceChatContent(IList<Info.ChatContent> _listChatContent, long _linkUID)
	{
		// Linear search for the first voice line with this link id. A line already trimmed out of
		// the capped list is not found, which logs a warning and returns null.
		for (int i = 0; i < _listChatContent.Count; i++)
		{
			Info.ChatContent cont = _listChatContent[i];
			if (cont.contType == JChatMsg.ContentType.eVoice)
			{
				if(_linkUID == cont.link_uid) {
					return cont;
				}
			}
		}

		Debug.LogWarning("not exist same linkUID on chatcontent list, linkUID = " + _linkUID);

		return null;
	}

	private static void ShowMessage(bool showMessage, string strID)
	{
		// Shows the given id, or already formatted text, as a system message only when the caller
		// asked for messages.
		if (showMessage == false)
			return;

		PageMgr.AddSystemMessage(strID);
	}

	/// <summary>
	/// Returns the gold needed to promote the unit one step, or 0 when it cannot. That happens for
	/// an unknown unit, no promotion data for the next step, any equipped item not already at the
	/// next step, a unit level below the demand, or too little gold with checkPrice. A unit with no
	/// equipment passes the equipment test.
	/// </summary>
	public static int Checker_UnitPromotion(long unitUID, bool checkPrice, bool showMessage = false)
	{
		JUnitInfo infoObj = Info.GetUnitInfo(unitUID);

		if (infoObj == null)
			return 0;

		// Example: a unit at step 2 needs promotion data for step 3, and every equipped item must
		// already be at step 3.
		byte byNextGrade = (byte)(infoObj.m_byUpgStep + 1);
		JDictUnitPromotion unitPromotion = Unit.GetUnitPromotion(byNextGrade);

		if (unitPromotion == null)
		{
			// 승급 불가...
			ShowMessage(showMessage, "UI0125");
			return 0;
		}



		bool canLvUp = true;

		foreach (JEquipmentInfo equip in infoObj.m_dictEquipment.Values)
		{
			if(byNextGrade != equip.m_byUpgStep)
			{
				canLvUp = false;
			}
		}

		if (canLvUp == false)
		{
			ShowMessage(showMessage, STR.Get("UI0123",
												   Info.GetGradeColor(Item.GetEquipEvoInfo(byNextGrade), string.Empty, true)));
			return 0;
		}

		int unitLv = Unit.GetUnitLv(infoObj.m_nUnitExp);

		// The demand level is read from the promotion data for this unit's dictionary entry and
		// compared with the level derived from its experience.
		int currentLv = unitPromotion.GetDemandLv(Info.Unit.GetUnit(infoObj.m_sUnitID));
		if (currentLv > unitLv)
		{
			ShowMessage(showMessage, STR.Get("UI0403", currentLv.ToString()));
			return 0;
		}

		if (checkPrice && Info.jAccountInfo.m_nGold < unitPromotion.m_nDemandGold)
		{
			ShowMessage(showMessage, "UI0046");
			return 0;
		}

		return unitPromotion.m_nDemandGold;
	}

	/// <summary>
	/// Returns the gold for raising the unit's grade by one. It returns 0 when there is no next
	/// grade, when the pieces held of this unit are fewer than GetUnitPieceCount_Max gives for the
	/// current grade, or when gold is short with checkPrice.
	/// </summary>
	public static int Checker_UnitGrowth(long unitUID, bool checkPrice, bool showMessage = false)
	{
		JUnitInfo infoObj = Info.GetUnitInfo(unitUID);

		if (infoObj == null)
			return 0;

		byte byNextGrade = (byte)(infoObj.m_byUnitGrade + 1);
		JDict.JDictUnitGrade unitGrade = Info.Unit.GetUnitGrade(byNextGrade);
		if (unitGrade == null)
		{
			// 증강 불가...
			ShowMessage(showMessage, "UI0119");
			return 0;
		}

		int unitPieceCnt = jAccountInfo.GetAmount(EMoneyType.eUnitPiece, (short)infoObj.m_sUnitID);
		int unitPromotionPieceCnt = GetUnitPieceCount_Max(infoObj.m_byUnitGrade);
		if (unitPieceCnt < unitPromotionPieceCnt)
		{
			ShowMessage(showMessage, "UI0140");
			return 0;
		}

		if (checkPrice && Info.jAccountInfo.m_nGold < unitGrade.m_nReqGold)
		{
			ShowMessage(showMessage, "UI0046");
			return 0;
		}

		return unitGrade.m_nReqGold;
	}

	/// <summary>
	/// Returns the gold to evolve the item in one equipment slot by one step, or 0 if the unit or
	/// slot is empty or the item's step is above the unit's. Materials are checked through
	/// CheckMaterial; with no evolution data for the next step the cost stays 0. items, pieces and
	/// needItems are handed to CheckMaterial, so a caller can run this over several slots and units
	/// with one running reservation.
	/// </summary>
	public static int Checker_EquipPromotion(long unitUID, byte index, bool checkPrice, bool showMessage = false, Dictionary<short, int> items = null, Dictionary<short, int> pieces = null, Dictionary<short, HashSet<short>> needItems = null)
	{
		JUnitInfo infoObj = Info.GetUnitInfo(unitUID);

		if (infoObj == null)
			return 0;

		if (infoObj.m_dictEquipment.ContainsKey(index) == false)
		{
			//장착중이지 않음.
			return 0;
		}

		JEquipmentInfo equipInfo = infoObj.m_dictEquipment[index];
		JDictEquipInfo unitEquip = Item.GetEquipInfo((short)infoObj.m_sUnitID, index);

		if (equipInfo.m_byUpgStep > infoObj.m_byUpgStep)
		{
			return 0;
		}


		int cost = 0;

		JDictCompExpressionInfo evoMaterialInfo = new JDictCompExpressionInfo();
		if (Item.GetEquipEvolutioninfo(unitEquip.m_sEquipID, (byte)(equipInfo.m_byUpgStep + 1), ref evoMaterialInfo))
		{
			cost = CheckMaterial(evoMaterialInfo, items, pieces, (short)infoObj.m_sUnitID, needItems);
		}

		if (checkPrice && Info.jAccountInfo.m_nGold < cost)
		{
			ShowMessage(showMessage, "UI0046");
			return 0;
		}

		return cost;
	}

	private static int CheckMaterial(JDictCompExpressionInfo compExpressionInfo, Dictionary<short, int> items, Dictionary<short, int> pieces, short unitID, Dictionary<short, HashSet<short>> needItems)
	{
		// Works out the gold to build one recipe from what the account holds, recursing into
		// composite materials. Stock that covers a material is reserved; a shortfall is covered by
		// composing from pieces or from a sub-recipe. Without needItems, any material that cannot
		// be covered returns 0 at once. With needItems, that item id is recorded with this unit id
		// and the rest is still costed. The recipe's own gold is added last.
		int cost = 0;

		foreach (KeyValuePair<short, int> materialItem in compExpressionInfo.m_dictEvoMaterialItem)
		{
			JDictItemInfo needItem = Item.GetItem(materialItem.Key);
			// Counts reserved by earlier checks reduce what is held. Example: 5 held with 3
			// reserved leaves 2, so a need of 3 is short by 1.
			int haveItemCount = Info.jAccountInfo.GetAmount(EMoneyType.eItem, materialItem.Key);

			if (items != null && items.ContainsKey(materialItem.Key))
			{
				haveItemCount -= items[materialItem.Key];
			}

			if (haveItemCount < materialItem.Value)
			{
				int needItemCnt = materialItem.Value - haveItemCount;

				if (needItem.m_bCompPiece)        // 조각 형태 재료, 조각을 조합해서 만드는 재료는 이 부분으로 들어옴
				{
					// Items that take at most one piece are not composed here and count as
					// missing.
					if (needItem.m_nCompReqPieceCnt <= 1)
					{
						if (needItems != null)
						{
							if (needItems.ContainsKey(needItem.m_sItemID) == false)
								needItems.Add(needItem.m_sItemID, new HashSet<short>());

							needItems[needItem.m_sItemID].Add(unitID);
							continue;
						}
						else
						{
							return 0;           // 조각을 모두 소모하면 조합하여 만들 수 있는 아이템이 있음으로(m_bCompType) 이쪽으로 들어옴
						}
					}
					
					// needItemCnt 는 아이템단위 필요수량이고 pieceNeedCnt는 조각 갯수이기 때문에 구분이 필요함.
					int haveItemPieceCount = Info.jAccountInfo.GetAmount(EMoneyType.eItemPiece, needItem.m_sItemID);
					if (pieces != null && pieces.ContainsKey(needItem.m_sItemID))
					{
						haveItemPieceCount -= pieces[needItem.m_sItemID];
					}

					if (haveItemPieceCount < (needItem.m_nCompReqPieceCnt * needItemCnt))       // 조각이 안 모임
					{
						if (needItems != null)
						{
							if (needItems.ContainsKey(needItem.m_sItemID) == false)
								needItems.Add(needItem.m_sItemID, new HashSet<short>());

							needItems[needItem.m_sItemID].Add(unitID);
							continue;
						}
						else
						{
							return 0;           // 조각을 모두 소모하면 조합하여 만들 수 있는 아이템이 있음으로(m_bCompType) 이쪽으로 들어옴
						}
					}
					else
					{
						// Example: short by 2 of an item that takes 10 pieces and 500 gold per
						// compose needs 20 pieces and adds 1000 gold, and the 20 pieces are then
						// reserved in pieces.
						cost += (needItem.m_nCompReqGold * needItemCnt);

						if(pieces != null)
						{
							if (pieces.ContainsKey(needItem.m_sItemID))
							{
								pieces[needItem.m_sItemID] += (needItem.m_nCompReqPieceCnt * needItemCnt);
							}
							else
							{
								pieces.Add(needItem.m_sItemID, (needItem.m_nCompReqPieceCnt * needItemCnt));
							}
						}
					}
				}				
				else        // 조합형 재료
				{
					// A composite material is costed by checking its own recipe against the same
					// reservations. The result is multiplied by the shortfall, and 0 from the
					// sub-recipe counts as not buildable.
					int costTmp = CheckMaterial(Info.Item.GetItemCompose(needItem.m_sCompExpressionID), items, pieces, unitID, needItems);
					if (costTmp == 0)
					{
						if (needItems != null)
						{
							if (needItems.ContainsKey(needItem.m_sItemID) == false)
								needItems.Add(needItem.m_sItemID, new HashSet<short>());

							needItems[needItem.m_sItemID].Add(unitID);
							continue;
						}
						else
						{
							return 0;
						}
					}

					cost += (costTmp * needItemCnt);
				}
			}
			else
			{
				// Only materials fully in stock are reserved in items; shortfalls are tracked
				// through pieces or sub-recipes instead.
				if (items != null)
				{
					// 재료가 충분한 경우 아이템 수 추가..
					if (items.ContainsKey(materialItem.Key))
					{
						items[materialItem.Key] += materialItem.Value;
					}
					else
					{
						items.Add(materialItem.Key, materialItem.Value);
					}
				}
			}
		}

		cost += compExpressionInfo.m_nReqGold;
		
		return cost;
	}

	public static int Checker_AllEquipLevelUp(long unitUID, bool checkPrice, bool showMessage = false)
	{
		JUnitInfo infoObj = Info.GetUnitInfo(unitUID);

		if (infoObj == null)
			return 0;

		// Sums the level-up cost of every equipped slot without price checks or messages, then
		// checks the total once. A total of 0 means no slot can level up, and shows the same
		// max-level message as a single slot.
		int cost = 0;
		foreach (JEquipmentInfo equipInfo in infoObj.m_dictEquipment.Values)
		{
			cost += Checker_EquipLevelUp(unitUID, (byte)equipInfo.m_byIdx, false);
		}
		
		if (cost == 0)
		{
			ShowMessage(showMessage, "UI0168");
			return 0;
		}

		if (checkPrice && Info.jAccountInfo.m_nGold < cost)
		{
			ShowMessage(showMessage, "UI0046");
			return 0;
		}

		return cost;
	}

	public static int Checker_EquipLevelUp(long unitUID, byte index, bool checkPrice, bool showMessage = false)
	{
		JUnitInfo infoObj = Info.GetUnitInfo(unitUID);

		if (infoObj == null)
			return 0;

		if (infoObj.m_dictEquipment.ContainsKey(index) == false)
		{
			//장착중이지 않음.
			return 0;
		}

		// An item can level up only to the unit's level, which is derived from experience.
		// GetItemLvUpUseGold writes the gold for going from the item's level to that level into
		// cost. Example: unit level 30 with item level 30 is already at the maximum.
		byte byUnitLv = (byte)Unit.GetUnitLv(infoObj.m_nUnitExp);
		JEquipmentInfo equipInfo = infoObj.m_dictEquipment[index];

		if (byUnitLv <= equipInfo.m_byLv)
		{
			//최대치
			ShowMessage(showMessage, "UI0168");
			return 0;
		}

		int cost = 0;
		Info.Item.GetItemLvUpUseGold(equipInfo.m_byLv, byUnitLv, ref cost);
		if (checkPrice && Info.jAccountInfo.m_nGold < cost)
		{
			ShowMessage(showMessage, "UI0046");
			return 0;
		}

		return cost;
	}

	/// <summary>
	/// Returns the gold for smelting one slot, either up steps within the current smelting grade or
	/// to the next grade. retCount, when given, receives how many steps one call covers.
	/// curEquipInfo holds a simulated copy of each slot's smelting state, and items holds the
	/// consume items already reserved, so repeated calls continue from the simulated result.
	/// Accounts below the tower level always get 0.
	/// </summary>
	public static int Checker_EquipSmelt(JDict.EConsumeItemType eType, long unitUID, byte index, bool checkPrice, int checkGrade = -1, bool showMessage = false, List<byte> retCount = null, Dictionary<byte, JEquipmentInfo> curEquipInfo = null, Dictionary<short, int> items = null)
	{
		// retCount starts at 1 so it holds a value even when a check returns 0 early.
		if(retCount != null)
		{
			retCount.Clear();
			retCount.Add(1);
		}

		if (Info.accountLv < Info.Statics.m_byReqLevel_Tower)
		{
			return 0;
		}

		JUnitInfo infoObj = Info.GetUnitInfo(unitUID);

		if (infoObj == null)
			return 0;

		if (infoObj.m_dictEquipment.ContainsKey(index) == false)
		{
			//장착중이지 않음.
			return 0;
		}

		JEquipmentInfo curInfo = null;
		if (curEquipInfo == null)
		{
			curInfo = infoObj.m_dictEquipment[index];
		}
		else
		{
			if (curEquipInfo.ContainsKey(index) == false)
			{
				// The first call for a slot copies only index, step and grade from the real item;
				// later calls read and advance this copy.
				JEquipmentInfo addInfo = new JEquipmentInfo();
				addInfo.m_byIdx = infoObj.m_dictEquipment[index].m_byIdx;
				addInfo.m_bySmeltingStep = infoObj.m_dictEquipment[index].m_bySmeltingStep;
				addInfo.m_bySmeltingGrade = infoObj.m_dictEquipment[index].m_bySmeltingGrade;
				curEquipInfo.Add(index, addInfo);
			}

			curInfo = curEquipInfo[index];
		}

		if (checkGrade != -1 && checkGrade != (byte)curInfo.m_bySmeltingGrade)
		{
			return 0;
		}

		JDictEquipSmeltingInfo grade = Item.GetEquipSmeltingInfo((byte)curInfo.m_bySmeltingGrade);
		if (grade == null)
		{
			return 0;
		}

		int retValue = 1;
		int reqCount = 0;
		int cost = 0;

		switch (eType)
		{
			case EConsumeItemType.eSmeltingStep:
				if (curInfo.m_bySmeltingStep >= grade.m_byStep)
				{
					return 0;
				}

				reqCount = grade.m_sStepUpReqMat;
				cost = grade.m_nStepUpReqGold;

				if (retCount != null)
				{
					// Several steps can be bought at once only when retCount is asked for;
					// otherwise one step is checked. Example: max step 5 with current step 2
					// allows up to 3.
					retValue = grade.m_byStep - curInfo.m_bySmeltingStep;
				}
				break;
			case EConsumeItemType.eSmeltingGrade:
				// A grade-up needs the current grade's steps to be full and data for the next
				// grade; retValue stays 1 in this case.
				if (curInfo.m_bySmeltingStep < grade.m_byStep)
				{
					return 0;
				}

				JDictEquipSmeltingInfo nextGrade = Item.GetEquipSmeltingInfo((byte)(curInfo.m_bySmeltingGrade + 1));

				if (nextGrade == null)
				{
					return 0;
				}

				reqCount = nextGrade.m_sGradeUpReqMat;
				cost = nextGrade.m_nGradeUpReqGold;
				break;
		}
		List<JDictConsumeItemInfo> items_consume = ConsumeItem.GetConsumeItemListByType(eType);
		if (items_consume.Count == 0)
        {
			return 0;
        }
		// The first consume item of this type pays for the smelting.
		short consumeItemID = items_consume[0].m_sConsumeItemID;
		int haveConsumeCnt = Info.jAccountInfo.GetAmount(EMoneyType.eConsumeItem, consumeItemID);
		if (items != null && items.ContainsKey(consumeItemID))
		{
			haveConsumeCnt -= items[consumeItemID];
		}

		// The count is the smallest of remaining steps, whole material batches and, with
		// checkPrice, whole gold batches, but never below 1. Example: 3 steps left, 7 materials at
		// 2 each gives 3, and 1000 gold at 400 each gives 2, so 2 steps cost 4 materials and 800
		// gold. With only 1 material the floor is 0, the count is raised to 1, and the material
		// check below fails.
		retValue = Mathf.Min(retValue, Mathf.FloorToInt((float)haveConsumeCnt / reqCount));
		if (checkPrice)
			retValue = Mathf.Min(retValue, Mathf.FloorToInt((float)Info.jAccountInfo.m_nGold / cost));
		retValue = Mathf.Max(1, retValue);
		if (retCount != null)
		{
			retCount[0] = (byte)retValue;
		}
		reqCount *= retValue;
		cost *= retValue;

		if (haveConsumeCnt < reqCount)
		{
			string err = (eType == EConsumeItemType.eSmeltingStep) ? "UI1518" : "UI1519";
			ShowMessage(showMessage, err);
			return 0;
		}

		if (checkPrice && Info.jAccountInfo.m_nGold < cost)
		{
			ShowMessage(showMessage, "UI0046");
			return 0;
		}

		// A passing check advances the simulated copy: steps grow by the count, or a grade-up sets
		// the step back to 0 and raises the grade by one.
		if (curEquipInfo != null)
		{
			switch (eType)
			{
				case EConsumeItemType.eSmeltingStep:
					curEquipInfo[index].m_bySmeltingStep = (byte)(curEquipInfo[index].m_bySmeltingStep + retValue);
					break;
				case EConsumeItemType.eSmeltingGrade:
					curEquipInfo[index].m_bySmeltingStep = 0;
					curEquipInfo[index].m_bySmeltingGrade = (byte)(curEquipInfo[index].m_bySmeltingGrade + retValue);
					break;
			}
		}

		// The consumed materials are reserved so that the next call sees less stock.
		if (items != null)
		{
			if (!items.ContainsKey(consumeItemID))
			{
				items.Add(consumeItemID, reqCount);
			}
			else
			{
				items[consumeItemID] += reqCount;
			}
		}

		return cost;
	}

	/// <summary>
	/// Returns the gold to awaken the unit by one grade. It returns 0 unless this unit is the one
	/// the account is awakening, data for the next grade exists, both its unit pieces and the
	/// awakening stones cover the requirement, and, with checkPrice, the gold does too.
	/// </summary>
	public static int Checker_UnitAwaken(long unitUID, bool checkPrice, bool showMessage = false)
	{
		JUnitInfo infoObj = Info.GetUnitInfo(unitUID);

		if (infoObj == null)
			return 0;

		if (jAccountInfo.m_sAwakenTryUnitID != infoObj.m_sUnitID)
			return 0;

		JDictUnitAwaken awakenInfo = Unit.GetUnitAwaken((byte)(infoObj.m_byAwakenGrade + 1));
		if (awakenInfo == null)
			return 0;

		int pieceCount = jAccountInfo.GetAmount(EMoneyType.eUnitPiece, jAccountInfo.m_sAwakenTryUnitID);  //해당 유닛 조각 개수
		int stoneCount = Info.GetConsumeItemCnt(EConsumeItemType.eAwakeStone);             //소모 아이템-각성석 개수

		if (pieceCount < awakenInfo.m_nReqPieceCnt || stoneCount < awakenInfo.m_nReqStoneCnt)
		{
			ShowMessage(showMessage, "UI1747");
			return 0;
		}

		if (checkPrice && Info.jAccountInfo.m_nGold < awakenInfo.m_nReqGold)
		{
			ShowMessage(showMessage, "UI0046");
			return 0;
		}

		return awakenInfo.m_nReqGold;
	}

	public static bool GetGainList(byte byType, short sRewardID, ref Dictionary<short, JDictDungeonInfo> dictDun, ref Dictionary<byte, JDictShopInfo> dictShop)
	{
		// Clears dictDun and dictShop, then fills them with where a reward can be obtained. Each
		// reward type checks that its id exists, logging an error and returning false if not, then
		// searches dungeons. Shops are searched only when no dungeon was found. For items and
		// units, the piece kind is searched in dungeons only when the whole kind finds none.
		// Returns true when either dictionary ends up non-empty; an unknown type returns false.
		dictDun.Clear();  dictShop.Clear();
		switch ((ERandomBoxRewardType)byType)
		{
			case ERandomBoxRewardType.eItem:
			case ERandomBoxRewardType.eItemPiece:
				JDictItemInfo item = Info.Item.GetItem(sRewardID);
				if (item == null)
				{
					Debug.LogError("Wrong Item ID!!!");		return false;
				}

				if (!GetGainList((byte)ENUM_ITEM.ENUM_ITEM_TYPE_GOLD, sRewardID, ref dictDun) &&
					!GetGainList((byte)ENUM_ITEM.ENUM_ITEM_TYPE_TREASURE, sRewardID, ref dictDun))
				{
					GetGainList((byte)ENUM_ITEM.ENUM_ITEM_TYPE_GOLD, sRewardID, ref dictShop);
					GetGainList((byte)ENUM_ITEM.ENUM_ITEM_TYPE_TREASURE, sRewardID, ref dictShop);
				}
				break;

			case ERandomBoxRewardType.eConsumeItem:
				JDictConsumeItemInfo consumeItem = Info.ConsumeItem.GetConsumeItem(sRewardID);
				if (consumeItem == null)
				{
					Debug.LogError("Wrong Consume Item ID!!!");		return false;
				}

				if (!GetGainList((byte)ENUM_ITEM.ENUM_ITEM_TYPE_CONSUME, sRewardID, ref dictDun))
				{
					GetGainList((byte)ENUM_ITEM.ENUM_ITEM_TYPE_CONSUME, sRewardID, ref dictShop);
				}
				break;

			case ERandomBoxRewardType.eUnit:
			case ERandomBoxRewardType.eUnitPiece:
				DictUnitInfo unit = Info.Unit.GetUnit(sRewardID);
				if (unit == null)
				{
					Debug.LogError("Wrong Unit ID!!!");		return false;
				}

				if (!GetGainList((byte)ENUM_ITEM.ENUM_ITEM_TYPE_UNIT, sRewardID, ref dictDun) &&
					!GetGainList((byte)ENUM_ITEM.ENUM_ITEM_TYPE_UNIT_PIECE, sRewardID, ref dictDun))
				{
					GetGainList((byte)ENUM_ITEM.ENUM_ITEM_TYPE_UNIT, sRewardID, ref dictShop);
					GetGainList((byte)ENUM_ITEM.ENUM_ITEM_TYPE_UNIT_PIECE, sRewardID, ref dictShop);
				}
				break;

			case ERandomBoxRewardType.eSpiritStone:
				DictSpiritInfo spirit = Info.Spirit.GetSpirit(sRewardID);
				if (spirit == null)
				{
					Debug.LogError("Wrong Spirit ID!!!");		return false;
				}

				if (!GetGainList((byte)ENUM_ITEM.ENUM_ITEM_TYPE_SPIRIT, sRewardID, ref dictDun, true))
				{
					GetGainList((byte)ENUM_ITEM.ENUM_ITEM_TYPE_SPIRIT, sRewardID, ref dictShop);
				}
				break;

			default:
				return false;
		}

		return (dictDun.Count + dictShop.Count) > 0;
	}

	#region chat and voice state
	// Reward kinds as GetGainList looks them up in random boxes (ERandomBoxRewardType numbers):
	// whole items (GOLD) and their pieces (TREASURE), consume items, units, unit pieces, spirits.
	public enum ENUM_ITEM
	{
		ENUM_ITEM_TYPE_UNIT = ERandomBoxRewardType.eUnit,
		ENUM_ITEM_TYPE_UNIT_PIECE = ERandomBoxRewardType.eUnitPiece,
		ENUM_ITEM_TYPE_GOLD = ERandomBoxRewardType.eItem,
		ENUM_ITEM_TYPE_TREASURE = ERandomBoxRewardType.eItemPiece,
		ENUM_ITEM_TYPE_CONSUME = ERandomBoxRewardType.eConsumeItem,
		ENUM_ITEM_TYPE_SPIRIT = ERandomBoxRewardType.eSpiritStone,
	}

	// Kinds of chat lines by where they come from; the connection notice is a system line.
	public static class ChatFromType
	{
		public const ChatFrom Connect = ChatFrom.System;
	}

	public const short				sMaxChatContent				= 50;		// lines kept per chat list
	/// <summary>
	/// Normal chat lines, oldest first, capped at sMaxChatContent by the add methods.
	/// </summary>
	public static List<ChatContent>	listChatContent				= new List<ChatContent>();
	/// <summary>
	/// Guild chat lines, with the same cap.
	/// </summary>
	public static List<ChatContent>	listGuildChatContent		= new List<ChatContent>();
	public static List<ChatSimpleInfo>	listGuildWarAllChat		= new List<ChatSimpleInfo>();
	public static List<string>		listChatSystem				= new List<string>();	// system lines waiting for the top banner
	/// <summary>
	/// While the chat page is open, AddGuildChatMsg counts new guild lines as unread only when this
	/// is Normal.
	/// </summary>
	public static ChatTabType		curChatTab					= ChatTabType.Normal;
	public static bool				bShowChatGuildTab			= false;
	public static short				sNotReadGuildChatCnt		= 0;
	public static long				nFinalReadGuildChatCnt		= 0;		// server guild chat count when last read
	public static long				nFinalSaveReadGuildChatCnt	= 0;		// server guild chat count of the last line
	/// <summary>
	/// Equal to HeltantDefEnterChatChannel while the player is in the defence room, which enables
	/// the area prefix and the defence page's copy of each line.
	/// </summary>
	public static short				sCurChatChannel				= 1;
	public const short				sMaxChatChannel				= 10;		// channels 1..10
	public const short				HeltantDefEnterChatChannel	= 9999;		// the Heltant defence room, outside the numbered channels
	public const short				HeltantDefExitChatChannel	= 1;
	// Marks a line that Heltant defence counts but the chat list does not keep.
	public const string				NO_HISTORY_PARSER			= "<nohistory>";

	/// <summary>
	/// True from a voice request until ackPlayVoice; reqPlayVoice sends nothing while it is set.
	/// </summary>
	public static bool				isSendVoiceChatReq			= false;
	/// <summary>
	/// Link ids of voice lines waiting to play, in arrival order.
	/// </summary>
	public static Queue<long>		queueLinkIDPlayVoice		= new Queue<long>();
	public static long				activeLinkUIDPlayVoive		= -1;		// -1 = nothing playing
	/// <summary>
	/// Tells whether the active line came from guild chat, which decides the list whose text is
	/// updated and which tab may stop it.
	/// </summary>
	public static bool				activeIsGuild				= false;
	/// <summary>
	/// Link ids of voice lines already played, added by regListenedVoice; an id appears only once
	/// however often it is played.
	/// </summary>
	public static HashSet<long>		setLinkIDListenedVoice		= new HashSet<long>();

	public static void stopPlayVoice()
	{
		// Stops voice playback whichever tab the active line came from.
		stopPlayVoice(ChatTabType.Total);
	}

	// An announcement sent by the game itself is counted but not kept in the chat list.
	public static void AddStringHeltantDefArea(ref string text, short idx)
	{
		AddStringHeltantDefArea(ref text, idx, true);
	}

	/// <summary>
	/// The line a reward notice shows: who got what, and from where.
	/// </summary>
	public static string GetDescUserNotice(JChatUserNoticeMsg msg)
	{
		string strItem = GetItemName(msg.m_byRewardType, msg.m_sRewardID, msg.m_nRewardValue);
		// The string key is built from the source type's enum name, so each source type needs its
		// own UserNotice_ entry; the nick and the item name fill its two arguments.
		return STR.Get("UserNotice_" + msg.m_eSourceType.ToString(), msg.m_strNick, strItem);
	}

	public static Color GetChatColor(ChatFrom from)
	{
		switch (from)
		{
			case ChatFrom.Echo:			return new Color(0.6f, 1f, 0.6f);
			case ChatFrom.OthersGuild:	return new Color(0.6f, 0.8f, 1f);
			case ChatFrom.System:		return new Color(1f, 0.9f, 0.4f);
			case ChatFrom.SystemError:	return new Color(1f, 0.4f, 0.4f);
			case ChatFrom.UserNotice:	return new Color(1f, 0.7f, 0.3f);
			case ChatFrom.Guest:		return new Color(0.7f, 0.7f, 0.7f);
		}
		// Others, and any sender not listed above, are shown in white.
		return Color.white;
	}
	#endregion

	#region checks without the price flag (alarms: only what can be paid for counts)
	public static int Checker_UnitPromotion(long unitUID)
	{
		// Like the other short overloads, this one checks gold too and shows no message.
		return Checker_UnitPromotion(unitUID, true);
	}

	public static int Checker_UnitGrowth(long unitUID)
	{
		return Checker_UnitGrowth(unitUID, true);
	}

	public static int Checker_EquipPromotion(long unitUID, byte index)
	{
		return Checker_EquipPromotion(unitUID, index, true);
	}

	public static int Checker_EquipLevelUp(long unitUID, byte index)
	{
		return Checker_EquipLevelUp(unitUID, index, true);
	}

	public static int Checker_EquipSmelt(JDict.EConsumeItemType eType, long unitUID, byte index)
	{
		return Checker_EquipSmelt(eType, unitUID, index, true);
	}

	public static int Checker_UnitAwaken(long unitUID)
	{
		return Checker_UnitAwaken(unitUID, true);
	}

	public static bool Checker_EquipEnchant(long unitUID, byte index)
	{
		return Checker_EquipEnchant(unitUID, index, true);
	}

	public static int Checker_SpiritGrowth(long spiritUID)
	{
		return Checker_SpiritGrowth(spiritUID, true);
	}
	#endregion

	/// <summary>
	/// A promotion or equipment evolution step as coloured text: the tier colour (ColorType),
	/// the prefix and the name, then the sub-step as "+n", or as stars with isStarGrade.
	/// </summary>
	public static string GetGradeColor(JDictUnitPromotion info, string prefix = "", bool isStarGrade = false)
	{
		if (info == null)
			return string.Empty;
		return _grade_color(info.m_byColorType, info.m_byColorStep, prefix + info.m_strName, isStarGrade);
	}

	public static string GetGradeColor(JDictEquipEvoInfo info, string prefix = "", bool isStarGrade = false)
	{
		if (info == null)
			return string.Empty;
		return _grade_color(info.m_byColorType, info.m_byColorStep, prefix + info.m_strName, isStarGrade);
	}

	static string _grade_color(byte byColorType, byte byColorStep, string name, bool isStarGrade)
	{
		// The colour is picked by ColorType, clamped to the table, so a type past the end uses the
		// last colour. Example: type 3, step 2 and name "A" give "<color=#66aaff>A +2</color>", or
		// "A ★★" with isStarGrade; step 0 adds nothing.
		string[] colors = { "#ffffff", "#ffffff", "#66ff66", "#66aaff", "#cc77ff", "#ffaa33", "#ff5555" };
		string col = colors[Mathf.Clamp(byColorType, 0, colors.Length - 1)];
		string step = string.Empty;
		if (byColorStep > 0)
			step = isStarGrade ? " " + new string('★', byColorStep) : " +" + byColorStep.ToString();
		return "<color=" + col + ">" + name + step + "</color>";
	}
}
