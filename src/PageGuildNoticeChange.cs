/*
 * Editor for the guild's long notice, capped at 200 characters. Start loads the current notice and
 * calls UpdateLength, which trims any overflow, shows the count and enables the change button only
 * when the text differs from the current notice. The "change_notice" command trims again, filters
 * banned words into the static strNewNotice and sends it.
 */
using JClass;
using UnityEngine;
using UnityEngine.UI;
using FenviDex;

public class PageGuildNoticeChange : PageTiny
{
	private const int MAX_LENGTH = 200;
	public static PageGuildNoticeChange obj;

	private string m_strNoticeOrigin;
	InputField m_input;
	Text m_txtMaxLength;
	Text m_txtLength;
	Button m_btnChangeNotice;
	public static string strNewNotice;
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
		m_input  = Any.CHILD<InputField>(this.transform, "Board/Input");
		m_txtLength  = Any.CHILD<Text>(this.transform, "Board/Length");
		m_txtMaxLength  = Any.CHILD<Text>(this.transform, "Board/Text");
		m_btnChangeNotice  = Any.CHILD<Button>(this.transform, "Board/BtnNoticeChange");
		m_txtMaxLength.text = STR.Get("UI0258", MAX_LENGTH.ToString());
	}

	protected override void Start(){
		base.Start();
		m_input.text  = Info.myGuild.guildNoticeLong;
		UpdateLength();
	}

	public void UpdateLength(){
		if(m_input == null)
			return;

		// The button state is set before trimming, so it is compared against the untrimmed text.
		UIEnabler.Set(m_btnChangeNotice, m_input.text != Info.myGuild.guildNoticeLong);

		if (m_input.text.Length > MAX_LENGTH)
			m_input.text = m_input.text.Substring(0, MAX_LENGTH);
		m_txtLength.text = m_input.text.Length.ToString() + "/" + MAX_LENGTH.ToString();
		
	}

	public override void ExcuteCommand(string cmd)
	{
		switch(cmd)
		{
		case "change_notice":
			if (m_input.text.Length > MAX_LENGTH)
				m_input.text = m_input.text.Substring(0, MAX_LENGTH);
			if(m_input.text != Info.myGuild.guildNoticeLong){
                strNewNotice = m_input.text;
                // Filtering runs on the copy in strNewNotice, so the comparison above uses the
                // unfiltered text. A filtered result can then be sent even if it equals the
                // current notice.
                STR.ReplaceBanChat(ref strNewNotice);
                JNetClient.Obj.GuildNoticeLong_REQ(strNewNotice);
            }
			break;
		}
		base.ExcuteCommand(cmd);
	}
}
