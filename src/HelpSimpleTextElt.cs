/*
 * Shows a help description formatted with the viewer's rank for the current help type, then
 * resizes both the text and the row to fit.
 */
using UnityEngine;
using UnityEngine.UI;
using JDict;

public class HelpSimpleTextElt
	: HelpElt
{
	// -------------------------------------
	// inner var

	Text			textDesc;

	// -------------------------------------
	protected override void
	Awake()
	{
		base.Awake();

		Smart.BeginSearch( this );		//Smart_____

		textDesc		= Smart.CHILD<Text>( "Text" );
	}

	public override void
	SetInfo( JDictHelpInfo info )
	{
		string		rankDesc		= string.Empty;

		switch ( (EHelpType)Info.byHelpContent )
		{
		case EHelpType.eArena:
			if( PageArena.obj != null )
			{
				rankDesc = PageArena.jMyInfo.m_nRank.ToString();
			}
			break;
		case EHelpType.eLenus:
			rankDesc	= Info.lenusMyRankInfo.m_nRank.ToString();
			break;
		case EHelpType.eLettiArena:
			rankDesc	= PageLettiArena.myRank.ToString();
			break;
		}

		// Unlisted types and a closed arena page pass an empty rank into the format.
		textDesc.text	= STR.Get( info.m_strDesc, rankDesc );
		// Adds 16 units of padding to the preferred height, and the row uses the same height; e.g.
		// a preferred height of 100 makes both 116.
		textDesc.rectTransform.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, textDesc.preferredHeight+16 );

		rtThis.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, textDesc.preferredHeight+16 );
	}
}
