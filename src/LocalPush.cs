/*
 * Schedules device notifications before a guild war starts. SetPush dispatches on the push type;
 * the guild-war path runs only when the push option is on, and for each alarm it cancels the
 * earlier one with the same ID before scheduling again, so repeated calls replace rather than
 * stack alarms. CancelPush clears both alarms using the same key-derived IDs.
 */
using UnityEngine;
using static JOptionInfo;

public class LocalPush : MonoBehaviour
{
    public enum EPushType {
        eNone,
        eGuildWar
    }

    /// <summary>
    /// Two keys, one for the 15-minute warning and one for the start alarm.
    /// </summary>
    static string[] PUSH_KEY = {
          "PushID1"
        , "PushID2"
    };

    static public void SetPush(EPushType eType, int remain_sec)
    {
        // eNone and any other type schedule nothing.
        switch (eType) {
        case EPushType.eGuildWar:
            _set_guild_war(remain_sec);
            break;
        }
    }

    static void _set_guild_war(int remain_sec)
    {
        if (Info.optionInfo.Get(EOptionType.PushAlarm) != 1)
            return;
        if (remain_sec <= 0)
            return;

        int remain_15min_event_id = _get_event_id(PUSH_KEY[0]);
        int remain_0min_event_id  = _get_event_id(PUSH_KEY[1]);
        const int remain_min = 15;

        // The warning is scheduled only when at least 15 minutes remain: 1500 s gives a warning in
        // 600 s and a start alarm in 1500 s, while 600 s gives only the start alarm.
        if (remain_sec >= remain_min * 60)
        {
            long remain_15min_sec = remain_sec - (remain_min * 60);
            VBPlugin.Obj.IgaCancelLocalPush(remain_15min_event_id);
            VBPlugin.Obj.IgaLocalPush(remain_15min_sec, STR.Get("UI1250", remain_min.ToString()), remain_15min_event_id);
        }

        VBPlugin.Obj.IgaCancelLocalPush(remain_0min_event_id);
        VBPlugin.Obj.IgaLocalPush(remain_sec, STR.Get("UI1309"), remain_0min_event_id);
    }

    static int _get_event_id(string key)
    {
        // The ID is the key's string hash, so the same key yields the same ID for cancelling
        // within a run.
        return key.GetHashCode();
    }

    static public void CancelPush()
    {
        int remain_15min_event_id = _get_event_id(PUSH_KEY[0]);
        int remain_0min_event_id  = _get_event_id(PUSH_KEY[1]);
        VBPlugin.Obj.IgaCancelLocalPush(remain_15min_event_id);
        VBPlugin.Obj.IgaCancelLocalPush(remain_0min_event_id);
    }
}
