/*
 * Handles string notifications about rewarded-video availability and completed purchases, and
 * applies the rewards. notifyVideoReady sets the static isVideoReady flag and toggles the gift
 * objects to match. notifyItemBought parses the item number and grants gold, tools, lives or
 * unlimited-life time, opens a result panel for numbers 1 to 14, and then raises OnBought.
 */
using UnityEngine;

public class SystemNotify : MonoBehaviour {
    public GameObject[] gift;
    /// <summary>
    /// This flag is static, so it is shared by every instance; it starts true and is forced true at
    /// Start in test mode.
    /// </summary>
    public static bool isVideoReady = true;
    public static System.Action OnBought;
    void Start()
    {
        if (DataManager.isTest)
        {
            isVideoReady = true;
        }
        SetGift();
    }
    void SetGift()
    {
        for (int i = 0; i < gift.Length; i++)
        {
            gift[i].SetActive(isVideoReady);
        }
    }
    public void notifyVideoReady(string param)
    {
        // An empty parameter leaves the flag unchanged but still refreshes the gifts, and any
        // number other than 1 marks the video as unavailable.
        if (param.Length > 0)
        {
            if (int.Parse(param) == 1)
            {
                isVideoReady = true;
            }
            else
            {
                isVideoReady = false;
            }
        }
        SetGift();
    }
    public void notifyItemBought(string result)
    {
        // Any reported purchase records a gold purchase, which stops SaleOff from restarting its
        // sale at stages 30 and 50.
        PlayerPrefs.SetInt("HaveBoughtGold", 1);
       int r= int.Parse(result);
       // Item numbers 1 to 6 use goldShopValue[0..5]. Number 7 uses goldShopValue[6] and also adds
       // 2 of tool 0. Numbers 8 to 13 are gift packs, and 14 is a fixed bundle.
       if (r < 7)
       {
           int value = DataManager.goldShopValue[r - 1];
           DataManager.ChangeGoldCount(value);
           PanelGoldGet.goldValue = value;
           PanelManager.instance.EnterPanel(PanelType.GoldGet);
       }
       else if (r == 7)
       {
           int value = DataManager.goldShopValue[r - 1];
           DataManager.ChangeGoldCount(value);
           PanelGoldGet.goldValue = value;
           DataManager.ChangeToolCount(0, 2);
           PanelManager.instance.EnterPanel(PanelType.SaleOffBonus);
       }
       else if (r > 7 && r < 14)
       {
           // IsBigGiftBought indexes the gift tables and is incremented afterwards, so the first
           // pack uses index 0, the second uses index 1, and so on.
           DataManager.ChangeGoldCount(DataManager.giftGoldValue[PlayerPrefs.GetInt("IsBigGiftBought")]);
           PanelManager.instance.EnterPanel(PanelType.BigGiftBonusGet);
           // Each pack adds the same tier amount to tools 0 to 5 and to the undo count.
           for (int i = 0; i < 6; i++)
           {
               DataManager.ChangeToolCount(i, DataManager.giftToolValue[PlayerPrefs.GetInt("IsBigGiftBought")]);
           }
           DataManager.ChangeUnDoCount(DataManager.giftToolValue[PlayerPrefs.GetInt("IsBigGiftBought")]);
           PlayerPrefs.SetInt("IsBigGiftBought", PlayerPrefs.GetInt("IsBigGiftBought") + 1);
       }
       else if (r == 14)
       {
           PlayerPrefs.SetInt("IsFirstGoBought", 1);
           DataManager.ChangeGoldCount(50);
           DataManager.ChangeStrengthCount(5);
           DataManager.ChangeToolCount(0, 2);
           PanelBigGiftBonusGet.isFirstGo = true;
           PanelManager.instance.EnterPanel(PanelType.BigGiftBonusGet);
       }

       if (r == 11)
       {
           // Moving the unlimited-life start back 18 hours leaves 6 of the 24 hours that
           // ShowUnlimitedTime and Strength measure; item 12 leaves 12 hours and item 13 the full
           // 24. A negative stored hour still works because only differences are used: at 10:00 it
           // stores -8, and the elapsed hours come out as 18.
           PlayerPrefs.SetInt("UnLimitLife_Day", System.DateTime.Now.DayOfYear);
           PlayerPrefs.SetInt("UnLimitLife_Hour", System.DateTime.Now.Hour - 18);
           PlayerPrefs.SetInt("UnLimitLife_Minute", System.DateTime.Now.Minute);
           PlayerPrefs.SetInt("UnLimitLife_Second", System.DateTime.Now.Second);
       }
       if (r == 12)
       {
           PlayerPrefs.SetInt("UnLimitLife_Day", System.DateTime.Now.DayOfYear);
           PlayerPrefs.SetInt("UnLimitLife_Hour", System.DateTime.Now.Hour - 12);
           PlayerPrefs.SetInt("UnLimitLife_Minute", System.DateTime.Now.Minute);
           PlayerPrefs.SetInt("UnLimitLife_Second", System.DateTime.Now.Second);
       }
       if (r == 13)
       {
           PlayerPrefs.SetInt("UnLimitLife_Day", System.DateTime.Now.DayOfYear);
           PlayerPrefs.SetInt("UnLimitLife_Hour", System.DateTime.Now.Hour);
           PlayerPrefs.SetInt("UnLimitLife_Minute", System.DateTime.Now.Minute);
           PlayerPrefs.SetInt("UnLimitLife_Second", System.DateTime.Now.Second);
       }
       // Listeners run after every call, including item numbers that matched no reward branch.
       if (OnBought != null)
       {
           OnBought();
       }
    }
    /// <summary>
    /// Grants a fixed 2 gold and shows the gold panel; the parameter is not read.
    /// </summary>
    public void addGold(string param)
    {
        DataManager.ChangeGoldCount(2);
        PanelGoldGet.goldValue = 2;
        PanelManager.instance.EnterPanel(PanelType.GoldGet);
    }
}
