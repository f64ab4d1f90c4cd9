/*
 * Positions a chest above a source floor and bobs its model in place. Use flies the chest into the
 * UI chest slot and raises the chest count in the game and in the UI. Init must run before Use,
 * because Use detaches the parent that Init set.
 */
using UnityEngine;
using DG.Tweening;
using DeepJump;

public class Chest : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve curve;
    [SerializeField]
    private Transform tr3D;
    [SerializeField]
    private ParticleSystem psFlake;
    [SerializeField]
    private Transform trAura;

    public void Init(Transform trSource, Transform trParent)
    {
        transform.position = new Vector3(0, trSource.position.y + 0.03f, 0);
        transform.parent = trParent;

        tr3D.DOLocalMoveY(0.03f, 1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    public void Use()
    {
        float timeMove = 0.5f;
        // Detached so that the world-space flight ignores the parent's motion.
        transform.parent = null;

        trAura.gameObject.SetActive(false);

        var shapeModule = psFlake.emission;
        var main = psFlake.main;

        shapeModule.rateOverDistance = 50;
        shapeModule.rateOverTime = 0;
        main.simulationSpeed = 3;

        Vector3 vInit = transform.position;
        Vector3 vTarget = UI_Controller.instance.GetChestWorldPos();
        // The chest rises for 0.5 s, then flies to the target for 0.5 / 1.5 ≈ 0.33 s, so it hides
        // at about 0.83 s, before Destroy runs at 1 s.
        transform.DOMoveY(0.57f, timeMove).SetEase(Ease.OutQuart).OnComplete(delegate
        {
            transform.DOMove(vTarget, timeMove / 1.5f).SetEase(Ease.InQuart).OnUpdate(delegate
            {
            }).OnComplete(delegate
            {
                gameObject.SetActive(false);
            });

        });

        transform.DOScale(0.6f, timeMove).SetEase(Ease.OutQuart).OnComplete(delegate
        {

            transform.DOScale(0.2f, timeMove / 1.5f).SetEase(Ease.InQuart);

        });



        Audio_Manager.instance.Play(10, 1f);
        Vibro_Controller.instance.Vibrate_Soft();

        // The UI count follows at 0.8 s, about when the chest reaches the slot.
        DeepJump.Game_Controller.instance.AddChest();
        Run.After(0.8f, delegate
        {
            DeepJump.UI_Controller.instance.AddChest();
        });

        Destroy(gameObject, 1f);
    }

}
