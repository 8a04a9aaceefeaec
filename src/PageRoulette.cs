/*
 * Runs a reward roulette page. Start lays out up to ten reward slots, boundary markers and a fan
 * of help arrows on the wheel. Update turns a down-right drag that begins in the wheel's
 * upper-right area into a spin. The spin coroutine turns the wheel at full speed and sends
 * RoulettePull_REQ after 0.1 seconds. Once SetTargetRouletteItem matches the result to a slot, the
 * coroutine eases the wheel to a stop near that slot's start angle and opens a reward popup.
 * isSpinning is shared by the drag handler, the close command and the spin guard, and InitRoulette
 * clears it afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UtilSys;

public class PageRoulette : PageTiny
{
    /// <summary>
    /// Set whenever this page is enabled. OnDestroy clears it only while it still points at this
    /// instance, so a newer page keeps its handle.
    /// </summary>
    public static PageRoulette obj;

    public RectTransform rtRouletteWheel;
    public RectTransform rtHelpArrow;
    public Text txtRouletteCost;
    public Text txtRoulettePoint;
    public List<GameObject> listLight;
    public GameObject objPoint;

    /// <summary>
    /// Polled on every spin step; once set, the spin loop closes the page.
    /// </summary>
    public bool isError = false;

    /// <summary>
    /// One entry per wheel slot, in slot-index order; SetTargetRouletteItem searches it by reward
    /// type and ID.
    /// </summary>
    private List<RouletteItem> listItem = new List<RouletteItem>();
    /// <summary>
    /// Null until a result matches a slot, and while null the wheel keeps turning at full speed.
    /// </summary>
    private RouletteItem targetItem = null;

    /// <summary>
    /// Pointer samples of the current drag: element 0 is the press position, and each later one is
    /// a point that advanced the drag by more than 5 pixels on both axes.
    /// </summary>
    private List<Vector2> listVec = new List<Vector2>();
    private List<GameObject> listHelpArrow = new List<GameObject>();
    private bool isSpinning = false;

    /// <summary>
    /// Set by SetRoulettePoint and compared with the roulette cost before a spin; nothing here
    /// deducts it.
    /// </summary>
    private int m_nRoulettePoint = 0;
    private JClass.JRewardInfo m_GetRewardItem = null;

    private void OnEnable()
    {
        PageRoulette.obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (PageRoulette.obj == this)
            PageRoulette.obj = null;
    }

    protected override void Start()
    {
        base.Start();

        // If the configured box can't be read, no slots are built and the cost text and lights
        // stay unset.
        JDict.JDictRandomBoxInfo randomBoxInfo = new JDict.JDictRandomBoxInfo();
        if (false == Info.RandomBox.GetRandomBoxInfo(Info.Statics.m_sRouletteRandomBoxID, ref randomBoxInfo))
            return;

        for (int i = 0; i < randomBoxInfo.m_listRandomBoxRewardInfo.Count; ++i)
		{
			// Only the first WHEEL_PAN rewards get a slot; extra box entries are dropped.
			if (i >= WHEEL_PAN)
				break;

			// Only type and ID are copied, which is all SetTargetRouletteItem compares when
			// matching a result.
			JClass.JRewardInfo reward = new JClass.JRewardInfo();
			reward.m_byRewardType = randomBoxInfo.m_listRandomBoxRewardInfo[i].m_byRewardType;
			reward.m_sRewardID = randomBoxInfo.m_listRandomBoxRewardInfo[i].m_sRewardID;

			CreateRouletteItem(i, reward);
			CreateHelpLine(i);
            _create_side_point(i);
		}

        EnabledSpinning(false);
        EnabledHelpArrow(true);

        this.txtRouletteCost.text = Info.Statics.m_nRouletteCost.ToString();
        // Each light gets its own random scale, alpha and speed ranges, so the lights pulse out of
        // step; every light must carry both components.
        for(int i=0; i<this.listLight.Count; ++i)
        {
            ScaleRepeat sr = this.listLight[i].GetComponent<ScaleRepeat>();
            sr.minScale = UnityEngine.Random.Range(0.6f, 0.9f);
            sr.maxScale = UnityEngine.Random.Range(1.0f, 1.15f);
            sr.speed = UnityEngine.Random.Range(0.3f, 0.5f);

            AlphaFlicker af = this.listLight[i].GetComponent<AlphaFlicker>();
            af.minAlpha = UnityEngine.Random.Range(0.5f, 0.8f);
            af.maxAlpha = UnityEngine.Random.Range(0.9f, 1.0f);
            af.speed = UnityEngine.Random.Range(0.5f, 0.75f);
        }
    }

    private void Update()
	{
		// Drag input is ignored for the whole spin, until InitRoulette clears the flag.
		if (isSpinning)
			return;

		Vector2 pos = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			listVec.Clear();
			listVec.Add(pos);
			return;
		}

		// An empty list means no press has begun a gesture, or the last gesture was dropped.
		if (0 >= listVec.Count)
			return;

		Vector3 posWheel = PageMgr.GetUICam().WorldToScreenPoint(rtRouletteWheel.position);

		// The press must fall in a square that runs right and up from the wheel's screen position,
		// with half the wheel's rect height on both axes. The help arrows fan over the same
		// quarter.
		bool bRangeV = listVec[0].x > posWheel.x && listVec[0].x < posWheel.x + rtRouletteWheel.rect.height * 0.5f;
		bool bRangeH = listVec[0].y > posWheel.y && listVec[0].y < posWheel.y + rtRouletteWheel.rect.height * 0.5f;

		if (bRangeV && bRangeH && Input.GetMouseButton(0))
		{
		    int count = listVec.Count;
		    // A move counts only when it goes more than 5 pixels right and more than 5 pixels down
		    // from the last sample. Smaller moves add no sample, so they build up until they pass.
		    if (listVec[count - 1].x - pos.x < -5f && listVec[count - 1].y - pos.y > 5f)
		    {
		        // Once the pointer is more than 5^2.5 pixels (about 55.9) right of and below the
		        // press point, the drag triggers a spin.
		        if (listVec[0].x - pos.x < -Mathf.Pow(5, 2.5f) && listVec[0].y - pos.y > Mathf.Pow(5, 2.5f))
		        {
		            listVec.Clear();
		            OnSpinRoulette();
		            return;
		        }

		        // A fixed nudge per accepted step: Atan2(5, 5) is about 0.785, so (1 - 0.785) *
		        // 360 / pi * 0.5 is about 12.3 degrees, taken off z so the wheel follows the drag
		        // clockwise.
		        float radian = (1 - Mathf.Atan2(5, 5)) * MAXGANGLE / 3.141592F * 0.5f;
		        rtRouletteWheel.eulerAngles = new Vector3(0, 0, rtRouletteWheel.eulerAngles.z - radian);
		        listVec.Add(pos);
		    }
		}
		else
		{
			// Releasing, or having pressed outside the square, drops the gesture.
			listVec.Clear();
		}
	}

    public override void ExcuteCommand(string cmd)
    {
        // During a spin the close command is refused with a message; every other command goes to
        // the base handler.
        if (this.isSpinning == true && "close_page" == cmd)
        {
            PageMgr.AddSystemMessage("UI2200", string.Empty, string.Empty, string.Empty);
            return;
        }
        base.ExcuteCommand(cmd);
    }

    class RouletteItem
    {
        public int index;
        /// <summary>
        /// The slot's rotation on the wheel (36 * index); the spin loop uses it as the stop target.
        /// </summary>
        public float angle;
        public Image imgIcon;

        public JClass.JRewardInfo m_reward;

        public RouletteItem()
        {
            index = -1;
            angle = 0f;
            imgIcon = null;
            m_reward = new JClass.JRewardInfo();
        }
        public void SetItem(JClass.JRewardInfo reward)
        {
            m_reward = reward;
            // imgIcon must be assigned before this call, and the icon is looked up from the
            // reward's money type and ID.
            imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite(MoneyInfo.GetIconName(reward.m_eMoneyType, reward.m_sRewardID));
        }
    };

    const float MAXGANGLE = 360f;// 회전할 수 있는 보정 각도 (360 = 원)
    const float STARTANGLE = 90f;// 시작 각도
    /// <summary>
    /// Cap on the step size in degrees per fixed step, and the step used until a target is known.
    /// </summary>
    const float SPIN_MIN_ANGLE = 20f;
    /// <summary>
    /// Seconds a spin may run without a matched target before the page closes.
    /// </summary>
    const float SPIN_RELASE_TIME = 15.0f;

    const int WHEEL_PAN = 10; // 아이템 개수
    const int WHEEL_SPIN = 4;	// 룰렛 회전수

    const float DIST_POINT = 5.0f;
    private RouletteItem CreateRouletteItem(int index, JClass.JRewardInfo rewardInfo)
    {
        float fChipAngle = Mathf.Floor(360 / (float)WHEEL_PAN);
        float nWheelOffset = rtRouletteWheel.rect.width / 2f;

        GameObject obj = (GameObject)Instantiate(UIContainer.single.Get("RouletteItem"));
        obj.transform.SetParent(rtRouletteWheel);
        JUtil.InitTransform(obj.transform);
        RectTransform rt = obj.GetComponent<RectTransform>();

        // This works out to 36 * index + 90, so slot 0 sits at the top (90 degrees) and later
        // slots go counterclockwise: slot 2 is at 162 degrees, on a circle at 65% of the
        // half-width.
        float fAngle = fChipAngle * (index + 1) + (STARTANGLE - fChipAngle);
        float x = nWheelOffset * 0.65f * Mathf.Cos(fAngle * Mathf.PI / 180.0f);
        float y = nWheelOffset * 0.65f * Mathf.Sin(fAngle * Mathf.PI / 180.0f);
        // This rotation (36 * index) points the item's up axis outward. A wheel z of minus this
        // value brings the slot back to 90 degrees.
        float fRotation = fAngle - STARTANGLE;
        
        rt.anchoredPosition = new Vector2(x, y);
        rt.eulerAngles = new Vector3(0, 0, fRotation);

        RouletteItem item = new RouletteItem();
        item.index = index;
        item.angle = fRotation;
        item.imgIcon = rt.FindChild("Img").GetComponent<Image>();

        item.SetItem(rewardInfo);

        listItem.Add(item);

		return item;
    }

	private void CreateHelpLine(int index)
	{
		float fChipAngle = 6.5f;
        float nWheelOffset = rtRouletteWheel.rect.width / 2f;

        GameObject obj = (GameObject)Instantiate(UIContainer.single.Get("RouletteHelpArrow"));
        obj.transform.SetParent(rtHelpArrow);
        JUtil.InitTransform(obj.transform);
        RectTransform rt = obj.GetComponent<RectTransform>();

        // The step is a fixed 6.5 degrees, measured clockwise from straight up because x uses Sin
        // and y uses Cos. Index 0 sits at 9.75 degrees and index 9 at 68.25, at 105% of the
        // half-width.
        float fAngle = fChipAngle * (index + 1.5f);
        float x = nWheelOffset * 1.05f * Mathf.Sin(fAngle * Mathf.PI / 180.0f);
        float y = nWheelOffset * 1.05f * Mathf.Cos(fAngle * Mathf.PI / 180.0f);
        float fRotation = STARTANGLE - fAngle;
        
        rt.anchoredPosition = new Vector2(x, y);
        rt.eulerAngles = new Vector3(0, 0, fRotation);

		AlphaFlicker.End(obj);
		this.listHelpArrow.Add(obj);
    }

    private void _create_side_point(int idx)
    {
        float _helpAngle = Mathf.Floor(360 / (float)(WHEEL_PAN));
        float _offset = this.rtRouletteWheel.rect.width / 2;

        GameObject obj = (GameObject)Instantiate(this.objPoint);
        obj.name = "point_" + idx;
        obj.SetActive(true);
        obj.transform.SetParent(rtRouletteWheel);
        JUtil.InitTransform(obj.transform);
        RectTransform rt = obj.GetComponent<RectTransform>();

        // The markers sit at 36 * idx degrees from the right. Slots sit at 90 + 36 * index, which
        // is 18 past a multiple of 36, so each marker falls halfway between two slots.
        float _rotation = _helpAngle * idx;
        float x = _offset * (1.0f - 0.05f) * Mathf.Cos(_rotation * Mathf.PI / 180.0f);
        float y = _offset * (1.0f - 0.05f) * Mathf.Sin(_rotation * Mathf.PI / 180.0f);

        rt.anchoredPosition = new Vector2(x, y);
    }

    /// <summary>
    /// Returns the page to idle after a reward is shown: dragging and closing work again, and the
    /// arrows reappear.
    /// </summary>
    private void InitRoulette()
    {
        EnabledSpinning(false);
        EnabledHelpArrow(true);

        targetItem = null;
        m_GetRewardItem = null;
    }

    public void SetRoulettePoint(int point)
    {
        this.m_nRoulettePoint = point;
        this.txtRoulettePoint.text = point.ToString();
    }

    private void EnabledSpinning(bool enabled)
    {
        isSpinning = enabled;
    }

    private void EnabledHelpArrow(bool enabled)
    {
        // The container switches at once, while the per-arrow flicker changes in a staggered
        // coroutine.
        this.rtHelpArrow.gameObject.SetActive(enabled);
        StartCoroutine(VisibleHelpArrow(enabled));
    }

	private void OnSpinRoulette()
	{
		if(isSpinning)
		{
			PageMgr.AddSystemMessage("UI2199",string.Empty,string.Empty,string.Empty);
			return;
		}

        // A spin needs a balance of at least the cost; an equal balance is enough.
        if (this.m_nRoulettePoint < Info.Statics.m_nRouletteCost)
        {
            PageMgr.AddSystemMessage(STR.Get("UI2142"), string.Empty, string.Empty, string.Empty);
            return;
        }

		StartCoroutine(Spinning());
	}

    /// <summary>
    /// Changes the arrows one at a time, 0.05 seconds apart, so ten arrows cascade over half a
    /// second.
    /// </summary>
    private IEnumerator VisibleHelpArrow(bool enabled)
    {
        for(int i=0; i<this.listHelpArrow.Count; ++i)
        {
            if (true == enabled)
            {
                AlphaFlicker.Begin(this.listHelpArrow[i].gameObject, 0, 1, 0.8f);
            }
            else
            {
                AlphaFlicker.End(this.listHelpArrow[i].gameObject);
            }
            yield return new WaitForSeconds(0.05f);
        }
    }

    private IEnumerator Spinning()
	{
		SpinRoulette();
        // -1 marks the stop angle as not yet computed.
        float totalAngler = -1f;
        float halfAngle = Mathf.Floor(360 / (float)WHEEL_PAN) * 0.5f;

        float curAngler = rtRouletteWheel.eulerAngles.z;
        bool isRight = 1 == Random.Range(0, 2);

        // Integer Random.Range excludes 9, so the rate is 0.1 to 0.8 and is negated for one side.
        // The stop then lands up to 14.4 degrees either side of the slot, inside its 18-degree
        // half.
        float randomRateAngle = Random.Range(1, 9) / 10f;
        randomRateAngle = isRight ? -randomRateAngle : randomRateAngle;

        float spinStartTime = Time.timeSinceLevelLoad;

        bool isPull = false;
		while (true)
		{
            float elapsedTime = Time.timeSinceLevelLoad - spinStartTime;

            // Once a target exists, the step is the remaining distance times fixedDeltaTime, so
            // the wheel eases out. With a step of 0.02, 500 degrees left gives 10 and 50 left
            // gives 1.
            float spinAngle = (null == targetItem) ? SPIN_MIN_ANGLE : MAXGANGLE * (((totalAngler / MAXGANGLE) - (Mathf.Abs(curAngler) / MAXGANGLE)) * Time.fixedDeltaTime);
            spinAngle = Mathf.Min(spinAngle, SPIN_MIN_ANGLE);
			curAngler -= spinAngle;

            // The result request is sent only once, after 0.1 seconds of spinning.
            if (false == isPull && null == targetItem && 0.1f <= elapsedTime)
            {
                FenviDex.JNetClient.Obj.RoulettePull_REQ();
                isPull = true;
            }

            int curWheelCount = Mathf.FloorToInt(Mathf.Abs(curAngler) / MAXGANGLE);

            // Computed once, on the first step that sees a target: four more full turns, plus the
            // slot angle and the offset. At -1250 degrees three turns are done, so slot 2 with a
            // rate of 0.5 gives 7 * 360 + 72 + 9 = 2601.
            if (null != targetItem && 0 > totalAngler)
            {
                totalAngler = ((WHEEL_SPIN + curWheelCount) * MAXGANGLE) + targetItem.angle + (halfAngle * randomRateAngle);
            }

			// Arriving within 1 degree of -totalAngler ends the spin.
			bool stop = null != targetItem && (-(totalAngler + 1) <= curAngler) && (-(totalAngler - 1) >= curAngler);
			
			rtRouletteWheel.eulerAngles = new Vector3(0, 0, curAngler);
            if (stop)
            {
                OpenRouletteRewardItem();
				break;
            }

            // This also covers a result that matched no slot or an empty drop, since both leave
            // targetItem null.
            if (SPIN_RELASE_TIME <= elapsedTime && null == targetItem)
            {
                PageMgr.AddSystemMessage("UI1060", string.Empty, string.Empty, string.Empty);
                PageMgr.RemoveTop(this);
                break;
            }

			if(isError)
			{
				PageMgr.RemoveTop(this);
                break;
            }

			yield return new WaitForFixedUpdate();
		}
	}

    /// <summary>
    /// Keeps the converted reward for the popup and picks the first slot with the same type and ID.
    /// If none matches, the spin runs on until the timeout.
    /// </summary>
    public void SetTargetRouletteItem(JClass.JDropInfo dropInfo)
    {
        JClass.JRewardInfo reward = DropInfoTransferRewardInfo(dropInfo);
        if (null == reward)
            return;

        m_GetRewardItem = reward;

        for(int i=0; i<listItem.Count; ++i)
        {
            if (reward.m_byRewardType != listItem[i].m_reward.m_byRewardType) continue;
            if (reward.m_sRewardID != listItem[i].m_reward.m_sRewardID) continue;

            targetItem = listItem[i];
            break;
        }

        if (null == targetItem)
            return;
    }
    
	private void SpinRoulette()
	{
		EnabledSpinning(true);
		EnabledHelpArrow(false);
	}

    /// <summary>
    /// Takes a single reward: the first entry of the first non-empty list, in the order consume
    /// items, item pieces, items, spirit stones, unit pieces. Returns null when all lists are
    /// empty, and also carries the count.
    /// </summary>
    private JClass.JRewardInfo DropInfoTransferRewardInfo(JClass.JDropInfo dropInfo)
    {
        JClass.JRewardInfo reward = new JClass.JRewardInfo();
        foreach(var item in dropInfo.m_listConsumeItemInfo)
        {
            var newReward = new JClass.JRewardInfo
            {
                m_sRewardID = item.m_sConsumeItemID,
                m_byRewardType = (byte)JDict.ERandomBoxRewardType.eConsumeItem,
                m_nRewardValue = item.m_nConsumeItemCnt,
            };
            reward = newReward;
            return newReward;
        }
        foreach(var item in dropInfo.m_listItemPieceInfo)
        {
            var newReward = new JClass.JRewardInfo
            {
                m_sRewardID = item.m_sItemPieceID,
                m_byRewardType = (byte)JDict.ERandomBoxRewardType.eItemPiece,
                m_nRewardValue = item.m_nItemPieceCnt,
            };
            reward = newReward;
            return newReward;
        }
        foreach(var item in dropInfo.m_listItemInfo)
        {
            var newReward = new JClass.JRewardInfo
            {
                m_sRewardID = item.m_sItemID,
                m_byRewardType = (byte)JDict.ERandomBoxRewardType.eItem,
                m_nRewardValue = item.m_nItemCnt,
            };
            reward = newReward;
            return newReward;
        }
        foreach(var item in dropInfo.m_listSpiritStoneInfo)
        {
            var newReward = new JClass.JRewardInfo
            {
                m_sRewardID = item.m_sSpiritStoneID,
                m_byRewardType = (byte)JDict.ERandomBoxRewardType.eSpiritStone,
                m_nRewardValue = item.m_nSpiritStoneCnt,
            };
            reward = newReward;
            return newReward;
        }
        foreach(var item in dropInfo.m_listUnitPieceInfo)
        {
            var newReward = new JClass.JRewardInfo
            {
                m_sRewardID = item.m_sUnitPieceID,
                m_byRewardType = (byte)JDict.ERandomBoxRewardType.eUnitPiece,
                m_nRewardValue = item.m_nUnitPieceCnt,
            };
            reward = newReward;
            return newReward;
        }

        return null;
    }

    private void OpenRouletteRewardItem()
    {
        // With no stored reward it returns, and the page stays in the spinning state.
        if (null == m_GetRewardItem)
            return;

        // Relies on PageMultipleReward.obj naming the popup that was just added.
        PageMgr.Add("PopupMultipleReward");
        PageMultipleReward.obj.SetReward(m_GetRewardItem);
        InitRoulette();
    }
}
