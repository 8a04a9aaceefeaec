/*
 * Drives one costume cell in the costume shop: icon, name, price, discount, ownership state and a
 * countdown for limited-time sales. Awake looks up all child widgets by path and hides the
 * optional panels. One of the Set...Info methods then fills the cell, and RefreshInfo recomputes
 * ownership and which of the buy, equip, unequip and upgrade buttons show. Update rechecks the
 * sale countdown every frame. The buy, upgrade, preview and equip handlers open confirmation boxes
 * or send requests through the shop page and network client, keyed by the stored costume ID.
 */
using UnityEngine;
using UnityEngine.UI;
using JClass;
using JDict;

public class CostumeProductElt : MonoBehaviour
{
	/// <summary>
	/// Evolution steps a unit needs before its default costumes can be bought in OnBuy. SetIcon
	/// uses its own steps for the lock marker.
	/// </summary>
	const byte DEFAULT1_UPGSTEP = 3;
	const byte DEFAULT2_UPGSTEP = 5;
	Image m_imgIcon;
	Image m_defaultIcon;
	GameObject m_objLock;
	Text m_txtName;
	TextFit m_txtPrice;
	Image m_imgPriceIcon;
	Text m_txtHave;

	short m_sCostumeID;
	/// <summary>
	/// Discounted price from the sell info, compared against the player's money in OnBuy.
	/// </summary>
	int m_nSellPrice;

	Transform m_trLimitSell;
	Text m_txtRemainSell;
	Image m_imgLimitSell;
	Button m_buttonBuy;
	Button m_buttonEquip;
	Button m_buttonUnequip;
	Button m_buttonUpgrade;
	Transform m_trNotSell;
	Transform m_trDiscount;
	Image m_imgDiscountIcon;
	Text m_txtDiscountPrice;
	Text m_txtDiscountRate;
	GameObject m_objAlarmLimitSell;

	[HideInInspector]
	public GameObject selectUI;

	/// <summary>
	/// When set, the next OnPreview sends no read request and then clears this flag.
	/// </summary>
	public bool is_only_preview = false;

	bool m_isAlwaysSell;
	/// <summary>
	/// Sale end as a realtimeSinceStartup value that RefreshRemainTime counts down to.
	/// </summary>
	float m_fRemainTimeTo;
	/// <summary>
	/// True when the limited sale counts as seen. It hides the alarm marker and stops OnPreview
	/// from reporting a read.
	/// </summary>
	bool bLimitSellRead;
	bool m_isHave;

	void Awake ()
	{
		m_imgIcon = Any.CHILD<Image> (transform, "Icon");
		m_defaultIcon = Any.CHILD<Image> (transform, "DefaultIcon");
		m_objLock = Any.CHILD (transform, "DefaultLock").gameObject;
		m_txtName = Any.CHILD<Text> (transform, "Name");
		m_txtPrice = Any.CHILD<TextFit> (transform, "Price");
		m_imgPriceIcon = Any.CHILD<Image> (m_txtPrice.transform, "Icon");
		m_txtHave = Any.CHILD<Text> (transform, "Have");

		m_trLimitSell = Any.CHILD (transform, "LimitSell");
		m_imgLimitSell = Any.CHILD<Image> (m_trLimitSell, "Remain");
		m_txtRemainSell = Any.CHILD<Text> (m_trLimitSell, "Remain/Text");

		m_buttonBuy = Any.CHILD<Button> (transform, "ButtonBuy");
		m_buttonEquip = Any.CHILD<Button> (transform, "ButtonEquip");
		m_buttonUnequip = Any.CHILD<Button> (transform, "ButtonUnequip");
		m_buttonUpgrade = Any.CHILD<Button> (transform, "ButtonUpgrade");

		m_trNotSell = Any.CHILD (transform, "NotSell");

		m_trDiscount = Any.CHILD (transform, "Discount");
		m_imgDiscountIcon = Any.CHILD<Image> (m_trDiscount, "Icon");
		m_txtDiscountPrice = Any.CHILD<Text> (m_trDiscount, "Price");
		m_txtDiscountRate = Any.CHILD<Text> (m_trDiscount, "Text");

		selectUI = Any.CHILD (transform, "OnPreview").gameObject;
		m_objAlarmLimitSell = Any.CHILD (transform, "AlarmLimitSell").gameObject;

		// Optional panels start hidden. SetCostumeInfo and RefreshRemainTime switch them on as
		// needed.
		m_trLimitSell.gameObject.SetActive (false);
		m_trNotSell.gameObject.SetActive (false);
		m_trDiscount.gameObject.SetActive (false);
		m_objAlarmLimitSell.SetActive (false);
		selectUI.SetActive (false);
	}

