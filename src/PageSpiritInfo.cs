/*
 * The page finds its spirit through two selection fields on Info: curSpirit resolves the owned
 * record from curSelViewSpiritUID, and curSpiritID falls back to curSelOnlyViewSpiritID when
 * nothing is owned. ChangeSpiritID writes both fields and then calls RefreshSpiritInfo, which
 * rebuilds the text, the button pair and the skill rows from the dictionary entry. The summon and
 * growth commands run their checks before _ask opens the confirmation box, which carries the
 * follow-up command on its yes button. SpiritSummonFinish and SpiritFinishGrowth send the server
 * requests.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JClass;
using JDict;

/// <summary>
/// "PopupSpiritInfo": one spirit (Info.curSelViewSpiritUID when owned, else
/// Info.curSelOnlyViewSpiritID) in 3D beside its panel: name, grade, description, stones held and
/// its passive skills (SkillElt_0..). A spirit not owned yet is summoned from its stones once the
/// spirits under it are owned ("summon", asked first: "finish_summon_spirit"); an owned one grows
/// a grade with stones and gold ("growth", as Info.Checker_SpiritGrowth allows it, asked first with its gold: "finish_growth_spirit").
/// </summary>
public class PageSpiritInfo : PageWorldGUI
{
	const int SKILL_COUNT = 4;

	public static PageSpiritInfo obj;

	Text textName;
	Text textGrade;
	Text textDesc;
	Text textStone;
	GameObject objBtnSummon;
	GameObject objBtnGrowth;
	List<SkillElt> listSkillElt = new List<SkillElt>();

	/// <summary>
	/// A UID of -1 means no owned spirit is selected, so the page reads the spirit by ID only.
	/// </summary>
	JSpiritInfo curSpirit { get { return Info.curSelViewSpiritUID != -1 ? Info.GetSpiritInfo(Info.curSelViewSpiritUID) : null; } }
	short curSpiritID
	{
		get
		{
			JSpiritInfo spirit = curSpirit;
			// An owned spirit's own ID takes priority over curSelOnlyViewSpiritID.
			return spirit != null ? (short)spirit.m_sSpiritID : Info.curSelOnlyViewSpiritID;
		}
	}

	protected override void Awake()
	{
		obj = this;
		base.Awake();

		Smart.BeginSearch(this);
		Smart.IN("Board");
		textName = Smart.CHILD<Text>("Name");
		textGrade = Smart.CHILD<Text>("Grade");
		textDesc = Smart.CHILD<Text>("Desc");
		textStone = Smart.CHILD<Text>("Stone");
		objBtnSummon = Smart.CHILD("BtnSummon").gameObject;
		objBtnGrowth = Smart.CHILD("BtnGrowth").gameObject;
		// Only SKILL_COUNT rows are made, so any skills beyond the fourth in the dictionary entry
		// are never shown.
		for (int i = 0; i < SKILL_COUNT; i++)
			listSkillElt.Add(Smart.CHILD<SkillElt>("SkillElt_" + i));
		Smart.OUT();
	}

	protected override void Start()
	{
		base.Start();
		RefreshSpiritInfo(true);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
		if (!offExtraUICam)
			PageMgr.UseExtraUICam(false);
	}

	public void RefreshSpiritInfo(bool refreshModel)
	{
		DictSpiritInfo dict = Info.Spirit.GetSpirit(curSpiritID);
		// An ID missing from the dictionary leaves the panel exactly as it was.
		if (dict == null)
			return;
		JSpiritInfo spirit = curSpirit;

		// The 3D model is rebuilt only on request; Start passes true.
		if (refreshModel && world != null && world.worldGUI != null)
			world.worldGUI.SetSpirit(dict, true);

		// A spirit not owned yet shows the grade it is summoned at: its Class (Info.Checker_SpiritSummon).
		byte grade = spirit != null ? (byte)spirit.m_bySpiritGrade : dict.m_byClass;
		textName.text = dict.m_strName;
		textGrade.text = STR.Get("UI0135", grade.ToString());
		textDesc.text = dict.m_strDesc;
		textStone.text = Info.jAccountInfo.GetAmount(EMoneyType.eSpiritStone, (short)dict.m_sSpiritID).ToString();

		objBtnSummon.SetActive(spirit == null);
		objBtnGrowth.SetActive(spirit != null);

		for (int i = 0; i < listSkillElt.Count; i++)
		{
			bool has = i < dict.m_listSkill.Count;
			listSkillElt[i].gameObject.SetActive(has);
			if (!has)
				continue;
			// Owned spirits take each skill's level by index. If an entry is missing, the level
			// falls back to 1. For example, with two stored levels and three skills, the third
			// skill shows level 1.
			byte lv = (spirit != null && i < spirit.m_listPassiveLv.Count) ? (byte)spirit.m_listPassiveLv[i] : (byte)1;
			listSkillElt[i].RefreshSpiritInfo((short)dict.m_sSpiritID, (short)dict.m_listSkill[i], lv, i, grade);
		}
	}

	public void SetSpiritSkillLevel(long spiritUID, int skillIdx, byte level)
	{
		// A reply for a different spirit, or an index with no row, is ignored.
		if (spiritUID != Info.curSelViewSpiritUID || skillIdx < 0 || skillIdx >= listSkillElt.Count)
			return;
		DictSpiritInfo dict = Info.Spirit.GetSpirit(curSpiritID);
		JSpiritInfo spirit = curSpirit;
		if (dict == null || spirit == null || skillIdx >= dict.m_listSkill.Count)
			return;
		listSkillElt[skillIdx].RefreshSpiritInfo((short)dict.m_sSpiritID, (short)dict.m_listSkill[skillIdx], level, skillIdx, (byte)spirit.m_bySpiritGrade, true);
	}

	/// <summary>Shows another spirit (from the spirit slots of the page).</summary>
	public void ChangeSpiritID(short spiritID, bool refreshModel)
	{
		JSpiritInfo owned = Info.GetSpiritInfoByID(spiritID);
		// The UID is cleared to -1 when the spirit is not owned, so curSpiritID then falls back to
		// the ID stored next.
		Info.curSelViewSpiritUID = owned != null ? owned.m_nSpiritUID : -1;
		Info.curSelOnlyViewSpiritID = spiritID;
		RefreshSpiritInfo(refreshModel);
	}

	void _ask(string cmd, string text)
	{
		PageMsgBox msg_box = PageMgr.AddMsgBox();
		msg_box.SetTitle("UI0116");
		msg_box.SetText(text);
		msg_box.SetBtnYes("UI0003", cmd);
		msg_box.SetBtnNo("UI0118");
	}

	public void SpiritSummonFinish()
	{
		// Summoning sends the spirit ID, because no UID exists yet; growth sends the owned UID.
		FenviDex.JNetClient.Obj.SpiritCreate_REQ(curSpiritID);
	}

	public void SpiritFinishGrowth()
	{
		JSpiritInfo spirit = curSpirit;
		if (spirit != null)
			FenviDex.JNetClient.Obj.SpiritGrowth_REQ(spirit.m_nSpiritUID);
	}

	public override void ExcuteCommand(string cmd)
	{
		switch (cmd)
		{
			case "summon":
			{
				// The owned spirit IDs are collected fresh on each press and checked against the
				// spirits this one requires.
				List<short> owned = new List<short>();
				foreach (JSpiritInfo s in Info.jAccountInfo.m_dictSpirit.Values)
					owned.Add((short)s.m_sSpiritID);
				if (!Info.Spirit.CheckSpiritEnableCreate(curSpiritID, owned))
				{
					PageMgr.AddSystemMessage("UI0045");
					return;
				}
				_ask("finish_summon_spirit", textName.text);
				return;
			}
			case "growth":
			{
				int gold = Info.Checker_SpiritGrowth(Info.curSelViewSpiritUID, true, true);
				// A cost of zero or less opens no confirmation.
				if (gold > 0)
					_ask("finish_growth_spirit", STR.Get("UI0022") + " " + gold.ToString());
				return;
			}
		}
		// Any other command, including the confirmation replies, goes to the base page.
		base.ExcuteCommand(cmd);
	}
}
