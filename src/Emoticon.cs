using UnityEngine;

/// <summary>
/// Emoticons between players in a battle: FireEmoticon flies the face from the sender's unit to
/// the receiver's unit (units looked up by net char uid). AutoRegister is called when a battle
/// begins and Unregister when it ends; outside that nothing is shown.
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
