/*
 * Sets its Text child to the localised help description, and keeps HelpElt's height taken from the
 * current rect.
 */
using UnityEngine;
using UnityEngine.UI;
using JDict;

public class HelpTitleElt
	: HelpElt
{
	// -------------------------------------
	// inner var

	Text			textTitle;

	// -------------------------------------
	protected override void
	Awake()
	{
		base.Awake();
		
		Smart.BeginSearch( this );		//Smart_____
		
		textTitle		= Smart.CHILD<Text>( "Text" );
	}

	public override void
	SetInfo( JDictHelpInfo info )
	{
		textTitle.text	= STR.Get( info.m_strDesc );
	}
}
