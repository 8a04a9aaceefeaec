/*
 * Base class for help-page rows: it caches its RectTransform, leaves SetInfo empty for subclasses
 * and reports the current rect height.
 */
using UnityEngine;
using JDict;

public class HelpElt
	: MonoBehaviour
{
	protected RectTransform		rtThis;

	// --------------------------------------------
	protected virtual void
	Awake()
	{
		rtThis		= (RectTransform)transform;
	}

	public virtual void
	SetInfo( JDictHelpInfo info )
	{
	}

	public virtual float
	GetHeight()
	{
		return rtThis.rect.height;
	}
}
