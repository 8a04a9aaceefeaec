/*
 * Keeps one persistent overlay canvas that fades system chat messages in and out, one at a time.
 * ShowAlarm shows a message at once when idle; otherwise it adds the message to
 * Info.listChatSystem, which Update drains one entry at a time while nothing is showing. A message
 * with the kick marker opens a restart box instead. The isShowing flag stays set for the whole
 * Show coroutine, and that flag is what keeps messages from overlapping.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class ChatSystemMsg : MonoBehaviour
{
    const string KICK_COMMAND = "([{KICK}])";

    public static ChatSystemMsg obj;
    public bool isShowing;

    private TextFit textFitSystem;
    private CanvasGroup groupSystem;

    private Canvas canvas;

    void OnEnable()
    {
        if (obj == null) obj = this;
    }

    /// <summary>
    /// Only the first instance survives scene loads; any later copy destroys itself before touching
    /// its fields.
    /// </summary>
    void Awake()
    {
        if (obj != null)
        {
            Destroy(gameObject);
            return;
        }
        obj = this;
        DontDestroyOnLoad(gameObject);

        canvas = GetComponent<Canvas>();
        canvas.sortingOrder = 20;
        SetUICam();

        CanvasScaler scaler = GetComponent<CanvasScaler>();
        float ratio = (float)Screen.width / (float)Screen.height;
        // Screens narrower than 16:10 scale to width (0), and others scale to height (1).
        scaler.matchWidthOrHeight = ratio < Info.RATIO_16_10 ? 0f : 1f;

        Smart.BeginSearch(this);
        groupSystem = Smart.CHILD<CanvasGroup>("System");
        textFitSystem = Smart.CHILD<TextFit>("System/Msg");

        groupSystem.alpha = 0f;
    }

    public void SetUICam()
    {
        canvas.worldCamera = PageMgr.GetUICam();
    }

    public void ShowAlarm(Info.ChatFrom from, string text)
    {
        //시스템 메시지만 지원하기로함
        if (from == Info.ChatFrom.System)
        {
            if (text.Contains(KICK_COMMAND))
            {
                //이미 Bridge Scene에 대한 Loading을 시작했으면 메시지를 띄어봤자 Yes버튼만 누르면 씬이 전환되는 문제가 있음
                //그래서 메시지 박스 호출이 예약된 시점에서 이미 씬이 전환되었다면 로비 얼럿을 띄움
                if (PageChangeScene.obj || PageLoading.obj || PageWaiting.obj || SceneManager.GetActiveScene().name == "Bridge")
                {
                    // The message is queued instead; Update later passes it back here, where this
                    // check runs again.
                    Info.listChatSystem.Add(text);
                    return;
                }

                PageMsgBox msgBox = PageMgr.AddMsgBox();
                msgBox.SetTitle("UI0000");
                msgBox.SetText(text.Replace(KICK_COMMAND, string.Empty));
                // The kick marker is stripped before display, and the only button restarts the
                // app.
                msgBox.SetBtnYes("UI0003", "app_restart");

                RemainTime.Set(RemainTime.EType.eRpeat_CheckVersion, 1200);
                return;
            }

            if (isShowing)
            {
                Info.listChatSystem.Add(text);
                return;
            }

            textFitSystem.SetText(text);
            StartCoroutine(Show());
        }
    }

    IEnumerator Show()
    {
        isShowing = true;

        groupSystem.alpha = 0f;
        // Fades use unscaled time, 0.33 s each way, so they run even when the game is paused. The
        // hold below uses WaitForSeconds and so follows scaled time.
        while (groupSystem.alpha < 1f)
        {
            groupSystem.alpha = Mathf.Min(1f, groupSystem.alpha + Time.unscaledDeltaTime / 0.33f);
            yield return null;
        }

        // Holds for one second plus a tenth of a second per character, with a minimum of three: 50
        // characters stay for 6 s and 15 characters for 3 s.
        yield return new WaitForSeconds(Mathf.Max(3f, 1f + textFitSystem.GetText().Length / 10f));

        while (groupSystem.alpha > 0f)
        {
            groupSystem.alpha = Mathf.Max(0f, groupSystem.alpha - Time.unscaledDeltaTime / 0.33f);
            yield return null;
        }

        isShowing = false;
    }

    void Update()
    {
        if (PageMgr.obj == null) return;

        // While the chat page is open, queued system messages are dropped.
        if (PageChat.obj)
        {
            Info.listChatSystem.Clear();
        }

        if (Info.listChatSystem.Count > 0 && obj != null && !obj.isShowing)
        {
            obj.ShowAlarm(Info.ChatFrom.System, Info.listChatSystem[0]);
            Info.listChatSystem.RemoveAt(0);
        }
    }
}
