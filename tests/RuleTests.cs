/*
 * Plays levels through the host's Do commands and checks each card rule by comparing counts, flags
 * and values before and after a tap, draw or undo. C, Top, OnTable and Val read and set cards by
 * their scene name; Pick and PickAny build on them to make a chosen table card fit the used top
 * and take it. Most tests start with PlayLevel or ToMap, then pin random values with Val so the
 * outcome of each tap is known in advance. Several tests also read PlayerPrefs keys and
 * DataManager counts, since rewards, tasks and tool use are kept there.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

// The rules under the jobs: each test plays through the host's commands and fails when its rule breaks.
// Deals are random, so a test fixes the values it needs with Card.SetValue, as the game itself sets them.
public class RuleTests : Game
{
    /// <summary>
    /// Looks up a scene object by name, such as "c2.2.0" or "hand", and returns its Card component.
    /// </summary>
    static Card C(string name) => Host.Find(name).GetComponent<Card>();
    /// <summary>
    /// The card on the top of the used pile, the one a table card must fit.
    /// </summary>
    static Card Top => gm.usedCardList.Peek().GetComponent<Card>();
    /// <summary>
    /// A card counts as on the table while its GameObject is still in the table list; a picked card
    /// leaves that list.
    /// </summary>
    static bool OnTable(Card c) => gm.tableCardList.Contains(c.gameObject);
    /// <summary>
    /// The value 100 is passed to SetValue as 1000; any other value is passed unchanged.
    /// </summary>
    static void Val(Card c, int v) => c.SetValue(v == 100 ? 1000 : v);

    // Tap a table card that was given the value one above the used top: it must be picked.
    static void Pick(string name)
    {
        // Pick changes the card's value before tapping, so it succeeds only if nothing else, such
        // as a cover, overlay or lock, blocks the tap.
        var c = C(name);
        // Values run 0 to 12 and wrap, so a top of 12 gives 0 and a top of 5 gives 6.
        Val(c, (Top.cardValue + 1) % 13);
        Do("click " + name);
        Assert.False(OnTable(c), name + " was not picked");
        Assert.Same(c, Top);
    }

    // A free face-up card, top layer first, given a matching value; the last gold card is left alone (it would win).
    static void PickAny()
    {
        // Highest x first, so the topmost free card is taken. A gold card is skipped once it would
        // be the last: with targetCard 3 and currentTargetCard 2, the condition is false. First
        // throws if no card qualifies.
        var c = gm.tableCardList.Select(g => g.GetComponent<Card>()).OrderByDescending(k => k.x)
            .First(k => !k.isPressed && !k.isBack && (!k.isGold || gm.currentTargetCard < gm.targetCard - 1));
        // Table card names follow the pattern "c" + x + "." + y + "." + z.
        Pick("c" + c.x + "." + c.y + "." + c.z);
    }

    /// <summary>
    /// Each case sets the used top and the card's value, then checks whether the tap picks it.
    /// </summary>
    [Fact]
    public void MatchRule_OneAboveOrBelow_KAndAWrap_JokerFitsAll_ElseNothingMoves()
    {
        // Level 3 is used for its layout: the card names below refer to its positions.
        PlayLevel(3);
        var cases = new (string card, int top, int value, bool picked)[] {
            ("c2.2.0", 5, 6, true), ("c2.2.4", 12, 0, true), ("c2.2.10", 4, 100, true), ("c0.4.1", 5, 7, false) };
        foreach (var (name, top, value, picked) in cases)
        {
            var c = C(name);
            Val(Top, top);
            Val(c, value);
            Card oldTop = Top;
            // The state is snapshotted before the tap so that a failed tap can be shown to change
            // none of it.
            int score = gm.currentScore, combo = gm.currentCombo, table = gm.tableCardList.Count, hand = gm.handCardList.Count;
            Do("click " + name);
            string what = name + ": " + top + " then " + value;
            if (picked)
            {
                Assert.False(OnTable(c), what);
                Assert.Same(c, Top);
                Assert.Equal(table - 1, gm.tableCardList.Count);
                Assert.Equal(combo + 1, gm.currentCombo);
            }
            else
            {
                Assert.True(OnTable(c), what);
                Assert.Same(oldTop, Top);
                // A miss must leave score, combo, table and hand exactly as they were.
                Assert.Equal((score, combo, table, hand), (gm.currentScore, gm.currentCombo, gm.tableCardList.Count, gm.handCardList.Count));
                // A missed card must not be left marked as pressed.
                Assert.False(c.isPressed);
            }
        }
    }

    /// <summary>
    /// Walks one stack on level 3: a covered card ignores taps until each card over it is picked.
    /// </summary>
    [Fact]
    public void CoveredCardCantBePicked_PickingTheLastCoverFreesAndTurnsItFaceUp()
    {
        PlayLevel(3);
        var under = C("c1.1.1");   // under c2.2.0 and c2.2.2
        // At the deal it is both pressed and face down.
        Assert.True(under.isPressed && under.isBack);
        Val(under, (Top.cardValue + 1) % 13);
        Do("click c1.1.1");
        // It fits the top, yet it stays and no score is given, since it is still covered.
        Assert.True(OnTable(under));
        Assert.Equal(0, gm.currentScore);

        Pick("c2.2.0");
        // One cover removed is not enough; it stays covered until the second goes.
        Assert.True(under.isPressed && under.isBack);
        Pick("c2.2.2");
        Assert.False(under.isPressed);
        Assert.False(under.isBack);
        var next = C("c1.1.3");    // still under c2.2.4
        Assert.True(next.isPressed && next.isBack);

        Pick("c1.1.1");
        var bottom = C("c0.0.0");  // only under c1.1.1
        Assert.False(bottom.isPressed || bottom.isBack);
        // c0.0.2 stays pressed, so picking c1.1.1 frees only the card it alone covered.
        Assert.True(C("c0.0.2").isPressed);
    }

    /// <summary>
    /// Each row gives a level, a card there that starts with an overlay, and the overlay's kind,
    /// which selects the flag to read.
    /// </summary>
    [Theory]
    [InlineData(18, "c3.3.2", "bandage")]
    [InlineData(8, "c3.3.4", "moss")]
    [InlineData(9, "c2.2.6", "vine")]
    [InlineData(10, "c1.1.5", "leaf")]
    [InlineData(14, "c3.3.4", "moss up/down")]
    [InlineData(15, "c2.2.6", "vine up/down")]
    public void Overlay_ATapBreaksItInsteadOfPicking_TheNextTapPicks(int stage, string name, string kind)
    {
        PlayLevel(stage);
        // The ToolUnLock panel may open at the start of some of these levels and is dismissed so
        // the taps reach the card.
        if (Panel == "ToolUnLock") Do("tap ToolUnLock Cliam");
        var c = C(name);
        // Any kind not listed, here "moss", falls to the default and reads isMoss.
        Func<bool> overlay = kind switch
        {
            "bandage" => () => c.isbandage,
            "vine" => () => c.isVine,
            "moss up/down" => () => c.isMossUpDown,
            "vine up/down" => () => c.isVineUpDown,
            "leaf" => () => c.isLeaf,
            _ => () => c.isMoss,
        };
        Assert.True(overlay() && !c.isPressed && !c.isBack, kind);
        Val(c, (Top.cardValue + 1) % 13);
        Card top = Top;
        Do("click " + name);
        Assert.False(overlay(), kind);
        Assert.True(OnTable(c));
        Assert.Same(top, Top);
        // The first tap only removes the overlay: the top is unchanged and no score is given.
        Assert.Equal(0, gm.currentScore);
        Do("click " + name);
        Assert.False(OnTable(c));
        // The second tap picks the card and gives 100 points.
        Assert.Equal(100, gm.currentScore);

        var table = gm.tableCardList.Select(g => g.GetComponent<Card>()).ToList();
        Do("key Escape");                                 // given up: the cards go back to the pool, their overlays with them
        Do("tap Pause QiutLevel");
        Do("tap QuitLevel GiveUp");
        Do("wait 2");
        Do("tap Fail Exit");
        // Cards taken before giving up are checked after the level ends to confirm their overlay
        // and up/down flags are cleared.
        Assert.All(table, k => Assert.False(k.isLeaf || k.isMossUpDown || k.isVineUpDown || k.upDownValue != 0, kind));
    }

    [Fact]
    public void Lock_OpensOnlyByItsKeyOfTheSameShape()
    {
        // Level 7 has locks of two shapes; picking a key opens only locks of its own shape.
        PlayLevel(7);
        var lock1 = C("c2.2.1");                       // round lock (shape 1), under c3.3.0 and the shape-0 key c3.3.2
        var lock0 = new[] { C("c0.0.5"), C("c1.1.4") }; // shape-0 locks
        Pick("c3.3.0");
        Pick("c3.3.2");                                 // key of shape 0
        Assert.All(lock0, l => Assert.False(l.isLock));
        Assert.True(lock1.isLock);
        Assert.False(lock1.isPressed);
        Val(lock1, (Top.cardValue + 1) % 13);
        Do("click c2.2.1");
        Do("click c2.2.1");
        // Two taps on a locked card that fits the top leave it locked and on the table.
        Assert.True(OnTable(lock1) && lock1.isLock);    // a tap neither picks nor breaks a lock
        Pick("c3.3.10");                                // key of shape 1
        Assert.False(lock1.isLock);
        Pick("c2.2.1");
    }

    /// <summary>
    /// On level 11 the chain starts at 4 and the kelp at 3; a table pick lowers only the chain and
    /// a hand draw only the kelp.
    /// </summary>
    [Fact]
    public void Chain_CountsDownPerTablePick_Kelp_PerHandDraw()
    {
        PlayLevel(11);
        var chain = C("c2.2.4");
        var kelp = C("c2.2.8");
        Assert.Equal((4, 3), (chain.specialValue, kelp.specialValue));
        foreach (var (c, name) in new[] { (chain, "c2.2.4"), (kelp, "c2.2.8") })
        {
            Val(c, (Top.cardValue + 1) % 13);
            Do("click " + name);
            // Both are blocked while their count is above zero, even with a fitting value.
            Assert.True(OnTable(c), name);
        }
        Pick("c2.2.2");
        Assert.Equal((3, 3), (chain.specialValue, kelp.specialValue));
        Do("click hand");
        Assert.Equal((3, 2), (chain.specialValue, kelp.specialValue));
        Do("click hand");
        Do("click hand");
        // Three draws take the kelp from 3 to 0 and remove it, while the chain is still at 3.
        Assert.False(kelp.isKelp);
        Assert.True(chain.isChain);
        Pick("c2.2.8");
        Pick("c2.2.6");
        Assert.True(chain.isChain);
        Pick("c2.2.10");
        // Picks c2.2.8 and c2.2.6 take the chain to 1; c2.2.10 takes it to 0 and breaks it.
        Assert.False(chain.isChain);
        Pick("c2.2.4");
    }

    /// <summary>
    /// On level 10 the card with upDownValue 0 steps up and the one with 1 steps down, once per
    /// table pick.
    /// </summary>
    [Fact]
    public void UpDownCards_StepTheirValuePerTablePick_WrappingKAndA()
    {
        PlayLevel(10);
        var up = C("c1.3.1");
        var down = C("c1.3.9");
        Assert.Equal((0, 1), (up.upDownValue, down.upDownValue));
        Val(up, 12);
        Val(down, 0);
        Pick("c1.1.1");
        // One pick moves 12 up to 0 and 0 down to 12, wrapping both ends.
        Assert.Equal((0, 12), (up.cardValue, down.cardValue));
        Do("click hand");
        // A hand draw leaves both values as they were.
        Assert.Equal((0, 12), (up.cardValue, down.cardValue));
        Pick("c1.1.3");
        Assert.Equal((1, 11), (up.cardValue, down.cardValue));
    }

    [Fact]
    public void UnDo_TakesBackAPickThatFlippedCardsAndBrokeAChain_AndABrokenBandage()
    {
        PlayLevel(18);
        // Level 18 starts with 2 undos; undoing with nothing done keeps both.
        Do("tap UI_UnDoButton UnDo");                     // nothing to undo: no undo spent
        Assert.Equal(2, DataManager.GetUnDoCount());

        var bandage = C("c3.3.2");
        Do("click c3.3.2");
        Assert.False(bandage.isbandage);
        // Breaking a bandage is an undoable step and costs one undo.
        Do("tap UI_UnDoButton UnDo");
        Assert.True(bandage.isbandage);
        Assert.Equal(1, DataManager.GetUnDoCount());

        Pick("c3.3.12");
        Pick("c3.3.6");
        Pick("c3.3.8");
        var chain = C("c0.0.5");
        var gold = C("c3.3.10");
        var under = new[] { C("c2.2.9"), C("c2.2.11") };
        Assert.All(under, u => Assert.True(u.isPressed && u.isBack));
        Assert.Equal(1, chain.specialValue);
        Vector3 place = gold.transform.position;
        Card top = Top;
        // The gold pick frees the two cards below, breaks the chain at 1, and moves target, score
        // and combo to 1, 700 and 4.
        Pick("c3.3.10");                                  // gold; frees both, breaks the chain
        Assert.All(under, u => Assert.False(u.isPressed || u.isBack));
        Assert.False(chain.isChain);
        Assert.Equal((1, 700, 4), (gm.currentTargetCard, gm.currentScore, gm.currentCombo));

        Do("tap UI_UnDoButton UnDo");
        Assert.True(OnTable(gold));
        // Undo puts the gold card back on its exact position and restores the old top.
        Assert.Equal(place, gold.transform.position);
        Assert.Same(top, Top);
        Assert.All(under, u => Assert.True(u.isPressed && u.isBack));
        Assert.True(chain.isChain);
        Assert.Equal(1, chain.specialValue);
        // Target, score and combos return to their values before the gold pick: 0, 450, 3 and 3.
        Assert.Equal((0, 450, 3, 3), (gm.currentTargetCard, gm.currentScore, gm.currentCombo, gm.currentTargetCombo));
        // Undo reverses only the last pick; c2.2.7 was turned up earlier and stays up.
        Assert.False(C("c2.2.7").isBack);                 // flipped by an earlier pick: stays up
        Assert.Equal(0, DataManager.GetUnDoCount());
    }

    [Fact]
    public void FishLevel_WonWithTheLastGoldCard_StarsFromTheScore()
    {
        PlayLevel(3);
        // Twenty draws leave a single hand card on level 3, so the rest is played from the table.
        for (int i = 0; i < 20; i++) Do("click hand");
        Assert.Single(gm.handCardList);
        string[] path = { "c2.2.6", "c2.2.4", "c1.1.5", "c2.2.8", "c1.1.7" };
        foreach (var name in path) Pick(name);
        Assert.Equal(2, gm.currentTargetCard);
        Assert.False(gm.isGameOver);
        // Five picks give two gold cards and 1000 points, below 1600, so no star yet.
        Assert.Equal(0, gm.currentStarCount);             // 1000 < 1600
        Do("wait 1");
        Assert.Equal("none", Panel);

        Pick("c0.0.6");                                   // the third gold card
        Assert.True(gm.isGameOver);
        Do("wait 3");
        Assert.Equal("Pass", Panel);
        // The win lands the score at 1850: at least 1600 for one star, short of 2880 for two.
        Assert.Equal(1, gm.currentStarCount);             // 1850: one star from 1600, two from 2880
        Assert.Equal(1, DataManager.GetStageStars(3));
        Assert.Equal(1, PassStars());
    }

    /// <summary>
    /// Counts the active star objects on the Pass panel, which is on top of the panel stack.
    /// </summary>
    static int PassStars()
    {
        var pass = PanelManager.instance.panelStack.Peek().GetComponent<PanelPass>();
        return pass.star.Count(s => s.activeSelf);
    }

    [Fact]
    public void BlueLevel_WonOnlyWhenEveryBlueCardIsCollected()
    {
        PlayerPrefs.SetInt("BlueTip", 1);
        PlayLevel(17);
        // Level 17 needs one gold card and four blue cards.
        Assert.Equal((1, 4), (gm.targetCard, gm.blueCardCount));
        foreach (var name in new[] { "c2.2.2", "c2.2.4", "c2.2.6", "c2.2.8", "c1.3.3", "c1.1.3", "c0.2.2", "c1.3.5", "c1.3.7" })
            Pick(name);
        // After nine picks the gold card is taken but only 3 of 4 blue cards, so the level goes
        // on.
        Assert.Equal((1, 3), (gm.currentTargetCard, gm.currentBlueCard));
        Assert.False(gm.isGameOver);
        Pick("c0.4.6");
        Assert.True(gm.isGameOver);
        Do("wait 7");
        Assert.Equal("Pass", Panel);
    }

    /// <summary>
    /// Every table card is set to 6; the game is over only when neither the used top nor the card
    /// under it fits.
    /// </summary>
    [Fact]
    public void OutOfMoves_OnlyWhenNeitherTheTopNorTheCardUnderIt_Fits_ThenContinueOpens()
    {
        PlayLevel(3);
        for (int i = 0; i < 20; i++) Do("click hand");
        foreach (var g in gm.tableCardList) Val(g.GetComponent<Card>(), 6);
        // The top is 5; drawing the hand's 0 puts it on top, yet the 5 under it still fits the 6s.
        Val(Top, 5);                                      // fits the table once saved away
        Val(gm.handCardList[0], 0);
        Do("click hand");
        Do("wait 1");
        Assert.Equal("none", Panel);

        Do("tap UI_UnDoButton UnDo");
        Assert.Single(gm.handCardList);
        // With the top set to 0 as well, both cards fail to fit 6 and the Continue panel opens.
        Val(Top, 0);
        Do("click hand");
        Do("wait 1");
        Assert.Equal("Continue", Panel);
    }

    [Fact]
    public void ComboBonus_ACardAt20_AndACombo3EndedByADrawCountsForTheDailyTask()
    {
        PlayLevel(3);
        // A combo of two ended by a draw does not count; one of three does and raises
        // CompleteCombo to 1.
        PickAny(); PickAny();
        Do("click hand");
        Assert.Equal(0, PlayerPrefs.GetInt("CompleteCombo"));
        PickAny(); PickAny(); PickAny();
        Do("click hand");
        Assert.Equal(1, PlayerPrefs.GetInt("CompleteCombo"));
        int hand = gm.handCardList.Count;
        for (int i = 1; i <= 20; i++)
        {
            PickAny();
            // The hand grows by one card only on the twentieth pick in a row.
            Assert.Equal(i == 20 ? hand + 1 : hand, gm.handCardList.Count);
        }
        Card twentieth = Top;
        Do("tap UI_UnDoButton UnDo");                     // the pick that gave the bonus can't be taken back
        Assert.Same(twentieth, Top);
    }

    [Fact]
    public void ComboTip_OneTapEndsIt_AndLeavesTheMagicPicksTipAfterIt()
    {
        // Tool 1 is unlocked and given one use before level 4 starts.
        DataManager.SetToolStatus(1, false);
        DataManager.ChangeToolCount(1, 1);
        PlayLevel(4);                                     // the first combo level shows its tip
        var mask = TipManager.instance.mask.gameObject;
        Assert.True(mask.activeSelf);
        Do("click hand");
        Do("wait 1");
        Assert.False(mask.activeSelf);
        Do("tap UI_ToolInPlay UseTool 1");                // the magic pick's tip: only the free cards can be tapped
        Do("click hand");
        Do("wait 1");
        Assert.True(mask.activeSelf);
        // With the tip showing, the newest hand card's collider is off, so it can't be tapped.
        Assert.False(gm.handCardList[gm.handCardList.Count - 1].GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void SaveSlot_SavesTheUsedTop_TakesItBack_UndoTakesBackASave()
    {
        PlayLevel(3);
        Do("click hand");
        // The second card from the top of the used pile, which becomes the top once the current
        // top is saved.
        GameObject under = gm.usedCardList.ToArray()[1], top = gm.usedCardList.Peek();
        Do("click used");
        Assert.Same(top, gm.savedCard);
        Assert.Same(under, gm.usedCardList.Peek());
        Do("click save");
        Assert.Null(gm.savedCard);
        Assert.Same(top, gm.usedCardList.Peek());
        // With the slot empty, the first tap moves the used top into it.
        Do("click save");                                 // an empty slot takes the used top
        Assert.Same(top, gm.savedCard);
        // Undo reverses the last save and returns the card to the used pile.
        Do("tap UI_UnDoButton UnDo");
        Assert.Null(gm.savedCard);
        Assert.Same(top, gm.usedCardList.Peek());
    }

    [Fact]
    public void LevelBoosters_AJokerOnTheUsedPile_FiveMoreHandCards_MossAndLocksBrokenAtTheDeal()
    {
        // Tools 3 to 5 get one use each and level 20 is unlocked; the three UseTool taps spend all
        // three.
        for (int i = 3; i < 6; i++) { DataManager.SetToolStatus(i, false); DataManager.ChangeToolCount(i, 1); }
        DataManager.SetStageStatus(20, false);
        ToMap();
        Do("tap LevelButton20");
        for (int i = 0; i < 3; i++) Do("tap Level UseTool " + i);
        Do("tap Level Play");
        Do("wait 2");
        Assert.Equal(100, Top.cardValue);
        // The five-card booster adds five to the 21 hand cards dealt on level 20.
        Assert.Equal(21 + 5, gm.handCardList.Count);             // 21 without
        Assert.False(C("c1.2.1").isMoss);
        Assert.False(C("c0.1.2").isLock);
        Assert.Equal(new[] { 0, 0, 0 }, Enumerable.Range(3, 3).Select(DataManager.GetToolCount));
    }

    [Fact]
    public void Lives_OneEvery15Minutes_UpToTheMaximum()
    {
        ToMap();
        var strength = Strength.instance;
        Assert.True(strength.gameObject.activeInHierarchy);
        // Back saves a time the given minutes ago with a full 14:60 timer, then waits so the lives
        // refill from it.
        void Back(int minutes, int lives)
        {
            var now = DateTime.Now;
            PlayerPrefs.SetInt("Strength", lives);
            PlayerPrefs.SetInt("StrengthDay", now.DayOfYear);
            PlayerPrefs.SetInt("StrengthHour", now.Hour);
            PlayerPrefs.SetInt("StrengthMinute", now.Minute - minutes);
            PlayerPrefs.SetInt("StrengthSecond", now.Second);
            PlayerPrefs.SetInt("StrengthTimerMinute", 14);
            PlayerPrefs.SetInt("StrengthTimerSecond", 60);
            Do("wait 1.5");
        }
        // 31 minutes from 1 life: two full 15-minute periods add 2 and the third has run one
        // minute.
        Back(31, 1);                                      // two lives and one minute of the third
        Assert.Equal(3, DataManager.GetStrengthCount());
        Assert.Contains(strength.timerText.text, new[] { "14:00", "13:59" });   // the clock may pass a second
        // 120 minutes would give 8 lives, but the count stops at 5 and shows "Full".
        Back(120, 2);
        Assert.Equal(5, DataManager.GetStrengthCount());
        Assert.Equal("Full", strength.timerText.text);
        // A saved day later in the year than today reads as last year, so the wait refills to the
        // maximum.
        PlayerPrefs.SetInt("Strength", 1);                // last saved a year ago, on a later day of the year than today
        PlayerPrefs.SetInt("StrengthDay", DateTime.Now.AddDays(1).DayOfYear);
        Do("wait 1.5");
        Assert.Equal(5, DataManager.GetStrengthCount());
    }

    [Fact]
    public void Silver_1000MakeAGold_ASpendBelowZeroBorrowsOne()
    {
        DataManager.SetFishCount(0, 1);                   // one fish, hungry: it has used up its time
        var now = DateTime.Now;
        PlayerPrefs.SetInt("0Fish1UsedTime", 0);          // ...then fed 150 minutes ago: its silver is ready
        PlayerPrefs.SetInt("0Fish1Day", now.DayOfYear);
        PlayerPrefs.SetInt("0Fish1Hour", now.Hour);
        PlayerPrefs.SetInt("0Fish1Minute", now.Minute - 150);
        PlayerPrefs.SetInt("0Fish1Second", now.Second);
        PlayerPrefs.SetInt("GoldSilver", 700);
        ToMap();
        Do("tap OpenFish OpenFishScene");
        Do("wait 2");
        Do("tap FishSpawn Collect");
        Do("wait 3");
        // 700 silver plus the fish's 400 is 1100: 1000 become 1 gold and 100 stay silver.
        Assert.Equal((1, 100), (DataManager.GetGoldCount(), DataManager.GetGoldSilverCount()));

        DataManager.SetFishUsedTimer(0, 1, DataManager.fishProcuceTime); // hungry again
        Do("wait 1.5");
        Do("tap FoodSlot Buy 0");                         // food costs 200 silver: 100 - 200
        // 100 silver minus 200 is -100, so one gold is turned into silver: 0 gold and 900 silver.
        Assert.Equal((0, 900), (DataManager.GetGoldCount(), DataManager.GetGoldSilverCount()));
    }
}
