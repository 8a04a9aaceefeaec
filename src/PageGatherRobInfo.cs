/*
 * Shows the rob-search panel: a default view until a result arrives, then one GatherTeamElt
 * describing the target. OnSearch checks gold against the search cost for the account level and
 * sends the request. SetSearchResult swaps the views, relabels the button and refreshes
 * PageDwarvenMine.
 */
using System.Collections.Generic;
using JClass;
using JDefine;
using JEvtSys;
using FenviDex;
using UnityEngine;
using UnityEngine.UI;
using UtilSys;

public class PageGatherRobInfo : PageTiny
{
	public static PageGatherRobInfo obj;

	GatherTeamElt m_targetElt;

	Transform m_trGatherInfo;
	Transform m_trDefaultInfo;	//# Template입니다. 검색한 적 없을 때 노출되는 프로젝트

	TextFit m_txtStatic;
	Text m_txtSearchCost;
	Text m_txtButton;
	
	void OnEnable()
	{
		obj = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (obj == this)
			obj = null;
	}

	protected override void Awake()
	{
		base.Awake();

		// Lookups between each IN and its OUT are made under the entered child, so GatherTeamElt
		// is found inside GatherInfo and the later names under Board.
		Smart.BeginSearch(this);


		Smart.IN("Board");

		m_trGatherInfo = Smart.IN("GatherInfo");

		m_targetElt = Smart.CHILD<GatherTeamElt>("GatherTeamElt");
		Smart.OUT();	//GatherInfo

		m_trDefaultInfo = Smart.CHILD("DefaultInfo");

		Smart.CHILD<Image>("DefaultInfo/Frame/BackImageOff").material = new Material(Shader.Find("UI/Grey"));

		m_txtStatic = Smart.CHILD<TextFit>("Static");
		m_txtSearchCost = Smart.CHILD<Text>("Static/Text");
		m_txtButton = Smart.CHILD<Text>("BtnRobSearch/Text");

		Smart.OUT();	//Board

		// 초기에는 검색 전 화면 표시
		m_trDefaultInfo.gameObject.SetActive(true);
		m_trGatherInfo.gameObject.SetActive(false);

		m_txtButton.text = STR.Get("UI0366");
		m_txtStatic.SetText(STR.Get("UI0365"));
		m_txtSearchCost.text = Info.Mine.GetSearchCost((byte)Info.accountLv).ToString();
	}

	public void SetSearchResult(string strNick, JMineGatherInfo infoTarget, List<JUnitMinInfo> listTargetUnit)
	{
		m_txtButton.text = STR.Get("UI0809");

		m_trDefaultInfo.gameObject.SetActive(false);
		m_trGatherInfo.gameObject.SetActive(true);

		// Index -1 and the eRobTarget state are set before SetGatherInfo fills the card.
		m_targetElt.index = -1;
		m_targetElt.state = GatherTeamElt.EState.eRobTarget;
		m_targetElt.SetGatherInfo(infoTarget, listTargetUnit, STR.Get("UI0361", strNick));

		if(PageDwarvenMine.obj)
			PageDwarvenMine.obj.RefreshCandle();	// 초양초 갱신
	}

	public void OnSearch()
	{
		//# 검색 요청
		if (Info.jAccountInfo.m_nGold < Info.Mine.GetSearchCost((byte)Info.accountLv))
		{
			PageMgr.AddSystemMessage("eFRET_MONEY_NOT_ENOUGH");
			return;
		}

		// The request goes out only when gold covers the cost, using the same formula as the label
		// set in Awake.
		JNetClient.Obj.MineRobSearch_REQ();
	}
}
