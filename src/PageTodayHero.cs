/*
 * Shows the hero unit picked for a dungeon type, with its icon, its name and the description of
 * that type's buff. In the description, each word that contains the first effect element's value
 * is moved onto a new line.
 */
using JDict;
using UnityEngine;
using UnityEngine.UI;

public class PageTodayHero : PageTiny {
	public static PageTodayHero obj;

	public Text textUnitName;
	public Text textBuffDesc;
	public Image imgUnitIcon;

	private EDunType m_eDunType;

	void OnEnable() {
		obj = this;
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		// Clears the static only if it still points at this instance, so a newer page's reference
		// survives.
		if(obj == this) obj = null;
	}

	public void SetTodayHeroByDunType(EDunType type) {
		m_eDunType = type;
		short todayHeroID = Info.GetTodayHeroUnitID(type);
		// -1 means no hero for this type, and every field is left unchanged.
		if(todayHeroID == -1) {
			// 금일 히어로 유닛 없음
			return;
		}
		DictUnitInfo unitInfo = Info.Unit.GetUnit(todayHeroID);
		imgUnitIcon.sprite = ContainerSys.TexContainer.single.GetSprite(unitInfo.m_strIcon); 
		textUnitName.text = unitInfo.m_strName; 

		JDictTodayHeroBuff jTodayHerobuff = Info.TodayHeroBuff.GetTodayHeroBuffByDunType(m_eDunType);
		JDictMagicEffectInfo magicEffect = Info.MagicEff.GetEffect(jTodayHerobuff.m_sBuffID);
		string desc = Info.GetMagicEffDesc(SkillType.Buff, magicEffect, 1, 1, false, false, 1);

		// Words are re-joined with single spaces, but a word holding the value starts a new line:
		// "Attack up 20%" with value 20 becomes "Attack up\n20%".
		string[] spDescs = desc.Split(' ');
		desc = string.Empty;
		for (int i = 0; i < spDescs.Length; ++i) {
			if (spDescs[i].Contains(magicEffect.m_listElt[0].m_fValue.ToString())) {
				spDescs[i] = ("\n" + spDescs[i]);
			} else if (i != 0)
				spDescs[i] = " " + spDescs[i];

			desc += spDescs[i];
		}
		textBuffDesc.text = desc;
	}
}
