/*
 * Builds and lays out a row of star icons as child objects of this UI element. SetGrade and
 * CreateAlphaFlickerStar both go through _set_grade. It stores the new values and rebuilds the
 * children through _create_star only when the grade, hidden count or blue count changed, or when
 * nothing has been built yet. It then resizes and repositions them, and Resize reuses just those
 * last two steps. m_listChildStar keeps the built stars in layout order for _set_size,
 * _set_position and GetLastStar, while SetAlpha, SetGrey and Init change every child Image
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GradeStar : MonoBehaviour
{
    /// <summary>
    /// _set_grade rejects grades above this with a warning, and _create_star builds nothing for
    /// grades outside 1 to this value.
    /// </summary>
    public const byte MAX_GRADE = 6;
    public byte m_byGrade = 5;
    public int m_nStarSize = 45;

    /// <summary>
    /// Spacing between star centres as a fraction of m_nStarSize; when zero or negative,
    /// _set_position derives it from the star count instead.
    /// </summary>
    public float fixed_gap;

    /// <summary>
    /// When set, odd-indexed stars get a 37.5 degree tilt in every sort mode except CenterArch.
    /// </summary>
    public bool isRotate;

    private List<Transform> m_listChildStar = new List<Transform>();
    public enum eSort
    {
        Center,
        Left,
        Right,
        CenterArch,
    }

    public eSort m_eSortType;

    /// <summary>
    /// Number of trailing stars that get the hidden sprite; GetLastStar subtracts it to find the
    /// last shown star.
    /// </summary>
    public byte m_byHideCnt;
    /// <summary>
    /// False until _set_grade first runs, and cleared again by SetGrade after a flicker build, so
    /// that the next call rebuilds the children.
    /// </summary>
    private bool m_bInited = false;

    /// <summary>
    /// Zero-based index of the first flickering star, or -1 when there is none; set by
    /// CreateAlphaFlickerStar and read by _create_star.
    /// </summary>
    private int alpha_flicker_idx = -1;
    private int alpha_flicker_cnt = 0;

    /// <summary>
    /// When above zero, a single blue star is built in place of the grade row, and layout and
    /// GetLastStar count this value instead of m_byGrade.
    /// </summary>
    public byte m_byBlueStarCnt = 0;

    private void _set_grade(byte byGrade, byte byHideCnt, int nSize, eSort eSortType, byte byBlueStarCnt)
    {
        if (byGrade > MAX_GRADE)
        {
            Debug.LogWarning("value is bigger then _max_grade! value: " + byGrade + ", max grade: " + MAX_GRADE);
            return;
        }
        // Sizes of 10 or below are ignored silently, leaving the current stars as they are.
        if (nSize <= 10)
        {
            return;
        }

        // Only a change in grade, hidden count or blue count, or the first call, recreates the
        // children; a new size or sort type alone just lays out the existing stars again.
        bool bChangeGradeStar = m_byGrade != byGrade || m_byHideCnt != byHideCnt || m_byBlueStarCnt != byBlueStarCnt || !m_bInited;
        m_bInited = true;

        m_byGrade = byGrade;
        m_byHideCnt = byHideCnt;
        m_nStarSize = nSize;
        m_eSortType = eSortType;
        m_byBlueStarCnt = byBlueStarCnt;

        if (bChangeGradeStar)
        {
            _create_star();
        }
        _set_size();
        _set_position();
    }

    private void _set_position()
    {
        // In blue mode the count is the blue count even though _create_star builds only one blue
        // star; the higher indices are skipped by the bounds check below.
        int nCount = m_byBlueStarCnt > 0 ? m_byBlueStarCnt : m_byGrade;

        float fPosX = 0.0f;
        // The default gap shrinks as stars are added: 5 stars give 0.8 - 4*0.06 = 0.56, so centres
        // sit 0.56*45 = 25.2 units apart at the default size.
        float fGap = fixed_gap > 0 ? fixed_gap : 0.8f - (nCount - 1) * 0.06f;

        if (m_eSortType == eSort.Center || m_eSortType == eSort.CenterArch)
        {
            // Centred modes start half the row's width left of the origin: 5 stars of size 45 at
            // gap 0.56 start at 4*45*0.56*-0.5 = -50.4 and end at 50.4.
            fPosX = (nCount - 1) * m_nStarSize * fGap * -0.5f;
        }
        if (m_eSortType == eSort.Right)
        {
            fGap = -fGap;
        }

        // Surplus children beyond the count are hidden, not destroyed.
        if (m_listChildStar.Count > nCount)
        {
            for (int i = nCount; i < m_listChildStar.Count; ++i)
            {
                if (m_listChildStar[i] != null)
                    m_listChildStar[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < nCount; ++i)
        {
            if (i >= m_listChildStar.Count || m_listChildStar[i] == null)
                continue;

            if (m_listChildStar[i].gameObject.activeSelf == false)
                m_listChildStar[i].gameObject.SetActive(true);


            float fPosY = 0.0f;

            if(m_eSortType == eSort.CenterArch)
            {
                // The arch lowers each star by its distance from the middle: with 5 stars of size
                // 45, the end stars drop 2*45*0.12 = 10.8 and the middle star stays at 0.
                fPosY = Mathf.Abs(i - (nCount-1)*0.5f) * m_nStarSize * -0.12f;
            }

            m_listChildStar[i].localPosition = new Vector3(fPosX, fPosY, 0f);

            fPosX += fGap * m_nStarSize;

            RectTransform rt = (RectTransform)m_listChildStar[i];
            if (m_eSortType == eSort.CenterArch)
            {
                // The tilt is 10 degrees per step away from the grade's midpoint: for grade 5,
                // star 0 gets 20 degrees and star 4 gets -20.
                float angle = (i - (m_byGrade - 1) * 0.5f) * -10.0f;
                rt.pivot = new Vector2(0.5f, 0.5f);
                rt.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, angle));
            }
            else if(isRotate && i%2 == 1)
            {
                rt.pivot = new Vector2(0.505f, 0.47f);
                rt.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 37.5f));
            }
            else
            {
                // The rotation is reset here because a star can keep a tilt from an earlier
                // layout.
                rt.localRotation = Quaternion.identity;
            }
        }
    }

    private void _set_size()
    {
        // Builds stars if none exist yet, so a Resize before any SetGrade still has children to
        // size.
        if (!m_bInited)
        {
            _create_star();
        }
        for (int i = 0; i < m_byGrade; ++i)
        {
            if (i < m_listChildStar.Count && m_listChildStar[i] != null)
                m_listChildStar[i].GetComponent<RectTransform>().sizeDelta = new Vector2(m_nStarSize, m_nStarSize);
        }
    }

    private void _create_star()
    {
        if (m_byGrade < 1 || m_byGrade > MAX_GRADE)
        {
            return;
        }

        // Every child is destroyed, not only the listed stars; Destroy takes effect at the end of
        // the frame, so this childCount loop is not disturbed by it.
        for (int i = 0; i < transform.childCount; ++i)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
        m_listChildStar.Clear();

        if (m_byBlueStarCnt > 0)
        {
            GameObject objStar = Instantiate(UIContainer.single.Get("IconStar"));
            objStar.transform.SetParent(transform);
            UtilSys.JUtil.InitTransform(objStar.transform);
            m_listChildStar.Add(objStar.transform);

            var imgStar = objStar.GetComponent<Image>();
            imgStar.sprite = ContainerSys.TexContainer.single.GetSprite("GradeStarBlue");

            objStar.transform.SetAsFirstSibling();
        }
        else
        {
            for (int i = 0; i < m_byGrade; ++i)
            {
                GameObject objStar = Instantiate(UIContainer.single.Get("IconStar"));
                objStar.transform.SetParent(transform);
                UtilSys.JUtil.InitTransform(objStar.transform);
                m_listChildStar.Add(objStar.transform);

                // The last m_byHideCnt stars use the hidden sprite: grade 5 with 2 hidden marks
                // indices 3 and 4. Moving each to first sibling draws it beneath the others, while
                // list order, which drives layout, is unchanged.
                if (i >= m_byGrade - m_byHideCnt)
                {
                    var imgStar = objStar.GetComponent<Image>();
                    imgStar.sprite = ContainerSys.TexContainer.single.GetSprite("GradeStarHide");

                    objStar.transform.SetAsFirstSibling();
                }

                // Stars from alpha_flicker_idx up to, but not including, alpha_flicker_idx +
                // alpha_flicker_cnt get a flicker component: with index 4 and count 1, only the
                // fifth star flickers.
                if (alpha_flicker_idx != -1 && i >= alpha_flicker_idx && i < (alpha_flicker_idx + alpha_flicker_cnt))
                {
                    var com_star = objStar.AddComponent<AlphaFlicker>();
                    com_star.work_only_focused = false;
                    com_star.minAlpha = 0.25f;
                    com_star.speed = 0.66f;
                }
            }
        }
    }

    public void CreateAlphaFlickerStar(int idx_star, int cnt = 0)
    {
        // The caller's one-based index is stored zero-based, and the grade grows by cnt: grade 4
        // with idx 5 and cnt 1 rebuilds 5 stars with index 4 flickering. A sum above MAX_GRADE is
        // rejected by _set_grade.
        alpha_flicker_idx = idx_star - 1;
        alpha_flicker_cnt = cnt;
        _set_grade((byte)(m_byGrade + cnt), m_byHideCnt, m_nStarSize, m_eSortType, m_byBlueStarCnt);
    }
    public Transform GetLastStar()
    {
        byte star_cnt = m_byBlueStarCnt > 0 ? m_byBlueStarCnt : m_byGrade;
        // Grade 5 with 2 hidden gives index 2. The result is null when the index falls outside the
        // built list, for example when every star is hidden.
        int nStarIdx = star_cnt - m_byHideCnt - 1;
        if (nStarIdx >= 0 && nStarIdx < m_listChildStar.Count)
        {
            return m_listChildStar[nStarIdx].transform;
        }
        return null;
    }

    public void SetGrade(byte byGrade, byte byHideCnt, int nSize, eSort eSortType = eSort.Center, byte byBlueStarCnt = 0)
    {
        // Leaving flicker mode clears the range and forces a rebuild, so the flicker components
        // from the earlier build go away.
        if(alpha_flicker_idx != -1)
        {
            alpha_flicker_idx = -1;
            alpha_flicker_cnt = 0;
            m_bInited = false;
        }

        _set_grade(byGrade, byHideCnt, nSize, eSortType, byBlueStarCnt);
    }
    public void SetAlpha(float fAlpha)
    {
        foreach (Transform tr in transform)
        {
            Image img = tr.GetComponent<Image>();
            if (img != null)
            {
                // All four channels take the value, so a lower value darkens the image as well as
                // fading it.
                img.color = new Color(fAlpha, fAlpha, fAlpha, fAlpha);
            }
        }
    }

    public void SetGrey()
    {
        foreach (Transform tr in transform)
        {
            Image img = tr.GetComponent<Image>();
            if (img != null)
            {
                // Each child Image gets its own new material using the shader found by name; Init
                // removes it again.
                img.material = new Material(Shader.Find("UI/Grey"));   
            }
        }
    }

    public void Init()
    {
        foreach (Transform tr in transform)
        {
            Image img = tr.GetComponent<Image>();
            if (img != null)
            {
                // Null restores the Image's default UI material, which undoes SetGrey.
                img.material = null;
            }
        }
    }

    public void Resize(int nSize, float gab = 0)
    {
        m_nStarSize = nSize;

        // A gap of zero or less keeps the current fixed_gap.
        if(gab > 0)
            fixed_gap = gab;

        _set_size();
        _set_position();
    }
    public byte GetGrade()
    {
        return m_byGrade;
    }
}
