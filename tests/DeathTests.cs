/*
 * Tests the lose-and-retry loop end to end by sending text commands to Host and TestGame, then
 * reading the screen name, UI texts, PlayerPrefs keys and private fields fetched with Scene.Get. A
 * level has 20 floors, so each landing is worth 5%, and the number of landings decides whether a
 * hit opens the second-chance screen or the fail screen. The helpers are used in a fixed order:
 * Land moves progress, Die adds the hit, and Replay restarts from the fail screen and taps back
 * into play.
 */
using DeepJump;
using UnityEngine;
using Xunit;

/// <summary>Death, second chance, replay; and the rules they rest on.</summary>
public class DeathTests
{
    static void Land(int times)
    {
        for (int i = 0; i < times; i++) TestGame.Do("land");
    }

    /// <summary>
    /// Die(7) lands seven floors, 7 × 5% = 35%, which is past the 30% a second chance needs; Die(6)
    /// stops at exactly 30% and goes straight to fail.
    /// </summary>
    static void Die(int landings)
    {
        Land(landings);
        Assert.Null(Host.Do("hit"));
    }

    /// <summary>
    /// The restart click returns to the menu and the tap starts play again; both must succeed for
    /// the next Die to act on a live run.
    /// </summary>
    static void Replay()
    {
        Assert.Null(Host.Do("click btnRestart"));
        Assert.Null(Host.Do("tap"));
    }

    static Transform Ball(string path)
    {
        return Scene.Player.transform.Find(path);
    }

    [Fact]
    public void Hit_BlowsUpTheBallShowsTheFailScreenAndSaves()
    {
        TestGame.Play();
        // These coins are only checked in PlayerPrefs after the hit, which shows that dying saves
        // them.
        Game_Controller.instance.AddCoin(3);

        Die(1);

        Assert.Equal("fail", Host.ScreenName());
        // One landing out of 20 floors gives 1/20 = 5%.
        Assert.Equal("5% COMPLETED", Scene.TxtPercent.text);
        Assert.False(Ball("Skins").GetChild(0).Find("mesh").gameObject.activeSelf);
        Assert.False(Ball("Coll").gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("gameplay.best"));
        Assert.Equal(3, PlayerPrefs.GetInt("gameplay.coin"));
        Assert.Equal(1, Scene.Get(Level_Controller.instance, "countToSimplify"));
        Assert.True(Music_Controller.instance.filter_a.enabled);
        Assert.Equal("NewProgressionEvent Fail Level 1", GameAnalyticsSDK.GameAnalytics.calls[GameAnalyticsSDK.GameAnalytics.calls.Count - 1]);
    }

    [Fact]
    public void Continue_PastThirtyPercent_ResumesTheSameFloorOnceARun()
    {
        TestGame.Play();
        // Seven landings put the run at 35%, over the threshold, so the hit opens second-chance
        // instead of fail.
        Land(7);
        Floor floor = Game_Controller.instance.Get_ActiveFloor();
        Assert.Null(Host.Do("hit"));
        Assert.Equal("second-chance", Host.ScreenName());

        Assert.Null(Host.Do("click btnContinue"));
        Engine.Run(1f);

        Assert.Equal("play", Host.ScreenName());
        Assert.Same(floor, Game_Controller.instance.Get_ActiveFloor());
        Assert.True(Ball("Skins").GetChild(0).Find("mesh").gameObject.activeSelf);
        Assert.False(Music_Controller.instance.filter_a.enabled);
        // A second hit in the same run skips the second chance: the score has reached 8 and the
        // bar 40%.
        Die(1);
        Assert.Equal("8", Scene.TxtScore.text);
        Assert.Equal("fail", Host.ScreenName());
        Assert.Equal("40% COMPLETED", Scene.TxtPercent.text);
    }

    [Fact]
    public void SecondChance_SkipOrTheFourSecondTimerShowsTheFailScreen()
    {
        TestGame.Play();
        Die(7);
        Assert.Null(Host.Do("click btnSkip"));
        Assert.Equal("fail", Host.ScreenName());

        Replay();
        Die(7);
        // After a hit the second-chance screen is still up at 3.2 s and gone by 3.5 s, so the
        // timeout falls in that window.
        Engine.Run(3.2f);
        Assert.Equal("second-chance", Host.ScreenName());
        Engine.Run(0.3f);
        Assert.Equal("fail", Host.ScreenName());
        Assert.Equal("35% COMPLETED", Scene.TxtPercent.text);
    }

    [Fact]
    public void Replay_RebuildsTheLevelShowsTheMenuAndTapPlaysAgain()
    {
        TestGame.Play();
        Die(2);

        Assert.Null(Host.Do("click btnRestart"));

        Assert.Equal("menu", Host.ScreenName());
        Assert.Equal(15, Scene.FloorContainer.GetComponentsInChildren<Floor>().Length);
        Assert.Same(Game_Controller.instance.Get_Floor(0), Game_Controller.instance.Get_ActiveFloor());
        Assert.Equal(0f, Scene.ImgProgress.fillAmount);
        Assert.Null(Host.Do("tap"));
        Assert.Equal("play", Host.ScreenName());
        Assert.Equal("0", Scene.TxtScore.text);
        Land(1);
        Assert.Equal("1", Scene.TxtScore.text);
    }

    [Fact]
    public void SecondChance_OnlyPastThirtyPercentAndWithAVideoReady()
    {
        TestGame.Play();
        Die(6);
        // Exactly 30% is not enough; the threshold must be passed.
        Assert.Equal("fail", Host.ScreenName());
        Assert.Equal("30% COMPLETED", Scene.TxtPercent.text);

        Replay();
        // With no video ready, no second chance is offered even at 35%.
        Monetization_System.instance.rewardReady = false;
        Die(7);
        Assert.Equal("fail", Host.ScreenName());
    }

    [Fact]
    public void FailedVideo_GoesBackThroughTheFailPath()
    {
        TestGame.Play();
        Die(7);
        Monetization_System.instance.rewardFails = true;

        Assert.Null(Host.Do("click btnContinue"));
        Engine.Run(1f);

        // GameToFail offers the second chance again: no continue was used.
        Assert.Equal("second-chance", Host.ScreenName());
        // The ball's collider stays off, as on the first fail, because no resume happened.
        Assert.False(Ball("Coll").gameObject.activeSelf);
    }

    [Fact]
    public void EveryThirdFail_RaisesTheSimplifyLevelWhichEasesTheSpikeCounts()
    {
        TestGame.Play();
        for (int fails = 1; fails <= 3; fails++)
        {
            if (fails > 1) Replay();
            Die(1);
            // Integer division gives 0, 0 and 1 for fails 1 to 3, so only the third fail raises
            // levelSimplify.
            Assert.Equal(fails / 3, PlayerPrefs.GetInt("gameplay.levelSimplify"));
        }
        // With min and max both 12 and the seed fixed, the spike count is fixed, so any drop from
        // 12 comes from the simplify level.
        Scene.Levels[0].countSpikeMin = Scene.Levels[0].countSpikeMax = 12;
        Scene.Levels[0].probabilityNoneObs = 1000;
        UnityEngine.Random.InitState(1);

        Replay();
        Land(1);

        // Simplify level 1 takes the fixed 12 spikes down to 11 on the next floor.
        Assert.Equal(11, Scene.ActiveContainer.GetComponentsInChildren<Spike>().Length);
    }
}
