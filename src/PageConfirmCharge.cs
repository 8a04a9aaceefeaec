/*
 * Confirmation popup for buying a charge product. SetInfo stores the product and fills the name,
 * icon, price and event text. OnCharge then either asks a guest account through a message box or
 * calls ChargeStart, which sends the purchase request for CHARGE products while a waiting popup is
 * shown. OnCharge does nothing until SetInfo has been given a product.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UtilSys;
using ContainerSys;
using FenviDex;
using JDict;
using JClass;

public class PageConfirmCharge : PageTiny 
{
    public static PageConfirmCharge obj;

    private Text textName;
    private Text textDesc;
    private Text textConfirmDesc;
    private Image imgIcon;
    private GameObject objFirstDesc;
    private GameObject objEventIcon;

    private JDictChargeInfo chargeInfo;

    void OnEnable()
    {
        PageConfirmCharge.obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (PageConfirmCharge.obj == this)
            PageConfirmCharge.obj = null;
    }

    protected override void Awake()
    {
        base.Awake();
        
        Smart.BeginSearch(this);
        Smart.IN("Board");

        this.textName = Smart.CHILD <Text>("Name/Text");
        this.imgIcon = Smart.CHILD<Image>("Icon");
        this.textConfirmDesc = Smart.CHILD <Text>("ConfirmDesc");
        this.objEventIcon = Smart.CHILD("EventIcon").gameObject;

        Smart.OUT();
    }

    public void SetInfo(JDictChargeInfo info)
    {
        // A null product leaves the popup and the stored product unchanged.
        if (info == null)
            return;

        this.chargeInfo = info;

        this.textName.text = STR.Get("UI2115", info.m_nPayCubic.ToString());

		string strCost = STR.Get("UI1052", Info.MoneyToString(info.m_fCash));

		// On the BAZAAR_CAFEBAZAAR market type, the price shows the m_fCash_USD amount instead of
		// the formatted m_fCash value.
		if(BundleHelper.GetMarketType() == MartketType.BAZAAR_CAFEBAZAAR)
			strCost = STR.Get("UI1177", info.m_fCash_USD.ToString());

		this.textConfirmDesc.text = STR.Get ("UI0870", strCost);
        
		this.imgIcon.sprite = TexContainer.single.GetSprite(info.m_strIcon);

        // The event icon shows when the account's m_listNonCharge holds this product ID and the
        // product is not a CHAT product; in that case the name gets an extra bracketed text built
        // from m_nPayCubic.
        this.objEventIcon.SetActive(Info.jAccountInfo.m_listNonCharge.Contains(info.m_strProductID) && info.m_byProductType != (byte)EChargeType.CHAT);
        if (this.objEventIcon.activeSelf)
            this.textName.text += " (" + STR.Get("UI1046", info.m_nPayCubic.ToString()) + ")";
    }

    public void OnCharge()
    {
        if (this.chargeInfo == null)
            return;

        // Guest accounts get a message box whose yes and no buttons issue the guest_confirm_charge
        // and guest_connect_other_account commands; the X button is given null.
        if (Info.eLoginType == ELoginType.eGuest)
        {
            PageMsgBox msgBox = PageMgr.AddMsgBox();
            msgBox.SetTitle("UI0000");
            msgBox.SetText("UI1237");
            msgBox.SetBtnYes("UI1238", "guest_confirm_charge");
            msgBox.SetBtnNo("UI0916", "guest_connect_other_account");
            msgBox.SetBtnX(null);
        }
        else
            this.ChargeStart();
    }

    public void ChargeStart()
    {
        // Only CHARGE products send a request; any other type returns without doing anything.
        if (this.chargeInfo.m_byProductType == (byte)EChargeType.CHARGE)
        {
            PageWaiting page = PageMgr.Add("PopupWaiting") as PageWaiting;
            // The waiting popup has no time limit, and its timeout command is "nothing".
            page.use_time_limit = false;
            page.timeout_cmd = "nothing";

            JNetClient.Obj.ChargeCubicStart_REQ(this.chargeInfo.m_strProductID);
        }
    }
}
