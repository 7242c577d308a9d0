using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

// Jobs 10 to 18 of shared/jobs.md, one short player path each.
public class JobTests2 : Game
{
    /// <summary>
    /// Every platform check below compares whole messages built as this prefix plus a code and ")".
    /// If the prefix or the call format changes, each Contains or Count simply stops matching.
    /// </summary>
    const string Platform = "AndroidJavaClass solitaire.pirates.game.free.Game.saveParam(";

    // the platform messages sent since message number `from`
    static string[] Sent(int from) => PlayerLoop.Messages.Skip(from).ToArray();

    [Fact]
    public void Job10_DailyBonus_SevenDayStreakOfGoldAndLives()
    {
        ToMap();
        // Sets the saved day back by daysSinceLast and the saved index to the last collected day,
        // then collects. A gap of 1 continues the streak. A gap of 2 restarts it at day 1, and
        // after index 7 it wraps to 1.
        void Day(int daysSinceLast, int lastDayIndex)
        {
            PlayerPrefs.SetInt("DailyBonusDayOfYear", DateTime.Now.DayOfYear - daysSinceLast);
            PlayerPrefs.SetInt("DailyBonusDayIndex", lastDayIndex);
            Do("tap EnterDaily Enter");
            Assert.Equal("Daily", Panel);
            Assert.True(Showing("Daily/collect"));
            Do("tap Daily/collect");
        }
        Day(0, 1);                                           // first day (the launch wrote day 1): 3 gold
        Assert.Equal("GoldGet", Panel);
        Assert.Equal(3, DataManager.GetGoldCount());
        Do("wait 2");
        Assert.Equal("Daily", Panel);
        Assert.False(Showing("Daily/collect"));              // once a day
        Do("tap Daily Exit");

        // Three lives are taken first so the day-2 life shows as a change. The count is capped (5
        // in the Lives test), and a life granted at the cap would not show.
        DataManager.ChangeStrengthCount(-3);
        Day(1, 1);                                           // next day: day 2, a life
        Assert.Equal("BonusGet", Panel);
        Assert.Equal(3, DataManager.GetStrengthCount());
        Assert.Equal(2, PlayerPrefs.GetInt("DailyBonusDayIndex"));
        Do("wait 2");
        Do("tap Daily Exit");

        // From index 6 to day 7: 3 + 20 = 23 gold.
        Day(1, 6);                                           // day 7: 20 gold
        Assert.Equal(23, DataManager.GetGoldCount());
        Do("wait 2");
        Do("tap Daily Exit");

        // Index 7 wraps to day 1: 23 + 3 = 26 gold, and the saved index goes back to 1.
        Day(1, 7);                                           // after day 7 the streak starts again: 3 gold
        Assert.Equal(1, PlayerPrefs.GetInt("DailyBonusDayIndex"));
        Assert.Equal(26, DataManager.GetGoldCount());
        Do("wait 2");
        Do("tap Daily Exit");

        // One life is taken so that a day-2 life, if wrongly granted, would show. Gold goes 26 + 3
        // = 29 and lives stay at 2.
        DataManager.ChangeStrengthCount(-1);
        Day(2, 1);                                           // a missed day: back to day 1, not day 2
        Assert.Equal(29, DataManager.GetGoldCount());
        Assert.Equal(1, PlayerPrefs.GetInt("DailyBonusDayIndex"));
        Assert.Equal(2, DataManager.GetStrengthCount());     // no life: day 1 again
    }

