/*
 * Fills a guild raid start screen with three party cards: card 0 always holds the local player's
 * team, and cards 1 and 2 take helpers picked from a scrolling list. SetInfo sorts the helpers,
 * fills the cards and spawns the list rows. ClickUser and ClickParty move helpers into and out of
 * cards 1 and 2 and keep each row's selection in step. StartRaid sends the account UIDs of cards 1
 * and 2, with -1 for an empty card.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using JClass;
using UtilSys;

public class PageGuildRaidJoinUser : PageTiny
{
	public static PageGuildRaidJoinUser obj;

	class PartyInfo
	{
		/// <summary>
		/// -1 marks an empty card.
		/// </summary>
		public int account_uid;
		public Text team;
		public Text nick;
		public List<DynamicSlot> listParty;
		public Button btn;

		public PartyInfo()
		{
			account_uid = -1;
			listParty = new List<DynamicSlot>();
		}
	}

	private PartyInfo[] listJoinParty = new PartyInfo[3];

	public GameObject objEmptyDesc;
	public RectTransform rtScrollRect;

	private List<GuildRaidJoinUserElt> listUserElt = new List<GuildRaidJoinUserElt>();

	void OnEnable()
	{
		obj = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if( obj == this ) obj = null;
	}

	protected override void Awake()
	{
		base.Awake();

		// Navigation descends into Board/Left; each IN is matched by an OUT, including the
		// per-card "Party" step inside the loop.
		Smart.BeginSearch(this);
		Smart.IN("Board");
		Smart.IN("Left");
		for( int i=0; i<listJoinParty.Length; ++i)
		{
			PartyInfo pi = new PartyInfo();
			pi.team = Smart.CHILD<Text>("Icon" + i +"/Team");
			// Card 0 gets the UI1792 label and the others get UI1793 with their number.
			pi.team.text = ( i == 0 ? STR.Get("UI1792") : STR.Get("UI1793", i.ToString() ) );
			{
				var obj_name = "Party" + i;
				pi.btn = Smart.CHILD<Button>(obj_name);
				Smart.IN( obj_name);
				pi.nick = Smart.CHILD<Text>("Title/Nick");
				for( int j=0; j<3; ++j)
				{
					var party = Smart.CHILD<DynamicSlot>("Party/Unit" + (j+1));
					party.SetBtnEnable( false);
					pi.listParty.Add( party);
				}
				Smart.OUT();
			}
			listJoinParty[i] = pi;
		}
		Smart.OUT();
		Smart.OUT();
	}

	public void SetInfo( List<JGuildRaidHelperInfo> listUser)
	{
		// Sorts by account exp, highest first; List.Sort gives tied entries no fixed order.
		listUser.Sort( delegate(JGuildRaidHelperInfo x, JGuildRaidHelperInfo y)
					   {
							if( x.m_nAccountExp > y.m_nAccountExp)
								return -1;
							else if( x.m_nAccountExp < y.m_nAccountExp)
								return 1;
							return 0;
						});

		JGuildRaidHelperInfo myInfo = _make_my_info();
		for( int i=0; i<listJoinParty.Length; ++i)
		{
			_refresh_party_info( i, i == 0 ? myInfo : null);
		}
		_set_user_list( listUser);
	}

	private JGuildRaidHelperInfo _make_my_info()
	{
		JGuildRaidHelperInfo jMyInfo = new JGuildRaidHelperInfo();
		jMyInfo.m_strNick = Info.jAccountInfo.m_strNick;
		jMyInfo.m_nAccountExp = Info.jAccountInfo.m_nExp;
		// The three units come from the arena-team view of the current party list.
		JUnitInfo JUnit = Info.GetUnitInfo( Info.partyList.GetPartyAsArenaTeam().m_nUnitUID1, false);
		jMyInfo.m_listUnitMinInfo.Add( JUnit);
		JUnit = Info.GetUnitInfo( Info.partyList.GetPartyAsArenaTeam().m_nUnitUID2, false);
		jMyInfo.m_listUnitMinInfo.Add( JUnit);
		JUnit = Info.GetUnitInfo( Info.partyList.GetPartyAsArenaTeam().m_nUnitUID3, false);
		jMyInfo.m_listUnitMinInfo.Add( JUnit);
		return jMyInfo;
	}

	private void _refresh_party_info( int idx, JGuildRaidHelperInfo jInfo)
	{
		if( idx >= listJoinParty.Length)
			return;

		PartyInfo pi = listJoinParty[idx];
		// All slots are cleared first, so a helper with fewer units leaves the trailing slots
		// empty.
		for( int i=0; i<pi.listParty.Count; ++i)
		{
			pi.listParty[i].Init();
		}

		if( jInfo == null)
		{
			pi.account_uid = -1;
			pi.nick.text = STR.Get("UI1794");
			return;
		}
		pi.account_uid = jInfo.m_nAccountUID;

		string sLv = Info.Account.GetAccountLv( jInfo.m_nAccountExp).ToString();
		// The account level is drawn in yellow rich text ahead of the nickname.
		pi.nick.text = "<color='#ffdd00'>" + STR.Get("UI0135", sLv) + "</color> " + jInfo.m_strNick;

		for( int i=0; i<pi.listParty.Count; ++i)
		{
			if( i >= jInfo.m_listUnitMinInfo.Count)
				break;

			JUnitMinInfo u = jInfo.m_listUnitMinInfo[i];
			byte uLv = (byte)Info.Unit.GetUnitLv( (int)u.m_nUnitExp);
			JUnitCompact unit = new JUnitCompact( (short)u.m_sUnitID, uLv, (byte)u.m_byUnitGrade, (byte)u.m_byUpgStep, (byte)u.m_byAwakenGrade);
			pi.listParty[i].SetUnitCompactInfo( unit);
		}
	}

	private void _set_user_list( List<JGuildRaidHelperInfo> listUser)
	{
		objEmptyDesc.SetActive( listUser.Count == 0);

		if( listUser.Count == 0)
			return;

		// At least three rows are built, and rows past the list get null info. With a row height
		// of 100, row centers fall at -55, -155 and -255, the last posY is -310, and the content
		// height becomes 310.
		int nMaxEltCnt = Mathf.Max( 3, listUser.Count);
		float posY = 0;
		for( int i=0; i<nMaxEltCnt; ++i)
		{
			GameObject objElt = (GameObject)GameObject.Instantiate( UIContainer.single.Get("GuildRaidJoinUserElt"));
			objElt.name = "Elt" + i;

			RectTransform rt = (RectTransform)objElt.transform;

        	rt.SetParent( rtScrollRect);
        	rt.InitTransform();

			rt.anchorMin = new Vector2( 0.5f, 1);
        	rt.anchorMax = new Vector2( 0.5f, 1);
			rt.anchoredPosition = new Vector2( 0, -(i+0.5f) * rt.rect.height - 5);

			GuildRaidJoinUserElt elt = rt.GetComponent<GuildRaidJoinUserElt>();
			if( i < listUser.Count)
			{
				elt.SetInfo( listUser[i]);
			}
			else
			{
				elt.SetInfo( null);
			}

			listUserElt.Add( elt);

			posY = rt.anchoredPosition.y - rt.rect.height*0.5f - 5;
		}

		rtScrollRect.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, -posY);
	}

	public void ClickUser( JGuildRaidHelperInfo jInfo)
	{
		int empty_idx = -1;
		// Scans card 2 and then card 1, so the lowest empty card wins. If the helper is already in
		// a card, that card is emptied and nothing is added, which makes a click toggle the
		// helper.
		for( int i=listJoinParty.Length-1; i>0; --i)
		{
			if( listJoinParty[i].account_uid == -1)
				empty_idx = i;

			if( listJoinParty[i].account_uid == jInfo.m_nAccountUID)
			{
				_refresh_party_info( i, null);
				empty_idx = -1;
				break;
			}
		}

		if( empty_idx != -1)
		{
			_refresh_party_info( empty_idx, jInfo);
		}

		for( int i=0; i<listUserElt.Count; ++i)
		{
			if( listUserElt[i].IsCompareUID( jInfo.m_nAccountUID) == false)
				continue;

			// The row is selected only when the helper was just added; a removal, or no free card,
			// deselects it.
			listUserElt[i].Select( empty_idx != -1);
			break;
		}
	}

	public void ClickParty( int party_idx)
	{
		int acc_uid = -1;
		// The loop stops before index 0, so card 0 can never be cleared and a click on it does
		// nothing.
		for( int i=listJoinParty.Length-1; i>0; --i)
		{
			if( i == party_idx)
			{
				acc_uid = listJoinParty[i].account_uid;
				_refresh_party_info( i, null);
			}
		}

		if( acc_uid == -1)
			return;

		for( int i=0; i<listUserElt.Count; ++i)
		{
			if( listUserElt[i].IsCompareUID( acc_uid) == false)
				continue;

			listUserElt[i].Select( false);
			break;
		}
	}

	public void StartRaid()
	{
		List<int> AssistList = new List<int>();
		// Only cards 1 and 2 are sent; card 0 is the local player.
		for( int i=1; i<listJoinParty.Length; ++i)
		{
			AssistList.Add( listJoinParty[i].account_uid);
		}

		FenviDex.JNetClient.Obj.GuildRaidStart_REQ( PageSelectZone.playGuildRaidUID, AssistList);
	}
}
