using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Debug line drawer (bounds and hit shapes): Lock opens the polyline with the given id, colour
/// and width, Add appends points to the open line, Unlock closes it. A new Lock on an id replaces
/// its old points. The lines are kept per id; nothing is drawn.
/// </summary>
public class Lines : MonoBehaviour
{
    public static Lines single;

    public class Line
    {
        public Color col;
        public float width;
        public List<Vector3> points = new List<Vector3>();
    }

    public Dictionary<string, Line> dicLine = new Dictionary<string, Line>();
    Line locked;

    void Awake()
    {
        single = this;
    }

    void OnDestroy()
    {
        if (single == this)
            single = null;
    }

    public void Lock(string id, Color col, float width = 1f)
    {
        Line line;
        if (!dicLine.TryGetValue(id, out line))
        {
            line = new Line();
            dicLine.Add(id, line);
        }
        line.col = col;
        line.width = width;
        line.points.Clear();
        locked = line;
    }

    public void Add(Vector3 pos)
    {
        if (locked != null)
            locked.points.Add(pos);
    }

    public void Unlock()
    {
        locked = null;
    }
}
