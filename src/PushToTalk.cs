/*
 * Records a voice clip for as long as this widget is active. Enabling it starts the recorder
 * singleton and the progress coroutine, and disabling it stops recording and restores the music.
 * The recorder is handed reqVoiceRecord, which rejects short clips or sends the packet to the
 * current chat channel. isDownButton pairs each start with one stop and keeps the progress loop
 * running. timeStart, set in startRecording, feeds updateProgress.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PushToTalk : MonoBehaviour {

    /// <summary>
    /// Allowed gap, in seconds, between wall-clock recording time and the recorder's own
    /// recordingSec before the recording counts as failed.
    /// </summary>
    private const float THRESHOLD_DIFF_REALTIME_RECORDED = 1.0f;
    /// <summary>
    /// Clips shorter than this many seconds are not sent.
    /// </summary>
    private const float MIN_VOICE_CHAT_SEC = 2.0f;

    /// <summary>
    /// Only the first instance registers itself, and only that instance clears it on destroy.
    /// </summary>
    public static PushToTalk obj;

    private RectTransform rtRecording;
    private Text textRecording;
    private float widthRecording;

    private float timeStart;
    private bool isDownButton;

    protected void OnDestroy() {
        if (obj == this)
            obj = null;
    }

    void Awake () {
        if (null == obj)
            obj = this;

        // get obj
        Smart.BeginSearch(this);
        Smart.IN("Gauge");
        rtRecording = Smart.CHILD<RectTransform>("Fill");
        textRecording = Smart.CHILD<Text>("Text");
        Smart.OUT();

        // Full bar width, used as the 100% reference for the progress fill.
        widthRecording = rtRecording.rect.width;

        // Also run here so the recorder exists early; without microphone permission it only
        // reports the error.
        _initVoiceChatObject();
	}

    /// <summary>
    /// Returns false after reporting missing permission; otherwise it makes sure the voice chat
    /// objects exist and activates the recorder.
    /// </summary>
    private bool _initVoiceChatObject() {
        // Microphone 유무 체크
        if (!Application.HasUserAuthorization(UserAuthorization.Microphone)) {
            VoiceChatInfo.addSystemMsg(eErrorMessageVoiceChat.eNotPermissionMicrophone);
            return false;
        }

        VoiceChatInfo.createVoiceChatObject();

        // NOTICE: VoiceChatRecorder는 Singleton으로 무조건 한번은 생성되어야되며, obj는 초기화시 Start가 호출됨과 동시에 null로 설정된다.
        VoiceChatRecorder.obj.gameObject.SetActive(true);
        return true;
    }

    public void startRecording() {
        if (!_initVoiceChatObject())
            return;

        // Real time since startup is used, so Time.timeScale does not affect the measured length.
        timeStart = Time.realtimeSinceStartup;

        // init Record
        VoiceChatRecorder.obj.reqVoiceRecord = reqVoiceRecord;
        VoiceChatRecorder.obj.IsActiveVoiceChat = true;

        StartCoroutine(updateProgress());
    }

    public void stopRecording() {
        VoiceChatRecorder.obj.IsActiveVoiceChat = false;
        VoiceChatRecorder.obj.reqVoiceRecord = null;
    }

    /// <summary>
    /// Polls every 0.1 s while recording is active, the button is held and the elapsed time is
    /// under MAX_SEC_SEND_PACKETS. For example, if that limit were 10, at 2.5 s the fill would be
    /// 25% of widthRecording and the text would read 2.
    /// </summary>
    IEnumerator updateProgress() {
        if (null == rtRecording || null == VoiceChatRecorder.obj)
            throw new System.NullReferenceException();

        float realTime = 0.0f;
        bool isForceStop = false;

        while (VoiceChatInfo.isActiveRecord()
            && (true == isDownButton)
            && realTime < VoiceChatRecorder.obj.MAX_SEC_SEND_PACKETS
            ) {
            realTime = Time.realtimeSinceStartup - timeStart;
            float rate = realTime / VoiceChatRecorder.obj.MAX_SEC_SEND_PACKETS;
            rtRecording.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rate * widthRecording);
            // Seconds are truncated to an integer and followed by a closing quote mark.
            textRecording.text = ((int)realTime).ToString() + "”";

            // If the recorder lags wall-clock time by more than the threshold, an error is shown
            // and the loop is left.
            if (realTime - VoiceChatRecorder.obj.recordingSec> THRESHOLD_DIFF_REALTIME_RECORDED) {
                VoiceChatInfo.addSystemMsg(eErrorMessageVoiceChat.eFailedRecord);
                Debug.LogError("not match recording voice length");
                isForceStop = true;
                break;
            }

            yield return new WaitForSeconds(0.1f);
        }
        
        // 최대 보내는 용량에 도달했을시에 강제로 종료시킨다.
        if (realTime >= VoiceChatRecorder.obj.MAX_SEC_SEND_PACKETS
            || true == isForceStop) {
            // Deactivating this object runs OnDisable, which stops the recorder and restores the
            // music.
            gameObject.SetActive(false);
        }
        
        yield return null;
    }

    void OnEnable() {
        // isDownButton prevents a second start without an intervening stop.
        if (true == isDownButton) {
            return;
        }
        isDownButton = true;

        if (null != rtRecording) {
            rtRecording.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0.0f);
        }

        startRecording();

        // The music is faded only when no voice playback is running; the matching call in
        // OnDisable passes false.
        if (null == VoiceChatPlayer.obj || !VoiceChatPlayer.obj.IsActivePlay) {
            ContainerSys.MusicContainer.single.FadeInOrOut(0.5f, true, true, 0.1f);
        }
    }

    void OnDisable() {
        if (false == isDownButton) {
            return;
        }
        isDownButton = false;

        // Returns before stopRecording, which would dereference the missing recorder.
        if (null == VoiceChatRecorder.obj) {
            Debug.LogError("VoiceChatRecorder is null");
            return;
        }

        stopRecording();

        // NOTICE: VoiceChatRecorder는 Singleton으로 생성되기때문에 한번은 생성해줘야되고, obj는 초기화시 Start가 호출되는 시점에 null로 설정된다.
        VoiceChatRecorder.obj.gameObject.SetActive(false);

        // The music is not restored while the recorder echoes or a voice clip is playing.
        if (!VoiceChatRecorder.obj.isEcho && !VoiceChatInfo.isActivePlay()) {
            ContainerSys.MusicContainer.single.FadeInOrOut(0.5f, false, true, 0.1f);
        }
    }

    /// <summary>
    /// For example, with recordingSec 1.5 the clip is under 2 s and only a message is shown.
    /// Otherwise, outside a guild war the normal tab sends a chat link, with a Heltant area tag
    /// added on that channel, and the guild tab sends a guild link. Other tabs send nothing, and
    /// during a guild war it always goes to the guild.
    /// </summary>
    void reqVoiceRecord(packetVoice _data) {
        if (VoiceChatRecorder.obj.recordingSec < MIN_VOICE_CHAT_SEC) {
            VoiceChatInfo.addSystemMsg(eErrorMessageVoiceChat.eNotEnoughVoiceChat);
        }
        else {
            string strData = _getTextRecordSec();

            // broad bit Flag
            byte btBroadFlag = 3;

            // 요청
            if (null == PagePlayGuildWar.obj) {
                // 일반 채팅
                if (Info.curChatTab == Info.ChatTabType.Normal) {
                    if (Info.sCurChatChannel == Info.HeltantDefEnterChatChannel) {
                        Info.AddStringHeltantDefArea(ref strData, PageHeltantDefence.jMyInfo.m_sCurAreaIdx, false);
                    }
                    FenviDex.JChatClient.Obj.ChatLinkREQ(
                        btBroadFlag, 0, strData, _data.listDatas, _data.listLength);
                }
                // 길드 채팅
                else if (Info.curChatTab == Info.ChatTabType.Guild) {
                    FenviDex.JChatClient.Obj.ChatGuildLink_REQ(
                        btBroadFlag, 0, strData, _data.listDatas, _data.listLength);
                }
            }
            else {
                FenviDex.JChatClient.Obj.ChatGuildLink_REQ(btBroadFlag, 0, strData, _data.listDatas, _data.listLength);
            }
        }

        // Re-arms addSystemMsg so the next error can be shown.
        VoiceChatInfo.addedSystemMessage = false;
    }

    /// <summary>
    /// For example, 3.9 recorded seconds gives "3”".
    /// </summary>
    string _getTextRecordSec() {
        return ((int)VoiceChatRecorder.obj.recordingSec).ToString() + "”";
    }
}
