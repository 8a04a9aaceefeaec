/*
 * Shows one credit entry, a job line above a nickname line, that fades in, holds, and fades out
 * while the two lines swap scale. StartCredit starts an entry, and Update advances it by frame
 * time times speed. An elapsed value of -1 means no entry is running. ExitCredit starts a fade to
 * black in Update that ends by loading returnScene, and obj gives other code access to the live
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PageCredit : MonoBehaviour
{
    #region inspector
    public Text job;
    public Text nick;
    public Text present;
    public RectTransform rtJob;
    public RectTransform rtNick;
    public Button btnExit;
    public Image black;
    #endregion

    public static PageCredit obj;

    public static string returnScene = "ContentsGate";
    public static bool enableBtnExit = false;
    static float FADEIN = 1f;
    static float MAINTAIN = 1f;
    static float FADEOUT = 1f;
    static float FADEIN_MAINTAIN = FADEIN + MAINTAIN;
    /// <summary>
    /// With each phase at 1, the fade-out starts at 2 and an entry lasts 3 units of elapsed time.
    /// </summary>
    static float LIFE = FADEIN + MAINTAIN + FADEOUT;
    static float BIG_SIZE = 1.3f;

    void OnEnable()
    {
        obj = this;
    }

    void Awake()
    {
        // The static flag is set to true on every load before the button is shown, so the exit
        // button and the Escape key are always available here.
        enableBtnExit = true;
        btnExit.gameObject.SetActive(enableBtnExit);
        black.gameObject.SetActive(false);
    }

    float elapsed = -1f;
    float speed = 1f;
    public void StartCredit(string jobName, string nickName
        , Vector2 anchor, Vector2 anchoredPos
        , float spd)
    {
        job.text = jobName;
        nick.text = nickName;

        rtJob.anchorMin = anchor;
        rtJob.anchorMax = anchor;
        rtNick.anchorMin = anchor;
        rtNick.anchorMax = anchor;
        // The job line sits 32 units above anchoredPos and the nickname 32 units below it.
        rtJob.anchoredPosition = new Vector2(anchoredPos.x, anchoredPos.y + 32);
        rtNick.anchoredPosition = new Vector2(anchoredPos.x, anchoredPos.y - 32);
        rtJob.localScale = Vector3.one * BIG_SIZE;
        rtNick.localScale = Vector3.one;

        // Alpha starts at 0 so the entry is invisible until Update fades it in.
        _set_alpha(0f);

        speed = spd;
        elapsed = 0f;
    }

    void _set_alpha(float alpha)
    {
        Color color = job.color;
        color.a = alpha;
        job.color = color;
        nick.color = color;
    }

    float blackElapsed;
	void Update()
	{
        if(enableBtnExit
            && Input.GetKeyDown(KeyCode.Escape))
        {
            ExitCredit();
        }

        if(black.gameObject.activeSelf)
        {
            // The black fade uses the speed of the last entry; at speed 2 it takes half a second.
            // Once it reaches 1 the scene loads, and return skips the credit update for that
            // frame.
            blackElapsed += Time.deltaTime * speed;
            black.color = new Color(0, 0, 0, Mathf.Min(1f, blackElapsed));
            if(blackElapsed >= 1f)
            {
                SceneManager.LoadScene(returnScene);
                return;
            }
        }

        if (elapsed < 0)
            return;

        elapsed += Time.deltaTime * speed;

        float alpha = 0f;
        float sizeRate = 0f;
        // Example: elapsed 0.5 gives alpha 0.5, 1.5 gives 1, and 2.5 gives 0.5.
        if (elapsed < FADEIN)
            alpha = Mathf.Max(0, elapsed / FADEIN);
        else if (elapsed < FADEIN_MAINTAIN)
            alpha = 1;
        else
            alpha = Mathf.Min(1f, (LIFE - elapsed) / FADEOUT);

        _set_alpha(alpha);

        // The job line shrinks from 1.3 to 1 while the nickname grows from 1 to 1.3; at elapsed
        // 1.5 both are at 1.15.
        sizeRate = Mathf.Min(1f, elapsed / LIFE);
        rtJob.localScale = Vector3.one * Mathf.Lerp(BIG_SIZE, 1f, sizeRate);
        rtNick.localScale = Vector3.one * Mathf.Lerp(1f, BIG_SIZE, sizeRate);

        // Going back to -1 stops updates until the next StartCredit.
        if (elapsed >= LIFE)
            elapsed = -1f;
    }

    /// <summary>
    /// Restarts the fade from transparent each time it is called; the scene change itself happens
    /// in Update.
    /// </summary>
    public void ExitCredit()
    {
        black.gameObject.SetActive(true);
        black.color = new Color(0, 0, 0, 0);
        blackElapsed = 0f;
    }
}
