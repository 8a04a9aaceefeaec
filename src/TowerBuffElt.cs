/*
 * Draws one tower shop buff from its shop entry and its table entry, and handles its buy button.
 * The price is taken from the table for the entry's floor and is compared with today's tower
 * money. SoldOut sets the entry's bought flag and redraws the row.
 */
using UnityEngine;
using UnityEngine.UI;
using JClass;
using JDict;

/// <summary>
/// One buff offered in the tower shop (PageTowerShop, "TowerBuffElt" view): icon, name and price
/// in tower money. The buy button asks first ("finish_buy_tower_buff,id"); a bought buff shows
/// sold out.
/// </summary>
public class TowerBuffElt : MonoBehaviour
{
	Image imgIcon;
	Text textName;
	Text textPrice;
	Button btnBuy;
	GameObject objSoldOut;

	JTowerShopBuffInfo info;
	JDictTowerBuffInfo dict;

	/// <summary>
	/// Gives -1 before SetInfo.
	/// </summary>
	public short buffID { get { return info != null ? info.m_sBuffID : (short)-1; } }
	public bool isHeal { get { return dict != null && dict.m_bIsHealBuff; } }

	void Awake()
	{
		Smart.BeginSearch(this);
		imgIcon = Smart.CHILD<Image>("Icon");
		textName = Smart.CHILD<Text>("Name");
		textPrice = Smart.CHILD<Text>("Price");
		btnBuy = Smart.CHILD<Button>("BtnBuy");
		objSoldOut = Smart.CHILD<Transform>("SoldOut").gameObject;
		btnBuy.onClick.AddListener(OnBuy);
	}

	public void SetInfo(JTowerShopBuffInfo infoTo)
	{
		info = infoTo;
		// infoTo must not be null; with no table entry, the icon and name stay as they were and
		// the price is 0.
		dict = Info.Tower.GetBuffInfo(info.m_sBuffID);
		if (dict != null)
		{
			imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite(dict.m_strShopIcon);
			textName.text = dict.m_strName;
		}
		RefreshUI();
	}

	int _price()
	{
		return dict != null ? dict.GetPrice(info.m_byFloor) : 0;
	}

	public void RefreshUI()
	{
		if (info == null)
			return;
		int price = _price();
		textPrice.text = price.ToString();
		// With money 50 and price 60 the price turns red; at 60 or more it is white.
		textPrice.color = PageTower.infoToday.m_sTodayMoney >= price ? Color.white : Color.red;
		objSoldOut.SetActive(info.m_bIsBuy);
		btnBuy.gameObject.SetActive(!info.m_bIsBuy);
	}

	public void SoldOut()
	{
		if (info != null)
			info.m_bIsBuy = true;
		RefreshUI();
	}

	void OnBuy()
	{
		if (info == null || info.m_bIsBuy)
			return;
		if (PageTower.infoToday.m_sTodayMoney < _price())
		{
			PageMgr.AddSystemMessage("UI2133");
			return;
		}

		PageMsgBox msg_box = PageMgr.AddMsgBox();
		msg_box.SetTitle("UI0000");
		msg_box.SetText(dict != null ? dict.m_strName : string.Empty);
		msg_box.SetBtnYes("UI0003", "finish_buy_tower_buff," + info.m_sBuffID);
		msg_box.SetBtnNo("UI1074");
	}
}
