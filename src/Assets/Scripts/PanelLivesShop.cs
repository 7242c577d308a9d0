/*
 * Drives the lives shop panel: a countdown to the next life, a free refill while the PlayerPrefs
 * key FreeHeart reads 0, paid refills, a raise of the life cap and an unlimited-life period, all
 * paid in gold. GetData subscribes ShowTimer to the Strength timer event, so each tick rewrites
 * the countdown in the chosen language, or shows the full panel when the tick text is "Full".
 * FreeHeart decides whether the free panel or the price panel is visible. Each successful purchase
 * sets PanelBonusGet.toolIndex before entering the BonusGet panel, and too little gold opens
 * GoldShop instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PanelLivesShop : PanelBase
{
    //各种展示面板
    public GameObject price;

    //单个桃心价格
    public GameObject free;

    //免费桃心面板
    public Text timerText;

    //计時器文本
    public GameObject full;

    //桃心全滿面板

    public Font[] font;

    public override void GetData()
    {
        // After this subscription, every Strength timer tick calls ShowTimer with the remaining
        // time or with "Full". The subscription is made before base.GetData runs.
        Strength.instance.OnTimer += (text) => { ShowTimer(text); };
        base.GetData();
    }

    public override void OnEnter()
    {
        // EnterPanel has just called OpenSmall(false) before calling this OnEnter, so this panel
        // switches it back on while it is open.
        SystemPorting.OpenSmall(true);
        
        SystemPorting.SendStatisticsToAndroid("buy_lives_dialog_open");
        base.OnEnter();
        // PlayerPrefs.GetInt returns 0 for a missing key, so on a fresh install the free offer
        // shows and the price is hidden. Once Buy stores 1, the two swap.
        free.SetActive(PlayerPrefs.GetInt("FreeHeart") == 0);
        price.SetActive(PlayerPrefs.GetInt("FreeHeart") != 0);
    }

    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }

    /// <summary>
    /// 显示恢复桃心倒计时
    /// </summary>
    public void ShowTimer(string text)
    {
        // The indices match the cases below, from 0 for English to 15 for Swedish, and {0}
        // receives the timer text. For example, a text such as "04:59" with index 0 gives "Next
        // life in 04:59".
        var languageText = new string[] { "Next life in {0}", "Próxima vida en {0}", "Próxima vida em {0}", "الحياة القادمة في {0}"
            , "Suiv. {0}", "次の人生{0}", "Nächstes Leben in {0}", "다음 삶의 {0}", "生命恢復還有{0}", "में अगले जीवन {0}"
        , "Следующая жизнь {0}", "Prossima vita in {0}", "Kehidupan selanjutnya {0}", "Sonraki hayat {0}", "Het volgende leven in {0}", "Nästa liv i {0}"};

        // Font 0 is the default. Only the "Indian" case replaces it, with font[1], so that case
        // needs at least two fonts in the array.
        timerText.font = font[0];
        // 语言初始化
        switch (PlayerPrefs.GetString("Language"))
        {
            // The saved PlayerPrefs language wins. Any value not listed here, including a missing
            // key, goes to the default branch, which uses the device language.
            case "English":
                timerText.text = string.Format(languageText[0],text);
                break;

            case "Spanish":
                timerText.text = string.Format(languageText[1], text);
                break;

            case "Portuguese":
                timerText.text = string.Format(languageText[2], text);
                break;

            case "Arabic":
                timerText.text = string.Format(languageText[3], text);
                break;

            case "French":
                timerText.text = string.Format(languageText[4], text);
                break;

            case "Japanese":
                timerText.text = string.Format(languageText[5], text);
                break;

            case "German":
                timerText.text = string.Format(languageText[6], text);
                break;

            case "Korean":
                timerText.text = string.Format(languageText[7], text);
                break;

            case "Chinese":
                timerText.text = string.Format(languageText[8], text);
                break;

            case "Indian":
                timerText.text = string.Format(languageText[9], text);
                // This is the only case that changes the font, and it does so after setting the
                // text.
                timerText.font = font[1];
                break;

            case "Russian":
                timerText.text = string.Format(languageText[10], text);
                break;

            case "Italian":
                timerText.text = string.Format(languageText[11], text);
                break;

            case "Indonesian":
                timerText.text = string.Format(languageText[12], text);
                break;

            case "Turkish":
                timerText.text = string.Format(languageText[13], text);
                break;

            case "Dutch":
                timerText.text = string.Format(languageText[14], text);
                break;

            case "Swedish":
                timerText.text = string.Format(languageText[15], text);
                break;

            default:
                // With no saved match, the device language picks the template. ChineseTraditional
                // uses index 8, no system language maps to index 9, and every other language,
                // ChineseSimplified included, gets English.
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.English:
                        timerText.text = string.Format(languageText[0], text);
                        break;

                    case SystemLanguage.Spanish:
                        timerText.text = string.Format(languageText[1], text);
                        break;

                    case SystemLanguage.Portuguese:
                        timerText.text = string.Format(languageText[2], text);
                        break;

                    case SystemLanguage.Arabic:
                        timerText.text = string.Format(languageText[3], text);
                        break;

                    case SystemLanguage.French:
                        timerText.text = string.Format(languageText[4], text);
                        break;

                    case SystemLanguage.Japanese:
                        timerText.text = string.Format(languageText[5], text);
                        break;

                    case SystemLanguage.German:
                        timerText.text = string.Format(languageText[6], text);
                        break;

                    case SystemLanguage.Korean:
                        timerText.text = string.Format(languageText[7], text);
                        break;

                    case SystemLanguage.ChineseTraditional:
                        timerText.text = string.Format(languageText[8], text);
                        break;

                    case SystemLanguage.Russian:
                        timerText.text = string.Format(languageText[10], text);
                        break;

                    case SystemLanguage.Italian:
                        timerText.text = string.Format(languageText[11], text);
                        break;

                    case SystemLanguage.Indonesian:
                        timerText.text = string.Format(languageText[12], text);
                        break;

                    case SystemLanguage.Turkish:
                        timerText.text = string.Format(languageText[13], text);
                        break;

                    case SystemLanguage.Dutch:
                        timerText.text = string.Format(languageText[14], text);
                        break;

                    case SystemLanguage.Swedish:
                        timerText.text = string.Format(languageText[15], text);
                        break;

                    default:
                        timerText.text = string.Format(languageText[0], text);
                        break;
                }
                break;
        }
        // Every branch above sets the text. These two lines then show either the countdown or the
        // full panel, so "Full" hides timerText and shows full.
        timerText.gameObject.SetActive(text != "Full");
        full.gameObject.SetActive(text == "Full");
    }

    /// <summary>
    /// 分享
    /// </summary>
    public void Share()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        // Share only plays the click and calls SystemPorting.OpenShare; no lives or gold change
        // here.
        SystemPorting.OpenShare();
    }

    /// <summary>
    /// 单个购买
    /// </summary>
    public void Buy()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        // At full lives the tap ends after the click sound, so neither the free refill nor any
        // gold is spent.
        if (DataManager.GetStrengthCount() == DataManager.GetSteengthMax())
            return;

        // The free branch costs no gold. It stores FreeHeart as 1 first, so the price panel is
        // shown from then on, and then passes the life maximum to ChangeStrengthCount.
        if (PlayerPrefs.GetInt("FreeHeart") == 0)
        {
            PlayerPrefs.SetInt("FreeHeart", 1);

            DataManager.ChangeStrengthCount(DataManager.GetSteengthMax());

            // toolIndex is a static that PanelBonusGet reads, so it must be set before EnterPanel
            // opens that panel. This file uses 6 for refills and cap raises and 7 for unlimited
            // life.
            PanelBonusGet.toolIndex = 6;

            PanelManager.instance.EnterPanel(PanelType.BonusGet);
            // These lines refresh the two panels in place, because the shop's OnEnter does not run
            // again while it sits under BonusGet.
            free.SetActive(PlayerPrefs.GetInt("FreeHeart") == 0);
            price.SetActive(PlayerPrefs.GetInt("FreeHeart") != 0);
        }
        else
        {
            // Gold equal to the price is enough. For example, with a price of 100, 100 gold buys
            // and leaves 0, while 99 gold opens GoldShop.
            if (DataManager.GetGoldCount() >= DataManager.strengthPrice)
            {
                SystemPorting.SendStatisticsToAndroid("buy_lives_buy1_taped");

                // Gold is taken before lives are granted, and the statistics event is sent only on
                // this paid path.
                DataManager.ChangeGoldCount(-DataManager.strengthPrice);
                DataManager.ChangeStrengthCount(DataManager.GetSteengthMax());

                PanelBonusGet.toolIndex = 6;

                PanelManager.instance.EnterPanel(PanelType.BonusGet);
            }
            else
                PanelManager.instance.EnterPanel(PanelType.GoldShop);
        }
    }

    /// <summary>
    /// 购买无限生命
    /// </summary>
    public void BuyUnLimitLife()
    {
        // Unlimited life costs a fixed 196 gold: 196 or more buys, and anything less opens
        // GoldShop.
        if (DataManager.GetGoldCount() >= 196)
        {
            SystemPorting.SendStatisticsToAndroid("buy_lives_buy3_taped");
            
            DataManager.ChangeGoldCount(-196);

            PanelBonusGet.toolIndex = 7;

            PanelManager.instance.EnterPanel(PanelType.BonusGet);

            // The purchase moment is stored as four separate fields of the local clock: day of
            // year (1 to 366), hour, minute and second.
            PlayerPrefs.SetInt("UnLimitLife_Day", DateTime.Now.DayOfYear);
            PlayerPrefs.SetInt("UnLimitLife_Hour", DateTime.Now.Hour);
            PlayerPrefs.SetInt("UnLimitLife_Minute", DateTime.Now.Minute);
            PlayerPrefs.SetInt("UnLimitLife_Second", DateTime.Now.Second);

            // The refill runs only after the time has been stored.
            DataManager.ChangeStrengthCount(DataManager.GetSteengthMax());
        }
        else
            PanelManager.instance.EnterPanel(PanelType.GoldShop);
    }

    /// <summary>
    /// 購買最大生命数提升
    /// </summary>
    public void ButAddMaxStrength()
    {
        // The cap raise costs a fixed 156 gold, and the same at-least rule applies.
        if (DataManager.GetGoldCount() >= 156)
        {
            SystemPorting.SendStatisticsToAndroid("buy_lives_buy2_taped");
            DataManager.ChangeGoldCount(-156);

            PanelBonusGet.toolIndex = 6;

            PanelManager.instance.EnterPanel(PanelType.BonusGet);
            // StengthMax defaults to 5 when unset, so the first purchase writes 6 and the next
            // writes 7. The new cap is written before the refill call below reads the maximum.
            PlayerPrefs.SetInt("StengthMax", PlayerPrefs.GetInt("StengthMax", 5) + 1);
            DataManager.ChangeStrengthCount(DataManager.GetSteengthMax());
        }
        else
            PanelManager.instance.EnterPanel(PanelType.GoldShop);
    }
}
