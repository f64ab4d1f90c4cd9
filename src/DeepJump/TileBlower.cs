/*
 * Keeps a set of rigidbody tiles for a blast effect. Start records each tile's local position and
 * hides 200 tiles at random. Blow throws the remaining tiles with two explosions and a spin, and
 * Repose puts every tile back, kinematic, at its recorded position. ScaleDown and RandomizeColors
 * act only on tiles that are still active.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using DG.Tweening;
using System;

namespace DeepJump
{
    public class TileBlower : MonoBehaviour
    {
        [SerializeField]
        private float radius = 1.0F, radius2 = 0.1f;
        [SerializeField]
        private float explodeForce = 100f;
        [SerializeField]
        private float explodeForce2 = 300f;
        [SerializeField]
        private float upForce = 0.5f;
        [SerializeField]
        private float zOffset;
        [SerializeField]
        private float zOffset2 = -0.4f;
        [SerializeField]
        private Rigidbody[] rBodyArray;
        [SerializeField]
        private Material[] matRandom;

        [SerializeField]
        private Vector3[] initPoseArray;

        private List<Rigidbody> rBodyList;

        void Start()
        {
            // Positions are saved before any tile moves so that Repose can return to them, and
            // this replaces any serialized values.
            initPoseArray = new Vector3[rBodyArray.Length];
            for (int i = 0; i < rBodyArray.Length; i++)
            {
                initPoseArray[i] = rBodyArray[i].transform.localPosition;
            }

            rBodyList = new List<Rigidbody>(rBodyArray);
            // Each pass hides one random body and removes it from the list so that it cannot be
            // picked twice; the array must hold at least 200 bodies.
            for (int i = 0; i < 200; i++)
            {
                int randIndex = UnityEngine.Random.Range(0, rBodyList.Count);
                rBodyList[randIndex].gameObject.SetActive(false);
                rBodyList.RemoveAt(randIndex);
            }
        }

        [Button]
        public void Repose()
        {
            for (int i = 0; i < rBodyArray.Length; i++)
            {
                rBodyArray[i].isKinematic = true;
                rBodyArray[i].transform.localPosition = initPoseArray[i];
                rBodyArray[i].transform.localEulerAngles = new Vector3(-180, 0, 0);

            }
        }
        [Button]
        public void Blow()
        {
            // The parameterless Blow passes (0, 0, zOffset) as a world position, with a multiplier
            // of 1.
            Blow(new Vector3(0f, 0f, this.zOffset));
        }
        public void Blow(Vector3 blowOrigin, float forceMultiplier = 1f)
        {
            Vector3 vOrigin2 = new Vector3(0f, 0f, this.zOffset2);

            for (int i = 0; i < rBodyArray.Length; i++)
            {
                //only shoot the visible bodies
                if (!rBodyArray[i].gameObject.activeSelf)
                    continue;

                rBodyArray[i].isKinematic = false;
                // The first blast scales with forceMultiplier and varies by ±10%; upForce is the
                // upwards modifier.
                rBodyArray[i].AddExplosionForce(explodeForce*forceMultiplier* UnityEngine.Random.Range(0.9f,1.1f), blowOrigin, radius, upForce);

                // The second blast comes from (0, 0, zOffset2) within radius2 and does not use
                // forceMultiplier.
                rBodyArray[i].AddExplosionForce(explodeForce2 * UnityEngine.Random.Range(0.5f, 1.5f), vOrigin2, radius2, upForce);


                float dst = Vector3.Distance(rBodyArray[i].transform.position, vOrigin2);
                // Torque falls with the square of the distance from the second origin: at 2 units
                // param is 200 / 4 = 50, and at 0.5 units it is 800. Each axis is then scaled by
                // its own random value from 0 to 1.
                float param = 1 / Mathf.Pow(dst, 2) * 200;
                rBodyArray[i].AddTorque(param * UnityEngine.Random.value, param * UnityEngine.Random.value, param * UnityEngine.Random.value);

            }
        }
        public void ScaleDown()
        {
            for (int i = 0; i < rBodyArray.Length; i++)
            {
                if (!rBodyArray[i].gameObject.activeSelf)
                    continue;

                rBodyArray[i].transform.DOScale(0, 1f).SetEase(Ease.OutCubic).SetDelay(1f);
            }
        }
        public void RandomizeColors()
        {
            for (int i = 0; i < rBodyArray.Length; i++)
            {
                if (!rBodyArray[i].gameObject.activeSelf)
                    continue;

                rBodyArray[i].GetComponent<Renderer>().material = matRandom[UnityEngine.Random.Range(0, matRandom.Length)];
            }
        }

    }
}
