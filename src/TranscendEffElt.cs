using UnityEngine;
using UnityEngine.UI;
using JClass;
using JDict;

/// <summary>
/// One transcend effect of a unit on the unit piece page (PageUnitPieceInfo,
/// "Board/LeftPanel/EffectEltN"): icon, name, level and the unit pieces the next level costs
/// (one more TranscendPrice every TranscendPriceIncLevel levels). Its button levels the effect up
/// through the page; pressing the icon shows the effect's tooltip.
/// </summary>
public class TranscendEffElt
{
	public RawImage m_rawIcon;
	Text m_txtName;
	Text m_txtLevel;
	Text m_txtPrice;
	Button m_btnLvUp;

	byte m_byIdx;
	byte m_byLv;
	int m_nReqAmount;

	public void SetTransform(Transform board)
	{
		m_rawIcon = Any.CHILD<RawImage>(board, "Icon");
		m_txtName = Any.CHILD<Text>(board, "Name");
		m_txtLevel = Any.CHILD<Text>(board, "Level");
		m_txtPrice = Any.CHILD<Text>(board, "Price");
		m_btnLvUp = Any.CHILD<Button>(board, "BtnLvUp");
		m_btnLvUp.onClick.AddListener(OnLevelUp);
	}

	public void SetInfo(byte byIdx, JUnitInfo unit, JDictTranscendInfo info)
	{
		m_byIdx = byIdx;
		m_byLv = 0;
		if (unit != null && byIdx < unit.m_listTranscendLv.Count)
			m_byLv = (byte)unit.m_listTranscendLv[byIdx];

		// As AlarmIcon counts them: one more TranscendPrice every TranscendPriceIncLevel levels.
		m_nReqAmount = (m_byLv / Info.Statics.m_sTranscendPriceIncLevel + 1) * Info.Statics.m_sTranscendPrice;

		m_rawIcon.texture = ContainerSys.TexContainer.single.GetTex(info.m_strIcon);
		m_txtName.text = info.m_strName;
		m_txtLevel.text = STR.Get("UI0135", m_byLv.ToString());
		m_txtPrice.text = m_byLv >= Info.Statics.m_sTranscendMaxLevel ? STR.Get("UI0790") : m_nReqAmount.ToString();
		m_btnLvUp.gameObject.SetActive(unit != null);

		TooltipCreator.Add(info, m_rawIcon.transform);
	}

	void OnLevelUp()
	{
		if (PageUnitPieceInfo.obj != null)
			PageUnitPieceInfo.obj.OnLevelUpTranscend(m_byIdx, m_nReqAmount, m_byLv);
	}
}
