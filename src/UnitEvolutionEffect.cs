/*
 * Plays a short unit or spirit effect sequence and then removes its own GameObject. Each Show
 * method starts one coroutine. It fires named effects on the info page's world GUI and on the page
 * itself, waits two seconds of scaled time, and then opens the evolution popup in the matching
 * mode. The unit create sequence instead shows the unit description, and the spirit create
 * sequence opens nothing. The static obj points at the instance most recently enabled.
 */
using UnityEngine;
using System.Collections;
using JDict;
using JClass;

public class UnitEvolutionEffect : MonoBehaviour
{
	public static	UnitEvolutionEffect	obj;

	private	void	OnEnable()
	{
		// obj is overwritten on every enable and is not cleared here, even after Destroy.
		obj	=	this;
	}
	public void		ShowGrowthEffect()
	{
		StartCoroutine(OpenGrowthInfo());
	}
	public void		ShowPromotionEffect()
	{
		StartCoroutine(OpenPromotionInfo());
	}
	public void		ShowCreateEffect()
	{
		StartCoroutine(OpenUnitCreate() );
	}
	public void		ShowAwakenEffect()
	{
		StartCoroutine(OpenAwakenInfo());
	}

	IEnumerator OpenGrowthInfo()
	{
		PageUnitInfo.obj.world.worldGUI.ShowEffect("UpgradeIn");
		PageUnitInfo.obj.ShowEffect("Upgrade", "Upgrade", true);
		// WaitForSeconds uses scaled time, so this delay changes with Time.timeScale.
		yield return new WaitForSeconds(2.0f);
		PageUnitEvolution		page	=	(PageUnitEvolution)PageMgr.Add("PopupUnitEvolution");
		page.SetForGrowth();
		Destroy(this.gameObject);
		yield break;
	}
	IEnumerator OpenPromotionInfo()
	{
		PageUnitInfo.obj.world.worldGUI.ShowEffect("GrowUpIn");
		PageUnitInfo.obj.ShowEffect("GrowUp", "GrowUp", false);
		yield return new WaitForSeconds(2.0f);
		PageUnitEvolution		page	=	(PageUnitEvolution)PageMgr.Add("PopupUnitEvolution");
		page.SetForPromotion();
		Destroy(this.gameObject);
		yield break;
	}
	IEnumerator OpenAwakenInfo()
	{
		// Any message box and piece-info page are closed before the coroutine waits for the world
		// GUI to be ready and active.
		if(PageMsgBox.obj)		PageMgr.RemoveTop(PageMsgBox.obj);
		if(PageUnitPieceInfo.obj) PageMgr.RemoveTop(PageUnitPieceInfo.obj);
		while(!PageUnitInfo.obj.world.worldGUI.unitReadyEff)
		{
			yield return null;
		}
		while(!PageUnitInfo.obj.world.worldGUI.gameObject.activeSelf)
		{
			yield return null;
		}
		PageUnitInfo.obj.world.worldGUI.ShowEffect("UpgradeIn");
		PageUnitInfo.obj.ShowEffect("Upgrade", "Upgrade", true);
		yield return new WaitForSeconds(2.0f);
		PageMgr.Add("PopupUnitEvolution");
		PageUnitEvolution.obj.SetForAwaken();
		Destroy(this.gameObject);
		yield break;
	}
	IEnumerator OpenUnitCreate()
	{
		// Waits frame by frame until the page, its world and its world GUI all exist.
		while(PageUnitInfo.obj == null || PageUnitInfo.obj.world == null || PageUnitInfo.obj.world.worldGUI == null)
		{
			yield return null;
		}
		PageUnitInfo.obj.world.worldGUI.ShowEffect("RessurectionIn");
		PageUnitInfo.obj.ShowEffect("Ressurection", "Ressurection", false);
		yield return new WaitForSeconds(2.0f);
		PageUnitInfo.obj.ViewUnitDescription();
		Destroy(this.gameObject);
		yield break;
	}

	// 용신 생성 이펙트.
	public void ShowSpiritCreateEffect() {
		StartCoroutine(this.OpenSpiritCreate());
	}
	// 용신 강화 이펙트.
	public void ShowSpiritGrowthEffect() {
		StartCoroutine(this.OpenSpiritGrowthInfo());
	}

	IEnumerator OpenSpiritCreate()
	{
		while(PageSpiritInfo.obj == null || PageSpiritInfo.obj.world == null || PageSpiritInfo.obj.world.worldGUI == null)
		{
			yield return null;
		}
		PageSpiritInfo.obj.world.worldGUI.ShowEffect("RessurectionIn");
		PageSpiritInfo.obj.ShowEffect("Ressurection", "Ressurection", false);
		// Spirit creation opens no follow-up page after its effect.
		yield return new WaitForSeconds(2.0f);
		Destroy(this.gameObject);
		yield break;
	}
	IEnumerator OpenSpiritGrowthInfo()
	{
		PageSpiritInfo.obj.world.worldGUI.ShowEffect("UpgradeIn");
		PageSpiritInfo.obj.ShowEffect("Upgrade", "Upgrade", true);
		yield return new WaitForSeconds(2.0f);
		PageUnitEvolution		page	=	(PageUnitEvolution)PageMgr.Add("PopupUnitEvolution");
		page.SetForSpiritGrowth();
		Destroy(this.gameObject);
		yield break;
	}


}
