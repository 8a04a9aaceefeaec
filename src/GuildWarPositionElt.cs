/*
 * Fills one member row from a job record and lets masters and submasters ask to change that
 * member's job. SetInfo keeps the record, which RefreshPosition and the accessors read.
 * RefreshPosition also writes the shown job back into the record. A button press only opens a
 * confirm box that carries the change command.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One member row of the guild war position list (PageGuildWar): unit icon, level, nick and war
/// job. A master or submaster changes a member's job with the row's buttons, which ask first and
/// then send "guild_war_change_position,uid,job" (PageMsgBox).
/// </summary>
public class GuildWarPositionElt : MonoBehaviour
{
	DynamicSlot slot;
	Text textLevel;
	Text textNick;
	Image imgJob;
	Text textJob;
	Button btnCommander;
	Button btnScout;
	Button btnSoldier;

	/// <summary>
	/// Null until SetInfo gets a record; while it is null, the button handler does nothing and the
	/// accessors return their defaults.
	/// </summary>
	JClass.JGWarJobInfo info;

	void Awake()
	{
		Smart.BeginSearch(this);
		slot = Smart.CHILD<DynamicSlot>("Slot");
		textLevel = Smart.CHILD<Text>("Level");
		textNick = Smart.CHILD<Text>("Nick");
		imgJob = Smart.CHILD<Image>("Job");
		textJob = Smart.CHILD<Text>("Job/Text");
		btnCommander = Smart.CHILD<Button>("BtnCommander");
		btnScout = Smart.CHILD<Button>("BtnScout");
		btnSoldier = Smart.CHILD<Button>("BtnSoldier");

		// The listeners are added once here, so calling SetInfo again adds none.
		btnCommander.onClick.AddListener(delegate () { _ask_change(JDict.EGWarJob.eCommander); });
		btnScout.onClick.AddListener(delegate () { _ask_change(JDict.EGWarJob.eScout); });
		btnSoldier.onClick.AddListener(delegate () { _ask_change(JDict.EGWarJob.eSoldier); });
	}

	public void SetInfo(JClass.JGWarJobInfo infoTo)
	{
		info = infoTo;
		Info.SetEnableElt(info != null, transform);
		if (info == null)
			return;

		slot.SetUnitIcon(info.m_sUnitID);
		slot.SetBtnEnable(false);
		textLevel.text = STR.Get("UI0135", Info.Account.GetAccountLv(info.m_nAccountExp).ToString());
		textNick.text = info.m_strNick;

		// The viewer's own guild rank decides this, not the member's, so every row shows or hides
		// the buttons alike.
		bool authority = Info.myGuild.isMaster || Info.myGuild.isSubmaster;
		btnCommander.gameObject.SetActive(authority);
		btnScout.gameObject.SetActive(authority);
		btnSoldier.gameObject.SetActive(authority);

		RefreshPosition((JDict.EGWarJob)info.m_byJob);
	}

	public void RefreshPosition(JDict.EGWarJob job)
	{
		// A job value of 0 is shown as the first job, as on the page's own job icon.
		if ((byte)job == 0)
			job = (JDict.EGWarJob)1;

		// Storing the job means a later press of that job's button is ignored; a job of 0 is
		// stored as 1.
		if (info != null)
			info.m_byJob = (byte)job;

		switch (job)
		{
			case JDict.EGWarJob.eCommander:
				imgJob.sprite = ContainerSys.TexContainer.single.GetSprite("IconMiniCommander");
				textJob.text = STR.Get("UI0745");
				break;
			case JDict.EGWarJob.eScout:
				imgJob.sprite = ContainerSys.TexContainer.single.GetSprite("IconMiniScout");
				textJob.text = STR.Get("UI0746");
				break;
			// Any job other than commander or scout gets the normal icon and text.
			default:
				imgJob.sprite = ContainerSys.TexContainer.single.GetSprite("IconMiniNormal");
				textJob.text = STR.Get("UI0747");
				break;
		}
	}

	void _ask_change(JDict.EGWarJob job)
	{
		if (info == null || info.m_byJob == (byte)job)
			return;

		PageMsgBox msg_box = PageMgr.AddMsgBox();
		msg_box.SetTitle("UI0000");
		// The box shows the member's current job, not the requested one.
		msg_box.SetText(textJob.text);
		// For example, UID 5012 and job 2 give "guild_war_change_position,5012,2".
		msg_box.SetBtnYes("UI0003", "guild_war_change_position," + info.m_nAccountUID + "," + (byte)job);
		msg_box.SetBtnNo("UI1074");
	}

	public bool IsCommander()
	{
		return info != null && info.m_byJob == (byte)JDict.EGWarJob.eCommander;
	}

	public string GetNick()
	{
		return info != null ? info.m_strNick : string.Empty;
	}

	public int GetUID()
	{
		return info != null ? info.m_nAccountUID : -1;
	}
}
