/*
 * Adds up drops and money from several quest receipts into one result, with a state value that the
 * caller keeps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class QuestReceiptInfo
{
	public enum EQuestRecvState
	{
		eNone = 0,
		eReceive,
		eWaitReceive,
		eBreak,
	}

	/// <summary>
	/// Init leaves this untouched, so the caller resets it itself.
	/// </summary>
	public EQuestRecvState state;
	private JClass.JDropInfo		m_jResultDropInfo	= new JClass.JDropInfo();
	private List<JClass.JMoneyInfo> m_listResultMoneyInfo	= new List<JClass.JMoneyInfo>();

	public JClass.JDropInfo GetDropInfo
	{
		get { return this.m_jResultDropInfo; }
	}
	public List<JClass.JMoneyInfo> GetListMoneyInfo
	{
		get { return this.m_listResultMoneyInfo; }
	}

	/// <summary>
	/// Swaps in empty totals so a new round starts from zero.
	/// </summary>
	public void Init()
	{
		m_jResultDropInfo		= new JClass.JDropInfo();
		m_listResultMoneyInfo	= new List<JClass.JMoneyInfo>();	
	}

	/// <summary>
	/// True if anything dropped or any money was collected.
	/// </summary>
	public bool IsDrop()
	{
		return m_jResultDropInfo.isDrop == true || m_listResultMoneyInfo.Count > 0;
	}

	/// <summary>
	/// Money of a reward type already held is added into the existing entry: exp 30 merged with exp
	/// 20 gives one exp entry of 50. New types are appended. The drop info is merged last.
	/// </summary>
	public void Merge(JClass.JDropInfo dropInfo, List<JClass.JMoneyInfo> listMoneyInfo)
	{
		for (int i = 0; i < listMoneyInfo.Count; i++)
		{
			JClass.JMoneyInfo moneyInfo = listMoneyInfo[i];
			bool isExist = false;
			for (int j = 0; j < m_listResultMoneyInfo.Count; ++j)
			{
				if (moneyInfo.m_byRewardType == m_listResultMoneyInfo[j].m_byRewardType)
				{
					m_listResultMoneyInfo[j].m_nGetValue += moneyInfo.m_nGetValue;
					m_listResultMoneyInfo[j].m_nRewardValue += moneyInfo.m_nRewardValue;
					isExist = true;
					break;
				}
			}

			if (isExist)
				continue;

			m_listResultMoneyInfo.Add(moneyInfo);
		}

		m_jResultDropInfo.Merge(dropInfo);
	}
}
