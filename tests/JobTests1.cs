/*
 * Plays the game by Host commands and then checks saved data, the current scene and the top of the
 * panel stack. Each test gets its own data folder, and the base class constructor starts the host
 * on it; tests run one at a time because they share static game state. The properties read
 * GameManager's live card lists, and Pick makes a chosen table card fit the used top before
 * clicking it, so a run of moves does not depend on the values dealt. DrawToTheEnd does the
 * opposite and leaves no playable card. Player history is set up by writing PlayerPrefs and
 * DataManager directly, where a status of false means open and true means locked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 1-9 of shared/jobs.md, one short player path each.
public class JobTests1 : Game
{
    /// <summary>
    /// This is rebuilt from gm.tableCardList on every access, so the loops that pick cards see the
    /// table as it stands after each move.
    /// </summary>
    static List<Card> Table => gm.tableCardList.Select(g => g.GetComponent<Card>()).ToList();
    static int Top => gm.usedCardList.Peek().GetComponent<Card>().cardValue;
    /// <summary>
    /// A value fits when either card is 100, which is the Joker, or when the two differ by 1, or by
    /// 12 so that 0 and 12 count as neighbours. For example, with a top of 5, both 4 and 6 fit;
    /// with a top of 12, 0 fits.
    /// </summary>
    static bool Fits(int v) => v == 100 || Top == 100 || Math.Abs(v - Top) == 1 || Math.Abs(v - Top) == 12;
    /// <summary>
    /// A free card is one with neither isPressed nor isBack set; only such a card is picked or
    /// clicked.
    /// </summary>
    static bool Free(Card c) => !c.isPressed && !c.isBack;

    // Taps a free table card; unless it fits already, its value is first made one above the used top.
    static void Pick(Card c)
    {
        // Fits is true whenever the top is the Joker, so (Top + 1) % 13 is only computed for tops
        // 0 to 12. For example, a top of 12 gives 0, which fits through the difference of 12, and
        // a top of 5 gives 6.
        if (!Fits(c.cardValue)) c.SetValue((Top + 1) % 13);
        // The click command names a card by its x, y and z, separated by dots.
        Do("click c" + c.x + "." + c.y + "." + c.z);
    }

    [Fact]
    public void Job1_FirstRunData_FirstPlayDealsLevel1_LaterPlaysOpenTheMap_MoreGamesAsksThePlatform()
    {
        Assert.Equal(1, PlayerPrefs.GetInt("First"));
        Assert.Equal(0, DataManager.GetGoldCount());
        Assert.Equal(5, DataManager.GetStrengthCount());
        Assert.Equal(2, DataManager.GetUnDoCount());
        // Stage 1 is open on the first run and stage 2 is locked. The tests unlock levels with
        // SetStageStatus(i, false).
        Assert.False(DataManager.GetStageStatus(1));
        Assert.True(DataManager.GetStageStatus(2));
        Assert.Equal(SceneType.Main, SceneManager.instance.nowScene);

        // PalyGameTimes is not set here, unlike in ToMap, so Play deals level 1 directly instead
        // of opening the map.
        Do("tap MainScene PlayGame");
        Assert.Equal(SceneType.Play, SceneManager.instance.nowScene);
        Assert.Equal(1, DataManager.stage);
        Assert.Equal(19, gm.tableCardList.Count);

        // a second launch on the same data: the first-run data is not written again, Play opens the map
        DataManager.ChangeGoldCount(7);
        Host.Start(data);
        // Gold was 0 on the first run, so reading 7 after the restart shows that the first-run
        // values were not written again over the same folder.
        Assert.Equal(7, DataManager.GetGoldCount());
        Do("tap MainScene PlayGame");
        Assert.Equal(SceneType.Level, SceneManager.instance.nowScene);
        Assert.True(Showing("LevelButtonManager"));
    }

    [Fact]
    public void Job2_MapShowsLocksAndStars_OpensLevelOrLevelHard_AndAfterAWinTheNextLevel()
    {
        // Levels 1 to 16 are opened, so LevelButton17 stays locked.
        for (int i = 1; i <= 16; i++) DataManager.SetStageStatus(i, false);
        PlayerPrefs.SetInt("Box5", 1);
        PlayerPrefs.SetInt("Box12", 1);
        DataManager.SetStageStars(1, 3);
        DataManager.SetStageStars(2, 1);
        ToMap();

        var b1 = Host.Find("LevelButton1").GetComponent<LevelButton>();
        var b2 = Host.Find("LevelButton2").GetComponent<LevelButton>();
        Assert.Equal(new[] { true, true, true }, b1.star.Select(s => s.activeSelf));
        // One star object is active for each saved star, counted from the first.
        Assert.Equal(new[] { true, false, false }, b2.star.Select(s => s.activeSelf));

        Do("tap LevelButton17");                       // locked
        // A locked level pushes no panel, so the stack stays empty.
        Assert.Equal("none", Panel);
        Do("tap LevelButton16");                       // a hard level
        Assert.Equal("LevelHard", Panel);
        // Choosing a level sets DataManager.stage before Play is tapped.
        Assert.Equal(16, DataManager.stage);
        Assert.Equal("Collect 6 cards in a row.", Host.Find("LevelHard").GetComponent<PanelLevel>().comboText.GetComponent<Text>().text);
        Do("tap LevelHard Exit");
        Do("tap LevelButton4");
        Assert.Equal("Level", Panel);
        Assert.Equal(4, DataManager.stage);
        Do("tap Level Exit");
        Do("tap EnterMap Enter");
        Do("tap Map/mapImage1");                        // levels 51-100: locked
        Assert.Equal("Map", Panel);

        // later, levels up to 204 won: the map opens on level 204, which wants a combo of 7
        for (int i = 17; i <= 204; i++) DataManager.SetStageStatus(i, false);
        foreach (int box in new[] { 20, 30, 45, 60, 75, 90 }) PlayerPrefs.SetInt("Box" + box, 1);
        // The host is restarted so that the map is rebuilt from the newly opened levels.
        Host.Start(data);
        ToMap();
        Do("tap LevelButton204");
        Do("tap Level Play");
        Do("wait 2");
        Assert.Equal(7, gm.targetCombo);
        // Each Pick makes its card fit, so seven picks in a row reach the target combo of 7.
        for (int i = 0; i < 7; i++) Pick(Table.First(Free));
        Do("wait 7");                               // each hand card left scores 500, one by one
        Assert.Equal("Pass", Panel);
        Do("tap Pass Next");
        Assert.Equal(SceneType.Level, SceneManager.instance.nowScene);
        Do("wait 2");
        Assert.Equal("Level", Panel);
        // Next after the win returns to the map with the Level panel for the following stage.
        Assert.Equal(205, DataManager.stage);
        Assert.InRange(Host.Find("LevelButton205").transform.position.y, -640, 640);   // on the screen
        Do("tap Level Exit");
        Do("tap EnterMap Enter");
        Do("tap Map/mapImage0");                        // levels 1-50: the map moves there
        Assert.Equal("none", Panel);
        // After the move to the first section, LevelButton4 is within the same bounds of plus or
        // minus 640 used for level 205.
        Assert.InRange(Host.Find("LevelButton4").transform.position.y, -640, 640);
    }

    [Fact]
    public void Job3_LevelPanel_UnlocksBuysAndTogglesBoosters_PlayNeedsALife_BoostersGoIntoTheDeal()
    {
        // Levels 1 to 19 are opened so that LevelButton19 can be tapped.
        for (int i = 1; i <= 19; i++) DataManager.SetStageStatus(i, false);
        PlayerPrefs.SetInt("Box5", 1);
        PlayerPrefs.SetInt("Box12", 1);
        DataManager.SetToolStatus(4, false);           // booster 4 unlocked earlier, none left
        DataManager.ChangeGoldCount(100);
        ToMap();

        Do("tap LevelButton19");                        // a hard level, where booster 3 unlocks
        Do("wait 1");
        Assert.Equal("ToolUnLock", Panel);
        Do("tap ToolUnLock Cliam");
        Assert.Equal("LevelHard", Panel);
        Assert.False(DataManager.GetToolStatus(3));
        // Claim gives one of booster 3, and its status of false marks it as unlocked.
        Assert.Equal(1, DataManager.GetToolCount(3));
        var level = Host.Find("LevelHard").GetComponent<PanelLevel>();
        Assert.Equal("Level 19", level.levelText.text);
        Assert.True(level.fishText.activeSelf);         // level 19's target: the gold cards

        Do("tap LevelHard UseTool 1");                  // none left: the shop, 36 gold for one
        Assert.Equal("ToolShop", Panel);
        Do("tap ToolShop/buyButton");
        Assert.Equal("LevelHard", Panel);
        // Gold goes from 100 to 64 for one booster 4.
        Assert.Equal(64, DataManager.GetGoldCount());
        Assert.Equal(1, DataManager.GetToolCount(4));

        Do("tap LevelHard UseTool 0");
        Do("tap LevelHard UseTool 2");                  // still locked
        // Slot 0 is booster 3 and slot 1 is booster 4: the shop opened from slot 1 raised tool 4's
        // count, and playing with slot 0 on spends tool 3. Slot 1 stays false because that tap
        // opened the shop instead of toggling.
        Assert.Equal(new[] { true, false, false }, PanelLevel.isUseLevelTool);
        Assert.True(level.mark[0].activeSelf);

        // With no lives, Play opens LivesShop instead of starting the level.
        PlayerPrefs.SetInt("Strength", 0);
        Do("tap LevelHard Play");
        Assert.Equal("LivesShop", Panel);
        Do("tap LivesShop Exit");
        PlayerPrefs.SetInt("Strength", 5);
        Do("tap LevelHard Play");
        Do("wait 2");
        Assert.Equal(SceneType.Play, SceneManager.instance.nowScene);
        Assert.Equal(100, Top);                         // booster 3: a Joker starts on the used pile
        Assert.Equal(0, DataManager.GetToolCount(3));
        Assert.Equal(1, DataManager.GetToolCount(4));   // not chosen, kept
        // Starting a level takes no life; the life is taken on a fail, as Job7 shows.
        Assert.Equal(5, DataManager.GetStrengthCount());
    }

    [Fact]
    public void Job4_PlayLevel1ToAWin_PassSavesScoreAndStars_UnlocksLevel2_NextDealsIt()
    {
        Do("tap MainScene PlayGame");
        // A fresh data folder makes PlayGame deal level 1 at once.
        Assert.Equal(2, gm.targetCard);
        // the first move: a card the tutorial shows, one above or below the used top
        int picks = 0, expected = 0;
        // This can be null when no free card fits the opening top; the score count then starts
        // with the gold picks.
        var first = Table.FirstOrDefault(c => Free(c) && Fits(c.cardValue));
        if (first != null)
        {
            Do("click c" + first.x + "." + first.y + "." + first.z);
            // Each pick scores 100 plus 50 for every earlier pick in the run. For example, three
            // picks give 100 + 150 + 200 = 450.
            expected += 100 + 50 * picks++;
            Assert.Equal(expected, gm.currentScore);
            Assert.Equal(first.gameObject, gm.usedCardList.Peek());
        }
        // The gold cards are copied to a list first because each pick changes the table.
        foreach (var gold in Table.Where(c => c.isGold).ToList())
        {
            Pick(gold);
            expected += 100 + 50 * picks++;
        }
        Assert.True(gm.isGameOver);
        int hand = gm.handCardList.Count;
        // At game over, currentScore already includes 500 for each card left in the hand, although
        // the wait after it plays them out one by one.
        Assert.Equal(expected + 500 * hand, gm.currentScore);
        Do("wait 7");                               // each hand card left scores 500, one by one
        Assert.Equal("Pass", Panel);
        Assert.Equal(gm.currentScore, DataManager.GetStageScore(1));
        Assert.Equal(3, DataManager.GetStageStars(1));
        Assert.False(DataManager.GetStageStatus(2));
        // The win opens level 2, while level 3 stays locked.
        Assert.True(DataManager.GetStageStatus(3));

        Do("tap Pass Next");
        Assert.Equal(2, DataManager.stage);
        Assert.Equal("none", Panel);
        Assert.False(gm.isGameOver);
        Assert.Equal(22, gm.tableCardList.Count);
        // Next deals level 2 with its own 22 table cards and a score reset to 0.
        Assert.Equal(0, gm.currentScore);
    }

    [Fact]
    public void Job5_UndoTakesBackMoves_FreeUndosFirst_ThenGoldAtARisingPrice()
    {
        DataManager.ChangeGoldCount(100);
        PlayLevel(3);
        var used = gm.usedCardList.Peek();
        // The hand and the used top are recorded so that they can be compared once the undos have
        // taken back the draws.
        var hand = gm.handCardList.ToList();
        for (int i = 0; i < 4; i++) Do("click hand");
        // Four draws leave 17 cards, so the hand started with 21.
        Assert.Equal(17, gm.handCardList.Count);

        Do("tap UI_UnDoButton UnDo");
        Do("tap UI_UnDoButton UnDo");
        // The first two undos use up the 2 free undos from the first run and leave gold untouched.
        Assert.Equal(0, DataManager.GetUnDoCount());
        Assert.Equal(100, DataManager.GetGoldCount());
        Do("tap UI_UnDoButton UnDo");
        Assert.Equal(96, DataManager.GetGoldCount());
        Do("tap UI_UnDoButton UnDo");
        // Paid undos cost 4 and then 8, taking gold from 100 to 96 and then 88. The price label
        // then shows 12, so the price rises by 4 each time.
        Assert.Equal(88, DataManager.GetGoldCount());
        Assert.Equal("12", GameUIManager.instance.unDoButton.priceText.text);
        Assert.Equal(hand, gm.handCardList);
        // Assert.Same checks that the same card object is back on top of the used pile, not just a
        // card of the same value.
        Assert.Same(used, gm.usedCardList.Peek());

        // A fifth undo has no move left to take back; the command's reply must show no exception
        // and no gold may be charged.
        Assert.DoesNotContain("exception", Do("tap UI_UnDoButton UnDo"));   // nothing left to take back
        Assert.Equal(88, DataManager.GetGoldCount());
    }

    [Fact]
    public void Job6_InPlayTools_UnlockAtStage6_JokerOnTheUsedPile_NoneLeftOpensToolShop2()
    {
        DataManager.ChangeGoldCount(100);
        PlayLevel(6);
        // Level 6 shows ToolUnLock as soon as it is dealt.
        Assert.Equal("ToolUnLock", Panel);
        Do("tap ToolUnLock Cliam");
        Assert.Equal("none", Panel);
        Assert.Equal(1, DataManager.GetToolCount(0));

        Do("tap UI_ToolInPlay UseTool 0");
        // Tool 0 puts a Joker, value 100, on top of the used pile.
        Assert.Equal(100, Top);
        Assert.Equal(0, DataManager.GetToolCount(0));
        Do("tap UI_ToolInPlay UseTool 1");              // still locked
        Assert.Equal("none", Panel);

        Do("tap UI_ToolInPlay UseTool 0");
        // With no tool 0 left, the same button opens ToolShop2.
        Assert.Equal("ToolShop2", Panel);
        Do("tap ToolShop2/buyButton1");                 // three for 88
        Assert.Equal("none", Panel);
        // Buying three for 88 takes gold from 100 to 12.
        Assert.Equal(12, DataManager.GetGoldCount());
        Assert.Equal(3, DataManager.GetToolCount(0));
    }

    // Draws the whole hand; before the last draw the table is made to fit neither of the two tops.
    static void DrawToTheEnd()
    {
        while (gm.handCardList.Count > 1) Do("click hand");
        int last = gm.handCardList[0].cardValue, top = Top;
        // The value is picked from 0 to 12 so that its distance to the last hand card and to the
        // current top is neither 0, 1, 11 nor 12. For example, with a last card of 3 and a top of
        // 7, 0 is picked because its distances are 3 and 7.
        int v = Enumerable.Range(0, 13).First(x => Math.Abs(x - last) % 11 > 1 && Math.Abs(x - top) % 11 > 1);
        // Every table card gets that value, so nothing on the table fits after the final draw.
        foreach (var c in Table) c.SetValue(v);
        Do("click hand");
        // The wait lets the out-of-moves panel appear.
        Do("wait 1");
    }

    [Fact]
    public void Job7_OutOfMoves_PlayOnForGold_ThenFailTakesALife_AndRetryOpensTheLevel()
    {
        DataManager.ChangeGoldCount(40);
        PlayLevel(3);
        DrawToTheEnd();
        Assert.Equal("Continue", Panel);
        Host.Find("Continue").GetComponent<PanelContinue>().Buy();   // a double tap: the second comes as the panel leaves
        Do("tap Continue Buy");                         // five more cards for 36 gold, once
        Do("wait 6");
        // Gold goes from 40 to 4, which is one charge of 36 even though Buy ran twice.
        Assert.Equal(4, DataManager.GetGoldCount());
        Assert.Equal(5, gm.handCardList.Count);
        Assert.Equal("none", Panel);

        DataManager.ChangeToolCount(2, 1);             // an owned +5: played on for free
        DrawToTheEnd();
        Do("tap Continue Use");
        Do("wait 6");
        // The owned +5 is spent and no gold is charged.
        Assert.Equal((0, 5), (DataManager.GetToolCount(2), gm.handCardList.Count));
        Do("key Escape");                               // the panel is gone: Escape pauses
        Assert.Equal("Pause", Panel);
        Do("tap Pause Resume");

        DrawToTheEnd();
        Assert.Equal("Continue", Panel);
        Do("tap Continue Fail");
        Do("wait 1");
        Assert.Equal("Fail", Panel);
        // The fail takes one life, from 5 to 4.
        Assert.Equal(4, DataManager.GetStrengthCount());
        Do("tap Fail Retry");
        Do("wait 1");
        Assert.Equal(SceneType.Level, SceneManager.instance.nowScene);
        Assert.Equal("Level", Panel);
        // Retry returns to the map with the Level panel open on the same stage.
        Assert.Equal(3, DataManager.stage);
    }

    [Fact]
    public void Job8_Lives_RefillFreeThenForGold_Unlimited24h_PlusOneMaximum()
    {
        ToMap();
        PlayerPrefs.SetInt("Strength", 3);

        DataManager.ChangeGoldCount(388);
        Do("tap Strength ButtonAdd");
        Assert.Equal("LivesShop", Panel);
        Do("tap LivesShop Buy");                        // the first refill is free
        Assert.Equal(5, DataManager.GetStrengthCount());
        Assert.Equal(388, DataManager.GetGoldCount());
        // After the refill, the LivesShop panel stays open.
        Do("wait 1");
        Assert.Equal("LivesShop", Panel);

        PlayerPrefs.SetInt("Strength", 1);
        Do("tap LivesShop Buy");                        // then 36 gold
        Assert.Equal(5, DataManager.GetStrengthCount());
        // The second refill costs 36, taking gold from 388 to 352.
        Assert.Equal(352, DataManager.GetGoldCount());
        Do("wait 1");

        Do("tap LivesShop ButAddMaxStrength");
        Assert.Equal(6, DataManager.GetSteengthMax());
        Assert.Equal(6, DataManager.GetStrengthCount());
        // One more maximum life costs 156, taking gold from 352 to 196; it raises the cap to 6 and
        // fills the lives to it.
        Assert.Equal(196, DataManager.GetGoldCount());
        Do("wait 1");

        Assert.False(Showing("UnlimitedIcon"));
        Do("tap LivesShop BuyUnLimitLife");
        Assert.Equal(0, DataManager.GetGoldCount());
        Do("wait 1");
        Assert.True(Showing("UnlimitedIcon"));
        // Unlimited lives cost 196, leaving 0 gold. The day of purchase is stored as the day of
        // the year, and that is what ends the 24 hours.
        Assert.Equal(DateTime.Now.DayOfYear, PlayerPrefs.GetInt("UnLimitLife_Day"));

        PlayerPrefs.SetInt("UnLimitLife_Day", DateTime.Now.DayOfYear - 2);   // the 24 h run out
        // The wait lets the game notice that the unlimited time has ended and hide the icon.
        Do("wait 2");
        Assert.False(Showing("UnlimitedIcon"));
        DataManager.ChangeGoldCount(196);
        Do("tap LivesShop BuyUnLimitLife");
        Do("wait 1");
        Assert.True(Showing("UnlimitedIcon/time"));
        // The countdown shows hours, minutes and seconds beginning with 23 or 24.
        Assert.Matches(@"^2[34]:\d\d:\d\d$", Host.Find("UnlimitedIcon/time").GetComponent<Text>().text);   // the countdown again
    }

    [Fact]
    public void Job9_PurchasesOnlyAskThePlatform_OnlySystemNotifyGrants()
    {
        ToMap();
        var notify = Host.Find("SystemNotify").GetComponent<SystemNotify>();
        Do("key G");                                    // no key grants gold or wipes the saved data
        Do("key D");
        // Gold, tool 0's count and the first-run flag are still 0, 0 and 1.
        Assert.Equal((0, 0, 1), (DataManager.GetGoldCount(), DataManager.GetToolCount(0), PlayerPrefs.GetInt("First")));

        Do("tap Gold ButtonAdd");
        Assert.Equal("GoldShop", Panel);
        // Messages is cleared so that the checks below see only the messages sent for these
        // purchases.
        PlayerLoop.Messages.Clear();
        Do("tap GoldShop Buy 1");
        Do("wait 1");
        Assert.Contains(PlayerLoop.Messages, m => m.EndsWith("saveParam(51)"));
        // Asking the platform grants nothing by itself; gold stays 0 until the callback.
        Assert.Equal(0, DataManager.GetGoldCount());
        Assert.Equal("GoldShop", Panel);
        notify.notifyItemBought("1");                   // the platform's callback after payment
        Do("wait 1");
        // Item "1" grants 60 gold and opens GoldGet.
        Assert.Equal(60, DataManager.GetGoldCount());
        Assert.Equal("GoldGet", Panel);
        Do("key Escape");
        Do("key Escape");
        // Two Escapes close GoldGet and then GoldShop, leaving the stack empty.
        Assert.Equal("none", Panel);

        Do("tap PanelManager EnterPanel SaleOff");     // the sale icon's button
        Assert.Equal("SaleOff", Panel);
        Do("tap SaleOff Buy");
        Do("wait 1");
        Assert.Contains(PlayerLoop.Messages, m => m.EndsWith("saveParam(57)"));
        Assert.Equal(60, DataManager.GetGoldCount());
        Assert.Equal(0, DataManager.GetToolCount(0));
        notify.notifyItemBought("7");
        // Item "7" grants 400 gold, from 60 to 460, and two of tool 0, with no wait needed.
        Assert.Equal(460, DataManager.GetGoldCount());
        Assert.Equal(2, DataManager.GetToolCount(0));
        Assert.Equal("SaleOffBonus", Panel);
        Do("key Escape");
        Do("key Escape");

        Do("tap GoldSilver ButtonAdd");
        // GoldSilver's add button opens the same GoldShop as the gold counter's.
        Assert.Equal("GoldShop", Panel);
    }
}
