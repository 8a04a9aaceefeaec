/*
 * Fills one row of an achievement list from a dictionary entry, the player's progress record and a
 * current count. SetAchieveInfo sets the title, description, reward text and icon, the progress
 * gauge and the two buttons, and it binds the buttons to GetReward and MoveContent. An entry whose
 * ID is -1 turns the row into a grey, empty placeholder instead. listRewardInfo is replaced on
 * each SetAchieveInfo call and read later by GetReward, so a click checks the rewards of the last
 * entry shown. MoveContent either closes the quest list when the matching page is already open, or
 * opens or requests that content.
 */
using System.Collections.Generic;
using JClass;
using UnityEngine;
using UnityEngine.UI;

public class AchieveElt : MonoBehaviour
{
    public Text txtTitle;
    public Text txtDesc;
    public Text txtReward;
    public Text txtProgCnt;
    public Button btnReward;
    public Button btnMove;
    /// <summary>
    /// Found in Awake under the child named "Slot". It shows one reward only: the one at index 0,
    /// and only when that reward's type is not 0.
    /// </summary>
    private DynamicSlot rewardIcon;
    public Image imgGauge;
    /// <summary>
    /// Replaced by every SetAchieveInfo call. GetReward passes it to the money cap check.
    /// </summary>
    private List<JRewardInfo> listRewardInfo = new List<JRewardInfo>();
    /// <summary>
    /// Captured in Awake from the row's own Image, so a row that was once tinted grey as a
    /// placeholder can get its colour back when it is reused for a real entry.
    /// </summary>
    private Color defaultColor;
    void Awake()
    {
        rewardIcon = Any.CHILD<DynamicSlot>(gameObject, "Slot");
        defaultColor = GetComponent<Image>().color;
    }

