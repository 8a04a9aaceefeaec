using UnityEngine;
using UnityEngine.UI;
using JClass;

/// <summary>
/// One of today's five tribute items on the guild tribute page (PageGuildTribute,
/// "Board/Left/Group/TributeItemEltN"). The button gives the item when the player holds enough
/// ("tribute_another_member,myUID,idx"), opens the compose popup when it can be composed, or
/// else the gain popup. The help button asks guild members for it (GuildTribute_HelpRequest_REQ)
/// and, while asked, cancels the request. A done item shows who gave it.
/// </summary>
public class TributeItemElt : MonoBehaviour
{
	DynamicSlot slotItem;
	TextFit txtPoint;
	Button btnTribute;
	Button btnHelp;
	GameObject objRequested;
	GameObject objComplete;
	Text txtUserName;

	JGuildTributeItem info;

	void Awake()
	{
		Smart.BeginSearch(this);
		slotItem = Smart.CHILD<DynamicSlot>("Slot");
		txtPoint = Smart.CHILD<TextFit>("Point");
		btnTribute = Smart.CHILD<Button>("BtnTribute");
		btnHelp = Smart.CHILD<Button>("BtnHelp");
		objRequested = Smart.CHILD<Transform>("BtnHelp/Requested").gameObject;
		objComplete = Smart.CHILD<Transform>("Complete").gameObject;
		txtUserName = Smart.CHILD<Text>("Complete/UserName");

		slotItem.SetBtnEnable(false);
		btnTribute.onClick.AddListener(OnTribute);
		btnHelp.onClick.AddListener(OnHelp);
	}

	public void SetInfo(JGuildTributeItem infoTo)
	{
		info = infoTo;
		Info.SetEnableElt(info != null, transform);
		if (info == null)
			return;

		slotItem.Init();
		slotItem.SetRewardInfo(info.m_jNeedItem, true, true);
		txtPoint.SetText(info.m_sTributePoint.ToString());

		bool complete = info.isComplete;
		bool requested = info.m_eState == JGuildTributeItem.EState.eRequest;
		objComplete.SetActive(complete);
		txtUserName.text = info.m_strTributeUserNick;
		btnTribute.gameObject.SetActive(!complete);
		btnHelp.gameObject.SetActive(!complete);
		objRequested.SetActive(requested);
	}

	bool _can_tribute()
	{
		return Info.jAccountInfo.GetCurAmount(info.m_jNeedItem.m_eMoneyType, info.m_jNeedItem.m_sRewardID) >= info.m_jNeedItem.m_nRewardValue;
	}

	void _set_cur_item()
	{
		Info.curSelTributeItem.type = info.m_jNeedItem.m_eMoneyType;
		Info.curSelTributeItem.m_sItemID = info.m_jNeedItem.m_sRewardID;
		Info.curSelTributeItem.m_nNeedItemCnt = info.m_jNeedItem.m_nRewardValue;
	}

	void OnTribute()
	{
		if (info == null || info.isComplete)
			return;

		if (_can_tribute())
		{
			PageMsgBox msg_box = PageMgr.AddMsgBox();
			msg_box.SetTitle("UI0116");
			msg_box.SetText(slotItem.GetItemName() + " x " + slotItem.GetAmount());
			msg_box.SetBtnYes("UI0003", "tribute_another_member," + Info.jAccountInfo.m_nAccountUID + "," + info.m_byIdx);
			msg_box.SetBtnNo("UI0118");
		}
		else if (Info.CheckEnoughTribueteItem(info.m_jNeedItem.m_eMoneyType, info.m_jNeedItem.m_sRewardID, info.m_jNeedItem.m_nRewardValue, true))
		{
			_set_cur_item();
			Info.curSelViewComposeItemID = info.m_jNeedItem.m_sRewardID;
			PageMgr.Add("PopupItemCompose");
		}
		else
		{
			_set_cur_item();
			var pageGainPlace = (PageGainPlace)PageMgr.Add("PopupGainPlace");
			pageGainPlace.SetGainInfo(info.m_jNeedItem.m_sRewardID, info.m_jNeedItem.m_byRewardType);
		}
	}

	void OnHelp()
	{
		if (info == null || info.isComplete)
			return;

		if (info.m_eState == JGuildTributeItem.EState.eRequest)
			FenviDex.JNetClient.Obj.GuildTribute_HelpCancel_REQ(info.m_byIdx);
		else
			FenviDex.JNetClient.Obj.GuildTribute_HelpRequest_REQ(info.m_byIdx);
	}
}
