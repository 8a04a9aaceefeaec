/*
 * Keeps named countdown timers in one static dictionary keyed by EType. They are measured with
 * Time.realtimeSinceStartup, so Time.timeScale does not affect them. Set starts a countdown, and
 * SetLoop starts a repeating period with an initial offset. GetF, Get and GetProgress only read
 * the timers. Check and GetLoop also restart or advance them. TimeStamp is a separate stopwatch on
 * the same clock.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeStamp
{
   private float _startTime;

   public TimeStamp()
   {
      _startTime = Time.realtimeSinceStartup;
   }

   public float GetElapsed()
   {
      return Time.realtimeSinceStartup - _startTime;
   }
}

public class RemainTime : MonoBehaviour
{
   /// <summary>
   /// Explicit values fix where each group starts: 0–7, 8–11, then 12 onward.
   /// </summary>
   public enum EType
   {
      eRpeat_CheckRefreshTimeAlarmIcon = 0,
      eRpeat_ConnectChatServer,
      eRpeat_CheckVersion,
      eRpeat_MineInfo,
      eRpeat_DynamicDataUpdate,
      eRpeat_TopBarNewCheck,
      eRpeat_CheckP2PReport,

      eRpeat_HeltantDefList,
                           
      eLoop_MineCandle = 8,
      eLoop_SkillPoint,
      eLoop_Gogi,
      eLoop_HeltantDefPlayCnt,

      eBlackMarketOpen = 12,
      eFreeGacha_Gold,
      eFreeGacha_Cash,
      eCheckRestartApp,
      ePostList,
      eGetServerListTimeout,
      eEventOpen,
      eCarnivalEventOpen,
      eCarnivalEventReward,
      eGuildWar,

      ePremDimPullList,

      eGuildWarRemainTime,
      eGuildWarFinishRemainTime,
      eGuildWarMatchRemainTime,

      eFreeGacha_PremiumCash,
      eGuildWarSkirmishRemainTime,

      eGuildRaidProgressTime,

      eGuildRaidDunProgressTime1,
      eGuildRaidDunProgressTime2,
      eGuildRaidDunProgressTime3,
      eGuildRaidDunProgressTime4,
      eGuildRaidListEnterTime,

      eWorldRaidRemainTime,

      eHeltantDefPlayRemainTime,
      eHeltantDefListTime,
   }

   private class EltInfo
   {
      /// <summary>
      /// Clock reading the timer counts from; remainSec is the countdown length or the loop period.
      /// </summary>
      public float startTime;
      public int remainSec;
   }
   private static Dictionary<EType, EltInfo> dicTimer = new Dictionary<EType, EltInfo>();

   public static void InitRepeatTpye()
   {
      Set(EType.eRpeat_CheckRefreshTimeAlarmIcon, 1);
      Set(EType.eRpeat_ConnectChatServer, 5);
      Set(EType.eRpeat_CheckVersion, 1200);
      Set(EType.eRpeat_DynamicDataUpdate, 900);
      Set(EType.eRpeat_TopBarNewCheck, 180);
      Set(EType.eRpeat_CheckP2PReport, 2);
   }

   public static void Set(EType type, int remainSec)
   {
      // Reusing a type overwrites its timer and restarts it from now.
      if(dicTimer.ContainsKey(type) == false)
      {
         dicTimer.Add(type, new EltInfo());
      }
      dicTimer[type].startTime = Time.realtimeSinceStartup;
      dicTimer[type].remainSec = remainSec;
   }

   public static void SetLoop(EType type, int remainSec, int loopSec)
   {
      if(dicTimer.ContainsKey(type) == false)
      {
         dicTimer.Add(type, new EltInfo());
      }
      // The start is backdated so the first period ends after remainSec. With loop 60 and remain
      // 15, start is now-45, and GetF returns 60-45 = 15.
      dicTimer[type].startTime = Time.realtimeSinceStartup - loopSec + remainSec;
      dicTimer[type].remainSec = loopSec;
   }


   public static float GetF(EType type)
   {
      if(dicTimer.ContainsKey(type) == false)
         return 0f;
      // Rounded up to whole seconds despite the float return type: a 10 s timer after 3.2 s gives
      // 6.8, returned as 7. Unknown types read 0.
      return Mathf.CeilToInt(Mathf.Max(0, dicTimer[type].remainSec - (Time.realtimeSinceStartup - dicTimer[type].startTime)));
   }

   public static int Get(EType type)
   {
      return Mathf.CeilToInt(GetF(type));
   }

   public static int GetProgress(EType type)
   {
      if(dicTimer.ContainsKey(type) == false)
         return 0;
      // Seconds since start, rounded up; 0 for unknown types.
      return Mathf.CeilToInt(Time.realtimeSinceStartup - dicTimer[type].startTime);
   }

   public static bool Check(EType type)
   {
      if(dicTimer.ContainsKey(type) == false)
         return false;

      float remainSec = GetF(type);
      // On expiry the timer restarts from now, dropping any overshoot, so polling fires about once
      // per interval.
      if(remainSec <= 0f)
      {
         dicTimer[type].startTime = Time.realtimeSinceStartup;
         return true;
      }
      return false;
   }

   public static int GetLoop(EType type)
   {
      if(dicTimer.ContainsKey(type) == false)
         return 0;
      // Counts whole periods elapsed. If at least one has passed, the start moves forward and the
      // remainder is kept. With period 60 and 130 s elapsed, it returns 2 and the start becomes
      // now-10.
      int v = Mathf.FloorToInt((Time.realtimeSinceStartup - dicTimer[type].startTime) / dicTimer[type].remainSec);
      if(v > 0)
      {
         float over = Mathf.Repeat(Time.realtimeSinceStartup - dicTimer[type].startTime, dicTimer[type].remainSec);
         dicTimer[type].startTime = Time.realtimeSinceStartup - over;
      }
      return v;
   }
}
