/*
 * Plays back queued team-battle replays one at a time. Awake takes the first serialized record
 * from the static queue, builds Watcher.replay from it and clears any live record or client. Start
 * and the _InitSpd coroutine then drive playback through a world timer named "replay", which
 * ClickPause and SlideSpd rebuild. Update waits for the replay's end and for death animations to
 * finish, records any arena or skirmish result, and offers the next queued replay or a way back.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PageReplayTeam : PagePlayTeam
{
    /// <summary>
    /// Queue of serialized replay records, consumed from the front by Awake; Update checks what
    /// remains to decide whether to offer another replay.
    /// </summary>
    public static List<List<byte>>	listReplay = new List<List<byte>>();
    public static PageReplayTeam	obj;

    public Toggle	tglPause;
    public Slider	sldSpd;
    public Text		txtSpd;

    /// <summary>
    /// Set by Awake when the queue is empty, so Start leaves the scene instead of starting
    /// playback.
    /// </summary>
    private bool    start_to_exit = false;
    private float	spd = 1f;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Static handle to the active replay page.
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Cleared only when it still points here, so a newer page's handle is kept.
        if (obj == this)
            obj = null;
    }

    protected override void Awake()
    {
        base.Awake();

        Watcher.record = null;
		Watcher.client = null;
        if (listReplay.Count == 0)
        {
            start_to_exit = true;
            return;
        }

        Watcher.replay = new RecordInfo(listReplay[0].ToArray());
		// Removing the entry now means Count reflects only the replays still waiting after this
		// one.
		listReplay.RemoveAt(0);
        SetWinCount();

        spd = 1f;
        sldSpd.value = spd;
        // Speed is shown as a percentage, e.g. 1.0 gives "100%".
        txtSpd.text = Mathf.RoundToInt(spd * 100f) + "%";
    }

    protected override void Start()
    {
        if (start_to_exit)
        {
            // Returns before the coroutine, so no replay timer is created when there was nothing
            // to play.
            ExcuteCommand("back_scene");
            return;
        }

        StartCoroutine(_InitSpd());
    }

    IEnumerator _InitSpd()
    {
        // Waits for the battle title page to appear and then close, so the timer starts only after
        // the intro.
        while (PageBattleTitle.obj == null)
            yield return null;

        while (PageBattleTitle.obj != null)
            yield return null;

        World.single.ReleaseTimer("replay");
        // The first argument is the playback rate; ClickPause uses 0 to freeze.
        World.single.AddTimerEvent(spd, 99999f, "replay");
    }

    public override string GetVSNick(bool friendly)
    {
        if (friendly)
        {
            return Watcher.replay.nickFriendly;
        }
        else
        {
            return Watcher.replay.nickEnemy;
        }
    }

    public override void SetWinCount()
    {
        // On FieldMineRob the win markers are hidden by disabling their parents.
        if (Watcher.replay.map == "FieldMineRob")
        {
            foreach (GameObject go in objFriendlyWin)
            {
                go.transform.parent.gameObject.SetActive(false);
            }
            foreach (GameObject go in objEnemyWin)
            {
                go.transform.parent.gameObject.SetActive(false);
            }
        }
        else if (Watcher.replay.map == "FieldArena")
        {
            // A value of -1 means this is not a skirmish final, so arena counts are used; at most
            // two markers per side light up, e.g. winCount 3 gives Min(2,3) = 2.
            if (Info.skirmish_final_battle_enemy_uid == -1)
            {
                for (int i = 0; i < Mathf.Min(2, Info.arenaResult.winCount); ++i)
                {
                    objFriendlyWin[i].SetActive(true);
                }
                for (int i = 0; i < Mathf.Min(2, Info.arenaResult.loseCount); ++i)
                {
                    objEnemyWin[i].SetActive(true);
                }
            }
            else
            {
                _set_skirmish_win_cnt();
            }
        }
        else if (Watcher.replay.map == Info.SKIRMISH_MAP_NAME)
        {
            _set_skirmish_win_cnt();
        }
    }

    void _set_skirmish_win_cnt()
    {
        for (int i = 0; i < Mathf.Min(2, Info.skirmishResult.winCount); ++i)
        {
            objFriendlyWin[i].SetActive(true);
        }
        for (int i = 0; i < Mathf.Min(2, Info.skirmishResult.loseCount); ++i)
        {
            objEnemyWin[i].SetActive(true);
        }
    }

    public void ClickPause()
    {
        if (World.single == null)
            return;

        // Both branches release the old timer before adding one, so only one "replay" timer exists
        // at a time; a checked toggle sets rate 0.
        if (tglPause.isOn)
        {
            World.single.ReleaseTimer("replay");
            World.single.AddTimerEvent(0f, 99999f, "replay");
        }
        else
        {
            World.single.ReleaseTimer("replay");
            World.single.AddTimerEvent(spd, 99999f, "replay");
        }
    }

    public void SlideSpd()
    {
        // Snaps the slider to tenths, e.g. 0.76 → RoundToInt(7.6) = 8 → 0.8, shown as "80%".
        float value = Mathf.RoundToInt(sldSpd.value * 10f) * 0.1f;
        // An unchanged snapped value skips rebuilding the timer.
        if (spd == value)
            return;
        spd = value;
        txtSpd.text = Mathf.RoundToInt(spd * 100f) + "%";

        // While paused only the stored speed changes; ClickPause applies it on resume.
        if (!tglPause.isOn)
        {
            World.single.ReleaseTimer("replay");
            World.single.AddTimerEvent(spd, 99999f, "replay");
        }
    }

    protected override void Update()
    {
        base.Update();

        if (!PageMgr.onlyRootPage)
            return;

        if (Watcher.replay.IsEndPlay())
        {
            bool ani = false;
            bool win = false;
            // Inactive units are skipped; a dying unit still animating delays the end check to a
            // later frame; any active, not-dead friendly unit means a win.
            foreach (UnitBattle unit in World.listUnit)
            {
                if (!unit.gameObject.activeSelf)
                    continue;

                if (unit.state == UnitBattle.State.Die)
                {
                    if (unit.IsAniPlaying(UnitBase.AniCat.Max))
                    {
                        ani = true;
                        break;
                    }
                    continue;
                }

                if (unit.friendly)
                {
                    win = true;
                }
            }

            if (ani)
                return;

            // The skirmish result is recorded only for a final battle, matching the uid test in
            // SetWinCount.
            if (Watcher.replay.map == Info.SKIRMISH_MAP_NAME && Info.skirmish_final_battle_enemy_uid != -1)
            {
                Info.skirmishResult.AddResult(win);
            }

            if (Watcher.replay.map == "FieldArena")
            {
                Info.arenaResult.AddResult(win);
            }

            PageMsgBox msgBox = PageMgr.AddMsgBox();
            msgBox.SetTitle(STR.Get("UI1322"));
            msgBox.SetText(STR.Get("UI1325"));
            // With replays still queued, Yes reopens this scene to play the next one.
            if (listReplay.Count > 0)
            {
                msgBox.SetBtnYes(STR.Get("UI1330"), ">BattleTeamReplay");
                msgBox.SetBtnNo(STR.Get("UI1427"), "back_scene");
            }
            else
            {
                msgBox.SetBtnYes(STR.Get("UI0003"), "back_scene");
            }
        }
    }
}
