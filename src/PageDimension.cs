/*
 * Runs the gacha-pull page. It shows the premium reward unit and its pieces, refreshes the six
 * price buttons every frame, and sends a tapped pull through ticket, free-pull, balance and VIP
 * checks before it requests the pull from the server. Premium data sits in static fields written
 * by SetPremUnit, so it can arrive before the page exists; Start and RefreshPurchase read it back.
 * Update watches the premium-list timer and asks for a new list once it runs out, and bSend blocks
 * repeat requests until SetPremUnit clears it. Cash pulls go through PurchaseConfirm's message
 * box, whose yes button carries a finish_buy_confirm command with the pull index. ShowDiceReward
 * turns off every GraphicRaycaster for the dice animation, and RollbackGraphicRaycaster turns them
 * back on.
 */
using UnityEngine;
using System.Collections.Generic;

public class PageDimension : PageMgr {
//----public----
    public static PageDimension obj;
    // button
    public GachaPriceUI             uiGold;
    public GachaPriceUI             uiGold10;
    public GachaPriceUI             uiCubic;
    public GachaPriceUI             uiCubic10;
    public GachaPriceUI             uiPrimium;
    public GachaPriceUI             uiPrimium10;

    /// <summary>
    /// RefreshPurchase paints the first premiumChargeCnt icons white and the rest grey. It also
    /// reads element 0's parent, so a non-null array is expected to hold at least one entry.
    /// </summary>
    public UnityEngine.UI.Image[]   imgPremiumPullCnt;

    // premium             
    public GameObject               objShowMaxCharge;

    private DynamicSlot             slotPremUnit;
    /// <summary>
    /// Start fills at most these three piece slots, whatever the length of the server's piece list.
    /// </summary>
    private DynamicSlot[]           slotPremUnitPiece   = new DynamicSlot[3];

    public  enum    EDimensionType
    {
        Gold            =   0,
        Cash            =   1,
        PremiumCash     =   2,
    };

    /// <summary>
    /// True while a premium-list request is pending. Update sets it after sending, and SetPremUnit
    /// clears it once new data is stored.
    /// </summary>
    private bool                        bSend               = false;
    /// <summary>
    /// Set for the dice reward sequence. While it is true, ExcuteCommand drops the escape command
    /// unless a PageUnitDescription is open.
    /// </summary>
    public bool canNotEscape = false;

    // UIPage을 외부에서 사용할 경우 하는 썻을때 설정 해 줍니다. ex> PageRow.obj = this;
    private void    OnEnable        ()              { obj = this; }

    /// <summary>
    /// The static is cleared only if it still points here, so a newer instance's OnEnable
    /// registration is left alone.
    /// </summary>
    protected override void OnDestroy() { base.OnDestroy(); if( obj == this ) { obj = null; } }
//----Public----

    static float _originalTenCashDesc   = 0.0f;
    /// <summary>
    /// Static, so the width measured in Awake can be read without an instance; each Awake
    /// overwrites it.
    /// </summary>
    public static float originDescWidth { get { return _originalTenCashDesc; } }


    protected override void Awake()
    {
        base.Awake();
        // The CHILD lookups below use paths relative to this page, starting from this BeginSearch
        // call.
        Smart.BeginSearch(this);

        slotPremUnit    = Smart.CHILD<DynamicSlot>("PremiumCash/RewardUnit/Unit");
        for (int i = 0; i < slotPremUnitPiece.Length; ++i)
            slotPremUnitPiece[i]    = Smart.CHILD<DynamicSlot>("PremiumCash/RewardUnit/UnitPiece" + (i + 1));

        {   // 이것은 각 언어마다 변할 수 있는것이기 때문에 기본 크기를 따로 잡아둔다.
            var t = Smart.CHILD<UnityEngine.UI.Text>("PremiumCash/Purchase10/Desc");
            _originalTenCashDesc = t.rectTransform.rect.width;
        }

        // Kept as the anchor for the tooltip that RefreshPurchase adds.
        trPremiumCash10 = Smart.CHILD("PremiumCash/Purchase10");
    }
    Transform trPremiumCash10;