    [Fact]
    public void Job11_DailyTasks_FourGoldForEachTaskDone()
    {
        // Counters against targets: wins 10 of 10 and feeds 4 of 4 are done, combos 3 of 15 are
        // not. Tasks 0 and 2 can be collected, task 1 cannot.
        PlayerPrefs.SetInt("ThougthNewLevel", 10);           // as wins, combos and feeding count them
        PlayerPrefs.SetInt("CompleteCombo", 3);
        PlayerPrefs.SetInt("FeedFish", 4);
        ToMap();
        Assert.True(Showing("EnterDailyTask/tipPoint"));     // something to collect
        Do("tap EnterDailyTask EnterButton");
        Assert.Equal("DailyTask", Panel);
        var task = Host.Find("DailyTask").GetComponent<PanelDailyTask>();
        Assert.Equal(new[] { "10/10", "3/15", "4/4" }, task.sliderText.Select(t => t.text));
        Assert.Equal(new[] { true, false, true }, task.collectButton.Select(b => b.enabled));

        Do("tap DailyTask/collectButton1");                  // not done: the button does nothing
        Assert.Equal("DailyTask", Panel);
        Do("tap DailyTask/collectButton2");
        Assert.Equal("GoldGet", Panel);
        Assert.Equal(4, DataManager.GetGoldCount());
        // The saved DailyTaskBonus flag keeps a collected task disabled and hidden after the panel
        // reopens.
        Assert.Equal(1, PlayerPrefs.GetInt("DailyTaskBonus2"));
        Assert.False(task.collectButton[2].enabled);
        Assert.False(task.slot[2].activeSelf);               // done and collected: the task leaves the list
        Do("wait 2");
        Do("tap DailyTask/collectButton0");
        // Four gold per task: 4 + 4 = 8, and then no button is left enabled.
        Assert.Equal(8, DataManager.GetGoldCount());
        Assert.Equal(new[] { false, false, false }, task.collectButton.Select(b => b.enabled));
    }

    [Fact]
    public void Job12_MapChests_PickOneOfThree_GoldToolsOrAFish()
    {
        // Stage i's status is set for 2 to 6, so level 6 is the next to play and five levels count
        // as won.
        for (int i = 2; i <= 6; i++) DataManager.SetStageStatus(i, false);   // levels 1-5 won: chest 5 is due
        ToMap();
        Assert.Equal("BoxBonus", Panel);
        Do("tap BoxBonus OpenBonus 1");
        Do("wait 6");
        Assert.Equal(10, DataManager.GetGoldCount());        // chest 5: 10 gold and a Joker
        Assert.Equal(1, DataManager.GetToolCount(0));
        Assert.Equal(1, PlayerPrefs.GetInt("Box5"));
        Assert.Equal("none", Panel);

        // a chest ahead: its panel tells how far, Play opens the level to play next
        Do("tap LevelBox20 ShowBoxPanel");
        Assert.Equal("BoxInfo", Panel);
        // Levels won over chest 20's level: 5 of 20.
        Assert.Equal("5/20", Host.Find("BoxInfo").GetComponent<PanelBoxInfo>().sliderText.text);
        Do("tap BoxInfo Play");
        Assert.Equal("Level", Panel);
        // Play on a chest ahead starts the first level not yet won, here 6.
        Assert.Equal(6, DataManager.stage);
        Do("tap Level Exit");

        // later, levels up to 20 won (chest 12 opened on the way): back on the map chest 20 opens, gold and a fish
        for (int i = 7; i <= 21; i++) DataManager.SetStageStatus(i, false);
        // Without this flag chest 12 would be due too, and its panel could come up instead of
        // chest 20's.
        PlayerPrefs.SetInt("Box12", 1);
        // Going through the main menu back to the map makes the map check its chests again, as the
        // first ToMap did.
        Do("key Escape");
        Do("tap Pause MainMenu");
        Do("tap MainScene PlayGame");
        Assert.Equal("BoxBonus", Panel);
        Do("tap BoxBonus OpenBonus 0");
        Do("wait 8");
        // Gold goes from 10 to 20, so chest 20 gives 10 gold.
        Assert.Equal(20, DataManager.GetGoldCount());
        Assert.Equal(1, PlayerPrefs.GetInt("Box20"));
        Assert.False(DataManager.GetPoolIsLock());           // the fish opened the aquarium
        Do("tap OpenFish OpenFishScene");
        Assert.Equal(1, DataManager.GetFishCount(0));
    }

