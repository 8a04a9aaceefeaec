/*
 * Pools the flying gold and item objects and launches them toward the UI counters. Awake publishes
 * the singleton, finds the child camera and resets the shared counters. Start destroys the manager
 * unless the scene is a non-lobby battle with a dungeon page. AddGold and AddItem compute the
 * target points, take free pooled objects and fire them. Distribute decides ahead of time how much
 * gold each unit drops and which units drop items.
 */
using UnityEngine;
using System.Collections.Generic;

using ContainerSys;

public class FlyManager : MonoBehaviour
{
    public static FlyManager single = null;

    public static Camera cam;
    public static Vector3 TARGET_GOLD;
    public static Vector3 TARGET_ITEM;

    public FlyGold[] flyGolds;
    public FlyItem[] flyItems;

    void Awake()
    {
        single = this;
        
        FlyGold.lastTime = 0.0f;
        // cam is the child camera whose world space holds TARGET_GOLD and TARGET_ITEM.
        cam = transform.FindChild("Camera").GetComponent<Camera>();

        FlyGold.accGold = 0;
        FlyItem.accItem = 0;
    }

    void Start()
    {
        bool create = !World.single.isLbyBattle 
                  && World.single.m_eWorldType == World.Type.Battle
                  && PagePlayDungeon.obj
                  ;

        if (!create)
            Destroy(gameObject);
    }

    bool already_build = false;

    /// <summary>
    /// Projects the gold and item counters through the UI camera into viewport space, then back out
    /// through cam at depth 8, so each target lines up with its counter on screen.
    /// </summary>
    void _build_target_pos()
    {
        if (already_build)
            return;
        
        Camera ui_cam = PageMgr.GetUICam();

        Vector3 obj_pos = PagePlayDungeon.obj.txtGoldAmount.transform.position;
        Vector3 cam_pos = ui_cam.WorldToViewportPoint(obj_pos);

        obj_pos = PagePlayDungeon.obj.txtItemAmount.transform.position;
        Vector3 cam_pos2 = ui_cam.WorldToViewportPoint(obj_pos);

        cam_pos.z = 8.0f;
        cam_pos2.z = 8.0f;

        TARGET_GOLD = cam.ViewportToWorldPoint(cam_pos);
        TARGET_ITEM = cam.ViewportToWorldPoint(cam_pos2);
    }

    void OnDestroy()
    {
        single = null;
    }

    public void AddGold(Vector3 center, int gold, int piece)
    {
        if (gold == 0)
            return;

        // Zero pieces is treated as one, which keeps the division below from failing.
        if (piece == 0)
            piece = 1;

        _build_target_pos();

        center = Camera.main.transform.InverseTransformPoint(center);
        
        // Each piece gets gold / piece, at least 1, and the last piece takes what is left: gold 10
        // in 3 pieces gives 3, 3 and 4.
        int thres = Mathf.Max(1, gold / piece);

        for (int i = 0; i < piece; i++)
        {
            FlyGold _gold = _get_free_gold();

            // Once the pool runs out, the remaining pieces are not launched.
            if (_gold == null)
                return;

            int each = thres;

            if (i == piece - 1)
                each = gold;
            else
                gold -= thres;

            _gold.Fire(center, each);
        }
    }

    public void AddItem(Vector3 center, Vector3 euler)
    {
        FlyItem _item = _get_free_item();

        if (_item == null)
            return;

        _build_target_pos();

        // The item flies on layer 8 while bouncing in the world, and FlyBox later moves it to
        // layer 9.
        Any.ChangeLayer(_item.transform, 8);
        _item.Fire(center, euler);
    }

    /// <summary>
    /// Returns the first inactive pooled object, or logs and returns null when all of them are
    /// active.
    /// </summary>
    FlyGold _get_free_gold()
    {
        foreach (FlyGold _gold in flyGolds)
        {
            if (!_gold.gameObject.activeSelf)
                return _gold;
        }

        Debug.Log("<color=#ff0000>Too many gold!</color>");
        return null;
    }

    FlyItem _get_free_item()
    {
        foreach (FlyItem _item in flyItems)
        {
            if (!_item.gameObject.activeSelf)
                return _item;
        }

        Debug.Log("<color=#ff0000>Too many item!</color>");
        return null;
    }

    public void Distribute(List<UnitBattle> units, int gold, int item)
    {
        if (gold > 0)
        {
            int total = 0;

            foreach (UnitBattle _unit in units)
            {
                if (_unit.isBoss)
                    _unit.put_gold_piece = UnityEngine.Random.Range(8, 12);
                else
                    _unit.put_gold_piece = UnityEngine.Random.Range(1, 4);

                total += _unit.put_gold_piece;
            }

            // Gold is split by piece count: bosses draw 8 to 11 pieces and other units 1 to 3,
            // since the int Range excludes its maximum. For example, gold 100 over 7 pieces gives
            // 14 per piece, and the remainder of 2 is added to each boss.
            int gold_piece = gold / total;
            int gold_remainder = gold - gold_piece * total;

            foreach (UnitBattle _unit in units)
            {
                _unit.put_gold = _unit.put_gold_piece * gold_piece;

                if (_unit.isBoss)
                    _unit.put_gold += gold_remainder;
            }
        }

        List<UnitBattle> _list = new List<UnitBattle>();

        foreach (UnitBattle _unit in units)
        {
            if (!_unit.isBoss)
                _list.Add(_unit);
        }

        // Items go to distinct non-boss units chosen at random, and each unit is removed from the
        // candidate list once it is picked.
        for (int i = 0; i < item; i++)
        {
            int index = UnityEngine.Random.Range(0, _list.Count);

            _list[index].put_item = true;
            _list.RemoveAt(index);
        }
    }
}
