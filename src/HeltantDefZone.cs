using UnityEngine;
using UnityEngine.UI;
using JClass;
using JDict;

/// <summary>
/// One area on the Heltant defence map ("HeltantDefZone" view). It shows the area's side, grade,
/// number and guild; a click opens the area's info popup. Chat lines that name the area pop up
/// over it for a few seconds.
/// </summary>
public class HeltantDefZone : MonoBehaviour
{
	const float CHAT_SHOW_TIME = 3f;

	JHeltantDefAreaInfo info;
	JDictHeltantDefArea dict;

	Image imgIcon;
	Text textNum;
	Text textGuild;
	GameObject objOccupy;
	GameObject objChat;
	Text textChat;
	float timeToHideChat;

	void Awake()
	{
		Smart.BeginSearch(this);
		imgIcon = Smart.CHILD<Image>("Icon");
		textNum = Smart.CHILD<Text>("Num");
		textGuild = Smart.CHILD<Text>("Guild");
		objOccupy = Smart.CHILD<Transform>("Occupy").gameObject;
		objChat = Smart.CHILD<Transform>("Chat").gameObject;
		textChat = Smart.CHILD<Text>("Chat/Text");
		objChat.SetActive(false);

		Button btn = GetComponent<Button>();
		if (btn != null)
			btn.onClick.AddListener(OnClick);
	}

	public void RefreshInfo(JHeltantDefAreaInfo infoTo)
	{
		info = infoTo;
		if (info == null)
			return;

		dict = Info.HeltantDef.GetHeltantDefAreaInfo(info.m_sAreaIdx);
		if (dict != null)
		{
			// The same icon names as the area's info popup: own or monster side, by grade.
			string strImg = (info.m_bUserArea ? "IconHeltantDefUser" : "IconHeltantDefMon") + dict.m_byGrade.ToString();
			imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite(strImg);
			textNum.text = dict.m_sAreaNum.ToString();
		}

		textGuild.text = info.m_strGuildName;
		objOccupy.SetActive(info.m_byAreaState == (byte)PageHeltantDefence.eHELTANT_DEF_AREA_STATE.OCCUPY);
	}

	public void ShowZoneGlow(RectTransform rtGlow)
	{
		if (rtGlow == null)
			return;
		rtGlow.SetParent(transform, false);
		rtGlow.SetAsFirstSibling();
		rtGlow.anchoredPosition = Vector2.zero;
		rtGlow.gameObject.SetActive(true);
	}

	public void OnClick()
	{
		if (info == null || PageHeltantDefence.obj == null)
			return;

		if (PageHeltantDefDunInfo.obj)
			PageMgr.RemoveTop(PageHeltantDefDunInfo.obj);

		PageHeltantDefDunInfo popup = PageMgr.Add("PopupHeltantDefDunInfo") as PageHeltantDefDunInfo;
		popup.RefreshInfo(info.m_sAreaIdx);
	}

	public short GetAreaNum()
	{
		return dict != null ? dict.m_sAreaNum : (short)-1;
	}

	public int GetState()
	{
		return info != null ? info.m_byAreaState : (int)PageHeltantDefence.eHELTANT_DEF_AREA_STATE.DEF_EMPTY;
	}

	public void ShowChatAlarm(string nick, string msg, bool is_war)
	{
		objChat.SetActive(true);
		textChat.text = nick + " : " + msg;
		textChat.color = is_war ? new Color(1f, 0.4f, 0.3f) : Color.white;
		timeToHideChat = Time.unscaledTime + CHAT_SHOW_TIME;
	}

	void Update()
	{
		if (objChat.activeSelf && Time.unscaledTime >= timeToHideChat)
			objChat.SetActive(false);
	}
}
