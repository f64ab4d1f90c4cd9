/*
 * Runs one level: it builds a column of floors stacked downward under a pivot, turns that pivot
 * from horizontal mouse drags, and handles each landing reported by the player's OnHitTile event.
 * A landing advances the step counter, destroys the floor just cleared, raises the floor container
 * and refills spikes, obstacles and floors. Per-level data from Level_Controller sets the floor
 * prefabs, rotation offsets, spike counts and obstacle weights, and every generator reads the
 * shared state in listFloors, floorFirst, floorLast, stepCurrent and stepLevelMax. Init has to run
 * before landings are handled, because it rebuilds the first fifteen floors and sets the step
 * limit. A run of combo landings turns on a perfect mode that flattens the next floors and pays
 * coins, and the bonus stage swaps in a coin-paying landing handler until Finish swaps the normal
 * one back. Score, best score, coins, level and the daily reward day are kept in PlayerPrefs.
 */
using UnityEngine;
using System;
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace DeepJump
{

    /// <summary>
    /// Scene-wide controller that other scripts reach through the static instance, which Awake
    /// assigns.
    /// </summary>
    public class Game_Controller : MonoBehaviour
    {

        //--- Class Refs
        public static Game_Controller instance;
        [Header("_REFS_")]
        [SerializeField] Transform trPivot;
        /// <summary>
        /// Parent of every floor and of the finish floor. MoveUp_Platform raises it by one floor
        /// height on each step, so new floors can be placed at fixed local depths.
        /// </summary>
        [SerializeField] Transform trFloorContainer;
        /// <summary>
        /// Parent of the spikes, orbs, walls and coins on the current floor. All of its children
        /// are destroyed on each landing.
        /// </summary>
        [SerializeField] Transform trActiveContainer;
        /// <summary>
        /// Start point of the short sideways raycasts in Update that stop the pivot turning toward
        /// a nearby collider.
        /// </summary>
        [SerializeField] Transform trRayOrigin;
        [SerializeField] FinishSceneController finishSceneController;

        [Header("_PREFABS_")]
        [SerializeField] GameObject goPrefFinish;
        [SerializeField] GameObject goPrefSpike;
        [SerializeField] GameObject goPrefOrb;
        [SerializeField] GameObject goPrefLongWall;
        [SerializeField] GameObject goPrefShortWall;
        [SerializeField] GameObject goPrefCoin;
        [SerializeField] GameObject goPrefChest;

        [Space(10)]
        [SerializeField] Texture2D textureFinish;

        //--- Scene Consts
        public const float floorGlobalHeight = 0.06f;
        public const float angleUnit = 5.8f;
        public const float angleUnitBonus = 5.625f;

        //--- Scene Values
        List<Floor> listFloors = new List<Floor>();
        /// <summary>
        /// floorFirst is the floor the player is on now (always listFloors[0] after a landing).
        /// floorLast is the floor generated most recently, and its height is used for every depth
        /// calculation.
        /// </summary>
        Floor floorLast, floorFirst;
        /// <summary>
        /// Number of floors kept ahead of the player. Generation_Check adds one floor per landing
        /// to keep this count until the level's end is near.
        /// </summary>
        const int initalFloorCount = 15;
        /// <summary>
        /// Multiplier applied to floor depth both when placing floors and when raising the
        /// container. Placement and movement must use the same value or floors drift out of their
        /// slots.
        /// </summary>
        const float deltaHeight = 1;
        /// <summary>
        /// Offset added to floorCounter before it is compared with a level's chestIndexes, so chest
        /// index 2 matches the first floor generated after the starting one.
        /// </summary>
        const int stepError = 2;
        /// <summary>
        /// Counts generated floors other than the first; the first floor returns from
        /// Generate_Floor before the increment.
        /// </summary>
        int floorCounter;

        int level; //Real Level
        /// <summary>
        /// Number of landings in the current level or bonus stage. It also sets the depth of new
        /// floors and how high the container is raised.
        /// </summary>
        int stepCurrent; //Real Step
        /// <summary>
        /// Step count at which the level ends, taken from the level data's levelPlatformMax.
        /// </summary>
        int stepLevelMax;

        bool isControl;

        /// <summary>
        /// Horizontal drag since the previous frame, in thousandths of the screen width.
        /// </summary>
        float delta;
        Vector3 posOld, posNew;
        float rot, rotSmooth;
        /// <summary>
        /// Degrees of pivot turn per unit of delta. A drag of 54 pixels on a 1080-pixel-wide screen
        /// gives delta 50 and a turn of -12.5 degrees.
        /// </summary>
        const float sensitivity = 0.25f;
        /// <summary>
        /// Turns smaller than this many degrees in a frame are ignored, which filters out jitter.
        /// </summary>
        const float rotMin = 0.3f;
        const float lerpSpeed = 1f;

        //--- Perfect
        bool inPerfect;
        /// <summary>
        /// Combo length that starts perfect mode. IncrementCombo uses the same value 4 as a
        /// literal.
        /// </summary>
        const int countMaxCombo = 4;
        int counterCombo;
        /// <summary>
        /// Number of landings perfect mode lasts: the level's platformPerfectMax plus one, set in
        /// Init and InitBonus.
        /// </summary>
        int countMaxPlatformPerfect;
        int counterPlatformPerfect;

        int score;
        int scoreBest;
        bool newBest;

        int coin;

        int collectedChestCount;

        public bool continueUsed;

        public bool ready; //--- Hack for navigate the editor and try level directly

        //--- PhysicsSpace
        int lMaskDefault;
        /// <summary>
        /// Free point indexes on the current floor, filled by Generate_Spikes and used up by
        /// Generate_Coins so coins never land on a spike point.
        /// </summary>
        List<int> indexes = new List<int>();
        /// <summary>
        /// Local spike points of the current floor. Generate_Spikes sets this list and
        /// Generate_Coins reads it.
        /// </summary>
        List<Vector3> points = new List<Vector3>();
        // one degree (or one step on Stairs)
        public delegate void LevelUpDel(int _level);
        /// <summary>
        /// Raised by LevelUp with the new, already incremented level number.
        /// </summary>
        public event LevelUpDel OnLevelUp;

        // score updated (get already incremented one)
        public delegate void ScoreDel(int _score);
        /// <summary>
        /// OnScoreUpdate carries the new score total and OnCoinUpdate the new coin total, never the
        /// amount added.
        /// </summary>
        public event ScoreDel OnScoreUpdate, OnCoinUpdate;

        void Awake()
        {
            instance = this;
            // Bit mask for the Default layer only. Update's side raycasts use it, so colliders on
            // other layers don't block turning.
            lMaskDefault = 1 << LayerMask.NameToLayer("Default");
        }

        void Start()
        {
            // Generation_Check is subscribed here and only swapped out while the bonus stage runs;
            // see InitBonus and Finish.
            Player.instance.OnHitTile += Generation_Check;
            Player.instance.OnHitTile += BackGround.instance.MoveUp;
            Player.instance.OnDie += Fail;
            Skin_Controller.instance.OnSkinUpdate += Player.instance.UpdateSkin;
            OnLevelUp += Level_Controller.instance.LevelUpCallback;
            // A rewarded ad resumes play through Continue.
            Monetization_System.instance.OnReward += Continue;
            // Init builds the level before CheckDay, so the daily reward UI shows over a level
            // that is ready.
            Init();
            CheckDay();
        }

        void Update()
        {
            // Play waits for the ready flag and then for input to be unlocked by Lock_Input.
            if (!ready) return;

            if (!isControl) return;
            // Resetting on the press frame sets posOld to the press point, so the first drag frame
            // measures from there and not from the last release.
            if (Input.GetMouseButtonDown(0)) Reset_Input();

            if (Input.GetMouseButton(0))
            {
                posNew = Input.mousePosition;
                // Dividing by Screen.width makes the turn the same for the same fraction of the
                // screen on any resolution.
                delta = (posNew.x - posOld.x) / Screen.width * 1000;
                posOld = posNew;
                rot = -delta * sensitivity;
                // rot and rotSmooth always hold the same value here. Reset_Input zeroes both.
                rotSmooth = rot;
                if (Mathf.Abs(rot) < rotMin) return;

                // A collider within 0.07 units to the right blocks negative drags, and one to the
                // left blocks positive drags. Turning away from the obstacle still works. The left
                // check runs only when nothing is on the right.
                if (Physics.Raycast(trRayOrigin.position, Vector3.right, 0.07f, lMaskDefault))
                {
                    if (delta < 0) return;
                }
                else if (Physics.Raycast(trRayOrigin.position, -Vector3.right, 0.07f, lMaskDefault))
                {
                    if (delta > 0) return;
                }

                trPivot.Rotate(0, rotSmooth, 0, Space.Self);
                // The skin counter-turns at twice the drag angle and the background shifts by
                // rot/200. Both get the unfiltered rot of this frame.
                Player.instance.UpdateSkinRotation(-2*rot);
                BackGround.instance.MoveParallax(rot / 200);
            }
        }

        //--- Level Gameplay
        public void Generation_Check()
        {
            // Runs on every landing. The count goes up first, so the depth and height calculations
            // below already use the new step.
            stepCurrent++;

            //--- Chest Check
            if (floorFirst.chest != null) floorFirst.chest.Use();

            // The cleared floor has to leave listFloors before listFloors[0] is read as the new
            // current floor and before Generate_Floor measures the list length.
            Remove_CurrentFloor();
            Remove_ActiveObjects();

            MoveUp_Platform();

            UI_Controller.instance.Update_ProgressBar(Get_LevelProgress());

            // Three phases by step. While steps remain, the new first floor is activated and
            // filled. Exactly at stepLevelMax the finish scene starts. Landings after that do
            // nothing here.
            if (stepCurrent < stepLevelMax)
            {
                floorFirst = listFloors[0];
                floorFirst.Activate();
                Level lvl = Level_Controller.instance.Get_Level(level);
                bool genSpike = lvl.generateSpike;

                // In perfect mode no spikes or obstacles spawn. Each landing only counts toward
                // countMaxPlatformPerfect, and reaching it ends the mode.
                if (inPerfect)
                {
                    counterPlatformPerfect++;
                    if (counterPlatformPerfect == countMaxPlatformPerfect) DisablePerfectMode();
                }
                else
                {
                    if (genSpike) Generate_Spikes(lvl, floorFirst);

                    // Floors that already carry a wall get spikes only. Other floors get one orb,
                    // short wall, long wall or nothing, picked with the level's weights in that
                    // order.
                    if (!floorFirst.Has_Wall())
                    {
                        float[] probabilityList = new float[4];
                        probabilityList[0] = lvl.probabilityOrbs;
                        probabilityList[1] = lvl.probabilityShortWall;
                        probabilityList[2] = lvl.probabilityLongWall;
                        probabilityList[3] = lvl.probabilityNoneObs;

                        int index = Get_RandomWeightedIndex(probabilityList);
                        switch (index)
                        {
                            case 0:
                                Generate_Orb(lvl);
                                break;

                            case 1:
                                Generate_ShortWall(lvl);
                                break;

                            case 2:
                                Generate_LongWall(lvl);
                                break;

                            case 3:
                                break;
                        }
                    }
                }

                // Keeps the floor count until the last regular floor exists, then adds the finish
                // floor once. With stepLevelMax 50, floors are added up to step 35 and the finish
                // floor is added at step 36.
                if (stepCurrent <= stepLevelMax - initalFloorCount)
                {
                    Generate_Floor(lvl);
                }
                else if (stepCurrent == stepLevelMax - initalFloorCount + 1)
                {
                    Generate_FloorFinish();
                }
            }
            else if (stepCurrent == stepLevelMax)
            {
                finishSceneController.Init();
            }


        }

        /// <summary>
        /// Creates one floor at the bottom of the column and gives it a rotation offset. It is
        /// called initalFloorCount times by Init and once per landing by Generation_Check. _reset
        /// forces a zero offset for every floor except the first.
        /// </summary>
        public void Generate_Floor(Level _levelData, bool _reset = false)
        {
            int offsetMin = _levelData.offsetFloorRotationMin;
            int offsetMax = _levelData.offsetFloorRotationMax;

            if (listFloors.Count > 0 && _reset) 
            {
                offsetMin = offsetMax = 0;
            }

            GameObject goPrefFloor;
            // Only the very first floor of a level uses Level_Controller's dedicated first-floor
            // prefab.
            if (listFloors.Count == 0) goPrefFloor = Level_Controller.instance.Get_FirstFloor();
            else goPrefFloor = Level_Controller.instance.Get_FLoor(_levelData);

            GameObject goTemp = Instantiate(goPrefFloor, Vector3.zero, Quaternion.identity);
            floorLast = goTemp.GetComponent<Floor>();
            // Depth in floor heights is the number of floors already queued plus the steps taken.
            // Example: at step 3 with 14 floors queued, the floor goes 17 heights down. The
            // container has been raised 3 heights, so it shows up 14 slots below the player, at
            // the bottom of the column.
            float height = (listFloors.Count+stepCurrent) * floorLast.Get_Height();

            goTemp.transform.parent = trFloorContainer;
            goTemp.transform.localPosition = new Vector3(0, -1f*height* deltaHeight, 0);

            //--- Check If has Chests
            if (_levelData.chestIndexes.Length > 0)
            {
                for (int i = 0; i < _levelData.chestIndexes.Length; i++)
                {
                    // A match recolours the platform and attaches a new Chest to this floor. The
                    // chest is used when the player lands on the floor (see Generation_Check). At
                    // most one chest is added per floor because of the break.
                    if (_levelData.chestIndexes[i] == floorCounter + stepError)
                    {
                        floorLast.Set_PlatformColor(Color_Controller.instance.Get_ActiveData());

                        GameObject goTempChest = Instantiate(goPrefChest);
                        Chest c = goTempChest.GetComponent<Chest>();

                        c.Init(floorLast.transform, trFloorContainer);
                        floorLast.chest = c;
                        break;
                    }
                }
            }

            //--- Rotation From First Floor
            if (listFloors.Count == 0)
            {
                // The first floor always gets offset 8, because an integer Random.Range with equal
                // bounds returns that bound.
                offsetMin = offsetMax = 8;

                floorLast.Set_RotationOffset(UnityEngine.Random.Range(offsetMin, offsetMax));
                listFloors.Add(floorLast);
                return;
            }

            //--- Define General Last Floor Rotation
            int lastFloorRotation = listFloors[listFloors.Count - 1].Get_RotationStep();

            //--- Check if done in Wall Good Directions
            if (floorLast.Has_Wall())
            {
                // Wall floors rotate 10 to 29 steps relative to the previous floor, one way for
                // left-side walls and the other way for the rest. This uses the previous floor's
                // rotation, not a fresh random offset.
                if (floorLast.Is_LeftSideWall())
                {
                    floorLast.Set_RotationOffset(lastFloorRotation + UnityEngine.Random.Range(10, 30));
                }
                else
                {
                    floorLast.Set_RotationOffset(lastFloorRotation - UnityEngine.Random.Range(10, 30));
                }
            }
            //--- Any other Simple Random Rotation
            else
            {
                // Floors without walls get an offset in [offsetMin, offsetMax), not relative to
                // the previous floor. With reset both bounds are 0, so the result is 0.
                int value = UnityEngine.Random.Range(offsetMin, offsetMax);

                floorLast.Set_RotationOffset(value);
            }

            listFloors.Add(floorLast);
            floorCounter++;
        }

        /// <summary>
        /// Places the finish floor one slot below the last regular floor and tiles textureFinish 30
        /// times across its side renderer. The finish floor is only parented to the container and
        /// is not added to listFloors, so Remove_AllFloors is what removes it.
        /// </summary>
        public void Generate_FloorFinish()
        {
            GameObject goPrefFloor = goPrefFinish;
            GameObject goTemp = Instantiate(goPrefFloor, Vector3.zero, Quaternion.identity);

            goTemp.transform.parent = trFloorContainer;

            // Uses the same depth rule as Generate_Floor, with the height of the most recently
            // generated floor.
            float height = (listFloors.Count + stepCurrent) * floorLast.Get_Height();
            goTemp.transform.localPosition = new Vector3(0, -1f * height * deltaHeight, 0);

            var rend = goTemp.transform.Find("Visual").Find("side").GetComponent<Renderer>();
            rend.material.SetTexture("_MainTex", textureFinish);
            rend.material.SetTextureScale("_MainTex", new Vector2(30f, 1f));
        }


        /// <summary>
        /// Spawns spikes on the current floor in groups along its point list, leaving one free
        /// point between groups. Free indexes stay in indexes for coin placement.
        /// </summary>
        public void Generate_Spikes(Level _levelData, Floor _floorData)
        {
            int countMin = _levelData.countSpikeMin;
            int countMax = _levelData.countSpikeMax;

            //--- Simplify Rule
            int lvlSimply = Level_Controller.instance.Get_SimplifyLevel();

            // The simplify level lowers large spike counts but never below 3 for the minimum or 7
            // for the maximum. Example: countMin 6 with simplify 5 gives 1, clamped up to 3.
            // Counts already at or under those floors are left alone.
            if (countMin > 3)
            {
                countMin -= lvlSimply;
                countMin = Mathf.Clamp(countMin, 3, 100);
            }

            if (countMax > 7)
            {
                countMax -= lvlSimply ;
                countMax = Mathf.Clamp(countMax, 7, 100);
            }

            if (_floorData.Has_Wall())
            {
                // Floors with a wall get at most 10 spikes.
                countMax = Mathf.Clamp(countMax, 0, 10);
            }

            // The integer Random.Range excludes its upper bound, so the +1 makes countMax
            // reachable.
            int value = UnityEngine.Random.Range(countMin, countMax + 1);

            int[] divideArray = Get_DividedGroups(value); //--- Grouped Spikes

            points.Clear();
            points = floorFirst.Get_Points();//--- In Platform Spike Local Points

            // Reversing the list 50% of the time makes the spike groups start from either end of
            // the floor.
            if (UnityEngine.Random.value > 0.5f) points.Reverse(); //--- Spike Direction

            indexes.Clear(); //--- Spike Position Index
            for (int i = 0; i < points.Count; i++) indexes.Add(i);

            int currentIndex;
            // The gap before each group is the unused points spread over the groups, with a
            // minimum of 2. Example: 40 points, 8 spikes in 3 groups gives (40-8)/3 = 10. Groups
            // then start at indexes 10, 10+len1+10, and so on.
            int dist = (points.Count - value) / divideArray.Length;
            dist = Mathf.Clamp(dist, 2, dist); //--- Counted Distance From Spike Groups
            int counter = 0;

            for (int i = 0; i < divideArray.Length; i++)
            {
                counter += dist;

                for (int j = 0; j < divideArray[i]; j++)
                {
                    currentIndex = counter;
                    // Placement stops as soon as an index passes the end of the list, so long
                    // groups near the end can leave fewer spikes than value.
                    if (currentIndex > points.Count - 1) return;

                    bool isliberate = true;

                    // Points with |x| < 0.08 and z < 0, which is the front strip, get no spike.
                    // The counter still advances, so those points stay as gaps.
                    if (points[currentIndex].x > -0.08f)
                    {
                        if (points[currentIndex].x < 0.08f)
                        {
                            //--- Liberate Front Spike if has Chests
                            if (points[currentIndex].z < 0.00f) isliberate = false;
                        }
                    }

                    if (isliberate)
                    {
                        indexes.Remove(currentIndex);

                        GameObject goTempSpike = Instantiate(goPrefSpike, Vector3.zero, Quaternion.identity);

                        goTempSpike.transform.parent = trActiveContainer;
                        // Spikes use world x and z at height 0, so this relies on the floor's
                        // points matching world positions at that moment.
                        goTempSpike.transform.position = new Vector3(points[currentIndex].x, 0, points[currentIndex].z);
                    }
                    counter++;
                }
            }
        }
        public void Generate_Orb(Level _levelData)
        {
            GameObject goTemp = Instantiate(goPrefOrb, Vector3.zero, Quaternion.identity);

            goTemp.transform.parent = trActiveContainer;
            // The orb gets the level's orb speed and the negated world yaw of the pivot. The walls
            // below use the pivot's local yaw.
            goTemp.GetComponent<Orb>().Init(_levelData.speedOrb, -trPivot.eulerAngles.y);
        }

        public void Generate_LongWall(Level _levelData)
        {
            GameObject goTemp = Instantiate(goPrefLongWall, Vector3.zero, Quaternion.identity);

            goTemp.transform.parent = trActiveContainer;
            goTemp.transform.position = new Vector3(0, 0, 0);
            goTemp.GetComponent<Wall>().Init(_levelData.speedLongWall, -trPivot.localEulerAngles.y);
        }

        public void Generate_ShortWall(Level _levelData)
        {
            GameObject goTemp = Instantiate(goPrefShortWall, Vector3.zero, Quaternion.identity);

            goTemp.transform.parent = trActiveContainer;
            goTemp.transform.position = new Vector3(0, 0, 0);
            goTemp.GetComponent<Wall>().Init(_levelData.speedShortWall, -trPivot.localEulerAngles.y);
        }

        /// <summary>
        /// Places one coin on a random free point of the current floor. It needs Generate_Spikes to
        /// have filled points and indexes for this floor first.
        /// </summary>
        public void Generate_Coins()
        {
            GameObject goTemp = Instantiate(goPrefCoin);//Normal Behavior

            goTemp.transform.parent = trActiveContainer;

            int randomIndex = indexes[UnityEngine.Random.Range(0, indexes.Count)];
            // Draws again while the pick is in the front area (|x| < 0.15 and z < 0). That area is
            // wider than the one Generate_Spikes leaves free.
            while (points[randomIndex].x > -0.15f && points[randomIndex].x < 0.15f && points[randomIndex].z < 0.00f)
            {
                randomIndex = indexes[UnityEngine.Random.Range(0, indexes.Count)]; //Coin Liberate in front Area
            }
            // The point is removed from indexes so a later coin on the same floor can't pick it.
            indexes.Remove(randomIndex);

            goTemp.transform.position = new Vector3(points[randomIndex].x, Game_Controller.floorGlobalHeight, points[randomIndex].z);
            goTemp.GetComponent<Coin>().Activate();
        }

        public void Generate_CoinAuto()
        {
            GameObject goTemp = Instantiate(goPrefCoin);//Auto Behavior

            goTemp.transform.position = new Vector3(0, Game_Controller.floorGlobalHeight, 0);
            // The coin starts at the centre on the floor surface, and the reward is added 0.5
            // seconds later, together with the UI coin effect.
            goTemp.GetComponent<Coin>().Use(-1);
            Run.After(0.5f, () =>
            {
                AddCoin(1);
                Effect_Controller.instance.DO_CoinUI();
            });
        }

        /// <summary>
        /// Perfect-mode payout: after 0.7 seconds, four coins spawn 0.1 seconds apart, alternating
        /// Use(0) and Use(1). Each adds one coin 0.5 seconds after it appears, so 4 coins in total.
        /// </summary>
        IEnumerator Generate_CoinsPerfect()
        {
            yield return new WaitForSeconds(0.7f);

            GameObject goCoin1 = Instantiate(goPrefCoin);//Auto Behavior
            goCoin1.transform.position = new Vector3(0, Game_Controller.floorGlobalHeight, 0);
            goCoin1.GetComponent<Coin>().Use(0);
            Run.After(0.5f, () =>
            {
                AddCoin(1);
                Effect_Controller.instance.DO_CoinUI();
            });

            yield return new WaitForSeconds(0.1f);
            GameObject goCoin2 = Instantiate(goPrefCoin);//Auto Behavior
            goCoin2.transform.position = new Vector3(0, Game_Controller.floorGlobalHeight, 0);
            goCoin2.GetComponent<Coin>().Use(1);
            Run.After(0.5f, () =>
            {
                AddCoin(1);
                Effect_Controller.instance.DO_CoinUI();
            });

            yield return new WaitForSeconds(0.1f);
            GameObject goCoin3 = Instantiate(goPrefCoin);//Auto Behavior
            goCoin3.transform.position = new Vector3(0, Game_Controller.floorGlobalHeight, 0);
            goCoin3.GetComponent<Coin>().Use(0);
            Run.After(0.5f, () =>
            {
                AddCoin(1);
                Effect_Controller.instance.DO_CoinUI();
            });

            yield return new WaitForSeconds(0.1f);
            GameObject goCoin4 = Instantiate(goPrefCoin);//Auto Behavior
            goCoin4.transform.position = new Vector3(0, Game_Controller.floorGlobalHeight, 0);
            goCoin4.GetComponent<Coin>().Use(1);
            Run.After(0.5f, () =>
            {
                AddCoin(1);
                Effect_Controller.instance.DO_CoinUI();
            });
        }

        //--- Spawn Objects Deletion
        public void Remove_CurrentFloor()
        {
            // Blow is called before the floor leaves the list, so it still works on a live floor.
            listFloors[0].Blow();
            listFloors.RemoveAt(0);
        }

        public void Remove_ActiveObjects()
        {
            // Destroy runs at the end of the frame, so the children can still be found this frame.
            foreach (Transform child in trActiveContainer)
            {
                Destroy(child.gameObject);
            }
        }

        public void Hide_ActiveObjects()
        {
            // Removal is set for 0.15 seconds, the same length as the scale-out tween, so objects
            // shrink to nothing before they are destroyed.
            Run.After(0.15f, () => { Remove_ActiveObjects(); });

            foreach (Transform child in trActiveContainer)
            {
                child.DOScaleY(0, 0.15f).SetEase(Ease.InBack);
            }
        }

        public void Remove_AllFloors()
        {
            // The children are copied into an array first, then destroyed. This also takes the
            // finish floor and any other child that listFloors does not hold.
            Transform[] arrFloors = new Transform[trFloorContainer.childCount];
            for (int i = 0; i < arrFloors.Length; i++)
            {
                arrFloors[i] = trFloorContainer.GetChild(i);
            }

            for (int i = 0; i < arrFloors.Length; i++)
            {
                Destroy(arrFloors[i].gameObject);
            }

            listFloors.Clear();
        }

        public void Reset_VisibleFloors(int _count)
        {
            // count1 is how many queued floors get their rotation reset. count2 is how many extra
            // flat floors must be generated when the request is larger than the queue. Example: 5
            // requested with 14 queued resets 5 and generates none.
            int count1 = _count;
            int count2 = _count;

            count1 = Mathf.Clamp(count1, 0, listFloors.Count);
            count2 = _count - listFloors.Count;

            for (int i = 0; i < count1; i++)
            {
                listFloors[i].Reset_Rotation();
            }

            if (count2 > 0)
            {
                var lvl = Level_Controller.instance.Get_Level(level);
                for (int k = 0; k < count2; k++)
                {
                    // Passing reset true gives these floors a zero rotation offset unless they
                    // carry a wall.
                    Generate_Floor(lvl, true);
                }

            }
        }

        //--- Move Up The Platform
        public void MoveUp_Platform()
        {
            // Animates the container up to stepCurrent floor heights over 0.2 seconds. This is the
            // same height added to new floor depths, so every floor moves up one slot per step.
            float targetAnimDur = 0.2f;
            if (inPerfect)
            {
                targetAnimDur *= 1f;
            }

            trFloorContainer
                .DOLocalMoveY(stepCurrent * floorLast.Get_Height() * deltaHeight, targetAnimDur)
                .SetEase(Ease.OutQuad);
        }

        //--- Get Values
        public Floor Get_ActiveFloor()
        {
            return floorFirst;
        }

        public Floor Get_Floor(int _index)
        {
            return listFloors[_index];
        }

        public int Get_Level()
        {
            return level;
        }

        /// <summary>
        /// Share of the level completed, for example 12 of 48 steps gives 0.25. The value is
        /// clamped to [0, 1].
        /// </summary>
        public float Get_LevelProgress()
        {
            float result = ((float)stepCurrent / stepLevelMax);
            return Mathf.Clamp01(result);
        }

        //--- Get-Set Score

        public void LevelUp()
        {
            // The new level is saved at once and then sent to OnLevelUp listeners.
            level++;
            PlayerPrefs.SetInt("gameplay.level", level);
            OnLevelUp?.Invoke(level);
        }

        public void AddScore(int _s)
        {
            // The best score updates live but is saved only in Finish and Fail. newBest stays true
            // for the rest of the session once set.
            score += _s;
            if (score > scoreBest)
            {
                scoreBest = score;
                if (!newBest) newBest = true;
            }
            OnScoreUpdate?.Invoke(score);
        }

        public int GetBest()
        {
            return scoreBest;
        }


        //--- Get-Set Coin
        public void AddCoin(int _c)
        {
            // Coins are saved only by SaveCoins, which Finish, Fail and the bonus coin payout
            // call.
            coin += _c;
            OnCoinUpdate?.Invoke(coin);
        }

        public int GetCoins()
        {
            return coin;
        }

        public void SaveCoins()
        {
            PlayerPrefs.SetInt("gameplay.coin", coin);
        }

        public int GetChestCount()
        {
            return collectedChestCount;
        }

        public void AddChest()
        {
            collectedChestCount++;
        }

        //--- Perfect
        public void IncrementCombo()
        {
            // Combos don't grow during perfect mode. Outside it the counter caps at 4.
            if (inPerfect) return;

            counterCombo++;
            if (counterCombo >= 4) counterCombo = 4;

            // Perfect mode starts only if more than countMaxPlatformPerfect steps remain, so it
            // ends before the finish floors.
            if (counterCombo == 4 && stepCurrent < stepLevelMax - countMaxPlatformPerfect) EnablePerfectMode();

            Debug.Log("comboIncrement");
        }

        public void ResetCombo()
        {
            counterCombo = 0;
        }

        /// <summary>
        /// Locks input, clears the current obstacles, flattens the next countMaxPlatformPerfect
        /// floors, tells the player to stop after the next jump and starts the coin payout.
        /// Generation_Check then counts the perfect landings.
        /// </summary>
        public void EnablePerfectMode()
        {
            inPerfect = true;
            Lock_Input(true);
            Remove_ActiveObjects();
            Reset_VisibleFloors(countMaxPlatformPerfect);
            Player.instance.StopJumpAtNext();
            StartCoroutine(Generate_CoinsPerfect());
        }

        public void DisablePerfectMode()
        {
            // Zeroing both counters means a new combo has to be built from scratch. Reset_Input
            // after unlocking keeps the drag from jumping to an old mouse position.
            counterCombo = 0;
            counterPlatformPerfect = 0;
            inPerfect = false;
            Lock_Input(false);
            Reset_Input();
            Player.instance.StartJump();
            Audio_Manager.instance.IncrementCombo();
        }

        public bool InPerfect()
        {
            return inPerfect;
        }

        public int Get_ComboStage()
        {
            return counterCombo;
        }

        //--- Game Control FLOW
        public void Init(bool resetScore = true)
        {
            // Input stays locked after Init; Lock_Input(false) is called from elsewhere.
            Lock_Input(true);

            // The level, best score and coins come from PlayerPrefs. The score is kept only when
            // resetScore is false.
            level = PlayerPrefs.GetInt("gameplay.level");
            Level lvl = Level_Controller.instance.Get_Level(level);

            if (resetScore) score = 0;

            scoreBest = PlayerPrefs.GetInt("gameplay.best");
            coin = PlayerPrefs.GetInt("gameplay.coin");

            stepCurrent = 0;

            stepLevelMax = lvl.levelPlatformMax;

            inPerfect = false;

            continueUsed = false;

            counterCombo = 0;
            counterPlatformPerfect = 0;
            // One more than the level's platformPerfectMax, because the landing that starts
            // counting is included.
            countMaxPlatformPerfect = lvl.platformPerfectMax + 1;

            collectedChestCount = 0;

            floorCounter = 0;

            trPivot.localEulerAngles = Vector3.zero;

            // The old column and the active objects go before the new one is built, so
            // Generate_Floor starts from an empty list and gives the first floor its fixed offset.
            Remove_AllFloors();
            Remove_ActiveObjects();

            for (int i = 0; i < initalFloorCount; i++)
            {
                Generate_Floor(lvl);
            }

            // The container returns to zero to match stepCurrent 0, which keeps the new floor
            // depths lined up.
            trFloorContainer.localPosition = Vector3.zero;

            floorFirst = listFloors[0];
            floorFirst.Activate();

            // Gravity is set on every level start.
            Physics.gravity = new Vector3(0, -5, 0);

            //--- Others
            Player.instance.Reset();
            Skin_Controller.instance.Load_currentSkin();
            Enviro_Controller.instance.Load_currentEnviro();
            Color_Controller.instance.Update_Colors();
            Effect_Controller.instance.Stop_FinishFX();
            Effect_Controller.instance.CleanUP();

            if (!Music_Controller.instance.is_Music_Playing()) Music_Controller.instance.Play_Music(5f, true);
            Music_Controller.instance.Set_Audio_Filter(false);
            UI_Controller.instance.InitSkins();
            UI_Controller.instance.InitEnviro();
            UI_Controller.instance.Load_AudioVibro();
            UI_Controller.instance.Update_Score(scoreBest);
            UI_Controller.instance.Update_ProgressBar(0);
            UI_Controller.instance.Update_Level(level);
            UI_Controller.instance.Update_Coin(coin);
        }

        //--- Finish on Time
        public void Finish()
        {
            // Best score and coins are saved first, so they persist whatever the UI does next.
            PlayerPrefs.SetInt("gameplay.best", scoreBest);
            SaveCoins();

            Lock_Input(true);
            Audio_Manager.instance.Play(8, 0.4f);
            Music_Controller.instance.Set_Audio_Filter(true);
            Monetization_System.instance.Report_Score(scoreBest);

            // Analytics gets level - 1 as the completed level.
            Analytics.instance.LevelComplete(level - 1);

            // Chests lead to an extra pre-finish screen, but only outside the bonus stage. This
            // check reads bonusMode before it is cleared below.
            if (collectedChestCount > 0 && !bonusMode) UI_Controller.instance.PreGameToFinish();
            else UI_Controller.instance.GameToFinish();

            if (bonusMode)
            {
                bonusMode = false;

                // Puts back the normal landing handler that InitBonus swapped out.
                Player.instance.OnHitTile -= Generation_Check_Bonus;
                Player.instance.OnHitTile += Generation_Check;
                Player.instance.RemoveSkin(0);
            }
        }

        //--- Fail Mechanic
        public void Fail()
        {
            PlayerPrefs.SetInt("gameplay.best", scoreBest);
            SaveCoins();

            Lock_Input(true);
            UI_Controller.instance.GameToFail();
            // The level is simplified after each fail, which lowers later spike counts through
            // Get_SimplifyLevel in Generate_Spikes.
            Level_Controller.instance.Simplify();

            Analytics.instance.LevelFail(level);
            Music_Controller.instance.Set_Audio_Filter(true);
            Monetization_System.instance.Report_Score(scoreBest);
        }

        /// <summary>
        /// Resumes after a fail on the same floors, with input unlocked and obstacles cleared. The
        /// player and skin reset 0.15 seconds later.
        /// </summary>
        public void Continue()
        {
            continueUsed = true;
            Lock_Input(false);
            Remove_ActiveObjects();

            UI_Controller.instance.FailToGame();
            Music_Controller.instance.Set_Audio_Filter(false);

            Run.After(0.15f, () =>
            {
                Player.instance.Reset();
                Skin_Controller.instance.Load_currentSkin();
            });
        }

        // BONUS STAGE HANDLE

        public bool prepareForBonusLvl;
        /// <summary>
        /// True from InitBonus until Finish. While it is set, landings go to Generation_Check_Bonus
        /// and a finish skips the chest screen.
        /// </summary>
        public bool bonusMode;
        /// <summary>
        /// Builds the bonus stage the same way as Init, but from Level_Controller's bonus level and
        /// bonus floor prefab. It leaves level, score and coins as they are and unlocks input
        /// straight away.
        /// </summary>
        public void InitBonus()
        {
            prepareForBonusLvl = false;
            bonusMode = true;
            Lock_Input(false);

            Level lvl = Level_Controller.instance.Get_LevelBonus();

            stepCurrent = 0;

            stepLevelMax = lvl.levelPlatformMax;

            inPerfect = false;

            counterCombo = 0;
            counterPlatformPerfect = 0;
            countMaxPlatformPerfect = lvl.platformPerfectMax + 1;

            trPivot.localEulerAngles = Vector3.zero;

            Remove_AllFloors();
            Remove_ActiveObjects();

            for (int i = 0; i < initalFloorCount; i++)
            {
                Generate_FloorBonus(lvl);
            }

            trFloorContainer.localPosition = Vector3.zero;

            floorFirst = listFloors[0];
            floorFirst.Activate();

            Physics.gravity = new Vector3(0, -5, 0);

            //--- Others
            Player.instance.Reset();
            Player.instance.InitDoubleSkin();
            // Each landing must reach exactly one generator, so the normal handler is removed
            // before the bonus one is added.
            Player.instance.OnHitTile -= Generation_Check;
            Player.instance.OnHitTile += Generation_Check_Bonus;

            Color_Controller.instance.Update_Colors();
            Effect_Controller.instance.Stop_FinishFX();
            Effect_Controller.instance.CleanUP();

            Music_Controller.instance.Set_Audio_Filter(false);

            UI_Controller.instance.Update_LevelBonus();
        }

        public void Generation_Check_Bonus()
        {
            // Same flow as Generation_Check, but two coins are paid on every landing and no chest
            // is used. Reaching stepLevelMax calls Finish and the finish effect directly.
            stepCurrent++;
            Remove_CurrentFloor();
            Remove_ActiveObjects();

            MoveUp_Platform();
            Generate_CoinsBonus();

            UI_Controller.instance.Update_ProgressBar(Get_LevelProgress());

            if (stepCurrent < stepLevelMax)
            {
                floorFirst = listFloors[0];
                floorFirst.Activate();
                Level lvl = Level_Controller.instance.Get_LevelBonus();
                bool genSpike = lvl.generateSpike;

                if (inPerfect)
                {
                    counterPlatformPerfect++;
                    if (counterPlatformPerfect == countMaxPlatformPerfect) DisablePerfectMode();
                }
                else
                {
                    if (genSpike) Generate_Spikes(lvl, floorFirst);

                    if (!floorFirst.Has_Wall())
                    {
                        float[] probabilityList = new float[4];
                        probabilityList[0] = lvl.probabilityOrbs;
                        probabilityList[1] = lvl.probabilityShortWall;
                        probabilityList[2] = lvl.probabilityLongWall;
                        probabilityList[3] = lvl.probabilityNoneObs;

                        int index = Get_RandomWeightedIndex(probabilityList);
                        switch (index)
                        {
                            case 0:
                                Generate_Orb(lvl);
                                break;

                            case 1:
                                Generate_ShortWall(lvl);
                                break;

                            case 2:
                                Generate_LongWall(lvl);
                                break;

                            case 3:
                                break;
                        }
                    }
                }

                if (stepCurrent <= stepLevelMax - initalFloorCount)
                {
                    Generate_FloorBonus(lvl);
                }
                else if (stepCurrent == stepLevelMax - initalFloorCount + 1)
                {
                    Generate_FloorFinish();
                }
            }
            else if (stepCurrent == stepLevelMax)
            {
                Finish();
                Effect_Controller.instance.DO_FinishFX();
            }
        }

        /// <summary>
        /// Bonus version of Generate_Floor. It uses one bonus prefab for every floor, uses the same
        /// depth rule and first-floor offset 8, and adds no chests, no wall-relative rotation and
        /// no floorCounter.
        /// </summary>
        public void Generate_FloorBonus(Level _levelData, bool reset = false)
        {
            int offsetMin = _levelData.offsetFloorRotationMin;
            int offsetMax = _levelData.offsetFloorRotationMax;

            if (listFloors.Count > 0 && reset)
            {
                offsetMin = offsetMax = 0;
            }

            GameObject goPrefFloor = Level_Controller.instance.Get_FloorBonus();
            GameObject goTemp = Instantiate(goPrefFloor, Vector3.zero, Quaternion.identity);
            floorLast = goTemp.GetComponent<Floor>();
            float height = (listFloors.Count + stepCurrent) * floorLast.Get_Height();

            goTemp.transform.parent = trFloorContainer;

            goTemp.transform.localPosition = new Vector3(0, -1f * height * deltaHeight, 0);

            //--- Rotation From First Floor
            if (listFloors.Count == 0)
            {
                offsetMin = offsetMax = 8;

                floorLast.Set_RotationOffset(UnityEngine.Random.Range(offsetMin, offsetMax));
                listFloors.Add(floorLast);
                return;
            }

            int value = UnityEngine.Random.Range(offsetMin, offsetMax);
            floorLast.Set_RotationOffset(value);

            listFloors.Add(floorLast);
        }

        /// <summary>
        /// Spawns two coins on either side of the centre, toward negative z. After 0.5 seconds it
        /// adds both, saves the coin total and plays the UI effect.
        /// </summary>
        void Generate_CoinsBonus()
        {
            GameObject goCoin1 = Instantiate(goPrefCoin);//Auto Behavior
            goCoin1.transform.position = new Vector3(-0.235f, floorGlobalHeight, -0.235f);
            goCoin1.GetComponent<Coin>().Use(3);

            GameObject goCoin2 = Instantiate(goPrefCoin);//Auto Behavior
            goCoin2.transform.position = new Vector3(0.235f, floorGlobalHeight, -0.235f);
            goCoin2.GetComponent<Coin>().Use(2);

            Run.After(0.5f, () =>
            {
                AddCoin(2);
                SaveCoins();
                Effect_Controller.instance.DO_CoinUI();
            });
        }

        public void CheckDay()
        {
            // Shows the daily reward for the saved day number when at least one full day has
            // passed since the last saved time, or when the saved day is 1. After showing it, the
            // current time and day + 1 are saved.
            DateTime myDate = DateTime.Now;
            DateTime playerSavedDate;
            TimeSpan ts;

            int day = PlayerPrefs.GetInt("gameplay.Day");
            string time = PlayerPrefs.GetString("gameplay.LastPlayTime");
            // If the saved time can't be parsed, playerSavedDate stays DateTime.MinValue, so the
            // gap counts as many days.
            bool result = DateTime.TryParse(time, out playerSavedDate);
            ts = myDate - playerSavedDate;

            if (ts.Days >= 1 || day == 1)
            {
                // Rewards are given only up to day 7. After day 7 the stored day becomes 8 and
                // nothing more is shown.
                if (day <= 7)
                {
                    UI_Controller.instance.Get_DailyUI().InitReward(day);
                    PlayerPrefs.SetString("gameplay.LastPlayTime", myDate.ToString());
                    PlayerPrefs.SetInt("gameplay.Day", day += 1);
                }
            }
        }

        //--- Inputs
        public void Reset_Input()
        {
            // Setting both positions to the current pointer makes the next delta 0.
            posOld = posNew = Input.mousePosition;
            rotSmooth = rot = 0;
        }

        public void Lock_Input(bool _b)
        {
            // isControl is the inverse of the lock flag. Update handles drags only while it is
            // true.
            isControl = !_b;
        }

        public bool Is_InputLocked()
        {
            return isControl;
        }

        //--- Mathematics
        public int[] Get_DividedGroups(int _countTotal, int _maxInGroup = 5)
        {
            // Splits _countTotal into random groups of 1 to _maxInGroup, and the groups always sum
            // to the total. Example: 7 might give 5, then the cap drops to the remaining 2 and
            // gives 1, then 1, so the result is [5,1,1]. A total of 0 returns an empty array.
            List<int> tempList = new List<int>();

            int currentTotal = 0;

            while (currentTotal < _countTotal)
            {
                if (_maxInGroup > _countTotal - currentTotal) _maxInGroup = _countTotal - currentTotal;

                int value = UnityEngine.Random.Range(1, _maxInGroup + 1);

                currentTotal += value;
                tempList.Add(value);
            }
            return tempList.ToArray();
        }

        int Get_RandomWeightedIndex(float[] weights)
        {
            // Returns index i with probability weights[i] / sum. Each step draws in the remaining
            // weight and takes away the weight it skipped. Example: [1,1,2] gives index 0 with
            // 1/4, index 1 with 3/4 * 1/3 = 1/4, and index 2 otherwise, 1/2. The last index is
            // never drawn for; it is returned once the others are passed.
            float t = 0;

            for (int i = 0; i < weights.Length; i++)
            {
                t += weights[i];
            }

            int index = 0;
            var lastIndex = weights.Length - 1;
            while (index < lastIndex)
            {
                if (UnityEngine.Random.Range(0f, t) < weights[index]) return index;

                t -= weights[index++];
            }

            return index;
        }

        public void Shuffle(int[] array)
        {
            // Fisher-Yates shuffle in place: each position is swapped with a random position at or
            // after it, and the upper bound of the integer range is exclusive.
            for (int i = 0; i < array.Length; i++)
            {
                int numberInt = array[i];
                int randomIndex = UnityEngine.Random.Range(i, array.Length);

                array[i] = array[randomIndex];
                array[randomIndex] = numberInt;
            }
        }
    }
}
