/*
 * Shows the two service-term pages and records agreement once both agree buttons have been
 * pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageServiceTerms : PageTiny {

    const string URL_PART1 = "http://www.game-terms.example/index.php/terms-of-service";
    const string URL_PART2 = "http://www.game-terms.example/index.php/privacy-policy";

    public static PageServiceTerms obj;

    public Button agreeBtn1;
    public Button agreeBtn2;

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

    /// <summary>
    /// first selects the terms-of-service page and its title key; otherwise the privacy-policy page
    /// is shown.
    /// </summary>
    public void ShowWebView(bool first)
    {
        PageWebView pageWebView = (PageWebView)PageMgr.Add("PopupWebView");
        if (first)
        {
            pageWebView.ShowWebView("UI0925", URL_PART1);
        }
        else
        {
            pageWebView.ShowWebView("UI0926", URL_PART2);
        }
    }

    /// <summary>
    /// Greys the button's child graphics and disables it and its effect, so the disabled state also
    /// records which terms were accepted.
    /// </summary>
    public void Agree(Button button)
    {
        MaskableGraphic[] graphics = button.GetComponentsInChildren<MaskableGraphic>();
        for (int i = 0; i < graphics.Length; i++)
        {
            graphics[i].color = Color.grey;
        }
        button.enabled = false;
        button.GetComponent<ButtonEffect>().enabled = false;

        PageMgr.AddSystemMessage("UI0927", STR.Get(button == agreeBtn1 ? "UI0925" : "UI0926"));

        // Only when both buttons are disabled is the "AgreeServiceTerms" preference saved as 1 and
        // the top page closed.
        if (!agreeBtn1.enabled && !agreeBtn2.enabled)
        {
            PlayerPrefs.SetInt("AgreeServiceTerms", 1);
            PageMgr.RemoveTop();
        }
    }
}
