using System;
using UnityEngine;

namespace DeepJump
{
    public delegate void EnviroDel(Enviro enviro);

    /// <summary>
    /// One background environment: its static and scrolling scenery, the scroll per floor and the
    /// shop icon. The unlock state is kept in PlayerPrefs under the ID, 0 meaning locked.
    /// </summary>
    [Serializable]
    public class Enviro
    {
        public string ID = "";
        public GameObject goPrefStatic;
        public GameObject goPrefDynamic;
        public float heightStep;
        public bool parallax;

        [Space(10)]
        public Sprite spriteUI;
        public Vector2 imageSize;

        public bool Is_Locked()
        {
            return PlayerPrefs.GetInt(ID) == 0;
        }

        public void Unlock()
        {
            PlayerPrefs.SetInt(ID, 1);
        }
    }
}
