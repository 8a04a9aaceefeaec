/*
 * Builds a spirit tree view and the active spirit party slots for this page. RefreshSpiritList
 * clears the last layout, then walks the tree from Info.Spirit.rootNode depth first, using each
 * node's m_nChildIdx as a cursor, and places one element per spirit on a grid anchored to the
 * top-left that grows right and down. SetOthersElt then places leftover rare and common nodes
 * below that grid, and SetSpiritPoint turns the collected start points into elbow lines toward
 * higher-rank elements. Layout and line steps share dicSpiritElt and spiritPoint.
 * RefreshSpiritPartyList fills the party slots from active spirits and then overlays level locks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UtilSys;
using JClass;
using JDict;
using UnitySlot;

public class PageSpiritList : PageTiny
{
	/// <summary>
	/// Number of leftover common spirits SetOthersElt puts on one row before wrapping to the next
	/// row.
	/// </summary>
	const int SPIRIT_ROW_COUNT = 3;

	/// <summary>
	/// Left and top margin of the tree: X starts at 130 and Y at -130, because elements are
	/// anchored to the top-left of rtScrollRect and lower rows have more negative Y.
	/// </summary>
	const float START_POS = 130.0f;
	/// <summary>
	/// Horizontal gap between siblings; with ELT_SIZE one sibling step is 150 + 30 = 180.
	/// </summary>
	const float POS_GAP_X = 30.0f;
	/// <summary>
	/// Vertical gap between rows; one row step is an element height plus 30.
	/// </summary>
	const float POS_GAP_Y = 30.0f;

	/// <summary>
	/// Set in OnEnable so other code can reach the live page; cleared in OnDestroy.
	/// </summary>
	public static PageSpiritList obj;

	/// <summary>
	/// Parent whose active DynamicSlot children become the party slots in Awake.
	/// </summary>
	public RectTransform rtSelectList;
	/// <summary>
	/// Content that holds every list element; its height grows whenever a row is placed below its
	/// current height.
	/// </summary>
	public RectTransform rtScrollRect;
	/// <summary>
	/// Parent for line segments; InitSpiritList destroys its children before each layout.
	/// </summary>
	public RectTransform rtSpiritLine;
	/// <summary>
	/// Parent for the frames drawn around rows that contain rare spirits.
	/// </summary>
	public RectTransform rtSpiritFrame;

	List<DynamicSlot> listPartySlots = new List<DynamicSlot>();

	/// <summary>
	/// Placed elements keyed by spirit ID. CreateListElt uses Add, so placing the same spirit twice
	/// in one refresh throws; later steps read positions back from here.
	/// </summary>
	Dictionary<short, SpiritListElt> dicSpiritElt = new Dictionary<short, SpiritListElt>();
	/// <summary>
	/// Line data collected while rows are placed and turned into segments by SetSpiritPoint.
	/// </summary>
	List<SpiritPoint> spiritPoint = new List<SpiritPoint>();
	/// <summary>
	/// Tint for lines and frames when CheckSpiritChild holds; disableColor is used otherwise.
	/// </summary>
	Color enableColor = new Color(0.7f, 0.7f, 0.7f);
	Color disableColor = new Color(0.35f, 0.35f, 0.35f);

	/// <summary>
	/// Extra horizontal gap between a node and the column of its children; one depth step is
	/// ELT_SIZE + 90 = 240.
	/// </summary>
	float POS_GAP_GRADE = 90.0f;
	/// <summary>
	/// Width and height given to each element in CreateListElt.
	/// </summary>
	float ELT_SIZE = 150.0f;
	void OnEnable()
	{
		obj = this;

	}
	protected override void  OnDestroy()
	{
		base.OnDestroy();
		// Clears the static reference only if it still points here, so a newer instance keeps its
		// own.
		if (obj == this) obj = null;
	}

	protected override void  Awake()
	{
		base.Awake();
		Info.partyList.SetCurPartyType(PartyType.Spirit);

		// Slot order follows the hierarchy; RefreshSpiritPartyList and CheckSpiritSlotLock index
		// this list by position, so it must be filled before they run.
		listPartySlots.AddRange(rtSelectList.GetComponentsInChildren<DynamicSlot>());
	}

	protected override void  Start()
	{
		base.Start();

		// Runs after Awake has collected the slots.
		RefreshList();
	}

    /// <summary>
    /// Removes every element, line and frame from the last layout so the next layout starts empty.
    /// </summary>
    void InitSpiritList() 
    {
        if (dicSpiritElt.Count > 0)
        {
            foreach (KeyValuePair<short, SpiritListElt> elt in dicSpiritElt)
            {
                GameObject.Destroy(elt.Value.gameObject);
            }

            dicSpiritElt.Clear();
        }

        if (rtSpiritLine.childCount > 0)
        {
            // Object.Destroy takes effect at the end of the frame, so childCount does not change
            // inside this loop and every child is reached by index.
            for (int idx = 0; idx < rtSpiritLine.childCount; idx++)
            {
                GameObject.Destroy(rtSpiritLine.GetChild(idx).gameObject);
            }

            // spiritPoint is emptied here, together with the old line objects.
            spiritPoint.Clear();
        }

        if (rtSpiritFrame.childCount > 0)
        {
            for (int idx = 0; idx < rtSpiritFrame.childCount; idx++)
            {
                GameObject.Destroy(rtSpiritFrame.GetChild(idx).gameObject);
            }
        }
    }

	public void RefreshList()
    {
        RefreshSpiritList();
        RefreshSpiritPartyList();
    }

	/// <summary>
	/// When the child under a node's cursor still has unvisited children, the walk descends and X
	/// moves right one depth step; otherwise all of the node's children are placed in one row and X
	/// returns to the node's column. A node whose children are all placed is then placed itself,
	/// and the walk climbs to its parent. The loop ends when the root is placed.
	/// </summary>
	public void RefreshSpiritList()
	{
        InitSpiritList();

        // The walk advances m_nChildIdx on nodes, so the node cursors are set up before it starts.
        Info.Spirit.InitNodeChildIdx();

        JDict.SpiritNode Parentnode = Info.Spirit.rootNode;

        // Set once the root is placed; it ends the loop.
        bool checkBottomNode = false;
        float postionX = START_POS;
        float postionY = -START_POS;

        while (true)
        {
            bool checkChild = false;
            bool rootChild = false;
            // True while the node still has an unvisited child: with 3 children, cursors 0, 1 and
            // 2 pass and 3 fails.
            if (Parentnode.m_listChildID.Count > 0 && Parentnode.m_listChildID.Count >= Parentnode.m_nChildIdx + 1)
            {
                // Each branch under the root starts again at the left margin.
                if (Parentnode.m_sMyID == Info.Spirit.rootNode.m_sMyID)
                    postionX = START_POS;

                JDict.SpiritNode childNode = Info.Spirit.GetNode(Parentnode.m_listChildID[Parentnode.m_nChildIdx]);
                if (childNode.m_listChildID.Count > 0 && childNode.m_listChildID.Count >= childNode.m_nChildIdx + 1)
                {
                    Parentnode = childNode;
                }
                else
                {
                    checkChild = true; //m_listChildID 와 m_nChildIdx 가 같지 않을경우 childList 의 자식 리스트들을 생성하기 위해서
                }

                if (checkChild == false)
                {
                    // Descending moves one depth step right: from 130 to 370, then to 610.
                    postionX += ELT_SIZE + POS_GAP_GRADE;
                }
            }
            else
            {
                // All children of Parentnode are placed, so Parentnode itself is placed next as a
                // single element.
                rootChild = true;
                checkChild = true;
                if (Parentnode.m_sMyID == Info.Spirit.rootNode.m_sMyID)
                {
                    postionX = START_POS;
                    SpiritListElt achild = null, bchild = null;
                    // The root must have at least one placed child here: its first child and the
                    // last visited one (cursor minus one) are read back and dereferenced.
                    dicSpiritElt.TryGetValue(Parentnode.m_listChildID[0], out achild);
                    dicSpiritElt.TryGetValue(Parentnode.m_listChildID[Parentnode.m_nChildIdx - 1], out bchild);

                    RectTransform artTransform = achild.GetComponent<RectTransform>();
                    RectTransform brtTransform = bchild.GetComponent<RectTransform>();

                    // The root is centered vertically between them: children at -130 and -670 put
                    // the root at -400.
                    postionY = (brtTransform.anchoredPosition.y + artTransform.anchoredPosition.y) / 2;

                    checkBottomNode = true; // 최하단 노드체크
                }
            }

            if (checkChild == true)
            {
                // A finished node places only itself; otherwise all of Parentnode's children are
                // placed, from index 0.
                int cnt = rootChild == true ? 1 : Parentnode.m_listChildID.Count;
                GameObject framObj = null;
                if (!rootChild)
                {
                    // The row of children sits one depth step right of the node's column.
                    postionX += ELT_SIZE + POS_GAP_GRADE;
                }

                int nFrameCnt = 0;
                for (int i = 0; i < cnt; ++i)
                {
                    short nChildID = rootChild == true ? Parentnode.m_sMyID : Parentnode.m_listChildID[i];
                    JDict.DictSpiritInfo spiritInfo = Info.Spirit.GetSpirit(nChildID);
                    RectTransform rt = CreateListElt((short)spiritInfo.m_sSpiritID);
                    rt.anchoredPosition = new Vector2(postionX, postionY);
					
                    // Each element after the one that created the frame widens it by one element
                    // width plus POS_GAP_X.
                    if (framObj != null)
                    {
                        RectTransform framRect = framObj.GetComponent<RectTransform>();
                        float width = framRect.rect.width + rt.rect.width + POS_GAP_X;
                        framRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                    }

                    // The first rare element in the row creates the frame, centered on that
                    // element's X.
                    if (spiritInfo.m_byClass == (int)JDict.ESpiritClass.eRare && framObj == null)
                    {
                        framObj = GameObject.Instantiate(UIContainer.single.Get("SpiritFrame")) as GameObject;
                        framObj.name = "SpiritFrame";
                        RectTransform framTransform = framObj.GetComponent<RectTransform>();
                        framTransform.SetParent(rtSpiritFrame);
                        JUtil.InitTransform(framTransform);
                        framTransform.anchoredPosition = new Vector2(postionX - (framTransform.rect.width / 2), postionY);
                    }

                    // 영웅의 정령을 가지고 있을 때 라인 표시
                    if (i == 0 && spiritInfo.m_sSpiritID != Info.Spirit.rootNode.m_sMyID)
                    {
                        SpiritPoint sp = new SpiritPoint();
                        sp.m_sID = (short)spiritInfo.m_sSpiritID;
                        sp.m_sParentID = (short)spiritInfo.m_sHighRankID;
                        float framX = 0.0f;
                        if (framObj != null)
                            framX = ((framObj.GetComponent<RectTransform>().rect.width - rt.rect.width) / 2) - 3.0f;
                    
                        // The line starts at the element's left edge, moved further left past the
                        // frame's overhang: width 150, pivot 0.5, X 610 and no frame give 535.
                        float SetPointX = postionX - rt.rect.width * rt.pivot.x - framX;

                        sp.startPoint = new Vector2(SetPointX, postionY);
                        spiritPoint.Add(sp);
                    }
                    else if (i == 0 && spiritInfo.m_sSpiritID == Info.Spirit.rootNode.m_sMyID)
                    {
                        SpiritPoint sp = new SpiritPoint();
                        sp.m_sID = (short)spiritInfo.m_sSpiritID;
                        sp.m_sParentID = (short)spiritInfo.m_sHighRankID;
                        // The root's line starts at its right edge instead, pointing toward its
                        // children.
                        sp.startPoint = new Vector2(postionX + (rt.rect.width * rt.pivot.x), postionY);
                        spiritPoint.Add(sp);
                    }

                    if (rootChild == false)
                    {
                        // The cursor advances once per placed child, so a finished row leaves the
                        // node finished.
                        Parentnode.m_nChildIdx++;
                        
                        postionX += ELT_SIZE + POS_GAP_X;

                        // nFrameCnt counts children whose line check holds; the frame is lit only
                        // when every child counts.
                        if (CheckSpiritChild((short)spiritInfo.m_sSpiritID, (short)spiritInfo.m_sHighRankID) == true)
                            ++nFrameCnt;
                    }

                    // After a non-rare node is placed, Y drops one row so the next branch starts
                    // below it.
                    if (Parentnode.m_byMyClass != (int)JDict.ESpiritClass.eRare && rootChild == true)
                    {
                        postionY = rt.anchoredPosition.y - (rt.rect.height + POS_GAP_Y);
                    }
                }

                if (checkBottomNode == true)
                    break;

                if (rootChild == true)
                {
                    // Climbs to the parent and moves its cursor past the child that was just
                    // finished.
                    Info.Spirit.dicSpiritNode.TryGetValue(Parentnode.m_sParentID, out Parentnode);
                    Parentnode.m_nChildIdx++;
                }

                if (framObj != null)
                {
                    bool useFrame = Parentnode.m_listChildID.Count == nFrameCnt;
                    framObj.GetComponent<Image>().color = useFrame ? enableColor : disableColor;
                }

                // Grows the content when Y passes its bottom: Y -600 with height 500 gives 600 +
                // 75 + 30 = 705.
                if (postionY * -1.0f >= rtScrollRect.rect.height && Parentnode.m_sMyID != Info.Spirit.rootNode.m_sMyID)
                {
                    rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, postionY * -1.0f + (ELT_SIZE / 2.0f) + POS_GAP_Y);
                }

                if (Parentnode.m_listChildID.Count <= Parentnode.m_nChildIdx && rootChild == false)
                {
                    // Once the cursor reaches the child count, X returns to the node's column: 3
                    // children from 610 end at 1150, and 1150 - (540 + 240) = 370.
                    postionX -= ((ELT_SIZE + POS_GAP_X) * Parentnode.m_listChildID.Count) + (ELT_SIZE + POS_GAP_GRADE);
                }
            }
        }

        // Rare runs first; children it places join dicSpiritElt, so the common pass skips them.
        SetOthersElt(JDict.ESpiritClass.eRare);
        SetOthersElt(JDict.ESpiritClass.eCommon);

        SetSpiritPoint();
	}

    /// <summary>
    /// Places nodes of one class that the tree walk did not reach. Start X and Y come from placed
    /// elements of the same class, with Y one row below the lowest of them; a node is collected
    /// only when at least one placed element shares its class.
    /// </summary>
    void SetOthersElt(ESpiritClass eClass)
    {
        int evalClass = (int)eClass;
        float nextMaxPosX = 0.0f;
        float nextMaxPosY = 0.0f;
        Dictionary<short, SpiritNode> dicNodelist = new Dictionary<short, SpiritNode>();

        foreach (KeyValuePair<short, JDict.SpiritNode> pair in Info.Spirit.dicSpiritNode)
        {
            bool checkHave = false;

            if (dicSpiritElt.ContainsKey(pair.Key) == true)
                continue;

            if (pair.Value.m_byMyClass != evalClass)
                continue;

            foreach (KeyValuePair<short, SpiritListElt> eltPair in dicSpiritElt)
            {
                if (pair.Value.m_byMyClass != Info.Spirit.GetSpirit(eltPair.Key).m_byClass)
                    continue;

                RectTransform rtTransform = eltPair.Value.GetComponent<RectTransform>();
                switch ((JDict.ESpiritClass)evalClass)
                {
                    case JDict.ESpiritClass.eRare:
                        {
                            // Rare leftovers start at the rightmost placed rare element.
                            if (nextMaxPosX < rtTransform.anchoredPosition.x)
                                nextMaxPosX = rtTransform.anchoredPosition.x;
                        }
                		break;
                    case JDict.ESpiritClass.eCommon:
                        {
                            // Common leftovers start at the X of a placed element that is the
                            // first child of a node whose cursor has moved; the last match in
                            // enumeration order wins.
                            SpiritNode checkNode = Info.Spirit.GetNode(Info.Spirit.GetNode(eltPair.Key).m_sParentID);
                            if (checkNode != null && checkNode.m_listChildID.Count > 0 && checkNode.m_nChildIdx > 0)
                            {
                                if (checkNode.m_listChildID[0] == eltPair.Key)
                                    nextMaxPosX = rtTransform.anchoredPosition.x;
                            }
                        }
                        break;
                }

                // Keeps Y one row below the lowest element seen; the value carries over from one
                // candidate node to the next.
                if (Mathf.Abs(nextMaxPosY) <= Mathf.Abs(rtTransform.anchoredPosition.y))
                {
                    nextMaxPosY = rtTransform.anchoredPosition.y - (rtTransform.rect.height + POS_GAP_Y);
                }

                // Removing and re-adding the same key keeps one entry per node.
                if (dicNodelist.ContainsKey(pair.Key) == false)
                {
                    dicNodelist.Add(pair.Key, pair.Value);
                }
                else
                {
                    dicNodelist.Remove(pair.Key);
                    dicNodelist.Add(pair.Key, pair.Value);
                }
            }
        }

        if (dicNodelist.Count > 0)
        {
            int nAddIdx = 0;
            foreach (KeyValuePair<short, SpiritNode> pair in dicNodelist)
            {
                if (nextMaxPosY * -1.0f >= rtScrollRect.rect.height)
                {
                    rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (nextMaxPosY * -1.0f) + (ELT_SIZE / 2.0f) + POS_GAP_Y);
                }

                RectTransform rt = CreateListElt(pair.Key);
                rt.anchoredPosition = new Vector2(nextMaxPosX, nextMaxPosY);

                // 영웅의 하위 리스트에 대한 내용도 하단에 추가
                if (pair.Value.m_listChildID.Count > 0 && pair.Value.m_listChildID.Count >= pair.Value.m_nChildIdx + 1)
                {
                    GameObject framObj = null;
                    // Children go one depth step right of their node, on the same row.
                    nextMaxPosX += rt.rect.width + POS_GAP_GRADE;

                    int nFrameCnt = 0;

                    for (int j = 0; j < pair.Value.m_listChildID.Count; ++j)
                    {
                        JDict.DictSpiritInfo spiritInfo = Info.Spirit.GetSpirit(pair.Value.m_listChildID[j]);
                        RectTransform childRt = CreateListElt((short)spiritInfo.m_sSpiritID);
                        childRt.anchoredPosition = new Vector2(nextMaxPosX, nextMaxPosY);

                        if (nextMaxPosY * -1.0f >= rtScrollRect.rect.height && pair.Value.m_sMyID != Info.Spirit.rootNode.m_sMyID)
                        {
                            rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (nextMaxPosY * -1.0f) + (rt.rect.height / 2.0f) + POS_GAP_Y);
                        }

                        // Each placed child advances the node's cursor, which the rare branch
                        // below compares with the child count.
                        pair.Value.m_nChildIdx++;

                        if (framObj != null)
                        {
                            RectTransform framRect = framObj.GetComponent<RectTransform>();
                            float width = framRect.rect.width + childRt.rect.width + POS_GAP_X;
                            framRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                        }

                        if (spiritInfo.m_byClass == (int)JDict.ESpiritClass.eRare && framObj == null)
                        {
                            framObj = GameObject.Instantiate(UIContainer.single.Get("SpiritFrame")) as GameObject;
                            framObj.name = "SpiritFrame";
                            RectTransform framTransform = framObj.GetComponent<RectTransform>();
                            framTransform.SetParent(rtSpiritFrame);
                            JUtil.InitTransform(framTransform);
                            framTransform.anchoredPosition = new Vector2(nextMaxPosX - (framTransform.rect.width / 2), nextMaxPosY);
                        }

                        // 영웅의 정령을 가지고 있을 때 라인 표시
                        if (j == 0)
                        {
                            SpiritPoint sp = new SpiritPoint();
                            sp.m_sID = (short)spiritInfo.m_sSpiritID;
                            sp.m_sParentID = (short)spiritInfo.m_sHighRankID;
                            float framX = 0.0f;
                            if (framObj != null)
                                framX = ((framObj.GetComponent<RectTransform>().rect.width - rt.rect.width) / 2) - 3.0f;

                            // Same start-point rule as in the tree walk, measured with the
                            // leftover node's element width.
                            float SetPointX = nextMaxPosX - rt.rect.width * rt.pivot.x - framX;

                            sp.startPoint = new Vector2(SetPointX, nextMaxPosY);
                            spiritPoint.Add(sp);
                        }

                        nextMaxPosX += childRt.rect.width + POS_GAP_X;

                        if (CheckSpiritChild((short)spiritInfo.m_sSpiritID, (short)spiritInfo.m_sHighRankID) == true)
                            ++nFrameCnt;
                    }

                    if (framObj != null)
                    {
                        bool useFrame = pair.Value.m_listChildID.Count == nFrameCnt;
                        framObj.GetComponent<Image>().color = useFrame ? enableColor : disableColor;
                    }
                }

                switch( (JDict.ESpiritClass)evalClass )
                {
                    case JDict.ESpiritClass.eRare:
                        {
                            if (pair.Value.m_listChildID.Count <= pair.Value.m_nChildIdx)
                            {
                               // Rewinds X to the node's column and moves Y to the next row; a
                               // node without children keeps X and only Y moves.
                               nextMaxPosX -= ((ELT_SIZE + POS_GAP_X) * pair.Value.m_listChildID.Count) + (pair.Value.m_listChildID.Count > 0 ? (ELT_SIZE + POS_GAP_GRADE) : 0.0f);
                               nextMaxPosY = rt.anchoredPosition.y - (rt.rect.height + POS_GAP_Y);
                            }
                        }
                        break;
                    case JDict.ESpiritClass.eCommon:
                        {
                            // Common leftovers fill rows of SPIRIT_ROW_COUNT: starting at 370 they
                            // sit at 370, 550 and 730, then X returns to 370 one row lower.
                            nextMaxPosX += (ELT_SIZE + POS_GAP_X);
                            nAddIdx++;
                            // 한줄에 3개식만 추가
                            if (nAddIdx >= SPIRIT_ROW_COUNT)
                            {
                                nextMaxPosX -= (rt.rect.width + POS_GAP_X) * SPIRIT_ROW_COUNT;
                                nextMaxPosY -= (rt.rect.height + POS_GAP_Y);
                                nAddIdx = 0;
                            }
                        }
                        break;
                }

            }
        }
    }

    /// <summary>
    /// Instantiates one element, registers it in dicSpiritElt and anchors it to the top-left, so
    /// anchoredPosition is an offset from the content's top-left corner.
    /// </summary>
    RectTransform CreateListElt(short spiritID)
    {
        GameObject elt = GameObject.Instantiate(UIContainer.single.Get("SpiritListElt")) as GameObject;
        RectTransform rt = elt.GetComponent<RectTransform>();
        rt.SetParent(rtScrollRect);

        JUtil.InitTransform(rt);
        rt.sizeDelta = new Vector2(ELT_SIZE, ELT_SIZE);

        SpiritListElt listElt = rt.GetComponent<SpiritListElt>();
        listElt.SetSpirit(spiritID);
        dicSpiritElt.Add(spiritID, listElt);

        rt.anchorMin = new Vector2(0.0f, 1.0f);
        rt.anchorMax = new Vector2(0.0f, 1.0f);

        return rt;
    }

    /// <summary>
    /// Builds a path for each SpiritPoint and creates one line image per pair of consecutive
    /// points.
    /// </summary>
    void SetSpiritPoint()
    {
        for (int idx = 0; idx < spiritPoint.Count; ++idx)
        {
            SpiritListElt elt = null;
            dicSpiritElt.TryGetValue(spiritPoint[idx].m_sParentID, out elt);

            // The path ends at the parent element's right edge, its X plus half its width.
            if (elt != null && spiritPoint[idx].m_sParentID != -1)
            {
                RectTransform prevPoint = elt.GetComponent<RectTransform>();
                Vector2 nextPoint = new Vector2(prevPoint.anchoredPosition.x + prevPoint.rect.width / 2, prevPoint.anchoredPosition.y);

                spiritPoint[idx].listPoint.Add(spiritPoint[idx].startPoint);
                // When the rows differ, two elbow points at the horizontal midpoint keep the path
                // orthogonal: start (535,-400) to end (445,-130) passes through (490,-400) and
                // (490,-130).
                if (spiritPoint[idx].startPoint.y != nextPoint.y)
                {

                    float startPrevPointX = spiritPoint[idx].startPoint.x;
                    float startPrevPointY = spiritPoint[idx].startPoint.y;

                    float startnextPointX = nextPoint.x;
                    float startnextPointY = nextPoint.y;

                    spiritPoint[idx].listPoint.Add(new Vector2((startnextPointX + startPrevPointX) / 2, startPrevPointY));
                    spiritPoint[idx].listPoint.Add(new Vector2((startnextPointX + startPrevPointX) / 2, startnextPointY));
                }

                spiritPoint[idx].listPoint.Add(nextPoint);
            }
            else if (spiritPoint[idx].m_sID == Info.Spirit.rootNode.m_sMyID)
            {
                // The root has no parent element; its line runs right to halfway between its start
                // and the rightmost start point among its direct children.
                SpiritListElt nextElt = null;
                dicSpiritElt.TryGetValue(spiritPoint[idx].m_sID, out nextElt);
                SpiritNode node = Info.Spirit.rootNode;

                spiritPoint[idx].listPoint.Add(spiritPoint[idx].startPoint);

                float comparex = spiritPoint[idx].startPoint.x;
                float maxX = 0.0f;

                for (int nListIdx = 0; nListIdx < node.m_listChildID.Count; nListIdx++)
                {
                    foreach (SpiritPoint s in spiritPoint)
                    {
                        if (node.m_listChildID[nListIdx] == s.m_sID)
                        {
                            maxX = ( maxX >= s.startPoint.x ) ? maxX : s.startPoint.x;
                            break;
                        }
                    }
                }

                Vector2 nextPoint = new Vector2((maxX + comparex) / 2, spiritPoint[idx].startPoint.y); 
                spiritPoint[idx].listPoint.Add(nextPoint);
            }

            // One check per path colors all of its segments.
            bool enableLine = CheckSpiritChild(spiritPoint[idx].m_sID, spiritPoint[idx].m_sParentID);
            for (int listIdx = 0; listIdx < spiritPoint[idx].listPoint.Count - 1; listIdx++)
            {
                GameObject line = GameObject.Instantiate(UIContainer.single.Get("SpiritLine")) as GameObject;
                line.name = "Point" + idx.ToString();
                line.GetComponent<Image>().color = enableLine ? enableColor : disableColor;
                RectTransform rt = line.GetComponent<RectTransform>();
                rt.SetParent(rtSpiritLine);

                JUtil.InitTransform(rt);
                rt.anchorMin = new Vector2(0.0f, 1.0f);
                rt.anchorMax = new Vector2(0.0f, 1.0f);
                // Each segment is anchored at its first point; SetLine stretches it toward the
                // next point.
                rt.anchoredPosition = spiritPoint[idx].listPoint[listIdx];
                
                SetLine(spiritPoint[idx].listPoint[listIdx], spiritPoint[idx].listPoint[listIdx + 1], rt);
            }
        }
    }

    /// <summary>
    /// For the root, true when the account owns every child of the root. For other spirits only
    /// parentID matters: a legend parent needs every child found by Info.GetSpiritInfoByID, an epic
    /// parent needs every child owned, and other classes or childless parents give false.
    /// </summary>
    bool CheckSpiritChild(short spiritID, short parentID)
    {
        if (spiritID == Info.Spirit.rootNode.m_sMyID)
        {
            SpiritNode rootNode = Info.Spirit.rootNode;
            int nCnt = 0;
            // Counts owned spirits whose ID is a child of the root and compares that count with
            // the number of children.
            foreach (JSpiritInfo spiritInfo in Info.jAccountInfo.m_dictSpirit.Values)
            {
                if (rootNode.m_listChildID.Contains((short)spiritInfo.m_sSpiritID))
                {
                    nCnt += 1;
                }
            }

            if (nCnt == rootNode.m_listChildID.Count)
            {
                return true;
            }

            return false;
        }

        SpiritNode childNode = Info.Spirit.GetNode(parentID);

        if (childNode.m_listChildID.Count <= 0)
            return false;

        switch((ESpiritClass)childNode.m_byMyClass)
        {
            case ESpiritClass.eLegend:
                {
                    for (int listIdx = 0; listIdx < childNode.m_listChildID.Count; ++listIdx)
                    {
                        if (Info.GetSpiritInfoByID(childNode.m_listChildID[listIdx]) == null)
                        {
                            return false;
                        }
                    }

                    return true;
                }
            case ESpiritClass.eEpic:
                {
                    int nCnt = 0;
                    foreach (JSpiritInfo spiritInfo in Info.jAccountInfo.m_dictSpirit.Values)
                    {
                        if (childNode.m_listChildID.Contains((short)spiritInfo.m_sSpiritID))
                        {
                            nCnt += 1;
                        }
                    }

                    if (nCnt == childNode.m_listChildID.Count)
                    {
                        return true;
                    }
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Puts the pivot at the prevPoint end and stretches the line toward nextPoint, adding half the
    /// thickness so segments overlap at corners. X is tested first, so a segment is sized
    /// vertically only when both X values match; equal points leave it unchanged.
    /// </summary>
    void SetLine(Vector2 prevPoint, Vector2 nextPoint, RectTransform rt)
    {
        if (prevPoint.x > nextPoint.x)
        {
            rt.pivot = new Vector2(1.0f, 0.5f);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, prevPoint.x - nextPoint.x + rt.rect.height * 0.5f);
        }
        else if (prevPoint.x < nextPoint.x)
        {
            rt.pivot = new Vector2(0.0f, 0.5f);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, nextPoint.x - prevPoint.x + rt.rect.height * 0.5f);
        }
        else if (prevPoint.y > nextPoint.y)
        {
            rt.pivot = new Vector2(0.5f, 1.0f);
            // Y grows more negative downward, so |next| - |prev| is the drop: -130 to -400 gives
            // 270 plus half the width.
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,  Mathf.Abs(nextPoint.y) - Mathf.Abs(prevPoint.y) + rt.rect.width * 0.5f);
        }
        else if (prevPoint.y < nextPoint.y)
        {
            rt.pivot = new Vector2(0.5f, 0.0f);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Abs(prevPoint.y) - Mathf.Abs(nextPoint.y) + rt.rect.width * 0.5f);
        }
    }

	/// <summary>
	/// Opens the party setting popup for spirits.
	/// </summary>
	public void OpenSetPartySpirit()
	{
		PageSetPartySpirit page = (PageSetPartySpirit)PageMgr.Add("PopupSetPartySpirit");
		page.SetPartyType(PartyType.Spirit);
	}

	public void RefreshSpiritPartyList()
	{
        // Active spirits are copied to an array so slots can take them by position.
        JSpiritInfo[] arrSpiritActive = new JSpiritInfo[Info.jAccountInfo.m_dictSpiritActive.Count];
        Info.jAccountInfo.m_dictSpiritActive.Values.CopyTo(arrSpiritActive, 0);

		for (int idx = 0; idx < listPartySlots.Count; ++ idx)
		{			
			listPartySlots[idx].Init();

			// Slots past the number of active spirits stay initialized and empty.
			if (arrSpiritActive.Length <= idx)
			{
				continue;
			}

			listPartySlots[idx].SetSpiritInfo(arrSpiritActive[idx]);
			listPartySlots[idx].SetBtnEnable(false);
		}

        // Runs after filling, so a locked slot is cleared again even if a spirit was put in it.
        CheckSpiritSlotLock();
	}

    void CheckSpiritSlotLock()
    {
        for (int idx = 0; idx < listPartySlots.Count; ++idx)
        {
            // A positive value is the account level that unlocks the slot, shown in the lock text.
            int lockLv = Info.CheckSpiritSlotLock(Info.accountLv, idx);
            if (lockLv > 0)
            {
                listPartySlots[idx].Init();
                listPartySlots[idx].SetBtnEnable(false);
                listPartySlots[idx].ShowLock(STR.Get("UI0138", lockLv.ToString()));
                continue;
            }
        }
    }
}