	void SetIcon (JDictCostumeInfo info)
	{
		DictUnitInfo unit = Info.Unit.GetUnit (info.m_sUnitID);
		if (unit == null)
			return;

		// Default costumes show a shared frame icon plus the unit's icon with a "_c" suffix. They
		// are locked while the unit is missing or below step 1 (eDefault1) or step 3 (eDefault2).
		// Other costumes use the original costume's image.
		bool bDefault = info.IsDefaultCostume ();
		m_defaultIcon.gameObject.SetActive (bDefault);
		if (bDefault) {
			string icon = string.Empty;
			byte upgStep = 0;
			switch (info.m_eSellType) {
			case JDictCostumeInfo.ESellType.eDefault1:
				icon = "DefaultCostume1";
				upgStep = 1;
				break;
			case JDictCostumeInfo.ESellType.eDefault2:
				icon = "DefaultCostume2";
				upgStep = 3;
				break;
			}

			m_imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite (icon);
			m_defaultIcon.sprite = ContainerSys.TexContainer.single.GetSprite (unit.m_strIcon + "_c");
			JUnitInfo unitInfo = Info.GetUnitInfoByID ((short)unit.m_sUnitID);
			bool isLock = (unitInfo == null || unitInfo.m_byUpgStep < upgStep);
			m_objLock.SetActive (isLock);
		} else {
			JDictCostumeInfo costume = Info.Costume.GetOriginalCostume ((short)info.m_sCostumeID);
			m_imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite (costume.m_strImage);
			if (m_imgIcon.sprite == null) {
				// 오리지널 코스튬인 경우 없으면 유닛 아이콘으로 대체
				m_imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite (unit.m_strIcon);
			}
			m_objLock.SetActive (false);
		}
	}

	public void SetCostumeInfo (JCostumeSellInfo infoSell)
	{
		JDictCostumeInfo infoCostume = Info.Costume.GetCostumeInfo (infoSell.m_sCostumeID);
		if (infoCostume == null)
			return;

		m_sCostumeID = infoSell.m_sCostumeID;
		m_nSellPrice = infoSell.GetDiscountPrice ();

		bLimitSellRead = true;
		// Without the shop page the limited sale counts as read, so no alarm shows.
		if (PageShopCostume.obj)
			bLimitSellRead = PageShopCostume.obj.IsLimitSellReadByCostumeID (m_sCostumeID);

		SetIcon (infoCostume);
		m_txtName.text = infoCostume.m_strName;
		// The main price shows the catalogue price, while m_nSellPrice keeps the discounted one.
		m_txtPrice.SetText (infoCostume.m_nSellPrice.ToString ());
		m_txtPrice.SetColor (infoCostume.m_eMoneyType == EMoneyType.eCubic ? new Color (0.91f, 0.28f, 0.97f) : new Color (1.0f, 0.85f, 0.0f));
		m_imgPriceIcon.sprite = ContainerSys.TexContainer.single.GetSprite (MoneyInfo.GetIconName (infoCostume.m_eMoneyType, -1));
		// Here m_isHave still holds the previous RefreshInfo result. The RefreshInfo call below
		// hides the limited-sale panel once the costume is owned.
		m_trLimitSell.gameObject.SetActive (!infoSell.m_bIsAlwaysSell && !m_isHave);
		m_objAlarmLimitSell.SetActive (!infoSell.m_bIsAlwaysSell && !m_isHave && !bLimitSellRead);
		m_isAlwaysSell = infoSell.m_bIsAlwaysSell;
		m_fRemainTimeTo = infoSell.timeExpireOnClient;

		// A rate below 1 means a discount. The label is the part taken off, so 0.7 gives "30".
		m_trDiscount.gameObject.SetActive (infoSell.m_fDiscountRate < 1.0f);
		if (infoSell.m_fDiscountRate < 1.0f) {
			m_imgDiscountIcon.sprite = m_imgPriceIcon.sprite;
			m_txtDiscountPrice.text = infoSell.GetDiscountPrice ().ToString ();
			m_txtDiscountRate.text = STR.Get ("UI1318", ((1.0f - infoSell.m_fDiscountRate) * 100.0f).ToString ("##0"));
		}

		// RefreshInfo runs first because it sets m_isHave, which RefreshRemainTime checks to skip
		// owned costumes.
		RefreshInfo ();
		RefreshRemainTime ();
	}

