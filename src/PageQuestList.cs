/*
 * Shows the quest and achievement page, with daily quests, regular quests and achievements on
 * three tabs. Each tab sends a server request and shows a waiting object until the reply arrives
 * through SetList or SetAchievementList. Those methods clear the scroll content, filter and sort
 * the static quest or achievement tables against the server data, and stack one instantiated
 * element per entry in a vertical column. Achievements are also split by category toggles, and
 * ChangeCategoryList redraws the chosen category from the stored sorted list. A claim-all
 * coroutine requests each receivable daily reward in turn, waiting for GetQuestReward or
 * CancelRecvAll to change the shared receipt state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JClass;
using JDict;
using UtilSys;

public class PageQuestList : PageTiny
{
	/// <summary>
	/// True only while AllReceiveDailyQuestRoutine runs; it is set at its start and cleared after
	/// the results popup.
	/// </summary>
	public static bool isGetAllDailiyReward = false;

	public ScrollRect scrollRect	= null;
	public RectTransform rtScrollRect = null;
	public GameObject objWaiting	= null;
	public Text textEmpty			= null;
	/// <summary>
	/// Awake and ChangeTabList index this list by casting the tab index to EQuestTypeList, so the
	/// toggle order must match the enum values.
	/// </summary>
	public List<Toggle> listTab		= null; // Daily, Quest, Achieve.
	public GameObject objCategory	= null;
	/// <summary>
	/// Awake fills as many toggles as there are table categories and ignores table entries past the
	/// array length.
	/// </summary>
	public AchieveCategory[]	listCategory = null;
	public Button btnAllReceiveDailyQuest;

	public GameObject objAllReceipt;
	public Text textReceiptVal;
	public Image imgReceiptGauge;
	public ScrollRect srReceiptRect;
	public RectTransform rtReceiptQuestList;
	public Text TextReceiptQuestName;

	/// <summary>
	/// Sorted pairs of static quest data and the player's server state. The state is null for
	/// quests the server sent nothing about and for padding entries.
	/// </summary>
	private List<KeyValuePair<JDictQuestInfo, JQuestInfo>>	listQuestInfo		= new List<KeyValuePair<JDictQuestInfo, JQuestInfo>> ();
	/// <summary>
	/// Sorted achievement pairs, one per achievement type, kept after SetAchievementList so that
	/// switching categories can redraw without a new request.
	/// </summary>
	private List<KeyValuePair<JDictAchieveInfo, JAchieveInfo>>	listAchieveInfo	= new List<KeyValuePair<JDictAchieveInfo, JAchieveInfo>> ();

	private int	categoryIndex = 0;
	/// <summary>
	/// Tab whose request was sent last; ChangeTabList skips a repeat request for the same tab
	/// unless it is forced.
	/// </summary>
	private EQuestTypeList	questType	= EQuestTypeList.eMax;

	/// <summary>
	/// Per-type progress counts from the last achievement reply, read by ChangeCategoryList.
	/// </summary>
	private Dictionary<short, JAchieveTypeCountInfo>	m_dictAchieveTypeCountList	= null;
	private List<JAchieveInfo>							m_listJAchieveInfo			=  new List<JAchieveInfo>();

	/// <summary>
	/// Accumulates drops and money across a claim-all run and carries its state between the
	/// coroutine and the network callbacks.
	/// </summary>
	private QuestReceiptInfo m_receiptInfo = new QuestReceiptInfo();

	public PageQuestList() {}
	
	static public PageQuestList obj = null;

	void OnEnable()
	{ obj = this; }

	protected override void OnDestroy()
	{ 
		base.OnDestroy ();
		
		// Clears the handle only if it still points here, so destroying an older page does not
		// null out a newer one.
		if(obj == this)
			obj = null;
	}
	
	public EQuestTypeList CurQuestType
	{ get { return questType; } }

	public List<JAchieveInfo> ListJAchieveInfo
	{ get { return m_listJAchieveInfo; } }

	protected override void Awake ()
	{
		base.Awake ();

		// 카테고리 설정.
		EQuestTypeList initType = EQuestTypeList.eDailyQuestList;

		for (int i=0; i<Info.Achieve.m_listCategory.Count; ++i) {
			if(i >= listCategory.Length) break;
			listCategory[i].SetCategory(Info.Achieve.m_listCategory[i]);
		}

		// With no pending reward flag the daily tab is used. When several flags are set, daily
		// wins over quest, and quest over achievement.
		if (Info.isGetRewardDaily) {
			initType = EQuestTypeList.eDailyQuestList;
		} else if (Info.isGetRewardQuest) {
			initType = EQuestTypeList.eQuestList;
		} else if (Info.isGetRewardAchieve) {
			initType = EQuestTypeList.eAchievementList;
		}
		listTab[(int)initType].isOn = true;

		objAllReceipt.gameObject.SetActive(false);
	}

	/// <summary>
	/// Rebuilds the quest list from a reply: SortList filters and sorts, then each entry becomes a
	/// QuestElt stacked downward from the top.
	/// </summary>
	public void SetList(Dictionary<short, JQuestInfo> dictList)
	{
		objWaiting.SetActive (false);
		ClearList ();

		SortList(dictList);

		textEmpty.gameObject.SetActive (listQuestInfo.Count <= 0);

		// 빈 리스트라면 bShowDailyQuest에 따라 출력.
		if (listQuestInfo.Count <= 0) {
			textEmpty.text = (Info.bShowDailyQuest) ? STR.Get("UI1042") : STR.Get("UI1041");
			return;
        }
		
		// Example: a content rect 400 high gives 400 * 0.5 + 92 = 292, so the first element sits
		// at y = -292. With elements 100 high, the second sits at -292 - 107 = -399.
		float fScrollHeight = rtScrollRect.rect.height * 0.5f + 92f;
		float fRectB = 0f;
		
		// Pads the list to at least four rows with blank data and a null state. This happens only
		// after the empty check, so an empty reply still shows the empty text.
		while(listQuestInfo.Count < 4) {
			listQuestInfo.Add (new KeyValuePair<JDictQuestInfo, JQuestInfo>(new JDictQuestInfo(), null));
		}

		int nEltNum = 0;
		bool bShowReceiveAllQuestReceiptButton = false;
		foreach(KeyValuePair<JDictQuestInfo, JQuestInfo> pair in listQuestInfo) {
			JDictQuestInfo dictQuestInfo = pair.Key;
			JQuestInfo		JQuestInfo = pair.Value;

			// 획득 퀘스트라면 보상이 수령되지 않아도 리스트에서 제외.
			if(pair.Key.m_byGoalType == 37 && (pair.Value == null || pair.Value.m_byStep - pair.Value.m_byRewardStep <= 1))
				continue;
			
			// 애셋 로드 및 셋팅.
			GameObject obj = GameObject.Instantiate(UIContainer.single.Get("QuestElt"));
			obj.name		= "Elt" + nEltNum.ToString();
			
			QuestElt questElt = obj.GetComponent<QuestElt>();
			questElt.SetQuestInfo(dictQuestInfo, JQuestInfo);
			
			// 포지션 설정.
			RectTransform rt = (RectTransform)obj.transform;
			rt.SetParent(rtScrollRect);
			JUtil.InitTransform(rt);
			float posX = 12f;
			float posY = -fScrollHeight - (nEltNum * (rt.rect.height + 7));
			
			rt.anchorMin = new Vector2(0.5f, 1);
			rt.anchorMax = new Vector2(0.5f, 1);
			rt.anchoredPosition = new Vector2(posX, posY);
			
			// Tracks the last element's position minus the offset. With the numbers above, the
			// second element gives -399 - 292 = -691.
			fRectB = rt.anchoredPosition.y - fScrollHeight;
			nEltNum++;
			
			// 수령하지 않은 일일 퀘스트가 있다면, 전체 수령 버튼을 보이게 한다.
			if(Info.bShowDailyQuest && pair.Value != null)
			if(!bShowReceiveAllQuestReceiptButton)
			if(pair.Value.m_byStep - pair.Value.m_byRewardStep > 1)
				bShowReceiveAllQuestReceiptButton = true;
		}

		// Negating fRectB gives a positive content height, 691 in the example; the view then jumps
		// back to the top.
		rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -fRectB);
		scrollRect.verticalNormalizedPosition = 1f;

		btnAllReceiveDailyQuest.gameObject.SetActive(bShowReceiveAllQuestReceiptButton);
	}
	
	/// <summary>
	/// Fills listQuestInfo from the static table, keeping quests of the shown kind whose content is
	/// on and whose level limit the account has reached, and recomputes the matching reward flag.
	/// </summary>
	private void SortList(Dictionary<short, JQuestInfo> dictList)
	{
		// The flag for the shown kind is reset first and set again below only if a receivable
		// quest is found.
		if (Info.bShowDailyQuest)
			Info.isGetRewardDaily = false;
		else
			Info.isGetRewardQuest = false;

		foreach(KeyValuePair<short, JDictQuestInfo> pair in Info.Quest.m_dictQuest)
		{
			// 일일.
			if(pair.Value.m_bDailyQuest != Info.bShowDailyQuest) continue;

			// 플레이 on/off 체크.
			if(!Info.IsOnContent((ELimitContentType)pair.Value.m_byLimitContentType)) continue;

			if(pair.Value.m_sLimitLv > Info.accountLv) continue;

			// Growth pack quests above m_sChargeGrowthPackLv are hidden unless the pack was
			// bought; at or below that level they stay.
			if(pair.Value.m_byGoalType == (byte)EQuestGoalType.ChargeGrowthPack ||
			   pair.Value.m_byGoalType == (byte)EQuestGoalType.ChargeGrowthPack_E)
			{
				if (Info.accountLv > Info.Statics.m_sChargeGrowthPackLv)
				if (!Info.jAccountInfo.m_bChargeGrowthPack)
				{
					continue;
				}
			}
			else if(pair.Value.m_byGoalType == (byte)EQuestGoalType.ChargeGrowthPack2 ||
			   pair.Value.m_byGoalType == (byte)EQuestGoalType.ChargeGrowthPack2_E)
			{
				// Because of the nested if, a quest is hidden only when the account level is
				// outside the min-to-max range and the pack was not bought.
				if (Info.accountLv < Info.Statics.m_sChargeGrowthPack2Lv_Min ||
					Info.accountLv > Info.Statics.m_sChargeGrowthPack2Lv_Max)
				if (!Info.jAccountInfo.m_bChargeGrowthPack2)
				{
					continue;
				}
			}
			else if(pair.Value.m_byGoalType == (byte)EQuestGoalType.ChargeGrowthPack3 ||
			        pair.Value.m_byGoalType == (byte)EQuestGoalType.ChargeGrowthPack3_E) {
				if (Info.accountLv < Info.Statics.m_sChargeGrowthPack3Lv_Min ||
				    Info.accountLv > Info.Statics.m_sChargeGrowthPack3Lv_Max)
				if (!Info.jAccountInfo.m_bChargeGrowthPack3)
				{
					continue;
				}
			}

			// Quests missing from the server dictionary are still added, with a null state.
			JQuestInfo jQuestInfo = null;
			if(dictList.TryGetValue(pair.Key, out jQuestInfo)) {
				// Skips quests whose every step has been rewarded, e.g. three steps with
				// m_byRewardStep 3.
				if (pair.Value.m_dictStep.Count == jQuestInfo.m_byRewardStep)
					continue;
				// 도달하지 않은 수집 퀘스트라면
				if (pair.Value.m_byGoalType == 37 && jQuestInfo.m_byStep - jQuestInfo.m_byRewardStep <= 1)
					continue;
				// Example: step 3 with reward step 1 gives 2, which is receivable; step 2 with
				// reward step 1 gives 1, which is not.
				if (jQuestInfo.m_byStep - jQuestInfo.m_byRewardStep > 1)	{
					if (Info.bShowDailyQuest)
						Info.isGetRewardDaily = true;
					else
						Info.isGetRewardQuest = true;
				}
			}
			
			KeyValuePair<JDictQuestInfo, JQuestInfo> newPair = new KeyValuePair<JDictQuestInfo, JQuestInfo>(pair.Value, jQuestInfo);
			listQuestInfo.Add(newPair);
		}
		
		// Order is receivable first, then higher progress, then lower level limit, then lower
		// quest ID. Progress is the current value over the step's first goal value, capped at 1
		// (e.g. 5 of 10 gives 0.5). It stays 0 when the state is null or the step is not in the
		// table.
		listQuestInfo.Sort(delegate(KeyValuePair<JDictQuestInfo, JQuestInfo> x, KeyValuePair<JDictQuestInfo, JQuestInfo> y)
		                   {
			// 수령 가능 보상이 있는 것이 가장 상단으로 오도록 정렬.
			bool xShowRecv = false;
			bool yShowRecv = false;
			float fXProg = 0;
			float fYProg = 0;
			if(x.Value != null)
				xShowRecv = x.Value.m_byStep - x.Value.m_byRewardStep > 1;
			if(y.Value != null)
				yShowRecv = y.Value.m_byStep - y.Value.m_byRewardStep > 1;
			
			if(x.Value != null && x.Key.m_dictStep.ContainsKey(x.Value.m_byStep))
				fXProg = Mathf.Min(1, (float)x.Value.m_nCurValue / (float)x.Key.m_dictStep[x.Value.m_byStep].m_nGoalValue1);
			if(y.Value != null && y.Key.m_dictStep.ContainsKey(y.Value.m_byStep))
				fYProg = Mathf.Min(1, (float)y.Value.m_nCurValue / (float)y.Key.m_dictStep[y.Value.m_byStep].m_nGoalValue1);
			
			if(xShowRecv && !yShowRecv)
				return -1;
			if(!xShowRecv && yShowRecv)
				return 1;
			
			if(fXProg > fYProg)
				return -1;
			if(fXProg < fYProg)
				return 1;
			
			if(x.Key.m_sLimitLv < y.Key.m_sLimitLv)
				return -1;
			if(x.Key.m_sLimitLv > y.Key.m_sLimitLv)
				return 1;
			
			if(x.Key.m_sQuestID < y.Key.m_sQuestID)
				return -1;
			if(x.Key.m_sQuestID > y.Key.m_sQuestID)
				return 1;
			
			return 0;
		});
	}
	
	/// <summary>
	/// Empties all three lists and destroys every element under the scroll content. Destroy takes
	/// effect after the current frame's update, so childCount does not shrink during the loop.
	/// </summary>
	private void ClearList()
	{
		listQuestInfo.Clear();
		listAchieveInfo.Clear();
		m_listJAchieveInfo.Clear();

		for(int i=0; i<rtScrollRect.childCount; ++i) {
			Destroy(rtScrollRect.GetChild(i).gameObject);
		}
		
		rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0f);
    }

	/// <summary>
	/// Toggle callback; ChangeTabList ignores the call made when a toggle turns off.
	/// </summary>
	public void OnChangeTab(int nType)
	{ ChangeTabList(nType, false); }

	public void ChangeTabList(int nType, bool change = false)
	{
		if(!listTab[nType].isOn) return;

		EQuestTypeList nextType = (EQuestTypeList)nType;
		// Passing change forces a new request for the tab already shown.
		if(questType == nextType && change == false)
			return;
		
		// 일일 퀘스트 전체 보상 수령 버튼 숨기기.
		btnAllReceiveDailyQuest.gameObject.SetActive(false);

		switch (nextType) {
		case EQuestTypeList.eDailyQuestList:
		case EQuestTypeList.eQuestList:
			// SortList and SetList later read Info.bShowDailyQuest to tell daily from regular
			// quests, so it is set before the request.
			Info.bShowDailyQuest = nextType == EQuestTypeList.eDailyQuestList;
			FenviDex.JNetClient.Obj.QuestList_REQ (Info.bShowDailyQuest);

			if(objCategory.activeSelf) objCategory.SetActive(false);
			break;
		case EQuestTypeList.eAchievementList:
			// Category selection restarts at the first category; SetAchievementList may move it.
			categoryIndex = 0;
			FenviDex.JNetClient.Obj.AchieveList_REQ ();
			break;
		}
		questType = nextType;
		
		textEmpty.gameObject.SetActive (false);
		// The waiting object stays up until SetList or SetAchievementList hides it.
		objWaiting.SetActive (true);
	}

	public void OnChangeCategory(int index)
	{ ChangeCategoryList(index, false); }
	/// <summary>
	/// Redraws only the chosen category's achievements from listAchieveInfo, using the same layout
	/// as SetList. Nothing is drawn before an achievement reply has filled the list.
	/// </summary>
	public void ChangeCategoryList(int index, bool change = false) {
		if(!listCategory[index].tgCategory.isOn) return;
		if(listAchieveInfo.Count <= 0) return;

		// Passing change bypasses the same-category check, which the redraw after a reply needs.
		if(categoryIndex == index && change == false)
			return;
		
		categoryIndex = index;

		// Clear.
		for(int i=0; i<rtScrollRect.childCount; ++i) {
			Destroy(rtScrollRect.GetChild(i).gameObject);
		}
		rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0f);

		// 도전 과제 설정.
		float fScrollHeight = rtScrollRect.rect.height * 0.5f + 92f;
		float fRectB = 0f;
		
		// Padding entries carry blank data, so they are drawn only when their category name
		// matches the chosen toggle's name.
		while(listAchieveInfo.Count < 4) {
			listAchieveInfo.Add (new KeyValuePair<JDictAchieveInfo, JAchieveInfo>(new JDictAchieveInfo(), null));
		}
		
		int nEltNum = 0;
		foreach(KeyValuePair<JDictAchieveInfo, JAchieveInfo> pair in listAchieveInfo) {
			// 카테고리가 잘못됨.
			if(pair.Key.m_strCategory != listCategory[categoryIndex].strName) continue;
			
			// 애셋 로드 및 셋팅.
			GameObject obj = GameObject.Instantiate(UIContainer.single.Get("AchieveElt"));
			obj.name		= "Elt" + nEltNum.ToString();
			
			// Types missing from the stored counts show a current value of 0.
			int nCurValue = m_dictAchieveTypeCountList.ContainsKey(pair.Key.m_sAchieveType) ? m_dictAchieveTypeCountList[pair.Key.m_sAchieveType].m_nCurValue : 0;
			AchieveElt questElt = obj.GetComponent<AchieveElt>();
			questElt.SetAchieveInfo(pair.Key, pair.Value, nCurValue);
			// 포지션 설정.
			RectTransform rt = (RectTransform)obj.transform;
			rt.SetParent(rtScrollRect);
			JUtil.InitTransform(rt);
			float posX = 12f;
			float posY = -fScrollHeight - (nEltNum * (rt.rect.height + 7));
			
			rt.anchorMin = new Vector2(0.5f, 1);
			rt.anchorMax = new Vector2(0.5f, 1);
			rt.anchoredPosition = new Vector2(posX, posY);
			
			fRectB = rt.anchoredPosition.y - fScrollHeight;
			nEltNum++;
		}

		rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -fRectB);
		scrollRect.verticalNormalizedPosition = 1f;
	}

	/// <summary>
	/// Handles an achievement reply: stores the raw server entries, picks a category, sorts, then
	/// draws through ChangeCategoryList.
	/// </summary>
	public void SetAchievementList(Dictionary<short, bool> dictAchieveTypeCom,
	                               Dictionary<short, JAchieveInfo> dictAchieveList,
	                               Dictionary<short, JAchieveTypeCountInfo> dictAchieveTypeCountList)
	{
		objWaiting.gameObject.SetActive (false);
		ClearList ();

		m_listJAchieveInfo.AddRange(dictAchieveList.Values);

		// 도전 과제 표시 업데이트.
		AlarmIcon.CheckAlarms();

		// If the current category fails CheckCategoryComplete, the first other category that
		// passes is chosen. If none passes, the index stays.
		if(!Info.CheckCategoryComplete(categoryIndex)) {
			for(int i=0; i<listCategory.Length; ++i) {
				if(i == categoryIndex) continue;
				if(Info.CheckCategoryComplete(i)) {
					categoryIndex = i;
					break;
				}
			}
		}

		// 카테고리 표시
		for(int i=0; i<listCategory.Length; ++i) {
			// Exactly one category toggle ends up on.
			listCategory[i].tgCategory.isOn = i == categoryIndex;
		}
		if(!objCategory.activeSelf) objCategory.SetActive (true);

		SortAchievementList (dictAchieveTypeCom, dictAchieveList, dictAchieveTypeCountList);
		
		textEmpty.gameObject.SetActive (listAchieveInfo.Count <= 0);

		// The counts are stored only past this return, so an empty list leaves the previous counts
		// in place. The redraw below is forced because categoryIndex already equals the value
		// ChangeCategoryList compares against.
		if(listAchieveInfo.Count <= 0) return;


		
		// 현재 카운트 정보 저장.
		m_dictAchieveTypeCountList = dictAchieveTypeCountList;

		// 카테고리 출력.
		ChangeCategoryList (categoryIndex, true);
	}

	/// <summary>
	/// Builds one entry per achievement type that is not marked done in dictAchieveTypeCom and
	/// whose content is on, choosing which achievement of the type to show.
	/// </summary>
	void SortAchievementList (Dictionary<short, bool> dictAchieveTypeCom,
	                          Dictionary<short, JAchieveInfo> dictAchieveList,
	                          Dictionary<short, JAchieveTypeCountInfo> dictAchieveTypeCountList)
	{
		// 전체 접근.
		Info.isGetRewardAchieve = false;
		foreach( DictAchieveTypeInfo dictAchieveTypeInfo in Info.Achieve.m_dictAchieveTypeInfo.Values) {
			if(dictAchieveTypeCom.ContainsKey(dictAchieveTypeInfo.m_sAchieveType) &&
			   dictAchieveTypeCom[dictAchieveTypeInfo.m_sAchieveType])
				continue;
			
			// 플레이 on/off 체크.
			if(!Info.IsOnContent((ELimitContentType)dictAchieveTypeInfo.m_byLimitContentType)) continue;

			JDictAchieveInfo pickJDictAchieveInfo = null;
			JAchieveInfo	  pickJAchieveInfo     = null;
			bool			  bExistSelect			= false;
			for(int i=0; i<dictAchieveTypeInfo.listAchieveInfo.Count; ++i) {
				JDictAchieveInfo jDictAchieveInfo = dictAchieveTypeInfo.listAchieveInfo[i];
				
				// 서버에서 받은 도전과제 정보에 해당 값이 있을때
				if(dictAchieveList.ContainsKey(jDictAchieveInfo.m_sAchieveID)) {
					JAchieveInfo newJAchieveInfo = dictAchieveList[jDictAchieveInfo.m_sAchieveID];
					
					// Of the achievements the server knows, the first found is kept. A later one
					// replaces it if that one is complete and the kept one is not, or if both are
					// complete and the later one has a lower m_nValue. An incomplete later one
					// never replaces it.
					if(pickJAchieveInfo != null) {
						if(!pickJAchieveInfo.m_bComplete && newJAchieveInfo.m_bComplete) {
							pickJAchieveInfo = newJAchieveInfo;
						} else if(pickJAchieveInfo.m_bComplete && newJAchieveInfo.m_bComplete) {
							// 둘다 Complete라면 낮은 간단계부터 처리한다.
							JDictAchieveInfo	dictPickInfo = Info.Achieve.GetAchieveInfo(pickJAchieveInfo.m_sAchieveID);
							JDictAchieveInfo	dictNewInfo = Info.Achieve.GetAchieveInfo(newJAchieveInfo.m_sAchieveID);
							if(dictPickInfo.m_nValue > dictNewInfo.m_nValue) {
								pickJAchieveInfo = newJAchieveInfo;
							}
						}
						pickJDictAchieveInfo = Info.Achieve.GetAchieveInfo(pickJAchieveInfo.m_sAchieveID);
					} else {
						pickJDictAchieveInfo = jDictAchieveInfo;
						pickJAchieveInfo = newJAchieveInfo;
					}

					// Any complete achievement the server sent sets the achievement reward flag,
					// even if another achievement of the type is picked.
					if(newJAchieveInfo.m_bComplete) {
						if(!Info.isGetRewardAchieve)
							Info.isGetRewardAchieve = true;
					}
					bExistSelect = true;
				}
			}

			// If the server knows none of the type's achievements, the one with the lowest
			// m_nValue is shown with a null state.
			if(!bExistSelect) {
				for(int i=0; i<dictAchieveTypeInfo.listAchieveInfo.Count; ++i) {
					if(pickJDictAchieveInfo == null) {
						pickJDictAchieveInfo = (JDictAchieveInfo)dictAchieveTypeInfo.listAchieveInfo[i];
					} else if(pickJDictAchieveInfo.m_nValue > dictAchieveTypeInfo.listAchieveInfo[i].m_nValue) {
						pickJDictAchieveInfo = (JDictAchieveInfo)dictAchieveTypeInfo.listAchieveInfo[i];
					}
				}
			}
			
			// Entries above the account level are dropped after the pick, so a whole type can
			// vanish.
			if(pickJDictAchieveInfo.m_sLimitLv <= Info.accountLv) {
				KeyValuePair<JDictAchieveInfo, JAchieveInfo> pair = new KeyValuePair<JDictAchieveInfo, JAchieveInfo>(pickJDictAchieveInfo, pickJAchieveInfo);
				listAchieveInfo.Add (pair);
			}
		}
		
		// Order is complete first, then higher progress, lower progress type, lower achievement
		// type, lower level limit, then lower ID.
		listAchieveInfo.Sort(delegate(KeyValuePair<JDictAchieveInfo, JAchieveInfo> x, KeyValuePair<JDictAchieveInfo, JAchieveInfo> y)
		                     {
			bool	xComplete = false;
			bool	yComplete = false;
			float	xPrag	= 0;
			float	yPrag	= 0;
			if(x.Value != null) xComplete = x.Value.m_bComplete;
			if(y.Value != null)	yComplete = y.Value.m_bComplete;

			// Counter progress is the current count over m_nValue, e.g. 30 of 120 gives 0.25.
			// Unlike the quest progress, it is not capped at 1.
			if(x.Key.m_byProgType == (byte)EAchieveProgressType.achieve) {
				if(dictAchieveTypeCountList.ContainsKey(x.Key.m_sAchieveType))
					xPrag = (float)dictAchieveTypeCountList[x.Key.m_sAchieveType].m_nCurValue / (float)x.Key.m_nValue;
			}
			if(y.Key.m_byProgType == (byte)EAchieveProgressType.achieve) {
				if(dictAchieveTypeCountList.ContainsKey(y.Key.m_sAchieveType))
					yPrag = (float)dictAchieveTypeCountList[y.Key.m_sAchieveType].m_nCurValue / (float)y.Key.m_nValue;
			}

			// Types 2001 to 3000 replace the ratio with the story list count over the number of
			// talk player groups in chapter type minus 2001. For example, type 2003 uses chapter
			// 2.
			if(x.Key.m_sAchieveType >= 2001 && x.Key.m_sAchieveType <= 3000) {
				int nChapterID = x.Key.m_sAchieveType - 2001;
				List<short> listPlayerList = Info.GetAchieveStoryList(true, (short)nChapterID);
				int nMaxSubGroupNum = 0;
				foreach(JDict.JDictTalkPlayerGroup jD in Info.TalkBox.m_dicTalkPlayerGroup.Values) {
					if(nChapterID == jD.m_sChapterID) nMaxSubGroupNum ++;
				}
				xPrag = (float)listPlayerList.Count / (float)nMaxSubGroupNum;
			}
			if(x.Key.m_sAchieveType >= 2001 && x.Key.m_sAchieveType <= 3000) {
				int nChapterID = x.Key.m_sAchieveType - 2001;
				List<short> listPlayerList = Info.GetAchieveStoryList(true, (short)nChapterID);
				int nMaxSubGroupNum = 0;
				foreach(JDict.JDictTalkPlayerGroup jD in Info.TalkBox.m_dicTalkPlayerGroup.Values) {
					if(nChapterID == jD.m_sChapterID) nMaxSubGroupNum ++;
				}
				xPrag = (float)listPlayerList.Count / (float)nMaxSubGroupNum;
			}
			if(y.Key.m_sAchieveType >= 2001 && y.Key.m_sAchieveType <= 3000) {
				int nChapterID = y.Key.m_sAchieveType - 2001;
				List<short> listPlayerList = Info.GetAchieveStoryList(true, (short)nChapterID);
				int nMaxSubGroupNum = 0;
				foreach(JDict.JDictTalkPlayerGroup jD in Info.TalkBox.m_dicTalkPlayerGroup.Values) {
					if(nChapterID == jD.m_sChapterID) nMaxSubGroupNum ++;
				}
				yPrag = (float)listPlayerList.Count / (float)nMaxSubGroupNum;
			}

			// Type 1003 replaces the ratio with the unit motion list count over the total unit
			// count.
			if(x.Key.m_sAchieveType == 1003) {
				List<short> listUnitList = Info.GetAchieveUnitMotionList();
				xPrag = (float)listUnitList.Count / (float)Info.Unit.dicUnit.Count;
			}
			if(y.Key.m_sAchieveType == 1003) {
				List<short> listUnitList = Info.GetAchieveUnitMotionList();
				yPrag = (float)listUnitList.Count / (float)Info.Unit.dicUnit.Count;
			}
			
			if(xComplete && !yComplete)
				return -1;
			if(!xComplete && yComplete)
				return 1;
			
			if(xPrag > yPrag)
				return -1;
			if(xPrag < yPrag)
				return 1;
			
			if(x.Key.m_byProgType < y.Key.m_byProgType)
				return -1;
			if(x.Key.m_byProgType > y.Key.m_byProgType)
				return 1;
			
			if(x.Key.m_sAchieveType < y.Key.m_sAchieveType)
				return -1;
			if(x.Key.m_sAchieveType > y.Key.m_sAchieveType)
				return 1;
			
			if(x.Key.m_sLimitLv < y.Key.m_sLimitLv)
				return -1;
			if(x.Key.m_sLimitLv > y.Key.m_sLimitLv)
				return 1;
			
			if(x.Key.m_sAchieveID < y.Key.m_sAchieveID)
				return -1;
			if(x.Key.m_sAchieveID > y.Key.m_sAchieveID)
				return 1;
			
			return 0;
		});
	}

	/// <summary>
	/// Starts a claim-all run on the daily tab: collects every receivable quest in the current
	/// list, resets the popup to 0 of N with an empty gauge, and hands the list to the coroutine.
	/// </summary>
	public void AllReceiveDailyQuest()
	{
		if (CurQuestType != EQuestTypeList.eDailyQuestList)
			return;

		m_receiptInfo.Init ();

		List<KeyValuePair<JDictQuestInfo, JQuestInfo>> listReceiptInfo = new List<KeyValuePair<JDictQuestInfo, JQuestInfo>>();
		foreach (KeyValuePair<JDictQuestInfo, JQuestInfo> pair in listQuestInfo) {
			if(pair.Value == null) continue;
			if(pair.Value.m_byStep - pair.Value.m_byRewardStep <= 1) continue;

			listReceiptInfo.Add(new KeyValuePair<JDictQuestInfo, JQuestInfo>(pair.Key, pair.Value));
		}
		objAllReceipt.gameObject.SetActive (true);
		TextReceiptQuestName.text = string.Empty;
		textReceiptVal.text = 0 + " / " + listReceiptInfo.Count.ToString();
		((RectTransform)imgReceiptGauge.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);

		StartCoroutine (AllReceiveDailyQuestRoutine (listReceiptInfo));
	}

	/// <summary>
	/// Claims rewards one at a time. Each request waits until GetQuestReward marks the receipt
	/// received or CancelRecvAll marks it broken.
	/// </summary>
	IEnumerator AllReceiveDailyQuestRoutine(List<KeyValuePair<JDictQuestInfo, JQuestInfo>> listReceiptInfo)
	{
		isGetAllDailiyReward = true;
		int questIndex = 0;
		m_receiptInfo.state = QuestReceiptInfo.EQuestRecvState.eWaitReceive;
		foreach(KeyValuePair<JDictQuestInfo, JQuestInfo> pair in listReceiptInfo) {
			// A cancel stops the run before the next request or right after the current wait. A
			// reward already received stays merged, but its name is not listed.
			if(m_receiptInfo.state == QuestReceiptInfo.EQuestRecvState.eBreak) break;

			m_receiptInfo.state = QuestReceiptInfo.EQuestRecvState.eWaitReceive;
			FenviDex.JNetClient.Obj.QuestReward_REQ (pair.Value.m_sQuestID);
			while(m_receiptInfo.state == QuestReceiptInfo.EQuestRecvState.eWaitReceive) {
				yield return null;
			}
			// The short pauses let each line and the gauge visibly advance.
			yield return new WaitForFixedUpdate();
			yield return new WaitForSeconds(0.25f);
			if(m_receiptInfo.state == QuestReceiptInfo.EQuestRecvState.eBreak) break;

			questIndex++;
			if(questIndex > 1) TextReceiptQuestName.text += "\n";
			// Names the quest by the step before m_byStep, e.g. step 3 gives step 2.
			byte step = (byte)(pair.Value.m_byStep - 1);
			string strName = string.Empty;
			string strDesc = string.Empty;
			Info.GetQuestNameAndDesc(pair.Key, step, -1, ref strName, ref strDesc);
			TextReceiptQuestName.text += questIndex + ". " + strName;
			float height = TextReceiptQuestName.preferredHeight;
			TextReceiptQuestName.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
			// When the text outgrows the list, the list grows to the text height plus 20 and
			// scrolls to the bottom so the newest line stays visible.
			if(rtReceiptQuestList.rect.height <= height) {
				rtReceiptQuestList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height + 20);
				srReceiptRect.verticalNormalizedPosition = 0;
			}
			textReceiptVal.text = questIndex.ToString() + " / " + listReceiptInfo.Count.ToString();
			// Gauge width is the parent width times claimed over total, e.g. a width of 300 with 2
			// of 3 gives 200.
			float gauge_size = ((RectTransform)imgReceiptGauge.transform.parent).rect.width * questIndex / listReceiptInfo.Count;
			((RectTransform)imgReceiptGauge.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, gauge_size);
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(0.25f);
		objAllReceipt.gameObject.SetActive (false);

		// The merged rewards of the whole run are shown in one popup, and only if anything
		// dropped.
		if(m_receiptInfo.IsDrop()) {
			PageMgr.Add ("PopupMultipleReward");
			PageMultipleReward.obj.SetReward(m_receiptInfo.GetDropInfo, m_receiptInfo.GetListMoneyInfo, false);
		}

		isGetAllDailiyReward = false;
		m_receiptInfo.Init ();
		// Requests a fresh list, whose reply rebuilds the page through SetList.
		FenviDex.JNetClient.Obj.QuestList_REQ (Info.bShowDailyQuest);
	}
	
	/// <summary>
	/// Reply handler for one quest reward: adds it to the run's totals and releases the coroutine's
	/// wait.
	/// </summary>
	public void GetQuestReward(JDropInfo dropInfo, List<JMoneyInfo> listMoneyInfo)
	{
		m_receiptInfo.Merge (dropInfo, listMoneyInfo);
		m_receiptInfo.state = QuestReceiptInfo.EQuestRecvState.eReceive;
	}

	public void CancelRecvAll()
	{
		// Does nothing while the state is eNone, so only a run in progress can be broken.
		if (m_receiptInfo.state != QuestReceiptInfo.EQuestRecvState.eNone) {
			m_receiptInfo.state = QuestReceiptInfo.EQuestRecvState.eBreak;
		}
	}
}
