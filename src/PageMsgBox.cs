/*
 * Runs a reusable message box. Callers set the title, body and button labels, either through the
 * setters or through option strings that InterpretOption parses, and each button is bound to a
 * command string. A button press hands its command to ExcuteCommand, which splits it on commas and
 * switches on the first part. A case then calls another page, sends a network request or closes a
 * box, and anything not ended with a return goes on to the base page's handler. The static obj
 * points at the most recently enabled box, which several commands use to close it. The last button
 * setter called decides what the X button and cmdEscape run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JDefine;
using JDict;
using JEnum;
using JClass;

public class PageMsgBox : PageTiny
{
    /// <summary>
    /// Set on every OnEnable, so with several boxes alive it names the one enabled last. OnDestroy
    /// clears it only while it still points at the box being destroyed, so destroying an older box
    /// does not drop a newer box's reference.
    /// </summary>
    public static PageMsgBox obj = null;
    public Text title = null;
    public Text text = null;
    public Text yes = null;
    public Text no = null;
    public Button btnYes = null;
    public Button btnNo = null;
    public Button btnX = null;
    public RectTransform board = null;
    public RectTransform inner = null;
    public bool notRemove = false;
    void OnEnable()
    {
        obj = this;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == this)
            obj = null;
    }
    protected override void Awake()
    {
        base.Awake();
        // Until a button setter replaces it, the X button runs close_page. Each setter first calls
        // RemoveAllListeners on btnX, so only one command is wired to it at a time.
        btnX.onClick.AddListener(delegate ()
        {
            ExcuteCommand("close_page");
        });
    }

    public void SetTitle(string str)
    {
        // The argument is a key looked up through STR.Get, not the display text itself.
        title.text = STR.Get(str);
    }

    public void SetText(string str)
    {
        text.text = STR.Get(str);
        // The board grows only by the amount the text plus a 58-unit margin overflows the inner
        // area. With preferredHeight 300 and an inner height of 320, 358 exceeds 320 and the board
        // gains 38; with preferredHeight 200 nothing changes. The growth is added to the board's
        // current height, so it builds on any earlier resize.
        board.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, board.rect.height + 
            (text.preferredHeight + 58f > inner.rect.height ? text.preferredHeight + 58f - inner.rect.height : 0f));
    }

    public void SetBtnYes(string str, string cmd)
    {
        yes.text = STR.Get(str);
        // An empty or null command becomes "nothing", so the listener forwards a real command
        // string to ExcuteCommand.
        if (string.IsNullOrEmpty(cmd))
            cmd = "nothing";
        // Rebinding X here makes the close button run the same command as Yes. If SetBtnNo is
        // called afterwards, it takes over both the X button and cmdEscape.
        btnX.onClick.RemoveAllListeners();
        btnX.onClick.AddListener(delegate ()
        {
            ExcuteCommand(cmd);
        });
        // The delegate captures this call's cmd, so the command is fixed at the moment the setter
        // runs.
        btnYes.onClick.AddListener(delegate ()
        {
            ExcuteCommand(cmd);
        });
        this.cmdEscape = cmd;
    }

    public void SetBtnNo(string str, string cmd)
    {
        // Mirrors the Yes button across x = 0 from the No button: with btnNo at x = 150, btnYes
        // moves to x = -150, so the pair sits symmetrically once No is shown.
        Vector2 anchoredPosition = ((RectTransform)btnYes.transform).anchoredPosition;
        anchoredPosition.x = -((RectTransform)btnNo.transform).anchoredPosition.x;
        ((RectTransform)btnYes.transform).anchoredPosition = anchoredPosition;
        btnNo.gameObject.SetActive(true);
        no.text = STR.Get(str);
        if (string.IsNullOrEmpty(cmd))
            cmd = "nothing";
        // X now runs the No command, so dismissing the box counts as declining.
        btnX.onClick.RemoveAllListeners();
        btnX.onClick.AddListener(delegate ()
        {
            ExcuteCommand(cmd);
        });
        btnNo.onClick.AddListener(delegate ()
        {
            ExcuteCommand(cmd);
        });
        this.cmdEscape = cmd;
    }

    /// <summary>
    /// Changes only the X button and cmdEscape; the labelled buttons keep whatever they were given.
    /// </summary>
    public void SetBtnX(string cmd)
    {
        if (string.IsNullOrEmpty(cmd))
            cmd = "nothing";
        btnX.onClick.RemoveAllListeners();
        btnX.onClick.AddListener(delegate ()
        {
            ExcuteCommand(cmd);
        });
        this.cmdEscape = cmd;
    }

    public void SetConfirm(string desc, string cmd)
    {
        // Fills a preset confirmation layout. The title and Yes label use fixed keys, only the
        // body comes from the caller, and the body resize follows the same overflow rule as
        // SetText.
        title.text = STR.Get("UI0116");
        text.text = STR.Get(desc);
        yes.text = STR.Get("UI0003");
        board.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, board.rect.height + 
            (text.preferredHeight + 58f > inner.rect.height ? text.preferredHeight + 58f - inner.rect.height : 0f));

        if (string.IsNullOrEmpty(cmd))
            cmd = "nothing";
        // As in SetBtnYes, X and Yes share the command, so closing the box confirms unless a later
        // setter rebinds X.
        btnX.onClick.RemoveAllListeners();
        btnX.onClick.AddListener(delegate ()
        {
            ExcuteCommand(cmd);
        });
        btnYes.onClick.AddListener(delegate ()
        {
            ExcuteCommand(cmd);
        });
        this.cmdEscape = cmd;
    }

    // The one-argument setters give the button no command of its own: it runs "nothing", which
    // closes the box through auto_close.
    public void SetBtnYes(string str)
    {
        SetBtnYes(str, null);
    }

    public void SetBtnNo(string str)
    {
        SetBtnNo(str, null);
    }

    public void SetBtnX()
    {
        SetBtnX(null);
    }

    public void SetConfirm(string desc)
    {
        SetConfirm(desc, null);
    }

    public void SetWidth(float width)
    {
        // Widths under 700 are ignored rather than clamped: SetWidth(600) leaves the board
        // unchanged, while SetWidth(800) sets it to 800.
        if (width < 700f)
            return;
        board.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
    }

    public void SetHeight(float height)
    {
        // Same rule as SetWidth with a 450 floor. A height set here replaces any growth SetText
        // added earlier, and a later SetText grows from this height.
        if (height < 450f)
            return;
        board.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
    }

    public override void InterpretOption(string opt)
    {
        // Each option is a known prefix followed by its value, and the Substring offsets equal the
        // prefix lengths (6 for "Title:", 5 for "Text:"). Options with no known prefix are
        // ignored.
        if (opt.StartsWith("Title:"))
        {
            SetTitle(opt.Substring(6));
        }
        else if (opt.StartsWith("Text:"))
        {
            SetText(opt.Substring(5));
        }
        else if (opt.StartsWith("BtnYes:"))
        {
            // The value is a label key and a command separated by '/'. "BtnYes:OK/finish_sell"
            // gives label OK and command finish_sell, while "BtnYes:OK" yields one element, so the
            // command falls back to "nothing". Parts after the second are dropped, so a command
            // cannot contain '/' but can carry comma arguments.
            string[] elements = opt.Substring(7).Split(new char[] { '/' });
            if (elements.Length > 1)
                SetBtnYes(elements[0], elements[1]);
            else if (elements.Length > 0)
                SetBtnYes(elements[0], null);
        }
        else if (opt.StartsWith("BtnNo:"))
        {
            // Same format as BtnYes. Wiring a No button also moves the Yes button and rebinds X to
            // the No command.
            string[] elements = opt.Substring(6).Split(new char[] { '/' });
            if (elements.Length > 1)
                SetBtnNo(elements[0], elements[1]);
            else if (elements.Length > 0)
                SetBtnNo(elements[0], null);
        }
    }

    static Dictionary<string, int> mapStr2Err;
    static Dictionary<string, int> mapErr2Str;

    void FinishBuyConsumeItem(short consumeItemID, int count)
    {
        JDictConsumeItemInfo info = Info.ConsumeItem.GetConsumeItem(consumeItemID);
        // The cost is unit price times count, checked against the cubic balance. A price of 50 and
        // a count of 3 needs 150 cubic; a smaller balance shows the shortfall popup and sends
        // nothing.
        if (Info.jAccountInfo.m_nCubic < info.m_nCubicPrice * count)
        {
            PageMgr.AddNotEnoughCubic();
            return;
        }
        // When CheckMoneyMaxAmount returns true, the purchase stops here without a request.
        if (Info.CheckMoneyMaxAmount(EMoneyType.eConsumeItem, consumeItemID, count))
            return;
        FenviDex.JNetClient.Obj.ConsumeItemBuy_REQ(consumeItemID, count);
    }

    void FinishBuyCostume(short costumeID)
    {
        FenviDex.JNetClient.Obj.CostumeBuy_REQ(costumeID);
    }

    void FinishUpgradeCostume(short costumeID, int sellPrice)
    {
        JDictCostumeInfo info = Info.Costume.GetCostumeInfo(costumeID);
        // An unknown costume ID ends the upgrade here without any message.
        if (info == null)
            return;

        // The balance is read in the costume's own currency and compared with the price carried in
        // the command string, not a price taken from the costume info. A cubic shortfall opens the
        // dedicated popup; other currencies show a system message.
        if (Info.jAccountInfo.GetMoneyVal(info.m_eMoneyType) < sellPrice)
        {
            if (info.m_eMoneyType == EMoneyType.eCubic)
                PageMgr.AddNotEnoughCubic();
            else
                PageMgr.AddSystemMessage(STR.Get("eFRET_MONEY_NOT_ENOUGH"));
            return;
        }

        FenviDex.JNetClient.Obj.CostumeUpgrade_REQ(costumeID);
    }

    /// <summary>
    /// Both joker conversions forward the unit and count from the command straight to the request,
    /// with no balance check here.
    /// </summary>
    void FinishBuyJokerPiece(long unitUID, int nCount)
    {
        FenviDex.JNetClient.Obj.UnitJokerConversion_REQ(unitUID, nCount);
    }

    void FinishBuyLowerJokerPiece(long unitUID, int nCount)
    {
        FenviDex.JNetClient.Obj.UnitLowerJokerConversion_REQ(unitUID, nCount);
    }

    public override void ExcuteCommand(string cmd)
    {
        // Commands are comma-separated with the name first: "finish_buy_consume_item,12,3" calls
        // FinishBuyConsumeItem with ID 12 and count 3. Arguments are read by index without checks,
        // so a missing one throws, and so does text that Convert or Parse cannot read.
        string[] elements = cmd.Split(new char[] { ',' });
        // Cases ending in return are handled completely here. Cases ending in break fall through
        // to base.ExcuteCommand with cmd, which is still the full original string unless the case
        // reassigned it.
        switch (elements[0])
        {
            // The command is rewritten to ">GreatMaze", and the base handler receives that string
            // instead.
            case "labyrinth_cancel":
                cmd = ">GreatMaze"; break;
            case "finish_growth":
                PageUnitInfo.obj.FinishGrowth(); return;
            case "finish_unit_promotion":
                PageUnitInfo.obj.FinishPromotion(); return;
            case "finish_unit_awaken":
                PageUnitPieceInfo.obj.FinishAwakenFinish(); break;
            case "finish_buy_skillpt":
                PageUnitInfo.obj.FinishBuySkillPoint(); return;
            case "finish_buy_gogi":
                TopBar.FinishBuyGogi(); return;
            case "finish_buy_consume_item":
                FinishBuyConsumeItem(System.Convert.ToInt16(elements[1]), System.Convert.ToInt32(elements[2])); return;
            case "finish_refresh_shop":
                PageShop.obj.FinishRefresh(); return;
            case "finish_buy_arena_play_cnt":
                PageArena.obj.FinishBuyArenaPlayCnt(); return;
            case "finish_buy_lenus_play_cnt":
                PageLenus.obj.FinishBuyLenusPlayCnt(); return;
            case "finish_buy_limit_dun_init":
                PageDunInfo.FinishBuyDunPlayCount(System.Convert.ToByte(elements[1]), System.Convert.ToInt16(elements[2])); return;
            case "finish_buy_raid_play_cnt":
                PageRaid.obj.FinishBuyRaidPlayCnt(); return;
            case "finish_buy_costume":
                FinishBuyCostume(System.Convert.ToInt16(elements[1])); return;
            case "finish_upgrade_costume":
                FinishUpgradeCostume(System.Convert.ToInt16(elements[1]), System.Convert.ToInt32(elements[2])); return;
            case "finish_use_jokerpiece":
                FinishBuyJokerPiece(System.Convert.ToInt64(elements[1]), System.Convert.ToInt32(elements[2])); return;
            case "finish_arena_set_defence_party":
                PageArenaSetParty.obj.FinishDefenceTeam(); return;
            case "finish_start_arena":
                PageArenaSetParty.obj.FinishStartArena(); return;
            case "guild_skill_select":
                // Sends the chosen index, then the break also passes the full original command to
                // the base handler.
                FenviDex.JNetClient.Obj.GuildSkillIdxSel_REQ(System.Convert.ToByte(elements[1])); break;
            case "gahter_harvest":
                FenviDex.JNetClient.Obj.MineGatherHarvest_REQ(System.Convert.ToInt64(elements[1])); return;
            case "finish_abyss_reset": PageSelectZone.obj.FinishAbyssReset(); return;
            case "finish_guild_out":
                PageGuildPersonInfo.obj.FinishGuildKick(); return;
            case "finish_delegate_master":
                PageGuildPersonInfo.obj.FinishDelegateMaster(); return;
            case "finish_delegate_submaster_appoint":
                PageGuildPersonInfo.obj.FinishDelegateSubmasterAppoint(); return;
            case "finish_delegate_submaster_cancel":
                PageGuildPersonInfo.obj.FinishDelegateSubmasterCancel(); return;
            case "finish_buy_randombox":
                FenviDex.JNetClient.Obj.RandomBoxBuy_REQ(elements[1]); return;
            case "finish_buy_tower_enter_count":
                FenviDex.JNetClient.Obj.TowerPlayBuy(); return;
            case "finish_buy_tower_buff":
                FenviDex.JNetClient.Obj.TowerShopBuffBuy(System.Convert.ToInt16(elements[1])); return;
            case "finish_tower_reward_open":
                FenviDex.JNetClient.Obj.TowerRewardOpen(System.Convert.ToInt16(elements[1])); return;
            case "finish_buy_letti_enter_count":
                FenviDex.JNetClient.Obj.LettiArenaPlayBuy(); return;
            case "guild_war_change_position":
                FenviDex.JNetClient.Obj.GWarJobChange_REQ(int.Parse(elements[1]), byte.Parse(elements[2])); return;
            case "guild_war_match_cancel":
                // A waiting popup is pushed before the guild-war request, with timeout_cmd set so
                // that its timeout runs "nothing".
                PageWaiting page0 = (PageWaiting)PageMgr.Add("PopupWaiting");
                page0.timeout_cmd = "nothing";
                FenviDex.JGuildClient.Obj.GWarMatchCancel_REQ(); return;
            case "guild_war_match_start":
                PageWaiting page1 = (PageWaiting)PageMgr.Add("PopupWaiting");
                page1.timeout_cmd = "nothing";
                FenviDex.JGuildClient.Obj.GWarMatchApply_REQ(System.Convert.ToByte(elements[1]), System.Convert.ToByte(elements[2])); return;
            case "battle_guild_war_exit":
                // The leave request and shutdown run only when a guild client exists and is
                // connected; the change to the Guild scene happens either way.
                if (FenviDex.JGuildClient.Obj != null && FenviDex.JGuildClient.Obj.IsConnected())
                {
                    FenviDex.JGuildClient.Obj.GWarBattleLeave_REQ();
                    FenviDex.JGuildClient.Obj.Shutdown();
                }
                // Guild chat read counts are synced before the scene changes, but only when the
                // read and saved counts differ.
                if (Info.nFinalReadGuildChatCnt != Info.nFinalSaveReadGuildChatCnt)
                    Info.ReadGuildChat();
                PageMgr.LoadScene("Guild"); return;
            case "one_click_equip_promotion":
                PageUnitInfo.obj.OneClickEquipPromotion();
                return;
            case "one_click_all_equip_levelup":
                PageUnitInfo.obj.OneClickAllEquipLevelUp();
                return;
            case "one_click_all_equip_promotion":
                PageUnitInfo.obj.OneClickAllEquipPromotion();
                return;
            case "open_charge":
                // obj is tested with Unity's object truthiness, which is false for a destroyed box
                // as well as for null. It closes the most recently enabled box, which need not be
                // this one.
                if (obj)
                    PageMgr.RemoveTop(obj);
                PageVIP.OpenPopup(0);
                return;
            case "finish_buy_confirm":
                // The second element picks the page that completes the purchase, and the third is
                // the product number. Any other kind matches nothing, and the command ends
                // quietly.
                switch(elements[1])
                {
                    case "vip_product":
                        PageVIP.obj.FinishBuyVIPProduct(int.Parse(elements[2])); break;
                    case "dimension":
                        PageDimension.obj.FinishPurchase(int.Parse(elements[2])); break;
                }
                return;
            case "do_account_link":
                // Without the option page nothing happens, and the box stays open.
                if (PageSystemOption.obj != null)
                {
                    // 메시지박스 종료시 바인딩 응답 플래그 클리어
                    PageSystemOption.obj.recieveAck = true;
                    PageSystemOption.obj.recieveError = JEvtSys.JError.eFRET_OK;
                    PageMgr.RemoveTop(this);
                }
                return;
            case "logout":
                // The external logout comes before the restart request, and the box is then
                // removed.
                Info.ExternLogout();
                VBPlugin.Obj.AppRestartWithSavePlayerPrefs();
                PageMgr.RemoveTop(this);
                return;
            case "app_restart":
                VBPlugin.Obj.AppRestartWithSavePlayerPrefs();
                PageMgr.RemoveTop(this);
                return;
            case "cancel_login":
                if (PageHome.obj != null)
                {
                    PageHome.obj.LoginFail(false, string.Empty);
                    PageMgr.RemoveTop(this);
                }
                return;
            case "move_review":
                // elements[1] is the address to open, so it cannot contain a comma. The review
                // flag is stored as 3 here and as 2 by cancel_review, and the reward request goes
                // out after the box is removed.
                Application.OpenURL(elements[1]);
                PlayerPrefs.SetInt("check_review", 3);
                PageMgr.RemoveTop(this);

                FenviDex.JNetClient.Obj.ReviewReward_REQ();
                return;
            case "cancel_review":
                PlayerPrefs.SetInt("check_review", 2);
                // Rewritten to "nothing", so the base handler receives that instead of
                // cancel_review.
                cmd = "nothing";
                break;
            case "start_tutorial_battle":
                FenviDex.JNetClient.Obj.StartTutorialBattle(); break;
            case "enter_contents_gate":
                FenviDex.JNetClient.Obj.EnterContentsGate(); break;
            case "open_vip_benefit":
                // RemoveTop is called without naming a page, then the VIP popup opens with the
                // byte value given in the command.
                PageMgr.RemoveTop();
                PageVIP.OpenPopup(byte.Parse(elements[1]));
                break;
            case "recipt_carnival_evt_reward":
                FenviDex.JNetClient.Obj.EventRewardRecipt_REQ(short.Parse(elements[1]), byte.Parse(elements[2]), byte.Parse(elements[3])); return;
            case "move_guild_war":
                // With the guild info page open, the war connection starts at once. Otherwise, if
                // the guild war page is not already open, a flag is set and the guild list is
                // requested; with the war page open, nothing happens.
                if (PageGuildInfo.obj)
                    Info.ConnectGuildWar();
                else if (PageGuildWar.obj == null)
                {
                    Info.auto_move_guildwar = true;
                    FenviDex.JNetClient.Obj.GuildList_REQ();
                }
                return;
            case "level_up_training_center":
                PageTraining.obj.FinishLvUpCenter();
                return;
            case "start_training":
                PageTraining.obj.FinishStartTraining(byte.Parse(elements[1]));
                return;
            case "save_training":
                PageTraining.obj.FinishSave();
                return;
            case "finish_start_auto":
                PageAutoTraining.obj.FinishStartAuto();
                return;
            case "guest_login":
                // The guest_ cases remove the box first, then resume their flow on the target page
                // only if that page still exists.
                PageMgr.RemoveTop(this);
                if (PageSelectLoginType.obj)
                    PageSelectLoginType.obj.SetLoginType(ELoginType.eGuest);
                return;
            case "guest_confirm_charge":
                PageMgr.RemoveTop(this);
                if (PageConfirmCharge.obj)
                    PageConfirmCharge.obj.ChargeStart();
                return;
            case "guest_charge_growth_pack":
                PageMgr.RemoveTop(this);
                if (PageEventGrowthPack.obj)
                    PageEventGrowthPack.obj.ChargePackStart();
                return;
            case "guest_charge_pack_ad":
                PageMgr.RemoveTop(this);
                if (PageAdvertise.obj)
                    PageAdvertise.obj.ChargeStart(elements[1]);
                return;
            case "guest_charge_period_pack":
                PageMgr.RemoveTop(this);
                if (PageAdvertise.obj)
                    PageAdvertise.obj.ChargeStartPeriod(elements[1]);
                return;
            case "guest_connect_other_account":
                PageMgr.RemoveTop(this);
                // Opens the system options popup and selects tab 2.
                PageSystemOption pageOption1 = (PageSystemOption)PageMgr.Add("PopupSystemOption");
                pageOption1.SelectTab(2);
                return;
            case "finish_sell":
                if (PageItemSell.obj)
                    PageItemSell.obj.FinishSell();
                return;
            case "open_help_url":
                // Opens a fixed help page in the in-app web view without removing the box here.
                PageWebView.OpenURL("http://help.game.example");
                return;
            case "tower_next_floor":
                if (obj)
                    PageMgr.RemoveTop(obj);
                FenviDex.JNetClient.Obj.TowerShopFloorFinish(PageTower.curFloor);
                return;
            case "tower_hire_other_unit":
                // The box is removed before the balance check, so on a shortfall the not-enough
                // popup takes its place. With a limit of 100 and a balance of 80, no hire request
                // is sent.
                long targetUserID = long.Parse(elements[1]);
                int ownLimitCubic = int.Parse(elements[2]);
                if (obj)
                    PageMgr.RemoveTop(obj);
                if (Info.jAccountInfo.m_nCubic < ownLimitCubic)
                {
                    PageMgr.AddNotEnoughCubic();
                    return;
                }
                else
                    FenviDex.JNetClient.Obj.TowerHelperEmploy(targetUserID);
                return;
            case "gather_auto_reward":
                if(PageDwarvenMine.obj)
                    PageDwarvenMine.obj.GetGatherAutoReward();
                PageMgr.RemoveTop(this);
                return;
            case "confirm_letti_start":
                if(PageSetPartyLettiArena.obj)
                    PageSetPartyLettiArena.obj.ConfirmStartBattle();
                PageMgr.RemoveTop(this);
                return;
            case "confirm_letti_swap_history_party":
                if (PageLettiArenaHistoryInfo.obj)
                    PageLettiArenaHistoryInfo.obj.ConfirmSwapCurParty();
                PageMgr.RemoveTop(this);
                return;
            case "skirmish_exit":
                // Same exit path as battle_guild_war_exit, but without the leave request or the
                // chat sync.
                if (FenviDex.JGuildClient.Obj != null && FenviDex.JGuildClient.Obj.IsConnected())
                {
                    FenviDex.JGuildClient.Obj.Shutdown();
                }
                PageMgr.LoadScene("Guild"); return;
            case "confirm_awake_start":
                // Both awake confirmations close obj, the most recently enabled box, before
                // calling the unit piece page.
                PageMgr.RemoveTop(obj);
                PageUnitPieceInfo.obj.ConfirmAwakeStart();
                return;
            case "confirm_awake_cancel":
                PageMgr.RemoveTop(obj);
                PageUnitPieceInfo.obj.ConfirmAwakeCancel();
                return;
            case "finish_guild_raid_open":
                if(PageSelectZone.obj)
                    PageSelectZone.obj.FinishGuildRaidOpen();
                return;
            case "finish_guild_raid_charge_play_cnt":
                if (PageSelectZone.obj)
                    PageSelectZone.obj.FinishGuildRaidChargePlayCnt();
                return;
            case "init_guild_raid":
                FenviDex.JNetClient.Obj.GuildRaidList_REQ();
                return;
            case "guild_raid_open_party":
                if (PageGuildRaidDunInfo.obj)
                    PageGuildRaidDunInfo.obj.OpenParty();
                return;
            case "confirm_letti_auto_start":
                if (PageLettiAuto.obj)
                    PageLettiAuto.obj.LettiArenaAutoStart();
                PageMgr.RemoveTop(this);
                return;
            case "finish_world_raid_charge_play_cnt":
                if (PageRaid.obj)
                    PageRaid.obj.FinishWorldRaidChargePlayCnt();
                return;
            case "finish_world_raid_buff_upgrade":
                if (PageWorldRaidBuffUpgrade.obj)
                    PageWorldRaidBuffUpgrade.obj.FinishBuffUpgrade();
                return;
            case "finish_growth_spirit":
                if (PageSpiritInfo.obj)
                    PageSpiritInfo.obj.SpiritFinishGrowth();
                return;
            case "finish_summon_spirit":
                if (PageSpiritInfo.obj)
                    PageSpiritInfo.obj.SpiritSummonFinish();
                return;
            case "tribute_another_member":
                // targetLevel is parsed as int and then cast to byte, so values above 255 wrap:
                // 300 becomes 44.
                int unitGrade = int.Parse(elements[1]);
                int targetLevel = int.Parse(elements[2]);

                FenviDex.JNetClient.Obj.GuildTribute_REQ(unitGrade, (byte)targetLevel);
                return;
            case "finish_heltant_def_buy_play_cnt":
                if (PageHeltantDefence.obj)
                    PageHeltantDefence.obj.FinishHeltantDefBuyPlayCnt();
                return;
            case "finish_use_lower_jokerpiece":
                FinishBuyLowerJokerPiece(System.Convert.ToInt64(elements[1]), System.Convert.ToInt32(elements[2])); return;
            case "send_heltant_def_list":
                FenviDex.JNetClient.Obj.HeltantDefList_REQ();
                return;
            case "confirm_heltant_def_auto_start":
                if (PageHeltantDefAuto.obj)
                    PageHeltantDefAuto.obj.HeltantAutoStart();
                PageMgr.RemoveTop(this);
                return;
            case "finish_auto_battle":
                // The result popup is added first, and this box is removed after it.
                PageMgr.Add("PopupAutoBattleResult");
                PageMgr.RemoveTop(this);
                return;
            case "finish_refresh_tower_shop":
                if (PageTowerShop.obj != null)
                    PageTowerShop.obj.FinishRefreshList();
                return;
            case "finish_decompose":
                if (PageItemDecompose.obj)
                    PageItemDecompose.obj.FinishDecompose();
                return;
            case "finish_continuous_using":
                Info.ContinuousDropResult();
                PageMgr.RemoveTop(this);
                return;
            case "finish_making_item":
                if (PageInven.obj)
                    PageInven.obj.FinishMakingItem(int.Parse(elements[1]));
                return;
            case "start_training_free_item":
                PageTraining.obj.FinishStartTraining(byte.Parse(elements[1]));
                return;
            case "finish_eternity_forest_change_grade":
                PageMgr.RemoveTop(this);
                FenviDex.JNetClient.Obj.EternityForestGradeChange_REQ(byte.Parse(elements[1]), byte.Parse(elements[2]));
                return;
            case "change_language_app_restart":
                // The language index is written before the restart is requested.
                PlayerPrefs.SetInt(STR.PlayerPrefsLanguage, int.Parse(elements[1]));
                VBPlugin.Obj.AppRestartWithSavePlayerPrefs();
                PageMgr.RemoveTop(this);
                return;
            case "server_trans":
                // Without the transfer page the command ends, and the box stays open.
                if (PageServerTransfer.obj == null)
                    return;
                PageServerTransfer.obj.FinishServerTrans();
                PageMgr.RemoveTop(this);
                return;
            case "quick_server_trans":
                // The box closes whether or not the player holds a transfer item; with none, a
                // system message is shown instead of the list request.
                if (Info.GetConsumeItemCnt(EConsumeItemType.eServerTransfer) > 0)
                {
                    FenviDex.JNetClient.Obj.ServerTransferList_REQ();
                }
                else
                {
                    PageMgr.AddSystemMessage(STR.Get("UI2227"));
                }
                PageMgr.RemoveTop(this);
                return;
            case "quick_guild":
                if (PageGuildInfo.obj == null)
                    FenviDex.JNetClient.Obj.GuildList_REQ();
                PageMgr.RemoveTop(this);
                return;
            case "join_gf365":
                string inputGameRegId = elements[1];
                // Re-entering the ID already on the account shows a message and keeps the box
                // open; any other ID is sent, and the box closes.
                if (inputGameRegId == Info.jAccountInfo.m_strGFGameRegId)
                {
                    PageMgr.AddSystemMessage("eFRER_GF365_GAMEREGID_EXIST");
                    return;
                }
                FenviDex.JNetClient.Obj.GF365JoinREQ(inputGameRegId);
                PageMgr.RemoveTop(this);
                return;
            case "finish_lenus_start_matching":
                PageMgr.RemoveTop(this);
                PageMgr.Add("PopupLenusMatching");
                return;
            case "cancle_lenus_start_matching":
                // Declining the match clears the high-ping flag before closing the box.
                Info.isHighPingPVP = false;
                PageMgr.RemoveTop(this);
                return;
            case "go_play_friend_pvp":
                PageMgr.RemoveTop(this);
                // The box is removed before the friend PvP starts, with elements[1] passed as its
                // target.
                Info.GoPlayFriendPVP(elements[1]);
                return;
        }
        // Reached by commands not matched above and by cases that end in break. This includes
        // close_page and "nothing", which the button wiring can produce.
        base.ExcuteCommand(cmd);
    }
}
