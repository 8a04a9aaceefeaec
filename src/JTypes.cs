/*
 * Maps between dungeon types and refresh-purchase types, and collects rewards and scores from auto
 * battles. AutoBattleInfo keeps one AutoBattleReward per value of m_nCurCount, creating it the
 * first time a reward or score arrives for that value, so callers advance m_nCurCount to begin a
 * new bucket. AutoBattleReward merges rewards that share a type and ID by adding their values, and
 * keeps one score per type.
 */
using UnityEngine;
using System.Collections.Generic;
using JClass;
using JDict;

public class JTypes
{
    /// <summary>
    /// ERefreshBuyType to EDunType
    /// </summary>
    static public EDunType GetDunType(ERefreshBuyType eBuyType)
    {
        // Only the elite and hell pairs are mapped; anything else becomes eNone in both
        // directions.
        switch (eBuyType)
        {
            case ERefreshBuyType.eBuyEliteDunCnt: return EDunType.eDunElite;
            case ERefreshBuyType.eBuyHellDunCnt: return EDunType.eDunHell;
            default: return EDunType.eNone;
        }
    }

    static public ERefreshBuyType GetRefreshBuyType(EDunType eDunType)
    {
        switch (eDunType)
        {
            case EDunType.eDunElite: return ERefreshBuyType.eBuyEliteDunCnt;
            case EDunType.eDunHell: return ERefreshBuyType.eBuyHellDunCnt;
            default: return ERefreshBuyType.eNone;
        }
    }
}

public class AutoBattleReward
{
    public List<JRewardInfo> m_dictReward;
    public Dictionary<byte, int> m_dictScore;

    public AutoBattleReward()
    {
        m_dictReward = new List<JRewardInfo>();
        m_dictScore = new Dictionary<byte, int>();
    }

    public void Init()
    {
        m_dictReward.Clear();
        m_dictScore.Clear();
    }

    /// <summary>
    /// Rewards with the same type and ID are merged: 100 then 50 of the same reward leave one entry
    /// worth 150. The first reward object is stored as is, and later values are added to it.
    /// </summary>
    public void SetReward(JRewardInfo reward)
    {
        bool isExist = false;
        int exist_index = -1;

        for (int i = 0; i < m_dictReward.Count; i++)
        {
            if (m_dictReward[i].m_byRewardType == reward.m_byRewardType
                && m_dictReward[i].m_sRewardID == reward.m_sRewardID)
            {
                isExist = true;
                exist_index = i;
                break;
            }
        }

        if (isExist)
            m_dictReward[exist_index].m_nRewardValue += reward.m_nRewardValue;
        else
            m_dictReward.Add(reward);
    }

    public void SetScore(byte byType, int score)
    {
        // Replaces any earlier score of this type rather than adding to it.
        if (m_dictScore.ContainsKey(byType))
            m_dictScore.Remove(byType);
        m_dictScore.Add(byType, score);
    }

    public int GetReward(EMoneyType type)
    {
        int reward = 0;
        for (int i = 0; i < m_dictReward.Count; i++)
        {
            // Filters on m_eMoneyType, which is a different field from the m_byRewardType used
            // when merging.
            if (type != (EMoneyType)m_dictReward[i].m_eMoneyType)
                continue;

            reward += m_dictReward[i].m_nRewardValue;
        }

        return reward;
    }

    public int GetScore(EScoreType type)
    {
        int score = 0;
        // Returns 0 when no score of this type has been recorded.
        if (m_dictScore.ContainsKey((byte)type))
            score = m_dictScore[(byte)type];

        return score;
    }
}

public class AutoBattleInfo
{
    public bool m_bAuto;
    public JClass.EContentType m_eType;
    public int m_nCount;
    public int m_nCurCount;
    public byte m_byTargetGrade;
    public Dictionary<int, AutoBattleReward> m_dictReward;

    public AutoBattleInfo()
    {
        m_bAuto = false;
        m_eType = EContentType.eNone;
        // m_nCount starts at -1, while m_nCurCount, the bucket key, starts at 0.
        m_nCount = -1;
        m_nCurCount = 0;
        m_byTargetGrade = 1; // Normal
        m_dictReward = new Dictionary<int, AutoBattleReward>();
    }

    public void Init()
    {
        m_bAuto = false;
        m_eType = EContentType.eNone;
        m_nCount = -1;
        m_nCurCount = 0;
        m_byTargetGrade = 1; // Normal
        m_dictReward.Clear();
    }

    public void SetReward(JClass.EMoneyType type, int val, short id = -1)
    {
        // Creates the bucket for the current run on its first reward.
        if (!m_dictReward.ContainsKey(m_nCurCount))
        {
            AutoBattleReward info = new AutoBattleReward();
            m_dictReward.Add(m_nCurCount, info);
        }

        JRewardInfo data = new JRewardInfo();
        data.m_byRewardType = (byte)type;
        data.m_nRewardValue = val;
        // With the default id of -1, m_sRewardID keeps its default value, so such rewards merge by
        // type alone.
        if (id != -1)
            data.m_sRewardID = id;

        m_dictReward[m_nCurCount].SetReward(data);
    }

    public void SetScore(EScoreType type, int val)
    {
        if (!m_dictReward.ContainsKey(m_nCurCount))
        {
            AutoBattleReward info = new AutoBattleReward();
            m_dictReward.Add(m_nCurCount, info);
        }

        m_dictReward[m_nCurCount].SetScore((byte)type, val);
    }
}
