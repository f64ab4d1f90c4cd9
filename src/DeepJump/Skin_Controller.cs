/*
 * Owns the skin list, tracks and stores the current skin under "Skins.current", and raises
 * OnSkinUpdate when it is loaded or changed. On a first run Awake sets each skin's entry to 0,
 * unlocks the first skin and makes it current. On later runs skinCurrent stays unset until
 * Load_currentSkin is called. The query methods count or pick skins by Is_Locked. The "NonPriced"
 * ones look only at fixed leading ranges of the array.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DeepJump
{
    public class Skin_Controller : MonoBehaviour
    {
        public static Skin_Controller instance;

        [SerializeField] Skin[] skins;
        Skin skinCurrent;

        public event SkinDel OnSkinUpdate;


        void Awake()
        {
            instance = this;

            if (!PlayerPrefs.HasKey("Skins"))
            {
                PlayerPrefs.SetInt("Skins", 1);

                for (int i = 0; i < skins.Length; i++)
                {
                    // Each skin's ID is its storage key, so IDs must be unique or entries share
                    // one value.
                    PlayerPrefs.SetInt(skins[i].ID, 0);
                }

                skinCurrent = skins[0];
                skinCurrent.Unlock();

                PlayerPrefs.SetString("Skins.current", skinCurrent.ID);
            }
        }

        public void Load_currentSkin()
        {
            string curentSkin = PlayerPrefs.GetString("Skins.current");

            for (int i = 0; i < skins.Length; i++)
            {
                if (skins[i].ID == curentSkin)
                {
                    skinCurrent = skins[i];

                    if (OnSkinUpdate != null)
                        OnSkinUpdate(skinCurrent);
                    
                    return;
                }
            }

            // No stored ID matched: the current skin becomes null and no event is raised.
            skinCurrent = null;
        }
        public void Set_currentSkin(string id)
        {
            for (int i = 0; i < skins.Length; i++)
            {
                if (skins[i].ID == id)
                {
                    skinCurrent = skins[i];
                    PlayerPrefs.SetString("Skins.current", skinCurrent.ID);

                    if (OnSkinUpdate != null)
                        OnSkinUpdate(skinCurrent);

                    // An unknown id leaves the current skin and the stored value unchanged.
                    break;
                }
            }
        }

        public bool Is_AllSkinsUnlocked()
        {
            int g = 0;

            for (int i = 0; i < skins.Length; i++)
            {
                if (skins[i].Is_Locked())
                    g++;
            }

            return (g == 0 ? true : false);
        }

        public bool Is_AllNonPricedSkinsUnlocked()
        {
            int g = 0;

            // Checks the first 24 entries, so skins needs at least 24 items.
            for (int i = 0; i < 24; i++)
            {
                if (skins[i].Is_Locked())
                    g++;
            }

            return (g == 0 ? true : false);
        }

        public int Get_UnlockedSkinsCount()
        {
            int c = 0;

            for (int i = 0; i < skins.Length; i++)
            {
                if (!skins[i].Is_Locked()) 
                    c++;
            }
            return c;
        }

        public int Get_NonPricedUnlockedSkinsCount()
        {
            int c = 0;

            // Counts over the first 23 entries; FinishSceneController uses this count as a skin
            // index.
            for (int i = 0; i < 23; i++)
            {
                if (!skins[i].Is_Locked()) 
                    c++;
            }
            return c;
        }


        public int Get_CurrentSkinIndex()
        {
            for (int i = 0; i < skins.Length; i++)
            {
                // Compares by reference and returns -1 when skinCurrent is null or not in the
                // list.
                if (skins[i] == skinCurrent) return i;
            }

            return -1;
        }

        public Skin Get_currentSkin()
        {
            return skinCurrent;
        }

        public Skin Get_Skin(string id)
        {
            for (int i = 0; i < skins.Length; i++)
            {
                if (skins[i].ID == id) return skins[i];
            }

            return null;
        }

        public Skin Get_Skin(int index)
        {
            // There is no bounds check, so an out-of-range index throws.
            return skins[index];
        }

        public Skin Get_RandomLockedSkin()
        {
            List<Skin> temp = new List<Skin>();

            for (int i = 0; i < skins.Length; i++)
            {
                if (skins[i].Is_Locked()) temp.Add(skins[i]);
            }

            // Returns null once every skin is unlocked.
            if (temp.Count == 0) return null;

            return temp[UnityEngine.Random.Range(0, temp.Count)];
        }

        public Skin[] Get_Skins()
        {
            // Returns the array itself, so changes made by callers change this controller's list.
            return skins;
        }
    }
}
