using UnityEngine;
using System.Collections.Generic;
using JClass;

/// <summary>
/// Path finding on the Heltant defence map (a child of PageHeltantDefence). Areas are linked by
/// their table's move list, and paths run through the user's own areas only.
/// - FindArea: for auto battle, the path to the nearest area to fight (an enemy area, or an own
///   area in the OCCUPY state), listed from that area back to the current one.
/// - Move: walks to an area one request at a time; ReceivePacket reports each move's reply
///   (error stops the walk) and the next step is sent once the marker has arrived.
/// rtZoneGlow is the glow put on the area the user stands on.
/// </summary>
public class HeltantDefPathFinder : MonoBehaviour
{
    public RectTransform rtZoneGlow;

    static bool waitPacket = false;
    static bool failPacket = false;

    Dictionary<short, JHeltantDefAreaInfo> dicArea = new Dictionary<short, JHeltantDefAreaInfo>();
    List<short> listPath = new List<short>();   // next step first, the goal last

    public static void ReceivePacket(bool error)
    {
        waitPacket = false;
        failPacket = error;
    }

    public void updateRefAreaList()
    {
        dicArea.Clear();
        foreach (JHeltantDefAreaInfo info in PageHeltantDefence.listAreaInfo)
        {
            if (info != null && !dicArea.ContainsKey(info.m_sAreaIdx))
                dicArea.Add(info.m_sAreaIdx, info);
        }
    }

    public void FindArea(out List<short> path)
    {
        path = new List<short>();
        short cur = PageHeltantDefence.jMyInfo.m_sCurAreaIdx;
        List<short> found = _search(cur, _is_fight_area);
        if (found == null)
            return;
        // The stack of the page pops first the area to stand on, so it goes last: the goal itself when
        // it is an own area under attack (defended where it stands), else the area next to the enemy goal.
        int stand = dicArea[found[found.Count - 1]].m_bUserArea ? found.Count - 1 : Mathf.Max(0, found.Count - 2);
        for (int i = found.Count - 1; i >= stand; i--)
            path.Add(found[i]);
    }

    public bool CheckAutoMoveIdx(short idxA, short idxB)
    {
        if (!gameObject.activeSelf || listPath.Count == 0)
            return false;

        short prev = PageHeltantDefence.jMyInfo.m_sCurAreaIdx;
        foreach (short next in listPath)
        {
            if ((prev == idxA && next == idxB) || (prev == idxB && next == idxA))
                return true;
            prev = next;
        }
        return false;
    }

    public void Move(short end_idx)
    {
        updateRefAreaList();
        listPath.Clear();
        List<short> found = _search(PageHeltantDefence.jMyInfo.m_sCurAreaIdx, idx => idx == end_idx);
        if (found == null || found.Count < 2)
            return;
        for (int i = 1; i < found.Count; i++)
            listPath.Add(found[i]);
        waitPacket = false;
        failPacket = false;
        gameObject.SetActive(true);
        _send_next();
    }

    public void Stop()
    {
        listPath.Clear();
        waitPacket = false;
        gameObject.SetActive(false);
    }

    public int GetPathLength(short start_idx, short end_idx)
    {
        updateRefAreaList();
        List<short> found = _search(start_idx, idx => idx == end_idx);
        return found == null ? -1 : found.Count - 1;
    }

    void Update()
    {
        if (waitPacket || listPath.Count == 0)
            return;

        if (failPacket)
        {
            failPacket = false;
            Stop();
            return;
        }

        // The reply has come; the step is done once the map stands on it and the marker stopped.
        if (PageHeltantDefence.jMyInfo.m_sCurAreaIdx == listPath[0])
        {
            listPath.RemoveAt(0);
            if (listPath.Count == 0)
            {
                Stop();
                return;
            }
        }

        if (PageHeltantDefence.obj != null && PageHeltantDefence.obj.CheckMoving())
            return;

        _send_next();
    }

    void _send_next()
    {
        if (listPath.Count == 0)
            return;
        waitPacket = true;
        FenviDex.JNetClient.Obj.HeltantDefMove_REQ(listPath[0]);
    }

    bool _is_fight_area(short idx)
    {
        JHeltantDefAreaInfo info;
        if (!dicArea.TryGetValue(idx, out info))
            return false;
        // An enemy area is fought unless it is the enemies' main base (grade 1), which cannot be attacked.
        if (!info.m_bUserArea)
            return Info.HeltantDef.GetHeltantDefAreaInfo(idx).m_byGrade != 1;
        return info.m_byAreaState == (int)PageHeltantDefence.eHELTANT_DEF_AREA_STATE.OCCUPY;
    }

    /// <summary>
    /// Breadth-first search from start over the area links; areas in between must be the user's.
    /// Returns the areas from start to the first one that matches, or null.
    /// </summary>
    List<short> _search(short start, System.Func<short, bool> goal)
    {
        Dictionary<short, short> from = new Dictionary<short, short>();
        Queue<short> queue = new Queue<short>();
        from.Add(start, start);
        queue.Enqueue(start);
        while (queue.Count > 0)
        {
            short idx = queue.Dequeue();
            if (goal(idx))
            {
                List<short> path = new List<short>();
                for (short p = idx; ; p = from[p])
                {
                    path.Insert(0, p);
                    if (p == start)
                        break;
                }
                return path;
            }

            JHeltantDefAreaInfo info;
            if (idx != start && (!dicArea.TryGetValue(idx, out info) || !info.m_bUserArea))
                continue;

            JDict.JDictHeltantDefArea area;
            if (!Info.HeltantDef.m_dictHeltantDefAreaInfo.TryGetValue(idx, out area))
                continue;
            foreach (short next in area.m_listMoveAreaIdx)
            {
                if (from.ContainsKey(next))
                    continue;
                from.Add(next, idx);
                queue.Enqueue(next);
            }
        }
        return null;
    }
}