	public void SetDefaultCostumeInfo (JDictCostumeInfo info)
	{
		// Wraps a catalogue entry as a sell entry marked always on sale, so the limited-sale panel
		// and countdown stay off.
		JCostumeSellInfo sellInfo = new JCostumeSellInfo ();
		sellInfo.m_sCostumeID = (short)info.m_sCostumeID;
		sellInfo.m_bIsAlwaysSell = true;
		sellInfo.m_bySellMoneyType = info.m_bySellMoneyType;
		sellInfo.m_nSellPrice = info.m_nSellPrice;
		SetCostumeInfo (sellInfo);
	}

	public void SetEndCostumeInfo (JDictCostumeInfo info)
	{
		// Same as SetDefaultCostumeInfo but not always on sale, so the limited-sale panel and
		// countdown paths are used.
		JCostumeSellInfo sellInfo = new JCostumeSellInfo ();
		sellInfo.m_sCostumeID = (short)info.m_sCostumeID;
		sellInfo.m_bIsAlwaysSell = false;
		sellInfo.m_bySellMoneyType = info.m_bySellMoneyType;
		sellInfo.m_nSellPrice = info.m_nSellPrice;
		SetCostumeInfo (sellInfo);
	}

	public void SetHaveCostumeInfo (JDictCostumeInfo info)
	{

		// Owned-costume view: it fills only the name and icon, hides the price and leaves the sale
		// fields as they were.
		DictUnitInfo unit = Info.Unit.GetUnit (info.m_sUnitID);
		if (unit == null)
			return;

		m_txtName.text = info.m_strName;
		m_sCostumeID = (short)info.m_sCostumeID;
		SetIcon (info);
		m_txtPrice.gameObject.SetActive (false);
		RefreshInfo ();
	}

	public void RefreshInfo ()
	{
		m_isHave = Info.CheckHaveCostume (m_sCostumeID);

		short unitID = Info.Costume.GetCostumeUnitID (m_sCostumeID);
		bool bUse = Info.IsCostumeUse (unitID, m_sCostumeID);

		// Buying during a limited sale retires its panel and clears the alarm.
		if (m_trLimitSell.gameObject.activeSelf && m_isHave) {
			m_trLimitSell.gameObject.SetActive (false);
			isAlarmLimitSell = false;
		}

		m_txtPrice.gameObject.SetActive (!m_isHave);
		m_txtHave.gameObject.SetActive (m_isHave);

		if (m_isHave) {
			// Owned costumes show an in-use or owned label, and equip and unequip swap depending
			// on whether it is worn.
			m_txtHave.text = STR.Get (bUse ? "UI1265" : "UI1259");
			m_buttonBuy.gameObject.SetActive (false);
			m_buttonEquip.gameObject.SetActive (!bUse);
			m_buttonUnequip.gameObject.SetActive (bUse);
			if (m_trDiscount.gameObject.activeSelf)
				m_trDiscount.gameObject.SetActive (false);

			JDictCostumeInfo costume = Info.Costume.GetCostumeInfo (m_sCostumeID);
			// Upgrade appears only when the entry names an upgrade target. A value of -1 means
			// there is none.
			m_buttonUpgrade.gameObject.SetActive (costume.m_sUpgCostumeID != (-1));
		} else {
			m_buttonBuy.gameObject.SetActive (true);
			m_buttonEquip.gameObject.SetActive (false);
			m_buttonUnequip.gameObject.SetActive (false);
			m_buttonUpgrade.gameObject.SetActive (false);
		}
	}

