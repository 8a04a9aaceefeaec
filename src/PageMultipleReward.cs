/*
 * Shows rewards as slots in batches of up to ten, in one or two rows, and waits for the confirm
 * button between batches. Callers pass one reward, a list, or a drop-and-money result; the last is
 * turned into a reward list plus two tables keyed by position in that full list: which unit-piece
 * entries are first shown as units, and which units carry a grade star. ShowReward cuts the list
 * into batches and runs _show_reward_task on each with the batch's start index, so those tables
 * still match slots in later batches. The wait_next_rewards flag ties the button to the
 * coroutines: a "show_next" press clears it, which both ends the wait between batches and drops
 * the short delays of a batch still being shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UtilSys;
using JClass;
using JEnum;

public class PageMultipleReward : PageTiny
{
    /// <summary>
    /// Set in OnEnable and cleared in OnDestroy only while it still points at this instance.
    /// </summary>
    public static PageMultipleReward obj;       //싱글톤 방식으로 선언

    Text m_txtTitle;
    RectTransform m_rtBoard;
    RectTransform m_rtItemList;
    Button m_btnConfirm;

    /// <summary>
    /// Base board height, read once in Awake before any resize, so each batch sizes the board from
    /// it and the extra row height is never added twice.
    /// </summary>
    float m_boardHeight;

    /// <summary>
    /// Cleared only by ExcuteCommand("show_next"); while it stays true, slot delays are played and
    /// ShowReward holds after each batch.
    /// </summary>
    bool wait_next_rewards;

    static int MAX_REWARD_ROW = 2;
    static int MAX_REWARD_COLUMN = 5;
    /// <summary>
    /// Ten slots per batch, two rows of five.
    /// </summary>
    static int MAX_REWARD_SHOW = MAX_REWARD_ROW * MAX_REWARD_COLUMN;

    void OnEnable()
    {
        obj = this;
    }

    protected override void Awake()
    {
        base.Awake();

        Smart.BeginSearch(this);
        m_rtBoard = Smart.IN("Board") as RectTransform;
        m_txtTitle = Smart.CHILD<Text>("Title/Text");
        m_rtItemList = Smart.CHILD<RectTransform>("ItemList");
        m_btnConfirm = Smart.CHILD<Button>("BtnClose");
        Smart.OUT();

        m_boardHeight = m_rtBoard.rect.height;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == this) //obj가 본인일때만
            obj = null; //제거

        // Closing this page also removes PageAttend and PageAttendReturn whenever they exist, and
        // PageEventList only when its bOpenFromAccrueConnect flag is set.
        if (PageAttend.obj)
            PageMgr.RemoveTop(PageAttend.obj);

        if (PageAttendReturn.obj)
            PageMgr.RemoveTop(PageAttendReturn.obj);

        if (PageEventList.obj && PageEventList.bOpenFromAccrueConnect)
            PageMgr.RemoveTop(PageEventList.obj);
    }

    public void SetReward(JRewardInfo jInfo)
    {
        // Wraps one reward in a list so it follows the same batched path.
        List<JRewardInfo> list = new List<JRewardInfo>();
        list.Add(jInfo);
        SetReward(list);
    }

    public void SetReward(List<JRewardInfo> listReward)
    {
        // ShowReward removes entries from this list as it shows them, so the caller's list is
        // empty after the last batch.
        StartCoroutine(ShowReward(listReward));
    }

    /// <summary>
    /// Converts a drop and money list into rewards. Money comes first with reward ID -1, then
    /// consumables, pieces, items, spirit stones, unit pieces and units, in that order.
    /// </summary>
    // isComplete is false for the drops of a continuous use; they are shown the same way.
    public void SetReward(JDropInfo infoDrop, List<JMoneyInfo> listMoney, bool arrangeList = false, bool isComplete = true)
    {
        // drop 정보 및 money 를 reward 형식으로 변환
        List<int> existUnitRewardIdxs = new List<int>();
        // Grade of each unit reward, keyed by its index in listReward.
        Dictionary<int, byte> unitStars = new Dictionary<int, byte>();

        List<JRewardInfo> listReward = new List<JRewardInfo>();
        // A null money list adds nothing; the drop entries then start at index 0.
        if (listMoney != null)
        {
            foreach (var money in listMoney)
            {
                JRewardInfo temp = new JRewardInfo();
                temp.m_sRewardID = -1;
                temp.m_byRewardType = money.m_byRewardType;
                temp.m_nRewardValue = money.m_nGetValue;
                listReward.Add(temp);
            }
        }

        if (arrangeList == true)
        {
            List<JResultRandomBoxInfo> resultList = new List<JResultRandomBoxInfo>();
            // On this path the two index tables stay empty, so no unit-to-piece switch and no
            // grade stars are shown.
            Info.ArrangeItemList(ref resultList, infoDrop, true);

            for (int i = 0; i < resultList.Count; ++i)
            {
                JRewardInfo temp = new JRewardInfo();
                temp.m_sRewardID = resultList[i].m_sRewardID;
                temp.m_byRewardType = resultList[i].m_byRewardType;
                temp.m_nRewardValue = resultList[i].m_nCount;
                listReward.Add(temp);
            }
        }
        else
        {
            // 아이템은 따로 가공할 필요 없고, 유닛과 조각 은 순서 넣어줘야한다.
            foreach (var item in infoDrop.m_listConsumeItemInfo)
            {
                JRewardInfo temp = new JRewardInfo();
                temp.m_sRewardID = (short)item.m_sConsumeItemID;
                temp.m_byRewardType = (byte)EBundleItemType.USE;
                temp.m_nRewardValue = item.m_nConsumeItemCnt;
                listReward.Add(temp);
            }

            foreach (var piece in infoDrop.m_listItemPieceInfo)
            {
                JRewardInfo temp = new JRewardInfo();
                temp.m_sRewardID = (short)piece.m_sItemPieceID;
                temp.m_byRewardType = (byte)EBundleItemType.PIECE;
                temp.m_nRewardValue = piece.m_nItemPieceCnt;
                listReward.Add(temp);
            }

            foreach (var item in infoDrop.m_listItemInfo)
            {
                JRewardInfo temp = new JRewardInfo();
                temp.m_sRewardID = (short)item.m_sItemID;
                temp.m_byRewardType = (byte)EBundleItemType.ITEM;
                temp.m_nRewardValue = item.m_nItemCnt;
                listReward.Add(temp);
            }

            foreach (var item in infoDrop.m_listSpiritStoneInfo)
            {
                JRewardInfo temp = new JRewardInfo();
                temp.m_sRewardID = (short)item.m_sSpiritStoneID;
                temp.m_byRewardType = (byte)EBundleItemType.SPIRIT;
                temp.m_nRewardValue = item.m_nSpiritStoneCnt;
                listReward.Add(temp);
            }

            foreach (var piece in infoDrop.m_listUnitPieceInfo)
            {
                JRewardInfo temp = new JRewardInfo();
                temp.m_sRewardID = (short)piece.m_sUnitPieceID;
                temp.m_byRewardType = (byte)EBundleItemType.UNIT_PIECE;
                temp.m_nRewardValue = piece.m_nUnitPieceCnt;

                // 유닛이 추가된 조각인경우, 조각으로서 보여준 이후, 유닛으로 변경해줌
                if (piece.m_bUnit == true)
                {
                    // Records the index the entry is about to take, since Count is read before
                    // Add; for example with two money entries and three consumables the first
                    // flagged piece is index 5.
                    existUnitRewardIdxs.Add(listReward.Count);
                }

                listReward.Add(temp);
            }

            foreach (var unit in infoDrop.m_listUnitInfo)
            {
                JRewardInfo temp = new JRewardInfo();
                temp.m_sRewardID = (short)unit.m_sUnitID;
                temp.m_byRewardType = (byte)EBundleItemType.UNIT_USE;
                // Each unit entry counts as one.
                temp.m_nRewardValue = 1;

                // Keys are unique, because listReward.Count grows by one after each Add.
                unitStars.Add(listReward.Count, (byte)unit.m_byUnitGrade);
                listReward.Add(temp);
            }
        }

        StartCoroutine(ShowReward(listReward, existUnitRewardIdxs, unitStars));
    }

    IEnumerator ShowReward(List<JRewardInfo> listReward, List<int> existUnitRewardIdxs = null, Dictionary<int, byte> unitStar = null)
    {
        if (existUnitRewardIdxs == null)
            existUnitRewardIdxs = new List<int>();

        if (unitStar == null)
            unitStar = new Dictionary<int, byte>();

        // -1 means everything fits in one batch and the title is left unchanged; with 23 rewards
        // the titles read 10/23, 20/23 and 23/23.
        int maxRewardCnt = (listReward.Count > MAX_REWARD_SHOW) ? listReward.Count : -1;
        int openRewardCnt = 0;

        while (listReward.Count > 0)
        {
            // Slots of the previous batch are destroyed before the next batch is laid out.
            for (int i = 0; i < m_rtItemList.childCount; ++i)
            {
                Transform child = m_rtItemList.GetChild(i);
                if (child != null)
                    Destroy(child.gameObject);
            }

            int rangeMax = Mathf.Min(MAX_REWARD_SHOW, listReward.Count);
            // Index of this batch's first reward in the original list, e.g. 10 for the second
            // batch, matched against the index tables.
            int indexOffset = openRewardCnt;
            openRewardCnt += rangeMax;
            if (maxRewardCnt != -1)
                m_txtTitle.text = STR.Get("UI0185") + "(" + openRewardCnt.ToString() + "/" + maxRewardCnt.ToString() + ")";
            // Taking the batch and removing it from the front shrinks listReward until the outer
            // loop ends.
            List<JRewardInfo> listRewardTask = listReward.GetRange(0, rangeMax);
            listReward.RemoveRange(0, rangeMax);

            // While a batch is being shown, the button only clears wait_next_rewards, which skips
            // the remaining delays.
            cmdEscape = "show_next";  //닫기
            m_btnConfirm.onClick.RemoveAllListeners();
            m_btnConfirm.onClick.AddListener(delegate { ExcuteCommand(cmdEscape); });

            // Set before the batch runs so its delays play unless the button is pressed.
            wait_next_rewards = true;
            yield return StartCoroutine(_show_reward_task(listRewardTask, indexOffset, existUnitRewardIdxs, unitStar));

            // After the last batch the button passes "close_page" to the base command handler
            // instead.
            cmdEscape = (listReward.Count > 0) ? "show_next" : "close_page";  //닫기
            m_btnConfirm.onClick.RemoveAllListeners();
            m_btnConfirm.onClick.AddListener(delegate { ExcuteCommand(cmdEscape); });

            wait_next_rewards = true;
            // Holds here until a "show_next" press clears the flag.
            while (wait_next_rewards == true)
                yield return null;
        }
    }

    IEnumerator _show_reward_task(
        List<JRewardInfo> listRewardTask,
        int indexOffset,
        List<int> existUnitRewardIdxs = null,
        Dictionary<int, byte> unitStar = null)
    {
        int botNum = 0;
        // Batches from ShowReward hold at most ten entries, so this range keeps the whole batch.
        int topNum = Mathf.Min(MAX_REWARD_SHOW, listRewardTask.Count);
        listRewardTask = listRewardTask.GetRange(0, topNum);

        if (topNum > MAX_REWARD_COLUMN)
        {   //창크기 조정
            // The top row takes the odd slot: 7 rewards give 4 on top and 3 below, board width 90
            // + 4 * 158 = 722 and one extra row of 162 in height.
            topNum = listRewardTask.Count / 2 + (listRewardTask.Count % 2);
            botNum = listRewardTask.Count / 2;

            m_rtBoard.sizeDelta = new Vector2(90 + (topNum * 158), m_boardHeight + (158 + 4));
        }
        else  //그렇지 않으면 원래 사이즈
        {
            // One row keeps room for at least three slots, so 2 rewards still give a width of 90 +
            // 3 * 158 = 564.
            m_rtBoard.sizeDelta = new Vector2(90 + Mathf.Max(3, topNum) * 158, m_boardHeight);
        }

        // Offset of a row's first slot in slot widths so the row is centred; 4 slots give -1.5,
        // placing them at -1.5, -0.5, 0.5 and 1.5 widths.
        float fStartRate = (topNum - 1) * -0.5f;
        float fStartRateBot = (botNum - 1) * -0.5f;

        // Slots are only created once the inherited doStart flag turns true.
        while (doStart == false) //시작버튼 누르지 않으면
            yield return null;

        //되돌릴 슬롯 목록
        List<KeyValuePair<int, DynamicSlot>> unit_to_piece = new List<KeyValuePair<int, DynamicSlot>>();
        for (int i = 0; i < listRewardTask.Count; ++i)
        {
            if (i >= MAX_REWARD_SHOW)
                break;

            GameObject objSlot = Instantiate(UIContainer.single.Get("DynamicSlot"));
            objSlot.name = "Reward_" + i;
            RectTransform rtSlot = objSlot.transform as RectTransform;
            float width = rtSlot.rect.width + 8; //각 블럭 사이즈 고려
            // Bottom-row slots use i % botNum as their column; with 8 rewards (4 and 4), i = 5 is
            // column 1 at x = (-1.5 + 1) * width.
            float posX = (botNum > 0) ? ((i >= topNum) ? (fStartRateBot + (i % botNum)) * width : (fStartRate + (i % topNum)) * width) : (fStartRate + i) * width;
            // Two rows sit 83 above and below the centre; a single row stays at 0.
            float posY = (botNum > 0) ? ((i >= topNum) ? -83 : 83) : 0;

            rtSlot.SetParent(m_rtItemList);
            rtSlot.InitTransform();
            rtSlot.anchoredPosition = new Vector2(posX, posY);
            rtSlot.localScale = Vector3.one;

            DynamicSlot slot = rtSlot.GetComponent<DynamicSlot>();
            JRewardInfo reward = listRewardTask[i];

            // 조각화된 유닛인 경우
            if (existUnitRewardIdxs.Contains(indexOffset + i) == true)
            {
                unit_to_piece.Add(new KeyValuePair<int, DynamicSlot>(i, slot));
                reward.m_byRewardType = (byte)EBundleItemType.UNIT_USE;
            }
            slot.SetRewardInfo(reward, true, true);
            
            // 등급 별
            if (unitStar.ContainsKey(indexOffset + i) == true)
            {
                slot.SetGradeStar(unitStar[indexOffset + i]);
            }

            // 재료 아이템이 있는 경우 아이템 아이콘 생성
            if (reward.m_byRewardType == (byte)EBundleItemType.ITEM || reward.m_byRewardType == (byte)EBundleItemType.PIECE)
            {
                slot.AddNeedItemAlarmIcon(reward.m_sRewardID, 40);
            }
            
            // 슬롯 설정이 끝났으므로 슬롯 타입 설정
            slot.slotType = DynamicSlot.ESlotType.RewardShow;
            slot.SetBtnEnable(false);
            slot.AddEffect("RewardIcon", "Reward");

            // 유닛인경우
            if (unitStar.ContainsKey(indexOffset + i) == true)
            {
                yield return new WaitForSeconds(0.5f);

                // 상세팝업 보여주기
                PageMgr.Add("PopupUnitDescription");
                Info.curSelViewUnitUID = Info.GetUnitUID(reward.m_sRewardID);
                // The popup is filled right after PageMgr.Add, which relies on
                // PageUnitDescription.obj being set by then.
                PageUnitDescription.obj.RefreshDescriptionInfo(reward.m_sRewardID);
                
                // Iga Event
                if (reward.m_sRewardID == 5)
                    VBPlugin.Obj.IgaEvent("SummonWoman");
                VBPlugin.Obj.IgaCountingEvent("GetHero", 0);

                // The batch pauses until the popup is closed and its obj is cleared.
                while (PageUnitDescription.obj != null)
                    yield return null;
            }

            // Once the button has been pressed these per-slot delays are skipped.
            if (wait_next_rewards == true)
                yield return new WaitForSeconds(0.1f);
        }

        // After the batch is laid out, each flagged slot turns back into a piece, loses its star
        // and plays an upgrade effect.
        if (unit_to_piece.Count > 0)
        {
            // wait
            if (wait_next_rewards == true)
                yield return new WaitForSeconds(1.0f);

            // 유닛인 보상을 조각주고 변경
            foreach (var pair in unit_to_piece)
            {
                listRewardTask[pair.Key].m_byRewardType = (byte)EBundleItemType.UNIT_PIECE;
                pair.Value.SetRewardInfo(listRewardTask[pair.Key], true, true);
                pair.Value.OffStar();
                pair.Value.AddEffect("UpgradeIcon", "Reward");

                if (wait_next_rewards == true)
                    yield return new WaitForSeconds(0.25f);
            }
        }
    }

    public override void ExcuteCommand(string cmd)
    {
        // "show_next" only clears the wait flag; any other command, such as "close_page", goes to
        // the base page.
        if (cmd == "show_next")
            wait_next_rewards = false;
        else
            base.ExcuteCommand(cmd);  //실행~
    }
}
