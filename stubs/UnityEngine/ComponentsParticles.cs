// Plain stand-in for Unity's ParticleSystem, written for this project: it keeps its settings and a
// play state; no particle is simulated or drawn. Modules are structs that read and write the system.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        /// <summary>
        /// Only a single color is kept. Unity's MinMaxGradient can also hold a gradient, two
        /// colors, two gradients or a random color, chosen by its mode.
        /// </summary>
        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { this.color = color; }
            public Color color { get; set; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        /// <summary>
        /// Only the constant is kept. Unity's MinMaxCurve can also hold a curve, two curves or two
        /// constants, chosen by its mode.
        /// </summary>
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { this.constant = constant; }
            public float constant { get; set; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        // Settings, with Unity's defaults for a new system.
        MinMaxGradient startColor = new MinMaxGradient(Color.white);
        MinMaxCurve startSizeX = 1f, startSizeY = 1f, startSizeZ = 1f, startLifetime = 5f;
        float simulationSpeed = 1f;
        MinMaxCurve rateOverTime = 10f, rateOverDistance = 0f;
        MinMaxCurve speedModifier = 1f;
        List<Component> triggerColliders = new List<Component>();
        /// <summary>
        /// Starts false and changes only through Play or Stop. In Unity, the default playOnAwake
        /// starts a system by itself when it wakes.
        /// </summary>
        bool playing;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);
        public TriggerModule trigger => new TriggerModule(this);

        // Playing (a looping system) from Play until Stop.
        public bool isPlaying => playing;

        public void Play(bool withChildren = true) => SetPlaying(true, withChildren);
        public void Stop(bool withChildren = true) => SetPlaying(false, withChildren);

        void SetPlaying(bool value, bool withChildren)
        {
            playing = value;
            if (withChildren) SetChildren(transform, value);
        }

        static void SetChildren(Transform parent, bool value)
        {
            foreach (Transform child in parent)
            {
                ParticleSystem ps = child.GetComponent<ParticleSystem>();
                if (ps != null) ps.playing = value;
                SetChildren(child, value);
            }
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value; }
            public MinMaxCurve startSizeX { get => ps.startSizeX; set => ps.startSizeX = value; }
            public MinMaxCurve startSizeY { get => ps.startSizeY; set => ps.startSizeY = value; }
            public MinMaxCurve startSizeZ { get => ps.startSizeZ; set => ps.startSizeZ = value; }
            public MinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value; }
            public float simulationSpeed { get => ps.simulationSpeed; set => ps.simulationSpeed = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve rateOverTime { get => ps.rateOverTime; set => ps.rateOverTime = value; }
            public MinMaxCurve rateOverDistance { get => ps.rateOverDistance; set => ps.rateOverDistance = value; }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal VelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve speedModifier { get => ps.speedModifier; set => ps.speedModifier = value; }
        }

        public struct TriggerModule
        {
            readonly ParticleSystem ps;
            internal TriggerModule(ParticleSystem ps) { this.ps = ps; }

            public void SetCollider(int index, Component collider)
            {
                List<Component> list = ps.triggerColliders;
                while (list.Count <= index) list.Add(null);
                list[index] = collider;
            }
        }
    }
}
