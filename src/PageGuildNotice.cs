/*
 * Read-only guild notice popup. On Awake it shows the long notice, or a grey UI1956 placeholder
 * when the player has no guild (UID -1) or the notice is empty. It then saves the notice's hash in
 * PlayerPrefs under "_guild_notice_read".
 */
using UnityEngine;
using JClass;
using UnityEngine.UI;

public class PageGuildNotice : PageTiny
{
	public static PageGuildNotice obj;
	public TextFit txtNotice;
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
		if(Info.myGuild.guildUID == -1 || string.IsNullOrEmpty(Info.myGuild.guildNoticeLong)){
			txtNotice.SetText("<color=#999999>"+STR.Get("UI1956")+"</color>");
		}
		else{
			txtNotice.SetText(Info.myGuild.guildNoticeLong);
		}
		PlayerPrefs.SetInt("_guild_notice_read", Info.myGuild.guildNoticeLong.GetHashCode());
	}
}
