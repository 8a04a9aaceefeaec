using UnityEngine;
using UnityEngine.UI;
using JDict;

/// <summary>
/// One talk group of the story replay viewer (PageTalkPlayer.m_objTalkElt): its title and how
/// many of its talks the story has reached. A click replays them (PageTalkPlayer.TalkReplay);
/// isSelected marks the one playing.
/// </summary>
public class TalkStoryElt : MonoBehaviour
{
	Text textTitle;
	Text textCount;
	GameObject objSelect;

	JDictTalkPlayerGroup talk;
	int enableCount;

	public bool isSelected
	{
		get { return objSelect.activeSelf; }
		set { objSelect.SetActive(value); }
	}

	void Awake()
	{
		Smart.BeginSearch(this);
		textTitle = Smart.CHILD<Text>("Title");
		textCount = Smart.CHILD<Text>("Count");
		objSelect = Smart.CHILD<Transform>("Select").gameObject;
		objSelect.SetActive(false);

		Button btn = GetComponent<Button>();
		if (btn != null)
			btn.onClick.AddListener(OnClick);
	}

	public void SetInfo(JDictTalkPlayerGroup talkTo)
	{
		talk = talkTo;
		textTitle.text = talk.m_strTitle;
		enableCount = talk.GetEnableTalkCount(Info.storyHistory.GetStoryHistory());
		textCount.text = enableCount.ToString() + "/" + talk.maxTalkCount.ToString();
		if (enableCount <= 0)
			Info.ChangeGray(transform);
	}

	public void OnClick()
	{
		if (talk == null || enableCount <= 0 || PageTalkPlayer.obj == null || isSelected)
			return;
		PageTalkPlayer.obj.StartCoroutine(PageTalkPlayer.obj.TalkReplay(talk, this));
	}
}
