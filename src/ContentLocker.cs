/*
 * An overlay that ContentChecker places on a locked element. LockContent turns it into a click
 * catcher that shows a locked-content message, sizes its lock icon for buttons and tabs, and hides
 * every AlarmIcon under the parent. Passing isUnLock shows those remembered icons again and
 * deactivates the overlay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UtilSys;

public class ContentLocker : MonoBehaviour
{
    public enum LockType
    {
        eContent, eButton, eTab
    }

    /// <summary>
    /// The lock icon's size is the overlay's shorter side times the rate for the lock type, capped
    /// at MAX_SIZE.
    /// </summary>
    private const float MAX_SIZE = 200f;
    private const float SIZE_BY_CONTENT_RATE = 0.32f;
    private const float SIZE_BY_BUTTON_RATE = 0.7f;
    private const float SIZE_BY_TAB_RATE = 0.8f;

    private CanvasGroup m_cgCanvasGroup;
    private RectTransform m_rtLock;
    private Image m_imgLock;
    private Button m_btnLock;

    private List<AlarmIcon> listAlarmIcon = new List<AlarmIcon>();

    private void Init()
    {
        m_btnLock = GetComponent<Button>();
        if (m_btnLock == null)
            m_btnLock = gameObject.AddComponent<Button>();

        m_btnLock.transition = Selectable.Transition.None;
        m_btnLock.onClick.AddListener(() => { OnLock(); });

        m_cgCanvasGroup = GetComponent<CanvasGroup>();
        if (m_cgCanvasGroup == null)
            m_cgCanvasGroup = gameObject.AddComponent<CanvasGroup>();
        m_cgCanvasGroup.interactable = true;
        m_cgCanvasGroup.blocksRaycasts = true;
        // Ignoring parent groups keeps the overlay clickable and raycast-blocking even inside a
        // non-interactive group, so taps reach OnLock rather than the content underneath.
        m_cgCanvasGroup.ignoreParentGroups = true;
    }

    public void LockContent(LockType type, bool isUnLock = false)
    {
        if (isUnLock)
        {
            for (int i = 0; i < listAlarmIcon.Count; i++)
            {
                listAlarmIcon[i].gameObject.SetActive(true);
            }
            gameObject.SetActive(!isUnLock);
            return;
        }
        
        Init();
        // eContent overlays keep their prefab layout; only buttons and tabs are resized.
        if (type != LockType.eContent)
            SetImageSize(type);

        listAlarmIcon.Clear();
        // Alarm badges under the locked element are hidden and remembered so that an unlock can
        // bring them back.
        AlarmIcon[] alarmIcons = transform.parent.GetComponentsInChildren<AlarmIcon>();
        for (int i = 0; i < alarmIcons.Length; i++)
        {
            alarmIcons[i].gameObject.SetActive(false);
            listAlarmIcon.Add(alarmIcons[i]);
        }
    } 

    private void SetImageSize(LockType type)
    {
        m_rtLock = transform.GetComponent<RectTransform>();
        m_imgLock = m_rtLock.GetChild(0).GetComponent<Image>();

        if (m_rtLock == null || m_imgLock == null) return;

        m_rtLock.InitTransform();
        m_imgLock.rectTransform.InitTransform();

        // Stretches the overlay over its parent before reading its size.
        m_rtLock.anchorMin = Vector2.zero;
        m_rtLock.anchorMax = Vector2.one;
        m_rtLock.pivot = new Vector2(0.5f, 0.5f);
        m_rtLock.offsetMin = Vector2.zero;
        m_rtLock.offsetMax = Vector2.one;
        m_rtLock.anchoredPosition = Vector2.zero;

        float startRate = 0f;

        switch (type)
        {
            case LockType.eContent: startRate = SIZE_BY_CONTENT_RATE; break;
            case LockType.eButton:  startRate = SIZE_BY_BUTTON_RATE; break;
            case LockType.eTab:     startRate = SIZE_BY_TAB_RATE; break;
        }

        float width = m_rtLock.rect.width;
        float height = m_rtLock.rect.height;

        // A 300×100 button gives min(200, 100 × 0.7) = 70; a 400×300 tab gives 300 × 0.8 = 240,
        // which is capped to 200.
        float size = Mathf.Min(MAX_SIZE, width < height ? width * startRate : height * startRate);

        m_imgLock.rectTransform.sizeDelta = new Vector2(size, size);
    }

    public void OnLock()
    {
        PageMgr.AddSystemMessage("UI0060", string.Empty, string.Empty, string.Empty);
    }
}
