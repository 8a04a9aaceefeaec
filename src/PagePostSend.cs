/*
 * Lets the player type a message of at most 30 characters with a live length counter and send it.
 * Only the guild type issues a send request.
 */
using UnityEngine;
using UnityEngine.UI;

public class PagePostSend : PageTiny
{
	private const int MAX_LENGTH = 30;

	public enum EPageType
	{
		eNormal,
		eGuildPost,
	}

	public static PagePostSend obj;

	private Text m_txtReceiver;
	private InputField m_input;
	private Text m_txtMaxLength;
	private Text m_txtLength;
    private EPageType m_eType;

	void OnEnable()
	{
		obj = this;
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		if(obj == this)
		{
			obj = null;
		}
	}

	/// <summary>
	/// Must be set after Awake, because Awake looks up the receiver label. The guild type also
	/// relabels the receiver.
	/// </summary>
	public EPageType type
	{
		set
		{
			m_eType = value;

			if (m_eType == EPageType.eGuildPost)
				m_txtReceiver.text = STR.Get("UI0336");
		}
	}

	protected override void Awake()
	{
		base.Awake();
		m_txtReceiver = Any.CHILD<Text>(transform, "Board/Receive/Text");
		m_input = Any.CHILD<InputField>(transform, "Board/Input");
		m_txtLength = Any.CHILD<Text>(transform, "Board/Length");
		m_txtMaxLength = Any.CHILD<Text>(transform, "Board/Text");

		m_txtMaxLength.text = STR.Get("UI0258", MAX_LENGTH.ToString());
	}

	/// <summary>
	/// Cuts input down to 30 characters and updates the counter. The null check covers calls made
	/// before Awake.
	/// </summary>
	public void UpdateLength()
	{
		if (m_input == null)
			return;
		if (m_input.text.Length > MAX_LENGTH)
			m_input.text = m_input.text.Substring(0, MAX_LENGTH);
		m_txtLength.text = m_input.text.Length.ToString() + "/" + MAX_LENGTH.ToString();
	}

	public override void ExcuteCommand(string cmd)
	{
		if (cmd == "post_send")
		{
			// Empty text shows a notice and returns without passing the command on to the base
			// page.
			if (string.IsNullOrEmpty(m_input.text))
			{
				PageMgr.AddSystemMessage(STR.Get("UI1001"));
				return;
			}

			switch (m_eType)
			{
			case EPageType.eNormal:
				break;
			case EPageType.eGuildPost:
				FenviDex.JNetClient.Obj.GuildMailSend_REQ(m_input.text);
				break;
			}
		}

		// Every other command, and a post_send that got past the empty check, also goes to the
		// base page.
		base.ExcuteCommand(cmd);
	}
}
