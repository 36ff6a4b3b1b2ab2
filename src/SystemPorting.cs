using UnityEngine;

public class SystemPorting
{
    static string androidPkg = "connect.pipes.pipeline.free.game.Game";

    public static void Open5Star()
    {
        SendMesseageToAndroid(30);
    }

    public static void OpenRateDialog()
    {
        SendMesseageToAndroid(6);
    }

    public static void OpenShare()
    {
        SendMesseageToAndroid(1);
    }

    public static void OpenFullScreenAd()
    {
        SendMesseageToAndroid(3);
    }

    public static void OpenVideoAd()
    {
        SendMesseageToAndroid(8);
    }

    public static void EnterStage(int stage)
    {
        try
        {
            SendMesseageToAndroid(20000 + stage);
        }
        catch
        {

        }
    }

    public static void WinStage(int stage)
    {
        try
        {
            SendMesseageToAndroid(30000 + stage);
        }
        catch
        {
            
        }
    }

    public static void LoseStage(int stage)
    {
        try
        {
            SendMesseageToAndroid(40000 + stage);
        }
        catch
        {
            
        }
        
    }

    public static void BuyItem(int itemIndex)
    {
        SendMesseageToAndroid(50 + itemIndex);
    }



    public static void SendMesseageToAndroid(int msg)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(androidPkg))//获取Android的类
        {
            jc.CallStatic("saveParam", msg);//调用Android里类的方法
        }
    }
}
