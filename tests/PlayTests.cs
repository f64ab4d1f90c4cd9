/*
 * Drives single gameplay events through Host and TestGame (drags, landings, perfect landings,
 * misses, button presses and raw collider contacts) and checks their effect on the tower, the
 * ball, the score and the spawned objects. Several tests first edit the Level data in
 * Scene.Levels, or private fields through Scene.Set, and seed UnityEngine.Random so that
 * generation repeats. The generator tests call Generate_Spikes, Get_FLoor and Init directly,
 * sample them many times and keep only the distinct results. Count looks for Unity's "(Clone)"
 * names among direct children only, so nested objects are not counted.
 */
using System.Collections.Generic;
using System.Linq;
using DeepJump;
using UnityEngine;
using Xunit;

/// <summary>Turning the tower, landings, perfect mode, miss, lock-button floors, coins, chests.</summary>
public class PlayTests
{
    static Game_Controller Gc => Game_Controller.instance;
    /// <summary>
    /// isControl is a private field; the perfect-mode test shows it turning false while that mode
    /// runs.
    /// </summary>
    static bool Control => (bool)Scene.Get(Gc, "isControl");
    /// <summary>
    /// Down is the ball's lower collider and Tile is the active floor's tile collider; a
    /// Host.Contact between them scores like a landing, while a contact with Scene.Ground is a
    /// miss.
    /// </summary>
    static Collider Down => Scene.Player.transform.Find("Coll/collDown").GetComponent<Collider>();
    static Collider Tile => Gc.Get_ActiveFloor().transform.Find("Coll/collTile").GetComponent<Collider>();
    static int Count(Transform parent, string name) => parent.Cast<Transform>().Count(t => t.name == name + "(Clone)");

    static void Do(string action) => TestGame.Do(action);

    [Fact]
    public void Drag_TurnsThePivotSpinsTheBallAndMovesTheParallaxUpToItsLimit()
    {
        TestGame.Play();
        Transform ball = Scene.Player.transform.Find("Skins").GetChild(0).Find("mesh");
        Transform back = GameObject.Find("BackGround").transform.Find("content_dynamic");

        // A 54-unit drag turns the pivot by -12.5°, which Unity reports as 347.5, and shifts the
        // background layer by -0.0625.
        Assert.Null(Host.Do("drag 54"));

        Assert.Equal(347.5f, Scene.Pivot.localEulerAngles.y, 2);
        Assert.Equal(25f, ball.localEulerAngles.z, 2);
        Assert.Equal(-0.0625f, back.localPosition.x, 3);
        // At the first drag's rate, six -540 drags would move the layer about 3.7, so 1.8125 is
        // its limit.
        for (int i = 0; i < 6; i++) Host.Do("drag -540");
        Assert.Equal(1.8125f, back.localPosition.x, 3);

        // A drag within the trail's 0.5 s ease takes over from the earlier one at once.
        ParticleSystem trail = ball.parent.Find("fx/psTrail").GetComponent<ParticleSystem>();
        Host.Drag(54);
        Host.Drag(540);
        Assert.InRange(trail.main.startLifetime.constant, 10f, 13f);
    }

