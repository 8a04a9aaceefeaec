/*
 * Holds a byte grid position with an optional Image and Text, compares positions, and applies
 * colors or copies the image's anchored position only when the matching component is present.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniPtr {
    public byte x, y;
    public Image img;
    public Text txt;
    
    public MiniPtr(byte _x, byte _y, Image _img, Text _txt) {
        x = _x;
        y = _y;
        img = _img;
        txt = _txt;
    }
    public bool IsEqualPos(byte _x, byte _y) {
        return (x == _x && y == _y);
    }
    public void SetImgColor(Color col) {
        if (img)
            img.color = col;
    }
    public void SetTextColor(Color col) {
        if (txt)
            txt.color = col;
    }
    public void CopyToImgPos(RectTransform rt) {
        if (img)
            rt.anchoredPosition = img.rectTransform.anchoredPosition;
    }
}
