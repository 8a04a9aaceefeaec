/*
 * Shows a labyrinth buff pickup. Setting buffID looks up the buff's info and spawns its field
 * effect at this object's local position. GetBuff removes that effect, spawns the pickup effect
 * and resets the id to -1.
 */
using UnityEngine;

public class BuffObject : MonoBehaviour {

    short m_sBuffID;

    EffectSys.Effect m_effIcon;


    public short buffID
    {
        set
        {
            m_sBuffID = value;
            // An id of -1 skips the lookup, and an effect name of "-1" spawns nothing.
            if (value != -1)
            {
                JDict.JDictLbyBuffInfo info = Info.Labyrinth.GetLbyBuffInfo(value);
                if (info != null && info.m_strFieldEff != "-1")
                    m_effIcon = EffectSys.EffManager.single.Add(info.m_strFieldEff, transform.localPosition);
            }
        }
        get
        {
            return m_sBuffID;
        }
    }

    public void GetBuff()
    {
        if (EffectSys.EffManager.single != null)
        {
            if (m_effIcon != null)
                EffectSys.EffManager.single.RemoveEff(m_effIcon.uid);
            JDict.JDictLbyBuffInfo info = Info.Labyrinth.GetLbyBuffInfo(m_sBuffID);
            if (info != null && info.m_strGetEff != "-1")
                EffectSys.EffManager.single.Add(info.m_strGetEff, transform.localPosition);
        }
        buffID = -1;
        
    }
    public Vector2 GetPos()
    {
        Vector3 pos = transform.localPosition;
        // Drops the height: the 2D position is the x and z of the local position.
        return new Vector2(pos.x, pos.z);
    }
}
