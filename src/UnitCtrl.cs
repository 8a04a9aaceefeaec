/*
 * Removes itself once the owner's cat differs from the value captured at Start; subclasses call
 * base.Update before their own logic.
 */
using UnityEngine;

public class UnitCtrl : MonoBehaviour
{
	// @parameter
	[HideInInspector]	public UnitBattle owner;
	[HideInInspector]	public EventSys.EventKey key;
	private UnitBase.AniCat cat;

	protected virtual void Start()
	{
		cat = owner.cat;
	}
	protected virtual void Update()
	{
		// @서클클릭으로 인한 unit 변경사항
		if(owner.cat != cat)
		{
			Destroy(this);
			return;
		}
	}
}
