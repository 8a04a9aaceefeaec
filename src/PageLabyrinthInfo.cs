using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JDict;

/// <summary>
/// Labyrinth list popup ("PopupLabyrinthInfo") of one labyrinth type: a LabyrinthElt card per
/// required level (the first floors of the type). A card opens PopupLabyrinthFloorInfo, which
/// starts or sweeps the run.
/// </summary>
public class PageLabyrinthInfo : PageTiny
{
	public static PageLabyrinthInfo obj;

	Text m_txtTitle;
	Text m_txtDesc;
	Text m_txtEnterCnt;
	RectTransform m_rtList;

	ELbyType m_eLbyType = ELbyType.eMAX;

	protected override void Awake()
	{
		base.Awake();
		obj = this;

		Smart.BeginSearch(this);
		Smart.IN("Board");
		m_txtTitle = Smart.CHILD<Text>("Title");
		m_txtDesc = Smart.CHILD<Text>("Desc");
		m_txtEnterCnt = Smart.CHILD<Text>("EnterCnt");
		m_rtList = Smart.CHILD<RectTransform>("Scroll/Content");
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	public void SetType(ELbyType eLbyType)
	{
		m_eLbyType = eLbyType;

		JDictLbyType infoType;
		if (Info.Labyrinth.m_dicLbyTypeInfo.TryGetValue(eLbyType, out infoType))
		{
			m_txtTitle.text = infoType.m_strName;
			m_txtDesc.text = infoType.m_strDesc;
		}
		m_txtEnterCnt.text = Info.labyrinthProg.GetEnterCnt(eLbyType).ToString();

		for (int i = m_rtList.childCount - 1; i >= 0; --i)
		{
			GameObject child = m_rtList.GetChild(i).gameObject;
			child.transform.SetParent(null);
			Destroy(child);
		}

		List<short> listLbyID;
		if (!Info.Labyrinth.m_dicLbyTypeList.TryGetValue(eLbyType, out listLbyID))
			return;

		// The recommended card is the highest required level the account has reached.
		LabyrinthElt recommend = null;
		bool hasProgress = false;
		for (int i = 0; i < listLbyID.Count; ++i)
		{
			GameObject row = (GameObject)Instantiate(UIContainer.single.Get("LabyrinthElt"));
			row.name = "LabyrinthElt" + i;
			row.transform.SetParent(m_rtList, false);

			LabyrinthElt elt = row.GetComponent<LabyrinthElt>();
			elt.SetInfo(listLbyID[i]);
			if (elt.onProgress)
			{
				elt.SetOnProgressStamp();
				hasProgress = true;
			}
			else if (elt.level <= Info.accountLv && (recommend == null || recommend.level < elt.level))
			{
				recommend = elt;
			}
		}

		if (!hasProgress && recommend != null)
			recommend.SetRecommandStamp();
	}
}
