/*
 * Supplies level settings and floor prefabs and keeps progression counters in PlayerPrefs.
 * Get_Level returns the configured Level for a number. Otherwise it returns levelDefault, or for
 * levels above 15 one of levelsDefault picked by levelCycle. LevelUpCallback moves levelCycle
 * through 0, 1, 2 on each level-up past 15. Get_FLoor draws a floor category from the Level's
 * fifteen weights, then a random prefab from that category. Simplify raises a stored simplify
 * level on every third call, and SimplifyReset, also run on every level-up, clears it.
 */
using UnityEngine;
using System;

namespace DeepJump
{
    public class Level_Controller : MonoBehaviour
    {
        public static Level_Controller instance;

        [Header("_Levels_")]
        [SerializeField] Level levelBonus;
        [SerializeField] Level levelDefault;
        [SerializeField] Level[] levelsDefault;
        [SerializeField] Level[] levels;

        [Space(12), Header("_FLoors_")]
        [SerializeField] GameObject[] goPrefFloorA1;
        [SerializeField] GameObject[] goPrefFloorA1_W;
        [SerializeField] GameObject[] goPrefFloorA1_B;
        [SerializeField] GameObject[] goPrefFloorA2;
        [Space(10)]
        [SerializeField] GameObject[] goPrefFloorB1;
        [SerializeField] GameObject[] goPrefFloorB1_W;
        [SerializeField] GameObject[] goPrefFloorB1_B;
        [SerializeField] GameObject[] goPrefFloorB2;
        [Space(10)]
        [SerializeField] GameObject[] goPrefFloorC1;
        [SerializeField] GameObject[] goPrefFloorC1_W;
        [SerializeField] GameObject[] goPrefFloorC1_B;
        [SerializeField] GameObject[] goPrefFloorC2;
        [Space(10)]
        [SerializeField] GameObject goPrefFloorD1;
        [SerializeField] GameObject goPrefFloorE1;
        [SerializeField] GameObject goPrefFloorF1;
        [Space(10)]
        [SerializeField] GameObject goPrefBonus;

        int levelCycle;
        int levelSimplify;
        int countToSimplify;


        void Awake()
        {
            instance = this;

            // The presence of "gameplay.level" marks a first run; all four keys are seeded
            // together.
            if (!PlayerPrefs.HasKey("gameplay.level"))
            {
                PlayerPrefs.SetInt("gameplay.level", 1);
                PlayerPrefs.SetInt("gameplay.levelCycle", 0);
                PlayerPrefs.SetInt("gameplay.levelSimplify", 0);
                PlayerPrefs.SetInt("gameplay.Day", 1);
            }

            // levelSimplify is restored from storage, while countToSimplify starts at 0 each
            // session.
            levelCycle = PlayerPrefs.GetInt("gameplay.levelCycle");
            levelSimplify = PlayerPrefs.GetInt("gameplay.levelSimplify");
        }

        public Level Get_Level(int _level)
        {
            for(int i = 0; i < levels.Length; i++)
            {
                // The first configured Level with a matching number wins.
                if (_level == levels[i].level)
                    return levels[i];
            }

            // LevelUpCallback keeps levelCycle in 0..2, so levelsDefault needs at least three
            // entries.
            return _level > 15 ? levelsDefault[levelCycle] : levelDefault;
        }

        public Level Get_LevelBonus()
        {
            return levelBonus;
        }

