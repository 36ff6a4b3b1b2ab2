using UnityEngine;
using UnityEngine.UI;

public class UILife : MonoBehaviour
{
    public Text lifeText;
    public Text timerText;
	void Start () 
    {
        ManagerBase<ManagerData>.Instance.OnLifeChange += ShowLifeValue;
        ShowLifeValue();
        InvokeRepeating("ShowLifeTimer", 0f, 1f);
	}
    
    void ShowLifeValue()
    {
        if(ManagerBase<ManagerData>.Instance.GetUnlimitedLifeTimer() > 0)
        {
            lifeText.text = "UnlimitedLife";
        }
        else
        {
            lifeText.text = "Life:" + ManagerBase<ManagerData>.Instance.GetLifeCount().ToString("D2");
        }
    }

    void ShowLifeTimer()
    {
        if (ManagerBase<ManagerData>.Instance.GetUnlimitedLifeTimer() > 0)
        {
            int time = ManagerBase<ManagerData>.Instance.GetUnlimitedLifeTimer();
            timerText.text = (time / 3600).ToString("D2") +":"+ (time % 3600 / 60).ToString("D2") +":"+ (time % 60).ToString("D2");
        }
        else if(ManagerBase<ManagerData>.Instance.GetLifeCount() < ManagerBase<ManagerData>.Instance.GetMaxLifeCount())
        {
            int time = ManagerBase<ManagerData>.Instance.GetLifeTimer();
            time -= ManagerBase<ManagerTimer>.Instance.GetRealTimeTimer(TimerName.NormalLife);
            if(time <= 0)
            {
                ManagerBase<ManagerData>.Instance.ChangeLifeCount(1 + Mathf.Abs(time)/(ManagerBase<ManagerData>.Instance.lifeRecoverTime * 60));
                time = ManagerBase<ManagerData>.Instance.lifeRecoverTime * 60 - Mathf.Abs(time) % (ManagerBase<ManagerData>.Instance.lifeRecoverTime * 60);
            }
            timerText.text =  (time / 60).ToString("D2") + ":" + (time % 60).ToString("D2");
            ManagerBase<ManagerData>.Instance.SetLifeTimer(time);
            ManagerBase<ManagerTimer>.Instance.SetRealTimeTimer(TimerName.NormalLife);
        }
        else
        {
            timerText.text =  "Full";
            ManagerBase<ManagerData>.Instance.SetLifeTimer(ManagerBase<ManagerData>.Instance.lifeRecoverTime*60);
            ManagerBase<ManagerTimer>.Instance.SetRealTimeTimer(TimerName.NormalLife);
        }
        ShowLifeValue();
    }

    public void AddLifeButton()
    {
        ManagerBase<ManagerAudio>.Instance.PlaySound(SoundName.ButtonClick);
    }
}
