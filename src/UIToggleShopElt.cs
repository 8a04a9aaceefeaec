/*
 * Makes one shop-type tab that switches its own look and forwards clicks to the tab list that owns
 * it. On Awake it finds the parent list if none was assigned, uses its own Image as the off
 * graphic and a child image named "On" as the on graphic. A click calls the list's OnTouchElt,
 * which in turn calls Set on the tabs. RefreshAlarm shows the alarm badge of the shop tab while a
 * black market open time remains.
 */
using UnityEngine;
using UnityEngine.UI;
using JDict;

[RequireComponent(typeof(Image), typeof(Button))]
public class UIToggleShopElt : MonoBehaviour {

	public UIToggleShopList toggleShopList;
	public EShopType eType;
	private Image On;
	private Image Off;
	private Button button;

	private void Awake() {
		if(toggleShopList == null) {
			toggleShopList = GetComponentInParent<UIToggleShopList>();
		}
		button = GetComponent<Button>();
		Off = GetComponent<Image>();
		On = Any.CHILD<Image>(transform, "On");
		if(toggleShopList == null) {
			Debug.LogError("toggleShopList is null!!");
		}
		if(On == null) {
			Debug.LogError("Image of toggle ON is null!!");
		}
		// 클릭시 ON/OFF를 바꿔준다.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(delegate() {
			// 클릭시 각각의 item들의 ON/OFF를 조정해준다.
			toggleShopList.OnTouchElt(eType);
		});
	}

	public void Set(bool bOn) {
		// On and Off are always set to opposite states, so exactly one of the two images is drawn.
		On.enabled = bOn;
		Off.enabled = !bOn;
	}
	public void RefreshAlarm() {
		if(imgAlarm == null) return;
		
		// Only the eShop tab has an alarm rule; tabs of any other type leave their badge as it is.
		if(eType == EShopType.eShop) {
			imgAlarm.gameObject.SetActive(RemainTime.Get(RemainTime.EType.eBlackMarketOpen) > 0);
		}
	}
	public Image imgAlarm;
}
