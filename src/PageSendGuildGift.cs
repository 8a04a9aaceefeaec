/*
 * Confirms a guild gift. Awake looks up the sender and recipient widgets by path. SetInfo fills
 * them with the local player, the recipient and the configured reward amounts, and binds the send
 * button to the recipient. SetInfo must run before the button is used, since Awake leaves it with
 * no listener.
 */
using UnityEngine;
using UnityEngine.UI;
using UtilSys;
using ContainerSys;
using JDict;

public class PageSendGuildGift : PageTiny
{
	public static PageSendGuildGift obj;

	private Text textRemainDesc;
	private Button btnSend;

	private Text[] textNick = new Text[2];
	private TextFit[] textAmount = new TextFit[2];
	private DynamicSlot[] slot = new DynamicSlot[2];

	private void OnEnable()
	{
		PageSendGuildGift.obj = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (PageSendGuildGift.obj == this)
			PageSendGuildGift.obj = null;
	}

	protected override void Awake()
	{
		base.Awake();

		Smart.BeginSearch(this);

		// Each IN is paired with an OUT, so RemainCnt and BtnSend are searched under Board.
		Smart.IN("Board");

		Smart.IN("Sender");
		textNick[0] = Smart.CHILD<Text>("Nick");
		textAmount[0] = Smart.CHILD<TextFit>("Amount");
		slot[0] = Smart.CHILD<DynamicSlot>("DynamicSlot");
		Smart.OUT();

		Smart.IN("Recipient");
		textNick[1] = Smart.CHILD<Text>("Nick");
		textAmount[1] = Smart.CHILD<TextFit>("Amount");
		slot[1] = Smart.CHILD<DynamicSlot>("DynamicSlot");
		Smart.OUT();

		textRemainDesc = Smart.CHILD<Text>("RemainCnt");
		btnSend = Smart.CHILD<Button>("BtnSend");
		// SetInfo clears and re-adds the send listener each call, so only the latest
		// recipient is sent to.
		btnSend.onClick.RemoveAllListeners();

		Smart.OUT();
	}

	public void SetInfo(int nAccountUID, short sUnitID, string strNick)
	{
		JDict.JDictGuildLvInfo jDictGuildLvInfo = Info.Guild.GetInfoByGuildLv(Info.myGuild.guildLv);
		// Without data for the guild's level, the page closes itself.
		if (jDictGuildLvInfo == null)
		{
			PageMgr.RemoveTop(this);
			return;
		}

		// Shows the guild's current gift count against the gift count for its level.
		textRemainDesc.text = STR.Get("UI1303", Info.myGuild.giftCnt.ToString(), jDictGuildLvInfo.m_byGiftCnt.ToString());

		textNick[0].text = Info.jAccountInfo.m_strNick;
		textAmount[0].SetText(Info.Statics.m_sGuildGiftRewardGogi.ToString());
		slot[0].SetBtnEnable(false);
		slot[0].SetUnitIcon(Info.jAccountInfo.m_sUnitID);

		textNick[1].text = strNick;
		textAmount[1].SetText(Info.Statics.m_nGuildGiftRewardGold.ToString());
		slot[1].SetBtnEnable(false);
		slot[1].SetUnitIcon(sUnitID);

		btnSend.onClick.RemoveAllListeners();
		btnSend.onClick.AddListener(() =>
		{
			SendGift(nAccountUID);
		});
	}

	public void SendGift(int nAccountUID)
	{
		// Sending to one's own account is refused with a message.
		if (Info.jAccountInfo.m_nAccountUID == nAccountUID)
		{
			PageMgr.AddSystemMessage("UI1291", string.Empty, string.Empty, string.Empty);
            return;
        }
        // No request is sent when CheckMoneyMaxAmount returns true for the gift's gogi amount.
        if (Info.CheckMoneyMaxAmount(JClass.EMoneyType.eGogi, -1, Info.Statics.m_sGuildGiftRewardGogi))
            return;

		FenviDex.JNetClient.Obj.GuildGiftSend_REQ(nAccountUID);
	}
}
