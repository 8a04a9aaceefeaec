/*
 * Normal monthly attendance popup. Awake selects the normal attendance data before the base class
 * builds the reward grid. The hero override then fills in the month title and the hero's full
 * portrait and name.
 */
using UnityEngine;
using UnityEngine.UI;
using JDefine;
using JClass;
using FenviDex;


public class PageAttend : PageAttendBase
{
    private const int NUM_OF_DAYS = 28;

    public static PageAttend obj;
	void OnEnable() { obj = this; }
	protected override void OnDestroy()
	{
       base.OnDestroy();
		if( obj == this )
			obj = null;
	}
	protected override void Awake()
	{
		base.Awake();

        // attendInfo and the reward lookup read this type, so it must be set before SetItemInfo.
        m_eAttendType = AttendType.Normal;

        SetItemInfo();
	}

    
    public Text txtTitle;

    public Image imgUnit;
    public Text txtUnitName;
    

    #region 영웅 보상 정보
    protected override void SetHeroImg(short attendHeroID)
    {
        base.SetHeroImg(attendHeroID);

        txtTitle.text = STR.Get("UI0455", Info.jAccountInfo.m_jAttendinfo.m_sMonth.ToString());

        JDict.JDictTalkBoxUnit unitInfo = Info.TalkBox.GetUnit(attendHeroID);

        imgUnit.sprite = ContainerSys.TexContainer.single.GetSprite(unitInfo.m_strIcon + "_F");
        // Scales the portrait against a 1024-wide reference. For a 512-wide image the ratio is
        // 0.5, so the height is half the full image height and x is -(posX × 0.5) - 65.
        float fRatio = imgUnit.rectTransform.rect.width / 1024.0f;
        imgUnit.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, unitInfo.m_fFullImageHeight * fRatio);
        imgUnit.rectTransform.anchoredPosition = Vector3.right * (-unitInfo.m_fPosX * fRatio - 65.0f);

        txtUnitName.text = unitInfo.m_strName;
    }
    #endregion

	#region 버튼 이벤트
    public void OnAttend()
    {
        JNetClient.Obj.Attend_REQ();
    }
    #endregion
}
