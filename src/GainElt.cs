using UnityEngine;
using UnityEngine.UI;
using JDict;

/// <summary>
/// One source row of the "where to get it" popup (PageGainPlace): a dungeon that drops the item,
/// with buttons to open the dungeon's info popup and to sweep it once, or a shop that sells it,
/// with a button to open that shop. sweepREQ is set while a sweep sent from here waits for its
/// reply (the sweep ACK clears it).
/// </summary>
public class GainElt : MonoBehaviour
{
	public static bool sweepREQ = false;

	[HideInInspector] public short m_sDunID = -1;
	[HideInInspector] public byte m_byShopID = byte.MaxValue;

	Text textName;
	Text textDesc;
	Button btnMove;
	Button btnSweep;

	JDictDungeonInfo dunInfo;
	JDictShopInfo shopInfo;

	void Awake()
	{
		Smart.BeginSearch(this);
		textName = Smart.CHILD<Text>("Name");
		textDesc = Smart.CHILD<Text>("Desc");
		btnMove = Smart.CHILD<Button>("BtnMove");
		btnSweep = Smart.CHILD<Button>("BtnSweep");
		btnMove.onClick.AddListener(OnMove);
		btnSweep.onClick.AddListener(OnSweep);
	}

	public void RefreshInfo(JDictDungeonInfo info, ERandomBoxRewardType eType, short sGainID)
	{
		dunInfo = info;
		shopInfo = null;
		m_sDunID = (short)info.m_sDunID;
		m_byShopID = byte.MaxValue;

		textName.text = info.m_strDunName;
		textDesc.text = info.m_strDunDesc;
		btnSweep.gameObject.SetActive(info.m_byDunType == (byte)EDunType.eDunNomal
			|| info.m_byDunType == (byte)EDunType.eDunElite
			|| info.m_byDunType == (byte)EDunType.eDunHell);
	}

	public void RefreshInfo(JDictShopInfo info)
	{
		shopInfo = info;
		dunInfo = null;
		m_sDunID = -1;
		m_byShopID = info.m_byShopType;

		textName.text = STR.Get("UI1073");
		textDesc.text = string.Empty;
		btnSweep.gameObject.SetActive(false);
	}

	void OnMove()
	{
		if (dunInfo != null)
		{
			Info.curSelectedDunID = (short)dunInfo.m_sDunID;
			Info.isFromGain = true;
			PageMgr.Add("PopupDunInfo");
		}
		else if (shopInfo != null)
		{
			PageMgr.obj.ExcuteCommand("+PopupShop,Type:" + shopInfo.m_byShopType);
		}
	}

	void OnSweep()
	{
		if (dunInfo == null)
			return;

		sweepREQ = true;
		JDunSweep.Sweep((EDunType)dunInfo.m_byDunType, (short)dunInfo.m_sDunID, 1, dunInfo.m_sGogi);
	}
}
