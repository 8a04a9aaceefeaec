/*
 * Shows one guild member's tribute request with up to five item slots and lets the viewer help
 * fill them. Awake builds a TributeHelpUI for each ReqSlot child. SetInfo stores the request, and
 * RefreshUI sets every slot from it and from the viewer's own item amounts. Each open slot's
 * button is wired to one action: ShowTributeItem confirms giving the item, OnCompose opens item
 * composition, and OnGain opens the gain-place popup. OnCompose and OnGain write the needed item
 * into the shared Info.curSelTributeItem before opening their page.
 */
using UnityEngine;
using UnityEngine.UI;
using JClass;
using JDict;

public class GuildTributeHelpElt : MonoBehaviour
{
	/// <summary>
	/// Holds the widgets of one request slot, all found under its root by AssignUI.
	/// </summary>
	public class	TributeHelpUI
	{
		public Transform		root;
		public Button			button;
		public ButtonEffect		buttonEffect;
		public GameObject		objDisablePart;
		public DynamicSlot		slotReqItem;
		public TextFit			txtGetPoint;
		public GameObject		objAlarmIcon;
		public GameObject		objComposeIcon;
		public GameObject		objComplete;
		public Text				txtUserName;

		public void
		AssignUI( Transform root )
		{
			this.root			= root;
			this.button			= root.GetComponent<Button>();
			this.buttonEffect	= root.GetComponent<ButtonEffect>();
			this.objDisablePart	= Any.CHILD( root, "DisablePart" ).gameObject;
			this.slotReqItem	= Any.CHILD<DynamicSlot>( objDisablePart, "Slot" );
			this.txtGetPoint	= Any.CHILD<TextFit>( objDisablePart, "RewardPoint" );
			this.objAlarmIcon	= Any.CHILD( objDisablePart.transform, "AlarmIcon" ).gameObject;
			this.objComposeIcon	= Any.CHILD( objDisablePart.transform, "ComposeIcon" ).gameObject;

			this.objComplete	= Any.CHILD( root, "Complete" ).gameObject;
			this.txtUserName	= Any.CHILD<Text>( objComplete, "UserName" );

			// The item slot is display only; clicks are handled by the slot's own button.
			this.slotReqItem.SetBtnEnable( false );
		}
	}

	public Text txtLevel;
	public Text txtName;

	TributeHelpUI[]			listTributeHelpUI;
	JGuildTributeReqInfo	m_jReqInfo;

	public int accountUID { get { return m_jReqInfo.m_nAccountUID; } }
	//----------------------------------------

	protected void
	Awake()
	{
		// Five slots are fixed and matched to children ReqSlot1 to ReqSlot5, so a request with
		// more items shows only its first five.
		listTributeHelpUI	= new TributeHelpUI[5];
		for ( int i = 0 ; i < listTributeHelpUI.Length ; ++ i )
		{
			listTributeHelpUI[i]	= new TributeHelpUI();
			listTributeHelpUI[i].AssignUI( Any.CHILD(transform, "ItemList/ReqSlot" + (i + 1)) );
		}
	}

	public void
	SetInfo( JGuildTributeReqInfo infoReq )
	{
		// A null request hides the element and leaves the previous m_jReqInfo in place.
		Info.SetEnableElt( infoReq != null, transform );
		
		if ( infoReq == null ) return;

		m_jReqInfo			= infoReq;

		RefreshUI();
	}

