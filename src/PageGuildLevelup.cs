/*
 * Level-up popup for two guild buildings: the guild itself (Lobby) and the blacksmith. SetInfo
 * stores the building type and picks the title, icons, current level, required points and benefit
 * text for it. The "guild_levelup" command checks the level-up condition again for that stored
 * type and then sends the matching level-up request, so SetInfo must run first.
 */
using UnityEngine;
using FenviDex;
using UnityEngine.UI;

public class PageGuildLevelup : PageTiny
{
	public static PageGuildLevelup obj;
	Text m_txtTitle ; // 타이틀
	// 전 레벨
	Text m_txtBeforeLv ;
	Image m_imgBeforeIcon ;
	// 다음 레벨
	Text m_txtAfterLv ;
	Image m_imgAfterIcon ;
	Text m_txtNeedPoint ;
	Text m_txtBenefit ;
	
	GameObject m_objLevelupAlarm;

	/// <summary>
	/// With the default None, SetInfo matches no case, so the labels show level 0 to 1 and 0 points
	/// with an empty benefit, and the command sends no request.
	/// </summary>
	EBuildType m_type;
	public enum EBuildType
	{
		None,
		Lobby,
		BlackSmith,
	}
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

	protected override void Awake()
	{
		base.Awake();
		Smart.BeginSearch(this);
		Smart.IN("Board");
		m_txtTitle = Smart.CHILD<Text>("Title/Text");
		m_txtBeforeLv = Smart.CHILD<Text>("BeforeLv/Text");
		m_imgBeforeIcon = Smart.CHILD<Image>("BeforeLv");
		m_txtAfterLv = Smart.CHILD<Text>("AfterLv/Text");
		m_imgAfterIcon = Smart.CHILD<Image>("AfterLv");
		m_txtNeedPoint = Smart.CHILD<Text>("NeedPoint");
		m_txtBenefit = Smart.CHILD<Text>("BenefitStr");
		m_objLevelupAlarm = Smart.CHILD("BtnLevelup/Alarm").gameObject;
	}

	public void SetInfo(EBuildType type)
	{
		m_type = type;
		string strBeforeIcon = string.Empty;
		string strAfterIcon = string.Empty;
		byte level = 0;
		int nNeedPoint = 0;
		string strBenefit = string.Empty;
		switch(m_type)
		{
		case EBuildType.Lobby:
			m_txtTitle.text = STR.Get("UI0242");
			strBeforeIcon = Info.Guild.GetGuildMark(Info.myGuild.guildLv);
			strAfterIcon = Info.Guild.GetGuildMark((byte)(Info.myGuild.guildLv+1));
			level = Info.myGuild.guildLv;
			nNeedPoint = Info.Guild.GetGuildLvUpPoint(Info.myGuild.guildLv);
			// The Lobby benefit is the member cap of the next level. If the table has no row for
			// that level, the benefit text stays empty.
			JDict.JDictGuildLvInfo infoGuildLv =  Info.Guild.GetInfoByGuildLv((byte)(level+1));
			if(null != infoGuildLv)
				strBenefit = STR.Get("UI0289", infoGuildLv.m_byUserMaxCnt.ToString());
			break;
		case EBuildType.BlackSmith:
			m_txtTitle.text = STR.Get("UI0285");
			strBeforeIcon = "IconGuildSmith";
			strAfterIcon = "IconGuildSmith";
			level = Info.myGuild.blacksmithLv;
			nNeedPoint = Info.Guild.GetGongbangLvUpPoint(Info.myGuild.blacksmithLv);
			strBenefit = STR.Get("UI0292");
			// The blacksmith also reads the guild level table, keyed by blacksmith level plus one.
			// It appends the UI0290 line only when that row lists at least one new guild skill.
			JDict.JDictGuildLvInfo infoGongbangLv =  Info.Guild.GetInfoByGuildLv((byte)(level+1));
			if(null != infoGongbangLv && infoGongbangLv.m_listNewGuildSkillLearn.Count > 0)
				strBenefit += "\n" + STR.Get("UI0290");
			break;
		}
		m_txtBeforeLv.text = STR.Get("UI0135", level.ToString());
		m_imgBeforeIcon.sprite = ContainerSys.TexContainer.single.GetSprite(strBeforeIcon);
		m_txtAfterLv.text = STR.Get("UI0135",(level+1).ToString());
		m_imgAfterIcon.sprite = ContainerSys.TexContainer.single.GetSprite(strAfterIcon);
		m_txtNeedPoint.text = STR.Get("UI1738",nNeedPoint.ToString());
		m_txtBenefit.text = strBenefit;
		// The alarm uses the same check as the command, but without the second argument.
		m_objLevelupAlarm.SetActive(Info.myGuild.CheckGuildLevelup(m_type));
	}

	public override void ExcuteCommand(string cmd)
	{
		if(cmd == "guild_levelup")
		{
			// When this check fails, the method returns before base.ExcuteCommand, so the command
			// is not passed on.
			if(false == Info.myGuild.CheckGuildLevelup(m_type, true))
				return;
			switch(m_type)
			{
			case EBuildType.Lobby:
				JNetClient.Obj.GuildLvUp_REQ();
				break;
			case EBuildType.BlackSmith:
				JNetClient.Obj.GuildGongbangLvUp_REQ();
				break;
			}
		}		
		// Runs for every other command, and also after a level-up request has been sent.
		base.ExcuteCommand(cmd);
	}
}