    public void SetAchieveInfo(JDict.JDictAchieveInfo dictAchieveInfo, JClass.JAchieveInfo jAchieveInfo, int typeCurCnt)
    {
        
        // ID -1 marks an empty slot. The row is greyed at half alpha and every child is hidden,
        // and the method returns before the button listeners are replaced.
        if(dictAchieveInfo.m_sAchieveID == -1)
        {
            GetComponent<Image>().color = new Color(0.5f,0.5f,0.5f,0.5f);
            
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
            return;
        }
        // The colour and the children are restored on every real entry, because the same row may
        // have been a placeholder before.
        GetComponent<Image>().color = defaultColor;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
        string t1 = string.Empty;
        string t2 = string.Empty;

        Info.GetAchieveNameAndDesc(dictAchieveInfo, ref t1, ref t2);

        txtTitle.text = t1;
        txtDesc.text = t2;

        // Clamped to at least 1 so the division below never divides by zero. For example, m_nValue
        // 0 with a count of 3 shows "3/1" and a full gauge.
        int targetCnt = Mathf.Max(dictAchieveInfo.m_nValue, 1);
        string cntStr = string.Empty;
        
        // A missing progress record counts as not complete.
        bool isComplete = jAchieveInfo != null && jAchieveInfo.m_bComplete;


        // A true result means the move button is shown. Complete gives a hidden move button and an
        // enabled reward button. Incomplete on a movable type shows only the move button.
        // Incomplete on one of the three excluded types shows the reward button, but UIEnabler
        // disables it.
        var hideButton = ShowMoveBtn(isComplete, dictAchieveInfo);
        btnMove.gameObject.SetActive(hideButton);
        btnReward.gameObject.SetActive(isComplete || !hideButton);
        UIEnabler.Set(btnReward.gameObject, isComplete && !hideButton);

        listRewardInfo = dictAchieveInfo.GetRewards();

        string rewardStr = string.Empty;

        // Builds a reward string such as "A x 2,B x 5". Entries of type 0 are skipped, and the
        // comma is added based on the index alone.
        for (int i = 0; i < listRewardInfo.Count; i++)
        {
            byte rewardType = listRewardInfo[i].m_byRewardType;
            int rewardValue = listRewardInfo[i].m_nRewardValue;

            if (rewardType == 0)
                continue;

            var tempRewardInfo = new JRewardInfo();

            tempRewardInfo.m_byRewardType = rewardType;
            tempRewardInfo.m_nRewardValue = rewardValue;

            tempRewardInfo.m_sRewardID = listRewardInfo[i].m_sRewardID;

            string tempRewardStr = string.Empty;

            if (rewardType != 0 && i > 0)
            {
                tempRewardStr = ",";
            }

            // GetRewardName returns an empty name for types it does not map, which leaves text
            // such as " x 5".
            tempRewardStr += GetRewardName((EMoneyType)rewardType,
                listRewardInfo[i].m_sRewardID);

            tempRewardStr += " x ";
            tempRewardStr += rewardValue.ToString();

            rewardStr += tempRewardStr;

            if (i == 0)
            {                
                rewardIcon.SetRewardInfo(tempRewardInfo);
            }

           
        }
        // Runs even when no reward set the icon in this call. The icon is for display only, so its
        // button stays disabled.
        rewardIcon.Optimize();
        rewardIcon.SetBtnEnable(false);


        txtReward.text = rewardStr;


        
        // The usable width is the parent's width minus the gauge's x offset on both sides. For
        // example, a parent of 300 with an offset of 10 gives 280, and per 0.5 gives 140.
        float totalLength = ((RectTransform)imgGauge.transform.parent).rect.width
                                    - (((RectTransform)imgGauge.transform).anchoredPosition.x * 2);

        float per = 0;


        // For these types the text is a fixed string with a tooltip, and per comes from collection
        // counts whatever isComplete says. The ratio is not clamped to 1.
        if (dictAchieveInfo.m_sAchieveType == 1003 ||   // 조각
            (dictAchieveInfo.m_sAchieveType >= 2001 && dictAchieveInfo.m_sAchieveType <= 3000))  // 스팟
        {
            cntStr = STR.Get("UI2049");
            TooltipCreator.Add(this, dictAchieveInfo.m_sAchieveType);

            if (dictAchieveInfo.m_sAchieveType == 1003)
            {
                var temp = Info.GetAchieveUnitMotionList();
                per = temp.Count / (float)Info.Unit.dicUnit.Count;
            }
            else if (dictAchieveInfo.m_sAchieveType >= 2001 && dictAchieveInfo.m_sAchieveType <= 3000)  // 스팟
            {
                // Example: type 2003 gives chapter 2. max counts the talk player groups in that
                // chapter whose talk group list is not empty.
                int chapter = dictAchieveInfo.m_sAchieveType - 2001;
                var temp = Info.GetAchieveStoryList(true, (short)chapter);


                int max = 0;

                foreach (var ele in Info.TalkBox.m_dicTalkPlayerGroup.Values)
                {
                    if (chapter == ele.m_sChapterID &&
                        ele.m_listTalkGroupID.Count > 0)
                    {
                        max++;
                    }
                }


                per = temp.Count / (float)max;
            }
        }
        else if (isComplete)
        {
            // A completed entry shows a fixed label and a full gauge.
            cntStr = STR.Get("UI0781");
            per = 1;
        }
        else
        {
            // Example: 3 of 5 shows "3/5". The gauge fills to 0.6 only when m_byProgType is 0;
            // otherwise per stays 0 and the bar is empty.
            cntStr = typeCurCnt.ToString() + "/" + targetCnt.ToString();

            if(dictAchieveInfo.m_byProgType == 0)
                per = Mathf.Min(typeCurCnt / (float)targetCnt, 1.0f);
        }



        imgGauge.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
                                                         per * totalLength);

        txtProgCnt.text = cntStr;


        // Rows are reused, so the old listeners are cleared first. Without this, each call would
        // add another handler and one click would send several requests.
        btnReward.onClick.RemoveAllListeners();
        btnReward.onClick.AddListener(()=> {
            
            GetReward(dictAchieveInfo.m_sAchieveID);
        });


