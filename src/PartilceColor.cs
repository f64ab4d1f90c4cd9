/*
 * Keeps a particle system's start color in step with the active color data, applying it on enable
 * and on each OnColorUpdate while enabled.
 */
using UnityEngine;

public class PartilceColor : MonoBehaviour
{
    private void OnEnable()
    {
        DeepJump.Color_Controller.instance.OnColorUpdate += UpdateColor;
        UpdateColor(DeepJump.Color_Controller.instance.Get_ActiveData());
    }

    /// <summary>
    /// Each enable subscribes again, so each disable unsubscribes.
    /// </summary>
    private void OnDisable()
    {
        DeepJump.Color_Controller.instance.OnColorUpdate -= UpdateColor;
    }

    private void UpdateColor(ColorData data)
    {
        ParticleSystem part = GetComponent<ParticleSystem>();
        var main = part.main;
        main.startColor = data.colorBackParticle;

    }
}
