using System.Collections.Generic;
using JClass;
using JDict;

/// <summary>
/// One planned step of PageEquipCustomUpg: the equipment slots as they would be after enchanting
/// to upgradeLevel or smelting to upgradeGrade, and what that step costs.
/// </summary>
public class EquipUpgradeInfo
{
	public Dictionary<byte, JEquipmentInfo> dictEquipInfo = new Dictionary<byte, JEquipmentInfo>();
	public byte upgradeLevel;
	public byte upgradeGrade;

	/// <summary>
	/// [0] gold, [1] red magic stones, for every slot this step raises to upgradeLevel.
	/// </summary>
	public List<int> GetReqEnchantCostList()
	{
		int gold = 0;
		int mat = 0;
		foreach (JEquipmentInfo info in dictEquipInfo.Values)
		{
			if ((short)info.m_sEnchantLevel != upgradeLevel)
				continue;
			gold += Info.Statics.GetEnchantReqGold(upgradeLevel);
			mat += Info.Statics.GetEnchantReqMat(upgradeLevel);
		}
		return new List<int> { gold, mat };
	}

	/// <summary>
	/// [0] gold, [1] step materials, [2] grade materials, to bring every slot from its state in
	/// before (a slot missing there counts from grade 0 step 0) to its state in this step.
	/// </summary>
	public List<int> GetReqSmeltCostList(Dictionary<byte, JEquipmentInfo> before)
	{
		int gold = 0;
		int stepMat = 0;
		int gradeMat = 0;
		foreach (KeyValuePair<byte, JEquipmentInfo> pair in dictEquipInfo)
		{
			int grade = 0;
			int step = 0;
			JEquipmentInfo from;
			if (before != null && before.TryGetValue(pair.Key, out from))
			{
				grade = (byte)from.m_bySmeltingGrade;
				step = (byte)from.m_bySmeltingStep;
			}
			int toGrade = (byte)pair.Value.m_bySmeltingGrade;
			int toStep = (byte)pair.Value.m_bySmeltingStep;
			while (grade < toGrade || (grade == toGrade && step < toStep))
			{
				JDictEquipSmeltingInfo cur = Info.Item.GetEquipSmeltingInfo((byte)grade);
				if (cur == null)
					break;
				if (step < cur.m_byStep && (grade < toGrade || step < toStep))
				{
					gold += cur.m_nStepUpReqGold;
					stepMat += cur.m_sStepUpReqMat;
					++step;
					continue;
				}
				JDictEquipSmeltingInfo next = Info.Item.GetEquipSmeltingInfo((byte)(grade + 1));
				if (next == null)
					break;
				gold += next.m_nGradeUpReqGold;
				gradeMat += next.m_sGradeUpReqMat;
				++grade;
				step = 0;
			}
		}
		return new List<int> { gold, stepMat, gradeMat };
	}
}
