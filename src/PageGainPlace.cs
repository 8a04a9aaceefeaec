/*
 * Shows where a chosen reward (item, item piece, consumable, unit, unit piece or spirit stone) can
 * be obtained, how many the player holds, and, for items, which units can equip it. SetGainInfo
 * stores the ID and type and calls RefreshGainInfo. RefreshGainInfo gets dungeon sources keyed by
 * short and shop sources keyed by byte from Info.GetGainList and fills the item slot. It then lays
 * out, top to bottom inside trGainScrollRect, the source rows, the unit header trUnitDeco and a
 * five-per-row grid of unit slots, and finally sizes the content to the lowest y reached. Source
 * rows are pooled and reused across refreshes, while unit slots are destroyed and recreated each
 * time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JDefine;
using FenviDex;
using JDict;
using JClass;
using UtilSys;

public class PageGainPlace : PageTiny
{
	#region ■변수

	public static PageGainPlace obj;

	[SerializeField]
	public RectTransform trGainScrollRect;

	[SerializeField]
	public RectTransform trGainDeco;
	[SerializeField]
	public RectTransform trUnitDeco;

	/// <summary>
	/// Taken in Awake from the Desc child of trGainDeco; shown only when GetGainList reports no
	/// source.
	/// </summary>
	Text textNoGain;

	DynamicSlot slotItem;
	Text textItemName;
	Text textItemAmount;

    ERandomBoxRewardType eType;
	/// <summary>
	/// Cleared on each refresh and refilled by Info.GetGainList through ref.
	/// </summary>
	Dictionary<short, JDictDungeonInfo> m_dictGain = new Dictionary<short, JDictDungeonInfo>();
	/// <summary>
	/// Pool of source rows. It grows when a refresh needs more rows than any earlier one, and
	/// surplus rows are hidden rather than destroyed.
	/// </summary>
	List<GainElt> listGain = new List<GainElt>();
	List<GameObject> listUnitSlot = new List<GameObject>();

	/// <summary>
	/// Stays -1 until SetGainInfo assigns it.
	/// </summary>
	short sGainID = -1;

	#endregion

	#region ■기능

    // 활성화 (코루틴 역시 활성화때만 돌아간다.)
    void OnEnable()
    {
        obj = this;
    }

	// 삭제
	protected override void OnDestroy()
	{
		base.OnDestroy();

        if (obj == this)
        {
            obj = null;
        }
	}

	// 보드 오픈
	protected override void Awake () 
	{
		base.Awake();

        // 보드 가져오기
        Smart.BeginSearch(this);
        Smart.IN("Board");

        slotItem = Smart.CHILD<DynamicSlot>("ItemInfo/Slot");
        textItemName = Smart.CHILD<Text>("ItemInfo/Name");
        textItemAmount = Smart.CHILD<Text>("ItemInfo/Desc");

        textNoGain = ((Text)trGainDeco.FindChild("Desc").GetComponent<Text>());
    }

    public void SetGainInfo(short id, byte type)
    {
        sGainID = id;
        // The byte is cast directly to ERandomBoxRewardType; a value matching none of the handled
        // cases closes the page in RefreshGainInfo's default branch.
        eType = (ERandomBoxRewardType)type;

        RefreshGainInfo();
    }

    // 획득처 정보 갱신
    public void RefreshGainInfo()
    {
        bool isEquipable = false;
        bool isGainable = false;
        Dictionary<byte, JDictShopInfo> dictShopGain = new Dictionary<byte, JDictShopInfo>();

        m_dictGain.Clear();
        dictShopGain.Clear();
        // The return value only toggles textNoGain; the number of rows comes from the counts of
        // the two dictionaries.
        isGainable = Info.GetGainList((byte)eType, sGainID, ref m_dictGain, ref dictShopGain);

        int amount = 0;
        // pieceCnt stays 1 except for items, where it is the number of pieces needed to compose
        // one item.
        int pieceCnt = 1;

        // 획득아이템 슬롯
        slotItem.SetBtnEnable(false);

        switch (eType)
        {
            // Item and item piece share this case. The dictionary's piece count, not eType,
            // decides which amount is read: m_nCompReqPieceCnt 30 reads the eItemPiece amount and
            // shows the slot as a piece, while 1 reads the whole-item amount.
            case ERandomBoxRewardType.eItem:
            case ERandomBoxRewardType.eItemPiece:
                JDictItemInfo itemInfo = Info.Item.GetItem(sGainID);
                if (itemInfo == null)
                {
                    Debug.LogError("Wrong Item ID!!!");
                    PageMgr.RemoveTop();
                    return;
                }
                else
                {
                    isEquipable = true;
                    pieceCnt = itemInfo.m_nCompReqPieceCnt;
                    amount = Info.jAccountInfo.GetCurAmount((pieceCnt > 1) ? EMoneyType.eItemPiece : EMoneyType.eItem, sGainID);
                    slotItem.showPiece = (pieceCnt > 1) ? true : false;
                    slotItem.SetItemID(itemInfo.m_sItemID);
                    slotItem.AddNeedItemAlarmIcon(itemInfo.m_sItemID, 34.0f);
                }
                break;
            case ERandomBoxRewardType.eConsumeItem:
                JDictConsumeItemInfo consumeInfo = Info.ConsumeItem.GetConsumeItem(sGainID);
                if (consumeInfo == null)
                {
                    Debug.LogError("Wrong Consume Item ID!!!");
                    PageMgr.RemoveTop();
                    return;
                }
                else
                {
                    // The reward type is cast to EMoneyType by its numeric value to look up the
                    // held amount.
                    amount = Info.jAccountInfo.GetCurAmount((EMoneyType)eType, sGainID);
                    slotItem.SetConsumeItemID(consumeInfo.m_sConsumeItemID);
                }
                break;

            case ERandomBoxRewardType.eUnit:
            case ERandomBoxRewardType.eUnitPiece:
                DictUnitInfo unitInfo = Info.Unit.GetUnit(sGainID);
                if (unitInfo == null)
                {
                    Debug.LogError("Wrong Unit ID!!!");
                    PageMgr.RemoveTop();
                    return;
                }
                else
                {
                    // Unit and unit piece both show the held unit-piece amount, and the slot is
                    // always shown as a piece.
                    amount = Info.jAccountInfo.GetCurAmount(EMoneyType.eUnitPiece, sGainID);

                    slotItem.showPiece = true;
                    slotItem.SetUnitID((short)unitInfo.m_sUnitID);
                }
                break;
            case ERandomBoxRewardType.eSpiritStone:
                DictSpiritInfo spirit = Info.Spirit.GetSpirit(sGainID);
                if (spirit == null)
                {
                    Debug.LogError("Wrong Unit ID!!!");
                    PageMgr.RemoveTop();
                    return;
                }
                else
                {
                    // 현재 보유량 
                    amount = Info.jAccountInfo.GetCurAmount((EMoneyType)eType, sGainID);

                    // 스톤 슬롯 설정
                    slotItem.SetSpiritStoneID((short)spirit.m_sSpiritID);
                }
                break;

            default:
                PageMgr.RemoveTop();
                return;
        }

        textItemName.text = slotItem.GetItemName();
        textItemAmount.text = STR.Get("UI0035", amount.ToString());

        // 공물 기여시
        if (PageGuildTribute.obj != null && PageInven.obj == null)
        {
            // 최대 지급가능 개수 출력
            // 조각 아이템일 시
            if (eType == ERandomBoxRewardType.eItem && pieceCnt > 1)
            {
                // For a piece-based item, the cap is the number of whole items still needed times
                // the piece count. For example, need 3, own 1, 30 pieces each gives (3-1)*30 = 60.
                int max = (Info.curSelTributeItem.m_nNeedItemCnt - Info.jAccountInfo.GetCurAmount(EMoneyType.eItem, sGainID)) * pieceCnt;
                textItemAmount.text += " <color='#ffaa00'>(" + STR.Get("UI2042", max.ToString()) + ")</color>";
            }
            else
            {
                // Otherwise the full needed count is shown, without subtracting what the player
                // holds.
                textItemAmount.text += " <color='#ffaa00'>(" + STR.Get("UI2042", Info.curSelTributeItem.m_nNeedItemCnt.ToString()) + ")</color>";
            }
        }

        TooltipCreator.Add(slotItem, false);

        // 획득처 컨테이너
        JUtil.InitTransform(trGainDeco);
        trGainDeco.anchorMin = new Vector2(0.5f, 1.0f);
        trGainDeco.anchorMax = new Vector2(0.5f, 1.0f);
        trGainDeco.anchoredPosition = new Vector2(-12.0f, -16.0f);

        // 획득처 리스트
        GameObject elt;
        GainElt item;
        // Keys are copied to arrays so that rows are filled in order: all dungeon sources first,
        // then the shop sources.
        short[] sKeys = new short[m_dictGain.Count];
        m_dictGain.Keys.CopyTo(sKeys, 0);
        byte[] bKeys = new byte[dictShopGain.Count];
        dictShopGain.Keys.CopyTo(bKeys, 0);

        int keyIdx = 0;
        int shopKeyIdx = 0;

        int idx = 0;
        for (int i = 0; i < m_dictGain.Count + dictShopGain.Count; i++)
        {
            // Reuses the pooled row at this index when one exists; otherwise a new row is created.
            if (listGain.Count > idx)
            {
                elt = listGain[idx].gameObject;
            }
            else
            {
                elt = Instantiate(UIContainer.single.Get("GainElt")) as GameObject;
            }

            elt.name = "Elt" + idx.ToString();
            RectTransform tr = (RectTransform)elt.transform;
            tr.SetParent(trGainScrollRect);

            // Rows start 10 below the top with 4 spacing. Height 80 puts row 0 at -10-40 = -50 and
            // row 1 at -50-84 = -134.
            float fY = -10.0f - tr.rect.height * 0.5f - idx * (tr.rect.height + 4.0f);
            JUtil.InitTransform(tr);
            tr.anchorMin = new Vector2(0.5f, 1.0f);
            tr.anchorMax = new Vector2(0.5f, 1.0f);
            tr.anchoredPosition = new Vector2(-14, fY);

            item = elt.GetComponent<GainElt>();
            // keyIdx and shopKeyIdx advance separately, so the dungeon keys are used until they
            // run out, and then the shop keys are taken from index 0.
            if (keyIdx < sKeys.Length)
            {
                item.RefreshInfo(m_dictGain[sKeys[keyIdx++]], eType, sGainID);
            }
            else
            {
                item.RefreshInfo(dictShopGain[bKeys[shopKeyIdx++]]);
            }

            // A reused row is already in the pool, so only newly created rows are added.
            if (item != null && !listGain.Contains(item))
                listGain.Add(item);

            idx++;
        }

        // 획득처 리스트가 보이게끔..
        GainElt userGain;
        float userY = 0.0f;
        for (int i = 0; i < listGain.Count; i++)
        {
            userGain = listGain[i];
            // Rows beyond this refresh's count are hidden and do not affect userY.
            if (i >= m_dictGain.Count + dictShopGain.Count)
            {
                userGain.gameObject.SetActive(false);
                continue;
            }

            userGain.gameObject.SetActive(true);
            RectTransform tr = (RectTransform)userGain.transform;

            // userY ends at the last visible row's bottom minus 10; a row at -134 with height 80
            // gives -134-40-10 = -184. With no rows at all it stays 0.
            userY = tr.anchoredPosition.y - tr.rect.height * 0.5f - 10.0f;
        }

        // With no dungeon source the unit section starts no higher than -156, and lower when shop
        // rows need the room.
        if (m_dictGain.Count < 1)
            userY = Mathf.Min(userY, -156.0f);

        // 착용 가능 유닛
        List<short> listEquipableUnitID = new List<short>();
        // The list is filled for every reward type, but the section is shown only for items that
        // have at least one listed unit.
        Info.GetEquipableUnit(sGainID, ref listEquipableUnitID);
        trUnitDeco.gameObject.SetActive(isEquipable && listEquipableUnitID.Count > 0);
        // Unit slots from the previous refresh are destroyed whether or not a new section is
        // built.
        for (int i = 0; i < listUnitSlot.Count; i++)
        {
            if (listUnitSlot[i] != null)
                Destroy(listUnitSlot[i]);
        }
        listUnitSlot.Clear();

        if (isEquipable)
        {
            JUtil.InitTransform(trUnitDeco);
            trUnitDeco.anchorMin = new Vector2(0.5f, 1.0f);
            trUnitDeco.anchorMax = new Vector2(0.5f, 1.0f);
            // The header sits 35 below the content above it, and the grid starts 75 below that
            // content.
            trUnitDeco.anchoredPosition = new Vector2(-12, userY - 35.0f);
            userY -= 75.0f;

            float initY = userY;

            // 착용 가능 유닛
            for (int i = 0; i < listEquipableUnitID.Count; i++)
            {
                // Unit slots are created on every refresh; the previous ones are destroyed above.
                elt = Instantiate(UIContainer.single.Get("DynamicSlot")) as GameObject;
                listUnitSlot.Add(elt);
                elt.name = "Unit" + i.ToString();
                RectTransform tr = (RectTransform)elt.transform;
                tr.SetParent(trGainScrollRect);

                JUtil.InitTransform(tr);
                tr.anchorMin = new Vector2(0.5f, 1.0f);
                tr.anchorMax = new Vector2(0.5f, 1.0f);
                tr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 108.0f);      
                tr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 108.0f);

                // Five slots per row, 108 wide with 10 spacing, starting from x -302. Column 0
                // centers at -302+54 = -248, and column 4 at -248+4*118 = 224.
                float fX = -302 +	tr.rect.width * 0.5f + (i % 5) * (tr.rect.width + 10.0f);
                // Each further row drops by 118; slot 5 opens the second row at initY-54-118.
                float fY = initY - tr.rect.height * 0.5f - (i / 5)*	(tr.rect.height + 10.0f);
                tr.anchoredPosition = new Vector2(fX, fY);

                DynamicSlot unit = elt.GetComponent<DynamicSlot>();
                JUnitInfo info = Info.GetUnitInfoByID(listEquipableUnitID[i]);
                // When Info has no JUnitInfo for the ID, only the ID is set and UIEnabler receives
                // false. Otherwise the unit is shown with the upgrade step from that record.
                if (info == null)
                {
                    unit.SetUnitID(listEquipableUnitID[i]);
                }
                else
                {
                    unit.SetUnitID((short)info.m_sUnitID, 0, (byte)info.m_byUpgStep);
                }
                UIEnabler.Set(unit.gameObject, info != null);
                unit.SetBtnEnable(false);
                // userY follows the last slot's bottom minus 30, which sets the final content
                // height.
                userY = tr.anchoredPosition.y - tr.rect.height * 0.5f - 30.0f;
            }
        }

        textNoGain.gameObject.SetActive(!isGainable);

        // Content height is the distance from the top down to the lowest y reached; for example,
        // -184 gives 184.
        trGainScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -userY);
    }

	#endregion
}
