/*
 * Drives the whole game forward with Engine.Run time steps and Host commands, then checks what the
 * screens, PlayerPrefs and components show. The tests cover the daily reward screen and its coin
 * and skin grants, day counting from the stored last play time, and the music crossfade between
 * the two audio sources, including mute during the fade. They also cover the tile blow effect,
 * from spawn through parking to cleanup. Most timing checks come in pairs just before and just
 * after a moment, so each one pins a short window rather than an exact frame.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DeepJump;
using UnityEngine;
using Xunit;

/// <summary>Daily reward, music, tile blow effect.</summary>
public class DailyMusicTests
{
    [Fact]
    public void DailyReward_FirstLaunch_ShowsDayOne_GrantsItsCoinsWhenTheCoinLands_OkBringsTheMenuBack()
    {
        TestGame.Start(daily: true);
        Assert.Equal("menu", Host.ScreenName());
        Engine.Run(0.5f);
        Assert.Equal("daily", Host.ScreenName());
        // gameplay.Day already reads 2 while day one is on screen, so the stored day is the next
        // one to be shown.
        Assert.Equal(2, PlayerPrefs.GetInt("gameplay.Day"));
        Assert.NotNull(Host.Do("click btnOK"));

        // Coins still read 0 at 1.9 s after the OK click and read 10 by 2.5 s. The grant has to
        // wait for the coin to land rather than come with the click.
        Engine.Run(1.9f);
        Assert.Equal("0", Scene.TxtCoin.text);
        Engine.Run(0.6f);
        Assert.Equal("10", Scene.TxtCoin.text);

        Assert.Null(Host.Do("click btnOK"));
        Assert.Equal("menu", Host.ScreenName());
        Assert.Equal(10, PlayerPrefs.GetInt("gameplay.coin"));
        Assert.Null(Host.Do("tap"));
    }

    [Fact]
    public void DailyReward_ADayLater_SkinDayUnlocksTheSkinWithABadge_AndClosesAfter8s()
    {
        Engine.Reset();
        PlayerPrefs.SetInt("gameplay.level", 1);
        // Day 5 stored with a last play time one day back counts as a new day. After the run, Day
        // must read 6.
        PlayerPrefs.SetInt("gameplay.Day", 5);
        PlayerPrefs.SetString("gameplay.LastPlayTime", DateTime.Now.AddDays(-1).ToString());
        Scene.Build();
        Engine.Run(1.6f);
        Assert.Equal("daily", Host.ScreenName());

        // About 4.1 s in, skin25 must be unlocked and both its own notify badge and the
        // notifySkins marker must be shown.
        Engine.Run(2.5f);
        Assert.False(Skin_Controller.instance.Get_Skin("skin25").Is_Locked());
        Assert.True(Scene.Buttons["skin_skin25"].transform.parent.Find("notify").gameObject.activeSelf);
        Assert.True(GameObject.Find("notifySkins").activeSelf);

        // The screen must still be up at 9.3 s of run time and gone by 9.8 s, with no click, so it
        // closes by itself.
        Engine.Run(5.2f);
        Assert.Equal("daily", Host.ScreenName());
        Engine.Run(0.5f);
        Assert.Equal("menu", Host.ScreenName());
        Assert.Equal(6, PlayerPrefs.GetInt("gameplay.Day"));
    }

    [Fact]
    public void CheckDay_NewDayOrUnreadableTimeGives_TheSameDayOrPastDay7Nothing()
    {
        TestGame.Start();
        Game_Controller gc = Game_Controller.instance;
        DailyRewardUI daily = UI_Controller.instance.Get_DailyUI();

        // A time stamp from today gives nothing. So does Day 8, even with a two-day-old time
        // stamp, since it is past day 7. After both calls no reward may be ready and Day must stay
        // 8.
        PlayerPrefs.SetInt("gameplay.Day", 3);
        PlayerPrefs.SetString("gameplay.LastPlayTime", DateTime.Now.ToString());
        gc.CheckDay();
        PlayerPrefs.SetInt("gameplay.Day", 8);
        PlayerPrefs.SetString("gameplay.LastPlayTime", DateTime.Now.AddDays(-2).ToString());
        gc.CheckDay();
        Assert.False(daily.Is_RewardReady());
        Assert.Equal(8, PlayerPrefs.GetInt("gameplay.Day"));

        PlayerPrefs.SetInt("gameplay.Day", 3);
        // A string that cannot be parsed as a time counts as a new day. Day 3 shows index 2, one
        // less than the day, and moves the stored day to 4.
        PlayerPrefs.SetString("gameplay.LastPlayTime", "not a time");
        gc.CheckDay();
        Assert.True(daily.Is_RewardReady());
        Assert.Equal(2, Scene.Get(daily, "indexDay"));
        Assert.Equal(4, PlayerPrefs.GetInt("gameplay.Day"));

        PlayerPrefs.SetInt("gameplay.Day", 6);
        PlayerPrefs.SetString("gameplay.LastPlayTime", DateTime.Now.AddDays(-1).ToString());
        gc.CheckDay();
        Assert.Equal(5, Scene.Get(daily, "indexDay"));
        Assert.Equal(7, PlayerPrefs.GetInt("gameplay.Day"));
        // Granting a day also rewrites gameplay.LastPlayTime to the current time, which is checked
        // here to within a minute.
        Assert.True(DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("gameplay.LastPlayTime")) < TimeSpan.FromMinutes(1));
    }

    [Fact]
    public void Music_FadesInTheFirstClip_StartsTheNextFadeSecondsBeforeTheEnd_MuteDuringTheCrossfadeIsSaved()
    {
        TestGame.Start();
        Music_Controller mc = Music_Controller.instance;
        Assert.Equal("music0", mc.a_source.clip.name);
        // The first clip starts partway up in volume and reaches 0.5 within 2 s.
        Assert.InRange(mc.a_source.volume, 0.05f, 0.45f);
        Engine.Run(2f);
        Assert.Equal(0.5f, mc.a_source.volume, 2);

        // Running up to Time.time 14.9 and then 0.2 more pins the start of the second source to
        // between 14.9 s and 15.1 s.
        Engine.Run(14.9f - Time.time);
        Assert.False(mc.b_source.isPlaying);
        Engine.Run(0.2f);
        Assert.True(mc.b_source.isPlaying);
        Assert.Equal("music1", mc.b_source.clip.name);
        Engine.Run(2.5f);
        Assert.InRange(mc.a_source.volume, 0.1f, 0.4f);
        Assert.InRange(mc.b_source.volume, 0.1f, 0.4f);
        // Mute is toggled while both sources are playing. It must act on both sources and store 0
        // or 1 in Settings.music at once.
        mc.Mute(true);
        Assert.True(mc.a_source.mute && mc.b_source.mute && mc.Is_Muted());
        Assert.Equal(0, PlayerPrefs.GetInt("Settings.music"));
        mc.Mute(false);
        Assert.False(mc.a_source.mute || mc.b_source.mute);
        Assert.Equal(1, PlayerPrefs.GetInt("Settings.music"));
        // By the end of the crossfade the old source has stopped and the new one holds the full
        // 0.5 volume.
        Engine.Run(2.6f);
        Assert.False(mc.a_source.isPlaying);
        Assert.Equal(0.5f, mc.b_source.volume, 2);

        Engine.Run(10f);
        Assert.Equal("music2", mc.a_source.clip.name);
        Engine.Run(15f);
        Assert.Equal("music1", mc.b_source.clip.name);
        Assert.True(mc.b_source.isPlaying);

        // A single looping clip crosses over to itself rather than spinning without a yield.
        mc.clips = new[] { mc.clips[0] };
        // Play_Music runs on a worker thread with a 5000 ms limit, so a hang fails the test
        // instead of stopping the whole run.
        Assert.True(Task.Run(() => mc.Play_Music(1f)).Wait(5000));
        Engine.Run(20f);
        Assert.Equal("music0", mc.b_source.clip.name);
        Assert.True(mc.b_source.isPlaying);
    }

    [Fact]
    public void TileBlow_BlowsTheVisiblePieces_BlowsEarlierOnesAgain_ParksAfter3s_CleanUpDestroys()
    {
        TestGame.Start();
        // A fixed seed makes the random parts of the blow repeat the same way on every run, which
        // the exact piece count below relies on.
        UnityEngine.Random.InitState(3);
        Effect_Controller ec = Effect_Controller.instance;
        var blowers = (List<TileBlower>)Scene.Get(ec, "tileList");
        Transform trash = (Transform)Scene.Get(ec, "trFXTrashContainer");

        ec.DO_TileBlow(FloorType.B);
        TileBlower first = blowers[0];
        Assert.Equal("TileBlower1(Clone)", first.name);
        Engine.Run(0.5f);
        Rigidbody[] pieces = first.GetComponentsInChildren<Rigidbody>(true);
        Rigidbody[] visible = Array.FindAll(pieces, p => p.gameObject.activeSelf);
        // Of all pieces, active or not, exactly 10 are shown for this seed and floor type, and
        // each of them must be moving under physics.
        Assert.Equal(10, visible.Length);
        Assert.All(visible, p => Assert.False(p.isKinematic));

        // The second blow must reach the pieces of the first one again. It also spawns a blower
        // whose material name starts with blow.
        ec.DO_TileBlow(FloorType.A, true);
        Assert.All(visible, p => Assert.Equal(4, p.explosionCount));
        Assert.StartsWith("blow", blowers[1].GetComponentInChildren<Renderer>().sharedMaterial.name);
        // 2 s later the pieces have shrunk to zero. By about 3.1 s after the first blow that
        // blower sits inactive under the trash container, and 0.5 s later both blowers are there.
        Engine.Run(2f);
        Assert.All(visible, p => Assert.Equal(Vector3.zero, p.transform.localScale));
        Engine.Run(0.6f);
        Assert.Same(trash, first.transform.parent);
        Assert.False(first.gameObject.activeSelf);
        Engine.Run(0.5f);
        Assert.Equal(2, trash.childCount);

        // One 1/60 s frame runs before the checks, so destruction only has to take effect by the
        // next frame. A destroyed blower then compares equal to null through Object's == operator.
        ec.CleanUP();
        Engine.Step(1f / 60f);
        Assert.Equal(0, trash.childCount);
        Assert.True(first == null);
        Assert.Empty(blowers);
    }
}
