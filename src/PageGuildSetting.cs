/*
 * Lets the guild master or submaster edit the guild's settings and sends each change to the
 * server. Awake caches the board's widgets and copies the saved join setting and level limit from
 * Info.myGuild. It shows the disperse button to the master and the withdraw button to everyone
 * else, then draws the greeting and both building levels. Button commands arrive through
 * ExcuteCommand, which steps the local limit, builds requests, or opens the level-up and confirm
 * popups. The static obj points at the open page so other code can call RefreshGreeting or
 * RefreshUI on it.
 */
using UnityEngine;
using UnityEngine.UI;
using FenviDex;
using JClass;

/// <summary>
/// Guild settings popup ("PopupGuildSetting") for the master and submaster: join type and level
/// limit, the greeting, the hall (Lobby) and workshop (BlackSmith) levels with their level-up
/// popups, and leaving or dispersing the guild. The greeting sent is kept in strNewGreeting,
/// because the notice reply carries no text.
/// </summary>
public class PageGuildSetting : PageTiny
{
	public static PageGuildSetting obj;
	/// <summary>
	/// Static, so it outlives the page; it holds the trimmed text of the last save_greeting.
	/// </summary>
	public static string strNewGreeting = string.Empty;

	InputField m_inputGreeting;
	Toggle m_tggAllJoin;
	Text m_txtLimitLv;
	Text m_txtLobbyLv;
	Text m_txtBlackSmithLv;
	GameObject m_objLobbyAlarm;
	GameObject m_objBlackSmithAlarm;
	GameObject m_objBtnDisperse;
	GameObject m_objBtnWithdraw;

	/// <summary>
	/// Working copy of the level limit, starting at 1 until Awake loads the saved value; the server
	/// only sees it on save_setting.
	/// </summary>
	byte m_byLimitLv = 1;

	protected override void Awake()
	{
		base.Awake();
		obj = this;

		Smart.BeginSearch(this);
		Smart.IN("Board");
		m_inputGreeting = Smart.CHILD<InputField>("Greeting/Input");
		m_tggAllJoin = Smart.CHILD<Toggle>("JoinType/Toggle");
		m_txtLimitLv = Smart.CHILD<Text>("LimitLv/Text");
		m_txtLobbyLv = Smart.CHILD<Text>("Lobby/Level");
		m_objLobbyAlarm = Smart.CHILD("Lobby/Alarm").gameObject;
		m_txtBlackSmithLv = Smart.CHILD<Text>("BlackSmith/Level");
		m_objBlackSmithAlarm = Smart.CHILD("BlackSmith/Alarm").gameObject;
		m_objBtnDisperse = Smart.CHILD("BtnDisperse").gameObject;
		m_objBtnWithdraw = Smart.CHILD("BtnWithdraw").gameObject;

		// The toggle and the limit are read from the guild only here, when the page opens.
		JGuildSetting setting = Info.myGuild.setting;
		m_tggAllJoin.isOn = setting.m_bAllJoin;
		m_byLimitLv = setting.m_byLimitLv;
		m_txtLimitLv.text = STR.Get("UI0135", m_byLimitLv.ToString());

		// Exactly one of the two buttons is shown, chosen by isMaster.
		m_objBtnDisperse.SetActive(Info.myGuild.isMaster);
		m_objBtnWithdraw.SetActive(!Info.myGuild.isMaster);

		RefreshGreeting();
		RefreshUI(PageGuildLevelup.EBuildType.Lobby);
		RefreshUI(PageGuildLevelup.EBuildType.BlackSmith);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Clears obj only if it still refers to this page, so a newer instance is not unset.
		if (obj == this)
			obj = null;
	}

	public void RefreshGreeting()
	{
		m_inputGreeting.text = Info.myGuild.guildGreeting;
	}

	/// <summary>
	/// Shows the level of the given building and whether it can be levelled up now.
	/// </summary>
	public void RefreshUI(PageGuildLevelup.EBuildType type)
	{
		switch (type)
		{
			case PageGuildLevelup.EBuildType.Lobby:
				m_txtLobbyLv.text = STR.Get("UI0135", Info.myGuild.guildLv.ToString());
				m_objLobbyAlarm.SetActive(Info.myGuild.CheckGuildLevelup(type));
				break;
			case PageGuildLevelup.EBuildType.BlackSmith:
				m_txtBlackSmithLv.text = STR.Get("UI0135", Info.myGuild.blacksmithLv.ToString());
				m_objBlackSmithAlarm.SetActive(Info.myGuild.CheckGuildLevelup(type));
				break;
		}
	}

	public override void ExcuteCommand(string cmd)
	{
		switch (cmd)
		{
			case "limit_down":
				// Keeps the limit between 1 and the account level cap, and the text is rewritten
				// either way; at 1, limit_down leaves 1.
				if (m_byLimitLv > 1)
					--m_byLimitLv;
				m_txtLimitLv.text = STR.Get("UI0135", m_byLimitLv.ToString());
				break;
			case "limit_up":
				if (m_byLimitLv < Info.Account.GetAccountLvMax())
					++m_byLimitLv;
				m_txtLimitLv.text = STR.Get("UI0135", m_byLimitLv.ToString());
				break;
			case "save_setting":
			{
				// A fresh setting is built from the toggle and the local limit;
				// Info.myGuild.setting is not changed here.
				JGuildSetting setting = new JGuildSetting();
				setting.m_bAllJoin = m_tggAllJoin.isOn;
				setting.m_byLimitLv = m_byLimitLv;
				JNetClient.Obj.GuildJoinStateChange_REQ(setting);
				break;
			}
			case "save_greeting":
				// Surrounding spaces are trimmed, so "  Hi " is stored and sent as "Hi".
				strNewGreeting = m_inputGreeting.text.Trim();
				JNetClient.Obj.GuildNotice_REQ(strNewGreeting);
				break;
			case "lvup_lobby":
				// SetInfo goes through PageGuildLevelup.obj, so the popup has to be added first.
				PageMgr.Add("PopupGuildLevelUp");
				PageGuildLevelup.obj.SetInfo(PageGuildLevelup.EBuildType.Lobby);
				break;
			case "lvup_blacksmith":
				PageMgr.Add("PopupGuildLevelUp");
				PageGuildLevelup.obj.SetInfo(PageGuildLevelup.EBuildType.BlackSmith);
				break;
			// Both commands open the same confirm popup, which gets the command string to tell
			// them apart.
			case "guild_withdraw":
			case "guild_disperse":
			{
				PageConfirmWithdraw page = (PageConfirmWithdraw)PageMgr.Add("PopupConfirmWithdraw");
				page.SetWithdrawInfo(cmd);
				break;
			}
			default:
				base.ExcuteCommand(cmd);
				break;
		}
	}
}