    protected override void Start ()
    {
        base.Start();

        ContainerSys.MusicContainer.single.Play("serene.majestic.beauty");


        // Reads the static premiumUnitID, which stays -1 until SetPremUnit has run.
        var jDictUnitInfo = Info.Unit.Get(premiumUnitID);
        {   // premium
            slotPremUnit.slotType           = DynamicSlot.ESlotType.PremiumDimension;
            slotPremUnit.SetUnitID          (premiumUnitID, 0, 0);
            // The star display uses the unit's creation grade from the unit table.
            slotPremUnit.SetGradeStar       (jDictUnitInfo.m_byCreateGrade, -1, 0);
            slotPremUnit.Optimize           ();

            for (int i = 0; i < premiumUnitPieceID.Count; ++i)
            {
                // Any IDs in the server list beyond the third slot are ignored.
                if(i >= slotPremUnitPiece.Length)
                    break;

                slotPremUnitPiece[i].slotType       = DynamicSlot.ESlotType.PremiumDimension;
                slotPremUnitPiece[i].SetUnitID      (premiumUnitPieceID[i], 0, 0);
                slotPremUnitPiece[i].Optimize       ();
            }

        }

        // Uses the charge count stored by SetPremUnit; it also recolors the icons and refreshes
        // the descriptions.
        RefreshPurchase(premiumChargeCnt);
    }

    //-----------------------------------------------
    // Prm Unit
    public static void SetPremUnit(short sUnitID, List<short> listUnitID, int nRemainTime, byte byPremiumChargeCnt)
    {
        // Writes statics only, so it works with or without a live page. The visible slots are not
        // rebuilt here; the live page only gets bSend reset, so Update polls again when the new
        // timer reaches zero.
        premiumUnitID       = sUnitID;
        premiumUnitPieceID  = listUnitID;

        premiumChargeCnt    = byPremiumChargeCnt;

        RemainTime.Set(RemainTime.EType.ePremDimPullList, nRemainTime);

        if (obj != null)
        {
            obj.bSend   = false;
        }
    }
    
    protected override void Update()
    {
        base.Update();

        // Prices refresh every frame so that free-pull countdowns and the free/paid state update
        // live.
        _RefreshPrice();

        // While the dice object is active, the raycasters are turned off again every frame, so any
        // that were turned on in the meantime stay off.
        if(objDice.activeSelf)
        {
            DisableRaycaster();
        }

        if (false == bSend)
        {
            // When the timer reaches 0, one request is sent and bSend becomes true; later frames
            // skip this until SetPremUnit resets it.
            if (0 >= RemainTime.Get(RemainTime.EType.ePremDimPullList))
            {
                FenviDex.JNetClient.Obj.PremDimPullList_REQ();
                bSend = true;
            }
        }

    }

    /// <summary>
    /// A cash single pull is free once its timer is done. A gold single pull also needs daily free
    /// pulls left: with 5 allowed and 5 used, 5 - 5 = 0, so it is not free even when the timer has
    /// finished.
    /// </summary>
    private bool CheckFree(bool cash)
    {
        if(cash)
        {
            return 0 >= RemainTime.Get(RemainTime.EType.eFreeGacha_Cash);
        }
        return 0 >= RemainTime.Get(RemainTime.EType.eFreeGacha_Gold) && Info.Statics.m_byDailyFreeGoldCnt - Info.jAccountInfo.m_byDailyFreeGoldPullCnt > 0;
    }

    /// <summary>
    /// Puts each raycaster back to the enabled state ShowDiceReward recorded, then clears the
    /// record and allows escape again. If continuous use is on auto, it reopens
    /// PopupContinuousUsing.
    /// </summary>
    public void RollbackGraphicRaycaster()
    {
        for (int i = 0; i < listRaycasterEnable.Count; ++i)
        {
            // A destroyed Unity object compares equal to null, so raycasters removed during the
            // show are skipped.
            if (listRaycasterEnable[i].Key != null)
                listRaycasterEnable[i].Key.enabled = listRaycasterEnable[i].Value;
        }

        listRaycasterEnable.Clear();
        canNotEscape = false;

        if(Info.continuousUseItem.m_bAuto)
        {
            PageMgr.Add("PopupContinuousUsing");
        }
    }

