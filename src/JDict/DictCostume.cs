/*
 * Loads costume rows into a dictionary keyed by costume ID, then links the costumes in upgrade
 * chains. Outside development builds, rows whose Release column is false are skipped, and
 * totalProgress is lowered for each one. Once all rows are stored, a second pass gives every
 * upgrade target a back link through m_sPrevCostumeID. The queries look up one costume by ID, scan
 * all costumes by unit ID and sell type, or follow the back links to the start of a chain.
 * JDictCostumeInfo holds one row and exposes its raw sell and money bytes as enums.
 */
namespace JDict
{
    using System.Collections;
    using System.Collections.Generic;
    using UtilSys;

    public class DictCostume : Dict
    {
        /// <summary>
        /// Keyed by JShort, so every lookup with a short ID casts it first.
        /// </summary>
        public Dictionary<JShort, JDictCostumeInfo> m_dictCostumeInfo = new Dictionary<JShort, JDictCostumeInfo>();

        public DictCostume()
        {
            this.m_listTextFileName.Add("Text_Costume_loc_Kor");
        }

        /// <summary>
        /// Returns null for an unknown ID because TryGetValue leaves the out value at its default.
        /// </summary>
        public JDictCostumeInfo GetCostumeInfo(short sCostumeID)
        {
            JDictCostumeInfo info;
            this.m_dictCostumeInfo.TryGetValue((JShort)sCostumeID, out info);
            return info;
        }

        /// <summary>
        /// Leaves out costumes whose sell type is 3 or 4, as judged by IsDefaultCostume.
        /// </summary>
        public List<short> GetCostumeIDListByUnitID(short sUnitID)
        {
            List<short> list = new List<short>();
            foreach (JDictCostumeInfo info in this.m_dictCostumeInfo.Values)
            {
                if ((info.m_sUnitID == sUnitID) && !info.IsDefaultCostume())
                {
                    list.Add((short)info.m_sCostumeID);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the first costume in enumeration order that matches both the unit and the sell
        /// type, or null.
        /// </summary>
        public JDictCostumeInfo GetCostumeInfoBySellType(short sUnitID, JDictCostumeInfo.ESellType type)
        {
            foreach (JDictCostumeInfo info in this.m_dictCostumeInfo.Values)
            {
                if ((info.m_sUnitID == sUnitID) && (info.m_eSellType == type))
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns -1 for an unknown costume ID.
        /// </summary>
        public short GetCostumeUnitID(short sCostumeID)
        {
            JDictCostumeInfo info;
            if (!this.m_dictCostumeInfo.TryGetValue((JShort)sCostumeID, out info))
            {
                return -1;
            }
            return info.m_sUnitID;
        }

        /// <summary>
        /// Follows m_sPrevCostumeID until it is -1. For example, if 10 upgrades to 11 and 11
        /// upgrades to 12, a start at 12 steps to 11 and then to 10, and returns 10. Back links
        /// only ever name costumes that were loaded.
        /// </summary>
        public JDictCostumeInfo GetOriginalCostume(short costumeID)
        {
            JDictCostumeInfo costumeInfo = this.GetCostumeInfo(costumeID);
            if (costumeInfo == null)
            {
                return null;
            }
            while (costumeInfo.m_sPrevCostumeID != -1)
            {
                costumeInfo = this.GetCostumeInfo(costumeInfo.m_sPrevCostumeID);
            }
            return costumeInfo;
        }

        protected override IEnumerator LoadData()
        {
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();
            listFileName.Add("xls.Costume");
            if (!base.GetDictRowData(listFileName, ref dicRowData))
            {
                yield break;
            }
            foreach (Dictionary<string, string> dictionary in dicRowData[0])
            {
                // Outside development builds, a row is kept only when its Release column reads
                // true.
                if (!Dict.isDevelopmentVersion)
                {
                    bool flag = false;
                    base.GetData(dictionary, "Release", ref flag);
                    if (!flag)
                    {
                        // Lowers the expected total by one for each skipped row, since that row
                        // never becomes an element.
                        base.totalProgress--;
                        continue;
                    }
                }
                JDictCostumeInfo info = new JDictCostumeInfo();
                base.GetData(dictionary, "CostumeID", ref info.m_sCostumeID);
                base.GetData(dictionary, "Name", ref info.m_strName, true);
                base.GetData(dictionary, "UnitID", ref info.m_sUnitID);
                base.GetData(dictionary, "EffectID", ref info.m_sEffectID);
                base.GetData(dictionary, "Image", ref info.m_strImage, false);
                base.GetData(dictionary, "MoneyType", ref info.m_bySellMoneyType);
                base.GetData(dictionary, "SellPrice", ref info.m_nSellPrice);
                base.GetData(dictionary, "SellType", ref info.m_bySellType);
                base.GetData(dictionary, "VisualEff", ref info.m_strVisualEffect, false);
                base.GetData(dictionary, "HideDefaultEff", ref info.m_bHideOriginEffect);
                base.GetData(dictionary, "UpgCostumeID", ref info.m_sUpgCostumeID);
                // -1 marks a costume that nothing upgrades into; the second pass below overwrites
                // it.
                info.m_sPrevCostumeID = -1;
                this.m_dictCostumeInfo.Add(info.m_sCostumeID, info);
                if (Dict.YieldTick())
                {
                    yield return null;
                }
            }
            // Runs only after every row is stored, so an upgrade target listed later in the sheet
            // is still found. A target that was not loaded, such as an unreleased one, is skipped.
            // If two costumes name the same target, the one enumerated last sets its back link.
            foreach (JDictCostumeInfo info in this.m_dictCostumeInfo.Values)
            {
                if (info.m_sUpgCostumeID != -1)
                {
                    JDictCostumeInfo costumeInfo = this.GetCostumeInfo(info.m_sUpgCostumeID);
                    if (costumeInfo != null)
                    {
                        costumeInfo.m_sPrevCostumeID = (short)info.m_sCostumeID;
                    }
                }
            }
            this.success = true;
        }

        protected override int GetNumElement()
        {
            return this.m_dictCostumeInfo.Count;
        }
    }

    public class JDictCostumeInfo
    {
        public JShort m_sCostumeID;
        public string m_strName;
        public short m_sUnitID;
        public JShort m_sEffectID;
        public byte m_bySellMoneyType;
        public int m_nSellPrice;
        public string m_strImage;
        public byte m_bySellType;
        public string m_strVisualEffect;
        public bool m_bHideOriginEffect;
        public short m_sUpgCostumeID;
        public short m_sPrevCostumeID;

        /// <summary>
        /// A plain cast of the stored byte, with no range check.
        /// </summary>
        public ESellType m_eSellType
        {
            get
            {
                return (ESellType)this.m_bySellType;
            }
        }

        public JClass.EMoneyType m_eMoneyType
        {
            get
            {
                return (JClass.EMoneyType)this.m_bySellMoneyType;
            }
        }

        /// <summary>
        /// True for sell types eDefault1 (3) and eDefault2 (4).
        /// </summary>
        public bool IsDefaultCostume()
        {
            return ((this.m_eSellType == ESellType.eDefault1) || (this.m_eSellType == ESellType.eDefault2));
        }

        public enum ESellType
        {
            eNotSell = 0,
            eAlwaysSell = 1,
            ePeriodSell = 2,
            eDefault1 = 3,
            eDefault2 = 4
        }
    }
}
