/*
 * Draws one page tab in the server list, each tab covering ten servers. SetPage fills the label or
 * blanks the tab. SelectPage forwards the page to PageServerList, and RefreshSelect shows the
 * marker only on the tab whose index matches.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerPageElt : MonoBehaviour {

    Image image;
    Button button;
    ButtonEffect buttonEffect;
    
    Text textName;
    GameObject objSelect;

    int pageIdx;

    void Awake()
    {
        image = GetComponent<Image>();
        button = GetComponent<Button>();
        buttonEffect = GetComponent<ButtonEffect>();
        textName = Any.CHILD<Text>(transform, "Name");        

        objSelect = Any.CHILD(transform, "Select").gameObject;
    }

    public void SetPage(int idx)
    {
        textName.gameObject.SetActive(idx != -1);

        // For a real page the marker is turned on here and then off again further down. After
        // SetPage it is always hidden until RefreshSelect runs.
        objSelect.SetActive(idx != -1);
        image.color = idx != -1 ? Color.white : new Color(0.5f, 0.5f, 0.5f, 0.5f);
        button.enabled = idx != -1;
        buttonEffect.enabled = idx != -1;
                
        if (idx == -1) return;
        pageIdx = idx;
        // The range is one-based: index 0 shows 1 to 10, and index 2 shows 21 to 30.
        textName.text = STR.Get("UI2240", (pageIdx * 10 + 1).ToString(), (pageIdx * 10 + 10).ToString());
        objSelect.SetActive(false);
    }

    public void SelectPage()
    {
        PageServerList.obj.SelectPage(pageIdx);
    }

	public void RefreshSelect(int idx)
	{
		objSelect.SetActive(pageIdx == idx);
	}
}
