/*
 * Lays out one chat line. SetInfo chooses the Echo or Other child layout, caches that layout's
 * parts through _init, then fills in the portrait, message text, colours and time stamp. A message
 * carrying a replay link or a voice clip also gets a clickable link word cut from the bracketed
 * part of its text. OnLinkClick uses the stored content type and link ID to request the replay, or
 * to start or stop voice playback. For a clip that is playing, the voice player is handed
 * updatePlayBarProgress, which runs a coroutine that widens the fill bar as the player's queue
 * drains.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System;
using System.Collections;
using JDefine;

public class ChatElt : MonoBehaviour
{

    private Image[] imgBackCol = new Image[4];

    private Image imgFace;
    private TextFit textChat;
    private Text textTime;
    private RectTransform rtBalloon;
    private Transform trTimeBox;
    /// <summary>
    /// Starts at -1 and is set only for linked messages, so Equals matches an unlinked element only
    /// against -1.
    /// </summary>
    private long m_linkUID = -1;
    private CanvasGroup canvasGroup;
    private Button btnLinkWord;
    private TextFit txtLinkWord;
    JClass.JChatMsg.ContentType m_eContType;
    private Image imgLinkLine;
    private RectTransform rtPlayVoiceChat;
    private RectTransform rtFill;
    private float widthPlayBar;
    /// <summary>
    /// Every reference cached below comes from the child layout passed in, so SetInfo must call
    /// this before touching any of them; a null layout leaves the fields as they were.
    /// </summary>
    private void _init(GameObject obj)
    {
        if (obj == null)
            return;
        Smart.BeginSearch(obj);
        
        canvasGroup = obj.GetComponent<CanvasGroup>();
        imgFace = Smart.CHILD<Image>("FaceBack/Face");
        textChat = Smart.CHILD<TextFit>("Balloon/Desc");
        rtBalloon = Smart.CHILD<RectTransform>("Balloon");
        textTime = Smart.CHILD<Text>("Balloon/TimeBox/Time");
        trTimeBox = Smart.CHILD("Balloon/TimeBox");

        imgBackCol[0] = Smart.CHILD<Image>("FaceBack");
        imgBackCol[1] = Smart.CHILD<Image>("Balloon");
        imgBackCol[2] = Smart.CHILD<Image>("Balloon/Piece");
        imgBackCol[3] = Smart.CHILD<Image>("Balloon/TimeBox");

        btnLinkWord = Smart.CHILD<Button>("Balloon/linkWord");
        txtLinkWord = Smart.CHILD<TextFit>("Balloon/linkWord");
        imgLinkLine = Smart.CHILD<Image>("Balloon/linkWord/linkLine");

        rtPlayVoiceChat = Smart.CHILD<RectTransform>("Gauge");
        rtFill = Smart.CHILD<RectTransform>("Gauge/Fill");

        // The link word starts hidden and unclickable; only SetInfo turns it on for linked
        // messages.
        btnLinkWord.enabled = false;
        txtLinkWord.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        // Restores full opacity so a reused element does not come back faded.
        if (canvasGroup != null)
            canvasGroup.alpha = 1f;
    }

    public void SetInfo(Info.ChatContent chat)
    {
        GameObject resObj = null;
        GameObject objEcho = null;
        GameObject objOther = null;
        
        Transform childTrans = transform.FindChild("Echo");
        if (childTrans != null)
            objEcho = childTrans.gameObject;

        childTrans = transform.FindChild("Other");
        if (childTrans != null)
            objOther = childTrans.gameObject;

        bool isEcho = chat.from == Info.ChatFrom.Echo;

        // Echo messages need an Echo child and all other messages need an Other child, because the
        // chosen one is activated without a null check.
        resObj = isEcho ? objEcho : objOther;

        if (isEcho)
        {
            objEcho.SetActive(true);
            if (objOther != null) objOther.SetActive(false);
        }
        else
        {
            objOther.SetActive(true);
            if(objEcho != null) objEcho.SetActive(false);
        }

        _init(resObj);

        Color col = Info.GetChatColor(chat.from);
        for (int i = 0; i < imgBackCol.Length; i++)
            imgBackCol[i].color = col;

        string unitImageName = string.Empty;
        // System, system-error and user-notice messages share a fixed portrait. Other senders use
        // their unit icon with "_r" added, and an unknown unit or a missing sprite keeps the
        // current portrait.
        if (chat.from == Info.ChatFrom.System || chat.from == Info.ChatFrom.SystemError || chat.from == Info.ChatFrom.UserNotice)
        {
            unitImageName = "Darenian_R";
        }
        else
        {
            JDict.DictUnitInfo unitInfo = Info.Unit.Get(chat.id);
            if (unitInfo != null)
            {
                unitImageName = unitInfo.m_strIcon + "_r";
            }
        }
        Sprite sprUnit = ContainerSys.TexContainer.single.GetSprite(unitImageName);
        if (sprUnit != null)
        {
            imgFace.sprite = sprUnit;
        }

        StringBuilder sb = new StringBuilder();
        // Own, system and notice messages show the text alone; other senders get "nick : text",
        // with a level label in front except for system errors.
        if (chat.from == Info.ChatFrom.Echo ||
            chat.from == Info.ChatFrom.System ||
            chat.from == Info.ChatFrom.UserNotice)
        {
            sb.Append(chat.text);
            
        }
        else
        {
            if (chat.from != Info.ChatFrom.SystemError)
            {
                sb.Append(STR.Get("UI0135", chat.lv.ToString()));
                sb.Append(" ");
            }
            sb.AppendFormat("{0} : {1}", chat.nick, chat.text);
        }
        
        textChat.SetText(sb.ToString());
        // Echo balloons put the time box on the left and others on the right with an 80-unit
        // shift; for a 200-wide balloon that gives x = -210 for Echo and 290 otherwise.
        float dir = chat.from == Info.ChatFrom.Echo ? -1 : 1;
        float shift = chat.from == Info.ChatFrom.Echo ? 0 : 80;

        trTimeBox.localPosition = new Vector3((rtBalloon.rect.width + 10f) * dir + shift, trTimeBox.localPosition.y);

        // Dates are compared in local time: a message from an earlier day shows month/day, and one
        // from today shows hours:minutes.
        if (chat.date_time.ToLocalTime().Date != DateTime.Now.Date)
        {
            textTime.text = chat.date_time.ToLocalTime().ToString("MM/dd");
        }
        else
        {
            textTime.text = chat.date_time.ToLocalTime().ToString("HH:mm");
        }
        textTime.color = Info.GetChatColor(chat.from);
        string txtChat = null;
        if (
            chat.contType == JClass.JChatMsg.ContentType.eLinkLenusReplay ||
            chat.contType == JClass.JChatMsg.ContentType.eLinkLenusReplayWeek ||
            chat.contType == JClass.JChatMsg.ContentType.eVoice
            )
        {
            // The link word is first filled with the text before the first '[' only to measure it,
            // then moved to that width plus 20 so it sits over the bracketed part. Echoed voice
            // messages skip this step.
            if (objOther.activeSelf || chat.contType == JClass.JChatMsg.ContentType.eLinkLenusReplay || chat.contType == JClass.JChatMsg.ContentType.eLinkLenusReplayWeek)
            {
                txtLinkWord.SetText(textChat.GetText().Substring(0, textChat.GetText().IndexOf('[')));
                Vector2 vec = new Vector2(txtLinkWord.preferedWidth + 20f, textChat.transform.GetComponent<RectTransform>().anchoredPosition.y);
                txtLinkWord.transform.GetComponent<RectTransform>().anchoredPosition = vec;
            }
            if (chat.contType != JClass.JChatMsg.ContentType.eVoice)
            {
                // Replay links keep only the first "[...]" span, brackets included, and recolour
                // it: "Watch [Replay]" becomes "<color='#0056ff'>[Replay]</color>". The text must
                // contain '[' and a later ']'.
                string s = chat.text.Substring(chat.text.IndexOf('['));
                s = s.Substring(0, s.IndexOf(']') + 1);
                string tagLink = chat.contType != JClass.JChatMsg.ContentType.eVoice ? "<color='#0056ff'>" : "<color='#888888'>";
                txtChat = tagLink + s + "</color>";
            }
            else
            {
                // Voice messages keep the bracketed span without a colour tag; its colour is set
                // below from the play state.
                txtChat = chat.text.Substring(chat.text.IndexOf('['));
                txtChat = txtChat.Substring(0, txtChat.IndexOf(']') + 1);

            }

            btnLinkWord.enabled = true;
            txtLinkWord.SetText(txtChat);
            txtLinkWord.gameObject.SetActive(true);
            m_eContType = chat.contType;
            m_linkUID = chat.link_uid;
        }

        bool isVoiceChat = chat.contType == JClass.JChatMsg.ContentType.eVoice;
        // A voice link whose text contains the UI2003 string counts as the clip now playing, both
        // here and in isActiveVoiceChat.
        bool isActVoiceChat = isVoiceChat && txtChat.Contains(STR.Get("UI2003"));

        rtPlayVoiceChat.gameObject.SetActive(isActVoiceChat);
        if (isVoiceChat)
        {
            initBarPos();

            // The link is red while the clip plays, grey for an own or already-heard clip, and
            // blue for an unheard clip from someone else.
            Color voiceChatCol = Color.blue;
            if (isActVoiceChat)
            {
                voiceChatCol = Color.red;
                // The playing element registers its bar update with the voice player so that
                // progress shows on this line.
                if(null != VoiceChatPlayer.obj)
                    VoiceChatPlayer.obj.setUpdatePlayBarOnChatElt(updatePlayBarProgress);
            }
            else
            {
                if (chat.from == Info.ChatFrom.Echo || Info.setLinkIDListenedVoice.Contains(chat.link_uid))
                {
                    voiceChatCol = Color.gray;
                }
            }
            txtLinkWord.SetColor(voiceChatCol);
            imgLinkLine.color = voiceChatCol;
        }
    }

    public float GetHeight()
    {
        if (rtBalloon == null) return 0f;
        return rtBalloon.rect.height;
    }

    public void OnLinkClick()
    {
        switch (this.m_eContType)
        {
            case JClass.JChatMsg.ContentType.eLinkLenusReplayWeek:
                FenviDex.JNetClient.Obj.LenusThisWeekReplayGet_REQ(m_linkUID);
                break;
            case JClass.JChatMsg.ContentType.eLinkLenusReplay:
                FenviDex.JNetClient.Obj.LenusReplayGet_REQ(m_linkUID);
                break;
            case JClass.JChatMsg.ContentType.eVoice:
                    if (isActiveVoiceChat() == false)
                    {
                        VoiceChatInfo.createVoiceChatObject();
                        // Playback is queued only when the player exists, is idle and no voice
                        // request is pending; the request targets guild chat when the guild tab is
                        // open. Clicking the clip that is playing stops playback instead.
                        if (null != VoiceChatPlayer.obj && VoiceChatPlayer.obj.IsActivePlay == false && false == Info.isSendVoiceChatReq)
                        {
                            Info.queueLinkIDPlayVoice.Enqueue(m_linkUID);
                            Info.reqPlayVoice(Info.curChatTab == Info.ChatTabType.Guild);
                        }
                        return;
                    }
                    else
                    {
                        Info.stopPlayVoice();
                    }
                break;
        }
    }
    bool isActiveVoiceChat()
    {
        return txtLinkWord.GetText().Contains(STR.Get("UI2003"));
    }

    #region Bar Progress
    void initBarPos()
    {
        float barX = rtBalloon.localPosition.x;    // Play Back bar
        // Places the bar 10 units below the balloon's bottom edge, as wide as the balloon, with an
        // empty fill.
        float barY = rtBalloon.localPosition.y - GetHeight() - 10.0f;
        rtPlayVoiceChat.localPosition = new Vector2(barX, barY);
        rtPlayVoiceChat.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rtBalloon.rect.width);
        rtFill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0.0f); // Playing Back bar
    }
    public void updatePlayBarProgress()
    {
        if (null == VoiceChatPlayer.obj)
            throw new NullReferenceException();

        rtPlayVoiceChat.gameObject.SetActive(true);
        // The fill can span 4 units less than the whole bar.
        widthPlayBar = rtPlayVoiceChat.rect.width - 4f;

        StartCoroutine(_updatePlayBar());
    }

    private IEnumerator _updatePlayBar()
    {
        if (null == rtPlayVoiceChat || null == rtFill)
            throw new NullReferenceException();

        // Polls every 0.01 s until the player stops. rate is the share of the clip still queued,
        // so the fill grows as the queue drains: 20 of 50 left gives rate 0.4 and a fill of 0.6 ×
        // widthPlayBar. A zero total leaves the fill at full width.
        while (VoiceChatPlayer.obj.IsActivePlay)
        {
            float rate = 0f;
            if (gameObject.activeSelf)
            {
                if (VoiceChatPlayer.obj.totalVoiceChatSize != 0)
                    rate = (float)VoiceChatPlayer.obj.getCountQueueVoice() / VoiceChatPlayer.obj.totalVoiceChatSize;

                rtFill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (1f - rate) * widthPlayBar);
            }
            yield return new WaitForSeconds(0.01f);
        }
    }
    #endregion

    /// <summary>
    /// Finds the element that shows a given link, matching content type and link ID together.
    /// </summary>
    public bool Equals(JClass.JChatMsg.ContentType _contType, long _linkUID)
    {
        return ( _contType == m_eContType && _linkUID == m_linkUID );
    }
}
