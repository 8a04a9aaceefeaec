using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
public class Page : MonoBehaviour
{
    // a combined legacy semantics
    public enum Layout
    {   // 전에 열려있는 페이지 위에서 닫히고 열리고, 같은계층 다른 페이지가 열리기전까지 겹쳐서 떠있음. focus는 제일 아래 페이지.
        Combine = 0,
        // 새로 열리는 페이지가 전에 열려있던 페이지는 그대로 놔둔 채 그 위에 중복해서 떠있음. focus는 제일 위 페이지.
        Duplicate = 1,
        // 새로 열리는 페이지가 전의 페이지를 hide시킴. focus는 제일 위의 페이지.
        Top = 2,
        // The page adds no layer: its children move onto the focused page's canvas; focus and the page list stay as they are.
        Fixed = 3,
    }

    bool animation_ready = false;

    [HideInInspector]   // 참조 개체는 프리팹이 로드될 때 마다 구해진다. 인스턴스 생성 후 바로 호출되는 메서드에서 접근할 수도 있으면 레퍼런스를 구해야 함.
    public Canvas canvas;

    [HideInInspector]   // 인스턴스 생성 후 바로 호출되는 메서드에서 접근할 수 있으면 참조 개체는 프리팹이 로드될 때 마다 구해짐. 접근해서 쓰지 않음.
    public GraphicRaycaster raycaster;

    [HideInInspector]
    public bool hiding;

    [HideInInspector]
    public bool finish_tiny_hide = true;

    public bool auto_close;
    public bool stop_battle;

    public Layout layout = Layout.Duplicate;
    public bool hide_parent;
    public bool from_quickmenu;
    public bool shadow;
    public bool click_shadow_to_close;
    public bool overlay;
    public string cmdEscape = "nothing";

    protected bool registered;
    protected bool tiny_size;
    protected bool doStart;

    public class AniElapsed
    {
        protected float value;

        public AniElapsed()
        {
        }

        public float Get()
        {
            return value;
        }

        public void Set(float val)
        {
            value = val;
        }
    }

    Dictionary<string, AniElapsed> dicAnimating = new Dictionary<string, AniElapsed>();
    Dictionary<string, PageAni[]> dicAni = new Dictionary<string, PageAni[]>();

    /// <summary>
    /// Groups child animations by group name; quake animations go to the end of each group's array
    /// so they run after the others.
    /// </summary>
    void _collect_animation()
    {
        // 참조 개체는 프리팹이 로드될 때 마다 구해지기 때문에, 개체 생성 시점과 멀지 않은 초기화 시점에 캐싱해 둔다.
        PageAni[] arrAnis = transform.GetComponentsInChildren<PageAni>();

        List<string> listGroup = new List<string>();
        foreach (var val_pani in arrAnis)
        {
            // group_name should be provided!!
            if (string.IsNullOrEmpty(val_pani.group_name) || val_pani.group_name == "unknown")
            {
                Debug.LogError("Strange ani group name");
                continue;
            }

            if (!listGroup.Contains(val_pani.group_name))
                listGroup.Add(val_pani.group_name);
        }

        foreach (var val_group in listGroup)
        {
            List<PageAni> listQuake = new List<PageAni>();
            List<PageAni> listOther = new List<PageAni>();

            foreach (var val_pani in arrAnis)
            {
                if (val_pani.group_name != val_group)
                    continue;

                if (val_pani.GetType().Equals(typeof(PageAniQuake)))
                    listQuake.Add(val_pani);
                else
                    listOther.Add(val_pani);
            }

            foreach (var value in listQuake)
                listOther.Add(value);

            // A group whose members were all skipped gets no entry, and Animate then logs an error
            // for it.
            if (listOther.Count == 0)
                continue;

            dicAni.Add(val_group, listOther.ToArray());
        }

        // Animate coroutines started before Start wait on this flag.
        animation_ready = true;
    }

    /// <summary>
    /// Plays every animation of a group on unscaled time, so a paused battle timer does not stop
    /// it. The group runs until its longest timeMax.
    /// </summary>
    IEnumerator Animate(string group)
    {
        // 페이지가 Start될 때까지 프레임을 양보. Start에서 dicAni가 채워진다.
        while (animation_ready == false)
            yield return null;

        // 콜러틴 대기전에 애니메이션이 중단되거나 CRJitter의 경우를 대비해 딕셔너리를 체크한다.
        PageAni[] arrAni;
        if (dicAni.TryGetValue(group, out arrAni) == false)
        {
            Debug.LogError("Can not found ani '" + group + "'");
            dicAnimating.Remove(group);
            yield break;
        }

        float timeEnd = 0f;
        foreach (var val_ani in arrAni)
        {
            if (timeEnd < val_ani.timeMax)
                timeEnd = val_ani.timeMax;
        }

        AniElapsed elapsed;
        // StartAni adds the entry before starting this, so a missing entry means the run was
        // already removed.
        if (dicAnimating.TryGetValue(group, out elapsed) == false)
            yield break;
        // Continues from the stored elapsed time, so a run resumed in OnEnable picks up where it
        // stopped. For example, 0.4 stored at time 10.0 gives a start of 9.6.
        float timeToStart = Time.unscaledTime - elapsed.Get();

        while (true)
        {
            float elapsedNow = Time.unscaledTime - timeToStart;

            elapsed.Set(elapsedNow);

            foreach (var val_ani in arrAni)
            {
                val_ani.Set(elapsedNow);
            }

            if (elapsedNow >= timeEnd)
            {
                foreach (var val_ani in arrAni)
                {
                    if (val_ani.auto_deactivate)
                        val_ani.gameObject.SetActive(false);
                }

                break;
            }

            // dicAni may be destroyed uncommonlly (CRJitter case)
            yield return null;

            // StartAni may reset elapsed to zero while waiting; moving the start time lets the
            // loop restart from that value.
            if (elapsedNow != elapsed.Get())
                timeToStart = Time.unscaledTime - elapsed.Get();
        }

        dicAnimating.Remove(group);
    }

