/*
 * Loads the Ranking and RankingDailyContentsScore sheets and builds, from the ranking rows alone,
 * a two-level category tree plus lookups by ranking ID and contents ID. Each ranking row creates
 * one DictRankingInfo, which is stored in m_dictRanking and also appended to the child lists of
 * its main category and its sub category, so all three structures share the same objects. A
 * category object is created the first time its type appears, and it takes its name from that
 * first row. The daily score sheet becomes a flat map from contents ID to score. The getters
 * return 0 or null for unknown IDs.
 */
using System.Collections.Generic;

namespace JDict
{
    /// <summary>
    /// One instance exists per distinct MainCategoryType. Its child list holds the rankings in
    /// sheet row order.
    /// </summary>
    public class DictRankingMainCategory
    {
        public byte m_byMainCategoryType;           // 상위 카테고리 타입
        public string m_strName;                    // 카테고리 이름
        public List<DictRankingInfo>    m_listChildRankingInfo; // 하위 랭킹 정보

        /// <summary>
        /// 생성자
        /// </summary>
        public DictRankingMainCategory()
        {
            m_byMainCategoryType = 0;
            m_strName = string.Empty;
            m_listChildRankingInfo = new List<DictRankingInfo>();
        }
    }

    /// <summary>
    /// Sub categories are grouped by sub type alone. m_byRefMainCategoryType records the main type
    /// of the first row that used this sub type.
    /// </summary>
    public class DictRankingSubCategory
    {
        public byte m_bySubCategoryType;           // 서브 카테고리 타입
        public byte m_byRefMainCategoryType;       // 상위 카테고리 타입
        public string m_strName;                    // 카테고리 이름
        public List<DictRankingInfo>    m_listChildRankingInfo; // 하위 랭킹 정보

        /// <summary>
        /// 생성자
        /// </summary>
        public DictRankingSubCategory()
        {
            m_bySubCategoryType = 0;
            m_byRefMainCategoryType = 0;
            m_strName = string.Empty;
            m_listChildRankingInfo = new List<DictRankingInfo>();
        }
    }

    public class DictRankingInfo
    {
        public short m_sRankingID;                  // 랭킹 ID
        public byte m_byMainCategoryType;           // 랭킹 상위 카테고리
        public byte m_byRefSubCategoryType;         // 랭킹 서브 카테고리
        public string m_strName;                    // 랭킹 이름
        public byte m_byLimitContentType;           // 해당 콘텐츠 타입이 열려 있어야 보여줌
        public short m_sDesignationID;              // 해당 랭킹의 명예의 칭호 ID

        /// <summary>
        /// 생성자
        /// </summary>
        public DictRankingInfo()
        {
            m_sRankingID = -1;
            m_byMainCategoryType = 0;
            m_byRefSubCategoryType = 0;
            m_strName = string.Empty;
            m_byLimitContentType = 0;
            m_sDesignationID = -1;
        }
    }

    public class JDictRankingDailyContentsScore
    {
        public short m_sContentsID;             // 컨텐츠 ID
        public short m_sScore;                  // 당일 한 번 완료 시 순위 점수

        /// <summary>
        /// 생성자
        /// </summary>
        public JDictRankingDailyContentsScore()
        {
            m_sContentsID = -1;
            m_sScore = 0;
        }
    }

    public class DictRanking : Dict
    {
        /// <summary>
        /// The two category dictionaries are filled only from ranking rows, so a category with no
        /// rows never appears.
        /// </summary>
        public Dictionary<byte, DictRankingMainCategory> m_dictRankingMain = new Dictionary<byte, DictRankingMainCategory>();
        public Dictionary<byte, DictRankingSubCategory> m_dictRankingSub = new Dictionary<byte,DictRankingSubCategory>();
        public Dictionary<short, DictRankingInfo> m_dictRanking = new Dictionary<short, DictRankingInfo>();
        public Dictionary<short, JDictRankingDailyContentsScore> m_dictRankingDailyContentsScore = new Dictionary<short, JDictRankingDailyContentsScore>();
        /// <summary>
        /// 생성자
        /// </summary>
        public DictRanking()
        {
            m_listTextFileName.Add("Text_Ranking_loc_Kor");
        }

        /// <summary>
        /// 로딩해야할 전체 갯수를 리턴
        /// </summary>
        /// <returns></returns>
        protected override int GetNumElement()
        {
            // Counts ranking rows and daily scores. The category dictionaries are derived from the
            // ranking rows and are not counted.
            return m_dictRanking.Count + m_dictRankingDailyContentsScore.Count;
        }