    [Fact]
    public void Land_ScoresBlowsTheFloorMovesUpAndActivatesTheNextWithSpikesAndAnObstacle()
    {
        TestGame.Play();
        Level lvl = Scene.Levels[0];
        // With the orb, short-wall and no-obstacle chances at zero, the checks below can expect a
        // long wall on any floor without a wall of its own.
        lvl.probabilityOrbs = lvl.probabilityShortWall = lvl.probabilityNoneObs = 0;
        lvl.countSpikeMin = 7;
        Floor first = Gc.Get_ActiveFloor(), next = Gc.Get_Floor(1), bottom = Gc.Get_Floor(14);

        Assert.Null(Host.Do("land"));

        Assert.Equal("1", Scene.TxtScore.text);
        // The "+1" may appear on any of the three score texts.
        Assert.Contains(Enumerable.Range(0, 3), i => GameObject.Find("ScoreText" + i).GetComponent<TextMesh>().text == "+1");
        Assert.False(first.transform.Find("Coll").gameObject.activeSelf);
        // One landing lifts the floor container by 0.06 and fills the progress bar to 1/20.
        Assert.Equal(0.06f, Scene.FloorContainer.localPosition.y, 3);
        Assert.Equal(0.05f, Scene.ImgProgress.fillAmount, 3);
        Assert.Same(next, Gc.Get_ActiveFloor());
        Assert.True(Count(Scene.ActiveContainer, "Spike") > 0);
        Assert.Equal(next.Has_Wall() ? 0 : 1, Count(Scene.ActiveContainer, "LongWall"));
        // The old bottom floor moves to index 13, and a new floor 14 sits below it.
        Assert.Same(bottom, Gc.Get_Floor(13));
        Assert.True(Gc.Get_Floor(14).transform.position.y < bottom.transform.position.y);

        for (int i = 0; i < 4; i++) Do("land");
        // The finish shows up in the container only after the sixth landing.
        Assert.Equal(0, Count(Scene.FloorContainer, "Finish"));
        Do("land");
        Assert.Equal(1, Count(Scene.FloorContainer, "Finish"));
    }

