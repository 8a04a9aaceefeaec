/*
 * A test page. Start logs the names of the selectables reached from a sample button by down, left
 * and right navigation, and F11 opens the popup chosen in testPopupOpen. The static obj points at
 * the latest enabled instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageUIRef : PageMgr {
	public enum OpenType {
		None,
		PopupRewardShow,
		PopupPostList,
	};

	public static PageUIRef obj;
	public OpenType testPopupOpen = OpenType.None;

	void OnEnable()
	{
		obj = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if (obj == this)
			obj = null;
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start () {
		base.Start();

		Button sampleButton = Any.CHILD<Button>(transform, "PanelA/BtnNorBlue");
		Selectable down = sampleButton.FindSelectableOnDown();
		Selectable left = sampleButton.FindSelectableOnLeft();
		Selectable right = sampleButton.FindSelectableOnRight();
		Debug.Log(down.name + " " + left.name + " " + right.name );
	}

	public override void ExcuteCommand(string cmd)
	{
		// 상위메시지
		base.ExcuteCommand(cmd);
	}

	protected override void Update () {
		if (Input.GetKeyDown(KeyCode.F11))
		{
			if ( testPopupOpen == OpenType.None ) {
				PageMsgBox msg = PageMgr.AddMsgBox();
				msg.SetConfirm( "testPopupOpen is not selected.", null );
			}
			else {
				// The enum member's name is used as the page name, so each member must match a
				// page that PageMgr can add.
				PageMgr.Add( testPopupOpen.ToString() );
			}
		}
	}
};
