/*
 * Pops up a board of ranking categories next to a chosen sub-category element. RefreshList
 * rebuilds the board from the Info.Ranking entries that match the sub-category and enabled
 * content. It lays them out in one or two columns, sizes the board and places it with SetPosition.
 * A mouse press outside the board hides it. When only one category exists or the main category
 * changed, the first one is selected and requested at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using JDict;

public class RankingCategoryList : MonoBehaviour, IEventSystemHandler {

	private const float GAP = 30.0f;
	private const float MIN_ELT_SIZE = 140.0f;

	public RectTransform rtBoard;
	public RectTransform rtCategoryList;
	public RectTransform rtArrow;
	public GameObject objLine;

	private float originWidth;
	private GraphicRaycaster rayCaster;
	private PointerEventData pointData = null;

	private List<JDict.DictRankingInfo> listRankingInfo = new List<JDict.DictRankingInfo>();
	private List<RankingCategoryElt> listElt = new List<RankingCategoryElt>();

	void Awake()
	{
		// Captures the board's starting width, which Init and RefreshList use to size the board.
		originWidth = rtBoard.rect.width;
		rayCaster = gameObject.GetComponent<GraphicRaycaster>();
		pointData = new PointerEventData( null );
	}

	void Init()
	{
		for( int i=0; i<listElt.Count; i++ ) {
			Destroy( listElt[i].gameObject );
		}
		listRankingInfo.Clear();
		listElt.Clear();
		rtBoard.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, originWidth );
		rtCategoryList.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, 0 ); 
	}

	void Update()
	{	
		// Raycasts the press against this object's GraphicRaycaster. The list stays active only if
		// the board object is among the hits; presses anywhere else hide it.
		if( Input.GetMouseButtonDown( 0 ) ) {
			pointData.position = Input.mousePosition;
			List<RaycastResult> results = new List<RaycastResult>();
			rayCaster.Raycast( pointData, results );
			bool bTouchBoard = false;
			for( int i=0; i<results.Count; i++ ) {
				if( results[i].gameObject == rtBoard.gameObject ) {
					bTouchBoard = true;
					break;
				}
			}
			gameObject.SetActive( bTouchBoard );
		}		
	}

	public void RefreshList( RankingSubCategoryElt subElt, byte bySub )
	{
		Init();
		// make category list
		float totalHeight = 0;

		int cnt = 0;
		int y = 0;
		foreach( KeyValuePair<short, JDict.DictRankingInfo> pair in Info.Ranking.m_dictRanking ) {
			if( bySub != pair.Value.m_byRefSubCategoryType ) {
				continue;
			}
			if( !Info.IsOnContent( (JClass.ELimitContentType)pair.Value.m_byLimitContentType ) ) {
				continue;
			}
			listRankingInfo.Add( pair.Value );
		}
		
		// An empty result hides the list, and the layout loop below then creates no elements.
		if( listRankingInfo.Count <= 0 ) {
			this.gameObject.SetActive( false );
		}

		// Ten or more entries switch to two columns. The board width doubles, the divider line
		// shows, and items alternate between x = -145 and 145. A new row starts every second item,
		// so i = 0 and 1 fill row 0 and i = 2 and 3 fill row 1.
		bool bSetEtc = ( listRankingInfo.Count >= 10 );
		objLine.SetActive( bSetEtc );
		rtBoard.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, ( bSetEtc ? originWidth * 2 : originWidth ) );

		for( int i=0; i<listRankingInfo.Count; i++ ) {
			GameObject go = GameObject.Instantiate( UIContainer.single.Get( "RankingCategoryElt" ) ) as GameObject;

			RectTransform goRT = go.GetComponent<RectTransform>();
			goRT.SetParent( rtCategoryList );
			UtilSys.JUtil.InitTransform( goRT );

			RankingCategoryElt elt = goRT.GetComponent<RankingCategoryElt>();
			elt.SetCategory( listRankingInfo[i] );
			listElt.Add( elt );

			float etcPosX = 0;
			if( bSetEtc ) {
				if( i > 0 && i % 2 == 0 ) {
					cnt = 0;
					y ++;
				}
				etcPosX = ( cnt == 0 ? -145 : 145 );
			}
				
			int posY = ( bSetEtc ? y : i );

			float py = -( posY * goRT.rect.height );
			goRT.anchoredPosition = new Vector2( etcPosX, py );
			cnt ++;
			// Ends as the bottom of the last row: with rows 60 high and a last row of 2, it is 60
			// + 120 = 180.
			totalHeight = goRT.rect.height + ( posY * goRT.rect.height );
		}
		rtBoard.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, totalHeight + 20 );
		rtCategoryList.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, totalHeight ); 


		SetPosition( subElt.transform );
		if( listElt.Count == 1 || PageRanking.curCategory.isMainChanged ) {
			PageRanking.curCategory.ChangeCategory( listElt[0] );
			FenviDex.JNetClient.Obj.RankingList_REQ( listElt[0].GetCategory );
			gameObject.SetActive( false );
		}
	}

	public void SetPosition( Transform tran )
	{
		Canvas canver = tran.GetComponentInParent<Canvas>();

		RectTransform sourRT = (RectTransform)tran;

		Vector3 position = tran.position;
		Vector3 viewpos = canver.worldCamera.WorldToViewportPoint( position );

		RectTransform trans = this.rtBoard;
		trans.anchorMax = trans.anchorMin = (Vector2)viewpos;

		Vector2 bPos = Vector2.zero;
		Vector2 pivot = Vector2.one * 0.5f;
		Vector2 lb_pos = Vector2.zero;
		Vector2 rt_pos = Vector2.zero;
		
		// With pivot x set to 0, the board's left edge sits right of the source anchor by minSize
		// times the share of the source right of its pivot, plus GAP. A 100-wide source with pivot
		// x 0.5 gives 140*0.5+30 = 100.
		float minSize = Mathf.Max ( MIN_ELT_SIZE, sourRT.rect.width );
		float defaultWidthPivot = 1.0f;
		
		float width = minSize * ( defaultWidthPivot - sourRT.pivot.x ) + GAP;
		float height = 0.0f;
		
		bPos.x = width;
		bPos.y = height;
		
		pivot.x = 0.0f;
		
		lb_pos.y = rtBoard.rect.height * -0.5f;
		rt_pos.y = rtBoard.rect.height * 0.5f;
		
		lb_pos.x = width;
		rt_pos.x = width + rtBoard.rect.width;
		
		trans.pivot = pivot;

		RectTransform canverRect = (RectTransform)trans.parent;

		// RT.y가 캔버스의 상단 또는 하단을 넘어설때 대응
		if( canverRect.rect.height * viewpos.y + lb_pos.y < 10.0f ) {
			// If the board's bottom would land within 10 of the canvas bottom, it is pushed up by
			// the shortfall. The next branch pushes it down so that its top stays 10 inside.
			bPos.y += sourRT.rect.height * 0.5f - ( canverRect.rect.height * viewpos.y + lb_pos.y );
		} else if( canverRect.rect.height * viewpos.y + rt_pos.y > canverRect.rect.height - 10.0f ) {
			bPos.y += ( canverRect.rect.height - 10.0f ) - ( canverRect.rect.height * viewpos.y + rt_pos.y );
		} else {
			bPos.y = -( sourRT.rect.height * 0.5f );
		}
		
		// RT.x가 캔버스의 좌측 또는 우측을 넘어설때 대응
		if( canverRect.rect.width * viewpos.x + lb_pos.x < 10.0f ) {
			bPos.x += sourRT.rect.height * 0.5f - ( canverRect.rect.width * viewpos.x + lb_pos.x );
		}
		else if( canverRect.rect.width * viewpos.x + rt_pos.x > canverRect.rect.width - 10.0f ) {
			bPos.x += canverRect.rect.width - sourRT.rect.height * 0.5f - ( canverRect.rect.width * viewpos.x + rt_pos.x );
		}				
		
		trans.anchoredPosition = bPos;

		// With no vertical clamping, bPos.y is minus half the source height and the arrow sits at
		// 0. Any clamping shift moves the arrow the other way by the same amount.
		rtArrow.anchoredPosition = new Vector2( rtArrow.anchoredPosition.x, -( bPos.y + sourRT.rect.height / 2 ) );
	}
}
