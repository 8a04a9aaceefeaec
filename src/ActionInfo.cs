/*
 * Loads per-unit movement, scale and collision settings from an XML text asset into a table keyed
 * by element name, held by a singleton component that survives scene loads. ActionInfo.Read walks
 * the root's children and turns each one into an ActionUnitInfo, whose own Read fills its fields
 * and collects child Bound elements as BoundInfo. GetUnit returns nothing until Read has run.
 * Reload reads into the existing objects, so references already handed out see the new values.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class BoundInfo
{
	public string	bone			= string.Empty;
	public string	bone_ex			= string.Empty;
	public Vector3	pos				= Vector3.zero;
	public Vector3	pos_ex			= Vector3.zero;
	public float	radius			= 1.0f;
	
	public BoundInfo(XmlElement elt)
	{
		bone		= elt.GetAttribute("bone");
		// radius is required: GetAttribute returns an empty string for a missing attribute, and
		// float.Parse throws on that.
		radius		= float.Parse(elt.GetAttribute("radius"), System.Globalization.CultureInfo.InvariantCulture);
		// optional setting...
		if(elt.HasAttribute("bone_ex"))		bone_ex	= elt.GetAttribute("bone_ex");
		if(elt.HasAttribute("pos"))			pos		= Any.ReadStrVec3(elt.GetAttribute("pos"));
		if(elt.HasAttribute("pos_ex"))		pos_ex	= Any.ReadStrVec3(elt.GetAttribute("pos_ex"));
	}
}

public class ActionUnitInfo
{
	// xml attribute
	public string		id				= string.Empty;
	public string		eff				= string.Empty;
	public string		effMove			= string.Empty;
	public float		move			= 4.5f;
	public float		run				= 5.0f;
	public bool			heavy			= false;
	public int			max_atk			= 3;			// only elite could have 4 atks
	public bool			static_angle	= false;
	public float		ground			= 0f;			// ground offset amount
	public bool			smart_roll		= false;
	public Vector3		size			= Vector3.one;	// 유닛 사이즈에 대한 랜덤 범위
	public List<BoundInfo>	listBound	= new List<BoundInfo>();

	public ActionUnitInfo()	{}
	public ActionUnitInfo(XmlElement elt)
	{
		Read(elt);
	}

	public void Read(XmlElement elt)
	{
		id			= elt.Name;
		// move is required, and run copies it unless given, so move="3" with no run gives run 3,
		// not the field default of 5.
		move		= float.Parse(elt.GetAttribute("move"), System.Globalization.CultureInfo.InvariantCulture);
		run			= move;
		// optional setting...
		if(elt.HasAttribute("run"))			run				= float.Parse(elt.GetAttribute("run"), System.Globalization.CultureInfo.InvariantCulture);
		if(elt.HasAttribute("max_atk"))		max_atk			= int.Parse(elt.GetAttribute("max_atk"));

		if(elt.HasAttribute("ground"))		ground			= float.Parse(elt.GetAttribute("ground"), System.Globalization.CultureInfo.InvariantCulture);

		// Only the attribute's presence counts, so heavy="false" still sets true; a later Read
		// without it leaves an earlier true in place.
		if(elt.HasAttribute("heavy"))		heavy			= true;
		if(elt.HasAttribute("smart_roll"))	smart_roll		= true;
		if(elt.HasAttribute("static_angle"))	static_angle	= true;

		if(elt.HasAttribute("size"))		size		= Any.ReadStrVec3(elt.GetAttribute("size"));

		if(elt.HasAttribute("eff"))			eff			= elt.GetAttribute("eff");
		if(elt.HasAttribute("move_eff"))	effMove		= elt.GetAttribute("move_eff");
		
		// Cleared first so a re-read replaces the bounds rather than appending to them.
		listBound.Clear();
		XmlNodeList	children	= elt.ChildNodes;
		foreach(XmlElement val in children)
		{
			if(val.Name == "Bound")
				listBound.Add(new BoundInfo(val));
		}
	}

	public float GetRandomScale()
	{
		// size.x and size.y are the min and max and z is unused here; size x=0.9, y=1.1 gives a
		// scale in [0.9, 1.1], and the default Vector3.one always gives 1.
		return Random.Range(size.x, size.y);
	}
}

public class ActionInfo : MonoBehaviour
{
	[HideInInspector]
	public static ActionInfo		single;

	// Loaded xml file
	public TextAsset				unit_xml;	// 공용 정보 파일, sunch as roll, run, cheer..

	Dictionary<string, ActionUnitInfo>	dicActionUnit	= new Dictionary<string, ActionUnitInfo>();

	void Awake()
	{
		// A second instance destroys itself, so the first one persists across scenes.
		if(single != null)
		{
			Destroy(gameObject);
			return;
		}

		single	= this;
		DontDestroyOnLoad(gameObject);
	}

	public void Read()
	{
		XmlDocument		xmlDoc	= new XmlDocument();
		xmlDoc.LoadXml(unit_xml.text);
		XmlElement		original	= xmlDoc.DocumentElement;
		XmlNodeList		children	= original.ChildNodes;
		foreach(XmlElement val in children)
		{
			ActionUnitInfo	unit;
			// An existing entry is updated in place, so callers holding it see the reloaded
			// values.
			if(dicActionUnit.TryGetValue(val.Name, out unit))
			{
				unit.Read(val);
			}
			else
			{
				dicActionUnit.Add(val.Name, new ActionUnitInfo(val));
			}
		}

		Debug.Log(dicActionUnit.Count.ToString() + " of unit loaded..");
	} // Read()

	public static void Reload()
	{
		if(single == null)
			return;
		// Does nothing if no instance has run Awake yet.
		single.Read();
	} // Reload()

	public ActionUnitInfo GetUnit(string name_unit)
	{
		ActionUnitInfo	aui;
		if(dicActionUnit.TryGetValue(name_unit, out aui))
			return aui;
		// Unknown names log an error and return null, so callers must check the result.
		Debug.LogError("Can not found action info '" + name_unit + "'");
		return null;
	}
}
