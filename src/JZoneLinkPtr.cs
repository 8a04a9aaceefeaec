/*
 * Holds the images that link two zone indices, stored with the smaller index first, and hands them
 * back in the order that matches the direction the caller asks for.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using JClass;

internal class JZoneLinkPtr
{ // 같은 스테이지에 인덱스가 작은 것부터 연결을 해둔다.
    short sIdx1;
    short sIdx2;
    bool bReverse;

    List<Image> listImg = new List<Image>();
    List<Image> listImgReverse = new List<Image>();

    public JZoneLinkPtr(short _idx1, short _idx2)
    {
        sIdx1 = (short)Mathf.Min(_idx1, _idx2);
        sIdx2 = (short)Mathf.Max(_idx1, _idx2);

        // True when the larger index came first: (5, 3) gives sIdx1 3, sIdx2 5 and bReverse true.
        bReverse = sIdx1 == _idx1 ? false : true;
    }

    public void Add(Image img)
    {
        listImg.Add(img);
        listImgReverse.Insert(0, img);
    }

    public List<Image> GetImgs(short _idx1, short _idx2)
    {
        short a = (short)Mathf.Min(_idx1, _idx2);
        short b = (short)Mathf.Max(_idx1, _idx2);

        bool bRev = a == _idx1 ? false : true;

        if (sIdx1 == a && sIdx2 == b)
        {
            // If the query has the same direction as construction, the images come back in Add
            // order; otherwise they come back reversed.
            if (bReverse == bRev)
                return listImg;
            else
                return listImgReverse;
        }

        return null;
    }
}
