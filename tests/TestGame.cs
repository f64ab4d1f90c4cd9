using System.IO;
using UnityEngine;
using Xunit;

// The engine is global state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Launches the scene for a test. Unless the daily reward is wanted, the prefs say that the first
/// launch is behind the player and every daily reward was taken, so the menu comes up at once.
/// </summary>
public static class TestGame
{
    public static void Start(int level = 1, bool daily = false)
    {
        Engine.Reset();
        if (!daily)
        {
            PlayerPrefs.SetInt("gameplay.level", level);
            PlayerPrefs.SetInt("gameplay.Day", 8);
        }
        Scene.Build();
        Engine.Run(1.1f);
    }

    /// <summary>Start, then tap to play.</summary>
    public static void Play(int level = 1)
    {
        Start(level);
        Assert.Null(Host.Do("tap"));
    }

    /// <summary>A typed action; a lock-button floor that may come up at random is pressed first.</summary>
    public static void Do(string action)
    {
        if (DeepJump.Game_Controller.instance.Get_ActiveFloor().IsLocked()) Assert.Null(Host.Do("press"));
        Assert.Null(Host.Do(action));
    }

    public static string TempPrefs()
    {
        return Path.Combine(Path.GetTempPath(), "deepjump-" + Path.GetRandomFileName() + ".prefs");
    }
}
