/*
 * Sends a command string to the enclosing Page when this element is clicked; the string is "back"
 * unless SetCmd changes it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BackCommand : MonoBehaviour, IPointerClickHandler {
	Page page;

	void Awake(){
		page = GetComponentInParent<Page>();
	}

	string cmd = "back";
	public void SetCmd(string cmd){
		this.cmd = cmd;
	}

	public void OnPointerClick(PointerEventData eventData) {
		page.ExcuteCommand(cmd);
	}
}
