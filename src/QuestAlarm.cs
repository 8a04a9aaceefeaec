/*
 * Shows a short pop-up when a quest or achievement completes. It scales and fades in over
 * SHOW_TIME, stays for PLAY_TIME, then scales and fades out over HIDE_TIME and destroys itself.
 * Awake finds the text fields, adds a CanvasGroup at zero alpha and starts the show coroutine, so
 * the caller fills the text afterwards with SetInfo or SetAchieveInfo. Each of those takes the
 * first entry off its completion list in Info and sets the matching reward flag. Timing uses
 * unscaled time, so the animation also runs while Time.timeScale is zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using EQuestGoalType = JDict.EQuestGoalType;
using EGSAchieve = JDict.EGSAchieve;

public class QuestAlarm : MonoBehaviour
{
    const float SHOW_TIME   = 0.33f;
    const float HIDE_TIME   = 0.33f;
    const float PLAY_TIME = 2.0f;
    const float SCALE_MAX = 1.25f;
    const float SCALE_MAX_HIDE = 1.10f;
    const float SCALE_START = 0.75f;
    const float ALPHA_MAX   = 1f;


    /// <summary>
    /// Points at the most recently enabled alarm; OnDestroy clears it only if no newer alarm has
    /// replaced it.
    /// </summary>
    public static QuestAlarm obj;

    private void OnEnable()
    {
        obj = this;
    }
    private void OnDestroy()
    {
        if (obj == this)
            obj = null;
    }

    Text textName;
    Text textDesc;
    CanvasGroup canvas_group;
    private void Awake()
    {
        Smart.BeginSearch(this);
        Smart.IN("Frame");
        textName = Smart.CHILD<Text>("Name");
        textDesc = Smart.CHILD<Text>("Desc");
        Smart.OUT();

        GetComponent<Canvas>().worldCamera = PageMgr.GetUICam();
        canvas_group = gameObject.AddComponent<CanvasGroup>();
        canvas_group.alpha = 0f;

        // Only direct children are collected, and the animations scale these rather than the root
        // transform.
        for (int n = 0; n < transform.childCount; n++)
        {
            trChild.Add(transform.GetChild(n));
        }

        Show();

        Any3D.AddGUIEffect(textName.transform, "CompleteAchieve", "CompleteAchieve", PLAY_TIME);

        // Marks the start of the PLAY_TIME window that Update checks, in real seconds.
        timeToShow = Time.realtimeSinceStartup;
    }

    List<Transform> trChild = new List<Transform>();
    public void SetInfo()
    {
        if (Info.questCompList.Count == 0)
            return;

        // Each entry pairs a quest id (Key) with the reward step whose name is shown (Value).
        short id = Info.questCompList[0].Key;
        byte byRewardStep = Info.questCompList[0].Value;
        JDict.JDictQuestInfo info_dict = Info.Quest.GetQuestInfo(id);

        if (info_dict == null)
        {
            return;
        }

        textName.text = info_dict.m_bDailyQuest ? STR.Get("UI0492") : STR.Get("UI0491");

        string str_name = string.Empty;
        string str_desc = string.Empty;
        Info.GetQuestNameAndDesc(info_dict, byRewardStep, /*goal_value*/0, ref str_name, ref str_desc);

        textDesc.text = str_name;

        Info.questCompList.RemoveAt(0);

        if (info_dict.m_bDailyQuest)
        {
            Info.isGetRewardDaily = true;
        }
        else
        {
            Info.isGetRewardQuest = true;
        }


        switch ((EQuestGoalType)info_dict.m_byGoalType)
        {
            case EQuestGoalType.eQuest_adv_chap_clear:
                Info.UpdateGoogleAchieve(EGSAchieve.eChapClear, byRewardStep);
                break;

            case EQuestGoalType.eQuest_elite_chap_clear:
                Info.UpdateGoogleAchieve(EGSAchieve.eEliteChapClear, byRewardStep);
                break;
        }
    }

    void Show()
    {
        StopAllCoroutines();
        StartCoroutine(AlarmShow());
    }

    IEnumerator AlarmShow()
    {
        float rate = 0;

        // rate runs from 0 to 1 over SHOW_TIME, and alpha reaches 1 at rate 0.83. Scale follows a
        // sine from 0.75 at rate 0 up to 1.25 at rate 0.5. After that the cosine term falls from 0
        // to -1, which brings it to 1.25 - 0.25 = 1.0 at rate 1.
        while (rate < 1f)
        {
            rate = Mathf.Min(1f, rate + Time.unscaledDeltaTime / SHOW_TIME);

            // alpha
            canvas_group.alpha = Mathf.Min(1f, rate * 1.2f);

            //scale
            float scale = 1.0f;

            if (rate < 0.5f)
            {
                scale = SCALE_START + (Mathf.Sin((rate) * Mathf.PI)) * (SCALE_MAX - SCALE_START);
            }
            else
            {
                scale = SCALE_MAX + ((Mathf.Cos((rate - 0.5f) * 2f * Mathf.PI) * 0.5f) - 0.5f) * (SCALE_MAX - 1f);
            }

            foreach (Transform tr in trChild)
            {
                tr.localScale = Vector3.one * scale;
            }


            yield return null;
        }
    }
    IEnumerator AlarmHide()
    {
        // Starts from the current alpha, so a hide that begins during the fade-in has no jump. At
        // rate 1 the scale is 1.0, at rate 0.5 it peaks at 1.10, and at rate 0 it ends at 0.75 as
        // alpha reaches 0.
        float rate = canvas_group.alpha;

        while (rate > 0)
        {
            rate = Mathf.Max(0f, rate - Time.unscaledDeltaTime / HIDE_TIME);

            // alpha
            canvas_group.alpha = rate;

            // scale
            float scale = 1.0f;

            if (rate < 0.5f)
            {
                scale = SCALE_START + Mathf.Sin(rate * Mathf.PI) * (SCALE_MAX_HIDE - SCALE_START);
            }
            else
            {
                scale = SCALE_MAX_HIDE + ((Mathf.Cos((rate - 0.5f) * 2f * Mathf.PI) * 0.5f) - 0.5f) * (SCALE_MAX_HIDE - 1f);
            }
            foreach (Transform tr in trChild)
            {
                tr.localScale = Vector3.one * scale;
            }

            yield return null;
        }

        GameObject.Destroy(this.gameObject);
    }

    float timeToShow = 0f;
    void Update()
    {
        // After more than PLAY_TIME real seconds since Awake, AlarmHide is started; it ends by
        // destroying the object.
        if (Time.realtimeSinceStartup - timeToShow > PLAY_TIME)
        {
            StartCoroutine(AlarmHide());
        }
    }

    public void SetAchieveInfo()
    {
        if (Info.achieveCompList.Count == 0)
            return;
   
        short id = Info.achieveCompList[0];
        JDict.JDictAchieveInfo info_dict = Info.Achieve.GetAchieveInfo(id);

        if (info_dict == null)
        {
            return;
        }

        textName.text = STR.Get("UI1936");
        
        string str_name = string.Empty;
        string str_desc = string.Empty;
        Info.GetAchieveNameAndDesc(info_dict, ref str_name, ref str_desc);

        textDesc.text = str_name;

        Info.achieveCompList.RemoveAt(0);

        Info.isGetRewardAchieve = true;
    }

}
