/*
 * Lists the player's units as a grid of slots for a chosen purpose, such as leader change, joker
 * pieces, tower buff shop, free training, stat books or equip promotion. It then routes a picked
 * slot to the matching action. The mode must be set through slotType or ConvertConsumeTypeToEType
 * before Start, because Start calls Set once to build the grid. Set picks the title and slot
 * prefab, sorts the units, and lays out at least 20 slots, four per row, padding with grayed empty
 * slots. The action methods ignore unit id -1 and units with no UID, then send a request or open a
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using UtilSys;
using FenviDex;
using JClass;
using JDict;


public class PageAllMyUnit : PageTiny 
{
	/// <summary>
	/// Purposes the unit grid can serve. eNone is used only as a no-match result in
	/// ConvertConsumeTypeToEType.
	/// </summary>
	public enum EType
	{
		eNone = 0,
		eChangeLeaderUnit,
		eUseJokerPiece,
		eTowerBuffShop,
		eUseLowerJokerPiece,
		eFreeTraining,	//영입 자유수련권

		eSTRBook,		//힘 능력 수련서
		eDEXBook,		//민첩 능력 수련서
		eWISBook,		//마법 능력 수련서
		eEquipPromotionItem,	//장비 승급 재료
	}


	public static PageAllMyUnit obj;

	public Text textTitle;
	public RectTransform rtScrollRect;

	/// <summary>
	/// Mode used when the caller sets none.
	/// </summary>
	private EType m_eType = EType.eChangeLeaderUnit;
	void OnEnable() 
	{ 
		obj = this; 
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();

		if( PageAllMyUnit.obj == this )
		{
			PageAllMyUnit.obj = null;
		}
	}

	protected override void Start ()
	{
		base.Start ();
		Set ();
	}

	/// <summary>
	/// Write-only; only takes effect if set before Start runs Set.
	/// </summary>
	public EType slotType
	{ set {
			m_eType = value;
		}
	}

	/// <summary>
	/// Assigned only in ConvertConsumeTypeToEType. It supplies the title in item modes and the item
	/// id for UseConsumeItem and FinishAbilityBook. While it is null, item modes leave the title
	/// text as it is.
	/// </summary>
	JDictConsumeItemInfo m_curConsumeItemInfo = null;
	void Set()
	{
		switch( m_eType )
		{
		case EType.eChangeLeaderUnit:
			textTitle.text = STR.Get ("UI0502");
			break;
		case EType.eTowerBuffShop:
			textTitle.text = STR.Get ("UI1439");
			break;
		case EType.eUseJokerPiece:
		case EType.eUseLowerJokerPiece:
		case EType.eFreeTraining:
		case EType.eSTRBook:
		case EType.eDEXBook:
		case EType.eWISBook:
		case EType.eEquipPromotionItem:
			if (m_curConsumeItemInfo != null) {
				textTitle.text = m_curConsumeItemInfo.m_strName;
			}
			break;
		}

		float fHeight = 0.0f;

		// Both prefabs must carry ButtonEffect and DynamicSlot components, since each slot is
		// fetched with GetComponent below.
		string generic = ( m_eType == EType.eTowerBuffShop ) ? "UnitGaugeSlot" : "DynamicSlot";

		// 기존 상급 카이로스 조각
		bool removeUpperJoker = (m_eType != EType.eUseLowerJokerPiece);
		// Only lower-joker mode passes false here.
		List<JUnitInfo> units = Info.GetUnitList( removeUpperJoker );
		_SortByType( ref units );

		// Example: 5 units give 20 slots, 15 of them empty. 30 units give 30 slots.
		int max_child = Mathf.Max( units.Count, 20 );

		for( int k = 0 ; k < max_child; k++ )
		{
			GameObject slot_object = GameObject.Instantiate( UIContainer.single.Get( generic ) ) as GameObject;
			
			slot_object.name = "Elt" + k.ToString();

			ButtonEffect btn_effect = slot_object.GetComponent<ButtonEffect>();
			btn_effect.sound_after_click = true;

			DynamicSlot attack_slot = slot_object.GetComponent<DynamicSlot>();

			switch( m_eType )
			{
			case EType.eChangeLeaderUnit:
				attack_slot.slotType = DynamicSlot.ESlotType.ChangeLeaderUnit;
				break;
			case EType.eUseJokerPiece:
				attack_slot.slotType = DynamicSlot.ESlotType.UseJokerPiece;
				break;
			case EType.eTowerBuffShop:
				attack_slot.slotType = DynamicSlot.ESlotType.TowerPartyInven;
				attack_slot.SetBtnEnable( false );
				break;
			case EType.eUseLowerJokerPiece:
				attack_slot.slotType = DynamicSlot.ESlotType.UseLowerJokerPiece;
				break;
			case EType.eFreeTraining:
				attack_slot.slotType = DynamicSlot.ESlotType.FreeTraining;
				break;
			case EType.eSTRBook:
				attack_slot.slotType = DynamicSlot.ESlotType.STRBook;
				break;
			case EType.eDEXBook:
				attack_slot.slotType = DynamicSlot.ESlotType.DEXBook;
				break;
			case EType.eWISBook:
				attack_slot.slotType = DynamicSlot.ESlotType.WISBook;
				break;
			case EType.eEquipPromotionItem:
				attack_slot.slotType = DynamicSlot.ESlotType.EquipPromotion;
				break;
			}


			if( k < units.Count )
			{
				attack_slot.SetUnitInfo( units[ k ] );
			}
			else
			{
				// Empty slots get unit id -1, which every action method returns on.
				attack_slot.SetUnitID( -1, 0, 0 );
				attack_slot.SetAllGray();
				attack_slot.SetHalfAlpha();
				
			}
			
			attack_slot.Optimize();
			
			RectTransform rt_attack_slot = (RectTransform)slot_object.transform;
			
			rt_attack_slot.SetParent( rtScrollRect );
			
			JUtil.InitTransform( rt_attack_slot );
			
			rt_attack_slot.anchorMin = new Vector2( 0.5f, 1.0f );
			rt_attack_slot.anchorMax = new Vector2( 0.5f, 1.0f );
			
			rt_attack_slot.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, 140 );
			rt_attack_slot.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical,   140 );
			
			// fixed for 4 elementes per line
			float pos_x = -310 + (rt_attack_slot.rect.width * 0.5f) + ((k % 4) * ( rt_attack_slot.rect.width + 10 ));
			float pos_y = -(10 + ( rt_attack_slot.rect.height * 0.5f ) + ( (k/4) * ( rt_attack_slot.rect.height + 5 ) ) );
			
			rt_attack_slot.anchoredPosition = new Vector2( pos_x, pos_y );
			
			// need update last pos
			if( k < units.Count )
				fHeight = rt_attack_slot.anchoredPosition.y - rt_attack_slot.rect.height / 2 - 10;
		}
		
		// Height reaches only to the last real unit's slot plus a 10-pixel margin, so trailing
		// empty slots do not extend it. With 5 units the last y is -225, so fHeight is -305 and
		// the height is 305. With no units the height is 0.
		rtScrollRect.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical,  -fHeight );
	}

	private void _SortByType(ref List<JUnitInfo> units)
	{
		if( units == null )
			return;

		switch( m_eType )
		{
		case EType.eChangeLeaderUnit:
		case EType.eUseJokerPiece:
		case EType.eUseLowerJokerPiece:
		case EType.eFreeTraining:
		case EType.eSTRBook:
		case EType.eDEXBook:
		case EType.eWISBook:
		case EType.eEquipPromotionItem:
			_sort_change_leader_type( ref units );
			break;
		case EType.eTowerBuffShop:
			_sort_tower_buff_shop_type( ref units );
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Orders by higher level, then higher upgrade step, grade and awaken grade, then lower unit
	/// id.
	/// </summary>
	private void _sort_change_leader_type( ref List<JUnitInfo> units )
	{
		units.Sort(
			( JUnitInfo x, JUnitInfo y ) =>
		{
			int x_lvl = Info.Unit.GetUnitLv( x.m_nUnitExp );
			int y_lvl = Info.Unit.GetUnitLv( y.m_nUnitExp );
			if( x_lvl > y_lvl )
				return -1;
			if( x_lvl < y_lvl )
				return 1;

			
			if( x.m_byUpgStep > y.m_byUpgStep )
				return -1;
			if( x.m_byUpgStep < y.m_byUpgStep )
				return 1;

			if( x.m_byUnitGrade > y.m_byUnitGrade )
				return -1;
			if( x.m_byUnitGrade < y.m_byUnitGrade )
				return 1;

			if( x.m_byAwakenGrade > y.m_byAwakenGrade )
				return -1;
			if( x.m_byAwakenGrade < y.m_byAwakenGrade )
				return 1;

			if( x.m_sUnitID < y.m_sUnitID )
				return -1;
			if( x.m_sUnitID > y.m_sUnitID )
				return 1;
			
			return 0;
		});

	}

	private void _sort_tower_buff_shop_type( ref List<JUnitInfo> units )
	{
		// 체력이 적은 카드 위주로 보여준다.
		units.Sort(
			( JUnitInfo x, JUnitInfo y ) =>
		{
			// Lowest tower HP rate first, then higher upgrade step, more exp, and lower unit id.
			float x_rate = Info.GetTowerHPRate( x.m_nUnitUID );
			float y_rate = Info.GetTowerHPRate( y.m_nUnitUID );

			if( x_rate < y_rate )
				return -1;
			if( x_rate > y_rate )
				return 1;
			
			
			if( x.m_byUpgStep > y.m_byUpgStep )
				return -1;
			if( x.m_byUpgStep < y.m_byUpgStep )
				return 1;
			
			if( x.m_nUnitExp > y.m_nUnitExp )
				return -1;
			if( x.m_nUnitExp < y.m_nUnitExp )
				return 1;
						
			if( x.m_sUnitID < y.m_sUnitID )
				return -1;
			if( x.m_sUnitID > y.m_sUnitID )
				return 1;
			
			return 0;
		});
	}

	public void ChangeLeader(short sUnitID)
	{
		// -1 comes from an empty padding slot.
		if (sUnitID == -1) {
			return;
		}
		JNetClient.Obj.LeaderUnitChange_REQ (sUnitID);
	}

	public void UseJokerPiece(short sUnitID, bool lower=false)
	{
		if( sUnitID == -1 )
			return;
 
		var unit_uid = Info.GetUnitUID( sUnitID );
		// A negative UID means the unit is not owned.
		if( unit_uid < 0 )
			return;
		
		var page_msg_box = PageMgr.Add("PopupJokerUnitPiece").GetComponent<PageJokerUnitPiece>();
		
		if( page_msg_box == null)
			return;

		// The lower flag chooses which joker item type the popup consumes.
		EConsumeItemType itemType = lower ? EConsumeItemType.eUnitLowerJokerPiece : EConsumeItemType.eUnitJokerPiece;
		page_msg_box.SetUnitUID(unit_uid, itemType);
	}
	
	public void UseFreeTraining(short sUnitID)
	{
		if( sUnitID == -1 )
			return;

		var unit_uid = Info.GetUnitUID( sUnitID );
		if( unit_uid < 0 )
			return;

		var itemCnt = Info.GetConsumeItemCnt( EConsumeItemType.eFreeTraining );
		// With no free training item, it shows a message and closes this page.
		if (itemCnt <= 0)
		{
			PageMgr.AddSystemMessage ("UI2175", string.Empty, string.Empty, string.Empty);
			PageMgr.RemoveTop (this);
			return;
		}

		Info.curSelViewUnitUID = unit_uid;

		JUnitInfo unitInfo = Info.GetUnitInfo(unit_uid);
		if (unitInfo == null)
			return;
		
		// Training entry 1 supplies the required unit level. A unit below it gets a message with
		// that level, and this page stays open.
		JDictTrainingInfo trainInfo = Info.Training.GetTrainingInfo(1);
		
		if (trainInfo == null)
			return;
		
		if (trainInfo.m_byReqUnitLv > Info.Unit.GetUnitLv(unitInfo.m_nUnitExp))
		{
			PageMgr.AddSystemMessage ("UI0403", trainInfo.m_byReqUnitLv.ToString(), string.Empty, string.Empty);
			return;
		}

		var scr_training = (PageTraining)PageMgr.Add("PopupTraining");
		// The popup is told to run as free training.
		scr_training.FreeTranining = true;
		return;
	}

	public void ConvertConsumeTypeToEType(JDictConsumeItemInfo consumeItemInfo)
	{
		m_curConsumeItemInfo = consumeItemInfo;

		EType eType = EType.eNone;
		// An unmatched type leaves m_eType unchanged, although m_curConsumeItemInfo has already
		// been replaced.
		switch ((EConsumeItemType)consumeItemInfo.m_byType)
		{
		case EConsumeItemType.eUnitJokerPiece:		eType = EType.eUseJokerPiece;		break;
		case EConsumeItemType.eUnitLowerJokerPiece:	eType = EType.eUseLowerJokerPiece;	break;
		case EConsumeItemType.eFreeTraining:		eType = EType.eFreeTraining;		break;
		case EConsumeItemType.eSTRBook:				eType = EType.eSTRBook;				break;
		case EConsumeItemType.eDEXBook:				eType = EType.eDEXBook;				break;
		case EConsumeItemType.eWISBook:				eType = EType.eWISBook;				break;
		case EConsumeItemType.eEquipPromotion:		eType = EType.eEquipPromotionItem;	break;
		}

		if (eType == EType.eNone) {
			return;
		}

		m_eType = eType;
	}

	public void UseConsumeItem(short unitID)
	{
		if (unitID == -1) {
			return;
		}

		var unit_uid = Info.GetUnitUID (unitID);
		if (unit_uid < 0) {
			return;
		}

		// Stores the selected unit before the popup opens.
		Info.curSelViewUnitUID = unit_uid;

		var page_msg_box = (PageUseConsumeItem)PageMgr.Add ("PopupUseConsumeItem");
		page_msg_box.SetItem (unit_uid, m_curConsumeItemInfo.m_sConsumeItemID);
	}

	public void FinishAbilityBook(short unitID)
	{
		if (unitID == -1) {
			return;
		}

		var unit_uid = Info.GetUnitUID (unitID);
		if (unit_uid < 0) {
			return;
		}

		// Sends the ability-up request directly, without opening a popup.
		FenviDex.JNetClient.Obj.ConsumeItemAbilityUp_REQ (unit_uid, m_curConsumeItemInfo.m_sConsumeItemID);
	}
}
