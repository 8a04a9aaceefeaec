/*
 * Three classes of helpers. AniControl waits until its Animation stops, plays next_ani and
 * disables itself. Smart keeps one static stack of transforms: BeginSearch resets it to a root, IN
 * resolves a slash-separated child path from the top and pushes the result, OUT pops, and CHILD
 * resolves a path without pushing. Any3D compares and clamps angles, splits a vector along a
 * direction, and attaches GUIEffect or GUIQuake components, reusing an existing one.
 */
using UnityEngine;
using System.Collections.Generic;

public class AniControl : MonoBehaviour {
	public string next_ani;
	void Update()
	{
		if(!GetComponent<Animation>().isPlaying)
		{
			GetComponent<Animation>().Play(next_ani);
			this.enabled = false;
		}
	}
}
public class Smart
{
	// BeginSearch로 대상Component를 잡아야 함.
	static List<Transform> deepSmart = new List<Transform>();
	public static void BeginSearch(MonoBehaviour mono)
	{
		BeginSearch(mono.transform);
	}
    public static void BeginSearch(GameObject obj)
    {
        BeginSearch(obj.transform);
    }
    public static void BeginSearch(Transform tr)
	{
		// The stack is static and shared, so a BeginSearch from any caller discards an unfinished
		// search.
		deepSmart.Clear();
		deepSmart.Add(tr);
	}
	public static Transform IN(string inner)
	{
		var ret = _in(inner);
		if (ret == null)
			return null;
		deepSmart.Add(ret);
		return ret;
	}
	static Transform _in(string inner)
	{
		if (deepSmart.Count == 0)
        {
            Debug.LogError("Can not Smart into( deepSmart.Count = 0 )");
            return null;
		}

        // Each segment is looked up under the previous one; on a miss the names on the stack are
        // logged and null is returned, so IN pushes nothing.
        string[] paths = inner.Split('/');
        Transform index = deepSmart[deepSmart.Count - 1];
		foreach (var i in paths)
		{
			index = index.FindChild(i);
			if (!index)
			{
				string path = string.Empty;
				foreach (var j in deepSmart)
					path += "\\" + j.name;
				Debug.LogError("Can not Smart into '"+i + "', current is <color=#ffffff>" + path + "</color>");
				return null;
			}
		}
        return index;
	}
	public static void OUT()
	{
		if (deepSmart.Count == 0)
        {
            Debug.LogError("Can not Smart out( deepSmart.Count = 0 )");
            return;
		}
		deepSmart.RemoveAt(deepSmart.Count - 1); 
	}
	public static Transform CHILD(string name)
	{
		return CHILD<Transform>(name);
	}
	public static T CHILD<T>(string name) where T:UnityEngine.Component
	{
		var chil = _in(name);
		if (chil == null)
			return null;
		return chil.GetComponent<T>();
	}
}

public class Any3D
{
	/// <summary>
	/// Narrows min..max into minClip..maxClip and returns false when the range lies wholly outside
	/// the clip on either side. Example: 10..80 with clip 30..60 becomes 30..60 and returns true;
	/// with clip 90..120 it returns false.
	/// </summary>
	public static bool ClampAngleRange(ref float min, ref float max, float minClip, float maxClip)
	{
		// 셋 다 360범위내에 있어야 한다.
		if (GreaterAngle(minClip, min))
		{
			if (GreaterAngle(minClip, max))
				return false;
			min = minClip;
		}
		if (LessAngle(maxClip, max))
		{
			if (LessAngle(maxClip, min))
				return false;
			max = maxClip;
		}
		return true;
	}
	// 180을 넘어가는 경우는 사용중지
	public static bool GreaterAngle(float current, float compare)
	{
		if (current < current - 180)
			compare -= 360;
		return current > compare;
	}
	public static bool GEqualAngle(float current, float compare)
	{
		if (current <= current - 180)
			compare -= 360;
		return current >= compare;
	}
	public static bool LessAngle(float current, float compare)
	{
		if(current > current + 180)
			compare += 360;
		return current < compare;
	}
	public static bool LEqualAngle(float current, float compare)
	{
		if (current >= current + 180)
			compare += 360;
		return current <= compare;
	}
	public static Vector3 ValideVector3(Vector3 origin, Vector3 norValide)
	{
		// Gives the projection of origin onto norValide when that vector has unit length. For
		// example, (1,2,0) on (0,1,0) gives (0,2,0), and InvalideVector3 returns the remainder
		// (1,0,0).
		float dotOrigin = Vector3.Dot(norValide, origin);
		return norValide * dotOrigin;
	}
	public static Vector3 InvalideVector3(Vector3 origin, Vector3 norInvalide)
	{
		float dotOrigin = Vector3.Dot(norInvalide, origin);
		return origin - norInvalide * dotOrigin;
	}
	
	public static void AddGUIEffect(Transform tr, string eff, string sound = "", float volume = 1.0f)
	{
		var guiEffect = tr.GetComponent<GUIEffect>();
		if(!guiEffect)
			guiEffect = tr.gameObject.AddComponent<GUIEffect>();
		guiEffect.enabled = false;
		guiEffect.eff = eff;
		guiEffect.sound = sound;
		guiEffect.volume = volume;
		guiEffect.enabled = true;
	}
    public static void AddGUIQuake(GameObject obj, float power, float timeOutTo = 0)
    {
        var guiQuake = obj.GetComponent<GUIQuake>();
        if (!guiQuake)
            guiQuake = obj.AddComponent<GUIQuake>();

        guiQuake.Now(power, timeOutTo);
    }
}