    /// <summary>
    /// Coroutines stop when the object is disabled, so unfinished groups are restarted here from
    /// their saved elapsed time.
    /// </summary>
    void OnEnable()
    {
        foreach (var val_anim in dicAnimating)
        {
            StartCoroutine(Animate(val_anim.Key));
        }
    }

    /// <summary>
    /// If a group is already running, it is rewound rather than doubled up, because only one
    /// coroutine per group is kept.
    /// </summary>
    public void StartAni(string group)
    {
        if (dicAnimating.ContainsKey(group))
        {
            dicAnimating[group].Set(0f);
            return;
        }

        dicAnimating.Add(group, new AniElapsed());
        StartCoroutine(Animate(group));
    }

    public bool IsAnimating()
    {
        return dicAnimating.Count > 0;
    }

    protected virtual void Awake()
    {
        canvas = GetComponent<Canvas>();
        raycaster = GetComponent<GraphicRaycaster>();

        // Top (aka full screen) layout does not need a camera. It is intialized to null when loaded from resource.
        if (layout != Layout.Top && canvas.worldCamera == null)
            canvas.worldCamera = PageMgr.GetUICam();

        var scaler = GetComponent<CanvasScaler>();
        // Message boxes match height. Other pages match width when the screen is narrower than
        // 16:10, and height otherwise.
        if (GetType() == typeof(PageMsgBox))
            scaler.matchWidthOrHeight = 1.0f;
        else
        {   // 강제 세로(9:16) 맞춤
            float fRatio = (float)Screen.width / (float)Screen.height;
            if (fRatio < Info.RATIO_16_10)
                scaler.matchWidthOrHeight = 0f;
            else
                scaler.matchWidthOrHeight = 1f;
        }

        // The scaler stays off while the backdrop is built and is turned back on at the end of
        // Awake.
        scaler.enabled = false; // for avoid scaler log error in resolution changed
        canvas.pixelPerfect = false;

        // The backdrop is the first sibling so it draws behind every page element and covers the
        // whole canvas.
        if (shadow)
        {
            var objShadow = new GameObject("Shadow");
            objShadow.AddComponent<RectTransform>();
            var rtShadow = (RectTransform)objShadow.transform;

            rtShadow.SetParent(transform);

            UtilSys.JUtil.InitTransform(rtShadow);

            rtShadow.SetAsFirstSibling();
            rtShadow.anchorMin = Vector2.zero;
            rtShadow.anchorMax = Vector2.one;
            rtShadow.anchoredPosition = Vector2.zero;
            rtShadow.localScale = Vector3.one;
            var image = objShadow.AddComponent<Image>();
            image.color = new Color(0, 0, 0, 0.65f);
            objShadow.layer = gameObject.layer;

            if (click_shadow_to_close)
            {
                objShadow.AddComponent<BackCommand>();
            }
        }

        scaler.enabled = true;
    }

    // 참조를 구하는 시점에 의존성을 만들지 않는다. 테스트 등으로 독립적인 인스턴스 실행 가능성을 열어둔다. 
    protected virtual void Start()
    {
        doStart = true;

        if (stop_battle)
            StopBattle();

        if (!registered)
            PageMgr.Register(this);

        _collect_animation();
    }

    // 오버라이드 메서드 작성시
    // ResumeBattle처럼 리소스 정리가 필요하면 base 메서드를 마지막에 호출할 것.
    protected virtual void OnDestroy()
    {
        if (stop_battle)
            ResumeBattle();

		// Assets are unloaded when a page other than the home page closes in the ContentsGate
		// scene.
		if (SceneManager.GetActiveScene().name == "ContentsGate" && PageHome.obj != this)
        {
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Only PagePauseP2P stops the timer in PVP. The listed modes never stop it, and all other
    /// modes do. The page name is the key that ResumeBattle releases.
    /// </summary>
    protected void StopBattle()
    {
        if (World.single == null)
            return;

        switch (World.single.m_eWorldType)
        {
            case World.Type.PVP:
                if (GetType() == typeof(PagePauseP2P))
                    World.single.ZeroTimer(name);
                break;
            case World.Type.Arena:
            case World.Type.MineRob:
            case World.Type.GuildWarPVP:
            case World.Type.Raid:
            case World.Type.LettiArena:
            case World.Type.Skirmish:
                break;
            default:
                World.single.ZeroTimer(name);
                break;
        }
    }

    // OnDestroy overriding 시 반드시 호출하여야 함
    protected void ResumeBattle()
    {
        if (World.single == null)
            return;

        World.single.ReleaseTimer(name);
    }

    // Page 생성을 관리하는 클래스 이외에는 호출 금지.
    public void Registered()
    {
        registered = true;
    }

    // overriding 시 base.ExcuteCommand(cmd) 호출할 것.
    public virtual void ExcuteCommand(string cmd)
    {
        // Commands are ignored while the raycaster is off.
        if (!raycaster.enabled)
            return;

        // With auto close, the page closes only when it has focus, but the command still runs
        // afterwards.
        if (auto_close && PageMgr.focused == this)
            PageMgr.RemoveTop();

        // 포커스 여부 상관없이 진행

        if (cmd == "nothing")
            return;

        PageMgr.obj.ExcuteCommand(cmd);
    }

    public virtual void InterpretOption(string opt)
    {
    }

    // should be overridden by child
    public virtual void UpdateFocus()
    {
    }
}
