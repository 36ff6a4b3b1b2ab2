/*
 * Forwards game events to the Android side as single integers by calling the static saveParam
 * method of one Java class. Dialogs, sharing and ads use fixed codes. Stage and shop events add an
 * offset, so entering, winning or losing stage 5 sends 20005, 30005 or 40005, and item 2 sends 52.
 */
using UnityEngine;

public class SystemPorting
{
    static string androidPkg = "connect.pipes.pipeline.free.game.Game";

    public static void Open5Star()
    {
        SendMessageToAndroid(30);
    }

    public static void OpenRateDialog()
    {
        SendMessageToAndroid(6);
    }

    public static void OpenShare()
    {
        SendMessageToAndroid(1);
    }

    public static void OpenFullScreenAd()
    {
        SendMessageToAndroid(3);
    }

    public static void OpenVideoAd()
    {
        SendMessageToAndroid(8);
    }

    public static void EnterStage(int stage)
    {
        // Any exception from the Java call is discarded so the stage flow goes on, while the other
        // senders let exceptions reach their callers.
        try
        {
            SendMessageToAndroid(20000 + stage);
        }
        catch
        {

        }
    }

    public static void WinStage(int stage)
    {
        try
        {
            SendMessageToAndroid(30000 + stage);
        }
        catch
        {
            
        }
    }

    public static void LoseStage(int stage)
    {
        try
        {
            SendMessageToAndroid(40000 + stage);
        }
        catch
        {
            
        }
        
    }

    public static void BuyItem(int itemIndex)
    {
        SendMessageToAndroid(50 + itemIndex);
    }



    public static void SendMessageToAndroid(int msg)
    {
        // A new class handle is created for every message and disposed when the using block ends.
        using (AndroidJavaClass jc = new AndroidJavaClass(androidPkg))//获取Android的类
        {
            jc.CallStatic("saveParam", msg);//调用Android里类的方法
        }
    }
}