        btnMove.onClick.RemoveAllListeners();
        btnMove.onClick.AddListener(() =>
        {
            MoveContent(dictAchieveInfo.m_sAchieveType);
        });
    }

    /// <summary>
    /// Returns false when the entry is complete or its type is one of the three listed kinds. It
    /// returns true for every other type.
    /// </summary>
    private bool ShowMoveBtn(bool complete, JDict.JDictAchieveInfo dictAchieveInfo)
    {
        if (complete) 
            return false;

        switch ((JDict.EAchieveType)dictAchieveInfo.m_sAchieveType)
        {
            case JDict.EAchieveType.eGogi_acc_consume_amount:
            case JDict.EAchieveType.eCubic_acc_consume_amount:
            case JDict.EAchieveType.eGame_connect_acc_count:
                return false;
        }

        return true;
    }

    /// <summary>
    /// An ID of -1 is ignored. No request is sent when Info.CheckMoneyMaxAmount returns true for
    /// the stored rewards.
    /// </summary>
    private void GetReward(short achieveID)
    {
        if (achieveID == -1)
            return;

        if (Info.CheckMoneyMaxAmount(listRewardInfo))
            return;

        FenviDex.JNetClient.Obj.AchieveReward_REQ(achieveID);
    }

    /// <summary>
    /// Each case follows the same pattern: if the target page object exists, the quest list is
    /// popped to reveal that page; otherwise the content is entered, requested from the server or
    /// opened. Types without a case do nothing.
    /// </summary>
    private void MoveContent(short sType)
    {
        if (sType >= 2001 && sType <= 3000)  // 스팟
        {
            int chapter = sType - 2001;
            // Both talk pages must be open to just pop the quest list. Otherwise a new talk player
            // popup opens on the chapter, for example type 2005 opens chapter 4.
            if (PageTalkPlayer.obj != null && PageTalkBox.obj != null)
            {
                PageMgr.RemoveTop(PageQuestList.obj);
            }
            else
            {
                var page = (PageTalkPlayer)PageMgr.Add("PopupTalkPlayer");
                page.SetChapterList((short)chapter);
            }
            return;
        }

        switch (sType)
        {
            case 1:// 에키드나
            case 2:
            case 3:
            case 1006:// 용어의자리
            case 1007:// 마녀의자리
            case 1008:// 오크의자리
            case 1009:// 아네모이의자리
            case 1010:// 고브린의자리
            case 1011:// 정령의자리

                // Only zone type 0 counts as already being in place here. Any other zone re-enters
                // adventure content.
                if (PageSelectZone.obj != null && Info.zoneType == 0)
                {
                    PageMgr.RemoveTop(PageQuestList.obj);
                }
                else
                    Info.EnterContentScene(EContentType.eAdventure);

                break;

            case 4:// 회수
            case 1001:// 실바니아 회수
            case 1012:// 한라강 회수
                if (PageLenus.obj != null)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    FenviDex.JNetClient.Obj.LenusList_REQ();

                break;

            case 5:// 명성달성
            case 27:// 하혈 명성
                if (PageGuildInfo.obj != null)
                {
                    PageMgr.RemoveTop(PageQuestList.obj);
                }
                else
                    FenviDex.JNetClient.Obj.GuildList_REQ();
                break;

            case 6:// 차원탐색 저장소
            case 7://차원탐색 신전
            case 8://차원탐색 시간의 정원

                if (PageDimension.obj != null)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    FenviDex.JNetClient.Obj.PremDimPullList_REQ();
                break;

            case 9://마왕성탐색
                if (PageSelectZone.obj != null && Info.zoneType == Info.EZoneType.eAbyss)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    FenviDex.JNetClient.Obj.AbyssList_REQ();

                break;

            case 10://아레나 승리
                if (PageArena.obj != null)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    FenviDex.JNetClient.Obj.ArenaList_REQ();
                break;

            case 11://대미궁 승리
                if (PageLabyrinth.obj != null)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    Info.EnterContentScene(EContentType.eGreatMaze);
                break;

            case 12:// 금광1
            case 13:// 금광2
            case 14:// 금광3
            case 15:// 흑도
                if (PageDwarvenMine.obj != null)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    FenviDex.JNetClient.Obj.MineGatherStateGet_REQ();
                break;

            case 16:// 골드 획득
                // Types 16 and 17 do not close the quest list. They only start a purchase through
                // the top bar when it exists.
                if (TopBar.obj != null)
                {
                    TopBar.BuyGold();
                }
                break;
            case 17:// 보석 획득
                if (TopBar.obj != null)
                {
                    TopBar.BuyGogi();
                }
                break;

            case 20:// 보스레이드 승리
            case 1002:// 보스레이드 시작
                if (PageRaid.obj != null)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    FenviDex.JNetClient.Obj.BossList_REQ();

                break;

            case 21:// 마탑 클리어 
                if (PageTower.obj != null)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    FenviDex.JNetClient.Obj.TowerEnter();
                break;

            case 22:// 레티 아레나 승리
                if (PageLettiArena.obj != null)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                    FenviDex.JNetClient.Obj.LettiArena_List_REQ();
                break;
            case 24: // 0:육성 병영-> 캐릭터 육성 선택창
            case 1003:// 병영 육성
                if (TopBar.obj)
                {
                    // Types 24, 1003, 25 and 26 open top bar popups 0, 2 and 13 and leave the
                    // quest list in place.
                    TopBar.obj.OpenPopup(0);
                }

                break;
            case 25://동맹 연구
                if (TopBar.obj)
                {
                    TopBar.obj.OpenPopup(2);
                }

                break;
            case 26://동맹 전술
                if (TopBar.obj)
                {
                    TopBar.obj.OpenPopup(13);
                }

                break;
            case 1004://일반상점 구매
                if (PageShop.obj != null)
                    PageMgr.RemoveTop(PageQuestList.obj);
                else
                {
                    var page = (PageShop)PageMgr.Add("PopupShop");
                    page.SetType(JDict.EShopType.eShop);
                }
                
                
                break;
            case 1005://미리보기 상점 구매
                if (PageShop.obj != null)
                {
                    // If the shop is already open on another tab, it is switched to the black
                    // market before the quest list is popped.
                    if (PageShop.obj.GetShopType() != JDict.EShopType.eShopBlackMarket)
                    {
                        PageShop.obj.SetType(JDict.EShopType.eShopBlackMarket);                        
                    }
                    PageMgr.RemoveTop(PageQuestList.obj);
                }
                else
                {
                    var page = (PageShop)PageMgr.Add("PopupShop");
                    page.SetType(JDict.EShopType.eShopBlackMarket);
                }
                break;

        }
    }


    /// <summary>
    /// Maps a reward type and ID to display text. Types from 2 to 6 are looked up in the unit, item
    /// or consume item tables, and pieces get the UI0044 prefix. Types from 52 to 69 use MoneyInfo.
    /// Anything else, or an entry not found, gives an empty string.
    /// </summary>
    private string GetRewardName(EMoneyType money, short sID)
    {
        string rewardNameStr = string.Empty;

        if ((int)money > 1 && (int)money < 7)
        {
            switch (money)
            {
                case EMoneyType.eUnitPiece:
                    JDict.DictUnitInfo unitInfo = Info.Unit.GetUnit(sID);
                    if (unitInfo != null)
                    {
                        rewardNameStr = STR.Get("UI0044") + unitInfo.m_strName;
                    }
                    break;
                case EMoneyType.eItem:
                    JDict.JDictItemInfo itemInfo = Info.Item.GetItem(sID);
                    if (itemInfo != null)
                    {
                        rewardNameStr = itemInfo.m_strName;
                    }
                    break;
                case EMoneyType.eItemPiece:
                    JDict.JDictItemInfo itemInfoPiece = Info.Item.GetItem(sID);
                    if (itemInfoPiece != null)
                    {
                        rewardNameStr = STR.Get("UI0044") + itemInfoPiece.m_strName;
                    }

                    break;
                case EMoneyType.eConsumeItem:
                    JDict.JDictConsumeItemInfo consumeInfo = Info.ConsumeItem.GetConsumeItem(sID);
                    if (consumeInfo != null)
                    {
                        rewardNameStr = consumeInfo.m_strName;
                    }

                    break;
            }
        }
        else if ((int)money > 51 && (int)money < 70)
        {
            rewardNameStr = MoneyInfo.GetTypeName(money);
        }

        return rewardNameStr;
    }
}
