/*
 * Renders one row of the quest list and handles its two buttons. SetQuestInfo takes the server
 * quest state and works out the current step and whether its reward is waiting. From the quest's
 * dictionary entry for that step it fills the title, description, progress gauge and reward text,
 * then binds the reward and move buttons. The reward button sends a reward request for the quest.
 * The move button leads to the content that advances the quest: it pops the quest list off the
 * page stack when that content's page already exists, and otherwise enters or requests it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using JDefine;
using EQuestGoalType = JDict.EQuestGoalType;
using EGSAchieve = JDict.EGSAchieve;
using EContentType = JClass.EContentType;

public class QuestElt : MonoBehaviour
{
    Text textTitle;
    Text textProgCnt;
    Text textDesc;
    Text textReward;
    Button btnReward;
    Button btnMove;
    DynamicSlot rewardIcon;
    Image imgGauge;

    /// <summary>
    /// SetQuestInfo sets this to the current step's reward list itself, not a copy, and GetReward
    /// reads it for the money check.
    /// </summary>
    List<JClass.JRewardInfo> listRewardInfo = new List<JClass.JRewardInfo>();

    private void Awake()
    {
        Smart.BeginSearch(this);
        textTitle = Smart.CHILD<Text>("Title");
        textDesc = Smart.CHILD<Text>("Desc");
        textReward = Smart.CHILD<Text>("Reward");
        btnReward = Smart.CHILD<Button>("BtnReward");
        btnMove = Smart.CHILD<Button>("BtnMove");
        rewardIcon = Smart.CHILD<DynamicSlot>("Slot");
        imgGauge = Smart.CHILD<Image>("Gauge/FrameGauge/ImgGauge");
        textProgCnt = Smart.CHILD<Text>("Gauge/ProgCnt");
    }

    public void SetQuestInfo(JDict.JDictQuestInfo dict_info, JClass.JQuestInfo quest_info)
    {
        // A quest id of -1 marks a placeholder row. It is tinted grey at half alpha, all its
        // children are hidden and no buttons are bound.
        if (dict_info.m_sQuestID == -1)
        {
            GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);

            for (int n = 0; n < transform.childCount; n++)
            {
                transform.GetChild(n).gameObject.SetActive(false);
            }
            return;
        }


        // Defaults to step 1 with no progress when quest_info is null.
        byte cur_step = 1;

        int cur_value = 0;
        int max_value = 0;

        bool bComplete = false;

        if (quest_info != null)
        {
            // Example: step 4 with reward step 2 gives a difference of 2, so step 3 is shown as
            // complete. Step 3 with reward step 2 gives 1, so step 3 is shown in progress.
            if (quest_info.m_byStep - quest_info.m_byRewardStep > 1)//스텝이 한번에 하나씩만 증가하므로 보상 스텝 + 1이 정확하지만, 
            //클라이언트 비정상 종료시 서버 스탭이 보상 스탭보다 큰 상태가 올 수 있으므로 2 체크
            {
                bComplete = true;
                cur_step = (byte)(quest_info.m_byRewardStep + 1);
            }
            else
            {
                cur_step = quest_info.m_byStep;
            }
        }

        // CUMUL quests compare accumulated progress with the step's first goal value, while ONE
        // quests are a single 0/1 goal. Any other progress type leaves both values at 0.
        if (dict_info.m_byProgType == (byte)ProgressType.CUMUL) 
        {
            if (bComplete)
            {
                cur_value = max_value = dict_info.m_dictStep[cur_step].m_nGoalValue1;
            }
            else
            {
                cur_value = (quest_info == null ? 0 : quest_info.m_nCurValue);
                max_value = dict_info.m_dictStep[cur_step].m_nGoalValue1;
            }
        }
        else if (dict_info.m_byProgType == (byte)ProgressType.ONE)
        {
            if (bComplete)
            {
                cur_value = max_value = 1;
            }
            else
            {
                cur_value = 0;
                max_value = 1;
            }
        }


        // ShowMoveBtn returns false for a complete quest, so the reward button is visible whenever
        // the move button is not, but it is enabled only when the step is complete. An incomplete
        // quest with no move target therefore shows a disabled reward button.
        bool isShowMovebtn = ShowMoveBtn(bComplete, dict_info);

        btnMove.gameObject.SetActive(isShowMovebtn);
        btnReward.gameObject.SetActive(bComplete || !isShowMovebtn);
        UIEnabler.Set(btnReward.gameObject, bComplete && !isShowMovebtn, false);

        // Adds a TutorialTag with a fixed name to the reward button of these two daily goals once
        // their reward is ready.
        if (dict_info.m_byGoalType == (int)EQuestGoalType.eDaily_abyss_play_count && bComplete)
            btnReward.gameObject.AddComponent<TutorialTag>().SetTag("BtnQuestRewardGet");

        if (dict_info.m_byGoalType == (int)EQuestGoalType.eDaily_ticket_sweep_count && bComplete)
            btnReward.gameObject.AddComponent<TutorialTag>().SetTag("BtnSweepGet");

        string str_name = string.Empty;
        string str_desc = string.Empty;
        // The text comes from the entry at cur_step: the step being worked on or, when complete,
        // the one whose reward is waiting.
        Info.GetQuestNameAndDesc(dict_info, cur_step, max_value, ref str_name, ref str_desc);
        textTitle.text = str_name;
        textDesc.text = str_desc;

        // The usable width is the parent's width minus the gauge's left offset on both sides.
        // Example: a parent width of 400 and an offset of 10 give 380, and progress of 3/5 gives
        // 0.6 and a bar 228 wide. Progress past the goal is clamped to a full bar.
        float fGaugeWidth = ((RectTransform)imgGauge.transform.parent).rect.width - imgGauge.rectTransform.anchoredPosition.x * 2f;
        float normalised_value = 0f;
        if (bComplete)
        {
            textProgCnt.text = STR.Get("UI0781");
            normalised_value = 1.0f;
        }
        else
        {
            textProgCnt.text = cur_value.ToString() + "/" + max_value.ToString();
            normalised_value = Mathf.Min((float)cur_value / (float)max_value, 1.0f);
        }
        imgGauge.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, normalised_value * fGaugeWidth);

        string reward = string.Empty;
        listRewardInfo = dict_info.m_dictStep[cur_step].m_listRewardInfo;


        for (int n = 0; n < listRewardInfo.Count; n++)
        {
            byte rewardType = listRewardInfo[n].m_byRewardType;
            int rewardValue = listRewardInfo[n].m_nRewardValue;

            //보상이 없는 리스트는 무시
             if (rewardType == 0)
                 continue;

            // The sweep-count quest pays the free sweep count of the account's VIP step instead of
            // the dictionary value. That value is written back into the shared reward entry, so
            // GetReward's check sees the same amount.
            if (dict_info.m_byGoalType == (int)EQuestGoalType.eDaily_ticket_sweep_count)
            {
                rewardValue = Info.VIP.GetVIPInfo(Info.jAccountInfo.m_byVIPStep).m_nFreeSweep;
            }

            listRewardInfo[n].m_nRewardValue = rewardValue;

            JClass.JRewardInfo rewardInfo_for_slot = new JClass.JRewardInfo();
            rewardInfo_for_slot.m_byRewardType = rewardType;
            rewardInfo_for_slot.m_nRewardValue = rewardValue;
            rewardInfo_for_slot.m_sRewardID = listRewardInfo[n].m_sRewardID;

            string str_frontComma = string.Empty;
            // Entries after the first are joined with a comma, giving text such as "A x 100, B x
            // 5".
            if (rewardType != 0 && n > 0)
            {
                str_frontComma = ", ";
            }

            reward += str_frontComma + GetRewardName((JClass.EMoneyType)rewardType, rewardInfo_for_slot.m_sRewardID) + " x " + rewardValue.ToString();
            // Only the first reward entry is shown in the icon slot; the others appear only in the
            // text.
            if (n == 0)
            {
                rewardIcon.SetRewardInfo(rewardInfo_for_slot);
            }
        }
        rewardIcon.Optimize();
        rewardIcon.SetBtnEnable(false);

        textReward.text = reward;
        // SetQuestInfo can run again on the same row, so old listeners are removed before binding
        // new ones that capture this call's dict_info.
        btnReward.onClick.RemoveAllListeners();
        btnReward.onClick.AddListener(() => GetReward(dict_info.m_sQuestID));
        btnMove.onClick.RemoveAllListeners();
        btnMove.onClick.AddListener(() => MoveContent((EQuestGoalType)dict_info.m_byGoalType));

        // Completed chapter-clear quests also report achievement progress with the step number.
        switch ((EQuestGoalType)dict_info.m_byGoalType)
        {
            case EQuestGoalType.eQuest_adv_chap_clear:
                if (bComplete)
                    Info.UpdateGoogleAchieve(EGSAchieve.eChapClear, cur_step);
                break;

            case EQuestGoalType.eQuest_elite_chap_clear:
                if (bComplete)
                    Info.UpdateGoogleAchieve(EGSAchieve.eEliteChapClear, cur_step);
                break;
        }
    }

    /// <summary>
    /// Returns a display name for a reward, or an empty string. Types strictly between eGold and
    /// eEquipItemPiece are looked up by id, and only the four listed types get a name; piece types
    /// prefix a fixed UI string to the base name. Types strictly between eKillCount and eMax use
    /// the money type's own name. All other types, and ids missing from their dictionary, give an
    /// empty string.
    /// </summary>
    string GetRewardName(JClass.EMoneyType money,short sID)
    {
        string return_str = string.Empty;

        if (money > JClass.EMoneyType.eGold && money < JClass.EMoneyType.eEquipItemPiece)
        {
            switch (money)
            {
                case JClass.EMoneyType.eUnitPiece:
                    JDict.DictUnitInfo unitinfo_dict = Info.Unit.GetUnit(sID);

                    if (unitinfo_dict != null)
                    {
                        return_str = STR.Get("UI0044") + unitinfo_dict.m_strName;
                    }
                    break;


                case JClass.EMoneyType.eItem:
                    JDict.JDictItemInfo itemDict = Info.Item.GetItem(sID);
                    if (itemDict != null)
                    {
                        return_str = itemDict.m_strName;
                    }
                    break;

                case JClass.EMoneyType.eItemPiece:
                    JDict.JDictItemInfo itempieceinfo_dict = Info.Item.GetItem(sID);

                    if (itempieceinfo_dict != null)
                    {
                        return_str = STR.Get("UI0044") + itempieceinfo_dict.m_strName;
                    }
                    break;

                case JClass.EMoneyType.eConsumeItem:
                    JDict.JDictConsumeItemInfo consumeitem_dict = Info.ConsumeItem.GetConsumeItem(sID);
                    if (consumeitem_dict != null)
                    {
                        return_str = consumeitem_dict.m_strName;
                    }

                    break;

            }
        }
        else if (money > JClass.EMoneyType.eKillCount && money < JClass.EMoneyType.eMax)
        {
             return_str =MoneyInfo.GetTypeName(money);
        }

        return return_str;
    }

    void GetReward(short sQuestID)
    {
        // Ignores the placeholder id -1. No request is sent when CheckMoneyMaxAmount returns true
        // for the step's rewards.
        if (sQuestID == -1)
            return;

        if (Info.CheckMoneyMaxAmount(listRewardInfo))
            return;

        FenviDex.JNetClient.Obj.QuestReward_REQ(sQuestID);
    }

    /// <summary>
    /// A complete quest never shows the move button. A non-daily quest shows it only for the growth
    /// pack goal types, and only while that pack's purchase flag on the account is false. A daily
    /// quest shows it unless its goal is one of the two tower goals, or a daily cubic pack whose
    /// matching purchase flag is already true.
    /// </summary>
    private bool ShowMoveBtn(bool bComplete, JDict.JDictQuestInfo dict)
    {
        bool bShowMoveBtn = true;
        if(bComplete)
        {
            bShowMoveBtn = false;
        }
        else if (!dict.m_bDailyQuest)
        {
            if (dict.m_byGoalType == (int)EQuestGoalType.eQuest_growth_pack
                || dict.m_byGoalType == (int)EQuestGoalType.eQuest_growth_pack_vip)
            {
                if (Info.jAccountInfo.m_bChargeGrowthPack == true)
                {
                    bShowMoveBtn = false;
                }
            }
            else if (dict.m_byGoalType == (int)EQuestGoalType.eQuest_growth_pack2
                || dict.m_byGoalType == (int)EQuestGoalType.eQuest_growth_pack2_vip)
            {
                if (Info.jAccountInfo.m_bChargeGrowthPack2 == true)
                {
                    bShowMoveBtn = false;
                }
            }
            else if (dict.m_byGoalType == (int)EQuestGoalType.eQuest_growth_pack3
                || dict.m_byGoalType == (int)EQuestGoalType.eQuest_growth_pack3_vip)
            {
                if (Info.jAccountInfo.m_bChargeGrowthPack3 == true)
                {
                    bShowMoveBtn = false;
                }
            }
            else
            {
                bShowMoveBtn = false;
            }

        }
        else if (dict.m_byGoalType == (int)EQuestGoalType.eDaily_tower_play_count 
            || dict.m_byGoalType == (int)EQuestGoalType.eDaily_min_tower_floor_overtime)
        {
            bShowMoveBtn = false;            
        }
        else if (dict.m_byGoalType == (int)EQuestGoalType.eDaily_pack_cubic1
            && Info.jAccountInfo.m_jChargeDailyPack.m_bChargeValue1 == true)
        {
            bShowMoveBtn = false;
        }
        else if (dict.m_byGoalType == (int)EQuestGoalType.eDaily_pack_cubic2
            && Info.jAccountInfo.m_jChargeDailyPack.m_bChargeValue2 == true)
        {
            bShowMoveBtn = false;
        }
        return bShowMoveBtn;
    }

    /// <summary>
    /// For most goals, if the content's page object exists, the quest list is popped off the page
    /// stack to reveal that page. Otherwise the client enters the content scene or sends the
    /// request that opens its page. Goal types not listed do nothing.
    /// </summary>
    private void MoveContent(EQuestGoalType type)
    {
        switch (type)
        {
            case EQuestGoalType.eDaily_adv_dun_clear_count:
            case EQuestGoalType.eDaily_elite_dun_clear_count:
                // The zone page is reused only while it shows the adventure zone; otherwise the
                // adventure scene is entered.
                if (PageSelectZone.obj != null && Info.zoneType == Info.EZoneType.eAdventure)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    Info.EnterContentScene(EContentType.eAdventure);
                break;

            case EQuestGoalType.eDaily_equip_updgrade_count:
            case EQuestGoalType.eDaily_skill_level_up_count:
            case EQuestGoalType.eDaily_training_count:
                // These three goals open top bar popup 0, and only when a top bar exists.
                if (TopBar.obj)
                    TopBar.obj.OpenPopup(0);
                break;

            case EQuestGoalType.eDaily_labyrinth_join_count:
                if (PageLabyrinth.obj != null)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    Info.EnterContentScene(EContentType.eGreatMaze);
                break;

            case EQuestGoalType.eDaily_lenus_play_count:
                if (PageLenus.obj != null)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    FenviDex.JNetClient.Obj.LenusList_REQ();
                break;

            case EQuestGoalType.eDaily_guild_donate_count:
                if (PageGuildInfo.obj != null)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    FenviDex.JNetClient.Obj.GuildList_REQ();
                break;

            case EQuestGoalType.eDaily_abyss_play_count:
                // The zone page is reused only while it shows the abyss zone; otherwise the abyss
                // list is requested.
                if (PageSelectZone.obj != null && Info.zoneType == Info.EZoneType.eAbyss)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    FenviDex.JNetClient.Obj.AbyssList_REQ();
                break;

            case EQuestGoalType.eDaily_arena_paly_count:
                if (PageArena.obj != null)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    FenviDex.JNetClient.Obj.ArenaList_REQ();
                break;

            case EQuestGoalType.eDaily_mine_harvest_count:
                if (PageDwarvenMine.obj != null)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    FenviDex.JNetClient.Obj.MineGatherStateGet_REQ();
                break;

            case EQuestGoalType.eDaily_gold_by_cubic:
                if (TopBar.obj)
                    TopBar.BuyGold();
                break;

            case EQuestGoalType.eDaily_random_buy_count:
                if (PageDimension.obj != null)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    FenviDex.JNetClient.Obj.PremDimPullList_REQ();
                break;

            // Both daily pack goals clear the static flag on PageEventList before requesting the
            // event list.
            case EQuestGoalType.eDaily_pack_cubic1:
            case EQuestGoalType.eDaily_pack_cubic2:
                PageEventList.bOpenFromAccrueConnect = false;
                FenviDex.JNetClient.Obj.EventList_REQ();
                break;

            case EQuestGoalType.eQuest_growth_pack:
            case EQuestGoalType.eQuest_growth_pack2:
            case EQuestGoalType.eQuest_growth_pack3:

            case EQuestGoalType.eQuest_growth_pack_vip:
            case EQuestGoalType.eQuest_growth_pack2_vip:
            case EQuestGoalType.eQuest_growth_pack3_vip:

                // Growth pack goals open the growth pack popup and start it on pack 1, 2 or 3. A
                // VIP goal maps to the same number as its plain counterpart, so
                // eQuest_growth_pack2_vip gives 2.
                PageEventGrowthPack pageGrowth = (PageEventGrowthPack)PageMgr.Add("PopupEventGrowthPack");
                int packNum = 0;
                if (type == EQuestGoalType.eQuest_growth_pack)
                    packNum = 1;
                else if (type == EQuestGoalType.eQuest_growth_pack2)
                    packNum = 2;
                else if (type == EQuestGoalType.eQuest_growth_pack3)
                    packNum = 3;
                else if (type == EQuestGoalType.eQuest_growth_pack_vip)
                    packNum = 1;
                else if (type == EQuestGoalType.eQuest_growth_pack2_vip)
                    packNum = 2;
                else if (type == EQuestGoalType.eQuest_growth_pack3_vip)
                    packNum = 3;

                if (packNum <= 0)
                    return;

                pageGrowth.Init(packNum);
                break;


            case EQuestGoalType.eDaily_gogi_buy:
                if (TopBar.obj)
                    TopBar.BuyGogi();
                break;

            case EQuestGoalType.eDaily_raid_dun_clear_count:
                if (PageRaid.obj != null)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    FenviDex.JNetClient.Obj.BossList_REQ();
                break;

            case EQuestGoalType.eDaily_tower_play_count:
                if (PageTower.obj != null)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                   FenviDex.JNetClient.Obj.TowerEnter();
                break;

            case EQuestGoalType.eDaily_Letti_play_count:
                if (PageLettiArena.obj != null)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    FenviDex.JNetClient.Obj.LettiArena_List_REQ();
                break;

            case EQuestGoalType.eDaily_HeltantDef_play_count:
                // Like the others, this branch removes the quest list.
                if (PageHeltantDefence.obj != null)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    FenviDex.JNetClient.Obj.HeltantDefList_REQ();
                break;

            case EQuestGoalType.eDaily_EternityForest_play_count:
                if (PageEternityForest.obj != null)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    FenviDex.JNetClient.Obj.EternityForestList_REQ();
                break;
        }
    }


}
