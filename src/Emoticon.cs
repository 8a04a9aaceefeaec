using UnityEngine;

/// <summary>
/// Emoticons between players in a battle: FireEmoticon flies the face from the sender's unit to
/// the receiver's unit (units looked up by net char uid). AutoRegister is called when a battle
/// begins and Unregister when it ends; outside that nothing is shown. In a battle between players
/// (Watcher on a P2P client) AutoRegister makes every unit take taps: a tap opens the picker
/// (Emoticons) aimed at that unit.
/// </summary>
public static class Emoticon
{
    /// <summary>
    /// The seven faces of the picker, in button order; the sprite of each is "EMT_" + name.
    /// </summary>
    public enum FACE
    {
        Hello,
        Laugh,
        Cry,
        Angry,
        Surprise,
        Love,
        Thanks,
    }

    static float SIZE_FROM = 50f;
    static float SIZE_TO = 40f;

    static bool registered = false;

    public static void AutoRegister()
    {
        registered = true;
        if (!Watcher.activated || Watcher.client == null || World.single == null)
            return;

        foreach (UnitBattle unit in World.single.dicCharUID.Values)
        {
            if (unit == null)
                continue;
            unit.gameObject.AddComponent<BoxCollider>();
            unit.gameObject.AddComponent<EmoticonTarget>();
        }
    }

    /// <summary>
    /// Opens the picker beside the unit (in the UI), aimed at it, in place of one already open.
    /// </summary>
    public static void Open(UnitBattle unit)
    {
        Vector3 pos;
        if (!registered || !_to_ui(unit.transform.position, out pos))
            return;

        if (Emoticons.obj != null)
            Object.Destroy(Emoticons.obj.gameObject);
        GameObject g0 = (GameObject)GameObject.Instantiate(UIContainer.single.Get("Emoticons"));
        g0.name = "Emoticons";
        g0.transform.SetParent(PageMgr.obj.transform);
        g0.transform.position = pos;
        g0.GetComponent<Emoticons>().uidTo = unit.GetNetCharUID();
    }

    public static void Unregister()
    {
        registered = false;
    }

    public static void FireEmoticon(long uidFrom, long uidTo, FACE face)
    {
        if (!registered || World.single == null)
            return;

        UnitBattle from, to;
        if (!World.single.dicCharUID.TryGetValue(uidFrom, out from) || from == null)
            return;
        if (!World.single.dicCharUID.TryGetValue(uidTo, out to) || to == null)
            to = from;

        Vector3 posS, posE;
        if (!_to_ui(from.transform.position, out posS) || !_to_ui(to.transform.position, out posE))
            return;

        EmoticonFly.Create(face, posS, posE, SIZE_FROM, SIZE_TO);
    }

    /// <summary>
    /// World point of the field to the UI camera's world space, through the viewport.
    /// </summary>
    static bool _to_ui(Vector3 pos, out Vector3 posUI)
    {
        posUI = Vector3.zero;
        Camera ui = PageMgr.GetUICam();
        if (Camera.main == null || ui == null)
            return false;
        Vector3 vp = Camera.main.WorldToViewportPoint(pos + Vector3.up * 2f);
        vp.z = ui.nearClipPlane + 1f;
        posUI = ui.ViewportToWorldPoint(vp);
        return true;
    }
}
