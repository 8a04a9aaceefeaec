/*
 * Runs the popup where the player reorders the three arena teams by picking two of them. The first
 * click marks a team, a second click on another team animates the two trading places, and the
 * ChangeTeam command sends the resulting order to the server. The team array is kept in on-screen
 * order, while each TeamInfo keeps in idx the position it started from. ExcuteCommand uses idx to
 * map each new position back to its original JArenaTeamInfo in dictTeam, which SetInfo must have
 * filled beforehand.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using ClientCommon;
using JDefine;
using JClass;

//=====================================================================
//=====================================================================
public class PageArenaChangeTeam : PageTiny
{
    //=================================================================
    //=================================================================
    private class TeamInfo
    {
        /// <summary>
        /// Starting position of this team, set only in Awake; swaps move the object within the
        /// array but never change it.
        /// </summary>
        public int idx;
        public Text team;
        public Text score;
        public Image check;
        public Button btn;
        /// <summary>
        /// Y the swap animation starts from or heads to; reset to the slot's own Y after each swap.
        /// </summary>
        public float pos_y;

        public PageAniPos ani_pos;
        public PageAniScale ani_scale;
        public PageAniColor ani_color;

        public List<DynamicSlot> listUnit = new List<DynamicSlot>();

        /// <summary>
        /// Exchanges the two referenced variables, not their contents; the instance it is called on
        /// plays no part.
        /// </summary>
        public void Swap(ref TeamInfo team1, ref TeamInfo team2)
        {
            TeamInfo temp = team1;

            team1 = team2;
            team2 = temp;
        }
    }

    //=================================================================
    //=================================================================
    public static PageArenaChangeTeam obj;

    /// <summary>
    /// Array positions in the pending swap: the team marked earlier and the one just clicked.
    /// </summary>
    private int nSelected1 = -1;
    private int nSelected2 = -1;
    /// <summary>
    /// Y of the three on-screen slots as laid out at start; these stay fixed while teams move
    /// between slots.
    /// </summary>
    private float[] elt_pos_y = new float[3];

    private TeamInfo[] team = new TeamInfo[3];
    private Dictionary<byte, JArenaTeamInfo> dictTeam = new Dictionary<byte, JArenaTeamInfo>();

    //=================================================================
    //=================================================================

    //-----------------------------------------------------------------
    //-----------------------------------------------------------------
    void OnEnable()
    {
        obj = this;
    }

    //-----------------------------------------------------------------
    //-----------------------------------------------------------------
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (obj == this)
            obj = null;
    }

    //-----------------------------------------------------------------
    //-----------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        Smart.BeginSearch(this);

        Smart.IN("Board");
        Smart.IN("PartyInfo");

        //Party
        for (int i = 0; i < team.Length; ++i)
        {
            Transform tParty = Smart.IN("Party" + i);

            TeamInfo info = new TeamInfo();
            info.idx = i;
            info.team = Smart.CHILD<Text>("Team");
            info.score = Smart.CHILD<Text>("Atk");
            info.check = Smart.CHILD<Image>("Check");
            info.btn = tParty.GetComponent<Button>();
            // The lambda captures this iteration's info, so it reports the starting position;
            // SwapTeamInfo replaces it after a swap.
            info.btn.onClick.AddListener(() => { Check(info.idx); });
            info.pos_y = tParty.localPosition.y;
            elt_pos_y[i] = tParty.localPosition.y;
            info.ani_pos = tParty.GetComponent<PageAniPos>();
            info.ani_scale = tParty.GetComponent<PageAniScale>();
            info.ani_color = tParty.GetComponent<PageAniColor>();

            //UnitList
            for (int j = 1; j <= 3; ++j)
            {
                DynamicSlot slot = Smart.CHILD<DynamicSlot>("Party/Unit" + j);
                slot.SetBtnEnable(false);

                info.listUnit.Add(slot);
            }

            team[i] = info;
            Smart.OUT();
        }
        Smart.OUT();
        Smart.OUT();
    }

    public override void ExcuteCommand(string cmd)
    {
        if (cmd == "ChangeTeam")
        {
            Dictionary<byte, JArenaTeamInfo> infos = new Dictionary<byte, JArenaTeamInfo>();

            for (int i = 0; i < team.Length; ++i)
            {
                if (i >= BasisType.MAX_ARENA_TEAM_CNT)
                    break;

                byte playerTeamIndex = (byte)(i + 1);           // 클라와 서버 index 차이 보정
                byte changedTeamIndex = (byte)(team[i].idx + 1);    // 클라와 서버 index 차이 보정

                // Position i goes to server key i + 1 with the lineup that started at team[i].idx:
                // after teams 0 and 2 swap, team[0].idx is 2, so key 1 is sent dictTeam[3].
                infos.Add(playerTeamIndex, dictTeam[changedTeamIndex]);
            }

            FenviDex.JNetClient.Obj.ArenaTeamSet_REQ(infos);
        }

        else
            base.ExcuteCommand(cmd);
    }

    //=================================================================
    //=================================================================
    public void SetInfo(Dictionary<byte, JArenaTeamInfo> dictInfo)
    {
        dictTeam = dictInfo;

        // Panels are filled in order up to the entry count, reading key i + 1, so keys 1 upward
        // must all be present.
        for (byte i = 0; i < team.Length; ++i )
        {
            if (i >= dictInfo.Count)
                break;

            int score = 0;

            for (int j = 0; j < team[i].listUnit.Count; ++j)
            {
                long uid = -1;
                byte team_num = (byte)(i + 1);  // ui에서는 index보정을 사용하지 않으므로 +1을 해준다.
                switch (j)
                {
                    case 0:
                        uid = dictInfo[team_num].m_nUnitUID1;
                        break;
                    case 1:
                        uid = dictInfo[team_num].m_nUnitUID2;
                        break;
                    case 2:
                        uid = dictInfo[team_num].m_nUnitUID3;
                        break;
                }

                if (uid == -1)
                    continue;

                team[i].listUnit[j].SetUnitUID(uid);
                team[i].listUnit[j].SetTeam(i);

                JUnitInfo unit = Info.GetUnitInfo(uid);

                // The team score is the sum of the battle scores of the units present; empty slots
                // add nothing.
                score += Info.Dict.GetUnitBattleScore(unit);
            }

            team[i].team.text = STR.Get("UI0207", i + 1);
            team[i].score.text = STR.Get("UI0052", score);
        }
    }

    //-----------------------------------------------------------------
    //-----------------------------------------------------------------
    public void Check(int idx)
    {
        if (idx < 0 || idx >= team.Length)
        {
            return;
        }

        // _1 ends as the last marked team other than idx; _2 is the team just clicked.
        int _1 = 0;
        int _2 = idx;
        bool first = true;

        for (int i = 0; i < team.Length; ++i)
        {
            if (team[i].check.enabled)
            {
                // Clicking the marked team again unmarks it without swapping.
                if (i == idx)
                {
                    team[i].check.enabled = false;
                    return;
                }

                first = false;
                _1 = i;
            }
        }

        nSelected1 = _1;
        nSelected2 = _2;


        // With nothing marked, the click only marks idx and waits for a second pick.
        if (first)
        {
            team[idx].check.enabled = !team[idx].check.enabled;
        }
        else
        {
            SetAni();
        }
    }

    //-----------------------------------------------------------------
    //-----------------------------------------------------------------
    void SetAni()
    {
        for (int i = 0; i < team.Length; ++i)
        {
            if (team[i].check.enabled)
            {
                team[i].check.enabled = false;
            }
            
            for (int j = 0; j < 3; ++j)
            {
                Vector2 scale = Vector2.one;

                // Only the middle scale key changes: the first pick grows to 1.04 and the second
                // shrinks to 0.96 while they pass.
                if (j == 1)
                {
                    if (i == nSelected1)
                    {
                        scale = new Vector2(1.04f, 1.04f);
                    }
                    else if (i == nSelected2)
                    {
                        scale = new Vector2(0.96f, 0.96f);
                    }
                }

                team[i].ani_scale.key[j].scale = scale;
            }
        }

        TeamInfo ti1 = team[nSelected1];
        TeamInfo ti2 = team[nSelected2];

        // The first pick becomes the last sibling and draws on top of the second.
        ti1.btn.transform.SetAsLastSibling();
        ti2.btn.transform.SetAsFirstSibling();

        ti1.ani_pos.key[0].pos = new Vector2(0, ti1.pos_y);
        ti1.ani_pos.key[1].pos = new Vector2(0, ti2.pos_y);

        ti2.ani_pos.key[0].pos = new Vector2(0, ti2.pos_y);
        ti2.ani_pos.key[1].pos = new Vector2(0, ti1.pos_y);

        StartAni(ti1.ani_pos.group_name);
        StartAni(ti2.ani_pos.group_name);
        StartAni("ChangeTeam");

        ContainerSys.SoundContainer.single.Play("slashswordhuge", 1.5f);

        // The array swap must come after the animation setup, because the keys above read both
        // teams' pos_y before it is reset.
        SwapTeamInfo();
    }

    //-----------------------------------------------------------------
    //-----------------------------------------------------------------
    void SwapTeamInfo()
    {
        team[nSelected1].Swap(ref team[nSelected1], ref team[nSelected2]);

        for (int i = 0; i < team.Length; ++i)
        {
            int idx = i;
            // Listeners are rebuilt so each button reports its new array position; idx is copied
            // because every lambda in a for loop shares the loop variable.
            team[i].btn.onClick.RemoveAllListeners();
            team[i].btn.onClick.AddListener(() => { Check(idx); });
            // pos_y becomes the Y of the slot the team now occupies, ready for the next swap.
            team[i].pos_y = elt_pos_y[i];
        }
    }
}
