/*
 * Guild donation popup. On Awake it labels one toggle per entry in the guild donate table with
 * that tier's gold cost and donation points, and it records the tier whose toggle starts on.
 * SetCurType can then switch the tier from a string id. The "guild_donate" command sends a donate
 * request for the current tier unless today's donated points already reach the daily maximum.
 */
using UnityEngine;
using System.Collections.Generic;
using JDefine;
using JDict;
using FenviDex;
using UnityEngine.UI;
public class PageGuildDonate : PageTiny
{
	public static PageGuildDonate obj;
	byte m_byCurType;
	ToggleGroup m_tgGroup ;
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
		m_tgGroup  = Any.CHILD<UnityEngine.UI.ToggleGroup>(this.transform, "Board/DonateType");
		foreach(KeyValuePair<byte, JDictGuildDonateInfo> kvp in Info.Guild.m_dictGuildDonateInfo){
			Text txt  = Any.CHILD<Text>(m_tgGroup.transform, "ChkDonate" + kvp.Key.ToString() + "/Text");
			Toggle toggle  = Any.CHILD<Toggle>(m_tgGroup.transform, "ChkDonate" + kvp.Key.ToString());
			txt.text = STR.Get("UI0260", kvp.Value.m_nReqGold.ToString(), kvp.Value.m_nDonatePoint.ToString());
			// If no toggle starts on, m_byCurType keeps its default of 0. If several start on, the
			// last one enumerated wins.
			if(toggle.isOn)
				m_byCurType = kvp.Key;
		}
	}
	public void SetCurType(string typeID){
		// Convert.ToByte throws on text that is not a number or is outside 0..255, such as "256".
		m_byCurType = System.Convert.ToByte(typeID);
	}
	public void CallHelpPopup(){
		PageMgr.AddHelp(EHelpType.eGuildDonate);
	}
	public override void ExcuteCommand(string cmd)
	{
		if(cmd == "guild_donate")
		{
			JClass.JGuildMyInfo myGuild = Info.myGuild;
			if(myGuild.todayDonatePt >= Info.Statics.m_nDailyDonateMax){
				PageMgr.AddSystemMessage("eFRET_GUILD_DONATE_DAILY");
				return;
			}
			JNetClient.Obj.GuildDonate_REQ(m_byCurType);
		}
		else
			base.ExcuteCommand(cmd);
	}
}
