/*
 * Builds and updates a 28-day attendance reward grid for either normal or returning-player
 * attendance, chosen by m_eAttendType. SetItemInfo creates or reuses one AttendSlot per day and
 * marks past days as attended. It then refreshes the button, the today marker and the hero image
 * through the virtual SetHeroImg. AttendNewDay reapplies attended marks to existing slots without
 * rebuilding them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using JDefine;
using JClass;
using UtilSys;


public class PageAttendBase : PageTiny
{
    public enum AttendType
    {
        Normal,
        Return,
    }
    private const int NUM_OF_DAYS = 28;
    private const float GAP = 135.0f;

    public Transform transItemInfo;
    public Text txtAttendDay;
    public Button btnAttend;
    public Text txtBtnAttend;

    protected AttendType m_eAttendType;

    /// <summary>
    /// Keys are 0-based day indexes, so the reward for day i + 1 is stored at key i.
    /// </summary>
    private Dictionary<byte, AttendSlot> m_dictAttendSlot = new Dictionary<byte, AttendSlot>();

    #region ========== 출석 버튼 처리 ==========
    bool _get_attend_reward(byte idx, out JDict.JDictAttendInfo jInfo)
    {
        jInfo = new JDict.JDictAttendInfo();
        if (m_eAttendType == AttendType.Return)
        {
            return Info.Attend.GetReturnAttendInfo(Info.jAccountInfo.m_byReturnRewardType, idx, out jInfo);
        }

        return Info.Attend.GetAttendInfo(idx, out jInfo);
    }

    protected virtual void SetItemInfo()
    {
        short attendHeroID = 0;
        m_dictAttendSlot.Clear();

        JDict.JDictAttendInfo jInfo;
        // The grid has seven columns and moves down one GAP every seven days. Day index 9 lands in
        // row two at y = -202.5 and x = 135 × 2.5 = 337.5.
        float fPosY = -67.5f;
        for (byte i = 0; i < NUM_OF_DAYS; i++)
        {
            if (i > 0 && i % 7 == 0)
                fPosY -= GAP;

            // Days without reward data are skipped, and no slot exists at their key.
            if (!_get_attend_reward((byte)(i + 1), out jInfo))
                continue;
            #region 해당 일자 스페셜 유닛 확인
            // Reward type 2 marks the special hero. A m_sAttendHero other than -1 replaces the
            // reward ID. The last such day decides the ID passed to SetHeroImg.
            if (jInfo.m_byRewardType == 2)
            {
                attendHeroID = jInfo.m_sRewardID;
                if (attendInfo.m_sAttendHero != -1)
                    attendHeroID = attendInfo.m_sAttendHero;
                jInfo.m_sRewardID = attendHeroID;
            }
            #endregion

            AttendSlot targetAS;
            if (!m_dictAttendSlot.TryGetValue(i, out targetAS))
            {
                GameObject goInfo = Instantiate(UIContainer.single.Get("AttendSlot"));
                goInfo.name = "Item_" + i.ToString();

                RectTransform rtInfo = goInfo.transform as RectTransform;
                rtInfo.SetParent(transItemInfo);
                rtInfo.InitTransform();
                rtInfo.anchoredPosition = new Vector2(GAP * ((i % 7) + 0.5f), fPosY);

                targetAS = goInfo.GetComponent<AttendSlot>();
                targetAS.SetSlot(jInfo);
                m_dictAttendSlot.Add(i, targetAS);
            }
            else
                targetAS.SetSlot(jInfo);

            // Keys below m_byAttendDay are marked as attended.
            if (i < attendInfo.m_byAttendDay)
            {
                targetAS.HaveAttended();
            }
        }
        CheckBtnEnable();
        CheckTodayAttend();
        SetHeroImg(attendHeroID);
    }

    protected virtual void SetHeroImg(short attendHeroID) { }

    public void AttendNewDay()
    {
        int i = 0;
        AttendSlot targetAS;
        // Visits keys 0 to Count - 1 and re-marks those below the attended day count.
        for (; i < m_dictAttendSlot.Count; i++)
        {
            if (m_dictAttendSlot.TryGetValue((byte)i, out targetAS))
            {
                if (i < (attendInfo.m_byAttendDay))
                {
                    targetAS.HaveAttended();
                }
            }
        }
        CheckBtnEnable();
        CheckTodayAttend();
    }

    protected void CheckBtnEnable()
    {
        // The button is enabled only while today's reward is untaken and fewer than 28 days have
        // been attended.
        bool bEnable = (!attendInfo.m_bIsReward && !(attendInfo.m_byAttendDay > 27));
        Info.SetButtonEnable(btnAttend, bEnable);

        txtBtnAttend.text = bEnable ? "<color=#ffeeaa>" + STR.Get("UI0452") + "</color>" : STR.Get("UI0453");
    }

    protected virtual void CheckTodayAttend()
    {
        AttendSlot targetAS;
        // After the reward, today is the last attended day, at key day - 1. Before it, today is
        // key day. With day 5 that is key 4 or key 5.
        if (attendInfo.m_bIsReward)
        {
            if (m_dictAttendSlot.TryGetValue((byte)(attendInfo.m_byAttendDay - 1), out targetAS))
            {
                targetAS.TodaysAttend();
            }
        }
        else
        {
            if (m_dictAttendSlot.TryGetValue(attendInfo.m_byAttendDay, out targetAS))
            {
                targetAS.TodaysAttend();
            }
        }
        txtAttendDay.text = STR.Get("UI0468", attendInfo.m_byAttendDay.ToString());
    }
    #endregion
    #region Properties
    protected JClass.JAttendInfo attendInfo
    {
        get
        {
            if (m_eAttendType == AttendType.Return)
            {
                return Info.jAccountInfo.m_jReturnAttendinfo;
            }
            return Info.jAccountInfo.m_jAttendinfo;
        }
    }
    #endregion
}
