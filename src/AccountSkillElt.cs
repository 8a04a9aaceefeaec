using UnityEngine;
using UnityEngine.UI;
using JDict;

/// <summary>
/// One account skill on the account page (PageAccountInfo): icon, level and name, the gold for
/// the next level and a level-up button, which sends AccountSkillLevelUp_REQ. The skill level is
/// capped by the account level. Pressing the icon shows the skill's tooltip.
/// </summary>
public class AccountSkillElt : MonoBehaviour
{
	RawImage icon;
	Text txtName;
	Text txtGold;
	Button btnLvUp;

	short m_skillID = -1;
	byte m_skillLv;
	int m_nNeedGold;

	void Awake()
	{
		Smart.BeginSearch(this);
		icon = Smart.CHILD<RawImage>("Icon");
		txtName = Smart.CHILD<Text>("Name");
		txtGold = Smart.CHILD<Text>("Gold");
		btnLvUp = Smart.CHILD<Button>("BtnLvUp");
		btnLvUp.onClick.AddListener(SkillLvUp);
	}

	public short GetSkillID()
	{
		return m_skillID;
	}

	public void RefreshInfo(short sSkillID, byte bySkillLv, bool showEffect)
	{
		m_skillID = sSkillID;
		m_skillLv = bySkillLv;

		DictAccountSkillInfo info = Info.Skill.GetAccountSkill(sSkillID);
		if (info == null)
			return;

		icon.texture = ContainerSys.TexContainer.single.GetTex(info.m_strIcon);
		txtName.text = STR.Get("UI0787", bySkillLv.ToString(), info.m_strName);

		m_nNeedGold = Info.Account.GetAccountSkillLvUpGold((byte)(bySkillLv + 1), 0);
		bool canLvUp = bySkillLv < Info.accountLv;
		txtGold.text = canLvUp ? m_nNeedGold.ToString() : STR.Get("UI0790");
		UIEnabler.Set(btnLvUp.gameObject, canLvUp, false);

		if (showEffect)
			Any3D.AddGUIEffect(icon.transform.FindChild("back"), "LvUpSkill", "LvUp", 1f);

		TooltipCreator.Add(this);
	}

	public void SkillLvUp()
	{
		if (m_skillID == -1)
			return;
		if (Info.jAccountInfo.m_nGold < m_nNeedGold)
		{
			PageMgr.AddSystemMessage("UI0046");
			return;
		}
		if (m_skillLv >= Info.accountLv)
		{
			PageMgr.AddSystemMessage("UI0127");
			return;
		}
		FenviDex.JNetClient.Obj.AccountSkillLevelUp_REQ(m_skillID);
	}
}
