/*
 * Drives the shop page: it picks which shop is shown, asks the network client for that shop's
 * product list, and lays the returned products out as a two-column grid of reusable item cells.
 * Awake finds the child widgets, builds the list of shops the player can cycle through and hides
 * tab buttons for the others. SetType sets the titles, currency, refresh text and tab highlights,
 * sends ShopList_REQ and turns on the waiting indicator, which SetItemList turns off once it has
 * filled the cells. The static obj field lets other code reach the live page, and the page fades
 * the current music out, plays its own track, and restores the previous music on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using JDefine;
using JClass;
using System.Collections.Generic;

public class PageShop : PageTiny
{
    /// <summary>
    /// Current shop, starting at eShop. Only SetType changes it; UpdateFocus, NextShop,
    /// RefreshList, RefreshMoney and the tab handlers read it.
    /// </summary>
    private JDict.EShopType shopType = JDict.EShopType.eShop;
    /// <summary>
    /// Index 0 is enabled only for eShop and index 1 only for eShopBlackMarket; toggleBattleTab and
    /// toggleGuildTab work the same way for their own pairs of shops.
    /// </summary>
    public Image[] toggleTab;
    /// <summary>
    /// Shown while the black market countdown is above zero, but UpdateFocus refreshes it only
    /// while the main tab group is active.
    /// </summary>
    public Image alarmBlackMarket;
    public Image[] toggleBattleTab;
    public Image[] toggleGuildTab;

    private Text textTitle;
    private Text textSubTitle;
    private Text textRefreshTime;
    private RectTransform trScrollRect;
    private MoneyInfo moneyInfo;

    private GameObject objWaiting;
    private GameObject objTabGroup;
    private GameObject objBattleTabGroup;
    private GameObject objGuildTabGroup;
    private GameObject objHelp;

    /// <summary>
    /// Set on every enable and cleared in OnDestroy only if it still points at this instance, so a
    /// newer page is not unset by an older one.
    /// </summary>
    public static PageShop obj;

    void OnEnable()
    {
        obj = this;
    }

    /// <summary>
    /// Must stay ascending: SetType takes the first hour later than the current hour and falls back
    /// to the first entry after the last one.
    /// </summary>
    private List<int> listRefreshHour = new List<int>(new int[] { 9, 12, 18, 21 });
    /// <summary>
    /// Shops that NextShop can cycle through, in enum order, filled once in Awake.
    /// </summary>
    private List<JDict.EShopType> listShop = new List<JDict.EShopType>();
    /// <summary>
    /// Item cells keyed by product index. Cells are created once and then hidden or re-shown, never
    /// destroyed here.
    /// </summary>
    private Dictionary<byte, ShopItemElt> dicShopItem = new Dictionary<byte, ShopItemElt>();


    protected override void Awake()
    {
        base.Awake();

        Smart.BeginSearch(this);

        textTitle = Smart.CHILD<Text>("Board/Title/Text");
        textSubTitle = Smart.CHILD<Text>("Board/SubTitle/Text");
        textRefreshTime = Smart.CHILD<Text>("Board/RefreshTime");
        trScrollRect = Smart.CHILD<RectTransform>("Board/ItemList/ScrollGroup/ScrollRect");
        moneyInfo = Smart.CHILD<MoneyInfo>("Board/MoneyInfo");

        objWaiting = Smart.CHILD("Board/ItemList/Waiting").gameObject;
        objTabGroup = Smart.CHILD("Board/TabGroup").gameObject;
        objBattleTabGroup = Smart.CHILD("Board/TabBattleGroup").gameObject;
        objGuildTabGroup = Smart.CHILD("Board/TabGuildGroup").gameObject;
        objBattleTabGroup = Smart.CHILD("Board/TabBattleGroup").gameObject;
        objHelp = Smart.CHILD("Board/BtnHelp").gameObject;

        StartCoroutine(_PlayMusic());

        // Only enum values from eShopAbyss up to but not including eMax are considered, and three
        // types are skipped. Values below eShopAbyss, including eShop, never enter listShop.
        for (byte i = (byte)JDict.EShopType.eShopAbyss; i < (byte)JDict.EShopType.eMax; ++i)
        {
            if (i == (byte)JDict.EShopType.eShopBlackMarket || i == (byte)JDict.EShopType.eMassPurchase || i == (byte)JDict.EShopType.eShopPeriod)
                continue;

            JDict.EShopType type = (JDict.EShopType)i;
            // A shop needs both its content flag and its level or guild requirement to be listed.
            if (Info.IsOnContentByShopType(type) && CheckShopOpen(type))
                listShop.Add((JDict.EShopType)i);
        }

        // Tab buttons whose type is not in listShop are hidden. Children without a UIToggleShopElt
        // are left as they are.
        UIToggleShopList uiTab = Any.CHILD<UIToggleShopList>(transform, "Board/ToggleShopList");
        for (int i = 0; i < uiTab.transform.childCount; ++i)
        {
            Transform tfBtn = uiTab.transform.GetChild(i);
            UIToggleShopElt uiTabElt = tfBtn.GetComponent<UIToggleShopElt>();

            if (uiTabElt != null && !listShop.Contains(uiTabElt.eType))
                uiTabElt.gameObject.SetActive(false);
        }

        // The tag component is added when either guild war achievement is incomplete, and only the
        // incomplete ones are registered with it.
        if (!Info.GetAchieveTypeComplete((byte)JAchieveContents.AchieveType.GuildWarPvp) ||
            !Info.GetAchieveTypeComplete((byte)JAchieveContents.AchieveType.GuildWarPoint))
        {
            gameObject.AddComponent<AchieveTag>();
            if (!Info.GetAchieveTypeComplete((byte)JAchieveContents.AchieveType.GuildWarPvp))
                AchieveTag.obj.AddAchieveType((byte)JAchieveContents.AchieveType.GuildWarPvp);
            if (!Info.GetAchieveTypeComplete((byte)JAchieveContents.AchieveType.GuildWarPoint))
                AchieveTag.obj.AddAchieveType((byte)JAchieveContents.AchieveType.GuildWarPoint);
        }
    }

    protected override void Start()
    {
        base.Start();

        List<JRewardInfo> listInfo = new List<JRewardInfo>();
        // GetSellItems fills listInfo and returns a count; the sell popup opens only when that
        // count is above zero.
        if (Info.GetSellItems(ref listInfo) > 0)
            PageMgr.Add("PopupMultipleSell");

        // The ad content type is set before the delayed check, so the check runs with the shop
        // context.
        Info.curAdContentType = JClass.EAdContentType.eShop;
        StartCoroutine(_check_show_pack_ad());
    }

	IEnumerator _check_show_pack_ad()
	{
		yield return new WaitForSeconds(Info.DELAY_SHOW_PACK_AD);
		
		Info.CheckShowPackAd();
	}

    /// <summary>
    /// Fades the current music from the default volume to zero over 0.5 seconds of unscaled time,
    /// so a zero time scale does not stall it. For example, at 0.25 s the rate is 0.5, so the
    /// volume is half the default. After the fade it restores the volume and starts the shop track.
    /// </summary>
    IEnumerator _PlayMusic()
    {
        float timeToPlay = Time.unscaledTime;
        float elapsed = 0.0f;

        while (elapsed < 0.5f)
        {
            elapsed = Time.unscaledTime - timeToPlay;
            float rate = Mathf.Min(1.0f, elapsed * 2.0f);
            ContainerSys.MusicContainer.single.GetComponent<AudioSource>().volume = ((1.0f - rate) * ContainerSys.MusicContainer.DEFAULT_MUSIC_VOLUME);

            yield return null;
        }

        ContainerSys.MusicContainer.single.GetComponent<AudioSource>().volume = ContainerSys.MusicContainer.DEFAULT_MUSIC_VOLUME;
        ContainerSys.MusicContainer.single.Play("peaceful.heights.of.tranquil.beauty");
    }

    /// <summary>
    /// Restores the volume in case the fade coroutine was cut off partway, then resumes the
    /// returned music. It does this only while the music container still exists.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (obj == this)
            obj = null;

        if (ContainerSys.MusicContainer.single)
        {
            ContainerSys.MusicContainer.single.GetComponent<AudioSource>().volume = ContainerSys.MusicContainer.DEFAULT_MUSIC_VOLUME;
            ContainerSys.MusicContainer.single.PlayReturn();
        }
    }

    /// <summary>
    /// Expects "Type:" followed by the numeric enum value, for example "Type:3" parses 3. A
    /// non-numeric value makes Int32.Parse throw a FormatException.
    /// </summary>
    public override void InterpretOption(string opt)
    {
        if (opt.StartsWith("Type:"))
            SetType(opt.Substring(5));
    }

    /// <summary>
    /// For the black market and period shops it shows a countdown. It rewrites the text only when
    /// the string changed, and only then checks for expiry, switching back to eShop once the time
    /// reaches zero.
    /// </summary>
    public override void UpdateFocus()
    {
        if (shopType == JDict.EShopType.eShopBlackMarket || shopType == JDict.EShopType.eShopPeriod)
        {
            int iBlackMarketOpen = RemainTime.Get(RemainTime.EType.eBlackMarketOpen);
            string textOpenTime = STR.Get("UI0872", Info.TimeToString(iBlackMarketOpen));

            if (textRefreshTime.text != textOpenTime)
            {
                textRefreshTime.text = textOpenTime;
                if (iBlackMarketOpen <= 0)
                    TabChange((int)JDict.EShopType.eShop);
            }
        }

        if (objTabGroup.activeInHierarchy)
        {
            bool bActive = RemainTime.Get(RemainTime.EType.eBlackMarketOpen) > 0;
            if (alarmBlackMarket.gameObject.activeSelf != bActive)
                alarmBlackMarket.gameObject.SetActive(bActive);
        }
    }

    /// <summary>
    /// Level gates per shop; the guild shop also requires being in a guild. Any type not listed,
    /// such as eShopRest, counts as closed, so NextShop skips it.
    /// </summary>
    private bool CheckShopOpen(JDict.EShopType eType)
    {
        switch (eType)
        {
            case JDict.EShopType.eShop: return Info.IsOnContentByShopType(eType);
            case JDict.EShopType.eShopLabyrinth: return Info.accountLv >= Info.Statics.m_byReqLevel_Labirynth;
            case JDict.EShopType.eShopLenus: return Info.accountLv >= Info.Statics.m_byReqLevel_Lenus;
            case JDict.EShopType.eShopAbyss: return Info.accountLv >= Info.Statics.m_byReqLevel_Abyss;
            case JDict.EShopType.eShopGuild: return Info.accountLv >= Info.Statics.m_byReqLevel_Guild && Info.IsExistGuild();
            case JDict.EShopType.eShopArena: return Info.accountLv >= Info.Statics.m_byReqLevel_Arena;
            case JDict.EShopType.eShopLetti: return Info.accountLv >= Info.Statics.m_byReqLevel_Letti;
            case JDict.EShopType.eShopHeltantDef: return Info.accountLv >= Info.Statics.m_byReqLevel_HeltantDef;
            case JDict.EShopType.eShopEternityForest: return Info.accountLv >= Info.Statics.m_byReqLevel_EternityForest;
        }
        return false;
    }

    /// <summary>
    /// Sub-shops are mapped to their parent tab first (black market and period to eShop, guild war
    /// to guild), so cycling continues from the parent. The index wraps around: with 4 shops, next
    /// from index 3 gives (3+1+4)%4 = 0 and previous from 0 gives 3. A type not in the list gives
    /// IndexOf -1, so next starts at index 0.
    /// </summary>
    public void NextShop(bool bNext)
    {
        JDict.EShopType curType = shopType;

        switch (curType)
        {
            case JDict.EShopType.eShopBlackMarket:
            case JDict.EShopType.eShopPeriod:
                curType = JDict.EShopType.eShop;
                break;
            case JDict.EShopType.eShopGuildWar:
                curType = JDict.EShopType.eShopGuild;
                break;
        }

        int iNextIdx = listShop.IndexOf(curType);
        int iDelta = bNext ? 1 : -1;

        while (true)
        {
            // Adding Count keeps the left operand non-negative, so % never yields a negative index
            // when stepping back.
            iNextIdx = (iNextIdx + iDelta + listShop.Count) % listShop.Count;
            if (CheckShopOpen(listShop[iNextIdx]))
            {
                SetType(listShop[iNextIdx]);
                break;
            }
        }
    }

    private void SetType(String type)
    {
        SetType((JDict.EShopType)Int32.Parse(type));
    }

    /// <summary>
    /// Shops without a dedicated point currency (eShop, black market, period and any unlisted type)
    /// fall back to gold.
    /// </summary>
    private JClass.EMoneyType GetMoneyType(JDict.EShopType type)
    {
        switch (type)
        {
            case JDict.EShopType.eShopAbyss: return JClass.EMoneyType.eAbyssPoint;
            case JDict.EShopType.eShopLabyrinth: return JClass.EMoneyType.eLabyrinthPoint;
            case JDict.EShopType.eShopGuild: return JClass.EMoneyType.eUserDonatePoint;
            case JDict.EShopType.eShopArena: return JClass.EMoneyType.eArenaPoint;
            case JDict.EShopType.eShopLenus: return JClass.EMoneyType.eLenusPoint;
            case JDict.EShopType.eShopRest: return JClass.EMoneyType.eRestPoint;
            case JDict.EShopType.eShopGuildWar: return JClass.EMoneyType.eGuildWarPoint;
            case JDict.EShopType.eShopLetti: return JClass.EMoneyType.eLettiMoney;
            case JDict.EShopType.eShopHeltantDef: return JClass.EMoneyType.eHeltantDefPoint;
            case JDict.EShopType.eShopEternityForest: return JClass.EMoneyType.eEternityForestPoint;
        }
        return JClass.EMoneyType.eGold;
    }

    private int GetMoneyVal(JDict.EShopType type)
    {
        return Info.jAccountInfo.GetMoneyVal(GetMoneyType(type));
    }

    /// <summary>
    /// Some shop types share a title key, and any unlisted type gets the default key.
    /// </summary>
    public static string GetShopName(JDict.EShopType type)
    {
        switch (type)
        {
            case JDict.EShopType.eShopAbyss: return STR.Get("UI1108");
            case JDict.EShopType.eShopLabyrinth: return STR.Get("UI0078");
            case JDict.EShopType.eShopGuild:
            case JDict.EShopType.eShopGuildWar: return STR.Get("UI0249");
            case JDict.EShopType.eShopArena:
            case JDict.EShopType.eShopLenus: return STR.Get("UI2272");
            case JDict.EShopType.eShopRest: return STR.Get("UI0525");
            case JDict.EShopType.eShopBlackMarket: return STR.Get("UI0866");
            case JDict.EShopType.eShop: return STR.Get("UI0865");
            case JDict.EShopType.eShopLetti: return STR.Get("UI1623");
            case JDict.EShopType.eShopHeltantDef: return STR.Get("UI2047");
            case JDict.EShopType.eShopEternityForest: return STR.Get("UI2121");
            case JDict.EShopType.eShopPeriod: return STR.Get("UI2271");
        }
        return STR.Get("UI0023");
    }


    /// <summary>
    /// Applies a new shop type: it sets the tab groups and help button, requests the product list
    /// from the server, updates the titles and the currency display, and shows the waiting
    /// indicator until SetItemList arrives.
    /// </summary>
    public void SetType(JDict.EShopType type)
    {
        shopType = type;

        objTabGroup.SetActive(shopType == JDict.EShopType.eShop || shopType == JDict.EShopType.eShopBlackMarket || shopType == JDict.EShopType.eShopPeriod);
        objBattleTabGroup.SetActive(shopType == JDict.EShopType.eShopArena || shopType == JDict.EShopType.eShopLenus);
        objGuildTabGroup.SetActive(shopType == JDict.EShopType.eShopGuild || shopType == JDict.EShopType.eShopGuildWar);
        objBattleTabGroup.SetActive(shopType == JDict.EShopType.eShopArena || shopType == JDict.EShopType.eShopLenus);
        objHelp.SetActive(shopType == JDict.EShopType.eShopRest);

        FenviDex.JNetClient.Obj.ShopList_REQ((byte)shopType);

        textTitle.text = GetShopName(type);
        textSubTitle.text = GetShopName(type);
        moneyInfo.Set(GetMoneyType(type), GetMoneyVal(type));
        // The currency widget is hidden for eShop and the black market but stays visible for the
        // period shop.
        moneyInfo.gameObject.SetActive(type != JDict.EShopType.eShop && type != JDict.EShopType.eShopBlackMarket);

        // Builds the next-refresh text. eShop uses the hour table, and every other shop uses hour
        // 21. For eShop at 13:xx the first later hour is 18; at 22:xx no entry is later, so it
        // stays 9 and the second key is chosen because 9 is not after 22.
        if (type != JDict.EShopType.eShopBlackMarket && type != JDict.EShopType.eShopPeriod)
        {
            // Uses the device's local clock, not server time.
            int iCurHour = DateTime.Now.Hour;
            int iRefreshHour = 21;
            if (type == JDict.EShopType.eShop)
            {
                iRefreshHour = listRefreshHour[0];
                for (int i = 0; i < listRefreshHour.Count; ++i)
                    if (iCurHour < listRefreshHour[i])
                    {
                        iRefreshHour = listRefreshHour[i];
                        break;
                    }
            }

            textRefreshTime.text = STR.Get("UI0485", STR.Get(iRefreshHour > iCurHour ? "UI0483" : "UI0484"), iRefreshHour.ToString());
        }

        toggleTab[0].enabled = type == JDict.EShopType.eShop;
        toggleTab[1].enabled = type == JDict.EShopType.eShopBlackMarket;

        toggleBattleTab[0].enabled = type == JDict.EShopType.eShopLenus;
        toggleBattleTab[1].enabled = type == JDict.EShopType.eShopArena;

        toggleGuildTab[0].enabled = type == JDict.EShopType.eShopGuild;
        toggleGuildTab[1].enabled = type == JDict.EShopType.eShopGuildWar;

        toggleBattleTab[0].enabled = type == JDict.EShopType.eShopLenus;
        toggleBattleTab[1].enabled = type == JDict.EShopType.eShopArena;

        // Persists a flag once the rest shop has been opened.
        if (shopType == JDict.EShopType.eShopRest)
            PlayerPrefs.SetInt("CheckRestPoint", 1);

        objWaiting.SetActive(true);
    }

    /// <summary>
    /// Hides every existing cell, resets the scroll content height, then shows or creates one cell
    /// per product and records each product's bought flag for the achievement tag. The type
    /// argument is passed on to the tag; it is not compared with shopType.
    /// </summary>
    public void SetItemList(JDict.EShopType type, Dictionary<byte, JClass.JShopInfo> dictProductInfo)
    {
        foreach (ShopItemElt elt in dicShopItem.Values)
            elt.gameObject.SetActive(false);

        // Resetting the height to 100 lets the content shrink when the new list is shorter. Each
        // GetShopItemElt call then sets the height for its own index.
        trScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100.0f);

        Dictionary<byte, bool> dicBuyInfo = new Dictionary<byte, bool>();
        foreach (KeyValuePair<byte, JShopInfo> kv in dictProductInfo)
        {
            ShopItemElt elt = GetShopItemElt(kv.Key);
            elt.SetInfo(kv.Key, kv.Value);
            dicBuyInfo.Add(kv.Key, kv.Value.m_bIsBuy);
        }

        if (AchieveTag.obj)
            AchieveTag.obj.CurrentShopTypeValueSet(type, dicBuyInfo);

        objWaiting.SetActive(false);
    }

    /// <summary>
    /// Returns the cell for a product index, creating and positioning a new one the first time.
    /// Positions assume indices start at 1: index 1 is at x = 0.5w, y = -0.5h, and index 4 is at x
    /// = 1.5w, y = -1.5h, each then shifted by an 8-unit margin. (index - 1) / 2 is integer
    /// division, so Floor only converts the result.
    /// </summary>
    private ShopItemElt GetShopItemElt(byte index)
    {
        GameObject goItem;
        RectTransform trItem;
        ShopItemElt elt;

        if (dicShopItem.ContainsKey(index))
        {
            elt = dicShopItem[index];
            goItem = elt.gameObject;
            trItem = (RectTransform)goItem.transform;
            goItem.SetActive(true);
        }
        else
        {
            goItem = GameObject.Instantiate(UIContainer.single.Get("ShopItemElt"));
            // Names are zero-padded to three digits, for example index 7 becomes "Elt007".
            goItem.name = "Elt" + index.ToString("000");
            trItem = (RectTransform)goItem.transform;
            trItem.SetParent(trScrollRect);
            UtilSys.JUtil.InitTransform(trItem);

            Vector2 vecPos = new Vector2(trItem.rect.width * ((index - 1) % 2 == 0 ? 0.5f : 1.5f), -(trItem.rect.height * (Mathf.Floor((index - 1) / 2) + 0.5f)));
            vecPos.x += 8;
            vecPos.y -= 8;
            trItem.anchoredPosition = vecPos;
            elt = goItem.GetComponent<ShopItemElt>();
            dicShopItem.Add(index, elt);
        }

        // Content height covers the cell's row plus margins. For example, index 4 is in row 1, so
        // the height is 2h + 16.
        float fHeight = trItem.rect.height * (Mathf.Floor((index - 1) / 2) + 1) + 16;
        trScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fHeight);

        return elt;
    }

    /// <summary>
    /// Stops with a message if no VIP refresh count remains. Otherwise it shows a confirmation with
    /// the refresh currency, the price and the used/max count, and the yes button carries the
    /// finish_refresh_shop command.
    /// </summary>
    public void RefreshList()
    {
        if (!Info.CheckCountVIPRefresh(Info.GetVIPRefreshType(shopType), -1))
        {
            PageMgr.AddSystemMessage("UI0549");
            return;
        }

        byte iCurCnt = Info.GetShopRefreshCount(shopType);
        byte iMaxCnt = Info.GetVIPCount(Info.GetVIPRefreshType(shopType));

        string strMsg = STR.Get("UI0546",
                                MoneyInfo.GetTypeName(Info.GetShopRefreshMoneyType(shopType)),
                                Info.GetShopRefreshPrice(shopType).ToString(),
                                iCurCnt.ToString() + " / " + iMaxCnt.ToString());

        ExcuteCommand("+MsgBox,Title:UI0116,Text:" + strMsg + ",BtnYes:UI0003/finish_refresh_shop,BtnNo:UI0118");
    }

    /// <summary>
    /// Gold, cubic and rest point each get their own message. Every other currency gets a generic
    /// message that includes the currency's name.
    /// </summary>
    public void ShowCantPurchase(JClass.EMoneyType eType)
    {
        if (eType == JClass.EMoneyType.eGold)
            PageMgr.AddSystemMessage("UI0046");
        else if (eType == JClass.EMoneyType.eCubic)
            PageMgr.AddNotEnoughCubic();
        else if (eType == JClass.EMoneyType.eRestPoint)
            PageMgr.AddSystemMessage("UI1045");
        else
            PageMgr.AddSystemMessage("UI0550", MoneyInfo.GetTypeName(eType));
    }

    private void ShowCantRefresh()
    {
        JClass.EMoneyType eType = Info.GetShopRefreshMoneyType(shopType);
        ShowCantPurchase(eType);
    }

    /// <summary>
    /// Checks again that the shop can be refreshed before spending. On success it closes the top
    /// page and sends the paid refresh request.
    /// </summary>
    public void FinishRefresh()
    {
        if (!Info.CanRefreshShop(shopType))
        {
            ShowCantRefresh();
            return;
        }

        PageMgr.RemoveTop();
        FenviDex.JNetClient.Obj.ShopRefreshBuy_REQ((byte)shopType);
    }

    /// <summary>
    /// Indexes with no cell are ignored. Otherwise it marks the cell sold out and reports the
    /// purchase to the achievement tag, if present.
    /// </summary>
    public void SoldOut(JDict.EShopType type, byte idx)
    {
        if (!dicShopItem.ContainsKey(idx))
            return;

        dicShopItem[idx].SoldOut(true);
        if (AchieveTag.obj)
            AchieveTag.obj.SetShopProductBuyIndex(type, idx);
    }

    /// <summary>
    /// Updates this page's currency display, then tells whichever other open page shows the same
    /// currency to refresh it. Each page is checked for existence first.
    /// </summary>
    public void RefreshMoney()
    {
        moneyInfo.Set(GetMoneyType(shopType), GetMoneyVal(shopType));
        moneyInfo.gameObject.SetActive(shopType != JDict.EShopType.eShop && shopType != JDict.EShopType.eShopBlackMarket);

        switch (GetMoneyType(shopType))
        {
            case JClass.EMoneyType.eLabyrinthPoint:
                if (PageLabyrinth.obj) PageLabyrinth.obj.RefreshCoin();
                break;
            case JClass.EMoneyType.eLenusPoint:
                if (PageLenus.obj) PageLenus.obj.RefreshPoint();
                break;
            case JClass.EMoneyType.eAbyssPoint:
                if (PageSelectZone.obj) PageSelectZone.obj.RefreshAbyssPt();
                break;
            case JClass.EMoneyType.eArenaPoint:
                if (PageArena.obj) PageArena.obj.RefreshPoint();
                break;
            case JClass.EMoneyType.eUserDonatePoint:
            case JClass.EMoneyType.eGuildWarPoint:
                if (PageGuildInfo.obj) PageGuildInfo.obj.RefreshPoint();
                break;
            case JClass.EMoneyType.eLettiMoney:
                if (PageLettiArena.obj) PageLettiArena.obj.RefreshMyInfo();
                break;
        }
    }

    /// <summary>
    /// Takes the int sent by the tab buttons. Reselecting the current shop does nothing, and the
    /// black market is refused with a message while its countdown is at zero.
    /// </summary>
    public void TabChange(int type)
    {
        JDict.EShopType curType = (JDict.EShopType)type;
        if (shopType == curType)
            return;

        if (curType == JDict.EShopType.eShopBlackMarket && RemainTime.Get(RemainTime.EType.eBlackMarketOpen) <= 0)
        {
            PageMgr.AddSystemMessage("UI0874");
            return;
        }

        SetType(curType);
    }

    /// <summary>
    /// Same as TabChange but without the black market check, for the guild tabs.
    /// </summary>
    public void GuildTabChange(int type)
    {
        JDict.EShopType curType = (JDict.EShopType)type;
        if (shopType == curType)
            return;

        SetType(curType);
    }

    public JDict.EShopType GetShopType()
    {
        return shopType;
    }
}
