using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Auto play of the guild war board (the auto toggle of the guild war page). Tiles where the
/// teams clashed are remembered as targets; while isAuto is on, no move is pending and the move
/// cooldown is over, the own unit is sent one movable tile closer to the nearest target, and a
/// reached target is dropped.
/// Lives on GuildWarWorld's object (scene BattleGuildWar); isAuto also makes guild war battles auto.
/// </summary>
public class GuildWarPathFinder : MonoBehaviour
{
    public static GuildWarPathFinder obj;
    public static bool isAuto = false;

    static float STEP_GAP = 0.5f;

    List<Vector2> listTarget = new List<Vector2>();
    float timeToStep;

    void Awake()
    {
        obj = this;
    }

    void OnDestroy()
    {
        if (obj == this)
            obj = null;
    }

    public void AddLastUserPosFromTileInfo(JClass.JGuildWarMapTile tile)
    {
        Vector2 pos = new Vector2(tile.m_byPosX, tile.m_byPosY);
        listTarget.Remove(pos);
        listTarget.Add(pos);
    }

    void Update()
    {
        if (!isAuto || GuildWarWorld.obj == null || Info.GuildWarManager == null)
            return;

        var own = Info.GuildWarManager.ownUser;
        if (own == null || Info.GuildWarManager.isSendMove || own.m_nCoolTime > 0 || Time.unscaledTime < timeToStep)
            return;

        Vector2 cur = new Vector2(own.m_byPosX, own.m_byPosY);
        listTarget.Remove(cur);
        if (listTarget.Count == 0)
            return;

        Vector2 target = listTarget[0];
        foreach (Vector2 t in listTarget)
        {
            if (_dist(cur, t) < _dist(cur, target))
                target = t;
        }

        GuildWarTile best = null;
        float bestDist = _dist(cur, target);
        Vector2[] steps = { new Vector2(1f, 0f), new Vector2(-1f, 0f), new Vector2(0f, 1f), new Vector2(0f, -1f) };
        foreach (Vector2 step in steps)
        {
            Vector2 next = cur + step;
            if (next.x < 0f || next.y < 0f || next.x > 255f || next.y > 255f)
                continue;
            GuildWarTile tile = GuildWarWorld.obj.GetGuildWarTile((byte)next.x, (byte)next.y);
            if (tile == null || !tile.CheckMove())
                continue;
            float d = _dist(next, target);
            if (d < bestDist)
            {
                bestDist = d;
                best = tile;
            }
        }

        timeToStep = Time.unscaledTime + STEP_GAP;
        if (best == null)
        {
            listTarget.Remove(target);
            return;
        }
        best.MoveTile();
    }

    static float _dist(Vector2 a, Vector2 b)
    {
        return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y);
    }
}
