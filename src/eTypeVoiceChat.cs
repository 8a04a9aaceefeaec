/// <summary>
/// How voice chat is recorded; only push-to-talk exists.
/// </summary>
public enum eTypeVoiceChat
{
    ePushToTalk,
}
