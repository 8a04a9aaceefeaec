/*
 * Shows one auto battle entry as an icon and a value, either a money reward or a score. SetValue
 * folds each new value into the stored total, so the same element can be updated again and again,
 * and then picks one of three formatters for the text. One of those formatters keeps two small
 * counters packed into the bytes of that total.
 */
using UnityEngine;
using UnityEngine.UI;
using JClass;
using JDefine;
using System;
using ContainerSys;

public class AutoBattleRewardElt : MonoBehaviour
{
    public TextFit txtRewardVal;
    public Image imgIcon;
    private int rewardVal;
    private EMoneyType moneyType;
    private EScoreType scoreType;

    /// <summary>
    /// -1 stands for no reward id.
    /// </summary>
    private short sRewardID = -1;

    /// <summary>
    /// A money type whose enum value is 0 counts as not a money entry.
    /// </summary>
    public bool IsMoneyType { get { return moneyType > 0; } }
    public byte CurMoneyType { get { return (byte)moneyType; } }
    public byte CurScoreType { get { return (byte)scoreType; } }
    public short CurRewardID { get { return sRewardID; } }

    public void Set(EMoneyType type, int val, short id = -1)
    {
        moneyType = type;
        sRewardID = id;
        SetIcon(id);
        SetValue(val);
    }

    /// <summary>
    /// Score entries have no icon, so the text is moved onto its anchor point.
    /// </summary>
    public void Set(EScoreType type, int val)
    {
        scoreType = type;
        imgIcon.gameObject.SetActive(false);
        txtRewardVal.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        SetValue(val);
    }

    public void SetIcon(short id = -1)
    {
        imgIcon.sprite = TexContainer.single.GetSprite(MoneyInfo.GetIconName(moneyType, id));
    }

    public void SetValue(int val, bool heltanInfo = false)
    {
        // Score type eLettiScore keeps the largest value seen, so a stored 30 stays 30 after val
        // 20. Other types add val to the total unless heltanInfo is set, in which case nothing is
        // added here.
        if(CurScoreType > 0 && scoreType == EScoreType.eLettiScore && rewardVal < val)
        {
            rewardVal = val;
        }
        else if(!heltanInfo && scoreType != EScoreType.eLettiScore)
        {
            rewardVal += val;
        }
        
        // Money entries use the money formatter even when heltanInfo is set.
        if(IsMoneyType)
        {
            txtRewardVal.SetText(reward_type_text(rewardVal));
        }
        else if(heltanInfo)
        {
            txtRewardVal.SetText(heltant_def(val));
        }
        else
        {
            txtRewardVal.SetText(score_type_color(rewardVal));
        }
    }

    private string reward_type_text(int point)
    {
        string val = point.ToString();
        switch (moneyType)
        {
            // eCubic falls into the default case, so every money type gets the same colour tag.
            case EMoneyType.eCubic:
            default:
                val = "<color=#FFD800>" + val + "</color>";
                break;
        }

        return val;
    }

    private string score_type_color(int score)
    {
        string val = score.ToString();
        switch (scoreType)
        {
            case EScoreType.eLettiScore:
                break;
            case EScoreType.eHeltanDefCombine:
                // The bits above the low 8 hold one count and the low 8 bits hold the other: 769
                // (0x301) splits into 3 and 1. The suffix depends on whether the low count is
                // zero.
                int heltant = score >> 8;
                int def = score - (heltant << 8);
                string str_suffix = def == 0 ? STR.Get(STR.UI.UI1973) : STR.Get(STR.UI.UI1974);
                val = "<color=#FFD800>" + STR.Get(STR.UI.UI2110, heltant.ToString(), str_suffix) + "</color>";
                break;
            default:
                // Other scores are coloured by sign, and a plus is added to positive values.
                if (score > 0)
                    val = "<color=#00FF00>+" + val + "</color>";
                else if (score < 0)
                    val = "<color=#FF0000>" + val + "</color>";
                else
                    val = "<color=#FFFFFF>" + val + "</color>";
                break;
        }
        return val;
    }

    private string heltant_def(int newValue = 0)
    {
        // Only the lowest bit of newValue matters: 0 adds one to byte 1 of the total and 1 adds
        // one to byte 0, in BitConverter's byte order. A byte that passes 255 wraps back to 0.
        int newVal = newValue & 0x01;
        byte[] old = BitConverter.GetBytes(rewardVal);
        byte i = newVal == 0 ? (byte)1 : (byte)0;
        old[i] ++;
        rewardVal = BitConverter.ToInt32(old, 0);
        // Starting from 0 with newValue 2, byte 1 becomes 1, so the text reports 1 for the first
        // label and 0 for the second. On a little-endian machine the total is now 256, which score
        // >> 8 in score_type_color reads back as 1.
        return string.Format("{0} {1}, {2} {3}", STR.Get(STR.UI.UI1973), old[1], STR.Get(STR.UI.UI1974), old[0]);
    }
}
