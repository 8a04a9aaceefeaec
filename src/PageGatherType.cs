/*
 * Lets the player pick a gathering type, storing 0 for gold or 1 for exp on PageDwarvenMine, then
 * opens the DwarvenMine party setup and closes itself.
 */
using JClass;
using JDefine;
using JEvtSys;
using UnityEngine;

/// <summary>
/// 채굴 유형 선택 페이지(광물/경험치)
/// </summary>
public class PageGatherType : PageTiny
{
	public static PageGatherType obj;

	void OnEnable()
	{
		obj = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (PageGatherType.obj == this)
		{
			obj = null;
		}
	}

	public void SelectGold()
	{
		PageDwarvenMine.obj.selectedGatherType = 0;
		Info.OpenPageSetParty(PartyType.DwarvenMine);
		PageMgr.RemoveTop(this);
	}

	public void SelectExp()
	{
		PageDwarvenMine.obj.selectedGatherType = 1;
		Info.OpenPageSetParty(PartyType.DwarvenMine);
		PageMgr.RemoveTop(this);
	}
}
