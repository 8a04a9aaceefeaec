/*
 * Snaps a ScrollRect's vertical scroll to the top or bottom whenever the object is enabled. It can
 * also be called on demand through SetScrollBarPos, or through the static Set helper, which adds
 * the component if it is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollBarPos : MonoBehaviour
{
    #region Inspector
    public enum EScrollBarPos
    {
        Top,
        Bottm
    }
    public EScrollBarPos pos;
    #endregion Inspector

    ScrollRect scrollRect;

    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    void OnEnable()
    {
        SetScrollBarPos(pos);
    }

    public void SetScrollBarPos(EScrollBarPos pos)
    {
        // The lazy lookup covers calls made before Awake has run, such as on a component added to
        // an inactive object.
        if (scrollRect == null)
        {
            scrollRect = GetComponent<ScrollRect>();
            if (scrollRect == null)
                return;
        }
        this.pos = pos;
        if (pos == EScrollBarPos.Top)
        {
            // 1 is the top of the content and 0 the bottom.
            scrollRect.verticalNormalizedPosition = 1f;
        }
        else if (pos == EScrollBarPos.Bottm)
        {
            scrollRect.verticalNormalizedPosition = 0f;
        }
    }
    public static ScrollBarPos Set(ScrollRect rect, EScrollBarPos pos)
    {
        var sc = rect.GetComponent<ScrollBarPos>();
        if (sc == null)
            sc = rect.gameObject.AddComponent<ScrollBarPos>();
        sc.SetScrollBarPos(pos);
        return sc;
    }
}
