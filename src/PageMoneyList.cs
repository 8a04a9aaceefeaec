/*
 * Builds a scrolling list with one row per money type. Start instantiates a MoneyListElt prefab
 * for each MONEY_TYPES entry under the grid content, sizes the content to fit every row and
 * scrolls to the top. Refresh then asks each active row to refresh itself. The static obj handle
 * is set on enable and cleared on destroy if it is still current.
 */
using UnityEngine;

using UtilSys;
using ContainerSys;
using JClass;
using JDict;
using UnityEngine.UI;

public class PageMoneyList : PageTiny
{
    public static PageMoneyList obj = null;
    public ScrollRect           scrollRect;
    public RectTransform        rtScrollRect;
    /// <summary>
    /// Array order sets row order, and each row is named Elt plus its index.
    /// </summary>
    JClass.EMoneyType[]	MONEY_TYPES = new JClass.EMoneyType[] {
        EMoneyType.eGold, 
        EMoneyType.eCubic, 
        EMoneyType.eGogi, 
        EMoneyType.eArenaPoint,
        EMoneyType.eAbyssPoint,                               
        EMoneyType.eLenusPoint,
        EMoneyType.eLabyrinthPoint,
        EMoneyType.eRestPoint,
        EMoneyType.eGuildDonatePoint,
        EMoneyType.eGuildWarPoint,
        EMoneyType.eHeltantDefPoint,
    };

    // Awake() 이나 OnEnable() 에서는 부모의 Get 하는 함수가 init 이 안되어 있어서 Start() 에서 해야 한다.
    protected override void Start()
    {
        for ( int i=0; i<MONEY_TYPES.Length; i++ ) {
            GameObject go       = Instantiate<GameObject>( UIContainer.single.Get( "MoneyListElt" ) );
            go.name             = "Elt" + i;
            
            MoneyListElt	mle	= go.GetComponent<MoneyListElt>();
            mle.SetType( MONEY_TYPES[i] );              // 화폐 타입을 세팅해 준다.

            RectTransform rect      = go.transform as RectTransform;
            // Top-centre anchors are set after InitTransform, leaving placement to the
            // GridLayoutGroup.
            rect.SetParent( rtScrollRect );
            rect.InitTransform();
            rect.anchorMin = new Vector2( 0.5f, 1f );
            rect.anchorMax = new Vector2( 0.5f, 1f );
        }
        GridLayoutGroup grid    = rtScrollRect.GetComponent<GridLayoutGroup>();
        // Content height, e.g. cell 100, spacing 10, 11 types and top padding 20 give 110*11-20 =
        // 1190.
        float pivotY            = ( grid.cellSize.y + grid.spacing.y ) * MONEY_TYPES.Length - grid.padding.top;
        rtScrollRect.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, pivotY );

        // A normalized position of 1 is the top of the list.
        scrollRect.verticalNormalizedPosition = 1f;
    } // Start ()


    void OnEnable() {
        obj = this;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        if(obj == this) {
            obj = null;
        }
    }

    public void Refresh()
    {
        for ( int i = 0; i < rtScrollRect.childCount; i++ )
        {
            Transform	child			= rtScrollRect.GetChild( i );
            // Rows that are not active in the hierarchy, or that lack a MoneyListElt, are skipped.
            if ( child == null || child.gameObject.activeInHierarchy == false )
                continue;
            MoneyListElt	moneyList	= child.GetComponent<MoneyListElt>();
            if ( moneyList == null )
                continue;
            moneyList.Refresh();
        }
    }
}
