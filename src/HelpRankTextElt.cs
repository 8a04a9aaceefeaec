/*
 * Writes the viewer's rank for arena, Lenus or Letti arena into the Rank text, choosing by
 * Info.byHelpContent; other help types collapse the row to zero height and hide it.
 */
using UnityEngine;
using UnityEngine.UI;
using JDict;

public class HelpRankTextElt
	: HelpElt
{
	// -------------------------------------
	// inner var

	Text		textRank;

	// -------------------------------------
	protected override void
	Awake()
	{
		base.Awake();
		
		Smart.BeginSearch( this );		//Smart_____
		
		textRank		= Smart.CHILD<Text>( "Rank" );
	}

	public override void
	SetInfo( JDictHelpInfo info )
	{
		switch ( (EHelpType)Info.byHelpContent )
		{
		case EHelpType.eArena:
			// With the arena page closed, the text is left unchanged.
			if( PageArena.obj != null )
			{
				textRank.text		= PageArena.jMyInfo.m_nRank.ToString();
			}
			break;
		case EHelpType.eLenus:
			textRank.text		= Info.lenusMyRankInfo.m_nRank.ToString();
			break;
		case EHelpType.eLettiArena:
			textRank.text		= PageLettiArena.myRank.ToString();
			break;
		default:
			rtThis.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, 0 );
			gameObject.SetActive( false );
			return;
		}		
	}
}