    private void DisableRaycaster()
    {
        for (int i = 0; i < listRaycasterEnable.Count; ++i)
        {
            if (listRaycasterEnable[i].Key != null)
                listRaycasterEnable[i].Key.enabled = false;
        }
    }

    /// <summary>
    /// Each entry pairs a raycaster with its enabled state from just before ShowDiceReward turned
    /// it off.
    /// </summary>
    private List<System.Collections.Generic.KeyValuePair<UnityEngine.UI.GraphicRaycaster, bool>> listRaycasterEnable = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<UnityEngine.UI.GraphicRaycaster, bool>>();

    /// <summary>
    /// Coroutine that blocks UI input, gathers reward icons, plays the dice and waits for it, then
    /// opens the reward popup. Input stays blocked until RollbackGraphicRaycaster is called.
    /// </summary>
    public System.Collections.IEnumerator ShowDiceReward(JClass.JDropInfo jResultDrop)
    {
        canNotEscape = true;

        listRaycasterEnable.Clear();

        List<UnityEngine.UI.GraphicRaycaster> listRaycaster = new List<UnityEngine.UI.GraphicRaycaster>();
        // FindObjectsOfType returns only active objects, so the snapshot covers the raycasters
        // active in the scene at this moment.
        listRaycaster.AddRange(UnityEngine.GameObject.FindObjectsOfType<UnityEngine.UI.GraphicRaycaster>());

        for(int i = 0; i < listRaycaster.Count; ++i)
        {
            listRaycasterEnable.Add(new System.Collections.Generic.KeyValuePair<UnityEngine.UI.GraphicRaycaster, bool>(listRaycaster[i], listRaycaster[i].enabled));
            listRaycaster[i].enabled = false;
        }

        // Icons are collected in this order: consumables, item pieces, items, unit pieces, units.
        // Entries without table data are skipped, and names are lowercased.
        DiceShow.texReward.Clear();
        foreach (var jDropInfo in jResultDrop.m_listConsumeItemInfo)
        {
            var conItemInfo = Info.ConsumeItem.GetConsumeItem(jDropInfo.m_sConsumeItemID);
            if (conItemInfo != null)
            {                
                DiceShow.texReward.Add(conItemInfo.m_strIcon.ToLower());
            }
        }

        foreach (var jDropInfo in jResultDrop.m_listItemPieceInfo)
        {
            var itemInfo = Info.Item.GetItem(jDropInfo.m_sItemPieceID);
            if(itemInfo != null)
            {
                DiceShow.texReward.Add(itemInfo.m_strIcon.ToLower());
            }
        }

        foreach(var jDropInfo in jResultDrop.m_listItemInfo)
        {
            var itemInfo = Info.Item.GetItem(jDropInfo.m_sItemID);
            if (itemInfo != null)
            {
                DiceShow.texReward.Add(itemInfo.m_strIcon.ToLower());
            }
        }

        foreach (var jDropInfo in jResultDrop.m_listUnitPieceInfo)
        {
            var unitInfo = Info.Unit.GetUnit(jDropInfo.m_sUnitPieceID);
            if (unitInfo != null)
            {
                DiceShow.texReward.Add(unitInfo.m_strIcon.ToLower());
            }
        }


        foreach(var jDropInfo in jResultDrop.m_listUnitInfo)
        {
            var unitInfo = Info.Unit.GetUnit((short)jDropInfo.m_sUnitID);
            if (unitInfo != null)
            {
                DiceShow.texReward.Add(unitInfo.m_strIcon.ToLower());
            }
        }

        // Keeps at most 10 icons by removing from the end, so the later categories are dropped
        // first. With 3 consumables and 9 units (12 icons), the last two units are removed.
        while(DiceShow.texReward.Count > 10)
        {
            DiceShow.texReward.RemoveAt(DiceShow.texReward.Count - 1);
        }

        objDice.SetActive(true);

        // Polls once per frame, with no timeout, until DiceShow.show_popup becomes true.
        while(false == DiceShow.show_popup)
        {
            yield return null;
        }

        PageMgr.Add("PopupMultipleReward");
        // Passes an empty money list; the popup gets its content from the drop info.
        PageMultipleReward.obj.SetReward(jResultDrop, new List<JClass.JMoneyInfo>(), false);

        yield break;
    }

