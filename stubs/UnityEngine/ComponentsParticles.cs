// Plain stand-in for Unity's ParticleSystem, written for this project: it keeps its settings and a
// play state; no particle is simulated or drawn. Modules are structs that read and write the system.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { this.color = color; }
            public Color color { get; set; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { this.constant = constant; }
            public float constant { get; set; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        // Settings, with Unity's defaults for a new system.
        MinMaxGradient startColor = new MinMaxGradient(Color.white);
        MinMaxCurve startSizeX = 1f, startSizeY = 1f, startSizeZ = 1f, startLifetime = 5f, startSpeed = 5f;
        float simulationSpeed = 1f, duration = 5f;
        bool loop = true;
        bool emissionEnabled = true;
        MinMaxCurve rateOverTime = 10f, rateOverDistance = 0f;
        bool velocityEnabled;
        MinMaxCurve speedModifier = 1f;
        bool triggerEnabled;
        List<Component> triggerColliders = new List<Component>();

        bool playing, paused;
        float playStart, pausedAt;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);
        public TriggerModule trigger => new TriggerModule(this);

        // Playing from Play until Stop; a system that does not loop ends on its own once duration
        // plus start lifetime seconds of game time have passed.
        public bool isPlaying => playing && !paused && (loop || Time.time - playStart < duration + startLifetime.constant);
        public bool isPaused => paused;
        public bool isStopped => !isPlaying && !paused;
        public int particleCount { get; private set; } // particles given by Emit since the last Clear

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps.paused) ps.playStart += Time.time - ps.pausedAt; // resume where it paused
                else if (!ps.isPlaying) ps.playStart = Time.time;
                ps.playing = true;
                ps.paused = false;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.playing = false;
                ps.paused = false;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (!ps.isPlaying) continue;
                ps.paused = true;
                ps.pausedAt = Time.time;
            }
        }

        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) ps.particleCount = 0;
        }

        public void Emit(int count)
        {
            if (count > 0) particleCount += count;
        }

        List<ParticleSystem> Systems(bool withChildren)
        {
            var list = new List<ParticleSystem> { this };
            if (withChildren) Collect(transform, list);
            return list;
        }

        static void Collect(Transform parent, List<ParticleSystem> list)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                ParticleSystem ps = child.GetComponent<ParticleSystem>();
                if (ps != null) list.Add(ps);
                Collect(child, list);
            }
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value; }
            public MinMaxCurve startSize { get => ps.startSizeX; set => ps.startSizeX = value; }
            public MinMaxCurve startSizeX { get => ps.startSizeX; set => ps.startSizeX = value; }
            public MinMaxCurve startSizeY { get => ps.startSizeY; set => ps.startSizeY = value; }
            public MinMaxCurve startSizeZ { get => ps.startSizeZ; set => ps.startSizeZ = value; }
            public MinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value; }
            public MinMaxCurve startSpeed { get => ps.startSpeed; set => ps.startSpeed = value; }
            public float simulationSpeed { get => ps.simulationSpeed; set => ps.simulationSpeed = value; }
            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => ps.rateOverTime; set => ps.rateOverTime = value; }
            public MinMaxCurve rateOverDistance { get => ps.rateOverDistance; set => ps.rateOverDistance = value; }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal VelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.velocityEnabled; set => ps.velocityEnabled = value; }
            public MinMaxCurve speedModifier { get => ps.speedModifier; set => ps.speedModifier = value; }
        }

        public struct TriggerModule
        {
            readonly ParticleSystem ps;
            internal TriggerModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.triggerEnabled; set => ps.triggerEnabled = value; }

            public void SetCollider(int index, Component collider)
            {
                List<Component> list = ps.triggerColliders;
                while (list.Count <= index) list.Add(null);
                list[index] = collider;
            }

            public Component GetCollider(int index) =>
                index >= 0 && index < ps.triggerColliders.Count ? ps.triggerColliders[index] : null;
        }
    }
}
