/*
 * Closes the panel and opens a video ad; in test mode it also adds 2 gold through the object named
 * "SystemNotify".
 */
using UnityEngine;

public class UIPanelVideo : UIPanelBase
{
    /// <summary>
    /// 观看视频
    /// </summary>
    public void Watch()
    {
        ExitButton();
        ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
        SystemPorting.OpenVideoAd();
        if (ManagerData.Instance.isTest)
            GameObject.Find("SystemNotify").GetComponent<SystemNotify>().addGold("2");
    }
}