    [Fact]
    public void Job13_Aquarium_BuyExpandCollectFeedTapSell()
    {
        // Fish 0 costs 20 gold: 100 - 20 = 80.
        DataManager.ChangeGoldCount(100);
        ToMap();
        Do("tap OpenFish OpenFishScene");
        Assert.Equal(SceneType.Fish, SceneManager.instance.nowScene);
        Do("tap FishSceneButton FishButton");
        Do("tap FishSlot Buy 0");
        Assert.Equal("Fish", Panel);
        Do("tap Fish Buy");
        Assert.Equal(80, DataManager.GetGoldCount());
        Assert.Equal(1, DataManager.GetFishCount(0));
        Do("tap Fish Buy");                                  // the tank holds 1: enlarge it first
        Assert.Equal("PoolCapacity", Panel);
        Do("tap PoolCapacity Expand");                       // the first enlargement is free
        Assert.Equal(2, DataManager.GetFishPoolCapacity());
        Assert.Equal(80, DataManager.GetGoldCount());
        Do("tap PoolCapacity Exit");
        Do("tap Fish Exit");

        // a year and 3 hours pass, over New Year (the clock is real: the fish's saved time goes back to a later day
        // of the year than today); the fish shows its status each minute
        PlayerPrefs.SetInt("0Fish1Hour", PlayerPrefs.GetInt("0Fish1Hour") - 3);
        PlayerPrefs.SetInt("0Fish1Day", DateTime.Now.AddDays(1).DayOfYear);
        // Over a minute, so the once-a-minute status update has run at least once.
        Do("wait 61");
        Assert.True(FishSpawn.instance.collectButton.gameObject.activeSelf);
        Do("tap FishSpawn Collect");
        Do("wait 2");
        Assert.Equal(400, DataManager.GetGoldSilverCount());  // one full round of fish 0: 400 silver
        Assert.False(FishSpawn.instance.collectButton.gameObject.activeSelf);

        PlayerPrefs.SetFloat("0Fish1Hunger", 1);             // fed full last year, on a later day of the year: hungry today
        PlayerPrefs.SetInt("0Fish1HungerDay", DateTime.Now.AddDays(1).DayOfYear);
        Do("tap FishSceneButton FoodButton");
        // The feed spends half the 400 silver just collected: 400 - 200 = 200.
        Do("tap FoodSlot Buy 0");                            // it is hungry now: food for 200 silver
        Assert.Equal(200, DataManager.GetGoldSilverCount());
        Assert.Equal(1, PlayerPrefs.GetInt("FeedFish"));
        Assert.Equal(0.25f, DataManager.GetFishHunger(0, 1));

        Do("click fish1");                                   // tapping a fish opens its panel
        Assert.Equal("Fish", Panel);
        Do("tap Fish Sell");
        // The price was 20 gold, and a third of it, rounded down, is 6: 80 + 6 = 86.
        Assert.Equal(86, DataManager.GetGoldCount());        // a third of its price back
        Assert.Equal(0, DataManager.GetFishCount(0));
    }

