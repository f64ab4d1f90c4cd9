/*
 * SetVelocity gives the particles a speed that eases back to zero over 0.5 s, and LateUpdate
 * applies the negative of that speed as the velocity-over-lifetime speed modifier each frame.
 */
using UnityEngine;
using DG.Tweening;

public class ParticleMover : MonoBehaviour
{
    private ParticleSystem psys;
    private float velocity;

    void Awake()
    {
        this.psys = this.GetComponent<ParticleSystem>();
    }

    void LateUpdate()
    {
        var vel = this.psys.velocityOverLifetime;
        vel.speedModifier = -velocity;
    }

    public void SetVelocity(float _vel)
    {
        velocity = _vel;
        // Because the tween targets this component, a new call cancels the previous decay.
        DOTween.Kill(this);
        DOTween.To(() => velocity, x => velocity = x, 0, 0.5f).SetTarget(this);
    }
}
