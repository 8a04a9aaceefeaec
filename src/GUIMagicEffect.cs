/*
 * Shows a row of MagicEffectElt buff icons. Refresh mirrors a battle unit's current buffs, reusing
 * icons whose info still matches and destroying the rest. The SetUIBuff overloads turn IDs into
 * dictionary entries and rebuild the whole row at a chosen icon size.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIMagicEffect : MonoBehaviour
{
	[HideInInspector]
	public UnitBattle owner;

    MagicEffectElt[] elts;
    public bool align_left = true;

    public void Refresh()
    {
		if (!owner)
			return;
		if (!World.single)
			return;

        List<Buff> list = World.single.TryGetUnitBuffForIcon(owner);

        MagicEffectElt[] newElts = null;

        if (list.Count > 0)
        {
            newElts = new MagicEffectElt[list.Count];
        }

		//대상 찾기
        for (int i = 0; i < list.Count; ++i)
        {
            Buff buff = list[i];

            if (elts != null)
            {
                for (int j = 0; j < elts.Length; ++j)
                {
                    if (elts[j] == null)
                        continue;
                    if (elts[j].info != buff.info)
                        continue;

                    // The old icon moves to the new array, and its old slot is nulled so cleanup
                    // keeps it. Matching is by info, so each old icon serves one buff at most.
                    newElts[i] = elts[j];

					newElts[i].SetStartTime(buff.timeToStart);
                    elts[j] = null;
                    break;
                }
            }

			//찾으면 넘어감
			if (newElts[i])
				continue;

			//만들기
			GameObject copied = Instantiate(UIContainer.single.Get("MagicEffectElt"));
			copied.name = "Buff" + buff.uid;

			RectTransform trCopied = (RectTransform)copied.transform;
			trCopied.SetParent(transform);
			UtilSys.JUtil.InitTransform(trCopied);
			trCopied.sizeDelta = ((RectTransform)transform).sizeDelta;

			MagicEffectElt elt = copied.GetComponent<MagicEffectElt>();
			elt.SetEff(buff.uid, buff.info, buff.lv, buff.grade, buff.timeLength);

			newElts[i] = elt;
        }

        //지우기
        if (elts != null)
        {
            // What is left here has no matching buff.
            foreach (MagicEffectElt elt in elts)
            {
                if (elt == null)
                    continue;

                Destroy(elt.gameObject);
            }
        }
		//옮기기
        elts = newElts;

        // An empty buff list leaves newElts null, so every old icon is gone and nothing is laid
        // out.
        if (elts == null)
            return;


        float pos = 0.0f;
        foreach (MagicEffectElt elt in elts)
        {
            RectTransform trCopied = (RectTransform)elt.transform;

            trCopied.anchoredPosition = new Vector2(pos, 0);

            // Left-aligned, three buffs sit at 0, 66 and 132; otherwise at 0, -66 and -132.
            pos += align_left ? 66.0f : -66.0f;
        }
    }

	public void SetUIBuff(UtilSys.JShort id, int levelTo, int gradeTo, float size = 64.0f)
	{
		List<UtilSys.JShort> listID = new List<UtilSys.JShort>();
		listID.Add(id);
		SetUIBuff(listID, levelTo, gradeTo, size);
	}
	public void SetUIBuff(List<UtilSys.JShort> listBuff, int levelTo, int gradeTo = 1, float size = 64.0f, List<UtilSys.JShort> enableList = null)
	{
		List<JDict.JDictMagicEffectInfo> listDict = new List<JDict.JDictMagicEffectInfo>();
		for (int i = 0; i < listBuff.Count; ++i)
		{
			listDict.Add(Info.MagicEff.GetEffect((short)listBuff[i]));
		}
		SetUIBuff(listDict, levelTo, gradeTo, size, enableList);
	}

	public void SetUIBuff(List<JDict.JDictMagicEffectInfo> listBuff, int levelTo, int gradeTo, float size = 64.0f, List<UtilSys.JShort> enableList = null)
	{
		if (elts != null)
		{
			foreach (MagicEffectElt elt in elts)
			{
				if (elt != null) Destroy(elt.gameObject);
			}
		}

		// Null dictionary entries leave a null slot and a gap.
		elts = new MagicEffectElt[listBuff.Count];

		// Size 64 gives a step of 72, so icon 2 sits at 144 or -144.
		float stepX = (size + 8) * (align_left ? 1 : -1);
		for (int i = 0; i < listBuff.Count; ++i)
		{
			if (listBuff[i] == null) continue;

			GameObject copied = Instantiate(UIContainer.single.Get("MagicEffectElt"));
			copied.name = "Buff_" + i;

			RectTransform trCopied = (RectTransform)copied.transform;
			trCopied.SetParent(transform);
			UtilSys.JUtil.InitTransform(trCopied);
			trCopied.sizeDelta = new Vector2(size, size);
			trCopied.anchoredPosition = new Vector2(stepX * i, 0.0f);

			MagicEffectElt elt = copied.GetComponent<MagicEffectElt>();
			// The index i is passed as uid, and level and grade are cast to byte.
			elt.SetEff(i, listBuff[i], (byte)levelTo, (byte)gradeTo, (int)listBuff[i].m_nDuration);

			elts[i] = elt;

			// Icons whose ID is missing from enableList get false.
			if (enableList != null)
				UIEnabler.Set(copied, enableList.Contains(listBuff[i].m_sID), false);
		}
	}
}
