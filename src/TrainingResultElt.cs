using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JClass;
using JDict;
using UtilSys;

/// <summary>
/// One row of the training results (PageTrainingResult, "TrainingResultElt" view): the run number
/// and each stat's result, with a mark when the run was saved. The page's "Board/FinalResult"
/// row shows the stats before and after the save instead, and appears at the end of the list.
/// </summary>
public class TrainingResultElt : MonoBehaviour
{
	Text textIdx;
	Text textStat;
	GameObject objSave;

	void Awake()
	{
		Smart.BeginSearch(this);
		textIdx = Smart.CHILD<Text>("Idx");
		textStat = Smart.CHILD<Text>("Stat");
		objSave = Smart.CHILD<Transform>("Save").gameObject;
	}

	public void SetInfo(int idx, JTrainingResult result)
	{
		textIdx.text = (idx + 1).ToString();

		string str = string.Empty;
		foreach (var kv in result.m_dictStatVal)
		{
			if (str.Length > 0) str += "  ";
			str += Info.GetBaseStatName((BaseStatType)kv.Key) + " " + (kv.Value >= 0 ? "+" : string.Empty) + kv.Value.ToString();
		}
		textStat.text = str;
		objSave.SetActive(result.m_bIsSave);
	}

	public float GetHeight()
	{
		return ((RectTransform)transform).rect.height;
	}

	public void SetFinalInfo(Dictionary<JByte, JShort> dictBefore, Dictionary<JByte, JShort> dictAfter)
	{
		textIdx.text = string.Empty;

		string str = string.Empty;
		foreach (var kv in dictAfter)
		{
			short before = 0;
			JShort val;
			if (dictBefore.TryGetValue(kv.Key, out val))
				before = (short)val;

			if (str.Length > 0) str += "\n";
			str += Info.GetBaseStatName((BaseStatType)(byte)kv.Key) + " " + before.ToString() + " > " + ((short)kv.Value).ToString();
		}
		textStat.text = str;
		objSave.SetActive(false);
		gameObject.SetActive(false);
	}

	public void ShowFinalInfo()
	{
		gameObject.SetActive(true);
	}
}
