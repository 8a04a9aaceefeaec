/*
 * Shows one ranking sub-category button and passes selection to PageRanking.curCategory. While
 * selected it shows an arrow that bobs sideways every frame. It also opens the
 * "RankingCategoryList" panel and asks it to refresh for this element's sub-category type.
 */
using UnityEngine;
using UtilSys;

public class RankingSubCategoryElt : MonoBehaviour {

	// 카테고리 명
	public TextFit txtCateogryName;
	public RectTransform rtArrow;
	byte m_bySubCategory;
	public byte GetCategory{ get{ return m_bySubCategory; } }

	float posArrowX;
	void Awake(){
		// Rest x of the arrow, captured once; Update offsets the arrow from this position.
		posArrowX = rtArrow.anchoredPosition.x;
	}

	// 내정보 셋팅
	public void SetCategory( JDict.DictRankingSubCategory info )
	{
		txtCateogryName.SetText( info.m_strName );
		this.m_bySubCategory	= info.m_bySubCategoryType;
	}	
	
	// 선택하면 해당 부가시트가 보임
	public void OnSelect()
	{
		if(PageRanking.obj == null) return ;
		PageRanking.curCategory.ChangeCategory(this);
	}
	
	bool isOn;
	public void OnSelectCategory()
	{
		isOn = true;
		rtArrow.gameObject.SetActive(isOn);
		// The panel is activated if hidden before RefreshList receives this element and its type.
		GameObject objCategoryList = PageRanking.GetCategoryList( "RankingCategoryList" );
		if(objCategoryList.activeSelf == false ){
			objCategoryList.SetActive(true);
		}
		RankingCategoryList cat = objCategoryList.GetComponent<RankingCategoryList>();
		cat.RefreshList( this, m_bySubCategory );
	}
	
	public void OffSelectCategory()
	{
		isOn = false;
		rtArrow.gameObject.SetActive(isOn);
	}
	
	
	float rateArrowMove;
	void Update(){
		// The arrow moves only while selected. rateArrowMove is not reset, so the motion resumes
		// where it stopped.
		if(isOn == false) return ;
		float arrowRateSpeed =1.5f;
		// The rate wraps within 0–1 at 1.5 cycles per second. The arrow moves up to 5 units left
		// and back once every 1/1.5 ≈ 0.67 s.
		rateArrowMove += Time.unscaledDeltaTime * arrowRateSpeed;
		if(rateArrowMove > 1f){ rateArrowMove --; }
		float arrowMoveX = 5 * Mathf.Sin( rateArrowMove * Mathf.PI ) ;
		rtArrow.anchoredPosition = new Vector2( posArrowX - arrowMoveX, rtArrow.anchoredPosition.y );
		
	}
	
}
