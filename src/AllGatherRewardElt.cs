/*
 * Shows one reward as an icon and a coloured amount: SetGatherReward looks up the sprite, then
 * hands type and value to SetAmount, which also stores the type that GetMoneyType returns.
 */
using JClass;
using UnityEngine;
using UnityEngine.UI;

public class AllGatherRewardElt : MonoBehaviour
{
    private const float SLOT_SIZE = 60f;

    public Image  m_imgRewardIcon;
    public Text   m_textAmount;

    private EMoneyType m_eMoneyType;

    public EMoneyType GetMoneyType
    {
        get 
        {
            return m_eMoneyType;
        }
    }

    public void SetGatherReward(JRewardInfo reward)
    {
        m_imgRewardIcon.sprite = ContainerSys.TexContainer.single.GetSprite(MoneyInfo.GetIconName(reward.m_eMoneyType, reward.m_sRewardID));

        SetAmount(reward.m_eMoneyType, reward.m_nRewardValue);
    }

    /// <summary>
    /// Callable on its own; each call overwrites the stored money type.
    /// </summary>
    public void SetAmount(EMoneyType eMoneyType, int amount)
    {
        m_eMoneyType = eMoneyType;

        string colorName = string.Empty;

        // Gold and cubic get their own colours and every other type shows white; the tags display
        // only if rich text is enabled on m_textAmount.
        if( eMoneyType == EMoneyType.eGold ) 
        {
            colorName = "<color=#ffd800>" + amount.ToString() + "</color>";
        }
        else if( eMoneyType == EMoneyType.eCubic ) 
        {
            colorName = "<color=#dd77ee>" + amount.ToString() + "</color>";
        }
        else 
        {
            colorName = "<color=#ffffff>" + amount.ToString() + "</color>";
        }
        m_textAmount.text = colorName;
    }
}
