using Services;

/// <summary>
/// Reports each open and exit of the game, with the time, to the log service.
/// </summary>
public class AliyunLog : Singleton<AliyunLog>
{
    public void UserdataLog(EMLoginState state)
    {
        Analytics.LogEvent("userdata_" + state, Saver.GetNowTime());
    }
}
