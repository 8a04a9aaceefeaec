/*
 * Popup for one guild member, filled by SetInfo. It shows the member and turns on the kick,
 * hand-over-master, appoint and cancel sub-master buttons based on the viewer's rank and the
 * member's grade. It then arranges those buttons and shrinks the board when none are shown. Action
 * commands are rewritten into yes/no message boxes. The Finish methods send the matching request
 * for the stored member, and the detail button asks for that member's unit info.
 */
using JClass;
using JDefine;
using FenviDex;
using UnityEngine;
using UnityEngine.UI;

public class PageGuildPersonInfo : PageTiny
{
	public static PageGuildPersonInfo obj;
	GameObject m_objGuildOutBtn;
	GameObject m_objDelegateMasterBtn;
	GameObject m_objDelegateSubMasterAppointBtn;
	GameObject m_objDelegateSubMasterCancelBtn;
	RectTransform m_rtBoard;
	GuildPersonElt guildPersonElt;
	Button m_btnDetailInfo ; // 상세 정보 버튼
	Text m_textBtnDetail ; // 디테일 버튼 텍스트
	private JClass.JGuildUserInfo m_infoGuildUser;
	void OnEnable()
	{
		obj  = this;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if(obj == this)
		{	
			obj = null;
		}
	}
	protected override void Awake(){
		base.Awake();
		Smart.BeginSearch(this);
		m_rtBoard = (RectTransform) Smart.IN("Board");
		m_btnDetailInfo = Smart.CHILD<Button>("GuildPersonElt/btnDetailInfo");
		m_textBtnDetail = Any.CHILD<Text>(m_btnDetailInfo.transform, "Text");
		m_objGuildOutBtn = Smart.CHILD("btnGuildOut").gameObject; // 길드 탈퇴시키기
		m_objDelegateMasterBtn = Smart.CHILD("btnDelegateMatster").gameObject; // 마스터 권한 위임
		m_objDelegateSubMasterAppointBtn = Smart.CHILD("btnDelegateSubmaster").gameObject; // 부길드장 임명하기
		m_objDelegateSubMasterCancelBtn = Smart.CHILD("btnDelegateCancel").gameObject; // 부길드장 임명 해제
		guildPersonElt = GetComponentInChildren<GuildPersonElt>();
		Smart.OUT();
	}
	
	public void SetInfo(JGuildUserInfo infoPerson)
	{
		m_infoGuildUser = infoPerson;
		guildPersonElt.SetPerson(infoPerson);

		bool isMe = (infoPerson.m_nAccountUID == Info.jAccountInfo.m_nAccountUID);
		// 길드 아웃 버튼
		bool isGuildOutBtn = (Info.myGuild.possibleGuildOutAuthorityInUser(m_infoGuildUser) && !isMe);
		// Here isMaster means the viewer is master and the member is someone else, so a master
		// never sees hand-over or appoint on their own card.
		bool isMaster = Info.myGuild.isMaster && !isMe;
		bool isSubMaster = m_infoGuildUser.m_byGrade == (byte)EGuildGrade.SubMaster;
		m_objGuildOutBtn.gameObject.SetActive(isGuildOutBtn);
		m_objDelegateMasterBtn.gameObject.SetActive(isMaster);
		m_objDelegateSubMasterAppointBtn.gameObject.SetActive(isMaster && !isSubMaster);
		// The cancel button shows for a sub-master member when the viewer is master or sub-master.
		// Unlike the others, it has no isMe check.
		m_objDelegateSubMasterCancelBtn.gameObject.SetActive((Info.myGuild.isMaster||Info.myGuild.isSubmaster) && isSubMaster);
		relocationButtons();

		if(!m_objGuildOutBtn.activeSelf && !m_objDelegateMasterBtn.activeSelf
		   && !m_objDelegateSubMasterAppointBtn.activeSelf && !m_objDelegateSubMasterCancelBtn.activeSelf)
		{
			// When no action button is active, the board loses a fixed 95 units of height,
			// measured from its current rect.
			m_rtBoard.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_rtBoard.rect.height - 95.0f);
		}

