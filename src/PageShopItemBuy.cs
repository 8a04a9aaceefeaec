using UnityEngine;
using UnityEngine.UI;
using FenviDex;
using JClass;

/// <summary>
/// Shop purchase confirmation ("PopupShopItemBuy") for one shop slot: the product, its name
/// and price. "buy" closes the popup and sends ShopBuy_REQ(shop type, slot index); the reply
/// marks the slot sold in PageShop.
/// </summary>
public class PageShopItemBuy : PageTiny
{
	public static PageShopItemBuy obj;

	DynamicSlot m_slot;
	Text m_txtName;
	MoneyInfo m_moneyInfo;

	byte m_byIdx;
	JShopInfo m_shopInfo;

	protected override void Awake()
	{
		base.Awake();
		obj = this;

		Smart.BeginSearch(this);
		Smart.IN("Board");
		m_slot = Smart.CHILD<DynamicSlot>("DynamicSlot");
		m_txtName = Smart.CHILD<Text>("Name");
		m_moneyInfo = Smart.CHILD<MoneyInfo>("MoneyInfo");
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	public void Set(byte idx, JShopInfo info)
	{
		m_byIdx = idx;
		m_shopInfo = info;

		m_slot.Init();
		m_slot.SetShopInfo(info);
		m_slot.SetBtnEnable(false);
		m_txtName.text = m_slot.GetItemName();
		m_moneyInfo.Set((EMoneyType)info.m_byReqType, info.m_nReqValue);
	}

	public override void ExcuteCommand(string cmd)
	{
		if (cmd == "buy")
		{
			if (m_shopInfo == null)
				return;
			PageMgr.RemoveTop(this);
			JNetClient.Obj.ShopBuy_REQ(m_shopInfo.m_byShopType, m_byIdx);
			return;
		}
		base.ExcuteCommand(cmd);
	}
}
