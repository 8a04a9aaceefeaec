/*
 * Shows each player's boss-raid damage result. Awake gathers the widgets of eP2PMaxUnit rows into
 * DmgInfo records, and SetInfo fills them from a result list. Update then grows each damage gauge
 * from zero toward that player's rate over ANIM_LENGTH seconds, playing a count sound as it goes.
 * For guild and world raids, SetInfo turns off show_boss_raid_info, writes the total damage text
 * and resizes the board; _set then hides the revival and cubic columns. The rank-one player's
 * percent is 100 minus the floored percents of the second- and third-rank entries, so it takes up
 * their rounding remainder.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using JDefine;
using JClass;
using UtilSys;
using JDict;

public class PageRaidDmgResult : PageTiny 
{
    public static PageRaidDmgResult obj;
    
    private Text textDesc;

    /// <summary>
    /// Set false by SetInfo for guild and world raids before any row is filled; _set reads it for
    /// the bonus text and the revival and cubic columns.
    /// </summary>
    private bool show_boss_raid_info              = true;

    /// <summary>
    /// Widgets of one result row. m_fDmg is the damage rate Update uses as the final fraction of
    /// the gauge width.
    /// </summary>
    private class DmgInfo
    {
        public Text rank;
        public Text bonus;
        public Text db;
        public Text lv;
        public Text nick;
        public Text dmg_rate;
        public DynamicSlot slot;
        public GameObject select;
        public GameObject line;
        public RectTransform rtGauge;
        public float m_fDmg;
        public Text ressurectionCnt;
        public Text useCubicCnt;
        public GameObject desc_ressurection;
        public GameObject desc_useCubic;
        public Transform trParent;
    }
    List<DmgInfo> listDmgInfo = new List<DmgInfo>();

    private RectTransform rtBoard;

    /// <summary>
    /// ANIM_LENGTH is the gauge animation length in seconds; COUNT_SOUND_GAP is the time between
    /// count sounds.
    /// </summary>
    static float ANIM_LENGTH                 = 0.8f;    
    static float COUNT_SOUND_GAP             = 0.05f;

    bool bCheckFinish                        = false;
    /// <summary>
    /// −1 means the animation has not started; the first Update stores the start time.
    /// </summary>
    float timeToStart                        = -1f;
    /// <summary>
    /// Starting at the full gap makes the first Update play a sound at once.
    /// </summary>
    float timeToSoundGap                     = PageRaidDmgResult.COUNT_SOUND_GAP;

	void OnEnable () { obj = this; } 
	protected override void OnDestroy() 
	{
		base.OnDestroy();

		if(obj == this)
			obj = null;
	}

	protected override void Awake () 
	{
		base.Awake();

        Smart.BeginSearch(this);

        rtBoard = (RectTransform)Smart.IN("Board");

        textDesc = Smart.CHILD<Text>("Desc");

        // Rows are found as Elt1 to Elt{eP2PMaxUnit}. The lookups that follow are relative to that
        // row, and each Smart.IN is paired with a Smart.OUT.
        for (int i = 1; i <= (int)EBattleN.eP2PMaxUnit; ++i)
        {
            DmgInfo info = new DmgInfo();
            info.trParent = Smart.IN("Elt" + i);
            info.rank = Smart.CHILD<Text>("Rank");
            info.bonus = Smart.CHILD<Text>("Rank/Bonus");
            info.db = Smart.CHILD<Text>("DBIdx");
            info.lv = Smart.CHILD<Text>("Level");
            info.nick = Smart.CHILD<Text>("Nick");
            info.dmg_rate = Smart.CHILD<Text>("FrameGauge/Val");
            info.select = Smart.CHILD("Select").gameObject;
            info.line = Smart.CHILD("Line").gameObject;
            info.rtGauge = Smart.CHILD<RectTransform>("FrameGauge/Gauge");
            info.slot = Smart.CHILD<DynamicSlot>("Slot");
            info.slot.SetBtnEnable(false);
            info.ressurectionCnt = Smart.CHILD<Text>("RessurectionCnt");
            info.useCubicCnt = Smart.CHILD<Text>("UseCubicCnt");
            info.desc_ressurection = Smart.CHILD("Ressurection").gameObject;
            info.desc_useCubic = Smart.CHILD("UseCubic").gameObject;
            Smart.OUT();

            listDmgInfo.Add(info);
        }

        Smart.OUT();
	}

    public void SetInfo(List<JBossUserDmgInfo> listResult, bool bSuccess)
    {
        if (World.single)
        {
            if (World.single.m_eWorldType == World.Type.GuildRaid || World.single.m_eWorldType == World.Type.WorldRaid)
            {
                show_boss_raid_info = false;

                long userDmg = (long)World.single.GetTotalRaidDamage();
                if (World.single.m_eWorldType == World.Type.GuildRaid)
                {
                    float fRate = World.single.GetTotalRaidDamageRate();
                    textDesc.text = STR.Get("UI1807", userDmg.ToString(), fRate.ToString("P2"));
                }
                else if (World.single.m_eWorldType == World.Type.WorldRaid)
                {
                    // World raid damage is capped at the one-play maximum, and the text is cut at
                    // its first "(".
                    if (userDmg > Info.Statics.m_nWorldRaidOnePlayMaxDmg)
                        userDmg = Info.Statics.m_nWorldRaidOnePlayMaxDmg;

                    textDesc.text = STR.Get("UI1807", userDmg.ToString());
                    textDesc.text = textDesc.text.Remove(textDesc.text.IndexOf("("));
                }
                rtBoard.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 920f);
                rtBoard.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 700f);
            }
        }

        #region Rank1 의 데미지 비율
        // The list is walked from the end, adding floor(rate × 100) for second and third ranks; a
        // first-rank entry takes 100 minus that sum. For example, 0.305 and 0.207 give 30 + 20, so
        // first shows 50. Only entries after the first-rank one in the list are counted.
        int nRank1DamageRate = 0;
        for (int i = listResult.Count - 1; i >= 0; --i)
        {
            switch(listResult[i].m_byRank)
            {
                case (byte)ERankType.eFirst:
                { 
                    nRank1DamageRate = 100 - nRank1DamageRate;
                }
                break;
                case (byte)ERankType.eSecond:
                case (byte)ERankType.eThird:
                {
                    nRank1DamageRate += Mathf.FloorToInt((float)listResult[i].m_fDmgRate * 100f); 
                }
                break;
                default:
                break;
            }
        }
        #endregion

        // Rows past the result count are hidden. Rows with account UID −1 are hidden too, but _set
        // still fills them.
        for (int i = 0; i < listDmgInfo.Count; ++i)
        {
            if (i>=listResult.Count)
            {
                Info.SetEnableElt(false, listDmgInfo[i].trParent);
                continue;
            }

            if (listResult[i].m_nAccountUID == -1)
                Info.SetEnableElt(false, listDmgInfo[i].trParent);

            _set(i, listDmgInfo[i], listResult[i], nRank1DamageRate, bSuccess);
        }
    }

    /// <summary>
    /// rank is the row index, used only for the label (rank + 1); reward rate comes from
    /// user_result.m_byRank instead.
    /// </summary>
    private void _set(int rank, DmgInfo dmgInfo, JBossUserDmgInfo user_result, int rank_1_rate, bool bSuccess)
    {
        dmgInfo.rank.text = STR.Get("UI0431", (rank + 1).ToString());

        Vector2 postion_rank = dmgInfo.rank.rectTransform.anchoredPosition;
        float reward_rate = 1f;
        // The reward rate is 1 unless the rank is first or second.
        switch ((ERankType)(byte)user_result.m_byRank)
        {
            case ERankType.eFirst:
                reward_rate = Info.Statics.m_fRaidRewardRate_Rank1;
                break;
            case ERankType.eSecond:
                reward_rate = Info.Statics.m_fRaidRewardRate_Rank2;
                break;
        }

        if (show_boss_raid_info)
        {
            if (bSuccess)
            {
                if (reward_rate != 1f)
                {
                    // The rank label moves up 10 to make room for the bonus line. A leave adds
                    // another 10 below, so a failed run with a leaver moves it 20.
                    postion_rank.y += 10f;
                    // The bonus is floor(rate × 100 + ε) − 100; for example, 1.2 gives +20 in blue
                    // and 0.9 gives −10 in red. The tiny ε stops a product just under a whole
                    // number from flooring one too low.
                    int reward_rate_out = Mathf.FloorToInt(reward_rate * 100f + 0.00001f) - 100;
                    dmgInfo.bonus.text = STR.Get("UI1282", (reward_rate_out > 0 ? "+" : string.Empty) + reward_rate_out.ToString());
                    dmgInfo.bonus.color = (reward_rate_out > 0) ? new Color(0f, 0.75f, 1f) : Color.red;
                }
            }
            else
            {
                postion_rank.y += 10f;
                dmgInfo.bonus.text = STR.Get("UI1308");
                dmgInfo.bonus.color = Color.red;
            }
        }

        dmgInfo.db.text = STR.Get("UI1112", user_result.m_sDBIdx.ToString());

        // The first rank uses the remainder worked out in SetInfo, and the other ranks their own
        // floored percent.
        int nInt = (user_result.m_byRank == (byte)ERankType.eFirst ? rank_1_rate : Mathf.FloorToInt((float)user_result.m_fDmgRate * 100f));
        dmgInfo.dmg_rate.text = STR.Get("UI1283") + " " + nInt + "%";
        dmgInfo.m_fDmg = (float)user_result.m_fDmgRate;
        dmgInfo.lv.text = STR.Get("UI0135", user_result.m_sAccountLv.ToString());
        dmgInfo.nick.text = user_result.m_strNick;

        if (PagePlayDungeon.obj)  
        {
            // Unit, revival and leave/death details are filled only while the dungeon play page
            // exists.
            DamageMeter.RaidUserUnitInfo user_unit_info = PagePlayDungeon.obj.GetRaidUserUnitInfo(user_result.m_sDBIdx, user_result.m_nAccountUID);
            dmgInfo.slot.SetUnitInfo(user_unit_info.unit);

            if (show_boss_raid_info)
            {
                dmgInfo.ressurectionCnt.text = user_unit_info.revivalCnt.ToString();
                int cubic = 0;
                // Cubic spent is the sum of GetRevivalCubic(j) for j from 0 to revivalCnt − 1; for
                // example, 2 revivals cost cost(0) + cost(1).
                for (short j = 0; j < user_unit_info.revivalCnt; j++)
                {
                    cubic += Info.Statics.GetRevivalCubic(j);
                }
                dmgInfo.useCubicCnt.text = cubic.ToString();
            }
            else
            {
                dmgInfo.line.SetActive(false);

                dmgInfo.ressurectionCnt.gameObject.SetActive(false);
                dmgInfo.useCubicCnt.gameObject.SetActive(false);
                dmgInfo.desc_ressurection.SetActive(false);
                dmgInfo.desc_useCubic.SetActive(false);
            }

            if (user_unit_info.leave || user_unit_info.die)
            {
                if (user_unit_info.leave)
                {
                    // A leaver shows zero HP and, when raid info is shown, the same failure text;
                    // a dead unit is grayed.
                    dmgInfo.slot.SetUnitHP(0f);

                    if (show_boss_raid_info)
                    {
                        postion_rank.y += 10f;
                        dmgInfo.bonus.text = STR.Get("UI1308");
                        dmgInfo.bonus.color = Color.red;
                    }
                }
                    
                if (user_unit_info.die)
                    dmgInfo.slot.SetAllGray();
            }
        }

        dmgInfo.rank.rectTransform.anchoredPosition = postion_rank;

        // Only the local player's row is highlighted; both the server index and the account UID
        // must match.
        bool bSelect = (Info._sSelectServerUID == user_result.m_sDBIdx && Info.jAccountInfo.m_nAccountUID == user_result.m_nAccountUID);
        dmgInfo.select.SetActive(bSelect);

        // The gauge starts at zero width, and Update grows it.
        dmgInfo.rtGauge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
    }

    private void Update()
    {
        if (bCheckFinish)
            return;

        if (timeToStart < 0f)
            timeToStart = Time.realtimeSinceStartup;

        float fGap = Time.realtimeSinceStartup - timeToStart;
        float lerp = Mathf.Min(1f, fGap / ANIM_LENGTH);

        for (int i = 0; i < listDmgInfo.Count; ++i)
        {
            // Each gauge is min(elapsed fraction, its rate), so all gauges grow at one speed and
            // stop at their own rate. The usable width excludes the gauge's x offset on both
            // sides. For example, 0.4 s into 0.8 s, a 0.3 rate is full and a 0.7 rate is at 0.5.
            float fval = Mathf.Min(lerp, listDmgInfo[i].m_fDmg);
            float width = ((RectTransform)listDmgInfo[i].rtGauge.parent).rect.width - listDmgInfo[i].rtGauge.anchoredPosition.x * 2f;
            listDmgInfo[i].rtGauge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fval * width);
        }

        _count_sound();

        // Once lerp reaches 1, Update does no more work, which also stops the count sound.
        bCheckFinish = (lerp >= 1f);
    }

    private void _count_sound()
    {
        // Unscaled time keeps the sound going when the time scale changes. Subtracting the gap
        // keeps the remainder, and at most one sound plays per frame.
        timeToSoundGap += Time.unscaledDeltaTime;

        if (timeToSoundGap >= COUNT_SOUND_GAP)
        {
            ContainerSys.SoundContainer.single.Play("countfast", 1.2f, false);
            timeToSoundGap -= COUNT_SOUND_GAP;
        }
    }
}
