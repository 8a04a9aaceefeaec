/*
 * Loads the group box table into boxes keyed by box ID, each holding a flat list of possible
 * rewards. It then builds a second lookup from reward type and ID to a world raid donation point,
 * covering only boxes flagged as world raid material. A reward of type 255 pulls in every reward
 * of an earlier box, so a box can be built from other boxes. After loading, GroupBoxGetReward
 * picks one reward uniformly at random and GetGroupBoxInfo returns a whole box.
 * GetWorldRaidDonatePoint reads the second lookup through the same MakeKey encoding that filled
 * it.
 */
using System.Collections;
using System.Collections.Generic;

namespace JDict
{
    public class DictGroupBox : Dict
    {
        /// <summary>
        /// Box ID to its info; a duplicate GroupBoxID in the table makes Dictionary.Add throw
        /// during loading.
        /// </summary>
        Dictionary<short, JDictGroupBoxInfo> m_dictGroupBoxInfo = new Dictionary<short, JDictGroupBoxInfo>();

        /// <summary>
        /// Keyed by MakeKey(reward type, reward ID). It is filled only after every box is loaded,
        /// so boxes built from other boxes already hold their copied rewards.
        /// </summary>
        Dictionary<int, int> m_dictWorldRaidDonatePoint = new Dictionary<int, int>();

        public DictGroupBox()
        {
        }

        protected override int GetNumElement()
        {
            // Counts boxes only, not the donate point entries.
            return m_dictGroupBoxInfo.Count;
        }
        protected override IEnumerator LoadData()
        {
            // CSV로딩
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();

            listFileName.Add("xls.GroupBox");
            if (!GetDictRowData(listFileName, ref dicRowData))
                yield break;

            // 데이터 추출
            foreach (var row in dicRowData[0])
            {
                JDictGroupBoxInfo Info = new JDictGroupBoxInfo();
                GetData(row, "GroupBoxID", ref Info.m_sGroupBoxID);
                GetData(row, "WorldRaidMaterial", ref Info.m_bUseWorldRaidMaterial);
                GetData(row, "WorldRaidDonatePoint", ref Info.m_nWorldRaidDonatePoint);

                byte byRewardType = 0;
                GetData(row, "RewardType", ref byRewardType);

                // Reads RewardID_1, RewardID_2 and so on with no upper bound, and the first ID
                // that is zero or negative ends the list, so the numbered columns must stay
                // contiguous. The single RewardType column applies to every reward in the row.
                for(int i = 1;;i++)
                {
                    JDictGroupBoxRewardInfo newReward = new JDictGroupBoxRewardInfo();
                    newReward.m_byRewardType = byRewardType;

                    GetData(row, "RewardID_" + i.ToString(), ref newReward.m_sRewardID);                    
                    if (newReward.m_sRewardID <= 0)
                        break;

                    // 다른 상자를 먹도록 
                    if (newReward.m_byRewardType == 255)
                    {
                        JDictGroupBoxInfo ExistInfo = new JDictGroupBoxInfo();
                        // Type 255 means the ID names another box whose rewards are appended here.
                        // That box must appear on an earlier row, otherwise loading stops here
                        // before success is set. Appended entries keep their own reward type.
                        if (m_dictGroupBoxInfo.TryGetValue(newReward.m_sRewardID, out ExistInfo) == false)
                            yield break;

                        foreach (JDictGroupBoxRewardInfo info in ExistInfo.m_listGroupBoxRewardInfo)
                            Info.m_listGroupBoxRewardInfo.Add(info);
                    }
                    else
                    {
                        Info.m_listGroupBoxRewardInfo.Add(newReward);
                    }
                }

                m_dictGroupBoxInfo.Add(Info.m_sGroupBoxID, Info);
                if (YieldTick())
                    yield return null;
            }

            foreach (JDictGroupBoxInfo info in m_dictGroupBoxInfo.Values)
            {
                if (info.m_bUseWorldRaidMaterial == false)
                    continue;

                // Every reward of a flagged box gets that box's donate point; the same type and ID
                // in two flagged boxes makes Add throw.
                for(int i = 0; i < info.m_listGroupBoxRewardInfo.Count; i++)
                    m_dictWorldRaidDonatePoint.Add(MakeKey(info.m_listGroupBoxRewardInfo[i].m_byRewardType, info.m_listGroupBoxRewardInfo[i].m_sRewardID), info.m_nWorldRaidDonatePoint);
            }
            success = true;
        }

        int MakeKey(byte type, short id)
        {
            // The type sits in the digits from 100000 up and the ID below them, so type 3 with ID
            // 1205 gives 301205. Stored IDs are positive shorts of at most 32767, so they never
            // reach the type part.
            return type * 100000 + id;
        }

        public bool GroupBoxGetReward(System.Random ran, short sGroupBoxID, ref JDictGroupBoxRewardInfo jDictGroupBoxReward)
        {
            JDictGroupBoxInfo jBoxInfo = new JDictGroupBoxInfo();
            if (m_dictGroupBoxInfo.TryGetValue(sGroupBoxID, out jBoxInfo) == false)
                return false;

            // The upper bound of Next is exclusive, so with 4 rewards the index is 0 to 3, each
            // equally likely. Rewards copied in from another box weigh the same as the box's own.
            int index = ran.Next(0, jBoxInfo.m_listGroupBoxRewardInfo.Count);
            jDictGroupBoxReward = jBoxInfo.m_listGroupBoxRewardInfo[index];

            return true;
        }

        public JDictGroupBoxInfo GetGroupBoxInfo(short sGroupBoxID)
        {
            JDictGroupBoxInfo jInfo = new JDictGroupBoxInfo();
            // An unknown box ID gives null.
            if (m_dictGroupBoxInfo.TryGetValue(sGroupBoxID, out jInfo) == false)
                return null;

            return jInfo;
        }

        public int GetWorldRaidDonatePoint(byte type, short id)
        {
            int nKey = MakeKey(type, id);
            // A reward not registered from a world raid material box gives 0.
            if (m_dictWorldRaidDonatePoint.ContainsKey(nKey) == false)
                return 0;

            return m_dictWorldRaidDonatePoint[nKey];
        }
    }
}