    [Fact]
    public void FourPerfects_ScoreTwoEach_ThenPerfectModeRunsAndHandsControlBack()
    {
        TestGame.Play(3);
        AudioSource sfx = GameObject.Find("Audio_Manager").GetComponent<AudioSource>();
        for (int i = 0; i < 3; i++) Do("perfect");
        // Three perfect landings score 2 each, making 6, and add one aura line per perfect.
        Assert.Equal("6", Scene.TxtScore.text);
        Assert.Equal(3, Count(Scene.FloorContainer, "LineAura"));
        Assert.False(Gc.InPerfect());

        Do("perfect");

        // The fourth perfect brings the score to 8, starts perfect mode, takes control from the
        // player and empties the active container.
        Assert.Equal("8", Scene.TxtScore.text);
        Assert.Equal("combo3", sfx.lastOneShot.name);
        Assert.True(Gc.InPerfect());
        Assert.False(Control);
        Assert.Equal(0, Scene.ActiveContainer.childCount);
        // The next three floors are turned back to no rotation, within 1°.
        for (int i = 0; i < 3; i++) Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, Gc.Get_Floor(i).transform.rotation), 1);
        Do("land");
        Do("land");
        Assert.True(Gc.InPerfect());
        // The third landing in perfect mode ends it and gives control back.
        Do("land");
        Assert.False(Gc.InPerfect());
        Assert.True(Control);
        Do("land");
        Assert.Equal("combo1", sfx.lastOneShot.name);
        // The score rose from 8 to 12 over the three perfect-mode landings and this normal one.
        Assert.Equal("12", Scene.TxtScore.text);
        Assert.Equal("4", Scene.TxtCoin.text); // the perfect-mode reward
    }

    [Fact]
    public void Miss_ScoresNothingSplashesRestartsTheBounceAndBlocksScoringFor300ms()
    {
        TestGame.Play();
        Engine.Run(1f);

        // Touching the ground instead of a tile is a miss: it scores nothing, makes one splash and
        // resets timerJump to 0.
        Assert.Null(Host.Contact(Down, Scene.Ground));

        Assert.Equal("0", Scene.TxtScore.text);
        Assert.Equal(1, Count(Scene.ActiveContainer, "SplashParticle"));
        Assert.Equal(0f, (float)Scene.Get(Scene.Player, "timerJump"));
        Engine.Run(0.25f);
        // A tile contact 0.25 s after the miss still scores nothing, while one at 0.6 s scores 1,
        // so the block ends between those times.
        Host.Contact(Down, Tile);
        Assert.Equal("0", Scene.TxtScore.text);
        Engine.Run(0.35f);
        Host.Contact(Down, Tile);
        Assert.Equal("1", Scene.TxtScore.text);
    }

    [Fact]
    public void LockButtonFloor_StaysLockedUntilPressed_ThenSpringsRiseAndTheLockBreaks()
    {
        TestGame.Play(2);
        Assert.Null(Host.Do("land"));
        Floor floor = Gc.Get_ActiveFloor();
        Transform tile0 = floor.transform.Find("Visual/tiles").GetChild(0);
        Assert.True(floor.IsLocked());
        Assert.False(tile0.Find("Active").gameObject.activeSelf);
        // While the floor is locked, a landing returns "no contact" and scores nothing.
        Assert.Equal("no contact", Host.Do("land"));

        // The press unlocks the floor, lights its first tile, enables the tile collider, hides the
        // shackle and empties the active container, so the next landing brings the score to 2.
        Assert.Null(Host.Do("press"));

        Assert.False(floor.IsLocked());
        Assert.True(tile0.Find("Active").gameObject.activeSelf);
        Assert.True(Tile.enabled);
        Assert.False(floor.transform.Find("Visual/lock/shackle").gameObject.activeSelf);
        Assert.Equal(0, Scene.ActiveContainer.childCount);
        Assert.Null(Host.Do("land"));
        Assert.Equal("2", Scene.TxtScore.text);
    }

    [Fact]
    public void Coin_TouchedByTheBallZone_CountsHalfASecondLater_AndIsSavedOnFail()
    {
        TestGame.Play();
        Scene.Levels[0].countSpikeMin = 7;
        Do("land");
        Gc.Generate_Coins();
        // Single() requires exactly one coin in the scene.
        Collider coin = Object.FindObjectsOfType<Coin>().Single().GetComponent<Collider>();

        Assert.Null(Host.Contact(Scene.Player.transform.Find("Coll/collZone").GetComponent<Collider>(), coin));

        // The coin text changes between 0.45 s and 0.55 s after the touch, but the saved count
        // stays 0 until the hit.
        Engine.Run(0.45f);
        Assert.Equal("0", Scene.TxtCoin.text);
        Engine.Run(0.1f);
        Assert.Equal("1", Scene.TxtCoin.text);
        Assert.Equal(0, PlayerPrefs.GetInt("gameplay.coin"));
        Assert.Null(Host.Do("hit"));
        Assert.Equal(1, PlayerPrefs.GetInt("gameplay.coin"));
    }

    [Fact]
    public void ChestFloor_Landed_CountsTheChestAndFillsAUiSlot()
    {
        TestGame.Play();
        for (int i = 0; i < 3; i++) Do("land");
        Assert.Equal(0, Gc.GetChestCount());
        // After three landings two chests are in the container; the fourth landing collects one of
        // them.
        Assert.Equal(2, Count(Scene.FloorContainer, "Chest"));

        Do("land");

        Assert.Equal(1, Gc.GetChestCount());
        Assert.Equal(1, Count(Scene.FloorContainer, "Chest"));
        // After half a second the first chest slot shows, and the second child of cgChest stays
        // hidden.
        Engine.Run(0.5f);
        Assert.True(GameObject.Find("chestSlot0").activeSelf);
        Assert.False(GameObject.Find("cgChest").transform.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void GenerateSpikes_SimplifyClampsAt3And7_WallFloorsCapAt10_FrontBandStaysFree()
    {
        TestGame.Start();
        Random.InitState(5);
        Floor floor = Gc.Get_ActiveFloor();
        floor.transform.rotation = Quaternion.identity;
        Floor wall = ((GameObject[])Scene.Get(Level_Controller.instance, "goPrefFloorA1_W"))[0].GetComponent<Floor>();
        int Spikes(int min, int max, Floor data, float x = 0.3f, float z = 0f)
        {
            // All 100 gizmo points are set to one spot, so it does not matter which point the
            // generator picks.
            Scene.Set(floor.GetComponent<GizmoPoint>(), "points", Enumerable.Repeat(new Vector3(x, 0, z), 100).ToList());
            int before = Scene.ActiveContainer.childCount;
            Gc.Generate_Spikes(new Level { countSpikeMin = min, countSpikeMax = max }, data);
            return Scene.ActiveContainer.childCount - before;
        }
        List<int> Counts(int min, int max, Floor data) => Enumerable.Range(0, 40).Select(_ => Spikes(min, max, data)).Distinct().OrderBy(n => n).ToList();

        // With min and max both 5, exactly 5 spikes are made.
        Assert.Equal(5, Spikes(5, 5, floor));
        Scene.Set(Level_Controller.instance, "levelSimplify", 10);
        // levelSimplify 10 narrows the 9..12 range to counts from 3 to 7, and 40 samples produce
        // each of them.
        Assert.Equal(new List<int> { 3, 4, 5, 6, 7 }, Counts(9, 12, floor));
        Scene.Set(Level_Controller.instance, "levelSimplify", 0);
        // A wall floor caps the 8..15 range at 10.
        Assert.Equal(new List<int> { 8, 9, 10 }, Counts(8, 15, wall));
        // A point at (0, 0, -0.3) gives no spikes, while moving it 0.1 sideways or to z = 0.3
        // gives all 5, so only a narrow band in front is kept clear.
        Assert.Equal(0, Spikes(5, 5, floor, 0, -0.3f));
        Assert.Equal(5, Spikes(5, 5, floor, 0.1f, -0.3f));
        Assert.Equal(5, Spikes(5, 5, floor, 0, 0.3f));
    }

    [Fact]
    public void WeightedPick_NeverChoosesAZeroWeight_AndFallsBackToTheLastIndex()
    {
        TestGame.Start();
        Random.InitState(3);
        Level_Controller lc = Level_Controller.instance;
        GameObject button = ((GameObject[])Scene.Get(lc, "goPrefFloorA1_B"))[0], last = (GameObject)Scene.Get(lc, "goPrefFloorF1");

        // With weight 1 on only the button floor and F1, 100 picks return both of them and nothing
        // else.
        var picks = Enumerable.Range(0, 100).Select(_ => lc.Get_FLoor(new Level { probabilityA1_B = 1, probabilityF1 = 1 })).Distinct();

        Assert.Equal(new[] { button, last }.OrderBy(g => g.name), picks.OrderBy(g => g.name));
        // A Level with every weight at 0 returns the last prefab, F1.
        Assert.Same(last, lc.Get_FLoor(new Level()));
    }

    [Fact]
    public void FloorRotation_FirstIsStep8_WallsTurn10To29StepsTheirWay_OthersStayInTheLevelRange()
    {
        TestGame.Start(3);
        Random.InitState(2);
        Gc.Init();
        // Dividing rotOffset by angleUnit and rounding gives the floor's step count.
        int Step(int i) => Mathf.RoundToInt((float)Scene.Get(Gc.Get_Floor(i), "rotOffset") / Game_Controller.angleUnit);

        Assert.Equal(8, Step(0));
        // Under this seed, step 8 shows as 313.6°.
        Assert.Equal(313.6f, Gc.Get_Floor(0).transform.localEulerAngles.y, 2);
        var kinds = new HashSet<string>();
        for (int i = 1; i < 15; i++)
        {
            Floor f = Gc.Get_Floor(i);
            // turn is this floor's step minus the previous floor's step.
            int turn = Step(i) - Gc.Get_Floor(i - 1).Get_RotationStep();
            // Plain floors stay within ±4 steps; wall floors turn 10 to 29 steps toward their wall
            // side, with the sign flipped for right walls.
            if (!f.Has_Wall()) Assert.InRange(Step(i), -4, 4);
            else Assert.InRange(f.Is_LeftSideWall() ? turn : -turn, 10, 29);
            kinds.Add(f.Has_Wall() ? f.Is_LeftSideWall().ToString() : "none");
        }
        // Seed 2 on level 3 gives plain, left-wall and right-wall floors, so every branch above is
        // checked.
        Assert.Equal(3, kinds.Count);
    }

    [Fact]
    public void PerfectMode_DoesNotStartWithinItsLengthOfTheLevelEnd()
    {
        TestGame.Play();
        // Scene.Set takes name and value pairs. With a combo of 3, a perfect at step 16 does not
        // start perfect mode, but one at step 15 does.
        Scene.Set(Gc, "stepCurrent", 16, "counterCombo", 3);
        Do("perfect");
        Assert.False(Gc.InPerfect());

        Scene.Set(Gc, "stepCurrent", 15, "counterCombo", 3);
        Do("perfect");
        Assert.True(Gc.InPerfect());
    }
}
