using UnityEngine;

/// <summary>
/// A rival leader standing in the skirmish ring (WorldSkirmish): its unit data, ring slot and
/// enemy record, and the height of its top for the camera's zoom.
/// </summary>
public class SkirmishUnit : MonoBehaviour
{
    [HideInInspector] public JDict.DictUnitInfo info;
    [HideInInspector] public int idx = -1;
    [HideInInspector] public JClass.JGuildWarSkirmishEnemyInfo jInfo;

    public void SetInfo(int idxTo, JClass.JGuildWarSkirmishEnemyInfo jInfoTo)
    {
        idx = idxTo;
        jInfo = jInfoTo;
    }

    /// <summary>
    /// A tap on the rival while the ring turns freely opens his board and turns the camera to him.
    /// </summary>
    void OnMouseDown()
    {
        if (Info.skirmishState != Info.SkirmishState.eShow || PageMgr.onlyRootPage == false || PageSkirmish.obj == null)
            return;

        PageSkirmish.obj.ShowUserInfo(jInfo, idx);
        if (WorldSkirmish.single)
            WorldSkirmish.single.CalcAngle(idx);
    }

    /// <summary>
    /// World height of the unit's top: twice the height of its "core" bone above its feet, or two
    /// units when the model has no core.
    /// </summary>
    public float GetHeight()
    {
        float ground = transform.position.y;
        Transform core = Any.FindDeep(transform, "core");
        if (core == null)
            return ground + 2f;
        return ground + (core.position.y - ground) * 2f;
    }
}