    public GameObject objDice;

    /// <summary>
    /// Updates each button from its matching entry. Only the single pulls can show as free, and the
    /// ten-pulls always pass false.
    /// </summary>
    private void _RefreshPrice()
    {
        foreach (var i in Info.Reward.m_dictDimensionInfo.Values)
        {
            switch ((JDict.JDictDimensionInfo.Type)i.m_byIdx)
            {
                case JDict.JDictDimensionInfo.Type.eGoldOne:
                    uiGold.RefreshPrice(i, CheckFree(false));
                    uiGold.SetFreeDesc(RemainTime.Get(RemainTime.EType.eFreeGacha_Gold), Info.remainFreeGoldGacha);
                    break;
                
                case JDict.JDictDimensionInfo.Type.eGoldTen:
                    uiGold10.RefreshPrice(i, false);
                    break;
                
                case JDict.JDictDimensionInfo.Type.eCashOne:
                    uiCubic.RefreshPrice(i, CheckFree(true));
                    uiCubic.SetFreeDesc(RemainTime.Get(RemainTime.EType.eFreeGacha_Cash), 1);
                    break;
                
                case JDict.JDictDimensionInfo.Type.eCashTen:
                    uiCubic10.RefreshPrice(i, false);
                    break;
                
                case JDict.JDictDimensionInfo.Type.eCashPremiumOne:
                    // The premium single pull is free only when the account has the free flag and
                    // the premium timer has run out; the countdown text is set only when the flag
                    // is on.
                    bool isFreeCost = false;
                    if(Info.jAccountInfo.m_bFreePremiumCubic)
                    {
                        uiPrimium.SetFreeDesc(RemainTime.Get(RemainTime.EType.eFreeGacha_PremiumCash), 1);
                        if(RemainTime.Get(RemainTime.EType.eFreeGacha_PremiumCash) <= 0)
                        {
                            isFreeCost = true;
                        }
                    }
                    uiPrimium.RefreshPrice(i, isFreeCost);
                    break;
                
                case JDict.JDictDimensionInfo.Type.eCashPremiumTen:
                    uiPrimium10.RefreshPrice(i, false);
                    break;
            }
        }
    }