        /// <summary>
        /// 데이터 로딩
        /// </summary>
        /// <returns></returns>
        protected override System.Collections.IEnumerator LoadData()
        {
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string,string>>>();
            List<string> listFileName = new List<string>();
            listFileName.Add("xls.Ranking");
            listFileName.Add("xls.RankingDailyContentsScore");

            if(false == GetDictRowData(listFileName, ref dicRowData))
            {
                yield break;
            }

            // Index 0 is the Ranking sheet and index 1 is the daily score sheet, following the Add
            // order above.
            foreach(Dictionary<string, string> rankCategoryData in dicRowData[0])
            {
                DictRankingInfo rankInfo = new DictRankingInfo();

                GetData(rankCategoryData, "RankingID", ref rankInfo.m_sRankingID);
                GetData(rankCategoryData, "MainCategoryType", ref rankInfo.m_byMainCategoryType);
                GetData(rankCategoryData, "SubCategoryType", ref rankInfo.m_byRefSubCategoryType);
                GetData(rankCategoryData, "CategoryName", ref rankInfo.m_strName, true);
                GetData(rankCategoryData, "LimitContentType", ref rankInfo.m_byLimitContentType);
                GetData(rankCategoryData, "DesignationID", ref rankInfo.m_sDesignationID);

                // The ranking is added before the category steps, so a duplicate RankingID throws
                // here before any category list is touched.
                m_dictRanking.Add(rankInfo.m_sRankingID, rankInfo);

                // 현재 MainCategory가 Dict에 포함되어있는가 확인
                DictRankingMainCategory mainCategory;
                // MainCategoryName is read only for the first row of each main type. Later rows of
                // the same type keep the existing name even if their column differs.
                if (m_dictRankingMain.TryGetValue(rankInfo.m_byMainCategoryType, out mainCategory) == false)
                {
                    mainCategory = new DictRankingMainCategory();

                    mainCategory.m_byMainCategoryType = rankInfo.m_byMainCategoryType;
                    GetData(rankCategoryData, "MainCategoryName", ref mainCategory.m_strName, true);
                    mainCategory.m_listChildRankingInfo.Add(rankInfo);

                    m_dictRankingMain.Add(mainCategory.m_byMainCategoryType, mainCategory);
                }
                else
                {
                    mainCategory.m_listChildRankingInfo.Add(rankInfo);
                }

                // 현재 SubCategory가 Dict에 포함되어있는가 확인
                DictRankingSubCategory subCategory;
                // Lookup is by sub type only. Two rows with the same sub type under different main
                // types therefore share one entry, and that entry's main type is the first row's.
                if (m_dictRankingSub.TryGetValue(rankInfo.m_byRefSubCategoryType, out subCategory) == false)
                {
                    subCategory = new DictRankingSubCategory();

                    subCategory.m_bySubCategoryType = rankInfo.m_byRefSubCategoryType;
                    subCategory.m_byRefMainCategoryType = rankInfo.m_byMainCategoryType;
                    GetData(rankCategoryData, "SubCategoryName", ref subCategory.m_strName, true);
                    subCategory.m_listChildRankingInfo.Add(rankInfo);

                    m_dictRankingSub.Add(subCategory.m_bySubCategoryType, subCategory);
                }
                else
                {
                    subCategory.m_listChildRankingInfo.Add(rankInfo);
                }

                if(YieldTick())
                {
                    yield return null;
                }
            }

            foreach (Dictionary<string, string> rawData in dicRowData[1])
            {
                JDictRankingDailyContentsScore info = new JDictRankingDailyContentsScore();
                GetData(rawData, "ContentsID", ref info.m_sContentsID);
                GetData(rawData, "Score", ref info.m_sScore);
                // A duplicate ContentsID throws on Add.
                m_dictRankingDailyContentsScore.Add(info.m_sContentsID, info);

                if (YieldTick())
                {
                    yield return null;
                }
            }
            
            success = true;
        }

        /// <summary>
        /// Returns 0 for contents not in the sheet, which is the same result as listed contents
        /// whose score is 0.
        /// </summary>
        public short GetRankingDailyContentsScore(short sContentsID)
        {
            JDictRankingDailyContentsScore jInfo;
            if (m_dictRankingDailyContentsScore.TryGetValue(sContentsID, out jInfo))
            {
                return jInfo.m_sScore;
            }
            return 0;
        }

        /// <summary>
        /// Returns the main category type, not the sub type. An unknown ID gives 0, which cannot be
        /// told apart from a real main type 0.
        /// </summary>
        public byte GetRankingType(short sRankingID)
        {
            DictRankingInfo jRankInfo = null;

            if(m_dictRanking.TryGetValue(sRankingID, out jRankInfo))
            {
                return jRankInfo.m_byMainCategoryType;
            }

            return 0;
        }

        public DictRankingInfo GetRankingInfo(short sRankingID)
        {
            DictRankingInfo jRankInfo = null;
            if(m_dictRanking.TryGetValue(sRankingID, out jRankInfo))
            {
                return jRankInfo;
            }

            return null;
        }
    }
}
