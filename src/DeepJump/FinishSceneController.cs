/*
 * Runs the end-of-level scene for a group of three levels. Init finds the current level's group,
 * puts the scene under pivot, shows the button, the jail and the lock markers for the level's
 * place in the group, and spawns the next skin to be won inside the jail. Touching the button's
 * trigger through Collider_Assistant starts IE_Unlock. It locks input and calls LevelUp, and while
 * a non-priced skin is still locked it turns pivot back, breaks this level's lock and moves the
 * player. On the group's last level it unlocks the next skin and blows the jail apart. It always
 * ends with Game_Controller.Finish. Init adds the trigger handler on every call, so each Init
 * needs a matching Hide.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace DeepJump
{
    public class FinishSceneController : MonoBehaviour
    {
        [Space(10)]
        [SerializeField] Transform pivot;
        [SerializeField] Transform transPlayer;
        [Space(10)]
        [SerializeField] Animation anim;
        [SerializeField] Transform transJail;
        [SerializeField] Transform transButton;
        [SerializeField] Transform pivotSkins;
        [SerializeField] Collider collWall;
        [SerializeField] Collider_Assistant collAssist;
        [SerializeField] Rigidbody[] rigidJails;
        [SerializeField] Transform[] transLocks;

        /// <summary>
        /// Captured in Init and not refreshed by LevelUp, so IE_Unlock still sees the level the
        /// scene was opened for.
        /// </summary>
        int level;
        int levelFirst;
        int levelMiddle;
        int levelLast;
        float pivotAngle;
        GameObject goSkin;


        void OnTrigEnter(Collider coll)
        {
            StartCoroutine(IE_Unlock());
        }

        public void Init()
        {
            collAssist.OnTrigEnter += OnTrigEnter;

            level = Game_Controller.instance.Get_Level();

            // Rounds up to the next multiple of 3; for level 7, 7 % 3 = 1 gives levelLast 9,
            // levelMiddle 8 and levelFirst 7, and for level 9 levelLast stays 9.
            if (level % 3 == 0) levelLast = level;
            else levelLast = level + 3 - (level % 3);

            levelMiddle = levelLast - 1;
            levelFirst = levelLast - 2;

            // Saved so IE_Unlock can rotate pivot back to this yaw.
            pivotAngle = pivot.localEulerAngles.y;

            gameObject.SetActive(true);

            transform.position = Vector3.zero;
            transform.eulerAngles = Vector3.zero;
            // The world pose is set to the origin before parenting, and assigning parent keeps
            // that pose, so the scene starts at the world origin and then moves with pivot.
            transform.parent = pivot;

            anim.Play("FinishScene_Init");

            collAssist.Enable_Collider(true);


            transButton.DOScaleY(1, 0.3f).SetEase(Ease.OutBack);
            transJail.gameObject.SetActive(true);
            transJail.DOScaleY(1, 0.3f).SetEase(Ease.OutBack);
            for (int i = 0; i < rigidJails.Length; i++)
            {
                // Jail pieces are held kinematic until IE_Unlock releases them for the
                // break-apart.
                rigidJails[i].isKinematic = true;
            }
            transButton.Find("arrow").gameObject.SetActive(true);
            // Old tweens on the arrow are killed first so that repeated Init calls do not stack
            // yoyo loops.
            transButton.Find("arrow").DOKill();
            transButton.Find("arrow").DOLocalMoveY(0.1f, 0.3f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);

            transLocks[0].DOScale(0.7f, 0.3f).SetEase(Ease.OutBack);
            transLocks[1].DOScale(0.7f, 0.3f).SetEase(Ease.OutBack);
            transLocks[2].DOScale(0.7f, 0.3f).SetEase(Ease.OutBack);

            // Each level in the group owns one lock: the first level shows all three, the middle
            // level hides lock 0 and the last level shows only lock 2.
            if (level == levelFirst)
            {
                transLocks[0].gameObject.SetActive(true);
                transLocks[1].gameObject.SetActive(true);
                transLocks[2].gameObject.SetActive(true);
            }
            else if (level == levelMiddle)
            {
                transLocks[0].gameObject.SetActive(false);
                transLocks[1].gameObject.SetActive(true);
                transLocks[2].gameObject.SetActive(true);
            }
            else if (level == levelLast)
            {
                transLocks[0].gameObject.SetActive(false);
                transLocks[1].gameObject.SetActive(false);
                transLocks[2].gameObject.SetActive(true);
            }

            // When every non-priced skin is unlocked there is nothing to win, so the jail and all
            // locks are hidden and no skin is spawned.
            if (Skin_Controller.instance.Is_AllNonPricedSkinsUnlocked())
            {
                transJail.gameObject.SetActive(false);
                transLocks[0].gameObject.SetActive(false);
                transLocks[1].gameObject.SetActive(false);
                transLocks[2].gameObject.SetActive(false);
            }
            else
            {
                // The number of unlocked non-priced skins is used directly as the index of the
                // skin to show; with 5 unlocked, skins[5] is displayed.
                int _unlockedSkinIndex = Skin_Controller.instance.Get_NonPricedUnlockedSkinsCount();
                Skin _skin = Skin_Controller.instance.Get_Skin(_unlockedSkinIndex);

                Destroy(goSkin);
                goSkin = Instantiate(_skin.pref_Ball);
                goSkin.transform.position = pivotSkins.position;
                goSkin.transform.parent = transform;

                goSkin.transform.DOKill();
                // Bobs the skin toward world Y 0.07 and back, forever, after half a second.
                goSkin.transform.DOMoveY(0.07f, 0.5f).SetEase(Ease.OutSine).SetLoops(-1, LoopType.Yoyo).SetDelay(0.5f);
            }
        }

        public void Hide()
        {
            collAssist.OnTrigEnter -= OnTrigEnter;

            gameObject.SetActive(false);
            transform.parent = null;
        }

        IEnumerator IE_Unlock()
        {
            // The collider is turned off first so that further contacts cannot start a second
            // unlock.
            collAssist.Enable_Collider(false);

            Audio_Manager.instance.Play(6, 0.3f);

            Effect_Controller.instance.DO_TubeGradientFX(3);
            
            Game_Controller.instance.Lock_Input(true);
            Game_Controller.instance.LevelUp();

            bool canUnlockNewSkin = true;
            if (Skin_Controller.instance.Is_AllNonPricedSkinsUnlocked())
                canUnlockNewSkin = false;
            

            transButton.Find("Up").DOLocalMoveY(-0.015f, 0.2f);
            transButton.Find("arrow").gameObject.SetActive(false);
            

            if (canUnlockNewSkin)
            {
                transPlayer.parent = pivot;

                Transform locker = null;

                // level is built to equal exactly one of the three group levels, so one lock is
                // always picked here.
                if (level == levelFirst)
                {
                    locker = transLocks[0];
                }
                else if (level == levelMiddle)
                {
                    locker = transLocks[1];
                }
                else if (level == levelLast)
                {
                    locker = transLocks[2];
                }
                
                pivot.DOLocalRotate(new Vector3(0, pivotAngle, 0), 0.3f).SetEase(Ease.OutCubic);

                // The wait matches the 0.3 s rotation so that the lock moves only after pivot has
                // settled.
                yield return new WaitForSeconds(0.3f);

                Effect_Controller.instance.DO_FinishFX();

                locker.DOMove(new Vector3(0, 0.4f, -0.237f), 0.3f).SetEase(Ease.OutCubic);

                yield return new WaitForSeconds(0.3f);

                ParticleSystem psBreak = locker.Find("psBreak").GetComponent<ParticleSystem>();
                var _main = psBreak.main;
                // The break particles take the main colour of the active spike palette.
                _main.startColor = Color_Controller.instance.Get_ActiveData().colorsSpike.colorMain;
                psBreak.Play();

                locker.Find("content").gameObject.SetActive(false);

                transPlayer.parent = null;
                transPlayer.position = new Vector3(0, 0, -0.34f);
                transPlayer.localEulerAngles = Vector3.zero;
                transPlayer.Find("Coll").gameObject.SetActive(false);

                Transform _trSkins = transPlayer.Find("Skins");
                _trSkins.GetChild(0).localPosition = new Vector3(-0.24f, 0, 0.1f);
                _trSkins.GetChild(0).GetChild(0).DOLocalRotate(new Vector3(-90, 0, -180), 0.8f).SetEase(Ease.OutCubic);

                Audio_Manager.instance.Play(9, 1);
            }

            // On the group's last level, Player's UpdateSkin is detached while UnlockNextSkin
            // runs, so any OnSkinUpdate raised inside it does not reach the player, and is then
            // attached again. This happens even when no skin can be unlocked.
            if (level == levelLast)
            {
                Skin_Controller.instance.OnSkinUpdate -= new SkinDel(Player.instance.UpdateSkin);

                UI_Controller.instance.UnlockNextSkin();

                Skin_Controller.instance.OnSkinUpdate += new SkinDel(Player.instance.UpdateSkin);

                if (canUnlockNewSkin)
                {
                    Game_Controller.instance.prepareForBonusLvl = true;

                    Player.instance.InitDoubleSkin();

                    goSkin.SetActive(false);

                    // Gravity is set to -9.8 before the jail pieces turn dynamic, so they fall
                    // under it.
                    Physics.gravity = new Vector3(0, -9.8f, 0);

                    for (int i = 0; i < rigidJails.Length; i++)
                    {
                        // Each piece is pushed away from the skin's pivot with a random strength
                        // of 2000–5000, plus an upward force of 300 and a spin.
                        Vector3 _dir = rigidJails[i].transform.position - pivotSkins.position;
                        
                        rigidJails[i].isKinematic = false;
                        rigidJails[i].AddForce(Vector3.up * 300);
                        rigidJails[i].AddForce(_dir * UnityEngine.Random.Range(2000f, 5000f));
                        rigidJails[i].AddTorque(Vector3.left * 100);
                    }
                }
            }

            if(canUnlockNewSkin)
                yield return new WaitForSeconds(1);

            Game_Controller.instance.Finish();
        }
    }
}
