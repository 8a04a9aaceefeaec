/*
 * Join popup for one recommended guild. SetInfo fills the card and notice and remembers the guild
 * UID. It shows the direct-join button when the guild lets everyone join, and the join-request
 * button otherwise. Both join commands send the same request with that UID.
 */
using UnityEngine;
using JClass;
using FenviDex;
using UnityEngine.UI;
public class PageGuildJoin : PageTiny
{
	public static PageGuildJoin obj;
	int m_nGuildUID  = -1;
	Transform m_trBtnGuildJoin ;
	Transform m_trBtnGuildJoinReq ;
	// 길드 추천 이넬리먼트
	GuildRecommendElt m_recommendElt;
	Text m_txtNotify;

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
		Smart.IN("Board");
		m_trBtnGuildJoin = Smart.CHILD("btnGuildJoin");
		m_trBtnGuildJoinReq = Smart.CHILD("btnGuildJoinReq");
		m_recommendElt = Smart.CHILD<GuildRecommendElt>("GuildRecommendElt");
		m_txtNotify = Smart.CHILD<Text>("Notice");
		Smart.OUT();
	}
	
	public void SetInfo(JGuildRecommendInfo infoRecom){
		bool isallJoin = infoRecom.m_jSetting.m_bAllJoin;
		m_trBtnGuildJoinReq.gameObject.SetActive(!isallJoin); // 길드 가입 신청
		m_trBtnGuildJoin.gameObject.SetActive(isallJoin); // 길드 가입
		m_recommendElt.SetRecommendInfo(infoRecom);
		// Falls back to the UI0237 string when the guild's notice is null or empty.
		m_txtNotify.text = (false == string.IsNullOrEmpty(infoRecom.m_strGuildNotice))? infoRecom.m_strGuildNotice : STR.Get("UI0237");
		m_nGuildUID = infoRecom.m_nGuildUID;
	}
	public override void ExcuteCommand(string cmd)
	{
		switch(cmd)
		{
		case "guild_join":
		case "guild_join_req":
			// m_nGuildUID is still -1 if SetInfo has not run yet.
			JNetClient.Obj.GuildJoinReq_REQ(m_nGuildUID);
			break;
		}
		// Every command reaches base, including the two join commands after their request is sent.
		base.ExcuteCommand(cmd);
	}
}
