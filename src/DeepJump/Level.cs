/*
 * Holds one level's generation settings as serializable data with no behaviour; the Space and
 * Header attributes only group the fields in the inspector.
 */
using System;
using UnityEngine;

namespace DeepJump
{
    /// <summary>
    /// One level setup: its length, the floor family weights, spikes, obstacles and the floors that
    /// carry chests.
    /// </summary>
    [Serializable]
    public class Level
    {
        public int level;
        public int levelPlatformMax;
        public int platformPerfectMax;

        [Space(10), Header("_Floors_")]
        public int offsetFloorRotationMin;
        public int offsetFloorRotationMax;
        public float probabilityA1;
        public float probabilityA1_W;
        public float probabilityA1_B;
        public float probabilityA2;
        public float probabilityB1;
        public float probabilityB1_W;
        public float probabilityB1_B;
        public float probabilityB2;
        public float probabilityC1;
        public float probabilityC1_W;
        public float probabilityC1_B;
        public float probabilityC2;
        public float probabilityD1;
        public float probabilityE1;
        public float probabilityF1;

        [Space(10), Header("_Spikes_")]
        public bool generateSpike;
        /// <summary>
        /// A min and max pair for the spike count.
        /// </summary>
        public int countSpikeMin;
        public int countSpikeMax;

        [Space(10), Header("_Obstacles_")]
        public float probabilityOrbs;
        public float probabilityShortWall;
        public float probabilityLongWall;
        public float probabilityNoneObs;
        public float speedOrb;
        public float speedShortWall;
        public float speedLongWall;

        /// <summary>
        /// Starts as an empty array rather than null, so a level with no chests still has a list to
        /// read.
        /// </summary>
        [Space(10), Header("_Chests_")]
        public int[] chestIndexes = new int[0];
    }
}
