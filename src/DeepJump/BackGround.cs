/*
 * Builds the game background from a static and a dynamic content child and moves the dynamic one.
 * Each time Enviro_Controller raises OnEnviroUpdate, Init drops all moveUp and moveParallax
 * subscribers, empties beatList, resets the dynamic layer, destroys the old children of both
 * layers and instantiates the new environment's prefabs under them. MoveUp and MoveParallax tween
 * the dynamic layer and then invoke their delegates so that subscribed objects can follow. Both
 * read enviro, so Init must have run before either is called.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace DeepJump
{
    public class BackGround : MonoBehaviour
    {
        public delegate void MoveDel();
        public delegate void MoveDelFloat(float f);

        public static BackGround instance;

        Enviro enviro;
        
        Transform contentDynamic;
        Transform contentStatic;

        public MoveDel moveUp;
        public MoveDelFloat moveParallax;
        
        public List<BeatReaction> beatList;

        
        void Awake()
        {
            instance = this;

            beatList = new List<BeatReaction>();
            
            contentStatic = transform.Find("content_static");
            contentDynamic = transform.Find("content_dynamic");

            // Enviro_Controller.instance must already be assigned when this Awake runs, or this
            // line throws.
            Enviro_Controller.instance.OnEnviroUpdate += Init;
        }

        public void Init(Enviro _enviro)
        {
            // Subscribers from the previous environment are dropped here, so anything that follows
            // the background must subscribe again after every environment change.
            ClearSubscription();

            enviro = _enviro;

            contentDynamic.localPosition = Vector3.zero;

            foreach (Transform item in contentStatic)
            {
                Destroy(item.gameObject);
            }
            foreach (Transform item in contentDynamic)
            {
                Destroy(item.gameObject);
            }

            if (enviro.goPrefStatic != null)
            {
                GameObject _go = Instantiate(enviro.goPrefStatic);
                _go.transform.parent = contentStatic;
            }

            if (enviro.goPrefDynamic != null)
            {
                GameObject _go = Instantiate(enviro.goPrefDynamic);
                _go.transform.parent = contentDynamic;
            }
        }

        public void MoveUp()
        {
            // Blendable moves add to tweens already running instead of replacing them, so quick
            // repeated calls stack, one heightStep each.
            contentDynamic.DOBlendableLocalMoveBy(new Vector3(0, enviro.heightStep, 0), 0.1f);

            if (moveUp != null)
                moveUp();
        }

        public void MoveParallax(float _delta)
        {
            if (!enviro.parallax)
                return;

            float x = contentDynamic.localPosition.x + _delta;
            // Rejects a step that would take the layer past ±2 in the same direction; for example,
            // at x 1.5 a delta of 0.8 gives 2.3 and is ignored, while a delta of -0.8 is applied.
            // The check uses the current position, so tweens still in flight are not counted.
            if ((x < -2f && _delta < 0) || (x > 2f && _delta > 0)) return;

            contentDynamic.DOBlendableLocalMoveBy(new Vector3(_delta, 0, 0), 0.2f).SetEase(Ease.OutCubic);

            if (moveParallax != null)
                moveParallax(_delta);
        }

        void ClearSubscription()
        {
            moveUp = null;
            moveParallax = null;

            beatList.Clear();
        }
    }
}
