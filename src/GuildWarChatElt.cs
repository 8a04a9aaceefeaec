/*
 * Displays one line of guild war chat, with rich-text colour tags around the sender's nick. The
 * SetInfo overload for ChatContent also handles voice messages: setInfoLinkUID places a clickable
 * link word after the text and remembers its content type and link UID. OnLinkClick then uses
 * those values to start or stop voice playback. The ChatSimpleInfo overload hides the link word.
 * Equals lets callers find the element for a given content type and link UID.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using JDict;
using JClass;

public class GuildWarChatElt
	: MonoBehaviour
{
	// ------------------------------------------
	// Inner var
	JChatMsg.ContentType	m_eContType;
	/// <summary>
	/// -1 means no link has been set yet.
	/// </summary>
	long					m_linkUID				= -1;

	Text					textChat;
	CanvasGroup				canvasGroup;
    Button                  btnLinkWord;
	TextFit					txtLinkWord;
    Image					imgLinkLine;

	private void
	Awake()
	{
		Smart.BeginSearch( this );		//Smart_____

		canvasGroup			= gameObject.GetComponent<CanvasGroup>();

		textChat			= Smart.CHILD<Text>( "Desc");
		btnLinkWord         = Smart.CHILD<Button>( "linkWord" );
		txtLinkWord			= Smart.CHILD<TextFit>( "linkWord" );
		imgLinkLine			= Smart.CHILD<Image>("linkWord/linkLine");
        btnLinkWord.enabled = false;
        txtLinkWord.gameObject.SetActive(false);
	}

	void
	OnDisable()
	{
		// Restores full opacity when the element is disabled, so a faded row shows normally when
		// it is reused.
		if ( canvasGroup != null )
		{
			canvasGroup.alpha		= 1.0f;
		}
	}

	public void
	SetInfo( Info.ChatContent chat )
	{
		string		result			= string.Empty;
		string		strColor		= "<color=#00bbff>";

		Color		Color_Text		= Color.white;

		// System messages keep the blue nick; all others get yellow, and guest messages also use
		// grey body text.
		if ( chat.from != Info.ChatFrom.System )
		{
			if ( chat.from == Info.ChatFrom.Guest )
			{
				Color_Text				= new Color(0.7f, 0.7f, 0.7f);
			}

			strColor		= "<color=#ffff00>";
		}

		result				+= strColor;
		result				+= chat.nick; 
		result				+= "</color>";

		result				+= " : ";
		result				+= chat.text;

		// Stores the raw text as the chat's final text and marks it initialised.
		chat.final				= chat.text;
		if ( !chat.init_final )
		{
			chat.init_final		= true;
		}

		textChat.text			= result;
		textChat.color			= Color_Text;

		setInfoLinkUID(chat);
	}

	public void
	SetInfo( Info.ChatSimpleInfo chat )
	{
		string		result			= string.Empty;
		string		strColor		= "<color=#00bbff>";

		Color		Color_Text		= Color.white;

		// Team 1 gets a red nick; guild chat further down replaces any team colour with yellow and
		// a bracketed prefix.
		if ( chat.team == 1 )
		{
			strColor		= "<color=#ff3300>";
		}
		// The viewer's own lines on their own team are shown in grey.
		if(((int)Info.GuildWarManager.ownUser.m_byTeam) == chat.team)
		{
			if(Info.jAccountInfo.m_strNick == chat.nick)
			{
				Color_Text				= new Color(0.7f, 0.7f, 0.7f);
			}
		}

		string	chatinfo	= string.Empty;
		if(chat.isGuildChat == true)
		{
			strColor		= "<color=#ffff00>";

			chatinfo = "[" + STR.Get("UI0014") + "]";
		}

		result				+= strColor;
		result				+= chatinfo;
		result				+= chat.nick; 
		result				+= "</color>";

		result				+= " : ";
		result				+= chat.msg;

		textChat.text			= result;
		textChat.color			= Color_Text;

		txtLinkWord.gameObject.SetActive(false);
	}

	void setInfoLinkUID(Info.ChatContent _chat)
	{
		if (_chat.contType != JChatMsg.ContentType.eVoice)
		{			
			txtLinkWord.gameObject.SetActive(false);
			return;
		}

		// Measures the text before the first '[' so the link word can be placed right after it;
		// this needs the text to contain '['.
		string toFinalText	= _chat.nick + " : " + _chat.text;
		txtLinkWord.SetText( toFinalText.Substring( 0, toFinalText.IndexOf('[') ) );

		Vector2 rtChatPosistion = new Vector2(txtLinkWord.preferedWidth, ((RectTransform)textChat.transform).anchoredPosition.y);
		((RectTransform)txtLinkWord.transform).anchoredPosition = rtChatPosistion;

		// Extracts the bracketed part, from the first '[' through the next ']'; e.g. text "hi
		// [voice] x" gives "[voice]".
		string linktText	= _chat.text.Substring( _chat.text.IndexOf('[') );
		linktText			= linktText.Substring( 0, linktText.IndexOf(']') +1 );
		if (_chat.contType == JChatMsg.ContentType.eVoice)
		{
			bool isUsed = linktText.Contains(STR.Get("UI2003"));
			Color lineColor = Color.blue;

			bool isListened	= Info.setLinkIDListenedVoice.Contains( _chat.link_uid );
			// The link is red when it contains the UI2003 string, grey for guests or already-heard
			// voice, and blue otherwise.
			if (isUsed)
			{
				lineColor = Color.red;
			}
			else if(_chat.from == Info.ChatFrom.Guest || isListened)
			{
				lineColor	= Color.gray;
			}

			txtLinkWord.SetColor(lineColor);
			imgLinkLine.color = lineColor;
		}
		btnLinkWord.enabled = true;
        txtLinkWord.SetText( linktText );
		txtLinkWord.gameObject.SetActive(true);

		m_eContType				= _chat.contType;
		m_linkUID				= _chat.link_uid;
	}

	public void
	OnLinkClick()
	{
		switch(m_eContType)
		{
			case JChatMsg.ContentType.eVoice:
				// Whether playback is active is read from the link text containing UI2003, so the
				// label doubles as playback state.
				if (!isActiveVoiceChat())
				{
					if (null == VoiceChatPlayer.obj)
					{
						VoiceChatInfo.createVoiceChatObject();
					}
					// A request is queued only when the player exists, is idle and no voice
					// request is already pending.
					if (null != VoiceChatPlayer.obj && false == VoiceChatPlayer.obj.IsActivePlay && !Info.isSendVoiceChatReq)
					{
						Info.queueLinkIDPlayVoice.Enqueue(m_linkUID);
						Info.reqPlayVoice(true);
					}
				}
				else
				{
					Info.stopPlayVoice(Info.ChatTabType.Guild);
				}
				break;
		}
	}

	private bool isActiveVoiceChat()
	{
		return txtLinkWord.GetText().Contains( STR.Get("UI2003") );
	}

	/// <summary>
	/// Matches only when both the content type and the link UID equal the stored ones.
	/// </summary>
	public bool
	Equals( JChatMsg.ContentType _contType, long _linkUID )
	{
		return _contType == m_eContType && _linkUID == m_linkUID;
	}
}
