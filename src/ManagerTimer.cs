using UnityEngine;

/// <summary>
/// 真实时间计时. Each timer keeps the real time it was set at, across launches.
/// </summary>
public class ManagerTimer : ManagerBase<ManagerTimer>
{
    public void SetRealTimeTimer(TimerName timerName)
    {
        PlayerPrefs.SetString("RealTime" + timerName, System.DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
    }

    /// <summary>
    /// Whole seconds since the timer was set; counting whole seconds on both ends keeps no
    /// remainder between two calls.
    /// </summary>
    public int GetRealTimeTimer(TimerName timerName)
    {
        return (int)(System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - long.Parse(PlayerPrefs.GetString("RealTime" + timerName, "0")));
    }
}
