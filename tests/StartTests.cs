/*
 * Each test resets or launches the game, advances simulated time with Engine.Run, sends actions
 * through Host.Do and then checks scene objects, controllers and prefs. Host.Do returning null
 * means the action was taken.
 */
using DeepJump;
using UnityEngine;
using Xunit;

/// <summary>Launch, tap to play, saved progress.</summary>
public class StartTests
{
    [Fact]
    public void Launch_BuildsTheTowerAppliesTheSavedStateAndOpensTheMenu()
    {
        // Prefs are written after Reset and before Build, so the scene reads them when it is
        // built.
        Engine.Reset();
        PlayerPrefs.SetInt("gameplay.level", 2);
        PlayerPrefs.SetInt("gameplay.Day", 8);
        PlayerPrefs.SetInt("Skins", 1);
        PlayerPrefs.SetString("Skins.current", "skin3");
        PlayerPrefs.SetInt("Settings.music", 0);
        Scene.Build();
        // After 0.5 s the menu is shown but a tap is still refused. The later Run(0.6f) brings the
        // total to 1.1 s, the same wait TestGame.Start uses, and by then a tap is taken.
        Engine.Run(0.5f);

        Assert.Equal(15, Scene.FloorContainer.childCount);
        Assert.Same(Game_Controller.instance.Get_Floor(0), Game_Controller.instance.Get_ActiveFloor());
        Assert.Equal("Ball_skin3(Clone)", Scene.Player.transform.Find("Skins").GetChild(0).name);
        Assert.Equal(1, GameObject.Find("BackGround").transform.Find("content_dynamic").childCount);
        Assert.Equal(Color_Controller.instance.Get_ActiveData().colorFog, Camera.main.backgroundColor);
        Assert.True(Music_Controller.instance.is_Music_Playing());
        Assert.True(Music_Controller.instance.a_source.mute);
        Assert.Equal("menu", Host.ScreenName());
        Assert.Equal("2", Scene.TxtLevel.text);
        Assert.NotNull(Host.Do("tap"));

        Engine.Run(0.6f);
        Assert.Null(Host.Do("tap"));
    }

    [Fact]
    public void Tap_HidesTheMenuShowsScoreZeroAndUnlocksInput()
    {
        TestGame.Start();
        PlayerPrefs.SetInt("gameplay.best", 7);

        Assert.Null(Host.Do("tap"));

        Assert.Equal("play", Host.ScreenName());
        Assert.Equal("0", Scene.TxtScore.text);
        Assert.True((bool)Scene.Get(Game_Controller.instance, "isControl"));
        // "Level 1" comes from the default level of TestGame.Start.
        Assert.Equal("NewProgressionEvent Start Level 1", GameAnalyticsSDK.GameAnalytics.calls[GameAnalyticsSDK.GameAnalytics.calls.Count - 1]);
    }

    [Fact]
    public void Relaunch_WithTheSamePrefsFile_KeepsTheProgress()
    {
        // Both launches use this same file, so the second one reads what the first saved.
        string prefs = TestGame.TempPrefs();
        Host.Launch(prefs);
        Engine.Run(10f);
        Host.Do("tap");
        Host.Do("land");
        // One landing followed by a hit ends the run, which leaves a best of 1 and 10 coins for
        // the relaunch to show.
        Assert.Null(Host.Do("hit"));

        Host.Launch(prefs);
        Engine.Run(1.1f);

        Assert.Equal("menu", Host.ScreenName());
        Assert.Equal(1, Game_Controller.instance.GetBest());
        Assert.Equal("10", Scene.TxtCoin.text);
        Assert.Equal("1", Scene.TxtLevel.text);
    }
}
