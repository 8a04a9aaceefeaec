using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The ground of a field scene: a grid of sizeX by sizeY square cells of PART_V world units, laid
/// from the origin along +x and +z. The scene fills its serialized data:
/// - heights: ground height at each cell corner, (sizeX+1)*(sizeY+1) values, row by row along x
///   (empty = flat ground at 0);
/// - road: walkable cells, sizeX*sizeY values, row by row along x (empty = every cell);
/// - idx_zone: four values per battle zone, the zone's cell rectangle x0, y0, x1, y1 (inclusive);
///   a zone is entered through its y0 side and left through its y1 side, heading +z;
/// - for_raid (raid field), custom_max_z (far z limit of the camera, -1 = none).
/// A unit kept in a zone stays inside that rectangle; any unit stays on road cells.
/// </summary>
public class FieldGrid : MonoBehaviour
{
    public const float PART_V = 1f;
    public const float MINIMAP_SCALE = 0.1f;
    public const int MINIMAP_SIGHT = 3;

    public int sizeX = 0;
    public int sizeY = 0;
    public float[] heights = new float[0];
    public bool[] road = new bool[0];
    public int[] idx_zone = new int[0];
    public bool for_raid = false;
    public float custom_max_z = -1;

    [HideInInspector]
    public List<Vector2> minimapline = new List<Vector2>();

    /// <summary>
    /// Builds the minimap line: the middle of the road of every row, in minimap units.
    /// </summary>
    public void AwakeMinimap()
    {
        minimapline.Clear();
        for (int y = 0; y < sizeY; y++)
        {
            float sum = 0f;
            int cnt = 0;
            for (int x = 0; x < sizeX; x++)
            {
                if (!_is_road(x, y))
                    continue;
                sum += x + 0.5f;
                cnt++;
            }
            if (cnt == 0)
                continue;
            minimapline.Add(new Vector2(sum / cnt * PART_V, (y + 0.5f) * PART_V) * MINIMAP_SCALE);
        }
    }

    public float GetHeight(Vector3 pos)
    {
        return GetHeight(new Vector2(pos.x, pos.z));
    }

    /// <summary>
    /// Ground height under x, z (a world point's x and z), between the four corners of its cell.
    /// </summary>
    public float GetHeight(Vector2 pos)
    {
        if (sizeX <= 0 || sizeY <= 0 || heights == null || heights.Length < (sizeX + 1) * (sizeY + 1))
            return 0f;

        float fx = Mathf.Clamp(pos.x / PART_V, 0f, sizeX);
        float fy = Mathf.Clamp(pos.y / PART_V, 0f, sizeY);
        int x = Mathf.Min(sizeX - 1, Mathf.FloorToInt(fx));
        int y = Mathf.Min(sizeY - 1, Mathf.FloorToInt(fy));
        float rx = fx - x;
        float ry = fy - y;
        float h00 = heights[y * (sizeX + 1) + x];
        float h10 = heights[y * (sizeX + 1) + x + 1];
        float h01 = heights[(y + 1) * (sizeX + 1) + x];
        float h11 = heights[(y + 1) * (sizeX + 1) + x + 1];
        return Mathf.Lerp(Mathf.Lerp(h00, h10, rx), Mathf.Lerp(h01, h11, rx), ry);
    }

    public Vector3 GetVector3(Vector3 pos)
    {
        return new Vector3(pos.x, GetHeight(pos), pos.z);
    }

    public Vector3 GetVector3(Vector2 pos)
    {
        return new Vector3(pos.x, GetHeight(pos), pos.y);
    }

    /// <summary>
    /// True when a unit of the given radius at pos would leave its ground: the zone's rectangle
    /// (zone -1 = the whole grid) or the road. adj is the move that puts it back.
    /// </summary>
    public bool CheckAtRoad(int zone, Vector2 pos, float radius, out Vector2 adj)
    {
        adj = Vector2.zero;
        if (sizeX <= 0 || sizeY <= 0)
            return false;

        Vector2 min, max;
        _get_rect(zone, out min, out max);
        float r = Mathf.Min(radius, PART_V * 0.5f);
        Vector2 fixedPos = new Vector2(
            _clamp(pos.x, min.x + r, max.x - r),
            _clamp(pos.y, min.y + r, max.y - r));

        int cx = _cell(fixedPos.x, sizeX);
        int cy = _cell(fixedPos.y, sizeY);
        if (!_is_road(cx, cy))
        {
            int bx, by;
            if (_nearest_road(cx, cy, out bx, out by))
            {
                fixedPos.x = _into(fixedPos.x, bx * PART_V, (bx + 1) * PART_V, r);
                fixedPos.y = _into(fixedPos.y, by * PART_V, (by + 1) * PART_V, r);
            }
        }

        adj = fixedPos - pos;
        return adj.sqrMagnitude > 0f;
    }

    /// <summary>
    /// True when pos is inside the zone's rectangle, i.e. the unit has crossed its entrance.
    /// </summary>
    public bool CrossAtRoad(int zone, Vector2 pos)
    {
        if (zone < 0 || zone >= idx_zone.Length / 4)
            return false;
        Vector2 min, max;
        _get_rect(zone, out min, out max);
        return pos.x >= min.x && pos.x <= max.x && pos.y >= min.y && pos.y <= max.y;
    }

