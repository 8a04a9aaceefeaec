/*
 * Fills one row for the relationship record found by relationID. Five DynamicSlot children under
 * unitGroup show the record's units. The name, score and effect text depend on whether
 * Info.GetUnitInfoByID finds every listed unit. SetInfo re-finds and re-initializes the slots on
 * each call. It also registers a tooltip for the record on this transform.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UtilSys;
using JDict;
using ContainerSys;
using JConst;
using EffectSys;
using JClass;



public class RelationShipElt : UIBehaviour
{
   public Text textName;
   public Text textEffDesc;
   public Text textScore;
   public CanvasGroup unitGroup;
   
   /// <summary>
   /// Fixed five slots; unitGroup must have children named DynamicSlot0 to DynamicSlot4.
   /// </summary>
   DynamicSlot[] listUnitSlot = new DynamicSlot[5];

   void SetSlot()
   {
      for(int i = 0; i < listUnitSlot.Length;++i)
      {
         string name = "DynamicSlot" +i.ToString();

         listUnitSlot[i] = unitGroup.transform.FindChild(name).GetComponent<DynamicSlot>();
         listUnitSlot[i].Init();
         listUnitSlot[i].SetBtnEnable(false);
      }
   }

   public void SetInfo(short relationID)
   {
      SetSlot();//DynamicSlot들 초기화

      JDictRelationShipInfo relationShip = Info.RelationShip.GetRelationShipInfo(relationID);

      bool isOwn = true;//사용자가 보유중인 유닛인지 여부.
      //5개의 슬롯에 유닛 정보를 입력.
      float totalScore = 0;
      // Found units show their info and add their score. Units not found show only a grayed icon
      // and clear isOwn. Slots beyond the unit list are half transparent.
      for(int i = 0; i < listUnitSlot.Length;++i)
      {
         if(i < relationShip.m_listUnitID.Count)
         {
            var unitinfo = Info.GetUnitInfoByID(relationShip.m_listUnitID[i]);
            if(unitinfo != null)
            {
               listUnitSlot[i].SetUnitInfo( unitinfo );
               totalScore += Info.Dict.GetUnitScore(unitinfo);
            }
            else
            {
               isOwn = false;
               listUnitSlot[i].SetUnitIcon(relationShip.m_listUnitID[i]);
               listUnitSlot[i].SetAllGray();
            }

         }
         else
            listUnitSlot[i].SetHalfAlpha();

         listUnitSlot[i].DestroyGarbageChild();
      }
      
      if(isOwn)
      {
         // Average unit score floored to one decimal. Scores 10, 11 and 12.25 give 33.25/3*10 =
         // 110.83, floored to 110, shown as 11.
         totalScore = Mathf.Floor(totalScore / relationShip.m_listUnitID.Count * 10f) / 10f;
      
         textName.text = relationShip.m_strName;
         textScore.text = STR.Get("UI1591") + ' ' + totalScore.ToString();
         textEffDesc.text = STR.Get("UI1594") + ' ' + Info.GetMagicEffectStr(relationShip.m_sEffID,totalScore,false);
      }
      else
      {
         // If any unit is missing, the name and effect text are grayed with rich-text color tags.
         // The score text is blank, and the effect string uses a fixed 1 instead of the score.
         totalScore = 0;
         
         textName.text = "<color=#999999>" + relationShip.m_strName + "</color>";
         textScore.text = string.Empty;
         textEffDesc.text = "<color=#999999>" + STR.Get("UI1594") + ' ' + Info.GetMagicEffectStr(relationShip.m_sEffID,1f,false) + "</color>";
      }

      TooltipCreator.Add(relationShip, this.transform);
   }
}