	public void OnUpgrade ()
	{
		JDictCostumeInfo CurCostume = Info.Costume.GetCostumeInfo (m_sCostumeID);
		if (CurCostume == null)
			return;

		JDictCostumeInfo UpgCostume = Info.Costume.GetCostumeInfo (CurCostume.m_sUpgCostumeID);
		if (UpgCostume == null)
			return;
		
		// The upgrade costs the price difference. For example, 500 for the next costume and 300
		// for this one gives 200, which is also passed in the yes command.
		int diffCost = UpgCostume.m_nSellPrice - CurCostume.m_nSellPrice;
		
		PageMsgBox msgBox = PageMgr.AddMsgBox ();
		msgBox.SetTitle ("UI0000");
		msgBox.SetText (STR.Get ("UI1811"	// 해금 비용 : {0}\n\n{1} 코스튬을 착용하시겠습니까?\n {2} → {3}
			, diffCost.ToString ()
			, CurCostume.m_strName
			, Info.GetMagicEffectStr ((short)CurCostume.m_sEffectID, 1f, false)
			, Info.GetMagicEffectStr ((short)UpgCostume.m_sEffectID, 1f, false)
		));
		// The yes command packs the action, costume ID and cost as comma-separated text for the
		// message box handler.
		msgBox.SetBtnYes (STR.Get ("UI0003"), "finish_upgrade_costume," + m_sCostumeID.ToString () + "," + diffCost.ToString ());
		msgBox.SetBtnNo (STR.Get ("UI0118"), null);
	}

	public void OnBuy ()
	{
		JDictCostumeInfo item = Info.Costume.GetCostumeInfo (m_sCostumeID);
		if (item == null)
			return;
		
		// Checks run in order: already owned, enough of the costume's currency against the
		// discounted price, then for default costumes the unit's evolution step (3 or 5). Each
		// failure shows a message and stops.
		if (Info.CheckHaveCostume (m_sCostumeID)) {
			PageMgr.AddSystemMessage ("UI1267", string.Empty, string.Empty, string.Empty);
			return;
		}
		
		if (Info.jAccountInfo.GetMoneyVal (item.m_eMoneyType) < m_nSellPrice) {
			if (item.m_eMoneyType == EMoneyType.eCubic)
				PageMgr.AddNotEnoughCubic ();
			else
				PageMgr.AddSystemMessage (STR.Get ("eFRET_MONEY_NOT_ENOUGH"), string.Empty, string.Empty, string.Empty);
			return;
		}

		if (item.IsDefaultCostume ()) {
			byte upgstep = item.m_eSellType == JDictCostumeInfo.ESellType.eDefault1 ? DEFAULT1_UPGSTEP : DEFAULT2_UPGSTEP;
			JUnitInfo unitInfo = Info.GetUnitInfoByID (item.m_sUnitID);
			if (unitInfo == null || unitInfo.m_byUpgStep < upgstep) {
				PageMgr.AddSystemMessage (STR.Get ("UI1716", Info.GetGradeColor (Info.Item.GetEquipEvoInfo (upgstep), string.Empty, true)), string.Empty, string.Empty, string.Empty); // {0}의 진화가 필요합니다.
				return;
			}
		}

		// The quoted price follows the discount panel when it is visible.
		string sPrice = m_txtPrice.GetText ();
		if (m_trDiscount.gameObject.activeSelf)
			sPrice = m_txtDiscountPrice.text.ToString ();

		string cmdFormat = item.m_eMoneyType == EMoneyType.eCubic ? "UI1285" : "UI1718"; // {0} 큐빅을 소모하여 '{1}'을 구매하시겠습니까?, {0} 골드를 소모하여 '{1}'을 구매하시겠습니까?
		PageMsgBox msgBox = PageMgr.AddMsgBox ();
		msgBox.SetTitle ("UI0000");
		msgBox.SetText (STR.Get (cmdFormat, sPrice, m_txtName.text));
		msgBox.SetBtnYes ("UI0004", "finish_buy_costume," + m_sCostumeID.ToString ());
		msgBox.SetBtnNo ("UI0005", null);
	}

