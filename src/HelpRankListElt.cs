/*
 * Shows reward lists for ranks 1 to 3 on a help page. Each RankReward wraps one RankReward child
 * with a rank text and four MoneyInfo slots. HelpRankListElt picks the reward source from the
 * shared Info.byHelpContent and fills the three rows. When set_info returns false, the row
 * collapses to zero height and hides.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JDict;
using JClass;

public class RankReward
{
	Text				m_txtRank;
	MoneyInfo[]			m_rewards			= new MoneyInfo[4];

	public void
	Init( Transform tr )
	{
		m_txtRank		= Any.CHILD<Text>( tr, "Text" );
		
		for ( int i = 0 ; i < m_rewards.Length ; ++ i )
		{
			m_rewards[i]	= Any.CHILD<MoneyInfo>( tr, "MoneyInfo" + ( i + 1 ) );
		}
	}

	public void
	Set( int nRank, List<JRewardInfo> listRewards )
	{
		// A rank of zero or below shows "-".
		m_txtRank.text		= STR.Get( "UI0474", nRank > 0 ? nRank.ToString() : "-" );

		bool	bMiddle = false;
		// Reads listRewards by index up to four, or fewer when the list is shorter.
		for ( int i = 0 ; i < m_rewards.Length && i < listRewards.Count ; ++ i )
		{
			// Slots are fixed by type: cubic goes to slot 0, gold to slot 3, and other types go
			// first to slot 2, then slot 1; e.g. [gold, item, item] fills slots 3, 2 and 1.
			switch ( listRewards[i].m_eMoneyType )
			{
			case EMoneyType.eCubic:		m_rewards[0].Set( listRewards[i] );	break;
			case EMoneyType.eGold:		m_rewards[3].Set( listRewards[i] );	break;
			default:
				{
					int		nIdx		= bMiddle ? 1 : 2;
					m_rewards[nIdx].Set( listRewards[i] );	
					bMiddle				= true;
				}
				break;
			}
		}
	}
}

public class HelpRankListElt
	: HelpElt
{
	// -------------------------------------
	// inner var

	Text				txtTitle;
	RankReward[]		rankReward		= new RankReward[ 3 ];

	// -------------------------------------
	protected override void
	Awake()
	{
		base.Awake();

		Smart.BeginSearch( this );		//Smart_____

		for ( int i = 0 ; i < rankReward.Length ; ++ i )
		{
			rankReward[i]		= new RankReward();
			rankReward[i].Init( Smart.CHILD("RankReward" + (i+1) ) );
		}

		txtTitle			= Smart.CHILD<Text>( "Text" );
	}

	public override void
	SetInfo( JDictHelpInfo info )
	{
		base.SetInfo( info );
		
		if (! set_info(info))
		{
			rtThis.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, 0 );
			gameObject.SetActive( false );
		}
	}

	bool set_info( JDictHelpInfo info )
	{
		switch ( (EHelpType)Info.byHelpContent )
		{
		case EHelpType.eArena:
			// Arena rewards need the arena page to be open; otherwise the row hides. Unlisted help
			// types return true without filling any rows.
			if ( PageArena.obj == null ) return false;
			for ( int rank = 1 ; rank <= 3 ; ++ rank )
			{
				List<JRewardInfo>	listRewards		= Info.Reward.GetArenaRewards( rank );
				rankReward[ rank - 1 ].Set( rank, listRewards );
			}
			break;
		case EHelpType.eLenus:
			for ( int rank = 1 ; rank <= 3 ; ++ rank )
			{
				List<JRewardInfo>	listRewards		= Info.Reward.GetLenusRewards( 13, rank );	//13, 12, 11, ...
				rankReward[ rank - 1 ].Set( rank, listRewards );
			}
			break;
		case EHelpType.eTower:
			txtTitle.text	= STR.Get( "UI1436" );
			for ( int rank = 1 ; rank <= 3 ; ++ rank )
			{
				List<JRewardInfo>	listRewards		= Info.Reward.GetTowerRewards( rank );
				rankReward[ rank - 1 ].Set( rank, listRewards );
			}
			break;
		case EHelpType.eLettiArena:
			txtTitle.text	= STR.Get( string.Empty );
			for ( int rank = 1 ; rank <= 3 ; ++ rank )
			{
				List<JRewardInfo>	listRewards		= Info.Reward.GetLettiRewards( rank );
				rankReward[ rank - 1 ].Set( rank, listRewards );
			}
			break;
		}

		return true;
	}
}
