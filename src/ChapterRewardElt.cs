/*
 * Shows one chapter star-reward chest. SetChapterReward looks up the reward for a chapter, slot
 * and dungeon type, stores the chapter, slot and star requirement, and calls RefreshReward.
 * RefreshReward compares the current chapter star count and the claim record to pick the chest
 * sprite, the grey look and whether the chest can be clicked. GetReward sends the claim only when
 * RefreshReward last found the chest ready and unclaimed, so RefreshReward has to run again
 * whenever stars or claims change. Update pulses and spins the glow images while they are shown.
 */
using UnityEngine;
using UnityEngine.UI;
using JDefine;

public class ChapterRewardElt : MonoBehaviour
{
    private Image imgIcon;
    private Button btnReward;
    private ButtonEffect btnRewardEff;

    /// <summary>
    /// Slots 0 and 1 are glow images beside the chest and slot 2 is the alarm badge on the chest
    /// button; RefreshReward toggles all three together.
    /// </summary>
    private Image[] imgEffects = new Image[3];

    [HideInInspector] public DynamicSlot slotForTooltip;

    private short m_sChapterID;
    [HideInInspector] public int nNeedCount;
    private byte m_idx;
    private bool m_isReady;
    [HideInInspector] public bool isAlreadyGet;

    /// <summary>
    /// Seconds of animation time; it only advances while the first glow is active, so the pulse
    /// resumes where it stopped.
    /// </summary>
    private float fTime;

    void Awake()
    {
        imgIcon = transform.FindChild("BoxImage").GetComponent<Image>();
        btnReward = transform.FindChild("BoxImage").GetComponent<Button>();
        btnRewardEff = transform.FindChild("BoxImage").GetComponent<ButtonEffect>();
        imgEffects[0] = transform.FindChild("Eff0").GetComponent<Image>();
        imgEffects[1] = transform.FindChild("Eff1").GetComponent<Image>();
        imgEffects[2] = btnReward.transform.FindChild("Alarm").GetComponent<Image>();
        slotForTooltip = transform.FindChild("DynamicSlotForTooltip").GetComponent<DynamicSlot>();

        nNeedCount = 0;
    }

    void Update()
    {
        if (!imgEffects[0].IsActive()) return;

        fTime += Time.deltaTime;
        // Scale is 1 + 0.15·sin²(2.5t), cycling between 1 and 1.15; at t ≈ 0.63 s the sine reaches
        // 1 and the scale peaks at 1.15.
        float fScale = Mathf.Sin(fTime * 2.5f);
        fScale = 1f + fScale * fScale * 0.15f;

        float fScale2 = Mathf.Sin(fTime * 2.5f);
        fScale2 = 1f + fScale2 * fScale2 * 0.15f;

        imgEffects[0].rectTransform.localScale = new Vector3(fScale, fScale, 1f);
        imgEffects[1].rectTransform.localScale = new Vector3(fScale2, fScale2, 1f);

        // Angles are rounded up to whole degrees; the first glow turns one way at 4 degrees per
        // second and the second turns the other way at 8.
        imgEffects[0].rectTransform.eulerAngles = new Vector3(0f, 0f, -Mathf.CeilToInt(fTime * 4f));
        imgEffects[1].rectTransform.eulerAngles = new Vector3(0f, 0f, Mathf.CeilToInt(fTime * 8f));
    }

    public void SetChapterReward(short chapterID, byte index, JDict.EDunType eType, int nStarCnt)
    {
        JDict.JDictChapterInfo chapterInfo = Info.Dungeon.GetChapterInfo(chapterID);
        if (chapterInfo == null) return;

        JClass.JRewardInfo rewardInfo = null;
        // Any dungeon type other than these three leaves rewardInfo null, which hides the element.
        switch (eType)
        {
            case JDict.EDunType.eDunNomal: chapterInfo.m_dicNormalReward.TryGetValue(index, out rewardInfo); break;
            case JDict.EDunType.eDunElite: chapterInfo.m_dicEliteReward.TryGetValue(index, out rewardInfo); break;
            case JDict.EDunType.eDunHell: chapterInfo.m_dicHellReward.TryGetValue(index, out rewardInfo); break;
        }

        gameObject.SetActive(rewardInfo != null);
        if (rewardInfo == null) return;

        m_sChapterID = chapterID;
        nNeedCount = nStarCnt;
        m_idx = index;

        RefreshReward();

        slotForTooltip.Init();
        slotForTooltip.SetRewardInfo(rewardInfo, true, true);

        TooltipCreator.Add(this, btnReward.transform);
    }

    public void GetReward()
    {
        if (!m_isReady) return;
        if (isAlreadyGet) return;

        JClass.JChapterRewardinfo req = new JClass.JChapterRewardinfo();
        req.m_byDunType = (byte)Info.curAdvDunType;
        req.m_byRewardIndex = m_idx;
        req.m_sChapter = m_sChapterID;

        FenviDex.JNetClient.Obj.ChapterReward_REQ(req);
    }

    public void RefreshReward()
    {
        // The claim check uses the current adventure dungeon type, the same value GetReward sends,
        // not the eType passed to SetChapterReward.
        m_isReady = PageSelectZone.curChapterStar >= nNeedCount;
        isAlreadyGet = Info.IsGetChapterReward(m_sChapterID, Info.curAdvDunType, m_idx);

        btnReward.enabled = m_isReady && !isAlreadyGet;
        btnRewardEff.enabled = m_isReady && !isAlreadyGet;

        string imgName = "ChestBronze";
        // A claimed slot 2 gives "ChestSilverOpen"; any index outside 1 to 3 falls back to the
        // bronze chest.
        switch (m_idx)
        {
            case 1: imgName = "ChestBronze"; break;
            case 2: imgName = "ChestSilver"; break;
            case 3: imgName = "ChestGold"; break;
        }
        imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite(imgName + (isAlreadyGet ? "Open" : "Close"));
        // A locked chest gets a grey shader material and a grey tint, and a new material is
        // created on each such refresh.
        imgIcon.material = m_isReady || isAlreadyGet ? null : new Material(Shader.Find("UI/Grey"));
        imgIcon.color = m_isReady || isAlreadyGet ? Color.white : Color.grey;

        for (int i = 0; i < imgEffects.Length; i++)
        {
            imgEffects[i].gameObject.SetActive(m_isReady && !isAlreadyGet);
        }
    }
}
