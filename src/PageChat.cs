/*
 * Shows the chat popup with a normal tab and an optional guild tab, sends typed messages to the
 * chat server, and draws the message lists kept on Info. Awake binds the child widgets and starts
 * the show animation. Start builds a fixed pool of sMaxChatContent chat elements, and
 * RefreshChatBox fills that pool from the active tab's list and stacks the elements by their
 * measured heights. On the guild tab, the unread count becomes a slot index where a read marker is
 * drawn and where the view first scrolls. Hiding plays an animation, and UpdateFocus closes the
 * page once the board has slid far enough left.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using JClass;
using FenviDex;
using JDefine;
using UtilSys;
using ContainerSys;

public class PageChat : Page {
    const int CHAT_LEVEL_LIMIT = 5;

    /// <summary>
    /// Points at the enabled instance; OnDestroy clears it only while it still refers to this one,
    /// so an older instance never clears a newer one.
    /// </summary>
    public static PageChat obj;

    private Text textNorChannel;

    private Text textReadChat;
    private InputField inputField;

    private ScrollRect scrollRect;
    private RectTransform rtBoard;

    private RectTransform rtScrollRect;
    private Toggle[] rtTabToggle = new Toggle[2];
    private Button btnChangeChannel;
    private bool bHide = false;

    /// <summary>
    /// Pool slot where the read marker is drawn, or -1 for none; it is set from the unread guild
    /// count when the guild tab opens.
    /// </summary>
    private int show_read_guild_chat_idx = -1;
    /// <summary>
    /// Set by the first refresh that scrolls to the read marker, so later refreshes keep the user's
    /// scroll position.
    /// </summary>
    private bool first_read_guild_chat_pos = false;
    /// <summary>
    /// Fixed pool of chat elements created in Start; RefreshChatBox reuses these rather than
    /// creating new ones.
    /// </summary>
    private List<GameObject> listContent = new List<GameObject>();

    void OnEnable()
    {
        PageChat.obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (PageChat.obj == this)
            PageChat.obj = null;
    }

    protected override void Awake()
    {
        base.Awake();

        // Smart lookups resolve paths under the current scope: IN enters a child and OUT leaves
        // it, so the two OUT calls below return from List/ScrollGroup and then from Board.
        Smart.BeginSearch(this);

        BackCommand off = Smart.CHILD<BackCommand>("Shadow");
        off.SetCmd("hide_chat");

        this.rtBoard = Smart.IN("Board").GetComponent<RectTransform>();
        this.rtTabToggle[0] = Smart.CHILD<Toggle>("TabNormal");
        this.rtTabToggle[1] = Smart.CHILD<Toggle>("TabGuild");
        this.textNorChannel = Smart.CHILD<Text>("TabNormal/Text");

        // 인풋 필드
        this.inputField = Smart.CHILD<InputField>("BottomBar/Input");
        // Submitting or leaving the input field passes its text to InputChat.
        this.inputField.onEndEdit.AddListener((string Text) => {
            this.InputChat(Text);
        });

        this.scrollRect = Smart.IN("List/ScrollGroup").GetComponent<ScrollRect>();
        this.rtScrollRect = Smart.CHILD<RectTransform>("ScrollRect");
        this.textReadChat = Smart.CHILD<Text>("ScrollRect/ReadText");

        Smart.OUT();

        // push to talk
        ButtonPushToTalk btnPushToTalk = Smart.CHILD<ButtonPushToTalk>("BottomBar/BtnPushToTalk");
        btnPushToTalk.objPushToTalk = Smart.CHILD<RectTransform>("BoardPushToTalk").gameObject;

        this.btnChangeChannel = Smart.CHILD<Button>("BottomBar/BtnChangeChannel");
        
        Smart.OUT();

		this.StartAni("show_chat");

        // The change-channel button is enabled only while no PageHeltantDefence instance exists.
        Info.SetButtonEnable(this.btnChangeChannel, PageHeltantDefence.obj == null, false);
    }

    protected override void Start()
    {
        base.Start();

        if(Info.curChatTab == Info.ChatTabType.None)
            Info.curChatTab = Info.ChatTabType.Normal;

        // The guild toggle is shown only when Info.bShowChatGuildTab is set; if it is hidden, a
        // stored guild tab falls back to Normal.
        rtTabToggle[1].gameObject.SetActive(Info.bShowChatGuildTab);
        if(rtTabToggle[1].gameObject.activeSelf == false)
            Info.curChatTab = Info.ChatTabType.Normal;

        if(Info.curChatTab == Info.ChatTabType.Guild)
        {
            if(Info.sNotReadGuildChatCnt > 0)
            {
                // Example: with 30 slots and 5 unread messages the marker goes at slot 25; the
                // index is worked out before Info.ReadGuildChat is called.
                show_read_guild_chat_idx = Info.sMaxChatContent - Info.sNotReadGuildChatCnt;
                Info.ReadGuildChat();
            }
        }

        // Toggle i is on when i equals the tab value minus one, so toggle 0 goes with tab value 1.
        int nIdx = (int)Info.curChatTab;
        for(int i = 0; i < rtTabToggle.Length; i++)
            rtTabToggle[i].isOn = (i == nIdx - 1);

        // Each element is anchored to the top centre and sized to the content width;
        // RefreshChatBox sets its vertical position later.
        for (int i = 0; i < Info.sMaxChatContent; i++)
        {
            GameObject objInfo = UnityEngine.Object.Instantiate(UIContainer.single.Get("ChatElt")) as GameObject;
            objInfo.name = "chat index: " + i.ToString();

            RectTransform rtInfo = (RectTransform)objInfo.transform;
            rtInfo.SetParent(this.rtScrollRect);
            rtInfo.InitTransform();

            rtInfo.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rtScrollRect.rect.width);
            
            rtInfo.anchorMin = new Vector2(0.5f, 1f);
            rtInfo.anchorMax = new Vector2(0.5f, 1f);

            listContent.Add(objInfo);
        }

        // With no chat connection, the normal list is cleared and replaced by a single system
        // notice.
        if (JChatClient.Obj.IsConnected() == false)
        {
            Info.listChatContent.Clear();
            Info.AddChatMsg(new JChatMsg() { m_eType = JChatMsg.Type.eNotice, m_strNick = "SYSTEM", m_strMsg = STR.Get("UI0698") }, true, true, false);
        }

		ScrollBarPos.Set(this.scrollRect, ScrollBarPos.EScrollBarPos.Bottm);

        // Reset so that the first refresh may scroll to the read marker.
        this.first_read_guild_chat_pos = false;
		this.RefreshChatBox ();
    }

    override public void ExcuteCommand(string cmd)
    {
        if (cmd == "hide_chat")
        {
            // Ignored while already hiding or while an animation runs, so repeated presses start
            // the hide only once.
            if (bHide == false && IsAnimating() == false)
            {
                bHide = true;
                StartAni("hide_chat");

                if (Info.curChatTab == Info.ChatTabType.Guild)
                {//읽은 시점 확인
                    // The guild read position is saved only when the final read count differs from
                    // the saved one.
                    if (Info.nFinalReadGuildChatCnt != Info.nFinalSaveReadGuildChatCnt)
                        Info.ReadGuildChat();
                }

				if(null != PushToTalk.obj)
					PushToTalk.obj.gameObject.SetActive(false);
            }
        }
        else
			base.ExcuteCommand(cmd);
    }

    /// <summary>
    /// Does nothing until a hide has started; after that the page closes once the board's x
    /// position reaches -682 or less.
    /// </summary>
    public override void UpdateFocus()
    {
        if (bHide == false)
            return;

        if (this.rtBoard)
        {
            float curPos = this.rtBoard.anchoredPosition.x;

            if (curPos <= -682f)
                this.ExcuteCommand("close_page");
        }
    }

    void SetContentActiveOff()
    {
        // Hides every pooled element, so slots beyond the current list length stay hidden after a
        // refresh.
        for (int i = 0; i < listContent.Count; i++)
        {
            if (listContent[i].activeSelf)
            {
                listContent[i].SetActive(false);
            }
        }
    }
    void RefreshChatChannel()
    {
        if (this.textNorChannel == null)
            return;

        short nChannel = Info.sCurChatChannel;
        // A channel of -1 is shown as channel 0, and the defence entry channel gets its own label
        // instead of a number.
        if (nChannel == -1)
            nChannel = 0;

        string strChannel = (nChannel == Info.HeltantDefEnterChatChannel) ? STR.Get("UI2008") : STR.Get("UI0551", nChannel.ToString());

        this.textNorChannel.text = strChannel;
    }  

	/// <summary>
	/// Fills and lays out the pool from the active tab's list. The scroll position defaults to 0,
	/// the bottom, unless the first guild refresh moves it to the read marker. bInputGuildChat
	/// moves the marker up one slot for a newly added own message.
	/// </summary>
	public void RefreshChatBox(bool bInputGuildChat = false)
	{
        this.SetContentActiveOff();
		this.RefreshChatChannel ();

		float verticalNormalizedPosition = 0f;
		bool isGuild = Info.curChatTab == Info.ChatTabType.Guild;
		List<Info.ChatContent> listChatContentTemp = isGuild?Info.listGuildChatContent:Info.listChatContent;


        if (isGuild)
        {//읽지 않은 채팅이있음 표시
            if (show_read_guild_chat_idx > -1 && first_read_guild_chat_pos == false)
            {
                first_read_guild_chat_pos = true;
                // Example: marker slot 25 of 30 gives 1 - 25/30 - 0.05, about 0.117, which is a
                // little below the marker; values under 0 are clamped to the bottom.
                verticalNormalizedPosition = 1f - (float)(show_read_guild_chat_idx) / (float)(listContent.Count) - 0.05f;
                if (verticalNormalizedPosition < 0f)
                    verticalNormalizedPosition = 0f;
            }
        }
        textReadChat.enabled = false;
        if(bInputGuildChat)
            show_read_guild_chat_idx--;

        float totalHeight = 0f;
		for (int i=0;i<listContent.Count;i++) 
		{
			if (i >= listChatContentTemp.Count)
				break;

			ChatElt script = listContent [i].GetComponent <ChatElt> ();
            int n = i;
            // When the list holds more than sMaxChatContent entries, slot i shows entry Count - 11
            // + i instead of entry i.
            if (listChatContentTemp.Count > Info.sMaxChatContent)
                n = listChatContentTemp.Count - 1 - 10 + i;

			Info.ChatContent info = listChatContentTemp [n];

            this.listContent [i].SetActive(true);
			script.SetInfo (info);
            info.final = info.text;

			// The first time an entry is shown it is marked as shown; a Connect entry shown for
			// the first time forces the view to the bottom.
			if (info.init_final == false) {
				info.init_final = true;
				if (info.from == Info.ChatFromType.Connect)
					verticalNormalizedPosition = 0f;
			}

			RectTransform rtInfo =(RectTransform)this.listContent [i].transform;
            float readHeight = 0f;
            // The read marker text sits 35 units below the running height, and the element in the
            // marker slot is also pushed down by the marker's height.
            if (isGuild && show_read_guild_chat_idx > -1 && show_read_guild_chat_idx == i)
            {
                textReadChat.enabled = true;
                textReadChat.rectTransform.anchoredPosition = new Vector2(rtInfo.anchoredPosition.x, -totalHeight - (35f));
                readHeight = textReadChat.rectTransform.rect.height;
            }
			// Each element sits 70 units plus any marker height below the running total, and the
			// total grows by the element height plus 25, rounded up; for example, heights 40 and
			// 60 give totals of 65 and then 150.
			rtInfo.anchoredPosition = new Vector2(rtInfo.anchoredPosition.x, -totalHeight - (70f + readHeight));
			totalHeight += Mathf.Ceil(script.GetHeight () + 25f + readHeight);
		}

		// The content height is the stacked total plus 20.
		this.rtScrollRect.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, totalHeight + 20f);
		this.scrollRect.verticalNormalizedPosition = verticalNormalizedPosition;
	}

	public void InputChat(string text)
	{
		// Empty text, text containing a newline, or text starting with a space is dropped and the
		// field is cleared; below level CHAT_LEVEL_LIMIT a system message is shown and the text is
		// left in the field.
		if (text.Length == 0 || text.Contains ("\n") || text.IndexOf (" ") == 0) 
		{
			inputField.text = String.Empty;
			return;
		}
		if (Info.accountLv < CHAT_LEVEL_LIMIT)
		{
			PageMgr.AddSystemMessage (STR.Get("UI2275", CHAT_LEVEL_LIMIT.ToString()));
			return;
		}

		// Banned words are replaced, and the area string is added to the text by reference, before
		// the text is sent.
		STR.ReplaceBanChat(ref text);
		Info.AddStringHeltantDefArea (ref text, PageHeltantDefence.jMyInfo.m_sCurAreaIdx, false);

		switch(Info.curChatTab)
		{
		case Info.ChatTabType.Normal:
			JChatClient.Obj.ChatREQ (text);
			break;

		case Info.ChatTabType.Guild:
			// Without a guild tab, a local system notice is added to the guild list instead of
			// sending the message.
			if (Info.bShowChatGuildTab == false)
				Info.AddGuildChatMsg (new JChatMsg () { m_eType = JChatMsg.Type.eNotice, m_strNick = "SYSTEM", m_strMsg = STR.Get ("UI0715") }, false, true, false);
			else
				JChatClient.Obj.ChatGuild_REQ (text);
			break;
		}

		inputField.text = String.Empty;
	}
    
	/// <summary>
	/// idx is cast to ChatTabType, and choosing the current tab does nothing. Opening the guild tab
	/// with unread messages sets the marker as Start does and lets the next refresh scroll to it.
	/// </summary>
	public void ChangeTab(int idx)
	{
		Info.ChatTabType eTab = (Info.ChatTabType)idx;
		if(Info.curChatTab == eTab)
			return;

		Info.curChatTab = eTab;

        if (Info.curChatTab == Info.ChatTabType.Guild)
        {
            if (Info.sNotReadGuildChatCnt > 0)
            {
                this.first_read_guild_chat_pos = false;
                show_read_guild_chat_idx = Info.sMaxChatContent - Info.sNotReadGuildChatCnt;
                Info.ReadGuildChat();
            }
        }
        
		for(int i = 0; i < rtTabToggle.Length; i++)
		{
            bool on = (i == idx - 1);
            rtTabToggle[i].isOn = on;
            // Each toggle's child Outline is enabled only on the selected tab.
            rtTabToggle[i].GetComponentInChildren<UnityEngine.UI.Outline>().enabled = on;
		}
		
		ScrollBarPos.Set(this.scrollRect, ScrollBarPos.EScrollBarPos.Bottm);
		this.RefreshChatBox ();
	}
    
    /// <summary>
    /// Re-fills only the pooled elements whose ChatElt matches the given content type and link UID,
    /// using the same slot-to-entry mapping as RefreshChatBox; layout and scroll position stay as
    /// they are.
    /// </summary>
    public void RefreshChatBox(JChatMsg.ContentType _contType, long _linkUID, bool _play)
    {
        bool isGuild = Info.curChatTab == Info.ChatTabType.Guild;
        List<Info.ChatContent> listChatContentTemp = isGuild ? Info.listGuildChatContent : Info.listChatContent;

        for (int i = 0; i < listContent.Count; i++)
        {
            if (i >= listChatContentTemp.Count)
                break;

            ChatElt script = listContent[i].GetComponent<ChatElt>();
            if (script.Equals(_contType, _linkUID) == false)
                continue;

            int n = i;
            if (listChatContentTemp.Count > Info.sMaxChatContent)
                n = listChatContentTemp.Count - 1 - 10 + i;

            script.SetInfo(listChatContentTemp[n]);
        }
    }
}
