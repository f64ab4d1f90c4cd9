/*
 * Tests the end of a level and what follows it: the finish floor's locks, the chest popup, the
 * move to the next level, and the bonus level that a skin unlock leads to. Clear lands every
 * floor, presses the finish button and lets 2 s run; most tests then click a finish-screen button.
 * Locks and LevelPass turn private UI state, read through Scene.Get, into short strings, so one
 * Assert.Equal covers a whole lock row or the level-pass caption. Saved progress and coins are
 * read back from PlayerPrefs keys.
 */
using DeepJump;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Finish, chests, next level, bonus level.</summary>
public class FinishTests
{
    /// <summary>Lands every floor (pressing the lock buttons on the way), then the finish button.</summary>
    static void Clear(int floors = 20)
    {
        for (int i = 0; i < floors; i++) TestGame.Do("land");
        Assert.Null(Host.Do("press"));
        Engine.Run(2f);
    }

    /// <summary>Each lock: shown, and its content not yet broken off.</summary>
    static string Locks()
    {
        string s = "";
        foreach (Transform t in (Transform[])Scene.Get(Scene.Finish, "transLocks"))
        {
            // "L" is a lock still holding its content, "b" is a shown lock whose content is gone,
            // and "-" is a hidden lock; so "bLL" means the first of three has broken.
            s += t.gameObject.activeSelf ? (t.Find("content").gameObject.activeSelf ? "L" : "b") : "-";
        }
        return s;
    }

    static string LevelPass()
    {
        // The first two children of cgLevelPass are Text objects whose strings are joined with a
        // space, giving for example "LEVEL 4" or "BONUS LEVEL".
        Transform pass = ((CanvasGroup)Scene.Get(UI_Controller.instance, "cgLevelPass")).transform;
        return pass.GetChild(0).GetComponent<Text>().text + " " + pass.GetChild(1).GetComponent<Text>().text;
    }

    static void UnlockFreeSkins()
    {
        // Sets skin0 to skin23 to 1, the value the shop tests read as unlocked.
        for (int i = 0; i < 24; i++) PlayerPrefs.SetInt("skin" + i, 1);
    }

    [Fact]
    public void FinishingALevel_BreaksALockSavesTheNextLevelAndShowsTheFinishScreen()
    {
        TestGame.Play(4);
        // A press comes before each landing so that any lock-button floor opens; the results are
        // not checked because a floor may have no button.
        for (int i = 0; i < 20; i++)
        {
            Host.Do("press");
            Host.Do("land");
        }
        Assert.True(Scene.Finish.gameObject.activeSelf);
        Assert.Equal("LLL", Locks());

        Assert.Null(Host.Do("press"));
        Engine.Run(2f);

        // Finishing level 4 saves 5 as the next level, and the press breaks only the first lock.
        Assert.Equal(5, PlayerPrefs.GetInt("gameplay.level"));
        Assert.Equal("bLL", Locks());
        Assert.Equal("finish", Host.ScreenName());
        Assert.Equal("LEVEL 4", LevelPass());
        Assert.False(Game_Controller.instance.prepareForBonusLvl);
        Assert.Contains("NewProgressionEvent Complete Level 4", GameAnalyticsSDK.GameAnalytics.calls);
    }

    [Fact]
    public void Chests_AfterTheFinish_ThePopupGrantsCoinsAndOkLeadsToTheFinishScreen()
    {
        TestGame.Play(1);
        Clear();

        Assert.Equal("chest", Host.ScreenName());
        // Level 1's chests add up to 50 coins; after OK, the saved coin count matches that text.
        Assert.Equal("50", Scene.TxtCoin.text);

        Assert.Null(Host.Do("click btnChestOK"));

        Assert.Equal("finish", Host.ScreenName());
        Assert.Equal("LEVEL 1", LevelPass());
        Assert.Equal(50, PlayerPrefs.GetInt("gameplay.coin"));
    }

    [Fact]
    public void Next_DropsTheCameraBuildsTheNextLevelAndBringsTheMenuBack()
    {
        TestGame.Play(4);
        Clear();

        Assert.Null(Host.Do("click btnNext"));
        float lowest = 1;
        // 180 steps of 1/60 s cover 3 s; only the lowest camera height is kept, so the drop is
        // checked without timing when it ends.
        for (int i = 0; i < 180; i++)
        {
            Engine.Step(1f / 60f);
            lowest = Mathf.Min(lowest, Camera.main.transform.position.y);
        }
        Assert.True(lowest < -4);
        Engine.Run(0.5f);

        Assert.Equal("menu", Host.ScreenName());
        Assert.Equal("5", Scene.TxtLevel.text);
        Assert.Equal(5, Game_Controller.instance.Get_Level());
        Assert.Equal(15, Scene.FloorContainer.childCount);
        Assert.False(Scene.Finish.gameObject.activeSelf);
        Assert.Null(Host.Do("tap"));
        Assert.Null(Host.Do("land"));
        // One landing on the new level's 20 floors gives 1/20 = 0.05.
        Assert.Equal(0.05f, Game_Controller.instance.Get_LevelProgress());
    }

