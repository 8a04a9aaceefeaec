using UnityEngine;

/// <summary>
/// A unit in a battle between players (added by Emoticon.AutoRegister): a tap on it, with no popup
/// over the battle, opens the emoticon picker aimed at it.
/// </summary>
public class EmoticonTarget : MonoBehaviour
{
    void OnMouseUpAsButton()
    {
        if (PageMgr.onlyRootPage == false)
            return;

        Emoticon.Open(GetComponent<UnitBattle>());
    }
}
