/*
 * Lets the player pick one unit from a choice reward. Awake reads the first consume item of the
 * choice-reward type, treats its value as a random box ID and fills one name, count and icon slot
 * per reward. GetRewardUnit then sends the toggled slot's unit together with that item's ID. The
 * page closes itself if no such item exists or the box can't be read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JDict;
using ContainerSys;

public class PageSelectRewardUnit : PageTiny
{
	public static PageSelectRewardUnit obj;

	public Text[] names;
	public Text[] cnts;
	public Image[] imgs;
	public Toggle[] toggles;

	private short consumeItemID = -1;
	private short randomBoxID = -1;
	private List<short> listUnit = new List<short>();

	private void OnEnable()
	{
		PageSelectRewardUnit.obj = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (PageSelectRewardUnit.obj == this)
			PageSelectRewardUnit.obj = null;
	}

	protected override void Awake()
	{
		base.Awake();

		_set_info();
	}

	private void _set_info()
	{
		var myConsumItems = Info.ConsumeItem.GetConsumeItemListByType(EConsumeItemType.eChoiceReward);
		if (myConsumItems.Count <= 0)
		{
			PageMgr.RemoveTop(this);
			return;
		}
		consumeItemID = myConsumItems[0].m_sConsumeItemID;
		// The item's m_nValue is read as a random box ID and narrowed to short.
		randomBoxID = (short)myConsumItems[0].m_nValue;

		JDictRandomBoxInfo randomBoxInfo = null;
		if (false == Info.RandomBox.GetRandomBoxInfo(randomBoxID, ref randomBoxInfo))
		{
			PageMgr.RemoveTop(this);
			return;
		}
		var rewards = randomBoxInfo.m_listRandomBoxRewardInfo;
		for (int i = 0; i < rewards.Count; ++i)
		{
			var unitID = rewards[i].m_sRewardID;

			var unit = Info.Unit.GetUnit(unitID);
			// Skipped units leave a gap in the UI slots and a -1 placeholder in listUnit, so toggles
			// stay aligned with listUnit; rewards must not outnumber names, cnts and imgs.
			if (unit == null)
			{
				listUnit.Add(-1);
				continue;
			}

			names[i].text = unit.m_strName;
			cnts[i].text = "x" + rewards[i].m_nMaxCnt.ToString();
			imgs[i].sprite = ContainerSys.TexContainer.single.GetSprite(unit.m_strIcon + "_F");
			listUnit.Add(unitID);
		}
	}
	public void GetRewardUnit()
	{
		short idx = -1;
		for (int i = 0; i < toggles.Length; ++i)
		{
			if (toggles[i].isOn == false)
				continue;

			// The first toggle that is on decides; a -1 placeholder there gets the same message as
			// choosing nothing.
			idx = listUnit[i];
			break;
		}
		if (idx == -1)
		{
			PageMgr.AddSystemMessage("UI2268", string.Empty, string.Empty, string.Empty);
			return;
		}

		JClass.JResultRandomBoxInfo resultInfo = new JClass.JResultRandomBoxInfo(JDict.ERandomBoxRewardType.eUnitPiece, idx, -1);
		// consumeItemID is still -1 only if setup stopped early.
		if(consumeItemID != -1)
			FenviDex.JNetClient.Obj.ChoiceReward_REQ(consumeItemID, resultInfo);
	}
}
