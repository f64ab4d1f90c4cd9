/*
 * Tests single controllers one at a time, with no scene. They cover how a total is split into
 * capped groups, which Level asset Level_Controller returns and how its cycle past level fifteen
 * moves on, the simplify counter, and the random colour theme choice. Each test calls
 * Engine.Reset, adds the one component it needs to a new GameObject, and passes any named values
 * it needs through Scene.Set.
 */
using DeepJump;
using UnityEngine;
using Xunit;

/// <summary>Rules of the tower build, level choice and colour themes, on single objects without the scene.</summary>
public class BuildRuleTests
{
    [Fact]
    public void DividedGroups_AddUpToTheTotalAndStayUnderTheCap()
    {
        Engine.Reset();
        Game_Controller gc = new GameObject("gc").AddComponent<Game_Controller>();
        // Every total from 1 to 29 is split with a cap of 5. Each group must lie in 1..5 and the
        // groups must add back to the total, so no group may be empty or over the cap.
        for (int total = 1; total < 30; total++)
        {
            int[] groups = gc.Get_DividedGroups(total, 5);
            int sum = 0;
            foreach (int g in groups)
            {
                Assert.InRange(g, 1, 5);
                sum += g;
            }
            Assert.Equal(total, sum);
        }
    }

    [Fact]
    public void GetLevel_ListedWins_PastFifteenTheCycle_ElseTheDefault_AndTheCycleWraps()
    {
        Engine.Reset();
        Level_Controller lc = new GameObject("lc").AddComponent<Level_Controller>();
        Level listed = new Level { level = 16 }, standard = new Level();
        Level[] cycle = { new Level(), new Level(), new Level() };
        Scene.Set(lc, "levels", new[] { listed }, "levelDefault", standard, "levelsDefault", cycle);

        // The three lookups pick out three cases. Level 16 is in the list, so the listed asset
        // wins. Level 15 is not past fifteen, so it gets the default. Level 17 is neither listed
        // nor fifteen or below, so it gets the current cycle entry.
        Assert.Same(listed, lc.Get_Level(16));
        Assert.Same(standard, lc.Get_Level(15));
        Assert.Same(cycle[0], lc.Get_Level(17));

        // Traced with three cycle entries: a level-up at 15 leaves the cycle at entry 0, the one
        // at 16 moves it to 1, and 17 and 18 move it to 2 and then wrap to 0. The stored
        // gameplay.levelCycle must then read 0 too.
        lc.LevelUpCallback(15);
        Assert.Same(cycle[0], lc.Get_Level(17));
        lc.LevelUpCallback(16);
        Assert.Same(cycle[1], lc.Get_Level(17));
        lc.LevelUpCallback(17);
        lc.LevelUpCallback(18);
        Assert.Same(cycle[0], lc.Get_Level(19));
        Assert.Equal(0, PlayerPrefs.GetInt("gameplay.levelCycle"));
    }

    [Fact]
    public void Simplify_RaisesTheLevelOnEveryThirdCall_AndALevelUpClearsIt()
    {
        Engine.Reset();
        Level_Controller lc = new GameObject("lc").AddComponent<Level_Controller>();

        // The first two calls leave the level at 0 and the third raises it to 1 and stores it in
        // gameplay.levelSimplify. LevelUpCallback(2) must then reset both the value and the stored
        // key.
        lc.Simplify();
        lc.Simplify();
        Assert.Equal(0, lc.Get_SimplifyLevel());
        lc.Simplify();
        Assert.Equal(1, lc.Get_SimplifyLevel());
        Assert.Equal(1, PlayerPrefs.GetInt("gameplay.levelSimplify"));

        lc.LevelUpCallback(2);
        Assert.Equal(0, lc.Get_SimplifyLevel());
        Assert.Equal(0, PlayerPrefs.GetInt("gameplay.levelSimplify"));
    }

    [Fact]
    public void RandomColourTheme_IsNeverTheCurrentOne()
    {
        Engine.Reset();
        Color_Controller cc = new GameObject("cc").AddComponent<Color_Controller>();
        Scene.Set(cc, "colors", new[] { ScriptableObject.CreateInstance<ColorData>(), ScriptableObject.CreateInstance<ColorData>(), ScriptableObject.CreateInstance<ColorData>() });
        // With three themes, each of 50 random picks must move the stored index to a different
        // value within 0..2, so a pick never stays on the current theme.
        for (int i = 0; i < 50; i++)
        {
            int before = PlayerPrefs.GetInt("Colors.currentIndex");
            cc.Set_RandomIndex();
            int after = PlayerPrefs.GetInt("Colors.currentIndex");
            Assert.NotEqual(before, after);
            Assert.InRange(after, 0, 2);
        }
    }
}
