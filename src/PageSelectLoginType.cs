/*
 * Lets the player choose a login provider. Awake adjusts which buttons show, and each provider
 * button stores its choice and closes the page; guest first asks for confirmation through a
 * message box.
 */
using UnityEngine;
using UnityEngine.UI;
using JClass;
using UtilSys;


public class PageSelectLoginType : PageTiny
{
	public static PageSelectLoginType obj;

	public RectTransform rtBoard;

	public GameObject objGoogle;
	public GameObject objFacebook;
	public GameObject objGameCenter;

	void OnEnable()
	{
		PageSelectLoginType.obj = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (PageSelectLoginType.obj == this)
			PageSelectLoginType.obj = null;
	}

	protected override void Awake()
    {
		base.Awake();

        // For market type 10 the Google button is hidden and the board shrinks by 120 units. The
        // Game Center button is always hidden, and Facebook is left as it was set up.
        bool isChina = (BundleHelper.GetMarketType() == 10);

        this.objGoogle.SetActive(!isChina);
		this.objGameCenter.SetActive(false);

        if (isChina)
        {
            this.rtBoard.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, this.rtBoard.rect.height - 120);
        }
	}

	public void SelectGuest()
	{
		PageMsgBox msgbox = PageMgr.AddMsgBox();
		msgbox.SetTitle("UI0000");
		msgbox.SetText("UI1236");
		msgbox.SetBtnYes("UI0004", "guest_login");
		msgbox.SetBtnNo("UI0005", null);
		msgbox.SetWidth(780);
	}

	public void SelectFacebook()
	{
		this.SetLoginType(JClass.ELoginType.eFacebook);
	}

	public void SelectGoogle()
	{
        this.SetLoginType(JClass.ELoginType.eGoogle);
	}

	public void SelectGameCenter()
	{
        this.SetLoginType(JClass.ELoginType.eIOS);
	}
    
	public void SetLoginType(ELoginType type)
	{
		// Stored as an int under LoginType, so the choice persists between sessions.
		UnityEngine.PlayerPrefs.SetInt("LoginType", (int)type);
		Info.eLoginType = type;

		PageMgr.RemoveTop();
	}
}
