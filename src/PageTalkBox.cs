/*
 * Runs one scripted dialogue or tutorial sequence as a UI page, with character portraits, typed
 * speech lines, screen effects and "curtain" steps that spotlight a tagged UI element until the
 * player interacts with it. StartTalkBox records the talk group and its achievement context, and
 * the first Update then starts ProcessTalkBox, which reads one action row at a time from
 * Info.TalkBox by curIndex and dispatches it. curIndex is shared state: CheckCutInShowUIAction,
 * EnterUnit, ExitUnit and ShowCurtain look ahead and consume following rows themselves. Before a
 * curtain wait, SetButtonEnable saves and disables other input, and RollBackButtonEnable restores
 * it, including on destroy. Waits use unscaled time, so they keep advancing while Time.timeScale
 * is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class PageTalkBox : PageTiny
{
    /// <summary>
    /// Horizontal anchored offset where portraits start and end off screen; it is negated for the
    /// left side, so a left entry starts at (-1200, 0) and a right one at (1200, 0).
    /// </summary>
    private const float SLIDE_LENGTH = 1200f;
    /// <summary>
    /// Duration in seconds of every portrait slide; ShakeUnit also waits this long after starting
    /// its tweens.
    /// </summary>
    private const float SLIDE_TIME = 0.7f;

    /// <summary>
    /// Latest enabled instance, set in OnEnable; OnDestroy clears it only while it still points at
    /// this instance.
    /// </summary>
    public static PageTalkBox obj;

    private Button box;
    private GameObject leftSampleObj;
    private GameObject rightSampleObj;
    private RectTransform leftRoot;
    private RectTransform rightRoot;

    private Text title;
    private Text contents;

    private Button skipButton;
    private Image next;

    private Curtain curtain;
    private Image backgroundR;
    private Image background;

	private TextFit txtBtnSkip;

    /// <summary>
    /// Each ChangeColor call fades its graphic to a target color over the given seconds; a duration
    /// of 0 sets the color at once.
    /// </summary>
    private UIColorAnim boxColorAnim;
    private UIColorAnim shadowColorAnim;
    private UIColorAnim frontCoverColorAnim;
    private UIColorAnim skipButtonColorAnim;
    private UIColorAnim backgroundRAnim;
    private UIColorAnim backgroundAnim;

    /// <summary>
    /// curIndex is the 1-based row position inside talkGroupID. The main loop advances it, and
    /// several helpers advance it too when they consume the rows that follow.
    /// </summary>
    private short talkGroupID;
    private short curIndex;
    /// <summary>
    /// ProcessTalkBox waits after each action until this is true; Talk sets it false and GoNextPage
    /// sets it back to true.
    /// </summary>
    private bool nextPage = true;
    /// <summary>
    /// Lets Update start ProcessTalkBox exactly once.
    /// </summary>
    private bool first = true;

    /// <summary>
    /// isTalking is true while Talk is typing a line; fastRead asks Talk to show the rest of the
    /// line at once.
    /// </summary>
    private bool isTalking = false;
    private bool fastRead = false;

    /// <summary>
    /// Becomes true when an eStartTalkBox row runs. It decides whether the skip button comes back
    /// after a curtain or black fade, and whether skipping asks for confirmation.
    /// </summary>
    private bool enableSkip = false;
    /// <summary>
    /// When true, portrait, speech, wait, shake, flash and background rows are skipped, while logic
    /// rows such as battle control, UI tags and curtains still run.
    /// </summary>
    private bool fastTutorial = false;

    /// <summary>
    /// In replay mode the end of the sequence and the skip button hand control to PageTalkPlayer,
    /// and eCurtainClick rows are skipped.
    /// </summary>
    private bool m_isReplay;
    private bool m_isTutorial;

    public bool say_ready_to_replay = false;

    // 업적용
    private short m_sChapter;
    /// <summary>
    /// Chapter and group IDs taken from the player group whose talk list contains this talk group;
    /// they are used only for achievement bookkeeping.
    /// </summary>
    private short m_sGroupID;
    private JDict.JDictTalkPlayerGroup talkPlayerGroup;

    /// <summary>
    /// Confirmation box opened by skip_or_quit; while it is set, a second skip_or_quit removes it
    /// instead of opening another.
    /// </summary>
    private PageMsgBox msgFromTalkBox;
    private GraphicRaycaster parentRaycaster;

    /// <summary>
    /// Cleared by CurtainClick; the eDefault curtain wait loops until this becomes false.
    /// </summary>
    private bool _waitForCurtainClick = true;
    /// <summary>
    /// Each list pairs a component with the enabled state it had before SetButtonEnable changed it;
    /// RollBackButtonEnable writes these states back and empties the lists.
    /// </summary>
    private List<KeyValuePair<GraphicRaycaster, bool>> listRaycasterEnable = new List<KeyValuePair<GraphicRaycaster, bool>>();
    private List<KeyValuePair<Button, bool>> buttonEnable = new List<KeyValuePair<Button, bool>>();
    private List<KeyValuePair<ButtonEffect, bool>> buttonEffectEnable = new List<KeyValuePair<ButtonEffect, bool>>();
    private List<KeyValuePair<ScrollRect, bool>> scrollRectEnable = new List<KeyValuePair<ScrollRect, bool>>();
    private List<KeyValuePair<EventTrigger, bool>> eventTriggerEnable = new List<KeyValuePair<EventTrigger, bool>>();
    private List<KeyValuePair<Toggle, bool>> toggleEnable = new List<KeyValuePair<Toggle, bool>>();

    void OnEnable()
    {
        // Registers this instance as the one ExcuteCommand and the other pages reach through obj.
        PageTalkBox.obj = this;
    }

    /// <summary>
    /// Sets up a talk group to play from row 1; ProcessTalkBox reads these fields once its startup
    /// waits are over. progress is used only for the replay skip-button label.
    /// </summary>
    public void StartTalkBox(short groupID, bool isReplay, string progress)
    {
        this.talkGroupID = groupID;
        this.curIndex = 1;

        this.m_isReplay = isReplay;

		// A non-replay run of a group that the story history already marks done plays in fast
		// mode, with no portraits, speech or waits.
		this.fastTutorial = !isReplay && Info.storyHistory.AlreadyDone(this.talkGroupID, false);
        this.talkPlayerGroup = null;

        // Takes the first player group whose talk list contains groupID; if none matches,
        // talkPlayerGroup stays null and achievement tracking is skipped.
        foreach (JDict.JDictTalkPlayerGroup groupInfo in Info.TalkBox.m_dicTalkPlayerGroup.Values)
		{
			if (groupInfo.m_listTalkGroupID.Contains(groupID))
			{
                talkPlayerGroup = groupInfo;
				m_sChapter = groupInfo.m_sChapterID;
                m_sGroupID = groupInfo.m_sGroupID;
                break;
			}
		}
        if (talkPlayerGroup != null)
        {
            // The achievement type is 2001 plus the chapter ID, so chapter 3 gives 2004; the end
            // of ProcessTalkBox uses the same formula.
            short type = 2001;
            type += m_sChapter;
            if (!Info.GetAchieveTypeComplete(type))
            {
                // When no AchieveTag instance exists, one is added to this object before the type
                // is registered.
                if (AchieveTag.obj == null)
                {
                    gameObject.AddComponent<AchieveTag>();
                }
                AchieveTag.obj.AddAchieveType(type, false);
            }
        }

		// A replay labels the skip button with STR.Get text followed by the progress in
		// parentheses. Otherwise the group is marked complete in the story history right away,
		// before any row has played.
		if (this.m_isReplay)
		{
			this.txtBtnSkip.SetText(STR.Get("UI1125") + " (" + progress + ")");
		}
		else
		{
			Info.storyHistory.Complete(this.talkGroupID);
		}
    }
        

    /// <summary>
    /// Resolves child objects by path through Smart, then sets the start state: box and skip button
    /// invisible and inactive, shadow at 50% black, front cover transparent, and portrait templates
    /// hidden.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Smart.BeginSearch(this);
        this.box = Smart.CHILD<Button>("Box");
        this.leftSampleObj = Smart.CHILD("LeftSample").gameObject;
        this.rightSampleObj = Smart.CHILD("RightSample").gameObject;
        this.leftRoot = (RectTransform)Smart.CHILD("LeftRoot");
        this.rightRoot = (RectTransform)Smart.CHILD("RightRoot");
        this.title = Smart.CHILD<Text>("Box/Title");
        this.contents = Smart.CHILD<Text>("Box/Contents");
        this.skipButton = Smart.CHILD<Button>("BtnSkip");
        this.next = Smart.CHILD<Image>("Box/Next");
        this.curtain = Smart.CHILD<Curtain>("Curtain");
        this.background = Smart.CHILD<Image>("Background");
        this.backgroundR = Smart.CHILD<Image>("BackgroundR");
		this.backgroundAnim = Smart.CHILD<UIColorAnim>("Background");
		this.backgroundRAnim = Smart.CHILD<UIColorAnim>("BackgroundR");
		this.txtBtnSkip = Smart.CHILD<TextFit>("BtnSkip/Text");

        this.boxColorAnim = Smart.CHILD<UIColorAnim>("Box");
        // The box starts fully transparent and inactive; Talk activates it and fades it to 0.9
        // alpha.
        this.boxColorAnim.ChangeColor(new Color(1f, 1f, 1f, 0f), 0f);
        this.box.gameObject.SetActive(false);
        this.shadowColorAnim = Smart.CHILD<UIColorAnim>("Shadow");
        this.shadowColorAnim.ChangeColor(new Color(0f, 0f, 0f, 0.5f), 0f);
        this.frontCoverColorAnim = Smart.CHILD<UIColorAnim>("FrontCover");
        this.frontCoverColorAnim.ChangeColor(new Color(1f, 1f, 1f, 0f), 0f);
        this.skipButtonColorAnim = this.skipButton.GetComponent<UIColorAnim>();
        this.skipButtonColorAnim.ChangeColor(new Color(1f, 1f, 1f, 0f), 0f);
        // The skip button stays hidden until an eStartTalkBox row shows it.
        this.skipButton.gameObject.SetActive(false);
        this.enableSkip = false;
        // These templates are only cloned by EnterUnit and ChangeEmotion, so they stay inactive
        // themselves.
        this.leftSampleObj.SetActive(false);
        this.rightSampleObj.SetActive(false);
    }

    void Update()
    {
        // After the first frame the method only returns, so the coroutine runs once for the life
        // of this component.
        if (!this.first)
            return;

        base.StartCoroutine(ProcessTalkBox());
        this.first = false;
    }

    protected override void OnDestroy()
    {
        // Restores input first, so a page removed in the middle of a curtain step does not leave
        // other canvases with their raycasters or buttons disabled.
        RollBackButtonEnable();
        base.OnDestroy();

        if (PageTalkBox.obj == this)
            PageTalkBox.obj = null;
    }

    private void AddMsgBoxForTalkbox(string textID, string cmd)
    {
        // Yes sends cmd back through the command system and No has no command. The canvas is
        // switched to screen-space overlay with sorting order 40, so it draws above overlay
        // canvases with a lower order.
        msgFromTalkBox = PageMgr.AddMsgBox();
        msgFromTalkBox.SetTitle("UI0000");
        msgFromTalkBox.SetText(textID);
        msgFromTalkBox.SetBtnYes("UI0004", cmd);
        msgFromTalkBox.SetBtnNo("UI0005", null);
        msgFromTalkBox.canvas.enabled = false;
        msgFromTalkBox.canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        msgFromTalkBox.canvas.sortingOrder = 40;
        msgFromTalkBox.canvas.enabled = true;
    }

    public override void ExcuteCommand(string cmd)
    {
        // Commands are ignored while a screen fade is running.
        if (ScreenFading.obj && ScreenFading.obj.IsFading())
            return;

        // Commands are comma-separated, and only the first token is matched here; anything that
        // doesn't match goes to the base page.
        string[] args = cmd.Split(new char[] { ',' });
        switch (args[0])
        {
            // Replay: moves PageTalkPlayer to its next talk box and then falls through to
            // base.ExcuteCommand. Otherwise it closes an open confirmation, or switches a tutorial
            // to fast mode once, or asks for confirmation when skipping is enabled, or else acts
            // like a tap; these paths return without calling the base.
            case "skip_or_quit":
                {
                    if (m_isReplay)
                        PageTalkPlayer.obj.GoNextTalkBox();
                    else
                    {
                        if (msgFromTalkBox == null)
                        {
                            if (m_isTutorial)
                            {
                                if (!fastTutorial)
                                    FastTutorial();

                            }
                            else if (enableSkip)
                                AddMsgBoxForTalkbox("UI0851", "close_talkbox");
                            else
                                GoNextPage();
                        }
                        else
                            PageMgr.RemoveTop(msgFromTalkBox);
                        return;
                    }
                    break;
                }
            case "close_page":
                {
                    // The tutorial-complete network call is made only outside replay, for talk
                    // group 13, and while the new-user special reward flag is set.
                    if (m_isReplay != true && talkGroupID == 13 && Info.Statics.m_bSpecialRewardForNewUser)
                    {
                        FenviDex.JNetClient.Obj.TutorialComplete();
                    }

                    PageMgr.RemoveTop(obj);
                    return;
                }
        }
        base.ExcuteCommand(cmd);
    }

    /// <summary>
    /// Clearing isTalking first makes GoNextPage release the current wait instead of only setting
    /// fastRead; from then on the visual rows are skipped.
    /// </summary>
    private void FastTutorial()
    {
        fastTutorial = true;
        _set_skip_button(false);

        isTalking = false;
        GoNextPage();
    }

    /// <summary>
    /// Works in two stages. A tap while a line is still typing only sets fastRead, so the full line
    /// appears. A tap after typing has finished releases nextPage, fades the box out and plays the
    /// continue sound. Any other tap does nothing.
    /// </summary>
    public void GoNextPage()
    {
        if (isTalking && !fastRead)
        {
            fastRead = true;
            return;
        }

        if (!isTalking && !nextPage)
        {
            nextPage = true;
            boxColorAnim.ChangeColor(new Color(1f, 1f, 1f, 0f), 0.2f, true);

            ContainerSys.SoundContainer.single.Play("continuetalk");
        }
    }

    private void Highlight(short unitID, bool disableAnother = true)
    {
        // Portraits are matched by GameObject name, which EnterUnit sets to the unit ID. The
        // speaker fades to white, and its root is moved to the larger sibling index so that it
        // draws over the other side.
        var animList = leftRoot.GetComponentsInChildren<UIColorAnim>();
        for (int i = 0; i < animList.Length; ++i)
        {
            if (animList[i].name == unitID.ToString())
            {
                animList[i].ChangeColor(Color.white, 0.3f, false, 1.02f);
                if (leftRoot.GetSiblingIndex() < rightRoot.GetSiblingIndex())
                    leftRoot.SetSiblingIndex(rightRoot.GetSiblingIndex());
            }
            else
            {
                // Cloned "emotion" overlays are never dimmed. disableAnother is checked only on
                // the left side, so other right-side portraits are dimmed to 0.3 grey either way.
                if (disableAnother && animList[i].name != "emotion")
                    animList[i].ChangeColor(new Color(0.3f, 0.3f, 0.3f), 0.3f);
            }
        }
        
        animList = rightRoot.GetComponentsInChildren<UIColorAnim>();
        for (int i = 0; i < animList.Length; ++i)
        {
            if (animList[i].name == unitID.ToString())
            {
                animList[i].ChangeColor(Color.white, 0.3f, false, 1.02f);
                if (rightRoot.GetSiblingIndex() < leftRoot.GetSiblingIndex())
                    rightRoot.SetSiblingIndex(leftRoot.GetSiblingIndex());
            }
            else
            {
                if(animList[i].name != "emotion")
                    animList[i].ChangeColor(new Color(0.3f, 0.3f, 0.3f), 0.3f); 
            }
        }
    }

    private Image FindImage(short unitID)
    {
        // Returns the first Image under the left root, then under the right root, whose name
        // matches the unit ID, or null if none does.
        var imgList = leftRoot.GetComponentsInChildren<Image>();
        for (int i = 0; i < imgList.Length; ++i)
        {
            if (imgList[i].name == unitID.ToString())
                return imgList[i];
        }

        imgList = rightRoot.GetComponentsInChildren<Image>();
        for (int i = 0; i < imgList.Length; ++i)
        {
            if (imgList[i].name == unitID.ToString())
                return imgList[i];
        }

        return null;
    }

    private IEnumerator ProcessTalkBox()
    {
        // Waits while a scene-change or loading page exists, or while the main camera's CameraGate
        // reports that content is not enabled, so rows don't play behind a transition.
        CameraGate gate = null;
        if (Camera.main != null)
            gate = Camera.main.GetComponent<CameraGate>();

        while (PageChangeScene.obj != null || PageLoading.obj != null || (gate != null && !gate.CheckContentPointEnable()))
        {
            yield return null;
        }

        while (true)
        {
            // The group ends when no row exists at curIndex.
            var talkInfo = Info.TalkBox.GetTalkInfo(talkGroupID, curIndex);
            if (talkInfo == null)
            {
                // 대화가 끝난시점
                if (AchieveTag.obj != null)
                {
                    if (talkPlayerGroup != null)
                    {
                        Info.SetAchieveStory(false, (int)m_sGroupID, talkGroupID);
                        List<short> listStoryAchieve = Info.GetAchieveStoryList(false, m_sGroupID);

                        if (talkPlayerGroup.CheckAchieveComplete(listStoryAchieve))
                        {
                            Info.SetAchieveStory(true, (int)m_sChapter, m_sGroupID);
                            List<short> listGroup = Info.GetAchieveStoryList(true, m_sChapter);
                            int groupCnt = 0;     // play가능한 group개수 
                            foreach (JDict.JDictTalkPlayerGroup groupInfo in Info.TalkBox.m_dicTalkPlayerGroup.Values)
                            {
                                if (m_sChapter == groupInfo.m_sChapterID && groupInfo.m_listTalkGroupID.Count > 0)
                                {
                                    groupCnt++;
                                }
                            }
                            if (listGroup.Count == groupCnt)
                            {
                                short sType = 2001;
                                sType += m_sChapter;
                                AchieveTag.obj.SetCurrentTypeValue(sType, true, false);
                                AchieveTag.obj.AchieveCheckStart();
                            }
                        }
                    }
                }

                // At the end a replay passes control to PageTalkPlayer, while a normal run closes
                // this page through close_page.
                if (m_isReplay)
                {
                    PageTalkPlayer.obj.GoNextTalkBox();
                }
                else
                    ExcuteCommand("close_page");

                _set_skip_button(false);
                break;
            }

            // Special rows play only while the new-user reward flag is set; otherwise the index
            // moves on at once, without waiting for nextPage.
            if (talkInfo.m_bSpecial && !Info.Statics.m_bSpecialRewardForNewUser)
            {
                curIndex++;
                continue;
            }

            switch ((JDict.ETalkBoxAction)(talkInfo.m_byActionType))
            {
                case JDict.ETalkBoxAction.eStartTalkBox:
                    {
                        // Show/hide UI, background and black-fade rows that directly follow are
                        // played at once, before the half-second pause below.
                        CheckCutInShowUIAction();

                        // An m_fParam of 3 or 8 leaves the battle running and the hero's state
                        // untouched; any other value stops the battle and resets the units below.
                        var battleEnd = (int)talkInfo.m_fParam == 3 ||
                                        (int)talkInfo.m_fParam == 8;

                        if (!battleEnd)
                        {
                            this.stop_battle = true;
                            StopBattle();
                        }

                        // The half-second pause is left out when a curtain step comes next.
                        var nextActionType = Info.TalkBox.GetNextActionType(talkGroupID, curIndex);
                        if (nextActionType != JDict.ETalkBoxAction.eCurtainClick)
                        {
                            yield return base.StartCoroutine(CustomWaitForSeconds(0.5f));
                        }

                        enableSkip = true;
                        _set_skip_button(true);

                        this.m_isTutorial = talkInfo.m_bTutorial;

						// A tutorial that is not a replay relabels the skip button with different
						// STR.Get text.
						if (this.m_isTutorial && !this.m_isReplay)
						{
							this.txtBtnSkip.SetText(STR.Get("UI1150"));
						}

                        if (World.single != null)
                        {
                            if (World.mainHero != null && !battleEnd)
                            {
                                // 주인공은 배틀에서 무조건 이동가능 상태
                                World.mainHero.CancelMustAttack();
                                World.mainHero.ChangeState(UnitBattle.State.Normal);
                            }

                            // Every enemy zone stops forced movement; zones not in the Blitz
                            // animation go back to the Nor animation and the Normal state.
                            for (int zi = 0; zi < World.single.listEnemyZone.Count; ++zi)
                            {
                                World.single.listEnemyZone[zi].mustMoving = false;
                                if (World.single.listEnemyZone[zi].cat != UnitBase.AniCat.Blitz)
                                {
                                    World.single.listEnemyZone[zi].PlayAnimation(UnitBase.AniCat.Nor);
                                    World.single.listEnemyZone[zi].ChangeState(UnitBattle.State.Normal);
                                }
                            }
                        }

                        break;
                    }
                case JDict.ETalkBoxAction.eEnterLeft:
                    {
                        // m_fParam holds the unit ID for enter and exit rows.
                        if (!fastTutorial)
                            yield return base.StartCoroutine(EnterUnit((short)talkInfo.m_fParam, true));
                        break;
                    }
                case JDict.ETalkBoxAction.eEnterRight:
                    {
                        if (!fastTutorial)
                            yield return base.StartCoroutine(EnterUnit((short)talkInfo.m_fParam, false));
                        break;
                    }
                case JDict.ETalkBoxAction.eExit:
                    {
                        if (!fastTutorial)
                            yield return base.StartCoroutine(ExitUnit((short)talkInfo.m_fParam));
                        break;
                    }
                case JDict.ETalkBoxAction.eTalk:
                    {
                        if (!fastTutorial)
                        {
                            // A row without text logs a message and leaves the switch without
                            // waiting for a tap.
                            if (talkInfo.m_strParam == null)
                            {
                                Debug.Log("<color=#ff0000>PageTalkBox+<Talk>c___Iterator5A.MoveNext()</color> talkInfo.m_strParam is null!");
                                break;
                            }

                            string talk = talkInfo.m_strParam;
                            // Talk's typing loop treats every '<' as the start of a tag and
                            // switches its coloring flag at each tag, so color tags are expected
                            // in open/close pairs.
                            Info.TalkBox.AddColorTag(ref talk);
                            yield return base.StartCoroutine(Talk((short)talkInfo.m_fParam, talk, talkInfo.m_byEmotion));
                        }
                        break;
                    }
                case JDict.ETalkBoxAction.eDisableSkip: // 사용안됨 
                    {
                        break;
                    }
                case JDict.ETalkBoxAction.eEnableSkip:
                    {
                        break;
                    }
                case JDict.ETalkBoxAction.eStopBattle:
                    {
                        // The stop_battle flag guards both rows, so a repeated stop or start row
                        // does nothing.
                        if (!stop_battle)
                        {
                            stop_battle = true;
                            StopBattle();
                        }
                        break;
                    }
                case JDict.ETalkBoxAction.eStartBattle:
                    {
                        if (stop_battle)
                        {
                            stop_battle = false;
                            ResumeBattle();
                        }
                        break;
                    }
                case JDict.ETalkBoxAction.eCurtainClick:
                    {
                        if (!m_isReplay)
                        {
                            // m_fParam is cast to the curtain wait type and m_strParam names the
                            // TutorialTag to spotlight.
                            yield return base.StartCoroutine(ShowCurtain((JDict.ECurtainClickWaitType)(int)talkInfo.m_fParam, talkInfo.m_strParam));
                        }
                        break;
                    }
                case JDict.ETalkBoxAction.eWait_Sec:
                    {
                        if (!fastTutorial)
                        {
                            // m_fParam is a duration in unscaled seconds.
                            yield return base.StartCoroutine(CustomWaitForSeconds(talkInfo.m_fParam));
                        }
                        break;
                    }
                case JDict.ETalkBoxAction.eShake:
                    {
                        if (!fastTutorial)
                        {
                            bool left = false;
                            bool right = false;

                            // 0 shakes the left side, 1 the right and 2 both; any other value
                            // shakes nothing, but the ShakeUnit waits still run.
                            switch ((int)talkInfo.m_fParam)
                            {
                                case 0:
                                    left = true;
                                    break;
                                case 1:
                                    right = true;
                                    break;
                                case 2:
                                    left = true;
                                    right = true;
                                    break;
                            }

                            yield return StartCoroutine(ShakeUnit(left, right));
                        }
                        break;
                    }
                case JDict.ETalkBoxAction.eWait_TagExist:
                    {
                        // Polled every frame until the tag exists; fast mode does not skip this.
                        while (TutorialTag.GetByTag(talkInfo.m_strParam) == null)
                        {
                            yield return null;
                        }
                        break;
                    }
                case JDict.ETalkBoxAction.eAddSkillEnergy:
                    {
                        if(World.mainHero)
                            World.mainHero.AddSkillEnergy(talkInfo.m_fParam);
                        break;
                    }
                case JDict.ETalkBoxAction.eShowUI:
                    {
                        ShowUI(talkInfo.m_strParam, true);
                        break;
                    }
                case JDict.ETalkBoxAction.eHideUI:
                    {
                        ShowUI(talkInfo.m_strParam, false);
                        break;
                    }
                case JDict.ETalkBoxAction.eMainHeroAngle:
                    {
                        // Sets the hero's yaw to m_fParam degrees.
                        World.mainHero.transform.localEulerAngles = Vector3.up * talkInfo.m_fParam;
                        break;
                    }
                case JDict.ETalkBoxAction.eCurtainClickForStartDun:
                    {
                        // An m_fParam of -1 targets the dungeon from Info.GetMaxSweepableDun and
                        // stops on its info screen; any other value is the dungeon ID, and the
                        // walkthrough goes on to start it.
                        bool stopAtDunInfo = talkInfo.m_fParam == -1;
                        short tarDunID = stopAtDunInfo ? Info.GetMaxSweepableDun() : (short)talkInfo.m_fParam;
                        yield return StartCoroutine(CurtainClickForStartDun(tarDunID, stopAtDunInfo));
                        break;
                    }
                case JDict.ETalkBoxAction.eFlashScreen:
                    {
                        if (!fastTutorial)
                        {
                            // m_fParam is the total flash time and the optional m_strParam is a
                            // hold time parsed with the invariant culture, so "0.5" means half a
                            // second on any locale.
                            float maintain = string.IsNullOrEmpty(talkInfo.m_strParam) ? 0f : float.Parse(talkInfo.m_strParam, System.Globalization.CultureInfo.InvariantCulture);
                            yield return StartCoroutine(FlashingScreen(talkInfo.m_fParam, maintain));
                        }
                        break;
                    }
                case JDict.ETalkBoxAction.eBgImageOn:
                    {
                        if(!fastTutorial)
                        {
                            SetBgImageOn(talkInfo.m_strParam);
                        }
                        break;
                    }
                case JDict.ETalkBoxAction.eBgImageOff:
                    {
                        if (!fastTutorial)
                        {
                            // Fades both background halves to transparent over one second.
                            backgroundAnim.ChangeColor(new Color(1f, 1f, 1f, 0f), 1f, true);
                            backgroundRAnim.ChangeColor(new Color(1f, 1f, 1f, 0f), 1f, true);
                        }
                        break;
                    }
                case JDict.ETalkBoxAction.ePauseAI:
                    {
                        // Pauses the AI of every enemy zone.
                        for (int i = 0; i < World.single.listEnemyZone.Count; ++i)
                        {
                            World.single.listEnemyZone[i].PauseAI();
                        }
                        break;
                    }
                case JDict.ETalkBoxAction.eBlackOn:
                    // The black fade is started but not awaited, so the next row runs during the
                    // fade.
                    StartCoroutine(BlackOnOff(true));
                    break;
                case JDict.ETalkBoxAction.eBlackOff:
                    StartCoroutine(BlackOnOff(false));
                    break;
            }

            // Only Talk sets nextPage to false, so every other row falls through here in the same
            // frame.
            while (!nextPage)
                yield return null;
            curIndex++;
        }
    }

    private IEnumerator ShakeUnit(bool left, bool right)
    {
        // Highlights each active child under the chosen roots by parsing its name as a unit ID,
        // without dimming the others.
        List<GameObject> targetList = new List<GameObject>();
        if(left)
            targetList.Add(leftRoot.gameObject);
        if (right)
            targetList.Add(rightRoot.gameObject);
        
        for(int i = 0; i < targetList.Count; ++i)
        {
            for(int j = 0; j < targetList[i].transform.childCount; ++j)
            {
                if (!targetList[i].transform.GetChild(j).gameObject.activeSelf)
                    continue;

                Highlight(short.Parse(targetList[i].transform.GetChild(j).name), false);
            }
        }

        // 캐릭터 color anim이 끝나기전에 위치를 재조정해버리면 이상해짐 - 200ms 대기
        yield return base.StartCoroutine(CustomWaitForSeconds(0.2f));
        // Each chosen root gets seven 0.03-second tween points that alternate between -25..-15 and
        // +15..+25 units and end at 0, about 0.21 seconds in all; the following wait of SLIDE_TIME
        // covers it.
        for (int i = 0; i < targetList.Count; ++i)
        {
            TweenUIPosition twShake = targetList[i].AddComponent<TweenUIPosition>();
            twShake.Add(new TweenPoint(-UnityEngine.Random.Range(15f, 25f), 0f, 0.03f));
            twShake.Add(new TweenPoint(UnityEngine.Random.Range(15f, 25f), 0f, 0.03f));
            twShake.Add(new TweenPoint(-UnityEngine.Random.Range(15f, 25f), 0f, 0.03f));
            twShake.Add(new TweenPoint(UnityEngine.Random.Range(15f, 25f), 0f, 0.03f));
            twShake.Add(new TweenPoint(-UnityEngine.Random.Range(15f, 25f), 0f, 0.03f));
            twShake.Add(new TweenPoint(UnityEngine.Random.Range(15f, 25f), 0f, 0.03f));
            twShake.Add(new TweenPoint(0f, 0f, 0.03f));
            twShake.BeginTween();
        }

        yield return base.StartCoroutine(CustomWaitForSeconds(SLIDE_TIME));
    }

    /// <summary>
    /// Looks ahead from curIndex + 1 and plays each following show/hide UI, background-on or
    /// black-fade row at once, stopping at the first other row or at the end. With curIndex 4 and
    /// rows 5 eShowUI, 6 eHideUI, 7 eTalk, it plays 5 and 6 and leaves curIndex at 6, so the
    /// caller's increment lands on 7.
    /// </summary>
    private void CheckCutInShowUIAction()
    {
        while (true)
        {
            var nextActionInfo = Info.TalkBox.GetTalkInfo(talkGroupID, (short)(curIndex + 1));
            if (nextActionInfo == null)
                return;

            switch((JDict.ETalkBoxAction)nextActionInfo.m_byActionType)
            {
                case JDict.ETalkBoxAction.eShowUI:
                    {
                        ShowUI(nextActionInfo.m_strParam, true);
                        ++curIndex;
                        break;
                    }
                case JDict.ETalkBoxAction.eHideUI:
                    {
                        ShowUI(nextActionInfo.m_strParam, false);
                        ++curIndex;
                        break;
                    }
                case JDict.ETalkBoxAction.eBgImageOn:
                    {
                        SetBgImageOn(nextActionInfo.m_strParam);
						++curIndex;
						break;
                    }
				case JDict.ETalkBoxAction.eBlackOn:
					StartCoroutine(BlackOnOff(true));
					++curIndex;
					break;
				case JDict.ETalkBoxAction.eBlackOff:
					StartCoroutine(BlackOnOff(false));
					++curIndex;
					break;
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Activates or deactivates the object carrying the tag; a missing tag is only logged.
    /// </summary>
    private void ShowUI(string tag, bool show)
    {
        var tutorialTag = TutorialTag.GetByTag(tag);
        if(tutorialTag)
            tutorialTag.gameObject.SetActive(show);
        else
            Debug.Log("<Color=#ff0000>Cannot found tutorial tag - " + tag + "</Color>");
    }

    private void SetBgImageOn(string background_name)
    {
		// Loads two sprites, the given name and the name with "R" appended, for the two background
		// halves.
		background.sprite = ContainerSys.TexContainer.single.GetSprite(background_name);
		backgroundR.sprite = ContainerSys.TexContainer.single.GetSprite(background_name + "R");

		// Setting both halves transparent at once before activating them makes each call fade in
		// from invisible over 1.5 seconds, even when they were already showing.
		backgroundAnim.ChangeColor(new Color(1f, 1f, 1f, 0f), 0f, false);
		backgroundRAnim.ChangeColor(new Color(1f, 1f, 1f, 0f), 0f, false);

		backgroundAnim.gameObject.SetActive(true);
		backgroundRAnim.gameObject.SetActive(true);
		
		backgroundAnim.ChangeColor(Color.white, 1.5f, false);
		backgroundRAnim.ChangeColor(Color.white, 1.5f, false);
	}

    /// <summary>
    /// Showing activates the button and fades it in over 0.2 seconds; hiding only fades it out.
    /// </summary>
    private void _set_skip_button(bool isShow)
    {
        if (isShow)
        {
            skipButtonColorAnim.gameObject.SetActive(true);
            skipButtonColorAnim.ChangeColor(Color.white, 0.2f, false);
        }
        else
        {
            skipButtonColorAnim.ChangeColor(new Color(1f, 1f, 1f, 0f), 0.2f, true);
        }
    }

    /// <summary>
    /// Adds unscaled frame time until the total reaches sec, so it keeps counting while
    /// Time.timeScale is zero. A sec of zero or less ends at once without yielding; a very small
    /// sec lasts at least one frame.
    /// </summary>
    IEnumerator CustomWaitForSeconds(float sec)
    {
        float time = 0;
        while (time < sec)
        {
            time += Time.unscaledDeltaTime;
            yield return null;
        }
    }

    private IEnumerator EnterUnit(short unitID, bool left)
    {
        // The clone is named after the unit ID so Highlight, FindImage and GetPortrait can find
        // it, and older portraits on the same root slide out and are destroyed.
        var unitInfo = Info.TalkBox.GetUnit(unitID);

        GameObject obj = Instantiate<GameObject>(left ? leftSampleObj : rightSampleObj);
        obj.SetActive(true);

        obj.name = unitInfo.m_sUnitID.ToString();
        var root = left ? leftRoot.transform : rightRoot.transform;
        var outPos = (Vector2.right * SLIDE_LENGTH) * (left ? -1f : 1f);

        var preImage = root.GetComponentsInChildren<Image>();
        for (int i = 0; i < preImage.Length; ++i)
        {
            base.StartCoroutine(Slide((RectTransform)preImage[i].transform, outPos, SLIDE_TIME, true));
        }

        RectTransform rtImage = (RectTransform)obj.transform;
        rtImage.SetParent(root);
        UtilSys.JUtil.InitTransform(rtImage);
        rtImage.anchoredPosition = outPos;
        // Left portraits are mirrored with x scale -1, and the height comes from the unit's
        // full-image height.
        rtImage.localScale = new Vector3(left ? -1f : 1f, 1f, 1f);
        rtImage.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, unitInfo.m_fFullImageHeight);

        // The sprite name is the icon plus "_F" plus the emotion number, with no number for
        // emotion 0, so icon "hero" with emotion 2 gives "hero_F2". An icon of "none" (any case)
        // leaves the portrait transparent.
        byte emotion = Info.TalkBox.GetNearNextEmotion(talkGroupID, curIndex, unitInfo.m_sUnitID);
        if (unitInfo.m_strIcon.ToLower() == "none")
        {
            obj.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        }
        else
        {
            obj.GetComponent<Image>().sprite = ContainerSys.TexContainer.single.GetSprite(unitInfo.m_strIcon + "_F" + (emotion == 0 ? string.Empty : emotion.ToString()));
        }

        Highlight(unitInfo.m_sUnitID);
		// When the next row is another entry, it is consumed here and started without waiting, so
		// consecutive entries slide in together; a chain of entries recurses this way.
		switch (Info.TalkBox.GetNextActionType(talkGroupID, curIndex))
		{
			case JDict.ETalkBoxAction.eEnterLeft:
				++curIndex;
				base.StartCoroutine(EnterUnit((short)Info.TalkBox.GetTalkInfo(talkGroupID, curIndex).m_fParam, true));
				break;
			case JDict.ETalkBoxAction.eEnterRight:
				++curIndex;
				base.StartCoroutine(EnterUnit((short)Info.TalkBox.GetTalkInfo(talkGroupID, curIndex).m_fParam, false));
				break;
		}

		// The final x position is m_fPosX mirrored for the left side, so 300 places a left
		// portrait at (-300, 0).
		var inPos = (Vector2.right * unitInfo.m_fPosX) * (left ? -1f : 1f);
        yield return base.StartCoroutine(Slide(rtImage, inPos, SLIDE_TIME));
    }

    /// <summary>
    /// Each frame moves the target a fraction time/sec of the remaining distance, so the motion
    /// eases out. With sec 0.7 the first frame has rate 0 and does not move; the end snaps to pos
    /// exactly. Stops quietly if the target is destroyed mid-slide.
    /// </summary>
    private IEnumerator Slide(RectTransform rtTarget, Vector2 pos, float sec, bool autoDestroy = false)
    {
        float time = 0f;
        while (time < sec)
        {
            if (rtTarget == null)
                yield break;

            float rate = Mathf.Min(1f, time / sec);
            time += Time.unscaledDeltaTime;
            rtTarget.anchoredPosition = Vector3.Lerp(rtTarget.anchoredPosition, pos, rate);
            
            yield return null;
        }

        if (rtTarget)
        {
            rtTarget.anchoredPosition = pos;
            if (autoDestroy)
                Destroy(rtTarget.gameObject);
        }
    }

    private IEnumerator ExitUnit(short unitID)
    {
        // The leaving unit is highlighted first, and a following exit row is consumed and started
        // in parallel, so several units leave together.
        Highlight(unitID);
        
        if (Info.TalkBox.GetNextActionType(talkGroupID, curIndex) == JDict.ETalkBoxAction.eExit)
        {
            ++curIndex;
            base.StartCoroutine(ExitUnit((short)Info.TalkBox.GetTalkInfo(talkGroupID, curIndex).m_fParam));
        }

        yield return base.StartCoroutine(CustomWaitForSeconds(0.45f));

        // The slide direction depends on which root holds the image: left portraits leave toward
        // -SLIDE_LENGTH, right ones toward +SLIDE_LENGTH, and they are destroyed on arrival.
        var target = FindImage(unitID);
        var rtImage = (RectTransform)target.transform;
        var root = target.transform.parent == leftRoot.transform;
        var targetPos = (Vector2.right * SLIDE_LENGTH) * (root ? -1f : 1f);
        base.StartCoroutine(Slide(rtImage, targetPos, SLIDE_TIME, true));
        yield return CustomWaitForSeconds(0.469f);
    }

    /// <summary>
    /// Same lookup as FindImage: left root first, then right, matched by name, null when absent.
    /// </summary>
    private Image GetPortrait(short unitID)
    {
        var imgList = leftRoot.GetComponentsInChildren<Image>();
        foreach (var obj in imgList)
            if (obj.name == unitID.ToString())
                return obj;

        imgList = rightRoot.GetComponentsInChildren<Image>();
        foreach (var obj in imgList)
            if (obj.name == unitID.ToString())
                return obj;

        return null;
    }

    /// <summary>
    /// Cross-fades to a new expression. A clone named "emotion" is laid over the portrait with the
    /// same position, scale, size, sprite and color; the original gets the new sprite, is set
    /// transparent and fades back to its color in 0.15 seconds while the clone fades out. The side
    /// is taken from whether the parent's name contains "left".
    /// </summary>
    private IEnumerator ChangeEmotion(Image origin, string newImot)
    {
        var root = origin.transform.parent;
        var left = root.name.ToLower().Contains("left");

        GameObject obj = Instantiate<GameObject>(left ? leftSampleObj : rightSampleObj);
        obj.SetActive(true);

        obj.name = "emotion";
        RectTransform rtImage = (RectTransform)obj.transform;
        rtImage.SetParent(root);
        UtilSys.JUtil.InitTransform(rtImage);
        rtImage.anchoredPosition = origin.rectTransform.anchoredPosition;
        rtImage.localScale = origin.rectTransform.localScale;
        rtImage.sizeDelta = origin.rectTransform.sizeDelta;

        Image newImg = obj.GetComponent<Image>();
        newImg.sprite = origin.sprite;
        var newColor = origin.color;
        newImg.color = newColor;
        var origin_anim = origin.GetComponent<UIColorAnim>();
        origin_anim.ChangeColor(newColor, 0.15f);
        newColor.a = 0f;
        origin.color = newColor;
        var new_anim = newImg.GetComponent<UIColorAnim>();
        new_anim.ChangeColor(newColor, 0.15f, true);
        origin.sprite = ContainerSys.TexContainer.single.GetSprite(newImot);

        // Returns once both color animations have turned themselves off.
        while(origin_anim.enabled || new_anim.enabled)
            yield return null;        
    }

    private IEnumerator Talk(short unitID, string talk, byte emotion)
    {
        // nextPage goes false here, which makes ProcessTalkBox wait for a tap after this line.
        isTalking = true;
        nextPage = false;
        fastRead = false;

        next.gameObject.SetActive(false);

        var unitInfo = Info.TalkBox.GetUnit(unitID);
        if (unitInfo.m_strIcon.ToLower() != "none")
        {
            var portrait = GetPortrait(unitID);
            if (portrait != null)
            {
                var imo_name = unitInfo.m_strIcon + "_F" + (emotion == 0 ? string.Empty : emotion.ToString());
                // The expression is swapped only when the portrait exists and its current sprite
                // name differs, and this happens before the box appears.
                if (portrait.sprite.name != imo_name)
                {
                    yield return StartCoroutine(ChangeEmotion(portrait, imo_name));
                }
            }
        }
            
        box.gameObject.SetActive(true);
        boxColorAnim.ChangeColor(new Color(1f, 1f, 1f, 0.9f), 0.2f, false);
        this.Highlight(unitInfo.m_sUnitID);
        title.GetComponent<TextFit>().SetText(unitInfo.m_strName);

        // The width is set to 1080 first so preferredWidth measures the text at full width, then
        // shrunk to fit, so a short line gets a narrower box.
        this.contents.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1080f);
        this.contents.text = talk;
        float preferredWidth = this.contents.preferredWidth;
        this.contents.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Min(1080f, preferredWidth));

        bool onColoring = false;
        string strContents = string.Empty;
        contents.text = string.Empty;
        // Tags are copied whole without delay, and each one switches onColoring. While inside a
        // color span, a closing "</color>" is added to the partial text so it stays valid rich
        // text. For "<color=red>Hi</color>!" the steps show "<color=red>H</color>",
        // "<color=red>Hi</color>", then "<color=red>Hi</color>!".
        for (int i = 0; i < talk.Length; ++i)
        {
            if (talk[i] == '<')
            {
                var length = talk.IndexOf('>', i) - i;
                strContents += talk.Substring(i, length + 1);
                i += length;

                onColoring = !onColoring;
                continue;
            }

            strContents += talk[i];
            contents.text = strContents;
            if (onColoring)
                contents.text += "</color>";
            // About 0.01 unscaled seconds per visible character, and at least one frame each.
            yield return base.StartCoroutine(CustomWaitForSeconds(0.01f));

            // A tap during typing shows the whole line at once and waits one frame before
            // finishing.
            if (fastRead)
            {
                contents.text = talk;
                yield return null;
                break;
            }
        }

        // Showing the next marker and clearing isTalking lets the next GoNextPage release the
        // page.
        next.gameObject.SetActive(true);
        isTalking = false;
    }

    private IEnumerator CurtainClickForStartDun(short dunID, bool stopAtDunInfo)
    {
        // Runs only in the SelectZone scene and outside the Abyss zone type; otherwise the row
        // does nothing.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "SelectZone" ||
            Info.zoneType == Info.EZoneType.eAbyss)
            yield break;

        JDict.JDictDungeonInfo info = new JDict.JDictDungeonInfo();
        Info.Dungeon.GetDictDuneonInfo(dunID, ref info);

        // Spotlights the back button until only the root page is open.
        while (!PageMgr.onlyRootPage)
        {
            yield return base.StartCoroutine(ShowCurtain(JDict.ECurtainClickWaitType.eDefault, "BtnBack"));
        }
        
        if (PageSelectZone.obj.GetCurChapterID() != info.m_sChapterID)
        {
            // On a different chapter, the back button is spotlighted first when the current
            // chapter ID is above 0, then the target chapter's button, and the camera zoom rate
            // must reach 1 before continuing.
            if(PageSelectZone.obj.GetCurChapterID() > 0)
                yield return base.StartCoroutine(ShowCurtain(JDict.ECurtainClickWaitType.eDefault, "BtnBack"));
			yield return base.StartCoroutine(ShowCurtain(JDict.ECurtainClickWaitType.eDefault, "BtnSelectChapter" + info.m_sChapterID.ToString()));
            while (PageSelectZone.obj.GetCameraRateZoom() < 1f)
                yield return null;
        }
            
        if (info.m_eDunType == JDict.EDunType.eDunNomal)
        {
            if(PageSelectZone.obj.dunType != JDict.EDunType.eDunNomal)
                yield return base.StartCoroutine(ShowCurtain(JDict.ECurtainClickWaitType.eDefault, "NormalDungeonTab"));
            yield return base.StartCoroutine(ShowCurtain(JDict.ECurtainClickWaitType.eDefault, "BtnSelectDun" + info.m_sOrderInChapter.ToString()));
        }
        else
        {
            // An elite-type dungeon needs no tab switch when the zone already shows the elite or
            // hell tab.
            if (PageSelectZone.obj.dunType != JDict.EDunType.eDunElite && PageSelectZone.obj.dunType != JDict.EDunType.eDunHell)
                yield return base.StartCoroutine(ShowCurtain(JDict.ECurtainClickWaitType.eDefault, "EliteDungeonTab"));
            yield return base.StartCoroutine(ShowCurtain(JDict.ECurtainClickWaitType.eDefault, "BtnSelectEliteDun" + info.m_sOrderInChapter.ToString()));
        }

        if (stopAtDunInfo)
            yield break;
        
        yield return base.StartCoroutine(ShowCurtain(JDict.ECurtainClickWaitType.eDefault, "BtnDunReady"));
        // Up to three unit-select steps: owned units minus party count, clamped to 0..3, so 5
        // owned and 3 in the party gives 2. The loop stops early once the battle party has no
        // empty slot.
        int tryCount = Mathf.Clamp(Info.jAccountInfo.m_dictUnit.Count - Info.partyList.GetPartyCount(), 0, 3); 
        for (int i = 0; i < tryCount; ++i)
        {
            Info.partyList.SetCurPartyType(PartyType.Battle);
            if (!Info.partyList.existEmptySlot) break;

            yield return base.StartCoroutine(ShowCurtain(JDict.ECurtainClickWaitType.eDefault, "SelectUnit" + (i + 1).ToString()));
        }
        yield return base.StartCoroutine(ShowCurtain(JDict.ECurtainClickWaitType.eDefault, "BtnDunStart"));
    }

    private IEnumerator ShowCurtain(JDict.ECurtainClickWaitType waitType, string strParam)
    {
        // The skip button is hidden during a curtain and shown again afterwards only if skipping
        // is enabled.
        if (enableSkip)
            _set_skip_button(false);

        var tutorialTag = TutorialTag.GetByTag(strParam);
        // Without the tag the step is dropped: any wait rows that directly follow are consumed
        // without waiting, and the portraits stay on screen.
        if (tutorialTag == null)
        {
            Debug.Log("<Color=#ff0000>Tag not founded! " + strParam + "</Color>");
            bool checkEvent = true;
            while (checkEvent)
            {
                switch (Info.TalkBox.GetNextActionType(talkGroupID, curIndex))
                {
                    case JDict.ETalkBoxAction.eWait_Sec:
                    case JDict.ETalkBoxAction.eWait_TagExist:
                        ++curIndex;
                        break;
                    default:
                        checkEvent = false;
                        break;
                }
            }
            yield break;
        }

        var pageSelectZone = tutorialTag.GetComponentInParent<PageSelectZone>();
        if (pageSelectZone != null)
        {
            // When the tag lies inside a PageSelectZone, that page is given the tag's
            // RectTransform through ShowChapterElt.
            pageSelectZone.ShowChapterElt((RectTransform)tutorialTag.transform);
        }

        // Both roots slide off screen; after 0.469 seconds every portrait is destroyed. Destroy
        // takes effect at the end of the frame, so counting children by index in these loops still
        // visits all of them.
        base.StartCoroutine(Slide(leftRoot, Vector2.right * ((-1f) * SLIDE_LENGTH), SLIDE_TIME));
        base.StartCoroutine(Slide(rightRoot, Vector2.right * SLIDE_LENGTH, SLIDE_TIME));
        yield return base.StartCoroutine(CustomWaitForSeconds(0.469f));

        for (int i = 0; i < leftRoot.childCount; ++i)
        {
            Destroy(leftRoot.GetChild(i).gameObject);
        }

        for(int i = 0; i < rightRoot.childCount; ++i)
        {
            Destroy(rightRoot.GetChild(i).gameObject);
        }

        shadowColorAnim.ChangeColor(new Color(0f, 0f, 0f, 0f), 0.2f, false);
		// With eWait1sec the curtain is shown with noTouch set, and SetButtonEnable gets no
		// exception, so nothing on the tag's canvas stays clickable.
		bool noTouch = waitType == JDict.ECurtainClickWaitType.eWait1sec;
		curtain.ShowCurtain(tutorialTag, 0.2f, noTouch);
        // The tag's canvas raycaster is forced on; its earlier state is kept and restored once the
        // curtain ends.
        var targetRaycaster = tutorialTag.GetComponentInParent<GraphicRaycaster>();
        var targetRaycasterEnable = targetRaycaster.enabled;
        targetRaycaster.enabled = true;

        // Show/hide rows that directly follow run now, because they can change whether the tag is
        // visible.
        CheckCutInShowUIAction();

        // If the tag is inactive now, the curtain is undone, shadow and skip button return,
        // following wait rows are consumed without waiting, and the step ends with no wait.
        if (!tutorialTag.gameObject.activeSelf)
        {
            targetRaycaster.enabled = targetRaycasterEnable;
            curtain.EndCurtain(0.2f);
            shadowColorAnim.ChangeColor(new Color(0f, 0f, 0f, 0.5f), 0.2f, false);
            if (enableSkip)
                _set_skip_button(true);

            bool waitEvent = true;
            while (waitEvent)
            {
                switch (Info.TalkBox.GetNextActionType(talkGroupID, curIndex))
                {
                    case JDict.ETalkBoxAction.eWait_Sec:
                    case JDict.ETalkBoxAction.eWait_TagExist:
                        ++curIndex;
                        break;
                    default:
                        waitEvent = false;
                        break;
                }
            }
            yield break;
        }

        // Disables input everywhere except this page and the tag's own canvas, keeping only the
        // tag and its children usable.
        this.SetButtonEnable(noTouch ? (Transform)null : tutorialTag.transform);

        // tutorialTag가 곧바로 보이면 curtain이 tutorialTag밑에 있어도 안보일수 있으니 wait_time을 준다 
        yield return base.StartCoroutine(CustomWaitForSeconds(0.2f));
        // The shadow is turned off while waiting so it doesn't cover the spotlighted element.
        shadowColorAnim.gameObject.SetActive(false);

        switch (waitType)
        {
            case JDict.ECurtainClickWaitType.eDefault:
                {
                    // The flag is set before the listeners are attached, so only a click made
                    // during this wait ends it.
                    _waitForCurtainClick = true;
                    
                    // 커튼뒤에 button이 있으면 클릭시 넘어갈수 있게 리스너를 걸어 놓는다. 
                    bool existClickTarget = false;
                    // The wait needs a clickable target: an enabled Button, an enabled
                    // contentsClick (armed through SetCurtain) or an enabled toggle. Without one,
                    // or when the tag is inactive, it waits 0.5 seconds instead.
                    UnityEngine.Events.UnityAction buttonCall = () => { CurtainClick(); };
                    UnityEngine.Events.UnityAction<bool> toggleCall = (value) =>
                    {
                        CurtainClick(value);
                    };
                    var targetButton = tutorialTag.GetComponent<Button>();
                    if (targetButton != null && targetButton.enabled)
                    {
                        targetButton.onClick.AddListener(buttonCall);
                        existClickTarget = true;
                    }
                    if(tutorialTag.contentsClick != null && tutorialTag.contentsClick.enabled)
                    {
                        tutorialTag.contentsClick.SetCurtain();
                        existClickTarget = true;
                    }
                    if (tutorialTag.toggleClick != null && tutorialTag.toggleClick.enabled)
                    {
                        tutorialTag.toggleClick.onValueChanged.AddListener(toggleCall);
                        existClickTarget = true;
                    }
                    
                    box.gameObject.SetActive(false);
                    if (existClickTarget && tutorialTag.gameObject.activeSelf /* targetButton의 gameobject가 비활성화 되면 클릭못할수 있으니 체크 */)
                    {
                        while (this._waitForCurtainClick)
                        {
                            yield return null;
                        }
                    }
                    else
                    {
                        yield return base.StartCoroutine(CustomWaitForSeconds(0.5f));
                    }
                    box.gameObject.SetActive(true);

                    // 리스너 제거 
                    if (targetButton != null)
                    {
                        targetButton.onClick.RemoveListener(buttonCall);
                    }
                    if (tutorialTag.toggleClick != null)
                    {
                        tutorialTag.toggleClick.onValueChanged.RemoveListener(toggleCall);
                    }
                    break;
                }
            case JDict.ECurtainClickWaitType.eCharMove:
                {
                    // The character waits reset the hero and finish once the hero's current
                    // animation category matches: Step for moving, Tagin for tagging, Atk0 for
                    // attacking, Roll for avoiding, Spc2 for skills.
                    yield return base.StartCoroutine(WaitUnitAction(UnitBase.AniCat.Step));
                    break;
                }
            case JDict.ECurtainClickWaitType.eCharTag:
                {
                    yield return base.StartCoroutine(WaitUnitAction(UnitBase.AniCat.Tagin));
                    break;
                }
            case JDict.ECurtainClickWaitType.eCharAttack:
                {
                    yield return base.StartCoroutine(WaitUnitAction(UnitBase.AniCat.Atk0));
                    break;
                }
            case JDict.ECurtainClickWaitType.eCharAvoid:
                {
                    yield return base.StartCoroutine(WaitUnitAction(UnitBase.AniCat.Roll));
                    break;
                }
            case JDict.ECurtainClickWaitType.eCharSkill:
                {
                    yield return base.StartCoroutine(WaitUnitAction(UnitBase.AniCat.Spc2));
                    break;
                }
            case JDict.ECurtainClickWaitType.eWait1sec:
                {
                    yield return StartCoroutine(CustomWaitForSeconds(1.2f));
                    break;
                }
            case JDict.ECurtainClickWaitType.eAutoBattle:
                {
                    // Waits until the world's auto battle is switched on.
                    while(!World.single.is_auto)
                    {
                        yield return null;
                    }
                    break;
                }
        }

        // This component and this page's raycaster are turned on again and the tag's raycaster
        // goes back to its saved state before the curtain closes.
        base.enabled = true;
        raycaster.enabled = true;
        targetRaycaster.enabled = targetRaycasterEnable;
        shadowColorAnim.gameObject.SetActive(true);
        curtain.EndCurtain(0.2f);

        // Unlike the early exits, wait rows after a completed curtain really wait: seconds rows
        // are waited out in unscaled time and tag rows poll until the tag exists, each being
        // consumed from curIndex.
        bool waitEvent_ = true;
        while (waitEvent_)
        {
            switch (Info.TalkBox.GetNextActionType(talkGroupID, curIndex))
            {
                case JDict.ETalkBoxAction.eWait_Sec:
                    ++curIndex;
                    yield return base.StartCoroutine(CustomWaitForSeconds(Info.TalkBox.GetTalkInfo(talkGroupID, curIndex).m_fParam));
                    break;
                case JDict.ETalkBoxAction.eWait_TagExist:
                    ++curIndex;
                    while (TutorialTag.GetByTag(Info.TalkBox.GetTalkInfo(talkGroupID, curIndex).m_strParam) == null)
                    {
                        yield return null;
                    }
                    break;
                default:
                    waitEvent_ = false;
                    break;
            }
        }

        // When the group ends next or another curtain follows, only a short pause is added, so the
        // roots stay off screen; otherwise the shadow fades back and both roots slide home for
        // later portraits.
        switch (Info.TalkBox.GetNextActionType(talkGroupID, curIndex))
        {
            case JDict.ETalkBoxAction.eNone:
            case JDict.ETalkBoxAction.eCurtainClick:
                yield return base.StartCoroutine(CustomWaitForSeconds(0.1f));
                break;
            default:
                {
                    yield return base.StartCoroutine(CustomWaitForSeconds(0.1f));
                    shadowColorAnim.ChangeColor(new Color(0f, 0f, 0f, 0.5f), 0.4f, false);
                    yield return base.StartCoroutine(CustomWaitForSeconds(0.3f));
                    base.StartCoroutine(Slide(leftRoot, Vector2.zero, SLIDE_TIME));
                    base.StartCoroutine(Slide(rightRoot, Vector2.zero, SLIDE_TIME));
                }
                break;
        }
        // All input states saved by SetButtonEnable are restored before the skip button returns.
        this.RollBackButtonEnable();

        if (enableSkip)
            _set_skip_button(true);
    }

    private IEnumerator WaitUnitAction(UnitBase.AniCat waitAnim)
    {
        // The hero's forced attack is cancelled and its state reset to Normal, so the player can
        // act on it.
        World.mainHero.CancelMustAttack();
        World.mainHero.ChangeState(UnitBattle.State.Normal);

        while (World.mainHero.cat != waitAnim)
        {
            yield return null;
        }

        // The battle resumes only when it is in the stopped state this page set.
        if (this.stop_battle)
        {
            this.stop_battle = false;
            this.ResumeBattle();
        }
    }

    private IEnumerator FlashingScreen(float duration, float maintain = 0f)
    {
        // The screen fades to white in (duration - maintain) / 2, holds for maintain, then fades
        // out in the same time; duration 1 with maintain 0.4 gives 0.3 in, 0.4 hold, 0.3 out. A
        // maintain longer than the duration is treated as 0.
        if (duration < maintain)
            maintain = 0f;

        float change_tick = (duration - maintain) / 2f;
        frontCoverColorAnim.ChangeColor(new Color(1f, 1f, 1f, 0f), 0f, false);
        frontCoverColorAnim.gameObject.SetActive(true);
        frontCoverColorAnim.ChangeColor(new Color(1f, 1f, 1f, 1f), change_tick, false);

        yield return base.StartCoroutine(CustomWaitForSeconds(change_tick));

        if (maintain > 0f)
            yield return base.StartCoroutine(CustomWaitForSeconds(maintain));

        frontCoverColorAnim.ChangeColor(new Color(1f, 1f, 1f, 0f), change_tick, false);
        yield return base.StartCoroutine(CustomWaitForSeconds(change_tick));
    }

	private IEnumerator BlackOnOff(bool isBlackOn)
	{
		// Hides the skip button, then fades the black front cover from 0 to 1 alpha to turn black
		// on, or from 1 to 0 to turn it off, over 0.5 seconds.
		this._set_skip_button(false);

		float from_alpha = isBlackOn ? 0f : 1f;
		float change_time = 0.5f;
		this.frontCoverColorAnim.ChangeColor(new Color(0f, 0f, 0f, from_alpha), 0f, false);
		this.frontCoverColorAnim.gameObject.SetActive(true);
		this.frontCoverColorAnim.ChangeColor(new Color(0f, 0f, 0f, 1.0f - from_alpha), change_time, false);

		yield return base.StartCoroutine(CustomWaitForSeconds(change_time));
	}

    /// <summary>
    /// This overload has the parameter list a toggle's onValueChanged listener needs; the value is
    /// ignored.
    /// </summary>
    public void CurtainClick(bool emtpy)
    {
        this.CurtainClick();
    }

    public void CurtainClick()
    {
        // Ends the eDefault curtain wait in ShowCurtain on its next frame.
        this._waitForCurtainClick = false;
    }

    /// <summary>
    /// Each behaviour gets back the enabled state saved for it. Entries whose object has since been
    /// destroyed are skipped, and the list is cleared so a second rollback does nothing.
    /// </summary>
    // Records the enabled state of every T under root and turns them off, except those on the
    // except object and its children, which keep their state.
    private void BackupEnable<T>(Transform root, ref List<KeyValuePair<T, bool>> listEnable, Transform except) where T : Behaviour
    {
        // The search includes inactive objects, and excepted components are still recorded, so
        // rollback writes back their unchanged state as well.
        T[] comps = root.GetComponentsInChildren<T>(true);
        for (int i = 0; i < comps.Length; ++i)
        {
            listEnable.Add(new KeyValuePair<T, bool>(comps[i], comps[i].enabled));
            if (except != null && comps[i].transform.IsChildOf(except))
                continue;
            comps[i].enabled = false;
        }
    }
    private void RollbackEnable<T>(ref List<KeyValuePair<T, bool>> listEnable) where T : Behaviour
    {
        for (int i = 0; i < listEnable.Count; ++i)
        {
            if (listEnable[i].Key != null)
            {
                listEnable[i].Key.enabled = listEnable[i].Value;
            }
        }
        listEnable.Clear();
    }
    /// <summary>
    /// Each call starts a new snapshot, and every GraphicRaycaster found in the scene is recorded.
    /// Only the except object's parent raycaster and this page's raycaster stay enabled. With a
    /// null except, only this page's raycaster stays on and no components are recorded.
    /// </summary>
    private void SetButtonEnable(Transform except)
    {
        this.parentRaycaster = null;
        this.listRaycasterEnable.Clear();
        this.buttonEnable.Clear();
        this.buttonEffectEnable.Clear();
        this.scrollRectEnable.Clear();
        this.eventTriggerEnable.Clear();
        this.toggleEnable.Clear();

        if(except != null)
            this.parentRaycaster = except.GetComponentInParent<GraphicRaycaster>();

        var raycasterAll = new List<GraphicRaycaster>();
        raycasterAll.AddRange(FindObjectsOfType<GraphicRaycaster>());
        for (int i = 0; i < raycasterAll.Count; ++i)
        {
            listRaycasterEnable.Add(new KeyValuePair<GraphicRaycaster, bool>(raycasterAll[i], raycasterAll[i].enabled));
            raycasterAll[i].enabled = (raycasterAll[i] == parentRaycaster || raycasterAll[i] == raycaster);
        }
        // Inside the tag's canvas, buttons, button effects, scroll rects, event triggers and
        // toggles are turned off, except those on the tag or under it.
        if (parentRaycaster != null)
        {
            BackupEnable<Button>(parentRaycaster.transform, ref this.buttonEnable, except);
            BackupEnable<ButtonEffect>(parentRaycaster.transform, ref this.buttonEffectEnable, except);
            BackupEnable<ScrollRect>(parentRaycaster.transform, ref this.scrollRectEnable, except);
            BackupEnable<EventTrigger>(parentRaycaster.transform, ref this.eventTriggerEnable, except);
            BackupEnable<Toggle>(parentRaycaster.transform, ref this.toggleEnable, except);
        }
    }
    private void RollBackButtonEnable()
    {
        // Raycasters get their saved states back first, then each component type.
        RollbackEnable<GraphicRaycaster>(ref listRaycasterEnable);
        RollbackEnable<Button>(ref buttonEnable);
        RollbackEnable<ButtonEffect>(ref buttonEffectEnable);
        RollbackEnable<ScrollRect>(ref scrollRectEnable);
        RollbackEnable<EventTrigger>(ref eventTriggerEnable);
        RollbackEnable<Toggle>(ref toggleEnable);
    }
}
