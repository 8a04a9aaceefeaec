using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JDict;

/// <summary>
/// One chapter of the story replay viewer (PageTalkPlayer.m_objChapterElt): its name, a
/// highlight while selected, a mark on the chapter the story has reached. A click shows its talk
/// list. Chapters past the one reached are locked.
/// </summary>
public class TalkChapterElt : MonoBehaviour
{
	Text textName;
	GameObject objSelect;
	GameObject objNow;
	Button btn;

	short m_sChapterID;
	bool m_bLock;

	[HideInInspector] public string chapterName;
	[HideInInspector] public List<JDictTalkPlayerGroup> talks = new List<JDictTalkPlayerGroup>();

	public bool select
	{
		get { return objSelect.activeSelf; }
		set { objSelect.SetActive(value); }
	}

	void Awake()
	{
		Smart.BeginSearch(this);
		textName = Smart.CHILD<Text>("Name");
		objSelect = Smart.CHILD<Transform>("Select").gameObject;
		objNow = Smart.CHILD<Transform>("Now").gameObject;
		btn = GetComponent<Button>();
		if (btn != null)
			btn.onClick.AddListener(OnClick);
		objSelect.SetActive(false);
	}

	public void SetInfo(short sChapterID, List<JDictTalkPlayerGroup> listTalk, short lastChapterID)
	{
		m_sChapterID = sChapterID;
		talks = listTalk;
		chapterName = STR.Get("UI0142", sChapterID.ToString());
		textName.text = chapterName;
		objNow.SetActive(sChapterID == lastChapterID);
		m_bLock = sChapterID > lastChapterID;
		if (m_bLock)
			Info.ChangeGray(transform);
	}

	public void OnClick()
	{
		if (m_bLock || PageTalkPlayer.obj == null)
			return;
		PageTalkPlayer.obj.SetTalkList(this);
	}
}
