/*
 * Locks a UI element until its content type is open. On Awake it removes itself if the content is
 * already on; otherwise it greys out and disables all child graphics and controls and places a
 * ContentLocker overlay on top. SetLocker lets other code swap the overlay type or remove it.
 */
using JClass;
using UnityEngine;
using UnityEngine.UI;
using UtilSys;

public class ContentChecker : MonoBehaviour
{
    public ELimitContentType limitContentType;
    private ContentLocker curContentLocker;

    public ContentLocker.LockType lockType = ContentLocker.LockType.eButton;

    private void Awake()
    {
        CheckLock();
    }

    private void CheckLock()
    {
        // eNone and eMax mean no lock, so the element is left as it is.
        if (limitContentType == ELimitContentType.eNone || limitContentType == ELimitContentType.eMax) return;

        if (Info.IsOnContent(limitContentType))
        {
            // Removes only this component; the element itself stays.
            Destroy(this);
            return;
        }

        SetDisable();
        CreateLocker(lockType);
    }

    private void CreateLocker(ContentLocker.LockType type, bool isUnLock = false)
    {
        GameObject lockPrefab = Instantiate(UIContainer.single.Get("ContentLocker"));
        lockPrefab.name = "Lock";

        RectTransform rt = lockPrefab.GetComponent<RectTransform>();
        rt.SetParent(transform);
        rt.transform.SetAsLastSibling();
        rt.InitTransform();

        ContentLocker cl = rt.GetComponent<ContentLocker>();
        cl.LockContent(type, isUnLock);

        curContentLocker = cl;
    }

    private void SetDisable()
    {
        // These are collected before the locker is added, so the lock overlay itself is not
        // greyed.
        MaskableGraphic[] mgs = GetComponentsInChildren<MaskableGraphic>();
        Image[] imgs = GetComponentsInChildren<Image>();
        RawImage[] rImgs = GetComponentsInChildren<RawImage>();
        Button[] btns = GetComponentsInChildren<Button>();
        ButtonEffect[] btnEffs = GetComponentsInChildren<ButtonEffect>();
        Toggle[] toggles = GetComponentsInChildren<Toggle>();

        for (int i = 0; i < mgs.Length; i++)
        {
            mgs[i].color = Color.gray;
        }
        for (int i = 0; i < imgs.Length; i++)
        {
            imgs[i].material = new Material(Shader.Find("UI/Grey"));
        }
        for (int i = 0; i < rImgs.Length; i++)
        {
            rImgs[i].material = new Material(Shader.Find("UI/Grey"));
        }
        for (int i = 0; i < btns.Length; i++)
        {
            btns[i].enabled = false;
        }
        for (int i = 0; i < btnEffs.Length; i++)
        {
            btnEffs[i].enabled = false;
        }
        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i].enabled = false;
        }
    }

    public void SetLocker(ContentLocker.LockType contentLockType, bool isUnlock)
    {
        if (curContentLocker != null)
        {
            Destroy(curContentLocker.gameObject);
            curContentLocker = null;
        }

        // Unlocking removes only the overlay; the grey tint, grey materials and disabled controls
        // set by SetDisable stay in place.
        if (isUnlock) return;

        lockType = contentLockType;
        SetDisable();
        CreateLocker(lockType, isUnlock);
    }
}
