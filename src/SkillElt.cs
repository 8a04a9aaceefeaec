/*
 * Shows one skill slot with its name, icon, level-up cost and level-up button, for either a unit
 * skill (RefreshInfo with SkillLvUp) or a spirit passive (RefreshSpiritInfo with SpiritSkillLvUP).
 * Each Refresh method rebinds the button to its matching level-up method. It also stores the id,
 * level, cap and gold cost that the level-up method later checks, so a refresh must come first. A
 * slot is interactive only when it is unlocked and a unit or spirit is selected; otherwise it
 * greys out and shows what unlocks it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SkillElt : MonoBehaviour
{
	public Text txtName;

	public Text txtGold;

	public Text txtReqUpgStep;

	public RawImage icon;

	public Button btnLvUp;

	public List<MaskableGraphic> disableList;

	private short m_skillID;

	private byte m_skillLv;

	/// <summary>
	/// Level cap for the level-up button; if the selected unit or spirit info is not found, the
	/// previous value is kept.
	/// </summary>
	private int m_nMaxLv;

	private int m_nNeedGold;

	private bool m_bOnlyView;

	public short GetSkillID()
	{
		return this.m_skillID;
	}

	public void RefreshInfo(short sSkillID, byte bySkillLv, int nSkillIdx, int curSkillCnt, bool showEffect = false)
	{
		this.btnLvUp.onClick.RemoveAllListeners();
		this.btnLvUp.onClick.AddListener(delegate()
		{
			this.SkillLvUp();
		});
		JDict.DictSkillInfo dictSkillInfo = Info.Skill.Get(sSkillID);
		if (dictSkillInfo == null)
		{
			return;
		}
		int num = 0;
		// A selection UID of -1 means no owned unit is being viewed, so the slot is display-only
		// with a cap of 1.
		this.m_bOnlyView = (Info.curSelViewUnitUID == -1L);
		if (Info.curSelViewUnitUID != -1L)
		{
			JClass.JUnitInfo unitInfo = Info.GetUnitInfo(Info.curSelViewUnitUID, false);
			if (unitInfo != null)
			{
				num = Info.Unit.GetUnitAwakenBonusLv((byte)unitInfo.m_byAwakenGrade);
				this.m_nMaxLv = Info.Unit.GetUnitLv((int)unitInfo.m_nUnitExp) + num;
			}
		}
		else
		{
			this.m_nMaxLv = 1;
		}
		this.m_skillID = sSkillID;
		this.m_skillLv = bySkillLv;
		// Example: nSkillIdx 2 with curSkillCnt 2 fails 2 < 2, so the slot is locked and the text
		// names the step that opens slot 3 (nSkillIdx + 1).
		bool flag = nSkillIdx < curSkillCnt && !this.m_bOnlyView;
		this.txtGold.gameObject.SetActive(flag);
		this.btnLvUp.gameObject.SetActive(flag);
		this.txtReqUpgStep.gameObject.SetActive(!flag);
		if (!flag)
		{
			this.txtReqUpgStep.text = STR.Get("UI0393", Info.GetGradeColor(Info.Unit.GetSkillOpenStep(nSkillIdx + 1), string.Empty, true));
		}
		for (int i = 0; i < this.disableList.Count; i++)
		{
			this.disableList[i].color = (flag ? Color.white : Color.grey);
		}
		this.icon.texture = ContainerSys.TexContainer.single.GetTex(dictSkillInfo.m_strIcon);
		// Locked icons get a grey shader material; unlocked ones go back to the default by
		// clearing it.
		this.icon.material = (flag ? null : new Material(Shader.Find("UI/Grey")));
		this.txtName.text = STR.Get("UI0787", bySkillLv.ToString(), dictSkillInfo.m_strName);
		byte bySkillLv2 = (byte)(bySkillLv + 1);
		Info.Skill.GetSkillLevelUpInfo(bySkillLv2, nSkillIdx, ref this.m_nNeedGold);
		// Separate from the per-unit cap: once the level reaches the account maximum plus awaken
		// bonus, the cost text switches to the max-level string.
		bool flag2 = (int)bySkillLv < Info.Account.maxLevel + num;
		this.txtGold.text = (flag2 ? this.m_nNeedGold.ToString() : STR.Get("UI0790"));
		UIEnabler.Set(this.txtGold.gameObject, flag2, false);
		if (flag)
		{
			UIEnabler.Set(this.btnLvUp.gameObject, this.m_skillLv < (int)this.m_nMaxLv, false);
		}
		if (showEffect)
		{
			Any3D.AddGUIEffect(this.icon.transform.FindChild("back"), "LvUpSkill", "LvUp", 1f);
		}
		TooltipCreator.Add(this);
	}

	public void AddTutoTag(string tagstring)
	{
		if (this.btnLvUp.gameObject.GetComponent<TutorialTag>() != null)
		{
			return;
		}
		this.btnLvUp.gameObject.AddComponent<TutorialTag>().SetTag(tagstring);
	}

	public void SkillLvUp()
	{
		if (this.m_skillID == 0)
		{
			return;
		}
		// The checks run in order: gold, then level cap, then skill points. With no points left it
		// opens the skill-point purchase instead of sending the request.
		if (Info.jAccountInfo.m_nGold < this.m_nNeedGold)
		{
			PageMgr.AddSystemMessage("UI0046", string.Empty, string.Empty, string.Empty);
			return;
		}
		if ((int)this.m_nMaxLv <= this.m_skillLv)
		{
			PageMgr.AddSystemMessage("UI0127", string.Empty, string.Empty, string.Empty);
			return;
		}
		if (Info.jAccountInfo.m_nSkillPoint <= 0)
		{
			PageUnitInfo.obj.BuySkillPoint();
			return;
		}
		FenviDex.JNetClient.Obj.SkillLevelUp_REQ(Info.curSelViewUnitUID, this.m_skillID);
	}

	public void RefreshSpiritInfo(short spiritID, short sMagicEffID, byte bySkillLv, int nSkillIdx, byte byGrade, bool showEffect = false)
	{
		this.btnLvUp.onClick.RemoveAllListeners();
		this.btnLvUp.onClick.AddListener(delegate()
		{
			this.SpiritSkillLvUP();
		});
		this.m_bOnlyView = (Info.curSelViewSpiritUID == -1L);
		if (Info.curSelViewSpiritUID != -1L)
		{
			JClass.JSpiritInfo spiritInfo = Info.GetSpiritInfo(Info.curSelViewSpiritUID);
			if (spiritInfo != null)
			{
				this.m_nMaxLv = Info.Account.GetAccountLv(Info.jAccountInfo.m_nExp);
			}
		}
		else
		{
			this.m_nMaxLv = 1;
		}
		// For spirits this field stores the slot index, not a skill id, and that index is what the
		// level-up request sends.
		this.m_skillID = (short)nSkillIdx;
		this.m_skillLv = bySkillLv;
		JDict.JDictSpiritGrade spiritGrade = Info.Spirit.GetSpiritGrade(byGrade);
		bool flag = nSkillIdx < (int)spiritGrade.m_bySkillCnt && !this.m_bOnlyView;
		this.txtGold.gameObject.SetActive(flag);
		this.btnLvUp.gameObject.SetActive(flag);
		this.txtReqUpgStep.gameObject.SetActive(!flag);
		if (!flag)
		{
			this.txtReqUpgStep.text = STR.Get("UI1879", Info.Spirit.GetSkillOpenGrade((byte)(nSkillIdx + 1)).ToString());
		}
		for (int i = 0; i < this.disableList.Count; i++)
		{
			this.disableList[i].color = (flag ? Color.white : Color.grey);
		}
		// The effect value scales with level times the grade's skill ratio; for example, level 3
		// with ratio 0.5 shows the effect at 1.5.
		this.txtName.text = STR.Get("UI0787", bySkillLv.ToString(), Info.GetMagicEffectStr(sMagicEffID, (float)bySkillLv * (float)spiritGrade.m_fSkillRatio, true));
		int bySkillLv2 = (int)(bySkillLv + 1);
		Info.Spirit.GetSpiritPassiveLvupinfo(bySkillLv2, spiritID, ref this.m_nNeedGold);
		bool flag2 = (int)bySkillLv < Info.Account.maxLevel;
		this.txtGold.text = (flag2 ? this.m_nNeedGold.ToString() : STR.Get("UI0790"));
		UIEnabler.Set(this.txtGold.gameObject, flag2, false);
		if (flag)
		{
			UIEnabler.Set(this.btnLvUp.gameObject, this.m_skillLv < (int)this.m_nMaxLv, false);
		}
		if (showEffect)
		{
			Any3D.AddGUIEffect(this.icon.transform.FindChild("back"), "LvUpSkillMini", "LvUp", 1f);
		}
	}

	/// <summary>
	/// There is no zero-id or skill-point check here; m_skillID holds a slot index, where 0 is a
	/// valid slot.
	/// </summary>
	public void SpiritSkillLvUP()
	{
		if (Info.jAccountInfo.m_nGold < this.m_nNeedGold)
		{
			PageMgr.AddSystemMessage("UI0046", string.Empty, string.Empty, string.Empty);
			return;
		}
		if ((int)this.m_nMaxLv <= this.m_skillLv)
		{
			PageMgr.AddSystemMessage("UI0127", string.Empty, string.Empty, string.Empty);
			return;
		}
		FenviDex.JNetClient.Obj.Spirit_PassiveLvup_REQ(Info.curSelViewSpiritUID, this.m_skillID);
	}
}