    /// <summary>Also the rule: 2 coins a landing saved at once, and the normal landing handler back after it.</summary>
    [Fact]
    public void BonusLevel_AfterASkinUnlock_TwoBallsPayTwoCoinsALandingThenNormalLevelsAgain()
    {
        TestGame.Play(3);
        Clear();
        // Finishing level 3 unlocks skin 1, which makes the Next click lead to the bonus level.
        Assert.False(Skin_Controller.instance.Get_Skin(1).Is_Locked());

        Assert.Null(Host.Do("click btnNext"));
        Engine.Run(3f);

        Assert.True(Game_Controller.instance.bonusMode);
        Assert.Equal(2, Player.instance.GetSkinsGO().FindAll(b => b.activeInHierarchy).Count);
        Assert.Equal("", Scene.TxtLevel.text);
        Assert.Null(Host.Do("land"));
        // The first bonus landing already shows 2 coins in PlayerPrefs, with no fail or finish to
        // save them.
        Assert.Equal(2, PlayerPrefs.GetInt("gameplay.coin"));
        for (int i = 1; i < 20; i++) Assert.Null(Host.Do("land"));
        Engine.Run(1f);

        Assert.Equal("finish", Host.ScreenName());
        Assert.Equal("BONUS LEVEL", LevelPass());
        // 20 landings at 2 coins each give 40.
        Assert.Equal(40, PlayerPrefs.GetInt("gameplay.coin"));
        Assert.False(Game_Controller.instance.bonusMode);

        Assert.Null(Host.Do("click btnNext"));
        Engine.Run(3f);
        Assert.Equal("menu", Host.ScreenName());
        // The bonus does not advance the level: the menu shows 4, the level after 3.
        Assert.Equal("4", Scene.TxtLevel.text);
        Assert.Single(Player.instance.GetSkinsGO());
        Host.Do("tap");
        Host.Do("land");
        Engine.Run(1f);
        Assert.Equal(0.05f, Game_Controller.instance.Get_LevelProgress());
        Assert.Equal("40", Scene.TxtCoin.text);
    }

    [Fact]
    public void LockGroup_FirstMiddleLastShowTheirLocks_OnlyTheLastUnlocksASkin_AllUnlockedGivesAnotherTheme()
    {
        string[] before = { "LLL", "-LL", "--L", "---" };
        string[] after = { "bLL", "-bL", "--b", "---" };
        for (int k = 0; k < 4; k++)
        {
            // For k = 0, 1 and 2 the test starts levels 7, 8 and 9, the first, middle and last of
            // a lock group; k = 3 repeats level 9 after every free skin is unlocked.
            TestGame.Start(k < 3 ? 7 + k : 9);
            if (k == 3) UnlockFreeSkins();
            // Seeding before Finish.Init keeps any random choice it makes the same on each pass.
            UnityEngine.Random.InitState(5);
            Scene.Finish.Init();
            Assert.Equal(before[k], Locks());

            Assert.Null(Host.Do("press"));
            Engine.Run(2f);

            Assert.Equal(after[k], Locks());
            // Only breaking the last lock adds a skin, taking the count from 1 to 2; with all 24
            // already unlocked, the count stays at 24.
            Assert.Equal(new[] { 1, 1, 2, 24 }[k], Skin_Controller.instance.Get_UnlockedSkinsCount());
            Assert.Equal(k == 2, Game_Controller.instance.prepareForBonusLvl);
            // From level 9 on, the colour index moves off 0, both when a skin is won and when none
            // is left; the camera background follows the active fog colour in every case.
            Assert.Equal(k >= 2, PlayerPrefs.GetInt("Colors.currentIndex") != 0);
            Assert.Equal(Color_Controller.instance.Get_ActiveData().colorFog, Camera.main.backgroundColor);
        }
    }

    [Fact]
    public void LevelCycle_PastFifteen_NextLevelsTakeTheDefaultsInTurnAndWrap()
    {
        TestGame.Start(16);
        UnlockFreeSkins();
        // Level 16 starts with 20 floors; each pass below finishes the level and clicks Next.
        Assert.Equal(20, (int)Scene.Get(Game_Controller.instance, "stepLevelMax"));
        foreach (int floors in new[] { 22, 24, 20 })
        {
            Scene.Finish.Init();
            Assert.Null(Host.Do("press"));
            Engine.Run(1f);
            Assert.Null(Host.Do("click btnNext"));
            Engine.Run(3f);
            Assert.Equal(floors, (int)Scene.Get(Game_Controller.instance, "stepLevelMax"));
        }
        // Three Nexts from level 16 reach level 19 through floor counts 22, 24 and 20, and the
        // saved levelCycle is back to 0.
        Assert.Equal(19, Game_Controller.instance.Get_Level());
        Assert.Equal(0, PlayerPrefs.GetInt("gameplay.levelCycle"));
    }
}
