/*
 * Fills one server button in the server list. SetServerUID either blanks the cell, for the value
 * -1, or fills it with the server's name, status colour, status text and selection marker.
 * SelectServer stores the chosen server in Info._sSelectServerUID, unless the server is closed,
 * then closes the top page and refreshes the home page. SetNoRecentServer turns the same prefab
 * into a disabled grey placeholder.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerListElt : MonoBehaviour
{
    Image image;
    Button button;
    ButtonEffect buttonEffect;
    UnityEngine.UI.TextGradient textName;
    Image imgStatus;
    Text textStatus;

    public GameObject objSelect;

    short sServerIndex;

    Color originalCol_top;
    Color originalCol_bottom;

    void Awake()
    {
        image = GetComponent<Image>();
        button = GetComponent<Button>();
        buttonEffect = GetComponent<ButtonEffect>();
        textName = Any.CHILD<UnityEngine.UI.TextGradient>(transform, "Name");
        imgStatus = Any.CHILD<Image>(transform, "StatusFrame/Status");
        textStatus = Any.CHILD<Text>(transform, "StatusFrame/Text");

        // Keeps the prefab's gradient colours so a closed server's grey can be undone when this
        // element is reused.
        originalCol_top = textName.color;
        originalCol_bottom = textName.m_BottomColor;
    }

    public void SetServerUID(short sUID)
    {
        // The value -1 marks an empty cell: the name and status are hidden, the background is
        // greyed, and the button and effect are disabled.
        textName.gameObject.SetActive(sUID != -1);
        imgStatus.transform.parent.gameObject.SetActive(sUID != -1);
        image.color = sUID != -1 ? Color.white : Color.grey;
        button.enabled = sUID != -1;
        buttonEffect.enabled = sUID != -1;
        // For -1 the marker shows only if the stored selection is also -1.
        if (objSelect) objSelect.SetActive(sUID == Info._sSelectServerUID);
        // Returns before sServerIndex is written, so an empty cell keeps its previous index.
        if (sUID == -1) return;
        sServerIndex = sUID;
        textName.text = Info.GetServerName(sUID);

        if (Info.CheckCloseServer(sUID))
        {
            textName.color = Color.grey;
            textName.m_BottomColor = Color.grey;
        }
        else
        {
            textName.color = originalCol_top;
            textName.m_BottomColor = originalCol_bottom;
        }
        imgStatus.color = Info.GetServerStatusColor(sUID);

        // The status text is optional here; SetNoRecentServer, by contrast, uses it without a null
        // check.
        if (textStatus != null)
        {
            textStatus.color = Info.GetServerStatusColor(sUID);
            textStatus.text = Info.GetServerStatusText(sUID);
        }
    }

    public void SelectServer()
    {
        // For a closed server it shows confirmation UI1019 and leaves the current selection
        // unchanged.
        if (Info.CheckCloseServer(sServerIndex))
        {
            PageMsgBox pageMsgBox = PageMgr.AddMsgBox();
            pageMsgBox.SetConfirm("UI1019");
            return;
        }

        Info._sSelectServerUID = sServerIndex;
        PageMgr.RemoveTop();
        if (PageHome.obj) PageHome.obj.RefreshSelectedServer();
    }

    /// <summary>
    /// Each call moves the name a further 60 units left, so calling it again shifts the text again.
    /// </summary>
    public void SetNoRecentServer()
    {
         Button button = GetComponent<Button>();
         Debug.Assert(button !=  null);
         button.enabled = false;

         ButtonEffect effect = GetComponent<ButtonEffect>();
         Debug.Assert(effect != null);
         effect.enabled = false;

         // Greys every MaskableGraphic below this object, the background and the name included.
         MaskableGraphic[] graphics = GetComponentsInChildren<MaskableGraphic>();
         for (int i = 0; i < graphics.Length; ++i)
         {
             graphics[i].color = Color.grey;
         }

         var textGradient = GetComponentInChildren<UnityEngine.UI.TextGradient>();
         textGradient.m_BottomColor = Color.grey;

         textStatus.gameObject.SetActive(false);

         textName.text = STR.Get("UI0888"); 
         Vector2 pos = textName.rectTransform.anchoredPosition;
         pos.x -= 60;
         textName.rectTransform.anchoredPosition = pos;
    }
}
