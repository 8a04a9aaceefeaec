/*
 * Previews a unit's animations and effect timing inside a background field scene that is loaded
 * additively. Awake caches the UI controls, restores the saved settings from PlayerPrefs and
 * starts loading the field; Start waits for the dictionary data, builds the unit list and creates
 * the attacker and defender. Until the attacker exists, Update does nothing. After that it loops
 * the attacker's animation, fires up to four timed effects on each play-through and turns both
 * units with the arrow keys. OnDestroy writes the settings back, so the next session opens in the
 * same state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using EffectSys;
using ContainerSys;
using JDictSys;

public class PageEditor : PageMgr {

    /// <summary>
    /// Set in OnEnable; OnDestroy clears it only if it still points to this instance, so a newer
    /// page is not unregistered by an older one being destroyed.
    /// </summary>
    public static PageEditor obj;

    /// <summary>
    /// Row template for both the character list and the animation list; it needs a Button component
    /// and a child named "Text".
    /// </summary>
    public GameObject prefabElt;
    public Color col;
    private bool initAni;

    // 메뉴
    private GameObject objMenuBase;
    private GameObject objMenuCtrl;
    private GameObject objLoading;
    private Text txtPlay;
    private Text txtSpeed;
    private Text txtField;
    private Text txtDist;
    private Toggle tglPlay;
    private Slider sldDist;
    private Slider sldSpeed;
    private Slider sldPlay;
    private RectTransform trCharNameList;
    private RectTransform trAnimationList;
    private bool isSelAtker = false;

    bool changedAni;

    /// <summary>
    /// One flag per effect slot, set once that slot's effect has fired in the current play-through
    /// and cleared by _reset_fired whenever the animation restarts.
    /// </summary>
    private bool[] fired = new bool[4];
    private Text[] txtEff = new Text[4];
    private Slider[] sldEff = new Slider[4];
    private Toggle[] tglEff = new Toggle[4];

    // 유닛 정보
    private int background; // 배경 인덱스
    /// <summary>
    /// Set by SetUnit while isSelAtker is true; it plays the animations, is the camera target and
    /// receives the effects.
    /// </summary>
    private UnitBattle unitA; // 공격자
    private UnitBattle unitB; // 방어자
    private float distDefencer = 3f; // 공격자와의 거리
    private float angleUnit = 0f; // 유닛 회전각도
    /// <summary>
    /// Grid coordinate of the attacker; the defender is placed relative to it in
    /// _auto_set_unit_pos_rot.
    /// </summary>
    private Vector2 posUnit = new Vector2(10, 16); // 유닛 중앙좌표
    /// <summary>
    /// Modeling step passed to UnitContainer.Get; the Home key cycles it 1 → 3 → 5 → 1, and the new
    /// step applies the next time a unit is created, for example with F5.
    /// </summary>
    private byte unitStep = 1;


    /// <summary>
    /// Pause in seconds between the end of a non-looping animation and its replay.
    /// </summary>
    private static float timeAniGap = 0.5f;
    /// <summary>
    /// 0 means the current non-looping animation has not ended yet; otherwise it holds
    /// Time.timeSinceLevelLoad from the frame it stopped.
    /// </summary>
    private float timeToEnd;


    void OnEnable() {

        obj = this;

    }

    protected override void Awake()
    {
        base.Awake();

        // 실루엣 대상
        UnitBase.colRim = Info.rim_unit_editor;
        QualitySettings.shadowDistance = 22;
        World.cam = FindObjectOfType<FieldCamera>();

        EffectSys.EffManager.active_evt = false;
        EffectSys.EffManager.single.SetCamera(World.cam.transform);
       

        //////////////////////////////////
        // 스마트 로딩
        Smart.BeginSearch(this);

        objMenuBase = Smart.CHILD("MenuBase").gameObject;

        objLoading = Smart.CHILD("ActiveBeforeSave/Loading").gameObject;

        // 사거리 슬라이더
        sldDist = Smart.CHILD<Slider>("MenuBase/SliderDist");
        txtDist = sldDist.CHILD<Text>("Point/Text");

        // 배경 텍스트
        txtField = Smart.CHILD<Text>("BtnSelField/Text");

        // charname list
        trCharNameList = (RectTransform)Smart.IN("CharNameList");
        Smart.OUT();

        // label_effect
        Smart.IN("MenuEffect");
        for (int i = 0; i < 4; i++)
        {
            tglEff[i] = Smart.CHILD<Toggle>("BtnEff" + i);
            sldEff[i] = Smart.CHILD<Slider>("Slider" + i);
            txtEff[i] = tglEff[i].CHILD<Text>("Text");
        }
        Smart.OUT();

        objMenuCtrl = Smart.IN("MenuControl").gameObject;
        tglPlay = Smart.CHILD<Toggle>("BtnAniPlay");
        txtPlay = Smart.CHILD<Text>("BtnAniPlay/Text");
        txtSpeed = Smart.CHILD<Text>("AniSpeed/Text");
        sldPlay = Smart.CHILD<Slider>("SliderAniPos");
        sldSpeed = Smart.CHILD<Slider>("SliderSpeed");
        Smart.OUT();

        trAnimationList = Smart.CHILD<RectTransform>("AnimationList");


        //스마트 로딩 끝
        ////////////////////////////


        background = PlayerPrefs.GetInt("editor_dungeon", 0);

        // background must be read first, because LoadField uses it to choose the scene.
        StartCoroutine(LoadField());

        angleUnit = PlayerPrefs.GetFloat("editor_angle", 0f);
        sldSpeed.value = PlayerPrefs.GetFloat("editor_speed", 1f);

        for (int i = 0; i < 4; i++)
        {
            bool tog = PlayerPrefs.GetInt("editor_eff" + i + "_on", 0) == 1;
            tglEff[i].isOn = tog;
            sldEff[i].gameObject.SetActive(tog);
            sldEff[i].maxValue = PlayerPrefs.GetFloat("editor_eff" + i + "_maxtime", 1f);
            sldEff[i].value = PlayerPrefs.GetFloat("editor_eff" + i + "_time", 0f);
            // Refreshes the slot's label from the restored slider value.
            ChangeEffTime(i);
        }
        // Stored as an int slider value and converted to a distance by ChangeDist, e.g. 6 → 2.5.
        sldDist.value = PlayerPrefs.GetInt("editor_dist", 6);
        ChangeDist();
    }

    protected override void Start() {

        base.Start();
        StartCoroutine(InitAfterDictLoading());

    }


    /// <summary>
    /// Both waits are needed: the null check has to pass before IsCompleteLoad can be called on the
    /// instance.
    /// </summary>
    IEnumerator InitAfterDictLoading() {

        // 사전 데이터 Loading
        while (DictMgrUnity.single == null) {
            yield return null;
        }
        while (!DictMgrUnity.single.IsCompleteLoad()) {
            yield return null;
        }

        _refresh_unit_list();
        _refresh_ani_list();

        // 유닛 생성

        isSelAtker = true;
        SetUnit(PlayerPrefs.GetString("editor_unit_a", "Warrior"));

        isSelAtker = false;
        SetUnit(PlayerPrefs.GetString("editor_unit_b", "Warrior"));

        isSelAtker = true;

    }

    // 마지막 사용 유닛 저장
    void _save_unit() {

        // Only the attacker's animation category is saved; Update restores it on the first frame
        // after the attacker exists.
        if (unitA) {
            PlayerPrefs.SetString("editor_unit_a", unitA.info.m_strActionID);
            PlayerPrefs.SetInt("editor_cat", (int)unitA.cat);
        }
        if (unitB) {
            PlayerPrefs.SetString("editor_unit_b", unitB.info.m_strActionID);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (obj == this) {
            obj = null;
        }

        // Saves the raw slider value, not the derived distance, so ChangeDist can rebuild the
        // distance on the next load.
        PlayerPrefs.SetInt("editor_dist", (int)sldDist.value);
        PlayerPrefs.SetInt("editor_dungeon", background);

        PlayerPrefs.SetFloat("editor_angle", angleUnit);
        PlayerPrefs.SetFloat("editor_speed", sldSpeed.value);


        for (int i = 0; i < 4; i++)
        {
            PlayerPrefs.SetInt("editor_eff" + i + "_on", tglEff[i].isOn ? 1 : 0);
            PlayerPrefs.SetFloat("editor_eff" + i + "_time", sldEff[i].value);
            PlayerPrefs.SetFloat("editor_eff" + i + "_maxtime", sldEff[i].maxValue);
        }

    }

    /// <summary>
    /// Adds one row per dictionary unit, stacked downward 82 units apart from y = -36. The row with
    /// count 2 sits at -36 - 164 = -200, and the content height becomes count × 82.
    /// </summary>
    void _refresh_unit_list() {

        var tr = (RectTransform)trCharNameList.FindChild("Contents");

        var all = Info.Unit.GetAllList();

        int count = 0;
        foreach (var kv in all) {

            GameObject newElt = GameObject.Instantiate(prefabElt) as GameObject;
            newElt.name = "Elt" + count.ToString("000");
            RectTransform rt = (RectTransform)newElt.transform;

            rt.SetParent(tr);
            rt.anchoredPosition = new Vector2(0, -36f + -82f * count);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 360);
            rt.localScale = Vector3.one;

            var txt = rt.CHILD<Text>("Text");
            txt.text = kv.Value.m_strName;

            var btn = newElt.GetComponent<Button>();

            // Each iteration copies the key into its own local, so each button's lambda selects
            // its own unit.
            string svKey = kv.Key;
            btn.onClick.AddListener(() => SelectChar(svKey));

            count++;
        }


        tr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, count * 82);
    }

    /// <summary>
    /// Removes the old rows, then adds one row for each of the 25 animation categories the attacker
    /// has an asset for, using the same layout as the unit list.
    /// </summary>
    void _refresh_ani_list() {

        if (unitA == null) {
            return;
        }

        var tr = (RectTransform)trAnimationList.FindChild("Contents");

        foreach (Transform ch in tr) {
            GameObject.Destroy(ch.gameObject);
        }

        int count = 0;
        for (int i = 0; i < 25; i++) {

            var cat = (UnitBase.AniCat)i;
            if (!unitA.IsExistAniAsset(cat)) {
                continue;
            }

            GameObject newElt = GameObject.Instantiate(prefabElt) as GameObject;
            newElt.name = "Elt" + count.ToString("000");
            RectTransform rt = (RectTransform)newElt.transform;

            rt.SetParent(tr);
            rt.anchoredPosition = new Vector2(0, -36f + -82f * count);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 360);
            rt.localScale = Vector3.one;

            var txt = rt.CHILD<Text>("Text");
            txt.text = cat.ToString();

            var btn = newElt.GetComponent<Button>();

            btn.onClick.AddListener(() => SelectAni(cat));

            count++;
        }

        tr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, count * 82);
    }


    /// <summary>
    /// Shows the loading overlay and disables the raycaster so the UI takes no clicks while
    /// loading. If a grid already exists, it destroys the grid and the scene's Light and Wind
    /// objects and waits one frame before loading the next field.
    /// </summary>
    IEnumerator LoadField() {

        objLoading.SetActive(true);

        raycaster.enabled = false;

        if (World.grid) {
            DestroyImmediate(World.grid.gameObject);

            var objLight = GameObject.Find("Light");
            if (objLight) {
                DestroyImmediate(objLight);
            }
            var objWind = GameObject.Find("Wind");
            if (objWind) {
                DestroyImmediate(objWind);
            }


            yield return null;
        }


        var namesDungeon = new string[]{
            "FieldForest",
            "FieldCanyon",
        };

        // ChangeBackground only increments, so an index past the end wraps to 0: 0 → 1 → 0.
        if (background > namesDungeon.Length - 1) {
            background = 0;
        }
        var nameDungeon = namesDungeon[background];

        // Substring(5) drops the "Field" prefix, so "FieldCanyon" is shown as "CANYON".
        txtField.text = "BACKGROUND\n" + nameDungeon.Substring(5).ToUpper();

        // Additive loading keeps the editor scene and its UI while the field is brought in.
        var asyncLoadField = Application.LoadLevelAdditiveAsync(nameDungeon);

        yield return asyncLoadField;

        raycaster.enabled = true;

        World.grid = FindObjectOfType<FieldGrid>();

        Transform trGrid = World.grid.transform;

        // For each tile type 0, 1 and 2, the first grid child whose name contains "Tile" and ends
        // in that digit gets render queue 2100. Because this is sharedMaterial, every renderer
        // using that material is affected. int.Parse requires such names to end in a digit.
        for (int i = 0; i < 3; i++) {

            for (int j = 0; j < trGrid.childCount; j++) {

                var tr = trGrid.GetChild(j);
                if (tr.name.IndexOf("Tile") < 0) {
                    continue;
                }

                int typeTile = int.Parse(tr.name[tr.name.Length - 1].ToString());
                if (typeTile != i) {
                    continue;
                }

                tr.GetComponent<Renderer>().sharedMaterial.renderQueue = 2100;
                break;
            }
        }

        // Units created before the grid existed were not positioned, so they are placed here.
        _auto_set_unit_pos_rot();

        objLoading.SetActive(false);

    }


    protected override void Update()
    {
        // 생성 대기
        if (!unitA) {
            return;
        }

        // Runs once, on the first frame after the attacker exists, to restore the saved animation
        // category.
        if (!initAni) {

            initAni = true;

            var cat = (UnitBase.AniCat)PlayerPrefs.GetInt("editor_cat", 0);

            unitA.LoadAndPlayAnim(cat);

            timeToEnd = 0f;
        }


        // 애니메이션 처리(루프형일때 다시 재생, 루프형이 아닐때 대기시간 추가하고 재생)
        if (unitA.IsAniLoop()) {
        
            // Subtracting the length keeps the overshoot: with length 1.2 and position 1.25,
            // playback resumes at 0.05. The fired flags are reset so the effects fire again.
            if (unitA.GetAniLength() < unitA.GetAniPos()) {

                timeToEnd = 0f;
                _reset_fired();

                unitA.SetAniPos(unitA.GetAniPos() - unitA.GetAniLength());
            }
        } else {

            // A non-looping animation is replayed timeAniGap seconds after it stops. The wait runs
            // in two phases that are told apart by whether timeToEnd is still 0.
            if (timeToEnd == 0f) { // gap 전
                if (!unitA.IsAniPlaying()) {
                    timeToEnd = Time.timeSinceLevelLoad;
                }
            } else { // gap 후
                if (timeToEnd + timeAniGap < Time.timeSinceLevelLoad) {

                    timeToEnd = 0f;

                    _reset_fired();
                    unitA.PlayAnimation(unitA.cat);
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.Space)) {
            tglPlay.isOn = !tglPlay.isOn;
            SoundContainer.single.Play("BtnClick");
        }

        // The arrow keys pick a target heading, diagonals included (Right+Down gives 135). With no
        // arrow held, the current angle is kept.
        float toAngle = angleUnit;
        if (Input.GetKey(KeyCode.RightArrow)) {

            if (Input.GetKey(KeyCode.UpArrow)) {
                toAngle = 45f;
            } else if (Input.GetKey(KeyCode.DownArrow)) {
                toAngle = 135f;
            } else {
                toAngle = 90f;
            }

        } else if (Input.GetKey(KeyCode.LeftArrow)) {

            if (Input.GetKey(KeyCode.UpArrow)) {
                toAngle = -45f;
            } else if (Input.GetKey(KeyCode.DownArrow)) {
                toAngle = -135f;
            } else {
                toAngle = -90f;
            }

        } else if (Input.GetKey(KeyCode.UpArrow)) {
            toAngle = 0f;

        } else if (Input.GetKey(KeyCode.DownArrow)) {
            toAngle = 180f;
        }

        if (angleUnit != toAngle) {

            // Turns along the shortest way at 200 degrees per second of scaled time, so 0 → 90
            // takes 0.45 s at speed 1 and does not move while timeScale is 0.
            angleUnit = Mathf.MoveTowardsAngle(angleUnit, toAngle, Time.deltaTime * 200f);

            _auto_set_unit_pos_rot();
        }


        // change slider, text
        var pos = unitA.GetAniPos();
        sldPlay.maxValue = unitA.GetAniLength();
        sldPlay.value = pos;
        txtPlay.text = (tglPlay.isOn ? "PLAY " : "STOP ") + pos.ToString("0.00");

        // After an animation change, the effect sliders are capped 0.1 s before the end, e.g.
        // length 1.5 gives a maximum of 1.4.
        if (changedAni) {

            changedAni = false;

            for (int i = 0; i < 4; i++) {
                sldEff[i].maxValue = unitA.GetAniLength() - 0.1f;
            }
        }

        _update_fire();



        // Hot key
        if (Input.GetKeyDown(KeyCode.F5)) {

            if (unitA) {

                isSelAtker = true;

                SetUnit(unitA.info.m_strActionID);
            }
        }


        if (Input.GetKeyDown(KeyCode.F8)) {
            World.updateWindow = true;
            World.ToggleShowCollision();
        }


        if (Input.GetKeyDown(KeyCode.Home)) {
            switch ((int)unitStep) {
                case 1: 
                    unitStep = 3;
                    break;
                case 3: 
                    unitStep = 5;
                    break;
                default:
                    unitStep = 1;
                    break;
            }

            Debug.Log("<color=#ffffff>Set unit modeling step - " + unitStep + "</color>");
        }


        World.UpdateVisualCollision();
    }

    /// <summary>
    /// Each enabled slot fires once per play-through, on the first frame the animation position
    /// reaches its slider time. Slot index i maps to event "edit" plus 'A' + i, so slot 2 fires
    /// "editC" on the attacker's transform.
    /// </summary>
    void _update_fire() {

        float animPos = unitA.GetAniPos();

        for (int i = 0; i < 4; i++) {

            if (fired[i]) {
                continue;
            }

            if (!tglEff[i].isOn) {
                continue;
            }

            // 재생시간이 부족하면 리턴
            if (animPos < sldEff[i].value) {
                continue;
            }

            fired[i] = true;
            char evtCh = (char)((int)'A' + (int)i);
            string evtID = "edit" + evtCh;
            EffManager.single.Add(evtID, unitA.transform);

        }
    }

    #region Public Function

    /// <summary>
    /// isAtker decides which unit the next pick from the list replaces.
    /// </summary>
    public void ShowCharList(bool isAtker) {
        isSelAtker = isAtker;

        objMenuBase.SetActive(false);
        objMenuCtrl.SetActive(false);
        trCharNameList.gameObject.SetActive(true);
    }
    public void SelectChar(string id) {

        objMenuBase.SetActive(true);
        objMenuCtrl.SetActive(true);
        trCharNameList.gameObject.SetActive(false);

        SetUnit(id);
    }

    /// <summary>
    /// The list is rebuilt each time it opens, because the attacker may have changed.
    /// </summary>
    public void ShowAniList() {

        objMenuBase.SetActive(false);
        objMenuCtrl.SetActive(false);
        trAnimationList.gameObject.SetActive(true);

        _refresh_ani_list();
    }

    /// <summary>
    /// The menus are restored even when there is no attacker. timeToEnd and changedAni are reset so
    /// the replay gap and the effect slider limits follow the new animation.
    /// </summary>
    public void SelectAni(UnitBase.AniCat cat) {

        objMenuBase.SetActive(true);
        objMenuCtrl.SetActive(true);
        trAnimationList.gameObject.SetActive(false);

        if (!unitA) {
            return;
        }

        unitA.LoadAndPlayAnim(cat);
        timeToEnd = 0f;
        changedAni = true;

    }

    public void ToggleEffect(int idx) {
        sldEff[idx].gameObject.SetActive(tglEff[idx].isOn);
    }

    public void ChangeBackground() {

        background++;
        StartCoroutine(LoadField());

    }

    /// <summary>
    /// Converts the slider value to a distance: 6 → 2.5 and 1 → 0.
    /// </summary>
    public void ChangeDist() {

        distDefencer = sldDist.value * 0.5f - 0.5f;
        _auto_set_unit_pos_rot();
        txtDist.text = distDefencer.ToString("0.0");

        StartAni("fadeout_dist");
    }
    public void ChangeEffTime(int idx) {
        // Adding idx to 'A' gives the slot letter, so slot 3 shows "EFF D" followed by its time.
        char letter = 'A';
        letter += (char)idx;
        txtEff[idx].text = "EFF " + letter + " " + sldEff[idx].value.ToString("0.00");
    }
    /// <summary>
    /// The speed is applied to timeScale only while playing; when stopped, timeScale stays 0 until
    /// PlayAni uses the slider.
    /// </summary>
    public void ChangeSpeed() {
        txtSpeed.text = "SPEED " + (sldSpeed.value * 100).ToString("0") + "%";
        if (tglPlay.isOn) {
            Time.timeScale = (sldSpeed.value);
        }
    }
    public void PlayAni() {
        txtPlay.text = (tglPlay.isOn ? "PLAY" : "STOP") + " 00.00";
        // A timeScale of 0 freezes the animation, the scaled-time rotation and the replay timers.
        Time.timeScale = (tglPlay.isOn ? sldSpeed.value : 0);
    }
    public void Slower() {
        // Runs at one tenth of the chosen speed, e.g. 1.0 → 0.1; it does nothing while stopped.
        Time.timeScale = (tglPlay.isOn ? sldSpeed.value * 0.1f : 0);
    }

    #endregion

    /// <summary>
    /// The unit currently in the chosen slot is removed from World.listUnit and destroyed before
    /// the lookup. An unknown ID therefore returns null with that unit already gone.
    /// </summary>
    private UnitBase SetUnit(string id) {

        // 기존 것이 있다면 제거
        if (isSelAtker) {
            if (unitA) {
                World.listUnit.Remove(unitA);
                Destroy(unitA.gameObject);
            }
        } else {
            if (unitB) {
                World.listUnit.Remove(unitB);
                Destroy(unitB.gameObject);
            }
        }

        // 기본 정보
        var infoUnit = Info.Unit.Get(id);
        if (infoUnit == null) {
            Debug.Log("SetUnit -> infoUnit = null");
            return null;
        }

        // 프리팹 가져오기
        var prefab = UnitContainer.single.Get(infoUnit.m_strResource, unitStep, (short)infoUnit.m_sUnitID);
        var obj = Instantiate(prefab) as GameObject;
        obj.name = infoUnit.m_strName;



        // 미리보기 3D 모델에 붙이기, 초기화
        UnitBattle m_unit = obj.AddComponent<UnitBattle>();
        m_unit.info = infoUnit;

        // The fresh JUnitInfo carries only the unit ID.
        m_unit.unitInfo = new JClass.JUnitInfo();
        m_unit.unitInfo.m_sUnitID = infoUnit.m_sUnitID;

        World.listUnit.Add(m_unit);

        // 이벤트 등록
        if (isSelAtker) {
            // Only the attacker becomes the camera target and triggers the effect-slider update.
            changedAni = true;
            unitA = m_unit;
            World.cam.SetTarget(m_unit.transform, false);
        } else {
            unitB = m_unit;
        }


        _auto_set_unit_pos_rot();



        // Units are expected on layer 8; a mismatch is logged but the unit is kept.
        if (m_unit.gameObject.layer != 8) {
            Debug.LogError(infoUnit.m_strResource + " is not at layer Unit");
        }

        _save_unit();

        return m_unit;
    }

    /// <summary>
    /// The attacker stands at posUnit facing angleUnit. The defender is placed along that heading
    /// at distDefencer plus its hit radius and faces back. At 90 degrees with distance 2.5 and
    /// radius 0.5, diff is (3, 0), so it stands at (13, 16).
    /// </summary>
    private void _auto_set_unit_pos_rot() {

        if (!World.grid) {
            return;
        }

        if (unitA) {
            unitA.transform.localPosition = World.grid.GetVector3(posUnit);
            unitA.transform.localRotation = Quaternion.Euler(0, angleUnit, 0);
        }

        if (unitB) {
            float rad = angleUnit * Mathf.Deg2Rad;
            float distHit = distDefencer + unitB.radiusHit;
            Vector2 diff = new Vector2(Mathf.Sin(rad), Mathf.Cos(rad)) * distHit;
            unitB.transform.localPosition = World.grid.GetVector3(posUnit + diff);
            unitB.transform.localRotation = Quaternion.Euler(0, angleUnit + 180f, 0);
        }
    }



    private void _reset_fired() {
        for (int i = 0; i < 4; i++) {
            fired[i] = false;
        }
    }

}
