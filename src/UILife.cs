/*
 * Shows lives and a countdown, refreshing once a second. While unlimited life runs, it shows the
 * remaining time. Below the maximum, it counts down to the next life and grants every life earned
 * since the last tick. At the maximum, it shows Full and holds the countdown at one full recovery
 * period.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILife : MonoBehaviour
{
    public Text lifeText;
    public Text timerText;
	void Start () 
    {
        ManagerData.Instance.OnLifeChange += ShowLifeValue;
        ShowLifeValue();
        // Invoked by name, so renaming ShowLifeTimer would stop the refresh without an error.
        InvokeRepeating("ShowLifeTimer", 0f, 1f);
	}
    
    void ShowLifeValue()
    {
        if(ManagerData.Instance.GetUnlimitedLifeTimer() > 0)
        {
            lifeText.text = "UnlimitedLife";
        }
        else
        {
            lifeText.text = "Life:" + ManagerData.Instance.GetLifeCount().ToString("D2");
        }
    }

    void ShowLifeTimer()
    {
        if (ManagerData.Instance.GetUnlimitedLifeTimer() > 0)
        {
            int time = ManagerData.Instance.GetUnlimitedLifeTimer();
            // Formats seconds as hours:minutes:seconds, so 3725 shows 01:02:05.
            timerText.text = (time / 3600).ToString("D2") +":"+ (time % 3600 / 60).ToString("D2") +":"+ (time % 60).ToString("D2");
        }
        else if(ManagerData.Instance.GetLifeCount() < ManagerData.Instance.GetMaxLifeCount())
        {
            int time = ManagerData.Instance.GetLifeTimer();
            // Each branch resets the NormalLife timer after using it, so this subtraction only
            // takes the span since the previous tick.
            time -= ManagerTimer.Instance.GetRealTimeTimer(TimerName.NormalLife);
            if(time <= 0)
            {
                // With lifeRecoverTime 30 the period is 1800 s, so a time of -2000 adds 1 +
                // 2000/1800 = 2 lives and restarts at 1800 - 200 = 1600 s.
                ManagerData.Instance.ChangeLifeCount(1 + Mathf.Abs(time)/(ManagerData.Instance.lifeRecoverTime * 60));
                time = ManagerData.Instance.lifeRecoverTime * 60 - Mathf.Abs(time) % (ManagerData.Instance.lifeRecoverTime * 60);
            }
            timerText.text =  (time / 60).ToString("D2") + ":" + (time % 60).ToString("D2");
            ManagerData.Instance.SetLifeTimer(time);
            ManagerTimer.Instance.SetRealTimeTimer(TimerName.NormalLife);
        }
        else
        {
            timerText.text =  "Full";
            ManagerData.Instance.SetLifeTimer(ManagerData.Instance.lifeRecoverTime*60);
            ManagerTimer.Instance.SetRealTimeTimer(TimerName.NormalLife);
        }
        ShowLifeValue();
    }

    public void AddLifeButton()
    {
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
    }
}
