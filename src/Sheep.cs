using UnityEngine;

/// <summary>
/// The sheep model a unit turns into (UnitBattle.ChangeSheep puts it under the unit). Setting
/// mustDestroy ends the transformation: the sheep removes itself and the unit's sheep turns null.
/// </summary>
public class Sheep : MonoBehaviour
{
    [HideInInspector]
    public bool mustDestroy = false;

    void Update()
    {
        if (!mustDestroy)
            return;

        mustDestroy = false;
        if (EffectSys.EffManager.single && transform.parent)
            EffectSys.EffManager.single.Add("dustdash", transform.parent);
        Destroy(gameObject);
    }
}
