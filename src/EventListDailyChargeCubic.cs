/*
 * Drives a daily-charge event tab with five step reward chests, a completion chest, a daily claim
 * button and a countdown. Awake caches the UI references once. SetInfo then takes the account's
 * event entries, sorts them by step, fills the chests and the current step's reward row, and binds
 * the claim buttons; the entries and current step it keeps are read again by RefreshReward,
 * GetReward and GetCompleteReward. Update refreshes the countdown every frame and animates the
 * glow images of claimable chests. Event type 18 marks the entry that feeds the completion chest
 * rather than a step chest.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

using JClass;
using JDict;
using FenviDex;
using ContainerSys;
using UtilSys;

// ============================================================================
// EventListDailyChargeCubic
// 일일 충전 보상(큐빅 30일) 탭
// ============================================================================
public class EventListDailyChargeCubic : MonoBehaviour
{
    private Text		textDesc				= null;
    private Text		textDescComplete		= null;
    private Text		textRemainTime			= null;

    private Text		textBtnDailyReward		= null;
    private Image		imgBtnDailyReward		= null;
    private Image		imgBtnIconDailyReward	= null;
    private Button		btnDailyReward			= null;
	private ButtonEffect	btnEffDailyReward		= null;

    private Transform	trRewardSlotList		= null;

    private Image		imgUnit					= null;

    /// <summary>
    /// Per-chest view state plus its widgets; isReady mirrors "achieved", isAlreadyGet mirrors
    /// "reward received", and fTime is the running clock for that chest's glow animation.
    /// </summary>
    class RewardBox
    {
        public bool			isReady				= false;
        public bool			isAlreadyGet		= false;
        public float        fTime               = 0.0f;

        public Image		imgIcon				= null;
        public Button		btnReward			= null;
        public ButtonEffect	btnRewardEff		= null;
        /// <summary>
        /// Slots 0 and 1 are the animated glow images and slot 2 is the alarm badge; RefreshReward
        /// shows or hides all three together.
        /// </summary>
        public Image[]		imgEff				= new Image[3];
    }

    /// <summary>
    /// Bound to the Slot1..Slot5 nodes in Awake, so only the first five non-type-18 entries get a
    /// chest.
    /// </summary>
    private RewardBox[]	rewardBox				= new RewardBox[5];
    private RewardBox	rewardBoxComplete		= null;

    /// <summary>
    /// Step whose rewards and description are shown; the chest for step n sits at box index n-1.
    /// </summary>
    private byte		byCurStep				= 0;

    private JEventAccountInfo jEventAccountInfo	= null;


    void Awake()
    {
        // IN and OUT calls are nested in pairs and the CHILD paths between them are written
        // relative to the entered node, so keep every IN matched by an OUT when adding lookups.
        Smart.BeginSearch(this);

        textDesc				= Smart.CHILD<Text>("Desc");

        trRewardSlotList		= Smart.IN("DailyReward");
        textDescComplete		= Smart.CHILD<Text>("DescComplete");

        textRemainTime			= Smart.CHILD<Text>("RemainTime");

        textBtnDailyReward		= Smart.CHILD<Text>("BtnReward/Text");
        imgBtnIconDailyReward	= Smart.CHILD<Image>("BtnReward/Icon");
        imgBtnDailyReward		= Smart.CHILD<Image>("BtnReward");
        btnDailyReward			= Smart.CHILD<Button>("BtnReward");

        btnEffDailyReward		= Smart.CHILD<ButtonEffect>("BtnReward");
        Smart.OUT();

        // Looked up after leaving "DailyReward", so this path is relative to the tab root.
        imgUnit = Smart.CHILD<Image>("ImgBG");

        // Reward Slot List
        //============================================================================
        Smart.IN("TotalReward");

            for(int i=0; i<rewardBox.Length; ++i)
            {
                // Slot nodes are named from 1 while the array index starts at 0.
                Smart.IN("Slot"+(i+1));

                RewardBox box		= new RewardBox();
                box.imgIcon			= Smart.CHILD<Image>("BoxImage");
                box.btnRewardEff	= Smart.CHILD<ButtonEffect>("BoxImage");
                box.imgEff[0]       = Smart.CHILD<Image>("Eff0");
                box.imgEff[1]       = Smart.CHILD<Image>("Eff1");
                box.imgEff[2]		= Smart.CHILD<Image>("BoxImage/Alarm");
                box.btnReward		= Smart.CHILD<Button>("BoxImage");
                rewardBox[i]		= box;

                Smart.OUT();
            }

        //============================================================================

        Smart.IN("Complete");

            rewardBoxComplete		= new RewardBox();
            rewardBoxComplete.imgIcon			= Smart.CHILD<Image>("BoxImage");
            rewardBoxComplete.btnRewardEff		= Smart.CHILD<ButtonEffect>("BoxImage");
            rewardBoxComplete.imgEff[0]         = Smart.CHILD<Image>("Eff0");
            rewardBoxComplete.imgEff[1]         = Smart.CHILD<Image>("Eff1");
            rewardBoxComplete.imgEff[2]         = Smart.CHILD<Image>("BoxImage/Alarm");
            rewardBoxComplete.btnReward			= Smart.CHILD<Button>("BoxImage");

        Smart.OUT();

        Smart.OUT();
    }	



    void Update()
    {
        // Runs every frame; RefreshRemainTime only writes the label when the text changes.
        RefreshRemainTime();
        
        for(int i=0; i<rewardBox.Length; ++i)
        {
            // Only claimable chests have their glow active (see the private RefreshReward), so
            // only those are animated.
            if(!rewardBox[i].imgEff[0].IsActive())
                continue;

            _update_box(rewardBox[i]);
        }

        if(!rewardBoxComplete.imgEff[0].IsActive())
            return;

        _update_box(rewardBoxComplete);
    }

    /// <summary>
    /// Advances the chest's own clock and derives scale and rotation from it. Scale is 1 +
    /// 0.15·sin²(2.5t), pulsing between 1.0 and 1.15; at t≈0.628 the sine is 1, giving 1.15.
    /// </summary>
    private void _update_box(RewardBox box)
    {
        float fTime = box.fTime;
        fTime += Time.deltaTime;
        box.fTime = fTime;

        float fScaleSize = Mathf.Sin(fTime * 2.5f);
        fScaleSize = 1.0f + fScaleSize * fScaleSize * 0.15f;

        float fScaleSize2 = Mathf.Sin(fTime * 2.5f);
        fScaleSize2 = 1.0f + fScaleSize2 * fScaleSize2 * 0.15f;

        box.imgEff[0].rectTransform.localScale = new Vector3(fScaleSize, fScaleSize, 1.0f);
        box.imgEff[1].rectTransform.localScale = new Vector3(fScaleSize2, fScaleSize2, 1.0f);


        // Rotation moves in whole-degree steps because of CeilToInt; the first glow turns one way
        // at 4 degrees per second and the second turns the opposite way at 8.
        box.imgEff[0].rectTransform.eulerAngles = new Vector3(0.0f, 0.0f, -(float)Mathf.CeilToInt(fTime*4.0f));
        box.imgEff[1].rectTransform.eulerAngles = new Vector3(0.0f, 0.0f, (float)Mathf.CeilToInt(fTime*8.0f));
    }

    /// <summary>
    /// Removes the reward slots built by an earlier SetInfo, which names them "Reward_0",
    /// "Reward_1"… Unity's Destroy takes effect later, so childCount stays stable while this loop
    /// runs.
    /// </summary>
    private void _clear_reward_slot()
    {
        for(int i=0; i<trRewardSlotList.childCount; ++i)
        {
            if(trRewardSlotList.GetChild(i).name.Contains("Reward_"))
                Destroy(trRewardSlotList.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Orders entries by ascending step in place. The order matters because SetInfo maps entries to
    /// chests in list order.
    /// </summary>
    private void _sort_list()
    {
        jEventAccountInfo.m_listEventInfo.Sort((x, y) => 
        {
            if(x.m_byStep < y.m_byStep)
            {
                return -1;
            }
            else if(x.m_byStep > y.m_byStep)
            {
                return 1;
            }
            
            return 0;
        });
    }

    /// <summary>
    /// The slots are cleared before the null check, so passing null empties the reward row but
    /// leaves the chests as they were.
    /// </summary>
    public void SetInfo(JEventAccountInfo jInfo)
    {
        _clear_reward_slot();

        if(jInfo == null)
            return;

        jEventAccountInfo = jInfo;

        _sort_list();

        // Picks the first reward of type 2, scanning entries in step order, and uses its ID as the
        // unit for the side portrait; 10004 is used when no entry has one.
        short sRewardID = 0;
        for(int i=0; i<jEventAccountInfo.m_listEventInfo.Count; ++i)
        {
            List<JRewardInfo> listRewardInfo = Info.Reward.GetEventRewardInfo(jEventAccountInfo.m_listEventInfo[i].m_sGroupID, 	
                                                                                jEventAccountInfo.m_listEventInfo[i].m_byEventType, 	
                                                                                jEventAccountInfo.m_listEventInfo[i].m_byStep); 	

            for(int j=0; j<listRewardInfo.Count; ++j)
            {
                if(listRewardInfo[j].m_byRewardType == 2)
                {
                    sRewardID = listRewardInfo[j].m_sRewardID;
                    break;
                }
            }

            if(sRewardID > 0)
                break;
        }

        if(sRewardID == 0)
            sRewardID = 10004;
        
        JDictTalkBoxUnit jTalkInfo = Info.TalkBox.GetUnit(sRewardID);
        imgUnit.sprite = TexContainer.single.GetSprite(jTalkInfo.m_strIcon + "_F");


        // Portrait art is laid out against a 1024-wide reference. With a 512-wide image the scale
        // is 0.5, so a unit with PosX 100 is placed at x = -100·0.5 - 140 = -190.
        float	fUnitScale				= imgUnit.rectTransform.rect.width / 1024.0f;
        imgUnit.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, jTalkInfo.m_fFullImageHeight * fUnitScale);
        imgUnit.rectTransform.anchoredPosition = Vector3.right * (-jTalkInfo.m_fPosX*fUnitScale - 140.0f);




        // A current step of 0 falls back to Count-1; with five daily entries plus one type-18
        // entry this gives step 5.
        byCurStep = jInfo.m_byCurStep;

        if(byCurStep == 0)
            byCurStep = (byte)(jInfo.m_listEventInfo.Count - 1);
        
        int rewardBoxIndex = 0;
        bool bAllRewardComplete = true;

        JEventBaseInfo jEvtAllReward = null;
        for(int i=0; i<jInfo.m_listEventInfo.Count; ++i)
        {
            JEventBaseInfo jInfoBase = jInfo.m_listEventInfo[i];
            if(jInfoBase.m_byEventType == 18)
            {
                jEvtAllReward = jInfoBase;
                continue;
            }

            if(rewardBoxIndex < rewardBox.Length)
            {
                // Copied into a local on each pass so every chest's click handler keeps its own
                // step instead of sharing the loop variable.
                byte byStep = jInfo.m_listEventInfo[i].m_byStep;
                rewardBox[rewardBoxIndex].btnReward.onClick.RemoveAllListeners();
                rewardBox[rewardBoxIndex].btnReward.onClick.AddListener(()=>
                {
                    GetReward(byStep);
                });

                // RefreshReward also updates the daily button when this chest's index equals
                // byCurStep-1.
                RefreshReward(rewardBoxIndex, jInfoBase.m_bAchieve, jInfoBase.m_bReward);

                TooltipCreator.Add(jInfo.m_listEventInfo[i], rewardBox[rewardBoxIndex].btnReward.transform);

                ++rewardBoxIndex;
            }		

            // Every non-type-18 entry counts toward completion, including any beyond the fifth
            // chest.
            if(!jInfoBase.m_bAchieve)
            {
                bAllRewardComplete = false;
            }
        }

        {
            // Reads jEvtAllReward, which is set only when the list holds a type-18 entry.
            RefreshTotalReward(bAllRewardComplete, jEvtAllReward.m_bReward);

            TooltipCreator.Add(jEvtAllReward, rewardBoxComplete.btnReward.transform);
        }        






        for(int i=0; i<jInfo.m_listEventInfo.Count; ++i)
        {
            JEventBaseInfo jInfoBase = jInfo.m_listEventInfo[i];
            if(jInfoBase.m_byEventType == 18)
                continue;

            if(byCurStep != jInfoBase.m_byStep)
                continue;

            // The dictionary entries for the group are filtered by step again, because the account
            // entry carries progress while the dictionary entry carries the title, goal and reward
            // list.
            List<JDictEventInfo> listEventInfo = Info.Reward.GetEventList(jInfoBase.m_sGroupID);
            for(int j=0; j<listEventInfo.Count; ++j)
            {
                if(listEventInfo[j].m_byEventType == 18)
                    continue;

                if(byCurStep != listEventInfo[j].m_byStep)
                    continue;

                textDesc.text = "- " + STR.Get(listEventInfo[j].m_strMainTitle, listEventInfo[j].m_nGoalValue1.ToString());
                if(jInfoBase.m_nValue > listEventInfo[j].m_nGoalValue1)
                {
                    // Clamps the stored progress to the goal inside the shared account object, so
                    // the "value / goal" text never shows more than the goal.
                    jInfoBase.m_nValue = listEventInfo[j].m_nGoalValue1;
                }
                textDescComplete.text = STR.Get("UI1011", jInfoBase.m_byStep.ToString(), jInfoBase.m_nValue.ToString(), listEventInfo[j].m_nGoalValue1.ToString());


                RefreshRemainTime();

                int nRewardCount = 0;
                foreach(JRewardInfo each in listEventInfo[j].m_listItem)
                {
                    if(each.m_byRewardType == 0)
                        continue;

                    ++nRewardCount;
                }

                // Centres the row on zero. For 3 rewards the offset is -1, so the slots get
                // multipliers -1, 0 and 1; with the 110 width plus an 8 gap this places them at
                // -118, 0 and 118.
                float fOffset = (nRewardCount-1) * -0.5f;
                int idx = 0;
                foreach(JRewardInfo each in listEventInfo[j].m_listItem)
                {
                    if(each.m_byRewardType == 0)
                        continue;

                    GameObject go				= GameObject.Instantiate(UIContainer.single.Get("DynamicSlot"));
                    go.name						= "Reward_"+idx;
                    RectTransform tr			= go.transform as RectTransform;
                    tr.SetParent(trRewardSlotList);
                    tr.InitTransform();
                    // The size is set before tr.rect.width is read below, so the spacing uses 110.
                    tr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 110.0f);
                    tr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 110.0f);
                    float fPosOffset			= (fOffset + idx) * (tr.rect.width + 8);
                    tr.anchoredPosition			= new Vector2(fPosOffset, 8.0f);

                    DynamicSlot slotElt			= go.GetComponent<DynamicSlot>();
                    slotElt.SetRewardInfo(each);
                    slotElt.SetBtnEnable(false);
                    slotElt.resizeRate			= 0.7333333f;
                    slotElt.ResizeElt();


                    ++idx;
                }
            
                btnDailyReward.onClick.RemoveAllListeners();
                // This handler reads the byCurStep field when clicked, not the value it had at
                // binding, so a later SetInfo changes the step it claims.
                btnDailyReward.onClick.AddListener(()=>
                {
                    GetReward(byCurStep);
                });
            }
        }
    }


    private void RefreshRemainTime()
    {
        int remainTime	= RemainTime.Get(RemainTime.EType.eEventOpen);
        remainTime		= Mathf.CeilToInt(Mathf.Max(0, remainTime));

        // Only the remainder below 86400 is shown; for example 90000 becomes 3600. Negative values
        // were already raised to 0 above.
        remainTime      %= 86400;

        string remainTimeStr = STR.Get("UI0445", Info.TimeToString_HHMMSS(remainTime));

        if(textRemainTime.text != remainTimeStr)
            textRemainTime.text = remainTimeStr;
    }

    public void RefreshTotalReward(bool isAchieve, bool isReward)
    {
        // Index -1 marks the completion chest, which selects the gold sprite and the grey rule in
        // the private overload.
        RefreshReward(ref rewardBoxComplete, -1, isAchieve, isReward);
    }

    public void RefreshReward(int idx, bool isAchieve, bool isReward)
    {
        if(idx < 0 || idx >= rewardBox.Length)
            return;

        RefreshReward(ref rewardBox[idx], idx, isAchieve, isReward);

        // The daily button follows the chest of the current step. The received text is assigned
        // after the achieved text, so it wins when both flags are true.
        if(idx == (byCurStep - 1))
        {
            if( isAchieve)
            {
                textBtnDailyReward.text = STR.Get("UI0965");
            }

            if( isReward)
            {
                textBtnDailyReward.text = STR.Get("UI0968");
            }

            if(!isAchieve && !isReward)
            {
                textBtnDailyReward.text = STR.Get("UI0486");

                _change_gray_daily_btn();
            }
            else
            {
                // After an achieved or received state the button stays usable only while the
                // reward is not yet received. Nothing here undoes the grey material from
                // _change_gray_daily_btn.
                imgBtnDailyReward.enabled = !isReward;
                btnDailyReward.enabled = !isReward;
			    btnEffDailyReward.enabled = !isReward;
            }
        }
    }

    private void RefreshReward(ref RewardBox box, int idx, bool isAchieve, bool isReward)
    {
        // A chest is claimable only when it is achieved and not yet received; this one flag drives
        // the button, the button effect and all three effect images.
        bool bActive        = isAchieve && !isReward;
        box.isReady         = isAchieve;
        box.isAlreadyGet    = isReward;

        box.btnReward.enabled       = bActive;
        box.btnRewardEff.enabled	= bActive;

        string prefix = (box.isAlreadyGet ? "Open" : "Close");
        box.imgIcon.sprite = TexContainer.single.GetSprite((idx == -1 ? "ChestGold" : "ChestSilver") + prefix);
        // Only two branches set colour and material. An unachieved chest at or before the current
        // step keeps whatever look it had before.
        if(box.isReady || box.isAlreadyGet)
        {
            box.imgIcon.color = Color.white;
            box.imgIcon.material = null;
        }
        else if((byCurStep-1) < idx || idx == -1)
        {
            box.imgIcon.color = Color.grey;
            box.imgIcon.material = new Material(Shader.Find("UI/Grey"));
        }

        for(int i=0; i<box.imgEff.Length; ++i)
        {
            box.imgEff[i].gameObject.SetActive(bActive);
        }
    }

    /// <summary>
    /// Each call creates a new grey material for both images.
    /// </summary>
    private void _change_gray_daily_btn()
    {
        btnDailyReward.enabled = false;
        btnEffDailyReward.enabled = false;
        imgBtnDailyReward.material = new Material(Shader.Find("UI/Grey"));
        imgBtnIconDailyReward.material = new Material(Shader.Find("UI/Grey"));
        imgBtnIconDailyReward.color = Color.grey;
        textBtnDailyReward.color = Color.grey;
    }


    /// <summary>
    /// Claims the non-type-18 entry whose step matches. It sends nothing if the entry is not
    /// achieved or is already received, or if any matching dictionary entry's items fail
    /// CheckMoneyMaxAmount. It sends at most one request, for the first match, with event type 2.
    /// </summary>
    public void GetReward(byte byStep)
    {
        if(jEventAccountInfo == null)
            return;

        for(int i=0; i<jEventAccountInfo.m_listEventInfo.Count; ++i)
        {
            if(jEventAccountInfo.m_listEventInfo[i].m_byEventType == 18)
                continue;

            if(jEventAccountInfo.m_listEventInfo[i].m_byStep != byStep)
                continue;

            if(!jEventAccountInfo.m_listEventInfo[i].m_bAchieve || jEventAccountInfo.m_listEventInfo[i].m_bReward)
                return;

            List<JDictEventInfo> listEventInfo = Info.Reward.GetEventList(jEventAccountInfo.m_listEventInfo[i].m_sGroupID);
            for(int j=0; j<listEventInfo.Count; ++j)
            {
                if(listEventInfo[j].m_byEventType == 18)
                    continue;

                if(listEventInfo[j].m_byStep != byStep)
                    continue;

                // A true result stops the claim without sending a request.
                if(true == Info.CheckMoneyMaxAmount(listEventInfo[j].m_listItem))
                    return;
            }

            short sGroupID = jEventAccountInfo.m_listEventInfo[i].m_sGroupID;

            JNetClient.Obj.EventRewardRecipt_REQ(sGroupID, 2, byStep);
            break;
        }	

    }

    /// <summary>
    /// Same flow as GetReward, but for the type-18 entry. It applies no achieved or received check
    /// here and sends the entry's own type and step.
    /// </summary>
    public void GetCompleteReward()
    {
        if(jEventAccountInfo == null)
            return;

        for(int i=0; i<jEventAccountInfo.m_listEventInfo.Count; ++i)
        {
            byte byType = jEventAccountInfo.m_listEventInfo[i].m_byEventType;
            if(byType != 18)
                continue;

            short sGroupID  = jEventAccountInfo.m_listEventInfo[i].m_sGroupID;
            byte byStep     = jEventAccountInfo.m_listEventInfo[i].m_byStep;
            
            List<JDictEventInfo> listEventInfo = Info.Reward.GetEventList(sGroupID);
            for(int j=0; j<listEventInfo.Count; ++j)
            {
                if(listEventInfo[j].m_byEventType != 18)
                    continue;

                if(listEventInfo[j].m_byStep != byStep)
                    continue;

                if(true == Info.CheckMoneyMaxAmount(listEventInfo[j].m_listItem))
                    return;
            }

            
            JNetClient.Obj.EventRewardRecipt_REQ(sGroupID, byType, byStep);
            break;
        }	

    }	
}