    /// <summary>
    /// The middle of the zone's entrance (begin) or exit line on the ground, and the way through it.
    /// </summary>
    public bool GetZoneInfo(int zone, bool begin, out Vector3 from, out Vector3 dir)
    {
        from = Vector3.zero;
        dir = Vector3.forward;
        if (zone < 0 || zone >= idx_zone.Length / 4)
            return false;
        Vector2 min, max;
        _get_rect(zone, out min, out max);
        from = GetVector3(new Vector2((min.x + max.x) * 0.5f, begin ? min.y : max.y));
        return true;
    }

    /// <summary>
    /// Next point to walk to from 'from' on the way to 'final': final itself when the straight way
    /// stays on the road, otherwise the farthest cell centre of the road route that can be walked
    /// to straight.
    /// </summary>
    public Vector2 GetPointToFinal(Vector2 from, Vector2 final, float radius)
    {
        if (sizeX <= 0 || sizeY <= 0 || _straight(from, final))
            return final;

        int sx = _cell(from.x, sizeX), sy = _cell(from.y, sizeY);
        int ex = _cell(final.x, sizeX), ey = _cell(final.y, sizeY);
        Dictionary<int, int> prev = new Dictionary<int, int>();
        Queue<int> queue = new Queue<int>();
        int start = sy * sizeX + sx, goal = ey * sizeX + ex;
        prev.Add(start, start);
        queue.Enqueue(start);
        while (queue.Count > 0 && !prev.ContainsKey(goal))
        {
            int c = queue.Dequeue();
            int x = c % sizeX, y = c / sizeX;
            int[] nx = { x + 1, x - 1, x, x };
            int[] ny = { y, y, y + 1, y - 1 };
            for (int i = 0; i < 4; i++)
            {
                if (nx[i] < 0 || ny[i] < 0 || nx[i] >= sizeX || ny[i] >= sizeY)
                    continue;
                int n = ny[i] * sizeX + nx[i];
                if (prev.ContainsKey(n) || !_is_road(nx[i], ny[i]))
                    continue;
                prev.Add(n, c);
                queue.Enqueue(n);
            }
        }
        if (!prev.ContainsKey(goal))
            return final;

        List<int> path = new List<int>();
        for (int c = goal; c != start; c = prev[c])
            path.Insert(0, c);
        Vector2 next = final;
        for (int i = path.Count - 1; i >= 0; i--)
        {
            Vector2 centre = new Vector2((path[i] % sizeX + 0.5f) * PART_V, (path[i] / sizeX + 0.5f) * PART_V);
            next = centre;
            if (_straight(from, centre))
                break;
        }
        return next;
    }

    void _get_rect(int zone, out Vector2 min, out Vector2 max)
    {
        if (zone >= 0 && zone < idx_zone.Length / 4)
        {
            min = new Vector2(idx_zone[zone * 4] * PART_V, idx_zone[zone * 4 + 1] * PART_V);
            max = new Vector2((idx_zone[zone * 4 + 2] + 1) * PART_V, (idx_zone[zone * 4 + 3] + 1) * PART_V);
            return;
        }
        min = Vector2.zero;
        max = new Vector2(sizeX * PART_V, sizeY * PART_V);
    }

    bool _is_road(int x, int y)
    {
        if (x < 0 || y < 0 || x >= sizeX || y >= sizeY)
            return false;
        if (road == null || road.Length < sizeX * sizeY)
            return true;
        return road[y * sizeX + x];
    }

    bool _nearest_road(int cx, int cy, out int bx, out int by)
    {
        bx = cx;
        by = cy;
        int maxRing = Mathf.Max(sizeX, sizeY);
        for (int ring = 1; ring <= maxRing; ring++)
        {
            float best = float.MaxValue;
            bool found = false;
            for (int y = cy - ring; y <= cy + ring; y++)
            {
                for (int x = cx - ring; x <= cx + ring; x++)
                {
                    if (Mathf.Abs(x - cx) != ring && Mathf.Abs(y - cy) != ring)
                        continue;
                    if (!_is_road(x, y))
                        continue;
                    float d = (x - cx) * (x - cx) + (y - cy) * (y - cy);
                    if (d < best)
                    {
                        best = d;
                        bx = x;
                        by = y;
                        found = true;
                    }
                }
            }
            if (found)
                return true;
        }
        return false;
    }

    bool _straight(Vector2 a, Vector2 b)
    {
        float len = (b - a).magnitude;
        int steps = Mathf.Max(1, Mathf.CeilToInt(len / (PART_V * 0.5f)));
        for (int i = 0; i <= steps; i++)
        {
            Vector2 p = Vector2.Lerp(a, b, (float)i / steps);
            if (!_is_road(_cell(p.x, sizeX), _cell(p.y, sizeY)))
                return false;
        }
        return true;
    }

    static int _cell(float v, int size)
    {
        return Mathf.Clamp(Mathf.FloorToInt(v / PART_V), 0, size - 1);
    }

    // Moves v into [min, max] when outside, r further in than the edge it crossed.
    static float _into(float v, float min, float max, float r)
    {
        if (v < min)
            return Mathf.Min(min + r, (min + max) * 0.5f);
        if (v > max)
            return Mathf.Max(max - r, (min + max) * 0.5f);
        return v;
    }

    static float _clamp(float v, float min, float max)
    {
        if (min > max)
            return (min + max) * 0.5f;
        return Mathf.Clamp(v, min, max);
    }
}
