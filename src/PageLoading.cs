using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading screen of the battle scenes (a root object of those scenes): a random background
/// and tip fade in; the world waits (CheckWait) until the screen is up, shows progress with
/// SetText, and calls CompleteLoading when the battle can start. The screen then fades out,
/// runs callback_func once and closes.
/// </summary>
public class PageLoading : Page
{
	public delegate void pVoidFunc();

	const float FADE_TIME = 0.3f;

	public static PageLoading obj;
	static JRandomLoadingTip randomTip = new JRandomLoadingTip();

	public pVoidFunc callback_func;

	CanvasGroup group;
	Text textState;
	float timeToStart;
	float timeToComplete = -1f;

	protected override void Awake()
	{
		obj = this;
		base.Awake();

		group = GetComponent<CanvasGroup>();
		if (group == null)
			group = gameObject.AddComponent<CanvasGroup>();
		group.alpha = 0f;

		Smart.BeginSearch(this);
		Image imgBackground = Smart.CHILD<Image>("Background");
		Text textTip = Smart.CHILD<Text>("Tip");
		textState = Smart.CHILD<Text>("State");

		string bg = randomTip.GetTipBgName();
		if (!string.IsNullOrEmpty(bg) && ContainerSys.TexContainer.single)
			imgBackground.sprite = ContainerSys.TexContainer.single.GetSprite(bg);
		textTip.text = randomTip.GetRandomTip();
		textState.text = string.Empty;

		timeToStart = Time.unscaledTime;
	}

	protected override void OnDestroy()
	{
		if (obj == this)
			obj = null;
		base.OnDestroy();
	}

	/// <summary>True while the loading screen is still fading in.</summary>
	public bool CheckWait()
	{
		return Time.unscaledTime - timeToStart < FADE_TIME;
	}

	public void SetText(string str)
	{
		textState.text = str;
	}

	public void CompleteLoading()
	{
		if (timeToComplete < 0f)
			timeToComplete = Time.unscaledTime;
	}

	void Update()
	{
		if (timeToComplete < 0f)
		{
			group.alpha = Mathf.Clamp01((Time.unscaledTime - timeToStart) / FADE_TIME);
			return;
		}

		float rate = Mathf.Clamp01((Time.unscaledTime - timeToComplete) / FADE_TIME);
		group.alpha = 1f - rate;
		if (rate < 1f)
			return;

		pVoidFunc func = callback_func;
		callback_func = null;
		if (func != null)
			func();

		PageMgr.RemoveTop(this);
	}
}
