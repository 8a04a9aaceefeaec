/*
 * Popup that shows an abyss stage's opponent and rewards. Awake resolves the child widgets once,
 * using Smart's nested IN, CHILD and OUT path search. SetInfo fills those widgets from the reward
 * table and a JAbyssInfo, and shrinks the board when there is no opponent. The static obj points
 * at the last enabled instance. OnExplore passes the request to PageSelectZone's instance when one
 * exists.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using JClass;

public class PageAbyssEnemyInfo : PageTiny
{
    
    public static PageAbyssEnemyInfo obj;

    Text txtNick;
    Text txtRewardDesc;

    Text txtGoldVal;
    Text txtMoneyVal;

    Text txtExploreDesc;

    Button btnExplore;

    DynamicSlot leaderSlot;
    DynamicSlot[] enemySlot = new DynamicSlot[3];

    RectTransform rtBoard;

    RectTransform rtRewardGroup;

    GameObject objLeaderGroup;
    GameObject objEnemyGroup;

    GameObject objBtn;
    GameObject objExplore;

    void OnEnable()
    {
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // This clears obj only if it still refers to this instance, so a later-enabled instance
        // stays reachable.
        if (obj == this)
            obj = null;
    }

    protected override void Awake()
    {
        base.Awake();

        // Each IN here is matched by a later OUT in the same order; the last OUT closes the Board
        // scope opened here.
        Smart.BeginSearch(this);
        rtBoard = (RectTransform)Smart.IN("Board");
        {
            txtNick = Smart.CHILD<Text>("Title/Text");
            rtRewardGroup = Smart.IN("RewardInfo").transform as RectTransform;
            {
                txtRewardDesc = Smart.CHILD<Text>("Desc");

                txtGoldVal = Smart.CHILD<Text>("GoldVal");
                txtMoneyVal = Smart.CHILD<Text>("MoneyVal");
            }
            Smart.OUT();
        }
		leaderSlot = Smart.CHILD<DynamicSlot>("LeaderInfo/LeaderUnit");
		leaderSlot.SetBtnEnable(false);
        objLeaderGroup = Smart.CHILD("LeaderInfo").gameObject;
        objEnemyGroup = Smart.IN("EnemyInfo").gameObject;
        {
            // Slots are found by the names Enemy1 to Enemy3, matching the array length of three.
            for (int i = 0; i < enemySlot.Length; ++i)
            {
                enemySlot[i] = Smart.CHILD<DynamicSlot>("Enemy"+(i+1));
                enemySlot[i].SetBtnEnable(false);
            }
        }
        Smart.OUT();
        objBtn = Smart.CHILD("BtnOK").gameObject;
        objExplore = Smart.IN("Explore").gameObject;
        {
            txtExploreDesc = Smart.CHILD<Text>("Desc");
            btnExplore = Smart.CHILD<Button>("BtnExplore");
        }
        Smart.OUT();
        Smart.OUT();
    }

    public void SetInfo(byte byProg, JAbyssInfo jInfo)
    {
        // Matches rows whose level band covers the account, from m_byAccountLv up to m_byAccountLv
        // + 9, and whose step equals byProg. A row at level 20 matches accounts of level 20 to 29.
        // If several rows match, the last one's texts remain. If none match, the texts keep their
        // previous values.
        foreach (var value in Info.Reward.m_listRewardAbyss)
        {
            if (Info.accountLv < value.m_byAccountLv)
                continue;
            if (Info.accountLv >= value.m_byAccountLv + 10)
                continue;

            if (byProg != value.m_byStep)
                continue;

            float fGoldVIPMul = Info.fVIPAbyssRewardRate;
            txtGoldVal.text = value.m_nGetGold.ToString();
            txtMoneyVal.text = value.m_nGetAbyssPoint.ToString();
            // The bonus shows only the part above 1x, rounded up: 100 gold at a rate of 1.25 shows
            // "100 (+25)".
            if (fGoldVIPMul > 1f)
            {
                if (value.m_nGetGold > 0)
                    txtGoldVal.text += " (+" + Mathf.CeilToInt(value.m_nGetGold * (fGoldVIPMul - 1f)) + ")";
                if (value.m_nGetAbyssPoint > 0)
                    txtMoneyVal.text += " (+" + Mathf.CeilToInt(value.m_nGetAbyssPoint * (fGoldVIPMul - 1f)) + ")";
            }
        }

        // The dictionary's entry count is shown after the step number in the title.
        string integer = Info.Abyss.m_dictAbyssSearchInfo.Count.ToString();
        string fullname = "";
        string desc = STR.Get("UI0215");

        if (jInfo != null)
        {
            // Only for a step-1 opponent whose reward is not yet taken: the board grows to 710
            // high and the explore section appears. Its button is enabled only once the account
            // reaches the required level.
            if (jInfo.m_byStep == 1 && jInfo.m_bReward == false)
            {
                rtBoard.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 710f);

                objExplore.SetActive(jInfo.m_byStep == 1);
                txtExploreDesc.text = STR.Get("UI1550", Info.Statics.m_byReqLevel_AbyssExplore.ToString());
                Info.SetButtonEnable(btnExplore, Info.accountLv >= Info.Statics.m_byReqLevel_AbyssExplore, false);
            }

            fullname = jInfo.GetName();

            // The first unit in the list takes precedence over m_sLeaderUnitID when the list is
            // non-empty.
            Int16 n16UnitID = jInfo.m_sLeaderUnitID;
            if (jInfo.m_listAbyssUnitInfo.Count > 0)
                n16UnitID = (Int16)jInfo.m_listAbyssUnitInfo[0].m_jUnitInfo.m_sUnitID;
			leaderSlot.SetUnitID(n16UnitID, 0, 0);
			leaderSlot.SetAccountLv(jInfo.m_nAccountExp);
            // Once the reward is taken, the leader and every filled enemy slot show 0 HP and the
            // description changes.
            if (jInfo.m_bReward)
            {
				leaderSlot.SetUnitHP(0);
                desc = STR.Get("UI0378");
            }
            // 유닛 리스트..
            for (int i = 0; i < enemySlot.Length; i++)
            {
                // At most three slots are filled. Extra list entries are ignored, and slots past
                // the list's end keep their earlier contents.
                if (i >= jInfo.m_listAbyssUnitInfo.Count)
                    break;
                JUnitInfo unitInfo = jInfo.m_listAbyssUnitInfo[i].m_jUnitInfo;
                enemySlot[i].SetUnitInfo(unitInfo);
                enemySlot[i].SetUnitHP(jInfo.m_bReward ? 0f : jInfo.m_listAbyssUnitInfo[i].GetHPRate());
            }
        }
        else
        {
            // With no opponent, the board shrinks to 414 by 314 and the reward group moves. The
            // button, leader and enemy groups are hidden below.
            rtRewardGroup.anchoredPosition = new Vector2(27, -280f);
            rtBoard.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 414f);
            rtBoard.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 314f);
        }

        txtNick.text = fullname + " " + STR.Get("UI0209", byProg.ToString(), integer);
        txtRewardDesc.text = desc;
        // OK shows only for an opponent whose reward has not been taken.
        objBtn.SetActive(jInfo != null && !jInfo.m_bReward);
        objLeaderGroup.SetActive(jInfo != null);
        objEnemyGroup.SetActive(jInfo != null);
    }

    public void OpenPageSetParty()
    {
        Info.OpenPageSetParty(PartyType.Abyss);
    }
	
	public void OnExplore()
	{
		// Unity's null check also skips an instance that has been destroyed.
		if (PageSelectZone.obj)
			PageSelectZone.obj.AbyssExplore();
	}
}
