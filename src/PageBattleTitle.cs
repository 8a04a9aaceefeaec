/*
 * Shows the animated battle title page (result word, stars, clear time, score, tapes and
 * decoration), queues the rewards earned in the battle and wires up the command buttons. The
 * mode-specific Set…Reward methods pick the title word, fill listRwdID through the AddReward…
 * helpers, set up the buttons, and end by calling StartTitle. StartTitle's coroutine waits its
 * delay, initializes every animation and sets timeToStart. From then on Update advances all
 * animations each frame, turns queued rewards one at a time into RewardElt components, and shows
 * the enabled buttons once the queue is empty. The shared hide flag decides whether the page plays
 * out and then destroys itself: Setup and SetWord set it, and buttons, stars, time and score clear
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

using JClass;
using JDict;
using FenviDex;

public class PageBattleTitle : Page
{
	#region Reward

	/// <summary>
	/// Queues a gold entry whose amount is the already-computed gain. It is not merged with earlier
	/// gold entries, so two calls give two separate reward elements.
	/// </summary>
	public void AddRewardGold( int amount )
	{
		listRwdID.Add(new RewardID(RewardCategory.ChestGold, amount));
	}

	public void AddRewardCubic( int amount )
	{
		listRwdID.Add(new RewardID(RewardCategory.ChestCubic, amount));
	}
	
	public void AddRewardMaterial( int material_type, int amount )
	{
		listRwdID.Add(new RewardID(RewardCategory.ChestMaterial, material_type, amount));
	}

	public void AddRewardGuildWar( int material_type, int amount, string desc, bool both_left )
	{
		listRwdID.Add(new RewardID(RewardCategory.GuildWar, material_type, amount, desc, both_left));
	}

	/// <summary>
	/// Reuses RewardID's generic fields for LenusScore. unitID goes into material_type, add_score
	/// into amount, and bonus_score into rate_s. The isMe flag is stored in both_left, which later
	/// picks the left or right display clip.
	/// </summary>
	public void AddRewardLenusScore( int unitID, int add_score, float bonus_score, string nick, bool isMe = false )
	{
		listRwdID.Add(new RewardID(RewardCategory.LenusScore, unitID, add_score, bonus_score, nick, isMe));
	}

	/// <summary>
	/// Keeps at most one LenusPoint entry in the queue. A second call is ignored even if its amount
	/// differs.
	/// </summary>
	public void AddRewardLenusPoint( int add_point )
	{
		if (listRwdID.Find((obj)=>obj.cat==RewardCategory.LenusPoint) != null)
			return;

		listRwdID.Add(new RewardID(RewardCategory.LenusPoint, add_point));
	}
	
	/// <summary>
	/// Packs both counts into one int as winCount*10 + loseCount. For example, 3 wins and 2 losses
	/// store 32. changeScore goes into rate_s and unitID into material_type. The packing only stays
	/// unambiguous while loseCount is below 10.
	/// </summary>
	public void AddRewardArena( int unitID, int winCount, int loseCount, float changeScore, string nick, bool both_left )
	{
		listRwdID.Add(new RewardID(RewardCategory.Arena, unitID, winCount*10 + loseCount, changeScore, nick, both_left));
	}

	/// <summary>
	/// Groups item slots at most three to an entry, so several items share one reward element.
	/// Entries with three or more slots are skipped, and the loop keeps the last ChestItem entry
	/// that still has room. The first item makes a new entry, the second and third join it, and the
	/// fourth starts a new one. The new slot is returned so the caller can fill in what it shows.
	/// </summary>
	public DynamicSlot AddRewardItem()
	{
		// find item category which has empty slot.
		RewardID id = null;
		foreach (RewardID it in listRwdID)
		{
			if (it.cat != RewardCategory.ChestItem)
				continue;

			if (it.listSlot.Count > 2)
				continue;

			id = it;
		}

		// The slot is created inactive under trSlots. Its owning reward element takes it over once
		// the entry is dequeued in Update.
		DynamicSlot slot = _MakeDynamicSlot();

		if (id == null)
			listRwdID.Add(new RewardID(slot));
		else
			id.listSlot.Add(slot);
		// Slots shown in the result are display-only, so clicks are switched off. Only the tooltip
		// is kept.
		slot.SetBtnEnable(false);
		TooltipCreator.Add(slot, false);

		return slot;
	}
	
	public void AddRewardUserExp( int exp, float rateS, float rateE )
	{
		listRwdID.Add(new RewardID(RewardCategory.UserExp, exp, rateS, rateE));
	}
	
	/// <summary>
	/// Packs up to three units per UnitsExp entry, using the same last-entry-with-room search as
	/// AddRewardUnitExp's item counterpart. The four parallel lists (units, start rates, end rates,
	/// exp amounts) must stay the same length, because they are indexed together per unit.
	/// </summary>
	public void AddRewardUnitExp( DictUnitInfo info, int exp, float rateS, float rateE )
	{
		// find item category which has empty slot.
		RewardID id = null;
		foreach (RewardID it in listRwdID)
		{
			if (it.cat != RewardCategory.UnitsExp)
				continue;

			if (it.listUnits.Count > 2)
				continue;

			id = it;
		}

		if (id == null)
			listRwdID.Add(new RewardID(info, exp, rateS, rateE));
		else
		{
			id.listUnits.Add(info);
			id.listUnitRateS.Add(rateS);
			id.listUnitRateE.Add(rateE);
			id.listUnitExpAmount.Add(exp);
		}
	}

	/// <summary>
	/// Works like AddRewardUnitExp but for UnitsHP, filling only the units and rate lists.
	/// listUnitExpAmount stays empty for HP entries.
	/// </summary>
	public void AddRewardUnitHP( DictUnitInfo info, float rateS, float rateE )
	{
		// find item category which has empty slot.
		RewardID id = null;
		foreach (RewardID it in listRwdID)
		{
			if (it.cat != RewardCategory.UnitsHP)
				continue;

			if (it.listUnits.Count > 2)
				continue;

			id = it;
		}

		if (id == null)
			listRwdID.Add(new RewardID(info, rateS, rateE));
		else
		{
			id.listUnits.Add(info);
			id.listUnitRateS.Add(rateS);
			id.listUnitRateE.Add(rateE);
		}
	}
	
	// Private zone ///////////////////////////////////////////////

	public Transform		trSlots;

	/// <summary>
	/// Running counter that makes each reward element's GameObject name unique across the page's
	/// lifetime.
	/// </summary>
	private int				cntSlot;
	/// <summary>
	/// Counts ChestItem reward entries started so far. Each gets its own "RwdClipItemNN" holder
	/// created on the fly.
	/// </summary>
	private int				cntClip;
	/// <summary>
	/// Numbers the dynamic slot clones as Item00, Item01, and so on, in creation order.
	/// </summary>
	private int				cntDynamic;

	/// <summary>
	/// FIFO queue of pending rewards. Update removes index 0 each time it starts one, and
	/// StartTitle reads its count to decide whether a reward tape is shown.
	/// </summary>
	private List<RewardID>	listRwdID = new List<RewardID>();
	/// <summary>
	/// Reward elements already started, in start order. Update waits on the last one's IsOverTime
	/// before starting the next, and new elements shift the older ones.
	/// </summary>
	private List<RewardElt>	listRwdAcc = new List<RewardElt>();

	// dynamic
	private DynamicSlot _MakeDynamicSlot()
	{
		// Clones the shared "dynamicslot" prefab from the UI container and forces it to a 100×100
		// size under the current anchors.
		GameObject prefab = UIContainer.single.Get("dynamicslot");
		GameObject cloned = (GameObject)GameObject.Instantiate(prefab);
		cloned.name = "Item" + cntDynamic.ToString("00");
		cloned.SetActive(false);
		++cntDynamic;
		cloned.transform.SetParent(trSlots);
		RectTransform rtr = (RectTransform)cloned.transform;
		rtr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100);
		rtr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100);

		return cloned.GetComponent<DynamicSlot>();
	}

	/// <summary>
	/// Turns one queued RewardID into a RewardElt on a new child of trReward. Every element already
	/// shown is told the new total count (Count + 1) and whether more than four are on screen, so
	/// the layout can make room. The category selects both the display clip name and the RewardElt
	/// subclass.
	/// </summary>
	private void _StartReward( RewardID id )
	{
		RewardCategory cat = id.cat;

		foreach (RewardElt it in listRwdAcc)
			it.Shift(listRwdAcc.Count + 1, (listRwdAcc.Count > 4));

		// The "Reward" name is replaced just below by the "Slot" name from cntSlot.
		GameObject goSub = new GameObject("Reward" + listRwdAcc.Count.ToString("00"));
		goSub.layer = 13;

		goSub.name = "Slot" + cntSlot.ToString("000");
		++cntSlot;
		goSub.transform.parent = trReward;
		
		string name = string.Empty;
		// Maps the category to the suffix of an existing "RwdClip…" child under this page.
		// ChestMaterial uses the switch on material_type (0 DragonCoin through 4 EternityForest).
		// A type outside 0–4 leaves the name empty, so trGUI is not assigned. The guild war and
		// score categories use both_left to choose the _L or _R clip.
		if (id.cat == RewardCategory.ChestGold)
			name = "Gold";
		else if (id.cat == RewardCategory.ChestCubic)
			name = "Cubic";
		else if (id.cat == RewardCategory.ChestMaterial)
			switch (id.material_type)
			{
			case 0: name = "DragonCoin"; break;
			case 1: name = "Abyss"; break;
			case 2: name = "Candle"; break;
			case 3: name = "Letti"; break;
			case 4: name = "EternityForest"; break;
			}
		else if (id.cat == RewardCategory.UserExp)
			name = "UserLv";
		else if (id.cat == RewardCategory.UnitsHP)
			name = "UnitsHP";
		else if (id.cat == RewardCategory.UnitsExp)
			name = "UnitsExp";
		else if (id.cat == RewardCategory.GuildWar)
			name = id.both_left ? "GuildWar_L" : "GuildWar_R";
		else if (id.cat == RewardCategory.LenusScore ||
				 id.cat == RewardCategory.Arena)
			name = id.both_left ? "LenusScore_L" : "LenusScore_R";
		else if (id.cat == RewardCategory.LenusPoint)
			name = "LenusPoint";
		else if (id.cat == RewardCategory.ChestItem)
		{
			// ChestItem entries have no prebuilt clip, so a half-scale, inactive "RwdClipItemNN"
			// holder is created under this page's transform. The FindChild lookup below then finds
			// it by the same name.
			name = "Item" + cntClip.ToString("00");

			GameObject goItem = new GameObject("RwdClip" + name);
			goItem.transform.SetParent(transform);
			goItem.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
			goItem.transform.localPosition = Vector3.zero;
			goItem.AddComponent<RectTransform>();

			goItem.layer = 5;
			goItem.SetActive(false);

			++cntClip;
		}

		RewardElt goal;

		if (id.cat == RewardCategory.UserExp)
			goal = goSub.AddComponent<RewardEltUserLv>();
		else if (id.cat == RewardCategory.UnitsHP ||
				 id.cat == RewardCategory.UnitsExp)
			goal = goSub.AddComponent<RewardEltUnits>();
		else if (id.cat == RewardCategory.GuildWar)
		{
			goal = goSub.AddComponent<RewardEltGuildWar>();

			// MOVE_END_POS_RATE and reverse_showing are set only for the two side-by-side
			// categories. They place the left and right panels apart, and both_left mirrors the
			// right-hand one.
			goal.MOVE_END_POS_RATE = 0.4f;

			goal.reverse_showing = id.both_left;
		}
		else if (id.cat == RewardCategory.LenusScore ||
				 id.cat == RewardCategory.Arena)
		{
			goal = goSub.AddComponent<RewardEltLenusScore>();

			((RewardEltLenusScore)goal).isArena = id.cat == RewardCategory.Arena;

			goal.MOVE_END_POS_RATE = 0.3f;

			goal.reverse_showing = id.both_left;
		}
		else if (id.cat == RewardCategory.LenusPoint)
			goal = goSub.AddComponent<RewardEltLenusPoint>();
		else
			goal = goSub.AddComponent<RewardEltChest>();

		// idxOrder is the element's position in listRwdAcc at creation. In both_showing mode
		// nothing is added to that list, so every element gets 0.
		goal.category	= cat;
		goal.idxOrder	= listRwdAcc.Count;
		goal.trCam		= cam.transform;
		if (!string.IsNullOrEmpty(name))
			goal.trGUI = transform.FindChild("RwdClip" + name);

		goal.rid = id;

		// In both_showing (versus) mode the element is not tracked. listRwdAcc stays empty, so
		// Update starts every queued reward on consecutive frames instead of waiting for the
		// previous one to finish.
		if (!both_showing)
			listRwdAcc.Add(goal);
	}

	#endregion

	#region TitleScore

	public Text						txtScore;
	public CanvasGroup				cgScore;
	public CanvasGroup				cgBestScoreMark;

	/// <summary>
	/// Final score to count up to. Zero disables the score display, because _init_score returns
	/// early.
	/// </summary>
	private int						score;
	/// <summary>
	/// Unscaled time when the score starts to fade in and count. Zero means the score animation is
	/// inactive.
	/// </summary>
	private float					timeToClearScore;
	/// <summary>
	/// Accumulates unscaled frame time so the counting tick sound plays every CLEAR_SOUND_GAP
	/// seconds instead of every frame.
	/// </summary>
	private float					timeToSoundGapScore;

	/// <summary>
	/// Prepares the score counter: it hides its parent, zeroes the text and alphas, and schedules
	/// the count to begin CLEAR_SHOW_TIME (1 s) later. It also moves and stretches the first tape,
	/// matching what _init_time does, so the tape frames the numbers.
	/// </summary>
	private void _init_score()
	{
		if (score == 0)
			return;

		if( txtScore == null )
		{
			Debug.LogWarning("PageBattleTitle has no TimeUI");
			return;
		}

		txtScore.transform.parent.gameObject.SetActive(false);

		txtScore.text = "0";
		cgScore.alpha = 0;
		cgBestScoreMark.alpha = 0;

		timeToClearScore = Time.unscaledTime + CLEAR_SHOW_TIME;

		mrTapes[0].transform.localPosition = new Vector3(0f, 25f, 130f);
		mrTapes[0].transform.localScale = new Vector3(1.9f, 2f, 0.7f);
	}

	/// <summary>
	/// Fades the score in over CLEAR_FADING_TIME (0.3 s) and counts it up linearly over
	/// CLEAR_COUNT_TIME (1.2 s). For example, a score of 1000 with 0.6 s elapsed shows round(1000 ×
	/// 0.5) = 500. While counting, "countfast" plays about every 0.07 s. Subtracting the gap,
	/// rather than resetting to zero, keeps the tick rhythm steady.
	/// </summary>
	private void _update_score()
	{
		if (timeToClearScore == 0f)
			return;
		
		float elapsed = Time.unscaledTime - timeToClearScore;
		if (elapsed < 0)
			return;

		float alphaRate = 1f;
		if (elapsed < CLEAR_FADING_TIME)	
			alphaRate = Mathf.Min(1f, elapsed / CLEAR_FADING_TIME);

		// While hide is set, the alpha is forced to 0 on every frame where it differs from the
		// computed rate, so a hiding title never shows the score.
		if (cgScore.alpha != alphaRate)
			cgScore.alpha = hide ? 0 : alphaRate;

		if (!txtScore.transform.parent.gameObject.activeSelf)
			txtScore.transform.parent.gameObject.SetActive(true);

		float countTimeRate = Mathf.Clamp(elapsed / CLEAR_COUNT_TIME, 0f, 1f);

		int currentScore = Mathf.RoundToInt(score * countTimeRate);

		if (countTimeRate < 1f)
		{
			timeToSoundGapScore += Time.unscaledDeltaTime;
			if (timeToSoundGapScore > CLEAR_SOUND_GAP)
			{
				ContainerSys.SoundContainer.single.Play("countfast", 1.2f);
				timeToSoundGapScore -= CLEAR_SOUND_GAP;
			}
		}

		if (txtScore.text != currentScore.ToString())
			txtScore.text = currentScore.ToString();
	}

	#endregion

	#region Title Text

	/// <summary>
	/// Last PageBattleTitle to be enabled. It is cleared in OnDestroy only if it still points to
	/// this instance.
	/// </summary>
	public static PageBattleTitle	obj;

	public Camera					cam;
	
	public CanvasGroup				cgDeco;
	public Image					imgDecoC;
	public Image					imgDecoL;
	public Image					imgDecoR;
	
	public Renderer					shadowRenderer;
	
	/// <summary>
	/// Removes every other title page currently showing a word other than "Victory" or "Lose" (for
	/// example a "Start" title), popping it from PageMgr and destroying its parent root. Pages with
	/// an empty word are skipped, which covers this page when Setup has not yet run on it, so this
	/// runs before Setup.
	/// </summary>
	private void _find_start_page_destroy()
	{
		PageBattleTitle[] others = FindObjectsOfType<PageBattleTitle>();

		for (int idx = 0; idx < others.Length; ++idx)
		{
			if (string.IsNullOrEmpty(others[idx].word))
				continue;

			if (others[idx].word == "Victory" ||
				others[idx].word == "Lose")
				continue;

		    PageMgr.RemoveTop(others[idx]);
			Destroy(others[idx].transform.parent.gameObject);
		}
	}
	
	/// <summary>
	/// Common result setup: it clears leftover title pages, shows "Victory" with the elapsed battle
	/// time or "Lose", and clears hide so the page stays up. It returns bSuccess so callers can add
	/// rewards only on a win.
	/// </summary>
	private bool _set( bool bSuccess, bool bShowTime = true )
	{
		_find_start_page_destroy();

		if( bSuccess )
		{
			Setup("Victory");
			
			// Setting time only when for success mode
			if( bShowTime && World.single != null )
				SetupTime((int)World.single.GetElapsed());
		}
		else
			Setup("Lose");
		// Setup set hide; clearing it here keeps a result page on screen instead of letting it
		// fade out by itself.
		hide = false;

		return bSuccess;
	}

	/// <summary>
	/// nExp is the new total account exp, compared against the stored value. expEnd adds the number
	/// of levels gained so the bar can run past 1. For example, a start ratio of 0.8 at level 5 and
	/// 0.3 at level 6 gives expEnd = 1.3. No entry is queued unless exp grew.
	/// </summary>
	private void _set_account_exp( int nExp )
	{
		int exp = nExp - Info.jAccountInfo.m_nExp;
		
		float expStart	= Info.GetAccountExpRatio(Info.jAccountInfo.m_nExp);
		float expEnd	= Info.GetAccountExpRatio(nExp);

		int levelUp = Info.Account.GetAccountLv(nExp) - Info.Account.GetAccountLv(Info.jAccountInfo.m_nExp);
		expEnd += levelUp;

		if (exp > 0)
			AddRewardUserExp(exp, expStart, expEnd);
	}

	/// <summary>
	/// With bComp, nGold is the new total and the gain is its difference from the stored account
	/// gold. Without it, nGold is already the gain. Zero or negative results queue nothing.
	/// </summary>
	private void _set_gold( int nGold, bool bComp = true )
	{
		int gold = nGold;
		if( bComp )
			gold = nGold - Info.jAccountInfo.m_nGold;

		if (gold > 0)
		{
			AddRewardGold(gold);
		}
	}

	private void _set_cubic( int nCubic, bool bComp = true )
	{
		int cubic = nCubic;
		if( bComp )
			cubic = nCubic - Info.jAccountInfo.m_nCubic;
		
		if (cubic > 0)
		{
			AddRewardCubic(cubic);
		}
	}

	private void _set_material( int type, int amount )
	{
		AddRewardMaterial(type, amount);
	}

	/// <summary>
	/// Whole units are shown as a count-1 slot carrying their upgrade step.
	/// </summary>
	private void _set_unit( JUnitInfo info )
	{
		DynamicSlot slot = AddRewardItem();
		slot.SetUnitID((short)info.m_sUnitID, 1, (byte)info.m_byUpgStep);
	}

	/// <summary>
	/// Piece rewards use the same unit or item slot with showPiece set before the ID, so the slot
	/// is drawn as a piece.
	/// </summary>
	private void _set_unit_piece( short id, int count )
	{
		DynamicSlot slot = AddRewardItem();
		slot.showPiece = true;
		slot.SetUnitID(id, count);
	}

	private void _set_item( short id, int count )
	{
		DynamicSlot slot = AddRewardItem();
		slot.SetItemID(id, count);
		slot.AddNeedItemAlarmIcon(id, 30f);
	}

	private void _set_item_piece( short id, int count )
	{
		DynamicSlot slot = AddRewardItem();
		slot.showPiece = true;
		slot.SetItemID(id, count);
		slot.AddNeedItemAlarmIcon(id, 30f);
	}

	private void _set_consumeitem( short id, int count )
	{
		DynamicSlot slot = AddRewardItem();
		slot.SetConsumeItemID(id, count);
	}

	private void _set_spiritstone( short id, int count )
	{
		DynamicSlot slot = AddRewardItem();
		slot.SetSpiritStoneID(id, count);
	}

	private void _set_money( EMoneyType eType, int amount )
	{
		DynamicSlot slot = AddRewardItem();
		slot.SetETC(eType, amount);
	}

	/// <summary>
	/// Queues whole units from the drop first, then the entries that Info.ArrangeItemList fills
	/// into randomList. Only the five reward types handled in the switch produce slots; any other
	/// type in the list is left out of the display.
	/// </summary>
	private void _set_drop( JDropInfo drop )
	{
		foreach( JUnitInfo hero in drop.m_listUnitInfo )
		{
			_set_unit(hero);
		}

		List<JResultRandomBoxInfo> randomList = new List<JResultRandomBoxInfo>();
		Info.ArrangeItemList(ref randomList, drop, false);

		for (int i = 0; i < randomList.Count; ++i)
		{
			switch ((ERandomBoxRewardType)randomList[i].m_byRewardType)
			{
				case ERandomBoxRewardType.eUnitPiece:
					_set_unit_piece(randomList[i].m_sRewardID, randomList[i].m_nCount);
					break;
				case ERandomBoxRewardType.eItem:
					_set_item(randomList[i].m_sRewardID, randomList[i].m_nCount);
					break;
				case ERandomBoxRewardType.eItemPiece:
					_set_item_piece(randomList[i].m_sRewardID, randomList[i].m_nCount);
					break;
				case ERandomBoxRewardType.eConsumeItem:
					_set_consumeitem(randomList[i].m_sRewardID, randomList[i].m_nCount);
					break;
				case ERandomBoxRewardType.eSpiritStone:
					_set_spiritstone(randomList[i].m_sRewardID, randomList[i].m_nCount);
					break;
			}
		}
	}
	
	/// <summary>
	/// unitExp maps a unit UID to its new total exp. UIDs missing from the account's unit
	/// dictionary, or whose unit ID has no dictionary info, are skipped. Start and end ratios are
	/// computed as in _set_account_exp, with the level difference added to the end, and only units
	/// that actually gained exp are queued.
	/// </summary>
	private void _set_unit_exp( Dictionary<long, int> unitExp )
	{
		foreach( KeyValuePair<long, int> pair in unitExp )
		{
			if( !Info.jAccountInfo.m_dictUnit.ContainsKey(pair.Key) )
				continue;
			
			short id = (short)Info.jAccountInfo.m_dictUnit[pair.Key].m_sUnitID;
			DictUnitInfo info = Info.Unit.Get(id);
			if( info == null )
				continue;

			int exp = (int)Info.jAccountInfo.m_dictUnit[pair.Key].m_nUnitExp;
			int add = pair.Value - exp;
			
			float expStart	= Info.GetUnitExpRatio(exp);
			float expEnd	= Info.GetUnitExpRatio(pair.Value);
		
			int levelUp = Info.Unit.GetUnitLv(pair.Value) - Info.Unit.GetUnitLv(exp);
			expEnd += levelUp;

			if (add > 0)
				AddRewardUnitExp(info, add, expStart, expEnd);
		}
	}

	/// <summary>
	/// Builds HP bars for the heroes of the current battle. The start rate comes from
	/// Info.dictUnitHPRatio, keyed by unit UID, and the end rate is the hero's current HP rate.
	/// Heroes without a recorded start rate are skipped, so nothing is shown when the dictionary is
	/// empty.
	/// </summary>
	private void _set_unit_hp()
	{
		if (World.single == null)
			return;

		if (World.single.heroes == null)
			return;

		for (int i = 0; i < World.single.heroes.Length; ++i)
		{
			UnitBattle unit = World.single.heroes[i];
			if (unit == null)
				continue;

			float rateStart;
			if (!Info.dictUnitHPRatio.TryGetValue(unit.unitInfo.m_nUnitUID, out rateStart))
				continue;

			float rateEnd = unit.GetCurHPRate(null, false);
			
			AddRewardUnitHP(unit.info, rateStart, rateEnd);
		}
	}

	/// <summary>
	/// Variant for skipped labyrinth battles. It reads the start and end HP rates recorded by the
	/// skip page instead of live heroes. An entry with unitID -1 is treated as an empty position.
	/// </summary>
	private void _set_unit_hp_lby_skip()
	{
		if (PageLabyrinthBattleSkip.obj == null)
			return;
		
		for (int i = 0; PageLabyrinthBattleSkip.obj.skipHPChanges.Length > i; ++i)
		{
			short unitID = PageLabyrinthBattleSkip.obj.skipHPChanges[i].unitID;
			if (unitID == -1)
				continue;

			DictUnitInfo info = Info.Unit.GetUnit(unitID);
			if (info == null)
				continue;
			
			float rateStart = PageLabyrinthBattleSkip.obj.skipHPChanges[i].rateS;
			float rateEnd	= PageLabyrinthBattleSkip.obj.skipHPChanges[i].rateE;

			AddRewardUnitHP(info, rateStart, rateEnd);
		}
	}

	public UIColorAnim groupAddPoint;

	/// <summary>
	/// Fills the floating "+N" badge with the currency icon and amount, then fades it in.
	/// WaitFadeIn is handed the main command button, which Update activates only after all rewards
	/// are shown.
	/// </summary>
	private void _set_add_point( EMoneyType eType, int nGetPoint, short sID = -1 )
	{
		Image image = groupAddPoint.transform.CHILD<Image>("Icon");
		image.sprite = ContainerSys.TexContainer.single.GetSprite(MoneyInfo.GetIconName(eType, sID));

		Text textAddPoint = groupAddPoint.transform.CHILD<Text>("Point");
		textAddPoint.text = " +" + nGetPoint.ToString();

		groupAddPoint.gameObject.SetActive(true);

		groupAddPoint.WaitFadeIn(btnCommand[0].gameObject, 0.6f);
	}

	/// <summary>
	/// Stops the main hero's forced movement and, outside tutorials, starts the win or lose music
	/// through a coroutine that waits for the camera.
	/// </summary>
	void SetForReward( bool win )
	{
		if (World.mainHero != null)
			World.mainHero.mustMoving = false;

		if (World.single != null && !World.single.isTutorial)
			StartCoroutine(_WaitAndPlayMusic(win ? "win" : "lose"));
	}
	
	/// <summary>
	/// Holds the music while the main camera's FieldCamera is in Finalize mode. Without a main
	/// camera or FieldCamera the loop is skipped and the music plays at once.
	/// </summary>
	private IEnumerator _WaitAndPlayMusic( string music )
	{
		FieldCamera fc = null;
		if (Camera.main)
			fc = Camera.main.GetComponent<FieldCamera>();

		while (fc)
		{
			if (fc.mode != FieldCamera.Mode.Finalize)
				break;

			yield return null;
		}

		ContainerSys.MusicContainer.single.Play(music);
	}

	/////////////////////////////////////////////////////////
	/// 던전

	public void SetDunReward( bool bSuccess, byte byStar, int nExp, int nGold, JDropInfo jDrop, Dictionary<long, int> unitExp )
	{
		// For playing
		if( _set(bSuccess) )
		{
			// 별갯수
			SetupStar(byStar);
			// 골드
			_set_gold(nGold);
			// 경험치
			_set_account_exp(nExp);
			// 아이템
			_set_drop(jDrop);
			// 캐릭터 경험치
			_set_unit_exp(unitExp);
		}
		
		// Dungeon result: stars, gold, account exp, drops and unit exp are queued only on a win.
		// The back button is always added and tagged so tutorials can target it.
		Button btn = AddButton(STR.Get("UI0770"));
		btn.onClick.AddListener(()=>
		{
			PageMgr.obj.ExcuteCommand("back_scene");
		});
		btn.gameObject.AddComponent<TutorialTag>().SetTag("BtnDunBack");	// Dungeon

		SetForReward(bSuccess);
		StartTitle(0);
	}

	/// <summary>
	/// Decides whether the retry button appears. For IDs up to 1000 it requires m_sTopAdvDunID - 1
	/// &gt;= 3, except when that value is 9 while dungeon 10 is selected. Higher IDs require
	/// m_sTopEliteDunID &gt;= 1001. For example, top 5 on dungeon 2 gives 4 &gt;= 3, so the button
	/// is shown. On a win the next-zone button is added too if the next ID is playable.
	/// </summary>
	public void CheckAddButtonEx( bool bSuccess )
	{
		bool check = false;
		if (Info.curSelectedDunID <= 1000)
		{
			// 다음 던전에 대한 버튼 생성
			if (Info.jAccountInfo.m_sTopAdvDunID - 1 >= 3)
			{
				if (Info.jAccountInfo.m_sTopAdvDunID - 1 == 9 && Info.curSelectedDunID == 10)
					;
				else
					check = true;
			}
		}
		else if (Info.jAccountInfo.m_sTopEliteDunID >= 1001)
			check = true;

		if (World.single != null && check)
		{
			Button btn = AddButtonEx(STR.Get("UI0362"));
			btn.onClick.AddListener(()=>
			{
				World.single.Restart();
			});

			if (bSuccess && Info.CheckPlayableDungeon((short)(Info.curSelectedDunID+1)))
			{
				btn = AddButtonEx2(STR.Get("UI0767"));	// next zone
				btn.onClick.AddListener(()=>
				{
					World.single.NextStart();
				});
			}
		}
	}

	/////////////////////////////////////////////////////////
	/// 결투장

	public void SetArenaReward( bool bSuccess, bool bNextArena, int nGetPoint = 0 )
	{
		// For playing
		_set(bSuccess);
		// Versus results show "VS" after 2 s and set both_showing. This lets left and right reward
		// panels appear together and keeps the lose description hidden.
		SetWord("VS", 2f);
		both_showing = true;

		Button btn = AddButton(STR.Get("UI0770"));
		// Mid-series arena: the round counter advances now, before the player chooses. The button
		// is relabeled and auto-advances after the rewards. Its first listener cancels the pending
		// auto-next so a manual click and the coroutine do not both navigate.
		if( bNextArena )
		{
			Info.byCurArenaRound++;
			btn.onClick.AddListener(()=>
			{
				StopAutoNext();
			});
			btn.onClick.AddListener(()=>
			{
				PageMgr.obj.ExcuteCommand(">BattleTeam");
			});
			btn.CHILD<Text>("Text").text = STR.Get("UI0227");
			AutoNext();
		}
		else
		{
			_set_add_point(EMoneyType.eArenaPoint, nGetPoint);

			btn.onClick.AddListener(()=>
			{
				StopAutoNext();
			});
			btn.onClick.AddListener(()=>
			{
				JNetClient.Obj.ArenaList_REQ();
			});
		}

		SetForReward(bSuccess);
		StartTitle(0f);

		// After the final arena round, auto battle still moves on by itself. Passing true makes
		// _auto_next request the arena list instead of returning to team selection.
		if (!bNextArena)
		{
			if (Info.autoBattleInfo.m_bAuto)
				AutoNext(true);
		}

		Info.UpdateGoogleAchieve(EGSAchieve.eArenaPlay, 1);
	}

	/// <summary>
	/// Keeps the coroutine handle so StopAutoNext can cancel it. A second call overwrites the
	/// handle, and only the newest coroutine can then be stopped.
	/// </summary>
	private void AutoNext( bool finishArena = false )
	{
		coroutineAutoNext = StartCoroutine(_auto_next(finishArena));
	}

	public void StopAutoNext()
	{
		if (coroutineAutoNext == null)
			return;
		
		StopCoroutine(coroutineAutoNext);
		coroutineAutoNext = null;
	}
	
	private Coroutine coroutineAutoNext;
	/// <summary>
	/// Waits until Update has shown the main button, which happens only after every queued reward
	/// has started. It then waits REWARD_SHOW_TIME (1.8 s) and issues the next request or page
	/// command for the current world type. Types not listed in the switch do nothing. For Battle
	/// worlds, only the HeltantDef auto-battle type sends a request.
	/// </summary>
	private IEnumerator _auto_next( bool finishArena )
	{
		while (!btnCommand[0].gameObject.activeSelf)
			yield return null;

		yield return new WaitForSeconds(REWARD_SHOW_TIME);

		if (World.single != null)
		{
			switch (World.single.m_eWorldType)
			{
				case World.Type.Arena:
					if (finishArena)
						JNetClient.Obj.ArenaList_REQ();
					else
						PageMgr.obj.ExcuteCommand(">BattleTeam");
					break;
				case World.Type.Battle:
					if( Info.autoBattleInfo.m_eType == JClass.EContentType.eHeltantDef )
						JNetClient.Obj.HeltantDefList_REQ();
					break;
				case World.Type.TWR_Arena:
				case World.Type.Skirmish:
					PageMgr.obj.ExcuteCommand(">BattleTeam");
					break;
				case World.Type.MineRob:
					JNetClient.Obj.MineGatherStateGet_REQ();
					break;
				case World.Type.LettiArena:
					JNetClient.Obj.LettiArena_List_REQ();
					break;
				case World.Type.PVP:
					JNetClient.Obj.LenusList_REQ();
					break;
				case World.Type.HeltantDef:
					JNetClient.Obj.HeltantDefList_REQ();
					break;
				case World.Type.Raid:
					JNetClient.Obj.BossList_REQ();
					break;
			}
		}

		// Clearing the handle on completion makes a later StopAutoNext call a no-op.
		coroutineAutoNext = null;
	}
	/////////////////////////////////////////////////////////
	/// 현자의 탑

	public void SetTowerReward( bool bSuccess, byte floor, JScoreInfo jTopScore, JScoreInfo jScore )
	{
		// For playing
		if( _set(bSuccess) )
		{
			// Tower win: hero HP bars plus the score, flagged as best when it beats the stored top
			// score. InitForEnter runs before curFloor is read, and on a loss floorTo equals the
			// current floor, so the same button re-enters it. For example, curFloor 4 after a win
			// gives floorTo 5.
			_set_unit_hp();
			SetupScore(jScore.m_nTotalScore, jTopScore.m_nTotalScore < jScore.m_nTotalScore );
		}
		
		PageTower.InitForEnter();
		byte floorTo = (byte)(PageTower.curFloor + (bSuccess ? 1 : 0));
		
		Button btn = AddButton(bSuccess && floorTo < Info.Tower.maxFloor ? STR.Get("UI0989") : STR.Get("UI0770"));	// Next Floor or Back
		btn.onClick.AddListener(()=>
		{
			JNetClient.Obj.TowerFloorEnter(floorTo);
		});

		if (bSuccess)
		{
			JDict.JDictTowerFloorInfo dictFloor = Info.Tower.GetFloorInfo(floor);
			if (dictFloor != null)
			{
				btn = AddButtonEx(STR.Get("UI0769"));
				btn.onClick.AddListener(()=>
				{
					_popup_score_result(jScore, jTopScore, dictFloor.m_jMaxScoreInfo);
				});
			}
		}

		SetForReward(bSuccess);
		StartTitle(0);
	}

	/////////////////////////////////////////////////////////
	/// 현자의 시험

	public void SetTowerArenaReward( bool bSuccess, bool bNextArena )
	{
		// For playing
		_set(bSuccess);
		// Same flow as the arena version but with the tower-arena round counter. When the series
		// ends, the button enters the next floor on a win or the current floor on a loss.
		SetWord("VS", 2f);
		both_showing = true;

		Button btn = AddButton(STR.Get("UI0770"));
		if( bNextArena )
		{
			Info.byCurTowerArenaRound++;
			btn.onClick.AddListener(()=>
			{
				StopAutoNext();
			});
			btn.onClick.AddListener(()=>
			{
				PageMgr.obj.ExcuteCommand(">BattleTeam");
			});
			btn.CHILD<Text>("Text").text = STR.Get("UI0227");
			AutoNext();
		}
		else
		{
			byte nextFloor = (byte)(PageTower.curFloor + (bSuccess ? 1 : 0));
			btn.onClick.AddListener(()=>
			{
				JNetClient.Obj.TowerFloorEnter(nextFloor);
			});
		}
		
		SetForReward(bSuccess);
		StartTitle(0f);

		Info.UpdateGoogleAchieve(EGSAchieve.eArenaPlay, 1);
	}


	/////////////////////////////////////////////////////////
	/// 던전

	public void SetAbyssReward( bool bSuccess, byte byStep, int nGold, int nGetAbyssPoint, JDropInfo jDrop )
	{
		// For playing
		if (_set(bSuccess))
		{
			// 골드
			_set_gold(nGold);
			// 아이템
			if (nGetAbyssPoint > 0)
			{
				// Abyss points are queued as material type 1, which _StartReward maps to the
				// "Abyss" clip. They are queued only if positive.
				_set_material(1, nGetAbyssPoint);
			}
			// 아이템
			_set_drop(jDrop);
			// Unit HP
			_set_unit_hp();
		}

		Button btn = AddButton(STR.Get("UI0770"));
		btn.onClick.AddListener(()=>
		{
			JNetClient.Obj.AbyssList_REQ();
		});

		SetForReward(bSuccess);
		StartTitle(0);

		Info.UpdateGoogleAchieve(EGSAchieve.eAbyssPlay, 1);
	}
	
	/////////////////////////////////////////////////////////
	/// 미궁의 미로

	public void SetLabyrinthReward( bool bSuccess, bool bDungeon, bool bSkip, JDropInfo jDrop = null, int nLabyrinthPoint = 0 )
	{
		// For playing
		if (_set(bSuccess, bDungeon))
		{
			// Inside the labyrinth dungeon the result shows HP changes, taken from the skip page
			// or from live heroes, and the clear time. Otherwise it shows labyrinth points as
			// material 0 plus drops, with no time. The button text and command follow the same
			// bDungeon and bSkip split, and the achievement counts only real, unskipped dungeon
			// fights.
			if (bDungeon)
			{
				// Unit HP
				if (bSkip)
					_set_unit_hp_lby_skip();
				else
					_set_unit_hp();
			}
			else
			{
				// Labyrinth Point
				_set_material(0, nLabyrinthPoint);
				// Drop
				_set_drop(jDrop);
			}
		}

		string btnText = bDungeon ? "UI0988" : (Info.IsLbyLastFloor(Info.labyrinthProg.lbyID) ? "UI0990" : "UI0989");
		Button btn = AddButton(STR.Get(btnText));	// Back - Field or Back - Main

		if (bDungeon)
		{
			if (bSkip)
			{
				btn.onClick.AddListener(() =>
				{
					PageLabyrinthBattleSkip.FinishSkip();
				});
			}
			else
			{
				btn.onClick.AddListener(()=>
				{
					PageMgr.obj.ExcuteCommand(">GreatMazeField");
				});
			}
		}
		else
		{
			btn.onClick.AddListener(()=>
			{
				PageMgr.obj.ExcuteCommand(">GreatMaze");
			});
		}

		SetForReward(bSuccess);
		StartTitle(0);

		if( bDungeon && !bSkip )
			Info.UpdateGoogleAchieve(EGSAchieve.eLabyrinthPlay, 1);
	}

	/////////////////////////////////////////////////////////
	/// 채굴장 습격

	public void SetMineRobReward( bool bSuccess, bool noGain, int nGold, int nCubic, JConsumeItemInfo jConsume, int nCandle )
	{
		// For playing
		if ( _set(bSuccess) && noGain == false )
		{
			// 골드
			if( nGold > 0 )
				_set_gold(nGold);
			// 컨슘 아이템
			else if( jConsume.m_sConsumeItemID != -1 )
				_set_consumeitem(jConsume.m_sConsumeItemID, jConsume.m_nConsumeItemCnt);
			// 큐빅
			if( nCubic > 0 )
				_set_cubic(nCubic, false);
		}

		// Labyrinth Point
		if (nCandle > 0)
			_set_material(2, nCandle);

		// Mine raid: on a win with gain, gold is shown if positive, and only otherwise the consume
		// item, when its ID is not -1. Cubic is already a gain, so the account comparison is
		// skipped. The material 2 entry is queued whenever nCandle is positive, independent of
		// success.
		Button btn = AddButton(STR.Get("UI0770"));
		btn.onClick.AddListener(()=>
		{
			StopAutoNext();
		});
		btn.onClick.AddListener(()=>
		{
			JNetClient.Obj.MineGatherStateGet_REQ();
		});

		SetForReward(bSuccess);
		StartTitle(0);

		// 자동전투일때 바로 다시 찾으러 감
		if( Info.mineRobAutoInfo.m_bAuto )
			AutoNext();
	}

	/////////////////////////////////////////////////////////
	/// Lenus

	public void SetLenusReward( bool bSuccess, int nGetPoint, bool bFriendly = false )
	{
		// For playing
		_set(bSuccess);
		// Lenus result with the point badge. StartTitle waits 0.2 s, and the achievement is
		// skipped for friendly matches.
		SetWord("VS", 2f);
		both_showing = true;

		Button btn = AddButton(STR.Get("UI0770"));
		btn.onClick.AddListener(()=>
		{
			JNetClient.Obj.LenusList_REQ();
		});
		
		_set_add_point(EMoneyType.eLenusPoint, nGetPoint);

		SetForReward(bSuccess);
		StartTitle(0.2f);

		if (!bFriendly)
			Info.UpdateGoogleAchieve(EGSAchieve.eLenusPlay, 1);

		if( Info.autoBattleInfo.m_bAuto )
			AutoNext();
	}

	public void SetLenusAIReward( bool bSuccess )
	{
		// For playing
		_set(bSuccess);
		// Lenus AI result offers two buttons, one to return to Lenus and one to start a new battle
		// with the selected party.
		SetWord("VS", 2f);
		both_showing = true;

		Button btn = AddButton(STR.Get("UI0770"));
		btn.onClick.AddListener(()=>
		{
			Info.EnterContentScene(EContentType.eLenus);
		});

		Button btnEx = AddButtonEx(STR.Get("UI0128"));
		btnEx.onClick.AddListener(()=>
		{
			Info.StartBattle(PartyType.LenusSelected);
		});

		SetForReward(bSuccess);
		StartTitle(0.2f);
	}
	
	/////////////////////////////////////////////////////////
	/// Guild War PVP

	public void SetGuildWarPVPReward( bool bSuccess )
	{
		// For playing
		_set(bSuccess);
		// No button is added. autoBack alone makes StartTitle show the dim shadow, and the
		// coroutine issues the guild war command after 2 s.
		SetForReward(bSuccess);
		StartTitle(0.2f);

		autoBack = true;

		StartCoroutine(_auto_back(2f, ">BattleGuildWar"));
	}
	
	private IEnumerator _auto_back( float delay, string cmd )
	{
		yield return new WaitForSeconds(delay);
		if (PageMgr.obj)
			PageMgr.obj.ExcuteCommand(cmd);
	}

	/////////////////////////////////////////////////////////
	/// GuildWar Team Match

	public void SetGuildWarReward( byte byResult, List<JContributeExtend> listRed, List<JContributeExtend> listBlue )
	{
		// For playing
		string resultTo = "Lose";
		// Maps the raw result byte to a title word, defaulting to "Lose" for unknown values. lose
		// is then cleared so the loss description never appears here.
		switch ((EGWarResult)byResult)
		{
			case EGWarResult.eWin:		resultTo = "Victory";	break;
			case EGWarResult.eDraw:		resultTo = "Draw";		break;
			case EGWarResult.eLose:		resultTo = "Lose";		break;
		}
		Setup(resultTo);
		SetWord("VS", 2f);
		both_showing = true;
		lose = false;

		int[] lv = new int[2];
		int[] score = new int[2];
		string[] name = new string[2] { string.Empty, string.Empty };

		// Team 1 puts its own guild on the left panel and team 2 puts the enemy on the left. For
		// any other team value the arrays keep level 0, score 0 and empty names. The two queued
		// GuildWar entries carry level, score and name for each side.
		if (Info.GuildWarManager.ownUser.m_byTeam == 1)
		{
			lv[0] = Info.GuildWarManager.own_guild.lv;
			score[0] = Info.GuildWarManager.own_guild.score;
			name[0] = Info.GuildWarManager.own_guild.name;

			lv[1] = Info.GuildWarManager.enemy_guild.lv;
			score[1] = Info.GuildWarManager.enemy_guild.score;
			name[1] = Info.GuildWarManager.enemy_guild.name;
		}
		else if (Info.GuildWarManager.ownUser.m_byTeam == 2)
		{
			lv[0] = Info.GuildWarManager.enemy_guild.lv;
			score[0] = Info.GuildWarManager.enemy_guild.score;
			name[0] = Info.GuildWarManager.enemy_guild.name;

			lv[1] = Info.GuildWarManager.own_guild.lv;
			score[1] = Info.GuildWarManager.own_guild.score;
			name[1] = Info.GuildWarManager.own_guild.name;
		}

		AddRewardGuildWar(lv[0], score[0], name[0], true);
		AddRewardGuildWar(lv[1], score[1], name[1], false);

		Button btn = AddButton(STR.Get("UI0770"));
		btn.onClick.AddListener(()=>
		{
			Info.EnterContentScene(EContentType.eGuild);
		});
		btn = AddButtonEx(STR.Get("UI0769"));
		btn.onClick.AddListener(()=>
		{
			_set_detail_guildwar(name[0], name[1], listRed, listBlue);
		});
		
		Info.listGuildWarAllChat.Clear();
		if (Info.nFinalReadGuildChatCnt != Info.nFinalSaveReadGuildChatCnt)
			Info.ReadGuildChat();

		// Music is played directly from the raw result instead of through SetForReward.
		ContainerSys.MusicContainer.single.Play(byResult == 1 ? "win" : "lose");

		StartTitle(0);
	}
	
	private void _set_detail_guildwar( string guildNameRed, string guildNameBlue, List<JContributeExtend> listRed, List<JContributeExtend> listBlue )
	{
		PageGuildWarDetailResult page = (PageGuildWarDetailResult)PageMgr.Add("PopupGuildWarDetailResult");
		page.SetGuildName(guildNameRed, guildNameBlue);
		page.SetInfo(listRed, listBlue);
	}

	/////////////////////////////////////////////////////////
	/// World-Boss Guild-Boss

	public void SetBossRaidReward( bool bSuccess, bool bDie, int nGold, JDropInfo jDrop, List<JBossUserDmgInfo> listInfo )
	{
		// For playing
		if (_set(bSuccess))
		{
			// Boss raid win queues gold and drops. The extra button opens the damage meter popup
			// with the per-user damage list.
			_set_gold(nGold);
			_set_drop(jDrop);
		}

		Button btn = AddButton(STR.Get("UI0770"));
		btn.onClick.AddListener(()=>
		{
			JNetClient.Obj.BossList_REQ();
		});

		Button btnEx = AddButtonEx(STR.Get("UI1284"));
		btnEx.onClick.AddListener(()=>
		{
			_popup_raid_dmg_meter(listInfo, bSuccess);
		});

		SetForReward(bSuccess);
		StartTitle(0);

		// 자동전투일때 바로 보스방 찾으러 감
		if( Info.autoBattleInfo.m_bAuto )
			AutoNext();
	}

	private void _popup_raid_dmg_meter( List<JBossUserDmgInfo> listInfo, bool bSuccess )
	{
		PageRaidDmgResult page = (PageRaidDmgResult)PageMgr.Add("PopupRaidDmgResult");
		page.SetInfo(listInfo, bSuccess);
	}

	private void _popup_score_result( JScoreInfo scoreInfo, JScoreInfo topScoreInfo, JScoreInfo maxScoreInfo )
	{
		PageScoreResult page = (PageScoreResult)PageMgr.Add("PopupScoreResult");
		page.SetInfo(scoreInfo, topScoreInfo, maxScoreInfo);
	}

	/////////////////////////////////////////////////////////
	/// Letti Arena

	public void SetLettiArenaReward( bool success, int nGetLettiMoney, JScoreInfo jTopScore, JScoreInfo jScore )
	{
	    // Clears leftover title pages itself instead of calling _set. with_out_lose keeps lose at
	    // its previous value, so "Lose" here does not show the loss description. Letti currency
	    // (material 3) is queued whether or not the player won, and the music is always the win
	    // track.
	    _find_start_page_destroy();

		string word = success ? "Victory" : "Lose";
		Setup(word, true);
		
		if( World.single != null )
		{
			SetupTime((int)World.single.GetElapsed());
			SetupScore(jScore.m_nTotalScore, jTopScore.m_nTotalScore < jScore.m_nTotalScore );
		}

		// For playing
		_set_material(3, nGetLettiMoney);
		
		hide = false;

		Button btn = AddButton(STR.Get("UI0770"));
		btn.onClick.AddListener(()=>
		{
			StopAutoNext();
		});
		btn.onClick.AddListener(()=>
		{
			JNetClient.Obj.LettiArena_List_REQ();
		});

		Button btnEx = AddButtonEx(STR.Get("UI0769"));
		btnEx.onClick.AddListener(()=>
		{
			_popup_score_result(jScore, jTopScore, Info.LettiArena.GetMaxScore((byte)Info.accountLv));
		});

		SetForReward(true);
		StartTitle(0);

		if( Info.autoBattleInfo.m_bAuto )
			AutoNext();
	}


	/////////////////////////////////////////////////////////
	/// Skirmish

	public void SetSkirmishReward( bool bSuccess, bool bNextSkirmish, short sStar = 0 )
	{
		// Mid-series rounds use the normal result. The final one shows "Clear" with its star
		// count, or "Lose" when there are zero stars. After the last round the button goes to the
		// enemy list when an enemy guild is known, otherwise to the guild page.
		if (bNextSkirmish)
		{
			// For playing
			_set(bSuccess);
		}
		else
		{
			Setup(sStar == 0 ? "Lose" : "Clear");
			SetupStar(sStar);
		}

		SetWord("VS", 2f);
		both_showing = true;

		Button btn = AddButton(STR.Get("UI0770"));
		if( bNextSkirmish )
		{
			Info.byCurSkirmishRound++;
			btn.onClick.AddListener(()=>
			{
				StopAutoNext();
			});
			btn.onClick.AddListener(()=>
			{
				PageMgr.obj.ExcuteCommand(">BattleTeam");
			});
			btn.CHILD<Text>("Text").text = STR.Get("UI0227");

			AutoNext();
		}
		else
		{
			if (Info.GuildWarManager.enemy_guild != null)
			{
				btn.onClick.AddListener(() =>
				{
					_skirmish_enemy_list();
				});
			}
			else
			{
				btn.onClick.AddListener(() =>
				{
					PageMgr.obj.ExcuteCommand(">Guild");
				});
			}
		}
			
		SetForReward(bSuccess);
		StartTitle(0f);
	}

	/// <summary>
	/// Info.sendSkirmishList blocks a second request while one is pending. A waiting popup covers
	/// the network round trip and falls back to the guild page on timeout.
	/// </summary>
	private void _skirmish_enemy_list()
	{
		// 이 항목은 네트워킹이 필요 --> 팝업한번 띄워줌
		if (Info.sendSkirmishList)
			return;

		PageWaiting page = (PageWaiting)PageMgr.Add("PopupWaiting");
		page.timeout_cmd = ">Guild";

		Info.sendSkirmishList = true;

		short sServerID = Info.GuildWarManager.enemy_guild.server;
		int iAccountUID = Info.GuildWarManager.enemy_guild.uid;
		JGuildClient.Obj.GWarSkirmishEnemyList_REQ(sServerID, iAccountUID);
	}

	/////////////////////////////////////////////////////////
	/// Guild Raid
	///
	public void SetGuildRaidReward( short sDunIdx, bool bBossDie, bool bDunSuccess, byte byStar )
	{
		// sDunIdx -1 is the death path. The word is "Clear" unless World reports no one alive, and
		// the damage meter button is added. Otherwise the normal result with stars is used. Either
		// way the clear time is shown and SetForReward(true) plays the win music.
		if (sDunIdx == -1)		// die
		{
			string word = "Clear";

			if (World.single != null)
			{
				int count = World.single.GetAliveCount(true, true, true);
				if( count <= 0 )
					word = "Lose";
			}

			Setup(word);
			hide = false;

			List<JBossUserDmgInfo> listBossUserDmg = new List<JBossUserDmgInfo>();

			if (PagePlayDungeon.obj != null)
				listBossUserDmg = PagePlayDungeon.obj.GetListRaidDmgInfo();

			Button btnEx = AddButtonEx(STR.Get("UI1284"));
			btnEx.onClick.AddListener(()=>
			{
				_popup_raid_dmg_meter(listBossUserDmg, false);
			});
		}
		else						// success
		{
			// For playing
			if (_set(bDunSuccess))
			{
				SetupStar(byStar);
			}
		}

		if (World.single != null)
			SetupTime((int)World.single.GetElapsed());
		
		Button btn = AddButton(STR.Get("UI0770"));
		btn.onClick.AddListener(()=>
		{
			JNetClient.Obj.GuildRaidList_REQ();
		});

		SetForReward(true);
		StartTitle(0);
	}
	
	/////////////////////////////////////////////////////////
	/// World Raid
	///
	public void SetWorldRaidReward()
	{
		// For Die
		{
			// Always uses the death-style result: the alive count picks "Clear" or "Lose", and the
			// damage meter is offered.
			string word = "Clear";

			if (World.single != null)
			{
				int count = World.single.GetAliveCount(true, true, true);
				if (count <= 0)
					word = "Lose";
			}

			Setup(word);
			hide = false;

			List<JBossUserDmgInfo> listBossUserDmg = new List<JBossUserDmgInfo>();

			if (PagePlayDungeon.obj != null)
				listBossUserDmg = PagePlayDungeon.obj.GetListRaidDmgInfo();

			Button btnEx = AddButtonEx(STR.Get("UI1284"));
			btnEx.onClick.AddListener(() =>
			{
				_popup_raid_dmg_meter(listBossUserDmg, false);
			});
		}

		if (World.single != null)
			SetupTime((int)World.single.GetElapsed());

		Button btn = AddButton(STR.Get("UI0770"));
		btn.onClick.AddListener(() =>
		{
			JNetClient.Obj.BossList_REQ();
		});
		
		SetForReward(true);
		StartTitle(0);
	}
	
	/////////////////////////////////////////////////////////
	/// Heltant Defence
	///
	public void SetHeltantDefReward( bool bSuccess )
	{
		// Clear time is shown unless the world is itself a HeltantDef world.
		bool time = World.single.m_eWorldType != World.Type.HeltantDef;
		
		// For playing
		_set(bSuccess, time);

		Button btn = AddButton(STR.Get("UI0770"));
		btn.onClick.AddListener(()=>
		{
			JNetClient.Obj.HeltantDefList_REQ();
		});

		SetForReward(bSuccess);
		StartTitle(0);

		// 자동전투일때 바로 보스방 찾으러 감
		if( Info.autoBattleInfo.m_bAuto )
			AutoNext();
	}

	/////////////////////////////////////////////////////////
	/// 격전지
	///
	public void SetEternityForestReward( bool bSuccess, int nGold, int nGetEternityForestPoint, JEternityForestInfo jInfo = null, Dictionary<long, float> dictPartyHP = null )
	{
		// For playing
		if (_set(bSuccess))
		{
			// 골드
			_set_gold(nGold);
			// 포인트
			_set_material(4, nGetEternityForestPoint);
			// Unit HP
			_set_unit_hp();
		}

		// On a win the progress is reset, its PlayerPrefs key is zeroed, and a back button is
		// added. On a loss no command button is enabled, so the shadow stays off, and the choice
		// popup opens after 2 s.
		if( bSuccess )
		{
			PageEternityForest.Init();

			Button btn = AddButton(STR.Get("UI0770"));
			btn.onClick.AddListener(()=>
			{
				JNetClient.Obj.EternityForestList_REQ();
			});

			PlayerPrefs.SetInt(PageEternityForest.playerPrefs, 0);
		}
		else
		{
			StartCoroutine(_eternity_forest_choice_msg(jInfo,	dictPartyHP));
		}

		SetForReward(bSuccess);
		StartTitle(0);

	}

	private IEnumerator _eternity_forest_choice_msg( JEternityForestInfo jInfo, Dictionary<long, float> dictPartyHP )
	{
		yield return new WaitForSeconds(2f);

		PageEternityForestChoice page = (PageEternityForestChoice)PageMgr.Add("PopupEternityForestChoice");
		page.SetInfo(jInfo, dictPartyHP);
	}

	#endregion

	#region Star

	public Transform[] trStarStart;
	public Transform[] trStarEnd;
	public Transform[] trStarMesh;
	public MeshRenderer[] mrGlow;

	private bool[]				soundStar	= new bool[3] { true, true, true };
	private bool[]				glowStar	= new bool[3] { true, true, true };

	/// <summary>
	/// Star animation timings: each star spins through STAR_ROT degrees down to 0. It travels with
	/// a steered velocity capped at STAR_MAX_SPD and accelerated by STAR_SPD_SPD. It lands after
	/// STAR_CLIP_TIME, and each star starts STAR_NEXT_GAP after the previous one.
	/// </summary>
	static private float		STAR_ROT		= 520f;		// 회전 연출
	static private float		STAR_MAX_SPD	= 100f;		// 속도 연출 : 최대값
	static private float		STAR_SPD_SPD	= 40f;		// 속도 연출 : 가속도
	static private float		STAR_CLIP_TIME	= 2f;		// 클립 도착 시간
	static private float		STAR_NEXT_GAP	= 0.3f;		// 하나 클립 후 다음 클립 도착 시간

	private int	star = 0;
	private Vector3[]		springStar;		// 속도 연출을 위한 프레임 위치.
	private Vector3[]		spdStar;		// 속도 연출을 위한 속도.
	private Vector3[]		posStar;
	private Quaternion[]	rotStar;
	private float[]			timeStar = new float[3];

	/// <summary>
	/// The first call records each star's start pose in posStar and rotStar. Later calls reuse
	/// them, so a restart begins from the original pose even though _update_star moves trStarStart.
	/// Each star is hidden, given an initial velocity along its local up at STAR_MAX_SPD, scheduled
	/// i × 0.3 s apart, and has its glow reset.
	/// </summary>
	private void _init_star()
	{
		bool init = false;
		if (spdStar == null)
		{
			init		= true;
			spdStar		= new Vector3[trStarStart.Length];
			springStar	= new Vector3[trStarStart.Length];
			posStar		= new Vector3[trStarStart.Length];
			rotStar		= new Quaternion[trStarStart.Length];
		}

		for (int i = 0; i < trStarStart.Length; ++i)
		{
			if (init)
			{
				posStar[i] = trStarStart[i].localPosition;
				rotStar[i] = trStarStart[i].localRotation;
			}
			trStarMesh[i].gameObject.SetActive(false);

			springStar[i]	= posStar[i];
			spdStar[i]		= rotStar[i] * Vector3.up * STAR_MAX_SPD;
			timeStar[i]		= Time.unscaledTime + i * STAR_NEXT_GAP;

			mrGlow[i].material.SetColor("_TintColor", new Color32(176, 109, 78, 128));

			soundStar[i] = true;
			glowStar[i] = true;
		}
	}

	/// <summary>
	/// Only the first `star` entries animate. The rest stay hidden from _init_star.
	/// </summary>
	private void _update_star()
	{
		for (int i = 0; i < star; ++i)
			_update_star(i);
	}

	/// <summary>
	/// Blends two motions. A simulated point (springStar) whose velocity is steered toward the
	/// target gives a curved flight, and a cosine ease pulls the shown position from that point to
	/// the exact target. The ease reaches 1 at 2 s, so the star always lands exactly on trStarEnd.
	/// </summary>
	private void _update_star( int i )
	{
		float elapsed = Time.unscaledTime - timeStar[i];
		if (elapsed < 0)
			return;
		
		if( soundStar[i] )
		{
			soundStar[i] = false;
			ContainerSys.SoundContainer.single.Play("accpower");
		}
		if (!trStarMesh[i].gameObject.activeSelf)
			trStarMesh[i].gameObject.SetActive(true);

		float rate = Mathf.Min(1f, elapsed / STAR_CLIP_TIME);

		float rotRateToPos = 0.5f - Mathf.Cos(rate * Mathf.PI) * 0.5f;
		float rotRateToRot = Mathf.Sin(rate * Mathf.PI * 0.5f);

		Vector3 pos = trStarEnd[i].localPosition;

		if (rate < 1f)
		{
			Vector3 dir = pos - springStar[i];
			// acc is the difference between the ideal full-speed velocity toward the target and
			// the current one. Only its direction is used, so speed changes by at most
			// STAR_SPD_SPD per second.
			Vector3 acc = dir.normalized * STAR_MAX_SPD - spdStar[i];

			spdStar[i] += acc.normalized * STAR_SPD_SPD * Time.unscaledDeltaTime;
			springStar[i] += spdStar[i] * Time.unscaledDeltaTime;

			trStarStart[i].localPosition = Vector3.Lerp(springStar[i], pos, rotRateToPos);
		}
		else
			trStarStart[i].localPosition = pos;

		trStarStart[i].localRotation = Quaternion.Lerp(rotStar[i], trStarEnd[i].localRotation, rotRateToRot);
		// The mesh spin eases out by sine from 520° to 0°, in step with the rotation toward the
		// end pose.
		trStarMesh[i].localRotation = Quaternion.AngleAxis(Mathf.Lerp(STAR_ROT, 0f, rotRateToRot), Vector3.forward);

		// After landing, the glow alpha drops linearly from 0.5 to 0.25 over one second. For
		// example, 2.5 s elapsed gives 0.375. Once it reaches 0.25 the glow stops updating for
		// that star.
		if (elapsed > STAR_CLIP_TIME && glowStar[i])
		{
			float fGlow = 0.5f - Mathf.Min((elapsed - STAR_CLIP_TIME) * 0.25f, 0.25f);
			Color col = mrGlow[i].material.GetColor("_TintColor");
			col.a = fGlow;
			mrGlow[i].material.SetColor("_TintColor", col);

			if (fGlow == 0.25f)
				glowStar[i] = false;
		}
	}

	#endregion

	#region Tape

	public MeshRenderer[]	mrTapes;
	public CanvasGroup		cgLoseDesc;

	/// <summary>
	/// Tape timings: a tape slides in over TAPE_SHOW_TIME and starts sliding out TAPE_HIDE_TIME
	/// after its start when hiding. The second tape starts TAPE_TIME_GAP after the first.
	/// </summary>
	static private float		TAPE_SHOW_TIME		= 0.8f;
	static private float		TAPE_HIDE_TIME		= 1.9f;
	static private float		TAPE_TIME_GAP		= 1f;

	private float[]				timeToTape			= new float[2];

	/// <summary>
	/// Both tapes start off-screen through their texture offsets (-0.5 and 1). The second tape is
	/// active only when rewards are queued or the result is a loss.
	/// </summary>
	private void _init_tape()
	{
		mrTapes[0].material.mainTextureOffset = new Vector2(-0.5f, 0f);
		mrTapes[1].material.mainTextureOffset = new Vector2(1f, 0f);

		for (int i = 0; i < 2; ++i)
		{
			timeToTape[i] = Time.unscaledTime;
			mrTapes[i].material.mainTextureScale = new Vector2(0.5f, 1f);
			mrTapes[i].gameObject.SetActive(i == 0 || reward || lose);
		}
	}

	/// <summary>
	/// Runs tape 0 always and tape 1 when it is active. In a non-versus loss, the loss description
	/// fades in over one second, starting one second after tape 1's start time.
	/// </summary>
	private void _update_tape()
	{
		_update_tape(0);

		if (reward || lose)
			_update_tape(1);

		if (lose && !both_showing)
		{
			float elapsed = Time.unscaledTime - timeToTape[1] - TAPE_TIME_GAP;
			if (elapsed < 0)
				return;

			float alpha = Mathf.Min(elapsed, 1);
			cgLoseDesc.gameObject.SetActive(true);
			cgLoseDesc.alpha = alpha;
		}
	}

	/// <summary>
	/// The tape moves by scrolling its texture offset: from -0.5 to 0.25 over 0.8 s, then while
	/// hiding from 0.25 up to 1.0 over another 0.8 s. Tape 1 mirrors this as 0.5 minus the offset.
	/// For example, 0.4 s in gives -0.125 for tape 0 and 0.625 for tape 1.
	/// </summary>
	private void _update_tape( int i )
	{
		float elapsed = Time.unscaledTime - timeToTape[i];
		if (i > 0)
			elapsed -= TAPE_TIME_GAP;

		if (elapsed < 0)
			return;

		float axis = 0.25f;
		if (elapsed < TAPE_SHOW_TIME)
			axis = (elapsed / TAPE_SHOW_TIME) * 0.75f - 0.5f;
		else if (hide && elapsed > TAPE_HIDE_TIME)
			axis = ((elapsed - TAPE_HIDE_TIME) / TAPE_SHOW_TIME) * 0.75f + 0.25f;
		
		if (i > 0)
			axis = 0.5f - axis;

		mrTapes[i].material.mainTextureOffset = new Vector2(axis, 0f);
	}

	#endregion

	#region TitleTime

	public Text txtTime;
	public CanvasGroup cgTime;

	private int sec = 0;
	private float timeToClearTime = 0;
	private float timeToSoundGap = 0;

	/// <summary>
	/// Same scheme as _init_score but for the clear time in seconds. Zero disables it. The first
	/// tape is repositioned in the same way.
	/// </summary>
	private void _init_time()
	{
		if (sec == 0)
			return;

		if( txtTime == null )
		{
			Debug.LogWarning("PageBattleTitle has no TimeUI");
			return;
		}

		txtTime.gameObject.SetActive(false);

		txtTime.text = "0:00";
		cgTime.alpha = 0;

		timeToClearTime = Time.unscaledTime + CLEAR_SHOW_TIME;

		mrTapes[0].transform.localPosition = new Vector3(0f, 25f, 130f);
		mrTapes[0].transform.localScale = new Vector3(1.9f, 2f, 0.7f);
	}

	private void _update_time()
	{
		if (timeToClearTime == 0f)
			return;
		
		float elapsed = Time.unscaledTime - timeToClearTime;
		if (elapsed < 0)
			return;

		float alphaRate = 1f;
		if (elapsed < CLEAR_FADING_TIME)	
			alphaRate = Mathf.Min(1f, elapsed / CLEAR_FADING_TIME);

		if (cgTime.alpha != alphaRate)
			cgTime.alpha = hide ? 0 : alphaRate;

		if (!txtTime.gameObject.activeSelf)
			txtTime.gameObject.SetActive(true);

		float countTimeRate = Mathf.Clamp(elapsed / CLEAR_COUNT_TIME, 0f, 1f);

		// Counts the seconds up like the score and formats them as m:ss. For example, 125 s reads
		// "2:05".
		int currentSec = Mathf.RoundToInt(sec * countTimeRate);
		if (countTimeRate < 1f)
		{
			timeToSoundGap += Time.unscaledDeltaTime;
			if (timeToSoundGap > CLEAR_SOUND_GAP)
			{
				ContainerSys.SoundContainer.single.Play("countfast", 1.2f);
				timeToSoundGap -= CLEAR_SOUND_GAP;
			}
		}

		int timeMin = currentSec / 60;
		int timeSec = currentSec % 60;
		string view = timeMin.ToString() + ":" + timeSec.ToString("00");
		if (txtTime.text != view)
			txtTime.text = view;
	}

	#endregion

	#region TitleText

	public Transform trReward;

	/// <summary>
	/// Shared count-up timing for time and score: a tick sound every 0.07 s, a start 1 s after
	/// init, a 1.2 s count and a 0.3 s fade-in.
	/// </summary>
	static private float		CLEAR_SOUND_GAP		= 0.07f;
	static private float		CLEAR_SHOW_TIME		= 1f;
	static private float		CLEAR_COUNT_TIME	= 1.2f;
	static private float		CLEAR_FADING_TIME	= 0.3f;
	
	/// <summary>
	/// Word timing: the arc sweep takes WORD_TIME, or WORD_TIME_IF_HIDE for a self-hiding title.
	/// Letters flip in over SHOW_WORD_TIME and, when hiding, flip out HIDE_WORD_TIME after
	/// appearing. SHOW_FULL_WORD_TIME spreads their start times.
	/// </summary>
	static private float		WORD_TIME			= 4f;
	static private float		WORD_TIME_IF_HIDE	= 2.9f;
	static private float		HIDE_WORD_TIME		= 1.7f;
	static private float		SHOW_WORD_TIME		= 0.4f;
	static private float		SHOW_FULL_WORD_TIME	= 0.6f;
	static private float		RADIUS				= 50f;
	static private float		X_TO_RADIAN_S		= 0.02f;
	static private float		X_TO_RADIAN_E		= 0.02f;

	static Color ORIGIN_MAIN_COL = new Color32(137, 84, 28, 255);
	static float DECO_SHOW_TIME = 0.5f;
	static float DECO_MOVE_TIME = 4f;
	static float DECO_HIDE_TIME = 2.1f;

	/// <summary>
	/// Delay between the start of the title and the first reward. _auto_next also waits this long
	/// after the main button appears.
	/// </summary>
	static float REWARD_SHOW_TIME = 1.8f;

	private Transform trWord;
	private Vector3[] originWordPos;
	private float[] elapsedWord;
	private float timeToWord = 0f;
	
	private Transform trAddWord;
	private Vector3[] originAddWordPos;
	private float[] elapsedAddWord;
	private float timeToAddWord = 0f;
	private float timeToAddWordStart;

	public Button[] btnCommand;
	public Text[] textCommand;
	
	/// <summary>
	/// The title word and the optional added word are children of this page's sibling "Title"
	/// object, and each letter is one child. Letter i starts gap × i later, where gap = 0.6 /
	/// (letters - 1). A 7-letter word therefore reveals one letter every 0.1 s. Every letter is
	/// hidden until its turn, and the added word is offset by add_word_delay.
	/// </summary>
	private void _init_word()
	{
		if( !string.IsNullOrEmpty(word) )
		{
			trWord = transform.parent.FindChild("Title").FindChild(word);
			timeToWord = Time.unscaledTime;

			originWordPos = new Vector3[trWord.childCount];
			elapsedWord = new float[trWord.childCount];
			float gap = SHOW_FULL_WORD_TIME / (originWordPos.Length - 1);
			for (int i = 0; i < originWordPos.Length; ++i)
			{
				elapsedWord[i] = Time.unscaledTime + gap * i;

				originWordPos[i] = trWord.GetChild(i).localPosition;

				trWord.GetChild(i).gameObject.SetActive(false);
			}
		}

		if( !string.IsNullOrEmpty(add_word) )
		{
			trAddWord = transform.parent.FindChild("Title").FindChild(add_word);
			timeToAddWord = Time.unscaledTime + add_word_delay;

			timeToAddWordStart = Time.timeSinceLevelLoad;

			originAddWordPos = new Vector3[trAddWord.childCount];
			elapsedAddWord = new float[trAddWord.childCount];
			float gap = SHOW_FULL_WORD_TIME / (originAddWordPos.Length - 1);
			for (int i = 0; i < originAddWordPos.Length; ++i)
			{
				elapsedAddWord[i] = Time.unscaledTime + gap * i + add_word_delay;

				originAddWordPos[i] = trAddWord.GetChild(i).localPosition;

				trAddWord.GetChild(i).gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The sweep rate fRate runs from 0 to 1 over the word time with a sine ease-out. Each letter
	/// is then placed and rotated by the per-letter overload.
	/// </summary>
	private void _update_word()
	{
		if( !string.IsNullOrEmpty(word) )
		{
			if( !trWord.gameObject.activeSelf )
				trWord.gameObject.SetActive(true);

			float fComp = Time.unscaledTime - timeToWord;
			float fRate = Mathf.Clamp(fComp / (hide ? WORD_TIME_IF_HIDE : WORD_TIME), 0, 1);
			float fRot = Mathf.Sin(fRate * Mathf.PI * 0.5f);

			for (int i = 0; i < originWordPos.Length; ++i)
				_update_word(elapsedWord[i], trWord.GetChild(i), originWordPos[i].x, fRot);
		}

		if( !string.IsNullOrEmpty(add_word) )
		{
			// Scaled time since level load gates the added word, separate from its unscaled letter
			// timers. Nothing after it in this method is affected by the early return.
			if( Time.timeSinceLevelLoad < (timeToAddWordStart + add_word_delay) )
				return;

			if( !trAddWord.gameObject.activeSelf )
				trAddWord.gameObject.SetActive(true);

			float fComp = Time.unscaledTime - timeToAddWord;
			float fRate = Mathf.Clamp(fComp / (hide ? WORD_TIME_IF_HIDE : WORD_TIME), 0, 1);
			float fRot = Mathf.Sin(fRate * Mathf.PI * 0.5f);
			
			for (int i = 0; i < originAddWordPos.Length; ++i)
				_update_word(elapsedAddWord[i], trAddWord.GetChild(i), originAddWordPos[i].x, fRot);
		}
	}

	/// <summary>
	/// Puts the letter on a circular arc of RADIUS 50. Its angle is x × 0.02 rad and its depth is
	/// (cos(angle) - 1) × R, swept from a mirrored start arc to the end arc. For example, x = 50
	/// gives 1 rad and a depth moving from +23 to -23. The Y rotation adds 60° + 120° of flip to
	/// that angle in degrees.
	/// </summary>
	private void _update_word( float elapsed_word, Transform tr, float origin_pos_x, float rate )
	{
		float elapsed = Time.unscaledTime - elapsed_word;
		if (elapsed < 0)
			return;

		Vector3 pos = tr.localPosition;

		float fRad_s = origin_pos_x * -X_TO_RADIAN_S;
		float fRad_e = origin_pos_x * X_TO_RADIAN_E;
		float fRad = fRad_s * (1f - rate) + fRad_e * rate;

		float fZ_s = (Mathf.Cos(fRad_s) - 1f) * -RADIUS;
		float fZ_e = (Mathf.Cos(fRad_e) - 1f) * RADIUS;
		pos.z = fZ_s * (1f - rate) + fZ_e * rate;
		tr.localPosition = pos;

		float fRate;
		float fRotRate;
		// While hiding, once the letter has been up HIDE_WORD_TIME it flips back over
		// SHOW_WORD_TIME and is deactivated when fully turned. Otherwise it flips in and is kept
		// active.
		if( hide && elapsed > HIDE_WORD_TIME )
		{
			fRate = Mathf.Clamp((HIDE_WORD_TIME + SHOW_WORD_TIME - elapsed) / SHOW_WORD_TIME, 0, 1);
			fRotRate = 1f - Mathf.Cos(fRate * Mathf.PI * 0.5f);
			if( fRate <= 0 )
				tr.gameObject.SetActive(false);
		}
		else
		{
			fRate = Mathf.Clamp(elapsed / SHOW_WORD_TIME, 0, 1);
			fRotRate = Mathf.Sin(fRate * Mathf.PI * 0.5f);
			tr.gameObject.SetActive(true);
		}
		Quaternion rot = Quaternion.AngleAxis(60f + 120f * fRotRate + fRad * 57.29578f, Vector3.up);

		tr.localRotation = rot;

		// Brief highlight: the colour moves toward white (at most halfway) between 0.4 and 0.8 s
		// after the letter appears, then back by 1.2 s.
		float colRate = 0f;
		if( elapsed < (SHOW_WORD_TIME * 2f) )
			colRate = Mathf.Clamp((elapsed - SHOW_WORD_TIME) / SHOW_WORD_TIME, 0, 1);
		else if( elapsed < (SHOW_WORD_TIME * 3f) )
			colRate = Mathf.Clamp((SHOW_WORD_TIME * 3f - elapsed) / SHOW_WORD_TIME, 0, 1);
		tr.GetComponent<Renderer>().material.SetColor("_Color", Color.Lerp(ORIGIN_MAIN_COL, Color.white, colRate * 0.5f));
	}

	#endregion

	#region Status

	/// <summary>
	/// True while the background shadow is still fading in. StartTitle sets it only when a button
	/// or auto-back will keep the page up.
	/// </summary>
	private bool		fadeShadow = true;
	
	private string		word = string.Empty;
	private string		add_word = string.Empty;
	private float		add_word_delay;
	/// <summary>
	/// When still true at start, the whole title plays out and fades away, and _update_deco then
	/// removes and destroys the page. Adding a button, stars, time or score clears it.
	/// </summary>
	private bool		hide = false;
	private bool		reward = false;
	private bool		lose = false;
	private bool		enableBtn = false;
	private bool		enableBtnEx = false;
	private bool		enableBtnEx2 = false;
	/// <summary>
	/// Keeps the shadow on for pages that leave by themselves through _auto_back and have no
	/// buttons.
	/// </summary>
	private bool		autoBack = false;
	/// <summary>
	/// Versus layout flag. Rewards start together instead of one after another, and the loss
	/// description is suppressed.
	/// </summary>
	private bool		both_showing = false;
	/// <summary>
	/// Unscaled time from which Update measures. Zero means the title has not started and Update
	/// does nothing.
	/// </summary>
	private float		timeToStart = 0f;
	private float		timeToStartHide = 0f;

	private bool		doFirst = true;

	/// <summary>
	/// Registers as the static instance on each enable, so the most recently enabled page wins.
	/// </summary>
	private void OnEnable()
	{
		obj = this;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		if( obj == this )
			obj = null;
	}

	/// <summary>
	/// Sets the main word and marks the page as self-hiding until something else clears hide.
	/// Unless with_out_lose is given, lose is true exactly when the word is "Lose".
	/// </summary>
	public void Setup( string str, bool with_out_lose = false )
	{
		word = str;
		hide = true;

		if( !with_out_lose )
			lose = str == "Lose";
	}

	public void SetWord( string str, float delay = 0f )
	{
		hide = true;
		add_word = str;
		add_word_delay = delay;
	}

	/// <summary>
	/// Caps stars at 3. With two stars the first end slot is moved 60% of the way toward the
	/// second, and the second is placed at its mirror in x. For example, ends at x = -100 and x = 0
	/// become -40 and +40. This overwrites trStarEnd, so it carries into any later setup on the
	/// same page.
	/// </summary>
	public void SetupStar( int num_star )
	{
		star = Mathf.Min(3, num_star);
		if( star == 2 )
		{
			trStarEnd[0].localPosition = trStarEnd[0].localPosition * 0.4f + trStarEnd[1].localPosition * 0.6f;
			Vector3 pos = trStarEnd[0].localPosition;
			pos.x = -pos.x;
			trStarEnd[1].localPosition = pos;
		}

		if (star > 0)
			hide = false;
	}

	/// <summary>
	/// A time display keeps the page visible. Time and score are laid out side by side once both
	/// are set.
	/// </summary>
	public void SetupTime( int secClearTime )
	{
		hide = false;
		sec = secClearTime;
		_set_timeScore_position();
	}

	public void SetupScore( int scoreClear, bool isBest )
	{
		hide = false;
		score = scoreClear;
		_set_timeScore_position();

		if (isBest)
			StartCoroutine(_show_best_score_mark());
	}

	/// <summary>
	/// Waits a physics step, then until the score's count-up end time, before fading in the
	/// best-score mark over 0.2 s.
	/// </summary>
	private IEnumerator _show_best_score_mark()
	{
		yield return new WaitForFixedUpdate();

		if (cgBestScoreMark == null)
			yield break;

		while (Time.unscaledTime < timeToClearScore + CLEAR_COUNT_TIME)
			yield return null;
		
		UIColorAnim anim = cgBestScoreMark.gameObject.AddComponent<UIColorAnim>();
		anim.onlyCanvasGroup = true;
		anim.FadeIn(0.2f);
	}

	/// <summary>
	/// With both time and score present, the time is right-pivoted 25 units left of its anchor and
	/// the score block is left-pivoted 25 units right. This leaves a 50-unit gap between them.
	/// </summary>
	private void _set_timeScore_position()
	{
		if( sec > 0 && score > 0 )
		{
			RectTransform rtr = (RectTransform)txtTime.transform;
			rtr.pivot = new Vector2(1f, 0f);
			rtr.anchoredPosition = new Vector2(-25f, rtr.anchoredPosition.y);

			RectTransform rts = (RectTransform)txtScore.transform.parent;
			rts.pivot = Vector2.zero;
			rts.anchoredPosition = new Vector2(25f, rts.anchoredPosition.y);
		}
	}

	/// <summary>
	/// The three Add… button methods only record that the button should appear and set its label.
	/// Update activates the button after the reward queue drains. Each also clears hide so the page
	/// stays up.
	/// </summary>
	public Button AddButton( string str = "" )
	{
		enableBtn = true;

		hide = false;
		if( !string.IsNullOrEmpty(str) )
			textCommand[0].text = str;

		return btnCommand[0];
	}

	public Button AddButtonEx( string str = "" )
	{
		enableBtnEx = true;

		hide = false;
		if( !string.IsNullOrEmpty(str) )
			textCommand[1].text = str;

		return btnCommand[1];
	}
	
	public Button AddButtonEx2( string str = "" )
	{
		enableBtnEx2 = true;

		hide = false;
		if( !string.IsNullOrEmpty(str) )
			textCommand[2].text = str;

		return btnCommand[2];
	}

	/// <summary>
	/// Marks the world as showing the battle title, then starts the coroutine that initializes
	/// everything after the delay. All Set… and Add… calls must happen before this, because the
	/// coroutine reads the queue and the button flags.
	/// </summary>
	public void StartTitle( float delay = 0 )
	{
		if (World.single != null)
			World.single.show_battle_title = true;

		StartCoroutine(_StartTitle(delay));
	}

	/// <summary>
	/// The delay is measured in scaled level time, while every animation runs on unscaled time.
	/// </summary>
	private IEnumerator _StartTitle( float delay )
	{
		var rec = Time.timeSinceLevelLoad;
		while (Time.timeSinceLevelLoad < rec + delay)
			yield return null;

		// The second tape appears only if rewards were queued by the time the delay ends.
		reward = listRwdID.Count > 0;

		_init_star();
		_init_word();
		_init_tape();
		_init_time();
		_init_score();

		// Clears any elements and "Reward"-named children left from an earlier run, so a restarted
		// title begins empty.
		listRwdAcc.Clear();

		foreach (Transform tr in trReward)
		{
			if (tr.name.StartsWith("Reward"))
				Destroy(tr.gameObject);
		}

		// deco
		cgDeco.alpha = 0;
		
		// The dim shadow and hiding of the play UI happen only for pages that will stay up: those
		// with a button or an auto-back.
		fadeShadow = enableBtn || enableBtnEx || enableBtnEx2 || autoBack;
		shadowRenderer.gameObject.SetActive(fadeShadow);	// show shadow only enableBtn

		// Shares the total reward count with RewardElt, so elements can lay themselves out for the
		// full set.
		RewardElt.totalReward = listRwdID.Count;

		if (fadeShadow)
		{
			if (PagePlay.obj)
				PagePlay.obj.HideUI();
		}

		// Set delay seconds ahead, so Update starts after the coroutine wait and its own timers
		// also begin one delay later.
		timeToStart = Time.unscaledTime + delay;

		// A "Start" title in PvP or guild war PvP shows a system message with the level adjustment
		// after 1 s, but only when it is positive.
		if (word == "Start" && World.single != null)
		{
			int addLevel = 0;

			switch (World.single.m_eWorldType)
			{
				case World.Type.PVP:
					addLevel = World.single.GetPvPAddLevel(Info.accountLv, Info.lenusMatchingInfo.m_sAccountLv);
					break;
				case World.Type.GuildWarPVP:
					addLevel = World.single.GetPvPAddLevel(Info.accountLv, Info.guildwarPVPEnemyInfo.m_sAccountLv);
					break;
			}

			if (addLevel > 0)
			{
				yield return new WaitForSeconds(1f);
				PageMgr.AddSystemMessage("UI1491", addLevel.ToString());
			}
		}
	}

	/// <summary>
	/// Main loop once the title has started. It updates each animation, fades the shadow to alpha
	/// 0.25 over 0.5 s, and after 1.8 s starts one queued reward whenever none has started yet or
	/// the latest one reports IsOverTime. Once the queue is empty, the enabled buttons are shown.
	/// </summary>
	void Update()
	{
		if (timeToStart == 0f)
			return;
		
		_update_star();
		_update_word();
		_update_deco();
		_update_time();
		_update_score();
		_update_tape();

		float elapsed = Time.unscaledTime - timeToStart;
		if (fadeShadow)
		{
			float rate = Mathf.Min(elapsed, 0.5f);
		    shadowRenderer.material.SetColor("_TintColor", new Color(0, 0, 0, rate * 0.5f));
			if (rate == 0.5f)
				fadeShadow = false;
		}
		if( elapsed > REWARD_SHOW_TIME )
		{
			if (listRwdID.Count > 0)
			{
				if (listRwdAcc.Count == 0 || listRwdAcc[listRwdAcc.Count - 1].IsOverTime())
				{
					_StartReward(listRwdID[0]);
					listRwdID.RemoveAt(0);
				}
			}
			else
			{
				if (enableBtn)
				{
					btnCommand[0].gameObject.SetActive(true);

					// During Lenus auto battle the main button gets a UIEnabler and a relabel
					// once. The component check stops this from repeating every frame.
					if (Info.autoBattleInfo.m_eType == EContentType.eLenus && Info.autoBattleInfo.m_bAuto &&
						btnCommand[0].GetComponent<UIEnabler>() == null)
					{
						btnCommand[0].gameObject.AddComponent<UIEnabler>();
						btnCommand[0].transform.CHILD<Text>("Text").text = STR.Get("UI2274");
					}

					// 자동전투이면 진동
					if (doFirst)
					{
						// doFirst limits the vibration and the reward talk-box check to the first
						// frame the main button appears.
						if (World.single && World.single.is_auto)
							Info.Vibrate();

						// 보상 창 떠 있을때 상세정보 창 진입
						if (!lose &&
							World.single != null && World.single.result_decided &&
							World.single.isAdvBattle)
						{
							PageMgr.CheckAutoStartTalkBox(EAutoStartType.eDungeonReward, Info.curSelectedDunID.ToString());
						}
						doFirst = false;
					}
				}

				if (enableBtnEx)
					btnCommand[1].gameObject.SetActive(true);

				if (enableBtnEx2)
					btnCommand[2].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Forces the title to leave. Each letter's timer is backdated by HIDE_WORD_TIME, so letters
	/// flip out immediately but still staggered. Rewards and buttons are hidden, and every active
	/// child with "Rwd" in its name fades out.
	/// </summary>
	public void StartHide()
	{
		hide = true;
		timeToStartHide = Time.unscaledTime;

		float gap = SHOW_FULL_WORD_TIME / (originWordPos.Length - 1);
		for (int i = 0; i < originWordPos.Length; ++i)
		{
			elapsedWord[i] = Time.unscaledTime - HIDE_WORD_TIME + gap * i;
		}

		cgTime.alpha = 0;
		
		trReward.gameObject.SetActive(false);

		enableBtn = false;
		enableBtnEx = false;
		enableBtnEx2 = false;

		if( btnCommand[0] )
			btnCommand[0].gameObject.SetActive(false);
		if( btnCommand[1] )
			btnCommand[1].gameObject.SetActive(false);
		if( btnCommand[2] )
			btnCommand[2].gameObject.SetActive(false);
		
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform tr = this.transform.GetChild(i);
			if (tr.name.Contains("Rwd") && tr.gameObject.activeSelf)
			{
				tr.gameObject.AddComponent<CanvasGroup>();

				UIColorAnim anim = tr.gameObject.AddComponent<UIColorAnim>();
				anim.onlyCanvasGroup = true;
				anim.LateFadeOut(DECO_HIDE_TIME);
			}
		}
	}

	/// <summary>
	/// Decoration alpha fades in over 0.5 s, or while hiding fades out from 2.1 to 2.6 s. After
	/// StartHide, elapsed is offset by DECO_HIDE_TIME so the fade-out starts at once. Reaching zero
	/// while hiding removes and destroys the page. Over 4 s the centre grows from 300 to 400 and
	/// the wings shrink from 500 to 400.
	/// </summary>
	private void _update_deco()
	{
		float alpha = 1f;
		bool bDestroy = false;
		float elapsed = Time.unscaledTime - timeToStart;
		if (timeToStartHide > 0)
			elapsed = Time.unscaledTime - timeToStartHide + DECO_HIDE_TIME;
		if( hide && elapsed > DECO_HIDE_TIME )
		{
			alpha = Mathf.Clamp((DECO_HIDE_TIME + DECO_SHOW_TIME - elapsed) / DECO_SHOW_TIME, 0f, 1f);
			if (hide && alpha == 0)
				bDestroy = true;
		}
		else
			alpha = Mathf.Clamp(elapsed / DECO_SHOW_TIME, 0f, 1f);
		cgDeco.alpha = alpha;

		alpha = Mathf.Clamp(elapsed / DECO_MOVE_TIME, 0f, 1f);
		float size = 300f + 100f * alpha;
		imgDecoC.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size);
		imgDecoC.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size);
		float sizeWing = 500f - 100f * alpha;
		imgDecoL.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sizeWing);
		imgDecoL.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sizeWing);
		imgDecoR.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sizeWing);
		imgDecoR.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sizeWing);
		

		if (bDestroy)
		{
			PageMgr.RemoveTop();
			Destroy(transform.parent.gameObject);
		}
	}

	#endregion

	/// <summary>
	/// Plain data for one queued reward. Categories reuse the generic fields: material_type also
	/// holds a unit ID or guild level, amount holds scores or packed win/loss counts, and rate_s
	/// and rate_e hold start and end ratios or a score change. The unit lists are parallel and
	/// grouped up to three per entry.
	/// </summary>
	public class RewardID
	{
		public RewardCategory		cat = RewardCategory.None;

		public int					material_type = -1;
		public int					amount;

		public string				desc = string.Empty;
		public bool					both_left;

		public List<DynamicSlot>	listSlot = new List<DynamicSlot>();

		public float				rate_s, rate_e;
		
		public List<float>			listUnitRateS = new List<float>();
		public List<float>			listUnitRateE = new List<float>();
		public List<int>			listUnitExpAmount = new List<int>();
		public List<DictUnitInfo>	listUnits = new List<DictUnitInfo>();

		public RewardID( RewardCategory catTo, int amountTo )
		{
			cat		= catTo;
			amount	= amountTo;
		}
		
		public RewardID( RewardCategory catTo, int amountTo, float rateS, float rateE )
		{
			cat		= catTo;
			rate_s		= rateS;
			rate_e		= rateE;

			amount	= amountTo;
		}

		public RewardID( RewardCategory catTo, int typeTo, int amountTo )
		{
			cat				= catTo;
			material_type	= typeTo;
			amount			= amountTo;
		}

		public RewardID( RewardCategory catTo, int typeTo, int amountTo, string descTo, bool both_leftTo )
		{
			cat				= catTo;
			material_type	= typeTo;
			amount			= amountTo;

			desc			= descTo;
			both_left		= both_leftTo;
		}

		/// <summary>
		/// Used for LenusScore and Arena. typeTo carries the unit ID and rateS the bonus or score
		/// change, while rate_e is left at 0.
		/// </summary>
		public RewardID( RewardCategory catTo, int typeTo, int amountTo, float rateS, string descTo, bool both_leftTo )
		{
			cat				= catTo;
			amount			= amountTo;

			material_type	= typeTo;

			rate_s			= rateS;

			desc			= descTo;
			both_left		= both_leftTo;
		}

		/// <summary>
		/// Starts a ChestItem group with its first slot. AddRewardItem adds up to two more.
		/// </summary>
		public RewardID( DynamicSlot slot )
		{
			cat = RewardCategory.ChestItem;

			listSlot.Add(slot);
		}

		public RewardID( DictUnitInfo info, int exp, float rateS, float rateE )
		{
			cat = RewardCategory.UnitsExp;

			listUnits.Add(info);
			listUnitRateS.Add(rateS);
			listUnitRateE.Add(rateE);
			listUnitExpAmount.Add(exp);
		}
		
		public RewardID( DictUnitInfo info, float rateS, float rateE )
		{
			cat = RewardCategory.UnitsHP;

			listUnits.Add(info);
			listUnitRateS.Add(rateS);
			listUnitRateE.Add(rateE);
		}
	}
}