    /// <summary>
    /// Branches on the ticket count. With no tickets, each type gets its own check. With more than
    /// one ticket, the ticket popup opens unless the pull is free. With exactly one ticket, neither
    /// branch runs and the pull request is sent directly.
    /// </summary>
    public void Purchase(int nIdx)
    {
        if (!Info.Reward.m_dictDimensionInfo.ContainsKey((byte)nIdx))
        {
            return;
        }
        JDict.JDictDimensionInfo rewardInfo = Info.Reward.m_dictDimensionInfo[(byte)nIdx];

        // Gold pulls are checked against the gold balance here. Cash pulls open the confirmation
        // box and return. Free single pulls fall through and are sent.
        if(Info.GetGachaTicketCount(rewardInfo.m_byIdx) <= 0)
        {
            switch ((JDict.JDictDimensionInfo.Type)rewardInfo.m_byIdx)
            {
                case JDict.JDictDimensionInfo.Type.eGoldOne:

                    if (CheckFree(false) == false)
                    {
                        // The balance is checked only when the gold single pull is not free.
                        if (Info.jAccountInfo.m_nGold < rewardInfo.m_nPrice)
                        {
                            PageMgr.AddSystemMessage("UI0046", string.Empty, string.Empty, string.Empty);
                            return;
                        }
                    }
                    break;

                case JDict.JDictDimensionInfo.Type.eGoldTen:
                    {
                        if (Info.jAccountInfo.m_nGold < rewardInfo.m_nPrice)
                        {
                            PageMgr.AddSystemMessage("UI0046", string.Empty, string.Empty, string.Empty);
                            return;
                        }
                    }
                    break;

                case JDict.JDictDimensionInfo.Type.eCashOne:

                    if (CheckFree(true) == false)
                    {
                        PurchaseConfirm(rewardInfo.m_byIdx, rewardInfo.m_nPrice);
                        return;
                    }
                    break;

                case JDict.JDictDimensionInfo.Type.eCashTen:
                    PurchaseConfirm(rewardInfo.m_byIdx, rewardInfo.m_nPrice);
                    return;

                case JDict.JDictDimensionInfo.Type.eCashPremiumOne:
                    // If the timer is still running or the account lacks the free flag, the pull
                    // is not free and goes through the VIP check.
                    if (0 < RemainTime.Get(RemainTime.EType.eFreeGacha_PremiumCash) || Info.jAccountInfo.m_bFreePremiumCubic == false)
                    {
                        _check_premium_purchase(rewardInfo);
                        return;
                    }
                    break;

                case JDict.JDictDimensionInfo.Type.eCashPremiumTen:
                    _check_premium_purchase(rewardInfo);
                    return;
            }
        }
        else if(Info.GetGachaTicketCount(rewardInfo.m_byIdx) > 1)
        {
            // The same free test as DimensionPurchase: index 1 uses the gold check, 3 the cash
            // check, and 6 the premium timer, which counts only when the free flag is set.
            bool bFreeGacha = false;
            if(rewardInfo.m_byIdx == 1)
            {
                bFreeGacha = CheckFree(false);
            }
            else if(rewardInfo.m_byIdx == 3)
            {
                bFreeGacha = CheckFree(true);
            }
            else if(rewardInfo.m_byIdx == 6)
            {
                if(Info.jAccountInfo.m_bFreePremiumCubic)
                {
                    bFreeGacha = RemainTime.Get(RemainTime.EType.eFreeGacha_PremiumCash) <= 0;
                }
            }

            if(bFreeGacha == false)
            {
                // The popup is given the gacha item type for this index.
                var pageGachaTicketUse = PageMgr.Add("PopupUseGachaTicket") as PageUseGachaTicket;
                pageGachaTicketUse.SetGachaTicket((byte)Info.GetGachaItemType(rewardInfo.m_byIdx));
                return;
            }
        }

        // Reached on a free pull, with exactly one ticket, or when a gold pull passes the balance
        // check.
        FenviDex.JNetClient.Obj.DimensionPull_REQ(rewardInfo.m_byIdx);
    }

    public void DimensionPurchase(byte index)
    {
        // Repeats Purchase's free test. A free pull records one free use on the continuous-use
        // tracker; either way the request is sent with no ticket or balance check.
        bool bFreeGacha = false;
        if (index == 1)
        {
            bFreeGacha = CheckFree(false);
        }
        else if (index == 3)
        {
            bFreeGacha = CheckFree(true);
        }
        else if (index == 6)
        {
            if (Info.jAccountInfo.m_bFreePremiumCubic)
            {
                bFreeGacha = RemainTime.Get(RemainTime.EType.eFreeGacha_PremiumCash) <= 0;
            }
        }

        if(bFreeGacha)
        {
            Info.continuousUseItem.UseFreeCount();
        }

        FenviDex.JNetClient.Obj.DimensionPull_REQ(index);
    }

