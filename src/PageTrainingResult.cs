/*
 * Shows training results as a list that grows one element at a time. SetResult reads the viewed
 * unit, copies its training stat values into the static processing_save_stat, fills the final
 * panel, stores the saved stats on the account and starts the animation coroutine, then informs an
 * open training page. The coroutine places each result below the previous one using the running
 * height fScrollPosY and grows the scroll content before revealing the element. A click during the
 * animation sets ani_stop, which ends both loops, and _refresh_result_list builds the remaining
 * elements at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using JClass;
using JDict;
using UtilSys;

public class PageTrainingResult : PageTiny {
	public static PageTrainingResult obj;
	void OnEnable(){ obj=this; }
	protected override void OnDestroy() {
		base.OnDestroy();
		if(this==obj) obj=null;
	}
	[System.NonSerialized] public static short[] processing_save_stat = new short[3];

	ScrollRect scrollRect;
	RectTransform trScrollRect;
	TrainingResultElt finalResult;

	Dictionary<int, JClass.JTrainingResult> dictResult=new Dictionary<int, JTrainingResult>();

	bool animating = false;
	bool ani_stop = false;
	float fScrollPosY = 0f;
	
	protected override void Awake(){
		base.Awake();
		Smart.BeginSearch(this);
		scrollRect = Smart.CHILD<ScrollRect>("Board/List/ScrollGroup");
		trScrollRect = Smart.CHILD<RectTransform>("Board/List/ScrollGroup/ScrollRect");
		finalResult = Smart.CHILD<TrainingResultElt>("Board/FinalResult");
	}
	
	public void SetResult(long nUnitUID, Dictionary<int,JTrainingResult> dictResultStat, Dictionary<JByte, JShort> dictSaveStat) {
		JUnitInfo jInfo = Info.GetUnitInfo(Info.curSelViewUnitUID);
		// The unit is looked up by the currently viewed UID, while nUnitUID is only used when
		// storing the saved stats.
		if (jInfo == null) { PageMgr.RemoveTop(this); return; }

		dictResult = dictResultStat;
		int idx = 0;
		// Values are copied in the dictionary's enumeration order into the three-slot static
		// array.
		foreach (var item in jInfo.m_dictTrainingStatVal) {
			processing_save_stat[idx] = (short)item.Value;
			idx++;
		}

		// SetFinalInfo receives the unit's stat dictionary before SetUnitTrainingStat stores
		// dictSaveStat.
		finalResult.SetFinalInfo(jInfo.m_dictTrainingStatVal, dictSaveStat);
		Info.jAccountInfo.SetUnitTrainingStat(nUnitUID, dictSaveStat);
		StartCoroutine(_set_result_ani());

		if ( PageTraining.obj ) {
			PageTraining.obj.FinishSaveChangeInfo(dictSaveStat,false);
		}
	}

	IEnumerator _set_result_ani() {
		while (!doStart) yield return null;
		animating = true;
		float fScrollPosYBefore = 0f;
		int idx = 0;
		foreach (var item in dictResult) {
			if (ani_stop) break;
			GameObject goTrainResultElt = (GameObject)Instantiate(UIContainer.single.Get("TrainingResultElt"));
			goTrainResultElt.name = "Elt" + idx.ToString("000");
			RectTransform rt = (RectTransform)goTrainResultElt.transform;
			rt.SetParent(trScrollRect);
			JUtil.InitTransform(rt);
			
			TrainingResultElt elt = goTrainResultElt.GetComponent<TrainingResultElt>();
			elt.SetInfo(idx, item.Value);
			
			rt.anchorMin = new Vector2(0.5f, 1f);
			rt.anchorMax = new Vector2(0.5f, 1f);
			// Elements are anchored at top centre and placed 65 below the running height: the
			// first at y -65, the second at -(65 + first height).
			rt.anchoredPosition = new Vector2(-15f, -fScrollPosY - 65f);
			fScrollPosYBefore = fScrollPosY;
			fScrollPosY += elt.GetHeight();
			
			goTrainResultElt.SetActive(false);
			float destSlidePos = fScrollPosYBefore;
			
			// Grows the content from the old height at one element height per 0.2 s. For example,
			// with height 100 and 0.02 s frames it adds 10 per frame, so about 11 frames pass
			// before it exceeds the target plus 5. Pinning the normalized position to 0 keeps the
			// view at the bottom.
			while (destSlidePos < fScrollPosY + 5f) {
				if (ani_stop) break;
				destSlidePos += (fScrollPosY - fScrollPosYBefore) * Time.deltaTime / 0.2f;
				trScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, destSlidePos + 10f);
				scrollRect.verticalNormalizedPosition = 0f;
				yield return null;
			}
			goTrainResultElt.SetActive(true);
			
			// Snaps the size to the exact total, because the slide overshoots by up to 5 plus one
			// frame's step.
			trScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fScrollPosY + 10f);
			scrollRect.verticalNormalizedPosition = 0f;

			idx++;
			yield return new WaitForSeconds(0.1f);
		}
		
		finalResult.ShowFinalInfo();
		animating = false;
	}

	/// <summary>
	/// The content's child count equals the elements already built, including the inactive one the
	/// coroutine is sliding in, so that many results are skipped. fScrollPosY already includes that
	/// element, and the rest are placed after it without animation.
	/// </summary>
	void _refresh_result_list() {
		int idx = trScrollRect.childCount;
		int checkIdx = 0;
		foreach(var item in dictResult) {
			if (checkIdx < idx) {
				checkIdx++;
				continue;
			}
			GameObject goTrainResultElt = (GameObject)Instantiate(UIContainer.single.Get("TrainingResultElt"));
			goTrainResultElt.name = "Elt" + checkIdx.ToString("000");
			RectTransform rt = (RectTransform)goTrainResultElt.transform;
			rt.SetParent(trScrollRect);
			JUtil.InitTransform(rt);
			
			TrainingResultElt elt = goTrainResultElt.GetComponent<TrainingResultElt>();
			elt.SetInfo(checkIdx, item.Value);
			
			rt.anchorMin = new Vector2(0.5f, 1f);
			rt.anchorMax = new Vector2(0.5f, 1f);
			rt.anchoredPosition = new Vector2(-15f, -fScrollPosY - 65f);
			
			fScrollPosY += elt.GetHeight();
			checkIdx++; 
		}
		
		trScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fScrollPosY + 10f);
		scrollRect.verticalNormalizedPosition = 0f;
	}

	/// <summary>
	/// Only the first click during an animation acts, since ani_stop stays set afterwards.
	/// </summary>
	void Update() {
		if (!animating) return;
		if (ani_stop) return;

		if (Input.GetMouseButtonDown(0)) {
			ani_stop = true;
			_refresh_result_list();
		}
	}
}
