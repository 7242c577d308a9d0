/*
 * Shows a seven-day login reward calendar stored in PlayerPrefs. GetDay moves a stored day index
 * forward by one when exactly one day has passed since the stored day of year. It restarts at day
 * 1 with all claim flags cleared when more days have passed or the week was complete. ShowState
 * marks earlier days as collected and today as claimable or claimed according to its GetDailyBonus
 * flag, and wires the collect button only while today is unclaimed. Collect grants today's reward,
 * sets the flag and redraws.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PanelDaily : PanelBase {

    public GameObject[] collectedGo;

    public GameObject[] markGo;

    public Button collect;

    /// <summary>
    /// 1-based current day from GetDay; the per-day arrays are indexed with day - 1, so they need
    /// seven entries.
    /// </summary>
    private int day;

    public Image[] slotImage;
    public Sprite[] slotSprite;

    public Outline[] tittleOutline;
    public Outline[] numOutline;
    /// <summary>
    /// Index 0 colours future days, 1 today when unclaimed, and 2 collected days; slotSprite
    /// follows the same three-way scheme.
    /// </summary>
    public Color[] textColor;

    public override void OnEnter()
    {
        base.OnEnter();
        ShowState();
    }

    private void ShowState()
    {
        day = GetDay();
        for (int i = 0; i < collectedGo.Length; i++)
        {
            collectedGo[i].SetActive(i < day);
        }

        for (int i = 0; i < markGo.Length; i++)
        {
            markGo[i].SetActive(i == day - 1);
        }

        // Days before today get the collected look. Today and later start with the future look,
        // and today is overridden just below.
        for (int i = 0; i < slotImage.Length; i++)
        {
            slotImage[i].sprite = slotSprite[i < day ? 2 : 0];
        }

        for (int i = 0; i < tittleOutline.Length; i++)
        {
            numOutline[i].effectColor = textColor[i < day ? 2 : 0];
            tittleOutline[i].effectColor = textColor[i < day ? 2 : 0];
        }

        if (PlayerPrefs.GetInt("GetDailyBonus" + day) == 0)
        {
            slotImage[day-1].sprite = slotSprite[1];
            numOutline[day - 1].effectColor = textColor[1];
            tittleOutline[day - 1].effectColor = textColor[1];
        }
        else
        {
            slotImage[day - 1].sprite = slotSprite[2];
            numOutline[day - 1].effectColor = textColor[2];
            tittleOutline[day - 1].effectColor = textColor[2];
        }

        // Today's slot shows the collected marker once claimed and the current-day marker until
        // then.
        collectedGo[day - 1].SetActive(PlayerPrefs.GetInt("GetDailyBonus" + day) != 0);
        markGo[day - 1].SetActive(PlayerPrefs.GetInt("GetDailyBonus" + day) == 0);
        if (PlayerPrefs.GetInt("GetDailyBonus" + day) == 0)
        {
            // Removing listeners first keeps repeated ShowState calls from attaching Collect more
            // than once.
            collect.onClick.RemoveAllListeners();
            collect.onClick.AddListener(Collect);
            collect.gameObject.SetActive(true);
        }
        else
        {
            collect.onClick.RemoveAllListeners();
            collect.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Day 1 gives 3 gold, day 2 one strength, days 3 to 5 give 8, 10 and 12 gold, day 6 two
    /// strength and day 7 20 gold. Gold days open the gold popup with the amount, and strength days
    /// open the bonus popup with toolIndex 6.
    /// </summary>
    private void Collect()
    {
        if (day == 1)
        {
            DataManager.ChangeGoldCount(3);
            PanelGoldGet.goldValue = 3;
            PanelManager.instance.EnterPanel(PanelType.GoldGet);
        }
        else if (day == 2)
        {
            DataManager.ChangeStrengthCount(1);
            PanelBonusGet.toolIndex = 6;
            PanelManager.instance.EnterPanel(PanelType.BonusGet);
        }
        else if (day == 3)
        {
            DataManager.ChangeGoldCount(8);
            PanelGoldGet.goldValue = 8;
            PanelManager.instance.EnterPanel(PanelType.GoldGet);
        }
        else if (day == 4)
        {
            DataManager.ChangeGoldCount(10);
            PanelGoldGet.goldValue = 10;
            PanelManager.instance.EnterPanel(PanelType.GoldGet);
        }
        else if (day == 5)
        {
            DataManager.ChangeGoldCount(12);
            PanelGoldGet.goldValue = 12;
            PanelManager.instance.EnterPanel(PanelType.GoldGet);
        }
        else if (day == 6)
        {
            DataManager.ChangeStrengthCount(2);
            PanelBonusGet.toolIndex = 6;
            PanelManager.instance.EnterPanel(PanelType.BonusGet);
        }
        else if (day == 7)
        {
            DataManager.ChangeGoldCount(20);
            PanelGoldGet.goldValue = 20;
            PanelManager.instance.EnterPanel(PanelType.GoldGet);
        }


        // Writing the flag before the redraw hides the collect button, so the same day can't be
        // claimed twice.
        PlayerPrefs.SetInt("GetDailyBonus" + day, 1);
        ShowState();
    }

    /// <summary>
    /// If the stored index is 3 and one day has passed, it becomes 4 and today's day of year is
    /// stored. If the index is 7 and one day has passed, it wraps to 1 and all seven flags are
    /// cleared. Two or more days reset it to 1, and zero days leave it unchanged.
    /// </summary>
    private int GetDay()
    {
        if (DataManager.GetPassDay(PlayerPrefs.GetInt("DailyBonusDayOfYear")) == 1)
        {
            if (PlayerPrefs.GetInt("DailyBonusDayIndex") < 7)
            {
                PlayerPrefs.SetInt("DailyBonusDayOfYear", System.DateTime.Now.DayOfYear);
                PlayerPrefs.SetInt("DailyBonusDayIndex", PlayerPrefs.GetInt("DailyBonusDayIndex") + 1);
            }
            else
            {
                PlayerPrefs.SetInt("DailyBonusDayOfYear", System.DateTime.Now.DayOfYear);
                PlayerPrefs.SetInt("DailyBonusDayIndex", 1);
                for (int i = 1; i <= 7; i++)
                {
                    PlayerPrefs.SetInt("GetDailyBonus" + i, 0);
                }
            }
        }
        else if (DataManager.GetPassDay(PlayerPrefs.GetInt("DailyBonusDayOfYear")) > 1)
        {
            PlayerPrefs.SetInt("DailyBonusDayOfYear", System.DateTime.Now.DayOfYear);
            PlayerPrefs.SetInt("DailyBonusDayIndex", 1);
            for (int i = 1; i <= 7; i++)
            {
                PlayerPrefs.SetInt("GetDailyBonus" + i, 0);
            }
        }
        return PlayerPrefs.GetInt("DailyBonusDayIndex");
    }

    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }
}
