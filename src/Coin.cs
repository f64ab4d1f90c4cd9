/*
 * Spins and bobs a coin mesh every frame while the component is enabled. Use stops that motion,
 * unparents the coin and flies the mesh up toward the UI coin counter along a sideways curve while
 * it shrinks and hides. Activate turns the idle motion and the collider back on.
 */
using UnityEngine;
using DG.Tweening;
public class Coin : MonoBehaviour
{
    [SerializeField]
    private float rotSpeed;
    [SerializeField]
    private Transform transMesh;
    [SerializeField]
    private AnimationCurve[] curves;
    [SerializeField]
    private ParticleSystem psAura;

    private float y;
    private Tween tw;
    [SerializeField]
    private bool moveUp = true;

    public void Activate()
    {
        enabled = true;
        GetComponent<Collider>().enabled = true;
    }


    void Update()
    {
        transMesh.Rotate(0, 0, rotSpeed * Time.deltaTime, Space.Self);

        // The bob keeps y between 0.01 and 0.04; with moveUp off, y keeps its last value.
        if (moveUp) y = 0.025f + 0.015f * Mathf.Sin(Time.time * 5);
        transMesh.localPosition = new Vector3(0, y, 0);
    }

    public void Use(int curveIndex = -1)
    {
        enabled = false;
        GetComponent<Collider>().enabled = false;

        transform.parent = null;
        psAura.Play();

        float time = 0.5f;
        int _index = curveIndex;
        // A value of -1 picks curve 0 or 1, because the int Random.Range excludes its upper bound.
        if (_index == -1) _index = Random.Range(0, 2);
        Vector3 vInit = transMesh.position;
        Vector3 vTarget = DeepJump.UI_Controller.instance.GetCoinWorldPos();
        tw = transMesh.DOMoveY(vTarget.y - 0.05f, time).SetEase(Ease.OutSine).OnUpdate(delegate
        {
            Vector3 v = transMesh.position;

            // x is the start x plus five times the curve value at the elapsed fraction, so a curve
            // value of 0.2 shifts the mesh by 1 unit.
            v.x = vInit.x + (5 * curves[_index].Evaluate(tw.ElapsedPercentage()));
            transMesh.position = v;
        });
        transMesh.localEulerAngles = new Vector3(90, 0, 0);
        transMesh.DOLocalRotate(new Vector3(0, 0, 800), time, RotateMode.LocalAxisAdd).SetEase(Ease.Linear);

        transMesh.DOScale(0.3f, time).SetEase(Ease.InBack).OnComplete(delegate { transMesh.gameObject.SetActive(false); });



        Audio_Manager.instance.Play(10, 1f);
        Vibro_Controller.instance.Vibrate_Soft();
        Destroy(gameObject, 1f);
    }

}
