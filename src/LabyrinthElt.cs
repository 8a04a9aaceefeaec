/*
 * Shows one labyrinth entry in a list: SetInfo looks up the labyrinth by ID, swaps in the player's
 * in-progress labyrinth when both share a required level, and hands the chosen record to _set_ui,
 * which fills the level text and boss icon and greys the row out when the account level is too
 * low. ClickEvent later reads the stored record to open the floor popup, and the two stamp methods
 * are called separately to mark the row.
 */
using UnityEngine;
using UnityEngine.UI;
using UtilSys;
using static JOptionInfo;
using JDict;

public class LabyrinthElt : MonoBehaviour
{
    #region prefab
    public Image m_imgIcon;
    public Text m_txtLv;

    /// <summary>
    /// Null until SetInfo finds a record, so the properties below return fallback values before
    /// then.
    /// </summary>
    private JDictLabyrinthInfo  m_info = null;

    private Text    m_txtStamp;
    private Image   m_imgStamp;
    private GameObject objArrow;

    #endregion

    /// <summary>
    /// Set to true only when SetInfo substitutes the in-progress labyrinth.
    /// </summary>
    private bool    m_onProgress = false;

    #region property

    public short lbyID
    {
        // -1 means no record has been set.
        get { return (null != m_info ? (short)m_info.m_sLbyID : (short)(-1)); }
    }
    public short level
    {
        get { return (null != m_info ? m_info.m_sReqLevel : (short)(-1)); }
    }
    private ELbyType type
    {
        get { return (null != m_info ? m_info.m_eLbyType : ELbyType.eMAX); }
    }
    private byte floor
    {
        // Falls back to 1 rather than 0 when there is no record.
        get { return (null != m_info ? m_info.m_byFloor : (byte)1); }
    }

    public bool onProgress
    {
        get { return m_onProgress; }
    }

    #endregion

    #region Method-MonoBehavior

    protected void Awake()
    {
        // Starts the child search on this object, so the CHILD paths that follow are relative to
        // this element.
        Smart.BeginSearch(this);

        this.m_txtStamp = Smart.CHILD<Text>("Stamp/Desc");
        this.m_imgStamp = Smart.CHILD<Image>("Stamp");

        this.objArrow = Smart.CHILD("Arrow").gameObject;
    }
	
    #endregion

    #region interfaces

    public void SetInfo(short lbyID)
    {
        JDictLabyrinthInfo info;
        // On an unknown ID the method logs and returns before touching the UI, leaving m_info as
        // it was.
        if (false == Info.Labyrinth.m_dicLabyrinthList.TryGetValue(lbyID, out info))
        {
            Debug.LogError("Cannot found Labyrinth ID " + lbyID);
            return;
        }

        JDictLabyrinthInfo infoProg;
        // Matching is by required level, not ID: if the in-progress labyrinth 12 needs level 30
        // and this row's labyrinth 10 also needs 30, the row shows labyrinth 12 and is flagged as
        // in progress.
        if (false == Info.isLbyNotSelected &&
            true == Info.Labyrinth.m_dicLabyrinthList.TryGetValue(Info.labyrinthProg.lbyID, out infoProg) &&
            infoProg.m_sReqLevel == info.m_sReqLevel)
        {
            info = infoProg;
            m_onProgress = true;
        }

        _set_ui(info);
    }
	
    #endregion

    #region local-method
    private void _set_ui(JDict.JDictLabyrinthInfo info)
    {
        m_info = info;

        // Reads the level property, so m_info must be assigned first.
        m_txtLv.text = STR.Get("UI0490") + " " + level;

        // 최종보스몬스터 이미지 출력
        var bossGroupID = Info.Dungeon.GetMonsterGroup(info.m_sBossDunID);
        var unitInfo = Info.Unit.GetBossMonInfo(bossGroupID);
        // When no boss unit is found for the boss dungeon's monster group, a lock sprite is shown
        // instead.
        if (null != unitInfo)
            m_imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite(unitInfo.m_strIcon);
        else
            m_imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite("SlotLock");

        short accountLv = (short)Info.accountLv;
        // A row whose required level is above the account level is disabled and loses its arrow;
        // rows that qualify are left as they are.
        if ( accountLv < info.m_sReqLevel )
        {
            UIEnabler.Set(this.gameObject, false, false);
            objArrow.SetActive(false);
            return;
        }
    }

    public void ClickEvent()
    {
        var reqLevel = Info.Labyrinth.GetReqLevel(Info.labyrinthProg.lbyID);
        // When a labyrinth is in progress and its required level is known (not -1) but differs
        // from this row's, a confirm box is shown and the floor popup is not opened.
        if ( false == Info.isLbyNotSelected &&
             -1 != reqLevel && reqLevel != this.level)
        {
            var pageMsgBox = PageMgr.AddMsgBox();
            pageMsgBox.SetConfirm("UI0099", null);
            return;
        }

        var pageLbyFloorInfo = (PageLabyrinthFloorInfo)PageMgr.Add("PopupLabyrinthFloorInfo");

        // Passes the stored record, which may be the in-progress one substituted in SetInfo.
        pageLbyFloorInfo.SetFloorInfo(m_info);
    }

    public void SetOnProgressStamp()
    {
        // Both stamp methods show the same stamp image with a different text and hide the arrow.
        m_txtStamp.text = STR.Get("UI0079");
        m_imgStamp.gameObject.SetActive(true);

        objArrow.SetActive(false);
    }

    public void SetRecommandStamp()
    {
        m_txtStamp.text = STR.Get("UI0082");
        m_imgStamp.gameObject.SetActive(true);

        objArrow.SetActive(false);
    }

    #endregion
}
