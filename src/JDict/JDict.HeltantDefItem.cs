/*
 * Loads game tables into lookup dictionaries and answers lookups and derived values from them. The
 * first group covers a defense mode's waves and map areas, and the second covers items and
 * equipment. DictHeltantDef.LoadData reads wave rows, then area rows, and puts every area row into
 * JNode's shared grid. Only after all rows are in the grid does it work out each graded area's
 * reachable neighbours and its normalized position. DictItem.LoadData reads six tables in a fixed
 * order, then builds a per-unit equipment index. Both loaders are coroutines that yield when
 * YieldTick says so, and they set success only after a full run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UtilSys;

namespace JDict {
    public class JDictHeltantBuff {
        public short m_sID;
        public string m_strName;
        public short m_sMagicEffID;
        public string m_strIcon;
    }

    /// <summary>
    /// One wave row: its id, the value read from NextWave, and the monster group ids taken from
    /// columns WaveMonGroup1 to WaveMonGroup5.
    /// </summary>
    public class JDictHeltantDefWave {
        public UtilSys.JShort m_sWaveID;
        public UtilSys.JFloat m_fNextWave;

        public List<UtilSys.JShort> m_listMonGroupID;

        public JDictHeltantDefWave() {
            // -1 marks a wave id that has not been loaded, and the list is created here so the
            // loader can add to it directly.
            m_sWaveID = -1;
            m_fNextWave = 0.0f;
            m_listMonGroupID = new List<UtilSys.JShort>();
        }
    }

    /// <summary>
    /// One row of the area table. Rows with grade 0 are road cells that only join areas on the
    /// grid, and rows with a higher grade are real areas. The loader sets the grid position, the
    /// normalized rate and the list of reachable areas.
    /// </summary>
    public class JDictHeltantDefArea {
        public short m_sAreaIdx;
        public short m_sAreaNum;
        public byte m_byGrade;
        public short m_sDunID;
        public short m_sWaveID;
        /// <summary>
        /// Ids of graded areas that can be reached from this one through adjacent grid cells, with
        /// road cells walked through. It is filled in the final pass of DictHeltantDef.LoadData.
        /// </summary>
        public List<short> m_listMoveAreaIdx;

        public string m_strFieldType;
        public byte m_byFieldTypeIdx;
        public short m_sFieldEffID;

        public float m_fAtkRatio;
        public float m_fMaxHPRatio;
        public float m_fCooltimeRatio;
        public float m_fAbStateRatio;

        public bool m_bUserArea;
        public short m_sMaxDefCnt;
        public short m_sDefRecoveryTime;
        public short m_sAttackTime;
        public short m_sConquerCoolTime;
        public short m_sMaxUserDefCnt;

        /// <summary>
        /// Integer grid cell coordinates from the X and Y columns, read by JNode to build the
        /// adjacency grid.
        /// </summary>
        internal int m_posX;
        internal int m_posY;
        /// <summary>
        /// Position divided by the largest X or Y in the whole table. For example, posX 3 with a
        /// maximum X of 6 gives 0.5.
        /// </summary>
        internal float m_rateX;
        internal float m_rateY;

		public int m_nAttackScore;
		public int m_nDefScore;
        public int m_nAttackGuildRankScore;
        public int m_nDefGuildRankScore;

        public short m_sProtectTime;

        public JDictHeltantDefArea() {
            m_sAreaIdx = -1;
            m_sAreaNum = -1;
            m_byGrade = 0;
            m_sDunID = -1;
            m_sWaveID = -1;
            m_listMoveAreaIdx = new List<short>();
            m_bUserArea = false;
            m_sMaxDefCnt = 0;
            m_sDefRecoveryTime = 0;
            m_sAttackTime = 0;
            m_sConquerCoolTime = 0;
            m_sMaxUserDefCnt = 0;
            m_nAttackScore = 0;
            m_nDefScore = 0;
            m_nAttackGuildRankScore = 0;
            m_nDefGuildRankScore = 0;
            m_sProtectTime = 0;
        }

        /// <summary>
        /// These expose the normalized rate, not the grid cell.
        /// </summary>
        public float x{get {return m_rateX; }}
        public float y{get {return m_rateY; }}

        /// <summary>
        /// Grades 1 to 4 map to fixed localized string keys, and grade 0 or any grade above 4
        /// returns an empty string.
        /// </summary>
        public string GetGradeName() {
            switch(m_byGrade) {
                case 1: return STR.Get("UI2054");
                case 2: return STR.Get("UI2055");
                case 3: return STR.Get("UI2056");
                case 4: return STR.Get("UI2057");
                default: return string.Empty;
            }
        }
    }

    /// <summary>
    /// Holds the wave and area tables for the defense mode, plus the values derived while loading:
    /// the base areas, counts and grid extents.
    /// </summary>
    public class DictHeltantDef : Dict {
        /// <summary>
        /// Keyed by wave id, and every wave row is stored here.
        /// </summary>
        public Dictionary<UtilSys.JShort, JDictHeltantDefWave> m_dicHeltantDefWaveInfo = new Dictionary<UtilSys.JShort, JDictHeltantDefWave>();
        /// <summary>
        /// Keyed by area index, and holds only rows with a grade above 0.
        /// </summary>
        public Dictionary<Int16, JDictHeltantDefArea> m_dictHeltantDefAreaInfo = new Dictionary<Int16, JDictHeltantDefArea>();

        public short m_sMaxChapterID;
        /// <summary>
        /// Index of the last user area of grade 1 found during load, or -1 if there is none.
        /// </summary>
        public short m_sAllyBaseIdx = -1;
        /// <summary>
        /// Index of the last non-user area of grade 1 found during load, or -1 if there is none.
        /// </summary>
        public short m_sEnemyBaseIdx = -1;
        /// <summary>
        /// Number of graded areas, set once loading ends.
        /// </summary>
        public int m_nMaxHeltantDefAreaCnt = 0;

        /// <summary>
        /// Grade-0 rows are counted here and not stored anywhere in this class.
        /// </summary>
        private int m_nRoadCount = 0;
        /// <summary>
        /// Largest X and Y over all rows, road cells included. They are the divisors for the
        /// normalized rates.
        /// </summary>
        private int m_nMaxAreaX = 0;
        private int m_nMaxAreaY = 0;

        /// <summary>
        /// Waves, graded areas and road rows are added so that each loaded row is counted once.
        /// </summary>
        protected override int GetNumElement()
        {
            return m_dicHeltantDefWaveInfo.Count + m_dictHeltantDefAreaInfo.Count + m_nRoadCount;
        }
        protected override IEnumerator LoadData()
        {
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();

            List<string> listFileName = new List<string>();
            listFileName.Add("xls.HeltantDefWave");
            listFileName.Add("xls.HeltantDefArea");

            // If either table fails to load, the coroutine ends without setting success.
            if(GetDictRowData(listFileName, ref dicRowData) == false) yield break;

            foreach(Dictionary<string, string> row in dicRowData[0])
            {
                JDictHeltantDefWave info = new JDictHeltantDefWave();

                GetData(row, "ID", ref info.m_sWaveID);
                GetData(row, "NextWave", ref info.m_fNextWave);
                
                // Reads exactly five group columns: nIndex goes from 1 to 5 and the loop breaks
                // after the fifth add. Each slot starts as -1 before GetData is called.
                int nIndex = 1;
                while(true)
                {
                    short sWaveMonGroup = -1;

                    GetData(row, "WaveMonGroup" + nIndex.ToString(), ref sWaveMonGroup);
                    info.m_listMonGroupID.Add(sWaveMonGroup);

                    nIndex += 1;
                    if(nIndex > 5) break;
                }

                // Dictionary.Add throws on a duplicate wave id.
                m_dicHeltantDefWaveInfo.Add(info.m_sWaveID, info);

                // Hands control back for a frame when YieldTick returns true, and the next row
                // follows when the coroutine resumes.
                if(YieldTick()) 
                    yield return null;
            }

            foreach(Dictionary<string, string> row in dicRowData[1])
            {
                JDictHeltantDefArea info = new JDictHeltantDefArea();

                GetData(row, "AreaIdx", ref info.m_sAreaIdx);
                GetData(row, "AreaNum", ref info.m_sAreaNum);
                GetData(row, "AreaGrade", ref info.m_byGrade);
                GetData(row, "UserArea", ref info.m_bUserArea);
                GetData(row, "DunID", ref info.m_sDunID);
                GetData(row, "WaveID", ref info.m_sWaveID);
                GetData(row, "FieldType", ref info.m_strFieldType);
                GetData(row, "FieldTypeIdx", ref info.m_byFieldTypeIdx);
                GetData(row, "FieldEff", ref info.m_sFieldEffID);
                GetData(row, "AttackRatio", ref info.m_fAtkRatio);
                GetData(row, "HPRatio", ref info.m_fMaxHPRatio);
                GetData(row, "CooltimeRatio", ref info.m_fCooltimeRatio);
                GetData(row, "abStateRatio", ref info.m_fAbStateRatio);
                GetData(row, "MaxDefCnt", ref info.m_sMaxDefCnt);
                GetData(row, "DefRecoveryTime", ref info.m_sDefRecoveryTime);
                GetData(row, "AttackTime", ref info.m_sAttackTime);
                GetData(row, "ConquerCoolTime", ref info.m_sConquerCoolTime);
                GetData(row, "MaxUserDefCnt", ref info.m_sMaxUserDefCnt);
                GetData(row, "AttackScore", ref info.m_nAttackScore);
                GetData(row, "DefScore", ref info.m_nDefScore);
                GetData(row, "AttackGuildRankScore", ref info.m_nAttackGuildRankScore);
                GetData(row, "DefGuildRankScore", ref info.m_nDefGuildRankScore);
                GetData(row, "ProtectTime", ref info.m_sProtectTime);

                var nPosX = 0;
                var nPosY = 0;
                GetData(row, "X", ref nPosX);
                GetData(row, "Y", ref nPosY);
                info.m_posX = nPosX;
                info.m_posY = nPosY;

                // The maximum is taken over every row. Rows with X values 0, 2 and 4 give a
                // maximum of 4.
                if(nPosX > m_nMaxAreaX)
                    m_nMaxAreaX = nPosX;
                if(nPosY > m_nMaxAreaY)
                    m_nMaxAreaY = nPosY;

                // A user area of grade 1 becomes the ally base and a non-user area of grade 1
                // becomes the enemy base. A later matching row overrides an earlier one.
                if(info.m_bUserArea && info.m_byGrade == 1) 
                    m_sAllyBaseIdx = info.m_sAreaIdx;
                
                if(!info.m_bUserArea && info.m_byGrade == 1) 
                    m_sEnemyBaseIdx = info.m_sAreaIdx;

                // Graded rows are stored by area index, and Add throws on a duplicate index.
                // Grade-0 rows are only counted.
                if (info.m_byGrade > 0)
                    m_dictHeltantDefAreaInfo.Add(info.m_sAreaIdx, info);
                else
                    ++ m_nRoadCount;

                // Every row goes into JNode's static grid, road cells included, so that road cells
                // can bridge areas. A second row at the same X,Y is ignored there.
                JNode.Add(info);

                if(YieldTick()) 
                    yield return null;
            }

            // This second pass runs only after every row is on the grid, so the neighbour search
            // sees the whole map.
            IDictionaryEnumerator e = (IDictionaryEnumerator)m_dictHeltantDefAreaInfo.GetEnumerator();
            e.Reset();
            while( e.MoveNext() ){
                var jDictArea = (JDictHeltantDefArea)e.Value;
                if(jDictArea == null)
                    continue;
                // The list is cleared first so a repeated load does not append duplicates.
                jDictArea.m_listMoveAreaIdx.Clear();
                jDictArea.m_listMoveAreaIdx.AddRange( JNode.GetSibilings( jDictArea ) );

                // This is float division, so if the largest X or Y is 0 the rate becomes NaN and
                // no exception is thrown.
                jDictArea.m_rateX = (float)jDictArea.m_posX / (float)m_nMaxAreaX;
                jDictArea.m_rateY = (float)jDictArea.m_posY / (float)m_nMaxAreaY;
            }


            m_nMaxHeltantDefAreaCnt = m_dictHeltantDefAreaInfo.Count;

            success = true;
        }

        //헬탄트 Area 정보 반환
        public JDictHeltantDefArea GetHeltantDefAreaInfo(short sAreaIdx)
        {
            // Returns null for an unknown index.
            JDictHeltantDefArea jAreaInfo = null;
            m_dictHeltantDefAreaInfo.TryGetValue(sAreaIdx, out jAreaInfo);
            return jAreaInfo;
        }

        //헬탄트 Wave 정보 반환
        public JDictHeltantDefWave GetHeltantDefWaveInfo(short sWaveID)
        {
            JDictHeltantDefWave jWaveInfo = null;
            // The short id is cast to JShort because the wave dictionary uses that key type.
            m_dicHeltantDefWaveInfo.TryGetValue((UtilSys.JShort)sWaveID, out jWaveInfo);
            return jWaveInfo;
        }

        // 해당 지역 리턴 시간 반환
        public float GetWaveTime(short sAreaIdx)
        {
            // Follows area to wave id to wave. Either missing link returns 0, so 0 also stands for
            // an unknown area or wave.
            JDictHeltantDefArea jAreaInfo = GetHeltantDefAreaInfo(sAreaIdx);
            if (jAreaInfo == null) return 0.0f;

            JDictHeltantDefWave jWaveInfo = GetHeltantDefWaveInfo(jAreaInfo.m_sWaveID);
            if (jWaveInfo == null) return 0.0f;

            return jWaveInfo.m_fNextWave;
        }
    }




    public class JDictItemInfo {
        public short m_sItemID;         // 아이템 ID
        public string m_strName;            // 아이템 명칭
        public byte m_byGrade;          // 아이템 등급
        public short m_sCompExpressionID;// 합성식 ID
        public bool m_bCompPiece;       // 아이템 조각(장비만 해당) 여부
        public int m_nCompReqPieceCnt;  // 합성에 필요한 아이템 개수
        public int m_nCompReqGold;      // 합성에 필요한 골드양
        public int m_nSellPrice;    // 아이템 판매 가격
        public int m_nPiecePrice;
        public string m_strIcon;            // 아이템 아이콘 SpriteName
        public string m_strDesc;            // 아이템 설명
        public string m_strEffDesc;         // 아이템 효과 설명
    }

    /// <summary>
    /// One equipment row. The constructor creates every collection and the enchant effect so the
    /// loader can write into them through ref.
    /// </summary>
    public class JDictEquipInfo {
        public short m_sEquipID;    // 장비 ID
        public short m_sUnitID;     // 유닛 ID
        public byte m_byEquipIdx;   // 장비 인덱스
        public string m_strIcon;    // 아이콘
        public string m_strName;    // 장비 명칭

        // 장비 효과 정보
        public List<JDictEquipEffectInfo> m_listEquipEffectInfo;
        public List<JDictEquipEffectInfo> m_listEquipSmeltEffectInfo;
        /// <summary>
        /// A single effect whose value is multiplied by the enchant level in GetEquipEnchantValue.
        /// </summary>
        public JDictEquipEffectInfo m_equipEnchantEffectInfo;
        // 장비 강화 정보
        public Dictionary<byte, short> m_dictEvolutionGrade;

        public JDictEquipInfo() {
            m_sEquipID = -1;
            m_listEquipEffectInfo = new List<JDictEquipEffectInfo>();
            m_listEquipSmeltEffectInfo = new List<JDictEquipEffectInfo>();
            m_dictEvolutionGrade = new Dictionary<byte, short>();
            m_equipEnchantEffectInfo = new JDictEquipEffectInfo();
        }
    }

    public class JDictEquipEffectInfo {
        public short m_sEffectIdx;          // 장비 효과 인덱스
        public float m_fEffectValue;        // 장비 효과 값

        public JDictEquipEffectInfo() {
            m_sEffectIdx = 0;
            m_fEffectValue = 0.0f;
        }
    }

    /// <summary>
    /// One smelting grade row. For grades below the current one, the full m_byStep is used, and
    /// m_fRatio is the per-step multiplier in GetEquipSmeltVal. The JByte and JFloat fields are
    /// cast to plain types where they are used.
    /// </summary>
    public class JDictEquipSmeltingInfo {
        public JByte m_byGrade;//동작상 강제형변환을 해준다.
        public byte m_byStep;
        public byte m_byMaxGrade;
        public JFloat m_fRatio;
        public short m_sStepUpReqMat;//강화재료 수량
        public int m_nStepUpReqGold;
        public short m_sGradeUpReqMat;//승급재료 수량
        public int m_nGradeUpReqGold;

        public JDictEquipSmeltingInfo() {
            m_byGrade = (byte)0;
            m_byStep = 0;
            m_byMaxGrade = 0;
            m_fRatio = (float)0.0f;
            m_sStepUpReqMat = 0;
            m_nStepUpReqGold = 0;
            m_sGradeUpReqMat = 0;
            m_nGradeUpReqGold = 0;
        }
    }

    public class JDictCompExpressionInfo {
        public short m_sExpressionID;   // 합성식 ID
        /// <summary>
        /// Maps a material item id to the count required.
        /// </summary>
        public Dictionary<short, int> m_dictEvoMaterialItem;    // 진화에 필요한 재료
        public int m_nReqGold;          // 진화에 필요한 골드양

        public JDictCompExpressionInfo() {
            m_sExpressionID = -1;
            m_dictEvoMaterialItem = new Dictionary<short,int>();
            m_nReqGold = 0;
        }
    }

    public class JDictEquipLevelInfo {
        public byte m_byLv;         // 장비 강화레벨
        public float m_fRatio;      // 장비 강화 시 능력치 증가량
        public int m_nReqGold;      // 장비 강화 시 필요한 골드
    }

    public class JDictEquipEvoInfo {
        public byte m_byStep;           // 장비 진화단계
        public string m_strName;        // 장비 진화이름
        public byte m_byColorType;      // 문양 타입
        public byte m_byColorStep;      // 문양 색상레벨
        public float m_fRatio;          // 장비 진화 시 능력치 증가량
    }


    /// <summary>
    /// Holds the item, equipment, composition, level, evolution and smelting tables, plus a
    /// per-unit equipment index built after load.
    /// </summary>
    public class DictItem : Dict {
        // 아이템 정보
        public Dictionary<Int16, JDictItemInfo> m_dictItemInfo = new Dictionary<short, JDictItemInfo>();
        // 장비 아이템 정보
        private Dictionary<Int16, JDictEquipInfo> m_dictEquipInfo = new Dictionary<short, JDictEquipInfo>();
        // 유닛별 장비아이템 정보
        private Dictionary<Int16, Dictionary<byte, JDictEquipInfo>> m_dictEquipInfoByUnit = new Dictionary<short,Dictionary<byte,JDictEquipInfo>>();
        // 합성식 정보
        private Dictionary<Int16, JDictCompExpressionInfo> m_dictCompExpressionInfo = new Dictionary<short, JDictCompExpressionInfo>();
        // 장비아이템 레벨 정보
        private Dictionary<byte, JDictEquipLevelInfo> m_dictEquipRatioLvInfo = new Dictionary<byte, JDictEquipLevelInfo>();
        // 장비아이템 진화 정보
        private Dictionary<byte, JDictEquipEvoInfo> m_dictEquipRatioEvoInfo = new Dictionary<byte, JDictEquipEvoInfo>();
        // 장비아이템 세공 정보
        public Dictionary<byte, JDictEquipSmeltingInfo> m_dictEquipRatioSmeltInfo = new Dictionary<byte, JDictEquipSmeltingInfo>();

        /// <summary>
        /// Highest EquipIndex seen across the equipment rows.
        /// </summary>
        public byte maxEquipIdx = 0;
        /// <summary>
        /// Highest smelting Grade seen across the smelting rows.
        /// </summary>
        public byte maxSlemtingGrade = 0;

        /// <summary>
        /// Adds three localized text table names to the inherited m_listTextFileName.
        /// </summary>
        public DictItem() {
            m_listTextFileName.Add("Text_Item_loc_Kor");
            m_listTextFileName.Add("Text_Equip_loc_Kor");
            m_listTextFileName.Add("Text_EquipEvo_loc_Kor");
        }

        /// <summary>
        /// Sums the six tables. The per-unit index is not counted because it only re-references
        /// equipment rows.
        /// </summary>
        protected override int GetNumElement()
        {
            return  m_dictItemInfo.Count + m_dictEquipInfo.Count + m_dictCompExpressionInfo.Count + 
                    m_dictEquipRatioLvInfo.Count + m_dictEquipRatioEvoInfo.Count + m_dictEquipRatioSmeltInfo.Count;
        }

        /// <summary>
        /// The six tables are read in the order listed, and they are reached as dicRowData[0] to
        /// dicRowData[5].
        /// </summary>
        protected override IEnumerator LoadData()
        {
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();
            listFileName.Add("xls.Item");
            listFileName.Add("xls.Equip");
            listFileName.Add("xls.CompExpression");
            listFileName.Add("xls.EquipLevel");
            listFileName.Add("xls.EquipEvo");
            listFileName.Add("xls.EquipSmelt");

            // If any table fails to load, the coroutine ends without setting success.
            if(GetDictRowData(listFileName, ref dicRowData) == false) yield break;

            // 아이템 정보 로딩
            foreach(Dictionary<string, string> row in dicRowData[0])
            {
                JDictItemInfo info = new JDictItemInfo();
                GetData(row, "ItemID", ref info.m_sItemID);
                GetData(row, "Name", ref info.m_strName, true);
                GetData(row, "Grade", ref info.m_byGrade);
                GetData(row, "CompExpression", ref info.m_sCompExpressionID);
                GetData(row, "CompPiece", ref info.m_bCompPiece);
                GetData(row, "CompReqPieceCnt", ref info.m_nCompReqPieceCnt);
                GetData(row, "CompReqGold", ref info.m_nCompReqGold);
                GetData(row, "Icon", ref info.m_strIcon);
                GetData(row, "Desc", ref info.m_strDesc, true);
                GetData(row, "EffDesc", ref info.m_strEffDesc, true);
                GetData(row, "SellPrice", ref info.m_nSellPrice);
                GetData(row, "PiecePrice", ref info.m_nPiecePrice);

                // Add throws on a duplicate ItemID.
                m_dictItemInfo.Add(info.m_sItemID, info);

                if(YieldTick()) 
                    yield return null;
            }


            // 장비 정보 로딩
            foreach(Dictionary<string, string> row in dicRowData[1])
            {
                JDictEquipInfo info = new JDictEquipInfo();
                GetData(row, "EquipID", ref info.m_sEquipID);
                GetData(row, "UnitID", ref info.m_sUnitID);
                GetData(row, "EquipIndex", ref info.m_byEquipIdx);
                GetData(row, "Icon", ref info.m_strIcon);
                GetData(row, "Name", ref info.m_strName, true);

                if(maxEquipIdx < info.m_byEquipIdx)
                    maxEquipIdx = info.m_byEquipIdx;

                // 장비 효과 정보
                int nIndex = 1;
                // Reads EffIdx1 with EffValue1, then EffIdx2 with EffValue2, and so on, until an
                // index of 0 or less appears. So the columns must be contiguous: EffIdx1=5 with
                // EffIdx2=0 gives one effect even if EffIdx3 is filled.
                while(true)
                {
                    JDictEquipEffectInfo oEft = new JDictEquipEffectInfo();
                    GetData(row, "EffIdx" + nIndex.ToString(), ref oEft.m_sEffectIdx);
                    GetData(row, "EffValue" + nIndex.ToString(), ref oEft.m_fEffectValue);

                    if(0 >= oEft.m_sEffectIdx) break;

                    info.m_listEquipEffectInfo.Add(oEft);

                    nIndex += 1;
                }

                // 세공 효과 정보
                nIndex = 1;
                // Same contiguous scan for the SmeltEffIdxN and SmeltEffValueN columns.
                while(true)
                {
                    JDictEquipEffectInfo smeltEffect = new JDictEquipEffectInfo();
                    GetData(row, "SmeltEffIdx" + nIndex.ToString(), ref smeltEffect.m_sEffectIdx);
                    GetData(row, "SmeltEffValue" + nIndex.ToString(), ref smeltEffect.m_fEffectValue);

                    if(0 >= smeltEffect.m_sEffectIdx) break;

                    info.m_listEquipSmeltEffectInfo.Add(smeltEffect);

                    nIndex += 1;
                }

                //강화 효과 정보 

                GetData(row, "EnchantEffIdx", ref info.m_equipEnchantEffectInfo.m_sEffectIdx);
                GetData(row, "EnchantEffValue", ref info.m_equipEnchantEffectInfo.m_fEffectValue);
                // Evolution columns start at EvoID2, and each id is stored under its column
                // number. For example, EvoID2 and EvoID3 give keys 2 and 3. The scan stops at the
                // first id of 0 or less, and the id starts at -1.
                nIndex = 2;
                while(true)
                {
                    short sEvolutionID = -1;
                    GetData(row, "EvoID" + nIndex.ToString(), ref sEvolutionID);
                    if(0 >= sEvolutionID) break;

                    info.m_dictEvolutionGrade.Add((byte)nIndex, sEvolutionID);
                    nIndex += 1;
                }

                // Add throws on a duplicate EquipID.
                m_dictEquipInfo.Add(info.m_sEquipID, info);

                if(YieldTick()) 
                    yield return null;
            }

            // 합성식 정보 로딩
            foreach(Dictionary<string, string> row in dicRowData[2])
            {
                // Reads ItemIDN and ItemCountN pairs until an item id of 0 or less appears. If the
                // same item id appears twice in one row, Add throws.
                JDictCompExpressionInfo info = new JDictCompExpressionInfo();
                GetData(row, "ExpressionID", ref info.m_sExpressionID);

                int nIndex = 1;
                while(true)
                {
                    short sItemID = -1;
                    int nCount = 0;
                    GetData(row, "ItemID" + nIndex.ToString(), ref sItemID);
                    GetData(row, "ItemCount" + nIndex.ToString(), ref nCount);

                    if(0 >= sItemID) break;

                    info.m_dictEvoMaterialItem.Add(sItemID, nCount);

                    nIndex += 1;
                }

                // Gold is read after the material pairs.
                GetData(row, "Gold", ref info.m_nReqGold);

                m_dictCompExpressionInfo.Add(info.m_sExpressionID, info);

                if(YieldTick()) 
                    yield return null;
            }

            // 장비 강화정보 로딩
            foreach(Dictionary<string, string> row in dicRowData[3])
            {
                JDictEquipLevelInfo info = new JDictEquipLevelInfo();
                GetData(row, "Lv", ref info.m_byLv);
                GetData(row, "Ratio", ref info.m_fRatio);
                GetData(row, "ReqGold", ref info.m_nReqGold);

                // Keyed by level, and Add throws on a duplicate Lv.
                m_dictEquipRatioLvInfo.Add(info.m_byLv, info);

                if(YieldTick()) 
                    yield return null;
            }

            // 장비 진화정보 로딩
            foreach(Dictionary<string, string> row in dicRowData[4])
            {
                JDictEquipEvoInfo info = new JDictEquipEvoInfo();
                GetData(row, "EvoStep", ref info.m_byStep);
                GetData(row, "Name", ref info.m_strName, true);
                GetData(row, "ColorType", ref info.m_byColorType);
                GetData(row, "ColorStep", ref info.m_byColorStep);
                GetData(row, "Ratio", ref info.m_fRatio);

                // Keyed by evolution step, and Add throws on a duplicate EvoStep.
                m_dictEquipRatioEvoInfo.Add(info.m_byStep, info);

                if(YieldTick()) 
                    yield return null;
            }

            // 장비 세공정보 로딩
            foreach(Dictionary<string, string> row in dicRowData[5])
            {
                JDictEquipSmeltingInfo smeltInfo = new JDictEquipSmeltingInfo();
                GetData(row, "Grade", ref smeltInfo.m_byGrade);
                GetData(row, "Step", ref smeltInfo.m_byStep);
                GetData(row, "MaxGrade", ref smeltInfo.m_byMaxGrade);
                GetData(row, "Ratio", ref smeltInfo.m_fRatio);
                GetData(row, "StepReqMat", ref smeltInfo.m_sStepUpReqMat);
                GetData(row, "StepReqGold", ref smeltInfo.m_nStepUpReqGold);
                GetData(row, "GradeReqMat", ref smeltInfo.m_sGradeUpReqMat);
                GetData(row, "GradeReqGold", ref smeltInfo.m_nGradeUpReqGold);

                // Grade is a JByte, so it is cast to byte for both the maximum and the dictionary
                // key.
                if(maxSlemtingGrade < (byte)smeltInfo.m_byGrade)
                    maxSlemtingGrade = (byte)smeltInfo.m_byGrade;

                m_dictEquipRatioSmeltInfo.Add((byte)smeltInfo.m_byGrade, smeltInfo);

                if(YieldTick()) 
                    yield return null;
            }
            // Built after all equipment rows are loaded. For each unit and equip index pair, the
            // first row met in enumeration order is kept and later ones are skipped.
            foreach(JDictEquipInfo equipInfo in m_dictEquipInfo.Values) {
                if(!m_dictEquipInfoByUnit.ContainsKey(equipInfo.m_sUnitID)) {
                    m_dictEquipInfoByUnit.Add(equipInfo.m_sUnitID, new Dictionary<byte, JDictEquipInfo>());
                }

                if(!m_dictEquipInfoByUnit[equipInfo.m_sUnitID].ContainsKey(equipInfo.m_byEquipIdx)) {
                    m_dictEquipInfoByUnit[equipInfo.m_sUnitID].Add(equipInfo.m_byEquipIdx, equipInfo);
                }
            }

            success = true;
        }

        /// <summary>
        /// 장비강화에 필요한 골드를 반환 (골드가 없다면 예외 처리를 해줘야 함)
        /// </summary>
        public bool GetItemLvUpUseGold(byte byItemLv, ref int nUseGold)
        {
            // Looks up the row for the next level, so level 3 reads level 4's ReqGold. Returns
            // false when that row is missing. When gold is 0 or less it also returns false, but
            // nUseGold has already been overwritten.
            byte byTargetItemLv = (byte)(byItemLv + 1);
            if(!m_dictEquipRatioLvInfo.ContainsKey(byTargetItemLv)) return false;

            nUseGold = m_dictEquipRatioLvInfo[byTargetItemLv].m_nReqGold;
            
            if(0 >= nUseGold)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 장비강화에 필요한 골드를 반환 (골드가 없다면 예외 처리를 해줘야 함)
        /// </summary>
        public bool GetItemLvUpUseGold(byte byMinItemLv, byte byMaxItemLv, ref int nUseGold)
        {
            // Adds ReqGold for levels min+1 through max, and skips any missing level. For min 2
            // and max 4, levels 3 and 4 are added. The total is added to the caller's nUseGold,
            // which is not reset here.
            for(byte byTargetItemLv = (byte)(byMinItemLv + 1); byTargetItemLv <= byMaxItemLv; ++byTargetItemLv)
            {
                if(!m_dictEquipRatioLvInfo.ContainsKey(byTargetItemLv)) continue;
                nUseGold += m_dictEquipRatioLvInfo[byTargetItemLv].m_nReqGold;
            }

            // Returns false when the total is 0 or less, which includes the case where min is not
            // below max and the caller passed 0.
            if(0 >= nUseGold)
            {
                return false;
            }

            return true;
        }

        // 아이템 정보 반환
        public JDictItemInfo GetItem(short sItemID)
        {
            // Returns null for an unknown item id.
            JDictItemInfo jItemInfo = null;
            m_dictItemInfo.TryGetValue(sItemID, out jItemInfo);
            return jItemInfo;
        }

        // 아이템 합성 정보 반환
        public JDictCompExpressionInfo GetItemCompose(short sCompExpressionID)
        {
            // Returns null for an unknown expression id.
            JDictCompExpressionInfo jExInfo = null;
            m_dictCompExpressionInfo.TryGetValue(sCompExpressionID, out jExInfo);
            return jExInfo;
        }

        //유닛에 지정되어 있는 장비 정보 반환
        public Dictionary<byte, JDictEquipInfo> GetEquipInfo(short sUnitID) {
            // An unknown unit gets a new empty dictionary, so callers can iterate without a null
            // check. A known unit gets the internal dictionary itself.
            if(!m_dictEquipInfoByUnit.ContainsKey(sUnitID)) {
                return new Dictionary<byte, JDictEquipInfo>();
            }
            return m_dictEquipInfoByUnit[sUnitID];
        }

        // 유닛의 단일 장비 정보 
        public JDictEquipInfo GetEquipInfo(short sUnitID, byte index) {
            // Scans every equipment row instead of using the per-unit index, and returns the first
            // match in enumeration order, or null.
            foreach(JDictEquipInfo info in m_dictEquipInfo.Values) {
                if(info.m_sUnitID == sUnitID && info.m_byEquipIdx == index) {
                    return info;
                }
            }

            return null;
        }

        // 장비ID로 장비 정보 획득
        public bool GetEquipInfo(short sEquipID, ref JDictEquipInfo jEquipinfo)
        {
            // TryGetValue sets jEquipinfo to null on a miss.
            if(m_dictEquipInfo.TryGetValue(sEquipID, out jEquipinfo) == false) {
                return false;
            }            
            return true;
        }

        /// <summary>
        /// Follows equip id to the expression id for that upgrade step, then to the composition
        /// expression, and returns false at the first missing link. Evolution keys start at 2, so a
        /// step below 2 always returns false.
        /// </summary>
        public bool GetEquipEvolutioninfo(short sEquipID, byte byCurUpgStep, ref JDictCompExpressionInfo jEvolutionInfo)
        {
            JDictEquipInfo jDictEquip = null;

            if(false == GetEquipInfo(sEquipID, ref jDictEquip)) return false;

            short sReqExpressionID = -1;

            if(false == jDictEquip.m_dictEvolutionGrade.TryGetValue(byCurUpgStep, out sReqExpressionID)) return false;

            if(false == m_dictCompExpressionInfo.TryGetValue(sReqExpressionID, out jEvolutionInfo)) return false;

            return true;
        }

        // 장비 진화 정보 반환
        public JDictEquipEvoInfo GetEquipEvoInfo(byte byStep)
        {
            JDictEquipEvoInfo jEquipEvoInfo = null;
            m_dictEquipRatioEvoInfo.TryGetValue(byStep, out jEquipEvoInfo);
            return jEquipEvoInfo;
        }

        // 장비 강화 정보 반환
        public JDictEquipLevelInfo GetEquipLevelInfo(byte byLevel)
        {
            JDictEquipLevelInfo jEquipLevelInfo = null;
            m_dictEquipRatioLvInfo.TryGetValue(byLevel, out jEquipLevelInfo);
            return jEquipLevelInfo;
        }

        // 강화,진화에 따른 비율
        public float GetEquipAbilityRatio(byte level, byte upgStep)
        {
            // Adds the level ratio and the evolution ratio, so 0.2 plus 1.0 gives 1.2. If either
            // row is missing, it returns 1.0 instead.
            JDictEquipLevelInfo jLvInfo = GetEquipLevelInfo(level);
            JDictEquipEvoInfo jEvoInfo = GetEquipEvoInfo(upgStep);
            if(jLvInfo == null || jEvoInfo == null) return 1.0f;                
            return jLvInfo.m_fRatio + jEvoInfo.m_fRatio;
        }

        // 장비 세공에 의한 보너스
        public float GetEquipSmeltVal(short sUnitID, byte byIdx, short sEffectIdx, byte byStep, byte byGrade)
        {
            // Returns 1.0 when the unit has no equipment at that index.
            JDictEquipInfo jDictEquipInfo = GetEquipInfo(sUnitID, byIdx);

            if(jDictEquipInfo == null) return 1.0f;

            // 장비 세공 효과값
            float fEqSmVal = 0.0f;

            // Takes the first smelt effect whose index matches. If none matches, the base value
            // stays 0 and so the result is 0.
            for(int idx = 0 ; idx < jDictEquipInfo.m_listEquipSmeltEffectInfo.Count; ++ idx)
            {
                if(jDictEquipInfo.m_listEquipSmeltEffectInfo[idx].m_sEffectIdx != sEffectIdx) continue;

                fEqSmVal = jDictEquipInfo.m_listEquipSmeltEffectInfo[idx].m_fEffectValue;
                break;
            }

            float fResult = 0.0f;

            // Every grade from 0 to byGrade adds base × ratio × steps. Lower grades use their full
            // m_byStep and the current grade uses byStep. With base 10, grade 0 (ratio 0.1, 5
            // steps) and grade 1 (ratio 0.2) at byStep 3: 10×0.1×5 + 10×0.2×3 = 11. Missing grades
            // add nothing.
            for(byte byGradeIdx = 0; byGradeIdx <= byGrade; ++ byGradeIdx)
            {                
                var jSmeltingInfo = GetEquipSmeltingInfo(byGradeIdx);

                if(jSmeltingInfo == null) continue;

                byte byStepValue = jSmeltingInfo.m_byStep;

                if(byGradeIdx == byGrade) 
                    byStepValue = byStep;

                fResult += fEqSmVal * (float)jSmeltingInfo.m_fRatio * byStepValue;
            }

            return fResult;
        }

        // 장비 세공 정보 반환
        public JDictEquipSmeltingInfo GetEquipSmeltingInfo(byte bySmeltingGrade)
        {
            JDictEquipSmeltingInfo jEquipSmInfo = null;
            m_dictEquipRatioSmeltInfo.TryGetValue(bySmeltingGrade, out jEquipSmInfo);
            return jEquipSmInfo;
        }

        /// <summary>
        /// Enchant effect value times the enchant level, so 1.5 at level 4 gives 6. Returns 0 when
        /// there is no equipment at that index.
        /// </summary>
        public float GetEquipEnchantValue(short unitID, byte equipIdx, short enchantLv) {
            var jEquipInfo = GetEquipInfo(unitID, equipIdx);
            if(jEquipInfo == null)
                return 0.0f;

            float result = jEquipInfo.m_equipEnchantEffectInfo.m_fEffectValue * enchantLv;
            
            return result;
        }

        /// <summary>
        /// Returns the number of evolution rows, not the highest step, cast to byte.
        /// </summary>
        public byte GetEquipEvoMax(){
            return (byte)m_dictEquipRatioEvoInfo.Count;
        }
    }








    public class JDictLbyBuffInfo {
        public UtilSys.JShort m_sLbyBuffID;
        public UtilSys.JShort m_sMagicEffID;
        public string m_strIcon;
        public string m_strFieldEff;
        public string m_strGetEff;
    }

    public class JDictLbyType {
        public ELbyType m_eLbyType;
        public string m_strName;
        public string m_strImgResource;
        public string m_strDesc;
    }
}
