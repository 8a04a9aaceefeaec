/*
 * Builds a static grid of area cells keyed by x and then y, and finds the graded areas reachable
 * from an area through its eight neighbouring cells. Road cells, typed Linker, are walked through
 * recursively, while graded cells, typed Node, are collected and not walked past. The grid and the
 * path list are static and shared, so every Add must happen before GetSibilings is asked. Entries
 * also persist between loads, and a cell already taken keeps its first node.
 */
using System.Collections.Generic;
using System.Linq;

internal class JNode {
    readonly     static Dictionary<int, Dictionary<int, JNode>>     _sortedMap = new Dictionary<int,Dictionary<int, JNode>>();
    
    public short id;

    public int x;
    public int y;

    public Type type;

    public enum Type{
        Node,
        Linker,
    }    

    public JNode(JDict.JDictHeltantDefArea area){
        id = area.m_sAreaIdx;
        x = area.m_posX;
        y = area.m_posY;
        type = area.m_byGrade  == 0 ? Type.Linker : Type.Node;
    }   

    /// <summary>
    /// Appends the node at (x, y) to ret if one exists, and otherwise leaves ret unchanged.
    /// </summary>
    void GetNode(int x, int y, ref List<JNode> ret){
        Dictionary<int, JNode> row;
        if(!_sortedMap.TryGetValue(x, out row))
            return ;
        JNode node;
        if(!row.TryGetValue(y, out node))
            return;
        ret.Add(node);
    }

    public static void Add(JDict.JDictHeltantDefArea area){
        var node = new JNode(area);
        Dictionary<int, JNode> row;
        if (!_sortedMap.TryGetValue(node.x, out row)){
            row = new Dictionary<int, JNode>();
            _sortedMap.Add(node.x, row);
        }
        if(row.ContainsKey(node.y))
            return;
        row.Add(node.y, node);
    }

    /// <summary>
    /// Ids on the current recursion path. This stops a walk from looping through road cells or
    /// returning to the start.
    /// </summary>
    static List< short > stackChecker = new List<short>(); 
    void get_linked_node(ref List<short> wp) {       
        if(wp == null)
            return;

        // 인접 노드 목록을 받아옴
        var linked = new List<JNode>();
            GetNode(x - 1, y + 1, ref linked);
            GetNode(x - 1, y, ref linked);
            GetNode(x - 1, y - 1, ref linked);
            GetNode(x, y + 1, ref linked);
            GetNode(x, y - 1, ref linked);
            GetNode(x + 1, y + 1, ref linked);
            GetNode(x + 1, y, ref linked);
            GetNode(x + 1, y - 1, ref linked);

        // 인접 노드가 있다면, 경로 정보에 넣고 재귀화 과정으로..
        foreach (var subNode in linked) {
            // Neighbours already collected or already on the path are skipped.
            if(subNode == null || wp.Contains(subNode.id) || stackChecker.Contains(subNode.id))
                continue;

            stackChecker.Add(subNode.id);

            if(subNode.type == Type.Linker)
                subNode.get_linked_node(ref wp);
            else
                wp.Add(subNode.id);

            // The id is removed after the branch so other branches may pass through the same road
            // cell.
            stackChecker.Remove(subNode.id);
        }
    }

    public static List<short> GetSibilings(JDict.JDictHeltantDefArea area) {
        var ret = new List<short>();
        stackChecker.Clear();
        var root = new JNode(area);
        // The start id is placed on the path first, so the area never lists itself through a loop
        // of road cells.
        stackChecker.Add(root.id);
        root.get_linked_node(ref ret);
        return ret;
    }
}
