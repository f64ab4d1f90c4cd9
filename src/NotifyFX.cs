/*
 * While enabled, the pulse type loops its scale between 1 and scaleMax every 0.3 s after a random
 * start delay of up to delayMax, and disabling kills the tween.
 */
using UnityEngine;
using DG.Tweening;
public class NotifyFX : MonoBehaviour
{
    [SerializeField]
    private NotifyFxEnum fxType;
    [SerializeField]
    private float delayMax;
    [SerializeField] private float scaleMax = 1.3f;
    private void OnEnable()
    {
        if (fxType == NotifyFxEnum.pulsnitb)
        {
            transform.localScale = Vector3.one;
            transform.DOScale(scaleMax, 0.3f).SetEase(Ease.OutCubic).SetLoops(-1, LoopType.Yoyo).SetDelay(Random.Range(0, delayMax));
        }
        else if (fxType == NotifyFxEnum.shake)
        {

        }
    }

    private void OnDisable()
    {
        // Killing the tweens here keeps each new enable from stacking another loop.
        transform.DOKill();
    }

}
