/// <summary>
/// Voice chat failures that VoiceChatInfo.addSystemMsg shows as a system message.
/// </summary>
public enum eErrorMessageVoiceChat
{
    eNotEnoughVoiceChat,
    eNotFoundMicrophone,
    eNotPermissionMicrophone,
    eFailedRecord,
}
