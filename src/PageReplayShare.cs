/*
 * Posts a replay link with the player's message to donation or guild chat. SetReplayInfo is called
 * first with the replay id and kind. The share button then filters the text, picks the link
 * content type from the replay kind, sends it through the chat client, shows a confirmation and
 * closes the page.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageReplayShare : PageTiny
{
  private const int MAX_LENGTH = 200;

  public static PageReplayShare obj;

  public InputField input;

  private long m_nUID = -1L;
  /// <summary>
  /// Defaults to LastestPlay, so without SetReplayInfo the link uses the plain replay type with uid
  /// -1.
  /// </summary>
  private LenusReplayElt.EType m_replayType = LenusReplayElt.EType.LastestPlay;
  
  #region INHERITED_MEMBERS
  void OnEnable()
  {
    obj = this;
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();

    if (obj == this)
      obj = null;
  }
  #endregion

  public void SetReplayInfo(long uid, LenusReplayElt.EType replayType)
  {
    m_nUID = uid;
    m_replayType = replayType;
  }

  #region BUTTON_EVENT
  public void OnShareToChat(int type)
  {// 0 : 후원채팅,  1 : 길드채팅
    if (input.text.Length > MAX_LENGTH)
      input.text = input.text.Substring(0, 199);

    string inpuText = input.text;

    // Banned words are replaced only in the local copy; the input field keeps what the player
    // typed.
    STR.ReplaceBanChat(ref inpuText);

    // Any replay kind other than the two checked leaves the message as plain text.
    JClass.JChatMsg.ContentType linkType = JClass.JChatMsg.ContentType.eText;
    if (m_replayType == LenusReplayElt.EType.LastestWeek)
      linkType = JClass.JChatMsg.ContentType.eLinkLenusReplayWeek;    
    else if (m_replayType == LenusReplayElt.EType.LastestPlay)
      linkType = JClass.JChatMsg.ContentType.eLinkLenusReplay;

    // Any type other than 0 or 1 sends nothing, yet the confirmation still shows and the page
    // still closes.
    if (type == 0)
    {
      FenviDex.JChatClient.Obj.ChatLinkREQ((byte)linkType, m_nUID, inpuText);
    }
    else if (type == 1)
    {
      FenviDex.JChatClient.Obj.ChatGuildLink_REQ((byte)linkType, m_nUID, inpuText);
    }

    // 공유하였습니다 팝업 출력
    PageMgr.AddSystemMessage("UI1969", string.Empty, string.Empty, string.Empty);
    PageMgr.RemoveTop(this);
  }
  #endregion
}
