/*
 * Shows one guild-war board cell and keeps it in step with server tile data. SetTile places and
 * colours the tile once, then calls RefreshTile. RefreshTile sets the team colour, plays the
 * battle and collision effects, updates the red and blue unit-count labels and updates the
 * minimap. It also stores the data in map_tile, which RefreshUnitCount, RefreshSelectTile,
 * CheckMove and the enemy-unit helpers read afterwards. ShowUnit replaces enemy unit objects on
 * this cell in the shared list held by GuildWarWorld. A press sets pressed, a camera move or UI
 * hover cancels it, and a release on the tile then either selects it or requests a move, depending
 * on the player's job.
 */
using UnityEngine;
using ContainerSys;
using EffectSys;
using UtilSys;

public class GuildWarTile : MonoBehaviour {

    /// <summary>
    /// Cached in Awake. Reading material from it gives this renderer its own material copy, so
    /// colour changes affect only this tile.
    /// </summary>
    Renderer    renderer;

    /// <summary>
    /// Keys for Info.GuildWarTileCol. The White_ team variants are used instead of eRed and eBlue
    /// when the tile was set up as white.
    /// </summary>
    public enum TileColor { eWhite, eBlack, eRed, eBlue, eWhite_Red, eWhite_Blue }

    /// <summary>
    /// The press state and the camera rates recorded at press time. LateUpdate compares the current
    /// rates with these to cancel a press once the camera has moved.
    /// </summary>
    bool    pressed                 = false;
    float   recCamRate_x            = 0;
    float   recCamRate_z            = 0;
    /// <summary>
    /// Kept from SetTile so later RefreshTile calls can still pick the white or plain team colour.
    /// </summary>
    bool    bWhite                  = false;

    /// <summary>
    /// Created on the first battle and then only shown or hidden, never added again.
    /// </summary>
    Effect  eff_battle              = null;

    Camera  uiCam                   = null;              // 공성전 유획인원 UI
    /// <summary>
    /// Null whenever that colour's label is not shown; RefreshUnitCount creates the label and
    /// RemoveUnitCount destroys it.
    /// </summary>
    RectTransform   rtCntRed        = null;              // 공성전 유획인원 UI
    RectTransform   rtCntBlue       = null;              // 공성전 유획인원 UI

    /// <summary>
    /// The last tile data applied, or null before the first RefreshTile. Comparing it with new data
    /// detects a team change.
    /// </summary>
    public JClass.JGuildWarMapTile  map_tile = null;

    void Awake() {
        renderer                    = GetComponent<Renderer>();
    }

    void Start() {
        uiCam                       = PageMgr.GetUICam();   // 공성전 유획인원 UI
        transform.localScale        = new Vector3(8, 8, 8);
	}

    public void SetTile(Transform parent, JClass.JGuildWarMapTile tileInfo, float rate_x, float rate_y, bool bColor_white) {
        bWhite                      = bColor_white;
        
        name                        = tileInfo.m_sValue.ToString();
        transform.SetParent(parent);
        transform.InitTransform();

        // Grid coordinate scaled by (1 + rate); for example, m_byPosX 3 with rate_x 0.1 gives 3.3.
        // The y value is negated, so rows run toward -z.
        float pos_x                 = tileInfo.m_byPosX + tileInfo.m_byPosX * rate_x;
        float pos_y                 = tileInfo.m_byPosY + tileInfo.m_byPosY * rate_y;
        transform.localPosition     = new Vector3(pos_x, 0.5f, -pos_y);

        // Cells with value -2 or -3 keep their material colour. Every other value gets the white
        // or black base, and the switch below then overrides -9 and -8.
        if (tileInfo.m_sValue != -2 && tileInfo.m_sValue != -3) {
            Color color             = bColor_white ? Info.GuildWarTileCol(TileColor.eWhite) : Info.GuildWarTileCol(TileColor.eBlack);
            renderer.material.SetColor("_Color", color);
        }

        switch (tileInfo.m_sValue) {
            case -9:                                    // 붉은 대본영
                renderer.material.SetColor("_Color", Info.GuildWarTileCol(bWhite ? TileColor.eWhite_Red : TileColor.eRed));
                break;
            case -8:                                    // 파란 대본영
                renderer.material.SetColor("_Color", Info.GuildWarTileCol(bWhite ? TileColor.eWhite_Blue : TileColor.eBlue));
                break;
        }

        transform.localRotation     = Quaternion.Euler(270, 180, 0);

        // Applies the team colour, effects and counts straight away, with map_tile still null, so
        // no collision effect plays on setup.
        RefreshTile(tileInfo);
    }

