/*
 * Shows one main ranking category whose sub-category buttons open and close as an animated
 * vertical list. OnSelect only passes this element to PageRanking.curCategory.ChangeCategory.
 * OnSelectCategory and OffSelectCategory set isOn, and both start the VisibleSubList coroutine.
 * OnSelectCategory also builds the sub elements, but only on its first call. The coroutine shares
 * the static PageRanking.categoryAni flag with every category, so only one list animates at a
 * time. On each frame it resizes this list and the page list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UtilSys;
using UnityEngine.UI;

public class RankingMainCategoryElt : MonoBehaviour {

	// 카테고리 명
	public Text txtCateogryName;
	public GameObject objSelected;
	public RectTransform rtSubCategoryList;
	/// <summary>
	/// Main category type copied in SetCategory; CreateSubElt keeps only sub-categories whose
	/// referenced main type equals it.
	/// </summary>
	byte m_byMainCategory;
	// sub 카테고리
	List<RankingSubCategoryElt> listSubElt = new List<RankingSubCategoryElt>();


	// 카테고리 타입
	public byte GetCategory {
		get {return m_byMainCategory ;}
	}

	// 내정보 셋팅
	public void SetCategory( JDict.DictRankingMainCategory info )
	{
		txtCateogryName.text = info.m_strName;
		this.m_byMainCategory	= info.m_byMainCategoryType;
	}

	public GameObject objGradient;
	// 선택하면 listSub}
	public void OnSelect()
	{
		// Does nothing while no ranking page instance exists.
		if(PageRanking.obj == null) return ;

		PageRanking.curCategory.ChangeCategory(this);
	}
	
	/// <summary>
	/// Direction of the current animation: true expands the list, false collapses it.
	/// </summary>
	bool isOn;
	/// <summary>
	/// Elapsed animation time in seconds, from 0 up to maxRate. It is kept between runs, so a
	/// collapse starts from wherever the last expand stopped.
	/// </summary>
	float rateShow;
	public void OnSelectCategory()
	{
		isOn = true;
		objSelected.gameObject.SetActive(isOn);
		
		//리스트가 없을 경우 리스트 생성
		if(listSubElt.Count <= 0){
			CreateSubElt();
		}
		
		StartCoroutine( VisibleSubList());
	}
	
	public void OffSelectCategory()
	{
		isOn = false;
		objSelected.gameObject.SetActive(isOn);
		
		StartCoroutine( VisibleSubList());
	}
	void CreateSubElt(){
		// Ranking Sub 카테고리 받아오기
		List<JDict.DictRankingSubCategory> listChild = new List<JDict.DictRankingSubCategory>();
		// First pass keeps a sub-category only if at least one child ranking entry has a content
		// type that Info.IsOnContent reports as on. A sub-category with no child entries is
		// dropped.
		foreach( var pair in Info.Ranking.m_dictRankingSub ){

			bool isOn = false;
			for(int i=0; i<pair.Value.m_listChildRankingInfo.Count; ++i){
				var contentType = (JClass.ELimitContentType)pair.Value.m_listChildRankingInfo[i].m_byLimitContentType;
				isOn = Info.IsOnContent(contentType);
				if(isOn)break;
			}
			if(isOn == false) continue;

			listChild.Add(pair.Value);
		}
		
		// Sub 카테고리 인스턴스화
		for( int i = 0; i < listChild.Count; ++ i ){
			// Second pass builds only the sub-categories that belong to this main category.
			if( m_byMainCategory != listChild[i].m_byRefMainCategoryType )
				continue;
			
			GameObject objInstance = Instantiate( UIContainer.single.Get("RankingSubCategoryElt") ) as GameObject;
			// New elements start hidden; VisibleSubList shows each one once its own animation step
			// passes 0.
			objInstance.SetActive(false);
			RectTransform rt = objInstance.GetComponent<RectTransform>();
			// The prefab's x is read before reparenting and InitTransform, then restored with y
			// set to 0.
			float x = rt.anchoredPosition.x;
			rt.SetParent( rtSubCategoryList );
			JUtil.InitTransform( rt );
			RankingSubCategoryElt elt = rt.GetComponent<RankingSubCategoryElt>();
			elt.SetCategory( listChild[i] );
			listSubElt.Add( elt );
			rt.anchoredPosition = new Vector2(x,0);
		}
	}
	
	// 카테고리 보여주기
	IEnumerator VisibleSubList()
	{
		// Waits frame by frame until no other category holds the shared animation flag, then takes
		// it.
		while(PageRanking.categoryAni){
			yield return null;
		}
		PageRanking.categoryAni = true;
		if(isOn){
			PageRanking.curCategory.curMain = this;
		}

		
		rtSubCategoryList.gameObject.SetActive(isOn);
		
		// timeGap ~ 각 애니메이션의 간격.  몇 초나 걸릴 것인가?
		float timeGap = 0.04f;
		// timeShow ~ 한 개의 애니메이션 소요 시간
		float timeShow = 0.20f;
		// timeMin ~ 최소의 애니메이션을 보여줄 갭 시간
		float timeMin = 0.10f;
		
		float rateOverMoving = 0.1f;
		float scaleMin = 0.9f;
		float scaleMax = 1.0f;
		
		
		float posYMin	  = 0f;
		float posYGap	= 75f;
		float posYMoving = 320f;
	

		
		float scrollY=0f;
		
		// The last element starts at timeGap*(n-1) and runs for timeShow. With 4 sub elements that
		// is 0.04*3+0.2 = 0.32 s.
		float maxRate = timeGap * (listSubElt.Count-1) + timeShow;
		
		bool complete = false;
		while(true)
		{
			float delta = Time.unscaledDeltaTime;
			if( isOn ){
				// rateShow ~ 위치 변경할 단계값
				rateShow = Mathf.Min( maxRate, rateShow + delta );
				// Expanding jumps straight to 0.1 s, so the first elements appear on the first
				// frame.
				if(rateShow < timeMin ){
					rateShow = timeMin;
				}
				if(rateShow == maxRate){
					complete = true;
				}
			}else{
				// Collapsing runs 2.5 times faster: from 0.32 s it takes 0.128 s.
				rateShow = Mathf.Max( 0f, rateShow - delta * 2.5f );
				if( rateShow == 0f ){
					complete = true;
				}
			}
			
			for( int i = 0 ; i < listSubElt.Count ; ++ i ){
				// k ~ 애니메이션 단계.
				float k = Mathf.Clamp( (rateShow - (timeGap*i)) / timeShow, 0, 1);
				// k2 ~ k에 비례한 이동 수치
				float k2 = ( k < 0.6f ) ? Mathf.Sin(k/0.6f*Mathf.PI*0.5f) * (1+rateOverMoving) : 1 + (Mathf.Cos( (k-0.6f)/0.4f*Mathf.PI ) + 1) * rateOverMoving * 0.5f;
				// k3 ~ k에 비례한 사이즈 수치
				float k3 = ( k < 0.8f ) ? scaleMin + Mathf.Sin(k/0.8f*Mathf.PI*0.5f) * (scaleMax-scaleMin) : 1 +
					(Mathf.Cos( (k-0.8f)/0.2f*Mathf.PI ) + 1) * (scaleMax-1.0f) * 0.5f;
				
				// List height is n*75 eased by a sine and capped at 1, so the full height comes at
				// about 83% of maxRate. 4 elements end at 300. The value does not depend on i.
				scrollY = posYGap * listSubElt.Count * Mathf.Sin( Mathf.Min(1,rateShow/maxRate*1.2f) * Mathf.PI * 0.5f );
				
				rtSubCategoryList.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, scrollY);
				
				PageRanking.obj.SetListSize(scrollY);
				
				
				
				RectTransform rt = (RectTransform)listSubElt[i].transform;
				
				// k2 climbs to 1.1 at k=0.6, then eases back to 1, so each element slides down,
				// overshoots and settles. Min with 0 keeps it from rising above the top. For i=2:
				// it starts clamped at 0, reaches -150-32 = -182, and ends at -150.
				float y = Mathf.Min( posYMin, -posYGap * i - posYMoving * (k2-1));
				
				// x scale goes from 0.9 to 1 while y scale goes from 1.1 to 1, giving a
				// squash-and-stretch effect. With scaleMax at 1, the k≥0.8 branch always yields 1.
				rt.localScale = new Vector3(k3,2f-k3,1);
				rt.anchoredPosition = new Vector2( rt.anchoredPosition.x, y );
				
				// Elements whose stagger has not started (k=0) are hidden; the rest are shown.
				if(k == 0 && listSubElt[i].gameObject.activeSelf){
					listSubElt[i].gameObject.SetActive(false);
				}else if(k > 0 && listSubElt[i].gameObject.activeSelf == false){
					listSubElt[i].gameObject.SetActive(true);
				}
				
			}
			
			if(complete){
				// The flag is released before any sub selection runs. When an opening finishes and
				// the page marks the main category as changed, the first sub element is selected.
				PageRanking.categoryAni = false;
				if(isOn && PageRanking.curCategory.isMainChanged && listSubElt.Count > 0){
					listSubElt[0].OnSelect();
				}
				break;
			}
			
			yield return null;
		}
		
		
	}
}
