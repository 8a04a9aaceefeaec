/*
 * Shows one recommended guild as a list row. Awake caches the child widgets once. SetRecommendInfo
 * copies a JGuildRecommendInfo into those widgets and keeps it, and OnClick opens the join popup
 * with that same info. SetRecommendInfo must run after Awake and before OnClick, because both read
 * the cached fields.
 */
using JClass;
using JDict;
using UnityEngine;
using UnityEngine.UI;

public class GuildRecommendElt
	: MonoBehaviour
{
	// ------------------------------------------
	// inner var

	JGuildRecommendInfo m_infoRecom;

	// ------------------------------------------
	// Unity Event

	Image m_imgMark;
	Text m_txtLevel;
	Text m_txtName;
	Text m_txtJoinType;
	Text m_txtPersonCnt;
	Text m_txtLimitLv;
	Text m_txtNotify;

	protected void
	Awake()
	{
		m_imgMark	= Any.CHILD<Image>( transform, "Icon" );
		m_txtLevel	= Any.CHILD<Text>( transform, "Level" );
		m_txtName	= Any.CHILD<Text>( transform, "Name" );
		m_txtPersonCnt	= Any.CHILD<Text>( transform, "PersonCnt" );
		m_txtJoinType	= Any.CHILD<Text>( transform, "JoinType" );		
		m_txtLimitLv	= Any.CHILD<Text>( transform, "LimitLv" );

		// The Notify child is optional, so m_txtNotify stays null when it is missing and
		// SetRecommendInfo then skips the notice text.
		Transform tFindNotify = transform.FindChild( "Notify" );
		if ( tFindNotify )
		{
			m_txtNotify	= tFindNotify.GetComponent<Text>();
		}
	}

	public void
	SetRecommendInfo( JGuildRecommendInfo infoRecom )
	{
		m_infoRecom	= infoRecom;

		// Only the guild mark depends on the level table; when no entry exists for the level, the
		// icon keeps whatever sprite it had.
		JDictGuildLvInfo jDictGuildLvInfo	= Info.Guild.GetInfoByGuildLv( m_infoRecom.m_byGuildLv );
		if ( jDictGuildLvInfo != null )
		{
			m_imgMark.sprite	= ContainerSys.TexContainer.single.GetSprite( jDictGuildLvInfo.m_strGuildMark ); 
		}

		m_txtLevel.text		= STR.Get( "UI0135", m_infoRecom.m_byGuildLv.ToString() );
		m_txtName.text		= m_infoRecom.m_strGuildName;
		m_txtPersonCnt.text	= STR.Get( "UI0314", m_infoRecom.m_byUserCnt.ToString() + "/" + m_infoRecom.m_byUserMaxCnt.ToString() );
		m_txtJoinType.text	= STR.Get( m_infoRecom.m_jSetting.m_bAllJoin ? "UI0234" : "UI0235" );

		string	strLimitLvDesc	= STR.Get( "UI0315", m_infoRecom.m_jSetting.m_byLimitLv.ToString() );
		// Limits below 25 replace the numeric text with two joined strings; e.g. a limit of 30
		// shows UI0315 with 30, while 10 shows UI0238 and UI0237.
		if( m_infoRecom.m_jSetting.m_byLimitLv < 25 )
		{
			strLimitLvDesc = STR.Get("UI0238") + " " + STR.Get("UI0237");
		}
		m_txtLimitLv.text	= strLimitLvDesc;

		if( m_txtNotify )
		{
			m_txtNotify.text	= m_infoRecom.m_strGuildNotice;
		}
	}

	public void
	OnClick()
	{
		// The popup receives the info stored by the last SetRecommendInfo call.
		PageGuildJoin pageGuildJoin	= PageMgr.Add( "PopupGuildJoin" ).GetComponent<PageGuildJoin>();
		pageGuildJoin.SetInfo( m_infoRecom );
	}

}
