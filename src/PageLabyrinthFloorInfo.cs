using UnityEngine;
using UnityEngine.UI;
using FenviDex;
using JDict;

/// <summary>
/// Floor popup ("PopupLabyrinthFloorInfo") of one labyrinth card: name, floor, description and
/// clear reward; "start" enters the labyrinth (LabyrinthStart_REQ, whose reply loads the field)
/// and "sweep" clears a floor cleared before, below the top floor (SweepLabyrinthFinish_REQ).
/// </summary>
public class PageLabyrinthFloorInfo : PageTiny
{
	public static PageLabyrinthFloorInfo obj;

	Text m_txtName;
	Text m_txtFloor;
	Text m_txtDesc;
	Text m_txtPoint;
	Text m_txtSweepCost;
	GameObject m_objBtnSweep;

	JDictLabyrinthInfo m_info;

	protected override void Awake()
	{
		base.Awake();
		obj = this;

		Smart.BeginSearch(this);
		Smart.IN("Board");
		m_txtName = Smart.CHILD<Text>("Name");
		m_txtFloor = Smart.CHILD<Text>("Floor");
		m_txtDesc = Smart.CHILD<Text>("Desc");
		m_txtPoint = Smart.CHILD<Text>("Point");
		m_txtSweepCost = Smart.CHILD<Text>("BtnSweep/Cost");
		m_objBtnSweep = Smart.CHILD("BtnSweep").gameObject;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	public void SetFloorInfo(JDictLabyrinthInfo info)
	{
		m_info = info;
		if (info == null)
			return;

		m_txtName.text = info.m_strName;
		m_txtFloor.text = info.m_byFloor.ToString();
		m_txtDesc.text = info.m_strDesc;
		m_txtPoint.text = info.m_nClearLabyrinthPoint.ToString();

		int cost = Info.Labyrinth.GetSweepCost(info.m_sLbyID);
		bool canSweep = cost >= 0 && info.m_byFloor < Info.labyrinthProg.lbyMaxFloor && PageLabyrinth.CheckSweepable(info.m_sLbyID);
		m_objBtnSweep.SetActive(canSweep);
		m_txtSweepCost.text = cost.ToString();
	}

	public override void ExcuteCommand(string cmd)
	{
		switch (cmd)
		{
			case "start":
				if (m_info != null)
				{
					// The field's world reads the party type of the last battle (World.Startup.cs): it is the labyrinth's from here.
					World.partyType = PartyType.Labyrinth;
					JNetClient.Obj.LabyrinthStart_REQ(m_info.m_sLbyID);
				}
				break;
			case "sweep":
				if (m_info != null)
					JNetClient.Obj.SweepLabyrinthFinish_REQ(m_info.m_sLbyID);
				break;
			default:
				base.ExcuteCommand(cmd);
				break;
		}
	}
}