        public GameObject Get_FLoor(Level _levelData)
        {
            // The order of these weights must match the case numbers below, since the picked index
            // selects the array.
            float[] _data = new float[] { _levelData.probabilityA1, 
                                          _levelData.probabilityA1_W,
                                          _levelData.probabilityA1_B,
                                          _levelData.probabilityA2,
                                          _levelData.probabilityB1,
                                          _levelData.probabilityB1_W,
                                          _levelData.probabilityB1_B,
                                          _levelData.probabilityB2,
                                          _levelData.probabilityC1,
                                          _levelData.probabilityC1_W,
                                          _levelData.probabilityC1_B,
                                          _levelData.probabilityC2,
                                          _levelData.probabilityD1,
                                          _levelData.probabilityE1,
                                          _levelData.probabilityF1};

            switch(Get_RandomWeightedIndex(_data))
            {
                default:
                    break;
                case 0:
                    // Integer Random.Range excludes its maximum, so any element can be picked; an
                    // empty array gives Range(0, 0) = 0 and the indexing throws.
                    return goPrefFloorA1[UnityEngine.Random.Range(0, goPrefFloorA1.Length)];
                case 1:
                    return goPrefFloorA1_W[UnityEngine.Random.Range(0, goPrefFloorA1_W.Length)];
                case 2:
                    return goPrefFloorA1_B[UnityEngine.Random.Range(0, goPrefFloorA1_B.Length)];
                case 3:
                    return goPrefFloorA2[UnityEngine.Random.Range(0, goPrefFloorA2.Length)];
                case 4:
                    return goPrefFloorB1[UnityEngine.Random.Range(0, goPrefFloorB1.Length)];
                case 5:
                    return goPrefFloorB1_W[UnityEngine.Random.Range(0, goPrefFloorB1_W.Length)];
                case 6:
                    return goPrefFloorB1_B[UnityEngine.Random.Range(0, goPrefFloorB1_B.Length)];
                case 7:
                    return goPrefFloorB2[UnityEngine.Random.Range(0, goPrefFloorB2.Length)];
                case 8:
                    return goPrefFloorC1[UnityEngine.Random.Range(0, goPrefFloorC1.Length)];
                case 9:
                    return goPrefFloorC1_W[UnityEngine.Random.Range(0, goPrefFloorC1_W.Length)];
                case 10:
                    return goPrefFloorC1_B[UnityEngine.Random.Range(0, goPrefFloorC1_B.Length)];
                case 11:
                    return goPrefFloorC2[UnityEngine.Random.Range(0, goPrefFloorC2.Length)];
                case 12:
                    return goPrefFloorD1;
                case 13:
                    return goPrefFloorE1;
                case 14:
                    return goPrefFloorF1;
            }

            // Reached only for an index outside 0..14, which the weighted picker does not return
            // for fifteen weights.
            return null;
        }

        public GameObject Get_FirstFloor()
        {
            return goPrefFloorA1[UnityEngine.Random.Range(0, goPrefFloorA1.Length)];
        }

        public GameObject Get_FloorBonus()
        {
            return goPrefBonus;
        }

        public void LevelUpCallback(int _level)
        {
            SimplifyReset();

            if (_level <= 15)
                return;
            
            // Only levels above 15 advance the cycle; from 0, four such level-ups give 1, 2, 0, 1.
            levelCycle++;
            if (levelCycle > 2)
                levelCycle = 0;

            PlayerPrefs.SetInt("gameplay.levelCycle", levelCycle);
        }

        public void Simplify()
        {
            countToSimplify++;

            // Calls 1 and 2 only count; the third call resets the count and raises levelSimplify
            // by one.
            if (countToSimplify > 2)
            {
                countToSimplify = 0;
                levelSimplify++;

                PlayerPrefs.SetInt("gameplay.levelSimplify", levelSimplify);
            }
        }

        public void SimplifyReset()
        {
            countToSimplify = 0;
            levelSimplify = 0;
            PlayerPrefs.SetInt("gameplay.levelSimplify", 0);
        }

        public int Get_SimplifyLevel()
        {
            return levelSimplify;
        }

        /// <summary>
        /// Samples step by step: draws r in [0, total), returns the index if r is below its weight,
        /// otherwise removes that weight from total and moves on. Overall this gives weight/total
        /// per index. With [1,1,2]: index 0 has 1/4, index 1 has 3/4·1/3 = 1/4 and index 2 the
        /// remaining 1/2. The last index is returned without a draw. With all-zero weights no r is
        /// below 0, so the last index is returned.
        /// </summary>
        int Get_RandomWeightedIndex(float[] weights)
        {
            float total = 0;

            for (int i = 0; i < weights.Length; i++)
            {
                total += weights[i];
            }

            int randomIndex = 0;
            int lastIndex = weights.Length - 1;
            while (randomIndex < lastIndex)
            {
                float _r = UnityEngine.Random.Range(0, total);
                if (_r < weights[randomIndex])
                {
                    return randomIndex;
                }
                else
                {
                    total -= weights[randomIndex++];
                }
            }

            return randomIndex;
        }
    }
}