		m_btnDetailInfo.onClick.AddListener(()=>{OnDetailInfo();}); 
		m_textBtnDetail.text = Info.GetInfoStateName((EUnitInfoOpenState)infoPerson.m_byUnitInfoOpenState);
		// The detail button is disabled only for EUIOS_FORBIDDEN. Its label is the state's name
		// for every state.
		bool isActive = (infoPerson.m_byUnitInfoOpenState != (byte)EUnitInfoOpenState.EUIOS_FORBIDDEN);
		UIEnabler.Set(m_btnDetailInfo, isActive);
	}

	void relocationButtons()
	{
		// Buttons move only when the viewer is master or sub-master and the member has Normal
		// grade. In every other case the buttons keep their prefab positions.
		if(Info.myGuild.isMaster == false && Info.myGuild.isSubmaster == false)
			return;

		JGuildUserInfo infoUser = m_infoGuildUser;
		if(infoUser.m_byGrade != (byte)EGuildGrade.Normal)
			return;
		float fY = m_objGuildOutBtn.transform.localPosition.y;
		if(Info.myGuild.isSubmaster){
			// A sub-master can only kick, so the kick button is centred at x 0 on its own y.
			m_objGuildOutBtn.transform.localPosition = new Vector2(0, fY);
		}
		else if(Info.myGuild.isMaster){
			// For a master there are three slots on the kick button's y: kick at -230, appoint or
			// cancel at 0 (only one is active for a Normal member), and hand-over at 230.
			m_objGuildOutBtn.transform.localPosition = new Vector2(-230, fY);
			m_objDelegateSubMasterAppointBtn.transform.localPosition = new Vector2(0, fY);
			m_objDelegateSubMasterCancelBtn.transform.localPosition = new Vector2(0, fY);
			m_objDelegateMasterBtn.transform.localPosition = new Vector2(230, fY);
		}
	}

	public override void ExcuteCommand(string cmd)
	{
		switch(cmd)
		{
		case "guild_out":
			// Kicking yourself is refused with UI0348, and nothing reaches base.
			if(m_infoGuildUser.m_nAccountUID == Info.jAccountInfo.m_nAccountUID)
			{
				PageMgr.AddSystemMessage("UI0348");
				return;
			}
			// The command is replaced by a message-box string. Its BtnYes part carries the
			// follow-up command, here finish_guild_out, and base receives that string.
			cmd = "+MsgBox,Title:UI0000,Text:UI0349,BtnYes:UI0004/finish_guild_out,BtnNo:UI0005";
			break;
		case "delegate_master":
			cmd = "+MsgBox,Title:UI0000,Text:UI1140,BtnYes:UI0004/finish_delegate_master,BtnNo:UI0005";
			break;
		case "delegate_submaster_appoint":
			cmd = "+MsgBox,Title:UI0000,Text:UI2105,BtnYes:UI0004/finish_delegate_submaster_appoint,BtnNo:UI0005";
			break;
		case "delegate_submaster_cancel":
			cmd = "+MsgBox,Title:UI0000,Text:UI2107,BtnYes:UI0004/finish_delegate_submaster_cancel,BtnNo:UI0005";
			break;
		}
		// Commands not matched above reach base unchanged.
		base.ExcuteCommand(cmd);
	}

	public void FinishGuildKick()
	{
		// This and the other Finish methods use the member stored by the last SetInfo, so SetInfo
		// must have run first.
		JNetClient.Obj.GuildKick_REQ(m_infoGuildUser.m_nAccountUID);
	}

	public void FinishDelegateMaster()
	{
		JNetClient.Obj.GuildMasterDelegate_REQ(m_infoGuildUser.m_nAccountUID);
	}

	public void FinishDelegateSubmasterAppoint()
	{
		JNetClient.Obj.GuildSubMasterAppoint_REQ(m_infoGuildUser.m_nAccountUID);
	}

	public void FinishDelegateSubmasterCancel()
	{
		JNetClient.Obj.GuildSubMasterCancel_REQ(m_infoGuildUser.m_nAccountUID);
	}

    public void OnDetailInfo()
    {
        // The nickname is stored in Info.anotherInfo before the unit-info request for that account
        // is sent.
        Info.anotherInfo.m_strNickName = m_infoGuildUser.m_strNick;
        FenviDex.JNetClient.Obj.AnotherUnitInfo_REQ(m_infoGuildUser.m_nAccountUID, -1);
    }
}
