/*
 * Animates reward objects that swing on a circle around a shared "Resource" anchor into resting
 * places, then can shift along that circle. A single rate sets each position: at rate 1 the object
 * sits exactly on the anchor. Update first plays a swing-in with overshoot. Once that ends, it
 * plays any pending Shift. LateUpdate keeps the attached GUI transform just in front of the object
 * toward trCam. RewardEltChest adds a chest copy whose opening clip, effect, sound and shrink fire
 * at fixed times after Start. It then either counts an amount up or bounces item slots into place.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardElt : MonoBehaviour
{
   static float COUNT_SOUND_GAP = 0.07f;

   static float INIT_ANGLE = 45f;
   static float OVER_ANGLE_RATE = 0.05f;

   static float MOVE_RADIUS = 120f;
   public float MOVE_END_POS_RATE;

   /// <summary>
   /// Shared by all elements; only up to five count toward the middle index mid =
   /// (min(total,5)-1)/2.
   /// </summary>
   public static int totalReward = 0;
   //인자.
   public PageBattleTitle.RewardID rid;
   public RewardCategory category;
   public Transform trGUI; //gui상 위치, 이펙트 붙이는데 이용.
   public Transform trCam;
   public bool reverse_showing;

   //등장 대기.
   protected Transform trRes;
   protected float timeToStart;
   float timeToSoundGap = COUNT_SOUND_GAP;

   static float SHOW_TIME = 0.3f;
   static float SHOW_RECOVER_TIME = 0.1f;
   bool showing = true;

   static float SHIFT_GAP = 0.05f;
   static float SHIFT_FIRST_GAP = 0.1f;
   static float SHIFTING_TIME = 0.3f;
   static float SHIFT_ANGLE_RATE = 0.3f;
   public int idxOrder = -1;

   bool shifting;
   Vector3 rotCen;

   /// <summary>
   /// rateShift is the current rate; the start and end rates bound a Shift interpolation.
   /// </summary>
   float timeToShift, rateShift, rateShiftStart, rateShiftEnd;

   float over_rate;

   void Start()
   {
      _Build();
      // Set after _Build in unscaled time; all swing-in and chest timings count from here.
      timeToStart = Time.unscaledTime;
      ContainerSys.SoundContainer.single.Play( "slashsword", 1.4f );
   }

   protected virtual void _Build()
   {
      // Needs a sibling named "Resource". The element starts there and rotates about a point 120
      // units behind it on z.
      trRes = transform.parent.FindChild( "Resource" );

      transform.localPosition = trRes.localPosition;

      rotCen = trRes.localPosition;
      rotCen.z -= MOVE_RADIUS;

      float mid = (Mathf.Min(totalReward, 5) - 1) * 0.5f;
      // Elements after the middle rest back by 0.3 per step, capped at two steps, minus
      // MOVE_END_POS_RATE. With totalReward 5 (mid 2), idxOrder 4 gives -0.6-M, and idxOrder 1
      // gives -M.
      over_rate = -Mathf.Clamp(idxOrder - mid, 0, 2) * SHIFT_ANGLE_RATE - MOVE_END_POS_RATE;
      _set_showing_pos( over_rate );
   }

   public virtual bool IsOverTime()
   {
      return false;
   }

   public void Shift( int cnt, bool over )
   {
      shifting = true;
      // Higher idxOrder starts earlier. With cnt 4, idxOrder 2 waits 0.1 s and idxOrder 0 waits
      // 0.2 s.
      int idx = cnt - 2 - idxOrder;
      timeToShift = Time.unscaledTime + SHIFT_FIRST_GAP + SHIFT_GAP * idx;
      rateShiftStart = rateShift;
      if(over)
      {
         rateShiftEnd = rateShift + SHIFT_ANGLE_RATE;
      }
      else
      {
         float mid = (Mathf.Min(totalReward, 5) - 1) * 0.5f;
         // With totalReward 5 and cnt 3, mid is 2 and shift is 0. idxOrder 0 ends at 1+2*0.3 =
         // 1.6, and idxOrder 2 ends at 1.0.
         float shift = -Mathf.Max(0, cnt - 1 - mid);
         rateShiftEnd = 1 + (shift + cnt - 1 - idxOrder) * SHIFT_ANGLE_RATE;
      }
   }

   protected virtual void Update()
   {
      float subTime = Time.unscaledTime - timeToStart;
      if(showing)
      {
         float k = 0;
         // A sine ease over 0.3 s reaches over_rate+1.05, then a cosine ease over 0.1 s settles at
         // over_rate+1. Because of the else-if, a Shift requested during this waits until it ends.
         if(subTime < SHOW_TIME)
         {
            float t = Mathf.Min( subTime / SHOW_TIME, 1 );
            float r = Mathf.Sin( t * Mathf.PI * 0.5f );
            k = over_rate + r * (1 + OVER_ANGLE_RATE);
         }
         else if(subTime < SHOW_TIME + SHOW_RECOVER_TIME)
         {
            subTime -= SHOW_TIME;
            float t = Mathf.Min(subTime / SHOW_RECOVER_TIME, 1);
            float r = 0.5f - Mathf.Cos( t * Mathf.PI ) * 0.5f;
            k = 1 + over_rate + (1-r) * OVER_ANGLE_RATE;
         }
         else
         {
            k = 1 + over_rate;
            showing = false;
         }
         _set_showing_pos( k );
      }
      else if(shifting)
      {
         subTime = Time.unscaledTime - timeToShift;
         // Nothing moves before the staggered start time.
         if(subTime < 0)
         {
            return;
         }
         float t = Mathf.Clamp( subTime / SHIFTING_TIME, 0, 1);
         if(t == 1)
         {
            shifting = false;
         }
         float r = Mathf.Sin( t * Mathf.PI * 0.5f );
         // Sine ease from start rate to end rate over 0.3 s.
         float k = rateShiftStart * (1 - r) + rateShiftEnd * r;
         _set_showing_pos( k );
      }
   }
   void LateUpdate()
   {
      if(!trGUI) return ;

      if(!trGUI.gameObject.activeSelf)
      {
         trGUI.gameObject.SetActive(true);
      }
      var pos = transform.position;
      var dir = trCam.position - pos;
      // Placed 20 units from the object toward the camera so the GUI draws in front.
      trGUI.position = pos + dir.normalized * 20;
   }

   void _set_showing_pos( float rate )
   {
      // LenusPoint rewards never move, and their rate is not recorded.
      if(rid.cat == RewardCategory.LenusPoint)
      {
         return ;
      }
      rateShift = rate;
      float reversed = reverse_showing ? -1 : 1;
      // The angle is 45*(1-rate), mirrored when reverse_showing is set. Rate 0 is 45° off, rate 1
      // lands on the anchor, and rates above 1 swing past it.
      transform.localPosition = Quaternion.AngleAxis( INIT_ANGLE * (1 - rate) * reversed, Vector3.up ) * (Vector3.forward * MOVE_RADIUS) + rotCen;

   }

   protected void _count_sound()
   {
      // A tick plays at most every 0.07 s, with the remainder carried over. The counter starts at
      // the full gap, so the first call plays at once.
      timeToSoundGap += Time.unscaledDeltaTime;
      if(timeToSoundGap >= COUNT_SOUND_GAP)
      {
         ContainerSys.SoundContainer.single.Play("countfast", 1.2f);
         timeToSoundGap -= COUNT_SOUND_GAP;
      }
   }
}

public class RewardEltChest : RewardElt
{
   static float TIME_TO_SND = 0.8f;
   static float TIME_TO_EFF = 0.9f;
   static float TIME_START_SMALL = 1.4f;
   static float TIME_LENGTH_SMALL = 0.3f;

   static float TIME_START_COUNT = 1f;
   static float TIME_LENGTH_COUNT = 0.6f;

   static float TIME_START_ITEM = 1f;
   static float TIME_BOUNCE_ITEM = 0.8f;
   static float TIME_ITEM_GAP = 0.2f;


   static Vector2 POS_ITEM_BY_1 = new Vector2( 0, 10 );
   static Vector2[] POS_ITEM_BY_2 = new Vector2[2]{ new Vector2( 35, 35 ), new Vector2( -35, -20) };
   static Vector2[] POS_ITEM_BY_3 = new Vector2[3]{ new Vector2( 40, 60 ), new Vector2( -40, 20 ), new Vector2( 20, -45) };
   

   /// <summary>
   /// Indexed by (int)category for the first four categories. res names the "Chest…" child of
   /// Resource to copy. TIME_TO_ANI gives the delay before the opening clip, and SHIFT_ANI gives
   /// where the clip starts.
   /// </summary>
   private static string[] res = new string[] { "Gold", "Etc", "Cubic", "Item" };
   private static float[] TIME_TO_ANI = new float[] { 0.2f, 0, 0, 0 };
   private static float[] SHIFT_ANI = new float[] { 0, 0.15f, 0.5f, 0.45f };

   Transform trChest, trMesh;
   UnityEngine.UI.Image imgIcon;
   UnityEngine.UI.Text txtAmount;
   List<Vector3> posItemEnd = new List<Vector3>();
   bool ani_played, eff_played, snd_played, scaled;

   List<bool> isReached = new List<bool>();

   protected override void _Build()
   {
      base._Build();

      int idx = (int)category;
      if(idx >= 4)
      {
         Debug.LogError( "RewardChestElt category = " + category.ToString() );
      }
      Transform trChestOri = trRes.FindChild( "Chest" + res[idx] );
      GameObject go = Instantiate( trChestOri.gameObject ) as GameObject;
      go.name = res[idx];
      trChest = go.transform;
      trChest.parent = transform;
      trChest.localPosition = trChestOri.localPosition;
      trChest.localRotation = trChestOri.localRotation;

      trMesh = trChest.FindChild( "Mesh" );

      go.SetActive(true);

      if(trGUI)
      {
         if(category == RewardCategory.ChestItem)
         {
            // Item slots are shrunk to 0.7 and parented under trGUI. Preset layouts place one, two
            // or three slots. Each final spot is stored as the bounce target.
            int cnt = rid.listSlot.Count;
            for(int i = 0;i < rid.listSlot.Count;++i)
            {

               DynamicSlot ds = rid.listSlot[i];
               
               ds.resizeRate = 0.7f;
               ds.ResizeElt();
               ds.transform.SetParent(trGUI);
               ds.transform.localScale = Vector3.one;
               ds.transform.localScale = Vector3.one;

               if(cnt == 1)
               {
                  ds.transform.localPosition = POS_ITEM_BY_1;
               }
               else if(cnt == 2)
               {
                  ds.transform.localPosition = POS_ITEM_BY_2[i];
               }
               else if(cnt == 3)
               {
                  ds.transform.localPosition = POS_ITEM_BY_3[i];
               }
               posItemEnd.Add(ds.transform.localPosition);
               isReached.Add(false);
            }
         }
         else
         {
            imgIcon = trGUI.CHILD<UnityEngine.UI.Image>( "Icon" );
            txtAmount = trGUI.CHILD<UnityEngine.UI.Text>( "Amount" );
         }

      }

      // Effect defaults to "chestlight". Gold chests, cubic chests and material type 0 override
      // it.
      switch(category)
      {
         case RewardCategory.ChestGold:
           eff = "chestgold";
            break;

         case RewardCategory.ChestCubic:
            eff = "chestcubic";
            break;

         case RewardCategory.ChestMaterial:
            if(rid.material_type == 0)
            {
               eff = "chestgold";
            }
            break;
         default:
            break;
      }
   }

   string eff = "chestlight";

   public override bool IsOverTime()
   {
      // True from 1.4 s after Start, when the shrink begins. timeToStart is 0 until Start runs.
      return timeToStart > 0 && Time.unscaledTime - timeToStart > TIME_START_SMALL;
   }

   protected override void Update()
   {
      base.Update();

      int idx = (int)category;

      float subTime = Time.unscaledTime - timeToStart;
      // Each one-shot step has its own flag. The opening clip plays first (after 0.2 s for index
      // 0, otherwise at once), then the sound at 0.8 s, the effect at 0.9 s, and the shrink from
      // 1.4 s to 1.7 s.
      if(!ani_played && subTime >= TIME_TO_ANI[idx])
      {
         ani_played = true;
         trMesh.GetComponent<UnityEngine.Animation>().Play( "opening" );
         trMesh.GetComponent<UnityEngine.Animation>()[ "opening" ].time = SHIFT_ANI[idx];

      }

      if(!eff_played && subTime >= TIME_TO_EFF)
      {
         eff_played = true;
         if(!string.IsNullOrEmpty(eff))
         {
            EffectSys.EffManager.single.Add( eff, transform );
         }
      }

      if(!snd_played && subTime >= TIME_TO_SND)
      {
         snd_played = true;
         ContainerSys.SoundContainer.single.Play( "chestopen", 1.4f );
      }

      if(!scaled && subTime > TIME_START_SMALL)
      {
         subTime -= TIME_START_SMALL;
         float t = Mathf.Min( subTime / TIME_LENGTH_SMALL, 1 );
         float r = Mathf.Sin( t * Mathf.PI * 0.5f );
         // The chest shrinks to 0.8 scale with a sine ease over 0.3 s.
         trChest.localScale = Vector3.one * (1 - r * 0.2f);
         if(t == 1)
         {
            scaled = true;
         }
      }

      if(category == RewardCategory.ChestItem)
      {
         _update_items();
      }
      else
      {
         _update_count();
      }

   }

   void _update_count()
   {
      if(!trGUI) return ;
      // Counting starts 1 s after Start and rises linearly over 0.6 s. An amount of 250 shows
      // "+125" at 0.3 s. The text is reassigned only when it changes, and a tick plays while t<1.
      float subTime = Time.unscaledTime - timeToStart - TIME_START_COUNT;
      if(subTime < 0)
      {
         return ;
      }
      imgIcon.gameObject.SetActive( true );
      txtAmount.gameObject.SetActive( true );
      float t = Mathf.Clamp( subTime / TIME_LENGTH_COUNT, 0, 1 );
      string str = '+' + Mathf.RoundToInt( rid.amount * t ).ToString();
      if(txtAmount.text != str)
      {
         txtAmount.text = str;
      }
      if(t < 1)
      {
         _count_sound();
      }
   }

   void _update_items()
   {
      if(!trGUI) return ;
      float subTime = Time.unscaledTime - timeToStart - TIME_START_ITEM;
      if(subTime < 0) return;

      for(int i = 0; i < rid.listSlot.Count; ++i)
      {
         if(isReached[i]) continue;
         DynamicSlot ds = rid.listSlot[i];
         // subTime is scaled in place, so the factor compounds for each item not yet reached. Item
         // 1 runs at ×1.2 and item 2 at ×1.2×1.4 = 1.68.
         subTime *= (1 + TIME_ITEM_GAP * i);
         float t = Mathf.Min( subTime / TIME_BOUNCE_ITEM, 1 );
         float r = Mathf.Sin(t * Mathf.PI);
         Vector3 end = posItemEnd[i];
         // Each slot moves linearly from the origin to its target along a sine arc that peaks 200
         // units up at t=0.5. On arrival it plays one flash sound and is marked reached.
         ds.transform.localPosition = new Vector3( end.x * t, end.y * t + r * 200, end.z * t );
         ds.gameObject.SetActive(true);
         if(t == 1)
         {
            ContainerSys.SoundContainer.single.Play( "flash", 1.4f );
            isReached[i] = true;
         }
      }
   }
}
