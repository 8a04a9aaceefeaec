using UnityEngine;

using JClass;
using JDict;

/// <summary>
/// Client의 미로 진행정보를 관리하는 class
/// Client의 class로 Info Class에서 instance화 하여 사용
/// </summary>
public class JLabyProgClient
{
    //==================================================================================================
    //     Property
    //==================================================================================================
    
    /// <summary> 현재 플레이중인 미로ID </summary>
    private short m_sLbyID = 0;
    public short lbyID { get { return m_sLbyID; } }
    /// <summary> 마지막으로 플레이한 미로ID </summary>
    private short m_sLastLbyID = 0;
    public short lastLbyID { get { return m_sLastLbyID; } }
    
    /// <summary> A 미로 시도 회수 <summary>
    private byte m_byLbyType0Cnt = 0;
    /// <summary> B 미로 시도 회수 <summary>
    private byte m_byLbyType1Cnt = 0;
    /// <summary> C 미로 시도 회수 <summary>
    private byte m_byLbyType2Cnt = 0;
    
    /// <summary> 오늘날자 여부 </summary>
    private bool m_bIsCurDay = false;
    
    /// <summary> 선택 가능한 미로 타입 </summary>
    private ELbyType m_eLbyType;

    /// <summary> 최대층 </summary>
    private byte m_byLbyMaxFloor;
    public byte lbyMaxFloor { get { return m_byLbyMaxFloor; } }

    public bool m_IsChangeFloor;

    /// <summary> 초기화 </summary>
    public void InitProg()
    {
        // -1 marks that no labyrinth is active; 3 is the starting maximum floor.
        m_sLbyID = -1;
        m_sLastLbyID = -1;
        m_byLbyMaxFloor = 3;
        m_IsChangeFloor = false;
    }

    /// <summary> Field에 진행정보 설정 </summary>
    public void SetFieldProg(JLabyrinthProgInfo infoProg)
    {
        m_sLbyID = infoProg.m_sLbyID;
        m_sLastLbyID = infoProg.m_sLastLbyID;
    }

    /// <summary> 정보 Update </summary>
    public void SetUpdate(JLabyrinthUpdateInfo infoUpdate)
    {
        m_sLbyID = infoUpdate.m_sLbyID;
        m_sLastLbyID = infoUpdate.m_sLastLbyID;
        m_byLbyType0Cnt = infoUpdate.m_byLbyType0Cnt;
        m_byLbyType1Cnt = infoUpdate.m_byLbyType1Cnt;
        m_byLbyType2Cnt = infoUpdate.m_byLbyType2Cnt;
        m_bIsCurDay = infoUpdate.m_bIsCurDay;
        m_eLbyType = infoUpdate.m_eLbyType;
        m_byLbyMaxFloor = infoUpdate.m_byMaxFloor;
        // Counts, type and day flag are changed only here, while SetFieldProg sets only the two
        // ids.
        Debug.Log("<color=#ffffff>PageLabyrinth m_bIsCurDay is " + m_bIsCurDay + "</color>");
    }

    /// <summary>
    /// 해당 미로타입의 입장 회수 반환
    /// </summary>
    public byte GetEnterCnt(ELbyType eType)
    {
        switch(eType)
        {
        case ELbyType.eA_Type: 
            return m_byLbyType0Cnt;
        case ELbyType.eB_Type: 
            return m_byLbyType1Cnt;
        case ELbyType.eC_Type: 
            return m_byLbyType2Cnt;
        }
        return 0;
    }

    /// <summary> 오늘 날자인지 </summary>
    public bool isCurDay { get { return m_bIsCurDay; } }

    /// <summary> 당일날에 클리어한 상태인지 </summary>
    public bool isNotSelected { get { return Info.IsLbyLastFloor(m_sLbyID) && Info.IsLbyLastFloor(m_sLastLbyID) || !m_bIsCurDay; } }

    /// <summary> 해당 타입의 미로가 가능한지 </summary> 
    public bool GetEnableType(ELbyType eType) { return m_eLbyType == ELbyType.eMAX || m_eLbyType == eType; }

    /// <summary> 현재 미로 타입 </summary>
    public ELbyType curLbyType
    {
        get { return Info.isLbyNotSelected ? ELbyType.eNotSelected : Info.Labyrinth.GetType(m_sLbyID); }
    }

    /// <summary> 미로 시작 </summary>
    public void StartFloor(short sLbyID, short sLastLbyID, byte byMaxFloor)
    {
        m_sLbyID = sLbyID;
        m_sLastLbyID = sLastLbyID;
        m_byLbyMaxFloor = byMaxFloor;
        m_bIsCurDay = true;
        Debug.Log("PageLabyrinth m_bIsCurDay " + m_bIsCurDay);

        // Starting a floor spends one entry of its type. Max(0, ...) in int keeps the byte from
        // wrapping to 255 when the count is already zero.
        switch(Info.Labyrinth.GetType(sLbyID))
        {
        case ELbyType.eA_Type: 
            m_byLbyType0Cnt = (byte) Mathf.Max(0, m_byLbyType0Cnt-1);
            break;
        case ELbyType.eB_Type: 
            m_byLbyType1Cnt = (byte) Mathf.Max(0, m_byLbyType1Cnt-1);
            break;
        case ELbyType.eC_Type: 
            m_byLbyType2Cnt = (byte) Mathf.Max(0, m_byLbyType2Cnt-1);
            break;
        }
        PageLabyrinth.SetPlayingLbyID(m_sLbyID);
    }

    /// <summary>미로 종료 </summary>
    public void Finish(short sLbyID, short sLastLbyID, byte byMaxFloor)
    {
        Info.isLbyFloorClear = false;
        // This is compared against the old maximum before it is overwritten, to flag that a new
        // highest floor was reached.
        m_IsChangeFloor = byMaxFloor > m_byLbyMaxFloor;

        m_byLbyMaxFloor = byMaxFloor;

        // This checks the id the player just finished, before it is replaced by sLbyID.
        if(Info.IsLbyLastFloor(m_sLbyID))
        {
            Info.LabyrinthUIInit();
        }
        
        m_sLbyID = sLbyID;
        m_sLastLbyID = sLastLbyID;
        // The field progress copy is kept in step with these values so both report the same
        // position.
        Info.lbyFieldProg.m_sLbyID = sLbyID;
        Info.lbyFieldProg.m_sLastLbyID = sLastLbyID;
        Info.lbyFieldProg.m_byMaxFloor = byMaxFloor;
    }
}
