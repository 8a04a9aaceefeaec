/*
 * Resolves unit prefabs by case-insensitive name, either from inspector arrays or from loaded
 * asset bundles, through a singleton that survives scene loads. Awake fills one table for the
 * chosen mode, with bundle entries written as "name:bundle". Get turns the unit's promotion step
 * or costume into a name suffix and falls back to the bare name when that variant is not
 * registered. It then loads or looks up the prefab, returning null when it is absent.
 */
using UnityEngine;
using System.Collections.Generic;

// All Unit Prefab Container
public class UnitContainer : MonoBehaviour
{
	public static UnitContainer	single;

	public bool					useBundle;
	public string[]				unitBundle;
	public GameObject[]			hero;
	public GameObject[]			monTiny;
	public GameObject[]			monHuge;
	public GameObject[]			etc;

	Dictionary<string, KeyValuePair<string, string>>	dicUnitBundle	= new Dictionary<string, KeyValuePair<string, string>>();
	Dictionary<string, GameObject>						dicRes			= new Dictionary<string, GameObject>();

	void Awake()
	{
		if(single)
		{
			Destroy(gameObject);
			return;
		}

		single	= this;
		DontDestroyOnLoad(gameObject);

		if(useBundle)
		{
			char[]	seps	= { ':' };
			foreach(string val in unitBundle)
			{
				string[]	strName	= val.Split(seps);
				dicUnitBundle.Add(strName[0].ToLower(), new KeyValuePair<string, string>(strName[1], strName[0]));
			}
		}
		else
		{
			foreach(GameObject go in hero)		AddRes(go);
			foreach(GameObject go in monTiny)	AddRes(go);
			foreach(GameObject go in monHuge)	AddRes(go);
			foreach(GameObject go in etc)		AddRes(go);
		}
	}

	void AddRes(GameObject obj)
	{
		string	strName	= obj.name.ToLower();
		// Add throws if two prefabs across the four arrays share a lowercased name.
		dicRes.Add(strName, obj);
	}
	
	public bool IsExist(string nameUnit)
	{
		if(useBundle)	return dicUnitBundle.ContainsKey(nameUnit.ToLower());
		else			return dicRes.ContainsKey(nameUnit.ToLower());
	}
	
	public GameObject Get(string nameUnit, byte unitStep = 1, short sCostume = -1)
	{
		string	strExtention	= string.Empty;
		// -1 means no costume, and the promotion step is consulted only in that case.
		if (sCostume == (-1))
		{
			if (unitStep > 1)
			{
				// Steps above 1 append "_" plus the row's model step, so model step 2 turns
				// nameUnit into nameUnit_2.
				JDict.JDictUnitPromotion	row	= Info.Unit.GetUnitPromotion(unitStep);
				if (row != null)
					strExtention	= "_" + row.m_by3DModelStep.ToString();
			}
		}
		else
		{
			// For costumes the suffix depends only on the sell type: eDefault1 adds nothing,
			// eDefault2 adds "_1", and any other type adds "_c" plus the id padded to three
			// digits, so id 7 gives "_c007".
			var	rCostumeInfo	= Info.Costume.GetOriginalCostume(sCostume);
			// 코스튬은 스텝 개념이 없다.
			switch (rCostumeInfo.m_eSellType)
			{
			case JDict.JDictCostumeInfo.ESellType.eDefault1:	strExtention	= string.Empty;		break;
			case JDict.JDictCostumeInfo.ESellType.eDefault2:	strExtention	= "_1";				break;
			default:											strExtention	= "_c" + rCostumeInfo.m_sCostumeID.ToString("000");	break;
			}
		}

		string	strRealName	= nameUnit + strExtention;
		// An unregistered variant falls back to the bare unit name.
		if (!IsExist(strRealName))
			strRealName	= nameUnit;

		GameObject	objCost	= null;
		if(useBundle)
		{
			KeyValuePair<string, string>	kVal;
			AssetBundle						bundle;
			// Both the name and its bundle must be found; otherwise null is returned without
			// logging.
			if(dicUnitBundle.TryGetValue(strRealName.ToLower(), out kVal) && BundleHelper.m_dicBundle.TryGetValue(kVal.Key, out bundle))
			{
				objCost	= bundle.LoadAsset(kVal.Value, typeof(GameObject)) as GameObject;
				if(!objCost)
					Debug.LogError("Can not load '" + strRealName + "'");
			}
		}
		else dicRes.TryGetValue(strRealName.ToLower(), out objCost);

		return objCost;
	}
}
