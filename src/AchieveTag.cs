/*
 * Keeps achievement types whose conditions the client decides, so that one event can complete
 * every achievement of the same type. The static obj points at the instance most recently enabled,
 * and it is cleared on destroy only if it still refers to this one. dictType maps each type to a
 * complete flag. Types are registered as pending, flipped by SetCurrentTypeValue, then reported
 * and dropped by AchieveCheckStart. dictShop tracks bought product indices per shop. When all of
 * them are bought, type 1004 or 1005 is marked complete and the check runs.
 */
using System;
using JDict;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 하나의 업적 조건이 충족되었을때, 같은 종류를 모두 체크하기 때문에 필요
/// ex) 골드 획득이라는 업적을 3개 가지고 있고, 뽑기로 골드 500개가 소모되었을때, 08번 타입에 대해 결과를 주기 때문에, 이 경우 3개의 업적 모두 성공 처리를 해야한다. 
///     해당 컴포넌트가 있는 곳으로 가서 체크하게 된다.
/// </summary>
public class AchieveTag : MonoBehaviour
{
    public static AchieveTag obj;

    // Achievement kinds decided by the client.
    public enum ETYPE
    {
        _1001 = 1001,
    }

    //Dictionary< 업적 타입, 업적 달성 여부>
    Dictionary<short, bool> dictType = new Dictionary<short, bool>();
    /// <summary>
    /// Maps shop type to product index to bought flag. Entries are added only by
    /// CurrentShopTypeValueSet with isRemove true.
    /// </summary>
    Dictionary<EShopType, Dictionary<byte, bool>> dictShop = new Dictionary<EShopType, Dictionary<byte, bool>>();

    void OnEnable()
    {
        obj = this;
    }

    void OnDestroy()
    {
        if (obj == this)
        {
            obj = null;
        }
    }

    /// <summary>
    /// A duplicate type is ignored, so the first flag stays.
    /// </summary>
    public void AddAchieveType(short type, bool complete)
    {
        if (!dictType.ContainsKey(type))
        {
            dictType.Add(type, complete);
        }
    }

    // Registers a kind as not complete yet.
    public void AddAchieveType(short type)
    {
        AddAchieveType(type, false);
    }

    public bool GetAchieveContainType(short type)
    {
        bool isContained = true;

        if (!dictType.ContainsKey(type))
        {
            isContained = false;
        }

        return isContained;
    }

    /// <summary>
    /// Only types already registered are updated, and unknown types are ignored. With isRemove true
    /// the type is dropped instead.
    /// </summary>
    public void SetCurrentTypeValue(short type, bool complete, bool isRemove = false)
    {
        if (dictType.ContainsKey(type))
        {
            dictType.Remove(type);

            if (!isRemove)
            {
                dictType.Add(type, complete);
            }
        }
    }

    public void SetCurrentTypeValue(int type, bool complete)
    {
        SetCurrentTypeValue((short)type, complete, false);
    }

    //상점용 
    public void SetShopProductBuyIndex(EShopType type, byte idx)
    {

        // Shops not yet registered are ignored. The index is set to true, or added if new, and
        // then the shop is evaluated again without replacing its dictionary.
        if (!dictShop.ContainsKey(type))
            return;

        Dictionary<byte, bool> tmpDic = null;
        dictShop.TryGetValue(type, out tmpDic);

        if (tmpDic == null)
            return;

        tmpDic[idx] = true;

        CurrentShopTypeValueSet(type, tmpDic, false);

    }



    public void CurrentShopTypeValueSet(EShopType type, Dictionary<byte, bool> listBuyProduct, bool isRemove = true)
    {
        if (isRemove)
        {
            if (dictShop.ContainsKey(type))
            {
                dictShop.Remove(type);
            }

            dictShop.Add(type, listBuyProduct);
        }

        // All flags must be true, and an empty dictionary counts as achieved. For example,
        // {0:true, 1:false} does not complete.
        var achieve = true;
        foreach (var ele in listBuyProduct.Values)
        {
            if (!ele)
            {
                achieve = false;
                break;
            }
        }


        if (achieve)
        {
            // eNone and eMax mark no type, but AchieveCheckStart still runs.
            switch (type)
            {
                case EShopType.eNone:
                case EShopType.eMax:
                    break;

                case EShopType.eShopBlackMarket:
                    SetCurrentTypeValue(1005, achieve);
                    break;
                default:
                    SetCurrentTypeValue(1004, achieve);
                    break;
            }

            AchieveCheckStart();
        }
    }


    public void AchieveCheckStart()
    {
        if (dictType.Count <= 0)
            return;


        List<short> listRemoveType = new List<short>();

        //업적 체크 시작
        foreach (var item in dictType)
        {
            // Types still pending stay registered for a later check.
            if (item.Value == false)
                continue;


            DictAchieveTypeInfo typeInfo = Info.Achieve.GetAchieveTypeInfo(item.Key);

            if (typeInfo == null)
                continue;


            // For each achievement of the type, the type is marked complete and a decision request
            // is sent with that achievement's ID.
            for (int i = 0; i < typeInfo.listAchieveInfo.Count; i++)
            {
                Info.SetAchieveTypeComplete(typeInfo.m_sAchieveType);
                FenviDex.JNetClient.Obj.AchieveClientDecision_REQ(typeInfo.listAchieveInfo[i].m_sAchieveID);
            }

            // Removal is deferred until after the loop, because a Dictionary cannot be changed
            // while it is being enumerated. Types with no type info are kept.
            listRemoveType.Add(item.Key);
        }

        if (listRemoveType.Count > 0)
        {
            for (int i = 0; i < listRemoveType.Count; i++)
            {
                dictType.Remove(listRemoveType[i]);
            }
        }



    }
}
