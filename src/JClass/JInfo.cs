/*
 * Defines data holders for units, items, pieces, rewards, arena, labyrinth, mail and mine state,
 * many of which start with -1 as the unset identifier and zero counts. JDropInfo gathers six
 * reward lists. It can copy another drop element by element through each type's copy constructor,
 * or fold one drop into another with Merge, which sums the counts of matching entries (units
 * excepted) and appends unmatched ones. JLabyrinthProgInfo keeps ten-slot dungeon and buff arrays
 * plus per-unit HP ratios, which GetHPRate clamps to 0..1. JArenaTeamInfo stores three unit UIDs,
 * with -1 marking an empty slot, and converts between that form and a three-element array.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using JDefine;

namespace JClass
{
    public class JUnitMinInfo
    {
        public Int64 m_nUnitUID;            // 유닛 UID

        public UtilSys.JShort m_sUnitID;            // 유닛 ID

        public UtilSys.JInt m_nUnitExp;            // 유닛 경험치

        public UtilSys.JByte m_byUnitGrade;          // 유닛 등급(강화석)

        public UtilSys.JByte m_byUpgStep;            // 승급 단계

        public UtilSys.JByte m_byAwakenGrade;        // 각성 등급
        /// <summary>
        /// 생성자.
        /// </summary>
        public JUnitMinInfo()
        {
            // A UID and ID of -1 mark a holder not yet filled. Grade and upgrade step begin at 1
            // while awaken grade begins at 0, so isAwaken starts false.
            m_nUnitUID = -1;
            m_sUnitID = -1;
            m_nUnitExp = 0;
            m_byUnitGrade = 1;
            m_byUpgStep = 1;
            m_byAwakenGrade = 0;
        }

        

        /// <summary>
        /// 각성 되있는지 체크.
        /// </summary>
        public bool isAwaken
        {
            get { return m_byAwakenGrade > 0; }
        }
    }

    public class JItemInfo
    {
        public Int64 m_nItemUID;
        public Int16 m_sItemID;
        public Int32 m_nItemCnt;

        public JItemInfo()
        {
            // A -1 UID and ID with a zero count is the empty item state; the piece and consumable
            // holders below use the same pattern.
            m_nItemUID = -1;
            m_sItemID = -1;
            m_nItemCnt = 0;
        }

        /// <summary>
        /// Field-by-field copy used by the JDropInfo copy constructor, so the new object shares
        /// nothing with the source; a null argument throws NullReferenceException.
        /// </summary>
        public JItemInfo(JItemInfo info)
        {
            m_nItemUID = info.m_nItemUID;
            m_sItemID = info.m_sItemID;
            m_nItemCnt = info.m_nItemCnt;
        }
    }

    public class JUnitPieceInfo
    {
        public Int64 m_nUnitPieceUID;
        public Int16 m_sUnitPieceID;
        public Int32 m_nUnitPieceCnt;
        public bool m_bUnit;

        public JUnitPieceInfo()
        {
            m_nUnitPieceUID = -1;
            m_sUnitPieceID = -1;
            m_nUnitPieceCnt = 0;
            m_bUnit = false;
        }

        /// <summary>
        /// Copies all four fields including m_bUnit, so the copy is independent of the source; a
        /// null argument throws NullReferenceException.
        /// </summary>
        public JUnitPieceInfo(JUnitPieceInfo info)
        {
            m_nUnitPieceUID = info.m_nUnitPieceUID;
            m_sUnitPieceID = info.m_sUnitPieceID;
            m_nUnitPieceCnt = info.m_nUnitPieceCnt;
            m_bUnit = info.m_bUnit;
        }
    }

    public class JItemPieceInfo
    {
        public Int64 m_nItemPieceUID;
        public Int16 m_sItemPieceID;
        public Int32 m_nItemPieceCnt;

        public JItemPieceInfo()
        {
            m_nItemPieceUID = -1;
            m_sItemPieceID = -1;
            m_nItemPieceCnt = 0;
        }

        /// <summary>
        /// Same field-by-field copy as JItemInfo, used when a JDropInfo is copied.
        /// </summary>
        public JItemPieceInfo(JItemPieceInfo info)
        {
            m_nItemPieceUID = info.m_nItemPieceUID;
            m_sItemPieceID = info.m_sItemPieceID;
            m_nItemPieceCnt = info.m_nItemPieceCnt;
        }
    }

    public class JConsumeItemInfo
    {
        public Int64 m_nConsumeItemUID;
        public Int16 m_sConsumeItemID;
        public Int32 m_nConsumeItemCnt;

        public JConsumeItemInfo()
        {
            m_nConsumeItemUID = -1;
            m_sConsumeItemID = -1;
            m_nConsumeItemCnt = 0;
        }

        /// <summary>
        /// Same field-by-field copy as JItemInfo, used when a JDropInfo is copied; a null argument
        /// throws NullReferenceException.
        /// </summary>
        public JConsumeItemInfo(JConsumeItemInfo info)
        {
            m_nConsumeItemUID = info.m_nConsumeItemUID;
            m_sConsumeItemID = info.m_sConsumeItemID;
            m_nConsumeItemCnt = info.m_nConsumeItemCnt;
        }
    }

    /// <summary>
    /// One reward bundle split into six lists by kind; both constructors leave every list non-null,
    /// which isDrop and the merge helpers rely on.
    /// </summary>
    public class JDropInfo
    {
        public List<JUnitInfo> m_listUnitInfo; 

        public List<JUnitPieceInfo> m_listUnitPieceInfo;

        public List<JItemInfo> m_listItemInfo;

        public List<JItemPieceInfo> m_listItemPieceInfo;

        public List<JConsumeItemInfo> m_listConsumeItemInfo;
        
        public List<JSpiritStoneInfo> m_listSpiritStoneInfo;        

        /// <summary>
        /// 생성자.
        /// </summary>
        public JDropInfo()
        {
            m_listUnitInfo = new List<JUnitInfo>();

            m_listUnitPieceInfo = new List<JUnitPieceInfo>();

            m_listItemInfo = new List<JItemInfo>();

            m_listItemPieceInfo = new List<JItemPieceInfo>();

            m_listConsumeItemInfo = new List<JConsumeItemInfo>();

            m_listSpiritStoneInfo = new List<JSpiritStoneInfo>();
        }

        /// <summary>
        /// 생성자.
        /// </summary>
        public JDropInfo(JDropInfo _jDrop)
        {
            // Builds fresh lists and fills them with new objects made by each element type's copy
            // constructor, so adding to or removing from either drop's lists leaves the other
            // unchanged. A null source, or a null list inside it, throws NullReferenceException.
            m_listUnitInfo = new List<JUnitInfo>();
            for (int i = 0; i < _jDrop.m_listUnitInfo.Count; ++i)
            {
                JUnitInfo unitInfo = new JUnitInfo(_jDrop.m_listUnitInfo[i]);
                m_listUnitInfo.Add(unitInfo);
            }

            m_listUnitPieceInfo = new List<JUnitPieceInfo>();
            for (int i = 0; i < _jDrop.m_listUnitPieceInfo.Count; ++i)
            {
                JUnitPieceInfo unitPieceInfo = new JUnitPieceInfo(_jDrop.m_listUnitPieceInfo[i]);
                m_listUnitPieceInfo.Add(unitPieceInfo);
            }

            m_listItemInfo = new List<JItemInfo>();
            for (int i = 0; i < _jDrop.m_listItemInfo.Count; ++i)
            {
                JItemInfo itemInfo = new JItemInfo(_jDrop.m_listItemInfo[i]);
                m_listItemInfo.Add(itemInfo);
            }

            m_listItemPieceInfo = new List<JItemPieceInfo>();
            for (int i = 0; i < _jDrop.m_listItemPieceInfo.Count; ++i)
            {
                JItemPieceInfo itemPieceInfo = new JItemPieceInfo(_jDrop.m_listItemPieceInfo[i]);
                m_listItemPieceInfo.Add(itemPieceInfo);
            }

            m_listConsumeItemInfo = new List<JConsumeItemInfo>();
            for (int i = 0; i < _jDrop.m_listConsumeItemInfo.Count; ++i)
            {
                JConsumeItemInfo ConsumeItemInfo = new JConsumeItemInfo(_jDrop.m_listConsumeItemInfo[i]);
                m_listConsumeItemInfo.Add(ConsumeItemInfo);
            }

            m_listSpiritStoneInfo = new List<JSpiritStoneInfo>();
            for (int i = 0; i < _jDrop.m_listSpiritStoneInfo.Count; ++i)
            {
                JSpiritStoneInfo SpiritStoneInfo = new JSpiritStoneInfo(_jDrop.m_listSpiritStoneInfo[i]);
                m_listSpiritStoneInfo.Add(SpiritStoneInfo);
            }
        }

        public bool isDrop
        {
            get
            {
                // True as soon as any of the six lists has at least one entry: one consumable and
                // nothing else gives true, and all six lists empty gives false.
                return m_listUnitInfo.Count > 0
                    || m_listUnitPieceInfo.Count > 0 
                    || m_listItemInfo.Count > 0 
                    || m_listItemPieceInfo.Count > 0
                    || m_listConsumeItemInfo.Count > 0
                    || m_listSpiritStoneInfo.Count > 0;
            }
        }


        /// <summary>
        /// Matches on both UID and item ID. A match has its count raised in place; otherwise the
        /// incoming object itself is added, so that JItemInfo is then shared by both drops and a
        /// later count change through one shows in the other. Example: if this drop holds (UID 5,
        /// ID 10, count 3) and the incoming list has (5, 10, 2) and (6, 10, 1), the first becomes
        /// count 5 and the second is appended.
        /// </summary>
        private void _MergeItemList(List<JItemInfo> _rightItems)
        {
            foreach (JItemInfo _rightItem in _rightItems)
            {
                JItemInfo findItem = m_listItemInfo.Find((obj) => { return obj.m_nItemUID == _rightItem.m_nItemUID && obj.m_sItemID == _rightItem.m_sItemID; });
                if (findItem != null)
                {
                    // Entries appended earlier in this same loop are searched too, so duplicates
                    // within the incoming list are also summed, and that sum lands on an object
                    // the incoming drop still holds.
                    findItem.m_nItemCnt += _rightItem.m_nItemCnt;
                }
                else
                {
                    m_listItemInfo.Add(_rightItem);
                }
            }
        }

        /// <summary>
        /// Same rule as items: match on UID and piece ID, add the counts, and otherwise append the
        /// incoming object by reference.
        /// </summary>
        private void _MergeItemPieceList(List<JItemPieceInfo> _rightItemPieces)
        {
            foreach (JItemPieceInfo _rightItemPiece in _rightItemPieces)
            {
                JItemPieceInfo findItemPiece = m_listItemPieceInfo.Find((obj) => { return obj.m_nItemPieceUID == _rightItemPiece.m_nItemPieceUID && obj.m_sItemPieceID == _rightItemPiece.m_sItemPieceID; });
                if (findItemPiece != null)
                {
                    findItemPiece.m_nItemPieceCnt += _rightItemPiece.m_nItemPieceCnt;
                }
                else
                {
                    m_listItemPieceInfo.Add(_rightItemPiece);
                }
            }
        }

        /// <summary>
        /// Units match on unit ID alone, ignoring UID, and are appended only when no unit with that
        /// ID is present; a matched incoming unit leaves this list unchanged.
        /// </summary>
        private void _MergeUnitList(List<JUnitInfo> _rightUnits)
        {
            foreach (JUnitInfo _rightUnit in _rightUnits)
            {
                JUnitInfo findUnit = m_listUnitInfo.Find((obj) => { return obj.m_sUnitID == _rightUnit.m_sUnitID; });
                if (findUnit != null)
                {
                }
                else
                {
                    m_listUnitInfo.Add(_rightUnit);
                }
            }
        }

        /// <summary>
        /// Unlike items, unit pieces match on piece ID alone, so entries with different UIDs but
        /// the same ID combine into one count: (UID 1, ID 7, 4) merged with (UID 2, ID 7, 3) leaves
        /// a single entry (UID 1, ID 7, 7). This helper is public, so it can also be called on its
        /// own.
        /// </summary>
        public void _MergeUnitPieceList(List<JUnitPieceInfo> _rightUnitPieces)
        {
            foreach (JUnitPieceInfo _rightUnitPiece in _rightUnitPieces)
            {
                JUnitPieceInfo findUnitPiece = m_listUnitPieceInfo.Find((obj) => { return obj.m_sUnitPieceID == _rightUnitPiece.m_sUnitPieceID; });
                if (findUnitPiece != null)
                {
                    findUnitPiece.m_nUnitPieceCnt += _rightUnitPiece.m_nUnitPieceCnt;
                }
                else
                {
                    m_listUnitPieceInfo.Add(_rightUnitPiece);
                }
            }
        }

        /// <summary>
        /// Matches on UID and consumable ID and sums counts, appending unmatched incoming objects
        /// as they are.
        /// </summary>
        private void _MergeConsumeItemList(List<JConsumeItemInfo> _rightConsumes)
        {
            foreach (JConsumeItemInfo _rightConsume in _rightConsumes)
            {
                JConsumeItemInfo findConsume = m_listConsumeItemInfo.Find((obj) => { return obj.m_nConsumeItemUID == _rightConsume.m_nConsumeItemUID && obj.m_sConsumeItemID == _rightConsume.m_sConsumeItemID; });
                if (findConsume != null)
                {
                    findConsume.m_nConsumeItemCnt += _rightConsume.m_nConsumeItemCnt;
                }
                else
                {
                    m_listConsumeItemInfo.Add(_rightConsume);
                }
            }
        }

        /// <summary>
        /// Matches on spirit stone UID and ID, sums m_nSpiritStoneCnt on a match and appends the
        /// incoming object otherwise.
        /// </summary>
        private void _MergeSpiritStoneList(List<JSpiritStoneInfo> _rightSpiritStones)
        {
            foreach (JSpiritStoneInfo _rightSpiritStone in _rightSpiritStones)
            {
                JSpiritStoneInfo findConsume = m_listSpiritStoneInfo.Find((obj) => { return obj.m_nSpiritStoneUID == _rightSpiritStone.m_nSpiritStoneUID && obj.m_sSpiritStoneID == _rightSpiritStone.m_sSpiritStoneID; });
                if (findConsume != null)
                {
                    findConsume.m_nSpiritStoneCnt += _rightSpiritStone.m_nSpiritStoneCnt;
                }
                else
                {
                    m_listSpiritStoneInfo.Add(_rightSpiritStone);
                }
            }
        }

        /// <summary>
        /// Folds every list of _right into this drop. Each helper touches only its own list, so the
        /// call order does not change the result. Afterwards _right shares any appended objects,
        /// and it must be non-null with non-null lists.
        /// </summary>
        public void Merge(JDropInfo _right)
        {
            this._MergeItemList(_right.m_listItemInfo);
            this._MergeItemPieceList(_right.m_listItemPieceInfo);
            this._MergeUnitList(_right.m_listUnitInfo);
            this._MergeUnitPieceList(_right.m_listUnitPieceInfo);
            this._MergeConsumeItemList(_right.m_listConsumeItemInfo);
            this._MergeSpiritStoneList(_right.m_listSpiritStoneInfo);
        }
    }

    public class JMoneyInfo
    {
        public byte m_byRewardType;
        public Int32 m_nRewardValue;
        public Int32 m_nGetValue;
        
        public JMoneyInfo()
        {
            m_byRewardType = 0;
            m_nRewardValue = 0;
            m_nGetValue = 0;
        }
    }

    public class JCashCubicInfo
    {
        // 캐쉬큐브를 가진 수.
        public Int32 m_nGetUseCashCubic;
        // 현재 내가 소유한 캐시큐브의 수.
        public Int32 m_nCurCashCubic;
        // 캐시 지급 캐시큐브의 수.
        public Int32 m_nGetUseBonusCubic;
        // 현재 내가 소유한 캐시 지급 큐브의 수.
        public Int32 m_nCurBonusCubic;

        public JCashCubicInfo()
        {
            m_nGetUseCashCubic = 0;
            m_nCurCashCubic = 0;
            m_nGetUseBonusCubic = 0;
            m_nCurBonusCubic = 0;
        }
    }

    public class JResultRandomBoxInfo
    {
        public byte m_byRewardType;
        public Int16 m_sRewardID;
        public Int32 m_nCount;

        public JResultRandomBoxInfo()
        {
            // Convert.ToByte goes through the enum's IConvertible conversion and throws
            // OverflowException if eNone's value does not fit in a byte, whereas the typed
            // constructor below uses a plain (byte) cast.
            m_byRewardType = Convert.ToByte(JDict.ERandomBoxRewardType.eNone);
            m_sRewardID = -1;
            m_nCount = 0;
        }

        public JResultRandomBoxInfo(JDict.ERandomBoxRewardType type, Int16 id, Int32 count)
        {
            m_byRewardType = (byte)type;
            m_sRewardID = id;
            m_nCount = count;
        }
    }

    public class JResultInfo
    {
        // 보상 타입.
        public byte m_byRewardType;
        // 보상 UID.
        public Int64 m_nUID;
        // 보상 ID.
        public Int16 m_sID;
        // 보상 현재 개수.
        public Int32 m_nCurCount;
        public JResultInfo()
        {
            m_byRewardType = Convert.ToByte(JDict.ERandomBoxRewardType.eNone);
            m_nUID = -1;
            m_sID = -1;
            m_nCurCount = 0;
        }
    }

    public class JItemComposeInfo
    {
        // 소환석(영웅) ID.
        public Int16 m_sItemID;
        // 필요한 소환석 수.
        public Int32 m_nReqCount;
        public JItemComposeInfo()
        {
            m_sItemID = -1;
            m_nReqCount = 0;
        }
    }

    public class JAccountExpGogiInfo
    {
        public Int32 m_nAccountExp;
        public Int16 m_sGogi;

        public JAccountExpGogiInfo()
        {
            m_nAccountExp = 0;
            m_sGogi = 0;
        }
    }

    public class JDunLimitInfo
    {
        public Int16 m_sDunID;
        public Int16 m_sRemainClearCount;
        public byte m_byStar;
        public byte m_byInitCount;
        public JDunLimitInfo()
        {
            m_sDunID = -1;
            m_sRemainClearCount = 0;
            m_byStar = 0;
            m_byInitCount = 0;
        }
    }

    /// <summary>
    /// 미궁 진행도를 체크하기 위한 구조체.
    /// </summary>
    public class JLabyrinthProgInfo
    {
        /// <summary>
        /// 미궁 ID.
        /// </summary>
        public Int16 m_sLbyID;
        /// <summary>
        /// 이전에 시작했던 미궁 ID.
        /// </summary>
        public Int16 m_sLastLbyID;
        /// <summary>
        /// 미궁 진행 중 필드 ID.
        /// </summary>
        public Int16 m_sCurFieldID;
        /// <summary>
        /// 남은 던전리스트.
        /// </summary>
        public Int16[] m_anRemainDunID;
        /// <summary>
        /// 랜덤 버프(바뀌기 전).
        /// </summary>
        public Int16[] m_anRemainBuff;
        /// <summary>
        /// 랜덤 버프(바뀐 거)
        /// </summary>
        public List<Int16> m_listCurBuff;
        /// <summary>
        /// 서버에 저장된 남은 HP.
        /// </summary>
        public Dictionary<Int64, float> m_dictRemainUnitHP;

        /// <summary>
        /// 중간 보스 처치 여부.
        /// </summary>
        public bool m_bMidBossKill;
        /// <summary>
        /// 최대 도달 플로어.
        /// </summary>
        public byte m_byMaxFloor;
        public JLabyrinthProgInfo()
        {
            m_sLbyID = -1;
            m_sLastLbyID = -1;
            m_sCurFieldID = -1;
            // Both arrays have exactly ten slots. SetUnityEditorStart writes indexes 0 to 9
            // directly, so a size change here must be matched there.
            m_anRemainDunID = new Int16[10];
            m_anRemainBuff = new Int16[10];
            m_listCurBuff = new List<short>();
            m_dictRemainUnitHP = new Dictionary<long, float>();
            m_bMidBossKill = false;
            // The maximum floor starts at 3, the same default as JLabyrinthUpdateInfo.
            m_byMaxFloor = 3;

            // 기본 도전 가능한 던전 리스트.
            for (int i = 0; i < 10; ++i)
            {
                // -1 is the empty value for every dungeon and buff slot until real data replaces
                // it.
                m_anRemainDunID[i] = -1;
                m_anRemainBuff[i] = -1;
            }
        }

        /// <summary>
        /// HP비율 가져오기.
        /// </summary>
        public float GetHPRate(Int64 uid)
        {
            if(!m_dictRemainUnitHP.ContainsKey(uid))
            {
                // A unit with no stored entry is treated as full and gets 1.
                return 1f;
            }

            // Clamps the stored value into 0..1: 1.3 gives 1, -0.2 gives 0 and 0.45 stays 0.45.
            return Math.Max(0f, Math.Min(1f, m_dictRemainUnitHP[uid]));
        }

        /// <summary>
        /// 유니티 에디터상 시작을 위한 강제 한정.
        /// </summary>
        public void SetUnityEditorStart(Int16 sLbyID, Int16 sFieldID)
        {
            // Points the run at the given labyrinth and field and sets the previous ID one lower:
            // 5 gives 4, and the Int16 cast wraps -32768 to 32767. All ten dungeon and buff slots
            // are filled with the same fixed values, while the current buff list, the HP map and
            // the boss flag keep their existing contents.
            m_sLbyID = sLbyID;
            m_sLastLbyID = (Int16)(sLbyID - 1);
            m_sCurFieldID = sFieldID;
            for (int i = 0; i < 10; ++i)
            {
                m_anRemainDunID[i] = 2001;
                m_anRemainBuff[i] = 2;
            }
        }

        
        public string log
        {
            get
            {
                // Builds the dump by repeated concatenation: four scalar lines, the two arrays as
                // [index: value] pairs, the current buffs after commas, and each HP entry as <
                // uid, value >. A fresh instance shows ten [i: -1] pairs per array and empty buff
                // and HP sections.
                string strLog = string.Empty;

                strLog += "\nm_sLbyID: " + m_sLbyID.ToString();
                strLog += "\nm_sLastLbyID: " + m_sLastLbyID.ToString();
                strLog += "\nm_sCurFieldID: " + m_sCurFieldID.ToString();
                strLog += "\nm_bMidBossKill: " + m_bMidBossKill.ToString();

                strLog += "\nm_anRemainDunID\n";
                for (int i = 0; i < m_anRemainDunID.Length; ++i)
                {
                    strLog += "[" + i.ToString() + ": " + m_anRemainDunID[i].ToString() + "],";
                }
                
                strLog += "\nm_anRemainBuff\n";
                for (int i = 0; i < m_anRemainBuff.Length; ++i)
                {
                    strLog += "[" + i.ToString() + ": " + m_anRemainBuff[i].ToString() + "],";
                }

                strLog += "\nm_listCurBuff";
                foreach (Int16 buff in m_listCurBuff)
                {
                    strLog += ", " + buff.ToString();
                }

                strLog += "\nm_dictRemainUnitHPRate";
                foreach (KeyValuePair<Int64, float> hppair in m_dictRemainUnitHP)
                {
                    strLog += "\n< " + hppair.Key.ToString() + ", " + hppair.Value.ToString() + " >";
                }

                return strLog;
            }
        }
    }

    public class JArenaMyInfo
    {
        // 내 등수.
        public Int32 m_nRank;
        // 내 점수.
        public Int32 m_nScore;
        // 내 팀 정보.
        public Dictionary<byte, JArenaTeamInfo> m_dictArenaTeam;

        public JArenaMyInfo()
        {
            m_nRank = 0;
            m_nScore = 0;
            // The team map is keyed by a byte and starts empty; rank and score start at zero.
            m_dictArenaTeam = new Dictionary<byte, JArenaTeamInfo>();
        }
    }

    public class JArenaOtherInfo
    {
        public Int32 m_nAccountUID;
        public string m_strNick;

        public Int32 m_nAccountExp;

        public Int32 m_nScore;

        public Int16 m_sUnitID;

        public Int16 m_sAccountLv;

        public bool m_bBot;

        public Dictionary<byte, List<JUnitInfo>> m_dictUnitInfo;
        public JGuildSkillInfo m_jGuildSkillInfo;
        public Dictionary<UtilSys.JShort, UtilSys.JByte> m_dictAccountSkill;

        public Dictionary<Int16, float> m_dictUnitScore;        // 유닛 사이드 별 점수
        public Dictionary<Int64, JSpiritInfo> m_dictSpiritActive;   // 영혼석 활성화 리스트

        public JArenaOtherInfo()
        {
            m_nAccountUID = -1;
            m_strNick = string.Empty;
            m_nAccountExp = 0;
            m_nScore = 0;
            m_sUnitID = -1;
            // Account level starts at 1 rather than 0, and every collection and the guild skill
            // holder are created here, so none is null after construction.
            m_sAccountLv = 1;
            m_bBot = false;
            m_dictUnitInfo = new Dictionary<byte, List<JUnitInfo>>();
            m_jGuildSkillInfo = new JGuildSkillInfo();
            m_dictAccountSkill = new Dictionary<UtilSys.JShort, UtilSys.JByte>();
            m_dictUnitScore = new Dictionary<Int16, float>();
            m_dictSpiritActive = new Dictionary<Int64, JSpiritInfo>();
        }

        public string GetName()
        {
            // Returns whatever Info.GetBotName gives for the stored nickname; the record and rank
            // classes below build their names the same way.
            return Info.GetBotName(m_strNick);
        }
    }

    public class JArenaRecordInfo
    {
        // 기록 UID.
        public Int64 m_nUID;
        // 상대방 닉네임.
        public string m_strNick;
        // 상대방 경험치(레벨)
        public Int32 m_nAccountExp;
        // 이겼는지 여부.
        public bool m_bWin;

        // 마지막 싸운 시점(분 단위) / 31일 기준 30일 이상은 불가.
        public Int16 m_sLastArenaMinute;

        public Int16 m_sUnitID;

        public bool m_bIsReplay;

        public Int32 m_nGetScore;

        public bool m_bRevenge;

        public JArenaRecordInfo()
        {
            m_nUID = -1;
            m_strNick = string.Empty;
            m_nAccountExp = 0;
            m_bWin = false;
            m_sLastArenaMinute = 0;
            m_sUnitID = -1;

            m_bIsReplay = false;

            m_nGetScore = 0;

            m_bRevenge = false;
        }

        public string GetName()
        {
            return Info.GetBotName(m_strNick);
        }
    }

    public class JLenusRecordUser
    {
        public Int16 m_sServerIdx;
        public Int32 m_nAccountUID;
        public string m_strNick;

        public Int16 m_sAccountLv;

        public Int16 m_sLeaderUnitID;

        public byte m_byLenusLeague;
        public Int32 m_nLenusScore;

        public List<JUnitCompact> m_listUnits;

        public JLenusRecordUser()
        {
            // The parameterless form leaves every number at 0 and the unit list empty, rather than
            // using the -1 markers found in many holders here.
            m_sServerIdx = 0;
            m_nAccountUID = 0;
            m_strNick = string.Empty;
            m_sAccountLv = 0;
            m_sLeaderUnitID = 0;
            m_byLenusLeague = 0;
            m_nLenusScore = 0;
            m_listUnits = new List<JUnitCompact>();
        }
        public JLenusRecordUser(Int16 sServerIdx, JPVPUserInfo jPvpUser, List<JUnitCompact> listUnits)
        {
            // Copies fields from a JPVPUserInfo, taking the nickname through its GetName and the
            // league from m_byLeague. listUnits is kept by reference, so later changes to that
            // list show here. A null jPvpUser throws NullReferenceException.
            m_sServerIdx = sServerIdx;
            m_nAccountUID = jPvpUser.m_nAccountUID;
            m_strNick = jPvpUser.GetName();
            m_sAccountLv = jPvpUser.m_sAccountLv;
            m_sLeaderUnitID = jPvpUser.m_sLeaderUnitID;
            m_byLenusLeague = jPvpUser.m_byLeague;
            m_nLenusScore = jPvpUser.m_nScore;
            m_listUnits = listUnits;
        }
    }

    public class JLenusRecordInfo
    {
        public Int64 m_nUID;

        public JLenusRecordUser m_jUser1;
        public JLenusRecordUser m_jUser2;

        public byte m_byResult;

        public bool m_bIsFriend;

        public Int16 m_sLastArenaMinute;

        public bool m_bIsReplay;

        public JLenusRecordInfo()
        {
            m_nUID = -1;
            // Both sides get empty user holders so neither is null. The last minute starts at -1,
            // unlike the 0 used by JArenaRecordInfo, and m_bIsReplay keeps its default of false.
            m_jUser1 = new JLenusRecordUser();
            m_jUser2 = new JLenusRecordUser();
            m_byResult = 0;
            m_bIsFriend = false;
            m_sLastArenaMinute = -1;
        }
    }

    public class JLabyrinthUpdateInfo
    {
        // 미궁 ID.
        public Int16 m_sLbyID;
        // 바로 이전 미궁 ID.
        public Int16 m_sLastLbyID;

        // 미궁 타입별 남은 횟수.
        public byte m_byLbyType0Cnt;
        public byte m_byLbyType1Cnt;
        public byte m_byLbyType2Cnt;

        // 현재 날짜에 클리어한 미궁인지 여부.
        public bool m_bIsCurDay;

        public JDict.ELbyType m_eLbyType;

        public byte m_byMaxFloor;

        public JLabyrinthUpdateInfo()
        {
            m_sLbyID = -1;
            m_sLastLbyID = -1;
            m_byLbyType0Cnt = 0;
            m_byLbyType1Cnt = 0;
            m_byLbyType2Cnt = 0;
            m_bIsCurDay = false;
            // The type starts at JDict.ELbyType.eMAX and the maximum floor at 3, matching the
            // default in JLabyrinthProgInfo.
            m_eLbyType = JDict.ELbyType.eMAX;
            m_byMaxFloor = 3;
        }
    }

    public class JPostMainInfo
    {
        // 우편 UID.
        public Int64 m_nPostUID;
        // 보낸 사람 닉네임.
        public string m_strSenderNick;

        // 우편 제목 인덱스.
        public byte m_byPostTitle;
        // 대체 우편 제목.
        public string m_strPostTitle;

        // 읽었는지 여부.
        public bool m_bRead;

        // 보관 기간(분 단위) / 31일 기준 30일 이상은 불가.
        public Int32 m_nRemainTime;

        public JPostMainInfo()
        {
            m_nPostUID = -1;
            m_strSenderNick = string.Empty;
            m_byPostTitle = 0;
            m_strPostTitle = string.Empty;
            m_bRead = false;
            m_nRemainTime = 0;
        }
    }

    public class JPostInfo
    {
        // 우편 UID.
        public Int64 m_nPostUID;
        // 보낸 사람 닉네임.
        public string m_strSenderNick;

        // 우편 제목 인덱스.
        public byte m_byPostTitle;
        // 대체 우편 제목.
        public string m_strPostTitle;

        // 대체 우편 내용.
        public string m_strPostContent;

        // 읽었는지 여부.
        public bool m_bRead;

        // 보관 기간(분 단위) / 31일 기준 30일 이상은 불가.
        public Int32 m_nRemainTime;

        // 우편 아이템 정보.
        public List<JRewardInfo> m_listPostRewardInfo;

        public JPostInfo()
        {
            m_nPostUID = -1;
            m_strSenderNick = string.Empty;
            m_byPostTitle = 0;
            m_strPostTitle = string.Empty;
            m_strPostContent = string.Empty;
            m_bRead = false;
            m_nRemainTime = 0;
            // Unlike JPostMainInfo, the full mail also carries content text and a reward list; the
            // list is created empty, so it is never null after construction.
            m_listPostRewardInfo = new List<JRewardInfo>();
        }
    }

    public class JRewardInfo
    {
        public byte m_byRewardType;
        public Int16 m_sRewardID;
        public Int32 m_nRewardValue;

        public JRewardInfo()
        {
            m_byRewardType = 0;
            m_sRewardID = 0;
            m_nRewardValue = 0;
        }

        public JRewardInfo(EMoneyType eType, Int16 sID, Int32 nValue)
        {
            m_byRewardType = (byte)(eType);
            m_sRewardID = sID;
            m_nRewardValue = nValue;
        }
        public JRewardInfo(byte byType, Int16 sID, Int32 nValue)
        {
            m_byRewardType = byType;
            m_sRewardID = sID;
            m_nRewardValue = nValue;
        }

        /// <summary>
        /// Views the stored byte as an EMoneyType, and setting it casts back to byte, so both
        /// constructors and this property share one storage field.
        /// </summary>
        public EMoneyType m_eMoneyType { get { return (EMoneyType)m_byRewardType; } set { m_byRewardType = (byte)value; } }
    }

    /// <summary>
    /// 아레나 팀 정보 구조체.
    /// </summary>
    public class JArenaTeamInfo
    {
        // 유닛1 고유아이디.
        public Int64 m_nUnitUID1;
        // 유닛2 고유아이디.
        public Int64 m_nUnitUID2;
        // 유닛3 고유아이디.
        public Int64 m_nUnitUID3;
        public JArenaTeamInfo()
        {
            // -1 in a slot means no unit; isEmpty and heroCount both rely on this value.
            m_nUnitUID1 = -1;
            m_nUnitUID2 = -1;
            m_nUnitUID3 = -1;
        }

        public JArenaTeamInfo(Int64[] ar)
        {
            // Any array whose length is not exactly 3 yields an all-empty team instead of a
            // partial copy; a null array throws NullReferenceException.
            if (ar.Length != 3)
            {
                m_nUnitUID1 = -1;
                m_nUnitUID2 = -1;
                m_nUnitUID3 = -1;
                return;
            }
            m_nUnitUID1 = ar[0];
            m_nUnitUID2 = ar[1];
            m_nUnitUID3 = ar[2];
        }

        public string log
        {
            get { return "m_nUnitUID1: " + m_nUnitUID1.ToString() + "\nm_nUnitUID2: " + m_nUnitUID2.ToString() + "\nm_nUnitUID3: " + m_nUnitUID3.ToString(); }
        }

        /// <summary>
        /// 비어있는지여부.
        /// </summary>
        public bool isEmpty
        {
            get { return m_nUnitUID1 == -1 && m_nUnitUID2 == -1 && m_nUnitUID3 == -1; }
        }
        /// <summary>
        /// 유닛 수 가져오기.
        /// </summary>
        public int heroCount
        {
            // Counts filled slots: UIDs {7, -1, 9} give 2.
            get { return (m_nUnitUID1 == (long)-1 ? 0 : 1) + (m_nUnitUID2 == (long)-1 ? 0 : 1) + (m_nUnitUID3 == (long)-1 ? 0 : 1); }
        }
        /// <summary>
        /// 배열로 가져오기.
        /// </summary>
        public Int64[] GetUnitUIDArray()
        {
            // Returns a new array on each call, with slot 1 at index 0, so changing the array does
            // not alter the team.
            Int64[] ar = new Int64[3];
            ar[0] = this.m_nUnitUID1;
            ar[1] = this.m_nUnitUID2;
            ar[2] = this.m_nUnitUID3;
            return ar;
        }

        /// <summary>
        /// 유닛 uid 설정하기.
        /// </summary>
        public void SetUnitUID(int idx, Int64 uid)
        {
            // Slot numbers are 1-based here, unlike the 0-based array from GetUnitUIDArray; any
            // idx outside 1..3 is ignored without error.
            switch (idx)
            {
                case 1: this.m_nUnitUID1 = uid; break;
                case 2: this.m_nUnitUID2 = uid; break;
                case 3: this.m_nUnitUID3 = uid; break;
            }
        }

        public bool isDiff(Int64[] uids)
        {
            if (uids.Length != 3)
            {
                // An array of any length other than 3 counts as different.
                return true;
            }
            // Compares position by position, so the same three UIDs in another order count as
            // different: {1,2,3} against {3,2,1} gives true.
            return m_nUnitUID1 != uids[0] || m_nUnitUID2 != uids[1] || m_nUnitUID3 != uids[2];
        }
    }

    public class JArenaRankInfo
    {
        // 고유 ID.
        public Int32 m_nAccountUID;

        public Int32 m_nRank;
        public string m_strNick;
        public Int16 m_sUnitID;

        public Int32 m_nAccountExp;

        public Int32 m_nScore;

        public JArenaRankInfo()
        {
            m_nAccountUID = -1;
            m_nRank = 0;
            m_strNick = string.Empty;
            m_sUnitID = -1;
            m_nAccountExp = 0;
            m_nScore = 0;
        }
        public string GetName()
        {
            return Info.GetBotName(m_strNick);
        }
    }


    /// <summary>
    /// 광산 채집 정보.
    /// </summary>
    public class JMineGatherInfo
    {
        // 광산 UID.
        public Int64 m_nMineUID;
        // 채집 유닛 UID 리스트.
        public List<Int64> m_listUnitUID;
        // 유닛들의 총 배틀 점수.
        public Int32 m_nTotalBattleScore;
        // 광산 타입.
        public byte m_byType;
        // 현재까지 채집하여 누적된 채굴량.
        public Int32 m_nGetPoint;

        public JMineGatherInfo()
        {
            m_nMineUID = -1;
            // The unit UID list is created empty here, so callers can add UIDs without a null
            // check; the score and gathered amount start at zero.
            m_listUnitUID = new List<long>();
            m_nTotalBattleScore = 0;
            m_byType = 0;
            m_nGetPoint = 0;
        }
    }
}
