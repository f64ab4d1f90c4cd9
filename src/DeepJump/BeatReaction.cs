/*
 * Makes a decoration react to the background. Each moveUp event from BackGround gives a quick
 * rotate pulse, a scale pulse or both, and with parallax set each moveParallax event turns the
 * decoration by a scaled delta. Both subscriptions are made half a second after Start and removed
 * in OnDestroy.
 */
using UnityEngine;
using DG.Tweening;
namespace DeepJump
{
    public class BeatReaction : MonoBehaviour
    {
        [SerializeField]
        private bool rotate;
        [SerializeField]
        private Vector3 rotateValue;
        [Space(10)]
        [SerializeField]
        private bool scale;
        [SerializeField]
        private float scaleValue;
        private float scaleOldValue;
        [Space(10)]
        [SerializeField]
        private bool parallax;
        [SerializeField]
        private Vector3 multiplier;



        private void Start()
        {
            // Only the x scale is stored, and the pulse later restores that one value to all three
            // axes.
            scaleOldValue = transform.localScale.x;

            // Subscribing is delayed half a second, so BackGround.instance has to exist by then;
            // a decoration destroyed before then is not subscribed.
            Run.After(0.5f, delegate
            {
                if (this == null) return;
                BackGround.instance.moveUp += React;
                if (parallax) BackGround.instance.moveParallax += ReactParallax;
            });
        }

        private void OnDestroy()
        {
            BackGround.instance.moveUp -= React;
            if (parallax) BackGround.instance.moveParallax -= ReactParallax;


        }
        public void React()
        {
            // Killing every tween on this transform first keeps rapid beats from stacking, but it
            // also stops a running parallax turn or a scale return.
            transform.DOKill();
            if (rotate)
            {
                transform.DOBlendableLocalRotateBy(rotateValue, 0.1f).SetEase(Ease.OutCubic);
            }
            if (scale)
            {
                transform.DOScale(scaleValue, 0.1f).SetEase(Ease.OutCubic).OnComplete(delegate
                {
                    transform.DOScale(scaleOldValue, 0.1f).SetEase(Ease.OutCubic);
                });
            }
        }

        public void ReactParallax(float _delta)
        {
            // The turn is delta times multiplier, so a delta of 2 with a multiplier of (0, 5, 0)
            // adds 10 degrees about local y over 0.1 s.
            transform.DOBlendableLocalRotateBy(_delta * multiplier, 0.1f).SetEase(Ease.OutCubic);

        }

    }
}