	public void
	RefreshUI()
	{
		txtLevel.text	= STR.Get( "UI0135", m_jReqInfo.m_nAccountLv.ToString() );
		txtName.text	= m_jReqInfo.m_strNick;

		for ( int i = 0 ; i < listTributeHelpUI.Length ; ++ i )
		{
			// Slots past the request's item count are hidden; e.g. three items leave slots 4 and 5
			// off.
			if ( i >= m_jReqInfo.m_listReqItems.Count )
			{
				listTributeHelpUI[i].root.gameObject.SetActive( false );
				continue;
			}

			listTributeHelpUI[i].root.gameObject.SetActive( true );

			JGuildTributeItem				itemInfo			= m_jReqInfo.m_listReqItems[ i ];
			int								haveAmount			= Info.jAccountInfo.GetCurAmount( itemInfo.m_jNeedItem.m_eMoneyType, itemInfo.m_jNeedItem.m_sRewardID );

			// bCanTribute holds when the viewer owns at least the needed amount, e.g. 5 owned
			// against 5 needed.
			bool							bCanTribute			= haveAmount >= itemInfo.m_jNeedItem.m_nRewardValue;
			bool							bComplete			= itemInfo.isComplete;
			// Composition is offered only for open slots the viewer cannot fill directly but that
			// Info.CheckEnoughTribueteItem reports as reachable.
			bool							bComposeCanTribute	= !bComplete && !bCanTribute &&
																  Info.CheckEnoughTribueteItem( itemInfo.m_jNeedItem.m_eMoneyType, itemInfo.m_jNeedItem.m_sRewardID, itemInfo.m_jNeedItem.m_nRewardValue, true );
			// Because the branches below are tested in order, gain applies only when the item can
			// be neither given nor composed.
			bool							bGainEnable			= !bComplete && !bComposeCanTribute;

			// The index is copied so each listener captures its own value rather than the shared
			// loop variable.
			int								idx					= i;

			// Listeners are cleared first because RefreshUI can run many times on the same
			// buttons, and old actions would otherwise pile up.
			listTributeHelpUI[i].button.onClick.RemoveAllListeners();
			listTributeHelpUI[i].button.enabled					= !bComplete;
			if ( bComplete )
			{
				// Completed slots disable the button; it is enabled again when the slot reopens.
				listTributeHelpUI[i].button.enabled				= false;
			}
			else if ( bCanTribute )
			{
				listTributeHelpUI[ i ].button.onClick.AddListener( delegate() { ShowTributeItem( idx ); } );
			}
			else if ( bComposeCanTribute )
			{
				listTributeHelpUI[i].button.onClick.AddListener( delegate() { OnCompose( itemInfo ); } );
			}
			else if ( bGainEnable )
			{
				listTributeHelpUI[i].button.onClick.AddListener( delegate() { OnGain( itemInfo ); } );
			}
		
			listTributeHelpUI[i].buttonEffect.enabled			= !bComplete;

			listTributeHelpUI[i].objAlarmIcon.SetActive( bCanTribute );

			// Shows the tribute points the helper gets for this slot.
			listTributeHelpUI[i].txtGetPoint.SetText( itemInfo.m_sHelpTributePoint.ToString() );
			listTributeHelpUI[i].slotReqItem.Init();
			listTributeHelpUI[i].slotReqItem.SetRewardInfo( itemInfo.m_jNeedItem, false, true );

			UIEnabler.Set( listTributeHelpUI[ i ].objDisablePart, !bComplete, false );
			listTributeHelpUI[i].objComplete.SetActive( bComplete );
			listTributeHelpUI[i].txtUserName.text				= itemInfo.m_strTributeUserNick;

			listTributeHelpUI[i].objComposeIcon.SetActive(bComposeCanTribute);
		}
	}

	public void
	ShowTributeItem( int idx )
	{
		// Guards against an index outside the current item list.
		if ( idx >= m_jReqInfo.m_listReqItems.Count )
		{
			return;
		}

		JGuildTributeItem				itemInfo			= m_jReqInfo.m_listReqItems[ idx ];
		int								haveAmount			= Info.jAccountInfo.GetCurAmount( itemInfo.m_jNeedItem.m_eMoneyType, itemInfo.m_jNeedItem.m_sRewardID );

		// The amount is checked again at click time, since holdings may have changed after
		// RefreshUI ran.
		bool							bCanTribute			= haveAmount >= itemInfo.m_jNeedItem.m_nRewardValue;
		
		if( bCanTribute == false )
		{
			PageMgr.AddSystemMessage( "UI1896", string.Empty, string.Empty, string.Empty );
			return;
		}

		PageMsgBox		pageMsgBox	= PageMgr.AddMsgBox();
		pageMsgBox.SetTitle( "UI0116" );
		pageMsgBox.SetText( STR.Get("UI1894", listTributeHelpUI[idx].slotReqItem.GetItemName(), listTributeHelpUI[idx].slotReqItem.GetAmount().ToString() , m_jReqInfo.m_strNick ) );
		// The yes command carries the requester's account UID and the item index, separated by
		// commas.
		pageMsgBox.SetBtnYes( "UI0003", "tribute_another_member,"+accountUID.ToString()+"," + itemInfo.m_byIdx.ToString() );
		pageMsgBox.SetBtnNo( "UI0118", null );
	}

	public void
	OnGain( JGuildTributeItem item )
	{
		PageMgr.AddSystemMessage( "UI0045", string.Empty, string.Empty, string.Empty );
		// Records the needed item type, ID and count in shared state for the gain page to read.
		Info.curSelTributeItem.type			= item.m_jNeedItem.m_eMoneyType;
		Info.curSelTributeItem.m_sItemID	= item.m_jNeedItem.m_sRewardID;
		Info.curSelTributeItem.m_nNeedItemCnt= item.m_jNeedItem.m_nRewardValue;

		var pageGainPlace = (PageGainPlace)PageMgr.Add( "PopupGainPlace" );
		pageGainPlace.SetGainInfo( item.m_jNeedItem.m_sRewardID, item.m_jNeedItem.m_byRewardType );
	}

	public void
	OnCompose( JGuildTributeItem item )
	{		
		Info.curSelTributeItem.type			= item.m_jNeedItem.m_eMoneyType;
		Info.curSelTributeItem.m_sItemID	= item.m_jNeedItem.m_sRewardID;
		Info.curSelTributeItem.m_nNeedItemCnt= item.m_jNeedItem.m_nRewardValue;
		// Besides the shared selection, the compose page gets the item ID through
		// Info.curSelViewComposeItemID.
		Info.curSelViewComposeItemID		= item.m_jNeedItem.m_sRewardID;
		PageMgr.Add( "PopupItemCompose" );
	}
}