    public void RefreshTile(JClass.JGuildWarMapTile tileInfo) {

        // Only red and blue change the colour; any other team value leaves the current colour
        // unchanged.
        switch ((JDict.EGuildWarTeam)tileInfo.m_byTeam) {
            case JDict.EGuildWarTeam.eRed:              // 팀이 변경됨
                if (renderer) renderer.material.SetColor("_Color", Info.GuildWarTileCol(bWhite ? TileColor.eWhite_Red : TileColor.eRed));
                break;
            case JDict.EGuildWarTeam.eBlue:             // 팀이 변경됨
                if (renderer) renderer.material.SetColor("_Color", Info.GuildWarTileCol(bWhite ? TileColor.eWhite_Blue : TileColor.eBlue));
                break;
        }

        // Runs only when earlier data exists and the team byte differs, so a first refresh or a
        // repeat of the same team plays nothing.
        if (map_tile != null && map_tile.m_byTeam != tileInfo.m_byTeam) {   // 충돌 이펙트
            EffManager.single.Add(Info.GuildWarManager.eff[10], transform.localPosition);
            if (GuildWarPathFinder.obj)
                GuildWarPathFinder.obj.AddLastUserPosFromTileInfo(tileInfo);
        }

        if (tileInfo.m_bBattle) {                       // 전투 이펙트
            if (eff_battle == null) {
                Vector3 pos = transform.localPosition;
                pos.y = 0.5f;
                eff_battle = EffManager.single.Add(Info.GuildWarManager.eff[9], pos);
            } else {
                eff_battle.gameObject.SetActive(true);
            }
        } else {
            if (eff_battle != null )        eff_battle.gameObject.SetActive(false);
        }
        // Must be assigned after the team comparison above and before RefreshUnitCount, which
        // reads map_tile.
        map_tile = tileInfo;

        RefreshUnitCount(tileInfo.m_byPosX, tileInfo.m_byPosY);

        // 미니맵 갱신
        if (PagePlayGuildWar.obj) 
            PagePlayGuildWar.obj.RefreshMiniMap(tileInfo.m_byPosX, tileInfo.m_byPosY, (JDict.EGuildWarTeam)tileInfo.m_byTeam);
    }

    public void RefreshSelectTile() {
        // Acts only on the tile whose coordinates match the manager's selected tile, and needs
        // map_tile to be set. The select effect moves only for the Team job, while the direction
        // effect moves for every job.
        if (GuildWarWorld.obj && map_tile.m_byPosX == Info.GuildWarManager.selectTile.m_byPosX && map_tile.m_byPosY == Info.GuildWarManager.selectTile.m_byPosY) {
            if (Info.GuildWarManager.ownUser.m_byJob == (byte)JDict.EGuildWarJob.Team) {           // 대본영은 선택한 상태가 지속됨
                Vector3 pos = transform.localPosition;
                pos.y = 0.5f;
                GuildWarWorld.obj.SetPosSelectEff(pos);
            }

            GuildWarWorld.obj.SetPosDirEff(Info.GuildWarManager.selectTile);
        }
    }

