/*
 * A static store over PlayerPrefs for progress: gold and silver, strength, tools, stage locks,
 * stars and scores, undo count, the fish pool, per-fish timers and daily task counters. Awake caps
 * the frame rate, fills default keys on first launch and resets task counters when the day
 * changes. It then starts a one-second counter and, for a stored version above 1.3, replaces the
 * PanelFish, PanelFood and FoodSlot tables. Most Change methods read a key, add the delta, clamp
 * the result and then raise a static Action so listeners can refresh. Keys are built by string
 * concatenation, so each getter and its setter must use the same pattern.
 */
using System;
using UnityEngine;

public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Turns on the D and G debug keys and extra first-run grants, and makes GetFishTimer count in
    /// seconds rather than minutes.
    /// </summary>
    public static bool isTest = false;

    public static bool isEndGame = false;
    public static bool isFishLevel = true;

    public static int stage = 1;
    public static int[] stageTarget;

    public static System.Action OnChangeLanguage;

    public static int itemRange = 5;

    public static float cardHigh = 0.05f;

    public static float[] goldShopPrice = new float[] { 1.99f, 5.99f, 9.99f, 22.99f, 39.99f, 79.99f };
    public static int[] goldShopValue = new int[] { 60, 200, 400, 1000, 2000, 4000, 400 };

    public static float[] giftPrice = new float[] { 1.99f, 5.99f, 15.99f, 32.99f, 59.99f, 99.99f };
    public static int[] giftGoldValue = new int[] { 80, 200, 400, 1000, 2000, 4000 };
    public static int[] giftToolValue = new int[] { 1, 1, 3, 5, 8, 20 };

    public static int videoBonusGoldValue = 3;

    public static int[] fixedAllTimeStage = new int[] { 1, 2, 3, 4, 5, 17 };

    public static int spinPrice = 32;

    public static int[] hardLevel = new int[] { 16, 19, 25, 31, 35, 38, 44, 50, 60, 62, 63, 68, 69, 70, 75, 78, 79, 85, 88, 92,
                                                95, 100, 105, 109, 111, 118, 119, 126, 132, 135, 136, 138, 141, 146, 148, 151, 156, 161,
                                                162, 170, 178, 183, 187, 190, 197, 199, 210, 220, 229, 230, 234, 241, 245, 247, 260, 268,
                                                269, 272, 285, 288, 290, 298, 299, 309, 310, 316, 321, 325, 328, 333, 338, 343, 353, 363,
                                                365, 369, 376, 381, 384, 389, 392, 394, 403, 411, 413, 414};

    public static int strengthRecover = 15;
    public static int strengthPrice = 36;

    public static int toolMax = 99;
    public static int unDoPrice = 4;

    public static int fishProcuceTime = 150;

    void Awake()
    {
        Application.targetFrameRate = 30;
        // This must run before the Version check below. On a first launch it writes Version 1.4,
        // which then passes the 1.3 test, so a fresh install also gets the replaced tables.
        DataInitialize();
        // The method is found by name, so "SetSpinSecond" must match it exactly. It runs at once
        // and then every second, adding 1 to SpinSecond each time.
        InvokeRepeating("SetSpinSecond", 0, 1);

        if (PlayerPrefs.GetFloat("Version") > 1.3f)
        {
            // All three rows hold the same eight values.
            PanelFish.producingValue = new float[,] {
            { 400, 700, 1200, 2000, 3400, 5000, 7200, 10200 },
            { 400, 700, 1200, 2000, 3400, 5000, 7200, 10200 },
            { 400, 700, 1200, 2000, 3400, 5000, 7200, 10200 }
            };

            PanelFish.buyPriceValue = new int[] { 20, 48, 100, 200, 400, 800, 1600, 3200 };
            PanelFood.buyPriceValue = new int[] { 200, 300, 600, 1400, 2400, 3800, 5800, 8400 };
            FoodSlot.slotUnLockLevel = new int[] { 0, 20, 30, 40, 50, 60, 70, 80 };
        }
    }

    void Update()
    {
        if (isTest && Input.GetKeyDown(KeyCode.D))
        {
            // Wipes every key. The next DataInitialize then reads First as 0 and treats the save
            // as a first launch.
            PlayerPrefs.DeleteAll();
        }

        if (isTest && Input.GetKeyDown(KeyCode.G))
        {
            // 9999 gold is still clamped to the 99999 cap, and tool counts are clamped to toolMax.
            DataManager.ChangeGoldCount(9999);
            DataManager.ChangeToolCount(0, 9);
            DataManager.ChangeToolCount(1, 9);
        }
    }

    /// <summary>
    /// 获取记录的那天（一年中的第几天）到今天过去的天数，跨年也算
    /// </summary>
    public static int GetPassDay(int dayOfYear)
    {
        int passDay = DateTime.Now.DayOfYear - dayOfYear;
        // A negative difference counts as one crossed year boundary, using the length of last
        // year. For example, a stored day of 360 and a current day of 5, after a 365-day year,
        // gives -355 + 365 = 10.
        return passDay < 0 ? passDay + (DateTime.IsLeapYear(DateTime.Now.Year - 1) ? 366 : 365) : passDay;
    }

    #region 初始化配置
    public static void DataInitialize()
    {
        // An unset "First" reads as 0, so this block runs only until "First" is written below.
        if (PlayerPrefs.GetInt("First") == 0)
        {
            PlayerPrefs.SetInt("DailyBonusDayIndex", 1);
            PlayerPrefs.SetInt("DailyBonusDayOfYear", DateTime.Now.DayOfYear);

            PlayerPrefs.SetFloat("Version", 1.4f);
            PlayerPrefs.SetInt("First", 1);

            PlayerPrefs.SetInt("Gold", 0);
            // The save starts with full strength, which is the stored maximum or 5 if none is
            // stored.
            PlayerPrefs.SetInt("Strength", GetSteengthMax());

            PlayerPrefs.SetInt("StrengthDay", DateTime.Now.DayOfYear);
            PlayerPrefs.SetInt("StrengthHour", DateTime.Now.Hour);
            PlayerPrefs.SetInt("StrengthMinute", DateTime.Now.Minute);
            PlayerPrefs.SetInt("StrengthSecond", DateTime.Now.Second);
            // A timer of 14 minutes and 60 seconds equals the full strengthRecover of 15 minutes.
            PlayerPrefs.SetInt("StrengthTimerMinute", strengthRecover - 1);
            PlayerPrefs.SetInt("StrengthTimerSecond", 60);

            PlayerPrefs.SetInt("SaleHour", DateTime.Now.Hour);
            PlayerPrefs.SetInt("SaleMinute", DateTime.Now.Minute);
            PlayerPrefs.SetInt("SaleSecond", DateTime.Now.Second);
            PlayerPrefs.SetInt("SaleTimerHour", 2);
            PlayerPrefs.SetInt("SaleTimerMinute", 0);
            PlayerPrefs.SetInt("SaleTimerSecond", 0);

            PlayerPrefs.SetInt("UnDo", 2);

            // Passing false stores 1, which marks stage 1 as unlocked.
            SetStageStatus(1, false);

            if (isTest)
            {
                // Test builds unlock tools 0 to 5 and give one of each.
                for (int i = 0; i < 6; i++)
                {
                    SetToolStatus(i, false);
                    ChangeToolCount(i, 1);
                }

                PlayerPrefs.SetInt("Strength", GetSteengthMax());
                PlayerPrefs.SetInt("Gold", 2000);
            }

            PlayerPrefs.SetInt("FishPoolCapacity", 1);

            PlayerPrefs.SetInt("TaskLevel", 0);
            PlayerPrefs.SetInt("TaskLevelBonus", 0);
            PlayerPrefs.SetInt("TaskCombo", 0);
            PlayerPrefs.SetInt("TaskComboBonus", 0);
            PlayerPrefs.SetInt("TaskFish", 0);
            PlayerPrefs.SetInt("TaskFishBonus", 0);
            PlayerPrefs.SetInt("TaskYear", DateTime.Now.Year);
            PlayerPrefs.SetInt("TaskDay", DateTime.Now.DayOfYear);

            PlayerPrefs.SetInt("CanSpin", 1);

            // A day of -1 makes the elapsed time in ChangeStrengthCount far longer than 24 hours,
            // so no unlimited-life window is active.
            PlayerPrefs.SetInt("UnLimitLife_Day", -1);
            PlayerPrefs.SetInt("UnLimitLife_Hour", 0);
            PlayerPrefs.SetInt("UnLimitLife_Minute", 0);
            PlayerPrefs.SetInt("UnLimitLife_Second", 0);
        }

        // Task counters reset when the year moves forward or, within the same year, when the day
        // of year moves forward. A clock set back within the year keeps the counters.
        if (DateTime.Now.Year > PlayerPrefs.GetInt("TaskYear"))
        {
            PlayerPrefs.SetInt("TaskLevel", 0);
            PlayerPrefs.SetInt("TaskLevelBonus", 0);
            PlayerPrefs.SetInt("TaskCombo", 0);
            PlayerPrefs.SetInt("TaskComboBonus", 0);
            PlayerPrefs.SetInt("TaskFish", 0);
            PlayerPrefs.SetInt("TaskFishBonus", 0);
            PlayerPrefs.SetInt("TaskYear", DateTime.Now.Year);
            PlayerPrefs.SetInt("TaskDay", DateTime.Now.DayOfYear);
        }
        else
        {
            if (DateTime.Now.DayOfYear > PlayerPrefs.GetInt("TaskDay"))
            {
                PlayerPrefs.SetInt("TaskLevel", 0);
                PlayerPrefs.SetInt("TaskLevelBonus", 0);
                PlayerPrefs.SetInt("TaskCombo", 0);
                PlayerPrefs.SetInt("TaskComboBonus", 0);
                PlayerPrefs.SetInt("TaskFish", 0);
                PlayerPrefs.SetInt("TaskFishBonus", 0);
                PlayerPrefs.SetInt("TaskYear", DateTime.Now.Year);
                PlayerPrefs.SetInt("TaskDay", DateTime.Now.DayOfYear);
            }
        }

        // Unlike the check above, any difference triggers a reset, including a backward change. An
        // unset key reads 0, which never equals a DayOfYear, so the first launch resets as well.
        if (PlayerPrefs.GetInt("DailyTaskDay") != DateTime.Now.DayOfYear)
        {
            ResetTaskData();
            PlayerPrefs.SetInt("DailyTaskDay", DateTime.Now.DayOfYear);
        }
    }//每天的数据 刷新

    static void ResetTaskData()
    {
        PlayerPrefs.SetInt("ThougthNewLevel", 0);
        PlayerPrefs.SetInt("CompleteCombo", 0);
        PlayerPrefs.SetInt("FeedFish", 0);

        for (int i = 0; i < 3; i++)
        {
            // This clears bonus flags 0, 1 and 2.
            PlayerPrefs.SetInt("DailyTaskBonus" + i, 0);
        }
    }//每天的任务
    #endregion

    #region 声音
    /// <summary>
    /// 改变音乐音量
    /// </summary>
    public static void ChangeMusicVolume(float volume)
    {
        PlayerPrefs.SetFloat("Music", volume);
        // AudioManager.instance must already exist. Sound volume is not pushed anywhere, because
        // PlaySound reads it on every play.
        AudioManager.instance.ChangeBGMVolume();
    }

    /// <summary>
    /// 改变音效音量
    /// </summary>
    public static void ChangeSoundVolume(float volume)
    {
        PlayerPrefs.SetFloat("Sound", volume);
    }
    #endregion

    #region 关卡
    /// <summary>
    /// 获取关卡是否锁定
    /// </summary>
    public static bool GetStageStatus(int stage)
    {
        // The encoding is inverted: true means locked, stored as 0. An unset key also reads 0, so
        // any stage that was never written counts as locked.
        return PlayerPrefs.GetInt("StageLock" + stage) == 0;
    }

    /// <summary>
    /// 设置关卡是否锁定
    /// </summary>
    public static void SetStageStatus(int stage, bool isLock)
    {
        PlayerPrefs.SetInt("StageLock" + stage, isLock ? 0 : 1);
    }

    /// <summary>
    /// 获取关卡评分
    /// </summary>
    public static int GetStageStars(int stage)
    {
        return PlayerPrefs.GetInt("Stage" + stage + "Star");
    }

    /// <summary>
    /// 设置关卡评分
    /// </summary>
    public static void SetStageStars(int stage, int starCount)
    {
        // Stars only rise. For example, with 2 stars stored, setting 1 leaves 2 and setting 3
        // stores 3.
        if (PlayerPrefs.GetInt("Stage" + stage + "Star") < starCount)
        {
            PlayerPrefs.SetInt("Stage" + stage + "Star", starCount);
        }
    }

    /// <summary>
    /// 获取关卡分数
    /// </summary>
    public static int GetStageScore(int stage)
    {
        return PlayerPrefs.GetInt("Stage" + stage + "Score");
    }

    /// <summary>
    /// 设置关卡分数
    /// </summary>
    public static void SetStageScore(int stage, int scoreCount)
    {
        // Unlike stars, the score is overwritten even when it is lower.
        PlayerPrefs.SetInt("Stage" + stage + "Score", scoreCount);
    }
    #endregion

    #region 货币
    public static System.Action<int> OnGoldChange;

    /// <summary>
    /// 改变金币数量
    /// </summary>
    public static void ChangeGoldCount(int goldChangeCount)
    {
        PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + goldChangeCount);
        // The total is clamped to between 0 and 99999. The event receives the requested delta, not
        // the applied one, so from 99990 a change of +20 stores 99999 but still reports 20.
        if (PlayerPrefs.GetInt("Gold") <= 0)
        {
            PlayerPrefs.SetInt("Gold", 0);
        }
        else if (PlayerPrefs.GetInt("Gold") > 99999)
        {
            PlayerPrefs.SetInt("Gold", 99999);
        }

        if (OnGoldChange != null)
        {
            OnGoldChange(goldChangeCount);
        }
    }

    /// <summary>
    /// 获取金币数量
    /// </summary>
    public static int GetGoldCount()
    {
        return PlayerPrefs.GetInt("Gold");
    }

    public static System.Action<int> OnGoldSilverChange;

    /// <summary>
    /// 改变银币数量
    /// </summary>
    public static void ChangeGoldSilverCount(int goldSilverChangeCount)
    {
        PlayerPrefs.SetInt("GoldSilver", PlayerPrefs.GetInt("GoldSilver") + goldSilverChangeCount);
        // 1000 silver equals 1 gold, and each loop moves one unit of gold. For example, silver 950
        // + 120 = 1070 becomes 1 gold and 70 silver, and 30 - 50 = -20 becomes -1 gold and 980
        // silver. Each moved gold raises OnGoldChange before this method raises its own event.
        while (PlayerPrefs.GetInt("GoldSilver") < 0)
        {
            ChangeGoldCount(-1);
            PlayerPrefs.SetInt("GoldSilver", 1000 + PlayerPrefs.GetInt("GoldSilver"));
        }
        while (PlayerPrefs.GetInt("GoldSilver") > 999)
        {
            ChangeGoldCount(1);
            PlayerPrefs.SetInt("GoldSilver", PlayerPrefs.GetInt("GoldSilver") - 1000);
        }

        if (OnGoldSilverChange != null)
        {
            OnGoldSilverChange(goldSilverChangeCount);
        }
    }

    /// <summary>
    /// 获取银币数量
    /// </summary>
    public static int GetGoldSilverCount()
    {
        return PlayerPrefs.GetInt("GoldSilver");
    }

    public static System.Action OnStrengthChange;

    /// <summary>
    /// 改变体力数量
    /// </summary>
    public static void ChangeStrengthCount(int strengthChangeCount)
    {
        if (strengthChangeCount < 0)
        {
            // This gives the seconds since the unlimited-life start. For example, a start on day
            // 100 at 10:00:00 and a time now of day 100 at 22:00:00 gives 43200.
            int needTimer = (DateTime.Now.DayOfYear - PlayerPrefs.GetInt("UnLimitLife_Day")) * 24 * 60 * 60 + (DateTime.Now.Hour - PlayerPrefs.GetInt("UnLimitLife_Hour")) * 60 * 60 + (DateTime.Now.Minute - PlayerPrefs.GetInt("UnLimitLife_Minute")) * 60 + (DateTime.Now.Second - PlayerPrefs.GetInt("UnLimitLife_Second"));

            // Within 24 hours of that start, losses are ignored and no event fires. Gains skip
            // this check.
            if (needTimer < 24 * 60 * 60)
            {
                return;
            }
        }

        PlayerPrefs.SetInt("Strength", PlayerPrefs.GetInt("Strength") + strengthChangeCount);
        // Strength is clamped to between 0 and the stored maximum.
        if (PlayerPrefs.GetInt("Strength") <= 0)
        {
            PlayerPrefs.SetInt("Strength", 0);
        }
        else if (PlayerPrefs.GetInt("Strength") > GetSteengthMax())
        {
            PlayerPrefs.SetInt("Strength", GetSteengthMax());
        }

        if (OnStrengthChange != null)
        {
            OnStrengthChange();
        }
    }

    /// <summary>
    /// 获取体力数量
    /// </summary>
    public static int GetStrengthCount()
    {
        return PlayerPrefs.GetInt("Strength");
    }

    /// <summary>
    /// 获取体力上限
    /// </summary>
    public static int GetSteengthMax()
    {
        // The key is spelled "StengthMax", and it defaults to 5 when unset.
        return PlayerPrefs.GetInt("StengthMax", 5);
    }
    #endregion

    #region 道具

    /// <summary>
    /// 获取道具是否锁定
    /// </summary>
    public static bool GetToolStatus(int toolIndex)
    {
        // The same inverted encoding as stages: 0, or an unset key, means locked.
        return PlayerPrefs.GetInt("ToolLock" + toolIndex) == 0;
    }

    /// <summary>
    /// 设置道具是否锁定
    /// </summary>
    public static void SetToolStatus(int toolIndex, bool isLock)
    {
        PlayerPrefs.SetInt("ToolLock" + toolIndex, isLock ? 0 : 1);
    }

    public static System.Action OnToolChange;

    /// <summary>
    /// 改变道具数量
    /// </summary>
    public static void ChangeToolCount(int toolIndex, int toolChangeCount)
    {
        PlayerPrefs.SetInt("Tool" + toolIndex, PlayerPrefs.GetInt("Tool" + toolIndex) + toolChangeCount);
        // Tool counts are clamped to between 0 and toolMax (99).
        if (PlayerPrefs.GetInt("Tool" + toolIndex) <= 0)
        {
            PlayerPrefs.SetInt("Tool" + toolIndex, 0);
        }
        else if (PlayerPrefs.GetInt("Tool" + toolIndex) > toolMax)
        {
            PlayerPrefs.SetInt("Tool" + toolIndex, toolMax);
        }

        if (OnToolChange != null)
        {
            OnToolChange();
        }
    }

    /// <summary>
    /// 获取道具数量
    /// </summary>
    public static int GetToolCount(int toolIndex)
    {
        return PlayerPrefs.GetInt("Tool" + toolIndex);
    }

    /// <summary>
    /// 获取版本
    /// </summary>
    public static float GetVersion()
    {
        return PlayerPrefs.GetFloat("Version");
    }

    public static void ChangeUnDoCount(int value)
    {
        // Undo count is not clamped and raises no event.
        PlayerPrefs.SetInt("UnDo", PlayerPrefs.GetInt("UnDo") + value);
    }

    public static int GetUnDoCount()
    {
        return PlayerPrefs.GetInt("UnDo");
    }
    #endregion

    #region 金鱼
    public static System.Action onChangeFish;

    /// <summary>
    /// 获取金鱼数量
    /// </summary>
    public static int GetFishCount(int fishType)
    {
        return PlayerPrefs.GetInt("Fish" + fishType);
    }

    /// <summary>
    /// 设置金鱼数量
    /// </summary>
    public static void SetFishCount(int fishType, int count)
    {
        // Despite the name, this adds count to the stored value. For example, stored 2 with count
        // 3 gives 5, and a negative count removes fish.
        PlayerPrefs.SetInt("Fish" + fishType, PlayerPrefs.GetInt("Fish" + fishType) + count);
        if (onChangeFish != null)
        {
            onChangeFish();
        }
    }

    /// <summary>
    /// 获取鱼池容量
    /// </summary>
    public static int GetFishPoolCapacity()
    {
        return PlayerPrefs.GetInt("FishPoolCapacity");
    }

    /// <summary>
    /// 设置鱼池容量
    /// </summary>
    public static void SetFishPoolCapacity(int count)
    {
        // This also adds to the stored capacity rather than replacing it.
        PlayerPrefs.SetInt("FishPoolCapacity", PlayerPrefs.GetInt("FishPoolCapacity") + count);
        if (onChangeFish != null)
        {
            onChangeFish();
        }
    }

    /// <summary>
    /// 获取鱼池等级
    /// </summary>
    public static int GetFishPoolLevel()
    {
        return PlayerPrefs.GetInt("FishPoolLevel");
    }

    /// <summary>
    /// 设置鱼池等级
    /// </summary>
    public static void SetFishPoolLevel(int count)
    {
        // This adds to the stored level and raises no event.
        PlayerPrefs.SetInt("FishPoolLevel", PlayerPrefs.GetInt("FishPoolLevel") + count);
    }

    /// <summary>
    /// 获取金鱼计时
    /// </summary>
    public static int GetFishTimer(int fishType, int fishIndex)
    {
        int diffTimer;

        if (isTest)
        {
            // Test builds measure in seconds. The parts can be negative but still add up to the
            // right total.
            diffTimer = GetPassDay(PlayerPrefs.GetInt(fishType + "Fish" + fishIndex + "Day")) * 24 * 60 * 60 + (DateTime.Now.Hour - PlayerPrefs.GetInt(fishType + "Fish" + fishIndex + "Hour")) * 60 * 60 + (DateTime.Now.Minute - PlayerPrefs.GetInt(fishType + "Fish" + fishIndex + "Minute")) * 60 + (DateTime.Now.Second - PlayerPrefs.GetInt(fishType + "Fish" + fishIndex + "Second"));
        }
        else
        {
            // Normal builds measure in minutes. For example, a stamp of day 100 at 23:50 read on
            // day 101 at 00:10 gives 1440 - 1380 - 40 = 20.
            diffTimer = GetPassDay(PlayerPrefs.GetInt(fishType + "Fish" + fishIndex + "Day")) * 24 * 60 + (DateTime.Now.Hour - PlayerPrefs.GetInt(fishType + "Fish" + fishIndex + "Hour")) * 60 + (DateTime.Now.Minute - PlayerPrefs.GetInt(fishType + "Fish" + fishIndex + "Minute"));
        }

        return diffTimer;
    }

    /// <summary>
    /// 设置金鱼计时
    /// </summary>
    public static void SetFishTimer(int fishType, int fishIndex)
    {
        // All four parts are saved, but GetFishTimer reads the seconds only in test builds.
        PlayerPrefs.SetInt(fishType + "Fish" + fishIndex + "Day", DateTime.Now.DayOfYear);
        PlayerPrefs.SetInt(fishType + "Fish" + fishIndex + "Hour", DateTime.Now.Hour);
        PlayerPrefs.SetInt(fishType + "Fish" + fishIndex + "Minute", DateTime.Now.Minute);
        PlayerPrefs.SetInt(fishType + "Fish" + fishIndex + "Second", DateTime.Now.Second);
    }

    /// <summary>
    /// 获取已经使用的计时
    /// </summary>
    public static int GetFishUsedTimer(int fishType, int fishIndex)
    {
        // An unset key reads as fishProcuceTime (150).
        return PlayerPrefs.GetInt(fishType + "Fish" + fishIndex + "UsedTime", fishProcuceTime);
    }

    /// <summary>
    /// 设置已经使用的计时
    /// </summary>
    public static void SetFishUsedTimer(int fishType, int fishIndex, int time)
    {
        PlayerPrefs.SetInt(fishType + "Fish" + fishIndex + "UsedTime", time);
    }

    /// <summary>
    /// 获取产量
    /// </summary>
    public static int GetFishProduceValue(int fishType, int fishIndex)
    {
        return PlayerPrefs.GetInt(fishType + "Fish" + fishIndex + "ProduceValue");
    }

    /// <summary>
    /// 设置产量
    /// </summary>
    public static void SetFishProduceValue(int fishType, int fishIndex, int valueIndex)
    {
        // The value stored is an index, not an amount.
        PlayerPrefs.SetInt(fishType + "Fish" + fishIndex + "ProduceValue", valueIndex);
    }

    /// <summary>
    /// 获取金鱼饥饿度
    /// </summary>
    public static float GetFishHunger(int fishType, int fishIndex)
    {
        // Hunger drops to 0 once a new day starts, and the day stamp is then renewed. An unset
        // stamp reads 0, so GetPassDay returns today's DayOfYear and the first read resets hunger.
        if (GetPassDay(PlayerPrefs.GetInt(fishType + "Fish" + fishIndex + "HungerDay")) > 0)
        {
            SetFishHunger(fishType, fishIndex, 0);
            PlayerPrefs.SetInt(fishType + "Fish" + fishIndex + "HungerDay", DateTime.Now.DayOfYear);
        }

        return PlayerPrefs.GetFloat(fishType + "Fish" + fishIndex + "Hunger");
    }

    /// <summary>
    /// 设置金鱼饥饿度
    /// </summary>
    public static void SetFishHunger(int fishType, int fishIndex, float hunger)
    {
        PlayerPrefs.SetFloat(fishType + "Fish" + fishIndex + "Hunger", hunger);
    }
    #endregion

    #region 快速生产
    /// <summary>
    /// 获取鱼池锁定情况
    /// </summary>
    public static bool GetPoolIsLock()
    {
        // Inverted again: 0, or an unset key, means the pool is locked.
        return PlayerPrefs.GetInt("PoolIslock") == 0;
    }

    /// <summary>
    /// 设置鱼池锁定情况
    /// </summary>
    public static void SetPoolIsLock(bool isLock)
    {
        PlayerPrefs.SetInt("PoolIslock", isLock ? 0 : 1);
    }
    #endregion

    public void SetSpinSecond()
    {
        // This is called once a second by the InvokeRepeating set up in Awake.
        PlayerPrefs.SetInt("SpinSecond", PlayerPrefs.GetInt("SpinSecond") + 1);
    }
}
