/*
 * Shows the push-to-talk object while the pointer is held on this button and hides it on release,
 * provided the microphone is authorised.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonPushToTalk : UIBehaviour, IPointerDownHandler, IPointerUpHandler {
    public GameObject objPushToTalk;

    public void OnPointerDown(PointerEventData _data) {
        // A missing target or one already shown means there is nothing to start, so no permission
        // check or message happens.
        if (null == objPushToTalk
            || objPushToTalk.activeSelf == true) {
            return;
        }

        // Microphone 유무 체크
        if (!Application.HasUserAuthorization(UserAuthorization.Microphone)) {
            PageMgr.AddSystemMessage("UI2001"); // You have not set up permit to use chat.
            return;
        }

        // PushToTalk 등장
        objPushToTalk.SetActive(true);
    }

    public void OnPointerUp(PointerEventData _data) {
        if (null == objPushToTalk
            || objPushToTalk.activeSelf == false) {
            return;
        }

        // PushToTalk 퇴장
        objPushToTalk.SetActive(false);
    }
}
