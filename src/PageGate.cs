/*
 * Handles the gate page, the hub that opens other modes. It keeps a static handle to the live
 * instance and a readiness flag, and in Start it plays the page's music and sets the party type to
 * Battle. ExcuteCommand turns string commands into network requests, chosen by the first
 * comma-separated field. Commands it does not match are passed to PageMgr.
 */
using UnityEngine;
using UnityEngine.UI;
using EffectSys;
using ContainerSys;
using JDictSys;
using FenviDex;


public class PageGate : PageMgr
{
	public static PageGate obj = null;
    /// <summary>
    /// Reset in Awake and written through the Ready setter.
    /// </summary>
    public static bool show_auto_popup_finish;


    void OnEnable() {
        obj = this;
    }

    protected override void OnDestroy() {

        base.OnDestroy();

        if (obj == this) {
            obj = null;
        }


    }

    /// <summary>
    /// True only when a page instance exists, the flag has been set and PageMgr.onlyRootPage holds.
    /// The setter writes only the flag, so Ready can read false right after being set to true.
    /// </summary>
    public static bool Ready {

        get {
            return obj != null && show_auto_popup_finish && PageMgr.onlyRootPage;
        } 

        set {
            show_auto_popup_finish = value;
        }

    }


	protected override void Awake()
	{
		base.Awake ();

        show_auto_popup_finish = false;

		Info.InitReplacer ();

		QualitySettings.shadowDistance = 80;

	}

	protected override void Start()
	{
		base.Start ();

        MusicContainer.single.Play("a.fond.farewell");
        Info.partyList.SetCurPartyType(PartyType.Battle);

        PageLabyrinth.ResetPlayingLbyID();
	}


    /// <summary>
    /// Only the first field is matched, so "raid_list_req,5" sends BossList_REQ and ignores the
    /// rest. "viewchar" is consumed without reaching the base handler.
    /// </summary>
    public override void ExcuteCommand(string cmd) {

        string[] splits = cmd.Split(',');

        switch (splits[0]) {
            case "viewchar":
                return;

            //길드열기
            case "guild_list_req":
                JNetClient.Obj.GuildList_REQ();
                return;

            // 어비스
            case "abyss_list_req":
                JNetClient.Obj.AbyssList_REQ();
                return;

            // 프리미엄 던전
            case "prem_dim_pull_list_req":
                JNetClient.Obj.PremDimPullList_REQ();
                return;

            // 보스 전
            case "raid_list_req":
                JNetClient.Obj.BossList_REQ();
                return;

            // lenus 크리스탈
            case "lenus_list_req":
                JNetClient.Obj.LenusList_REQ();
                return;

            // 콜로세움
            case "arena_list_req":
                JNetClient.Obj.ArenaList_REQ();
                return;

            // 광부 획득 정보
            case "mine_gather_state_get_req":
                JNetClient.Obj.MineGatherStateGet_REQ();
                return;

            // 왕좌의 탑
            case "tower_enter_req":
                JNetClient.Obj.TowerEnter();
                return;

            // 왕족 결투
            case "lettiarena_list_req":
                JNetClient.Obj.LettiArena_List_REQ();
                return;

            // 헬탄치 끝없는 악몽
            case "heltant_def_list_req":
                JNetClient.Obj.HeltantDefList_REQ();
                return;

            // 이터니티 포레스트
            case "eternity_forest_list_req":
                JNetClient.Obj.EternityForestList_REQ();
                return;

            // 이벤트 (the answer opens the event list)
            case "event_list_req":
                // Cleared before the request, since the list opens from the answer.
                PageEventList.bOpenFromAccrueConnect = false;
                JNetClient.Obj.EventList_REQ();
                return;

            // Lucky event (the answer opens PopupLuckyEvent)
            case "lucky_event_get_req":
                JNetClient.Obj.LuckyEventGet(Info.nLuckyEventUID);
                return;

            // Carnival (the answer opens PopupDailyEventList)
            case "event_carnival_req":
                JNetClient.Obj.EventCarnival_REQ();
                return;
        }

        base.ExcuteCommand(cmd);
    }

}