    private void _check_premium_purchase(JDict.JDictDimensionInfo info)
    {
        // 프리미엄 뽑기 구매 시에, 뽑기 횟수에 따라 필요한 VIP 스텝을 확인하기 위함.
        byte byRequiredStep = 0;
        // The first VIP entry, in dictionary order, with the premium-pull flag sets the required
        // step. If no entry is flagged, it stays 0 and any account passes.
        foreach(var vipInfo in Info.VIP.m_dictVIPStepInfo.Values)
        {
            if(vipInfo.m_bDimPremiumPull == true)
            {
                byRequiredStep = vipInfo.m_byVIPStep;
                break;
            }
        }

        // For example, with a required step of 3 and an account at step 1, the top page closes and
        // a box appears whose yes button runs open_charge.
        if(byRequiredStep > Info.jAccountInfo.m_byVIPStep)
        {
            PageMgr.RemoveTop();

            // { 0 }단계 VIP를 달성해 주십시오.({ 1 } / { 2 }단계)
            string lack = STR.Get("UI0894", byRequiredStep.ToString(), Info.jAccountInfo.m_byVIPStep.ToString());
            ExcuteCommand("+MsgBox,Title:UI0000,Text:" + lack + ",BtnYes:UI0004/open_charge,BtnNo:UI0005");

            return;
        }

        PurchaseConfirm(info.m_byIdx, info.m_nPrice);
    }

    private void PurchaseConfirm(byte byIdx, int nPrice)
    {
        // The yes button sends this command with the pull index, for example
        // "finish_buy_confirm,dimension,4".
        string cmd              = "finish_buy_confirm," + "dimension" + "," + byIdx.ToString();
        string strMyMoneyText   = STR.Get("UI0022");
        // The label defaults to UI0022 with a count of 1; the cash types switch the label, and the
        // ten-pulls set the count to 10.
        int nItemCount          = 1;
        switch ((JDict.JDictDimensionInfo.Type)byIdx)
        {
            case JDict.JDictDimensionInfo.Type.eCashOne:
                strMyMoneyText  = STR.Get("UI0725");
                break;
            case JDict.JDictDimensionInfo.Type.eCashTen:
                strMyMoneyText  = STR.Get("UI0725");
                nItemCount      = 10;
                break;
            case JDict.JDictDimensionInfo.Type.eCashPremiumOne:
                strMyMoneyText  = STR.Get("UI0891");
                break;
            case JDict.JDictDimensionInfo.Type.eCashPremiumTen:
                strMyMoneyText  = STR.Get("UI0891");
                nItemCount      = 10;
                break;
        }

        var msgBox          = PageMgr.AddMsgBox();
        msgBox.SetTitle     ("UI0178");

        // For a ten-pull priced at 300, the formatted text gets "300", the currency label and
        // "10".
        msgBox.SetText      (STR.Get("UI1099", nPrice.ToString(), strMyMoneyText, nItemCount.ToString()));
        msgBox.SetBtnYes    ("UI0004", cmd);
        msgBox.SetBtnNo     ("UI0005", null);
    }

    /// <summary>
    /// Runs after confirmation and checks the cubic balance. A free cash single pull skips the
    /// check, and the premium types always check. Types not listed (gold) are sent without a check,
    /// and an unknown index returns silently.
    /// </summary>
    public void FinishPurchase(int nIdx)
    {
        if (!Info.Reward.m_dictDimensionInfo.ContainsKey((byte)nIdx))
        {
            return;
        }
        JDict.JDictDimensionInfo rewardInfo = Info.Reward.m_dictDimensionInfo[(byte)nIdx];

        switch ((JDict.JDictDimensionInfo.Type)rewardInfo.m_byIdx)
        {
            case JDict.JDictDimensionInfo.Type.eCashOne:
                if (CheckFree(true) == false)
                {
                    if (Info.jAccountInfo.m_nCubic < rewardInfo.m_nPrice)
                    {
                        PageMgr.AddNotEnoughCubic();
                        return;
                    }
                }
                break;

            case JDict.JDictDimensionInfo.Type.eCashTen:
                {
                    if (Info.jAccountInfo.m_nCubic < rewardInfo.m_nPrice)
                    {
                        PageMgr.AddNotEnoughCubic();
                        return;
                    }
                }
                break;
            
            case JDict.JDictDimensionInfo.Type.eCashPremiumOne:
            case JDict.JDictDimensionInfo.Type.eCashPremiumTen:
                {
                    if(Info.jAccountInfo.m_nCubic < rewardInfo.m_nPrice)
                    {
                        PageMgr.AddNotEnoughCubic();
                        return;
                    }
                }
                break;
        }

        FenviDex.JNetClient.Obj.DimensionPull_REQ(rewardInfo.m_byIdx);
    }