    /// <summary>
    /// cntA feeds the red label and cntB the blue one. The enemy count goes to the other team's
    /// slot, and the player's own slot is filled from FindAllyUnit. Example: own team blue, enemy
    /// count 3, 2 allies → red label 3, blue label 2. A label appears only for counts above 1, so a
    /// count of 1 or 0 removes it.
    /// </summary>
    public void RefreshUnitCount(byte byPosX, byte byPosY) {
        byte cntA = map_tile.m_byEnemyCount;
        byte cntB = 0;
        if (Info.GuildWarManager.ownUser.m_byTeam == (byte)JDict.EGuildWarTeam.eRed) {
            cntA = 0;
            cntB = map_tile.m_byEnemyCount;
        }
        if (GuildWarWorld.obj) {
            if (Info.GuildWarManager.ownUser.m_byTeam == (byte)JDict.EGuildWarTeam.eRed && cntA == 0) {
                cntA = GuildWarWorld.obj.FindAllyUnit(byPosX, byPosY);
            } else if (Info.GuildWarManager.ownUser.m_byTeam == (byte)JDict.EGuildWarTeam.eBlue && cntB == 0) {
                cntB = GuildWarWorld.obj.FindAllyUnit(byPosX, byPosY);
            }
        }

        // 공성전 유획인원 UI
        if (cntA > 1) {
            // Built once from the UI prefab, named after the cell, and parented under the page's
            // count container when the page exists. Its text is rewritten on every call.
            if (rtCntRed == null) {
                GameObject obj  = UIContainer.single.Get("GuildWarUnitCountRed");
                GameObject inst = Instantiate(obj) as GameObject;
                inst.name       = "RedCnt[" + map_tile.m_byPosX + "][" + map_tile.m_byPosY + "]";
                rtCntRed        = inst.transform as RectTransform;
                if (PagePlayGuildWar.obj) rtCntRed.SetParent(PagePlayGuildWar.obj.rtParentUnitCount);
                rtCntRed.InitTransform();
            }
            if (rtCntRed != null) {
                Transform txt = rtCntRed.FindChild("Text");
                if (txt != null) {
                    UnityEngine.UI.Text   text = txt.GetComponent<UnityEngine.UI.Text>();
                    if (text != null) {
                        text.text = cntA.ToString();
                    }
                }
            }
        } else {
            if (rtCntRed != null)
                RemoveUnitCount(true);
        }
        if (cntB > 1) {
            if (rtCntBlue == null) {
                GameObject obj  = UIContainer.single.Get("GuildWarUnitCountBlue");
                GameObject inst = Instantiate(obj) as GameObject;
                inst.name       = "BlueCnt[" + map_tile.m_byPosX + "][" + map_tile.m_byPosY + "]";
                rtCntBlue       = inst.transform as RectTransform;
                if (PagePlayGuildWar.obj) rtCntBlue.SetParent(PagePlayGuildWar.obj.rtParentUnitCount);
                rtCntBlue.InitTransform();
            }
            if (rtCntBlue != null) {
                Transform txt = rtCntBlue.FindChild("Text");
                if (txt != null) {
                    UnityEngine.UI.Text   text   = txt.GetComponent<UnityEngine.UI.Text>();
                    if (text != null) {
                        text.text = cntB.ToString();
                    }
                }
            }
        } else {
            if (rtCntBlue != null)
                RemoveUnitCount(false);
        }
    }

    /// <summary>
    /// Destroys the label and clears the field so the next count above 1 builds a new label; does
    /// nothing if that label is absent.
    /// </summary>
    public void RemoveUnitCount(bool bRed) {
        // 공성전 유획인원 UI
        if (bRed) {
            if (rtCntRed == null)   return;
            Destroy(rtCntRed.gameObject);
            rtCntRed = null;
        } else {
            if (rtCntBlue == null)  return;
            Destroy(rtCntBlue.gameObject);
            rtCntBlue = null;
        }
    }

