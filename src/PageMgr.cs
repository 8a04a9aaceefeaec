/*
 * Keeps a stack of UI pages above a root PageMgr for a Unity scene, and keeps focus, sorting
 * order, input raycasting and the UI camera's clear flag in step as pages come and go. Add
 * instantiates a prefab and passes its Page to Register, which places it by layout (Top,
 * Duplicate, Fixed or plain stacked); RemoveTop undoes this, re-enables the pages beneath and lets
 * one reserved Top page in. Each frame Update pumps the network clients, runs checks that may open
 * popups, sends Escape to the focused page's escape command and starts queued talk boxes one at a
 * time. ExcuteCommand turns command strings into page, scene, back, close and quit actions. Static
 * state is reset by _init when the root awakes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public abstract partial class PageMgr : Page
{
	/// <summary>
	/// Base sorting offset for overlay pages in GetSortingOrder, so the first overlay page gets 21
	/// while the first non-overlay page gets 1.
	/// </summary>
	public const int TOP_BAR_SORTING_ORDER = 20;
	/// <summary>
	/// Sorting order of every Layout.Top page; the talk box gets 39, just below it.
	/// </summary>
	public const int LAYOUT_TOP_SORTING_ORDER = 40;
    /// <summary>
    /// Set by BlackMarketOpen and consumed by CheckOpenBlackMarket, which shows its prompt once and
    /// then clears the flag.
    /// </summary>
    private static bool blackMarketOpen = false;
	/// <summary>
	/// Page that receives UpdateFocus and Escape each frame; it is the root itself when no page is
	/// stacked.
	/// </summary>
	public static Page focused = null;
    /// <summary>
    /// Cached UI cameras; GetUICam reads and fills ui_cameraEx while extraUICam is set, and
    /// ui_camera otherwise.
    /// </summary>
    private static Camera ui_camera = null;
    private static Camera ui_cameraEx = null;
    private static bool extraUICam = false;
    /// <summary>
    /// Created on first GetUIEffectCam call and reused after that.
    /// </summary>
    private static Camera ui_eff_camera = null;

    /// <summary>
    /// CheckShowBackButton treats this scene specially: there the back button shows only when a
    /// stacked page is drawn in camera or world space.
    /// </summary>
    public static string		sceneCantBackFrom = "ContentsGate";
	public static string		sceneCantBackTo = "Battle";
    /// <summary>
    /// Static, so it survives scene loads: the first Awake loads every PACKAGE_NAMES scene
    /// additively, and later Awakes load only the Home packages, and only in Home.
    /// </summary>
    public static bool package_loaded = false;
    public static bool using_extern_camera = false;
    /// <summary>
    /// While true, Register returns the page untouched and RemoveTop(Page) does nothing, so the
    /// stack cannot change.
    /// </summary>
    public static bool prohibit_register = false;
	/// <summary>
	/// Root instance set by _init; the page loops use it as the bottom of the stack at index -1.
	/// </summary>
	public static PageMgr		obj = null;
    private bool init = false;

	/// <summary>
	/// True when nothing is stacked over the root; Back then loads the previous scene instead of
	/// closing a page.
	/// </summary>
	public static bool			onlyRootPage = true;
	/// <summary>
	/// Back loads the last entry; nothing in this class removes entries from it.
	/// </summary>
	public static List<string>	listScene = new List<string>();
	/// <summary>
	/// Page stack, topmost last; Fixed pages and the talk box are never added to it.
	/// </summary>
	private static List<Page>			listPage = new List<Page>();
	/// <summary>
	/// Top pages waiting while another Top page holds focus; RemoveTop registers them in order, one
	/// per removal.
	/// </summary>
	private static List<Page>			listTopReserved = new List<Page>();
    /// <summary>
    /// Talk box group IDs queued while a talk box is open; Update starts the first one once none is
    /// open.
    /// </summary>
    private static List<short> reservedTalkBox = new List<short>();

    /// <summary>
    /// Whenever RemainTime reports the version-check repeat timer as due, spawns a new object
    /// carrying a CheckVersion component.
    /// </summary>
    private void CheckVersionTime()
    {
        if (RemainTime.Check(RemainTime.EType.eRpeat_CheckVersion) == false)
            return;

        GameObject check_version = new GameObject("_CheckVersion");
        check_version.AddComponent<CheckVersion>();
    }

    /// <summary>
    /// Quest and achievement alarms wait until no battle title, scene change or loading page
    /// exists; the level-up, growth pack, black market and period pack checks also need no World to
    /// be running. The timed alarm icon refresh runs regardless.
    /// </summary>
    private void CheckGameInfo()
    {
		if (PageBattleTitle.obj == null && PageChangeScene.obj == null && PageLoading.obj == null) {
			CheckQuestAlarm();
			CheckAchieveAlarm();
            if (World.single == null) {
                CheckLevelUp();
                CheckGrowthPack();
				CheckOpenBlackMarket();
                CheckPeriodPackOpen();
            }
        }

		if (RemainTime.Check(RemainTime.EType.eRpeat_CheckRefreshTimeAlarmIcon))
			AlarmIcon.CheckAlarms_Time();
    }

	/// <summary>
	/// Spawns a quest alarm only when none exists and completed quests are waiting, outside any
	/// World other than LabyrinthField, and not while an inescapable dimension page is open.
	/// </summary>
	private void CheckQuestAlarm()
	{
        if(QuestAlarm.obj != null)
            return;

        if (Info.questCompList.Count == 0)
            return;

		if (World.single && World.single.m_eWorldType != World.Type.LabyrinthField)
				return;

        if (PageDimension.obj != null && PageDimension.obj.canNotEscape)
            return;

        GameObject quest_alarm = GameObject.Instantiate(UIContainer.single.Get("QuestAlarm")) as GameObject;
        QuestAlarm qa = quest_alarm.GetComponent<QuestAlarm>();
        qa.SetInfo();
        // Instantiate appends "(Clone)"; removing it leaves the object named exactly like the
        // prefab.
        quest_alarm.name = quest_alarm.name.Replace("(Clone)", string.Empty);
	}

    /// <summary>
    /// Does nothing unless showLevelUpPage is set; this method does not clear that flag itself.
    /// </summary>
    private void CheckLevelUp()
    {
        if (PageLevelUp.showLevelUpPage == false)
            return;

        Add("PopupLevelUp");

        // Level 2 sends the tutorial-complete event; levels above 2 divisible by 5 send a built
        // name, e.g. level 15 gives "level15_achieved".
        if (Info.accountLv == 2) {
            TuneSDK.Tune.SetUserId(Info.jAccountInfo.m_strMail);
            TuneSDK.Tune.MeasureEvent("tutorial_complete");
            
        } else if (Info.accountLv > 2 &&
                   Info.accountLv % 5 == 0) {
            string event_name = "level";
            event_name += Info.accountLv;
            event_name += "_achieved";
            TuneSDK.Tune.SetUserId(Info.jAccountInfo.m_strMail);
            TuneSDK.TuneEvent tuneEvent = new TuneSDK.TuneEvent(event_name);
            TuneSDK.Tune.MeasureEvent(tuneEvent);
        }

		// A second tracker hears only about the listed levels; 30, for example, is not reported to
		// it.
		switch (Info.accountLv) {
		case 2:
		case 5:
		case 10:
		case 15:
		case 20:
		case 25:
		case 35:
			KochavaTracker.LevelUp(Info.accountLv);
			break;
		}
    }

    /// <summary>
    /// Waits until the level-up page is closed. When several growth pack flags are set, pack 1
    /// beats 2 and 2 beats 3; the flags are not cleared here.
    /// </summary>
    private void CheckGrowthPack()
    {
        if (PageLevelUp.obj)
            return;

        if ((PageLevelUp.showGrowthPack == false) &&
            (PageLevelUp.showGrowthPack2 == false) &&
            (PageLevelUp.showGrowthPack3 == false))
            return;

        PageEventGrowthPack page = (PageEventGrowthPack)Add("PopupEventGrowthPack");

        int GrowthPackNum = 0;
        if (PageLevelUp.showGrowthPack == true)
            GrowthPackNum = 1;
        else if (PageLevelUp.showGrowthPack2 == true)
            GrowthPackNum = 2;
        else if (PageLevelUp.showGrowthPack3 == true)
            GrowthPackNum = 3;

        if (GrowthPackNum <= 0)
            return;

        page.Init(GrowthPackNum);
        // Fades a blurred capture of the screen in behind the new popup.
        BackgroundCapture.BlurFading(page);
    }

    /// <summary>
    /// Each period-pack request goes out only after the page that set its flag has closed. The flag
    /// is cleared before the request, so each is sent once; 3 and 4 tell the server which page
    /// asked.
    /// </summary>
    private void CheckPeriodPackOpen()
    {
        if (PageLevelUp.obj == null)
        {
            if (PageLevelUp.sendPeriodPack == true)
            {
                PageLevelUp.sendPeriodPack = false;
                FenviDex.JNetClient.Obj.ChargePeriodPackOpen_REQ((byte)3);
            }
        }

        if (PageUnitDescription.obj == null)
        {
            if (PageUnitDescription.sendPeriodPack == true)
            {
                PageUnitDescription.sendPeriodPack = false;
                FenviDex.JNetClient.Obj.ChargePeriodPackOpen_REQ((byte)4);
            }
        }
    }

    public static void BlackMarketOpen()
    {
        blackMarketOpen = true;
    }

    /// <summary>
    /// Deferred while a sweep result page is open. The yes button carries a command in the
    /// "+Prefab,option" form that ExcuteCommand parses.
    /// </summary>
    private void CheckOpenBlackMarket()
    {
        if (!blackMarketOpen)
            return;

        if (PageSweepResult.obj)
            return;

        PageMsgBox msg_box = AddMsgBox();
        msg_box.SetTitle(STR.Get("UI0000"));
        msg_box.SetText(STR.Get("UI0875"));
        msg_box.SetBtnYes("UI1073", "+PopupShop,Type:8");
        msg_box.SetBtnNo("UI1074");

        blackMarketOpen = false;
    }

	/// <summary>
	/// Same gates as CheckQuestAlarm. Both return while QuestAlarm.obj is set, and the quest check
	/// runs first in CheckGameInfo.
	/// </summary>
	private void CheckAchieveAlarm()
	{
        if(QuestAlarm.obj != null)
            return;

        if (Info.achieveCompList.Count == 0)
            return;

		if (World.single && World.single.m_eWorldType != World.Type.LabyrinthField)
				return;

        if (PageDimension.obj != null && PageDimension.obj.canNotEscape)
            return;

        GameObject quest_alarm = GameObject.Instantiate(UIContainer.single.Get("QuestAlarm")) as GameObject;
        QuestAlarm qa = quest_alarm.GetComponent<QuestAlarm>();
        qa.SetAchieveInfo();
        quest_alarm.name = quest_alarm.name.Replace("(Clone)", string.Empty);
	}

	/// <summary>
	/// Components that re-tune themselves when RefreshQuality is called; they join and leave
	/// through the two methods below.
	/// </summary>
	List<Quality>	qualities = new List<Quality>();

	public	void		RegisterQuality(Quality quality)
	{
		qualities.Add(quality);
	}
	public	void		UnregisterQuality(Quality quality)
	{
		qualities.Remove(quality);
	}
	/// <summary>
	/// Calls Adjust on each registered Quality in order, then lets the running World adjust its own
	/// settings.
	/// </summary>
	public	void		RefreshQuality()
	{
		foreach (Quality quality in qualities)
			quality.Adjust();

        if(World.single)
			World.single.AdjustQuality();
	}

    /// <summary>
    /// Reassigns every shader to the shader found under the same name, across scene renderers,
    /// skybox components, the render-settings skybox and UI graphics. In Unity, renderer.materials
    /// hands out per-renderer material instances.
    /// </summary>
    private void RefreshAllShader()
    {
        Renderer[] renderers = FindObjectsOfType<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            foreach (Material material in renderer.materials)
                material.shader = Shader.Find(material.shader.name);
        }

        Skybox[] skyboxes = FindObjectsOfType<Skybox>();
        foreach (Skybox skybox in skyboxes)
            skybox.material.shader = Shader.Find(skybox.material.shader.name);

        if (RenderSettings.skybox)
            RenderSettings.skybox.shader = Shader.Find(RenderSettings.skybox.shader.name);

        Graphic[] graphics = FindObjectsOfType<Graphic>();
        foreach (Graphic graphic in graphics)
            graphic.material.shader = Shader.Find(graphic.material.shader.name);
    }

	/// <summary>
	/// _init runs first, so obj, focused and the page lists are reset before base.Awake runs.
	/// </summary>
	protected override void Awake()
	{
		_init();
		base.Awake();

        // Ratio of screen pixels to root canvas units, e.g. a 1080-pixel-wide screen over a
        // 720-unit canvas gives UI2SCR 1.5 and SCR2UI about 0.667.
        Info.UI2SCR = Info.widthScreen / ((RectTransform)transform).rect.width;
		Info.SCR2UI = 1.0f / Info.UI2SCR;
        Info.InitScreen();

        var evtSystem = Any.CHILD<EventSystem>(transform, "EventSystem");
        // Drag starts after 1/40 of the screen height, in integer pixels; a 1920-pixel-high screen
        // gives 48.
        if (evtSystem)
            evtSystem.pixelDragThreshold = Info.heightScreen / 40;

        if (package_loaded == false)
        {
            package_loaded = true;

            foreach (string key in Info.PACKAGE_NAMES)
                SceneManager.LoadScene(key, LoadSceneMode.Additive);
        }
        else if (package_loaded == true)
        {
            if (SceneManager.GetActiveScene().name == "Home") {
                // When any bundle is loaded, the launcher package list replaces the plain Home
                // list.
                if (BundleHelper.m_dicBundle.Count > 0) {
                    foreach (string key in Info.PACKAGE_HOME_LAUNCHER)
                        SceneManager.LoadScene(key, LoadSceneMode.Additive);
                } else {
                    foreach (string key in Info.PACKAGE_HOME)
                        SceneManager.LoadScene(key, LoadSceneMode.Additive);
                }
            }
        }
	}

	protected override void Start()
	{
		base.Start();
	}

    /// <summary>
    /// Switches which cached camera GetUICam returns. With togetherTopSeries, the top bar and the
    /// chat message view fetch their camera again so they follow the switch.
    /// </summary>
    public static void UseExtraUICam(bool use, bool togetherTopSeries = true)
    {
        extraUICam = use;

        if (togetherTopSeries)
        {
            if (TopBar.obj != null)
                TopBar.obj.SetUICam();

            if (ChatSystemMsg.obj != null)
                ChatSystemMsg.obj.SetUICam();
        }
    }

	/// <summary>
	/// Returns the cached camera for the current mode. Otherwise it looks for an object tagged
	/// UICamera, the same lookup in both modes, or builds an orthographic camera on layer 5 that
	/// renders only layer 5 at depth 7 (9 for the extra camera). The result is cached for the
	/// current mode.
	/// </summary>
	public static Camera GetUICam()
	{
        Camera camera = extraUICam ? ui_cameraEx : ui_camera;
		if (camera == null)
		{
			GameObject game_object = GameObject.FindGameObjectWithTag("UICamera");
			if (game_object == null)
			{
                string scene_name = SceneManager.GetActiveScene().name;
                // Battle scenes other than BattleGuildWar get a near plane of 99.9 instead of 0.1,
                // just in front of the 100 plane distance Register treats as the default.
                bool using_depth_write_only = (scene_name.Contains("Battle") && (scene_name != "BattleGuildWar"));

                string camera_name = extraUICam ? "UICameraEx" : "UICamera";
                int camera_depth = extraUICam ? 9 : 7;

				game_object = Any.NewGameObject(camera_name);
				game_object.layer = 5; //UI

                camera = game_object.AddComponent<Camera>();
                camera.cullingMask = 1 << 5;
                // Depth-only clearing draws the UI over whatever lower-depth cameras drew;
                // RefreshClearFlag changes this as pages open and close.
                camera.clearFlags = CameraClearFlags.Depth;
                camera.orthographic = true;
                camera.orthographicSize = 100;
                camera.nearClipPlane = using_depth_write_only ? 99.9f : 0.1f;
                camera.farClipPlane = 1000;
                camera.depth = camera_depth;
			}
			else
				camera = game_object.GetComponent<Camera>();

            if (extraUICam)
                ui_cameraEx = camera;
            else
                ui_camera = camera;
		}
		
		return camera;
	}

	/// <summary>
	/// Builds the effect camera lazily: it renders only layer 14, never clears, and at depth 10
	/// draws after the UI cameras at 7 and 9, since Unity renders cameras in ascending depth.
	/// </summary>
	public static Camera GetUIEffectCam()
	{
		if (ui_eff_camera == null)
		{
			GameObject game_object = Any.NewGameObject("CameraUIEffect");
			game_object.layer = 14; //UIEffect

            ui_eff_camera = game_object.AddComponent<Camera>();
			ui_eff_camera.cullingMask = 1 << 14;
			ui_eff_camera.clearFlags = CameraClearFlags.Nothing;
			ui_eff_camera.orthographic = true;
			ui_eff_camera.orthographicSize = 100;
			ui_eff_camera.nearClipPlane = 0.1f;
			ui_eff_camera.farClipPlane = 1000;
			ui_eff_camera.depth = 10;
		}

		return ui_eff_camera;
	}

	/// <summary>
	/// Drops the UI camera caches so the next GetUICam call looks them up or builds them again in
	/// the next scene.
	/// </summary>
	protected override void OnDestroy()
	{
        ui_camera = null;
        ui_cameraEx = null;
		using_extern_camera = false;

        base.OnDestroy();
	}

	/// <summary>
	/// Makes this instance the root and the focus, marks it registered, re-enables registration and
	/// empties both page lists.
	/// </summary>
	private void _init()
	{
        if (init == true)
            return;

		obj = this;
		focused = this;
		registered = true;
		onlyRootPage = true;
        prohibit_register = false;

		listPage.Clear();
		listTopReserved.Clear();
	}

	public static bool	CheckShowBackButton()
	{
		if (SceneManager.GetActiveScene().name != sceneCantBackFrom) return true;
		return CheckScreenSpacePage();
	}
	/// <summary>
	/// True only when some stacked page has a canvas that is not screen-space overlay and is not
	/// flagged overlay; always false while onlyRootPage is set.
	/// </summary>
	public static bool	CheckScreenSpacePage()
	{
		if (onlyRootPage == false)
		{
			for (int i = 0; i < listPage.Count; i++)
				if (listPage[i].canvas != null && listPage[i].canvas.renderMode != RenderMode.ScreenSpaceOverlay && listPage[i].overlay == false)
					return true;
		}

		return false;
	}

    public static Page Add(string prefab_name)
	{
		return Add(UIContainer.single.Get(prefab_name));
	}
	/// <summary>
	/// Uses an "as" cast, so a page of another type comes back as null.
	/// </summary>
	public static T Add<T>(string prefab_name) where T : Page
	{
		return Add(prefab_name) as T;
	}
	/// <summary>
	/// Opening ChangeScene first removes any loading page. A quick-menu page replaces the last
	/// quick-menu page and all above it: with [A, Q, B, C] and Q from the quick menu, quick_start
	/// is 1 and three RemoveTop calls leave [A]. With no quick-menu page in the list, nothing is
	/// removed.
	/// </summary>
	public static Page Add(GameObject prefab)
	{
		if (prefab.name == "ChangeScene")
		{
			if (PageLoading.obj != null)
				RemoveTop(PageLoading.obj);
		}
		else
		{
			Page new_page = prefab.GetComponent<Page>();
			if (new_page && new_page.from_quickmenu)
			{
				int quick_start = listPage.Count;
				for (int i = listPage.Count - 1; i >= 0; i--)
				{ if (listPage[i].from_quickmenu) { quick_start = i; break; } }
				for (int i = listPage.Count - 1; i >= quick_start; i--) RemoveTop(false);
			}
		}

		GameObject game_object = UnityEngine.Object.Instantiate(prefab) as GameObject;
		game_object.name = prefab.name;
        // The Page component may sit on the prefab root or on a child.
        Page page = game_object.GetComponent<Page>();
		if (page == null)
            page = game_object.GetComponentInChildren<Page>();

		return Register(page);
	}

	/// <summary>
	/// Top pages get 40 and the talk box 39. Any other page goes one above the highest non-Top page
	/// in its own overlay group, with a floor of 1 or 21: overlay pages at 21 and 22 make the next
	/// overlay page 23.
	/// </summary>
	private static int	GetSortingOrder(Page page)
	{
		if (page.layout == Layout.Top) return LAYOUT_TOP_SORTING_ORDER;
		if (page == PageTalkBox.obj) return 39;

		int order = 1 + (page.overlay ? TOP_BAR_SORTING_ORDER : 0);
		for (int i = 0; i < listPage.Count; i++)
		{
			if (listPage[i].layout == Layout.Top) continue;
			if (listPage[i].overlay != page.overlay) continue;
			order = Mathf.Max(order, listPage[i].canvas.sortingOrder + 1);
		}

		return order;
	}

	public static int	GetNumPage()
	{
		return listPage.Count;
	}

	/// <summary>
	/// Registered is called on every page that gets past prohibit_register, before any placement
	/// decision.
	/// </summary>
	public static Page	Register(Page page)
	{
        if (prohibit_register)
            return page;

		page.Registered();

        // focusedCanvas is used only when a Fixed page is merged into the focused page.
        Canvas focusedCanvas = focused.GetComponent<Canvas>();
        Canvas pageCanvas = page.GetComponent<Canvas>();

		pageCanvas.sortingOrder = GetSortingOrder(page);

        // A root plane distance other than 100 is copied onto the new page so both canvases sit at
        // the same depth.
        if (PageMgr.obj.canvas.planeDistance != 100.0f)
            pageCanvas.planeDistance = PageMgr.obj.canvas.planeDistance;

		// The talk box gets a sorting order but stays out of listPage and never takes focus;
		// Update sends Escape to it separately.
		if (PageTalkBox.obj == page) return page;

		bool curr_page_is_dup_layer = (page.layout == Page.Layout.Duplicate);
		// Top pages render as screen-space overlays, and only one can be focused. A second one is
		// hidden and reserved until RemoveTop frees the top slot; otherwise it is handled like a
		// Duplicate page.
		if (page.layout == Layout.Top)
		{
			pageCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
			if (focused.layout == Layout.Top)
			{
				page.gameObject.SetActive(false);
				listTopReserved.Add(page);

                Debug.LogWarning("Can't add top page, so reserved : " + page.name);

				return page;
			}
			else curr_page_is_dup_layer = true;
		}

		if (curr_page_is_dup_layer)
		{
			int pos = -1;
			// Under a focused Top page, the new page goes just beneath it, disabled, because the
			// focused Top page is the last list entry.
			if (focused.layout == Layout.Top)
			{
				Debug.LogWarning("'" + page.name + "' could not make at top");
				page.raycaster.enabled = false;
				page.enabled = false;
				listPage.Insert(listPage.Count - 1, page);

				return page;
			}

			// Walks down from the top to the root (index -1), turning off raycasters and page
			// components until it meets an already disabled page. The root keeps its component
			// enabled. With [A disabled, B enabled], B is disabled and the loop stops at A.
			for (int i = listPage.Count - 1; i >= -1; i--) {
				Page pg = (i < 0) ? obj : listPage[i];
				if (pg.enabled == false) break;

				pg.raycaster.enabled = false;
				if (i > -1) pg.enabled = false;
			}

			// A PageTiny that has not finished hiding is hidden through its own Hide; any other
			// parent is deactivated.
			if (page.hide_parent && listPage.Count > 0)
            {
                if (focused.finish_tiny_hide == false)
                    (focused as PageTiny).Hide(false);
                else
				    focused.gameObject.SetActive(false);
            }

			onlyRootPage = false;

			if (pos != -1)
			{
				page.raycaster.enabled = false;
				page.enabled = false;
				listPage.Insert(pos, page);

				return page;
			}
		}

		// A Fixed page's children move into the focused page's canvas and its own canvas object is
		// destroyed. It is not stacked and focus does not change, so the children go away when
		// that page's object is destroyed.
		if (page.layout == Layout.Fixed)
		{
			Transform new_parent = pageCanvas.transform;
			Transform fixed_parent = focusedCanvas.transform;
			while (new_parent.childCount > 0)
				new_parent.GetChild(0).parent = fixed_parent;
			Destroy(new_parent.gameObject);
		}
		else
		{
			listPage.Add(page);
			focused = page;
		}

		RefreshClearFlag(false);
		return page;
	}

	/// <summary>
	/// With pages open over the root, the UI camera draws over what is already on screen (depth
	/// only). With only the root left and no scene camera under it, it clears the screen itself.
	/// </summary>
	static void	RefreshClearFlag(bool onlyRoot)
	{
		Camera cam = GetUICam();
		if (cam == null)
			return;

		// A main camera that is the UI camera itself does not count as a scene camera, so such a
		// scene gets a solid-color clear once only the root is left.
		bool sceneCam = Camera.main != null && Camera.main != cam;
		cam.clearFlags = (onlyRoot && !sceneCam) ? CameraClearFlags.SolidColor : CameraClearFlags.Depth;
	}

	public static void	RemoveTop()
	{
		RemoveTop(false);
	}
	/// <summary>
	/// With false, removes the topmost non-Top page; with true, removes whatever holds focus.
	/// </summary>
	public static void	RemoveTop(bool incTopLayer)
	{
        Page last = null;
		if (incTopLayer == false)
		{
			for (int i = listPage.Count - 1; i > -1; i--)
			{
				if (listPage[i].layout == Layout.Top) continue;
				last = listPage[i];
				break;
			}
		}
		else last = focused;

		// Nothing happens when the stack holds only Top pages or is empty.
		if (last == null) return;
		RemoveTop(last);
	}
	/// <summary>
	/// Takes the page out of the stack; a PageTiny that has not finished hiding runs Hide(true),
	/// any other page is destroyed. Focus moves to the new last page or to the root, and a parent
	/// hidden by hide_parent is shown again.
	/// </summary>
	public static void	RemoveTop(Page remove)
	{
        if (prohibit_register == true)
            return;

		listPage.Remove(remove);
        if (remove.finish_tiny_hide == false)
            (remove as PageTiny).Hide(true);
        else
        {
		    Destroy(remove.gameObject);
        }

		int pos = listPage.Count;
		if (pos > 0)
		{
			focused = listPage[pos - 1];
			if (remove.hide_parent)
            { focused.gameObject.SetActive(true); if (focused.finish_tiny_hide == false) (focused as PageTiny).Show(); }
		}
		else
			focused = obj;

		// Walks down turning raycasters back on. It stops at the first page still enabled,
		// re-enables a disabled page and keeps going only through Fixed pages. Removing B from [A
		// disabled, B] re-enables A and stops. Reaching index -1 marks onlyRootPage.
		for (int i = listPage.Count - 1; i > -2; i--)
		{
			Page pg = (i < 0) ? obj : listPage[i];
			if (i == -1) onlyRootPage = true;

            pg.raycaster.enabled = true;
            if (pg.enabled == true) break;

			if (i > -1) pg.enabled = true;

            if (pg.layout != Layout.Fixed) break;
		}

		// Once focus is no longer on a Top page, the first reserved page that still exists is
		// registered; destroyed ones are dropped.
		if (focused.layout != Layout.Top && listTopReserved.Count > 0)
		{
			while (listTopReserved.Count > 0)
			{
				Page page = listTopReserved[0];
				listTopReserved.RemoveAt(0);
				
				if (page != null)
				{
					Register(page);
					break;
				}
			}
		}

		// Only an empty stack lets the UI camera clear the screen itself.
		RefreshClearFlag(listPage.Count == 0);
	}

	/// <summary>
	/// Network clients are pumped every frame. The game checks run only after an account UID other
	/// than -1 is known.
	/// </summary>
	virtual protected void Update()
	{
        FenviDex.JNetClient.Obj.Dispatch();
        FenviDex.JP2PClient.Obj.FrameMove();
        FenviDex.JChatClient.Obj.FrameMove();
        FenviDex.JGuildClient.Obj.FrameMove();
        FenviDex.JBossClient.Obj.FrameMove();

        if (Info.jAccountInfo != null && Info.jAccountInfo.m_nAccountUID != -1)
        {
            CheckVersionTime();
            CheckGameInfo();
            FenviDex.JChatClient.Obj.CheckChatConnect();
        }

        focused.UpdateFocus();
		
		// Escape goes to the open talk box, else to the focused page. It is not executed while an
		// evolution effect shows, but the click sound still plays.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
            Page null_focus = focused;
            if (PageTalkBox.obj != null)
                null_focus = PageTalkBox.obj;

			if (null_focus != null)
			{
                if(UnitEvolutionEffect.obj == null)
					null_focus.ExcuteCommand(null_focus.cmdEscape);
				if (ContainerSys.SoundContainer.single)
					ContainerSys.SoundContainer.single.Play("BtnClick", ButtonEffect.sound_volume, true);
			}
		}

        // Queued talk boxes start one per frame after the current one closes. The entry is removed
        // even when StartTalkBox declines a group already seen.
        if (PageTalkBox.obj == null && reservedTalkBox.Count > 0)
        {
            StartTalkBox(reservedTalkBox[0]);
            reservedTalkBox.RemoveAt(0);
        }
	}

	/// <summary>
	/// The target scene rides on PageChangeScene.obj after Add. SelectZone forces the dungeon zone
	/// type.
	/// </summary>
	public static void	LoadScene(string level)
    {
        if ( level == "SelectZone" ) Info.zoneType = Info.EZoneType.eDun;

        Add("ChangeScene");
        PageChangeScene.obj.level = level;
	}
	/// <summary>
	/// With only the root open, or when forced, loads the last listScene entry, or nothing if the
	/// list is empty; otherwise closes the top non-Top page.
	/// </summary>
	public static void	Back(bool forceBackScene = false)
	{
		if (onlyRootPage || forceBackScene)
		{
			if (listScene.Count > 0)
                LoadScene(listScene[listScene.Count - 1]);
		}
		else RemoveTop();
	}

	public static PageMsgBox	AddMsgBox()
	{
        return (PageMsgBox)Add("MsgBox");
	}

	/// <summary>
	/// The message lasts 0.04 s per character, never less than the prefab's showTime. A
	/// 100-character text with a color tag counts as 76, giving 3.04 s. One tag pair (24
	/// characters) is subtracted however many there are.
	/// </summary>
	public static GameObject	AddSystemMessage(string stringID, string strParam1 = "", string strParam2 = "", string strParam3 = "")
	{
		GameObject game_object = UnityEngine.Object.Instantiate(UIContainer.single.Get("SystemMessage")) as GameObject;
        game_object.name = game_object.name.Replace("(Clone)", string.Empty);
        Text text = game_object.GetComponentInChildren<Text>();
		if (text) text.text = STR.Get(stringID, strParam1, strParam2, strParam3);

		int length = text.text.Length;
		if (text.text.ToLower().Contains("<color=#")) length -= 8 * 3; // "<color=" , "</color>"

		FlyToTheSky script = game_object.GetComponent<FlyToTheSky>();
		script.SetShowTime(Mathf.Max(script.showTime, length * 0.04f));

        // In Home the message becomes an overlay at order 41, above Top pages at 40, and scales by
        // width.
        if (SceneManager.GetActiveScene().name == "Home")
        {
            Canvas canvas_ = game_object.GetComponent<Canvas>();
            CanvasScaler canvasScaler_ = game_object.GetComponent<CanvasScaler>();

            canvas_.renderMode = RenderMode.ScreenSpaceOverlay;
			canvas_.sortingOrder = 41;

            canvasScaler_.matchWidthOrHeight = 0.0f;
        }

		return game_object;
	}

    /// <summary>
    /// Each talk entry must pass the level limit, be unseen and have its prerequisite group seen.
    /// It is then started, or with remove, taken off the queue. Later matches go to reservedTalkBox
    /// whenever PageTalkBox.obj is already set.
    /// </summary>
    public static void CheckAutoStartTalkBox(JDict.EAutoStartType checkType, string checkParam, bool remove = false)
    {
        List<JDict.JTalkInfo> autoInfoDataList = Info.TalkBox.GetTalkList(checkType, checkParam, Info.curSelectedDunID.ToString(), Info.bShowDailyQuest.ToString());
        if (autoInfoDataList == null || autoInfoDataList.Count <= 0)
            return;

        foreach(JDict.JTalkInfo autoInfoData in autoInfoDataList)
        {
            // 계정 레벨 체크
            if(autoInfoData.m_byLimitLv != 0 && Info.accountLv < autoInfoData.m_byLimitLv)
                continue;

            // 봤던 대화인지 확인
            if(Info.storyHistory.AlreadyDone(autoInfoData.m_sGroupID))
                continue;

            // 이전 대화 봤는지 체크
            if (autoInfoData.m_sPrevGroupID > 0 && !Info.storyHistory.AlreadyDone(autoInfoData.m_sPrevGroupID))
                continue;

            if(remove == false)
                StartTalkBox(autoInfoData.m_sGroupID);
            else
            {
                if(reservedTalkBox.Contains(autoInfoData.m_sGroupID))
                    reservedTalkBox.Remove(autoInfoData.m_sGroupID);
            }
        }
    }

    /// <summary>
    /// Returns null without opening anything when the group was seen (unless replaying) or when a
    /// talk box is open; in the latter case the group is queued.
    /// </summary>
    public static PageTalkBox StartTalkBox(short groupID, bool isReplay = false, string progress = "")
	{
        if(isReplay == false && Info.storyHistory.AlreadyDone(groupID))
            return null;

        if (PageTalkBox.obj != null)
        {
            reservedTalkBox.Add(groupID);
            return null;
        }

        GameObject game_object = GameObject.Instantiate(UIContainer.single.Get("PopupTalkBox")) as GameObject;
        game_object.name = game_object.name.Replace("(Clone)", string.Empty);

        PageTalkBox pageTalkBox = game_object.GetComponent<PageTalkBox>();
        pageTalkBox.StartTalkBox(groupID, isReplay, progress);

        return pageTalkBox;
	}

    public static void AddHelp(JDict.EHelpType eType)
    {
        Info.byHelpContent = (byte)eType;
        Page page = Add("PopupHelp");
    }

	/// <summary>
	/// "+PopupShop,Type:8" plays the window sound, opens PopupShop and passes "Type:8" to
	/// InterpretOption. "&gt;Guild" loads Guild; a "&gt;" command uses the whole rest of the
	/// string, commas included. Other commands match on the text before the first comma.
	/// </summary>
	public override void ExcuteCommand(string cmd)
	{
        string[] arg = cmd.Split(',');

		if (cmd.IndexOf("+") == 0)
		{
			if (ContainerSys.SoundContainer.single)
				ContainerSys.SoundContainer.single.Play("window", 1.6f, false);
			Page page = Add(arg[0].Substring(1));
			if (page != null) for (int i = 1; i < arg.Length; i++) page.InterpretOption(arg[i]);
		}
		else if (cmd.IndexOf(">") == 0) LoadScene(cmd.Substring(1));
		else switch (arg[0])
		{
			case "back": Back(false); break;
			// Arena, MineRob, Skirmish, WorldRaid and GuildRaid worlds send their request and
			// return here. The tower types, LenusAI and LettiArena go on to the shared exit below.
			case "back_scene":
				if (World.single)
				{
					World.single.ZeroTimer("back_scene");
					switch (World.single.m_eWorldType)
					{
						case World.Type.Arena:
							if (PageBattleTitle.obj == null)
								FenviDex.JNetClient.Obj.ArenaFinish_REQ(Info.jArenaEnemyInfo.m_nAccountUID, false, new List<byte>(), new List<byte>(), new List<byte>());
							FenviDex.JNetClient.Obj.ArenaList_REQ();
							return;
						case World.Type.MineRob:
							FenviDex.JNetClient.Obj.MineGatherStateGet_REQ();
							return;
						case World.Type.TWR_Battle:
						case World.Type.TWR_Abyss:
						case World.Type.TWR_MineRob:
						case World.Type.TWR_Arena:
                            PageTower.InitForEnter();
                            PageTower.ReserveFloor(PageTower.curFloor);
                            break;

						case World.Type.Skirmish:
                            // sendSkirmishList blocks a second request. The waiting popup falls
                            // back to ">Guild" on timeout.
                            if (Info.GuildWarManager.enemy_guild != null)
                            {
                                if (Info.sendSkirmishList)
                                    return;

                                PageWaiting wating_page = (PageWaiting)Add("PopupWaiting");
                                wating_page.timeout_cmd = ">Guild";

								Info.sendSkirmishList = true;
                                short server = Info.GuildWarManager.enemy_guild.server;
                                int guildUID = Info.jSkirmishEnemyInfo.m_nGuildUID;

                                FenviDex.JGuildClient.Obj.GWarSkirmishEnemyList_REQ(server, guildUID);
                            }
                            else
                                LoadScene("Guild");
                            return;

						case World.Type.LenusAI:
                            Info.EnterContentScene(JClass.EContentType.eLenus);
							break;

						case World.Type.LettiArena:
							// In auto battle a left arena run counts with zero reward and zero
							// score.
							if (Info.autoBattleInfo.m_bAuto)
							{
								Info.autoBattleInfo.SetReward(JClass.EMoneyType.eLettiMoney, 0);
								Info.autoBattleInfo.SetScore(EScoreType.eLettiScore, 0);
								++Info.autoBattleInfo.m_nCurCount;
							}
							break;
							
						case World.Type.WorldRaid:
							FenviDex.JNetClient.Obj.BossList_REQ();
							return;
							
						case World.Type.GuildRaid:
							FenviDex.JNetClient.Obj.GuildRaidList_REQ();
							return;
					}

                    if (World.single.isHeltantDef == true)
                    {
                        FenviDex.JNetClient.Obj.HeltantDefList_REQ();
                        return;
                    }
				}

                // A guild raid with a started dungeon asks for the raid list and resets the index.
                // Otherwise the previous scene loads and the zone type follows the party type.
                if (World.partyType == PartyType.GuildRaid
				    && Info.startGuildRaidDunIdx != -1)
				{
					FenviDex.JNetClient.Obj.GuildRaidList_REQ();
					Info.startGuildRaidDunIdx = -1;
				}
                else
                {
				    Back(true);

				    switch (World.partyType)
				    {
				    case PartyType.Abyss:
				    case PartyType.AbyssExplorer:
					    Info.zoneType = Info.EZoneType.eAbyss;
					    break;
				    case PartyType.GuildRaid:
					    Info.zoneType = Info.EZoneType.eRaid;
					    break;
				    }
                }

				break;
			case "close_page": RemoveTop(); break;
			case "close_page_true": RemoveTop(true); break;
            case "close_talkbox":
                            if (PageTalkBox.obj != null)
                                RemoveTop(PageTalkBox.obj);
                            break;
            // Both quit commands end the application the same way.
            case "quit_app": Application.Quit(); break;
			case "forced_quit_app":
				Application.Quit();
				break;
            case "working":
                PageMsgBox msg_box = AddMsgBox();
                msg_box.SetConfirm("UI0060");
                break;
		}
    }

    /// <summary>
    /// A vipLevel of -1 means the next level: at the maximum a system message shows instead;
    /// otherwise the step plus one, capped at the maximum, goes into the yes command, e.g. step 3
    /// gives "open_vip_benefit,4".
    /// </summary>
    public static void AddRoadToVIP(string text = "UI1093", int vipLevel = -1)
    {
        if(vipLevel == -1)
        {
            // 최고 VIP
            byte maxVIPLevel = Info.VIP.GetMaxVIPLevel();
            if(Info.jAccountInfo.m_byVIPStep >= maxVIPLevel)
            {
                AddSystemMessage("UI1115");
                return;
            }

            vipLevel = Mathf.Min(Info.jAccountInfo.m_byVIPStep + 1, maxVIPLevel);
        }

        PageMsgBox msg_box = PageMgr.AddMsgBox();
        msg_box.SetTitle("UI0000");
        msg_box.SetText(text);
        msg_box.SetBtnYes("UI1094", "open_vip_benefit," + vipLevel);
        msg_box.SetBtnNo("UI1074");
    }

	public static void AddNotEnoughCubic()
	{
		PageMsgBox msg_box = PageMgr.AddMsgBox();
		msg_box.SetTitle("UI0000");
        msg_box.SetText("UI1107");
		msg_box.SetBtnYes("UI0928", "open_charge");
		msg_box.SetBtnNo("UI1074");
	}

    /// <summary>
    /// Offers only a yes button, which runs forced_quit_app.
    /// </summary>
    public static void AddDoubleConnecMsgBox()
    {
        PageMsgBox msg_box = PageMgr.AddMsgBox();
        msg_box.SetTitle("UI0000");
        msg_box.SetText(STR.Get("eFRET_WRONG_AUTH_CODE"));
        msg_box.SetBtnYes("UI0003", "forced_quit_app"); // 게임 종료
    }

	/// <summary>
	/// Opens the item purchase popup for consume item 1.
	/// </summary>
	public static void	AddBuySweep()
	{
		AddBuyConsumeItem(1);
	}
	public static void	AddBuyConsumeItem(short consumeItemID)
	{
		PageItemBuy itemBuyPage = (PageItemBuy)Add("PopupItemBuy");
		itemBuyPage.SetBuyConsumeItemID(5, consumeItemID);
	}
}