    public void RefreshPurchase(byte byPremiumChargeCnt)
    {
        // Stores the new count in the static so later calls and Start use it.
        premiumChargeCnt = byPremiumChargeCnt;

        // 가격
        _RefreshPrice();

        // 플라스크아이콘(최대치가 되면 강조할 수 있도록 색을 조절)
        if (imgPremiumPullCnt != null)
        {
            for (int i = 0; i < imgPremiumPullCnt.Length; ++i)
            {
                // Every icon is greyed first, then the first premiumChargeCnt turn white. With 2
                // charges and 5 icons, icons 0 and 1 are white and 2 to 4 are grey.
                imgPremiumPullCnt[i].color = new Color(0.375f, 0.5f, 0.5f);

                if (i < premiumChargeCnt)
                    imgPremiumPullCnt[i].color = Color.white;                
            }

            // The whole icon row is shown only when the account's premium ten-pull first flag is
            // set.
            imgPremiumPullCnt[0].transform.parent.gameObject.SetActive(Info.jAccountInfo.m_bDimenPremCubicTenFirst);
        }

        // 프리미엄뽑기10 웹에서 변경으로 하드코딩 후 추가 업데이트
        AlphaFlicker alphaFlicker = uiPrimium10.txtDesc.GetComponent<AlphaFlicker>();
        {
            if (alphaFlicker != null)
            {
                // Flickers only when the charge count equals the fixed count from statics; that is
                // also when the highlight color and UI1570 sub-text are used below.
                alphaFlicker.enabled = Info.Statics.m_byDimPremiumUnitFixCnt == premiumChargeCnt;
            }
        }
        
        string subDesc       = string.Empty;
        Color descColor         = new Color(0.78f, 0.78f, 0.78f);
        if (Info.Statics.m_byDimPremiumUnitFixCnt == premiumChargeCnt)
        {
            subDesc             = "UI1570";
            descColor           = new Color(1, 0.72f, 0.28f);
        }

        // The first argument stays true until the matching first-ten-pull flag is set on the
        // account.
        uiCubic10.RefreshDesc       (Info.jAccountInfo.m_bDimenCubicTenFirst == false, "UI1148", string.Empty, false);
        uiPrimium10.RefreshDesc     (Info.jAccountInfo.m_bDimenPremCubicTenFirst == false, "UI0886", subDesc, true);
        uiPrimium10.txtDesc.color   = descColor;

        if(Info.jAccountInfo.m_bDimenPremCubicTenFirst)
        {
            // Each call made while the flag is set adds a tooltip through TooltipCreator.Add.
            TooltipCreator.Add(STR.Get("UI1568"), STR.Get("UI1569"), trPremiumCash10);
        }
    }

    public override void ExcuteCommand(string cmd)
    {
        // Blocks escape while the dice reward runs, unless a PageUnitDescription is open; every
        // other command goes to the base page.
        if(cmd == cmdEscape && canNotEscape == true && PageUnitDescription.obj == null)
        {
            return;
        }

        base.ExcuteCommand(cmd);
    }

    /// <summary>
    /// Stays -1 until SetPremUnit stores a unit.
    /// </summary>
    private static short premiumUnitID = -1;
    // piece ID
    private static System.Collections.Generic.List<short> premiumUnitPieceID = new System.Collections.Generic.List<short>();
    // 선택한 유닛이 몇 차수의 프리미엄 뽑기인지.
    private static byte premiumChargeCnt = 0;     

    public void ContinuousDropResult()
    {
        // With no drop, it shows a message and leaves the tracker untouched; otherwise it shows
        // the drop and then resets the tracker with Init.
        if(!Info.continuousUseItem.m_dropItem.isDrop)
        {
            PageMgr.AddSystemMessage("UI2154", string.Empty, string.Empty, string.Empty);
            return;
        }

        PageMgr.Add("PopupMultipleReward");
        PageMultipleReward.obj.SetReward(Info.continuousUseItem.m_dropItem, new List<JClass.JMoneyInfo>(), false);
        Info.continuousUseItem.Init();
    }
}
