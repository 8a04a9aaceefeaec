/*
 * Renders one guild skill row and handles its buttons. Awake caches child widgets through Smart
 * path searches. SetGuildSkill stores the skill and sets icon, name, description, in-use marker
 * and level-up controls from the shared Info.myGuild state. Use asks for confirmation before
 * sending a selection command string, and Levelup opens the skill info popup. Both rely on
 * m_infoSkill being set by SetGuildSkill first.
 */
using UnityEngine;
using UnityEngine.UI;
using JDict;
using JClass;

public class GuildSkillElt
	: MonoBehaviour
{
	// ------------------------------------------
	// Inner var

	RawImage				m_imgIcon;
	Text					m_txtSkillName;
	Text					m_txtSkillDesc;

	Transform				m_trOnUse;
	Text					m_txtReqLevel;
	
	GameObject				m_ojbPart;
	GameObject				m_objLevelupButton;
	GameObject				m_objLevelupAlarm;
	GameObject				m_objUseButton;
	Text					m_txtUseButton;

	JDictGuildSkillInfo		m_infoSkill;

	protected void
	Awake()
	{
		Smart.BeginSearch( this );		//Smart_____


		m_imgIcon		= Smart.CHILD<RawImage>( "Icon" );
		m_txtSkillName	= Smart.CHILD<Text>( "SkillName" );
		m_txtSkillDesc	= Smart.CHILD<Text>( "SkillDesc" );

		m_trOnUse		= Smart.CHILD( "Group/OnUse" );
		m_txtReqLevel	= Smart.CHILD<Text>( "ReqLv" );

		m_ojbPart				= Smart.CHILD( "Group" ).gameObject;
		m_objLevelupButton		= Smart.CHILD("Group/BtnLvUp").gameObject;
		m_objLevelupAlarm		= Smart.CHILD("Group/BtnLvUp/Alarm").gameObject;

		m_objUseButton			= Smart.CHILD( "Group/BtnUse" ).gameObject;
		m_txtUseButton			= Smart.CHILD<Text>( "Group/BtnUse/Text" );
	}

	public void
	SetGuildSkill( JDictGuildSkillInfo infoSkill , byte skillLv )
	{
		m_infoSkill	= infoSkill;

		bool		bOnUse		= false;
		// The skill counts as in use only when account info is loaded and its index matches the
		// guild's current skill.
		if ( Info.jAccountInfo != null && m_infoSkill.byIdx == Info.myGuild.curSkill )
		{
			bOnUse		= true;
		}

		// A skill is enabled once the guild's blacksmith level reaches its required level; e.g.
		// required 3 with level 3 is enabled, with level 2 it is not.
		bool		bEnable		= m_infoSkill.m_byReqLevel <= Info.myGuild.blacksmithLv;

		m_imgIcon.texture		= ContainerSys.TexContainer.single.GetTex( m_infoSkill.m_strIcon );

		m_trOnUse.gameObject.SetActive( bOnUse );

		// Only enabled skills show the level alongside the name through UI0787.
		if ( bEnable )
		{
			m_txtSkillName.text		= STR.Get("UI0787" , skillLv.ToString() , m_infoSkill.m_strName );
		}
		else
		{
			m_txtSkillName.text		= m_infoSkill.m_strName ;
		}

		// The in-use case disables the use button and wraps its label in a green colour tag.
		if ( bOnUse )
		{
			UIEnabler.Set( m_objUseButton, false, false );
			m_txtUseButton.text = "<color=#00cc00>" + STR.Get("UI0278") + "</color>";
		}

		JDictMagicEffectInfo		effectBuff	= Info.MagicEff.GetEffect( m_infoSkill.m_sBuffID );
		m_txtSkillDesc.text = Info.GetMagicEffDesc( SkillType.Buff, effectBuff, skillLv );

		// The level-up button is shown only to the master or sub-master, and the alarm reflects
		// whether the guild can raise this skill's level.
		m_objLevelupButton.SetActive( Info.myGuild.isMaster || Info.myGuild.isSubmaster );
		m_objLevelupAlarm.SetActive( Info.myGuild.CheckSkillLevelup( skillLv, false ) );

		// At max level the button stays visible but is disabled.
		if( Info.Guild.isMaxLevel( skillLv ) )
		{
			UIEnabler.Set( m_objLevelupButton, false, false );
		}

		// A locked skill hides the whole Group part, disables the row and shows the required level
		// in red.
		if ( !bEnable )
		{
			m_ojbPart.SetActive( false );
			UIEnabler.Set( gameObject, false, false );
			m_txtReqLevel.text = "<color=#ff0000>" + STR.Get("UI1739" , m_infoSkill.m_byReqLevel.ToString() ) + "</color>";
			m_txtReqLevel.gameObject.SetActive( true );
		}
	}

	public void
	Use()
	{
		// Choosing the skill already in use shows a message instead of the confirmation box.
		if ( Info.myGuild.curSkill == m_infoSkill.byIdx )
		{
			PageMgr.AddSystemMessage( "UI0344", string.Empty, string.Empty, string.Empty );
			return;
		}

		PageMsgBox		pageMsgBox	= PageMgr.AddMsgBox();
		pageMsgBox.SetTitle( "UI0116" );
		pageMsgBox.SetText( STR.Get("UI0296", m_infoSkill.m_strName , Info.myGuild.GetGuildSkillLv( m_infoSkill.byIdx ).ToString() ) );
		// Yes sends a comma-separated command holding the skill index.
		pageMsgBox.SetBtnYes( STR.Get("UI0004"), "guild_skill_select,"+ m_infoSkill.byIdx.ToString() );
		pageMsgBox.SetBtnNo( STR.Get("UI0005"), null );
	}

	public void
	Levelup()
	{
		// The role is checked again here, since the button's visibility alone does not stop this
		// method being called.
		if( !Info.myGuild.isMaster && !Info.myGuild.isSubmaster )
		{
			return;
		}
		
		PageMgr.Add( "PopupGuildSkillInfo" );
		PageGuildSkillInfo.obj.SetSkillInfo( m_infoSkill, Info.myGuild.GetGuildSkillLv(m_infoSkill.byIdx) );
	}

	public void	ShowEffect()
	{
		Any3D.AddGUIEffect( m_imgIcon.transform.FindChild("IconFrame"), "LvUpSkill", "LvUp" );
	}
}
