/*
 * Handles string notifications that change game state. A video-ready flag shows or hides the video
 * icons, and purchase or reward notices add gold and then open the gold-received panel.
 * isVideoReady is static, so it keeps its value across instances and scene loads, and test mode
 * forces the icons visible.
 */
using UnityEngine;

public class SystemNotify : MonoBehaviour
{
    public GameObject[] videoIcon;

    public static bool isVideoReady = false;
    public static System.Action OnBought;
    // Use this for initialization
    void Start()
    {
        if(ManagerData.Instance.isTest)
        {
            isVideoReady = true;
        }
        SetVideo();
    }

    void SetVideo()
    {
        for(int i = 0;i < videoIcon.Length;i++)
        {
            videoIcon[i].SetActive(isVideoReady || ManagerData.Instance.isTest);
        }
    }

    public void notifyVideoReady(string param)//动态传参数param
    {
        // An empty param keeps the current flag but still refreshes the icons, and any number
        // other than 1 clears it.
        if (param.Length > 0)
        {
            if(int.Parse(param) == 1)
            {
                isVideoReady = true;
            }
            else
            {
                isVideoReady = false;
            }
        }
        SetVideo();
    }

    public void notifyItemBought(string result)
    {
        int number = int.Parse(result);
        // result is a 1-based item number, so "1" reads goldCount[0].
        int goldGet = ManagerData.Instance.goldCount[number - 1];
        ManagerData.Instance.ChangeGoldCount(goldGet);
        UIPanelGoldGet.goldGetValue = goldGet;
        ManagerUIPanel.Instance.EnterPanel(PanelType.PanelGoldGet);
    }

    public void addGold(string param)
    {
        // param is ignored, and each call grants a fixed 2 gold.
        ManagerData.Instance.ChangeGoldCount(2);
        UIPanelGoldGet.goldGetValue = 2;
        ManagerUIPanel.Instance.EnterPanel(PanelType.PanelGoldGet);
    }
}
