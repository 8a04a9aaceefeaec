/*
 * Collects a guild name and sends a create request after checking for an empty name and enough
 * gold. The last name sent and the last error text are kept, so pressing create again with the
 * same name replays that error without a new request.
 */
using JDefine;
using JEvtSys;
using FenviDex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class PageGuildCreate : PageTiny
{
	public static PageGuildCreate obj;

	InputField input;
	Text desc;
	Text price;
	string lastSend = string.Empty;
	string lastErrorMsg = string.Empty;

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

	protected override void Awake()
	{
		base.Awake();
        
		input = Any.CHILD<InputField>(transform, "Board/Input");
		desc = Any.CHILD<Text>(transform, "Board/Desc");
		price = Any.CHILD<Text>(transform, "Board/MoneyInfo/Val");

		input.characterLimit = Info.Statics.m_sGuildNameLimit;
		// Integer division already floors; a limit of 12 shows 6 and 12 in the description.
		int halfSize = Mathf.FloorToInt(Info.Statics.m_sGuildNameLimit / 2);
		int guildSize = Info.Statics.m_sGuildNameLimit;
		desc.text = STR.Get("UI0832",halfSize.ToString(), guildSize.ToString());
		price.text = Info.Statics.m_nGuildCreateReqGold.ToString();
	}

	public void CreateGuild()
	{
		if (string.IsNullOrEmpty(input.text))
		{
			PageMgr.AddSystemMessage("UI0320");	//길드 이름을 입력해주세요!
			return;
		}

		if (Info.jAccountInfo.m_nGold < Info.Statics.m_nGuildCreateReqGold)
		{
			PageMgr.AddSystemMessage("UI0312");	//MG가 부족합니다.
			return;
		}
		if (lastSend == input.text)
		{
			PageMgr.AddSystemMessage(lastErrorMsg);
			return;
		}

		JNetClient.Obj.GuildCreate_REQ(input.text);
		lastSend = input.text;
	}

	public void ErrorMessage(JError error)
	{
		if (error == JError.eFRET_FRIEND_SEARCH_WRONG_NICK_LEN) //currently only for validation of min length error
		{
            int halfSize = Mathf.FloorToInt(Info.Statics.m_sGuildNameLimit / 2);
            int guildSize = Info.Statics.m_sGuildNameLimit;
            // Names of two characters or fewer get the fixed message; longer names get the error
            // text formatted with the half and full limits.
            if (lastSend.Length <= 2)
            {
                lastErrorMsg = STR.Get("UI1040"); //this is hardcoded to min of 3 due to artwork
            }
            else  //# max length error handled by the ui character limit
            {
                lastErrorMsg = STR.Get(error.ToString(), halfSize.ToString(), guildSize.ToString());
            }
		}
		else
		{
			lastErrorMsg = STR.Get(error.ToString());
		}
		// The message stays in lastErrorMsg, so CreateGuild can replay it when the same name is
		// submitted again.
		PageMgr.AddSystemMessage(lastErrorMsg);
	}
}