    /// <summary>
    /// An empty list clears every enemy unit on this cell. Otherwise, if any listed UID is already
    /// an enemy unit on this cell, nothing changes. If none is, the cell is cleared and at most one
    /// new unit is created.
    /// </summary>
    public void ShowUnit(JClass.JGuildWarMapTile tile) {
        if (tile.m_listEnemyInfo.Count <= 0) {          
            if (GuildWarWorld.obj == null)  return;     // 접속시 아직 오브젝트가 생성 되기 전에 옴
            AllDestroyEnemyUnit(tile.m_byPosX, tile.m_byPosY);
            return;
        }

        int compare_uid = -1;
        for (int i = 0; i < tile.m_listEnemyInfo.Count; i++) {
            int     enemy_uid = tile.m_listEnemyInfo[i].m_nEnemyUID;
            byte    byPosX = tile.m_byPosX;
            byte    byPosY = tile.m_byPosY;
            for (int j = 0; GuildWarWorld.obj != null && j < GuildWarWorld.obj.listGuildWarEnemyUnit.Count; j++) {
                if (GuildWarWorld.obj.listGuildWarEnemyUnit[j].IsCompareUID(enemy_uid) &&
                     GuildWarWorld.obj.listGuildWarEnemyUnit[j].IsComparePos(byPosX, byPosY)) {
                    compare_uid = enemy_uid;
                    break;
                }
            }
        }
        if (compare_uid != -1)  return;                 // 한명이라도 전에 나온 사람이 있으면 모두 보류했다가 보여준다

        // compare_uid is always -1 here, so the first entry whose UID is not -1 is taken: the cell
        // is cleared and a unit is created for that entry alone, unless its job is Team. Example:
        // entries 5 and 7, with neither on the cell → only unit 5 is created.
        for (int i = 0; i < tile.m_listEnemyInfo.Count; i++) {
            if (tile.m_listEnemyInfo[i].m_nEnemyUID != compare_uid) {
                if (GuildWarWorld.obj != null) AllDestroyEnemyUnit(tile.m_byPosX, tile.m_byPosY);
                if (tile.m_listEnemyInfo[i].m_byJob != (byte)JDict.EGuildWarJob.Team)   // 대본영은 제거
                    CreateEnemyUnit(tile.m_listEnemyInfo[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Removes every enemy unit at the given cell from the shared list, hiding it on the minimap
    /// first. The i-- after RemoveAt keeps the next element from being skipped.
    /// </summary>
    void AllDestroyEnemyUnit(byte byPosX, byte byPosY) {
        // GuildWarWorld.obj must exist here; ShowUnit checks this before each call.
        for (int i = 0; i < GuildWarWorld.obj.listGuildWarEnemyUnit.Count; i++) {
            if (GuildWarWorld.obj.listGuildWarEnemyUnit[i].IsComparePos(byPosX, byPosY)) {

                // 미니맵 제거(안보이게)
                if (PagePlayGuildWar.obj) {
                    int enemy_uid = GuildWarWorld.obj.listGuildWarEnemyUnit[i].user.m_nUID;
                    PagePlayGuildWar.obj.RemoveMiniMapEnemyUnit(enemy_uid, byPosX, byPosY);
                }

                Destroy(GuildWarWorld.obj.listGuildWarEnemyUnit[i].gameObject);
                GuildWarWorld.obj.listGuildWarEnemyUnit.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Updates the minimap even before GuildWarWorld exists, but only for a unit ID other than -1.
    /// It then copies the enemy info into a new JGuildWarUser on this cell, with one HP entry per
    /// value in m_listHP.
    /// </summary>
    void CreateEnemyUnit(JClass.JGuildWarEnemyInfo enemy) {
        if (PagePlayGuildWar.obj) {                     // 미니맵 추가
            if (enemy.m_sEnemyUnitID != -1)
                PagePlayGuildWar.obj.RefreshMiniMapEnemyUnit(enemy.m_nEnemyUID, map_tile.m_byPosX, map_tile.m_byPosY);
        }

        // 에너미 정보 구조 변경
        if (GuildWarWorld.obj == null)  return;         // 처음 접속할 때 WorldObj는 null인 상태
        JClass.JGuildWarUser guildWarUser = new JClass.JGuildWarUser();
        guildWarUser.m_nUID     = enemy.m_nEnemyUID;
        guildWarUser.m_sUnitID  = enemy.m_sEnemyUnitID;
        guildWarUser.m_byPosX   = map_tile.m_byPosX;
        guildWarUser.m_byPosY   = map_tile.m_byPosY;
        guildWarUser.m_nRank    = enemy.m_nRank;
        guildWarUser.m_strNick  = enemy.m_strNick;
        for (int i = 0; i < enemy.m_listHP.Count; i++) {
            JClass.JUnitHPInfo unit = new JClass.JUnitHPInfo();
            unit.m_fHP = enemy.m_listHP[i];
            guildWarUser.m_listUnitInfo.Add(unit);  
        }
        // Red players get blue enemies; any other own team gives red enemies.
        byte byEnemyTeam    = (byte)((Info.GuildWarManager.ownUser.m_byTeam == (byte)JDict.EGuildWarTeam.eRed) ? JDict.EGuildWarTeam.eBlue : JDict.EGuildWarTeam.eRed);  // 현재 유저와 다른팀으로 생성
        guildWarUser.m_byTeam   = byEnemyTeam;
        guildWarUser.m_byJob    = enemy.m_byJob;

        // 생성할 에너미가 이미 있는지 대조
        int count = 0;
        for (int i = 0; i < GuildWarWorld.obj.listGuildWarEnemyUnit.Count; i++) {
            if (GuildWarWorld.obj.listGuildWarEnemyUnit[i].IsComparePos(map_tile.m_byPosX, map_tile.m_byPosY))
                count++;
        }

        GuildWarUnit guildWarUnit           = GuildWarWorld.obj.CreateUnit(enemy.m_sEnemyUnitID);
        // The flag is true only when no enemy unit is already on this cell. Coming from ShowUnit,
        // the cell was just cleared, so it is true there.
        guildWarUnit.SetEnemyUnit(guildWarUser, (count <= 0) ? true : false);
        // Adding the unit to the shared list lets later ShowUnit and AllDestroyEnemyUnit calls
        // find it.
        GuildWarWorld.obj.listGuildWarEnemyUnit.Add(guildWarUnit);
    }

    void OnMouseEnter() {
        if (!pressed)   return;
    }
    void OnMouseExit() {
        if (!pressed)   return;
    }

    /// <summary>
    /// The UI-hover and root-page checks apply only when no loading page exists. The camera rates
    /// are recorded for the drag test in LateUpdate.
    /// </summary>
    void OnMouseDown() {
        if (PageLoading.obj == null) {
            if (CameraGuildWar.IsPointerOverGameObject())   return;         // UI 위의 맵타일 체크
            if (PageMgr.onlyRootPage == false)              return;         // 아래의 루트페이지에만 이벤트 처리
        }
        pressed                     = true;
        recCamRate_x                = CameraGuildWar.rate_x;
        recCamRate_z                = CameraGuildWar.rate_z;
    }

    /// <summary>
    /// Unity calls this only when the release lands on the collider that was pressed. A press
    /// cancelled by LateUpdate does nothing here.
    /// </summary>
    void OnMouseUpAsButton() {
        if (!pressed)               return;
        if (Info.GuildWarManager.ownUser.m_byJob == (byte)JDict.EGuildWarJob.Team)     // 대본영
            ClickTile();
        else
            MoveTile();
    }

    void OnMouseUp() {
        _release();
    }

    void _release() {
        pressed                     = false;
    }

    /// <summary>
    /// Keeps each label on screen next to the tile. An offset point is projected through the main
    /// camera into viewport space and then into UI-camera space, with z fixed at 100. Red sits at
    /// -0.5 x and blue at +0.5 x.
    /// </summary>
    void Update() {
        if (Camera.main) {
            if (rtCntRed) {
                if (!rtCntRed.gameObject.activeSelf)  return;
                Vector3 p       = uiCam.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(transform.localPosition + new Vector3(-0.5f, 0.0f, -0.5f)));
                p.z             = 100.0f;
                rtCntRed.position = p;
            }
            if (rtCntBlue) {
                if (!rtCntBlue.gameObject.activeSelf)   return;
                Vector3 p       = uiCam.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(transform.localPosition + new Vector3(0.5f, 0.0f, -0.5f)));
                p.z             = 100.0f;
                rtCntBlue.position = p;
            }
        }
    }

    /// <summary>
    /// Treats the gesture as a drag rather than a click. Example: pressed at rate_x 0.40, now 0.43
    /// → the 0.03 difference exceeds 0.02, so the press is released.
    /// </summary>
    void LateUpdate() {
        if (pressed) {
            if (Mathf.Abs(recCamRate_x - CameraGuildWar.rate_x) > 0.02f || 
                Mathf.Abs(recCamRate_z - CameraGuildWar.rate_z) > 0.02f || CameraGuildWar.IsPointerOverGameObject()) {  
                _release();
            }
        }
    }

    public bool CheckMove() {
       return Info.GuildWarManager.CheckMove(map_tile);
    }

    // 이동
    public void MoveTile() {
        // The click effect plays before the move check, so it also shows for moves that are
        // refused. While isSendMove is set, no further request is sent; this code only ever sets
        // the flag.
        EffManager.single.Add(Info.GuildWarManager.eff[8], transform);

        if (!CheckMove())   return;

        if ( !Info.GuildWarManager.isSendMove )
        {
            FenviDex.JGuildClient.Obj.GWarBattleMove_REQ(map_tile.m_byPosX, map_tile.m_byPosY);
            Info.GuildWarManager.isSendMove = true;
        }
    }

    // 선택
    private void ClickTile()
    {
        // Used for the Team job instead of moving: plays the click sound and passes the tile data
        // to the manager.
        SoundContainer.single.Play("btnclick");
        Info.GuildWarManager.Click(map_tile);
    }

    /// <summary>
    /// A tile with no data matches any coordinates; otherwise both X and Y must be equal.
    /// </summary>
    public bool IsComparePos(byte byPosX, byte byPosY) {
        if (map_tile != null && map_tile.m_byPosX != byPosX)   return false;
        if (map_tile != null && map_tile.m_byPosY != byPosY)   return false;

        return true;
    }
}
