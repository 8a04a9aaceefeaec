using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the assets of the party in play loaded. Push and SearchAndPush reserve assets for the
/// next placement; CompletePush makes that reservation the held set and lets the previous
/// party's assets go. ClearScene drops a reservation that was never completed; FinalClear drops
/// everything.
/// </summary>
public static class PartyPool
{
	static HashSet<Object> m_setHeld = new HashSet<Object>();
	static HashSet<Object> m_setReserved = new HashSet<Object>();

	public static void Push(Object obj)
	{
		if (obj != null)
			m_setReserved.Add(obj);
	}

	/// <summary>
	/// Reserves the sprites, textures and meshes under tr, as AutoPooler.SearchAndCache finds
	/// them.
	/// </summary>
	public static void SearchAndPush(Transform tr)
	{
		UnityEngine.UI.Image image = tr.GetComponent<UnityEngine.UI.Image>();
		if (image && image.sprite)
			Push(image.sprite);
		UnityEngine.UI.RawImage rawImage = tr.GetComponent<UnityEngine.UI.RawImage>();
		if (rawImage && rawImage.texture)
			Push(rawImage.texture);
		MeshFilter mf = tr.GetComponent<MeshFilter>();
		if (mf && mf.sharedMesh)
			Push(mf.sharedMesh);
		Renderer renderer = tr.GetComponent<Renderer>();
		if (renderer)
		{
			foreach (Material m in renderer.sharedMaterials)
			{
				if (m && m.HasProperty("_MainTex"))
					Push(m.GetTexture("_MainTex"));
			}
		}
		foreach (Transform cur in tr)
			SearchAndPush(cur);
	}

	public static void CompletePush()
	{
		m_setHeld = m_setReserved;
		m_setReserved = new HashSet<Object>();
	}

	public static void ClearScene()
	{
		m_setReserved.Clear();
	}

	public static void FinalClear()
	{
		m_setHeld.Clear();
		m_setReserved.Clear();
	}
}
