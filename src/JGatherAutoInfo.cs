using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class JGatherAutoInfo//채집 자동정보.
{
	public Boolean m_bAuto;//자동 채집 여부
	public Boolean m_bGold;//골드 채집 여부
	public Boolean m_bExp;//경험치 채집 여부.
	public Boolean m_bBattleScore;//전투력 채집 여부.

	public int m_nSearchGold;//이미 골드 찾음.
	public int m_nSearchExp;//이미 경험치 찾음.
	public int m_nSearchBattleScore;//이미 전투력 찾음.

	public Int16 m_sTryCount;//횟수
	public Int16 m_sSuccessCount;//성공 횟수
	
	public List<JClass.JRewardInfo> rewardInfo;
	
	public JGatherAutoInfo() {
		Init();
	}
	
	public void Init() {
		m_bAuto = false;
		m_bGold = false;
		m_bExp = false;
		m_bBattleScore = false;

		// -1 marks not found yet.
		m_nSearchGold = -1;
		m_nSearchExp = -1;
		m_nSearchBattleScore = -1;
		
		m_sTryCount = 0;
		m_sSuccessCount = 0;
		
		if(rewardInfo == null) {
			rewardInfo = new List<JClass.JRewardInfo>();
		}else{
			rewardInfo.Clear();
		}
	}

	/// <summary>
	/// Cubic merges into one running entry, while gold or an item always appends a new entry, so
	/// the list grows with each call. info must be non-null.
	/// </summary>
	public void GetAddRewardInfo(int gold, int cubic, JClass.JConsumeItemInfo info) {//보상정보 갱신.
		Boolean tempIs = false;
		for(int i = 0; i < rewardInfo.Count; i++) {
			if(rewardInfo[i].m_eMoneyType == JClass.EMoneyType.eCubic) {
				rewardInfo[i].m_nRewardValue += cubic;
				tempIs = true;
				break;
			}
		}

		if(!tempIs) {
			rewardInfo.Add(new JClass.JRewardInfo((Byte)EGiftTable.Cubic, -1, cubic));
		}
		// Item ID -1 means no item, so gold is recorded; otherwise gold is ignored.
		if(info.m_sConsumeItemID == -1) {
			rewardInfo.Add(new JClass.JRewardInfo((Byte)EGiftTable.Gold, -1, gold));
		}else{
			rewardInfo.Add(new JClass.JRewardInfo((Byte)EGiftTable.Item, info.m_sConsumeItemID, info.m_nConsumeItemCnt));
		}
		
	}
}
