/*
 * Static helpers map a money type to an icon sprite name, a display name or a shop type; a second
 * overload does the same for random-box reward types. A MoneyInfo component finds its Icon, Val
 * and optional Name children in Awake. Set then shows an amount using GetIconName and GetTypeName
 * with the same ID. For unit, item, consume-item and spirit-stone types, the short ID selects an
 * entry from the data tables, and the entry's own icon and name are used.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyInfo : MonoBehaviour
{
    /// <summary>
    /// These fields are private and assigned only in Awake; textName stays null when there is no
    /// "Name" child.
    /// </summary>
    Image imgIcon;
    Text textVal;
    Text textName;

    /// <summary>
    /// Fixed currencies return fixed sprite names. Lookup types use the icon of the table entry for
    /// sID. A failed lookup, or a type with no case, falls through to "matGold", so a missing entry
    /// shows the gold icon. The default sID of -1 matters only for the lookup types.
    /// </summary>
    public static string GetIconName(JClass.EMoneyType type, short sID = -1)
    {
        switch (type)
        {
            case JClass.EMoneyType.eGold		:		return "matGold";
            case JClass.EMoneyType.eCubic		:		return "matCubic";
            case JClass.EMoneyType.eArenaPoint	:		return "matPVPking";
            case JClass.EMoneyType.eGuildDonatePoint:		return "matGuildpoint";
            case JClass.EMoneyType.eUserDonatePoint	:		return "matGuildpoint";
            case JClass.EMoneyType.eAbyssPoint	:		return "matAvis";
            case JClass.EMoneyType.eLenusPoint	:		return "matLenus";
            case JClass.EMoneyType.eGogi		:		return "matAP";
            case JClass.EMoneyType.eExp			:		return "matExp";
            case JClass.EMoneyType.eLabyrinthPoint:		return "matDragoncoin";
            case JClass.EMoneyType.eMineCandle	:		return "matCandle";
            case JClass.EMoneyType.eRestPoint	:		return "matRestpoint";
            case JClass.EMoneyType.eGuildWarPoint:		return "matGuildWar";
            case JClass.EMoneyType.eLettiMoney	:		return "matLetti";
            case JClass.EMoneyType.eHeltantDefPoint:	return "matHeltantDef";
            case JClass.EMoneyType.eEternityForestPoint: return "matEternityForest";
            case JClass.EMoneyType.eVIPPoint:             return "matVip";

            case JClass.EMoneyType.eUnitPiece:
                {
                    JDict.DictUnitInfo uinfo = Info.Unit.GetUnit(sID);
                    if (uinfo != null)
                    {
                        return uinfo.m_strIcon;
                    }
                }
                // break rather than return sends a failed unit lookup to the gold fallback after
                // the switch.
                break;
            case JClass.EMoneyType.eItem:
            // Whole items and item pieces share the item table, so both show the item's icon.
            case JClass.EMoneyType.eItemPiece:
                {
                    JDict.JDictItemInfo iinfo = Info.Item.GetItem(sID);
                    if (iinfo != null)
                    {
                        return iinfo.m_strIcon;
                    }
                }
                break;
            case JClass.EMoneyType.eConsumeItem:
                {
                    JDict.JDictConsumeItemInfo cInfo = null;
                    // cInfo starts null, so if this call leaves it unset, the gold fallback is
                    // used.
                    Info.ConsumeItem.GetValueByConsumeItemID(sID, ref cInfo);
                    if (cInfo != null)
                    {
                        return cInfo.m_strIcon;
                    }

                }
                break;
            case JClass.EMoneyType.eSpiritStone:
                {
					JDict.DictSpiritInfo spiritInfo = Info.Spirit.GetSpirit(sID);
					if (spiritInfo != null)
                    {
						return spiritInfo.m_strIcon;
                    }
                }
                break;
        }

        return "matGold";
    }

    /// <summary>
    /// Each case only picks a string, and STR.Get is applied once at the end. Lookup types
    /// therefore pass the entry's m_strName to STR.Get as a key. The spirit-stone text is already
    /// joined with the "UI1873" text and also goes through STR.Get. Types without a case, such as
    /// eVIPPoint, and failed lookups pass string.Empty.
    /// </summary>
    public static string GetTypeName(JClass.EMoneyType type, short sID = -1)
    {
        string name = string.Empty;
        switch (type)
        {
            case JClass.EMoneyType.eUnitPiece:
                {
                    JDict.DictUnitInfo uinfo = Info.Unit.GetUnit(sID);
                    if (uinfo != null)
                    {
                        name = uinfo.m_strName;
                    }
                }
                break;
            case JClass.EMoneyType.eItem:
            case JClass.EMoneyType.eItemPiece:
                {
                    JDict.JDictItemInfo iinfo = Info.Item.GetItem(sID);
                    if(iinfo != null)
                    {
                        name = iinfo.m_strName;
                    }
                }
                break;
            case JClass.EMoneyType.eConsumeItem:
                {
                    JDict.JDictConsumeItemInfo conInfo = Info.ConsumeItem.GetConsumeItem(sID);
                    if (conInfo != null)
                    {
                        name = conInfo.m_strName;
                    }
                }
                break;
            case JClass.EMoneyType.eSpiritStone:
				{
					JDict.DictSpiritInfo spiritInfo = Info.Spirit.GetSpirit(sID);
                    if (spiritInfo != null)
                    {
						name = spiritInfo.m_strName + " " + STR.Get("UI1873");
                    }
				}
				break;
		
#region need strid
            // These keys must stay in step with the sprite names in GetIconName for the same type;
            // eGuildDonatePoint and eUserDonatePoint share both the key and the icon.
            case JClass.EMoneyType.eGold:			name = "UI0101";    break;
            case JClass.EMoneyType.eCubic:			name = "UI0369";    break;
            case JClass.EMoneyType.eArenaPoint:		name = "UI0481";	break;
            case JClass.EMoneyType.eGuildDonatePoint:	name = "UI1063";	break;
            case JClass.EMoneyType.eUserDonatePoint:	name = "UI1063";	break;
            case JClass.EMoneyType.eAbyssPoint:		name = "UI0480";	break;   
            case JClass.EMoneyType.eLenusPoint:		name = "UI0433";	break;   
            case JClass.EMoneyType.eGogi:			name = "UI0482";	break;
            case JClass.EMoneyType.eExp:			name = "UI1080";	break;
            case JClass.EMoneyType.eLabyrinthPoint:	name = "UI0076";	break;
            case JClass.EMoneyType.eMineCandle:		name = "UI0535";	break;
            case JClass.EMoneyType.eRestPoint:		name = "UI0523";	break;
            case JClass.EMoneyType.eGuildWarPoint:	name = "UI1065";	break;
            case JClass.EMoneyType.eLettiMoney:	    name = "UI1621";	break;
            case JClass.EMoneyType.eHeltantDefPoint:	name = "UI2048";	break;
            case JClass.EMoneyType.eEternityForestPoint: name = "UI2120";	break;
#endregion
        }
        return STR.Get(name);
    }

    /// <summary>
    /// Unlike the money overload, each name here goes through STR.Get at once and the result is
    /// returned as built. Piece types add a space and the "UI0028" text: eUnitPiece gives the
    /// localized unit name plus that suffix, while eUnit gives the name alone. The spirit-stone
    /// name is used without STR.Get. Unlisted types and failed lookups return string.Empty.
    /// </summary>
    public static string GetTypeName(JDict.ERandomBoxRewardType type, short sID = -1)
    {
        string name = string.Empty;
        switch (type)
        {
            case JDict.ERandomBoxRewardType.eUnit:
            case JDict.ERandomBoxRewardType.eUnitPiece:
                {
                    JDict.DictUnitInfo uinfo = Info.Unit.GetUnit(sID);
                    if (uinfo != null)
                    {
                        name = STR.Get(uinfo.m_strName);
                        name += (type == JDict.ERandomBoxRewardType.eUnitPiece) ? (" " + STR.Get("UI0028")) : string.Empty;
                    }
                }
                break;
            case JDict.ERandomBoxRewardType.eItem:
            case JDict.ERandomBoxRewardType.eItemPiece:
                {
                    JDict.JDictItemInfo iinfo = Info.Item.GetItem(sID);
                    if (iinfo != null)
                    {
                        name = STR.Get(iinfo.m_strName);
                        name += (type == JDict.ERandomBoxRewardType.eItemPiece) ? (" " + STR.Get("UI0028")) : string.Empty;
                    }
                }
                break;
            case JDict.ERandomBoxRewardType.eConsumeItem:
                {
                    JDict.JDictConsumeItemInfo conInfo = Info.ConsumeItem.GetConsumeItem(sID);
                    if (conInfo != null)
                    {
                        name = STR.Get(conInfo.m_strName);
                    }
                }
                break;
            case JDict.ERandomBoxRewardType.eSpiritStone:
                {
                    JDict.DictSpiritInfo spiritInfo = Info.Spirit.GetSpirit(sID);
                    if (spiritInfo != null)
                    {
                        name = spiritInfo.m_strName + " " + STR.Get("UI1873");
                    }
                }
                break;
        }
        return name;
    }

    /// <summary>
    /// Only currencies with a dedicated shop map to a shop type. eCubic, eGogi, eExp, eVIPPoint,
    /// eUserDonatePoint and the item and unit types all return eNone.
    /// </summary>
    public static JDict.EShopType GetShopType(JClass.EMoneyType moneyType)
    {
        switch (moneyType)
        {
            case JClass.EMoneyType.eGold:               return JDict.EShopType.eShop;
            case JClass.EMoneyType.eAbyssPoint:         return JDict.EShopType.eShopAbyss;
            case JClass.EMoneyType.eLabyrinthPoint:     return JDict.EShopType.eShopLabyrinth;
            case JClass.EMoneyType.eGuildDonatePoint:   return JDict.EShopType.eShopGuild;
            case JClass.EMoneyType.eArenaPoint:         return JDict.EShopType.eShopArena;
            case JClass.EMoneyType.eLenusPoint:	        return JDict.EShopType.eShopLenus;
            case JClass.EMoneyType.eRestPoint:	        return JDict.EShopType.eShopRest;
            case JClass.EMoneyType.eGuildWarPoint:	    return JDict.EShopType.eShopGuildWar;
            case JClass.EMoneyType.eLettiMoney:	        return JDict.EShopType.eShopLetti;
            case JClass.EMoneyType.eHeltantDefPoint:	return JDict.EShopType.eShopHeltantDef;
            case JClass.EMoneyType.eEternityForestPoint:return JDict.EShopType.eShopEternityForest;
            default:                                    return JDict.EShopType.eNone;
        }
    }

    /// <summary>
    /// Smart.BeginSearch(this) scopes the later Smart.CHILD calls to this object, so it must come
    /// first. "Name" is checked with FindChild before CHILD, which makes the name label optional,
    /// while "Icon" and "Val" are fetched without a check.
    /// </summary>
    void Awake()
    {
        Smart.BeginSearch(this);
        imgIcon = Smart.CHILD<Image>("Icon");
        textVal = Smart.CHILD<Text>("Val");

        Transform titleName = transform.FindChild("Name");
        if (titleName)
        {
            textName = Smart.CHILD<Text>("Name");
        }
    }

    /// <summary>
    /// This relies on Awake having run, because imgIcon and textVal are assigned only there.
    /// sItemID is needed only for the lookup types; currency types ignore it.
    /// </summary>
    public void Set(JClass.EMoneyType type, int val, short sItemID = -1)
    {
        Sprite spr = ContainerSys.TexContainer.single.GetSprite(GetIconName(type, sItemID));
        imgIcon.sprite = spr;

        textVal.text = val.ToString();

        if(textName != null)
            textName.text = GetTypeName(type, sItemID);
    }

    //클라 인벤토리에서 먹을 수 있는 보상 타입에 대해서 처리해주는 함수.
    public void Set(JClass.JRewardInfo infoReward)
    {
        // The reward's m_sRewardID is used as the item ID, so a reward of a lookup type shows that
        // entry's icon and name.
        Set(infoReward.m_eMoneyType, infoReward.m_nRewardValue, infoReward.m_sRewardID);
    }
}
