/*
 * Drives a batch-training panel where the player picks a training type, a repeat count from a
 * fixed list and up to four option toggles, then sees the resulting cost and sends the training
 * request. Awake binds the UI widgets and calls _init, which sets defaults and runs _refresh_info.
 * ChangeType, ChangeCount and RefreshAutoTrainingInfo each change the selection state and then
 * rerun _refresh_info. _refresh_info reads the free-training ticket count and the training cost,
 * then stores the scaled totals that StartAuto and FinishStartAuto check before a network request
 * is sent. Type limits, step and magic-stone data come from PageTraining.obj, so that page must
 * exist while this one is in use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JDefine;
using JClass;
using JDict;

// 일괄 훈련
public class PageAutoTraining : PageTiny
{
    public static PageAutoTraining obj;

    /// <summary>
    /// The static instance is set each time the page is enabled, and OnDestroy clears it only if it
    /// still points to this page, so a newer instance is not wiped.
    /// </summary>
    void OnEnable() { obj = this; }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == this)
        {
            obj = null;
        }
    }

    private Text textType;
    private Text textCnt;
    private TextFit[] textMatVal = new TextFit[2];
    private Image[] imgMatIcon = new Image[2];
    private Text[] textOption = new Text[4];
    private Toggle[] toggleOption = new Toggle[4];

    /// <summary>
    /// Bundles the image, button and click effect of one arrow so that all three can be greyed out
    /// and disabled together.
    /// </summary>
    private class ArrowInfo
    {
        public Image    img;
        public Button   btn;
        public ButtonEffect btn_eff;

        public void Enable(bool bEnable)
        {
            if(img != null)
                img.color = (bEnable ? Color.white : Color.gray);
            if(btn != null)
                btn.enabled = bEnable;
            if (btn_eff != null)
                btn_eff.enabled = bEnable;
        }
    };

    private ArrowInfo[] Arrow_Type = new ArrowInfo[2];
    private ArrowInfo[] Arrow_Cnt = new ArrowInfo[2];

    int auto_cnt_idx;
    /// <summary>
    /// These are the selectable batch sizes; auto_cnt_idx indexes this array.
    /// </summary>
    int[] auto_cnt = new int[]{ 10, 20, 30, 40, 50 };

    protected override void Awake()
    {
        base.Awake();
        // The IN and OUT calls walk down and back up the hierarchy, so each IN needs a matching
        // OUT; the OUT before _init leaves the "Board" node.
        Smart.BeginSearch(this);

        Smart.IN("Board");
        Smart.IN("SelectType");
        textType = Smart.CHILD<Text>("Val");
        for (int i = 0; i < Arrow_Type.Length; i++)
        {
            string s = (i == 0 ? "ArrowL" : "ArrowR");
            ArrowInfo newObj = new ArrowInfo();
            newObj.img = Smart.CHILD<Image>(s);
            newObj.btn = Smart.CHILD<Button>(s);
            newObj.btn_eff = Smart.CHILD<ButtonEffect>(s);
            Arrow_Type[i] = newObj;
        }
        Smart.OUT();
        Smart.IN("SelectCount");
        textCnt = Smart.CHILD<Text>("Val");
        for (int i = 0; i < Arrow_Cnt.Length; i++)
        {
            string s = (i == 0 ? "ArrowL" : "ArrowR");
            ArrowInfo newObj = new ArrowInfo();
            newObj.img = Smart.CHILD<Image>(s);
            newObj.btn = Smart.CHILD<Button>(s);
            newObj.btn_eff = Smart.CHILD<ButtonEffect>(s);
            Arrow_Cnt[i] = newObj;
        }
        Smart.OUT();
        Smart.IN("OptionType");
        for (int i = 0; i < textOption.Length; i++)
        {
            string s = "chkOption" + (i + 1).ToString();
            textOption[i] = Smart.CHILD<Text>(s + "/Text");
            toggleOption[i] = Smart.CHILD<Toggle>(s);
            // Every option starts unchecked, so StartAuto refuses to run until the player ticks
            // one.
            toggleOption[i].isOn = false;
        }
        Smart.OUT();

        imgMatIcon[0] = Smart.CHILD<Image>("NeedVal/Icon");
        textMatVal[0] = Smart.CHILD<TextFit>("NeedVal");
        imgMatIcon[1] = Smart.CHILD<Image>("NeedVal/MatIcon");
        textMatVal[1] = Smart.CHILD<TextFit>("NeedVal/MatIcon/Val");

        Smart.OUT();

        _init();
    }

    void _init()
    {
        // Defaults are the first type and the smallest batch size, 10.
        sel_auto_type = 1;
        sel_auto_cnt = auto_cnt[0];
        for (int i = 0; i < textOption.Length; i++)
        {
            string s = STR.Get("UI1226");
            // Option 0 gets its own label; options 1 to 3 are labelled by casting the index to
            // BaseStatType.
            if (i > 0)
                s = Info.GetBaseStatName((BaseStatType)i);
            textOption[i].text = STR.Get("UI1217", s);
        }
        _refresh_info();    
    }

    int nReqGold;
    int nReqCubic;
    int nReqItemCnt;
    private int nFreeItemCnt = 0;
    bool usableFreeItem = false;
    int auto_free_idx = 0;
    void _refresh_info()
    {
        nFreeItemCnt = Info.GetConsumeItemCnt(EConsumeItemType.eFreeTraining);
        usableFreeItem = nFreeItemCnt > 0;
        if(usableFreeItem)
        {
            sel_auto_cnt = Mathf.Min(nFreeItemCnt, sel_auto_cnt);
            // The division is integer division, so the cast and floor change nothing. For example,
            // 25 tickets gives 25 / 10 = 2, so batch sizes up to index 2 (30) can be chosen, and
            // sel_auto_cnt is clamped to 25.
            auto_free_idx = Mathf.FloorToInt((float)(nFreeItemCnt / auto_cnt[0]));
            if (auto_cnt_idx > auto_free_idx)
                auto_cnt_idx = 0;
        }
        textType.text = Info.GetTrainingTypeName((ETrainingType)sel_auto_type);
        textCnt.text = STR.Get("UI1216", sel_auto_cnt.ToString());
        Arrow_Type[0].Enable(sel_auto_type > 1);
        Arrow_Type[1].Enable(sel_auto_type < PageTraining.obj.GetMaxType());
        Arrow_Cnt[0].Enable(auto_cnt_idx > 0);
        Arrow_Cnt[1].Enable(usableFreeItem ? auto_cnt_idx < auto_free_idx : auto_cnt_idx < auto_cnt.Length-1);

        byte step = PageTraining.obj.GetCurStep();
        int nCost = 0;
        string sCost = string.Empty;
        nFreeItemCnt = Info.GetConsumeItemCnt(EConsumeItemType.eFreeTraining);
        usableFreeItem = nFreeItemCnt > 0;
        // Costs are zeroed before each lookup, so totals scaled on an earlier refresh are not
        // multiplied again.
        this.nReqCubic = this.nReqItemCnt = this.nReqGold = 0;
        // If no cost is found and there are no tickets, the method returns before any cost text,
        // icon or layout is updated.
        if (!Info.Training.GetTrainingCost(step, sel_auto_type, ref this.nReqGold, ref this.nReqCubic, ref this.nReqItemCnt) && !usableFreeItem)
            return;

        if (usableFreeItem)
        {
            sCost = "<color=#ffffff>";
            // With tickets, the cost shown is the number of tickets used: the smaller of the
            // tickets held and the selected count.
            nCost = Mathf.Min(nFreeItemCnt, sel_auto_cnt);
            var consumeItems = Info.ConsumeItem.GetConsumeItemListByType(EConsumeItemType.eFreeTraining);
            // If tickets are counted but no ticket item can be listed, the page closes itself.
            if (consumeItems.Count <= 0)
            {
                PageMgr.RemoveTop(this);
                return;
            }
            imgMatIcon[0].sprite = ContainerSys.TexContainer.single.GetSprite(MoneyInfo.GetIconName(EMoneyType.eConsumeItem, consumeItems[0].m_sConsumeItemID));
        }
        else if (this.nReqGold > 0)
        {
            sCost = "<color=#ffaa00>";
            nCost = nReqGold * sel_auto_cnt;
            imgMatIcon[0].sprite = ContainerSys.TexContainer.single.GetSprite(MoneyInfo.GetIconName(EMoneyType.eGold));
            // The displayed cost uses sel_auto_cnt, while the stored requirement is scaled by the
            // batch size; StartAuto compares this total against the account balance.
            nReqGold *= auto_cnt[auto_cnt_idx];
        }
        else if (this.nReqCubic > 0)
        {
            sCost = "<color=#cc88ff>";
            nCost = nReqCubic * sel_auto_cnt;
            imgMatIcon[0].sprite = ContainerSys.TexContainer.single.GetSprite(MoneyInfo.GetIconName(EMoneyType.eCubic));
            nReqCubic *= auto_cnt[auto_cnt_idx];
        }
        
        string value = nCost.ToString();
        if (sCost.Length > 0)
            value = sCost + nCost.ToString() + "</color>";
        textMatVal[0].SetText(value);

        // The material line is shown only when the training needs magic stones and no tickets are
        // being used.
        bool show_mat = (nReqItemCnt > 0) && !usableFreeItem;
        if (show_mat)
        {
            textMatVal[1].SetText((nReqItemCnt * sel_auto_cnt).ToString());
            imgMatIcon[1].sprite = ContainerSys.TexContainer.single.GetSprite(MoneyInfo.GetIconName(EMoneyType.eConsumeItem, PageTraining.obj.GetMagicStoneID()));
            nReqItemCnt *= auto_cnt[auto_cnt_idx];
        }
        imgMatIcon[1].gameObject.SetActive(show_mat);

        // The cost text moves right when the material icon is hidden, which fills the gap.
        float posX = (show_mat ? 25f : 85f);
        RectTransform rt = (RectTransform)textMatVal[0].transform;
        rt.anchoredPosition = new Vector2(posX, rt.anchoredPosition.y);
    }

    byte sel_auto_type;
    int sel_auto_cnt;

    public void ChangeType(bool bRight)
    {
        // 자동은 미출전 1번 유닛 제외
        if (bRight)
        {
            sel_auto_type++;
            // sel_auto_type is kept between 1 and PageTraining's maximum type, which also stops
            // the byte from wrapping below zero.
            if (sel_auto_type > PageTraining.obj.GetMaxType())
                sel_auto_type = PageTraining.obj.GetMaxType();
        }
        else
        {
            sel_auto_type--;
            if (sel_auto_type < 1)
                sel_auto_type = 1;
        }

        _refresh_info();
    }

    public void ChangeCount(bool bRight)
    {
        if (bRight)
        {
            auto_cnt_idx++;
            // The index is capped by the array and, when tickets are held, by auto_free_idx. With
            // 5 tickets auto_free_idx is 0, so the index stays 0.
            if (auto_cnt_idx >= auto_cnt.Length)
                auto_cnt_idx = auto_cnt.Length - 1;
            else if (usableFreeItem && auto_cnt_idx >= auto_free_idx)
                auto_cnt_idx = auto_free_idx;
        }
        else
        {
            auto_cnt_idx--;
            if (auto_cnt_idx < 0)
                auto_cnt_idx = 0;
        }

        if (usableFreeItem)
        {
            // When tickets are held, the count is capped at the ticket total. For example, with 25
            // tickets and index 2, auto_cnt is 30, so 25 is selected.
            sel_auto_cnt = (auto_cnt[auto_cnt_idx] >= nFreeItemCnt) ? nFreeItemCnt : auto_cnt[auto_cnt_idx];
        }
        else
        {
            sel_auto_cnt = auto_cnt[auto_cnt_idx];
        }

        _refresh_info();
    }

    public void StartAuto()
    {
        // 옵션 미선택
        bool hasOption = false;
        for (int i = 0; i < toggleOption.Length; i++)
        {
            if (toggleOption[i].isOn)
                hasOption = true;
        }

        // At least one option toggle must be on before anything else is checked.
        if (!hasOption)
        {
            PageMgr.AddSystemMessage("eFRET_TRAINING_NOT_OPTION");
            return;
        }

        // With tickets, no gold or magic-stone check is made; a confirmation box shows how many
        // tickets will be used.
        if (usableFreeItem)
        {
            int nCnt = Mathf.Min(nFreeItemCnt, sel_auto_cnt);
            string sName = STR.Get("UI2174") + " " + nCnt.ToString();
            PageMsgBox msg = PageMgr.AddMsgBox();
            msg.SetTitle("UI0116");
            msg.SetText(STR.Get("UI1172", sName, nCnt.ToString()));
            msg.SetBtnYes("UI0004", "finish_start_auto");
            msg.SetBtnNo("UI0005", null);
        }
        else
        {
            // These checks use the totals scaled in _refresh_info. The cubic balance is checked
            // later, in FinishStartAuto.
            if (nReqGold > Info.jAccountInfo.m_nGold)
            {
                PageMgr.AddSystemMessage("UI0046");
                return;
            }
            if (nReqItemCnt > PageTraining.obj.GetCurMagicStone())
            {
                PageMgr.AddSystemMessage("UI1171");
                return;
            }

            // Type 1 starts at once with no confirmation box; other types ask first.
            if (sel_auto_type == 1)
            {
                FinishStartAuto();
            }
            else
            {
                string sName = PageTraining.GetCostDesc(nReqGold, nReqCubic, nReqItemCnt);
                PageMsgBox msg = PageMgr.AddMsgBox();
                msg.SetTitle("UI0116");
                msg.SetText(STR.Get("UI1172", sName, sel_auto_cnt.ToString()));
                msg.SetBtnYes("UI0004", "finish_start_auto");
                msg.SetBtnNo("UI0005", null);
            }
        }
    }

    public void FinishStartAuto()
    {
        // The cubic shortfall check runs here, so it also applies when the confirmation box is
        // accepted.
        if (nReqCubic > Info.jAccountInfo.m_nCubic && !usableFreeItem)
        {
            PageMgr.AddNotEnoughCubic();
            return;
        }

        // Closes the confirmation box, if one is open, before the request is sent.
        if(PageMsgBox.obj)
            PageMgr.RemoveTop(PageMsgBox.obj);

        Dictionary<byte, bool> opt = new Dictionary<byte, bool>();
        // The options are keyed by toggle index 0 to 3, and each holds that toggle's on or off
        // state.
        for (byte i = 0; i < toggleOption.Length; i++)
        {
            opt.Add(i, toggleOption[i].isOn);
        }
        // 훈련 개시대사권 보유시 일괄 훈련은 상시 비용지불상태로 간주
        if (usableFreeItem)
            FenviDex.JNetClient.Obj.TrainingFreeTicket_REQ(Info.curSelViewUnitUID, sel_auto_type, Mathf.Min(nFreeItemCnt, sel_auto_cnt), opt);
        else
            FenviDex.JNetClient.Obj.TraingingAuto_REQ(Info.curSelViewUnitUID, sel_auto_type, sel_auto_cnt, opt);
    }

    /// <summary>
    /// Call this after the ticket count changes. When no tickets are left, the selection returns to
    /// the smallest batch size before the display is rebuilt; otherwise _refresh_info clamps the
    /// selection to the new ticket count.
    /// </summary>
    public void RefreshAutoTrainingInfo()
    {
        nFreeItemCnt = Info.GetConsumeItemCnt(EConsumeItemType.eFreeTraining);
        if (nFreeItemCnt <= 0)
        {
            auto_cnt_idx = 0;
            auto_free_idx = 0;
            sel_auto_cnt = auto_cnt[auto_cnt_idx];
        }
        _refresh_info();
    }
}
