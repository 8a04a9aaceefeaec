/*
 * Shows the first-payment event: the VIP level 1 limited product's benefit text and reward items.
 * It switches between a charge button and a reward button based on the account's first-charge
 * flag, and the two buttons open PageVIP's popup with 0 or 1.
 */
using UnityEngine;
using UnityEngine.UI;
using JClass;

public class PageEventFirstPay : PageTiny
{
	public static PageEventFirstPay obj = null;
	Text			textBenefit;
	
    GameObject chargeButton;
    GameObject rewardButton;
    Text rewardText;
	/// <summary>
	/// Four fixed reward slots, found as Reward1 to Reward4.
	/// </summary>
	DynamicSlot[]	slotReward = new DynamicSlot[4];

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

        Smart.BeginSearch(this);
        Smart.IN("Board/Panel/RewardList");
        {
            textBenefit = Smart.CHILD<Text>("Desc");
            for( int i = 0; i < slotReward.Length; ++i )
                slotReward[i] = Smart.CHILD<DynamicSlot>("Reward" + ( i+1 ).ToString());
			Smart.OUT();
		}

        chargeButton = Smart.CHILD("Board/BtnYes").gameObject;
        rewardButton = Smart.CHILD("Board/BtnReward").gameObject;
        rewardText = Smart.CHILD<Text>("Board/BtnReward/Text");
		_init();
    }

	void _init()
	{
		JDict.JDictVIPInfo info = Info.VIP.GetVIPInfo( 1 );
		// Without VIP level 1 info nothing is filled, and RefreshButton is not called here.
		if( info == null )
			return;
		textBenefit.text = STR.Get( "UI1024", info.m_jLimitProductInfo.m_nOriginalCubic.ToString() );
		
		for( int i = 0; i < slotReward.Length; ++i )
		{
			// Slots beyond the product's item count are left untouched.
			if( i >= info.m_jLimitProductInfo.m_listItem.Count )
				break;
			
			slotReward[i].SetBtnEnable( false );
			slotReward[i].SetRewardInfo(info.m_jLimitProductInfo.m_listItem[i], true, true);
		}

        RefreshButton();
	}

    public void RefreshButton()
    {
        chargeButton.SetActive(!Info.jAccountInfo.m_bChargeFirst);
        rewardButton.SetActive(Info.jAccountInfo.m_bChargeFirst);

        // Once the level 1 VIP product is bought, the reward button shows UI0968 and has its
        // image, click handling and effect disabled, so it stays visible but does nothing.
        if (Info.AlreadyVIPProductBuy(1))
        {
            rewardText.text = STR.Get("UI0968");
            rewardButton.GetComponent<Image>().enabled = false;
            rewardButton.GetComponent<Button>().enabled = false;
            rewardButton.GetComponent<ButtonEffect>().enabled = false;
        }
        else
            rewardText.text = STR.Get("UI0965");
    }

    public void OpenChargePopup()
    {
        PageVIP.OpenPopup(0);
    }

    public void GetReward()
    {
        PageVIP.OpenPopup(1);
    }
}
