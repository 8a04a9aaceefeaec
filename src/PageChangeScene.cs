/*
 * Four UI pages live here: a carnival-event reward popup, a chat-channel picker, a language picker
 * and a full-screen scene-transition page. Each page stores itself in its static obj when enabled
 * and clears it on destroy only if obj still points to it, so a newer instance is never wiped by
 * an older one. The carnival page fills its labels and gauge in SetInfo, runs a countdown
 * coroutine, and allows a claim only after that countdown ends. The transition page fades to black
 * in UpdateFocus while WaitBehavior trims the scene history and waits for that fade before
 * switching scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using JClass;
using UtilSys;
using UnityEngine.SceneManagement;

public class PageCarnivalReward : PageTiny
{
	public static PageCarnivalReward obj;
	private Text textCurVal;
	private Text textNextVal;
	private Text textGaugeVal;
	private Text textRemainTime;
	private Text textBtnReward;
	private Image imgBtnReward;
	private Button btnReward;
	private ButtonEffect btnEffReward;
	private RectTransform rtGauge;
	private DynamicSlot slotReward;
	/// <summary>
	/// Set only when the remain-time countdown reaches zero; GetReward refuses claims until then.
	/// </summary>
	private bool bGetReward;
	private short sGroupID = -1;
	private byte byStep;
	private byte byEventType;
	private List<JDict.JDictEventInfo> listFinishInfo = new List<JDict.JDictEventInfo>();
	private int cur_idx;
	private int cur_reward_val;

	void OnEnable()
	{
		obj = this;
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
		{
			obj = null;
		}
	}
	protected override void Awake()
	{
		base.Awake();

		Smart.BeginSearch(this);
		Smart.IN("Board");
		{
			Smart.IN("Info");
			{
				textCurVal = Smart.CHILD<Text>("CurVal/Value");
				textNextVal = Smart.CHILD<Text>("NextVal/Value");

				textGaugeVal = Smart.CHILD<Text>("FrameGauge/Val");

				textRemainTime = Smart.CHILD<Text>("RemainTime");

				rtGauge = (RectTransform)Smart.CHILD("FrameGauge/Gauge");

				slotReward = Smart.CHILD<DynamicSlot>("Reward");
				slotReward.SetBtnEnable(false);
			}
			Smart.OUT();

			textBtnReward = Smart.CHILD<Text>("BtnReward/Text");
			imgBtnReward = Smart.CHILD<Image>("BtnReward");
			btnReward = Smart.CHILD<Button>("BtnReward");
			btnEffReward = Smart.CHILD<ButtonEffect>("BtnReward");
		}
		Smart.OUT();
	}

	public void SetInfo(int curVal, short sID, int remain, JEventCarnivalInfo jEventCarnival)
	{
		sGroupID = sID;

		// If any type-18 entry is already marked rewarded, the claim button is disabled up front.
		if (jEventCarnival != null)
		{
			bool finish = false;
			for (int idx = 0; idx < jEventCarnival.m_listEventInfo.Count; ++idx)
			{
				if (jEventCarnival.m_listEventInfo[idx].m_byEventType != 18)
					continue;

				if (jEventCarnival.m_listEventInfo[idx].m_bReward == true)
					finish = true;

			}

			if (finish)
				RefreshBtnReward();
		}

		List<JDict.JDictEventInfo> list = Info.Reward.GetEventList(sID);

		int maxVal = 0;
		// Non-18 events are counted to form the gauge maximum, and type-18 events are the reward
		// tiers collected in list order. The tier whose goal is exactly 100 is the one shown in
		// the reward slot.
		for (int x = 0; x < list.Count; ++x)
		{
			if (list[x].m_byEventType != 18)
			{
				maxVal++;
				continue;
			}

			listFinishInfo.Add(list[x] );
			
			if (list[x].m_nGoalValue2 == 100)
			  slotReward.SetRewardInfo(list[x].m_listItem[0], true, true );
		}

		cur_reward_val = 0;
		// The loop below assumes tiers are sorted by ascending goal. With goals 30, 60 and 100 and
		// curPer 45, tier 0 becomes current and 60 becomes next. The comparison is strict, so at
		// exactly 30% no tier is current and cur_reward_val stays 0.
		int curPer = (int)((float)curVal / (float)maxVal * 100.0f );
		int nextVal = 0, nextPer = 0;
		for (int x = 0; x < listFinishInfo.Count; ++x)
		{
			if (listFinishInfo[x].m_nGoalValue2 < curPer )
			{
				cur_idx = x;
				// Each tier's first item must exist, because m_listItem[0] is read without a
				// check.
				cur_reward_val =  listFinishInfo[x].m_listItem [0].m_nRewardValue;
				byStep = listFinishInfo[x].m_byStep;
				byEventType = listFinishInfo[x].m_byEventType;
			}
			else
			{
				nextVal = listFinishInfo[x].m_listItem [0].m_nRewardValue;
				nextPer = listFinishInfo[x].m_nGoalValue2;
				break;
			}
		}

		textCurVal.text = cur_reward_val.ToString() + " <color=#ff6600>(" + curPer.ToString() + "%)</color>";

		textNextVal.text = nextVal.ToString() + " <color=#00bbff>(" + nextPer.ToString() + "%)</color>";

		textGaugeVal.text = curVal.ToString() + " / " + maxVal.ToString();

		// The fill width is the curVal/maxVal share of the frame minus the left inset on both
		// sides. With a frame of 400, inset 5 and 50%, it is 195.
		float gapWidth = (float)curVal / (float)maxVal * (((RectTransform)rtGauge.parent).rect.width - rtGauge.anchoredPosition.x * 2);
		rtGauge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, gapWidth);

		StartCoroutine(_check_remain_time());
	}

	IEnumerator _check_remain_time()
	{
		// Polls every frame and rewrites the label only when the formatted text changes. For
		// example, 90061 seconds remaining gives 1 day, 1 hour and 1 minute.
		while (true)
		{
			int remain = RemainTime.Get(RemainTime.EType.eCarnivalEventReward);
			if (remain <= 0)
				break;

			int time = (int)Mathf.CeilToInt(Mathf.Max(0, remain));
			int day = time / 86400;
			time %= 86400;
			int hour = time / 3600;
			time %= 3600;
			int min = time / 60;
			// Minutes are shown as at least 1, so the final seconds display as one minute instead
			// of zero.
			if (min == 0)
				min = 1;

			string param = "";
			if(day > 0)
			 	param +=  day.ToString() +STR.Get("UI0170") + " ";
			if(hour > 0)
			 	param +=  hour.ToString() +STR.Get("UI0171") + " ";
			param += min.ToString() + STR.Get("UI0173");

			string text = STR.Get("UI0966", param, STR.Get("UI0965") );
			if (textRemainTime.text != text)
				textRemainTime.text = text;

			yield return null;
		}

		textRemainTime.text = STR.Get("UI0961") + " " + STR.Get("UI0965");

		bGetReward = true;
	}
	/// <summary>
	/// Checks run in a fixed order: the countdown must have ended, a tier must have been reached,
	/// and a true result from CheckMoneyMaxAmount stops the claim. Only then does a confirm box
	/// open.
	/// </summary>
	public void GetReward()
	{
		if (bGetReward == false)
		{
			PageMgr.AddSystemMessage("UI0967");
			return;
		}

		if (cur_reward_val == 0)
		{
			PageMgr.AddSystemMessage("UI1022");
			return;
		}

		if (Info.CheckMoneyMaxAmount(listFinishInfo[cur_idx].m_listItem, true) == true)
			return;


		PageMsgBox msgBox = PageMgr.AddMsgBox();
		msgBox.SetTitle("UI0116");
		msgBox.SetText("UI1117");
		msgBox.SetWidth(750.0f );
		// The Yes button carries a comma-separated command holding the group ID, event type and
		// step of the current tier chosen in SetInfo.
		string send = "recipt_carnival_evt_reward," + sGroupID.ToString() + "," + byEventType.ToString() + ","+ byStep.ToString();
		msgBox.SetBtnYes("UI0004", send);
		
		msgBox.SetBtnNo("UI0005", null);
	}

	/// <summary>
	/// Closes any open message box and disables the button image, click handling and effect,
	/// leaving only the relabelled text to show the reward state.
	/// </summary>
	public void RefreshBtnReward()
	{
		if (PageMsgBox.obj)
			PageMgr.RemoveTop(PageMsgBox.obj);

		imgBtnReward.enabled = false;
		btnReward.enabled = false;
		btnEffReward.enabled = false;

		textBtnReward.text = STR.Get("UI0968");
	}
}
public class PageChangeChannel : PageTiny
{
	public static PageChangeChannel obj;
	private Text textDesc;
	private InputField inputField;
	private short sChannel = -1;
	
	void OnEnable()
	{
		obj = this;
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
		{
			obj = null;
		}
	}
	protected override void Awake()
	{
		base.Awake();
		
		Smart.BeginSearch(this);

		inputField = Smart.CHILD<InputField>("Board/Input");
		// Every finished edit is validated immediately, so sChannel always holds either the
		// current channel or a clamped valid value.
		inputField.onEndEdit.AddListener((string Text) => { InputChannel(Text); } );

		textDesc = Smart.CHILD<Text>("Board/Desc");
		textDesc.text = STR.Get("UI0555", Info.sMaxChatChannel.ToString());

		sChannel = Info.sCurChatChannel;
		inputField.text = sChannel.ToString();
	}
	public void InputChannel(string text)
	{
		short parsed;
		// Empty text, newlines, a leading space or anything that is not a short reverts to the
		// current channel.
		if (text.Length == 0 || text.Contains("\n") || text.IndexOf(" ") == 0 || !short.TryParse(text, out parsed))
		{
			sChannel = Info.sCurChatChannel;
			inputField.text = sChannel.ToString();
			return;
		}

		// Out-of-range numbers are clamped rather than rejected. For example, "0" becomes 1 and
		// "999" becomes the maximum channel count.
		sChannel = (short)Mathf.Clamp(parsed, 1, Info.sMaxChatChannel);
		inputField.text = sChannel.ToString();
	}
	public void ChangeChannel()
	{
		// The range check is repeated here as a guard. The waiting popup is added before the
		// request goes to the chat client.
		if (Info.sCurChatChannel == sChannel)
		{
			PageMgr.AddSystemMessage("UI0721");
			return;
		}
		if (sChannel < 1 || sChannel > Info.sMaxChatChannel)
		{
			PageMgr.AddSystemMessage("eFRET_CHAT_CHANNEL_NOT_EXIST");
			return;
		}
		PageMgr.Add("PopupWaiting");

		FenviDex.JChatClient.Obj.ChatChannelChange_REQ(sChannel);
	}
}

public class PageChangeLanguage : PageTiny
{
    public static PageChangeLanguage obj;
    public GameObject objBtn;
    public RectTransform rtBoard;
    public RectTransform rtInner;


    void OnEnable()
    {
        obj = this;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == this)
        {
            obj = null;
        }
    }
    protected override void Awake()
    {
        base.Awake();
        _init();
    }

    void _init()
    {
        int limit_count = 2;
        List<int> list = STR.ListLanguage();
        int count = list.Count;

        // With fewer than two languages the page removes itself, but the button loop below still
        // runs.
        if (count < 2)
            PageMgr.RemoveTop(this);

        for (int i = 0; i < list.Count; ++i)
        {
            GameObject obj = GameObject.Instantiate<GameObject>(objBtn);
            obj.name = "Btn" + i.ToString();
            RectTransform rt = (RectTransform)obj.transform;
            rt.SetParent(rtInner);
            JUtil.InitTransform(rt);

            // Buttons form two columns at x ±155, and each row drops 100 below y -125. For
            // example, button 3 lands at x 155, y -225.
            float width_posx = ((i % limit_count) == 0) ? -155.0f : 155.0f;
            float height_posy = -125.0f;
            height_posy -= (i > (limit_count - 1)) ? (i / limit_count) * 100.0f : 0.0f;

            rt.anchoredPosition = new Vector2(width_posx, height_posy);

            Button btn = rt.GetComponent<Button>();
            int hash_code = list[i];
            btn.onClick.RemoveAllListeners();
            // hash_code is a fresh local on each pass, so each button's listener keeps its own
            // language value.
            btn.onClick.AddListener(() => { _select(hash_code); });

            Text text = rt.FindChild("Text").GetComponent<Text>();
            text.text = PageSystemOption.LanguageText((SystemLanguage)list[i]);
        }

        // The template button is destroyed only after every clone has been made from it.
        Destroy(objBtn);

        // The board grows by 100 for each extra row. Five languages give (5-1)/2 = 2 extra rows,
        // for 200 added height, while two languages add nothing.
        float width = ((count > limit_count) ? ((count - 1) / limit_count) : 0) * 100.0f;
        rtBoard.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rtBoard.rect.height + width);
    }

    void _select(int hash_code)
    {
        // The chosen language is compared with the one stored in PlayerPrefs, and picking the same
        // language only shows a notice.
        if (hash_code == PlayerPrefs.GetInt(STR.PlayerPrefsLanguage))
        {
            PageMgr.AddSystemMessage("UI2212");
            return;
        }

        string full_text = STR.Get("UI2211", PageSystemOption.LanguageText((SystemLanguage)hash_code));

        PageMsgBox box = PageMgr.AddMsgBox();
        box.SetTitle("UI2209");
        box.SetText(full_text);
        // Confirming sends a command that carries the language value and restarts the app.
        box.SetBtnYes("UI0004", "change_language_app_restart," + hash_code);
        box.SetBtnNo("UI0005", null);        
    }
}
public class PageChangeScene : Page
{
	public static PageChangeScene obj;

	private Blur blur;
	private Image imgBlack;
	private AsyncOperation asyncLoad;
	private float duration = 0.65f;
	private float curDuration;

	public string level;
	[HideInInspector]
	public bool fade_music = true;

	void OnEnable()
	{
		obj = this;
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
		{
			obj = null;
		}
	}

	protected override void Awake()
	{
		// Fade length depends on the scene being left. ContentsGate, Battle and Home keep 0.65 s,
		// SelectZone uses 0.3 s unless the target is Battle, and every other scene uses 0.3 s.
		// level is read as it stands when Awake runs.
		switch(SceneManager.GetActiveScene().name)
		{
			case "ContentsGate":
			case "Battle":
				break;
			case "Home":
				if(Info.isNote4Device)
				{
					Screen.autorotateToLandscapeLeft = false;
					Screen.autorotateToLandscapeRight = false;
				}
				break;
			case "SelectZone":
				if(level != "Battle")
					duration = 0.3f;
				break;
			default:
				duration = 0.3f;
				break;
		}
		// curDuration counts down to zero in UpdateFocus, and WaitBehavior's waits end only when
		// it does.
		curDuration = duration;

		base.Awake();
		// Blur is turned on only when a main camera exists and shadow quality is above zero;
		// otherwise blur stays null and UpdateFocus skips it.
		if (Camera.main && Info.quality_shadow > 0)
		{
			blur = Camera.main.GetComponent<Blur>();
			if (blur)
			{
				blur.enabled = true;
			}
		}

		Smart.BeginSearch(this);
		imgBlack = Smart.CHILD<Image>("Black");
	}
	protected override void Start()
	{
		base.Start();

		// 전환 중에 메시지박스 등의 회피 팝업이 생기지 않도록 방지
		PageMgr.prohibit_register = true;

		StartCoroutine(WaitBehavior());

		VBPlugin.Obj.GoogleAnalyticsSendView(level);

		_set_cur_ad_content_type();
	}
	void _set_cur_ad_content_type()
    {
		// Targets not matched below, and SelectZone with any zone type other than the three
		// listed, leave the type as eMax.
		JClass.EAdContentType content = JClass.EAdContentType.eMax;
        switch (level)
		{
			case "ContentsGate":
			{
				content = JClass.EAdContentType.eContentsGate;
			}
			break;
			case "SelectZone":
			{
				switch(Info.zoneType)
				{
					case Info.EZoneType.eDun:
						content = JClass.EAdContentType.eAdventure;
						break;
					case Info.EZoneType.eAbyss:
						content = JClass.EAdContentType.eAbyss;
						break;
					case Info.EZoneType.eRaid:
						content = JClass.EAdContentType.eGuildRaid;
						break;
				}
			}
			break;
			case "Lenus":
			{
				content = JClass.EAdContentType.eLenus;
			}
			break;
			case "GreatMaze":
			{
				content = JClass.EAdContentType.eGreatMaze;
			}
			break;
			case "Guild":
			case "GuildWar":
			{
				content = JClass.EAdContentType.eGuild;
			}
			break;
			case "Arena":
			{
				content = JClass.EAdContentType.eArena;
			}
			break;
			case "Dimension":
			{
				content = JClass.EAdContentType.eRandomBox;
			}
			break;
			case "DwarvenMine":
			{
				content = JClass.EAdContentType.eMine;
			}
			break;
			case "Raid":
			{
				content = JClass.EAdContentType.eRaid;
			}
			break;
			case "Tower":
			{
				content = JClass.EAdContentType.eTower;
			}
			break;
		}

		Info.curAdContentType = content;
	}

	/// <summary>
	/// SelectZone counts as a top-level scene except when the zone type is raid.
	/// </summary>
	bool CheckFirstDepthScene(string sceneName)
	{
		switch (sceneName)
		{
			case "SelectZone":	return Info.zoneType != Info.EZoneType.eRaid;

			case "Lenus":
			case "GreatMaze":
			case "Guild":
			case "Arena":
			case "Dimension":
			case "DwarvenMine":
			case "Raid":
			case "Tower":
			case "LettiArena":
			case "HeltantDefence":
				return true;
		}
		return false;
	}
	/// <summary>
	/// These scenes are loaded synchronously through BridgeScene instead of the async path.
	/// </summary>
	static bool CheckHugeScene(string sceneName)
	{
		switch (sceneName)
		{
			case "ContentsGate":
			case "SelectZone":
			case "Battle":
			case "BattleTeam":
			case "BattleGuildWar":
				return true;
		}
		return false;
	}

	IEnumerator WaitBehavior()
	{
		if (string.IsNullOrEmpty(this.level))
			yield break;

		// listScene is the back-history. The scene being left is pushed unless it is
		// sceneCantBackTo. Entering GuildWar from anywhere but Guild also inserts Guild, so going
		// back from GuildWar leads to Guild.
		string prev = SceneManager.GetActiveScene().name;
		if (prev != PageMgr.sceneCantBackTo)
		{
			PageMgr.listScene.Add(prev);
		}
		if (this.level == "GuildWar" && prev != "Guild")
			PageMgr.listScene.Add("Guild");

		int idx = PageMgr.listScene.IndexOf(this.level);
		// For a top-level target, idx moves to the earliest top-level entry, because the loop runs
		// downward and keeps the last match. For example, [Home, Lenus, Guild] with target Arena
		// trims to [Home].
		if (CheckFirstDepthScene(this.level))
		{
			for (int i = PageMgr.listScene.Count - 1; i >= 0; i--)
			{
				if (CheckFirstDepthScene(PageMgr.listScene[i]))
					idx = i;
			}
		}

		if (World.single)
			Watcher.activated = false;

		// If the target is absent and not top-level, idx is -1 and the history is left untouched.
		if (idx >= 0 && idx < PageMgr.listScene.Count)
		{
			PageMgr.listScene.RemoveRange(idx, PageMgr.listScene.Count - idx);
		}
		// 반드시 초기화 시켜야 함.
		if (PageMgr.sceneCantBackFrom == this.level)
		{
			PageMgr.listScene.Clear();
		}

		Pool.ClearScene();
		PartyPool.ClearScene();

		if (CheckHugeScene(this.level))
		{
			// 어느정도 블랙아웃 진행될 때까지 대기
			while (curDuration > 0)
			{
				yield return null;
			}

			if (fade_music)
			{
				if (ContainerSys.MusicContainer.single)
					ContainerSys.MusicContainer.single.Stop();
			}

			Bridge.scene = this.level;
			SceneManager.LoadScene("BridgeScene");
		}
		else
		{
			asyncLoad = SceneManager.LoadSceneAsync(this.level);
			// With activation held off, Unity stops progress at 0.9, so the wait below ends once
			// loading is done and the fade has finished.
			asyncLoad.allowSceneActivation = false;

			// 어느정도 블랙아웃 진행될 때까지 대기
			while (curDuration > 0 || asyncLoad.progress < 0.9f)
			{
				yield return null;
			}

			if (fade_music)
			{
				if (ContainerSys.MusicContainer.single)
					ContainerSys.MusicContainer.single.Stop();
			}

			// 불러온 씬 심리스 전환
			asyncLoad.allowSceneActivation = true;
		}
	}
	public override void UpdateFocus()
	{
		// Unscaled time keeps the fade running when the time scale is 0, and the 0.033 cap stops
		// one long frame from skipping most of the fade.
		float dt = Mathf.Min(0.033f, Time.unscaledDeltaTime);
		curDuration = Mathf.Max(0.0f, curDuration - dt);

		// ratio rises from 0 to 1. With duration 0.3 and curDuration 0.15, the black alpha is 0.5,
		// blur size is 2.5 and music volume is 0.5.
		float ratio = (duration - curDuration) / duration;
		imgBlack.color = new Color(0, 0, 0, ratio );

		if (blur)
		{
			blur.blurSize = ratio * 5f;
		}

		if (fade_music)
		{
			if (ContainerSys.MusicContainer.single)
			{
				ContainerSys.MusicContainer.single.GetComponent<AudioSource>().volume = 1.0f - ratio;
			}
		}
	}
}