	public void OnPreview ()
	{
		// 코스튬에 해당하는 유닛ID를 가져온다
		short unitID = Info.Costume.GetCostumeUnitID (m_sCostumeID);

		if (PageShopCostume.obj)
			PageShopCostume.obj.CostumePreview (unitID, m_sCostumeID);

		if (PageShopCostume.obj)
			PageShopCostume.obj.curPreview = this;

		// Only an unread limited sale reports a read, and never on a preview-only call. The flag
		// is then reset so the next preview behaves normally.
		if (!bLimitSellRead && !is_only_preview)
			FenviDex.JNetClient.Obj.AlramCostumeRead_REQ (m_sCostumeID);

		if (is_only_preview)
			is_only_preview = false;
	}

	public void OnUse (bool use)
	{
		// 코스튬에 해당하는 유닛ID를 가져온다
		short unitID = Info.Costume.GetCostumeUnitID (m_sCostumeID);

		// 코스튬 ID
		short costumeID = use ? m_sCostumeID : (short)-1;

		// A negative UID means the player has no such unit. Only an equip attempt explains why.
		long unit_uid = Info.GetUnitUID (unitID);
		if (unit_uid < 0) {
			if (use)
				PageMgr.AddSystemMessage ("UI1268", string.Empty, string.Empty, string.Empty);
			return;
		}

		// 코스튬 착용 REQ
		FenviDex.JNetClient.Obj.CostumeChange_REQ (unit_uid, costumeID);
	}

	public void Update ()
	{
		RefreshRemainTime ();
	}

	void RefreshRemainTime ()
	{
		// Nothing counts down for owned or always-sold costumes. Once the not-for-sale panel is
		// up, the expiry below has already run, so it runs only once.
		if (m_isHave)
			return;

		if (m_isAlwaysSell)
			return;

		if (m_trNotSell.gameObject.activeSelf)
			return;

		// Whole seconds left, clamped at 0.
		int remain = (int)Mathf.Max (0, (m_fRemainTimeTo - Time.realtimeSinceStartup));

		// On expiry the cell shows not-for-sale, clears its alarm and tells the shop page. It also
		// disables the buy button and its effect, blanks the timer and drops the preview
		// highlight.
		if (remain <= 0) {
			m_trNotSell.gameObject.SetActive (true);

			isAlarmLimitSell = false;
			PageShopCostume.obj.ReadLimitSellCostume (m_sCostumeID);

			m_buttonBuy.enabled = false;
			ButtonEffect btnEffect = m_buttonBuy.transform.GetComponent<ButtonEffect> ();
			btnEffect.enabled = false;

			m_txtRemainSell.text = string.Empty;
			m_imgLimitSell.enabled = false;

			selectUI.SetActive (false);
		} else {
			// Under 300 seconds (60*60/12), a fixed short-time label replaces the formatted time:
			// 299 shows the label, 300 shows the time plus a suffix. The text is assigned only
			// when it changes, since this runs every frame.
			string str_remain = (remain < (60 * 60 / 12)) ? STR.Get ("UI1280") : Info.TimeToString (remain, 1, false) + " " + STR.Get ("UI0176");
			if (m_txtRemainSell.text != str_remain)
				m_txtRemainSell.text = str_remain;
		}
	}

	/// <summary>
	/// Keeps bLimitSellRead the inverse of the alarm marker's visibility.
	/// </summary>
	public bool isAlarmLimitSell {
		get { return m_objAlarmLimitSell.activeSelf; }
		set {
			bLimitSellRead = !value;
			m_objAlarmLimitSell.SetActive (value);
		}
	}

	public short GetCostumeID ()
	{
		return m_sCostumeID;
	}
}
