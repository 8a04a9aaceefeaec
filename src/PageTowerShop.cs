/*
 * Runs the tower buff shop page. It shows today's tower money, the current floor and today's magic
 * effect text, and lays out one element per buff offered. SetList rebuilds the buff elements,
 * BuffBuy marks a bought buff as sold out, and RefreshUI redraws the header and every element.
 * Refreshing the shop goes in two steps: OnRefreshShopList opens a confirmation box whose yes
 * button carries "finish_refresh_tower_shop". FinishRefreshList checks the money against the
 * refresh cost and sends the refresh request to the server.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PageTowerShop : PageTiny {
    public static PageTowerShop obj; //싱글

    public TextFit txtTowerMoney;
    public RectTransform rtBuffList;
    public Text txtFloor;
    public Text txtBuffStr;

    List<TowerBuffElt> m_uiBuffs = new List<TowerBuffElt>();

    void OnEnable() {
        obj = this;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        if (obj == this)
            obj = null;
    }

    protected override void Start() {
        base.Start();

        // The buff list is empty here unless SetList ran first; SetList does not call RefreshUI
        // itself.
        RefreshUI();
    }

    public void SetList(List<JClass.JTowerShopBuffInfo> listBuff) {
        // 옛날꺼 다 제거
        if (m_uiBuffs.Count > 0) {
            for (int n = 0; n < m_uiBuffs.Count; ++n) {
                Destroy(m_uiBuffs[n].gameObject);
            }
            m_uiBuffs.Clear();
        }

        for (int n = 0; n < listBuff.Count; ++n) {
            GameObject obj = (GameObject)Instantiate(UIContainer.single.Get("TowerBuffElt"));
            RectTransform rtObj = (RectTransform)obj.transform;
            rtObj.SetParent(rtBuffList);
            UtilSys.JUtil.InitTransform(rtObj);

            // Despite its name, this is the x offset. Elements step 1.05 widths apart, starting
            // one step left of centre: with width 100, they sit at -105, 0 and 105.
            float loc_y = -rtObj.rect.width * 1.05f + rtObj.rect.width * 1.05f * n;
            rtObj.anchoredPosition = new Vector2(loc_y, -50f);

            TowerBuffElt elt = obj.GetComponent<TowerBuffElt>();
            m_uiBuffs.Add(elt);
            elt.SetInfo(listBuff[n]);
        }
    }

    public void BuffBuy(short buyBuffID) {
        // Only the first element whose ID matches is marked; heal buffs also post a system
        // message.
        for (int n = 0; n < m_uiBuffs.Count; ++n) {
            var buff = m_uiBuffs[n];
            if (buff.buffID == buyBuffID) {
                if (buff.isHeal) {
                    PageMgr.AddSystemMessage(STR.Get("UI1435"));
                }
                buff.SoldOut();
                break;
            }
        }
    }

    public void RefreshUI() {
        txtTowerMoney.SetText("X " + PageTower.infoToday.m_sTodayMoney.ToString());
        txtFloor.text = STR.Get("UI1416", PageTower.curFloor.ToString());
        var todayEff = PageTower.GetTodayMagicEffect();
        // Falls back to the UI0237 string when the effect's header is null or empty.
        txtBuffStr.text = !string.IsNullOrEmpty(todayEff.m_strDescHeader) ? todayEff.m_strDescHeader : STR.Get("UI0237");

        for (int n = 0; n < m_uiBuffs.Count; ++n) {
            m_uiBuffs[n].RefreshUI();
        }
    }

    public void OnShowHeroList() {
        var popAllHeros = (PageAllMyUnit)PageMgr.Add("PopupAllMyUnit");
        popAllHeros.slotType = PageAllMyUnit.EType.eTowerBuffShop;
    }

    public void OnRefreshShopList() {
        // The cost depends on how many times the current floor's shop has already been refreshed.
        string strMsg = STR.Get("UI2132", Info.Statics.GetTowerBuffRefreshPoint(PageTower.infoCurFloor.m_sShopBuffRefreshCount).ToString());
        var msgBox = PageMgr.AddMsgBox();
        msgBox.SetTitle(STR.Get("UI0116"));
        msgBox.SetText(strMsg);
        msgBox.SetBtnYes("UI0003", "finish_refresh_tower_shop");
        msgBox.SetBtnNo("UI0118");
    }

    public void FinishRefreshList() {
        // The cost check is repeated here with the same formula. If today's money is short, no
        // request is sent.
        if (PageTower.infoToday.m_sTodayMoney < Info.Statics.GetTowerBuffRefreshPoint(PageTower.infoCurFloor.m_sShopBuffRefreshCount)) {
            PageMgr.AddSystemMessage("UI2133");
            return;
        }

        FenviDex.JNetClient.Obj.TowerBuffRefresh_REQ(PageTower.curFloor);
    }
}
