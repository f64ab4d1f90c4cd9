/*
 * Plays a one-shot splash at a point on the water plane. It sets the particle colors and the
 * trigger collider, scatters and grows the mask sprites, and destroys itself after 1.5 s.
 */
using UnityEngine;
using DG.Tweening;
public class WaterSplash : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem ps1;
    [SerializeField]
    private ParticleSystem ps2;
    [SerializeField]
    private Transform[] trMasks;

    public void Process(Vector3 v, Color color, bool changeColor = true)
    {
        // y is forced to 0 so that the splash sits at surface height, whatever the height of v.
        transform.position = new Vector3(v.x, 0, v.z);

        var main = ps1.main;
        var main2 = ps2.main;
        var collider = ps1.trigger;

        if (changeColor)
        {
            main.startColor = color;
            main2.startColor = color;
        }
        collider.SetCollider(0, DeepJump.Effect_Controller.instance.collGround);

        ps1.Play();

        for (int i = 0; i < trMasks.Length; i++)
        {
            // Each mask starts up to 0.05 off to the side and 0 to 0.1 up, sized 0.02 to 0.03,
            // then grows to 0.05 to 0.08 over 0.4 s.
            trMasks[i].localPosition = new Vector3(Random.Range(-0.05f, 0.05f), Random.Range(0.0f, 0.1f), 0);
            float scaleRand = Random.Range(0.02f, 0.03f);
            trMasks[i].localScale = new Vector3(scaleRand, scaleRand, 1);
            trMasks[i].DOScale(Random.Range(0.05f, 0.08f), 0.4f).SetEase(Ease.OutCubic);
            trMasks[i].localEulerAngles = new Vector3(0, 0, Random.Range(0f, 360f));
        }

        Destroy(gameObject, 1.5f);

    }


}
