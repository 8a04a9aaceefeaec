/*
 * Builds a one-click bulk upgrade preview for all nine equipment slots of one unit, in either
 * smelt or enchant mode. SetUpgradeInfo fills the slots and cost rows, then a mode-specific setup
 * precomputes m_dictUpgradeEquipInfo, one projected equipment state per reachable enchant level or
 * smelt grade, and sets the scroll bar range from it. Moving the scroll bar calls
 * OnEnchantCountValueChange, which sums the cost of every stored step up to the chosen value and
 * colours each slot that would change. StartUpgrade hands the chosen projection to PageUnitInfo,
 * so SetUpgradeInfo must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PageEquipCustomUpg : PageTiny
{
    /// <summary>
    /// Step count that fills a smelt gauge; steps display as "n/10", and a slot at this step counts
    /// as full.
    /// </summary>
    const byte SMELT_STEP_MAX = 10;
    /// <summary>
    /// Highest cost index used in smelt mode: index 0 is gold, 1 the step material and 2 the grade
    /// material, so the totals need three cells.
    /// </summary>
    const int SMELT_MAT_COUNT_MAX = 2;
    /// <summary>
    /// Highest cost index used in enchant mode; entries 0 and 1 are read and later ones are
    /// ignored.
    /// </summary>
    const int ENCHANT_MAT_COUNT_MAX = 1;

    /// <summary>
    /// Last enabled instance, for other pages to reach; it is cleared on destroy only if it still
    /// points at this instance.
    /// </summary>
    public static PageEquipCustomUpg obj = null;

    Text					textTitle;
	Text					textUpgCount;
    GaugeScrollBar          scScrollBar;
    /// <summary>
    /// Per-slot UI arrays, all sized 9 and indexed directly by the equipment slot key, so keys must
    /// stay within 0 to 8.
    /// </summary>
    Image [] listGauge = new Image[9];
    PageItemUpgrade.EUpgradeType curType;
    /// <summary>
    /// First level offered by the enchant slider: the lowest current enchant level plus one.
    /// StartUpgrade passes it on.
    /// </summary>
    int startEnchantLevel;

    DynamicSlot[] listEquipSlot = new DynamicSlot[9]; // equip Item Slot.
    Text[] listEquipUpgLevel = new Text[9];
    RectTransform[] listEquipUpgSmelt = new RectTransform[9];
    Text[] listEquipGrade = new Text[9];
    Text[] listEquipSmeltStep = new Text[9];
    /// <summary>
    /// The unit's current equipment by slot, kept as the baseline that every projection is compared
    /// against; ShowEnchantInfo and ShowSmeltInfo read all nine keys.
    /// </summary>
    Dictionary<byte, JClass.JEquipmentInfo> curEquipInfo;
	
    /// <summary>
    /// Cost rows in CostInfo child order: index 0 is the gold text and later ones are material
    /// texts, paired by index with listCostIcon.
    /// </summary>
    List<Text> listCost = new List<Text>();
	
    /// <summary>
    /// One projection per target value (enchant level or smelt grade), holding the slot states
    /// expected after bulk upgrading up to that value. The setup methods build it; the display
    /// methods and StartUpgrade read it.
    /// </summary>
    Dictionary<byte, EquipUpgradeInfo> m_dictUpgradeEquipInfo = new Dictionary<byte, EquipUpgradeInfo>();
    
	/// <summary>
	/// Full width of a smelt gauge bar, set in SetUpgradeEquipSmelt before any gauge is scaled.
	/// </summary>
	float gaugeMaxSize;
	
    List<Image> listCostIcon = new List<Image>();
    
    void OnEnable()
    {
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == this)
            obj = null;
    }
    protected override void Awake()
    {
        base.Awake();

        // Smart keeps a search path: each IN descends and must be matched by an OUT, so the block
        // structure below mirrors the hierarchy.
        Smart.BeginSearch(this);
        Smart.IN("Board");
        {
            textTitle = Smart.CHILD<Text>("Title/Text");

            Smart.IN("EquipInfo");
            {
                // Equip Slot
                for (int i = 0; i < listEquipSlot.Length; ++i)
                {
                    // Entering EquipItem_i makes the following Smart.CHILD lookup (UpgSmelt)
                    // resolve under that item until the OUT at the end of the loop.
                    RectTransform rtEquipItem = Smart.IN("EquipItem_" + i.ToString()).GetComponent<RectTransform>();
                    listEquipSlot[i] = Any.CHILD<DynamicSlot>(rtEquipItem, "EquipSlot");
                    listEquipUpgLevel[i] = Any.CHILD<Text>(rtEquipItem, "UpgLevel");
                    
                    listEquipUpgSmelt[i] = Smart.CHILD<RectTransform>("UpgSmelt");
                    listEquipGrade[i] = Any.CHILD<Text>(listEquipUpgSmelt[i], "Grade");
                    listEquipSmeltStep[i] = Any.CHILD<Text>(listEquipUpgSmelt[i], "SmeltGauge/SmeltStep");
                    listGauge[i] = Any.CHILD<Image>(listEquipUpgSmelt[i], "SmeltGauge/Gauge");

                    // Slots here only display items, so their buttons are turned off.
                    listEquipSlot[i].SetBtnEnable(false);
                    Smart.OUT();
                }
                Smart.OUT();
            }
            
            Smart.IN("PriceInfo");
            {
                RectTransform rtCost = Smart.CHILD<RectTransform>("CostInfo");
                // One cost row per child of CostInfo: row 0 binds TextGold and row i binds
                // TextMat_i, each with its own Icon image.
                for (int i = 0; i < rtCost.childCount; ++i)
                {
					Text text;
					if (i == 0)
						text = Any.CHILD<Text>(rtCost, "TextGold");
					else
						text = Any.CHILD<Text>(rtCost, "TextMat_" + i.ToString());

					RectTransform rect = text.transform as RectTransform;
                    listCost.Add(text);
					listCostIcon.Add(Any.CHILD<Image>(rect, "Icon"));
                }
                Smart.OUT();
            }

            textUpgCount = Smart.CHILD<Text>("CountInfo/Count/TextCount");
            scScrollBar = Smart.CHILD<GaugeScrollBar>("CountInfo/Count/CountScrollbar");

            Smart.OUT();
        }

    }

    public void SetUpgradeInfo(long unitUID, PageItemUpgrade.EUpgradeType type)
    {
        // The callback is assigned before the unit lookup, so it stays set even when the unit is
        // missing.
        scScrollBar.callbackValueChange = OnEnchantCountValueChange;

        JClass.JUnitInfo info = Info.GetUnitInfo(unitUID, false);
        if (info == null) return;

        curType = type;
        // Keys of the unit's equipment table select the slots; each key indexes both the
        // nine-entry arrays and info.m_dictEquipment.
        Dictionary<byte, JDict.JDictEquipInfo> dictEquip = Info.Item.GetEquipInfo((short)info.m_sUnitID);

        foreach (var it in dictEquip)
        {
            listEquipSlot[it.Key].slotType = DynamicSlot.ESlotType.EquipItemInfo;
            listEquipSlot[it.Key].SetEquipItemDict(it.Value);
            listEquipSlot[it.Key].SetEquipItemInfo(info.m_dictEquipment[it.Key], unitUID, false, false, true);
            listEquipSlot[it.Key].DestroyGarbageChild();

            // Smelt mode shows the grade and step panel and enchant mode shows the +level text, so
            // each slot gets exactly one of them.
            listEquipUpgSmelt[it.Key].gameObject.SetActive(type == PageItemUpgrade.EUpgradeType.eSmelt);
            listEquipUpgLevel[it.Key].gameObject.SetActive(type == PageItemUpgrade.EUpgradeType.eEnchant);
        }

        string strTitle = string.Empty;
        // Number of material rows after the gold row: 2 for smelt, 1 for enchant, 0 for any other
        // type.
        int costCnt = 0;
        switch (type)
        {
            case PageItemUpgrade.EUpgradeType.eSmelt:
                strTitle = STR.Get("UI1348");           
                costCnt = 2;    // consume item to cost.
                SetUpgradeEquipSmelt(info.m_dictEquipment);
                break;

            case PageItemUpgrade.EUpgradeType.eEnchant:
                strTitle = STR.Get("UI2000");
                costCnt = 1;    // consume item to cost.
                SetUpgradeEquipEnchant(info.m_dictEquipment);
               
                break;
        }

        for (int i = 0; i < listCost.Count; ++i)
        {
            // Row i is visible while i <= costCnt, so smelt shows rows 0 to 2 and enchant shows
            // rows 0 and 1.
            listCost[i].gameObject.SetActive(i <= costCnt);
            // Only rows from costCnt on get a new icon. In smelt mode row 2 takes the first
            // smelting-grade item's icon; in enchant mode every row from 1 on takes the first red
            // magic stone icon.
            if (i >= costCnt)
            {
                string strIcon = string.Empty;
                switch (type)
                {
                    case PageItemUpgrade.EUpgradeType.eSmelt:
                        if (i < costCnt)
                        {
                            strIcon = Info.ConsumeItem.GetConsumeItemListByType(JDict.EConsumeItemType.eSmeltingStep)[0].m_strIcon;
                        }
                        else if (i == costCnt)
                        {
                            strIcon = Info.ConsumeItem.GetConsumeItemListByType(JDict.EConsumeItemType.eSmeltingGrade)[0].m_strIcon;
                        }                       
                        break;

                    case PageItemUpgrade.EUpgradeType.eEnchant:
                        strIcon = Info.ConsumeItem.GetConsumeItemListByType(JDict.EConsumeItemType.eRedMagicStone)[0].m_strIcon;
                        break;
                }
                listCostIcon[i].sprite = ContainerSys.TexContainer.single.GetSprite(strIcon);
            }
        }       
        
        textTitle.text = strTitle;
    }

    /// <summary>
    /// Shows the totals for enchanting up to byLevel and the +level each slot would reach. Costs
    /// are summed over every stored level from 1 to byLevel, and missing levels are skipped; for
    /// example, start 4 and byLevel 6 add the entries for 4, 5 and 6.
    /// </summary>
    void ShowEnchantInfo(byte byLevel)
    {
        int iHaveConsume = Info.GetConsumeItemCnt(JDict.EConsumeItemType.eRedMagicStone, -1);
        
        int nEnchantStone = 0;
        int nItemCost = 0;
		for (int enchantLevel = 1; enchantLevel <= byLevel; ++enchantLevel)
        {
            if (m_dictUpgradeEquipInfo.ContainsKey((byte)enchantLevel) == false)
                continue;

			EquipUpgradeInfo info = m_dictUpgradeEquipInfo[(byte)enchantLevel];            
			List<int> costList = info.GetReqEnchantCostList();
			for (int i = 0; i < costList.Count; ++i)
			{
			    // Cost index 0 goes to the first row (the gold text) and index 1 to the material
			    // row; anything past ENCHANT_MAT_COUNT_MAX is ignored.
			    if (i > ENCHANT_MAT_COUNT_MAX) break;
			    if (i == 0)		nEnchantStone += costList[i];
                else if (i == 1) nItemCost += costList[i];
			}
        }
        
        for (int i = 0; i < listCost.Count; ++i)
        {
            if (i > ENCHANT_MAT_COUNT_MAX) break;
            if (i == 0)
            {
                listCost[i].text = nEnchantStone.ToString();
            }
            else if (i == 1)
            {
                // The material row also shows the number of owned red magic stones, formatted
                // through UI1293.
                listCost[i].text = nItemCost.ToString() + " <color='#999999'><size=26>(" + STR.Get("UI1293", iHaveConsume.ToString()) + ")</size></color>";
            }            
        }

        // The per-slot display needs an entry for byLevel; without one, the level texts keep their
        // previous values.
        if (m_dictUpgradeEquipInfo.ContainsKey(byLevel))
        {
            var dict = m_dictUpgradeEquipInfo[byLevel];
            for (int i = 0; i < listEquipUpgLevel.Length; ++i)
            {
                byte slotIdx = (byte)i;
                int nEquipEnchantLevel = 0;
                bool bUpgrade = false;
                // A slot counts as upgraded when its current level is below byLevel and the
                // projection lists it. It then shows the projected level in green; otherwise it
                // shows its current level in grey.
                if (((short)curEquipInfo[slotIdx].m_sEnchantLevel < byLevel) && (dict.dictEquipInfo.ContainsKey(slotIdx) == true))
                {
                    nEquipEnchantLevel = (short)dict.dictEquipInfo[slotIdx].m_sEnchantLevel;
                    bUpgrade = true;
                }
                else
                    nEquipEnchantLevel = (short)curEquipInfo[slotIdx].m_sEnchantLevel;

                listEquipUpgLevel[i].text = "+" + nEquipEnchantLevel;
                // UIEnabler.Set receives bUpgrade for the slot's parent object, so that object's
                // state follows whether the slot changes.
                UIEnabler.Set(listEquipSlot[i].transform.parent.gameObject, bUpgrade, true);

                Color c = bUpgrade ? new Color(0f, 0.78f, 0f) : new Color(0.6f, 0.6f, 0.6f);
                listEquipUpgLevel[i].color = c;
            }
        }

      
    }
    
    /// <summary>
    /// Precomputes enchant projections from the lowest current level upward. Owned red magic stones
    /// are spent in slot order until they run out or the max level is reached.
    /// </summary>
    private void SetUpgradeEquipEnchant(Dictionary<byte, JClass.JEquipmentInfo> dictEquipInfo)
    {
        curEquipInfo = dictEquipInfo;
        // -1 marks that no slot has been seen yet; the first slot replaces it, and after that any
        // slot with a lower level does.
        JClass.JEquipmentInfo minEquipInfo = new JClass.JEquipmentInfo();
        minEquipInfo.m_sEnchantLevel = -1;
        foreach (var iter in dictEquipInfo)
        {
            if (minEquipInfo.m_sEnchantLevel == -1)
                minEquipInfo = iter.Value;
            else if ((short)minEquipInfo.m_sEnchantLevel > (short)iter.Value.m_sEnchantLevel)
                minEquipInfo = iter.Value;
        }

        #region enchant checker
        int iHaveConsume = Info.GetConsumeItemCnt(JDict.EConsumeItemType.eRedMagicStone, -1);
        
        // For example, slot levels 3, 5 and 4 give a minimum of 3 and a start of 4.
        startEnchantLevel = (short)minEquipInfo.m_sEnchantLevel + 1;
        int UpgEnchantLevel = startEnchantLevel;
        // Running stone total across all levels and slots, compared against iHaveConsume.
        int nMatCount = 0;
        bool breakUpgFlag = false;
        while (true)
        {
            if (UpgEnchantLevel > Info.Statics.m_sEnchantMaxLevel)
                break;		// exit loop.

            // can upgrade.
            EquipUpgradeInfo upgradeInfo = new EquipUpgradeInfo();

            if (m_dictUpgradeEquipInfo.Count > 0)
            {
                // Carries the previous level's slot states forward, so slots not raised at this
                // level keep their earlier result. When the dictionary has entries, the entry for
                // the previous level must exist.
                foreach (var iter in m_dictUpgradeEquipInfo[(byte)(UpgEnchantLevel - 1)].dictEquipInfo)
                {
                    byte slotIdx = iter.Key;
                    JClass.JEquipmentInfo equipInfo = iter.Value;
                    upgradeInfo.dictEquipInfo.Add(slotIdx, equipInfo);
                }
            }

            foreach (var equipInfoIdx in dictEquipInfo)
            {
                // Slots already at the max level, or already at or above the target, are skipped
                // and keep any carried state.
                if (equipInfoIdx.Value.m_sEnchantLevel >= Info.Statics.m_sEnchantMaxLevel)
                {
                    continue;
                }
                else if (equipInfoIdx.Value.m_sEnchantLevel >= UpgEnchantLevel)
                {
                    continue;
                }
                else
                {
                    JClass.JEquipmentInfo jEquipInfo = new JClass.JEquipmentInfo();
                    // Each slot below the target adds that level's material cost; for example, two
                    // slots at level 3 with a level-4 cost of 10 bring nMatCount to 20.
                    nMatCount += Info.Statics.GetEnchantReqMat((short)UpgEnchantLevel);
                    // Once the running total exceeds the owned stones, this slot is not raised and
                    // the slot loop stops, so later slots stay unraised at this level.
                    if (iHaveConsume < nMatCount)
                        breakUpgFlag = true;

                    if (breakUpgFlag == false)
                    {
                        // This equals the target level, for example 3 + (5 - 3) = 5. The new entry
                        // carries only the enchant level.
                        int enchantLevelResult = equipInfoIdx.Value.m_sEnchantLevel + (UpgEnchantLevel - equipInfoIdx.Value.m_sEnchantLevel);
                        jEquipInfo.m_sEnchantLevel = (short)enchantLevelResult;
                        if (upgradeInfo.dictEquipInfo.ContainsKey(equipInfoIdx.Key))
                            upgradeInfo.dictEquipInfo.Remove(equipInfoIdx.Key);
                        upgradeInfo.dictEquipInfo.Add(equipInfoIdx.Key, jEquipInfo);
                    }

                    if (breakUpgFlag == true)
                    {
                        break;
                    }
                }
            }


            // A level is stored only when some slot has an entry, and this includes a level cut
            // short by running out of stones.
            if (upgradeInfo.dictEquipInfo.Count > 0)
            {
                upgradeInfo.upgradeLevel = (byte)UpgEnchantLevel;
                m_dictUpgradeEquipInfo.Add((byte)UpgEnchantLevel, upgradeInfo);
            }

            if (breakUpgFlag == true) break;
           
            // Stops early if the stones cannot cover one more payment at this level's cost on top
            // of what is already committed.
            int nNext = nMatCount + Info.Statics.GetEnchantReqMat((short)UpgEnchantLevel);
            if (iHaveConsume < nNext)
                break;

            if (UpgEnchantLevel >= Info.Statics.m_sEnchantMaxLevel)
                break;
            ++UpgEnchantLevel;
        }

        // set enchant slider max size
        UpgEnchantLevel = Mathf.Min(UpgEnchantLevel, startEnchantLevel + 20);        
        // The slider runs from startEnchantLevel to the last level reached, capped at 20 above the
        // start; for example, start 4 with a loop ending at 30 gives 4 to 24. ShowEnchantInfo
        // skips levels in that range that have no entry.
        scScrollBar.SetScrollMinMaxValue(startEnchantLevel, UpgEnchantLevel, 1, false);
        #endregion
    }

    /// <summary>
    /// Reads the slider's current value rather than val, then refreshes the count text and the cost
    /// and slot display for the current mode. For any other mode the count text ends up empty.
    /// </summary>
    public void OnEnchantCountValueChange(float val)
    {
        byte scrollLevel = (byte)scScrollBar.GetScrollMinMaxValue();

        textUpgCount.text = STR.Get("UI2040", scrollLevel.ToString());
        string strCount = string.Empty;
        switch (curType)
        {
            case PageItemUpgrade.EUpgradeType.eSmelt:
                strCount = STR.Get("UI2091", scrollLevel.ToString());
                ShowSmeltInfo(scrollLevel);
                break;

            case PageItemUpgrade.EUpgradeType.eEnchant:
                strCount = STR.Get("UI2040", scrollLevel.ToString());
                ShowEnchantInfo(scrollLevel);
                break;
        }
        textUpgCount.text = strCount;
    }

    /// <summary>
    /// Does nothing unless PageUnitInfo is open. Smelt passes only the projection for the chosen
    /// grade, if one is stored; enchant passes the current equipment, all projections, the start
    /// level and the chosen level.
    /// </summary>
    public void StartUpgrade()
    {
        if (PageUnitInfo.obj)
        {
            switch (curType)
            {
                case PageItemUpgrade.EUpgradeType.eSmelt:
                    EquipUpgradeInfo smeltInfo;
                    if (m_dictUpgradeEquipInfo.TryGetValue((byte)scScrollBar.GetScrollMinMaxValue(), out smeltInfo))
                        PageUnitInfo.obj.OneClickAllEquipSmelting(smeltInfo);
                    break;

                case PageItemUpgrade.EUpgradeType.eEnchant:
                    PageUnitInfo.obj.OneClickAllEquipEnchanting(curEquipInfo, m_dictUpgradeEquipInfo, (byte)startEnchantLevel, (byte)scScrollBar.GetScrollMinMaxValue());
                    break;
            }
        }
    }
    
    #region smeltind checker

    /// <param name="byGrade"> current upgrade grade</param>
    private void ShowSmeltInfo(byte byGrade)
    {
        // Returns without changes unless byGrade has a projection.
        EquipUpgradeInfo info = null;
        if (m_dictUpgradeEquipInfo.ContainsKey(byGrade))
            info = m_dictUpgradeEquipInfo[byGrade];

        if (info == null) return;

        // Cost totals for gold, the step material and the grade material.
        int [] total = new int[SMELT_MAT_COUNT_MAX+1];
        // Sums the cost of each stored grade from 0 to byGrade, each measured from the previous
        // grade's projection.
        for (int i = 0; i <= byGrade; ++i)
        {
            if (m_dictUpgradeEquipInfo.ContainsKey((byte)i) == false)
                continue;

			EquipUpgradeInfo equipUpgradeInfo = m_dictUpgradeEquipInfo [(byte)i];

			Dictionary<byte, JClass.JEquipmentInfo> equipInfo;
			// At i = 0 the byte cast of -1 wraps to 255. When the previous grade has no entry, the
			// current equipment serves as the starting state.
			if (m_dictUpgradeEquipInfo.ContainsKey ((byte)(i - 1)))
				equipInfo = m_dictUpgradeEquipInfo [(byte)(i - 1)].dictEquipInfo;
			else
				equipInfo = curEquipInfo;

			List<int> costList = equipUpgradeInfo.GetReqSmeltCostList(equipInfo);

            // Cost indexes 0 to 2 are summed into total; later ones are dropped.
            for (int j = 0; j < costList.Count; ++j)				// summary upgrade count.
            {
			    if (j == 0) 
				{
					total [j] += costList[j];
				}
                else if (j < SMELT_MAT_COUNT_MAX) 
				{
					total [j] += costList[j];
				}
                else if (j == SMELT_MAT_COUNT_MAX)
				{
					total [j] += costList[j];
				}
            }
        }

        for (int i = 0; i < listCost.Count; ++i)
        {
            if (i > SMELT_MAT_COUNT_MAX) break;
            if (i == 0)
            {
                listCost[i].text = total[i].ToString();
            }
            else if (i < SMELT_MAT_COUNT_MAX)
            {
                // Material rows append the owned count: row 1 for the step material and row 2 for
                // the grade material.
                listCost[i].text = total[i].ToString() + " <color='#999999'><size=26>(" + STR.Get("UI1293", Info.GetConsumeItemCnt(JDict.EConsumeItemType.eSmeltingStep, -1).ToString()) + ")</size></color>";
            }
            else if (i == SMELT_MAT_COUNT_MAX)
            {
                listCost[i].text = total[i].ToString() + " <color='#999999'><size=26>(" + STR.Get("UI1293", Info.GetConsumeItemCnt(JDict.EConsumeItemType.eSmeltingGrade, -1).ToString()) + ")</size></color>";
            }
        }

        // current count
        for (int i = 0; i < listEquipSlot.Length; ++i)
        {
            byte slotIdx = (byte)i;
            // The projection must hold all nine slots, and so must curEquipInfo.
            JClass.JEquipmentInfo equipInfo = info.dictEquipInfo[slotIdx];

            bool bUpgrade = false;
            byte resultSmeltGrade = 0;
            byte resultSmeltStep = 0;
            // A slot counts as upgraded when either its step or its grade is below the projection.
            // It then shows the projected values in green; otherwise it shows its current ones in
            // grey.
            if ((curEquipInfo[slotIdx].m_bySmeltingStep < m_dictUpgradeEquipInfo[byGrade].dictEquipInfo[slotIdx].m_bySmeltingStep)
             || (curEquipInfo[slotIdx].m_bySmeltingGrade < m_dictUpgradeEquipInfo[byGrade].dictEquipInfo[slotIdx].m_bySmeltingGrade))
            {
                resultSmeltGrade = m_dictUpgradeEquipInfo[byGrade].dictEquipInfo[slotIdx].m_bySmeltingGrade;
                resultSmeltStep = m_dictUpgradeEquipInfo[byGrade].dictEquipInfo[slotIdx].m_bySmeltingStep;

                bUpgrade = true;
            }
            else
            {
                resultSmeltGrade = curEquipInfo[slotIdx].m_bySmeltingGrade;
                resultSmeltStep = curEquipInfo[slotIdx].m_bySmeltingStep;
            }

            listEquipGrade[i].text = resultSmeltGrade.ToString();
            listEquipSmeltStep[i].text = resultSmeltStep.ToString() + "/" + SMELT_STEP_MAX;
            UIEnabler.Set(listEquipSlot[i].transform.parent.gameObject, bUpgrade, true);

            Color c = bUpgrade ? new Color(0f, 0.78f, 0f) : new Color(0.6f, 0.6f, 0.6f);
            listEquipGrade[i].color = c;
            listEquipSmeltStep[i].color = c;

            // Gauge width follows the projected step; for example, step 4 gives 4 / 10 = 0.4 of
            // gaugeMaxSize.
            float fScale = (float)(byte)equipInfo.m_bySmeltingStep / SMELT_STEP_MAX;			// max Smeltingstep
            listGauge[i].rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, gaugeMaxSize * fScale);
        }
    }
	
    /// <summary>
    /// Precomputes smelt projections grade by grade, running Info.Checker_EquipSmelt on a scratch
    /// copy of the equipment, then sets the slider range.
    /// </summary>
    private void SetUpgradeEquipSmelt(Dictionary<byte, JClass.JEquipmentInfo> dictEquipInfo)
    {
        curEquipInfo = dictEquipInfo;
        // Measured from the first gauge and used for all slots: the parent width minus the gauge's
        // left offset on both sides, for example 200 - 5 * 2 = 190.
        gaugeMaxSize = listGauge[0].rectTransform.parent.GetComponent<RectTransform>().rect.width
            - listGauge[0].rectTransform.anchoredPosition.x * 2f;

        #region upgradeGrade Setting..
        // set startLevel.
        int nCountCurStepUp = 0;		// is step upgrade.
        int iLowGrade = -1;
        JClass.JEquipmentInfo minGradeInfo = new JClass.JEquipmentInfo();
        JClass.JEquipmentInfo maxStepInfo = null;
        foreach (var iter in dictEquipInfo)
        {
            // Tracks the lowest grade, with ties going to the later slot; maxStepInfo records a
            // lowest-so-far slot whose step is full.
            if (iLowGrade == -1 || (byte)minGradeInfo.m_bySmeltingGrade >= (byte)iter.Value.m_bySmeltingGrade)
            {
                minGradeInfo = iter.Value;
                iLowGrade = (byte)iter.Value.m_bySmeltingGrade;

                if (iter.Value.m_bySmeltingStep == SMELT_STEP_MAX)
                    maxStepInfo = iter.Value;
            }
            // Sums the step checker for every slot at its own grade; a sum of zero means no step
            // upgrade was reported for any slot.
            nCountCurStepUp += Info.Checker_EquipSmelt(JDict.EConsumeItemType.eSmeltingStep, Info.curSelViewUnitUID, (byte)iter.Value.m_byIdx, false, (byte)iter.Value.m_bySmeltingGrade, false, null, null, null);
        }

        // Scratch copy holding only index, step and grade, handed to the checkers in place of the
        // unit's own entries.
        Dictionary<byte, JClass.JEquipmentInfo> matchEquipInfo = new Dictionary<byte, JClass.JEquipmentInfo>();
        foreach (var equipInfo in dictEquipInfo)
        {
            JClass.JEquipmentInfo copyEquipInfo = new JClass.JEquipmentInfo();
            copyEquipInfo.m_byIdx = equipInfo.Value.m_byIdx;
            copyEquipInfo.m_bySmeltingStep = equipInfo.Value.m_bySmeltingStep;
            copyEquipInfo.m_bySmeltingGrade = equipInfo.Value.m_bySmeltingGrade;
            matchEquipInfo.Add(equipInfo.Key, copyEquipInfo);
        }
        #endregion


        // start upgrade grade.
        Dictionary<short, int> matchMatUsedList = new Dictionary<short, int>();
        List<byte> matchSlotIdxList = new List<byte>();
		
        byte UpgSmeltingGrade = (byte)minGradeInfo.m_bySmeltingGrade;

        // Starts one grade higher when a lowest-grade slot is at full step and no step upgrade is
        // reported; for example, lowest grade 2, such a slot at step 10 and nCountCurStepUp 0 give
        // a start of 3.
        UpgSmeltingGrade += (maxStepInfo != null &&
                             minGradeInfo.m_bySmeltingGrade == maxStepInfo.m_bySmeltingGrade &&
                             nCountCurStepUp == 0) ? (byte)1 : (byte)0;

        byte iBaseUpgGrade = UpgSmeltingGrade;
        bool bmaxOverLimit = false;
        // Each pass tests one grade and stores a snapshot of the scratch state for it. It then
        // moves up until the checkers report nothing or the max grade is hit.
        while (true)
        {
            EquipUpgradeInfo upgradeInfo = new EquipUpgradeInfo();
            int total = 0;
            int matchTotal = 0;

            for (byte i = 0; i <= Info.Item.maxEquipIdx; ++i)
            {
                // A slot at full step resets the running grade total to -1 before later slots add
                // to it.
                if (matchEquipInfo[i].m_bySmeltingStep == SMELT_STEP_MAX)
                    matchTotal = -1;
                // Only slots below the tested grade are checked for a grade-up from the grade
                // before it.
                if (matchEquipInfo[i].m_bySmeltingGrade >= iBaseUpgGrade)
                    continue;
                matchTotal += Info.Checker_EquipSmelt(JDict.EConsumeItemType.eSmeltingGrade, Info.curSelViewUnitUID, i, false, iBaseUpgGrade - 1, false, matchSlotIdxList, matchEquipInfo, matchMatUsedList);
            }

            for (byte i = 0; i <= Info.Item.maxEquipIdx; ++i)
            {
                // The step checker runs for every slot at the tested grade, sharing the same
                // scratch lists.
                total += Info.Checker_EquipSmelt(JDict.EConsumeItemType.eSmeltingStep, Info.curSelViewUnitUID, i, false, iBaseUpgGrade, false, matchSlotIdxList, matchEquipInfo, matchMatUsedList);
            }

            // Nothing is possible at this grade, so step back to the last stored grade (not below
            // 0) and stop.
            if (total == 0 && matchTotal == 0)
            {
                if (iBaseUpgGrade > 0)
                    --iBaseUpgGrade;
                break;
            }
            // Above the start grade, a grade total of zero or less also ends the search one grade
            // back.
            if (UpgSmeltingGrade < iBaseUpgGrade && matchTotal <= 0)
            {
                --iBaseUpgGrade;
                break;
            }

            // duplicate match object.
            foreach (var equipInfo in matchEquipInfo)
            {
                JClass.JEquipmentInfo copyEquipInfo = new JClass.JEquipmentInfo();
                copyEquipInfo.m_byIdx = equipInfo.Value.m_byIdx;
                copyEquipInfo.m_bySmeltingStep = equipInfo.Value.m_bySmeltingStep;
                copyEquipInfo.m_bySmeltingGrade = equipInfo.Value.m_bySmeltingGrade;
                upgradeInfo.dictEquipInfo.Add((byte)copyEquipInfo.m_byIdx, copyEquipInfo);
            }

            // A grade beyond the max is stored as the max, and the loop ends after this pass.
            if (iBaseUpgGrade > Info.Item.maxSlemtingGrade)
            {
                iBaseUpgGrade = Info.Item.maxSlemtingGrade;
                bmaxOverLimit = true;
            }
            upgradeInfo.upgradeGrade = iBaseUpgGrade;

            // Any existing entry for this grade is replaced.
            if (m_dictUpgradeEquipInfo.ContainsKey(iBaseUpgGrade))
                m_dictUpgradeEquipInfo.Remove(iBaseUpgGrade);
            m_dictUpgradeEquipInfo.Add(iBaseUpgGrade, upgradeInfo);

            if (bmaxOverLimit) break;
            
            ++iBaseUpgGrade;
        }        

        // The slider spans the start grade to the last grade reached, with both ends capped at
        // maxSlemtingGrade.
        int iScrollMinSize = Mathf.Min(UpgSmeltingGrade, Info.Item.maxSlemtingGrade);
        int iScrollMaxSize = Mathf.Min(iBaseUpgGrade, Info.Item.maxSlemtingGrade);
        scScrollBar.SetScrollMinMaxValue(iScrollMinSize, iScrollMaxSize, 1, true);
    }
    #endregion
}
