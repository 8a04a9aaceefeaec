/*
 * Builds a popup that replays story talk groups, sorted into chapters. Awake puts each talk-player
 * group that has talk IDs into a bucket for its dungeon's chapter. It also records the chapter
 * that holds the current story-history value. SetChapterList lays out one row per chapter and
 * clicks the row for the requested chapter, while SetTalkList rebuilds the talk rows for a chosen
 * chapter. TalkReplay is a coroutine that plays a group's unlocked talk boxes one after another.
 * It moves on when GoNextTalkBox sets the shared nextTalkBox flag or when the box is gone.
 */
using JClass;
using JDict;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PageTalkPlayer : PageTiny {
	public static PageTalkPlayer obj;
	/// <summary>
	/// Filled once in Awake; SetChapterList makes rows in this dictionary's enumeration order.
	/// </summary>
	private Dictionary<short/*chapterID*/, List<JDictTalkPlayerGroup>/*talks*/> m_talkChapterGroup = new Dictionary<short, List<JDictTalkPlayerGroup>>();
	public GameObject m_objChapterElt;
	public GameObject m_objTalkElt;
	public ScrollRect m_scrChapterList;
	public RectTransform m_rtChapterList;
	public Text m_txtChapterName;

	private TalkChapterElt m_curTalkChapterElt;
	public ScrollRect m_scrTalkList;
	public RectTransform m_rtTalkList;

	public int playStoryGroup;
	public bool start = false;
	public GameObject prefabScreenFading;
	/// <summary>
	/// Chapter whose group list contains the current story-history value, passed to every chapter
	/// row; stays 0 if no group contains it.
	/// </summary>
	private short lastChapterID;
	/// <summary>
	/// Talk row being replayed; TalkReplay clears its isSelected before switching to a new one.
	/// </summary>
	private TalkStoryElt cur_elt;

	void OnEnable() {
		obj = this;
	}

	protected override void OnDestroy() {
		obj = null;
		base.OnDestroy();
	}

	protected override void Awake() {
		base.Awake();
		foreach(var kv in Info.TalkBox.m_dicTalkPlayerGroup) {
			// Groups with no talk IDs are skipped, so a chapter made only of such groups never
			// gets a bucket or row.
			if(kv.Value.m_listTalkGroupID.Count == 0) continue;
			// Chapter 0 is the fallback bucket when the dungeon lookup returns false.
			short chapterID = 0;
			JDictDungeonInfo dicInfo = new JDictDungeonInfo();
			if(Info.Dungeon.GetDictDuneonInfo(kv.Value.m_sDunID, ref dicInfo)) {
				chapterID = dicInfo.m_sChapterID;
			}

			List<JDictTalkPlayerGroup> talks;
			if(!m_talkChapterGroup.TryGetValue(chapterID, out talks)) {
				talks = new List<JDictTalkPlayerGroup>();
				m_talkChapterGroup.Add(chapterID, talks);
			}
			talks.Add(kv.Value);

			// If several groups contain the history value, the last one enumerated decides
			// lastChapterID.
			if(kv.Value.m_listTalkGroupID.IndexOf(Info.storyHistory.GetStoryHistory()) != -1) {
				this.lastChapterID = chapterID;
			}
		}
	}
	

	/// <summary>
	/// Rows are top-anchored and stacked one height apart from 4 units down; with height 60, row 0
	/// is centred at -34 and row 1 at -94, y ends at -124 and the content height becomes 124.
	/// </summary>
	public void SetChapterList(short chapterID = 0) {
		int idx = 0;
		int idxCurrent = 0;
		float y = 0;
		foreach(var kv in m_talkChapterGroup) {
			GameObject obj = (GameObject)Object.Instantiate(m_objChapterElt);
			obj.name = "ChapterElt" + idx;
			RectTransform rt = obj.transform as RectTransform; 
			rt.SetParent(m_rtChapterList.transform);
			UtilSys.JUtil.InitTransform(rt);
			rt.anchorMin = new Vector2(0.5f, 1f);
			rt.anchorMax = new Vector2(0.5f, 1f);
			rt.anchoredPosition = new Vector2(-19f, -4f - rt.rect.height/2f - rt.rect.height*idx);
			
			TalkChapterElt elt = rt.GetComponent<TalkChapterElt>();
			elt.SetInfo(kv.Key, kv.Value, lastChapterID);

			// Only the first row whose chapter matches is clicked, and only if no chapter row was
			// current yet; the default 0 picks the fallback bucket.
			if(m_curTalkChapterElt == null && chapterID == kv.Key) { 
				m_curTalkChapterElt = elt; 
				elt.OnClick(); 
				idxCurrent = idx;
			}

			y = rt.anchoredPosition.y - rt.rect.height/2f;
			idx++;
		}
		m_rtChapterList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -y);
		// Scrolls so the chosen row is in view: 5 rows with current index 2 give 1 - 2/4 = 0.5;
		// zero or one row gives 1, the top.
		m_scrChapterList.verticalNormalizedPosition = idx > 1 ? 1f - ((float)idxCurrent / (float)(idx-1)) : 1f;
	}
	
	public void SetTalkList(TalkChapterElt curChapterElt) {
		// Deselects the previous chapter row before the new one becomes current.
		if(m_curTalkChapterElt != null && m_curTalkChapterElt != curChapterElt) m_curTalkChapterElt.select = false; 
		this.m_curTalkChapterElt = curChapterElt;
		this.m_txtChapterName.text = curChapterElt.chapterName;
		this.m_curTalkChapterElt.select = true;

		// Object.Destroy is deferred to the end of the frame, so childCount and GetChild stay
		// stable while old rows are removed.
		for(int i = 0; i < this.m_rtTalkList.transform.childCount; i++) {
			if(this.m_rtTalkList.transform.GetChild(i) != null)
				UnityEngine.Object.Destroy(this.m_rtTalkList.transform.GetChild(i).gameObject);
		}

		int idx = 0;
		float y = 0;
		foreach(var talk in curChapterElt.talks) {
			// Talks with maxTalkCount <= 0 get no row, and idx only counts shown rows, so the
			// layout has no gaps.
			if(talk.maxTalkCount <= 0) continue;

			GameObject obj = (GameObject)Object.Instantiate(m_objTalkElt);
			obj.name = "TalkElt" + idx;
			RectTransform rt = obj.transform as RectTransform; 
			rt.SetParent(m_rtTalkList.transform);
			UtilSys.JUtil.InitTransform(rt);
			rt.anchorMin = new Vector2(0.5f, 1f);
			rt.anchorMax = new Vector2(0.5f, 1f);
			rt.anchoredPosition = new Vector2(-21f, -4f - rt.rect.height/2f - rt.rect.height*idx);

			TalkStoryElt elt = rt.GetComponent<TalkStoryElt>();
			elt.SetInfo(talk);

			y = rt.anchoredPosition.y - rt.rect.height/2f;
			idx++;
		}
		// -y spans all shown rows; with no rows it is 0.
		m_rtTalkList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -y);
		this.m_scrTalkList.verticalNormalizedPosition = 1f;
	}

	/// <summary>
	/// Reset before each talk box in TalkReplay and polled there; GoNextTalkBox sets it to move to
	/// the next box.
	/// </summary>
	private bool nextTalkBox;

	public IEnumerator TalkReplay(JDictTalkPlayerGroup talkGroup, TalkStoryElt elt) {
		if(talkGroup == null) yield break;

		GameObject objFading = GameObject.Instantiate(this.prefabScreenFading) as GameObject;
		objFading.name = objFading.name.Replace("(Clone)", string.Empty);

		if(cur_elt != null) cur_elt.isSelected = false;
		cur_elt = elt;
		cur_elt.isSelected = true;
		PageTalkBox talkBox = null;
		int count = 0;
		// Total for the progress label, computed once from the current story history.
		int enableTalkCount = talkGroup.GetEnableTalkCount(Info.storyHistory.GetStoryHistory()); 
		foreach(short groupID in talkGroup.m_listTalkGroupID) {
			// IDs past the story history are skipped unless they are 10000 or higher.
			if(groupID > Info.storyHistory.GetStoryHistory() && groupID<10000/*테스트용*/) continue; 

			this.nextTalkBox = false;
			// Progress label such as "2/5".
			string progress = (count+1).ToString() + "/" + enableTalkCount.ToString();
			talkBox = PageMgr.StartTalkBox(groupID, true, progress); 
			yield return new WaitForSeconds(0.5f);

			ScreenFading.obj.FadeOut();

			// Waits until GoNextTalkBox is called or the talk box object is destroyed.
			while (!this.nextTalkBox && talkBox != null) { 
				yield return null;
			} 
			count++;
			// After the last unlocked talk the loop exits with the box still open, and it is
			// removed below after the list refresh.
			if(count == enableTalkCount) break;

			ScreenFading.obj.FadeIn();
			yield return new WaitForSeconds(0.5f);

			// The old box is removed and waited on until it is destroyed, so two talk boxes never
			// overlap.
			if (talkBox) PageMgr.RemoveTop(talkBox);
			while (talkBox) { yield return null;	}
		}
		// Only a box left open by the break above is still alive here.
		if(talkBox) {
			SetTalkList(this.m_curTalkChapterElt);
			PageMgr.RemoveTop(talkBox);
		}
		cur_elt.isSelected = false;
		cur_elt = null;

		GameObject.Destroy(objFading);
	}

	public void GoNextTalkBox() {
		nextTalkBox = true;
	}

	public override void ExcuteCommand(string cmd) {
		// Commands are ignored while a screen fade is running.
		if (ScreenFading.obj && ScreenFading.obj.IsFading ())
			return;

		base.ExcuteCommand(cmd);
	}
}