    [Fact]
    public void Job14_PauseAndSettings_VolumesHelpLanguageMainMenuQuit()
    {
        Do("key Escape");
        Assert.Equal("Pause", Panel);
        Do("tap Pause ChangeMusicVolume 0");
        Do("tap Pause ChangeSoundVolume 0");
        // The default of 1 makes a missing key fail the check instead of passing as 0.
        Assert.Equal(0f, PlayerPrefs.GetFloat("Music", 1));
        Assert.Equal(0f, PlayerPrefs.GetFloat("Sound", 1));
        Assert.Equal(0f, Host.Find("AudioManager/Music").GetComponent<AudioSource>().volume);

        Do("tap Pause HelpHints");
        var pages = Host.Find("Help").GetComponent<PanelHelp>().text;
        Assert.True(pages[0].activeSelf);
        Do("tap Help Next");
        Do("tap Help Next");
        Assert.True(pages[2].activeSelf);
        Do("tap Help Last");
        // Last from page 2 steps back to page 1 of five; only one page is ever active.
        Assert.Equal(new[] { false, true, false, false, false }, pages.Select(p => p.activeSelf));
        Do("tap Help Exit");

        Do("tap Pause Language");
        Assert.Equal("Language", Panel);
        Do("tap Language Change 4");
        Do("tap Language Done");
        Assert.Equal("French", PlayerPrefs.GetString("Language"));
        Assert.Equal("Paramètres", Host.Find("Pause/Panel/Title").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Jouer", Host.Find("playButton/Text").GetComponent<UnityEngine.UI.Text>().text);
        // Saved after French was chosen, so Done can only keep "Spanish" by reading the saved
        // value, not the panel's last pick.
        PlayerPrefs.SetString("Language", "Spanish");       // as saved in an earlier session
        Do("tap Pause Language");
        Do("tap Language Done");                             // nothing chosen: the saved language stays
        Assert.Equal("Spanish", PlayerPrefs.GetString("Language"));

        int from = PlayerLoop.Messages.Count;
        Do("tap Pause QiutGame");                            // no exit ad offline (no Download panel): the platform's exit dialog
        Assert.Equal("Pause", Panel);
        Assert.Contains(Platform + "2)", Sent(from));
        Assert.DoesNotContain("Quit", Sent(from));           // Application.Quit only behind the Download panel's ExitButton
        Do("tap Pause Resume");
        Assert.Equal("none", Panel);

        ToMap();
        Do("key Escape");
        var logo = Host.Find("MainScene").GetComponent<UI_MainSceneAni>().logo.transform;
        // Waits, at most 40 × 0.2 = 8 seconds, until the bob has carried the logo to y ≤ -10. The
        // check after MainMenu then shows the drop-in resets the logo rather than keeping the
        // bob's offset.
        for (int i = 0; i < 40 && logo.localPosition.y > -10; i++) Do("wait 0.2");   // the logo's endless bob, low
        Do("tap Pause MainMenu");
        Assert.Equal(SceneType.Main, SceneManager.instance.nowScene);
        Assert.Equal("none", Panel);
        Do("wait 0.45");                                     // its drop-in ends where it first stood
        Assert.InRange(logo.localPosition.y, -1f, 1f);
    }

    [Fact]
    public void Job15_RateShareVideo_PlatformMessagesGrantNothing()
    {
        ToMap();
        // Each visit to the map subscribes the rate icon. Single checks the round trip left no
        // second handler, which would send the rating message twice.
        Do("key Escape");                                    // to the main menu and back: the rate icon listens once
        Do("tap Pause MainMenu");
        ToMap();
        Assert.Single(PanelRate.OnRate.GetInvocationList());
        int from = PlayerLoop.Messages.Count;
        Do("tap GoodIcon Rate");
        Assert.Equal("Rate", Panel);
        // A low rating closes the panel and hides the icon (RateIcon 1) without marking the game
        // rated.
        Do("tap Rate Star1_4");
        Assert.Equal("none", Panel);
        Assert.Equal(1, PlayerPrefs.GetInt("RateIcon"));
        Assert.Equal(0, PlayerPrefs.GetInt("Rate"));
        Do("tap GoodIcon Rate");
        Do("tap Rate Star5");                                // 5 stars: to the store's rating
        Assert.Equal(1, PlayerPrefs.GetInt("Rate"));
        // Exactly one rating message since `from`, which also covers a duplicate handler.
        Assert.Equal(1, Sent(from).Count(m => m == Platform + "30)"));

        Do("tap PanelManager EnterPanel LivesShop");
        Do("tap LivesShop Share");
        Assert.Contains(Platform + "1)", Sent(from));
        Do("tap LivesShop Exit");

        Do("tap EnterVideo Enter");
        Assert.Equal("Video", Panel);
        Do("tap Video WatchVideo");
        Assert.Contains(Platform + "8)", Sent(from));
        Assert.Equal("none", Panel);
        Do("wait 3");
        Assert.Equal(0, DataManager.GetGoldCount());         // the stand-in never rewards
        // The callback's "1" ends as 2 gold after a wait, with the GoldGet panel shown.
        Host.Find("SystemNotify").GetComponent<SystemNotify>().addGold("1");   // the platform's callback
        Do("wait 1");
        Assert.Equal(2, DataManager.GetGoldCount());
        Assert.Equal("GoldGet", Panel);
    }

    [Fact]
    public void Job16_PuzzleAlbum_ShowsPiecesAndSwipesMaps()
    {
        // Pieces 0 and 1 of map 0 are owned, so their masks are off and the other two stay on.
        PlayerPrefs.SetInt("Puzzle0-0", 1);                  // as the first two wins set them
        PlayerPrefs.SetInt("Puzzle0-1", 1);
        ToMap();
        Do("tap EnterPuzzle Enter");
        Assert.Equal("Puzzle", Panel);
        var album = Host.Find("Puzzle").GetComponent<PanelPuzzle>();
        Assert.Equal(new[] { false, false, true, true }, album.mask4Piece.Select(m => m.activeSelf));
        Assert.Same(album.mapSprite[0], album.mapImage.sprite);

        Do("swipe -200");                                    // to the next map: nothing set there
        Assert.Same(album.mapSprite[1], album.mapImage.sprite);
        Assert.True(album.mask4Piece.All(m => m.activeSelf));
        Do("swipe 200");
        // Swiping right from map 0 wraps round to the last map, index 5.
        Do("swipe 200");                                     // back past the first: the last map, of 9 pieces
        Assert.Same(album.mapSprite[5], album.mapImage.sprite);
        Assert.True(album.mask9Go.activeSelf && !album.mask4Go.activeSelf);
        Do("tap Puzzle ChangeMap 1");
        Assert.Same(album.mapSprite[0], album.mapImage.sprite);
        Do("tap Puzzle Exit");
        Assert.Equal("none", Panel);
    }

    [Fact]
    public void Job17_LevelFileEncryption_AllLevelsDecryptBackWithTheKey()
    {
        string source = Path.GetFullPath(Path.Combine(Application.dataPath, "../Map"));
        // The levels are copied into a project under `data`, so the build step writes there and
        // not into the game's own assets.
        string root = Path.Combine(data, "project");
        string assets = Path.Combine(root, "Assets");
        Directory.CreateDirectory(Path.Combine(root, "Map"));
        foreach (var f in Directory.GetFiles(source, "Level*.xml")) File.Copy(f, Path.Combine(root, "Map", Path.GetFileName(f)));
        // dataPath is restored in finally. A throw from Encrypt would otherwise leave the later
        // tests pointing at the copied project.
        string keep = Application.dataPath;
        Application.dataPath = assets;
        try { Assert.True(Host.Encrypt()); }                 // the build step: the project's EncryptData
        finally { Application.dataPath = keep; }

        var made = Directory.GetFiles(Path.Combine(assets, "Resources/Map"), "Level*.txt");
        Assert.Equal(LevelButtonManager.levelCount, made.Length);
        for (int i = 1; i <= LevelButtonManager.levelCount; i++)
        {
            // Names are zero-padded to three digits: level 7 is "Level007".
            string name = "Level" + i.ToString("D3");
            string text = File.ReadAllText(Path.Combine(assets, "Resources/Map", name + ".txt"));
            // The output must not carry the plain XML.
            Assert.DoesNotContain("<LevelData>", text);
            Assert.Equal(File.ReadAllText(Path.Combine(source, name + ".xml")), EncryptData.DecryptString(text, "CHANGEME"));
        }
        // Any exception type passes; only a silent wrong decrypt would fail.
        Assert.ThrowsAny<Exception>(() => EncryptData.DecryptString(File.ReadAllText(made[0]), "WRONGKEY"));
    }

    [Fact]
    public void Job18_SkinMoreGamesDownload_OfflineFallbacks()
    {
        Do("wait 2");
        int from = PlayerLoop.Messages.Count;
        Do("tap MainScene MoreGame");                        // the platform's own more-games page instead
        Assert.Equal("none", Panel);
        Assert.Contains(Platform + "7)", Sent(from));

        Do("key Escape");
        // Offline the pause panel's ad stays hidden.
        Assert.False(Host.Find("Pause").GetComponent<PanelPause>().AdGo.activeSelf);
        Do("tap Pause MoreGame");
        Assert.Equal("Pause", Panel);
        // One message from the main scene and one from pause: two in all since `from`.
        Assert.Equal(2, Sent(from).Count(m => m == Platform + "7)"));
        Do("tap Pause Resume");                              // (quitting without the Download ad: Job14)

        ToMap();
        Do("tap PanelManager EnterPanel Skin");
        Assert.Equal("Skin", Panel);
        Do("tap Skin Exit");
        Assert.Equal("none", Panel);
    }
}
