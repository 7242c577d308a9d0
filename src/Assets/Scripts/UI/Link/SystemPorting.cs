/*
 * A static bridge from game code to an Android Java class. Each action sends an integer code
 * through SendMesseageToAndroid, which calls the static saveParam method on androidPkg. Stage
 * events add the stage to a base code, and purchases send 50 plus the item index. The banner ad
 * methods return early when DataManager.GetStageStatus(8) is true. Otherwise they send open codes
 * only while NoAds is 0, send close codes regardless of NoAds, and in test mode also drive
 * ADManager.
 */
using UnityEngine;

public class SystemPorting{//与平台沟通类
    public static System.Action onOpenMore;//开启更多游戏时执行的方法

    private static string androidPkg = "solitaire.pirates.game.free.Game";//安卓包名
    //打开更多游戏
    public static void OpenMore()
    {
        // Listeners of onOpenMore run after the message is sent.
        SendMesseageToAndroid(7);
        if(onOpenMore!=null)
        {
            onOpenMore();
        }
    }
    //打开分享界面
    public static void OpenShare()
    {
        SendMesseageToAndroid(1);

    }
    //打开该游戏在商店的评价页面
    public static void OpenGood()
    {
        SendMesseageToAndroid(0);
    }
    //打开退出游戏提示框
    public static void OpenExitDialog()
    {
        SendMesseageToAndroid(2);
    }

    //打开激励视频
    public static void OpenVideoAd()
    {
        
        SendMesseageToAndroid(8);
        
    }

    //打开插屏广告
    public static void OpenFullScreenAd()
    {
        // The interstitial is skipped when the NoAds key is nonzero.
        if (PlayerPrefs.GetInt("NoAds") == 0)
        {
            SendMesseageToAndroid(3);
        }
    }
    //调起好评弹框
    public static void OpenRateDialog()
    {
        SendMesseageToAndroid(6);
    }
    //进关
    public static void EnterStage(int stage)
    {
        // Stage codes use separate ranges: stage 12 sends 20012 on entry, 30012 on win and 40012
        // on loss. Any exception from the call is caught and ignored, so the caller continues.
        try
        {
            SendMesseageToAndroid(20000 + stage);
        }
        catch
        {
            
        }
    }
    //过关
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
    //挂关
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
    //打开小标题广告、关闭小标题广告
    public static void OpenLeft(bool open)
    {
        // This early return also skips the test-mode ADManager call and the close message.
        if (DataManager.GetStageStatus(8))
        {
            return;
        }
        // Test mode drives the in-game ADManager in addition to sending the Android message.
        if(DataManager.isTest&& PlayerPrefs.GetInt("NoAds")==0)
        {
            ADManager.instance.OpenLeft(open);
        }
        if (open)
        {
            if (PlayerPrefs.GetInt("NoAds") == 0)
            {
                try
                {
                    SendMesseageToAndroid(22);
                }
                catch
                {

                }
            }
        }
        else
        {
            // The close code is sent even when NoAds is set, so a banner opened earlier can still
            // be closed.
            try
            {
                SendMesseageToAndroid(23);
            }
            catch
            {

            }
        }
    }
    //打开大标题广告、关闭大标题广告
    public static void OpenMid(bool open)
    {
        if (DataManager.GetStageStatus(8))
        {
            return;
        }
        if (DataManager.isTest && PlayerPrefs.GetInt("NoAds") == 0)
        {
            ADManager.instance.OpenMid(open);
        }
        if (open)
        {
            if (PlayerPrefs.GetInt("NoAds") == 0)
            {
                try
                {
                    SendMesseageToAndroid(20);
                }
                catch
                {

                }
            }
        }
        else
        {
            try
            {
                SendMesseageToAndroid(21);
            }
            catch
            {

            }
        }
    }
    //打开小横幅广告、关闭小横幅广告
    public static void OpenSmall(bool open)
    {
        if (DataManager.GetStageStatus(8))
        {
            return;
        }
        if (DataManager.isTest && PlayerPrefs.GetInt("NoAds") == 0)
        {
            ADManager.instance.OpenSmall(open);
        }
        if (open)
        {
            if (PlayerPrefs.GetInt("NoAds") == 0)
            {
                try
                {
                    SendMesseageToAndroid(24);
                }
                catch
                {

                }
            }
        }
        else
        {
            try
            {
                SendMesseageToAndroid(25);
            }
            catch
            {

            }
        }
    }
    //打开5星好评
    public static void Open5Star()
    {
        SendMesseageToAndroid(30);
    }
    //购买
    public static void BuyItem(int itemIndex)
    {
        // For example, item index 3 sends 53.
        SendMesseageToAndroid(50 + itemIndex);
    }
    // 传递值到android平台
    public static void SendMesseageToAndroid(int msg)
    {
        // A new Java class handle is created for each message and disposed right after the call,
        // which releases the handle.
        AndroidJavaClass javaClass = new AndroidJavaClass(androidPkg);//传递到的java类
        javaClass.CallStatic("saveParam", msg);//给java类发送消息
        javaClass.Dispose();
    }

    public static void SendStatisticsToAndroid(string msg)
    {
    }
}
