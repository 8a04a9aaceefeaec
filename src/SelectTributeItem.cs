/*
 * Holds one tribute choice (money type, item ID, needed count); the constructor and Init reset
 * them to eNone and -1.
 */
using UnityEngine;

public class SelectTributeItem {

    public JClass.EMoneyType type;
    public short m_sItemID;
    public int m_nNeedItemCnt;

    public SelectTributeItem() {
        Init();
    }

    public void Init() {
        type = JClass.EMoneyType.eNone;
        m_sItemID = -1;
        m_nNeedItemCnt = -1;
    }
}
