/*
 * Keeps a row of shop tabs in step. On Start each tab refreshes its alarm once, and a coroutine
 * repeats that every three seconds for as long as this component runs. Touching a tab turns on
 * only the matching tab and tells the shop page, when one exists, to switch to that type.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using JDict;
using UnityEngine.Events;

public class UIToggleShopList : MonoBehaviour {

	public UIToggleShopElt[] shopTypeElts;
	public UnityAction onTouchEvent;

	private void Start() {
		for(int i = 0; i < shopTypeElts.Length; i++) shopTypeElts[i].RefreshAlarm();
		StartCoroutine(_RefreshAlarm());
	}
	
	public void OnTouchElt(EShopType eShopType) {
		for(int i = 0; i < shopTypeElts.Length; i++) {
			// Inactive tabs are skipped, so they keep whatever on or off state they had.
			if(shopTypeElts[i].gameObject.activeSelf == true) {
				// 터치된 요소 제외하고 다 끄기.
				shopTypeElts[i].Set(eShopType == shopTypeElts[i].eType);
			}
		}
		if(PageShop.obj != null) {
			PageShop.obj.SetType(eShopType);
		}
	}
	private IEnumerator _RefreshAlarm() {
		while(true) {
			// WaitForSecondsRealtime ignores Time.timeScale, so the alarms still update while game
			// time is slowed or stopped.
			yield return new WaitForSecondsRealtime(3.0f);
			for(int i = 0; i < shopTypeElts.Length; i++) shopTypeElts[i].RefreshAlarm();
		}
	}
}
