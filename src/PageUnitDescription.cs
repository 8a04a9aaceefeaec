/*
 * Shows a unit's name, description, skill icons with tooltips and a mirrored full-body image.
 * Start sets the static sendPeriodPack when the account owns exactly 5, 10, 15 or 20 units.
 * RefreshDescriptionInfo fills the texts and icons from the unit dictionary and then positions the
 * image through SetUnitImage.
 */
using UnityEngine;
using UnityEngine.UI;

using JClass;
using JDict;
using UtilSys;

public class PageUnitDescription : PageTiny {
	public static PageUnitDescription obj = null;
	void OnEnable(){ obj=this; }
	[System.NonSerialized] public static bool sendPeriodPack;
	protected override void Start () {
		base.Start();
		if(Info.jAccountInfo.m_dictUnit.Count == 5 || Info.jAccountInfo.m_dictUnit.Count == 10 ||
		Info.jAccountInfo.m_dictUnit.Count == 15 || Info.jAccountInfo.m_dictUnit.Count == 20)
			sendPeriodPack = true;
	}
	protected override void OnDestroy() {
		base.OnDestroy();
		if (obj == this) obj = null;
	}

	public Image imgUnit;
	public TextGradient textUnitName;
	public Text textUnitDesc;
	public TextGradient textOwnSkill;
	public RawImage[] imgSkillIcon;

	public void RefreshDescriptionInfo(short unitID) {
		DictUnitInfo jUnit = Info.Unit.Get(unitID);
		if (jUnit == null) return;

		textUnitName.text = jUnit.m_strName;
		textUnitDesc.text = jUnit.m_strDesc;

		// Icon i uses the unit's skill at index i, so the unit's skill list needs at least as many
		// entries as there are icon slots.
		for (int i = 0; i < imgSkillIcon.Length; i++) {
			DictSkillInfo jSkill = Info.Skill.Get((short)jUnit.m_listSkill[i]);
			imgSkillIcon[i].texture = ContainerSys.TexContainer.single.GetTex(jSkill.m_strIcon);
			TooltipCreator.Add(jSkill, imgSkillIcon[i].transform, true);
		}

		SetUnitImage((short)jUnit.m_sUnitID);
	}

	void SetUnitImage(short unitID) {
		// Talk-box coordinates are scaled by 900/768 = 1.171875. X is negated and shifted 900
		// left, so m_fPosX 100 gives -1017.1875, and the negative x scale mirrors the image.
		float fRatio = 900f / 768f;
		JDictTalkBoxUnit jTalkBoxUnit = Info.TalkBox.GetUnit(unitID);

		RectTransform rt = (RectTransform)imgUnit.transform;
		JUtil.InitTransform(rt);
		Vector2 vec;
		vec.x = (float)(jTalkBoxUnit.m_fPosX * fRatio * -1f - 900f);
		vec.y = 0f;
		rt.anchoredPosition = vec;
		rt.localScale = new Vector3(-1f, 1f, 1f);

		rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (float)(jTalkBoxUnit.m_fFullImageHeight * fRatio));
		imgUnit.sprite = ContainerSys.TexContainer.single.GetSprite(jTalkBoxUnit.m_strIcon + "_F");
	}
}
