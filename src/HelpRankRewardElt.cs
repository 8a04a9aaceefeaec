/*
 * Shows the viewer's own rank reward for the current help type in up to four MoneyInfo slots, and
 * reveals the "empty" child when there are no rewards. Unsupported help types collapse the row to
 * zero height and hide it.
 */
using System.Collections.Generic;
using UnityEngine;
using JDict;
using JClass;

public class HelpRankRewardElt
	: HelpElt
{
	// -------------------------------------
	// inner var

	GameObject		empty;			
	MoneyInfo[] moneyInfos = new MoneyInfo[ 4 ];

	// -------------------------------------
	protected override void
	Awake()
	{
		base.Awake();

		Smart.BeginSearch( this );		//Smart_____

		for ( int i = 0 ; i < 4 ; ++ i )
		{
			moneyInfos[i]		= Smart.CHILD<MoneyInfo>( "MoneyInfo" + ( i + 1 ) );
		}

		empty				= Smart.CHILD( "empty" ).gameObject;
		empty.SetActive( false );
	}

	public override void
	SetInfo( JDictHelpInfo info )
	{
		List<JRewardInfo>		listInfo	= new List<JRewardInfo>();

		switch ( (EHelpType)Info.byHelpContent )
		{
		case EHelpType.eArena:
			// With the arena page closed, the empty list falls through and the empty marker is
			// shown.
			if ( PageArena.obj == null ) break;

			listInfo	= Info.Reward.GetArenaRewards( PageArena.jMyInfo.m_nRank );
			break;
		case EHelpType.eLenus:
			listInfo	= Info.Reward.GetLenusRewards( Info.lenusMyRankInfo.m_byLeague, Info.lenusMyRankInfo.m_nRank );
			break;
		case EHelpType.eLettiArena:
			if ( PageLettiArena.obj == null ) break;

			listInfo	= Info.Reward.GetLettiRewards( PageLettiArena.myRank );
			break;
		default:
			rtThis.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, 0 );
			gameObject.SetActive( false );
			return;
		}
		
		// Slots beyond the list length are hidden; e.g. two rewards hide slots 3 and 4.
		for ( int i = 0 ; i < moneyInfos.Length ; ++ i )
		{
			if ( i >= listInfo.Count )
			{
				moneyInfos[i].gameObject.SetActive( false );
			}
			else
			{
				moneyInfos[i].Set( listInfo[ i ] );
			}
        }

		if ( listInfo.Count <= 0 )
		{
			empty.gameObject.SetActive( true );
		}
	}	
}
