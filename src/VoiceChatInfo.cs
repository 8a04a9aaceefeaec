/*
 * Holds static voice chat settings and helpers. These cover creating the voice chat prefab,
 * normalising recorded loudness, querying the recorder and player singletons, and showing at most
 * one error message until addedSystemMessage is reset.
 */
using System;
using UnityEngine;

public class VoiceChatInfo {
    public static PresetEnum.ePreset selectPreset = PresetEnum.ePreset.eOpus24K;
    public static eEncodeFrame encodeFrame = eEncodeFrame.eFrame40ms;
    public static eTypeVoiceChat typeVoiceChat = eTypeVoiceChat.ePushToTalk;

    /// <summary>
    /// Static initializers run in textual order, so activePreset uses selectPreset's initial value
    /// and frameSize uses activePreset. Later assignments to selectPreset or encodeFrame do not
    /// update them.
    /// </summary>
    public static Preset activePreset = PresetEnum.create(selectPreset);
    public static int frameSize = VoiceChatUtil.getFrameSizeByDelay(encodeFrame, activePreset.frequency);
    public static readonly int bitrate = 6000;

    public static readonly float DB_NORMALIZE = -30.0f;
    public static readonly float THRESHOLD_AMPLIFY = 4.0f;

    public static bool addedSystemMessage = false; // NOTICE: 특정 시점 이후에 원래 종료가 되면서 PushToTalk 위젯이 OnDisable되는 시점에 에러 메세지가 호출됩니다. 그걸 방지하기 위해 이 값을 체크해서 에러 메세지를 출력합니다.

    /// <summary>
    /// Clears the message flag, then instantiates the VoiceChat prefab only if neither the recorder
    /// nor the player exists yet.
    /// </summary>
    public static void createVoiceChatObject() {
        addedSystemMessage = false;

        // 인스턴스 체크
        if (null != VoiceChatRecorder.obj
            || null != VoiceChatPlayer.obj)
            return;

        // NOTICE: 해당 오브젝트는 Manager의 MoveProcess가 호출될 때 MoveNextPage에 의해 Page가 변경되더라도 Destroy되지 않고,
        //         DonDestroyMark가 붙은 GameObject의 Transform.parent는 GameApp의 Transform으로 설정된다.
        GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("VoiceChat")) as GameObject;
        UtilSys.JUtil.InitTransform(obj.transform);
    }

    /// <summary>
    /// Multiplies samples by 10^_powValue only when the exponent is strictly between -4 and 4, and
    /// clamps results above 1.0. For example, 0.5 with exponent 1 gives 5, clamped to 1.0.
    /// </summary>
    public static void amplifyVoice(float[] _src, float _powValue) {
        if (-1f * THRESHOLD_AMPLIFY < _powValue
            && THRESHOLD_AMPLIFY > _powValue) {
            for (int i = 0; i < _src.Length; i++) {
                _src[i] *= Mathf.Pow(10, _powValue);
                if (_src[i] > 1.0f)
                    _src[i] = 1.0f;
            }
        }
    }

    /// <summary>
    /// Exponent that brings the clip to -30 dB. For example, a clip at -50 dB gives (−30+50)/20 =
    /// 1, a tenfold gain.
    /// </summary>
    public static float getPowValueNormalizeDecibel(float[] _voice) {
        return (DB_NORMALIZE - getDecibel(_voice)) / 20.0f;
    }

    /// <summary>
    /// RMS level in dB relative to 1.0; for example, all samples at 0.1 give RMS 0.1, which is -20
    /// dB.
    /// </summary>
    public static float getDecibel(float[] _voice) {
        float Sum = 0.0f;
        for (int i = 0; i < _voice.Length; ++i) {
            Sum += Mathf.Pow(_voice[i], 2);
        }

        float RMS_Amplitude = Mathf.Sqrt(Sum / _voice.Length);

        // Sound is too quiet for there to be any useful information.
        if (0.0f >= RMS_Amplitude)
            Debug.LogWarning("record voice power is INVALID!!");

        // Silence gives RMS 0 and Log10 returns negative infinity; an empty array gives NaN. In
        // both cases amplifyVoice then skips, because its range test fails.
        float db = 20 * Mathf.Log10(RMS_Amplitude);
        return db;
    }

    public static bool isActiveRecord() {
        return null != VoiceChatRecorder.obj
            && true == VoiceChatRecorder.obj.IsActiveVoiceChat;
    }

    public static bool isActivePlay() {
        return null != VoiceChatPlayer.obj
            && true == VoiceChatPlayer.obj.IsActivePlay;
    }

    public static bool isActiveVoiceChat() {
        return isActiveRecord()
            || true == isActivePlay();
    }

    /// <summary>
    /// Returns false without showing anything once a message has been shown since the last reset,
    /// or for an error it does not map. eNotEnoughVoiceChat and eFailedRecord show the same text
    /// key.
    /// </summary>
    public static bool addSystemMsg(eErrorMessageVoiceChat _error) {
        if (true == addedSystemMessage)
            return false;

        bool isAdded = true;
        if (eErrorMessageVoiceChat.eNotEnoughVoiceChat == _error)
            PageMgr.AddSystemMessage(STR.Get("UI1993"));
        else if (eErrorMessageVoiceChat.eNotFoundMicrophone == _error)
            PageMgr.AddSystemMessage(STR.Get("UI2087"));
        else if (eErrorMessageVoiceChat.eNotPermissionMicrophone == _error)
            PageMgr.AddSystemMessage(STR.Get("UI2001"));
        else if (eErrorMessageVoiceChat.eFailedRecord == _error)
            PageMgr.AddSystemMessage(STR.Get("UI1993"));
        else
            isAdded = false;

        if (isAdded)
            addedSystemMessage = true;

        return isAdded;
    }
}
